// The clinic (a sold scene): its tools worked over the pet as a player would, and its tool pages.
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TabTale;
using TabTale.Zenmenia;
using Xunit;

public class ClinicTests
{
	// The eight tools of the grid, four a page.
	static readonly GameItemID[] Tools = { GameItemID.Clinic_Clip, GameItemID.Clinic_Spary, GameItemID.Clinic_Xray, GameItemID.Clinic_Temp,
		GameItemID.Clinic_Heart, GameItemID.Clinic_Inject, GameItemID.Clinic_Pill, GameItemID.Clinic_Zoom };
	static GameItemID[] s_Finished = new GameItemID[0];

	static void BuildClinic()
	{
		GameObject canvas; GameProcessBarManager bar;
		GameObject manager = Care.CareScene(out canvas, out bar);
		Camera.main.transform.position = new Vector3(0, 1, -10);
		GameClinicSceneManager clinic = manager.AddComponent<GameClinicSceneManager>();
		clinic.UIGrid = GameWorld.Child(canvas, "UIGrid");
		clinic.UIGrid.transform.localPosition = new Vector3(0, 280, 0);
		foreach (GameItemID id in s_Finished)
			GameData.Instance.SetCurSceneItemFinish(id);
		ClinicItemClip clip = null;
		foreach (GameItemID id in Tools)
		{
			GameObject go = GameWorld.Child(GameWorld.Child(clinic.UIGrid, "Slot_" + id), id.ToString());
			go.AddComponent<RectTransform>();
			go.AddComponent<Image>();
			GameItemBaseDragButton tool = id == GameItemID.Clinic_Clip ? clip = go.AddComponent<ClinicItemClip>() : MakeTool(go, id);
			GameWorld.Set(tool, "m_ItemID", id);
			tool.m_TriggerPoint = go.transform;
		}
		// Where the measures and doses are played: the pet's body.
		GameObject body = GameWorld.Child(manager, "PetBody");
		body.transform.position = new Vector3(0, 1, 0);
		foreach (GameItemID id in new[] { GameItemID.Clinic_Temp, GameItemID.Clinic_Heart, GameItemID.Clinic_Inject, GameItemID.Clinic_Pill })
		{
			GameObject part = GameWorld.Child(body, id.ToString());
			part.AddComponent<BoxCollider>();
			part.AddComponent<GameItemIDColliderObject>().m_GameItemID = id;
		}
		GameWorld.Child(manager, "inject");
		// The dish the thorns are dropped in, with a place for each thorn.
		GameObject dish = GameWorld.Child(canvas, "Plate");
		dish.AddComponent<BoxCollider>().size = new Vector3(100, 100, 1);
		ClinicPlateManager plate = dish.AddComponent<ClinicPlateManager>();
		plate.thornFirst = GameWorld.Child(dish, "Thorn1");
		plate.thornSecond = GameWorld.Child(dish, "Thorn2");
		plate.thornThird = GameWorld.Child(dish, "Thorn3");
		plate.thornFourth = GameWorld.Child(dish, "Thorn4");
		plate.thornFifth = GameWorld.Child(dish, "Thorn5");
		clip.plateMgr = plate;
		GameWorld.Button(canvas, GameButtonID.Grid_Next);
		GameWorld.Button(canvas, GameButtonID.Grid_Prev);
		Care.SceneEnd(clinic);
		manager.SetActive(true);
	}

	static Image Img(GameObject parent, string name)
	{
		return GameWorld.Child(parent, name).AddComponent<Image>();
	}

	// A tool of the grid with the parts it shows while it works.
	static GameItemBaseDragButton MakeTool(GameObject go, GameItemID id)
	{
		switch (id)
		{
		case GameItemID.Clinic_Spary:
			ClinicItemScary spray = go.AddComponent<ClinicItemScary>();
			spray.particleObj = GameWorld.Child(go, "Mist");
			GameWorld.Set(spray, "m_ParticleSystem", spray.particleObj.AddComponent<ParticleSystem>());
			return spray;
		case GameItemID.Clinic_Temp:
			ClinicItemThermometer temp = go.AddComponent<ClinicItemThermometer>();
			temp.icon = go.GetComponent<Image>();
			temp.thermometerBar = Img(go, "Bar");
			temp.thermometer = temp.thermometerBar.transform;
			temp.thermometerHead = GameWorld.Child(go, "Head");
			return temp;
		case GameItemID.Clinic_Heart:
			ClinicItemHeartRate heart = go.AddComponent<ClinicItemHeartRate>();
			heart.tool = GameWorld.Child(go, "Stethoscope");
			heart.rateMgr = GameWorld.Child(go, "Rate").AddComponent<ClinicHeartRateTestingManager>();
			heart.rateMgr.fg = Img(go, "Fill");
			heart.rateMgr.heartList = new System.Collections.Generic.List<Image> { Img(go, "Heart") };
			heart.rateMgr.trans = heart.rateMgr.transform;
			return heart;
		case GameItemID.Clinic_Inject:
			ClinicItemInject inject = go.AddComponent<ClinicItemInject>();
			inject.tool = go.GetComponent<Image>();
			inject.xian = GameWorld.Child(go, "Line");
			foreach (string part in new[] { "piston", "pushLid", "potion" })
				GameWorld.Set(inject, part, Img(go, part));
			return inject;
		case GameItemID.Clinic_Pill:
			ClinicItemPill pill = go.AddComponent<ClinicItemPill>();
			GameWorld.Set(pill, "m_Pill", GameWorld.Child(go, "Pill"));
			return pill;
		}
		return go.AddComponent<GameItemBaseDragButton>();
	}

