/*
 * Routes keyboard input on a sheet while shapes have the focus, through two abstract key handlers
 * built on KeyHandlerBase. In both, DispatchKey first calls ᜂ(true) on the event, compares ᜃ()
 * with Key values, and then passes each handling method's result back through ᜂ.
 * ShapeNavigationHandler only forwards page and function keys to the base handlers.
 * ShapeEditHandler adds shape editing: arrows nudge the selection through the shared controller,
 * Tab walks through visible shapes, Escape clears, and Delete or Back runs a delete command. Every
 * selection change goes through SelectShape, which calls the controller's ApplyShape and then
 * ApplySelectionChange.
 */
using System;
using SpreadsheetGear;
using SpreadsheetGear.Shapes;
using SpreadsheetGear.Commands;

internal abstract class ShapeNavigationHandler : KeyHandlerBase {
    // Constructors
    internal ShapeNavigationHandler(SheetInteractionBase interaction)
        : base(interaction) {
    }

    internal override void DispatchKey(ViewState keyEvent) {
        // Tab and Enter fall through with only this true value, so they are claimed without any
        // action here.
        keyEvent.ᜂ(true);

        switch (keyEvent.ᜃ()) {
        case Key.Tab:
        case Key.Enter:
            break;

        // PageUp and PageDown have separate cases but do the same thing.
        case Key.PageUp:
            keyEvent.ᜂ(this.TryHandlePageKey(keyEvent));
            break;

        case Key.PageDown:
            keyEvent.ᜂ(this.TryHandlePageKey(keyEvent));
            break;

        case Key.F2:
        case Key.F3:
        case Key.F6:
        case Key.F9:
        case Key.F12:
            keyEvent.ᜂ(this.TryHandleFunctionKey(keyEvent));
            break;

        default:
            // Any key not listed above passes false.
            keyEvent.ᜂ(false);
            break;
        }
    }

    /// <summary>
    /// Commands are ignored by this handler.
    /// </summary>
    internal override void OnCommand(TextToken command) {
    }

    /// <summary>
    /// Shift on its own always passes true.
    /// </summary>
    internal override void HandleShiftKey(ViewState keyEvent) {
        keyEvent.ᜂ(true);
    }
}


internal abstract class ShapeEditHandler : KeyHandlerBase {
    /// <summary>
    /// Set once in the constructor; supplies the selection, host, shape collection and shape range
    /// used below.
    /// </summary>
    private ShapeToolBase controller;

    // Constructors
    internal ShapeEditHandler(SheetInteractionBase interaction, ShapeToolBase controller)
        : base(interaction) {
        this.controller = controller;
    }

    internal override bool TryHandleEditKey(ViewState keyEvent) {
        bool isHandled = base.TryHandleEditKey(keyEvent);
        // Extra handling runs only when the base declined, Alt is not held and the workbook
        // control allows edit commands.
        if (!isHandled && !this.IsAltPressed() && this.WorkbookControl().AllowEditCommands) {
            switch (keyEvent.ᜃ()) {
            case Key.Delete:
            case Key.Back:
                // Delete the selected shapes.
                if (this.SheetState().CanFormatShapes) {
                    Command cmdDelete = new ShapeCommands.DeleteShapesCommand(this.GetShapeRange());
                    this.ExecuteCommand(cmdDelete, true);
                    isHandled = true;
                }
                break;
            // Ctrl+D without Shift is reported handled when shapes can be formatted, and no
            // command is run here.
            case Key.D:
                if (this.IsControlPressed() && !this.IsShiftPressed() && this.SheetState().CanFormatShapes) {
                    isHandled = true;
                }
                break;

            }
        }

        return isHandled;
    }

    internal override bool TryHandleFunctionKey(ViewState keyEvent) {
        bool isHandled = base.TryHandleFunctionKey(keyEvent);
        if (!isHandled) {
            // Only Shift+F6 without Alt or Ctrl qualifies; ShowDialog is called only after the
            // other checks pass, and a null result leaves the key unhandled.
            if (keyEvent.ᜃ() == Key.F6 && !this.IsAltPressed() && !this.IsControlPressed() && this.IsShiftPressed() && this.WorkbookControl().AllowShapeExplorer && this.ShowDialog(WorkbookHelpers.ShapeExplorerName) != null) {
                isHandled = true;
            }
        }

        return isHandled;
    }

