using System;
using System.Windows.Forms;

using SpreadsheetGear;
using SpreadsheetGear.Charts;
using SpreadsheetGear.Commands;
using SpreadsheetGear.Drawing;
using SpreadsheetGear.Windows.Forms;

internal class RangeNodeView : ChartDialogBase
{
	internal RangeNodeView(KeyboardStateBase keyboardState, ExplorerHost explorerHost) : base(keyboardState, explorerHost)
	{
	}
}

internal class SheetNodeView : ShapeBase
{
	internal SheetNodeView(KeyboardStateBase keyboardState) : base(keyboardState)
	{
	}
}

internal class NameNodeView : TreeViewBase
{
	internal NameNodeView(KeyboardStateBase keyboardState, ControlContext context) : base(keyboardState, context)
	{
	}
}

internal class KeyboardStateProvider : KeyboardStateBase
{
	internal KeyboardStateProvider(AppContext appContext) : base(appContext)
	{
	}

	internal override bool IsAltPressed()
	{
		// Modifier state is read live from the keyboard at call time rather than from any event
		// arguments.
		return (Control.ModifierKeys & Keys.Alt) != 0;
	}

	internal override bool IsCtrlPressed()
	{
		return (Control.ModifierKeys & Keys.Control) != 0;
	}

	internal override bool IsScrollLockOn()
	{
		return Control.IsKeyLocked(Keys.Scroll);
	}

	internal override bool IsShiftPressed()
	{
		return (Control.ModifierKeys & Keys.Shift) != 0;
	}
}

internal class PivotNodeView : ShapeHostBase
{
	internal PivotNodeView(ViewHost viewHost, ExplorerHost explorerHost) : base(viewHost, explorerHost)
	{
	}
}

internal class TableNodeView : ButtonBase
{
	internal TableNodeView(ViewHost viewHost) : base(viewHost)
	{
	}
}

internal class ListNodeView : ListBase
{
	internal ListNodeView(ViewHost viewHost, ControlContext context) : base(viewHost, context)
	{
	}
}

internal class ButtonNodeView : TableBase
{
	internal ButtonNodeView(ViewHost viewHost, ControlContext context) : base(viewHost, context)
	{
	}
}

internal class ShapeClickHandler : ClickableBase
{
	internal ShapeClickHandler(ViewHost viewHost, ControlContext context) : base(viewHost, context)
	{
	}

	internal override void OnClick(MouseState mouseState)
	{
		base.OnClick(mouseState);
		// The shape event is raised only after the base click handling has run, and only when that
		// base check returns false.
		if (!base.ᜄ())
		{
			this.RaiseShapeAction(ShapeActionType.Click);
		}
	}

	internal override void OnDoubleClick(MouseState mouseState)
	{
		base.OnDoubleClick(mouseState);
		if (!base.ᜄ())
		{
			this.RaiseShapeAction(ShapeActionType.DoubleClick);
		}
	}

	private void RaiseShapeAction(ShapeActionType actionType)
	{
		this.GetWorkbookView().FireShapeAction(base.ᜁ(), actionType, null);
	}

	private WorkbookView GetWorkbookView()
	{
		return (WorkbookView)base.ᜧ();
	}
}

internal class ShapeNodeView : SingleHostBase
{
	internal ShapeNodeView(ViewHost viewHost) : base(viewHost)
	{
	}
}

internal class WorkbookCursorHost : ViewHost
{
	private Timer fastTimer;
	private Timer slowTimer;

	internal WorkbookCursorHost(AppContext appContext) : base(appContext)
	{
		// The fast timer ticks every 50 ms, about 20 times a second, while the slow one ticks
		// every 250 ms, 4 times a second; neither is enabled here, so nothing ticks until a start
		// or reset method runs.
		fastTimer = new Timer();
		fastTimer.Interval = 50;
		fastTimer.Tick += new EventHandler(base.ᜀ);
		slowTimer = new Timer();
		slowTimer.Interval = 250;
		slowTimer.Tick += new EventHandler(base.ᜁ);
	}

