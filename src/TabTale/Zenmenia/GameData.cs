/*
 * Holds one shared, in-memory set of game data and answers lookups on it: dress colour codes, item
 * stars and store slots, lock lists, persisted item counts, a daily-present timer, scene names and
 * progress, phone-message state, character defaults, and animation descriptors. Instance creates
 * the object on first access, but almost every table stays null until Init runs its Init* helpers,
 * so calls made earlier throw. InitConsumeData reads and writes recordStateModel, so that property
 * must be set before Init. After Init, counts go to "GameItem_Count" on each change, the present
 * timer lives under "DailyPresentTime", and the race-entry flag lives in PlayerPrefs. Static
 * properties route through Instance, while GetSceneStar and CurRoleSkinColor also read the
 * singleton rather than the object they are called on.
 */
using System;
using strange.extensions.mediation.impl;
using System.Collections.Generic;
using UnityEngine;
using TabTale;
using TabTale.Commands;
using TabTale.Zenmenia;

namespace TabTale.Zenmenia
{
	/// <summary>
	/// Holds plain data tables and per-session flags; it derives from nothing and keeps no scene
	/// objects, so the one instance from Instance lasts across scene loads while fields like
	/// m_CurSceneID are updated by callers.
	/// </summary>
	public class GameData
	{
        public bool mNeedShowStagram = false;
		/// <summary>
		/// Keyed by animation name; filled only by InitAudioData, so the two lookups below throw if
		/// called before Init.
		/// </summary>
		private Dictionary<string,string> dicCharacterAnimAudio;

		/// <summary>
		/// Maps a dress key such as "top_005" to five colour codes from 0 to 10. Slot 0 holds 0 in
		/// every entry, so it always resolves to "color_none" or CCColorType.None.
		/// </summary>
		private Dictionary<string,int[]> 	  mDressColorConfig;
		private static string				  mItemPrefix = "game_item_id_";

		public static bool 					  TestMode = false;

		//-------------------------------------------
		//  Audio
		//------------------------------------------
		private void InitAudioData()
		{
			// Each value is a short string id. Keys not listed here make the lookups below return
			// an empty list or an empty string rather than throwing.
			dicCharacterAnimAudio = new Dictionary<string, string>(){
				{"clothes01","2.01"},//Ada is my name.
				{"clothes02","2.02"},//Bella steals the show.
				{"clothes03","2.03"},//Claire! So pretty!
				{"clothes04","2.04"},//Kelly is the best!
				{"clothes05","2.05"},//Looking good! Bye.
				{"photo01","2.06"},//Look pretty.
				{"photo02","2.07"},//Strike a pose!
				{"photo03","2.08"},//Try with your hands!
				{"face_happylook","2.21"},//Happy look
				{"face_sing","2.22"},//Sing
				{"face_no","2.23"},//No
				{"face_look","2.24"},//Look
				{"face_see","2.25"},//See
				{"face_hi","2.26"},//Hi
				{"face_perfume","2.27"},//Perfume
				{"face_stream","2.28"},//Stream
				{"face_pain","2.29"},//Pain
				{"face_nod","2.30"},//Nod
			};
		}

		/// <summary>
		/// Returns a new list holding zero or one id, so callers can loop over it without a null
		/// check. For example "photo02" gives a single item, and "walk" gives an empty list.
		/// </summary>
		public List<string> GetCharacterAnimAudioList(string pTargetAnimName)
		{
			List<string> lists = new List<string> ();

			if (dicCharacterAnimAudio.ContainsKey (pTargetAnimName)) {
				lists.Add (dicCharacterAnimAudio [pTargetAnimName]);
			}
			return lists;
		}

		/// <summary>
		/// Returns string.Empty for an unknown name. An empty result means "no entry" and is not a
		/// valid id.
		/// </summary>
		public string GetCharacterAnimAudio(string pTargetAnimName)
		{
			return dicCharacterAnimAudio.ContainsKey(pTargetAnimName) ? dicCharacterAnimAudio[pTargetAnimName] : string.Empty;
		}
		//------------------------------------

		private void InitDressColorData(){
			// The dictionary is replaced, not cleared, so calling Init again rebuilds it.
			// Dictionary.Add throws on a repeated key, so each key may be added only once here.
			mDressColorConfig = new Dictionary<string, int[]> ();
			mDressColorConfig.Add ("bottom_008",	new []{0,9,1,6,7});
			mDressColorConfig.Add ("bottom_006",	new []{0,6,9,1,2});
			mDressColorConfig.Add ("bottom_001",	new []{0,8,9,10,5});
			mDressColorConfig.Add ("bottom_004",	new []{0,4,2,7,6});
			mDressColorConfig.Add ("bottom_007",	new []{0,9,10,3,6});
			mDressColorConfig.Add ("bottom_002",	new []{0,3,6,9,8});
			mDressColorConfig.Add ("bottom_005",	new []{0,10,6,7,4});
			mDressColorConfig.Add ("bottom_003",	new []{0,10,2,6,9});
			mDressColorConfig.Add ("bottom_009",	new []{0,4,7,10,2});
			mDressColorConfig.Add ("bottom_010",	new []{0,9,10,6,2});
			mDressColorConfig.Add ("bottom_011",	new []{0,9,5,1,7});
			mDressColorConfig.Add ("bottom_012",	new []{0,9,6,3,10});
			mDressColorConfig.Add ("dress_001",	new []{0,10,6,2,1});
			mDressColorConfig.Add ("dress_003",	new []{0,5,7,9,10});
			mDressColorConfig.Add ("dress_004",	new []{0,8,5,10,7});
			mDressColorConfig.Add ("dress_012",	new []{0,2,5,3,9});
			mDressColorConfig.Add ("dress_009",	new []{0,9,6,7,10});
			mDressColorConfig.Add ("dress_008",	new []{0,9,1,7,10});
			mDressColorConfig.Add ("dress_010",	new []{0,3,6,9,10});
			mDressColorConfig.Add ("dress_005",	new []{0,9,10,6,1});
			mDressColorConfig.Add ("dress_011",	new []{0,2,9,5,7});
			mDressColorConfig.Add ("dress_002",	new []{0,5,2,9,7});
			mDressColorConfig.Add ("dress_006",	new []{0,4,5,3,1});
			mDressColorConfig.Add ("dress_007",	new []{0,10,2,5,9});
			mDressColorConfig.Add ("glass_004",	new []{0,3,10,9,6});
			mDressColorConfig.Add ("glass_005",	new []{0,3,10,9,6});
			mDressColorConfig.Add ("glass_001",	new []{0,3,10,6,9});
			mDressColorConfig.Add ("glass_009",	new []{0,9,6,10,8});
			mDressColorConfig.Add ("glass_006",	new []{0,3,5,9,10});
			mDressColorConfig.Add ("glass_012",	new []{0,3,10,6,2});
			mDressColorConfig.Add ("glass_010",	new []{0,9,2,7,10});
			mDressColorConfig.Add ("glass_007",	new []{0,7,6,9,10});
			mDressColorConfig.Add ("glass_011",	new []{0,3,10,6,2});
			mDressColorConfig.Add ("glass_008",	new []{0,3,6,9,8});
			mDressColorConfig.Add ("glass_003",	new []{0,2,1,9,7});
			mDressColorConfig.Add ("glass_002",	new []{0,7,10,6,9});
			mDressColorConfig.Add ("headgear_010",	new []{0,4,3,5,8});
			mDressColorConfig.Add ("headgear_002",	new []{0,3,10,9,2});
			mDressColorConfig.Add ("headgear_011",	new []{0,2,5,9,3});
			mDressColorConfig.Add ("headgear_003",	new []{0,3,6,9,2});
			mDressColorConfig.Add ("headgear_012",	new []{0,10,6,9,3});
			mDressColorConfig.Add ("headgear_001",	new []{0,3,10,6,2});
			mDressColorConfig.Add ("headgear_004",	new []{0,9,1,5,2});
			mDressColorConfig.Add ("headgear_006",	new []{0,5,2,1,3});
			mDressColorConfig.Add ("headgear_008",	new []{0,7,6,9,8});
			mDressColorConfig.Add ("headgear_007",	new []{0,9,6,7,8});
			mDressColorConfig.Add ("headgear_005",	new []{0,7,10,6,8});
			mDressColorConfig.Add ("headgear_009",	new []{0,10,5,9,3});
			mDressColorConfig.Add ("shoe_011",		new []{0,9,7,6,10});
			mDressColorConfig.Add ("shoe_001",		new []{0,1,7,5,9});
			mDressColorConfig.Add ("shoe_009",		new []{0,2,5,9,8});
			mDressColorConfig.Add ("shoe_002",		new []{0,7,10,6,2});
			mDressColorConfig.Add ("shoe_003",		new []{0,10,6,3,2});
			mDressColorConfig.Add ("shoe_008",		new []{0,7,6,9,4});
			mDressColorConfig.Add ("shoe_004",		new []{0,8,5,9,3});
			mDressColorConfig.Add ("shoe_005",		new []{0,3,2,6,9});
			mDressColorConfig.Add ("shoe_007",		new []{0,4,3,10,9});
			mDressColorConfig.Add ("shoe_010",		new []{0,5,1,9,7});
			mDressColorConfig.Add ("shoe_012",		new []{0,3,10,6,2});
			mDressColorConfig.Add ("shoe_006",		new []{0,9,10,3,8});
			mDressColorConfig.Add ("top_002",		new []{0,8,2,5,10});
			mDressColorConfig.Add ("top_004",		new []{0,7,2,9,6});
			mDressColorConfig.Add ("top_006",		new []{0,3,5,9,2});
			mDressColorConfig.Add ("top_008",		new []{0,9,6,3,8});
			mDressColorConfig.Add ("top_005",		new []{0,3,5,9,2});
			mDressColorConfig.Add ("top_003",		new []{0,9,6,1,3});
			mDressColorConfig.Add ("top_007",		new []{0,10,5,9,3});
			mDressColorConfig.Add ("top_001",		new []{0,2,5,9,7});
			mDressColorConfig.Add ("top_009",		new []{0,10,9,6,8});
			mDressColorConfig.Add ("top_010",		new []{0,9,1,5,8});
			mDressColorConfig.Add ("top_011",		new []{0,5,9,1,7});
			mDressColorConfig.Add ("top_012",		new []{0,3,5,9,10});
			mDressColorConfig.Add ("top_013",		new []{0,9,6,10,7});
		}

		/// <summary>
		/// Takes a 0-based slot into the five codes. For example "bottom_008" with pIndex 2 reads
		/// {0,9,1,6,7}[2] = 1 and returns "color_red".
		/// </summary>
		public string ChangeColorBtnSpriteName(string pName,int pIndex){
			// An unknown pName keeps code 0, so it returns "color_none" without touching the
			// index. A known name with pIndex outside 0..4 throws IndexOutOfRangeException.
			int pColorIndex = 0;
			if(mDressColorConfig.ContainsKey(pName)){
				pColorIndex = mDressColorConfig[pName][pIndex];
			}
			// Codes 1 to 10 each map to one sprite name; 0 and any other value fall to
			// "color_none".
			switch(pColorIndex){
			case 0:
				return	"color_none";
			case 1:
				return	"color_red";
			case 2:
				return	"color_blue";
			case 3:
				return	"color_green";
			case 4:
				return	"color_yellow";
			case 5:
				return	"color_purple";
			case 6:
				return	"color_powder";
			case 7:
				return	"color_young";
			case 8:
				return	"color_orange";
			case 9:
				return	"color_naturals";
			case 10:
				return	"color_azure";
			default:
				return	"color_none";
			}
		}

