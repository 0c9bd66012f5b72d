/*
 * A character's house on the map: where the gift car stops in front of it (m_StopPos) and the
 * point above it the car rises to (m_TopPos).
 */
using UnityEngine;

public class MapCharacterView : MonoBehaviour
{
	public Transform m_StopPos;
	public Transform m_TopPos;
}
