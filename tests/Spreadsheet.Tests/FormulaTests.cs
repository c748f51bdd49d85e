using System;
using System.Globalization;
using SpreadsheetGear;
using Xunit;

namespace Spreadsheet.Tests
{
    // A formula is parsed, its cells followed and its dependants recalculated when a
    // cell changes; number formats give the text a cell shows; a syntax error is refused.
    public class FormulaTests : IClassFixture<LicensedComponent>
    {
        private static IRange NewCells()
        {
            return Factory.GetWorkbook(CultureInfo.GetCultureInfo("en-US")).Worksheets[0].Cells;
        }

        [Fact]
        public void ChangedCellRecalculatesItsDependants()
        {
            IWorkbook book = Factory.GetWorkbook(CultureInfo.GetCultureInfo("en-US"));
            IRange cells = book.Worksheets[0].Cells;
            IRange other = book.Worksheets.Add().Cells;
            cells["A1"].Value = 2.0;
            cells["A2"].Value = 3.0;
            cells["A3"].Formula = "=A1*A2+1";
            cells["B1"].Formula = "=SUM(A1:A3)-$A$2";
            other["A1"].Formula = "=Sheet1!A3*10";
            Assert.Equal("=A1*A2+1", cells["A3"].Formula);
            Assert.Equal(7.0, cells["A3"].Value);
            Assert.Equal(9.0, cells["B1"].Value);
            Assert.Equal(70.0, other["A1"].Value);

            cells["A1"].Value = 10.0;
            Assert.Equal(31.0, cells["A3"].Value);
            Assert.Equal(41.0, cells["B1"].Value);
            Assert.Equal(310.0, other["A1"].Value);
        }

        [Fact]
        public void LongRunningTotalIsCalculated()
        {
            IRange cells = NewCells();
            cells["A1:A5000"].Value = 1.0;
            cells["B1"].Formula = "=A1";
            cells["B2:B5000"].Formula = "=B1+A2";
            Assert.Equal(5000.0, cells["B5000"].Value);
        }

        [Theory]
        [InlineData("=ROUND(PI(),2)", 3.14)]
        [InlineData("=IFERROR(1/0,\"x\")", "x")]
        [InlineData("=Sheet2!A1:B3 Sheet2!A1", 7.0)]
        [InlineData("=SUM(pair)+INDEX(pair,1)*2", 21.0)]
        [InlineData("=Sheet2!nosuch", ValueError.Name)]
        public void FormulaReadsBackAsWrittenAndGivesItsValue(string formula, object expected)
        {
            IWorkbook book = Factory.GetWorkbook(CultureInfo.GetCultureInfo("en-US"));
            book.Worksheets.Add().Cells["A1"].Value = 7.0;
            book.Names.Add("pair", "=Sheet2!$A$1:$A$2");
            IRange cell = book.Worksheets[0].Cells["C1"];
            cell.Formula = formula;
            Assert.Equal(formula, cell.Formula);
            Assert.Equal(expected, cell.Value);
        }

        [Fact]
        public void FunctionOfCellsBesideAReferenceFollowsTheCells()
        {
            // MAX(E1:E4) is worked out from the cells each time, not once as the formula is read.
            IRange cells = NewCells();
            cells["D1:E4"].Value = new object[,] { { "a", 1.2 }, { "b", 0.8 }, { "c", 2.4 }, { "d", 0.5 } };
            cells["F1"].Formula = "=INDEX(D1:D4,MATCH(MAX(E1:E4),E1:E4,0))";
            Assert.Equal("c", cells["F1"].Value);
            cells["E2"].Value = 3.0;
            Assert.Equal("b", cells["F1"].Value);
        }

        [Theory]
        [InlineData(45366.0, "yyyy-mm-dd", "2024-03-15")]
        [InlineData(45366.75, "d-mmm-yy h:mm AM/PM", "15-Mar-24 6:00 PM")]
        [InlineData(0.256, "0.0%", "25.6%")]
        [InlineData(1234.5, "$#,##0.00", "$1,234.50")]
        [InlineData(-1234.5, "#,##0.00;(#,##0.00)", "(1,234.50)")]
        [InlineData(0.0, "0.0;-0.0;\"none\"", "none")]
        [InlineData(150.0, "[>=100]\"high\";0", "high")]
        public void NumberFormatGivesTheCellText(double value, string format, string expected)
        {
            IRange cell = NewCells()["A1"];
            cell.Value = value;
            cell.NumberFormat = format;
            Assert.Equal(expected, cell.Text);
        }

