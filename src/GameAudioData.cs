/*
 * A singleton, created on first use, that holds two lookup tables filled once in its constructor:
 * sound names by GameAudioType and music names by GameSceneID. Both getters return the mapped name
 * or an empty string for an unmapped key. CCSound reads these tables, and its GameObject overload
 * treats an empty name as nothing to play.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameAudioData  {

    Dictionary<GameAudioType, string> mGameAudioData;
    Dictionary<GameSceneID, string> mBgAudioData;

    public GameAudioData() {
        InitAudioData();

        InitBgData();
       
    }

    private static GameAudioData _this = null;

    public static GameAudioData Instance
    {
        get
        {
            if (_this == null)
            {
                _this = new GameAudioData();
            }
            return _this;
        }
    }
    /// <summary>
    /// Several scenes share one track. CoverPage maps to a single space rather than an empty
    /// string, so GetBgName returns a non-empty name for it.
    /// </summary>
    void InitBgData() {
        mBgAudioData = new Dictionary<GameSceneID, string>();
		mBgAudioData.Add(GameSceneID.CoverPage, " ");
		mBgAudioData.Add(GameSceneID.Map, "boo_map_music");
		mBgAudioData.Add(GameSceneID.Clinic, "boo_treatment_music");
		mBgAudioData.Add(GameSceneID.HomePlay, "boo_main_music");
		mBgAudioData.Add(GameSceneID.Feed, "boo_main_music");
		mBgAudioData.Add(GameSceneID.Spa, "boo_main_music");
        mBgAudioData.Add(GameSceneID.Dress, "boo_main_music");
		mBgAudioData.Add(GameSceneID.Race, "boo_race_music");
		mBgAudioData.Add(GameSceneID.Bedroom, "boo_main_music");
		mBgAudioData.Add(GameSceneID.Contest, "boo_contest_music");
		mBgAudioData.Add(GameSceneID.CoverShoot, "boo_main_music");
		mBgAudioData.Add(GameSceneID.Photo, "boo_main_music");
    }



    /// <summary>
    /// Dictionary.Add throws on a duplicate key, so each type may appear only once; names may
    /// repeat, as Button_Normal and Home_Model_Click do.
    /// </summary>
    void InitAudioData() {
        mGameAudioData = new Dictionary<GameAudioType, string>();

		mGameAudioData.Add(GameAudioType.Button_Normal,			"1.01");
		mGameAudioData.Add(GameAudioType.Button_Category,		"1.02");
		mGameAudioData.Add(GameAudioType.Button_Item,			"1.03");
		mGameAudioData.Add(GameAudioType.Button_Photo,			"1.04");
		mGameAudioData.Add(GameAudioType.Gift_Open,				"1.05");
		mGameAudioData.Add(GameAudioType.Gift_Star_Drop ,		"1.06");
		mGameAudioData.Add(GameAudioType.Button_StarTouch,		"1.07");
		mGameAudioData.Add(GameAudioType.Button_Complete,		"1.08");
        mGameAudioData.Add(GameAudioType.GetFree,               "1.10");

		mGameAudioData.Add(GameAudioType.Home_Model_Click,		"1.01");
		mGameAudioData.Add(GameAudioType.Home_Model_Putdown,	"1.11");

		mGameAudioData.Add(GameAudioType.Home_Gift_Look,		"2.44");
		mGameAudioData.Add(GameAudioType.Home_Gift_Falldown,	"1.13");
		mGameAudioData.Add(GameAudioType.Home_Gift_Click_1,		"1.14");
		mGameAudioData.Add(GameAudioType.Home_Gift_Click_2,		"1.15");

		mGameAudioData.Add(GameAudioType.Party_Caidai,			"6.01");
		mGameAudioData.Add(GameAudioType.Party_Bubble,			"6.02");
		mGameAudioData.Add(GameAudioType.Party_Star,			"6.03");
		mGameAudioData.Add(GameAudioType.Party_Fangk,			"6.04");
		mGameAudioData.Add(GameAudioType.Button_Partybulid_Category,	"6.05");
		mGameAudioData.Add(GameAudioType.Button_Partybulid_Item,		"6.06");
		mGameAudioData.Add(GameAudioType.Button_Partyplay_Item,			"6.07");
		mGameAudioData.Add(GameAudioType.Party_BgMusic_01,	"party_music_1");
		mGameAudioData.Add(GameAudioType.Party_BgMusic_02,	"party_music_2");
		mGameAudioData.Add(GameAudioType.Party_BgMusic_03,	"party_music_3");
		mGameAudioData.Add(GameAudioType.Party_BgMusic_04,	"party_music_4");

		mGameAudioData.Add(GameAudioType.Party_BgMusic_05,	"tallenor_puppy_party_cover_map_music");
		mGameAudioData.Add(GameAudioType.Party_BgMusic_06,	"tallenor_puppy_party_activities_music");
        mGameAudioData.Add(GameAudioType.Homeplay_Skipping_CountDown, "8.16");



    }

    public string GetAudioName(GameAudioType pType) {
        // An unknown type gives an empty string rather than an exception.
        if (mGameAudioData.ContainsKey(pType)) {
            return mGameAudioData[pType];
        }
        return string.Empty;
    }

    public string GetBgName(GameSceneID ID) {
        if (mBgAudioData.ContainsKey(ID)) {
            return mBgAudioData[ID];
        }
        return string.Empty;
    }
}
