using System;
using System.Collections.Generic;
using SpreadsheetGear.Shapes;

/// <summary>
/// The pointer tool a worksheet view falls back to inside a pane: a drag spans a band, and on
/// release the shapes lying wholly inside the band become the shape selection (a click with no
/// band only clears it). Reset drops a band in progress.
/// </summary>
internal abstract class SelectToolBase : WorksheetContextBase
{
	private bool tracking;
	private int startX;
	private int startY;
	private int endX;
	private int endY;

	internal SelectToolBase(WindowInteractionBase interaction, ShapeOwner owner)
		: base(interaction, owner)
	{
	}

	internal override bool IsApplicable(InputEventArgs args)
	{
		return GetOwner().HitPane() != null;
	}

	internal override void FindTargetTool(InputEventArgs args, out SheetToolBase next)
	{
		next = null;
		tracking = HasActiveSelection();
		startX = endX = args.X();
		startY = endY = args.Y();
	}

	internal override void OnPointerDown(InputEventArgs args)
	{
		if (tracking)
		{
			endX = args.X();
			endY = args.Y();
		}
	}

	internal override void TryHandleClick(InputEventArgs args, out SheetToolBase next)
	{
		next = null;
		if (!tracking)
		{
			return;
		}
		tracking = false;
		endX = args.X();
		endY = args.Y();
		ShapeHost host = GetOwner();
		CellBounds band = CellBounds.ᜀ(Math.Min(startX, endX), Math.Min(startY, endY), Math.Max(startX, endX), Math.Max(startY, endY));
		List<IShape> selected = new List<IShape>();
		WorksheetPane pane = GetOwner().HitPane();
		if (pane != null && !band.IsEmpty())
		{
			ShapeBase.ShapeCommand shapes = pane.GetRenderTarget();
			for (int i = 0; i < shapes.Count; i++)
			{
				ShapeBase element = shapes.ItemAt(i);
				if (element.Left >= band.Left() && element.Top >= band.Top() && element.Left + element.Width <= band.Right() && element.Top + element.Height <= band.Bottom())
				{
					selected.Add(element.Shape);
				}
			}
		}
		IShapeRange range = selected.Count == 0 ? null : AutoShapeGeometry.GetShapeRangeFromList(host.Shapes(), selected);
		host.SetShapeSelection(range, true);
		host.RefreshViewport(UpdateFlags.Invalidate);
	}

	internal override void OnDeactivate()
	{
		this.Reset();
	}

	/// <summary>
	/// Drops a band in progress.
	/// </summary>
	internal void Reset()
	{
		tracking = false;
		startX = startY = endX = endY = 0;
	}
}
