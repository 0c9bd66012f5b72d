/*
 * Loads assets from Resources by name. Prefabs are instantiated: at a world position, or under a
 * parent (keeping the prefab's local placement when asked, as UI prefabs need), and the caller may
 * ask for a component of the new object. Sprites are loaded the same way. Screenshots render the
 * camera into a render texture and read the asked shape from its middle, and SaveTexture writes a
 * texture as PNG into the temporary cache folder, where GameMainController.LoadTexture reads it
 * back by the same file name.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public static class CCLoad
{
	/// <summary>
	/// Instantiates the prefab at its own position, without a parent; null when there is no such
	/// prefab.
	/// </summary>
	public static GameObject LoadGameObject(string path)
	{
		GameObject prefab = Resources.Load<GameObject>(path);
		if (prefab == null)
		{
			Debug.LogWarning("CCLoad: no prefab " + path);
			return null;
		}
		return Object.Instantiate(prefab);
	}

	/// <summary>
	/// Instantiates the prefab at a world position.
	/// </summary>
	public static GameObject LoadGameObject(string path, Vector3 position)
	{
		GameObject go = LoadGameObject(path);
		if (go != null)
		{
			go.transform.position = position;
		}
		return go;
	}

	/// <summary>
	/// Instantiates the prefab under parent. With keepLocal the prefab's local position, rotation
	/// and scale are kept under the parent; otherwise its world placement is kept.
	/// </summary>
	public static GameObject LoadGameObject(string path, Transform parent, bool keepLocal = false)
	{
		GameObject go = LoadGameObject(path);
		if (go == null || parent == null)
		{
			return go;
		}
		if (keepLocal)
		{
			CCTool.SetParentKeepLocal(go.transform, parent);
		}
		else
		{
			go.transform.parent = parent;
		}
		return go;
	}

	/// <summary>
	/// Instantiates the prefab under parent and returns its T, on the new object or one of its
	/// children; null when the prefab is missing or has no T.
	/// </summary>
	public static T LoadResource<T>(string path, Transform parent, bool keepLocal) where T : Component
	{
		GameObject go = LoadGameObject(path, parent, keepLocal);
		if (go == null)
		{
			return null;
		}
		return go.GetComponentInChildren<T>();
	}

	/// <summary>
	/// Instantiates the prefab under parent at its local placement and returns its T.
	/// </summary>
	public static T Load<T>(string path, Transform parent) where T : Component
	{
		return LoadResource<T>(path, parent, true);
	}

	public static Sprite LoadSprite(string path)
	{
		return Resources.Load<Sprite>(path);
	}

	public static void SetSprite(Image image, string path)
	{
		image.sprite = LoadSprite(path);
	}

	/// <summary>
	/// A shot of the middle of the given camera's view (the main camera when none is given) with
	/// the aspect ratio width / height: as tall as the screen, or as wide as the screen when that
	/// ratio is wider than the screen's.
	/// </summary>
	public static Texture2D GetScreenShot(float ratio, Camera cam = null)
	{
		int height = Screen.height;
		int width = Mathf.CeilToInt(height * ratio);
		if (width > Screen.width)
		{
			width = Screen.width;
			height = Mathf.CeilToInt(width / ratio);
		}
		return RenderShot(cam == null ? Camera.main : cam, width, height);
	}

	/// <summary>
	/// A shot of the middle of the main camera's view, width pixels wide (at most the screen's
	/// width) and as tall as the screen.
	/// </summary>
	public static Texture2D GetScreenShotWithWidth(float width)
	{
		int w = Mathf.Min(Mathf.CeilToInt(width), Screen.width);
		return RenderShot(Camera.main, w, Screen.height);
	}

	/// <summary>
	/// Renders the camera into a screen-sized render texture and reads the width x height pixels
	/// in its middle; the camera and the active render target are handed back afterwards.
	/// </summary>
	private static Texture2D RenderShot(Camera cam, int width, int height)
	{
		RenderTexture target = new RenderTexture(Screen.width, Screen.height, 24);
		cam.targetTexture = target;
		cam.Render();
		RenderTexture.active = target;
		Texture2D shot = new Texture2D(width, height, TextureFormat.ARGB32, false);
		shot.ReadPixels(new Rect((Screen.width - width) / 2, (Screen.height - height) / 2, width, height), 0, 0);
		shot.Apply();
		cam.targetTexture = null;
		RenderTexture.active = null;
		Object.Destroy(target);
		return shot;
	}

	/// <summary>
	/// Writes the texture as PNG to temporaryCachePath/fileName.
	/// </summary>
	public static void SaveTexture(string fileName, Texture2D texture)
	{
		string path = Application.temporaryCachePath + "/" + fileName;
		File.WriteAllBytes(path, texture.EncodeToPNG());
	}
}
