// Photo feed jobs: the snapshot popup ("Panel_takephoto"), its stickers, the feed ("Panel_mobile")
// and the album pick. The popups' prefabs are built here the way their Unity prefabs hold them.
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TabTale;
using TabTale.Zenmenia;
using Xunit;

public class PhotoFeedTests
{
	/// <summary>
	/// Resolved through GameWorld.Instance on every use rather than held in a field.
	/// </summary>
	static StagramStateModel Feed { get { return GameWorld.Instance<StagramStateModel>(); } }

	static void NoExceptions()
	{
		Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception:"));
	}

	/// <summary>
	/// One frame is stepped after the click so its handler has run before the caller checks.
	/// </summary>
	static void Click(GameObject button)
	{
		PointerHost.Click(button, Vector2.zero);
		Host.StepFrames(1);
	}

	static GameObject Find(GameObject root, string name)
	{
		// Searches inactive descendants and the root itself, and returns the first match in
		// hierarchy order; throws if no object has the name.
		return root.GetComponentsInChildren<Transform>(true).First(t => t.name == name).gameObject;
	}

	static T Rect<T>(GameObject parent, string name, float w, float h) where T : Component
	{
		// The child is parented without keeping its world position, so it takes the parent's local
		// space, and the new component is returned for the caller to wire.
		GameObject go = new GameObject(name, typeof(RectTransform));
		go.transform.SetParent(parent.transform, false);
		((RectTransform)go.transform).sizeDelta = new Vector2(w, h);
		return go.AddComponent<T>();
	}

	// The Bedroom scene with its star bar under the UI camera, the camera finale prefab and the
	// snapshot button; entered through the game's scene travel.
	static GameObject EnterBedroom()
	{
		// manager is set only when the host runs the builder during EnterScene, so the value
		// returned after the 1.5 s run is the built scene's manager.
		GameObject manager = null;
		Host.RegisterScene("Bedroom", () =>
		{
			manager = GameWorld.Scene();
			// The star bar lives under the UI camera, where the tests later find it with
			// GetComponentInChildren to fill it to 100.
			GameObject bar = GameWorld.Child(GameObject.FindWithTag("UICamera"), "ProcessBar");
			bar.AddComponent<GameProcessBarManager>().autoSendGift = false;
			// The prefab carries a "camera001" clip and two children with those names, with the
			// target placed at (0, 1, 5); GameWorld.Set then puts it in the manager's private
			// field by name.
			GameObject anim = new GameObject("CameraAnim");
			anim.AddComponent<Animation>().AddClip(new AnimationClip(), "camera001");
			GameWorld.Child(anim, "camera001");
			GameWorld.Child(anim, "camera001.target").transform.position = new Vector3(0, 1, 5);
			manager.AddComponent<BedroomSceneManager>();
			GameWorld.Set(manager.GetComponent<BedroomSceneManager>(), "mMainCameraAnimGamobjectPrefabs", anim);
			// The button's object takes its ID's name, which OpenTakePhoto looks up as
			// "Photo_ScreenShot".
			GameWorld.Button(GameWorld.Child(manager, "UI"), GameButtonID.Photo_ScreenShot);
		});
		GameMainController.EnterScene(GameSceneID.Bedroom);
		Host.Run(1.5f);
		return manager;
	}

