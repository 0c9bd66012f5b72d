/*
 * Keeps a flat shadow object under a root transform. Every frame the shadow takes the root's x and
 * z plus RootOffset. With followY on, its height is the root's height plus OffsetY; with followY
 * off it stays on the floor (the height of the shadow's parent) plus OffsetY, so the root can
 * jump or be lifted while its shadow stays down.
 */
using UnityEngine;

public class ShadowController : MonoBehaviour
{
	public bool followY = true;

	public Vector3 RootOffset = Vector3.zero;

	public float OffsetY;

	protected Transform mRootTrans;

	public void SetFollowRootTrans(Transform root)
	{
		mRootTrans = root;
		UpdatePosition();
	}

	/// <summary>
	/// Puts the shadow straight under the root again.
	/// </summary>
	public void ResetRootOffset()
	{
		RootOffset = Vector3.zero;
	}

	protected void UpdatePosition()
	{
		if (mRootTrans == null)
		{
			return;
		}
		Vector3 pos = mRootTrans.position + RootOffset;
		if (followY)
		{
			pos.y = mRootTrans.position.y + OffsetY;
		}
		else
		{
			float floorY = transform.parent != null ? transform.parent.position.y : 0f;
			pos.y = floorY + OffsetY;
		}
		transform.position = pos;
	}

	void LateUpdate()
	{
		UpdatePosition();
	}
}
