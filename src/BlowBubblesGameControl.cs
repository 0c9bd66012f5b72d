/*
 * Runs a 30-second bubble-blowing minigame. OnGameStart plays the ready animations and places a
 * prop object at the character. GameUpdate counts down and calls createBubble on each frame where
 * the character's looping animation is between 25% and 60% of its cycle. createBubble throttles by
 * frame count and spawns bubbles on a UI canvas above the prop, with a 20% chance of the good
 * prefab. Each bubble's break callback shows a score tip and adds its score. When the guide is
 * enabled, the first bubble pauses time until its guide callback turns the guide off. OnGameEnd
 * destroys every spawned bubble and the prop.
 */
using UnityEngine;
using System.Collections;

public class BlowBubblesGameControl : HomeGameControl 
{
	private CCAnimationData mBlowBubblesReadyAnim;
	private CCAnimationData mBlowBubblesPlayingAnim;
	private GameObject bubbleParentPanel;
	private Canvas bubbleCanvas;
	private float mPanelDistance;
	private GameObject mTipspanel;
	private GameObject bubbleObject;
	private string bubblePlayAnimName = "bubble_play";
	private Animation bubbleObjectAnim;
	private string bubbleReadyAnimName = "bubble_ready";
	
	private Camera mUICamera;
	private string prefabsName = "park_bubble";
	private string bubbleprefabsname = "bubble";
	private string goodBubblePrefabsName = "bubble_good";
	
	/// <summary>
	/// Chance out of 100 of spawning the good prefab: Random.Range(0,100) on ints returns 0..99, so
	/// values 0..19 (20 of 100) pick it.
	/// </summary>
	private int goodBubbleProb = 20;
	private float height;
	private float width;
	/// <summary>
	/// Number of eligible createBubble calls to skip after a spawn; reset to 8 after each bubble,
	/// so at most one bubble per nine eligible frames.
	/// </summary>
	private int createBubbleinterval = 0;
	private ArrayList mBubbles;
	
	private CCGuideManager mGuide;
	private bool EnableGuide = false;
	/// <summary>
	/// True while a guide bubble is pending; together with EnableGuide it blocks further spawns
	/// until ResumeGuide clears it.
	/// </summary>
	private bool InGuide =false;
	
	protected override void Start ()
	{
		base.Start ();
		mBlowBubblesReadyAnim = new CCAnimationData("party_bubble_ready", string.Empty, WrapMode.Loop);
		mBlowBubblesPlayingAnim = new CCAnimationData("party_bubble_play", "2.42", WrapMode.Loop);
		bubbleParentPanel = GameMainController.UICamera.transform.FindChild("Canvas_item").gameObject;
		bubbleCanvas = bubbleParentPanel.GetComponent<Canvas>();
		mPanelDistance = Camera.main.WorldToScreenPoint(bubbleParentPanel.transform.position).z;
		mTipspanel = GameMainController.Canvas_UI.transform.FindChild("panel_GameItem").gameObject;
		mUICamera = GameMainController.UICamera;
		EnableGuide = GameMainController.Record.GetGuideEnale("Guide_Park_Bubble");
		mGuide = GameMainController.Guide;
		// Canvas pixel size is captured once here and bounds the random end positions of bubbles.
		height = bubbleCanvas.pixelRect.height;
		width = bubbleCanvas.pixelRect.width;
		mBubbles = new ArrayList();
	}
	
	protected override void setGameTime ()
	{
		base.setGameTime ();
		// mTotalTime stays fixed as the denominator of the progress bar, while mGameTime counts
		// down from the same value.
		mGameTime = 30.0f;
		mTotalTime = 30.0f;	
	}
	
	protected override void OnGameStart ()
	{
		base.OnGameStart ();
		mAnimCtrl.PlayAnimation(mBlowBubblesReadyAnim);
        // The prop must exist before GameUpdate runs, because createBubble reads its position for
        // every spawn.
        bubbleObject = CCTool.AddChild(GameMainController.Scene_3D, Resources.Load(prefabsName) as GameObject);
        bubbleObject.transform.position = mAnimCtrl.transform.position;
		bubbleObjectAnim = bubbleObject.GetComponent<Animation>();
		if(bubbleObjectAnim != null)
			PlayGameObjectAnim(bubbleObjectAnim , bubbleReadyAnimName , WrapMode.Once);
	}
	
	protected override IEnumerator GameUpdate ()
	{
		mAnimCtrl.PlayAnimation(mBlowBubblesPlayingAnim);
		if(bubbleObjectAnim != null)
			PlayGameObjectAnim(bubbleObjectAnim , bubblePlayAnimName , WrapMode.Loop);
		while(mGameTime > 0)
		{
			mGameTime -= Time.deltaTime;
			mGameUIControl.SetTimeProgress(mGameTime/mTotalTime);
			// The fractional part gives the position within the current loop: 2.4 becomes 0.4,
			// inside the window, so a spawn is tried; 2.7 becomes 0.7, so none.
			float animprogress = mAnimCtrl.mCurNormalizedTime%1;
			if(animprogress> 0.25 && animprogress < 0.6f)
			{
				createBubble();

			}
			
			// Yields once per frame, so createBubbleinterval effectively counts frames inside the
			// spawn window.
			yield return new WaitForEndOfFrame();
		}
	}
	