	// "Panel_takephoto": the photo (an Image under a Mask under the captured panel, the "Mask"
	// collider on the UI layer the stickers drop on), the sticker palette with its paging arrows,
	// the drag panel, the guide tips, the selection border and the popup's buttons.
	static GameObject MakeTakePhoto()
	{
		GameObject popup = new GameObject("Panel_takephoto", typeof(RectTransform));
		StagramPhotoManager manager = popup.AddComponent<StagramPhotoManager>();
		RectTransform panel = Rect<RectTransform>(popup, "PhotoPanel", 2, 1.5f);
		// The 2-wide photo panel at x -1 spans -2 to 0, and the 1-wide palette at x 2.5 spans 2 to
		// 3, so the two never overlap.
		panel.localPosition = new Vector3(-1, 0, 0);
		Mask mask = Rect<Mask>(panel.gameObject, "Mask", 2, 1.5f);
		mask.gameObject.layer = 8;
		mask.gameObject.AddComponent<BoxCollider>().size = new Vector3(2, 1.5f, 0.1f);
		Image photo = Rect<Image>(mask.gameObject, "Photo", 2, 1.5f);
		GameObject palette = Rect<GridLayoutGroup>(popup, "Stickers", 1, 3).gameObject;
		palette.transform.localPosition = new Vector3(2.5f, 0, 0);
		foreach (GameItemID id in new[] { GameItemID.Sticker_heart, GameItemID.Sticker_star })
		{
			// Each sticker object is named by its item ID, which is how the tests find
			// "Sticker_heart" and "Sticker_star"; m_ItemID is set through the private field.
			DragStickerItem sticker = Rect<DragStickerItem>(palette, id.ToString(), 0.8f, 0.8f);
			sticker.gameObject.AddComponent<Image>();
			sticker.gameObject.AddComponent<BoxCollider>().size = new Vector3(0.8f, 0.8f, 0.1f);
			GameWorld.Set(sticker, "m_ItemID", id);
		}
		GameWorld.Button(palette, GameButtonID.Grid_Next);
		GameWorld.Button(palette, GameButtonID.Grid_Prev);
		GameObject border = Rect<BoaderDragControl>(popup, "SelectBorder", 0.8f, 0.8f).gameObject;
		// Renamed so the tests find the delete button as "left_top_btn" rather than by its ID's
		// name.
		GameWorld.Button(border, GameButtonID.Photo_Deleted_Sticker).name = "left_top_btn";
		GameWorld.Button(popup, GameButtonID.Photo_SavePhoto);
		GameWorld.Button(popup, GameButtonID.Popup_Close);
		GameWorld.Set(manager, "stickerParent", palette);
		GameWorld.Set(manager, "m_MainPhoto", photo);
		GameWorld.Set(manager, "mDragPanel", GameWorld.Child(popup, "DragPanel").transform);
		GameWorld.Set(manager, "mTipsPanel", GameWorld.Child(popup, "Tips"));
		GameWorld.Set(manager, "mGuideSpin", GameWorld.Child(popup, "Guide_Spin"));
		GameWorld.Set(manager, "mGuideZoom", GameWorld.Child(popup, "Guide_Zoom"));
		GameWorld.Set(manager, "mSelectBorder", border);
		GameWorld.Set(manager, "mBoaderDragControl", border.GetComponent<BoaderDragControl>());
		return popup;
	}

	static void StartWithPopups()
	{
		GameWorld.Start();
		// Each builder runs when the game shows the popup of that name.
		Host.RegisterPrefab("Panel_takephoto", MakeTakePhoto);
		Host.RegisterPrefab("ItemButtonState", GameWorld.ItemButtonState);
	}

	// The popup shown by name over a plain scene whose dialog camera stands 5 units before the
	// dialog canvas, as the scene places it.
	static StagramPhotoManager ShowTakePhoto()
	{
		GameWorld.Scene();
		// ScreenPoint projects with this same camera, so drop points follow its position.
		GameMainController.TabtaleCamera.transform.position = new Vector3(0, 0, -5);
		GameMainController.Instance.ShowPopup("Panel_takephoto");
		Host.Run(1f);
		return Object.FindObjectOfType<StagramPhotoManager>();
	}

	static Vector2 ScreenPoint(Vector3 world)
	{
		return GameMainController.TabtaleCamera.WorldToScreenPoint(world);
	}

	// A drag of the sticker from where it is to a screen point, as the finger gives it.
	static void DragSticker(GameObject sticker, Vector2 to)
	{
		// Only the begin and end points are given, with no Drag events between, so the handlers
		// see just the start and the end of the move.
		Vector2 from = ScreenPoint(sticker.transform.position);
		PointerHost.Down(sticker, from);
		PointerHost.BeginDrag(sticker, from);
		PointerHost.EndDrag(sticker, to);
		PointerHost.Up(sticker, to);
		Host.StepFrames(1);
	}

