using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Windows.Forms;
using SpreadsheetGear;

/// <summary>
/// The shared lists, labels and sizes behind SpreadsheetUiHelpers. The derived class's static
/// constructor fills most of them; the alignment and underline lists are fixed here.
/// </summary>
internal class GeneratedLookupBase
{
    internal const string NodeNameHyperlink = "Hyperlink";
    internal const string NodeNameFill = "Fill";
    internal const string NodeNameLine = "Line";
    internal const string LabelNone = "None";

    internal static string[] ThemeColorNames;
    internal static ValidationAlertStyle[] ValidationAlertStyleList;
    internal static ValidationType[] ValidationTypeList;
    internal static ValidationOperator[] ValidationOperatorList;
    internal static FillTypes.GradientStyle[] GradientTypeList;
    internal static FormatConditionType[] FormatConditionTypeList;
    internal static FormatConditionOperator[] FormatConditionOperatorList;
    internal static ChartCategory[] ChartTypeCategoryList;

    internal static readonly HAlign[] HAlignList = new HAlign[]
    {
        HAlign.General, HAlign.Left, HAlign.Center, HAlign.Right, HAlign.Fill, HAlign.Justify, HAlign.CenterAcrossSelection, HAlign.Distributed
    };

    internal static readonly VAlign[] VAlignList = new VAlign[]
    {
        VAlign.Top, VAlign.Center, VAlign.Bottom, VAlign.Justify, VAlign.Distributed
    };

    internal static readonly UnderlineStyle[] UnderlineStyleList = new UnderlineStyle[]
    {
        UnderlineStyle.None, UnderlineStyle.Single, UnderlineStyle.Double, UnderlineStyle.SingleAccounting, UnderlineStyle.DoubleAccounting
    };

    internal static List<string> FontNames;
    internal static List<string> FontStyles;
    internal static List<string> FontSizes;

    internal static int DefaultControlHeight;
    internal static int DefaultControlWidth;
    internal static int DefaultScrollBarWidth;
    internal static int DefaultPickerMargin;
    internal static int DefaultListBoxPadding;
    internal static int AutoShapePickerButtonSize;
    internal static int BorderPickerButtonWidth;
    internal static int BorderPickerButtonHeight;
    internal static int ChartTypePickerButtonSize;
    internal static int DashStylePickerButtonWidth;
    internal static int DashStylePickerButtonHeight;
    internal static int FillPickerButtonWidth;
    internal static int FillPickerButtonHeight;
    internal static int GradientPickerButtonSize;
    internal static int LineLabelDefaultWidth;
    internal static int LineLabelFixedHeight;
    internal static int PatternPickerButtonSize;

    /// <summary>
    /// The drop-down is at least as wide as the combo box and at most as wide as the limit, unless
    /// the combo box itself is wider.
    /// </summary>
    internal static int ClampDropDownWidth(int controlWidth, int measuredWidth, int limit)
    {
        int width = Math.Min(measuredWidth, limit);
        return Math.Max(width, controlWidth);
    }

    /// <summary>
    /// The file name without its folder, so the save dialog starts with the bare name.
    /// </summary>
    internal static string FormatHelper(string fileName)
    {
        if (string.IsNullOrEmpty(fileName))
            return "";
        return Path.GetFileName(fileName);
    }

    /// <summary>
    /// The format is read from the extension; a name without a known extension is saved as an
    /// Open XML workbook and gets that extension.
    /// </summary>
    internal static FileFormat GuessFileFormat(string fileName, out string result)
    {
        result = fileName == null ? "" : fileName;
        string extension = Path.GetExtension(result).ToLowerInvariant();
        switch (extension)
        {
            case ".xls": return FileFormat.Excel8;
            case ".xlsm": return FileFormat.OpenXMLWorkbookMacroEnabled;
            case ".txt": return FileFormat.UnicodeText;
            case ".csv": return FileFormat.CSV;
            case ".xlsx": return FileFormat.OpenXMLWorkbook;
        }
        if (result.Length > 0)
            result = Path.ChangeExtension(result, ".xlsx");
        return FileFormat.OpenXMLWorkbook;
    }

