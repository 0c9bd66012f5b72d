// The clinic ("Clinic"): the scene as Unity would hold it (the scene manager with the UI camera,
// its canvas, the star bar and the tool grid; the pet with its tagged Scary_Bone and the colliders
// the tools look for) and the clinic's popups, driven as a player would.
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TabTale;
using TabTale.Zenmenia;
using Xunit;

/// <summary>
/// The static fields are set by whichever fact last built the clinic and read by the helpers and
/// asserts after it, which works because the assembly runs its tests one at a time.
/// </summary>
public class ClinicTests
{
	/// <summary>
	/// Set by BuildClinic: Canvas is the UI canvas found by its tag, and Grid is the tool grid
	/// under it that ToolOf searches and whose local y tells the tool page.
	/// </summary>
	static GameObject Canvas, Grid;
	/// <summary>
	/// The star bar on the canvas; its Value label is what the facts read as the clinic's progress,
	/// such as "20%".
	/// </summary>
	static GameProcessBarManager Bar;
	/// <summary>
	/// Stored by OpenClinic before the scene is registered and read inside BuildClinic, so a fact's
	/// own tools are in the grid before the plain ones fill the rest; null adds none.
	/// </summary>
	static System.Action<GameObject> AddTools;

	static void NoExceptions()
	{
		// Fails the fact if any Host.Log line starts with "Exception:", so an error the game logs
		// but survives still counts as a failure.
		Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception:"));
	}

	// The pet prefab as the clinic holds it: tagged "Player", with the Scary_Bone the tools load
	// their marks under and a mouth collider for the tools played on the pet.
	static Object MakePet()
	{
		GameObject player = new GameObject("player");
		player.tag = "Player";
		player.AddComponent<CapsuleCollider>();
		player.AddComponent<Animation>();
		GameObject bone = GameWorld.Child(player, "Bone_Main");
		CCCharacterBoneControl bones = player.AddComponent<CCCharacterBoneControl>();
		GameWorld.Set(bones, "m_MainBone", bone);
		GameWorld.Set(bones, "m_Neck", bone);
		GameWorld.Set(bones, "m_Body_Center", bone);
		GameWorld.Child(player, "Scary_Bone").tag = "Scary_Bone";
		// Each measuring tool and the brush gets a collider named after its id with child Non, for
		// example "Clinic_Pill_Non", all at the same place from Target, so one drag to the
		// screen's middle reaches any of them.
		foreach (GameItemID id in new[] { GameItemID.Clinic_Temp, GameItemID.Clinic_Heart, GameItemID.Clinic_Inject, GameItemID.Clinic_Pill, GameItemID.Clinic_Brush })
			Target(player, id, GameItemChildID.Non);
		player.AddComponent<CCCharacterControl>();
		return player;
	}

	// A collider the tools look for, before the main camera where the screen's middle shows it.
	static GameItemIDColliderObject Target(GameObject parent, GameItemID id, GameItemChildID child)
	{
		// The name is the id and child joined, for example "Clinic_Temp_Non"; the world position
		// set next ignores where the parent stands.
		GameObject go = GameWorld.Child(parent, id + "_" + child);
		go.transform.position = new Vector3(0, 0, 5);
		go.AddComponent<BoxCollider>();
		GameItemIDColliderObject target = go.AddComponent<GameItemIDColliderObject>();
		target.m_GameItemID = id;
		target.m_ChildID = child;
		return target;
	}

	// A tool of the grid: the tool component with its item id, an image and a trigger point.
	static T Tool<T>(GameObject grid, GameItemID id) where T : GameItemBaseDragButton
	{
		// Made with a RectTransform so the Image and the drag handling have a UI transform;
		// SetParent with false keeps the local values, so the tool sits at the grid's origin.
		GameObject go = new GameObject(id.ToString(), typeof(RectTransform));
		go.transform.SetParent(grid.transform, false);
		go.AddComponent<Image>();
		T tool = go.AddComponent<T>();
		GameWorld.Set(tool, "m_ItemID", id);
		// The trigger point is an empty child at the tool's own origin.
		tool.m_TriggerPoint = GameWorld.Child(go, "trigger").transform;
		return tool;
	}

	/// <summary>
	/// The eight slots in grid order; BuildClinic puts a plain drag button in any slot a fact
	/// leaves out, and the checklist fact compares the popup's rows with this order, while the
	/// brush is not one of these ids.
	/// </summary>
	static readonly GameItemID[] ToolIDs = { GameItemID.Clinic_Temp, GameItemID.Clinic_Heart, GameItemID.Clinic_Inject,
		GameItemID.Clinic_Pill, GameItemID.Clinic_Clip, GameItemID.Clinic_Spary, GameItemID.Clinic_Xray, GameItemID.Clinic_Zoom };

