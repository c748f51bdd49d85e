/*
 * Declares the public contract of a spreadsheet library as interfaces and enums only, with no
 * executable code, split across namespaces for worksheets, advanced cell values, charts, commands,
 * custom functions, data transfer, packaging and printing. Most enums give every member an
 * explicit integer, so for them the numbers are the meaning: reordering members changes nothing,
 * while renumbering one changes what stored or exchanged values mean. Interfaces refer to each
 * other across namespaces. Chart elements expose an IChartFormat that reaches fill and line types
 * in the Shapes namespace. Each IValue's Type resolves to the ValueType declared in its own
 * namespace. No state or call order is fixed here, so the only rules visible are member signatures
 * and enum values.
 */
namespace SpreadsheetGear
{
	using System;
	using System.Text;
	using System.Collections;
	using System.Collections.Generic;
	using System.Diagnostics.CodeAnalysis;
	using System.Drawing;
	using System.Drawing.Imaging;
	using System.Drawing.Printing;
	using System.Data;
	using System.Data.Common;
	using System.IO;
	using System.Windows.Forms;
	
	#region IWorksheets
	
	/// <summary>
	/// IWorksheets extends only the non-generic IEnumerable, so enumeration yields object. A
	/// foreach loop typed as IWorksheet casts each element, and that cast throws
	/// InvalidCastException at runtime for any element of another type. Index access, Count and
	/// Contains are typed.
	/// </summary>
	public interface IWorksheets: IEnumerable
	{
		IWorksheet this[int index] { get; }
		int Count { get; }
		IWorkbookSet WorkbookSet { get; }
		IWorksheet Add();
		/// <summary>
		/// AddAfter and AddBefore take an ISheet as the anchor, while Contains takes an IWorksheet,
		/// so the anchor parameter is typed differently from the membership test.
		/// </summary>
		IWorksheet AddAfter(ISheet sheet);
		IWorksheet AddBefore(ISheet sheet);
		bool Contains(IWorksheet worksheet);
	}
	
	#endregion
	
	#region InsertShiftDirection, LineStyle, ...
	
	/// <summary>
	/// Values are explicit, so Right is 0 and is what default(InsertShiftDirection) yields.
	/// </summary>
	public enum InsertShiftDirection
	{
		Right = 0x00000000,
		Down = 0x00000001
	}
	
	public enum LineStyle
	{
		None = 0x00000000,
		DashDotDot = 0x00000001,
		DashDot = 0x00000002,
		Dot = 0x00000003,
		Dash = 0x00000004,
		SlantDashDot = 0x00000005,
		Continuous = 0x00000006,
		/// <summary>
		/// Continous shares value 6 with Continuous, so both names compare equal and either
		/// compiles. Turning 6 back into a name with ToString or Enum.GetName may give either
		/// spelling, so code must compare values, not names.
		/// </summary>
		Continous = 0x00000006,
		Double = 0x00000007
	}
	
	public enum LookAt
	{
		Part = 0x00000000,
		Whole = 0x00000001
	}
	
	/// <summary>
	/// None is 0 and General is 1; DateTime is 0x0A, which is 10, the last of eleven members.
	/// </summary>
	public enum NumberFormatType
	{
		None = 0x00000000,
		General = 0x00000001,
		Number = 0x00000002,
		Currency = 0x00000003,
		Scientific = 0x00000004,
		Percent = 0x00000005,
		Fraction = 0x00000006,
		Text = 0x00000007,
		Date = 0x00000008,
		Time = 0x00000009,
		DateTime = 0x0000000A
	}
	
	public enum Order
	{
		DownThenOver = 0x00000000,
		OverThenDown = 0x00000001
	}
	
	public enum PageBreak
	{
		None = 0x00000000,
		Manual = 0x00000001,
		Automatic = 0x00000002
	}
	
	public enum PageBreakExtent
	{
		Full = 0x00000000,
		Partial = 0x00000001
	}
	
	public enum PageOrientation
	{
		Landscape = 0x00000000,
		Portrait = 0x00000001
	}
	
	public enum PasteOperation
	{
		None = 0x00000000,
		Add = 0x00000001,
		Subtract = 0x00000002,
		Multiply = 0x00000003,
		Divide = 0x00000004
	}
	
	public enum PasteType
	{
		All = 0x00000000,
		AllExceptBorders = 0x00000001,
		ColumnWidths = 0x00000002,
		Comments = 0x00000003,
		Formats = 0x00000004,
		Formulas = 0x00000005,
		FormulasAndNumberFormats = 0x00000006,
		Validation = 0x00000007,
		Values = 0x00000008,
		ValuesAndNumberFormats = 0x00000009
	}
	
	/// <summary>
	/// Values are neither in declaration order nor all small-looking: CrissCross is 0x10 (16),
	/// Gray16 is 0x11 (17), Gray8 is 0x12 (18) and Grid is 0x0f (15). Together the members cover
	/// every integer from -1 (Automatic) to 18 exactly once. default(Pattern) is None, not
	/// Automatic.
	/// </summary>
	public enum Pattern
	{
		None = 0x00000000,
		Automatic = -1,
		Checker = 0x00000009,
		CrissCross = 0x00000010,
		Down = 0x00000007,
		Gray16 = 0x00000011,
		Gray25 = 0x00000004,
		Gray50 = 0x00000002,
		Gray75 = 0x00000003,
		Gray8 = 0x00000012,
		Grid = 0x0000000f,
		Horizontal = 0x00000005,
		LightDown = 0x0000000d,
		LightHorizontal = 0x0000000b,
		LightVertical = 0x0000000c,
		LightUp = 0x0000000e,
		SemiGray75 = 0x0000000a,
		Solid = 0x00000001,
		Up = 0x00000008,
		Vertical = 0x00000006
	}
	
