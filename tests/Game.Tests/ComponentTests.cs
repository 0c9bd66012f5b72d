/*
 * Tests for the game's scene behaviours: each one builds GameObjects as a scene or prefab would
 * hold them, drives time with Host.Step and Host.Run and input with PointerHost, then checks
 * transforms, images, materials and flags. Tests begin with either GameWorld.Start or Host.Reset
 * before building anything. Objects are often created inactive so that private fields can be set
 * through GameWorld.Set before Unity runs Awake and OnEnable on activation. Tests that end in
 * NoException also fail on any exception a component logged to Host.Log during those steps, even
 * if none reached the test.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TabTale;
using TabTale.Zenmenia;
using Xunit;

// The behaviours that scenes and prefabs attach, each built as a scene would hold it.
public class ComponentTests
{
	/// <summary>
	/// Scans every captured log line, so an exception a component logs inside Update fails the test
	/// even though the test itself never sees it thrown.
	/// </summary>
	static void NoException()
	{
		Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception:"));
	}

	/// <summary>
	/// Absolute tolerance of 0.1 either way, because frame-stepped tweens rarely land exactly on a
	/// value: Near(1f, 1.07f) passes, Near(1f, 1.15f) fails.
	/// </summary>
	static void Near(float expected, float actual)
	{
		Assert.InRange(actual, expected - 0.1f, expected + 0.1f);
	}

	// A radio button that only its menu selects (the party tabs also unselect each other).
	class Choice : MonoBehaviour, IRadioButton
	{
		/// <summary>
		/// Changes only through SetSelected and SetUnSelected, since Choice has no click handling;
		/// only the menu's signal can select it.
		/// </summary>
		bool selected;
		public void SetSelected() { selected = true; }
		public void SetUnSelected() { selected = false; }
		public bool GetSelectedState() { return selected; }
	}

	/// <summary>
	/// The menu stays inactive while both children get their T, so CCRadioMenu's Awake and OnEnable
	/// run only at activation, with both buttons already in place; Host.Step then runs one frame.
	/// </summary>
	static T[] RadioMenu<T>() where T : Component
	{
		GameObject menu = new GameObject("Menu");
		menu.SetActive(false);
		T[] buttons = { GameWorld.Child(menu, "First").AddComponent<T>(), GameWorld.Child(menu, "Second").AddComponent<T>() };
		menu.AddComponent<CCRadioMenu>();
		menu.SetActive(true);
		Host.Step();
		return buttons;
	}

	// Two menus: the party's tabs, clicked, and a menu of plain buttons; each keeps one choice of its own.
	[Fact]
	public void RadioMenusEachKeepOneChoice()
	{
		GameWorld.Start();
		PartyCategoryButton[] tabs = RadioMenu<PartyCategoryButton>();
		Choice[] choices = RadioMenu<Choice>();

		// Clicking the tabs goes through PointerHost; the plain Choice buttons below are selected
		// only by dispatching the shared RadioMenuSignal.
		PointerHost.Click(tabs[0].gameObject, Vector2.zero);
		PointerHost.Click(tabs[1].gameObject, Vector2.zero);
		Assert.True(tabs[1].GetSelectedState());
		Assert.False(tabs[0].GetSelectedState());
		RadioMenuSignal selected = GameWorld.Instance<RadioMenuSignal>();
		selected.Dispatch(choices[0]);
		selected.Dispatch(choices[1]);
		Assert.True(choices[1].GetSelectedState());
		Assert.False(choices[0].GetSelectedState());
		// The tab chosen earlier is still selected after the other menu's dispatches, so one
		// menu's signal does not unselect another menu's buttons.
		Assert.True(tabs[1].GetSelectedState());
		NoException();
	}

	[Fact]
	public void NextButtonPopsInPulsesAndHoldsWhilePressed()
	{
		GameWorld.Start();
		SceneNextButton next = new GameObject("Next").AddComponent<SceneNextButton>();
		Host.Step();
		// Show starts the pop-in from a scale of zero; about 1.05 s later the scale is near 1, and
		// afterwards it pulses somewhere between 1.01 and 1.1.
		next.Show();
		Assert.Equal(Vector3.zero, next.transform.localScale);
		Host.Run(1.05f);
		Near(1f, next.transform.localScale.x);
		Host.Run(0.5f);
		Assert.InRange(next.transform.localScale.x, 1.01f, 1.1f);

		// While the pointer is held down the pulse pauses: the scale read at the press stays
		// within 0.1 for half a second.
		PointerHost.Down(next.gameObject, Vector2.zero);
		float held = next.transform.localScale.x;
		Host.Run(0.5f);
		Near(held, next.transform.localScale.x);
		// Release resets the scale to about 1, and one second later the pulse has grown it back to
		// about 1.1.
		PointerHost.Up(next.gameObject, Vector2.zero);
		Near(1f, next.transform.localScale.x);
		Host.Run(1f);
		Near(1.1f, next.transform.localScale.x);

		int clicks = 0;
		next.onClick += b => clicks++;
		// While disabled, a click does not reach onClick: the count stays 0 and becomes 1 only
		// after SetEnable(true).
		next.SetEnable(false);
		PointerHost.Click(next.gameObject, Vector2.zero);
		Assert.Equal(0, clicks);
		next.SetEnable(true);
		PointerHost.Click(next.gameObject, Vector2.zero);
		Assert.Equal(1, clicks);
		NoException();
	}

	// A drag item grows while pressed and lets go of the press when the drag begins.
	[Fact]
	public void DragItemGrowsWhilePressedAndLetsGoWhenDragged()
	{
		GameWorld.Start();
		GameWorld.Scene();
		// GameWorld.Scene is called first, and only then is GameMainController.Canvas_UI used as
		// the item's parent.
		CCDragButton item = GameWorld.Child(GameMainController.Canvas_UI, "Item").AddComponent<CCDragButton>();
		Host.Step();
		bool? pressed = null;
		item.onPress = (b, press) => pressed = press;
		// A press grows the item to about 1.1; the drag from (100,100) to (300,200), a delta of
		// (200,100), makes onPress report false and shrinks it back to about 1.
		PointerHost.Down(item.gameObject, new Vector2(100, 100));
		Near(1.1f, item.transform.localScale.x);
		PointerHost.BeginDrag(item.gameObject, new Vector2(100, 100));
		PointerHost.Drag(item.gameObject, new Vector2(300, 200), new Vector2(200, 100));
		Assert.False(pressed);
		Near(1f, item.transform.localScale.x);
		// Up comes before EndDrag; a further second of frames must log no exception after the drag
		// ends.
		PointerHost.Up(item.gameObject, new Vector2(300, 200));
		PointerHost.EndDrag(item.gameObject, new Vector2(300, 200));
		Host.Run(1f);
		NoException();
	}

	// A checklist of ten items, three of them finished.
	[Fact]
	public void ChecklistShowsTheShareOfFinishedItems()
	{
		GameWorld.Start();
		// Skip(1) leaves out the enum's first value; the next ten ids form the checklist.
		GameItemID[] ids = ((GameItemID[])System.Enum.GetValues(typeof(GameItemID))).Skip(1).Take(10).ToArray();
		// The popup is built by a registered factory, so ShowPopup("check_popup") instantiates
		// FeedTests.CheckPopup with exactly these ten ids.
		Host.RegisterPrefab("check_popup", () => FeedTests.CheckPopup("check_popup", ids));
		foreach (GameItemID id in ids.Take(3))
			GameData.Instance.SetCurSceneItemFinish(id);
		GameMainController.Instance.ShowPopup("check_popup");
		Host.Step();
		GameCheckPopupView check = Object.FindObjectOfType<GameCheckPopupView>();
		// Three finished out of ten gives 3/10: the label reads "30%" and the fill amount is about
		// 0.3.
		Assert.Equal("30%", check.ProcressText.text);
		Near(0.3f, check.ProcressImage.fillAmount);
		NoException();
	}

	[Fact]
	public void LoopingTweensRunAndStartOverAfterADisable()
	{
		Host.Reset();
		GameObject scaled = new GameObject("Scaled");
		// Inactive while initScale, targetScale, time and the loop flags are set, so the tween
		// first starts with these values.
		scaled.SetActive(false);
		TweenAllScale scale = scaled.AddComponent<TweenAllScale>();
		scale.initScale = Vector3.one;
		scale.targetScale = Vector3.one * 2f;
		scale.time = 1f;
		scale.isPingPong = true;
		scale.isLoop = true;
		GameObject faded = new GameObject("Faded", typeof(RectTransform), typeof(Image));
		faded.SetActive(false);
		TweenColor color = faded.AddComponent<TweenColor>();
		color.initColor = Color.white;
		color.targetColor = Color.clear;
		color.time = 1f;
		GameObject panel = new GameObject("Panel");
		GameObject guide = new GameObject("Guide");
		guide.SetActive(false);
		// The guide moves and turns the panel given in needRootePanl, not its own object, so the
		// asserts read the panel's transform.
		GameWorld.Set(guide.AddComponent<GuideSpinRotate>(), "needRootePanl", panel.transform);
		GameObject pulsing = new GameObject("Pulsing");
		pulsing.AddComponent<RandomScal>();
		GameObject balloon = new GameObject("Balloon");
		balloon.AddComponent<balloonAnimation>();
		scaled.SetActive(true);
		faded.SetActive(true);
		guide.SetActive(true);

		// At 0.82 s the panel is between -5 and 0 on x and turned 300 to 320 degrees on z.
		Host.Run(0.82f);
		Assert.InRange(panel.transform.localPosition.x, -5f, 0f);
		Assert.InRange(panel.transform.localEulerAngles.z, 300f, 320f);
		// At 0.94 s both one-second tweens are within 0.1 of their targets: scale about 2, alpha
		// about 0.
		Host.Run(0.12f);
		Near(2f, scaled.transform.localScale.x);
		Near(0f, faded.GetComponent<Image>().color.a);
		// At 1.54 s the RandomScal object is near 0.8, the panel has moved to 55–65 on x, and the
		// balloon has risen above y 0.01.
		Host.Run(0.6f);
		Near(0.8f, pulsing.transform.localScale.x);
		Assert.InRange(panel.transform.localPosition.x, 55f, 65f);
		Assert.True(balloon.transform.localPosition.y > 0.01f);
		// At 1.94 s the ping-pong has run most of its way back, leaving the scale near 1.
		Host.Run(0.4f);
		Near(1f, scaled.transform.localScale.x);

		// At 2.44 s the tween is mid-cycle; disabling and enabling sets the scale exactly back to
		// initScale and restarts, reaching about 2 after another 0.98 s.
		Host.Run(0.5f);
		scaled.SetActive(false);
		scaled.SetActive(true);
		Assert.Equal(Vector3.one, scaled.transform.localScale);
		Host.Run(0.98f);
		Near(2f, scaled.transform.localScale.x);
		NoException();
	}

	[Fact]
	public void SpriteFramesAdvanceLoopOrStopAndNeedAnImage()
	{
		Host.Reset();
		Sprite[] frames = { Resources.Load<Sprite>("f0"), Resources.Load<Sprite>("f1"), Resources.Load<Sprite>("f2") };
		GameObject looping = new GameObject("Looping", typeof(RectTransform), typeof(Image));
		looping.SetActive(false);
		SpriteAnimationControl loop = looping.AddComponent<SpriteAnimationControl>();
		// With three frames at speed 10, the asserts expect frame 1 at 0.15 s and, by 0.35 s, a
		// wrap back to frame 0 for Loop.
		GameWorld.Set(loop, "mSprites", frames);
		GameWorld.Set(loop, "mAnimSpeed", 10f);
		loop.mCurAnimWrap = SpriteAnimationControl.AnimWrapModel.Loop;
		loop.mIsCanPlay = true;
		// The clone is made while the source is inactive, so it starts inactive with the same
		// sprites, speed and play flag; only its wrap mode is changed to Once.
		GameObject once = Object.Instantiate(looping);
		once.GetComponent<SpriteAnimationControl>().mCurAnimWrap = SpriteAnimationControl.AnimWrapModel.Once;
		// Bare has no Image; the last assert expects its SpriteAnimationControl to be gone after
		// the frames run.
		GameObject bare = new GameObject("Bare");
		bare.AddComponent<SpriteAnimationControl>();
		looping.SetActive(true);
		once.SetActive(true);

		Host.Run(0.15f, 0.05f);
		Assert.Equal(1, loop.mCurFramIndex);
		Assert.Same(frames[1], looping.GetComponent<Image>().sprite);
		Host.Run(0.2f, 0.05f);
		Assert.Equal(0, loop.mCurFramIndex);
		Assert.True(loop.IsPlaying);
		// Once stops on the last frame, frames[2], and reports that it is no longer playing.
		Assert.Same(frames[2], once.GetComponent<Image>().sprite);
		Assert.False(once.GetComponent<SpriteAnimationControl>().IsPlaying);
		Assert.Null(bare.GetComponent<SpriteAnimationControl>());
	}

	[Fact]
	public void UnscaledWaitRunsWhileTimeIsStopped()
	{
		Host.Reset();
		bool done = false;
		// The coroutine starts before timeScale is set to 0; CCWait must still finish on real
		// elapsed time, after 1.9 s but by 2.1 s.
		new GameObject("Waiter").AddComponent<Waiter>().StartCoroutine(Wait(2f, () => done = true));
		Time.timeScale = 0f;
		Host.Run(1.9f);
		Assert.False(done);
		Host.Run(0.2f);
		Assert.True(done);
	}

	/// <summary>
	/// Yields one CCWait, then calls the callback, so the flag changes only when the wait is over.
	/// </summary>
	static IEnumerator Wait(float seconds, System.Action then)
	{
		yield return new CCWait(seconds);
		then();
	}

	/// <summary>
	/// An empty behaviour that only hosts StartCoroutine.
	/// </summary>
	class Waiter : MonoBehaviour
	{
	}

	// On Android, where the logo reads the device's locale.
	[Fact]
	public void LogoAndTextFollowTheLanguage()
	{
		GameWorld.Start();
		Host.SetPlatform(RuntimePlatform.Android);
		Host.SetLanguage(SystemLanguage.Chinese);
		GameObject chinese = new GameObject("LogoChinese", typeof(RectTransform), typeof(Image));
		chinese.SetActive(false);
		// IsChinese is set while the object is inactive; the logo that does not set it is
		// activated at once.
		chinese.AddComponent<GameInitLogoView>().IsChinese = true;
		GameObject other = new GameObject("Logo", typeof(RectTransform), typeof(Image));
		other.AddComponent<GameInitLogoView>();
		chinese.SetActive(true);
		GameObject label = new GameObject("Label", typeof(RectTransform), typeof(Text));
		// The Text's starting content acts as the key: GameUILocalizeView replaces "txt_title"
		// with GameLocalization.Get("txt_title").
		label.GetComponent<Text>().text = "txt_title";
		label.AddComponent<GameUILocalizeView>();
		GameObject icon = new GameObject("Icon", typeof(RectTransform), typeof(Image));
		// For an Image the key's localised value is a Resources path, loaded as the sprite.
		icon.AddComponent<GameUILocalizeView>().key = "UI/title_icon";
		Host.Step();
		// With Android reporting Chinese, the logo marked IsChinese shows its Image and the other
		// logo hides its own.
		Assert.True(chinese.GetComponent<Image>().enabled);
		Assert.False(other.GetComponent<Image>().enabled);
		Assert.Equal(GameLocalization.Get("txt_title"), label.GetComponent<Text>().text);
		Assert.Same(Resources.Load<Sprite>(GameLocalization.Get("UI/title_icon")), icon.GetComponent<Image>().sprite);

		// Re-enabling localises again from the key, overwriting "changed", so the key is not
		// re-read from the current text.
		label.GetComponent<Text>().text = "changed";
		label.SetActive(false);
		label.SetActive(true);
		Assert.Equal(GameLocalization.Get("txt_title"), label.GetComponent<Text>().text);
		NoException();
	}

	[Fact]
	public void EffectsRemoveThemselvesWhenDone()
	{
		Host.Reset();
		GameObject animated = new GameObject("Animated");
		// The object playing "pop" is destroyed once its animation ends, while Still, which has no
		// Animation, survives.
		animated.AddComponent<Animation>().Play("pop");
		animated.AddComponent<AnimationDestory>();
		GameObject still = new GameObject("Still");
		still.AddComponent<AnimationDestory>();
		GameObject sparks = new GameObject("Sparks");
		ParticleSystem particles = sparks.AddComponent<ParticleSystem>();
		sparks.AddComponent<ParticleAutoDestory>();
		Host.Run(0.5f);
		Assert.True(animated != null);
		Assert.True(sparks != null);
		// Particles are stopped after 0.5 s; the object is gone 0.6 s later. The == null checks
		// use Unity's destroyed-object equality.
		particles.Stop();
		Host.Run(0.6f);
		Assert.True(animated == null);
		Assert.True(sparks == null);
		Assert.True(still != null);
	}

	/// <summary>
	/// An empty subclass, added to the label so ModifyMesh can be called with its default settings.
	/// </summary>
	class VerticalGradient : Gradient
	{
	}

	[Fact]
	public void ColourAndTextureEffectsChangeTheirMaterials()
	{
		Host.Reset();
		Color red = new Color(1, 0, 0, 1), blue = new Color(0, 0, 1, 1);
		GameObject lights = new GameObject("Lights");
		GameWorld.Set(lights.AddComponent<RandomChangeMashColor>(), "m_Colors", new[] { red, blue });
		MeshRenderer bulb = GameWorld.Child(lights, "Bulb").AddComponent<MeshRenderer>();
		bulb.sharedMaterial = new Material(Shader.Find("Tint"));
		bulb.sharedMaterial.SetColor("_TintColor", new Color(1, 1, 1, 0.5f));

		GameObject lamp = new GameObject("Lamp");
		MeshRenderer lampRenderer = lamp.AddComponent<MeshRenderer>();
		lampRenderer.sharedMaterials = new[] { new Material(Shader.Find("Lamp")), new Material(Shader.Find("Lamp")), new Material(Shader.Find("Lamp")), new Material(Shader.Find("Lamp")) };
		Color[] lampColors = { red, blue, Color.green, Color.white, Color.black, Color.yellow };
		GameWorld.Set(lamp.AddComponent<Lamp3Ctrl>(), "m_LempColor", lampColors);

		GameObject noodles = new GameObject("Noodles");
		GameWorld.Child(noodles, "Mesh").AddComponent<SkinnedMeshRenderer>().sharedMaterial = new Material(Shader.Find("Noodle"));
		noodles.AddComponent<NoddleUVAnim>();
		Host.Step();

		// Read through material, an instance, after RandomChangeMashColor picked red or blue for
		// the child bulb; the original alpha 0.5 is kept.
		Color tint = bulb.material.GetColor("_TintColor");
		Assert.True(tint.r == 1 && tint.b == 0 || tint.r == 0 && tint.b == 1);
		Assert.Equal(0.5f, tint.a);
		// Right after start, material 1 holds lampColors[0] and material 3 holds lampColors[2];
		// the later asserts check other entries at 0.26 s, 0.51 s and 0.76 s.
		Assert.Equal(red, lampRenderer.materials[1].GetColor("_Discolor"));
		Assert.Equal(Color.green, lampRenderer.materials[3].GetColor("_Discolor"));
		Host.Run(0.26f);
		Assert.Equal(Color.white, lampRenderer.materials[1].GetColor("_Discolor"));
		Host.Run(0.25f);
		Assert.Equal(Color.clear, lampRenderer.materials[2].GetColor("_Discolor"));
		Host.Run(0.25f);
		Assert.Equal(blue, lampRenderer.materials[2].GetColor("_Discolor"));
		Material noodleMaterial = noodles.GetComponentInChildren<SkinnedMeshRenderer>().material;
		// The noodle texture offset grows on y only, by about 0.05 per frame after the first,
		// while x stays 0.
		Near(0.05f * (Time.frameCount - 1), noodleMaterial.mainTextureOffset.y);
		Assert.Equal(0f, noodleMaterial.mainTextureOffset.x);

		GameObject label = new GameObject("Label", typeof(RectTransform), typeof(Text));
		VerticalGradient gradient = label.AddComponent<VerticalGradient>();
		Mesh mesh = new Mesh();
		mesh.vertices = new[] { new Vector3(0, 0, 0), new Vector3(0, 100, 0), new Vector3(0, 25, 0) };
		gradient.ModifyMesh(mesh);
		// Colours follow height between the lowest and highest vertex: y 0 is black, y 100 is
		// white, and y 25 gives 255 × 0.25 = 63.75, so red is 63 or 64.
		Assert.Equal(new Color32(0, 0, 0, 255), mesh.colors32[0]);
		Assert.Equal(new Color32(255, 255, 255, 255), mesh.colors32[1]);
		Assert.InRange(mesh.colors32[2].r, 63, 64);
	}

	[Fact]
	public void MotionFollowsPathsAndRigs()
	{
		Host.Reset();
		GameObject a = new GameObject("A"), b = new GameObject("B");
		a.transform.position = new Vector3(4, 0, 0);
		b.transform.position = new Vector3(0, 4, 0);
		GameObject mask = new GameObject("Mask");
		GameObject shadow = GameWorld.Child(mask, "Shadow");
		MapMaskMove move = mask.AddComponent<MapMaskMove>();
		GameWorld.Set(move, "m_AnimPath", new[] { a.transform, b.transform });
		GameWorld.Set(move, "m_ChildTrans", shadow.transform);
		Host.Step();
		// The path runs from the origin to A (4 units), then to B (√32 ≈ 5.66); the run time is
		// that total divided by 2, minus 0.05, about 4.78 s, and the mask must end within 0.2 of A
		// or B.
		Host.Run((4f + Vector3.Distance(a.transform.position, b.transform.position)) / 2f - 0.05f);
		Vector3 end = mask.transform.position;
		Assert.True(Vector3.Distance(end, a.transform.position) < 0.2f || Vector3.Distance(end, b.transform.position) < 0.2f);

		Camera camera = new GameObject("Main Camera", typeof(Camera)).GetComponent<Camera>();
		// Tagged MainCamera so Camera.main finds this camera.
		camera.tag = "MainCamera";
		GameObject rig = new GameObject("Rig");
		Animation rigAnimation = rig.AddComponent<Animation>();
		rigAnimation.AddClip(new AnimationClip { length = 2f }, "fly");
		GameObject mover = GameWorld.Child(rig, "Mover"), target = GameWorld.Child(rig, "Target");
		target.transform.localPosition = new Vector3(0, 0, 10);
		CameraFollowControl follow = rig.AddComponent<CameraFollowControl>();
		GameWorld.Set(follow, "m_MoveTrans", mover.transform);
		GameWorld.Set(follow, "m_LookTrans", target.transform);
		Host.Step();
		follow.PlayAnimation();
		mover.transform.localPosition = new Vector3(3, 0, 0);
		// While the 2 s "fly" clip plays, the camera takes the mover's local position (3,0,0);
		// after 2.2 s the clip is over, and moving the mover to 5 no longer moves the camera.
		Host.Run(1f);
		Assert.Equal(new Vector3(3, 0, 0), camera.transform.localPosition);
		Host.Run(1.2f);
		mover.transform.localPosition = new Vector3(5, 0, 0);
		Host.Run(0.5f);
		Assert.Equal(new Vector3(3, 0, 0), camera.transform.localPosition);

		GameObject roll = new GameObject("Roll");
		Animation rollAnimation = roll.AddComponent<Animation>();
		roll.AddComponent<HomePlayJuanZhiAnim>();
		Host.Step();
		// The roll plays juanzhi_start at once, is on juanzhi_loop by 1.5 s and still at 3.5 s,
		// and plays juanzhi_end by 4.5 s.
		Assert.True(rollAnimation.IsPlaying("juanzhi_start"));
		Host.Run(1.5f);
		Assert.True(rollAnimation.IsPlaying("juanzhi_loop"));
		Host.Run(2f);
		Assert.True(rollAnimation.IsPlaying("juanzhi_loop"));
		Host.Run(1f);
		Assert.True(rollAnimation.IsPlaying("juanzhi_end"));
		NoException();
	}

	[Fact]
	public void SideMenuPagesFourItemsAtATime()
	{
		GameWorld.Start();
		GameObject menu = new GameObject("Menu", typeof(RectTransform));
		menu.SetActive(false);
		RectTransform content = GameWorld.Child(menu, "Content").AddComponent<RectTransform>();
		content.sizeDelta = new Vector2(200, 400);
		GameObject gridObject = GameWorld.Child(content.gameObject, "Grid");
		gridObject.AddComponent<RectTransform>();
		GridLayoutGroup grid = gridObject.AddComponent<GridLayoutGroup>();
		grid.spacing = new Vector2(0, 20);
		for (int i = 0; i < 9; i++)
			GameWorld.Child(grid.gameObject, "Item" + i).AddComponent<CCDragButton>();
		CCButton prev = GameWorld.Button(menu, GameButtonID.Grid_Prev);
		CCButton next = GameWorld.Button(menu, GameButtonID.Grid_Next);
		GameWorld.Set(menu.AddComponent<SceneRightMenu>(), "m_Content", content);
		menu.SetActive(true);
		Host.Step();
		// Nine items at four per page make three pages of the content's 400 height, 1200 in all;
		// the first page sits at y -10.
		Assert.Equal(1200f, grid.GetComponent<RectTransform>().GetHeight());
		Assert.Equal(-10f, grid.transform.localPosition.y);
		Assert.False(prev.enabled);
		Assert.True(next.enabled);

		// Touch is disabled while a page slides and enabled again by 0.35 s; each page moves the
		// grid up 400, from -10 to 390.
		PointerHost.Click(next.gameObject, Vector2.zero);
		Assert.False(GameMainController.Instance.GetTouchEnable());
		Host.Run(0.35f);
		Assert.True(GameMainController.Instance.GetTouchEnable());
		Near(390f, grid.transform.localPosition.y);
		Assert.True(prev.enabled);

		PointerHost.Click(next.gameObject, Vector2.zero);
		Host.Run(0.35f);
		// On the last page, at 790, next is already disabled, so this click starts no slide and
		// touch stays enabled.
		PointerHost.Click(next.gameObject, Vector2.zero);
		Near(790f, grid.transform.localPosition.y);
		Assert.False(next.enabled);
		Assert.True(GameMainController.Instance.GetTouchEnable());

		PointerHost.Click(prev.gameObject, Vector2.zero);
		Host.Run(0.35f);
		Near(390f, grid.transform.localPosition.y);

		// A second press within the slide: touch stays off until the second slide ends.
		PointerHost.Click(next.gameObject, Vector2.zero);
		// Prev is pressed 0.2 s into the slide; at 0.35 s touch is still off, and it comes back
		// only when the second slide ends.
		Host.Run(0.2f);
		PointerHost.Click(prev.gameObject, Vector2.zero);
		Host.Run(0.15f);
		Assert.False(GameMainController.Instance.GetTouchEnable());
		Host.Run(0.2f);
		Assert.True(GameMainController.Instance.GetTouchEnable());
		NoException();
	}
}
