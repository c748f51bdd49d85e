using System;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using SpreadsheetGear;
using SpreadsheetGear.Drawing.Printing;
using SpreadsheetGear.Printing;
using SpreadsheetGear.Shapes;
using Xunit;
using Color = System.Drawing.Color;
using PaperSize = SpreadsheetGear.PaperSize;

namespace Spreadsheet.Tests
{
    // Shapes added through the API, a range drawn into a bitmap by the component's
    // Image class, and a sheet printed to a print preview with the pages its page setup gives.
    public class DrawingTests : IClassFixture<LicensedComponent>
    {
        [Fact]
        public void ShapeAddedThroughTheApiReadsBack()
        {
            IWorksheet sheet = Factory.GetWorkbook().Worksheets[0];
            IShape shape = sheet.Shapes.AddShape(AutoShapeType.Rectangle, 12, 24, 120, 60);
            shape.TextFrame.Characters.Text = "Total";
            shape.Fill.ForeColor.RGB = SpreadsheetGear.Color.FromArgb(255, 0, 0);

            Assert.Equal(1, sheet.Shapes.Count);
            IShape back = sheet.Shapes[0];
            Assert.Equal(AutoShapeType.Rectangle, back.AutoShapeType);
            Assert.Equal(ShapeType.AutoShape, back.Type);
            Assert.Equal(12, back.Left, 3);
            Assert.Equal(24, back.Top, 3);
            Assert.Equal(120, back.Width, 3);
            Assert.Equal(60, back.Height, 3);
            Assert.Equal("Total", back.TextFrame.Characters.Text);
            Assert.Equal(SpreadsheetGear.Color.FromArgb(255, 0, 0), back.Fill.ForeColor.RGB);
        }

        // A minimum set above the maximum raises the maximum, and the value follows; a maximum set
        // below the minimum lowers the minimum.
        [Fact]
        public void SpinnerLimitsFollowEachOther()
        {
            IShape spinner = Factory.GetWorkbook().Worksheets[0].Shapes.AddFormControl(FormControlType.Spinner, 10, 10, 20, 40);
            IControlFormat control = spinner.ControlFormat;
            control.Max = 100;
            control.Value = 50;
            control.Min = 150;
            Assert.Equal(150, control.Max);
            Assert.Equal(150, control.Value);
            control.Max = 10;
            Assert.Equal(10, control.Min);
            Assert.Equal(10, control.Value);
        }

        [Fact]
        public void ListBoxItemsAreTheTextsOfItsFillRange()
        {
            IWorksheet sheet = Factory.GetWorkbook().Worksheets[0];
            sheet.Cells["A1:A3"].Value = new object[,] { { 1.5 }, { 2.0 }, { "x" } };
            IControlFormat list = sheet.Shapes.AddFormControl(FormControlType.ListBox, 10, 10, 100, 100).ControlFormat;
            list.ListFillRange = "A1:A3";
            Assert.Equal(new[] { "1.5", "2", "x" }, list.List);
        }

        // Pixels of a range drawn from A1: each row and column is its points at 96 per inch,
        // rounded.
        private static Rectangle Pixels(IRange cell)
        {
            IWorksheetWindowInfo window = cell.Worksheet.WindowInfo;
            int left = 0, top = 0, width = 0, height = 0;
            for (int c = 0; c < cell.Column + cell.ColumnCount; c++)
            {
                int size = Pixel(window.ColumnToPoints(c + 1) - window.ColumnToPoints(c));
                if (c < cell.Column)
                    left += size;
                else
                    width += size;
            }
            for (int r = 0; r < cell.Row + cell.RowCount; r++)
            {
                int size = Pixel(window.RowToPoints(r + 1) - window.RowToPoints(r));
                if (r < cell.Row)
                    top += size;
                else
                    height += size;
            }
            return new Rectangle(left, top, width, height);
        }

        private static int Pixel(double points)
        {
            return (int)Math.Round(points * 96 / 72);
        }

        private static bool IsDark(Color c)
        {
            return c.R + c.G + c.B < 200;
        }

