/*
 * Shows a floating text message near a world position. The label is placed relative to the hero
 * and faded and scaled in, then after a short delay it drifts up and fades out. The fade-in alpha
 * tween calls OnFadeInComplete, which releases the coroutine to run FadeOutText. PathBlocked
 * separately spawns a prefab at a destination.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MessageHandler : MonoBehaviour
{
	private UIRoot uiRoot;
	private Transform heroTransform;
	
	private UILabel label;
	private TweenPosition tweenPos;
	private TweenAlpha tweenAlpha;
	private TweenScale tweenScale;
	
	public bool fadingInComplete;
	
	private float delay = 0.4f;
	
	private float fadeInDuration = 0.1f;
	private float fadeOutDuration = 0.5f;

	public GameObject PathBlockedPrefab;
	
	// Use this for initialization
	void Start () 
	{
		heroTransform = GameObject.FindGameObjectWithTag( "Hero" ).transform;
		uiRoot = GameObject.FindGameObjectWithTag( "UIRoot" ).GetComponent<UIRoot>();
		
		Transform labelParent = transform.Find( "LabelParent" );
		label = labelParent.Find( "MessageLabel" ).GetComponent<UILabel>();
		tweenPos = GetComponent<TweenPosition>();
		tweenAlpha = GetComponent<TweenAlpha>();
		tweenScale = GetComponent<TweenScale>();
	}

	public void PathBlocked( Vector3 destination )
	{
		Instantiate( PathBlockedPrefab , destination, Quaternion.identity );
	}

	public void ShowMessage( string message, Vector3 location )
	{
		if( heroTransform == null )
		{
			heroTransform = GameObject.FindGameObjectWithTag( "Hero" ).transform;
		}
		
		// Converts screen pixels to UI units, so a manualHeight of 640 on a 1280-pixel screen
		// gives 0.5.
		float dimensionScale = ((float)uiRoot.manualHeight / Screen.height);

		// The world offset from the hero is scaled into a local UI position; depth stays at the
		// current local z.
		Vector3 heroLocalPos = new Vector3((location.x-heroTransform.position.x)*dimensionScale, (location.y-heroTransform.position.y)*dimensionScale, transform.localPosition.z);

		label.text = message;
		
		tweenPos.enabled = false;
		tweenPos.from = (heroLocalPos);
		// The message rises 100 units while it fades out.
		tweenPos.to = tweenPos.from + new Vector3( 0, 100, 0 );
		
		tweenAlpha.enabled = false;
		tweenScale.enabled = false;
		
		StartCoroutine( "ShowMessageAnimation" );
	}
	
	private IEnumerator ShowMessageAnimation()
	{
		// The flag is cleared before the fade-in starts so the wait below cannot pass on a flag
		// left over from an earlier message.
		fadingInComplete = false;
		FadeInText();
		

		while( !fadingInComplete )
		{
			yield return null;
		}
		

		FadeOutText();
	}

	public void FadeInText()
	{
		transform.localPosition = tweenPos.from;
		transform.localScale = tweenScale.from;

		tweenAlpha.from = 0;
		tweenAlpha.to = 1;
		tweenAlpha.delay = 0;
		tweenAlpha.duration = fadeInDuration;
		// When the alpha tween ends it calls OnFadeInComplete by name, which ends the wait in
		// ShowMessageAnimation.
		tweenAlpha.callWhenFinished = "OnFadeInComplete";
		tweenAlpha.Reset();
		tweenAlpha.Play( true );

		
		tweenScale.duration = fadeInDuration;
		tweenScale.Reset();
		if ( label.transform.localScale.x == 45 ){
			Debug.LogError("check");
		}
		tweenScale.Play( true );
	}
	
	public void FadeOutText()
	{
		// The rise and the fade both start after the 0.4 second delay and last 0.5 seconds.
		tweenPos.delay = delay;
		tweenPos.duration = fadeOutDuration;
		tweenPos.Reset();
		
		tweenAlpha.from = 1;
		tweenAlpha.to = 0;
		tweenAlpha.delay = delay;
		tweenAlpha.duration = fadeOutDuration;
		tweenAlpha.Reset();
		
		tweenPos.Play( true );
		tweenAlpha.Play( true );
	}
	
	public void OnFadeInComplete()
	{
		fadingInComplete = true;
	}

}
