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
		head.transform.localPosition = new Vector3(0, 0.1f, 0);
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
		Host.RegisterPrefab("ItemButtonState", () =>
		{
			GameObject go = new GameObject("ItemButtonState");
			ButtonStateControl state = go.AddComponent<ButtonStateControl>();
			GameWorld.Set(state, "m_FreeObj", GameWorld.Child(go, "Free"));
			GameWorld.Set(state, "m_LockObj", GameWorld.Child(go, "Lock"));
			return go;
		});
		Host.RegisterPrefab("camera@park_flyingdisk01b", () =>
		{
			GameObject go = new GameObject("camera");
			go.AddComponent<Animation>();
			CameraFollowControl follow = go.AddComponent<CameraFollowControl>();
			// The rig's camera point looks at the pet from the scene camera's place.
			GameObject move = GameWorld.Child(go, "Move");
			move.transform.localPosition = new Vector3(0, 0.5f, 3);
			GameWorld.Set(follow, "m_MoveTrans", move.transform);
			GameObject look = GameWorld.Child(go, "Look");
			look.transform.localPosition = new Vector3(0, 0.5f, 0);
			GameWorld.Set(follow, "m_LookTrans", look.transform);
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
		ui.transform.position = new Vector3(0, 100, -10);
		canvas = GameObject.FindWithTag("Canvas_UI");
		canvas.transform.SetParent(ui.transform, false);
		canvas.transform.localPosition = new Vector3(0, 0, 10);
		// A screen-space camera canvas: one unit of the canvas is one pixel of the screen.
		canvas.transform.localScale = Vector3.one * (20 * Mathf.Tan(ui.GetComponent<Camera>().fieldOfView * Mathf.Deg2Rad / 2) / Screen.height);
		GameObject bar = GameWorld.Child(ui, "ProcessBar");
		bar.AddComponent<GameProcessBarManager>();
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

	static void BuildHomePlay()
	{
		GameObject canvas;
		GameObject manager = SceneBase(out canvas);
		ItemPanel = Rect(canvas, "ItemPanel");
		Grid = Rect(ItemPanel, "Grid");
		Item(Grid, GameItemID.Homeplay_Xiezi, ItemPanel);
		Item(Grid, GameItemID.Homeplay_Phone, ItemPanel);
		Item(Grid, GameItemID.Homeplay_TV, ItemPanel);
		foreach (GameButtonID id in new[] { GameButtonID.Grid_Next, GameButtonID.Grid_Prev, GameButtonID.Park_Stop_Game, GameButtonID.Scene_Back })
			GameWorld.Button(manager, id);
		// Where the camera returns after the flying disk: its place in the scene.
		GameObject cameraPos = GameWorld.Child(manager, "GameObjectPos");
		cameraPos.transform.position = Camera.main.transform.position;
		cameraPos.transform.rotation = Camera.main.transform.rotation;
		HomePlaySceneManager scene = manager.AddComponent<HomePlaySceneManager>();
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

	// The player drags a grid item onto the pet and lifts the finger.
	static void DragOntoPet(Component item)
	{
		GameObject go = item.gameObject;
		Vector2 start = new Vector2(100, 100);
		PointerHost.Down(go, start);
		PointerHost.BeginDrag(go, start);
		Host.Step();
		PointerHost.Drag(go, PetOnScreen(), PetOnScreen() - start);
		PointerHost.EndDrag(go, PetOnScreen());
		PointerHost.Up(go, PetOnScreen());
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
		foreach (string l in Host.Log.Where(l => l.StartsWith("Exception:") || l.StartsWith("Error:"))) Console.WriteLine(l);
		Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception:"));
	}

	// Job 1: locked (no Park, the daily present hours away, no temporary release) the room waits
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

	// Job 2: an item dragged onto the pet plays its prop and animation, then the scene's stars and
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
			}
			Host.Run(3f);
		}
		Assert.Equal("disk01", tv[0]);
		Assert.Contains("disk", tv);
		Assert.Equal(6, stars.Count);
		NoExceptions();
	}
}
