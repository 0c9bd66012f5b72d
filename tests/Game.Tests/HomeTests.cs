/*
 * Drives the Home scene as a player would and checks what it restores, shows and saves. StartHome
 * starts a fresh world, registers each prefab the scene loads by name, and seeds the saved room,
 * owned buttons and pets into the record. Only then does it enter Home, whose objects BuildHome
 * creates, because the scene reads those records as it loads. Tests act through simulated finger
 * gestures and pointer events and advance time with Host.Run and Host.Step. They then check placed
 * pieces under GameObjectRoot, bar buttons, record strings, the camera and pet, and that the host
 * log holds no exception.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TabTale;
using TabTale.Zenmenia;
using UnityEngine.EventSystems;
using Xunit;

public class HomeTests
{
	static GameRecordStateModel Record { get { return GameMainController.Record; } }

	// The Home scene as the Unity scene holds it, and the prefabs it loads by Resources name.
	static void BuildHome()
	{
		GameObject manager = GameWorld.Scene();
		GameObject world = new GameObject("Scene");
		GameObject.FindWithTag("UICamera").transform.SetParent(world.transform, false);
		Camera.main.transform.SetParent(world.transform, false);
		// Placed 7.48 units along z and turned 180° about y, so it looks back into the room along
		// −z; screen left is then world +x, which the pan and drag tests rely on.
		Camera.main.transform.localPosition = new Vector3(0, 1.04f, 7.48f);
		Camera.main.transform.localEulerAngles = new Vector3(0, 180, 0);
		GameWorld.Child(world, "GameObjectRoot");
		GameObject canvas = GameMainController.Canvas_UI;
		canvas.transform.position = new Vector3(0, 0, 10);

		HomeControlBg bg = GameWorld.Child(manager, "HomeControlBg").AddComponent<HomeControlBg>();
		// A 30×30 slab whose top face is at y 0 (centre −0.5, height 1): the floor that dragged
		// pieces and the pet land on.
		BoxCollider floor = GameWorld.Child(bg.gameObject, "Floor").AddComponent<BoxCollider>();
		floor.center = new Vector3(0, -0.5f, 0);
		floor.size = new Vector3(30, 1, 30);
		bg.BgCollider = floor;
		// A thin plane 30 units wide at z 1, reaching from y −1 to 5; a dragged pet moves on it,
		// which is how it can be lifted above the floor.
		BoxCollider pet = GameWorld.Child(bg.gameObject, "CharacterPlane").AddComponent<BoxCollider>();
		pet.center = new Vector3(0, 2, 1);
		pet.size = new Vector3(30, 6, 0.01f);
		bg.CharacterCollider = pet;
		GameWorld.Child(manager, "HomeControlCamera").AddComponent<HomeControlCamera>();
		GameWorld.Child(manager, "HomeControlCharacter").AddComponent<HomeControlCharacter>();
		GameWorld.Child(manager, "HomeControlGuide").AddComponent<HomeControlGuide>();
		GameObject anim = GameWorld.Child(manager, "HomeDragAnimation");
		anim.AddComponent<Animation>();
		anim.AddComponent<HomeDragAnimation>();

		// Screen-space anchors turned into canvas world points. BarEnablePosY at y 150 is the bar
		// line, so a drop at y 60 is below it and a drag up to BarDragPos at y 300 is above it.
		UI(canvas, "Panel_BottomLeft", new Vector2(0, 0));
		UI(canvas, "Panel_BottomRight", new Vector2(1024, 0));
		UI(canvas, "BarEnablePosY", new Vector2(512, 150));
		UI(canvas, "Panel_Top", new Vector2(512, 700));
		UI(canvas, "BarDragPos", new Vector2(512, 300));
		UI(canvas, "gift_endPos", new Vector2(100, 60));
		UI(canvas, "button_scene_back", new Vector2(60, 700));
		UI(canvas, "Canvas_Gift", new Vector2(512, 384)).tag = "Canvas_Gift";
		// The bar scrolls a Grid child whose GridLayoutGroup holds the buttons that InBar reads.
		GameObject bar = new GameObject("HomeControlBar", typeof(RectTransform));
		bar.transform.SetParent(manager.transform, false);
		GameObject grid = new GameObject("Grid", typeof(RectTransform));
		grid.transform.SetParent(bar.transform, false);
		grid.AddComponent<GridLayoutGroup>();
		bar.AddComponent<CCScrollControl>();
		HomeControlBar barControl = bar.AddComponent<HomeControlBar>();
		GameWorld.Set(barControl, "m_bg", GameWorld.Child(manager, "BarBg"));

		GameWorld.Child(manager, "ProcessBar").AddComponent<GameProcessBarManager>();
		GameObject play = GameWorld.Child(manager, "HomeControlPlay");
		GameObject hand = GameWorld.Child(play, "HandRoot");
		hand.AddComponent<Image>();
		HomePromptDragButton drag = hand.AddComponent<HomePromptDragButton>();
		// One child for each wish item the prompt's drag hand can show.
		foreach (string f in new[] { "m_HomePlay_Shoes", "m_HomePlay_paper", "m_Feed_Xiangchang", "m_Feed_Bingjingling", "m_Homeplay_Dance" })
			GameWorld.Set(drag, f, GameWorld.Child(hand, f));
		GameWorld.Button(play, GameButtonID.Popup_Close);
		GameWorld.Set(play.AddComponent<HomeControlPlay>(), "m_HandRoot", hand);
		// The test controls; the first of them stays hidden unless GameData.TestMode is on.
		GameWorld.Button(manager, GameButtonID.Scene_Test);
		GameWorld.Button(manager, GameButtonID.Scene_Check);
		// Added last: the manager object is already active, so HomeSceneManager wakes at once and
		// must find every part above in place.
		manager.AddComponent<HomeSceneManager>();
	}

	static GameObject UI(GameObject parent, string name, Vector2 screen)
	{
		GameObject go = new GameObject(name, typeof(RectTransform));
		go.transform.SetParent(parent.transform, false);
		go.transform.position = CCTool.GetScreenToUIWorldPos(screen);
		return go;
	}

	static GameObject Prompt()
	{
		GameObject root = new GameObject("Home_prompt");
		HomePrompt prompt = root.AddComponent<HomePrompt>();
		// The prompt's one button, with id None; tests click it to take the pet's wish or gift.
		GameWorld.Button(root, GameButtonID.None);
		GameWorld.Set(prompt, "m_PromptBubble", GameWorld.Child(root, "Bubble"));
		// The four things a prompt can show start hidden; TapPromptUntil re-shows the prompt until
		// the wanted one is active.
		foreach (string f in new[] { "m_Feed", "m_HomePlay", "m_Singroom", "m_GiftIcon" })
		{
			GameWorld.Set(prompt, f, GameWorld.Child(root, f));
			GameWorld.Get<GameObject>(prompt, f).SetActive(false);
		}
		// The rewarded-video mark on the prompt, with its free and locked variants.
		HomeRvControl rv = GameWorld.Child(root, "RV").AddComponent<HomeRvControl>();
		GameWorld.Set(rv, "m_FreeObj", GameWorld.Child(rv.gameObject, "Free"));
		GameWorld.Set(rv, "m_LockObj", GameWorld.Child(rv.gameObject, "Lock"));
		GameWorld.Set(prompt, "m_RVControl", rv);
		return root;
	}

	static GameObject MenuButton()
	{
		GameObject go = new GameObject("Home_Button_Item", typeof(RectTransform));
		HomeButtonMenu button = go.AddComponent<HomeButtonMenu>();
		button.Sprite = GameWorld.Child(go, "Sprite").AddComponent<Image>();
		button.m_CountText = GameWorld.Child(go, "Count").AddComponent<Text>();
		return go;
	}

	// A piece of furniture: its mesh (a unit box at its feet) and drag type.
	static GameObject Piece(string name, HomeDragBase.DragType type)
	{
		return Piece<HomeDragItem>(name, type);
	}

	static GameObject Piece<T>(string name, HomeDragBase.DragType type) where T : HomeDragBase
	{
		GameObject go = new GameObject(name);
		MeshRenderer mesh = go.AddComponent<MeshRenderer>();
		// Bounds centred half a unit up make a unit box standing on the object's origin, so
		// position + up*0.5 is the middle of the piece, where tests tap and grab.
		mesh.localBounds = new Bounds(new Vector3(0, 0.5f, 0), Vector3.one);
		mesh.sharedMaterials = new[] { new Material(Shader.Find("Standard")) };
		// Floor for pieces that stand on the floor, Props for the vase that tests set on a chair
		// or on the fireplace.
		go.AddComponent<T>().itemDragType = type;
		return go;
	}

	static GameObject Lamp()
	{
		GameObject go = Piece("home_01_lamp_01", HomeDragBase.DragType.Floor);
		HomeLight light = go.AddComponent<HomeLight>();
		light.LightObj = GameWorld.Child(go, "Light");
		// The lamp starts off; a tap turns LightObj on.
		light.LightObj.SetActive(false);
		return go;
	}

	// The pet as its prefab holds it: body collider, bones and the touch parts.
	static GameObject Pet()
	{
		GameObject player = new GameObject("player");
		player.AddComponent<CapsuleCollider>();
		player.AddComponent<Animation>();
		GameObject bone = GameWorld.Child(player, "Bone_Main");
		GameObject touch = GameWorld.Child(player, "Touch");
		// Neck at 0.8 and spine at 0.3 above the touch part, so a tap 0.9 up is above the neck and
		// plays the head reaction.
		GameWorld.Child(touch, "Bip001 Neck1").transform.localPosition = new Vector3(0, 0.8f, 0);
		GameWorld.Child(touch, "Bip001 Spine").transform.localPosition = new Vector3(0, 0.3f, 0);
		touch.AddComponent<CCCharacterTouch>();
		CCCharacterBoneControl bones = player.AddComponent<CCCharacterBoneControl>();
		GameWorld.Set(bones, "m_MainBone", bone);
		GameWorld.Set(bones, "m_Neck", bone);
		GameWorld.Set(bones, "m_Body_Center", bone);
		player.AddComponent<CCCharacterControl>();
		return player;
	}

	// The gift box: its icon, the button opened by three taps, and the effects it turns on and off.
	static GameObject Gift()
	{
		GameObject root = new GameObject("home_gift_effect", typeof(RectTransform));
		HomeGiftEffect effect = root.AddComponent<HomeGiftEffect>();
		GameObject icon = GameWorld.Child(root, "GiftIcon");
		icon.AddComponent<Animation>();
		effect.GiftIcon = icon.AddComponent<Image>();
		effect.DarkObj = GameWorld.Child(root, "Dark");
		effect.EffectObj = GameWorld.Child(root, "Effect");
		foreach (string f in new[] { "m_LightObj", "m_Shadow", "m_TailEffect" })
			GameWorld.Set(effect, f, GameWorld.Child(root, f));
		GameWorld.Set(effect, "m_CharacterSprite", new Sprite[4]);
		GameObject open = GameWorld.Child(root, "OpenButton");
		HomeGiftOpenButton button = open.AddComponent<HomeGiftOpenButton>();
		GameWorld.Set(button, "m_image", open.AddComponent<Image>());
		// Three sprites and three particle systems, one for each tap of the open button; OpenGift
		// taps it three times.
		GameWorld.Set(button, "m_Sprites", new Sprite[3]);
		GameWorld.Set(button, "m_ParticleArray", Enumerable.Range(0, 3).Select(i => GameWorld.Child(open, "Particle" + i).AddComponent<ParticleSystem>()).ToArray());
		GameWorld.Set(effect, "m_OpenButton", button);
		return root;
	}

	// Taps the gift box open and waits until its content has flown into the bar.
	static void OpenGift()
	{
		// 0.6 s for the box to appear before it can be tapped.
		Host.Run(0.6f);
		for (int i = 0; i < 3; i++)
			PointerHost.Click(Object.FindObjectOfType<HomeGiftOpenButton>().gameObject, new Vector2(512, 384));
		// 2.5 s for the content to fly into the bar and the effect to go.
		Host.Run(2.5f);
	}

	static void StartHome(string room = null, string owned = null, string pets = null)
	{
		GameWorld.Start();
		// Cleared so the home data is built again for this world instead of being kept from an
		// earlier test.
		GameWorld.SetStatic(typeof(HomeData), "mInstance", null);
		// The static play flag is cleared so no earlier play is still in progress.
		HomeControlPlay.InPlay = false;
		Host.RegisterPrefab("Home_prompt", Prompt);
		Host.RegisterPrefab("Home_Button_Item", MenuButton);
		Host.RegisterPrefab("home_01_sofa_01", () => Piece("home_01_sofa_01", HomeDragBase.DragType.Floor));
		// Platform_A marks the chair and the fireplace as surfaces a prop can be set on.
		Host.RegisterPrefab("home_01_chair_01", () => { GameObject go = Piece("home_01_chair_01", HomeDragBase.DragType.Floor); go.GetComponent<HomeDragItem>().Platform_A = true; return go; });
		Host.RegisterPrefab("home_01_fireplace_01", () => { GameObject go = Piece("home_01_fireplace_01", HomeDragBase.DragType.Floor); go.GetComponent<HomeDragItem>().Platform_A = true; return go; });
		// The vase is a prop piece, the kind that sits on a platform.
		Host.RegisterPrefab("home_01_vase_01", () => Piece<HomeDragProps>("home_01_vase_01", HomeDragBase.DragType.Props));
		Host.RegisterPrefab("home_01_lamp_01", Lamp);
		Host.RegisterPrefab("home_01_radio_01", () =>
		{
			GameObject go = Piece("home_01_radio_01", HomeDragBase.DragType.Floor);
			GameWorld.Child(go, "Notes").AddComponent<ParticleSystem>();
			go.AddComponent<Animation>();
			go.AddComponent<CCCharacterAnimation>();
			return go;
		});
		Host.RegisterPrefab("home_01_TV_01", () =>
		{
			GameObject go = Piece("home_01_TV_01", HomeDragBase.DragType.Floor);
			GameWorld.Child(go, "Screen").AddComponent<HomeTVPlayer>();
			return go;
		});
		Host.RegisterPrefab("player", Pet);
		Host.RegisterPrefab("home_gift_effect", Gift);
		Host.RegisterScene("Home", BuildHome);
		// Record strings are seeded after the fresh start and before Home is entered, so the scene
		// restores from them; a null argument leaves that key unset.
		if (room != null)
			Record.SetData("HomeData_Scene", room);
		if (owned != null)
			Record.SetData("HomeData_Button", owned);
		if (pets != null)
			Record.SetData("HomeData_Character", pets);
		GameMainController.EnterScene(GameSceneID.Home);
		// Two seconds for the scene to load and place everything.
		Host.Run(2f);
	}

	static T[] InBar<T>() where T : Component
	{
		// Bar buttons are the components under the bar's grid.
		return HomeControlBar.Instance.GridGroup.GetComponentsInChildren<T>();
	}

	static HomeDragBase[] Placed()
	{
		// Placed pieces live under GameObjectRoot.
		return GameObject.Find("GameObjectRoot").GetComponentsInChildren<HomeDragBase>();
	}

	/// <summary>
	/// Owned buttons for room 1, each a tag with data giving colour and count. The sofa's count of
	/// 2, with one placed, shows 1 in the bar; the vase, with empty data, gets no menu button in
	/// the first test.
	/// </summary>
	const string Owned = "{\"1\":[{\"tag\":\"Home_01_Sofa\",\"data\":\"Color_1,2\"},{\"tag\":\"Wall_01\",\"data\":\"Color_1,1\"},"
		+ "{\"tag\":\"Floor_01\",\"data\":\"Color_1,1\"},{\"tag\":\"Wall_02\",\"data\":\"Color_1,1\"},{\"tag\":\"Floor_03\",\"data\":\"Color_1,1\"},{\"tag\":\"Home_01_Vase\",\"data\":\"\"}]}";
	/// <summary>
	/// Room 1's layout: one sofa in Color_1 at (−1.5, 0, −1), wall Wall_02, floor Floor_03, and
	/// camera x 0.5.
	/// </summary>
	const string Room = "{\"1\":{\"items\":[{\"name\":\"Home_01_Sofa,Color_1\",\"position\":\"-1.5,0,-1\",\"props\":\"\"}],"
		+ "\"background\":{\"wall\":\"Wall_02\",\"floor\":\"Floor_03\"},\"camera\":{\"camera\":0.5}}}";

	[Fact]
	public void EnterRestoresTheRoomAndLeaveSavesIt()
	{
		StartHome(Room, Owned, "[\"Character_1\",\"Character_2\"]");
		Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception:"));
		HomeDragBase sofa = Assert.Single(Placed());
		Assert.Equal(HomeItemTag.Home_01_Sofa, sofa.m_info.tag);
		Assert.Equal(-1.5f, sofa.transform.position.x, 3);
		Assert.Equal(HomeItemTag.Wall_02, HomeControlBg.Instance.CurWallTag);
		Assert.Equal(HomeItemTag.Floor_03, HomeControlBg.Instance.CurFloorTag);
		Assert.Equal(0.5f, Camera.main.transform.position.x, 3);
		HomeButtonMenu menu = Assert.Single(InBar<HomeButtonMenu>());
		// Two owned sofas minus the one placed.
		Assert.Equal("1", menu.m_CountText.text);
		// Only the backgrounds not in use are offered: Wall_02 and Floor_03 are up, so Wall_01 and
		// Floor_01 remain.
		Assert.Equal(new[] { HomeItemTag.Wall_01, HomeItemTag.Floor_01 }, InBar<HomeButtonBackground>().Select(b => b.ItemTag).OrderBy(t => t));
		Assert.Single(InBar<HomeButtonCharacter>());

		sofa.transform.position = new Vector3(-1, 0, -1);
		// SetLockState commits the moved position as the one to save.
		sofa.SetLockState();
		GameObject shadow = GameWorld.Instance<CCCharacterManager>().MainCharacter.Shadow.gameObject;
		GameMainController.EnterScene(GameSceneID.Map);
		Host.Run(2f);
		Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception:"));
		string saved = Record.GetString("HomeData_Scene");
		// Replace(".0", "") lets a saved "-1.0,0.0,-1.0" match the plain form "-1,0,-1".
		Assert.Contains("\"name\":\"Home_01_Sofa,Color_1\",\"position\":\"-1,0,-1\"", saved.Replace(".0", ""));
		Assert.Contains("\"wall\":\"Wall_02\",\"floor\":\"Floor_03\"", saved);
		// Leaving also writes a screenshot of room 1 to the cache.
		Assert.True(System.IO.File.Exists(Application.temporaryCachePath + "/HomeScreenShot_1.png"));
		Assert.True(shadow.activeSelf);
	}

	static Vector2 Screen(Vector3 world)
	{
		return Camera.main.WorldToScreenPoint(world);
	}

	// A finger drag from one screen point to another in a few frames.
	static void Drag(Vector2 from, Vector2 to, float hold = 0f, int steps = 4)
	{
		FingerGesturesHost.Drag(ContinuousGesturePhase.Started, from, Vector2.zero);
		Host.Step();
		Vector2 last = from;
		// Each step moves to an equal fraction of the way, one frame each, and Updated carries the
		// delta from the last point; with 4 steps the finger passes 25%, 50%, 75% and 100%.
		for (int i = 1; i <= steps; i++)
		{
			Vector2 pos = Vector2.Lerp(from, to, (float)i / steps);
			FingerGesturesHost.Drag(ContinuousGesturePhase.Updated, pos, pos - last);
			last = pos;
			Host.Step();
		}
		// The finger rests at the end for hold seconds before it is lifted.
		Host.Run(hold);
		FingerGesturesHost.Drag(ContinuousGesturePhase.Ended, to, Vector2.zero);
		Host.Step();
	}

	[Fact]
	public void PieceDroppedBelowTheBarLineGoesBackIntoTheBar()
	{
		StartHome(Room, Owned);
		HomeDragBase sofa = Placed()[0];
		// Dropped at y 60, below the bar line at 150.
		Drag(Screen(sofa.transform.position + Vector3.up * 0.5f), new Vector2(600, 60));
		Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception:"));
		Assert.Empty(Placed());
		// The piece goes back: it is removed from the room, counted in HomeGiftRemoved, and the
		// bar count rises from 1 to 2.
		Assert.Equal(1, Record.HomeGiftRemoved);
		Assert.Equal("2", Assert.Single(InBar<HomeButtonMenu>()).m_CountText.text);
	}

	[Fact]
	public void DraggedPieceMovesSnapsOrGoesBackAndScrollsTheRoom()
	{
		StartHome("{\"1\":{\"items\":[" + Item("Home_01_Sofa", "-1.5,0,-1") + "," + Item("Home_01_Chair", "-3,0,-1") + "," + Item("Home_01_Vase", "2.5,0,0") + "]}}");
		HomeDragBase sofa = Placed().First(p => p.m_info.tag == HomeItemTag.Home_01_Sofa);
		HomeDragBase chair = Placed().First(p => p.m_info.tag == HomeItemTag.Home_01_Chair);
		HomeDragBase vase = Placed().First(p => p.m_info.tag == HomeItemTag.Home_01_Vase);

		// A sofa dropped onto the chair does not stay there; after a second it is back at its
		// saved place.
		Drag(Screen(sofa.transform.position + Vector3.up * 0.5f), Screen(chair.transform.position + Vector3.up * 0.5f));
		Host.Run(1f);
		Assert.Equal(new Vector3(-1.5f, 0, -1), sofa.transform.position);

		// The end point keeps the grip's offset from the vase's base, so the base lands on the
		// chair's base point on screen.
		Vector2 grip = Screen(vase.transform.position + Vector3.up * 0.5f);
		Drag(grip, Screen(chair.transform.position) + grip - Screen(vase.transform.position));
		Assert.Same(chair.transform, vase.transform.parent);
		// It sits on the top of the chair's unit box, about 1 unit up.
		Assert.Equal(1f, vase.transform.position.y, 1);

		float cameraX = Camera.main.transform.position.x;
		// Dragged to x 60 at the screen's left edge and held 0.5 s, so the room scrolls; screen
		// left is world +x here.
		Drag(Screen(sofa.transform.position + Vector3.up * 0.5f), new Vector2(60, 250), 0.5f);
		Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception:"));
		Assert.True(Camera.main.transform.position.x > cameraX + 0.05f);
		Assert.True(sofa.transform.position.x > 0.5f);
		// The piece's lock position follows where it ended.
		Assert.Equal(sofa.transform.position.x, sofa.LockPos.x, 2);
	}

	[Fact]
	public void PropDroppedOnTheFireplaceSitsOnItsShelf()
	{
		StartHome("{\"1\":{\"items\":[" + Item("Home_01_Fireplace", "-1.5,0,-1") + "," + Item("Home_01_Vase", "1.5,0,-1") + "]}}");
		HomeDragBase fire = Placed().First(p => p.m_info.tag == HomeItemTag.Home_01_Fireplace);
		HomeDragBase vase = Placed().First(p => p.m_info.tag == HomeItemTag.Home_01_Vase);
		Vector2 grip = Screen(vase.transform.position + Vector3.up * 0.5f);
		// The same grip offset as for the chair, now aimed at the fireplace's base.
		Drag(grip, Screen(fire.transform.position) + grip - Screen(vase.transform.position));
		Host.Run(1f);
		Assert.Same(fire.transform, vase.transform.parent);
		// The offsets from the fireplace's base that the test expects for its shelf.
		Assert.Equal(fire.transform.position.y + 0.94f, vase.transform.position.y, 1);
		Assert.Equal(fire.transform.position.z + 0.231f, vase.transform.position.z, 2);
		Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception:"));
	}

	static string Item(string tag, string position)
	{
		// One layout entry in Color_1 with no props.
		return "{\"name\":\"" + tag + ",Color_1\",\"position\":\"" + position + "\",\"props\":\"\"}";
	}

	[Fact]
	public void BarPlacesAnOwnedItemAndChangesTheWallpaper()
	{
		StartHome(null, "{\"1\":[{\"tag\":\"Home_01_Sofa\",\"data\":\"Color_1,2\"},{\"tag\":\"Wall_02\",\"data\":\"Color_1,1\"}]}");
		GameObject button = Assert.Single(InBar<HomeButtonMenu>()).gameObject;
		// Dragged up from the bar at y 60, past the bar line, to BarDragPos height over three
		// frames.
		PointerHost.Down(button, new Vector2(512, 60));
		PointerHost.BeginDrag(button, new Vector2(512, 60));
		foreach (float y in new[] { 120f, 250f, 300f })
		{
			PointerHost.Drag(button, new Vector2(300, y), new Vector2(0, 60));
			Host.Step();
		}
		PointerHost.EndDrag(button, new Vector2(300, 300));
		PointerHost.Up(button, new Vector2(300, 300));
		HomeDragBase sofa = Assert.Single(Placed());
		Assert.Equal(HomeItemTag.Home_01_Sofa, sofa.m_info.tag);
		// Two owned, one now placed.
		Assert.Equal("1", Assert.Single(InBar<HomeButtonMenu>()).m_CountText.text);

		HomeButtonBackground wall = Assert.Single(InBar<HomeButtonBackground>());
		// Clicking the wall button swaps: Wall_02 goes up and the button then offers Wall_01.
		PointerHost.Click(wall.gameObject, new Vector2(600, 60));
		Assert.Equal(HomeItemTag.Wall_02, HomeControlBg.Instance.CurWallTag);
		Assert.Equal(HomeItemTag.Wall_01, wall.ItemTag);

		GameMainController.EnterScene(GameSceneID.Map);
		Host.Run(2f);
		Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception:"));
		string saved = Record.GetString("HomeData_Scene");
		Assert.Contains("Home_01_Sofa,Color_1", saved);
		Assert.Contains("\"wall\":\"Wall_02\"", saved);
	}

	[Fact]
	public void TappedPieceBouncesAndSwitchesLampRadioAndTv()
	{
		StartHome("{\"1\":{\"items\":[" + Item("Home_01_Lamp", "-2.5,0,-1") + "," + Item("Home_01_Radio", "2.5,0,-1") + "," + Item("Home_01_TV", "-1.5,0,-1.5") + "]}}");
		HomeDragBase lamp = Placed().First(p => p.m_info.tag == HomeItemTag.Home_01_Lamp);
		HomeDragBase radio = Placed().First(p => p.m_info.tag == HomeItemTag.Home_01_Radio);
		HomeDragBase tv = Placed().First(p => p.m_info.tag == HomeItemTag.Home_01_TV);
		SoundManager sound = GameWorld.Instance<SoundManager>();

		FingerGesturesHost.Tap(Screen(lamp.transform.position + Vector3.up * 0.5f));
		Host.Step();
		// One frame after the tap the lamp is off the floor, the start of its bounce.
		Assert.True(lamp.transform.position.y > 0f);
		Assert.Contains("1.01", sound.GetPlaying(SoundLayer.Main));
		Assert.True(lamp.GetComponent<HomeLight>().LightObj.activeSelf);

		FingerGesturesHost.Tap(Screen(radio.transform.position + Vector3.up * 0.5f));
		// No frame step is needed: the radio's notes and clip start within the tap itself, and a
		// second tap stops the notes.
		Assert.True(radio.GetComponentInChildren<ParticleSystem>(true).gameObject.activeSelf);
		Assert.True(radio.GetComponent<Animation>().IsPlaying("radio"));
		FingerGesturesHost.Tap(Screen(radio.transform.position + Vector3.up * 0.5f));
		Assert.False(radio.GetComponentInChildren<ParticleSystem>(true).gameObject.activeSelf);

		FingerGesturesHost.Tap(Screen(tv.transform.position + Vector3.up * 0.5f));
		Assert.True(tv.GetComponentInChildren<MediaPlayerCtrl>().IsPlaying);
		Assert.Equal(Vector3.zero, tv.GetComponentInChildren<HomeTVPlayer>().transform.localPosition);
		FingerGesturesHost.Tap(Screen(tv.transform.position + Vector3.up * 0.5f));
		Assert.False(tv.GetComponentInChildren<MediaPlayerCtrl>().IsPlaying);
		Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception:"));
	}

	/// <summary>
	/// A one-frame pan: started, a single move of toX − fromX pixels, then an end whose delta is
	/// the release speed. Zero releases in place; a non-zero delta is a flick.
	/// </summary>
	static void Pan(float fromX, float toX, float releaseDelta)
	{
		FingerGesturesHost.Drag(ContinuousGesturePhase.Started, new Vector2(fromX, 200), Vector2.zero);
		Host.Step();
		FingerGesturesHost.Drag(ContinuousGesturePhase.Updated, new Vector2(toX, 200), new Vector2(toX - fromX, 0));
		Host.Step();
		FingerGesturesHost.Drag(ContinuousGesturePhase.Ended, new Vector2(toX + releaseDelta, 200), new Vector2(releaseDelta, 0));
	}

	[Fact]
	public void PanMovesTheCameraInBoundsAndGlidesOnAFastRelease()
	{
		StartHome();
		Transform camera = Camera.main.transform;
		Pan(250, 270, 0);
		float moved = camera.position.x;
		// A 20 px move already shifts the camera by more than 0.05.
		Assert.True(moved > 0.05f);
		Host.Run(1f);
		// With no release delta the camera does not glide.
		Assert.Equal(moved, camera.position.x, 3);

		Pan(250, 270, 20);
		Host.Run(1f);
		// The second pan adds the same move again, and the 20 px flick glides a further 20 × 30 /
		// 500 = 1.2 units.
		Assert.Equal(2 * moved + 20 * 30 / 500f, camera.position.x, 2);

		Pan(900, 100, 0);
		// An 800 px pan the other way stops at −2.6, past the bound, then eases back to −2.4
		// within a second.
		Assert.Equal(-2.6f, camera.position.x, 2);
		Host.Run(1f);
		Assert.Equal(-2.4f, camera.position.x, 2);
		Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception:"));
	}

	[Fact]
	public void PetFollowsTheFingerFallsBackWalksIntoViewAndReactsToATap()
	{
		StartHome();
		Transform pet = GameWorld.Instance<CCCharacterManager>().MainCharacter.transform;
		// 0.9 up is above the neck at 0.8, so the tap plays the head hit.
		FingerGesturesHost.Tap(Screen(pet.position + Vector3.up * 0.9f));
		Assert.True(pet.GetComponent<Animation>().IsPlaying(GameData.Instance.CA_Hit_Head.AnimName));

		// The room is panned to its −2.4 end first.
		Pan(900, 100, 0);
		Host.Run(0.5f);
		Vector2 grip = Screen(pet.position + Vector3.up * 0.5f);
		FingerGesturesHost.Drag(ContinuousGesturePhase.Started, grip, Vector2.zero);
		Host.Step();
		// A drag to the far left of the screen and 100 px up pulls the pet to world x above 2 and
		// lifts it off the floor.
		FingerGesturesHost.Drag(ContinuousGesturePhase.Updated, new Vector2(10, grip.y + 100), new Vector2(10 - grip.x, 100));
		Host.Step();
		Assert.True(pet.position.x > 2f);
		Assert.True(pet.position.y > 0.3f);
		FingerGesturesHost.Drag(ContinuousGesturePhase.Ended, new Vector2(10, grip.y + 100), Vector2.zero);
		Host.Run(1f);
		// Once released, it drops back near the floor within a second.
		Assert.Equal(0.02f, pet.position.y, 2);
		Host.Run(2.5f);
		// After it lands it starts walking.
		Assert.True(Object.FindObjectOfType<HomeControlCharacter>().InMove);
		grip = Screen(pet.position + Vector3.up * 0.5f);
		FingerGesturesHost.Drag(ContinuousGesturePhase.Started, grip, Vector2.zero);
		Host.Run(4f);
		// Held for 4 s, the pet plays the drag clip and stops walking.
		Assert.True(pet.GetComponent<Animation>().IsPlaying(GameData.Instance.CA_Home_Drag.AnimName));
		Assert.False(Object.FindObjectOfType<HomeControlCharacter>().InMove);
		FingerGesturesHost.Drag(ContinuousGesturePhase.Ended, grip, Vector2.zero);
		Host.Run(16f);
		// Left alone, the pet walks to x −2.4, the camera's x after the pan, which puts it back in
		// view.
		Assert.Equal(-2.4f, pet.position.x, 1);
		Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception:"));
	}

	[Fact]
	public void TestControlsFillTheBarResetTheCameraAndAddAGift()
	{
		// Starts with camera x 1.5 so the reset by Scene_Check can be seen.
		StartHome("{\"1\":{\"camera\":{\"camera\":1.5}}}");
		Assert.False(GameObject.Find("SceneManager").GetComponentsInChildren<CCButton>(true).First(b => b.ButtonID == GameButtonID.Scene_Test).gameObject.activeSelf);
		GameData.TestMode = true;
		// Re-entered with TestMode set so the test buttons come up.
		GameMainController.EnterScene(GameSceneID.Home);
		Host.Run(2f);
		PointerHost.Click(GameObject.Find("Scene_Test"), Vector2.zero);
		int backgrounds = HomeData.Instance.GetSortList().Count(HomeData.IsBgItem);
		// Scene_Test fills the bar with a menu button for each non-background item, and with every
		// background except the two in use, the current wall and floor.
		Assert.Equal(HomeData.Instance.GetSortList().Count - backgrounds, InBar<HomeButtonMenu>().Length);
		Assert.Equal(backgrounds - 2, InBar<HomeButtonBackground>().Length);

		PointerHost.Click(GameObject.Find("Scene_Check"), Vector2.zero);
		// Scene_Check puts the camera back at the local position BuildHome gave it.
		Assert.Equal(new Vector3(0, 1.04f, 7.48f), Camera.main.transform.localPosition);

		// Key A adds a Dress gift to the saved gift list.
		Host.PressKey(KeyCode.A);
		Host.Step();
		Assert.Contains("\"newgift\":[\"Dress\"]", Record.GetString("HomeData_Gift"));

		Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception:"));
	}

	[Fact]
	public void GiftOpensToFurnitureThenToANewPetByTheRules()
	{
		StartHome();
		int ended = 0;
		GameWorld.Instance<HomeGiftEndSignal>().AddListener(() => ended++);
		HomeGiftEffect.ShowGift();
		OpenGift();
		// The first gift opens to the rocker: it is counted, the end signal fires once, the effect
		// is gone, and the rocker is both saved and in the bar.
		Assert.Equal(1, Record.HomeGiftOpened);
		Assert.Equal(1, ended);
		Assert.Null(Object.FindObjectOfType<HomeGiftEffect>());
		Assert.Contains("Home_01_Rocker", Record.GetString("HomeData_Button"));
		Assert.Equal(HomeItemTag.Home_01_Rocker, Assert.Single(InBar<HomeButtonMenu>()).Info.tag);
		Assert.Equal(SceneStatus.Play, GameMainController.SceneStaus);

		// With a sofa owned as well, the next gift gives Character_3 instead, shown as a pet
		// button in the bar.
		HomeData.Instance.AddButtonItem(HomeItemTag.Home_01_Sofa, HomeColor.Color_1);
		HomeGiftEffect.ShowGift();
		OpenGift();
		Assert.Equal(2, Record.HomeGiftOpened);
		Assert.Equal(2, ended);
		Assert.Contains("Character_3", Record.GetString("HomeData_Character"));
		Assert.Single(InBar<HomeButtonCharacter>());
		Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception:"));
	}

	[Fact]
	public void GiftFromAPlaceIsTracedBackToThatPlace()
	{
		GameWorld.Start();
		// For each of the four pets and six places, twelve draws each must all trace back to the
		// place they came from.
		for (GameCharacterID pet = GameCharacterID.Character_1; pet <= GameCharacterID.Character_4; pet++)
		{
			GameData.CurCharaterID = pet;
			foreach (GameSceneID scene in new[] { GameSceneID.Dress, GameSceneID.Feed, GameSceneID.HomePlay, GameSceneID.Singroom, GameSceneID.Clinic, GameSceneID.Spa })
				for (int i = 0; i < 12; i++)
					Assert.Equal(scene, HomeData.Instance.GetGiftSceneID(HomeData.Instance.GetEnableGift(scene)));
		}
		GameData.CurCharaterID = GameCharacterID.Character_1;
		// The stacker's index for Character_1 is 1.
		Assert.Equal(1, HomeData.Instance.GetIndex(HomeItemTag.Home_01_Stacker));
	}

	static void TapPromptUntil(string shown)
	{
		HomePrompt prompt = Object.FindObjectOfType<HomePrompt>();
		// Calls Show up to four times until the named item is active; the click then happens even
		// if it never became active.
		for (int i = 0; i < 4 && !prompt.transform.Find(shown).gameObject.activeSelf; i++)
			prompt.Show();
		PointerHost.Click(prompt.GetComponentInChildren<CCButton>().gameObject, new Vector2(700, 500));
	}

	[Fact]
	public void VideoGiftComesAtOnceAfterAVideoOrOpensTheMiniStore()
	{
		StartHome();
		// With no video ready, the gift icon opens the mini store and no gift appears.
		TapPromptUntil("m_GiftIcon");
		Assert.Null(Object.FindObjectOfType<HomeGiftEffect>());
		Assert.Contains("Panel_MiniStore", ((ModalityManager)GameWorld.Instance<IModalityManager>()).ShownNames);

		RewardedAds.VideoReadyForTests = true;
		GameElementData asked = null;
		// With a video ready, the tap asks for a rewarded ad; the gift comes only once a
		// successful result for that same request is dispatched.
		GameWorld.Instance<RequestRewardedAdsSignal>().AddListener(d => asked = d);
		TapPromptUntil("m_GiftIcon");
		Assert.NotNull(asked);
		Assert.Null(Object.FindObjectOfType<HomeGiftEffect>());
		GameWorld.Instance<RewardedAdResultSignal>().Dispatch(true, asked);
		Assert.NotNull(Object.FindObjectOfType<HomeGiftEffect>());
		OpenGift();

		// Once paid, the gift icon gives the gift at once.
		BillingService.PaidForTests = true;
		TapPromptUntil("m_GiftIcon");
		Assert.NotNull(Object.FindObjectOfType<HomeGiftEffect>());
		Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception:"));
	}

	[Fact]
	public void TappedPetPeekingInOrInTheBarBecomesThePetAtHome()
	{
		StartHome(null, null, "[\"Character_1\",\"Character_2\"]");
		HomeSceneManager first = Object.FindObjectOfType<HomeSceneManager>();
		HomeSelectGuide guide = null;
		// Steps up to 1200 frames until the peeking pet's guide appears; the guide is named after
		// that pet's id.
		for (int i = 0; i < 1200 && guide == null; i++, Host.Step())
			guide = Object.FindObjectOfType<HomeSelectGuide>();
		string peeking = guide.name;
		FingerGesturesHost.Tap(Screen(guide.GetComponent<Collider>().bounds.center));
		Host.Run(2f);
		Assert.Equal(peeking, GameData.CurCharaterID.ToString());
		// Unity's equality reports a destroyed object as null, so the old scene manager is gone
		// and Home was reloaded for the new pet.
		Assert.True(first == null);
		Assert.NotNull(Object.FindObjectOfType<HomeSceneManager>());

		HomeButtonCharacter button = InBar<HomeButtonCharacter>()[0];
		GameCharacterID other = GameWorld.Get<GameCharacterID>(button, "mCharacterID");
		PointerHost.Click(button.gameObject, new Vector2(300, 60));
		Host.Run(5f);
		Assert.Equal(other, GameData.CurCharaterID);
		// The bar button swaps: it now holds the pet that was current before.
		Assert.Equal(peeking, GameWorld.Get<GameCharacterID>(button, "mCharacterID").ToString());
		Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception:"));
	}

	[Fact]
	public void PetsWishPlaysTheItemFillsTheStarsAndGivesAGiftOrIsClosed()
	{
		StartHome();
		GameItemID[] wishes = { GameItemID.Feed_003, GameItemID.Feed_006, GameItemID.Homeplay_Baozhi, GameItemID.Homeplay_Xiezi };
		foreach (GameItemID id in wishes)
			Host.RegisterPrefab(GameData.Instance.GetButtonAniData(id).itemName, () => { GameObject go = new GameObject("wish"); go.AddComponent<Animation>(); return go; });
		Host.RegisterPrefab("homeplay@shouyinji", () => { GameObject go = new GameObject("radio"); go.AddComponent<Animation>(); return go; });
		Transform pet = GameWorld.Instance<CCCharacterManager>().MainCharacter.transform;
		HomePrompt prompt = Object.FindObjectOfType<HomePrompt>();
		// Taking the pet's wish starts play mode.
		PointerHost.Click(prompt.GetComponentInChildren<CCButton>().gameObject, new Vector2(700, 500));
		Assert.True(HomeControlPlay.InPlay);
		Host.Run(1f);
		HomePromptDragButton hand = Object.FindObjectOfType<HomePromptDragButton>();
		PointerHost.Down(hand.gameObject, new Vector2(100, 300));
		PointerHost.BeginDrag(hand.gameObject, new Vector2(100, 300));
		// Dragging the hand onto the pet plays the wished item's animation at once and puts the
		// scene in Using.
		PointerHost.Drag(hand.gameObject, Screen(pet.position + Vector3.up * 0.5f), new Vector2(400, 0));
		Assert.True(pet.GetComponent<Animation>().IsPlaying(GameData.Instance.GetButtonAniData(hand.ItemID).charactor_data.AnimName));
		Assert.Equal(SceneStatus.Using, GameMainController.SceneStaus);
		// Seven seconds to finish the play, which ends with a gift whose rocker is already saved.
		Host.Run(7f);
		Assert.False(HomeControlPlay.InPlay);
		Assert.NotNull(Object.FindObjectOfType<HomeGiftEffect>());
		Assert.Contains("Home_01_Rocker", Record.GetString("HomeData_Button"));
		OpenGift();

		PointerHost.Click(prompt.GetComponentInChildren<CCButton>().gameObject, new Vector2(700, 500));
		Host.Run(1f);
		Assert.True(HomeControlPlay.InPlay);
		// Closing the play popup instead ends play mode with no gift.
		PointerHost.Click(GameObject.Find("Popup_Close"), new Vector2(50, 700));
		Host.Run(1f);
		Assert.False(HomeControlPlay.InPlay);
		Assert.Null(Object.FindObjectOfType<HomeGiftEffect>());
		Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception:"));
	}
}
