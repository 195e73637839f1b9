// Small working replacements of the input assets: Unity Standard Assets' CrossPlatformInputManager
// (virtual axes and buttons) and Easy Touch Controls' ETCJoystick and ETCTouchPad (axes). The host
// sets the values, as a player's fingers would. Own code, written from the callers.
using System.Collections.Generic;
using UnityEngine;

namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        private static readonly HashSet<string> buttons = new HashSet<string>();

        public static float GetAxis(string name) { return axes.TryGetValue(name, out float v) ? v : 0; }
        public static void SetAxis(string name, float value) { axes[name] = value; }
        public static bool GetButton(string name) { return buttons.Contains(name); }
        public static void SetButtonDown(string name) { buttons.Add(name); }
        public static void SetButtonUp(string name) { buttons.Remove(name); }
    }
}

public class ETCAxis
{
    public float axisValue;
    public float axisSpeedValue;
}

public class ETCJoystick : MonoBehaviour
{
    public ETCAxis axisX = new ETCAxis();
    public ETCAxis axisY = new ETCAxis();
}

public class ETCTouchPad : MonoBehaviour
{
}
