using UnityEngine;

/// <summary>
/// One particle of a collect effect (scrap, crystals): once active it flies from where it stands
/// to destinationObject in duration seconds, drawn scale units wide. On landing it goes back to its
/// starting place and turns itself off, so it can be played again, and tells its listener
/// OnFXFinished when one is set.
/// </summary>
public class ScrapFXLogic : MonoBehaviour
{
	public GameObject destinationObject;
	public GameObject listener;
	public float duration = 0.6f;
	public float scale = 40f;

	/// <summary>
	/// The starting place, taken on the first frame it runs (after its owner has placed it).
	/// </summary>
	private bool placed = false;
	private Vector3 home;
	private Vector3 from;
	private float t;

	void OnEnable()
	{
		t = 0f;
	}

	void OnDisable()
	{
		// A flight cut short starts again from the beginning next time.
		if (placed)
		{
			transform.localPosition = home;
		}
	}

	void Update()
	{
		if (!placed)
		{
			placed = true;
			home = transform.localPosition;
			transform.localScale = new Vector3(scale, scale, 1f);
		}
		if (t == 0f)
		{
			from = transform.position;
		}

		t += Time.deltaTime / duration;
		// The destination is read each frame, so the particle follows it if it moves.
		transform.position = Vector3.Lerp(from, destinationObject.transform.position, t);

		if (t >= 1f)
		{
			gameObject.SetActive(false);
			if (listener != null)
			{
				listener.SendMessage("OnFXFinished", SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
