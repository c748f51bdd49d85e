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
        public void ValidationIsDefinedWhereTheCellsShareOneRule()
        {
            // Defined means one rule (or none) for every cell, whatever the cells hold; a
            // hyperlink plays no part.
            IRange cells = Factory.GetWorkbook().Worksheets[0].Cells;
            cells["A1"].Hyperlinks.Add(cells["A1"], "http://example.com", null, null, "link");
            cells["B1"].Validation.Add(ValidationType.WholeNumber, ValidationAlertStyle.Stop, ValidationOperator.Between, "1", "5");
            cells["C1:C2"].Validation.Add(ValidationType.TextLength, ValidationAlertStyle.Stop, ValidationOperator.Between, "1", "5");
            cells["C1"].Value = "too long";
            Assert.True(cells["A1:A2"].ValidationDefined);
            Assert.False(cells["B1:B2"].ValidationDefined);
            Assert.True(cells["C1:C2"].ValidationDefined);
            Assert.False(cells["C1:C2"].Validation.Value);
            Assert.False(cells["B1:C1"].ValidationDefined);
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
        [InlineData(DeleteShiftDirection.Up)]
        [InlineData(DeleteShiftDirection.Left)]
        public void UndoOfADeleteWhileAFilterHidesRowsPutsTheCellsBack(DeleteShiftDirection direction)
        {
            // With rows hidden by the filter, a delete below the filter range takes whole rows;
            // its undo puts them back in the way the delete moved them, so D11:D12 keep s and t.
            IWorkbook book = Factory.GetWorkbook();
            IWorksheet sheet = book.Worksheets[0];
            sheet.Cells["A1:A4"].Value = new object[,] { { "N" }, { 1.0 }, { 3.0 }, { 4.0 } };
            sheet.Cells["D8:D12"].Value = new object[,] { { "p" }, { "q" }, { "r" }, { "s" }, { "t" } };
            sheet.Cells["A1:A4"].AutoFilter(1, ">2", AutoFilterOperator.And, null, true);
            SpreadsheetGear.Commands.CommandManager manager = SpreadsheetGear.Commands.CommandManager.CreateCommandManager(book.WorkbookSet);
            book.WorkbookSet.GetLock();
            try
            {
                Assert.True(manager.Execute(new SpreadsheetGear.Commands.CommandRange.Delete(sheet.Cells["D9:D10"], direction)));
                Assert.True(manager.Undo());
                Assert.Equal(new object[,] { { "p" }, { "q" }, { "r" }, { "s" }, { "t" }, { null } }, (object[,])sheet.Cells["D8:D13"].Value);
            }
            finally
            {
                book.WorkbookSet.ReleaseLock();
            }
        }

        [Fact]
        public void DeleteWithShiftUpKeepsTheFormatsOfRowsBelow()
        {
            // A5 shows its row's format; moved up to A3 it keeps it, and A5 takes A7's.
            IRange cells = Factory.GetWorkbook().Worksheets[0].Cells;
            cells["A5"].EntireRow.NumberFormat = "0.00";
            cells["A1:A7"].Value = 1.0;
            cells["A1:A2"].Delete(DeleteShiftDirection.Up);
            Assert.Equal("0.00", cells["A3"].NumberFormat);
            Assert.Equal("General", cells["A5"].NumberFormat);
            Assert.Equal("0.00", cells["B5"].NumberFormat);
        }

        [Fact]
        public void EmptyDataTableWithInsertCellsRemovesTheTemplateRows()
        {
            var table = new System.Data.DataTable();
            table.Columns.Add("X");
            table.Columns.Add("Y");
            IRange cells = Factory.GetWorkbook().Worksheets[0].Cells;
            cells["A2:B3"].Value = "template";
            cells["A4"].Value = "below";
            cells["A1:B3"].CopyFromDataTable(table, SpreadsheetGear.Data.SetDataFlags.InsertCells);
            Assert.Equal(new object[,] { { "X", "Y" }, { "below", null } }, (object[,])cells["A1:B2"].Value);
        }

        [Fact]
        public void TakingASheetsProtectionHandsOverItsHashAndLeavesItUnprotected()
        {
            IWorkbook book = Factory.GetWorkbook();
            Worksheet2 sheet = (Worksheet2)book.Worksheets[0];
            sheet.Protect("secret");
            int hash = 0;
            sheet.TakeProtection(ref hash);
            Assert.Equal(EvaluationContext.HashPassword("secret"), hash);
            Assert.False(sheet.ProtectContents);
            sheet.Unprotect(null);
            sheet.SetProtection(true, hash);
            Assert.True(sheet.ProtectContents);
            sheet.Unprotect("secret");
            Assert.False(sheet.ProtectContents);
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
