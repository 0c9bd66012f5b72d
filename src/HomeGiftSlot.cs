/*
 * Holds, for one character, a table from game scene to the gift furniture tags that the scene can
 * award. The constructor picks one of four fixed tables by character ID. GetEnableGift draws a
 * random tag for a scene, and GetGiftSceneID and GetIndex map a tag back to its scene and its
 * 1-based place in that scene's list. A character ID outside the four cases leaves mGiftDict null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HomeGiftSlot
{
    private GameCharacterID mCharacterID;
    /// <summary>
    /// Each of the four tables has six scenes; each scene lists three tags, except the Dress scene
    /// of Character_1, which lists four.
    /// </summary>
    private Dictionary<GameSceneID,List<HomeItemTag>> mGiftDict;
    public HomeGiftSlot(GameCharacterID ID)
    {
        mCharacterID = ID;
        InitSlot();
    }

    private void InitSlot()
    {
        switch (mCharacterID)
        {
                case GameCharacterID.Character_1:
                InitSlot1();
                break;
                case GameCharacterID.Character_2:
                InitSlot2();
                break;
                case GameCharacterID.Character_3:
                InitSlot3();
                break;
                case GameCharacterID.Character_4:
                InitSlot4();
                break;
        }
    }

    /// <summary>
    /// Dictionary.Add throws on a repeated scene, so each table must name each scene once.
    /// </summary>
    private void AddItemTag(GameSceneID ID,params HomeItemTag[] tags)
    {
        List<HomeItemTag> tagList = new List<HomeItemTag>(tags);
        mGiftDict.Add(ID, tagList);

    }


    private void InitSlot1()
    {
        mGiftDict = new Dictionary<GameSceneID, List<HomeItemTag>>();
        AddItemTag(GameSceneID.Dress, HomeItemTag.Home_01_Photoframe, HomeItemTag.Home_01_Lamp, HomeItemTag.Home_01_Window, HomeItemTag.Home_01_Bed);
        AddItemTag(GameSceneID.Feed, HomeItemTag.Home_01_Vase, HomeItemTag.Home_01_Sofa, HomeItemTag.Home_01_Chair);
        AddItemTag(GameSceneID.HomePlay, HomeItemTag.Home_01_Toy, HomeItemTag.Home_01_TV, HomeItemTag.Home_01_Dart);
        AddItemTag(GameSceneID.Singroom, HomeItemTag.Home_01_Radio, HomeItemTag.Carpet_01, HomeItemTag.Home_01_Bookshelf);
        AddItemTag(GameSceneID.Clinic, HomeItemTag.Home_01_Clock, HomeItemTag.Home_01_Minitrain, HomeItemTag.Carpet_02);
        AddItemTag(GameSceneID.Spa, HomeItemTag.Home_01_Stacker, HomeItemTag.Home_01_Rocker, HomeItemTag.Home_01_Fireplace);
    }

    private void InitSlot2()
    {
        mGiftDict = new Dictionary<GameSceneID, List<HomeItemTag>>();
        AddItemTag(GameSceneID.Dress, HomeItemTag.Home_02_Lamp, HomeItemTag.Home_02_Window, HomeItemTag.Home_02_Bed);
        AddItemTag(GameSceneID.Feed, HomeItemTag.Home_02_Chair, HomeItemTag.Home_02_Vase, HomeItemTag.Home_02_Sofa);
        AddItemTag(GameSceneID.HomePlay, HomeItemTag.Home_02_Toy, HomeItemTag.Home_02_Hat, HomeItemTag.Home_02_TV);
        AddItemTag(GameSceneID.Singroom, HomeItemTag.Carpet_01, HomeItemTag.Home_02_Radio, HomeItemTag.Home_02_Bookshelf);
        AddItemTag(GameSceneID.Clinic, HomeItemTag.Home_02_Ball, HomeItemTag.Carpet_02, HomeItemTag.Home_02_Clock);
        AddItemTag(GameSceneID.Spa, HomeItemTag.Home_02_Photoframe, HomeItemTag.Home_02_Wheelbarrow,HomeItemTag.Home_02_Fireplace);
    }
    
    private void InitSlot3()
    {
        mGiftDict = new Dictionary<GameSceneID, List<HomeItemTag>>();
        AddItemTag(GameSceneID.Dress, HomeItemTag.Home_03_BedsideTable, HomeItemTag.Home_03_Bed, HomeItemTag.Home_03_Lamp);
        AddItemTag(GameSceneID.Feed, HomeItemTag.Home_03_Vase, HomeItemTag.Home_03_Chair, HomeItemTag.Home_03_Sofa);
        AddItemTag(GameSceneID.HomePlay, HomeItemTag.Home_03_Toy, HomeItemTag.Home_03_Photoframe, HomeItemTag.Home_03_Window);
        AddItemTag(GameSceneID.Singroom, HomeItemTag.Carpet_01, HomeItemTag.Home_03_Radio, HomeItemTag.Home_03_Cello);
        AddItemTag(GameSceneID.Clinic, HomeItemTag.Carpet_02, HomeItemTag.Home_03_Clock, HomeItemTag.Home_03_Bookshelf);
        AddItemTag(GameSceneID.Spa, HomeItemTag.Home_03_Globe, HomeItemTag.Home_03_TV, HomeItemTag.Home_03_Fireplace);
    }

    private void InitSlot4()
    {
        mGiftDict = new Dictionary<GameSceneID, List<HomeItemTag>>();
        AddItemTag(GameSceneID.Dress, HomeItemTag.Home_04_Bed, HomeItemTag.Home_04_BedsideTable, HomeItemTag.Home_04_Lamp);
        AddItemTag(GameSceneID.Feed, HomeItemTag.Home_04_Clock, HomeItemTag.Home_04_Vase, HomeItemTag.Home_04_Sofa);
        AddItemTag(GameSceneID.HomePlay, HomeItemTag.Home_04_Toy, HomeItemTag.Home_04_Window, HomeItemTag.Home_04_Photoframe);
        AddItemTag(GameSceneID.Singroom, HomeItemTag.Home_04_Guitar, HomeItemTag.Carpet_01, HomeItemTag.Home_04_Radio);
        AddItemTag(GameSceneID.Clinic, HomeItemTag.Home_04_Chair, HomeItemTag.Home_04_Bookshelf, HomeItemTag.Carpet_02);
        AddItemTag(GameSceneID.Spa, HomeItemTag.Home_04_TV, HomeItemTag.Home_04_Mirror, HomeItemTag.Home_04_Fireplace);
    }
   

    /// <summary>
    /// A scene missing from the table makes the indexer throw KeyNotFoundException; the catch then
    /// picks one of the table's scenes at random. Unity's integer Random.Range excludes the upper
    /// bound, so index 0 to Count - 1 is drawn.
    /// </summary>
    public HomeItemTag GetEnableGift(GameSceneID SceneID)
    {
        List<HomeItemTag> tagList;
        try
        {
            tagList = mGiftDict[SceneID];
        }
        catch (Exception)
        {
            int random = UnityEngine.Random.Range(0, mGiftDict.Keys.Count);
            var en = new List<GameSceneID>(mGiftDict.Keys);
            GameSceneID id = en[random];
            tagList = mGiftDict[id];
        }


        int index = UnityEngine.Random.Range(0, tagList.Count);
        return tagList[index];
    }

    /// <summary>
    /// Returns the tag's 1-based position, e.g. Home_01_Lamp in Character_1's Dress list gives 2. A
    /// tag in no list yields GameSceneID.None, and the lookup then throws unless the table has that
    /// key.
    /// </summary>
    public int GetIndex(HomeItemTag tag)
    {
        GameSceneID ID = GetGiftSceneID(tag);
        List<HomeItemTag> tagList = mGiftDict[ID];
        return tagList.IndexOf(tag)+1;
    }

    /// <summary>
    /// Returns the first scene whose list holds the tag, in dictionary enumeration order, or None
    /// if no list holds it.
    /// </summary>
    public GameSceneID GetGiftSceneID(HomeItemTag tag)
    {
        foreach (var item in mGiftDict)
        {
            if (item.Value.Contains(tag))
            {
                return item.Key;    
            }
        }
        return GameSceneID.None;
    }

}