		/// <summary>
		/// The same mapping as the string overload, but colorIndex is 1-based here and the key is
		/// built from the item data.
		/// </summary>
		public string ChangeColorBtnSpriteName(CCDressItemData data,int colorIndex){
			// Converts the 1-based index to an array slot, so the valid input range is 1..5. An
			// input of 1 reaches slot 0, which is always "color_none".
			colorIndex--;
			int typeIndex = 0;

			// Builds a key of the form "<type>_<three-digit index>". If CCEnum.Get yields "top"
			// and m_index is 5, the key is "top_005", whose codes are {0,3,5,9,2}. Then colorIndex
			// 3 reads slot 2, gets code 5, and returns "color_purple".
			string lKey = string.Format ("{0}_{1:D3}", CCEnum.Get(data.m_DressType,0), data.m_index);
			if(mDressColorConfig.ContainsKey(lKey)){
				typeIndex = mDressColorConfig[lKey][colorIndex];
			}
			// This switch matches the one in the string overload line for line, so a change to the
			// colour names must be made in both.
			switch(typeIndex){
			case 0:
				return	"color_none";
			case 1:
				return	"color_red";
			case 2:
				return	"color_blue";
			case 3:
				return	"color_green";
			case 4:
				return	"color_yellow";
			case 5:
				return	"color_purple";
			case 6:
				return	"color_powder";
			case 7:
				return	"color_young";
			case 8:
				return	"color_orange";
			case 9:
				return	"color_naturals";
			case 10:
				return	"color_azure";
			default:
				return	"color_none";
			}
		}

		/// <summary>
		/// Gives the enum form of the colour that ChangeColorBtnSpriteName(CCDressItemData,int)
		/// gives as a sprite name. It uses the same key, the same 1-based index and the same code
		/// order.
		/// </summary>
		public CCColorType GetDressColorType(CCDressItemData data,int index){
			// As in the overload above, index 1 maps to slot 0, and only 1..5 stays inside the
			// five-element arrays.
			index--;
			string str = string.Format("{0}_{1:D3}",CCEnum.Get(data.m_DressType,0),data.m_index);
			int lColorType = 0;
			if(mDressColorConfig.ContainsKey(str)){
				lColorType = mDressColorConfig[str][index];
			}
			// Keep this code-to-enum order the same as the sprite-name switches above. Otherwise
			// the colour a button shows and the colour type reported for it would differ.
			switch(lColorType){
			case 0:
				return	CCColorType.None;
			case 1:
				return	CCColorType.Red;
			case 2:
				return	CCColorType.Blue;
			case 3:
				return	CCColorType.Green;
			case 4:
				return	CCColorType.Yellow;
			case 5:
				return	CCColorType.Purple;
			case 6:
				return	CCColorType.Powder;
			case 7:
				return	CCColorType.Young;
			case 8:
				return	CCColorType.Orange;
			case 9:
				return	CCColorType.Naturals;
			case 10:
				return	CCColorType.Azure;
			default:
				return	CCColorType.None;
			}
		}

		/// <summary>
		/// Read and written by InitItemCount, SaveCount, the daily-present members and
		/// DailyPresentMessageHasShowed. It must be assigned before Init or any of those runs.
		/// </summary>
		[Inject]
		public GameRecordStateModel	recordStateModel{get;set;}

		//---------------------------------------------------------------
		//  store or Item Unlock
		//--------------------------------------------------------------
		public Dictionary<GameSceneID,SceneProcessData> m_SceneProcessData = new Dictionary<GameSceneID, SceneProcessData>();
		/// <summary>
		/// Star value per item; items missing here count as 0 in GetItemStar.
		/// </summary>
		private Dictionary<GameItemID,int> m_ItemStar;
		/// <summary>
		/// Per scene, one star array per SceneStarState. GetSceneStar indexes the array by the
		/// scene's completion count.
		/// </summary>
		private Dictionary<GameSceneID,List<SceneStarValue>> m_SceneStarValue;
		private Dictionary<string,int> m_ItemCountDic;
		/// <summary>
		/// Product → items it contains. GetItemPruductID searches it in reverse, from item to
		/// product.
		/// </summary>
		private Dictionary<GameProductID,List<GameItemID>> m_StoreSlot;
		/// <summary>
		/// Item indices that GetDressItemLockStatus reports as locked, per dress type.
		/// </summary>
		private	Dictionary<DressType,List<int>> m_DressItemLock;
		/// <summary>
		/// A second lock table per dress type, read by GetDressItemStoreLockStatus. Its indices do
		/// not overlap those of m_DressItemLock.
		/// </summary>
		private	Dictionary<DressType,List<int>> m_DressSroreItemLock;
		/// <summary>
		/// Names released for this session only. They are never saved, so they are lost on restart,
		/// unlike counts in m_ItemCountDic.
		/// </summary>
		private List<string> m_ReleaseItemList = new List<string> ();
		/// <summary>
		/// Created by the field initializer and only ever appended to. A second Init adds the same
		/// IDs again, which leaves the Contains checks unchanged.
		/// </summary>
		private List<GameItemID> mStickerLockList = new List<GameItemID>();
		private	Dictionary<GameProductID,List<GameItemID>> m_ParkStoreSlot;
		/// <summary>
		/// Builds the consumable and lock tables. InitItemCount is the only step that touches
		/// storage, loading saved counts or writing defaults.
		/// </summary>
		private void InitConsumeData()
		{
			InitStarData ();
			InitStoreData ();
			InitItemCount ();
			InitDressItemLock ();
			InitDressStoreItemLock ();
			InitStickerItemLock ();
		}

		/// <summary>
		/// Star tables are rebuilt from scratch, so values here are constants, not player progress.
		/// </summary>
		private void InitStarData()
		{
			m_ItemStar = new Dictionary<GameItemID, int> ();

			m_ItemStar.Add (GameItemID.Clinic_Clip , 14);
			m_ItemStar.Add (GameItemID.Clinic_Spary , 14);
			m_ItemStar.Add (GameItemID.Clinic_Xray , 20);
			m_ItemStar.Add (GameItemID.Clinic_Temp , 8);
			m_ItemStar.Add (GameItemID.Clinic_Heart , 8);
			m_ItemStar.Add (GameItemID.Clinic_Inject , 8);
			m_ItemStar.Add (GameItemID.Clinic_Pill , 8);
			m_ItemStar.Add (GameItemID.Clinic_Zoom , 20);
			m_ItemStar.Add (GameItemID.spa_brush, 16);
			m_ItemStar.Add (GameItemID.spa_soap , 25);
			m_ItemStar.Add (GameItemID.spa_nozzle, 25);
			m_ItemStar.Add (GameItemID.spa_towel, 18);
			m_ItemStar.Add (GameItemID.spa_perfume , 16);

			// Each scene's arrays are ordered by completion count, and values fall as the count
			// rises, e.g. 17, 13, 10, 5 for Dress when Released.
			m_SceneStarValue = new Dictionary<GameSceneID, List<SceneStarValue>> ();
			m_SceneStarValue.Add (GameSceneID.Singroom, new List<SceneStarValue> () {
				new SceneStarValue (SceneStarState.Released, new int[] { 13, 9, 6, 4 }),
			});
			m_SceneStarValue.Add (GameSceneID.Dress, new List<SceneStarValue> () {
				new SceneStarValue (SceneStarState.Released, new int[] { 17, 13, 10, 5 }),
				new SceneStarValue (SceneStarState.RV, new int[] { 35, 25, 20, 18 }),
				new SceneStarValue (SceneStarState.Reward, new int[] { 50, 35, 25, 20 })
			});

			// The entry for GameSceneID.None is the fallback that GetSceneStar uses for any scene
			// without its own entry.
			m_SceneStarValue.Add (GameSceneID.None, new List<SceneStarValue> () {
				new SceneStarValue (SceneStarState.Released, new int[] { 25, 20, 18, 18})
			});
		}

		/// <summary>
		/// Indices are the item numbers within each type. Top has an extra locked index 13, while
		/// the other types stop at 11.
		/// </summary>
		private void InitDressItemLock()
		{
			m_DressItemLock = new Dictionary<DressType, List<int>> ();
			m_DressItemLock.Add (DressType.Top, new List<int> (){2,5,8,11,13});
			m_DressItemLock.Add (DressType.Bottom, new List<int> (){2,5,8,11});
			m_DressItemLock.Add (DressType.Dress, new List<int> (){2,5,8,11});
			m_DressItemLock.Add (DressType.Glass, new List<int> (){2,5,8,11});
			m_DressItemLock.Add (DressType.Headdress, new List<int> (){2,5,8,11});
			m_DressItemLock.Add (DressType.Shoes, new List<int> (){2,5,8,11});
		}

		/// <summary>
		/// Every type locks the same indices, 3, 6, 9 and 12.
		/// </summary>
		private void InitDressStoreItemLock(){
			m_DressSroreItemLock = new Dictionary<DressType, List<int>> ();
			m_DressSroreItemLock.Add (DressType.Top, new List<int> (){3,6,9,12});
			m_DressSroreItemLock.Add (DressType.Bottom, new List<int> (){3,6,9,12});
			m_DressSroreItemLock.Add (DressType.Dress, new List<int> (){3,6,9,12});
			m_DressSroreItemLock.Add (DressType.Glass, new List<int> (){3,6,9,12});
			m_DressSroreItemLock.Add (DressType.Headdress, new List<int> (){3,6,9,12});
			m_DressSroreItemLock.Add (DressType.Shoes, new List<int> (){3,6,9,12});
		}

		/// <summary>
		/// Twelve sticker IDs that GetStickerItemLockStatus reports as locked.
		/// </summary>
		private void InitStickerItemLock(){
			mStickerLockList.Add (GameItemID.Sticker_star);
			mStickerLockList.Add (GameItemID.Sticker_tongue);
			mStickerLockList.Add (GameItemID.Sticker_dialog);
			mStickerLockList.Add (GameItemID.Sticker_fire);
			mStickerLockList.Add (GameItemID.Sticker_hi);
			mStickerLockList.Add (GameItemID.Sticker_lightning);
			mStickerLockList.Add (GameItemID.Sticker_no);
			mStickerLockList.Add (GameItemID.Sticker_rain);
			mStickerLockList.Add (GameItemID.Sticker_tennis);
			mStickerLockList.Add (GameItemID.Sticker_hotdog);
			mStickerLockList.Add (GameItemID.Sticker_sun);
            mStickerLockList.Add(GameItemID.Sticker_cloud);

        }

		/// <summary>
		/// The two stores are kept in separate dictionaries, so an item ID is resolved by
		/// GetItemPruductID or by GetParkItemPruductID, never by both.
		/// </summary>
		private void InitStoreData()
		{
			m_StoreSlot = new Dictionary<GameProductID, List<GameItemID>> ();
			List<GameItemID> lList = new List<GameItemID> () {
				GameItemID.Feed_001,
				GameItemID.Feed_002,
				GameItemID.Feed_003,
				GameItemID.Feed_004,
				GameItemID.Feed_005,
				GameItemID.Feed_006,
				GameItemID.Feed_007,
				GameItemID.Feed_008,
				GameItemID.Feed_009
			};
			m_StoreSlot.Add (GameProductID.AllItems, lList);

			m_ParkStoreSlot = new Dictionary<GameProductID, List<GameItemID>> ();
			List<GameItemID> lList2 = new List<GameItemID> () {
				GameItemID.Homeplay_Skate,
				GameItemID.Homeplay_Baozhi,
				GameItemID.Homeplay_Penhu,
				GameItemID.Homeplay_Phone
			};
			m_ParkStoreSlot.Add (GameProductID.Park, lList2);
		}

