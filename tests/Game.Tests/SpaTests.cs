// The spa (a sold scene): its tools worked over the pet as a player would, and its end.
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TabTale;
using TabTale.Zenmenia;
using Xunit;

public class SpaTests
{
	static GameObject s_Canvas;

	static T Tool<T>(GameItemID id) where T : GameItemBaseDragButton
	{
		GameObject go = GameWorld.Child(GameWorld.Child(s_Canvas, "Slot_" + id), id.ToString());
		go.AddComponent<Image>();
		T tool = go.AddComponent<T>();
		GameWorld.Set(tool, "m_ItemID", id);
		tool.m_TriggerPoint = go.transform;
		return tool;
	}

	static void BuildSpa()
	{
		GameProcessBarManager bar;
		GameObject manager = FeedTests.CareScene(out s_Canvas, out bar);
		Camera.main.transform.position = new Vector3(0, 1, -10);
		GameSpaSceneManager spa = manager.AddComponent<GameSpaSceneManager>();
		Tool<SpaBrushDragButton>(GameItemID.spa_brush);
		SpaPerfumeDragButton perfume = Tool<SpaPerfumeDragButton>(GameItemID.spa_perfume);
		ParticleSystem spray = GameWorld.Child(perfume.gameObject, "Spray").AddComponent<ParticleSystem>();
		spray.loop = false;
		spray.duration = 0.3f;
		spray.Stop();
		perfume.m_Perticle = spray;
		// What the spray and the shower are played on: the pet's body.
		GameObject body = GameWorld.Child(manager, "PetBody");
		body.transform.position = new Vector3(0, 1, 0);
		body.AddComponent<BoxCollider>();
		body.AddComponent<GameItemIDColliderObject>().m_GameItemID = GameItemID.spa_perfume;
		GameWorld.Button(GameWorld.Child(s_Canvas, "Panel_TopRight"), GameButtonID.Scene_Check);
		FeedTests.SceneEnd(spa);
		manager.SetActive(true);
	}

	// A leaf: its root on the bone, and the collider a brush stroke finds.
	static GameObject Leaf(string name)
	{
		GameObject leaf = new GameObject(name);
		leaf.AddComponent<GameItemIDColliderObject>().m_GameItemID = GameItemID.spa_brush;
		GameObject hit = GameWorld.Child(leaf, "Leaf");
		hit.AddComponent<BoxCollider>();
		hit.AddComponent<GameItemIDColliderObject>().m_GameItemID = GameItemID.spa_brush;
		return leaf;
	}

	static void StartSpa()
	{
		GameWorld.Start();
		BillingService.PaidForTests = true;
		FeedTests.RegisterTouchablePlayer();
		FeedTests.RegisterEndPrefabs();
		Host.RegisterPrefab("cleanser_001", () =>
		{
			GameObject go = new GameObject("cleanser_001");
			GameWorld.Child(go, "Mesh").AddComponent<SkinnedMeshRenderer>();
			return go;
		});
		for (int i = 2; i <= 7; i++)
		{
			string name = "SPA_Leaf_0" + i;
			Host.RegisterPrefab(name, () => Leaf(name));
		}
		Host.RegisterPrefab("spa_check_popup", () => FeedTests.CheckPopup("spa_check_popup",
			GameItemID.spa_brush, GameItemID.spa_soap, GameItemID.spa_nozzle, GameItemID.spa_towel, GameItemID.spa_perfume));
		Host.RegisterScene("Spa", BuildSpa);
		FeedTests.Enter(GameSceneID.Spa);
	}

	static T Find<T>() where T : Object
	{
		return Object.FindObjectOfType<T>();
	}

	static string Bar { get { return Find<GameProcessBarManager>().label_Value.text; } }

