/*
 * Draws a sheet's shapes in two layers: ShapeBase is one element bound to an IShape, holding its
 * pane rectangle, a clip rectangle and dirty, selection and visited flags, and the nested
 * ShapeCommand owns the ordered list of elements for one host. Prepare, Layout and Paint all run
 * Refresh, which reads the host's display flags: Flag3 clears and rebuilds the list, Flag2
 * rebuilds and then drops elements that were not revisited, and otherwise existing elements are
 * simply prepared again. Rebuild resets the insertion index and the chart and control flags, and
 * it exposes the renderer as CurrentContext only while Host.Flush runs. Paint draws the elements
 * in list order with a popped-up one last, and hit testing walks the list backwards so the topmost
 * element wins.
 */
using System;
using System.Collections.Generic;
using SpreadsheetGear;
using SpreadsheetGear.Shapes;

internal abstract class ShapeBase : UIElement.RendererBase
{
	private ShapeCommand owner;
	private IShape shape;
	private ShapeType shapeType;
	private CellBounds location;
	/// <summary>
	/// Clip rectangle set through SetPreviousBounds; Paint clips to it only when the location
	/// extends past it.
	/// </summary>
	private CellBounds absoluteLocation;
	/// <summary>
	/// Serves as a visited mark: CreateElement sets it, and Refresh clears it before a Flag2
	/// rebuild so elements left unmarked can be removed.
	/// </summary>
	private bool isClipped;
	private bool needsUpdate;
	private bool needsRedraw;
	private bool fillVisible;
	private int lineWidth;
	private bool selected;
	private bool attached;

	internal abstract void Release();
	internal abstract bool HitTest(int x, int y);
	internal abstract void DrawContent(ShapeRenderer renderer);

	internal ShapeBase (ShapeCommand owner)
	{
		this.owner = owner;
	}

	internal CellBounds Bounds {get {return location;}}
	/// <summary>
	/// Drawing happens after Paint has moved the renderer offset to Left and Top, so brushes are
	/// built on this origin-based rectangle.
	/// </summary>
	internal CellBounds ZeroBasedBounds {get {return new CellBounds (0, 0, Width, Height);}}
	internal int Left {get {return location.Left();}}
	internal int Top {get {return location.Top();}}
	internal int Width {get {return location.Width();}}
	internal int Height {get {return location.Height();}}
	internal int OffsetX {get {return location.OffsetX;}}
	internal int OffsetY {get {return location.OffsetY;}}

	internal bool FillVisible
	{
		get {return fillVisible;}
		set {fillVisible = value;}
	}

	internal bool HasText {get {return ShapeInterop.HasText;}}
	internal bool HorizontalFlip {get {return Shape.HorizontalFlip;}}

	internal bool NeedsUpdate
	{
		get {return needsUpdate;}
		set {needsUpdate = value;}
	}

	internal bool NeedsRedraw
	{
		get {return needsRedraw;}
		set {needsRedraw = value;}
	}

	internal virtual bool IsFillSuppressed {get {return false;}}
	internal int LineWidth {get {return lineWidth;}}
	internal float Rotation {get {return 0f;}}
	internal SelectionModel Context {get {return owner.GetContext();}}
	internal IShape Shape {get {return shape;}}
	internal IShape GetShape() {return shape;}
	/// <summary>
	/// The cast throws InvalidCastException for any other IShape implementation, and HasText,
	/// TopLevelShape and the worksheet lookup all depend on it.
	/// </summary>
	internal DrawingContainer.ShapeImpl ShapeInterop {get {return (DrawingContainer.ShapeImpl)Shape;}}
	internal ShapeCommand Owner {get {return owner;}}
	internal ShapeType ShapeType {get {return shapeType;}}
	internal ShapeType GetShapeType() {return shapeType;}

	/// <summary>
	/// The element is drawn as selected (its shape is in the view's shape selection).
	/// </summary>
	internal bool IsSelected {get {return selected;}}
	internal void SetSelected (bool value) {selected = value;}

	/// <summary>
	/// The element is in its layer's list and drawn with it.
	/// </summary>
	internal new bool IsAttached {get {return attached;}}
	internal new void SetAttached (bool value) {attached = value;}

	/// <summary>
	/// The element's drawing is out of date: the renderer lets go of it.
	/// </summary>
	internal void Invalidate (ShapeRenderer renderer, LinePaintMode mode)
	{
		ReleaseResources (renderer, mode);
	}

	internal ITextFrame TextFrame
	{
		get
		{
			if (!HasText) return null;
			return Shape.TextFrame;
		}
	}

