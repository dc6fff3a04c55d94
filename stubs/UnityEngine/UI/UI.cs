// Stand-in for the Unity engine's UnityEngine.UI: the graphics and controls hold their state;
// a press (OnPointerClick) runs a control's events as the event system would.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] protected Color m_Color = Color.white;

        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        [SerializeField] protected string m_Text = "";

        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
        public float minWidth { get { return 0f; } }
    }

    public class Image : MaskableGraphic
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] float m_FillAmount = 1f;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }

        // The rect takes the sprite's size in pixels; without a sprite nothing changes.
        public virtual void SetNativeSize()
        {
            if (m_Sprite == null || rectTransform == null) return;
            rectTransform.sizeDelta = new Vector2(m_Sprite.rect.width, m_Sprite.rect.height);
        }
    }

    public class Selectable : UIBehaviour
    {
        [SerializeField] bool m_Interactable = true;

        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // Unlike Unity's Button, which acts only on a left-button press, this stub ignores
            // eventData, so any pointer button clicks.
            if (!IsActive() || !interactable) return;
            m_OnClick.Invoke();
        }
    }

    public class Toggle : Selectable
    {
        [SerializeField] bool m_IsOn;

        public bool isOn { get { return m_IsOn; } set { m_IsOn = value; } }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (!IsActive() || !interactable) return;
            // Flipping isOn here raises no onValueChanged, because this stub's Toggle has none,
            // unlike Unity's.
            isOn = !isOn;
        }
    }

    public class Slider : Selectable
    {
        [SerializeField] float m_MaxValue = 1f;
        [SerializeField] protected float m_Value;

        public float maxValue { get { return m_MaxValue; } set { m_MaxValue = value; Set(m_Value); } }
        public virtual float value { get { return m_Value; } set { Set(value); } }

        // Clamped to [0, maxValue].
        protected virtual void Set(float input)
        {
            // The lower bound is fixed at 0 here, while Unity clamps to minValue.
            m_Value = Mathf.Clamp(input, 0f, m_MaxValue);
        }
    }

    public class InputField : Selectable
    {
        [SerializeField] protected string m_Text = "";

        public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
    }
}
