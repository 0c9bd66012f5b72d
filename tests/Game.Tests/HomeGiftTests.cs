// Home: the pet's wish and its gift, the video gift, switching pets and the test controls.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TabTale;
using TabTale.Zenmenia;
using Xunit;

public class HomeGiftTests
{
	static GameRecordStateModel Record { get { return GameMainController.Record; } }

	static void NoException()
	{
		Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception:"));
	}

	// The Home scene as the Unity scene holds it (room, floor, bar, star bar, play hand, gift canvas).
	static void BuildHome()
	{
		GameObject manager = GameWorld.Scene();
		GameObject world = new GameObject("Scene");
		GameObject.FindWithTag("UICamera").transform.SetParent(world.transform, false);
		Camera.main.transform.SetParent(world.transform, false);
		Camera.main.transform.localPosition = new Vector3(0, 1.04f, 7.48f);
		Camera.main.transform.localEulerAngles = new Vector3(0, 180, 0);
		GameWorld.Child(world, "GameObjectRoot");
		GameObject canvas = GameMainController.Canvas_UI;
		canvas.transform.position = new Vector3(0, 0, 10);

		HomeControlBg bg = GameWorld.Child(manager, "HomeControlBg").AddComponent<HomeControlBg>();
		BoxCollider floor = GameWorld.Child(bg.gameObject, "Floor").AddComponent<BoxCollider>();
		floor.center = new Vector3(0, -0.5f, 0);
		floor.size = new Vector3(30, 1, 30);
		bg.BgCollider = floor;
		BoxCollider plane = GameWorld.Child(bg.gameObject, "CharacterPlane").AddComponent<BoxCollider>();
		plane.center = new Vector3(0, 2, 1);
		plane.size = new Vector3(30, 6, 0.01f);
		bg.CharacterCollider = plane;
		GameWorld.Child(manager, "HomeControlCamera").AddComponent<HomeControlCamera>();
		GameWorld.Child(manager, "HomeControlCharacter").AddComponent<HomeControlCharacter>();
		GameWorld.Child(manager, "HomeControlGuide").AddComponent<HomeControlGuide>();
		GameObject anim = GameWorld.Child(manager, "HomeDragAnimation");
		anim.AddComponent<Animation>();
		anim.AddComponent<HomeDragAnimation>();

		UI(canvas, "Panel_BottomLeft", new Vector2(0, 0));
		UI(canvas, "Panel_BottomRight", new Vector2(1024, 0));
		UI(canvas, "BarEnablePosY", new Vector2(512, 150));
		UI(canvas, "BarDragPos", new Vector2(512, 300));
		UI(canvas, "Panel_Top", new Vector2(512, 700));
		UI(canvas, "button_scene_back", new Vector2(50, 700));
		GameObject gifts = UI(canvas, "Canvas_Gift", new Vector2(512, 384));
		gifts.tag = "Canvas_Gift";
		UI(gifts, "gift_endPos", new Vector2(512, 60));
		GameObject bar = new GameObject("HomeControlBar", typeof(RectTransform));
		bar.transform.SetParent(manager.transform, false);
		GameObject grid = new GameObject("Grid", typeof(RectTransform));
		grid.transform.SetParent(bar.transform, false);
		grid.AddComponent<GridLayoutGroup>();
		bar.AddComponent<CCScrollControl>();
		GameWorld.Set(bar.AddComponent<HomeControlBar>(), "m_bg", GameWorld.Child(manager, "BarBg"));

		GameWorld.Child(manager, "ProcessBar").AddComponent<GameProcessBarManager>();
		GameObject play = GameWorld.Child(manager, "HomeControlPlay");
		GameObject hand = UI(play, "HandRoot", new Vector2(100, 300));
		hand.AddComponent<Image>();
		HomePromptDragButton drag = hand.AddComponent<HomePromptDragButton>();
		foreach (string f in new[] { "m_HomePlay_Shoes", "m_HomePlay_paper", "m_Feed_Xiangchang", "m_Feed_Bingjingling", "m_Homeplay_Dance" })
			GameWorld.Set(drag, f, GameWorld.Child(hand, f));
		GameWorld.Button(play, GameButtonID.Popup_Close);
		GameWorld.Set(play.AddComponent<HomeControlPlay>(), "m_HandRoot", hand);
		GameWorld.Button(manager, GameButtonID.Scene_Test);
		GameWorld.Button(manager, GameButtonID.Scene_Check);
		manager.AddComponent<HomeSceneManager>();
	}

