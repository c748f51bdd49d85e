/*
 * Runs a goal seek from a dialog: the user names a target cell, a target value and a changing
 * cell, and a GoalSeeker iterates on the changing cell until the target formula reaches the value
 * or no solution is found. Starting validates the three inputs, records an undoable
 * GoalSeekCommand and runs the seeker. The seeker runs either synchronously inside the calculation
 * lock or alongside background calculation. A 250 ms timer polls progress into the status and
 * current-value labels. A non-null _goalSeeker means a seek is running, and StopStatus clears it
 * and restores the Start button.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using SpreadsheetGear;

namespace RENNOTIA.Windows.Forms
{
	internal partial class GoalSeekDialog : BaseForm, CommandHost.GoalSeekCommand.IGoalSeekOwner
	{
		#region Contructor

		internal GoalSeekDialog(SpreadsheetGear.IWorkbookSet workbookSet) : base(workbookSet)
		{
			InitializeComponent();
			
			// The flag, error text and enabled message set on each validator are what
			// StartStopGoalSeeking later checks through IsInputValid.
			this._validatorTargetCell = this.CreateValidator(this.textBoxTargetCell, true);
			this._validatorTargetCell.SetErrorText(
				"Requires a single cell containing a formula which results in a number.");
			this._validatorTargetCell.SetMessageEnabled(true);

			this._validatorTargetValue = this.CreateValidator(this.textBoxTargetValue, Bounds2.None, 0d, 0d);
			this._validatorTargetValue.SetMessageEnabled(true);

			this._validatorChangingCell = this.CreateValidator(this.textBoxChangingCell, true);
			this._validatorChangingCell.SetErrorText(
				"Requires a single cell which is not protected.");
			this._validatorChangingCell.SetMessageEnabled(true);	

			// The timer is created stopped; StartStatus starts it and StopStatus stops it.
			this._statusTimer = new System.Windows.Forms.Timer();
			this._statusTimer.Tick += new System.EventHandler(this.TimerTick);
		}
		
		#endregion
		#region BaseForm overrides

		/// <summary>
		/// A workbook set change or a closing workbook forces the current value label to be
		/// re-read. The base result decides whether control enabling is refreshed. Either flag
		/// makes this return true, and ValidateUIStateEx later consumes both flags.
		/// </summary>
		internal override bool CheckUIStateChange(KeyInputArgs e)
		{
			KeyCode2 type = e.GetEventType();
			if (type == KeyCode2.WorkbookSetChanged || type == KeyCode2.WorkbookClosing)
				this._updateCurrentValue = true;
			this._updateControls = base.CheckUIStateChange(e);
			return this._updateControls || this._updateCurrentValue;
		}

		internal override void InitEx()
		{
			this.InitTargetCell();
			this.InitStatus("Ready");

			// Both flags are set so that the next call does a full refresh of enabling and the
			// current value.
			this._updateControls = this._updateCurrentValue = true;
			this.ValidateUIStateEx();
		}

		/// <summary>
		/// Only the target and changing cell boxes are checked here, and every other sender passes.
		/// Any exception while resolving the text counts as invalid.
		/// </summary>
		internal override bool ValidateEx(object sender)
		{
			bool valid = true;

			try
			{
				if (sender == this.textBoxTargetCell)
					valid = this.IsTargetCellValid;
				else if (sender == this.textBoxChangingCell)
					valid = this.IsChangingCellValid;
			}
			catch (Exception)
			{
				valid = false;
			}
			return valid;
		}

		/// <summary>
		/// While seeking, the seek keeps running only if the worksheet is unprotected and a
		/// calculation is running in the background. In every other case StartStopGoalSeeking is
		/// called, and because IsSeeking is true it stops the seek. For example, protecting the
		/// sheet mid-seek stops it with "Stopped with N iterations remaining".
		/// </summary>
		private void CheckSeeking()
		{
			if (this.IsSeeking)
			{
				GoalSeekDialog.GoalSeeker goalSeeker = this._goalSeeker;
				if (!goalSeeker.GetWorksheet().IsProtected())
				{
					CalculationSession wbSetEx = goalSeeker.GetSession();
					if (wbSetEx.GetCalculation() != default(SpreadsheetGear.Calculation) && wbSetEx.BackgroundCalculation)
					{
						// Calculation runs in the background, so skip for now.
						return;
					}
				}
				this.StartStopGoalSeeking();
			}
		}

		internal override void ValidateUIStateEx()
		{
			this.CheckSeeking();
			// Controls are left alone while a seek runs; StopStatus calls this again after
			// clearing _goalSeeker.
			if (this.IsSeeking)
				return;

			if (this._updateControls)
			{
				bool enable = this.GetWorkbookSetEx().CanEdit();
				
				this.labelChangingCell.Enabled = enable;
				this.labelCurrentValue.Enabled = enable;
				this.labelCurrentValueInfo.Enabled = enable;
				this.labelStatus.Enabled = enable;
				this.labelStatusInfo.Enabled = enable;
				this.labelTargetCell.Enabled = enable;
				this.labelTargetValue.Enabled = enable;
				this.textBoxChangingCell.Enabled = enable;
				this.textBoxTargetCell.Enabled = enable;
				this.textBoxTargetValue.Enabled = enable;

				this.buttonStartStop.Enabled = enable;

				this._updateControls = false;
			}
			
			if (this._updateCurrentValue)
			{
				// If no target cell resolves, the label shows 0.
				double val = 0;
				IRange rng = this.TargetCell;
				if (rng != null)
					val = ((RangeExtensions.IRangeFormulaInfo)rng).GetNumber();
				this.UpdateCurrentValue(val);
				this._updateCurrentValue = false;
			}
		}

		void CommandHost.GoalSeekCommand.IGoalSeekOwner.CommandRemoved()
		{
			this.StopSeeking();
		}

		#endregion
		
		#region Property Accessors

		/// <summary>
		/// A still-valid command supplies the cell it holds, so while it is the current undo, edits
		/// to the text box are not re-parsed.
		/// </summary>
		private SpreadsheetGear.IRange ChangingCell
		{
			get
			{
				CommandHost.GoalSeekCommand command = this.ValidatedCommand;
				if (command != null)
					return command.GetChangingCell();
				return this.EvaluateRange(this.textBoxChangingCell.Text);
			}
		}

		private bool IsChangingCellValid
		{
			get
			{
				IRange range = this.ChangingCell;
				// The cell must be a single cell, and it must either be unlocked or sit on a sheet
				// whose contents are not protected.
				return range != null && range.CellCount == 1 &&
					(!range.Locked || !range.Worksheet.ProtectContents);
			}
		}

		private bool IsSeeking
		{
			get{return this._goalSeeker != null;}
		}

		private bool IsTargetCellValid
		{
			get
			{
				IRange range = this.TargetCell;
				// Only the presence of a formula is checked here, not whether its result is a
				// number.
				return range != null && range.CellCount == 1 &&
					((RangeExtensions.IRangeFormulaInfo)range).HasFormula();                
			}
		}

		private bool IsTargetValueValid
		{
			get{return this._validatorTargetValue.IsValid();}
		}

		private SpreadsheetGear.IRange TargetCell
		{
			get
			{
				CommandHost.GoalSeekCommand command = this.ValidatedCommand;
				if (command != null)
					return command.GetTargetCell();
				return this.EvaluateRange(this.textBoxTargetCell.Text);
			}
		}

		private double TargetValue
		{
			get
			{
				return this._validatorTargetValue.GetValue();
			}
		}
		#endregion

		#region GUI Event Handlers
		private void Close_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		internal override void Form_Closing(object sender, System.Windows.Forms.FormClosingEventArgs e)
		{
			this.StopSeeking();
		}

		private void StartStop_Click(object sender, System.EventArgs e)
		{
			this.StartStopGoalSeeking();
		}

		private void TimerTick(object sender, System.EventArgs e)
		{
			this.UpdateStatus();
		}
		#endregion
		#region Private Methods

		private SpreadsheetGear.IRange EvaluateRange(string formula)
		{
			// Returns null when the workbook set is not active, and callers treat null as invalid
			// input.
			if (this.GetWorkbookSetEx().IsActive())
				return ((SpreadsheetGear.ISheet)this.GetActiveSheet()).EvaluateRange(formula);
			return null;
		}

		private string GetAddress(IRange range)
		{
			return this.GetActiveWorksheet().GetAddress(range.Row, range.Column);
		}

		private void InitStatus(string status)
		{
			this.labelStatus.Text = status;
		}

		private void InitTargetCell()
		{
			if (this.textBoxTargetCell.Text.Length == 0)
			{
				// With no active workbook, the box is filled with an empty string.
				string address = this.GetWorkbookSetEx().HasActiveWorkbook() ? 
					this.GetAddress(this.GetActiveCell()) : "";

				this.textBoxTargetCell.Text = address;
			}
		}

		private void StartStopGoalSeeking()
		{
			if (!this.IsSeeking)
			{
				// SaveControls and RestoreControls bracket the whole start path, including the
				// failure branch.
				this.SaveControls();
				try
				{
					if (this._validatorTargetCell.IsInputValid() &&
						this._validatorTargetValue.IsInputValid() &&
						this._validatorChangingCell.IsInputValid())
					{
						// Get the inputs.
						IRange targetCell = this.TargetCell;
						double targetValue = this.TargetValue;
						IRange changingCell = this.ChangingCell;
						
						// Create a command we can undo.
						this._command = new CommandHost.GoalSeekCommand(this, targetCell, changingCell);
						this.ExecuteCommand(this._command);
						
						// Create the goal seeker and run it.
						this._goalSeeker = new GoalSeekDialog.GoalSeeker(
							this, targetCell, targetValue, changingCell, new GoalSeekerBase.IGoalSeekIterator());
						// RunGoalSeeker returns false when every evaluation finished
						// synchronously, and then no later Next call will post Finish.
						bool start = this.RunGoalSeeker();
						this.StartStatus();
						if (!start && this._goalSeeker != null)
							// The evaluations were completed synchronously, so
							// call Finish directly.
							this._goalSeeker.Finish();
					}
					else
						this.InitStatus("Invalid input value.");
				}
				finally
				{
					this.RestoreControls();
				}
			}
			else
			{
				// The remaining count is read before Stop is called.
				string status = string.Format("Stopped with {0} iterations remaining",
					this._goalSeeker.GetIterationsLeft());

				this._goalSeeker.Stop();
				this.StopStatus(status);
			}
		}

		/// <summary>
		/// Only stops the seeker; _goalSeeker, the timer and the labels are left unchanged here.
		/// </summary>
		private void StopSeeking()
		{
			if (this.IsSeeking)
				this._goalSeeker.Stop();
		}

		private void StartStatus()
		{
			this.InitStatus("Seeking...");
			this.buttonStartStop.Text = "&Stop";
			// 250 ms gives four progress refreshes per second.
			this._statusTimer.Interval = 250;
			this._statusTimer.Start();
		}

		/// <summary>
		/// Reading this clears _command once the target sheet is protected or another command has
		/// become the current undo, so later reads fall back to the text boxes.
		/// </summary>
		private CommandHost.GoalSeekCommand ValidatedCommand
		{
			get
			{
				CommandHost.GoalSeekCommand command = this._command;
				if (command != null)
				{
					// If the command range is editable and is still the current undo, then
					// it is still valid.
					if (!command.GetTargetCell().Worksheet.ProtectContents && 
						this.GetCommandManager().CurrentUndo == command)
						return command;

					this._command = null;
				}
				return null;
			}
		}

		private void StopStatus(string status)
		{
			this.SaveControls();
			try
			{
				// The flag is raised only for the duration of Reset.
				this.GetCommandManager().DontClearCommandsCoreEvents = true;
				this._goalSeeker.Reset();
				this.GetCommandManager().DontClearCommandsCoreEvents = false;

				// _goalSeeker is cleared before ValidateUIStateEx, which would otherwise return
				// early because IsSeeking is still true.
				this._goalSeeker = null;
				this._statusTimer.Stop();
				this.UpdateStatus(status);
				this.buttonStartStop.Text = "&Start";
				this.ValidateUIStateEx();
				CommandHost.GoalSeekCommand command = this.ValidatedCommand;
				// The watcher is removed only if the command is still valid; otherwise _command
				// was already cleared by ValidatedCommand.
				if (command != null)
				{
					// Remove the watcher, since we are finished.
					command.RemoveWatcher();
					this._command = null;
				}
			}
			finally
			{
				this.RestoreControls();
			}
		}

		private void UpdateCurrentValue(double val)
		{
			// double.ToString formats with the current culture.
			this.UpdateCurrentValue(val.ToString());
		}

		private void UpdateCurrentValue(string text)
		{
			this.labelCurrentValue.Text = text;
			this.labelCurrentValue.Update();
		}

		private void UpdateStatus()
		{
			// CheckSeeking may end the seek first, so progress is shown only if it is still
			// running.
			this.CheckSeeking();
			if (this.IsSeeking)
			{
				this.UpdateStatus(string.Format("{0} iterations left.",
					this._goalSeeker.GetIterationsLeft()));

				this.UpdateCurrentValue(this._goalSeeker.GetLastOutput());
			}
		}

		private void UpdateStatus(string status)
		{
			this.labelStatus.Text = status;
			this.labelStatus.Update();
		}
		/// <summary>
		/// Locks the form, then the calculation session. Under background calculation, the seeker
		/// is registered as the external evaluation queue waiter, CalculateAsync starts only if the
		/// queue is not already external, and the method returns true. Otherwise the seeker
		/// processes inline and the method returns false.
		/// </summary>
		private bool RunGoalSeeker()
		{
			lock (this)
			{
				GoalSeekerBase goalSeeker = this._goalSeeker;
				if (goalSeeker == null)
					return false;

				CalculationSession wbSetEx = goalSeeker.GetSession();
				wbSetEx.GetLock();
				try
				{
					if (wbSetEx.GetCalculation() != default(SpreadsheetGear.Calculation) && wbSetEx.BackgroundCalculation)
					{
						wbSetEx.ExternalEvaluationQueueWaiter = goalSeeker;
						if (!wbSetEx.EvaluationQueue.IsExternal())
							goalSeeker.CalculateAsync();
						
						// The calculation continues in the background and the goal
						// seeker resumes once this work is finished.
						return true;
					}
					else
					{
						// Process the requests right here within this lock.
						goalSeeker.Process();
						return false;
					}
				}
				finally
				{
					wbSetEx.ReleaseLock();
				}
			}
		}

		#endregion
		#region Windows Form Designer generated code

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Main layout uses alternating content rows and fixed spacer rows, and the dialog location
		/// is bound to a stored setting.
		/// </summary>
		private void InitializeComponent()
		{
			this.tableLayoutPanelMain = new System.Windows.Forms.TableLayoutPanel();
			this.tableLayoutPanelButtons = new System.Windows.Forms.TableLayoutPanel();
			this.buttonClose = new System.Windows.Forms.Button();
			this.buttonStartStop = new System.Windows.Forms.Button();
			this.textBoxTargetCell = new System.Windows.Forms.TextBox();
			this.textBoxTargetValue = new System.Windows.Forms.TextBox();
			this.labelTargetCell = new System.Windows.Forms.Label();
			this.labelTargetValue = new System.Windows.Forms.Label();
			this.labelChangingCell = new System.Windows.Forms.Label();
			this.textBoxChangingCell = new System.Windows.Forms.TextBox();
			this.labelCurrentValueInfo = new System.Windows.Forms.Label();
			this.labelCurrentValue = new System.Windows.Forms.Label();
			this.labelStatusInfo = new System.Windows.Forms.Label();
			this.labelStatus = new System.Windows.Forms.Label();
			this.tableLayoutPanelMain.SuspendLayout();
			this.tableLayoutPanelButtons.SuspendLayout();
			this.SuspendLayout();
			// 
			// tableLayoutPanelMain
			// 
			this.tableLayoutPanelMain.AutoSize = true;
			this.tableLayoutPanelMain.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.tableLayoutPanelMain.ColumnCount = 4;
			this.tableLayoutPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 10F));
			this.tableLayoutPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelButtons, 3, 0);
			this.tableLayoutPanelMain.Controls.Add(this.textBoxTargetCell, 1, 0);
			this.tableLayoutPanelMain.Controls.Add(this.textBoxTargetValue, 1, 2);
			this.tableLayoutPanelMain.Controls.Add(this.labelTargetCell, 0, 0);
			this.tableLayoutPanelMain.Controls.Add(this.labelTargetValue, 0, 2);
			this.tableLayoutPanelMain.Controls.Add(this.labelChangingCell, 0, 4);
			this.tableLayoutPanelMain.Controls.Add(this.textBoxChangingCell, 1, 4);
			this.tableLayoutPanelMain.Controls.Add(this.labelCurrentValueInfo, 0, 6);
			this.tableLayoutPanelMain.Controls.Add(this.labelCurrentValue, 1, 6);
			this.tableLayoutPanelMain.Controls.Add(this.labelStatusInfo, 0, 8);
			this.tableLayoutPanelMain.Controls.Add(this.labelStatus, 1, 8);
			this.tableLayoutPanelMain.Location = new System.Drawing.Point(10, 10);
			this.tableLayoutPanelMain.Margin = new System.Windows.Forms.Padding(0);
			this.tableLayoutPanelMain.Name = "tableLayoutPanelMain";
			this.tableLayoutPanelMain.RowCount = 10;
			this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 5F));
			this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 5F));
			this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 10F));
			this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 10F));
			this.tableLayoutPanelMain.Size = new System.Drawing.Size(304, 154);
			this.tableLayoutPanelMain.TabIndex = 0;
			// 
			// tableLayoutPanelButtons
			// 
			this.tableLayoutPanelButtons.AutoSize = true;
			this.tableLayoutPanelButtons.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.tableLayoutPanelButtons.ColumnCount = 1;
			this.tableLayoutPanelButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanelButtons.Controls.Add(this.buttonClose, 0, 1);
			this.tableLayoutPanelButtons.Controls.Add(this.buttonStartStop, 0, 0);
			this.tableLayoutPanelButtons.Location = new System.Drawing.Point(220, 0);
			this.tableLayoutPanelButtons.Margin = new System.Windows.Forms.Padding(3, 0, 3, 3);
			this.tableLayoutPanelButtons.Name = "tableLayoutPanelButtons";
			this.tableLayoutPanelButtons.RowCount = 2;
			this.tableLayoutPanelMain.SetRowSpan(this.tableLayoutPanelButtons, 7);
			this.tableLayoutPanelButtons.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanelButtons.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanelButtons.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.tableLayoutPanelButtons.Size = new System.Drawing.Size(81, 58);
			this.tableLayoutPanelButtons.TabIndex = 10;
			// 
			// buttonClose
			// 
			this.buttonClose.AutoSize = true;
			this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonClose.Location = new System.Drawing.Point(3, 32);
			this.buttonClose.MinimumSize = new System.Drawing.Size(75, 0);
			this.buttonClose.Name = "buttonClose";
			this.buttonClose.Size = new System.Drawing.Size(75, 23);
			this.buttonClose.TabIndex = 1;
			this.buttonClose.Text = "Close";
			this.buttonClose.UseVisualStyleBackColor = true;
			this.buttonClose.Click += new System.EventHandler(this.Close_Click);
			// 
			// buttonStartStop
			// 
			this.buttonStartStop.AutoSize = true;
			this.buttonStartStop.Location = new System.Drawing.Point(3, 3);
			this.buttonStartStop.MinimumSize = new System.Drawing.Size(75, 0);
			this.buttonStartStop.Name = "buttonStartStop";
			this.buttonStartStop.Size = new System.Drawing.Size(75, 23);
			this.buttonStartStop.TabIndex = 0;
			this.buttonStartStop.Text = "&Start";
			this.buttonStartStop.UseVisualStyleBackColor = true;
			this.buttonStartStop.Click += new System.EventHandler(this.StartStop_Click);
			// 
			// textBoxTargetCell
			// 
			this.textBoxTargetCell.Location = new System.Drawing.Point(84, 3);
			this.textBoxTargetCell.Name = "textBoxTargetCell";
			this.textBoxTargetCell.Size = new System.Drawing.Size(120, 20);
			this.textBoxTargetCell.TabIndex = 1;
			// 
			// textBoxTargetValue
			// 
			this.textBoxTargetValue.Location = new System.Drawing.Point(84, 34);
			this.textBoxTargetValue.Name = "textBoxTargetValue";
			this.textBoxTargetValue.Size = new System.Drawing.Size(120, 20);
			this.textBoxTargetValue.TabIndex = 3;
			// 
			// labelTargetCell
			// 
			this.labelTargetCell.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.labelTargetCell.AutoSize = true;
			this.labelTargetCell.Location = new System.Drawing.Point(3, 6);
			this.labelTargetCell.Name = "labelTargetCell";
			this.labelTargetCell.Size = new System.Drawing.Size(60, 13);
			this.labelTargetCell.TabIndex = 0;
			this.labelTargetCell.Text = "Target &cell:";
			// 
			// labelTargetValue
			// 
			this.labelTargetValue.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.labelTargetValue.AutoSize = true;
			this.labelTargetValue.Location = new System.Drawing.Point(3, 37);
			this.labelTargetValue.Name = "labelTargetValue";
			this.labelTargetValue.Size = new System.Drawing.Size(70, 13);
			this.labelTargetValue.TabIndex = 2;
			this.labelTargetValue.Text = "Target &value:";
			// 
			// labelChangingCell
			// 
			this.labelChangingCell.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.labelChangingCell.AutoSize = true;
			this.labelChangingCell.Location = new System.Drawing.Point(3, 68);
			this.labelChangingCell.Name = "labelChangingCell";
			this.labelChangingCell.Size = new System.Drawing.Size(66, 13);
			this.labelChangingCell.TabIndex = 4;
			this.labelChangingCell.Text = "Change c&ell:";
			// 
			// textBoxChangingCell
			// 
			this.textBoxChangingCell.Location = new System.Drawing.Point(84, 65);
			this.textBoxChangingCell.Name = "textBoxChangingCell";
			this.textBoxChangingCell.Size = new System.Drawing.Size(120, 20);
			this.textBoxChangingCell.TabIndex = 5;
			// 
			// labelCurrentValueInfo
			// 
			this.labelCurrentValueInfo.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.labelCurrentValueInfo.AutoSize = true;
			this.labelCurrentValueInfo.Location = new System.Drawing.Point(3, 108);
			this.labelCurrentValueInfo.Name = "labelCurrentValueInfo";
			this.labelCurrentValueInfo.Size = new System.Drawing.Size(73, 13);
			this.labelCurrentValueInfo.TabIndex = 6;
			this.labelCurrentValueInfo.Text = "Current value:";
			// 
			// labelCurrentValue
			// 
			this.labelCurrentValue.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.labelCurrentValue.AutoSize = true;
			this.tableLayoutPanelMain.SetColumnSpan(this.labelCurrentValue, 2);
			this.labelCurrentValue.Location = new System.Drawing.Point(84, 108);
			this.labelCurrentValue.Name = "labelCurrentValue";
			this.labelCurrentValue.Size = new System.Drawing.Size(22, 13);
			this.labelCurrentValue.TabIndex = 7;
			this.labelCurrentValue.Text = "0.0";
			// 
			// labelStatusInfo
			// 
			this.labelStatusInfo.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.labelStatusInfo.AutoSize = true;
			this.labelStatusInfo.Location = new System.Drawing.Point(3, 131);
			this.labelStatusInfo.Name = "labelStatusInfo";
			this.labelStatusInfo.Size = new System.Drawing.Size(75, 13);
			this.labelStatusInfo.TabIndex = 8;
			this.labelStatusInfo.Text = "Current status:";
			// 
			// labelStatus
			// 
			this.labelStatus.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.labelStatus.AutoSize = true;
			this.tableLayoutPanelMain.SetColumnSpan(this.labelStatus, 3);
			this.labelStatus.Location = new System.Drawing.Point(84, 131);
			this.labelStatus.Name = "labelStatus";
			this.labelStatus.Size = new System.Drawing.Size(33, 13);
			this.labelStatus.TabIndex = 9;
			this.labelStatus.Text = "None";
			// 
			// GoalSeekDialog
			// 
			this.AcceptButton = this.buttonStartStop;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoSize = true;
			this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.CancelButton = this.buttonClose;
			this.ClientSize = new System.Drawing.Size(344, 197);
			this.Controls.Add(this.tableLayoutPanelMain);
			this.DataBindings.Add(new System.Windows.Forms.Binding("Location", SpreadsheetGear.Windows.Forms.Properties.Settings.Default, "GoalSeekDialogLocation", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Location = SpreadsheetGear.Windows.Forms.Properties.Settings.Default.GoalSeekDialogLocation;
			this.Margin = new System.Windows.Forms.Padding(2);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "GoalSeekDialog";
			this.Padding = new System.Windows.Forms.Padding(10);
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "Goal Seek";
			this.tableLayoutPanelMain.ResumeLayout(false);
			this.tableLayoutPanelMain.PerformLayout();
			this.tableLayoutPanelButtons.ResumeLayout(false);
			this.tableLayoutPanelButtons.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
		#region GoalSeekDialog.GoalSeeker

		private partial class GoalSeeker : GoalSeekerBase
		{
			internal GoalSeeker(GoalSeekDialog form, SpreadsheetGear.IRange targetCell,
				double targetValue, SpreadsheetGear.IRange variableCell,
				GoalSeekerBase.IGoalSeekIterator iterator) : base(targetCell, targetValue,
					variableCell, iterator)
			{
				// The form reference lets the seeker check whether it is still the form's active
				// seeker and call back into it.
				this.form = form;
			}

			internal void Finish()
			{
				// A seeker that has been stopped or replaced no longer matches _goalSeeker, so its
				// late Finish does nothing.
				if (this.form._goalSeeker == this)
					this.form.StopStatus(base.IsTargetValueAchieved() ? 
						"Target value achieved." : "No solution found.");
			}

			internal override bool Next()
			{
				bool next = false;
				// Iteration stops once the form has cleared or replaced this seeker, or once the
				// base reports completion.
				if (this.form._goalSeeker == this)
				{
					next = !base.IsCompleted() && base.Next();
					// Finish is queued through BeginInvoke, so StopStatus runs later on the form's
					// thread rather than inside this iteration.
					if (!next)
						this.form.BeginInvoke(new GoalSeekDialog.GoalSeeker.Action(this.Finish));
				}
				return next;
			}
		}

		#endregion
	}
}
