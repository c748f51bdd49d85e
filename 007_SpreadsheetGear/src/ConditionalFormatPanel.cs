/*
 * Edits one conditional format through type and operator drop-downs plus one or two formula boxes,
 * whose labels, visibility and the operator's enabled state follow the current combo texts.
 * SetFormatCondition stores the condition and calls the base Commit. ApplyChangesCore copies the
 * condition's values into the controls. User edits go out through ApplyValue, which reads the
 * controls back and runs an update command on the validator's selected area. IsValid checks an
 * Expression formula by evaluating it on the sheet.
 */
using System;
using System.Windows.Forms;
using SpreadsheetGear;

internal class ConditionalFormatPanel : OptionsPanelBase
{
	private IFormatCondition formatCondition;
	private ControlBinding formula1Support;
	private ControlBinding formula2Support;

	/// <summary>
	/// Values last written into the controls by ApplyChangesCore; comparing against them lets an
	/// unchanged condition leave the controls, and any user edits in them, untouched.
	/// </summary>
	private FormatConditionType	type;
	private FormatConditionOperator	op;
	private string			formula1;
	private string			formula2;

	private System.ComponentModel.IContainer components;
	private TableLayoutPanel tableLayoutPanelMain;
	private Label labelType;
	private Label labelOperator;
	private Label labelFormula1;
	private Label labelFormula2;
	private TextBox textBoxFormula1;
	private TextBox textBoxFormula2;
	private ComboBox comboBoxType;
	private ComboBox comboBoxOperator;

	public ConditionalFormatPanel() : this(null)
	{
	}

	internal ConditionalFormatPanel(PanelContext context) 
		: base(context)
	{
		this.InitializeComponent();
	
		// The helper parses these same texts back into enum values in ApplyValue, IsValid and
		// getValuesAreUsedLabelNames, so each list must be filled from the matching text helper.
		SpreadsheetUiHelpers.ReplaceListItems(comboBoxType, SpreadsheetUiHelpers.FormatConditionTypeTexts(SpreadsheetUiHelpers.FormatConditionTypeList));
		LimitDropDownItems(comboBoxType, SpreadsheetUiHelpers.FormatConditionTypeList.Length);

		SpreadsheetUiHelpers.ReplaceListItems(comboBoxOperator, SpreadsheetUiHelpers.FormatConditionOperatorTexts(SpreadsheetUiHelpers.FormatConditionOperatorList));
		LimitDropDownItems(comboBoxOperator, SpreadsheetUiHelpers.FormatConditionOperatorList.Length);
	
		this.formula1Support = CreatePairBinding(textBoxFormula1, labelFormula1, true);
		this.formula2Support = CreatePairBinding(textBoxFormula2, labelFormula2, true);
	}

	internal override void RefreshEnabled()
	{
		// The combo-driven layout is refreshed only while the panel is enabled; a validator
		// without a chart leaves the panel disabled and the controls as they were.
		Enabled = GetValidator().HasChart;
		if(Enabled)
			UpdateUIFromCondition();
	}

	internal void SetFormatCondition(IFormatCondition c)
	{
		formatCondition = c;
		base.Commit();
	}

	internal override void ApplyChangesCore()
	{
		// All four values are read first so a change in any one of them rewrites every control,
		// after which both text bindings are validated against the new text.
		FormatConditionType newType = formatCondition.Type;
		FormatConditionOperator newOp = formatCondition.Operator;
		string newF1 = formatCondition.Formula1;
		string newF2 = formatCondition.Formula2;

		if (type != newType || op != newOp || formula1 != newF1 || formula2 != newF2)
		{
			type = newType;
			op = newOp;
			formula1 = newF1;	
			formula2 = newF2;

			SpreadsheetUiHelpers.ApplyComboText(comboBoxType, SpreadsheetUiHelpers.FormatConditionTypeText(newType), true);
			SpreadsheetUiHelpers.ApplyComboText(comboBoxOperator, SpreadsheetUiHelpers.FormatConditionOperatorText(newOp), true);
			textBoxFormula1.Text = newF1;
			textBoxFormula2.Text = newF2;

			formula1Support.Validate();
			formula2Support.Validate();
		}
	}

