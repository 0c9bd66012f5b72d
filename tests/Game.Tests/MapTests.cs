/*
 * Integration tests for the map scene ("HomeSelect"). Each test starts the game world and
 * registers a builder that adds only the map objects it checks. It then enters the map and
 * advances simulated time with Host.Run before asserting on the loaded scene name, view state and
 * the host log. Scene buttons and the party view are built under an inactive object and switched
 * on only after their fields are set, so their components wake with the wiring already in place.
 * Every test ends by asserting that no log line starts with "Exception:".
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TabTale;
using TabTale.Zenmenia;
using Xunit;

public class MapTests
{
	// Enters the Map ("HomeSelect") from the start; build adds the map's objects the test needs.
	static void EnterMap(Action<GameObject> build)
	{
		GameWorld.Start();
		// The builder runs when "HomeSelect" loads, so the objects it makes exist only after
		// EnterScene; the two seconds of Host.Run let that load finish before the test touches
		// them.
		Host.RegisterScene("HomeSelect", () => build(GameWorld.Scene()));
		GameMainController.EnterScene(GameSceneID.Map);
		Host.Run(2f);
	}

	// A scene entrance on the map.
	static GameLoadSceneButton SceneButton(GameObject parent, GameSceneID id, bool back)
	{
		GameObject holder = GameWorld.Child(parent, "holder_" + id);
		// The holder stays inactive while the button's scene id and back flag are set, and is
		// switched on only at the end, so the button never wakes half configured.
		holder.SetActive(false);
		GameLoadSceneButton button = GameWorld.Child(holder, "Map_" + id).AddComponent<GameLoadSceneButton>();
		button.m_SceneID = id;
		button.EnableBackService = back;
		holder.SetActive(true);
		return button;
	}

	static MapPartyView Party(GameObject parent)
	{
		GameObject go = GameWorld.Child(parent, "MapPartyView");
		go.SetActive(false);
		MapPartyView view = go.AddComponent<MapPartyView>();
		// GameWorld.Set fills fields by name, so these strings must match the view's field names
		// exactly as they are spelled.
		GameWorld.Set(view, "m_Backgroud", GameWorld.Child(go, "bg").AddComponent<Image>());
		GameWorld.Set(view, "m_TimeBackgroud", GameWorld.Child(go, "time_bg").AddComponent<Image>());
		GameWorld.Set(view, "m_TextTime", GameWorld.Child(go, "time").AddComponent<Text>());
		GameWorld.Set(view, "m_Collider", GameWorld.Child(go, "collider"));
		// This adds the Map_Party button under the view; the first test clicks it through
		// GetComponentInChildren.
		GameWorld.Button(go, GameButtonID.Map_Party);
		go.SetActive(true);
		return view;
	}

	static void Click(Component c)
	{
		PointerHost.Click(c.gameObject, Vector2.zero);
		Host.Run(2f);
	}

	[Fact]
	public void SceneButtonsEnterTheirScenes()
	{
		GameLoadSceneButton race = null;
		MapPartyView party = null;
		EnterMap(manager =>
		{
			race = SceneButton(manager, GameSceneID.Race, false);
			SceneButton(manager, GameSceneID.CoverPage, true);
			party = Party(manager);
		});
		Click(race);
		Assert.Equal("Race", Application.loadedLevelName);

		GameMainController.EnterScene(GameSceneID.Map);
		Host.Run(2f);
		Assert.Equal("HomeSelect", Application.loadedLevelName);
		// Only the CoverPage entrance was built with EnableBackService set, so pressing back on
		// the map is expected to lead to CoverPage, both in GameData's current id and in the
		// loaded scene name.
		GameWorld.Instance<BackButtonService>().PressBack();
		Host.Run(2f);
		Assert.Equal(GameSceneID.CoverPage, GameData.Instance.CurSceneID);
		Assert.Equal(GameData.Instance.GetSceneName(GameSceneID.CoverPage), Application.loadedLevelName);

		GameMainController.EnterScene(GameSceneID.Map);
		Host.Run(2f);
		Click(party.GetComponentInChildren<CCButton>());
		Assert.Equal("HomePlay", Application.loadedLevelName);
		Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception:"));
	}

	[Fact]
	public void SavedPicturesShowOnTheirHouses()
	{
		MapPhotoView feed = null, spa = null;
		GameWorld.Start();
		Texture2D picture = new Texture2D(4, 3);
		// A 4 by 3 PNG named "Feed" in the persistent data folder stands for a saved picture of
		// the Feed house; no file is written for Spa.
		File.WriteAllBytes(Application.persistentDataPath + "/Feed", picture.EncodeToPNG());
		Host.RegisterScene("HomeSelect", () =>
		{
			GameObject manager = GameWorld.Scene();
			feed = Photo(manager, GameSceneID.Feed);
			spa = Photo(manager, GameSceneID.Spa);
		});
		GameMainController.EnterScene(GameSceneID.Map);
		Host.Run(2f);

		// Feed shows the saved picture at its 4 by 3 size and hides its placeholder, while Spa,
		// having no file, keeps the placeholder and hides the photo.
		Assert.True(feed.photo.gameObject.activeSelf);
		Assert.False(feed.initPhoto.gameObject.activeSelf);
		Assert.Equal(4, feed.photo.sprite.texture.width);
		Assert.Equal(3, feed.photo.sprite.texture.height);
		Assert.False(spa.photo.gameObject.activeSelf);
		Assert.True(spa.initPhoto.gameObject.activeSelf);
		Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception:") || l.StartsWith("Error:"));
	}

	static MapPhotoView Photo(GameObject parent, GameSceneID id)
	{
		GameObject go = GameWorld.Child(parent, "photo_" + id);
		MapPhotoView view = go.AddComponent<MapPhotoView>();
		view.sceneId = id;
		view.photo = GameWorld.Child(go, "photo").AddComponent<Image>();
		view.initPhoto = GameWorld.Child(go, "init").AddComponent<Image>();
		return view;
	}

	[Fact]
	public void GiftCarBringsTheGiftHome()
	{
		Transform car = null, gift = null, home = null;
		EnterMap(manager =>
		{
			GameObject canvas = GameMainController.Canvas_UI;
			// The road is 1000 units wide; the car starts at local x 350 and is expected to finish
			// the trip at local x -350.
			GameObject road = new GameObject("MapGiftCarView", typeof(RectTransform));
			road.SetActive(false);
			road.transform.SetParent(canvas.transform, false);
			((RectTransform)road.transform).sizeDelta = new Vector2(1000, 100);
			car = GameWorld.Child(road, "car").transform;
			gift = GameWorld.Child(car.gameObject, "gift").transform;
			gift.gameObject.AddComponent<Image>();
			gift.gameObject.SetActive(false);
			List<Transform> homes = new List<Transform>();
			for (int i = 0; i < 4; i++)
			{
				Transform house = GameWorld.Child(canvas, "home_" + i).transform;
				// Houses stand at x 0, 100, 200 and 300, each with a stop point at y 0 and a top
				// point at y 300 on its pet.
				house.position = new Vector3(100 * i, 200, 0);
				MapCharacterView pet = GameWorld.Child(house.gameObject, "pet").AddComponent<MapCharacterView>();
				pet.m_StopPos = GameWorld.Child(pet.gameObject, "stop").transform;
				pet.m_StopPos.position = new Vector3(100 * i, 0, 0);
				pet.m_TopPos = GameWorld.Child(pet.gameObject, "top").transform;
				pet.m_TopPos.position = new Vector3(100 * i, 300, 0);
				homes.Add(house);
			}
			home = homes[0];
			MapGiftCarView view = road.AddComponent<MapGiftCarView>();
			GameWorld.Set(view, "m_Car", car);
			GameWorld.Set(view, "m_Gift", gift);
			GameWorld.Set(view, "homes", homes);
			// Speed is 350; the timings below are checked against this value.
			GameWorld.Set(view, "m_MoveSpeed", 350f);
			road.SetActive(true);
		});
		GameCharacterID ended = GameCharacterID.None;
		GameWorld.Instance<GiftCarEndSignal>().AddListener(id => ended = id);
		Assert.Equal(350f, car.localPosition.x);

		// Dispatching Spa picks the bathroom gift sprite and locks touch until the trip ends.
		GameWorld.Instance<GiftCarStartSignal>().Dispatch(GameSceneID.Spa);
		Assert.Equal("home_gift_bathroom", gift.GetComponent<Image>().sprite.name);
		Assert.False(GameMainController.Instance.GetTouchEnable());
		Host.Run(1.1f);
		// After 1.1 seconds the car has reached x 0, the stop point of home_0, and the gift is
		// shown.
		Assert.Equal(0f, car.position.x, 1);
		Assert.True(gift.gameObject.activeSelf);
		Host.Run(2f);
		Assert.False(gift.gameObject.activeSelf);
		// The gift ends up offset from the car by the same amount the house is offset from its
		// stop point: (0, 200, 0) - (0, 0, 0) = (0, 200, 0).
		Assert.Equal(home.position - home.GetComponentInChildren<MapCharacterView>().m_StopPos.position, gift.position - car.position);
		Assert.Equal(GameCharacterID.None, ended);
		Host.Run(0.7f);
		Assert.Equal(-350f, car.localPosition.x, 1);
		// The end signal fires only after the car leaves, carrying Character_1 for this house, and
		// touch is unlocked again.
		Assert.Equal(GameCharacterID.Character_1, ended);
		Assert.True(GameMainController.Instance.GetTouchEnable());

		// A second delivery shows the gift again at full size.
		GameWorld.Instance<GiftCarStartSignal>().Dispatch(GameSceneID.Spa);
		// After 1.5 seconds the gift's scale is expected back above one half, not left shrunk from
		// the first delivery.
		Host.Run(1.5f);
		Assert.True(gift.gameObject.activeSelf);
		Assert.True(gift.localScale.x > 0.5f);
		Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception:"));
	}
}
