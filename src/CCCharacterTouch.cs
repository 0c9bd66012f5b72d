/*
 * Finds the neck and spine bones by name, then maps a touch on the character to a part by
 * comparing the hit point with those bones.
 */
using UnityEngine;

public class CCCharacterTouch : MonoBehaviour
{
	Transform m_Neck;
	Transform m_LeftFoot;
	Transform m_RightFoot;
	Transform m_Body;
	void Awake()
	{
		Transform[] array = this.GetComponentsInChildren<Transform>();
		foreach(Transform t in array)
		{	if( t.name == "Bip001 Neck1")
			{	m_Neck = t;
			}else if( t.name == "Bip001 Spine")
			{	m_Body = t;
			}
			if( m_Neck != null && m_Body != null) break;
		}
	}
	public 	 CharacterPart GetTouchPart()
	{
		CharacterPart part = CharacterPart.Non;
		RaycastHit hit = CCCollider.GetTouchHit();
		if( hit.transform == null) return part;
		// Only hits on the parent transform count as touching this character.
		if( hit.transform != transform.parent) return part;
		// Hits at or above the neck count as the head, and hits between spine and neck count as
		// the body. Below the spine, x decides the foot, and an x equal to the spine's goes to the
		// right foot.
		if( hit.point.y >= m_Neck.position.y)
		{
			part = CharacterPart.Head;
		}else if(hit.point.y < m_Neck.position.y && hit.point.y >= m_Body.position.y)
		{	part = CharacterPart.Body;
		}else if( hit.point.y < m_Body.position.y)
		{
			if( hit.point.x >= m_Body.position.x)
			{	part = CharacterPart.Right_Foot;
			}else if( hit.point.x <= m_Body.position.x)
			{ 	part = CharacterPart.Left_Foot;
			}
		}
		return part;
	}
}
