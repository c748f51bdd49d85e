using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using SpreadsheetGear;
using SpreadsheetGear.Shapes;
using Xunit;

namespace Spreadsheet.Tests
{
    // A workbook saved as xlsx and as xls opens again with the same values and formulas;
    // a damaged file gives the component's error.
    public class FileTests : IClassFixture<LicensedComponent>
    {
        private static IWorkbook SampleBook()
        {
            IWorkbook book = Factory.GetWorkbook();
            IRange cells = book.Worksheets[0].Cells;
            cells["A1"].Value = 1.5;
            cells["A2"].Value = 2.0;
            cells["A3"].Value = 3.0;
            cells["A4"].Formula = "=SUM(A1:A3)*2";
            cells["A5"].Formula = "=(A1,A2)*0.5";
            cells["B1"].Value = "Hello";
            cells["C1"].Value = new DateTime(2024, 3, 15);
            return book;
        }

        private static IRange Reopen(IWorkbook book, FileFormat format)
        {
            byte[] saved = book.SaveToMemory(format);
            return Factory.GetWorkbookSet().Workbooks.OpenFromMemory(saved).Worksheets[0].Cells;
        }

        [Theory]
        [InlineData(FileFormat.OpenXMLWorkbook)]
        [InlineData(FileFormat.Excel8)]
        public void ValuesAndFormulasSurviveSavingAndOpening(FileFormat format)
        {
            IWorkbook book = SampleBook();
            IRange cells = Reopen(book, format);
            Assert.Equal(1.5, cells["A1"].Value);
            Assert.Equal(3.0, cells["A3"].Value);
            Assert.Equal("=SUM(A1:A3)*2", cells["A4"].Formula);
            Assert.Equal(13.0, cells["A4"].Value);
            Assert.Equal("=(A1,A2)*0.5", cells["A5"].Formula);
            Assert.Equal(ValueError.Value, cells["A5"].Value);
            Assert.Equal("Hello", cells["B1"].Value);
            Assert.Equal(45366.0, cells["C1"].Value);
            Assert.Equal(book.Worksheets[0].Cells["C1"].NumberFormat, cells["C1"].NumberFormat);
        }

        [Fact]
        public void XlsFormulasKeepTheNamesTheyUse()
        {
            IWorkbook book = SampleBook();
            book.Names.Add("Rate", "=2");
            book.Names.Add("Total", "=Rate*Sheet1!$A$3");
            book.Names.Add("Gross", "=Total+1");
            book.Worksheets[0].Names.Add("First", "=Sheet1!$A$1");
            book.Worksheets[0].Cells["D1"].Formula = "=Gross+Total+First";

            IRange cells = Reopen(book, FileFormat.Excel8);
            Assert.Equal("=Gross+Total+First", cells["D1"].Formula);
            Assert.Equal(14.5, cells["D1"].Value);
            Assert.Equal("=Rate*Sheet1!$A$3", cells.Worksheet.Workbook.Names["Total"].RefersTo);
        }

        [Fact]
        public void XlsKeepsAddInFunctionsAndUnknownNames()
        {
            // The add-in functions' book and its names are written beside the formulas that use
            // them, also where a refused print area left one behind.
            IWorkbook book = SampleBook();
            IWorksheet sheet = book.Worksheets[0];
            sheet.Cells["D1"].Formula = "=EDATE(C1,1)";
            sheet.Cells["D2"].Formula = "=nosuch+1";
            Assert.Throws<ArgumentException>(() => sheet.PageSetup.PrintArea = "A1:B");

            IRange cells = Reopen(book, FileFormat.Excel8);
            Assert.Equal("=EDATE(C1,1)", cells["D1"].Formula);
            Assert.Equal(45397.0, cells["D1"].Value);
            Assert.Equal("=nosuch+1", cells["D2"].Formula);
        }

