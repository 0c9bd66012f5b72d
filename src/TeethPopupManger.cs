/*
 * Popup that waits for the teeth tool inside it to report repair, then closes itself and marks a
 * brush item finished.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using TabTale;
using TabTale.Zenmenia;


public class TeethPopupManger: CCPopupView
{
	protected override void PlayStart ()
	{
		base.PlayStart ();
		Init ();
	}

	void Init()
	{
		ClinicTeethManager tTeethManager = GetComponentInChildren<ClinicTeethManager> ();
		// Replaces the tool's default empty callback; hooked in PlayStart so it is in place before
		// any drag completes.
		tTeethManager.OnBoneRepaired = OnRepaired;
	}

    private void OnRepaired()
    {
        ClinicTeethManager tTeethManager = GameObject.Find("tool_teeth").GetComponent<ClinicTeethManager>();
        if (tTeethManager.dirtyCount == 0 && tTeethManager.haveEnd)
        {
            m_MainCtrl.SetTouchEnable(true);
            // aaa runs at 1.9 seconds, just before ClosePopup at 2. Both are scheduled only if the
            // teeth tool found by name has no items left and has ended.
            Invoke("ClosePopup", 2);
            Invoke("aaa", 1.9f);
        }
    }
    public void aaa()
    {
        TabTale.Zenmenia.ClinicItemBrush tBrush = GameObject.Find("clinic_item (8)").GetComponentInChildren<TabTale.Zenmenia.ClinicItemBrush>();
        tBrush.SetBrushFinished();
    }
}
