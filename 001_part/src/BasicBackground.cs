/*
 * On Start, moves this object under the hero's Ground Camera child. It then places it either at
 * the centre of the camera's scaled resolution at depth 1200, or at the camera's origin.
 */
using UnityEngine;

public class BasicBackground : MonoBehaviour
{
    public bool setPosToCameraCenter = true;
	// Use this for initialization
	void Start ()
    {
        transform.parent = GameObject.FindGameObjectWithTag("Hero").transform.Find("Ground Camera");
        tk2dCamera cam = transform.parent.GetComponent<tk2dCamera>();

		if(setPosToCameraCenter)
		{
			transform.localPosition = new Vector3(cam.ScaledResolution.x / 2.0f, cam.ScaledResolution.y / 2.0f, 1200);
		}
		else
		{
			transform.localPosition = Vector3.zero;
		}
	}
}