	[Fact]
	public void StickersDropOnThePhotoScaleTurnDeleteAndPage()
	{
		StartWithPopups();
		// Marks a rewarded video as ready, which the locked star below relies on.
		RewardedAds.VideoReadyForTests = true;
		StagramPhotoManager popup = ShowTakePhoto();
		GameObject palette = GameWorld.Get<GameObject>(popup, "stickerParent");
		Transform photo = GameWorld.Get<Image>(popup, "m_MainPhoto").transform;
		GameObject border = GameWorld.Get<GameObject>(popup, "mSelectBorder");
		GameObject heart = Find(palette, "Sticker_heart");

		// (5, 5) is near the screen's corner, away from the photo, so after 1 s the heart is back
		// in the palette.
		DragSticker(heart, new Vector2(5, 5));
		Host.Run(1f);
		Assert.Same(palette.transform, heart.transform.parent);

		DragSticker(heart, ScreenPoint(photo.position));
		Assert.Same(photo, heart.transform.parent);
		Assert.Same(heart, popup.mCurSelectSticker);
		Assert.True(border.activeSelf);
		Assert.Same(heart.transform, border.transform.parent);
		// The palette again holds exactly one heart, a new one, because the dropped heart now sits
		// under the photo; the next 1 s run lets that new heart be found and dropped in turn.
		Assert.Single(palette.GetComponentsInChildren<DragStickerItem>(), s => s.name == "Sticker_heart");
		Host.Run(1f);
		GameObject heart2 = Find(palette, "Sticker_heart");
		DragSticker(heart2, ScreenPoint(photo.position));
		Assert.Same(photo, heart2.transform.parent);
		Assert.Same(heart2, popup.mCurSelectSticker);
		// A press and release on the first heart takes the selection back from heart2.
		PointerHost.Down(heart, Vector2.zero);
		PointerHost.Up(heart, Vector2.zero);
		Assert.Same(heart, popup.mCurSelectSticker);

		Vector2 centre = ScreenPoint(heart.transform.position);
		PointerHost.BeginDrag(border, centre + new Vector2(100, 0));
		// The expected √2 and 45° are the length ratio and the angle between the drag's previous
		// point, position minus delta = centre + (100, 100) at length 141.4, and centre + (200, 0)
		// at length 200; BeginDrag's point (100, 0) would give 2 and 0°. Taking Abs of DeltaAngle
		// accepts either turn direction.
		PointerHost.Drag(border, centre + new Vector2(200, 0), new Vector2(100, -100));
		PointerHost.EndDrag(border, centre + new Vector2(200, 0));
		Assert.Equal(Mathf.Sqrt(2f), heart.transform.localScale.x, 3);
		Assert.Equal(45f, Mathf.Abs(Mathf.DeltaAngle(0, heart.transform.localEulerAngles.z)), 1);
		Assert.Contains("Guide_Spin", GameMainController.Record.GetStickerControlTips());
		// Dragged straight out from the centre, the sticker grows and keeps its turn.
		PointerHost.BeginDrag(border, centre + new Vector2(60, 40));
		// Here the previous point is centre + (60, 40) and the new one is centre + (120, 80),
		// twice as far out on the same line, so the scale doubles to 2√2 and the angle stays at
		// 45°.
		PointerHost.Drag(border, centre + new Vector2(120, 80), new Vector2(60, 40));
		PointerHost.EndDrag(border, centre + new Vector2(120, 80));
		Assert.Equal(2 * Mathf.Sqrt(2f), heart.transform.localScale.x, 3);
		Assert.Equal(45f, Mathf.Abs(Mathf.DeltaAngle(0, heart.transform.localEulerAngles.z)), 1);

		Click(Find(popup.gameObject, "left_top_btn"));
		Host.Run(1f);
		// A destroyed object compares equal to null only through Unity's overloaded ==, which
		// Assert.Null would not use.
		Assert.True(heart == null);
		Assert.Null(popup.mCurSelectSticker);
		Assert.False(border.activeSelf);

		// The star is locked: a press asks for its video; once watched it drops like the others.
		GameObject star = Find(palette, "Sticker_star");
		GameElementData asked = null;
		// The listener keeps the element data of the last rewarded-ad request.
		GameWorld.Instance<RequestRewardedAdsSignal>().AddListener(d => asked = d);
		DragSticker(star, ScreenPoint(photo.position));
		Assert.Same(palette.transform, star.transform.parent);
		// The first drop leaves the star in the palette and raises a request keyed by its item
		// name.
		Assert.Equal("Sticker_star", asked.key);
		// Dispatching a success result for that same data unlocks the star, so the same drop now
		// lands on the photo.
		GameWorld.Instance<RewardedAdResultSignal>().Dispatch(true, asked);
		DragSticker(star, ScreenPoint(photo.position));
		Assert.Same(photo, star.transform.parent);

		Click(Find(popup.gameObject, "Grid_Next"));
		Host.Run(1f);
		// Positions are checked after 1 s of paging movement, to one decimal.
		Assert.Equal(450f, palette.transform.localPosition.y, 1);
		Click(Find(popup.gameObject, "Grid_Prev"));
		Host.Run(1f);
		Assert.Equal(-150f, palette.transform.localPosition.y, 1);

		// In a scene without the dialog camera a sticker drops through the UI camera.
		Click(Find(popup.gameObject, "Popup_Close"));
		Host.Run(1f);
		// Renaming the dialog camera leaves the scene with no object of that name; the UI camera
		// is moved to the dialog camera's position so that ScreenPoint, which still projects with
		// the dialog camera, gives the points the UI camera sees.
		GameObject.Find("DialogCanvas Camera").name = "Camera";
		GameMainController.UICamera.transform.position = GameMainController.TabtaleCamera.transform.position;
		GameMainController.Instance.ShowPopup("Panel_takephoto");
		Host.Run(1f);
		popup = Object.FindObjectOfType<StagramPhotoManager>();
		photo = GameWorld.Get<Image>(popup, "m_MainPhoto").transform;
		heart = Find(GameWorld.Get<GameObject>(popup, "stickerParent"), "Sticker_heart");
		DragSticker(heart, ScreenPoint(photo.position));
		Assert.Same(photo, heart.transform.parent);
		NoExceptions();
	}

