using UnityEngine;
using System.Collections;

/// <summary>
/// A thrown item in flight: it arcs from where it was made to the destination, spinning, then
/// tells the hero the throw animation is over and removes itself.
/// </summary>
public class ThrowableFXHandler : MonoBehaviour
{
	public float duration = 0.4f;
	public float arcHeight = 80f;
	public float spinSpeed = 720f;

	/// <summary>
	/// Started by name with the destination. The height follows a parabola 4h·t·(1 - t), so the top
	/// of the arc, arcHeight above the straight line, is reached halfway.
	/// </summary>
	public IEnumerator StartAnimation(Vector3 destination)
	{
		Transform thisTransform = transform;
		Vector3 startPosition = thisTransform.position;

		float t = 0f;
		while (t < 1f)
		{
			t = Mathf.Min(t + Time.deltaTime / duration, 1f);
			thisTransform.position = Vector3.Lerp(startPosition, destination, t) + new Vector3(0f, 4f * arcHeight * t * (1f - t), 0f);
			thisTransform.localEulerAngles = new Vector3(0f, 0f, thisTransform.localEulerAngles.z - spinSpeed * Time.deltaTime);
			yield return null;
		}

		GameObject.FindGameObjectWithTag("Hero").SendMessage("OnAnimationFinished", SendMessageOptions.DontRequireReceiver);
		Destroy(gameObject);
	}
}
