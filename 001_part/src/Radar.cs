using UnityEngine;
using System.Collections;

/// <summary>
/// The radar the ShowRadar effect starts: an arrow at the screen centre points from the hero to
/// the level's teleporter for showDuration seconds, following the hero as it moves, then hides.
/// </summary>
public class Radar : MonoBehaviour
{
	public GameObject arrow;
	public float showDuration = 3f;

	public IEnumerator CalculateDirection()
	{
		Transform hero = GameObject.FindGameObjectWithTag("Hero").transform;
		Transform teleporter = GameObject.FindGameObjectWithTag("Map").GetComponent<MapInstance>().teleporter.transform;

		arrow.SetActive(true);
		float shownFor = 0f;
		while (shownFor < showDuration)
		{
			// The map and the screen share their axes, so the world direction is the screen one;
			// an angle of 0 points right.
			Vector3 direction = teleporter.position - hero.position;
			float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
			arrow.transform.localEulerAngles = new Vector3(0f, 0f, angle);
			shownFor += Time.deltaTime;
			yield return null;
		}
		arrow.SetActive(false);
	}
}
