/*
 * MatProperty and CCAnimationData hold a material colour property and an animation entry.
 * CCCharacterBody rebuilds the body renderer's material array: SetTattoo puts a tattoo texture in
 * a second slot, and RemoveTatton keeps only the first material.
 */
using UnityEngine;

public class MatProperty
{
    public string propertyName;
    public Color color;

    public MatProperty(string pName, Color pColor)
    {
        this.propertyName = pName;
        this.color = pColor;
    }
}

public class CCAnimationData
{
	#region field
	public string AnimName;
	public string Audio;
	public WrapMode mWrapMode;
	#endregion field

	public CCAnimationData (string _AnimName, string _audio = "", WrapMode pWrapMode = WrapMode.Once)
	{
		this.AnimName = _AnimName;
		this.Audio = _audio;
		mWrapMode = pWrapMode;
	}
}

//身体
public class CCCharacterBody : MonoBehaviour {

    [SerializeField]
    private GameObject Body;

    //头
    [SerializeField]
    private GameObject Head;
    [SerializeField]
    private GameObject Eyelash;

    //耳朵
    [SerializeField]
    private GameObject Ear;

    //尾巴
    [SerializeField]
    private GameObject Tail;

    [SerializeField]
    private SkinnedMeshRenderer m_bodyMeshRenderer;

    private Material[] oldM;

    public void SetTattoo(int index)
    {
        // The index is zero-padded to three digits. Example: 7 loads "tattoo/tattoo_007" from
        // Resources.
        string path = string.Format("tattoo/tattoo_{0:D3}", index);
        Texture tattoo = Resources.Load<Texture>(path);

        Material m1, m2;
        // Unity's renderer.materials returns instanced copies, so changes here affect only this
        // renderer.
        Material[] Materials = m_bodyMeshRenderer.materials;
        // RemoveTatton keeps the first material of this array (before any SetTattoo, the
        // renderer's own).
        oldM = m_bodyMeshRenderer.materials;

        // An existing second material is reused. Otherwise a new one is created with the custom
        // toon shader.
        if (Materials.Length > 1)
        {
            m1 = Materials[1];
        }
        else
        {
            Shader shader = Shader.Find("CUSTOM/Toon/Transparent_Cutout/HSVDiscolor");
            m1 = new Material(shader);
            m2 = new Material(shader);
        } 

        m1.mainTexture = tattoo;
        m1.color = Color.white;

        m2 = Resources.Load<Material>("body1");

        // The result always has exactly two slots: the original first material and the tattoo
        // material. Any later slots are dropped.
        Material[] chs = {
            Materials[0],
            m1
        };

        m_bodyMeshRenderer.materials = chs;
    }

    public void RemoveTatton() 
    {
        Material[] Materials = oldM ?? m_bodyMeshRenderer.materials;
        Material[] chs = {
            Materials[0],
        };


        // Only the first material saved by the last SetTattoo (else the renderer's first) remains.
        m_bodyMeshRenderer.materials = chs;
    }
}