	// A target on the pet: the prefab's root on the bone, the target on a child.
	static void RegisterTarget(string name, GameItemID id, GameItemChildID child, Vector3 at)
	{
		Host.RegisterPrefab(name, () =>
		{
			GameObject root = new GameObject(name);
			GameObject go = GameWorld.Child(root, "Target");
			go.transform.localPosition = at;
			go.AddComponent<BoxCollider>().size = Vector3.one * 0.2f;
			go.AddComponent<MeshRenderer>();
			GameItemIDColliderObject target = go.AddComponent<GameItemIDColliderObject>();
			target.m_GameItemID = id;
			target.m_ChildID = child;
			return root;
		});
	}

	static Vector3 ScarySpot(int i)
	{
		return new Vector3(-0.4f + 0.4f * i, 0.5f, 0);
	}

	static void StartClinic(params GameItemID[] finished)
	{
		GameWorld.Start();
		BillingService.PaidForTests = true;
		s_Finished = finished;
		Care.RegisterTouchablePlayer();
		Care.RegisterEndPrefabs();
		for (int i = 1; i <= 5; i++)
			RegisterTarget("clinic_thron00" + i, GameItemID.Clinic_Clip, GameItemChildID.thron_001 + (i - 1), Vector3.zero);
		for (int i = 0; i < 3; i++)
			RegisterTarget("clinic_scary00" + (i + 1), GameItemID.Clinic_Spary, GameItemChildID.Scary_001 + i, ScarySpot(i));
		Host.RegisterScene("Clinic", BuildClinic);
		Care.Enter(GameSceneID.Clinic);
	}

	static T Find<T>() where T : Object
	{
		return Object.FindObjectOfType<T>();
	}

	static string Bar { get { return Find<GameProcessBarManager>().label_Value.text; } }

	static void Drag(Component tool, params Vector2[] points)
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

	static float GridY { get { return Find<GameClinicSceneManager>().UIGrid.transform.localPosition.y; } }

	[Fact]
	public void FiveThornsPulledIntoTheDishFinishTheClip()
	{
		// The other tools of the first page are done, so the last thorn turns the page.
		StartClinic(GameItemID.Clinic_Spary, GameItemID.Clinic_Xray, GameItemID.Clinic_Temp);
		ClinicItemClip clip = Find<ClinicItemClip>();
		ClinicPlateManager plate = Find<ClinicPlateManager>();
		Vector2 thorn = Camera.main.WorldToScreenPoint(GameObject.FindWithTag("Scary_Bone").transform.position);
		Vector2 dish = GameMainController.UICamera.WorldToScreenPoint(plate.transform.parent.TransformPoint(new Vector3(180, -150, 0)));
		for (int i = 0; i < 5; i++)
			Drag(clip, thorn, dish);

		Care.NoExceptions();
		Assert.True(plate.thornFifth.activeSelf);
		Assert.True(clip.hasFinished);
		Assert.Equal("14%", Bar);
		Assert.Equal(1058f, GridY);
	}

	[Fact]
	public void TheGridButtonsPageTheTools()
	{
		StartClinic();
		PointerHost.Click(Object.FindObjectsOfType<CCButton>().First(b => b.ButtonID == GameButtonID.Grid_Next).gameObject, Vector2.zero);
		Host.Run(0.5f);
		Assert.Equal(1058f, GridY);
		PointerHost.Click(Object.FindObjectsOfType<CCButton>().First(b => b.ButtonID == GameButtonID.Grid_Prev).gameObject, Vector2.zero);
		Host.Run(0.5f);
		Assert.Equal(280f, GridY);
		Care.NoExceptions();
	}

	[Fact]
	public void ATapOnTheClinicPetPlaysItsReaction()
	{
		StartClinic();
		Assert.True(Care.TapPlays(GameWorld.Instance<CCCharacterManager>().TargetCharacter, new Vector3(0.6f, 1.1f, 0), GameData.Instance.CA_Clinic_Touch));
		Care.NoExceptions();
	}

	[Fact]
	public void SprayingTheThreeScarySpotsAwayFinishesTheSpray()
	{
		StartClinic();
		ClinicItemScary spray = Find<ClinicItemScary>();
		Vector2[] spots = Enumerable.Range(0, 3).Select(i => (Vector2)Camera.main.WorldToScreenPoint(ScarySpot(i)))
			.SelectMany(p => Enumerable.Repeat(p, 3)).ToArray();
		Drag(spray, spots.Take(3).ToArray());
		Assert.False(spray.hasFinished);
		Drag(spray, spots);

		Care.NoExceptions();
		Assert.True(spray.hasFinished);
		Assert.Equal("14%", Bar);
		Assert.DoesNotContain(Object.FindObjectsOfType<GameItemIDColliderObject>(), t => t.m_GameItemID == GameItemID.Clinic_Spary);
		Assert.NotNull(GameObject.FindWithTag("Scary_Bone"));
	}

	[Fact]
	public void MeasuresAndDosesPlayedOnThePetFinishTheirTools()
	{
		StartClinic();
		Vector2 pet = Camera.main.WorldToScreenPoint(new Vector3(0, 1, 0));
		GameItemBaseDragButton[] tools = { Find<ClinicItemThermometer>(), Find<ClinicItemHeartRate>(), Find<ClinicItemInject>(), Find<ClinicItemPill>() };
		foreach (GameItemBaseDragButton tool in tools)
		{
			Drag(tool, pet);
			Host.Run(5f);
		}

		Care.NoExceptions();
		Assert.All(tools, t => Assert.True(t.hasFinished));
		Assert.Equal("32%", Bar);
	}
}
