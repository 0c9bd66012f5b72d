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
		GameObject manager = FeedTests.CareScene(out canvas, out bar);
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
			GameItemBaseDragButton tool = id == GameItemID.Clinic_Clip ? clip = go.AddComponent<ClinicItemClip>() : go.AddComponent<GameItemBaseDragButton>();
			GameWorld.Set(tool, "m_ItemID", id);
			tool.m_TriggerPoint = go.transform;
		}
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
		FeedTests.SceneEnd(clinic);
		manager.SetActive(true);
	}

	static void StartClinic(params GameItemID[] finished)
	{
		GameWorld.Start();
		BillingService.PaidForTests = true;
		s_Finished = finished;
		FeedTests.RegisterTouchablePlayer();
		FeedTests.RegisterEndPrefabs();
		for (int i = 1; i <= 5; i++)
		{
			string name = "clinic_thron00" + i;
			GameItemChildID child = (GameItemChildID)System.Enum.Parse(typeof(GameItemChildID), "thron_00" + i);
			Host.RegisterPrefab(name, () =>
			{
				GameObject thorn = new GameObject(name);
				thorn.AddComponent<BoxCollider>().size = Vector3.one * 0.2f;
				GameItemIDColliderObject target = thorn.AddComponent<GameItemIDColliderObject>();
				target.m_GameItemID = GameItemID.Clinic_Clip;
				target.m_ChildID = child;
				return thorn;
			});
		}
		Host.RegisterScene("Clinic", BuildClinic);
		FeedTests.Enter(GameSceneID.Clinic);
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

		FeedTests.NoExceptions();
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
		FeedTests.NoExceptions();
	}

	[Fact]
	public void ATapOnTheClinicPetPlaysItsReaction()
	{
		StartClinic();
		Assert.True(FeedTests.TapPlays(GameWorld.Instance<CCCharacterManager>().TargetCharacter, new Vector3(0.6f, 1.1f, 0), GameData.Instance.CA_Clinic_Touch));
		FeedTests.NoExceptions();
	}
}
