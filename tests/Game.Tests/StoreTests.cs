// The store, the locks, rewarded videos and the shared popups, driven through the game's start,
// plain scenes (the scene base with a GoStore button) and popups shown by name.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TabTale;
using TabTale.Zenmenia;
using Xunit;

public class StoreTests
{
	static readonly GameProductID[] Products = { GameProductID.FullVersion, GameProductID.Spa, GameProductID.Clinic,
		GameProductID.AllItems, GameProductID.NoAds, GameProductID.Park, GameProductID.BedRoom };

	// The start with the store popups registered by their Resources names, then the Map.
	static GameObject Start()
	{
		GameWorld.Start();
		Host.RegisterPrefab("Panel_MainStore", MainStore);
		Host.RegisterPrefab("Panel_MiniStore", MiniStore);
		Host.RegisterPrefab("Panel_SceneLock", SceneLock);
		return Enter(GameSceneID.Map);
	}

	// A plain scene: its manager is the scene base with a GoStore button.
	static GameObject manager;

	static void Plain(GameSceneID id)
	{
		Host.RegisterScene(GameData.Instance.GetSceneName(id), () =>
		{
			manager = GameWorld.Scene();
			manager.AddComponent<CCSceneBase>();
			GameWorld.Button(manager, GameButtonID.GoStore);
		});
	}

	// Enters a plain scene as the game does.
	static GameObject Enter(GameSceneID id)
	{
		Plain(id);
		GameMainController.EnterScene(id);
		Host.Run(1.5f);
		return manager;
	}

	static void Click(GameObject go)
	{
		PointerHost.Click(go, Vector2.zero);
	}

	static void Click(GameButtonID id)
	{
		Click(Object.FindObjectsOfType<CCButton>().First(b => b.ButtonID == id).gameObject);
	}

	static T Open<T>() where T : Object
	{
		return Object.FindObjectOfType<T>();
	}

	static IList<string> Shown { get { return ((ModalityManager)GameWorld.Instance<IModalityManager>()).ShownNames; } }

	static void NoExceptions()
	{
		Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception:"));
	}

	// A popup prefab: the modal view, the popup's own view and its buttons.
	static T Popup<T>(string name, params GameButtonID[] buttons) where T : CCPopupView
	{
		GameObject go = new GameObject(name);
		go.AddComponent<AppModalView>();
		foreach (GameButtonID id in buttons)
			GameWorld.Button(go, id);
		return go.AddComponent<T>();
	}

	static StoreItemButton Product(GameObject parent, GameProductID id)
	{
		StoreItemButton button = GameWorld.Child(parent, id.ToString()).AddComponent<StoreItemButton>();
		GameWorld.Set(button, "m_ProductID", id);
		GameWorld.Set(button, "price", GameWorld.Child(button.gameObject, "price").AddComponent<Text>());
		if (id == GameProductID.NoAds)
			GameWorld.Set(button, "Name", GameWorld.Child(button.gameObject, "Name").AddComponent<Text>());
		return button;
	}

	static Object MainStore()
	{
		MainStoreManager store = Popup<MainStoreManager>("Panel_MainStore", GameButtonID.Popup_Close, GameButtonID.Store_God, GameButtonID.Store_Reset);
		GameObject go = store.gameObject;
		GameObject left = GameWorld.Child(go, "PosLeftBottom");
		left.transform.localPosition = new Vector3(-400, -300, 0);
		GameObject center = GameWorld.Child(go, "PosCenterBottom");
		center.transform.localPosition = new Vector3(0, -300, 0);
		GameWorld.Set(store, "m_PosLeftBottom", left);
		GameWorld.Set(store, "m_PosCenterBottom", center);
		CCButton restore = GameWorld.Button(go, GameButtonID.Store_Restore);
		restore.gameObject.AddComponent<RestoreButtonView>();
		GameWorld.Set(store, "m_RestoreBtn", restore.gameObject);
		foreach (GameProductID id in Products)
			Product(go, id);
		return go;
	}

