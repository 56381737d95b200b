using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A row of rarity stars: rarity n shows the first n stars and hides the rest.
/// </summary>
public class SetRarityStars : MonoBehaviour
{
	public List<GameObject> stars = new List<GameObject>();

	/// <summary>
	/// Example: level 3 of five stars shows stars 1 to 3; a level above the star count shows them
	/// all, and 0 or less shows none.
	/// </summary>
	public void SetRarityLevel(int level)
	{
		for (int i = 0; i < stars.Count; i++)
		{
			stars[i].SetActive(i < level);
		}
	}
}
