/*
 * Reads and writes ZIP archives, including the Zip64 fields used when sizes or offsets do not fit
 * in 32 bits. To read, FindEndOfCentralDirectory finds the end record and returns where the
 * central directory starts. CentralDirectoryHeader.ReadFrom then parses one central record per
 * call and returns null on an end-of-directory signature. ZipEntry.OpenEntry seeks to the matching
 * local header and checks it against that record before GetReadStream exposes the data. To write,
 * CreateEntry emits a placeholder local header and callers write through a CRC-counting stream.
 * FinishEntry fills in CRC and sizes and rewrites the header in place, and WriteCentralHeader
 * builds the central record from the saved header bytes.
 */
using System;
using System.Collections.Generic;
using System.IO;

internal class ZipContainer : IDisposable
{
	/// <summary>
	/// The values are the method codes stored in ZIP headers; only stored and deflated have names
	/// here.
	/// </summary>
	internal enum CompressionMethod : ushort
	{
		Stored,
		Deflated = 8
	}

	/// <summary>
	/// Table-driven CRC-32 whose four lookup tables let UpdateBlock consume four bytes per step.
	/// Reset must run before the first Update: a default struct starts the register at zero rather
	/// than all ones and would give a different checksum.
	/// </summary>
	internal struct Crc32
	{
		/// <summary>
		/// Counts every byte passed to Update; ZipEntry uses it as the uncompressed size.
		/// </summary>
		private long totalBytes;

		private static readonly uint[] table0;

		private static readonly uint[] table1;

		private static readonly uint[] table2;

		private static readonly uint[] table3;

		/// <summary>
		/// Running register before the final inversion that Checksum applies.
		/// </summary>
		private uint crc;

		internal long TotalBytes()
		{
			return totalBytes;
		}

		internal uint Checksum()
		{
			return ~crc;
		}

		/// <summary>
		/// Advances the given value by one byte without touching this struct's state.
		/// </summary>
		internal uint ComputeStep(uint current, byte value)
		{
			return table0[(current ^ value) & 0xFFu] ^ (current >> 8);
		}

		internal void Update(byte[] buffer, int offset, int count)
		{
			totalBytes += (uint)count;
			crc = UpdateBlock(buffer, offset, offset + count, crc);
		}

		/// <summary>
		/// Processes buffer[start..end) and returns the new register. With 10 bytes, end - 3 is 7,
		/// so four-byte steps run at start 0 and 4, and single-byte steps handle bytes 8 and 9.
		/// </summary>
		internal static uint UpdateBlock(byte[] buffer, int start, int end, uint value)
		{
			while (start < end - 3)
			{
				// The first byte of the word goes through table3, which folds in three more zero
				// bytes, and the last byte goes through table0 only. The XOR of the four lookups
				// equals four single-byte steps.
				value = table3[buffer[start] ^ (value & 0xFFu)] ^ table2[buffer[start + 1] ^ ((value >> 8) & 0xFFu)] ^ table1[buffer[start + 2] ^ ((value >> 16) & 0xFFu)] ^ table0[buffer[start + 3] ^ ((value >> 24) & 0xFFu)];
				start += 4;
			}
			while (start < end)
			{
				value = table0[buffer[start] ^ (value & 0xFFu)] ^ (value >> 8);
				start++;
			}
			return value;
		}

		internal void Reset()
		{
			crc = uint.MaxValue;
		}

		/// <summary>
		/// Builds table0 bitwise: each byte value is shifted right eight times, and the polynomial
		/// is XORed in whenever the bit shifted out was 1.
		/// </summary>
		static Crc32()
		{
			table0 = new uint[256];
			table1 = new uint[256];
			table2 = new uint[256];
			table3 = new uint[256];
			uint polynomial = 3988292384u;
			uint index = 0u;
			while (index < table0.Length)
			{
				uint value = index;
				for (uint bit = 8u; bit > 0; bit--)
				{
					uint lowBit = value & 1;
					value >>= 1;
					if (lowBit == 1)
					{
						value ^= polynomial;
					}
				}
				table0[index] = value;
				index++;
			}
			for (index = 0u; index < table0.Length; index++)
			{
				// Each table extends the previous one by one zero byte, so table1[i] is the CRC
				// step for byte i followed by one zero byte, table2 by two, and table3 by three.
				table1[index] = (table0[index] >> 8) ^ table0[(byte)table0[index]];
				table2[index] = (table1[index] >> 8) ^ table0[(byte)table1[index]];
				table3[index] = (table2[index] >> 8) ^ table0[(byte)table2[index]];
			}
		}
	}

	/// <summary>
	/// Forward-only pass-through that feeds every byte read or written into a Crc32. ZipEntry
	/// writes through it ahead of the deflate wrapper, so the checksum and TotalBytes describe the
	/// uncompressed data.
	/// </summary>
	internal class Crc32Stream : Stream
	{
		private Stream baseStream;

		private Crc32 crc;

		internal Crc32Stream(Stream baseStream)
		{
			this.baseStream = baseStream;
			// Starts the register at all ones, the state that Checksum's inversion expects.
			crc.Reset();
		}

		internal uint Checksum()
		{
			return crc.Checksum();
		}

		public override int Read(byte[] buffer, int offset, int count)
		{
			// Only the bytes the base stream actually returned are hashed, so a short final read
			// is counted correctly.
			int read = baseStream.Read(buffer, offset, count);
			crc.Update(buffer, offset, read);
			return read;
		}

