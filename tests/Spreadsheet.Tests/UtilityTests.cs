using System.Text;
using Xunit;

namespace Spreadsheet.Tests
{
    public class UtilityTests
    {
        [Theory]
        [InlineData("", "d41d8cd98f00b204e9800998ecf8427e")]
        [InlineData("abc", "900150983cd24fb0d6963f7d28e17f72")]
        [InlineData("12345678901234567890123456789012345678901234567890123456789012345678901234567890", "57edf4a22be3c955ac49da2e2107b67a")]
        public void Md5DigestMatchesTheStandardVectors(string text, string expected)
        {
            byte[] data = Encoding.ASCII.GetBytes(text);
            byte[] buffer = new byte[Md5Hasher.GetPaddedLength(data.Length)];
            data.CopyTo(buffer, 0);
            byte[] digest = new Md5Hasher().FinalizeDigest(null, buffer, data.Length);
            var hex = new StringBuilder();
            foreach (byte b in digest)
                hex.Append(b.ToString("x2"));
            Assert.Equal(expected, hex.ToString());
        }
    }

    public class StorageTests
    {
        // The gap buffer that holds a row's cells: inserting and deleting move the gap, and every
        // cell keeps its logical order through the moves.
        [Fact]
        public void GapBufferKeepsOrderThroughInsertAndDelete()
        {
            var cells = new CircularBuffer<string>();
            cells.ResetStorage();
            for (int i = 0; i < 5; i++)
                cells.PlaceAt(i, "r" + i);
            cells.OpenGap(2, 2);
            Assert.Equal(7, cells.Count);
            Assert.Equal(new[] { "r0", "r1", null, null, "r2", "r3", "r4" }, Logical(cells));

            cells.RemoveRange(0, 1);
            cells.PlaceAt(1, "x");
            Assert.Equal(new[] { "r1", "x", null, "r2", "r3", "r4" }, Logical(cells));

            // Placing past the end grows the buffer; trailing empty cells are trimmed again.
            cells.PlaceAt(8, "y");
            Assert.Equal(9, cells.Count);
            cells[8] = null;
            Assert.Equal(6, cells.TrimTrailingEmpty());
            cells.Compact();
            Assert.Equal(new[] { "r1", "x", null, "r2", "r3", "r4" }, Logical(cells));
        }

        private static string[] Logical(CircularBuffer<string> cells)
        {
            var result = new string[cells.Count];
            for (int i = 0; i < result.Length; i++)
                result[i] = cells[i];
            return result;
        }

        [Theory]
        [InlineData("", 0x811c9dc5u)]
        [InlineData("a", 0xe40c292cu)]
        [InlineData("foobar", 0xbf9cf968u)]
        public void StringHashIsFnv1a(string text, uint expected)
        {
            Assert.Equal(expected, StringHasher.Fnv1aHash(text));
        }
    }
}