		/// <summary>
		/// Writes the whole count table as one JSON array of "name,count" strings, e.g.
		/// ["Feed_001,0","Feed_004,1"]. InitItemCount parses this format back.
		/// </summary>
		private void SaveCount()
		{
			int cnt = 0;
			LitJson.JsonData json = new LitJson.JsonData ();

			foreach(var kvp in m_ItemCountDic)
			{
				// The string form is split on ',' when loading, so a key that contains a comma
				// would not load back.
				string lstr = string.Format ("{0},{1}",kvp.Key.ToString(),kvp.Value.ToString());
				json.Add (lstr);
				cnt++;
			}
			// Overwrites the stored value on every call; AddItemCount calls this after each
			// change.
			recordStateModel.SetData ("GameItem_Count",json.ToJson ());
		}
		/// <summary>
		/// Used only when no saved array exists. Feed_004, Feed_005, Feed_006 and Feed_008 start at
		/// 1 and the rest at 0.
		/// </summary>
		private void InitDefalutCount()
		{
			m_ItemCountDic.Clear ();
			m_ItemCountDic.Add (GameItemID.Feed_001.ToString(),0);
			m_ItemCountDic.Add (GameItemID.Feed_002.ToString(),0);
			m_ItemCountDic.Add (GameItemID.Feed_003.ToString(),0);
			m_ItemCountDic.Add (GameItemID.Feed_004.ToString(),1);
			m_ItemCountDic.Add (GameItemID.Feed_005.ToString(),1);
			m_ItemCountDic.Add (GameItemID.Feed_006.ToString(),1);
			m_ItemCountDic.Add (GameItemID.Feed_007.ToString(),0);
			m_ItemCountDic.Add (GameItemID.Feed_008.ToString(),1);
			m_ItemCountDic.Add (GameItemID.Feed_009.ToString(),0);
		}
		/// <summary>
		/// Loads counts saved by SaveCount. If the stored JSON is not an array, it installs the
		/// defaults and saves them at once, so the next start finds an array.
		/// </summary>
		public void InitItemCount()
		{
			m_ItemCountDic = new Dictionary<string, int> ();
			// Counts are keyed by the item's enum name as a string, which is why the lookups below
			// take strings.
			string lValue = recordStateModel.GetString ("GameItem_Count");
			LitJson.JsonData json = LitJson.JsonMapper.ToObject (lValue);
			// A first run, or a value that LitJson does not read as an array, both take this
			// branch and reset every count.
			if (!json.IsArray) {
				InitDefalutCount ();
				SaveCount ();
			} else {
				// Any entries missing from the saved array stay absent. GetItemCount then returns
				// -1 for them until a save includes them.
				int cnt = json.Count;
				for (int i = 0; i < cnt; i++) {
					// ToJson on a string element returns it with JSON quotes, e.g.
					// "\"Feed_004,1\"". The quotes are stripped next.
					string str = json [i].ToJson ();
					// After this step the entry reads Feed_004,1, which Split turns into two
					// parts.
					str = str.Replace ("\"", string.Empty);
					string[] lStrArr = str.Split (',');
					// Entries that do not split into exactly two parts are skipped silently.
					if (lStrArr.Length != 2) {
						continue;		
					}
					// int.Parse throws on a non-numeric count, and Add throws if the same name
					// appears twice in the array.
					int lValue2 = int.Parse (lStrArr [1]);
					m_ItemCountDic.Add (lStrArr [0], lValue2);
				}
			}
		}

		/// <summary>
		/// Linear search over the store slots; returns the first product whose list holds the ID,
		/// or None. Any of Feed_001..Feed_009 gives AllItems.
		/// </summary>
		public GameProductID GetItemPruductID(GameItemID	ID)
		{
			foreach(var kvp in m_StoreSlot){
				if (kvp.Value.Contains(ID)) {
					return kvp.Key;		
				}
			}
			return GameProductID.None;
		}

		/// <summary>
		/// Same search over the park store only; the four Homeplay items listed in InitStoreData
		/// give Park, and all others give None.
		/// </summary>
		public GameProductID GetParkItemPruductID(GameItemID ID){
			foreach(var kvp in m_ParkStoreSlot){
				if (kvp.Value.Contains(ID)) {
					return kvp.Key;		
				}
			}
			return GameProductID.None;
		}


		/// <summary>
		/// Returns 0 for unlisted items, so callers cannot tell "no star value" apart from a value
		/// of zero.
		/// </summary>
		public int GetItemStar(GameItemID ID)
		{
			if (m_ItemStar.ContainsKey (ID)) {
				return m_ItemStar [ID];		
			}
			return 0;
		}

		/// <summary>
		/// Uses the enum name, so the string overload sees the same key that m_ItemCountDic uses.
		/// </summary>
		public void AddTempRelease(GameItemID ID)
		{
			AddTempRelease (ID.ToString ());
		}

		/// <summary>
		/// Counted items get one more unit, which is saved; any other name goes into the
		/// session-only release list.
		/// </summary>
		public void AddTempRelease(string pStr)
		{
			// Because counted names never enter m_ReleaseItemList, IsTempReleased stays false for
			// them even after this call.
			if (m_ItemCountDic.ContainsKey (pStr)) {
				AddItemCount (pStr, 1);
			} else {
				// The Contains check keeps each name in the list once, so repeated calls have no
				// further effect.
				if (!m_ReleaseItemList.Contains (pStr)) {
					m_ReleaseItemList.Add (pStr);		
				}
			}
		}

		/// <summary>
		/// Compares by enum name; it matches names added through either AddTempRelease overload.
		/// </summary>
		public bool IsTempReleased(GameItemID ID)
		{
			return m_ReleaseItemList.Contains (ID.ToString());
		}
		public bool IsTempReleased(string pStr)
		{
			return m_ReleaseItemList.Contains (pStr);
		}

		/// <summary>
		/// Looks up the star value for a scene and state from the completion count. For example,
		/// Dress with Released and a count of 6 is clamped to the last slot and gives 5, while a
		/// count of 0 gives 17.
		/// </summary>
		public int GetSceneStar(GameSceneID ID,SceneStarState _state = SceneStarState.Released)
		{
			// Reads the singleton's progress even when called on another instance.
			// GetSceneProcessData creates an empty entry for the scene if none exists.
			int lValue = Instance.GetSceneProcessData (ID).CompleteTime;
			// Scenes without their own table fall back to the None table, which has only a
			// Released entry.
			if (!m_SceneStarValue.ContainsKey (ID)) {
				ID = GameSceneID.None;
			}
			List<SceneStarValue> lList = m_SceneStarValue [ID];
			foreach(SceneStarValue _val in lList){
				if (_val.state == _state) {
					int cnt = _val.starValue.Count;
					// Clamps counts past the end to the last value, so extra completions keep the
					// lowest star value.
					if (lValue >= cnt) {
						lValue = cnt - 1;
					}
					return _val.starValue [lValue];
				}
			}
			// Reached when the scene's table has no entry for the requested state, e.g. Singroom
			// with RV.
			return 0;
		}

		/// <summary>
		/// Returns -1 for names not in the count table, so callers can tell an untracked item apart
		/// from a count of 0.
		/// </summary>
		public int GetItemCount(string pStr)
		{
			if (m_ItemCountDic.ContainsKey (pStr)) {
				return m_ItemCountDic[pStr];		
			}
			// -1 is the only negative value returned, because AddItemCount never stores below 0.
			return -1;
		}

		/// <summary>
		/// Applies a signed delta to a tracked item and saves; names not in the table are ignored
		/// and nothing is written.
		/// </summary>
		public void AddItemCount(string pStr,int count)
		{
			if (m_ItemCountDic.ContainsKey (pStr)) {
				// Clamps at zero: a count of 1 with a delta of -3 becomes 0, not -2.
				count = Mathf.Max (0, m_ItemCountDic [pStr] + count);
				m_ItemCountDic [pStr] = count;
				this.SaveCount ();
			}
		}

		/// <summary>
		/// Returns true only when the type has a list and the index is in it; types missing from
		/// the table count as unlocked.
		/// </summary>
		public bool GetDressItemLockStatus(DressType pType,int pIndex)
		{
			if (m_DressItemLock.ContainsKey (pType) && m_DressItemLock [pType].Contains (pIndex)) {
				return true;
			}
			return false;
		}

		public bool GetStickerItemLockStatus(GameItemID itemid){
			return mStickerLockList.Contains (itemid);
		}

		/// <summary>
		/// Same check against the store lock table. For example, Shoes index 6 is true here but
		/// false in GetDressItemLockStatus.
		/// </summary>
		public bool GetDressItemStoreLockStatus(DressType pType,int pIndex)
		{
			if (m_DressSroreItemLock.ContainsKey (pType) && m_DressSroreItemLock [pType].Contains (pIndex)) {
				return true;
			}
			return false;
		}

		float mDailyTimeCount = 6f;//小时
		/// <summary>
		/// Reads the time the daily present unlocks. The first call with nothing stored saves "now
		/// minus six hours", so the present can be claimed at once.
		/// </summary>
		private DateTime GetDailyPresentStartTime(){
			string lValue = recordStateModel.GetString ("DailyPresentTime");
			// The first-use branch also resets DailyPresentMessageHasShowed, so the message for
			// the first present is not treated as already shown.
			if (string.IsNullOrEmpty (lValue)) {
				DailyPresentMessageHasShowed = false;
				// The "G" format is culture-dependent, and TryParse below reads it back with the
				// current culture.
				string lnowStr = System.DateTime.Now.AddHours (-mDailyTimeCount).ToString ("G");
				recordStateModel.SetData ("DailyPresentTime", lnowStr);
			}
			// Read again so the value just written goes through the same parse path as a saved
			// one.
			lValue = recordStateModel.GetString ("DailyPresentTime");
			if (string.IsNullOrEmpty (lValue)) {
				return System.DateTime.Now;
			}
			DateTime lStartTime;
			// If parsing fails, the current time is returned, so the remaining time is zero and
			// the present counts as unlockable.
			if (!System.DateTime.TryParse (lValue, out lStartTime)) {
				return System.DateTime.Now;
			}
			return lStartTime;
		}

		/// <summary>
		/// Called after the present is claimed: it stores "now plus six hours" as the next unlock
		/// time and clears the shown flag. Set at hour 10, the stored time is 16, and at hour 13
		/// three hours remain.
		/// </summary>
		public void SetDailyPresentStartTime(){
			DailyPresentMessageHasShowed = false;
			string lnowStr = System.DateTime.Now.AddHours (mDailyTimeCount).ToString ("G");
			recordStateModel.SetData ("DailyPresentTime", lnowStr);
		}

		/// <summary>
		/// Backed by recordStateModel, not a field, so the value persists and every read goes to
		/// storage.
		/// </summary>
		public bool DailyPresentMessageHasShowed{
			get{
				return recordStateModel.GetBool("DailyPresentShowed");
			}
			set{
				// Writes only when the value changes, which avoids a storage write on repeated
				// sets.
				bool lValue=recordStateModel.GetBool ("DailyPresentShowed");
				if (lValue == value) {
					return;
				}
				recordStateModel.SetData ("DailyPresentShowed",value);
			}
		}

