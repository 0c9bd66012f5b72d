// The kitchen: feeding the pet, the race gifts and the end of the feed, driven as a player would.
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TabTale;
using TabTale.Zenmenia;
using Xunit;

public class FeedTests
{
	/// <summary>
	/// Read through the static on GameMainController, so it gives the record of the world started
	/// most recently.
	/// </summary>
	static GameRecordStateModel Record { get { return GameMainController.Record; } }

	// What the care scenes share: the scene manager holding the UI camera, its canvas and the star bar.
	public static GameObject CareScene(out GameObject canvas, out GameProcessBarManager bar)
	{
		// Kept inactive while it is wired: components added to an inactive object get no Awake
		// until it is activated, and BuildFeed activates it last.
		GameObject manager = GameWorld.Scene();
		manager.SetActive(false);
		GameObject uiCamera = GameObject.FindWithTag("UICamera");
		canvas = GameObject.FindWithTag("Canvas_UI");
		uiCamera.transform.SetParent(manager.transform, false);
		// Ten units back from the canvas, which sits at the origin, so the UI camera's view frames
		// it.
		uiCamera.transform.position = new Vector3(0, 0, -10);
		canvas.transform.SetParent(uiCamera.transform, false);
		canvas.transform.position = Vector3.zero;
		// A camera canvas: its 768 units high fill the UI camera's view.
		canvas.transform.localScale = Vector3.one * 0.015f;
		GameObject barObj = GameWorld.Child(canvas, "ProcessBar");
		// The bar's label is the text tests read as the star progress, e.g. "25%" after one food.
		bar = barObj.AddComponent<GameProcessBarManager>();
		bar.label_Value = GameWorld.Child(barObj, "Value").AddComponent<Text>();
		GameWorld.Button(GameWorld.Child(canvas, "Panel_Photo"), GameButtonID.Photo_ScreenShot);
		return manager;
	}

	// The scene's camera move (a clip "camera001" moving its two children), the end gift and the
	// popups the end of a care scene shows.
	public static void SceneEnd(CCSceneBase scene)
	{
		// Handed to the scene through its private field. The camera and target children give the
		// end move somewhere to go, and the full-bar test checks that the main camera moved.
		GameObject cameraAnim = new GameObject("CameraAnim");
		cameraAnim.AddComponent<Animation>().AddClip(new AnimationClip { name = "camera001" }, "camera001");
		GameWorld.Child(cameraAnim, "camera001").transform.position = new Vector3(2, 1, -6);
		GameWorld.Child(cameraAnim, "camera001.target").transform.position = new Vector3(0, 1, 0);
		GameWorld.Set(scene, "mMainCameraAnimGamobjectPrefabs", cameraAnim);
	}

	public static void RegisterEndPrefabs()
	{
		// Both popups are built when the game loads them by name; the tip popup carries the close
		// and sure buttons that PopupButton finds.
		Host.RegisterPrefab("scene_gift_canvas", () =>
		{
			GameObject go = new GameObject("scene_gift_canvas");
			go.AddComponent<Canvas>();
			go.AddComponent<SceneSendGift>();
			return go;
		});
		Host.RegisterPrefab("GotoSceneTipPopup", () =>
		{
			GameObject go = new GameObject("GotoSceneTipPopup");
			go.AddComponent<AppModalView>();
			GameWorld.Button(go, GameButtonID.Popup_Close);
			GameWorld.Button(go, GameButtonID.Popup_Sure);
			GotoSceneTipPopupView view = go.AddComponent<GotoSceneTipPopupView>();
			view.popupkey = "TipGoScene";
			GameWorld.Set(view, "GoSceneText", GameWorld.Child(go, "Text").AddComponent<Text>());
			return go;
		});
	}

	// A checklist popup: one ticked image for each tool of the scene, the share bar and its text.
	public static GameObject CheckPopup(string name, params GameItemID[] tools)
	{
		GameObject go = new GameObject(name);
		go.AddComponent<AppModalView>();
		GameWorld.Button(go, GameButtonID.Popup_Close);
		foreach (GameItemID id in tools)
		{
			// Each checklist entry is a child named after its item id, with a GameCheckListItem
			// holding that id.
			GameObject item = GameWorld.Child(go, id.ToString());
			item.AddComponent<Image>();
			item.AddComponent<GameCheckListItem>().ItemID = id;
		}
		GameCheckPopupView view = go.AddComponent<GameCheckPopupView>();
		view.ProcressText = GameWorld.Child(go, "Text").AddComponent<Text>();
		view.ProcressImage = GameWorld.Child(go, "Bar").AddComponent<Image>();
		return go;
	}

	public static System.Collections.Generic.IList<string> Shown
	{
		// The names of the popups the modality manager has shown, read from its concrete type.
		get { return ((ModalityManager)GameWorld.Instance<IModalityManager>()).ShownNames; }
	}

