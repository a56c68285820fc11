// Stand-in for UnityEngine.UIElements (UI Toolkit): a visual tree read from a UXML file, with
// VisualElement, Button, Label, Slider and DropdownField, queries by name, and change events raised
// when a value really changes. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace UnityEngine.UIElements
{
    public enum PickingMode
    {
        Position,
        Ignore
    }

    public class VisualElement
    {
        private readonly List<VisualElement> children = new List<VisualElement>();

        public string name { get; set; } = "";
        public bool visible { get; set; } = true;
        public PickingMode pickingMode { get; set; } = PickingMode.Position;
        public VisualElement parent { get; private set; }
        public int childCount => children.Count;
        public IEnumerable<VisualElement> Children() => children;

        public void Add(VisualElement child)
        {
            child.parent?.children.Remove(child);
            child.parent = this;
            children.Add(child);
        }

        public void Clear()
        {
            foreach (VisualElement c in children)
            {
                c.parent = null;
            }
            children.Clear();
        }

        public T Q<T>(string name = null) where T : VisualElement => Descendants().OfType<T>().FirstOrDefault(e => name == null || e.name == name);

        public IEnumerable<VisualElement> Descendants()
        {
            yield return this;
            foreach (VisualElement c in children)
            {
                foreach (VisualElement d in c.Descendants())
                {
                    yield return d;
                }
            }
        }

        internal virtual void Read(XElement xml)
        {
            name = (string)xml.Attribute("name") ?? "";
        }
    }

    public class TextElement : VisualElement
    {
        public string text { get; set; } = "";

        internal override void Read(XElement xml)
        {
            base.Read(xml);
            text = (string)xml.Attribute("text") ?? "";
        }
    }

    public class Label : TextElement
    {
    }

    public class Button : TextElement
    {
        public event Action clicked;

        internal void Click() => clicked?.Invoke();
    }

    /// <summary>
    /// Unity's ChangeEvent also carries previousValue; this stub exposes only newValue.
    /// </summary>
    public class ChangeEvent<T>
    {
        public T newValue { get; internal set; }
    }

    public delegate void EventCallback<TEventType>(TEventType evt);

    public interface INotifyValueChanged<T>
    {
        T value { get; set; }
    }

    public abstract class BaseField<T> : VisualElement, INotifyValueChanged<T>
    {
        private T m_Value;
        internal EventCallback<ChangeEvent<T>> callbacks;

        public string label { get; set; } = "";

        public virtual T value
        {
            get => m_Value;
            set
            {
                T adjusted = Adjust(value);
                if (EqualityComparer<T>.Default.Equals(adjusted, m_Value))
                {
                    return;
                }
                m_Value = adjusted;
                callbacks?.Invoke(new ChangeEvent<T> { newValue = adjusted });
            }
        }

        public void SetValueWithoutNotify(T newValue) => m_Value = Adjust(newValue);

        protected virtual T Adjust(T v) => v;

        internal override void Read(XElement xml)
        {
            base.Read(xml);
            label = (string)xml.Attribute("label") ?? "";
        }
    }

    public class Slider : BaseField<float>
    {
        public float lowValue { get; set; }
        public float highValue { get; set; } = 10f;

        protected override float Adjust(float v) => Mathf.Clamp(v, Mathf.Min(lowValue, highValue), Mathf.Max(lowValue, highValue));

        internal override void Read(XElement xml)
        {
            base.Read(xml);
            lowValue = Number(xml, "low-value", 0f);
            highValue = Number(xml, "high-value", 10f);
            SetValueWithoutNotify(Number(xml, "value", lowValue));
        }

        private static float Number(XElement xml, string attribute, float fallback)
        {
            string s = (string)xml.Attribute(attribute);
            return s == null ? fallback : float.Parse(s, CultureInfo.InvariantCulture);
        }
    }

    public class DropdownField : BaseField<string>
    {
        public List<string> choices { get; set; } = new List<string>();
        public int index => choices.IndexOf(value);
    }

    public static class INotifyValueChangedExtensions
    {
        public static bool RegisterValueChangedCallback<T>(this INotifyValueChanged<T> control, EventCallback<ChangeEvent<T>> callback)
        {
            if (control is BaseField<T> field)
            {
                field.callbacks += callback;
                return true;
            }
            return false;
        }
    }

    public class VisualTreeAsset : Object
    {
        internal XElement Root;

        public VisualElement CloneTree()
        {
            // Unity returns a TemplateContainer; here the root is a plain VisualElement that only
            // carries that name.
            VisualElement container = new VisualElement { name = "TemplateContainer" };
            foreach (XElement child in Root.Elements())
            {
                container.Add(Build(child));
            }
            return container;
        }

        private static VisualElement Build(XElement xml)
        {
            VisualElement e;
            switch (xml.Name.LocalName)
            {
                case "Button": e = new Button(); break;
                case "Label": e = new Label(); break;
                case "Slider": e = new Slider(); break;
                case "DropdownField": e = new DropdownField(); break;
                // Unity builds the registered control for each tag; here any tag other than these
                // four, such as Toggle or TextField, becomes a plain VisualElement.
                default: e = new VisualElement(); break;
            }
            e.Read(xml);
            foreach (XElement child in xml.Elements())
            {
                // Style elements are skipped, so no USS is ever applied in this stub.
                if (child.Name.LocalName != "Style")
                {
                    e.Add(Build(child));
                }
            }
            return e;
        }
    }

    public class UIDocument : Behaviour
    {
        [SerializeField] private VisualTreeAsset m_VisualTreeAsset;
        private VisualElement root;

        public VisualTreeAsset visualTreeAsset
        {
            get => m_VisualTreeAsset;
            set
            {
                m_VisualTreeAsset = value;
                root = null;
            }
        }

        public VisualElement rootVisualElement
        {
            get
            {
                // Unity builds the tree when the document is enabled with panel settings; here it
                // is cloned lazily on the first read and rebuilt after visualTreeAsset is
                // replaced.
                if (root == null && m_VisualTreeAsset != null)
                {
                    root = m_VisualTreeAsset.CloneTree();
                }
                return root;
            }
        }
    }
}