		/// <summary>
		/// True once the stored unlock time has passed or is exactly now. A zero span is not above
		/// 0, so it counts as unlocked.
		/// </summary>
		public bool DailyPresentCanUnlocked{
			get{
				if (this.UnlockRemainingTimeSpan.TotalSeconds > 0) {
					return false;
				}
				return true;
			}
		}

		/// <summary>
		/// Negative once the unlock time has passed. Reading it can write storage on first use,
		/// through GetDailyPresentStartTime.
		/// </summary>
		public TimeSpan UnlockRemainingTimeSpan{
			get{
				DateTime lStartTime = this.GetDailyPresentStartTime ();
				// Unlock time minus now: an unlock at 16:00 read at 13:00 gives +3 hours, and read
				// at 17:00 gives -1 hour.
				TimeSpan ret = lStartTime - System.DateTime.Now;
				return ret;
			}
		}

		public double giftTime = 6;

		//----------------------------------------------
		//  doman manager
		//-----------------------------------------------
		private static GameData _this;
		/// <summary>
		/// Created lazily on first access with the default constructor. Init is not called here, so
		/// the object's tables stay null until someone calls Init.
		/// </summary>
		public static GameData Instance{
			get{
				if(_this == null){
					_this = new GameData();
				}
				return _this;
			}
		}

		/// <summary>
		/// Builds all lookup tables. InitConsumeData needs recordStateModel already set. The other
		/// steps read only constants and field initializers, such as the CA_* animation fields that
		/// initItemsData stores.
		/// </summary>
		public void Init()
		{
			InitSceneData ();
			InitRoleData ();
			InitMesssageData ();
			InitAudioData ();
			InitConsumeData ();
			initItemsData ();
			InitDressColorData ();
			initRaceAnimsInfo ();
		}
		public bool AppIsNewInstalled{
			get;
			set;
		}

		/// <summary>
		/// 是否左手键
		/// </summary>
		private bool isLeftClick = false;
		/// <summary>
		/// 获得了奖励礼物
		/// </summary>
		private bool isGetGift = false;

		/// <summary>
		/// 当前玩家的游戏角色ID
		/// </summary>
		public GameCharacterID m_SaveCharaterID;
		/// <summary>
		/// The instance field behind the static CurCharaterID. LikeEat reads it directly and throws
		/// if it holds an ID other than the four keys in mUnlikeEat.
		/// </summary>
		private GameCharacterID m_CurCharaterID = GameCharacterID.Character_1;
		/// <summary>
		/// Static access through Instance, so it reads and writes the singleton's field wherever it
		/// is called from.
		/// </summary>
		public static GameCharacterID CurCharaterID{
			get{
				return Instance.m_CurCharaterID;
			}
			set{
				Instance.m_CurCharaterID = value;
			}
		}

		/// <summary>
		/// 写真照片保存路径
		/// </summary>
		private string coverShoot_Path = string.Empty;
		/// <summary>
		/// Static wrapper over the singleton's field; it starts as string.Empty until a caller sets
		/// it.
		/// </summary>
		public static string CoverShoot_Path{
			get{
				return Instance.coverShoot_Path;
			}
			set{
				Instance.coverShoot_Path = value;
			}
		}

		//------------------------------------------------
		//  场景id设置
		//------------------------------------------------
		private GameSceneID m_CurSceneID;
		/// <summary>
		/// Resolves lazily: while the field is None, each read looks up the loaded scene by name.
		/// An unmapped scene name stays None, so the lookup repeats on the next read.
		/// </summary>
		public GameSceneID CurSceneID{
			get{
				// After a value other than None is set or resolved, the loaded scene name is no
				// longer consulted until the field goes back to None.
				if (m_CurSceneID == GameSceneID.None) {
					m_CurSceneID = this.GetSceneID (Application.loadedLevelName);
				}
				return m_CurSceneID;
			}
			set{
				m_CurSceneID = value;	
			}
		}

		public GameSceneID lastSceneId{get;set;}

		/// <summary>
		/// Scene ID to scene name, and the reverse through GetSceneID. Filled by InitSceneData, so
		/// both directions throw before Init.
		/// </summary>
		private Dictionary<GameSceneID,string> targetSceneName;

		public List<GameItemChildID> m_ClinicXrayFinishedChildItem;
		public List<GameItemChildID> m_ClinicWormFinishedChildItem;
		
		/// <summary>
		/// The Map ID maps to the scene name "HomeSelect"; every other listed ID maps to a name
		/// matching its enum member.
		/// </summary>
		private void InitSceneData()
		{
			targetSceneName = new Dictionary<GameSceneID, string> ();
			targetSceneName.Add(GameSceneID.CoverPage,"CoverPage");
			targetSceneName.Add(GameSceneID.Map,"HomeSelect");
			targetSceneName.Add(GameSceneID.Home,"Home");
			targetSceneName.Add(GameSceneID.Clinic,"Clinic");
			targetSceneName.Add(GameSceneID.Spa,"Spa");
			targetSceneName.Add (GameSceneID.HomePlay, "HomePlay");
			targetSceneName.Add(GameSceneID.Dress, "Dress");
			targetSceneName.Add(GameSceneID.Feed, "Feed");
			targetSceneName.Add(GameSceneID.Bedroom, "Bedroom");
			targetSceneName.Add(GameSceneID.Photo, "Photo");
			targetSceneName.Add(GameSceneID.Race, "Race");
			targetSceneName.Add(GameSceneID.Contest, "Contest");
			targetSceneName.Add(GameSceneID.CoverShoot, "CoverShoot");
		}

		/// <summary>
		/// 获取场景名字
		/// </summary>
		/// <returns>The scene name.</returns>
		/// <param name="pTargetSceneId">P target scene identifier.</param>
		public string GetSceneName(GameSceneID pTargetSceneId)
		{
			// Unknown IDs, including None, fall back to CoverPage, so the result always names a
			// scene from the table.
			if (!targetSceneName.ContainsKey (pTargetSceneId)) {
				pTargetSceneId = GameSceneID.CoverPage;
			}
			return targetSceneName [pTargetSceneId];
		}

		/// <summary>
		/// Reads the field, not the CurSceneID property, so it does no lazy lookup; while the field
		/// is None it returns "CoverPage".
		/// </summary>
		public string GetCurSceneName(){
			return GetSceneName (m_CurSceneID);
		}

		/// <summary>
		/// Linear search by exact, case-sensitive name; returns the first match or None.
		/// </summary>
		public GameSceneID GetSceneID(string name)
		{
			foreach (KeyValuePair<GameSceneID,string> pair in targetSceneName) {
				if (pair.Value == name) {
					return pair.Key;
				}
			}
			return GameSceneID.None;
		}

		public void ClearSceneProcessData()
		{
			m_SceneProcessData.Clear ();
		}

		/// <summary>
		/// Never returns null: it creates and stores an empty SceneProcessData the first time each
		/// ID is asked for.
		/// </summary>
		public SceneProcessData GetSceneProcessData(GameSceneID ID)
		{
			// Since entries appear on demand, only ClearSceneProcessData removes them, and Init
			// does not touch this table.
			if(!m_SceneProcessData.ContainsKey(ID))
			{
				m_SceneProcessData.Add(ID,new SceneProcessData(ID));
			}
			return	m_SceneProcessData[ID];
		}

		/// <summary>
		/// 判断当前场景下物品是否完成任务
		/// </summary>
		/// <returns><c>true</c>, if current scene item finish was  gotten, <c>false</c> otherwise.</returns>
		/// <param name="pID">P.</param>
		public bool GetCurSceneItemFinish(GameItemID pID)
		{
			// Uses the CurSceneID property, so it may first resolve the scene from the loaded
			// scene name.
			return this.GetSceneProcessData (this.CurSceneID).IsItemCompleted (pID);
		}

		/// <summary>
		/// 设置当前场景下物品完成任务
		/// </summary>
		/// <param name="pID">P.</param>
		public void SetCurSceneItemFinish(GameItemID pID)
		{
			// Records the item against the current scene's progress, creating the scene entry if
			// needed.
			this.GetSceneProcessData (this.CurSceneID).AddItem (pID);
		}


		/// <summary>
		/// Overwrites SceneValue rather than adding to it, and creates the scene entry if it is
		/// missing.
		/// </summary>
		public void SetStatusCount (GameSceneID ID, int Count)
		{
			GetSceneProcessData (ID).SceneValue = Count;
		}

		/// <summary>
		/// Static wrapper over the singleton's field; it is false until set.
		/// </summary>
		public static bool IsLeftClick
		{
			get
			{
				return Instance.isLeftClick;
			}
			set
			{
				Instance.isLeftClick = value;
			}
		}

		public static bool IsGetGift
		{
			get
			{
				return Instance.isGetGift;
			}
			set
			{
				Instance.isGetGift = value;
			}
		}

		/// <summary>
		/// Built by the field initializer and cleared by initItemsData, so repeated Init calls
		/// refill it without duplicate-key errors.
		/// </summary>
		private	Dictionary<GameItemID,CCButtonAniData>	mButtonAniData = new Dictionary<GameItemID, CCButtonAniData>();

		/// <summary>
		/// The clear must come before the fills, because each fill uses Dictionary.Add.
		/// </summary>
		private	void	initItemsData(){
			mButtonAniData.Clear ();
			initFeedItemsData ();
			InitHomeplayItemsData ();
			InitBedroomItemsData ();
		}

		/// <summary>
		/// Returns null for items without button animation data; callers must check before use.
		/// </summary>
		public	CCButtonAniData	GetButtonAniData(GameItemID pID){
			if (mButtonAniData.ContainsKey (pID)) {
				return	mButtonAniData [pID];
			}
			return	null;
		}

		/// <summary>
		/// Each entry pairs a display name with one of the CA_* fields below. Those fields already
		/// hold values when Init runs, because field initializers run at construction.
		/// </summary>
		private void InitHomeplayItemsData(){
			CCButtonAniData aniData;
			aniData = new CCButtonAniData ();
			aniData.itemName = "homeplay@baozhi";
			aniData.charactor_data = CA_Homeplay_Baozhi;
			mButtonAniData.Add (GameItemID.Homeplay_Baozhi, aniData);

			aniData = new CCButtonAniData ();
			aniData.itemName = "homeplay@juanzhi";
			aniData.charactor_data = CA_Homeplay_Juanzhi;
			mButtonAniData.Add (GameItemID.Homeplay_Juanzhi, aniData);

			aniData = new CCButtonAniData ();
			aniData.itemName = "homeplay@penhu";
			aniData.charactor_data = CA_Homeplay_Penhu;
			mButtonAniData.Add (GameItemID.Homeplay_Penhu, aniData);

			aniData = new CCButtonAniData ();
			aniData.itemName = "park_dogbones";
			aniData.charactor_data = CA_Homeplay_Phone_01;
			mButtonAniData.Add (GameItemID.Homeplay_Phone_01, aniData);

			aniData = new CCButtonAniData ();
			aniData.itemName = "park_dogbones01";
			aniData.charactor_data = CA_Homeplay_Phone_02;
			mButtonAniData.Add (GameItemID.Homeplay_Phone_02, aniData);

			aniData = new CCButtonAniData ();
			aniData.itemName = "park_radio";
			aniData.charactor_data = CA_Homeplay_Shouyinji;
			mButtonAniData.Add (GameItemID.Homeplay_Shouyinji, aniData);

			aniData = new CCButtonAniData ();
			aniData.itemName = "park@skateboard";
			aniData.charactor_data = CA_Homeplay_Skate;
			mButtonAniData.Add (GameItemID.Homeplay_Skate, aniData);

			aniData = new CCButtonAniData ();
			aniData.itemName = "park_flyingdisk";
			aniData.charactor_data = CA_Homeplay_TV_01;
			mButtonAniData.Add (GameItemID.Homeplay_TV_01, aniData);

			aniData = new CCButtonAniData ();
			aniData.itemName = "park_flyingdisk01a";
			aniData.charactor_data = CA_Homeplay_TV_02;
			mButtonAniData.Add (GameItemID.Homeplay_TV_02, aniData);

			aniData = new CCButtonAniData ();
			aniData.itemName = "homeplay@xiezi";
			aniData.charactor_data = CA_Homeplay_Xiezi;
			mButtonAniData.Add (GameItemID.Homeplay_Xiezi, aniData);
		}

