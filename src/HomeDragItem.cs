/*
 * Concrete draggable item that clamps drag positions to the room by placement type and tracks
 * overlaps with other items for collision colouring. SetPosition is the input during a drag.
 * OnCollisionEnter and OnCollisionExit act only in the move state and keep mCollisionList in step,
 * skipping items under another parent and pairs that IgnoreCollishType excludes. UpdateColor
 * spreads the resulting tint over every HomeDragBase in the hierarchy.
 */
using UnityEngine;

public class HomeDragItem : HomeDragBase
{

    public bool Platform_A;
    public bool Platform_B;

    /// <summary>
    /// Props has no case, so its position passes through unclamped. Both cases end with
    /// UpdateActive, which hides the item over the bar.
    /// </summary>
    public override void SetPosition(Vector3 pos)
    {
        switch(itemDragType)
        {
            case DragType.Floor:
                pos.y = 0;
                if (pos.x > Pos_Max_X)
                {
                    pos.x = Pos_Max_X;

                }
                else if (pos.x < Pos_Min_X)
                {
                    pos.x = Pos_Min_X;
                }
                // Mathf.Clamp takes Pos_Max_Z as the lower bound and Pos_Min_Z as the upper one.
                pos.z = Mathf.Clamp(pos.z, Pos_Max_Z, Pos_Min_Z);
                break;
            // Wall items stay pinned to the Pos_Max_Z plane and never go below the floor;
            // Enable_Height false also keeps them at y 0.
            case DragType.Wall:
                pos.z = Pos_Max_Z;

                if (pos.x > Pos_Max_X)
                {
                    pos.x = Pos_Max_X;
                }
                else if (pos.x < Pos_Min_X)
                {
                    pos.x = Pos_Min_X;
                }
                if (pos.y < 0)
                {
                    pos.y = 0;
                }
                
                if (!Enable_Height)
                {
                    pos.y = 0;
                }
                break;
        }

        this.transform.position = pos;
        UpdateActive();
    }

    public override void SetMoveState()
    {
        base.SetMoveState();
    }


    public override void SetLockState()
    {
        base.SetLockState();
    }




    /// <summary>
    /// A wall/floor pair is skipped unless the wall item has CollishWithFloor set. A carpet only
    /// collides with other carpets, and a non-carpet never with a carpet.
    /// </summary>
    private bool IgnoreCollishType(HomeDragBase other)
    {
        if (itemDragType == DragType.Wall && other.itemDragType == DragType.Floor && !CollishWithFloor)
        {
            return true;
        }

        if (other.itemDragType == DragType.Wall && itemDragType == DragType.Floor && !other.CollishWithFloor)
        {
            return true;
        }

        if(HomeData.IsCarpetItem(m_info.tag)&&!HomeData.IsCarpetItem(other.m_info.tag))
        {
            return true;
        }
        if(HomeData.IsCarpetItem(other.m_info.tag)&&!HomeData.IsCarpetItem(m_info.tag))
        {
            return true;
        }
        return false;
    }



    protected override void OnCollisionEnter(Collision collision)
    {
        if (moveState == MoveState.Lock)
        {
            return;
        }

        HomeDragBase other = collision.gameObject.GetComponent<HomeDragBase>();
            if (other == null)
            {
                return;
            }

            //不是同一个场景里的模型，不处理
            if (other.transform.parent != this.transform.parent)
            {
                return;
            }


            if (IgnoreCollishType(other))
            {
                return;
            }

            // The Contains check keeps repeated enter events from adding one object twice, so a
            // single exit removes it.
            if (!mCollisionList.Contains(collision.gameObject))
            {
                mCollisionList.Add(collision.gameObject);
            }

            UpdateColor();

    }

    protected override void OnCollisionExit(Collision collision)
    {
        if (moveState == MoveState.Lock)
        {
            return;
        }

        HomeDragBase other = collision.gameObject.GetComponent<HomeDragBase>();



            if (other == null)
            {
                return;
            }

            //不是同一个场景里的模型，不处理
            if (other.transform.parent != this.transform.parent)
            {
                return;
            }

            if (IsColliderInside(other.MeshCollider))
            {
                return;
            }

            if (IgnoreCollishType(other))
            {
                return;
            }

            mCollisionList.Remove(collision.gameObject);

            UpdateColor();

    }
    /// <summary>
    /// Applies the tint to this item and to each HomeDragBase under it, so items placed on top show
    /// the same state.
    /// </summary>
    protected override void UpdateColor()
    {
        //普通道具
        HomeDragBase[] prefabs = GetComponentsInChildren<HomeDragBase>();
        if (moveState == MoveState.Lock)
        {
            foreach (var item in prefabs)
            {
                item.SetNormalColor();
            }
            return;
        }
        if (IsInCollision())
        {
            foreach (var item in prefabs)
            {
                item.SetCollisionColor();
            }
        }
        else
        {
            foreach (var item in prefabs)
            {
                item.SetMoveColor();
            }

        }
    }
}
