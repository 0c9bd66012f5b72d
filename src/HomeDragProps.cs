/*
 * A draggable prop that sits on the highest HomeDragItem surface beneath it and remembers that
 * item as its candidate parent. SetPosition clamps the position to the room bounds, casts a ray
 * downward through GetNearPos, and then corrects the height on a fireplace. While not locked,
 * collision callbacks track the items and props it overlaps. IsInCollision uses those lists, and
 * SetLockState adopts the candidate parent only when the spot is clear. IsEnablePut matches the
 * Prop_C and Prop_D flags against the item's Platform_A and Platform_B.
 */
using UnityEngine;
using System.Collections.Generic;

public class HomeDragProps : HomeDragBase
{
    /// <summary>
    /// Holds only objects that carry HomeDragItem, with no duplicates; it is cleared on every lock.
    /// </summary>
    private List<GameObject> ColliderItemList = new List<GameObject>();
	public bool Prop_C=true;
  
    /// <summary>
    /// Set by GetNearPos on every SetPosition, and falls back to mDefaultParent when no item is
    /// hit.
    /// </summary>
    private Transform mTempParent;
    public bool Prop_D;
    private Vector3 NearPos;
	public HomeDragProps()
	{
	
	}
	public override void SetPosition(Vector3 pos)
	{
		// Floor level is the baseline: GetNearPos replaces it only with a hit point higher than y
		// = 0.
		pos.y=0;
		pos.x=Mathf.Clamp(pos.x,Pos_Min_X,Pos_Max_X);
		pos.z=Mathf.Clamp(pos.z,Pos_Max_Z,Pos_Min_Z);
		// GetNearPos must run before SetFirePlacePosition, which reads the mTempParent it sets.
		pos=GetNearPos(pos);
        NearPos = pos;
		this.transform.position=pos;
		SetFirePlacePosition();
        UpdateActive();
	}
	public override void SetMoveState()
	{
		base.SetMoveState();
		if(m_Shadow!=null)m_Shadow.gameObject.SetActive(true);
	}
	public override void SetLockState ()
	{
		base.SetLockState ();
        ColliderItemList.Clear();

        // If the spot is blocked, the prop keeps its previous parent; otherwise it adopts the
        // candidate and records it as mParent.
        if (IsInCollision())
            this.transform.parent = mParent;
        else if (mTempParent != null)
        {
            this.transform.parent = mTempParent;
            mParent = mTempParent;
        }
        else
            this.transform.parent = mParent;
        // Sets convex back on every HomeDragBase under DefaultParent, undoing the non-convex state
        // GetNearPos puts on the hit item.
        HomeDragBase[] List = DefaultParent.GetComponentsInChildren<HomeDragBase>();
        foreach (HomeDragBase item in List)
            item.MeshCollider.convex = true;

        // The shadow is hidden when the prop rests on another drag object.
        if (mParent.GetComponent<HomeDragBase>() != null)
        {
            if (m_Shadow != null)
                m_Shadow.gameObject.SetActive(false);
        }
     }
	 protected override void OnCollisionEnter (Collision collision)
	{
	    if(moveState==MoveState.Lock) return;
        AddColliderItem(collision.gameObject);
        
        HomeDragProps props = collision.gameObject.GetComponent<HomeDragProps>();
		// Only props go into mCollisionList; items are tracked in ColliderItemList by
		// AddColliderItem.
		if(props!=null&&!mCollisionList.Contains(collision.gameObject))
		{
			mCollisionList.Add(collision.gameObject);
		}
		UpdateColor();
	}
	protected override void OnCollisionExit (Collision collision)
	{
	    if(moveState==MoveState.Lock) return;
        RemoveColliderItem(collision.gameObject);
        HomeDragProps props = collision.gameObject.GetComponent<HomeDragProps>();
        // A prop stays listed while its collider is still inside this one, even after the exit
        // event.
        if (props != null && !IsColliderInside(props.MeshCollider))
		{
			mCollisionList.Remove(collision.gameObject);
		}
		UpdateColor();
	}
    private Vector3 GetNearPos(Vector3 pos)
	{
	    Vector3 NearPos = pos;
        // The ray starts 100 above and runs 200 units, so it covers pos.y from +100 to -100.
        Vector3 start = pos + Vector3.up * 100;
        Vector3 end = pos + Vector3.down * 100;
        Debug.DrawLine(start, end);
        RaycastHit[] Hits = Physics.RaycastAll(start, Vector3.down, 200);
		
		if(Hits==null||Hits.Length==0) return NearPos;
		Transform target=null;
		foreach(RaycastHit item in Hits)
		{
			HomeDragItem comp=item.transform.GetComponent<HomeDragItem>();
			{
				if(comp==null)continue;
				// For example, with hits on items at y = 0.4 and y = 0.9, NearPos starts at 0,
				// takes 0.4, then 0.9, and the 0.9 item becomes the target.
				if(item.point.y>NearPos.y)
				{
					NearPos=item.point;
					target=item.transform;
				}
			}
		}


        if (target != null)
        {
            HomeDragItem item = target.GetComponent<HomeDragItem>();
            if (item != null)
                item.MeshCollider.convex = false;
        }
		if(target==null)target=mDefaultParent;
		mTempParent=target;
		return NearPos;
	}


