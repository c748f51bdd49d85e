/*
 * Runs a goal-seek dialog: the user names a target cell holding a numeric result, a target value
 * and one unprotected cell to vary. Start validates the three inputs, executes a range command and
 * launches a GoalSeeker, which either calculates synchronously under the calc engine lock or
 * becomes the engine's background recalc scheduler. While it runs, a 250 ms timer copies its
 * remaining iterations and current value into the status labels. The Stop button ends a seek
 * directly through StopStatus. Restore and closing only call Stop, after which the seeker's next
 * Next call posts Finish. The _goalSeeker field is the seeking flag, and seekers compare
 * themselves against it so a replaced one cannot touch the dialog.
 */
using System;
using System.Windows.Forms;
using SpreadsheetGear;
using SpreadsheetGear.Commands;
using SpreadsheetGear.Shapes;
using SpreadsheetGear.Drawing;

namespace RENNOTIA.Windows.Forms
{
#pragma warning disable 1591

	internal class GoalSeekDialog : DialogFormBase, CellCommands.RangeCommand.ICancelable
	{
		private ControlBinding _validatorTargetCell = null;
		private InputValidator _validatorTargetValue = null;
		private ControlBinding _validatorChangingCell = null;
		/// <summary>
		/// Command recorded at Start; ValidatedCommand discards it once it is no longer the current
		/// undo or its sheet becomes protected.
		/// </summary>
		private CellCommands.RangeCommand _command = null;
		/// <summary>
		/// Dirty flags set by CheckUIStateChange and InitEx, consumed and reset by
		/// ValidateUIStateEx.
		/// </summary>
		private bool _updateCurrentValue;
		private bool _updateControls;
		/// <summary>
		/// Non-null exactly while a seek is in progress; IsSeeking tests only this.
		/// </summary>
		private GoalSeekDialog.GoalSeeker _goalSeeker = null;
		private Timer _statusTimer = null;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanelMain;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanelButtons;
		private System.Windows.Forms.Button buttonClose;
		private System.Windows.Forms.Button buttonStartStop;
		private System.Windows.Forms.TextBox textBoxTargetCell;
		private System.Windows.Forms.TextBox textBoxTargetValue;
		private System.Windows.Forms.Label labelTargetCell;
		private System.Windows.Forms.Label labelTargetValue;
		private System.Windows.Forms.Label labelChangingCell;
		private System.Windows.Forms.TextBox textBoxChangingCell;
		private System.Windows.Forms.Label labelCurrentValueInfo;
		private System.Windows.Forms.Label labelCurrentValue;
		private System.Windows.Forms.Label labelStatusInfo;
		private System.Windows.Forms.Label labelStatus;

		internal GoalSeekDialog(IWorkbookSet workbookSet)
			: base(workbookSet)
		{
			this.InitializeComponent();

			_validatorTargetCell = this.CreateControlBinding(textBoxTargetCell, true);
			_validatorTargetCell.RequiredErrorMessage = "Requires a single cell containing a formula which results in a number.";
			_validatorTargetCell.Required = true;

			_validatorTargetValue = this.CreateSliderBinding(textBoxTargetValue, ValidationRules.Fixed, 0.0, 0.0);
			_validatorTargetValue.Required = true;
			
			_validatorChangingCell = this.CreateControlBinding(textBoxChangingCell, true);
			_validatorChangingCell.RequiredErrorMessage = "Requires a single cell which is not protected.";
			_validatorChangingCell.Required = true;

			// Interval and Start are set in StartStatus; StopStatus stops it.
			_statusTimer = new Timer();
			_statusTimer.Tick += new EventHandler(this.TimerTick);
		}

		internal override bool CheckUIStateChange(WorkbookEventArgs state)
		{
			// Value0 or Value2 actions mark the displayed current value stale; the base call
			// separately decides whether control enabling must be refreshed.
			ActionKind change = state.Session();
			if (change == ActionKind.Value0 || change == ActionKind.Value2)
				_updateCurrentValue = true;

			_updateControls = base.CheckUIStateChange(state);
			return _updateControls ||  _updateCurrentValue;
		}

