/*
 * Routes pointer and wheel input from a workbook window to whichever sheet tool is active, keeping
 * one current tool, the gesture phase and the pointer coordinates as shared state. A press-style
 * gesture goes through CompleteGesture, which picks a tool and fixes the gesture origin;
 * HandleMove then updates coordinates and asks the tool for a command each step; HandleCancel or
 * NotifyEvent returns the phase to idle or tears the tool down. Most handlers run between
 * EnterLock and ExitLock on the host, so tool and phase change under that lock. Each resulting
 * command is passed to the abstract ApplyCommand.
 */
using System;

internal abstract class WindowInteractionBase
{
	private IWorkbookWindow host;
	private SheetToolBase tool;
	/// <summary>
	/// Gesture phase recorded when a gesture starts; Idle means no gesture is running, even when a
	/// tool is set.
	/// </summary>
	private PointerState phase;
	/// <summary>
	/// Incremented only by AdvanceStateVersion while a gesture is engaged, and passed to the tool
	/// each time.
	/// </summary>
	private int state_version;
	/// <summary>
	/// Gesture origin in the active tool's coordinates, set again whenever a tool hands off to
	/// another.
	/// </summary>
	private int start_x;
	private int start_y;
	private int current_x;
	private int current_y;
	private int previous_x;
	private int previous_y;
	/// <summary>
	/// Wheel movement carried over between events, so small deltas add up to a full notch before
	/// zoom changes.
	/// </summary>
	private int wheel_delta;
	/// <summary>
	/// True only when the gesture began dragging and the tool asked to skip handling.
	/// </summary>
	private bool snapping;
	internal abstract void ApplyCommand(StateCommand command);

	internal abstract void OnLayoutChanged();

	internal abstract void OnSessionEnded();

	internal abstract void ReleaseAnchor();

	internal abstract void ResetTracking();

	internal WindowInteractionBase(IWorkbookWindow host)
	{
		this.host = host;
	}

	internal bool IsEngaged
	{
		get
		{
			// A tool alone is not enough: the phase must also be non-idle.
			return HasState && phase != PointerState.Idle;
		}
	}

	internal bool IsReady
	{
		get
		{
			return GetHost().IsInteractive;
		}
	}

	internal bool IsSnapping
	{
		get
		{
			return snapping;
		}
	}

	internal bool CanScroll
	{
		get
		{
			return Settings.ScrollEnabled;
		}
	}

	internal int StartX
	{
		get
		{
			return start_x;
		}
	}

	internal int StartY
	{
		get
		{
			return start_y;
		}
	}

	internal int DeltaX
	{
		get
		{
			// Distance from the gesture origin; e.g. start 10, moves to 14 then 17 gives DeltaX 7
			// but PreviousDeltaX 3.
			return current_x - start_x;
		}
	}

	internal int PreviousDeltaX
	{
		get
		{
			return current_x - previous_x;
		}
	}

	internal int DeltaY
	{
		get
		{
			return current_y - start_y;
		}
	}

	internal int PreviousDeltaY
	{
		get
		{
			return current_y - previous_y;
		}
	}

	internal int CurrentX
	{
		get
		{
			return current_x;
		}
	}

	internal int CurrentY
	{
		get
		{
			return current_y;
		}
	}

	internal EditManager Snapshot
	{
		get
		{
			return GetWheelInput().GetEditManager();
		}
	}

	internal bool HasState
	{
		get
		{
			return GetState() != null;
		}
	}

	internal HostSettings Settings
	{
		get
		{
			return GetHost().HostSettings;
		}
	}

	internal bool IsStarted
	{
		get
		{
			return phase == PointerState.Started;
		}
	}

	internal SheetToolBase GetState()
	{
		return tool;
	}

	internal int GetStateVersion()
	{
		return state_version;
	}

	internal void SetStateVersion(int value)
	{
		state_version = value;
	}

	internal bool IsDragging
	{
		get
		{
			return phase == PointerState.Dragging;
		}
	}

	internal EditorHost GetScrollController()
	{
		return GetHost().EditorHost;
	}

	internal PanTracker GetPanTracker()
	{
		return GetWheelInput().PanTracker;
	}

	internal EditSession GetWheelInput()
	{
		return GetHost().EditSession;
	}

	internal bool CanZoom
	{
		get
		{
			return Settings.ZoomEnabled;
		}
	}

