/*
 * An abstract sheet tool that routes pointer input over cell links. It reaches the primary view of
 * the session and asks two sets taken from that view whether the pointer position hits them. It
 * then acts on the link found at the current row and column. Clicks, pointer-up, view changes,
 * deactivation and wheel deltas of 5 or more each pass a position or a reset to the
 * GetHyperlinkSet result.
 */
using System;

internal abstract class CellLinkTool : SheetToolBase {
    internal ឮ.hb GetHyperlinkSet() {
        return this.GetViewState().czb();
    }

    internal ឮ GetViewState() {
        return this.GetSession().PrimaryView;
    }

    internal ឮ.gy GetCellLinks() {
        return this.GetViewState().czc();
    }

    internal CellLinkTool(WindowInteractionBase A_0) : base(A_0) {}

    internal override StateCommand ResolveHitType(InputEventArgs A_0) {
        // The GetHyperlinkSet test runs first, so a position hit by both sets resolves to its
        // command; if neither set is hit, the result is Stop.
        if (this.GetHyperlinkSet().ᜀ(A_0.ᜅ(), 
                A_0.ᜆ())) {
            return StateCommand.ᜑ;
        }
        if (this.GetCellLinks().ᜂ(A_0.ᜅ(), 
                A_0.ᜆ())) {
            return StateCommand.ᜐ;
        }
        return StateCommand.Stop;
    }

    internal override bool IsApplicable(InputEventArgs A_0) {
        // The position is tested only when the view's flag is set; otherwise the result is false.
        if (this.GetViewState().czd()) {
            return this.GetViewState().ᜑ().ᜀ(A_0.ᜅ(), 
                A_0.ᜆ());
        }
        return false;
    }

    internal override void FindTargetTool(InputEventArgs A_0, out SheetToolBase A_1) {
        base.FindTargetTool(A_0, out A_1);
        // Nothing happens unless there is an active selection or changes are being tracked; a hit
        // in the first set at the current cell also ends here.
        if (!this.HasActiveSelection() && 
                    !this.IsTrackingChanges()) {
            return;
        }
        if (this.GetHyperlinkSet().ᜁ(this.GetRow(), 
                this.GetColumn())) {
            return;
        }
        SheetWindowMap link = this.GetCellLinks().ᜁ(this.GetRow(), 
                this.GetColumn());
        if (link == null) {
            return;
        }
        // Reserved is called and activation is skipped when the option flag is set but the link
        // cannot activate.
        if (this.GetViewOptions().chz() && 
                    !link.CanActivate()) {
            WorkbookHelpers.Reserved();
            return;
        }
        if (!this.GetViewOptions().IsActive()) {
            return;
        }
        // The selected state is read before Activate, so the explorer opens only for a link that
        // was already selected and an event value of 2.
        bool ch = link.IsSelected();
        link.Activate(true);
        if (ch && 
                    A_0.ᜁ() == 2 && 
        this.HasActiveSelection() && this.GetSession().AllowWorkbookExplorer) {
            this.GetSession().PanelContext.ShowWorkbookExplorer(this.GetSession(), 
        link.GetSheet(), 
        null, 
        false, 
        true);
        }
    }

    internal override void OnWheelDelta(int A_0) {
        base.OnWheelDelta(A_0);
        // Deltas below 5 get only the base handling.
        if (A_0 >= 5) {
            this.GetHyperlinkSet().ᜁ(this.GetEndRow(), 
            this.GetEndColumn());
        }
    }

    internal override void OnViewChanged(EventArgs A_0) {
        base.OnViewChanged(A_0);
        this.GetHyperlinkSet().ᜃ();
    }

    internal override void OnPointerUp(InputEventArgs A_0) {
        base.OnPointerUp(A_0);
        this.GetHyperlinkSet().ᜂ(this.GetEndRow(), 
            this.GetEndColumn());
    }

    internal override void TryHandleClick(InputEventArgs A_0, out SheetToolBase A_1) {
        base.TryHandleClick(A_0, out A_1);
        this.GetHyperlinkSet().ᜃ();
        this.GetHyperlinkSet().ᜂ(A_0.ᜅ(), 
            A_0.ᜆ());
        A_0.ᜀ(true);
    }

    internal override void OnDeactivate() {
        base.OnDeactivate();
        this.GetHyperlinkSet().ᜃ();
    }
}
