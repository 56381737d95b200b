using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The real-money shop. Its entries (IAPItemHandler) are made from items at Start. BuyItem asks
/// the app store, and only a paid answer goes on: the entry plays its purchase animation, which
/// ends in OnFXFinished (ProcessPurchase for a costume), and ProcessPurchase grants what was
/// bought. Everything but crystal packs is bought once: those refIDs are kept in
/// purchasedPermanentItems, which the global save writes and reads.
/// </summary>
public class IAPShopHandler : MonoBehaviour
{
	public static List<string> purchasedPermanentItems = new List<string>();

	/// <summary>
	/// Set by the settings when the language changes; the entries are relabelled when the shop is
	/// next shown.
	/// </summary>
	public static bool languageChanged = false;

	public List<IAPItemData> items = new List<IAPItemData>();
	public GameObject itemPrefab;
	public UIGrid itemGrid;

	/// <summary>
	/// Where the crystals of a crystal pack fly to.
	/// </summary>
	public GameObject crystalTarget;
	public string currency = "$";

	private List<IAPItemHandler> itemHandlers = new List<IAPItemHandler>();

	/// <summary>
	/// The paid purchase waiting for its animation to end; one at a time.
	/// </summary>
	private IAPItemData pendingPurchase;

	void Start()
	{
		foreach (IAPItemData data in items)
		{
			data.alreadyPurchased = purchasedPermanentItems.Contains(data.refID);
			// The starter pack's countdown goes on from what the entry saved on pause or quit.
			if (data.type == IAPItemType.StarterPack && PlayerPrefs.HasKey("starterTimerRemaining"))
			{
				data.timer = PlayerPrefs.GetInt("starterTimerRemaining");
			}
			GameObject entry = (GameObject)Instantiate(itemPrefab);
			entry.transform.parent = itemGrid.transform;
			entry.transform.localScale = Vector3.one;
			IAPItemHandler handler = entry.GetComponent<IAPItemHandler>();
			handler.Init(data, gameObject, currency, crystalTarget);
			handler.UpdateItem();
			itemHandlers.Add(handler);
		}
		itemGrid.Reposition();
	}

	void OnEnable()
	{
		if (languageChanged)
		{
			foreach (IAPItemHandler handler in itemHandlers)
			{
				handler.UpdateItem();
			}
			languageChanged = false;
		}
	}

	/// <summary>
	/// Sent by an entry's buy button with its refID. Ignored while another purchase is under way
	/// or when a one-time item is already owned. An unpaid answer grants nothing. An item without
	/// an entry on show is granted at once.
	/// </summary>
	public void BuyItem(string refID)
	{
		if (pendingPurchase != null || purchasedPermanentItems.Contains(refID))
		{
			return;
		}
		IAPItemData data = items.Find(item => item.refID == refID);
		if (!AppStore.Purchase(refID))
		{
			Debug.Log("Purchase of " + refID + " was not paid");
			return;
		}

		pendingPurchase = data;
		IAPItemHandler handler = itemHandlers.Find(h => h.data == data);
		if (handler != null)
		{
			handler.ShowPurchaseAnim();
		}
		else
		{
			ProcessPurchase();
		}
	}

	public void OnFXFinished()
	{
		ProcessPurchase();
	}

	/// <summary>
	/// Grants the pending purchase: its crystals, scrap and items (items go to the stash), a
	/// doubled crystal rate for the crystal doubler, and records one-time items as owned; then
	/// saves and relabels the entry.
	/// </summary>
	public void ProcessPurchase()
	{
		if (pendingPurchase == null)
		{
			return;
		}
		IAPItemData data = pendingPurchase;
		pendingPurchase = null;

		HeroInstance hero = GameObject.FindGameObjectWithTag("Hero").GetComponent<HeroInstance>();
		if (data.crystalAmount > 0)
		{
			hero.Crystal += data.crystalAmount;
		}
		if (data.scrapAmount > 0)
		{
			hero.Scrap += data.scrapAmount;
		}
		if (data.items.Count > 0)
		{
			MetaGameData metaGameData = GameObject.FindGameObjectWithTag("MetaGameData").GetComponent<MetaGameData>();
			foreach (ItemInstance item in data.items)
			{
				// Stackable items join a stored stack of the same refID; others go in front as a
				// copy, so the shop's own entry is never handed out.
				ItemInstance stored = metaGameData.metaInventory.Find(it => it.itemData.refID == item.itemData.refID);
				if (stored != null && item.itemData.canBeStacked)
				{
					stored.amount += item.amount;
				}
				else
				{
					metaGameData.metaInventory.Insert(0, item.Clone());
				}
			}
			metaGameData.SaveMetaInventory();
		}
		if (data.type == IAPItemType.CrystalDoubler)
		{
			hero.crystalStandardMultiplier = 2f;
		}
		if (data.type != IAPItemType.Crystal)
		{
			purchasedPermanentItems.Add(data.refID);
			data.alreadyPurchased = true;
		}

		SceneLoader sceneLoader = GameObject.FindGameObjectWithTag("SceneLoader").GetComponent<SceneLoader>();
		sceneLoader.SaveHero(HeroInstance.heroSaveFileName);
		sceneLoader.SaveGlobalData();

		IAPItemHandler handler = itemHandlers.Find(h => h.data == data);
		if (handler != null)
		{
			handler.UpdateItem();
		}
	}
}
