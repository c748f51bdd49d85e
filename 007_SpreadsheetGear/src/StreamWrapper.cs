using System.IO;
using System.IO.Compression;

/// <summary>Wraps an archive stream for writing an entry's compressed data.</summary>
internal static class StreamWrapper
{
	internal static Stream ᜀ(Stream stream, bool leaveOpen)
	{
		return new DeflateStream(stream, CompressionMode.Compress, leaveOpen);
	}
}
