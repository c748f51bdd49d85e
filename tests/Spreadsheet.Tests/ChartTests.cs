using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using SpreadsheetGear;
using SpreadsheetGear.Charts;
using SpreadsheetGear.Shapes;
using Xunit;
using Color = System.Drawing.Color;

namespace Spreadsheet.Tests
{
    // Charts on a worksheet, added through the API, saved and opened, moved with their
    // cells and drawn.
    public class ChartTests : IClassFixture<LicensedComponent>
    {
        private static IChart AddColumnChart(IWorkbook book)
        {
            IWorksheet sheet = book.Worksheets[0];
            sheet.Cells["A1:B4"].Value = new object[,] { { null, "Sales" }, { "Q1", 1.0 }, { "Q2", 2.0 }, { "Q3", 4.0 } };
            IChart chart = sheet.Shapes.AddChart(10, 10, 400, 300).Chart;
            chart.SetSourceData(sheet.Cells["A1:B4"], RowCol.Columns);
            chart.ChartType = ChartType.ColumnClustered;
            return chart;
        }

        private static void AssertSeries(IChart chart)
        {
            Assert.Equal(1, chart.SeriesCollection.Count);
            ISeries series = chart.SeriesCollection[0];
            Assert.Equal("Sales", series.Name);
            Assert.Equal("=Sheet1!$B$2:$B$4", series.Values);
            Assert.Equal("=Sheet1!$A$2:$A$4", series.XValues);
            Assert.Equal(ChartType.ColumnClustered, chart.ChartType);
        }

        [Fact]
        public void ChartAddedThroughTheApiReadsBack()
        {
            IChart chart = AddColumnChart(Factory.GetWorkbook());
            AssertSeries(chart);
            Assert.True(chart.HasLegend);
            Assert.Equal(1, chart.ChartGroups.Count);
        }

        [Theory]
        [InlineData(FileFormat.OpenXMLWorkbook)]
        [InlineData(FileFormat.Excel8)]
        public void ChartSurvivesSavingAndOpening(FileFormat format)
        {
            IWorkbook book = Factory.GetWorkbook();
            AddColumnChart(book);
            byte[] saved = book.SaveToMemory(format);
            IWorkbook opened = Factory.GetWorkbookSet().Workbooks.OpenFromMemory(saved);
            IShapes shapes = opened.Worksheets[0].Shapes;
            Assert.Equal(1, shapes.Count);
            AssertSeries(shapes[0].Chart);
        }

        [Fact]
        public void InsertedRowsMoveTheSeriesReferences()
        {
            IWorkbook book = Factory.GetWorkbook();
            IChart chart = AddColumnChart(book);
            book.Worksheets[0].Cells["1:2"].Insert();
            ISeries series = chart.SeriesCollection[0];
            Assert.Equal("=Sheet1!$B$4:$B$6", series.Values);
            Assert.Equal("Sales", series.Name);
        }

        [Fact]
        public void ChartRejectsSourcesAndTypesItCannotTake()
        {
            IChart chart = AddColumnChart(Factory.GetWorkbook());
            Assert.Throws<ArgumentNullException>(() => chart.SetSourceData(null, RowCol.Columns));
            Assert.Throws<ArgumentOutOfRangeException>(() => chart.ChartType = ChartType.Combination);
            AssertSeries(chart);
        }

        // A title whose layout came only as the compact record (no own position record), read
        // while the title is not shown: the compact record places it, 960 of 4000 across and
        // 2080 of 4000 wide (less the margins).
        [Fact]
        public void TitleLayoutReadOnlyAsTheCompactRecordPlacesTheTitle()
        {
            IChart chart = AddColumnChart(Factory.GetWorkbook());
            chart.HasTitle = false;
            byte[] record = new byte[20];
            record[2] = 16;
            BitConverter.GetBytes(960).CopyTo(record, 4);
            BitConverter.GetBytes(400).CopyTo(record, 8);
            BitConverter.GetBytes(2080).CopyTo(record, 12);
            BitConverter.GetBytes(800).CopyTo(record, 16);
            RecordWriter reader = new RecordWriter(null, record);
            reader.ReadRecord();
            ChartTitleView title = (ChartTitleView)chart.ChartTitle;
            title.Layout.ReadAltRecord(reader);
            title.Layout.Refresh();
            Assert.InRange(title.Layout.LeftFraction(), 0.24, 0.27);
            Assert.InRange(title.Layout.WidthFraction(), 0.46, 0.52);
        }

