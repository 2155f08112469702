// Stand-in for Unity's Input System package: the members the project calls. There is no pointer device
// on this host (Mouse.current is null), and an InputAction is performed only when code (the host, a test)
// calls its Perform, as a key press would.
using System;

namespace UnityEngine.InputSystem
{
    public class ButtonControl
    {
        public bool wasReleasedThisFrame { get; internal set; }
    }

    public class Mouse
    {
        public static Mouse current { get; set; }
        public ButtonControl leftButton { get; } = new ButtonControl();
    }

    public enum InputActionPhase { Disabled, Waiting, Started, Performed, Canceled }

    public class InputAction
    {
        public struct CallbackContext
        {
            public InputAction action { get; internal set; }
            public InputActionPhase phase => action?.phase ?? InputActionPhase.Disabled;
            public bool performed => phase == InputActionPhase.Performed;
            public T ReadValue<T>() where T : struct => default;
        }

        public InputAction(string name = null, string binding = null) { this.name = name; this.binding = binding; }

        public string name { get; }
        public string binding { get; }
        public bool enabled { get; private set; }
        public InputActionPhase phase { get; private set; } = InputActionPhase.Disabled;

        public event Action<CallbackContext> started;
        public event Action<CallbackContext> performed;
        public event Action<CallbackContext> canceled;

        public void Enable() { enabled = true; phase = InputActionPhase.Waiting; }
        public void Disable() { enabled = false; phase = InputActionPhase.Disabled; }

        /// <summary>The binding was pressed: an enabled action raises started and performed, then waits again.</summary>
        public void Perform()
        {
            if (!enabled) return;
            var context = new CallbackContext { action = this };
            phase = InputActionPhase.Started;
            started?.Invoke(context);
            phase = InputActionPhase.Performed;
            performed?.Invoke(context);
            phase = InputActionPhase.Waiting;
            canceled?.Invoke(context);
        }
    }
}