	static GameObject UI(GameObject parent, string name, Vector2 screen)
	{
		GameObject go = new GameObject(name, typeof(RectTransform));
		go.transform.SetParent(parent.transform, false);
		go.transform.position = CCTool.GetScreenToUIWorldPos(screen);
		return go;
	}

	// The wish bubble ("Home_prompt"): its scene icons, the gift icon and the video offer.
	static GameObject Prompt()
	{
		GameObject root = new GameObject("Home_prompt", typeof(RectTransform));
		HomePrompt prompt = root.AddComponent<HomePrompt>();
		GameWorld.Button(root, GameButtonID.None);
		GameWorld.Set(prompt, "m_PromptBubble", GameWorld.Child(root, "Bubble"));
		foreach (string f in new[] { "m_Feed", "m_HomePlay", "m_Singroom", "m_GiftIcon" })
		{
			GameObject icon = GameWorld.Child(root, f);
			icon.SetActive(false);
			GameWorld.Set(prompt, f, icon);
		}
		HomeRvControl rv = GameWorld.Child(root, "RV").AddComponent<HomeRvControl>();
		GameWorld.Set(rv, "m_FreeObj", GameWorld.Child(rv.gameObject, "Free"));
		GameWorld.Set(rv, "m_LockObj", GameWorld.Child(rv.gameObject, "Lock"));
		GameWorld.Set(prompt, "m_RVControl", rv);
		return root;
	}

	// The gift box ("home_gift_effect"): the icon that flies, the box opened in three taps, its effects.
	static GameObject GiftEffect()
	{
		GameObject root = new GameObject("home_gift_effect", typeof(RectTransform));
		HomeGiftEffect effect = root.AddComponent<HomeGiftEffect>();
		effect.GiftIcon = UI(root, "GiftIcon", new Vector2(512, 384)).AddComponent<Image>();
		effect.GiftIcon.gameObject.AddComponent<Animation>();
		effect.DarkObj = GameWorld.Child(root, "Dark");
		effect.EffectObj = GameWorld.Child(root, "Effect");
		foreach (string f in new[] { "m_LightObj", "m_Shadow", "m_TailEffect" })
			GameWorld.Set(effect, f, GameWorld.Child(root, f));
		GameWorld.Set(effect, "m_CharacterSprite", Enumerable.Range(1, 4).Select(i => Resources.Load<Sprite>("pet_icon_" + i)).ToArray());
		GameObject box = UI(root, "OpenButton", new Vector2(512, 384));
		HomeGiftOpenButton open = box.AddComponent<HomeGiftOpenButton>();
		GameWorld.Set(open, "m_image", box.AddComponent<Image>());
		GameWorld.Set(open, "m_Sprites", Enumerable.Range(1, 3).Select(i => Resources.Load<Sprite>("gift_box_" + i)).ToArray());
		GameWorld.Set(open, "m_ParticleArray", Enumerable.Range(1, 3).Select(i => GameWorld.Child(box, "Particle" + i).AddComponent<ParticleSystem>()).ToArray());
		GameWorld.Set(effect, "m_OpenButton", open);
		return root;
	}