        [Fact]
        public void TextSectionOfANumberFormatWrapsText()
        {
            IRange cell = NewCells()["A1"];
            cell.NumberFormat = "0;-0;0;\"<\"@\">\"";
            cell.Value = "abc";
            Assert.Equal("<abc>", cell.Text);
        }

        // The month's first letter ("mmmmm") is kept when the format is written back.
        [Fact]
        public void MonthLetterFormatReadsBackAsWritten()
        {
            IRange cell = NewCells()["A1"];
            cell.Value = 45366.0;
            cell.NumberFormat = "mmmmm yyyy";
            Assert.Equal("mmmmm yyyy", cell.NumberFormat);
            Assert.Equal("M 2024", cell.Text);
        }

        [Fact]
        public void ArrayFormulaGivesEachCellItsValueAndReadsBackAsWritten()
        {
            IRange cells = NewCells();
            cells["A1:A3"].Value = new object[,] { { 1.0 }, { 2.0 }, { 3.0 } };
            cells["B1:B3"].FormulaArray = "=A1:A3*10";
            cells["C1"].FormulaArray = "=SUM(A1:A3*A1:A3)";
            Assert.Equal(20.0, cells["B2"].Value);
            Assert.Equal(30.0, cells["B3"].Value);
            Assert.Equal("=A1:A3*10", cells["B2"].FormulaArray);
            Assert.Equal(14.0, cells["C1"].Value);
        }

        // A cell of an array formula is not changed alone, also after an xls round trip; the
        // whole array is.
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void PartOfAnArrayFormulaIsNotChangedAlone(bool reopen)
        {
            IWorkbook book = Factory.GetWorkbook(CultureInfo.GetCultureInfo("en-US"));
            book.Worksheets[0].Cells["B2:B4"].FormulaArray = "={4;5;6}";
            if (reopen)
                book = Factory.GetWorkbookSet().Workbooks.OpenFromMemory(book.SaveToMemory(FileFormat.Excel8));
            IRange cells = book.Worksheets[0].Cells;
            Assert.Throws<InvalidOperationException>(() => cells["B3"].Value = 9.0);
            Assert.Throws<InvalidOperationException>(() => cells["B3:B5"].ClearContents());
            cells["B2:B4"].FormulaArray = "={7;8;9}";
            Assert.Equal(8.0, cells["B3"].Value);
            cells["B2:B4"].ClearContents();
            Assert.Null(cells["B3"].Value);
        }

        // The subtraction that ends a formula drops what cancellation leaves (0.3-0.1-0.2
        // is 0); one inside keeps it; a constant side is folded; an array operand spreads it.
        [Fact]
        public void SubtractionThatEndsAFormulaDropsCancellation()
        {
            IRange cells = NewCells();
            cells["A1:A4"].Value = new object[,] { { 0.3 }, { 0.1 }, { 0.2 }, { 5.0 } };
            cells["B1"].Formula = "=A1-A2-A3";
            cells["B2"].Formula = "=(A1-A2-A3)*1";
            cells["B3"].Formula = "=10-A4-1";
            cells["B4"].Formula = "=A4-10+0";
            cells["C2:C4"].FormulaArray = "=100-A2:A4";
            Assert.Equal(0.0, cells["B1"].Value);
            Assert.NotEqual(0.0, cells["B2"].Value);
            Assert.Equal(4.0, cells["B3"].Value);
            Assert.Equal(-5.0, cells["B4"].Value);
            Assert.Equal(95.0, cells["C4"].Value);
        }

        // An operator spreads over every element of an array operand: in SUMPRODUCT, in
        // a sum, in INDEX and in an array formula entered away from its area; an operator handed to
        // a function of several arguments gives its own value.
        [Fact]
        public void OperatorOverAnArraySpreadsOverEveryElement()
        {
            IRange cells = NewCells();
            cells["A1:B3"].Value = new object[,] { { 2.0, 10.0 }, { 3.0, 20.0 }, { 4.0, 40.0 } };
            cells["D1"].Formula = "=SUMPRODUCT(B1:B3-A1:A3)";
            cells["D2"].Formula = "=SUM(-{1,2,3})";
            cells["D3"].Formula = "=INDEX({1,2;3,4}*10,1,2)";
            cells["D4"].Formula = "=MAX(-A1,B1-A3)";
            cells["E4:E6"].FormulaArray = "=100-A1:A3";
            cells["F5:G6"].FormulaArray = "=A1:B2*10";
            Assert.Equal(61.0, cells["D1"].Value);
            Assert.Equal(-6.0, cells["D2"].Value);
            Assert.Equal(20.0, cells["D3"].Value);
            Assert.Equal(6.0, cells["D4"].Value);
            Assert.Equal(98.0, cells["E4"].Value);
            Assert.Equal(96.0, cells["E6"].Value);
            Assert.Equal(200.0, cells["G6"].Value);
        }