	public enum PrintErrors
	{
		AsDisplayed = 0x00000000,
		AsBlank = 0x00000001,
		AsDash = 0x00000002,
		AsNA = 0x00000003
	}
	
	public enum PrintLocation
	{
		InPlace = 0x00000000,
		NoComments = 0x00000001,
		SheetEnd = 0x00000002
	}
	
	/// <summary>
	/// ReferenceStyle is backed by short rather than int, so casts to and from it go through a
	/// 16-bit value. R1C1 is 0 and therefore the default.
	/// </summary>
	public enum ReferenceStyle: short
	{
		R1C1 = 0,
		A1 = 1
	}
	
	public enum SearchDirection
	{
		Next = 0x00000000,
		Previous = 0x00000001
	}
	
	public enum SearchOrder
	{
		ByRows = 0x00000000,
		ByColumns = 0x00000001
	}
	
	/// <summary>
	/// SheetType leaves 3 to 5 unnamed, and VisualBasicModule is 6. Casting one of those gaps from
	/// int still succeeds, because a C# enum accepts any value of its underlying type.
	/// </summary>
	public enum SheetType
	{
		Worksheet = 0x00000000,
		Excel4MacroSheet = 0x00000001,
		Chart = 0x00000002,
		VisualBasicModule = 0x00000006
	}
	
	public enum SheetVisibility
	{
		Visible = 0x00000000,
		Hidden = 0x00000001,
		VeryHidden = 0x00000002
	}
	
	public enum SortDataOption
	{
		TextAsNumbers = 0x00000000,
		Normal = 0x00000001
	}
	
	/// <summary>
	/// Namespace members are looked up before using directives, so for code in this namespace
	/// SortOrder means this enum and hides System.Windows.Forms.SortOrder imported above.
	/// </summary>
	public enum SortOrder
	{
		Ascending = 0x00000000,
		Descending = 0x00000001
	}
	
	public enum SortOrientation
	{
		Rows = 0x00000000,
		Columns = 0x00000001
	}
	
	public enum SummaryColumn
	{
		Left = 0x00000000,
		Right = 0x00000001
	}
	
	public enum SummaryRow
	{
		Above = 0x00000000,
		Below = 0x00000001
	}
	
	public enum UnderlineStyle
	{
		None = 0x00000000,
		Single = 0x00000001,
		Double = 0x00000002,
		SingleAccounting = 0x00000003,
		DoubleAccounting = 0x00000004
	}
	
	public enum UpdateLinks
	{
		UserSetting = 0x00000000,
		Never = 0x00000001,
		Always = 0x00000002
	}
	
	public enum VAlign
	{
		Top = 0x00000000,
		Center = 0x00000001,
		Bottom = 0x00000002,
		Justify = 0x00000003,
		Distributed = 0x00000004
	}
	
	/// <summary>
	/// Members are listed out of value order. Stop is 0 and so the default, Warning is 1 and
	/// Information is 2.
	/// </summary>
	public enum ValidationAlertStyle
	{
		Information = 0x00000002,
		Stop = 0x00000000,
		Warning = 0x00000001
	}
	
	/// <summary>
	/// Default and Between share 0, so they compare equal, and a switch cannot list both as case
	/// labels because that is a duplicate case value. The values run from 0 to 7 with no gaps:
	/// NotBetween 1, Equal 2, NotEqual 3, Greater 4, Less 5, GreaterEqual 6, LessEqual 7.
	/// </summary>
	public enum ValidationOperator
	{
		Default = 0x00000000,
		Between = 0x00000000,
		Equal = 0x00000002,
		Greater = 0x00000004,
		GreaterEqual = 0x00000006,
		Less = 0x00000005,
		LessEqual = 0x00000007,
		NotBetween = 0x00000001,
		NotEqual = 0x00000003
	}
	
	/// <summary>
	/// Members are listed alphabetically, but their values run from InputOnly 0 to Custom 7, with
	/// each integer used once.
	/// </summary>
	public enum ValidationType
	{
		Custom = 0x00000007,
		Date = 0x00000004,
		Decimal = 0x00000002,
		InputOnly = 0x00000000,
		List = 0x00000003,
		TextLength = 0x00000006,
		Time = 0x00000005,
		WholeNumber = 0x00000001
	}
	
	/// <summary>
	/// Only None is given a value; the rest count up implicitly, so Null is 1, Div0 is 2 and so on
	/// to NA 7. Inserting a member mid-list would renumber every member after it.
	/// </summary>
	public enum ValueError
	{
		None = 0,
		Null,
		Div0,
		Value,
		Ref,
		Name,
		Num,
		NA
	}
	
	/// <summary>
	/// Inside namespace SpreadsheetGear this enum is found before System.ValueType from the using
	/// directive, so an unqualified ValueType here means this enum. Empty is 0, and the numbers 1
	/// to 4 recur in the other ValueType enums declared further down.
	/// </summary>
	public enum ValueType
	{
		Empty = 0,
		Number = 1,
		Text = 2,
		Logical = 3,
		Error = 4
	}
	