        [Fact]
        public void RangeDrawnIntoBitmapShowsTextBorderFillAndShape()
        {
            IWorksheet sheet = Factory.GetWorkbook().Worksheets[0];
            sheet.Cells["A1"].Value = "WWWW";
            // A green rectangle over D3: 40 by 20 pixels from (228, 37).
            IShape shape = sheet.Shapes.AddShape(AutoShapeType.Rectangle, 171, 27.75, 30, 15);
            shape.Fill.ForeColor.RGB = SpreadsheetGear.Color.FromArgb(0, 255, 0);
            sheet.Cells["B2"].Interior.Color = SpreadsheetGear.Color.FromArgb(0, 0, 255);
            sheet.Cells["C3"].Borders[BordersIndex.EdgeBottom].LineStyle = LineStyle.Continuous;
            sheet.Cells["C3"].Borders[BordersIndex.EdgeBottom].Weight = BorderWeight.Thick;
            sheet.Cells["A4"].Interior.Pattern = Pattern.Gray50;
            sheet.Cells["A4"].Interior.PatternColor = SpreadsheetGear.Color.FromArgb(255, 0, 0);

            SpreadsheetGear.Drawing.Image image = new SpreadsheetGear.Drawing.Image(sheet.Cells["A1:D4"]);
            using (Bitmap bitmap = image.GetBitmap())
            {
                bitmap.Save(Path.Combine(Path.GetTempPath(), "range.png"));
                IRange all = sheet.Cells["A1:D4"];
                Assert.Equal(Pixels(all).Width + 1, bitmap.Width);
                Assert.Equal(Pixels(all).Height + 1, bitmap.Height);

                Rectangle a1 = Pixels(sheet.Cells["A1"]);
                int dark = 0;
                for (int x = a1.Left + 1; x < a1.Right - 1; x++)
                    for (int y = a1.Top + 1; y < a1.Bottom - 1; y++)
                        if (IsDark(bitmap.GetPixel(x, y)))
                            dark++;
                Assert.True(dark > 10, "text of A1 drawn: " + dark);

                Rectangle b2 = Pixels(sheet.Cells["B2"]);
                Assert.Equal(Color.FromArgb(0, 0, 255).ToArgb(), bitmap.GetPixel(b2.Left + b2.Width / 2, b2.Top + b2.Height / 2).ToArgb());
                Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(b2.Right + 5, b2.Top + b2.Height / 2).ToArgb());

                Rectangle c3 = Pixels(sheet.Cells["C3"]);
                int middle = c3.Left + c3.Width / 2;
                Assert.True(IsDark(bitmap.GetPixel(middle, c3.Bottom)), "bottom border of C3");
                Assert.False(IsDark(bitmap.GetPixel(middle, c3.Top + c3.Height / 2)), "inside C3");
                Assert.False(IsDark(bitmap.GetPixel(middle, c3.Top)), "no top border on C3");

                Assert.Equal(Color.FromArgb(0, 255, 0).ToArgb(), bitmap.GetPixel(248, 47).ToArgb());

                // A pattern shows its colour over the (automatic, white) fill colour.
                Rectangle a4 = Pixels(sheet.Cells["A4"]);
                int red = 0, white = 0;
                for (int x = a4.Left + 2; x < a4.Right - 2; x++)
                {
                    int argb = bitmap.GetPixel(x, a4.Top + a4.Height / 2).ToArgb();
                    if (argb == Color.FromArgb(255, 0, 0).ToArgb())
                        red++;
                    else if (argb == Color.White.ToArgb())
                        white++;
                }
                Assert.True(red > 10 && white > 10, "pattern of A4: " + red + " red, " + white + " white");
            }
        }

        [Fact]
        public void ImageOfRangeRefusesAnotherSize()
        {
            IWorksheet sheet = Factory.GetWorkbook().Worksheets[0];
            SpreadsheetGear.Drawing.Image image = new SpreadsheetGear.Drawing.Image(sheet.Cells["A1:B2"]);
            Size size = image.GetSize();
            using (Bitmap bitmap = new Bitmap(size.Width + 10, size.Height))
            using (Graphics graphics = Graphics.FromImage(bitmap))
                Assert.Throws<ArgumentOutOfRangeException>(() => image.Draw(graphics, new Rectangle(0, 0, size.Width + 10, size.Height)));
        }

        // Needs a printer (Mono asks CUPS for one even to preview); see README.
        private static PreviewPageInfo[] PrintedPages(ISheet sheet)
        {
            WorkbookPrintDocument document = new WorkbookPrintDocument(sheet, PrintWhat.Sheet);
            PreviewPrintController controller = new PreviewPrintController();
            document.PrintController = controller;
            document.Print();
            return controller.GetPreviewPageInfo();
        }

        // 120 rows by 20 columns on Letter at 100%: 53 rows of 17 pixels and 9 columns of 74 go
        // on a page (at the 96 dpi Mono measures with), so 3 pages down by 3 across. Fitted to
        // one page wide and any number tall, the zoom that fits the width leaves 2 pages down.
        [Theory]
        [InlineData(false, 0, 0, 9)]
        [InlineData(true, 1, 1, 1)]
        [InlineData(true, 1, 0, 2)]
        public void SheetPrintsToThePagesItsPageSetupGives(bool fit, int wide, int tall, int expected)
        {
            IWorksheet sheet = Factory.GetWorkbook().Worksheets[0];
            object[,] values = new object[120, 20];
            for (int row = 0; row < 120; row++)
                for (int column = 0; column < 20; column++)
                    values[row, column] = (row + 1) * 100 + column + 1;
            sheet.Cells[0, 0, 119, 19].Value = values;
            IPageSetup setup = sheet.PageSetup;
            setup.Orientation = PageOrientation.Portrait;
            setup.PaperSize = PaperSize.Letter;
            if (fit)
            {
                setup.FitToPages = true;
                setup.FitToPagesWide = wide;
                setup.FitToPagesTall = tall;
            }
            PreviewPageInfo[] pages = PrintedPages(sheet);
            pages[0].Image.Save(Path.Combine(Path.GetTempPath(), "page.png"));
            Assert.Equal(expected, pages.Length);
        }

