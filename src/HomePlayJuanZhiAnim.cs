/*
 * At Start, plays a one-time sequence on this object's Animation: the start clip, then the loop
 * clip three times, then the end clip. Each step waits for the previous clip's length.
 */
using System.Collections;
using UnityEngine;
public class HomePlayJuanZhiAnim : MonoBehaviour
{
	private Animation mAnim;
	
	void Start ()
	{
		mAnim = transform.GetComponent<Animation>();
		StartCoroutine(PlayAnim());
	}
    
	
	void Update ()
	{
	
	}
	
	IEnumerator PlayAnim()
	{
		mAnim.Play("juanzhi_start");
		yield return new WaitForSeconds(mAnim.GetClip("juanzhi_start").length);
		for(int i = 0;i < 3;i ++)
		{
			mAnim.Play("juanzhi_loop");
			yield return new WaitForSeconds(mAnim.GetClip("juanzhi_loop").length);
		}
		mAnim.Play("juanzhi_end");
	}
}
