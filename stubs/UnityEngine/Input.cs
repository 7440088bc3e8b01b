// A plain stand-in for the Unity engine, not the engine: input, held and pressed as the host sets it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode
    {
        None,
        Return,
        Space,
        Alpha1,
        Alpha2,
        Alpha3,
        Alpha4,
        Alpha5,
        A,
        D,
        F,
        R,
        S,
        W,
        Joystick1Button0,
        Joystick2Button0,
        Joystick3Button0,
        Joystick4Button0
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>();
        static readonly HashSet<string> buttons = new HashSet<string>(), buttonsDown = new HashSet<string>();
        static readonly HashSet<int> mouse = new HashSet<int>(), mouseDown = new HashSet<int>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        /// <summary>Where the mouse is on the screen, set by the host.</summary>
        public static Vector3 mousePosition;

        /// <summary>The names of the pads, set by the host; pad n is joystickNames[n - 1].</summary>
        public static readonly List<string> joystickNames = new List<string>();

        /// <summary>Host side: holds or releases a key; a key pressed is "down" until the end of the next frame.</summary>
        public static void SetKey(KeyCode key, bool held) => Set(keys, keysDown, key, held);

        public static void SetButton(string name, bool held) => Set(buttons, buttonsDown, name, held);

        public static void SetMouseButton(int button, bool held) => Set(mouse, mouseDown, button, held);

        public static void SetAxis(string name, float value) => axes[name] = value;

        static void Set<T>(HashSet<T> held, HashSet<T> down, T item, bool value)
        {
            if (value && held.Add(item))
            {
                down.Add(item);
            }
            else if (!value)
            {
                held.Remove(item);
            }
        }

        internal static void EndFrame()
        {
            keysDown.Clear();
            buttonsDown.Clear();
            mouseDown.Clear();
        }

        public static bool anyKeyDown => keysDown.Count > 0;

        public static bool GetKey(KeyCode key) => keys.Contains(key);

        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);

        public static bool GetButton(string name) => buttons.Contains(name);

        public static bool GetButtonDown(string name) => buttonsDown.Contains(name);

        public static bool GetMouseButton(int button) => mouse.Contains(button);

        public static bool GetMouseButtonDown(int button) => mouseDown.Contains(button);

        /// <summary>"Horizontal" is D minus A and "Vertical" W minus S; any other axis is what the host set.</summary>
        public static float GetAxis(string name)
        {
            float Key(KeyCode key) => GetKey(key) ? 1 : 0;
            if (name == "Horizontal")
            {
                return Key(KeyCode.D) - Key(KeyCode.A);
            }
            if (name == "Vertical")
            {
                return Key(KeyCode.W) - Key(KeyCode.S);
            }
            return axes.TryGetValue(name, out float value) ? value : 0;
        }

        public static string[] GetJoystickNames() => joystickNames.ToArray();
    }
}