		/// <summary>
		/// The two blanket items share CA_Bedroom_Blanket_Down, and the toys and radios also share
		/// one animation per pair.
		/// </summary>
		private void InitBedroomItemsData(){
			CCButtonAniData aniData;
			aniData = new CCButtonAniData ();
			aniData.itemName = "bedroom@blanket01";
			aniData.charactor_data = CA_Bedroom_Blanket_Down;
			mButtonAniData.Add (GameItemID.Bedroom_blanket_001, aniData);

			aniData = new CCButtonAniData ();
			aniData.itemName = "bedroom@blanket02";
			aniData.charactor_data = CA_Bedroom_Blanket_Down;
			mButtonAniData.Add (GameItemID.Bedroom_blanket_002, aniData);

			aniData = new CCButtonAniData ();
			aniData.itemName = "bedroom@nipple";
			aniData.charactor_data = CA_Bedroom_Nipple;
			mButtonAniData.Add (GameItemID.Bedroom_nipple, aniData);

			aniData = new CCButtonAniData ();
			aniData.itemName = "bedroom@toys01";
			aniData.charactor_data = CA_Bedroom_Toys;
			mButtonAniData.Add (GameItemID.Bedroom_toys_001, aniData);

			aniData = new CCButtonAniData ();
			aniData.itemName = "bedroom@toys02";
			aniData.charactor_data = CA_Bedroom_Toys;
			mButtonAniData.Add (GameItemID.Bedroom_toys_002, aniData);

			aniData = new CCButtonAniData ();
			aniData.itemName = "bedroom@clock";
			aniData.charactor_data = CA_Bedroom_Clock;
			mButtonAniData.Add (GameItemID.Bedroom_alarm_clock, aniData);

			aniData = new CCButtonAniData ();
			aniData.itemName = "bedroom@radio01";
			aniData.charactor_data = CA_Bedroom_Radio;
			mButtonAniData.Add (GameItemID.Bedroom_radio_001, aniData);

			aniData = new CCButtonAniData ();
			aniData.itemName = "bedroom@radio02";
			aniData.charactor_data = CA_Bedroom_Radio;
			mButtonAniData.Add (GameItemID.Bedroom_radio_002, aniData);
		}

		/// <summary>
		/// Only Feed_003 and Feed_006 get animation data; other feed items return null from
		/// GetButtonAniData.
		/// </summary>
		private void initFeedItemsData(){
			AddAniData (GameItemID.Feed_003, "feed_like_02", CA_Feed_02);
			AddAniData (GameItemID.Feed_006, "feed_like_06", CA_Feed_06);
		}

		/// <summary>
		/// Uses Add, so adding the same ID twice throws ArgumentException.
		/// </summary>
		private void AddAniData(GameItemID ID,string itemName,CCAnimationData data)
		{
			CCButtonAniData lData = new CCButtonAniData ();
			lData.itemName = itemName;
			lData.charactor_data = data;
			mButtonAniData.Add (ID, lData);
		}

		//--------------------------------
		// 手机消息
		//-------------------------------
		private void InitMesssageData()
		{
			// Clears any pending message when Init runs.
			_CurMsg = PhoneMsgType.None;
		}
		private PhoneMsgType _CurMsg;
		/// <summary>
		/// True while a message is pending; reading it does not consume the message, unlike
		/// useCurMsg.
		/// </summary>
		public bool hasMsg
		{
			get{ 
				if (_CurMsg != PhoneMsgType.None) {
					return true;
				} else {
					return false;
				}
			}
		}
		/// <summary>
		/// Keeps the more important pending message: a new value replaces the current one only if
		/// it is not lower, except within the 100–199 band.
		/// </summary>
		public PhoneMsgType	curMsg
		{
			get{
				return _CurMsg;
			}
			set{ 
				//解决专属电话提示  始终有的BUG。
				if ((Mathf.Clamp((int)value, 100, 199) == (int)value) && (Mathf.Clamp((int)_CurMsg, 100, 199) == (int)_CurMsg)) {
					_CurMsg = value;
				} else if (_CurMsg <= value) {
					_CurMsg = value;
				}
			}
		}
		/// <summary>
		/// A read-once accessor: it returns the pending message and resets it to None, so a second
		/// read gives None.
		/// </summary>
		public PhoneMsgType	useCurMsg
		{
			get{
				PhoneMsgType lRet = _CurMsg;
				_CurMsg = PhoneMsgType.None;
				return lRet;
			}
		}

		/// <summary>
		/// Distinct scenes where the rating prompt was recorded; it is held in memory only and
		/// reset by ClearRateusLimitData.
		/// </summary>
		private List<GameSceneID> RateusSceneList = new List<GameSceneID> ();
		private int rateusSceneNumberLimit = 3;
		/// <summary>
		/// True once three distinct scenes are recorded; repeats are not counted, because
		/// AddRateusSceneList skips duplicates.
		/// </summary>
		public bool FinishRateusShowedLimit()
		{
			if (RateusSceneList.Count >= rateusSceneNumberLimit) {
				return true;
			}
			return false;
		}

		public void AddRateusSceneList(GameSceneID pSceneID){
			if(RateusSceneList.Contains(pSceneID)){
				return;
			}
			RateusSceneList.Add (pSceneID);
		}
		public void ClearRateusLimitData()
		{
			RateusSceneList.Clear ();
		}

		//---------------------------------------
		//  role name
		//--------------------------------------
		private GameCharacterTypes mCurRole  = GameCharacterTypes.Ada;
		/// <summary>
		/// Plain field access; changing it also changes which role CurRoleName(false) avoids.
		/// </summary>
		public GameCharacterTypes curRole
		{
			get{
				return mCurRole;
			}
			set{
				mCurRole = value;
			}
		}
		/// <summary>
		/// With true it returns the current role's name. With false it returns the name of a
		/// randomly picked different role.
		/// </summary>
		public string CurRoleName(bool pIsCur)
		{
			if (pIsCur) {
				return mCurRole.ToString();
			} else {
				GameCharacterTypes type = GameCharacterTypes.None;
				// Retries until the pick is neither None nor the current role, so with four roles
				// it returns one of the other three, each equally likely.
				while (type == GameCharacterTypes.None || type == mCurRole) {
					// Integer Random.Range excludes its maximum, so this draws 1 to 4.
					type = (GameCharacterTypes)UnityEngine.Random.Range(1, 5);
				}
				return type.ToString();
			}
		}

		/// <summary>
		/// Picks the skin colour from the singleton's character ID, not from curRole. The two are
		/// separate fields and can disagree.
		/// </summary>
		public Color CurRoleSkinColor(){
			switch (CurCharaterID) {
			case GameCharacterID.Character_1:
				return CCTool.Color255To1 (212,190,167,255);
			case GameCharacterID.Character_2:
				return CCTool.Color255To1 (139,129,108,255);
			case GameCharacterID.Character_3:
				return CCTool.Color255To1 (246,220,220,255);
			case GameCharacterID.Character_4:
				return CCTool.Color255To1 (217,187,173,255);
			}
			// Any ID other than the four listed gets the Character_1 colour.
			return CCTool.Color255To1 (212,190,167,255);
		}

		/// <summary>
		/// Fills the per-character tables; the calls do not depend on one another.
		/// </summary>
		private void InitRoleData(){
			this.InitDesignDressData ();
			this.InitDesignfaceliftFata ();
			this.InitDesignColorInfos ();
			this.InitMegaMapping ();

			this.InitUnLikeEat ();
		}

		/// <summary>
		/// Character → food items that character rejects; Character_1 has an empty list and rejects
		/// nothing.
		/// </summary>
		private Dictionary<GameCharacterID,List<GameItemID>> mUnlikeEat;
		private void InitUnLikeEat(){
			mUnlikeEat = new Dictionary<GameCharacterID, List<GameItemID>> ();
			mUnlikeEat.Add (GameCharacterID.Character_1, new List<GameItemID>());
			mUnlikeEat.Add (GameCharacterID.Character_2, new List<GameItemID>(){
				GameItemID.Feed_002,GameItemID.Feed_004,GameItemID.Feed_007
			});
			mUnlikeEat.Add (GameCharacterID.Character_3, new List<GameItemID>(){
				GameItemID.Feed_008,GameItemID.Feed_009
			});
			mUnlikeEat.Add (GameCharacterID.Character_4, new List<GameItemID>(){
				GameItemID.Feed_001,GameItemID.Feed_002,GameItemID.Feed_004,GameItemID.Feed_007
			});
		}

		/// <summary>
		/// 测试道具是否喜欢该角色
		/// </summary>
		/// <returns><c>true</c>, if like eat was liked, <c>false</c> otherwise.</returns>
		/// <param name="pID">P I.</param>
		public bool LikeEat(GameItemID pID){
			// Indexes with the dictionary indexer, so a character ID missing from the table throws
			// KeyNotFoundException instead of returning true.
			if(mUnlikeEat[m_CurCharaterID].Contains(pID)){
				return false;
			}
			return true;
		}

		//------------------------------------
		//  道具界面数据缓存
		//-----------------------------------

		/// <summary>
		/// 默认衣物数据
		/// </summary>
		private Dictionary<GameCharacterTypes,string[]>	mGameDesignDressInfos;
		/// <summary>
		/// On a miss it logs an error and returns an empty array rather than null, so callers can
		/// still loop over it.
		/// </summary>
		public	string[]	GameDesignDressInfos(GameCharacterTypes pTypes){
			if (mGameDesignDressInfos.ContainsKey(pTypes)) {
				return mGameDesignDressInfos [pTypes];
			}
			// Logged as an error but not thrown; the game continues with no default dress parts.
			Debug.LogError ("can't find " + pTypes);
			return new string[]{};
		}

		/// <summary>
		/// Each array lists the part names of one character's default look. The first three entries
		/// are the same for all four characters.
		/// </summary>
		private void InitDesignDressData(){
			mGameDesignDressInfos = new Dictionary<GameCharacterTypes, string[]> ();

			mGameDesignDressInfos.Add (GameCharacterTypes.Ada, new string[] {
				"model_basic_001_body_001" ,"model_basic_001_head_001" , "model_makeup_001_eyelash_001","model_makeup_001_eyebrow_017","model_makeup_001_eyecolor_017","dressup_hair_item_016",
				"dressup_shoes_item_005","dressup_tops_item_006","dressup_bottoms_item_007"
			});

			mGameDesignDressInfos.Add (GameCharacterTypes.Bella, new string[] {
				"model_basic_001_body_001" ,"model_basic_001_head_001" , "model_makeup_001_eyelash_001","model_makeup_001_eyebrow_016",
				"model_makeup_001_eyecolor_004","dressup_hair_item_003", "dressup_shoes_item_022","dressup_dress_item_006"
			});

			mGameDesignDressInfos.Add (GameCharacterTypes.Kelly, new string[] {
				"model_basic_001_body_001" ,"model_basic_001_head_001" , "model_makeup_001_eyelash_001","model_makeup_001_eyebrow_010",
				"model_makeup_001_eyecolor_016","dressup_hair_item_011", "dressup_shoes_item_019","dressup_dress_item_018"
			});

			mGameDesignDressInfos.Add (GameCharacterTypes.Regina, new string[] {
				"model_basic_001_body_001" ,"model_basic_001_head_001" , "model_makeup_001_eyelash_001","model_makeup_001_eyebrow_004",
				"model_makeup_001_eyecolor_003","dressup_hair_item_007", "dressup_shoes_item_002","dressup_dress_item_009"
			});
				
		}