	private void createBubble()
	{
		// While the guide bubble is waiting for its touch, no further bubbles appear.
		if(EnableGuide&&InGuide)
		{
			return;
		}
		if(isPause)
			return;
		
		if(createBubbleinterval>0)
		{
			createBubbleinterval--;
			return;
		}
		bool isGoodBubble = Random.Range(0,100)<goodBubbleProb;
		GameObject bubble = null;
		if(isGoodBubble)
		{
			bubble = CCTool.AddChild(bubbleParentPanel,Resources.Load(goodBubblePrefabsName) as GameObject);
			CCSound.Play("8.11");
		}
		else
		{
			bubble = CCTool.AddChild(bubbleParentPanel,Resources.Load(bubbleprefabsname) as GameObject);
			CCSound.Play("8.11");
		}
		// The point 0.2 units above the prop goes to screen space and back into the world at the
		// canvas plane distance, so the bubble starts on the canvas directly over the prop.
		Vector3 temp = Camera.main.WorldToScreenPoint(bubbleObject.transform.position+Vector3.up*0.2f);
		Vector3 pos = Camera.main.ScreenToWorldPoint(new Vector3(temp.x,temp.y,bubbleCanvas.planeDistance));
		Bubble bubblecomp = bubble.GetComponent<Bubble>();
		
		if(EnableGuide)
		{
			InGuide = true;
			// The guide bubble drifts over a narrower horizontal range than normal ones: with
			// width 1000, x falls in ±200 here versus ±333 below, and y falls up to height/8 below
			// the start.
			Vector2 endPos = new Vector2(Random.Range(-width/5,width/5),Random.Range(pos.y-height/8,pos.y));
			bubblecomp.Init(pos,endPos,UpdateGuide);
			bubblecomp.OnGuideCallback = ResumeGuide;
		}
		else
		{
			Vector2 endPos = new Vector2(Random.Range(-width/3,width/3),Random.Range(pos.y-height/8,pos.y));
			bubblecomp.Init(pos,endPos,null);
		}
		
		bubblecomp.OnBubbleBreakCallback+=OnBreakCallback;
		createBubbleinterval = 8;
		mBubbles.Add(bubble);
	}
	
	protected void UpdateGuide(Vector3 pos)
	{
		Debug.LogWarning(pos);
		mGuide.ShowTouch(pos);
		// Setting timeScale to 0 makes Time.deltaTime 0, so the countdown in GameUpdate freezes
		// until ResumeGuide restores it.
		UnityEngine.Time.timeScale = 0f;
	}
	
	private void ResumeGuide()
	{
		UnityEngine.Time.timeScale = 1f;
		EnableGuide = false;
		if(mGuide!=null)
		{
			mGuide.HideTouch();
		}
		InGuide = false;
		// Stores the flag in the record, so Start reads it as disabled and the guide is skipped in
		// later sessions.
		GameMainController.Record.SetGuideEnable("Guide_Park_Bubble",false);
	}
	
	protected override IEnumerator GameFixUpdate ()
	{
		if(mNeedCameraAnim)
		{
			// Moves and rotates the main camera back to the recorded pose over one second and
			// waits for it before finishing.
			LeanTween.move(Camera.main.gameObject,RecordCameraPos,1);
			LeanTween.rotate(Camera.main.gameObject,RecordCameraRotate,1);
			yield return new WaitForSeconds(1);
		}
		yield return null;
	}
	
	private void OnBreakCallback(GameObject go,int score)
	{
		Vector3 pos = go.transform.position;
		// Converts the bubble's world position to the screen through the main camera, then into
		// the UI camera's world, so the tip appears over the bubble.
		pos = Camera.main.WorldToScreenPoint(pos);
		pos = mUICamera.ScreenToWorldPoint(pos);
		CreateTips(pos,mTipspanel , score);
		AddScore(score);
	}
	
	protected override void OnGameEnd()
	{
		base.OnGameEnd ();
		foreach(GameObject go in mBubbles)
		{
			// Bubbles that were already destroyed compare equal to null in Unity and are skipped.
			if(go!=null)
				Destroy(go);
		}
		mBubbles.Clear();
        bubbleObjectAnim = null;
        Destroy(bubbleObject);
        bubbleObject = null;

		// Clears InGuide if the game ends while the guide is still enabled, so it does not block
		// spawning in a later round.
		if(EnableGuide)
		{
			InGuide =false;
		}
	}
	
}
