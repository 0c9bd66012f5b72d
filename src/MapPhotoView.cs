/*
 * Shows the photo saved for sceneId from persistent storage if the file exists, and otherwise
 * shows the default image instead.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.IO;
using TabTale;
using TabTale.Zenmenia;

public class MapPhotoView : GameView
{
	public GameSceneID sceneId;

	public Image photo;
	public Image initPhoto;

	private void Start ()
	{
		StartCoroutine (LoadImage (GameData.Instance.GetSceneName (sceneId)));
	}

	IEnumerator LoadImage (string imageName)
	{
		string path = Application.persistentDataPath + "/" + imageName;
		if (File.Exists (path)) {
			// The file is read through a file URL, so the load runs across frames.
			WWW image = new WWW ("file://" + path);
			yield return image;

			if (image.error == null) {
				photo.gameObject.SetActive (true);
				initPhoto.gameObject.SetActive (false);
				photo.sprite = CCTool.TextureToSprite (image.texture);
			} else {
				Debug.LogError ("No Path:" + path);
			}
			image.Dispose ();
		} else {
			photo.gameObject.SetActive (false);
			initPhoto.gameObject.SetActive (true);
		}
	}
}
