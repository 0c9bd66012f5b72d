/*
 * Scrolls the texture of the first skinned mesh in its children vertically every frame and keeps
 * the horizontal offset at zero.
 */
using UnityEngine;

public class NoddleUVAnim : MonoBehaviour 
{

	public float m_offset = 0.05f;

	SkinnedMeshRenderer tSkinnedMeshRenderer;

	Vector2 tV2;
	// Use this for initialization
	void Start () 
	{
		tSkinnedMeshRenderer = transform.GetComponentInChildren<SkinnedMeshRenderer>();
	}
	
	// Update is called once per frame
	void Update () 
	{
		// The offset grows by m_offset on each frame rather than each second, so the scroll speed
		// depends on the frame rate.
		tSkinnedMeshRenderer.material.mainTextureOffset=new Vector2(0,tSkinnedMeshRenderer.material.mainTextureOffset.y+m_offset);
	}
}
