// The wardrobe ("Dress"): each test builds the scene as Unity would hold it (the scene manager with
// its buttons, the item list, the category tabs, the colour bar) and registers the prefabs it loads.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TabTale;
using TabTale.Zenmenia;
using Xunit;

public class DressTests
{
	/// <summary>
	/// BuildScene sets these fields again on every entry into Dress.
	/// </summary>
	static GameObject Manager;
	static DressUIControl UI;
	static DressColorButton[] Swatches;

	// A start (the first unless the saved data is kept) and the way into the wardrobe; the player is
	// Character_1 unless another pet is given.
	internal static void Open(bool keepData = false, GameCharacterID? pet = null)
	{
		// With keepData true, the saved record survives the restart, which lets tests check that
		// dress choices are restored.
		GameWorld.Start(keepData);
		if (pet.HasValue)
			GameWorld.Instance<CCCharacterManager>().SetCharacter(pet.Value);
		RegisterPrefabs();
		Host.RegisterScene("Dress", BuildScene);
		Enter(GameSceneID.Dress);
	}

	// A scene entered as the player comes to it: from the Map (an empty scene here).
	internal static void Enter(GameSceneID id)
	{
		// Two seconds are allowed for each scene change.
		GameMainController.EnterScene(GameSceneID.Map);
		Host.Run(2f);
		GameMainController.EnterScene(id);
		Host.Run(2f);
	}

	internal static void RegisterPrefabs()
	{
		Host.RegisterPrefab("dress_item", () =>
		{
			GameObject item = new GameObject("dress_item", typeof(RectTransform));
			DressItemButton button = item.AddComponent<DressItemButton>();
			GameWorld.Set(button, "m_Icon", GameWorld.Child(item, "icon").AddComponent<Image>());
			GameWorld.Set(button, "m_bg", GameWorld.Child(item, "bg"));
			GameWorld.Set(button, "m_Selected", GameWorld.Child(item, "selected"));
			return item;
		});
		// This registers the lock overlay. The category test expects one under items 2 and 3 and
		// none under item 4.
		Host.RegisterPrefab("ItemButtonState", GameWorld.ItemButtonState);
		Host.RegisterPrefab("Tallenor SkinnedMesh ParticleEffect", () =>
		{
			GameObject effect = new GameObject("effect");
			effect.AddComponent<TallenorSkinnedMeshParticleEffect>().enabled = false;
			return effect;
		});
		// The clothes: a skinned mesh whose bones carry the names of the player's bones.
		foreach (DressType type in new[] { DressType.Top, DressType.Bottom, DressType.Dress, DressType.Headdress, DressType.Shoes, DressType.Glass })
			for (int index = 1; index <= 13; index++)
				for (int color = 1; color <= 3; color++)
				{
					// For Top, index 4 and colour 1 this gives a path ending top_004_color_001.
					// The clone is named after the part after the slash, hence
					// top_004_color_001(Clone). The loops register 6 types times 13 indexes times
					// 3 colours, which is 234 prefabs; Tattoo is not among them.
					string path = string.Format("{0}/{0}_{1:D3}_color_{2:D3}", CCEnum.Get(type), index, color);
					// Each pass of the loop declares its own path, so each lambda captures its own
					// value.
					Host.RegisterPrefab(path, () =>
					{
						GameObject cloth = new GameObject(path.Substring(path.IndexOf('/') + 1));
						SkinnedMeshRenderer skin = GameWorld.Child(cloth, "mesh").AddComponent<SkinnedMeshRenderer>();
						// The single bone is named Bone_Main. The put-on test expects the worn
						// mesh's only bone to be swapped for the pet's MainBone transform.
						skin.bones = new[] { GameWorld.Child(cloth, "Bone_Main").transform };
						return cloth;
					});
				}
	}

