/*
 * A falling, spinning collectible. Init picks its fall and spin speeds and derives a score from
 * the fall speed. Update moves it down until it passes the given bottom line. A trigger with the
 * Head_Bone object reports the score through OnTriggerCallBack, then destroys the cookie.
 */
using HutongGames.PlayMaker;
using TabTale;
using UnityEngine;

public class Cookies : MonoBehaviour
{
    public float mDownSpeed;
    public float mDeadLineY;
    public bool InGuide;
    public float mRotateSpeed;
    private bool mIsInit = false;
    public int score;
    public System.Action<GameObject, int> OnTriggerCallBack;
    
    bool needRoattionSpecial = false;
    
    public void Init(float deadliney)
    {
        mDeadLineY = deadliney;
        // Score by speed: 0.9 gives 3, 0.6 gives 2 and 0.3 gives 1. The integer overload of
        // Random.Range yields a spin of 90 to 179 degrees per second.
        mDownSpeed = Random.Range(0.2f, 1f);
        mRotateSpeed = Random.Range(90, 180);
        mIsInit = true;
        if (mDownSpeed > 0.8f)
        {
            score = 3;
        }
        else if(mDownSpeed <0.5f)
        {
            score = 1;
        }
        else
        {
            score = 2;
        }

        // This one model spins about x instead of y.
        if (name.Contains("park_prop_dog_cookies_001"))
        {
            needRoattionSpecial = true;
        }

    }


    void Update()
    {
        if (!mIsInit)
        {
            return;
        }

        if (needRoattionSpecial)
        {
            transform.Rotate(new Vector3(mRotateSpeed*Time.deltaTime, 0, 0));
        }
        else
        {
            transform.Rotate(new Vector3(0, mRotateSpeed*Time.deltaTime,0 ));   
        }

        Vector3 downPos = transform.position;
        // This is checked before the step, so a cookie is removed on the first frame it is found
        // below the line.
        if (downPos.y < mDeadLineY)
        {
            Destroy(gameObject);
            return;
        }

        downPos += Vector3.down * Time.deltaTime*mDownSpeed;
        transform.position = downPos;
    }

    private void OnTriggerEnter(Collider other)
    {
        

        if (other.gameObject.tag.Equals("Head_Bone"))
        {
            if (OnTriggerCallBack != null)
            {
                OnTriggerCallBack(gameObject, score);
            }

            Destroy(gameObject);
            
        }
    }
}
