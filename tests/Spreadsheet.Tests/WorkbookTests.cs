using System;
using SpreadsheetGear;
using Xunit;

namespace Spreadsheet.Tests
{
    // Make a workbook, set values and formulas, calculate and read the results.
    public class WorkbookTests : IClassFixture<LicensedComponent>
    {
        [Fact]
        public void ValuesAndFormulasCalculate()
        {
            IWorkbook book = Factory.GetWorkbook();
            IRange cells = book.Worksheets[0].Cells;
            cells["A1"].Value = 1.5;
            cells["A2"].Value = 2.0;
            cells["A3"].Value = 3.0;
            cells["A4"].Formula = "=SUM(A1:A3)*2";
            cells["B1"].Value = "Total";
            cells["B2"].Formula = "=B1&\" due\"";
            cells["C1"].Value = new DateTime(2024, 3, 15);
            cells["C2"].Formula = "=C1+1";
            book.WorkbookSet.Calculate();

            Assert.Equal(13.0, cells["A4"].Value);
            Assert.Equal("Total due", cells["B2"].Value);
            Assert.Equal(new DateTime(2024, 3, 16), book.NumberToDateTime((double)cells["C2"].Value));
            Assert.Equal("=SUM(A1:A3)*2", cells["A4"].Formula);
        }

        [Fact]
        public void RowsOfACollapsedGroupShowItsDetailHidden()
        {
            IRange cells = Factory.GetWorkbook().Worksheets[0].Cells;
            cells["A2:A4"].EntireRow.Group();
            cells["A5"].EntireRow.ShowDetail = false;
            Assert.True(cells["A3"].EntireRow.Hidden);
            Assert.False(cells["A3"].EntireRow.ShowDetail);
            Assert.False(cells["A5"].EntireRow.ShowDetail);
            Assert.True(cells["A1"].EntireRow.ShowDetail);
        }

        [Theory]
        [InlineData("A0", null)]
        [InlineData("XFE1", null)]
        [InlineData("A1:", null)]
        [InlineData("A1", "=SUM(A1:")]
        public void BadAddressOrFormulaGivesTheComponentsError(string address, string formula)
        {
            IRange cells = Factory.GetWorkbook().Worksheets[0].Cells;
            Assert.Throws<ArgumentException>(() => cells[address].Formula = formula);
        }
    }
}
