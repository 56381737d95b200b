// Stand-in for the NGUI 2.x UI library: UISlider, a value between 0 and 1 that tells a receiver
// when it changes.
using UnityEngine;

/// <summary>
/// A slider's value, kept between 0 and 1. A change sends functionName with the new value to
/// eventReceiver.
/// </summary>
public class UISlider : MonoBehaviour
{
	public GameObject eventReceiver;
	public string functionName = "OnSliderChange";
	public float rawValue = 1f;

	public float sliderValue
	{
		get { return rawValue; }
		set { Set(value, false); }
	}

	/// <summary>
	/// Applies rawValue as it stands and sends the change message even if the value is unchanged.
	/// </summary>
	public void ForceUpdate()
	{
		Set(rawValue, true);
	}

	private void Set(float value, bool force)
	{
		float previous = rawValue;
		rawValue = Mathf.Clamp01(value);
		if ((force || previous != rawValue) && eventReceiver != null && !string.IsNullOrEmpty(functionName))
		{
			eventReceiver.SendMessage(functionName, rawValue, SendMessageOptions.DontRequireReceiver);
		}
	}
}
