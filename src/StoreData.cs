/*
 * Keeps the table of store products and decides whether products, items, stickers and scenes are
 * unlocked. The first instance to wake becomes the static Instance that other classes read.
 * InitInfo fills m_ConfigData on Start. A product counts as purchased if the inventory holds its
 * key or the billing service reports its IAP id as bought, and in the second case the inventory is
 * updated to match. Owning the full version unlocks everything, and owning all six other products
 * grants it. After a successful purchase, the inventory is brought in line with billing and the
 * price-update signal tells buttons to refresh.
 */
using System.Collections.Generic;
using UnityEngine;
using TabTale;
using TabTale.Zenmenia;

public class StoreData : GameView
{
	private static StoreData _this = null;

	public static StoreData Instance
	{
		get
		{
			return _this;
		}
	}

	[Inject]
	public GameData gameData{ get; set; }

	[Inject]
	public IBillingService m_BillingService { get; set; }

	[Inject]
	public PurchasesRestoredSignal purchaseRestoredSingal { get; set; }

	[Inject]
	public IAPPurchaseDoneSignal m_PurchaseDoneSignal { get; set; }

	[Inject]
	public ItemConfigModel m_ItemConfigModel { get; set; }

	[Inject]
	public IAPConfigModel m_IAPConfigModel { get; set; }

	[Inject]
	public InventoryStateModel m_Inventory { get; set; }
	
	[Inject]
	public StoreUpdatePriceSignal m_UpdateStoreSingal { get; set; }

	public Dictionary<GameProductID, StoreConfigData> m_ConfigData = new Dictionary<GameProductID, StoreConfigData>();
	

	protected void Awake()
	{
		// A later StoreData removes its own component, so the first one stays Instance.
		if(_this != null)
		{
			DestroyObject(this);
			return;
		}

		_this = this;
	}

	protected override void Start ()
	{
		base.Start();

		InitInfo();
	}
	
	protected override void AddListeners()
	{
		base.AddListeners();

		m_PurchaseDoneSignal.AddListener (OnPurchasedDone);
	}
	
	protected override void RemoveListeners()
	{
		base.RemoveListeners ();

		m_PurchaseDoneSignal.RemoveListener (OnPurchasedDone);
	}

	protected void InitInfo()
	{
		// Each entry maps a GameProductID to its store key and name, and FullVersion and NoAds
		// carry the no-ads flag. Dictionary.Add throws on a repeated key, so this fill must run
		// only once.
		StoreConfigData FullVersion = new StoreConfigData("com.zenmenia.cocoboo.fullversion", "fullversion");
		FullVersion.noAdsIap = true;

		m_ConfigData.Add(GameProductID.FullVersion, FullVersion);

		StoreConfigData Spa = new StoreConfigData("com.zenmenia.cocoboo.shower", "spa");

		m_ConfigData.Add(GameProductID.Spa, Spa);

		
		StoreConfigData clinic = new StoreConfigData("com.zenmenia.cocoboo.doctor", "clinic");

		m_ConfigData.Add(GameProductID.Clinic, clinic);


		StoreConfigData allItems = new StoreConfigData("com.zenmenia.cocoboo.allitems", "all_items");

		m_ConfigData.Add(GameProductID.AllItems, allItems);


		StoreConfigData NoAds = new StoreConfigData("com.zenmenia.cocoboo.noads", "noads");
		NoAds.noAdsIap = true;

		m_ConfigData.Add(GameProductID.NoAds, NoAds);


		StoreConfigData park = new StoreConfigData("com.zenmenia.cocoboo.park", "park");

		m_ConfigData.Add(GameProductID.Park, park);


		StoreConfigData ss = new StoreConfigData("com.zenmenia.cocoboo.bedtime", "bedroom");

		m_ConfigData.Add(GameProductID.BedRoom, ss);
	}
	
	public string GetProductKey(GameProductID ID)
	{
		// An unknown ID logs an error and returns an empty key.
		if(m_ConfigData.ContainsKey(ID))
		{
			return m_ConfigData[ID].id;
		}
		
		Debug.LogError(string.Format("{0} is exist in StoreData", ID));
		
		return string.Empty;
	}

	private bool IsPurchasedProduct(GameProductID ID)
	{
		// The inventory is checked first. If only billing knows about the purchase, quantity 1 is
		// written so later checks succeed from the inventory alone.
		string productKey = Instance.GetProductKey (ID);

		string iapId = m_IAPConfigModel.GetIAPId (productKey);
		if (m_Inventory.HasItem (productKey)) 
		{
			return true;
		}
		else if (m_BillingService.IsPurchased (iapId)) 
		{
			if(m_Inventory.HasItem (productKey) == false)
			{
				m_Inventory.SetQuantity(productKey, 1);
			}

			return true;
		}
		return false;
	}

	public bool IsPurchased(GameProductID ID)
	{
		// The full version makes every product count as purchased. Otherwise CheckFullversion may
		// grant it first, and then the product itself is checked.
		if (IsPurchasedProduct (GameProductID.FullVersion)) 
		{
			return true;
		}

		CheckFullversion ();

		return IsPurchasedProduct (ID);
	}

