/*
 * Supplies ready-made Color values: a table of opaque named ARGB colors, each built by OR-ing a
 * full alpha byte onto a 24-bit RGB literal, plus known-color entries for transparency and system
 * roles whose channels are resolved only when read. DefaultSystemColors holds two public mutable
 * fields that start as the known Window and WindowText colors. Color's known-color lookup consults
 * them, so assigning an ARGB color there changes what every known Window or WindowText color
 * reports. Their initializers read SystemColors, which makes that class initialize first.
 * ColorIndex only carries two integer constants.
 */
namespace SpreadsheetGear
{
public sealed class ColorIndex
{
    /// <summary>
    /// Both values are negative; the private constructor below leaves this class with no instances,
    /// only these constants.
    /// </summary>
    public const int Automatic = -1;
    public const int None = -2;

    private ColorIndex()
    {
    }
}

public sealed class Colors
{
    /// <summary>
    /// Expects rgb within 0..0xFFFFFF, since any higher bits would be ORed into the alpha byte.
    /// unchecked is needed because 0xFF000000 is a uint constant above int.MaxValue, so the cast
    /// yields a negative int with the top byte set. Example: 0xff0000 becomes 0xFFFF0000, which
    /// reads back as A 255, R 255, G 0, B 0.
    /// </summary>
    private static Color FromRGB(int rgb)
    {
        return Color.FromArgb(unchecked((int)0xFF000000) | rgb);
    }

    /// <summary>
    /// A known color, not an ARGB one, so its channels come from the graphics resolver on each read
    /// and it is unequal to FromArgb(0) under ==. Construction alone does not touch the resolver,
    /// so this initializer needs no graphics services.
    /// </summary>
    public static readonly Color Transparent = Color.FromKnownColor(Color.KnownColor.Transparent);