		public override void Write(byte[] buffer, int offset, int count)
		{
			// The bytes hashed here are the caller's bytes, before any compression in the base
			// stream.
			crc.Update(buffer, offset, count);
			baseStream.Write(buffer, offset, count);
		}

		public override bool CanRead => true;

		public override bool CanSeek => false;

		public override bool CanWrite => true;

		public override void Flush()
		{
			baseStream.Flush();
		}

		public long TotalBytes()
		{
			return crc.TotalBytes();
		}

		/// <summary>
		/// Length, Position, Seek and SetLength all throw; only sequential reads and writes are
		/// supported.
		/// </summary>
		public override long Length => throw new NotSupportedException();

		public override long Position
		{
			get
			{
				throw new NotSupportedException();
			}
			set
			{
				throw new NotSupportedException();
			}
		}

		public override long Seek(long offset, SeekOrigin origin)
		{
			throw new NotSupportedException();
		}

		public override void SetLength(long value)
		{
			throw new NotSupportedException();
		}
	}

	/// <summary>
	/// One central-directory record, built only by ReadFrom. Sizes and the local header offset
	/// start as widened 32-bit values and are replaced from the Zip64 extra field when they read as
	/// all ones.
	/// </summary>
	internal class CentralDirectoryHeader
	{
		private DateTime lastModified;

		private string fileName;

		private string comment;

		private short versionMadeBy;

		private short versionNeeded;

		private CompressionMethod compression;

		private long compressedSize;

		private long uncompressedSize;

		private long localHeaderOffset;

		private short internalAttributes;

		private int externalAttributes;

		private short flags;

		private int dosTime;

		private uint crc;

		private CentralDirectoryHeader()
		{
		}

		internal DateTime LastModified()
		{
			return lastModified;
		}

		internal string FileName()
		{
			return fileName;
		}

		internal string Comment()
		{
			return comment;
		}

		internal int VersionMadeBy()
		{
			return versionMadeBy;
		}

		internal int VersionNeeded()
		{
			return versionNeeded;
		}

		internal CompressionMethod Compression()
		{
			return compression;
		}

		internal long CompressedSize()
		{
			return compressedSize;
		}

		internal uint Crc32()
		{
			return crc;
		}

		internal long LocalHeaderOffset()
		{
			return localHeaderOffset;
		}

		internal long UncompressedSize()
		{
			return uncompressedSize;
		}

		/// <summary>
		/// True only when the internal attributes are zero and bit 0x10 of the external attributes
		/// is set.
		/// </summary>
		internal bool IsDirectory()
		{
			if (internalAttributes != 0 || (externalAttributes & 0x10) != 16)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Reads the signature, then the fixed 42 bytes that follow it, then the name, extra field
		/// and comment. The stream ends up positioned at the next record.
		/// </summary>
		internal static CentralDirectoryHeader ReadFrom(Stream stream)
		{
			int signature = ZipContainer.ReadSignedInt32(stream);
			if (IsInvalidSignature(signature))
			{
				// Either end-record signature returns null so the caller can stop reading records;
				// any other signature throws.
				switch (signature)
				{
				case 101010256:
				case 101075792:
					break;
				default:
					ZipContainer.ThrowCorruptArchive();
					break;
				}
				return null;
			}
			byte[] buffer = new byte[42];
			if (stream.Read(buffer, 0, buffer.Length) != buffer.Length)
			{
				ZipContainer.ThrowCorruptArchive();
			}
			int index = 0;
			CentralDirectoryHeader header = new CentralDirectoryHeader();
			// Fields are little-endian. C# evaluates the operands left to right, so the first byte
			// read is the low one: bytes 20, 0 give 20.
			header.versionMadeBy = (short)((buffer[index++] + buffer[index++] * 256) & 0xFFFF);
			header.versionNeeded = (short)((buffer[index++] + buffer[index++] * 256) & 0xFFFF);
			header.flags = (short)((buffer[index++] + buffer[index++] * 256) & 0xFFFF);
			header.compression = (CompressionMethod)((uint)(buffer[index++] + buffer[index++] * 256) & 0xFFFFu);
			header.dosTime = buffer[index++] + buffer[index++] * 256 + buffer[index++] * 256 * 256 + buffer[index++] * 256 * 256 * 256;
			// A top byte of 128 or more makes the int sum wrap negative; the cast to uint restores
			// the 32-bit pattern.
			header.crc = (uint)(buffer[index++] + buffer[index++] * 256 + buffer[index++] * 256 * 256) + (uint)(buffer[index++] * 256 * 256 * 256);
			// The uint cast before widening to long makes an all-ones field read as 4294967295,
			// the marker that ReadExtraField checks before taking the 64-bit value.
			header.compressedSize = (uint)(buffer[index++] + buffer[index++] * 256 + buffer[index++] * 256 * 256 + buffer[index++] * 256 * 256 * 256);
			header.uncompressedSize = (uint)(buffer[index++] + buffer[index++] * 256 + buffer[index++] * 256 * 256 + buffer[index++] * 256 * 256 * 256);
			// The central record's time is not shifted for daylight saving; ZipEntry applies that
			// shift only to times read from the local header.
			header.lastModified = ZipContainer.FromDosDateTime(header.dosTime);
			int nameLength = (ushort)((buffer[index++] + buffer[index++] * 256) & 0xFFFF);
			short extraLength = (short)((buffer[index++] + buffer[index++] * 256) & 0xFFFF);
			short commentLength = (short)((buffer[index++] + buffer[index++] * 256) & 0xFFFF);
			int diskNumberLow = buffer[index++];
			int diskNumberHigh = buffer[index++];
			header.internalAttributes = (short)((buffer[index++] + buffer[index++] * 256) & 0xFFFF);
			header.externalAttributes = buffer[index++] + buffer[index++] * 256 + buffer[index++] * 256 * 256 + buffer[index++] * 256 * 256 * 256;
			header.localHeaderOffset = (uint)(buffer[index++] + buffer[index++] * 256 + buffer[index++] * 256 * 256 + buffer[index++] * 256 * 256 * 256);
			// Backslashes in the name become forward slashes; the comment is read without that
			// change.
			header.fileName = ZipContainer.ReadName(stream, nameLength, true);
			header.ReadExtraField(stream, extraLength);
			if (commentLength != 0)
			{
				header.comment = ZipContainer.ReadName(stream, commentLength, false);
			}
			return header;
		}

		/// <summary>
		/// Walks tag/size blocks while at least 4 bytes remain. For tag 1, it reads 8-byte values
		/// only for fields whose 32-bit value was all ones, in the order uncompressed, compressed,
		/// offset. It seeks past the rest of that block and past every other block, so the stream
		/// must support Seek. For example, a tag 1 block of size 8 with only compressedSize all
		/// ones reads one value, leaves size at 0 and does not seek.
		/// </summary>
		private void ReadExtraField(Stream stream, int remaining)
		{
			while (remaining >= 4)
			{
				int tag = ZipContainer.ReadUInt16(stream);
				int size = ZipContainer.ReadUInt16(stream);
				remaining -= 4;
				if (tag == 1)
				{
					if (uncompressedSize == uint.MaxValue)
					{
						uncompressedSize = ZipContainer.ReadInt64(stream);
						remaining -= 8;
						size -= 8;
					}
					if (compressedSize == uint.MaxValue)
					{
						compressedSize = ZipContainer.ReadInt64(stream);
						remaining -= 8;
						size -= 8;
					}
					if (localHeaderOffset == uint.MaxValue)
					{
						localHeaderOffset = ZipContainer.ReadInt64(stream);
						remaining -= 8;
						size -= 8;
					}
					// A negative result means the record asked for more 8-byte values than the
					// block or the extra field holds.
					if (size < 0 || remaining < 0)
					{
						ZipContainer.ThrowCorruptArchive();
					}
				}
				if (size != 0)
				{
					stream.Seek(size, SeekOrigin.Current);
					remaining -= size;
				}
			}
		}

		/// <summary>
		/// True for every value except the central-header signature.
		/// </summary>
		internal static bool IsInvalidSignature(int signature)
		{
			return signature != 33639248;
		}
	}

