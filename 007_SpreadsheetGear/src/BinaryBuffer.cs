using System.IO;

/// <summary>
/// A stream of bytes in memory; also makes a stream that cannot seek into one that can.
/// </summary>
internal class BinaryBuffer : MemoryStream
{
	internal BinaryBuffer()
	{
	}

	/// <summary>
	/// The stream itself when it can seek; else its remaining bytes copied into memory, from the
	/// start.
	/// </summary>
	internal static Stream ᜀ(Stream stream)
	{
		if (stream == null || stream.CanSeek)
		{
			return stream;
		}
		BinaryBuffer buffer = new BinaryBuffer();
		stream.CopyTo(buffer);
		buffer.Position = 0;
		return buffer;
	}
}
