// Photo booth: the background carousel, the cameras and the album picture. The "Photo" scene is
// built here as its Unity scene holds it: the camera before the pet, the canvas with three picture
// pages and the front and back camera images, the manager with its tips and buttons.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TabTale;
using TabTale.Zenmenia;
using Xunit;

public class PhotoBoothTests
{
	/// <summary>
	/// Registers a builder that the host runs when the game travels to "Photo", enters the scene
	/// through the game's scene travel and runs 1.5 s so its start-up settles before anything is
	/// checked.
	/// </summary>
	static void EnterPhoto()
	{
		GameWorld.Start();
		Host.RegisterScene("Photo", () =>
		{
			// The manager and canvas stay inactive while they are filled, because Unity holds back
			// Awake and OnEnable of components added to inactive objects until activation; turning
			// the canvas on first wakes the picture views before the manager.
			GameObject manager = GameWorld.Scene();
			manager.SetActive(false);
			Camera.main.transform.position = new Vector3(0, 0, -5);
			GameObject canvas = GameObject.FindWithTag("Canvas_UI");
			canvas.AddComponent<CanvasScaler>();
			canvas.SetActive(false);
			// Page i carries selfBgIndex i, and its 1024 width matches the 1024 step between page
			// x positions checked after the switch to backgrounds.
			for (int i = 0; i < 3; i++)
			{
				GameObject bg = new GameObject("bg_" + i, typeof(RectTransform));
				bg.transform.SetParent(canvas.transform, false);
				((RectTransform)bg.transform).sizeDelta = new Vector2(1024, 768);
				bg.AddComponent<RawImage>();
				bg.AddComponent<GamePhotoBgImageView>().selfBgIndex = i;
			}
			foreach (PhotoBgType type in new[] { PhotoBgType.RealBg_FrontCamera, PhotoBgType.RealBg_BackCamera })
			{
				GameObject cam = new GameObject("cam_" + type, typeof(RectTransform));
				cam.transform.SetParent(canvas.transform, false);
				cam.AddComponent<RawImage>();
				cam.AddComponent<GamePhotoRealBgImageView>().selfBgType = type;
			}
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
			canvas.SetActive(true);
			manager.SetActive(true);
		});
		GameMainController.EnterScene(GameSceneID.Photo);
		Host.Run(1.5f);
	}

	static void NoExceptions()
	{
		Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception:"));
	}

	/// <summary>
	/// Takes the first button with the ID among the active ones, and throws if none is shown; one
	/// frame is stepped so the click is handled before the caller checks.
	/// </summary>
	static void Click(GameButtonID id)
	{
		CCButton button = Object.FindObjectsOfType<CCButton>().First(b => b.ButtonID == id);
		PointerHost.Click(button.gameObject, Vector2.zero);
		Host.StepFrames(1);
	}

	// One drag of the finger over the background, in steps of the given move.
	static void DragBackground(params float[] moves)
	{
		// The finger starts at (900, 100) and each update moves it by one step, passing that step
		// as the delta; the 1.5 s run after Ended lets the page snap in or spring back.
		Vector2 at = new Vector2(900, 100);
		FingerGesturesHost.Drag(ContinuousGesturePhase.Started, at, Vector2.zero);
		foreach (float x in moves)
		{
			at.x += x;
			FingerGesturesHost.Drag(ContinuousGesturePhase.Updated, at, new Vector2(x, 0));
			Host.StepFrames(1);
		}
		FingerGesturesHost.Drag(ContinuousGesturePhase.Ended, at, Vector2.zero);
		Host.Run(1.5f);
	}

	static string Picture(GameObject view)
	{
		// Throws if the view has no texture yet.
		return view.GetComponent<RawImage>().texture.name;
	}

