/*
 * Shows and edits one sheet's hidden state and tab color. SetSheet stores the sheet and commits,
 * ApplyChangesCore copies the sheet's state into the controls, and the two event handlers pass
 * each changed control to HandleChange, which ApplyValue matches by reference to build a sheet
 * command. SetSheet has to come before anything that reads Workbook, since that property
 * dereferences sheet.
 */
using System;
using System.Windows.Forms;
using SpreadsheetGear;

partial class ChartSheetOptionsPanel : OptionsPanelBase
{
	ISheet sheet;

	IWorkbook Workbook { get { return sheet.Workbook; } }
	IColors Colors { get { return Workbook != null ? Workbook.Colors : null; } }

	#region CheckBoxHidden

	CheckBox checkBoxHidden;

	#endregion

	public ChartSheetOptionsPanel() : this(null)
	{
	}

	internal ChartSheetOptionsPanel(PanelContext context) : base(context)
	{
		InitializeComponent();
	}

	internal override void RefreshEnabled()
	{
		base.RefreshEnabled();
		if (this.Enabled)
		{
			// Hiding or showing sheets is blocked while the workbook's structure is protected, so
			// the box is disabled then.
			checkBoxHidden.Enabled = !Workbook.ProtectStructure;
		}
	}

	internal void SetSheet(ISheet sheet)
	{
		this.sheet = sheet;
		base.Commit();
	}

	internal override void ApplyChangesCore()
	{
		checkBoxHidden.Checked = sheet.Visible == SheetVisibility.Hidden;
		colorPickerDropDownTabs.SetColorMode((EvaluationContext)Workbook, false);
		colorPickerDropDownTabs.SetShowAutomatic(false);
		colorPickerDropDownTabs.SetColorSpec(((ISheetLayout)sheet.Tab).SelectedTab());
	}

	internal override void ApplyValue(object value)
	{
		if (value == checkBoxHidden)
		{
			SheetVisibility visibility = checkBoxHidden.Checked ? SheetVisibility.Hidden : SheetVisibility.Visible;
			SheetCommand.SetVisibilityCommand command = new SheetCommand.SetVisibilityCommand(sheet, visibility);
			// If the command does not go through, the box is reset from the sheet so it never
			// shows a state the sheet lacks.
			if (!base.ExecuteCommand(command))
			{
				checkBoxHidden.Checked = sheet.Visible == SheetVisibility.Hidden;
				return;
			}
		}
		else if (value == colorPickerDropDownTabs && colorPickerDropDownTabs.PickerHasSelection)
		{
			SheetCommand.SetTabColorCommand command = new SheetCommand.SetTabColorCommand(sheet, colorPickerDropDownTabs.GetColorSpec());
			base.ExecuteCommand(command);
		}
	}

	internal override string GetTitle()
	{
		return "Select chart sheet options";
	}

	void checkBoxHidden_CheckedChanged(object sender, EventArgs e) { base.HandleChange(sender); }
	void colorPickerDropDownTabs_ColorChanged(object sender, EventArgs e) { base.HandleChange(sender); }
}