	static Object MiniStore()
	{
		MiniStoreManager store = Popup<MiniStoreManager>("Panel_MiniStore", GameButtonID.Popup_Close, GameButtonID.Store_Gostore);
		GameObject go = store.gameObject;
		GameWorld.Set(store, "m_ItemSpa", Product(go, GameProductID.Spa).gameObject);
		GameWorld.Set(store, "m_ItemClinic", Product(go, GameProductID.Clinic).gameObject);
		GameWorld.Set(store, "m_ItemParty", Product(go, GameProductID.Park).gameObject);
		GameWorld.Set(store, "m_ItemSing", Product(go, GameProductID.BedRoom).gameObject);
		GameWorld.Set(store, "m_ItemAllitems", Product(go, GameProductID.AllItems).gameObject);
		return go;
	}

	static Object SceneLock()
	{
		SceneLockManager popup = Popup<SceneLockManager>("Panel_SceneLock", GameButtonID.Store_Ministore);
		GameObject go = popup.gameObject;
		GameWorld.Set(popup, "m_BackButton", GameWorld.Button(go, GameButtonID.Scene_Back));
		GameObject timer = GameWorld.Child(go, "TimeCountDown");
		GameWorld.Child(timer, "Text").AddComponent<Text>();
		GameWorld.Set(popup, "m_TimeCountDown", timer);
		return go;
	}

	// GoStore opens the main store, sliding in on the Map, with the billing prices; the back
	// key closes it with OnPopupClosedSingnal("store").
	[Fact]
	public void MainStoreOpensFromGoStoreWithPricesAndClosesByBack()
	{
		GameObject map = Start();
		List<string> closed = new List<string>();
		GameWorld.Instance<OnPopupClosedSingnal>().AddListener(closed.Add);

		Click(map.transform.Find("GoStore").gameObject);
		Host.Run(0.25f);
		MainStoreManager store = Open<MainStoreManager>();
		Assert.InRange(store.transform.position.y, -299f, -1f);
		Host.Run(0.5f);
		Assert.Equal(Vector3.zero, store.transform.position);
		Assert.Equal(Vector3.one, store.transform.localScale);
		Assert.All(store.GetComponentsInChildren<StoreItemButton>(), b => Assert.Equal("$1.99", GameWorld.Get<Text>(b, "price").text));

		GameWorld.Instance<BackButtonService>().PressBack();
		Host.Run(1f);
		Assert.True(store == null);
		Assert.Equal(new[] { "store" }, closed);
		Assert.Equal(new[] { "Panel_MainStore" }, Shown);
		NoExceptions();
	}

	static StoreItemButton Item(Component store, GameProductID id)
	{
		return store.GetComponentsInChildren<StoreItemButton>(true).First(b => b.ProductID == id);
	}

	static string Key(GameProductID id)
	{
		return StoreData.Instance.GetProductKey(id);
	}

	static void Paid()
	{
		BillingService.PaidForTests = true;
		GameWorld.Instance<IAPPurchaseDoneSignal>().Dispatch(new PurchaseIAPResult { result = PurchaseIAPResultCode.Success });
	}

	// The daily park unlock time, as the game keeps it.
	static void DailyUnlockAt(System.DateTime time)
	{
		GameMainController.Record.SetData("DailyPresentTime", time.ToString("G"));
	}

	// Offline a product asks for the connection popup; unpaid nothing becomes owned; paid,
	// the purchase signal fills the inventory, the buttons show unlocked and the scenes open.
	[Fact]
	public void BuyingAProductNeedsConnectionAndPaymentThenUnlocks()
	{
		GameObject map = Start();
		Click(map.transform.Find("GoStore").gameObject);
		Host.Run(1f);
		StoreItemButton spa = Item(Open<MainStoreManager>(), GameProductID.Spa);
		InventoryStateModel inventory = GameWorld.Instance<InventoryStateModel>();

		Host.SetInternet(NetworkReachability.NotReachable);
		Click(spa.gameObject);
		Assert.Equal(1, GameWorld.Instance<NetworkCheck>().NoConnectionPopupCount);
		Host.SetInternet(NetworkReachability.ReachableViaLocalAreaNetwork);
		Click(spa.gameObject);
		Assert.False(inventory.HasItem(Key(GameProductID.Spa)));
		Assert.True(StoreData.Instance.IsSceneLocked(GameSceneID.Spa));
		Assert.Equal("$1.99", GameWorld.Get<Text>(spa, "price").text);

		Click(spa.gameObject);
		Paid();
		BillingService.PaidForTests = false;
		Assert.All(Products, id => Assert.True(inventory.HasItem(Key(id))));
		Assert.Equal("txt_store_product_unlocked", GameWorld.Get<Text>(spa, "price").text);
		foreach (GameSceneID id in new[] { GameSceneID.Spa, GameSceneID.Clinic, GameSceneID.Bedroom })
			Assert.False(StoreData.Instance.IsSceneLocked(id));
		NoExceptions();
	}

