/*
 * Sets the bone animation's mesh color to a fixed tint when the current special event is vday, and
 * otherwise leaves it unchanged.
 */
using UnityEngine;

public class CrystalobotColorSetter : MonoBehaviour
{
	private void Start()
	{
		if (SceneLoader.currentSpecialEvent == "vday")
		{
			SmoothMoves.BoneAnimation component = GetComponent<SmoothMoves.BoneAnimation>();
			component.mMeshColor = (Color)new Color32(byte.MaxValue, 94, 172, byte.MaxValue);
		}
	}

	private void Update()
	{
	}
}
