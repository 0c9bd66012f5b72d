/*
 * A character button of the home bar ("Home_Button_Character" prefab), one for each character the
 * player has that is not at home now. Tapping it during play brings that character home, and the
 * button then shows the character who left. ResetButton puts a loose button (a character just won
 * as a gift) into the bar's list.
 */
using TabTale.Zenmenia;
using UnityEngine;
using UnityEngine.UI;

public class HomeButtonCharacter : CCButton
{
	/// <summary>
	/// The character's icon.
	/// </summary>
	public Image Sprite;

	/// <summary>
	/// Icons of Character_1 to Character_4, in that order.
	/// </summary>
	public Sprite[] m_CharacterSprites;

	private GameCharacterID mCharacterID;

	public static HomeButtonCharacter Create(GameCharacterID ID, Transform parent)
	{
		GameObject go = CCLoad.LoadGameObject(PlayerKey.Home_Button_Character, parent, true);
		HomeButtonCharacter button = go.GetComponent<HomeButtonCharacter>();
		if (button == null)
		{
			button = go.AddComponent<HomeButtonCharacter>();
		}
		button.SetCharacter(ID);
		return button;
	}

	private void SetCharacter(GameCharacterID ID)
	{
		mCharacterID = ID;
		if (Sprite == null)
		{
			Sprite = HomeButtonParts.GetIcon(gameObject);
		}
		int index = (int)ID - 1;
		if (m_CharacterSprites != null && index >= 0 && index < m_CharacterSprites.Length)
		{
			Sprite.sprite = m_CharacterSprites[index];
		}
	}

	public void ResetButton()
	{
		HomeControlBar bar = HomeControlBar.Instance;
		if (transform.parent != bar.GridGroup.transform)
		{
			bar.ScrollControl.Insert(gameObject);
		}
		CCAction.ScaleTo(Sprite.gameObject, Vector3.one, 0.3f);
		bar.UpdateBar();
	}

	protected override void OnButtonClick()
	{
		base.OnButtonClick();
		if (GameMainController.SceneStaus != SceneStatus.Play || HomeControlPlay.InPlay)
		{
			return;
		}
		HomeControlCharacter home = FindObjectOfType<HomeControlCharacter>();
		if (home == null)
		{
			return;
		}
		GameCharacterID oldID = GameData.CurCharaterID;
		home.SetCharacter(mCharacterID);
		SetCharacter(oldID);
	}
}