    /// <summary>
    /// The 1-based index of the format in the save dialog's filter list.
    /// </summary>
    internal static int GuessFilterIndex(FileFormat fileFormat)
    {
        switch (fileFormat)
        {
            case FileFormat.OpenXMLWorkbookMacroEnabled: return 2;
            case FileFormat.Excel8: return 3;
            case FileFormat.UnicodeText: return 4;
            case FileFormat.CSV: return 5;
        }
        return 1;
    }

    internal static bool ListEquals(string[] strings, IList items)
    {
        if (strings.Length != items.Count)
            return false;
        for (int i = 0; i < strings.Length; i++)
            if (!string.Equals(strings[i], items[i] == null ? null : items[i].ToString()))
                return false;
        return true;
    }

    internal static bool ItemsEqual(string[] strings, ListBox.ObjectCollection items)
    {
        return ListEquals(strings, items);
    }

    /// <summary>
    /// Every node below the given one takes its checked state.
    /// </summary>
    internal static void UpdateChildChecks(TreeNode node)
    {
        if (node == null)
            return;
        foreach (TreeNode child in node.Nodes)
        {
            child.Checked = node.Checked;
            UpdateChildChecks(child);
        }
    }

    /// <summary>
    /// Each parent above the node is checked exactly when all of its children are.
    /// </summary>
    internal static void UpdateParentChecks(TreeNode node)
    {
        if (node == null)
            return;
        TreeNode parent = node.Parent;
        while (parent != null)
        {
            bool all = true;
            foreach (TreeNode child in parent.Nodes)
                if (!child.Checked)
                {
                    all = false;
                    break;
                }
            parent.Checked = all;
            parent = parent.Parent;
        }
    }
}

/// <summary>
/// A dialog's answer; the values are those of System.Windows.Forms.DialogResult.
/// </summary>
internal enum DialogChoice
{
    None = 0,
    OK = 1,
    Cancel = 2,
    Abort = 3,
    Retry = 4,
    Ignore = 5,
    Yes = 6,
    No = 7,
}

/// <summary>
/// The buttons of a message box; the values are those of MessageBoxButtons.
/// </summary>
internal enum LookupOptions
{
    OK = 0,
    OKCancel = 1,
    AbortRetryIgnore = 2,
    YesNoCancel = 3,
    YesNo = 4,
    RetryCancel = 5,
}

/// <summary>
/// The icon of a message box; the values are those of MessageBoxIcon.
/// </summary>
internal enum MessageIcon
{
    None = 0,
    Error = 16,
    Question = 32,
    Warning = 48,
    Information = 64,
}

/// <summary>
/// The default button of a message box; the values are those of MessageBoxDefaultButton.
/// </summary>
internal enum DefaultButton
{
    Button1 = 0,
    Button2 = 256,
    Button3 = 512,
}

/// <summary>
/// An error meant for the user: it carries how to show it and records the answer given.
/// </summary>
internal class LookupName : Exception
{
    private string caption;
    private LookupOptions buttons;
    private MessageIcon icon;
    private DefaultButton defaultButton;
    private DialogChoice result;

    internal LookupName(string message, string caption, LookupOptions buttons, MessageIcon icon, DefaultButton defaultButton)
        : base(message)
    {
        this.caption = caption;
        this.buttons = buttons;
        this.icon = icon;
        this.defaultButton = defaultButton;
        this.result = DialogChoice.None;
    }

    internal string GetCaption() { return caption; }
    internal LookupOptions GetButtons() { return buttons; }
    internal MessageIcon GetIcon() { return icon; }
    internal DefaultButton GetDefaultButton() { return defaultButton; }
    internal DialogChoice GetResult() { return result; }
    internal void SetResult(DialogChoice value) { result = value; }
}

/// <summary>
/// A mouse event without the Windows Forms type.
/// </summary>
internal class MouseState
{
    private MouseButtons button;
    private int clicks;
    private int x;
    private int y;
    private int delta;

    internal MouseState(MouseButtons button, int clicks, int x, int y, int delta)
    {
        this.button = button;
        this.clicks = clicks;
        this.x = x;
        this.y = y;
        this.delta = delta;
    }

