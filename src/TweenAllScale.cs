/*
 * On enable, scales the object from initScale to targetScale with LeanTween, optionally back
 * again, then restarts itself when looping. Disabling stops the coroutine by name and clears
 * isPlay, so the next enable starts over.
 */
using UnityEngine;
using System.Collections;

public class TweenAllScale : MonoBehaviour {

	public Vector3 initScale;
	public Vector3 targetScale;

	public float time;
	public LeanTweenType mLeanTweenType;

	public bool isLoop;
	public float delay;
	public bool isPingPong;

	bool isPlay;

	void OnEnable()
	{
		if(!isPlay)
		{
			isPlay = true;
			StartCoroutine("ChangeScale");
		}
	}

	void OnDisable()
	{
		isPlay = false;
		StopCoroutine("ChangeScale");
	}

	IEnumerator ChangeScale()
	{
		if(delay != 0)
		{
			yield return new WaitForSeconds(delay);
			// Zeroed so the delay only comes before the first run, not before each loop.
			delay = 0;
		}
		
		transform.localScale = initScale;
		LeanTween.scale(gameObject, targetScale , time).setEase(mLeanTweenType);
		// This wait uses scaled time, so a paused game also holds the sequence.
		yield return new WaitForSeconds(time);

		if (isPingPong) 
		{
			LeanTween.scale(gameObject, initScale , time).setEase(mLeanTweenType);
			yield return new WaitForSeconds(time);
		}

		if(isLoop)
			StartCoroutine("ChangeScale");
	}
}