	public static CCButton PopupButton(string popup, GameButtonID id)
	{
		// Matches on the button's direct parent, with StartsWith so a suffixed instance name of
		// the popup still matches; First throws if no such button exists.
		return Object.FindObjectsOfType<CCButton>().First(b => b.ButtonID == id && b.transform.parent.name.StartsWith(popup));
	}

	// The character prefab with the parts a tap reads: its collider and, under its touch part, the
	// spine and neck bones that split the body into feet, body and head.
	public static void RegisterTouchablePlayer()
	{
		Host.RegisterPrefab("player", () =>
		{
			GameObject player = new GameObject("Player");
			player.tag = "Player";
			// The capsule is centred 1 unit up, so a tap anywhere on the standing body can hit it.
			CapsuleCollider body = player.AddComponent<CapsuleCollider>();
			body.center = new Vector3(0, 1, 0);
			player.AddComponent<Animation>();
			GameObject bone = GameWorld.Child(player, "Bone_Main");
			CCCharacterBoneControl bones = player.AddComponent<CCCharacterBoneControl>();
			GameWorld.Set(bones, "m_MainBone", bone);
			GameWorld.Set(bones, "m_Neck", bone);
			GameWorld.Set(bones, "m_Body_Center", bone);
			GameObject touch = GameWorld.Child(player, "Touch");
			// Spine at 0.6 and neck at 1.4 above the touch part split a tap by height: below the
			// spine, between the two, or above the neck. A tap at 1.8 lands above the neck.
			GameWorld.Child(touch, "Bip001 Spine").transform.localPosition = new Vector3(0, 0.6f, 0);
			GameWorld.Child(touch, "Bip001 Neck1").transform.localPosition = new Vector3(0, 1.4f, 0);
			touch.AddComponent<CCCharacterTouch>();
			foreach (string tag in new[] { "Head_Bone", "Leaf_Bone", "Scary_Bone", "Head_Model" })
				GameWorld.Child(touch, tag).tag = tag;
			// The head's fur: a procedural material with the dirt and the wet look.
			touch.transform.Find("Head_Model").gameObject.AddComponent<SkinnedMeshRenderer>().material = new ProceduralMaterial();
			player.AddComponent<CCCharacterControl>();
			return player;
		});
	}

	// Taps the pet at a point as the player's finger would and tells whether it plays the reaction.
	public static bool TapPlays(CCCharacterControl pet, Vector3 at, CCAnimationData reaction)
	{
		// The camera is set 10 units back at pet height so the world point projects into view
		// before it becomes the tap's screen position.
		Camera.main.transform.position = new Vector3(0, 1, -10);
		FingerGesturesHost.Tap(Camera.main.WorldToScreenPoint(at));
		// One frame lets the tap reach the pet and start its clip.
		Host.Step();
		return pet.GetComponent<Animation>().IsPlaying(reaction.AnimName);
	}

	public static void NoExceptions()
	{
		Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception:"));
	}

	public static void Enter(GameSceneID id)
	{
		GameMainController.EnterScene(id);
		// 1.5 seconds of game time for the scene change to finish.
		Host.Run(1.5f);
	}

	static FeedItemDragBase Food(GameObject panel, GameItemID id)
	{
		// The food sits in a Slot_<id> parent; the first test looks for the used food's lock state
		// under this slot.
		GameObject slot = GameWorld.Child(panel, "Slot_" + id);
		GameObject go = GameWorld.Child(slot, id.ToString());
		go.AddComponent<Image>();
		FeedItemDragBase food = go.AddComponent<FeedItemDragBase>();
		// The item id is a private field, so it is set by reflection before the scene starts.
		GameWorld.Set(food, "m_ItemID", id);
		GameWorld.Set(food, "mNumText", GameWorld.Child(go, "Num").AddComponent<Text>());
		food.mItemPanel = panel;
		return food;
	}