	static void StartHome(string pets = null, string owned = null)
	{
		GameWorld.Start();
		Host.RegisterPrefab("Home_prompt", Prompt);
		Host.RegisterPrefab("home_gift_effect", GiftEffect);
		foreach (string item in new[] { "feed_like_02", "feed_like_06", "homeplay@baozhi", "homeplay@xiezi", "homeplay@shouyinji" })
		{
			string name = item;
			Host.RegisterPrefab(name, () => new GameObject(name).AddComponent<Animation>().gameObject);
		}
		// The hat pets 3 and 4 wear from the start.
		string hat = string.Format("{0}/{0}_010_color_001", CCEnum.Get(DressType.Headdress));
		Host.RegisterPrefab(hat, () =>
		{
			GameObject cloth = new GameObject(hat);
			GameWorld.Child(cloth, "mesh").AddComponent<SkinnedMeshRenderer>().bones = new Transform[0];
			return cloth;
		});
		Host.RegisterPrefab("Tallenor SkinnedMesh ParticleEffect", () => new GameObject("effect").AddComponent<TallenorSkinnedMeshParticleEffect>().gameObject);
		Host.RegisterScene("Home", BuildHome);
		if (pets != null)
			Record.SetData("HomeData_Character", pets);
		if (owned != null)
			Record.SetData("HomeData_Button", owned);
		GameMainController.EnterScene(GameSceneID.Home);
		Host.Run(2f);
	}

	static T[] InBar<T>() where T : Component
	{
		return HomeControlBar.Instance.GridGroup.GetComponentsInChildren<T>();
	}

	static GameObject Button(GameButtonID id)
	{
		return Object.FindObjectsOfType<CCButton>().First(b => b.ButtonID == id).gameObject;
	}

	[Fact]
	public void TestControlsFillTheBarResetTheCameraAndAddAGift()
	{
		StartHome();
		Assert.Empty(InBar<HomeButtonMenu>());
		PointerHost.Click(Button(GameButtonID.Scene_Test), new Vector2(50, 50));
		Assert.Equal(HomeData.Instance.GetSortList().Count(t => !HomeData.IsBgItem(t)), InBar<HomeButtonMenu>().Length);
		Assert.Equal(14, InBar<HomeButtonBackground>().Length);

		Camera.main.transform.localPosition = new Vector3(2, 0.5f, 9.1f);
		PointerHost.Click(Button(GameButtonID.Scene_Check), new Vector2(50, 50));
		Assert.Equal(new Vector3(0, 1.04f, 7.48f), Camera.main.transform.localPosition);

		Host.PressKey(KeyCode.A);
		Host.Step();
		Assert.Contains("\"newgift\":[\"Dress\"]", Record.GetString("HomeData_Gift"));
		NoException();
	}

	static Vector2 Screen(Vector3 world)
	{
		return Camera.main.WorldToScreenPoint(world);
	}

	[Fact]
	public void PeekingPetOrItsBarButtonBecomesThePetAtHome()
	{
		StartHome("[\"Character_1\",\"Character_2\"]");
		CCCharacterManager pets = GameWorld.Instance<CCCharacterManager>();
		HomeButtonCharacter button = Assert.Single(InBar<HomeButtonCharacter>());
		PointerHost.Click(button.gameObject, new Vector2(50, 50));
		Host.Run(6f);
		Assert.Equal(GameCharacterID.Character_2, GameData.CurCharaterID);
		Assert.Equal(GameCharacterID.Character_2, pets.MainCharacter.CharacterID);
		Assert.Equal(GameCharacterID.Character_1, GameWorld.Get<GameCharacterID>(button, "mCharacterID"));

		// A pet other than the one at home peeks in every 30 s.
		HomeSelectGuide guide = null;
		for (int i = 0; i < 30 * 200 && (guide == null || !guide.gameObject.activeSelf || GameWorld.Get<GameCharacterID>(guide, "m_CharacterID") == GameData.CurCharaterID); i++)
		{
			Host.Step();
			guide = GameWorld.Get<HomeSelectGuide>(Object.FindObjectOfType<HomeControlGuide>(), "m_CurSelectGuide");
		}
		GameCharacterID peeking = GameWorld.Get<GameCharacterID>(guide, "m_CharacterID");
		Assert.NotEqual(GameCharacterID.Character_2, peeking);
		HomeSceneManager home = Object.FindObjectOfType<HomeSceneManager>();
		FingerGesturesHost.Tap(Screen(guide.GetComponent<Collider>().bounds.center));
		Host.Run(2f);
		Assert.Equal(peeking, GameData.CurCharaterID);
		Assert.Equal(peeking, pets.MainCharacter.CharacterID);
		Assert.Equal("Home", Application.loadedLevelName);
		Assert.NotSame(home, Object.FindObjectOfType<HomeSceneManager>());
		NoException();
	}

