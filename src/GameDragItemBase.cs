/*
 * Draggable button that exposes a serialized GameItemID and its own transform through IGameItem,
 * adding nothing to the base drag behaviour.
 */
using UnityEngine;

public class GameDragItemBase : CCDragButton, IGameItem
{
    [SerializeField]
    protected GameItemID m_ItemID;

    public GameItemID ItemID { get { return m_ItemID; } }

    public Transform ItemTrans { get { return transform; } }
    protected override void Start()
    {
        base.Start();
    }

}
