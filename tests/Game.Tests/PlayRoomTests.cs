// The play room (HomePlay) and the bedroom, built as their Unity scenes hold them and driven through
// the game's start, pointer events and the gesture bridge.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TabTale;
using TabTale.Zenmenia;
using Xunit;

public class PlayRoomTests
{
	static GameRecordStateModel Record { get { return GameMainController.Record; } }
	static GameObject Pet { get { return GameWorld.Instance<CCCharacterManager>().MainCharacter.gameObject; } }

	// The pet seen by the main camera: the body's collider, the bones the play room looks up (a
	// head tagged Head_Bone, neck and spine for the touch parts).
	static UnityEngine.Object MakePet()
	{
		GameObject player = new GameObject("player");
		CapsuleCollider body = player.AddComponent<CapsuleCollider>();
		body.center = new Vector3(0, 0.5f, 0);
		body.radius = 0.3f;
		body.height = 1f;
		player.AddComponent<Animation>();
		GameObject bone = GameWorld.Child(player, "Bone_Main");
		bone.AddComponent<CCCharacterTouch>();
		GameObject spine = GameWorld.Child(bone, "Bip001 Spine");
		spine.transform.localPosition = new Vector3(0, 0.3f, 0);
		GameObject neck = GameWorld.Child(spine, "Bip001 Neck1");
		neck.transform.localPosition = new Vector3(0, 0.4f, 0);
		GameObject head = GameWorld.Child(neck, "Bip001 Head");
		head.transform.localPosition = new Vector3(0, 0.1f, 0.3f);
		head.transform.localEulerAngles = new Vector3(0, 0, 20);
		head.tag = "Head_Bone";
		CCCharacterBoneControl bones = player.AddComponent<CCCharacterBoneControl>();
		GameWorld.Set(bones, "m_MainBone", bone);
		GameWorld.Set(bones, "m_Neck", neck);
		GameWorld.Set(bones, "m_Body_Center", spine);
		player.AddComponent<CCCharacterControl>();
		return player;
	}

	static GameObject Rect(GameObject parent, string name)
	{
		GameObject go = new GameObject(name, typeof(RectTransform));
		go.transform.SetParent(parent.transform, false);
		return go;
	}

	static void Prefabs()
	{
		Host.RegisterPrefab("player", MakePet);
		Host.RegisterPrefab("CharacterShadow", () => new GameObject("CharacterShadow").AddComponent<GameShadow>().gameObject);
		Host.RegisterPrefab("ItemButtonState", GameWorld.ItemButtonState);
		Host.RegisterPrefab("camera@park_flyingdisk01b", () =>
		{
			GameObject go = new GameObject("camera");
			go.AddComponent<Animation>();
			CameraFollowControl follow = go.AddComponent<CameraFollowControl>();
			// The rig's camera point looks down at the pet from above the scene camera's place.
			GameObject move = GameWorld.Child(go, "Move");
			move.transform.localPosition = new Vector3(0, 1.5f, 3);
			GameWorld.Set(follow, "m_MoveTrans", move.transform);
			GameObject look = GameWorld.Child(go, "Look");
			look.transform.localPosition = new Vector3(0, 0.5f, 0);
			GameWorld.Set(follow, "m_LookTrans", look.transform);
			return go;
		});
		Host.RegisterPrefab("park_ball", () =>
		{
			GameObject go = new GameObject("park_ball");
			GameWorld.Child(go, "mold").AddComponent<SphereCollider>().radius = 0.1f;
			GameWorld.Child(go, "panel").AddComponent<Image>();
			return go;
		});
		for (int i = 1; i <= 4; i++)
		{
			string name = "park_prop_dog_cookies_00" + i;
			Host.RegisterPrefab(name, () =>
			{
				GameObject go = new GameObject(name);
				go.AddComponent<MeshRenderer>().localBounds = new Bounds(Vector3.zero, Vector3.one * 0.02f);
				return go;
			});
		}
		Host.RegisterPrefab("park_bubble", () => new GameObject("park_bubble").AddComponent<Animation>().gameObject);
		foreach (string name in new[] { "bubble", "bubble_good" })
		{
			string bubble = name;
			Host.RegisterPrefab(bubble, () =>
			{
				GameObject go = new GameObject(bubble, typeof(RectTransform));
				go.AddComponent<Image>();
				GameWorld.Set(go.AddComponent<SpriteAnimationControl>(), "mSprites", new Sprite[3]);
				GameWorld.Set(go.AddComponent<Bubble>(), "isGood", bubble == "bubble_good");
				return go;
			});
		}
		Host.RegisterPrefab("Panel_MainStore", () =>
		{
			GameObject go = new GameObject("Panel_MainStore");
			go.AddComponent<AppModalView>();
			GameWorld.Button(go, GameButtonID.Popup_Close);
			go.AddComponent<CCPopupView>();
			return go;
		});
		Host.RegisterPrefab("scene_gift_canvas", () =>
		{
			GameObject go = new GameObject("scene_gift_canvas");
			go.AddComponent<Canvas>();
			go.AddComponent<SceneSendGift>();
			return go;
		});
		Host.RegisterPrefab(PlayerKey.ProcessBar_MoveStar, () =>
		{
			GameObject go = new GameObject("Star");
			go.AddComponent<GameMoveStar>();
			GameWorld.Child(go, "StarImage").AddComponent<Animation>();
			return go;
		});
	}