	/// <summary>
	/// One archive entry, either created for writing or opened from a central record (Origin
	/// records which). Writing goes CreateEntry, GetWriteStream, FinishEntry, then
	/// WriteCentralHeader. WriteCentralHeader copies bytes from the final local header held in
	/// headerBuffer, so it must follow FinishEntry.
	/// </summary>
	internal class ZipEntry
	{
		internal enum EntryOrigin
		{
			None,
			Create,
			Read2
		}

		/// <summary>
		/// Static, so it applies to every entry. When set, each completed header carries all Zip64
		/// size fields, and the 32-bit copies are all ones.
		/// </summary>
		internal static bool ForceZip64;

		private DateTime lastModified;

		private string name;

		private ushort versionNeeded;

		private ushort flags;

		private CompressionMethod compression = CompressionMethod.Deflated;

		private bool useDataDescriptor;

		private long compressedSize;

		private long uncompressedSize;

		private int dosTime;

		private uint crc;

		private long dataOffset;

		/// <summary>
		/// Holds the most recent local header bytes. It is reused while large enough; headerLength
		/// changes only when it is reallocated.
		/// </summary>
		private byte[] headerBuffer;

		private long headerOffset;

		private int headerLength;

		private ZipContainer container;

		internal EntryOrigin Origin;

		private Stream archiveStream;

		private Crc32Stream crcStream;

		private Stream deflateStream;

		private ZipEntry(ZipContainer container)
		{
			this.container = container;
		}

		internal DateTime LastModified()
		{
			return lastModified;
		}

		internal void SetLastModified(DateTime value)
		{
			lastModified = value;
			UpdateDosTime();
		}

		internal string Name()
		{
			return name;
		}

		internal ushort VersionNeeded()
		{
			return versionNeeded;
		}

		internal CompressionMethod Compression()
		{
			return compression;
		}

		internal void SetCompression(CompressionMethod value)
		{
			compression = value;
		}

		internal long CompressedSize()
		{
			return compressedSize;
		}

		internal long UncompressedSize()
		{
			return uncompressedSize;
		}

		internal bool HasDataDescriptor()
		{
			return useDataDescriptor;
		}

