/*
 * Pairs a damage type with a defence type and maps the defence type to a signed offset. Sensitive
 * gives +0.5, resistant −0.5, immune −1 and absorb −1.5. None and any unlisted value give 0.
 */
using UnityEngine;

[System.Serializable]
public class DefenceModifier
{
    public DamageType damageType;
    public DefenceType defenceType;

    public DefenceModifier()
    {
    }

    public float GetModifier()
    {
        switch(defenceType)
        {
            case DefenceType.Sensitive:
                return 0.5f;
            case DefenceType.Resistant:
                return -0.5f;
            case DefenceType.Immune:
                return -1f;
            case DefenceType.Absorb:
                return -1.5f;
            default:
            case DefenceType.None:
                return 0.0f;
        }
    }
}
