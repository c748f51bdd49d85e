/*
 * Keeps the workbook view's cursor matched to incoming state commands and drives two WinForms
 * timers: a 50 ms one that ticks AdvanceStateVersion and a 250 ms one that ticks OnTrackingEnded.
 * OnSessionEnded and ReleaseAnchor start and stop the fast timer, and OnLayoutChanged and
 * ResetTracking do the same for the slow one. OnStateChanged disposes both timers for good, after
 * which those timer steps are skipped.
 */
using System.Windows.Forms;
using SpreadsheetGear.Windows.Forms;

internal class CursorTracker : WindowInteractionBase
{
    private Timer trackingTimer;

    private Timer layoutTimer;

    internal CursorTracker(IWorkbookWindow A_0)
        : base(A_0)
    {
        trackingTimer = new Timer();
        trackingTimer.Interval = 50;
        trackingTimer.Tick += AdvanceStateVersion;
        layoutTimer = new Timer();
        layoutTimer.Interval = 250;
        layoutTimer.Tick += OnTrackingEnded;
    }

    internal override void ApplyCommand(StateCommand A_0)
    {
        // The command value is cast to CursorKind, and a null cursor or one already set leaves the
        // view unchanged.
        Cursor by = SpreadsheetUiHelpers.GetCursorForKind((CursorKind)A_0);
        if (by != null && by != GetWorkbookView().Cursor)
        {
            GetWorkbookView().Cursor = by;
        }
    }

    internal override void OnStateChanged()
    {
        if (trackingTimer != null)
        {
            trackingTimer.Enabled = false;
            trackingTimer.Dispose();
            trackingTimer = null;
        }
        if (layoutTimer != null)
        {
            layoutTimer.Enabled = false;
            layoutTimer.Dispose();
            layoutTimer = null;
        }
    }

    internal override void OnLayoutChanged()
    {
        if (layoutTimer != null)
        {
            if (!layoutTimer.Enabled)
            {
                layoutTimer.Enabled = true;
            }
            // Stop then Start restarts the countdown, so OnTrackingEnded first fires 250 ms after
            // the last layout change in a burst.
            layoutTimer.Stop();
            layoutTimer.Start();
        }
    }

    internal override void OnSessionEnded()
    {
        SetStateVersion(0);
        if (trackingTimer != null)
        {
            trackingTimer.Enabled = true;
        }
    }

    internal override void ReleaseAnchor()
    {
        if (trackingTimer != null)
        {
            trackingTimer.Enabled = false;
        }
        SetStateVersion(0);
    }

    internal override void ResetTracking()
    {
        if (layoutTimer != null)
        {
            layoutTimer.Enabled = false;
        }
    }

    private WorkbookView GetWorkbookView()
    {
        return (WorkbookView)(object)GetHost();
    }
}