	// The main camera looks at the pet from +z; the UI camera and its canvases stand apart.
	static GameObject SceneBase(out GameObject canvas)
	{
		GameObject manager = GameWorld.Scene();
		Camera.main.transform.position = new Vector3(0, 0.5f, 3);
		Camera.main.transform.eulerAngles = new Vector3(0, 180, 0);
		GameObject ui = GameObject.FindWithTag("UICamera");
		ui.transform.SetParent(manager.transform, false);
		ui.transform.position = new Vector3(0, 100, -10);
		canvas = GameObject.FindWithTag("Canvas_UI");
		canvas.transform.SetParent(ui.transform, false);
		canvas.transform.localPosition = new Vector3(0, 0, 10);
		// A screen-space camera canvas: one unit of the canvas is one pixel of the screen.
		canvas.transform.localScale = Vector3.one * (20 * Mathf.Tan(ui.GetComponent<Camera>().fieldOfView * Mathf.Deg2Rad / 2) / Screen.height);
		GameObject bar = Rect(ui, "ProcessBar");
		bar.AddComponent<GameProcessBarManager>().label_Value = bar.AddComponent<Text>();
		GameWorld.Button(Rect(canvas, "PhotoPanel"), GameButtonID.Photo_ScreenShot);
		// The camera's photo move, a prefab the scene manager refers to.
		Host.RegisterPrefab("camera_photo", () =>
		{
			GameObject go = new GameObject("camera_photo");
			go.AddComponent<Animation>().playAutomatically = false;
			GameWorld.Child(go, "camera001").transform.localPosition = new Vector3(0.5f, 0.8f, 2);
			GameWorld.Child(go, "camera001.target").transform.localPosition = new Vector3(0, 0.5f, 0);
			return go;
		});
		return manager;
	}

	// A grid item: its image, the item panel it slides, the game it starts (if any).
	static HomeplayDragItem Item(GameObject grid, GameItemID id, GameObject panel)
	{
		GameObject go = Rect(grid, id.ToString());
		go.AddComponent<Image>();
		HomeplayDragItem item = go.AddComponent<HomeplayDragItem>();
		GameWorld.Set(item, "m_ItemID", id);
		GameWorld.Set(item, "itemPanel", panel.GetComponent<RectTransform>());
		return item;
	}

	static GameObject Grid;
	static GameObject ItemPanel;
	static HomeGameUIControl GameUI;

	static void BuildHomePlay()
	{
		GameObject canvas;
		GameObject manager = SceneBase(out canvas);
		ItemPanel = Rect(canvas, "ItemPanel");
		Grid = Rect(ItemPanel, "Grid");
		Item(Grid, GameItemID.Homeplay_Phone, ItemPanel);
		Item(Grid, GameItemID.Homeplay_TV, ItemPanel);
		Item(Grid, GameItemID.Homeplay_Juanzhi, ItemPanel).gameObject.AddComponent<PlayBallGameControl>();
		Item(Grid, GameItemID.Homeplay_Shouyinji, ItemPanel).gameObject.AddComponent<CatchCookiesGameControl>();
		Item(Grid, GameItemID.Homeplay_Xiezi, ItemPanel).gameObject.AddComponent<BlowBubblesGameControl>();
		GameWorld.Set(GridItem(GameItemID.Homeplay_Juanzhi).GetComponent<HomeGameControl>(), "mGameType", GameType.PlayBall);
		GameWorld.Set(GridItem(GameItemID.Homeplay_Shouyinji).GetComponent<HomeGameControl>(), "mGameType", GameType.CatchCookies);
		GameWorld.Set(GridItem(GameItemID.Homeplay_Xiezi).GetComponent<HomeGameControl>(), "mGameType", GameType.BlowBubbles);
		GameWorld.Button(canvas, GameButtonID.Grid_Next);
		GameWorld.Button(canvas, GameButtonID.Grid_Prev);
		GameWorld.Button(canvas, GameButtonID.GoStore);
		Rect(canvas, "panel_GameItem");
		GameWorld.Child(GameObject.FindWithTag("UICamera"), "Canvas_item").AddComponent<Canvas>();

		// The minigames' bar: time, score, the countdown, the stop button in place of the back one.
		GameObject ui = Rect(canvas, "GameUI");
		GameUI = ui.AddComponent<HomeGameUIControl>();
		GameWorld.Set(GameUI, "mSceneProgressBar", Rect(ui, "SceneProgress"));
		GameWorld.Set(GameUI, "mItemPanel", ItemPanel);
		GameWorld.Set(GameUI, "mTimeProgress", Rect(ui, "Time").AddComponent<Image>());
		GameWorld.Set(GameUI, "mGameProgress", Rect(ui, "GameProgress"));
		GameWorld.Set(GameUI, "mGameScore", Rect(ui, "GameScore"));
		GameWorld.Set(GameUI, "mScoreNum", Rect(ui, "Score").AddComponent<Text>());
		GameWorld.Set(GameUI, "mTimeCountImage", Rect(ui, "Count").AddComponent<Image>());
		GameWorld.Set(GameUI, "mGameTypeIcon", Rect(ui, "Icon").AddComponent<Image>());
		GameWorld.Set(GameUI, "mTiemCountSprites", new Sprite[4]);
		GameWorld.Set(GameUI, "mstopGameBtn", GameWorld.Button(ui, GameButtonID.Park_Stop_Game).gameObject);
		GameWorld.Set(GameUI, "mBackMapBtn", GameWorld.Button(ui, GameButtonID.Scene_Back).gameObject);

		// Where the camera returns after the flying disk: its place in the scene.
		GameObject cameraPos = GameWorld.Child(manager, "GameObjectPos");
		cameraPos.transform.position = Camera.main.transform.position;
		cameraPos.transform.rotation = Camera.main.transform.rotation;
		HomePlaySceneManager scene = manager.AddComponent<HomePlaySceneManager>();
		GameWorld.Set(scene, "mMainCameraAnimGamobjectPrefabs", Resources.Load<GameObject>("camera_photo"));
		GameWorld.Set(scene, "UIGrid", Grid);
		scene.NextSceneID = GameSceneID.Map;
	}

