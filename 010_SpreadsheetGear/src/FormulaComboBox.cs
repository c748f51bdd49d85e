/*
 * Combo box owned by a formula bar: key presses go through the bar, and a pick from the dropdown
 * sends the chosen text to the bar's Goto. Opening the dropdown refills its items from the bar's
 * UI manager unless the bar is editing. _dropDownClosed ties OnDropDownClosed to
 * OnSelectedIndexChanged, so only changes seen after closing navigate.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;

using SpreadsheetGear.Windows.Forms;
using SpreadsheetGear;

internal partial class FormulaComboBox : System.Windows.Forms.ComboBox
{
	/// <summary>
	/// Cleared when the list opens and set when it closes; a selection change calls Goto only while
	/// this is true.
	/// </summary>
	private bool _dropDownClosed;

	internal FormulaComboBox(FormulaBar A_0)
	{
		xs = A_0;
	}

	/// <summary>
	/// Claiming Tab as an input key stops it moving focus, so OnKeyDown receives it.
	/// </summary>
	protected override bool IsInputKey(Keys keyData) 
	{ 
		if (keyData == Keys.Tab)
			return true;
		else
			return base.IsInputKey(keyData);
	}
	
	protected override void OnKeyDown(KeyEventArgs e)
	{
		ViewState keyState = SpreadsheetUiHelpers.ToKeyEventState(e);
		GetFormulaBar().HandleKeyDown(this, keyState, true);
		// The bar's handler may mark the state handled; copying it back onto e decides whether the
		// base combo box also processes the key.
		SpreadsheetUiHelpers.ApplyKeyEventState(e, keyState);
		if (!e.Handled)
			base.OnKeyDown(e);
	}

	protected override void OnKeyUp(KeyEventArgs e)
	{
		ViewState keyState = SpreadsheetUiHelpers.ToKeyEventState(e);
		GetFormulaBar().HandleKeyUp(this, keyState, true);
		SpreadsheetUiHelpers.ApplyKeyEventState(e, keyState);
		if (!e.Handled)
			base.OnKeyUp(e);
	}

	protected override void OnDropDown(EventArgs e)
	{
		_dropDownClosed = false;
		base.OnDropDown(e);
		if (HasUiManager())
		{
			base.Items.Clear();
			if (!IsEditing())
			{
				List<string> uiStrings = GetUiManager().ᜄ(false);
				base.Items.AddRange(uiStrings.ToArray());
				SpreadsheetUiHelpers.FitComboDropDownWidth(this, uiStrings, 320);
			}
		}
	}

	protected override void OnDropDownClosed(EventArgs e)
	{
		_dropDownClosed = true;
		base.OnDropDownClosed(e);
	}

	protected override void OnSelectedIndexChanged(System.EventArgs e)
	{
		base.OnSelectedIndexChanged(e);
		if (_dropDownClosed)
		{
			ViewState keyState = new ViewState(Key.None);
			Keys modifierKeys = ModifierKeys;
			// Control and Shift held during the pick are passed to Goto in a fresh state with no
			// key.
			keyState.ᜁ((modifierKeys & Keys.Control) != 0); 
			keyState.ᜃ((modifierKeys & Keys.Shift) != 0);
			GetFormulaBar().Goto(keyState, this.Text);
		}
	}

	private FormulaBar GetFormulaBar() { return xs; }
	private bool HasUiManager() { return GetFormulaBar().HasUIManager; }
	private PanelContext GetUiManager() { return GetFormulaBar().UIManager; }
	private bool IsEditing() { return GetFormulaBar().IsEditing; }
}
