/*
 * Routes pointer, wheel and keyboard input from a HyperlinkContext host to the SelectionTracker
 * under the pointer, tracking anchor, current and previous coordinates in that tracker's local
 * space. HandlePointerMove hit-tests, records the pointer state and anchor, then lets the tracker
 * begin, handing off to successor trackers as they are returned. HandleWheel moves the position
 * and raises Drag or Hover actions, and HandleDrop ends the gesture. Most handlers run between
 * AcquireHostLock and ReleaseHostLock in try/finally. Subclasses get each action's result through
 * OnStateChanged and supply RefreshZoom, FinishDragBatch, BeginRelease and ResetPending.
 */
using System;

abstract class MouseInteractionBase
{
    private readonly HyperlinkContext host;
    /// <summary>
    /// Null when nothing is under the pointer; whenever it is replaced, the old tracker is detached
    /// first.
    /// </summary>
    private SelectionTracker tracker;
    /// <summary>
    /// PointerState.None means no gesture; IsDragging needs both this and a tracker.
    /// </summary>
    private PointerState pointerState;
    /// <summary>
    /// Raised only by OnEventSerialAdvanced while dragging, and passed to the tracker's Advance.
    /// </summary>
    private int eventSerial;
    /// <summary>
    /// Anchor is fixed when a gesture begins; DeltaX is current minus anchor and MoveDeltaX is
    /// current minus previous, so anchor 10, previous 14, current 17 gives 7 and 3.
    /// </summary>
    private int anchorX;
    private int anchorY;
    private int currentX;
    private int currentY;
    private int previousX;
    private int previousY;
    /// <summary>
    /// Sums wheel deltas in one direction; a reversal restarts it, and after a zoom step only the
    /// remainder modulo 120 is kept.
    /// </summary>
    private int wheelAccumulator;
    /// <summary>
    /// Set when a gesture begins in the Moving state and the tracker allows detaching.
    /// </summary>
    private bool detached;

    internal MouseInteractionBase(HyperlinkContext A_0)
      {
      host = A_0;
      }
    [System.Runtime.CompilerServices.SpecialName]
    internal abstract void OnStateChanged(ChangeKind A_0);

    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsDragging()
      {
      return this.HasTracker() && pointerState != PointerState.None;
      }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsCaptured()
      {
      return this.Host().IsMouseCaptured;
      }
    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsDetached()
      {
      return detached;
      }
    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsScrollable()
      {
      return this.Viewport().IsColumnFrozen();
      }
    [System.Runtime.CompilerServices.SpecialName]
    internal int AnchorX()
      {
      return anchorX;
      }
    [System.Runtime.CompilerServices.SpecialName]
    internal int AnchorY()
      {
      return anchorY;
      }
    [System.Runtime.CompilerServices.SpecialName]
    internal int DeltaX()
      {
      return currentX - anchorX;
      }
    [System.Runtime.CompilerServices.SpecialName]
    internal int MoveDeltaX()
      {
      return currentX - previousX;
      }
    [System.Runtime.CompilerServices.SpecialName]
    internal int DeltaY()
      {
      return currentY - anchorY;
      }
    [System.Runtime.CompilerServices.SpecialName]
    internal int MoveDeltaY()
      {
      return currentY - previousY;
      }
    [System.Runtime.CompilerServices.SpecialName]
    internal int CurrentX()
      {
      return currentX;
      }
    [System.Runtime.CompilerServices.SpecialName]
    internal int CurrentY()
      {
      return currentY;
      }
    [System.Runtime.CompilerServices.SpecialName]
    internal LayoutInfo Layout()
      {
      return Commands().GetLayout();
      }
    [System.Runtime.CompilerServices.SpecialName]
    internal bool HasTracker()
      {
      return tracker != null;
      }
    [System.Runtime.CompilerServices.SpecialName]
    internal SheetInteractionBase Viewport()
      {
      return this.Host().GetInteraction();
      }
    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsPressed()
      {
      return pointerState == PointerState.Pressed;
      }