	static void EnterHomePlay(bool start = true)
	{
		if (start)
			GameWorld.Start();
		HomePlaySceneManager.tempReleaseState = false;
		Prefabs();
		Host.RegisterScene("HomePlay", BuildHomePlay);
		GameMainController.EnterScene(GameSceneID.HomePlay);
		Host.Run(1.5f);
	}

	static Vector2 PetOnScreen()
	{
		return Camera.main.WorldToScreenPoint(Pet.transform.position + Vector3.up * 0.5f);
	}

	// The player drags a grid item onto the pet (or the given screen point) and lifts the finger.
	static void DragOntoPet(Component item, Vector2? target = null)
	{
		GameObject go = item.gameObject;
		Vector2 start = new Vector2(100, 100), to = target ?? PetOnScreen();
		PointerHost.Down(go, start);
		PointerHost.BeginDrag(go, start);
		Host.Step();
		PointerHost.Drag(go, to, to - start);
		PointerHost.EndDrag(go, to);
		PointerHost.Up(go, to);
	}

	static HomeplayDragItem GridItem(GameItemID id)
	{
		return Grid.transform.Find(id.ToString()).GetComponent<HomeplayDragItem>();
	}

	static bool Playing(CCAnimationData anim)
	{
		return Pet.GetComponent<Animation>().IsPlaying(anim.AnimName);
	}

	static void NoExceptions()
	{
		Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception:"));
	}

	// Locked (no Park, the daily present hours away, no temporary release), the room waits
	// behind the lock popup; once the daily present is due, the free visit is recorded and the room
	// stays open until the scene ends.
	[Fact]
	public void EnterPlayRoomByDailyPresent()
	{
		GameWorld.Start();
		Record.SetData("DailyPresentTime", DateTime.Now.AddHours(3).ToString("G"));
		EnterHomePlay(false);
		StoreData store = GameWorld.Instance<StoreData>();
		Assert.True(store.IsSceneLocked(GameSceneID.HomePlay));
		Assert.Contains("Panel_SceneLock", ((ModalityManager)GameWorld.Instance<IModalityManager>()).ShownNames);
		Assert.False(HomePlaySceneManager.tempReleaseState);

		Record.SetData("DailyPresentTime", DateTime.Now.AddMinutes(-1).ToString("G"));
		Host.Run(0.2f);
		Assert.True(HomePlaySceneManager.tempReleaseState);
		Assert.False(Record.GetBool("DailyPresentShowed"));
		TimeSpan next = DateTime.Parse(Record.GetString("DailyPresentTime")) - DateTime.Now;
		Assert.InRange(next.TotalHours, 5.9, 6.1);
		Assert.False(store.IsSceneLocked(GameSceneID.HomePlay));

		GameMainController.EnterScene(GameSceneID.Map);
		Host.Run(1f);
		Assert.True(store.IsSceneLocked(GameSceneID.HomePlay));
		NoExceptions();
	}