        // The plot area placed by hand writes its place and size into its position record: read
        // back into the title (not shown, so the record is applied), they come out the same.
        [Fact]
        public void ManualPlotAreaLayoutWritesItsPlaceAndSize()
        {
            IChart chart = AddColumnChart(Factory.GetWorkbook());
            chart.HasTitle = false;
            chart.PlotArea.Left = 100;
            chart.PlotArea.Top = 50;
            chart.PlotArea.Width = 200;
            chart.PlotArea.Height = 150;
            ChartElementLayout plot = ((PlotAreaWrapper)chart.PlotArea).Layout;
            RecordWriter writer = new RecordWriter(null);
            plot.WriteManualLayoutRecord(writer, false);
            RecordWriter reader = new RecordWriter(null, writer.GetBytes());
            reader.ReadRecord();
            ChartTitleView title = (ChartTitleView)chart.ChartTitle;
            title.Layout.ReadOwnRecord(reader);
            title.Layout.Refresh();
            Assert.InRange(title.Layout.LeftFraction(), plot.LeftFraction() - 0.01, plot.LeftFraction() + 0.01);
            Assert.InRange(title.Layout.TopFraction(), plot.TopFraction() - 0.01, plot.TopFraction() + 0.01);
            Assert.InRange(title.Layout.WidthFraction(), plot.WidthFraction() - 0.01, plot.WidthFraction() + 0.01);
            Assert.InRange(title.Layout.HeightFraction(), plot.HeightFraction() - 0.01, plot.HeightFraction() + 0.01);
        }

        // A plot area placed by hand, with the default (outer) target and no inner layout: its
        // own place and size are not zero.
        [Fact]
        public void ManualPlotAreaLayoutHasNoZeroExtent()
        {
            IChart chart = AddColumnChart(Factory.GetWorkbook());
            chart.PlotArea.Left = 100;
            chart.PlotArea.Top = 50;
            chart.PlotArea.Width = 200;
            chart.PlotArea.Height = 150;
            Assert.False(((PlotAreaWrapper)chart.PlotArea).Layout.HasZeroExtent());
        }

        // The columns of the values 1, 2 and 4 stand on one base line, left to right, their
        // heights in the ratio of the values.
        [Fact]
        public void ChartDrawsItsColumnsAtTheHeightsOfTheValues()
        {
            IChart chart = AddColumnChart(Factory.GetWorkbook());
            using (Bitmap bitmap = new SpreadsheetGear.Drawing.Image(chart).GetBitmap())
            {
                string path = Path.Combine(Path.GetTempPath(), "chart.png");
                bitmap.Save(path);
                List<int[]> columns = Columns(bitmap, SeriesColor(bitmap));
                Assert.Equal(3, columns.Count);
                int unit = columns[0][1];
                Assert.True(unit > 10, "the smallest column is " + unit + " pixels high");
                Assert.InRange(columns[1][1], 2 * unit - 3, 2 * unit + 3);
                Assert.InRange(columns[2][1], 4 * unit - 5, 4 * unit + 5);
                Assert.InRange(columns[0][2], columns[2][2] - 1, columns[2][2] + 1);
            }
        }

        // The most frequent strongly coloured (neither grey nor white) colour of the picture.
        private static Color SeriesColor(Bitmap bitmap)
        {
            Dictionary<int, int> counts = new Dictionary<int, int>();
            for (int y = 0; y < bitmap.Height; y++)
            {
                for (int x = 0; x < bitmap.Width; x++)
                {
                    Color c = bitmap.GetPixel(x, y);
                    int spread = Math.Max(c.R, Math.Max(c.G, c.B)) - Math.Min(c.R, Math.Min(c.G, c.B));
                    if (spread > 60)
                    {
                        int count;
                        counts.TryGetValue(c.ToArgb(), out count);
                        counts[c.ToArgb()] = count + 1;
                    }
                }
            }
            int best = 0;
            int most = 0;
            foreach (KeyValuePair<int, int> pair in counts)
            {
                if (pair.Value > most)
                {
                    most = pair.Value;
                    best = pair.Key;
                }
            }
            Assert.True(most > 100, "no series colour drawn");
            return Color.FromArgb(best);
        }

        // Runs of pixel columns holding the colour, at least 10 wide (the legend's sample is
        // narrower): for each run its width, the most pixels of the colour one column holds (the
        // column's height) and the lowest such pixel (its base).
        private static List<int[]> Columns(Bitmap bitmap, Color color)
        {
            List<int[]> runs = new List<int[]>();
            int[] run = null;
            for (int x = 0; x < bitmap.Width; x++)
            {
                int height = 0;
                int bottom = -1;
                for (int y = 0; y < bitmap.Height; y++)
                {
                    if (bitmap.GetPixel(x, y).ToArgb() == color.ToArgb())
                    {
                        height++;
                        bottom = y;
                    }
                }
                if (height > 2)
                {
                    if (run == null)
                    {
                        run = new int[] { x, 0, 0, x };
                        runs.Add(run);
                    }
                    run[0] = x;
                    run[1] = Math.Max(run[1], height);
                    run[2] = Math.Max(run[2], bottom);
                }
                else
                {
                    run = null;
                }
            }
            runs.RemoveAll(delegate(int[] r) { return r[0] - r[3] + 1 < 10; });
            return runs;
        }
    }
}
