using UnityEngine;

/// <summary>
/// Sets the configured bits in a character's obstacle break mask and clears them on expiry or
/// removal.
/// </summary>
public class ChangeObstacleBreakMask : Effect {

	public ObstacleType obstacleBreakMask;
	
	public override void OnEffectApplied(GameObject target, GameObject src) {
		Debug.Log("warg");

		BaseCharacterInstance character = target.GetComponent<BaseCharacterInstance>();
		
		Debug.LogWarning(character.obstacleBreakMask + " | " + obstacleBreakMask + " = " + (ObstacleType)((int)character.obstacleBreakMask | (int)obstacleBreakMask));

		// Bitwise OR, so applying twice leaves the mask as after once.
		character.obstacleBreakMask = (ObstacleType)((int)character.obstacleBreakMask | (int)obstacleBreakMask);
	}
	
	public override void OnEffectTick(GameObject target, GameObject src) {
		Debug.Log("warg");
		
		BaseCharacterInstance character = target.GetComponent<BaseCharacterInstance>();
		
		Debug.LogWarning(character.obstacleBreakMask + " | " + obstacleBreakMask + " = " + (ObstacleType)((int)character.obstacleBreakMask | (int)obstacleBreakMask));
		
		// Every tick sets the same bits again, so one clearing on removal undoes all ticks.
		character.obstacleBreakMask = (ObstacleType)((int)character.obstacleBreakMask | (int)obstacleBreakMask);
	}
	
	public override void OnEffectExpiration(GameObject target, GameObject src) {
		BaseCharacterInstance character = target.GetComponent<BaseCharacterInstance>();
		
		// Clears the bits however many times they were set.
		character.obstacleBreakMask = (ObstacleType)((int)character.obstacleBreakMask & ~(int)obstacleBreakMask);
	}
	
	public override void OnEffectRemoved(UnityEngine.GameObject target, UnityEngine.GameObject src) {
		BaseCharacterInstance character = target.GetComponent<BaseCharacterInstance>();
		
		Debug.LogWarning(character.obstacleBreakMask + " & ~" + obstacleBreakMask + " = " + ((int)character.obstacleBreakMask  & ~(int)obstacleBreakMask));
		
		character.obstacleBreakMask = (ObstacleType)((int)character.obstacleBreakMask & ~(int)obstacleBreakMask);
	}
}