	// The other way in: Park bought while the room waits opens it and spends no daily visit.
	[Fact]
	public void EnterPlayRoomBought()
	{
		GameWorld.Start();
		string next = DateTime.Now.AddHours(3).ToString("G");
		Record.SetData("DailyPresentTime", next);
		EnterHomePlay(false);
		Assert.False(HomePlaySceneManager.tempReleaseState);
		BillingService.PaidForTests = true;
		Host.Run(0.2f);
		Assert.True(HomePlaySceneManager.tempReleaseState);
		Assert.Equal(next, Record.GetString("DailyPresentTime"));
		NoExceptions();
	}

	// An item dragged onto the pet plays its prop and animation, then the scene's stars and
	// a smile; the phone and the TV vary their plays.
	[Fact]
	public void PlayWithItems()
	{
		EnterHomePlay();
		BillingService.PaidForTests = true;
		GameWorld.Instance<UpdateRvButtonSignal>().Dispatch();
		GameData data = GameData.Instance;
		var stars = new System.Collections.Generic.List<int>();
		GameWorld.Instance<ProcessBarAddSignal>().AddListener(stars.Add);

		var phone = new System.Collections.Generic.List<string>();
		for (int i = 0; i < 3; i++)
		{
			DragOntoPet(GridItem(GameItemID.Homeplay_Phone));
			Host.Step();
			Assert.Equal(SceneStatus.Using, GameMainController.SceneStaus);
			phone.Add(Playing(data.CA_Homeplay_Phone_01) ? "01" : Playing(data.CA_Homeplay_Phone_02) ? "02" : "none");
			Assert.NotNull(GameObject.Find(phone[i] == "01" ? "park_dogbones(Clone)" : "park_dogbones01(Clone)"));
			Assert.Equal(i, stars.Count);
			Host.Run(1.2f);
			Assert.Equal(i + 1, stars.Count);
			Assert.True(Playing(data.CA_Homeplay_Smile));
			Assert.Equal(SceneStatus.Play, GameMainController.SceneStaus);
			Host.Run(0.5f);
		}
		Assert.Equal("01", phone[0]);
		Assert.Contains("02", phone);
		Assert.All(stars, n => Assert.Equal(data.GetSceneStar(GameSceneID.HomePlay), n));

		// The next visit: the TV's first play is the three-part one, then the other comes.
		GameMainController.EnterScene(GameSceneID.HomePlay);
		Host.Run(1.5f);
		var tv = new System.Collections.Generic.List<string>();
		for (int i = 0; i < 3; i++)
		{
			DragOntoPet(GridItem(GameItemID.Homeplay_TV));
			Host.Step();
			tv.Add(Playing(data.CA_Homeplay_TV_01) ? "disk" : Playing(data.CA_Homeplay_TV_02) ? "disk01" : "none");
			if (tv[i] == "disk01")
			{
				Host.Run(1.1f);
				Assert.True(Playing(data.CA_Homeplay_TV_03));
				Host.Run(0.3f);
				Assert.True(Playing(data.CA_Homeplay_TV_04));
				Transform place = GameObject.Find("GameObjectPos").transform;
				Assert.Equal(place.position, Camera.main.transform.position);
				Assert.Equal(place.rotation, Camera.main.transform.rotation);
			}
			Host.Run(3f);
		}
		Assert.Equal("disk01", tv[0]);
		Assert.Contains("disk", tv);
		Assert.Equal(6, stars.Count);
		NoExceptions();
	}

	// A tap on a grid item: down, up and click.
	static void Tap(Component item)
	{
		PointerHost.Down(item.gameObject, new Vector2(100, 100));
		PointerHost.Up(item.gameObject, new Vector2(100, 100));
		PointerHost.Click(item.gameObject, new Vector2(100, 100));
	}

	static ButtonStateControl StateOf(Component item)
	{
		return GameWorld.Get<ButtonStateControl>(item, "m_StateControl");
	}

	// A locked park item opens the mini store when no video is ready; with a video ready a
	// tap asks for it, and only a finished one releases the item, which then plays.
	[Fact]
	public void UnlockParkItem()
	{
		EnterHomePlay();
		ModalityManager popups = (ModalityManager)GameWorld.Instance<IModalityManager>();
		HomeplayDragItem phone = GridItem(GameItemID.Homeplay_Phone);
		Assert.True(StateOf(phone).IsLocked);
		Tap(phone);
		Assert.Contains("Panel_MiniStore", popups.ShownNames);
		Assert.Equal(mStoreType.ItemMini, MiniStoreManager.MiniStoreType);

		RewardedAds.VideoReadyForTests = true;
		Record.SetData("DailyPresentTime", DateTime.Now.AddMinutes(-1).ToString("G"));
		GameMainController.EnterScene(GameSceneID.HomePlay);
		Host.Run(1.5f);
		phone = GridItem(GameItemID.Homeplay_Phone);
		var asked = new System.Collections.Generic.List<GameElementData>();
		GameWorld.Instance<RequestRewardedAdsSignal>().AddListener(asked.Add);
		RewardedAdResultSignal answer = GameWorld.Instance<RewardedAdResultSignal>();
		int stores = popups.ShownNames.Count;
		Tap(phone);
		Assert.Equal("Homeplay_Phone", asked.Single().key);
		answer.Dispatch(false, asked[0]);
		Assert.True(StateOf(phone).IsLocked);
		Tap(phone);
		answer.Dispatch(true, asked[1]);
		Assert.False(StateOf(phone).IsLocked);
		Assert.Equal(stores, popups.ShownNames.Count);

		DragOntoPet(phone);
		Host.Step();
		Assert.Equal(SceneStatus.Using, GameMainController.SceneStaus);
		NoExceptions();
	}

