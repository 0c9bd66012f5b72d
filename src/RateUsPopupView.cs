/*
 * The rate-us popup view. It reports the player's choice to the concrete RateUsService and then
 * closes itself. A "don't ask again" toggle is kept in mAskStatus and mirrored by two alternate
 * GameObjects. Only the Close result passes that toggle's value; Rate always passes true.
 */
using UnityEngine;
using strange.extensions.mediation.impl;
using TabTale;
public class RateUsPopupView : CCPopupView
{
    [SerializeField]
    private GameObject m_AskTrue;
    [SerializeField]
    private GameObject m_AskFalse;

    [Inject]public IRateUsService rateUsService{get;set;}

    private bool mAskStatus;

    RateUsService mRateUsService;

    protected override void OnRegister()
    {
        base.OnRegister();
        // This goes through the property rather than the field, so m_AskTrue and m_AskFalse match
        // the initial false state when the popup opens.
        this.askStatus = mAskStatus;
        mRateUsService = (RateUsService)rateUsService;
    }

    /// <summary>
    /// 按键响应函数
    /// </summary>
    /// <param name="pButton"></param>
    protected override void OnButtonClick(CCButton button)
    {
        
        switch (button.ButtonID)
        {
            
            case GameButtonID.Popup_Sure:
                mRateUsService.DialogResultEvent( RateUsDialogResult.Rate  , true );
                this.ClosePopup();
                break;
            case GameButtonID.Popup_Close:
                // The toggle's current value is passed, so a player who ticked it before closing
                // sends true here.
                mRateUsService.DialogResultEvent(RateUsDialogResult.Close, mAskStatus);
                this.ClosePopup();
                break;
            case GameButtonID.RateUs_Ask:
                // This only flips the toggle and keeps the popup open.
                askStatus = !mAskStatus;
                break;

            default:
                base.OnButtonClick(button);
                break;
        }
	
    }

    /// <summary>
    /// The setter keeps exactly one of the two toggle objects active: true shows m_AskTrue, false
    /// shows m_AskFalse.
    /// </summary>
    private bool askStatus
    {
        get
        {
            return mAskStatus;
        }
        set
        {
            mAskStatus = value;
            m_AskTrue.SetActive( value );
            m_AskFalse.SetActive( ! value );
        }
    }
}
