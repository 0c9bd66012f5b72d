/*
 * Keeps one child radio button selected. Awake collects the IRadioButton children, and each
 * selection of one of them (RadioMenuSignal) unselects the previous button before selecting the
 * new one; other menus' buttons are left to their menus.
 */
using UnityEngine;
using System.Collections.Generic;

public class CCRadioMenu : TabTale.GameView
{
	List<IRadioButton> m_ButtonList;
	IRadioButton m_SelectedButton;

	[Inject]
	public RadioMenuSignal m_SelectedSignal { get; set; }

	protected override void AddListeners()
	{
		base.AddListeners();
		m_SelectedSignal.AddListener(OnButtonSelected);
	}

	protected override void RemoveListeners()
	{
		m_SelectedSignal.RemoveListener(OnButtonSelected);
		base.RemoveListeners();
	}

	protected override void Awake()
	{
		base.Awake();
		
		IRadioButton[] buttons = transform.GetComponentsInChildren<IRadioButton>();
		m_ButtonList = new List<IRadioButton>(buttons);
	}

	void OnButtonSelected(IRadioButton button)
	{
		// Choosing the current button again calls neither SetUnSelected nor SetSelected.
		if ( m_SelectedButton == button || !m_ButtonList.Contains(button) )
			return;


		if(m_SelectedButton != null)
		{
			m_SelectedButton.SetUnSelected();
		}

		m_SelectedButton = button;
		m_SelectedButton.SetSelected();
	}
}
