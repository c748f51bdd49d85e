/*
 * A dialog for building a custom filter on one autofilter column: up to two operator/value
 * conditions joined by And or Or. The constructor fills both operator lists with the same operator
 * texts. InitEx reads the target AutoFilterData from the form settings. InitFields stores it, sets
 * the title and fills the value suggestions, then InitEx restores the saved operators and values.
 * SetEx converts each operator/value pair into a criteria string with MakeCriteria and runs a
 * FilterCommand on the autofilter range. OK and Filter both call SetValues, differing only in the
 * flag they pass, while Close just closes the form.
 */
using SpreadsheetGear.Commands;
using SpreadsheetGear.Windows.Forms.Properties;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace RENNOTIA.Windows.Forms
{
	internal class AutoFilterCustomDialog : DialogFormBase
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanelMain;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanelButtons;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonClose;
		private System.Windows.Forms.Button buttonFilter;
		private LineLabel lineLabelCriteria1;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanelCriteria;
		private System.Windows.Forms.ComboBox comboBoxCriteria1Op;
		private System.Windows.Forms.ComboBox comboBoxCriteria1;
		private System.Windows.Forms.ComboBox comboBoxCriteria2Op;
		private System.Windows.Forms.ComboBox comboBoxCriteria2;
		private LineLabel lineLabelCriteria2;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanelOperator;
		private System.Windows.Forms.RadioButton radioButtonAnd;
		private System.Windows.Forms.RadioButton radioButtonOr;

		internal AutoFilterCustomDialog(SpreadsheetGear.IWorkbookSet workbookSet)
			: base(workbookSet)
		{
			InitializeComponent();

			// Both operator boxes get the same list, so any operator text parsed back by
			// ParseOperator comes from one shared set.
			List<string> list = WorkbookHelpers.GetOperatorTexts(WorkbookHelpers.ConditionOperators);
			int count = list.Count;
			SpreadsheetUiHelpers.ReplaceListItems(comboBoxCriteria1Op, list);
			this.ConfigureComboBox(comboBoxCriteria1Op, count);
			SpreadsheetUiHelpers.ReplaceListItems(comboBoxCriteria2Op, list);
			this.ConfigureComboBox(comboBoxCriteria2Op, count);
		}

		/// <summary>
		/// Focus starts on the first value box, not the operator box before it.
		/// </summary>
		internal override Control FocusControl { get { return comboBoxCriteria1; } }

		internal override Size SettingSize
		{
			get { return Settings.Default.AutoFilterCustomDialogSize; }
			set { Settings.Default.AutoFilterCustomDialogSize = value; }
		}

		/// <summary>
		/// Both radio buttons sit in the same panel, so checking one through these setters clears
		/// the other.
		/// </summary>
		private bool IsCheckedAnd { get { return radioButtonAnd.Checked; } set { radioButtonAnd.Checked = value; } }
		private bool IsCheckedOr { get { return radioButtonOr.Checked; } set { radioButtonOr.Checked = value; } }

		private string OperatorText1 { get { return comboBoxCriteria1Op.Text; } set { comboBoxCriteria1Op.Text = value; } }
		private string OperatorText2 { get { return comboBoxCriteria2Op.Text; } set { comboBoxCriteria2Op.Text = value; } }
		private string ValueText1 { get { return comboBoxCriteria1.Text; } set { comboBoxCriteria1.Text = value; } }
		private string ValueText2 { get { return comboBoxCriteria2.Text; } set { comboBoxCriteria2.Text = value; } }

		/// <summary>
		/// Each value box is cleared first, so repeated calls do not pile up entries. Both boxes
		/// then get the same texts in the collector's order. They are not DropDownList boxes, so
		/// these texts are only suggestions and the user may type any value.
		/// </summary>
		private void AddCriteriaItems(FilterValueItem.FilterValueCollector items)
		{
			comboBoxCriteria1.Items.Clear();
			comboBoxCriteria2.Items.Clear();
			for (int count = items.ᜁ(), i = 0; i < count; i++)
			{
				string text = items.ᜀ(i).ᜃ();
				comboBoxCriteria1.Items.Add(text);
				comboBoxCriteria2.Items.Add(text);
			}
		}

		/// <summary>
		/// Filter passes false where OK passes true. Both read the same dialog state.
		/// </summary>
		private void OK_Click(object sender, EventArgs e) { SetValues(sender, true); }
		private void Filter_Click(object sender, EventArgs e) { SetValues(sender, false); }
		private void Close_Click(object sender, EventArgs e) { Close(); }

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.tableLayoutPanelMain = new System.Windows.Forms.TableLayoutPanel();
			this.tableLayoutPanelButtons = new System.Windows.Forms.TableLayoutPanel();
			this.buttonFilter = new System.Windows.Forms.Button();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonClose = new System.Windows.Forms.Button();
			this.tableLayoutPanelCriteria = new System.Windows.Forms.TableLayoutPanel();
			this.comboBoxCriteria1Op = new System.Windows.Forms.ComboBox();
			this.lineLabelCriteria1 = new LineLabel();
			this.comboBoxCriteria1 = new System.Windows.Forms.ComboBox();
			this.comboBoxCriteria2Op = new System.Windows.Forms.ComboBox();
			this.comboBoxCriteria2 = new System.Windows.Forms.ComboBox();
			this.lineLabelCriteria2 = new LineLabel();
			this.tableLayoutPanelOperator = new System.Windows.Forms.TableLayoutPanel();
			this.radioButtonAnd = new System.Windows.Forms.RadioButton();
			this.radioButtonOr = new System.Windows.Forms.RadioButton();
			this.tableLayoutPanelMain.SuspendLayout();
			this.tableLayoutPanelButtons.SuspendLayout();
			this.tableLayoutPanelCriteria.SuspendLayout();
			this.tableLayoutPanelOperator.SuspendLayout();
			this.SuspendLayout();
			// 
			// tableLayoutPanelMain
			// 
			this.tableLayoutPanelMain.ColumnCount = 1;
			this.tableLayoutPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelButtons, 0, 2);
			this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelCriteria, 0, 0);
			this.tableLayoutPanelMain.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanelMain.Location = new System.Drawing.Point(10, 10);
			this.tableLayoutPanelMain.Margin = new System.Windows.Forms.Padding(0);
			this.tableLayoutPanelMain.Name = "tableLayoutPanelMain";
			this.tableLayoutPanelMain.RowCount = 3;
			this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 10F));
			this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.tableLayoutPanelMain.Size = new System.Drawing.Size(352, 191);
			this.tableLayoutPanelMain.TabIndex = 0;
			// 
			// tableLayoutPanelButtons
			// 
			this.tableLayoutPanelButtons.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.tableLayoutPanelButtons.AutoSize = true;
			this.tableLayoutPanelButtons.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.tableLayoutPanelButtons.ColumnCount = 3;
			this.tableLayoutPanelButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanelButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanelButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanelButtons.Controls.Add(this.buttonFilter, 0, 0);
			this.tableLayoutPanelButtons.Controls.Add(this.buttonOK, 0, 0);
			this.tableLayoutPanelButtons.Controls.Add(this.buttonClose, 2, 0);
			this.tableLayoutPanelButtons.Location = new System.Drawing.Point(109, 159);
			this.tableLayoutPanelButtons.Margin = new System.Windows.Forms.Padding(3, 3, 0, 3);
			this.tableLayoutPanelButtons.Name = "tableLayoutPanelButtons";
			this.tableLayoutPanelButtons.RowCount = 1;
			this.tableLayoutPanelButtons.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanelButtons.Size = new System.Drawing.Size(243, 29);
			this.tableLayoutPanelButtons.TabIndex = 1;
			// 
			// buttonFilter
			// 
			this.buttonFilter.AutoSize = true;
			this.buttonFilter.Location = new System.Drawing.Point(84, 3);
			this.buttonFilter.MinimumSize = new System.Drawing.Size(75, 0);
			this.buttonFilter.Name = "buttonFilter";
			this.buttonFilter.Size = new System.Drawing.Size(75, 23);
			this.buttonFilter.TabIndex = 1;
			this.buttonFilter.Text = "&Filter";
			this.buttonFilter.UseVisualStyleBackColor = true;
			this.buttonFilter.Click += new System.EventHandler(this.Filter_Click);
			// 
			// buttonOK
			// 
			this.buttonOK.AutoSize = true;
			this.buttonOK.Location = new System.Drawing.Point(3, 3);
			this.buttonOK.MinimumSize = new System.Drawing.Size(75, 0);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(75, 23);
			this.buttonOK.TabIndex = 0;
			this.buttonOK.Text = "OK";
			this.buttonOK.UseVisualStyleBackColor = true;
			this.buttonOK.Click += new System.EventHandler(this.OK_Click);
			// 
			// buttonClose
			// 
			this.buttonClose.AutoSize = true;
			this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonClose.Location = new System.Drawing.Point(165, 3);
			this.buttonClose.MinimumSize = new System.Drawing.Size(75, 0);
			this.buttonClose.Name = "buttonClose";
			this.buttonClose.Size = new System.Drawing.Size(75, 23);
			this.buttonClose.TabIndex = 2;
			this.buttonClose.Text = "Close";
			this.buttonClose.UseVisualStyleBackColor = true;
			this.buttonClose.Click += new System.EventHandler(this.Close_Click);
			// 
			// tableLayoutPanelCriteria
			// 
			this.tableLayoutPanelCriteria.AutoSize = true;
			this.tableLayoutPanelCriteria.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.tableLayoutPanelCriteria.ColumnCount = 2;
			this.tableLayoutPanelCriteria.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanelCriteria.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanelCriteria.Controls.Add(this.comboBoxCriteria1Op, 0, 1);
			this.tableLayoutPanelCriteria.Controls.Add(this.lineLabelCriteria1, 0, 0);
			this.tableLayoutPanelCriteria.Controls.Add(this.comboBoxCriteria1, 1, 1);
			this.tableLayoutPanelCriteria.Controls.Add(this.comboBoxCriteria2Op, 0, 4);
			this.tableLayoutPanelCriteria.Controls.Add(this.comboBoxCriteria2, 1, 4);
			this.tableLayoutPanelCriteria.Controls.Add(this.lineLabelCriteria2, 0, 3);
			this.tableLayoutPanelCriteria.Controls.Add(this.tableLayoutPanelOperator, 0, 2);
			this.tableLayoutPanelCriteria.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanelCriteria.Location = new System.Drawing.Point(3, 3);
			this.tableLayoutPanelCriteria.Name = "tableLayoutPanelCriteria";
			this.tableLayoutPanelCriteria.RowCount = 5;
			this.tableLayoutPanelCriteria.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanelCriteria.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanelCriteria.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanelCriteria.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanelCriteria.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanelCriteria.Size = new System.Drawing.Size(346, 125);
			this.tableLayoutPanelCriteria.TabIndex = 0;
			// 
			// comboBoxCriteria1Op
			// 
			this.comboBoxCriteria1Op.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxCriteria1Op.FormattingEnabled = true;
			this.comboBoxCriteria1Op.Location = new System.Drawing.Point(3, 24);
			this.comboBoxCriteria1Op.Name = "comboBoxCriteria1Op";
			this.comboBoxCriteria1Op.Size = new System.Drawing.Size(144, 21);
			this.comboBoxCriteria1Op.TabIndex = 1;
			// 
			// lineLabelCriteria1
			// 
			this.tableLayoutPanelCriteria.SetColumnSpan(this.lineLabelCriteria1, 2);
			this.lineLabelCriteria1.Dock = System.Windows.Forms.DockStyle.Top;
			this.lineLabelCriteria1.Location = new System.Drawing.Point(3, 3);
			this.lineLabelCriteria1.Name = "lineLabelCriteria1";
			this.lineLabelCriteria1.Size = new System.Drawing.Size(340, 15);
			this.lineLabelCriteria1.TabIndex = 0;
			this.lineLabelCriteria1.Text = "Criteria 1";
			// 
			// comboBoxCriteria1
			// 
			this.comboBoxCriteria1.Dock = System.Windows.Forms.DockStyle.Top;
			this.comboBoxCriteria1.FormattingEnabled = true;
			this.comboBoxCriteria1.Location = new System.Drawing.Point(153, 24);
			this.comboBoxCriteria1.Name = "comboBoxCriteria1";
			this.comboBoxCriteria1.Size = new System.Drawing.Size(190, 21);
			this.comboBoxCriteria1.TabIndex = 2;
			// 
			// comboBoxCriteria2Op
			// 
			this.comboBoxCriteria2Op.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxCriteria2Op.FormattingEnabled = true;
			this.comboBoxCriteria2Op.Location = new System.Drawing.Point(3, 101);
			this.comboBoxCriteria2Op.Name = "comboBoxCriteria2Op";
			this.comboBoxCriteria2Op.Size = new System.Drawing.Size(144, 21);
			this.comboBoxCriteria2Op.TabIndex = 5;
			// 
			// comboBoxCriteria2
			// 
			this.comboBoxCriteria2.Dock = System.Windows.Forms.DockStyle.Top;
			this.comboBoxCriteria2.FormattingEnabled = true;
			this.comboBoxCriteria2.Location = new System.Drawing.Point(153, 101);
			this.comboBoxCriteria2.Name = "comboBoxCriteria2";
			this.comboBoxCriteria2.Size = new System.Drawing.Size(190, 21);
			this.comboBoxCriteria2.TabIndex = 6;
			// 
			// lineLabelCriteria2
			// 
			this.tableLayoutPanelCriteria.SetColumnSpan(this.lineLabelCriteria2, 2);
			this.lineLabelCriteria2.Dock = System.Windows.Forms.DockStyle.Top;
			this.lineLabelCriteria2.Location = new System.Drawing.Point(3, 80);
			this.lineLabelCriteria2.Name = "lineLabelCriteria2";
			this.lineLabelCriteria2.Size = new System.Drawing.Size(340, 15);
			this.lineLabelCriteria2.TabIndex = 4;
			this.lineLabelCriteria2.Text = "Criteria 2";
			// 
			// tableLayoutPanelOperator
			// 
			this.tableLayoutPanelOperator.AutoSize = true;
			this.tableLayoutPanelOperator.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.tableLayoutPanelOperator.ColumnCount = 3;
			this.tableLayoutPanelCriteria.SetColumnSpan(this.tableLayoutPanelOperator, 2);
			this.tableLayoutPanelOperator.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 10F));
			this.tableLayoutPanelOperator.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanelOperator.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanelOperator.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.tableLayoutPanelOperator.Controls.Add(this.radioButtonAnd, 1, 0);
			this.tableLayoutPanelOperator.Controls.Add(this.radioButtonOr, 2, 0);
			this.tableLayoutPanelOperator.Location = new System.Drawing.Point(3, 51);
			this.tableLayoutPanelOperator.Name = "tableLayoutPanelOperator";
			this.tableLayoutPanelOperator.RowCount = 1;
			this.tableLayoutPanelOperator.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanelOperator.Size = new System.Drawing.Size(102, 23);
			this.tableLayoutPanelOperator.TabIndex = 3;
			// 
			// radioButtonAnd
			// 
			this.radioButtonAnd.AutoSize = true;
			this.radioButtonAnd.Location = new System.Drawing.Point(13, 3);
			this.radioButtonAnd.Name = "radioButtonAnd";
			this.radioButtonAnd.Size = new System.Drawing.Size(44, 17);
			this.radioButtonAnd.TabIndex = 0;
			this.radioButtonAnd.TabStop = true;
			this.radioButtonAnd.Text = "&And";
			this.radioButtonAnd.UseVisualStyleBackColor = true;
			// 
			// radioButtonOr
			// 
			this.radioButtonOr.AutoSize = true;
			this.radioButtonOr.Location = new System.Drawing.Point(63, 3);
			this.radioButtonOr.Name = "radioButtonOr";
			this.radioButtonOr.Size = new System.Drawing.Size(36, 17);
			this.radioButtonOr.TabIndex = 1;
			this.radioButtonOr.TabStop = true;
			this.radioButtonOr.Text = "&Or";
			this.radioButtonOr.UseVisualStyleBackColor = true;
			// 
			// AutoFilterCustomDialog
			// 
			this.AcceptButton = this.buttonOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.buttonClose;
			this.ClientSize = new System.Drawing.Size(372, 211);
			this.Controls.Add(this.tableLayoutPanelMain);
			this.DataBindings.Add(new System.Windows.Forms.Binding("Location", global::SpreadsheetGear.Windows.Forms.Properties.Settings.Default, "AutoFilterCustomDialogLocation", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
			this.Location = global::SpreadsheetGear.Windows.Forms.Properties.Settings.Default.AutoFilterCustomDialogLocation;
			this.MaximizeBox = false;
			this.MaximumSize = new System.Drawing.Size(800, 240);
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(380, 240);
			this.Name = "AutoFilterCustomDialog";
			this.Padding = new System.Windows.Forms.Padding(10);
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "Custom Filter";
			this.tableLayoutPanelMain.ResumeLayout(false);
			this.tableLayoutPanelMain.PerformLayout();
			this.tableLayoutPanelButtons.ResumeLayout(false);
			this.tableLayoutPanelButtons.PerformLayout();
			this.tableLayoutPanelCriteria.ResumeLayout(false);
			this.tableLayoutPanelCriteria.PerformLayout();
			this.tableLayoutPanelOperator.ResumeLayout(false);
			this.tableLayoutPanelOperator.PerformLayout();
			this.ResumeLayout(false);

		}

		/// <summary>
		/// Stays null until InitFields runs. HasAutoFilterInfo decides whether InitEx restores any
		/// control state.
		/// </summary>
		private AutoFilterData _autoFilterInfo;
		internal AutoFilterData AutoFilterInfo
		{
			get { return _autoFilterInfo; }
		}
		internal bool HasAutoFilterInfo
		{
			get { return (AutoFilterInfo != null); }
		}

		/// <summary>
		/// Always false, so workbook events never count as a UI state change for this dialog.
		/// </summary>
		internal override bool CheckUIStateChange(WorkbookEventArgs e)
		{
			return false;
		}

		/// <summary>
		/// InitFields runs only when the settings target is an AutoFilterData. Otherwise
		/// AutoFilterInfo keeps its previous value.
		/// </summary>
		internal override void InitEx()
		{
			if (GetFormSettings() != null)
			{
				var autoFilterInfo = GetFormSettings().GetTarget() as AutoFilterData;
				if (autoFilterInfo != null)
					InitFields(autoFilterInfo);
			}

			if (HasAutoFilterInfo)
			{
				// Any operator other than Or, including Custom, selects the And button.
				if (AutoFilterInfo.Operator() == SpreadsheetGear.AutoFilterOperator.Or)
					IsCheckedOr = true;
				else
					IsCheckedAnd = true;

				// The pending conditions are the defaults. Saved conditions and texts replace them
				// only when the operator is Custom, And or Or, Criteria1Text is non-null, and
				// either IgnoreChanges is set or the saved conditions equal the pending ones. In
				// every other case the value boxes are emptied and the operator boxes show the
				// pending conditions.
				ConditionOperator op1 = (ConditionOperator)AutoFilterInfo.PendingFirstCondition();
				ConditionOperator op2 = (ConditionOperator)AutoFilterInfo.PendingSecondCondition();
				string val1 = "";
				string val2 = "";

				SpreadsheetGear.AutoFilterOperator operatorValue = AutoFilterInfo.Operator();
				if (operatorValue == SpreadsheetGear.AutoFilterOperator.Custom || operatorValue == SpreadsheetGear.AutoFilterOperator.And || operatorValue == SpreadsheetGear.AutoFilterOperator.Or)
				{
					if (AutoFilterInfo.Criteria1Text() != null)
					{
						if (AutoFilterInfo.IgnoreChanges() || ((ConditionOperator)AutoFilterInfo.FirstCondition() == op1 && (ConditionOperator)AutoFilterInfo.SecondCondition() == op2))
						{
							op1 = (ConditionOperator)AutoFilterInfo.FirstCondition();
							op2 = (ConditionOperator)AutoFilterInfo.SecondCondition();
							val1 = AutoFilterInfo.Criteria1Text();
							val2 = AutoFilterInfo.Criteria2Text();
						}
					}
				}

				// The operators are written through GetOperatorText into the DropDownList boxes
				// before the free-text values are set.
				Operator1 = op1;
				Operator2 = op2;
				ValueText1 = val1;
				ValueText2 = val2;
			}
		}

		private void InitFields(AutoFilterData autoFilterInfo)
		{
			_autoFilterInfo = autoFilterInfo;
			SetTitle("Custom Filter" + " - " + AutoFilterInfo.ColumnHeaderText());

			AddCriteriaItems(AutoFilterInfo.ValueCollector());
		}

		/// <summary>
		/// Relies on AutoFilterInfo having been set by InitEx, since its ColumnOffset is read here.
		/// A criterion is null when its operator is None.
		/// </summary>
		internal override void SetEx(object sender)
		{
			string criteria1 = MakeCriteria(Operator1, ValueText1);
			object criteria2 = MakeCriteria(Operator2, ValueText2);
			// Or only when the Or button is checked; any other state, including neither checked,
			// gives And.
			var filterOperator = IsCheckedOr ? SpreadsheetGear.AutoFilterOperator.Or : SpreadsheetGear.AutoFilterOperator.And;
			Command command = new CellCommands.FilterCommand(AutoFilterRange,
				AutoFilterInfo.ColumnOffset(), criteria1, criteria2, filterOperator);
			ExecuteCommand(command);
		}

		internal override void ValidateUIStateEx()
		{
		}

		private SpreadsheetGear.IAutoFilter AutoFilter { get { return GetActiveValidator().GetAutoFilter(); } }
		private SpreadsheetGear.IRange AutoFilterRange { get { return GetActiveValidator().GetAutoFilterRange(); } }
		/// <summary>
		/// Picks the filter of the column at the stored info's ColumnOffset.
		/// </summary>
		private SpreadsheetGear.IFilter Filter { get { return AutoFilter.Filters[AutoFilterInfo.ColumnOffset()]; } }

		private ConditionOperator Operator1 { get { return WorkbookHelpers.ParseOperator(OperatorText1); } set { OperatorText1 = WorkbookHelpers.GetOperatorText(value); } }
		private ConditionOperator Operator2 { get { return WorkbookHelpers.ParseOperator(OperatorText2); } set { OperatorText2 = WorkbookHelpers.GetOperatorText(value); } }

		/// <summary>
		/// Builds the symbol first, then the leading wildcard, the value and the trailing wildcard.
		/// Contains with "abc" gives "=*abc*", DoesNotBeginWith with "x" gives "&lt;&gt;x*", and
		/// GreaterThan with "5" gives "&gt;5". An empty value with Equals gives "=".
		/// </summary>
		private string MakeCriteria(ConditionOperator op, string val)
		{
			if (op == ConditionOperator.None)
				return null;

			string expr = OperatorToSymbol(op);
			bool symbolBegin, symbolEnd;
			OperatorToWildcards(op, out symbolBegin, out symbolEnd);
			if (symbolBegin)
				expr += "*";
			expr += val;
			if (symbolEnd)
				expr += "*";
			return expr;
		}

		/// <summary>
		/// Each text-matching operator shares "=" or "&lt;&gt;" with its plain equality form;
		/// MakeCriteria tells them apart by wildcards. For the default case, string concatenation
		/// treats the null as empty, so the value gets no comparison prefix.
		/// </summary>
		private string OperatorToSymbol(ConditionOperator op)
		{
			switch (op)
			{
				case ConditionOperator.BeginsWith:
				case ConditionOperator.Contains:
				case ConditionOperator.EndsWith:
				case ConditionOperator.Equals:
					return "=";
				case ConditionOperator.DoesNotBeginWith:
				case ConditionOperator.DoesNotContain:
				case ConditionOperator.DoesNotEndWith:
				case ConditionOperator.DoesNotEqual:
					return "<>";
				case ConditionOperator.GreaterThan:
					return ">";
				case ConditionOperator.GreaterThanOrEqual:
					return ">=";
				case ConditionOperator.LessThan:
					return "<";
				case ConditionOperator.LessThanOrEqual:
					return "<=";
				default:
					return null;
			}
		}

		/// <summary>
		/// Both flags start false, so any operator outside the three begin, end and contain pairs
		/// gets no wildcard.
		/// </summary>
		private void OperatorToWildcards(ConditionOperator op, out bool symbolBegin, out bool symbolEnd)
		{
			symbolBegin = false;
			symbolEnd = false;
			switch (op)
			{
				case ConditionOperator.BeginsWith:
				case ConditionOperator.DoesNotBeginWith:
					symbolEnd = true;
					break;
				case ConditionOperator.EndsWith:
				case ConditionOperator.DoesNotEndWith:
					symbolBegin = true;
					break;
				case ConditionOperator.Contains:
				case ConditionOperator.DoesNotContain:
					symbolBegin = symbolEnd = true;
					break;
			}
		}
	}
}
