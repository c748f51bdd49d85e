namespace SpreadsheetGear
{
	public interface IAreas : System.Collections.IEnumerable
	{
		int Count {get;}
		
		IRange this[int index] {get;}
		
		IWorkbookSet WorkbookSet {get;}
	}
	
	public interface IAutoFilter
	{
		IFilters Filters {get;}
		
		IRange Range {get;}
		
		void ApplyFilter();
		
		void ShowAllData();
	}
	public enum AutoFilterDateTimeGrouping
	{
		Year = 0,
		Month = 1,
		Day = 2,
		Hour = 3,
		Minute = 4,
		Second = 5
	}
	public enum AutoFilterOperator
	{
		Custom = 0,
		And = 1,
		Bottom10Items = 2,
		Bottom10Percent = 3,
		AutomaticFontColor = 4,
		CellColor = 5,
		Dynamic = 6,
		FontColor = 7,
		Icon = 8,
		NoFill = 9,
		NoIcon = 10,
		Values = 11,
		Or = 12,
		Top10Items = 13,
		Top10Percent = 14
	}
	public enum BorderWeight
	{
		Hairline = 0,
		Thin = 1,
		Medium = 2,
		Thick = 3
	}
	public interface IBorder
	{
		Color Color {get;set;}
		bool ColorDefined {get;}
		int ColorIndex {get;set;}
		IWorkbookSet WorkbookSet {get;}
		LineStyle LineStyle {get;set;}
		bool LineStyleDefined {get;}
		SpreadsheetGear.Themes.ColorSchemeIndex ThemeColor {get;set;}
		double TintAndShade {get;set;}
		BorderWeight Weight {get;set;}
		bool WeightDefined {get;}
	}
	
	public interface IBorders
	{
		IBorder this[BordersIndex index] {get;}
		IWorkbookSet WorkbookSet {get;}
		Color Color {get;set;}
		bool ColorDefined {get;}
		int ColorIndex {get;set;}
		int Count {get;}
		LineStyle LineStyle {get;set;}
		bool LineStyleDefined {get;}
		SpreadsheetGear.Themes.ColorSchemeIndex ThemeColor {get;set;}
		double TintAndShade {get;set;}
		BorderWeight Weight {get;set;}
		bool WeightDefined {get;}
	}
	
	public interface ICharacters
	{
		int Count {get;}
		IFont Font {get;}
		string Text {get;set;}
		
		IWorkbookSet WorkbookSet {get;}
		
		void Delete();
		
		void Insert(string text);
	}
	public interface IChartSheet : ISheet, IPrintable
	{
		SpreadsheetGear.Charts.IChart Chart {get;}
	}
	
	public interface IColors
	{
		int Count {get;}
		Color this[int index] {get;set;}
	}
	public enum Calculation : short
	{
		Manual = 0,
		Automatic = 1,
		SemiAutomatic = 2
	}
	public interface IComment
	{
		string Author {get;set;}
		SpreadsheetGear.Shapes.IShape Shape {get;}
		bool Visible {get;set;}
	}
	public enum DataSeriesDate
	{
		Day = 0,
		Month = 1,
		Weekday = 2,
		Year = 3
	}
	public enum DataSeriesType
	{
		AutoFill = 0,
		Chronological = 1,
		DataSeriesLinear = 2,
		Growth = 3
	}
	public enum DeleteShiftDirection
	{
		Left = 0,
		Up = 1
	}
	public enum DisplayDrawingObjects
	{
		DisplayShapes = 0,
		Placeholders = 1,
		Hide = 2
	}
	public enum DynamicFilterCriteria
	{
		AboveAverage = 33,
		AllDatesInPeriodApril = 24,
		AllDatesInPeriodAugust = 28,
		AllDatesInPeriodDecember = 32,
		AllDatesInPeriodFebruary = 22,
		AllDatesInPeriodJanuary = 21,
		AllDatesInPeriodJuly = 27,
		AllDatesInPeriodJune = 26,
		AllDatesInPeriodMarch = 23,
		AllDatesInPeriodMay = 25,
		AllDatesInPeriodNovember = 31,
		AllDatesInPeriodOctober = 30,
		AllDatesInPeriodQuarter1 = 17,
		AllDatesInPeriodQuarter2 = 18,
		AllDatesInPeriodQuarter3 = 19,
		AllDatesInPeriodQuarter4 = 20,
		AllDatesInPeriodSeptember = 29,
		BelowAverage = 34,
		LastMonth = 8,
		LastQuarter = 11,
		LastWeek = 5,
		LastYear = 14,
		NextMonth = 9,
		NextQuarter = 12,
		NextWeek = 6,
		NextYear = 15,
		ThisMonth = 7,
		ThisQuarter = 10,
		ThisWeek = 4,
		ThisYear = 13,
		Today = 1,
		Tomorrow = 3,
		YearToDate = 16,
		Yesterday = 2
	}
	public delegate void EndCalculateEventHandler(object sender, EndCalculateEventArgs e);
	public enum FileFormat
	{
		Excel8 = 0,
		OpenXMLWorkbook = 2,
		OpenXMLWorkbookMacroEnabled = 5,
		CSV = 3,
		UnicodeText = 4,
		[System.Obsolete("Use FileFormat.Excel8")]
		XLS97 = 0
	}
	public enum FindLookIn
	{
		Formulas = 0,
		Values = 1
	}
	public interface IFilter
	{
		object Criteria1 {get;}
		object Criteria2 {get;}
		bool On {get;}
		AutoFilterOperator Operator {get;}
	}
	
	public interface IFilters
	{
		IFilter this[int index] {get;}
		
		int Count {get;}
	}
	public interface IFont
	{
		bool Bold {get;set;}
		bool BoldDefined {get;}
		Color Color {get;set;}
		bool ColorDefined {get;}
		int ColorIndex {get;set;}
		bool Italic {get;set;}
		bool ItalicDefined {get;}
		string Name {get;set;}
		bool NameDefined {get;}
		bool OutlineFont {get;set;}
		bool OutlineFontDefined {get;}
		bool Shadow {get;set;}
		bool ShadowDefined {get;}
		double Size {get;set;}
		bool SizeDefined {get;}
		bool Strikethrough {get;set;}
		bool StrikethroughDefined {get;}
		bool Subscript {get;set;}
		bool SubscriptDefined {get;}
		bool Superscript {get;set;}
		bool SuperscriptDefined {get;}
		SpreadsheetGear.Themes.ColorSchemeIndex ThemeColor {get;set;}
		double TintAndShade {get;set;}
		UnderlineStyle Underline {get;set;}
		bool UnderlineDefined {get;}
		IWorkbookSet WorkbookSet {get;}
	}
	public enum FormatConditionOperator
	{
		None = 0,
		Between = 1,
		NotBetween = 2,
		Equal = 3,
		NotEqual = 4,
		Greater = 5,
		Less = 6,
		GreaterEqual = 7,
		LessEqual = 8
	}
	
	public interface IFormatCondition
	{
		IBorders Borders {get;}
		IFont Font {get;}
		string Formula1 {get;}
		string Formula2 {get;}
		
		IInterior Interior {get;}
		
		FormatConditionOperator Operator {get;}
		
		FormatConditionType Type {get;}
		
		void Delete();
		
		void Modify(FormatConditionType type, FormatConditionOperator formatConditionOperator, string formula1, string formula2);
	}
	
	public interface IFormatConditions
	{
		int Count {get;}
		IFormatCondition this[int index] {get;}
		
		IFormatCondition Add(FormatConditionType type, FormatConditionOperator formatConditionOperator, string formula1, string formula2);
		
		void Delete();
	}
	public enum FormatConditionType
	{
		CellValue = 1,
		Expression = 2
	}
	
	public interface IHPageBreak
	{
		PageBreakExtent Extent {get;}
		IRange Location {get;set;}
		
		void Delete();
	}
	
	public interface IHPageBreaks
	{
		IHPageBreak this[int index] {get;}
		
		int Count {get;}
		
		IHPageBreak Add(IRange before);
	}
	
	public interface IHyperlinks
	{
		IHyperlink this[int index] {get;}
		
		int Count {get;}
		
		IHyperlink Add(IRange anchor, string address, string subAddress, string screenTip, string textToDisplay);
		
		void Delete();
	}
	
	public interface IInterior
	{
		Color Color {get;set;}
		bool ColorDefined {get;}
		int ColorIndex {get;set;}
		Pattern Pattern {get;set;}
		bool PatternDefined {get;}
		Color PatternColor {get;set;}
		bool PatternColorDefined {get;}
		int PatternColorIndex {get;set;}
		SpreadsheetGear.Themes.ColorSchemeIndex PatternThemeColor {get;set;}
		double PatternTintAndShade {get;set;}
		SpreadsheetGear.Themes.ColorSchemeIndex ThemeColor {get;set;}
		double TintAndShade {get;set;}
	}
	
	public interface IName
	{
		string Comment {get;set;}
		int Index {get;}
		string Name {get;set;}
		string RefersTo {get;set;}
		string RefersToR1C1 {get;set;}
		IRange RefersToRange {get;}
		bool Visible {get;set;}
		
		void Delete();
	}
	
	public interface INames : System.Collections.IEnumerable
	{
		IName this[string index] {get;}
		IName this[int index] {get;}
		int Count {get;}
		IName Add(string name, string formula);
		IName Add(string name, string formula, ReferenceStyle referenceStyle);
		bool Contains(IName name);
	}
	
	public interface IOutline
	{
		SummaryColumn SummaryColumn {get;set;}
		SummaryRow SummaryRow {get;set;}
		void ShowLevels(int rowLevels, int columnLevels);
	}
	
	public interface IPane
	{
		int Index {get;}
		int ScrollColumn {get;set;}
		int ScrollRow {get;set;}
		void Activate();
	}
	
	public interface IPanes
	{
		int Count {get;}
		IPane this[int index] {get;}
	}
	public interface IRange : System.Collections.IEnumerable, IPrintable
	{
		IRange this[string reference] {get;}
		IRange this[int row, int column] {get;}
		IRange this[int row1, int column1, int row2, int column2] {get;}
		
		bool AddIndent {get;set;}
		bool AddIndentDefined {get;}
		string Address {get;}
		bool AllowEdit {get;}
		int AreaCount {get;}
		IAreas Areas {get;}
		IBorders Borders {get;}
		IRange Cells {get;}
		int Column {get;}
		int ColumnCount {get;}
		IRange Columns {get;}
		double ColumnWidth {get;set;}
		bool ColumnWidthDefined {get;}
		IComment Comment {get;}
		[System.Obsolete("Use IRange.CellCount, IRange.RowCount or IRange.ColumnCount")]
		int Count {get;}
		long CellCount {get;}
		IRange CurrentArray {get;}
		IRange CurrentRegion {get;}
		IRange EndDown {get;}
		IRange EndLeft {get;}
		IRange EndRight {get;}
		IRange EndUp {get;}
		IRange EntireColumn {get;}
		IRange EntireMergeArea {get;}
		IRange EntireRow {get;}
		string Entry {get;}
		IFont Font {get;}
		IFormatConditions FormatConditions {get;}
		bool FormatConditionsDefined {get;}
		string Formula {get;set;}
		string FormulaArray {get;set;}
		bool FormulaHidden {get;set;}
		bool FormulaHiddenDefined {get;}
		string FormulaR1C1 {get;set;}
		bool HasArray {get;}
		bool HasArrayDefined {get;}
		bool HasFormula {get;}
		bool HasFormulaDefined {get;}
		bool HasValidation {get;}
		double Height {get;}
		bool Hidden {get;set;}
		HAlign HorizontalAlignment {get;set;}
		bool HorizontalAlignmentDefined {get;}
		IHyperlinks Hyperlinks {get;}
		bool IsEntireColumns {get;}
		bool IsEntireRows {get;}
		bool IsVolatileOrCircularFormula {get;}
		int IndentLevel {get;set;}
		IInterior Interior {get;}
		bool Locked {get;set;}
		bool LockedDefined {get;}
		IRange MergeArea {get;}
		bool MergeCells {get;set;}
		bool MergeCellsDefined {get;}
		IName Name {get;}
		string NumberFormat {get;set;}
		NumberFormatType NumberFormatType {get;}
		bool NumberFormatDefined {get;}
		int OutlineLevel {get;set;}
		bool OutlineLevelDefined {get;}
		int Orientation {get;set;}
		bool OrientationDefined {get;}
		PageBreak PageBreak {set;}
		char PrefixCharacter {get;}
		bool PrefixCharacterDefined {get;}
		IRange Range {get;}
		int Row {get;}
		int RowCount {get;}
		double RowHeight {get;set;}
		bool RowHeightDefined {get;}
		IRange Rows {get;}
		bool ShowDetail {get;set;}
		bool ShrinkToFit {get;set;}
		bool ShrinkToFitDefined {get;}
		IStyle Style {get;set;}
		bool StyleDefined {get;}
		string Text {get;}
		IValidation Validation {get;}
		bool ValidationDefined {get;}
		object Value {get;set;}
		ValueType ValueType {get;}
		VAlign VerticalAlignment {get;set;}
		bool VerticalAlignmentDefined {get;}
		double Width {get;}
		IWorkbookSet WorkbookSet {get;}
		IWorksheet Worksheet {get;}
		bool WrapText {get;set;}
		bool WrapTextDefined {get;}
		
		void Activate();
		
		IComment AddComment(string text);
		
		void AutoFill(IRange destination, AutoFillType autoFillType);
		
		void AutoFilter();
		
		void AutoFilter(int field, object criteria1, AutoFilterOperator op, object criteria2, bool visibleDropDown);
		
		void AutoFit();
		
		void Clear();
		
		void ClearComments();
		
		void ClearContents();
		
		void ClearFormats();
		
		void ClearOutline();
		
		void Copy(IRange destination);
		
		void Copy(IRange destination, PasteType pasteType, PasteOperation pasteOperation, bool skipBlanks, bool transpose);
		
		[System.Obsolete("Use IRange.FillDown")]
		void CopyDown();
		
		void CopyFromDataTable(System.Data.DataTable dataTable, SpreadsheetGear.Data.SetDataFlags flags);
		
		[System.Obsolete("Use IRange.FillRight")]
		void CopyRight();
		
		void DataSeries(bool fillDown, DataSeriesType type, DataSeriesDate date, double step, double stop, bool trend);
		
		void Delete();
		
		void Delete(DeleteShiftDirection shiftDirection);
		
		void FillDown();
		
		void FillLeft();
		
		void FillRight();
		
		void FillUp();
		
		IRange Find(string what, IRange after, FindLookIn lookIn, LookAt lookAt, SearchOrder searchOrder, SearchDirection searchDirection, bool matchCase);
		
		int Replace(string what, string replacement, LookAt lookAt, SearchOrder searchOrder, bool matchCase);
		
		string GetAddress(bool rowAbsolute, bool colAbsolute, ReferenceStyle referenceStyle, bool external, IRange relativeTo);
		
		IRange GetArea(int index);
		
		ICharacters GetCharacters(int start, int length);
		
		System.Data.DataTable GetDataTable(SpreadsheetGear.Data.GetDataFlags flags);
		
		System.Data.DataSet GetDataSet(SpreadsheetGear.Data.GetDataFlags flags);
		
		bool GoalSeek(double goal, IRange changingCell);
		
		void Group();
		
		void Insert();
		
		void Insert(InsertShiftDirection shiftDirection);
		
		IRange Intersect(IRange range2);
		
		void Merge();
		
		IRange Offset(int rowOffset, int columnOffset);
		
		void SaveAs(string filename, FileFormat fileFormat);
		
		byte[] SaveToMemory(FileFormat fileFormat);
		
		void SaveToStream(System.IO.Stream stream, FileFormat fileFormat);
		
		void Select();
		
		void Sort(SortOrientation orientation, bool caseSensitive, params SortKey[] keys);
		
		IRange Subtract(IRange range2);
		
		void Table(IRange rowInput, IRange columnInput);
		
		void Ungroup();
		
		IRange Union(IRange range2);
		
		void UnMerge();
	}
	
	public interface ISheet : IPrintable
	{
		int Index {get;}
		string Name {get;set;}
		ITab Tab {get;}
		SheetType Type {get;}
		SheetVisibility Visible {get;set;}
		IWorkbook Workbook {get;}
		
		IWorkbookSet WorkbookSet {get;}
		
		ISheet CopyAfter(ISheet sheet);
		
		ISheet CopyBefore(ISheet sheet);
		
		void Delete();
		
		IRange EvaluateRange(string formula);
		
		IRange[] EvaluateRanges(string formula);
		
		object EvaluateValue(string formula);
		
		object[] EvaluateValues(string formula);
		
		ISheet MoveAfter(ISheet sheet);
		
		ISheet MoveBefore(ISheet sheet);
		
		void Select();
	}
	
	public interface ISheets : System.Collections.IEnumerable
	{
		ISheet this[int index] {get;}
		ISheet this[string name] {get;}
		
		IWorkbookSet WorkbookSet {get;}
		
		int Count {get;}
		
		bool Contains(ISheet sheet);
	}
	
	public interface IStyles : System.Collections.IEnumerable
	{
		IStyle this[int index] {get;}
		IStyle this[string index] {get;}
		int Count {get;}
		IStyle Add(string name);
	}
	
	public interface ITab
	{
		Color Color {get;set;}
		int ColorIndex {get;set;}
		SpreadsheetGear.Themes.ColorSchemeIndex ThemeColor {get;set;}
		double TintAndShade {get;set;}
	}
	
	public interface IVPageBreak
	{
		PageBreakExtent Extent {get;}
		IRange Location {get;set;}
		
		void Delete();
	}
	
	public interface IVPageBreaks
	{
		IVPageBreak this[int index] {get;}
		
		int Count {get;}
		
		IVPageBreak Add(IRange before);
	}
	
	public interface IValidation
	{
		ValidationAlertStyle AlertStyle {get;}
		string ErrorMessage {get;set;}
		string ErrorTitle {get;set;}
		string Formula1 {get;}
		string Formula2 {get;}
		bool IgnoreBlank {get;set;}
		bool InCellDropdown {get;set;}
		string InputMessage {get;set;}
		string InputTitle {get;set;}
		ValidationOperator Operator {get;}
		bool ShowError {get;set;}
		bool ShowInputMessage {get;set;}
		ValidationType Type {get;}
		bool Value {get;}
		void Add(ValidationType type, ValidationAlertStyle alertStyle, ValidationOperator validationOperator, string formula1, string formula2);
		void Modify(ValidationType type, ValidationAlertStyle alertStyle, ValidationOperator validationOperator, string formula1, string formula2);
		void Delete();
	}
	
	public interface IWorkbook : IPrintable
	{
		ISheet ActiveSheet {get;}
		
		IWorksheet ActiveWorksheet {get;}
		
		IColors Colors {get;}
		
		bool Date1904 {get;}
		
		DisplayDrawingObjects DisplayDrawingObjects {get;set;}
		
		FileFormat FileFormat {get;}
		
		string FullName {get;set;}
		
		bool IsModified {get;set;}
		
		string Name {get;}
		
		INames Names {get;}
		
		bool PrecisionAsDisplayed {get;set;}
		
		bool ProtectStructure {get;set;}
		
		bool ProtectWindows {get;set;}
		
		bool ReadOnlyRecommended {get;set;}
		
		bool SaveLinkValues {get;set;}
		
		ISheets Sheets {get;}
		
		IStyles Styles {get;}
		
		IWorkbookWindowInfo WindowInfo {get;}
		
		SpreadsheetGear.Themes.ITheme Theme {get;}
		
		UpdateLinks UpdateLinks {get;set;}
		
		IWorkbookSet WorkbookSet {get;}
		
		IWorksheets Worksheets {get;}
		
		bool WriteReserved {get;}
		
		string WriteReservedBy {get;}
		
		void Close();
		
		double DateTimeToNumber(System.DateTime dateTime);
		
		System.Data.DataSet GetDataSet(SpreadsheetGear.Data.GetDataFlags flags);
		
		System.Data.DataSet GetDataSet(string reference, SpreadsheetGear.Data.GetDataFlags flags);
		
		void Protect(string password, bool protectStructure, bool protectWindows);
		
		System.DateTime NumberToDateTime(double number);
		
		void Save();
		
		void SaveAs(string filename, FileFormat fileFormat);
		
		void SaveAs(string filename, FileFormat fileFormat, string password);
		
		byte[] SaveToMemory(FileFormat fileFormat);
		
		byte[] SaveToMemory(FileFormat fileFormat, string password);
		
		void SaveToStream(System.IO.Stream stream, FileFormat fileFormat);
		
		void SaveToStream(System.IO.Stream stream, FileFormat fileFormat, string password);
		
		System.IO.Stream SaveToStream(FileFormat fileFormat);
		
		void Unprotect(string password);
	}
	
	public interface IWorkbookSet : System.IDisposable
	{
		string AltStartupPath {get;set;}
		bool BackgroundCalculation {get;set;}
		Calculation Calculation {get;set;}
		bool CalculateBeforeSave {get;set;}
		bool CalculationOnDemand {get;set;}
		System.Globalization.CultureInfo Culture {get;}
		System.Collections.IList CustomLists {get;set;}
		string DefaultFontName {get;set;}
		double DefaultFontSize {get;set;}
		string Experimental {set;}
		bool HasLock {get;}
		bool IsTrial {get;}
		bool Iteration {get;set;}
		string LibraryPath {get;set;}
		double MaxChange {get;set;}
		int MaxColumns {get;}
		int MaxIterations {get;set;}
		int MaxRows {get;}
		int MaxRecursions {get;set;}
		int MaxWorksheets {get;}
		bool NeverRecalc {get;set;}
		bool ReadObjects {get;set;}
		bool ReadVBA {get;set;}
		ReferenceStyle ReferenceStyle {get;set;}
		string StartupPath {get;set;}
		int SheetsInNewWorkbook {get;set;}
		IWorkbooks Workbooks {get;}
		
		void Add(SpreadsheetGear.CustomFunctions.Function customFunction);
		
		void BeginUpdate();
		
		void Calculate();
		
		void CalculateFull();
		
		void CalculateFullRebuild();
		
		void EndUpdate();
		
		string GetAddress(int row, int col);
		
		string GetAddress(int row1, int column1, int row2, int column2, int rowBase, int columnBase, bool row1Abs, bool column1Abs, bool row2Abs, bool column2Abs, bool forceRange, ReferenceStyle referenceStyle);
		
		void GetLock();
		
		void ReleaseLock();
		
		void Remove(SpreadsheetGear.CustomFunctions.Function customFunction);
		
		void RewindLock(int rewindCount);
		
		int UnwindLock();
	}
	
	public interface IWorkbooks : System.Collections.IEnumerable
	{
		IWorkbook this[int index] {get;}
		IWorkbook this[string name] {get;}
		
		int Count {get;}
		
		IWorkbookSet WorkbookSet {get;}
		
		IWorkbook Add();
		
		void Close();
		
		bool Contains(IWorkbook workbook);
		
		IWorkbook Open(string filename);
		
		IWorkbook Open(string filename, string password);
		
		IWorkbook OpenFromMemory(byte[] buffer);
		
		IWorkbook OpenFromMemory(byte[] buffer, string password);
		
		IWorkbook OpenFromStream(System.IO.Stream stream);
		
		IWorkbook OpenFromStream(System.IO.Stream stream, string password);
	}
	
	public interface IWorksheet : ISheet, IPrintable
	{
		IAutoFilter AutoFilter {get;}
		bool AutoFilterMode {get;set;}
		
		IRange Cells {get;}
		
		bool DisplayAutomaticPageBreaks {get;set;}
		
		IHPageBreaks HPageBreaks {get;}
		
		IHyperlinks Hyperlinks {get;}
		
		INames Names {get;}
		
		IOutline Outline {get;}
		
		IPageSetup PageSetup {get;}
		
		bool ProtectContents {get;set;}
		
		IRange Range {get;}
		
		void SaveAs(string filename, FileFormat fileFormat);
		
		byte[] SaveToMemory(FileFormat fileFormat);
		
		void SaveToStream(System.IO.Stream stream, FileFormat fileFormat);
		
		SpreadsheetGear.Shapes.IShapes Shapes {get;}
		
		double StandardWidth {get;set;}
		
		bool TransitionExpEval {get;set;}
		
		bool TransitionFormEntry {get;set;}
		
		IRange UsedRange {get;}
		
		IVPageBreaks VPageBreaks {get;}
		
		IWorksheetWindowInfo WindowInfo {get;}
		
		void Protect(string password);
		
		void Unprotect(string password);
	}
	
	public interface IWorksheetWindowInfo
	{
		IRange ActiveCell {get;}
		int ActiveCellAreaIndex {get;}
		IPane ActivePane {get;}
		bool DisplayFormulas {get;set;}
		bool DisplayGridlines {get;set;}
		bool DisplayHeadings {get;set;}
		bool DisplayOutline {get;set;}
		bool DisplayRightToLeft {get;}
		bool DisplayZeros {get;set;}
		bool FreezePanes {get;set;}
		Color GridlineColor {get;set;}
		int GridlineColorIndex {get;set;}
		IPanes Panes {get;}
		IRange RangeSelection {get;set;}
		SpreadsheetGear.Shapes.IShapeRange ShapeSelection {get;set;}
		int ScrollColumn {get;set;}
		int ScrollRow {get;set;}
		int SplitColumns {get;set;}
		double SplitHorizontal {get;set;}
		int SplitRows {get;set;}
		double SplitVertical {get;set;}
		WindowView View {get;set;}
		IWorksheet Worksheet {get;}
		int Zoom {get;set;}
		
		double ColumnToPoints(double column);
		
		double PointsToColumn(double x);
		
		double PointsToRow(double y);
		
		double RowToPoints(double row);
		
		void SetSelection(IRange selection, IRange activeCell, int activeCellAreaIndex);
		
		void SetSelection(SpreadsheetGear.Shapes.IShapeRange selection, bool replace);
	}
}
