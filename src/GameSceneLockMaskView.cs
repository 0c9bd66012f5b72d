/*
 * A view with an injected main controller and no behaviour of its own.
 */
using UnityEngine;
using TabTale;

public class GameSceneLockMaskView : GameView
{
    [Inject]
    public GameMainController m_MainCtrl{get;set;}
}
