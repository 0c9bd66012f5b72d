/*
 * A wallpaper or floor button of the home bar ("Home_Button_Bg" prefab). Tapping it during play
 * puts that wallpaper or floor in the room, and the button then holds the one taken down, so the
 * bar keeps every background the room is not showing.
 */
using UnityEngine;
using UnityEngine.UI;

public class HomeButtonBackground : CCButton
{
	/// <summary>
	/// The background's icon.
	/// </summary>
	public Image Sprite;

	private HomeItemTag mItemTag;

	public HomeItemTag ItemTag
	{
		get { return mItemTag; }
	}

	public static HomeButtonBackground Create(HomeItemTag tag, Transform parent)
	{
		GameObject go = CCLoad.LoadGameObject(PlayerKey.Home_Button_Bg, parent, true);
		HomeButtonBackground button = go.GetComponent<HomeButtonBackground>();
		if (button == null)
		{
			button = go.AddComponent<HomeButtonBackground>();
		}
		button.SetTag(tag);
		return button;
	}

	private void SetTag(HomeItemTag tag)
	{
		mItemTag = tag;
		if (Sprite == null)
		{
			Sprite = HomeButtonParts.GetIcon(gameObject);
		}
		Sprite.sprite = CCLoad.LoadSprite(HomeData.Instance.GetButtonName(tag));
	}

	protected override void OnButtonClick()
	{
		base.OnButtonClick();
		if (GameMainController.SceneStaus != SceneStatus.Play || HomeControlPlay.InPlay)
		{
			return;
		}
		HomeControlBg bg = HomeControlBg.Instance;
		HomeItemTag oldTag = bg.getCurTypeTag(mItemTag);
		bg.SetBg(mItemTag);
		HomeData.FlurryGiftUse(mItemTag);
		SetTag(oldTag);
	}
}
