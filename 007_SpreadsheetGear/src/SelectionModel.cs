/*
 * Keeps the ordered list of selected shapes, plus an enabled switch that gates chart-specific
 * behaviour. Chart behaviour applies only when the selection is enabled and holds exactly one
 * shape with a chart; that chart's own sub-selection is cleared before the list changes. First,
 * Last and Chart index the list directly, so callers must check HasShapes or IsSingle first.
 */
using SpreadsheetGear.Charts;
using SpreadsheetGear.Shapes;
using System;
using System.Collections.Generic;

internal class SelectionModel {
    private List<IShape> shapes;

    private bool enabled;

    internal SelectionModel() {
        shapes = new List<IShape>();
        enabled = true;
    }

    internal int Count {
        get { return shapes.Count; }
    }

    /// <summary>
    /// Throws ArgumentOutOfRangeException on an empty selection; Last behaves the same way.
    /// </summary>
    internal IShape First {
        get { return shapes[0]; }
    }

    internal bool HasShapes {
        get { return Count > 0; }
    }

    internal bool IsSingle {
        get { return Count == 1; }
    }

    /// <summary>
    /// Turning Enabled off makes this false even for a selected chart, which also disables
    /// MatchesChart and the clearing of the chart's own sub-selection.
    /// </summary>
    internal bool IsSingleChart {
        get {
            if (enabled && IsSingle) {
                return First.HasChart;
            }
            return false;
        }
    }

    internal bool MatchesChart(IChart chart) {
        if (IsSingleChart && object.ReferenceEquals(Chart, chart)) {
            return true;
        }
        return false;
    }

    internal IShape Last {
        get { return shapes[Count - 1]; }
    }

    internal string DisplayName {
        get {
            if (Count == 1) {
                if (IsSingleChart) {
                    return "";
                }
                return "";
            }
            return "";
        }
    }

    internal string Name {
        get {
            if (Count == 1) {
                if (IsSingleChart) {
                    // For a chart, the name comes from the chart's current sub-selection and not
                    // from the shape, so it changes as the user selects inside the chart.
                    return TextResource.GetString(Chart.GetSelection().GetNameId());
                }
                return First.Name;
            }
            return "";
        }
    }

    internal List<IShape> ShapeList {
        get { return shapes; }
    }

    /// <summary>
    /// Casts the first shape's chart to AxisSettings, so it throws for an empty selection or a
    /// chart of another implementation.
    /// </summary>
    internal AxisSettings Chart {
        get { return (AxisSettings)First.Chart; }
    }

    internal bool Enabled {
        get { return enabled; }
        set { enabled = value; }
    }

    internal void Add(IShape shape) {
        shapes.Add(shape);
    }

    /// <summary>
    /// Appends without checking for duplicates, so a shape already selected is added again; Add
    /// behaves the same way.
    /// </summary>
    internal void AddRange(IShapeRange range) {
        for (int i = 0; i < range.Count; i++) {
            shapes.Add(range[i]);
        }
    }

    /// <summary>
    /// The chart sub-selection is cleared before the list is emptied, because ClearChartSelection
    /// reads the current first shape. The return value tells whether anything had been selected.
    /// </summary>
    internal bool Flush(bool closePopUps) {
        ClearChartSelection();
        if (closePopUps) {
            for (int i = 0; i < shapes.Count; i++) {
                AutoShapeGeometry.SetPopUpState(shapes[i], DrawingContainer.ShapeImpl.ChangeKind.Value0);
            }
        }
        bool result = Count > 0;
        shapes.Clear();
        return result;
    }

    /// <summary>
    /// The chart sub-selection is cleared and the pop-up closed even when the shape is not in the
    /// list. Removal uses the list's default equality and removes only the first match.
    /// </summary>
    internal bool Remove(IShape shape, bool closePopUp) {
        ClearChartSelection();
        if (closePopUp) {
            AutoShapeGeometry.SetPopUpState(shape, DrawingContainer.ShapeImpl.ChangeKind.Value0);
        }
        return shapes.Remove(shape);
    }

    internal bool Contains(IShape shape) {
        return shapes.Contains(shape);
    }

    /// <summary>
    /// Returns false and leaves pop-ups alone when the only selected shape is already this one (by
    /// reference), so reselecting the same shape closes nothing.
    /// </summary>
    internal bool SetSingle(IShape shape, bool closePopUps) {
        bool changed = Count != 1 || !object.ReferenceEquals(shapes[0], shape);
        if (changed) {
            Flush(closePopUps);
            shapes.Add(shape);
        }
        return changed;
    }

    private void ClearChartSelection() {
        if (IsSingleChart) {
            Chart.GetSelection().Clear();
        }
    }
}