	public enum WindowView
	{
		Normal = 0x00000000,
		PageBreakPreview = 0x00000001
	}
	
	#endregion
}

namespace SpreadsheetGear.Advanced.Cells
{
	using SpreadsheetGear;
	using System;
	using System.Text;
	
	#region IValues
	
	/// <summary>
	/// IValues addresses cells by integer row and column. It has one setter per kind of value
	/// (number, text, logical, error, formula) plus Clear, and its indexer returns a read-only
	/// IValue for inspecting what was stored.
	/// </summary>
	public interface IValues
	{
		IValue this[int row, int column] { get; }
		/// <summary>
		/// ForEachNumber takes a rectangle as two corners, (row1, col1) and (row2, col2), and
		/// passes numbers to the callback. It returns nothing, so any total or count has to be
		/// gathered in state the delegate captures.
		/// </summary>
		void ForEachNumber(int row1, int col1, int row2, int col2, Action<double> action);
		void Clear(int row, int column);
		bool IsValidNumber(double number);
		void SetError(int row, int column, ValueError error);
		void SetFormula(int row, int column, string formula);
		/// <summary>
		/// The StringBuilder overloads of SetFormula and SetText mirror the string ones, taking
		/// their text from a buffer instead.
		/// </summary>
		void SetFormula(int row, int column, StringBuilder buffer);
		void SetLogical(int row, int column, bool logical);
		void SetNumber(int row, int column, double number);
		void SetText(int row, int column, string text);
		void SetText(int row, int column, StringBuilder buffer);
		/// <summary>
		/// ValidateNumber receives the number by ref and returns bool, so an implementation can
		/// both report validity and replace the caller's value in place. IsValidNumber only
		/// receives a copy and can do no more than answer.
		/// </summary>
		bool ValidateNumber(ref double number);
	}
	
	#endregion
	
	#region IValue
	
	/// <summary>
	/// This IValue is read-only. Type here means SpreadsheetGear.Advanced.Cells.ValueType, declared
	/// in this same namespace, not SpreadsheetGear.ValueType, because the enclosing namespace is
	/// searched before the using directive.
	/// </summary>
	public interface IValue
	{
		ValueError Error { get; }
		string Formula { get; }
		bool Logical { get; }
		bool HasFormula { get; }
		double Number { get; }
		string Text { get; }
		/// <summary>
		/// The ValueType used here names no value 0, so default(ValueType) in this namespace
		/// matches none of its members.
		/// </summary>
		ValueType Type { get; }
		/// <summary>
		/// GetFormula and GetText write into a StringBuilder the caller supplies, as an alternative
		/// to the Formula and Text getters, which return strings.
		/// </summary>
		void GetFormula(StringBuilder buffer);
		void GetText(StringBuilder buffer);
	}
	
	#endregion
	
	#region ValueType
	
	/// <summary>
	/// ValueType specifies a type of value in a cell.
	/// </summary>
	public enum ValueType
	{
		/// <summary>
		/// Specifies that a cell value is a number.
		/// </summary>
		Number = 1,
		/// <summary>
		/// Specifies that a cell value is text.
		/// </summary>
		Text = 2,
		/// <summary>
		/// Specifies that a cell value is logical (true or false).
		/// </summary>
		Logical = 3,
		/// <summary>
		/// Specifies that a cell value is an error.
		/// </summary>
		Error = 4
	}
	
	#endregion
}

namespace SpreadsheetGear.Charts
{
	#region AxisCrosses, AxisGroup, AxisType, ...
	
	public enum AxisCrosses
	{
		Automatic = 0x00000000,
		Custom = 0x00000001,
		Maximum = 0x00000002,
		Minimum = 0x00000003
	}
	
	public enum AxisGroup
	{
		Primary = 0x00000000,
		Secondary = 0x00000001
	}
	
	public enum AxisType
	{
		Category = 0x00000000,
		Value = 0x00000001,
		Series = 0x00000002
	}
	
	public enum BarShape
	{
		Box = 0x00000000,
		ConeToMax = 0x00000001,
		ConeToPoint = 0x00000002,
		Cylinder = 0x00000003,
		PyramidToMax = 0x00000004,
		PyramidToPoint = 0x00000005
	}
	
	public enum CategoryType
	{
		AutomaticScale = 0x00000000,
		CategoryScale = 0x00000001,
		TimeScale = 0x00000002
	}
	
	public enum ChartElementPosition
	{
		Automatic = 0x00000000,
		Custom = 0x00000001
	}
	
	public enum ChartSplitType
	{
		Position = 0x00000000,
		Value = 0x00000001,
		PercentValue = 0x00000002,
		Custom = 0x00000003
	}
	