	// Presses the tool, drags it over the screen points one by one (a moment apart) and lets go.
	static void Stroke(Component tool, params Vector2[] points)
	{
		Vector2 from = new Vector2(900, 100);
		PointerHost.Down(tool.gameObject, from);
		PointerHost.BeginDrag(tool.gameObject, from);
		foreach (Vector2 p in points)
		{
			PointerHost.Drag(tool.gameObject, p, p - from);
			from = p;
			Host.Run(0.6f);
		}
		PointerHost.Up(tool.gameObject, from);
		PointerHost.EndDrag(tool.gameObject, from);
		Host.Run(2f);
	}

	static Vector2 OnScreen(Vector3 world)
	{
		return Camera.main.WorldToScreenPoint(world);
	}

	[Fact]
	public void BrushingSixLeavesOffFinishesTheBrush()
	{
		StartSpa();
		Vector2 leaves = OnScreen(GameObject.FindWithTag("Head_Bone").transform.position);
		Stroke(Find<SpaBrushDragButton>(), Enumerable.Repeat(leaves, 6).ToArray());

		FeedTests.NoExceptions();
		Assert.True(Find<SpaBrushDragButton>().hasFinished);
		Assert.True(GameData.Instance.GetCurSceneItemFinish(GameItemID.spa_brush));
		Assert.Equal("16%", Bar);
	}

	[Fact]
	public void TheSixthSprayFinishesThePerfume()
	{
		StartSpa();
		Vector2 pet = OnScreen(new Vector3(0, 1, 0));
		SpaPerfumeDragButton perfume = Find<SpaPerfumeDragButton>();
		Stroke(perfume, Enumerable.Repeat(pet, 5).ToArray());
		Assert.False(perfume.hasFinished);
		Stroke(perfume, pet);

		FeedTests.NoExceptions();
		Assert.True(perfume.hasFinished);
		Assert.Equal("16%", Bar);
	}

	[Fact]
	public void AFinishedSpaWinsFramesThePhotoAndShowsItsChecklist()
	{
		StartSpa();
		Vector2 pet = OnScreen(new Vector3(0, 1, 0));
		Stroke(Find<SpaPerfumeDragButton>(), Enumerable.Repeat(pet, 6).ToArray());
		PointerHost.Click(Object.FindObjectsOfType<CCButton>().First(b => b.ButtonID == GameButtonID.Scene_Check).gameObject, Vector2.zero);
		Host.Run(1f);
		Assert.Contains("spa_check_popup", FeedTests.Shown);
		GameCheckPopupView check = Find<GameCheckPopupView>();
		Assert.Equal("20%", check.ProcressText.text);
		Assert.Equal(new[] { false, false, false, false, true }, check.GetComponentsInChildren<GameCheckListItem>().Select(i => i.GetComponent<Image>().enabled));
		PointerHost.Click(FeedTests.PopupButton("spa_check_popup", GameButtonID.Popup_Close).gameObject, Vector2.zero);
		Host.Run(1f);

		// The stars of the other four tools, as they send them when finished.
		GameWorld.Instance<ProcessBarAddSignal>().Dispatch(84);
		CCCharacterControl pet3D = GameWorld.Instance<CCCharacterManager>().TargetCharacter;
		Host.Run(0.5f);
		Assert.True(pet3D.GetComponent<Animation>().IsPlaying(GameData.Instance.CA_SPA_Win.AnimName));
		Vector3 cameraAt = Camera.main.transform.position;
		Host.Run(5f);
		Assert.Equal(SceneStatus.Complete, GameMainController.SceneStaus);
		Assert.NotEqual(cameraAt, Camera.main.transform.position);

		GameWorld.Instance<SaveAndClosePhotoPopupSignal>().Dispatch();
		Host.Run(2f);
		FeedTests.NoExceptions();
		Assert.Equal("HomeSelect", Application.loadedLevelName);
	}

	[Fact]
	public void ATapOnTheSpaPetPlaysItsReaction()
	{
		StartSpa();
		Assert.True(FeedTests.TapPlays(GameWorld.Instance<CCCharacterManager>().TargetCharacter, new Vector3(0.6f, 1.1f, 0), GameData.Instance.CA_SPA_Touch));
		FeedTests.NoExceptions();
	}
}
