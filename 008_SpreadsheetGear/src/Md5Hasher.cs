/*
 * Computes MD5 digests in two ways. ComputeHash hands a prefix of an array to the platform's MD5
 * provider. ComputeDigest runs the algorithm by hand, in place, over a caller-supplied buffer.
 * PaddedLength gives the size that buffer must have. ComputeDigest then writes the padding and
 * length field into that buffer and processes it in 64-byte blocks through the four round helpers
 * F, G, H and I. Each helper has a three-argument bitwise form and a seven-argument step form.
 */
using System.Security.Cryptography;

internal class Md5Hasher
{
    private const int BlockSize = 64;

    private const int LengthFieldSize = 8;

    /// <summary>
    /// Size in bytes of ComputeDigest's output: four 32-bit state words of four bytes each.
    /// </summary>
    internal const int DigestLength = 16;

    /// <summary>
    /// Returns the smallest size of the form 56 + 64k that exceeds length, plus 8 for the length
    /// field. For example, length 0 or 55 gives 64, and length 56 gives 128, since the 0x80 marker
    /// then no longer fits before the length field.
    /// </summary>
    internal static int PaddedLength(int length)
    {
        int num = 56;
        while (num <= length)
        {
            num += 64;
        }
        return num + 8;
    }

    /// <summary>
    /// One MD5 step: adds a, the mixed value of b, c and d, the message word x and the constant t
    /// (all wrapping mod 2^32), rotates the sum left by s bits, then adds b.
    /// </summary>
    private static uint F(uint a, uint b, uint c, uint d, uint x, int s, uint t)
    {
        uint num = a + F(b, c, d) + x + t;
        // Left rotation built from two shifts. The s values passed in all lie between 4 and 23, so
        // both shift counts stay within 1..31.
        return b + (num << s | num >> (32 - s));
    }

    private static uint G(uint a, uint b, uint c, uint d, uint x, int s, uint t)
    {
        uint num = a + G(b, c, d) + x + t;
        return b + (num << s | num >> (32 - s));
    }

    private static uint H(uint a, uint b, uint c, uint d, uint x, int s, uint t)
    {
        uint num = a + H(b, c, d) + x + t;
        return b + (num << s | num >> (32 - s));
    }

    private static uint I(uint a, uint b, uint c, uint d, uint x, int s, uint t)
    {
        uint num = a + I(b, c, d) + x + t;
        return b + (num << s | num >> (32 - s));
    }

    internal Md5Hasher()
    {
    }

    /// <summary>
    /// Hashes bytes 0..length-1 of data with the platform provider and returns a new 16-byte array;
    /// bytes past length are ignored.
    /// </summary>
    internal byte[] ComputeHash(byte[] data, int length)
    {
        MD5CryptoServiceProvider md5CryptoServiceProvider = new MD5CryptoServiceProvider();
        return md5CryptoServiceProvider.ComputeHash(data, 0, length);
    }