	internal IShape TopLevelShape {get {return ShapeInterop.TopLevelShape;}}
	internal override ElementKind Category {get {return ElementKind.Shape;}}
	internal bool VerticalFlip {get {return Shape.VerticalFlip;}}

	internal bool IsClipped
	{
		get {return isClipped;}
		set {isClipped = value;}
	}

	internal IWorkbookSet WorkbookSet {get {return Shape.Sheet.WorkbookSet;}}

	internal void RefreshState()
	{
		bool needsUpdate, needsRedraw;
		// Called after each element is painted; the host's verdict for the shape is stored for
		// later checks such as RefreshPending.
		Owner.Host.Inspect (Shape, out needsUpdate, out needsRedraw);
		this.NeedsUpdate = needsUpdate;
		this.NeedsRedraw = needsRedraw;
	}

	internal void RefreshPending()
	{
		// An element with a pending update is never shown as selected, even when the selection
		// contains its shape.
		SetSelected (!NeedsUpdate && owner.GetContext().Contains (Shape));
	}

	protected TextMetrics ResolveWorksheet
	{
		get
		{
			TextMetrics textMetrics = Owner.CurrentWorksheet;
			// Prefers the metrics of the renderer set as the owner's CurrentContext, which exists
			// only during Rebuild, and otherwise falls back to the shape's own worksheet.
			if (textMetrics == null) textMetrics = ShapeInterop.Worksheet.GetTextMetrics();
			return textMetrics;
		}
	}

	protected ChartItem ApplyFill (ShapeRenderer renderer)
	{
		IFillFormat fillFormat = Shape.Fill;
		// The fill's visibility is recorded as a side effect, so FillVisible reflects the last
		// brush that was built.
		this.fillVisible = fillFormat.Visible;
		return renderer.CreatePatternBrush (fillFormat, this.ZeroBasedBounds, true, true, false);
	}

	protected ChartItem ApplyFillWith (ShapeRenderer renderer, ShapeFormatting formatting)
	{
		IFillFormat fillFormat = Shape.Fill;
		this.fillVisible = fillFormat.Visible;
		return renderer.CreateFillBrushStyled (fillFormat, formatting);
	}

	protected LineFormat ApplyLine (ShapeRenderer renderer)
	{
		ILineFormat lineFormat = Shape.Line;
		LineFormat lineStyle = renderer.CreatePenFromLine (lineFormat);
		// Without a pen the width is 0; otherwise the float width is truncated, so 2.75 becomes 2.
		this.lineWidth = ( lineStyle != null ? (int)lineStyle.PenWidth() : 0 );
		return lineStyle;
	}

	internal virtual void Describe (BrushStyle style)
	{
		style.SetSuppressed (this.IsFillSuppressed);
		if (shapeType == ShapeType.Line)
		{
			// A line is reported by two opposite corners: when both flips agree (neither or both),
			// it runs from top-left to bottom-right, whereas a single flip, say horizontal only,
			// gives bottom-left to top-right.
			if (this.VerticalFlip == this.HorizontalFlip)
				style.AddLocation (location, UpdateFlags2.TopLeft | UpdateFlags2.BottomRight);
			else
				style.AddLocation (location, UpdateFlags2.BottomLeft | UpdateFlags2.TopRight);
		}
		else
		{
			style.AddLocation (location, UpdateFlags2.Rectangle);
		}
	}

	internal void DescribeShallow (BrushStyle style)
	{
		style.SetSuppressed (this.IsFillSuppressed);
		// Skips the line corner handling and passes no update flags.
		style.AddLocation (location);
	}

	internal virtual void AttachShape (IShape shape)
	{
		this.shape     = shape;
		// Must run before Describe, because Describe relies on the cached shape type.
		this.shapeType = shape.Type;
		this.attached  = true;
	}

	internal virtual void NotifyChange (ViewOptions options) {}
	internal virtual void Prepare (ShapeRenderer renderer, DisplayFlags flags) {}
	internal virtual void SetRect (CellBounds location) {this.location = location;}
	internal virtual void SetPreviousBounds (CellBounds absoluteLocation) {this.absoluteLocation = absoluteLocation;}
	internal virtual void Notify (IOptionsProvider provider) {}
	internal virtual bool IsOverlapping() {return false;}

