/*
 * Every m_Time seconds, tints the child mesh materials with random colors from m_Colors, keeping
 * each material's own alpha. One pick is shared by all renderers unless m_RandomSameColor is off,
 * in which case each renderer gets its own pick. Renderers are gathered once in Start, so children
 * added later are never tinted.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class RandomChangeMashColor : MonoBehaviour
{
    [SerializeField]
    Color[] m_Colors;
    [SerializeField]
    bool m_RandomSameColor = true;
    [SerializeField]
    float m_Time = 1.5f;

    List<MeshRenderer> m_RenderList;
    void Start()
    {
        m_RenderList = new List<MeshRenderer>(transform.GetComponentsInChildren<MeshRenderer>());
        StartCoroutine(SetMeshColor());
    }
    IEnumerator SetMeshColor()
    {
        Color tColor = GetColor();
        foreach (MeshRenderer mesh in m_RenderList)
        {
            if (!m_RandomSameColor) tColor = GetColor();
            // Reading .material gives this renderer its own material instance, so the tint does
            // not change shared assets.
            Material tMat = mesh.material;
            MatProperty tMatInfo = GetCurClor(tMat);
            // Materials with neither tint property are left untouched.
            if (tMatInfo == null) continue;
            tColor.a = tMatInfo.color.a;
            tMat.SetColor(tMatInfo.propertyName, tColor);
        }

        yield return new WaitForSeconds(m_Time);
		// Each pass starts a fresh coroutine after the wait, so the loop continues until the
		// object stops running coroutines.
		StartCoroutine(SetMeshColor());
    }

    Color GetColor()
    {
        // With no colors, Color.clear (0,0,0,0) gets the material's alpha, so the tint becomes
        // black at that alpha.
        if (m_Colors.Length == 0) return Color.clear;
        return m_Colors[Random.Range(0, m_Colors.Length)];
    }

    MatProperty GetCurClor(Material pMat)
    {
        // _TintColor wins when a material has both properties.
        if (pMat.HasProperty("_TintColor"))
        {
            return new MatProperty("_TintColor", pMat.GetColor("_TintColor"));
        }
        else if (pMat.HasProperty("_ConeColor"))
        {
            return new MatProperty("_ConeColor", pMat.GetColor("_ConeColor"));
        }
        return null;
    }
}