	static GameFeedSceneManager BuildFeed()
	{
		GameObject canvas; GameProcessBarManager bar;
		GameObject manager = CareScene(out canvas, out bar);
		GameFeedSceneManager feed = manager.AddComponent<GameFeedSceneManager>();
		PromptBubbleManager prompt = manager.AddComponent<PromptBubbleManager>();
		prompt.m_Bubble = GameWorld.Child(canvas, "Bubble");
		GameObject panel = GameWorld.Child(canvas, "Panel_Items");
		panel.AddComponent<RectTransform>();
		// The kitchen's five foods, in the same order as the gift view's targets.
		GameItemID[] foods = { GameItemID.Feed_002, GameItemID.Feed_004, GameItemID.Feed_005, GameItemID.Feed_006, GameItemID.Feed_008 };
		GameObject[] targets = foods.Select(id => Food(panel, id).gameObject).ToArray();
		CCButton gift = GameWorld.Button(canvas, GameButtonID.Feed_OpenGift);
		GameWorld.Child(gift.gameObject, "Count").AddComponent<Text>();
		gift.gameObject.AddComponent<Animation>();
		GameWorld.Button(canvas, GameButtonID.Feed_AddFood);
		GameObject center = GameWorld.Child(canvas, "Panel_Center");
		GameObject grayBg = GameWorld.Child(center, "GrayBg");
		grayBg.AddComponent<CCButton>();
		grayBg.SetActive(false);
		GameObject giftObj = GameWorld.Child(manager, "Gift");
		FeedGiftView giftView = giftObj.AddComponent<FeedGiftView>();
		// Five empty sprite slots and the five food objects, index for index, give the gift view
		// an entry for each food.
		GameWorld.Set(giftView, "FoodSprite", new Sprite[5]);
		GameWorld.Set(giftView, "targetGameObject", targets);
		GameWorld.Set(giftView, "giftImage", GameWorld.Child(giftObj, "Image").AddComponent<Image>());
		GameWorld.Set(giftView, "giftCount", GameWorld.Child(giftObj, "Count").AddComponent<Text>());
		GameWorld.Set(giftView, "grayBg", grayBg);
		giftObj.SetActive(false);
		GameWorld.Set(feed, "UIGrid", panel);
		GameWorld.Set(feed, "GiftButton", gift.gameObject);
		GameWorld.Set(feed, "GiftObj", giftObj);
		SceneEnd(feed);
		// Activated last, once every field is set, so the scene's Awake and Start see a complete
		// scene.
		manager.SetActive(true);
		return feed;
	}

	static void StartFeed(GameCharacterID pet, bool fresh = true)
	{
		// With fresh false, the world a test has already started is kept, so the records or
		// prefabs it set up first survive.
		if (fresh)
			GameWorld.Start();
		Host.RegisterPrefab("ItemButtonState", GameWorld.ItemButtonState);
		RegisterEndPrefabs();
		GameWorld.Instance<CCCharacterManager>().SetCharacter(pet);
		// The builder runs when the game loads the Feed scene by name.
		Host.RegisterScene("Feed", () => BuildFeed());
		Enter(GameSceneID.Feed);
	}

	static void FeedToMouth(FeedItemDragBase food)
	{
		// The drop point is the centre of a 1024×768 screen, where the pet's mouth is expected.
		Vector2 from = new Vector2(100, 100), mouth = new Vector2(512, 384);
		// Events in the order a real drag produces them: down, begin, drag, up, end.
		PointerHost.Down(food.gameObject, from);
		PointerHost.BeginDrag(food.gameObject, from);
		PointerHost.Drag(food.gameObject, mouth, mouth - from);
		PointerHost.Up(food.gameObject, mouth);
		PointerHost.EndDrag(food.gameObject, mouth);
		// Three seconds for the eating to play out before the next food.
		Host.Run(3f);
	}

	static FeedItemDragBase FoodOf(GameItemID id)
	{
		// First throws if the food is missing, which fails the test.
		return Object.FindObjectsOfType<FeedItemDragBase>().First(f => f.ItemID == id);
	}

	[Fact]
	public void FeedingAFoodEatsItAndCountsIt()
	{
		StartFeed(GameCharacterID.Character_2);
		GameProcessBarManager bar = Object.FindObjectOfType<GameProcessBarManager>();
		PromptBubbleManager prompt = Object.FindObjectOfType<PromptBubbleManager>();
		Host.Run(2f);
		Assert.False(prompt.m_Bubble.activeSelf);

		// Feed_008 is liked and has no prop; Feed_004 (milk) is one this pet does not like.
		FeedToMouth(FoodOf(GameItemID.Feed_008));
		// Each food adds a quarter of the bar, so four foods fill it, as the full-bar test does.
		Assert.Equal("25%", bar.label_Value.text);
		Assert.False(prompt.m_Bubble.activeSelf);
		FeedToMouth(FoodOf(GameItemID.Feed_004));

		NoExceptions();
		Assert.Equal("50%", bar.label_Value.text);
		// A disliked food still counts, and it brings up the prompt bubble.
		Assert.True(prompt.m_Bubble.activeSelf);
		// The saved counts string holds each used food with count 0.
		Assert.Contains("Feed_004,0", Record.GetString("GameItem_Count"));
		Assert.Contains("Feed_008,0", Record.GetString("GameItem_Count"));
		Assert.Equal(SceneStatus.Play, GameMainController.SceneStaus);
		// A used food's slot now holds the lock state from the ItemButtonState prefab.
		Assert.True(FoodOf(GameItemID.Feed_008).transform.parent.GetComponentInChildren<ButtonStateControl>().IsLocked);
	}

