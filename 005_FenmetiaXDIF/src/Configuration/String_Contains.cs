using System;

namespace Fenmetia.Insight.Configuration
{
    /// <summary>
    /// String search with a chosen comparison.
    /// </summary>
    public static class String_Contains
    {
        public static bool Contains(string source, string value, StringComparison comparisonType)
        {
            return source.IndexOf(value, comparisonType) >= 0;
        }
    }
}
