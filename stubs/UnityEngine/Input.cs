// Stand-in for Unity's Input: keys, axes, mouse and touches, all set by the example host before a
// frame. A plain replacement, not Unity's code.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        Return, Escape, Space, O, P, LeftShift, RightShift
    }

    public enum TouchPhase
    {
        Began, Ended
    }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> held_ = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> down_ = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> forOneFrame_ = new HashSet<KeyCode>();
        private static readonly Dictionary<string, float> axes_ = new Dictionary<string, float>();
        private static readonly List<Touch> touches_ = new List<Touch>();
        private static bool mouseHeld_, mouseDown_, mouseUp_;

        public static Vector3 mousePosition { get; private set; }

        public static bool GetKey(KeyCode key)
        {
            return held_.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return down_.Contains(key);
        }

        /// <summary>"Jump" is the Space key.</summary>
        public static bool GetButtonDown(string buttonName)
        {
            return buttonName == "Jump" && GetKeyDown(KeyCode.Space);
        }

        public static float GetAxis(string axisName)
        {
            return axes_.TryGetValue(axisName, out float value) ? value : 0f;
        }

        public static bool GetMouseButton(int button)
        {
            return button == 0 && mouseHeld_;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && mouseDown_;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && mouseUp_;
        }

        public static int touchCount
        {
            get { return touches_.Count; }
        }

        public static Touch GetTouch(int index)
        {
            return touches_[index];
        }

        /// <summary>Host: the key is down and held for the next frame only.</summary>
        public static void PressKey(KeyCode key)
        {
            if (held_.Add(key))
            {
                forOneFrame_.Add(key);
            }
            down_.Add(key);
        }

        /// <summary>Host: the key is held (down in the next frame) or released.</summary>
        public static void HoldKey(KeyCode key, bool held)
        {
            forOneFrame_.Remove(key);
            if (held && held_.Add(key))
            {
                down_.Add(key);
            }
            if (!held)
            {
                held_.Remove(key);
            }
        }

        public static void SetAxis(string axisName, float value)
        {
            axes_[axisName] = value;
        }

        /// <summary>Host: the pointer for the next frame; a change of the button is a down or an up.</summary>
        public static void SetMouse(Vector2 position, bool held)
        {
            mousePosition = position;
            mouseDown_ |= held && !mouseHeld_;
            mouseUp_ |= !held && mouseHeld_;
            mouseHeld_ = held;
        }

        /// <summary>Host: the touches of the next frame.</summary>
        public static void SetTouches(params Touch[] touches)
        {
            touches_.Clear();
            touches_.AddRange(touches);
        }

        internal static void EndFrame()
        {
            down_.Clear();
            held_.ExceptWith(forOneFrame_);
            forOneFrame_.Clear();
            mouseDown_ = false;
            mouseUp_ = false;
            touches_.Clear();
        }

        internal static void ResetAll()
        {
            held_.Clear();
            axes_.Clear();
            mouseHeld_ = false;
            mousePosition = Vector3.zero;
            EndFrame();
        }
    }
}
