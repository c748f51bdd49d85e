/// <summary>
/// Turns byte arrays, char arrays, 16-bit values packed in bytes, strings and doubles into 32-bit
/// int hash codes, and merges several ints into one. Each routine is built on ScrambleInt, a
/// multiply-then-add step on int. The array routines seed a running value from the element count,
/// fold the elements in blocks of four, and finish a tail of 0 to 3 elements with a switch. The
/// whole-array entry points forward to their Range forms with offset 0. The double hashes split the
/// 64-bit value from DoubleMath.ᜈ into halves and pass them to the Combine helpers; no state is
/// kept.
/// </summary>
internal class HashHelper
{
    internal static int HashBytes(byte[] data)
    {
        // Reading data.Length throws on a null array before any hashing starts.
        return HashHelper.HashBytesRange(data, 0, data.Length);
    }

    internal static int HashBytesRange(byte[] data, int offset, int count)
    {
        // Seeding with the count separates inputs that differ only in length; for example, count 6
        // starts x at 12351.
        int x = count + 12345;
        int end = offset + count;
        // Each full block packs four bytes into one int with shifts and adds it to the scrambled
        // running value. With count 6, one block runs and offset moves on by 4, which leaves 2
        // bytes for the tail switch.
        while (offset + 4 <= end)
        {
            x = HashHelper.ScrambleInt(x) + (data[offset + 0] << 16) + (data[offset + 1] << 12) + (data[offset + 2] << 8) + data[offset + 3];
            offset += 4;
        }

        int remaining = end - offset;
        // remaining is 0 to 3 here. The default branch covers 0 and still scrambles once, whereas
        // HashCharsRange and MixBytesRange return x unchanged on an empty tail.
        switch (remaining)
        {
            case 1:
                return HashHelper.ScrambleInt(HashHelper.ScrambleInt(x) + data[offset]);
            case 2:
                return HashHelper.ScrambleInt(HashHelper.ScrambleInt(x) + (data[offset] << 16) + data[offset + 1]);
            case 3:
                return HashHelper.ScrambleInt(HashHelper.ScrambleInt(x) + (data[offset] << 16) + (data[offset + 1] << 8) + data[offset + 2]);
            default:
                return HashHelper.ScrambleInt(x);
        }
    }

    internal static int HashChars(char[] data)
    {
        return HashHelper.HashCharsRange(data, 0, data.Length);
    }

    internal static int HashCharsRange(char[] data, int offset, int count)
    {
        int x = count + 12345;
        int end = offset + count;
        while (offset + 4 <= end)
        {
            // Unlike HashBytesRange, each element is added and then scrambled in turn, so a block
            // costs four scrambles.
            x = HashHelper.ScrambleInt(HashHelper.ScrambleInt(HashHelper.ScrambleInt(HashHelper.ScrambleInt(x + data[offset + 0]) + data[offset + 1]) + data[offset + 2]) + data[offset + 3]);
            offset += 4;
        }

        int remaining = end - offset;
        switch (remaining)
        {
            case 1:
                return HashHelper.ScrambleInt(x + data[offset]);
            case 2:
                return HashHelper.ScrambleInt(HashHelper.ScrambleInt(x + data[offset]) + data[offset + 1]);
            case 3:
                return HashHelper.ScrambleInt(HashHelper.ScrambleInt(HashHelper.ScrambleInt(x + data[offset]) + data[offset + 1]) + data[offset + 2]);
            default:
                return x;
        }
    }

    /// <summary>
    /// Same steps as HashCharsRange, but over bytes, so a byte array and a char array holding equal
    /// code values give the same result.
    /// </summary>
    internal static int MixBytesRange(byte[] data, int offset, int count)
    {
        int x = count + 12345;
        int end = offset + count;
        while (offset + 4 <= end)
        {
            x = HashHelper.ScrambleInt(HashHelper.ScrambleInt(HashHelper.ScrambleInt(HashHelper.ScrambleInt(x + data[offset + 0]) + data[offset + 1]) + data[offset + 2]) + data[offset + 3]);
            offset += 4;
        }

        int remaining = end - offset;
        switch (remaining)
        {
            case 1:
                return HashHelper.ScrambleInt(x + data[offset]);
            case 2:
                return HashHelper.ScrambleInt(HashHelper.ScrambleInt(x + data[offset]) + data[offset + 1]);
            case 3:
                return HashHelper.ScrambleInt(HashHelper.ScrambleInt(HashHelper.ScrambleInt(x + data[offset]) + data[offset + 1]) + data[offset + 2]);
            default:
                return x;
        }
    }

    /// <summary>
    /// Reads two bytes as an unsigned little-endian 16-bit value, low byte first.
    /// </summary>
    private static int ReadShort(byte[] data, int offset)
    {
        return data[offset + 0] | (data[offset + 1] << 8);
    }

