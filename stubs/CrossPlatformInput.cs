// Stand-in for Unity Standard Assets' CrossPlatformInput: only the virtual-button calls the game and its host use; plain code, not the vendor's.
using System.Collections.Generic;
using UnityEngine;

namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        static readonly Dictionary<string, int> pressedAt = new Dictionary<string, int>();
        public static bool GetButtonDown(string name) => name != null && pressedAt.TryGetValue(name, out int frame) && frame == Time.frameCount - 1;
        public static void SetButtonDown(string name) => pressedAt.TryAdd(name, Time.frameCount);
        public static void SetButtonUp(string name) => pressedAt.Remove(name);
    }
}
