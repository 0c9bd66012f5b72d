/*
 * Integration tests for the party room ("HomePlay"). EnterParty registers prefab builders and a
 * scene builder, then enters the room through DressTests.Enter. BuildParty wires the room builder,
 * the building bar, the play bar and the party manager with its camera rig while the UI root is
 * inactive. Tests click through PointerHost, advance time with Host.Run and read private state
 * with GameWorld.Get by field name. Party, Items, Guests and Top look up live objects on each
 * access. StartParty presses Start and waits long enough for the opening dance to end and the play
 * bar to return.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TabTale;
using TabTale.Zenmenia;
using Xunit;

public class PartyTests
{
	// The party room ("HomePlay") as the Unity scene holds it: the room that builds the pieces,
	// the building bar (category tabs over an item list), the play bar and the camera rig.
	static void BuildParty()
	{
		GameObject manager = GameWorld.Scene();
		// The room builder sits on a Room child of the object tagged Scene_3D, apart from the UI
		// root.
		GameObject room = GameWorld.Child(GameObject.FindWithTag("Scene_3D"), "Room");
		room.AddComponent<PartyBuildControl>();
		// The UI root is off while its parts are wired and is switched on at the end, so no
		// component below wakes with its fields still empty.
		manager.SetActive(false);

		GameObject bar = GameWorld.Child(manager, "BuildBar");
		GameObject list = GameWorld.Child(bar, "List");
		list.AddComponent<ScrollRect>();
		new GameObject("Grid", typeof(RectTransform)).transform.SetParent(list.transform, false);
		// The list's first child gets the GridLayoutGroup before CCScrollControl is added; Items
		// later finds the spawned items through the scroll control's GridGroup.
		list.transform.GetChild(0).gameObject.AddComponent<GridLayoutGroup>();
		CCScrollControl scroll = list.AddComponent<CCScrollControl>();
		scroll.Horizontal = false;
		// Only the Sofa, Floor and Music tabs are built. Each tab's finish flag is expected to
		// turn on once an item of that category has been chosen.
		foreach (PartyCategory category in new[] { PartyCategory.Sofa, PartyCategory.Floor, PartyCategory.Music })
		{
			GameObject tab = GameWorld.Child(bar, "tab_" + category);
			tab.AddComponent<Image>();
			PartyCategoryButton button = tab.AddComponent<PartyCategoryButton>();
			GameWorld.Set(button, "m_Category", category);
			GameWorld.Set(button, "m_FinishFlag", GameWorld.Child(tab, "finish"));
		}
		PartyUIControl ui = bar.AddComponent<PartyUIControl>();
		GameWorld.Set(ui, "m_ScrollControl", scroll);

		GameObject play = GameWorld.Child(manager, "PlayBar");
		// The play bar stays hidden when the root is switched on; StartTheParty expects it to
		// appear only after the dance.
		play.SetActive(false);
		PartyPlayControl playControl = play.AddComponent<PartyPlayControl>();
		// StartTheParty and later tests read m_Top's local y, which is 0 while the bar is in place
		// and 150 while it is moved away during guest moves and the bell.
		foreach (string side in new[] { "m_Top", "m_Down", "m_Right" })
			GameWorld.Set(playControl, side, GameWorld.Child(play, side).transform);
		GameWorld.Button(play, GameButtonID.Party_PhotoShot);
		// The loop walks every enum value from Character_1 to Character_4, which the tests treat
		// as the four guests.
		for (GameCharacterID id = GameCharacterID.Character_1; id <= GameCharacterID.Character_4; id++)
		{
			PartyCharacterButton guest = GameWorld.Child(play, "guest_" + id).AddComponent<PartyCharacterButton>();
			GameWorld.Set(guest, "m_CharacterID", id);
			GameWorld.Set(guest, "m_selectedSign", GameWorld.Child(guest.gameObject, "sign"));
		}
		// Each of the six play item buttons is named after its item id and finds its id through
		// m_ItemID.
		foreach (GameItemID id in new[] { GameItemID.Party_Caidai, GameItemID.Party_Bubble, GameItemID.Party_Fangk, GameItemID.Party_Star, GameItemID.Party_Hat, GameItemID.Party_Bell })
			GameWorld.Set(GameWorld.Child(play, id.ToString()).AddComponent<PartyPlayItemButton>(), "m_ItemID", id);
		GameWorld.Button(manager, GameButtonID.Party_Start);

		manager.AddComponent<PartyCharacterControl>();
		PartySceneManager party = manager.AddComponent<PartySceneManager>();
		// The same play control is set under both field names.
		GameWorld.Set(party, "m_Play", playControl);
		GameWorld.Set(party, "m_PartyPlayControl", playControl);
		GameWorld.Set(party, "m_Build", ui);
		GameWorld.Set(party, "m_CameraPos", GameWorld.Child(manager, "CameraPos").transform);
		GameWorld.Set(party, "m_CameraTarget", GameWorld.Child(manager, "CameraTarget").transform);
		GameWorld.Set(party, "m_CameraAnim", GameWorld.Child(manager, "CameraAnim").AddComponent<Animation>());
		manager.SetActive(true);
	}

	// An item of the list: its picture and selection mark.
	static GameObject Item()
	{
		GameObject go = new GameObject("party_item", typeof(RectTransform));
		PartyItemButton item = go.AddComponent<PartyItemButton>();
		GameWorld.Set(item, "m_image", GameWorld.Child(go, "image").AddComponent<Image>());
		GameObject selected = GameWorld.Child(go, "selected");
		selected.SetActive(false);
		GameWorld.Set(item, "m_selected", selected);
		return go;
	}

	// A hat the guests wear: its skinned mesh.
	static GameObject Hat()
	{
		GameObject go = new GameObject("hat");
		GameWorld.Child(go, "mesh").AddComponent<SkinnedMeshRenderer>();
		return go;
	}

	static void EnterParty()
	{
		GameWorld.Start();
		Host.RegisterPrefab("party_item", Item);
		Host.RegisterPrefab("ItemButtonState", GameWorld.ItemButtonState);
		Host.RegisterPrefab("Tallenor SkinnedMesh ParticleEffect", () => new GameObject("sparkle").AddComponent<TallenorSkinnedMeshParticleEffect>().gameObject);
		for (int i = 10; i <= 16; i++)
			Host.RegisterPrefab(string.Format("{0}/{0}_{1:D3}_color_001", CCEnum.Get(DressType.Headdress), i), Hat);
		Host.RegisterPrefab("party_photo_shot", PhotoShot);
		Host.RegisterScene("HomePlay", BuildParty);
		// Entry happens only after every builder is registered, so they are in place when the
		// scene and its prefabs load.
		DressTests.Enter(GameSceneID.HomePlay);
	}

	static PartySceneManager Party { get { return Object.FindObjectOfType<PartySceneManager>(); } }

	static PartyItemButton[] Items
	{
		get { return Object.FindObjectOfType<CCScrollControl>().GridGroup.GetComponentsInChildren<PartyItemButton>(); }
	}

	static void Click(Component c, float wait = 0.1f)
	{
		PointerHost.Click(c.gameObject, Vector2.zero);
		Host.Run(wait);
	}

	static void Tab(PartyCategory category)
	{
		// The wait of 1.5 seconds lets the list refill with the new category before Items is read.
		Click(Object.FindObjectsOfType<PartyCategoryButton>().First(b => b.Category == category), 1.5f);
	}

	[Fact]
	public void DecorateTheRoom()
	{
		EnterParty();
		Assert.DoesNotContain("Panel_SceneLock", ((ModalityManager)GameWorld.Instance<IModalityManager>()).ShownNames);
		// Each category lists six items, and Sofa is the one shown on entry.
		Assert.Equal(6, Items.Length);
		Assert.All(Items, i => Assert.Equal(PartyCategory.Sofa, GameWorld.Get<PartyCategory>(i, "m_category")));

		Tab(PartyCategory.Floor);
		Assert.Equal(6, Items.Length);
		Assert.All(Items, i => Assert.Equal(PartyCategory.Floor, GameWorld.Get<PartyCategory>(i, "m_category")));
		PartyBuildControl room = Object.FindObjectOfType<PartyBuildControl>();
		// Item positions count from zero, but names and GetIndex count from one: Items[2] gives
		// "party_floor_03" and index 3, and Items[4] gives "_05".
		Click(Items[2]);
		GameObject floor = GameWorld.Get<GameObject>(room, "m_floor");
		Assert.StartsWith("party_floor_03", floor.name);
		Assert.Equal(3, room.GetIndex(PartyCategory.Floor));
		Assert.True(GameWorld.Get<GameObject>(Object.FindObjectsOfType<PartyCategoryButton>().First(b => b.Category == PartyCategory.Floor), "m_FinishFlag").activeSelf);
		Assert.Contains(PartyCategory.Floor, GameWorld.Get<List<PartyCategory>>(Party, "mFinishList"));

		Click(Items[4]);
		// Unity's == treats a destroyed object as null, so this checks that the old floor is
		// destroyed when it is replaced.
		Assert.True(floor == null);
		Assert.StartsWith("party_floor_05", GameWorld.Get<GameObject>(room, "m_floor").name);

		Tab(PartyCategory.Music);
		Click(Items[2]);
		string music = GameAudioData.Instance.GetAudioName(GameAudioType.Party_BgMusic_03);
		// The third music item should leave only Party_BgMusic_03 playing on the music layer.
		Assert.Equal(new[] { music }, GameWorld.Instance<SoundManager>().GetPlaying(SoundLayer.Music));
		Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception:"));
	}

	[Fact]
	public void StartTheParty()
	{
		EnterParty();
		PartySceneManager party = Party;
		GameObject bar = GameWorld.Get<PartyUIControl>(party, "m_Build").gameObject;
		PartyPlayControl play = GameWorld.Get<PartyPlayControl>(party, "m_Play");
		Click(Object.FindObjectsOfType<CCButton>().First(b => b.ButtonID == GameButtonID.Party_Start), 0.5f);
		// Half a second after Start the party is in Dance, both bars are hidden and touch is
		// locked.
		Assert.Equal(PartyStatus.Dance, PartySceneManager.partyStatus);
		Assert.False(bar.activeSelf);
		Assert.False(play.gameObject.activeSelf);
		Assert.False(GameMainController.Instance.GetTouchEnable());

		// After four more seconds the play bar is back in place, touch is unlocked and all four
		// guests are active in the room.
		Host.Run(4f);
		Assert.True(play.gameObject.activeSelf);
		Assert.Equal(0f, GameWorld.Get<Transform>(play, "m_Top").localPosition.y);
		Assert.True(GameMainController.Instance.GetTouchEnable());
		PartyCharacterControl guests = party.GetComponent<PartyCharacterControl>();
		var inRoom = GameWorld.Get<Dictionary<GameCharacterID, CCCharacterControl>>(guests, "m_CurCharacter");
		Assert.Equal(new[] { GameCharacterID.Character_1, GameCharacterID.Character_2, GameCharacterID.Character_3, GameCharacterID.Character_4 }, inRoom.Keys.OrderBy(k => k));
		Assert.All(inRoom.Values, c => Assert.True(c.gameObject.activeSelf));
		Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception:"));
	}

	static Dictionary<GameCharacterID, CCCharacterControl> Guests(string field)
	{
		// m_CharacterDict is read for the guest objects and m_CurCharacter for the guests counted
		// as in the room.
		return GameWorld.Get<Dictionary<GameCharacterID, CCCharacterControl>>(Party.GetComponent<PartyCharacterControl>(), field);
	}

	static Transform Top { get { return GameWorld.Get<Transform>(GameWorld.Get<PartyPlayControl>(Party, "m_Play"), "m_Top"); } }

	static void StartParty()
	{
		EnterParty();
		// The 4.5-second wait covers the 0.5 plus 4 seconds that StartTheParty shows the opening
		// takes.
		Click(Object.FindObjectsOfType<CCButton>().First(b => b.ButtonID == GameButtonID.Party_Start), 4.5f);
	}

	[Fact]
	public void InviteOrSendAwayAGuest()
	{
		StartParty();
		CCCharacterControl guest = Guests("m_CharacterDict")[GameCharacterID.Character_2];
		PartyCharacterButton button = Object.FindObjectsOfType<PartyCharacterButton>().First(b => b.CharacterID == GameCharacterID.Character_2);
		// Clicking an in-room guest deselects it, locks touch and moves the top bar to 150. The
		// guest is gone after one more second, and the bar and touch are back after three more.
		Click(button, 0.6f);
		Assert.False(button.Selected);
		Assert.False(GameMainController.Instance.GetTouchEnable());
		Assert.Equal(150f, Top.localPosition.y);
		Host.Run(1f);
		Assert.False(guest.gameObject.activeSelf);
		Assert.False(Guests("m_CurCharacter").ContainsKey(GameCharacterID.Character_2));
		Host.Run(3f);
		Assert.Equal(0f, Top.localPosition.y);
		Assert.True(GameMainController.Instance.GetTouchEnable());

		Click(button, 0.1f);
		// Inviting shows the guest at once, but it counts as in the room only after it has
		// finished coming in.
		Assert.True(guest.gameObject.activeSelf);
		Host.Run(4.5f);
		Assert.True(Guests("m_CurCharacter").ContainsKey(GameCharacterID.Character_2));
		Assert.True(GameMainController.Instance.GetTouchEnable());

		// A way in longer than the locked screen: sent away while still coming in, the guest leaves after.
		guest.GetComponent<Animation>().AddClip(new AnimationClip { length = 6f }, GameData.Instance.CA_Party_In_02.AnimName);
		// The clicks keep toggling: send away, invite, then send away again 4.6 seconds into a
		// 6-second way in, after touch has already been unlocked. Six seconds later the guest is
		// expected deselected and hidden.
		Click(button, 5f);
		Click(button, 4.6f);
		Assert.True(GameMainController.Instance.GetTouchEnable());
		Click(button, 6f);
		Assert.False(button.Selected);
		Assert.False(guest.gameObject.activeSelf);
		Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception:"));
	}

	static void Use(GameItemID id, float wait = 0.1f)
	{
		Click(Object.FindObjectsOfType<PartyPlayItemButton>().First(b => b.ItemID == id), wait);
	}

	[Fact]
	public void PartyEffects()
	{
		StartParty();
		SoundManager sound = GameWorld.Instance<SoundManager>();
		// Each tuple holds an item, the sound it should play last on the main layer, and the name
		// prefix of the effect object it should spawn.
		var effects = new[] {
			(GameItemID.Party_Caidai, GameAudioType.Party_Caidai, "CongratulationParticleParent"),
			(GameItemID.Party_Bubble, GameAudioType.Party_Bubble, "Particle_bubble_01"),
			(GameItemID.Party_Fangk, GameAudioType.Party_Fangk, "particle_suipian_01"),
			(GameItemID.Party_Star, GameAudioType.Party_Star, "particle_xingxing_01") };
		foreach (var (item, audio, effect) in effects)
		{
			Use(item);
			Assert.Equal(GameAudioData.Instance.GetAudioName(audio), sound.GetPlaying(SoundLayer.Main).Last());
			Assert.Contains(Object.FindObjectsOfType<GameObject>(), g => g.name.StartsWith(effect));
		}

		var guests = Guests("m_CharacterDict");
		Use(GameItemID.Party_Hat);
		foreach (var guest in guests)
			Assert.Equal(12 + (int)guest.Key, guest.Value.Dress.GetDressItem(DressType.Headdress).m_index);
		Use(GameItemID.Party_Hat);
		// A second hat leaves Character_1 with no headdress and gives Character_3 index 10.
		Assert.Equal(DressType.None, guests[GameCharacterID.Character_1].Dress.GetDressItem(DressType.Headdress).m_DressType);
		Assert.Equal(10, guests[GameCharacterID.Character_3].Dress.GetDressItem(DressType.Headdress).m_index);

		// Two seconds after the bell, the top bar is moved to 150 and guests 1 and 3 are hidden
		// while guest 4 stays. After six more seconds every guest is back and the bar returns to
		// 0.
		Use(GameItemID.Party_Bell, 2f);
		Assert.Equal(150f, Top.localPosition.y);
		Assert.False(guests[GameCharacterID.Character_1].gameObject.activeSelf);
		Assert.False(guests[GameCharacterID.Character_3].gameObject.activeSelf);
		Assert.True(guests[GameCharacterID.Character_4].gameObject.activeSelf);
		Host.Run(6f);
		Assert.All(guests.Values, g => Assert.True(g.gameObject.activeSelf));
		Assert.Equal(0f, Top.localPosition.y);
		Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception:"));
	}

	// The party photo popup: the picture, keep and close buttons.
	static GameObject PhotoShot()
	{
		GameObject go = new GameObject("party_photo_shot", typeof(RectTransform));
		go.AddComponent<AppModalView>();
		GameWorld.Button(go, GameButtonID.Popup_Sure);
		GameWorld.Button(go, GameButtonID.Popup_Close);
		PartyPhotoShot shot = go.AddComponent<PartyPhotoShot>();
		GameWorld.Set(shot, "m_Photo", GameWorld.Child(go, "photo").AddComponent<Image>());
		return go;
	}

	// Takes a party photo and closes it with the button; the file the shot was written to.
	static string Shoot(GameButtonID close)
	{
		Click(Object.FindObjectsOfType<CCButton>().First(b => b.ButtonID == GameButtonID.Party_PhotoShot), 1f);
		PartyPhotoShot shot = Object.FindObjectOfType<PartyPhotoShot>();
		string path = GameWorld.Get<string>(shot, "m_SavePath");
		// The saved file must begin with the four-byte PNG signature.
		Assert.Equal(new byte[] { 0x89, 0x50, 0x4E, 0x47 }, System.IO.File.ReadAllBytes(path).Take(4));
		// The photo's height must equal the screen height.
		Assert.Equal(Screen.height, GameWorld.Get<Image>(shot, "m_Photo").sprite.texture.height);
		Click(shot.GetComponentsInChildren<CCButton>().First(b => b.ButtonID == close), 1f);
		// Unity's == reports the destroyed popup as null once either button closes it.
		Assert.True(shot == null);
		return path;
	}

	[Fact]
	public void PartyPhoto()
	{
		StartParty();
		var saved = new List<string>();
		// Every path sent on SaveImageSignal is collected, so the test can count saves.
		GameWorld.Instance<SaveImageSignal>().AddListener(saved.Add);
		string kept = Shoot(GameButtonID.Popup_Sure);
		// Keeping the photo sends its path once, and the popup was the last modal shown.
		Assert.Equal(new[] { kept }, saved);
		Assert.Equal("party_photo_shot", ((ModalityManager)GameWorld.Instance<IModalityManager>()).ShownNames.Last());

		string dropped = Shoot(GameButtonID.Popup_Close);
		// Closing deletes the written file and sends no second save.
		Assert.False(System.IO.File.Exists(dropped));
		Assert.Single(saved);
		Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception:"));
	}
}
