/*
 * On start, spawns the buff effect as a child at this object's origin, swaps the placeholder atlas
 * texture for the named symbol, and plays it.
 */
using UnityEngine;

public class DynamicBuffFXHandler : MonoBehaviour 
{
	/// <summary>
	/// The default swaps empty for empty, leaving the placeholder shown.
	/// </summary>
	public string symbolTextureName = "empty";
	
	public GameObject buffFX;

	SmoothMoves.BoneAnimation boneAnimation;
	// Use this for initialization
	void Start () 
	{
		GameObject instance = (GameObject)GameObject.Instantiate(buffFX);
		instance.transform.parent = transform;
		instance.transform.localPosition = Vector3.zero;
		
		boneAnimation = instance.GetComponent<SmoothMoves.BoneAnimation>();
		boneAnimation.SwapTexture("Effects_atlas", "empty", "Effects_atlas", symbolTextureName);
		boneAnimation.Play();
	}
}
