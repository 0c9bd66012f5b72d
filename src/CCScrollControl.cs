/*
 * A scrolling list of buttons: a ScrollRect whose content is a GridLayoutGroup, plus a DragRoot
 * above the list where a button lives while it is dragged or flies in, so the list neither clips
 * nor lays it out. UpdateGrid sizes the grid to its buttons along the scroll direction (one row
 * for a horizontal list, one column for a vertical one), so the ScrollRect scrolls over all of
 * them.
 */
using UnityEngine;
using UnityEngine.UI;

public class CCScrollControl : MonoBehaviour
{
	public ScrollRect ScrollRect;

	public GridLayoutGroup GridGroup;

	public CCScrollDragRoot DragRoot;

	/// <summary>
	/// True for a list that scrolls sideways (the home bar), false for one that scrolls up and
	/// down (the dress and party lists).
	/// </summary>
	public bool Horizontal = true;

	void Awake()
	{
		if (ScrollRect == null)
		{
			ScrollRect = GetComponentInChildren<ScrollRect>();
		}
		if (GridGroup == null)
		{
			GridGroup = GetComponentInChildren<GridLayoutGroup>();
		}
		if (DragRoot == null)
		{
			DragRoot = GetComponentInChildren<CCScrollDragRoot>();
		}
		if (DragRoot == null)
		{
			GameObject root = new GameObject("DragRoot");
			root.transform.SetParent(transform, false);
			DragRoot = root.AddComponent<CCScrollDragRoot>();
		}
	}

	/// <summary>
	/// Removes every button from the list.
	/// </summary>
	public void Clear()
	{
		Transform grid = GridGroup.transform;
		for (int i = grid.childCount - 1; i >= 0; i--)
		{
			GameObject child = grid.GetChild(i).gameObject;
			child.transform.SetParent(null);
			Destroy(child);
		}
	}

	/// <summary>
	/// Puts a button at the front of the list.
	/// </summary>
	public void Insert(GameObject item)
	{
		item.transform.SetParent(GridGroup.transform);
		item.transform.SetSiblingIndex(0);
	}

	/// <summary>
	/// Sizes the grid to its buttons; with resetPosition the list also scrolls back to its start.
	/// </summary>
	public void UpdateGrid(bool resetPosition = false)
	{
		int count = 0;
		Transform grid = GridGroup.transform;
		for (int i = 0; i < grid.childCount; i++)
		{
			if (grid.GetChild(i).gameObject.activeSelf)
			{
				count++;
			}
		}
		RectTransform rect = GridGroup.GetComponent<RectTransform>();
		if (rect != null)
		{
			if (Horizontal)
			{
				rect.SetWidth(Mathf.Max(0f, count * (GridGroup.cellSize.x + GridGroup.spacing.x) - GridGroup.spacing.x));
			}
			else
			{
				rect.SetHeight(Mathf.Max(0f, count * (GridGroup.cellSize.y + GridGroup.spacing.y) - GridGroup.spacing.y));
			}
		}
		if (resetPosition)
		{
			if (Horizontal)
			{
				CCAction.MoveLocalX(GridGroup.gameObject, 0f, 0.3f);
			}
			else
			{
				CCAction.MoveLocalY(GridGroup.gameObject, 0f, 0.3f);
			}
		}
	}
}
