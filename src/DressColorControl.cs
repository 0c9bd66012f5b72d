/*
 * Slides a bar of colour buttons in and out along local X and passes colour clicks on to the
 * buttons. Two injected signals drive it: one hands item data to every child button, and the other
 * shows or hides the bar. Clicks are applied and saved only while the bar counts as shown. Show
 * and Hide share one move coroutine, and each call stops the running one before starting its own.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using TabTale;

public class DressColorControl : GameView
{
    /// <summary>
    /// Local X targets for the bar. At the 380 units per second used in Move, the 76 units between
    /// them take 0.2 s.
    /// </summary>
    const float ShowPos = 58;
    const float HidePos = 134;

    /// <summary>
    /// Starts true, so the first show request does nothing and the first hide request makes the
    /// first move.
    /// </summary>
    bool InShow = true;

    Coroutine m_MoveCoroutine;

    [Inject]
    public DressColorInitSignal m_ColorInitSignal { get; set; }
    [Inject]
    public DressColorBarShowSignal m_ShowSingal { get; set; }
    [Inject]
    public CCCharacterManager m_CharacterManager { get; set; }

    [SerializeField]
    private GameObject m_Collider;
    protected override void AddListeners()
    {
        base.AddListeners();
        m_ColorInitSignal.AddListener(ColorButtonInit);
        m_ShowSingal.AddListener(SetEnable);
    }

    protected override void RemoveListeners()
    {
        base.RemoveListeners();
        m_ColorInitSignal.RemoveListener(ColorButtonInit);
        m_ShowSingal.RemoveListener(SetEnable);
    }

    DressColorButton[] m_buttons;
    protected override void Start()
    {
        base.Start();
        InitColor();
    }

    void InitColor()
    {
        // Buttons are gathered once in Start, and ColorButtonInit loops over this array, so the
        // init signal has to come after Start.
        m_buttons = GetComponentsInChildren<DressColorButton>();
        foreach (DressColorButton _button in m_buttons)
        {
            _button.onColorClick = OnColorClick;
        }
    }

    void OnColorClick(DressColorButton button)
    {
        if (!InShow)
        {
            return;
        }
        button.SetSelected();
        button.AddDress();
        m_CharacterManager.SaveCharacterDress();
    }

    void SetEnable(bool enable)
    {
        if (enable)
        {
            Show();
        }
        else
        {
            Hide();
        }
    }

    bool Inited;
    void Show()
    {
        if (InShow)
        {
            return;
        }
        InShow = true;
        if (m_MoveCoroutine != null)
        {
            StopCoroutine(m_MoveCoroutine);
        }
        m_MoveCoroutine = StartCoroutine(Move(ShowPos, false));
    }

    void Hide()
    {
        if (!InShow)
        {
            return;
        }
        InShow = false;
        if(m_MoveCoroutine != null)
        {
            StopCoroutine(m_MoveCoroutine);
        }
        m_MoveCoroutine = StartCoroutine(Move(HidePos, true));

    }

    IEnumerator Move(float end, bool colliderEnable)
    {
        // The first move of the bar's life snaps straight to its target with no tween and leaves
        // the collider as it is.
        if (!Inited)
        {
            Inited = true;
            transform.SetLocal_X(end);
            yield break;
        }
        
        // The collider stays active while the bar moves. It ends active after a hide and inactive
        // after a show.
        m_Collider.SetActive(true);
        float time = Mathf.Abs(transform.localPosition.x - end) / 380;
        CCAction.MoveLocalX(gameObject, end, time, LeanTweenType.linear);
        yield return new WaitForSeconds(time);
        m_Collider.SetActive(colliderEnable);
    }


    #region Handle Signals
    void ColorButtonInit(CCDressItemData itemdata)
    {
        foreach (DressColorButton _button in m_buttons)
        {
            _button.Init(itemdata);
        }
    }
    #endregion
}
