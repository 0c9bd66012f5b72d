/*
 * Makes the object bob up and down forever. Each cycle moves local Y to a random height over a
 * random duration, returns it to 0, and then starts the next cycle.
 */
using UnityEngine;
using System.Collections;

public class balloonAnimation : MonoBehaviour {

    [SerializeField] private float m_MinMoveTime = 2.0f;
    [SerializeField] private float m_MaxMoveTime = 3.0f;
    [SerializeField] private float m_MinMoveDis = 0.03f;
    [SerializeField] private float m_MaxMoveDis = 0.07f;
    void Start()
    {
        StartCoroutine(Anim());
    }

    IEnumerator Anim() {
        float tTime = UnityEngine.Random.Range(m_MinMoveTime , m_MaxMoveTime);
        float tDis = UnityEngine.Random.Range(m_MinMoveDis , m_MaxMoveDis);
        CCAction.MoveLocalY(gameObject , tDis , tTime);
        yield return new WaitForSeconds(tTime);
        CCAction.MoveLocalY(gameObject , 0 , tTime);
        yield return new WaitForSeconds(tTime);
        // Each cycle starts as a fresh coroutine, so every cycle draws new random values.
        StartCoroutine(Anim());
    }

}
