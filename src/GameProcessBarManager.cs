/*
 * The scene's star bar, a value from 0 to 100 shown as a fill and a "N%" label. Each
 * ProcessBarAddSignal drops a GameMoveStar near the character carrying that many points; when the
 * star reaches the bar (touched, timed out, or collected by PlayAllStarFinishSignal) its points
 * are added. Reaching 100 finishes the bar once: the scene's completion is
 * counted, the scene gift is sent when autoSendGift is on, and onFinish runs. With
 * IgnoreGameState on (the home bar) the bar keeps out of the scene's progress: no progress
 * record, no completion count and no scene gift.
 */
using System;
using System.Collections.Generic;
using TabTale;
using TabTale.Zenmenia;
using UnityEngine;
using UnityEngine.UI;

public class GameProcessBarManager : GameView
{
	public const int MaxValue = 100;

	[Inject]
	public ProcessBarAddSignal m_ProcessBarAddSignal { get; set; }

	[Inject]
	public PlayAllStarFinishSignal m_PlayAllStarFinishSignal { get; set; }

	[Inject]
	public CCCharacterManager m_CharacterManager { get; set; }

	public Text label_Value;

	/// <summary>
	/// The bar's fill; its fillAmount follows the value.
	/// </summary>
	public Image image_Value;

	/// <summary>
	/// Where the stars fly to; the bar itself when not set.
	/// </summary>
	public Transform m_StarEndPos;

	public Action onFinish;

	public bool autoSendGift = true;

	public bool IgnoreGameState;

	private int mValue;
	private bool mFinished;
	private int mStarIndex;
	private Dictionary<int, GameMoveStar> mStars = new Dictionary<int, GameMoveStar>();

	protected override void Awake()
	{
		base.Awake();
		ShowValue();
	}

	protected override void AddListeners()
	{
		base.AddListeners();
		m_ProcessBarAddSignal.AddListener(OnStarAdd);
		m_PlayAllStarFinishSignal.AddListener(OnPlayAllStarFinish);
	}

	protected override void RemoveListeners()
	{
		m_ProcessBarAddSignal.RemoveListener(OnStarAdd);
		m_PlayAllStarFinishSignal.RemoveListener(OnPlayAllStarFinish);
		base.RemoveListeners();
	}

	/// <summary>
	/// Empties the bar so it can fill and finish again.
	/// </summary>
	public void InitState()
	{
		mFinished = false;
		SetValue(0);
	}

	public void SetValue(int value)
	{
		mValue = Mathf.Clamp(value, 0, MaxValue);
		ShowValue();
		if (!IgnoreGameState)
		{
			GameData.Instance.SetStatusCount(GameData.Instance.CurSceneID, mValue);
		}
		if (mValue >= MaxValue && !mFinished)
		{
			Finish();
		}
	}

	private void ShowValue()
	{
		if (label_Value != null)
		{
			label_Value.text = mValue.ToString() + "%";
		}
		if (image_Value != null)
		{
			image_Value.fillAmount = (float)mValue / MaxValue;
		}
	}

	private void Finish()
	{
		mFinished = true;
		if (!IgnoreGameState)
		{
			SceneCountData.Instance.Add(GameData.Instance.CurSceneID);
			if (autoSendGift)
			{
				SceneSendGift.Create();
			}
		}
		if (onFinish != null)
		{
			onFinish();
		}
	}

	private void OnStarAdd(int value)
	{
		if (mFinished || value <= 0)
		{
			return;
		}
		GameObject go = CCLoad.LoadGameObject(PlayerKey.ProcessBar_MoveStar, transform, true);
		GameMoveStar star = go != null ? go.GetComponent<GameMoveStar>() : null;
		if (star == null)
		{
			// No star art: the points go straight into the bar.
			if (go != null)
			{
				Destroy(go);
			}
			OnStarArrived(value);
			return;
		}
		int index = mStarIndex++;
		mStars.Add(index, star);
		star.StartMoveEvent = OnStarStartMove;
		star.EndMoveEvent = OnStarArrived;
		star.transform.position = GetStarStartPos();
		star.init(star.transform.position, GetStarEndPos(), value, index);
	}

	private Vector3 GetStarStartPos()
	{
		CCCharacterControl character = m_CharacterManager != null ? m_CharacterManager.TargetCharacter : null;
		if (character == null || !character.gameObject.activeSelf)
		{
			character = m_CharacterManager != null ? m_CharacterManager.MainCharacter : null;
		}
		if (character == null || character.Bone == null)
		{
			return transform.position;
		}
		Vector3 pos = character.Bone.BodyMiddlePos;
		pos.z = transform.position.z;
		return pos;
	}

	private Vector3 GetStarEndPos()
	{
		return m_StarEndPos != null ? m_StarEndPos.position : transform.position;
	}

	private void OnStarStartMove(GameMoveStar star)
	{
		mStars.Remove(star.KeyIndex);
	}

	private void OnStarArrived(int value)
	{
		SetValue(mValue + value);
	}

	/// <summary>
	/// Sends every star still waiting on the floor to the bar at once.
	/// </summary>
	private void OnPlayAllStarFinish()
	{
		List<GameMoveStar> stars = new List<GameMoveStar>(mStars.Values);
		mStars.Clear();
		foreach (GameMoveStar star in stars)
		{
			if (star != null)
			{
				star.MoveToEnd();
			}
		}
	}
}
