/*
 * Opens one of three shop panels when a hero interacts: the crystal shop, the regular shop or the
 * Gekko event shop. On the HUB map, Awake acts only for crystal shops: it shows the hearts
 * decoration during the vday event and removes a Gekko shop when the Gekko event is off.
 */
using UnityEngine;

public class ShopSpawner : MonoBehaviour
{
	public bool isCrystalShop;
	public bool isGekkoEventShop;

	public LootTable CrystalShopLootTable;
	public GameObject heartsParts;

	private SceneLoader sceneLoader;
	private UIRootManager uiRoot;

	public void Awake()
	{
		this.sceneLoader = GameObject.FindGameObjectWithTag("SceneLoader").GetComponent<SceneLoader>();

		if(sceneLoader.HUBMap && isCrystalShop)
		{
			if(SceneLoader.currentSpecialEvent == "vday")
				heartsParts.SetActive(true);

			if(isGekkoEventShop)
			{
                    // Only the exact text no, after trimming, removes the shop; any other value
                    // keeps it.
                    if(SceneLoader.gekkoEventOn.Trim() == "no")
                    {
                        Destroy(gameObject);
                    }

			}
		}
	}
	
	public void OnInteract(GameObject interactor)
	{
		if(interactor.tag == "Hero")		
		{
			 
			// The UI root is looked up once, on first use, and cached.
			if(uiRoot == null)
			{
				GameObject uiRootObj = GameObject.FindGameObjectWithTag("UIRoot");
				uiRoot = uiRootObj.GetComponent<UIRootManager>();
			}

            if (!isGekkoEventShop)
            {
                if (isCrystalShop)
                {		
                    // The loot table is handed over before SetupShop so the crystal panel already
                    // has it during setup.
                    uiRoot.CrystalShopPanel.GetComponent<ShopPanelManager>().randomCrystalLootTable = CrystalShopLootTable;	
                    uiRoot.CrystalShopPanel.SendMessage("SetupShop", isCrystalShop, SendMessageOptions.DontRequireReceiver);
                    uiRoot.CrystalShopPanel.SendMessage("ShowShop", SendMessageOptions.DontRequireReceiver);
                }
                else
                {
                    uiRoot.ShopPanel.SendMessage("SetupShop", isCrystalShop, SendMessageOptions.DontRequireReceiver);
                    uiRoot.ShopPanel.SendMessage("ShowShop", SendMessageOptions.DontRequireReceiver);
                }

            }
            else
            {
                // The Gekko panel is found by name on each interaction and is set up with both
                // flags through a direct call rather than SendMessage.
                GameObject.Find("Gekko Shop Panel").GetComponent<ShopPanelManager>().SetupShop2(isCrystalShop, isGekkoEventShop);
              

                GameObject.Find("Gekko Shop Panel").SendMessage("ShowShop", SendMessageOptions.DontRequireReceiver);

            }
			
		}
	}
}
