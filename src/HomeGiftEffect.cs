/*
 * Runs the gift reveal on the gift canvas. The static ShowGift either unlocks a character or
 * grants an item, records it in HomeData, builds the effect through Create, and drops the icon
 * from Panel_Top. When the open button finishes, ShowLight shows the icon and enables touch. A tap
 * or a 1.5 second timeout then runs ShowGiftEnd once, guarded by enableTouch. ShowGiftEnd flies
 * the icon to its bar button or end point, adds or updates the bar entry, shows the prompt,
 * restores the scene state and the borrowed close button, and destroys itself.
 */
using strange.extensions.mediation.impl;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using TabTale;

public class HomeGiftEffect : GameView
{
    [Inject]
    public GameMainController m_MainControl { get; set; }

    [Inject]
    public HomeGiftEndSignal m_GiftEndSingal { get; set; }
    
    [Inject]
    public CCCharacterManager m_CharacterManager { get; set; }

    public Image GiftIcon;    
    /// <summary>
    /// Captured in Awake; ShowGift tweens the icon from scale 1 back to this value.
    /// </summary>
    private float defaultScale;
    /// <summary>
    /// A one-shot flag, so that only one of the tap or the timeout runs ShowGiftEnd.
    /// </summary>
    private bool enableTouch = false;
    private Vector3 startPos;
    private Vector3 endPos;
    private HomeItemInfo m_Info;
    /// <summary>
    /// Left unset for item gifts. SetIcon and AddBarButton treat any value other than None as a
    /// character gift.
    /// </summary>
    private GameCharacterID m_CharacterID;
    public GameObject DarkObj;
    public GameObject EffectObj;  
    [SerializeField]
    private HomeGiftOpenButton m_OpenButton;
    [SerializeField]
    private GameObject m_LightObj;
    [SerializeField]
    private Sprite[] m_CharacterSprite;
    [SerializeField]
    private GameObject m_Shadow;
    [SerializeField]
    private GameObject m_TailEffect;

    /// <summary>
    /// Start moves the scene's close button under this effect's parent, and ShowGiftEnd returns it
    /// here before destroying the effect.
    /// </summary>
    private Transform m_CloseButtonParent;
    private GameObject m_CloseButton;
    public HomeGiftEffect()
    { }

    public static void ShowGift()
    {
        // The status stays Using for the whole sequence and returns to Play in ShowGiftEnd.
        GameMainController.SceneStaus = SceneStatus.Using;
        if (HomeData.Instance.GetCharacterEnable())
        {                   
            GameCharacterID ID = HomeData.Instance.GetEnableCharacter();
            // The reward is stored in HomeData before any animation plays.
            HomeData.Instance.AddCharacter(ID);
            HomeGiftEffect m_effect = HomeGiftEffect.Create(ID);
            GameObject canvas = GameObject.FindWithTag("Canvas_Gift");
            GameObject Panel_Top = GameObject.Find("Panel_Top");
           
            m_effect.ShowGift(Panel_Top.transform.position); 
        }
        else
        {
            // Item gifts always use HomeColor.Color_1.
            HomeItemInfo info = new HomeItemInfo(HomeData.Instance.GetEnableGift(), HomeColor.Color_1);
            HomeData.Instance.AddButtonItem(info.tag, info.color);
            HomeGiftEffect m_effect = HomeGiftEffect.Create(info);
            GameObject canvas = GameObject.FindWithTag("Canvas_Gift");
            GameObject Panel_Top = GameObject.Find("Panel_Top");
            m_effect.ShowGift(Panel_Top.transform.position); 
        }
    }

    public static HomeGiftEffect Create(HomeItemInfo info)
    {
        GameObject canvas = GameObject.FindWithTag("Canvas_Gift");
        // The prefab loads under the gift canvas. Zeroed offsets then make the rect's edges match
        // its anchors.
        GameObject obj = CCLoad.LoadGameObject("home_gift_effect", canvas.transform, true);
        obj.transform.localScale = Vector3.one;

        HomeGiftEffect m_comp = obj.GetComponent<HomeGiftEffect>();
        // Sets m_Info before Start runs; character gifts go through the other overload and never
        // set it.
        m_comp.InitInfo(info);
        
        RectTransform rect = obj.GetComponent<RectTransform>();
        rect.offsetMin = Vector2.zero;
        rect.offsetMax = Vector2.zero;

        return m_comp;
    }

