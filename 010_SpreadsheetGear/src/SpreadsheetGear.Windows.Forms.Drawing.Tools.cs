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
