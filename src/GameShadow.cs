/*
 * The game's shadow object: the "CharacterShadow" prefab (a flat shadow mesh one unit wide and
 * deep) with this ShadowController. Create puts one under a parent and makes it follow a root.
 * defaultScale is its resting scale: SetScale and InitSize set it, Reset goes back to it.
 */
using UnityEngine;

public class GameShadow : ShadowController
{
	public const string PrefabName = "CharacterShadow";

	public Vector3 defaultScale = Vector3.one;

	public static GameShadow Create(Transform root, Transform parent)
	{
		GameObject go = CCLoad.LoadGameObject(PrefabName, parent, true);
		GameShadow shadow = go.GetComponent<GameShadow>();
		if (shadow == null)
		{
			shadow = go.AddComponent<GameShadow>();
		}
		shadow.defaultScale = go.transform.localScale;
		shadow.SetFollowRootTrans(root);
		return shadow;
	}

	public void SetScale(Vector3 scale)
	{
		defaultScale = scale;
		transform.localScale = scale;
	}

	/// <summary>
	/// Sizes the shadow to the footprint of the given bounds and centres it under them.
	/// </summary>
	public void InitSize(Bounds bounds)
	{
		SetScale(new Vector3(bounds.size.x, 1f, bounds.size.z));
		if (mRootTrans != null)
		{
			Vector3 offset = bounds.center - mRootTrans.position;
			offset.y = 0f;
			RootOffset = offset;
		}
		UpdatePosition();
	}

	/// <summary>
	/// Back to the resting scale, straight under the root.
	/// </summary>
	public void Reset()
	{
		transform.localScale = defaultScale;
		ResetRootOffset();
		UpdatePosition();
	}
}
