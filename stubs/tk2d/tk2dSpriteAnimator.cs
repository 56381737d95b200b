// Stand-in for 2D Toolkit (tk2d): tk2dSpriteAnimator, the sprite animation clock (no frames: there is no art).
using UnityEngine;

/// <summary>
/// Plays the sprite's animation: Play starts it from the beginning, and each LateUpdate advances
/// the clip time by the frame's delta time while it plays.
/// </summary>
public class tk2dSpriteAnimator : MonoBehaviour
{
	private bool playing;
	private float clipTime;

	public bool Playing
	{
		get { return playing; }
	}

	public float ClipTimeSeconds
	{
		get { return clipTime; }
	}

	public void Play()
	{
		playing = true;
		clipTime = 0f;
	}

	public virtual void LateUpdate()
	{
		UpdateAnimation(Time.deltaTime);
	}

	public void UpdateAnimation(float deltaTime)
	{
		if (playing)
		{
			clipTime += deltaTime;
		}
	}
}
