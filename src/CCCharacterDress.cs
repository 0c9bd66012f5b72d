/*
 * Loads a character body model and dresses it with item prefabs, retargeting every skinned mesh
 * onto the host object's own bone transforms, matched by name, so body and clothes share one
 * skeleton. m_DressData holds the current item of each slot and m_DressObject the spawned object.
 * AddDress always clears the slot first, and RemoveDress keeps a full-body Dress exclusive with
 * Top, Bottom, Headdress, Shoes and Glass. After each change SetEar may swap the body for the
 * ear-less model, and SetMaterials writes the worn slots into the body's procedural material.
 * SetCharacter must run before any dressing, since m_Body is only set by loading a character.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TabTale;

public class CCCharacterDress : MonoBehaviour
{
	/// <summary>
	/// Every Transform under this object at the time of the snapshot, used as the pool of bones
	/// that BindBone matches by name.
	/// </summary>
	Transform[] m_hips;
	Dictionary<DressType,GameObject> m_DressObject;
	Dictionary<DressType,CCDressItemData> m_DressData;
	CCCharacterBody m_Body;
	GameCharacterID m_CharacterID = GameCharacterID.Character_1;
	
	bool isNoEar = false;
	bool isInDress=false;
	/// <summary>
	/// Dress indexes that need the ear-less body; the next list holds the Headdress indexes that
	/// need it.
	/// </summary>
	List<int> NoEarDress = new List<int>(){1,2,3,5,7,8,10,12};
	List<int> NoEarHeaddress = new List<int>(){6,9,10};

	/// <summary>
	/// Names of procedural material properties that SetMaterials looks for.
	/// </summary>
	string bottomParaName   = "bottom";
	string topParaName      = "top";
	string topParaName_12   = "top_012";
	string shoeParaName     = "shoe";    
	string dressIndexParaName = "dress";
	string dressValueParaName = "dress_opacity";
	string headgearIndexParaName ="headgear";
	string headgearValueParaName = "headgear_opacity";
	
	void Awake()
	{
		m_DressObject = new Dictionary<DressType, GameObject>();
		m_DressData = new Dictionary<DressType, CCDressItemData>();
		// SetCharacter repeats this guard, so the snapshot is taken only once, by whichever of the
		// two runs first.
		if( m_hips == null)
		{	m_hips = this.GetComponentsInChildren<Transform>();
		}
	}
	void LoadCharacter(string name)
	{
		m_Body = CCLoad.Load<CCCharacterBody>(name,this.transform);
		SkinnedMeshRenderer[] smrArray = m_Body.GetComponentsInChildren<SkinnedMeshRenderer>();
		foreach(SkinnedMeshRenderer smr in smrArray)
		{	BindBone(smr);
		}
	}
	/// <summary>
	/// Replaces each bone of the mesh with the first transform in m_hips that has the same name.
	/// Bones with no match are left out, so the array can come out shorter: bones [Hip, Tail,
	/// Spine] with no Tail in the pool become [Hip, Spine].
	/// </summary>
	void BindBone(SkinnedMeshRenderer smr)
	{
		List<Transform> newBones = new List<Transform>();
		foreach (Transform bone in smr.bones) 
		{	foreach(Transform hip in m_hips)
			{	if( hip.name !=bone.name) continue;
				newBones.Add(hip);
				break;
			}
		}
		smr.bones = newBones.ToArray();
	}
	/// <summary>
	/// Any ID not listed falls back to the first model.
	/// </summary>
	public static string GetCharacterName(GameCharacterID ID)
	{	string name = string.Empty;
		switch(ID)
		{	
			case GameCharacterID.Character_1:
				name = "pet_001";
				break;
			case GameCharacterID.Character_2:
				name = "pet_002";
				break;
			case GameCharacterID.Character_3:
				name = "pet_003";
				break;
			case GameCharacterID.Character_4:
				name = "pet_004";
				break;
			case GameCharacterID.Character_Noear:
				name = "pet_noear";
				break;
			default:
				name = "pet_001";
				break;
		} 
		return name;
	}

	public void SetCharacter(GameCharacterID ID)
	{
		if( m_hips == null)
		{	m_hips = this.GetComponentsInChildren<Transform>();
		}
		m_CharacterID = ID;
		string name = GetCharacterName(ID);
		LoadCharacter(name);
	}
	public void AddDress(DressType type,int index,int pColorIndex = 1)
	{
		// Clearing the slot first also applies the exclusivity rules: adding a Top removes a worn
		// Dress, and adding a Dress removes all worn separates.
		RemoveDress(type);
		// Tattoos are drawn on the body itself and spawn no object, but they are still recorded in
		// m_DressData.
		if( type == DressType.Tattoo)
		{	m_Body.SetTattoo(index);
		}else
		{
			// Path from the type's name, with index and colour padded to three digits: index 5 and
			// colour 1 give "<name>/<name>_005_color_001".
			string prefab = string.Format("{0}/{0}_{1:D3}_color_{2:D3}",CCEnum.Get(type),index,pColorIndex);
			GameObject dressObj = CCLoad.LoadGameObject(prefab,this.transform,true);
			// When the prefab does not load, the method returns before recording the item, so the
			// slot stays empty and SetEar does not run.
			if( dressObj == null)
			{  return;
			}
			SkinnedMeshRenderer smr = dressObj.GetComponentInChildren<SkinnedMeshRenderer>();
			TabTale.Zenmenia.TallenorSkinnedMeshParticleEffect particle = CCLoad.LoadResource<TabTale.Zenmenia.TallenorSkinnedMeshParticleEffect>("Tallenor SkinnedMesh ParticleEffect",smr.transform,true); 
			particle.enabled = true;
			BindBone(smr);
			if( m_DressObject.ContainsKey(type))
			{	m_DressObject[type] =dressObj;
			}else
			{	m_DressObject.Add(type,dressObj);
			}
		}
		if( m_DressData.ContainsKey(type))
		{	m_DressData[type].Init(type,index,pColorIndex);
		}else
		{	m_DressData.Add(type,new CCDressItemData(type,index,pColorIndex));
		}
		SetEar();
		// Frees assets no longer referenced after the old item was destroyed.
		Resources.UnloadUnusedAssets();
	}
	public void AddDress(CCDressItemData item)
	{	AddDress(item.m_DressType,item.m_index,item.m_ColorIndex);
	}
	/// <summary>
	/// Removes the slot's record before applying the exclusivity rules, which is what stops the
	/// recursion. Removing Dress calls RemoveDress(Top), and that call finds no Dress left to
	/// remove back.
	/// </summary>
	public void RemoveDress(DressType type)
	{
		if( m_DressData.ContainsKey(type))
		{	m_DressData.Remove(type);
		}
		if( type == DressType.Tattoo)
		{	m_Body.RemoveTatton();
		}else
		{  	if(type == DressType.Dress)
			{	if( m_DressData.ContainsKey(DressType.Top))
				{	RemoveDress(DressType.Top);
				}
			    if( m_DressData.ContainsKey(DressType.Bottom))
				{	RemoveDress(DressType.Bottom);
				}
				if( m_DressData.ContainsKey(DressType.Headdress))
				{	RemoveDress(DressType.Headdress);
				}
				if( m_DressData.ContainsKey(DressType.Shoes))
				{	RemoveDress(DressType.Shoes);
				}
			    if( m_DressData.ContainsKey(DressType.Glass))
				{	RemoveDress(DressType.Glass);
				}
			}
		    if( type == DressType.Top||type == DressType.Bottom|| type == DressType.Headdress|| type == DressType.Shoes|| type == DressType.Glass)
			{	if( m_DressData.ContainsKey(DressType.Dress))
				{	RemoveDress(DressType.Dress);
				}
			}
			if( m_DressObject.ContainsKey(type))
			{	GameObject go = m_DressObject[type];
				// Only the dress object is destroyed; the body and its bones stay.
				Destroy(go);
				m_DressObject.Remove(type);
			}
		}
		SetEar();
	}
	/// <summary>
	/// The items come back in the dictionary's enumeration order, with at most one item per slot.
	/// </summary>
	public CCDressItemData[] GetDressData()
	{
		List<CCDressItemData> List = new List<CCDressItemData>();
		foreach( KeyValuePair<DressType,CCDressItemData> kv in m_DressData)
		{
			List.Add(kv.Value);
		}
		return List.ToArray();
	}
	public void SetDress(CCDressItemData[] array)
	{
		foreach(CCDressItemData data in array)
		{	AddDress(data);
		}
	}
	/// <summary>
	/// An empty slot gives a default item, with zero type, index and colour, not an error.
	/// </summary>
	public CCDressItemData GetDressItem(DressType type)
	{	if( !m_DressData.ContainsKey(type))
		{	return new CCDressItemData();
		}
		return m_DressData[type];
	}

	/// <summary>
	/// Switches to the ear-less body when the worn Dress or Headdress index is in its list. It
	/// switches back to the character's own model only when no Dress is worn and no ear-less
	/// Headdress remains. For example, after Dress 2 is removed while Headdress 6 is worn, the
	/// ear-less body stays. SetMaterials runs whether or not the body changed.
	/// </summary>
	void SetEar()
	{
	
		if( !isNoEar)
		{
			if((m_DressData.ContainsKey(DressType.Dress) && NoEarDress.Contains(m_DressData[DressType.Dress].m_index))||
			   (m_DressData.ContainsKey(DressType.Headdress) && NoEarHeaddress.Contains(m_DressData[DressType.Headdress].m_index)))
			{	isNoEar = true;
				// The old body is destroyed and the new one loaded and rebound; dress objects are
				// left in place.
				GameObject.Destroy(m_Body.gameObject);
				LoadCharacter(GetCharacterName(GameCharacterID.Character_Noear));
			}
		}else
		{
			if(!m_DressData.ContainsKey(DressType.Dress) && isNoEar &&
			   !(m_DressData.ContainsKey(DressType.Headdress) && NoEarHeaddress.Contains(m_DressData[DressType.Headdress].m_index)))
			{	isNoEar = false;
				GameObject.Destroy(m_Body.gameObject);
				LoadCharacter(GetCharacterName(m_CharacterID));
			}
		}
		SetMaterials();
		Resources.UnloadUnusedAssets();


	}
	/// <summary>
	/// Finds the body mesh under "body" or "boby" and returns quietly if neither has a
	/// SkinnedMeshRenderer. It then sets each known property from the worn slots and rebuilds the
	/// textures once at the end.
	/// </summary>
	void SetMaterials()
	{	isInDress =false;
		Transform bodyTrans = m_Body.transform.FindNode("body");
		if( bodyTrans == null)
		{	bodyTrans = m_Body.transform.FindNode("boby");
		}
		if( bodyTrans == null || bodyTrans.gameObject.GetComponent<SkinnedMeshRenderer>() == null)
		{ return;
		}
		ProceduralMaterial mat = bodyTrans.gameObject.GetComponent<SkinnedMeshRenderer>().material as ProceduralMaterial ;
		ProceduralPropertyDescription[] des = mat.GetProceduralPropertyDescriptions();

		// A worn Dress sets dress_opacity to 1 and zeroes the separate pieces. These pieces are
		// also absent from m_DressData, because a Dress excludes them.
		if(m_DressData.ContainsKey(DressType.Dress))
		{	isInDress = true;
		}

		foreach(ProceduralPropertyDescription prop in des)
		{	if(isInDress)
			{  
				if(prop.name == dressIndexParaName)
				{  mat.SetProceduralFloat(prop.name, m_DressData[DressType.Dress].m_index);
				}
				if(prop.name == dressValueParaName)
				{  mat.SetProceduralFloat(prop.name, 1);
				}
				if(prop.name == bottomParaName)
				{ mat.SetProceduralFloat(prop.name, 0);
				}
				if(prop.name == topParaName)
				{ mat.SetProceduralFloat(prop.name, 0);
				}
				if(prop.name == topParaName_12)
				{ mat.SetProceduralFloat(prop.name, 0);
				}
				if(prop.name == shoeParaName)
				{ mat.SetProceduralFloat(prop.name, 0);
				}
				if(prop.name == headgearValueParaName)
				{ mat.SetProceduralFloat(prop.name, 0);
				}
			}
			if(!isInDress && (prop.name == dressValueParaName))
			{	mat.SetProceduralFloat(prop.name, 0);
			}

			if( m_DressData.ContainsKey(DressType.Bottom) && (prop.name == bottomParaName))
			{	mat.SetProceduralFloat(prop.name, 1);
			}
			if(!m_DressData.ContainsKey(DressType.Bottom) && (prop.name == bottomParaName))
			{	mat.SetProceduralFloat(prop.name, 0);
			}
			// top_012 serves Top index 12 and top serves every other index, and each branch writes
			// both values so only one is 1: Top 12 gives top_012 = 1 and top = 0.
			if( m_DressData.ContainsKey(DressType.Top))
			{ 	if(prop.name == topParaName_12)
				{ 	if(m_DressData[DressType.Top].m_index == 12)
					{ 
						mat.SetProceduralFloat(topParaName_12, 1);
						mat.SetProceduralFloat(topParaName, 0);
					}
				}
				if(prop.name == topParaName)
				{ 	if(m_DressData[DressType.Top].m_index != 12)
					{ 
						mat.SetProceduralFloat(topParaName_12, 0);
						mat.SetProceduralFloat(topParaName, 1);
					}
				}
			}
			if(!m_DressData.ContainsKey(DressType.Top) && (prop.name == topParaName))
			{ mat.SetProceduralFloat(prop.name, 0);
			}
			if(m_DressData.ContainsKey(DressType.Shoes) && (prop.name == shoeParaName))
			{ mat.SetProceduralFloat(prop.name, 1);
			}
			if(!m_DressData.ContainsKey(DressType.Shoes) && (prop.name == shoeParaName))
			{ mat.SetProceduralFloat(prop.name, 0);
			}
			if(m_DressData.ContainsKey(DressType.Headdress))
			{ 	if(prop.name == headgearIndexParaName)
				{ 	mat.SetProceduralFloat(prop.name, m_DressData[DressType.Headdress].m_index);
				}
				if(prop.name == headgearValueParaName)
				{ 	mat.SetProceduralFloat(prop.name, 1);
				}
			}
			if(!m_DressData.ContainsKey(DressType.Headdress) && (prop.name == headgearValueParaName))
			{ mat.SetProceduralFloat(prop.name, 0);
			}
		}
		// Textures are rebuilt only after all properties have been set.
		mat.RebuildTextures();
	}
}
