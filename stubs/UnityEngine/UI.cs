// Stand-in for Unity's UGUI (UnityEngine.UI) and EventSystems: Graphic/Image state, Button and
// Slider, Canvas, GraphicRaycaster (graphics whose rect holds the pointer), EventSystem.current,
// pointer events, the pointer and drag handler interfaces, and EventTrigger.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Unity's Press also refuses to fire when an enclosing CanvasGroup turns off interaction; this
    /// stub checks only the button's own interactable flag and whether it is active and enabled.
    /// </summary>
    public class Graphic : Behaviour
    {
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private bool m_RaycastTarget = true;

        public virtual Color color
        {
            get => m_Color;
            set => m_Color = value;
        }

        public bool raycastTarget
        {
            get => m_RaycastTarget;
            set => m_RaycastTarget = value;
        }

        public RectTransform rectTransform => transform as RectTransform;

        public bool IsActive() => isActiveAndEnabled;
    }

    public class Image : Graphic
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private float m_FillAmount = 1f;

        public Sprite sprite
        {
            get => m_Sprite;
            set => m_Sprite = value;
        }

        public float fillAmount
        {
            get => m_FillAmount;
            set => m_FillAmount = Mathf.Clamp01(value);
        }
    }

    public class Selectable : Behaviour
    {
        [SerializeField] private bool m_Interactable = true;

        public bool interactable
        {
            get => m_Interactable;
            set => m_Interactable = value;
        }
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick => m_OnClick;

        internal void Press()
        {
            if (interactable && isActiveAndEnabled)
            {
                m_OnClick.Invoke();
            }
        }
    }

    public class Slider : Selectable
    {
        [SerializeField] private float m_MinValue;
        [SerializeField] private float m_MaxValue = 1f;
        [SerializeField] private float m_Value;

        public float maxValue
        {
            get => m_MaxValue;
            set => m_MaxValue = value;
        }

        public float value
        {
            get => m_Value;
            // Unity's Slider raises onValueChanged when a set changes the value and re-clamps when
            // maxValue changes; this stub has no such event and clamps only here, on set.
            set => m_Value = Mathf.Clamp(value, m_MinValue, m_MaxValue);
        }
    }

    public class GraphicRaycaster : Behaviour
    {
        public virtual Camera eventCamera
        {
            get
            {
                Canvas canvas = GetComponentInParent<Canvas>();
                // For a Screen Space - Overlay canvas Unity gives null here; this stub falls back
                // to Camera.main whenever the canvas has no world camera.
                return canvas != null && canvas.worldCamera != null ? canvas.worldCamera : Camera.main;
            }
        }

        public virtual void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            // Unity sorts hits by graphic depth and applies canvas group and blocking checks; here
            // hits are just the children in reverse hierarchy order whose rect contains the
            // pointer position.
            foreach (Graphic g in GetComponentsInChildren<Graphic>().Reverse())
            {
                if (g.IsActive() && g.raycastTarget && g.rectTransform != null && g.rectTransform.Contains(eventData.position))
                {
                    resultAppendList.Add(new RaycastResult { gameObject = g.gameObject, module = this });
                }
            }
        }
    }
}

namespace UnityEngine
{
    public enum RenderMode
    {
        ScreenSpaceOverlay,
        ScreenSpaceCamera,
        WorldSpace
    }

    /// <summary>
    /// A root overlay canvas has its transform driven to cover the screen, as Unity does.
    /// </summary>
    public class Canvas : Behaviour
    {
        [SerializeField] private Camera m_WorldCamera;
        [SerializeField] private RenderMode m_RenderMode;

        public RenderMode renderMode
        {
            get => m_RenderMode;
            set => m_RenderMode = value;
        }

        internal override void OnStubEnable()
        {
            if (m_RenderMode == RenderMode.ScreenSpaceOverlay && transform.parent == null)
            {
                transform.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
                transform.rotation = Quaternion.identity;
                transform.localScale = Vector3.one;
                if (transform is RectTransform rect)
                {
                    rect.sizeDelta = new Vector2(Screen.width, Screen.height);
                }
            }
        }

        public Camera worldCamera
        {
            get => m_WorldCamera;
            set => m_WorldCamera = value;
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour
    {
        public static EventSystem current { get; set; }

        internal override void OnStubEnable() => current = this;

        internal override void OnStubDisable()
        {
            if (current == this)
            {
                current = null;
            }
        }
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position { get; set; }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
        public UI.GraphicRaycaster module { get; set; }
    }

    public interface IEventSystemHandler
    {
    }

    public interface IPointerEnterHandler : IEventSystemHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler : IEventSystemHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public interface IBeginDragHandler : IEventSystemHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler : IEventSystemHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }

    public enum EventTriggerType
    {
        PointerEnter = 0,
        PointerExit = 1,
        BeginDrag = 13,
        EndDrag = 15
    }

    public class EventTrigger : Behaviour, IPointerEnterHandler, IPointerExitHandler, IBeginDragHandler, IEndDragHandler
    {
        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID;
            public UnityEvent callback = new UnityEvent();
        }

        [SerializeField] private List<Entry> m_Delegates = new List<Entry>();

        public List<Entry> triggers => m_Delegates;

        private void Execute(EventTriggerType id)
        {
            // Unity's Entry callback receives the event data as its argument; here callbacks take
            // no argument, so the data handed to each handler is dropped.
            foreach (Entry e in m_Delegates.Where(e => e.eventID == id).ToList())
            {
                e.callback.Invoke();
            }
        }

        public void OnPointerEnter(PointerEventData eventData) => Execute(EventTriggerType.PointerEnter);
        public void OnPointerExit(PointerEventData eventData) => Execute(EventTriggerType.PointerExit);
        public void OnBeginDrag(PointerEventData eventData) => Execute(EventTriggerType.BeginDrag);
        public void OnEndDrag(PointerEventData eventData) => Execute(EventTriggerType.EndDrag);
    }
}