    internal MouseButtons Button { get { return button; } }
    internal int Clicks { get { return clicks; } }
    internal int X { get { return x; } }
    internal int Y { get { return y; } }
    internal int Delta { get { return delta; } }
}

/// <summary>
/// The kind of a scroll bar event; the names are those of ScrollEventType.
/// </summary>
internal enum ScrollAction
{
    SmallDecrement,
    SmallIncrement,
    LargeDecrement,
    LargeIncrement,
    ThumbPosition,
    ThumbTrack,
    First,
    Last,
    EndScroll,
}

/// <summary>
/// A scroll bar event without the Windows Forms type.
/// </summary>
internal class ScrollState
{
    private ScrollAction action;
    private double newValue;

    internal ScrollState(ScrollAction action, double newValue)
    {
        this.action = action;
        this.newValue = newValue;
    }

    internal ScrollAction Action { get { return action; } }
    internal double NewValue { get { return newValue; } }
}

/// <summary>
/// The gradient vocabulary of the fill dialogs.
/// </summary>
internal class XColor
{
    internal enum GradientOrigin
    {
        FromCenter,
        FromCornerUpperLeft,
        FromCornerUpperRight,
        FromCornerLowerLeft,
        FromCornerLowerRight,
    }

    /// <summary>
    /// One stop of a gradient: its colour and its position from 0 to 1.
    /// </summary>
    internal struct GradientStop
    {
        internal System.Drawing.Color Color;
        internal double Position;

        internal GradientStop(System.Drawing.Color color, double position)
        {
            Color = color;
            Position = position;
        }
    }
}

/// <summary>
/// The families chart types are offered in.
/// </summary>
internal enum ChartCategory
{
    None,
    Column,
    Line,
    Pie,
    Bar,
    Area,
    Scatter,
    Stock,
    Bubble,
    Radar,
    Doughnut,
    Surface,
}

/// <summary>
/// The drawing group of a chart type: the 2D and 3D variants of a family are separate groups.
/// </summary>
internal enum ChartTypeGroup
{
    None,
    Area,
    Area3D,
    Bar,
    Bar3D,
    Column,
    Column3D,
    Doughnut,
    Line,
    Line3D,
    Pie,
    Pie3D,
    Radar,
    Scatter,
    Surface,
    Bubble,
    Stock,
}

