/*
 * Spawns a "+score" label that rises and then removes itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameJumpScore : MonoBehaviour
{
	[SerializeField]
	Text m_Text;
	public static GameJumpScore Create(int score,Transform parent)
	{
		GameObject go = CCLoad.LoadGameObject("JumpScore",parent,true);
		GameJumpScore jumpScore = go.GetComponent<GameJumpScore>();
		jumpScore.SetScore(score);
		jumpScore.Play();
		return jumpScore;
	}
	public void SetScore(int score)
	{
		string scoreStr = "+"+score.ToString();
		m_Text.text = scoreStr;
	}
	public void Play()
	{	StartCoroutine(StartPlay());
	}
	IEnumerator StartPlay()
	{
		// The 0.5 second rise matches the wait below, so the object is destroyed as the text
		// reaches local y 70.
		LeanTween.moveLocalY(m_Text.gameObject,70,0.5f);
		yield return new WaitForSeconds(0.5f);
		GameObject.Destroy(this.gameObject);
	} 
} 