    [System.Runtime.CompilerServices.SpecialName]
    internal SelectionTracker Tracker()
      {
      return tracker;
      }
    [System.Runtime.CompilerServices.SpecialName]
    internal int EventSerial()
      {
      return eventSerial;
      }
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetEventSerial(int A_0)
      {
      eventSerial = A_0;
      }
    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsMoving()
      {
      return pointerState == PointerState.Moving;
      }

    [System.Runtime.CompilerServices.SpecialName]
    internal SheetAccessor ScrollState()
      {
      return this.Host().GetSheetAccessor();
      }
    [System.Runtime.CompilerServices.SpecialName]
    internal ItemInfo ItemUnderPointer()
      {
      return this.Model().GetItemInfo();
      }
    [System.Runtime.CompilerServices.SpecialName]
    internal AxisSet Model()
      {
      return this.Host().GetModel();
      }
    [System.Runtime.CompilerServices.SpecialName]
    internal bool CanZoom()
      {
      return this.Viewport().HasSplitColumns();
      }
    [System.Runtime.CompilerServices.SpecialName]
    internal CommandHost Commands()
      {
      return this.Host().GetCommandHost();
      }
    [System.Runtime.CompilerServices.SpecialName]
    internal HyperlinkContext Host()
      {
      return host;
      }
    abstract internal void RefreshZoom();
    abstract internal void FinishDragBatch();
    virtual internal void OnIdle()
      {
      }
    abstract internal void BeginRelease();
    abstract internal void ResetPending();

    internal void AcquireHostLock()
      {
      this.Host().GetLock();
      }

    internal void ReleaseHostLock()
      {
      this.Host().ReleaseLock();
      }

    internal void HandleUpdate(KeyEvent A_0)
      {
      // Keyboard actions reach the tracker only when one of these viewport conditions holds, and
      // they carry a null position.
      if (this.IsScrollable() || this.CanZoom())
        {
        if (this.HasTracker())
          {
          this.RaiseAction((CellPosition)null, ActionKind.Keyboard);
          }
        }
      }

    internal void HandlePointerDown(CellPosition A_0)
      {
      this.AcquireHostLock();
      try
        {
        if (this.HasTracker())
          {
          this.Tracker().OnPointerDown(this.Tracker().ToLocal(A_0));
          }
        // The event is marked handled even when no tracker was found.
        A_0.SetHandled(true);
        }
      finally
        {
        this.ReleaseHostLock();
        }
      }

    internal void HandlePointerUp(CellPosition A_0)
      {
      this.AcquireHostLock();
      try
        {
        if (this.HasTracker())
          {
          this.Tracker().OnPointerUp(this.Tracker().ToLocal(A_0));
          }
        A_0.SetHandled(true);
        }
      finally
        {
        this.ReleaseHostLock();
        }
      }

    internal void HandlePointerMove(CellPosition A_0)
      {
      // Pending work is reset before the lock is taken.
      this.ResetPending();
      this.AcquireHostLock();
      try
        {
        // Re-hit-testing happens only outside a drag, so a running drag keeps its tracker.
        this.UpdateTracker(A_0);
        if (this.HasTracker() && !this.IsDragging())
          {
          this.pointerState = A_0.GetPointerState();
          this.detached = this.IsMoving() && this.Tracker().CanDetach();
          CellPosition position;
          position = this.Tracker().ToLocal(A_0);
          // Anchor, current and previous all start at the same local point, so every delta starts
          // at zero.
          this.anchorX = this.currentX = this.previousX = position.GetX();
          this.anchorY = this.currentY = this.previousY = position.GetY();
          SelectionTracker next;
          // TryBegin may return a successor; the loop detaches the old tracker, converts the point
          // again in the new tracker's space, raises Enter and resets the anchor until no
          // successor is returned.
          this.Tracker().TryBegin(position, out next);
          while (next != null)
            {
            this.Tracker().Detach();
            this.tracker = next;
            position = this.Tracker().ToLocal(A_0);
            this.RaiseAction(position, ActionKind.Enter);
            this.anchorX = this.currentX = this.previousX = position.GetX();
            this.anchorY = this.currentY = this.previousY = position.GetY();
            this.Tracker().TryBegin(position, out next);
            }
          // Called once, after the whole hand-off chain has settled.
          this.FinishDragBatch();
          }
        A_0.SetHandled(true);
        }
      finally
        {
        this.ReleaseHostLock();
        }
      }
    internal void NotifyChanged(EventArgs A_0)
      {
      if (this.HasTracker())
        {
        this.Tracker().OnChanged(A_0);
        }
      // Outside a drag, a change releases the tracker and clears the pending state.
      if (!this.IsDragging())
        {
        this.ReleaseTracker();
        }
      }

