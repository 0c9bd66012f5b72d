/*
 * Tests the photo booth scene by building it, entering it through the game's scene switch and then
 * driving it with gestures and clicks. BuildPhoto is registered with Host as the scene's builder,
 * and EnterPhoto runs two seconds so the scene can settle. Gesture feeds a continuous gesture as
 * started, updated and ended, stepping one frame after each phase. The pose test checks the pet's
 * root, the gesture tips and the record, including across a trip to the Map and back. The sparkle
 * test checks that each click plays exactly one effect, different from the one before.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using TabTale;
using TabTale.Zenmenia;
using Xunit;

public class PhotoTests
{
	static GameRecordStateModel Record { get { return GameMainController.Record; } }

	// The photo booth as the Unity scene holds it: the camera before the pet, the background and
	// effect buttons, the gesture tips and the sparkle effects.
	static void BuildPhoto()
	{
		GameObject manager = GameWorld.Scene();
		Camera.main.transform.position = new Vector3(0, 1, -5);
		// Unity delays Awake on an inactive object until it is activated, so the manager's fields
		// are all set before its Awake runs.
		manager.SetActive(false);
		GameObject panel = GameWorld.Child(manager, "panel");
		GameWorld.Button(panel, GameButtonID.Photo_SwitchToCamera).name = "camera_btn";
		GameWorld.Button(panel, GameButtonID.Photo_SwitchToImageBg).name = "album_btn";
		GameWorld.Button(panel, GameButtonID.Photo_ChangeCamera).name = "flip_btn";
		GameWorld.Button(panel, GameButtonID.Photo_PickImageByAlbum).name = "gallery_btn";
		GameWorld.Button(panel, GameButtonID.Photo_ParticleEffect);
		PhotoSceneManager photo = manager.AddComponent<PhotoSceneManager>();
		photo.oneFingerDragTip = GameWorld.Child(panel, "oneFingerDragTip");
		photo.TwoFingerDragTip = GameWorld.Child(panel, "TwoFingerDragTip");
		photo.pinchTip = GameWorld.Child(panel, "pinchTip");
		photo.bgTip = GameWorld.Child(panel, "bgTip");
		// The effects are indexed 0 to 2 in this order, and the sparkle test compares those
		// indices.
		photo.photoParticleEffects = new[] { "stars", "hearts", "bubbles" }.Select(n => GameWorld.Child(manager, n).AddComponent<ParticleSystem>()).ToArray();
		manager.SetActive(true);
	}

	static void EnterPhoto(bool fresh = true)
	{
		// With fresh false the running game and its record are kept, so gesture tips already
		// finished stay finished.
		if (fresh)
			GameWorld.Start();
		Host.RegisterScene("Photo", BuildPhoto);
		GameMainController.EnterScene(GameSceneID.Photo);
		Host.Run(2f);
	}

	static PhotoSceneManager Manager { get { return Object.FindObjectOfType<PhotoSceneManager>(); } }

	static Transform Pet { get { return GameWorld.Instance<CCCharacterManager>().MainCharacter.transform; } }

	static void Gesture(System.Action<ContinuousGesturePhase, Vector2, Vector2> raise, Vector2 from, Vector2 delta)
	{
		raise(ContinuousGesturePhase.Started, from, Vector2.zero);
		// One frame after each phase lets the scene's update see that phase before the next one
		// arrives.
		Host.Step();
		raise(ContinuousGesturePhase.Updated, from + delta, delta);
		Host.Step();
		raise(ContinuousGesturePhase.Ended, from + delta, Vector2.zero);
		Host.Step();
	}

	[Fact]
	public void PoseThePet()
	{
		EnterPhoto();
		PhotoSceneManager photo = Manager;
		Transform root = GameWorld.Instance<CCCharacterManager>().transform;
		Vector2 onPet = Camera.main.WorldToScreenPoint(Pet.position);

		// A drag that starts beside the pet moves the background, not the pet.
		Vector3 before = root.position;
		Gesture(FingerGesturesHost.Drag, new Vector2(40, 40), new Vector2(100, 0));
		Assert.Equal(before, root.position);
		Assert.False(photo.bgTip.activeSelf);
		Assert.False(photo.oneFingerDragTip.activeSelf);
		Assert.True(photo.pinchTip.activeSelf);

		// Started on the pet it follows the finger, kept within the screen's margins.
		Gesture(FingerGesturesHost.Drag, onPet, new Vector2(2000, 2000));
		Vector3 seen = Camera.main.WorldToScreenPoint(Pet.position);
		// The 2000-pixel drag overshoots, so the pet is expected to be clamped to the margins; for
		// a 1080-pixel-high screen that is 945 up.
		Assert.Equal(Screen.width - 80, seen.x, 1);
		Assert.Equal(Screen.height - Screen.height / 8, seen.y, 1);

		// No frame is stepped between pinch updates, so each update must change the scale at once.
		FingerGesturesHost.Pinch(ContinuousGesturePhase.Started, 0);
		FingerGesturesHost.Pinch(ContinuousGesturePhase.Updated, 300);
		Assert.Equal(Vector3.one * 2, root.localScale);
		FingerGesturesHost.Pinch(ContinuousGesturePhase.Updated, -600);
		Assert.Equal(Vector3.one * 0.5f, root.localScale);
		FingerGesturesHost.Pinch(ContinuousGesturePhase.Ended, 0);
		Assert.False(photo.pinchTip.activeSelf);

		float turn = Pet.eulerAngles.y;
		Gesture(FingerGesturesHost.TwoFingerDrag, new Vector2(500, 300), new Vector2(40, 0));
		// A 40-pixel two-finger drag turns the pet 20 degrees the other way; Repeat wraps it, so
		// 10 becomes 350.
		Assert.Equal(Mathf.Repeat(turn - 20, 360), Pet.eulerAngles.y, 2);
		Assert.False(photo.TwoFingerDragTip.activeSelf);

		string tips = Record.GetFinishedPhotoGestureTips();
		foreach (string tip in new[] { "oneFingerDragTip", "TwoFingerDragTip", "pinchTip", "bgTip" })
			Assert.Equal(2, tips.Split(tip).Length);
		GameMainController.EnterScene(GameSceneID.Map);
		Host.Run(2f);
		Assert.Equal(Vector3.one, root.localScale);
		EnterPhoto(fresh: false);
		Assert.False(Manager.pinchTip.activeSelf);
		Assert.False(Manager.oneFingerDragTip.activeSelf);
		Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception:"));
	}

	[Fact]
	public void SparkleNeverRepeats()
	{
		EnterPhoto();
		PhotoSceneManager photo = Manager;
		CCButton sparkle = Object.FindObjectsOfType<CCButton>().First(b => b.ButtonID == GameButtonID.Photo_ParticleEffect);
		// Because last starts at 0, the first click must also play something other than the first
		// effect.
		int last = 0;
		for (int i = 0; i < 8; i++)
		{
			// Stopping every effect first means only the one this click starts counts as playing.
			foreach (ParticleSystem p in photo.photoParticleEffects)
				p.Stop();
			PointerHost.Click(sparkle.gameObject, Vector2.zero);
			int[] playing = Enumerable.Range(0, 3).Where(k => !photo.photoParticleEffects[k].isStopped).ToArray();
			Assert.Single(playing);
			Assert.NotEqual(last, playing[0]);
			last = playing[0];
			Host.Step();
		}
		Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception:"));
	}
}
