// Stand-in for Unity's UI (UnityEngine.UI), events (UnityEngine.Events) and pointer clicks
// (UnityEngine.EventSystems): the components keep their state and raise their events; nothing is drawn.
// A click on a Button or Toggle is OnPointerClick, which the host example and the tests call.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>Keeps the persistent calls that a prefab sets; runtime listeners live in the subclasses.</summary>
    public abstract class UnityEventBase
    {
        class Call { public Object target; public string method; public string argument; }
        readonly List<Call> persistent = new List<Call>();

        internal void AddPersistentListener(Object target, string method, string argument)
        {
            persistent.Add(new Call { target = target, method = method, argument = argument });
        }

        internal UnityEventBase Copy(Dictionary<Object, Object> map)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType());
            foreach (Call c in persistent)
                copy.AddPersistentListener((Object)Prefab.Remap(c.target, map), c.method, c.argument);
            return copy;
        }

        protected void InvokePersistent(object[] dynamicArgs)
        {
            foreach (Call c in persistent.ToArray())
            {
                if (c.target == null) continue;
                // Found by name alone, as the first public method with at most one parameter;
                // Unity stores the argument type with the call and picks that overload.
                MethodInfo m = c.target.GetType().GetMethods().First(x => x.Name == c.method && x.GetParameters().Length <= 1);
                ParameterInfo[] p = m.GetParameters();
                object[] args = p.Length == 0 ? null : c.argument == null ? dynamicArgs
                    : new[] { Convert.ChangeType(c.argument, p[0].ParameterType, CultureInfo.InvariantCulture) };
                try
                {
                    m.Invoke(c.target, args);
                }
                catch (TargetInvocationException e)
                {
                    ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            }
        }
    }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void RemoveAllListeners() { listeners.Clear(); }

        public void Invoke()
        {
            InvokePersistent(null);
            foreach (UnityAction l in listeners.ToArray()) l();
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        public void RemoveAllListeners() { listeners.Clear(); }

        public void Invoke(T0 arg0)
        {
            InvokePersistent(new object[] { arg0 });
            foreach (UnityAction<T0> l in listeners.ToArray()) l(arg0);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public abstract class Graphic : MonoBehaviour
    {
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] bool m_RaycastTarget = true;

        public Color color { get { return m_Color; } set { m_Color = value; } }
        public bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
        public virtual void SetNativeSize() { }
    }

    public class Image : Graphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public enum FillMethod { Horizontal, Vertical, Radial90, Radial180, Radial360 }

        [SerializeField] Sprite m_Sprite;
        [SerializeField] Type m_Type;
        [SerializeField] FillMethod m_FillMethod;
        [SerializeField] float m_FillAmount = 1;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public Type type { get { return m_Type; } set { m_Type = value; } }
        public FillMethod fillMethod { get { return m_FillMethod; } set { m_FillMethod = value; } }
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }

        public override void SetNativeSize()
        {
            // Only sizeDelta is set, in sprite pixels; Unity also sets anchorMax to anchorMin and
            // divides by pixelsPerUnit.
            if (m_Sprite != null) rectTransform.sizeDelta = new Vector2(m_Sprite.rect.width, m_Sprite.rect.height);
        }
    }

    public class RawImage : Graphic
    {
        [SerializeField] Texture m_Texture;
        public Texture texture { get { return m_Texture; } set { m_Texture = value; } }

        public override void SetNativeSize()
        {
            if (m_Texture != null) rectTransform.sizeDelta = new Vector2(m_Texture.width, m_Texture.height);
        }
    }

    public class Text : Graphic
    {
        [SerializeField] string m_Text = string.Empty;
        [SerializeField] Font m_Font;
        [SerializeField] int m_FontSize = 14;
        [SerializeField] FontStyle m_FontStyle;
        [SerializeField] TextAnchor m_Alignment;

        public virtual string text { get { return m_Text; } set { m_Text = value ?? string.Empty; } }
        public Font font { get { return m_Font; } set { m_Font = value; } }
        public int fontSize { get { return m_FontSize; } set { m_FontSize = value; } }
        public FontStyle fontStyle { get { return m_FontStyle; } set { m_FontStyle = value; } }
        public TextAnchor alignment { get { return m_Alignment; } set { m_Alignment = value; } }

        /// <summary>Width of the text on one line: a wide (CJK) character counts a full em, others half.</summary>
        public float preferredWidth { get { return m_Text.Sum(c => c > 255 ? 1f : 0.5f) * m_FontSize; } }
    }

    public struct SpriteState
    {
        public Sprite highlightedSprite { get; set; }
        public Sprite pressedSprite { get; set; }
        public Sprite disabledSprite { get; set; }
    }

    public class Selectable : MonoBehaviour
    {
        public enum Transition { None, ColorTint, SpriteSwap, Animation }

        [SerializeField] Transition m_Transition = Transition.ColorTint;
        [SerializeField] SpriteState m_SpriteState;

        public Transition transition { get { return m_Transition; } set { m_Transition = value; } }
        public SpriteState spriteState { get { return m_SpriteState; } set { m_SpriteState = value; } }
        /// <summary>
        /// Always this object's own Image, while Unity returns the target graphic as an Image,
        /// which may sit on another object.
        /// </summary>
        public Image image { get { return GetComponent<Image>(); } }

        /// <summary>A click reaches the control when it is active, enabled and its image takes raycasts.</summary>
        protected bool Clickable { get { return isActiveAndEnabled && (image == null || image.raycastTarget); } }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

        public void OnPointerClick(PointerEventData eventData)
        {
            // The event data is ignored, so any button counts; Unity answers only the left button
            // and also checks interactable.
            if (Clickable) m_OnClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool> { }

        [SerializeField] bool m_IsOn;
        [SerializeField] ToggleGroup m_Group;
        public ToggleEvent onValueChanged = new ToggleEvent();

        public ToggleGroup group { get { return m_Group; } set { m_Group = value; } }

        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                // No allowSwitchOff rule: a click on a grouped toggle that is on turns it off,
                // where Unity's default group keeps it on.
                if (m_IsOn == value) return;
                m_IsOn = value;
                if (value && m_Group != null) m_Group.NotifyToggleOn(this);
                onValueChanged.Invoke(value);
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (Clickable) isOn = !isOn;
        }
    }

    /// <summary>Turning one of its toggles on turns the others off; they lie under the group's parent.</summary>
    public class ToggleGroup : MonoBehaviour
    {
        internal void NotifyToggleOn(Toggle toggle)
        {
            // Members are searched among the parent's descendants, inactive ones included, not
            // registered as in Unity, so a toggle of this group elsewhere stays on, and a group
            // with no parent throws.
            foreach (Toggle other in transform.parent.GetComponentsInChildren<Toggle>(true))
                if (other != toggle && other.group == this) other.isOn = false;
        }
    }

    public class InputField : Selectable
    {
        public class OnChangeEvent : UnityEvent<string> { }
        public class SubmitEvent : UnityEvent<string> { }

        [SerializeField] string m_Text = string.Empty;
        [SerializeField] Text m_TextComponent;
        [SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        [SerializeField] SubmitEvent m_OnEndEdit = new SubmitEvent();

        public Text textComponent { get { return m_TextComponent; } set { m_TextComponent = value; } }
        public OnChangeEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
        public SubmitEvent onEndEdit { get { return m_OnEndEdit; } set { m_OnEndEdit = value; } }

        /// <summary>Setting the text shows it in the text component and raises onValueChanged when it changes.</summary>
        public string text
        {
            get { return m_Text; }
            set
            {
                value = value ?? string.Empty;
                if (m_Text == value) return;
                m_Text = value;
                if (m_TextComponent != null) m_TextComponent.text = value;
                m_OnValueChanged.Invoke(value);
            }
        }
    }

    /// <summary>
    /// Holds settings only: nothing ever moves the content, unlike Unity's ScrollRect.
    /// </summary>
    public class ScrollRect : MonoBehaviour
    {
        public enum MovementType { Unrestricted, Elastic, Clamped }

        public RectTransform content;
        public MovementType movementType = MovementType.Elastic;
        public bool horizontal = true;
    }
}