		internal override void InitEx()
		{
			this.InitTargetCell();
			this.InitStatus("Ready");
			// Both flags are forced so the first ValidateUIStateEx refreshes controls and the
			// current value.
			_updateControls = _updateCurrentValue = true;
			this.ValidateUIStateEx();
		}

		internal override bool ValidateEx(object sender)
		{
			bool result = true;
			try 
			{
				// Only the two cell boxes are checked here; other senders pass, and any exception
				// while evaluating the text counts as invalid.
				if (sender == textBoxTargetCell)
					result = this.IsTargetCellValid;
				else if (sender == textBoxChangingCell)
					result = IsChangingCellValid;
			}
			catch(System.Exception)
			{
				result = false;
			}
			return result;
		}

		#region GoalSeeker
		/// <summary>
		/// While seeking, the seek continues only if the sheet is unprotected and the engine is
		/// busy with background calculation; in every other case StartStopGoalSeeking takes its
		/// stop branch. For example, protecting the sheet mid-seek ends it on the next check.
		/// </summary>
		private void CheckSeeking()
		{
			if (this.IsSeeking)
			{
				if (false == _goalSeeker.Worksheet.ProtectContents)
				{
					CalcEngine e = _goalSeeker.Engine;
					if (!e.IsLockIdle() && e.BackgroundCalculation)
						return;
				}
				this.StartStopGoalSeeking();
			}
		}

		internal override void ValidateUIStateEx()
		{
			// Runs first so a seek that can no longer continue is ended before the early return
			// below.
			this.CheckSeeking();
			if (this.IsSeeking)
				return;

			if (_updateControls)
			{
				// Every label, box and the Start button share one enabled state.
				bool haveData = this.GetActiveValidator().CanGoalSeek;
				this.labelChangingCell.Enabled = haveData;
				this.labelCurrentValue.Enabled = haveData;
				this.labelCurrentValueInfo.Enabled = haveData;
				this.labelStatus.Enabled = haveData;
				this.labelStatusInfo.Enabled = haveData;
				this.labelTargetCell.Enabled = haveData;
				this.labelTargetValue.Enabled = haveData;
				this.textBoxChangingCell.Enabled = haveData;
				this.textBoxTargetCell.Enabled = haveData;
				this.textBoxTargetValue.Enabled = haveData;
				this.buttonStartStop.Enabled = haveData;
				_updateControls = false;
			}

			if (_updateCurrentValue)
			{
				// With no resolvable target cell the label shows 0.
				double d = 0.0;
				IRange r = this.TargetCell;
				if (r != null)
					d = ((Worksheet2.RangeImpl)r).GetValueAsDouble();
				UpdateCurrentValue(d);
				_updateCurrentValue = false;
			}
		}

		void CellCommands.RangeCommand.ICancelable.Restore()
		{
			this.StopSeeking();
		}

		private IRange ChangingCell
		{
			get
			{
				CellCommands.RangeCommand c = this.ValidatedCommand;
				// While the command from the last Start is still valid, its range is used instead
				// of re-parsing the text box.
				return c != null ? c.GetGoalRange() : this.EvaluateRange(textBoxChangingCell.Text);
			}
		}
		
		private bool IsChangingCellValid
		{
			get
			{
				IRange r = this.ChangingCell;
				// Exactly one cell, and either unlocked or on a sheet whose contents are not
				// protected.
				return r != null && r.CellCount == 1L && (false == r.Locked || false == r.Worksheet.ProtectContents);
			}
		}
		
		private bool IsSeeking
		{
			get { return _goalSeeker != null; }
		}

		private bool IsTargetCellValid
		{
			get
			{
				IRange r = this.TargetCell;
				// Exactly one cell, and its content must pass IsValidNumber.
				return r != null && r.CellCount == 1L && ((Worksheet2.RangeImpl)r).IsValidNumber();
			}
		}
		
		private bool IsTargetValueValid
		{
			get { return _validatorTargetValue.IsValid(); }
		}
		