	[Fact]
	public void EachGiftTapSpendsAGiftThatFillsAFood()
	{
		// The world is started here rather than by StartFeed, so the gift count and the JumpScore
		// prefab are in place before the scene loads.
		GameWorld.Start();
		Host.RegisterPrefab("JumpScore", () =>
		{
			GameObject go = new GameObject("JumpScore");
			GameWorld.Set(go.AddComponent<GameJumpScore>(), "m_Text", GameWorld.Child(go, "Text").AddComponent<Text>());
			return go;
		});
		Record.SetData("Gift_Count", 2);
		StartFeed(GameCharacterID.Character_1, fresh: false);
		GameObject button = Object.FindObjectsOfType<CCButton>().First(b => b.ButtonID == GameButtonID.Feed_OpenGift).gameObject;
		int before = FoodTotal();
		// The add-food button opens no gift.
		PointerHost.Click(Object.FindObjectsOfType<CCButton>().First(b => b.ButtonID == GameButtonID.Feed_AddFood).gameObject, Vector2.zero);
		Host.Run(1f);
		// Still 2: no gift was spent.
		Assert.Equal(2, Record.GetInt("Gift_Count"));

		PointerHost.Click(button, Vector2.zero);
		Host.Run(1f);
		// The first tap spends one gift, and the button's count shows the one left.
		Assert.Equal("1", button.GetComponentInChildren<Text>().text);
		FeedGiftView first = Object.FindObjectsOfType<FeedGiftView>().Single();

		// The next tap opens the first gift, which flies to its food, and brings the last one.
		PointerHost.Click(button, Vector2.zero);
		Host.Run(0.1f);
		// Read after 0.1 s, while the opened gift still shows how many foods it holds.
		int opened = int.Parse(GameWorld.Get<Text>(first, "giftCount").text);
		Host.Run(2f);

		NoExceptions();
		Assert.Equal(0, Record.GetInt("Gift_Count"));
		Assert.Single(Object.FindObjectsOfType<FeedGiftView>());
		// A gift holds 1 to 3 foods, and exactly that many are added across the five foods.
		Assert.InRange(opened, 1, 3);
		Assert.Equal(opened, FoodTotal() - before);
	}

	static int FoodTotal()
	{
		// Counts come from GameData, summed over the five kitchen foods.
		return new[] { "Feed_002", "Feed_004", "Feed_005", "Feed_006", "Feed_008" }.Sum(id => GameData.Instance.GetItemCount(id));
	}

	[Fact]
	public void AFullBarOffersTheRaceThenThePhotoEndsAtTheMap()
	{
		StartFeed(GameCharacterID.Character_1);
		// Four foods at 25% each fill the bar.
		foreach (GameItemID id in new[] { GameItemID.Feed_004, GameItemID.Feed_005, GameItemID.Feed_006, GameItemID.Feed_008 })
			FeedToMouth(FoodOf(id));
		Host.Run(1.5f);

		Assert.True(GameData.Instance.IsFeedFinish);
		Assert.Contains("GotoSceneTipPopup", Shown);
		Assert.True(GameWorld.Instance<CCCharacterManager>().MainCharacter.GetComponent<Animation>().IsPlaying(GameData.Instance.CA_Homeplay_Win.AnimName));
		// Kept so the end camera move can be seen afterwards.
		Vector3 cameraAt = Camera.main.transform.position;

		PointerHost.Click(PopupButton("GotoSceneTipPopup", GameButtonID.Popup_Close).gameObject, Vector2.zero);
		// Six seconds for the end move, after which the scene is Complete.
		Host.Run(6f);
		Assert.Equal(SceneStatus.Complete, GameMainController.SceneStaus);
		Assert.NotEqual(cameraAt, Camera.main.transform.position);

		// The photo popup, once its photo is saved, sends this as it closes.
		GameWorld.Instance<SaveAndClosePhotoPopupSignal>().Dispatch();
		Host.Run(2f);
		NoExceptions();
		// The signal ends the feed and loads the home select level.
		Assert.Equal("HomeSelect", Application.loadedLevelName);
	}

	[Fact]
	public void ATapOnThePetPlaysItsReaction()
	{
		GameWorld.Start();
		RegisterTouchablePlayer();
		StartFeed(GameCharacterID.Character_1, fresh: false);
		// The height 1.8 is above the touchable player's neck at 1.4, so the tap is a head touch
		// and should play the feed touch reaction.
		Assert.True(TapPlays(GameWorld.Instance<CCCharacterManager>().MainCharacter, new Vector3(0, 1.8f, 0), GameData.Instance.CA_Feed_Touch));
		NoExceptions();
	}
}