        [Theory]
        [InlineData(FileFormat.OpenXMLWorkbook)]
        [InlineData(FileFormat.Excel8)]
        public void SheetQualifiedNamesSurviveSavingAndOpening(FileFormat format)
        {
            // A workbook name written with a sheet reads back as the workbook name it is.
            IWorkbook book = SampleBook();
            book.Worksheets.Add();
            book.Names.Add("Rate", "=2");
            IRange cells = book.Worksheets[0].Cells;
            cells["D1"].Formula = "=Sheet2!nosuch";
            cells["D2"].Formula = "=Sheet2!Rate";
            cells["D3"].Formula = "=nosuch";
            cells["D4"].Formula = "=Sheet2!nosuch";

            cells = Reopen(book, format);
            Assert.Equal("=Sheet2!nosuch", cells["D1"].Formula);
            Assert.Equal(ValueError.Name, cells["D1"].Value);
            Assert.Equal("=Rate", cells["D2"].Formula);
            Assert.Equal(2.0, cells["D2"].Value);
            Assert.Equal("=nosuch", cells["D4"].Formula);
            Assert.Equal(ValueError.Name, cells["D4"].Value);
        }

        [Theory]
        [InlineData(FileFormat.OpenXMLWorkbook)]
        [InlineData(FileFormat.Excel8)]
        public void ShapesWithTextSurviveSavingAndOpening(FileFormat format)
        {
            IWorkbook book = SampleBook();
            IShapes shapes = book.Worksheets[0].Shapes;
            shapes.AddLine(100, 60, 10, 10);
            shapes.AddShape(AutoShapeType.Oval, 120, 10, 80, 40).TextFrame.Characters.Text = "Oval";
            shapes.AddTextBox(220, 10, 80, 40).TextFrame.Characters.Text = "Note";
            shapes.AddShape(AutoShapeType.RoundedRectangularCallout, 320, 10, 80, 40);

            IShapes back = Reopen(book, format).Worksheet.Shapes;
            Assert.Equal(4, back.Count);
            Assert.Equal(ShapeType.Line, back[0].Type);
            Assert.True(back[0].HorizontalFlip && back[0].VerticalFlip);
            Assert.Equal(AutoShapeType.Oval, back[1].AutoShapeType);
            Assert.Equal("Oval", back[1].TextFrame.Characters.Text);
            Assert.Equal(ShapeType.TextBox, back[2].Type);
            Assert.Equal("Note", back[2].TextFrame.Characters.Text);
            Assert.Equal(AutoShapeType.RoundedRectangularCallout, back[3].AutoShapeType);
        }

        // A shape far down the sheet is placed in EMU beyond a 32-bit value: 200000 points is
        // 2540000000 EMU.
        [Fact]
        public void XlsxShapeFarDownKeepsItsPlaceInEmu()
        {
            IWorkbook book = SampleBook();
            book.Worksheets[0].Shapes.AddShape(AutoShapeType.Rectangle, 10, 200000, 80, 40);
            byte[] saved = book.SaveToMemory(FileFormat.OpenXMLWorkbook);
            using (var archive = new ZipArchive(new MemoryStream(saved)))
            using (var reader = new StreamReader(archive.GetEntry("xl/drawings/drawing1.xml").Open()))
                Assert.Contains("<a:off x=\"127000\" y=\"2540000000\" />", reader.ReadToEnd());
        }

        // The binary drawing records carry the kind of a bordered callout and the focus of a
        // gradient filled from a corner.
        [Fact]
        public void XlsShapesKeepTheirCalloutKindAndCornerGradient()
        {
            IWorkbook book = SampleBook();
            IShapes shapes = book.Worksheets[0].Shapes;
            shapes.AddShape(AutoShapeType.LineCallout2, 10, 10, 80, 40);
            shapes.AddShape(AutoShapeType.Rectangle, 120, 10, 80, 40).Fill.TwoColorGradient(GradientStyle.FromCornerLowerRight);
            shapes.AddShape(AutoShapeType.Rectangle, 220, 10, 80, 40).Fill.TwoColorGradient(GradientStyle.FromCornerUpperLeft);

            IShapes back = Reopen(book, FileFormat.Excel8).Worksheet.Shapes;
            Assert.Equal(AutoShapeType.LineCallout2, back[0].AutoShapeType);
            Assert.Equal(GradientStyle.FromCornerLowerRight, back[1].Fill.GradientStyle);
            Assert.Equal(GradientStyle.FromCornerUpperLeft, back[2].Fill.GradientStyle);
        }

        [Fact]
        public void XlsColumnsWithoutFormatStayOutOfTheUsedRange()
        {
            IWorkbook book = SampleBook();
            book.Worksheets[0].Cells["B:B"].NumberFormat = "0.00";
            IRange cells = Reopen(book, FileFormat.Excel8);
            Assert.Equal("$A$1:$C$5", cells.Worksheet.UsedRange.Address);
            Assert.Equal("0.00", cells["B:B"].NumberFormat);
        }

