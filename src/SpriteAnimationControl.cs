/*
 * A frame-by-frame animation on a UI Image. It requires an Image on the same object, otherwise it
 * logs and removes itself. A float play index advances by mAnimSpeed frames per second while
 * mIsCanPlay is set. Past the last frame it either restarts at 0 (Loop) or stops on the last frame
 * (Once).
 */
using UnityEngine;
using UnityEngine.UI;

public class SpriteAnimationControl : MonoBehaviour
{
    public enum AnimWrapModel
    {
        Once = 0,
        Loop
    }

    [SerializeField] private Sprite[] mSprites;
    [SerializeField] private float mAnimSpeed = 30;
    public AnimWrapModel mCurAnimWrap = AnimWrapModel.Once;

    private Image mImage;
    /// <summary>
    /// This is kept as a float so fractional frame progress accumulates between Updates; the shown
    /// frame is the truncated value.
    /// </summary>
    private float mPlayIndex;
    private bool mIsPlaying = false;
    public bool mSetNativeSize = false;
    //是否允许播放序列
    public bool mIsCanPlay = false;

    public int mCurFramIndex
    {
        get { return (int)mPlayIndex; }
    }

    public bool IsPlaying
    {
        get {return mIsPlaying;}
    }

    void Start()
    {
        mImage = GetComponent<Image>();
        if (mImage == null)
        {
            Debug.LogError("this control need image component");
            Destroy(this);
            return;
        }

        mPlayIndex = 0f;
        // At least one sprite is required here.
        mImage.sprite = mSprites[0];
        mIsPlaying = true;
    }

    void Update()
    {
        if (mIsCanPlay)
        {
            mIsPlaying = true;
            //update image
            mPlayIndex += Time.deltaTime * mAnimSpeed;
            if ((int)mPlayIndex > mSprites.Length - 1)
            {
                //可循环
                if (mCurAnimWrap == AnimWrapModel.Loop)
                {
                    // Loop restarts at exactly frame 0; any overshoot past the end is discarded.
                    mPlayIndex = 0f;
                }
                else if (mCurAnimWrap == AnimWrapModel.Once)
                {
                    mIsCanPlay = false;
                    mIsPlaying = false;
                    // Once clamps to the last frame and clears mIsCanPlay. A replay needs Reset
                    // plus setting mIsCanPlay again.
                    mPlayIndex = mSprites.Length - 1;
                }
            }
            mImage.sprite = mSprites[(int)mPlayIndex];

            if (mSetNativeSize)
            {
                mImage.SetNativeSize();
            }
        }
    }

    public void Reset()
    {
        // This only rewinds the index; the sprite changes on the next Update that plays.
        mPlayIndex = 0f;
    }
}
