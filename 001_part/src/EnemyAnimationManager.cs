/*
 * Drives one enemy's SmoothMoves skeleton animation. Start instantiates the animation prefab and a
 * hidden hit-impact effect as children, then starts idling. The attack, special and damage methods
 * each pick a clip from the facing inherited from BaseAnimManager, mirror the skeleton for
 * right-facing directions, and queue a cross-fade back to idle. They do nothing once
 * playingDeathAnim is set. Two coroutines move the object over time: one shrinks and fades the
 * enemy on a teleport death, the other jumps it to a spawn point. Each reports completion through
 * SendMessage.
 */
using UnityEngine;
using System.Collections;

public class EnemyAnimationManager : BaseAnimManager
{
	public GameObject EnemyAnimationPrefab;
	public GameObject EnemyCorruptedAnimationPrefab;
	//This gameobject references the subobject of prefab which actually contains smoothmoves animations
	public GameObject EnemyAnimationObject;
	public GameObject hitImpactPrefab;
	
	public Color32 startingColor = new Color32(255, 255, 255, 255);
	
	/// <summary>
	/// Dark tint applied by UseCorruptedAnimation in place of startingColor.
	/// </summary>
	Color32 blightColor = new Color32(25, 25, 25, 255);
	
	void OnDestroy()
	{
		hitImpactPrefab = null;
		EnemyAnimationPrefab = null;
		EnemyAnimationObject = null;
	}
	
	void Start()
	{
		// Instantiate animation prefab
		EnemyAnimationObject = Instantiate(EnemyAnimationPrefab, transform.position, Quaternion.identity) as GameObject;
		EnemyAnimationObject.transform.parent = transform;
		
		// Create impact effect object
		hitImpactPrefab = Resources.Load("FX/HitImpactFX", typeof(GameObject)) as GameObject;
		// The effect sits 60 units above the enemy and 0.5 units nearer on z, and stays inactive
		// until HitImpactFX turns it on.
		hitImpactPrefab = Instantiate(hitImpactPrefab, transform.position + new Vector3(0, 60, -0.5f), Quaternion.identity) as GameObject;
		hitImpactPrefab.transform.parent = transform;
		hitImpactPrefab.SetActive(false);
		
		// Start must run before any Play method, because they all use boneAnimation, which is only
		// assigned here.
		boneAnimation = EnemyAnimationObject.GetComponent<SmoothMoves.BoneAnimation>();
		boneAnimation.SetMeshColor(startingColor);
		boneAnimation.RegisterUserTriggerDelegate(animationTrigger);
		
		PlayIdleAnimation();
	}
	
	void UseCorruptedAnimation()
	{
		boneAnimation.SetMeshColor(blightColor);
	}

		
	public void PlayAttackAnimation()
	{
		if(playingDeathAnim)
			return;

		switch(facing)
		{
			case Facing.BackRight:
				boneAnimation.Play("Back Attack");
				boneAnimation.CrossFadeQueued("Back Idle");
				// Back and front clips are shared by both sides; an x scale of -1 mirrors them for
				// the right-facing directions.
				boneAnimation.transform.localScale = new Vector3(-1, 1, 1);
				break;
			case Facing.FrontRight:
				boneAnimation.Play("Front Attack");
				boneAnimation.CrossFadeQueued("Front Idle");
				boneAnimation.transform.localScale  = new Vector3(-1, 1, 1);
				break;
			case Facing.BackLeft:
				boneAnimation.Play("Back Attack");
				boneAnimation.CrossFadeQueued("Back Idle");
				boneAnimation.transform.localScale = new Vector3(1, 1, 1);
				break;
			case Facing.FrontLeft:
				boneAnimation.Play("Front Attack");
				boneAnimation.CrossFadeQueued("Front Idle");
				boneAnimation.transform.localScale  = new Vector3(1, 1, 1);
				break;
		}
		
		// The bullet spawn is scheduled 0.1 s after the attack starts, and it is scheduled even
		// when facing matches no case.
		GetComponent<EnemyInstance>().Invoke("OnBulletSpawn", 0.1f);
	}
	
	public void PlaySpecialAnimation()
	{
		if(playingDeathAnim)
			return;
		
		switch(facing)
		{
			case Facing.BackRight:
				boneAnimation.Play("Back Special");
				boneAnimation.CrossFadeQueued("Back Idle");
				boneAnimation.transform.localScale = new Vector3(-1, 1, 1);
				break;
			case Facing.FrontRight:
				boneAnimation.Play("Front Special");
				boneAnimation.CrossFadeQueued("Front Idle");
				boneAnimation.transform.localScale  = new Vector3(-1, 1, 1);
				break;
			case Facing.BackLeft:
				boneAnimation.Play("Back Special");
				boneAnimation.CrossFadeQueued("Back Idle");
				boneAnimation.transform.localScale = new Vector3(1, 1, 1);
				break;
			case Facing.FrontLeft:
				boneAnimation.Play("Front Special");
				boneAnimation.CrossFadeQueued("Front Idle");
				boneAnimation.transform.localScale  = new Vector3(1, 1, 1);
				break;
		}
	}
	
