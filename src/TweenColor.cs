/*
 * On enable, fades the attached Image's colour from initColor to targetColor with LeanTween,
 * optionally back, looping by default. Disabling stops the named coroutine and resets isPlay.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class TweenColor : MonoBehaviour {

	public Color initColor;
	public Color targetColor;

	public float time;
	public LeanTweenType mLeanTweenType;

	public bool isLoop = true;
	public float delayTime;

	bool isPlay;

	public bool IsPingPang;

	void OnEnable()
	{
		if(!isPlay)
		{
			isPlay = true;
			StartCoroutine("ChangeAlpha");
		}
	}

	void OnDisable()
	{
		isPlay = false;
		StopCoroutine("ChangeAlpha");
	}

	IEnumerator ChangeAlpha()
	{
		if(delayTime != 0)
		{
			yield return new WaitForSeconds(delayTime);
			// Cleared so the delay only comes before the first pass.
			delayTime = 0;
		}

		// The start colour is set on the Image, but the tween goes through the RectTransform, so
		// the object needs both components.
		transform.GetComponent<Image>().color = initColor;
		LeanTween.color(GetComponent<RectTransform>() , targetColor,time).setEase(mLeanTweenType);
		yield return new WaitForSeconds(time);

		if(IsPingPang) 
		{
			LeanTween.color(GetComponent<RectTransform>() , initColor , time).setEase(mLeanTweenType);
			yield return new WaitForSeconds(time);
		}

		if(isLoop)
			StartCoroutine("ChangeAlpha");
	}
}
