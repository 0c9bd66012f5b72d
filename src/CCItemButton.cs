/*
 * Item button whose click raises the base onClick first, then onItemClick with the serialized
 * m_ItemID, so listeners learn which item was chosen.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class CCItemButton : CCButton
{
	[SerializeField]
	private GameItemID m_ItemID;

	public GameItemID ItemID
	{
		get
		{
			return this.m_ItemID;
		}
	}

	public Action<GameItemID> onItemClick = delegate(GameItemID t)
	{
	};

	protected override void OnButtonClick()
	{
		base.OnButtonClick();
		this.onItemClick(this.ItemID);
	}
}