	// The first page: the thermometer, the heartbeat, the injection and the pill.
	static void MeasureTools(GameObject grid)
	{
		ClinicItemThermometer temp = Tool<ClinicItemThermometer>(grid, GameItemID.Clinic_Temp);
		temp.icon = GameWorld.Child(temp.gameObject, "icon").AddComponent<Image>();
		GameObject meter = GameWorld.Child(temp.gameObject, "thermometer");
		temp.thermometer = meter.transform;
		temp.thermometerBar = GameWorld.Child(meter, "bar").AddComponent<Image>();
		temp.thermometerHead = GameWorld.Child(meter, "head");

		ClinicItemHeartRate heart = Tool<ClinicItemHeartRate>(grid, GameItemID.Clinic_Heart);
		heart.tool = GameWorld.Child(heart.gameObject, "tool");
		// The heartbeat panel hangs on the canvas rather than under the tool, with its fill image
		// and three heart images.
		GameObject rate = GameWorld.Child(Canvas, "heart_rate");
		heart.rateMgr = rate.AddComponent<ClinicHeartRateTestingManager>();
		heart.rateMgr.fg = GameWorld.Child(rate, "fg").AddComponent<Image>();
		heart.rateMgr.trans = rate.transform;
		heart.rateMgr.heartList = Enumerable.Range(0, 3).Select(i => GameWorld.Child(rate, "heart" + i).AddComponent<Image>()).ToList();

		ClinicItemInject inject = Tool<ClinicItemInject>(grid, GameItemID.Clinic_Inject);
		inject.tool = GameWorld.Child(inject.gameObject, "tool").AddComponent<Image>();
		inject.xian = GameWorld.Child(inject.gameObject, "xian");
		// The piston, push lid and potion images are set by field name through GameWorld.Set, each
		// on its own child of the tool.
		foreach (string part in new[] { "piston", "pushLid", "potion" })
			GameWorld.Set(inject, part, GameWorld.Child(inject.gameObject, part).AddComponent<Image>());
		// Only an empty "inject" object on the canvas is set up here.
		GameWorld.Child(Canvas, "inject");

		ClinicItemPill pill = Tool<ClinicItemPill>(grid, GameItemID.Clinic_Pill);
		GameWorld.Set(pill, "m_Pill", GameWorld.Child(pill.gameObject, "pill"));
	}

	static void BuildClinic()
	{
		GameObject manager = GameWorld.Scene();
		// The manager stays inactive while the clinic is built and is turned on at the end, so its
		// components wake with all their fields already set.
		manager.SetActive(false);
		GameObject uiCamera = GameObject.FindWithTag("UICamera");
		Canvas = GameObject.FindWithTag("Canvas_UI");
		uiCamera.transform.SetParent(manager.transform, false);
		// The UI camera stands at z -10 under the manager and the canvas at the origin below it,
		// 10 in front of the camera.
		uiCamera.transform.position = new Vector3(0, 0, -10);
		Canvas.transform.SetParent(uiCamera.transform, false);
		// With a 60-degree vertical view at distance 10, the camera sees 2 x 10 x tan 30 = 11.547
		// units of height; spread over the 768-pixel screen height, the scale below is 11.547 /
		// 768, about 0.01504 units per canvas unit.
		Canvas.transform.position = Vector3.zero;
		// A camera canvas 10 before its camera: one canvas unit is one screen pixel.
		Canvas.transform.localScale = Vector3.one * (20f * Mathf.Tan(30f * Mathf.Deg2Rad) / 768f);
		GameObject barObj = GameWorld.Child(Canvas, "ProcessBar");
		Bar = barObj.AddComponent<GameProcessBarManager>();
		Bar.label_Value = GameWorld.Child(barObj, "Value").AddComponent<Text>();
		GameWorld.Button(Canvas, GameButtonID.Grid_Next);
		GameWorld.Button(Canvas, GameButtonID.Grid_Prev);
		GameObject topRight = GameWorld.Child(Canvas, "Panel_TopRight");
		GameWorld.Button(topRight, GameButtonID.Scene_Check);
		GameWorld.Button(topRight, GameButtonID.Photo_ScreenShot);
		Grid = GameWorld.Child(Canvas, "Grid");
		// 280 is the first tool page; the paging fact expects 1058 after a turn and 280 again
		// after turning back, a step of 778.
		Grid.transform.localPosition = new Vector3(0, 280, 0);
		// The tools a test plays stand in their slots; the other slots hold plain tools.
		GameClinicSceneManager clinic = manager.AddComponent<GameClinicSceneManager>();
		GameWorld.Set(clinic, "UIGrid", Grid);
		// The photo framing: the camera path animation and the points it moves along.
		GameObject cameraAnim = GameWorld.Child(manager, "CameraAnim");
		// The clip and the child transforms share the name camera001; the target stands at (0, 0,
		// 5), where the pet's colliders are.
		cameraAnim.AddComponent<Animation>().AddClip(new AnimationClip { name = "camera001" }, "camera001");
		GameWorld.Child(cameraAnim, "camera001").transform.position = new Vector3(2, 1, -6);
		GameWorld.Child(cameraAnim, "camera001.target").transform.position = new Vector3(0, 0, 5);
		GameWorld.Set(clinic, "mMainCameraAnimGamobjectPrefabs", cameraAnim);
		// The fact's tools go in first, and the loop after adds a plain tool only for an id with
		// no direct child of that name, so no slot is filled twice.
		if (AddTools != null)
			AddTools(Grid);
		foreach (GameItemID id in ToolIDs)
		{
			if (Grid.transform.Find(id.ToString()) == null)
				Tool<GameItemBaseDragButton>(Grid, id);
		}
		// Turning the manager on wakes the clinic with the grid, bar, buttons and camera path in
		// place.
		manager.SetActive(true);
	}

	// The clinic entered from the start, with the tools already done in this visit.
	static void OpenClinic(System.Action<GameObject> tools, params GameItemID[] done)
	{
		GameWorld.Start();
		BillingService.PaidForTests = true;
		// Each id in done is recorded in the clinic's process data before the scene is entered;
		// the paging fact passes three of the four first-page tools this way.
		foreach (GameItemID id in done)
			GameData.Instance.GetSceneProcessData(GameSceneID.Clinic).AddItem(id);
		Host.RegisterPrefab("player", MakePet);
		// Set before RegisterScene and EnterScene, because BuildClinic reads it only when the
		// scene is built.
		AddTools = tools;
		Host.RegisterScene("Clinic", BuildClinic);
		GameMainController.EnterScene(GameSceneID.Clinic);
		// Gives the scene entry 1.5 of run time before the fact starts acting.
		Host.Run(1.5f);
	}

