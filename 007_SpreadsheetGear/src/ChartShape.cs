/*
 * Represents a chart shape in the pane by handing sizing, painting, release and change marking to
 * a ChartController it creates for itself. The chart counts as activated only while the view's
 * selection model matches its chart, and that selection then also serves as the IChartHost
 * options. With custom metrics, Describe reports just the plot area, moved into pane coordinates,
 * instead of the whole bounds.
 */
using System;
using SpreadsheetGear.Shapes;
using SpreadsheetGear.Charts;

internal class ChartShape : ShapeBase, IChartHost
{
	private ChartController controller;

	internal ChartShape (ShapeBase.ShapeCommand owner) : base(owner)
	{
		this.controller = new ChartController (this);
	}

	internal IChart Layout {get {return Shape.Chart;}}
	internal ChartController Controller {get {return this.controller;}}

	internal AxisSettings.ChartLayout ChartData
	{
		get
		{
			SelectionModel context = Context;
			// Null when there is no selection model or it belongs to another chart, so IsActivated
			// is false in both cases.
			if (context != null && context.MatchesChart (this.Layout))
				return context.Chart.GetSelection();
			return null;
		}
	}

	/// <summary>
	/// The chart is activated while the view's selection is inside it (its layout is in use).
	/// </summary>
	internal bool IsActivated()
	{
		return this.ChartData != null;
	}

	/// <summary>
	/// A locked chart on a protected sheet cannot be selected into.
	/// </summary>
	internal bool IsLocked()
	{
		bool locked, textLocked;
		AutoShapeGeometry.GetLockState (this.Shape.TopLeftCell.Worksheet, this.Shape, out locked, out textLocked);
		return locked;
	}

	/// <summary>
	/// Where the chart's own coordinates start in the pane.
	/// </summary>
	internal int GetOffsetX()
	{
		return this.Left;
	}

	internal int GetOffsetY()
	{
		return this.Top;
	}

	internal override void Release()
	{
		this.controller.Release();
	}

	internal override void Describe (BrushStyle style)
	{
		ChartController.ChartMetrics metrics = this.Controller.GetMetrics();
		if (metrics.IsCustom)
		{
			style.SetSuppressed (this.IsFillSuppressed);
			if (metrics.HasPlotArea)
			{
				CellBounds plotBounds = this.controller.GetPlotBounds();
				// The controller gives plot bounds relative to the chart, so they are shifted by
				// the element's Left and Top before being reported.
				plotBounds.Offset (this.Left, this.Top);
				style.AddLocation (plotBounds, UpdateFlags2.Rectangle);
			}
		}
		else
		{
			base.Describe (style);
		}
	}

	internal override bool HitTest (int x, int y)
	{
		return this.Bounds.Contains (x, y);
	}

	internal override void AttachShape (IShape shape)
	{
		base.AttachShape (shape);
		// A newly attached shape marks every view option dirty, so the controller lays the chart
		// out from scratch.
		this.ControllerLayout.MarkDirty (ViewOptions.AllOptions);
	}

	internal override void NotifyChange (ViewOptions options)
	{
		this.ControllerLayout.MarkDirty (options);
	}

	internal override void DrawContent (ShapeRenderer renderer)
	{
		this.controller.Paint (renderer);
	}

	internal override void SetRect (CellBounds location)
	{
		base.SetRect (location);
		// The base call runs first so Bounds already holds the new rectangle when the controller
		// is resized to match it.
		this.controller.SetSize (location.Width(), location.Height());
	}

	private ChangeTracker ControllerLayout
	{
		get {return this.controller.GetLayout();}
	}

	IChart IChartHost.Chart
	{
		get {return this.Layout;}
	}

	AxisSettings.ChartLayout IChartHost.ChartOptions
	{
		get {return this.ChartData;}
	}
}
