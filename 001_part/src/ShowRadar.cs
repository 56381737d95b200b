/*
 * When applied to a hero, finds the Radar under the UI root by its hierarchy path and starts its
 * CalculateDirection coroutine; other targets do nothing.
 */
using UnityEngine;

public class ShowRadar : Effect {

    public override void OnEffectApplied(GameObject target, GameObject src = null)
    {
        base.OnEffectApplied(target, src);

        if (target.tag == "Hero")
        {
            GameObject radarInstance = UnityEngine.GameObject.FindGameObjectWithTag("UIRoot").transform.Find("Camera/Anchor (Center)/Radar").gameObject;
            radarInstance.GetComponent<Radar>().StartCoroutine("CalculateDirection");
        }
    }
}