	static void BuildScene()
	{
		Manager = GameWorld.Scene();
		Manager.SetActive(false);
		Manager.AddComponent<GameSignal>();
		DressSceneManager scene = Manager.AddComponent<DressSceneManager>();
		scene.photoGameObject = GameWorld.Button(Manager, GameButtonID.Photo_ScreenShot).gameObject;
		GameObject contest = GameWorld.Button(Manager, GameButtonID.Dress_GoContest).gameObject;
		// The contest button starts hidden. The contest test checks it is hidden before any item
		// is worn.
		contest.SetActive(false);
		GameWorld.Set(scene, "ContestButton", contest);

		GameObject ui = GameWorld.Child(Manager, "DressUI");
		GameObject list = GameWorld.Child(ui, "List");
		CCScrollControl scroll = list.AddComponent<CCScrollControl>();
		scroll.ScrollRect = list.AddComponent<ScrollRect>();
		GameObject grid = new GameObject("Grid", typeof(RectTransform));
		grid.transform.SetParent(list.transform, false);
		scroll.GridGroup = grid.AddComponent<GridLayoutGroup>();
		UI = ui.AddComponent<DressUIControl>();
		GameWorld.Set(UI, "m_ItemScroll", scroll);
		// Five tabs are made, one per category; the Tattoo tab has no prefab registered in
		// RegisterPrefabs.
		foreach (DressType type in new[] { DressType.Top, DressType.Bottom, DressType.Dress, DressType.Headdress, DressType.Tattoo })
		{
			GameObject tab = GameWorld.Child(ui, "tab_" + type);
			tab.AddComponent<Image>();
			GameWorld.Set(tab.AddComponent<DressCategoryButton>(), "m_DressType", type);
		}

		GameObject bar = GameWorld.Child(Manager, "ColorBar");
		DressColorControl colors = bar.AddComponent<DressColorControl>();
		GameWorld.Set(colors, "m_Collider", GameWorld.Child(bar, "collider"));
		Swatches = new DressColorButton[3];
		// Each swatch gets colorIndex 1 to 3, matching the colour number in the prefab paths.
		for (int i = 0; i < 3; i++)
		{
			GameObject swatch = GameWorld.Child(bar, "color_" + (i + 1));
			swatch.AddComponent<Image>();
			Swatches[i] = swatch.AddComponent<DressColorButton>();
			GameWorld.Set(Swatches[i], "colorIndex", i + 1);
			GameWorld.Set(Swatches[i], "m_Selected", GameWorld.Child(swatch, "selected"));
		}
		Manager.SetActive(true);
	}

	static CCCharacterDress Pet { get { return GameWorld.Instance<CCCharacterManager>().MainCharacter.Dress; } }

	static DressItemButton[] Items { get { return UI.GetComponentsInChildren<DressItemButton>(); } }

	/// <summary>
	/// Item looks up the list entry by its Index, not by its position. First throws if no entry has
	/// that index.
	/// </summary>
	static DressItemButton Item(int index) { return Items.First(i => i.Index == index); }

	static void Click(Component target)
	{
		PointerHost.Click(target.gameObject, Vector2.zero);
		Host.Run(0.1f);
	}

	static void Tab(DressType type)
	{
		// Clicking a tab rebuilds the list. Tab then waits one more second beyond Click's 0.1
		// seconds.
		Click(UI.GetComponentsInChildren<DressCategoryButton>().First(t => t.Category == type));
		Host.Run(1f);
	}

	static void NoExceptions()
	{
		Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception:"));
	}

	static float PetTurn { get { return GameWorld.Instance<CCCharacterManager>().MainCharacter.transform.eulerAngles.y; } }

	/// <summary>
	/// The saved text is matched in pieces of the form type,colour,index: top 4 in colour 1 is
	/// Top,1,4, and in colour 2 it is Top,2,4.
	/// </summary>
	static string Saved { get { return GameMainController.Record.GetString("dress_save"); } }

	[Fact]
	public void PickCategoryRebuildsTheListWithLocksAndTurnsThePetForBottom()
	{
		Open();
		// Top 4 is worn first, so on the Bottom tab nothing is worn and item 0, bottom_none, is
		// selected. Back on Top there are 14 entries with item 4 selected.
		Click(Item(4));
		Tab(DressType.Bottom);
		Assert.Equal(13, Items.Length);
		Assert.Equal("bottom_none", Item(0).name);
		Assert.True(Item(0).InSelected);
		Assert.True(Item(2).GetComponentInChildren<ButtonStateControl>().IsLocked);
		Assert.True(Item(3).GetComponentInChildren<ButtonStateControl>().IsStoreLock);
		Assert.Null(Item(4).GetComponentInChildren<ButtonStateControl>());
		// The Bottom tab turns the pet to a yaw of 60 and moves the colour bar to x 134. The Top
		// tab gives 0 and 58.
		Assert.Equal(60f, PetTurn, 1);
		Assert.Equal(134f, Swatches[0].transform.parent.localPosition.x, 1);

		Tab(DressType.Top);
		Assert.Equal(14, Items.Length);
		Assert.True(Item(4).InSelected);
		Assert.False(Item(1).InSelected);
		Assert.Equal(0f, PetTurn, 1);
		Assert.Equal(58f, Swatches[0].transform.parent.localPosition.x, 1);
		NoExceptions();
	}

