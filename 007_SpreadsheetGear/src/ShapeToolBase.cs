/*
 * Base logic for a shape-selection tool that keeps a local selection model alongside the host's
 * shape selection. Reads go through GetSelection, which reloads the model from the host whenever
 * the owner's change state is dirty. Edits go through ApplyShape, which records a pending filter
 * and modifier bits; ApplySelectionChange then pushes the model back to the host and clears them.
 * The tool also picks which state object handles input, using a layout and states that subclasses
 * supply through abstract factories.
 */
using SpreadsheetGear.Shapes;
using System;
using System.Collections.Generic;

internal abstract class ShapeToolBase : IShapeTool
{
	/// <summary>
	/// The abstract factories run here, before the selection model and pending fields are assigned,
	/// so overrides cannot rely on those fields.
	/// </summary>
	internal ShapeToolBase(EditSession owner, ShapeHost host)
	{
		this.owner = owner;
		this.host = host;
		layout = this.CreateLayout();
		defaultState = this.CreateDefaultState();
		normalState = this.CreateState(DockSide.Value0);
		hoverState = this.CreateState(DockSide.Value1);
		selectedState = this.CreateState(DockSide.Value2);
		selection = new SelectionModel();
		pendingFilter = ShapeFilter2.Value0;
		pendingModifiers = Modifiers.Value0;
	}

	internal SelectionModel GetSelection()
	{
		this.EnsureSelection();
		return selection;
	}

	internal SpreadsheetGear.Commands.CommandManager GetCommandManager()
	{
		return this.GetSession().GetCommandManager();
	}

	internal EditManager GetCommandState()
	{
		return this.GetSession().GetEditManager();
	}

	/// <summary>
	/// Bit Value1 makes ApplyShape scroll a changed shape into view. Bit Value2 makes it skip its
	/// refresh, which ApplySelectionChange then performs instead.
	/// </summary>
	internal bool IsFlagOne()
	{
		return (pendingModifiers & Modifiers.Value1) != 0;
	}

	internal bool IsFlagTwo()
	{
		return (pendingModifiers & Modifiers.Value2) != 0;
	}

	/// <summary>
	/// True only between an ApplyShape call and the next ApplySelectionChange, which resets the
	/// filter to Value0.
	/// </summary>
	internal bool HasMode()
	{
		return pendingFilter != ShapeFilter2.Value0;
	}

	internal HostSettings GetViewSettings()
	{
		return this.GetOptions().HostSettings;
	}

	internal WindowInteractionBase GetScrollState()
	{
		return this.GetOptions().Interaction;
	}

	internal SheetToolBase GetNormalState()
	{
		return normalState;
	}

	internal ExpressionFlags GetSelectedState()
	{
		return (ExpressionFlags)selectedState;
	}

	internal ShapeBase.ShapeCommand GetCurrentTarget()
	{
		return currentTarget;
	}

	/// <summary>
	/// When the layout is disabled, the caption is empty and the description comes from the
	/// metrics' resource id instead of the selection.
	/// </summary>
	internal string GetCaption()
	{
		if (layout.IsDisabled())
		{
			return "";
		}
		return this.GetSelection().DisplayName;
	}

	internal string GetDescription()
	{
		if (layout.IsDisabled())
		{
			return TextResource.GetString(this.GetMetrics().GetDescriptionId());
		}
		return this.GetSelection().Name;
	}

	internal ShapeHost GetHost()
	{
		return host;
	}

	internal IShapes GetShapes()
	{
		return this.GetHost().Shapes();
	}

	internal IShapeRange GetShapeRange()
	{
		return this.GetHost().ShapeSelection();
	}

	internal EditSession GetOwner()
	{
		return owner;
	}

	internal PanelContext GetSession()
	{
		return this.GetOwner().GetPanelContext();
	}

	internal IWorkbookWindow GetOptions()
	{
		return this.GetOwner().GetWindow();
	}