		/// <summary>
		/// Expects the stream at the local header, where OpenEntry seeks it. CRC and sizes come
		/// from the central record. The local copies are compared only when flag bit 3 is clear,
		/// and a local size of all ones is accepted as a Zip64 marker. Entries with flag bit 0 set
		/// are rejected.
		/// </summary>
		private void ReadLocalHeader(CentralDirectoryHeader header)
		{
			headerOffset = header.LocalHeaderOffset();
			byte[] buffer = new byte[30];
			if (archiveStream.Read(buffer, 0, buffer.Length) != buffer.Length)
			{
				ZipContainer.ThrowCorruptArchive();
			}
			// The local signature has to sit at the very start of the 30 bytes.
			if (ArrayHelper.FindInt32(67324752, buffer, 0, 4) != 0)
			{
				ZipContainer.ThrowCorruptArchive();
			}
			versionNeeded = ArrayHelper.ReadUInt16(buffer, 4);
			flags = ArrayHelper.ReadUInt16(buffer, 6);
			compression = (CompressionMethod)ArrayHelper.ReadUInt16(buffer, 8);
			dosTime = ArrayHelper.ReadInt32(buffer, 10);
			crc = header.Crc32();
			compressedSize = header.CompressedSize();
			uncompressedSize = header.UncompressedSize();
			uint localCrc = ArrayHelper.ReadUInt32(buffer, 14);
			uint localCompressedSize = ArrayHelper.ReadUInt32(buffer, 18);
			uint localUncompressedSize = ArrayHelper.ReadUInt32(buffer, 22);
			if ((flags & 8) != 8 && (localCrc != crc || (localCompressedSize != compressedSize && localCompressedSize != uint.MaxValue) || (localUncompressedSize != uncompressedSize && localUncompressedSize != uint.MaxValue)))
			{
				ZipContainer.ThrowCorruptArchive();
			}
			ushort nameLength = ArrayHelper.ReadUInt16(buffer, 26);
			int extraLength = ArrayHelper.ReadUInt16(buffer, 28);
			name = ZipContainer.ReadName(archiveStream, nameLength, true);
			lastModified = ZipContainer.FromDosDateTime(dosTime);
			// Mirrors UpdateDosTime: a time that falls in daylight saving gains an hour here and
			// loses it again when converted back.
			AdjustForDaylightSaving();
			if ((flags & 1) == 1)
			{
				ZipContainer.ThrowUnsupportedArchive();
			}
			// The data starts after the local header's own name and extra lengths, which may
			// differ from the central record's.
			headerLength = buffer.Length + nameLength + extraLength;
			dataOffset = headerOffset + headerLength;
		}

		/// <summary>
		/// The placeholder header is written at the stream's current position before this returns,
		/// so the entry is ready for data at once.
		/// </summary>
		internal static ZipContainer.ZipEntry CreateEntry(ZipContainer container, Stream stream, string name)
		{
			ZipContainer.ZipEntry entry = new ZipEntry(container);
			entry.Origin = EntryOrigin.Create;
			entry.archiveStream = stream;
			entry.name = name;
			entry.BeginWrite();
			return entry;
		}

		/// <summary>
		/// With complete false, WriteLocalHeader writes zeroed bytes of the final non-Zip64 length.
		/// The sizes are still zero, so no Zip64 extra is reserved.
		/// </summary>
		private void BeginWrite()
		{
			WriteLocalHeader(archiveStream, false);
			dataOffset = archiveStream.Position;
			Stream output = archiveStream;
			if (Compression() == CompressionMethod.Deflated)
			{
				// The write chain is caller, Crc32Stream, deflate wrapper, archive stream. CRC and
				// TotalBytes count uncompressed bytes, while the growth of the archive position
				// counts compressed bytes.
				output = (deflateStream = StreamWrapper.ᜀ(output, true));
			}
			crcStream = new Crc32Stream(output);
		}

		internal void FinishEntry()
		{
			// Disposing the deflate wrapper emits its remaining output, which has to reach the
			// archive before the position is measured for compressedSize.
			if (deflateStream != null)
			{
				deflateStream.Dispose();
				deflateStream = null;
			}
			crc = crcStream.Checksum();
			uncompressedSize = crcStream.TotalBytes();
			long endPosition = archiveStream.Position;
			compressedSize = endPosition - dataOffset;
			// The placeholder header from BeginWrite had no Zip64 extra, because the sizes were
			// still zero then. If the finished entry needs one, the header grows by a 4-byte
			// extra header plus one 8-byte field for each size it carries. All the data written
			// so far must move forward by that much before the header is rewritten.
			if (NeedsZip64LocalExtra(true))
			{
				// Not forced and with only the uncompressed size at 4 GiB or more, extraSize is 8
				// and shift is 12.
				GetLocalHeaderLength(true, out int extraSize);
				long shift = 4 + extraSize;
				long moved = 0L;
				byte[] buffer = null;
				while (true)
				{
					// Chunks of at most 1 MiB are taken from the end. 2.5 MiB of data moves as 1
					// MiB, 1 MiB, then 0.5 MiB.
					int chunkSize = (int)Math.Min(compressedSize - moved, 1048576L);
					if (chunkSize == 0)
					{
						break;
					}
					if (buffer == null)
					{
						// The first chunk is the largest, so one allocation serves every chunk.
						buffer = new byte[chunkSize];
					}
					long chunkStart = endPosition - moved - chunkSize;
					// Each chunk is read and rewritten shift bytes further on. The copy runs from
					// the end of the data backwards, so no chunk overwrites bytes that still have
					// to be moved.
					if (archiveStream.Seek(chunkStart, SeekOrigin.Begin) != chunkStart || archiveStream.Read(buffer, 0, chunkSize) != chunkSize || archiveStream.Seek(chunkStart + shift, SeekOrigin.Begin) != chunkStart + shift)
					{
						throw new IOException();
					}
					archiveStream.Seek(chunkStart + shift, SeekOrigin.Begin);
					archiveStream.Write(buffer, 0, chunkSize);
					moved += chunkSize;
				}
				// Both the data start and the end of the entry now sit shift bytes later, so the
				// central offset and the seek below stay correct.
				endPosition += shift;
				dataOffset += shift;
			}
			// WriteLocalHeader sets headerOffset from the current position, so seeking back first
			// keeps the offset unchanged.
			archiveStream.Seek(headerOffset, SeekOrigin.Begin);
			WriteLocalHeader(archiveStream, true);
			archiveStream.Seek(endPosition, SeekOrigin.Begin);
			((ZipArchiveWriter)(object)container).ReleaseCurrentEntry(this);
			crcStream = null;
		}

