/*
 * Drives the main camera from an animated rig. Playing this object's Animation moves m_MoveTrans.
 * Until the clip length has passed, each frame turns m_MoveTrans toward m_LookTrans and copies its
 * local position and rotation to the camera. PlayAnimation stops any running coroutine before
 * starting a new one, so only one runs at a time. Stop ends it and leaves the camera where it is.
 */
using UnityEngine;

/// <summary>
/// 相机跟随控制器写法2 使用在需要相机跟随的摄像机上
/// </summary>
public class CameraFollowControl : MonoBehaviour {

    /// <summary>
    /// 位置物体
    /// </summary>
    [SerializeField]
    private Transform m_MoveTrans;

    /// <summary>
    /// 朝着的物体
    /// </summary>
    [SerializeField]
    private Transform m_LookTrans;

    private float m_length;
    public float Length
    {
        get { return m_length; }
    }

    private Coroutine m_PlayCoroutine = null;
    void Start()
    {
        // Needs an Animation with a default clip at Start; Length reports that clip's duration.
        m_length = GetComponent<Animation>().clip.length;
    }

    public void PlayAnimation()
    {
        if (m_PlayCoroutine != null)
            StopCoroutine(m_PlayCoroutine);

        m_PlayCoroutine = StartCoroutine(Play());
    }

    public System.Collections.IEnumerator Play(string aniName = "")
    {
        Animation ani = GetComponent<Animation>();
        if (aniName == string.Empty)
        {
            ani.Play();
        }
        else
        {
            ani.Play(aniName);
        }

        // The duration always comes from the default clip's name, even when aniName plays a
        // different animation.
        float length = CCTool.GetAnimLength(gameObject, ani.clip.name);
        float startTime = Time.time;
        while (true)
        {
            if (Time.time - startTime > length)
            {
                break;
            }
            m_MoveTrans.LookAt(m_LookTrans.position);
            // The local position is copied, so the camera only matches m_MoveTrans in world space
            // when both have the same parent space.
            Camera.main.transform.localPosition = m_MoveTrans.localPosition;
            Camera.main.transform.eulerAngles = m_MoveTrans.eulerAngles;
            yield return new WaitForEndOfFrame();
        }
    }

    public void Stop()
    {
        if (m_PlayCoroutine != null)
            StopCoroutine(m_PlayCoroutine);
    }
}