    /// <summary>
    /// Unlike the navigation handler, F5 is routed here, and Enter goes to HandleTabKey, which
    /// returns false for it.
    /// </summary>
    internal override void DispatchKey(ViewState keyEvent) {
        keyEvent.ᜂ(true);

        switch (keyEvent.ᜃ()) {
        case Key.PageUp:
        case Key.PageDown:
            keyEvent.ᜂ(this.TryHandlePageKey(keyEvent));
            break;
        case Key.F2:
        case Key.F3:
        case Key.F5:
        case Key.F6:
        case Key.F9:
        case Key.F12:
            keyEvent.ᜂ(this.TryHandleFunctionKey(keyEvent));
            break;
        case Key.Enter:
        case Key.Tab:
            keyEvent.ᜂ(this.HandleTabKey(keyEvent));
            break;
        case Key.Left:
        case Key.Right:
        case Key.Up:
        case Key.Down:
            keyEvent.ᜂ(this.HandleArrowKey(keyEvent));
            break;
        case Key.Delete:
        case Key.Back:
        case Key.C:
        case Key.D:
        case Key.X:
        case Key.Y:
        case Key.Z:
        case Key.V:
            keyEvent.ᜂ(this.TryHandleEditKey(keyEvent));
            break;
        case Key.Escape:
            keyEvent.ᜂ(this.HandleEscapeKey(keyEvent));
            break;
        case Key.ProcessKey:
            keyEvent.ᜂ(this.HandleImeKey(keyEvent));
            break;
        default:
            keyEvent.ᜂ(false);
            break;
        }
    }

    internal override void HandleShiftKey(ViewState keyEvent) {
        keyEvent.ᜂ(true);
    }

    /// <summary>
    /// Once the base declines, this always scrolls and returns true.
    /// </summary>
    internal override bool TryHandlePageKey(ViewState keyEvent) {
        bool isHandled = base.TryHandlePageKey(keyEvent);
        if (!isHandled) {
            // Scroll by a page up or down.
            bool shouldScrollIntoView = !this.IsAltPressed();
            bool down = keyEvent.ᜃ() == Key.PageDown;
            this.ScrollModel().Update(shouldScrollIntoView, down ? ScrollHandler.ScrollDirection.Increment : ScrollHandler.ScrollDirection.Decrement, true, 1);

            isHandled = true;
        }

        return isHandled;
    }

    /// <summary>
    /// Returns the controller's selection, which HandleTabKey uses to find the current shape.
    /// </summary>
    private SelectionModel GetCommentCollection() {
        return this.GetController().GetSelection();
    }

    private ShapeToolBase GetController() {
        return this.controller;
    }

    private ShapeHost GetShapeSelector() {
        return this.GetController().GetHost();
    }

    private IShapes GetShapes() {
        return this.GetController().con();
    }

    private IShapeRange GetShapeRange() {
        return this.GetController().coo();
    }

    // Clear the shape selection.
    private void ClearShapeSelection() {
        this.SelectShape(null, SelectionTarget.None, SelectionFlag.Clear);
    }

    /// <summary>
    /// The editor is cancelled first; the selection is cleared only if the lock state of the
    /// range's first shape reports it as selected.
    /// </summary>
    private void DeselectActiveShape() {
        this.Editor().Cancel();

        IShapeRange range = this.GetShapeRange();
        bool isShapeSelected, isInAnchorBox;
        this.GetShapeSelector().GetLockState(range[0], out isShapeSelected, out isInAnchorBox);
        if (isShapeSelected) {
            this.ClearShapeSelection();
        }
    }