		internal Stream GetWriteStream()
		{
			return crcStream;
		}

		/// <summary>
		/// Seeks to the local header given by the central record and reads it, leaving the entry
		/// ready for GetReadStream.
		/// </summary>
		internal static ZipEntry OpenEntry(ZipContainer container, Stream stream, CentralDirectoryHeader header)
		{
			stream.Seek(header.LocalHeaderOffset(), SeekOrigin.Begin);
			ZipEntry entry = new ZipEntry(container);
			entry.Origin = EntryOrigin.Read2;
			entry.archiveStream = stream;
			entry.ReadLocalHeader(header);
			return entry;
		}

		private void AdjustForDaylightSaving()
		{
			if (LastModified().IsDaylightSavingTime())
			{
				SetLastModified(LastModified() + new TimeSpan(1, 0, 0));
			}
		}

		private void UpdateDosTime()
		{
			if (lastModified.IsDaylightSavingTime())
			{
				DateTime standardTime = lastModified - new TimeSpan(1, 0, 0);
				dosTime = ZipContainer.ToDosDateTime(standardTime);
			}
			else
			{
				dosTime = ZipContainer.ToDosDateTime(lastModified);
			}
		}

		internal Stream GetReadStream()
		{
			// Reading is confined to compressedSize bytes starting at dataOffset; deflated entries
			// also pass both sizes to the decompressor.
			Stream stream = new SegmentStream(archiveStream, dataOffset, compressedSize, container);
			if (compression == CompressionMethod.Deflated)
			{
				stream = LimitedDeflateStream.CreateTrackingDecompressor(stream, false, uncompressedSize, compressedSize);
			}
			return stream;
		}

		internal void UseDataDescriptor()
		{
			useDataDescriptor = true;
		}

		/// <summary>
		/// Builds 46 fixed bytes, the name and an optional Zip64 extra. The 26 bytes at local
		/// offset 4 (version needed through extra length) are copied to central offset 6. A 5-byte
		/// name with only the uncompressed size at 5 GiB, not forced, gives extraSize 8 and length
		/// 46 + 5 + 12 = 63.
		/// </summary>
		internal void WriteCentralHeader(Stream output)
		{
			bool zip64 = RequiresZip64();
			int extraSize = 0;
			int length = 46 + name.Length;
			if (zip64)
			{
				if (!ForceZip64)
				{
					if ((ulong)uncompressedSize >= 4294967295uL)
					{
						extraSize = 8;
					}
					if ((ulong)compressedSize >= 4294967295uL)
					{
						extraSize += 8;
					}
					if ((ulong)headerOffset >= 4294967295uL)
					{
						extraSize += 8;
					}
				}
				else
				{
					extraSize = 24;
				}
				length += 4 + extraSize;
			}
			byte[] buffer = new byte[length];
			int position = 0;
			ZipContainer.WriteInt32(buffer, position, 33639248);
			position += 4;
			buffer[position++] = 45;
			buffer[position++] = 0;
			ArrayHelper.CopyBytesRange(headerBuffer, 4, buffer, position, 26);
			if (zip64)
			{
				// Offset 30 is the low byte of the copied extra-length field, replaced with this
				// record's own extra size.
				buffer[30] = (byte)((extraSize == 0) ? 0u : ((uint)(extraSize + 4)));
			}
			position += 26;
			// Comment length and disk number start are written as zero.
			buffer[position++] = 0;
			buffer[position++] = 0;
			buffer[position++] = 0;
			buffer[position++] = 0;
			// Internal attributes low byte is 1 unless UseDataDescriptor was called; then it is 0
			// and the external low byte becomes 0x10, so IsDirectory reads the record back as a
			// directory.
			buffer[position++] = (byte)((!HasDataDescriptor()) ? 1u : 0u);
			buffer[position++] = 0;
			buffer[position++] = (byte)(HasDataDescriptor() ? 16u : 32u);
			buffer[position++] = 0;
			buffer[position++] = 182;
			buffer[position++] = 129;
			// The offset is all ones whenever its 64-bit value goes into the extra field.
			ArrayHelper.WriteUInt32(buffer, position, (ForceZip64 || (ulong)headerOffset >= 4294967295uL) ? uint.MaxValue : ((uint)headerOffset));
			position += 4;
			int nameLength = name.Length;
			ArrayHelper.CopyBytesRange(headerBuffer, 30, buffer, position, nameLength);
			position += nameLength;
			if (zip64)
			{
				// Values follow the same order ReadExtraField expects: uncompressed, compressed,
				// then offset.
				ArrayHelper.WriteUInt16(buffer, position, 1);
				ArrayHelper.WriteUInt16(buffer, position + 2, (ushort)extraSize);
				position += 4;
				if (ForceZip64 || (ulong)uncompressedSize >= 4294967295uL)
				{
					ArrayHelper.WriteInt64(buffer, position, uncompressedSize);
					position += 8;
				}
				if (ForceZip64 || (ulong)compressedSize >= 4294967295uL)
				{
					ArrayHelper.WriteInt64(buffer, position, compressedSize);
					position += 8;
				}
				if (ForceZip64 || (ulong)headerOffset >= 4294967295uL)
				{
					ArrayHelper.WriteInt64(buffer, position, headerOffset);
					position += 8;
				}
			}
			output.Write(buffer, 0, position);
		}