	// The wish bubble comes round to the video gift at every fourth showing; closing the store shows it again.
	static HomePrompt VideoGiftPrompt()
	{
		OnPopupClosedSingnal closed = GameWorld.Instance<OnPopupClosedSingnal>();
		HomePrompt prompt = Object.FindObjectOfType<HomePrompt>();
		while (!GameWorld.Get<GameObject>(prompt, "m_GiftIcon").activeSelf)
			closed.Dispatch("store");
		return prompt;
	}

	static void Tap(Component button)
	{
		PointerHost.Click(button.gameObject, new Vector2(600, 500));
		Host.Step();
	}

	[Fact]
	public void VideoGiftComesWhenBoughtOrWatchedElseTheMiniStoreOpens()
	{
		StartHome();
		HomePrompt prompt = VideoGiftPrompt();
		HomeRvControl rv = GameWorld.Get<HomeRvControl>(prompt, "m_RVControl");
		Assert.True(GameWorld.Get<GameObject>(rv, "m_LockObj").activeSelf);
		Tap(prompt.GetComponentInChildren<CCButton>());
		Assert.Equal("Panel_MiniStore", ((ModalityManager)GameWorld.Instance<IModalityManager>()).ShownNames.Last());
		Assert.Equal(mStoreType.ItemMini, MiniStoreManager.MiniStoreType);
		Assert.Null(Object.FindObjectOfType<HomeGiftEffect>());

		RewardedAds.VideoReadyForTests = true;
		GameElementData asked = null;
		GameWorld.Instance<RequestRewardedAdsSignal>().AddListener(d => asked = d);
		VideoGiftPrompt();
		Assert.True(GameWorld.Get<GameObject>(rv, "m_FreeObj").activeSelf);
		Tap(prompt.GetComponentInChildren<CCButton>());
		Assert.Null(Object.FindObjectOfType<HomeGiftEffect>());
		GameWorld.Instance<RewardedAdResultSignal>().Dispatch(true, asked);
		Host.Step();
		Assert.NotNull(Object.FindObjectOfType<HomeGiftEffect>());
		Assert.Contains("Home_01_Rocker", Record.GetString("HomeData_Button"));

		BillingService.PaidForTests = true;
		VideoGiftPrompt();
		Assert.False(GameWorld.Get<GameObject>(rv, "m_FreeObj").activeSelf || GameWorld.Get<GameObject>(rv, "m_LockObj").activeSelf);
		Tap(prompt.GetComponentInChildren<CCButton>());
		Assert.Equal(2, Object.FindObjectsOfType<HomeGiftEffect>().Length);
		Assert.Contains("Home_01_TV", Record.GetString("HomeData_Button"));
		NoException();
	}

	// Taps on the box until it opens, then one more to send what it holds to the bar.
	static void OpenGift()
	{
		HomeGiftOpenButton box = Object.FindObjectOfType<HomeGiftOpenButton>();
		Host.Run(1f);
		for (int i = 0; i < 4; i++)
			Tap(box);
		Host.Run(1f);
	}

