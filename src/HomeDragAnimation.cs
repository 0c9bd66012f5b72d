/*
 * Moves one borrowed scene object along with this object's Animation clip. Play records the
 * target's start position and starts the clip, Update copies this object's animated offset and
 * scale onto the target each frame, and Stop puts the target back. Instance is set in Awake, so
 * callers need Awake to have run first.
 */
using UnityEngine;

public class HomeDragAnimation : MonoBehaviour {

    private static HomeDragAnimation _this;
    public static HomeDragAnimation Instance
    {
        get { return HomeDragAnimation._this; }
    }


    private GameObject TargetObj;
    private Animation mAnimation;
    private Vector3 startPos;
    private bool EnablePlay;

    public void Play(GameObject obj)
    {
        if (obj == null)
        {
            return;
        }
        // A target that is still playing is restored first, so it does not stay at a mid-clip
        // position.
        if (TargetObj != null)
        {
            Stop();
        }

        TargetObj = obj;
        startPos = obj.transform.position;
        mAnimation.Play();
        EnablePlay = true;

    }

    public void Stop()
    {
        if (TargetObj == null) { return; }
        mAnimation.Stop();
        TargetObj.transform.position = startPos;
        TargetObj.transform.localScale = Vector3.one;
        TargetObj = null;
        EnablePlay = false;
    }

    void Awake()
    {
        mAnimation = GetComponent<Animation>();
        _this = this;
    }

    void Update()
    {
        if (EnablePlay)
        {
            if (TargetObj != null)
            {
                // Target position is its start point plus this object's animated position, so the
                // clip works as an offset.
                TargetObj.transform.position = startPos + this.transform.position;
                TargetObj.transform.Add_Y(0.01f);
                TargetObj.transform.localScale = transform.localScale;

            }

            // When the clip ends on its own, the target keeps its last animated pose, because only
            // Stop resets it.
            if (!mAnimation.isPlaying && TargetObj != null)
            {
                TargetObj = null;
                EnablePlay = false;
            }
        }   
    }

}