	/// <summary>
	/// The model is reloaded only when the owner's change state is dirty. It is flushed with false,
	/// refilled from the host range if there is one, and the Shapes flag is cleared so the next
	/// read does not reload again.
	/// </summary>
	internal void EnsureSelection()
	{
		if (this.GetOwner().GetChangeState().IsDirty())
		{
			selection.Flush(false);
			IShapeRange range = this.GetShapeRange();
			if (range != null)
			{
				selection.AddRange(range);
			}
			this.GetOwner().GetChangeState().ClearFlag(StyleFlags.Shapes);
		}
	}

	internal ShapeBase GetShapeWrapper(IShape shape)
	{
		return this.GetHost().FindShapeOwner(shape);
	}

	internal TextMetrics GetShapesCollection()
	{
		return this.GetHost().AcquireMetrics();
	}

	internal void Reset()
	{
		this.GetHost().ClearTrackedPane();
	}

	/// <summary>
	/// Returns null with nothing selected. A single selected chart gets its layout's state; any
	/// other selection gets the default state.
	/// </summary>
	internal KeyHandlerBase ResolveDefaultState()
	{
		if (this.GetSelection().HasShapes)
		{
			ChartShape chart = this.GetSelectedChart();
			if (chart != null)
			{
				return layout.GetState(chart.Layout);
			}
			return defaultState;
		}
		return null;
	}

	/// <summary>
	/// The command is recorded before any test, even when null is returned. Hover is checked before
	/// selected. For a chart target, its layout is searched with negated offsets, so a chart at
	/// (40, 25) passes -40 and -25.
	/// </summary>
	internal SheetToolBase ResolveState(ShapeBase.ShapeCommand command, InputEventArgs args)
	{
		currentTarget = command;
		if (hoverState.IsApplicable(args))
		{
			return hoverState;
		}
		if (selectedState.IsApplicable(args))
		{
			ChartShape chart = this.GetTargetChart();
			if (chart != null)
			{
				SheetToolBase tool = layout.FindTool(chart.Layout, args, -chart.GetOffsetX(), -chart.GetOffsetY());
				if (tool != null)
				{
					return tool;
				}
			}
			return selectedState;
		}
		return null;
	}

	internal bool IsShapeSelected(IShape shape)
	{
		return this.GetSelection().Contains(shape);
	}

	/// <summary>
	/// With filter Value1 and three shapes, the first replaces the selection and the next two
	/// switch to Value2 and are added. Only the last gets modifier Value1 and update flags
	/// Value1|Value2, so just that shape is scrolled into view. A null range sends one call with a
	/// null shape.
	/// </summary>
	internal void ApplySelection(IShapeRange shapes, ShapeFilter2 filter)
	{
		if (shapes == null)
		{
			this.ApplyShape(null, filter, Modifiers.Value0, UpdateFlags.Value1 | UpdateFlags.Value2);
		}
		else
		{
			bool replace = filter == ShapeFilter2.Value1;
			int count = shapes.Count;
			for (int index = 0; index < count; index++)
			{
				IShape shape = shapes[index];
				if (replace && index > 0)
				{
					filter = ShapeFilter2.Value2;
				}
				bool isLast = index == count - 1;
				Modifiers modifiers = isLast ? Modifiers.Value1 : Modifiers.Value0;
				UpdateFlags flags = isLast ? (UpdateFlags.Value1 | UpdateFlags.Value2) : UpdateFlags.Value0;
				this.ApplyShape(shape, filter, modifiers, flags);
			}
		}
		this.ApplySelectionChange();
	}

