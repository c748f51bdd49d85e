/*
 * Writes a ZIP archive onto a caller-supplied stream. CreateEntry registers entries that write at
 * the stream's current position. Finish, which the first Dispose also runs, appends a central
 * directory header for each entry in creation order, then the end record. The directory starts
 * wherever the stream is after the last entry, so entry data must be complete before Finish. Large
 * offsets, more than 65535 entries or ForceZip64 add a ZIP64 end record ahead of the classic one.
 */
using System;
using System.IO;

internal class ZipArchiveWriter : ZipContainer
{
	private Stream stream;
	private ZipContainer.ZipEntry currentEntry;
	private DateTime creationTime;

	internal ZipArchiveWriter(Stream stream)
	{
		this.stream = stream;
		// Each entry made by CreateEntry gets this single timestamp as its last-modified time, not
		// its own creation moment.
		this.creationTime = DateTime.Now;
	}

	internal ZipContainer.ZipEntry CreateEntry(string name)
	{
		ZipContainer.ZipEntry entry = ZipContainer.ZipEntry.CreateEntry(this, this.stream, name);
		entry.SetLastModified(this.creationTime);
		this.Entries.Add(entry);
		this.currentEntry = entry;
		return entry;
	}

	internal void Finish()
	{
		this.WriteCentralDirectory();
	}

	private void WriteCentralDirectory()
	{
		// These positions give the directory's offset and byte length, which both end records
		// store.
		long start = this.stream.Position;
		for (int i = 0; i < this.Entries.Count; i++)
		{
			this.Entries[i].WriteCentralHeader(this.stream);
		}
		long end = this.stream.Position;
		this.WriteEndOfCentralDirectory(start, end);
	}

	private void WriteZip64EndOfCentralDirectory(long start, long end)
	{
		byte[] array = new byte[76];
		ArrayHelper.WriteInt64(array, 0, 101075792L);
		ArrayHelper.WriteInt64(array, 4, 44L);
		ArrayHelper.WriteInt16(array, 12, 45);
		ArrayHelper.WriteInt16(array, 14, 45);
		ArrayHelper.WriteInt64(array, 24, this.Entries.Count);
		ArrayHelper.WriteInt64(array, 32, this.Entries.Count);
		ArrayHelper.WriteInt64(array, 40, end - start);
		ArrayHelper.WriteInt64(array, 48, start);
		ArrayHelper.WriteInt64(array, 56, 117853008L);
		ArrayHelper.WriteInt32(array, 60, 0);
		ArrayHelper.WriteInt64(array, 64, end);
		ArrayHelper.WriteInt32(array, 72, 1);
		this.stream.Write(array, 0, array.Length);
	}

	private void WriteEndOfCentralDirectory(long start, long end)
	{
		// For example, 70,000 entries or a directory starting at 5,000,000,000 bytes each cause
		// the ZIP64 record to be written first.
		if (start >= 4294967295L || this.Entries.Count > 65535 || ZipContainer.ZipEntry.ForceZip64)
		{
			this.WriteZip64EndOfCentralDirectory(start, end);
		}
		byte[] record = new byte[22];
		int pos = 0;

		// signature
		record[pos++] = 80;
		record[pos++] = 75;
		record[pos++] = 5;
		record[pos++] = 6;

		// disk numbers
		record[pos++] = 0;
		record[pos++] = 0;
		record[pos++] = 0;
		record[pos++] = 0;

		// entry counts
		// A count above 65535 is stored as 65535, and the ZIP64 record above holds it.
		int count = Math.Min(this.Entries.Count, 65535);
		record[pos++] = (byte)(count & 255);
		record[pos++] = (byte)((count & 65280) >> 8);
		// Counts are little-endian and written twice; 300 entries give bytes 44 then 1 in each
		// field.
		record[pos++] = (byte)(count & 255);
		record[pos++] = (byte)((count & 65280) >> 8);

		// central directory size
		uint size = (uint)(end - start);
		record[pos++] = (byte)(size & 255u);
		record[pos++] = (byte)((size & 65280u) >> 8);
		record[pos++] = (byte)((size & 16711680u) >> 16);
		record[pos++] = (byte)((size & 4278190080u) >> 24);

		// central directory offset
		uint offset = (start < 4294967295L && !ZipContainer.ZipEntry.ForceZip64) ? (uint)start : 4294967295u;
		record[pos++] = (byte)(offset & 255u);
		record[pos++] = (byte)((offset & 65280u) >> 8);
		record[pos++] = (byte)((offset & 16711680u) >> 16);
		record[pos++] = (byte)((offset & 4278190080u) >> 24);

		// comment length
		record[pos++] = 0;
		record[pos++] = 0;

		this.stream.Write(record, 0, pos);
	}

	public override void Dispose()
	{
		if (this.stream != null)
		{
			this.Finish();
			// A null stream makes later Dispose calls skip Finish, so the directory is written
			// only once.
			this.stream = null;
		}
	}

	internal void ReleaseCurrentEntry(ZipContainer.ZipEntry entry)
	{
		// Clears the current entry whatever entry is passed in.
		this.currentEntry = null;
	}
}