	// The full version follows from the six singles together, not from five.
	[Fact]
	public void FullVersionFollowsFromAllSixSingles()
	{
		Start();
		InventoryStateModel inventory = GameWorld.Instance<InventoryStateModel>();
		GameProductID[] singles = Products.Skip(1).ToArray();
		foreach (GameProductID id in singles.Skip(1))
			inventory.SetQuantity(Key(id), 1);
		Assert.False(StoreData.Instance.IsPurchased(GameProductID.FullVersion));
		inventory.SetQuantity(Key(singles[0]), 1);
		Assert.True(StoreData.Instance.IsPurchased(GameProductID.FullVersion));
		Assert.True(inventory.HasItem(Key(GameProductID.FullVersion)));
		NoExceptions();
	}

	// Off the Map the store scales in and hides its restore button; in test mode God
	// grants every product and Reset clears PlayerPrefs and the saved game, so after a restart
	// nothing is owned and the record is new; out of test mode (the default) both are hidden.
	[Fact]
	public void StoreTestButtonsGrantEverythingAndReset()
	{
		Start();
		GameData.TestMode = true;
		Enter(GameSceneID.Feed);
		GameMainController.Instance.ShowPopup("Panel_MainStore");
		Host.Run(0.25f);
		MainStoreManager store = Open<MainStoreManager>();
		Assert.Equal(Vector3.zero, store.transform.position);
		Assert.InRange(store.transform.localScale.x, 0.01f, 0.99f);
		Host.Run(0.75f);
		Assert.False(GameWorld.Get<GameObject>(store, "m_RestoreBtn").activeSelf);

		Click(GameButtonID.Store_God);
		InventoryStateModel inventory = GameWorld.Instance<InventoryStateModel>();
		Assert.All(Products, id => Assert.True(inventory.HasItem(Key(id))));
		Assert.Equal("txt_store_product_unlocked", GameWorld.Get<Text>(Item(store, GameProductID.Park), "price").text);
		Assert.NotEqual(0, GameMainController.Record.SceneEntryCount);

		PlayerPrefs.SetInt("kept", 1);
		Click(GameButtonID.Store_Reset);
		GameWorld.Start(keepData: true);
		Assert.False(PlayerPrefs.HasKey("kept"));
		Assert.All(Products, id => Assert.False(GameWorld.Instance<InventoryStateModel>().HasItem(Key(id))));
		Assert.Equal(0, GameMainController.Record.SceneEntryCount);

		Start();
		GameMainController.Instance.ShowPopup("Panel_MainStore");
		Host.Run(1f);
		Assert.DoesNotContain(Open<MainStoreManager>().GetComponentsInChildren<CCButton>(), b => b.ButtonID == GameButtonID.Store_God || b.ButtonID == GameButtonID.Store_Reset);
		NoExceptions();
	}

	// In a locked Spa the lock hands over to the mini store,
	// which shows only the Spa product; Gostore swaps to the main store, whose close reopens the
	// lock; a paid purchase in the mini store closes it and leaves the scene open.
	[Fact]
	public void MiniStoreShowsTheSceneProductSwapsToMainStoreAndClosesOnPurchase()
	{
		Start();
		Enter(GameSceneID.Spa);
		Host.Run(1.5f);
		MiniStoreManager mini = Open<MiniStoreManager>();
		Assert.Equal(new[] { "Panel_SceneLock", "Panel_MiniStore" }, Shown);
		Assert.Equal(new[] { GameProductID.Spa }, mini.GetComponentsInChildren<StoreItemButton>().Select(b => b.ProductID));

		Click(GameButtonID.Store_Gostore);
		Host.Run(1f);
		Assert.True(mini == null);
		Assert.NotNull(Open<MainStoreManager>());
		Click(GameButtonID.Popup_Close);
		Host.Run(1f);
		Assert.Equal(new[] { "Panel_SceneLock", "Panel_MiniStore", "Panel_MainStore", "Panel_SceneLock" }, Shown);

		Click(GameButtonID.Store_Ministore);
		Host.Run(1f);
		mini = Open<MiniStoreManager>();
		Click(Item(mini, GameProductID.Spa).gameObject);
		Paid();
		Host.Run(1f);
		Assert.True(mini == null);
		Assert.Equal("Panel_MiniStore", Shown.Last());
		Assert.False(GameWorld.Instance<IModalityManager>().IsModalPresent);
		NoExceptions();
	}

