/*
 * Runs the main store popup: on Start it picks a start position from one of two anchors, links
 * each child StoreItemButton to purchase reporting, pulses the full-version button and hides the
 * debug buttons outside test mode. Button clicks and the back button lead to close, restore or
 * debug actions, and a close reports a "Close" click that OnProductClick forwards to CCFlurry. On
 * the map scene, Show and Hide replace the base animation with a scale-and-move tween between the
 * saved start position and the popup's laid-out position. In other scenes the base animation runs.
 */
using UnityEngine;
using TabTale;
using TabTale.Zenmenia;

public class MainStoreManager : CCPopupView
{
	[SerializeField]
	private GameObject m_RestoreBtn;
	
	[SerializeField]
	private GameObject m_RemoveAdsBtn;

	[SerializeField]
	private GameObject m_PosLeftBottom;
	
	[SerializeField]
	private GameObject m_PosCenterBottom;

	private bool needCheckSceneLock = false;
	
	private Vector3 StartPos;
	
	[Inject]
	public StoreUpdatePriceSignal m_RequestUpdatePriceSignal { get; set; }
	
	[Inject]
	public InventoryStateModel m_Inventory { get; set; }

	[Inject]
	public ProducteItemClickSingle m_ProducteClickSingle{ get; set; }
	
	protected override void AddListeners()
	{
		m_ProducteClickSingle.AddListener (OnProductClick);

		// Multi-touch is off while the popup listens and is turned back on in RemoveListeners, so
		// the two overrides must stay paired.
		Input.multiTouchEnabled = false;
		base.AddListeners ();
	}
	
	protected override void RemoveListeners()
	{
		Input.multiTouchEnabled = true;
		
		m_ProducteClickSingle.RemoveListener (OnProductClick);

		base.RemoveListeners ();
	}

	protected override void Start()
	{
		transform.localScale = Vector3.one;
		
		// StartPos is the point the popup grows out of and shrinks back into on the map scene, and
		// GameData.IsLeftClick picks which anchor supplies it.
		if(GameData.IsLeftClick)
		{
			StartPos = m_PosLeftBottom.transform.position;
		}
		else
		{
			StartPos = m_PosCenterBottom.transform.position;
		}
		
		// The popup is left at zero scale before base.Start runs.
		transform.localScale = Vector3.zero;
		
		
		base.Start();
		// Both buttons are optional references, so a missing one is skipped. The remove-ads button
		// moves to local (0, -330, 0).
		if(m_RestoreBtn != null)
		{
			m_RestoreBtn.gameObject.SetActive(false);
		}
		if(m_RemoveAdsBtn != null)
		{
			m_RemoveAdsBtn.transform.localPosition = new Vector3(0, -330, 0);
		}

		popupkey = "store";

		StoreItemButton[] StoreProdut = GetComponentsInChildren<StoreItemButton> ();
		foreach(StoreItemButton itemButton in StoreProdut)
		{
			// Each child store button calls AfterPurchased after a successful buy, which reports
			// the purchase for the current scene.
			itemButton.afterPurchased = AfterPurchased;
			if(itemButton.ProductID == GameProductID.FullVersion)
			{
				// The full-version button starts at 0.95 scale and ping-pongs to 1.0 every 0.7 s
				// without end.
				itemButton.transform.localScale = Vector3.one*0.95f;
				LeanTween.scale(itemButton.gameObject, Vector3.one*1.0f, 0.7f).setLoopPingPong();
			}
		}

		// Outside test mode the God and Reset buttons are deactivated, so their debug actions
		// can't be clicked in normal play.
		if (GameData.TestMode == false) 
		{
			CCButton[] TestButtons = transform.GetComponentsInChildren<CCButton>();
			foreach (CCButton but in TestButtons)
			{
				if(but.ButtonID == GameButtonID.Store_God || but.ButtonID == GameButtonID.Store_Reset)
				{
					but.gameObject.SetActive (false);
				}
			}
		}
	}

