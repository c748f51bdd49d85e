/*
 * Checks SpreadsheetGear's Color type: named colours with their channels and equality, rejection
 * of channel values outside a byte, system colours that match System.Drawing's, and conversion in
 * both directions with System.Drawing.Color, covering known, system and empty colours.
 */
using SpreadsheetGear;
using Xunit;
using DrawingColor = System.Drawing.Color;

namespace Spreadsheet.Tests
{
    public class ColorTests
    {
        [Fact]
        public void NamedColoursAreOpaqueRgb()
        {
            Assert.Equal(unchecked((int)0xFF7CFC00), Colors.LawnGreen.ToArgb());
            Assert.Equal(124, Colors.LawnGreen.R);
            Assert.Equal(252, Colors.LawnGreen.G);
            Assert.Equal(0, Colors.LawnGreen.B);
            // FromArgb with three channels gives an opaque colour equal to the named one.
            Assert.Equal(Colors.LawnGreen, Color.FromArgb(124, 252, 0));
            // Equality includes alpha: the same RGB with alpha 254 is a different colour.
            Assert.NotEqual(Colors.LawnGreen, Color.FromArgb(254, 124, 252, 0));
        }

        [Fact]
        public void ChannelsOutsideAByteAreRejected()
        {
            // 256 is one above the byte range and -1 one below it, and both throw
            // ArgumentException.
            Assert.Throws<System.ArgumentException>(() => Color.FromArgb(256, 0, 0));
            Assert.Throws<System.ArgumentException>(() => Color.FromArgb(0, -1, 0, 0));
        }

        // System colours stay known colours and resolve through the graphics platform each time
        // they are read, so they follow the desktop's colours.
        [Fact]
        public void SystemColoursResolveToThePlatformColours()
        {
            Assert.Equal(DrawingColor.FromKnownColor(System.Drawing.KnownColor.Window).ToArgb(), SpreadsheetGear.SystemColors.Window.ToArgb());
            Assert.Equal(DrawingColor.FromKnownColor(System.Drawing.KnownColor.WindowText).ToArgb(), SpreadsheetGear.SystemColors.WindowText.ToArgb());
            Assert.Equal(DrawingColor.Transparent.ToArgb(), Colors.Transparent.ToArgb());
        }

        [Fact]
        public void ConversionToAndFromDrawingColours()
        {
            DrawingColor green = SpreadsheetGear.Drawing.Color.GetDrawingColor(Colors.LawnGreen);
            Assert.Equal(unchecked((int)0xFF7CFC00), green.ToArgb());
            Assert.Equal(Colors.LawnGreen, SpreadsheetGear.Drawing.Color.GetSpreadsheetGearColor(DrawingColor.FromArgb(124, 252, 0)));

            // A known colour keeps its identity both ways; an empty colour stays empty.
            Assert.Equal(DrawingColor.Transparent, SpreadsheetGear.Drawing.Color.GetDrawingColor(Colors.Transparent));
            Color window = SpreadsheetGear.Drawing.Color.GetSpreadsheetGearColor(System.Drawing.SystemColors.Window);
            Assert.Equal(SpreadsheetGear.SystemColors.Window, window);
            // The system colour converts back to System.Drawing's own SystemColors.Window, which
            // is compared with Color.Equals and so must match in more than its ARGB value.
            Assert.Equal(System.Drawing.SystemColors.Window, SpreadsheetGear.Drawing.Color.GetDrawingColor(window));
            // default(Color) is the empty colour, and it converts to an empty drawing colour.
            Assert.True(SpreadsheetGear.Drawing.Color.GetDrawingColor(default(Color)).IsEmpty);
        }
    }
}
