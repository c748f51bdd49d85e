using SpreadsheetGear;
using Xunit;

namespace Spreadsheet.Tests
{
    public class ColorTests
    {
        [Fact]
        public void ChannelsOutsideAByteAreRejected()
        {
            Assert.Throws<System.ArgumentException>(() => Color.FromArgb(256, 0, 0));
            Assert.Throws<System.ArgumentException>(() => Color.FromArgb(0, -1, 0, 0));
        }
    }
}
