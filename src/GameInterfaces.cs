/*
 * Contracts shared across views: an item that exposes its ID and transform, a modal that receives
 * typed data, radio-button selection, per-part character animation lookup, and a callback that
 * fills a list row by index.
 */
using UnityEngine;

public interface IGameItem
{
	GameItemID ItemID { get; }
	Transform ItemTrans { get; }
}

public interface IModalDataReceiver<TData>
{
	void SetData(TData data);
}

public interface IRadioButton
{
	void SetSelected();
	void SetUnSelected();
	bool GetSelectedState();
}

public interface ISceneAnimationData
{
	CCAnimationData GetNextAnimData();
	CCAnimationData GetTouchData(CharacterPart part);
}

public delegate void UpdateListItem(Transform item, int index);
