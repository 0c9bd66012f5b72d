// The cover shoot ("CoverShoot"): the scene as Unity would hold it (the scene manager with its shot
// button, flash and camera, the three shot slots, the cover frame) and the two popups it opens.
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TabTale;
using TabTale.Zenmenia;
using Xunit;

public class CoverShootTests
{
	/// <summary>
	/// BuildScene reassigns these fields each time the CoverShoot scene is entered.
	/// </summary>
	static GameObject Manager;
	static CSCameraControl CameraControl;
	static Image Cover;
	static Sprite[] Covers;
	/// <summary>
	/// Index 0 is the starting position. The first test expects the camera near CameraPos[1] after
	/// the first shot and near CameraPos[2] after the second.
	/// </summary>
	static readonly Vector3[] CameraPos = { new Vector3(0, 1, 3), new Vector3(0, 1, 2), new Vector3(0, 1, 1.5f) };

	internal static void Open()
	{
		GameWorld.Start();
		RegisterPopups();
		Host.RegisterScene("CoverShoot", BuildScene);
		// Enter passes through the Map first, and the cover_start popup is expected to be the only
		// popup shown afterwards.
		DressTests.Enter(GameSceneID.CoverShoot);
	}

	internal static void RegisterPopups()
	{
		// This makes ten buttons named CS_Cover_01 to CS_Cover_10, since D2 pads to two digits.
		// All share Popup_Sure, so the name picks the cover: CS_Cover_04 selects Covers[3].
		Host.RegisterPrefab("cover_start", () => Popup<CSStartPopupView>("cover_start", GameButtonID.Popup_Sure,
			Enumerable.Range(1, 10).Select(i => string.Format("CS_Cover_{0:D2}", i)).ToArray()));
		Host.RegisterPrefab("cover_result", () =>
		{
			GameObject popup = Popup<CSResultPopupView>("cover_result", GameButtonID.CS_Result_Save, "CS_Cover_01", "CS_Cover_02", "CS_Cover_03");
			// Only the three shot buttons get an Image. The close button is added after this loop.
			foreach (CCButton shot in popup.GetComponentsInChildren<CCButton>())
				shot.gameObject.AddComponent<Image>();
			GameWorld.Button(popup, GameButtonID.CS_Result_Close);
			return popup;
		});
	}

	/// <summary>
	/// Every button here shares one id, so only its name tells them apart, and ClickPopup searches
	/// by name.
	/// </summary>
	static GameObject Popup<T>(string name, GameButtonID id, params string[] buttons) where T : CCPopupView
	{
		GameObject popup = new GameObject(name);
		popup.AddComponent<AppModalView>();
		foreach (string button in buttons)
			GameWorld.Button(popup, id).name = button;
		popup.AddComponent<T>();
		return popup;
	}

