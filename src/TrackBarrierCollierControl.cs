/*
 * Turns a barrier's visible meshes into trigger volumes at start. Every descendant with a
 * MeshRenderer gets a convex trigger MeshCollider, reusing one if it already exists; the root
 * object itself is not checked. GenerBarriers reads modeltype to choose a side offset.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrackBarrierCollierControl : MonoBehaviour {

	public ModelType modeltype;

	// Use this for initialization
	void Start () {
		AddColloderForAllChildren(transform);
	}


	/// <summary>
	/// Returns one material per renderer under this object, in GetComponentsInChildren order.
	/// </summary>
	public List<Material> ChildenMaterial(){
		List<Material> temp = new List<Material> ();
		Renderer[] childrenRenderer = transform.GetComponentsInChildren<Renderer>();
		for (int i = 0; i < childrenRenderer.Length; i++) {
			Renderer mRen = childrenRenderer [i];
			for(int j = 0; j < mRen.materials.Length;j++){
			}

			temp.Add (mRen.material);

		}
		return temp;
	}

	private void AddColloderForAllChildren(Transform parent) {

		if(parent.childCount > 0){
			for (int i = 0; i < parent.childCount; ++i) {
				Transform childTransform = parent.GetChild(i);
				MeshRenderer meshRenderer = childTransform.GetComponent<MeshRenderer>();
				if(meshRenderer != null)
				{
					MeshCollider c_collider = childTransform.GetComponent<MeshCollider>();
					if(c_collider == null)
					{
						c_collider = childTransform.gameObject.AddComponent<MeshCollider>();
					}

					// Unity accepts a MeshCollider as a trigger only when it is convex, so both
					// flags are set together.
					c_collider.convex = true;
					c_collider.isTrigger = true;
				}

				AddColloderForAllChildren(childTransform);
			}
		}
	}
}
