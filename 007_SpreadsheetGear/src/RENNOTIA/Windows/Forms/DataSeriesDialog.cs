/*
 * Collects options for filling a worksheet range with a data series and runs a DataSeriesCommand
 * built from them. The base dialog drives the flow: InitEx sets the defaults, ValidateUIStateEx
 * enables or disables groups based on the selection and the chosen options, and SetEx builds and
 * executes the command. The series-type radio buttons and the trend check box keep each other
 * consistent through their change handlers. OK and Fill first validate the Step and Stop text
 * boxes, and only when those fields apply. Either button then hands off to SetValues, and only OK
 * asks for the dialog to close.
 */
namespace RENNOTIA.Windows.Forms
{
	using System.ComponentModel;
	using System.Windows.Forms;

	using SpreadsheetGear;
	using SpreadsheetGear.Commands;
	using SpreadsheetGear.Windows.Forms;

	/// <summary> Dialog for the UI for the data series commands </summary>
	internal class DataSeriesDialog : DialogFormBase
	{
		/// <summary>
		/// Validators for the Step and Stop text boxes. Both accept empty text, so the Step and
		/// Stop getters can supply their own defaults in that case.
		/// </summary>
		InputValidator _validatorStep;
		InputValidator _validatorStop;

		internal DataSeriesDialog(SpreadsheetGear.IWorkbookSet workbookSet)
			: base(workbookSet)
		{
			InitializeComponent();
			_validatorStep = CreateSliderBinding(textBoxStep, ValidationRules.Fixed, 0d, 0d);
			_validatorStep.SetCanBeEmpty(true);
			_validatorStop = CreateSliderBinding(textBoxStop, ValidationRules.Fixed, 0d, 0d);
			_validatorStop.SetCanBeEmpty(true);
		}

		/// <summary>
		/// Selecting Linear raises DataSeriesTypeChanged, which refreshes the enabled state of the
		/// controls. The step text then starts at 1.
		/// </summary>
		internal override void InitEx()
		{
			InitFillBy();
			radioButtonTypeLinear.Checked = true;
			radioButtonDateDay.Checked = true;
			_validatorStep.SetText("1");
		}

		internal override void SetEx(object sender)
		{
			// OK and Fill build the same command. Stop is evaluated after Step and also reads Step
			// itself.
			if (sender == buttonOK || sender == buttonFill) 
			{ 
				this.ExecuteCommand(new CellCommands.DataSeriesCommand(GetWorksheetRange(), SelectedDataSeriesType, SelectedDataSeriesDate, IsFillDown, IsTrend, Step, Stop)); 
			}
		}

		internal override void ValidateUIStateEx()
		{
			// The Date group applies only to the Chronological type. Step and Stop apply only when
			// the type is not AutoFill and the trend box is unchecked.
			bool hasSelected = GetActiveValidator().HasRange;
			bool enabled = hasSelected && UsesDate;
			bool usesStepStop = hasSelected && UsesStepStop;

			lineLabelFillDirection.Enabled = hasSelected;
			lineLabelType.Enabled = hasSelected;
			lineLabelOptions.Enabled = hasSelected;
			lineLabelDate.Enabled = enabled;
			tableLayoutPanelFillBy.Enabled = hasSelected;
			tableLayoutPanelType.Enabled = hasSelected;
			tableLayoutPanelDate.Enabled = enabled;
			tableLayoutPanelStepStop.Enabled = usesStepStop;
			checkBoxTrend.Enabled = hasSelected;
			buttonOK.Enabled = hasSelected;
			buttonFill.Enabled = hasSelected;

			// Clears any error marks left on the step and stop boxes by an earlier validation once
			// those boxes stop applying.
			if (!UsesStepStop)
			{
				this._validatorStep.ClearError();
				this._validatorStop.ClearError();
			}
		}

		private void InitFillBy()
		{
			// Across is chosen only for a single-area selection that is wider than it is tall. For
			// example, 1 row by 5 columns gives Across, while a 5 by 5 selection or a selection
			// with several areas gives Down.
			if (GetActiveValidator().HasSelectionRange && GetWorksheetRange().AreaCount == 1 && GetWorksheetRange().RowCount < GetWorksheetRange().ColumnCount)
			{
				radioButtonFillAcross.Checked = true;
			}
			else
			{
				radioButtonFillDown.Checked = true;
			}
		}