	// Starts the minigame of a grid item: the item dragged onto the pet, then the countdown.
	static HomeGameControl StartGame(GameItemID id)
	{
		HomeGameControl game = GridItem(id).GetComponent<HomeGameControl>();
		DragOntoPet(game);
		Host.Run(4.6f);
		Assert.True(GameUI.IsGameBegin);
		return game;
	}

	// Steps until the ball comes back toward the player within the distance range, then taps it.
	static void TapBall(PlayBallGameControl game, float near, float far)
	{
		for (int i = 0; i < 600; i++)
		{
			Transform ball = GameWorld.Get<Transform>(game, "BallTrans");
			if (GameWorld.Get<bool>(game, "IsBallMoveToPlayer") && ball.position.z > near && ball.position.z < far)
			{
				Vector2 pos = Camera.main.WorldToScreenPoint(ball.position);
				FingerGesturesHost.FingerDown(pos);
				FingerGesturesHost.FingerUp(pos);
				return;
			}
			Host.Step();
		}
		throw new Exception("no ball in reach");
	}

	// Catch the ball. The first game waits on the guide until the first tap; taps score by
	// the ball's distance, a missed ball counts Miss; 10 or more wins and adds the scene's stars.
	[Fact]
	public void CatchTheBall()
	{
		EnterHomePlay();
		var scores = new System.Collections.Generic.List<ScoreType>();
		GameWorld.Instance<ShowBallScoreSignal>().AddListener((type, pos) => scores.Add(type));
		var stars = new System.Collections.Generic.List<int>();
		GameWorld.Instance<ProcessBarAddSignal>().AddListener(stars.Add);
		Transform head = GameObject.Find("Bip001 Head").transform;
		Vector3 headAngles = head.localEulerAngles;
		PlayBallGameControl game = (PlayBallGameControl)StartGame(GameItemID.Homeplay_Juanzhi);
		Assert.Equal(SceneStatus.Using, GameMainController.SceneStaus);

		for (int i = 0; i < 300 && Time.timeScale > 0; i++)
			Host.Step();
		Assert.Equal(0, Time.timeScale);
		Host.Run(1f);
		TapBall(game, 2f, 3.5f);
		Assert.Equal(1f, Time.timeScale);
		Assert.False(Record.GetGuideEnale("Guide_Park_Ball"));
		TapBall(game, 1.5f, 2f);
		TapBall(game, 1f, 1.5f);
		Assert.Equal(new[] { ScoreType.Cool, ScoreType.Good, ScoreType.Bad }, scores);
		Assert.Equal("4", GameWorld.Get<Text>(GameUI, "mScoreNum").text);
		for (int i = 0; i < 600 && !scores.Contains(ScoreType.Miss); i++)
			Host.Step();
		Assert.Contains(ScoreType.Miss, scores);
		head.localEulerAngles = new Vector3(0, 0, -40);
		TapBall(game, 2f, 3.5f);
		TapBall(game, 2f, 3.5f);
		Assert.Equal("10", GameWorld.Get<Text>(GameUI, "mScoreNum").text);

		for (int i = 0; i < 1200 && HomeGameControl.mCurGameType != GameType.None; i++)
			Host.Step();
		Assert.True(Playing(GameData.Instance.CA_Homeplay_Item_Win));
		Assert.Equal(new[] { GameData.Instance.GetSceneStar(GameSceneID.HomePlay) }, stars);
		Assert.Equal(SceneStatus.Play, GameMainController.SceneStaus);
		Assert.Null(GameObject.Find("park_ball(Clone)"));
		Assert.InRange(Quaternion.Angle(Quaternion.Euler(headAngles), head.localRotation), 0f, 0.1f);
		NoExceptions();
	}

	static int Score()
	{
		return int.Parse(GameWorld.Get<Text>(GameUI, "mScoreNum").text);
	}

