/*
 * The guide hand. Create puts the "UI_Guide" prefab under a UI parent; it holds a finger that
 * slides from one point to another over and over (ShowFinger), a hand that taps one point
 * (ShowTouch), an arrow that points at a spot from one side (ShowTip) and a tap animation in
 * place (ShowTouchAnimation). Guides are shown while the game is paused (time scale 0), so the
 * motions run on unscaled time. Parts the prefab lacks are made as empty children of that name.
 */
using System.Collections;
using UnityEngine;

public class CCGuideManager : MonoBehaviour
{
	public const string PrefabName = "UI_Guide";

	private const float FingerMoveTime = 1f;
	private const float FingerWaitTime = 0.3f;
	private const float TouchPulseTime = 0.6f;

	public GameObject m_Finger;
	public GameObject m_Touch;
	public GameObject m_Tip;
	public GameObject m_TouchAnimation;

	private Coroutine mFingerCoroutine;
	private Coroutine mTouchCoroutine;
	private Vector3 mTouchScale = Vector3.one;

	public static CCGuideManager Create(Transform parent)
	{
		GameObject go = CCLoad.LoadGameObject(PrefabName, parent, true);
		go.name = PrefabName;
		CCGuideManager guide = go.GetComponent<CCGuideManager>();
		if (guide == null)
		{
			guide = go.AddComponent<CCGuideManager>();
		}
		guide.InitParts();
		guide.Hide();
		guide.HideTouchAnimation();
		return guide;
	}

	private void InitParts()
	{
		m_Finger = GetPart(m_Finger, "Finger");
		m_Touch = GetPart(m_Touch, "Touch");
		m_Tip = GetPart(m_Tip, "Tip");
		m_TouchAnimation = GetPart(m_TouchAnimation, "TouchAnimation");
		mTouchScale = m_Touch.transform.localScale;
	}

	private GameObject GetPart(GameObject part, string partName)
	{
		if (part != null)
		{
			return part;
		}
		Transform child = transform.Find(partName);
		if (child != null)
		{
			return child.gameObject;
		}
		GameObject go = new GameObject(partName);
		go.transform.SetParent(transform, false);
		return go;
	}

	/// <summary>
	/// Slides the finger from start to end again and again, as the drag the player should make.
	/// </summary>
	public void ShowFinger(Vector3 start, Vector3 end)
	{
		Hide();
		m_Finger.SetActive(true);
		mFingerCoroutine = StartCoroutine(MoveFinger(start, end));
	}

	private IEnumerator MoveFinger(Vector3 start, Vector3 end)
	{
		while (true)
		{
			float startTime = Time.unscaledTime;
			float t = 0f;
			while (t < 1f)
			{
				t = Mathf.Min(1f, (Time.unscaledTime - startTime) / FingerMoveTime);
				m_Finger.transform.position = Vector3.Lerp(start, end, t);
				yield return null;
			}
			float waitEnd = Time.unscaledTime + FingerWaitTime;
			while (Time.unscaledTime < waitEnd)
			{
				yield return null;
			}
		}
	}

	/// <summary>
	/// Shows the hand tapping at the position.
	/// </summary>
	public void ShowTouch(Vector3 pos)
	{
		HideTouch();
		m_Touch.transform.position = pos;
		m_Touch.SetActive(true);
		mTouchCoroutine = StartCoroutine(PulseTouch());
	}

	private IEnumerator PulseTouch()
	{
		float startTime = Time.unscaledTime;
		while (true)
		{
			float t = ((Time.unscaledTime - startTime) / TouchPulseTime) % 1f;
			// Presses down to 80 % halfway through each tap and comes back.
			float press = 1f - 0.2f * Mathf.Sin(t * Mathf.PI);
			m_Touch.transform.localScale = mTouchScale * press;
			yield return null;
		}
	}

	/// <summary>
	/// Shows the arrow at the position, pointing the given way.
	/// </summary>
	public void ShowTip(Vector3 pos, GuideArrowType type)
	{
		m_Tip.transform.position = pos;
		float angle = 0f;
		switch (type)
		{
		case GuideArrowType.Up:
			angle = 0f;
			break;
		case GuideArrowType.Left:
			angle = 90f;
			break;
		case GuideArrowType.Down:
			angle = 180f;
			break;
		case GuideArrowType.Right:
			angle = -90f;
			break;
		}
		m_Tip.transform.localEulerAngles = new Vector3(0f, 0f, angle);
		m_Tip.SetActive(true);
	}

	public void ShowTouchAnimation()
	{
		m_TouchAnimation.SetActive(true);
		Animation anim = m_TouchAnimation.GetComponent<Animation>();
		if (anim != null)
		{
			anim.Play();
		}
	}

	public void HideTouchAnimation()
	{
		m_TouchAnimation.SetActive(false);
	}

	public void HideTouch()
	{
		if (mTouchCoroutine != null)
		{
			StopCoroutine(mTouchCoroutine);
			mTouchCoroutine = null;
		}
		m_Touch.transform.localScale = mTouchScale;
		m_Touch.SetActive(false);
	}

	/// <summary>
	/// Hides the finger, the hand and the arrow.
	/// </summary>
	public void Hide()
	{
		if (mFingerCoroutine != null)
		{
			StopCoroutine(mFingerCoroutine);
			mFingerCoroutine = null;
		}
		m_Finger.SetActive(false);
		m_Tip.SetActive(false);
		HideTouch();
	}
}
