/*
 * Currency pickup: when a Hero-tagged object collects it, it rolls scrap, crystal and gekko
 * amounts within their inclusive min–max ranges and adds them to the hero. Each nonzero roll also
 * signals the UI effects handler, and scrap plays a coin sound. It returns true without adding
 * anything to the inventory; any other picker gets false.
 */
using UnityEngine;

public class CurrencyData : ItemData 
{
	public int scrapMinimum;
	public int scrapMaximum;
	
	public int crystalMinimum;
	public int crystalMaximum;

	public int gekkoMinimum;
	public int gekkoMaximum;

	public override bool OnPickedUp(GameObject picker, ItemInstance instance)
	{
		if (picker.tag == "Hero")
		{
			HeroInstance heroInstance = picker.GetComponent<HeroInstance>();

			// Some amounts of scrap...
			int scrapAmount = Random.Range(scrapMinimum,  scrapMaximum + 1);
			heroInstance.Scrap += (int)(scrapAmount * (1f + heroInstance.levelDepth * 0.2f));
			
			// UI feedback depends on the raw roll, before any scaling.
			if (scrapAmount > 0)
			{
				var gameObject = GameObject.Find("UIFXHandler");
				if (gameObject != null)
				{
					gameObject.SendMessage("CollectScrap", SendMessageOptions.DontRequireReceiver);
				}
				heroInstance.GetComponent<AudioSource>().clip = (AudioClip)Resources.Load("SFX/coins1");
				heroInstance.GetComponent<AudioSource>().Play();
			}

			// Crystal...
			int crystalAmount = Random.Range(crystalMinimum, crystalMaximum + 1);
			heroInstance.Crystal += (int)(crystalAmount * heroInstance.crystalStandardMultiplier);

			if (crystalAmount > 0)
			{
				var gameObject = GameObject.Find("UIFXHandler");
				if (gameObject != null)
				{
					gameObject.SendMessage("CollectCrystalFromGround", heroInstance.crystalStandardMultiplier, SendMessageOptions.DontRequireReceiver);
				}
			}

			// Gekko...
			int gekkoAmount = Random.Range(gekkoMinimum, gekkoMaximum + 1);
			// Gekko is added without scaling.
			heroInstance.GekkoCredits += gekkoAmount;

			if (gekkoAmount > 0)
			{
				var gameObject = GameObject.Find("UIFXHandler");
				if (gameObject != null)
				{
					gameObject.SendMessage("CollectGekkoFromGround", 1, SendMessageOptions.DontRequireReceiver);
				}
			}

			return true;
		}

		return false;
	}
}