	// Catch the cookies. Holding the left or right half of the screen moves the pet; each
	// falling cookie its head touches scores 1 to 3; 15 or more wins.
	[Fact]
	public void CatchTheCookies()
	{
		EnterHomePlay();
		var stars = new System.Collections.Generic.List<int>();
		GameWorld.Instance<ProcessBarAddSignal>().AddListener(stars.Add);
		StartGame(GameItemID.Homeplay_Shouyinji);
		Transform pet = Pet.transform;
		Transform head = GameObject.FindWithTag("Head_Bone").transform;

		float x = pet.position.x;
		FingerGesturesHost.FingerDown(new Vector2(100, 300));
		Host.Run(0.5f);
		Assert.True(pet.position.x > x);
		FingerGesturesHost.FingerUp(new Vector2(100, 300));
		x = pet.position.x;
		Host.Run(0.2f);
		Assert.Equal(x, pet.position.x);

		// Steer under the lowest cookie: holding the left half moves the pet toward +x here.
		int held = 0, score = 0;
		var gains = new System.Collections.Generic.List<int>();
		while (HomeGameControl.mCurGameType != GameType.None && Time.time < 60)
		{
			Cookies next = UnityEngine.Object.FindObjectsOfType<Cookies>().Where(c => c.transform.position.y > head.position.y - 0.1f)
				.OrderBy(c => (c.transform.position.y - head.position.y) / c.mDownSpeed).FirstOrDefault();
			float dx = next == null ? 0 : next.transform.position.x - head.GetComponent<Collider>().bounds.center.x;
			int want = Math.Abs(dx) < 0.05f ? 0 : dx > 0 ? 1 : -1;
			if (want != held)
			{
				if (held != 0)
					FingerGesturesHost.FingerUp(Vector2.zero);
				if (want != 0)
					FingerGesturesHost.FingerDown(new Vector2(want > 0 ? 100 : 900, 300));
				held = want;
			}
			Host.Step();
			if (Score() != score)
			{
				gains.Add(Score() - score);
				score = Score();
			}
		}
		Assert.All(gains, g => Assert.InRange(g, 1, 3));
		Assert.InRange(score, 15, 100);
		Assert.True(Playing(GameData.Instance.CA_Homeplay_Item_Win));
		Assert.Single(stars);
		Assert.Empty(UnityEngine.Object.FindObjectsOfType<Cookies>());
		NoExceptions();
	}

	// Pop the bubbles. Bubbles rise while the wand plays; the first game waits on the guide
	// for the first tap; each tapped bubble scores 1 to 3; 60 or more wins.
	[Fact]
	public void PopTheBubbles()
	{
		EnterHomePlay();
		var stars = new System.Collections.Generic.List<int>();
		GameWorld.Instance<ProcessBarAddSignal>().AddListener(stars.Add);
		StartGame(GameItemID.Homeplay_Xiezi);
		Assert.True(GameObject.Find("park_bubble(Clone)").GetComponent<Animation>().IsPlaying("bubble_play"));

		for (int i = 0; i < 300 && Time.timeScale > 0; i++)
			Host.Step();
		Assert.Equal(0, Time.timeScale);
		Bubble first = UnityEngine.Object.FindObjectOfType<Bubble>();
		PointerHost.Down(first.gameObject, Vector2.zero);
		PointerHost.Up(first.gameObject, Vector2.zero);
		Assert.Equal(1f, Time.timeScale);
		Assert.False(Record.GetGuideEnale("Guide_Park_Bubble"));

		Bubble rising = null;
		while (rising == null)
		{
			Host.Step();
			rising = UnityEngine.Object.FindObjectsOfType<Bubble>().FirstOrDefault(b => b != first && GameWorld.Get<bool>(b, "isinit"));
		}
		float y = rising.transform.localPosition.y;
		Host.Step();
		Assert.True(rising.transform.localPosition.y > y);

		int score = Score();
		var gains = new System.Collections.Generic.List<int>();
		while (HomeGameControl.mCurGameType != GameType.None && Time.time < 80)
		{
			foreach (Bubble bubble in UnityEngine.Object.FindObjectsOfType<Bubble>().Where(b => GameWorld.Get<bool>(b, "isinit")))
			{
				PointerHost.Down(bubble.gameObject, Vector2.zero);
				PointerHost.Up(bubble.gameObject, Vector2.zero);
			}
			Host.Step();
			if (Score() != score)
			{
				gains.Add(Score() - score);
				score = Score();
			}
		}
		Assert.All(gains, g => Assert.InRange(g, 1, 3));
		Assert.InRange(score, 60, 1000);
		Assert.True(Playing(GameData.Instance.CA_Homeplay_Item_Win));
		Assert.Single(stars);
		Assert.Empty(UnityEngine.Object.FindObjectsOfType<Bubble>());
		NoExceptions();
	}

	static void Click(GameButtonID id)
	{
		PointerHost.Click(UnityEngine.Object.FindObjectsOfType<CCButton>().First(b => b.ButtonID == id).gameObject, Vector2.zero);
	}

