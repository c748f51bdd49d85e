/*
 * Binds two cell-protection checkboxes to the active selection. ApplyModel copies the range's
 * Locked and FormulaHidden values into the boxes. A checkbox change goes through CommitValue to
 * WriteValue, which builds a protection command for the selected range and runs it with
 * ExecuteCommand. The base class enables the bound control only when the active validator allows
 * formatting cells.
 */
using System;
using System.Windows.Forms;
using SpreadsheetGear;
using SpreadsheetGear.Commands;

internal abstract class FormatControlBinder : BindingBase
{
    internal FormatControlBinder(PanelContext A_0, Control A_1)
        : base(A_0, A_1)
    {
    }

    internal FormatControlBinder(PanelContext A_0, Control A_1, ErrorProvider A_2)
        : base(A_0, A_1, A_2)
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool HasCell()
    {
        // The active validator is asked again on each call, so the answer follows the current
        // selection rather than a stored value.
        return GetActiveValidator().HasRange;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal IRange TargetRange()
    {
        return GetActiveValidator().GetSelectedArea();
    }

    internal override void UpdateEnabledState()
    {
        // Only the bound control is toggled, and nothing happens when there is none.
        if (GetBoundControl() != null)
            GetBoundControl().Enabled = GetActiveValidator().CanFormatCells;
    }

    internal class ProtectionCheckBoxes : FormatControlBinder
    {
        private CheckBox lockedCheckBox;			// Lock checkbox.
        private CheckBox hiddenCheckBox;	// FormulaHidden checkbox.

        internal ProtectionCheckBoxes(PanelContext A_0, Control A_1, CheckBox A_2, CheckBox A_3)
            : base(A_0, A_1)
        {
            this.lockedCheckBox = A_2;
            this.hiddenCheckBox = A_3;

            // Both boxes share one handler, and the sender is passed on so WriteValue can tell
            // which attribute changed.
            this.lockedCheckBox.CheckStateChanged += new EventHandler(OnCheckStateChanged);
            this.hiddenCheckBox.CheckStateChanged += new EventHandler(OnCheckStateChanged);
        }

        internal override void ApplyModel()
        {
            bool locked, lockedDefined, hidden, hiddenDefined;
            if (HasCell())
            {
                locked = this.TargetRange().Locked;
                lockedDefined = this.TargetRange().LockedDefined;
                hidden = this.TargetRange().FormulaHidden;
                hiddenDefined = this.TargetRange().FormulaHiddenDefined;
            }
            else
            {
                // With no range, both boxes get an unchecked value that is passed as defined.
                locked = false;
                lockedDefined = true;
                hidden = false;
                hiddenDefined = true;
            }
            SpreadsheetUiHelpers.ApplyCheckBoxState(this.lockedCheckBox, locked, lockedDefined, true);
            SpreadsheetUiHelpers.ApplyCheckBoxState(this.hiddenCheckBox, hidden, hiddenDefined, true);
        }

        internal override void WriteValue(object A_0)
        {
            if (HasCell())
            {
                var cell_format = new CellCommands.FormatProtectionCommand(this.TargetRange());
                // Only the setting for the box that raised the event is put on the command, and
                // the other attribute is not set by this call.
                if (A_0 == this.lockedCheckBox)
                    cell_format.SetLocked(this.lockedCheckBox.Checked);
                else if (A_0 == this.hiddenCheckBox)
                    cell_format.SetFormulaHidden(this.hiddenCheckBox.Checked);

                this.ExecuteCommand(cell_format);
            }
        }

        private void OnCheckStateChanged(object A_0, EventArgs A_1)
        {
            CommitValue(A_0);
        }
    }
}
