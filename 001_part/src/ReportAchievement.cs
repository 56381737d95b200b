/*
 * When applied, finds the SocialPlatformManager by tag and reports progressPerReport toward
 * achievementName; the target is not used.
 */
using UnityEngine;

public class ReportAchievement : Effect {

    public float progressPerReport = 100.0f;
    public string achievementName = string.Empty;

    public override void OnEffectApplied(GameObject target, GameObject src)
    {
        base.OnEffectApplied(target, src);
        SocialPlatformManager spm = GameObject.FindGameObjectWithTag("SocialPlatformManager").GetComponent<SocialPlatformManager>();

        spm.ReportAchievement(progressPerReport, achievementName);
    }
}