	static void Click(GameButtonID id)
	{
		// Finds the button by its ButtonID among all CCButtons, and First throws if there is none;
		// down, up and click are then sent in the order a real tap makes them.
		GameObject button = Object.FindObjectsOfType<CCButton>().First(b => b.ButtonID == id).gameObject;
		PointerHost.Down(button, Vector2.zero);
		PointerHost.Up(button, Vector2.zero);
		PointerHost.Click(button, Vector2.zero);
	}

	// A drag of the tool from its slot to the screen's middle, held there a while, then let go.
	static void PlayOnPet(GameItemBaseDragButton tool, float hold)
	{
		// From (100, 700) near the top left to (512, 384), the middle of a 1024x768 screen, where
		// Target's colliders stand before the main camera.
		Vector2 from = new Vector2(100, 700), to = new Vector2(512, 384);
		PointerHost.Down(tool.gameObject, from);
		PointerHost.BeginDrag(tool.gameObject, from);
		// One drag moves the whole way with delta (412, -316).
		PointerHost.Drag(tool.gameObject, to, to - from);
		// The pointer stays down for the hold, so a tool that needs time on the pet gets it here:
		// the facts use 0.5 for a tool that opens a popup and up to 7 for the heartbeat.
		Host.Run(hold);
		// Pointer up comes before end drag, the order Unity's event system sends them on release.
		PointerHost.Up(tool.gameObject, to);
		PointerHost.EndDrag(tool.gameObject, to);
		// Two more of run time after release, so whatever the tool finishes has landed before the
		// fact checks.
		Host.Run(2f);
	}

	static T ToolOf<T>() where T : GameItemBaseDragButton
	{
		// Returns the first tool of type T anywhere under the grid; each fact builds at most one
		// tool of each specific class, so this is that tool.
		return Grid.GetComponentInChildren<T>();
	}

	// The teeth brush, the ninth tool, in its slot "clinic_item (8)".
	static void TeethTool(GameObject grid)
	{
		// The brush sits one level deeper, under the slot "clinic_item (8)", so BuildClinic's
		// direct-child lookup by id does not see it; Clinic_Brush is not in ToolIDs either way.
		ClinicItemBrush brush = Tool<ClinicItemBrush>(GameWorld.Child(grid, "clinic_item (8)"), GameItemID.Clinic_Brush);
		brush.mIconImage = GameWorld.Child(brush.gameObject, "icon").AddComponent<Image>();
		brush.mToolImage = GameWorld.Child(brush.gameObject, "tool").AddComponent<Image>();
	}

	// The dialog layer: its camera looks orthographically at the DialogCanvas, one unit a pixel,
	// away from the scene.
	static readonly Vector3 Dialog = new Vector3(10000, 0, 0);

	static void DialogLayer()
	{
		Camera camera = GameObject.Find("DialogCanvas Camera").GetComponent<Camera>();
		camera.orthographic = true;
		// An orthographic size of 384 is half the 768-pixel screen height, so one world unit of
		// the dialog layer is one screen pixel.
		camera.orthographicSize = 384;
		// The dialog camera looks down +z from 100 behind the DialogCanvas.
		camera.transform.position = Dialog + new Vector3(0, 0, -100);
		GameObject.Find("DialogCanvas").transform.position = Dialog;
	}

	// A point of the dialog layer, in pixels from the middle of the screen.
	static Vector2 DialogScreen(float x, float y)
	{
		// For example, (300, -300) gives screen (812, 84), the point where TeethPopup puts the
		// brush tool.
		return new Vector2(512 + x, 384 + y);
	}

	static GameItemIDColliderObject Box(GameObject parent, string name, Vector3 pos, Vector3 size, GameItemID id, GameItemChildID child)
	{
		// Unlike Target, the box is placed by local position and given a size, so under the dialog
		// layer its size is in pixels.
		GameObject go = GameWorld.Child(parent, name);
		go.transform.localPosition = pos;
		go.AddComponent<BoxCollider>().size = size;
		GameItemIDColliderObject target = go.AddComponent<GameItemIDColliderObject>();
		target.m_GameItemID = id;
		target.m_ChildID = child;
		return target;
	}

	// "clinic_brushteeth": the dirty teeth (a 406x366 picture over the dirt collider), nine food
	// bits on them, the fifteen marks the brush sparkles near, and the electric brush.
	static GameObject TeethPopup()
	{
		GameObject popup = new GameObject("clinic_brushteeth");
		popup.AddComponent<AppModalView>();
		Texture2D dirt = new Texture2D(406, 366);
		// Every pixel starts opaque brown (alpha 1); the brush fact expects every pixel to end
		// with alpha 0.
		dirt.SetPixels(Enumerable.Repeat(new Color(0.5f, 0.4f, 0.2f, 1f), 406 * 366).ToArray());
		GameObject teeth = GameWorld.Child(popup, "teeth");
		teeth.transform.localPosition = new Vector3(0, 0, 5);
		Image image = teeth.AddComponent<Image>();
		image.sprite = Sprite.Create(dirt, new Rect(0, 0, 406, 366), new Vector2(0.5f, 0.5f));
		// The dirt collider covers the whole 406x366 picture at the picture's depth of 5.
		Box(popup, "dirt", new Vector3(0, 0, 5), new Vector3(406, 366, 1), GameItemID.None, GameItemChildID.Brush_dirty);
		// Nine 10x10 bits from x -160 to 160 in steps of 40 at y -23, with z 4 putting them one
		// unit nearer the dialog camera than the dirt.
		for (int i = 0; i < 9; i++)
			Box(GameWorld.Child(popup, "food" + i), "bit", new Vector3(-160 + 40 * i, -23, 4), new Vector3(10, 10, 1), GameItemID.Clinic_Brush, GameItemChildID.Non);
		// Fifteen empty marks from x -200 to 192 in steps of 28 along y 100.
		for (int i = 0; i < 15; i++)
			GameWorld.Child(popup, "GameObject" + i).transform.localPosition = new Vector3(-200 + 28 * i, 100, 0);
		GameObject tool = GameWorld.Child(popup, "tool_teeth");
		// The brush starts at (300, -300), which DialogScreen(300, -300) turns into the drag's
		// first screen point.
		tool.transform.localPosition = new Vector3(300, -300, 0);
		tool.AddComponent<Image>();
		ClinicTeethManager brush = tool.AddComponent<ClinicTeethManager>();
		// image2D is the teeth picture whose texture the fact reads back to check that it was
		// wiped.
		brush.image2D = image;
		brush.boneID = GameItemID.Clinic_Brush;
		brush.dirty = GameItemChildID.Brush_dirty;
		brush.m_TriggerPoint = GameWorld.Child(tool, "trigger").transform;
		brush.m_OffsetPoint = GameWorld.Child(tool, "offset").transform;
		brush.show = GameWorld.Child(tool, "show").transform;
		GameObject ele = GameWorld.Child(brush.show.gameObject, "ele");
		eleBrush blink = ele.AddComponent<eleBrush>();
		blink.image1 = GameWorld.Child(ele, "a").AddComponent<Image>();
		blink.image2 = GameWorld.Child(ele, "b").AddComponent<Image>();
		brush.star = GameWorld.Child(tool, "star").AddComponent<ParticleSystem>();
		brush.parTran = GameWorld.Child(tool, "sparkle").AddComponent<ParticleSystem>();
		popup.AddComponent<TeethPopupManger>();
		return popup;
	}

