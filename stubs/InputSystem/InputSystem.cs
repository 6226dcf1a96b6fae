// Stand-in for the engine's Input System package (UnityEngine.InputSystem): input actions with their performed event and button state, and the current gamepad. Host-only members press, release and move actions.
using System;

namespace UnityEngine.InputSystem
{
    /// <summary>An action of the input-actions asset: its control's value, its button state and the performed event.</summary>
    public class InputAction
    {
        private object value;
        private bool pressed;
        private int pressedFrame = -1;
        private int releasedFrame = -1;

        public InputAction(string name) => this.name = name;

        public string name { get; }

        public bool enabled { get; private set; }

        public event Action<CallbackContext> performed;

        public void Enable() => enabled = true;

        public TValue ReadValue<TValue>() where TValue : struct => value is TValue v ? v : default;

        public bool IsPressed() => pressed;

        /// <summary>True during the frame after the press, as a press that came in between frames.</summary>
        public bool WasPressedThisFrame() => pressedFrame == Time.frameCount;

        public bool WasReleasedThisFrame() => releasedFrame == Time.frameCount;

        /// <summary>Host only: the control moves to a value; an enabled action is performed with it.</summary>
        public void Perform<TValue>(TValue value) where TValue : struct
        {
            this.value = value;
            if (enabled) performed?.Invoke(new CallbackContext(this));
        }

        /// <summary>Host only: the button goes down and the action is performed.</summary>
        public void Press()
        {
            pressed = true;
            pressedFrame = Time.frameCount;
            Perform(1f);
        }

        /// <summary>Host only: the button comes up.</summary>
        public void Release()
        {
            pressed = false;
            releasedFrame = Time.frameCount;
            value = 0f;
        }

        public readonly struct CallbackContext
        {
            public CallbackContext(InputAction action) => this.action = action;

            public InputAction action { get; }

            public TValue ReadValue<TValue>() where TValue : struct => action.ReadValue<TValue>();
        }
    }

    public class Gamepad
    {
        public Gamepad(string name, string displayName, string description)
        {
            this.name = name;
            this.displayName = displayName;
            this.description = description;
        }

        /// <summary>The gamepad last used; host only: set it when a gamepad is plugged in.</summary>
        public static Gamepad current { get; set; }

        public string name { get; }

        public string displayName { get; }

        public string description { get; }
    }
}

namespace UnityEngine.InputSystem.DualShock
{
    public class DualShockGamepad : Gamepad
    {
        public DualShockGamepad(string name, string displayName, string description) : base(name, displayName, description)
        {
        }
    }
}