        [Fact]
        public void PrintAreaInA1LimitsThePrintedPages()
        {
            IWorksheet sheet = Factory.GetWorkbook().Worksheets[0];
            sheet.Cells[0, 0, 119, 19].Value = 1.0;
            sheet.PageSetup.PrintArea = "A1:D40";
            Assert.Equal("$A$1:$D$40", sheet.PageSetup.PrintArea);
            Assert.Single(PrintedPages(sheet));
            Assert.Throws<ArgumentException>(() => sheet.PageSetup.PrintArea = "A1:");
        }

        [Fact]
        public void PrintTitlesInA1RepeatOnEveryPage()
        {
            IWorkbook book = Factory.GetWorkbook();
            IWorksheet sheet = book.Worksheets[0];
            sheet.Cells["A1"].Value = "Heading";
            sheet.Cells["T120"].Value = 1.0;
            sheet.PageSetup.PrintTitleRows = "$1:$2";
            sheet.PageSetup.PrintTitleColumns = "$A:$B";
            Assert.Throws<ArgumentException>(() => sheet.PageSetup.PrintTitleRows = "$A:$B");
            foreach (FileFormat format in new FileFormat[] { FileFormat.OpenXMLWorkbook, FileFormat.Excel8 })
            {
                IPageSetup back = Factory.GetWorkbookSet().Workbooks.OpenFromMemory(book.SaveToMemory(format)).Worksheets[0].PageSetup;
                Assert.Equal("$1:$2", back.PrintTitleRows);
                Assert.Equal("$A:$B", back.PrintTitleColumns);
            }

            // 3 pages down by 3 across, each starting with A1's text.
            PreviewPageInfo[] pages = PrintedPages(sheet);
            Assert.Equal(9, pages.Length);
            foreach (PreviewPageInfo page in pages)
            {
                Bitmap bitmap = (Bitmap)page.Image;
                int dark = 0;
                for (int x = 40; x < 200; x++)
                    for (int y = 60; y < 110; y++)
                        if (IsDark(bitmap.GetPixel(x, y)))
                            dark++;
                Assert.True(dark > 10, "A1 on the page: " + dark);
            }
        }

        // Printed to the default queue, the PDF printer .ci/run sets up (its files go to ~/PDF),
        // and read back with pdftotext.
        [Fact]
        public void PrintedPageHoldsTheSheetsText()
        {
            IWorksheet sheet = Factory.GetWorkbook().Worksheets[0];
            string mark = "Printed" + new Random().Next(100000000);
            sheet.Cells["B2"].Value = mark;
            sheet.Cells["C3"].Value = 12345.5;
            DateTime start = DateTime.Now.AddSeconds(-1);
            WorkbookPrintDocument document = new WorkbookPrintDocument(sheet, PrintWhat.Sheet);
            document.PrintController = new StandardPrintController();
            document.Print();

            string folder = Path.Combine(Environment.GetEnvironmentVariable("HOME"), "PDF");
            for (int wait = 0; wait < 60; wait++)
            {
                System.Threading.Thread.Sleep(500);
                foreach (string file in Directory.Exists(folder) ? Directory.GetFiles(folder, "*.pdf") : new string[0])
                {
                    if (File.GetLastWriteTime(file) < start)
                        continue;
                    string text = PdfText(file);
                    if (text.Contains(mark))
                    {
                        File.Delete(file);
                        Assert.Contains("12345.5", text);
                        return;
                    }
                }
            }
            Assert.True(false, "no printed page holds " + mark);
        }

        private static string PdfText(string file)
        {
            using (System.Diagnostics.Process process = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("pdftotext", "\"" + file + "\" -") { UseShellExecute = false, RedirectStandardOutput = true }))
            {
                string text = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return text;
            }
        }

        [Fact]
        public void MarginsWiderThanThePaperStopThePrint()
        {
            IWorksheet sheet = Factory.GetWorkbook().Worksheets[0];
            sheet.Cells["A1"].Value = 1;
            sheet.PageSetup.LeftMargin = 400;
            sheet.PageSetup.RightMargin = 400;
            Exception error = Assert.Throws<Exception>(() => PrintedPages(sheet));
            Assert.Contains("margins", error.Message);
        }
    }
}
