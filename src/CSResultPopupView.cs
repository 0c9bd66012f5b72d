/*
 * The cover shoot's "cover_result" popup: it shows the three shots, each on a button named after
 * its CoverPhotoID (CS_Cover_01 .. CS_Cover_03). Keeping one (CS_Result_Save) copies it into
 * persistentDataPath under its file name, where the feed reads its pictures, sends the copy's path
 * through SaveImageSignal, makes it the contest's picture (GameData.CoverShoot_Path) and goes to
 * the contest; retaking (CS_Result_Close, or the back key) sends CSRestartSingal.
 */
using System.IO;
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
			string shot = GameCoverShootSceneManager.Instance.GetPhotoPath(button.name.GetEnmu<CoverPhotoID>());
			string path = Path.Combine(Application.persistentDataPath, Path.GetFileName(shot));
			File.Copy(shot, path, true);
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

	public override bool OnBackButtonPress()
	{
		if (base.OnBackButtonPress())
		{
			return true;
		}
		m_RestartSingal.Dispatch();
		return false;
	}
}
