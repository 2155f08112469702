using System;
using UnityEngine.InputSystem;

namespace Core.Logic.Input
{
    /// <summary>
    /// The ingame input actions: Testshot (the T key) pushes a recorded shot, as the test button
    /// does.
    /// </summary>
    public class IngameInput : IDisposable
    {
        readonly InputAction testshot = new InputAction("Testshot", "<Keyboard>/t");

        public IngameActions Ingame
        {
            get { return new IngameActions(this); }
        }

        public void Enable()
        {
            testshot.Enable();
        }

        public void Disable()
        {
            testshot.Disable();
        }

        public void Dispose()
        {
            testshot.Disable();
        }

        public struct IngameActions
        {
            readonly IngameInput input;

            public IngameActions(IngameInput input)
            {
                this.input = input;
            }

            public InputAction Testshot
            {
                get { return input.testshot; }
            }
        }
    }
}