	/// <summary>
	/// Cast to the concrete ModalityManager for ShownNames and IsModalPresent; the cast throws if
	/// another IModalityManager is bound.
	/// </summary>
	static ModalityManager Popups { get { return (ModalityManager)GameWorld.Instance<IModalityManager>(); } }

	[Fact]
	public void TeethBrushedCleanFinishTheBrush()
	{
		OpenClinic(TeethTool);
		DialogLayer();
		Host.RegisterPrefab("clinic_brushteeth", TeethPopup);
		PlayOnPet(ToolOf<ClinicItemBrush>(), 0.5f);
		// Holding the brush on the pet for 0.5 is expected to open the teeth popup as the newest
		// shown.
		Assert.Equal("clinic_brushteeth", Popups.ShownNames.Last());

		ClinicTeethManager brush = Object.FindObjectOfType<ClinicTeethManager>();
		// The brushed texture is reached through Image.mainTexture, which returns the sprite's
		// texture.
		Texture2D dirt = (Texture2D)brush.image2D.mainTexture;
		// The drag starts where the brush tool stands in the dialog layer.
		Vector2 at = DialogScreen(300, -300);
		PointerHost.Down(brush.gameObject, at);
		PointerHost.BeginDrag(brush.gameObject, at);
		// Up to three sweeps over the picture, stopping early once the brush reports haveEnd.
		for (int sweep = 0; sweep < 3 && !brush.haveEnd; sweep++)
		{
			// Rows run from y -183 to 177 and columns from x -203 to 197, both in steps of 40,
			// starting at the picture's half-size edges (366 / 2, 406 / 2): 10 rows by 11 columns,
			// less the 5 skipped top-right points, gives 105 drag points per sweep.
			for (int y = -183; y <= 183; y += 40)
			{
				for (int x = -203; x <= 203; x += 40)
				{
					// The top right is left dirty: past 99.5% clean the rest clears itself.
					if (y == 177 && x > 0)
						continue;
					Vector2 to = DialogScreen(x, y);
					// Each drag's delta is from the previous point, so the moves add up along the
					// path.
					PointerHost.Drag(brush.gameObject, to, to - at);
					at = to;
				}
				// One step per row lets the frame handle that row's drags before the next.
				Host.Step();
			}
		}
		PointerHost.Up(brush.gameObject, at);
		PointerHost.EndDrag(brush.gameObject, at);
		Host.Run(3f);

		// After the release and 3 of run time, no dirt is left, every pixel is clear, the popup is
		// closed and the brush is recorded as finished.
		Assert.Equal(0, brush.dirtyCount);
		Assert.All(dirt.GetPixels(), c => Assert.Equal(0f, c.a));
		Assert.False(Popups.IsModalPresent);
		Assert.True(GameData.Instance.GetCurSceneItemFinish(GameItemID.Clinic_Brush));
		NoExceptions();
	}

	// The magnifier: its lens camera, and the hidden spot "clinic_doudou" it loads on the pet.
	static void MagnifierTool(GameObject grid)
	{
		ClinicItemMagnifie lens = Tool<ClinicItemMagnifie>(grid, GameItemID.Clinic_Zoom);
		lens.magnifier = GameWorld.Child(lens.gameObject, "magnifier").transform;
		lens.m_camera = GameWorld.Child(lens.magnifier.gameObject, "lens").AddComponent<Camera>();
		// The factory returns the collider object built by Target for Clinic_Zoom, with child Non,
		// inside a new "clinic_doudou" object.
		Host.RegisterPrefab("clinic_doudou", () => Target(new GameObject("clinic_doudou"), GameItemID.Clinic_Zoom, GameItemChildID.Non).gameObject);
	}