	public override bool OnBackButtonPress ()
	{
		// If the base class handles the back press, true is returned and no close click is logged.
		// Otherwise a "Close" click is reported and false is returned.
		if(base.OnBackButtonPress ()) {
			return true;
		}
		OnProductClick("Close");
		return false;
	}


	protected override void OnButtonClick(CCButton button)
	{
		base.OnButtonClick (button);
		
		switch (button.ButtonID) {
		case GameButtonID.Popup_Close:
			ClosePopup ();
			OnProductClick("Close");
			break;
		
		case GameButtonID.Store_Restore:
			// Restore is handed to a RestoreButtonView on the same button object. Without one, the
			// click does nothing.
			RestoreButtonView	mRestr = button.GetComponent<RestoreButtonView>();
			if(mRestr != null)
			{
				mRestr.OnClick();
			}
			break;
		case GameButtonID.Store_God:
			GodPurchase();
			break;
		case GameButtonID.Store_Reset:
			StoreReset();
			break;
		default:
			break;
		}
	}

	private void AfterPurchased()
	{
		SendPurchasedFlurry ();
	}

	private void GodPurchase()
	{
		// Gives every configured product key quantity 1 in the inventory. It then dispatches the
		// price-update signal so the store buttons redraw as owned.
		foreach (var data in StoreData.Instance.m_ConfigData) 
		 {
				m_Inventory.SetQuantity(data.Value.id, 1);
		}

		m_RequestUpdatePriceSignal.Dispatch ();
	}


	private void StoreReset()
	{
		// Wipes all PlayerPrefs, the asset cache and the local game database file. State already
		// loaded in memory is untouched, so the message asks for a restart.
		PlayerPrefs.DeleteAll ();
		PlayerPrefs.Save ();
		Caching.CleanCache ();

		string filePath = Application.persistentDataPath + "/DB/game.db";
		if (System.IO.File.Exists (filePath)) 
		{
			System.IO.File.Delete (filePath);
		}

		CCLog.ShowPopMsg ("please restart the game, make sure the reset availably");
	}

	public override void OnDelayClose ()
	{
		base.OnDelayClose ();
		
		// If the current scene is still locked once the popup has closed, the scene-lock panel is
		// shown again with a mask.
		if(storeData.IsSceneLocked(GameData.Instance.CurSceneID))
		{
			m_MainCtrl.ShowPopup("Panel_SceneLock", IModalMaskType.Masked);
		}
	}

	private  void SendPurchasedFlurry()
	{
		var curScene = m_MainCtrl.gameData.CurSceneID;
		CCFlurry.OnPurchase(curScene, mStoreType.Main);
	}
	
	private void OnProductClick(string pItem)
	{
		if(string.IsNullOrEmpty(pItem))
		{
			return;
		}
		CCFlurry.OnStoreClick ("MainStore", pItem);
	}

	protected override float Show ()
	{
		// Only the map scene gets the custom animation. Other scenes return the base duration.
		if(GameData.Instance.CurSceneID != GameSceneID.Map)
		{
			return base.Show ();
		}
		
		// The laid-out position is captured before the jump to StartPos so the move tween has a
		// target to return to.
		Vector3 oriPos = transform.position;	
		
		
		transform.position = StartPos;
		transform.localScale = Vector3.zero;
		
		gameObject.SetActive(true);
		
		
		LeanTween.scale(gameObject, (Vector3.one), 0.5f).setEase(LeanTweenType.easeInOutSine);
		LeanTween.move(gameObject, oriPos, 0.5f).setEase(LeanTweenType.easeInOutSine);
		
		// The returned 0.5 matches the length of both tweens.
		return 0.5f;
		
	}
	
	protected override float Hide ()
	{
		if(GameData.Instance.CurSceneID != GameSceneID.Map)
		{
			return base.Hide ();
		}	
		
		// Reverses Show: the popup shrinks to zero and moves back to StartPos over 0.5 s.
		LeanTween.scale(gameObject, (Vector3.zero), 0.5f).setEase(LeanTweenType.easeInOutSine);
		LeanTween.move(gameObject, StartPos, 0.5f).setEase(LeanTweenType.easeInOutSine);
		
		return 0.5f;
		
	}
}