	internal override void ApplyCursor(CursorKind kind)
	{
		Cursor cursor = SpreadsheetUiHelpers.GetCursorForKind(kind);
		// A null cursor leaves the current one in place, and an equal cursor is not reassigned,
		// which avoids setting the control's cursor on every mouse move.
		if (cursor != null && cursor != this.GetWorkbookView().Cursor)
		{
			this.GetWorkbookView().Cursor = cursor;
		}
	}

	internal override void DisposeTimers()
	{
		// Timers are nulled after disposal so repeated calls do nothing, and every other timer
		// method checks for null so it is harmless to call after disposal.
		if (fastTimer != null)
		{
			fastTimer.Enabled = false;
			fastTimer.Dispose();
			fastTimer = null;
		}

		if (slowTimer != null)
		{
			slowTimer.Enabled = false;
			slowTimer.Dispose();
			slowTimer = null;
		}
	}

	internal override void ResetSlowTimer()
	{
		if (slowTimer != null)
		{
			// Enabling first is redundant with Start but leaves the timer running even if Stop and
			// Start are later removed.
			if (!slowTimer.Enabled)
			{
				slowTimer.Enabled = true;
			}
			// Stop then Start restarts the 250 ms interval from now, so each call pushes the next
			// slow tick back; a steady stream of calls keeps it from firing at all.
			slowTimer.Stop();
			slowTimer.Start();
		}
	}

	internal override void StartFastTimer()
	{
		// The base is called with zero before the fast timer starts, and StopFastTimer calls it
		// again only after the timer is off, so no fast tick runs between the call and the state
		// change.
		base.ᜀ(0);
		if (fastTimer != null)
		{
			fastTimer.Enabled = true;
		}
	}

	internal override void StopFastTimer()
	{
		if (fastTimer != null)
		{
			fastTimer.Enabled = false;
		}
		base.ᜀ(0);
	}

	internal override void StopSlowTimer()
	{
		if (slowTimer != null)
		{
			slowTimer.Enabled = false;
		}
	}

	private WorkbookView GetWorkbookView()
	{
		return (WorkbookView)base.__nf49f21b85715087a7275ff65();
	}
}

internal abstract partial class ChartElementNode : ExplorerNode
{
	internal ChartElementNode(TreeNavigationForm owner) : base(owner)
	{
	}

	internal virtual bool IsChartReadOnly()
	{
		return false;
	}

	internal virtual bool AllowsDrag()
	{
		return false;
	}

	internal virtual bool AllowsDrop()
	{
		return false;
	}

	internal virtual bool AllowsRename()
	{
		return false;
	}

	internal ChartExplorer ExplorerView()
	{
		return (ChartExplorer)this.Owner();
	}

	internal IChart ActiveChart()
	{
		return this.GetValidator().GetChart();
	}

	internal bool IsChartActive()
	{
		return this.GetValidator().CanFormatCharts;
	}

	internal bool CanUsePageSetup()
	{
		return this.GetValidator().HasChart;
	}

	internal IPageSetup PageSetup()
	{
		// Returns null instead of reading the active chart when page setup is unavailable, so
		// callers must handle a null result.
		if (!this.CanUsePageSetup())
		{
			return null;
		}
		return this.ActiveChart().PageSetup;
	}

	internal virtual void OnActivate()
	{
	}

	internal virtual void OnDeactivate()
	{
	}

	internal override void PopulateMenu(OptionsPanelBase host)
	{
		// Building the menu for a chart element node only runs the host's busy guard; subclasses
		// add their own items.
		host.Commit();
	}
}

internal abstract partial class ExplorerNode : TreeNode
{
	private TreeNavigationForm lh;

	internal abstract string CreateNodeName();

	internal ExplorerNode(TreeNavigationForm owner)
	{
		// CreateNodeName is virtual and runs before this constructor body finishes, so a derived
		// override sees its own fields still unassigned and the owner not yet stored.
		Name = this.CreateNodeName();
		lh = owner;
	}

