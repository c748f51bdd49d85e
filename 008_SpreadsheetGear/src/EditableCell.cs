/*
 * Edits a single worksheet cell in place: it handles keys typed into the cell editor, switches
 * between edit modes, cycles formula references and commits the typed text. Key events are either
 * handled locally (percent entry, F2, F4, Alt+Enter) or forwarded to the key router or the
 * viewport. Commits run the text through the validator, which may rewrite it, and then apply it
 * with an EnterEntryCommand. SetEditMode is the one place that changes the edit mode, and it
 * starts or stops the InlineEditor to match. The nested CellState holds the selection and
 * active-cell ranges and the percent flags, and its BeginEdit measures the text to size the editor
 * over the cell and its neighbours.
 */
using System;

internal abstract class EditableCell : CellBase, InlineEditor.ISelectionTarget
{
    /// <summary>
    /// Created once in the constructor with this cell as its ISelectionTarget, so the inline editor
    /// writes text and selection back through the explicit interface method near the end of the
    /// class.
    /// </summary>
    private InlineEditor inlineEditor;

    internal EditableCell(EditSession A_0)
        : base(A_0)
    {
        this.inlineEditor = new InlineEditor(this);
    }

    internal CellState GetCell()
    {
        // This is a direct cast, so a context that is not a CellState throws instead of returning
        // null.
        return (CellState)this.ᜍ();
    }

    internal override EditorKind GetEditorKind()
    {
        return EditorKind.ᜃ;
    }

    internal override bool CanBackspace()
    {
        // Backspace is available either when ᜠ() holds or when the caret sits right after an
        // operator character in formula text.
        return this.ᜠ() || this.IsCaretAfterOperator();
    }

    internal override bool TryBackspace()
    {
        // The mode switch comes first, so the ᜠ() check below sees the state left by SetEditMode
        // starting the inline editor.
        if (this.IsCaretAfterOperator())
        {
            this.SetEditMode(EditMode.ᜃ);
        }
        if (this.ᜠ())
        {
            this.GetInlineEditor().ᜀ(this.CurrentSelection());
        }
        // The result reads ᜠ() again after the inline editor call rather than reusing the earlier
        // check.
        return this.ᜠ();
    }

    internal override bool TrySetValue(CellBase.CellContext A_0)
    {
        // CanEdit is false only when the sheet's contents are protected and the cell is locked; in
        // that case the message below is shown and false is returned.
        if (A_0.CanEdit())
        {
            (A_0 as CellState).GetWorksheetHost().ScrollToActiveCell(UpdateFlags.Scroll | UpdateFlags.Selection);
            // The validator takes the text by ref and may rewrite it, and the rewritten text is
            // stored back only when it differs from the original.
            string text = A_0.ᜏ();
            bool valid = A_0.bze().ᜀ(A_0.ᜋ(), ref text);
            if (!string.Equals(text, A_0.ᜏ()))
            {
                A_0.ᜀ(text);
            }
            // Text that fails validation is never applied, and the method then returns false
            // without a message.
            if (valid)
            {
                this.ᥟ(A_0);
                this.SetEditMode(A_0.ᜊ());
                this.ᥣ();
                return true;
            }
        }
        else
        {
            this.ᜎ().ᜀ("Locked cells cannot be modified when protection is enabled.");
        }
        return false;
    }

