/*
 * A store button bound to one GameProductID set in the inspector. On Awake it resolves the product
 * key through StoreData.Instance, then the item config and the IAP id, and fills its price text.
 * The price-update signal redraws it later. A click buys through StoreManager when the product
 * isn't owned and there is a connection, calls afterPurchased on success, and then dispatches the
 * click label on the product-click signal. With m_AnimationEnable set, the button pulses and
 * handles its own press scale in place of the base press effect.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using TabTale;
using TabTale.Zenmenia;
using LitJson;

public class StoreItemButton : CCButton
{
	[SerializeField]
	private Text price = null;
	
	[SerializeField]
	private Text Name;
	
	[SerializeField]
	private GameProductID m_ProductID;

	private ItemConfigData m_ItemConfig = null;

	private string m_IapID;

	private string m_ItemID;

	[SerializeField]
	private bool m_AnimationEnable = false;
	[Inject]
	public NetworkCheck m_Network { get; set; }

	[Inject]
	public StoreManager m_StoreManager { get; set; }

	[Inject]
	public StoreUpdatePriceSignal m_RequestUpdatePriceSignal { get; set; }
	
	[Inject]
	public ItemConfigModel m_ItemConfigModel { get; set; }
	
	[Inject]
	public InventoryStateModel m_Inventory { get; set; }
	
	[Inject]
	public IBillingService m_BillingService { get; set; }
	
	[Inject]
	public GameMainController m_MainControl{ get; set; }
	
	[Inject]
	public ProducteItemClickSingle m_ProducteClickSingle{ get; set; }

	[Inject]
	public IAPConfigModel m_IAPConfigModel { get; set; }

	[Inject]
	public StoreData m_StoreData { get; set; }

	/// <summary>
	/// Starts as an empty action so OnPurchaseFinished can call it without a null check. The store
	/// popups replace it.
	/// </summary>
	public Action afterPurchased = () => { };

	public GameProductID ProductID
	{
		get
		{
			return m_ProductID;
		}
	}

	protected override void AddListeners()
	{
		base.AddListeners();

		m_RequestUpdatePriceSignal.AddListener(UpdatePrice);
	}

	protected override void OnUnRegister()
	{
		base.RemoveListeners();

		m_RequestUpdatePriceSignal.RemoveListener(UpdatePrice);
	}

	protected override void Awake()
	{
		base.Awake();

		// Needs StoreData.Instance to exist with its product table filled. The product key finds
		// the item config, whose id gives both the IAP id and the id passed to BuyItem.
		string ID = StoreData.Instance.GetProductKey(m_ProductID);
		m_ItemConfig = m_ItemConfigModel.GetItem(ID);

		m_IapID = m_IAPConfigModel.GetIAPId(m_ItemConfig.id);

		m_ItemID = m_ItemConfig.id;


		// The price starts empty because UpdatePrice only writes a price when billing returns a
		// non-empty one.
		price.text = string.Empty;

		UpdatePrice();
	}
	
	protected override void Start ()
	{
		base.Start();
	}

	protected override void OnEnable()
	{
		base.OnEnable();

		if(m_AnimationEnable)
		{
			PlayPingpong();
		}
	}

	public void PlayPingpong()
	{
		// Running tweens are cancelled before restarting so pulses don't stack. The scale resets
		// to 0.92 and ping-pongs to 1.0 every 0.7 s.
		LeanTween.cancel(gameObject);
		transform.localScale = Vector3.one*0.92f;
		LeanTween.scale(gameObject, Vector3.one*1.0f, 0.7f).setLoopPingPong();
	}

	protected override void OnButtonPress(bool press)
	{
		if(m_AnimationEnable)
		{
			if(!m_Enable)
			{
				return;
			}
			
			if(!PressAnimation)
			{
				return;
			}
			
			// On press the scale is held at 1.0 with tweens cancelled. On release PlayPingpong
			// immediately resets it to 0.92 and resumes pulsing.
			float scale = press ? 1.0f : 0.8f;
			
			transform.localScale = Vector3.one*scale;
			onPress(this, press);

			LeanTween.cancel(gameObject);
			if(!press)
			{
				PlayPingpong();
			}
		}
		else
		{
			base.OnButtonPress(press);
		}
	}

	protected override void OnButtonClick()
	{
		base.OnButtonClick();

		// An owned product only logs a warning. Otherwise buying needs a connection, and without
		// one the no-connection popup is shown.
		if(IsPurchased())
		{
			Debug.LogWarning("Is Already Buy Item");
		}
		else
		{
			if (m_Network.HasInternetConnection ())
			{
				// OnPurchaseFinished runs when the buy completes and calls afterPurchased only on
				// Success.
				m_StoreManager.BuyItem(m_ItemID).Done(OnPurchaseFinished);
			}
			else
			{
				m_Network.ShowNoConnectionPopup();
			}
		}
		OnItemClick();
	}

	private void OnPurchaseFinished(BuyItemResult pResult)
	{
		if(pResult.resultCode != BuyItemResultCode.Success)
		{
			return;
		}

		afterPurchased();
	}

	private bool NotPurchased(GameProductID ID)
	{
		if(m_StoreData.IsPurchased(ID) == false)
		{
			return true;
		}
		return false;
	}
	
	private bool IsPurchased()
	{
		return m_StoreData.IsPurchased(m_ProductID);
	}
	
	public void UpdatePrice()
	{
		// If the product is owned, a button with a Name label shows the ads-removed text and hides
		// the price, and other buttons show the unlocked text in the price field. If it isn't
		// owned, the price is set only when billing returns one, so otherwise the earlier text
		// stays.
		if(IsPurchased())
		{
			if(Name != null)
			{
				Name.text = GameLocalization.Get("txt_store_ads_removed");
				price.gameObject.SetActive(false);
			}
			else
			{
				price.text = GameLocalization.Get("txt_store_product_unlocked");
			}
			
			if (ProductID == GameProductID.NoAds)
			{
				// For NoAds, the optional "kuang" sibling of the price is hidden and the name is
				// placed at (0, 4.2, 0).
				if(price.transform.parent.Find("kuang") != null)
				{
					price.transform.parent.Find("kuang").gameObject.SetActive(false);
				}
				Name.transform.localPosition = new Vector3(0, 4.2f, 0);
			}
		}
		else
		{
			if (m_ItemConfig != null)
			{
				var priceStr = m_BillingService.GetLocalizedPriceString( m_IapID );
				if(string.IsNullOrEmpty(priceStr) == false)
				{
					price.text = priceStr;
				}
				if(Name != null)
				{
					Name.text = GameLocalization.Get("txt_store_msg_noads");
				}
			}
		}
	}

	private void OnItemClick()
	{
		var itemClickStr = string.Empty;
		// Maps each product to its analytics label; for example, Spa gives "Bath". A product
		// without a label dispatches nothing.
		switch(m_ProductID)
		{
		case GameProductID.AllItems:
			itemClickStr = "AllItems";
			break;
		case GameProductID.Clinic:
			itemClickStr = "Doctor";
			break;
		case GameProductID.FullVersion:
			itemClickStr = "Full_VerSion";
			break;
		case GameProductID.NoAds:
			itemClickStr = "NoAds";
			break;
		case GameProductID.Park:
			itemClickStr = "Park";
			break;
		case GameProductID.BedRoom:
			itemClickStr = "BedRoom";
			break;
		case GameProductID.Spa:
			itemClickStr = "Bath";
			break;
		}
		if(string.IsNullOrEmpty(itemClickStr))
		{
			return;
		}
		m_ProducteClickSingle.Dispatch(itemClickStr);
	}
}
