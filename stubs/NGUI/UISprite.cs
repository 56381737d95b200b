// Stand-in for the NGUI 2.x UI library: UISprite, a widget showing one sprite of an atlas
// (sprite name, pixel-perfect sizing).
using UnityEngine;

/// <summary>
/// A widget showing the sprite named spriteName. There are no atlases here, so a sprite's native
/// size is taken to be the scale the widget had when it woke (its authored size).
/// </summary>
public class UISprite : UIWidget
{
	public string spriteName = "";

	private Vector3 mNativeScale;
	private bool mHasNativeScale;

	private void Awake()
	{
		RememberNativeScale();
	}

	private void RememberNativeScale()
	{
		if (!mHasNativeScale)
		{
			mNativeScale = transform.localScale;
			mHasNativeScale = true;
		}
	}

	/// <summary>
	/// Puts the sprite on whole pixels and back at its native size, so scaling it afterwards
	/// starts from the same size every time.
	/// </summary>
	public void MakePixelPerfect()
	{
		RememberNativeScale();
		Vector3 position = transform.localPosition;
		transform.localPosition = new Vector3(Mathf.Round(position.x), Mathf.Round(position.y), position.z);
		transform.localScale = new Vector3(mNativeScale.x, mNativeScale.y, 1f);
	}
}
