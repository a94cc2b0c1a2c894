// Stand-in for UnityEngine.Input: one finger (or the mouse's left button) driven by Host.SetPointer;
// a change shows in the next frame (the touch phases Began, Moved, Stationary, Ended).
using System;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        internal static bool wantDown;
        internal static Vector2 wantPos;
        static bool down, wasDown;
        static Vector2 pos, lastPos;

        internal static void Advance() { wasDown = down; lastPos = pos; down = wantDown; pos = wantPos; }
        internal static void Clear() { wantDown = down = wasDown = false; wantPos = pos = lastPos = Vector2.zero; }

        public static Vector3 mousePosition => new Vector3(pos.x, pos.y, 0);
        /// <summary>
        /// Buttons 1 and 2 never read as pressed here, unlike Unity.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && down;

        public static int touchCount => down || wasDown ? 1 : 0;
        public static Touch GetTouch(int index)
        {
            if (index != 0 || touchCount == 0) throw new ArgumentException("Index out of bounds.");
            var phase = !wasDown ? TouchPhase.Began : !down ? TouchPhase.Ended : pos != lastPos ? TouchPhase.Moved : TouchPhase.Stationary;
            return new Touch { position = pos, phase = phase };
        }
        public static Touch[] touches => touchCount == 0 ? new Touch[0] : new[] { GetTouch(0) };
    }
}
