// Stand-in for Unity's UI (UnityEngine.UI, Canvas) (no Unity engine here, nothing is drawn): plain data components; Button.Click and ScrollRect dragging for the host.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        [SerializeField] string m_SortingLayerName = "Default";

        public string sortingLayerName
        {
            get { return m_SortingLayerName; }
            set { m_SortingLayerName = value; }
        }
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] Material m_Material;
        [SerializeField] bool m_RaycastTarget = true;

        public virtual Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        public virtual Material material
        {
            get { return m_Material; }
            set { m_Material = value; }
        }

        public virtual bool raycastTarget
        {
            get { return m_RaycastTarget; }
            set { m_RaycastTarget = value; }
        }

        public RectTransform rectTransform => transform as RectTransform;
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        [SerializeField] Sprite m_Sprite;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        /// <summary>No art sizes here: the rect keeps its size.</summary>
        public void SetNativeSize() { }
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] string m_Text = "";
        [SerializeField] Font m_Font;

        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }

        public Font font
        {
            get { return m_Font; }
            set { m_Font = value; }
        }
    }

    public class Selectable : UIBehaviour
    {
        [SerializeField] bool m_Interactable = true;

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        /// <summary>
        /// Unity's IsInteractable also returns false when a parent CanvasGroup blocks interaction.
        /// This stub checks only the interactable flag.
        /// </summary>
        public virtual bool IsInteractable() => m_Interactable;
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
            set { m_OnClick = value; }
        }

        /// <summary>The host's tap: invokes onClick only when interactable and active.</summary>
        public void Click()
        {
            if (IsActive() && IsInteractable()) m_OnClick.Invoke();
        }
    }

    public class Slider : Selectable
    {
        [SerializeField] float m_MaxValue = 1f;
        [SerializeField] float m_Value;

        public float maxValue
        {
            get { return m_MaxValue; }
            set { m_MaxValue = value; m_Value = Mathf.Clamp(m_Value, 0f, m_MaxValue); }
        }

        /// <summary>Clamped to [0, maxValue].</summary>
        public float value
        {
            get { return m_Value; }
            // Unity's Slider also has a minValue and raises onValueChanged when the value changes.
            // This stub keeps the floor at 0 and raises nothing.
            set { m_Value = Mathf.Clamp(value, 0f, m_MaxValue); }
        }
    }

    /// <summary>Normalized positions are plain values; setting one raises onValueChanged. A horizontal drag moves the horizontal position.</summary>
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        [SerializeField] RectTransform m_Content;
        [SerializeField] Vector2 m_NormalizedPosition;
        [SerializeField] ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();
        Vector2 m_LastDragPosition;

        public RectTransform content
        {
            get { return m_Content; }
            set { m_Content = value; }
        }

        public ScrollRectEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        public Vector2 normalizedPosition
        {
            get { return m_NormalizedPosition; }
            set
            {
                m_NormalizedPosition = value;
                // Unity's ScrollRect moves the content and raises onValueChanged only when the
                // content's position has changed. This stub moves no content and raises the event
                // on every set, even when the value is unchanged.
                m_OnValueChanged.Invoke(value);
            }
        }

        public float horizontalNormalizedPosition
        {
            get { return m_NormalizedPosition.x; }
            set { normalizedPosition = new Vector2(value, m_NormalizedPosition.y); }
        }

        /// <summary>Scrollable width: content width minus the view's width, or a view's width per extra child when the content has no size.</summary>
        float ScrollWidth()
        {
            RectTransform view = transform as RectTransform;
            float viewWidth = view != null && view.sizeDelta.x > 0f ? view.sizeDelta.x : Screen.width;
            float width = m_Content != null ? m_Content.sizeDelta.x - viewWidth : 0f;
            if (width <= 0f && m_Content != null) width = viewWidth * Math.Max(1, m_Content.childCount - 1);
            return Math.Max(1f, width);
        }

        public void OnBeginDrag(PointerEventData eventData) { m_LastDragPosition = eventData.position; }

        public void OnDrag(PointerEventData eventData)
        {
            float dx = eventData.position.x - m_LastDragPosition.x;
            m_LastDragPosition = eventData.position;
            if (dx != 0f) horizontalNormalizedPosition = Mathf.Clamp01(horizontalNormalizedPosition - dx / ScrollWidth());
        }

        public void OnEndDrag(PointerEventData eventData) { }
    }

    public class CanvasScaler : UIBehaviour
    {
        [SerializeField] Vector2 m_ReferenceResolution = new Vector2(800f, 600f);

        /// <summary>The canvas takes the screen's shape at the reference height.</summary>
        public Vector2 referenceResolution
        {
            get { return m_ReferenceResolution; }
            set
            {
                m_ReferenceResolution = value;
                ((RectTransform)transform).sizeDelta = new Vector2(value.y * Screen.width / Screen.height, value.y);
            }
        }
    }
}
