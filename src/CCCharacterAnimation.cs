/*
 * Plays the character's clips on the UnityEngine.Animation below it. A scene hands it an
 * ISceneAnimationData: SwitchAnimation plays the scene's next standby or pose clip, and while
 * automatic switching is on, every clip that is not looping goes back to the scene's standby
 * cycle when it ends. PlayTouch plays the scene's reaction to a touched body part. Each clip
 * starts its CCAnimationData.Audio sound on this object.
 */
using System.Collections;
using UnityEngine;

public class CCCharacterAnimation : MonoBehaviour
{
	private Animation mAnimation;
	private ISceneAnimationData mAnimData;
	private CCAnimationData mCurData;
	private bool mAutoSwitch = true;

	/// <summary>
	/// Time.time when the current clip started; with the clip's length it tells when the clip
	/// ends.
	/// </summary>
	private float mStartTime;

	private Animation Anim
	{
		get
		{
			if (mAnimation == null)
			{
				mAnimation = GetComponentInChildren<Animation>();
			}
			return mAnimation;
		}
	}

	/// <summary>
	/// Normalized time of the current clip: 0 at its start, 1 at its end, above 1 while a looping
	/// clip repeats. 0 when nothing plays.
	/// </summary>
	public float mCurNormalizedTime
	{
		get
		{
			if (mCurData == null || Anim == null)
			{
				return 0f;
			}
			AnimationState state = Anim[mCurData.AnimName];
			if (state != null)
			{
				return state.normalizedTime;
			}
			float length = GetNowAnimLength();
			return length > 0f ? (Time.time - mStartTime) / length : 0f;
		}
	}

	public void SetAnimationData(ISceneAnimationData data)
	{
		mAnimData = data;
	}

	/// <summary>
	/// While off, a finished clip stays on its last pose (or loops) until the caller plays the
	/// next one, and touches get no reaction.
	/// </summary>
	public void SetAutoSwithEnable(bool enable)
	{
		mAutoSwitch = enable;
	}

	/// <summary>
	/// Plays the next clip the scene data chooses.
	/// </summary>
	public void SwitchAnimation()
	{
		if (mAnimData == null)
		{
			return;
		}
		CCAnimationData data = mAnimData.GetNextAnimData();
		if (data != null)
		{
			PlayAnimation(data);
		}
	}

	public void PlayTouch(CharacterPart part)
	{
		if (mAnimData == null || !mAutoSwitch)
		{
			return;
		}
		CCAnimationData data = mAnimData.GetTouchData(part);
		if (data != null)
		{
			PlayAnimation(data);
		}
	}

	public void PlayAnimation(CCAnimationData data)
	{
		if (data == null || Anim == null)
		{
			return;
		}
		AnimationState state = Anim[data.AnimName];
		if (state != null)
		{
			state.wrapMode = data.mWrapMode;
			state.speed = 1f;
		}
		if (mCurData != null && Anim.isPlaying)
		{
			Anim.CrossFade(data.AnimName);
		}
		else
		{
			Anim.Play(data.AnimName);
		}
		mCurData = data;
		mStartTime = Time.time;
		CCSound.Play(gameObject, data.Audio);
	}

	/// <summary>
	/// Plays the clip and lasts as long as it, for callers that yield on it.
	/// </summary>
	public IEnumerator StartPlay(CCAnimationData data)
	{
		PlayAnimation(data);
		yield return new WaitForSeconds(GetAnimLength(data));
	}

	public void Stop()
	{
		mCurData = null;
		if (Anim != null)
		{
			Anim.Stop();
		}
		SetStopSound();
	}

	/// <summary>
	/// Silences the sound of the current clip.
	/// </summary>
	public void SetStopSound()
	{
		CCSound.Stop(gameObject);
	}

	public float GetAnimLength(CCAnimationData data)
	{
		if (data == null || Anim == null)
		{
			return 0f;
		}
		AnimationClip clip = Anim.GetClip(data.AnimName);
		return clip != null ? clip.length : 0f;
	}

	public float GetNowAnimLength()
	{
		return GetAnimLength(mCurData);
	}

	void Update()
	{
		if (!mAutoSwitch || mAnimData == null || mCurData == null)
		{
			return;
		}
		if (mCurData.mWrapMode == WrapMode.Loop)
		{
			return;
		}
		if (Time.time - mStartTime >= GetNowAnimLength())
		{
			SwitchAnimation();
		}
	}
}
