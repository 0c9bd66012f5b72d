/*
 * A bubble that pops in with a short tween, grows and rises until the player taps it or it leaves
 * the top. Init picks a random size and speed, derives a score from them and starts the entry
 * tween. Update handles growth and rising. A tap runs showBreakAnim, which plays the sprite
 * animation once, reports the score through OnBubbleBreakCallback and destroys the object.
 * mIsBreak is shared so that a popping bubble stops moving and ignores further taps.
 */
using System.Collections;
using System.Timers;
using HutongGames.PlayMaker;
using TabTale;
using UnityEngine;
using UnityEngine.EventSystems;
using TabTale.Zenmenia;

public class Bubble : TabTale.GameView, IPointerDownHandler
{
    private SpriteAnimationControl mBubbleImage;
    public System.Action<GameObject, int> OnBubbleBreakCallback;
    public System.Action OnGuideCallback;
    public int mBubbleScore;
    private int BubbleScoreMax;
    private int BubbleScoreMin;
    public int WR = 1;
    private float mFinalScale = 1;
    [SerializeField] private bool isGood = false;
    private float flySpeed = 0;
    private bool isinit;
    private float height = 0;
    private bool mIsBreak = false;
    private bool mIsGuide = false;

    protected override void Start()
    {
        base.Start();
    }

    public void Init(Vector3 pStartPos, Vector2 pEndPos, System.Action<Vector3> needGUide = null)
    {
        mFinalScale = Random.Range(0.5f, 1f);
        transform.localScale = Vector3.one * mFinalScale*0.3f;
        transform.position = pStartPos;
        if (isGood)
        {
            flySpeed = Random.Range(3f, 8f);
        }
        else
        {
            flySpeed = Random.Range(1, 7f);
        }
      
        // Score comes from speed: a good bubble always scores 3. Otherwise a speed of 6.5 gives 3,
        // 4 gives 2 and 2.5 gives 1.
        if (isGood || flySpeed > 6)
        {
            mBubbleScore = 3;
        }
        else if(flySpeed<3)
        {
            mBubbleScore = 1;
        }
        else
        {
            mBubbleScore = 2;
        }
        

        mBubbleImage = GetComponent<SpriteAnimationControl>();
        mBubbleImage.mIsCanPlay = false;
        mBubbleImage.mCurAnimWrap = SpriteAnimationControl.AnimWrapModel.Once;

        height = Screen.height + 20;
        mIsBreak = false;

        // Rising and tapping stay off until this 0.2 s tween ends. A guide callback then gets the
        // bubble's position converted from the main camera into UI camera space.
        LeanTween.moveLocal(gameObject, pEndPos, 0.2f).onComplete = () =>
        {
            isinit = true;
            if (needGUide != null)
            {
                mIsGuide = true;
                Vector3 v3 = Camera.main.WorldToScreenPoint(transform.position);
                v3 = GameMainController.UICamera.ScreenToWorldPoint(v3);
                needGUide(v3);
            }
        };
    }


    void Update()
    {
        if (mIsBreak)
            return;

        // Growth starts at 0.3 of mFinalScale and adds 0.02 per frame, even during the entry
        // tween; e.g. 0.8 goes from 0.24 to full size in about 28 frames.
        if (transform.localScale.y < mFinalScale)
        {
            transform.localScale += Vector3.one * 0.02f;
        }
        
        if(!isinit)
            return;

        transform.localPosition += Vector3.up * flySpeed * Time.deltaTime*30;

        if (transform.localPosition.y > height)
        {
            Destroy(gameObject);
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        
        if (!isinit)
            return;
        
        if(mIsBreak)
            return;
        
        // The guide callback is cleared after its first call, so it fires once.
        if (mIsGuide && OnGuideCallback != null)
        {
            OnGuideCallback();
            OnGuideCallback = null;
        }

        StartCoroutine(showBreakAnim());
    }

    private IEnumerator showBreakAnim()
    {
        // This is set before the animation wait, so Update freezes the bubble and later taps
        // return early.
        mIsBreak = true;
        mBubbleImage.mIsCanPlay = true;
        while (mBubbleImage.IsPlaying)
        {
            yield return new WaitForEndOfFrame();
        }
        if (OnBubbleBreakCallback != null)
        {
            OnBubbleBreakCallback(gameObject, mBubbleScore);
        }

        if (WR == 1)
        {
            CCSound.Play("8.09");
        }

        if (WR == 2)
        {
            CCSound.Play("8.10");
        }
            
        Destroy(gameObject);
    }
}
