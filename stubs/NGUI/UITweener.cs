// Stand-in for the NGUI 2.x UI library: UITweener, the base of the tweens (a value moved from
// "from" to "to" over a duration, then a message to a receiver).
using UnityEngine;

/// <summary>
/// Moves a value each frame from its start to its end over duration seconds of real time (time
/// scale ignored), after waiting delay seconds; forward goes from "from" to "to", reverse back.
/// At the end it sends callWhenFinished (with the tween) to eventReceiver and turns itself off,
/// unless that message started it again.
/// </summary>
public abstract class UITweener : MonoBehaviour
{
	public float duration = 1f;
	public float delay;
	public GameObject eventReceiver;
	public string callWhenFinished;

	private float mFactor;
	private float mDirection = 1f;
	private bool mStarted;
	private float mWaitLeft;

	/// <summary>
	/// Sets the tweened value for a factor between 0 (from) and 1 (to).
	/// </summary>
	protected abstract void Sample(float factor);

	/// <summary>
	/// Plays forward (towards "to") or in reverse (towards "from") from where the tween stands.
	/// </summary>
	public void Play(bool forward)
	{
		mDirection = forward ? 1f : -1f;
		enabled = true;
	}

	/// <summary>
	/// Puts the value back at the start of the current direction; the delay is waited again.
	/// </summary>
	public void Reset()
	{
		mStarted = false;
		mFactor = (mDirection < 0f) ? 1f : 0f;
		Sample(mFactor);
	}

	private void Update()
	{
		float delta = EngineHost.FrameTime;
		if (!mStarted)
		{
			mStarted = true;
			mWaitLeft = delay;
		}
		if (mWaitLeft > 0f)
		{
			mWaitLeft -= delta;
			return;
		}
		mFactor += mDirection * ((duration > 0f) ? delta / duration : 1f);
		if (mFactor >= 1f || mFactor <= 0f)
		{
			mFactor = Mathf.Clamp01(mFactor);
			Sample(mFactor);
			if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
			{
				eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
			}
			if ((mFactor == 1f && mDirection > 0f) || (mFactor == 0f && mDirection < 0f))
			{
				enabled = false;
			}
		}
		else
		{
			Sample(mFactor);
		}
	}
}