		private IRange TargetCell
		{
			get
			{
				CellCommands.RangeCommand c = this.ValidatedCommand;
				return c != null ? c.GetChangingRange() : this.EvaluateRange(textBoxTargetCell.Text);
			}
		}
		
		private double TargetValue
		{
			get { return _validatorTargetValue.GetValue(); }
		}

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

		private IRange EvaluateRange(string formula)
		{
			if (this.GetActiveValidator().HasWorksheet)
				return this.GetActiveWorksheet().EvaluateRange(formula);
			// No active worksheet means no range, which the validity checks treat as invalid.
			return null;
		}

		private string GetAddress(IRange range)
		{
			return this.GetWorkbookSet().GetAddress(range.Row, range.Column);
		}
		
		private void InitStatus(string status)
		{
			labelStatus.Text = status;
		}
		
		private void InitTargetCell()
		{
			// Prefills only an empty box, using the address of the active range's top-left cell
			// when a selection exists.
			if (textBoxTargetCell.Text.Length == 0)
				textBoxTargetCell.Text = this.GetActiveValidator().HasSelectionRange
					? this.GetAddress(this.GetActiveRange()) : "";
		}

		private void StartStopGoalSeeking()
		{
			if (false == this.IsSeeking)
			{
				// Paired with EndValidation in the finally block so it stays balanced even if the
				// command or seeker throws.
				this.BeginValidation();
				try 
				{
					if (_validatorTargetCell.IsValidWithErrorProvider() && 
						_validatorTargetValue.IsValidWithErrorProvider() && 
						_validatorChangingCell.IsValidWithErrorProvider())
					{
						IRange targetCell = this.TargetCell;
						double targetValue = this.TargetValue;
						IRange variableCell = this.ChangingCell;
				
						// Executed before the seeker exists so ValidatedCommand can later match it
						// against CurrentUndo.
						_command = new CellCommands.RangeCommand(this, targetCell, variableCell);
						this.ExecuteCommand(_command);
						_goalSeeker = new GoalSeekDialog.GoalSeeker(this, targetCell, targetValue, variableCell, new GoalSeekerBase.SeekIterator());
						// False means no background run was scheduled: the result was computed
						// synchronously, so Finish reports it right away and resets the status
						// StartStatus just set.
						bool started = this.RunGoalSeeker();
						this.StartStatus();
						if (false == started && _goalSeeker != null)
							_goalSeeker.Finish();
					}
					else
						this.InitStatus("Invalid input value.");
				}
				finally 
				{
					this.EndValidation();
				}
			}
			else 
			{
				// Text is built before Stop because StopStatus clears _goalSeeker.
				string status = String.Format("Stopped with {0} iterations remaining",
					_goalSeeker.Iterations);
				_goalSeeker.Stop();
				this.StopStatus(status);
			}
		}

		private void StopSeeking()
		{
			if (this.IsSeeking)
				_goalSeeker.Stop();
		}

		private void StartStatus()
		{
			this.InitStatus("Seeking...");
			buttonStartStop.Text = "&Stop";
			_statusTimer.Interval = 250;
			_statusTimer.Start();
		}
		
		private CellCommands.RangeCommand ValidatedCommand
		{
			get
			{
				CellCommands.RangeCommand c = _command;
				if (c != null)
				{
					// Keeps the command only while its sheet is unprotected and it is still the
					// current undo; otherwise it is dropped for good and the properties fall back
					// to text-box parsing.
					if (((Worksheet2)c.GetChangingRange().Worksheet).ProtectContents == false && (object)this.GetCommandManager().CurrentUndo == (object)c)
						return c;
					else
						_command = null;
				}
				return null;
			}
		}

