/*
 * One worn item, made of slot type, colour index and item index, with a text form used for saving
 * and a parser that reads it back.
 */
using System;
using LitJson;

public struct CCDressItemData
{
	public DressType m_DressType;
	public int m_ColorIndex;
	public int m_index;
	public CCDressItemData( DressType _type,int _index,int _colorIndex = 1)
	{	m_DressType = _type;
		m_ColorIndex = _colorIndex;
		m_index = _index;
	}
	/// <summary>
	/// "Top,1,12" parses to Top, colour 1, index 12, so colour comes before index, unlike the
	/// constructor. Any other field count leaves all fields at their defaults.
	/// </summary>
	public CCDressItemData(string str) : this()
	{
		string[] strArray = str.Split(new char[]{','});
		if( strArray.Length != 3) return;
		string type = strArray[0].ToString();
		m_DressType = CCTool.GetEnmu<DressType>(type);
		m_ColorIndex = int.Parse(strArray[1]);
		m_index = int.Parse(strArray[2]);
	}
	public void Init(DressType _type,int _index,int _colorIndex = 1)
	{	m_DressType = _type;
		m_ColorIndex = _colorIndex;
		m_index = _index;
	}
	public override string ToString()
	{
		string str = string.Empty;
		str = str + m_DressType.ToString() + ",";
		str = str + m_ColorIndex.ToString() + ",";
		str = str + m_index.ToString();
		return str;
	} 
	
	/// <summary>
	/// Two items are equal only when type, colour and index all match.
	/// </summary>
	public static bool operator ==(CCDressItemData left,CCDressItemData right)
	{	
		if( left.m_DressType == right.m_DressType
		   && left.m_ColorIndex == right.m_ColorIndex
		   && left.m_index == right.m_index)
		   return true;
		return false; 
	}
	public static bool operator !=(CCDressItemData left,CCDressItemData right)
	{
		return !(left == right);
	}
}