        // A CF record without a first formula is read, and left out when written; the CONDFMT
        // record before the rules counts only the rules written.
        [Fact]
        public void XlsConditionalFormatCountsOnlyTheRulesWritten()
        {
            IWorkbook book = SampleBook();
            IRange range = book.Worksheets[0].Cells["A1:A3"];
            range.FormatConditions.Add(FormatConditionType.CellValue, FormatConditionOperator.Greater, "5", null);
            range.FormatConditions.Add(FormatConditionType.CellValue, FormatConditionOperator.Less, "1", null);
            byte[] saved = book.SaveToMemory(FileFormat.Excel8);
            // The first CF record (0x01B1, cell value greater than) gets a first formula length of 0.
            int at = 0;
            while (!(saved[at] == 0xB1 && saved[at + 1] == 0x01 && saved[at + 4] == 1 && saved[at + 5] == 5))
                at++;
            saved[at + 6] = 0;
            book = Factory.GetWorkbookSet().Workbooks.OpenFromMemory(saved);
            Assert.Equal(2, book.Worksheets[0].Cells["A1:A3"].FormatConditions.Count);

            IFormatConditions back = Reopen(book, FileFormat.Excel8)["A1:A3"].FormatConditions;
            Assert.Equal(1, back.Count);
            Assert.Equal("=1", back[0].Formula1);
        }

        [Fact]
        public void XlsxConditionalFormatRuleWithStopIfTrueOffIsRead()
        {
            // Other writers spell out stopIfTrue="0" on an ordinary rule; its formula is read.
            IWorkbook book = SampleBook();
            book.Worksheets[0].Cells["A1:A3"].FormatConditions.Add(FormatConditionType.CellValue, FormatConditionOperator.Greater, "2", null);
            var archive = new MemoryStream();
            byte[] saved = book.SaveToMemory(FileFormat.OpenXMLWorkbook);
            archive.Write(saved, 0, saved.Length);
            using (var zip = new ZipArchive(archive, ZipArchiveMode.Update, true))
            {
                ZipArchiveEntry entry = zip.GetEntry("xl/worksheets/sheet1.xml");
                string xml;
                using (var reader = new StreamReader(entry.Open()))
                    xml = reader.ReadToEnd();
                Assert.Contains("<cfRule type=\"cellIs\"", xml);
                entry.Delete();
                using (var writer = new StreamWriter(zip.CreateEntry("xl/worksheets/sheet1.xml").Open(), new UTF8Encoding(false)))
                    writer.Write(xml.Replace("<cfRule type=\"cellIs\"", "<cfRule type=\"cellIs\" stopIfTrue=\"0\""));
            }

            IFormatConditions back = Factory.GetWorkbookSet().Workbooks.OpenFromMemory(archive.ToArray()).Worksheets[0].Cells["A1:A3"].FormatConditions;
            Assert.Equal(1, back.Count);
            Assert.Equal("=2", back[0].Formula1);
        }

        [Theory]
        [InlineData(FileFormat.OpenXMLWorkbook)]
        [InlineData(FileFormat.Excel8)]
        public void HyperlinksSurviveSavingAndOpening(FileFormat format)
        {
            IWorkbook book = SampleBook();
            IWorksheet sheet = book.Worksheets[0];
            sheet.Hyperlinks.Add(sheet.Cells["D1"], "http://example.com/page", null, "A tip", "Example");
            sheet.Hyperlinks.Add(sheet.Cells["D2:E3"], null, "Sheet1!A1", null, null);

            IHyperlinks links = Reopen(book, format).Worksheet.Hyperlinks;
            Assert.Equal(2, links.Count);
            Assert.Equal("http://example.com/page", links[0].Address);
            Assert.Equal("A tip", links[0].ScreenTip);
            Assert.Equal("Example", links[0].TextToDisplay);
            Assert.Equal("$D$1", links[0].Range.Address);
            Assert.Equal("Sheet1!A1", links[1].SubAddress);
            Assert.Equal("$D$2:$E$3", links[1].Range.Address);
        }

        [Fact]
        public void FormulaWithEmptyTextResultKeepsTheCellsAfterIt()
        {
            // The formula's result is written as an empty <v />; the cell after it stays.
            IWorkbook book = Factory.GetWorkbook();
            IRange cells = book.Worksheets[0].Cells;
            cells["C2"].Formula = "=\"\"";
            cells["E2"].Value = "MM";
            Assert.Equal("", cells["C2"].Value);
            Assert.Equal("MM", Reopen(book, FileFormat.OpenXMLWorkbook)["E2"].Value);
        }