	/// <summary>
	/// Reactivates the impact effect created in Start and replays its clip; the object is never
	/// deactivated again here.
	/// </summary>
	void HitImpactFX()
	{
		hitImpactPrefab.SetActive(true);
		hitImpactPrefab.GetComponent<SmoothMoves.BoneAnimation>().Play("HitImpact");
	}
	
	public void PlayDamagedAnimation()
	{
		if(playingDeathAnim)
			return;

		switch(facing)
		{
			case Facing.BackRight:
				boneAnimation.Play("Back Damage");
				boneAnimation.CrossFadeQueued("Back Idle");
				boneAnimation.transform.localScale = new Vector3(-1, 1, 1);
				break;
			case Facing.FrontRight:
				boneAnimation.Play("Front Damage");
				boneAnimation.CrossFadeQueued("Front Idle");
				boneAnimation.transform.localScale  = new Vector3(-1, 1, 1);
				break;
			case Facing.BackLeft:
				boneAnimation.Play("Back Damage");
				boneAnimation.CrossFadeQueued("Back Idle");
				boneAnimation.transform.localScale = new Vector3(1, 1, 1);
				break;
			case Facing.FrontLeft:
				boneAnimation.Play("Front Damage");
				boneAnimation.CrossFadeQueued("Front Idle");
				boneAnimation.transform.localScale  = new Vector3(1, 1, 1);
				break;
		}		
	}
	
	public override void PlayDeathAnimation()
	{
		// The live clip is stopped before the base death handling runs.
		EnemyAnimationObject.GetComponent<SmoothMoves.BoneAnimation>().Stop();
		base.PlayDeathAnimation();
	}
	
	public void PlayDeathTeleportAnimation()
	{
		EnemyAnimationObject.GetComponent<SmoothMoves.BoneAnimation>().Stop();
		StartCoroutine("DeathTeleport");
	}
	
	/// <summary>
	/// Runs for 0.4 s. Width holds at 1 until t = 0.1 and reaches 2 at t = 0.3. Height falls to
	/// 0.01 by t = 0.2. The outer Lerp then blends this target scale in over the full 0.4 s and
	/// also drives z toward 0.
	/// </summary>
	public IEnumerator DeathTeleport()
	{
		Vector3 startPos = EnemyAnimationObject.transform.localPosition;
		
		float t = 0.0f;
		
		float xScale = 1;
		float yScale = 1;
		
		float duration = 0.4f;
		
		while(t < duration)
		{
			//Scale
			xScale = Mathf.Lerp(1, 2, ((t/duration*2)-0.5f));
			yScale = Mathf.Lerp(1, 0.01f, t/duration*2);
			
			EnemyAnimationObject.transform.localScale = Vector3.Lerp(Vector3.one, new Vector3(xScale, yScale, 0), t/duration);
			
			//Position
			EnemyAnimationObject.transform.localPosition = Vector3.Lerp(startPos, startPos - new Vector3(0, 30, 0), t*2/duration);
			
			//Glow
			boneAnimation.SetMeshColor(Color.Lerp(Color.white, new Color(1, 1, 1, 0), (t*1.5f/duration)));
			
			
			t += Time.deltaTime;
			yield return null;
		}

		SendMessage("OnDeathAnimationFinished", SendMessageOptions.DontRequireReceiver);
	}
	
	public void PlaySpawnAnimation(Vector3 destination)
	{
		StartCoroutine(Spawn(destination, 1200, 0.7f));
	}
	
	/// <summary>
	/// Velocity falls linearly from +jumpPower to -jumpPower, so the height rises and then returns
	/// to about zero. With the defaults of 1200 and 0.7 s, the peak is near 0.35 s at roughly 210
	/// units.
	/// </summary>
	public IEnumerator Spawn(Vector3 destination, float jumpPower, float jumpTime)
	{
		Vector3 startPos = transform.position;
		
		float posY = 0.0f;
		float velY = jumpPower;
		
		float curTime = 0;
		
		Transform thisTransform = transform;
		
		while(curTime < jumpTime)
		{
			curTime += Time.deltaTime;
			
			// Height is advanced with the velocity from the previous frame before the velocity is
			// updated.
			posY += velY * Time.deltaTime;
			velY = Mathf.Lerp(jumpPower, -jumpPower, curTime / jumpTime);
				
			Vector3 basePos = Vector3.Lerp(startPos, destination, (curTime / jumpTime));
			Vector3 resultantPos = basePos + (Vector3.up * posY);
			
			thisTransform.position = resultantPos;
			
			if(shadow)
				shadow.color = new Color(1, 1, 1, ((curTime / jumpTime) * 3) - 2);
			
			yield return null;
		}
		
		// Snaps to the exact destination to remove the frame-step error and any overshoot from the
		// last frame.
		thisTransform.position = destination;
		
		SendMessage("OnAnimationFinished", SendMessageOptions.DontRequireReceiver);
	}
}