    public static HomeGiftEffect Create(GameCharacterID ID)
    {
        GameObject canvas = GameObject.FindWithTag("Canvas_Gift");
        GameObject obj = CCLoad.LoadGameObject("home_gift_effect", canvas.transform, true);
        obj.transform.localScale = Vector3.one;

        HomeGiftEffect m_comp = obj.GetComponent<HomeGiftEffect>();
        m_comp.SetCharacter(ID);

        RectTransform rect = obj.GetComponent<RectTransform>();
        rect.offsetMin = Vector2.zero;
        rect.offsetMax = Vector2.zero;
        return m_comp;
    }

    public void InitInfo(HomeItemInfo info)
    {
        m_Info = info;
    }
    public void SetCharacter(GameCharacterID ID)
    {
        m_CharacterID = ID;
    }

    protected override void Awake()
    {
        base.Awake();
        // Read before the icon is hidden, because ShowGift later resets the scale to one.
        defaultScale = GiftIcon.transform.localScale.x;
        GiftIcon.gameObject.SetActive(false);
    }
    protected override void Start()
    {
        base.Start();
        // Button callbacks are wired here, not in Awake.
        m_OpenButton.onClick = OnClick;
        m_OpenButton.onOpenFinish = OnOpen;

        m_CloseButton = GameObject.Find("button_scene_back");
        m_CloseButtonParent = m_CloseButton.transform.parent;
        m_CloseButton.transform.SetParent(transform.parent);
    }

    protected void OnClick(CCButton button)
    {
        if (!enableTouch)
            return;
        enableTouch = false;
        StartCoroutine(ShowGiftEnd());
    }
    private void OnOpen()
    {
        StartCoroutine(ShowLight());
    }

    public void ShowGift(Vector3 start)
    {
        this.startPos = start;
        // The default destination; ShowGiftEnd replaces it when the matching bar button is on
        // screen.
        this.endPos = GameObject.Find("gift_endPos").transform.position;
        GiftIcon.transform.position = start;
        GiftIcon.transform.localScale = Vector3.one;
        GiftIcon.gameObject.SetActive(true);
        // Over 0.5 s the icon travels from the start point to the open button's local position and
        // grows from 1 to defaultScale.
        CCAction.MoveLocal(GiftIcon.gameObject, m_OpenButton.transform.localPosition, 0.5f, LeanTweenType.easeInOutQuad);
        CCAction.ScaleTo(GiftIcon.gameObject, Vector3.one * defaultScale, 0.5f, LeanTweenType.easeInOutQuad);

        m_OpenButton.StartPlay();
        CCSound.Play(GameAudioType.Home_Gift_Falldown);
        DarkObj.SetActive(true);
        StartCoroutine(PlayCharacterAnimation());
    }

