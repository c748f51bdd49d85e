using System.Collections.Generic;
using SpreadsheetGear.Shapes;

/// <summary>
/// What the shape tools of a worksheet view need from the sheet's view model: the shapes and
/// their selection, where a shape lies in pixels, and moving shapes by a drag.
/// </summary>
internal interface ShapeHost
{
	void CommitSelection();
	void TrackPaneAt(int x, int y);
	void ScrollToRevealCell(int x, int y);
	ShapeBase FindShapeOwner(IShape shape);
	void ClearTrackedPane();
	TextMetrics AcquireMetrics();
	void ReleaseMetrics();
	CellBounds GetShapeBounds(IShape shape, int paneIndex, out int cellIndex);
	List<ShapeSnapshot> CaptureSnapshots(IShapeRange shapes);
	void GetLockState(IShape shape, out bool locked, out bool sheetProtected);
	IShapeRange ShapeSelection();
	IShapes Shapes();
	bool MoveShapes(IShapeRange shapes, List<ShapeSnapshot> snapshots, int leftDelta, int topDelta, int rightDelta, int bottomDelta, MoveOptions options);
	void SetShapeSelection(IShapeRange shapes, bool raiseEvents);
	void ScrollShapeIntoView(IShape shape);
	void RefreshViewport(UpdateFlags update);
}

/// <summary>
/// A shape as a drag started: its edges in view pixels, and its position in points and flips as
/// the shape held them, so an edge the drag does not move keeps its exact value.
/// </summary>
internal class ShapeSnapshot
{
	private readonly int left;
	private readonly int top;
	private readonly int right;
	private readonly int bottom;
	private readonly double leftPoints;
	private readonly double topPoints;
	private readonly double rightPoints;
	private readonly double bottomPoints;
	private readonly bool horizontalFlip;
	private readonly bool verticalFlip;

	internal ShapeSnapshot(IShape shape, int left, int top, int right, int bottom)
	{
		this.left = left;
		this.top = top;
		this.right = right;
		this.bottom = bottom;
		leftPoints = shape.Left;
		topPoints = shape.Top;
		rightPoints = shape.Left + shape.Width;
		bottomPoints = shape.Top + shape.Height;
		horizontalFlip = shape.HorizontalFlip;
		verticalFlip = shape.VerticalFlip;
	}

	internal int Left() { return left; }
	internal int Top() { return top; }
	internal int Right() { return right; }
	internal int Bottom() { return bottom; }
	internal double LeftPoints() { return leftPoints; }
	internal double TopPoints() { return topPoints; }
	internal double RightPoints() { return rightPoints; }
	internal double BottomPoints() { return bottomPoints; }
	internal bool HorizontalFlip() { return horizontalFlip; }
	internal bool VerticalFlip() { return verticalFlip; }
}