		/// <summary>
		/// True when forced, when the uncompressed size reaches 4294967295, or when the local
		/// header offset does.
		/// </summary>
		private bool RequiresZip64()
		{
			if (!ForceZip64 && (ulong)uncompressedSize < 4294967295uL)
			{
				return headerOffset >= 4294967295L;
			}
			return true;
		}

		/// <summary>
		/// With complete false, ForceZip64 is ignored. The placeholder therefore gets no extra, and
		/// its uncompressed size is still zero.
		/// </summary>
		private bool NeedsZip64LocalExtra(bool complete)
		{
			return (ForceZip64 && complete) || (ulong)uncompressedSize >= 4294967295uL;
		}

		/// <summary>
		/// Returns 30 plus the name length, plus 4 and extraSize when Zip64 is used. Unforced,
		/// compressed 5 GiB and uncompressed 6 GiB give extraSize 16 and add 20 bytes.
		/// </summary>
		private int GetLocalHeaderLength(bool zip64, out int extraSize)
		{
			int length = 30 + name.Length;
			extraSize = 0;
			if (zip64)
			{
				if (!ForceZip64)
				{
					if ((ulong)compressedSize >= 4294967295uL)
					{
						extraSize = 8;
					}
					if ((ulong)uncompressedSize >= 4294967295uL)
					{
						extraSize += 8;
					}
				}
				else
				{
					extraSize = 16;
				}
				length += 4 + extraSize;
			}
			return length;
		}

		/// <summary>
		/// With complete false, it writes headerBuffer unchanged, which is all zeros on the first
		/// call, as a placeholder of the right length.
		/// </summary>
		private void WriteLocalHeader(Stream output, bool complete)
		{
			headerOffset = output.Position;
			bool zip64 = NeedsZip64LocalExtra(complete);
			int length = GetLocalHeaderLength(zip64, out var extraSize);
			if (headerBuffer == null || headerBuffer.Length < length)
			{
				headerBuffer = new byte[length];
				headerLength = length;
			}
			byte[] buffer = headerBuffer;
			if (complete)
			{
				int position = 0;
				ZipContainer.WriteInt32(buffer, position, 67324752);
				position += 4;
				// The higher needed-version value is written whenever Zip64 fields are present or
				// the header offset is too large for 32 bits.
				ushort version = (ushort)((!zip64 && (ulong)headerOffset < 4294967295uL) ? 20u : 45u);
				buffer[position++] = (byte)version;
				buffer[position++] = (byte)(version >> 8);
				ushort generalFlags = 0;
				buffer[position++] = (byte)generalFlags;
				buffer[position++] = (byte)(generalFlags >> 8);
				ushort method = (ushort)Compression();
				buffer[position++] = (byte)method;
				buffer[position++] = (byte)(method >> 8);
				buffer[position++] = (byte)dosTime;
				buffer[position++] = (byte)(dosTime >> 8);
				buffer[position++] = (byte)(dosTime >> 16);
				buffer[position++] = (byte)(dosTime >> 24);
				buffer[position++] = (byte)(crc & 0xFFu);
				buffer[position++] = (byte)((crc & 0xFF00u) >> 8);
				buffer[position++] = (byte)((crc & 0xFF0000u) >> 16);
				buffer[position++] = (byte)((crc & 0xFF000000u) >> 24);
				// The 32-bit fields become all ones exactly when the extra field carries the real
				// value, matching the rule ReadExtraField applies on reading.
				ArrayHelper.WriteUInt32(buffer, position, (ForceZip64 || (ulong)compressedSize >= 4294967295uL) ? uint.MaxValue : ((uint)compressedSize));
				ArrayHelper.WriteUInt32(buffer, position + 4, (ForceZip64 || (ulong)uncompressedSize >= 4294967295uL) ? uint.MaxValue : ((uint)uncompressedSize));
				position += 8;
				string entryName = name;
				ushort nameLength = (ushort)entryName.Length;
				buffer[position++] = (byte)(nameLength & 0xFFu);
				buffer[position++] = (byte)((nameLength & 0xFF00u) >> 8);
				// Only the low byte of the extra length is set; extraSize is at most 16, so it
				// fits.
				buffer[position++] = (byte)((extraSize != 0) ? (extraSize + 4) : 0);
				buffer[position++] = 0;
				for (int i = 0; i < entryName.Length; i++)
				{
					// Each character keeps only its low byte, so the name occupies name.Length
					// bytes. WriteCentralHeader relies on that when it copies the name from this
					// buffer.
					buffer[position] = (byte)entryName[i];
					position++;
				}
				if (zip64)
				{
					buffer[position++] = 1;
					buffer[position++] = 0;
					buffer[position++] = (byte)extraSize;
					buffer[position++] = 0;
					if (ForceZip64 || (ulong)uncompressedSize >= 4294967295uL)
					{
						buffer[position++] = (byte)(uncompressedSize & 0xFF);
						buffer[position++] = (byte)((uncompressedSize & 0xFF00) >> 8);
						buffer[position++] = (byte)((uncompressedSize & 0xFF0000L) >> 16);
						buffer[position++] = (byte)((uncompressedSize & 4278190080u) >> 24);
						buffer[position++] = (byte)((uncompressedSize & 0xFF00000000L) >> 32);
						buffer[position++] = (byte)((uncompressedSize & 0xFF0000000000L) >> 40);
						buffer[position++] = (byte)((uncompressedSize & 0xFF000000000000L) >> 48);
						buffer[position++] = (byte)((ulong)uncompressedSize >> 56);
					}
					if (ForceZip64 || (ulong)compressedSize >= 4294967295uL)
					{
						buffer[position++] = (byte)(compressedSize & 0xFF);
						buffer[position++] = (byte)((compressedSize & 0xFF00) >> 8);
						buffer[position++] = (byte)((compressedSize & 0xFF0000L) >> 16);
						buffer[position++] = (byte)((compressedSize & 4278190080u) >> 24);
						buffer[position++] = (byte)((compressedSize & 0xFF00000000L) >> 32);
						buffer[position++] = (byte)((compressedSize & 0xFF0000000000L) >> 40);
						buffer[position++] = (byte)((compressedSize & 0xFF000000000000L) >> 48);
						buffer[position++] = (byte)((ulong)compressedSize >> 56);
					}
				}
			}
			output.Write(buffer, 0, length);
		}
	}