internal static class ChartTypeInfo
{
    /// <summary>
    /// Cone, cylinder and pyramid charts draw as 3D bars or columns; a combination has no group.
    /// </summary>
    internal static ChartTypeGroup GetChartTypeGroup(SpreadsheetGear.Charts.ChartType chartType)
    {
        switch (chartType)
        {
            case SpreadsheetGear.Charts.ChartType.Area:
            case SpreadsheetGear.Charts.ChartType.AreaStacked:
            case SpreadsheetGear.Charts.ChartType.AreaStacked100:
                return ChartTypeGroup.Area;
            case SpreadsheetGear.Charts.ChartType.Area3D:
            case SpreadsheetGear.Charts.ChartType.AreaStacked3D:
            case SpreadsheetGear.Charts.ChartType.AreaStacked1003D:
                return ChartTypeGroup.Area3D;
            case SpreadsheetGear.Charts.ChartType.BarClustered:
            case SpreadsheetGear.Charts.ChartType.BarStacked:
            case SpreadsheetGear.Charts.ChartType.BarStacked100:
            case SpreadsheetGear.Charts.ChartType.BarOfPie:
                return ChartTypeGroup.Bar;
            case SpreadsheetGear.Charts.ChartType.BarClustered3D:
            case SpreadsheetGear.Charts.ChartType.BarStacked3D:
            case SpreadsheetGear.Charts.ChartType.BarStacked1003D:
            case SpreadsheetGear.Charts.ChartType.ConeBarClustered:
            case SpreadsheetGear.Charts.ChartType.ConeBarStacked:
            case SpreadsheetGear.Charts.ChartType.ConeBarStacked100:
            case SpreadsheetGear.Charts.ChartType.CylinderBarClustered:
            case SpreadsheetGear.Charts.ChartType.CylinderBarStacked:
            case SpreadsheetGear.Charts.ChartType.CylinderBarStacked100:
            case SpreadsheetGear.Charts.ChartType.PyramidBarClustered:
            case SpreadsheetGear.Charts.ChartType.PyramidBarStacked:
            case SpreadsheetGear.Charts.ChartType.PyramidBarStacked100:
                return ChartTypeGroup.Bar3D;
            case SpreadsheetGear.Charts.ChartType.ColumnClustered:
            case SpreadsheetGear.Charts.ChartType.ColumnStacked:
            case SpreadsheetGear.Charts.ChartType.ColumnStacked100:
                return ChartTypeGroup.Column;
            case SpreadsheetGear.Charts.ChartType.Column3D:
            case SpreadsheetGear.Charts.ChartType.ColumnClustered3D:
            case SpreadsheetGear.Charts.ChartType.ColumnStacked3D:
            case SpreadsheetGear.Charts.ChartType.ColumnStacked1003D:
            case SpreadsheetGear.Charts.ChartType.ConeCol:
            case SpreadsheetGear.Charts.ChartType.ConeColClustered:
            case SpreadsheetGear.Charts.ChartType.ConeColStacked:
            case SpreadsheetGear.Charts.ChartType.ConeColStacked100:
            case SpreadsheetGear.Charts.ChartType.CylinderCol:
            case SpreadsheetGear.Charts.ChartType.CylinderColClustered:
            case SpreadsheetGear.Charts.ChartType.CylinderColStacked:
            case SpreadsheetGear.Charts.ChartType.CylinderColStacked100:
            case SpreadsheetGear.Charts.ChartType.PyramidCol:
            case SpreadsheetGear.Charts.ChartType.PyramidColClustered:
            case SpreadsheetGear.Charts.ChartType.PyramidColStacked:
            case SpreadsheetGear.Charts.ChartType.PyramidColStacked100:
                return ChartTypeGroup.Column3D;
            case SpreadsheetGear.Charts.ChartType.Doughnut:
            case SpreadsheetGear.Charts.ChartType.DoughnutExploded:
                return ChartTypeGroup.Doughnut;
            case SpreadsheetGear.Charts.ChartType.Line:
            case SpreadsheetGear.Charts.ChartType.LineMarkers:
            case SpreadsheetGear.Charts.ChartType.LineMarkersStacked:
            case SpreadsheetGear.Charts.ChartType.LineMarkersStacked100:
            case SpreadsheetGear.Charts.ChartType.LineStacked:
            case SpreadsheetGear.Charts.ChartType.LineStacked100:
                return ChartTypeGroup.Line;
            case SpreadsheetGear.Charts.ChartType.Line3D:
                return ChartTypeGroup.Line3D;
            case SpreadsheetGear.Charts.ChartType.Pie:
            case SpreadsheetGear.Charts.ChartType.PieExploded:
            case SpreadsheetGear.Charts.ChartType.PieOfPie:
                return ChartTypeGroup.Pie;
            case SpreadsheetGear.Charts.ChartType.Pie3D:
            case SpreadsheetGear.Charts.ChartType.PieExploded3D:
                return ChartTypeGroup.Pie3D;
            case SpreadsheetGear.Charts.ChartType.Radar:
            case SpreadsheetGear.Charts.ChartType.RadarFilled:
            case SpreadsheetGear.Charts.ChartType.RadarMarkers:
                return ChartTypeGroup.Radar;
            case SpreadsheetGear.Charts.ChartType.XYScatter:
            case SpreadsheetGear.Charts.ChartType.XYScatterLines:
            case SpreadsheetGear.Charts.ChartType.XYScatterLinesNoMarkers:
            case SpreadsheetGear.Charts.ChartType.XYScatterSmooth:
            case SpreadsheetGear.Charts.ChartType.XYScatterSmoothNoMarkers:
                return ChartTypeGroup.Scatter;
            case SpreadsheetGear.Charts.ChartType.Surface:
            case SpreadsheetGear.Charts.ChartType.SurfaceTopView:
            case SpreadsheetGear.Charts.ChartType.SurfaceTopViewWireframe:
            case SpreadsheetGear.Charts.ChartType.SurfaceWireframe:
                return ChartTypeGroup.Surface;
            case SpreadsheetGear.Charts.ChartType.Bubble:
            case SpreadsheetGear.Charts.ChartType.Bubble3DEffect:
                return ChartTypeGroup.Bubble;
            case SpreadsheetGear.Charts.ChartType.StockHLC:
            case SpreadsheetGear.Charts.ChartType.StockOHLC:
            case SpreadsheetGear.Charts.ChartType.StockVHLC:
            case SpreadsheetGear.Charts.ChartType.StockVOHLC:
                return ChartTypeGroup.Stock;
        }
        return ChartTypeGroup.None;
    }
}