	internal PanelContext GetSelection()
	{
		return GetHost().PanelContext;
	}

	internal IWorkbookWindow GetHost()
	{
		return host;
	}

	internal virtual void OnStateChanged()
	{
	}

	internal void EnterLock()
	{
		GetHost().GetLock();
	}

	internal void ExitLock()
	{
		GetHost().ReleaseLock();
	}

	internal void HandleLayoutChanged(ViewState state)
	{
		if (CanScroll || CanZoom)
		{
			if (HasState)
			{
				// Re-resolves the command with no event, so the tool can react to the new layout.
				ApplyTransition(null, TransitionKind.None2);
			}
		}
	}

	internal void HandlePress(InputEventArgs e)
	{
		EnterLock();
		try
		{
			if (HasState)
			{
				GetState().OnPointerEnter(GetState().TransformEvent(e));
			}
			e.Handled = true;
		}
		finally
		{
			ExitLock();
		}
	}

	internal void HandleRelease(InputEventArgs e)
	{
		EnterLock();
		try
		{
			if (HasState)
			{
				GetState().OnPointerLeave(GetState().TransformEvent(e));
			}
			e.Handled = true;
		}
		finally
		{
			ExitLock();
		}
	}

	internal void CompleteGesture(InputEventArgs e)
	{
		// Tracking is cleared before the lock is taken, even if no gesture starts.
		ResetTracking();
		EnterLock();
		try
		{
			UpdateActiveTool(e);
			// A gesture that is already engaged keeps its phase, origin and tool.
			if (HasState && !IsEngaged)
			{
				phase = e.Phase;
				snapping = IsDragging && GetState().ShouldSkipHandling();
				InputEventArgs args = GetState().TransformEvent(e);
				start_x = current_x = previous_x = args.X();
				start_y = current_y = previous_y = args.Y();
				SheetToolBase next;
				GetState().FindTargetTool(args, out next);
				// A tool may hand the gesture to another; each one is deactivated, given an Enter2
				// transition and gets a fresh origin in its own coordinates, until no tool offers
				// a successor.
				while (next != null)
				{
					GetState().OnDeactivate();
					tool = next;
					args = GetState().TransformEvent(e);
					ApplyTransition(args, TransitionKind.Enter2);
					start_x = current_x = previous_x = args.X();
					start_y = current_y = previous_y = args.Y();
					GetState().FindTargetTool(args, out next);
				}
				OnSessionEnded();
			}
			e.Handled = true;
		}
		finally
		{
			ExitLock();
		}
	}

	internal void NotifyEvent(EventArgs e)
	{
		if (HasState)
		{
			GetState().OnViewChanged(e);
		}
		// Outside a gesture, any view change drops the tool and sends Stop.
		if (!IsEngaged)
		{
			EndInteraction();
		}
	}

	internal void HandleMove(InputEventArgs e)
	{
		// Takes no lock, unlike the press, release and cancel handlers.
		ResetIfIdle(e);
		if (GetHost().CanInteract)
		{
			UpdateActiveTool(e);
			if (HasState)
			{
				e = GetState().TransformEvent(e);
				// Shift current into previous first, so PreviousDelta measures only this step.
				previous_x = current_x;
				previous_y = current_y;
				current_x = e.X();
				current_y = e.Y();
				GetState().OnPointerUp(e);
				if (IsEngaged)
				{
					GetState().OnPointerDown(e);
					ApplyTransition(e, TransitionKind.Commit);
				}
				else
				{
					ApplyTransition(e, TransitionKind.Cancel2);
					// Only a real pointer move reports a layout change; a repeated position does
					// not.
					if (previous_x != current_x || previous_y != current_y)
					{
						OnLayoutChanged();
					}
				}
			}
			e.Handled = true;
		}
	}

	internal void HandleCancel(InputEventArgs e)
	{
		EnterLock();
		try
		{
			// Only a cancel whose phase matches the running gesture is handled.
			if (HasState && e.Phase == phase)
			{
				ReleaseAnchor();
				InputEventArgs args = GetState().TransformEvent(e);
				SheetToolBase next;
				GetState().TryHandleClick(args, out next);
				// Unlike CompleteGesture, allows at most one handoff.
				if (next != null)
				{
					GetState().OnDeactivate();
					tool = next;
					args = GetState().TransformEvent(e);
					ApplyTransition(args, TransitionKind.Enter2);
					GetState().TryHandleClick(args, out next);
				}
				ResetPhase();
			}
		}
		finally
		{
			ExitLock();
		}
	}

