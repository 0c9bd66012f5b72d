/*
 * Controls one contest entry card. Awake finds its children by fixed paths under boo_bg and hides
 * the prize, light, score title, winner title and score panel. The public methods then toggle
 * voting, play the prize animations and show a percentage score bar. The winner title and score
 * panel are optional, and the methods that use them return without effect when that child is
 * absent.
 */
using UnityEngine;
using System.Collections;
using TabTale.Zenmenia;
using UnityEngine.UI;

public class ContestImagePanel : MonoBehaviour {
	[HideInInspector]
	public RawImage mMainTexture;
	[HideInInspector]
	public GameObject mClickBtn;
	[HideInInspector]
	public GameObject mScoreTitle;
	[HideInInspector]
	public Text mScoreText;
	[HideInInspector]
	public GameObject mPrizeObject;
	[HideInInspector]
	public GameObject mLighteffect;
	private CCButton button;

	private GameObject mShowScorePanel;
	private Image mScoreProgressBar;
	private Text mScoreNum;

	private Transform mWinerTitle;

	private Image mtitleTextImage;
	void Awake(){
		// These lookups, unlike wintitle and ScoreProgressPanel below, have no null check, so a
		// missing child throws here.
		mMainTexture = transform.FindChild("boo_bg/imageforvote").GetComponent<RawImage>();
		mClickBtn = transform.FindChild("boo_bg/SelectBtn").gameObject;
		mScoreTitle = transform.FindChild("boo_bg/Score_title").gameObject;
		mScoreText = transform.FindChild("boo_bg/Score_title/Text").GetComponent<Text>();
		mPrizeObject = transform.FindChild("boo_bg/prize").gameObject;	
		mLighteffect = transform.FindChild("boo_bg/light").gameObject;

		button = transform.FindChild("boo_bg").GetComponent<CCButton>();

		mWinerTitle = transform.FindChild("boo_bg/wintitle");
		if(mWinerTitle != null){
			mWinerTitle.gameObject.SetActive(false);
		}

		Transform pshowPanel = transform.FindChild("boo_bg/ScoreProgressPanel");
		if(pshowPanel != null){
			mShowScorePanel = pshowPanel.gameObject;
			mScoreProgressBar = mShowScorePanel.transform.FindChild("progressbar").GetComponent<Image>();
			mScoreNum = mShowScorePanel.transform.FindChild("scoreNum").GetComponent<Text>();
			mShowScorePanel.SetActive(false);
		}

		mLighteffect.SetActive(false);
		mPrizeObject.SetActive(false);
		mScoreTitle.SetActive(false);

	}

	public void SetCanClick(bool canClick){
		mClickBtn.SetActive(canClick);
		// Changing clickability also hides the score title, whether the card is being enabled or
		// disabled.
		mScoreTitle.SetActive(false);	
		if(button != null){
			button.enabled = canClick;
		}
	}
	
	public void ShowPrize(){
		StartCoroutine(ShowPrizeAnim());
	}

	private IEnumerator ShowPrizeAnim(){
		yield return new WaitForSeconds(0.5f);
		// The prize and light start at four times their size and shrink to normal over 0.8 s, so
		// they appear to drop in.
		mPrizeObject.transform.localScale = Vector3.one * 4.0f;
		mLighteffect.transform.localScale = Vector3.one * 4.0f;
		mLighteffect.SetActive(true);
		mPrizeObject.SetActive(true);
		LeanTween.scale(mPrizeObject,Vector3.one,0.8f);	
		LeanTween.scale(mLighteffect,Vector3.one,0.8f);	
	}

	public void ShowSpecialPrize(){
		StartCoroutine(SpecialPrizeAnim());
	}

	private IEnumerator SpecialPrizeAnim(){
		if(mWinerTitle == null){
			yield break;
		}
		// This is the screen centre in pixels; for example, 1080x1920 gives (540, 960), and
		// integer division drops the half pixel on odd sizes.
		Vector2 textPos = new Vector2((float)(Screen.width/2),(float)(Screen.height/2) );

		Vector3 startpos = GameMainController.UICamera.ScreenToWorldPoint(textPos);
		yield return new WaitForSeconds(0.5f);

		// All three start 7 world units above the screen centre, and the prize and light then
		// slide to world y -0.5 over 0.4 s.
		mWinerTitle.position = startpos + Vector3.up * 7.0f;
		mPrizeObject.transform.position = startpos + Vector3.up * 7.0f;
		mLighteffect.transform.position = startpos + Vector3.up * 7.0f;

		mPrizeObject.transform.localScale = Vector3.one * 2.0f;
		mLighteffect.transform.localScale = Vector3.one * 2.0f;

		mLighteffect.SetActive(true);
		mPrizeObject.SetActive(true);

		LeanTween.moveY(mPrizeObject,-0.5f,0.4f);	
		LeanTween.moveY(mLighteffect,-0.5f,0.4f);	
		
		yield return new WaitForSeconds(1.0f);
		
		mWinerTitle.localScale = Vector3.one * 1.2f;
		mWinerTitle.gameObject.SetActive(true);
		LeanTween.moveY(mWinerTitle.gameObject,3.5f,0.8f);
		
		yield return new WaitForSeconds(1.2f);

		// After rising, the title settles at local y 204 at normal scale. Then, 0.8 s later, the
		// prize and light settle at local y 280 at normal scale.
		LeanTween.moveLocal(mWinerTitle.gameObject,new Vector3(0.0f,204.0f,0.0f),0.8f);
		LeanTween.scale(mWinerTitle.gameObject,Vector3.one,0.8f);

		yield return new WaitForSeconds(0.8f);

		LeanTween.moveLocal(mPrizeObject ,new Vector3(0.0f,280.0f,0.0f),0.8f);	
		LeanTween.moveLocal(mLighteffect,new Vector3(0.0f,280.0f,0.0f),0.8f);

		LeanTween.scale(mPrizeObject,Vector3.one,0.8f);
		LeanTween.scale(mLighteffect,Vector3.one,0.8f);	

	}

	public void controlScorePanel(bool isshow, int scorenum = 0){
		if(mShowScorePanel == null){
			return;
		}
		mShowScorePanel.SetActive(isshow);
		if(isshow){
			// The tween feeds values from 0 up to scorenum into ScoreProgressAnim, while the text
			// shows the final number at once. For example, 75 shows "75%" and the bar fills to
			// 0.75 over 0.5 s.
			LeanTween.value(gameObject,ScoreProgressAnim,0.0f,scorenum,0.5f);	

			mScoreNum.text = scorenum + "%";
		}
		
	
		
	}

	private void ScoreProgressAnim(float count){
		// Scores are treated as percentages, so 100 fills the bar.
		mScoreProgressBar.fillAmount = count / 100.0f;
	}


}