	// A locked scene's lock goes back to the Map; the hand-over to the mini store happens
	// once per scene; in HomePlay it counts down to the daily unlock and closes when the time is up.
	[Fact]
	public void SceneLockCountsDownInHomePlayHandsOverOnceAndGoesBack()
	{
		Start();
		DailyUnlockAt(System.DateTime.Now.AddHours(1).AddMinutes(5));
		Enter(GameSceneID.HomePlay);
		Host.Run(1.5f);
		Assert.Equal(new[] { "Panel_SceneLock", "Panel_MiniStore" }, Shown);
		Click(GameButtonID.Popup_Close);
		Host.Run(3f);
		Assert.Equal(new[] { "Panel_SceneLock", "Panel_MiniStore", "Panel_SceneLock" }, Shown);
		SceneLockManager popup = Open<SceneLockManager>();
		Assert.Matches("^01:0[45]:[0-5][0-9]$", GameWorld.Get<GameObject>(popup, "m_TimeCountDown").GetComponentInChildren<Text>().text);

		int updates = 0;
		GameWorld.Instance<StoreUpdatePriceSignal>().AddListener(() => updates++);
		DailyUnlockAt(System.DateTime.Now.AddSeconds(-1));
		Host.Run(2f);
		Assert.True(popup == null);
		Assert.Equal(1, updates);

		DailyUnlockAt(System.DateTime.Now.AddHours(1));
		Enter(GameSceneID.Spa);
		GameWorld.Instance<BackButtonService>().PressBack();
		Host.Run(1.5f);
		Assert.Equal(GameSceneID.Map, GameData.Instance.CurSceneID);
		Assert.Equal("HomeSelect", Application.loadedLevelName);
		NoExceptions();
	}

	// The park is free once "DailyPresentTime" has passed; the countdown shows the time
	// left each second and at zero asks for a price update and hides itself.
	[Fact]
	public void DailyCountDownRunsToTheParkUnlock()
	{
		GameObject map = Start();
		Assert.False(StoreData.Instance.IsSceneLocked(GameSceneID.HomePlay));
		DailyUnlockAt(System.DateTime.Now.AddMinutes(2));
		Assert.True(StoreData.Instance.IsSceneLocked(GameSceneID.HomePlay));

		GameObject timer = GameWorld.Child(map, "DailyCountDown");
		timer.SetActive(false);
		DailySendCountDown countDown = timer.AddComponent<DailySendCountDown>();
		Text text = GameWorld.Child(timer, "Text").AddComponent<Text>();
		GameWorld.Set(countDown, "m_CountDownText", text);
		int updates = 0;
		GameWorld.Instance<StoreUpdatePriceSignal>().AddListener(() => updates++);
		timer.SetActive(true);
		Host.Run(1.5f);
		Assert.Matches("^00:0[12]:[0-5][0-9]$", text.text);

		DailyUnlockAt(System.DateTime.Now.AddSeconds(-1));
		Host.Run(1.5f);
		Assert.Equal(1, updates);
		Assert.False(timer.activeSelf);
		Assert.False(StoreData.Instance.IsSceneLocked(GameSceneID.HomePlay));
		NoExceptions();
	}