    IEnumerator PlayCharacterAnimation()
    {
         CCCharacterAnimation m_ani= m_CharacterManager.MainCharacter.Animation;
		  m_ani.PlayAnimation(TabTale.Zenmenia.GameData.Instance.CA_Gift_Start);
          // Waits the length of the start clip, then switches to the loop clip.
          float time = CCTool.GetAnimLength(m_CharacterManager.MainCharacter.gameObject,TabTale.Zenmenia.GameData.Instance.CA_Gift_Start.AnimName);
          yield return new WaitForSeconds(time);
          m_ani.PlayAnimation(TabTale.Zenmenia.GameData.Instance.CA_Gift_Loop);
    }
    IEnumerator DelayTurnObj()
    {
        yield return new WaitForSeconds(0.5f);
        m_LightObj.SetActive(true);
    }
    IEnumerator ShowLight()
    {
        CCSound.Play(GameAudioType.Gift_Open);
        m_OpenButton.gameObject.SetActive(false);  
        DarkObj.SetActive(true);
        m_MainControl.SetFingerEnable(false);
        m_TailEffect.SetActive(false);
        SetIcon();	
		EffectObj.SetActive(true);
        // Enables touch and shows the open button again so a tap can end the reveal early.
        enableTouch = true;
       
        m_OpenButton.gameObject.SetActive(true);
        yield return new WaitForSeconds(1.5f);
        
       
        // If a tap came during the wait, OnClick has already cleared the flag and started
        // ShowGiftEnd.
        if (enableTouch)
        {
            enableTouch = false;
            StartCoroutine(ShowGiftEnd());
        }
    }
    void SetIcon()
    {
        // Character_1 to Character_4 map to sprite indices 0 to 3; any other ID keeps the current
        // sprite but is still resized.
        if(m_CharacterID!= GameCharacterID.None)
        {
            switch(m_CharacterID)
            { 
                case GameCharacterID.Character_1:
                    GiftIcon.sprite = m_CharacterSprite[0] ;
                    break;
			case GameCharacterID.Character_2: 
				GiftIcon.sprite =m_CharacterSprite[1] ;
                    break;
			case GameCharacterID.Character_3: 
				GiftIcon.sprite =m_CharacterSprite[2] ;
                    break;
			case GameCharacterID.Character_4: 
				GiftIcon.sprite =m_CharacterSprite[3] ;
                    break;
            }
            GiftIcon.SetNativeSize();
        }
        else 
        {
            string name=GetGiftIcon(m_Info);
            GiftIcon.sprite = CCLoad.LoadSprite(name);
            GiftIcon.SetNativeSize();
        }
    }    
    private string GetGiftIcon( HomeItemInfo info)
    {
        return HomeData.Instance.GetButtonName(info);
    }
    IEnumerator ShowGiftEnd()
    {
        m_MainControl.SetFingerEnable(true);          
        DarkObj.SetActive(false);
        EffectObj.SetActive(false);
        m_LightObj.SetActive(false);
        m_Shadow.SetActive(false);
        m_TailEffect.SetActive(true);
        m_OpenButton.gameObject.SetActive(false);
        m_CharacterManager.MainCharacter.Animation.PlayAnimation(m_MainControl.gameData.CA_Home_Win);   
        bool InScreen = false;
		// If the item's bar button is on screen, the icon flies there instead of to gift_endPos.
		HomeButtonMenu startbutton=HomeControlBar.Instance.GetButton(m_Info);
        if (startbutton != null)
        {
            InScreen = HomeControlBar.Instance.InScreen(startbutton.transform);
            if (InScreen)
                endPos = startbutton.transform.position;
        }

        CCAction.Move(GiftIcon.gameObject, endPos, 0.4f, LeanTweenType.easeInOutQuad);
        CCAction.ScaleTo(GiftIcon.gameObject, Vector3.one, 0.4f, LeanTweenType.easeInOutQuad);

        // Waits the same 0.4 s as both tweens before the bar is changed.
        yield return    new WaitForSeconds(0.4f);
		
        AddBarButton(startbutton, InScreen);
 
        HomePrompt m_prompt = FindObjectOfType(typeof(HomePrompt)) as HomePrompt;
        m_prompt.Show();

        GameMainController.SceneStaus = SceneStatus.Play;

        m_CloseButton.transform.SetParent(m_CloseButtonParent);
        Destroy(gameObject);
    }
    public void PlayGiftClick()
    {
        Animation ani = GiftIcon.GetComponent<Animation>();
        ani.Stop();
        ani.Play("gift_open");
    }
	void AddBarButton(HomeButtonMenu startbutton,bool InScreen)
	{

		CCScrollControl scrollContril=FindObjectOfType(typeof(CCScrollControl))as CCScrollControl;
        // Branches are checked in order: a character button, then a background item, then a
        // visible existing button whose count rises by one, else a new menu button created at the
        // icon's position.
        if (m_CharacterID != GameCharacterID.None)
        {
            HomeButtonCharacter CharacterButton = HomeButtonCharacter.Create(m_CharacterID,scrollContril.DragRoot.transform);
            CharacterButton.Sprite.transform.localScale = GiftIcon.transform.localScale;
            CharacterButton.transform.position = GiftIcon.transform.position;
            GiftIcon.gameObject.SetActive(false);
            CharacterButton.ResetButton();
        }
        else if (HomeData.IsBgItem(m_Info.tag))
        {            
            HomeButtonBackground m_background = HomeButtonBackground.Create(m_Info.tag, scrollContril.DragRoot.transform);
            m_background.Sprite.transform.localScale = GiftIcon.transform.localScale;
            m_background.Sprite.gameObject.SetActive(true);
            m_background.transform.position = GiftIcon.transform.position;
            GiftIcon.gameObject.SetActive(false);
            scrollContril.Insert(m_background.gameObject);

        }
		else if(startbutton!=null&&InScreen) 
		{
			startbutton.AddCount (1);
		}
        else
        {
            HomeButtonMenu m_button = HomeButtonMenu.Create(m_Info, scrollContril.DragRoot.transform);
            m_button.Sprite.transform.localScale = GiftIcon.transform.localScale;
            m_button.SetShowEnable(true);
            m_button.SetCountEnable(false);
            m_button.transform.position = GiftIcon.transform.position;
            GiftIcon.gameObject.SetActive(false);
            m_button.ResetButton();
        }

        // Every branch reaches the grid update and the end signal.
        scrollContril.UpdateGrid(true);
        m_GiftEndSingal.Dispatch();
          
	}
}
