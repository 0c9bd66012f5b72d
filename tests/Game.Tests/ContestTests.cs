// The contest ("Contest"): the scene as Unity would hold it (the host's prompt, the two vote
// panels, the player's panel, the podium) and the popups it ends in.
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TabTale;
using TabTale.Zenmenia;
using Xunit;

public class ContestTests
{
	/// <summary>
	/// The static fields are set again each time BuildScene runs, so a test always reads the
	/// Contest scene built most recently. Again re-enters the scene, which replaces them.
	/// </summary>
	static GameObject Manager;
	static ContestImagePanel Left, Right, Mine;
	static GameObject[] Stages;
	static ContestUiControl Ui;

	// The contest as the cover shoot leaves it: three shots taken and the second kept, its file
	// red as if the camera had drawn that (the renderer stand-in draws nothing).
	static string Open()
	{
		// Order matters here. ShootThree leaves the cover_result popup open with three shots
		// taken. The Contest scene and the Panel_mobile prefab must be registered before clicking
		// CS_Cover_02 keeps a shot and moves on to the Contest scene.
		CoverShootTests.ShootThree();
		RegisterPopups();
		Host.RegisterScene("Contest", BuildScene);
		Host.RegisterPrefab("Panel_mobile", PhotoFeedTests.MakeFeed);
		// The kept shot's file is overwritten with a 6 by 4 red PNG first. This lets the first
		// test check width 6 on the player's panel and a red pixel in the posted picture.
		File.WriteAllBytes(GameCoverShootSceneManager.Instance.GetPhotoPath(CoverPhotoID.CS_Cover_02), Shot(Color.red));
		CoverShootTests.ClickPopup("CS_Cover_02");
		// This adds one more second to the second that ClickPopup already runs, so the Contest
		// scene has been entered before any assertion.
		Host.Run(1f);
		// Per the cover shoot test, this is the copy under persistentDataPath, not the temporary
		// shot.
		return GameData.CoverShoot_Path;
	}

	/// <summary>
	/// The texture is 6 by 4, so Enumerable.Repeat gives the 24 colours that SetPixels needs. It is
	/// returned as PNG bytes ready to be written to a file.
	/// </summary>
	static byte[] Shot(Color color)
	{
		Texture2D shot = new Texture2D(6, 4);
		shot.SetPixels(Enumerable.Repeat(color, 24).ToArray());
		return shot.EncodeToPNG();
	}

	// One more contest with a new shot kept, GameData going on as it was.
	static string Again()
	{
		// The contest tests see CoverShoot_Path emptied after each contest. Again therefore writes
		// a blue shot straight into persistentDataPath and sets the path again, without a cover
		// shoot.
		string path = Application.persistentDataPath + "/shot_1.png";
		File.WriteAllBytes(path, Shot(Color.blue));
		GameData.CoverShoot_Path = path;
		// Enter passes through the Map, so the Contest scene is built afresh and the static fields
		// point at the new objects.
		DressTests.Enter(GameSceneID.Contest);
		return path;
	}

	static void RegisterPopups()
	{
		// ClickPopup finds the fail tip's two buttons by name. GameWorld.Button gives each button
		// the name of its ID, as the later lookup of Photo_Photoshot also relies on.
		Host.RegisterPrefab("ContestFailTip", () =>
		{
			GameObject popup = new GameObject("ContestFailTip");
			popup.AddComponent<AppModalView>();
			GameWorld.Button(popup, GameButtonID.Contest_Final_backMap);
			GameWorld.Button(popup, GameButtonID.Contest_Final_backDress);
			popup.AddComponent<ContestFinalTipPopup>().popupkey = "contestfinal";
			return popup;
		});
	}

	/// <summary>
	/// Panel builds the named children under boo_bg that a ContestImagePanel is given here. The
	/// CCButton on boo_bg carries the id that Button(id) matches to vote for that side.
	/// </summary>
	static ContestImagePanel Panel(GameObject parent, string name, GameButtonID id)
	{
		GameObject panel = GameWorld.Child(parent, name);
		GameObject bg = GameWorld.Child(panel, "boo_bg");
		GameWorld.Set(bg.AddComponent<CCButton>(), "m_ButtonID", id);
		GameWorld.Child(bg, "SelectBtn");
		GameWorld.Child(bg, "imageforvote").AddComponent<RawImage>();
		GameWorld.Child(GameWorld.Child(bg, "Score_title"), "Text").AddComponent<Text>();
		GameWorld.Child(bg, "prize");
		GameWorld.Child(bg, "light");
		GameObject score = GameWorld.Child(bg, "ScoreProgressPanel");
		GameWorld.Child(score, "progressbar").AddComponent<Image>();
		GameWorld.Child(score, "scoreNum").AddComponent<Text>();
		return panel.AddComponent<ContestImagePanel>();
	}