	internal override void Paint (ShapeRenderer renderer)
	{
		Validate (renderer);
		BeginDraw (renderer, true);
		OnBeforeDraw (renderer);
		// The clip is set only when needed and removed before EndDraw; the offset is applied so
		// DrawContent works in element coordinates, and then it is undone with the negated values.
		bool clip = CellBounds.Exceeds (location, absoluteLocation);
		if (clip) renderer.ClipTo (absoluteLocation);
		renderer.SetOffset (Left, Top, false);
		this.DrawContent (renderer);
		renderer.SetOffset (-Left, -Top, false);
		if (clip) renderer.ResetClip();
		EndDraw (renderer, true);
	}

	protected virtual void OnBeforeDraw (ShapeRenderer renderer) {}

	[System.Reflection.DefaultMember("Item")]
	internal class ShapeCommand : UIElement.RendererBase
	{
		private readonly List<ShapeBase> drawingObjectsList;
		private readonly IShapeHost drawable;
		private readonly ElementIndex elementIndex;
		private readonly ShapeLayer overlay;
		private CellBounds location;
		private ShapeRenderer renderer;
		private bool containsChart;
		private bool containsControl;
		/// <summary>
		/// True from construction until ResetInitialized is assigned.
		/// </summary>
		private bool shapesLocationNeedsUpdating;
		/// <summary>
		/// Position for the next new element during a rebuild, and the count of elements handled
		/// since Rebuild set it to 0; Refresh compares Count with it to tell whether stale elements
		/// remain.
		/// </summary>
		private int virtualIndex;

		internal ShapeCommand (IShapeHost drawable)
		{
			this.drawable = drawable;
			this.drawingObjectsList = new List<ShapeBase>();
			elementIndex = new ElementIndex (this);
			overlay = new ShapeLayer (drawable as PaneModel);
			shapesLocationNeedsUpdating = true;
		}

		/// <summary>
		/// The marks drawn over the cells after the shapes (the comment indicators).
		/// </summary>
		internal ShapeLayer GetOverlay () {return overlay;}

		/// <summary>
		/// Brings the elements up to date with the sheet's shapes before the paint steps.
		/// </summary>
		internal override void Prepare (ShapeRenderer renderer)
		{
			Refresh (renderer);
		}

		internal void Layout (ShapeRenderer renderer)
		{
			Refresh (renderer);
		}

		internal ShapeBase FindShape (IShape shape)
		{
			return FindElement (shape);
		}

		internal int Count {get {return drawingObjectsList.Count;}}
		internal ShapeBase ItemAt (int index) {return drawingObjectsList[index];}

		internal CellBounds GetCurrentBounds()
		{
			CellBounds bounds = location;
			if( shapesLocationNeedsUpdating )
			{
				// While the flag is set, the bounds are inset one pixel at the top-left, so
				// (10,20,100,50) becomes (11,21,99,49) and the right and bottom edges stay put.
				bounds.X(bounds.X() + 1);
				bounds.Y(bounds.Y() + 1);
				bounds.Width(bounds.Width() - 1);
				bounds.Height(bounds.Height() - 1);
			}
			return bounds;
		}

		internal TextMetrics CurrentWorksheet
		{
			get
			{
				if (CurrentContext == null) return null;
				return CurrentContext.GetOwner();
			}
		}

		internal ShapeRenderer CurrentContext {get {return renderer;}}
		internal bool HasChart() {return this.containsChart;}
		internal bool HasFormControl() {return this.containsControl;}
		internal int RectLeft() {return location.Left();}
		internal int RectTop() {return location.Top();}
		internal int RectWidth {get {return location.Width();}}
		internal int RectHeight {get {return location.Height();}}
		internal SelectionModel GetContext() {return drawable.GetBounds();}
		internal ElementIndex Index {get {return elementIndex;}}
		internal IShapeHost Host {get {return drawable;}}

		internal bool ResetInitialized
		{
			// Assigning either true or false clears the flag.
			set {shapesLocationNeedsUpdating = false;}
		}