/// <summary>
/// The view's cursors; the values match StateCommand one for one.
/// </summary>
internal enum CursorKind
{
    None,
    Arrow,
    Default,
    HandPoint,
    IBeam,
    Move,
    SizeNESW,
    SizeNS,
    SizeNWSE,
    SizeWE,
    Cell,
    Crosshair,
    ColumnResize,
    RowResize,
    ColumnSplit,
    RowSplit,
    DragCopy,
    DragMove,
    DrawShape,
    Rotate,
    MoveVertex,
}

/// <summary>
/// The view's own cursors, each taken from the nearest standard cursor.
/// </summary>
internal static class CustomCursors
{
    internal static Cursor Cell { get { return Cursors.Cross; } }
    internal static Cursor Crosshair { get { return Cursors.Cross; } }
    internal static Cursor ColumnResize { get { return Cursors.VSplit; } }
    internal static Cursor RowResize { get { return Cursors.HSplit; } }
    internal static Cursor ColumnSplit { get { return Cursors.VSplit; } }
    internal static Cursor RowSplit { get { return Cursors.HSplit; } }
    internal static Cursor Rotate { get { return Cursors.Hand; } }
    internal static Cursor MoveVertex { get { return Cursors.SizeAll; } }
}

/// <summary>
/// A point of the grid in pixels.
/// </summary>
internal struct GridLocation
{
    internal int X;
    internal int Y;

    internal GridLocation(int x, int y)
    {
        X = x;
        Y = y;
    }
}

/// <summary>
/// A pattern fill: the hatch style drawn in the first colour over the second.
/// </summary>
internal class FillSpec
{
    private HatchStyle brushType;
    private SpreadsheetGear.Color color1;
    private SpreadsheetGear.Color color2;

    internal FillSpec(HatchStyle brushType, SpreadsheetGear.Color color1, SpreadsheetGear.Color color2)
    {
        this.brushType = brushType;
        this.color1 = color1;
        this.color2 = color2;
    }

    internal HatchStyle GetBrushType() { return brushType; }
    internal SpreadsheetGear.Color GetColor1() { return color1; }
    internal SpreadsheetGear.Color GetColor2() { return color2; }
}

internal static class DrawingHelpers
{
    internal static Point ToDrawingPoint(GridLocation location)
    {
        return new Point(location.X, location.Y);
    }

    internal static Brush CreateBrush(HatchStyle brushType, System.Drawing.Color foreground, System.Drawing.Color background)
    {
        return new HatchBrush(brushType, foreground, background);
    }

    internal static bool IsHighContrast()
    {
        return SystemInformation.HighContrast;
    }

    internal static GridRectangle ToGridRectangle(Rectangle rectangle)
    {
        return new GridRectangle(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
    }
}

/// <summary>
/// The chart type list a chart type editor fills and reads.
/// </summary>
internal interface IChartTypeSelector
{
    void SetCategory(ChartCategory category);
    void ClearChartType();
    bool HasSelection();
    SpreadsheetGear.Charts.ChartType SelectedChartType();
    void SetChartType(SpreadsheetGear.Charts.ChartType chartType);
}

/// <summary>
/// Keeps a shape's control placed over the shape.
/// </summary>
internal interface IControlPositioner
{
}