	static StagramPhotoManager OpenTakePhoto(GameObject scene)
	{
		// Opens the popup with the scene's own snapshot button and returns its manager after 1 s.
		Click(Find(scene, "Photo_ScreenShot"));
		Host.Run(1f);
		return Object.FindObjectOfType<StagramPhotoManager>();
	}

	static string[] Shots()
	{
		// Only the top folder is searched, for names that contain "_shot_" and end in .png.
		return Directory.GetFiles(Application.persistentDataPath, "*_shot_*.png");
	}

	[Fact]
	public void SnapshotSavedToTheFeedThenTheFinaleGoesToTheMap()
	{
		StartWithPopups();
		// The Bedroom is bought, so its lock popup stays away.
		BillingService.PaidForTests = true;
		GameObject scene = EnterBedroom();
		string saved = null;
		int closed = 0;
		// saved keeps the last saved path, and closed counts close signals so that a second one
		// would show.
		GameWorld.Instance<SaveImageSignal>().AddListener(p => saved = p);
		GameWorld.Instance<SaveAndClosePhotoPopupSignal>().AddListener(() => closed++);

		StagramPhotoManager popup = OpenTakePhoto(scene);
		Assert.Contains("Panel_takephoto", ((ModalityManager)GameWorld.Instance<IModalityManager>()).ShownNames);
		Texture shot = GameWorld.Get<Image>(popup, "m_MainPhoto").sprite.texture;
		// The captured picture keeps the 4:3 ratio of the 2 by 1.5 photo, to two decimals.
		Assert.Equal(4f / 3f, (float)shot.width / shot.height, 2);
		Click(Find(popup.gameObject, "Popup_Close"));
		Host.Run(1f);
		// Closing without saving leaves no file, no feed item and no save signal.
		Assert.Empty(Shots());
		Assert.Equal(0, Feed.ItemsCount());
		Assert.Null(saved);

		// The star bar is filled to 100 and 5 s are run before the second snapshot, and this one
		// is saved.
		GameMainController.UICamera.GetComponentInChildren<GameProcessBarManager>().SetValue(100);
		Host.Run(5f);
		popup = OpenTakePhoto(scene);
		Click(Find(popup.gameObject, "Photo_SavePhoto"));
		string file = Path.GetFileName(Assert.Single(Shots()));
		// The name is the scene name, "_shot_" and 14 digits, the length of the yyyyMMddHHmmss
		// stamp that Post writes; the first four bytes are the PNG signature.
		Assert.Matches(@"^Bedroom_shot_\d{14}\.png$", file);
		Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, File.ReadAllBytes(Shots()[0]).Take(4));
		Assert.Equal(file, Feed.GetItems().Single().imageUrl);
		// A new model reads the same item back, so the post was stored and not only held in
		// memory.
		Assert.Equal(file, new StagramStateModel().GetItems().Single().imageUrl);
		Assert.Equal(Shots()[0], saved);
		Assert.Equal(File.ReadAllBytes(saved), File.ReadAllBytes(PhotoAlbum.SavedPaths.Last()));
		File.Delete(saved);
		// The album copy has the same bytes but is a separate file, since it is still there after
		// the saved shot is deleted.
		Assert.True(File.Exists(PhotoAlbum.SavedPaths.Last()));
		Host.Run(2f);
		// After 2 s exactly one close signal has come and the game has moved to "HomeSelect".
		Assert.Equal(1, closed);
		Assert.Equal("HomeSelect", Application.loadedLevelName);
		NoExceptions();
	}

	// The bedroom's finale in a scene without the camera move, then in one without the snapshot button.
	[Fact]
	public void FinaleRunsWithoutTheCameraMoveOrTheSnapshotButton()
	{
		// Runs twice, first with no camera prefab set (null) and then with it; each pass calls
		// GameWorld.Start again and registers the scene anew, and neither pass builds a snapshot
		// button.
		foreach (bool withCamera in new[] { false, true })
		{
			GameWorld.Start();
			Host.RegisterScene("Bedroom", () =>
			{
				GameObject manager = GameWorld.Scene();
				GameWorld.Child(GameObject.FindWithTag("UICamera"), "ProcessBar").AddComponent<GameProcessBarManager>().autoSendGift = false;
				GameObject anim = new GameObject("CameraAnim");
				anim.AddComponent<Animation>().AddClip(new AnimationClip(), "camera001");
				GameWorld.Child(anim, "camera001");
				GameWorld.Child(anim, "camera001.target").transform.position = new Vector3(0, 1, 5);
				GameWorld.Set(manager.AddComponent<BedroomSceneManager>(), "mMainCameraAnimGamobjectPrefabs", withCamera ? anim : null);
			});
			GameMainController.EnterScene(GameSceneID.Bedroom);
			Host.Run(1.5f);
			GameMainController.UICamera.GetComponentInChildren<GameProcessBarManager>().SetValue(100);
			Host.Run(5f);
			// Either way, filling the bar and waiting 5 s must end with the scene's status at
			// Complete.
			Assert.Equal(SceneStatus.Complete, GameMainController.SceneStaus);
			NoExceptions();
		}
	}

	// A feed post's item: time and likes texts, the picture, and the delete button two levels down.
	static GameObject MakeFeedItem()
	{
		GameObject item = new GameObject("StagramItem", typeof(RectTransform));
		StagramMessageItem view = item.AddComponent<StagramMessageItem>();
		GameWorld.Set(view, "timeText", GameWorld.Child(item, "Time").AddComponent<Text>());
		GameWorld.Set(view, "peoplelikeText", GameWorld.Child(item, "Likes").AddComponent<Text>());
		GameWorld.Set(view, "stagramMainImage", GameWorld.Child(item, "Picture").AddComponent<RawImage>());
		// deletedBtn is a public field set directly, while the other three are private and set by
		// name.
		view.deletedBtn = GameWorld.Button(GameWorld.Child(item, "Bar"), GameButtonID.Mobile_DeletedItem);
		return item;
	}

	// "Panel_mobile": the empty panel, the scrolled grid of posts, the delete confirmation and the
	// popup's buttons; the item prefabs are assets beside it.
	internal static GameObject MakeFeed()
	{
		GameObject popup = new GameObject("Panel_mobile", typeof(RectTransform));
		MobilestagramManager manager = popup.AddComponent<MobilestagramManager>();
		GameObject scroll = GameWorld.Child(popup, "Scroll");
		ScrollRect rect = scroll.AddComponent<ScrollRect>();
		// 573 is the grid height, and the scroll test moves the grid in steps of 573 as the height
		// of one item.
		GameObject grid = Rect<GridLayoutGroup>(scroll, "Grid", 600, 573).gameObject;
		GameObject sure = GameWorld.Child(popup, "SecondSure");
		SecondSurePanelControl control = sure.AddComponent<SecondSurePanelControl>();
		GameObject surePanel = GameWorld.Child(sure, "Panel");
		GameWorld.Set(control, "mMask", GameWorld.Child(sure, "Mask"));
		GameWorld.Set(control, "mMainPanel", surePanel);
		GameWorld.Set(control, "mSureBtn", GameWorld.Button(surePanel, GameButtonID.Popup_Sure));
		// The cancel button is built with GameButtonID.None, so the tests find it as "None".
		GameWorld.Set(control, "mNotBtn", GameWorld.Button(surePanel, GameButtonID.None));
		GameWorld.Button(popup, GameButtonID.Mobile_EnterPhoto);
		GameWorld.Button(popup, GameButtonID.Popup_Close);
		// Both item prefabs are built the same way, as separate objects.
		GameWorld.Set(manager, "stagramItemPrefab", MakeFeedItem());
		GameWorld.Set(manager, "stagramSpericalItem", MakeFeedItem());
		GameWorld.Set(manager, "itemGird", grid);
		GameWorld.Set(manager, "postSomethingUI", GameWorld.Child(popup, "PostSomething"));
		GameWorld.Set(manager, "scrollPanelUI", scroll);
		GameWorld.Set(manager, "mSecondPanelControl", control);
		// Both fields get the same ScrollRect.
		GameWorld.Set(manager, "mMainrect", rect);
		GameWorld.Set(manager, "mScroll", rect);
		GameWorld.Set(manager, "mGuideGameobject", GameWorld.Child(popup, "Guide"));
		return popup;
	}

	// A post saved before: a real PNG of w x 9 pixels in persistentDataPath, taken hoursAgo.
	static void Post(string name, int likes, int hoursAgo, int w = 12)
	{
		// The file holds a w by 9 texture encoded as PNG, so its decoded width tells the posts
		// apart on screen.
		File.WriteAllBytes(Path.Combine(Application.persistentDataPath, name), new Texture2D(w, 9).EncodeToPNG());
		// The time uses the same 14-digit yyyyMMddHHmmss form as the snapshot file names.
		string time = System.DateTime.Now.AddHours(-hoursAgo).ToString("yyyyMMddHHmmss");
		Feed.AddItem(new StagramItemData(name, likes, time, false));
	}

	static MobilestagramManager ShowFeed()
	{
		GameMainController.Instance.ShowPopup("Panel_mobile");
		Host.Run(1f);
		return Object.FindObjectOfType<MobilestagramManager>();
	}

	static StagramMessageItem[] Items(MobilestagramManager feed)
	{
		// Views are ordered by ID, highest first, so the checks do not depend on their order in
		// the grid.
		return feed.GetComponentsInChildren<StagramMessageItem>().OrderByDescending(i => i.ID).ToArray();
	}

	static void StartFeed()
	{
		GameWorld.Start();
		Host.RegisterPrefab("Panel_mobile", MakeFeed);
		GameWorld.Scene();
	}

	[Fact]
	public void FeedShowsTheNewestPostsWithLikesAndRecyclesOnScroll()
	{
		StartFeed();
		MobilestagramManager feed = ShowFeed();
		// With no posts, the "PostSomething" panel shows and the scroll stays hidden.
		Assert.True(Find(feed.gameObject, "PostSomething").activeSelf);
		Assert.False(Find(feed.gameObject, "Scroll").activeSelf);
		Click(Find(feed.gameObject, "Popup_Close"));
		Host.Run(1f);

		// Post i has 10·i likes, was taken 5 − i hours ago and is 10 + i pixels wide, so post4 is
		// the newest: 1 hour old and 14 wide.
		for (int i = 0; i < 5; i++)
			Post("post" + i + ".png", 10 * i, 5 - i, 10 + i);
		feed = ShowFeed();
		Assert.False(Find(feed.gameObject, "PostSomething").activeSelf);
		int[] likes = Feed.GetItems().Select(d => d.peopleLikeNum).ToArray();
		// Once the feed has been shown, each post reads 4 to 7 more likes than it was given, and a
		// new model reads the same numbers back.
		Assert.All(Enumerable.Range(0, 5), i => Assert.InRange(likes[i] - 10 * i, 4, 7));
		Assert.Equal(likes, new StagramStateModel().GetItems().Select(d => d.peopleLikeNum));
		StagramMessageItem[] items = Items(feed);
		// Only three views exist, for the three newest posts; ID 4 is post4, whose 1-hour age
		// reads "1 hour ago" and whose picture is 14 wide.
		Assert.Equal(new[] { 4, 3, 2 }, items.Select(i => i.ID));
		Assert.Equal("1 hour ago", GameWorld.Get<Text>(items[0], "timeText").text);
		Assert.Equal("3 hours ago", GameWorld.Get<Text>(items[2], "timeText").text);
		// The likes text begins with the number followed by two spaces.
		Assert.StartsWith(likes[4] + "  ", GameWorld.Get<Text>(items[0], "peoplelikeText").text);
		Assert.Equal(new[] { 14, 13, 12 }, items.Select(i => GameWorld.Get<RawImage>(i, "stagramMainImage").texture.width));

		GameObject grid = Find(feed.gameObject, "Grid");
		// The grid is moved by hand and onValueChanged is fired directly, then two frames are
		// stepped before the views are read.
		grid.transform.localPosition += new Vector3(0, 2 * 573, 0);
		GameWorld.Get<ScrollRect>(feed, "mScroll").onValueChanged.Invoke(Vector2.zero);
		Host.StepFrames(2);
		// The checked windows match the grid's offset in item heights minus one: offset 2 gives
		// first index 1 (ID 3), offset 1 gives index 0 (ID 4), and offset 3 below gives index 2
		// (ID 2).
		Assert.Equal(new[] { 3, 2, 1 }, Items(feed).Select(i => i.ID));
		grid.transform.localPosition -= new Vector3(0, 573, 0);
		GameWorld.Get<ScrollRect>(feed, "mScroll").onValueChanged.Invoke(Vector2.zero);
		Host.StepFrames(2);
		Assert.Equal(new[] { 4, 3, 2 }, Items(feed).Select(i => i.ID));
		// A drag of two item heights in one scroll event recycles two items.
		grid.transform.localPosition += new Vector3(0, 2 * 573, 0);
		GameWorld.Get<ScrollRect>(feed, "mScroll").onValueChanged.Invoke(Vector2.zero);
		Host.StepFrames(2);
		Assert.Equal(new[] { 2, 1, 0 }, Items(feed).Select(i => i.ID));
		NoExceptions();
	}

	static void AskToDelete(MobilestagramManager feed, int id)
	{
		// Finds the view with that ID, clicks its delete button and waits 0.5 s for the
		// confirmation.
		Click(Items(feed).Single(i => i.ID == id).deletedBtn.gameObject);
		Host.Run(0.5f);
	}

	[Fact]
	public void DeletingAPostAsksFirstAndRemovesItsFile()
	{
		StartFeed();
		Post("old.png", 0, 2);
		// new.png is added second and is the newest, so it has ID 1, as post4 had ID 4 in the feed
		// test.
		Post("new.png", 0, 1);
		MobilestagramManager feed = ShowFeed();
		GameObject sure = Find(feed.gameObject, "SecondSure");

		AskToDelete(feed, 1);
		Assert.True(Find(sure, "Panel").activeSelf);
		Click(Find(sure, "None"));
		Host.Run(1f);
		AskToDelete(feed, 1);
		GameWorld.Instance<BackButtonService>().PressBack();
		Host.Run(1f);
		// Both the cancel button and the back press close the confirmation without deleting
		// anything, and the feed popup itself stays open.
		Assert.False(Find(sure, "Panel").activeSelf);
		Assert.Equal(2, Feed.ItemsCount());
		Assert.True(feed != null);

		AskToDelete(feed, 1);
		Click(Find(sure, "Popup_Sure"));
		Host.Run(1f);
		// Confirming removes the post from the model, from stored data and from disk, and leaves
		// one view, ID 0.
		Assert.Equal("old.png", Feed.GetItems().Single().imageUrl);
		Assert.Equal("old.png", new StagramStateModel().GetItems().Single().imageUrl);
		Assert.False(File.Exists(Path.Combine(Application.persistentDataPath, "new.png")));
		Assert.Equal(new[] { 0 }, Items(feed).Select(i => i.ID));

		AskToDelete(feed, 0);
		Click(Find(sure, "Popup_Sure"));
		Host.Run(1f);
		Assert.Equal(0, Feed.ItemsCount());
		Assert.False(File.Exists(Path.Combine(Application.persistentDataPath, "old.png")));
		// With the last post gone, the feed falls back to its empty state.
		Assert.True(Find(feed.gameObject, "PostSomething").activeSelf);
		Assert.False(Find(feed.gameObject, "Scroll").activeSelf);
		NoExceptions();
	}

	[Fact]
	public void FeedGoesToThePhotoBoothOnlyWithTheCamera()
	{
		StartFeed();
		Host.RegisterScene("Photo", BuildPhoto);
		// With the camera permission refused, the entry button leaves the feed open and no level
		// is loaded.
		AndroidPermissionsWrapper.RefusedForTests.Add("android.permission.CAMERA");
		MobilestagramManager feed = ShowFeed();
		Click(Find(feed.gameObject, "Mobile_EnterPhoto"));
		Host.Run(2f);
		Assert.True(feed != null);
		Assert.Equal("", Application.loadedLevelName);

		AndroidPermissionsWrapper.RefusedForTests.Clear();
		Click(Find(feed.gameObject, "Mobile_EnterPhoto"));
		Host.Run(2f);
		// Once the permission is granted, its log line is written and the Photo scene loads with
		// its manager.
		Assert.Contains("Log: Permissions Guaranteed ...", Host.Log);
		Assert.Equal("Photo", Application.loadedLevelName);
		Assert.NotNull(Object.FindObjectOfType<PhotoSceneManager>());
		NoExceptions();
	}

	// The photo booth: its manager with the gesture tips and the background buttons it finds by
	// name, the album button among them.
	static void BuildPhoto()
	{
		// Unlike the booth test's scene, there are no canvas pages or camera views; the manager is
		// kept inactive while it is filled and then activated.
		GameObject manager = GameWorld.Scene();
		manager.SetActive(false);
		PhotoSceneManager photo = manager.AddComponent<PhotoSceneManager>();
		photo.oneFingerDragTip = GameWorld.Child(manager, "OneFingerTip");
		photo.TwoFingerDragTip = GameWorld.Child(manager, "TwoFingerTip");
		photo.pinchTip = GameWorld.Child(manager, "PinchTip");
		photo.bgTip = GameWorld.Child(manager, "BgTip");
		GameObject ui = GameWorld.Child(manager, "UI");
		GameWorld.Button(ui, GameButtonID.Photo_SwitchToCamera).name = "camera_btn";
		GameWorld.Button(ui, GameButtonID.Photo_SwitchToImageBg).name = "album_btn";
		GameWorld.Button(ui, GameButtonID.Photo_ChangeCamera).name = "flip_btn";
		GameWorld.Button(ui, GameButtonID.Photo_PickImageByAlbum).name = "gallery_btn";
		manager.SetActive(true);
	}

	[Fact]
	public void AlbumPickHandsOnThePictureAndReleasesTheCommand()
	{
		GameWorld.Start();
		Host.RegisterScene("Photo", BuildPhoto);
		GameMainController.EnterScene(GameSceneID.Photo);
		Host.Run(1.5f);
		TallenorAssetData picked = null;
		GameWorld.Instance<ResultPickImageByAlbumSignal>().AddListener(d => picked = d);
		// The command binder's private "retained" list is read by reflection from the first
		// context, to see which commands are held.
		var binder = ((strange.extensions.context.impl.CrossContext)strange.extensions.context.impl.Context.firstContext).commandBinder;
		var retained = GameWorld.Get<System.Collections.Generic.List<strange.extensions.command.impl.Command>>(binder, "retained");

		// Background mode shows the gallery button, which GameObject.Find can only see while it is
		// active.
		Click(GameObject.Find("album_btn"));
		AndroidPermissionsWrapper.RefusedForTests.Add("android.permission.READ_EXTERNAL_STORAGE");
		Click(GameObject.Find("gallery_btn"));
		// With storage refused, no command is kept, and the result still comes back with one empty
		// path.
		Assert.Empty(retained);
		Assert.Equal("", Assert.Single(picked.targetIconPaths));
		AndroidPermissionsWrapper.RefusedForTests.Clear();
		Click(GameObject.Find("gallery_btn"));
		// With storage granted, the pick command stays retained until the 1.5 s run lets the pick
		// finish, and is then released.
		Assert.IsType<RequestPickImageByAlbumCommand>(Assert.Single(retained));
		Host.Run(1.5f);
		string path = Assert.Single(picked.targetIconPaths);
		// The picked path is this file, and it decodes as an image.
		Assert.Equal(Application.dataPath + "/RenreRia/CommonTools/Textures/texture_loading_indicator.png", path);
		Assert.True(new Texture2D(1, 1).LoadImage(File.ReadAllBytes(path)));
		Assert.Equal(AssetCategoryType.Photo_AlbumImage, picked.targetCategoryType);
		Assert.Empty(retained);
		// The result becomes the entry at the carousel's centre index.
		Assert.Same(picked, GameData.Instance.listPhotoImageData[GameData.Instance.PhotoStudioCenterImageIndex]);
		NoExceptions();
	}
}
