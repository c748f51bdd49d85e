/*
 * Computes a 32-bit FNV-1a hash over a string's UTF-16 code units; a null string hashes to 0.
 */
using System.Runtime.CompilerServices;

internal sealed class StringHasher
{
	internal static uint Fnv1aHash(string value)
	{
		uint num = 0u;
		if (value != null)
		{
			num = 2166136261u;
			for (int i = 0; i < value.Length; i++)
			{
				num = (value[i] ^ num) * 16777619;
			}
		}
		return num;
	}
}
