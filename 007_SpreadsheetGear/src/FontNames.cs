using System.Drawing;

/// <summary>
/// Font family names the workbook set picks its default font from. The Japanese default is the
/// installed MS PGothic family under its Japanese name, read from the font itself; where that
/// font is not installed, the family name the code uses elsewhere stands.
/// </summary>
internal static class FontNames
{
    internal static readonly string ᜀ = JapaneseName("MS PGothic");

    private static string JapaneseName(string family)
    {
        try
        {
            using (FontFamily font = new FontFamily(family))
                return font.GetName(1041);
        }
        catch
        {
            return family;
        }
    }
}