		private bool IsFillDown
		{
			get { return radioButtonFillDown.Checked; }
		}

		private bool IsTrend
		{
			get { return checkBoxTrend.Checked;	}
		}

		private bool IsValidStep
		{
			get { return this._validatorStep.IsValid();	}
		}

		private bool IsValidStop
		{
			get { return this._validatorStop.IsValid(); }
		}

		private SpreadsheetGear.DataSeriesType SelectedDataSeriesType
		{
			get
			{
				SpreadsheetGear.DataSeriesType t;

				// AutoFill is the result whenever none of the other three type buttons is checked.
				if (radioButtonTypeChronological.Checked) { t = SpreadsheetGear.DataSeriesType.Chronological; }
				else if (radioButtonTypeGrowth.Checked) { t = SpreadsheetGear.DataSeriesType.Growth; }
				else if (radioButtonTypeLinear.Checked) { t = SpreadsheetGear.DataSeriesType.DataSeriesLinear; }
				else { t = SpreadsheetGear.DataSeriesType.AutoFill; }

				return t;
			}
		}

		private SpreadsheetGear.DataSeriesDate SelectedDataSeriesDate
		{
			get
			{
				SpreadsheetGear.DataSeriesDate d;

				// Day is the result whenever Month, Weekday and Year are all unchecked.
				if (radioButtonDateMonth.Checked) { d= SpreadsheetGear.DataSeriesDate.Month; }
				else if (radioButtonDateWeekday.Checked) { d=SpreadsheetGear.DataSeriesDate.Weekday; }
				else if (radioButtonDateYear.Checked) { d=SpreadsheetGear.DataSeriesDate.Year; }
				else { d=SpreadsheetGear.DataSeriesDate.Day; }

				return d;
			}
		}

		private double Step
		{
			get
			{
				// Returns 1 when step and stop do not apply, when the text is invalid, or when the
				// box is empty.
				if (UsesStepStop && IsValidStep)
				{
					if(this._validatorStep.IsEmpty())
					{
						return 1; // set to default
					}
					else
					{
						return this._validatorStep.GetValue();
					}	
				}
				else
					return 1;
			}
		}

		private double Stop
		{
			get
			{
				// An empty Stop means no limit in the direction of the step. A step of -2 gives
				// double.MinValue, and a step of 0 or 3 gives double.MaxValue. NaN is returned
				// when step and stop do not apply or the Stop text is invalid.
				if (UsesStepStop && IsValidStop)
				{
					if(this._validatorStop.IsEmpty())
					{
						if (Step < 0)
							return double.MinValue;
						else
							return double.MaxValue;
					}
					else
					{
						return this._validatorStop.GetValue();
					}						    
				}
				else
					return double.NaN;
			}
		}

		private bool UsesDate
		{
			get { return this.SelectedDataSeriesType == SpreadsheetGear.DataSeriesType.Chronological; }
		}
	
		private bool UsesStepStop
		{
			get { return this.SelectedDataSeriesType != SpreadsheetGear.DataSeriesType.AutoFill && !IsTrend; }
		}

		/// <summary>
		/// A trend is only meaningful for the Linear and Growth types.
		/// </summary>
		private bool UsesTrend
		{
			get
			{
				switch(this.SelectedDataSeriesType)
				{
					case SpreadsheetGear.DataSeriesType.DataSeriesLinear:
					case SpreadsheetGear.DataSeriesType.Growth:
						return true;
				}

				return false;
			}
		}

		private void OK_Click(object sender, System.EventArgs e)
		{
			SetAndValidate(sender, true);
		}
		private void Fill_Click(object sender, System.EventArgs e)
		{
			SetAndValidate(sender, false);
		}

		private void Close_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		private void TrendOptionChanged(object sender, System.EventArgs e)
		{
			// When trend is checked while AutoFill or Chronological is selected, the type switches
			// to Linear. That change raises DataSeriesTypeChanged, which then refreshes the UI, so
			// no refresh is needed here.
			if (this.IsTrend && !this.UsesTrend)
			{
				radioButtonTypeLinear.Checked = true;
			}
			else
			{
				this.ValidateUIStateEx(); // update according to option change
			}
		}

