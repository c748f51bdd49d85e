using System.Globalization;
using SpreadsheetGear;
using Xunit;

namespace Spreadsheet.Tests
{
    // Worksheet functions of each family against known figures, and the error values
    // bad arguments give.
    public class FunctionTests : IClassFixture<LicensedComponent>
    {
        // A1:A5 holds 10..50; D1:E3 a small lookup table; F1:F3 stays empty.
        private static IRange Calculate(string formula)
        {
            IRange cells = Factory.GetWorkbook(CultureInfo.GetCultureInfo("en-US")).Worksheets[0].Cells;
            cells["A1:A5"].Value = new object[,] { { 10.0 }, { 20.0 }, { 30.0 }, { 40.0 }, { 50.0 } };
            cells["D1:E3"].Value = new object[,] { { "apple", 1.5 }, { "banana", 2.5 }, { "cherry", 3.5 } };
            cells["H1"].Formula = formula;
            return cells["H1"];
        }

        [Theory]
        [InlineData("=SUM(A1:A5,5)", 155.0, 12)]
        [InlineData("=AVERAGE(A1:A5)", 30.0, 12)]
        [InlineData("=SUMIF(A1:A5,\">25\")+COUNTIF(D1:D3,\"b*\")", 121.0, 12)]
        [InlineData("=STDEV(A1:A5)", 15.811388301, 9)]
        [InlineData("=VLOOKUP(\"banana\",D1:E3,2,FALSE)", 2.5, 12)]
        [InlineData("=INDEX(E1:E3,MATCH(\"cherry\",D1:D3,0))", 3.5, 12)]
        [InlineData("=IF(AND(A1>5,OR(A2<0,A3=30)),1,2)", 1.0, 12)]
        [InlineData("=DATE(2024,3,15)", 45366.0, 12)]
        [InlineData("=DATE(2024,14,1)+YEAR(45366)", 47713.0, 12)]
        [InlineData("=PMT(0.05/12,360,200000)", -1073.643246, 6)]
        [InlineData("=NPV(0.1,-10000,3000,4200,6800)", 1188.443412, 6)]
        [InlineData("=NORM.DIST(1,0,1,TRUE)", 0.841344746, 9)]
        [InlineData("=NORM.DIST(1,0,1,FALSE)", 0.241970725, 9)]
        [InlineData("=PRICE(DATE(2008,2,15),DATE(2017,11,15),0.0575,0.065,100,2,0)", 94.634361621, 8)]
        [InlineData("=LEN(\"hello\")+FIND(\"l\",\"hello\")", 8.0, 12)]
        [InlineData("=SUM({1,2,3},1)+COUNT({1,2,\"a\"})", 9.0, 12)]
        [InlineData("=MAX(LN(100),1)+MAX(PI(),1)", 7.746762840, 9)]
        [InlineData("=SUM(A1*2)", 20.0, 12)]
        [InlineData("=SUMPRODUCT({1,2},{3,4})+MATCH(2,{1,2,3},0)", 13.0, 12)]
        [InlineData("=MATCH(\"b*\",D1:D3,0)", 2.0, 12)]
        [InlineData("=PERCENTRANK(A1:A5,25)", 0.375, 12)]
        [InlineData("=GCD(12,18)+LCM(4,6)", 18.0, 12)]
        [InlineData("=GESTEP(5,4)+BESSELK(1.5,1)", 1.277387800, 9)]
        [InlineData("=INDEX(LINEST(A1:A5,,TRUE,TRUE),1,1)+INDEX(LINEST(A1:A5,,TRUE,TRUE),3,1)", 11.0, 9)]
        [InlineData("=INDEX(LINEST({1,2;3,4},{1,2;3,5}),1)", 0.742857143, 9)]
        [InlineData("=SUM(-{1,2,3},0)*10+INDEX(LINEST(A1:A5,-{1;2;3;4;5}),1)", -70.0, 9)]
        [InlineData("=ROWS(-{1,2;3,4;5,6})*10+ROWS({1;2;3}+1)", 33.0, 12)]
        [InlineData("=SUMPRODUCT(--(D1:E3>2))*10+SUMPRODUCT(({1;2;3}<>1)*1)", 52.0, 12)]
        [InlineData("=LEN(INDEX({\"a\";\"bc\"}&\"d\",2))*10+SUMPRODUCT(LEN(D1:D3&\"s\"))", 50.0, 12)]
        [InlineData("=INDEX(A1:A3*2,3)+SUM(INDEX(A1:A3*2,0))*10+MATCH(1,INDEX((A1:A3>10)*(A1:A3<30),0),0)*10000+LEN(INDEX(D1:D3&\"s\",3))*100000", 721260.0, 12)]
        [InlineData("=SUM(TREND(A1:A5,,A1:A2))", 300.0, 9)]
        [InlineData("=GROWTH({2,4,8},,4)", 16.0, 9)]
        [InlineData("=IRR({-1000,300,400,500,200})", 0.153221379, 9)]
        [InlineData("=DATEDIF(DATE(2021,1,31),DATE(2024,3,15),\"MD\")+TYPE(D1)", 17.0, 12)]
        [InlineData("=VDB(2400,300,10,0,1,,TRUE)", 480.0, 9)]
        [InlineData("=MROUND(11,3)*100+MROUND(10,3)", 1209.0, 12)]
        [InlineData("=ASINH(-1E9)", -21.416413017506358, 9)]
        [InlineData("=YEARFRAC(DATE(2015,2,28),DATE(2015,3,31),0)*360", 30.0, 9)]
        public void FunctionGivesTheKnownFigure(string formula, double expected, int precision)
        {
            Assert.Equal(expected, (double)Calculate(formula).Value, precision);
        }

