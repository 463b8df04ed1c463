// Stand-in for Unity's Input System (UnityEngine.InputSystem): keyboard actions fed by the keys that Host
// presses and releases.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.InputSystem
{
    public enum InputActionType
    {
        Value,
        Button,
    }

    public sealed class InputAction
    {
        internal static readonly List<InputAction> Enabled = new List<InputAction>();

        private readonly string _binding;
        private readonly List<(string Part, string Path)> _parts = new List<(string Part, string Path)>();

        public InputAction(string name = null, InputActionType type = InputActionType.Value, string binding = null)
        {
            _binding = binding;
        }

        /// <summary>
        /// Raised at the start of the frame in which the bound key goes down.
        /// </summary>
        public event Action<CallbackContext> performed;

        public CompositeSyntax AddCompositeBinding(string composite) => new CompositeSyntax(this);

        public void Enable()
        {
            if (!Enabled.Contains(this))
            {
                Enabled.Add(this);
            }
        }

        /// <summary>
        /// A 2D vector from the held keys of the composite's up, down, left and right parts, normalized.
        /// </summary>
        public TValue ReadValue<TValue>() where TValue : struct
        {
            float Held(string part) => _parts.Any(p => p.Part.Equals(part, StringComparison.OrdinalIgnoreCase) &&
                Host.Held.Contains(p.Path)) ? 1 : 0;
            object value = new Vector2(Held("right") - Held("left"), Held("up") - Held("down")).normalized;
            return (TValue)value;
        }

        internal static void Raise(string path)
        {
            foreach (InputAction action in Enabled.ToArray().Where(a => a._binding == path))
            {
                action.performed?.Invoke(new CallbackContext());
            }
        }

        public readonly struct CallbackContext
        {
        }

        public readonly struct CompositeSyntax
        {
            private readonly InputAction _action;

            internal CompositeSyntax(InputAction action)
            {
                _action = action;
            }

            public CompositeSyntax With(string name, string binding)
            {
                _action._parts.Add((name, binding));
                return this;
            }
        }
    }
}
