using UnityEngine;

/// <summary>
/// Adds the configured bits to a character's obstacle break mask and subtracts them on expiry or
/// removal.
/// </summary>
public class ChangeObstacleBreakMask : Effect {

	public ObstacleType obstacleBreakMask;
	
	public override void OnEffectApplied(GameObject target, GameObject src) {
		Debug.Log("warg");

		BaseCharacterInstance character = target.GetComponent<BaseCharacterInstance>();
		
		Debug.LogWarning(character.obstacleBreakMask + " + " + obstacleBreakMask + " = " + (ObstacleType)((int)character.obstacleBreakMask + (int)obstacleBreakMask));

		// Integer addition, not bitwise OR, so applying twice adds the value twice; with 2 and 2
		// the mask becomes 4, not 2.
		character.obstacleBreakMask = (ObstacleType)((int)character.obstacleBreakMask + (int)obstacleBreakMask);
	}
	
	public override void OnEffectTick(GameObject target, GameObject src) {
		Debug.Log("warg");
		
		BaseCharacterInstance character = target.GetComponent<BaseCharacterInstance>();
		
		Debug.LogWarning(character.obstacleBreakMask + " + " + obstacleBreakMask + " = " + (ObstacleType)((int)character.obstacleBreakMask + (int)obstacleBreakMask));
		
		// Every tick adds again, so removal after several ticks subtracts only one share.
		character.obstacleBreakMask = (ObstacleType)((int)character.obstacleBreakMask + (int)obstacleBreakMask);
	}
	
	public override void OnEffectExpiration(GameObject target, GameObject src) {
		BaseCharacterInstance character = target.GetComponent<BaseCharacterInstance>();
		
		// Subtraction mirrors the addition; it is only correct if exactly one addition is still in
		// place.
		character.obstacleBreakMask = (ObstacleType)((int)character.obstacleBreakMask - (int)obstacleBreakMask);
	}
	
	public override void OnEffectRemoved(UnityEngine.GameObject target, UnityEngine.GameObject src) {
		BaseCharacterInstance character = target.GetComponent<BaseCharacterInstance>();
		
		Debug.LogWarning(character.obstacleBreakMask + " - " + obstacleBreakMask + " = " + ((int)character.obstacleBreakMask  - (int)obstacleBreakMask));
		
		character.obstacleBreakMask = (ObstacleType)((int)character.obstacleBreakMask - (int)obstacleBreakMask);
	}
}
