using UnityEngine;

/// <summary>
/// Frees the material instance a sprite's renderer made for itself (a copy named "... (Instance)")
/// when the object is destroyed; the shared material of the sprite collection is left alone.
/// </summary>
public class Deletetk2dMaterial : MonoBehaviour
{
	void OnDestroy()
	{
		if (renderer != null && renderer.sharedMaterial != null && renderer.sharedMaterial.name.EndsWith("(Instance)"))
		{
			Destroy(renderer.sharedMaterial);
		}
	}
}
