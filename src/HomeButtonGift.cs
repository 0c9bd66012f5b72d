/*
 * A gift button of the home bar ("Home_Button_Gift" prefab) showing the gift of one scene. An
 * openable gift opens when tapped: it leaves the bar and the home gift effect shows what it holds.
 * One that cannot be opened takes the player to its scene instead.
 */
using UnityEngine;
using UnityEngine.UI;

public class HomeButtonGift : CCButton
{
	/// <summary>
	/// The gift's icon.
	/// </summary>
	public Image Sprite;

	private GameSceneID mSceneID;
	private bool mOpenEnable;

	public static HomeButtonGift Create(GameSceneID ID, Transform parent)
	{
		GameObject go = CCLoad.LoadGameObject(PlayerKey.Home_Button_Gift, parent, true);
		HomeButtonGift button = go.GetComponent<HomeButtonGift>();
		if (button == null)
		{
			button = go.AddComponent<HomeButtonGift>();
		}
		button.mSceneID = ID;
		if (button.Sprite == null)
		{
			button.Sprite = HomeButtonParts.GetIcon(go);
		}
		button.Sprite.sprite = HomeData.CreateGiftSprite(ID);
		return button;
	}

	public void SetOpenEnable(bool enable)
	{
		mOpenEnable = enable;
	}

	protected override void OnButtonClick()
	{
		base.OnButtonClick();
		if (GameMainController.SceneStaus != SceneStatus.Play || HomeControlPlay.InPlay)
		{
			return;
		}
		if (!mOpenEnable)
		{
			GameMainController.EnterScene(mSceneID);
			return;
		}
		HomeData.Instance.RemoveGift(mSceneID);
		transform.SetParent(null);
		Destroy(gameObject);
		HomeControlBar.Instance.UpdateBar();
		HomeGiftEffect.ShowGift();
	}
}