	/// <summary>
	/// ChartType values run without gaps from Area 0 to XYScatterSmoothNoMarkers 0x49 (73), giving
	/// 74 members in alphabetical order. Because every value is explicit, a new member needs a
	/// value of its own and the existing ones keep theirs.
	/// </summary>
	public enum ChartType
	{
		Area = 0x00000000,
		Area3D = 0x00000001,
		AreaStacked = 0x00000002,
		AreaStacked100 = 0x00000003,
		AreaStacked1003D = 0x00000004,
		AreaStacked3D = 0x00000005,
		BarClustered = 0x00000006,
		BarClustered3D = 0x00000007,
		BarStacked = 0x00000008,
		BarStacked100 = 0x00000009,
		BarStacked1003D = 0x0000000A,
		BarStacked3D = 0x0000000B,
		BarOfPie = 0x0000000C,
		Bubble = 0x0000000D,
		Bubble3DEffect = 0x0000000E,
		Column3D = 0x0000000F,
		ColumnClustered = 0x00000010,
		ColumnClustered3D = 0x00000011,
		ColumnStacked = 0x00000012,
		ColumnStacked100 = 0x00000013,
		ColumnStacked1003D = 0x00000014,
		ColumnStacked3D = 0x00000015,
		Combination = 0x00000016,
		ConeBarClustered = 0x00000017,
		ConeBarStacked = 0x00000018,
		ConeBarStacked100 = 0x00000019,
		ConeCol = 0x0000001A,
		ConeColClustered = 0x0000001B,
		ConeColStacked = 0x0000001C,
		ConeColStacked100 = 0x0000001D,
		CylinderBarClustered = 0x0000001E,
		CylinderBarStacked = 0x0000001F,
		CylinderBarStacked100 = 0x00000020,
		CylinderCol = 0x00000021,
		CylinderColClustered = 0x00000022,
		CylinderColStacked = 0x00000023,
		CylinderColStacked100 = 0x00000024,
		Doughnut = 0x00000025,
		DoughnutExploded = 0x00000026,
		Line = 0x00000027,
		Line3D = 0x00000028,
		LineMarkers = 0x00000029,
		LineMarkersStacked = 0x0000002A,
		LineMarkersStacked100 = 0x0000002B,
		LineStacked = 0x0000002C,
		LineStacked100 = 0x0000002D,
		Pie = 0x0000002E,
		Pie3D = 0x0000002F,
		PieExploded = 0x00000030,
		PieExploded3D = 0x00000031,
		PieOfPie = 0x00000032,
		PyramidBarClustered = 0x00000033,
		PyramidBarStacked = 0x00000034,
		PyramidBarStacked100 = 0x00000035,
		PyramidCol = 0x00000036,
		PyramidColClustered = 0x00000037,
		PyramidColStacked = 0x00000038,
		PyramidColStacked100 = 0x00000039,
		Radar = 0x0000003A,
		RadarFilled = 0x0000003B,
		RadarMarkers = 0x0000003C,
		StockHLC = 0x0000003D,
		StockOHLC = 0x0000003E,
		StockVHLC = 0x0000003F,
		StockVOHLC = 0x00000040,
		Surface = 0x00000041,
		SurfaceTopView = 0x00000042,
		SurfaceTopViewWireframe = 0x00000043,
		SurfaceWireframe = 0x00000044,
		XYScatter = 0x00000045,
		XYScatterLines = 0x00000046,
		XYScatterLinesNoMarkers = 0x00000047,
		XYScatterSmooth = 0x00000048,
		XYScatterSmoothNoMarkers = 0x00000049
	}
	
	/// <summary>
	/// Mixed is -1 and sits below Automatic 0, which is the default. Custom is 0x0A, which is 10.
	/// </summary>
	public enum DataLabelPosition
	{
		Mixed = -1,
		Automatic = 0x00000000,
		OutsideEnd = 0x00000001,
		InsideEnd = 0x00000002,
		Center = 0x00000003,
		InsideBase = 0x00000004,
		Above = 0x00000005,
		Below = 0x00000006,
		Left = 0x00000007,
		Right = 0x00000008,
		BestFit = 0x00000009,
		Custom = 0x0000000A
	}
	
	public enum DisplayBlanksAs
	{
		NotPlotted = 0x00000000,
		Zero = 0x00000001,
		Interpolated = 0x00000002
	}
	
	public enum EndStyleCap
	{
		NoCap = 0x00000000,
		Cap = 0x00000001
	}
	
	public enum ErrorBarDirection
	{
		X = 0x00000000,
		Y = 0x00000001
	}
	
	public enum ErrorBarInclude
	{
		None = 0x00000000,
		MinusValues = 0x00000001,
		PlusValues = 0x00000002,
		Both = 0x00000003
	}
	
	/// <summary>
	/// ErrorBarType starts at 1, so 0, the default of any enum field, names no member. Custom 4 is
	/// declared before StError 5.
	/// </summary>
	public enum ErrorBarType
	{
		Percent = 0x00000001,
		FixedValue = 0x00000002,
		StDev = 0x00000003,
		Custom = 0x00000004,
		StError = 0x00000005
	}
	
	/// <summary>
	/// LegendPosition skips 5 and 6, and Custom is 7.
	/// </summary>
	public enum LegendPosition
	{
		Bottom = 0x00000000,
		Corner = 0x00000001,
		Top = 0x00000002,
		Right = 0x00000003,
		Left = 0x00000004,
		Custom = 0x00000007
	}
	
	/// <summary>
	/// Automatic is -1, so default(MarkerStyle) is None (0), not Automatic.
	/// </summary>
	public enum MarkerStyle
	{
		Automatic = -1,
		None = 0x00000000,
		Square = 0x00000001,
		Diamond = 0x00000002,
		Triangle = 0x00000003,
		X = 0x00000004,
		Star = 0x00000005,
		Dot = 0x00000006,
		Dash = 0x00000007,
		Circle = 0x00000008,
		Plus = 0x00000009
	}
	
	public enum RowCol
	{
		Columns = 0x00000000,
		Rows = 0x00000001
	}
	
	public enum ScaleType
	{
		Linear = 0x00000000,
		Logarithmic = 0x00000001
	}
	