    private void AddColliderItem(GameObject obj)
    {
        HomeDragItem item = obj.GetComponent<HomeDragItem>();
        if (item != null && ColliderItemList.Contains(obj) == false)
            ColliderItemList.Add(obj);
    }
    private void RemoveColliderItem(GameObject obj)
    {
        HomeDragItem item = obj.GetComponent<HomeDragItem>();
        if (item == null)
            return;
        ColliderItemList.Remove(obj);
    }

    public override bool IsInCollision()
    {
        // A candidate item that refuses this prop under IsEnablePut counts as a collision.
        if (mTempParent != null)
        {
            HomeDragItem temp = mTempParent.GetComponent<HomeDragItem>();
            if (temp != null)
                if (IsEnablePut(temp) == false)
                    return true;
        }
      
        // Works on a copy so that the removals below leave ColliderItemList intact.
        List<GameObject> List = new List<GameObject>(ColliderItemList.ToArray());
        if (mTempParent != null)
        {
            if (IsFirePlace(mTempParent.gameObject))
            {
                float offset_X = Mathf.Abs(mTempParent.transform.position.x - transform.position.x);
                // Overlap with a fireplace is ignored for Character_1 only under an x offset of
                // 0.55, for Character_4 under 0.5, and always for Character_2 and Character_3. For
                // example, Character_1 at offset 0.6 keeps the fireplace listed, so the spot
                // counts as blocked.
                if (((TabTale.Zenmenia.GameData.CurCharaterID == GameCharacterID.Character_1 && offset_X < 0.55f) ||
                     (TabTale.Zenmenia.GameData.CurCharaterID == GameCharacterID.Character_4 && offset_X < 0.5f)))
                    List.Remove(mTempParent.gameObject);
                if (TabTale.Zenmenia.GameData.CurCharaterID == GameCharacterID.Character_2 || TabTale.Zenmenia.GameData.CurCharaterID == GameCharacterID.Character_3)
                    List.Remove(mTempParent.gameObject);
            }
            else
                List.Remove(mTempParent.gameObject);
        }
            
        if (List.Count != 0)
            return true;
        if (mCollisionList.Count != 0)
            return true;
        return false;
    }
    public void SetFirePlacePosition()
    {
        // Nothing changes for Character_2 or Character_3, or when the prop sits below y = 0.5.
        if (TabTale.Zenmenia.GameData.CurCharaterID == GameCharacterID.Character_2 || TabTale.Zenmenia.GameData.CurCharaterID == GameCharacterID.Character_3)
            return;
        if (transform.position.y < 0.5f)
            return;
         
        Transform target = transform.parent;
        if (mTempParent != null)
            target = mTempParent;
        if (IsFirePlace(target.gameObject))
        {
            Vector3 position = target.transform.position;

            if (TabTale.Zenmenia.GameData.CurCharaterID == GameCharacterID.Character_1)
            {
                // Fixed lifts above the fireplace origin apply per character. The prop keeps its
                // own x, and for Character_4 its own z as well.
                position.y += 0.938363f;
                position.z += 0.230939f;
            }
            else if (TabTale.Zenmenia.GameData.CurCharaterID == GameCharacterID.Character_4)
            {
                position.y += 0.837761f;
                position.z = transform.position.z;
            }
            position.x = transform.position.x;
            transform.position = position;
        }
    }
    private bool IsFirePlace(GameObject obj)
    {
        HomeDragItem comp = obj.GetComponent<HomeDragItem>();
        if (comp == null)
            return false;
        if (comp.m_info.tag != HomeItemTag.Home_01_Fireplace)
            return false;
        return true;
    }

    public bool IsEnablePut(HomeDragItem parent)
    {
        // Example: with Prop_C true, Prop_D false and an item that has only Platform_B, the result
        // is false.
        if (parent.Platform_A == false && parent.Platform_B == false)
            return false;

        if (Prop_C && parent.Platform_A)
            return true;
        if (Prop_D && parent.Platform_A)
            return true;
        if (Prop_D && parent.Platform_B)
            return true;
        return false;
    }

    Vector3 GetParentPos()
    {
        // Screen y is clamped to 0 or above. The ray is tested only against the candidate parent's
        // collider, and Vector3.zero comes back on a miss.
        Vector3 CurPos = Input.mousePosition - DragOffset;
        if (CurPos.y < 0)
            CurPos.y = 0;
        Ray currentRay = Camera.main.ScreenPointToRay(CurPos);
        RaycastHit hit;
        Collider collider = mTempParent.GetComponent<Collider>();
        if (collider.Raycast(currentRay, out hit, 1000))
            return hit.point;
        return Vector3.zero;
    }
}