	// A popup pauses a game and its closing resumes it after a countdown; the stop button or
	// back ends a game with no stars.
	[Fact]
	public void PauseAndStopGames()
	{
		EnterHomePlay();
		var stars = new System.Collections.Generic.List<int>();
		GameWorld.Instance<ProcessBarAddSignal>().AddListener(stars.Add);
		Record.SetGuideEnable("Guide_Park_Ball", false);
		StartGame(GameItemID.Homeplay_Juanzhi);
		Click(GameButtonID.GoStore);
		Host.Step();
		Assert.Equal(0, Time.timeScale);
		Click(GameButtonID.Popup_Close);
		Host.Run(2f);
		Assert.Equal(0, Time.timeScale);
		Host.Run(2f);
		Assert.Equal(1, Time.timeScale);

		Click(GameButtonID.Park_Stop_Game);
		Host.Run(1f);
		Assert.Equal(GameType.None, HomeGameControl.mCurGameType);
		Assert.True(Playing(GameData.Instance.CA_Homeplay_Item_Depressed));
		Assert.Null(GameObject.Find("park_ball(Clone)"));
		Assert.Equal(SceneStatus.Play, GameMainController.SceneStaus);

		Host.Run(1f);
		StartGame(GameItemID.Homeplay_Shouyinji);
		GameWorld.Instance<BackButtonService>().PressBack();
		Host.Run(1f);
		Assert.Equal(GameType.None, HomeGameControl.mCurGameType);
		Assert.Equal("HomePlay", Application.loadedLevelName);
		Assert.Empty(stars);
		NoExceptions();
	}

	static GameMoveStar[] Stars()
	{
		return UnityEngine.Object.FindObjectsOfType<GameMoveStar>();
	}

	static string Bar()
	{
		return UnityEngine.Object.FindObjectOfType<GameProcessBarManager>().label_Value.text;
	}

	// Dropped stars fly to the bar on a tap, when the next item is played, or after eight
	// seconds; a full bar plays the win, frames the photo and, the photo taken, ends at the Map.
	[Fact]
	public void CollectStarsAndFinish()
	{
		EnterHomePlay();
		HomeplayDragItem tv = GridItem(GameItemID.Homeplay_TV);
		DragOntoPet(tv);
		Host.Run(3f);
		GameMoveStar star = Stars().Single();
		PointerHost.Down(star.gameObject, Vector2.zero);
		PointerHost.Up(star.gameObject, Vector2.zero);
		Host.Run(0.7f);
		Assert.Equal("25%", Bar());
		Assert.Empty(Stars());

		DragOntoPet(tv);
		Host.Run(3f);
		Assert.Single(Stars());
		DragOntoPet(tv);
		Host.Run(0.7f);
		Assert.Equal("50%", Bar());
		Host.Run(3f);
		Assert.Single(Stars());
		Host.Run(6f);
		Assert.Equal("50%", Bar());
		Host.Run(3f);
		Assert.Equal("75%", Bar());
		DragOntoPet(tv);
		Host.Run(3f);
		PointerHost.Down(Stars().Single().gameObject, Vector2.zero);
		PointerHost.Up(Stars().Single().gameObject, Vector2.zero);
		Host.Run(0.7f);
		Assert.Equal("100%", Bar());
		Assert.True(Playing(GameData.Instance.CA_Homeplay_Win));
		Assert.Equal(SceneStatus.Complete, GameMainController.SceneStaus);
		Vector3 camera = Camera.main.transform.position;
		Host.Run(5f);
		Assert.NotEqual(camera, Camera.main.transform.position);

		Click(GameButtonID.Photo_ScreenShot);
		Assert.Contains("Panel_takephoto", ((ModalityManager)GameWorld.Instance<IModalityManager>()).ShownNames);
		GameWorld.Instance<SaveAndClosePhotoPopupSignal>().Dispatch();
		Host.Run(1f);
		Assert.Equal("HomeSelect", Application.loadedLevelName);
		NoExceptions();
	}

	// The grid pages down and up (touch held off while it slides); a tap on the pet plays
	// its reaction for the part touched.
	[Fact]
	public void PageGridAndTapPet()
	{
		EnterHomePlay();
		GameMainController main = GameMainController.Instance;
		Click(GameButtonID.Grid_Next);
		Host.Step();
		Assert.False(main.GetTouchEnable());
		Host.Run(0.5f);
		Assert.Equal(750, Grid.transform.localPosition.y, 2);
		Assert.True(main.GetTouchEnable());
		Click(GameButtonID.Grid_Prev);
		Host.Run(0.5f);
		Assert.Equal(-30, Grid.transform.localPosition.y, 2);

		FingerGesturesHost.Tap(Camera.main.WorldToScreenPoint(new Vector3(0, 0.9f, 0.3f)));
		Assert.True(Playing(GameData.Instance.CA_Hit_Head));
		Host.Run(2f);
		FingerGesturesHost.Tap(Camera.main.WorldToScreenPoint(new Vector3(0, 0.5f, 0.3f)));
		Assert.True(Playing(GameData.Instance.CA_Touch));
		NoExceptions();
	}