	/// <summary>
	/// SizeRepresents also starts at 1, so its default value of 0 names no member.
	/// </summary>
	public enum SizeRepresents
	{
		Area = 0x00000001,
		Width = 0x00000002
	}
	
	public enum TickLabelPosition
	{
		None = 0x00000000,
		Low = 0x00000001,
		High = 0x00000002,
		NextToAxis = 0x00000003
	}
	
	public enum TickMark
	{
		None = 0x00000000,
		Inside = 0x00000001,
		Outside = 0x00000002,
		Cross = 0x00000003
	}
	
	public enum TimeUnit
	{
		Days = 0x00000000,
		Months = 0x00000001,
		Years = 0x00000002
	}
	
	/// <summary>
	/// Linear is -1 and Polynomial is 0, so default(TrendlineType) is Polynomial, not the
	/// first-listed Linear.
	/// </summary>
	public enum TrendlineType
	{
		Linear = -1,
		Polynomial = 0x00000000,
		Exponential = 0x00000001,
		Logarithmic = 0x00000002,
		Power = 0x00000003,
		MovingAvg = 0x00000004
	}
	
	#endregion

	#region Interface IAxis
	
	/// <summary>
	/// IAxis pairs six settings with an IsAuto flag: BaseUnit, MajorUnit, MinorUnit, MaximumScale,
	/// MinimumScale and TickLabelSpacing. Each has a setter for both the value and the flag.
	/// TickMarkSpacing has no such flag.
	/// </summary>
	public interface IAxis
	{
		bool AxisBetweenCategories { get; set; }
		/// <summary>
		/// AxisGroup, AxisTitle, Format, both gridline objects, TickLabels and Type are get-only,
		/// so none of them can be replaced through this interface.
		/// </summary>
		AxisGroup AxisGroup { get; }
		IAxisTitle AxisTitle { get; }
		TimeUnit BaseUnit { get; set; }
		bool BaseUnitIsAuto { get; set; }
		CategoryType CategoryType { get; set; }
		AxisCrosses Crosses { get; set; }
		double CrossesAt { get; set; }
		IChartFormat Format { get; }
		bool HasMajorGridlines { get; set; }
		bool HasMinorGridlines { get; set; }
		bool HasTitle { get; set; }
		double LogBase { get; set; }
		IGridlines MajorGridlines { get; }
		TickMark MajorTickMark { get; set; }
		double MajorUnit { get; set; }
		bool MajorUnitIsAuto { get; set; }
		TimeUnit MajorUnitScale { get; set; }
		double MaximumScale { get; set; }
		bool MaximumScaleIsAuto { get; set; }
		double MinimumScale { get; set; }
		bool MinimumScaleIsAuto { get; set; }
		IGridlines MinorGridlines { get; }
		TickMark MinorTickMark { get; set; }
		double MinorUnit { get; set; }
		bool MinorUnitIsAuto { get; set; }
		TimeUnit MinorUnitScale { get; set; }
		bool ReversePlotOrder { get; set; }
		ScaleType ScaleType { get; set; }
		TickLabelPosition TickLabelPosition { get; set; }
		ITickLabels TickLabels { get; }
		int TickLabelSpacing { get; set; }
		bool TickLabelSpacingIsAuto { get; set; }
		int TickMarkSpacing { get; set; }
		AxisType Type { get; }
	}
	
	#endregion
	
	#region Interface IAxisTitle
	
	public interface IAxisTitle
	{
		IFont Font { get; }
		IChartFormat Format { get; }
		bool IncludeInLayout { get; set; }
		int Orientation { get; set; }
		ChartElementPosition Position { get; set; }
		string Text { get; set; }
	}
	
	#endregion

	#region Interface IChart
	
	/// <summary>
	/// IChart exposes chart-wide objects (axes, walls, floor, legend, plot area, series) as
	/// get-only references. HasLegend, HasTitle and HasDataTable are settable flags that sit beside
	/// the Legend, ChartTitle and DataTable objects. SetSourceData is its only method and takes a
	/// source range and a RowCol value.
	/// </summary>
	public interface IChart : IPrintable
	{
		bool AutoScaling { get; set; }
		IAxes Axes { get; }
		IWalls BackWall { get; }
		IChartArea ChartArea { get; }
		IChartGroups ChartGroups { get; }
		IChartTitle ChartTitle { get; }
		ChartType ChartType { get; set; }
		IDataTable DataTable { get; }
		double DepthPercent { get; set; }
		DisplayBlanksAs DisplayBlanksAs { get; set; }
		double Elevation { get; set; }
		IFloor Floor { get; }
		double GapDepth { get; set; }
		IHasAxis HasAxis { get; }
		bool HasDataTable { get; set; }
		bool HasLegend { get; set; }
		bool HasTitle { get; set; }
		double HeightPercent { get; set; }
		ILegend Legend { get; }
		IPageSetup PageSetup { get; }
		double Perspective { get; set; }
		IPlotArea PlotArea { get; }
		bool PlotVisibleOnly { get; set; }
		bool RightAngleAxes { get; set; }
		double Rotation { get; set; }
		ISeriesCollection SeriesCollection { get; }
		ISheet Sheet { get; }
		IWalls SideWall { get; }
		void SetSourceData(IRange source, RowCol plotBy);
	}
	
	#endregion
	
	#region Interface IChartArea
	
