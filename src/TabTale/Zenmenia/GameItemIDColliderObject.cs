/*
 * Tags a scene collider with the item and child IDs that drag tools match against when they gather
 * their targets.
 */
using UnityEngine;

namespace TabTale.Zenmenia
{
	public class GameItemIDColliderObject : MonoBehaviour 
	{
		public GameItemID m_GameItemID;
		public GameItemChildID m_ChildID;
		// Use this for initialization
		void Start () 
		{
		}
	}
}
