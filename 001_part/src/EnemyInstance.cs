/*
 * Runs one map enemy: its stats, saved state, turn-by-turn AI, buffs, damage, death, loot drops,
 * capture and taming. The aiState property is the hub: setting it picks which behaviour's
 * ProcessAI runs in TakeTurn, plays the aggro reaction, and makes the enemy ignore further hits
 * once Dead. Start must run before the enemy acts, because it fills health, finds the map and sets
 * init, and TakeTurn exits until init is true. Each turn runs CheckSight, tile effects, the AI
 * coroutine, the wait on playingAnimation, buff ticking and the fog-eye refresh. Death runs
 * through Die, which plays an animation whose finished callback destroys the object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

[RequireComponent (typeof(LocatableObject))]

public class EnemyInstance : BaseCharacterInstance
{
  /// <summary>
  /// Found by the "Map" tag in Start; sight, fog checks and loot-tile lookups all read it, so none
  /// of them may run before Start.
  /// </summary>
  private MapInstance map;

  //data to save and load
  public string refID;
  public string enemyName;
  public string enemyDescription;
  public string dataLogIconName;
  [CharacterMask] public CharacterType aggroMask;
  /// <summary>
  /// Copy of aggroMask taken in Awake, before anything can change the live mask.
  /// </summary>
  protected CharacterType baseAggroMask;
  public bool isShippable;
  public bool hideAttackCursor;

  public int enemyValue = 100;

  /// <summary>
  /// Per-enemy health bar made in Start as a child of this object; the Health setter and Die
  /// refresh it through SendMessage.
  /// </summary>
  private GameObject HealthBarObject;
  /// <summary>
  /// Eye marker shown only while the enemy stands in full, unrevealed fog (see UpdateFogEyes).
  /// </summary>
  [HideInInspector] private GameObject fogEyes;

  public int experiencePoints;
  public DamageType damageType;
  /// <summary>
  /// Scratch total rebuilt on every StrengthBonus read; it holds no value between reads.
  /// </summary>
  private int totalBonus;
  public int attackRange;
  public bool orthogonal = true;
  public bool hitFirstAvailableTarget;
  public int sightRadius;
  public List <EnemySpecialAttackData> enemySpecialAttacks;
  /// <summary>
  /// Made empty in Awake; every buff path here (ticking, saving, capture checks, strike effects)
  /// uses the buffs list instead.
  /// </summary>
  public List <BuffInstance> currentBuffs;
  public List<BuffInstance> buffs;

  public BlightReaction blightReaction = BlightReaction.TakesDamage;

  //AI stuff
  private BaseAIBehaviour aiBehaviour;
  /// <summary>
  /// The active behaviour is chosen from these by the aiState setter: idle for Unaware and
  /// Following, aggressive for Alert, corrupt for Corrupted. followerBehaviour is only tested for
  /// null in CheckSight to decide whether the enemy can be tamed.
  /// </summary>
  public BaseAIBehaviour idleBehaviour;
  public BaseAIBehaviour aggressiveBehaviour;
  public BaseAIBehaviour corruptBehaviour;
  public BaseAIBehaviour followerBehaviour;
  public GameObject followerPrefab;
  public ItemInstance followerSpawnItem;
  public string followerSpriteName = string.Empty;

  public int currentTurn;

  public GameObject enemyAggroPrefab;
  public GameObject enemyLovePrefab;
  public GameObject enemyHappyPrefab;
  public GameObject enemyConfusedPrefab;
  public GameObject enemySadPrefab;

  public string aggroSFXName = string.Empty;
  public string deathSFXName = string.Empty;
  public string attackSFXName = string.Empty;
  public string happySFXName = string.Empty;
  public string sadSFXName = string.Empty;

  /// <summary>
  /// Backing field for aiState. Its first value is the enum default until the setter, Deserialize
  /// or CheckSight changes it.
  /// </summary>
  private EnemyAIState _aiState;
  public EnemyAIState aiState
  {
    get
    {
      return _aiState;
    }

    set
    {
      // Dead cannot be left. Once Dead, every later assignment, including the Alert set at the end
      // of TakeDamage, returns here unchanged.
      if (_aiState == value || _aiState == EnemyAIState.Dead)
      {
        return;
      }

      // The aggro reaction (flag, tutorial, sound, anger emote, hero combat state) plays only when
      // a calm state (Unaware, Corrupted or Following) turns to Alert. Alert set again, or set
      // from another state, skips it.
      if (_aiState == EnemyAIState.Unaware || _aiState == EnemyAIState.Corrupted || _aiState == EnemyAIState.Following)
      {
        if (value == EnemyAIState.Alert)
        {
          justBecameAggressive = true;
          if (TutorialManagerLogic.instance != null)
          {
            TutorialManagerLogic.ShowTutorialMessage("TutorialLevel_Crablet_Aggro");
          }

          if (aggroSFXName != string.Empty)
          {
            AudioManager.TriggerEvent(aggroSFXName, gameObject);
          }

          ShowEmote(EmoteType.Anger);

          // Only a hero target is put into combat and told who attacked it; other target kinds get
          // no notice.
          if (target != null && target.tag == "Hero")
          {
            HeroInstance hero = target.GetComponent<HeroInstance>();
            hero.lastAttacker = gameObject;
            hero.SetCombatState(true);
          }
        }
      }

      // If the behaviour for the new state is null, the current behaviour is kept, e.g. an Alert
      // enemy with no aggressiveBehaviour keeps running its idle one. Dead matches no case and
      // leaves the behaviour unchanged.
      switch (value)
      {
        case EnemyAIState.Unaware:
        case EnemyAIState.Following:
          aiBehaviour = idleBehaviour;
          break;
        case EnemyAIState.Alert:
          if (aggressiveBehaviour != null)
          {
            aiBehaviour = aggressiveBehaviour;
          }
          break;
        case EnemyAIState.Corrupted:
          if (corruptBehaviour != null)
          {
            aiBehaviour = corruptBehaviour;
          }
          break;
      }

      // Stored after the behaviour switch, so the transition test above still sees the old state.
      _aiState = value;
    }
  }

  public bool isCorrupted;
  public bool justBecameAggressive;
  public bool isTakingTurn;
  public bool isFollower;

  public int Health
  {
    get
    {
      return health;
    }
    set
    {
      // A heal shows the happy emote only after Start sets init, so Start filling health and
      // Deserialize setting it make no emote.
      if (value > health && value > 0 && init)
      {
        ShowEmote(EmoteType.Happiness);
      }

      health = value;
      // Only the top is clamped: health can drop below zero, e.g. 3 health minus 5 damage leaves
      // -2.
      if (health > maxHealth)
      {
        health = maxHealth;
      }

      if (HealthBarObject)
      {
        HealthBarObject.SendMessage("UpdateHealthBar", SendMessageOptions.DontRequireReceiver);
      }
    }
  }

  /// <summary>
  /// Adds strengthChange from every StatChangeEffect on each active buff. Buffs of +2 and -1 give
  /// 1; with no buffs the result is 0.
  /// </summary>
  public int StrengthBonus
  {
    get
    {
      totalBonus = 0;
      if (buffs.Count > 0)
      {
        foreach (BuffInstance buffInstance in buffs)
        {
          for (int i = 0; i < buffInstance.buffData.effects.Count; i++)
          {
            // Exact type match: a class derived from StatChangeEffect is not counted.
            if (buffInstance.buffData.effects[i].GetType() == typeof(StatChangeEffect))
            {
              totalBonus += ((StatChangeEffect)buffInstance.buffData.effects[i]).strengthChange;
            }
          }
        }
      }
      return totalBonus;
    }
  }

  private GameObject UIHealthBarPanel;
  public GameObject target;
  public GameObject lastAttacker;
  public GameObject itemPlaceablePrefab;
  public GameObject scrapPlaceablePrefab;
  public GameObject spawnPrefab;
  public List<GameObject> spawnList = new List<GameObject>();

  public int turnsTillSpawn = 6;
  public int minTurnsTillSpawn = 6;
  public int maxTurnsTillSpawn = 12;
  public int maxSpawn = 5;
  /// <summary>
  /// Manhattan tile distance from the hero beyond which a fogged enemy skips its turn entirely.
  /// </summary>
  private int enemyActivationDist = 15;

  public LootTable lootTable;

  public EventOptionEffect deathEventEffect;

  //achievement stuffs
  public string killAchievementCode;
  public string companionAchievementCode;

  public string[] iosKillAchCodes;
  public string iosCompAchCode;

  public string[] andKillAchCodes;
  public string andCompAchCode;

  public string steamKillStatCode;

  private LocatableObject locatableObj;

  public bool isMissionObjective;

  /// <summary>
  /// Drops the map and health-bar references when the object is destroyed.
  /// </summary>
  private void OnDestroy()
  {
    map = null;
    HealthBarObject = null;
  }

  private void Awake()
  {
    // Base masks are captured before any buff or state can change the live ones.
    baseAggroMask = aggroMask;
    baseTypeMask = typeMask;
    currentBuffs = new List<BuffInstance>();
    locatableObj = GetComponent<LocatableObject>();
  }

  /// <summary>
  /// Set at the end of Start; TakeTurn does nothing and the Health setter shows no emotes until
  /// then.
  /// </summary>
  private bool init = false;

  private void Start()
  {
    MissionInfo missionInfo = GameObject.FindGameObjectWithTag("SceneLoader")
      .GetComponent<SceneLoader>().missionInfo;
    // Survival scaling applies only to non-followers, and only below floor 20.
    if (missionInfo.missionType == MissionType.Survival && !isFollower)
    {
      HeroInstance hero = GameObject.FindGameObjectWithTag("Hero").GetComponent<HeroInstance>();
      int floor = hero.levelDepth;
      int floorCutoff = 20;
      if (floor > floorCutoff)
      {
        int floorBonus = floor - floorCutoff;
        // Each stat grows by floorBonus times a tenth of itself, rounded up. Floor 23 gives
        // floorBonus 3: maxHealth 50 becomes 50 + 3 × 5 = 65, defense 7 becomes 7 + 3 × 1 = 10,
        // and a stat of 0 stays 0.
        maxHealth += floorBonus * Mathf.CeilToInt(maxHealth * 0.1f);
        defense += floorBonus * Mathf.CeilToInt(defense * 0.1f);
        wits += floorBonus * Mathf.CeilToInt(wits * 0.1f);
        strength += floorBonus * Mathf.CeilToInt(strength * 0.1f);
        fate += floorBonus * Mathf.CeilToInt(fate * 0.1f);
      }
    }

    // Zero health means a fresh spawn, so it is filled to max here. A health loaded from a save is
    // above zero and is kept.
    if (Health == 0)
    {
      // Pets get the class's health bonus as a fraction of maxHealth, except in the hub map.
      if (isFollower && GameObject.FindGameObjectWithTag("Hero").GetComponent<HeroInstance>().classData.petHealthBonus && !GameObject.FindGameObjectWithTag("Hero").GetComponent<HeroInstance>().HUBMap)
      {
        maxHealth += Mathf.CeilToInt(maxHealth * GameObject.FindGameObjectWithTag("Hero").GetComponent<HeroInstance>().classData.petHealthBonusAmount);
      }
      Health = maxHealth;
    }
    map = GameObject.FindGameObjectWithTag("Map").GetComponent<MapInstance>();
    // A loaded Alert or Corrupted enemy already holds the behaviour of its state.
    if (aiBehaviour == null)
    {
      aiBehaviour = idleBehaviour;
    }
    // Init receives this enemy before any turn runs the behaviour.
    aiBehaviour.Init(this);

    UIHealthBarPanel = GameObject.Find("UI Overlay Panel");
    // The health bar prefab comes from the UI overlay panel's manager and is parented here so it
    // moves with the enemy.
    HealthBarObject = (GameObject)Instantiate(UIHealthBarPanel.GetComponent<UIHealthBarManager>().HealthBarPrefab, transform.position + new Vector3(-30f,-30f,-20f), Quaternion.identity);
    HealthBarObject.transform.parent = transform;
    HealthBarObject.transform.gameObject.SetActive(true);
    HealthBarObject.GetComponent<EnemyHealthBar>().enemy = this;
    HealthBarObject.GetComponent<EnemyHealthBar>().healthBar.sliderValue = 1.0f;
    HealthBarObject.SendMessage("UpdateHealthBar", SendMessageOptions.DontRequireReceiver);
    // Entering the starting tile runs that tile's OnEnter for this enemy.
    if (locatableObj.tile != null)
    {
      locatableObj.tile.OnEnter(gameObject);
    }

    // Fog eyes are loaded from Resources and set above the sprite on z so they draw over it.
    fogEyes = (GameObject)Instantiate(((GameObject)Resources.Load("FX/FogEyes")),
      transform.position + new Vector3(0f, 0f, -50f), Quaternion.identity);
    fogEyes.transform.parent = transform;
    UpdateFogEyes();

    // init must be true before CheckSight runs, since TakeTurn and the heal emote depend on it.
    init = true;
    CheckSight();
    ShowEmote(EmoteType.Love);
  }

  /// <summary>
  /// Writes location, refID, current health, defense, aiState as an int and the buffs list into a
  /// brace-wrapped key : value string.
  /// </summary>
  public string SerializeToString()
  {
    string serializedEnemyInstance = "{";

    serializedEnemyInstance += "location : " + GetComponent<LocatableObject>().location.ToString() + ", ";
    serializedEnemyInstance += "refID : " + refID + ", ";
    serializedEnemyInstance += "currentHealth : " + Health.ToString() + ", ";
    serializedEnemyInstance += "defense : " + defense.ToString() + ", ";
    serializedEnemyInstance += "aiState : " + ((int)aiState).ToString() + ", ";

    serializedEnemyInstance += "buffs : [";
    for (int i = 0; i < buffs.Count; i++)
    {
      serializedEnemyInstance += buffs[i].SerializeToString() + ", ";
    }

    // Removes the ", " after the last buff. With no buffs the string ends in "[", so nothing is
    // trimmed.
    serializedEnemyInstance = serializedEnemyInstance.TrimEnd(new char[] { ',', ' ' });
    serializedEnemyInstance += "]";

    serializedEnemyInstance += "}";

    return serializedEnemyInstance;
  }

  /// <summary>
  /// Rebuilds an enemy from SerializeToString output. The prefab comes from refID, then the saved
  /// fields are laid over it before its Start runs.
  /// </summary>
  public static EnemyInstance DeserializeFromString(string serializedEnemy)
  {
    Dictionary<string, string> parsedDict = JSONHelper.ConvertStringToDict(serializedEnemy);
    // refID is the prefab key, so a saved string needs a refID that ResourceCache knows.
    GameObject enemyObject = Instantiate(ResourceCache.GetEnemyPrefab(parsedDict["refID"])) as GameObject;
    EnemyInstance enemyInstance = enemyObject.GetComponent<EnemyInstance>();

    enemyInstance.GetComponent<LocatableObject>().location = MapCoordinate.FromString(parsedDict["location"]);
    // Goes through the Health setter, so a saved value above the prefab's maxHealth is clamped to
    // it.
    enemyInstance.Health = System.Convert.ToInt32(parsedDict["currentHealth"]);
    enemyInstance.defense = System.Convert.ToInt32(parsedDict["defense"]);
    // Setting the state through the property also picks that state's behaviour, which Start then
    // keeps instead of the idle one.
    enemyInstance.aiState = (EnemyAIState)System.Convert.ToInt32(parsedDict["aiState"]);

    List<string> buffString = JSONHelper.ConvertStringToList(parsedDict["buffs"]);
    foreach (string buff in buffString)
    {
      enemyInstance.buffs.Add(BuffInstance.DeserializeFromString(buff));
    }

    return enemyInstance;
  }

  /// <summary>
  /// A click on a hostile enemy becomes an attack order; a click on a follower moves the hero to
  /// its tile.
  /// </summary>
  public void OnClicked(HeroInstance hero)
  {
    if (!isFollower)
    {
      hero.SetAttackAction(this);
    }
    else
    {
      hero.SetMoveAction(GetComponent<LocatableObject>().location);
    }
  }

  public void OnAnimationFinished()
  {
    playingAnimation = false;
  }

  /// <summary>
  /// One AI turn. It ends early, with isTakingTurn never set, if the enemy is dead, not started,
  /// still moving, or fogged and more than enemyActivationDist tiles from the hero.
  /// </summary>
  public IEnumerator TakeTurn()
  {
    if (aiState == EnemyAIState.Dead)
    {
      yield break;
    }

    if (!init)
    {
      yield break;
    }

    MovingObject mover = GetComponent<MovingObject>();
    if (mover.isMoving)
    {
      yield break;
    }

    LocatableObject heroLocatableObj =
      GameObject.FindGameObjectWithTag("Hero").GetComponent<LocatableObject>();

    // Both tests must hold to skip: a fogged enemy close to the hero still acts, and so does a
    // distant one outside fog.
    if (map.fog.IsFogAtCoordinate(locatableObj.location) &&
      MapCoordinate.CalculateManhattanDistanceBetweenCoordinates(locatableObj.location,
        heroLocatableObj.location) > enemyActivationDist)
    {
      yield break;
    }

    isTakingTurn = true;

    CheckSight();

    // Ground effects and blight get OnStay both before and after the AI step, so a tile reached
    // during the move applies too.
    if (locatableObj.tile != null)
    {
      if (locatableObj.tile.groundEffect != null)
      {
        locatableObj.tile.groundEffect
          .SendMessage("OnStay", gameObject, SendMessageOptions.DontRequireReceiver);
      }

      if (locatableObj.tile.blight != null)
      {
        locatableObj.tile.blight
          .SendMessage("OnStay", gameObject, SendMessageOptions.DontRequireReceiver);
      }
    }

    // The turn waits for the behaviour's whole AI coroutine to finish.
    yield return StartCoroutine(aiBehaviour.ProcessAI(this));

    // Waits for the attack or special animation, which clears playingAnimation through
    // OnAnimationFinished.
    while (playingAnimation)
    {
      yield return null;
    }

    List<BuffInstance> buffsToRemove = new List<BuffInstance>();

    // Expired buffs are collected and removed after the loop, because a foreach over buffs cannot
    // remove from it.
    foreach (BuffInstance buff in buffs)
    {
      // A buff that reapplies every tick is ticked each turn; any other buff is ticked only until
      // its data is initialized.
      if (buff.buffData.reapplyEffectEveryTick || !buff.buffData.initialized)
      {
        buff.Tick(gameObject);
      }

      // Permanent buffs never expire here, whatever turnsRemaining says; other buffs run their
      // expiry effect before removal.
      if (buff.turnsRemaining <= 0 && !buff.buffData.isPermanent)
      {
        buff.buffData.OnEffectExpiration(gameObject, null);
        buffsToRemove.Add(buff);
      }
    }

    buffs.RemoveAll(new System.Predicate<BuffInstance>(buff => buffsToRemove.Contains(buff)));
    if (locatableObj.tile != null)
    {
      if (locatableObj.tile.groundEffect != null)
      {
        locatableObj.tile.groundEffect
          .SendMessage("OnStay", gameObject, SendMessageOptions.DontRequireReceiver);
      }

      if (locatableObj.tile.blight != null)
      {
        locatableObj.tile.blight
          .SendMessage("OnStay", gameObject, SendMessageOptions.DontRequireReceiver);
      }
    }

    CheckSight();
    UpdateFogEyes();
    isTakingTurn = false;
  }

  /// <summary>
  /// The eyes show only when a fog tile exists and is neither revealed nor half fog; every other
  /// case hides them.
  /// </summary>
  private void UpdateFogEyes()
  {
    FogInstance fogTile = map.fog.GetFogTile(locatableObj.location);
    if (fogTile == null)
    {
      fogEyes.gameObject.SetActive(false);
    }
    else if (fogTile.revealed)
    {
      fogEyes.gameObject.SetActive(false);
    }
    else if (fogTile.halfFog)
    {
      fogEyes.gameObject.SetActive(false);
    }
    else
    {
      fogEyes.gameObject.SetActive(true);
    }
  }

  /// <summary>
  /// Picks a target if there is none, then may raise the state to Alert. A hero target may instead
  /// tame this enemy into a follower.
  /// </summary>
  private void CheckSight()
  {
    // A held target is kept across turns; scanning happens only while target is null.
    if (target == null)
    {
      List<TileInstance> availableTargetTiles = map.GetTilesWithinRadius(locatableObj.location, sightRadius);
      if (availableTargetTiles.Count > 0)
      {
        // A valid target is a character whose type overlaps aggroMask but shares no bit with this
        // enemy's own typeMask, so kin are never picked. The first matching tile in the radius
        // list is taken.
        availableTargetTiles =
          availableTargetTiles.FindAll(
            new System.Predicate<TileInstance>(tile => tile.characterOnTile != null &&
            (tile.characterOnTile.typeMask & aggroMask) != 0 &&
            (tile.characterOnTile.typeMask & typeMask) == 0));
        if (availableTargetTiles.Count > 0)
        {
          target = availableTargetTiles[0].characterOnTile.gameObject;
        }
      }
      else
      {
        // An empty radius list ends the check at once.
        return;
      }
    }

    if (target == null || target.GetComponent<LocatableObject>() == null)
    {
      return;
    }

    MapCoordinate myCoord = GetComponent<LocatableObject>().location;
    MapCoordinate otherCoord = target.GetComponent<LocatableObject>().location;
    int distanceFromEnemy = 0;

    // Only calm states test for detection; an Alert or Corrupted enemy keeps its state.
    if (aiState != EnemyAIState.Alert && aiState != EnemyAIState.Corrupted)
    {
      distanceFromEnemy = myCoord.CalculateManhattanDistanceBetweenCoordinates(otherCoord);
      int distance = 0;
      if (target.tag == "Hero")
      {
        HeroInstance hero = target.GetComponent<HeroInstance>();
        distance += hero.stealth;
        // Keeps the hero's stealth entries whose type overlaps this enemy's typeMask.
        List<StealthData> stealthRelevantTable = hero.stealthTable.FindAll(s => (s.type & typeMask) != 0);
        if (stealthRelevantTable.Count > 0)
        {
          // Sorted with StealthData's own Compare; the entry at index 0 is the one used.
          stealthRelevantTable.Sort(delegate (StealthData x, StealthData y)
          {
            return x.Compare(x, y);
          }
          );
          if (stealthRelevantTable[0] != null)
          {
            // A matching stealth entry tames an enemy that has a followerBehaviour and is not
            // already a follower: it is swapped for a follower and the check ends.
            if (followerBehaviour != null && !isFollower)
            {
              BecomeFollower();
              return;
            }
            else
            {
              distance += stealthRelevantTable[0].amount;
            }
          }
        }

        stealthRelevantTable.Clear();

        // Stealth adds to the real distance, and a negative total counts as 0. With sightRadius 5
        // and distance 3, stealth 1 gives 4 and the enemy turns Alert; stealth 3 gives 6 and it
        // stays calm.
        if (distanceFromEnemy + Mathf.Max(distance, 0) <= sightRadius)
        {
          aiState = EnemyAIState.Alert;
        }

        hero = null;
      }
      else if (target.GetComponent<EnemyInstance>().aiState != EnemyAIState.Dead && distanceFromEnemy <= sightRadius)
      {
        // Enemy targets that are not dead are detected on plain Manhattan distance, with no
        // stealth.
        aiState = EnemyAIState.Alert;
      }
    }

    myCoord = null;
    otherCoord = null;
  }

  /// <summary>
  /// A buff whose name is already active is not stacked: the old instance gets a fresh
  /// turnsRemaining from the new buff's duration, and the new instance is dropped.
  /// </summary>
  public void AddBuff(BuffInstance buffInst)
  {
    for (int i = 0; i < buffs.Count; i++)
    {
      if (buffs[i].buffData.buffName == buffInst.buffData.buffName)
      {
        buffs[i].turnsRemaining = buffInst.buffData.duration;
        return;
      }
    }

    buffs.Add(buffInst);
  }

  /// <summary>
  /// Applies one hit: records the attacker, sets health, shows an indicator, then either kills the
  /// enemy or plays knockback, and ends by setting Alert.
  /// </summary>
  public override void TakeDamage(AttackEvent attackEvent)
  {
    if (aiState == EnemyAIState.Dead)
    {
      return;
    }

    // Self-inflicted or sourceless damage leaves lastAttacker unchanged, so kill credit stays with
    // the last other attacker.
    if (attackEvent.source != null && attackEvent.source != gameObject)
    {
      lastAttacker = attackEvent.source;
    }

    // Sadness shows only when a hit crosses the 10% line. With maxHealth 50 the line is 5: health
    // 8 taking 4 drops to 4 and triggers it, while health 4 taking more does not.
    if (health >= (maxHealth * 0.1f) && health - attackEvent.damage <= (maxHealth * 0.1f))
    {
      ShowEmote(EmoteType.Sadness);
    }

    // Uses the setter, so the bar refreshes; health may go negative.
    Health -= attackEvent.damage;

    //create damage indicator
    GameObject damageIndicators = GameObject.Find("DamageIndicators");
    if (damageIndicators != null)
    {
      DamageIndicatorManager damageFeed = damageIndicators.GetComponent<DamageIndicatorManager>();
      Vector3 damageIndicatorPosition = GameObject.FindGameObjectWithTag("Map")
        .GetComponent<MapRenderer>().ConvertToRealPosition(GetComponent<LocatableObject>().location);
      if (attackEvent.source != null)
      {
        MapCoordinate attackDirection =
          attackEvent.source.GetComponent<LocatableObject>().location - locatableObj.location;
        // The indicator is nudged toward the attacker's side. x differences win over y, and an
        // attacker on the same tile adds no offset.
        if (attackDirection.x > 0)
        {
          damageIndicatorPosition += new Vector3(20f, -20f, 0f);
        }
        else if (attackDirection.x < 0)
        {
          damageIndicatorPosition += new Vector3(-20f, 20f, 0f);
        }
        else if (attackDirection.y > 0)
        {
          damageIndicatorPosition += new Vector3(20f, 20f, 0f);
        }
        else if (attackDirection.y < 0)
        {
          damageIndicatorPosition += new Vector3(-20f, -20f, 0f);
        }
      }
      damageFeed.dataQueue.Enqueue(new DamageIndicatorData(damageIndicatorPosition,
        attackEvent.damage,
        attackEvent.damageType,
        attackEvent.targetIsImmune,
        attackEvent.targetIsEvading,
        attackEvent.attackIsCritical));
    }

    if (Health <= 0)
    {
      // An active capture buff makes any lethal hit a capture, whatever the damage type.
      if (buffs.FindAll(b => b.buffData.refID == "buff_capture").Count > 0)
      {
        Die(DeathType.Capture);
      }
      else
      {
        switch (attackEvent.damageType)
        {
          case DamageType.Heat:
            Die(DeathType.Fire);
            break;
          case DamageType.Blight:
            Die(DeathType.Blight);
            break;
          case DamageType.Chemical:
            Die(DeathType.Chemical);
            break;
          case DamageType.Capture:
            Die(DeathType.Capture);
            break;
          case DamageType.Cold:
              Die(DeathType.Ice);
              break;
          default:
            Die();
            break;
        }
      }
    }
    else if (attackEvent.playAnim && !playingAnimation && !GetComponent<MovingObject>().isMoving)
    {
      // Knockback plays only for a surviving enemy, when the hit asks for it and no animation or
      // move is running.
      SendMessage("StartKnockback", SendMessageOptions.DontRequireReceiver);
    }

    // Any hit angers the enemy; after a lethal hit, Dead blocks this.
    aiState = EnemyAIState.Alert;
  }

  /// <summary>
  /// A melee strike on target: it faces the target, plays the animation and sound, deals damage
  /// through CombatManager and applies on-strike buffs if the hit landed.
  /// </summary>
  public IEnumerator AttackTarget()
  {
    EnemyInstance enemy = target.GetComponent<EnemyInstance>();
    // Only an enemy target is checked for Dead; other targets are always struck.
    if (enemy != null && enemy.aiState == EnemyAIState.Dead)
    {
      yield break;
    }

    //start attack animation
    SendMessage("SetFacing", target.transform.position - transform.position, SendMessageOptions.DontRequireReceiver);
    SendMessage("PlayAttackAnimation", SendMessageOptions.DontRequireReceiver);
    playingAnimation = true;
    if (attackSFXName != string.Empty)
    {
      AudioManager.TriggerEvent(attackSFXName, gameObject);
    }
    else
    {
      AudioManager.TriggerEvent("Play_Sword", gameObject);
    }

    // CombatManager fills in the damage from a zero-damage event sourced from this enemy.
    AttackEvent thisAttack = CombatManager.CalculateDamage(new AttackEvent(gameObject, 0, damageType, true, false, false), target);
    
    target.SendMessage("TakeDamage", thisAttack, SendMessageOptions.DontRequireReceiver);

    // On-strike buffs are applied to the target only when the attack hit.
    List<BuffInstance> attackBuffs = buffs.FindAll(b => true == b.buffData.applyOnStrike);
    if (thisAttack != null && thisAttack.attackHit)
    {
      foreach (BuffInstance buff in attackBuffs)
      {
        buff.buffData.OnEffectApplied(target, gameObject);
      }
    }

    // Waits for the attack animation before checking whether the target survived.
    while (playingAnimation)
    {
      yield return null;
    }

    // A destroyed target, or one with exactly 0 health, counts as killed: the enemy celebrates and
    // goes back to Unaware.
    if (target == null ||
      (target.GetComponent<BaseCharacterInstance>() != null
      && target.GetComponent<BaseCharacterInstance>().health == 0))
    {
      //if target killed, dance
      ShowEmote(EmoteType.Happiness);
      aiState = EnemyAIState.Unaware;
    }
  }

  /// <summary>
  /// Plays the special animation, then applies the special's effect after half a second. It does
  /// not wait for the animation to end; playingAnimation stays true until OnAnimationFinished.
  /// </summary>
  public IEnumerator UseSpecialAttack(EnemySpecialAttackData special)
  {
    SendMessage("SetFacing", target.transform.position - transform.position, SendMessageOptions.DontRequireReceiver);
    SendMessage("PlaySpecialAnimation", SendMessageOptions.DontRequireReceiver);
    playingAnimation = true;

    // The delay lets the effect land partway into the animation.
    yield return new WaitForSeconds(0.5f);

    // Only Enemy and Self target types do anything here.
    switch (special.targetType)
    {
      case TargetType.Enemy:
        special.OnEffectApplied(target, gameObject);
        break;
      case TargetType.Self:
        special.OnEffectApplied(gameObject, gameObject);
        break;
    }
  }

  /// <summary>
  /// Kills the enemy once. It halts its coroutines, zeroes health, marks it Dead, drops loot and
  /// plays the animation for the death type, then updates hero, companion, stats and objectives.
  /// </summary>
  public void Die(DeathType death = DeathType.Normal)
  {

    if (aiState == EnemyAIState.Dead)
    {
      return;
    }

    // Stops any turn or attack coroutine running on this component, so none continues on a dead
    // enemy.
    StopAllCoroutines();

    // Die may be called directly, e.g. for falls, so health is forced to 0 here as well.
    Health = 0;
    HealthBarObject.SendMessage("UpdateHealthBar", SendMessageOptions.DontRequireReceiver);

    // Stays true until the death or capture animation callback runs and destroys the object.
    playingAnimation = true;
    aiState = EnemyAIState.Dead;


    // Loot drops for normal, blight, fire, chemical and ice deaths. Falls and teleports drop
    // nothing, and a capture drops only the follower item, if it has item data.
    switch(death)
    {
      case DeathType.Normal:
        DropLoot();
        SendMessage("PlayDeathAnimation");
        break;
      case DeathType.Blight:
        DropLoot();
        SendMessage("PlayDeathBlightAnimation");
        break;
      case DeathType.Fire:
        DropLoot();
        SendMessage("PlayDeathFireAnimation");
        break;
      case DeathType.Chemical:
        DropLoot();
        SendMessage("PlayDeathPoisonAnimation");
        break;
      case DeathType.Ice:
        DropLoot();
        SendMessage("PlayDeathIceAnimation");
        break;
      case DeathType.Fall:
        SendMessage("PlayDeathFallAnimation");
        break;
      case DeathType.Capture:
        if(followerSpawnItem.itemData != null)
        {
          DropLoot(followerSpawnItem);
          SendMessage("PlayDeathCaptureAnimation");
        }
        else
        {
          SendMessage("PlayDeathAnimation");
        }
        break;
      case DeathType.Teleport:
        SendMessage("PlayDeathTeleportAnimation");
        break;
    }

    if (deathSFXName != string.Empty)
    {
      AudioManager.TriggerEvent(deathSFXName, gameObject);
    }

    //check for combat music
    GameObject.FindGameObjectWithTag("Hero").SendMessage("SetCombatState", false, SendMessageOptions.DontRequireReceiver);

    // A dying follower also removes the hero's companion.
    if (isFollower)
    {
      GameObject.FindGameObjectWithTag("Hero").SendMessage("KillCompanion", SendMessageOptions.DontRequireReceiver);
    }

    if (killAchievementCode != string.Empty)
    {
      // Kill counts persist in PlayerPrefs under the achievement code and are reported to the
      // social platform with the stat code.
      int enemyKillCount = PlayerPrefs.GetInt(killAchievementCode);
      ++enemyKillCount;
      PlayerPrefs.SetInt(killAchievementCode, enemyKillCount);
      
      SocialPlatformManager socialPlatform = GameObject.FindGameObjectWithTag("SocialPlatformManager").GetComponent<SocialPlatformManager>();
      socialPlatform.ReportStat(enemyKillCount, steamKillStatCode);
    }

    // Marks the kill-enemy objective for this refID as done in the current mission.
    if(isMissionObjective)
    {
      MissionSelectorManager.currentMissionInfo.SetObjectiveComplete(ObjectiveType.KillEnemy, refID);
    }
  }

  /// <summary>
  /// End of the capture animation: the enemy is logged as discovered if the hero made the last hit,
  /// then removed.
  /// </summary>
  public void OnCaptureAnimationFinished()
  {
    //capture data log stuff
    if (lastAttacker != null && lastAttacker.tag == "Hero")
    {
      DataLogManager.DiscoverEnemy(refID);
    }

    playingAnimation = false;
    Destroy(gameObject);
  }

  /// <summary>
  /// End of a normal death animation: it logs the discovery, runs the optional death event effect,
  /// then destroys the enemy.
  /// </summary>
  public void OnDeathAnimationFinished()
  {
    //add to data logs
    if (lastAttacker != null && lastAttacker.tag == "Hero")
    {
      DataLogManager.DiscoverEnemy(refID);
    }

    playingAnimation = false;

    // The death event runs only from this callback, so deaths that end through the capture
    // callback skip it.
    if (deathEventEffect)
    {
      deathEventEffect.OnEffectApplied(gameObject, null);
    }

    Destroy(gameObject);
  }

  /// <summary>
  /// Places dropped items on free tiles around the enemy. It needs itemPlaceablePrefab set, even
  /// for currency, and an explicit item takes priority over the loot table.
  /// </summary>
  private void DropLoot(ItemInstance itemToDrop = null)
  {
    if (itemPlaceablePrefab != null)
    {
      List<ItemInstance> itemsToDrop = new List<ItemInstance>();
      // Without an explicit item or a loot table there is nothing to drop.
      if (itemToDrop != null)
      {
        itemsToDrop.Add(itemToDrop);
      }
      else if (lootTable != null)
      {
        itemsToDrop = lootTable.GetItems();
      }
      else
      {
        return;
      }
      List<TileInstance> dropTiles = new List<TileInstance>();
      LocatableObject locatable = GetComponent<LocatableObject>();

      // An enemy on no tile drops nothing.
      if (locatable.tile == null)
      {
        return;
      }

      // The enemy's own tile is used first if no placeable is on it.
      if (locatable.tile.placeableObjectInstance == null)
      {
        dropTiles.Add(locatable.tile);
      }

      // Asks for one more empty neighbour than there are items, in case one is the hero's tile.
      List<TileInstance> neighbouringTiles = map.GetNeighbouringEmptyTiles(locatable.location, itemsToDrop.Count + 1);

      GameObject hero = GameObject.FindGameObjectWithTag("Hero");
      LocatableObject heroLocatable = hero.GetComponent<LocatableObject>();
      foreach (TileInstance tile in neighbouringTiles)
      {
        // The hero's tile is never used as a drop tile.
        if (tile != heroLocatable.tile)
        {
          if (tile.placeableObjectInstance == null)
          {
            dropTiles.Add(tile);
          }
        }
      }
      // Items past the number of free tiles are not placed.
      for (int i = 0; i < itemsToDrop.Count && i < dropTiles.Count; i++)
      {
        ItemInstance item = itemsToDrop[i];
        GameObject placeablePrefab;

        // Currency uses the scrap placeable, other items the item placeable. A missing prefab
        // stops all remaining drops.
        if (item.itemData.itemType == ItemType.Currency)
        {
          if (scrapPlaceablePrefab == null)
          {
            Debug.LogWarning("No scrap placeable prefab!");
            return;
          }
          placeablePrefab = scrapPlaceablePrefab;
        }
        else
        {
          if (itemPlaceablePrefab == null)
          {
            Debug.LogWarning("No item placeable prefab!");
            return;
          }
          placeablePrefab = itemPlaceablePrefab;
        }

        // The target tile is written to the prefab's LocatableObject before the copy is made.
        placeablePrefab.GetComponent<LocatableObject>().location = dropTiles[i].coordinates;
        GameObject placeableInst = Instantiate(placeablePrefab, gameObject.transform.position, Quaternion.identity) as GameObject;
        dropTiles[i].placeableObjectInstance = placeableInst.GetComponent<PlaceableObjectInstance>();
        placeableInst.GetComponent<ItemPlaceable>().item = item;
        placeableInst.SendMessage("StartLootDropAnimation", dropTiles[i].transform.position);
      }
    }
  }

  /// <summary>
  /// Turns the enemy corrupted once: it gives no experience, drops no loot-table items, and
  /// switches to the corrupt behaviour and animation.
  /// </summary>
  public void BecomeCorrupted()
  {
    if (isCorrupted)
    {
      return;
    }

    // Clearing the loot table makes DropLoot return early unless an item is passed in.
    experiencePoints = 0;
    lootTable = null;
    aiState = EnemyAIState.Corrupted;
    isCorrupted = true;
    SendMessage("UseCorruptedAnimation");
  }

  /// <summary>
  /// Swaps this enemy for a follower copy at the same parent, scale, position and map location,
  /// then destroys the original.
  /// </summary>
  public void BecomeFollower()
  {
    GameObject follower = Instantiate(followerPrefab) as GameObject;
    follower.transform.parent = transform.parent;
    follower.transform.localScale = transform.localScale;
    follower.transform.localPosition = transform.localPosition;
    follower.GetComponent<LocatableObject>().location = locatableObj.location;

    CompanionInstance currentCompanion = GameObject.FindGameObjectWithTag("Hero").GetComponent<HeroInstance>().companion;

    // If the hero already has a companion, the companion panel opens with the new follower so the
    // player can choose; otherwise it joins directly.
    if(currentCompanion != null && currentCompanion.prefab != null)
    {
      CompanionPanelHandler cph = GameObject.FindGameObjectWithTag("UIRoot").GetComponent<UIRootManager>().companionPanel.GetComponent<CompanionPanelHandler>();
      cph.companionObject = follower;
      cph.ShowWindow();
    }
    else
    {
      GameObject.FindGameObjectWithTag("Hero").GetComponent<HeroInstance>().AddCompanion(follower);
    }

    // The original is destroyed in both cases.
    Destroy(gameObject);
  }

  /// <summary>
  /// Turns on the confusion, love, happiness and sadness emotes; anger shows either way.
  /// </summary>
  public bool useEmotes;

  /// <summary>
  /// Spawns an emote bubble parented to the enemy so it follows it. Most bubbles sit 120 units up;
  /// love spawns at the enemy's own position.
  /// </summary>
  public void ShowEmote(EmoteType emote)
  {
    GameObject bubble = null;
    switch (emote)
    {
      // Anger ignores useEmotes, so the aggro bubble always shows when its prefab is set.
      case EmoteType.Anger:
        if (enemyAggroPrefab)
        {
          bubble = Instantiate(enemyAggroPrefab, transform.position + new Vector3(0f, 120f, -10f), Quaternion.identity) as GameObject;
        }
        break;
      case EmoteType.Confusion:
        if (!useEmotes)
        {
          return;
        }
        if (enemyConfusedPrefab)
        {
          bubble = Instantiate(enemyConfusedPrefab, transform.position + new Vector3(0f, 120f, -10f), Quaternion.identity) as GameObject;
        }
        break;
      case EmoteType.Love:
        if (!useEmotes)
        {
          return;
        }
        if (enemyLovePrefab)
        {
          bubble = Instantiate(enemyLovePrefab, transform.position, Quaternion.identity) as GameObject;
        }
        break;
      case EmoteType.Happiness:
        if (!useEmotes)
        {
          return;
        }
        if (enemyHappyPrefab)
        {
          bubble = Instantiate(enemyHappyPrefab, transform.position + new Vector3(0f, 120f, -10f), Quaternion.identity) as GameObject;
        }
        // The happy and sad sounds play even when their bubble prefab is missing.
        AudioManager.TriggerEvent(happySFXName, null);
        break;
      case EmoteType.Sadness:
        if (!useEmotes)
        {
          return;
        }
        if (enemySadPrefab)
        {
          bubble = Instantiate(enemySadPrefab, transform.position + new Vector3(0f, 120f, -10f), Quaternion.identity) as GameObject;
        }
        AudioManager.TriggerEvent(sadSFXName, null);
        break;
    }
    if (bubble)
    {
      bubble.transform.parent = transform;
    }
  }

  /// <summary>
  /// Animation event that fires a projectile; it does nothing for enemies with attackRange below 2.
  /// </summary>
  public void OnBulletSpawn()
  {
    if (attackRange < 2)
    {
      return;
    }

    Vector3 spawnPosition = GetComponent<EnemyAnimationManager>().EnemyAnimationObject.transform.Find("Root/BulletSpawn").position;
    // Aimed 50 units above the target's position rather than at its feet.
    Vector3 endPosition = target.transform.position + new Vector3(0f, 50f, 0f);

    GameObject bullet = Instantiate(bulletPrefab, spawnPosition, Quaternion.identity) as GameObject;
    bullet.GetComponent<BulletFXHandler>().Initialize(endPosition, gameObject);
  }
}
