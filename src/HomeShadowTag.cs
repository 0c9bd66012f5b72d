/*
 * At Start, records BodyBounds from a skinned mesh renderer, taken from the children if none is
 * assigned. If there is none, it falls back to MeshRender.
 */
using UnityEngine;

public class HomeShadowTag : MonoBehaviour {


    public GameObject ShadowBone;

    public SkinnedMeshRenderer m_SkinnedMeshRender;

    public MeshRenderer MeshRender;

    public Bounds BodyBounds;

	// Use this for initialization
	void Start () {

        if (m_SkinnedMeshRender == null)
        {
            m_SkinnedMeshRender = GetComponentInChildren<SkinnedMeshRenderer>();
        }

        if (m_SkinnedMeshRender != null)
        {
            // Renderer.bounds are in world space and are read only once, so later movement does
            // not update BodyBounds.
            BodyBounds = m_SkinnedMeshRender.bounds;
        } else
        {
            BodyBounds =  MeshRender.bounds;
        }
	}

}
