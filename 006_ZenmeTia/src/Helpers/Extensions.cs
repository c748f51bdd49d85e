/*
 * Splits a string into consecutive pieces of a fixed length; the last piece may be shorter.
 */
namespace ZenmeTia.Helpers
{
    using System;
    using System.Collections.Generic;

    internal static class Extensions
    {
        /// <summary>
        /// Being an iterator, it runs the argument checks only when enumeration starts; "abcdefg"
        /// with 3 yields abc, def and g, and an empty string yields nothing.
        /// </summary>
        public static IEnumerable<string> SplitInParts(this string s, int partLength)
        {
            if (s == null)
            {
                throw new ArgumentNullException(nameof(s));
            }

            if (partLength <= 0)
            {
                throw new ArgumentException("Part length has to be positive.", nameof(partLength));
            }

            for (var i = 0; i < s.Length; i += partLength)
            {
                yield return s.Substring(i, Math.Min(partLength, s.Length - i));
            }
        }
    }
}
