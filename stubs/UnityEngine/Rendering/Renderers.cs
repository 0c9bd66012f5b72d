// Stand-in for UnityEngine's Renderer family, Mesh, Material, Shader and ProceduralMaterial: plain
// holders. Materials keep named properties; renderers hand out per-renderer material copies the
// way Unity's .material/.materials do. Nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Find never gives null in this stub, unlike Unity, whose Shader.Find returns null for a name
    /// it cannot find.
    /// </summary>
    public class Shader : Object
    {
        // Any name gives a shader with that name.
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        internal Dictionary<string, Color> m_Colors = new Dictionary<string, Color> { { "_Color", Color.white } };
        internal Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        internal Dictionary<string, Vector4> m_Vectors = new Dictionary<string, Vector4>();
        internal Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture> { { "_MainTex", null } };

        internal Renderer m_Owner;      // the renderer this is a per-renderer instance of

        Material() : this(Shader.Find("Standard")) { }
        public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
        public Material(Material source) { shader = source.shader; name = source.name; CopyPropertiesFromMaterial(source); }

        public Shader shader { get; set; }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return m_Textures["_MainTex"]; } set { m_Textures["_MainTex"] = value; } }
        public Vector2 mainTextureOffset { get; set; }

        /// <summary>
        /// This stub only knows properties that have been set or copied, plus _Color and _MainTex
        /// from construction. Unity answers from the shader's declared properties, so a property
        /// the shader declares but nobody has set gives false here.
        /// </summary>
        public bool HasProperty(string propertyName)
        {
            return m_Colors.ContainsKey(propertyName) || m_Floats.ContainsKey(propertyName)
                || m_Vectors.ContainsKey(propertyName) || m_Textures.ContainsKey(propertyName);
        }

        public void SetColor(string propertyName, Color value) { m_Colors[propertyName] = value; }
        public Color GetColor(string propertyName) { Color c; return m_Colors.TryGetValue(propertyName, out c) ? c : new Color(0f, 0f, 0f, 0f); }
        public void SetFloat(string propertyName, float value) { m_Floats[propertyName] = value; }
        public float GetFloat(string propertyName) { float f; return m_Floats.TryGetValue(propertyName, out f) ? f : 0f; }
        public void SetVector(string propertyName, Vector4 value) { m_Vectors[propertyName] = value; }
        public Vector4 GetVector(string propertyName) { Vector4 v; return m_Vectors.TryGetValue(propertyName, out v) ? v : Vector4.zero; }

        public void CopyPropertiesFromMaterial(Material mat)
        {
            m_Colors = new Dictionary<string, Color>(mat.m_Colors);
            m_Floats = new Dictionary<string, float>(mat.m_Floats);
            m_Vectors = new Dictionary<string, Vector4>(mat.m_Vectors);
            m_Textures = new Dictionary<string, Texture>(mat.m_Textures);
            mainTextureOffset = mat.mainTextureOffset;
        }
    }

    public class ProceduralPropertyDescription
    {
        public string name;
    }

    public class ProceduralMaterial : Material
    {
        readonly List<string> m_Names = new List<string>();

        // The host names the procedural inputs the substance exposes.
        public ProceduralMaterial(params string[] propertyNames) : base((Shader)null) { m_Names.AddRange(propertyNames); }

        public ProceduralPropertyDescription[] GetProceduralPropertyDescriptions()
        {
            var result = new List<ProceduralPropertyDescription>();
            foreach (string n in m_Names) result.Add(new ProceduralPropertyDescription { name = n });
            return result.ToArray();
        }

        // Procedural floats are kept with the material's floats (GetFloat reads them).
        public void SetProceduralFloat(string inputName, float value)
        {
            if (!m_Names.Contains(inputName)) m_Names.Add(inputName);
            SetFloat(inputName, value);
        }

        /// <summary>
        /// The rebuild calls are empty here: no textures are generated from the procedural inputs.
        /// Unity regenerates the substance's textures.
        /// </summary>
        public void RebuildTextures() { }
        public void RebuildTexturesImmediately() { }
    }

    public class Renderer : Component
    {
        Material[] m_Shared = new Material[0];

        public bool enabled { get; set; } = true;

        // Bounds in the object's local space (host-settable; a unit cube by default); bounds is
        // their world-space box.
        public Bounds localBounds { get; set; } = new Bounds(Vector3.zero, Vector3.one);

        public Bounds bounds
        {
            get
            {
                Bounds lb = localBounds;
                Vector3 c = lb.center, e = lb.extents;
                Bounds b = new Bounds(transform.TransformPoint(c - e), Vector3.zero);
                for (int i = 1; i < 8; i++)
                    b.Encapsulate(transform.TransformPoint(c + new Vector3((i & 1) != 0 ? e.x : -e.x, (i & 2) != 0 ? e.y : -e.y, (i & 4) != 0 ? e.z : -e.z)));
                return b;
            }
        }

        public Material sharedMaterial
        {
            get { return m_Shared.Length > 0 ? m_Shared[0] : null; }
            set { if (m_Shared.Length == 0) m_Shared = new Material[1]; m_Shared[0] = value; }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])m_Shared.Clone(); }
            set { m_Shared = value != null ? (Material[])value.Clone() : new Material[0]; }
        }

        // Reading gives this renderer its own copy (a blank material if it has none).
        public Material material
        {
            get
            {
                if (m_Shared.Length == 0) m_Shared = new Material[1];
                m_Shared[0] = Own(m_Shared[0]);
                return m_Shared[0];
            }
            set { sharedMaterial = value; }
        }

        public Material[] materials
        {
            get
            {
                for (int i = 0; i < m_Shared.Length; i++) m_Shared[i] = Own(m_Shared[i]);
                return (Material[])m_Shared.Clone();
            }
            set { sharedMaterials = value; }
        }

        Material Own(Material m)
        {
            if (m != null && ReferenceEquals(m.m_Owner, this)) return m;
            Material copy = m != null ? Instantiate(m) : new Material(Shader.Find("Standard"));
            if (m != null) copy.name = m.name + " (Instance)";
            copy.m_Owner = this;
            return copy;
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Transform[] bones { get; set; } = new Transform[0];
    }

    public class Mesh : Object
    {
        Color32[] m_Colors = new Color32[0];

        public Vector3[] vertices { get; set; } = new Vector3[0];
        public int vertexCount { get { return vertices.Length; } }

        public void SetColors(List<Color32> inColors) { m_Colors = inColors.ToArray(); }
        /// <summary>
        /// This hands back the mesh's own array, so edits to it change the mesh. Unity's colors32
        /// returns a copy.
        /// </summary>
        public Color32[] colors32 { get { return m_Colors; } }
    }
}