    internal override bool TryCommitKey(KeyFlags A_0)
    {
        // The ᜂ key flag forces the commit even when validation fails; a forced commit also passes
        // false to ᜄ and skips scrolling to the active cell.
        bool force = (A_0 & KeyFlags.ᜂ) != 0;
        string text = this.ᜐ();
        // Validation runs before the byr() check, so the validator can rewrite the text even on
        // the early-return path.
        bool valid = this.bym().ᜀ(this.GetCell().GetDisplayRange(), this.GetCell().GetCellRange(), ref text);
        // When byr() is false the key counts as handled and nothing is committed.
        if (!this.byr())
        {
            return true;
        }
        // A rewritten text is parsed into a CellValue and pushed into the editor before
        // committing, so the editor shows what will be stored.
        if (!string.Equals(text, this.ᜐ()))
        {
            CellValue value = this.GetCell().ᜎ().ᜀ(text, false);
            this.ᥢ(null, value);
            this.RefreshEditors();
        }
        // Both operands are plain bools, so the non-short-circuit | behaves like ||.
        if (valid | force)
        {
            this.ᜍ().ᜄ(!force);
            if (!force)
            {
                this.GetCell().GetWorksheetHost().ScrollToActiveCell(UpdateFlags.Scroll);
            }
            // Mode ᜀ stops the inline editor and calls CommitIfEditing through SetEditMode.
            this.SetEditMode(EditMode.ᜀ);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Level0 means byr() was false and nothing happened; Level2 means the entry command ran;
    /// Level1 means the edit ended without the command succeeding; Level3 means editing continues
    /// with the text selected.
    /// </summary>
    internal override SizeLevel TryCommitEdit(PanelKind2 A_0, KeyFlags A_1)
    {
        bool force = (A_1 & KeyFlags.ᜂ) != 0;
        // The editor is captured here for the SelectAll in the Level3 branch.
        ITextEditor editor = this.ᥜ();
        string text = this.ᜐ();
        bool valid = this.bym().ᜁ(this.GetCell().GetDisplayRange(), this.GetCell().GetCellRange(), ref text);
        if (!this.byr())
        {
            return SizeLevel.Level0;
        }
        if (!string.Equals(text, this.ᜐ()))
        {
            CellValue value = this.GetCell().ᜎ().ᜀ(text, false);
            this.ᥢ(null, value);
            this.RefreshEditors();
        }
        // Level3 is the default, so text that fails validation without the force flag keeps the
        // user in editing.
        SizeLevel result = SizeLevel.Level3;
        if (valid | force)
        {
            CellCommands.EnterEntryCommand command = this.GetCell().CreateEditRequest(A_0, text);
            // A forced commit turns off both the exception display and the pending validation on
            // the command.
            command.DisplayException = !force;
            command.SetValidationPending(!force);
            // Execute returning true makes this Level2; the branches below pick Level1 on failure,
            // otherwise the result stays Level3.
            if (this.ᜊ().Execute(command))
            {
                result = SizeLevel.Level2;
            }
            else if (force || !this.ᜎ().ᜀ(this))
            {
                result = SizeLevel.Level1;
            }
            else if (command.HasValidationDialog() && command.GetValidationDialog().ᜀ() == SheetState.Value2)
            {
                result = SizeLevel.Level1;
            }
        }
        // byr() is checked again here because the command has run since the earlier check.
        if (this.byr())
        {
            this.ᜍ().ᜄ(true);
        }
        // Level1 and Level2 both leave editing; Level3 returns to mode ᜁ and selects all text so
        // the user can retype. Level0 cannot reach this switch.
        switch (result)
        {
            case SizeLevel.Level1:
            case SizeLevel.Level2:
                this.SetEditMode(EditMode.ᜀ);
                break;

            case SizeLevel.Level3:
                this.SetEditMode(EditMode.ᜁ);
                editor.SelectAll();
                break;
        }
        return result;
    }

    internal override void CommitIfEditing()
    {
        // Only when byq() holds is byo().ᜅ() called; otherwise this does nothing.
        if (this.byq())
        {
            this.byo().ᜅ();
        }
    }

    internal override void OnKeyDown(object A_0, ViewState A_1)
    {
        switch (A_1.ᜃ())
        {
            case Key.Enter:
                // With the modifier that HandleFunctionKey reads as alt, Enter undoes the editor
                // text and marks the event instead of navigating.
                if (A_1.ᜀ())
                {
                    this.ᥜ().Undo();
                    A_1.ᜂ(true);
                    A_1.ᜄ(true);
                    return;
                }
                this.ForwardNavigationKey(A_1);
                return;

            case Key.Tab:
            case Key.Escape:
            case Key.PageUp:
            case Key.PageDown:
                this.ForwardNavigationKey(A_1);
                return;

            case Key.End:
            case Key.Home:
            case Key.Left:
            case Key.Up:
            case Key.Right:
            case Key.Down:
                // Arrow, Home and End keys move the caret inside the text while bys() holds, and
                // are forwarded to the grid only when it does not.
                if (!this.bys())
                {
                    this.ForwardNavigationKey(A_1);
                }
                return;

            case Key.Space:
                // Space is forwarded only with the modifiers HandleFunctionKey reads as control or
                // shift, and only when CanBackspace allows it.
                if ((A_1.ᜁ() || A_1.ᜄ()) && this.CanBackspace())
                {
                    this.ForwardNavigationKey(A_1);
                }
                return;

            case Key.F2:
            case Key.F4:
            case Key.F5:
                // F5 reaches HandleFunctionKey but has no case there, so it does nothing.
                this.HandleFunctionKey(A_1);
                return;
        }
    }

    internal override void OnKeyPress(object A_0, TextToken A_1)
    {
        char ch = A_1.SingleCharacter;
        // When the cell shows percent and the text already ends in '%', typing '%' with the caret
        // on that last character marks the token selected and moves the caret past it. Example:
        // text "12%" has length 3 and caret 2, text[2] is '%', so Select(3, 0) is called.
        if (ch == '%')
        {
            int caret = this.ᥜ().SelectionStart;
            string text = this.ᜏ();
            int length = text.Length;
            if (length > 0 && caret == length - 1 && text[caret] == '%' && this.GetCell().IsPercentDisplay())
            {
                A_1.IsSelected = true;
                this.ᥜ().Select(caret + 1, 0);
            }
        }
        // Every key press goes through ResetPointMode, which leaves mode ᜂ whenever ᜠ() holds.
        this.ResetPointMode();
    }

    internal override void OnKeyUp(object A_0, ViewState A_1)
    {
        // These are the same keys OnKeyDown handles, and each key-up is marked with ᜂ and ᜄ.
        switch (A_1.ᜃ())
        {
            case Key.Tab:
            case Key.Enter:
            case Key.Escape:
            case Key.Space:
            case Key.PageUp:
            case Key.PageDown:
            case Key.End:
            case Key.Home:
            case Key.Left:
            case Key.Up:
            case Key.Right:
            case Key.Down:
            case Key.F2:
            case Key.F4:
            case Key.F5:
                A_1.ᜂ(true);
                A_1.ᜄ(true);
                break;
        }
    }

    internal override void OnLeave(object A_0, InputEventArgs A_1)
    {
        // Losing focus while byr() holds drops back to mode ᜁ, which stops the inline editor.
        if (this.byr())
        {
            this.SetEditMode(EditMode.ᜁ);
        }
    }

    private IWindowOwner.IWorksheetSink CurrentSelection()
    {
        return this.ᜉ();
    }

    /// <summary>
    /// Requires ᜟ() and the context's ᜑ(), plus a caret past position 0. It searches backwards
    /// without counting ')' and is true only when the nearest operator is the character right
    /// before the caret. Example: for "=A1+" with caret 4 the search finds '+' at 3, and 3 == 4 -
    /// 1.
    /// </summary>
    private bool IsCaretAfterOperator()
    {
        if (this.ᜟ() && this.ᜍ().ᜑ())
        {
            int caret = this.ᥜ().SelectionStart;
            if (caret > 0)
            {
                return this.FindOperator(this.ᜏ(), caret, true, false) == caret - 1;
            }
        }
        return false;
    }

    private IWindowOwner.IWorksheetSink GetSourceSelection()
    {
        // Returns null when byp() is false; SetEditMode and CycleReference pass that null on to
        // the inline editor.
        if (!this.byp())
        {
            return null;
        }
        return this.GetCell().GetWorksheetHost();
    }

    private InlineEditor GetInlineEditor()
    {
        return this.inlineEditor;
    }

    private void ResetPointMode()
    {
        if (this.ᜠ())
        {
            this.SetEditMode(EditMode.ᜂ);
        }
    }

    private void ForwardNavigationKey(ViewState A_0)
    {
        // ᜩ() and ᜪ() bracket the forwarding, and the finally makes ᜪ() run even if a handler
        // throws. The event flags at the end are set only when forwarding returns normally.
        this.ᜩ();
        try
        {
            switch (A_0.ᜃ())
            {
                case Key.Tab:
                case Key.Enter:
                case Key.Escape:
                    // Tab, Enter and Escape go to the key router, while Space and the movement
                    // keys go to the viewport of ᜉ().
                    this.bym().GetKeyRouter().ForwardKeyDown(A_0);
                    break;

                case Key.Space:
                case Key.PageUp:
                case Key.PageDown:
                case Key.End:
                case Key.Home:
                case Key.Left:
                case Key.Up:
                case Key.Right:
                case Key.Down:
                    this.ᜉ().GetViewport().OnKeyDown(A_0);
                    break;
            }
        }
        finally
        {
            this.ᜪ();
        }
        A_0.ᜄ(true);
        A_0.ᜂ(true);
    }

    /// <summary>
    /// Returns the index of an operator character, or -1 if there is none. With A_2 true it scans
    /// backwards from A_1 - 1 down to 0; otherwise it scans forwards from A_1 to the end. A_3
    /// decides whether ')' counts. Example: "=SUM(A1)" scanned backwards from 7 checks '1', 'A' and
    /// then '(' at 4.
    /// </summary>
    private int FindOperator(string A_0, int A_1, bool A_2, bool A_3)
    {
        if (A_2)
        {
            int index = A_1;
            while (index-- > 0)
            {
                char ch = A_0[index];
                if (this.IsOperatorChar(ch, A_3))
                {
                    return index;
                }
            }
        }
        else
        {
            for (int index = A_1; index < A_0.Length; index++)
            {
                char ch = A_0[index];
                if (this.IsOperatorChar(ch, A_3))
                {
                    return index;
                }
            }
        }
        return -1;
    }

    private bool HandleFunctionKey(ViewState A_0)
    {
        // handled is never set to true, so this always returns false, and OnKeyDown ignores the
        // result anyway.
        bool handled = false;
        bool alt = A_0.ᜀ();
        bool control = A_0.ᜁ();
        bool shift = A_0.ᜄ();
        switch (A_0.ᜃ())
        {
            case Key.F2:
                // F2 and F4 act only with no modifier held.
                if (!alt && !control && !shift)
                {
                    this.ToggleMode();
                }
                break;

            case Key.F4:
                if (!alt && !control && !shift)
                {
                    this.CycleReference();
                }
                break;
        }
        return handled;
    }

    private bool IsOperatorChar(char A_0, bool A_1)
    {
        // The list separator returned by ᜣ() is checked before the fixed set, so it counts as an
        // operator whatever character it is.
        if (A_0 == this.ᜣ().ListSeparator())
        {
            return true;
        }
        switch (A_0)
        {
            case ' ':
            case '!':
            case '&':
            case '(':
            case '*':
            case '+':
            case '-':
            case '.':
            case '/':
            case ':':
            case '<':
            case '=':
            case '>':
            case '^':
                return true;

            // A closing parenthesis counts only when A_1 is set; CycleReference sets it,
            // IsCaretAfterOperator does not.
            case ')':
                return A_1;
        }
        return false;
    }

    private void RefreshEditors()
    {
        // The editor's Delete runs first; byo().ᜆ() follows only when byq() holds.
        this.ᥜ().Delete();
        if (this.byq())
        {
            this.byo().ᜆ();
        }
    }

    private void SetEditMode(EditMode A_0)
    {
        // Setting the current mode again is a no-op, so no inline editor or commit side effects
        // repeat.
        if (this.byk != A_0)
        {
            // The earlier byr() value is kept so bzi() on the context fires only when byr()
            // actually changes.
            bool wasEditing = this.byr();
            // byk is assigned before the switch, so calls made inside it, including
            // CommitIfEditing, already see the new mode.
            this.byk = A_0;
            switch (A_0)
            {
                case EditMode.ᜀ:
                    this.GetInlineEditor().ᜏ();
                    this.CommitIfEditing();
                    break;

                case EditMode.ᜁ:
                case EditMode.ᜂ:
                    this.GetInlineEditor().ᜏ();
                    break;

                case EditMode.ᜃ:
                    // Mode ᜃ starts the inline editor on the current text and selection, with the
                    // source selection that may be null.
                    this.GetInlineEditor().ᜀ(this.GetSourceSelection(), this.ᜏ(), this.ᥜ().SelectionStart, this.ᥜ().SelectionLength, false, true);
                    break;
            }
            if (wasEditing != this.byr())
            {
                this.ᜍ().bzi();
            }
            // Whenever the new mode leaves byr() false, ᥠ() runs, even if byr() was already false
            // before.
            if (!this.byr())
            {
                this.ᥠ();
            }
        }
    }

    private void CycleReference()
    {
        this.ᜩ();
        try
        {
            bool handled = false;
            // When ᜠ() already holds, the inline editor cycles the reference itself. Otherwise the
            // reference token around the caret is found and handed over first.
            if (this.ᜠ())
            {
                handled = this.GetInlineEditor().ᜐ();
            }
            else if (this.ᜍ().ᜑ())
            {
                int start = this.ᥜ().SelectionStart;
                if (start > 0)
                {
                    string text = this.ᜏ();
                    int selectionLength = this.ᥜ().SelectionLength;
                    int selectionEnd = start + selectionLength;
                    int length = text.Length;
                    // The token runs from just after the previous operator, with ')' counted, to
                    // the next operator at or after the selection end, or to the end of the text.
                    // Example: "=A1+B2" with caret 5 gives tokenStart 4 ('+' at 3) and tokenEnd 6,
                    // so the token is "B2" with length 2.
                    int tokenStart = this.FindOperator(text, start, true, true) + 1;
                    int tokenEnd = this.FindOperator(text, selectionEnd, false, true);
                    if (tokenEnd == -1)
                    {
                        tokenEnd = length;
                    }
                    if (tokenEnd > tokenStart)
                    {
                        int tokenLength = tokenEnd - tokenStart;
                        // inside is false only when the caret is at the very end of the text.
                        bool inside = start != length;
                        this.GetInlineEditor().ᜀ(this.GetSourceSelection(), text, tokenStart, tokenLength, inside, false);
                        handled = this.GetInlineEditor().ᜐ();
                        // The inline editor is started only for this one cycle and stopped right
                        // after ᜐ().
                        this.GetInlineEditor().ᜏ();
                    }
                }
            }
            // A reference that was not cycled ends in WorkbookHelpers.Reserved().
            if (!handled)
            {
                WorkbookHelpers.Reserved();
            }
        }
        finally
        {
            this.ᜪ();
        }
    }

    private void ToggleMode()
    {
        // F2 switches between ᜂ and ᜁ based on bys(), the same test that decides whether arrow
        // keys stay in the text.
        if (this.bys())
        {
            this.SetEditMode(EditMode.ᜂ);
            return;
        }
        this.SetEditMode(EditMode.ᜁ);
    }

    void InlineEditor.ISelectionTarget.ᜀ(string A_0, int A_1, int A_2)
    {
        // Called back by the inline editor: the text is parsed into a CellValue, applied through
        // ᥢ, and the caret is then set to start A_1 with length A_2.
        CellValue value = this.GetCell().ᜎ().ᜀ(A_0, false);
        this.ᥢ(null, value);
        this.ᥜ().Select(A_1, A_2);
    }

    /// <summary>
    /// Holds the ranges and formatting for one edit: displayRange is the whole selection, cellRange
    /// the active cell. Release must be called last, since it clears both range references.
    /// </summary>
    internal class CellState : CellBase.CellContext
    {
        private ShapeOwner host;
        private SpreadsheetGear.IRange displayRange;
        private SpreadsheetGear.IRange cellRange;
        /// <summary>
        /// percentCell arms the one-time '%' append in ApplyText, and percentDisplay drives the '%'
        /// handling in OnKeyPress. Both start true only for percent-formatted cells.
        /// </summary>
        private bool percentCell;
        private bool percentDisplay;

        internal CellState(CellBase A_0, ShapeOwner A_1, StatusArea A_2, EditMode A_3, string A_4)
            : base(A_0, A_1.GetEditSession())
        {
            this.host = A_1;
            this.displayRange = A_1.SelectionRange();
            this.cellRange = A_1.ActiveCell();
            // With no initial text, the cell's own text is read. A request for mode ᜂ on a
            // non-empty cell becomes mode ᜁ.
            if (A_4 == null)
            {
                A_4 = RangeHelpers.GetRangeText(this.cellRange, false);
                if (A_3 == EditMode.ᜂ && !string.IsNullOrEmpty(A_4))
                {
                    A_3 = EditMode.ᜁ;
                }
            }
            if (this.cellRange.NumberFormatType == SpreadsheetGear.NumberFormatType.Percent)
            {
                bool percent;
                this.SetPercentCell(percent = true);
                this.SetPercentDisplay(percent);
            }
            // The status area, mode and text are stored in that order through the base class.
            this.ᜀ(A_2);
            this.ᜀ(A_3);
            this.ᜀ(A_4);
        }

        internal SpreadsheetGear.IRange GetCellRange()
        {
            return this.cellRange;
        }

        internal override SpreadsheetGear.Color GetBackColor()
        {
            SpreadsheetGear.Color background = ColorIndexes.GetInteriorColor(this.GetCellRange().Interior);
            // Only a fully opaque interior colour (alpha 255) is used; anything else falls back to
            // the system window colour.
            if (background.A == 0xff)
            {
                return background;
            }
            return SpreadsheetGear.SystemColors.Window;
        }

        internal override SpreadsheetGear.Color GetGridlineColor()
        {
            return SpreadsheetGear.Colors.Empty;
        }

        internal override SpreadsheetGear.Color GetFontColor()
        {
            return ColorIndexes.GetFontColor(this.GetCellRange().Font);
        }

        internal override FontSpec GetFormatInfo()
        {
            return RangeHelpers.GetCellRecord(this.GetCellRange()).ᜂ();
        }

        internal void GetAlignment(out SpreadsheetGear.HAlign A_0, out SpreadsheetGear.VAlign A_1, out bool A_2)
        {
            A_0 = SpreadsheetGear.HAlign.Left;
            A_1 = this.GetCellRange().VerticalAlignment;
            A_2 = this.GetCellRange().WrapText;
            // While formulas are displayed the horizontal alignment stays Left. Otherwise General
            // alignment is resolved from the value: numbers go right, logical values and errors go
            // center, and text, other types, formulas and empty cells go left.
            if (!this.GetWindowInfo().DisplayFormulas)
            {
                A_0 = this.GetCellRange().HorizontalAlignment;
                if (A_0 == SpreadsheetGear.HAlign.General)
                {
                    SpreadsheetGear.Advanced.Cells.IValue value = RangeHelpers.GetCellValue(this.GetCellRange());
                    if ((value != null) && !value.HasFormula)
                    {
                        switch (value.Type)
                        {
                            case SpreadsheetGear.Advanced.Cells.ValueType.Number:
                                A_0 = SpreadsheetGear.HAlign.Right;
                                break;

                            case SpreadsheetGear.Advanced.Cells.ValueType.Text:
                                A_0 = SpreadsheetGear.HAlign.Left;
                                break;

                            case SpreadsheetGear.Advanced.Cells.ValueType.Logical:
                                A_0 = SpreadsheetGear.HAlign.Center;
                                break;

                            case SpreadsheetGear.Advanced.Cells.ValueType.Error:
                                A_0 = SpreadsheetGear.HAlign.Center;
                                break;

                            default:
                                A_0 = SpreadsheetGear.HAlign.Left;
                                break;
                        }
                    }
                    else
                    {
                        A_0 = SpreadsheetGear.HAlign.Left;
                    }
                }
            }
            // Every horizontal value is reduced to Left, Center or Right. Justify becomes Left and
            // also turns wrapping on.
            switch (A_0)
            {
                case SpreadsheetGear.HAlign.Center:
                case SpreadsheetGear.HAlign.CenterAcrossSelection:
                case SpreadsheetGear.HAlign.Distributed:
                    A_0 = SpreadsheetGear.HAlign.Center;
                    break;

                case SpreadsheetGear.HAlign.Right:
                    A_0 = SpreadsheetGear.HAlign.Right;
                    break;

                case SpreadsheetGear.HAlign.Justify:
                    A_0 = SpreadsheetGear.HAlign.Left;
                    A_2 = true;
                    break;

                default:
                    A_0 = SpreadsheetGear.HAlign.Left;
                    break;
            }
            // Vertical alignment is reduced to Top, Center or Bottom; any value not listed becomes
            // Top.
            switch (A_1)
            {
                case SpreadsheetGear.VAlign.Center:
                case SpreadsheetGear.VAlign.Distributed:
                    A_1 = SpreadsheetGear.VAlign.Center;
                    return;

                case SpreadsheetGear.VAlign.Bottom:
                    A_1 = SpreadsheetGear.VAlign.Bottom;
                    return;
            }
            A_1 = SpreadsheetGear.VAlign.Top;
        }

        internal override void GetValidationRules(out CharBuffer.NumberSection[] A_0)
        {
            SpreadsheetGear.IRange range = this.GetCellRange();
            ColorIndexes.GetCellRuns(this.GetHostControl(), range.Row, range.Column, out A_0);
        }

        internal override bool CanEdit()
        {
            // Editing is blocked only when both conditions hold: the contents are protected and
            // the cell is locked.
            return (!this.GetWorksheet().ProtectContents || !this.GetCellRange().Locked);
        }

        internal bool IsPercentCell()
        {
            return this.percentCell;
        }

        internal void SetPercentCell(bool A_0)
        {
            this.percentCell = A_0;
        }

        internal bool IsPercentDisplay()
        {
            return this.percentDisplay;
        }

        internal void SetPercentDisplay(bool A_0)
        {
            this.percentDisplay = A_0;
        }

        internal SpreadsheetGear.IRange GetDisplayRange()
        {
            return this.displayRange;
        }

        internal SpreadsheetGear.IWorksheet GetWorksheet()
        {
            return this.bze().GetWindow().ActiveWorksheet;
        }

        internal Worksheet2 GetHostControl()
        {
            // The as cast gives null when the active worksheet is not a Worksheet2.
            return (this.GetWorksheet() as Worksheet2);
        }

        internal ShapeOwner GetWorksheetHost()
        {
            return this.host;
        }

        internal SpreadsheetGear.IWorksheetWindowInfo GetWindowInfo()
        {
            return this.bze().GetWindow().ActiveWorksheetWindowInfo;
        }

        internal CellCommands.EnterEntryCommand CreateEditRequest(PanelKind2 A_0, string A_1)
        {
            // The command covers the whole selection and the active cell, and carries the rich
            // text from ᜎ().ᜭ().
            CellCommands.EnterEntryCommand command = new CellCommands.EnterEntryCommand(this.GetDisplayRange(), this.GetCellRange(), A_1, A_0);
            command.SetRichText(this.ᜎ().ᜭ());
            return command;
        }

        internal override void Release()
        {
            // The base release runs first; afterwards the range getters and GetWorksheetHost
            // return null.
            base.Release();
            this.host = null;
            this.displayRange = null;
            this.cellRange = null;
        }

        /// <summary>
        /// With A_0 false only ᜎ().ᜪ() runs. With true it also computes where the editor sits and
        /// how large it is, using the merged area of the active cell.
        /// </summary>
        internal CellValue BeginEdit(bool A_0)
        {
            this.ᜎ().ᜪ();
            if (A_0)
            {
                this.bzg();
                TextMetrics metrics = this.GetRangeHelper();
                // The metrics from GetRangeHelper are handed back through ReleaseRange in the
                // finally, and bzh() follows bzg(), even when layout throws.
                try
                {
                    ShapeOwner worksheetHost = this.GetWorksheetHost();
                    SpreadsheetGear.IRange range = this.GetCellRange().MergeArea;
                    WorksheetPane pane = worksheetHost.GetLayoutPanes().FindPaneForKind(range.Row, range.Column, ListKind.Value2, true);
                    CellLayout content = pane.GetVisibleRange();
                    Range2 region = RangeHelpers.GetRegion(range);
                    // Layout runs only when the pane's visible range contains the merged area's
                    // top-left cell; otherwise the editor keeps its earlier bounds.
                    if (content.Intersects(region.FirstRow(), region.FirstColumn(), region.FirstRow(), region.FirstColumn()))
                    {
                        CellBounds bounds = content.Intersect(region, true);
                        int left = bounds.Left();
                        int top = bounds.Top();
                        int right = bounds.Right();
                        int bottom = bounds.Bottom();
                        SpreadsheetGear.HAlign hAlign;
                        SpreadsheetGear.VAlign vAlign;
                        bool wrap;
                        this.GetAlignment(out hAlign, out vAlign, out wrap);
                        // Wrapping text stays inside the cell's columns, while unwrapped text may
                        // spread over the visible area. The right and bottom limits are also
                        // capped by the pane's header extents.
                        int minLeft = wrap ? left : content.MinLeft;
                        int minTop = content.MinTop;
                        int maxRight = Math.Min(wrap ? right : content.MaxRight, pane.RangeHeaderColumns());
                        int maxBottom = Math.Min(content.MaxBottom, pane.RangeHeaderRows());
                        left = Math.Max(left, minLeft);
                        top = Math.Max(top, minTop);
                        right = Math.Min(right, maxRight);
                        bottom = Math.Min(bottom, maxBottom);
                        int width = right - left;
                        int height = bottom - top;
                        int centerX = (left + right) / 2;
                        int offsetX;
                        int textWidth;
                        switch (hAlign)
                        {
                            // Center gives equal room on both sides, so the smaller side wins.
                            // Example: left 100, right 160, minLeft 0, maxRight 400 gives spread
                            // 100, offsetX -100 and textWidth 260.
                            case SpreadsheetGear.HAlign.Center:
                                {
                                    int leftRoom = left - minLeft;
                                    int rightRoom = maxRight - right;
                                    int spread = Math.Min(leftRoom, rightRoom);
                                    minLeft = left - spread;
                                    maxRight = right + spread;
                                    offsetX = minLeft - left;
                                    textWidth = maxRight - minLeft;
                                    break;
                                }
                            // Right-aligned text may grow to the left up to minLeft, so offsetX is
                            // zero or negative.
                            case SpreadsheetGear.HAlign.Right:
                                offsetX = minLeft - left;
                                textWidth = right - minLeft;
                                break;

                            default:
                                offsetX = 0;
                                textWidth = maxRight - left - offsetX;
                                break;
                        }
                        // The first pass uses cch(false) to get the single-line height and the ᝐ()
                        // value. The second pass sets the width to textWidth with cch(true) and
                        // measures the extent and the wrapped height.
                        this.ᜎ().ᜪ();
                        this.ᜎ().cch(false);
                        metrics.ApplyLineStyle(this.ᜎ());
                        int lineHeight = (int)this.ᜎ().ᝎ();
                        double lineMeasure = this.ᜎ().ᝐ();
                        this.ᜎ().ᜪ();
                        this.ᜎ().ᜁ((double)textWidth);
                        this.ᜎ().cch(true);
                        metrics.ApplyLineStyle(this.ᜎ());
                        int textExtent = (int)this.ᜎ().ᝏ();
                        int wrappedHeight = (int)this.ᜎ().ᝎ();
                        // cch stays on only when the second pass gave a larger ᝐ() than the first.
                        this.ᜎ().cch(this.ᜎ().ᝐ() > lineMeasure);
                        // Unwrapped text fits when it stays one line high at textWidth; wrapped
                        // text fits when all its lines fit the cell height.
                        bool fits = wrap ? (wrappedHeight <= height) : (lineHeight == wrappedHeight);
                        int offsetY;
                        switch (vAlign)
                        {
                            case SpreadsheetGear.VAlign.Center:
                                offsetY = (height - (wrap ? wrappedHeight : lineHeight)) / 2;
                                break;

                            case SpreadsheetGear.VAlign.Bottom:
                                offsetY = height - (wrap ? wrappedHeight : lineHeight);
                                break;

                            default:
                                offsetY = 0;
                                break;
                        }
                        if (wrap)
                        {
                            // Only wrapped text is clamped to start at the cell's top. Unwrapped
                            // text may get a negative offset and is handled by growing upward
                            // below.
                            offsetY = Math.Max(offsetY, 0);
                        }
                        int textHeight = (maxBottom - top) - offsetY;
                        if (!wrap)
                        {
                            // Example: top 200, height 20, line height 40 and centered gives
                            // offsetY -10 and textTop 190. The region then grows up to the row at
                            // y 190; if that row starts at 180, offsetY becomes 10 and top becomes
                            // 180.
                            int textTop = top + offsetY;
                            if (top > textTop)
                            {
                                Cell topCell = content.HitTest(left, textTop);
                                region.FirstRow(topCell.Row());
                                CellBounds grown = content.Intersect(region, true);
                                int shift = top - grown.Top();
                                offsetY += shift;
                                top = grown.Top();
                                bottom = grown.Bottom();
                            }
                        }
                        int textBottom = (top + offsetY) + wrappedHeight;
                        // When the text ends below the cell, the region grows down to the row
                        // under the text's bottom edge.
                        if (bottom < textBottom)
                        {
                            Cell bottomCell = content.HitTest(left, textBottom);
                            region.LastRow(bottomCell.Row());
                            CellBounds grown = content.Intersect(region, true);
                            top = grown.Top();
                            bottom = grown.Bottom();
                        }
                        if (!wrap)
                        {
                            switch (hAlign)
                            {
                                // Centered text grows to the columns under both ends. It is then
                                // clamped to the limits and kept symmetric around centerX with the
                                // smaller half-span.
                                case SpreadsheetGear.HAlign.Center:
                                    {
                                        int halfExtent = textExtent / 2;
                                        int textLeft = centerX - halfExtent;
                                        int textRight = centerX + halfExtent;
                                        if ((left > textLeft) || (right < textRight))
                                        {
                                            Cell leftCell = content.HitTest(textLeft, top);
                                            Cell rightCell = content.HitTest(textRight, top);
                                            region.FirstColumn(leftCell.Column());
                                            region.LastColumn(rightCell.Column());
                                            CellBounds grown = content.Intersect(region, true);
                                            int grownLeft = Math.Max(grown.Left(), minLeft);
                                            int grownRight = Math.Min(grown.Right(), maxRight);
                                            int leftSpan = centerX - grownLeft;
                                            int rightSpan = grownRight - centerX;
                                            int halfSpan = Math.Min(leftSpan, rightSpan);
                                            left = centerX - halfSpan;
                                            right = centerX + halfSpan;
                                            offsetX = minLeft - left;
                                        }
                                        break;
                                    }
                                case SpreadsheetGear.HAlign.Right:
                                    {
                                        // Right-aligned text grows leftward to the column under
                                        // its left edge, and offsetX is measured again from
                                        // minLeft.
                                        int textLeft = right - textExtent;
                                        if (left > textLeft)
                                        {
                                            Cell leftCell = content.HitTest(textLeft, top);
                                            region.FirstColumn(leftCell.Column());
                                            CellBounds grown = content.Intersect(region, true);
                                            left = grown.Left();
                                            right = grown.Right();
                                            offsetX = minLeft - left;
                                        }
                                        break;
                                    }
                                default:
                                    {
                                        // Left-aligned text grows only rightward, so offsetX stays
                                        // 0.
                                        int textRight = left + textExtent;
                                        if (right < textRight)
                                        {
                                            Cell rightCell = content.HitTest(textRight, top);
                                            region.LastColumn(rightCell.Column());
                                            CellBounds grown = content.Intersect(region, true);
                                            left = grown.Left();
                                            right = grown.Right();
                                        }
                                        break;
                                    }
                            }
                        }
                        // The grown bounds are clamped to the same limits as the first pass before
                        // width and height are taken.
                        left = Math.Max(left, minLeft);
                        top = Math.Max(top, minTop);
                        right = Math.Min(right, maxRight);
                        bottom = Math.Min(bottom, maxBottom);
                        width = right - left;
                        height = bottom - top;
                        // Text that fits fills the editor from the top. Text that does not fit is
                        // forced to top alignment so its first line stays visible.
                        if (fits)
                        {
                            offsetY = 0;
                            textHeight = height;
                        }
                        else
                        {
                            vAlign = SpreadsheetGear.VAlign.Top;
                        }
                        // Widths and heights are floored at 0, since the clamping can leave right
                        // below left.
                        width = Math.Max(0, width);
                        height = Math.Max(0, height);
                        textWidth = Math.Max(0, textWidth);
                        textHeight = Math.Max(0, textHeight);
                        this.ᜎ().cru(left, top, width, height);
                        this.ᜎ().ᜀ(new CellBounds(offsetX, offsetY, textWidth, textHeight));
                        this.ᜎ().ᜀ(hAlign);
                        this.ᜎ().ᜀ(vAlign);
                    }
                }
                finally
                {
                    this.ReleaseRange();
                    this.bzh();
                }
            }
            return this.ᜎ();
        }

        internal TextMetrics GetRangeHelper()
        {
            return this.GetWorksheetHost().AcquireMetrics();
        }

        internal void ReleaseRange()
        {
            this.GetWorksheetHost().ReleaseMetrics();
        }

        internal override void ApplyText(CellValue A_0)
        {
            string str = A_0.ᝍ();
            // A leading '+', '-' or '=' sets the ᜃ flag; empty text clears it.
            this.ᜃ((str.Length > 0) && this.IsFormulaPrefix(str[0]));
            if (this.IsPercentCell())
            {
                int length = str.Length;
                // Text the user already ended with a '%' disarms the automatic '%' for the rest of
                // the edit.
                if (str.IndexOf('%') >= 0)
                {
                    this.SetPercentCell(false);
                }
                else if (!this.ᜌ().cam() || (this.ᜌ().ᥜ().SelectionStart == length))
                {
                    double number;
                    if (double.TryParse(str, out number))
                    {
                        // A new CellValue is built from A_0, "%" is appended to the text of its
                        // ᜭ().ᜇ() run, and the length before the append is passed to ᜁ. Example:
                        // "12" gets a "%" appended and ᜁ(2) is called.
                        CellValue value = new CellValue();
                        value.ᜁ(A_0);
                        FontRun style = value.ᜭ().ᜇ();
                        style.ᜁ(style.ᜊ() + "%");
                        value.ᜁ(length);
                        A_0 = value;
                        // Clearing the flag means the '%' is appended at most once while editing
                        // this cell.
                        this.SetPercentCell(false);
                    }
                }
            }
            base.ApplyText(A_0);
        }

        private bool IsFormulaPrefix(char A_0)
        {
            switch (A_0)
            {
                case '+':
                case '-':
                case '=':
                    return true;
            }
            return false;
        }
    }
}