    /// <summary>
    /// Requires buffer to hold the message in its first length bytes and to have a length that is a
    /// multiple of 64 and at least length + 9, as PaddedLength(length) gives; otherwise the
    /// indexing below throws. The padding overwrites the buffer past length.
    /// </summary>
    internal byte[] ComputeDigest(byte[] digest, byte[] buffer, int length)
    {
        // A non-null digest is reused and filled from index 0, so it needs at least 16 bytes; null
        // gets a fresh array.
        digest = ((digest == null) ? new byte[DigestLength] : digest);
        int bufferLength = buffer.Length;
        // Marks the message end with a single 1 bit followed by zero bits.
        buffer[length] = 128;
        // Zero-fills up to the last 8 bytes, which hold the bit length. Stale data there would
        // change the hash.
        for (int i = length + 1; i < bufferLength - 8; i++)
        {
            buffer[i] = 0;
        }
        // Multiplying by 8L widens to 64 bits before the multiply, so large lengths don't overflow
        // int. For example, length 3 gives 24.
        long bitLength = length * 8L;
        // Writes the bit length low byte first into the final 8 bytes.
        for (int j = 0; j < 8; j++)
        {
            buffer[bufferLength - 8 + j] = (byte)(bitLength >> j * 8);
        }
        // Starting chaining values of the MD5 state; they are updated after every block.
        uint h0 = 1732584193U;
        uint h1 = 4023233417U;
        uint h2 = 2562383102U;
        uint h3 = 271733878U;
        // Each pass consumes one 64-byte block, which is why the buffer length must be a multiple
        // of 64.
        for (int offset = 0; offset < bufferLength; offset += 64)
        {
            // Reads sixteen 32-bit message words little-endian. For example, bytes 01 02 03 04
            // give 0x04030201.
            uint x0 = buffer[offset] | (uint)buffer[offset + 1] << 8 | (uint)buffer[offset + 2] << 16 | (uint)buffer[offset + 3] << 24;
            uint x1 = buffer[offset + 4] | (uint)buffer[offset + 5] << 8 | (uint)buffer[offset + 6] << 16 | (uint)buffer[offset + 7] << 24;
            uint x2 = buffer[offset + 8] | (uint)buffer[offset + 9] << 8 | (uint)buffer[offset + 10] << 16 | (uint)buffer[offset + 11] << 24;
            uint x3 = buffer[offset + 12] | (uint)buffer[offset + 13] << 8 | (uint)buffer[offset + 14] << 16 | (uint)buffer[offset + 15] << 24;
            uint x4 = buffer[offset + 16] | (uint)buffer[offset + 17] << 8 | (uint)buffer[offset + 18] << 16 | (uint)buffer[offset + 19] << 24;
            uint x5 = buffer[offset + 20] | (uint)buffer[offset + 21] << 8 | (uint)buffer[offset + 22] << 16 | (uint)buffer[offset + 23] << 24;
            uint x6 = buffer[offset + 24] | (uint)buffer[offset + 25] << 8 | (uint)buffer[offset + 26] << 16 | (uint)buffer[offset + 27] << 24;
            uint x7 = buffer[offset + 28] | (uint)buffer[offset + 29] << 8 | (uint)buffer[offset + 30] << 16 | (uint)buffer[offset + 31] << 24;
            uint x8 = buffer[offset + 32] | (uint)buffer[offset + 33] << 8 | (uint)buffer[offset + 34] << 16 | (uint)buffer[offset + 35] << 24;
            uint x9 = buffer[offset + 36] | (uint)buffer[offset + 37] << 8 | (uint)buffer[offset + 38] << 16 | (uint)buffer[offset + 39] << 24;
            uint x10 = buffer[offset + 40] | (uint)buffer[offset + 41] << 8 | (uint)buffer[offset + 42] << 16 | (uint)buffer[offset + 43] << 24;
            uint x11 = buffer[offset + 44] | (uint)buffer[offset + 45] << 8 | (uint)buffer[offset + 46] << 16 | (uint)buffer[offset + 47] << 24;
            uint x12 = buffer[offset + 48] | (uint)buffer[offset + 49] << 8 | (uint)buffer[offset + 50] << 16 | (uint)buffer[offset + 51] << 24;
            uint x13 = buffer[offset + 52] | (uint)buffer[offset + 53] << 8 | (uint)buffer[offset + 54] << 16 | (uint)buffer[offset + 55] << 24;
            uint x14 = buffer[offset + 56] | (uint)buffer[offset + 57] << 8 | (uint)buffer[offset + 58] << 16 | (uint)buffer[offset + 59] << 24;
            uint x15 = buffer[offset + 60] | (uint)buffer[offset + 61] << 8 | (uint)buffer[offset + 62] << 16 | (uint)buffer[offset + 63] << 24;
            // Working copies let the block's result be added to the state it started from.
            uint a = h0;
            uint b = h1;
            uint c = h2;
            uint d = h3;
            // Four rounds of sixteen steps follow. The a, d, c, b targets rotate each step, and
            // each round uses its own mixing function, word order and shift amounts.
            a = Md5Hasher.F(a, b, c, d, x0, 7, 3614090360U);
            d = Md5Hasher.F(d, a, b, c, x1, 12, 3905402710U);
            c = Md5Hasher.F(c, d, a, b, x2, 17, 606105819U);
            b = Md5Hasher.F(b, c, d, a, x3, 22, 3250441966U);
            a = Md5Hasher.F(a, b, c, d, x4, 7, 4118548399U);
            d = Md5Hasher.F(d, a, b, c, x5, 12, 1200080426U);
            c = Md5Hasher.F(c, d, a, b, x6, 17, 2821735955U);
            b = Md5Hasher.F(b, c, d, a, x7, 22, 4249261313U);
            a = Md5Hasher.F(a, b, c, d, x8, 7, 1770035416U);
            d = Md5Hasher.F(d, a, b, c, x9, 12, 2336552879U);
            c = Md5Hasher.F(c, d, a, b, x10, 17, 4294925233U);
            b = Md5Hasher.F(b, c, d, a, x11, 22, 2304563134U);
            a = Md5Hasher.F(a, b, c, d, x12, 7, 1804603682U);
            d = Md5Hasher.F(d, a, b, c, x13, 12, 4254626195U);
            c = Md5Hasher.F(c, d, a, b, x14, 17, 2792965006U);
            b = Md5Hasher.F(b, c, d, a, x15, 22, 1236535329U);
            a = Md5Hasher.G(a, b, c, d, x1, 5, 4129170786U);
            d = Md5Hasher.G(d, a, b, c, x6, 9, 3225465664U);
            c = Md5Hasher.G(c, d, a, b, x11, 14, 643717713U);
            b = Md5Hasher.G(b, c, d, a, x0, 20, 3921069994U);
            a = Md5Hasher.G(a, b, c, d, x5, 5, 3593408605U);
            d = Md5Hasher.G(d, a, b, c, x10, 9, 38016083U);
            c = Md5Hasher.G(c, d, a, b, x15, 14, 3634488961U);
            b = Md5Hasher.G(b, c, d, a, x4, 20, 3889429448U);
            a = Md5Hasher.G(a, b, c, d, x9, 5, 568446438U);
            d = Md5Hasher.G(d, a, b, c, x14, 9, 3275163606U);
            c = Md5Hasher.G(c, d, a, b, x3, 14, 4107603335U);
            b = Md5Hasher.G(b, c, d, a, x8, 20, 1163531501U);
            a = Md5Hasher.G(a, b, c, d, x13, 5, 2850285829U);
            d = Md5Hasher.G(d, a, b, c, x2, 9, 4243563512U);
            c = Md5Hasher.G(c, d, a, b, x7, 14, 1735328473U);
            b = Md5Hasher.G(b, c, d, a, x12, 20, 2368359562U);
            a = Md5Hasher.H(a, b, c, d, x5, 4, 4294588738U);
            d = Md5Hasher.H(d, a, b, c, x8, 11, 2272392833U);
            c = Md5Hasher.H(c, d, a, b, x11, 16, 1839030562U);
            b = Md5Hasher.H(b, c, d, a, x14, 23, 4259657740U);
            a = Md5Hasher.H(a, b, c, d, x1, 4, 2763975236U);
            d = Md5Hasher.H(d, a, b, c, x4, 11, 1272893353U);
            c = Md5Hasher.H(c, d, a, b, x7, 16, 4139469664U);
            b = Md5Hasher.H(b, c, d, a, x10, 23, 3200236656U);
            a = Md5Hasher.H(a, b, c, d, x13, 4, 681279174U);
            d = Md5Hasher.H(d, a, b, c, x0, 11, 3936430074U);
            c = Md5Hasher.H(c, d, a, b, x3, 16, 3572445317U);
            b = Md5Hasher.H(b, c, d, a, x6, 23, 76029189U);
            a = Md5Hasher.H(a, b, c, d, x9, 4, 3654602809U);
            d = Md5Hasher.H(d, a, b, c, x12, 11, 3873151461U);
            c = Md5Hasher.H(c, d, a, b, x15, 16, 530742520U);
            b = Md5Hasher.H(b, c, d, a, x2, 23, 3299628645U);
            a = Md5Hasher.I(a, b, c, d, x0, 6, 4096336452U);
            d = Md5Hasher.I(d, a, b, c, x7, 10, 1126891415U);
            c = Md5Hasher.I(c, d, a, b, x14, 15, 2878612391U);
            b = Md5Hasher.I(b, c, d, a, x5, 21, 4237533241U);
            a = Md5Hasher.I(a, b, c, d, x12, 6, 1700485571U);
            d = Md5Hasher.I(d, a, b, c, x3, 10, 2399980690U);
            c = Md5Hasher.I(c, d, a, b, x10, 15, 4293915773U);
            b = Md5Hasher.I(b, c, d, a, x1, 21, 2240044497U);
            a = Md5Hasher.I(a, b, c, d, x8, 6, 1873313359U);
            d = Md5Hasher.I(d, a, b, c, x15, 10, 4264355552U);
            c = Md5Hasher.I(c, d, a, b, x6, 15, 2734768916U);
            b = Md5Hasher.I(b, c, d, a, x13, 21, 1309151649U);
            a = Md5Hasher.I(a, b, c, d, x4, 6, 4149444226U);
            d = Md5Hasher.I(d, a, b, c, x11, 10, 3174756917U);
            c = Md5Hasher.I(c, d, a, b, x2, 15, 718787259U);
            b = Md5Hasher.I(b, c, d, a, x9, 21, 3951481745U);
            // Adding the block result to the prior state, mod 2^32, chains the blocks so the last
            // state depends on all of them.
            h0 = a + h0;
            h1 = b + h1;
            h2 = c + h2;
            h3 = d + h3;
        }
        // Serializes h0 through h3 little-endian, four bytes each, filling digest[0..15].
        int position = 0;
        for (int l = 0; l < 4; l++)
        {
            digest[position++] = (byte)(h0 >> l * 8);
        }
        for (int l = 0; l < 4; l++)
        {
            digest[position++] = (byte)(h1 >> l * 8);
        }
        for (int l = 0; l < 4; l++)
        {
            digest[position++] = (byte)(h2 >> l * 8);
        }
        for (int l = 0; l < 4; l++)
        {
            digest[position++] = (byte)(h3 >> l * 8);
        }
        return digest;
    }

    /// <summary>
    /// Bitwise select: where x has a 1, take y's bit; otherwise take z's bit.
    /// </summary>
    private static uint F(uint x, uint y, uint z)
    {
        return (x & y) | (~x & z);
    }

    /// <summary>
    /// Bitwise select driven by z: where z has a 1, take x's bit; otherwise take y's bit.
    /// </summary>
    private static uint G(uint x, uint y, uint z)
    {
        return (x & z) | (y & ~z);
    }

    /// <summary>
    /// Bitwise parity of the three words.
    /// </summary>
    private static uint H(uint x, uint y, uint z)
    {
        return x ^ y ^ z;
    }

    /// <summary>
    /// Mixes y with x ORed with the complement of z.
    /// </summary>
    private static uint I(uint x, uint y, uint z)
    {
        return y ^ (x | ~z);
    }
}