	[Fact]
	public void PutOnAndTakeOffAddsStarsOnceSavesAndRestores()
	{
		Open();
		List<int> stars = new List<int>();
		GameWorld.Instance<ProcessBarAddSignal>().AddListener(stars.Add);
		CCCharacterControl pet = GameWorld.Instance<CCCharacterManager>().MainCharacter;
		Transform bone = pet.Bone.MainBone.transform;

		Click(Item(4));
		SkinnedMeshRenderer top = pet.GetComponentsInChildren<SkinnedMeshRenderer>().Single();
		Assert.Equal("top_004_color_001(Clone)", top.transform.parent.name);
		Assert.Same(bone, top.bones.Single());
		Assert.Equal(4, Pet.GetDressItem(DressType.Top).m_index);
		Assert.Contains("Top,1,4", Saved);

		Tab(DressType.Dress);
		// A dress replaces the top (index 0) and adds pet_noear. A second click takes it off and
		// removes both entries from the save.
		Click(Item(1));
		Assert.Equal(0, Pet.GetDressItem(DressType.Top).m_index);
		Assert.Equal("dress_001_color_001(Clone)", pet.GetComponentsInChildren<SkinnedMeshRenderer>().Single().transform.parent.name);
		Assert.NotNull(pet.transform.Find("pet_noear(Clone)"));
		Click(Item(1));
		Assert.Empty(pet.GetComponentsInChildren<SkinnedMeshRenderer>());
		Assert.Null(pet.transform.Find("pet_noear(Clone)"));
		Assert.DoesNotContain("Top,", Saved);
		Assert.DoesNotContain("Dress,", Saved);

		Tab(DressType.Top);
		Click(Item(4));
		// Stars came twice at 17: once for top 4 and once for dress 1. Wearing top 4 again added
		// none.
		Assert.Equal(new[] { 17, 17 }, stars);

		Open(keepData: true);
		Assert.Equal(4, Pet.GetDressItem(DressType.Top).m_index);
		NoExceptions();
	}

	// Character_3 starts with headdress 10, which hides the ears.
	[Fact]
	public void AnEarHidingHeaddressKeepsThePetsOwnBodyAndTakingAllOffIsKept()
	{
		Open(pet: GameCharacterID.Character_3);
		Transform pet = GameWorld.Instance<CCCharacterManager>().MainCharacter.transform;
		Assert.NotNull(pet.Find("pet_noear(Clone)"));
		// Item 4 is clicked twice on the Top tab, putting it on and taking it off. pet_noear stays
		// because headdress 10 is still worn.
		Click(Item(4));
		Click(Item(4));
		Assert.NotNull(pet.Find("pet_noear(Clone)"));
		Tab(DressType.Headdress);
		// Clicking item 10 takes off the worn headdress. This brings back pet_003, and the restart
		// then finds headdress 0 saved.
		Click(Item(10));
		Assert.NotNull(pet.Find("pet_003(Clone)"));
		Assert.Null(pet.Find("pet_noear(Clone)"));

		Open(keepData: true, pet: GameCharacterID.Character_3);
		Assert.Equal(0, Pet.GetDressItem(DressType.Headdress).m_index);
		NoExceptions();
	}

	[Fact]
	public void ATattooGoesOnTheBodyAndComesOff()
	{
		GameWorld.Start();
		// The pet_001 body has one Standard material. The tattoo adds a second shared material,
		// and taking it off leaves one again.
		Host.RegisterPrefab("pet_001", () =>
		{
			GameObject body = new GameObject("pet_001");
			SkinnedMeshRenderer skin = GameWorld.Child(body, "skin").AddComponent<SkinnedMeshRenderer>();
			skin.material = new Material(Shader.Find("Standard"));
			GameWorld.Set(body.AddComponent<CCCharacterBody>(), "m_bodyMeshRenderer", skin);
			return body;
		});
		RegisterPrefabs();
		Host.RegisterScene("Dress", BuildScene);
		Enter(GameSceneID.Dress);
		Tab(DressType.Tattoo);
		Click(Item(1));
		SkinnedMeshRenderer body = GameWorld.Instance<CCCharacterManager>().MainCharacter.transform.Find("pet_001(Clone)/skin").GetComponent<SkinnedMeshRenderer>();
		Assert.Equal(2, body.sharedMaterials.Length);
		Assert.Contains("Tattoo,1,1", Saved);
		Click(Item(1));
		Assert.Single(body.sharedMaterials);
		NoExceptions();
	}