    public static readonly Color AliceBlue = FromRGB(0xf0f8ff);
    public static readonly Color AntiqueWhite = FromRGB(0xfaebd7);
    /// <summary>
    /// Same value as Cyan below; as both are ARGB colors, == and Equals treat them as one color.
    /// </summary>
    public static readonly Color Aqua = FromRGB(0x00ffff);
    public static readonly Color Aquamarine = FromRGB(0x7fffd4);
    public static readonly Color Azure = FromRGB(0xf0ffff);
    public static readonly Color Beige = FromRGB(0xf5f5dc);
    public static readonly Color Bisque = FromRGB(0xffe4c4);
    /// <summary>
    /// An ARGB color, so it is unequal to the known Black in SystemColors.ChartBorderLineAuto even
    /// if that resolves to the same channels.
    /// </summary>
    public static readonly Color Black = FromRGB(0x000000);
    public static readonly Color BlanchedAlmond = FromRGB(0xffebcd);
    public static readonly Color Blue = FromRGB(0x0000ff);
    public static readonly Color BlueViolet = FromRGB(0x8a2be2);
    public static readonly Color Brown = FromRGB(0xa52a2a);
    public static readonly Color BurlyWood = FromRGB(0xdeb887);
    public static readonly Color CadetBlue = FromRGB(0x5f9ea0);
    public static readonly Color Chartreuse = FromRGB(0x7fff00);
    public static readonly Color Chocolate = FromRGB(0xd2691e);
    public static readonly Color Coral = FromRGB(0xff7f50);
    public static readonly Color CornflowerBlue = FromRGB(0x6495ed);
    public static readonly Color Cornsilk = FromRGB(0xfff8dc);
    public static readonly Color Crimson = FromRGB(0xdc143c);
    public static readonly Color Cyan = FromRGB(0x00ffff);
    public static readonly Color DarkBlue = FromRGB(0x00008b);
    public static readonly Color DarkCyan = FromRGB(0x008b8b);
    public static readonly Color DarkGoldenrod = FromRGB(0xb8860b);
    public static readonly Color DarkGray = FromRGB(0xa9a9a9);
    public static readonly Color DarkGreen = FromRGB(0x006400);
    public static readonly Color DarkKhaki = FromRGB(0xbdb76b);
    public static readonly Color DarkMagenta = FromRGB(0x8b008b);
    public static readonly Color DarkOliveGreen = FromRGB(0x556b2f);
    public static readonly Color DarkOrange = FromRGB(0xff8c00);
    public static readonly Color DarkOrchid = FromRGB(0x9932cc);
    public static readonly Color DarkRed = FromRGB(0x8b0000);
    public static readonly Color DarkSalmon = FromRGB(0xe9967a);
    public static readonly Color DarkSeaGreen = FromRGB(0x8fbc8f);
    public static readonly Color DarkSlateBlue = FromRGB(0x483d8b);
    public static readonly Color DarkSlateGray = FromRGB(0x2f4f4f);
    public static readonly Color DarkTurquoise = FromRGB(0x00ced1);
    public static readonly Color DarkViolet = FromRGB(0x9400d3);
    public static readonly Color DeepPink = FromRGB(0xff1493);
    public static readonly Color DeepSkyBlue = FromRGB(0x00bfff);
    public static readonly Color DimGray = FromRGB(0x696969);
    public static readonly Color DodgerBlue = FromRGB(0x1e90ff);
    public static readonly Color FireBrick = FromRGB(0xb22222);
    public static readonly Color FloralWhite = FromRGB(0xfffaf0);
    public static readonly Color ForestGreen = FromRGB(0x228b22);
    /// <summary>
    /// Same value as Magenta, so the two compare equal.
    /// </summary>
    public static readonly Color Fuchsia = FromRGB(0xff00ff);
    public static readonly Color Gainsboro = FromRGB(0xdcdcdc);
    public static readonly Color GhostWhite = FromRGB(0xf8f8ff);
    public static readonly Color Gold = FromRGB(0xffd700);
    public static readonly Color Goldenrod = FromRGB(0xdaa520);
    public static readonly Color Gray = FromRGB(0x808080);
    public static readonly Color Green = FromRGB(0x008000);
    public static readonly Color GreenYellow = FromRGB(0xadff2f);
    public static readonly Color Honeydew = FromRGB(0xf0fff0);
    public static readonly Color HotPink = FromRGB(0xff69b4);
    public static readonly Color IndianRed = FromRGB(0xcd5c5c);
    public static readonly Color Indigo = FromRGB(0x4b0082);
    public static readonly Color Ivory = FromRGB(0xfffff0);
    public static readonly Color Khaki = FromRGB(0xf0e68c);
    public static readonly Color Lavender = FromRGB(0xe6e6fa);
    public static readonly Color LavenderBlush = FromRGB(0xfff0f5);
    public static readonly Color LawnGreen = FromRGB(0x7cfc00);
    public static readonly Color LemonChiffon = FromRGB(0xfffacd);
    public static readonly Color LightBlue = FromRGB(0xadd8e6);
    public static readonly Color LightCoral = FromRGB(0xf08080);
    public static readonly Color LightCyan = FromRGB(0xe0ffff);
    public static readonly Color LightGoldenrodYellow = FromRGB(0xfafad2);
    public static readonly Color LightGreen = FromRGB(0x90ee90);
    public static readonly Color LightGray = FromRGB(0xd3d3d3);
    public static readonly Color LightPink = FromRGB(0xffb6c1);
    public static readonly Color LightSalmon = FromRGB(0xffa07a);
    public static readonly Color LightSeaGreen = FromRGB(0x20b2aa);
    public static readonly Color LightSkyBlue = FromRGB(0x87cefa);
    public static readonly Color LightSlateGray = FromRGB(0x778899);
    public static readonly Color LightSteelBlue = FromRGB(0xb0c4de);
    public static readonly Color LightYellow = FromRGB(0xffffe0);
    public static readonly Color Lime = FromRGB(0x00ff00);
    public static readonly Color LimeGreen = FromRGB(0x32cd32);
    public static readonly Color Linen = FromRGB(0xfaf0e6);
    public static readonly Color Magenta = FromRGB(0xff00ff);
    public static readonly Color Maroon = FromRGB(0x800000);
    public static readonly Color MediumAquamarine = FromRGB(0x66cdaa);
    public static readonly Color MediumBlue = FromRGB(0x0000cd);
    public static readonly Color MediumOrchid = FromRGB(0xba55d3);
    public static readonly Color MediumPurple = FromRGB(0x9370db);
    public static readonly Color MediumSeaGreen = FromRGB(0x3cb371);
    public static readonly Color MediumSlateBlue = FromRGB(0x7b68ee);
    public static readonly Color MediumSpringGreen = FromRGB(0x00fa9a);
    public static readonly Color MediumTurquoise = FromRGB(0x48d1cc);
    public static readonly Color MediumVioletRed = FromRGB(0xc71585);
    public static readonly Color MidnightBlue = FromRGB(0x191970);
    public static readonly Color MintCream = FromRGB(0xf5fffa);
    public static readonly Color MistyRose = FromRGB(0xffe4e1);
    public static readonly Color Moccasin = FromRGB(0xffe4b5);
    public static readonly Color NavajoWhite = FromRGB(0xffdead);
    public static readonly Color Navy = FromRGB(0x000080);
    public static readonly Color OldLace = FromRGB(0xfdf5e6);
    public static readonly Color Olive = FromRGB(0x808000);
    public static readonly Color OliveDrab = FromRGB(0x6b8e23);
    public static readonly Color Orange = FromRGB(0xffa500);
    public static readonly Color OrangeRed = FromRGB(0xff4500);
    public static readonly Color Orchid = FromRGB(0xda70d6);
    public static readonly Color PaleGoldenrod = FromRGB(0xeee8aa);
    public static readonly Color PaleGreen = FromRGB(0x98fb98);
    public static readonly Color PaleTurquoise = FromRGB(0xafeeee);
    public static readonly Color PaleVioletRed = FromRGB(0xdb7093);
    public static readonly Color PapayaWhip = FromRGB(0xffefd5);
    public static readonly Color PeachPuff = FromRGB(0xffdab9);
    public static readonly Color Peru = FromRGB(0xcd853f);
    public static readonly Color Pink = FromRGB(0xffc0cb);
    public static readonly Color Plum = FromRGB(0xdda0dd);
    public static readonly Color PowderBlue = FromRGB(0xb0e0e6);
    public static readonly Color Purple = FromRGB(0x800080);
    public static readonly Color Red = FromRGB(0xff0000);
    public static readonly Color RosyBrown = FromRGB(0xbc8f8f);
    public static readonly Color RoyalBlue = FromRGB(0x4169e1);
    public static readonly Color SaddleBrown = FromRGB(0x8b4513);
    public static readonly Color Salmon = FromRGB(0xfa8072);
    public static readonly Color SandyBrown = FromRGB(0xf4a460);
    public static readonly Color SeaGreen = FromRGB(0x2e8b57);
    public static readonly Color Seashell = FromRGB(0xfff5ee);
    public static readonly Color Sienna = FromRGB(0xa0522d);
    public static readonly Color Silver = FromRGB(0xc0c0c0);
    public static readonly Color SkyBlue = FromRGB(0x87ceeb);
    public static readonly Color SlateBlue = FromRGB(0x6a5acd);
    public static readonly Color SlateGray = FromRGB(0x708090);
    public static readonly Color Snow = FromRGB(0xfffafa);
    public static readonly Color SpringGreen = FromRGB(0x00ff7f);
    public static readonly Color SteelBlue = FromRGB(0x4682b4);
    public static readonly Color Tan = FromRGB(0xd2b48c);
    public static readonly Color Teal = FromRGB(0x008080);
    public static readonly Color Thistle = FromRGB(0xd8bfd8);
    public static readonly Color Tomato = FromRGB(0xff6347);
    public static readonly Color Turquoise = FromRGB(0x40e0d0);
    public static readonly Color Violet = FromRGB(0xee82ee);
    public static readonly Color Wheat = FromRGB(0xf5deb3);
    /// <summary>
    /// ToArgb gives 0xFFFFFFFF, which is -1 as an int.
    /// </summary>
    public static readonly Color White = FromRGB(0xffffff);
    public static readonly Color WhiteSmoke = FromRGB(0xf5f5f5);
    public static readonly Color Yellow = FromRGB(0xffff00);
    public static readonly Color YellowGreen = FromRGB(0x9acd32);

