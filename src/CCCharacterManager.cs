/*
 * Keeps a saved outfit for each character ID and builds the main character wearing its outfit.
 * Start seeds default outfits with Init, then Load replaces any ID found in the record's
 * "dress_save" JSON. SaveCharacterDress copies the main character's current items back into the
 * table, and Save writes the whole table out. Each item is stored as its comma-separated ToString
 * text.
 */
using System.Collections.Generic;
using UnityEngine;
using TabTale;
using TabTale.Zenmenia;
using strange.extensions.command.impl;
using strange.extensions.command.api;
using LitJson;
using Stores;

public class CCCharacterManager : GameView
{
	CCCharacterControl m_MainCharacter;
	GameCharacterID m_CurCharacterID = GameCharacterID.Character_1;
	GameObjectState saveState = new GameObjectState();
	Dictionary<GameCharacterID,List<CCDressItemData>> m_SaveData = new Dictionary<GameCharacterID, List<CCDressItemData>>();
	
	[Inject]
	public GameRecordStateModel m_record {get;set;}

	public CCCharacterControl MainCharacter
	{	get{return m_MainCharacter;}
	}
	public CCCharacterControl TargetCharacter{ get; set;}
	public GameCharacterID MainCharacterID
	{	get{return m_CurCharacterID;}
	}
	protected override void Start()
	{
		base.Start();
		Init();
		Load();
	}
	/// <summary>
	/// Rebuilds only when there is no main character or its ID differs from the current one.
	/// SetCharacter only changes the ID, so this must follow for the change to show.
	/// </summary>
	public void InitMainCharacter()
	{	if( m_MainCharacter != null && m_MainCharacter.CharacterID == m_CurCharacterID)
		{	return;
		}
		if( m_MainCharacter != null)
		{	GameObject.Destroy(m_MainCharacter.gameObject);
			m_MainCharacter = null;
		}
		m_MainCharacter = CCCharacterControl.CreateCharacter(m_CurCharacterID,this.transform);
		SetDress(m_MainCharacter,m_CurCharacterID);
		m_MainCharacter.InitShadow();
	}
	public void SaveState()
	{ 	if( m_MainCharacter == null) return;
		m_MainCharacter.SetDefaultPositon();
		m_MainCharacter.Animation.Stop();
		m_MainCharacter.InitShadow();
	}
	
	public void LoadState()
	{	if( m_MainCharacter == null) return;
		m_MainCharacter.gameObject.SetActive(false);
	}
	
	public void SetCharacter(GameCharacterID ID)
	{
		// Once a main character exists, choosing the same ID again does nothing.
		if( m_MainCharacter != null && m_CurCharacterID == ID) return;

		m_CurCharacterID =ID;
		GameData.CurCharaterID = ID;
	}
	public CCDressItemData[] GetDressData(GameCharacterID ID)
	{
		if( m_SaveData.ContainsKey(ID))
		{	return m_SaveData[ID].ToArray();
		}
		List<CCDressItemData> datalist = new List<CCDressItemData>();
		return datalist.ToArray();
	}
	/// <summary>
	/// Replaces the whole outfit for the ID with a copy of the given array.
	/// </summary>
	public void  SetDressData(GameCharacterID ID,CCDressItemData[] array)
	{
		List<CCDressItemData> DressList = new List<CCDressItemData>(array);
		if( !m_SaveData.ContainsKey(ID))
		{	m_SaveData.Add(ID,DressList);
		}else
		{	m_SaveData[ID] = DressList;
		}

	}
	public void SaveCharacterDress()
	{	CCDressItemData[] array = MainCharacter.Dress.GetDressData();
		SetDressData(MainCharacterID,array);		
		Save();
	}
	/// <summary>
	/// Writes a JSON array of {ID, data} entries. An empty outfit is stored as an empty string, not
	/// an empty array, and Load reads any non-array data as no items, so it comes back as an empty
	/// list.
	/// </summary>
	public void Save()
	{
		JsonData list = new JsonData();
		foreach( KeyValuePair<GameCharacterID,List<CCDressItemData>> kv in m_SaveData)
		{	JsonData character = new JsonData();
			character["ID"] = kv.Key.ToString();
			JsonData data = new JsonData();
			List<CCDressItemData> DressList = kv.Value;
			if( DressList.Count!=0)
			{	foreach(CCDressItemData item in DressList)
				{	string str = item.ToString();
					data.Add(str);
				}
			}else
			{	data = string.Empty;
			}
			character["data"] = data;
			list.Add(character);
		}
		// Nothing is written unless a record model was injected.
		if( list.IsArray && m_record != null)
		{	m_record.SetData("dress_save",list.ToJson());
		}
	}
	void Load()
	{	if( m_record == null) return;
		string data = m_record.GetString("dress_save");
		JsonData list =JsonMapper.ToObject(data);
		if( !list.IsArray)return;
		int length = list.Count;
		for(int i = 0; i < length ; i++)
		{	string idstr = list[i]["ID"].ToString();
			JsonData dressList = list[i]["data"];
			// The ID text is turned back into the enum value it was written from.
			GameCharacterID id = CCTool.GetEnmu<GameCharacterID>(idstr);
			List<CCDressItemData> datalist = new List<CCDressItemData>();
			if( dressList.IsArray)
			{	int length2 = dressList.Count;
				for( int j = 0 ; j < length2 ; j++)
				{	string str = dressList[j].ToString();
					CCDressItemData itemdata = new CCDressItemData(str);
					datalist.Add(itemdata);
				}
			}
			SetDressData(id,datalist.ToArray());
		}

	}
	public void SetDress(CCCharacterControl control,GameCharacterID ID)
	{
		CCDressItemData[] array = GetDressData(ID);
		control.Dress.SetDress(array);
	}
	/// <summary>
	/// Character_3 and Character_4 start with Headdress 10 in colour 1. Index 10 is in the ear-less
	/// headdress list, so these characters load on the ear-less body. Load runs afterwards and
	/// overrides them when a save exists.
	/// </summary>
	void Init()
	{
		List<CCDressItemData> List = new List<CCDressItemData>();
		List.Add(new CCDressItemData(DressType.Headdress,10,1));
		SetDressData(GameCharacterID.Character_3,List.ToArray());
		SetDressData(GameCharacterID.Character_4,List.ToArray());
	}
}
