// Stand-in for the Unity engine (stubs/UnityEngine): reads "#RGB", "#RRGGBB", "#RRGGBBAA" and a few color names.
using System.Globalization;

namespace UnityEngine
{
    public static class ColorUtility
    {
        public static bool TryParseHtmlString(string htmlString, out Color color)
        {
            color = default(Color);
            if (string.IsNullOrEmpty(htmlString))
            {
                return false;
            }
            if (htmlString[0] != '#')
            {
                return TryParseName(htmlString.ToLowerInvariant(), out color);
            }
            string hex = htmlString.Substring(1);
            if (hex.Length == 3)
            {
                hex = new string(new[] { hex[0], hex[0], hex[1], hex[1], hex[2], hex[2] });
            }
            // Four-digit "#RGBA" is rejected here, though Unity reads it.
            if (hex.Length == 6)
            {
                hex += "FF";
            }
            uint value;
            if (hex.Length != 8 || !uint.TryParse(hex, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out value))
            {
                return false;
            }
            color = new Color((value >> 24) / 255f, ((value >> 16) & 0xFF) / 255f, ((value >> 8) & 0xFF) / 255f, (value & 0xFF) / 255f);
            return true;
        }

        private static bool TryParseName(string name, out Color color)
        {
            // Unity knows more names, such as cyan, yellow and magenta; these fail here.
            switch (name)
            {
                case "red": color = Color.red; return true;
                case "green": color = Color.green; return true;
                case "blue": color = new Color(0f, 0f, 1f); return true;
                case "white": color = Color.white; return true;
                case "black": color = new Color(0f, 0f, 0f); return true;
                case "grey":
                case "gray": color = Color.grey; return true;
                default: color = default(Color); return false;
            }
        }
    }
}