	[Fact]
	public void BackgroundCarouselCamerasAndAlbumPicture()
	{
		EnterPhoto();
		GameObject[] pages = Enumerable.Range(0, 3).Select(i => GameObject.Find("bg_" + i)).ToArray();
		GameObject front = GameObject.Find("cam_RealBg_FrontCamera"), back = GameObject.Find("cam_RealBg_BackCamera");
		WebCamTexture backCam = (WebCamTexture)back.GetComponent<RawImage>().texture;
		// The booth opens on the back camera: its view sits at y 0 while the centre page, index 1,
		// is held at y 1000.
		Assert.True(backCam.isPlaying);
		Assert.Equal(0, back.transform.localPosition.y);
		Assert.Equal(1000, pages[1].transform.localPosition.y);

		Click(GameButtonID.Photo_SwitchToImageBg);
		Assert.False(backCam.isPlaying);
		// Backgrounds stop the camera and lay the pages side by side, with page 1 in the centre.
		Assert.Equal(new[] { -1024f, 0, 1024 }, pages.Select(p => p.transform.localPosition.x));
		Assert.All(pages, p => Assert.Equal(0, p.transform.localPosition.y));
		Assert.Equal(new[] { "boo_bg_01_1x", "boo_bg_02_1x", "boo_bg_03_1x" }, pages.Select(Picture));
		Assert.Equal(1, GameData.Instance.PhotoStudioCenterImageIndex);
		// GameObject.Find sees only active objects, so these two lines check which buttons each
		// mode shows.
		Assert.True(GameObject.Find("camera_btn") && GameObject.Find("gallery_btn"));
		Assert.False(GameObject.Find("flip_btn") || GameObject.Find("album_btn"));

		// A drag under 30% of the screen springs back; past it the next page snaps in, and the
		// page that left at the far end comes round with the next picture.
		DragBackground(-150, -150);
		// The steps add up to 300 here and to 400 in the next drag, and only the second drag moves
		// the carousel.
		Assert.Equal(new[] { -1024f, 0, 1024 }, pages.Select(p => p.transform.localPosition.x));
		DragBackground(-200, -200);
		// Every page moved one place left, and page 0, pushed off the left, wrapped round to the
		// right with the fourth picture; the centre index follows to 2.
		Assert.Equal(new[] { 1024f, -1024, 0 }, pages.Select(p => p.transform.localPosition.x));
		Assert.Equal(new[] { "boo_bg_04_1x", "boo_bg_02_1x", "boo_bg_03_1x" }, pages.Select(Picture));
		Assert.Equal(2, GameData.Instance.PhotoStudioCenterImageIndex);

		Click(GameButtonID.Photo_SwitchToCamera);
		// The texture is read again instead of reusing the camera texture that was stopped above.
		backCam = (WebCamTexture)back.GetComponent<RawImage>().texture;
		Assert.True(backCam.isPlaying);
		Assert.Equal(0, back.transform.localPosition.y);
		// The page hidden now is page 2, the current centre.
		Assert.Equal(1000, pages[2].transform.localPosition.y);
		Assert.True(GameObject.Find("flip_btn") && GameObject.Find("album_btn"));
		Click(GameButtonID.Photo_ChangeCamera);
		WebCamTexture frontCam = (WebCamTexture)front.GetComponent<RawImage>().texture;
		Assert.True(frontCam.isPlaying);
		// A flip swaps which camera plays and which view sits at y 0; the second flip goes back to
		// the back camera.
		Assert.False(backCam.isPlaying);
		Assert.Equal(0, front.transform.localPosition.y);
		Assert.Equal(1000, back.transform.localPosition.y);
		Click(GameButtonID.Photo_ChangeCamera);
		Assert.Equal(0, back.transform.localPosition.y);
		Assert.False(frontCam.isPlaying);

		// The album picture goes in at the centre of the carousel.
		Click(GameButtonID.Photo_SwitchToImageBg);
		Click(GameButtonID.Photo_PickImageByAlbum);
		Host.Run(1.5f);
		// The gallery pick hands on this file, so its decoded size is what the centre page should
		// show.
		Texture2D album = new Texture2D(1, 1);
		album.LoadImage(System.IO.File.ReadAllBytes(Application.dataPath + "/RenreRia/CommonTools/Textures/texture_loading_indicator.png"));
		Texture shown = pages[2].GetComponent<RawImage>().texture;
		Assert.Equal(new[] { album.width, album.height }, new[] { shown.width, shown.height });
		Assert.DoesNotContain("boo_bg", shown.name);
		Assert.Equal(6, GameData.Instance.listPhotoImageData.Count);
		// The centre page, hidden while the camera ran, is back at y 0.
		Assert.Equal(0, pages[2].transform.localPosition.y);
		NoExceptions();
	}
}
