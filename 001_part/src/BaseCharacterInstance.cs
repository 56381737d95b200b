/*
 * Holds the stat and status data shared by a character, along with the AttackEvent record that
 * carries one hit's damage. The data covers health, core stats (wits, strength, fate), damage
 * range, defense, immunities, stealth and defence modifiers. Each stat is stored in a serialized
 * backing field and exposed through a virtual property. The Total* properties return the raw
 * backing value and ignore writes, but being virtual they can be overridden. Dodge and the
 * damage-range text are derived from these properties. ResetTypeMask copies baseTypeMask back into
 * typeMask.
 */
using UnityEngine;
using System.Collections.Generic;



/// <summary>
/// Describes one hit. The constructor never sets targetIsImmune or targetIsEvading, so they start
/// false until other code fills them in.
/// </summary>
[System.Serializable]
public class AttackEvent
{
    public GameObject source;
    public int damage;
    public DamageType damageType;
    public bool playAnim;
    public bool unavoidable;
    public bool targetIsImmune;
    public bool targetIsEvading;
    public bool randomizeDamage;
    public bool attackIsCritical;
    public bool attackHit;

    /// <summary>
    /// attackIsCritical and attackHit are forced to false, so a new event always starts as a
    /// non-critical miss.
    /// </summary>
    public AttackEvent(GameObject src, int damage, DamageType type, bool playAnim = true, bool isUnavoidable = false, bool randomizeDamage = false)
    {
        this.source = src;
        this.damage = damage;
        this.playAnim = playAnim;
        this.unavoidable = isUnavoidable;
        this.damageType = type;
        this.randomizeDamage = randomizeDamage;
        attackIsCritical = false;
        attackHit = false;
    }
}

public class BaseCharacterInstance : MonoBehaviour
{
    [CharacterMask]
    public CharacterType typeMask;
    [HideInInspector]
    public CharacterType baseTypeMask;

    public int health;
    public int maxHealth;

    [SerializeField][HideInInspector]
    public int _armorPiercingAmount;
    [SerializeField]
    public int _wits;
    [SerializeField]
    public int _strength;
    [SerializeField]
    public int _fate;
    [SerializeField]
    public int _minDamage;
    [SerializeField]
    public int _maxDamage;
    [SerializeField]
    public int _defense;

    public bool isStationary; //Cannot Move
    public bool immuneToJump; //Nothing happens when jumped on
    public bool immuneToRoot;
    public bool immuneToTeleport; //Nothing happens when teleported into

    public int stealth;
    public bool playingAnimation;
    public List<StealthData> stealthTable = new List<StealthData>();

    public ObstacleType obstacleBreakMask;

    public GameObject bulletPrefab;

    public List<DefenceModifier> defenceModifiers = new List<DefenceModifier>();

    public List<DefenceModifier> tempDefenceModifiers = new List<DefenceModifier>();

    [SerializeField]
    public virtual int armorPiercingAmount
    {
        get { return _armorPiercingAmount;}
        set { _armorPiercingAmount = value;}
    }

    [SerializeField]
    public virtual int wits
    {
        get { return _wits; }
        set { _wits = value; }
    }

    /// <summary>
    /// The getter returns _wits unchanged and the setter discards the value, so assigning TotalWits
    /// has no effect at this level.
    /// </summary>
    [SerializeField][HideInInspector]
    public virtual int TotalWits
    {
        get { return _wits; }
        set { }
    }

    [SerializeField]
    public virtual int strength
    {
        get { return _strength; }
        set { _strength = value; }
    }

    [SerializeField][HideInInspector]
    public virtual int TotalStrength
    {
        get { return _strength; }
        set { }
    }

    [SerializeField]
    public virtual int fate
    {
        get { return _fate; }
        set { _fate = value; }
    }

    [SerializeField][HideInInspector]
    public virtual int TotalFate
    {
        get { return _fate; }
        set { }
    }

    [SerializeField]
    public virtual int minDamage
    {
        get { return _minDamage; }
        set { _minDamage = value; }
    }

    [SerializeField]
    public virtual int maxDamage
    {
        get { return _maxDamage; }
        set { _maxDamage = value; }
    }

    public virtual int GetDamage
    {
        // Random.Range with ints excludes its upper bound, so the +1 makes maxDamage reachable;
        // for example min 2 and max 4 yields 2, 3 or 4. Each read rolls again.
        get { return Random.Range(minDamage, maxDamage + 1); }
    }

    [SerializeField]
    public virtual int defense
    {
        get { return _defense; }
        set { _defense = value; }
    }

    [SerializeField]
    public virtual float baseDodge
    {
        // Reads _wits directly, while totalDodge goes through TotalWits; wits 6 gives 10 + 3 = 13.
        get { return 10.0f + (_wits * 0.5f); }
    }
    public virtual float totalDodge
    {
        get { return 10.0f + (TotalWits * 0.5f); }
    }

    public virtual string GetDamageRangeString()
    {
        string result = string.Empty;

        // Half of TotalStrength is added to both ends, with the low end floored and the high end
        // ceiled. For example TotalStrength 5, min 2 and max 4 gives 4.5 floored to 4 and 6.5
        // ceiled to 7, so "4~7".
        result = Mathf.FloorToInt((TotalStrength * 0.5f) + minDamage).ToString() + "~" + Mathf.CeilToInt((TotalStrength * 0.5f) + maxDamage).ToString();

        return result;
    }

    public virtual string GetBaseDamageRangeString()
    {
        string result = string.Empty;

        // Uses the raw _strength with fixed bounds of 2 and 4 instead of minDamage and maxDamage;
        // _strength 3 gives "3~6".
        result = Mathf.FloorToInt((_strength * 0.5f) + 2).ToString() + "~" + Mathf.CeilToInt((_strength * 0.5f) + 4).ToString();

        return result;
    }

    public virtual string GetDamageRangeString(float addedStrength)
    {
        string result = string.Empty;

        // Previews the range with extra strength added before halving; TotalStrength 4 plus 1 with
        // min 2 and max 4 gives 4.5 and 6.5, so "4~7".
        result = Mathf.FloorToInt(((TotalStrength + addedStrength) * 0.5f) + minDamage).ToString() + "~" + Mathf.CeilToInt(((TotalStrength + addedStrength) * 0.5f) + maxDamage).ToString();

        return result;
    }

    public virtual string GetBaseDamageRangeString(float addedStrength)
    {
        string result = string.Empty;

        result = Mathf.FloorToInt(((_strength + addedStrength) * 0.5f) + 2).ToString() + "~" + Mathf.CeilToInt(((_strength + addedStrength) * 0.5f) + 4).ToString();

        return result;
    }

    //Moving onto combat manager system
	public virtual void TakeDamage (AttackEvent attackEvent)
	{
        
	}

    public void ResetTypeMask()
    {
        // Undoes any runtime change to typeMask.
        typeMask = baseTypeMask;
    }
}