	/// <summary>
	/// Value2 adds and always reports a change. Value1 and any unlisted filter set a single shape.
	/// Value3 toggles membership, and Value4 flushes the model.
	/// </summary>
	internal bool ApplyShape(IShape shape, ShapeFilter2 filter, Modifiers modifiers, UpdateFlags flags)
	{
		this.pendingFilter = filter;
		this.pendingModifiers = modifiers;
		bool changed;
		switch (filter)
		{
		case ShapeFilter2.Value2:
			this.GetSelection().Add(shape);
			changed = true;
			break;
		case ShapeFilter2.Value1:
		default:
			changed = this.GetSelection().SetSingle(shape, true);
			break;
		case ShapeFilter2.Value3:
			changed = this.GetSelection().Contains(shape) ? this.GetSelection().Remove(shape, true) : this.AddShape(shape);
			break;
		case ShapeFilter2.Value4:
			changed = this.GetSelection().Flush(true);
			break;
		}
		if (changed && shape != null && this.IsFlagOne())
		{
			this.GetHost().ScrollShapeIntoView(shape);
		}
		if (changed && !this.IsFlagTwo())
		{
			this.GetHost().RefreshViewport(flags);
		}
		return changed;
	}

	/// <summary>
	/// The deferred bit is read before the pending fields are reset. The host is updated only when
	/// its range differs from the model's. If the window refuses the selection, action Value32 runs
	/// instead. The result is true whenever a mode was pending, even when nothing differed.
	/// </summary>
	internal bool ApplySelectionChange()
	{
		if (this.HasMode())
		{
			bool deferred = this.IsFlagTwo();
			this.pendingFilter = ShapeFilter2.Value0;
			this.pendingModifiers = Modifiers.Value0;
			SpreadsheetGear.Shapes.IShapeRange current = this.GetShapeRange();
			SpreadsheetGear.Shapes.IShapeRange selected = this.GetSelectedShapes();
			if (!AutoShapeGeometry.SameRange(current, selected))
			{
				if (this.GetOptions().CanSelectShapes(selected))
				{
					this.GetOptions().PerformAction(ActionKind.Value21);
					this.GetHost().SetShapeSelection(selected, true);
					this.GetOptions().PerformAction(ActionKind.Value20);
					this.GetOptions().PerformAction(ActionKind.Value31);
				}
				else
				{
					this.GetOptions().PerformAction(ActionKind.Value32);
				}
			}
			if (deferred)
			{
				this.GetHost().RefreshViewport(UpdateFlags.Value1 | UpdateFlags.Value2);
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Snapshots must be captured before ApplyMove, which hands them to the host's move. A
	/// successful move invalidates with empty bounds.
	/// </summary>
	internal void CaptureSnapshots()
	{
		SpreadsheetGear.Shapes.IShapeRange shapes = this.GetSelectedShapes();
		this.snapshots = this.GetHost().CaptureSnapshots(shapes);
	}

	internal void ApplyMove(int startX, int startY, int endX, int endY, MoveOptions options)
	{
		SpreadsheetGear.Shapes.IShapeRange shapes = this.GetSelectedShapes();
		if (this.GetHost().MoveShapes(shapes, this.snapshots, startX, startY, endX, endY, options))
		{
			this.GetOptions().InvalidateBounds(CellBounds.Empty, ViewUpdate.Value1, UpdateFlags.Value2);
		}
	}

	internal void Touch()
	{
	}

	private bool AddShape(IShape shape)
	{
		this.GetSelection().Add(shape);
		return true;
	}

	private ChartShape GetTargetChart()
	{
		ShapeBase shape = this.GetTargetShape();
		if (shape != null && shape.GetShapeType() == SpreadsheetGear.Shapes.ShapeType.Chart)
		{
			return (ChartShape)shape;
		}
		return null;
	}

	private ChartShape GetSelectedChart()
	{
		SelectionModel model = this.GetSelection();
		if (model.IsSingle)
		{
			IShape shape = model.First;
			ShapeBase wrapper = this.GetShapeWrapper(shape);
			if (wrapper != null && wrapper.GetShapeType() == ShapeType.Chart)
			{
				return (ChartShape)wrapper;
			}
		}
		return null;
	}

	private ToolMetrics GetMetrics()
	{
		return this.layout.GetMetrics();
	}

	private SpreadsheetGear.Shapes.IShapeRange GetSelectedShapes()
	{
		return AutoShapeGeometry.GetShapeRangeFromList(this.GetShapes(), this.GetSelection().ShapeList);
	}

	private ShapeBase GetTargetShape()
	{
		return this.GetSelectedState().GetTarget();
	}

	private void Lock()
	{
		this.GetOptions().GetLock();
	}

	private void Unlock()
	{
		this.GetOptions().ReleaseLock();
	}

	/// <summary>
	/// Clearing uses modifier Value2, so the host refresh waits for CommitSelection.
	/// </summary>
	bool IShapeTool.ClearSelection()
	{
		return this.ApplyShape(null, ShapeFilter2.Value4, Modifiers.Value2, UpdateFlags.Value0);
	}

	void IShapeTool.CommitSelection()
	{
		this.ApplySelectionChange();
	}

	/// <summary>
	/// On press, the normal state may be parented and placed in tool, but the result is false. On
	/// release, true with the selected state when an activated chart is targeted without a single
	/// selection. The same happens when the state is ready or its window is active with other than
	/// a single selection, after disabling the model. A locked chart or an inactive edit manager
	/// returns true with no tool.
	/// </summary>
	bool IShapeTool.TryGetTool(out SheetToolBase tool, SheetToolBase parent, bool pressed)
	{
		tool = null;
		bool hasSelection = selectedState.HasActiveSelection();
		bool ready = selectedState.IsReadyForInput();
		bool windowActive = selectedState.IsWindowActive();
		if (pressed)
		{
			if (hasSelection && !ready && !windowActive && this.GetMetrics().CanActivate())
			{
				this.GetNormalState().SetParent(parent);
				tool = this.GetNormalState();
			}
		}
		else
		{
			SelectionModel model = this.GetSelection();
			ChartShape chart = this.GetTargetChart();
			bool single = model.IsSingle;
			if (chart != null && chart.IsActivated() && !single)
			{
				tool = selectedState;
				return true;
			}
			if ((ready || windowActive) && !single)
			{
				model.Enabled = false;
				tool = selectedState;
				return true;
			}
			model.Enabled = true;
			if (chart != null && chart.IsLocked())
			{
				return true;
			}
			if (!this.GetCommandState().IsActive())
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// The host's pending selection is committed first; the target then becomes the only selected
	/// shape.
	/// </summary>
	bool IShapeTool.SelectTargetShape()
	{
		ShapeBase target = this.GetTargetShape();
		this.GetHost().CommitSelection();
		return this.ApplyShape(target.GetShape(), ShapeFilter2.Value1, Modifiers.Value0, UpdateFlags.Value0);
	}

	void IShapeTool.Update(UpdateFlags flags)
	{
		this.GetHost().RefreshViewport(flags);
	}

	private ShapeHost host;

	private EditSession owner;

	private LayoutProvider layout;

	private KeyHandlerBase defaultState;

	private SheetToolBase normalState;

	private SheetToolBase hoverState;

	private SheetToolBase selectedState;

	private ShapeBase.ShapeCommand currentTarget;

	private SelectionModel selection;

	private ShapeFilter2 pendingFilter;

	private Modifiers pendingModifiers;

	private System.Collections.Generic.List<ShapeSnapshot> snapshots;

	// The names the shape gestures use for the members above.
	internal ShapeBase.ShapeCommand ᜑ() { return GetCurrentTarget(); }
	internal void ᜟ() { CaptureSnapshots(); }
	internal void ᜠ() { ApplySelectionChange(); }
	/// <summary>
	/// The mode argument is unused; the move always runs with default options.
	/// </summary>
	internal void ᜀ(int startX, int startY, int endX, int endY, MoveMode mode) { ApplyMove(startX, startY, endX, endY, default(MoveOptions)); }
	internal IShapes con() { return GetShapes(); }
	internal IShapeRange coo() { return GetShapeRange(); }

	internal abstract LayoutProvider CreateLayout();

	internal abstract KeyHandlerBase CreateDefaultState();

	internal abstract SheetToolBase CreateState(DockSide side);
}
