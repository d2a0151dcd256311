// Stand-in for Unity's platform layer, not Unity itself: Input, Screen and SystemInfo (set by the
// host's part), ColorUtility, RangeAttribute, and the Android bridge, whose UnityPlayer's
// "currentActivity" stands in for the host's activity: Call("doOperate", s) records s and prints
// "doOperate <s>".
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    public sealed class Gyroscope
    {
        public bool enabled;
        public Quaternion attitude = Quaternion.identity;
    }

    public static class Input
    {
        public static Vector3 mousePosition;
        internal static bool mouseButtonDown;
        public static Touch[] touches = new Touch[0];
        public static Gyroscope gyro = new Gyroscope();
        public static bool multiTouchEnabled = true;

        public static int touchCount { get { return touches.Length; } }
        public static Touch GetTouch(int index) { return touches[index]; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseButtonDown; }

        internal static void Reset()
        {
            mousePosition = Vector3.zero;
            touches = new Touch[0];
            gyro = new Gyroscope();
        }
    }

    public static class Screen
    {
        public static int width { get; private set; }
        public static int height { get; private set; }

        /// <summary>
        /// Only the stored size changes here, and fullscreen is ignored. Width and height stay 0
        /// until this is called, whereas Unity reports the real display.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public static class SystemInfo
    {
        public static bool supportsGyroscope;
    }

    public static class ColorUtility
    {
        static readonly Dictionary<string, string> names = new Dictionary<string, string>
        {
            { "red", "FF0000" }, { "cyan", "00FFFF" }, { "blue", "0000FF" }, { "darkblue", "0000A0" },
            { "lightblue", "ADD8E6" }, { "purple", "800080" }, { "yellow", "FFFF00" }, { "lime", "00FF00" },
            { "fuchsia", "FF00FF" }, { "white", "FFFFFF" }, { "silver", "C0C0C0" }, { "grey", "808080" },
            { "black", "000000" }, { "orange", "FFA500" }, { "brown", "A52A2A" }, { "maroon", "800000" },
            { "green", "008000" }, { "olive", "808000" }, { "navy", "000080" }, { "teal", "008080" },
            { "aqua", "00FFFF" }, { "magenta", "FF00FF" }
        };

        /// <summary>Reads #RGB, #RRGGBB, #RRGGBBAA and the basic colour names; else gives clear black.</summary>
        public static bool TryParseHtmlString(string htmlString, out Color color)
        {
            color = new Color(0f, 0f, 0f, 0f);
            string hex;
            if (htmlString == null)
            {
                return false;
            }
            if (htmlString.StartsWith("#"))
            {
                hex = htmlString.Substring(1);
                if (hex.Length == 3)
                {
                    hex = "" + hex[0] + hex[0] + hex[1] + hex[1] + hex[2] + hex[2];
                }
            }
            else if (!names.TryGetValue(htmlString.ToLowerInvariant(), out hex))
            {
                return false;
            }
            uint value;
            // A four-digit #RGBA string fails here and gives clear black, whereas Unity accepts
            // it.
            if ((hex.Length != 6 && hex.Length != 8) || !uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value))
            {
                return false;
            }
            if (hex.Length == 6)
            {
                value = value << 8 | 0xFF;
            }
            color = new Color((value >> 24) / 255f, (value >> 16 & 0xFF) / 255f, (value >> 8 & 0xFF) / 255f, (value & 0xFF) / 255f);
            return true;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        /// <summary>
        /// The min and max arguments are discarded, whereas Unity's attribute keeps them in public
        /// fields.
        /// </summary>
        public RangeAttribute(float min, float max) { }
    }

    public class AndroidJavaObject
    {
        /// <summary>What the player sent to the host's activity through doOperate, in order.</summary>
        public static readonly List<string> sent = new List<string>();

        /// <summary>
        /// Any method name other than doOperate does nothing here, whereas Unity would call that
        /// Java method.
        /// </summary>
        public void Call(string methodName, params object[] args)
        {
            if (methodName == "doOperate")
            {
                sent.Add((string)args[0]);
                Console.WriteLine("doOperate " + args[0]);
            }
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        readonly string className;

        public AndroidJavaClass(string className)
        {
            this.className = className;
        }

        public T GetStatic<T>(string fieldName) where T : AndroidJavaObject, new()
        {
            return className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity" ? new T() : null;
        }
    }
}