	// "findworm_pupup": five worms crawling over the pet's skin.
	static GameObject WormPopup()
	{
		GameObject popup = new GameObject("findworm_pupup");
		popup.AddComponent<AppModalView>();
		GameObject worms = GameWorld.Child(popup, "worms");
		// The worms object is built inactive and turned on only after every crawler has its id and
		// sprites, so they wake fully set.
		worms.SetActive(false);
		for (int i = 0; i < 5; i++)
		{
			GameObject worm = new GameObject("worm" + i, typeof(RectTransform));
			worm.transform.SetParent(worms.transform, false);
			worm.AddComponent<Image>();
			ClinicWromManager crawler = worm.AddComponent<ClinicWromManager>();
			// Worm_001 + i gives the i-th enum value after Worm_001, one per worm.
			GameWorld.Set(crawler, "m_ClinicWormID", GameItemChildID.Worm_001 + i);
			// Two blank 4x4 sprites stand in for each crawler's frames.
			GameWorld.Set(crawler, "m_WromSpriteArr", new[] { Blank(), Blank() });
		}
		worms.SetActive(true);
		GameWorld.Button(popup, GameButtonID.Popup_Close);
		// The view is added after the close button and the worms, and its background image is set
		// right after.
		ClinicFindWormPopupView view = popup.AddComponent<ClinicFindWormPopupView>();
		GameWorld.Set(view, "m_ImageBG", GameWorld.Child(popup, "bg").AddComponent<Image>());
		return popup;
	}

	static Sprite Blank()
	{
		return Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
	}

	static GameObject Particle(string name)
	{
		GameObject go = new GameObject(name);
		go.AddComponent<ParticleSystem>();
		return go;
	}

	[Fact]
	public void MagnifierFindsTheSpotAndFiveWormsFinishIt()
	{
		OpenClinic(MagnifierTool);
		Host.RegisterPrefab("findworm_pupup", WormPopup);
		Host.RegisterPrefab("Particleworm", () => Particle("Particleworm"));
		// Left null unless the signal fires; Assert.True on a bool? fails on null, so a missing
		// dispatch fails the fact.
		bool? found = null;
		GameWorld.Instance<FindWormFinishSignal>().AddListener(done => found = done);
		PlayOnPet(ToolOf<ClinicItemMagnifie>(), 0.5f);
		Assert.Equal("findworm_pupup", Popups.ShownNames.Last());

		foreach (ClinicWromManager worm in Object.FindObjectsOfType<ClinicWromManager>())
		{
			// Each worm is caught by a click at zero, with 0.2 of run time between clicks.
			PointerHost.Click(worm.gameObject, Vector2.zero);
			Host.Run(0.2f);
		}
		Host.Run(2f);
		// Catching all five is expected to report found, close the popup, bring the bar to 20% and
		// finish the magnifier.
		Assert.True(found);
		Assert.False(Popups.IsModalPresent);
		Assert.Equal("20%", Bar.label_Value.text);
		Assert.True(GameData.Instance.GetCurSceneItemFinish(GameItemID.Clinic_Zoom));
		NoExceptions();
	}

	// The x-ray: its viewer holds the three bones one of which is hurt, all under the screen's middle.
	static void XrayTool(GameObject grid)
	{
		ClinicItemXray xray = Tool<ClinicItemXray>(grid, GameItemID.Clinic_Xray);
		// The viewer hangs on the canvas; its background holds three 60x60 bones, all at the
		// background's origin, with ids Xray_001 to Xray_003.
		GameObject viewer = GameWorld.Child(Canvas, "xray");
		xray.xRayMgr = viewer.AddComponent<ClinicXrayManager>();
		GameObject bg = GameWorld.Child(viewer, "background");
		xray.xRayMgr.xRayBackground = bg.transform;
		GameWorld.Set(xray.xRayMgr, "Star", GameWorld.Child(viewer, "star"));
		GameWorld.Set(xray.xRayMgr, "mBones", Enumerable.Range(0, 3).Select(i =>
			Box(bg, "bone" + i, Vector3.zero, new Vector3(60, 60, 1), GameItemID.Clinic_Xray, GameItemChildID.Xray_001 + i)).ToArray());
		GameWorld.Child(Canvas, "tool");
	}

	// "RepairBone00N": five pieces below and the five places they belong above.
	static GameObject RepairPopup(string name)
	{
		GameObject popup = new GameObject(name);
		popup.AddComponent<AppModalView>();
		// Place i stands at (-200 + 100i, 150) and piece i at (-200 + 100i, -250), so every
		// piece's place is exactly 400 straight above it.
		for (int i = 0; i < 5; i++)
		{
			GameItemChildID id = GameItemChildID.Xray_001 + i;
			Box(popup, "place" + i, new Vector3(-200 + 100 * i, 150, 0), new Vector3(40, 40, 1), GameItemID.None, id);
			GameObject piece = GameWorld.Child(popup, "piece" + i);
			piece.transform.localPosition = new Vector3(-200 + 100 * i, -250, 0);
			ClinicXRayBoneDragButton bone = piece.AddComponent<ClinicXRayBoneDragButton>();
			bone.boneID = id;
			// The target position is the same local point as the matching place's box.
			bone.targetPosition = new Vector3(-200 + 100 * i, 150, 0);
		}
		GameWorld.Button(popup, GameButtonID.Popup_Close);
		popup.AddComponent<ClinicXrayMachinePopupView>();
		return popup;
	}

	static string OpenXray()
	{
		OpenClinic(XrayTool);
		DialogLayer();
		// All three repair popups are registered because the fact accepts any of them; each loop
		// pass gets its own name variable, so each factory builds its own name.
		foreach (string name in new[] { "RepairBone001", "RepairBone002", "RepairBone003" })
			Host.RegisterPrefab(name, () => RepairPopup(name));
		Host.RegisterPrefab("ParticleBone", () => Particle("ParticleBone"));
		PlayOnPet(ToolOf<ClinicItemXray>(), 0.5f);
		// Null when nothing has been shown, so StartsWith fails rather than throwing on an index.
		return Popups.ShownNames.LastOrDefault();
	}