        [Theory]
        [InlineData("=IF(A1>5,\"big\",\"small\")", "big")]
        [InlineData("=TEXT(1234.567,\"#,##0.0\")", "1,234.6")]
        [InlineData("=TEXT(DATE(2024,3,15),\"mmmm d, yyyy\")", "March 15, 2024")]
        [InlineData("=CONCATENATE(LEFT(\"spread\",3),UPPER(MID(\"sheet\",2,3)))", "sprHEE")]
        public void TextFunctionGivesTheKnownText(string formula, string expected)
        {
            Assert.Equal(expected, Calculate(formula).Value);
        }

        [Fact]
        public void TimeValueReadsTheTextOfACell()
        {
            IRange result = Calculate("=TIMEVALUE(G1)");
            result.Worksheet.Cells["G1"].Formula = "=\"06:00\"";
            Assert.Equal(0.25, result.Value);
        }

        [Fact]
        public void AddInFunctionReadsBackAsTyped()
        {
            Assert.Equal("=EDATE(45366,1)", Calculate("=EDATE(45366,1)").Formula);
        }

        [Fact]
        public void CountThroughSheetsAndTypeOfAnArray()
        {
            IWorkbook book = Factory.GetWorkbook(CultureInfo.GetCultureInfo("en-US"));
            book.Worksheets.Add();
            book.Worksheets.Add();
            object[][] values = { new object[] { 1.0, 2.0 }, new object[] { "x", 5.0 }, new object[] { 3.0, null } };
            for (int i = 0; i < 3; i++)
            {
                book.Worksheets[i].Cells["A1:A2"].Value = new object[,] { { values[i][0] }, { values[i][1] } };
            }
            book.Worksheets[2].Cells["A2"].Formula = "=1/0";
            IRange cells = book.Worksheets[0].Cells;
            string sheets = book.Worksheets[0].Name + ":" + book.Worksheets[2].Name + "!A1:A2";
            cells["C1"].Formula = "=COUNT(" + sheets + ")";
            cells["C2"].Formula = "=COUNTA(" + sheets + ")";
            cells["C3"].Formula = "=TYPE({1,2})";
            Assert.Equal(4.0, cells["C1"].Value);
            Assert.Equal(6.0, cells["C2"].Value);
            Assert.Equal(64.0, cells["C3"].Value);
        }

        [Theory]
        [InlineData("=1/0", ValueError.Div0)]
        [InlineData("=AVERAGE(F1:F3)", ValueError.Div0)]
        [InlineData("=\"a\"+1", ValueError.Value)]
        [InlineData("=DATE(\"x\",1,1)", ValueError.Value)]
        [InlineData("=VLOOKUP(\"kiwi\",D1:E3,2,FALSE)", ValueError.NA)]
        [InlineData("=MATCH(99,A1:A5,0)", ValueError.NA)]
        [InlineData("=NORM.DIST(1,0,-1,TRUE)", ValueError.Num)]
        [InlineData("=INDEX(E1:E3,5)", ValueError.Ref)]
        [InlineData("=INDEX(E1:E3,1,1,0)", ValueError.Value)]
        [InlineData("=SUM(A1:A5,1/0)+1", ValueError.Div0)]
        [InlineData("=MID(\"abc\",0,1)", ValueError.Value)]
        [InlineData("=DATEDIF(DATE(2024,1,1),DATE(2023,1,1),\"D\")", ValueError.Num)]
        [InlineData("=IRR({100,200})", ValueError.Num)]
        [InlineData("=TREND(A1:A5,A1:A4)", ValueError.Ref)]
        public void BadArgumentsGiveTheErrorValue(string formula, ValueError expected)
        {
            Assert.Equal(expected, Calculate(formula).Value);
        }

        [Fact]
        public void SumOfARangeGivesTheErrorOfAFormulaInIt()
        {
            IRange result = Calculate("=SUM(A5:A6)");
            result.Worksheet.Cells["A6"].Formula = "=1/0";
            Assert.Equal(ValueError.Div0, result.Value);
            result.Worksheet.Cells["A6"].Value = 1.0;
            Assert.Equal(51.0, result.Value);
            result.Worksheet.Cells["F2"].Formula = "=1/0";
            result.Formula = "=SUMIF(E1:E3,\"<3\",F1:F3)";
            Assert.Equal(ValueError.Div0, result.Value);
            result.Formula = "=SUMIF(E1:E3,\"<>2.5\",F1:F3)";
            Assert.Equal(0.0, result.Value);
            result.Worksheet.Cells["F1"].Value = 4.0;
            result.Formula = "=AVERAGEIF(E1:E3,\"<3\",F1:F3)";
            Assert.Equal(ValueError.Div0, result.Value);
        }
    }
}