		private void StopStatus(string status)
		{
			this.BeginValidation();
			try 
			{
				// The flag is raised only around Nudge and lowered immediately after.
				this.GetCommandManager().DontClearCommandsCoreEvents = true;
				_goalSeeker.Nudge();
				this.GetCommandManager().DontClearCommandsCoreEvents = false;
				// Clearing the seeker before ValidateUIStateEx lets that call refresh controls
				// instead of returning early, and turns this seeker's later Next and Finish calls
				// into no-ops.
				_goalSeeker = null;
				_statusTimer.Stop();
				this.UpdateStatus(status);
				buttonStartStop.Text = "&Start";
				this.ValidateUIStateEx();
				CellCommands.RangeCommand c = this.ValidatedCommand;
				if (c != null)
				{
					// The command's original value is captured only if it is still the current
					// undo; the reference is then released.
					c.CaptureOriginalValue();
					_command = null;
				}
			}
			finally 
			{
				this.EndValidation();
			}
		}

		private void UpdateCurrentValue(double val)
		{
			this.UpdateCurrentValue(val.ToString());
		}
		
		private void UpdateCurrentValue(string text)
		{
			labelCurrentValue.Text = text;
			labelCurrentValue.Update();
		}

		private void UpdateStatus()
		{
			// A tick may itself end the seek, in which case the labels are left to StopStatus.
			this.CheckSeeking();
			if (this.IsSeeking)
			{
				this.UpdateStatus(String.Format("{0} iterations left.", _goalSeeker.Iterations));
				this.UpdateCurrentValue(_goalSeeker.CurrentValue);
			}
		}
		
		private void UpdateStatus(string status)
		{
			labelStatus.Text = status;
			labelStatus.Update();
		}

		/// <summary>
		/// Returns true only when the seek was handed to background calculation. The form lock and
		/// the engine lock are both held while the scheduler is swapped, and the engine lock is
		/// released in finally.
		/// </summary>
		private bool RunGoalSeeker()
		{
			lock (this) 
			{
				GoalSeeker gs = _goalSeeker;
				if (gs == null)
					return false;

				CalcEngine e = gs.Engine;
				e.GetLock();
				try
				{
					if (!e.IsLockIdle() && e.BackgroundCalculation)
					{
						e.recalcScheduler = gs;
						// Starts the calculation thread only if background work is not already
						// queued.
						if (false == e.IsBackgroundQueued())
							gs.ContinueCalculationThread();
						return true;
					}
					else 
					{
						gs.CalculateSynchronously();
						return false;
					}
				}
				finally
				{
					e.ReleaseLock();
				}
			}
		}
		#endregion
		#region GoalSeeker
		
		/// <summary>
		/// Both members compare form._goalSeeker with this, so a seeker that has been stopped or
		/// replaced cannot reset the dialog.
		/// </summary>
		private class GoalSeeker : GoalSeekerBase
		{
			private delegate void Action();

			private GoalSeekDialog form;

			internal GoalSeeker(GoalSeekDialog form, IRange targetCell, double targetValue, IRange variableCell, GoalSeekerBase.SeekIterator iterator)
				: base(targetCell, targetValue, variableCell, iterator)
			{
				this.form = form;
			}
			
			internal void Finish()
			{
				if (form._goalSeeker == this)
					form.StopStatus(this.EpsilonReached ? "Target value achieved." : "No solution found.");
			}

			internal override bool Next()
			{
				bool result = false;
				if (form._goalSeeker == this)
				{
					// Stopped short-circuits base.Next, so a Stop takes effect at the next
					// iteration.
					result = false == this.Stopped && base.Next();
					if (false == result)
						form.BeginInvoke(new Action(this.Finish));
				}
				return result;
			}
		}
		
		#endregion
		#region Dispose( bool disposing )

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
					components.Dispose();
			}
			base.Dispose( disposing );
		}
		#endregion
		#region Component Designer generated code

		/// <summary>
		/// Four columns and ten rows that alternate content and fixed spacer rows; the button panel
		/// spans seven rows of the last column. The form's Location is bound to the
		/// GoalSeekDialogLocation setting, so its position persists.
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
			this.DataBindings.Add(new System.Windows.Forms.Binding("Location", global::SpreadsheetGear.Windows.Forms.Properties.Settings.Default, "GoalSeekDialogLocation", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Location = global::SpreadsheetGear.Windows.Forms.Properties.Settings.Default.GoalSeekDialogLocation;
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
	}
	#pragma warning restore 1591
}
