/*
 * Runs the race scene end to end inside a hosted game, driving it only through frames, swipes,
 * clicks and key presses. EnterRace registers prefab factories for the rivals, the shadow and the
 * pets, plus BuildRace as the builder for "Race". It then sets the race guide flag and enters the
 * scene from the game controller. BuildRace creates the scene objects and writes the private
 * fields of the track control, the UI control and the race manager by name. The tests read the
 * manager's private fields through Field and State to check lanes, bones, rank, pause, the guide
 * and replay.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TabTale;
using TabTale.Zenmenia;
using Xunit;

public class RaceTests
{
	/// <summary>
	/// Goes back to the game controller on every read, so after a scene reload or restart it
	/// returns the record that is current then.
	/// </summary>
	static GameRecordStateModel Record { get { return GameMainController.Record; } }

	/// <summary>
	/// The finish line's z. The rivals are expected past z 600, well short of this, by the time the
	/// race ends.
	/// </summary>
	const float TrackLength = 1500f;

	// The Race scene as the Unity scene holds it: the track from race_waystar_1 to race_wayfinal_1 (the
	// finish line), the barrier model placed along it, the race UI on Canvas_UI and the scene camera rig.
	static void BuildRace()
	{
		GameObject manager = GameWorld.Scene();
		GameObject canvas = GameObject.FindWithTag("Canvas_UI");
		// With worldPositionStays false the canvas keeps its local transform values, so the
		// manager's position does not shift it.
		canvas.transform.SetParent(manager.transform, false);
		GameObject scene = GameObject.FindWithTag("Scene_3D");
		GameWorld.Child(scene, "race_sky_1");
		GameObject rig = GameWorld.Child(scene, "game@camera");
		rig.AddComponent<Animation>();
		GameWorld.Child(rig, "Dummy001");
		GameWorld.Child(rig, "Dummy002").transform.localPosition = new Vector3(0, 0, 1);
		GameWorld.Child(scene, "race_waystar_1");
		GameObject final = GameWorld.Child(scene, "race_wayfinal_1");
		// The finish is a 40 by 20 by 2 trigger box at z 1500, carrying the Finish obstacle id.
		final.transform.position = new Vector3(0, 0, TrackLength);
		Obstacle(final, GameObstacleId.Finish).size = new Vector3(40, 20, 2);

		GameObject trackObj = GameWorld.Child(scene, "Track");
		trackObj.tag = "Track";
		// Unity holds back Awake on an inactive object until it is activated, so the track control
		// starts only after the SetActive(true) below, with TrackOne, TrackTwo and both barrier
		// fields already set.
		trackObj.SetActive(false);
		RaceSceneTrackControl track = trackObj.AddComponent<RaceSceneTrackControl>();
		GameWorld.Set(track, "TrackOne", GameWorld.Child(scene, "TrackOne"));
		GameWorld.Set(track, "TrackTwo", GameWorld.Child(scene, "TrackTwo"));
		// The track has a single barrier model to place along it: the bone and garbage layout from
		// Barrier().
		GameWorld.Set(track, "barrieModels", new List<TrackBarrierCollierControl> { Barrier() });
		GameWorld.Set(track, "guideGameobjectPrefabs", GuideBarrier());
		trackObj.SetActive(true);

		RaceSceneUIControl ui = canvas.AddComponent<RaceSceneUIControl>();
		// Each name must match a private field of RaceSceneUIControl, since GameWorld.Set writes
		// fields by name. The object gets the child of the same name.
		foreach (string f in new[] { "mPausePanel", "mPauseUI", "mGetAwardPanel", "mGetAwardUI", "mProgress", "mProgress_me",
			"mProgress_player1", "mProgress_player2", "GiftObj" })
			GameWorld.Set(ui, f, GameWorld.Child(canvas, f));
		foreach (string f in new[] { "mGetcoinNumber", "mRaceTotalTime", "mTitleText", "mGetAwardPanelGetCoinNumber", "GiftCountText" })
		{
			Text text = GameWorld.Child(canvas, f).AddComponent<Text>();
			// Each of these labels starts out holding "0".
			text.text = "0";
			GameWorld.Set(ui, f, text);
		}
		GameObject title = GameWorld.Child(canvas, "mTitle");
		title.AddComponent<Image>();
		GameWorld.Set(ui, "mTitle", title);
		GameWorld.Set(ui, "mReadyImage", GameWorld.Child(canvas, "Ready").AddComponent<RawImage>());
		// Four 2x2 textures fill mReadyTextureList.
		GameWorld.Set(ui, "mReadyTextureList", new[] { new Texture2D(2, 2), new Texture2D(2, 2), new Texture2D(2, 2), new Texture2D(2, 2) });
		GameObject award = GameWorld.Get<GameObject>(ui, "mGetAwardUI");
		CCButton replay = GameWorld.Button(award, GameButtonID.Race_Replay);
		GameWorld.Set(ui, "mRePlayBtn", replay.gameObject.AddComponent<Image>());
		GameWorld.Set(ui, "mAwardSureBtn", GameWorld.Button(award, GameButtonID.Race_CloseGift).gameObject.AddComponent<Image>());
		GameWorld.Set(ui, "mRankNum", GameWorld.Child(canvas, "RankNum").AddComponent<Image>());
		GameObject guide = GameWorld.Child(canvas, "guide");
		// The children are created in the order left, right, up, title. FirstRaceGuide reads them
		// by index with GetChild(i), so this order has to match its flags array.
		foreach (string g in new[] { "guide_left", "guide_right", "guide_up", "guide_title" })
			GameWorld.Child(guide, g);
		GameWorld.Set(ui, "mGuidePanel", guide.transform);
		GameWorld.Set(ui, "GiftPar", GameWorld.Child(canvas, "GiftPar").AddComponent<ParticleSystem>());
		GameWorld.Child(canvas, "effect");
		GameWorld.Child(canvas, "bottom_effectpanel");
		GameObject left = GameWorld.Child(canvas, "left_panel");
		GameWorld.Button(left, GameButtonID.Race_Pause).name = "pause";
		GameWorld.Button(left, GameButtonID.Scene_Back).name = "back";
		GameWorld.Button(GameWorld.Child(canvas, "photo_panel"), GameButtonID.Photo_ScreenShot);
		GameObject pause = GameWorld.Get<GameObject>(ui, "mPauseUI");
		GameWorld.Button(pause, GameButtonID.Race_Rause_Back);
		GameWorld.Button(pause, GameButtonID.Race_Pause_ReturnHome);

		// As with the track, the manager is inactive while RaceSceneManager's shadow material and
		// NextSceneID are set. Its startup code therefore sees them.
		manager.SetActive(false);
		RaceSceneManager race = manager.AddComponent<RaceSceneManager>();
		GameWorld.Set(race, "mRaceShadow", new Material(Shader.Find("Standard")));
		// PauseResumeAndQuit expects the Map scene after Return Home, which is the scene named
		// here.
		race.NextSceneID = GameSceneID.Map;
		manager.SetActive(true);
	}

	/// <summary>
	/// Marks an object as a race obstacle of the given id and gives it a trigger BoxCollider. The
	/// collider is returned so that the caller can size it.
	/// </summary>
	static BoxCollider Obstacle(GameObject go, GameObstacleId id)
	{
		go.AddComponent<GameRaceObstacle>().mObstacleId = id;
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.isTrigger = true;
		return box;
	}

	/// <summary>
	/// Makes a child named after the id at local (x, 1, z) with a 2-unit trigger. Every piece
	/// except a Bone also gets an Animation.
	/// </summary>
	static GameObject Piece(GameObject parent, GameObstacleId id, float x, float z)
	{
		GameObject go = GameWorld.Child(parent, id.ToString());
		go.transform.localPosition = new Vector3(x, 1, z);
		Obstacle(go, id).size = new Vector3(2, 2, 2);
		if (id != GameObstacleId.Bone)
			go.AddComponent<Animation>();
		return go;
	}

	// A barrier model the track references (a prefab asset, outside the scene).
	static TrackBarrierCollierControl Model(string name, System.Action<GameObject> fill)
	{
		// The factory builds a new object of that name and lets fill add its children.
		// TrackBarrierCollierControl is then added to whatever Resources.Load returns for the
		// name.
		Host.RegisterPrefab(name, () => { GameObject model = new GameObject(name); fill(model); return model; });
		return ((GameObject)Resources.Load(name)).AddComponent<TrackBarrierCollierControl>();
	}

	// 10 bones down the middle lane, garbage on the right lane.
	static TrackBarrierCollierControl Barrier()
	{
		TrackBarrierCollierControl barrier = Model("barrier", m =>
		{
			// Bones sit at x 0 and z 0, 10 … 90, and the garbage sits at x 9, z 0. RunTheRace
			// expects all 10 bones by z 300 and a Fall once the pet moves to the right lane.
			for (int i = 0; i < 10; i++)
				Piece(m, GameObstacleId.Bone, 0, i * 10);
			Piece(m, GameObstacleId.Garbage, 9, 0);
		});
		barrier.modeltype = ModelType.MutileLine;
		return barrier;
	}

	// The guide's barrier: one obstacle a move.
	static TrackBarrierCollierControl GuideBarrier()
	{
		return Model("guide", m =>
		{
			// The pieces are 60 apart in z, in the order left, right (at x −9), up, finish. The
			// guide stops for them in that same order.
			Piece(m, GameObstacleId.Guide_left, 0, 0);
			Piece(m, GameObstacleId.Guide_right, -9, 60);
			Piece(m, GameObstacleId.Guide_up, 0, 120);
			Piece(m, GameObstacleId.Guide_finish, 0, 180);
		});
	}

	// A pet's body with its fur, whose material the race curves with the track.
	static GameObject FurryPet(string name)
	{
		GameObject body = new GameObject(name);
		body.AddComponent<CCCharacterBody>();
		// The fur child carries a SkinnedMeshRenderer with its own material on the named fur
		// shader.
		GameWorld.Child(body, "fur").AddComponent<SkinnedMeshRenderer>().material = new Material(Shader.Find("FurFX/Mobile/FurFX Advanced 20 Layer_offfset"));
		return body;
	}

	// A rival's model, a body 3 units across at the scale the race gives it.
	static GameObject Rival(string name)
	{
		GameObject go = new GameObject(name, typeof(Animation), typeof(CCCharacterAnimation));
		go.AddComponent<BoxCollider>().size = Vector3.one * 0.03f;
		return go;
	}

	/// <summary>
	/// Looked up from the canvas on each read, so it follows whichever race scene is loaded.
	/// </summary>
	static RaceSceneUIControl UI { get { return GameMainController.Canvas_UI.GetComponent<RaceSceneUIControl>(); } }

	static Transform Pet { get { return GameWorld.Instance<CCCharacterManager>().MainCharacter.transform; } }

	// Enters the race from the Map; the countdown starts once the scene is in play.
	static void EnterRace(bool guide)
	{
		GameWorld.Start();
		// A C# foreach variable is fresh on each pass, so each factory captures its own name. The
		// "tallenor" factory builds a "tallenor" rival, not the last name in the array.
		foreach (string rival in new[] { "tallenor", "molly" })
			Host.RegisterPrefab(rival, () => Rival(rival));
		Host.RegisterPrefab(GameShadow.PrefabName, () => new GameObject(GameShadow.PrefabName, typeof(MeshRenderer), typeof(GameShadow)));
		foreach (string pet in new[] { "pet_001", "pet_002", "pet_003", "pet_004" })
			Host.RegisterPrefab(pet, () => FurryPet(pet));
		Host.RegisterScene("Race", BuildRace);
		Record.SetGuideEnable("Guide_Race", guide);
		GameMainController.EnterScene(GameSceneID.Race);
		// One step loads the scene. Only then does the main character exist, so Pet can be tagged
		// "Player".
		Host.Step();
		Pet.tag = "Player";
		// One second here plus the 4.5 seconds each test runs next is what the tests wait before
		// they expect progress "Race".
		Host.Run(1f);
	}

	static void Swipe(Vector2 from, Vector2 delta)
	{
		// A full drag in three phases. Only the Updated phase carries the delta. For example,
		// (500, 300) with (200, 0) is a rightward swipe that ends at (700, 300).
		FingerGesturesHost.Drag(ContinuousGesturePhase.Started, from, Vector2.zero);
		FingerGesturesHost.Drag(ContinuousGesturePhase.Updated, from + delta, delta);
		FingerGesturesHost.Drag(ContinuousGesturePhase.Ended, from + delta, Vector2.zero);
	}

	static RaceSceneManager Race { get { return Object.FindObjectOfType<RaceSceneManager>(); } }

	/// <summary>
	/// Reads a private field of the current race manager by name.
	/// </summary>
	static T Field<T>(string name) { return GameWorld.Get<T>(Race, name); }

	/// <summary>
	/// ToString turns enum fields into their names, so the tests compare against strings such as
	/// "RightTrack" or "Fall".
	/// </summary>
	static string State(string name) { return GameWorld.Get<object>(Race, name).ToString(); }

	// Steps frames until the condition holds (at most the given seconds); true if it came.
	static bool RunUntil(System.Func<bool> done, float seconds)
	{
		// The loop steps in 1/30-second frames, so 10 seconds allows up to 300 steps. The final
		// check after the loop still counts a condition that became true on the last step.
		for (float t = 0; t < seconds; t += 1 / 30f)
		{
			if (done())
				return true;
			Host.Step();
		}
		return done();
	}

	[Fact]
	public void RunTheRace()
	{
		EnterRace(guide: false);
		Host.Run(4.5f);
		Assert.Equal("Race", State("mCurRaceProgress"));
		// The two registered rivals should be in play, found by their AIPlayer tag.
		GameObject[] rivals = GameObject.FindGameObjectsWithTag("AIPlayer");
		Assert.Equal(2, rivals.Length);

		// By z 300 the pet has passed the 10 bones of the first barrier, which sit in its starting
		// lane.
		Assert.True(RunUntil(() => Pet.position.z > 300, 10));
		Assert.Equal(10, Field<int>("BoneNum"));
		// A right swipe moves to the right lane, where the garbage at x 9 makes the pet fall. Its
		// x must then lie between 8 and 9.5.
		Swipe(new Vector2(500, 300), new Vector2(200, 0));
		Assert.Equal("RightTrack", State("mCurTrackType"));
		Assert.True(RunUntil(() => State("mCurBooAnimType") == "Fall", 2));
		Assert.InRange(Pet.position.x, 8f, 9.5f);
		Assert.True(RunUntil(() => State("mCurBooAnimType") == "Run", 3));
		// Left swipe back to the centre, then an up swipe. After 0.2 seconds the pet's local y
		// must be above 3 while it stays in the centre lane.
		Swipe(new Vector2(500, 300), new Vector2(-200, 0));
		Swipe(new Vector2(500, 300), new Vector2(0, 200));
		Host.Run(0.2f);
		Assert.True(Pet.localPosition.y > 3);
		Assert.Equal("CenterTrack", State("mCurTrackType"));

		// At the end every rival must be past z 600. Six more seconds later, the award panel,
		// first rank, 60 to 79 bones and one gift are expected.
		Assert.True(RunUntil(() => State("mCurRaceProgress") == "End", 30));
		Assert.All(rivals, r => Assert.True(r.transform.position.z > 600));
		Host.Run(6f);
		int bones = Field<int>("BoneNum");
		Assert.Equal(1, Field<int>("mLastRankNum"));
		Assert.InRange(bones, 60, 79);
		Assert.Equal(1, Record.GetInt("Gift_Count"));
		Assert.True(GameWorld.Get<GameObject>(UI, "mGetAwardPanel").activeSelf);
		// Any line in the host log starting with "Exception:" fails the test.
		Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception:"));
	}

	static void Click(GameButtonID id)
	{
		// Takes the first CCButton with that id. First throws if no such button exists, which
		// fails the calling test.
		CCButton button = Object.FindObjectsOfType<CCButton>().First(b => b.ButtonID == id);
		UnityEngine.EventSystems.PointerHost.Click(button.gameObject, Vector2.zero);
	}

	[Fact]
	public void PauseResumeAndQuit()
	{
		EnterRace(guide: false);
		Host.Run(4.5f);
		GameObject panel = GameWorld.Get<GameObject>(UI, "mPausePanel");
		Click(GameButtonID.Race_Pause);
		// Pausing stops time (timeScale 0) and shows the pause panel. The pet's z must not change
		// over the next second.
		Assert.Equal(0f, Time.timeScale);
		Assert.True(panel.activeSelf);
		float z = Pet.position.z;
		Host.Run(1f);
		Assert.Equal(z, Pet.position.z);

		// After Back the panel closes, but time is still stopped one second later. Only four
		// seconds after that is timeScale 1 again and the pet moving.
		Click(GameButtonID.Race_Rause_Back);
		Host.Run(1f);
		Assert.False(panel.activeSelf);
		Assert.Equal(0f, Time.timeScale);
		Host.Run(4f);
		Assert.Equal(1f, Time.timeScale);
		Assert.True(Pet.position.z > z);

		// The device back button opens the same pause panel and stops time, while the scene stays
		// Race.
		GameWorld.Instance<BackButtonService>().PressBack();
		Assert.Equal(0f, Time.timeScale);
		Assert.True(panel.activeSelf);
		Assert.Equal(GameSceneID.Race, GameData.Instance.CurSceneID);

		// Return Home loads the Map, removes the race manager and puts timeScale back to 1.
		Click(GameButtonID.Race_Pause_ReturnHome);
		Host.Run(2f);
		Assert.Equal(GameSceneID.Map, GameData.Instance.CurSceneID);
		Assert.Null(Race);
		Assert.Equal(1f, Time.timeScale);
		Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception:"));
	}

	[Fact]
	public void FirstRaceGuide()
	{
		EnterRace(guide: true);
		Host.Run(4.5f);
		Transform guide = GameWorld.Get<Transform>(UI, "mGuidePanel");
		string[] flags = { "isGuideLeft", "isGuideRight", "isGuideUp" };
		Vector2[] moves = { new Vector2(-200, 0), new Vector2(200, 0), new Vector2(0, 200) };
		for (int i = 0; i < 3; i++)
		{
			// RunUntil calls the lambda within this iteration, so it reads the current i even
			// though the for variable is shared by all iterations.
			Assert.True(RunUntil(() => Field<bool>(flags[i]), 5));
			Assert.True(guide.GetChild(i).gameObject.activeSelf);
			float z = Pet.position.z;
			Host.Run(1f);
			// Precision 1 compares z rounded to one decimal place: while a guide step waits, the
			// pet must not move.
			Assert.Equal(z, Pet.position.z, 1);
			Swipe(new Vector2(500, 300), moves[i]);
			// The matching swipe clears that step's flag. Left then right leaves the pet in the
			// centre lane, which is checked after the loop.
			Assert.False(Field<bool>(flags[i]));
		}
		Assert.Equal("CenterTrack", State("mCurTrackType"));
		Assert.True(RunUntil(() => Field<bool>("isGuideTitle"), 5));
		Assert.True(Record.GetGuideEnale("Guide_Race"));
		// The guide stays enabled in the record until this tap after the title step. After the tap
		// the panel is hidden, the flag is cleared, and the pet covers more than 10 units in a
		// second.
		FingerGesturesHost.FingerDown(new Vector2(500, 300));
		Host.Run(0.5f);
		Assert.False(guide.gameObject.activeSelf);
		Assert.False(Record.GetGuideEnale("Guide_Race"));
		float at = Pet.position.z;
		Host.Run(1f);
		Assert.True(Pet.position.z > at + 10);
		Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception:"));
	}

	// Ends the race at once (the race's F key) and waits for the award panel's buttons.
	static void Finish()
	{
		// 4.5 seconds to reach the Race state, F to end it, and 8 seconds for the award panel.
		Host.Run(4.5f);
		Host.PressKey(KeyCode.F);
		Host.Run(8f);
	}

	[Fact]
	public void RaceAgain()
	{
		EnterRace(guide: false);
		// With a video ready, Replay sends a rewarded-ad request. The listener counts those
		// requests.
		RewardedAds.VideoReadyForTests = true;
		int requests = 0;
		GameWorld.Instance<RequestRewardedAdsSignal>().AddListener(d => requests++);
		Finish();
		RaceSceneManager first = Race;
		Click(GameButtonID.Race_Replay);
		Assert.Equal(1, requests);
		// A failed ad result keeps the same race manager. A successful one reloads the race, with
		// Race recorded as the last scene.
		GameWorld.Instance<RewardedAdResultSignal>().Dispatch(false, new GameElementData(GameElementType.State, "restart"));
		Host.Run(1f);
		Assert.Same(first, Race);
		Click(GameButtonID.Race_Replay);
		GameWorld.Instance<RewardedAdResultSignal>().Dispatch(true, new GameElementData(GameElementType.State, "restart"));
		Host.Run(2f);
		Assert.NotSame(first, Race);
		Assert.Equal(GameSceneID.Race, GameData.Instance.lastSceneId);

		// With no video ready but payment made, Replay reloads the race with no new request, so
		// the count stays at the 2 from the two earlier clicks.
		RewardedAds.VideoReadyForTests = false;
		BillingService.PaidForTests = true;
		Finish();
		RaceSceneManager second = Race;
		Click(GameButtonID.Race_Replay);
		Host.Run(2f);
		Assert.NotSame(second, Race);
		Assert.Equal(2, requests);
		Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception:"));
	}

	[Fact]
	public void PhotoAfterTheRace()
	{
		EnterRace(guide: false);
		Finish();
		// Closing the gift completes the scene and hides the award panel. Screenshot then shows
		// Panel_takephoto, and saving it shows GotoSceneTipPopup.
		Click(GameButtonID.Race_CloseGift);
		Host.Run(2f);
		Assert.Equal(SceneStatus.Complete, GameMainController.SceneStaus);
		Assert.False(GameWorld.Get<GameObject>(UI, "mGetAwardPanel").activeInHierarchy);
		ModalityManager popups = (ModalityManager)GameWorld.Instance<IModalityManager>();
		Click(GameButtonID.Photo_ScreenShot);
		Assert.Equal("Panel_takephoto", popups.ShownNames.Last());
		GameWorld.Instance<SaveAndClosePhotoPopupSignal>().Dispatch();
		Assert.Equal("GotoSceneTipPopup", popups.ShownNames.Last());
		Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception:"));
	}
}