	internal override void ApplyValue(object o)
	{
		FormatConditionType newType = SpreadsheetUiHelpers.ParseFormatConditionType(comboBoxType.Text);
		FormatConditionOperator newOp = SpreadsheetUiHelpers.ParseFormatConditionOperator(comboBoxOperator.Text);

		bool type_is_used, use_f1, use_f2;
		String	first_s, second_s;
		getValuesAreUsedLabelNames(
			out type_is_used, out use_f1, out use_f2,
			out first_s, out second_s);

		// A formula whose box is hidden is sent as null, so with the Greater operator newValue2 is
		// null even if the hidden second box still holds old text.
		string newValue1 = use_f1 ? textBoxFormula1.Text : null;
		string newValue2 = use_f2 ? textBoxFormula2.Text : null;

		CellCommands.UpdateFormatConditionCommand command 
			= new CellCommands.UpdateFormatConditionCommand(GetValidator().GetSelectedArea(), formatCondition, 
			newType, newOp, newValue1, newValue2);

		if (!ExecuteCommand(command))
			Commit();
	}

	internal override bool IsValid(object o)
	{
		// Only the first box under the Expression type is checked, so every other box and type
		// passes. Empty text passes; "=A1>5" is evaluated as "A1>5", and a null result from
		// EvaluateValue marks it invalid.
		if (o == textBoxFormula1 && (SpreadsheetUiHelpers.ParseFormatConditionType(comboBoxType.Text) == FormatConditionType.Expression))
		{
			string value = textBoxFormula1.Text;
			if (value.Length > 0)
			{
				// User might have an '=' in the text to make it look
				// like a formula - ignore it
				if (value.StartsWith("="))
					value = value.Remove(0, 1);

				if (GetValidator().GetSheet().EvaluateValue(value) == null)
				{
					return false;
				}
			}
		}
		return true;
	}

	private void comboBox_SelectedIndexChanged(object sender, EventArgs e)
	{
		// Changes that arrive while IsBusy reports true neither relayout the controls nor reach
		// HandleChange.
		if (IsBusy())
			return;

		UpdateUIFromCondition();
		base.HandleChange(sender);
	}

	internal override string GetTitle()
	{
		return "Select or enter conditional format options";
	}

	private void UpdateUIFromCondition()
	{
		bool type_is_used, use_first_formula, use_second_formula;
		string first, second;
		// The layout follows the combo texts rather than the stored condition, so it tracks the
		// user's current choice before anything is applied.
		getValuesAreUsedLabelNames(out type_is_used, out use_first_formula, out use_second_formula, out first, out second);

		labelOperator.Enabled = type_is_used;
		comboBoxOperator.Enabled = type_is_used;

		labelFormula1.Text = first;
		labelFormula1.Visible = use_first_formula;
		textBoxFormula1.Visible = use_first_formula;

		labelFormula2.Text = second;
		labelFormula2.Visible = use_second_formula;
		textBoxFormula2.Visible = use_second_formula;

	}