		private void DataSeriesTypeChanged(object sender, System.EventArgs e)
		{
			// CheckedChanged fires both for the button being cleared and for the one being set, so
			// only the newly checked button acts. Clearing the trend box raises
			// TrendOptionChanged, which performs the refresh.
			if(((RadioButton)sender).Checked)
			{
				if (this.IsTrend && !this.UsesTrend)
				{
					checkBoxTrend.Checked = false;
				}
				else
				{
					this.ValidateUIStateEx(); // update according to option change
				}
			}
		}

		/// <summary>
		/// When the step and stop values apply and either one is invalid, nothing is executed and
		/// the dialog stays open. The close flag is true for OK and false for Fill.
		/// </summary>
		private void SetAndValidate(object sender, bool close)
		{
			// validate numeric options
			bool isValid = true;

			if (UsesStepStop)
			{
				this._validatorStep.Validate();
				this._validatorStop.Validate();

				isValid = this.IsValidStep && this.IsValidStop;
			}

			if(isValid)
			{
				this.SetValues(sender, close);
			}
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Disposes the designer component container before the base form's own cleanup.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
					components.Dispose();
			}

			base.Dispose(disposing);
		}

		private IContainer components = null;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanelMain;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanelType;
		private System.Windows.Forms.RadioButton radioButtonTypeAutoFill;
		private System.Windows.Forms.RadioButton radioButtonTypeChronological;
		private System.Windows.Forms.RadioButton radioButtonTypeLinear;
		private System.Windows.Forms.RadioButton radioButtonTypeGrowth;
		private LineLabel lineLabelType;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanelOptions;
		private System.Windows.Forms.CheckBox checkBoxTrend;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanelButtons;
		private System.Windows.Forms.Button buttonFill;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonClose;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanelStepStop;
		private System.Windows.Forms.Label labelStep;
		private LineLabel lineLabelOptions;
		private LineLabel lineLabelDate;
		private System.Windows.Forms.Label labelStop;
		private System.Windows.Forms.TextBox textBoxStep;
		private System.Windows.Forms.TextBox textBoxStop;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanelDate;
		private System.Windows.Forms.RadioButton radioButtonDateDay;
		private System.Windows.Forms.RadioButton radioButtonDateMonth;
		private System.Windows.Forms.RadioButton radioButtonDateWeekday;
		private System.Windows.Forms.RadioButton radioButtonDateYear;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanelFillBy;
		private System.Windows.Forms.RadioButton radioButtonFillDown;
		private System.Windows.Forms.RadioButton radioButtonFillAcross;
		private LineLabel lineLabelFillDirection;

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.tableLayoutPanelMain = new System.Windows.Forms.TableLayoutPanel();
			this.tableLayoutPanelType = new System.Windows.Forms.TableLayoutPanel();
			this.radioButtonTypeAutoFill = new System.Windows.Forms.RadioButton();
			this.radioButtonTypeChronological = new System.Windows.Forms.RadioButton();
			this.radioButtonTypeLinear = new System.Windows.Forms.RadioButton();
			this.radioButtonTypeGrowth = new System.Windows.Forms.RadioButton();
			this.lineLabelType = new LineLabel();
			this.lineLabelOptions = new LineLabel();
			this.tableLayoutPanelOptions = new System.Windows.Forms.TableLayoutPanel();
			this.checkBoxTrend = new System.Windows.Forms.CheckBox();
			this.tableLayoutPanelStepStop = new System.Windows.Forms.TableLayoutPanel();
			labelStep = new System.Windows.Forms.Label();
			labelStop = new System.Windows.Forms.Label();
			textBoxStep = new System.Windows.Forms.TextBox();
			textBoxStop = new System.Windows.Forms.TextBox();
			this.tableLayoutPanelButtons = new System.Windows.Forms.TableLayoutPanel();
			this.buttonFill = new System.Windows.Forms.Button();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonClose = new System.Windows.Forms.Button();
			this.lineLabelDate = new LineLabel();
			this.tableLayoutPanelDate = new System.Windows.Forms.TableLayoutPanel();
			this.radioButtonDateDay = new System.Windows.Forms.RadioButton();
			this.radioButtonDateMonth = new System.Windows.Forms.RadioButton();
			this.radioButtonDateYear = new System.Windows.Forms.RadioButton();
			this.radioButtonDateWeekday = new System.Windows.Forms.RadioButton();
			this.tableLayoutPanelFillBy = new System.Windows.Forms.TableLayoutPanel();
			this.radioButtonFillDown = new System.Windows.Forms.RadioButton();
			this.radioButtonFillAcross = new System.Windows.Forms.RadioButton();
			this.lineLabelFillDirection = new LineLabel();
			this.tableLayoutPanelMain.SuspendLayout();
			this.tableLayoutPanelType.SuspendLayout();
			this.tableLayoutPanelOptions.SuspendLayout();
			this.tableLayoutPanelStepStop.SuspendLayout();
			this.tableLayoutPanelButtons.SuspendLayout();
			this.tableLayoutPanelDate.SuspendLayout();
			this.tableLayoutPanelFillBy.SuspendLayout();
			this.SuspendLayout();
			// 
			// tableLayoutPanelMain
			// 
			this.tableLayoutPanelMain.AutoSize = true;
			this.tableLayoutPanelMain.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.tableLayoutPanelMain.ColumnCount = 5;
			this.tableLayoutPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 10F));
			this.tableLayoutPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 10F));
			this.tableLayoutPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelType, 2, 1);
			this.tableLayoutPanelMain.Controls.Add(this.lineLabelType, 2, 0);
			this.tableLayoutPanelMain.Controls.Add(this.lineLabelOptions, 0, 3);
			this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelOptions, 0, 6);
			this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelStepStop, 0, 4);
			this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelButtons, 0, 8);
			this.tableLayoutPanelMain.Controls.Add(this.lineLabelDate, 4, 0);
			this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelDate, 4, 1);
			this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelFillBy, 0, 1);
			this.tableLayoutPanelMain.Controls.Add(this.lineLabelFillDirection, 0, 0);
			this.tableLayoutPanelMain.Location = new System.Drawing.Point(10, 10);
			this.tableLayoutPanelMain.Margin = new System.Windows.Forms.Padding(0);
			this.tableLayoutPanelMain.Name = "tableLayoutPanelMain";
			this.tableLayoutPanelMain.RowCount = 9;
			this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 10F));
			this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 6F));
			this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 10F));
			this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanelMain.Size = new System.Drawing.Size(346, 262);
			this.tableLayoutPanelMain.TabIndex = 0;
			// 
			// tableLayoutPanelType
			// 
			this.tableLayoutPanelType.AutoSize = true;
			this.tableLayoutPanelType.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.tableLayoutPanelType.ColumnCount = 1;
			this.tableLayoutPanelType.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanelType.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.tableLayoutPanelType.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.tableLayoutPanelType.Controls.Add(this.radioButtonTypeAutoFill, 0, 0);
			this.tableLayoutPanelType.Controls.Add(this.radioButtonTypeChronological, 0, 1);
			this.tableLayoutPanelType.Controls.Add(this.radioButtonTypeLinear, 0, 2);
			this.tableLayoutPanelType.Controls.Add(this.radioButtonTypeGrowth, 0, 3);
			this.tableLayoutPanelType.Location = new System.Drawing.Point(119, 24);
			this.tableLayoutPanelType.Name = "tableLayoutPanelType";
			this.tableLayoutPanelType.RowCount = 4;
			this.tableLayoutPanelType.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanelType.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanelType.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanelType.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanelType.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.tableLayoutPanelType.Size = new System.Drawing.Size(95, 92);
			this.tableLayoutPanelType.TabIndex = 3;
			// 
			// radioButtonTypeAutoFill
			// 
			this.radioButtonTypeAutoFill.AutoSize = true;
			this.radioButtonTypeAutoFill.Location = new System.Drawing.Point(3, 3);
			this.radioButtonTypeAutoFill.Name = "radioButtonTypeAutoFill";
			this.radioButtonTypeAutoFill.Size = new System.Drawing.Size(62, 17);
			this.radioButtonTypeAutoFill.TabIndex = 0;
			this.radioButtonTypeAutoFill.TabStop = true;
			this.radioButtonTypeAutoFill.Text = "Auto &Fill";
			this.radioButtonTypeAutoFill.UseVisualStyleBackColor = true;
			this.radioButtonTypeAutoFill.CheckedChanged += new System.EventHandler(this.DataSeriesTypeChanged);
			// 
			// radioButtonTypeChronological
			// 
			this.radioButtonTypeChronological.AutoSize = true;
			this.radioButtonTypeChronological.Location = new System.Drawing.Point(3, 26);
			this.radioButtonTypeChronological.Name = "radioButtonTypeChronological";
			this.radioButtonTypeChronological.Size = new System.Drawing.Size(89, 17);
			this.radioButtonTypeChronological.TabIndex = 1;
			this.radioButtonTypeChronological.TabStop = true;
			this.radioButtonTypeChronological.Text = "C&hronological";
			this.radioButtonTypeChronological.UseVisualStyleBackColor = true;
			this.radioButtonTypeChronological.CheckedChanged += new System.EventHandler(this.DataSeriesTypeChanged);
			// 
			// radioButtonTypeLinear
			// 
			this.radioButtonTypeLinear.AutoSize = true;
			this.radioButtonTypeLinear.Location = new System.Drawing.Point(3, 49);
			this.radioButtonTypeLinear.Name = "radioButtonTypeLinear";
			this.radioButtonTypeLinear.Size = new System.Drawing.Size(54, 17);
			this.radioButtonTypeLinear.TabIndex = 2;
			this.radioButtonTypeLinear.TabStop = true;
			this.radioButtonTypeLinear.Text = "&Linear";
			this.radioButtonTypeLinear.UseVisualStyleBackColor = true;
			this.radioButtonTypeLinear.CheckedChanged += new System.EventHandler(this.DataSeriesTypeChanged);
			// 
			// radioButtonTypeGrowth
			// 
			this.radioButtonTypeGrowth.AutoSize = true;
			this.radioButtonTypeGrowth.Location = new System.Drawing.Point(3, 72);
			this.radioButtonTypeGrowth.Name = "radioButtonTypeGrowth";
			this.radioButtonTypeGrowth.Size = new System.Drawing.Size(59, 17);
			this.radioButtonTypeGrowth.TabIndex = 3;
			this.radioButtonTypeGrowth.TabStop = true;
			this.radioButtonTypeGrowth.Text = "&Growth";
			this.radioButtonTypeGrowth.UseVisualStyleBackColor = true;
			this.radioButtonTypeGrowth.CheckedChanged += new System.EventHandler(this.DataSeriesTypeChanged);
			// 
			// lineLabelType
			// 
			this.lineLabelType.Dock = System.Windows.Forms.DockStyle.Top;
			this.lineLabelType.Location = new System.Drawing.Point(119, 3);
			this.lineLabelType.Name = "lineLabelType";
			this.lineLabelType.Size = new System.Drawing.Size(100, 15);
			this.lineLabelType.TabIndex = 2;
			this.lineLabelType.TabStop = false;
			this.lineLabelType.Text = "Type";
			// 
			// lineLabelOptions
			// 
			this.tableLayoutPanelMain.SetColumnSpan(this.lineLabelOptions, 5);
			this.lineLabelOptions.Dock = System.Windows.Forms.DockStyle.Top;
			this.lineLabelOptions.Location = new System.Drawing.Point(3, 132);
			this.lineLabelOptions.Name = "lineLabelOptions";
			this.lineLabelOptions.Size = new System.Drawing.Size(340, 15);
			this.lineLabelOptions.TabIndex = 6;
			this.lineLabelOptions.TabStop = false;
			this.lineLabelOptions.Text = "Options";
			// 
			// tableLayoutPanelOptions
			// 
			this.tableLayoutPanelOptions.AutoSize = true;
			this.tableLayoutPanelOptions.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.tableLayoutPanelOptions.ColumnCount = 2;
			this.tableLayoutPanelMain.SetColumnSpan(this.tableLayoutPanelOptions, 5);
			this.tableLayoutPanelOptions.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 5F));
			this.tableLayoutPanelOptions.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanelOptions.Controls.Add(this.checkBoxTrend, 1, 0);
			this.tableLayoutPanelOptions.Location = new System.Drawing.Point(3, 191);
			this.tableLayoutPanelOptions.Name = "tableLayoutPanelOptions";
			this.tableLayoutPanelOptions.RowCount = 1;
			this.tableLayoutPanelOptions.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanelOptions.Size = new System.Drawing.Size(167, 23);
			this.tableLayoutPanelOptions.TabIndex = 8;
			// 
			// checkBoxTrend
			// 
			this.checkBoxTrend.AutoSize = true;
			this.checkBoxTrend.Location = new System.Drawing.Point(8, 3);
			this.checkBoxTrend.Name = "checkBoxTrend";
			this.checkBoxTrend.Size = new System.Drawing.Size(156, 17);
			this.checkBoxTrend.TabIndex = 0;
			this.checkBoxTrend.Text = "Linear &trend or growth trend";
			this.checkBoxTrend.UseVisualStyleBackColor = true;
			this.checkBoxTrend.CheckedChanged += new System.EventHandler(this.TrendOptionChanged);
			// 
			// tableLayoutPanelStepStop
			// 
			this.tableLayoutPanelStepStop.AutoSize = true;
			this.tableLayoutPanelStepStop.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.tableLayoutPanelStepStop.ColumnCount = 6;
			this.tableLayoutPanelMain.SetColumnSpan(this.tableLayoutPanelStepStop, 5);
			this.tableLayoutPanelStepStop.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanelStepStop.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanelStepStop.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.tableLayoutPanelStepStop.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanelStepStop.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanelStepStop.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.tableLayoutPanelStepStop.Controls.Add(this.labelStep, 0, 0);
			this.tableLayoutPanelStepStop.Controls.Add(this.labelStop, 3, 0);
			this.tableLayoutPanelStepStop.Controls.Add(this.textBoxStep, 1, 0);
			this.tableLayoutPanelStepStop.Controls.Add(this.textBoxStop, 4, 0);
			this.tableLayoutPanelStepStop.Location = new System.Drawing.Point(3, 153);
			this.tableLayoutPanelStepStop.Name = "tableLayoutPanelStepStop";
			this.tableLayoutPanelStepStop.RowCount = 1;
			this.tableLayoutPanelStepStop.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanelStepStop.Size = new System.Drawing.Size(288, 26);
			this.tableLayoutPanelStepStop.TabIndex = 7;
			// 
			// labelStep
			// 
			this.labelStep.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.labelStep.AutoSize = true;
			this.labelStep.Location = new System.Drawing.Point(3, 6);
			this.labelStep.Name = "labelStep";
			this.labelStep.Size = new System.Drawing.Size(32, 13);
			this.labelStep.TabIndex = 0;
			this.labelStep.Text = "&Step:";
			// 
			// labelStop
			// 
			this.labelStop.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.labelStop.AutoSize = true;
			this.labelStop.Location = new System.Drawing.Point(147, 6);
			this.labelStop.Name = "labelStop";
			this.labelStop.Size = new System.Drawing.Size(32, 13);
			this.labelStop.TabIndex = 2;
			this.labelStop.Text = "St&op:";
			// 
			// textBoxStep
			// 
			this.textBoxStep.Location = new System.Drawing.Point(41, 3);
			this.textBoxStep.Name = "textBoxStep";
			this.textBoxStep.Size = new System.Drawing.Size(80, 20);
			this.textBoxStep.TabIndex = 1;
			// 
			// textBoxStop
			// 
			this.textBoxStop.Location = new System.Drawing.Point(185, 3);
			this.textBoxStop.Name = "textBoxStop";
			this.textBoxStop.Size = new System.Drawing.Size(80, 20);
			this.textBoxStop.TabIndex = 3;
			// 
			// tableLayoutPanelButtons
			// 
			this.tableLayoutPanelButtons.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.tableLayoutPanelButtons.AutoSize = true;
			this.tableLayoutPanelButtons.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.tableLayoutPanelButtons.ColumnCount = 3;
			this.tableLayoutPanelMain.SetColumnSpan(this.tableLayoutPanelButtons, 5);
			this.tableLayoutPanelButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanelButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanelButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanelButtons.Controls.Add(this.buttonFill, 0, 0);
			this.tableLayoutPanelButtons.Controls.Add(this.buttonOK, 0, 0);
			this.tableLayoutPanelButtons.Controls.Add(this.buttonClose, 2, 0);
			this.tableLayoutPanelButtons.Location = new System.Drawing.Point(103, 230);
			this.tableLayoutPanelButtons.Margin = new System.Windows.Forms.Padding(3, 3, 0, 3);
			this.tableLayoutPanelButtons.Name = "tableLayoutPanelButtons";
			this.tableLayoutPanelButtons.RowCount = 1;
			this.tableLayoutPanelButtons.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanelButtons.Size = new System.Drawing.Size(243, 29);
			this.tableLayoutPanelButtons.TabIndex = 9;
			// 
			// buttonFill
			// 
			this.buttonFill.AutoSize = true;
			this.buttonFill.Location = new System.Drawing.Point(84, 3);
			this.buttonFill.MinimumSize = new System.Drawing.Size(75, 0);
			this.buttonFill.Name = "buttonFill";
			this.buttonFill.Size = new System.Drawing.Size(75, 23);
			this.buttonFill.TabIndex = 1;
			this.buttonFill.Text = "F&ill";
			this.buttonFill.UseVisualStyleBackColor = true;
			this.buttonFill.Click += new System.EventHandler(this.Fill_Click);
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
			// lineLabelDate
			// 
			this.lineLabelDate.Dock = System.Windows.Forms.DockStyle.Top;
			this.lineLabelDate.Location = new System.Drawing.Point(235, 3);
			this.lineLabelDate.Name = "lineLabelDate";
			this.lineLabelDate.Size = new System.Drawing.Size(108, 15);
			this.lineLabelDate.TabIndex = 4;
			this.lineLabelDate.Text = "Date";
			// 
			// tableLayoutPanelDate
			// 
			this.tableLayoutPanelDate.AutoSize = true;
			this.tableLayoutPanelDate.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.tableLayoutPanelDate.ColumnCount = 1;
			this.tableLayoutPanelDate.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanelDate.Controls.Add(this.radioButtonDateDay, 0, 0);
			this.tableLayoutPanelDate.Controls.Add(this.radioButtonDateMonth, 0, 2);
			this.tableLayoutPanelDate.Controls.Add(this.radioButtonDateYear, 0, 3);
			this.tableLayoutPanelDate.Controls.Add(this.radioButtonDateWeekday, 0, 1);
			this.tableLayoutPanelDate.Location = new System.Drawing.Point(235, 24);
			this.tableLayoutPanelDate.Name = "tableLayoutPanelDate";
			this.tableLayoutPanelDate.RowCount = 4;
			this.tableLayoutPanelDate.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanelDate.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanelDate.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanelDate.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanelDate.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.tableLayoutPanelDate.Size = new System.Drawing.Size(77, 92);
			this.tableLayoutPanelDate.TabIndex = 5;
			// 
			// radioButtonDateDay
			// 
			this.radioButtonDateDay.AutoSize = true;
			this.radioButtonDateDay.Location = new System.Drawing.Point(3, 3);
			this.radioButtonDateDay.Name = "radioButtonDateDay";
			this.radioButtonDateDay.Size = new System.Drawing.Size(44, 17);
			this.radioButtonDateDay.TabIndex = 0;
			this.radioButtonDateDay.TabStop = true;
			this.radioButtonDateDay.Text = "D&ay";
			this.radioButtonDateDay.UseVisualStyleBackColor = true;
			// 
			// radioButtonDateMonth
			// 
			this.radioButtonDateMonth.AutoSize = true;
			this.radioButtonDateMonth.Location = new System.Drawing.Point(3, 49);
			this.radioButtonDateMonth.Name = "radioButtonDateMonth";
			this.radioButtonDateMonth.Size = new System.Drawing.Size(55, 17);
			this.radioButtonDateMonth.TabIndex = 2;
			this.radioButtonDateMonth.TabStop = true;
			this.radioButtonDateMonth.Text = "&Month";
			this.radioButtonDateMonth.UseVisualStyleBackColor = true;
			// 
			// radioButtonDateYear
			// 
			this.radioButtonDateYear.AutoSize = true;
			this.radioButtonDateYear.Location = new System.Drawing.Point(3, 72);
			this.radioButtonDateYear.Name = "radioButtonDateYear";
			this.radioButtonDateYear.Size = new System.Drawing.Size(47, 17);
			this.radioButtonDateYear.TabIndex = 3;
			this.radioButtonDateYear.TabStop = true;
			this.radioButtonDateYear.Text = "&Year";
			this.radioButtonDateYear.UseVisualStyleBackColor = true;
			// 
			// radioButtonDateWeekday
			// 
			this.radioButtonDateWeekday.AutoSize = true;
			this.radioButtonDateWeekday.Location = new System.Drawing.Point(3, 26);
			this.radioButtonDateWeekday.Name = "radioButtonDateWeekday";
			this.radioButtonDateWeekday.Size = new System.Drawing.Size(71, 17);
			this.radioButtonDateWeekday.TabIndex = 1;
			this.radioButtonDateWeekday.TabStop = true;
			this.radioButtonDateWeekday.Text = "&Weekday";
			this.radioButtonDateWeekday.UseVisualStyleBackColor = true;
			// 
			// tableLayoutPanelFillBy
			// 
			this.tableLayoutPanelFillBy.AutoSize = true;
			this.tableLayoutPanelFillBy.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.tableLayoutPanelFillBy.ColumnCount = 1;
			this.tableLayoutPanelFillBy.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanelFillBy.Controls.Add(this.radioButtonFillDown, 0, 0);
			this.tableLayoutPanelFillBy.Controls.Add(this.radioButtonFillAcross, 0, 1);
			this.tableLayoutPanelFillBy.Location = new System.Drawing.Point(3, 24);
			this.tableLayoutPanelFillBy.Name = "tableLayoutPanelFillBy";
			this.tableLayoutPanelFillBy.RowCount = 2;
			this.tableLayoutPanelFillBy.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanelFillBy.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanelFillBy.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.tableLayoutPanelFillBy.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.tableLayoutPanelFillBy.Size = new System.Drawing.Size(63, 46);
			this.tableLayoutPanelFillBy.TabIndex = 1;
			// 
			// radioButtonFillDown
			// 
			this.radioButtonFillDown.AutoSize = true;
			this.radioButtonFillDown.Location = new System.Drawing.Point(3, 3);
			this.radioButtonFillDown.Name = "radioButtonFillDown";
			this.radioButtonFillDown.Size = new System.Drawing.Size(53, 17);
			this.radioButtonFillDown.TabIndex = 0;
			this.radioButtonFillDown.TabStop = true;
			this.radioButtonFillDown.Text = "Dow&n";
			this.radioButtonFillDown.UseVisualStyleBackColor = true;
			// 
			// radioButtonFillAcross
			// 
			this.radioButtonFillAcross.AutoSize = true;
			this.radioButtonFillAcross.Location = new System.Drawing.Point(3, 26);
			this.radioButtonFillAcross.Name = "radioButtonFillAcross";
			this.radioButtonFillAcross.Size = new System.Drawing.Size(57, 17);
			this.radioButtonFillAcross.TabIndex = 1;
			this.radioButtonFillAcross.TabStop = true;
			this.radioButtonFillAcross.Text = "A&cross";
			this.radioButtonFillAcross.UseVisualStyleBackColor = true;
			// 
			// lineLabelFillDirection
			// 
			this.lineLabelFillDirection.Dock = System.Windows.Forms.DockStyle.Top;
			this.lineLabelFillDirection.Location = new System.Drawing.Point(3, 3);
			this.lineLabelFillDirection.Name = "lineLabelFillDirection";
			this.lineLabelFillDirection.Size = new System.Drawing.Size(100, 15);
			this.lineLabelFillDirection.TabIndex = 0;
			this.lineLabelFillDirection.Text = "Fill direction";
			// 
			// DataSeriesDialog
			// 
			this.AcceptButton = this.buttonOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoSize = true;
			this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.CancelButton = this.buttonClose;
			this.ClientSize = new System.Drawing.Size(379, 300);
			this.Controls.Add(this.tableLayoutPanelMain);
			this.DataBindings.Add(new System.Windows.Forms.Binding("Location", global::SpreadsheetGear.Windows.Forms.Properties.Settings.Default, "DataSeriesDialogLocation", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Location = global::SpreadsheetGear.Windows.Forms.Properties.Settings.Default.DataSeriesDialogLocation;
			this.Margin = new System.Windows.Forms.Padding(2);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DataSeriesDialog";
			this.Padding = new System.Windows.Forms.Padding(10);
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "Data Series";
			this.tableLayoutPanelMain.ResumeLayout(false);
			this.tableLayoutPanelMain.PerformLayout();
			this.tableLayoutPanelType.ResumeLayout(false);
			this.tableLayoutPanelType.PerformLayout();
			this.tableLayoutPanelOptions.ResumeLayout(false);
			this.tableLayoutPanelOptions.PerformLayout();
			this.tableLayoutPanelStepStop.ResumeLayout(false);
			this.tableLayoutPanelStepStop.PerformLayout();
			this.tableLayoutPanelButtons.ResumeLayout(false);
			this.tableLayoutPanelButtons.PerformLayout();
			this.tableLayoutPanelDate.ResumeLayout(false);
			this.tableLayoutPanelDate.PerformLayout();
			this.tableLayoutPanelFillBy.ResumeLayout(false);
			this.tableLayoutPanelFillBy.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