		internal ShapeBase CreateElement (IShape shape, CellBounds newLocation, CellBounds newAbsoluteLocation)
		{
			DisplayFlags flags = Host.GetFlags (false);
			DrawingContainer.ShapeImpl shapeImpl = (DrawingContainer.ShapeImpl)shape;
			// Unsupported shapes, and locked objects the host does not contain, get no element,
			// and null is returned before anything changes.
			if (!AutoShapeGeometry.IsSupportedShape (shape)) return null;
			if (AutoShapeGeometry.IsLockedObject (shape) && !Host.Contains (shape)) return null;

			ShapeType shapeType = shape.Type;
			bool rebuilding = ((flags & DisplayFlags.Flag3) != 0);
			// With Flag3 set no lookup is made, so each call makes a new element and appends it;
			// otherwise the element already bound to the same shape object is reused.
			ShapeBase newDrawingObject = rebuilding ? null : FindElement (shape);
			bool isNew = newDrawingObject == null;

			if( isNew )
			{
				// The host gets the first chance to supply an element, and the switch is only a
				// fallback by type; the types listed with a bare break, and any type not listed,
				// end up returning null.
				newDrawingObject = Host.Attach (this, shape);
				if( newDrawingObject == null )
				{
					switch (shapeType)
					{
						case ShapeType.Callout:
						case ShapeType.Canvas:
						case ShapeType.Diagram:
						case ShapeType.EmbeddedOLEObject:
						case ShapeType.FreeForm:
							break;
						case ShapeType.AutoShape:
							newDrawingObject = new ShapeDrawing (this);
							break;
						case ShapeType.Chart:
							newDrawingObject = new ChartShape (this);
							break;
						case ShapeType.Group:
							newDrawingObject = new NullShapeHandler (this);
							break;
						case ShapeType.Comment:
						case ShapeType.Line:
						case ShapeType.Picture:
						case ShapeType.TextBox:
							newDrawingObject = new ShapeDrawing (this);
							break;
						case ShapeType.FormControl:
							newDrawingObject = Host.Detach (this, shape);
							break;
					}
				}
			}
			if( newDrawingObject == null )
				return null;

			if( isNew )
			{
				newDrawingObject.AttachShape (shape);
				if (rebuilding)
					drawingObjectsList.Add (newDrawingObject);
				else
					drawingObjectsList.Insert (virtualIndex, newDrawingObject);
				// A new element is prepared with every flag instead of only the host's current
				// ones.
				flags = DisplayFlags.All;
			}

			newDrawingObject.Prepare (CurrentContext, flags);
			// Locations arrive relative to the layer and are shifted by the layer's left and top
			// into pane coordinates.
			newLocation.Offset (RectLeft(), RectTop());
			newAbsoluteLocation.Offset (RectLeft(), RectTop());
			newDrawingObject.SetRect (newLocation);
			newDrawingObject.SetPreviousBounds (newAbsoluteLocation);
			// Marks the element as visited for the Flag2 sweep in Refresh.
			newDrawingObject.IsClipped = true;
			virtualIndex++;

			// These flags are only ever set here, and Rebuild clears them again.
			switch (shapeType)
			{
				case ShapeType.Chart:
					this.containsChart = true;
					break;
				case ShapeType.FormControl:
					this.containsControl = true;
					break;
			}

			return newDrawingObject;
		}

		internal void Refresh (ShapeRenderer renderer)
		{
			CalcEngine calcEngine = renderer.GetOwner().Workbook();
			// Calculation stays suspended during the refresh, and the mode returned here is
			// restored at the end.
			Calculation calculation = calcEngine.SuspendCalculation();
			Validate (renderer);
			BeginDraw (renderer, false);
			DisplayFlags flags = Host.GetFlags (true);
			if (flags != 0)
			{
				// Flag3 takes precedence over Flag2 when both are set.
				if ((flags & DisplayFlags.Flag3) != 0)
				{
					Reset (renderer, false);
					Rebuild (renderer);
				}
				else if ((flags & DisplayFlags.Flag2) != 0)
				{
					for (int i = 0; i < Count; i++)
						drawingObjectsList[i].IsClipped = false;
					Rebuild (renderer);
					// With more elements than were revisited, the list is walked backwards so
					// removals do not shift entries still to be checked; for example, 5 elements
					// with 3 revisited leaves 2 to release, erase and remove.
					if (Count > virtualIndex)
					{
						int index = Count;
						while (index-- > 0)
						{
							ShapeBase drawingObject = drawingObjectsList[index];
							if (!drawingObject.IsClipped)
							{
								drawingObject.Release();
								drawingObject.Invalidate (renderer, LinePaintMode.Erase);
								drawingObjectsList.Remove (drawingObject);
							}
						}
					}
				}
				else
				{
					for (int i = 0; i < Count; i++)
						drawingObjectsList[i].Prepare (renderer, flags);
				}
				Host.SetFlags (DisplayFlags.All);
			}
			ViewOptions options = Host.GetSource();
			if (options != 0)
			{
				// Ordinary shapes ignore NotifyChange, so option changes are only passed on when
				// the layer holds a chart.
				if (HasChart())
				{
					for (int i = 0; i < Count; i++)
						drawingObjectsList[i].NotifyChange (options);
				}
				Host.Attach (ViewOptions.AllOptions);
			}
			EndDraw (renderer, false);
			calcEngine.SetCalculationMode (calculation);
		}

