/*
 * Pet settings. SetCostByRarity maps rarity 1 to 5 onto costs 3, 8, 15, 40 and 75 and leaves the
 * cost unchanged for other values.
 */
using UnityEngine;

public class PetData : MonoBehaviour 
{
	public bool isClonable = false;
	
	public string refID = string.Empty;
	public int petLevel = 1;
	[HideInInspector()]
	public int petCost = 20;
	
	public string unlockHint = "Capture in the Grasslands region.";
	
	public void SetCostByRarity(int rarity){
		switch(rarity){
			case 1:
				petCost = 3;
				break;
			case 2:
				petCost = 8;
				break;
			case 3:
				petCost = 15;
				break;
			case 4:
				petCost = 40;
				break;
			case 5:
				petCost = 75;
				break;
		}
	}	
}
