/*
 * Turns spreadsheet enum values into display text and back, converts WinForms input events into
 * the engine's key, mouse and scroll state objects, and provides drawing, dialog, list-control,
 * menu and form-placement helpers for the editor's dialogs. The static constructor fills the
 * option lists and measures the system's default controls once; every later size and list lookup
 * reads those values. Each enum family pairs a Text method, a Texts method that maps an array
 * through it, and a Parse method that walks the matching option list comparing text. Form loading
 * and closing handlers share the dialog's stored placement through the IDialogForm interface.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using SpreadsheetGear;
using SpreadsheetGear.Charts; 
using SpreadsheetGear.Shapes;
using Color = System.Drawing.Color;
using SystemColors = System.Drawing.SystemColors;

/// <summary>
/// Holds only static members. The option arrays and dimensions it exposes are assigned in the
/// static constructor, so they are ready before any helper runs.
/// </summary>
internal class SpreadsheetUiHelpers : GeneratedLookupBase
{
    /// <summary>
    /// Runs once, before the first use of any member. Font names and control sizes are therefore
    /// captured at that moment; fonts installed or system metrics changed later are not picked up.
    /// </summary>
    static SpreadsheetUiHelpers()
    {
        #region Init Strings and Lists
        // Twelve theme colour labels in a fixed order. The hyperlink entry reuses the shared
        // NodeNameHyperlink string instead of a literal.
        ThemeColorNames = 
            new string[] {
                "Background 1", 
                "Text 1", 
                "Background 2", 
                "Text 2", 
                "Accent 1", 
                "Accent 2", 
                "Accent 3", 
                "Accent 4", 
                "Accent 5", 
                "Accent 6", 
                NodeNameHyperlink, 
                "Followed Hyperlink"
            };

        // The order of each of these option arrays is the order the Texts methods produce and the
        // order the matching Parse method searches, so reordering an array changes both the list
        // order and which value wins a text match.
        ValidationAlertStyleList = 
            new ValidationAlertStyle[] 
            {
                ValidationAlertStyle.Stop,
                ValidationAlertStyle.Warning,
                ValidationAlertStyle.Information
            };

        ValidationTypeList = 
            new ValidationType[]
            {
                ValidationType.InputOnly,
                ValidationType.WholeNumber,
                ValidationType.Decimal,
                ValidationType.List,
                ValidationType.Date,
                ValidationType.Time,
                ValidationType.TextLength,
                ValidationType.Custom
            };

        ValidationOperatorList = 
            new ValidationOperator[]
            {
                ValidationOperator.Between,
                ValidationOperator.NotBetween,
                ValidationOperator.Equal,
                ValidationOperator.NotEqual,
                ValidationOperator.Greater,
                ValidationOperator.Less,
                ValidationOperator.GreaterEqual,
                ValidationOperator.LessEqual
            };

        GradientTypeList = 
            new FillTypes.GradientStyle[] 
            {
                FillTypes.GradientStyle.Linear,
                FillTypes.GradientStyle.Circle,
                FillTypes.GradientStyle.Rect,
                FillTypes.GradientStyle.Shape
            };

        FormatConditionTypeList = 
            new FormatConditionType[]
            {
                FormatConditionType.CellValue, 
                FormatConditionType.Expression
            };

        FormatConditionOperatorList = 
            new FormatConditionOperator[]
            {
                FormatConditionOperator.Between, 
                FormatConditionOperator.NotBetween, 
                FormatConditionOperator.Equal, 
                FormatConditionOperator.NotEqual, 
                FormatConditionOperator.Greater, 
                FormatConditionOperator.Less, 
                FormatConditionOperator.GreaterEqual, 
                FormatConditionOperator.LessEqual
            };

        ChartTypeCategoryList =
            new ChartCategory[]
            {
                ChartCategory.Column,
                ChartCategory.Line,
                ChartCategory.Pie,
                ChartCategory.Bar, 
                ChartCategory.Area, 
                ChartCategory.Scatter, 
                ChartCategory.Stock,
                ChartCategory.Bubble,
                ChartCategory.Radar
            };
        #endregion Init Strings and Lists

        #region Init FontNames, FontStyles, and FontSizes
        // One entry per installed font family, in the order FontFamily.Families returns them.
        FontNames = new List<string>();
        foreach (FontFamily fontFamily in FontFamily.Families)
            FontNames.Add(fontFamily.Name);

        // The index of each style string is part of the contract: FontStyleName and ParseFontStyle
        // use 0 for regular, 1 for italic, 2 for bold and 3 for bold italic, so these four must
        // stay in this order.
        FontStyles = new List<string>();
        FontStyles.Add("Regular");
        FontStyles.Add("Italic");
        FontStyles.Add("Bold");
        FontStyles.Add("Bold Italic");

        // Sizes are kept as strings so they can be passed directly as combo box items.
        FontSizes = new List<string>();
        FontSizes.Add("8");
        FontSizes.Add("9");
        FontSizes.Add("10");
        FontSizes.Add("11");
        FontSizes.Add("12");
        FontSizes.Add("14");
        FontSizes.Add("16");
        FontSizes.Add("18");
        FontSizes.Add("20");
        FontSizes.Add("22");
        FontSizes.Add("24");
        FontSizes.Add("26");
        FontSizes.Add("28");
        FontSizes.Add("36");
        FontSizes.Add("48");
        FontSizes.Add("72");
        #endregion Init FontNames, FontStyles, and FontSizes

        #region Init Control Dimensions
        // A temporary ComboBox supplies the system's default height and preferred width, so every
        // size derived below follows the current font and DPI. It is disposed as soon as it has
        // been measured.
        using (ComboBox comboBox = new ComboBox())
        {
            DefaultControlHeight = comboBox.Height;
            DefaultControlWidth = comboBox.PreferredSize.Width;
        }
        // Its width is added to a combo drop-down when a scroll bar will appear; see
        // FitComboDropDownWidth.
        using (VScrollBar scrollBar = new VScrollBar())
            DefaultScrollBarWidth = scrollBar.Width;
        DefaultPickerMargin = 2;
        DefaultListBoxPadding = 7;
        // Sizes are percentages of the combo height, computed in integer arithmetic. For a height
        // of 21: 21 * 180 / 100 = 37, and & ~1 clears the lowest bit, giving an even 36. The chart
        // type button size does the same: 21 * 300 / 100 = 63, which becomes 62.
        AutoShapePickerButtonSize = (DefaultControlHeight * 180 / 100) & ~1;
        BorderPickerButtonWidth = DefaultControlHeight * 350 / 100;
        BorderPickerButtonHeight = DefaultControlHeight * 120 / 100;
        ChartTypePickerButtonSize = (DefaultControlHeight * 300 / 100) & ~1;
        DashStylePickerButtonWidth = DefaultControlHeight * 520 / 100;
        DashStylePickerButtonHeight = DefaultControlHeight;
        FillPickerButtonWidth = DefaultControlHeight * 200 / 100;
        FillPickerButtonHeight = DefaultControlHeight * 88 / 100;
        GradientPickerButtonSize = DefaultControlHeight * 180 / 100;
        // This width is a fixed number of pixels and does not follow the control height, unlike
        // the other dimensions.
        LineLabelDefaultWidth = 100;
        LineLabelFixedHeight = DefaultControlHeight * 75 / 100;
        PatternPickerButtonSize = DefaultControlHeight * 144 / 100;
        #endregion Init Control Dimensions
    }

    #region HAlign
    /// <summary>
    /// Maps each alignment to its label. Fill reuses the shared NodeNameFill string. Any value
    /// without a case falls through to "Center".
    /// </summary>
    internal static string HorizontalAlignText(HAlign hAlign)
    {
        switch (hAlign)
        {
            case HAlign.Center: return "Center";
            case HAlign.CenterAcrossSelection: return "Center Across Selection";
            case HAlign.Distributed: return "Distributed";
            case HAlign.Fill: return NodeNameFill;
            case HAlign.General: return "General";
            case HAlign.Justify: return "Justify";
            case HAlign.Left: return "Left";
            case HAlign.Right: return "Right";
        }
        // Because unknown values also read "Center", HAlign.Center and any unmapped value cannot
        // be told apart by their text.
        return "Center";
    }
    /// <summary>
    /// Produces one label per input element, in the same order; an empty array gives an empty list.
    /// </summary>
    internal static List<string> HorizontalAlignTexts(HAlign[] hAligns)
    {
        List<string> list = new List<string>();
        for (int i = 0; i < hAligns.Length; i++)
            list.Add(HorizontalAlignText(hAligns[i]));
        return list;
    }
    /// <summary>
    /// Reverse lookup by text. It searches HAlignList in order and returns the first value whose
    /// label matches exactly; text that matches nothing, including null, gives HAlign.Center.
    /// </summary>
    internal static HAlign ParseHorizontalAlign(string s)
    {
        for (int i = 0; i < HAlignList.Length; i++)
        {
            HAlign hAlign = HAlignList[i];
            // string.Equals is ordinal and case-sensitive, so "center" does not match "Center".
            if (string.Equals(HorizontalAlignText(hAlign), s))
                return hAlign;
        }
        return HAlign.Center;
    }
    #endregion HAlign

    #region VAlign
    /// <summary>
    /// Five vertical alignments have labels; anything else reads "Center", the same default
    /// ParseVerticalAlign returns.
    /// </summary>
    internal static string VerticalAlignText(VAlign vAlign)
    {
        switch (vAlign)
        {
            case VAlign.Bottom: return "Bottom";
            case VAlign.Center: return "Center";
            case VAlign.Distributed: return "Distributed";
            case VAlign.Justify: return "Justify";
            case VAlign.Top: return "Top";
        }
        return "Center";
    }
    internal static List<string> VerticalAlignTexts(VAlign[] vAligns)
    {
        List<string> list = new List<string>();
        for (int i = 0; i < vAligns.Length; i++)
            list.Add(VerticalAlignText(vAligns[i]));
        return list;
    }
    /// <summary>
    /// Searches VAlignList in order. Text not produced by VerticalAlignText gives VAlign.Center.
    /// </summary>
    internal static VAlign ParseVerticalAlign(string s)
    {
        for (int i = 0; i < VAlignList.Length; i++)
        {
            VAlign vAlign = VAlignList[i];
            if (string.Equals(VerticalAlignText(vAlign), s))
                return vAlign;
        }
        return VAlign.Center;
    }
    #endregion VAlign

    #region UnderlineStyle
    /// <summary>
    /// None uses the shared LabelNone string, and any unmapped style also reads as LabelNone, so it
    /// parses back to UnderlineStyle.None.
    /// </summary>
    internal static string UnderlineStyleText(UnderlineStyle underlineStyle)
    {
        switch (underlineStyle)
        {
            case UnderlineStyle.Double: return "Double";
            case UnderlineStyle.DoubleAccounting: return "Double Accounting";
            case UnderlineStyle.None: return LabelNone;
            case UnderlineStyle.Single: return "Single";
            case UnderlineStyle.SingleAccounting: return "Single Accounting";
        }
        return LabelNone;
    }
    internal static List<string> UnderlineStyleTexts(UnderlineStyle[] underlineStyles)
    {
        List<string> list = new List<string>();
        for (int i = 0; i < underlineStyles.Length; i++)
            list.Add(UnderlineStyleText(underlineStyles[i]));
        return list;
    }
    /// <summary>
    /// Only styles in UnderlineStyleList can be parsed; unmatched text returns None.
    /// </summary>
    internal static UnderlineStyle ParseUnderlineStyle(string s)
    {
        for (int i = 0; i < UnderlineStyleList.Length; i++)
        {
            UnderlineStyle underlineStyle = UnderlineStyleList[i];
            if (string.Equals(UnderlineStyleText(underlineStyle), s))
                return underlineStyle;
        }
        return UnderlineStyle.None;
    }
    #endregion UnderlineStyle

    #region ValidationAlertStyle
    /// <summary>
    /// Stop is both a real case and the fallback label for unknown values.
    /// </summary>
    internal static string ValidationAlertStyleText(ValidationAlertStyle alertStyle)
    {
        switch (alertStyle)
        {
            case ValidationAlertStyle.Stop: return "Stop";
            case ValidationAlertStyle.Warning: return "Warning";
            case ValidationAlertStyle.Information: return "Information";
        }
        return "Stop";
    }
    internal static List<string> ValidationAlertStyleTexts(ValidationAlertStyle[] alertStyles)
    {
        List<string> list = new List<string>();
        for (int i = 0; i < alertStyles.Length; i++)
            list.Add(ValidationAlertStyleText(alertStyles[i]));
        return list;
    }
    /// <summary>
    /// Searches ValidationAlertStyleList, which the static constructor fills with Stop, Warning and
    /// Information; anything else parses to Stop.
    /// </summary>
    internal static ValidationAlertStyle ParseValidationAlertStyle(string s)
    {
        for (int i = 0; i < ValidationAlertStyleList.Length; i++)
        {
            ValidationAlertStyle alertStyle = ValidationAlertStyleList[i];
            if (string.Equals(ValidationAlertStyleText(alertStyle), s))
                return alertStyle;
        }
        return ValidationAlertStyle.Stop;
    }
    #endregion ValidationAlertStyle

    #region ValidationType
    /// <summary>
    /// InputOnly is shown as "Any value", which is also the label for any value without a case.
    /// </summary>
    internal static string ValidationTypeText(ValidationType type)
    {
        switch (type)
        {
            case ValidationType.InputOnly: return "Any value";
            case ValidationType.WholeNumber: return "Whole number";
            case ValidationType.Decimal: return "Decimal";
            case ValidationType.List: return "List";
            case ValidationType.Date: return "Date";
            case ValidationType.Time: return "Time";
            case ValidationType.TextLength: return "Text length";
            case ValidationType.Custom: return "Custom";
        }
        return "Any value";
    }
    internal static List<string> ValidationTypeTexts(ValidationType[] types)
    {
        List<string> list = new List<string>();
        for (int i = 0; i < types.Length; i++)
            list.Add(ValidationTypeText(types[i]));
        return list;
    }
    /// <summary>
    /// For example, "Whole number" returns WholeNumber, while "whole number" or "Any" matches
    /// nothing and returns InputOnly.
    /// </summary>
    internal static ValidationType ParseValidationType(string s)
    {
        for (int i = 0; i < ValidationTypeList.Length; i++)
        {
            ValidationType type = ValidationTypeList[i];
            if (string.Equals(ValidationTypeText(type), s))
                return type;
        }
        return ValidationType.InputOnly;
    }
    #endregion ValidationType

    #region ValidationOperator
    /// <summary>
    /// The labels are identical to those of FormatConditionOperatorText, but the two enums are
    /// mapped separately, so a change to one does not affect the other.
    /// </summary>
    internal static string ValidationOperatorText(ValidationOperator op)
    {
        switch (op)
        {
            case ValidationOperator.Between: return "Between";
            case ValidationOperator.NotBetween: return "Not between";
            case ValidationOperator.Equal: return "Equal";
            case ValidationOperator.NotEqual: return "Not equal";
            case ValidationOperator.Greater: return "Greater than";
            case ValidationOperator.Less: return "Less than";
            case ValidationOperator.GreaterEqual: return "Greater than or equal";
            case ValidationOperator.LessEqual: return "Less than or equal";
        }
        return "Between";
    }
    internal static List<string> ValidationOperatorTexts(ValidationOperator[] ops)
    {
        List<string> list = new List<string>();
        for (int i = 0; i < ops.Length; i++)
            list.Add(ValidationOperatorText(ops[i]));
        return list;
    }
    /// <summary>
    /// Unmatched text gives Between, the first entry of ValidationOperatorList.
    /// </summary>
    internal static ValidationOperator ParseValidationOperator(string s)
    {
        for (int i = 0; i < ValidationOperatorList.Length; i++)
        {
            ValidationOperator op = ValidationOperatorList[i];
            if (string.Equals(ValidationOperatorText(op), s))
                return op;
        }
        return ValidationOperator.Between;
    }
    #endregion ValidationOperator

    /// <summary>
    /// The angle is truncated to an int before matching, so 45.9 reads "Diagonal From Upper Left".
    /// Only the eight multiples of 45 from 0 to 315 have labels; any other angle, such as 30 or
    /// 360, reads "Horizontal From Top".
    /// </summary>
    internal static string GradientAngleText(double angle)
    {
        switch ((int) angle)
        {
            case 0: return "Vertical From Left";
            case 45: return "Diagonal From Upper Left";
            case 90: return "Horizontal From Top";
            case 135: return "Diagonal From Upper Right";
            case 180: return "Vertical From Right";
            case 225: return "Diagonal From Lower Right";
            case 270: return "Horizontal From Bottom";
            case 315: return "Diagonal From Lower Left";
        }
        return "Horizontal From Top";
    }

    #region PresetGradientStyle
    /// <summary>
    /// Five origins have labels; any other value reads "From Center".
    /// </summary>
    internal static string GradientOriginText(XColor.GradientOrigin style)
    {
        switch (style)
        {
            case XColor.GradientOrigin.FromCenter: return "From Center";
            case XColor.GradientOrigin.FromCornerUpperRight: return "From Corner Upper Right";
            case XColor.GradientOrigin.FromCornerUpperLeft: return "From Corner Upper Left";
            case XColor.GradientOrigin.FromCornerLowerRight: return "From Corner Lower Right";
            case XColor.GradientOrigin.FromCornerLowerLeft: return "From Corner Lower Left";
        }
        return "From Center";
    }
    #endregion PresetGradientStyle
	
	#region GradientColorPositions
    /// <summary>
    /// Compares two stop lists by position. The same reference, including both null, is equal. One
    /// null, or different counts, is unequal. Otherwise every pair at the same index must be equal
    /// under GradientStop.Equals, so the same stops in a different order compare unequal.
    /// </summary>
    internal static bool AreGradientStopListsEqual(List<XColor.GradientStop> gcp1, List<XColor.GradientStop> gcp2)
    {
        if (gcp1 == gcp2)
            return true;
        if (gcp1 != null && gcp2 != null && gcp1.Count == gcp2.Count)
        {
            for (int i = 0; i < gcp1.Count; i++)
                if (!gcp1[i].Equals(gcp2[i]))
                    return false;
            return true;
        }
        return false;
    }
    #endregion GradientColorPositions

    #region GradientType
    /// <summary>
    /// The labels differ from the enum names: Circle is shown as "Radial", Rect as "Rectangular"
    /// and Shape as "Path". ParseGradientType relies on these exact labels.
    /// </summary>
    internal static string GradientTypeText(FillTypes.GradientStyle type)
    {
        switch (type)
        {
            case FillTypes.GradientStyle.Linear: return "Linear";
            case FillTypes.GradientStyle.Circle: return "Radial";
            case FillTypes.GradientStyle.Rect: return "Rectangular";
            case FillTypes.GradientStyle.Shape: return "Path";
        }
        return "Linear";
    }
    internal static List<string> GradientTypeTexts(FillTypes.GradientStyle[] types)
    {
        List<string> list = new List<string>();
        for (int i = 0; i < types.Length; i++)
            list.Add(GradientTypeText(types[i]));
        return list;
    }
    /// <summary>
    /// Unmatched text gives Linear, which is also the label fallback in GradientTypeText.
    /// </summary>
    internal static FillTypes.GradientStyle ParseGradientType(string s)
    {
        for (int i = 0; i < GradientTypeList.Length; i++)
        {
            FillTypes.GradientStyle type = GradientTypeList[i];
            if (string.Equals(GradientTypeText(type), s))
                return type;
        }
        return FillTypes.GradientStyle.Linear;
    }
    #endregion GradientType

    #region PresetGradientType
    /// <summary>
    /// Only these six presets get spaced names. Every other preset falls back to its enum name from
    /// ToString, so single-word presets read exactly as declared.
    /// </summary>
    internal static string PresetGradientNameText(PresetGradientType type)
    {
        switch (type)
        {
            case PresetGradientType.CalmWater: return "Calm Water";
            case PresetGradientType.ChromeII: return "Chrome II";
            case PresetGradientType.EarlySunset: return "Early Sunset";
            case PresetGradientType.GoldII: return "Gold II";
            case PresetGradientType.LateSunset: return "Late Sunset";
            case PresetGradientType.RainbowII: return "Rainbow II";
        }
        return type.ToString();
    }
    #endregion PresetGradientType

    #region FormatConditionType
    /// <summary>
    /// Only CellValue and Expression have labels; any other type reads "Cell Value" and parses back
    /// to CellValue.
    /// </summary>
    internal static string FormatConditionTypeText(FormatConditionType type)
    {
        switch (type)
        {
            case FormatConditionType.CellValue: return "Cell Value";
            case FormatConditionType.Expression: return "Expression";
        }
        return "Cell Value";
    }
    internal static List<string> FormatConditionTypeTexts(FormatConditionType[] types)
    {
        List<string> list = new List<string>();
        for (int i = 0; i < types.Length; i++)
            list.Add(FormatConditionTypeText(types[i]));
        return list;
    }
    internal static FormatConditionType ParseFormatConditionType(string s)
    {
        for (int i = 0; i < FormatConditionTypeList.Length; i++)
        {
            FormatConditionType type = FormatConditionTypeList[i];
            if (string.Equals(FormatConditionTypeText(type), s))
                return type;
        }
        return FormatConditionType.CellValue;
    }
    #endregion FormatConditionType

    #region FormatConditionOperator
    /// <summary>
    /// Same label set as the validation operators. Unknown values read "Between".
    /// </summary>
    internal static string FormatConditionOperatorText(FormatConditionOperator op)
    {
        switch (op)
        {
            case FormatConditionOperator.Between: return "Between";
            case FormatConditionOperator.NotBetween: return "Not between";
            case FormatConditionOperator.Equal: return "Equal";
            case FormatConditionOperator.NotEqual: return "Not equal";
            case FormatConditionOperator.Greater: return "Greater than";
            case FormatConditionOperator.Less: return "Less than";
            case FormatConditionOperator.GreaterEqual: return "Greater than or equal";
            case FormatConditionOperator.LessEqual: return "Less than or equal";
        }
        return "Between";
    }
    internal static List<string> FormatConditionOperatorTexts(FormatConditionOperator[] ops)
    {
        List<string> list = new List<string>();
        for (int i = 0; i < ops.Length; i++)
            list.Add(FormatConditionOperatorText(ops[i]));
        return list;
    }
    /// <summary>
    /// Searches FormatConditionOperatorList; unmatched text returns Between.
    /// </summary>
    internal static FormatConditionOperator ParseFormatConditionOperator(string s)
    {
        for (int i = 0; i < FormatConditionOperatorList.Length; i++)
        {
            FormatConditionOperator op = FormatConditionOperatorList[i];
            if (string.Equals(FormatConditionOperatorText(op), s))
                return op;
        }
        return FormatConditionOperator.Between;
    }
    #endregion FormatConditionOperator

    #region ChartType
    /// <summary>
    /// Labels only the 2-D types listed, grouped by the comments. Any other type, such as a 3-D or
    /// doughnut type, returns an empty string instead of a default label.
    /// </summary>
    internal static string ChartTypeText(ChartType chartType)
    {
        switch (chartType)
        {
            // Area
            case ChartType.Area: return "Area";
            case ChartType.AreaStacked: return "Area Stacked";
            case ChartType.AreaStacked100: return "Area Stacked 100%";
            // Bar
            case ChartType.BarClustered: return "Bar Clustered";
            case ChartType.BarStacked: return "Bar Stacked";
            case ChartType.BarStacked100: return "Bar Stacked 100%";
            // Bubble
            case ChartType.Bubble: return "Bubble";
            // Column
            case ChartType.ColumnClustered: return "Column Clustered";
            case ChartType.ColumnStacked: return "Column Stacked";
            case ChartType.ColumnStacked100: return "Column Stacked 100%";
            // Line
            case ChartType.Line: return NodeNameLine;
            case ChartType.LineStacked: return "Line Stacked";
            case ChartType.LineStacked100: return "Line Stacked 100%";
            case ChartType.LineMarkers: return "Line with Markers";
            case ChartType.LineMarkersStacked: return "Line with Markers Stacked";
            case ChartType.LineMarkersStacked100: return "Line with Markers Stacked 100%";
            // Pie
            case ChartType.Pie: return "Pie";
            case ChartType.PieExploded: return "Pie Exploded";
            // Radar
            case ChartType.Radar: return "Radar";
            case ChartType.RadarFilled: return "Radar Filled";
            case ChartType.RadarMarkers: return "Radar with Markers";
            // Stock
            case ChartType.StockHLC: return "High-Low-Close";
            case ChartType.StockOHLC: return "Open-High-Low-Close";
            case ChartType.StockVHLC: return "Volume-High-Low-Close";
            case ChartType.StockVOHLC: return "Volume-Open-High-Low-Close";
            // Scatter
            case ChartType.XYScatter: return "Scatter with Markers";
            case ChartType.XYScatterLines: return "Scatter with Lines and Markers";
            case ChartType.XYScatterLinesNoMarkers: return "Scatter with Lines";
            case ChartType.XYScatterSmooth: return "Scatter with Smooth Lines and Markers";
            case ChartType.XYScatterSmoothNoMarkers: return "Scatter with Smooth Lines";
        }
        // Callers that show this text get an empty string for unlisted types, so they need to
        // treat "" as having no label.
        return "";
    }
    /// <summary>
    /// Two stages decide the category. Types whose category should not come from the type group
    /// (bubble, combination, radar and stock) are matched by name first; everything else goes to
    /// ChartTypeInfo.GetChartTypeGroup and is mapped from the group.
    /// </summary>
    internal static ChartCategory ChartTypeCategoryOf(ChartType ct)
    {
        switch (ct)
        {
            // Combination returns None here and never reaches the group lookup.
            case ChartType.Bubble:
            case ChartType.Bubble3DEffect:
                return ChartCategory.Bubble;
            case ChartType.Combination:
                return ChartCategory.None;
            case ChartType.Radar:
            case ChartType.RadarFilled:
            case ChartType.RadarMarkers:
                return ChartCategory.Radar;
            case ChartType.StockHLC:
            case ChartType.StockOHLC:
            case ChartType.StockVHLC:
            case ChartType.StockVOHLC:
                return ChartCategory.Stock;
        }
        // Each 3-D group maps to the same category as its 2-D group, for example Column3D to
        // Column. A group without a case, or a type whose group is none of these, gives
        // ChartCategory.None.
        switch (ChartTypeInfo.GetChartTypeGroup(ct))
        {
            case (ChartTypeGroup.Area):
            case (ChartTypeGroup.Area3D):
                return ChartCategory.Area;
            case (ChartTypeGroup.Bar):
            case (ChartTypeGroup.Bar3D):
                return ChartCategory.Bar;
            case (ChartTypeGroup.Column):
            case (ChartTypeGroup.Column3D):
                return ChartCategory.Column;
            case (ChartTypeGroup.Doughnut):
                return ChartCategory.Doughnut;
            case (ChartTypeGroup.Line):
            case (ChartTypeGroup.Line3D):
                return ChartCategory.Line;
            case (ChartTypeGroup.Pie):
            case (ChartTypeGroup.Pie3D):
                return ChartCategory.Pie;
            case (ChartTypeGroup.Radar):
                return ChartCategory.Radar;
            case (ChartTypeGroup.Scatter):
                return ChartCategory.Scatter;
            case (ChartTypeGroup.Surface):
                return ChartCategory.Surface;
        }
        return ChartCategory.None;
    }
    /// <summary>
    /// Doughnut, Surface and None have no label and return an empty string, even though
    /// ChartTypeCategoryOf can return them.
    /// </summary>
    internal static string ChartCategoryText(ChartCategory category)
    {
        switch (category)
        {
            case ChartCategory.Column: return "Column";
            case ChartCategory.Line: return NodeNameLine;
            case ChartCategory.Pie: return "Pie";
            case ChartCategory.Bar: return "Bar";
            case ChartCategory.Area: return "Area";
            case ChartCategory.Scatter: return "Scatter";
            case ChartCategory.Stock: return "Stock";
            case ChartCategory.Bubble: return "Bubble";
            case ChartCategory.Radar: return "Radar";
        }
        return "";
    }
    internal static List<string> ChartCategoryTexts(ChartCategory[] categories)
    {
        List<string> list = new List<string>();
        for (int i = 0; i < categories.Length; i++)
            list.Add(ChartCategoryText(categories[i]));
        return list;
    }
    /// <summary>
    /// Searches ChartTypeCategoryList, which has no Doughnut or Surface entry. Those categories,
    /// and an empty string, therefore parse to None.
    /// </summary>
    internal static ChartCategory ParseChartCategory(string s)
    {
        for (int i = 0; i < ChartTypeCategoryList.Length; i++)
        {
            ChartCategory category = ChartTypeCategoryList[i];
            if (string.Equals(ChartCategoryText(category), s))
                return category;
        }
        return ChartCategory.None;
    }
    #endregion ChartType

    #region Control

    /// <summary>
    /// Wraps the coordinates in points and forwards them; the coordinates are client coordinates of
    /// the control.
    /// </summary>
    internal static void DrawReversibleLineBetween(Control control, int x1, int y1, int x2, int y2)
    {
        DrawReversibleLine(control, new Point(x1, y1), new Point(x2, y2));
    }

    /// <summary>
    /// ControlPaint.DrawReversibleLine works in screen coordinates, so both points are converted
    /// from the control's client space first. Drawing the same line a second time reverses the
    /// first drawing, which makes this usable for drag feedback that is drawn and then erased.
    /// </summary>
    internal static void DrawReversibleLine(Control control, Point p1, Point p2)
    {
        p1 = control.PointToScreen(p1);
        p2 = control.PointToScreen(p2);
        ControlPaint.DrawReversibleLine(p1, p2, SystemColors.Window);
    }

    /// <summary>
    /// Converts the grid locations with DrawingHelpers.ToDrawingPoint and then follows the same
    /// client-to-screen path.
    /// </summary>
    internal static void DrawReversibleLineAt(Control control, GridLocation p1, GridLocation p2)
    {
        SpreadsheetUiHelpers.DrawReversibleLine(control, DrawingHelpers.ToDrawingPoint(p1), DrawingHelpers.ToDrawingPoint(p2));
    }

    #endregion Control

    #region Graphics

    /// <summary>
    /// With visual styles the pressed flag is not used; the rectangle is shrunk by one pixel in
    /// each direction so the themed border's right and bottom edges fall inside the area. Without
    /// visual styles a 3-D border is drawn, flat when pressed and sunken otherwise.
    /// </summary>
    internal static void DrawThemedBorder(Graphics graphics, Rectangle rect, bool pressed)
    {
        if (VisualStyleRenderer.IsSupported)
        {
            rect.Width--;
            rect.Height--;
            ControlPaint.DrawVisualStyleBorder(graphics, rect);
        }
        else
            ControlPaint.DrawBorder3D(graphics, rect, pressed ? Border3DStyle.Flat : Border3DStyle.Sunken);
    }

    /// <summary>
    /// The text is measured and drawn with SystemFonts.DefaultFont. It is centred with integer
    /// division plus a one-pixel shift to the right. Example: rect X 10, width 100, text width 41
    /// gives X = 10 + 1 + 59 / 2 = 40. When white is true the colour is WindowText; otherwise it is
    /// GrayText. The measured size is returned so callers can lay out further content.
    /// </summary>
    internal static Size DrawCenteredText(Graphics graphics, FontStyle fontStyle, Rectangle rect, string s, bool white)
    {
        Size size = TextRenderer.MeasureText(graphics, s, SystemFonts.DefaultFont);
        Point pt = new Point();
        pt.X = rect.X + 1 + (rect.Width - size.Width) / 2;
        pt.Y = rect.Y + (rect.Height - size.Height) / 2;
        Color color = white ? SystemColors.WindowText : SystemColors.GrayText;
        TextRenderer.DrawText(graphics, s, SystemFonts.DefaultFont, pt, color);
        return size;
    }
    /// <summary>
    /// Same as DrawCenteredText, except that the horizontal position is the caller's x without the
    /// extra pixel. Only the vertical position is centred in rect.
    /// </summary>
    internal static Size DrawTextAtX(Graphics graphics, FontStyle fontStyle, Rectangle rect, string s, bool white, int x)
    {
        Size size = TextRenderer.MeasureText(graphics, s, SystemFonts.DefaultFont);
        Point pt = new Point();
        pt.X = x;
        pt.Y = rect.Y + (rect.Height - size.Height) / 2;
        Color color = white ? SystemColors.WindowText : SystemColors.GrayText;
        TextRenderer.DrawText(graphics, s, SystemFonts.DefaultFont, pt, color);
        return size;
    }

    /// <summary>
    /// In high-contrast mode the system highlight brush and highlight-text pen are used, so the
    /// selection follows the user's contrast colours. Otherwise the fill and border come from
    /// ProfessionalColors.
    /// </summary>
    internal static void DrawSelectionHighlight(Graphics graphics, Rectangle rect)
    {
        if (DrawingHelpers.IsHighContrast())
        {
            graphics.FillRectangle(SystemBrushes.Highlight, rect);
            graphics.DrawRectangle(SystemPens.HighlightText, rect);
        }
        else
        {
            // These GDI objects are created for each call and released in the finally block, even
            // if drawing throws.
            Brush brush = new SolidBrush(ProfessionalColors.ButtonSelectedGradientEnd);
            Pen pen = new Pen(ProfessionalColors.ButtonSelectedHighlightBorder);
            try
            {
                graphics.FillRectangle(brush, rect);
                graphics.DrawRectangle(pen, rect);
            }
            finally
            {
                brush.Dispose();
                pen.Dispose();
            }
        }
    }

    /// <summary>
    /// Converts both FillSpec colours to System.Drawing colours and lets DrawingHelpers.CreateBrush
    /// build a brush of the spec's type from them. The caller owns the returned brush and must
    /// dispose it.
    /// </summary>
    internal static Brush CreateFillBrush(FillSpec drBrush)
    {
        Color c1 = SpreadsheetGear.Drawing.Color.GetDrawingColor(drBrush.GetColor1());
        Color c2 = SpreadsheetGear.Drawing.Color.GetDrawingColor(drBrush.GetColor2());
        return DrawingHelpers.CreateBrush(drBrush.GetBrushType(), c1, c2);
    }

    #endregion Graphics

    #region UserCursor
    /// <summary>
    /// Standard kinds map to WinForms cursors and spreadsheet-specific ones to CustomCursors.
    /// DrawShape shares the crosshair cursor.
    /// </summary>
    internal static Cursor GetCursorForKind(CursorKind cursor)
    {
        switch (cursor)
        {
            case CursorKind.Arrow: return System.Windows.Forms.Cursors.Arrow;
            case CursorKind.Default: return System.Windows.Forms.Cursors.Default;
            case CursorKind.HandPoint: return System.Windows.Forms.Cursors.Hand;
            case CursorKind.IBeam: return System.Windows.Forms.Cursors.IBeam;
            case CursorKind.Move: return System.Windows.Forms.Cursors.SizeAll;
            case CursorKind.SizeNESW: return System.Windows.Forms.Cursors.SizeNESW;
            case CursorKind.SizeNS: return System.Windows.Forms.Cursors.SizeNS;
            case CursorKind.SizeNWSE: return System.Windows.Forms.Cursors.SizeNWSE;
            case CursorKind.SizeWE: return System.Windows.Forms.Cursors.SizeWE;
            case CursorKind.Cell: return CustomCursors.Cell;
            case CursorKind.Crosshair: return CustomCursors.Crosshair;
            case CursorKind.ColumnResize: return CustomCursors.ColumnResize;
            case CursorKind.RowResize: return CustomCursors.RowResize;
            case CursorKind.ColumnSplit: return CustomCursors.ColumnSplit;
            case CursorKind.RowSplit: return CustomCursors.RowSplit;
            // Both drag kinds use the default arrow.
            case CursorKind.DragCopy:
            case CursorKind.DragMove: return System.Windows.Forms.Cursors.Default;
            case CursorKind.DrawShape: return CustomCursors.Crosshair;
            case CursorKind.Rotate: return CustomCursors.Rotate;
            case CursorKind.MoveVertex: return CustomCursors.MoveVertex;
        }
        // A kind without a case returns null, so a caller that assigns the result to
        // Control.Cursor needs a fallback.
        return null;
    }
    #endregion UserCursor

    #region KeyboardHelpers

    /// <summary>
    /// Bridges the key code by enum name: a Keys value whose name also exists in Key maps
    /// across, and every other key becomes Key.None.
    /// </summary>
    internal static ViewState ToKeyEventState(KeyEventArgs args)
    {
        Key keyCode;
        // Enum.GetName returns null for a value with no name of its own, such as a combination of
        // key flags; TryParse then fails, and the key becomes Key.None, just as for a named key
        // missing from Key.
        if (!Enum.TryParse<Key>(Enum.GetName(typeof(Keys), args.KeyCode), out keyCode))
        {
           keyCode = Key.None;
        }
        // Modifier flags and the current Handled state are copied, so a handler sees whether an
        // earlier handler already consumed the key.
        ViewState keyData = new ViewState(keyCode);
        keyData.SetAlt(args.Alt);
        keyData.SetCtrl(args.Control);
        keyData.SetShift(args.Shift);
        keyData.SetHandled(args.Handled);
        return keyData;
    }

    /// <summary>
    /// The counterpart of ToKeyEventState: after handlers have worked on the ViewState, Handled and
    /// SuppressKeyPress are copied back to the WinForms event so the control honours them.
    /// </summary>
    internal static void ApplyKeyEventState(KeyEventArgs args, ViewState keyData)
    {
        args.Handled = keyData.GetHandled();
        args.SuppressKeyPress = keyData.GetSuppressKeyPress();
    }

    /// <summary>
    /// Wraps the typed character as a one-character token. The event's Handled flag is carried in
    /// IsSelected.
    /// </summary>
    internal static TextToken ToKeyPressState(KeyPressEventArgs args)
    {
        TextToken keyPress = new TextToken(args.KeyChar.ToString());
        keyPress.IsSelected = args.Handled;
        return keyPress;
    }

    /// <summary>
    /// Copies back the handled flag and the token's character, so a handler can either swallow the
    /// key press or replace the character that the control receives.
    /// </summary>
    internal static void ApplyKeyPressState(KeyPressEventArgs args, TextToken keyPress)
    {
        args.Handled = keyPress.IsSelected;
        args.KeyChar = keyPress.SingleCharacter;
    }

    #endregion KeyboardHelpers

    #region MouseHelpers

    /// <summary>
    /// Copies button, click count, position and wheel delta into a MouseState; nothing is carried
    /// back to the event.
    /// </summary>
    internal static MouseState ToMouseState(MouseEventArgs args)
    {
        MouseState mouseEventArgs = new MouseState(args.Button, args.Clicks, args.X, args.Y, args.Delta);
        return mouseEventArgs;
    }

    #endregion MouseHelpers

    #region NumericUpDown
    /// <summary>
    /// Maps each WinForms scroll event type to the ScrollAction of the same name and keeps
    /// NewValue.
    /// </summary>
    internal static ScrollState ToScrollState(ScrollEventArgs args)
    {
        ScrollAction scrollType;
        switch (args.Type)
        {
            case ScrollEventType.SmallDecrement: scrollType = ScrollAction.SmallDecrement; break;
            case ScrollEventType.SmallIncrement: scrollType = ScrollAction.SmallIncrement; break;
            case ScrollEventType.LargeDecrement: scrollType = ScrollAction.LargeDecrement; break;
            case ScrollEventType.LargeIncrement: scrollType = ScrollAction.LargeIncrement; break;
            case ScrollEventType.ThumbPosition: scrollType = ScrollAction.ThumbPosition; break;
            case ScrollEventType.ThumbTrack: scrollType = ScrollAction.ThumbTrack; break;
            case ScrollEventType.First: scrollType = ScrollAction.First; break;
            case ScrollEventType.Last: scrollType = ScrollAction.Last; break;
            // EndScroll and any value without a case both become EndScroll.
            case ScrollEventType.EndScroll: 
            default: scrollType = ScrollAction.EndScroll; break;
        }
        return new ScrollState(scrollType, args.NewValue);
    }

    /// <summary>
    /// Only NewValue is written back, taken from the scroll bar's current Value. The ScrollState
    /// argument is not read. obj must be a ScrollBar, or the cast throws InvalidCastException.
    /// </summary>
    internal static void ApplyScrollState(object obj, ScrollEventArgs args, ScrollState scrollHelperArgs)
    {
        args.NewValue = ((ScrollBar) obj).Value;
    }

    #endregion NumericUpDown

    #region Charts

    /// <summary>
    /// Collects up to four axes in a fixed order: primary category, primary value, secondary
    /// category, secondary value. Axes that FindChartAxis does not return are skipped, so the list
    /// can hold anywhere from zero to four items even though its initial capacity is 2.
    /// </summary>
    internal static List<IAxis> GetChartAxes(IChart chart)
    {
        List<IAxis> axes = new List<IAxis>(2);
        for (int i = 0; i < 2; i++)
        {
            IAxis axisX = FindChartAxis(chart, i, AxisType.Category);
            if (axisX != null)
                axes.Add(axisX);
            IAxis axisY = FindChartAxis(chart, i, AxisType.Value);
            if (axisY != null)
                axes.Add(axisY);
        }
        return axes;
    }

    /// <summary>
    /// A null chart, an axis group index at or past the number of groups, or a group whose
    /// visibility lacks the axis type all return null.
    /// </summary>
    internal static IAxis FindChartAxis(IChart chart, int axisGroup, AxisType axisType)
    {
        if (chart != null)
        {
            // The chart's Axes must be the internal AxisGroup2.AxisGroupCollection; any other
            // implementation makes this cast throw.
            AxisGroup2.AxisGroupCollection axes = (AxisGroup2.AxisGroupCollection)chart.Axes;
            if (axes.Count() > axisGroup)
            {
                AxisGroup2 group = axes.GetGroup(axisGroup);
                if (group.Visibility().HasAxis(axisType))
                    return group.GetAxis(axisType);
            }
        }
        return null;
    }

    /// <summary>
    /// The axis must not be null here, because its group and type are read directly; BuildAxisName
    /// itself accepts a null axis.
    /// </summary>
    internal static string GetAxisName(IAxis axis)
    {
        return BuildAxisName(axis, (int)axis.AxisGroup, axis.Type);
    }

    /// <summary>
    /// Builds a display name from the axis type, the category axis kind and the group. Example: a
    /// category axis whose kind is Time in group 0 gives "Date X (Primary)". A value axis in group
    /// 1 gives "Value Y (Secondary)".
    /// </summary>
    internal static string BuildAxisName(IAxis axis, int axisGroup, AxisType axisType)
    {
        string s;
        switch (axisType)
        {
            case AxisType.Category:
                AxisKind categoryKind;
                // A non-null axis must be an AxisAdapter for this cast. With no axis the kind is
                // assumed to be Category, giving "Category X".
                if (axis != null)
                    categoryKind = ((AxisAdapter)axis).GetCategoryKind();
                else
                    categoryKind = AxisKind.Category;
                switch (categoryKind)
                {
                    case (AxisKind.Category): s = "Category X"; break;
                    case (AxisKind.Time): s = "Date X"; break;
                    // An Automatic kind, or any other kind, is named "Value X".
                    case (AxisKind.Automatic): default: s = "Value X"; break;
                }
                break;
            case AxisType.Series:
                s = "Series Z";
                break;
            case AxisType.Value:
            default:
                s = "Value Y";
                break;
        }
        // Only group 0 is Primary; every other index, including negative ones, is labelled
        // Secondary.
        if (axisGroup == 0)
            s += " (Primary)";
        else
            s += " (Secondary)";
        return s;
    }

    /// <summary>
    /// Both outputs come from the chart group of the series. The formatting and the style
    /// therefore always describe the same series style.
    /// </summary>
    internal static void GetSeriesReferences(ISeries series, out SeriesDisplayFlags seriesFormatting, out SeriesAuxFlags style)
    {
        // The series must be a ChartSeriesView; another ISeries implementation makes the cast
        // throw InvalidCastException.
        Series2 group = ((ChartSeriesView)series).GetChartGroup();
        seriesFormatting = group.GetDisplayFlags();
        style = group.GetAuxFlags();
    }

    /// <summary>
    /// The options the chart group of a series offers, by the group's type: overlap on 2-D bars
    /// and columns, gap width on bars and columns, gap depth on 3-D types with depth, first slice
    /// angle on pies and doughnuts, hole size on doughnuts, bubble options, the group's lines and
    /// bars, and varied colours (not on areas and surfaces); of each series: explosion on pies and
    /// doughnuts, smoothing on lines and scatters.
    /// </summary>
    internal static void GetChartGroupSupports(ISeries series, out Features supports, out Behaviors seriesSupports)
    {
        Series2 group = ((ChartSeriesView)series).GetChartGroup();
        GroupKind kind = group.GetGroupKind();
        supports = Features.None;
        seriesSupports = Behaviors.None;
        if (kind == GroupKind.Bar || kind == GroupKind.Column)
            supports |= Features.Flag15;
        if (kind == GroupKind.Bar || kind == GroupKind.Column || kind == GroupKind.Bar3d || kind == GroupKind.Column3d || group.IsOfPie())
            supports |= Features.Flag9;
        if (kind == GroupKind.Bar3d || kind == GroupKind.Column3d || kind == GroupKind.Area3d || kind == GroupKind.Line3d)
            supports |= Features.Flag8;
        if (kind == GroupKind.Pie || kind == GroupKind.Doughnut)
            supports |= Features.Flag7;
        if (kind == GroupKind.Doughnut)
            supports |= Features.Flag12;
        if (group.IsBubble())
            supports |= Features.Flag4;
        // These group-level features depend on the lines and bars the group's display flags
        // already hold, not on its kind, so a group only offers settings for the lines it
        // currently shows.
        SeriesDisplayFlags lines = group.GetDisplayFlags();
        if ((lines & SeriesDisplayFlags.RadarAxisLabels) != 0)
            supports |= Features.Flag16;
        if ((lines & SeriesDisplayFlags.DropLines) != 0)
            supports |= Features.Flag6;
        if ((lines & SeriesDisplayFlags.HighLowLines) != 0)
            supports |= Features.Flag11;
        if ((lines & SeriesDisplayFlags.UpDownBars) != 0)
            supports |= Features.UpDownBars;
        // Every group kind except the 2-D area, 3-D area and 3-D surface kinds receives
        // VaryColors.
        if (kind != GroupKind.Area && kind != GroupKind.Area3d && kind != GroupKind.Surface3d)
            supports |= Features.VaryColors;
        // IsPie and IsOfPie are separate checks: the gap width test above uses IsOfPie, while the
        // per-series flag uses IsPie.
        if (group.IsPie())
            seriesSupports |= Behaviors.Flag5;
        if (kind == GroupKind.Line || kind == GroupKind.Line3d || kind == GroupKind.Scatter)
            seriesSupports |= Behaviors.Flag10;
    }

    /// <summary>
    /// A name set explicitly is returned unchanged. An automatic name is built from the type:
    /// MovingAvg gets a spaced label, and every other type uses its enum name.
    /// </summary>
    internal static string GetTrendlineName(ITrendline trendline)
    {
        if (!trendline.NameIsAuto)
            return trendline.Name;
        switch (trendline.Type)
        {
            case TrendlineType.MovingAvg: return "Moving Avg";
        }
        return trendline.Type.ToString();
    }

    #endregion Charts

    #region Printing

    /// <summary>
    /// Anything other than a worksheet or chart returns null. Before returning, a page setup that
    /// still uses the printer's defaults takes them (as RangeHelpers.EnablePageSetup does).
    /// </summary>
    internal static IPageSetup GetPageSetup(IPrintable printable)
    {
        IPageSetup pageSetup = null;
        if (printable is IWorksheet)
            pageSetup = ((IWorksheet)printable).PageSetup;
        else if (printable is IChart)
            pageSetup = ((IChart)printable).PageSetup;

        // This reset runs for both worksheet and chart setups, so callers never see a setup that
        // still relies on printer defaults.
        if (pageSetup != null)
            ((Worksheet2.PageSetupInternals)pageSetup).ResetIfUsingPrinterDefaults(true);
        return pageSetup;
    }

    #endregion Printing

    #region Inch/Point Conversion
    /// <summary>
    /// Uses 72 points per inch; for example 144 points gives 2.
    /// </summary>
    internal static double PointsToInches(double point)
    {
        return point / 72.0;
    }

    /// <summary>
    /// The number is formatted with the current culture's default ToString, so 1.5 inches may be
    /// shown as "1,5" where a comma is the decimal separator.
    /// </summary>
    internal static string PointsToInchesText(double point)
    {
        return PointsToInches(point).ToString();
    }

    /// <summary>
    /// Inverse of PointsToInches; 0.5 inch gives 36 points.
    /// </summary>
    internal static double InchesToPoints(double inch)
    {
        return inch * 72.0;
    }
    #endregion Inch/Point Conversion

    #region Event Handlers
    /// <summary>
    /// Load handler for IDialogForm forms. Saved values of -1 for both width and height mean
    /// there is no normal size, so the maximized size is used; it is scaled for DPI only when the
    /// form was maximized. A saved location of -1,-1 means none was stored, so the form is centred;
    /// otherwise it is only kept on screen. The form must be an IDialogForm, or the casts give
    /// null.
    /// </summary>
    internal static void RestoreFormBounds(object s, EventArgs ea)
    {
        Form form = s as Form;
        int x, y, nrmWidth, nrmHeight, maxWidth, maxHeight;
        bool isMaximized;
        (s as IDialogForm).GetPlacement(out x, out y, out nrmWidth, out nrmHeight, out maxWidth, out maxHeight, out isMaximized);
        IDialogForm settingsSaveLoad = s as IDialogForm;
        // Only sizable forms have their size restored; fixed-border forms keep the size they were
        // designed with.
        if (form.FormBorderStyle == FormBorderStyle.Sizable)
        {
            Size size = new Size(nrmWidth, nrmHeight);
            // Example: a stored normal size of -1 by -1 with a maximized size of 800 by 600 and
            // isMaximized true becomes 1000 by 750 at 120 DPI. If the form was not maximized it
            // stays 800 by 600.
            if (size.Width == -1 && size.Height == -1)
            {
                size = new Size(maxWidth, maxHeight);
                if (isMaximized)
                    size = ScaleSizeForDpi(size);
            }
            form.Size = size;
        }
        // The stored x and y are used only to test for the -1,-1 marker; the form's current
        // location is then either centred or pulled back onto the screens.
        Point location = new Point(x, y);
        if (location.X == -1 && location.Y == -1)
            CenterFormOnOwner(form);
        else
            KeepFormOnScreen(form);
        // The dialog's own settings are loaded after the form has been sized and positioned.
        settingsSaveLoad.LoadSettings();
    }

    /// <summary>
    /// Counterpart of RestoreFormBounds. The placement of a sizable form is stored first, then the
    /// dialog's settings are saved, then its secondary forms are released, and finally the module
    /// is told that office mode may end.
    /// </summary>
    internal static void SaveFormBoundsOnClose(PanelContext module, object s, FormClosedEventArgs ea)
    {
        Form form = s as Form;
        IDialogForm settingsSaveLoad = s as IDialogForm;
        // Fixed-border forms never store a placement, matching RestoreFormBounds, which never
        // restores one for them.
        if (form.FormBorderStyle == FormBorderStyle.Sizable)
        {
            Point location = form.Location;
            Size size = form.Size;
            settingsSaveLoad.SetPlacement(location.X, location.Y, size.Width, size.Height);
        }
        settingsSaveLoad.SaveSettings();
        // The sender must also be an IDialogForm for this cast.
        module.GetDialogManager().DisposeSecondaryForms((IDialogForm) s);
        // PossibleOfficeModeEnd is only called when the user closed the form or no reason was
        // given, not when the form closes for a shutdown, a task manager close or an owner
        // closing.
        if (ea.CloseReason == CloseReason.UserClosing || ea.CloseReason == CloseReason.None)
            module.PossibleOfficeModeEnd();
    }

    /// <summary>
    /// The owner window comes from DesignerIntegration for the given parent. The form is shown
    /// modally only when helper1 is non-null and allows it; otherwise it is shown modeless and this
    /// method returns at once, leaving the form open.
    /// </summary>
    internal static void ShowFormWithOptions(PanelContext module, object parent, Form form, EditCommandFactory helper1)
    {
        DesignerIntegration helper2 = new DesignerIntegration();
        helper2.SetModule(module);
        IWin32Window ownerWindowToPreventTaskbarLinger = helper2.GetActualParent(parent);
        if (helper1 != null && helper1.CanShowModal())
            form.ShowDialog(ownerWindowToPreventTaskbarLinger);
        else
            form.Show(ownerWindowToPreventTaskbarLinger);
    }

    /// <summary>
    /// Always modal. The form is closed and disposed before the result is returned, so callers must
    /// read any values from it during the dialog, not afterwards.
    /// </summary>
    internal static DialogResult ShowFormDialog(PanelContext module, object parent, Form form)
    {
        DesignerIntegration helper = new DesignerIntegration();
        helper.SetModule(module);
        IWin32Window ownerWindowToPreventTaskbarLinger = helper.GetActualParent(parent);
        DialogResult result = form.ShowDialog(ownerWindowToPreventTaskbarLinger);
        form.Close();
        form.Dispose();
        return result;
    }

    #endregion Event Handlers

    #region OpenFileDialog
    /// <summary>
    /// FilterIndex is one-based, so 2 preselects the second filter, the workbook entry, instead of
    /// All Files.
    /// </summary>
    internal static string ShowOpenFileDialog()
    {
        return ShowFileDialog("Open", "All Files (*.*)|*.*|Microsoft Excel Workbooks (*.xlsx;*.xlsm;*.xls;*.xlt)|*.xlsx;*.xlsm;*.xls;*.xlt|Text Files (*.txt;*.csv)|*.txt;*.csv", 2);
    }
    /// <summary>
    /// Index 2 preselects the All Pictures filter.
    /// </summary>
    internal static string ShowInsertPictureDialog()
    {
        return ShowFileDialog("Insert Picture", "All Files (*.*)|*.*|All Pictures (*.emf;*.wmf;*.jpg;*.jpeg;*.png;*.bmp;*.dib;*.rle;*.gif)|*.emf;*.wmf;*.jpg;*.jpeg;*.png;*.bmp;*.dib;*.rle;*.gif|Windows Metafile (*.emf;*.wmf)|*.emf;*.wmf|JPEG File Interchange Format (*.jpg;*.jpeg)|*.jpg;*.jpeg|Portable Network Graphics (*.png)|*.png|Windows Bitmap (*.bmp;*.dib;*.rle)|*.bmp;*.dib;*.rle|Graphics Interchange Format (*.gif)|*.gif", 2);
    }
    /// <summary>
    /// Returns the chosen path, or null when the user does not press OK.
    /// </summary>
    internal static string ShowFileDialog(string title, string filter, int filterIndex)
    {
        OpenFileDialog openFileDialog = new OpenFileDialog();
        openFileDialog.Title = title;
        openFileDialog.Filter = filter;
        openFileDialog.FilterIndex = filterIndex;
        if (openFileDialog.ShowDialog() == DialogResult.OK)
            return openFileDialog.FileName;
        return null;
    }
    #endregion OpenFileDialog

    #region SaveFileDialog
    /// <summary>
    /// GuessFileFormat returns the format and also replaces fileName through its out parameter, so
    /// the dialog receives the adjusted name together with the format.
    /// </summary>
    internal static DialogResult ShowSaveFileDialog(System.ComponentModel.CancelEventHandler changedFileOk, string fileName, object tag)
    {
        FileFormat fileFormat = GuessFileFormat(fileName, out fileName);
        return ShowSaveFileDialogFormat(changedFileOk, fileName, fileFormat, tag);
    }

    /// <summary>
    /// The dialog returns only its DialogResult. The FileOk handler receives the dialog as its
    /// sender, so it can read the chosen file name and the Tag passed in here.
    /// </summary>
    internal static DialogResult ShowSaveFileDialogFormat(System.ComponentModel.CancelEventHandler changedFileOk, string fileName, FileFormat fileFormat, object tag)
    {
        SaveFileDialog saveFileDialog = new SaveFileDialog();
        saveFileDialog.Tag = tag;
        // The name is adjusted by FormatHelper before it is shown as the default.
        fileName = FormatHelper(fileName);
        saveFileDialog.FileName = fileName;
        saveFileDialog.Filter = "Microsoft Excel Workbook (*.xlsx)|*.xlsx|Microsoft Excel Macro-Enabled Workbook (*.xlsm)|*.xlsm|Microsoft Excel 97-2003 Workbook (*.xls)|*.xls|Unicode Text (*.txt)|*.txt|CSV (Comma delimited) (*.csv)|*.csv";
        // The filter index is taken from the file format, so the list opens on the entry for that
        // format; the filter order above must match what GuessFilterIndex returns.
        saveFileDialog.FilterIndex = GuessFilterIndex(fileFormat);
        saveFileDialog.FileOk += changedFileOk;
        return saveFileDialog.ShowDialog();
    }
    #endregion SaveFileDialog

    #region FontCustomizer

    /// <summary>
    /// Selects one of the four FontStyles strings by index: bold and italic gives 3, bold gives 2,
    /// italic gives 1 and neither gives 0.
    /// </summary>
    internal static string FontStyleName(bool bold, bool italic)
    {
        if (bold)
        {
            if (!italic)
                return FontStyles[2];
            return FontStyles[3];
        }
        else if (italic)
            return FontStyles[1];
        return FontStyles[0];
    }
    /// <summary>
    /// Text not in FontStyles gives an index of -1, so both flags come out false, the same as
    /// "Regular".
    /// </summary>
    internal static void ParseFontStyle(string fontStyle, out bool bold, out bool italic)
    {
        int index = FontStyles.IndexOf(fontStyle);
        bold = (index == 2 || index == 3);
        italic = (index == 1 || index == 3);
    }

    #endregion FontCustomizer

    #region ComboBox and ListBox Helpers

    /// <summary>
    /// A null collection leaves the control unchanged. Paired with GetComboItems, which returns
    /// null for an empty combo, restoring an empty history therefore changes nothing.
    /// </summary>
    internal static void SetListItemsFromStrings(ListControl listControl, StringCollection stringCollection, bool selectItemZero)
    {
        if (stringCollection == null)
            return;
        FillListItems(listControl, ToStringList(stringCollection), selectItemZero);
    }

    /// <summary>
    /// Replaces all items without selecting one; because the list is cleared, any previous
    /// selection is lost.
    /// </summary>
    internal static void ReplaceListItems(ListControl listControl, List<string> arrayList)
    {
        FillListItems(listControl, arrayList, false);
    }

    /// <summary>
    /// Clears the existing items and adds all of the new ones in a single AddRange. A null list
    /// leaves the control untouched, and item zero is selected only when requested and the new list
    /// is not empty.
    /// </summary>
    internal static void FillListItems(ListControl listControl, List<string> arrayList, bool selectItemZero)
    {
        if (arrayList == null)
            return;
        // Any ListControl that is not a ListBox is taken to be a ComboBox.
        if (listControl is ListBox)
        {
            ListBox listBox = listControl as ListBox;
            if (listBox.Items.Count > 0)
                listBox.Items.Clear();
            listBox.Items.AddRange(arrayList.ToArray());
            if (selectItemZero && listBox.Items.Count > 0)
                listBox.SelectedIndex = 0;
        }
        else
        {
            ComboBox comboBox = listControl as ComboBox;
            if (comboBox.Items.Count > 0)
                comboBox.Items.Clear();
            comboBox.Items.AddRange(arrayList.ToArray());
            if (selectItemZero && comboBox.Items.Count > 0)
                comboBox.SelectedIndex = 0;
        }
    }

    /// <summary>
    /// Replaces the items only when ListEquals reports that they differ from the new list, so an
    /// unchanged list keeps the current selection and avoids refilling the control.
    /// </summary>
    internal static void SyncListItems(ListControl listControl, List<string> arrayList)
    {
        System.Collections.IList items;
        if (listControl is ListBox)
            items = ((ListBox)listControl).Items;
        else
            items = ((ComboBox)listControl).Items;
        if (!ListEquals(arrayList.ToArray(), items))
            ReplaceListItems(listControl, arrayList);
    }
    /// <summary>
    /// Returns the string form of each item. An empty combo gives null, not an empty collection.
    /// </summary>
    internal static StringCollection GetComboItems(ComboBox comboBox)
    {
        if (comboBox.Items.Count > 0)
        {
            StringCollection stringCollection = new StringCollection();
            for (int i = 0; i < comboBox.Items.Count; i++)
            {
                string s = comboBox.Items[i].ToString();
                stringCollection.Add(s);
            }
            return stringCollection;
        }
        return null;
    }
    /// <summary>
    /// Moves the typed text to the front of a history list and trims the list to maxHistory.
    /// Example with maxHistory 3: items a, b, c and text c become c, a, b; text d becomes d, a, b,
    /// c and then d, a, b. Empty text does nothing.
    /// </summary>
    internal static void MoveTextToTopOfItems(ComboBox comboBox, int maxHistory)
    {
        string text = comboBox.Text;
        if (text.Length > 0)
        {
            // When the text is already first, the items are left as they are and only the
            // selection is set.
            if (comboBox.Items.IndexOf(text) != 0)
            {
                comboBox.Items.Remove(text);
                comboBox.Items.Insert(0, text);
                // Items at index maxHistory and beyond are removed one at a time from that
                // position until the count fits.
                while (comboBox.Items.Count > maxHistory)
                    comboBox.Items.RemoveAt(maxHistory);
            }
            comboBox.SelectedItem = text;
        }
    }

    /// <summary>
    /// Returns the widest unpadded text width among the first maxItems strings. A maxItems of zero
    /// or less never matches i + 1, so every string is measured; an empty list gives 0.
    /// </summary>
    internal static int MeasureMaxTextWidth(Graphics graphics, Font font, List<string> list, int maxItems)
    {
        int maxDropDownWidth = 0;
        Size proposedSize = Size.Empty;
        TextFormatFlags noPadding = TextFormatFlags.NoPadding;
        for (int i = 0; i < list.Count; i++)
        {
            string item = list[i];
            int width = TextRenderer.MeasureText(graphics, item, font, proposedSize, noPadding).Width;
            maxDropDownWidth = Math.Max(maxDropDownWidth, width);
            if (i + 1 == maxItems)
                break;
        }
        return maxDropDownWidth;
    }

    /// <summary>
    /// Sizes the drop-down to fit the widest item plus padding, and adds the scroll bar width when
    /// the list will scroll. Example: widest text 120 gives 127 with padding 7, and with 10 items
    /// against MaxDropDownItems 8 the scroll bar width is added as well. ClampDropDownWidth then
    /// settles the final value against the combo width and minInputWidth.
    /// </summary>
    internal static void FitComboDropDownWidth(ComboBox comboBox, List<string> arrayList, int minInputWidth)
    {
        using (Graphics graphics = comboBox.CreateGraphics())
        {
            // With no list given, the combo's own items are measured through their ToString text.
            if (arrayList == null)
            {
                arrayList = new List<string>();
                ComboBox.ObjectCollection items = comboBox.Items;
                for (int i = 0; i < items.Count; i++)
                    arrayList.Add(items[i].ToString());
            }
            int itemCount = arrayList.Count;
            int maxDropDownWidth = MeasureMaxTextWidth(graphics, comboBox.Font, arrayList, itemCount);

            maxDropDownWidth += DefaultListBoxPadding;
            if (arrayList.Count > comboBox.MaxDropDownItems)
                maxDropDownWidth += DefaultScrollBarWidth;

            comboBox.DropDownWidth = ClampDropDownWidth(comboBox.Width, maxDropDownWidth, minInputWidth);
        }
    }
    #endregion ComboBox Helpers

    #region ToolStripMenuItem Helpers
    /// <summary>
    /// Hides every separator left at the end of the menu. Example: Cut, Separator, a hidden item,
    /// Separator: the last separator is hidden, the next last visible item is the first separator,
    /// which is hidden too, and the loop stops at Cut.
    /// </summary>
    internal static void HideTrailingSeparators(ToolStripItemCollection items)
    {
        ResetSeparatorVisibility(items);
        // Separators are first made visible again, so hiding that depended on earlier item states
        // is undone before the end is recomputed.
        for (ToolStripItem lastItem = FindLastVisibleToolStripItem(items); lastItem is ToolStripSeparator; lastItem = FindLastVisibleToolStripItem(items))
            lastItem.Visible = false;
    }

    /// <summary>
    /// Only separators are changed; other items keep whatever visibility they have.
    /// </summary>
    private static void ResetSeparatorVisibility(ToolStripItemCollection items)
    {
        for (int i = 0; i < items.Count; i++)
        {
            ToolStripItem item = items[i];
            if (item is ToolStripSeparator)
                ((ToolStripSeparator) item).Visible = true;
        }
    }

    /// <summary>
    /// Returns the visible item with the highest index, or null when none is visible, which also
    /// ends the loop in HideTrailingSeparators.
    /// </summary>
    private static ToolStripItem FindLastVisibleToolStripItem(ToolStripItemCollection items)
    {
        ToolStripItem lastItem = null;
        for (int i = 0; i < items.Count; i++)
        {
            ToolStripItem item = items[i];
            if (item.Visible)
                lastItem = item;
        }
        return lastItem;
    }
    #endregion ToolStripMenuItem Helpers

    #region Windows Form Bounds / Resizing Helpers

    /// <summary>
    /// Closes every form owned by this one, through the form's OwnedForms property.
    /// </summary>
    internal static void CloseOwnedForms(Form form)
    {
        foreach (Form ownedForm in form.OwnedForms)
            ownedForm.Close();
    }
    /// <summary>
    /// The minimum is given for 96 DPI and scaled first. Each dimension only grows: at 144 DPI a
    /// minimum of 400 by 300 becomes 600 by 450, and a form of 700 by 400 becomes 700 by 450.
    /// </summary>
    internal static void EnsureMinimumSize(Form form, Size size)
    {
        size = ScaleSizeForDpi(size);
        Size formSize = form.Size;
        formSize.Width = Math.Max(formSize.Width, size.Width);
        formSize.Height = Math.Max(formSize.Height, size.Height);
        if (form.Size != formSize)
        {
            form.Size = formSize;
            // The form is only moved back onto the screen when it was actually resized.
            KeepFormOnScreen(form);
        }
    }

    internal static void KeepFormOnScreen(Form form)
    {
        // The vertical limits come from the working area of the form's own screen. The horizontal
        // span starts at the smallest X of all screens and is as wide as all working areas
        // together.
        Rectangle allowableBounds = Screen.GetWorkingArea(form);
        // Width is reset so the loop can add up the widths of all screens. Example: two screens
        // 1920 wide at X 0 and X 1920 give X 0 and width 3840.
        allowableBounds.Width = 0;
        foreach (Screen screen in Screen.AllScreens)
        {
            Rectangle workingArea = screen.WorkingArea;
            allowableBounds.X = Math.Min(allowableBounds.X, workingArea.X);
            allowableBounds.Width += workingArea.Width;
        }
        Rectangle formBounds = form.Bounds;
        // A form that runs past the right or bottom edge is moved back by the overflow. With the
        // span above, a form at X 3500 that is 600 wide ends at 4100 and moves to X 3240.
        if (formBounds.Right > allowableBounds.Right)
            formBounds.X -= formBounds.Right - allowableBounds.Right;
        if (formBounds.Bottom > allowableBounds.Bottom)
            formBounds.Y -= formBounds.Bottom - allowableBounds.Bottom;
        // The left and top limits are applied last, so a form larger than the area is aligned to
        // the left and top edges.
        formBounds.X = Math.Max(formBounds.X, allowableBounds.X);
        formBounds.Y = Math.Max(formBounds.Y, allowableBounds.Y);
        if (form.Location != formBounds.Location)
            form.Location = formBounds.Location;
    }

    /// <summary>
    /// Centres the form with integer division. Example: owner at (100, 50) of 800 by 600 and a form
    /// of 400 by 300 gives (300, 200); a form larger than its owner gets a position left of or
    /// above the owner.
    /// </summary>
    internal static void CenterFormOnOwner(Form form)
    {
        Form owner = form.Owner;
        if (owner != null)
        {
            Rectangle bounds = owner.Bounds;
            form.Location = new Point(bounds.X + (bounds.Width - form.Width) / 2, bounds.Y + (bounds.Height - form.Height) / 2);
        }
        else
        {
            // Without an owner, the position is computed from the size of the primary screen's
            // working area only.
            Rectangle workingArea = Screen.PrimaryScreen.WorkingArea;
            form.Location = new Point((workingArea.Width - form.Width) / 2, (workingArea.Height - form.Height) / 2);
        }
    }

    /// <summary>
    /// Applies the location first, then the size, then keeps the form on screen before the window
    /// state is set, so a form restored from maximized returns to on-screen bounds.
    /// </summary>
    internal static void ApplyFormBounds(Form form, Point location, Size normalSize, Size maximizedSize, FormWindowState windowState)
    {
        if (form.Location != location)
            form.Location = location;
        // A normal size of -1 by -1 means none was stored; the maximized size, scaled for DPI, is
        // used instead.
        if (normalSize.Width == -1 && normalSize.Height == -1)
            normalSize = ScaleSizeForDpi(maximizedSize);
        if (form.Size != normalSize)
            form.Size = normalSize;
        SpreadsheetUiHelpers.KeepFormOnScreen(form);
        // A minimized state is never restored; such a form opens in the normal state instead.
        if (windowState == FormWindowState.Minimized)
            windowState = FormWindowState.Normal;
        if (form.WindowState != windowState)
            form.WindowState = windowState;
    }

    /// <summary>
    /// Scales a size given for 96 DPI by the DPI of a Graphics created on a 1 by 1 bitmap. Each
    /// axis is scaled only when its DPI is above 96 and is rounded: 800 at 120 DPI gives 1000.
    /// Sizes are never reduced.
    /// </summary>
    internal static Size ScaleSizeForDpi(Size size)
    {
        // Any exception while creating the bitmap or graphics is ignored, and the size is returned
        // unscaled.
        try
        {
            using (Bitmap bitmap = new Bitmap(1, 1))
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                if (graphics.DpiX > 96)
                    size.Width = (int)Math.Round(size.Width * graphics.DpiX / 96.0);
                if (graphics.DpiY > 96)
                    size.Height = (int)Math.Round(size.Height * graphics.DpiY / 96.0);
            }
        }
        catch {}
        return size;
    }
    /// <summary>
    /// Places a drop-down under the control in screen coordinates and then adjusts it to the
    /// control's screen working area.
    /// </summary>
    internal static void PositionDropDown(ToolStripDropDown dropDown, Control control)
    {
        // The location is set first so that the drop-down's Bounds, which the steps below read,
        // describe its size at the new position.
        Point pt = control.PointToScreen(new Point(0, control.Height));
        dropDown.Location = pt;
        Rectangle workingArea = Screen.GetWorkingArea(control);
        Rectangle dropDownBounds = dropDown.Bounds;
        // Overflow on the right moves the drop-down left to end at the working area's right edge,
        // and it is then kept from starting left of the area.
        if (dropDownBounds.Right > workingArea.Right)
            dropDownBounds.X = workingArea.Right - dropDownBounds.Width;
        if (dropDownBounds.X < workingArea.X)
            dropDownBounds.X = workingArea.X;
        // When there is no room below, the drop-down opens upward, with its bottom at the
        // control's top edge.
        if (dropDownBounds.Bottom > workingArea.Bottom)
        {
            pt = control.PointToScreen(new Point(0, 0));
            dropDownBounds.Y = pt.Y - dropDownBounds.Height;
        }
        dropDown.Location = dropDownBounds.Location;
    }

    #endregion Windows Form Bounds / Resizing Helpers

    #region Button Helpers
    /// <summary>
    /// Returns the first enabled direct child in the order of the Controls collection, or null.
    /// Nested children are not searched.
    /// </summary>
    internal static Control GetFirstEnabledChild(Control control)
    {
        Control.ControlCollection controls = control.Controls;
        for (int i = 0; i < controls.Count; i++)
        {
            Control c = controls[i];
            if (c.Enabled)
                return c;
        }
        return null;
    }

    /// <summary>
    /// Only direct children are examined. The first checked radio button is returned, or null when
    /// none is checked.
    /// </summary>
    internal static RadioButton GetCheckedRadioButton(Control control)
    {
        Control.ControlCollection controls = control.Controls;
        for (int i = 0; i < controls.Count; i++)
        {
            Control c = controls[i];
            if (c is RadioButton)
            {
                RadioButton rb = (RadioButton)c;
                if (rb.Checked)
                    return rb;
            }
        }
        return null;
    }

    /// <summary>
    /// False both when no radio button is checked and when the checked one is disabled.
    /// </summary>
    internal static bool IsCheckedRadioEnabled(Control control)
    {
        RadioButton radioButton = GetCheckedRadioButton(control);
        return (radioButton != null && radioButton.Enabled);
    }

    /// <summary>
    /// Only checks the first enabled child when that child is a radio button; if the first enabled
    /// child is some other control, nothing changes.
    /// </summary>
    internal static void SelectFirstEnabledRadio(Control control)
    {
        Control c = GetFirstEnabledChild(control);
        if (c is RadioButton)
            ((RadioButton)c).Checked = true;
    }

    /// <summary>
    /// hasValue false stands for a mixed or unknown value: the box becomes three-state and
    /// indeterminate. With a value it becomes two-state, checked or unchecked.
    /// </summary>
    internal static void ApplyCheckBoxState(CheckBox checkbox, bool value, bool hasValue, bool enabled)
    {
        bool threeState;
        System.Windows.Forms.CheckState checkState;
        if (hasValue)
        {
            threeState = false;
            checkState = value ? System.Windows.Forms.CheckState.Checked : System.Windows.Forms.CheckState.Unchecked;
        }
        else
        {
            threeState = true;
            checkState = System.Windows.Forms.CheckState.Indeterminate;
        }
        // Each property is written only when it differs from the requested value.
        if (checkbox.CheckState != checkState)
            checkbox.CheckState = checkState;
        if (checkbox.ThreeState != threeState)
            checkbox.ThreeState = threeState;
        if (checkbox.Enabled != enabled)
            checkbox.Enabled = enabled;
    }

    /// <summary>
    /// A radio button is checked only when value and enabled are both true. The enabled argument is
    /// not applied to the control's Enabled property.
    /// </summary>
    internal static void ApplyRadioState(RadioButton radioButton, bool value, bool enabled)
    {
        bool _checked = (value && enabled);
        if (radioButton.Checked != _checked)
            radioButton.Checked = _checked;
    }
    #endregion ButtonHelpers

    #region ComboBox Text Helper
    /// <summary>
    /// When enabled, the text is applied and then read back. If the control's Text does not read
    /// back as the requested text, or the control is disabled, the text is cleared and the
    /// selection is removed.
    /// </summary>
    internal static void ApplyComboText(ListControl control, string text, bool enabled)
    {
        bool clear = !enabled;
        if (enabled)
        {
            if (!String.Equals(control.Text, text))
                control.Text = text;
            clear = !String.Equals(control.Text, text);
        }
        // The cleared state is an empty text with SelectedIndex -1, with each property written
        // only when it is not already in that state.
        if (clear)
        {
            if (!String.Equals(control.Text, ""))
                control.Text = "";
            if (control.SelectedIndex != -1)
                control.SelectedIndex = -1;
        }
    }
    #endregion ComboBox Text Helpers

    #region Form Helpers
    /// <summary>
    /// The button set is cast directly to MessageBoxButtons, and the result from DialogResult to
    /// DialogChoice, so the numeric values of these enums must match. The icon is always the
    /// exclamation icon.
    /// </summary>
    internal static DialogChoice ShowMessageBox(string message, string caption, LookupOptions buttons)
    {
        return (DialogChoice)MessageBox.Show(message, caption, (MessageBoxButtons)buttons, MessageBoxIcon.Exclamation);
    }

    /// <summary>
    /// Caption, buttons, icon and default button all come from the object, and the user's choice is
    /// stored back on it with SetResult before it is returned.
    /// </summary>
    internal static DialogChoice ShowReportableException(LookupName sgex)
    {
        DialogChoice result = ShowMessageBoxFull(null, sgex.Message, sgex.GetCaption(), sgex.GetButtons(), sgex.GetIcon(), sgex.GetDefaultButton());
        sgex.SetResult(result);
        return result;
    }

    /// <summary>
    /// A null or empty exception message is replaced with "General Exception." so the box never
    /// appears without text.
    /// </summary>
    internal static DialogChoice ShowExceptionMessage(Exception e)
    {
        string msg = e.Message;
        if (msg == null || msg.Length == 0)
            msg = "General Exception.";
        return ShowErrorMessage(msg);
    }

    /// <summary>
    /// The error helpers differ only in owner and caption: a null owner, and "SpreadsheetGear" when
    /// no caption is given. All of them end in ShowErrorMessageOwnedTitled.
    /// </summary>
    internal static DialogChoice ShowErrorMessage(string msg)
    {
        return ShowErrorMessageOwnedTitled(null, msg, "SpreadsheetGear");
    }

    internal static DialogChoice ShowErrorMessageTitled(string msg, string caption)
    {
        return ShowErrorMessageOwnedTitled(null, msg, caption);
    }

    internal static DialogChoice ShowErrorMessageOwned(IWin32Window dialogOwner, string msg)
    {
        return ShowErrorMessageOwnedTitled(dialogOwner, msg, "SpreadsheetGear");
    }

    /// <summary>
    /// Always an error icon with a single OK button and the first button as default.
    /// </summary>
    internal static DialogChoice ShowErrorMessageOwnedTitled(IWin32Window dialogOwner, string msg, string caption)
    {
        return ShowMessageBoxFull(dialogOwner, msg, caption, LookupOptions.OK, MessageIcon.Error, DefaultButton.Button1);
    }

    /// <summary>
    /// The owner may be null. Buttons, icon and default button are cast straight to the MessageBox
    /// enums, so their numeric values must match.
    /// </summary>
    internal static DialogChoice ShowMessageBoxFull(IWin32Window dialogOwner, string msg, string caption, LookupOptions buttons, MessageIcon icon, DefaultButton defaultButton)
    {
        return (DialogChoice)MessageBox.Show(dialogOwner, msg, caption, (MessageBoxButtons)buttons, (MessageBoxIcon)icon, (MessageBoxDefaultButton)defaultButton);
    }
    #endregion Form Helper

    /// <summary>
    /// Moves one step in a grid stored as position = outsideDir * dirLast + inAxis, where
    /// outsideDir runs from 0 to posLast - 1 and inAxis from 0 to dirLast - 1. moveForward steps
    /// outsideDir and carries into inAxis on wrap; otherwise inAxis steps and carries into
    /// outsideDir. reverseWrap chooses increasing steps, otherwise decreasing. Both coordinates
    /// wrap, so the result always stays inside the grid.
    /// </summary>
    internal static int WrapCellIndex(int position, int posLast, int dirLast, bool moveForward, bool reverseWrap)
    {
        // Example with dirLast 3 and posLast 4: position 5 splits into outsideDir 1 and inAxis 2.
        int outsideDir = position / dirLast;
        int inAxis = position % dirLast;
        int outsideDirLastMinus1 = posLast - 1;
        int insideDirLastMinus1 = dirLast - 1;
        // From position 5, increasing gives outsideDir 2 and position 8; decreasing gives
        // outsideDir 0 and position 2. From position 2, decreasing wraps outsideDir to 3 and
        // carries inAxis down to 1, giving position 10.
        if (moveForward)
        {
            if (reverseWrap)
            {
                outsideDir++;
                if (outsideDir > outsideDirLastMinus1)
                {
                    outsideDir = 0;
                    inAxis++;
                    if (inAxis > insideDirLastMinus1)
                        inAxis = 0;
                }
            }
            else
            {
                outsideDir--;
                if (outsideDir < 0)
                {
                    outsideDir = outsideDirLastMinus1;
                    inAxis--;
                    if (inAxis < 0)
                        inAxis = insideDirLastMinus1;
                }
            }
        }
        else
        {
            // From position 5, increasing inAxis passes 2, so it wraps to 0 and outsideDir becomes
            // 2, giving position 6. Decreasing gives inAxis 1 and position 4.
            if (reverseWrap)
            {
                inAxis++;
                if (inAxis > insideDirLastMinus1)
                {
                    inAxis = 0;
                    outsideDir++;
                    if (outsideDir > outsideDirLastMinus1)
                        outsideDir = 0;
                }
            }
            else
            {
                inAxis--;
                if (inAxis < 0)
                {
                    inAxis = insideDirLastMinus1;
                    outsideDir--;
                    if (outsideDir < 0)
                        outsideDir = outsideDirLastMinus1;
                }
            }
        }
        // The two coordinates are combined with the same formula used to split them above.
        position = outsideDir * dirLast + inAxis;
        return position;
    }

    #region Convert StringCollection <-> List<string>

    /// <summary>
    /// Copies the strings in order into a list whose capacity is set to the collection's size.
    /// </summary>
    internal static List<string> ToStringList(StringCollection sc)
    {
        List<string> list = new List<string>(sc.Count);
        for (int i = 0; i < sc.Count; i++)
            list.Add(sc[i]);
        return list;
    }

    /// <summary>
    /// The inverse copy, keeping order; an empty list gives an empty collection.
    /// </summary>
    internal static StringCollection ToStringCollection(List<string> arrayList)
    {
        StringCollection sc = new StringCollection();
        for (int i = 0; i < arrayList.Count; i++)
            sc.Add(arrayList[i]);
        return sc;
    }

    #endregion Convert StringCollection <-> List<string>
}