        [Fact]
        public void XlsKeepsDateFunctionsOfOneArgumentApart()
        {
            // Nodes that differ only in their function (DAY, MONTH, YEAR) are not merged on reading.
            IWorkbook book = SampleBook();
            IRange cells = book.Worksheets[0].Cells;
            cells["D1"].Formula = "=DATE(YEAR(C1)+1,MONTH(C1),DAY(C1))";
            cells["D2"].Formula = "=MONTH(C1)+DAY(C1)";

            IRange reopened = Reopen(book, FileFormat.Excel8);
            Assert.Equal("=DATE(YEAR(C1)+1,MONTH(C1),DAY(C1))", reopened["D1"].Formula);
            Assert.Equal(45731.0, reopened["D1"].Value);
            Assert.Equal("=MONTH(C1)+DAY(C1)", reopened["D2"].Formula);
            Assert.Equal(18.0, reopened["D2"].Value);
        }

        [Theory]
        [InlineData(FileFormat.OpenXMLWorkbook)]
        [InlineData(FileFormat.Excel8)]
        public void AutoFilterSurvivesSavingAndOpening(FileFormat format)
        {
            IWorkbook book = SampleBook();
            // A font colour filter comes back as one, not as a no-fill filter.
            book.Worksheets[0].Cells["B3"].Font.Color = SpreadsheetGear.Color.FromArgb(255, 0, 0);
            book.Worksheets[0].Cells["A1:B3"].AutoFilter(2, SpreadsheetGear.Color.FromArgb(255, 0, 0), AutoFilterOperator.FontColor, null, true);
            book.Worksheets[0].Cells["A1:A3"].AutoFilter(1, ">2", AutoFilterOperator.And, null, true);

            IWorksheet sheet = Reopen(book, format).Worksheet;
            Assert.True(sheet.AutoFilterMode);
            Assert.Equal(book.Worksheets[0].AutoFilter.Range.Address, sheet.AutoFilter.Range.Address);
            Assert.True(sheet.AutoFilter.Filters[0].On);
            Assert.True(sheet.Cells["A2"].EntireRow.Hidden);
            Assert.Equal(AutoFilterOperator.FontColor, sheet.AutoFilter.Filters[1].Operator);
            Assert.False(sheet.Cells["A3"].EntireRow.Hidden);
        }

        // Data tables of two inputs and of one input are calculated, follow their
        // inputs and survive saving and opening.
        [Theory]
        [InlineData(FileFormat.OpenXMLWorkbook)]
        [InlineData(FileFormat.Excel8)]
        public void DataTablesCalculateAndSurviveSavingAndOpening(FileFormat format)
        {
            IWorkbook book = SampleBook();
            IRange cells = book.Worksheets[0].Cells;
            cells["F1:F2"].Value = new object[,] { { 1.0 }, { 1.0 } };
            cells["G2"].Formula = "=F1*F2";
            cells["H2:J2"].Value = new object[,] { { 1.0, 2.0, 3.0 } };
            cells["G3:G5"].Value = new object[,] { { 10.0 }, { 20.0 }, { 30.0 } };
            cells["G2:J5"].Table(cells["F1"], cells["F2"]);
            cells["M1"].Formula = "=F1+1000";
            cells["L2:L3"].Value = new object[,] { { 5.0 }, { 6.0 } };
            cells["L1:M3"].Table(null, cells["F1"]);
            Assert.Equal(new object[,] { { 10.0, 20.0, 30.0 }, { 20.0, 40.0, 60.0 }, { 30.0, 60.0, 90.0 } }, cells["H3:J5"].Value);
            Assert.Equal(1006.0, cells["M3"].Value);

            IRange reopened = Reopen(book, format);
            Assert.Equal("=TABLE(F1,F2)", reopened["H3"].Formula);
            Assert.Equal("=TABLE(,F1)", reopened["M2"].Formula);
            reopened["H2"].Value = 7.0;
            reopened["L3"].Value = 60.0;
            Assert.Equal(new object[,] { { 70.0, 20.0 }, { 140.0, 40.0 } }, reopened["H3:I4"].Value);
            Assert.Equal(1060.0, reopened["M3"].Value);
        }