	protected readonly List<ZipEntry> Entries;

	protected readonly List<CentralDirectoryHeader> CentralHeaders;

	internal const int LocalHeaderSignature = 67324752;

	internal const int DataDescriptorSignature = 134695760;

	internal const int CentralHeaderSignature = 33639248;

	internal const int Zip64EndOfCentralDirSignature = 101075792;

	internal const int Zip64LocatorSignature = 117853008;

	internal const int EndOfCentralDirSignature = 101010256;

	internal ZipContainer()
	{
		Entries = new List<ZipEntry>();
		CentralHeaders = new List<CentralDirectoryHeader>();
	}

	/// <summary>
	/// Case-insensitive comparison, via char.ToUpper, that ignores one leading slash on each side.
	/// "/xl/A.xml" matches "XL/a.xml", and "/" matches the empty string.
	/// </summary>
	internal static bool ComparePaths(string first, string second)
	{
		int firstIndex = 0;
		int firstLength = first.Length;
		int secondIndex = 0;
		int secondLength = second.Length;
		if (firstLength != 0 && first[0] == '/')
		{
			firstIndex++;
		}
		if (secondLength != 0 && second[0] == '/')
		{
			secondIndex++;
		}
		while (true)
		{
			if (firstIndex == firstLength)
			{
				return secondIndex == secondLength;
			}
			if (secondIndex == secondLength)
			{
				break;
			}
			if (char.ToUpper(first[firstIndex]) != char.ToUpper(second[secondIndex]))
			{
				break;
			}
			firstIndex++;
			secondIndex++;
		}
		return false;
	}

	/// <summary>
	/// Linear scan that returns the first entry whose name matches under ComparePaths, or null.
	/// </summary>
	internal ZipEntry GetEntry(string name)
	{
		for (int i = 0; i < Entries.Count; i++)
		{
			ZipEntry entry = Entries[i];
			if (ComparePaths(entry.Name(), name))
			{
				return entry;
			}
		}
		return null;
	}

	public virtual void Dispose()
	{
	}

	/// <summary>
	/// Reads exactly length bytes as one character each, without text decoding. The result stops at
	/// the first NUL, but every byte is still consumed so the stream stays aligned. When asked, '\'
	/// becomes '/'.
	/// </summary>
	internal static string ReadName(Stream stream, int length, bool normalizeSeparators)
	{
		char[] buffer = new char[length];
		int end = length;
		for (int i = 0; i < length; i++)
		{
			int value = stream.ReadByte();
			if (value == -1)
			{
				ThrowCorruptArchive();
			}
			if ((value == 92) & normalizeSeparators)
			{
				value = 47;
			}
			buffer[i] = (char)value;
			if (value == 0 && end > i)
			{
				end = i;
			}
		}
		return new string(buffer, 0, end);
	}

	internal static void WriteInt32(byte[] buffer, int offset, int value)
	{
		StoreInt32(buffer, offset, value);
	}

	internal static void StoreInt32(byte[] buffer, int offset, int value)
	{
		buffer[offset] = (byte)value;
		buffer[offset + 1] = (byte)(value >> 8);
		buffer[offset + 2] = (byte)(value >> 16);
		buffer[offset + 3] = (byte)(value >> 24);
	}

	internal static int ReadSignedInt32(Stream stream)
	{
		return ReadInt32(stream);
	}

	internal static int ReadInt32(Stream stream)
	{
		int byte0 = stream.ReadByte();
		int byte1 = stream.ReadByte();
		int byte2 = stream.ReadByte();
		int byte3 = stream.ReadByte();
		// ReadByte returns -1 at end of stream, so the OR is negative if any of the four reads
		// failed.
		if ((byte0 | byte1 | byte2 | byte3) < 0)
		{
			ThrowCorruptArchive();
		}
		return byte0 + (byte1 << 8) + (byte2 << 16) + (byte3 << 24);
	}

	internal static long ReadInt64(Stream stream)
	{
		// C# evaluates the left operand first, so the low 32 bits are read before the high ones.
		return ReadUInt32(stream) + ((long)ReadUInt32(stream) << 32);
	}

	internal static uint ReadUInt32(Stream stream)
	{
		int byte0 = stream.ReadByte();
		int byte1 = stream.ReadByte();
		int byte2 = stream.ReadByte();
		int byte3 = stream.ReadByte();
		if ((byte0 | byte1 | byte2 | byte3) < 0)
		{
			ThrowCorruptArchive();
		}
		return (uint)(byte0 + (byte1 << 8) + (byte2 << 16) + (byte3 << 24));
	}

