/*
 * Holds the game's named text colours and wraps a text in NGUI colour markup, with each channel
 * written as two hex digits.
 */
using UnityEngine;

/// <summary>
/// The game's text colours, and NGUI colour markup around a text.
/// </summary>
public static class ColorConstant
{
    public static Color Green = new Color(0.26f, 0.71f, 0.18f);
    public static Color Red = new Color(0.87f, 0f, 0f);
    public static Color Orange = new Color(1f, 0.6f, 0f);
    public static Color Grey = new Color(0.47f, 0.47f, 0.47f);
    public static Color White = new Color(1f, 1f, 1f);

    public static string FormatWithColor(string text, Color color)
    {
        // Red becomes 0.87 × 255 = 221.85, which rounds to 222 (de), and 0 becomes 00, so the
        // result is "[de0000]text[-]".
        return string.Format("[{0:x2}{1:x2}{2:x2}]{3}[-]", ToByte(color.r), ToByte(color.g), ToByte(color.b), text);
    }

    private static int ToByte(float value)
    {
        // Clamping keeps every channel within 0 to 255, so it always fits in two hex digits.
        return (int)System.Math.Round(System.Math.Clamp(value, 0f, 1f) * 255);
    }
}
