using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using Xunit;

namespace Spreadsheet.Tests
{
    public class ZipTests
    {
        private static byte[] SampleData()
        {
            // Repeated text compresses into back-references; the pseudo-random tail gives literals.
            var text = new StringBuilder();
            for (int i = 0; i < 400; i++)
                text.Append("<row r=\"").Append(i).Append("\"><c t=\"s\"><v>").Append(i % 7).Append("</v></c></row>");
            byte[] head = Encoding.UTF8.GetBytes(text.ToString());
            byte[] data = new byte[head.Length + 5000];
            Buffer.BlockCopy(head, 0, data, 0, head.Length);
            var random = new Random(7);
            for (int i = head.Length; i < data.Length; i++)
                data[i] = (byte)random.Next(256);
            return data;
        }

        private static byte[] ReadAll(Stream stream)
        {
            var output = new MemoryStream();
            stream.CopyTo(output);
            return output.ToArray();
        }

        // An entry written by the archive writer (deflated, with CRC and sizes patched into its
        // local header) reads back through the central directory, the entry's segment of the
        // archive and the component's own inflater.
        [Fact]
        public void ArchiveEntryRoundTripsThroughDeflateAndInflate()
        {
            byte[] data = SampleData();
            var archive = new MemoryStream();
            var writer = new ZipArchiveWriter(archive);
            ZipContainer.ZipEntry written = writer.CreateEntry("xl/worksheets/sheet1.xml");
            written.GetWriteStream().Write(data, 0, data.Length);
            written.FinishEntry();
            long directoryStart = archive.Position;
            writer.Dispose();

            Assert.True(written.CompressedSize() < data.Length / 2);
            archive.Position = directoryStart;
            var header = ZipContainer.CentralDirectoryHeader.ReadFrom(archive);
            Assert.Equal("xl/worksheets/sheet1.xml", header.FileName());
            Assert.Equal((long)data.Length, header.UncompressedSize());
            Assert.Null(ZipContainer.CentralDirectoryHeader.ReadFrom(archive));

            var read = ZipContainer.ZipEntry.OpenEntry(new ZipContainer(), archive, header);
            Assert.Equal(ZipContainer.CompressionMethod.Deflated, read.Compression());
            Assert.Equal(data, ReadAll(read.GetReadStream()));
        }

        // More entries than the end record's 16-bit count holds: the count goes in the ZIP64
        // record, and another reader finds every entry.
        [Fact]
        public void ArchiveOfMoreThan65535EntriesKeepsItsCount()
        {
            var archive = new MemoryStream();
            var writer = new ZipArchiveWriter(archive);
            for (int i = 0; i < 65537; i++)
                writer.CreateEntry("e" + i).FinishEntry();
            writer.Dispose();

            archive.Position = 0;
            using (var read = new ZipArchive(archive, ZipArchiveMode.Read))
                Assert.Equal(65537, read.Entries.Count);
        }

        [Fact]
        public void CrcMatchesTheZipCheckValue()
        {
            var crc = new ZipContainer.Crc32();
            crc.Reset();
            byte[] check = Encoding.ASCII.GetBytes("123456789");
            crc.Update(check, 0, 4);
            crc.Update(check, 4, 5);
            Assert.Equal(0xCBF43926u, crc.Checksum());
            Assert.Equal(9L, crc.TotalBytes());
        }

        [Fact]
        public void InflaterRejectsCorruptData()
        {
            // Block type 3 is reserved in deflate, so the first three bits 1,1,1 are invalid.
            var corrupt = new MemoryStream(new byte[] { 0xFF, 0xFF, 0xFF, 0xFF });
            Stream stream = LimitedDeflateStream.CreateDecompressor(corrupt, false, 100, 4);
            Assert.Throws<IOException>(() => ReadAll(stream));
        }
    }
}
