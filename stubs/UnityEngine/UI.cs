// Stand-in for Unity's UI (the UnityEngine.UI package, and UnityEngine's CanvasGroup and RectTransform
// members): components that hold their values, and Button's click. Written for this project.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public partial class RectTransform
    {
        public Vector2 sizeDelta = new Vector2(100f, 100f);
        /// <summary>The rectangle in local space, centred on the pivot (anchors together, pivot in the middle).</summary>
        public Rect rect { get { return new Rect(-sizeDelta.x / 2f, -sizeDelta.y / 2f, sizeDelta.x, sizeDelta.y); } }
    }

    public sealed class CanvasGroup : Behaviour
    {
        float groupAlpha = 1f;
        public float alpha { get { return groupAlpha; } set { groupAlpha = Mathf.Clamp01(value); } }
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        internal Material material;
        public Material materialForRendering { get { return material ?? (material = Material.CreateBlank("Default UI Material")); } }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        float fill = 1f;
        public float fillAmount { get { return fill; } set { fill = Mathf.Clamp01(value); } }
    }

    public class RawImage : Graphic
    {
        public Texture texture;
    }

    public class Text : Graphic
    {
        public string text = "";
        internal int fontSize = 14;
        /// <summary>Height the text needs: its lines (explicit and wrapped at the rect's width) at one font size each.</summary>
        public float preferredHeight
        {
            get
            {
                float width = ((RectTransform)transform).sizeDelta.x;
                int perLine = Math.Max(1, (int)(width / (fontSize * 0.5f)));
                int lines = 0;
                foreach (var line in (text ?? "").Split('\n')) lines += Math.Max(1, (line.Length + perLine - 1) / perLine);
                return lines * fontSize;
            }
        }
    }

    public class Button : MonoBehaviour
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }

        ButtonClickedEvent clickEvent = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get { return clickEvent; } set { clickEvent = value; } }
        public bool interactable = true;

        public virtual void OnPointerDown(PointerEventData eventData) { }
        public virtual void OnPointerUp(PointerEventData eventData) { }
        /// <summary>A click: calls onClick when the button is active and interactable.</summary>
        public virtual void OnPointerClick(PointerEventData eventData) { if (isActiveAndEnabled && interactable) onClick.Invoke(); }
    }

    public class InputField : MonoBehaviour
    {
        public Text textComponent;
        string value = "";
        /// <summary>The typed text; shown in textComponent.</summary>
        public string text { get { return value; } set { this.value = value ?? ""; if (textComponent != null) textComponent.text = this.value; } }
    }

    public class ScrollRect : MonoBehaviour
    {
        public Vector2 velocity;
    }

    public class GridLayoutGroup : MonoBehaviour { }
}