	public interface IChartArea
	{
		IFont Font { get; }
		IChartFormat Format { get; }
	}
	
	#endregion
	
	#region Interface IChartFormat
	
	/// <summary>
	/// IChartFormat names its fill and line types with the full SpreadsheetGear.Shapes prefix
	/// because that namespace is not imported here. Every Format property in this namespace returns
	/// this type.
	/// </summary>
	public interface IChartFormat
	{
		SpreadsheetGear.Shapes.IFillFormat Fill { get; }
		SpreadsheetGear.Shapes.ILineFormat Line { get; }
	}
	
	#endregion
	
	#region Interface IChartGroup
	
	/// <summary>
	/// IChartGroup holds settings for many chart kinds in one interface, from bubble scale and
	/// doughnut hole size to gap width, overlap and split values. Chart and SeriesCollection lead
	/// back to a chart and to the group's series.
	/// </summary>
	public interface IChartGroup
	{
		AxisGroup AxisGroup { get; }
		double BubbleScale { get; set; }
		IChart Chart { get; }
		double DoughnutHoleSize { get; set; }
		IDownBars DownBars { get; }
		IDropLines DropLines { get; }
		double FirstSliceAngle { get; set; }
		double GapWidth { get; set; }
		bool Has3DShading { get; set; }
		bool HasDropLines { get; set; }
		bool HasHiLoLines { get; set; }
		bool HasRadarAxisLabels { get; set; }
		bool HasSeriesLines { get; set; }
		bool HasUpDownBars { get; set; }
		IHiLoLines HiLoLines { get; }
		int Index { get; }
		double Overlap { get; set; }
		ITickLabels RadarAxisLabels { get; }
		double SecondPlotSize { get; set; }
		ISeriesCollection SeriesCollection { get; }
		ISeriesLines SeriesLines { get; }
		bool ShowNegativeBubbles { get; set; }
		SizeRepresents SizeRepresents { get; set; }
		ChartSplitType SplitType { get; set; }
		double SplitValue { get; set; }
		IUpBars UpBars { get; }
		bool VaryByCategories { get; set; }
	}
	
	#endregion
	
	#region Interface IChartGroups
	
	/// <summary>
	/// IChartGroups, like IPoints, exposes only Count and an integer indexer, without IEnumerable,
	/// so callers iterate with a for loop over Count.
	/// </summary>
	public interface IChartGroups
	{
		IChartGroup this[int index] { get; }
		int Count { get; }
	}
	
	#endregion
	
	#region Interface IChartTitle
	
	public interface IChartTitle
	{
		IFont Font { get; }
		IChartFormat Format { get; }
		bool IncludeInLayout { get; set; }
		double Left { get; set; }
		int Orientation { get; set; }
		ChartElementPosition Position { get; set; }
		string Text { get; set; }
		double Top { get; set; }
	}
	
	#endregion
	
	#region Interface IDownBars
	
	public interface IDownBars
	{
		IChartFormat Format { get; }
	}
	
	#endregion
	
	#region Interface IDropLines
	
	public interface IDropLines
	{
		IChartFormat Format { get; }
	}
	
	#endregion
	
	#region Interface IErrorBars
	
	public interface IErrorBars
	{
		IChartFormat Format { get; }
		EndStyleCap EndStyle { get; set; }
	}
	
	#endregion
	
	#region Interface IFloor
	
	public interface IFloor
	{
		IChartFormat Format { get; }
	}
	
	#endregion
	
	#region Interface IGridlines
	
	public interface IGridlines
	{
		IChartFormat Format { get; }
	}
	
	#endregion
	
	#region Interface IHasAxis
	
	/// <summary>
	/// IHasAxis is a pair of bool indexers, one keyed by AxisType alone and one by AxisType and
	/// AxisGroup. Axis presence is therefore read and set as, for example, hasAxis[AxisType.Value,
	/// AxisGroup.Secondary] = true.
	/// </summary>
	public interface IHasAxis
	{
		bool this[AxisType type] { get; set; }
		bool this[AxisType type, AxisGroup group] { get; set; }
	}
	
	#endregion
	
	#region Interface IHiLoLines
	
	public interface IHiLoLines
	{
		IChartFormat Format { get; }
	}
	
	#endregion
	
	#region Interface ILeaderLines
	
	public interface ILeaderLines
	{
		IChartFormat Format { get; }
	}
	
	#endregion

	#region Interface IPlotArea
	
	public interface IPlotArea
	{
		IChartFormat Format { get; }
		double Height { get; set; }
		double Left { get; set; }
		ChartElementPosition Position { get; set; }
		double Top { get; set; }
		double Width { get; set; }
	}
	
	#endregion
	
	#region Interface IPoint
	
	/// <summary>
	/// IPoint repeats the marker, explosion, inversion and data-label settings of ISeries for a
	/// single point.
	/// </summary>
	public interface IPoint
	{
		IDataLabel DataLabel { get; }
		double Explosion { get; set; }
		IChartFormat Format { get; }
		bool HasDataLabel { get; set; }
		bool InvertIfNegative { get; set; }
		Color MarkerBackgroundColor { get; set; }
		Color MarkerForegroundColor { get; set; }
		double MarkerSize { get; set; }
		MarkerStyle MarkerStyle { get; set; }
		bool SecondaryPlot { get; set; }
	}
	
	#endregion
	
	#region Interface IPoints
	
	public interface IPoints
	{
		IPoint this[int index] { get; }
		int Count { get; }
	}
	
