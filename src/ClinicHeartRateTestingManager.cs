/*
 * Plays a heart-rate readout. Awake parks the panel at (-150, -150) with an empty fill bar and
 * invisible hearts. The PlayHeartRate coroutine slides the panel in, then handles each heart in
 * turn: it refills the bar over about 1.5 seconds while fading and scaling that heart in.
 * Afterwards it slides the panel back out.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;
using TabTale;


public class ClinicHeartRateTestingManager : MonoBehaviour
{
	public Image fg;
	public List<Image> heartList;
	public Transform trans;
	public float timeInterval = 1.5f;

	void Awake ()
	{
		trans.localPosition = new Vector3 (-150f, -150f, 0f);
		fg.fillAmount = 0f;
		foreach (Image image in heartList) {
			CCTool.SetImageOpacity (image, 0f);
		}
	}

	void Start () {
	
	}

	public IEnumerator PlayHeartRate ()
	{
		CCAction.MoveLocalX (trans.gameObject, 150f, 0.5f);
		yield return new WaitForSeconds(0.5f);
		for (int i = 0; i < heartList.Count; i++) {
			heartList [i].transform.localScale = Vector3.one * 0.5f;
            CCAction.ScaleTo(heartList[i].gameObject, Vector3.one, 1.5f, LeanTweenType.easeOutBounce);
            int tSoundNUm = 0;
			// Each frame adds deltaTime/1.5, so the bar reaches 1 after about 1.5 seconds; at 60
			// fps each step adds roughly 0.011.
			while (fg.fillAmount < 1) {
				fg.fillAmount += Time.deltaTime / 1.5f;
                // The counter fixes the order: the sound plays once past 0.1 (0 to 1), once more
                // past 0.5 (1 to 2), then not again for this heart.
                if (fg.fillAmount > 0.5f&&tSoundNUm==1)
                {
                    CCSound.Play("5.05");
                    tSoundNUm++;
                }
                else if (fg.fillAmount > 0.1f && tSoundNUm == 0)
                {
                    CCSound.Play("5.05");
                    tSoundNUm++;
                }
                CCTool.SetImageOpacity (heartList [i], heartList [i].color.a + Time.deltaTime / 1.5f);
				yield return new WaitForEndOfFrame ();
			}
            // Counter and bar are reset so the next heart starts from an empty bar with both
            // sounds pending.
            tSoundNUm = 0;
			heartList [i].gameObject.SetActive (true);
			fg.fillAmount = 0f;
		}
		yield return new WaitForSeconds(0.5f);
		CCAction.MoveLocalX (trans.gameObject, -150f, 0.5f);
		yield return new WaitForSeconds(0.5f);
	}

}
