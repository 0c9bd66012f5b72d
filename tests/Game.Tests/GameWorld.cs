// Builds what the game's Unity scenes would hold: the root of the first scene (the start), the
// tagged cameras and canvases of a scene, and the character prefabs; plus small reflection helpers
// for serialized fields.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using TabTale;
using TabTale.Zenmenia;

static class GameWorld
{
	public static GameObject Root;

	// A fresh world, or with keepData the next start of the app on the same device; then the root
	// of the first scene and two frames, so the root's Starts and the session counter's run.
	public static GameObject Start(bool keepData = false)
	{
		Host.Reset(keepData);
		ResetGameStatics();
		foreach (string pet in new[] { "pet_001", "pet_002", "pet_003", "pet_004", "pet_noear" })
		{
			string name = pet;
			Host.RegisterPrefab(name, () => { GameObject body = new GameObject(name); body.AddComponent<CCCharacterBody>(); return body; });
		}
		Host.RegisterPrefab("player", MakePlayer);

		Root = new GameObject("GameRoot");
		Root.SetActive(false);
		Root.AddComponent<GameContextView>();
		GameObject main = Child(Root, "GameMainController");
		GameObject mask = Child(main, "ScreenMask");
		GameObject maskImage = Child(mask, "Mask");
		maskImage.SetActive(false);
		ScreenMaskControl maskControl = mask.AddComponent<ScreenMaskControl>();
		Set(maskControl, "m_ScreenMask", maskImage);
		GameMainController controller = main.AddComponent<GameMainController>();
		Set(controller, "m_ScreenMask", maskControl);
		Set(controller, "m_FingerGestures", main.AddComponent<FingerGestures>());
		main.AddComponent<GameGestureView>();
		Child(Root, "CharacterManager").AddComponent<CCCharacterManager>();
		Child(Root, "StoreData").AddComponent<StoreData>();
		Child(Root, "DialogCanvas");
		Child(Root, "DialogCanvas Camera").AddComponent<Camera>();
		Root.SetActive(true);
		Host.StepFrames(2);
		return Root;
	}

	// The game's statics as a new process has them: the values their initializers gave, taken
	// once before any game code ran; a collection starts empty again.
	static Dictionary<FieldInfo, object> initialStatics;

	static void ResetGameStatics()
	{
		if (initialStatics == null)
		{
			initialStatics = new Dictionary<FieldInfo, object>();
			foreach (Type type in typeof(GameMainController).Assembly.GetTypes())
			{
				if (type.IsGenericTypeDefinition)
					continue;
				RuntimeHelpers.RunClassConstructor(type.TypeHandle);
				foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!field.IsLiteral && !field.IsInitOnly)
						initialStatics[field] = field.GetValue(null);
				}
			}
		}
		foreach (KeyValuePair<FieldInfo, object> initial in initialStatics)
		{
			object value = initial.Value;
			if (value is System.Collections.ICollection)
				value = Activator.CreateInstance(value.GetType());
			initial.Key.SetValue(null, value);
		}
	}

	// The objects every scene holds (tagged cameras, canvas and 3D root) and its "SceneManager".
	public static GameObject Scene()
	{
		Tagged("Main Camera", "MainCamera").AddComponent<Camera>();
		Tagged("UI Camera", "UICamera").AddComponent<Camera>();
		GameObject canvas = new GameObject("Canvas_UI", typeof(RectTransform));
		canvas.tag = "Canvas_UI";
		canvas.AddComponent<Canvas>();
		((RectTransform)canvas.transform).sizeDelta = new Vector2(1024, 768);
		Tagged("Scene_3D", "Scene_3D");
		return new GameObject("SceneManager");
	}

	// A button of the scene: a CCButton with its id under the parent.
	public static CCButton Button(GameObject parent, GameButtonID id)
	{
		CCButton button = Child(parent, id.ToString()).AddComponent<CCButton>();
		Set(button, "m_ButtonID", id);
		return button;
	}

	// "ItemButtonState": the lock and free-video marks a locked item button loads.
	public static GameObject ItemButtonState()
	{
		GameObject go = new GameObject("ItemButtonState");
		ButtonStateControl state = go.AddComponent<ButtonStateControl>();
		Set(state, "m_FreeObj", Child(go, "Free"));
		Set(state, "m_LockObj", Child(go, "Lock"));
		return go;
	}

	static UnityEngine.Object MakePlayer()
	{
		GameObject player = new GameObject("player");
		player.AddComponent<CapsuleCollider>();
		player.AddComponent<Animation>();
		GameObject bone = Child(player, "Bone_Main");
		CCCharacterBoneControl bones = player.AddComponent<CCCharacterBoneControl>();
		Set(bones, "m_MainBone", bone);
		Set(bones, "m_Neck", bone);
		Set(bones, "m_Body_Center", bone);
		player.AddComponent<CCCharacterControl>();
		return player;
	}

	public static GameObject Child(GameObject parent, string name)
	{
		GameObject child = new GameObject(name);
		child.transform.SetParent(parent.transform, false);
		return child;
	}

	static GameObject Tagged(string name, string tag)
	{
		GameObject go = new GameObject(name);
		go.tag = tag;
		return go;
	}

	// What the game's context hands out for T (a service, a signal, a state model).
	public static T Instance<T>()
	{
		return ((strange.extensions.context.impl.CrossContext)strange.extensions.context.impl.Context.firstContext).injectionBinder.GetInstance<T>();
	}

	public static T Get<T>(object target, string field)
	{
		return (T)FindField(target.GetType(), field).GetValue(target);
	}

	public static void Set(object target, string field, object value)
	{
		FindField(target.GetType(), field).SetValue(target, value);
	}

	public static void SetStatic(Type type, string field, object value)
	{
		FindField(type, field).SetValue(null, value);
	}

	static FieldInfo FindField(Type type, string field)
	{
		for (Type t = type; t != null; t = t.BaseType)
		{
			FieldInfo info = t.GetField(field, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
			if (info != null)
				return info;
		}
		throw new MissingFieldException(type.Name, field);
	}
}