        // A union of references is calculated, written back with the list separator
        // and kept through the file formats; a union may be an operand of another union.
        [Theory]
        [InlineData(FileFormat.OpenXMLWorkbook)]
        [InlineData(FileFormat.Excel8)]
        public void UnionOfReferencesSurvivesSavingAndOpening(FileFormat format)
        {
            IWorkbook book = Factory.GetWorkbook(CultureInfo.GetCultureInfo("en-US"));
            IRange cells = book.Worksheets[0].Cells;
            cells["A1:B2"].Value = new object[,] { { 1.0, 7.0 }, { 2.0, 7.0 } };
            cells["C1"].Formula = "=SUM((A1:A2,B1:B2))";
            cells["C2"].Formula = "=AREAS((A1:A2,B1:B2))";
            cells["C3"].Formula = "=INDEX((A1:A2,B1:B2),1,1,2)";
            cells["C4"].Formula = "=COUNT((A1:A2,B1:B2,A1))";
            byte[] saved = book.SaveToMemory(format);
            IRange reopened = Factory.GetWorkbookSet().Workbooks.OpenFromMemory(saved).Worksheets[0].Cells;
            Assert.Equal("=COUNT((A1:A2,B1:B2,A1))", reopened["C4"].Formula);
            Assert.Equal(new object[,] { { 17.0 }, { 2.0 }, { 7.0 }, { 5.0 } }, reopened["C1:C4"].Value);
        }

        // A reference through several sheets reads the cells of each of them.
        [Fact]
        public void ReferenceThroughSheetsReadsEverySheet()
        {
            IWorkbook book = Factory.GetWorkbook(CultureInfo.GetCultureInfo("en-US"));
            book.Worksheets.Add();
            book.Worksheets.Add();
            for (int i = 0; i < 3; i++)
            {
                book.Worksheets[i].Cells["A1"].Value = (double)(1 << i);
            }
            IRange cell = book.Worksheets[0].Cells["C1"];
            string sheets = book.Worksheets[0].Name + ":" + book.Worksheets[2].Name + "!A1";
            cell.Formula = "=SUM(" + sheets + ")";
            Assert.Equal(7.0, cell.Value);
            cell.Formula = "=MAX(" + sheets + ")";
            Assert.Equal(4.0, cell.Value);
        }

        // A name used before it is defined gives #NAME? and is followed once Names.Add
        // defines it, alone, with an operator and as the end of a range.
        [Fact]
        public void NameUsedBeforeItIsDefinedIsFollowedOnceDefined()
        {
            IWorkbook book = Factory.GetWorkbook(CultureInfo.GetCultureInfo("en-US"));
            IRange cells = book.Worksheets[0].Cells;
            cells["A1:A2"].Value = new object[,] { { 3.0 }, { 4.0 } };
            cells["B1"].Formula = "=A1*Rate";
            cells["B2"].Formula = "=SUM(A1:later)";
            cells["B3"].Formula = "=nosuch";
            Assert.Equal(new object[,] { { ValueError.Name }, { ValueError.Name }, { ValueError.Name } }, cells["B1:B3"].Value);
            book.Names.Add("Rate", "=2");
            book.Names.Add("later", "=Sheet1!$A$2");
            Assert.Equal(new object[,] { { 6.0 }, { 7.0 }, { ValueError.Name } }, cells["B1:B3"].Value);
            book.Names["Rate"].RefersTo = "=5";
            Assert.Equal(15.0, cells["B1"].Value);
        }

        [Theory]
        [InlineData("=SUM(1,")]
        [InlineData("=1+*2")]
        [InlineData("=(A1")]
        public void FormulaWithASyntaxErrorIsRefused(string formula)
        {
            IRange cell = NewCells()["A1"];
            cell.Formula = "=1+1";
            Assert.Throws<ArgumentException>(() => cell.Formula = formula);
            Assert.Equal("=1+1", cell.Formula);
            Assert.Equal(2.0, cell.Value);
        }
    }
}
