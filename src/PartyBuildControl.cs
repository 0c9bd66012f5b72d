/*
 * Keeps the current choice for each party decoration category and rebuilds the room when
 * PartyBuildSignal arrives. setPartyItem records the index, then replaces that category's object
 * with a prefab whose name comes from the category and the two-digit index, loaded under this
 * transform. For Music it switches the background track instead. GetIndex lets other views read
 * the current choices, and it needs Start to have filled the table first.
 */
using UnityEngine;
using System.Collections.Generic;
using TabTale;

public class PartyBuildControl : GameView
{
	[Inject]
	public PartyBuildSignal m_BuildSingal {  get; set; }
	#region private values

	[SerializeField]
	private GameObject m_floor;
	[SerializeField]
	private GameObject m_wall;
	[SerializeField]
	private GameObject m_sofa;
	[SerializeField]
	private GameObject m_balloon;
	[SerializeField]
	private GameObject m_audio;
	[SerializeField]
	private GameObject m_light;

	/// <summary>
	/// Current index per category; every category starts at 1 in Start.
	/// </summary>
	Dictionary<PartyCategory, int> m_CurData;

	#endregion
	#region Unity functions

	protected override void AddListeners ()
	{
		base.AddListeners ();
		// The build signal is the only route by which decorations change here.
		m_BuildSingal.AddListener (setPartyItem);
	}

	protected override void RemoveListeners ()
	{
		base.RemoveListeners ();
		m_BuildSingal.RemoveListener (setPartyItem);
	}

	protected override void Start ()
	{
		base.Start ();

		m_CurData = new Dictionary<PartyCategory, int> ();
		m_CurData.Add (PartyCategory.Audio, 1);
		m_CurData.Add (PartyCategory.Ballon, 1);
		m_CurData.Add (PartyCategory.Floor, 1);
		m_CurData.Add (PartyCategory.Lighting, 1);
		m_CurData.Add (PartyCategory.Music, 1);
		m_CurData.Add (PartyCategory.Sofa, 1);
		m_CurData.Add (PartyCategory.WallPaper, 1);
	}

	#endregion

	#region Interface

	public int GetIndex (PartyCategory type)
	{
		// Throws for a category that Start did not add.
		return m_CurData [type];
	}

	public void setPartyItem (PartyCategory category, int index)
	{
		// The index is stored before the switch, so GetIndex reflects the choice for Music as
		// well, even though Music loads no object.
		m_CurData [category] = index;

		switch (category) {
		case PartyCategory.Audio:
			SetAudio (index);
			break;
		case PartyCategory.WallPaper:
			SetWall (index);
			break;
		case PartyCategory.Floor:
			SetFloor (index);
			break;
		case PartyCategory.Sofa:
			SetSofa (index);
			break;
		case PartyCategory.Ballon:
			SetBalloon (index);
			break;
		case PartyCategory.Lighting:
			SetLight (index);
			break;
		case PartyCategory.Music:
			SetMusic (index);
			break;
		}
	}

	private void SetFloor (int index)
	{
		if (m_floor != null) {
			// The old object is destroyed first, so each category keeps at most one loaded object.
			Destroy (m_floor);
		}

		// The index is padded to two digits: index 3 gives "party_floor_03".
		string resName = "party_floor_" + index.ToString ("D2");
		m_floor = CCLoad.LoadGameObject (resName, transform, true);
	}

	private void SetWall (int index)
	{
		if (m_wall != null) {
			Destroy (m_wall);
		}

		string resName = "party_wallpaper_" + index.ToString ("D2");
		m_wall = CCLoad.LoadGameObject (resName, transform, true);
	}

	private void SetSofa (int index)
	{
		if (m_sofa != null) {
			Destroy (m_sofa);
		}

		string resName = "party_sofa_" + index.ToString ("D2");
		m_sofa = CCLoad.LoadGameObject (resName, transform, true);
	}

	private void SetBalloon (int index)
	{
		if (m_balloon != null) {
			Destroy (m_balloon);
		}

		string resName = "party_balloon_" + index.ToString ("D2");
		m_balloon = CCLoad.LoadGameObject (resName, transform, true);
	}

	private void SetAudio (int index)
	{
		if (m_audio != null) {
			Destroy (m_audio);
		}

		string resName = "party_audio_" + index.ToString ("D2");
		m_audio = CCLoad.LoadGameObject (resName, transform, true);
	}

	private void SetLight (int index)
	{
		if (m_light != null) {
			Destroy (m_light);
		}

		string resName = "party_light_" + index.ToString ("D2");
		m_light = CCLoad.LoadGameObject (resName, transform, true);
	}

	private void SetMusic (int index)
	{
		// Indexes 1 to 6 pick the matching track; the default plays track 1, so 0 or anything
		// above 6 falls back to the first track.
		switch (index) {
		case 1:
			CCSound.PlayBgMusic (GameAudioType.Party_BgMusic_01);
			break;
		default:
			CCSound.PlayBgMusic (GameAudioType.Party_BgMusic_01);
			break;
		
		case 2:
			CCSound.PlayBgMusic (GameAudioType.Party_BgMusic_02);
			break;
		case 3:
			CCSound.PlayBgMusic (GameAudioType.Party_BgMusic_03);
			break;
		case 4:
			CCSound.PlayBgMusic (GameAudioType.Party_BgMusic_04);
			break;
		case 5:
			CCSound.PlayBgMusic (GameAudioType.Party_BgMusic_05);
			break;
		case 6:
			CCSound.PlayBgMusic (GameAudioType.Party_BgMusic_06);
			break;
		}
	}
	#endregion
	#region Main Functioons

	#endregion
}
