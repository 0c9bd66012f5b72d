/*
 * Makes its object pulse in scale. Once a second it starts a half-second linear tween, alternating
 * between 0.8 and full size.
 */
using UnityEngine;

public class RandomScal : MonoBehaviour
{
    private float JTime;
    private float freshTime = 1f;
    private bool small = true;

    void Start()
    {
    }

    void Update()
    {
        JTime += Time.deltaTime;
        // With freshTime at 1 and each tween lasting 0.5 seconds, the object rests at each size
        // for about half a second before the next tween.
        if (JTime >= freshTime)
        {
            JTime = 0f;
            if (small)
            {
                CCAction.ScaleTo(transform.gameObject, new Vector3(0.8f, 0.8f, 0.8f), .5f, LeanTweenType.linear);
                small = false;
            }
            else
            {
                CCAction.ScaleTo(transform.gameObject, new Vector3(1f, 1f, 1f), .5f, LeanTweenType.linear);
                small = true;
            }
        }
    }
}