    /// <summary>
    /// count is a number of 16-bit values, not bytes: the byte end is offset + count * 2, so the
    /// tail is 0, 2, 4 or 6 bytes. For example, count 3 covers 6 bytes, no 8-byte block runs, and
    /// case 6 reads three values.
    /// </summary>
    internal static int HashShortBytesRange(byte[] data, int offset, int count)
    {
        int x = count + 12345;
        int end = offset + (count * 2);
        while (offset + 8 <= end)
        {
            x = HashHelper.ScrambleInt(HashHelper.ScrambleInt(HashHelper.ScrambleInt(HashHelper.ScrambleInt(x + HashHelper.ReadShort(data, offset + 0)) + HashHelper.ReadShort(data, offset + 2)) + HashHelper.ReadShort(data, offset + 4)) + HashHelper.ReadShort(data, offset + 6));
            offset += 8;
        }

        int remaining = end - offset;
        switch (remaining)
        {
            case 2:
                return HashHelper.ScrambleInt(x + HashHelper.ReadShort(data, offset));
            case 4:
                return HashHelper.ScrambleInt(HashHelper.ScrambleInt(x + HashHelper.ReadShort(data, offset)) + HashHelper.ReadShort(data, offset + 2));
            case 6:
                return HashHelper.ScrambleInt(HashHelper.ScrambleInt(HashHelper.ScrambleInt(x + HashHelper.ReadShort(data, offset)) + HashHelper.ReadShort(data, offset + 2)) + HashHelper.ReadShort(data, offset + 4));
            default:
                return x;
        }
    }

    internal static int HashCharRange(char[] data, int offset, int count)
    {
        int x = count + 12345;
        int end = offset + count;
        // Each char is passed through ᜏ on CodeMap.ᝠ, and the mapped value, not data[offset]
        // itself, is what gets added before scrambling.
        CodeMap map = CodeMap.ᝠ;
        while (offset < end)
        {
            x = HashHelper.ScrambleInt(x + map.ᜏ(data[offset++]));
        }

        return x;
    }

    internal static int HashString(string text)
    {
        // Seeds with the plain length, without the 12345 that the range hashes add; an empty
        // string skips the loop and returns 0.
        int x = text.Length;
        CodeMap map = CodeMap.ᝠ;
        for (int i = 0; i < text.Length; i++)
        {
            x = HashHelper.ScrambleInt(x + map.ᜏ(text[i]));
        }

        return x;
    }

    internal static int ScrambleInt(int value)
    {
        // Int multiplication wraps in the default unchecked context. For example, 0 maps to 12345
        // and 1 maps to 1103527590.
        return (1103515245 * value) + 12345;
    }

    /// <summary>
    /// Scrambles each argument on its own and then sums, so argument order does not matter:
    /// CombineTwo(a, b) equals CombineTwo(b, a). The same holds for the three-, four- and
    /// five-argument forms.
    /// </summary>
    internal static int CombineTwo(int first, int second)
    {
        return HashHelper.ScrambleInt(first) + HashHelper.ScrambleInt(second);
    }

    internal static int CombineThree(int first, int second, int third)
    {
        return HashHelper.ScrambleInt(first) + HashHelper.ScrambleInt(second) + HashHelper.ScrambleInt(third);
    }

    internal static int CombineFour(int first, int second, int third, int fourth)
    {
        return HashHelper.ScrambleInt(first) + HashHelper.ScrambleInt(second) + HashHelper.ScrambleInt(third) + HashHelper.ScrambleInt(fourth);
    }

    internal static int CombineFive(int first, int second, int third, int fourth, int fifth)
    {
        return HashHelper.ScrambleInt(first) + HashHelper.ScrambleInt(second) + HashHelper.ScrambleInt(third) + HashHelper.ScrambleInt(fourth) + HashHelper.ScrambleInt(fifth);
    }

    internal static int HashDoubleWithSeed(int seed, ref double value)
    {
        // The 64-bit value from DoubleMath.ᜈ is split into its high and low 32-bit halves, and
        // both are combined with the seed.
        ulong x = (ulong)DoubleMath.ᜈ(value);
        return HashHelper.CombineThree(seed, (int)(uint)(x >> 32), (int)(uint)x);
    }

    /// <summary>
    /// Same split as HashDoubleWithSeed but without a seed; value is passed by ref and only read.
    /// </summary>
    internal static int HashDouble(ref double value)
    {
        ulong x = (ulong)DoubleMath.ᜈ(value);
        return HashHelper.CombineTwo((int)(uint)(x >> 32), (int)(uint)x);
    }

    /// <summary>
    /// The private constructor stops instances from being created, since every member is static.
    /// </summary>
    private HashHelper()
    {
    }
}