	static void BuildScene()
	{
		Manager = GameWorld.Scene();
		// The root is inactive while fields are set. The components wake at SetActive(true) at the
		// end.
		Manager.SetActive(false);
		GameCoverShootSceneManager scene = Manager.AddComponent<GameCoverShootSceneManager>();
		GameWorld.Set(scene, "m_Camera_White", new GameObject("white", typeof(RectTransform)).transform);
		GameWorld.Set(scene, "m_CameraEffect", GameWorld.Child(Manager, "camera_effect"));
		GameWorld.Set(scene, "m_ShotButton", GameWorld.Button(Manager, GameButtonID.Photo_Photoshot).gameObject);
		GameWorld.Set(scene, "TalkObj", GameWorld.Child(Manager, "talk"));

		GameObject cam = GameWorld.Child(Manager, "camera");
		cam.transform.localPosition = CameraPos[0];
		CameraControl = cam.AddComponent<CSCameraControl>();
		GameWorld.Set(CameraControl, "m_CameraPos", CameraPos);
		GameWorld.Set(CameraControl, "m_CameraAngel", new Vector3[3]);

		// Slot i gets photo ID i. The keep test later reads Slot(1)'s SavePath after choosing
		// CS_Cover_02.
		for (int i = 0; i < 3; i++)
		{
			GameObject slot = GameWorld.Child(Manager, "shot_" + i);
			CoverShootPhotoView view = slot.AddComponent<CoverShootPhotoView>();
			GameWorld.Set(view, "m_PhotoID", (CoverPhotoID)i);
			GameWorld.Set(view, "m_Selected", GameWorld.Child(slot, "selected"));
			GameObject photo = GameWorld.Child(slot, "photo");
			// The photo starts hidden. The tests expect it shown after a shot and hidden again
			// once the result popup is closed.
			photo.SetActive(false);
			GameWorld.Set(view, "m_Photo", photo.AddComponent<Image>());
			GameWorld.Child(slot, "particle").AddComponent<ParticleSystem>();
		}

		GameObject frame = GameWorld.Child(Manager, "cover");
		CSCoverControl cover = frame.AddComponent<CSCoverControl>();
		// These are ten 2 by 2 sprites, one for each cover button, in the same order.
		Covers = Enumerable.Range(1, 10).Select(i => Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), Vector2.zero)).ToArray();
		GameWorld.Set(cover, "m_PhotoCoverArray", Covers);
		GameWorld.Set(cover, "m_Nomal_Bg", GameWorld.Child(frame, "bg"));
		Cover = GameWorld.Child(frame, "selected").AddComponent<Image>();
		GameWorld.Set(cover, "m_SelectedCover", Cover);
		Manager.SetActive(true);
	}

	internal static ModalityManager Popups { get { return (ModalityManager)GameWorld.Instance<IModalityManager>(); } }

	// The button of that name in the last popup shown.
	internal static void ClickPopup(string button)
	{
		GameObject dialog = GameObject.Find("DialogCanvas");
		// Last picks the matching button of the most recent popup under DialogCanvas.
		// GetComponentsInChildren without true skips inactive buttons.
		CCButton target = dialog.GetComponentsInChildren<CCButton>().Last(b => b.name == button);
		PointerHost.Click(target.gameObject, Vector2.zero);
		Host.Run(1f);
	}

	internal static void Shoot()
	{
		PointerHost.Click(Manager.transform.Find("Photo_Photoshot").gameObject, Vector2.zero);
		Host.Run(3f);
	}

	/// <summary>
	/// Shots lists the shot files in temporaryCachePath. These files are removed both on close and
	/// on keep.
	/// </summary>
	static string[] Shots { get { return Directory.GetFiles(Application.temporaryCachePath, "shot_*.png"); } }

	static CoverShootPhotoView Slot(int i) { return Manager.transform.Find("shot_" + i).GetComponent<CoverShootPhotoView>(); }

	// The way from the start to the result popup: a cover picked and three shots taken.
	internal static void ShootThree()
	{
		Open();
		ClickPopup("CS_Cover_04");
		for (int i = 0; i < 3; i++)
			Shoot();
	}

	[Fact]
	public void PickACoverAndShootThreeCovers()
	{
		Open();
		Assert.Equal(new[] { "cover_start" }, Popups.ShownNames);
		ClickPopup("CS_Cover_04");
		Assert.Same(Covers[3], Cover.sprite);
		Assert.False(Popups.IsModalPresent);

		Shoot();
		Assert.Single(Shots);
		// Slashes are normalised because the listed path and SavePath may use different
		// separators.
		Assert.Equal(Shots[0].Replace('\\', '/'), Slot(0).SavePath.Replace('\\', '/'));
		Assert.True(Slot(0).Photo.gameObject.activeSelf);
		Assert.Equal(new Vector3(0, 22, 0), Slot(0).Photo.transform.localPosition);
		Assert.NotNull(Slot(0).Photo.sprite);
		Assert.InRange(Vector3.Distance(CameraPos[1], CameraControl.transform.localPosition), 0, 0.05f);
		// This checks the first four bytes of the standard PNG file signature.
		Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, File.ReadAllBytes(Shots[0]).Take(4));
		Assert.Equal(new Vector2(768, 768), new Vector2(Slot(0).Photo.sprite.texture.width, Slot(0).Photo.sprite.texture.height));
		Assert.Null(Camera.main.targetTexture);

		Shoot();
		Assert.InRange(Vector3.Distance(CameraPos[2], CameraControl.transform.localPosition), 0, 0.05f);
		Shoot();
		Assert.Equal(3, Shots.Length);
		Assert.False(Manager.transform.Find("Photo_Photoshot").gameObject.activeSelf);
		Assert.Equal("cover_result", Popups.ShownNames.Last());

		// Back from the result popup returns to cover_start and shows the shot button again.
		GameWorld.Instance<BackButtonService>().PressBack();
		Host.Run(1f);
		Assert.Equal("cover_start", Popups.ShownNames.Last());
		Assert.True(Manager.transform.Find("Photo_Photoshot").gameObject.activeSelf);
		Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception:"));
	}

	// A second move-in before the first ends leaves one idle camera loop: in the loop's first 5 s
	// the camera moves in x and z only.
	[Fact]
	public void AMoveInDuringAMoveInLeavesOneIdleLoop()
	{
		Open();
		// This is the timeline: move to 1, then half a second later to 2, then 1.5 seconds later
		// back to 0, then 5.6 seconds of idle. The height must end at CameraPos[0].y to three
		// places.
		CameraControl.MoveIn(1);
		Host.Run(0.5f);
		CameraControl.MoveIn(2);
		Host.Run(1.5f);
		CameraControl.MoveIn(0);
		Host.Run(5.6f);
		Assert.Equal(CameraPos[0].y, CameraControl.transform.localPosition.y, 3);
		Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception:"));
	}

	[Fact]
	public void KeepOneGoesToTheContestWithItOrRetakeForThreeMore()
	{
		ShootThree();
		// Closing deletes all three shots, hides the photos and returns the camera to within 0.1
		// of the start.
		ClickPopup("CS_Result_Close");
		Assert.Empty(Shots);
		Assert.False(Slot(0).Photo.gameObject.activeSelf);
		Assert.InRange(Vector3.Distance(CameraPos[0], CameraControl.transform.localPosition), 0, 0.1f);
		Assert.Equal("cover_start", Popups.ShownNames.Last());
		Assert.True(Manager.transform.Find("Photo_Photoshot").gameObject.activeSelf);

		ClickPopup("CS_Cover_02");
		for (int i = 0; i < 3; i++)
			Shoot();
		Assert.Equal(3, Shots.Length);
		Assert.Equal("cover_result", Popups.ShownNames.Last());
		string kept = Slot(1).SavePath;
		// In cover_result, CS_Cover_02 is the name of a shot button. Keeping it copies Slot(1)'s
		// file into persistentDataPath under the same name and sets CoverShoot_Path. It also
		// clears the temporary shots and saves the same bytes to the album.
		ClickPopup("CS_Cover_02");
		Host.Run(2f);
		Assert.Equal("Contest", Application.loadedLevelName);
		string copy = Path.Combine(Application.persistentDataPath, Path.GetFileName(kept));
		Assert.Equal(copy, GameData.CoverShoot_Path);
		Assert.Empty(Shots);
		Assert.Equal(File.ReadAllBytes(copy), File.ReadAllBytes(PhotoAlbum.SavedPaths.Last()));
		Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception:"));
	}
}
