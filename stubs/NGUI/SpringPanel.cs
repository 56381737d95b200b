// Stand-in for the NGUI 2.x UI library: SpringPanel, which springs a scrolled panel to a position.
using System;
using UnityEngine;

/// <summary>
/// Moves its object's local position towards target each frame, closing the share
/// 1 - e^(-strength * frame time) of the distance, while the clipping area of the object's
/// UIPanel moves back by the same amount. Near the target (within 0.5% of the starting distance)
/// it snaps there, turns itself off and calls onFinished.
/// </summary>
public class SpringPanel : MonoBehaviour
{
	public delegate void OnFinished();

	public Vector3 target;
	public float strength = 10f;
	public OnFinished onFinished;

	private float mThreshold;

	/// <summary>
	/// Starts (or retargets) the spring on go; onFinished is cleared for the caller to set.
	/// </summary>
	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel spring = go.GetComponent<SpringPanel>();
		if (spring == null)
		{
			spring = go.AddComponent<SpringPanel>();
		}
		spring.target = pos;
		spring.strength = strength;
		spring.onFinished = null;
		if (!spring.enabled)
		{
			spring.mThreshold = 0f;
			spring.enabled = true;
		}
		return spring;
	}

	private void Update()
	{
		Vector3 before = transform.localPosition;
		if (mThreshold == 0f)
		{
			mThreshold = (target - before).magnitude * 0.005f;
		}
		Vector3 after = Vector3.Lerp(before, target, 1f - (float)Math.Exp(-strength * EngineHost.FrameTime));
		bool done = (target - after).magnitude <= mThreshold;
		if (done)
		{
			after = target;
		}
		transform.localPosition = after;
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null)
		{
			Vector4 clip = panel.clipRange;
			clip.x -= after.x - before.x;
			clip.y -= after.y - before.y;
			panel.clipRange = clip;
		}
		if (done)
		{
			enabled = false;
			if (onFinished != null)
			{
				onFinished();
			}
		}
	}
}
