// Stand-in for the Unity engine: Input, with the keys the host presses (SetKey); a key pressed at a
// frame's start counts as "down" for that frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { None = 0, Escape = 27 }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), prev = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();

        public static bool GetKeyDown(KeyCode key) => down.Contains(key);

        /// <summary>Host: holds or releases a key from the next frame on.</summary>
        public static void SetKey(KeyCode key, bool pressed) { if (pressed) held.Add(key); else held.Remove(key); }

        internal static void NextFrame()
        {
            down.Clear();
            foreach (var k in held) if (!prev.Contains(k)) down.Add(k);
            prev.Clear();
            prev.UnionWith(held);
        }
    }
}