	internal virtual bool HasChildNodes()
	{
		return Nodes.Count > 0;
	}

	internal virtual bool IsNodeExpanded()
	{
		return IsExpanded;
	}

	internal virtual bool CanCut()
	{
		return false;
	}

	internal virtual bool CanCopy()
	{
		return false;
	}

	internal virtual bool CanPaste()
	{
		return false;
	}

	internal virtual bool CanDelete()
	{
		return false;
	}

	internal virtual bool CanRename()
	{
		return false;
	}

	internal virtual bool CanMove()
	{
		return false;
	}

	internal virtual bool CanInsert()
	{
		return false;
	}

	internal virtual bool CanEdit()
	{
		return false;
	}

	internal virtual bool CanRefresh()
	{
		return false;
	}

	internal virtual bool CanSort()
	{
		return false;
	}

	internal virtual bool CanGroup()
	{
		return false;
	}

	internal virtual bool CanFilter()
	{
		return false;
	}

	internal virtual bool AllowsDragEffect(DragDropEffects effects)
	{
		return false;
	}

	internal virtual bool CanDropNode(ExplorerNode node, DragDropEffects effects)
	{
		return false;
	}

	internal virtual void DropNode(ExplorerNode node, DragDropEffects effects)
	{
	}

	internal virtual void OnActivated()
	{
	}

	internal virtual void OnDeactivated()
	{
	}

	internal virtual void OnLoaded()
	{
	}

	internal virtual void RefreshValidation()
	{
	}

	internal virtual bool MatchesName(string name)
	{
		return false;
	}

	internal virtual void OnTagCommand(bool first, bool second)
	{
	}

	internal void ExecuteTagCommand(bool first, bool second)
	{
		if (Tag != null)
		{
			// The tag is cleared once the request is handed to the explorer, so a second call does
			// nothing until a new tag is set.
			Owner().SetPendingState(EditCommandFactory.CreateNode(Tag, (string)null, first, second, true, false));
			Tag = null;
		}
	}

	internal ExplorerNode FindNodeByTag(object tag)
	{
		// Only direct children are asked; each child's FindMatch decides whether to search deeper,
		// and the first match in child order wins.
		for (int i = 0; i < Nodes.Count; i++)
		{
			ExplorerNode match = ((ExplorerNode)Nodes[i]).FindMatch(tag);
			if (match != null)
			{
				return match;
			}
		}

		return null;
	}

	internal virtual ExplorerNode FindMatch(object tag)
	{
		// Tags are compared by reference, so equal but distinct value objects do not match; a null
		// tag matches any node whose tag value is null, which is the default.
		if (tag == this.GetTagValue())
		{
			return this;
		}
		return null;
	}

	internal virtual ExplorerNode GetSelectedNode()
	{
		return null;
	}

	internal virtual object GetTagValue()
	{
		return null;
	}

	internal virtual OptionsPanelBase CreateDragData(PanelRegistry children)
	{
		return null;
	}

	internal virtual void PopulateMenu(OptionsPanelBase host)
	{
	}

	internal TreeNavigationForm Owner()
	{
		return lh;
	}

	internal PanelContext GetWorkbook()
	{
		return Owner().GetHost();
	}

	internal CommandManager GetCommandManager()
	{
		return GetWorkbook().GetCommandManager();
	}

	internal Validator GetValidator()
	{
		return GetCommandManager().ActiveValidator;
	}

	internal IRange GetActiveRange()
	{
		return GetValidator().GetActiveCell();
	}

	internal bool CanEditRange()
	{
		return GetValidator().CanFormatCells;
	}

	internal bool IsReadOnlyRange()
	{
		return GetValidator().HasRange;
	}

	internal IRange GetDataRange()
	{
		return GetValidator().GetSelectedArea();
	}

	internal bool ExecuteCommand(Command command)
	{
		return GetCommandManager().Execute(command);
	}

	internal void Undo()
	{
		GetWorkbook().BeginUpdate();
	}

	internal void Redo()
	{
		GetWorkbook().EndUpdate();
	}
}
