/*
 * Keeps the room's current wall and floor. SetBg classifies a tag with IsWall or IsFloor, loads
 * that tag's prefab as a child and replaces the previous object. UpdateBg reloads both current
 * tags. Other code reads CurWallTag and CurFloorTag through the static instance, as the home bar
 * does.
 */
using UnityEngine;
using TabTale;

public class HomeControlBg : MonoBehaviour
{
	public static HomeControlBg Instance
	{
		get{return mInstance;}
	}

	/// <summary>
	/// Instance refers to the most recently constructed component.
	/// </summary>
	private HomeControlBg()
	{
		mInstance = this;	
	}
	
	public GameObject FloorObj;
	public GameObject WallObj;
	public Collider BgCollider;
	public Collider CharacterCollider;
	private static HomeControlBg mInstance;
	
	public HomeItemTag CurWallTag = HomeItemTag.Wall_01;
	public HomeItemTag CurFloorTag = HomeItemTag.Floor_01;
	
	private void SetWall(HomeItemTag tag)
	{
		// The tag is recorded before loading, so it changes even when the load returns null and
		// the old wall object stays.
		CurWallTag = tag;
		GameObject Obj = CCLoad.LoadGameObject(HomeData.Instance.GetPrefabsName(tag), transform);
		if(Obj == null)
			return;
		// The old wall is destroyed only after the new one has loaded.
		if(WallObj != null)
		{
			GameObject.Destroy(WallObj);
			WallObj = null;
		}
		WallObj = Obj;
	}
	
	private void SetFloor(HomeItemTag tag)
	{
		CurFloorTag = tag;
		GameObject Obj = CCLoad.LoadGameObject(HomeData.Instance.GetPrefabsName(tag), transform);
		if(Obj == null)
			return;
		if(FloorObj != null)
		{
			GameObject.Destroy(FloorObj);
			FloorObj = null;
		}
		FloorObj = Obj;
	}
	
	/// <summary>
	/// A wall or floor tag maps to the current tag of its kind. Any other tag falls back to the
	/// current wall.
	/// </summary>
	public HomeItemTag getCurTypeTag(HomeItemTag tag)
	{
		if(IsWall(tag))
		{
			return CurWallTag;
		}
		else if(IsFloor(tag))
		{
			return CurFloorTag;
		}
		
		return CurWallTag;
	}

	/// <summary>
	/// A tag that is neither a wall nor a floor changes nothing.
	/// </summary>
	public void SetBg(HomeItemTag tag)
	{
		if(IsWall(tag))
		{
			SetWall(tag);
		}
		if(IsFloor(tag))
		{
			SetFloor(tag);
		}
	}
	
	/// <summary>
	/// Reloads the prefabs for both current tags, replacing the existing objects.
	/// </summary>
	public void UpdateBg()
	{
		SetBg(CurWallTag);
		SetBg(CurFloorTag);
	}

	public bool IsWall(HomeItemTag tag)	
	{
		switch(tag)
		{
		case HomeItemTag.Wall_01:
		case HomeItemTag.Wall_02:
		case HomeItemTag.Wall_03:
		case HomeItemTag.Wall_04:
		
		case HomeItemTag.Wall_05:
		case HomeItemTag.Wall_06:
		case HomeItemTag.Wall_07:
		case HomeItemTag.Wall_08:
		
			return true;
		default:
			break;
		}
		
		return false;
	}
	
	public bool IsFloor(HomeItemTag tag)	
	{
		switch(tag)
		{
		case HomeItemTag.Floor_01:
		case HomeItemTag.Floor_02:
		case HomeItemTag.Floor_03:
		case HomeItemTag.Floor_04:
		
		case HomeItemTag.Floor_05:
		case HomeItemTag.Floor_06:
		case HomeItemTag.Floor_07:
		case HomeItemTag.Floor_08:

			return true;
		default:
			break;
		}
		
		return false;
	}
}