        [Fact]
        public void SheetViewsActiveCellIndexSpellingIsRead()
        {
            // 007 read the active cell's area index of a selection under two spellings.
            IWorkbook book = SampleBook();
            IWorksheet sheet = book.Worksheets[0];
            sheet.Cells["A1:B2,D4:E5"].Select();
            sheet.Cells["D4"].Activate();
            var archive = new MemoryStream();
            byte[] saved = book.SaveToMemory(FileFormat.OpenXMLWorkbook);
            archive.Write(saved, 0, saved.Length);
            using (var zip = new ZipArchive(archive, ZipArchiveMode.Update, true))
            {
                ZipArchiveEntry entry = zip.GetEntry("xl/worksheets/sheet1.xml");
                string xml;
                using (var reader = new StreamReader(entry.Open()))
                    xml = reader.ReadToEnd();
                Assert.Contains("activeCellId=\"1\"", xml);
                entry.Delete();
                using (var writer = new StreamWriter(zip.CreateEntry("xl/worksheets/sheet1.xml").Open(), new UTF8Encoding(false)))
                    writer.Write(xml.Replace("activeCellId=", "activeCellIndex="));
            }

            IWorksheetWindowInfo window = Factory.GetWorkbookSet().Workbooks.OpenFromMemory(archive.ToArray()).Worksheets[0].WindowInfo;
            Assert.Equal("$D$4", window.ActiveCell.Address);
            Assert.Equal(1, window.ActiveCellAreaIndex);
        }

        [Fact]
        public void PageBreakBeforeTheFirstRowIsSkippedWhenRead()
        {
            // A file may hold a manual break at row 0; the rest of the file still opens.
            IWorkbook book = SampleBook();
            book.Worksheets[0].HPageBreaks.Add(book.Worksheets[0].Cells["A5"]);
            var archive = new MemoryStream();
            byte[] saved = book.SaveToMemory(FileFormat.OpenXMLWorkbook);
            archive.Write(saved, 0, saved.Length);
            using (var zip = new ZipArchive(archive, ZipArchiveMode.Update, true))
            {
                ZipArchiveEntry entry = zip.GetEntry("xl/worksheets/sheet1.xml");
                string xml;
                using (var reader = new StreamReader(entry.Open()))
                    xml = reader.ReadToEnd();
                Assert.Contains("<brk id=\"4\"", xml);
                entry.Delete();
                using (var writer = new StreamWriter(zip.CreateEntry("xl/worksheets/sheet1.xml").Open(), new UTF8Encoding(false)))
                    writer.Write(xml.Replace("<brk id=\"4\"", "<brk id=\"0\" max=\"16383\" man=\"1\"/><brk id=\"4\""));
            }

            IWorksheet sheet = Factory.GetWorkbookSet().Workbooks.OpenFromMemory(archive.ToArray()).Worksheets[0];
            Assert.Equal(1, sheet.HPageBreaks.Count);
            Assert.Equal(4, sheet.HPageBreaks[0].Location.Row);
            Assert.Equal("Hello", sheet.Cells["B1"].Value);
        }

        [Fact]
        public void PasswordProtectedWorkbookOpensOnlyWithItsPassword()
        {
            byte[] saved = SampleBook().SaveToMemory(FileFormat.OpenXMLWorkbook, "secret");
            IWorkbookSet set = Factory.GetWorkbookSet();

            IRange cells = set.Workbooks.OpenFromMemory(saved, "secret").Worksheets[0].Cells;
            Assert.Equal("=SUM(A1:A3)*2", cells["A4"].Formula);
            Assert.Equal("Hello", cells["B1"].Value);
            Assert.Throws<IOException>(() => set.Workbooks.OpenFromMemory(saved, "wrong"));
            Assert.Throws<IOException>(() => set.Workbooks.OpenFromMemory(saved));
        }

        [Theory]
        [InlineData(FileFormat.OpenXMLWorkbook)]
        [InlineData(FileFormat.Excel8)]
        public void DamagedFileGivesTheComponentsError(FileFormat format)
        {
            byte[] saved = SampleBook().SaveToMemory(format);
            byte[] damaged = new byte[saved.Length / 2];
            Buffer.BlockCopy(saved, 0, damaged, 0, damaged.Length);
            Assert.Throws<IOException>(() => Factory.GetWorkbookSet().Workbooks.OpenFromMemory(damaged));
        }
    }
}
