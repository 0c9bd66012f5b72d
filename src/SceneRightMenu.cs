/*
 * A paged side menu. Its CCDragButton items are grouped four to a page inside a tall grid, and the
 * menu scrolls that grid by one page height. Awake wires every child CCButton to OnButtonClick and
 * picks out the prev/next buttons, then InitGrid sizes the grid and snaps it to page 1. Prev/next
 * clamp the target page and call MovePage. IMovePage updates the current index and button states,
 * then either snaps or tweens the grid for 0.3 s. Touch is disabled through the main controller
 * during the tween.
 */
using UnityEngine;
using System.Collections;
using TabTale;
using UnityEngine.UI;

public class SceneRightMenu :GameView
{
	# region view
	private GridLayoutGroup m_Grid;

	private float m_Spacing_Y;  // Layload space
	private float m_PageHeight;      //每一页高度

	[SerializeField]
	private RectTransform m_Content;    //分页根

	private CCButton m_ButtonUp;
	private CCButton m_ButtonDown;

	#endregion view

	#region fields
	private int m_PageCount = 1;
	private int m_CurPageIndex = 1;

	private Coroutine m_MoveCoroutine;
	#endregion fields


	#region Unity IF

	[Inject]
	public GameMainController m_MainControl { get; set; }

	protected override void Awake()
	{
		base.Awake();

		var button_list = this.GetComponentsInChildren<CCButton>();

		foreach (var button in button_list)
		{
			// Assigning here replaces any existing handler on every child button. Buttons other
			// than Grid_Prev and Grid_Next reach the default case and do nothing here.
			button.onClick = OnButtonClick;

			if (button.ButtonID == GameButtonID.Grid_Prev)
			{
				m_ButtonUp = button;
			}
			else if (button.ButtonID == GameButtonID.Grid_Next)
			{
				m_ButtonDown = button;
			}
		}

		// CheckButtonState uses both m_ButtonUp and m_ButtonDown, so children with Grid_Prev and
		// Grid_Next IDs are required.
		InitGrid();
	}

	#endregion Unity IF

	#region private function

	/// 初始化网格
	void InitGrid()
	{
		m_Grid = this.GetComponentInChildren<GridLayoutGroup>();

        m_Spacing_Y = m_Grid.spacing.y;

		var list = m_Grid.GetComponentsInChildren<CCDragButton>();
		int count = list.Length;

		float maxheight = m_Grid.spacing.y;
		
        //计算总页数
        if (count % 4 == 0)
        {
            // Page count rounds up. Example: 9 items gives 9 % 4 = 1, so 9 / 4 + 1 = 3 pages. With
            // no items the count is 0.
            this.m_PageCount = count / 4;
        }
        else
        {
            this.m_PageCount = count / 4 + 1;
        }

        //计算网格总高度
        this.m_PageHeight = this.m_Content.GetHeight();
        // One page is as tall as the visible content area. Example: 3 pages at 400 give a grid
        // 1200 high.
        var groupheight = this.m_PageHeight * m_PageCount;
        m_Grid.GetComponent<RectTransform>().SetHeight(groupheight);

		// m_CurPageIndex starts at 1, so this call finds index equal to the last page and snaps
		// without animating.
		MovePage(m_CurPageIndex);

	}

	/// <summary>取得经过偏移之后的页面位置</summary>
	private float GetPagePosY(int index)
	{
		// Every page position is shifted up by half the vertical spacing.
		float offset = (m_Spacing_Y * -0.5f);

		// 如果已经是第一页,直接返回当前位置
		if (index < 1)
		{
			return offset;
		}

		// 如果已经是末页,直接返回当前位置
		if (index > m_PageCount)
		{
			return offset;
		}


		// Example: page 2 with height 400 and spacing 20 gives 400 − 10 = 390. Indexes out of
		// range get page 1's position.
		return (index - 1) * m_PageHeight + offset;
	}

	private void MovePage(int index)
	{
		if (m_MoveCoroutine != null)
		{
			StopCoroutine(m_MoveCoroutine);    // 先停止之前没有执行完的动
		}

		m_MoveCoroutine = this.StartCoroutine(IMovePage(index));
	}


	private IEnumerator IMovePage(int index)
	{
		// The old index must be captured before it is overwritten, to decide between snapping and
		// animating.
		var lastpage = this.m_CurPageIndex;

		// 更新当前页索引值
		this.m_CurPageIndex = index;

		// 检查按钮的状态
		this.CheckButtonState();

		// 计算目标位置
		float pos_y = this.GetPagePosY(index);

		// 如果目标页就是当前页,则不播放移动动画
		if (index == lastpage)
		{
			m_Grid.transform.SetLocal_Y(pos_y);
			yield break;
		}

		// 播放页面移动效果前,禁用触屏
		m_MainControl.SetTouchEnable(false);
		CCAction.MoveLocalY(m_Grid.gameObject, pos_y, 0.3f, LeanTweenType.linear);

		// 要等待页面移动动画播放完成
		yield return new WaitForSeconds(0.3f);

		// 恢复屏幕触摸
		m_MainControl.SetTouchEnable(true);
	}
	#endregion pravite

	#region ButtonClick
	private void OnButtonClick(CCButton button)
	{
		switch (button.ButtonID)
		{
			case GameButtonID.Grid_Prev:
				UpPage();
				break;
			case GameButtonID.Grid_Next:
				DownPage();
				break;

			default:
				break;
		}
	}

	private void DownPage()
	{
		// At the last page this clamps to the same page, which snaps in place with no animation.
		int page = this.CheckPage(this.m_CurPageIndex + 1);
		this.MovePage(page);
	}

	private void UpPage()
	{
		int page = this.CheckPage(this.m_CurPageIndex - 1);
		this.MovePage(page);
	}

	private int CheckPage(int page)
	{
		if (page < 1)
		{
			page = 1;
		}
		else if (page > m_PageCount)
		{
			page = m_PageCount;
		}

		return page;
	}

	/// 根据当前页面状态,更新按钮的显示状态
	private void CheckButtonState()
	{
		// At either end the button is dimmed to half opacity and disabled. With a single page,
		// both are disabled.
		if (m_CurPageIndex == m_PageCount)
		{
			m_ButtonDown.gameObject.SetImageOpacity(0.5f);
			m_ButtonDown.enabled = false;
		}
		else
		{
			m_ButtonDown.gameObject.SetImageOpacity(1f);
			m_ButtonDown.enabled = true;
		}

		if (m_CurPageIndex <= 1)
		{
			m_ButtonUp.gameObject.SetImageOpacity(0.5f);
			m_ButtonUp.enabled = false;
		}
		else
		{
			m_ButtonUp.gameObject.SetImageOpacity(1f);
			m_ButtonUp.enabled = true;
		}
	}


	#endregion ButtonClick

}
