/*
 * The cover shoot's "cover_result" popup: it shows the three shots, each on a button named after
 * its CoverPhotoID (CS_Cover_01 .. CS_Cover_03). Keeping one (CS_Result_Save) sends its file path
 * through SaveImageSignal, makes it the contest's picture (GameData.CoverShoot_Path) and goes to
 * the contest; retaking (CS_Result_Close) sends CSRestartSingal.
 */
using UnityEngine;
using UnityEngine.UI;
using TabTale;
using TabTale.Zenmenia;

public class CSResultPopupView : CCPopupView
{
	[Inject]
	public SaveImageSignal m_SavePhotoSingal { get; set; }
	[Inject]
	public CSRestartSingal m_RestartSingal { get; set; }

	protected override void Start()
	{
		base.Start();
		foreach (CCButton button in GetComponentsInChildren<CCButton>())
		{
			if (button.ButtonID == GameButtonID.CS_Result_Save)
			{
				button.GetComponent<Image>().sprite = GameCoverShootSceneManager.Instance.GetPhotoSprite(button.name.GetEnmu<CoverPhotoID>());
			}
		}
	}

	protected override void OnButtonClick(CCButton button)
	{
		switch (button.ButtonID)
		{
		case GameButtonID.CS_Result_Save:
			string path = GameCoverShootSceneManager.Instance.GetPhotoPath(button.name.GetEnmu<CoverPhotoID>());
			GameData.CoverShoot_Path = path;
			m_SavePhotoSingal.Dispatch(path);
			GameMainController.EnterScene(GameSceneID.Contest);
			ClosePopup();
			break;
		case GameButtonID.CS_Result_Close:
			m_RestartSingal.Dispatch();
			ClosePopup();
			break;
		default:
			base.OnButtonClick(button);
			break;
		}
	}
}
