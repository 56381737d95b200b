/*
 * Forwards sound requests to AudioManager.TriggerEvent. The attack clip's name serves as the event
 * name, or the caller supplies one.
 */
using UnityEngine;
using System.Collections.Generic;

public class SFXManager : MonoBehaviour {

    public AudioClip attack;
    public List<AudioClip> sfxList = new List<AudioClip>();

    public void PlayAttackSFX()
    {
        AudioManager.TriggerEvent(attack.name, gameObject);
    }
    
    public void PlaySFX(string sfxName)
    {
        AudioManager.TriggerEvent(sfxName, gameObject);
    }
}