	// A food of the Feed scene's panel, as the scene holds it.
	static FeedItemDragBase Food(GameObject panel, GameItemID id)
	{
		GameObject slot = GameWorld.Child(panel, id + "_slot");
		GameObject go = GameWorld.Child(slot, id.ToString());
		go.AddComponent<Image>();
		FeedItemDragBase food = go.AddComponent<FeedItemDragBase>();
		GameWorld.Set(food, "m_ItemID", id);
		GameWorld.Set(food, "mNumText", GameWorld.Child(go, "Num").AddComponent<Text>());
		return food;
	}

	// A locked food with no video opens the mini store; once the ad SDK reports a video
	// ready, a press requests it and the finished video releases the food (one more of it) and
	// refreshes every button.
	[Fact]
	public void LockedFoodUnlocksByFinishedVideo()
	{
		Start();
		Host.RegisterPrefab("ItemButtonState", GameWorld.ItemButtonState);
		FeedItemDragBase food = null, other = null;
		Host.RegisterScene("Feed", () =>
		{
			GameObject manager = GameWorld.Scene();
			manager.AddComponent<CCSceneBase>();
			GameWorld.Child(manager, "GameSignal").AddComponent<GameSignal>();
			GameObject panel = GameWorld.Child(GameObject.FindWithTag("Canvas_UI"), "FoodPanel");
			food = Food(panel, GameItemID.Feed_001);
			other = Food(panel, GameItemID.Feed_002);
		});
		GameMainController.EnterScene(GameSceneID.Feed);
		Host.Run(1.5f);
		ButtonStateControl state = food.transform.parent.GetComponentInChildren<ButtonStateControl>();
		Assert.True(state.IsLocked);

		Click(food.gameObject);
		Host.Run(1f);
		Assert.Equal("Panel_MiniStore", Shown.Last());
		Assert.Equal(mStoreType.ItemMini, MiniStoreManager.MiniStoreType);
		Click(GameButtonID.Popup_Close);
		Host.Run(1f);

		RewardedAds.VideoReadyForTests = true;
		GameWorld.Instance<TabTale.Plugins.Ads.RewardedAdReadySignal>().Dispatch(true);
		Assert.True(GameWorld.Get<GameObject>(state, "m_FreeObj").activeSelf);
		List<GameElementData> requests = new List<GameElementData>();
		GameWorld.Instance<RequestRewardedAdsSignal>().AddListener(requests.Add);
		Click(food.gameObject);
		Assert.Equal("Feed_001", Assert.Single(requests).key);
		Assert.Single(Shown, n => n == "Panel_MiniStore");

		int refreshes = 0;
		GameWorld.Instance<UpdateRvButtonSignal>().AddListener(() => refreshes++);
		GameWorld.Instance<RewardedAdResultSignal>().Dispatch(true, requests[0]);
		Assert.Equal(1, refreshes);
		Assert.False(state.IsLocked);
		Assert.Equal(1, GameData.Instance.GetItemCount("Feed_001"));
		Assert.Equal("1", GameWorld.Get<Text>(food, "mNumText").text);
		Assert.True(other.transform.parent.GetComponentInChildren<ButtonStateControl>().IsLocked);
		NoExceptions();
	}

	static Object DailyGiftCard()
	{
		DailyGiftPopupView popup = Popup<DailyGiftPopupView>("DailyGiftCard", GameButtonID.Popup_Close);
		GameWorld.Set(popup, "m_GoBtn", GameWorld.Button(popup.gameObject, GameButtonID.Popup_Sure).gameObject);
		GameObject later = GameWorld.Button(popup.gameObject, GameButtonID.Popup_Close).gameObject;
		later.name = "Later";
		later.transform.localPosition = new Vector3(150, -200, 0);
		GameWorld.Set(popup, "m_LaterBtn", later);
		GameWorld.Get<GameObject>(popup, "m_GoBtn").transform.localPosition = new Vector3(-150, -200, 0);
		return popup.gameObject;
	}