	[Fact]
	public void XrayFindsTheHurtBoneAndFivePiecesMendIt()
	{
		Assert.StartsWith("RepairBone00", OpenXray());
		bool? mended = null;
		// Null until the signal fires; Assert.True fails on null as well as on false.
		GameWorld.Instance<XrayFinishSingnal>().AddListener(done => mended = done);
		foreach (ClinicXRayBoneDragButton piece in Object.FindObjectsOfType<ClinicXRayBoneDragButton>())
		{
			// The piece's index comes from its id's distance from Xray_001; for Xray_003 the index
			// is 2, from is DialogScreen(0, -250) = (512, 134) and to is (512, 534), the place
			// above it.
			Vector2 from = DialogScreen(-200 + 100 * (piece.boneID - GameItemChildID.Xray_001), -250);
			Vector2 to = from + new Vector2(0, 400);
			PointerHost.Down(piece.gameObject, from);
			PointerHost.BeginDrag(piece.gameObject, from);
			PointerHost.Drag(piece.gameObject, to, to - from);
			PointerHost.Up(piece.gameObject, to);
			PointerHost.EndDrag(piece.gameObject, to);
			Host.Run(0.2f);
		}
		Host.Run(2f);
		Assert.True(mended);
		Assert.False(Popups.IsModalPresent);
		Assert.Equal("20%", Bar.label_Value.text);
		Assert.True(GameData.Instance.GetCurSceneItemFinish(GameItemID.Clinic_Xray));
		NoExceptions();
	}

	[Fact]
	public void XrayClosedEarlyResetsTheTool()
	{
		OpenXray();
		ClinicItemXray xray = ToolOf<ClinicItemXray>();
		// While the repair popup is open, the x-ray tool's image is off; closing early is expected
		// to turn it back on with no progress added.
		Assert.False(xray.GetComponent<Image>().enabled);
		Click(GameButtonID.Popup_Close);
		Host.Run(2f);
		Assert.False(Popups.IsModalPresent);
		Assert.True(xray.GetComponent<Image>().enabled);
		Assert.Equal("0%", Bar.label_Value.text);
		// Played again, it finds the bone again.
		PlayOnPet(xray, 0.5f);
		// Played again, the tool opens a second popup, two shown in all.
		Assert.Equal(2, Popups.ShownNames.Count);
		NoExceptions();
	}

	// A mark the tools load on the pet: the prefab's root with the marked collider inside, at a
	// place the main camera sees.
	static void RegisterMark(string name, Vector3 pos, GameItemID id, GameItemChildID child)
	{
		// Each load runs the factory again and builds a fresh root named after the prefab, with
		// the marked collider as its child.
		Host.RegisterPrefab(name, () =>
		{
			GameObject root = new GameObject(name);
			GameItemIDColliderObject mark = Target(root, id, child);
			// The mark is placed by local position inside its root.
			mark.transform.localPosition = pos;
			mark.gameObject.AddComponent<MeshRenderer>();
			return root;
		});
	}

	static Vector2 OnScreen(Vector3 world)
	{
		// Projects through the main camera; the z of the screen point is dropped when it becomes a
		// Vector2.
		return Camera.main.WorldToScreenPoint(world);
	}

	// The spray, and the three scary spots it loads on the pet.
	static void SprayTool(GameObject grid)
	{
		ClinicItemScary spray = Tool<ClinicItemScary>(grid, GameItemID.Clinic_Spary);
		spray.particleObj = GameWorld.Child(spray.gameObject, "spray");
		GameWorld.Set(spray, "m_ParticleSystem", spray.particleObj.AddComponent<ParticleSystem>());
		// Loads "clinic_scary001" to "clinic_scary003" at x -1, 0 and 1, at depth 5, with ids
		// Scary_001 to Scary_003.
		for (int i = 0; i < 3; i++)
			RegisterMark("clinic_scary00" + (i + 1), new Vector3(-1 + i, 0, 5), GameItemID.Clinic_Spary, GameItemChildID.Scary_001 + i);
	}

	[Fact]
	public void ThreeSpotsSprayedAwayFinishTheSpray()
	{
		OpenClinic(SprayTool);
		ClinicItemScary spray = ToolOf<ClinicItemScary>();
		Vector2 at = new Vector2(100, 700);
		PointerHost.Down(spray.gameObject, at);
		PointerHost.BeginDrag(spray.gameObject, at);
		// The pointer stays down while the spray moves onto each spot in turn, resting 1.5 on
		// each.
		for (int i = 0; i < 3; i++)
		{
			Vector2 to = OnScreen(new Vector3(-1 + i, 0, 5));
			PointerHost.Drag(spray.gameObject, to, to - at);
			at = to;
			Host.Run(1.5f);
		}
		PointerHost.Up(spray.gameObject, at);
		PointerHost.EndDrag(spray.gameObject, at);
		Host.Run(2f);
		// No Clinic_Spary collider is left anywhere, while the Scary_Bone the marks load under is
		// still there.
		Assert.Empty(Object.FindObjectsOfType<GameItemIDColliderObject>().Where(m => m.m_GameItemID == GameItemID.Clinic_Spary));
		Assert.NotNull(GameObject.FindWithTag("Scary_Bone"));
		Assert.Equal("14%", Bar.label_Value.text);
		Assert.True(GameData.Instance.GetCurSceneItemFinish(GameItemID.Clinic_Spary));
		NoExceptions();
	}

