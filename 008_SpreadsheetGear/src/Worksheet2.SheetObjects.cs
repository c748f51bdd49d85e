using System;
using SpreadsheetGear;

internal partial class Worksheet2
{
	/// <summary>
	/// The ISheet of a sheet that is not a worksheet (a macro module or an Excel 5 dialog sheet):
	/// the workbook keeps such a sheet as a Worksheet2 for its name, tab and place, and hands out
	/// this object, whose members act on that sheet.
	/// </summary>
	internal abstract class SheetObject : ISheet
	{
		protected readonly Worksheet2 sheet;

		protected SheetObject(Worksheet2 sheet)
		{
			this.sheet = sheet;
		}

		private ISheet Sheet
		{
			get { return sheet; }
		}

		public int Index { get { return Sheet.Index; } }
		public string Name { get { return Sheet.Name; } set { Sheet.Name = value; } }
		public ITab Tab { get { return Sheet.Tab; } }
		public SheetType Type { get { return Sheet.Type; } }
		public SheetVisibility Visible { get { return Sheet.Visible; } set { Sheet.Visible = value; } }
		public IWorkbook Workbook { get { return Sheet.Workbook; } }
		public IWorkbookSet WorkbookSet { get { return Sheet.WorkbookSet; } }
		public ISheet CopyAfter(ISheet after) { return Sheet.CopyAfter(after); }
		public ISheet CopyBefore(ISheet before) { return Sheet.CopyBefore(before); }
		public void Delete() { Sheet.Delete(); }
		public IRange EvaluateRange(string formula) { return Sheet.EvaluateRange(formula); }
		public IRange[] EvaluateRanges(string formula) { return Sheet.EvaluateRanges(formula); }
		public object EvaluateValue(string formula) { return Sheet.EvaluateValue(formula); }
		public object[] EvaluateValues(string formula) { return Sheet.EvaluateValues(formula); }
		public ISheet MoveAfter(ISheet after) { return Sheet.MoveAfter(after); }
		public ISheet MoveBefore(ISheet before) { return Sheet.MoveBefore(before); }
		public void Select() { Sheet.Select(); }

		public override string ToString()
		{
			return sheet.ToString();
		}
	}

	/// <summary>
	/// A macro module sheet (SheetType.VisualBasicModule).
	/// </summary>
	internal sealed class ModuleSheet : SheetObject
	{
		internal ModuleSheet(Worksheet2 sheet) : base(sheet)
		{
		}
	}

	/// <summary>
	/// A chart sheet: the sheet holds the chart as its one shape.
	/// </summary>
	internal sealed class ChartSheet : SheetObject, IChartSheet
	{
		private readonly AxisSettings chart;

		internal ChartSheet(Worksheet2 sheet, AxisSettings chart) : base(sheet)
		{
			this.chart = chart;
		}

		public SpreadsheetGear.Charts.IChart Chart
		{
			get { return chart; }
		}
	}

	/// <summary>
	/// An Excel 5 dialog sheet.
	/// </summary>
	internal sealed class DialogSheet : SheetObject
	{
		internal DialogSheet(Worksheet2 sheet) : base(sheet)
		{
		}
	}
}
