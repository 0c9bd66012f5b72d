/*
 * Runs the feed popup. On Start it reads the model's posts and shows an empty-state panel if there
 * are none. Otherwise it raises the like counts and builds up to three items, newest first, in a
 * grid. Scrolling recycles those items: the one that leaves view is destroyed and the next post is
 * created on the far side, so no more than three exist at a time. Deleting a post asks for
 * confirmation, removes it through the model and rebuilds the visible items. The photo button
 * enters the photo booth once camera permission is held or granted.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TabTale;
using UnityEngine;
using UnityEngine.UI;
using TabTale.Zenmenia;

public class MobilestagramManager : CCPopupView 
{
	/// <summary>
	/// Number of post items that exist at once; recycling keeps the count at this value.
	/// </summary>
	private const int OnePageMessageNum = 3;
	
	[SerializeField]
    Scrollbar verticalbar;

	Vector3 StartPos;//弹出动画的起点位置

	[SerializeField]
	GameObject stagramItemPrefab;

    [SerializeField]
    GameObject stagramSpericalItem;

	[SerializeField]
	GameObject itemGird, postSomethingUI,scrollPanelUI;

    GameData mData;

    [SerializeField]
    SecondSurePanelControl mSecondPanelControl;

	[SerializeField]
	ScrollRect mMainrect;

	[SerializeField]
	GameObject mGuideGameobject;

	//微博消息列表数据集合
	List<StagramItemData> mItemDatas;

    //将要删除的微博
    List<int> mDeletedList;

    [SerializeField]
    ScrollRect mScroll;

    [SerializeField]
    List<StagramMessageItem> curShowItems;

    CCButton mCurClickCCBtn;

    float GridHeight;
	/// <summary>
	/// Vertical step between posts. GridHeight, the recycle threshold and the placement of new
	/// items are all built on it.
	/// </summary>
	float itemHeight = 573.0f;

    /// <summary>
    /// Grid y at which the last recycle happened. CreateMessageAsyn sets it, and each recycle moves
    /// it by one itemHeight.
    /// </summary>
    float LastShowPos;
    /// <summary>
    /// Number of posts in the list. It is decremented on deletion rather than re-read from the
    /// model.
    /// </summary>
    int AllPageCount;
	// ===============================================================
	// Get/Set
	// ===============================================================
	[Inject]
	public StagramStateModel mStagramModel { get; set; }

	protected override void Start () 
    {
        StartPos = new Vector3(0, -800, 0);
        // mItemDatas is the model's own list, so removals made through the model show up here too.
        mItemDatas = mStagramModel.GetItems();
        //将要删除的微博列表
        mDeletedList = new List<int>();
        AllPageCount = mItemDatas.Count;
        curShowItems = new List<StagramMessageItem>();
        
		base.Start();
        
		InitUI();
	}

    #region 微博消息列表的初始化
	private void InitUI()
	{
        mData = GameData.Instance;
        mData.mNeedShowStagram = false;
		// With no posts the grid is never built and no scroll listener is added.
		if (mStagramModel.ItemsCount() <= 0) 
		{

			postSomethingUI.SetActive (true);
			scrollPanelUI.SetActive (false);

            mGuideGameobject.SetActive(true);

            return;
		}

		postSomethingUI.SetActive (false);
		scrollPanelUI.SetActive (true);

        mGuideGameobject.SetActive(false);

        //随机点赞数
        mStagramModel.randomPeopleLikeNum();

        // Like counts are raised before any item is built, so the first items already show the new
        // numbers. This happens each time the popup starts with posts.
        StartCoroutine(CreateMessageAsyn());
        
        //滑动事件
        mScroll.onValueChanged.AddListener((Vector2 a) =>
        {
            // Every scroll change checks whether the grid has moved a whole item height since the
            // last recycle.
            WrapContent();
        });
   
    }

    //列表复用
    private void WrapContent()
    {
        float newPos = itemGird.transform.localPosition.y;

        // One item is recycled per item height the grid moved since the last recycle. For
        // example, from a LastShowPos of -2045.5, moving the grid to -1472.5 or higher triggers
        // the downward update and LastShowPos becomes -1472.5.
        while (Mathf.Abs(newPos - LastShowPos) >= itemHeight)
        {
            if(curShowItems == null || curShowItems.Count <= 0)
            {
                return;
            }

            //先排序
            SortItemList();
            //知道了滑动的方向
            //如果是向下滑动的
            if (newPos > LastShowPos)
            {
                // A rising grid means the list is moving toward older posts, so the top item is
                // swapped for one below the bottom.
                UpdateItemDown();
                LastShowPos += itemHeight;
            }
            else
            {
                UpdateItemUp();
                LastShowPos -= itemHeight;
            }

        }
        
    }

    //向下滑动的情况
    private void UpdateItemDown()
    {
        //下滑情况更新最上面一条
        int upNum = curShowItems.Count;

        // curShowItems is sorted with the highest ID first. For example, while showing 9, 8 and 7,
        // the next post below is 9 - 3 = 6.
        int curNeedShowIDNum = curShowItems[0].ID - upNum;

        //最上面一条已经显示完了，不需要更新了
        if (curNeedShowIDNum < 0)
        {
            return;
        }

        //获取一个新的出现的位置的位置
        Vector3 newPos = curShowItems[0].gameObject.transform.localPosition - Vector3.up * itemHeight * upNum;

        //重新创建一个
        StagramMessageItem newItem = CreateStagramMessage(curNeedShowIDNum);

        // The new item goes three item heights below the old top item, which is one step below the
        // current bottom item.
        newItem.transform.localPosition = newPos;

        //销毁当前的第一个,表现为出屏幕
        GameObject.Destroy(curShowItems[0].gameObject);
        // Removing index 0 before adding keeps the list at three items, and the re-sort moves the
        // new lowest ID to the end.
        curShowItems.RemoveAt(0);

        curShowItems.Add(newItem);

        SortItemList();
       
    }

    //向上滑动的情况
    private void UpdateItemUp()
    {
        //上滑情况更新最下面一条
        int upNum = curShowItems.Count;

        // Mirrors the downward case: the last slot holds the lowest ID. For example, while showing
        // 8, 7 and 6, the next post above is 6 + 3 = 9, which is accepted only up to AllPageCount
        // - 1.
        int curNeedShowIDNum = curShowItems[upNum - 1].ID + upNum;

        //最下面面一条已经显示完了，不需要更新了
        if (curNeedShowIDNum > AllPageCount - 1)
        {
            return;
        }


        //获取一个新的出现的位置的位置
       Vector3 newPos = curShowItems[upNum - 1].gameObject.transform.localPosition + Vector3.up * itemHeight * upNum;
       

        //重新创建一个
        StagramMessageItem newItem = CreateStagramMessage(curNeedShowIDNum);
      

        // Placed three item heights above the old bottom item, which is one step above the current
        // top.
        newItem.transform.localPosition = newPos;

        //销毁当前的最后一个,表现为出屏幕
        GameObject.Destroy(curShowItems[upNum - 1].gameObject);
        curShowItems.RemoveAt(upNum - 1);

        curShowItems.Add(newItem);

        SortItemList();



    }


    #endregion

    /// <summary>
    ///创建一页的内容 
    /// </summary>
    /// <returns></returns>
    IEnumerator CreateMessageAsyn()
    {
        // With fewer than three posts, fewer items are made; for example, two posts create two
        // items.
        int createnum = Mathf.Min(mItemDatas.Count, OnePageMessageNum);

        // The grid reserves one full item height per post plus 80. For example, 10 posts give 10 ×
        // 573 + 80 = 5810.
        GridHeight = AllPageCount * itemHeight + 80;

        itemGird.GetComponent<RectTransform>().SetHeight(GridHeight);

        yield return new WaitForEndOfFrame();

        // For 10 posts: (573 - 5810) / 2 = -2618.5 becomes the grid's y, and LastShowPos starts
        // one item higher, at -2045.5.
        float startpos = (itemHeight - GridHeight) / 2;

        LastShowPos = startpos + itemHeight;

        itemGird.transform.localPosition = new Vector3(0, startpos, 0);

        // Builds from the newest post (the last index) downward, one per frame, while the
        // GridLayoutGroup still places each child.
        for (int i = mItemDatas.Count - 1; i >= mItemDatas.Count - createnum; --i)
        {
            curShowItems.Add(CreateStagramMessage(i));
            yield return new WaitForEndOfFrame();
        }

        //此时布局已经搞定了，可以关掉Grid,避免后期容器内布局改变
        itemGird.GetComponent<GridLayoutGroup>().enabled = false;
        // Leaves the highest ID first, which both recycle methods expect.
        SortItemList();

    }

    #region 出屏幕前的回调
    public override void OnDelayClose()
    {
        // Pending deletions in mDeletedList are applied in one batch just before the popup closes.
        if (mDeletedList != null && mDeletedList.Count > 0)
        {
            mStagramModel.DeletedItemInfoByList(mDeletedList);
        }

        base.OnDelayClose();
    }
    #endregion

    /// <summary>
    /// ID大的在上边
    /// </summary>
    private void SortItemList()
    {
        if (curShowItems == null || curShowItems.Count <= 0)
        {
            return;
        }

        //简单选择排序
        for (int i= 0; i < curShowItems.Count -1; i++)
        {
            for (int j = i+1; j < curShowItems.Count; j++)
            {
                // Exchange sort: each slot i ends up with the highest ID among itself and the
                // later slots, so the list comes out highest first. Three items need at most three
                // comparisons.
                if (curShowItems[i].ID < curShowItems[j].ID)
                {
                    StagramMessageItem a = curShowItems[i];
                    curShowItems[i] = curShowItems[j];
                    curShowItems[j] = a;
                    continue;
                }
            }
        }


    }
    #region 展示以及消失动画
        protected override float Show()
    {
        // The popup's placed position becomes the tween target. The popup then jumps to StartPos,
        // 800 units lower, and slides up to it.
        Vector3 endpos = transform.localPosition;
       
        transform.localPosition = StartPos;
        transform.localScale = Vector3.one;

        gameObject.SetActive(true);

        LeanTween.moveLocal(gameObject, endpos, 0.5f).setEase(LeanTweenType.easeInSine); ;

        // The returned 0.5 matches the length of the tween.
        return 0.5f;
    }

    protected override float Hide()
    {
        // Slides back down to StartPos over the same 0.5 seconds.
        LeanTween.moveLocal(gameObject, StartPos, 0.5f).setEase(LeanTweenType.easeOutSine);

        return 0.5f;
    }
    #endregion

    #region 创建平时的items
    private StagramMessageItem CreateStagramMessage(int Index)
    {
        StagramItemData temp = mItemDatas[Index];

		 if (temp == null)
		{
			return null;
		}

        // isCommonMessage selects stagramSpericalItem; otherwise the regular item prefab is used.
        // Either one is added as a child of the grid.
        GameObject itemObj = temp.isCommonMessage ? CCTool.AddChild(itemGird, stagramSpericalItem) : CCTool.AddChild(itemGird, stagramItemPrefab);
        itemObj.name = Index.ToString();
        StagramMessageItem itemScrip = itemObj.GetComponent<StagramMessageItem>();

        // ID is the post's index in the model's list. OnItemDeleted passes this value back to the
        // model as the index to remove.
        itemScrip.ID = Index;
        //为了不出现，上来就有叠加数
        int num = temp.peopleLikeNum;
		temp.peopleLikeNum = num;
        itemScrip.OnDeletedCallBackOnce = OnItemDeleted;
        // The delete button routes through this popup's OnButtonClick, which handles the
        // confirmation step.
        itemScrip.deletedBtn.onClick = OnButtonClick;
        itemScrip.ItemMessage = temp;

        return itemScrip;
    }

    #region 删除其中的item.每次删除一个，当前显示的相关的item会恢复到初始化状态
    private void OnItemDeleted(int ID)
    {
        // The model removes the post and its picture file. mItemDatas shrinks with it, because it
        // is the same list.
        mStagramModel.DeletedRecordItemInfo(ID);

        // An AllPageCount of 1 or less means the deleted post was the last one, so the empty panel
        // replaces the list.
        if (AllPageCount <=1)
        {
            postSomethingUI.SetActive(true);
            scrollPanelUI.SetActive(false);
            mGuideGameobject.SetActive(false);
        }
        else
        {
            AllPageCount --;

            // The count drops by one, and the visible items are rebuilt starting from the newest
            // post.
            ResPositionItems();
        }
    }

    //重新定位当前的item的位置
    private void ResPositionItems()
    {
        //销毁
        foreach (StagramMessageItem item in curShowItems)
        {
            GameObject.Destroy(item.gameObject);
        }

        curShowItems.Clear();
        
        // Re-enabling the layout lets the grid place the rebuilt items again; CreateMessageAsyn
        // turns it off once they are created.
        itemGird.GetComponent<GridLayoutGroup>().enabled = true;

        //重新生成
        StartCoroutine(CreateMessageAsyn());
    }
    #endregion

    private StagramMessageItem GetitemById(int ID)
    {
        for (int i = 0; i < curShowItems.Count; i++)
        {
            if (curShowItems[i].ID == ID)
            {
                return curShowItems[i];
            }
        }

        return null;
    }
    #endregion

    
    private void RequestCameraPermission()
    {
        Debug.Log("Requesting Permissions ...");
        // Subscribes before requesting so the result callback is caught.
        AndroidPermissionsWrapper.Instance.OnRequestPermissionsResultEvent += HandlePermissionRequest;
        AndroidPermissionsWrapper.Instance.RequestPermissions(new string[] { "android.permission.CAMERA" });
    }

    private void HandlePermissionRequest(string[] permissions, bool[] isGranted)
    {
        Debug.Log("Handling Permissions ...");

        // Clear the event or we will be get recursive callbacks...
        AndroidPermissionsWrapper.Instance.OnRequestPermissionsResultEvent -= HandlePermissionRequest;

        // If camera access is refused, nothing further happens and the popup stays open.
        if (WasPermissionGranted("android.permission.CAMERA", permissions, isGranted))
        {
            Debug.Log("Permissions Guaranteed ...");
            // The scene switch is stored in delayCallBack rather than run immediately, and
            // HardClose then closes the popup.
            delayCallBack = () => 
                {
                    string scenename = CCFlurry.SceneName(GameSceneID.Photo);
                    CCBehavior.SetSceneState("From_Other", scenename);
                    CCFlurry.Count("Scene_Entry",
                        new object[] { "From_Other", "Photo Booth_unlocked",
                            "Session_Number",CCBehavior.SessionNumber });

                    GameMainController.EnterScene(GameSceneID.Photo);
                };

            this.HardClose();

        }
    }

    private bool WasPermissionGranted(string permission, string[] permissions, bool[] isGranted)
    {
        Debug.Log("WasPermissionGranted YES");
        // The first entry with a matching name decides the result. A name that is absent from the
        // result arrays counts as not granted.
        for (int i = 0; i < permissions.Length; i++)
        {
            if (permissions[i] == permission)
            {
                return isGranted[i];
            }
        }

        Debug.Log("PermissionGranted NO");
        return false;
    }

    #region 按钮的触发
    protected override void OnButtonClick(CCButton button)
    {
        switch (button.ButtonID)
        {
            case GameButtonID.Mobile_EnterPhoto:
                // If camera access is already held, the booth opens at once. Otherwise a request
                // is made and HandlePermissionRequest continues the flow.
                if (AndroidPermissionsWrapper.Instance.CheckSelfPermission("android.permission.CAMERA"))
                {
                    Debug.Log("PSDK Permission Check");
                    Debug.Log("Yout already have garanted the permissions...");

                    delayCallBack = () =>
                    {
                        string scenename = CCFlurry.SceneName(GameSceneID.Photo);
                        CCBehavior.SetSceneState("From_Other", scenename);
                        CCFlurry.Count("Scene_Entry",
                            new object[] { "From_Other", "Photo Booth_unlocked",
                            "Session_Number",CCBehavior.SessionNumber });
                        GameMainController.EnterScene(GameSceneID.Photo);
                    };

                    this.HardClose();
                }
                else
                {
                    Debug.Log("Yout need permissions...");
                    RequestCameraPermission();
                }
                break;

            case GameButtonID.Mobile_DeletedItem:
                // The clicked button is kept so the confirmation callback can find its post.
                mCurClickCCBtn = button;
                mSecondPanelControl.HidePanelCallBackOnce = OnSecondSureBtnCallback;
                mSecondPanelControl.ShowDelectPanel();
                // The back button is unhooked while the confirm panel is open and rehooked in
                // OnSecondSureBtnCallback.
                UnSubscribeFromBackButtonEvent();
                break;

            default:
                base.OnButtonClick(button);
                break;
        }
    }
    #endregion

    #region 触发删除微博的二次确认按钮点击事件
    private void OnSecondSureBtnCallback(bool sure)
    {
        // Runs first so the back button is restored whether or not the user confirmed.
        SubscribeToBackButtonEvent();
        if (!sure)
        {
            return;
        }

        if (mCurClickCCBtn == null)
        {
            return;
        }

        // The delete button must sit two levels below the post's StagramMessageItem.
        StagramMessageItem temp = mCurClickCCBtn.transform.parent.parent.GetComponent<StagramMessageItem>();

        temp.DeletedItem();
        // Clearing the stored button makes a repeated confirmation stop at the null check above.
        mCurClickCCBtn = null;
    }
    #endregion
}