    /// <summary>
    /// With no flags set, IsEmpty is true, ToArgb and every channel give 0, and ToString gives
    /// Color [Empty]. It is unequal to Transparent under ==, though both pass IsEmptyOrTransparent.
    /// </summary>
    internal static readonly Color Empty = default(Color);
}

/// <summary>
/// These fields are not readonly, so callers may replace them. Color's lookup honours a replacement
/// only when it is not a known color; a known color here leaves Window and WindowText to the
/// graphics resolver.
/// </summary>
public sealed class DefaultSystemColors
{
    /// <summary>
    /// Reading SystemColors.Window here runs SystemColors' static initializers first, so the field
    /// starts as the known Window color rather than Empty.
    /// </summary>
    public static Color Window = SystemColors.Window;
    public static Color WindowText = SystemColors.WindowText;
}

/// <summary>
/// Each entry is a known color created without resolving its channels. Several share an enum value
/// and so compare equal: ChartBorderLine, InfoFG and WindowText, and also ChartBackground and
/// Window.
/// </summary>
public sealed class SystemColors
{
    /// <summary>
    /// Known Window and WindowText colors resolve through DefaultSystemColors first, so
    /// ChartBackground, ChartBorderLine and InfoFG also follow any ARGB replacement assigned there.
    /// </summary>
    public static readonly Color Window = Color.FromKnownColor(Color.KnownColor.Window);
    public static readonly Color WindowText = Color.FromKnownColor(Color.KnownColor.WindowText);
    /// <summary>
    /// Resolved by the graphics resolver directly, since only Window and WindowText have a
    /// replacement path.
    /// </summary>
    internal static readonly Color ButtonFace = Color.FromKnownColor(Color.KnownColor.ButtonFace);
    internal static readonly Color ChartBorderLine = Color.FromKnownColor(Color.KnownColor.WindowText);
    internal static readonly Color ChartBackground = Color.FromKnownColor(Color.KnownColor.Window);
    /// <summary>
    /// Known Black lies outside the system-color range, so IsSystemColor is false for it, unlike
    /// every other entry here.
    /// </summary>
    internal static readonly Color ChartBorderLineAuto = Color.FromKnownColor(Color.KnownColor.Black);
    internal static readonly Color Control = Color.FromKnownColor(Color.KnownColor.Control);
    internal static readonly Color Highlight = Color.FromKnownColor(Color.KnownColor.Highlight);
    internal static readonly Color HighlightText = Color.FromKnownColor(Color.KnownColor.HighlightText);
    internal static readonly Color InfoBG = Color.FromKnownColor(Color.KnownColor.Info);
    internal static readonly Color InfoFG = Color.FromKnownColor(Color.KnownColor.WindowText);
}

}