		internal void Reset (ShapeRenderer renderer, bool flush)
		{
			if (renderer != null)
			{
				// BeginDraw and EndDraw wrap the flush only when asked; Refresh passes false
				// because it is already inside its own BeginDraw.
				if (flush) BeginDraw (renderer, false);
				renderer.Flush();
				if (flush) EndDraw (renderer, false);
			}
			int index = Count;
			// Each element is released and marked detached, last first, before the list is
			// emptied.
			while (index-- > 0)
			{
				ShapeBase drawingObject = drawingObjectsList[index];
				drawingObject.Release();
				drawingObject.SetAttached (false);
			}
			drawingObjectsList.Clear();
		}

		internal ShapeBase FindElement (IShape shapeFind)
		{
			for (int i = 0; i < Count; i++)
			{
				ShapeBase drawingObject = drawingObjectsList[i];
				// Matches by object identity, so a different IShape object for the same shape is
				// not found.
				if (ReferenceEquals(drawingObject.Shape, shapeFind)) return drawingObject;
			}
			return null;
		}

		internal ShapeBase HitTestAt (int x, int y)
		{
			// There are no hits while a rebuild flag is set or the point lies outside the layer;
			// the last-drawn element is tested first.
			if (!IsSuspended && location.Contains(x, y))
			{
				int index = Count;
				while (index-- > 0)
				{
					ShapeBase drawingObject = drawingObjectsList[index];
					if (drawingObject.HitTest (x, y)) return drawingObject;
				}
			}
			return null;
		}

		internal ShapeBase HitTestCached (int x, int y)
		{
			if (!IsSuspended && location.Contains(x, y))
				return Index.HitTest (x, y);
			return null;
		}

		internal MoveOptions GetRegionAt (int x, int y)
		{
			if (!IsSuspended && location.Contains(x, y))
				return Index.GetRegion (x, y);
			return MoveOptions.None;
		}

		internal override void Paint (ShapeRenderer renderer)
		{
			Refresh (renderer);
			BeginDraw (renderer, true);
			int count = Count;
			if (count > 0)
			{
				renderer.SetClip (GetCurrentBounds());
				bool isPrinting = renderer.IsPrinting();
				ShapeBase poppedUp = null;
				for (int i = 0; i < count; i++)
				{
					ShapeBase drawingObject = drawingObjectsList[i];
					IShape shape = drawingObject.Shape;
					if (!isPrinting)
					{
						// On screen, a popped-up element that is not locked is held back and
						// painted after the loop so that it ends up on top.
						if (((DrawingContainer.ShapeImpl)shape).PoppedUp != 0 && !AutoShapeGeometry.IsLockedObject (shape))
							poppedUp = drawingObject;
						else
							drawingObject.Paint (renderer);
					}
					else if (Host.IsRegistered (shape))
					{
						drawingObject.Paint (renderer);
					}
					// Runs for every element, whether or not it was painted.
					drawingObject.RefreshState();
				}
				if (poppedUp != null)
					poppedUp.Paint (renderer);
				renderer.ResetClip();
			}
			EndDraw (renderer, true);
		}

		internal void SetBounds (int left, int top, int width, int height)
		{
			location.X(left);
			location.Y(top);
			location.Width(width);
			location.Height(height);
		}

		internal bool HasPendingRedraw()
		{
			// Overlap is checked only when the last rebuild saw a form control.
			if (HasFormControl())
				for (int i = 0; i < Count; i++)
					if (drawingObjectsList[i].IsOverlapping())
						return true;
			return false;
		}

		/// <summary>
		/// Alt+Up or Alt+Down opens an in-cell drop-down (an AutoFilter or a validation list) when
		/// the layer holds one.
		/// </summary>
		internal bool HandlesVerticalArrow()
		{
			for (int i = 0; i < Count; i++)
				if (drawingObjectsList[i] is FormControlShape && AutoShapeGeometry.HasSpecialKind (drawingObjectsList[i].Shape))
					return true;
			return false;
		}

		private bool IsSuspended
		{
			get
			{
				DisplayFlags flags = Host.GetFlags (false);
				return (flags & DisplayFlags.Flag2) != 0 || (flags & DisplayFlags.Flag3) != 0;
			}
		}

		private void Rebuild (ShapeRenderer renderer)
		{
			this.renderer = renderer;
			try
			{
				virtualIndex = 0;
				containsChart = false;
				containsControl = false;
				Host.Flush();
			}
			finally
			{
				this.renderer = null;
			}
		}
	}
}