	internal static int ReadUInt16(Stream stream)
	{
		int low = stream.ReadByte();
		int high = stream.ReadByte();
		if ((low | high) < 0)
		{
			ThrowCorruptArchive();
		}
		return low + (high << 8);
	}

	internal static void ThrowCorruptArchive()
	{
		throw new IOException("Corrupt Zip Archive");
	}

	internal static void ThrowUnsupportedArchive()
	{
		throw new IOException("Unsupported Zip Archive");
	}

	/// <summary>
	/// First tries the last 22 bytes, the size of an end record with no comment. Otherwise it steps
	/// back 512 bytes at a time over 534-byte windows that overlap by 22, so a record straddling a
	/// step is still seen; it stops once 16384 bytes from the end are reached. For a 1000-byte
	/// stream, the windows start at 466 and then at 0.
	/// </summary>
	protected long FindEndOfCentralDirectory(Stream stream)
	{
		long length = stream.Length;
		long position = length - 22;
		if (position >= 0)
		{
			stream.Seek(position, SeekOrigin.Begin);
			byte[] buffer = new byte[22];
			stream.Read(buffer, 0, 22);
			if (ArrayHelper.FindInt32(101010256, buffer, 0, 22) == 0)
			{
				return ReadCentralDirectoryOffset(buffer, 0, stream, position);
			}
			int step = 512;
			buffer = new byte[step + 22];
			while (position > 0 && length - position < 16384)
			{
				position -= step;
				if (position < 0)
				{
					position = 0L;
				}
				stream.Seek(position, SeekOrigin.Begin);
				stream.Read(buffer, 0, buffer.Length);
				int found = ArrayHelper.FindInt32(101010256, buffer, 0, buffer.Length);
				if (found >= 0)
				{
					return ReadCentralDirectoryOffset(buffer, found, stream, position + found);
				}
			}
		}
		ThrowCorruptArchive();
		return 0L;
	}

	/// <summary>
	/// Uses end-record offsets 4 and 6 (disk numbers), 8 and 10 (entry counts) and 16 (directory
	/// offset); a multi-disk layout, where the pairs differ, is rejected. An all-ones offset leads
	/// to the Zip64 locator 20 bytes earlier, whose field at 8 points to the Zip64 end record; its
	/// 64-bit directory offset sits at 48.
	/// </summary>
	private long ReadCentralDirectoryOffset(byte[] record, int offset, Stream stream, long recordPosition)
	{
		int entryCount = ArrayHelper.ReadUInt16(record, offset + 10);
		if (entryCount != ArrayHelper.ReadUInt16(record, offset + 8) || ArrayHelper.ReadUInt16(record, offset + 4) != ArrayHelper.ReadUInt16(record, offset + 6))
		{
			ThrowUnsupportedArchive();
		}
		CentralHeaders.Capacity = entryCount;
		uint directoryOffset = ArrayHelper.ReadUInt32(record, offset + 16);
		if (directoryOffset != uint.MaxValue)
		{
			return directoryOffset;
		}
		stream.Seek(recordPosition - 20, SeekOrigin.Begin);
		record = new byte[56];
		stream.Read(record, 0, 20);
		if (ArrayHelper.ReadInt32(record, 0) != 117853008)
		{
			ThrowCorruptArchive();
		}
		long zip64RecordOffset = ArrayHelper.ReadInt64(record, 8);
		stream.Seek(zip64RecordOffset, SeekOrigin.Begin);
		stream.Read(record, 0, record.Length);
		if (ArrayHelper.ReadInt32(record, 0) != 101075792)
		{
			ThrowCorruptArchive();
		}
		return ArrayHelper.ReadInt64(record, 48);
	}

	/// <summary>
	/// The high 16 bits hold day (5 bits), month (4) and years since 1980 (7); the low 16 hold
	/// hour, minute and seconds halved. A seconds field of 29 gives 58. Zero, or fields that make
	/// no valid date such as month 0, give DateTime.Now.
	/// </summary>
	internal static DateTime FromDosDateTime(int value)
	{
		if (value != 0)
		{
			int datePart = (int)((uint)(value >> 16) & 0xFFFFu);
			int day = (datePart & 0x1F) & 0x1F;
			int month = ((datePart & 0x1E0) >> 5) & 0xF;
			int year = 1980 + (((datePart & 0xFE00) >> 9) & 0x7F);
			int timePart = (int)(((uint)value) & 0xFFFFu);
			int hour = ((timePart & 0xF800) >> 11) & 0x1F;
			int minute = ((timePart & 0x7E0) >> 5) & 0x3F;
			int second = ((timePart & 0x1F) << 1) & 0x3F;
			try
			{
				return new DateTime(year, month, day, hour, minute, second, 0);
			}
			catch (Exception)
			{
			}
		}
		return DateTime.Now;
	}

	/// <summary>
	/// Seconds are halved, so odd seconds round down. Year offsets outside 0 to 127 wrap through
	/// the byte cast and the 7-bit mask.
	/// </summary>
	internal static int ToDosDateTime(DateTime value)
	{
		ushort datePart = (ushort)(((byte)value.Day & 0x1Fu) | (((byte)value.Month << 5) & 0x1E0u) | (((byte)(value.Year - 1980) << 9) & 0xFE00u));
		ushort timePart = (ushort)(((byte)(value.Second / 2) & 0x1Fu) | (((byte)value.Minute << 5) & 0x7E0u) | (((byte)value.Hour << 11) & 0xF800u));
		return (int)((((uint)datePart) << 16) | timePart);
	}
}