	#endregion
	
	#region Interface ISeries
	
	/// <summary>
	/// Values, XValues and BubbleSizes are typed object, so the signature does not restrict what is
	/// passed. The two ErrorBar overloads differ in taking one amount or a pair of plus and minus
	/// strings, and both return an IErrorBars.
	/// </summary>
	public interface ISeries
	{
		AxisGroup AxisGroup { get; set; }
		BarShape BarShape { get; set; }
		object BubbleSizes { get; set; }
		ChartType ChartType { get; set; }
		IDataLabels DataLabels { get; }
		IErrorBars ErrorBars { get; }
		double Explosion { get; set; }
		IChartFormat Format { get; }
		bool Has3DEffect { get; set; }
		bool HasDataLabels { get; set; }
		bool HasErrorBars { get; set; }
		bool HasLeaderLines { get; set; }
		bool InvertIfNegative { get; set; }
		ILeaderLines LeaderLines { get; }
		Color MarkerBackgroundColor { get; set; }
		Color MarkerForegroundColor { get; set; }
		double MarkerSize { get; set; }
		MarkerStyle MarkerStyle { get; set; }
		string Name { get; set; }
		IPoints Points { get; }
		bool Smooth { get; set; }
		ITrendlines Trendlines { get; }
		object Values { get; set; }
		object XValues { get; set; }
		void Delete();
		IErrorBars ErrorBar(ErrorBarDirection direction, ErrorBarInclude include, ErrorBarType type, double amount);
		IErrorBars ErrorBar(ErrorBarDirection direction, ErrorBarInclude include, ErrorBarType type, string plusValues, string minusValues);
	}
	
	#endregion
	
	#region Interface ISeriesCollection
	
	/// <summary>
	/// Add takes no arguments and returns the new ISeries, whose properties are then set through
	/// that reference.
	/// </summary>
	public interface ISeriesCollection
	{
		int Count { get; }
		ISeries this[int index] { get; }
		ISeries Add();
	}
	
	#endregion
	
	#region Interface ISeriesLines
	
	public interface ISeriesLines
	{
		IChartFormat Format { get; }
	}
	
	#endregion
	
	#region Interface ITickLabels
	
	public interface ITickLabels
	{
		IFont Font { get; }
		string NumberFormat { get; set; }
		bool NumberFormatLinked { get; set; }
		int Orientation { get; set; }
	}
	
	#endregion

	#region Interface ITrendlines
	
	/// <summary>
	/// Add requires a TrendlineType. Note that default(TrendlineType) is Polynomial, not the
	/// first-listed Linear.
	/// </summary>
	public interface ITrendlines
	{
		ITrendline this[int index] { get; }
		int Count { get; }
		ITrendline Add(TrendlineType type);
	}
	
	#endregion
	
	#region Interface IUpBars
	
	public interface IUpBars
	{
		IChartFormat Format { get; }
	}
	
	#endregion
	
	#region Interface IWalls
	
	public interface IWalls
	{
		IChartFormat Format { get; }
	}
	
	#endregion
	
}

namespace SpreadsheetGear.Commands
{
	using System;
	
	#region CommandRangeUndoFlags, CommandUndoSupport
	
	/// <summary>
	/// Members are single bits, so they combine with |; for example, Formats | Values is 3.
	/// Validation (0x100) is declared after Comments (0x200), but declaration order is irrelevant,
	/// and each member from Formats to AutoFilters holds a distinct bit up to 0x800.
	/// </summary>
	[Flags]
	public enum CommandRangeUndoFlags
	{
		None = 0x00000000,
		Formats = 0x00000001,
		Values = 0x00000002,
		Hyperlinks = 0x00000004,
		MergeState = 0x00000008,
		RowInfo = 0x00000010,
		ColumnInfo = 0x00000020,
		FormatBorders = 0x00000040,
		FormulaFixups = 0x00000080,
		Comments = 0x00000200,
		Validation = 0x00000100,
		FormatConditions = 0x00000400,
		AutoFilters = 0x00000800
	}
	
	/// <summary>
	/// CommandUndoSupport has no Flags attribute, so Ignore (2) is a choice of its own, not Full
	/// plus another bit.
	/// </summary>
	public enum CommandUndoSupport
	{
		None = 0x00000000,
		Full = 0x00000001,
		Ignore = 0x00000002
	}
	
	#endregion
}

namespace SpreadsheetGear.CustomFunctions
{
	#region ValueType, Volatility
	
	/// <summary>
	/// This ValueType adds Variant (-1) to the 0 to 4 members shared with
	/// SpreadsheetGear.ValueType. Within this namespace, IValue.Type refers to it.
	/// </summary>
	public enum ValueType
	{
		Variant = -1,
		Empty = 0,
		Number = 1,
		Text = 2,
		Logical = 3,
		Error = 4
	}
	
	/// <summary>
	/// Invariant is 0 and therefore the default volatility.
	/// </summary>
	public enum Volatility
	{
		Invariant = 0x00000000,
		VolatileEveryRecalc = 0x00000001,
		VolatileEveryInstance = 0x00000002
	}
	
	#endregion
	
	#region Interfaces
	
