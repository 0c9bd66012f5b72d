/*
 * Exposes the character's serialized main bone and neck objects. BodyMiddlePos converts the
 * body-centre world position to a UI world position through CCTool each time it is read.
 */
using UnityEngine;

public class CCCharacterBoneControl : MonoBehaviour {
    [SerializeField]
    private GameObject m_MainBone;

    [SerializeField]
    private GameObject m_Neck;

    [SerializeField]
    private GameObject m_Body_Center;
    public GameObject MainBone
    {
        get { return m_MainBone; }
    }

    public GameObject Neck
    {
        get { return m_Neck; }
    }

    public Vector3 BodyMiddlePos
    {
        get
        {
            // This is recomputed on every read, so it follows the body's current position.
            return CCTool.GetSceneToUIWorldPos(m_Body_Center.transform.position);
        }
    }
}
