/// <summary>
/// Selection tracker for a worksheet host that routes hit testing, edit checks and event handling
/// to the host's hit-test result and cursor tracker. Layout changes, refresh and cell editing reset
/// the hit-test result. Cell activation may mark the cell under the tracked point and, under
/// further conditions, pass it to the window.
/// </summary>
internal abstract class WorksheetViewBase : SelectionTracker
{
	internal WorksheetViewBase(MouseInteractionBase interaction)
		: base(interaction)
	{
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal WorksheetHost.HitTestResult GetHitTestResult()
	{
		return GetWorksheetHost().crd();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal WorksheetHost GetWorksheetHost()
	{
		return ᜧ().ᝀ();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal WorksheetHost.CursorTracker GetCursorTracker()
	{
		return GetWorksheetHost().cre();
	}

	internal override ChangeKind HitTest(CellPosition position)
	{
		// Order matters: a position that the hit-test result accepts never reaches the cursor
		// tracker.
		if (GetHitTestResult().ᜀ(position.ᜅ(), position.ᜆ()))
		{
			return ChangeKind.ᜑ;
		}
		if (GetCursorTracker().ᜂ(position.ᜅ(), position.ᜆ()))
		{
			return ChangeKind.ᜐ;
		}
		return ChangeKind.ᜂ;
	}

	internal override bool CanEditCell(CellPosition position)
	{
		// Editing is refused unless the host's check passes first.
		if (GetWorksheetHost().crf())
		{
			return GetWorksheetHost().ᜑ().ᜀ(position.ᜅ(), position.ᜆ());
		}
		return false;
	}

	internal override void OnCellActivated(CellPosition position, out SelectionTracker next)
	{
		base.OnCellActivated(position, out next);
		// Each early return below leaves the cell unmarked.
		if (!ᜠ() && !ᜣ())
		{
			return;
		}
		if (GetHitTestResult().ᜁ(cjc(), cjd()))
		{
			return;
		}
		CellInfo cellInfo = GetCursorTracker().ᜁ(cjc(), cjd());
		if (cellInfo == null)
		{
			return;
		}
		if (ᜟ().cat() && !cellInfo.ᜄ())
		{
			CellClamp.ᜁ();
			return;
		}
		if (!ᜟ().ᜟ())
		{
			return;
		}
		// The old value is read before it is forced to true, so the follow-up call runs only for a
		// cell that was already set and a position reporting 2.
		bool wasSet = cellInfo.ᜆ();
		cellInfo.ᜀ(true);
		if (wasSet && position.ᜁ() == 2 && ᜠ() && ᜧ().AllowWorkbookExplorer)
		{
			ᜧ().ᝃ().ᜃ(ᜧ().cdp(), cellInfo.cvd(), null, false, true);
		}
	}

	internal override void OnZoomChanged(int kind)
	{
		base.OnZoomChanged(kind);
		// Kinds below 5 get only the base handling.
		if (kind >= 5)
		{
			GetHitTestResult().ᜁ(cjh(), cji());
		}
	}

	internal override void OnLayoutChanged(System.EventArgs e)
	{
		base.OnLayoutChanged(e);
		GetHitTestResult().ᜃ();
	}

	internal override void OnSelectionChanged(CellPosition position)
	{
		base.ᝮ(position);
		GetHitTestResult().ᜂ(cjh(), cji());
	}

	internal override void OnCellEditing(CellPosition position, out SelectionTracker next)
	{
		base.OnCellEditing(position, out next);
		GetHitTestResult().ᜃ();
		GetHitTestResult().ᜂ(position.ᜅ(), position.ᜆ());
		position.ᜀ(true);
	}

	internal override void OnRefresh()
	{
		base.OnRefresh();
		GetHitTestResult().ᜃ();
	}
}
