/*
 * These tests check the game's start and scene travel through the test host. GameWorld.Start boots
 * the root, and Host registers scenes and prefabs by name. Application.LoadLevel or
 * GameMainController.EnterScene then loads a scene, and Host.Run advances time so transitions and
 * starts complete. The record survives GameWorld.Start(keepData: true). Every test ends by
 * checking the host log for exceptions.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using TabTale;
using TabTale.Zenmenia;
using Xunit;

public class StartTests
{
	/// <summary>
	/// Read through GameMainController on each access, so after a restart it returns the newly
	/// started controller's record.
	/// </summary>
	static GameRecordStateModel Record { get { return GameMainController.Record; } }

	static void NoException()
	{
		// Fails on any host log line starting with "Exception:", so errors logged during frames
		// still fail the test.
		Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception:"));
	}

	// The root, a title scene (its manager, its Play button, the sound toggle) and a map scene.
	static GameCoverPageManager StartAtTitle()
	{
		GameWorld.Start();
		// Assigned only inside the CoverPage builder, when that scene actually loads; it stays
		// null otherwise.
		GameCoverPageManager cover = null;
		Host.RegisterPrefab("UI Scene Transition", () => new GameObject("UI Scene Transition"));
		Host.RegisterScene("CoverPage", () =>
		{
			GameObject manager = GameWorld.Scene();
			cover = manager.AddComponent<GameCoverPageManager>();
			// The cover page leads to the Map, which its Scene_Back button and later back presses
			// follow.
			cover.NextSceneID = GameSceneID.Map;
			GameWorld.Button(manager, GameButtonID.Scene_Back);
			GameWorld.Child(manager, "Sound").AddComponent<UnityEngine.UI.Image>().gameObject.AddComponent<SoundButtonView>();
		});
		// The Map is loaded under the scene name "HomeSelect", and its scene base points back to
		// CoverPage.
		Host.RegisterScene("HomeSelect", () => GameWorld.Scene().AddComponent<CCSceneBase>().NextSceneID = GameSceneID.CoverPage);
		Application.LoadLevel("CoverPage");
		// One second of host time lets the cover scene start before the test uses it.
		Host.Run(1f);
		return cover;
	}

	[Fact]
	public void LaunchCountsStartsAndKeepsDefaults()
	{
		GameWorld.Start();
		Host.SetScreen(1024, 768);
		// After 61 seconds in half-second steps the record's DurationTime is expected to be 1.
		Host.Run(61f, 0.5f);
		NoException();
		Assert.NotNull(GameMainController.Instance);
		Assert.Equal(1, Record.GetInt("GameLuanchTimes"));
		Assert.Equal(1, Record.DurationTime);
		Assert.Equal(new[] { "Feed_001,0", "Feed_002,0", "Feed_003,0", "Feed_004,1", "Feed_005,1", "Feed_006,1", "Feed_007,0", "Feed_008,1", "Feed_009,0" },
			LitJson.JsonMapper.ToObject<string[]>(Record.GetString("GameItem_Count")));

		// A restart that keeps data raises the launch count to 2 and leaves DurationTime
		// unchanged.
		GameWorld.Start(keepData: true);
		Assert.Equal(2, Record.GetInt("GameLuanchTimes"));
		Assert.Equal(1, Record.DurationTime);
	}

	[Fact]
	public void TravelLoadsTheSceneBehindTheTransition()
	{
		StartAtTitle();
		GameData data = GameData.Instance;
		int entries = Record.SceneEntryCount;
		List<SceneStatus> statuses = new List<SceneStatus>();
		GameWorld.Instance<SceneStatusChangedSingal>().AddListener(statuses.Add);
		int saves = 0, finished = 0;
		GameWorld.Instance<SceneProcessSaveSignal>().AddListener(() => saves++);
		GameWorld.Instance<GameLoadLevelFinishedSignal>().AddListener(() => finished++);

		// The scene ids and the save signal are updated synchronously, before any frame runs.
		GameMainController.EnterScene(GameSceneID.Map);
		Assert.Equal(GameSceneID.CoverPage, data.lastSceneId);
		Assert.Equal(GameSceneID.Map, data.CurSceneID);
		Assert.Equal(1, saves);
		// One step loads HomeSelect while the transition object still exists and the status is
		// Ready. After two more seconds the transition is gone.
		Host.Step();
		Assert.Equal("HomeSelect", Application.loadedLevelName);
		Assert.NotNull(GameObject.Find("UI Scene Transition(Clone)"));
		Assert.Equal(SceneStatus.Ready, GameMainController.SceneStaus);

		Host.Run(2f);
		NoException();
		Assert.Null(GameObject.Find("UI Scene Transition(Clone)"));
		Assert.Equal(new[] { SceneStatus.Ready, SceneStatus.Play }, statuses);
		Assert.Equal(1, finished);
		Assert.Equal(entries + 1, Record.SceneEntryCount);
		Assert.True(GameWorld.Root != null);
	}

	[Fact]
	public void BackGoesToTheNextSceneUnlessMaskedOrPopup()
	{
		StartAtTitle();
		GameMainController.EnterScene(GameSceneID.Map);
		Host.Run(2f);
		BackButtonService back = GameWorld.Instance<BackButtonService>();

		// With touch disabled, the back press does not leave HomeSelect.
		GameMainController.Instance.SetTouchEnable(false);
		back.PressBack();
		Assert.Equal("HomeSelect", Application.loadedLevelName);
		GameMainController.Instance.SetTouchEnable(true);
		Transform dialogs = GameWorld.Root.transform.Find("DialogCanvas");
		// The mask is shown twice and hidden once, after which DialogCanvas is expected to have no
		// children.
		GameMainController.Instance.ShowShieldMask(true);
		GameMainController.Instance.ShowShieldMask(true);
		GameMainController.Instance.ShowShieldMask(false);
		Host.Step();
		Assert.Equal(0, dialogs.childCount);

		Host.RegisterPrefab("Panel_Test", () => new GameObject("Panel_Test"));
		GameMainController.Instance.ShowPopup("Panel_Test");
		// While a popup is open, back does not change the scene.
		back.PressBack();
		Assert.Equal("HomeSelect", Application.loadedLevelName);
		GameObject.Find("Panel_Test(Clone)").GetComponent<AppModalView>().Close();
		Host.Step();

		// With the popup closed, back follows HomeSelect's next scene, CoverPage.
		back.PressBack();
		Host.Run(2f);
		Assert.Equal("CoverPage", Application.loadedLevelName);

		GameObject sceneBack = GameObject.Find("Scene_Back");
		PointerHost.Click(sceneBack, Vector2.zero);
		Host.Run(2f);
		NoException();
		Assert.Equal("HomeSelect", Application.loadedLevelName);
	}

	[Fact]
	public void TitlePlacesThePetTogglesSoundAndQuitsOnBack()
	{
		StartAtTitle();
		CCCharacterControl pet = GameWorld.Instance<CCCharacterManager>().MainCharacter;
		// The main pet is expected at this fixed title position, using the cover page animation
		// data.
		Assert.Equal(new Vector3(-0.63f, -0.53f, -13.09f), pet.transform.position);
		Assert.IsType<GameCoverPageAnimation>(GameWorld.Get<ISceneAnimationData>(pet.Animation, "mAnimData"));

		SoundManager sound = GameWorld.Instance<SoundManager>();
		GameObject toggle = GameObject.Find("Sound");
		// Each click flips both the sound flag and the manager's mute, and logs Sound_Off or
		// Sound_On.
		PointerHost.Click(toggle, Vector2.zero);
		Assert.False(CCSound.GetSoundEnable());
		Assert.True(sound.IsMuted);
		PointerHost.Click(toggle, Vector2.zero);
		Assert.True(CCSound.GetSoundEnable());
		Assert.False(sound.IsMuted);
		Assert.Contains(Host.Log, l => l.Contains("Sound_Off"));
		Assert.Contains(Host.Log, l => l.Contains("Sound_On"));

		GameWorld.Instance<BackButtonService>().PressBack();
		// On the title, back requests quitting instead of travelling.
		Assert.True(Host.QuitRequested);

		PointerHost.Click(GameObject.Find("Scene_Back"), Vector2.zero);
		Host.Run(2f);
		NoException();
		Assert.Equal(GameSceneID.Map, GameData.Instance.CurSceneID);
		Assert.Equal("HomeSelect", Application.loadedLevelName);
	}
}
