/*
 * Instantiates animationPrefab once in Start as a child at local origin with unit scale and this
 * object's layer; it does nothing without a prefab or with an existing instance.
 */
using UnityEngine;
using SmoothMoves;

public class AnimationSpawner : MonoBehaviour {
	
    public GameObject animationPrefab;
	
    private GameObject animationInstance;

    void Start()
    {
        if (animationPrefab != null && animationInstance == null)
        {
            animationInstance = Instantiate(animationPrefab) as GameObject;
            animationInstance.transform.parent = this.transform;
            animationInstance.transform.localScale = Vector3.one;
            animationInstance.transform.localPosition = Vector3.zero;
			animationInstance.layer = this.gameObject.layer;
        }
    }
}
