/*
 * Internal contracts shared across the library: paired hashing and equality, colour access on
 * borders and fonts, and an event sink fed workbook, sheet, cell and shape changes. It also holds
 * calculation-engine delegates, gradient fill control, shape collections and hosts, render targets
 * and a byte stream. Several extend public SpreadsheetGear interfaces (IBorder, IFont,
 * IColorFormat, IFillFormat) with members that stay internal. ISelectableShapeCollection layers
 * shape access and selection onto IShapeCollection.
 */
using System.Collections.Generic;
using SpreadsheetGear;
using SpreadsheetGear.Charts;
using SpreadsheetGear.Shapes;

/// <summary>
/// Pairs a hash with an equality test: any two objects that IsEqualTo calls equal must return the
/// same GetBaseHashCode, or hash lookups built on them will miss matches.
/// </summary>
internal interface IBaseHashable<T>
{
  int GetBaseHashCode();

  bool IsEqualTo(T other);
}

internal interface IBorderWithColor : IBorder
{
  /// <summary>
  /// Color3 returns a ColorValue and Color2 takes one, a method pair in place of a property;
  /// IFontWithColor uses the same pattern with Color5 and Color4.
  /// </summary>
  ColorValue Color3();

  void Color2(ColorValue value);
}

internal interface IFontWithColor : IFont
{
  ColorValue Color5();

  void Color4(ColorValue value);
}

internal interface IRunnable
{
  void Run();
}

internal interface IWorkbookEventSink
{
  ShapeView CurrentView { get; }

  /// <summary>
  /// Write-only, so callers can set it but cannot read it back through this interface.
  /// </summary>
  bool IsActive { set; }

  void Apply(StateKind comment);

  void ApplyChart(IChart chart, ChartFormatSpec spec);

  void Reset();

  void ApplyRange(IRange range, PageState state);

  void ApplySelection(ISelectableShapeCollection shapes, ShapeAction action);

  void SetEnabled(bool enabled);

  void ActivateCell(IWorksheet worksheet, int row, int column);

  void ApplySheet(ISheet sheet, SheetOperation operation);

  void SetCellFlag(IWorksheet worksheet, int row, int column, bool value);

  /// <summary>
  /// The two row and column pairs give the corners of a block, where SetCellFlag takes a single
  /// cell.
  /// </summary>
  void SetRangeFlag(IWorksheet worksheet, int row1, int column1, int row2, int column2, bool value);

  void ApplyMode(IWorkbook workbook, WorkbookMode mode);

  void ApplyOperation(IWorkbook workbook, WorkbookOperation operation);

  void OnOpen(IWorkbook workbook);

  /// <summary>
  /// result is passed by ref: the caller supplies the starting value, the implementer may overwrite
  /// it, and the caller reads the answer from its own variable afterwards.
  /// </summary>
  void CheckWorkbook(IWorkbook workbook, ref bool result);

  void OnClose(IWorkbook workbook);

  void OnSave(IWorkbook workbook);

  void Handle(ApplicationEvent applicationEvent);

  void ApplyWindowChange(IWorkbookWindowInfo windowInfo, PaneInfo pane);

  void ApplyWorksheetChange(IWorksheetWindowInfo windowInfo, CheckState2 state);
}

/// <summary>
/// The sink is passed by ref, so the handler can write into or replace the caller's
/// Worksheet2.ValueSink; ComputeHandler also returns a T, while UpdateHandler returns nothing.
/// </summary>
internal delegate T ComputeHandler<T>(CalcEngine engine, ref Worksheet2.ValueSink result);

internal delegate void UpdateHandler(CalcEngine engine, ref Worksheet2.ValueSink result);

internal interface IShapeColorFormat : IColorFormat
{
  ThemeColor2 ForeColor { get; set; }
}

internal interface IShapeFillColor
{
  ThemeColor2 BackColor { get; set; }

  bool IsVisible { get; }
}

