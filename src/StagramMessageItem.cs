/*
 * One entry in the photo feed. Assigning ItemMessage fills the time and likes texts and loads the
 * picture file asynchronously from the persistent data root. DeletedItem collapses the row and
 * reports its ID once. Textures loaded for the row are destroyed when another load replaces them
 * or when the view unregisters.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;
using TabTale;
using TabTale.Zenmenia;
public class StagramMessageItem : GameView
{
	public int ID;
	[SerializeField] private Text timeText;
    [SerializeField] private Text peoplelikeText;

	[SerializeField] private RawImage stagramMainImage;
	public Action<int> OnDeletedCallBackOnce;
	private StagramItemData itemMessage;
	public CCButton deletedBtn;

	public StagramItemData ItemMessage
	{
		set
		{
			if(itemMessage!=null)
			{
				// Only a changed image path frees the old texture at once; assigning the same data
				// again keeps it until LoadImage replaces it.
				if(itemMessage.imageUrl!=value.imageUrl)
				{
					if(stagramMainImage.texture!=null)
					{
						Destroy(stagramMainImage.texture);
						Resources.UnloadUnusedAssets();
					}
				}
			}
			itemMessage=value;
			timeText.text=CCTool.GetTimeTitle(itemMessage.time);
			string likesWord=GameLocalization.Get("txt_photo_likes");
			// For example, 12 likes gives "12", two spaces, then the localized likes word.
			peoplelikeText.text=itemMessage.peopleLikeNum.ToString() + "  " +likesWord;
			StartCoroutine(LoadImage(itemMessage.imageUrl));
		}
	}

	protected override void OnUnRegister ()
	{
		if(stagramMainImage.texture!=null)
		{
			Destroy(stagramMainImage.texture);
		}
		Resources.UnloadUnusedAssets();
		base.OnUnRegister ();
	}
	IEnumerator LoadImage(string imageName)
	{
		string imagePath=RenreRia.GlobalCommon.BrideTixSpecialSettings.AssetpersistentDataRootUrl+imageName;
		WWW image=new WWW(imagePath);
		yield return image;
		// The texture is taken before the request is disposed; the one it replaces is freed.
		if(stagramMainImage.texture!=null)
		{
			Destroy(stagramMainImage.texture);
		}
		stagramMainImage.texture=image.texture;
		image.Dispose();
	}

	public void DeletedItem()
	{
		StartCoroutine(DeletedItemAnim());
	}
	
	IEnumerator DeletedItemAnim()
	{
		// Disabling the button first stops a second tap from starting another collapse; the
		// callback fires after the 0.3-second squash.
		deletedBtn.enabled=false;
		LeanTween.scaleY(this.gameObject,0,0.3f);
		yield return new WaitForSeconds(0.3f);
		if(OnDeletedCallBackOnce!=null)
		{
			OnDeletedCallBackOnce(ID);
			OnDeletedCallBackOnce=null;
		}
	}
}
