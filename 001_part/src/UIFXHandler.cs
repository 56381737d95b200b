using UnityEngine;
using System.Collections;

/// <summary>
/// Screen effects for what the hero gains or uses: an item's icon flies from where it was to its
/// inventory slot, to the stash or to the object it is used on, and currency particles fly to
/// their counters. When a flight that someone waits on lands, OnFXFinished goes to that listener:
/// with the slot index to the inventory for items put in a slot, with -1 to the caller for items
/// sent to the stash, and with no argument to the object an item was used on and to the sender of
/// an item bought on screen.
/// The object sits at the centre of the screen (local position 0 under the centre anchor), where
/// the camera keeps the hero; world positions are placed on screen relative to the hero, as
/// MessageHandler does.
/// </summary>
public class UIFXHandler : MonoBehaviour
{
	/// <summary>
	/// The flying icon: an object with a tk2dSprite.
	/// </summary>
	public GameObject itemFXPrefab;
	public GameObject scrapFXPrefab;
	public GameObject crystalFXPrefab;
	public GameObject gekkoFXPrefab;
	public GameObject scrapCounter;
	public GameObject crystalCounter;
	public GameObject gekkoCounter;
	public float itemFlightDuration = 0.6f;

	/// <summary>
	/// Depth of the flying icons, in front of the panels.
	/// </summary>
	private const float flightZ = -100f;

	/// <summary>
	/// An item picked up in the world flies from there to inventory slot slot.
	/// </summary>
	public void CollectItemFromWorldPos(int slot, bool playSound, Vector3 worldPosition)
	{
		UIItemHandler inventory = GetInventory();
		ItemData itemData = Hero().inventory[slot].itemData;
		StartCoroutine(FlyItem(itemData, itemData.spriteName, WorldToLocal(worldPosition), UIToLocal(inventory.itemList[slot].gameObject), Vector3.one, inventory.gameObject, slot, playSound, null));
	}

	/// <summary>
	/// An item bought on screen flies from fromObject to inventory slot itemIndex; the sound, if
	/// any, plays on sender, and sender is told when it lands.
	/// </summary>
	public void CollectItemFromScreenPos(GameObject sender, int itemIndex, bool playSound, GameObject fromObject)
	{
		UIItemHandler inventory = GetInventory();
		ItemData itemData = Hero().inventory[itemIndex].itemData;
		StartCoroutine(FlyItem(itemData, itemData.spriteName, UIToLocal(fromObject), UIToLocal(inventory.itemList[itemIndex].gameObject), Vector3.one, inventory.gameObject, itemIndex, playSound, sender));
	}

	/// <summary>
	/// An item sent to the stash flies from fromObject to the stash object in the world, or to the
	/// hero when there is none; listener is told when it lands.
	/// </summary>
	public void CollectMetaItemFromScreenPos(GameObject listener, bool playSound, string spriteName, GameObject fromObject, GameObject targetObject, string refID)
	{
		Vector3 target = (targetObject != null) ? targetObject.transform.position : Hero().transform.position;
		StartCoroutine(FlyItem(ResourceCache.GetItemData(refID), spriteName, UIToLocal(fromObject), WorldToLocal(target), Vector3.one, listener, -1, playSound, listener));
	}

	/// <summary>
	/// The item in inventory slot slot flies to the world position it is used on, taking on the
	/// target's scale; listener is told when it lands. The item is read now, so the caller may take
	/// it out of the inventory straight after.
	/// </summary>
	public void UseItem(int slot, Vector3 worldPosition, Vector3 targetScale, GameObject listener)
	{
		UIItemHandler inventory = GetInventory();
		ItemData itemData = Hero().inventory[slot].itemData;
		StartCoroutine(FlyItem(itemData, itemData.spriteName, UIToLocal(inventory.itemList[slot].gameObject), WorldToLocal(worldPosition), targetScale, listener, null, false, null));
	}

	public void CollectScrap()
	{
		StartCoroutine(FlyCurrency(scrapFXPrefab, scrapCounter, 1));
	}