	[Fact]
	public void OpenedGiftHoldsANewPetOrFurnitureThatFliesIntoTheBar()
	{
		StartHome(null, "{\"1\":[{\"tag\":\"Wall_01\",\"data\":\"Color_1,1\"},{\"tag\":\"Floor_01\",\"data\":\"Color_1,1\"},{\"tag\":\"Home_01_Sofa\",\"data\":\"Color_1,2\"}]}");
		int ends = 0;
		GameWorld.Instance<HomeGiftEndSignal>().AddListener(() => ends++);
		BillingService.PaidForTests = true;
		Tap(VideoGiftPrompt().GetComponentInChildren<CCButton>());
		Assert.Equal(SceneStatus.Using, GameMainController.SceneStaus);
		Assert.Contains("Character_3", Record.GetString("HomeData_Character"));
		OpenGift();
		Assert.Equal(1, Record.HomeGiftOpened);
		Assert.Equal(1, ends);
		Assert.Null(Object.FindObjectOfType<HomeGiftEffect>());
		Assert.Equal(GameCharacterID.Character_3, GameWorld.Get<GameCharacterID>(Assert.Single(InBar<HomeButtonCharacter>()), "mCharacterID"));
		Assert.Equal(SceneStatus.Play, GameMainController.SceneStaus);

		Tap(VideoGiftPrompt().GetComponentInChildren<CCButton>());
		Assert.Contains("\"tag\":\"Home_01_Rocker\",\"data\":\"Color_1,1\"", Record.GetString("HomeData_Button"));
		OpenGift();
		Assert.Equal(2, Record.HomeGiftOpened);
		Assert.Equal(2, ends);
		Assert.Contains(InBar<HomeButtonMenu>(), b => b.Info.tag == HomeItemTag.Home_01_Rocker);
		NoException();
	}

	[Fact]
	public void WishedItemDraggedOntoThePetPlaysFillsTheStarsAndGivesAGiftOrIsCancelled()
	{
		StartHome();
		HomePrompt prompt = Object.FindObjectOfType<HomePrompt>();
		GameItemID wish = GameWorld.Get<GameItemID>(prompt, "m_RandomItemID");
		Tap(prompt.GetComponentInChildren<CCButton>());
		Host.Run(1f);
		HomePromptDragButton hand = Object.FindObjectOfType<HomePromptDragButton>();
		Assert.True(HomeControlPlay.InPlay);
		Assert.True(hand.gameObject.activeInHierarchy);
		Assert.Equal(wish, hand.ItemID);

		CCCharacterControl pet = GameWorld.Instance<CCCharacterManager>().MainCharacter;
		Vector2 from = CCTool.GetUIToScreenPos(hand.transform.position), to = Screen(pet.transform.position + Vector3.up * 0.5f);
		PointerHost.Down(hand.gameObject, from);
		PointerHost.BeginDrag(hand.gameObject, from);
		PointerHost.Drag(hand.gameObject, to, to - from);
		Host.Step();
		Assert.Equal(SceneStatus.Using, GameMainController.SceneStaus);
		if (wish != GameItemID.Homeplay_Shouyinji)
			Assert.True(pet.GetComponent<Animation>().IsPlaying(GameData.Instance.GetButtonAniData(wish).charactor_data.AnimName));
		GameProcessBarManager stars = Object.FindObjectOfType<GameProcessBarManager>();
		Host.Run(0.5f);
		Assert.InRange(GameWorld.Get<int>(stars, "mValue"), 1, 99);
		Host.Run(6f);
		Assert.NotNull(Object.FindObjectOfType<HomeGiftEffect>());
		Assert.Contains("Home_01_Rocker", Record.GetString("HomeData_Button"));
		Assert.False(HomeControlPlay.InPlay);

		OpenGift();
		Tap(prompt.GetComponentInChildren<CCButton>());
		Host.Run(1f);
		Assert.True(hand.gameObject.activeInHierarchy);
		Tap(Button(GameButtonID.Popup_Close).GetComponent<CCButton>());
		Host.Run(1f);
		Assert.False(HomeControlPlay.InPlay);
		Assert.False(hand.gameObject.activeInHierarchy);
		Assert.DoesNotContain("Home_01_TV", Record.GetString("HomeData_Button"));
		NoException();
	}
}