	// The daily gift card marks its message shown and at its first showing hides Later;
	// Close only closes; Sure goes to the play room and records the entry.
	[Fact]
	public void DailyGiftCardClosesOrGoesToThePlayRoom()
	{
		Start();
		Host.RegisterPrefab("DailyGiftCard", DailyGiftCard);
		Plain(GameSceneID.HomePlay);
		GameMainController.Instance.ShowPopup("DailyGiftCard");
		Host.Run(1f);
		DailyGiftPopupView popup = Open<DailyGiftPopupView>();
		Assert.True(GameData.Instance.DailyPresentMessageHasShowed);
		Assert.False(GameWorld.Get<GameObject>(popup, "m_LaterBtn").activeSelf);
		Assert.Equal(Vector3.zero, GameWorld.Get<GameObject>(popup, "m_GoBtn").transform.localPosition);
		Click(GameButtonID.Popup_Close);
		Host.Run(2f);
		Assert.True(popup == null);
		Assert.Equal("HomeSelect", Application.loadedLevelName);

		GameMainController.Instance.ShowPopup("DailyGiftCard");
		Host.Run(1f);
		Assert.True(GameWorld.Get<GameObject>(Open<DailyGiftPopupView>(), "m_LaterBtn").activeSelf);
		Click(GameButtonID.Popup_Sure);
		Host.Run(3f);
		Assert.Equal("HomePlay", Application.loadedLevelName);
		Assert.Equal(GameSceneID.HomePlay, GameData.Instance.CurSceneID);
		Assert.Contains(Host.Log, l => l.StartsWith("Log: Analytics: Scene_Entry From_Other=Park"));
		NoExceptions();
	}

	static Object RateUsPopup()
	{
		RateUsPopupView popup = Popup<RateUsPopupView>("RateUsPopup", GameButtonID.Popup_Sure, GameButtonID.Popup_Close, GameButtonID.RateUs_Ask);
		GameWorld.Set(popup, "m_AskTrue", GameWorld.Child(popup.gameObject, "AskTrue"));
		GameWorld.Set(popup, "m_AskFalse", GameWorld.Child(popup.gameObject, "AskFalse"));
		return popup.gameObject;
	}

	// GameShowRateUsSignal shows the popup unless never-show is set; Close keeps the
	// toggle's choice; Rate opens the store page and sets never-show.
	[Fact]
	public void RateUsPopupKeepsTheChoiceOrOpensTheStorePage()
	{
		Start();
		Host.RegisterPrefab("RateUsPopup", RateUsPopup);
		GameShowRateUsSignal show = GameWorld.Instance<GameShowRateUsSignal>();
		RateUsStateModel state = GameWorld.Instance<RateUsStateModel>();
		show.Dispatch();
		Host.Run(1f);
		Click(GameButtonID.Popup_Close);
		Host.Run(1f);
		Assert.False(state.NeverShow);
		show.Dispatch();
		Host.Run(1f);
		Click(GameButtonID.RateUs_Ask);
		Click(GameButtonID.Popup_Close);
		Host.Run(1f);
		Assert.True(state.NeverShow);
		show.Dispatch();
		Host.Run(1f);
		Assert.Equal(2, Shown.Count(n => n == "RateUsPopup"));
		Assert.Null(Host.LastOpenedUrl);

		state.NeverShow = false;
		show.Dispatch();
		Host.Run(1f);
		Click(GameButtonID.Popup_Sure);
		Host.Run(1f);
		Assert.Equal("market://details?id=com.example.app", Host.LastOpenedUrl);
		Assert.True(state.NeverShow);
		Assert.Null(Open<RateUsPopupView>());
		NoExceptions();
	}

	static Object GotoSceneTipPopup()
	{
		GotoSceneTipPopupView popup = Popup<GotoSceneTipPopupView>("GotoSceneTipPopup", GameButtonID.Popup_Sure, GameButtonID.Popup_Close);
		GameWorld.Set(popup, "GoSceneText", GameWorld.Child(popup.gameObject, "Text").AddComponent<Text>());
		return popup.gameObject;
	}

	static string ShowTip()
	{
		GameMainController.Instance.ShowPopup("GotoSceneTipPopup");
		Host.Run(1f);
		return GameWorld.Get<Text>(Open<GotoSceneTipPopupView>(), "GoSceneText").text;
	}