	private void getValuesAreUsedLabelNames(
		out bool type_is_used, out bool first_is_used, out bool second_is_used,
		out string first, out string second)
	{
		FormatConditionType newType = SpreadsheetUiHelpers.ParseFormatConditionType(comboBoxType.Text);
		FormatConditionOperator newOp = SpreadsheetUiHelpers.ParseFormatConditionOperator(comboBoxOperator.Text);

		// Example: Expression disables the operator and shows only the box labelled "&Formula:".
		// CellValue with Greater shows only "&Value:". CellValue with Between shows "&Minimum:"
		// and "Ma&ximum:". Any other type keeps the operator enabled and uses the operator switch.
		type_is_used = true;
		first = "";
		second = "";

		switch (newType)
		{
			case FormatConditionType.CellValue:
				break;
			case FormatConditionType.Expression:
				type_is_used = false;
				first = "&Formula:";
				break;		
		}


		if (newType != FormatConditionType.Expression)
		{
			switch (newOp)
			{
				case FormatConditionOperator.Equal:
				case FormatConditionOperator.NotEqual:
				case FormatConditionOperator.Greater:
				case FormatConditionOperator.Less:
				case FormatConditionOperator.GreaterEqual:
				case FormatConditionOperator.LessEqual:
					first = "&Value:";
					break;
				case FormatConditionOperator.Between:
				case FormatConditionOperator.NotBetween:
				// Any operator not listed, including whatever an unrecognised text parses to,
				// falls back to the two-box minimum and maximum layout.
				default:
					first = "&Minimum:";
					second = "Ma&ximum:";
					break;
			}
		}
		// A box counts as used exactly when its label text was set, which keeps the labels and the
		// visibility flags consistent.
		first_is_used = (first.Length > 0);
		second_is_used = (second.Length > 0);
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	private void InitializeComponent()
	{
		this.tableLayoutPanelMain = new TableLayoutPanel();
		this.labelType = new Label();
		this.labelOperator = new Label();
		this.labelFormula1 = new Label();
		this.labelFormula2 = new Label();
		this.textBoxFormula1 = new TextBox();
		this.textBoxFormula2 = new TextBox();
		this.comboBoxType = new ComboBox();
		this.comboBoxOperator = new ComboBox();
		this.tableLayoutPanelMain.SuspendLayout();
		this.SuspendLayout();
		// 
		// tableLayoutPanelMain
		// 
		this.tableLayoutPanelMain.ColumnCount = 2;
		this.tableLayoutPanelMain.ColumnStyles.Add(new ColumnStyle());
		this.tableLayoutPanelMain.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
		this.tableLayoutPanelMain.Controls.Add(this.labelType, 0, 0);
		this.tableLayoutPanelMain.Controls.Add(this.labelOperator, 0, 3);
		this.tableLayoutPanelMain.Controls.Add(this.labelFormula1, 0, 6);
		this.tableLayoutPanelMain.Controls.Add(this.labelFormula2, 0, 9);
		this.tableLayoutPanelMain.Controls.Add(this.textBoxFormula1, 0, 7);
		this.tableLayoutPanelMain.Controls.Add(this.textBoxFormula2, 0, 10);
		this.tableLayoutPanelMain.Controls.Add(this.comboBoxType, 0, 1);
		this.tableLayoutPanelMain.Controls.Add(this.comboBoxOperator, 0, 4);
		this.tableLayoutPanelMain.Dock = DockStyle.Fill;
		this.tableLayoutPanelMain.Location = new System.Drawing.Point(0, 0);
		this.tableLayoutPanelMain.Margin = new Padding(0);
		this.tableLayoutPanelMain.MinimumSize = new System.Drawing.Size(320, 220);
		this.tableLayoutPanelMain.Name = "tableLayoutPanelMain";
		this.tableLayoutPanelMain.Padding = new Padding(8);
		this.tableLayoutPanelMain.RowCount = 11;
		this.tableLayoutPanelMain.RowStyles.Add(new RowStyle());
		this.tableLayoutPanelMain.RowStyles.Add(new RowStyle());
		this.tableLayoutPanelMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 5F));
		this.tableLayoutPanelMain.RowStyles.Add(new RowStyle());
		this.tableLayoutPanelMain.RowStyles.Add(new RowStyle());
		this.tableLayoutPanelMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 10F));
		this.tableLayoutPanelMain.RowStyles.Add(new RowStyle());
		this.tableLayoutPanelMain.RowStyles.Add(new RowStyle());
		this.tableLayoutPanelMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 5F));
		this.tableLayoutPanelMain.RowStyles.Add(new RowStyle());
		this.tableLayoutPanelMain.RowStyles.Add(new RowStyle());
		this.tableLayoutPanelMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
		this.tableLayoutPanelMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
		this.tableLayoutPanelMain.Size = new System.Drawing.Size(480, 480);
		this.tableLayoutPanelMain.TabIndex = 0;
		// 
		// labelType
		// 
		this.labelType.Anchor = AnchorStyles.Left;
		this.labelType.AutoSize = true;
		this.labelType.Location = new System.Drawing.Point(11, 8);
		this.labelType.Name = "labelType";
		this.labelType.Size = new System.Drawing.Size(34, 13);
		this.labelType.TabIndex = 0;
		this.labelType.Text = "&Type:";
		// 
		// labelOperator
		// 
		this.labelOperator.Anchor = AnchorStyles.Left;
		this.labelOperator.AutoSize = true;
		this.labelOperator.Location = new System.Drawing.Point(11, 53);
		this.labelOperator.Name = "labelOperator";
		this.labelOperator.Size = new System.Drawing.Size(51, 13);
		this.labelOperator.TabIndex = 2;
		this.labelOperator.Text = "&Operator:";
		// 
		// labelFormula1
		// 
		this.labelFormula1.AutoSize = true;
		this.tableLayoutPanelMain.SetColumnSpan(this.labelFormula1, 2);
		this.labelFormula1.Location = new System.Drawing.Point(11, 103);
		this.labelFormula1.Name = "labelFormula1";
		this.labelFormula1.Size = new System.Drawing.Size(70, 13);
		this.labelFormula1.TabIndex = 4;
		this.labelFormula1.Text = "Formula One:";
		// 
		// labelFormula2
		// 
		this.labelFormula2.AutoSize = true;
		this.tableLayoutPanelMain.SetColumnSpan(this.labelFormula2, 2);
		this.labelFormula2.Location = new System.Drawing.Point(11, 147);
		this.labelFormula2.Name = "labelFormula2";
		this.labelFormula2.Size = new System.Drawing.Size(71, 13);
		this.labelFormula2.TabIndex = 6;
		this.labelFormula2.Text = "Formula Two:";
		// 
		// textBoxFormula1
		// 
		this.tableLayoutPanelMain.SetColumnSpan(this.textBoxFormula1, 2);
		this.textBoxFormula1.Dock = DockStyle.Fill;
		this.textBoxFormula1.Location = new System.Drawing.Point(11, 119);
		this.textBoxFormula1.Name = "textBoxFormula1";
		this.textBoxFormula1.Size = new System.Drawing.Size(458, 20);
		this.textBoxFormula1.TabIndex = 5;
		// 
		// textBoxFormula2
		// 
		this.tableLayoutPanelMain.SetColumnSpan(this.textBoxFormula2, 2);
		this.textBoxFormula2.Dock = DockStyle.Fill;
		this.textBoxFormula2.Location = new System.Drawing.Point(11, 163);
		this.textBoxFormula2.Name = "textBoxFormula2";
		this.textBoxFormula2.Size = new System.Drawing.Size(458, 20);
		this.textBoxFormula2.TabIndex = 7;
		// 
		// comboBoxType
		// 
		this.comboBoxType.DropDownStyle = ComboBoxStyle.DropDownList;
		this.comboBoxType.FormattingEnabled = true;
		this.comboBoxType.Location = new System.Drawing.Point(11, 24);
		this.comboBoxType.Name = "comboBoxType";
		this.comboBoxType.Size = new System.Drawing.Size(160, 21);
		this.comboBoxType.TabIndex = 1;
		this.comboBoxType.SelectedIndexChanged += new EventHandler(this.comboBox_SelectedIndexChanged);
		// 
		// comboBoxOperator
		// 
		this.comboBoxOperator.DropDownStyle = ComboBoxStyle.DropDownList;
		this.comboBoxOperator.FormattingEnabled = true;
		this.comboBoxOperator.Location = new System.Drawing.Point(11, 69);
		this.comboBoxOperator.Name = "comboBoxOperator";
		this.comboBoxOperator.Size = new System.Drawing.Size(160, 21);
		this.comboBoxOperator.TabIndex = 3;
		this.comboBoxOperator.SelectedIndexChanged += new EventHandler(this.comboBox_SelectedIndexChanged);
		// 
		// PanelConditionalFormat
		// 
		this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		this.AutoScaleMode = AutoScaleMode.Font;
		this.Controls.Add(this.tableLayoutPanelMain);
		this.Name = "PanelConditionalFormat";
		this.Size = new System.Drawing.Size(480, 480);
		this.tableLayoutPanelMain.ResumeLayout(false);
		this.tableLayoutPanelMain.PerformLayout();
		this.ResumeLayout(false);
	}
}