	// The tweezers, the dish they drop thorns in, and the five thorns they load on the pet.
	static void ClipTool(GameObject grid)
	{
		ClinicItemClip clip = Tool<ClinicItemClip>(grid, GameItemID.Clinic_Clip);
		GameObject dish = GameWorld.Child(Canvas, "dish");
		// The dish's collider is 120x120 canvas units, which is 120x120 pixels on the canvas.
		dish.AddComponent<BoxCollider>().size = new Vector3(120, 120, 1);
		clip.plateMgr = dish.AddComponent<ClinicPlateManager>();
		clip.plateMgr.thornFirst = GameWorld.Child(dish, "thorn1");
		clip.plateMgr.thornSecond = GameWorld.Child(dish, "thorn2");
		clip.plateMgr.thornThird = GameWorld.Child(dish, "thorn3");
		clip.plateMgr.thornFourth = GameWorld.Child(dish, "thorn4");
		clip.plateMgr.thornFifth = GameWorld.Child(dish, "thorn5");
		for (int i = 0; i < 5; i++)
			RegisterMark("clinic_thron00" + (i + 1), ThornAt(i), GameItemID.Clinic_Clip, GameItemChildID.thron_001 + i);
	}

	static Vector3 ThornAt(int i)
	{
		// Five points 0.8 apart, from x -1.6 to 1.6, at y 1 and depth 5.
		return new Vector3(-1.6f + 0.8f * i, 1, 5);
	}

	[Fact]
	public void FiveThornsPulledIntoTheDishFinishTheTweezers()
	{
		OpenClinic(ClipTool);
		ClinicItemClip clip = ToolOf<ClinicItemClip>();
		ClinicPlateManager dish = clip.plateMgr;
		Vector2 at = new Vector2(100, 700);
		PointerHost.Down(clip.gameObject, at);
		PointerHost.BeginDrag(clip.gameObject, at);
		for (int i = 0; i < 5; i++)
		{
			// Each thorn is reached with 0.4 of run time to pick it up, then dragged to the dish's
			// screen point through the UI camera and held 0.6 to drop it.
			Vector2 thorn = OnScreen(ThornAt(i));
			PointerHost.Drag(clip.gameObject, thorn, thorn - at);
			Host.Run(0.4f);
			Vector2 inDish = GameMainController.UICamera.WorldToScreenPoint(dish.transform.position);
			PointerHost.Drag(clip.gameObject, inDish, inDish - thorn);
			at = inDish;
			Host.Run(0.6f);
		}
		PointerHost.Up(clip.gameObject, at);
		PointerHost.EndDrag(clip.gameObject, at);
		Host.Run(2f);
		// The true argument includes inactive objects, so the pulled thorns still count: exactly
		// five are expected, all of them turned off.
		GameItemIDColliderObject[] thorns = GameObject.FindWithTag("Scary_Bone").GetComponentsInChildren<GameItemIDColliderObject>(true);
		Assert.Equal(5, thorns.Length);
		Assert.All(thorns, thorn => Assert.False(thorn.gameObject.activeSelf));
		Assert.True(dish.thornFifth.activeSelf);
		Assert.Equal("14%", Bar.label_Value.text);
		Assert.True(GameData.Instance.GetCurSceneItemFinish(GameItemID.Clinic_Clip));
		NoExceptions();
	}

	[Fact]
	public void ADoneClinicShowsItsChecklistWinsAndEndsAtTheMap()
	{
		OpenClinic(MeasureTools);
		// The checklist popup is built by FeedTests with the eight ToolIDs in order.
		Host.RegisterPrefab("clinic_check_popup", () => FeedTests.CheckPopup("clinic_check_popup", ToolIDs));
		Host.RegisterPrefab("scene_gift_canvas", () =>
		{
			GameObject gift = new GameObject("scene_gift_canvas");
			gift.AddComponent<Canvas>();
			gift.AddComponent<SceneSendGift>();
			return gift;
		});
		PlayOnPet(ToolOf<ClinicItemPill>(), 2f);
		Click(GameButtonID.Scene_Check);
		Host.Run(1f);
		Assert.Equal("clinic_check_popup", Popups.ShownNames.Last());
		GameCheckPopupView check = Object.FindObjectOfType<GameCheckPopupView>();
		Assert.Equal("13%", check.ProcressText.text);
		// Each row's Image is compared in ToolIDs order: only the pill's row is expected lit.
		Assert.Equal(ToolIDs.Select(id => id == GameItemID.Clinic_Pill),
			check.GetComponentsInChildren<GameCheckListItem>().Select(item => item.GetComponent<Image>().enabled));
		Click(GameButtonID.Popup_Close);
		Host.Run(1f);
		Assert.False(Popups.IsModalPresent);

		// The stars of the other tools, as they send them when finished.
		GameWorld.Instance<ProcessBarAddSignal>().Dispatch(92);
		Host.Run(0.5f);
		Assert.Equal("100%", Bar.label_Value.text);
		CCCharacterControl pet = GameWorld.Instance<CCCharacterManager>().TargetCharacter;
		// At 100% the pet is expected to be playing the clinic win animation.
		Assert.True(pet.GetComponent<Animation>().IsPlaying(GameData.Instance.CA_Clinic_win.AnimName));
		// The main camera's place is kept here so the asserts below can see it has moved after 5
		// of run time.
		Vector3 cameraAt = Camera.main.transform.position;
		Host.Run(5f);
		Assert.Equal(SceneStatus.Complete, GameMainController.SceneStaus);
		Assert.NotEqual(cameraAt, Camera.main.transform.position);

		// The photo saved and closed, the clinic ends at the Map.
		GameWorld.Instance<SaveAndClosePhotoPopupSignal>().Dispatch();
		Host.Run(2f);
		Assert.Equal("HomeSelect", Application.loadedLevelName);
		NoExceptions();
	}