	// The tip offers Feed from the Map and Race from Feed, and Sure enters it; from Race it
	// offers one of Clinic, Spa, Bedroom or Feed.
	[Fact]
	public void GotoSceneTipOffersTheNextSceneAndEntersIt()
	{
		Start();
		Host.RegisterPrefab("GotoSceneTipPopup", GotoSceneTipPopup);
		Plain(GameSceneID.Feed);
		Plain(GameSceneID.Race);
		Assert.Equal("txt_race_goKichen", ShowTip());
		Click(GameButtonID.Popup_Sure);
		Host.Run(3f);
		Assert.Equal("Feed", Application.loadedLevelName);
		Assert.Equal("txt_goRace", ShowTip());
		Click(GameButtonID.Popup_Sure);
		Host.Run(3f);
		Assert.Equal("Race", Application.loadedLevelName);
		Assert.Contains(ShowTip(), new[] { "txt_race_goClinic", "txt_race_goSpa", "txt_race_goBedroom", "txt_click_race_goKichen" });
		NoExceptions();
	}

	// After a lost contest the tip goes to Dress or back to the Map.
	[Fact]
	public void ContestFailTipGoesToDressOrTheMap()
	{
		Start();
		Host.RegisterPrefab("ContestFailTip", () => Popup<ContestFinalTipPopup>("ContestFailTip", GameButtonID.Contest_Final_backMap, GameButtonID.Contest_Final_backDress).gameObject);
		Plain(GameSceneID.Dress);
		GameMainController.Instance.ShowPopup("ContestFailTip");
		Host.Run(1f);
		Click(GameButtonID.Contest_Final_backDress);
		Host.Run(3f);
		Assert.Equal("Dress", Application.loadedLevelName);
		Assert.Null(Open<ContestFinalTipPopup>());
		Plain(GameSceneID.Map);
		GameMainController.Instance.ShowPopup("ContestFailTip");
		Host.Run(1f);
		Click(GameButtonID.Contest_Final_backMap);
		Host.Run(3f);
		Assert.Equal(GameSceneID.Map, GameData.Instance.CurSceneID);
		Assert.Equal("HomeSelect", Application.loadedLevelName);
		NoExceptions();
	}

	// For parents counts the click on the Map and opens the privacy page off Android (on
	// Android the plugin's web view shows it).
	[Fact]
	public void ForParentsCountsAndOpensThePrivacyPage()
	{
		GameObject map = Start();
		GameObject button = GameWorld.Child(map, "ForParents");
		button.AddComponent<GameForParentButtonView>();
		Click(button);
		Assert.Contains("Log: Analytics: Map Clicks=For_Parents", Host.Log);
		Assert.Equal("http://kidsgames.example/PrivacyPolicy.html", Host.LastOpenedUrl);
		Host.LastOpenedUrl = null;
		Host.SetPlatform(RuntimePlatform.Android);
		Click(button);
		Assert.Null(Host.LastOpenedUrl);
		NoExceptions();
	}

	// The more-apps button stays hidden until the location is ready, then slides in, hides
	// on ShowOrHideMoreAppsSignal(false); a click counts and asks for the app shelf.
	[Fact]
	public void MoreAppsSlidesInWhenReadyAndRequestsTheShelf()
	{
		GameObject map = Start();
		GameObject button = GameWorld.Child(map, "MoreApps");
		GameMoreAppsControllerView view = button.AddComponent<GameMoreAppsControllerView>();
		MoreAppFlurry flurry = button.AddComponent<MoreAppFlurry>();
		Host.Run(2f);
		Assert.Equal(view.hidePosVec, button.transform.localPosition);
		LocationManager.ReadyForTests.Add(ApplicationLocation.MoreApps);
		Host.Run(2f);
		Assert.Equal(view.showPosVec, button.transform.localPosition);
		GameWorld.Instance<ShowOrHideMoreAppsSignal>().Dispatch(false);
		Host.Run(1f);
		Assert.Equal(view.hidePosVec, button.transform.localPosition);
		GameWorld.Instance<ShowOrHideMoreAppsSignal>().Dispatch(true);
		Host.Run(2f);
		Assert.Equal(view.showPosVec, button.transform.localPosition);

		int requests = 0;
		GameWorld.Instance<RequestAppShelfSignal>().AddListener(() => requests++);
		// The scene's UI button calls both click handlers.
		view.OnClick();
		flurry.OnClick();
		Assert.Equal(1, requests);
		Assert.Equal(2, Host.Log.Count(l => l == "Log: Analytics: Map Clicks=More_Apps"));
		NoExceptions();
	}
}
