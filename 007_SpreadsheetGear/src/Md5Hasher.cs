/*
 * Produces 16-byte digests of byte data in two ways: ComputeDigest hands the bytes to the
 * framework's MD5 provider, while FinalizeDigest pads a caller-supplied buffer and runs its own
 * 64-byte block compression over it. For the second path, a caller sizes the buffer with
 * GetPaddedLength, copies its data into the front, then calls FinalizeDigest, which writes padding
 * into that same buffer before hashing it. The four round helpers each fold one message word into
 * one state word through their own mixing function. The class keeps no state between calls.
 */
using SpreadsheetGear.Shapes;
using System;
using System.Windows.Forms;
using System.Security;
using System.Security.Cryptography;

internal class Md5Hasher
{
	/// <summary>
	/// Adds the mixed value, the message word and the constant to a, rotates the 32-bit sum left by
	/// shift, and adds b; uint arithmetic wraps modulo 2^32. The shifts used here lie between 4 and
	/// 23, so both shift counts in the rotate stay within 1 to 31.
	/// </summary>
	private static uint Round1(uint a, uint b, uint c, uint d, uint x, int shift, uint constant)
	{
		uint o = a + F(b, c, d) + x + constant;
		o = b + ((o << shift) | (o >> (32 - shift)));
		return o;
	}
	/// <summary>
	/// Same step as Round1 but mixes with G.
	/// </summary>
	private static uint Round2(uint a, uint b, uint c, uint d, uint x, int shift, uint constant)
	{
		uint o = a + G(b, c, d) + x + constant;
		o = b + ((o << shift) | (o >> (32 - shift)));
		return o;
	}
	/// <summary>
	/// Same step as Round1 but mixes with H.
	/// </summary>
	private static uint Round3(uint a, uint b, uint c, uint d, uint x, int shift, uint constant)
	{
		uint o = a + H(b, c, d) + x + constant;
		o = b + ((o << shift) | (o >> (32 - shift)));
		return o;
	}
	/// <summary>
	/// Same step as Round1 but mixes with I.
	/// </summary>
	private static uint Round4(uint a, uint b, uint c, uint d, uint x, int shift, uint constant)
	{
		uint o = a + I(b, c, d) + x + constant;
		o = b + ((o << shift) | (o >> (32 - shift)));
		return o;
	}
	private const int BlockSize = 64;
	private const int LengthFieldSize = 8;
	/// <summary>
	/// 16 bytes, enough for the four 32-bit state words written out at the end of FinalizeDigest.
	/// </summary>
	internal const int DigestSize = (LengthFieldSize * 2);

	/// <summary>
	/// Returns the smallest multiple of 64 that still leaves at least one byte after the data, for
	/// the 0x80 marker, plus the 8-byte length field. For example, lengths 0 and 55 give 64, while
	/// 56 gives 128 because 56 + 1 + 8 exceeds 64.
	/// </summary>
	internal static int GetPaddedLength(int length)
	{
		int 
			padded = BlockSize - LengthFieldSize;
		while (length >= padded)
			padded += BlockSize;

		return padded + LengthFieldSize;
	}

	internal Md5Hasher()
	{
	}

	/// <summary>
	/// Hashes only the first length bytes of data; the padding buffer and the block loop below are
	/// not used here.
	/// </summary>
	internal Byte[] ComputeDigest(Byte[] data, int length)
	{
		MD5CryptoServiceProvider provider = new MD5CryptoServiceProvider();
		return provider.ComputeHash(data, 0, length);
	}

