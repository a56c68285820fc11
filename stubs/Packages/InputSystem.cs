// Stand-in for the Input System package (UnityEngine.InputSystem): InputAction with key, mouse
// button and 2D-vector composite bindings, read from the same state as UnityEngine.Input.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.InputSystem
{
    public enum InputActionType
    {
        Value,
        Button,
        PassThrough
    }

    public class InputAction
    {
        private readonly List<string> bindings = new List<string>();
        private readonly Dictionary<string, string> composite = new Dictionary<string, string>();

        public string name { get; }
        public bool enabled { get; private set; }

        public InputAction(string name = null, InputActionType type = InputActionType.Value, string binding = null)
        {
            this.name = name;
            if (binding != null)
            {
                bindings.Add(binding);
            }
        }

        public void Enable() => enabled = true;
        public void Disable() => enabled = false;

        /// <summary>
        /// The composite name is ignored; With stores each part on the action itself, and
        /// ReadValue&lt;Vector2&gt; reads the parts named Up, Down, Left and Right.
        /// </summary>
        public CompositeSyntax AddCompositeBinding(string composite) => new CompositeSyntax(this);

        public bool IsPressed() => enabled && bindings.Any(b => Input.GetKey(Control(b)));
        public bool WasPressedThisFrame() => enabled && bindings.Any(b => Input.GetKeyDown(Control(b)));

        public TValue ReadValue<TValue>() where TValue : struct
        {
            if (typeof(TValue) == typeof(Vector2))
            {
                Vector2 v = Vector2.zero;
                if (enabled)
                {
                    v.x = Part("Right") - Part("Left");
                    v.y = Part("Up") - Part("Down");
                    if (v.sqrMagnitude > 1f)
                    {
                        v.Normalize();
                    }
                }
                return (TValue)(object)v;
            }
            if (typeof(TValue) == typeof(float))
            {
                return (TValue)(object)(IsPressed() ? 1f : 0f);
            }
            throw new InvalidOperationException("Cannot read value of type " + typeof(TValue).Name + " from action " + name);
        }

        private float Part(string part) => composite.TryGetValue(part, out string path) && Input.GetKey(Control(path)) ? 1f : 0f;

        /// <summary>
        /// Drops the device before the first slash and maps the rest to a KeyCode, e.g.
        /// "&lt;Keyboard&gt;/w" to KeyCode.W by case-blind name.
        /// </summary>
        private static KeyCode Control(string path)
        {
            string control = path.Substring(path.IndexOf('/') + 1);
            switch (control)
            {
                case "leftButton": return KeyCode.Mouse0;
                case "rightButton": return KeyCode.Mouse1;
                case "middleButton": return KeyCode.Mouse2;
                case "leftShift": return KeyCode.LeftShift;
                case "space": return KeyCode.Space;
                case "escape": return KeyCode.Escape;
                case "enter": return KeyCode.Return;
                case "tab": return KeyCode.Tab;
            }
            return (KeyCode)Enum.Parse(typeof(KeyCode), control, true);
        }

        public struct CompositeSyntax
        {
            private readonly InputAction action;

            internal CompositeSyntax(InputAction action)
            {
                this.action = action;
            }

            public CompositeSyntax With(string name, string binding)
            {
                action.composite[name] = binding;
                return this;
            }
        }
    }
}
