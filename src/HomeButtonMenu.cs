/*
 * A furniture button of the home bar ("Home_Button_Item" prefab): the item's icon and how many of
 * it the bar holds. Dragging it up out of the bar takes one item: the button leaves the list for
 * the DragRoot (the rest of the count stays behind in a button of its own), and once the finger
 * is above the bar the furniture itself appears on the floor under the finger and follows it.
 * Dropped in the room the item is placed and keeps this button, hidden, as its DragButton;
 * dropped back on the bar, the item is removed and the button goes back into the list.
 * ResetButton puts a loose button back: into the bar button of the same item when there is one,
 * otherwise into the list.
 */
using TabTale.Zenmenia;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class HomeButtonMenu : CCButton, IBeginDragHandler, IDragHandler, IEndDragHandler
{
	/// <summary>
	/// The item's icon.
	/// </summary>
	public Image Sprite;

	/// <summary>
	/// The count label.
	/// </summary>
	public Text m_CountText;

	private HomeItemInfo mInfo;
	private int mCount = 1;
	private bool mCountEnable = true;
	private bool mShowEnable = true;
	private bool mEnableMove;
	private HomeDragBase mDragItem;

	public HomeItemInfo Info
	{
		get { return mInfo; }
	}

	/// <summary>
	/// True while the player is dragging this button.
	/// </summary>
	public bool ButtonInDrag { get; private set; }

	public static HomeButtonMenu Create(HomeItemInfo info, Transform parent)
	{
		GameObject go = CCLoad.LoadGameObject(PlayerKey.Home_Button_Item, parent, true);
		HomeButtonMenu button = go.GetComponent<HomeButtonMenu>();
		if (button == null)
		{
			button = go.AddComponent<HomeButtonMenu>();
		}
		button.Init(info);
		return button;
	}

	private void Init(HomeItemInfo info)
	{
		mInfo = info;
		if (Sprite == null)
		{
			Sprite = HomeButtonParts.GetIcon(gameObject);
		}
		if (m_CountText == null)
		{
			m_CountText = GetComponentInChildren<Text>();
		}
		Sprite.sprite = CCLoad.LoadSprite(HomeData.Instance.GetButtonName(info));
		SetCount(mCount);
	}

	public void SetCount(int count)
	{
		mCount = count;
		if (m_CountText != null)
		{
			m_CountText.text = count.ToString();
		}
	}

	public void AddCount(int count)
	{
		SetCount(mCount + count);
	}

	public void SetCountEnable(bool enable)
	{
		mCountEnable = enable;
		UpdateView();
	}

	/// <summary>
	/// Shows or hides the button's icon and count; hidden while its item stands in the room.
	/// </summary>
	public void SetShowEnable(bool enable)
	{
		mShowEnable = enable;
		UpdateView();
	}

	/// <summary>
	/// True for a loose button (being dragged, or kept by an item in the room), false for one that
	/// sits in the bar's list.
	/// </summary>
	public void SetEnableMove(bool enable)
	{
		mEnableMove = enable;
	}

	private void UpdateView()
	{
		Sprite.gameObject.SetActive(mShowEnable);
		if (m_CountText != null)
		{
			m_CountText.gameObject.SetActive(mShowEnable && mCountEnable);
		}
	}

	/// <summary>
	/// Puts the loose button back into the bar.
	/// </summary>
	public void ResetButton()
	{
		ButtonInDrag = false;
		mDragItem = null;
		HomeControlBar bar = HomeControlBar.Instance;
		HomeButtonMenu other = bar.GetButton(mInfo);
		if (other != null && other != this)
		{
			other.AddCount(mCount);
			Destroy(gameObject);
		}
		else
		{
			if (transform.parent != bar.GridGroup.transform)
			{
				bar.ScrollControl.Insert(gameObject);
			}
			SetEnableMove(false);
			SetShowEnable(true);
			SetCountEnable(true);
			CCAction.ScaleTo(Sprite.gameObject, Vector3.one, 0.3f);
		}
		bar.UpdateBar();
	}

	private bool GetDragEnable()
	{
		return GameMainController.SceneStaus == SceneStatus.Play && !HomeControlPlay.InPlay;
	}

	public void OnBeginDrag(PointerEventData eventData)
	{
		if (mEnableMove || !GetDragEnable())
		{
			return;
		}
		HomeControlBar bar = HomeControlBar.Instance;
		if (mCount > 1)
		{
			HomeButtonMenu rest = Create(mInfo, bar.GridGroup.transform);
			rest.transform.SetSiblingIndex(transform.GetSiblingIndex());
			rest.SetCount(mCount - 1);
			rest.SetEnableMove(false);
			SetCount(1);
		}
		transform.SetParent(bar.ScrollControl.DragRoot.transform);
		SetEnableMove(true);
		SetCountEnable(false);
		bar.UpdateBar();
		ButtonInDrag = true;
	}

	public void OnDrag(PointerEventData eventData)
	{
		if (!ButtonInDrag)
		{
			return;
		}
		transform.position = CCTool.GetScreenToUIWorldPos(eventData.position);
		if (mDragItem == null)
		{
			if (HomeDragBase.EnableToBar())
			{
				return;
			}
			mDragItem = HomeDragBase.Create(mInfo, GameObject.Find("GameObjectRoot").transform, GetFloorPos(eventData.position));
			mDragItem.DragButton = this;
			mDragItem.InitCollider();
			mDragItem.SetMoveState();
			HomeData.FlurryGiftUse(mInfo.tag);
		}
		mDragItem.SetPosition(GetFloorPos(eventData.position));
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		if (!ButtonInDrag)
		{
			return;
		}
		ButtonInDrag = false;
		if (mDragItem == null)
		{
			ResetButton();
			return;
		}
		HomeDragBase item = mDragItem;
		mDragItem = null;
		item.SetPosition(GetFloorPos(eventData.position));
		item.OnDragEnd();
	}

	/// <summary>
	/// The point of the room's floor under the screen position; zero when it misses the floor.
	/// </summary>
	private Vector3 GetFloorPos(Vector2 screenPos)
	{
		if (screenPos.y < 0f)
		{
			screenPos.y = 0f;
		}
		Ray ray = Camera.main.ScreenPointToRay(screenPos);
		RaycastHit hit;
		if (HomeControlBg.Instance.BgCollider.Raycast(ray, out hit, 1000f))
		{
			return hit.point;
		}
		return Vector3.zero;
	}
}

/// <summary>
/// Finds a home bar button's icon: the child image named "Sprite", else its first child image; a
/// button without one gets an empty "Sprite" child image.
/// </summary>
static class HomeButtonParts
{
	public static Image GetIcon(GameObject button)
	{
		Transform named = button.transform.Find("Sprite");
		if (named != null && named.GetComponent<Image>() != null)
		{
			return named.GetComponent<Image>();
		}
		foreach (Image image in button.GetComponentsInChildren<Image>())
		{
			if (image.gameObject != button)
			{
				return image;
			}
		}
		GameObject go = new GameObject("Sprite");
		go.transform.SetParent(button.transform, false);
		return go.AddComponent<Image>();
	}
}