		/// <summary>
		/// Searches every character's list, so a part counts as default if any character uses it,
		/// e.g. "model_basic_001_body_001".
		/// </summary>
		public bool IsDefaultDress(string pDressId)
		{
			foreach(var kvp in mGameDesignDressInfos){
				for(int i=0;i<kvp.Value.Length;i++){
					if (kvp.Value [i] == pDressId) {
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// 表情修改
		/// </summary>
		private Dictionary<GameCharacterTypes,Dictionary<RoleMegaTypes,float[]>>	mGameDesignFaceliftInfos;
		/// <summary>
		/// On a miss it logs an error and returns a new empty dictionary, not null.
		/// </summary>
		public	Dictionary<RoleMegaTypes,float[]> GameDesignFaceliftInfos(GameCharacterTypes pTypes){
			if (mGameDesignFaceliftInfos.ContainsKey(pTypes)) {
				return mGameDesignFaceliftInfos [pTypes];
			}
			Debug.LogError ("can't find " + pTypes);
			return new Dictionary<RoleMegaTypes, float[]> ();
		}

		/// <summary>
		/// The four characters differ only in which of the three float slots is 100. That slot is
		/// the same for every face part within a character.
		/// </summary>
		private void InitDesignfaceliftFata(){
			mGameDesignFaceliftInfos = new Dictionary<GameCharacterTypes, Dictionary<RoleMegaTypes, float[]>> ();
			Dictionary<RoleMegaTypes,float[]>	list = null;
			list = new Dictionary<RoleMegaTypes, float[]> ();
			list.Add (RoleMegaTypes.Head, new float[]{ 0, 0, 0 });
			list.Add (RoleMegaTypes.Eyecolor, new float[]{ 0, 0, 0 });
			list.Add (RoleMegaTypes.Eyebrow, new float[]{ 0, 0, 0 });
			list.Add (RoleMegaTypes.Eyelash, new float[]{ 0, 0, 0 });
			mGameDesignFaceliftInfos.Add (GameCharacterTypes.Ada, list);

			list = new Dictionary<RoleMegaTypes, float[]> ();
			list.Add (RoleMegaTypes.Head, new float[]{ 100, 0, 0 });
			list.Add (RoleMegaTypes.Eyecolor, new float[]{ 100, 0, 0 });
			list.Add (RoleMegaTypes.Eyebrow, new float[]{ 100, 0, 0 });
			list.Add (RoleMegaTypes.Eyelash, new float[]{ 100, 0, 0 });
			mGameDesignFaceliftInfos.Add (GameCharacterTypes.Bella, list);

			list = new Dictionary<RoleMegaTypes, float[]> ();
			list.Add (RoleMegaTypes.Head, new float[]{ 0, 100, 0 });
			list.Add (RoleMegaTypes.Eyecolor, new float[]{ 0, 100, 0 });
			list.Add (RoleMegaTypes.Eyebrow, new float[]{ 0, 100, 0 });
			list.Add (RoleMegaTypes.Eyelash, new float[]{ 0, 100, 0 });
			mGameDesignFaceliftInfos.Add (GameCharacterTypes.Kelly, list);

			list = new Dictionary<RoleMegaTypes, float[]> ();
			list.Add (RoleMegaTypes.Head, new float[]{ 0, 0, 100 });
			list.Add (RoleMegaTypes.Eyecolor, new float[]{ 0, 0, 100 });
			list.Add (RoleMegaTypes.Eyebrow, new float[]{ 0, 0, 100 });
			list.Add (RoleMegaTypes.Eyelash, new float[]{ 0, 0, 100 });
			mGameDesignFaceliftInfos.Add (GameCharacterTypes.Regina, list);
		}

		/// <summary>
		/// 皮肤颜色
		/// </summary>
		private Dictionary<GameCharacterTypes,Color>					mGameDesignColorInfosByColor;
		/// <summary>
		/// A second skin table keyed the same way, giving resource paths per body part instead of a
		/// colour.
		/// </summary>
		private Dictionary<GameCharacterTypes,Dictionary<RoleMegaTypes,string>>	mGameDesignColorInfosByTexture;
		public	Color GameDesignSkinColorByColor(GameCharacterTypes pType){
			if (mGameDesignColorInfosByColor.ContainsKey (pType)) {
				return mGameDesignColorInfosByColor [pType];
			}
			Debug.LogError ("can't find");
			return Color.white;
		}

		/// <summary>
		/// Unlike the other Design lookups, this one returns null on a miss, so callers must
		/// null-check.
		/// </summary>
		public	Dictionary<RoleMegaTypes,string> GameDesignSkinColorByTexture(GameCharacterTypes pType){
			if (mGameDesignColorInfosByTexture.ContainsKey (pType)) {
				return mGameDesignColorInfosByTexture [pType];
			}
			Debug.LogError ("can't find");
			return null;
		}

		/// <summary>
		/// The colour table and the texture table are filled for the same four characters, so a key
		/// found in one is found in the other.
		/// </summary>
		private void InitDesignColorInfos(){
			mGameDesignColorInfosByColor = new Dictionary<GameCharacterTypes, Color> ();
			mGameDesignColorInfosByColor.Add (GameCharacterTypes.Ada, Color.black);
			mGameDesignColorInfosByColor.Add (GameCharacterTypes.Bella, Color.red);
			mGameDesignColorInfosByColor.Add (GameCharacterTypes.Kelly, Color.green);
			mGameDesignColorInfosByColor.Add (GameCharacterTypes.Regina, Color.blue);
			mGameDesignColorInfosByTexture = new Dictionary<GameCharacterTypes, Dictionary<RoleMegaTypes, string>> ();
			Dictionary<RoleMegaTypes,string>	list = null;
			list = new Dictionary<RoleMegaTypes, string>();
			list.Add(RoleMegaTypes.Body,"Skin/body_000");
			list.Add(RoleMegaTypes.Head,"Skin/head_000");
			mGameDesignColorInfosByTexture.Add(GameCharacterTypes.Ada, list);
			list = new Dictionary<RoleMegaTypes, string>();
			list.Add(RoleMegaTypes.Body,"Skin/body_001");
			list.Add(RoleMegaTypes.Head,"Skin/head_001");
			mGameDesignColorInfosByTexture.Add (GameCharacterTypes.Bella, list);
			list = new Dictionary<RoleMegaTypes, string>();
			list.Add(RoleMegaTypes.Body,"Skin/body_002");
			list.Add(RoleMegaTypes.Head,"Skin/head_002");
			mGameDesignColorInfosByTexture.Add (GameCharacterTypes.Kelly, list);
			list = new Dictionary<RoleMegaTypes, string>();
			list.Add(RoleMegaTypes.Body,"Skin/body_003");
			list.Add(RoleMegaTypes.Head,"Skin/head_003");
			mGameDesignColorInfosByTexture.Add(GameCharacterTypes.Regina, list);
		}

		/// <summary>
		/// 试装装备映射
		/// </summary>
		/// <param name="pType">P type.</param>
		private Dictionary<RoleMegaTypes,string> mMegaMapping;
		/// <summary>
		/// Returns the part's name prefix in lower case; on a miss it logs an error and returns an
		/// empty string.
		/// </summary>
		public string MegaMapping(RoleMegaTypes pType){
			if(mMegaMapping.ContainsKey(pType)){
				return mMegaMapping [pType].ToLower ();
			}
			Debug.LogError ("can't find");
			return string.Empty;
		}

		/// <summary>
		/// Only the four face parts are mapped; Body, used by the texture table, has no prefix
		/// here.
		/// </summary>
		private void InitMegaMapping()
		{
			mMegaMapping = new Dictionary<RoleMegaTypes, string> ();
			mMegaMapping.Add (RoleMegaTypes.Head, "head_");
			mMegaMapping.Add (RoleMegaTypes.Eyecolor, "eyecolor_");
			mMegaMapping.Add (RoleMegaTypes.Eyebrow, "eyebrow_");
			mMegaMapping.Add (RoleMegaTypes.Eyelash, "eyelash_");
		}

		/// <summary>
		/// Returns true for every ID; no stored state is consulted.
		/// </summary>
		public bool IsRoleReleased(GameCharacterID ID)
		{
			return true;
		}

		/// <summary>
		/// The last two results of IsMyBooGertAward, as 1 for true and 0 for false; both start at
		/// 0.
		/// </summary>
		private int oneFontResult,towFontResult;
		/// <summary>
		/// Random award roll, true with a 40% chance, that never gives three equal results in a
		/// row. Starting from two zeros, the first call is always true; after that, two equal
		/// results force the opposite.
		/// </summary>
		public bool IsMyBooGertAward
		{
			get
			{
				bool isTure = false;
				// Equal history means the last two results matched, so the roll is skipped and the
				// opposite result is forced.
				if (oneFontResult == towFontResult) {
					// Two false results (0) force true, and two true results (1) force false.
					isTure = oneFontResult == 0 ? true : false;
					oneFontResult = towFontResult;
					towFontResult = isTure ? 1 : 0;
					return isTure;
				}
				// Integer Range(0,5) gives 0 to 4, so num < 2 is true for 2 of 5 values, a 40%
				// chance.
				int num = UnityEngine.Random.Range (0, 5);
				if (num < 2) {
					isTure = true;
				} else {
					isTure = false;
				}
				// Shifts the history: the older slot takes the previous result, and the newer slot
				// takes this one.
				oneFontResult = towFontResult;
				towFontResult = isTure ? 1 : 0;
				return isTure;
			}
		}

		public bool IsFeedFinish;
		public List<TallenorAssetData> listPhotoImageData;
		public bool IsTakePhotoOpen;

		private void InitPhotoStudioData(){
		}

		public int PhotoStudioCenterImageIndex{get;set;}

		private bool _needGuide;
		/// <summary>
		/// The getter reads the persisted "Guide_Race" flag and ignores _needGuide. The setter can
		/// only turn the guide off.
		/// </summary>
		public bool mNeedGuide{
			get{
				return GameMainController.Record.GetGuideEnale ("Guide_Race");
			}
			set{
				_needGuide = value;
				// Setting true writes nothing, so a guide already disabled in the record stays
				// disabled.
				if(!_needGuide){
					GameMainController.Record.SetGuideEnable ("Guide_Race",false);
				}
			}
		}

		private bool mIsFirstEnterRaceScene = false;
		/// <summary>
		/// Stored in PlayerPrefs as an int: 0, or a missing key, means first entry, and 1 means
		/// already entered.
		/// </summary>
		public	bool isFirstEnterRaceScene
		{
			get{
				// The first read writes 0, so a fresh install reports true until the setter stores
				// 1.
				if (!UnityEngine.PlayerPrefs.HasKey ("_IsFristEnterRace")) {
					UnityEngine.PlayerPrefs.SetInt ("_IsFristEnterRace", 0);
				}
				// Uses <= 0, so any non-positive stored value also counts as a first entry.
				mIsFirstEnterRaceScene = UnityEngine.PlayerPrefs.GetInt ("_IsFristEnterRace") <=0 ? true : false;
				
				return mIsFirstEnterRaceScene;
			}
			// Writes PlayerPrefs without calling Save; the value is in PlayerPrefs right away, and
			// Unity decides when it is written to disk.
			set{
				mIsFirstEnterRaceScene = value;
				if(value){
					UnityEngine.PlayerPrefs.SetInt ("_IsFristEnterRace", 0);
				}else{
					UnityEngine.PlayerPrefs.SetInt ("_IsFristEnterRace", 1);
				}
			}
		}

		/////////////////////////////////////////////////
		///////// Animation data
		/////////////////////////////////////////////////

		//基础动画数据
		public CCAnimationData CA_Basic_Pose_01 = new CCAnimationData ("pose01", "2.04",WrapMode.ClampForever);			//Pose_1
		/// <summary>
		/// Each descriptor takes an animation name, a string id in the same form as the
		/// dicCharacterAnimAudio values (empty where none is given), and a Unity WrapMode.
		/// ClampForever holds the last frame, and Loop repeats.
		/// </summary>
		public CCAnimationData CA_Basic_Pose_02 = new CCAnimationData ("pose02", "2.05",WrapMode.ClampForever);			//Pose_2
		public CCAnimationData CA_Basic_Pose_03 = new CCAnimationData ("pose03", "2.06",WrapMode.ClampForever);			//Pose_3
		public CCAnimationData CA_Basic_Pose_04 = new CCAnimationData ("pose04", "2.07",WrapMode.ClampForever);			//Pose_4
		public CCAnimationData CA_Basic_Pose_05 = new CCAnimationData ("pose05", "2.08",WrapMode.ClampForever);			//Pose_5
		public CCAnimationData CA_Basic_Standby_01 = new CCAnimationData ("standby", "2.09",WrapMode.ClampForever);		//standby
		public CCAnimationData CA_Basic_Standby_02 = new CCAnimationData ("standby2", "2.10",WrapMode.ClampForever);		//standby2
		public CCAnimationData CA_Hit_Head = new CCAnimationData ("hit_head", "2.01",WrapMode.ClampForever);				//hit_head
		public CCAnimationData CA_Hit_Foot_L = new CCAnimationData ("foot_left", "2.03",WrapMode.ClampForever);			//foot_left
		public CCAnimationData CA_Hit_Foot_R = new CCAnimationData ("foot_right", "2.03",WrapMode.ClampForever);		//foot_right
		public CCAnimationData CA_Touch = new CCAnimationData ("touch_body", "2.02",WrapMode.ClampForever);					//TouchAni
		public CCAnimationData CA_Walk = new CCAnimationData ("walk", string.Empty,WrapMode.Loop);					//walk

		/// <summary>
		/// Built at construction like the other CA_* fields, so these are available before Init,
		/// unlike the race descriptors below.
		/// </summary>
		public CCAnimationData CA_CoverPage = new CCAnimationData ("start", "2.12",WrapMode.ClampForever);				//启动界面动画

		//游戏管理器动画
		public CCAnimationData CA_CS_Pose = new CCAnimationData ("pose05", string.Empty,WrapMode.ClampForever);

		//SPA动画数据
		public CCAnimationData CA_SPA_Touch = new CCAnimationData ("spa_hit", "2.01",WrapMode.ClampForever);				//Spa_Hit
		public CCAnimationData CA_SPA_Smile = new CCAnimationData ("spa_smile", "2.11",WrapMode.ClampForever);			//Spa_Smile
		public CCAnimationData CA_SPA_Shuaitou = new CCAnimationData ("spa_water", "2.14",WrapMode.ClampForever);		//SPA_ShuaiTou
		public CCAnimationData CA_SPA_Standby01 = new CCAnimationData ("spa_standby01", string.Empty,WrapMode.ClampForever);
		public CCAnimationData CA_SPA_Standby02 = new CCAnimationData ("spa_standby02", "2.15",WrapMode.ClampForever);		//SPA_Standby02
		/// <summary>
		/// Uses Loop, unlike the other SPA clips, so it repeats until another animation replaces
		/// it.
		/// </summary>
		public CCAnimationData CA_SPA_Xizao = new CCAnimationData ("spa_wash", "2.13",WrapMode.Loop);					//SPA_XiZao
		public CCAnimationData CA_SPA_Win = new CCAnimationData("spa_win", "2.16", WrapMode.ClampForever);
		public CCAnimationData CA_SPA_Win_Loop = new CCAnimationData("spa_win0", string.Empty, WrapMode.Loop);
		//医院动画
		public CCAnimationData CA_Clinic_Chiyao = new CCAnimationData ("hospital_chiyao", "2.17",WrapMode.ClampForever);		//diagnosis
		public CCAnimationData CA_Clinic_Touch = new CCAnimationData ("hospital_hit", "2.01",WrapMode.ClampForever);			//diagnosis
		public CCAnimationData CA_Clinic_Pain01 = new CCAnimationData ("hospital_pain01", "2.18",WrapMode.ClampForever);		//pain01
		public CCAnimationData CA_Clinic_Pain02 = new CCAnimationData ("hospital_pain02", "2.19",WrapMode.ClampForever);		//pain02
		public CCAnimationData CA_Clinic_Smile = new CCAnimationData ("hospital_smile", "2.11",WrapMode.ClampForever);			//smile
		public CCAnimationData CA_Clinic_Standby01 = new CCAnimationData ("hospital_standby01", string.Empty,WrapMode.ClampForever);	//standby_01
		public CCAnimationData CA_Clinic_Standby02 = new CCAnimationData ("hospital_standby02", string.Empty,WrapMode.ClampForever);	//standby_02
		public CCAnimationData CA_Clinic_Thermometer = new CCAnimationData ("hospital_thermometer", string.Empty,WrapMode.ClampForever);	//thermometer
		public CCAnimationData CA_Clinic_win = new CCAnimationData ("hospital_win", "2.20",WrapMode.Loop);				//win
		//喂食动画
		public CCAnimationData CA_Feed_Standby = new CCAnimationData ("kitchen_standby01", string.Empty,WrapMode.ClampForever);		//standby1
		public CCAnimationData CA_Feed_Standby_02 = new CCAnimationData ("kitchen_standby02", "2.21",WrapMode.ClampForever);			//standby2
		public CCAnimationData CA_Feed_02 = new CCAnimationData ("kitchen_steak", "2.26",WrapMode.ClampForever);
		public CCAnimationData CA_Feed_04 = new CCAnimationData ("kitchen_milk", "2.22",WrapMode.ClampForever);
		public CCAnimationData CA_Feed_05 = new CCAnimationData ("kitchen_chickenleg", "2.23",WrapMode.ClampForever);
		public CCAnimationData CA_Feed_06 = new CCAnimationData ("kitchen_sausage", "2.25",WrapMode.ClampForever);
		public CCAnimationData CA_Feed_10 = new CCAnimationData ("kitchen_food", "2.24",WrapMode.ClampForever);
		public CCAnimationData CA_Feed_Smile = new CCAnimationData ("feed_smile", "2.11", WrapMode.ClampForever);
		public CCAnimationData CA_Feed_XianJie = new CCAnimationData ("feed_win", "2.27",WrapMode.ClampForever);
		public CCAnimationData CA_Feed_Touch = new CCAnimationData ("kitchen_click_on_the", "2.01",WrapMode.ClampForever);
		//唱歌动画
		public CCAnimationData CA_Sing_01 = new CCAnimationData ("sing_01", string.Empty,WrapMode.ClampForever);
		public CCAnimationData CA_Sing_02 = new CCAnimationData ("sing_02", string.Empty,WrapMode.ClampForever);
		public CCAnimationData CA_Sing_02_start = new CCAnimationData ("sing_02_start", string.Empty,WrapMode.ClampForever);
		public CCAnimationData CA_Sing_02_loop = new CCAnimationData ("sing_02_loop", string.Empty,WrapMode.ClampForever);
		public CCAnimationData CA_Sing_02_end = new CCAnimationData ("sing_02_end", string.Empty,WrapMode.ClampForever);
		public CCAnimationData CA_Sing_03 = new CCAnimationData ("sing_03", string.Empty,WrapMode.ClampForever);
		public CCAnimationData CA_Sing_03_start = new CCAnimationData ("sing_03_start", string.Empty,WrapMode.ClampForever);
		public CCAnimationData CA_Sing_03_loop = new CCAnimationData ("sing_03_loop", string.Empty,WrapMode.ClampForever);
		public CCAnimationData CA_Sing_03_end = new CCAnimationData ("sing_03_end", string.Empty,WrapMode.ClampForever);
		public CCAnimationData CA_Sing_Listen = new CCAnimationData ("sing_listen", string.Empty,WrapMode.ClampForever);
		public CCAnimationData CA_Sing_Listen_Start = new CCAnimationData ("sing_listen_start", string.Empty,WrapMode.ClampForever);
		public CCAnimationData CA_Sing_Listen_Loop = new CCAnimationData ("sing_listen_loop", string.Empty,WrapMode.ClampForever);
		public CCAnimationData CA_Sing_Listen_End = new CCAnimationData ("sing_listen_end", string.Empty,WrapMode.ClampForever);

		public CCAnimationData CA_Open_01 = new CCAnimationData ("f1", string.Empty,WrapMode.ClampForever);
		public CCAnimationData CA_Open_02 = new CCAnimationData ("f2", string.Empty,WrapMode.ClampForever);
		public CCAnimationData CA_Open_03 = new CCAnimationData ("f3", string.Empty,WrapMode.ClampForever);

		//试装
		public CCAnimationData CA_Dress_Look_Hair = new CCAnimationData ("look_hair", string.Empty,WrapMode.ClampForever);
		public CCAnimationData CA_Dress_Look_Dress = new CCAnimationData ("look_dress", string.Empty,WrapMode.ClampForever);
		public CCAnimationData CA_Dress_Look_Shoe = new CCAnimationData ("look_shoes", string.Empty,WrapMode.ClampForever);

		//homePlay
		public CCAnimationData CA_Home_Drag = new CCAnimationData ("home_move", string.Empty,WrapMode.Loop);
		public CCAnimationData CA_Home_Tianboli = new CCAnimationData ("home_tianboli", string.Empty, WrapMode.ClampForever);
		public CCAnimationData CA_Home_In = new CCAnimationData ("home_in", string.Empty,WrapMode.ClampForever);
		public CCAnimationData CA_Home_Out = new CCAnimationData ("home_out", string.Empty,WrapMode.ClampForever);
		public CCAnimationData CA_Home_Win = new CCAnimationData("homeplay_win", string.Empty, WrapMode.ClampForever);
		public CCAnimationData CA_Homeplay_Baozhi = new CCAnimationData("homeplay_baozhi", string.Empty, WrapMode.ClampForever);
		public CCAnimationData CA_Homeplay_Juanzhi = new CCAnimationData("homeplay_juanzhi", string.Empty, WrapMode.ClampForever);
		public CCAnimationData CA_Homeplay_Juanzhi_Start = new CCAnimationData("homeplay_juanzhi_start", string.Empty, WrapMode.ClampForever);
		public CCAnimationData CA_Homeplay_Juanzhi_Loop = new CCAnimationData("homeplay_juanzhi_loop", string.Empty, WrapMode.ClampForever);
		public CCAnimationData CA_Homeplay_Juanzhi_End = new CCAnimationData("homeplay_juanzhi_end", string.Empty, WrapMode.ClampForever);
		public CCAnimationData CA_Homeplay_Penhu = new CCAnimationData("homeplay_penhu", string.Empty, WrapMode.ClampForever);
		/// <summary>
		/// Referenced from InitHomeplayItemsData, so renaming or removing one of the CA_Homeplay_*
		/// fields means changing that table too.
		/// </summary>
		public CCAnimationData CA_Homeplay_Phone_01 = new CCAnimationData("park_dogbones", "2.37", WrapMode.ClampForever);
		public CCAnimationData CA_Homeplay_Phone_02 = new CCAnimationData("park_dogbones01", "2.38", WrapMode.ClampForever);
		public CCAnimationData CA_Homeplay_Shouyinji = new CCAnimationData("park_radio", "2.39", WrapMode.ClampForever);
		public CCAnimationData CA_Homeplay_Skate = new CCAnimationData("park_skatebord", "2.40", WrapMode.ClampForever);
		public CCAnimationData CA_Homeplay_TV_01 = new CCAnimationData("park_flyingdisk", "2.38", WrapMode.ClampForever);
		public CCAnimationData CA_Homeplay_TV_02 = new CCAnimationData("park_flyingdisk01a", "2.41", WrapMode.ClampForever);
		public CCAnimationData CA_Homeplay_TV_03 = new CCAnimationData("park_flyingdisk01b", string.Empty, WrapMode.ClampForever);
		public CCAnimationData CA_Homeplay_TV_04 = new CCAnimationData("park_flyingdisk01c", string.Empty, WrapMode.ClampForever);
		public CCAnimationData CA_Homeplay_Skipping_BigJump = new CCAnimationData("rope_skipping_big_jump", "8.03", WrapMode.ClampForever);
		public CCAnimationData CA_Homeplay_Skipping_SmallJump = new CCAnimationData("rope_skipping_small_jump", "8.03",WrapMode.ClampForever);
		public CCAnimationData CA_Homeplay_Skipping_Standby = new CCAnimationData("rope_skipping_standby", string.Empty, WrapMode.ClampForever);
		public CCAnimationData CA_Homeplay_Skipping_Fall = new CCAnimationData("park_rope_skipping_fall", string.Empty, WrapMode.ClampForever);
		public CCAnimationData CA_Homeplay_Ball_Standby = new CCAnimationData("play_ball_standby", string.Empty, WrapMode.ClampForever);
		public CCAnimationData CA_Homeplay_Ball_left_jump = new CCAnimationData("play_ball_left_jump", string.Empty, WrapMode.ClampForever);
		public CCAnimationData CA_Homeplay_Ball_left_move = new CCAnimationData("play_ball_left_move", string.Empty, WrapMode.Loop);
		public CCAnimationData CA_Homeplay_Ball_right_jump = new CCAnimationData("play_ball_right_jump", string.Empty, WrapMode.ClampForever);
		public CCAnimationData CA_Homeplay_Ball_right_move = new CCAnimationData("play_ball_right_move", string.Empty, WrapMode.Loop);
		public CCAnimationData CA_Homeplay_Ball_up_jump = new CCAnimationData("play_ball_up_jump", string.Empty, WrapMode.ClampForever);
		public CCAnimationData CA_Homeplay_Xiezi = new CCAnimationData("homeplay_xiezi", string.Empty, WrapMode.ClampForever);
		public CCAnimationData CA_Homeplay_Pose_01 = new CCAnimationData("pose01", string.Empty, WrapMode.ClampForever);
		public CCAnimationData CA_Homeplay_Pose_02 = new CCAnimationData("pose02", string.Empty, WrapMode.ClampForever);
		public CCAnimationData CA_Homeplay_Smile = new CCAnimationData("smile", string.Empty, WrapMode.ClampForever);
		/// <summary>
		/// Same clip and id as CA_Homeplay_Item_Win; only the wrap mode differs.
		/// </summary>
		public CCAnimationData CA_Homeplay_Win = new CCAnimationData("win", "2.36", WrapMode.Loop);
		public CCAnimationData CA_Homeplay_Item_Win = new CCAnimationData("win", "2.36", WrapMode.ClampForever);
		public CCAnimationData CA_Homeplay_Item_Depressed = new CCAnimationData("game_depressed", string.Empty, WrapMode.ClampForever);

		//bedroom
		public CCAnimationData CA_Bedroom_Blanket_Down = new CCAnimationData("bedroom_blanket_down", string.Empty, WrapMode.ClampForever);
		public CCAnimationData CA_Bedroom_Blanket_Sleep = new CCAnimationData("bedroom_blanket_sleep", "2.43", WrapMode.ClampForever);
		public CCAnimationData CA_Bedroom_Blanket_Up = new CCAnimationData("bedroom_blanket_up", string.Empty, WrapMode.ClampForever);
		public CCAnimationData CA_Bedroom_Clock = new CCAnimationData("bedroom_clock", "2.32", WrapMode.ClampForever);
		public CCAnimationData CA_Bedroom_Nipple = new CCAnimationData("bedroom_nipple", "2.33", WrapMode.ClampForever);
		public CCAnimationData CA_Bedroom_Qichaung = new CCAnimationData("bedroom_qichuang", string.Empty, WrapMode.ClampForever);
		public CCAnimationData CA_Bedroom_Qishen = new CCAnimationData("bedroom_qishen", string.Empty, WrapMode.ClampForever);
		public CCAnimationData CA_Bedroom_Radio = new CCAnimationData("bedroom_radio", string.Empty, WrapMode.ClampForever);
		public CCAnimationData CA_Bedroom_Sleep = new CCAnimationData("bedroom_sleep", string.Empty, WrapMode.ClampForever);
		public CCAnimationData CA_Bedroom_Smile = new CCAnimationData("bedroom_smile", string.Empty, WrapMode.ClampForever);
		public CCAnimationData CA_Bedroom_Standby01 = new CCAnimationData("bedroom_standby01", string.Empty, WrapMode.ClampForever);
		public CCAnimationData CA_Bedroom_Standby02 = new CCAnimationData("bedroom_standby02", "2.29", WrapMode.ClampForever);
		public CCAnimationData CA_Bedroom_Tangxia = new CCAnimationData("bedroom_tangxia", string.Empty, WrapMode.ClampForever);
		public CCAnimationData CA_Bedroom_Toys = new CCAnimationData("bedroom_toys", "2.34", WrapMode.ClampForever);
		public CCAnimationData CA_Bedroom_Win = new CCAnimationData("bedroom_win", "2.30", WrapMode.ClampForever);
		public CCAnimationData CA_Bedroom_Hit = new CCAnimationData("bedroom_hit", "2.01", WrapMode.ClampForever);

		//party
		public CCAnimationData CA_Party_In_01 = new CCAnimationData("party_doorbell_01_in", string.Empty, WrapMode.ClampForever);
		public CCAnimationData CA_Party_In_02 = new CCAnimationData("party_doorbell_02_in", string.Empty, WrapMode.ClampForever);
		public CCAnimationData CA_Party_In_03 = new CCAnimationData("party_doorbell_03_in", string.Empty, WrapMode.ClampForever);
		public CCAnimationData CA_Party_In_04 = new CCAnimationData("party_doorbell_04_in", string.Empty, WrapMode.ClampForever);
		public CCAnimationData CA_Party_Out_01 = new CCAnimationData("party_doorbell_01_out", string.Empty, WrapMode.ClampForever);
		public CCAnimationData CA_Party_Out_02 = new CCAnimationData("party_doorbell_02_out", string.Empty, WrapMode.ClampForever);
		public CCAnimationData CA_Party_Out_03 = new CCAnimationData("party_doorbell_03_out", string.Empty, WrapMode.ClampForever);
		public CCAnimationData CA_Party_Out_04 = new CCAnimationData("party_doorbell_04_out", string.Empty, WrapMode.ClampForever);
		public CCAnimationData CA_Party_04 = new CCAnimationData("party_doorbell_04", "2.32", WrapMode.ClampForever);
		public CCAnimationData CA_Party_Prepare_01 = new CCAnimationData("party_01_prepare", string.Empty, WrapMode.ClampForever);
		public CCAnimationData CA_Party_Prepare_02 = new CCAnimationData("party_02_prepare", string.Empty, WrapMode.ClampForever);
		public CCAnimationData CA_Party_Prepare_03 = new CCAnimationData("party_03_prepare", string.Empty, WrapMode.ClampForever);
		public CCAnimationData CA_Party_Prepare_04 = new CCAnimationData("party_04_prepare", string.Empty, WrapMode.ClampForever);
		public CCAnimationData CA_Party_Dazhaohu_01 = new CCAnimationData("party_dazhaohu01", "2.28", WrapMode.ClampForever);
		public CCAnimationData CA_Party_Dazhaohu_02 = new CCAnimationData("party_dazhaohu02", "2.29", WrapMode.ClampForever);
		public CCAnimationData CA_Party_Dance_01 = new CCAnimationData("party_dance_01", string.Empty, WrapMode.ClampForever);
		public CCAnimationData CA_Party_Dance_02 = new CCAnimationData("party_dance_02", string.Empty, WrapMode.ClampForever);
		public CCAnimationData CA_Party_Dance_03 = new CCAnimationData("party_dance_03", string.Empty, WrapMode.ClampForever);
		public CCAnimationData CA_Party_Dance_04 = new CCAnimationData("party_dance_04", string.Empty, WrapMode.ClampForever);

		//礼物动画
		public CCAnimationData CA_Gift_Start = new CCAnimationData("gift_start", string.Empty, WrapMode.ClampForever);
		public CCAnimationData CA_Gift_Loop = new CCAnimationData("gift_loop", "2.44", WrapMode.Loop);
		public CCAnimationData CA_Gift_End = new CCAnimationData("gift_end", string.Empty, WrapMode.ClampForever);

		//race
		public CCAnimationData RaceIdleAnim;
		/// <summary>
		/// These race descriptors are null until Init calls initRaceAnimsInfo, unlike the CA_*
		/// fields, which are set at construction.
		/// </summary>
		public CCAnimationData RaceJumpAnim;
		public CCAnimationData RaceMoveAnim;
		public CCAnimationData RaceFallAnim;
		public CCAnimationData RaceWinAnim;
		public CCAnimationData RaceLoseAnim;
		public Vector4 OfferSet;
		public List<Material> needChangeWithTimeList;//用了轨道变色的需要改成世界坐标的材质
		/// <summary>
		/// Replaces needChangeWithTimeList with a new empty list on each call, so materials added
		/// before a repeated Init are dropped.
		/// </summary>
		private void initRaceAnimsInfo(){
			needChangeWithTimeList = new List<Material> ();
			RaceIdleAnim = new CCAnimationData ("race_standby", string.Empty,WrapMode.Loop);			//race_standby
			RaceJumpAnim = new CCAnimationData ("game_jump", string.Empty,WrapMode.Loop);				//game_jump
			RaceMoveAnim = new CCAnimationData ("game_run", string.Empty,WrapMode.Loop);				//game_move
			// The only race clip here with a non-empty id string; the others pass string.Empty.
			RaceFallAnim = new CCAnimationData ("game_fall", "2.35",WrapMode.Loop);				//falling
			RaceWinAnim = new CCAnimationData ("win", "2.36",WrapMode.Loop);				//win
			RaceLoseAnim = new CCAnimationData ("game_depressed", string.Empty,WrapMode.ClampForever);			//depressed
			// A fixed four-component value set here and otherwise only read by other classes,
			// since nothing in this class uses it.
			OfferSet = new Vector4 (0,-0.002f,0,0);
		}

	}
}
