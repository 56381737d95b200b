/*
 * Grows its tk2dSprite from zero to size while fading its alpha from 1 to 0 over duration seconds,
 * then destroys its GameObject.
 */
using UnityEngine;

public class ExpandAndAlpha : MonoBehaviour {

	public float duration;
	public float size = 4f;
	
	private float startTime;
	private tk2dSprite sprite;
	
	// Use this for initialization
	void Start () {
		startTime = Time.time;
		sprite = GetComponent<tk2dSprite>();
	}
	
	// Update is called once per frame
	void Update () {
		float t = Time.time - startTime;
		if(t > duration)
		{
			//we're expired
			Destroy(gameObject);
		}
		else
		{
			// For example, with duration 0.5 and t 0.25, progress is 0.5, so alpha becomes 0.5 and
			// the scale is 2 with the default size of 4.
			float progress = t / duration;
			sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, 1f - progress);
			
			transform.localScale = new Vector3(progress * size, progress * size, 1);
		}
	}
}