	[Fact]
	public void RecolourGoesThroughTheLockThenLoadsAndSaves()
	{
		Open();
		// With a video ready, colour 2 first asks for a rewarded ad keyed by type, index and
		// colour. The colour stays 1 until the result is dispatched and the swatch is clicked
		// again.
		RewardedAds.VideoReadyForTests = true;
		GameElementData asked = null;
		GameWorld.Instance<RequestRewardedAdsSignal>().AddListener(d => asked = d);
		CCCharacterControl pet = GameWorld.Instance<CCCharacterManager>().MainCharacter;
		Click(Item(4));
		Assert.True(GameWorld.Get<bool>(Swatches[0], "InSelected"));

		Click(Swatches[1]);
		Assert.Equal("Top_index_4_color_2", asked.key);
		Assert.Equal(1, Pet.GetDressItem(DressType.Top).m_ColorIndex);
		RewardedAds.VideoReadyForTests = false;
		GameWorld.Instance<RewardedAdResultSignal>().Dispatch(true, asked);
		Click(Swatches[1]);
		Assert.Equal("top_004_color_002(Clone)", pet.GetComponentInChildren<SkinnedMeshRenderer>().transform.parent.name);
		Assert.Contains("Top,2,4", Saved);
		Assert.True(GameWorld.Get<bool>(Swatches[1], "InSelected"));
		Assert.False(GameWorld.Get<bool>(Swatches[0], "InSelected"));

		// Colour 3 opens Panel_MiniStore instead, and the colour stays 2.
		Click(Swatches[2]);
		Assert.Contains("Panel_MiniStore", ((ModalityManager)GameWorld.Instance<IModalityManager>()).ShownNames);
		Assert.Equal(2, Pet.GetDressItem(DressType.Top).m_ColorIndex);
		NoExceptions();
	}

	[Fact]
	public void DragTurnsThePetAndPinchZoomsBetweenNearAndFar()
	{
		Open();
		// A drag is started, updated and ended, and the pet's yaw ends at 340 degrees.
		FingerGesturesHost.Drag(ContinuousGesturePhase.Started, new Vector2(500, 300), new Vector2(10, 0));
		FingerGesturesHost.Drag(ContinuousGesturePhase.Updated, new Vector2(540, 300), new Vector2(40, 0));
		FingerGesturesHost.Drag(ContinuousGesturePhase.Ended, new Vector2(540, 300), Vector2.zero);
		Assert.Equal(340f, PetTurn, 1);

		Transform cam = Camera.main.transform;
		FingerGesturesHost.Pinch(ContinuousGesturePhase.Started, 0);
		// Sixty frames of pinch at 50 bring the camera to its near position. Sixty frames at -50
		// then bring it to the far position asserted after the pinch ends.
		for (int i = 0; i < 60; i++)
		{
			FingerGesturesHost.Pinch(ContinuousGesturePhase.Updated, 50);
			Host.Step();
		}
		Assert.Equal(new Vector3(-0.167f, 0.44f, 1.5f), cam.localPosition);
		for (int i = 0; i < 60; i++)
		{
			FingerGesturesHost.Pinch(ContinuousGesturePhase.Updated, -50);
			Host.Step();
		}
		FingerGesturesHost.Pinch(ContinuousGesturePhase.Ended, 0);
		Assert.Equal(new Vector3(-0.153f, 0.535f, 1.820178f), cam.localPosition);
		NoExceptions();
	}

	[Fact]
	public void GoContestLeadsToTheCoverShootAndScreenShotEndsThePhotoHint()
	{
		Open();
		Assert.True(GameMainController.Record.GetGuideEnale("Guide_Dress_Photo"));
		// Taking a screenshot opens Panel_takephoto and turns off the Guide_Dress_Photo hint.
		Click(Manager.transform.Find("Photo_ScreenShot").GetComponent<CCButton>());
		Assert.Contains("Panel_takephoto", ((ModalityManager)GameWorld.Instance<IModalityManager>()).ShownNames);
		Assert.False(GameMainController.Record.GetGuideEnale("Guide_Dress_Photo"));

		GameObject contest = Manager.transform.Find("Dress_GoContest").gameObject;
		Assert.False(contest.activeSelf);
		// Wearing an item comes before the contest button is clicked, which then leads to
		// CoverShoot.
		Click(Item(4));
		Click(contest.GetComponent<CCButton>());
		Host.Run(2f);
		Assert.Equal("CoverShoot", Application.loadedLevelName);
		NoExceptions();
	}

	[Fact]
	public void ATapOnTheDressedPetPlaysItsReaction()
	{
		GameWorld.Start();
		// FeedTests supplies a player that can be touched. The tap point must play the CA_Hit_Head
		// reaction.
		FeedTests.RegisterTouchablePlayer();
		RegisterPrefabs();
		Host.RegisterScene("Dress", BuildScene);
		Enter(GameSceneID.Dress);
		Assert.True(FeedTests.TapPlays(GameWorld.Instance<CCCharacterManager>().MainCharacter, new Vector3(0, 1.8f, 0), GameData.Instance.CA_Hit_Head));
		NoExceptions();
	}
}