	/// <summary>
	/// IArguments indexes arguments by position, and GetNumber, GetText, GetLogical and
	/// GetArrayValue take the same index. The Current members report a row, column, worksheet,
	/// formula and function name.
	/// </summary>
	public interface IArguments
	{
		IValue this[int index] { get; }
		int Count { get; }
		int CurrentColumn { get; }
		string CurrentFormula { get; }
		int CurrentRow { get; }
		IWorksheet CurrentWorksheet { get; }
		string CurrentFunctionName { get; }
		void ClearError();
		/// <summary>
		/// GetArrayDimensions returns its two sizes through out parameters, so both are assigned
		/// whenever an implementation returns normally.
		/// </summary>
		void GetArrayDimensions(int index, out int rows, out int columns);
		/// <summary>
		/// GetArrayFormulaInfo takes the four corners by ref and returns bool, so it can both read
		/// and overwrite the caller's variables. C# requires those variables to be assigned before
		/// the call.
		/// </summary>
		bool GetArrayFormulaInfo(ref int row1, ref int col1, ref int row2, ref int col2);
		IValue GetArrayValue(int index, int row, int column);
		bool GetLogical(int index);
		double GetNumber(int index);
		string GetText(int index);
	}
	
	/// <summary>
	/// This IValue can be written, unlike the one in Advanced.Cells. Error, Logical, Number and
	/// Text each have a setter, SetArray accepts a two-dimensional array of double or of object,
	/// and SetEmpty clears the value. The Is properties give type tests.
	/// </summary>
	public interface IValue
	{
		ValueError Error { get; set; }
		bool IsEmpty { get; }
		bool IsError { get; }
		bool IsNumber { get; }
		bool IsLogical { get; }
		bool IsText { get; }
		bool Logical { get; set; }
		double Number { get; set; }
		string Text { get; set; }
		ValueType Type { get; }
		void SetArray(double[,] numbers);
		void SetArray(object[,] values);
		void SetEmpty();
	}

	#endregion
}

namespace SpreadsheetGear.Data
{
	using System;
	
	#region GetDataFlags, SetDataFlags

	/// <summary>
	/// Values are powers of two, so FormattedText | NoColumnTypes is 5. None (0) sets no options.
	/// </summary>
	[Flags]
	public enum GetDataFlags
	{
		None = 0,
		FormattedText = 1,
		NoColumnHeaders = 2,
		NoColumnTypes = 4
	}
	
	/// <summary>
	/// SetDataFlags has six option bits, from 1 to 0x20 (32). WrapToNewWorksheet (0x10) and
	/// WrapToNewWorksheet64K (0x20) are separate bits, so both can be set at once.
	/// </summary>
	[Flags]
	public enum SetDataFlags
	{
		None = 0x00000000,
		AllText = 0x00000001,
		NoColumnHeaders = 0x00000002,
		InsertCells = 0x00000004,
		WrapNoColumnHeaders = 0x00000008,
		WrapToNewWorksheet = 0x00000010,
		WrapToNewWorksheet64K = 0x00000020
	}
	
	#endregion
}

namespace SpreadsheetGear.IO.Packaging
{
	using System;
	using System.IO;
	
	#region Interfaces

	/// <summary>
	/// IPackage is internal, while the part and relationship interfaces are public, so outside code
	/// can hold parts but cannot name the package type. IPackage both derives from IDisposable and
	/// declares Close of its own.
	/// </summary>
	internal interface IPackage: IDisposable
	{
		void Close();
		/// <summary>
		/// Parts are created and found by Uri. CreatePartUri, GetRelativeUri and ResolvePartUri
		/// convert between forms of these Uris, relative to a source part where one is given.
		/// </summary>
		IPackagePart CreatePart(Uri partUri, string contentType);
		Uri CreatePartUri(Uri partUri);
		void CreateRelationship(Uri targetUri, string relationshipType, string id);
		IPackagePart GetPart(Uri partUri);
		IPackageRelationship GetRelationshipByType(string type);
		Uri GetRelativeUri(Uri sourcePartUri, Uri targetPartUri);
		Uri ResolvePartUri(Uri sourcePartUri, Uri targetUri);
	}
	
	/// <summary>
	/// IPackagePart keeps relationships to Uri targets apart from external relationships to string
	/// paths, each tagged with a type and an id. GetStreamReader, CreateStream and
	/// FinishCreatingStream expose the part's content as a Stream.
	/// </summary>
	public interface IPackagePart
	{
		string ContentType { get; }
		Uri Uri { get; }
		IPackagePart CreateRelatedPart(string path, string relationshipType, string ns, string rId);
		void CreateRelationship(Uri targetUri, string relationshipType, string id);
		void CreateExternalRelationship(string targetPath, string relationshipType, string id);
		string GetExternalTarget(string id);
		IPackageRelationship GetRelationship(string id);
		IPackageRelationship GetRelationshipByType(string type);
		Stream GetStreamReader();
		Stream CreateStream();
		void FinishCreatingStream();
	}
	
	/// <summary>
	/// A relationship offers both TargetUri and GetExternalTarget, matching the two kinds of
	/// relationship a part can create.
	/// </summary>
	public interface IPackageRelationship
	{
		Uri TargetUri { get; }
		string RelationshipType { get; }
		string GetExternalTarget();
	}

	#endregion
}

namespace SpreadsheetGear.Printing
{
	#region PrintWhat
	
	/// <summary>
	/// int is already the default underlying type, so stating it changes nothing. Selection is 0
	/// and therefore the default.
	/// </summary>
	public enum PrintWhat: int
	{
		Selection = 0,
		Sheet = 1,
		Workbook = 2
	}
	
	#endregion
}