internal interface IGradientFillFormat : IFillFormat
{
  void ConfigureGradient(FillTypes.GradientStyle style, FillTypes.GradientVariant variant, double angle, IEnumerable<FillTypes.GradientStop> stops);

  void SetSolid();

  void ApplyPresetGradient(PresetGradientType presetGradientType);

  /// <summary>
  /// GradientStyle3 returns a FillTypes.GradientStyle and GradientStyle2 takes one, while
  /// GradientVariant and Angle are ordinary properties.
  /// </summary>
  FillTypes.GradientStyle GradientStyle3();

  void GradientStyle2(FillTypes.GradientStyle value);

  bool HasGradient { get; }

  FillTypes.GradientVariant GradientVariant { get; set; }

  double Angle { get; set; }

  bool IsTextured { get; }
}

internal interface IShapeCollection
{
  GradientStopHelpers.Item Item(int index);

  int Count { get; }

  void Reset();

  /// <summary>
  /// The workbook the shapes belong to.
  /// </summary>
  EvaluationContext GetOwner();
}

internal interface IScopeApplier
{
  void Apply(ScopeKind scope);

  void Commit();

  ShapeStyle Style { get; }

  EvaluationContext Workbook { get; }
}

/// <summary>
/// Item2 gives the shape itself where the IShapeCollection indexer gives its property table.
/// </summary>
internal interface ISelectableShapeCollection : IShapeCollection
{
  DrawingContainer.ShapeImpl Item2(int index);

  /// <summary>
  /// Takes DrawingContainer.ShapeAction, a different type from the global ShapeAction enum that
  /// IWorkbookEventSink.ApplySelection uses.
  /// </summary>
  void Select2(DrawingContainer.ShapeAction action);

  /// <summary>
  /// True when the shapes are the sheet's own controls (autofilter and validation drop-downs),
  /// whose changes are no change of the workbook.
  /// </summary>
  bool ᠱ();
}

internal interface ITogglable
{
  bool IsEnabled { get; }

  ChartItem GetState();

  void ApplyState(ChartItem item);
}

internal interface IOptionsProvider
{
  IntPoint GetOptions();
}

internal interface IShapeHost
{
  void Attach(ViewOptions options);

  void SetFlags(DisplayFlags flags);

  /// <summary>
  /// Attach and Detach with a command and a shape return a ShapeFilter3, whereas the Attach
  /// overload taking ViewOptions returns nothing.
  /// </summary>
  ShapeFilter3 Attach(ShapeBase.ShapeCommand command, IShape shape);

  ShapeFilter3 Detach(ShapeBase.ShapeCommand command, IShape shape);

  TextMetrics GetSettings();

  bool Contains(IShape shape);

  SelectionModel GetBounds();

  ViewOptions GetSource();

  DisplayFlags GetFlags(bool value);

  /// <summary>
  /// Any implementer must assign both out values before returning.
  /// </summary>
  void Inspect(IShape shape, out bool first, out bool second);

  void Flush();

  bool IsRegistered(IShape shape);

  /// <summary>
  /// The interface does not extend IDisposable, so a using statement cannot take an
  /// IShapeHost-typed variable, and Dispose must be called directly.
  /// </summary>
  void Dispose();
}

internal interface IChartHolder
{
  IChart Chart { get; }

  AxisSettings.ChartLayout Layout { get; }
}

internal interface IRenderTarget
{
  ErrorCode Brush { get; }

  void Apply(BrushStyle style);

  bool HasCell(int row, int column);
}

internal interface IByteSink
{
  void Write(byte[] buffer);

  /// <summary>
  /// Passing a byte or short value selects this int overload by implicit conversion, not an array
  /// overload.
  /// </summary>
  void Write(int value);

  void Write(byte[] buffer, int offset, int count);

  void Read(byte[] buffer, int offset, int count);

  /// <summary>
  /// This overload returns nothing, so no bytes reach the caller through this call.
  /// </summary>
  void Read(int count);

  void Flush();

  IByteSink Duplicate();
}