	public void CheckFullversion()
	{
		// Stops at the first product not owned; for example, owning Spa, Park, Clinic and BedRoom
		// but not AllItems stops there. Only with all six owned does it add the full version and
		// set quantity 1 for every configured product.
		if(IsPurchasedProduct (GameProductID.FullVersion))
		{
			return;
		}
		if(IsPurchasedProduct(GameProductID.Spa) == false)
		{
			return;
		}
		if(IsPurchasedProduct(GameProductID.Park) == false)
		{
			return;
		}
		if(IsPurchasedProduct(GameProductID.Clinic) == false)
		{
			return;
		}
		if(IsPurchasedProduct(GameProductID.BedRoom) == false)
		{
			return;
		}
		if(IsPurchasedProduct(GameProductID.AllItems) == false)
		{
			return;
		}
		if(IsPurchasedProduct(GameProductID.NoAds) == false)
		{
			return;
		}

		string productKey = Instance.GetProductKey (GameProductID.FullVersion);
		m_Inventory.SetQuantity (productKey, 1);
		
		foreach (KeyValuePair<GameProductID, StoreConfigData> data in Instance.m_ConfigData) 
		{	
			string storeKey = data.Value.id;

			m_Inventory.SetQuantity(storeKey, 1);
		}
	}

	public bool IsItemLocked(GameItemID ID)
	{
		// An item is unlocked if it has no product, its product is owned, it is temporarily
		// released or its stored count is above zero. Only when all four fail is it locked.
		GameProductID productID = gameData.GetItemPruductID (ID);

		if(productID == GameProductID.None)
		{
			return false;
		}
		if(IsPurchased(productID))
		{
			return false;
		}
		if(gameData.IsTempReleased(ID))
		{
			return false;
		}
		
		if(GetItemCount(ID) > 0)
		{
			return false;
		}
		
		return true;
	}

	public bool IsItemLocked(GameProductID pProductID, string pRVStr)
	{
		// Same order as above but without the count check, and the temporary release is looked up
		// by string.
		if(pProductID == GameProductID.None)
		{
			return false;
		}
		if(IsPurchased(pProductID))
		{
			return false;
		}
		if(gameData.IsTempReleased(pRVStr))
		{
			return false;
		}
		
		return true;
	}

	public bool IsStickerLocked(GameProductID pProductID, string pRVStr)
	{
		if(pProductID == GameProductID.None)
		{
			return false;
		}
		if(IsPurchased(pProductID))
		{
			return false;
		}
		if(gameData.IsTempReleased(pRVStr))
		{
			return false;
		}
		
		return true;
	}

	public bool IsParkItemsLocked(GameItemID ID, string pRVStr)
	{
		// Uses the park-item product mapping and is otherwise the same as the string-keyed lock
		// check.
		GameProductID productID = gameData.GetParkItemPruductID (ID);

		if(productID == GameProductID.None)
		{
			return false;
		}
		if(IsPurchased(productID))
		{
			return false;
		}
		if(gameData.IsTempReleased(pRVStr))
		{
			return false;
		}
		
		return true;
	}

	public bool IsCurSceneLock
	{
		get
		{
			return IsSceneLocked (gameData.CurSceneID);
		}
	}
	
	public bool IsSceneLocked(GameSceneID pSceneID)
	{
		switch(pSceneID)
		{
			// HomePlay opens through the Park product, the daily present unlock, or either scene
			// manager's static temporary release flag.
			case GameSceneID.HomePlay:
				if(IsPurchased (GameProductID.Park))
				{
					return false;
				}
				if(gameData.DailyPresentCanUnlocked)
				{
					return false;
				}
				if(HomePlaySceneManager.tempReleaseState || PartySceneManager.tempReleaseState)
				{
					return false;
				}
				return true;
			// Spa, Clinic and Bedroom stay locked until their product is owned, and every other
			// scene falls through to unlocked.
			case GameSceneID.Spa:
				if(IsPurchased (GameProductID.Spa) == false)
				{
					return true;
				}
				break;
			case GameSceneID.Clinic:
				if(IsPurchased (GameProductID.Clinic) == false)
				{
					return true;
				}
				break;
			case GameSceneID.Bedroom:
				if(IsPurchased (GameProductID.BedRoom) == false)
				{
					return true;
				}
				break;
		}

		return false;
	}
	
	public int GetItemCount(GameItemID ID)
	{
		int count = gameData.GetItemCount (ID.ToString ());

		// With AllItems owned, the stored count is replaced by -1; for example, a stored 3 comes
		// back as -1.
		if(IsPurchased(GameProductID.AllItems))
		{
			return count = -1;
		}
		
		return count;
	}

	private void AddBehavior()
	{
		GameObject bah = new GameObject ("BehaviorInfo");
		bah.transform.parent = transform;
		bah.AddComponent<CCBehavior> ();
	}

	private void OnPurchasedDone(PurchaseIAPResult result)
	{
		// A purchase that didn't succeed changes nothing.
		if(result.result != PurchaseIAPResultCode.Success)
		{
			return;
		}

		string productKey = Instance.GetProductKey (GameProductID.FullVersion);
		bool isFullVersion = false;
		string iapId = m_IAPConfigModel.GetIAPId (productKey);
		// If billing reports the full version, every configured product gets quantity 1. Otherwise
		// only the products billing reports as bought do.
		if (m_BillingService.IsPurchased (iapId))
		{
			isFullVersion = true;
		}

		foreach (KeyValuePair<GameProductID, StoreConfigData> data in Instance.m_ConfigData) 
		{
			string storeKey = data.Value.id;
			string productId = m_IAPConfigModel.GetIAPId (storeKey);

			if(isFullVersion || m_BillingService.IsPurchased(productId))
			{
				m_Inventory.SetQuantity(storeKey, 1);
			}
		}

		// CheckFullversion runs after the sync, so buying the last missing product grants the full
		// version in the same pass, before the buttons refresh.
		CheckFullversion ();

		m_UpdateStoreSingal.Dispatch ();
	}
}