	/// <summary>
	/// The buffer must be as long as GetPaddedLength(length) returns, with the data in its first
	/// length bytes. Anything past length is overwritten, and a shorter or non-multiple-of-64
	/// buffer makes the writes or block reads go out of range.
	/// </summary>
	internal Byte[]
	FinalizeDigest(Byte[] digest, Byte[] buffer, int length)
	{
		// A supplied digest array is filled in place and must hold at least 16 bytes.
		if (digest == null)
			digest = new Byte[DigestSize];

		int 
			bufferLength = buffer.Length;
		// The 0x80 marker goes right after the data, and zeros fill everything up to the trailing
		// length field.
		buffer[length] = 0x80;
		for (int 
			i = length + 1; 
			i < (bufferLength - LengthFieldSize); 
			i++)
			buffer[i] = 0;

		// The length in bits is computed as a long, so length * 8 cannot overflow an int.
		long 
			bitLength = length * 8L;
		// Stores the bit length least significant byte first in the last 8 bytes of the buffer.
		for (int 
			i = 0; 
			i < LengthFieldSize; 
			i++)
			buffer[bufferLength - LengthFieldSize +
			i] = ((byte)(
			bitLength >> (
			i * 8)));

		uint stateA = 0x67452301, 
			stateB = 0xefcdab89;
		uint stateC = 0x98badcfe,
			stateD = 0x10325476;

		// Processes one 64-byte block per pass; offset advances inside the body, right after the
		// block's words are read.
		for (int offset = 0; offset < bufferLength; )
		{
			// Reads the block as sixteen little-endian 32-bit words, so bytes 01 02 03 04 become
			// 0x04030201.
			uint 
				x0 = (uint)(buffer[offset + 0] | buffer[offset + 1] << 8 | buffer[offset + 2] << 16 | buffer[offset + 3] << 24),
				x1 = (uint)(buffer[offset + 4] | buffer[offset + 5] << 8 | buffer[offset + 6] << 16 | buffer[offset + 7] << 24),
				x2 = (uint)(buffer[offset + 8] | buffer[offset + 9] << 8 | buffer[offset + 10] << 16 | buffer[offset + 11] << 24),
				x3 = (uint)(buffer[offset + 12] | buffer[offset + 13] << 8 | buffer[offset + 14] << 16 | buffer[offset + 15] << 24),
				x4 = (uint)(buffer[offset + 16] | buffer[offset + 17] << 8 | buffer[offset + 18] << 16 | buffer[offset + 19] << 24),
				x5 = (uint)(buffer[offset + 20] | buffer[offset + 21] << 8 | buffer[offset + 22] << 16 | buffer[offset + 23] << 24),
				x6 = (uint)(buffer[offset + 24] | buffer[offset + 25] << 8 | buffer[offset + 26] << 16 | buffer[offset + 27] << 24),
				x7 = (uint)(buffer[offset + 28] | buffer[offset + 29] << 8 | buffer[offset + 30] << 16 | buffer[offset + 31] << 24),
				x8 = (uint)(buffer[offset + 32] | buffer[offset + 33] << 8 | buffer[offset + 34] << 16 | buffer[offset + 35] << 24),
				x9 = (uint)(buffer[offset + 36] | buffer[offset + 37] << 8 | buffer[offset + 38] << 16 | buffer[offset + 39] << 24),
				x10 = (uint)(buffer[offset + 40] | buffer[offset + 41] << 8 | buffer[offset + 42] << 16 | buffer[offset + 43] << 24),
				x11 = (uint)(buffer[offset + 44] | buffer[offset + 45] << 8 | buffer[offset + 46] << 16 | buffer[offset + 47] << 24),
				x12 = (uint)(buffer[offset + 48] | buffer[offset + 49] << 8 | buffer[offset + 50] << 16 | buffer[offset + 51] << 24),
				x13 = (uint)(buffer[offset + 52] | buffer[offset + 53] << 8 | buffer[offset + 54] << 16 | buffer[offset + 55] << 24),
				x14 = (uint)(buffer[offset + 56] | buffer[offset + 57] << 8 | buffer[offset + 58] << 16 | buffer[offset + 59] << 24),
				x15 = (uint)(buffer[offset + 60] | buffer[offset + 61] << 8 | buffer[offset + 62] << 16 | buffer[offset + 63] << 24);

			offset += 64;

			// The rounds work on copies, so the running state is only changed by the additions
			// after round 4.
			uint a = stateA,
				b = stateB,
				c = stateC,
				d = stateD;

			//  Subjecting the contents of input to a so-called `method of conditional selection':
			// [Step 4.1]  [Round 1]
			a = Round1(a, b, c, d, x0, 7, 0xd76aa478);
			d = Round1(d, a, b, c, x1, 12, 0xe8c7b756);
			c = Round1(c, d, a, b, x2, 17, 0x242070db);
			b = Round1(b, c, d, a, x3, 22, 0xc1bdceee);
			a = Round1(a, b, c, d, x4, 7, 0xf57c0faf);
			d = Round1(d, a, b, c, x5, 12, 0x4787c62a);
			c = Round1(c, d, a, b, x6, 17, 0xa8304613);
			b = Round1(b, c, d, a, x7, 22, 0xfd469501);
			a = Round1(a, b, c, d, x8, 7, 0x698098d8);
			d = Round1(d, a, b, c, x9, 12, 0x8b44f7af);
			c = Round1(c, d, a, b, x10, 17, 0xffff5bb1);
			b = Round1(b, c, d, a, x11, 22, 0x895cd7be);
			a = Round1(a, b, c, d, x12, 7, 0x6b901122);
			d = Round1(d, a, b, c, x13, 12, 0xfd987193);
			c = Round1(c, d, a, b, x14, 17, 0xa679438e);
			b = Round1(b, c, d, a, x15, 22, 0x49b40821);

			// [Step 4.2]  [Round 2]
			a = Round2(a, b, c, d, x1, 5, 0xf61e2562);
			d = Round2(d, a, b, c, x6, 9, 0xc040b340);
			c = Round2(c, d, a, b, x11, 14, 0x265e5a51);
			b = Round2(b, c, d, a, x0, 20, 0xe9b6c7aa);
			a = Round2(a, b, c, d, x5, 5, 0xd62f105d);
			d = Round2(d, a, b, c, x10, 9, 0x02441453);
			c = Round2(c, d, a, b, x15, 14, 0xd8a1e681);
			b = Round2(b, c, d, a, x4, 20, 0xe7d3fbc8);
			a = Round2(a, b, c, d, x9, 5, 0x21e1cde6);
			d = Round2(d, a, b, c, x14, 9, 0xc33707d6);
			c = Round2(c, d, a, b, x3, 14, 0xf4d50d87);
			b = Round2(b, c, d, a, x8, 20, 0x455a14ed);
			a = Round2(a, b, c, d, x13, 5, 0xa9e3e905);
			d = Round2(d, a, b, c, x2, 9, 0xfcefa3f8);
			c = Round2(c, d, a, b, x7, 14, 0x676f02d9);
			b = Round2(b, c, d, a, x12, 20, 0x8d2a4c8a);

			// [Step 4.3]  [Round 3]
			a = Round3(a, b, c, d, x5, 4, 0xfffa3942);
			d = Round3(d, a, b, c, x8, 11, 0x8771f681);
			c = Round3(c, d, a, b, x11, 16, 0x6d9d6122);
			b = Round3(b, c, d, a, x14, 23, 0xfde5380c);
			a = Round3(a, b, c, d, x1, 4, 0xa4beea44);
			d = Round3(d, a, b, c, x4, 11, 0x4bdecfa9);
			c = Round3(c, d, a, b, x7, 16, 0xf6bb4b60);
			b = Round3(b, c, d, a, x10, 23, 0xbebfbc70);
			a = Round3(a, b, c, d, x13, 4, 0x289b7ec6);
			d = Round3(d, a, b, c, x0, 11, 0xeaa127fa);
			c = Round3(c, d, a, b, x3, 16, 0xd4ef3085);
			b = Round3(b, c, d, a, x6, 23, 0x04881d05);
			a = Round3(a, b, c, d, x9, 4, 0xd9d4d039);
			d = Round3(d, a, b, c, x12, 11, 0xe6db99e5);
			c = Round3(c, d, a, b, x15, 16, 0x1fa27cf8);
			b = Round3(b, c, d, a, x2, 23, 0xc4ac5665);

			// [Step 4.4]  [Round 4]
			a = Round4(a, b, c, d, x0, 6, 0xf4292244);
			d = Round4(d, a, b, c, x7, 10, 0x432aff97);
			c = Round4(c, d, a, b, x14, 15, 0xab9423a7);
			b = Round4(b, c, d, a, x5, 21, 0xfc93a039);
			a = Round4(a, b, c, d, x12, 6, 0x655b59c3);
			d = Round4(d, a, b, c, x3, 10, 0x8f0ccc92);
			c = Round4(c, d, a, b, x10, 15, 0xffeff47d);
			b = Round4(b, c, d, a, x1, 21, 0x85845dd1);
			a = Round4(a, b, c, d, x8, 6, 0x6fa87e4f);
			d = Round4(d, a, b, c, x15, 10, 0xfe2ce6e0);
			c = Round4(c, d, a, b, x6, 15, 0xa3014314);
			b = Round4(b, c, d, a, x13, 21, 0x4e0811a1);
			a = Round4(a, b, c, d, x4, 6, 0xf7537e82);
			d = Round4(d, a, b, c, x11, 10, 0xbd3af235);
			c = Round4(c, d, a, b, x2, 15, 0x2ad7d2bb);
			b = Round4(b, c, d, a, x9, 21, 0xeb86d391);

			// Adding the block's result to the running state chains each block into the next.
			stateA += a;
			stateB += b;
			stateC += c;
			stateD += d;
		}

		// Writes each state word least significant byte first, A through D, giving bytes 0 to 15.
		int index = 0;
		for (int i = 0; i < 4; i++)
			digest[index++] = (Byte)(stateA >> (8 * i));
		for (int i = 0; i < 4; i++)
			digest[index++] = (Byte)(stateB >> (8 * i));
		for (int i = 0; i < 4; i++)
			digest[index++] = (Byte)(stateC >> (8 * i));
		for (int i = 0; i < 4; i++)
			digest[index++] = (Byte)(stateD >> (8 * i));

		return digest;
	}

	/// <summary>
	/// Picks each bit from y where x has a 1 and from z where x has a 0.
	/// </summary>
	private static UInt32 F(UInt32 x, UInt32 y, UInt32 z)
	{
		return (x & y) | (~x & z);
	}

	/// <summary>
	/// Picks each bit from x where z has a 1 and from y where z has a 0.
	/// </summary>
	private static UInt32 G(UInt32 x, UInt32 y, UInt32 z)
	{
		return (x & z) | (y & ~z);
	}

	private static UInt32 H(UInt32 x, UInt32 y, UInt32 z)
	{
		return x ^ y ^ z;
	}

	/// <summary>
	/// XORs y with (x OR NOT z).
	/// </summary>
	private static UInt32 I(UInt32 x, UInt32 y, UInt32 z)
	{
		return y ^ (x | ~z);
	}
}
