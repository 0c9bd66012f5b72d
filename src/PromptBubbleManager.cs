/*
 * Shows the character's wish bubble: the icon of one item it likes, picked at random from the
 * item dictionary the scene hands over, for a few seconds. The scene calls Play when it starts;
 * ShowPromptBubbleSignal (sent after the character was given something it does not like) shows it
 * again.
 */
using System.Collections;
using System.Collections.Generic;
using TabTale;
using UnityEngine;
using UnityEngine.UI;

public class PromptBubbleManager : GameView
{
	[Inject]
	public ShowPromptBubbleSignal m_ShowPromptBubbleSignal { get; set; }

	/// <summary>
	/// The bubble shown above the character.
	/// </summary>
	public GameObject m_Bubble;

	/// <summary>
	/// The image in the bubble that shows the wished item.
	/// </summary>
	public Image m_ItemIcon;

	public float m_ShowTime = 3f;

	private Dictionary<GameItemID, Transform> mItemDic = new Dictionary<GameItemID, Transform>();
	private Coroutine mShowCoroutine;

	protected override void Awake()
	{
		base.Awake();
		if (m_Bubble != null)
		{
			m_Bubble.SetActive(false);
		}
	}

	protected override void AddListeners()
	{
		base.AddListeners();
		m_ShowPromptBubbleSignal.AddListener(Play);
	}

	protected override void RemoveListeners()
	{
		m_ShowPromptBubbleSignal.RemoveListener(Play);
		base.RemoveListeners();
	}

	/// <summary>
	/// The items the bubble may wish for, each with the transform of its button.
	/// </summary>
	public void UpdateItemDic(Dictionary<GameItemID, Transform> itemDic)
	{
		mItemDic = new Dictionary<GameItemID, Transform>(itemDic);
	}

	public void Play()
	{
		if (mItemDic.Count == 0 || m_Bubble == null)
		{
			return;
		}
		List<Transform> items = new List<Transform>(mItemDic.Values);
		Transform item = items[Random.Range(0, items.Count)];
		Image itemImage = item != null ? item.GetComponent<Image>() : null;
		if (m_ItemIcon != null && itemImage != null)
		{
			m_ItemIcon.sprite = itemImage.sprite;
		}
		if (mShowCoroutine != null)
		{
			StopCoroutine(mShowCoroutine);
		}
		mShowCoroutine = StartCoroutine(ShowBubble());
	}

	private IEnumerator ShowBubble()
	{
		m_Bubble.SetActive(true);
		yield return new WaitForSeconds(m_ShowTime);
		m_Bubble.SetActive(false);
		mShowCoroutine = null;
	}
}
