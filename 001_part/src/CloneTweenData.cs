/*
 * Describes one carousel spot: its tint and selection alphas, with position and scale read live
 * from the target transform, so moving that marker moves the spot.
 */
using UnityEngine;

[System.Serializable]
public class CloneTweenData
{
	public Color cloneColor;
	public float circleAlpha;
	public float lightAlpha;
	public Transform target;
	
	public Vector3 position {
		get { return target.localPosition; }
	}
	
	public Vector3 scale {
		get { return target.localScale; }
	}
	
	public CloneTweenData(Transform target, Color cloneColor, float circleAlpha, float lightAlpha) {
		this.target = target;
		this.cloneColor = cloneColor;
		this.circleAlpha = circleAlpha;
		this.lightAlpha = lightAlpha;
	}
}
