/*
 * Shared base for sheet tools, built around the WindowInteractionBase given to the constructor.
 * Every accessor reads through that object, which supplies interaction coordinates and flags, the
 * host session, the workbook and the command router. Event hooks are virtual and do nothing by
 * default. FindTargetTool and TryHandleClick return a null tool by default, and TransformEvent
 * returns the event unchanged, so subclasses override only what they need. Commands and update
 * operations go through the EditSession returned by GetWheelInput. An optional parent tool can be
 * stored with SetParent.
 */
using System;

internal abstract class SheetToolBase {
    /// <summary>
    /// Set only in the constructor; if it is null, every accessor that goes through GetContext
    /// throws NullReferenceException.
    /// </summary>
    private WindowInteractionBase interaction;

    /// <summary>
    /// Null until SetParent is called; within this class it is only stored and returned.
    /// </summary>
    private SheetToolBase parent;

    internal Validator GetActiveValidator() {
        return this.GetCommandManager().ActiveValidator;
    }

    internal SpreadsheetGear.Commands.CommandManager GetCommandManager() {
        return this.GetWorkbook().GetCommandManager();
    }

    internal virtual bool ShouldSkipHandling() {
        return false;
    }

    internal bool IsReadyForInput() {
        return this.GetContext().CanScroll;
    }

    internal void SetHitResult(StateCommand A_0) {
        this.GetContext().ApplyCommand(A_0);
    }

    /// <summary>
    /// GetRow reads StartX and GetColumn reads StartY, the start point of the interaction;
    /// GetEndRow and GetEndColumn read CurrentX and CurrentY, the current point.
    /// </summary>
    internal int GetRow() {
        return this.GetContext().StartX;
    }

    internal int GetColumn() {
        return this.GetContext().StartY;
    }

    /// <summary>
    /// Go by the properties read here, not by the method names: DeltaX, PreviousDeltaX and DeltaY.
    /// </summary>
    internal int GetRowOffset() {
        return this.GetContext().DeltaX;
    }

    internal int GetColumnOffset() {
        return this.GetContext().PreviousDeltaX;
    }

    internal int GetSheetIndex() {
        return this.GetContext().DeltaY;
    }

    internal int GetEndRow() {
        return this.GetContext().CurrentX;
    }

    internal int GetEndColumn() {
        return this.GetContext().CurrentY;
    }

    internal EditManager GetViewOptions() {
        return this.GetContext().Snapshot;
    }

    /// <summary>
    /// IsStarted and IsDragging (IsTrackingChanges) are separate flags; CellLinkTool goes on if
    /// either is true.
    /// </summary>
    internal bool HasActiveSelection() {
        return this.GetContext().IsStarted;
    }

    internal WindowInteractionBase GetContext() {
        return interaction;
    }

    internal SheetToolBase GetParent() {
        return this.parent;
    }

    internal void SetParent(SheetToolBase A_0) {
        this.parent = A_0;
    }

    internal bool IsTrackingChanges() {
        return this.GetContext().IsDragging;
    }

    internal EditSession GetCommandRouter() {
        return this.GetContext().GetWheelInput();
    }

    internal bool IsWindowActive() {
        return this.GetContext().CanZoom;
    }

    internal PanelContext GetWorkbook() {
        return this.GetContext().GetSelection();
    }

    internal IWorkbookWindow GetSession() {
        return this.GetContext().GetHost();
    }

    internal SheetToolBase(WindowInteractionBase A_0) {
        interaction = A_0;
    }

    internal abstract bool IsApplicable(InputEventArgs A_0);

    /// <summary>
    /// Passes the command and flag to the router's ᜀ and returns that call's result unchanged.
    /// </summary>
    internal bool ExecuteCommand(SpreadsheetGear.Commands.Command A_0, bool A_1) {
        return this.GetCommandRouter().ᜀ(A_0, A_1);
    }

    internal virtual StateCommand ResolveHitType(InputEventArgs A_0) {
        return StateCommand.Stop;
    }

    /// <summary>
    /// Only Cancel2 and Enter2 reach ResolveHitType; every other kind returns ᜀ without looking at
    /// the event.
    /// </summary>
    internal virtual StateCommand ResolveHitTypeForMode(InputEventArgs A_0, TransitionKind A_1) {
        if (A_1 == TransitionKind.Cancel2 || 
            A_1 == TransitionKind.Enter2) {
            return this.ResolveHitType(A_0);
        }
        return StateCommand.ᜀ;
    }

    /// <summary>
    /// Both this method and ReleaseLock2 act on the session returned by GetSession at the time of
    /// the call.
    /// </summary>
    internal void AcquireLock() {
        this.GetSession().GetLock();
    }

    internal void RunOperation(UpdateFlags A_0) {
        this.GetCommandRouter().ᜀ(A_0);
    }

    internal void RunOperationWithOptions(UpdateFlags A_0, StyleFlags A_1) {
        this.GetCommandRouter().ᜀ(A_0, A_1);
    }

    internal virtual void OnPointerEnter(InputEventArgs A_0) {
    }

    internal virtual void OnPointerLeave(InputEventArgs A_0) {
    }

    /// <summary>
    /// Overrides that call this first start from a null target and keep it unless they assign one.
    /// </summary>
    internal virtual void FindTargetTool(InputEventArgs A_0, out SheetToolBase A_1) {
        A_1 = null;
    }

    internal virtual void OnWheelDelta(int A_0) {
    }

    internal virtual void OnPointerDown(InputEventArgs A_0) {
    }

    internal virtual void OnCancel() {
    }

    internal virtual void OnViewChanged(EventArgs A_0) {
    }

    internal virtual void OnPointerUp(InputEventArgs A_0) {
    }

    internal virtual void TryHandleClick(InputEventArgs A_0, out SheetToolBase A_1) {
        A_1 = null;
    }

    /// <summary>
    /// Identity by default; overrides can return a different event object.
    /// </summary>
    internal virtual InputEventArgs TransformEvent(InputEventArgs A_0) {
        return A_0;
    }

    internal virtual void OnDeactivate() {
    }

    internal void ReleaseLock2() {
        this.GetSession().ReleaseLock();
    }

    /// <summary>
    /// Nothing is searched here: the workbook's ShowDialog is called with the session and the name,
    /// and the dialog it returns is passed back.
    /// </summary>
    internal IDialogForm FindNamedObject(string A_0) {
        return this.GetWorkbook().ShowDialog(this.GetSession(), A_0);
    }
}
