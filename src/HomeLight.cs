/*
 * Each SwitchLight call toggles a light, starting from off. It shows or hides LightObj and swaps
 * the main texture on this renderer's shared materials.
 */
using UnityEngine;

public class HomeLight : MonoBehaviour
{
	public Texture TextLightOn;
	public Texture TextLightOff;
	public GameObject LightObj;
	
	private MeshRenderer mRender;
	private bool LightEnable;
	private void Awake()
	{
		mRender = GetComponent<MeshRenderer>();
	}
	
	public void SwitchLight()
	{
		LightEnable = !LightEnable;

		LightObj.SetActive(LightEnable);
		if(LightEnable)
		{
			// Shared materials are edited directly, so every renderer using them changes too.
			foreach(Material mat in mRender.sharedMaterials)
			{
				mat.mainTexture = TextLightOn;
			}
		}
		else
		{
			foreach(Material mat in mRender.sharedMaterials)
			{
				mat.mainTexture = TextLightOff;
			}
		}
	}
}