	static void BuildBedroom()
	{
		GameObject canvas;
		GameObject manager = SceneBase(out canvas);
		ItemPanel = Rect(canvas, "ItemPanel");
		Grid = Rect(ItemPanel, "Grid");
		foreach (GameItemID id in new[] { GameItemID.Bedroom_blanket_001, GameItemID.Bedroom_nipple, GameItemID.Bedroom_toys_001, GameItemID.Bedroom_radio_001, GameItemID.Bedroom_alarm_clock })
		{
			GameObject go = Rect(Grid, id.ToString());
			go.AddComponent<Image>();
			BedroomDragItem item = go.AddComponent<BedroomDragItem>();
			GameWorld.Set(item, "m_ItemID", id);
			item.mItemPanel = ItemPanel;
		}
		GameObject clock = GameWorld.Child(manager, "clock_Cube");
		clock.transform.position = new Vector3(1.2f, 0.5f, 0);
		clock.AddComponent<BoxCollider>().size = Vector3.one * 0.4f;
		GameObject toy = GameWorld.Child(manager, "toy_shelf");
		toy.tag = "toy";
		toy.transform.position = new Vector3(-1.2f, 0.5f, 0);
		toy.AddComponent<BoxCollider>().size = Vector3.one * 0.4f;
		manager.AddComponent<BedClickBiu>();
		BedroomSceneManager scene = manager.AddComponent<BedroomSceneManager>();
		GameWorld.Set(scene, "mMainCameraAnimGamobjectPrefabs", Resources.Load<GameObject>("camera_photo"));
		scene.NextSceneID = GameSceneID.Map;
	}

	static void EnterBedroom()
	{
		GameWorld.Start();
		Prefabs();
		Host.RegisterPrefab("bedroom@clock", () => new GameObject("bedroom@clock").AddComponent<Animation>().gameObject);
		Host.RegisterScene("Bedroom", BuildBedroom);
		GameMainController.EnterScene(GameSceneID.Bedroom);
		Host.Run(1.5f);
	}

	// The bedroom is sold; bought, a blanket, the nipple, a toy, a radio or the alarm clock
	// (dropped on the clock) played on the pet runs its animation and then adds the stars and a smile.
	[Fact]
	public void Bedtime()
	{
		EnterBedroom();
		Assert.Contains("Panel_SceneLock", ((ModalityManager)GameWorld.Instance<IModalityManager>()).ShownNames);
		BillingService.PaidForTests = true;
		GameMainController.EnterScene(GameSceneID.Bedroom);
		Host.Run(1.5f);
		GameData data = GameData.Instance;
		var stars = new System.Collections.Generic.List<int>();
		GameWorld.Instance<ProcessBarAddSignal>().AddListener(stars.Add);
		var plays = new[] {
			Tuple.Create(GameItemID.Bedroom_blanket_001, data.CA_Bedroom_Blanket_Down, 3.2f),
			Tuple.Create(GameItemID.Bedroom_nipple, data.CA_Bedroom_Nipple, 8.8f),
			Tuple.Create(GameItemID.Bedroom_toys_001, data.CA_Bedroom_Toys, 9.7f),
			Tuple.Create(GameItemID.Bedroom_radio_001, data.CA_Bedroom_Radio, 4.2f),
			Tuple.Create(GameItemID.Bedroom_alarm_clock, data.CA_Bedroom_Blanket_Down, 4.4f) };
		Vector2 clock = Camera.main.WorldToScreenPoint(GameObject.Find("clock_Cube").transform.position);
		foreach (var play in plays)
		{
			Component item = Grid.transform.Find(play.Item1.ToString()).GetComponent<BedroomDragItem>();
			DragOntoPet(item, play.Item1 == GameItemID.Bedroom_alarm_clock ? clock : PetOnScreen());
			Host.Step();
			Assert.True(Playing(play.Item2));
			Host.Run(play.Item3 - 0.3f);
			Assert.Equal(SceneStatus.Using, GameMainController.SceneStaus);
			Host.Run(0.3f);
			Assert.Equal(SceneStatus.Play, GameMainController.SceneStaus);
			Assert.True(Playing(data.CA_Bedroom_Smile));
			Host.Run(0.5f);
		}
		Assert.Equal(5, stars.Count);
		Assert.All(stars, n => Assert.Equal(data.GetSceneStar(GameSceneID.Bedroom), n));
		NoExceptions();
	}

	// Holding the pointer on a collider tagged "toy" plays its sound.
	[Fact]
	public void ToySound()
	{
		EnterBedroom();
		GameWorld.SetStatic(typeof(CCSound), "_this", null);
		var sounds = GameWorld.Instance<SoundManager>().GetPlaying(SoundLayer.Main);
		Vector2 toy = Camera.main.WorldToScreenPoint(GameObject.FindWithTag("toy").transform.position);
		Host.SetMouse(toy, false);
		Host.Step();
		Assert.DoesNotContain("7.02", sounds);
		Host.SetMouse(PetOnScreen(), true);
		Host.Step();
		Assert.DoesNotContain("7.02", sounds);
		Host.SetMouse(toy, true);
		Host.Step();
		Assert.Contains("7.02", sounds);
		NoExceptions();
	}
}
