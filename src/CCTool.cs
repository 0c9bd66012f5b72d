/*
 * Small helpers shared by the scenes: child creation from prefabs, conversions between the scene
 * camera (Camera.main), the screen and the UI camera (tagged "UICamera", drawing the canvas tagged
 * "Canvas_UI"), animation lengths, time stamps for photos and posts, enum and JSON helpers, colour
 * and sprite helpers. Several of them are extension methods, so they are also called as
 * "text".GetEnmu<T>(), json.JSContainsKey(key), list.GetRandomItem() and the like.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using strange.extensions.context.impl;

public static class CCTool
{
	#region Objects

	/// <summary>
	/// Instantiates the prefab under parent, keeping the prefab's local position, rotation and
	/// scale. A null prefab gives null.
	/// </summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		if (prefab == null)
		{
			return null;
		}
		GameObject go = UnityEngine.Object.Instantiate(prefab);
		if (parent != null)
		{
			SetParentKeepLocal(go.transform, parent.transform);
		}
		return go;
	}

	/// <summary>
	/// Parents trans under parent with its current local values, the way a prefab is placed in a
	/// parent in the editor.
	/// </summary>
	internal static void SetParentKeepLocal(Transform trans, Transform parent)
	{
		Vector3 pos = trans.localPosition;
		Quaternion rot = trans.localRotation;
		Vector3 scale = trans.localScale;
		trans.parent = parent;
		trans.localPosition = pos;
		trans.localRotation = rot;
		trans.localScale = scale;
	}

	/// <summary>
	/// Gets a binding from the running StrangeIoC context, for classes that are not injected.
	/// </summary>
	public static T GetInstance<T>()
	{
		CrossContext context = Context.firstContext as CrossContext;
		if (context == null)
		{
			return default(T);
		}
		return context.injectionBinder.GetInstance<T>();
	}

	/// <summary>
	/// Searches every descendant, depth first, for a Transform named name; null when none.
	/// </summary>
	public static Transform FindNode(this Transform trans, string name)
	{
		for (int i = 0; i < trans.childCount; i++)
		{
			Transform child = trans.GetChild(i);
			if (child.name == name)
			{
				return child;
			}
			Transform found = child.FindNode(name);
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}

	/// <summary>
	/// The direct children, copied to a list so the caller may reparent them while looping.
	/// </summary>
	public static List<Transform> GetChildren(this Transform trans)
	{
		List<Transform> children = new List<Transform>();
		for (int i = 0; i < trans.childCount; i++)
		{
			children.Add(trans.GetChild(i));
		}
		return children;
	}

	#endregion

	#region Positions

	/// <summary>
	/// Size of the part of the world the main camera sees at world depth z.
	/// </summary>
	public static Vector2 GetSceneSize(float z)
	{
		Camera cam = Camera.main;
		float distance = Mathf.Abs(z - cam.transform.position.z);
		Vector3 min = cam.ViewportToWorldPoint(new Vector3(0, 0, distance));
		Vector3 max = cam.ViewportToWorldPoint(new Vector3(1, 1, distance));
		return new Vector2(Mathf.Abs(max.x - min.x), Mathf.Abs(max.y - min.y));
	}

	/// <summary>
	/// Size of the window in UI units: the size of the canvas tagged Canvas_UI.
	/// </summary>
	public static Vector2 GetWindowSize()
	{
		return GameMainController.Canvas_UI.GetComponent<RectTransform>().sizeDelta;
	}

	public static Vector3 GetSceneToScreenPos(Vector3 worldPos)
	{
		return Camera.main.WorldToScreenPoint(worldPos);
	}

	public static Vector3 GetUIToScreenPos(Vector3 uiWorldPos)
	{
		return GameMainController.UICamera.WorldToScreenPoint(uiWorldPos);
	}

	/// <summary>
	/// The UI world position under a screen point, on the plane of the Canvas_UI canvas (the
	/// screen point's own z is ignored).
	/// </summary>
	public static Vector3 GetScreenToUIWorldPos(Vector3 screenPos)
	{
		Camera cam = GameMainController.UICamera;
		Vector3 toCanvas = GameMainController.Canvas_UI.transform.position - cam.transform.position;
		Vector3 forward = cam.transform.forward;
		screenPos.z = toCanvas.x * forward.x + toCanvas.y * forward.y + toCanvas.z * forward.z;
		return cam.ScreenToWorldPoint(screenPos);
	}

	/// <summary>
	/// The UI world position drawn over a point of the 3D scene.
	/// </summary>
	public static Vector3 GetSceneToUIWorldPos(Vector3 worldPos)
	{
		return GetScreenToUIWorldPos(GetSceneToScreenPos(worldPos));
	}

	public static Vector3 GetWorldPosByCamera(Vector3 screenPos, Camera cam)
	{
		return cam.ScreenToWorldPoint(screenPos);
	}

	#endregion

	#region Animation, input, random

	/// <summary>
	/// Length in seconds of the named clip of the Animation on go or its children; 0 when there is
	/// no such animation or clip.
	/// </summary>
	public static float GetAnimLength(GameObject go, string animName)
	{
		if (go == null)
		{
			return 0;
		}
		Animation anim = go.GetComponentInChildren<Animation>();
		if (anim == null)
		{
			return 0;
		}
		AnimationClip clip = anim.GetClip(animName);
		if (clip == null)
		{
			return 0;
		}
		return clip.length;
	}

	public static bool GetKeyDown(KeyCode key)
	{
		return Input.GetKeyDown(key);
	}

	public static bool RandomBool
	{
		get
		{
			return UnityEngine.Random.Range(0, 2) == 0;
		}
	}

	/// <summary>
	/// Picks one element at random; the default value for an empty list.
	/// </summary>
	public static T GetRandomItem<T>(this IList<T> list)
	{
		if (list == null || list.Count == 0)
		{
			return default(T);
		}
		return list[UnityEngine.Random.Range(0, list.Count)];
	}

	/// <summary>
	/// A new list holding a clone of every element.
	/// </summary>
	public static List<T> Clone<T>(this List<T> list) where T : ICloneable
	{
		List<T> copy = new List<T>(list.Count);
		foreach (T item in list)
		{
			copy.Add(item == null ? item : (T)item.Clone());
		}
		return copy;
	}

	#endregion

	#region Time

	const string RecordTimeFormat = "yyyyMMddHHmmss";

	/// <summary>
	/// Current local time as digits, used to make screenshot file names unique.
	/// </summary>
	public static string GetTime()
	{
		return DateTime.Now.ToString("yyyyMMddHHmmssfff", CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Current local time as stored with a post (and in photo file names); GetTimeTitle reads it.
	/// </summary>
	public static string RecordCurTime()
	{
		return DateTime.Now.ToString(RecordTimeFormat, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// How long ago a time from RecordCurTime was, as shown under a post: "Just now", "5 min ago",
	/// "3 hours ago", "2 days ago". Text that is not such a time is shown as it is.
	/// </summary>
	public static string GetTimeTitle(string time)
	{
		DateTime then;
		if (!DateTime.TryParseExact(time, RecordTimeFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out then))
		{
			return time;
		}
		TimeSpan span = DateTime.Now - then;
		if (span.TotalMinutes < 1)
		{
			return "Just now";
		}
		if (span.TotalHours < 1)
		{
			return string.Format("{0} min ago", (int)span.TotalMinutes);
		}
		if (span.TotalDays < 1)
		{
			int hours = (int)span.TotalHours;
			return hours == 1 ? "1 hour ago" : string.Format("{0} hours ago", hours);
		}
		int days = (int)span.TotalDays;
		return days == 1 ? "1 day ago" : string.Format("{0} days ago", days);
	}

	/// <summary>
	/// The band of ten a count falls in, for analytics: 0 gives "0-9", 27 gives "20-29".
	/// </summary>
	public static string GetCountRange(int count)
	{
		int low = Mathf.Max(0, count) / 10 * 10;
		return string.Format("{0}-{1}", low, low + 9);
	}

	#endregion

	#region Enum and JSON

	/// <summary>
	/// Parses an enum member name (or its number); the default member when the text is neither.
	/// </summary>
	public static T GetEnmu<T>(this string str) where T : struct
	{
		T value;
		if (!Enum.TryParse<T>(str, out value))
		{
			return default(T);
		}
		return value;
	}

	public static bool JSContainsKey(this JsonData data, string key)
	{
		if (data == null || !data.IsObject)
		{
			return false;
		}
		return ((IDictionary)data).Contains(key);
	}

	/// <summary>
	/// Writes a Vector3 as "x,y,z" with full precision; CreateVecotr3 reads it back.
	/// </summary>
	public static string Vector3ToString(Vector3 v)
	{
		return string.Format(CultureInfo.InvariantCulture, "{0:R},{1:R},{2:R}", v.x, v.y, v.z);
	}

	/// <summary>
	/// Reads "x,y,z" (brackets and spaces allowed, as in "(1.0, 2.0, 3.0)"); missing or unreadable
	/// parts are 0.
	/// </summary>
	public static Vector3 CreateVecotr3(string str)
	{
		Vector3 v = Vector3.zero;
		if (string.IsNullOrEmpty(str))
		{
			return v;
		}
		string[] parts = str.Trim('(', ')', ' ').Split(',');
		float value;
		if (parts.Length > 0 && float.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out value)) v.x = value;
		if (parts.Length > 1 && float.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out value)) v.y = value;
		if (parts.Length > 2 && float.TryParse(parts[2], NumberStyles.Float, CultureInfo.InvariantCulture, out value)) v.z = value;
		return v;
	}

	#endregion

	#region Colour and images

	public static Color Color255To1(float r, float g, float b, float a)
	{
		return new Color(r / 255f, g / 255f, b / 255f, a / 255f);
	}

	public static void SetImageOpacity(Image image, float alpha)
	{
		Color c = image.color;
		c.a = alpha;
		image.color = c;
	}

	/// <summary>
	/// Sets the alpha of the Image on go, if it has one.
	/// </summary>
	public static void SetImageOpacity(this GameObject go, float alpha)
	{
		Image image = go.GetComponent<Image>();
		if (image != null)
		{
			SetImageOpacity(image, alpha);
		}
	}

	/// <summary>
	/// A sprite showing the whole texture, pivot in the centre.
	/// </summary>
	public static Sprite TextureToSprite(Texture2D texture)
	{
		return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
	}

	public static float GetWidth(this RectTransform rect)
	{
		return rect.sizeDelta.x;
	}

	public static float GetHeight(this RectTransform rect)
	{
		return rect.sizeDelta.y;
	}

	public static Vector2 GetSize(this RectTransform rect)
	{
		return rect.sizeDelta;
	}

	public static void SetWidth(this RectTransform rect, float width)
	{
		rect.sizeDelta = new Vector2(width, rect.sizeDelta.y);
	}

	public static void SetHeight(this RectTransform rect, float height)
	{
		rect.sizeDelta = new Vector2(rect.sizeDelta.x, height);
	}

	public static void SetSize(this RectTransform rect, Vector2 size)
	{
		rect.sizeDelta = size;
	}

	#endregion
}