	static void BuildScene()
	{
		// Manager stays inactive until the end, so ContestSceneManager, which is added last, first
		// wakes only once every ui field below is in place.
		Manager = GameWorld.Scene();
		GameObject canvas = GameObject.FindWithTag("Canvas_UI");
		Manager.SetActive(false);
		Manager.transform.SetParent(canvas.transform, false);
		// ContestUiControl goes on the Canvas_UI object rather than on Manager. Ui keeps it so the
		// tests can read FirstRankPanel.
		ContestUiControl ui = Ui = canvas.AddComponent<ContestUiControl>();

		GameObject ready = GameWorld.Child(Manager, "ReadyPanel");
		GameWorld.Set(ui, "ReadyPanel", ready);
		GameWorld.Set(ui, "mNpcIcon", GameWorld.Child(ready, "npc"));
		GameWorld.Set(ui, "TextPanel", GameWorld.Child(ready, "talk"));
		GameWorld.Set(ui, "mNpcWord", GameWorld.Child(ready, "word").AddComponent<Text>());
		GameWorld.Set(ui, "sureBtn", GameWorld.Button(ready, GameButtonID.Contest_SureBegin).gameObject);
		GameWorld.Set(ui, "countDownImage", GameWorld.Child(ready, "countdown").AddComponent<Image>());
		GameWorld.Set(ui, "CountDownImageList", new Sprite[3]);

		GameObject vote = GameWorld.Child(Manager, "VotePanel");
		GameWorld.Set(ui, "VotePanel", vote);
		GameWorld.Set(ui, "voteLeftPanel", Left = Panel(vote, "left", GameButtonID.Contest_SelectLeft));
		GameWorld.Set(ui, "voteRightPanel", Right = Panel(vote, "right", GameButtonID.Contest_SelectRight));
		GameWorld.Set(ui, "contestTitle", GameWorld.Child(vote, "title"));
		GameObject bar = GameWorld.Child(vote, "progress");
		// The bar has five steps, Image_1 to Image_5, each with a selectState Image. After five
		// votes the first test expects Image_5's selectState to hold a child.
		for (int i = 1; i <= 5; i++)
			GameWorld.Child(GameWorld.Child(bar, "Image_" + i), "selectState").AddComponent<Image>();
		GameWorld.Set(ui, "progressBar", bar);
		GameObject vs = GameWorld.Child(vote, "vs");
		foreach (string name in new[] { "light", "vs_icon" })
			new GameObject(name, typeof(RectTransform), typeof(Image)).transform.SetParent(vs.transform, false);
		GameWorld.Set(ui, "mVsIcon", vs);
		GameWorld.Set(ui, "switchPrizeBtn", GameWorld.Button(vote, GameButtonID.Contest_swtich_Prize).gameObject);

		GameObject result = GameWorld.Child(Manager, "ResultPanel");
		GameWorld.Set(ui, "ResultPanel", result);
		// These are three podium stages, stage_0 to stage_2. After a win the first test expects
		// Mine to have been moved under Stages[1].
		Stages = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			Stages[i] = GameWorld.Child(result, "stage_" + i);
			Stages[i].AddComponent<Image>();
			GameWorld.Child(Stages[i], "Rank_num").AddComponent<Image>();
			GameWorld.Child(Stages[i], "score").AddComponent<Text>();
		}
		GameWorld.Set(ui, "mStages", Stages);
		// Mine has GameButtonID.None, so Button lookups for the vote ids never match it.
		GameWorld.Set(ui, "voteMyPanel", Mine = Panel(result, "mine", GameButtonID.None));
		GameWorld.Set(ui, "winerLight", GameWorld.Child(result, "light"));
		GameWorld.Set(ui, "topmidPanel", GameWorld.Child(result, "top"));
		GameWorld.Set(ui, "takephotoEffect", new GameObject("flash", typeof(RectTransform)).transform);
		GameWorld.Set(ui, "clickEffect", GameWorld.Child(result, "click").AddComponent<ParticleSystem>());
		GameObject effect = GameWorld.Child(result, "stage_effect");
		effect.AddComponent<ParticleSystem>();
		GameWorld.Set(ui, "stageEffect", effect);