	/// <summary>
	/// One particle per whole step of the crystal multiplier: 1 normally, 2 with the doubler.
	/// </summary>
	public void CollectCrystalFromGround(float multiplier)
	{
		StartCoroutine(FlyCurrency(crystalFXPrefab, crystalCounter, Mathf.CeilToInt(multiplier)));
	}

	public void CollectGekkoFromGround(int amount)
	{
		StartCoroutine(FlyCurrency(gekkoFXPrefab, gekkoCounter, amount));
	}

	private IEnumerator FlyItem(ItemData itemData, string spriteName, Vector3 from, Vector3 to, Vector3 targetScale, GameObject listener, object message, bool playSound, GameObject sender)
	{
		GameObject icon = (GameObject)Instantiate(itemFXPrefab);
		icon.transform.parent = transform;
		icon.transform.localPosition = from;
		Vector3 startScale = itemFXPrefab.transform.localScale;
		Vector3 endScale = new Vector3(startScale.x * targetScale.x, startScale.y * targetScale.y, startScale.z * targetScale.z);
		icon.transform.localScale = startScale;
		icon.GetComponent<tk2dSprite>().SetSprite(itemData.spriteCollection, spriteName);

		float t = 0f;
		while (t < 1f)
		{
			t += Time.deltaTime / itemFlightDuration;
			icon.transform.localPosition = Vector3.Lerp(from, to, t);
			icon.transform.localScale = Vector3.Lerp(startScale, endScale, t);
			yield return null;
		}
		Destroy(icon);

		if (playSound)
		{
			AudioManager.TriggerEvent("Play_ItemComp", sender);
		}
		if (listener != null)
		{
			if (message == null)
			{
				listener.SendMessage("OnFXFinished", SendMessageOptions.DontRequireReceiver);
			}
			else
			{
				listener.SendMessage("OnFXFinished", message, SendMessageOptions.DontRequireReceiver);
			}
		}
		if (sender != null && sender != listener)
		{
			sender.SendMessage("OnFXFinished", SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>
	/// Sends count particles from the hero (the screen centre) to the counter, 0.1 s apart, and
	/// removes each once it has landed.
	/// </summary>
	private IEnumerator FlyCurrency(GameObject prefab, GameObject counter, int count)
	{
		for (int i = 0; i < count; i++)
		{
			GameObject particle = (GameObject)Instantiate(prefab);
			particle.transform.parent = transform;
			particle.transform.localPosition = new Vector3(0f, 0f, flightZ);
			ScrapFXLogic particleLogic = particle.GetComponent<ScrapFXLogic>();
			particleLogic.destinationObject = counter;
			particleLogic.enabled = true;
			StartCoroutine(RemoveWhenLanded(particle));
			yield return new WaitForSeconds(0.1f);
		}
	}

	private IEnumerator RemoveWhenLanded(GameObject particle)
	{
		while (particle.activeSelf)
		{
			yield return null;
		}
		Destroy(particle);
	}

	private HeroInstance Hero()
	{
		return GameObject.FindGameObjectWithTag("Hero").GetComponent<HeroInstance>();
	}

	private UIItemHandler GetInventory()
	{
		return GameObject.FindGameObjectWithTag("UIRoot").GetComponent<UIRootManager>().inventoryPanel.transform.Find("UIItemHandler").GetComponent<UIItemHandler>();
	}

	/// <summary>
	/// A UI object's place relative to this object, in widget units.
	/// </summary>
	private Vector3 UIToLocal(GameObject widget)
	{
		Vector3 local = UIRootManager.GetScreenPos(widget) - UIRootManager.GetScreenPos(gameObject);
		return new Vector3(local.x, local.y, flightZ);
	}

	/// <summary>
	/// A world position's place on screen relative to the hero at the centre: world units are
	/// screen pixels, turned into UI units by the root's manual height, e.g. 720 / 1080 = 0.667.
	/// </summary>
	private Vector3 WorldToLocal(Vector3 worldPosition)
	{
		Vector3 heroPosition = Hero().transform.position;
		float dimensionScale = (float)GameObject.FindGameObjectWithTag("UIRoot").GetComponent<UIRoot>().manualHeight / Screen.height;
		return new Vector3((worldPosition.x - heroPosition.x) * dimensionScale, (worldPosition.y - heroPosition.y) * dimensionScale, flightZ);
	}
}
