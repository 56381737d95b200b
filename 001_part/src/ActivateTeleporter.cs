/*
 * Event effect that, when applied, finds the map and activates its teleporter through the
 * event-driven path.
 */
using UnityEngine;

public class ActivateTeleporter : EventOptionEffect 
{
	public override void OnEffectApplied (GameObject target, GameObject src = null)
	{
		base.OnEffectApplied (target, src);
		
		GameObject.FindGameObjectWithTag("Map").GetComponent<MapInstance>().teleporter.GetComponent<TeleportLogic>().ActivateByEvent();
	}
	
}
