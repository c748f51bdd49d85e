using System;
using System.IO;
using SpreadsheetGear;
using Xunit;

namespace Spreadsheet.Tests
{
    // Issue 13: a workbook saved as xlsx and as xls opens again with the same values and formulas;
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
        public void XlsColumnsWithoutFormatStayOutOfTheUsedRange()
        {
            IWorkbook book = SampleBook();
            book.Worksheets[0].Cells["B:B"].NumberFormat = "0.00";
            IRange cells = Reopen(book, FileFormat.Excel8);
            Assert.Equal("$A$1:$C$5", cells.Worksheet.UsedRange.Address);
            Assert.Equal("0.00", cells["B:B"].NumberFormat);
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
            // Issue 24: nodes that differ only in their function (DAY, MONTH, YEAR) are not merged on reading.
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
            book.Worksheets[0].Cells["A1:A3"].AutoFilter(1, ">2", AutoFilterOperator.And, null, true);

            IWorksheet sheet = Reopen(book, format).Worksheet;
            Assert.True(sheet.AutoFilterMode);
            Assert.Equal(book.Worksheets[0].AutoFilter.Range.Address, sheet.AutoFilter.Range.Address);
            Assert.True(sheet.AutoFilter.Filters[0].On);
            Assert.True(sheet.Cells["A2"].EntireRow.Hidden);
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
