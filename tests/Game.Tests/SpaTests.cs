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
	/// <summary>
	/// Set by BuildSpa through CareScene and read by Tool. The field is static, so each build
	/// overwrites it.
	/// </summary>
	static GameObject s_Canvas;

	/// <summary>
	/// Puts a tool of type T on a child named after the id under "Slot_&lt;id&gt;" on the canvas.
	/// Its private m_ItemID is set by name, and its trigger point is its own transform.
	/// </summary>
	static T Tool<T>(GameItemID id) where T : GameItemBaseDragButton
	{
		GameObject go = GameWorld.Child(GameWorld.Child(s_Canvas, "Slot_" + id), id.ToString());
		go.AddComponent<RectTransform>();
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
		// OnScreen projects through this camera, so every screen point the strokes use depends on
		// this position.
		Camera.main.transform.position = new Vector3(0, 1, -10);
		GameSpaSceneManager spa = manager.AddComponent<GameSpaSceneManager>();
		Tool<SpaBrushDragButton>(GameItemID.spa_brush);
		SpaPerfumeDragButton perfume = Tool<SpaPerfumeDragButton>(GameItemID.spa_perfume);
		ParticleSystem spray = GameWorld.Child(perfume.gameObject, "Spray").AddComponent<ParticleSystem>();
		// The spray is a single 0.3-second burst, stopped at the start.
		spray.loop = false;
		spray.duration = 0.3f;
		spray.Stop();
		perfume.m_Perticle = spray;
		// What the spray and the shower are played on: the pet's body.
		GameObject body = GameWorld.Child(manager, "PetBody");
		body.transform.position = new Vector3(0, 1, 0);
		// The pet's body at (0, 1, 0) carries the perfume id. It is the point the perfume, shower
		// and towel strokes aim at.
		body.AddComponent<BoxCollider>();
		body.AddComponent<GameItemIDColliderObject>().m_GameItemID = GameItemID.spa_perfume;
		foreach (GameItemID id in new[] { GameItemID.spa_nozzle, GameItemID.spa_towel })
		{
			GameObject part = GameWorld.Child(body, id.ToString());
			part.AddComponent<BoxCollider>();
			part.AddComponent<MeshRenderer>();
			part.AddComponent<GameItemIDColliderObject>().m_GameItemID = id;
		}
		// The soap: seven spots on the pet that raise bubbles under "Canvas_bubble".
		GameObject bubbles = GameWorld.Child(manager, "Canvas_bubble");
		GameObject spots = GameWorld.Child(manager, "SoapSpots");
		// SpotAt lays the seven spots 0.5 apart along x from −1.5 to 1.5, at y 2.5 and z −1, each
		// with a 0.2 collider.
		for (int i = 0; i < 7; i++)
		{
			GameObject spot = GameWorld.Child(spots, "Spot" + i);
			spot.transform.position = SpotAt(i);
			spot.AddComponent<BoxCollider>().size = Vector3.one * 0.2f;
		}
		SpaSoapDragButton soap = Tool<SpaSoapDragButton>(GameItemID.spa_soap);
		soap.m_PopupParent = bubbles.transform;
		soap.m_BoxColliderParent = spots.transform;
		GameWorld.Set(soap, "m_Popup", new[] { Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), Vector2.zero) });
		// The shower, and what shows the wet fur.
		SpaNozzleDragButton nozzle = Tool<SpaNozzleDragButton>(GameItemID.spa_nozzle);
		nozzle.m_Particle = GameWorld.Child(nozzle.gameObject, "Water").AddComponent<ParticleSystem>();
		nozzle.m_Anim_Particle = GameWorld.Child(nozzle.gameObject, "Shake").AddComponent<ParticleSystem>();
		GameWorld.Set(nozzle, "m_Tail_Particle", GameWorld.Child(nozzle.gameObject, "Tail").AddComponent<ParticleSystem>());
		GameWorld.Set(nozzle, "m_ColiderPoint", nozzle.transform);
		GameWorld.Child(manager, "body_shui").AddComponent<SkinnedMeshRenderer>();
		GameWorld.Child(manager, "WaterTraces").AddComponent<SpaWaterTracescontrol>();
		Tool<SpaTowelDragButton>(GameItemID.spa_towel);
		GameWorld.Button(GameWorld.Child(s_Canvas, "Panel_TopRight"), GameButtonID.Scene_Check);
		// SceneEnd runs before activation, so the spa manager starts with every tool and end
		// object in place.
		FeedTests.SceneEnd(spa);
		manager.SetActive(true);
	}

	// A leaf: its root on the bone, and the collider a brush stroke finds.
	static GameObject Leaf(string name)
	{
		GameObject leaf = new GameObject(name);
		// Both the leaf root and its "Leaf" child carry the brush id.
		leaf.AddComponent<GameItemIDColliderObject>().m_GameItemID = GameItemID.spa_brush;
		GameObject hit = GameWorld.Child(leaf, "Leaf");
		hit.AddComponent<BoxCollider>();
		hit.AddComponent<GameItemIDColliderObject>().m_GameItemID = GameItemID.spa_brush;
		return leaf;
	}

	static Vector3 SpotAt(int i)
	{
		// SpotAt(0) is (−1.5, 2.5, −1) and SpotAt(1) is (−1, 2.5, −1).
		return new Vector3(-1.5f + 0.5f * i, 2.5f, -1);
	}

	static SpaWaterTracescontrol Fur { get { return Find<SpaWaterTracescontrol>(); } }

	static void Soap()
	{
		// Crosses spots 0 and 1. SoapingEnoughSpotsClearsTheDirt expects exactly two bubbles from
		// it.
		Stroke(Find<SpaSoapDragButton>(), OnScreen(SpotAt(0)), OnScreen(SpotAt(1)));
	}

	// Water over the pet, then over both bubbles.
	static void Shower()
	{
		Vector2 pet = OnScreen(new Vector3(0, 1, 0));
		// Three passes over the pet, then over both bubble spots, then back to the pet.
		Stroke(Find<SpaNozzleDragButton>(), pet, pet, pet, OnScreen(SpotAt(0)), OnScreen(SpotAt(1)), pet);
	}

	static void StartSpa()
	{
		GameWorld.Start();
		// Paying first keeps the sold Spa scene from staying locked.
		BillingService.PaidForTests = true;
		FeedTests.RegisterTouchablePlayer();
		FeedTests.RegisterEndPrefabs();
		Host.RegisterPrefab("cleanser_001", () =>
		{
			GameObject go = new GameObject("cleanser_001");
			GameWorld.Child(go, "Mesh").AddComponent<SkinnedMeshRenderer>();
			return go;
		});
		// Registers six leaves, SPA_Leaf_02 to SPA_Leaf_07. name is declared inside the loop body,
		// so each factory gets its own leaf name.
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
		// Every stroke starts from (900, 100). Each drag's delta is measured from the previous
		// point. Each point is held 0.6 seconds, and 2 seconds pass after release.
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
		// WorldToScreenPoint returns a Vector3. The conversion to Vector2 drops its depth.
		return Camera.main.WorldToScreenPoint(world);
	}

	[Fact]
	public void BrushingSixLeavesOffFinishesTheBrush()
	{
		StartSpa();
		Vector2 leaves = OnScreen(GameObject.FindWithTag("Head_Bone").transform.position);
		// Six passes over the head bone take off the six leaves. The brush's 16 is the bar's whole
		// value.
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
		// Five sprays leave the perfume unfinished. One more finishes it and brings the bar to
		// 16%.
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
		// The checklist follows the popup's order of brush, soap, nozzle, towel, perfume, so only
		// the last item is marked.
		Assert.Equal(new[] { false, false, false, false, true }, check.GetComponentsInChildren<GameCheckListItem>().Select(i => i.GetComponent<Image>().enabled));
		PointerHost.Click(FeedTests.PopupButton("spa_check_popup", GameButtonID.Popup_Close).gameObject, Vector2.zero);
		Host.Run(1f);

		// The stars of the other four tools, as they send them when finished.
		GameWorld.Instance<ProcessBarAddSignal>().Dispatch(84);
		// With the perfume's 16 already counted, the 84 dispatched above brings the bar to 100.
		// The target character then plays the spa win animation, the camera moves, and the scene
		// completes.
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
		// A tap at (0.6, 1.1, 0) on the target character must play its spa touch reaction.
		Assert.True(FeedTests.TapPlays(GameWorld.Instance<CCCharacterManager>().TargetCharacter, new Vector3(0.6f, 1.1f, 0), GameData.Instance.CA_SPA_Touch));
		FeedTests.NoExceptions();
	}

	[Fact]
	public void SoapingEnoughSpotsClearsTheDirt()
	{
		StartSpa();
		// The dirt opacity starts at 1 and one soap stroke over two spots clears it to 0. Soap
		// adds 25 to the bar.
		Assert.Equal(1f, Fur.proMat.GetFloat("zangji_Opacity"));
		Soap();

		FeedTests.NoExceptions();
		Assert.Equal(2, Find<SpaSoapDragButton>().m_PopupParent.childCount);
		Assert.Equal(0f, Fur.proMat.GetFloat("zangji_Opacity"));
		Assert.True(Find<SpaSoapDragButton>().hasFinished);
		Assert.Equal("25%", Bar);
	}

	[Fact]
	public void TheShowerWashesTheBubblesAwayAndWetsTheFur()
	{
		StartSpa();
		Soap();
		Shower();

		FeedTests.NoExceptions();
		// The shower removes every bubble and sets the wet amount above 0.1, matching the fur
		// material's simao_Opacity. It brings the bar to 50%, that is 25 from the soap and 25 from
		// the shower.
		Assert.Equal(0, Find<SpaSoapDragButton>().m_PopupParent.childCount);
		Assert.True(Find<SpaNozzleDragButton>().hasFinished);
		Assert.True(Fur.setFloat > 0.1f);
		Assert.Equal(Fur.setFloat, Fur.proMat.GetFloat("simao_Opacity"));
		Assert.Equal("50%", Bar);
	}

	[Fact]
	public void TheTowelDriesTheWetFur()
	{
		StartSpa();
		Vector2 pet = OnScreen(new Vector3(0, 1, 0));
		// Toweling dry fur does not finish the towel. After soap and shower, twelve passes dry the
		// fur to 0 and add 18, bringing the bar to 68%.
		Stroke(Find<SpaTowelDragButton>(), pet);
		Assert.False(Find<SpaTowelDragButton>().hasFinished);
		Soap();
		Shower();
		float wet = Fur.setFloat;
		Stroke(Find<SpaTowelDragButton>(), Enumerable.Repeat(pet, 12).ToArray());

		FeedTests.NoExceptions();
		Assert.True(wet > 0.1f);
		Assert.Equal(0f, Fur.setFloat);
		Assert.True(Find<SpaTowelDragButton>().hasFinished);
		Assert.Equal("68%", Bar);
	}
}
