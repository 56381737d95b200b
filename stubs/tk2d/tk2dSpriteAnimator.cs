// Stand-in for 2D Toolkit (tk2d): tk2dSpriteAnimator, the sprite animator (no frames: there is no art).
using UnityEngine;

/// <summary>
/// Plays the sprite's animation: there are no frames, so Play, LateUpdate and UpdateAnimation
/// change nothing.
/// </summary>
public class tk2dSpriteAnimator : MonoBehaviour
{
	public void Play()
	{
	}

	public virtual void LateUpdate()
	{
	}

	public void UpdateAnimation(float deltaTime)
	{
	}
}
