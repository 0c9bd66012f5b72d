/*
 * Flashes materials 1 to 3 of the MeshRenderer through their "_Discolor" colour. It shows
 * m_LempColor entries 0–2, then entries 3–5, then clear, holding each step m_Speed seconds, and
 * repeats forever. It needs at least four materials and six colours.
 */
using UnityEngine;
using System.Collections;

public class Lamp3Ctrl : MonoBehaviour
{
	Material[] mMaterials;
	[SerializeField]
	private Color[] m_LempColor;
	private
	void Start()
	{
		mMaterials = transform.GetComponent<MeshRenderer>().materials;
		StartCoroutine(Play());

	}

	[SerializeField]
	private float m_Speed = 0.25f;

	IEnumerator Play()
	{
		mMaterials[1].SetColor("_Discolor",m_LempColor[0]);
		mMaterials[2].SetColor("_Discolor",m_LempColor[1]);
		mMaterials[3].SetColor("_Discolor",m_LempColor[2]);
		yield return new WaitForSeconds(m_Speed);
		mMaterials[1].SetColor("_Discolor",m_LempColor[3]);
		mMaterials[2].SetColor("_Discolor",m_LempColor[4]);
		mMaterials[3].SetColor("_Discolor",m_LempColor[5]);
		yield return new WaitForSeconds(m_Speed);
		mMaterials[1].SetColor("_Discolor",Color.clear);
		mMaterials[2].SetColor("_Discolor",Color.clear);
		mMaterials[3].SetColor("_Discolor",Color.clear);
		yield return new WaitForSeconds(m_Speed);
		// The loop restarts as a new coroutine, and this one then ends, so only one runs at a
		// time.
		StartCoroutine(Play());

	}


}