	[Fact]
	public void WorkLeftUndoneFinishesNothing()
	{
		// Both the tweezers and the magnifier are built into the one grid.
		OpenClinic(grid => { ClipTool(grid); MagnifierTool(grid); });
		Host.RegisterPrefab("findworm_pupup", WormPopup);
		Host.RegisterPrefab("Particleworm", () => Particle("Particleworm"));

		// A thorn picked and let go outside the dish goes back into the pet.
		ClinicItemClip clip = ToolOf<ClinicItemClip>();
		Vector2 from = new Vector2(100, 700), thorn = OnScreen(ThornAt(0));
		PointerHost.Down(clip.gameObject, from);
		PointerHost.BeginDrag(clip.gameObject, from);
		PointerHost.Drag(clip.gameObject, thorn, thorn - from);
		Host.Run(0.4f);
		// After 0.4 on the thorn, the dish's first thorn is still hidden: the thorn is picked up
		// but not yet dropped in.
		Assert.False(clip.plateMgr.thornFirst.activeSelf);
		// Released on the thorn itself, outside the dish.
		PointerHost.Up(clip.gameObject, thorn);
		PointerHost.EndDrag(clip.gameObject, thorn);
		Host.Run(2f);
		// Only the tweezer marks are counted; all five are expected active again.
		GameItemIDColliderObject[] thorns = GameObject.FindWithTag("Scary_Bone").GetComponentsInChildren<GameItemIDColliderObject>(true)
			.Where(m => m.m_GameItemID == GameItemID.Clinic_Clip).ToArray();
		Assert.Equal(5, thorns.Length);
		Assert.All(thorns, t => Assert.True(t.gameObject.activeSelf));

		// The worm popup closed with two worms caught: not found; the caught ones stay gone.
		bool? found = null;
		GameWorld.Instance<FindWormFinishSignal>().AddListener(done => found = done);
		PlayOnPet(ToolOf<ClinicItemMagnifie>(), 0.5f);
		// Only two of the five worms are caught.
		foreach (ClinicWromManager worm in Object.FindObjectsOfType<ClinicWromManager>().Take(2))
		{
			PointerHost.Click(worm.gameObject, Vector2.zero);
			Host.Run(0.2f);
		}
		Click(GameButtonID.Popup_Close);
		Host.Run(2f);
		// Assert.False on a bool? fails on null too, so the signal has to fire and report false.
		Assert.False(found);
		Assert.False(Popups.IsModalPresent);
		PlayOnPet(ToolOf<ClinicItemMagnifie>(), 0.5f);
		// Played again, the popup holds three crawlers: the five less the two caught.
		Assert.Equal(3, Object.FindObjectsOfType<ClinicWromManager>().Length);

		Assert.Equal("0%", Bar.label_Value.text);
		Assert.False(GameData.Instance.GetCurSceneItemFinish(GameItemID.Clinic_Clip));
		Assert.False(GameData.Instance.GetCurSceneItemFinish(GameItemID.Clinic_Zoom));
		NoExceptions();
	}

	[Fact]
	public void ToolPagesTurnByButtonAndWhenAPageIsDone()
	{
		// Three of the four first-page tools are recorded done before entry, so the pill is the
		// only one left on that page.
		OpenClinic(MeasureTools, GameItemID.Clinic_Temp, GameItemID.Clinic_Heart, GameItemID.Clinic_Inject);
		Assert.Equal("Clinic", Application.loadedLevelName);
		Click(GameButtonID.Grid_Next);
		Host.Run(0.5f);
		// Checked to one decimal place: the grid is expected to settle at the second page's 1058
		// after 0.5.
		Assert.Equal(1058f, Grid.transform.localPosition.y, 1);
		Click(GameButtonID.Grid_Prev);
		Host.Run(0.5f);
		Assert.Equal(280f, Grid.transform.localPosition.y, 1);

		// The last tool of the first page done: it turns to the second by itself.
		PlayOnPet(ToolOf<ClinicItemPill>(), 2f);
		Assert.Equal(1058f, Grid.transform.localPosition.y, 1);
		NoExceptions();
	}

	[Fact]
	public void MeasuresAndDosesFinishOnThePet()
	{
		OpenClinic(MeasureTools);
		// Holds differ by tool: 3 for the thermometer, 7 for the heartbeat, and 2 each for the
		// injection and the pill; the bar is expected to rise 8 points a tool.
		PlayOnPet(ToolOf<ClinicItemThermometer>(), 3f);
		Assert.Equal("8%", Bar.label_Value.text);
		PlayOnPet(ToolOf<ClinicItemHeartRate>(), 7f);
		Assert.Equal("16%", Bar.label_Value.text);
		PlayOnPet(ToolOf<ClinicItemInject>(), 2f);
		Assert.Equal("24%", Bar.label_Value.text);
		PlayOnPet(ToolOf<ClinicItemPill>(), 2f);
		Assert.Equal("32%", Bar.label_Value.text);
		foreach (GameItemID id in new[] { GameItemID.Clinic_Temp, GameItemID.Clinic_Heart, GameItemID.Clinic_Inject, GameItemID.Clinic_Pill })
			Assert.True(GameData.Instance.GetCurSceneItemFinish(id));
		NoExceptions();
	}

	[Fact]
	public void ATapOnTheClinicPetPlaysItsReaction()
	{
		GameWorld.Start();
		BillingService.PaidForTests = true;
		// The pet comes from FeedTests' touchable player rather than MakePet.
		FeedTests.RegisterTouchablePlayer();
		// An empty action rather than null, so any earlier fact's tools are not reused and the
		// grid holds only the plain tools.
		AddTools = grid => { };
		Host.RegisterScene("Clinic", BuildClinic);
		GameMainController.EnterScene(GameSceneID.Clinic);
		Host.Run(1.5f);
		// The tap lands at (0.6, 1.1, 0) on the pet and is expected to play the clinic touch
		// reaction.
		Assert.True(FeedTests.TapPlays(GameWorld.Instance<CCCharacterManager>().TargetCharacter, new Vector3(0.6f, 1.1f, 0), GameData.Instance.CA_Clinic_Touch));
		NoExceptions();
	}
}
