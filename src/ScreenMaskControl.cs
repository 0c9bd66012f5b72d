/*
 * A touch blocker. Disabling touch activates a mask object over the screen, enabling touch hides
 * it, and IsMaskPresent reports whether the mask is active.
 */
using UnityEngine;
using TabTale.Zenmenia;

public class ScreenMaskControl : CCGameView {
    //this is control the bg's blackmask
    [SerializeField]
    private GameObject m_ScreenMask;

    public void SetTouchEnable( bool enable )
    {
        m_ScreenMask.SetActive( !enable );
    }

    public bool IsMaskPresent{ get{ return m_ScreenMask.activeSelf; } }
}
