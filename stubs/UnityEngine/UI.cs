// Stand-in for the Unity engine (headless): UnityEngine.UI (Graphic, Text, Image, Button, Slider, InputField, ScrollRect, layout groups).
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] Material m_Material;
        [SerializeField] bool m_RaycastTarget = true;
        // A raycast target covering the whole screen takes the touches meant for what lies under it.
        public bool raycastTarget { get => m_RaycastTarget; set => m_RaycastTarget = value; }
        public virtual Color color { get => m_Color; set => m_Color = value; }
        // Each graphic gets its own material on first use.
        public virtual Material material
        {
            get => m_Material != null ? m_Material : (m_Material = new Material("Default UI Material"));
            set => m_Material = value;
        }
    }

    public class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        [SerializeField] string m_Text = "";
        [SerializeField] int m_FontSize = 14;
        [SerializeField] FontStyle m_FontStyle;
        public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
        public int fontSize { get => m_FontSize; set => m_FontSize = value; }
        public FontStyle fontStyle { get => m_FontStyle; set => m_FontStyle = value; }
    }

    public class Image : MaskableGraphic
    {
        [SerializeField] Sprite m_Sprite;
        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        /// <summary>
        /// Does nothing in this stub, while Unity resizes the RectTransform to the sprite's native
        /// size.
        /// </summary>
        public void SetNativeSize() { }
    }

    public class Selectable : UIBehaviour
    {
        [SerializeField] bool m_Interactable = true;
        [SerializeField] Image m_Image;
        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
        public virtual bool IsInteractable() => m_Interactable;
        // The Image on the same object (added if missing).
        public Image image
        {
            get
            {
                if (m_Image == null) m_Image = GetComponent<Image>() ?? gameObject.AddComponent<Image>();
                return m_Image;
            }
            set => m_Image = value;
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
        /// <summary>
        /// The pointer button in eventData is ignored, so any button clicks, whereas Unity's Button
        /// reacts only to the left button.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable()) onClick.Invoke();
        }
    }

    public class Slider : Selectable
    {
        [SerializeField] float m_MinValue, m_MaxValue = 1f, m_Value;
        public float value { get => m_Value; set => Set(value); }
        /// <summary>
        /// No value-changed event fires here, whereas Unity's Slider invokes onValueChanged when
        /// the value changes.
        /// </summary>
        void Set(float v)
        {
            v = Mathf.Clamp(v, m_MinValue, m_MaxValue);
            if (v == m_Value) return;
            m_Value = v;
        }
    }

    public class InputField : Selectable
    {
        public class SubmitEvent : UnityEvent<string> { }
        [SerializeField] string m_Text = "";
        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
        public string text
        {
            get => m_Text;
            // Setting text raises no event here, whereas Unity's InputField invokes
            // onValueChanged.
            set { value ??= ""; if (value == m_Text) return; m_Text = value; }
        }
    }

    // Content y (anchoredPosition.y) is 0 at the top and grows when scrolled down; no inertia, and
    // an over-pulled content springs back into range on the first frame after a drag ends.
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public class ScrollRectEvent : UnityEvent<Vector2> { }
        [SerializeField] RectTransform m_Content;
        bool dragging;

        public RectTransform content { get => m_Content; set => m_Content = value; }
        public Vector2 velocity { get; set; }
        public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();

        RectTransform View => (RectTransform)transform;
        float RangeY => Mathf.Max(m_Content.sizeDelta.y - View.sizeDelta.y, 1f);
        float RangeX => Mathf.Max(m_Content.sizeDelta.x - View.sizeDelta.x, 1f);

        public float verticalNormalizedPosition
        {
            get => m_Content == null ? 0f : 1f - m_Content.anchoredPosition.y / RangeY;
            set { if (m_Content == null) return; var p = m_Content.anchoredPosition; p.y = (1f - value) * RangeY; m_Content.anchoredPosition = p; }
        }
        public float horizontalNormalizedPosition
        {
            get => m_Content == null ? 0f : -m_Content.anchoredPosition.x / RangeX;
            set { if (m_Content == null) return; var p = m_Content.anchoredPosition; p.x = -value * RangeX; m_Content.anchoredPosition = p; }
        }
        public Vector2 normalizedPosition
        {
            get => new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition);
            set { horizontalNormalizedPosition = value.x; verticalNormalizedPosition = value.y; }
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (!IsActive()) return;
            dragging = true;
            velocity = Vector2.zero;
        }
        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!IsActive() || m_Content == null) return;
            var p = m_Content.anchoredPosition;
            p.y -= eventData.delta.y;
            p.x += eventData.delta.x;
            m_Content.anchoredPosition = p;
            // The event carries x as 0, whereas Unity's ScrollRect passes the full
            // normalizedPosition.
            onValueChanged.Invoke(new Vector2(0, verticalNormalizedPosition));
        }
        public virtual void OnEndDrag(PointerEventData eventData) => dragging = false;

        protected override void OnDisable() { dragging = false; base.OnDisable(); }

        void LateUpdate()
        {
            if (dragging || m_Content == null) return;
            var p = m_Content.anchoredPosition;
            float y = Mathf.Clamp(p.y, 0f, RangeY);
            if (y == p.y) return;
            p.y = y;
            m_Content.anchoredPosition = p;
            velocity = Vector2.zero;
            onValueChanged.Invoke(new Vector2(0, verticalNormalizedPosition));
        }
    }

    public abstract class LayoutGroup : UIBehaviour
    {
        [SerializeField] RectOffset m_Padding = new RectOffset();
        public RectOffset padding { get => m_Padding; set => m_Padding = value; }
    }

    /// <summary>
    /// No child is ever positioned or sized here, whereas Unity's grid layout arranges its children
    /// by cell size and spacing.
    /// </summary>
    public class GridLayoutGroup : LayoutGroup
    {
        [SerializeField] Vector2 m_CellSize = new Vector2(100, 100), m_Spacing;
        public Vector2 cellSize { get => m_CellSize; set => m_CellSize = value; }
        public Vector2 spacing { get => m_Spacing; set => m_Spacing = value; }
    }
}
