/*
 * Controls the home decorating scene. PlayInit gathers the child controls, and PlayStart loads the
 * layout stored for the current character under the record key "HomeData_Scene". PlayEnd saves the
 * layout back and saves a screenshot when not in play mode. Tap and drag gestures go first to the
 * character and the guide, then to the frontmost draggable item or a prop on it; a drag that
 * starts on empty space moves the camera. The saved JSON is keyed by character id and holds items
 * with nested props, wall and floor tags, and the camera's x.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using TabTale.Zenmenia;

public class HomeSceneManager : CCSceneBase
{
    /// <summary>
    /// The item being dragged from the Started phase until Finished; null when the drag is on the
    /// character or the camera.
    /// </summary>
    private HomeDragBase m_DragItem;
    private HomeControlCamera m_CameraControl;
    private HomeControlBg m_BgControl;
    private HomeControlCharacter m_CharacterControl;
    private CCScrollControl m_ScrollView;
    private Collider m_FloorCollider;
    /// <summary>
    /// Root under which all placed items live; save walks it, and loaded items are created under
    /// it.
    /// </summary>
    private Transform m_GragItemRoot;

    private HomeControlBar m_BarControl;
    private HomeControlGuide m_GuideControl;
    GameProcessBarManager m_ProcessBar;

    private GameCharacterID m_CharacterID;
    private HomePrompt m_ScenePrompt;
    bool InDragMove = false;
    /// <summary>
    /// Screen-space gap between the pointer and the item at drag start. GetFloorPos subtracts it so
    /// the item keeps its grip point instead of jumping to the pointer.
    /// </summary>
    Vector3 Move_Offset;
    bool InDragCamera = false;

    [Inject]
    public TapGestureSignal tapGestureSignal{ get; set; }
    [Inject]
    public DragGestureSignal dragGestureSignal{ get; set; }
    [Inject]
    public GameRecordStateModel record{ get; set; }

    /// <summary>
    /// These registrations pair with RemoveListeners, which must remove the same handlers.
    /// </summary>
    protected override void AddListeners()
    {
    	base.AddListeners();
        tapGestureSignal.AddListener(OnSceneTap);
        dragGestureSignal.AddListener(OnSceneDrag);
        m_OnPopCloseSignal.AddListener(UpdateStore);
    }

    protected override void RemoveListeners()
    {
    	base.RemoveListeners();
        tapGestureSignal.RemoveListener(OnSceneTap);
        dragGestureSignal.RemoveListener(OnSceneDrag);
        m_OnPopCloseSignal.RemoveListener(UpdateStore);
    }

    protected override void PlayInit()
    {
        base.PlayInit();
        m_GragItemRoot = GameObject.Find("GameObjectRoot").transform;
        m_CameraControl = this.GetComponentInChildren<HomeControlCamera>();
        m_BgControl = this.GetComponentInChildren<HomeControlBg>();
        m_ScrollView = this.GetComponentInChildren<CCScrollControl>();
        m_CharacterControl = this.GetComponentInChildren<HomeControlCharacter> ();
        m_GuideControl = this.GetComponentInChildren<HomeControlGuide> ();

        if (m_BgControl != null)
        {
            m_BgControl.UpdateBg();
            // The floor collider is the only surface GetFloorPos raycasts against, so it must be
            // set before any item drag.
            m_FloorCollider = m_BgControl.BgCollider;
        }

        m_ProcessBar = this.GetComponentInChildren<GameProcessBarManager> ();
        m_ProcessBar.onFinish = OnProcessComplete;
    }

    protected override void PlayStart()
    {
        base.PlayStart();

        // The character id selects the JSON entry, so it has to be set before LoadHomeData.
        m_CharacterID = GameCharacterID.Character_1;
        LoadHomeData();

        m_BarControl = this.GetComponentInChildren<HomeControlBar>();
        m_BarControl.InitBar();

        // Shadow Y-following is off in the home scene, and PlayEnd turns it back on.
        m_CharacterManager.MainCharacter.Shadow.followY = false;

		AddPrompt ();
        if (!GameData.TestMode)
        {
            CCButton[] buttons = this.transform.GetComponentsInChildren<CCButton>();
            foreach(CCButton button in buttons)
            {
                if(button.ButtonID == GameButtonID.Scene_Test)
                {
                    button.gameObject.SetActive(false);
                }
            }
        }
    }

	public override void OnLoadingFinished ()
	{
        base.OnLoadingFinished ();
	}

    protected override void PlayEnd()
    {
        base.PlayEnd();
        SaveHomeData();
        // InPlay is read here before it is cleared below, so no screenshot is taken when the scene
        // ends from play mode.
        if(!HomeControlPlay.InPlay)
            SaveScreenShot();
        m_CharacterManager.MainCharacter.Shadow.followY = true;
        if (HomeControlPlay.InPlay)
        {
            HomeControlPlay.InPlay = false;
        }
    }

    private void Update()
    {   
    }

    private void OnSceneTap(TapGesture pTapGesture)
    {
        // A tap does nothing outside Play status, in play mode or over UI. A touch handled by the
        // character or the guide consumes it before items are checked.
        if(GameMainController.SceneStaus != SceneStatus.Play)
            return;

        if(HomeControlPlay.InPlay)
            return;

		if(m_MainController.IsUGUITouched)  
			return;  
        
        if(m_CharacterManager.MainCharacter.PlayTouch())
            return;
        if(m_GuideControl!=null&&m_GuideControl.Touch())
            return;
        HomeDragBase dragitem = GetDragItem(pTapGesture.Position);
        if(dragitem != null)
        {
            dragitem.PlayTouchAnimation();
        }        
    }

    void InitOffset()
    {
        // Z is zeroed so the offset is purely 2D: with the pointer at (500,300) and the item at
        // (480,260) on screen, Move_Offset is (20,40).
        Vector3 itempos = CCTool.GetSceneToScreenPos(m_DragItem.transform.position);
        itempos.z = 0;
        Move_Offset = Input.mousePosition - itempos;
    }

    private void OnSceneDrag(DragGesture pDragGesture)
    {
        if(GameMainController.SceneStaus != SceneStatus.Play)
            return;

        if(HomeControlPlay.InPlay)
            return;

        switch(pDragGesture.Phase)
        {
            case ContinuousGesturePhase.Started:
                // The character gets the first chance at the drag; if it enters drag state, items
                // and the camera are ignored for this gesture.
                if(!m_CharacterControl.InDrag)
                {
                    m_CharacterControl.OnDragStart();
                }
                if(m_CharacterControl.InDrag)
                    return;

                HomeDragBase dragitem = GetDragItem(pDragGesture.Position);
                        
                if(dragitem != null)
                {
                    m_DragItem = dragitem;
                    m_DragItem.SetMoveState();
                    InitOffset();
                    m_DragItem.DragOffset = Move_Offset;
                }
                else
                {
  		            // The UI check applies only when no item was hit, so a drag starting on UI
  		            // never moves the camera.
  		            if(m_MainController.IsUGUITouched)  
				        return;  

                    m_CameraControl.StopAutoMove();
                    m_CameraControl.OnDragStart();
                    InDragCamera = true;
                }
                break;
            case ContinuousGesturePhase.Updated:
                if(m_CharacterControl.InDrag)
                {
                    m_CharacterControl.OnDragMove();
                }
                else
                {
                    if(m_DragItem != null)
                    {
                        Vector3 MovePos = GetFloorPos();
                        Debug.Log(MovePos);
                        m_DragItem.SetPosition(MovePos);
                        InDragMove = true;
                        // The camera auto-scrolls by pointer x only while the dragged item is
                        // active; otherwise auto-scroll stops.
                        if(m_DragItem.gameObject.activeSelf)
                        {
                            m_CameraControl.SetAutoMove(pDragGesture.Position.x);
                        }
                        else
                        {
                            m_CameraControl.StopAutoMove();
                        }
                    }
                    else if(InDragCamera)
                    {
                        m_CameraControl.OnDragMove(pDragGesture);
                    }
                }
                break;
            case ContinuousGesturePhase.Finished:
                // Auto-scroll is stopped at every drag end, whichever target was being dragged.
                m_CameraControl.StopAutoMove();
                if(m_CharacterControl.InDrag)
                {
                    m_CharacterControl.OnDragEnd();
                    m_CharacterControl.WaitToMove();
                }
                else
                {
        
                    // The final floor position is applied once more before release, and the drag
                    // state is cleared so the next gesture starts fresh.
                    if(m_DragItem != null)
                    {
                        Vector3 MovePos = GetFloorPos();
                        m_DragItem.SetPosition(MovePos);
                        m_DragItem.OnDragEnd();
                        m_DragItem = null;  
                        InDragMove = false;
                        m_CharacterControl.WaitToMove();
                    }
                    else if(InDragCamera)
                    {
                        m_CameraControl.OnDragEnd(pDragGesture);
                        m_CharacterControl.WaitToMove();
                    }
                    InDragCamera = false;
                }
                break;
        }            
    }

    protected HomeDragBase GetDragItem(Vector3 position)
    {
        HomeDragBase dragItem = null;
        // A touch on the character never picks an item.
        if(m_CharacterControl.IsTouchCharacter())
            return dragItem;

        List<RaycastHit> DragItems = CCCollider.GetHitList<HomeDragBase>(position);
        RaycastHit curhit = new RaycastHit();
        // The first hit seeds the choice, because a default RaycastHit has a null collider. After
        // that, the hit with the larger z wins: items at z 1 and z 3 yield the one at 3.
        foreach(RaycastHit h in DragItems)
        {
            if( curhit.collider == null)
            {
                curhit = h;
            }
            else if( curhit.transform.position.z < h.transform.position.z)
            {
                curhit = h;
            }   
        }
        if(curhit.collider != null)
        {
            dragItem = curhit.transform.GetComponent<HomeDragBase>();//方块状体
            // A prop under the chosen item whose mesh collider is under the pointer takes
            // precedence over the item itself.
            HomeDragProps tItem = GetTouchItem<HomeDragProps>(dragItem.transform ,position);//道具查找
            if (tItem != null)
            {
                dragItem = tItem;
            }
        }

        return dragItem;
    }

    private T GetTouchItem<T>(Transform root , Vector3 position) where T : HomeDragBase
    {
        // Returns the first child, in GetComponentsInChildren order, whose mesh collider is hit at
        // the position, or null if none is hit.
        T tPropDrag = default(T);
        T[] props = root.GetComponentsInChildren<T>();
        foreach(var prop in props)
        {
            if (CCCollider.GetColliderHit(prop.MeshCollider , position).collider != null)
            {
                tPropDrag = prop;
                break;
            }
        }
        return tPropDrag;
    }

    Vector3 GetFloorPos()
    {
        // Y is clamped to 0 so the ray is never cast from below the bottom of the screen.
        Vector3 pos = Input.mousePosition - Move_Offset;
        if(pos.y < 0)
            pos.y =0;
        Ray mouseRay = Camera.main.ScreenPointToRay(pos);
        RaycastHit hit;

        // Only the floor collider is tested, up to 1000 units. A miss returns Vector3.zero, and
        // the item is placed there.
        if (m_FloorCollider.Raycast(mouseRay, out hit, 1000))
        {
            Debug.Log(hit.collider.gameObject.name);
            return hit.point;
        }
        else
            return Vector3.zero;

    }

    public string GetFilenName()
    {
        return "homescenedata.json"; 
    }

    /// <summary>
    /// Returns null for a missing item or one tagged None, and callers skip those. The name string
    /// is later passed back to the HomeItemInfo constructor on load.
    /// </summary>
    JsonData PackItemJson(HomeDragBase item)
    {
        if(item == null)
        {
            return null;
        }
        if(item.m_info.tag== HomeItemTag.None)
        {
            return null;
        }
        JsonData ret = new JsonData();
        ret["name"] = item.m_info.ToString();
        ret["position"] = CCTool.Vector3ToString(item.LockPos);
        return ret;
    }

    public void SaveHomeData()
    {
        string jsonstring = record.GetString("HomeData_Scene");
        // Every "NaN" in the stored text is replaced by "0" before parsing.
        jsonstring = jsonstring.Replace("NaN","0");
        if(jsonstring.Contains("NaN"))
        {
            return;
        }
        JsonData alldata = JsonMapper.ToObject(jsonstring);


        JsonData itemsArray = new JsonData();
        HomeDragProps[] curdragItems = m_GragItemRoot.GetComponentsInChildren<HomeDragProps>();
        // Starts with every prop under the root. Props saved inside an active item are removed,
        // and whatever remains is saved as a top-level entry.
        List<HomeDragProps> DragPropslist = new List<HomeDragProps>(curdragItems);

        HomeDragItem[] parentItems = m_GragItemRoot.GetComponentsInChildren<HomeDragItem>();
        for(int i = 0; i< parentItems.Length; i++)
        {
            HomeDragItem item = parentItems[i];

            if(!item.gameObject.activeSelf)
            {
                continue;
            }
            JsonData props = new JsonData();
            HomeDragProps[] curProps = item.GetComponentsInChildren<HomeDragProps>();
            for(int j = 0; j<curProps.Length;j++)
            {
                HomeDragProps prop = curProps[j];
                if(!prop.gameObject.activeSelf)
                {
                    continue;
                }
                JsonData propitem = PackItemJson(prop);
                if(propitem==null)
                {
                    continue;
                }
                props.Add(propitem);
                DragPropslist.Remove(prop);
            }
            // A JsonData that never received an Add is not an array, so an empty string is stored
            // instead of an empty props list.
            if(!props.IsArray)
            {
                props =(JsonData)string.Empty;
            }

            // An item tagged None is skipped here together with its props, which were already
            // removed from DragPropslist and so are not saved.
            JsonData TmpSave = PackItemJson(item);
            if(TmpSave==null)
            {
                continue;
            }
            TmpSave["props"] = props;
            itemsArray.Add(TmpSave);
        }

        foreach(HomeDragProps prop in DragPropslist)
        {
            JsonData propitem = PackItemJson(prop);
            if(propitem==null)
            {
                continue;
            }
            itemsArray.Add(propitem);
        }

        if(!itemsArray.IsArray)
        {
            itemsArray =(JsonData)string.Empty;
        }
        JsonData role ;
        string roleID = ((int)m_CharacterID).ToString();
        // An existing role object is reused, so keys other than items, background and camera
        // survive the save.
        if(CCTool.JSContainsKey(alldata, roleID))
        {
            role = alldata[roleID];
        }
        else
        {
            role = new JsonData();
        }
        role["items"] = itemsArray;
        JsonData backgroundArray = new JsonData();
        backgroundArray["wall"] = m_BgControl.CurWallTag.ToString();
        backgroundArray["floor"] = m_BgControl.CurFloorTag.ToString();
        role["background"] = backgroundArray;
        Vector3 campos = Camera.main.transform.position;
        JsonData cameraAarray = new JsonData();
        // Only the camera's x is stored; LoadHomeData applies it to both the camera and the main
        // character.
        cameraAarray["camera"] = campos.x;
        role["camera"] = cameraAarray;
        alldata[roleID] = role;

        record.SetData("HomeData_Scene", alldata.ToJson());
    }

    /// <summary>
    /// Rewrites only the camera entry of the current character's data and leaves items and
    /// background as stored.
    /// </summary>
    private void SaveCameraData()
    {
        if ( null == Camera.main )
            return;

        string roleID = ((int)m_CharacterID).ToString();
        string filename = GetFilenName();
        string jsonstring = record.GetString("HomeData_Scene");
        jsonstring = jsonstring.Replace("NaN","0");
        if(jsonstring.Contains("NaN"))
        {
            return;
        }
        JsonData alldata = JsonMapper.ToObject(jsonstring);
        JsonData role ;
        if(CCTool.JSContainsKey(alldata, roleID))
        {
            role = alldata[roleID];
        }
        else
        {
            role = new JsonData();
        }

        Vector3 campos = Camera.main.transform.position;
        JsonData cameraAarray = new JsonData();
        cameraAarray["camera"] = campos.x;
        role["camera"] = cameraAarray;
        alldata[roleID] = role;

        record.SetData("HomeData_Scene", alldata.ToJson());
    }

    private void LoadHomeData()
    {
        string filename = GetFilenName();
        
        string jsonstring = record.GetString("HomeData_Scene");
        jsonstring = jsonstring.Replace("NaN","0");
        if(jsonstring.Contains("NaN"))
        {
            return;
        }
        JsonData alldata = JsonMapper.ToObject(jsonstring);

        string roleID = ((int)m_CharacterID).ToString();
        // With no entry, or a non-object entry, for this character, loading stops and the scene
        // keeps its initial layout.
        if(!CCTool.JSContainsKey(alldata, roleID))
        {
            return;
        }
        JsonData role = alldata[roleID];
        if(!role.IsObject)
        {
            return;
        }
        if(CCTool.JSContainsKey(role, "items"))
        {
            JsonData itemsArray = role["items"];
            if(itemsArray.IsArray)
            {
                int count = itemsArray.Count;
                for(int i = 0; i <count;i++)
                {
                    JsonData jsonItem = itemsArray[i];
                    
					// Each top-level entry becomes an item under the root, and any props listed
					// with it are created as its children.
					HomeDragBase homeBase=LoadDragItem(jsonItem, m_GragItemRoot);
                    if(CCTool.JSContainsKey(jsonItem, "props"))
                    {
                        JsonData propsArray = jsonItem["props"];
                        LoadArrayItem(propsArray, homeBase.transform);
                    }
                }
            }
        }

        if(CCTool.JSContainsKey(role, "background"))
        {
            JsonData background = role["background"];
            string wall = background["wall"].ToString();
            string floor = background["floor"].ToString();
            // Enum.Parse throws if a stored tag name is not a HomeItemTag member.
            HomeItemTag walltag = (HomeItemTag)System.Enum.Parse(typeof(HomeItemTag),wall);
            HomeItemTag floortag = (HomeItemTag)System.Enum.Parse(typeof(HomeItemTag),floor);
            m_BgControl.SetBg(walltag);
            m_BgControl.SetBg(floortag);
        }
        else
        {
            m_BgControl.UpdateBg();
        }

        if(CCTool.JSContainsKey(role, "camera"))
        {
            JsonData cameraAarray = role["camera"];
            // The number is read back through its JSON text and parsed as a double: a stored 1.5
            // becomes "1.5" and then 1.5f.
            string camerx = cameraAarray["camera"].ToJson();
            float camerxValue = (float)(double.Parse(camerx));
            CCPosition.Set_X(Camera.main.transform , camerxValue);
            CCPosition.Set_X( m_CharacterManager.MainCharacter.transform , camerxValue);

        }
        

    }

    void LoadArrayItem(JsonData loadData, Transform parent)
    {
        if(!loadData.IsArray)
        {
            return;
        }
        int count = loadData.Count;
        for(int i = 0; i <count;i++)
        {
            JsonData jsonItem = loadData[i];
            HomeDragBase homeBase=LoadDragItem(jsonItem, parent);
            // Reparents after creation so each loaded prop ends up under its item's transform.
            homeBase.transform.SetParent(parent);

        }
    }

    HomeDragBase LoadDragItem(JsonData jsonItem, Transform parent)
    {
        
        string itemname = jsonItem["name"].ToString();
        HomeItemInfo iteminfo = new HomeItemInfo(itemname);
        string posstring =  jsonItem["position"].ToString();
        Vector3 itempos = CCTool.CreateVecotr3(posstring);
        HomeDragBase homeBase = HomeDragBase.Create( iteminfo ,parent, itempos);

        // Every loaded item gets a bar button under the scroll view's drag root, with count and
        // show disabled, linked through DragButton.
        HomeButtonMenu buttonmenu = HomeButtonMenu.Create( iteminfo , m_ScrollView.DragRoot.transform);
        buttonmenu.SetCountEnable(false);
        buttonmenu.SetShowEnable(false);
        homeBase.DragButton = buttonmenu;
        

        return homeBase;
    }

    HomeDragBase[] GetHomeBaseList()
    {
        return m_GragItemRoot.GetComponentsInChildren<HomeDragBase>();
    }

    protected override void OnButtonClick(CCButton button)
    {
        base.OnButtonClick(button);
        switch(button.ButtonID)
        {
            case GameButtonID.Scene_Test:
                HomeControlBar barcontrol = this.GetComponentInChildren<HomeControlBar>();
                List<HomeItemTag> buttonlist = HomeData.Instance.GetSortList();
                foreach(HomeItemTag name in buttonlist)
                {
                    barcontrol.InsertBarButton(name, HomeColor.Color_1 );
                }
                barcontrol.UpdateBar();
                break;
            case GameButtonID.Scene_Check:
                // Scene_Check moves the camera to a fixed local position.
                CCPosition.SetLocal_X(Camera.main.transform , 0.0f);
                CCPosition.SetLocal_Y(Camera.main.transform , 1.04f);
                CCPosition.SetLocal_Z(Camera.main.transform , 7.48f);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Stops the guide and the drag animation, then moves the camera to a fixed local pose with a
    /// 10-degree field of view and hides the shadow. It captures at 0.5 scale and writes the file.
    /// Afterwards it shows the shadow again and restores the saved camera position.
    /// </summary>
    public void SaveScreenShot()
    {
        if (null == Camera.main)
            return;

        if(m_GuideControl!=null)
        {
            m_GuideControl.StopGuide();
        }

        HomeDragAnimation.Instance.Stop();

        Vector3 tempvec = Camera.main.transform.position;
        CCPosition.SetLocal_Y(Camera.main.transform , 0.58f);
        CCPosition.SetLocal_Z(Camera.main.transform , 9.1f);
        Camera.main.transform.localEulerAngles = new Vector3(0,-180.0f,0);
        Camera.main.fieldOfView = 10f;
        m_CharacterManager.MainCharacter.Shadow.gameObject.SetActive(false);
        Texture2D screenshot = CCLoad.GetScreenShot(0.5f);
        string filename = HomeData.GetHomeScreenShotFileName();
        CCLoad.SaveTexture(filename, screenshot);
        m_CharacterManager.MainCharacter.Shadow.gameObject.SetActive(true);
        Camera.main.transform.position = tempvec;
    }
    

    void AddPrompt()
    {
		m_ScenePrompt = HomePrompt.Create(GameMainController.Canvas_UI.transform );

		m_ScenePrompt.SetFollowTarget(m_CharacterManager.MainCharacter.transform);
		m_ScenePrompt.Show ();

    }

    /// <summary>
    /// When the progress bar finishes, it is reset and a gift is shown.
    /// </summary>
    void OnProcessComplete()
    {
        m_ProcessBar.InitState();
        HomeGiftEffect.ShowGift();
    }

    /// <summary>
    /// The scene prompt is shown again when the popup with key "store" closes.
    /// </summary>
    private void UpdateStore(string key)
    {
        if (key == "store")
        {
            m_ScenePrompt.Show();
        }
    }
}