	internal void HandleWheel(InputEventArgs e)
	{
		EnterLock();
		try
		{
			if (GetHost().CanInteract && !IsEngaged)
			{
				if (CanScroll)
				{
					if (Snapshot.IsEditing)
					{
						return;
					}
					SpreadsheetGear.IWorksheetWindowInfo windowInfo = GetHost().ActiveWorksheetWindowInfo;
					if (windowInfo != null)
					{
						int notch = 120;
						int delta = e.WheelDelta;
						int zoom = windowInfo.Zoom;
						int minZoom = 10;
						int maxZoom = 400;
						int step = 15;
						// A direction reversal throws away the carried amount instead of
						// cancelling against it.
						if ((wheel_delta > 0 && delta < 0) || (wheel_delta < 0 && delta > 0))
						{
							wheel_delta = delta;
						}
						else
						{
							wheel_delta += delta;
						}
						if (Math.Abs(wheel_delta) >= notch)
						{
							// 120 gives 120/8/15*15 = +15 zoom; 200 also gives +15 and keeps 80 as
							// remainder; -240 gives -30.
							int change = wheel_delta / 8 / step * step;
							int newZoom = zoom + change;
							// Skips when already at 10 and not zooming in, or at 400 and not
							// zooming out, leaving the event unhandled.
							if (newZoom > zoom || zoom != minZoom)
							{
								if (newZoom < zoom || zoom != maxZoom)
								{
									e.Handled = true;
									newZoom = WorkbookHelpers.Clamp(minZoom, newZoom, maxZoom);
									if (zoom != newZoom)
									{
										windowInfo.Zoom = newZoom;
									}
								}
							}
							// Keeps the part below one notch for the next event.
							wheel_delta %= notch;
							return;
						}
					}
				}
				else if (GetScrollController().Update(true, e.WheelDelta < 0 ? ScrollHandler.ScrollDirection.Increment : ScrollHandler.ScrollDirection.Decrement, false, ArrayHelper.SafeAbs(e.WheelDelta / 40)))
				{
					e.Handled = true;
				}
			}
		}
		finally
		{
			ExitLock();
		}
	}

	protected void AdvanceStateVersion(object sender, EventArgs e)
	{
		EnterLock();
		try
		{
			if (HasState && IsEngaged)
			{
				SheetToolBase current = GetState();
				int version = state_version + 1;
				state_version = version;
				current.OnWheelDelta(version);
			}
		}
		finally
		{
			ExitLock();
		}
	}

	protected void OnTrackingEnded(object sender, EventArgs e)
	{
		EnterLock();
		try
		{
			ResetTracking();
			if (HasState)
			{
				GetState().OnCancel();
			}
		}
		finally
		{
			ExitLock();
		}
	}

	internal void ResetIfIdle(InputEventArgs e)
	{
		if (e.Phase == PointerState.Idle || !IsReady)
		{
			ResetPhase();
		}
	}

	private void UpdateActiveTool(InputEventArgs e)
	{
		// An engaged tool is never replaced mid-gesture; otherwise the window's hit target wins
		// and the pan tracker is the fallback.
		if (!HasState || !IsEngaged)
		{
			SheetToolBase found = GetHost().ToolProvider.FindHitTarget(e);
			if (found == null)
			{
				found = GetPanTracker().FindTool(e);
			}
			if (tool != found)
			{
				if (HasState)
				{
					tool.OnDeactivate();
				}
				tool = found;
			}
		}
	}

	private void EndInteraction()
	{
		if (HasState)
		{
			// Anchor is released and the tool deactivated before the tool is cleared and Stop is
			// sent.
			ReleaseAnchor();
			GetState().OnDeactivate();
			tool = null;
			ApplyCommand(StateCommand.Stop);
		}
		ResetPhase();
		ResetTracking();
	}

	private void ResetPhase()
	{
		phase = PointerState.Idle;
	}

	private void ApplyTransition(InputEventArgs e, TransitionKind kind)
	{
		// The active tool turns the event and transition kind into the command; it must be set
		// before this is called.
		ApplyCommand(GetState().ResolveHitTypeForMode(e, kind));
	}
}
