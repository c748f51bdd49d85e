/// <summary>
/// Hashes each UTF-16 char into a running 32-bit value by XOR then multiply, keeping the low 32
/// bits; null gives 0.
/// </summary>
internal sealed class FnvHash
{
    internal static uint ComputeHash(string text)
    {
        uint result = 0u;
        if (text != null)
        {
            result = 2166136261u;
            for (int i = 0; i < text.Length; i++)
            {
                result = (uint)(((text[i] ^ result) * 16777619) & 0xFFFFFFFF);
            }
        }

        return result;
    }
}
