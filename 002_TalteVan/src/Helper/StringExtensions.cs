using Microsoft.VisualBasic;

namespace TalteVan
{
    /// <summary>The string functions the code calls on strings: Left and InStr, 1-based as in Visual Basic.</summary>
    internal static class StringExtensions
    {
        internal static string Left(this string value, int length)
        {
            return Strings.Left(value, length);
        }

        internal static int InStr(this string value, string find)
        {
            return Strings.InStr(value, find);
        }
    }
}
