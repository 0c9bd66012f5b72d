// Stand-in for UnityEngine.UI (uGUI): Graphic, Image, RawImage, Text, Mask, GridLayoutGroup,
// ScrollRect, Scrollbar, CanvasScaler, BaseMeshEffect and VertexHelper as plain state holders.
// Nothing is laid out or drawn.
using System;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
        public bool raycastTarget { get; set; } = true;
        public RectTransform rectTransform { get { return GetComponent<RectTransform>(); } }
        /// <summary>
        /// A graphic with no texture of its own gives null in this stub, unlike Unity, whose
        /// Graphic returns a white texture; Image and RawImage below likewise give null when they
        /// have no sprite or texture.
        /// </summary>
        public virtual Texture mainTexture { get { return null; } }

        public virtual void SetNativeSize() { }

        // Sets the RectTransform's size (when there is one) to a texture region in pixels.
        internal void SizeTo(float w, float h)
        {
            RectTransform rt = rectTransform;
            if (rt != null) rt.sizeDelta = new Vector2(w, h);
        }
    }

    public class Image : Graphic
    {
        float m_FillAmount = 1f;

        public Sprite sprite { get; set; }
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
        public override Texture mainTexture { get { return sprite != null ? sprite.texture : null; } }
        /// <summary>
        /// Sets only sizeDelta to the sprite's rect in pixels; Unity's version also moves anchorMax
        /// onto anchorMin.
        /// </summary>
        public override void SetNativeSize() { if (sprite != null) SizeTo(sprite.rect.width, sprite.rect.height); }
    }

    public class RawImage : Graphic
    {
        public Texture texture { get; set; }
        public Rect uvRect { get; set; } = new Rect(0f, 0f, 1f, 1f);
        public override Texture mainTexture { get { return texture; } }
        public override void SetNativeSize()
        {
            if (texture != null) SizeTo(texture.width * uvRect.width, texture.height * uvRect.height);
        }
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
    }

    public class Mask : MonoBehaviour
    {
    }

    public class GridLayoutGroup : MonoBehaviour
    {
        public Vector2 cellSize { get; set; } = new Vector2(100f, 100f);
        public Vector2 spacing { get; set; }
    }

    public class ScrollRect : MonoBehaviour
    {
        public class ScrollRectEvent : UnityEngine.Events.UnityEvent<Vector2> { }

        public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();
    }

    public class Scrollbar : MonoBehaviour
    {
    }

    public class CanvasScaler : MonoBehaviour
    {
    }

    public class VertexHelper
    {
    }

    public abstract class BaseMeshEffect : MonoBehaviour
    {
        public virtual bool IsActive() { return isActiveAndEnabled; }
        public virtual void ModifyMesh(Mesh mesh) { }
        public abstract void ModifyMesh(VertexHelper vh);
    }
}
