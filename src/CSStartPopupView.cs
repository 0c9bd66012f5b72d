/*
 * The cover shoot's "cover_start" popup: the player picks one of the magazine covers. Each cover
 * button is named after its CoverPhotoID (CS_Cover_01 .. CS_Cover_10); a click sends that cover
 * through CSStartSelectedSingal and closes the popup.
 */
using UnityEngine;
using TabTale;

public class CSStartPopupView : CCPopupView
{
	[Inject]
	public CSStartSelectedSingal m_SelectedSingal { get; set; }

	protected override void OnButtonClick(CCButton button)
	{
		switch (button.ButtonID)
		{
		case GameButtonID.Popup_Sure:
			m_SelectedSingal.Dispatch(button.name.GetEnmu<CoverPhotoID>());
			ClosePopup();
			break;
		default:
			base.OnButtonClick(button);
			break;
		}
	}
}
