using UnityEngine;

/// <summary>
/// Pins enemies in place unless they are root-immune; heroes are left untouched. The flag is
/// cleared on expiry unless the enemy is root-immune.
/// </summary>
public class ImmobileEffect : Effect
{
	public override void OnEffectApplied(GameObject target, GameObject src = null)
	{
		base.OnEffectApplied(target, src);
		
		if (target.tag == "Hero") 
		{
			return;
		}
		else if (target.tag == "Enemy") 
		{
			EnemyInstance enemy = target.GetComponent<EnemyInstance>();
			
			
			// A root-immune enemy is not pinned, so its expiry below has nothing to free.
			if (!enemy.isStationary && !enemy.immuneToRoot)
				enemy.isStationary = true;
		}
		
	}
	
	public override void OnEffectTick(GameObject target, GameObject src = null)
	{
		// Re-applies each tick so the flag stays set even if something else clears it
		// mid-duration.
		OnEffectApplied(target);
	}
	
	public override void OnEffectExpiration(GameObject target, GameObject src = null)
	{
		if (target.tag == "Enemy") 
		{
			EnemyInstance enemy = target.GetComponent<EnemyInstance>();
			
			// A root-immune enemy was never pinned, so its own stationary flag is left as it is.
			if (!enemy.immuneToRoot)
				enemy.isStationary = false;
		}
	}
}
