/*
 * Picks one of mMaterials at random on Start and copies it onto the renderer, into slot
 * mMainMaterIndex when there are several.
 */
using UnityEngine;

public class GameRaceCreateObstacleTexture : MonoBehaviour {
	public Material[] mMaterials;
	public int mMainMaterIndex;

	void Start()
	{
		int matsIndex = Random.Range (0, mMaterials.Length);
		Renderer renderer = GetComponent<Renderer>();
		if(renderer.materials.Length > 1)
		{
			renderer.materials[mMainMaterIndex].CopyPropertiesFromMaterial(mMaterials[matsIndex]);
		}
		else
		{
			renderer.material.CopyPropertiesFromMaterial(mMaterials[matsIndex]);
		}
	}
}
