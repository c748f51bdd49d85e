using System;
using SpreadsheetGear;
using SpreadsheetGear.Shapes;

/// <summary>
/// A shape shown by a live Windows Forms control of the view (a form control): the element keeps
/// the control in step with the shape through the steps of its shape layer (attach, update,
/// place, release), reads and sets the control's value through the shape's control format, and
/// knows the view and tool the control works in. The control draws itself; the renderer draws
/// nothing for it.
/// </summary>
internal abstract class ShapeBase2 : ShapeFilter3
{
	private readonly ShapeToolBase tool;
	private readonly int index;
	private int actionDepth;

	internal ShapeBase2(ShapeToolBase tool, ShapeBase.ShapeCommand command, int index) : base(command)
	{
		this.tool = tool;
		this.index = index;
	}

	// ---- the steps of the shape layer, as the control shapes name them ------------------------

	internal override void AttachShape(IShape shape)
	{
		base.AttachShape(shape);
		this.AttachControls(shape);
	}

	internal override void Prepare(ShapeRenderer renderer, DisplayFlags flags)
	{
		this.OnUpdateStarted(renderer);
		this.UpdateState(renderer, flags);
		this.OnUpdateEnded(renderer);
	}

	internal override void SetRect(CellBounds location)
	{
		base.SetRect(location);
		this.ApplyBounds(location);
	}

	internal override void Release()
	{
		this.ReleaseResources();
	}

	/// <summary>
	/// The control is a window of the view and draws itself.
	/// </summary>
	internal override void DrawContent(ShapeRenderer renderer)
	{
	}

	internal virtual void AttachControls(IShape shape)
	{
	}

	internal virtual void UpdateState(ShapeRenderer renderer, DisplayFlags flags)
	{
	}

	internal virtual void OnUpdateStarted(ShapeRenderer renderer)
	{
	}

	internal virtual void OnUpdateEnded(ShapeRenderer renderer)
	{
	}

	internal virtual void ApplyBounds(CellBounds bounds)
	{
		// The control's place (a drop-down button works out its own square in the anchor).
		base.SetRect(bounds);
	}

	internal virtual void ReleaseResources()
	{
	}

	internal virtual void ApplyCursor(StateCommand state)
	{
	}

	/// <summary>
	/// A control whose size does not follow the shape's.
	/// </summary>
	internal virtual bool IsFixedSize()
	{
		return true;
	}

	/// <summary>
	/// Opens the control's list; false when it has none.
	/// </summary>
	internal virtual bool TryOpenDropDown()
	{
		return false;
	}

	/// <summary>
	/// An error of the control's own input (its value could not be set): reported at once.
	/// </summary>
	internal virtual void CaptureError(Exception error)
	{
		this.ReportError(error);
	}

	// ---- the view and the shape ------------------------------------------------------------------

	internal new bool IsAttached()
	{
		return base.IsAttached;
	}

	internal new IShape Shape()
	{
		return base.Shape;
	}

	internal int PaneIndex()
	{
		return this.index;
	}

	internal object GetView()
	{
		return this.tool.GetOptions();
	}

	private IWorkbookWindow Window()
	{
		return this.tool.GetOptions();
	}

	/// <summary>
	/// The pane model the control's shape is laid out in.
	/// </summary>
	internal PaneModel Layout()
	{
		return (PaneModel)this.Owner.Host;
	}

	internal int ShapeLeft() { return this.Left; }
	internal int ShapeTop() { return this.Top; }
	internal int ShapeWidth() { return this.Width; }
	internal int ShapeHeight() { return this.Height; }

	internal ITextFrame GetTextFrame()
	{
		return base.Shape.TextFrame;
	}

	/// <summary>
	/// While the control reports an action of its own, or the view is being updated, the control
	/// raises nothing.
	/// </summary>
	internal bool IsSuppressed()
	{
		return this.actionDepth > 0 || this.Window().IsUpdating();
	}

	internal void BeginAction()
	{
		this.actionDepth++;
	}

	internal void EndAction()
	{
		this.actionDepth--;
	}

	/// <summary>
	/// A cell being edited is entered before the control takes the mouse; false when it cannot be.
	/// </summary>
	internal bool CommitPending()
	{
		return this.Window().CommitEdit(true, false);
	}

	/// <summary>
	/// The view follows the mouse itself (it captured it), so a press on the control is not the
	/// control's.
	/// </summary>
	internal bool IsTracking()
	{
		System.Windows.Forms.Control view = this.GetView() as System.Windows.Forms.Control;
		return view != null && view.Capture;
	}

	/// <summary>
	/// A selected shape is being edited as a shape: presses on its control select or move it.
	/// </summary>
	internal bool IsDesignMode()
	{
		return this.tool.IsShapeSelected(base.Shape);
	}

	/// <summary>
	/// The mouse moved over the control: the control shows the view's cursor for the shape.
	/// </summary>
	internal void TrackMouse()
	{
		System.Windows.Forms.Control view = this.GetView() as System.Windows.Forms.Control;
		if (view != null && !view.Capture)
		{
			this.ApplyCursor(this.IsDesignMode() ? StateCommand.Move : StateCommand.Default);
		}
	}

	internal void ReportError(Exception error)
	{
		SpreadsheetGear.Windows.Forms.WorkbookView view = this.GetView() as SpreadsheetGear.Windows.Forms.WorkbookView;
		if (view != null)
		{
			view.FireShowError(error);
		}
	}

	/// <summary>
	/// The cell the control sits in (its anchor), and the size of a square button fitted to the
	/// cell's height.
	/// </summary>
	internal CellBounds ComputeBounds(out int buttonSize)
	{
		CellBounds anchor = this.Bounds;
		int standard = System.Windows.Forms.SystemInformation.VerticalScrollBarWidth;
		buttonSize = Math.Max(1, Math.Min(standard, anchor.Height() - 2));
		return anchor;
	}

	// ---- the control's value ---------------------------------------------------------------------

	internal IControlFormat ControlFormat()
	{
		return base.Shape.ControlFormat;
	}

	internal double Value() { return this.ControlFormat().Value; }
	internal int ListIndex() { return this.ControlFormat().ListIndex; }
	internal double MinimumValue() { return this.ControlFormat().Min; }
	internal double MaximumValue() { return this.ControlFormat().Max; }
	internal double IncrementValue() { return this.ControlFormat().SmallChange; }
	internal double PageChangeValue() { return this.ControlFormat().LargeChange; }

	/// <summary>
	/// Sets the value the user chose (the list index of a list); the shape writes it to its
	/// linked cell.
	/// </summary>
	internal void SetValue(double value)
	{
		IWorkbookSet workbookSet = base.Shape.Sheet.WorkbookSet;
		workbookSet.GetLock();
		try
		{
			if (base.Shape.FormControlType == FormControlType.ListBox || base.Shape.FormControlType == FormControlType.DropDown)
			{
				this.ControlFormat().ListIndex = (int)value;
			}
			else
			{
				this.ControlFormat().Value = value;
			}
		}
		catch (Exception error)
		{
			this.CaptureError(error);
		}
		finally
		{
			workbookSet.ReleaseLock();
		}
	}
}