    internal void HandleWheel(CellPosition A_0)
      {
      // Hover handling runs first and may clear the pointer state, which turns the drag branch
      // below into hover.
      this.HandleHover(A_0);
      if (this.Host().IsInteractive())
        {
        this.UpdateTracker(A_0);
        if (this.HasTracker())
          {
          A_0 = this.Tracker().ToLocal(A_0);
          // Previous is saved before current is overwritten, so MoveDeltaX and MoveDeltaY describe
          // just this event.
          this.previousX = this.currentX;
          this.previousY = this.currentY;
          this.currentX = A_0.GetX();
          this.currentY = A_0.GetY();
          this.Tracker().UpdatePosition(A_0);
          if (this.IsDragging())
            {
            this.Tracker().DragTo(A_0);
            this.RaiseAction(A_0, ActionKind.Drag);
            }
          else
            {
            this.RaiseAction(A_0, ActionKind.Hover);
            // The zoom is refreshed only when the local position actually moved.
            if (this.previousX != this.currentX || this.previousY != this.currentY)
              {
              this.RefreshZoom();
              }
            }
          }
        A_0.SetHandled(true);
        }
      }

    internal void HandleDrop(CellPosition A_0)
      {
      this.AcquireHostLock();
      try
        {
        // The drop counts only if its pointer state matches the one recorded when the gesture
        // began.
        if (this.HasTracker() && A_0.GetPointerState() == this.pointerState)
          {
          this.BeginRelease();
          CellPosition position;
          position = this.Tracker().ToLocal(A_0);
          SelectionTracker next;
          this.Tracker().TryEnd(position, out next);
          // Unlike the begin loop, at most one hand-off is followed here; a second successor is
          // ignored.
          if (next != null)
            {
            this.Tracker().Detach();
            this.tracker = next;
            position = this.Tracker().ToLocal(A_0);
            this.RaiseAction(position, ActionKind.Enter);
            this.Tracker().TryEnd(position, out next);
            }
          this.ClearPointerState();
          }
        }
      finally
        {
        this.ReleaseHostLock();
        }
      }
    internal void HandleWheelZoom(CellPosition A_0)
      {
      this.AcquireHostLock();
      try
        {
        // In one viewport mode the wheel zooms and in the other it scrolls; neither happens during
        // a drag.
        if (this.Host().IsInteractive() && !this.IsDragging())
          {
          if (this.IsScrollable())
            {
            if (this.Layout().IsFixed())
              {
              // A fixed layout stops zooming and leaves the event unhandled.
              return;
              }
            SpreadsheetGear.IWorksheetWindowInfo windowInfo;
            windowInfo = this.Host().GetActiveWindowInfo();
            if (windowInfo != null)
              {
              int wheelStep;
              wheelStep = 120;
              int delta;
              delta = A_0.GetWheelDelta();
              int zoom;
              zoom = windowInfo.Zoom;
              int minZoom;
              minZoom = 10;
              int maxZoom;
              maxZoom = 400;
              int zoomStep;
              zoomStep = 15;
              // A change of direction replaces the accumulator with the new delta instead of
              // adding to it.
              if (this.wheelAccumulator > 0 && delta < 0 || this.wheelAccumulator < 0 && delta > 0)
                {
                this.wheelAccumulator = delta;
                }
              else
                {
                this.wheelAccumulator += delta;
                }
              if (System.Math.Abs(this.wheelAccumulator) >= wheelStep)
                {
                int change;
                // Integer division truncates toward zero: 240 gives 240/8=30, 30/15=2, 2*15=30, so
                // zoom 100 becomes 130; 120 gives +15 and -120 gives -15.
                change = this.wheelAccumulator / 8 / zoomStep * zoomStep;
                int newZoom;
                newZoom = zoom + change;
                // At the minimum with a non-increasing result, or at the maximum with a
                // non-decreasing one, nothing changes and the event stays unhandled.
                if (!(newZoom <= zoom && zoom == minZoom) && !(newZoom >= zoom && zoom == maxZoom))
                  {
                  // For example, zoom 20 with a change of -15 gives 5, which is clamped up to 10.
                  newZoom = CellClamp.Clamp(minZoom, newZoom, maxZoom);
                  if (zoom != newZoom)
                    {
                    windowInfo.Zoom = newZoom;
                    }
                  A_0.SetHandled(true);
                  }
                // The remainder keeps its sign: -250 leaves -10 toward the next step.
                this.wheelAccumulator %= wheelStep;
                return;
                }
              }
            }
          else
            {
            // The scroll direction comes from the sign and the amount from delta/40, so -120
            // scrolls down by 3; the event is handled only if TryRender returns true.
            if (this.ScrollState().TryRender(true, ((A_0.GetWheelDelta() < 0) ? ChartBase.Direction.Down : ChartBase.Direction.Up), false, ArrayCopy.Abs(A_0.GetWheelDelta() / 40)))
              {
              A_0.SetHandled(true);
              }
            }
          }
        }
      finally
        {
        this.ReleaseHostLock();
        }
      }
    protected void OnEventSerialAdvanced(object A_0, EventArgs A_1)
      {
      this.AcquireHostLock();
      try
        {
        if (this.HasTracker() && this.IsDragging())
          {
          // The serial is incremented before the call, so the tracker sees the new value.
          this.Tracker().Advance(++this.eventSerial);
          }
        }
      finally
        {
        this.ReleaseHostLock();
        }
      }