    // Private Methods
    private bool HandleArrowKey(ViewState keyEvent) {
        // Alt or Shift with an arrow is not handled, so those combinations never nudge.
        if (this.IsAltPressed() || this.IsShiftPressed()) {
            return false;
        }

        int deltaX = 0;
        int deltaY = 0;
        switch (keyEvent.ᜃ()) {
        case Key.Left:
            deltaX = -1;
            break;
        case Key.Right:
            deltaX = 1;
            break;
        case Key.Up:
            deltaY = -1;
            break;
        case Key.Down:
            deltaY = 1;
            break;
        }

        // Both delta pairs get the same values, and the call sits between ᜟ and ᜠ on the
        // controller; Left gives (-1, 0, -1, 0), Down gives (0, 1, 0, 1).
        this.GetController().ᜟ();
        this.GetController().ᜀ(deltaX, deltaY, deltaX, deltaY, MoveMode.Nudge);
        this.GetController().ᜠ();

        return true;
    }

    private bool HandleTabKey(ViewState keyEvent) {
        // Only Tab cycles shapes; Enter is returned as unhandled.
        if (keyEvent.ᜃ() == Key.Enter) {
            return false;
        }

        // If we have a shape selection, remove the selection.
        if (this.Editor().IsEditing) {
            this.DeselectActiveShape();
        } else {
            // Otherwise, select the next visible shape.  We only
            // stop when we have come back to the shape we
            // started with.
            IShapes shapes = this.GetShapes();
            int shapeCount = shapes.Count;
            // With zero or one shape nothing is selected, but Tab is still reported handled.
            if (shapeCount > 1) {
                // The last shape in the selection is the starting point, or null when nothing is
                // selected.
                IShape current = this.GetCommentCollection().HasShapes ? this.GetCommentCollection().Last : null;
                int initialIndex = IndexOf(shapes, current);
                int index = initialIndex;
                // The starting shape is checked last. For example, with 3 shapes and a start index
                // of 1, a forward Tab checks 2, then 0, then 1, and stops; if none is visible, the
                // selection stays as it was.
                do {
                    // Shift + Tab backwards through the collection.
                    if (this.IsShiftPressed()) {
                        index--;
                        if (index < 0)
                            index = shapeCount - 1;
                    } else {
                        index++;
                        if (index > shapeCount - 1)
                            index = 0;
                    }

                    // Retrieve the shape and see if it is visible.
                    IShape shape = shapes[index];
                    if (shape.Visible) {
                        this.SelectShape(shape, SelectionTarget.Shape, SelectionFlag.Replace);
                        break;
                    }
                } while (index != initialIndex);
            }
        }

        return true;
    }

    /// <summary>
    /// Always reports Escape as handled, whether it deselects the active shape or clears the whole
    /// selection.
    /// </summary>
    private bool HandleEscapeKey(ViewState keyEvent) {
        // Turn off an active shape.
        if (this.Editor().IsEditing) {
            this.DeselectActiveShape();
        } else {
            this.ClearShapeSelection();
        }

        return true;
    }

    /// <summary>
    /// The position of the shape in the collection; without a current shape the last position, so
    /// a forward Tab starts at the first shape and a lap still ends.
    /// </summary>
    private static int IndexOf(IShapes shapes, IShape shape) {
        // Matching is by reference. A shape that is not in the collection also falls back to the
        // last index.
        if (shape != null) {
            for (int index = 0; index < shapes.Count; index++) {
                if (object.ReferenceEquals(shapes[index], shape))
                    return index;
            }
        }
        return shapes.Count - 1;
    }

    /// <summary>
    /// A Clear flag maps to ShapeFilter2.Value4 and any other flag to Value1; a Shape target maps
    /// to Modifiers.Value1 and anything else to Value0.
    /// </summary>
    private void SelectShape(IShape shape, SelectionTarget target, SelectionFlag flag) {
        this.GetController().ApplyShape(shape, flag == SelectionFlag.Clear ? ShapeFilter2.Value4 : ShapeFilter2.Value1, target == SelectionTarget.Shape ? Modifiers.Value1 : Modifiers.Value0, UpdateFlags.Objects | UpdateFlags.Contents);
        this.GetController().ApplySelectionChange();
    }
}
