/*
 * Runs the small in-scene store popup, which shows one product panel chosen from the current scene
 * or from photo mode. Like the main store, it links each child StoreItemButton to purchase
 * reporting, but here a successful purchase also closes the popup. Its go-store button closes this
 * popup, opens the main store and sets isGoStore so RemoveListeners leaves multi-touch off. Clicks
 * on the product-click signal get an analytics label built from the static MiniStoreType and the
 * current scene before going to CCFlurry.
 */
using UnityEngine;
using TabTale;
using TabTale.Zenmenia;

public class MiniStoreManager : CCPopupView
{
	[SerializeField]
	GameObject m_ItemSpa;

	[SerializeField]
	GameObject m_ItemClinic;
	
	[SerializeField]
	GameObject m_ItemParty;
	
	[SerializeField]
	GameObject m_ItemSing;

	[SerializeField]
	GameObject m_ItemAllitems;

	/// <summary>
	/// Because it is static, the value is shared by every instance and kept between openings. It
	/// selects both the purchase report type and the click label.
	/// </summary>
	public static mStoreType MiniStoreType = mStoreType.ItemMini;

	bool needCheckSceneLock = false;

	private bool isGoStore = false;

	[Inject]
	public GameMainController m_MainControl{ get; set; }
	
	[Inject]
	public ProducteItemClickSingle m_ProducteClickSingle{ get; set; }

	protected override void AddListeners()
	{
		m_ProducteClickSingle.AddListener (OnProductClick);
		Input.multiTouchEnabled = false;
		base.AddListeners ();
	}
	
	protected override void RemoveListeners()
	{
		// When moving on to the main store, multi-touch stays disabled. The main store turns it
		// back on in its own RemoveListeners.
		if(isGoStore == false)
		{
			Input.multiTouchEnabled = true;
		}
		m_ProducteClickSingle.RemoveListener (OnProductClick);
		
		base.RemoveListeners ();
	}

	protected override void Start ()
	{
		base.Start ();

		popupkey = "store";

		StoreItemButton[] StoreProdut = GetComponentsInChildren<StoreItemButton> ();
		foreach(StoreItemButton itemButton in StoreProdut)
		{
			itemButton.afterPurchased = AfterPurchased;

			if(itemButton.ProductID == GameProductID.FullVersion)
			{
				// Here the full-version button pulses between 0.7 and 0.95 scale, smaller than in
				// the main store.
				itemButton.transform.localScale = Vector3.one*0.7f;
				LeanTween.scale(itemButton.gameObject, Vector3.one*0.95f, 0.7f).setLoopPingPong();
			}
		}
		
		InitButton ();
	}
	
	void InitButton()
	{
		// All five panels are hidden first, so at most one ends up visible.
		m_ItemSpa.SetActive (false);
		m_ItemClinic.SetActive (false);
		m_ItemParty.SetActive (false);
		m_ItemSing.SetActive (false);
		m_ItemAllitems.SetActive (false);
		GameSceneID curSceneId = GameData.Instance.CurSceneID;
		
		// Photo mode overrides the scene and shows the all-items panel.
		if (GameData.Instance.IsTakePhotoOpen) {
			m_ItemAllitems.SetActive (true);
			return;
		}
		
		// Spa, Clinic, HomePlay and Bedroom each show their own panel, and Race, Feed, Photo and
		// Dress share the all-items panel. Any other scene shows none.
		switch (curSceneId) {
		case GameSceneID.Spa:
			m_ItemSpa.SetActive (true);
			break;

		case GameSceneID.Clinic:
			m_ItemClinic.SetActive (true);
			break;

		case GameSceneID.HomePlay:
			m_ItemParty.SetActive (true);
			break;

		case GameSceneID.Bedroom:
			m_ItemSing.SetActive (true);
			break;
		
		case GameSceneID.Race:
			m_ItemAllitems.SetActive (true);
			break;
		
		case GameSceneID.Feed:
			m_ItemAllitems.SetActive (true);
			break;
		
		case GameSceneID.Photo:
			m_ItemAllitems.SetActive (true);
			break;
			
		case GameSceneID.Dress:
			m_ItemAllitems.SetActive (true);
			break;
		}
		
	}

	public override bool OnBackButtonPress ()
	{
		if(base.OnBackButtonPress ()) {
			return true;
		}
		OnProductClick("Close");
		return false;
	}
	
	protected override void OnButtonClick(CCButton button)
	{
		switch (button.ButtonID) {
		case GameButtonID.Popup_Close:
			ClosePopup ();
			OnProductClick("Close");
			break;

		case GameButtonID.Store_Gostore:
			isGoStore = true;
			// This view closes first, then the main store opens masked, then the click is logged
			// as Main_Store.
			_view.Close();
			m_MainControl.ShowPopup("Panel_MainStore", IModalMaskType.Masked);
			OnProductClick("Main_Store");
			break;
		default:
			break;
		}
	}

	private void AfterPurchased()
	{
		SendPurchasedFlurry ();
		// After a successful purchase the mini store closes itself.
		ClosePopup ();
	}

	public override void OnDelayClose ()
	{
		base.OnDelayClose ();
		
		// A scene that is still locked brings the scene-lock panel back after the close.
		if(storeData.IsSceneLocked(GameData.Instance.CurSceneID))
		{
			m_MainCtrl.ShowPopup("Panel_SceneLock", IModalMaskType.Masked);
		}
	}

	private  void SendPurchasedFlurry()
	{
		var curScene = m_MainCtrl.gameData.CurSceneID;
		CCFlurry.OnPurchase(curScene, MiniStoreType);
	}
	
	private void OnProductClick(string pItem)
	{
		if(string.IsNullOrEmpty(pItem))
		{
			return;
		}
		
		var clickStr = string.Empty;
		// ItemMini always logs as ItemsMinistore. ActivityMini logs a per-scene label; for
		// example, Clinic gives "Doctor store". Any other combination leaves the label empty and
		// sends nothing.
		if(MiniStoreType == mStoreType.ItemMini)
		{
			clickStr = "ItemsMinistore";
		}
		else if(MiniStoreType == mStoreType.ActivityMini)
		{
			if(m_MainCtrl.gameData.CurSceneID == GameSceneID.Clinic)
			{
				clickStr = "Doctor store";
			}
			else if(m_MainCtrl.gameData.CurSceneID == GameSceneID.Spa)
			{
				clickStr = "Bath store";
			}
			else if(m_MainCtrl.gameData.CurSceneID == GameSceneID.Bedroom)
			{
				clickStr = "Bedroom store";
			}
			else if(m_MainCtrl.gameData.CurSceneID == GameSceneID.HomePlay)
			{
				clickStr = "Park store";
			}
		}
		if(string.IsNullOrEmpty(clickStr))
		{
			return;
		}
		Debug.LogError (clickStr);
		CCFlurry.OnStoreClick (clickStr, pItem);
	}
}