		Manager.AddComponent<ContestSceneManager>();
		Manager.SetActive(true);
	}

	/// <summary>
	/// After the click, host time runs on so the scene's timed steps can advance before the next
	/// assertion.
	/// </summary>
	static void Click(GameObject button, float seconds)
	{
		PointerHost.Click(button, Vector2.zero);
		Host.Run(seconds);
	}

	static CCButton Button(GameButtonID id)
	{
		// The true argument includes inactive children, so a button hidden at that moment is still
		// found. First throws if no button has the id.
		return Manager.GetComponentsInChildren<CCButton>(true).First(b => b.ButtonID == id);
	}

	/// <summary>
	/// The cast to ModalityManager gives access to ShownNames and IsModalPresent.
	/// </summary>
	static ModalityManager Popups { get { return (ModalityManager)GameWorld.Instance<IModalityManager>(); } }

	[Fact]
	public void FiveVotesLeadToThePodiumAndTheFirstContestIsWon()
	{
		string path = Open();
		Assert.True(Manager.transform.Find("ReadyPanel").gameObject.activeSelf);
		Click(Button(GameButtonID.Contest_SureBegin).gameObject, 2f);
		Assert.Equal(6, Mine.mMainTexture.texture.width);
		Assert.NotNull(Left.mMainTexture.texture);
		// This casts five votes, three seconds each: left for i = 0, 2 and 4, right for i = 1 and
		// 3.
		for (int i = 0; i < 5; i++)
			Click(Button(i % 2 == 0 ? GameButtonID.Contest_SelectLeft : GameButtonID.Contest_SelectRight).gameObject, 3f);
		Assert.True(Manager.transform.Find("VotePanel/progress/Image_5/selectState").childCount > 0);
		// Fifteen more seconds let the result play out to the podium and the Panel_mobile popup.
		Host.Run(15f);

		Assert.Same(Stages[1].transform, Mine.transform.parent);
		Assert.Same(Mine, GameWorld.Get<ContestImagePanel>(Ui, "FirstRankPanel"));
		// The post stores only the file name. The file itself stays on disk while CoverShoot_Path
		// is cleared.
		Assert.Equal(Path.GetFileName(path), GameWorld.Instance<StagramStateModel>().GetItems().Last().imageUrl);
		Assert.True(File.Exists(path));
		Assert.Equal("", GameData.CoverShoot_Path);
		Assert.Equal("Panel_mobile", Popups.ShownNames.Last());
		// The post with the highest ID is taken as the newest, and its picture must come from the
		// red file that Open wrote.
		StagramMessageItem post = Object.FindObjectsOfType<StagramMessageItem>().OrderBy(i => i.ID).Last();
		Assert.Equal(Color.red, ((Texture2D)GameWorld.Get<RawImage>(post, "stagramMainImage").texture).GetPixel(0, 0));
		Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception:"));
	}

	[Fact]
	public void ALaterContestCanBeLostWhichDeletesThePictureAndOpensTheFailTip()
	{
		string path = Open();
		// The condition is checked before each contest. The loop runs at most three contests and
		// stops as soon as the fail tip is the last popup shown.
		for (int contest = 0; contest < 3 && Popups.ShownNames.LastOrDefault() != "ContestFailTip"; contest++)
		{
			if (contest > 0)
				path = Again();
			Click(Button(GameButtonID.Contest_SureBegin).gameObject, 2f);
			// Switching the prize and waiting 15 seconds ends a contest. The first contest must
			// end in Panel_mobile; later contests may end in either popup.
			Click(Button(GameButtonID.Contest_swtich_Prize).gameObject, 15f);
			Assert.Contains(Popups.ShownNames.Last(), contest == 0 ? new[] { "Panel_mobile" } : new[] { "Panel_mobile", "ContestFailTip" });
		}
		Assert.Equal("ContestFailTip", Popups.ShownNames.Last());
		// A loss leaves Left as first rank and deletes the picture of the last contest played.
		Assert.Same(Left, GameWorld.Get<ContestImagePanel>(Ui, "FirstRankPanel"));
		Assert.False(File.Exists(path));
		Assert.Equal("", GameData.CoverShoot_Path);
		Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception:"));
	}

	[Fact]
	public void TheResultPopupLeadsToTheMapOrToDress()
	{
		Open();
		// The popup is shown directly. Open only starts the game, registers the popups and enters
		// the Contest scene.
		GameMainController.Instance.ShowPopup("ContestFailTip");
		Host.Run(1f);
		CoverShootTests.ClickPopup("Contest_Final_backDress");
		Host.Run(1f);
		Assert.Equal("Dress", Application.loadedLevelName);
		Assert.False(Popups.IsModalPresent);

		// The Contest scene is entered again, because the first button moved the player to Dress.
		DressTests.Enter(GameSceneID.Contest);
		GameMainController.Instance.ShowPopup("ContestFailTip");
		Host.Run(1f);
		CoverShootTests.ClickPopup("Contest_Final_backMap");
		Host.Run(1f);
		Assert.Equal("HomeSelect", Application.loadedLevelName);
		Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception:"));
	}
}