    protected void OnHostClosing(object A_0, EventArgs A_1)
      {
      this.AcquireHostLock();
      try
        {
        // Closing cancels the tracker but does not detach it, clear it or reset the pointer state.
        this.ResetPending();
        if (this.HasTracker())
          {
          this.Tracker().Cancel();
          }
        }
      finally
        {
        this.ReleaseHostLock();
        }
      }
    internal void HandleHover(CellPosition A_0)
      {
      // The gesture state is dropped when the pointer reports no state or the host has lost mouse
      // capture.
      if (A_0.GetPointerState() == PointerState.None || !this.IsCaptured())
        {
        this.ClearPointerState();
        }
      }
    private void UpdateTracker(CellPosition A_0)
      {
      // This equals !IsDragging, since IsDragging already requires a tracker.
      if (!this.HasTracker() || !this.IsDragging())
        {
        SelectionTracker found;
        // The overlay is hit-tested first; the item under the pointer is tried only when the
        // overlay finds nothing.
        found = this.Host().GetOverlay().HitTest(A_0);
        if (found == null)
          {
          found = this.ItemUnderPointer().HitTest(A_0);
          }
        if (this.tracker != found)
          {
          if (this.HasTracker())
            {
            this.tracker.Detach();
            }
          this.tracker = found;
          }
        }
      }

    private void ReleaseTracker()
      {
      if (this.HasTracker())
        {
        // The release order matters: BeginRelease, Detach, then null the field, then notify
        // Released, so subclasses see no tracker by the time they are notified.
        this.BeginRelease();
        this.Tracker().Detach();
        this.tracker = null;
        this.OnStateChanged(ChangeKind.Released);
        }
      // The pointer state and pending work are cleared even when there was no tracker.
      this.ClearPointerState();
      this.ResetPending();
      }

    private void ClearPointerState()
      {
      this.pointerState = PointerState.None;
      }

    private void RaiseAction(CellPosition A_0, ActionKind A_1)
      {
      // A tracker must be present; the ChangeKind that Apply returns for the action goes to
      // OnStateChanged.
      this.OnStateChanged(this.Tracker().Apply(A_0, A_1));
      }
    }
