/*
 * Keeps a player's home-decoration state in one lazily created HomeData singleton: which items
 * each character's bar holds, the gifts waiting to be handed out, the gifts each character has
 * received, and which characters are unlocked. Each of these parts is saved as a JSON string
 * through GameRecordStateModel under its own key and read back when the singleton is built.
 * HomeBarData holds one character's per-tag, per-color item counts and turns them into and back
 * from JSON arrays. HomeItemInfo is a small tag-and-color value that turns into and back from a
 * "tag,color" string. The same singleton also holds fixed lookup tables for prefab and icon names,
 * and static helpers for sprites and colors.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;
using TabTale;
using TabTale.Zenmenia;

/// <summary>
/// A tag and color pair for one home item; its string form is "tag,color", as ToString writes it
/// and the string constructor reads it.
/// </summary>
public struct HomeItemInfo
{
    public HomeItemTag tag;
    public HomeColor color;
    /// <summary>
    /// Chaining to this() zeroes both fields first, so the early return leaves the enum defaults in
    /// place.
    /// </summary>
    public HomeItemInfo(string str) : this()
    {
        string[] ss = str.Split(',');
        // A string with no comma (for example "Wall_01") gives one part, so the struct keeps its
        // default tag and color instead of indexing past the array.
        if (ss.Length < 2)
        {
            return;
        }
        // Only the first two comma-separated parts are read; any more are ignored.
        tag = ss[0].GetEnmu<HomeItemTag>();
        color = ss[1].GetEnmu<HomeColor>();
    }
    public HomeItemInfo(HomeItemTag _tag, HomeColor _color = HomeColor.Color_1)
    {
        tag = _tag;
        color = _color;
    }
    /// <summary>
    /// Writes the exact form the string constructor splits, so new HomeItemInfo(x.ToString()) gives
    /// back x when GetEnmu reads the names back.
    /// </summary>
    public override string ToString()
    {
        return tag.ToString() + "," + color.ToString();
    }
    /// <summary>
    /// Two values are equal only when both tag and color match; Wall_01 in Color_1 and Wall_01 in
    /// another color are not equal.
    /// </summary>
    public static bool operator ==(HomeItemInfo left, HomeItemInfo right)
    {
        if (left.color == right.color&&left.tag == right.tag)
        {
            return true;
        }
        return false;
    }
    public static bool operator !=(HomeItemInfo left, HomeItemInfo right)
    {
        return !(left == right);
    }
}
/// <summary>
/// Counts of owned home items for one character, grouped by tag and then by color through
/// HomeItemCount, plus the tag most recently added.
/// </summary>
public class HomeBarData
{
    /// <summary>
    /// One HomeItemCount per tag; a tag has an entry only after it has been seeded, added or
    /// loaded, and GetEnableGift treats a missing entry as an item not yet received.
    /// </summary>
    private Dictionary<HomeItemTag, HomeItemCount> m_data;
    /// <summary>
    /// Set only by AddItem and not written by ToJSData, so after a load it keeps the enum's default
    /// value until the next AddItem.
    /// </summary>
    private HomeItemTag lastTag;
    /// <summary>
    /// Seeds Wall_01 and Floor_01 with one Color_1 each, so a new bar starts with two items and
    /// GetCount returns 2.
    /// </summary>
    public HomeBarData()
    {
        m_data = new Dictionary<HomeItemTag, HomeItemCount>();

        HomeItemCount info1 = new HomeItemCount();
        info1.Add(HomeColor.Color_1, 1);
        m_data.Add(HomeItemTag.Wall_01, info1);
        HomeItemCount info2 = new HomeItemCount();
        info2.Add(HomeColor.Color_1, 1);
        m_data.Add(HomeItemTag.Floor_01, info2);
    }
    /// <summary>
    /// Creates the tag's entry on first use, then passes the color and amount to HomeItemCount.Add;
    /// HomeData calls this with num 1.
    /// </summary>
    public void AddItem(HomeItemTag tag, HomeColor color, int num)
    {
        if(!m_data.ContainsKey(tag))
        {
            m_data.Add(tag,new HomeItemCount());
        }
        HomeItemCount info = m_data[tag];
        info.Add(color,num);
        lastTag = tag;
    }
    /// <summary>
    /// Returns null rather than throwing for a tag with no entry; both GetItemCount overloads turn
    /// that into 0.
    /// </summary>
    public HomeItemCount GetItemData(HomeItemTag tag)
    {
        if (m_data.ContainsKey(tag))
        {
            return m_data[tag];
        }
        return null;
    }

    /// <summary>
    /// Reads one color's count for a tag, giving 0 when the tag has no entry at all.
    /// </summary>
    public int GetItemCount(HomeItemTag tag, HomeColor color = HomeColor.Color_1)
    {
        HomeItemCount hid = GetItemData(tag);
        if (hid != null)
        {
            return hid.Get(color);
        }
        return 0;
    }
    public int GetItemCount(HomeItemInfo info)
    {
        HomeItemCount hid = GetItemData(info.tag);
        if (hid != null)
        {
            return hid.Get(info.color);
        }
        return 0;
    }

    /// <summary>
    /// Builds a JSON array with one {"tag", "data"} object per entry, where "data" is
    /// HomeItemCount's own string form, which Init later passes to HomeItemCount's string
    /// constructor.
    /// </summary>
    public JsonData ToJSData()
    {
        JsonData js = new JsonData();
        foreach (var item in m_data)
        {
            JsonData js1 = new JsonData();
            js1["tag"] = item.Key.ToString();
            js1["data"] = item.Value.ToString();
            js.Add(js1);
        }
        // A JsonData that never had Add called is not an array; it is replaced with an empty
        // string so an empty bar is still written as a value, and Init skips it on load.
        if (js.IsArray == false)
        {
            js = string.Empty;
        }
        return js;
    }
    /// <summary>
    /// Replaces the whole bar with the saved entries; input that is not an array (for example the
    /// empty string from ToJSData) leaves the current data, including the seeded walls and floors,
    /// untouched.
    /// </summary>
    public void Init(JsonData jsData)
    {
        if (jsData.IsArray == false)
        {
            return;
        }
        // The seeded Wall_01 and Floor_01 entries are dropped here; they return only if the saved
        // array contains them.
        m_data.Clear();
        for (int i = 0, imax = jsData.Count; i < imax; i++)
        {
            JsonData js = jsData[i];
            HomeItemTag tag = js["tag"].ToString().GetEnmu<HomeItemTag>();
            string data = js["data"].ToString();
            HomeItemCount hic = new HomeItemCount(data);
            // Dictionary.Add throws if the saved array repeats a tag.
            m_data.Add(tag, hic);
        }
    }
    /// <summary>
    /// Adds up only the Color_1 count of every tag; counts in other colors are not included.
    /// Example: the two seeded entries plus one Color_1 sofa give 3.
    /// </summary>
    public int GetCount()
    {
        int count = 0;
        foreach (var item in m_data)
        {
            count += item.Value.Get(HomeColor.Color_1);
        }
        return count;
    }
    public HomeItemTag GetLastItem()
    {
        return lastTag;
    }
}

/// <summary>
/// Singleton that owns the icon table, the gift slots, pending and received gifts, per-character
/// bars and the unlocked-character list, and saves each of the last four parts as soon as it
/// changes.
/// </summary>
public class HomeData
{
    private static HomeData mInstance = null;
    /// <summary>
    /// Created on first access; the constructor loads all saved data right then.
    /// </summary>
    public static HomeData Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new HomeData();
            }
            return mInstance;
        }
    }
    /// <summary>
    /// The private constructor fills this through CCTool.GetInstance, because the singleton is
    /// built with new and not by injection.
    /// </summary>
    [Inject]
    public GameRecordStateModel record { get; set; }

    /// <summary>
    /// Maps each item tag to its prefab and icon names; its keys are also the full set of gift
    /// candidates in GetEnableGift.
    /// </summary>
    private Dictionary<HomeItemTag, HomeIconData> mHomeData; //HomeData-->Button
    /// <summary>
    /// One gift slot per character, built for the four characters named in InitHomeDict.
    /// </summary>
    private Dictionary<GameCharacterID, HomeGiftSlot> mGiftDict; //GameScene-->Gift
    /// <summary>
    /// Gifts each character has already received, keyed by every GameCharacterID value, including
    /// any that are not real characters.
    /// </summary>
    private Dictionary<GameCharacterID, List<GameSceneID>> m_CharacterGiftData;
    /// <summary>
    /// Gifts waiting to be sent; SendGift moves them all to one character.
    /// </summary>
    private List<GameSceneID> m_NewGiftData;
    /// <summary>
    /// One bar per GameCharacterID value; the gift and unlock logic below reads only Character_1's
    /// bar.
    /// </summary>
    private Dictionary<GameCharacterID, HomeBarData> m_BarData;

    /// <summary>
    /// Unlocked characters; Character_1 is always first, added before the saved list is read.
    /// </summary>
    public List<GameCharacterID> m_SaveCharater;
    
    /// <summary>
    /// The order matters: record must be set before any Load call, and each Init method creates its
    /// collections before the matching Load fills them.
    /// </summary>
    private HomeData()
    {
        record = CCTool.GetInstance<GameRecordStateModel>();
        InitHomeDict();
        InitButtonDict();
        
        InitGiftData();
        InitButtonData();
        LoadCharacterData();
    }

    /// <summary>
    /// Copies the icon table's keys into a new list, so callers can change the list without
    /// touching the table.
    /// </summary>
    public List<HomeItemTag> GetSortList ()
    {
        Dictionary<HomeItemTag, HomeIconData> dict = mHomeData;
        var keys = dict.Keys;
        List<HomeItemTag> sortList = new List<HomeItemTag>();
        foreach (var item in keys)
        {
            sortList.Add(item);
        }
        return sortList;
    }

    /// <summary>
    /// Matches by enum name, so any tag whose name contains "Wall_" or "Floor_" counts as
    /// background, Floor_02 included.
    /// </summary>
    public static bool IsBgItem(HomeItemTag tag)
    {
        if (tag.ToString().Contains("Wall_") || tag.ToString().Contains("Floor_"))
        {
            return true;
        }
        return false;
    }
    public static string GetHomeScreenShotFileName()
    {
        return "HomeScreenShot_1.png";
    }

    /// <summary>
    /// Floor_02 is listed here as a carpet as well, so it is both a background and a carpet item.
    /// </summary>
    public static bool IsCarpetItem(HomeItemTag tag)
    {
        if (tag == HomeItemTag.Carpet_01 
            || tag == HomeItemTag.Carpet_02 
            || tag == HomeItemTag.Floor_02)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Gives every GameCharacterID value its own new bar before loading, so LoadButtonData can
    /// index m_BarData without checking keys.
    /// </summary>
    private void InitButtonData()
    {
        m_BarData = new Dictionary<GameCharacterID, HomeBarData>();
        Array arr = Enum.GetValues(typeof(GameCharacterID));
        foreach (var item in arr)
        {
            HomeBarData hb = new HomeBarData();
            m_BarData.Add((GameCharacterID)item, hb);
        }
        LoadButtonData();
    }

    /// <summary>
    /// Only the four listed characters get a gift slot; the methods that look up mGiftDict by
    /// GameData.CurCharaterID throw KeyNotFoundException for any other value.
    /// </summary>
    private void InitHomeDict()
    {
        mGiftDict = new Dictionary<GameCharacterID, HomeGiftSlot>();
        mGiftDict.Add(GameCharacterID.Character_1, new HomeGiftSlot(GameCharacterID.Character_1));
        mGiftDict.Add(GameCharacterID.Character_2, new HomeGiftSlot(GameCharacterID.Character_2));
        mGiftDict.Add(GameCharacterID.Character_3, new HomeGiftSlot(GameCharacterID.Character_3));
        mGiftDict.Add(GameCharacterID.Character_4, new HomeGiftSlot(GameCharacterID.Character_4));
    }

    /// <summary>
    /// Creates an empty received-gift list for every GameCharacterID value so LoadGiftData and
    /// SaveGiftData can index any of them.
    /// </summary>
    private void InitGiftData()
    {
        m_NewGiftData = new List<GameSceneID>();
        m_CharacterGiftData = new Dictionary<GameCharacterID, List<GameSceneID>>();
        Array arr = Enum.GetValues(typeof(GameCharacterID));
        foreach (var item in arr)
        {
            m_CharacterGiftData.Add((GameCharacterID)item, new List<GameSceneID>());
        }
        LoadGiftData();
    }

    void InitAdd (Dictionary<HomeItemTag,HomeIconData> dict, HomeItemTag tag,string prefabs,string icon)
    {
        dict.Add(tag, new HomeIconData(prefabs,icon));
    }
    /// <summary>
    /// Each entry pairs a tag with a prefab name and an icon name; in some entries the two differ
    /// (for example the photo frames use a "photo" prefab and a "photoframe" icon).
    /// </summary>
    private void InitButtonDict()
    {
        Dictionary<HomeItemTag, HomeIconData> dict = new Dictionary<HomeItemTag, HomeIconData>();
        mHomeData = dict;
        InitAdd(dict, HomeItemTag.Home_01_Bed, "home_01_bed_01", "home_01_bed_01");
        InitAdd(dict, HomeItemTag.Home_01_Bookshelf, "home_01_bookshelf_01", "home_01_bookshelf_01");
        InitAdd(dict, HomeItemTag.Home_01_Chair, "home_01_chair_01", "home_01_chair_01");
        InitAdd(dict, HomeItemTag.Home_01_Clock, "home_01_clock_01", "home_01_clock_01");
        InitAdd(dict, HomeItemTag.Home_01_Dart, "home_01_dart_01", "home_01_dart_01");
        InitAdd(dict, HomeItemTag.Home_01_Fireplace, "home_01_fireplace_01", "home_01_fireplace_01");
        InitAdd(dict, HomeItemTag.Home_01_Lamp, "home_01_lamp_01", "home_01_lamp_01");
        InitAdd(dict, HomeItemTag.Home_01_Minitrain, "home_01_minitrain_01", "home_01_minitrain_01");
        InitAdd(dict, HomeItemTag.Home_01_Photoframe, "home_01_photo_01", "home_01_photoframe_01");
        InitAdd(dict, HomeItemTag.Home_01_Radio, "home_01_radio_01", "home_01_radio_01");
        InitAdd(dict, HomeItemTag.Home_01_Rocker, "home_01_rocker_01", "home_01_rocker_01");
        InitAdd(dict, HomeItemTag.Home_01_Sofa, "home_01_sofa_01", "home_01_sofa_01");
        InitAdd(dict, HomeItemTag.Home_01_Stacker, "home_01_stacker_01", "home_01_stacker_01");
        InitAdd(dict, HomeItemTag.Home_01_Toy, "home_01_toys_01", "home_01_toys_01");
        InitAdd(dict, HomeItemTag.Home_01_TV, "home_01_TV_01", "home_01_tv_01");
        InitAdd(dict, HomeItemTag.Home_01_Vase, "home_01_vase_01", "home_01_vase_01");
        InitAdd(dict, HomeItemTag.Home_01_Window, "home_01_window_01", "home_01_window_01");

        InitAdd(dict, HomeItemTag.Home_02_Ball, "home_02_ball_01", "home_02_ball_01");
        InitAdd(dict, HomeItemTag.Home_02_Bed, "home_02_bed_01", "home_02_bed_01");
        InitAdd(dict, HomeItemTag.Home_02_Bookshelf, "home_02_bookshelf_01", "home_02_bookshelf_01");
        InitAdd(dict, HomeItemTag.Home_02_Chair, "home_02_chair_01", "home_02_chair_01");
        InitAdd(dict, HomeItemTag.Home_02_Clock, "home_02_clock_01", "home_02_clock_01");
        InitAdd(dict, HomeItemTag.Home_02_Fireplace, "home_02_fireplace_01", "home_02_fireplace_01");
        InitAdd(dict, HomeItemTag.Home_02_Hat, "home_02_hat_01", "home_02_hat_01");
        InitAdd(dict, HomeItemTag.Home_02_Lamp, "home_02_lamp_01", "home_02_lamp_01");
        InitAdd(dict, HomeItemTag.Home_02_Photoframe, "home_02_photo_01", "home_02_photoframe_01");
        InitAdd(dict, HomeItemTag.Home_02_Radio, "home_02_radio_01", "home_02_radio_01");
        InitAdd(dict, HomeItemTag.Home_02_Sofa, "home_02_sofa_01", "home_02_sofa_01");
        InitAdd(dict, HomeItemTag.Home_02_Toy, "home_02_toys_01", "home_02_toys_01");
        InitAdd(dict, HomeItemTag.Home_02_TV, "home_02_TV_01", "home_02_tv_01");
        InitAdd(dict, HomeItemTag.Home_02_Vase, "home_02_vase_01", "home_02_vase_01");
        InitAdd(dict, HomeItemTag.Home_02_Wheelbarrow, "home_02_wheelbarrow_01", "home_02_wheelbarrow_01");
        InitAdd(dict, HomeItemTag.Home_02_Window, "home_02_window_01", "home_02_window_01");

        InitAdd(dict, HomeItemTag.Home_03_Bed, "home_03_bed_01", "home_03_bed_01");
        InitAdd(dict, HomeItemTag.Home_03_BedsideTable, "home_03_bedsidetable_01", "home_03_bedside_table_01");
        InitAdd(dict, HomeItemTag.Home_03_Bookshelf, "home_03_bookshelf_01", "home_03_bookshelf_01");
        InitAdd(dict, HomeItemTag.Home_03_Cello, "home_03_cello_01", "home_03_cello_01");
        InitAdd(dict, HomeItemTag.Home_03_Fireplace, "home_03_fireplace_01", "home_03_fireplace_01");
        InitAdd(dict, HomeItemTag.Home_03_Globe, "home_03_globe_01", "home_03_globe_01");
        InitAdd(dict, HomeItemTag.Home_03_Lamp, "home_03_lamp_01", "home_03_lamps_01");
        InitAdd(dict, HomeItemTag.Home_03_Photoframe, "home_03_photo_01", "home_03_photoframe_01");
        InitAdd(dict, HomeItemTag.Home_03_Radio, "home_03_radio_01", "home_03_radio_01");
        InitAdd(dict, HomeItemTag.Home_03_Sofa, "home_03_sofa_01", "home_03_sofa_01");
        InitAdd(dict, HomeItemTag.Home_03_Toy, "home_03_toys_01", "home_03_toy_01");
        InitAdd(dict, HomeItemTag.Home_03_TV, "home_03_TV_01", "home_03_TV_01");
        InitAdd(dict, HomeItemTag.Home_03_Vase, "home_03_vase_01", "home_03_vase_01");
        InitAdd(dict, HomeItemTag.Home_03_Window, "home_03_window_01", "home_03_window_01");

        InitAdd(dict, HomeItemTag.Home_04_Bed, "home_04_bed_01", "home_04_bed_01");
        InitAdd(dict, HomeItemTag.Home_04_BedsideTable, "home_04_bedsidetable_01", "home_04_bedside_table_01");
        InitAdd(dict, HomeItemTag.Home_04_Bookshelf, "home_04_bookshelf_01", "home_04_bookshelf_01");
        InitAdd(dict, HomeItemTag.Home_04_Chair, "home_04_chair_01", "home_04_chair_01");
        InitAdd(dict, HomeItemTag.Home_04_Clock, "home_04_clock_01", "home_04_clock_01");
        InitAdd(dict, HomeItemTag.Home_04_Fireplace, "home_04_fireplace_01", "home_04_fireplace_01");
        InitAdd(dict, HomeItemTag.Home_04_Guitar, "home_04_guitar_01", "home_04_guitar_01");
        InitAdd(dict, HomeItemTag.Home_04_Lamp, "home_04_lamp_01", "home_04_lamp_01");
        InitAdd(dict, HomeItemTag.Home_04_Mirror, "home_04_mirror_01", "home_04_mirror_01");
        InitAdd(dict, HomeItemTag.Home_04_Photoframe, "home_04_photo_01", "home_04_photofarme_01");
        InitAdd(dict, HomeItemTag.Home_04_Radio, "home_04_radio_01", "home_04_radio_01");
        InitAdd(dict, HomeItemTag.Home_04_Sofa, "home_04_sofa_01", "home_04_sofa_01");
        InitAdd(dict, HomeItemTag.Home_04_Toy, "home_04_toys_01", "home_04_toys_01");
        InitAdd(dict, HomeItemTag.Home_04_TV, "home_04_TV_01", "home_04_TV_01");
        InitAdd(dict, HomeItemTag.Home_04_Vase, "home_04_vase_01", "home_04_vase_01");
        InitAdd(dict, HomeItemTag.Home_04_Window, "home_04_window_01", "home_04_window_01");

        InitAdd(dict, HomeItemTag.Wall_01, "home_01_wallpaper_01", "home_01_wallpaper_01");
        InitAdd(dict, HomeItemTag.Wall_02, "home_01_wallpaper_02", "home_01_wallpaper_02");

        InitAdd(dict, HomeItemTag.Wall_03, "home_02_wallpaper_01", "home_02_wallpaper_01");
        InitAdd(dict, HomeItemTag.Wall_04, "home_02_wallpaper_02", "home_02_wallpaper_02");

        InitAdd(dict, HomeItemTag.Wall_05, "home_03_wallpaper_01", "home_03_wallpaper_01");
        InitAdd(dict, HomeItemTag.Wall_06, "home_03_wallpaper_02", "home_03_wallpaper_02");

        InitAdd(dict, HomeItemTag.Wall_07, "home_04_wallpaper_01", "home_04_wallpaper_01");
        InitAdd(dict, HomeItemTag.Wall_08, "home_04_wallpaper_02", "home_04_wallpaper_02");

        InitAdd(dict, HomeItemTag.Floor_01, "home_01_floor_02", "home_01_floor_02");
        InitAdd(dict, HomeItemTag.Floor_02, "home_01_floor_01", "home_01_floor_01");

        InitAdd(dict, HomeItemTag.Floor_03, "home_02_floor_01", "home_02_floor_01");
        InitAdd(dict, HomeItemTag.Floor_04, "home_02_floor_02", "home_02_floor_02");

        InitAdd(dict, HomeItemTag.Floor_05, "home_03_floor_01", "home_03_floor_01");
        InitAdd(dict, HomeItemTag.Floor_06, "home_03_floor_02", "home_03_floor_02");

        InitAdd(dict, HomeItemTag.Floor_07, "home_04_floor_01", "home_04_floor_01");
        InitAdd(dict, HomeItemTag.Floor_08, "home_04_floor_02", "home_04_floor_02");

        InitAdd(dict, HomeItemTag.Carpet_01, "home_01_carpet_01", "home_01_carpet_01");
        InitAdd(dict, HomeItemTag.Carpet_02, "home_01_carpet_02", "home_01_carpet_02");
    }

    public string GetButtonName(HomeItemInfo info)
    {
        return GetButtonName(info.tag);
    }

    /// <summary>
    /// A tag missing from the table logs an error and returns an empty string instead of a path.
    /// </summary>
    public string GetButtonName(HomeItemTag tag)
    {
        Dictionary<HomeItemTag, HomeIconData> dict = mHomeData;
        if (!dict.ContainsKey(tag))
        {
            Debug.LogError(tag);
            return string.Empty;
        }
        HomeIconData hid = dict[tag];
        // Icon paths are relative to "button/"; for example Home_01_Sofa gives
        // "button/home_01_sofa_01".
        return string.Format("button/{0}", hid.IconName);
    }

    /// <summary>
    /// Returns the prefab name stored in the icon table for the tag.
    /// </summary>
    public string GetPrefabsName(HomeItemTag tag)
    {
        Dictionary<HomeItemTag, HomeIconData> dict = mHomeData;
        if (!dict.ContainsKey(tag))
        {
            Debug.LogError("222 " + tag);
        }
        HomeIconData hid = dict[tag];
        return hid.PrefabsName;
    }
    public string GetPrefabsName(HomeItemInfo info)
    {
        return GetPrefabsName(info.tag);
    }

    /// <summary>
    /// Returns the stored list itself, so a caller's changes go straight into the saved gift state
    /// but are written only on the next SaveGiftData.
    /// </summary>
    public List<GameSceneID> GetGiftList(GameCharacterID ID)
    {
        return m_CharacterGiftData[ID];
    }

    /// <summary>
    /// Queues a gift and saves at once; the same scene can be queued more than once.
    /// </summary>
    public void AddGift(GameSceneID sceneID)
    {
        m_NewGiftData.Add(sceneID);
        SaveGiftData();
    }
    public bool NewGiftEnable()
    {
        return m_NewGiftData.Count > 0;
    }

    /// <summary>
    /// Returns the oldest pending gift; callers must check NewGiftEnable first, because an empty
    /// list makes the indexer throw.
    /// </summary>
    public GameSceneID NewGiftType()
    {
        return m_NewGiftData[0];
    }

    /// <summary>
    /// Moves every pending gift to the given character, duplicates included, then empties the queue
    /// and saves.
    /// </summary>
    public void SendGift(GameCharacterID ID)
    {
        List<GameSceneID> gis = m_CharacterGiftData[ID];
        foreach (var item in m_NewGiftData)
        {
            gis.Add(item);
        }
        m_NewGiftData.Clear();
        SaveGiftData();
    }
    /// <summary>
    /// Works on the current character's received gifts, not on one passed in.
    /// </summary>
    public void RemoveGift(GameSceneID sceneID)
    {
        List<GameSceneID> gis = m_CharacterGiftData[GameData.CurCharaterID];
        if (gis.Contains(sceneID))
        {
            // List.Remove takes out only the first match, so a scene received twice stays in the
            // list once.
            gis.Remove(sceneID);
            SaveGiftData();
        }
    }

    /// <summary>
    /// Writes one JSON object: the pending list under "newgift" and each character's received list
    /// under that character's enum value as a string, for example key "2" for a value of 2.
    /// </summary>
    void SaveGiftData ()
    {
        JsonData js = new JsonData();
        JsonData js1 = new JsonData();
        foreach (var item in m_NewGiftData)
        {
            js1.Add(item.ToString());
        }
        // An empty list would leave an untyped JsonData, so it is stored as an empty string;
        // LoadGiftData skips any entry that is not an array.
        if (js1.IsArray == false)
        {
            js1 = string.Empty;
        }
        js["newgift"] = js1;

        foreach (var item in m_CharacterGiftData)
        {
            GameCharacterID cid = item.Key;
            List<GameSceneID> ggs = item.Value;
            JsonData js2 = new JsonData();
            foreach (var gid in ggs)
            {
                js2.Add(gid.ToString());
            }
            if (js2.IsArray == false)
            {
                js2 = string.Empty;
            }
            string key = ((int)cid).ToString();
            js[key] = js2;
        }
        // The whole gift state is written as one string under "HomeData_Gift" on every change.
        record.SetData("HomeData_Gift", js.ToJson());
    }

    /// <summary>
    /// Reads back what SaveGiftData wrote; the pending queue is replaced only if "newgift" is
    /// present, while every character's list is cleared even when its key is missing.
    /// </summary>
    void LoadGiftData ()
    {
        string concent = record.GetString("HomeData_Gift");
        JsonData js = JsonMapper.ToObject(concent);
        if (js.JSContainsKey("newgift"))
        {
            m_NewGiftData.Clear();
            JsonData js1 = js["newgift"];
            if (js1.IsArray)
            {
                for (int i = 0, imax = js1.Count; i < imax; i++)
                {
                    string value = js1[i].ToString();
                    // Scene names are parsed by Enum.Parse, which throws if a saved name is no
                    // longer a GameSceneID member.
                    GameSceneID sceneID = (GameSceneID)Enum.Parse(typeof(GameSceneID), value);
                    m_NewGiftData.Add(sceneID);
                }
            }
        }

        Array arr = Enum.GetValues(typeof(GameCharacterID));
        foreach (var item in arr)
        {
            List<GameSceneID> gis = m_CharacterGiftData[(GameCharacterID)item];
            // Cleared before reading, so a character with no saved key ends up with an empty list.
            gis.Clear();
            string key = ((int)item).ToString();
            if (js.JSContainsKey(key))
            {
                JsonData js1 = js[key];
                if(js1.IsArray)
                {
                    for (int i = 0, imax = js1.Count; i < imax; i++)
                    {
                        string value = js1[i].ToString();
                        GameSceneID sceneID = (GameSceneID)Enum.Parse(typeof(GameSceneID), value);
                        gis.Add(sceneID);
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// Restores each character's bar from the "HomeData_Button" object; a character with no key
    /// keeps the two seeded items from the HomeBarData constructor.
    /// </summary>
    void LoadButtonData ()
    {
        string concent = record.GetString("HomeData_Button");
        JsonData js = JsonMapper.ToObject(concent);

        Array arr = Enum.GetValues(typeof(GameCharacterID));
        foreach (var item in arr)
        {
            HomeBarData bd=  m_BarData[(GameCharacterID)item];
            string key = ((int)item).ToString();
            // Keys are the character's integer value as a string, the same form SaveButtonData
            // writes.
            if (js.JSContainsKey(key))
            {
                JsonData js1 = js[key];
                bd.Init(js1);
            }
        }
    }

    /// <summary>
    /// Rewrites every character's bar, not only the one that changed, under "HomeData_Button".
    /// </summary>
    public void SaveButtonData()
    {
        JsonData js = new JsonData();
        foreach (var item in m_BarData)
        {
            GameCharacterID cid = item.Key;
            HomeBarData bd = item.Value;
            JsonData js1 = bd.ToJSData();
            string key = ((int)cid).ToString();
            js[key] = js1;
        }
        record.SetData("HomeData_Button", js.ToJson());
    }

    /// <summary>
    /// Character_1 is added before reading, so it stays unlocked even if the saved list is empty or
    /// missing.
    /// </summary>
    public void LoadCharacterData ()
    {
        m_SaveCharater = new List<GameCharacterID>();
        // The saved list also contains Character_1, and AddCharacter skips it as a duplicate on
        // reload.
        m_SaveCharater.Add(GameCharacterID.Character_1);
        string concent = record.GetString("HomeData_Character");
        JsonData js = JsonMapper.ToObject(concent);
        if (js.IsArray == false)
        {
            return;
        }
        for (int i = 0, imax = js.Count; i < imax; i++)
        {
            JsonData js1 = js[i];
            GameCharacterID cid =js1.ToString().GetEnmu<GameCharacterID>();
            // Each new character found triggers a save of the list built so far, so loading can
            // write the record again while reading it.
            AddCharacter(cid);
        }
    }

    /// <summary>
    /// Adds a character only once and saves right away.
    /// </summary>
    public void AddCharacter(GameCharacterID ID)
    {
        if (!m_SaveCharater.Contains(ID))
        {
            m_SaveCharater.Add(ID);
            SaveCharacterData();
        }
    }
    /// <summary>
    /// True only when exactly four characters are unlocked, matching the four entries Character_1
    /// to Character_4.
    /// </summary>
    public bool IsAllCharacterReleased ()
    {
        if (m_SaveCharater.Count == 4)
        {
            return true;
        }
        return false;
    }

    public void SaveCharacterData()
    {
        JsonData js = new JsonData();
        foreach (var item in m_SaveCharater)
        {
            js.Add(item.ToString());
        }
        record.SetData("HomeData_Character", js.ToJson());
    }

    /// <summary>
    /// Every item goes into Character_1's bar with a count of 1, and the whole bar state is saved
    /// after each add; None is ignored.
    /// </summary>
    public void AddButtonItem(HomeItemTag tag,HomeColor color)
    {
        if (tag == HomeItemTag.None)
            return;
        HomeBarData bd = m_BarData[GameCharacterID.Character_1];
        bd.AddItem(tag, color, 1);
        SaveButtonData();
    }

    public HomeBarData GetBarData (GameCharacterID ID)
    {
        return m_BarData[GameCharacterID.Character_1];
    }

    /// <summary>
    /// Picks the next item to give from Character_1's bar: first Home_01_Rocker, then Home_01_TV,
    /// then Wall_03, each while its count is still 0.
    /// </summary>
    public HomeItemTag GetEnableGift ()
    {
        HomeBarData bd = m_BarData[GameCharacterID.Character_1];

        if (bd.GetItemCount(HomeItemTag.Home_01_Rocker) == 0)
        {
            return HomeItemTag.Home_01_Rocker;
        }

        if (bd.GetItemCount(HomeItemTag.Home_01_TV) == 0)
        {
            return HomeItemTag.Home_01_TV;
        }

        if (bd.GetItemCount(HomeItemTag.Wall_03) == 0)
        {
            return HomeItemTag.Wall_03;
        }

        // After those three, any tag in the icon table with no bar entry at all is a candidate; a
        // tag whose entry exists but has count 0 in Color_1 is not.
        List<HomeItemTag> sortList = Instance.GetSortList();
        List<HomeItemTag> homelist = new List<HomeItemTag>();
        foreach (var item in sortList)
        {
            HomeItemCount hid = bd.GetItemData(item);
            //this item is null 说明这个itemtag没有加入到Barlist
            if (hid == null)
            {
                homelist.Add(item);
            }
        }
        // Once every tag has an entry, the pick is random among non-background tags, so walls and
        // floors are not given again.
        if (homelist.Count == 0)
        {
            List<HomeItemTag> bglist = new List<HomeItemTag>();
            foreach (var item in sortList)
            {
                if (IsBgItem(item))
                    continue;
                bglist.Add(item);
            }
            // Random.Range with int arguments excludes the upper bound, so the index is always a
            // valid position in the list.
            int i = UnityEngine.Random.Range(0, bglist.Count);
            return bglist[i];
        }
        int j = UnityEngine.Random.Range(0, homelist.Count);
        return homelist[j];
    }

    /// <summary>
    /// Delegates to the current character's gift slot; the result depends on
    /// GameData.CurCharaterID.
    /// </summary>
    public HomeItemTag GetEnableGift(GameSceneID SceneID)
    {
        HomeGiftSlot hg = mGiftDict[GameData.CurCharaterID];
        return hg.GetEnableGift(SceneID);
    }
    /// <summary>
    /// Picks uniformly among all HomeColor values; for example with three values each has a
    /// one-in-three chance.
    /// </summary>
    public HomeColor GetEnableColor(GameSceneID SceneID)
    {
        Array arr = Enum.GetValues(typeof(HomeColor));
        int i = UnityEngine.Random.Range(0, arr.Length);
        return (HomeColor)arr.GetValue(i);
    }

    public int GetIndex(HomeItemTag tag)
    {
        HomeGiftSlot hg = mGiftDict[GameData.CurCharaterID];
        return hg.GetIndex(tag);
    }

    /// <summary>
    /// Builds "character_index_tag" from the current character's CCEnum string, the tag's index in
    /// its gift slot and the tag name.
    /// </summary>
    public string GetGiftName(HomeItemTag Tag)
    {
        HomeGiftSlot hg = Instance.mGiftDict[GameData.CurCharaterID];
        GameSceneID sid = hg.GetGiftSceneID(Tag);
        int idx = hg.GetIndex(Tag);
        string charStr = CCEnum.Get(GameData.CurCharaterID);
        return string.Format("{0}_{1}_{2}", charStr, idx, Tag.ToString());
    }

    public GameSceneID GetGiftSceneID(HomeItemTag Tag)
    {
        HomeGiftSlot hg = Instance.mGiftDict[GameData.CurCharaterID];
        return hg.GetGiftSceneID(Tag);
    }

    /// <summary>
    /// Chooses the next character to unlock, based on Character_1's Color_1 item total.
    /// </summary>
    public GameCharacterID GetEnableCharacter()
    {
        int count = m_BarData[GameCharacterID.Character_1].GetCount();
        // At a total of exactly 4 the choice is fixed to Character_3; at any other total it is
        // random.
        if (count == 4)
        {
            return GameCharacterID.Character_3;
        }

        List<GameCharacterID> gids = new List<GameCharacterID>()
        {
            GameCharacterID.Character_1,
            GameCharacterID.Character_2,
            GameCharacterID.Character_3,
            GameCharacterID.Character_4
        };
        // Removes unlocked characters from the four candidates; with all four unlocked there is
        // nothing left and None is returned.
        foreach (var item in m_SaveCharater)
        {
            gids.Remove(item);
        }
        if (gids.Count == 0)
        {
            return GameCharacterID.None;
        }
        int i = UnityEngine.Random.Range(0, gids.Count);
        return gids[i];
    }

    /// <summary>
    /// Says whether a new character may be unlocked now, from Character_1's Color_1 total and how
    /// many characters are already unlocked.
    /// </summary>
    public bool GetCharacterEnable ()
    {
        if (IsAllCharacterReleased())
        {
            return false;
        }
        int count = m_BarData[GameCharacterID.Character_1].GetCount();
        // Totals from 4 to 23 allow an unlock while Character_3 is still locked, 24 to 47 allow
        // one when exactly two are unlocked, and 48 or more when exactly three are. Example: a
        // total of 30 with Character_1 and Character_3 unlocked returns true.
        if (count >= 4 && count < 24)
        {
            if (!m_SaveCharater.Contains(GameCharacterID.Character_3))
            {
                return true;
            }
        }else if (count >= 24 && count < 48)
        {
            if (m_SaveCharater.Count == 2)
            {
                return true;
            }
        }else if (count >= 48)
        {
            if (m_SaveCharater.Count == 3)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Maps a scene to its gift sprite name and loads it through CCLoad.
    /// </summary>
    public static Sprite CreateGiftSprite(GameSceneID ID)
    {
        string art = string.Empty;
        switch (ID)
        {
            case GameSceneID.Spa:
                art = "home_gift_bathroom";
                break;
            case GameSceneID.Dress:
                art = "home_gift_dress";
                break;
            case GameSceneID.Feed:
                art = "home_gift_food";
                break;
            case GameSceneID.HomePlay:
                art = "home_gift_home";
                break;
            case GameSceneID.Clinic:
                art = "home_gift_clinic";
                break;
            case GameSceneID.Singroom:
                art = "home_gift_sing";
                break;
            // Scenes not listed above use the Singroom art.
            default:
                art = "home_gift_sing";
                break;
        }
        return CCLoad.LoadSprite(art);
    }
    
    public static void FlurryGiftOpen(HomeItemTag tag)
    {
        
    }
    public static void FlurryGiftUse(HomeItemTag tag)
    {
       
    }

    public static void FlurryGiftRemove(HomeItemTag tag)
    {
       
    }
    
    

    /// <summary>
    /// Returns a display color for a CCColorType; the channel values are written as 0 to 255 and
    /// divided by 255 to fit Unity's 0 to 1 range.
    /// </summary>
    public static Color GetColor(CCColorType pTargetColorType)
    {
        Color color = Color.white;
        switch (pTargetColorType)
        {
            case CCColorType.Blue:
                color = new Color(0f, 30f / 255f, 1f,1f);
                break;
            case CCColorType.Red:
                color = new Color(252f / 255f, 18f / 255f, 43f / 255f, 1f);
                break;
            case CCColorType.Green:
                color = new Color(15f / 255f, 1f, 45f / 255f, 1f);
                break;
            case CCColorType.Purple:
                color = new Color(147f / 255f, 18f / 255f, 252f / 255f, 1f);
                break;
            case CCColorType.Yellow:
                color = new Color(150f / 255f, 50f / 255f, 0f, 1f);
                break;
            // None keeps white's RGB but sets alpha to 0, so it draws nothing while still
            // differing from Color.clear.
            case CCColorType.None:
                color.a = 0f;
                break;
            // Any type not listed, including values added to the enum later, gives fully
            // transparent black.
            default:
                color = Color.clear;
                break;
        }
        return color;
    }

    /// <summary>
    /// Counts items and unlocks together: Character_1's Color_1 total plus each unlocked character
    /// after the first.
    /// </summary>
    public int GetGiftCount()
    {
        HomeBarData bd = m_BarData[GameCharacterID.Character_1];
        int count = bd.GetCount();
        // Character_1 is unlocked from the start and is not counted. Example: a total of 5 with
        // two characters unlocked gives 6.
        count += m_SaveCharater.Count - 1;
        return count;
    }
}
