/*
 * Keeps WinForms formatting panels in step with a spreadsheet's alignment, font, fill and
 * number-format state, in both directions. BindingBase holds shared re-entrancy flags:
 * RefreshFromModel copies model state into controls through the virtual ApplyModel, and
 * CommitValue turns a control change into a Command through the virtual WriteValue. Each nested
 * binding takes its model in SetModel, which triggers a refresh; control events then call
 * CommitValue. Because CommitValue returns while a refresh is running, the change events raised
 * when ApplyModel sets control values are not written back. If a command fails, the binding
 * refreshes again with commandFailed set, so the controls show the model's real values.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using SpreadsheetGear;
using SpreadsheetGear.Commands;

internal abstract partial class BindingBase
{
	/// <summary>
	/// Outer container whose Enabled state UpdateEnabledState overrides drive; the overrides check
	/// it for null first.
	/// </summary>
	private Control boundControl;
	/// <summary>
	/// Only set by the three-argument constructor; ControlBinding and InputValidator created here
	/// receive it, so it may be null for FontBinding and FillBinding.
	/// </summary>
	private ErrorProvider errorProvider;
	private PanelContext host;
	/// <summary>
	/// Re-entrancy flags. Each is set at the start of RefreshFromModel, ValidateControl,
	/// CommitValue or HandleControlEvent and cleared in that method's finally block.
	/// </summary>
	private bool refreshing;
	private bool validating;
	private bool applying;
	private bool handlingEvent;
	/// <summary>
	/// Set by ExecuteCommand when the command manager rejects a command. ApplyModel overrides read
	/// it to skip their change cache. RefreshFromModel clears it on the way out.
	/// </summary>
	private bool commandFailed;

	internal BindingBase(PanelContext host, Control control)
	{
		this.boundControl = control;
		this.host = host;
	}

	internal BindingBase(PanelContext host, Control control, ErrorProvider errorProvider)
		: this(host, control)
	{
		this.errorProvider = errorProvider;
	}

	/// <summary>
	/// The binding holds no workbook of its own: validator, workbook and colors are all read
	/// through the host's command manager at each call.
	/// </summary>
	internal Validator GetActiveValidator()
	{
		return GetCommandManager().ActiveValidator;
	}

	internal CommandManager GetCommandManager()
	{
		return GetHost().GetCommandManager();
	}

	internal bool IsCommandFailed()
	{
		return this.commandFailed;
	}

	internal bool IsApplying()
	{
		return this.applying;
	}

	internal bool IsHandlingEvent()
	{
		return this.handlingEvent;
	}

	internal bool IsRefreshing()
	{
		return this.refreshing;
	}

	internal Control GetBoundControl()
	{
		return this.boundControl;
	}

	internal PanelContext GetHost()
	{
		return this.host;
	}

	internal bool IsValidating()
	{
		return this.validating;
	}

	internal IWorkbook GetWorkbook()
	{
		return GetActiveValidator().GetWorkbook();
	}

	/// <summary>
	/// Returns null when the workbook is missing or is not an EvaluationContext, because of the as
	/// cast.
	/// </summary>
	internal EvaluationContext GetWorkbookView()
	{
		return GetWorkbook() as EvaluationContext;
	}

	internal IColors GetColors()
	{
		return GetActiveValidator().GetColors();
	}

	/// <summary>
	/// Passed to InputValidator as its edit action and does nothing. Angle edits reach the model
	/// through HandleControlEvent instead.
	/// </summary>
	internal void OnEdit(object sender, ActionArgs e)
	{
	}

	/// <summary>
	/// The same control is passed as both the validated and the event-source control. Validation
	/// runs through ValidateControl and change events through HandleControlEvent.
	/// </summary>
	internal ControlBinding CreateComboBinding(Control control, bool flag)
	{
		return new ControlBinding(GetHost(), this.errorProvider, control, control, new CancelEventHandler(ValidateControl), new EventHandlerAdapter(HandleControlEvent), flag);
	}

	/// <summary>
	/// Wraps a numeric input with range checks. AlignmentBinding uses bounds -90.0 and 90.0 for
	/// text rotation.
	/// </summary>
	internal InputValidator CreateAngleBinding(Control control, ValidationRules bounds, double minimum, double maximum)
	{
		return new InputValidator(GetHost(), this.errorProvider, control, control, new ActionHandlerWithArgs(OnEdit), new EventHandlerAdapter(HandleControlEvent), bounds, minimum, maximum);
	}

	/// <summary>
	/// Sizes the drop-down of whichever ComboBox opened, with no item list and the value 320.
	/// FontBinding overrides this for its font-name list.
	/// </summary>
	internal virtual void OnDropDown(object sender, EventArgs e)
	{
		SpreadsheetUiHelpers.FitComboDropDownWidth(sender as ComboBox, null, 320);
	}

	internal virtual void UpdateEnabledState()
	{
	}

	/// <summary>
	/// Records the outcome so the follow-up RefreshFromModel, which WriteValue overrides call on
	/// failure, repaints the controls even if the model values match the cache.
	/// </summary>
	internal bool ExecuteCommand(Command command)
	{
		bool executed = GetCommandManager().Execute(command);
		this.commandFailed = !executed;
		return executed;
	}

	/// <summary>
	/// Non-ComboBox lists, such as a ListBox, are left untouched. Each call adds another DropDown
	/// handler, so calling it twice on one combo would fit the width twice per opening.
	/// </summary>
	internal void SetMaxDropDownItems(ListControl listControl, int count)
	{
		ComboBox comboBox = listControl as ComboBox;
		if (comboBox != null)
		{
			comboBox.MaxDropDownItems = count;
			comboBox.DropDown += new EventHandler(OnDropDown);
		}
	}

	/// <summary>
	/// Skipped during validation so that a refresh cannot overwrite text that is still being
	/// checked. The host update batch is always ended in finally. Errors from ApplyModel go to the
	/// host instead of propagating.
	/// </summary>
	internal void RefreshFromModel()
	{
		if (IsValidating())
			return;
		this.refreshing = true;
		BeginBatch();
		try
		{
			ApplyModel();
			UpdateEnabledState();
		}
		catch (Exception ex)
		{
			GetHost().ReportError(ex);
		}
		finally
		{
			// commandFailed is reset here, so a failed command forces exactly one full repaint.
			this.refreshing = false;
			this.commandFailed = false;
			EndBatch();
		}
	}

	internal virtual void ApplyModel()
	{
	}

	/// <summary>
	/// Returns while a refresh is running. Otherwise, setting a combo's text inside ApplyModel
	/// would raise SelectedValueChanged and issue a command for a value that came from the model.
	/// </summary>
	internal void CommitValue(object control)
	{
		if (IsRefreshing())
			return;
		this.applying = true;
		BeginBatch();
		try
		{
			WriteValue(control);
			UpdateEnabledState();
		}
		catch (Exception ex)
		{
			GetHost().ReportError(ex);
		}
		finally
		{
			this.applying = false;
			EndBatch();
		}
	}

	internal virtual void WriteValue(object control)
	{
	}

	/// <summary>
	/// Marks the commit as event-driven. ListBinding.SelectMatchingItem checks this flag to still
	/// reselect the category during such a commit.
	/// </summary>
	internal void HandleControlEvent(object sender, EventArgs e)
	{
		this.handlingEvent = true;
		try
		{
			CommitValue(sender);
		}
		finally
		{
			this.handlingEvent = false;
		}
	}

	/// <summary>
	/// Cancels the Validating event when CanValidate rejects the control. If CanValidate throws,
	/// the error is reported and e.Cancel keeps its prior value.
	/// </summary>
	internal void ValidateControl(object sender, CancelEventArgs e)
	{
		this.validating = true;
		BeginBatch();
		try
		{
			e.Cancel = !CanValidate(sender);
		}
		catch (Exception ex)
		{
			GetHost().ReportError(ex);
		}
		finally
		{
			this.validating = false;
			EndBatch();
		}
	}

	internal virtual bool CanValidate(object control)
	{
		return true;
	}

	/// <summary>
	/// BeginBatch and EndBatch must stay paired. Every caller in this class places EndBatch in a
	/// finally block.
	/// </summary>
	private void BeginBatch()
	{
		GetHost().BeginUpdate();
	}

	private void EndBatch()
	{
		GetHost().EndUpdate();
	}

	/// <summary>
	/// Binds horizontal and vertical alignment combos, wrap and merge checkboxes, four rotation
	/// radio buttons and a rotation number box to an alignment model.
	/// </summary>
	internal class AlignmentBinding : BindingBase
	{
		private AlignmentFormatting.AlignmentModelBase alignmentModel;
		private ListControl horizontalCombo;
		private ListControl verticalCombo;
		private CheckBox wrapTextCheck;
		private CheckBox mergeCellsCheck;
		private RadioButton rotationZeroRadio;
		private RadioButton rotation90Radio;
		private RadioButton rotationMinus90Radio;
		private RadioButton rotationStackedRadio;
		private NumericUpDown rotationNumeric;
		private InputValidator angleBinding;
		/// <summary>
		/// Last values pushed to the controls. The field names do not follow the values they hold;
		/// for example, lastWrapText stores hAlignDefined and lastIndentEnabled stores
		/// vAlignDefined. ApplyModel compares against and assigns them pairwise.
		/// </summary>
		private HAlign lastHorizontalAlign;
		private bool lastWrapText;
		private VAlign lastVerticalAlign;
		private bool lastIndentEnabled;
		private bool lastWrapChecked;
		private bool lastShrinkChecked;
		private bool lastMergeChecked;
		private bool lastMergeEnabled;
		private int lastRotation;
		private bool lastRotationEnabled;

		internal AlignmentBinding(PanelContext host, Control control, ErrorProvider errorProvider, ListControl hAlignComboBox, ListControl vAlignComboBox,
								  RadioButton rotationZeroButton, RadioButton rotation90Button, RadioButton rotationMinus90Button, RadioButton rotationStackedButton,
								  NumericUpDown rotation, CheckBox wrapTextButton, CheckBox mergeCellsButton)
			: base(host, control, errorProvider)
		{
			this.horizontalCombo = hAlignComboBox;
			this.verticalCombo = vAlignComboBox;
			this.wrapTextCheck = wrapTextButton;
			this.mergeCellsCheck = mergeCellsButton;

			this.rotationZeroRadio = rotationZeroButton;
			this.rotation90Radio = rotation90Button;
			this.rotationMinus90Radio = rotationMinus90Button;
			this.rotationStackedRadio = rotationStackedButton;

			this.rotationNumeric = rotation;
			// Each combo also gets the base OnDropDown handler through SetMaxDropDownItems.
			SetMaxDropDownItems(horizontalCombo, 8);
			SetMaxDropDownItems(verticalCombo, 8);
			horizontalCombo.SelectedValueChanged += new EventHandler(OnSelectionChanged);
			verticalCombo.SelectedValueChanged += new EventHandler(OnSelectionChanged);
			wrapTextCheck.CheckStateChanged += new EventHandler(OnCheckChanged);
			mergeCellsCheck.CheckStateChanged += new EventHandler(OnCheckChanged);
			rotationZeroRadio.CheckedChanged += new EventHandler(OnRadioChanged);
			rotation90Radio.CheckedChanged += new EventHandler(OnRadioChanged);
			rotationMinus90Radio.CheckedChanged += new EventHandler(OnRadioChanged);
			rotationStackedRadio.CheckedChanged += new EventHandler(OnRadioChanged);

			// The number box is not wired to a local handler. Its changes reach CommitValue
			// through HandleControlEvent, which the InputValidator receives, and arrive there with
			// the NumericUpDown as sender.
			angleBinding = CreateAngleBinding(rotation, ValidationRules.Ranged, -90.0, 90.0);
		}

		/// <summary>
		/// Uses CanApplyAll here, while ApplyModel and WriteValue use CanApply.
		/// </summary>
		internal override void UpdateEnabledState()
		{
			if (GetBoundControl() != null)
				GetBoundControl().Enabled = alignmentModel.CanApplyAll;
		}

		internal void SetModel(AlignmentFormatting.AlignmentModelBase state)
		{
			this.alignmentModel = state;
			RefreshFromModel();
		}

		internal override void ApplyModel()
		{
			// Option lists are synced on every refresh, before the change check, so they stay
			// current even when the values are unchanged.
			HAlign[] hAligns = alignmentModel.HorizontalAlignmentOptions;
			SpreadsheetUiHelpers.SyncListItems(horizontalCombo, SpreadsheetUiHelpers.HorizontalAlignTexts(hAligns));
			VAlign[] vAligns = alignmentModel.VerticalAlignmentOptions;
			SpreadsheetUiHelpers.SyncListItems(verticalCombo, SpreadsheetUiHelpers.VerticalAlignTexts(vAligns));

			HAlign hAlign;
			bool hAlignDefined;
			VAlign vAlign;
			bool vAlignDefined;
			bool wrapText;
			bool wrapTextDefined;
			bool mergeCells;
			bool mergeCellsDefined;
			int orientation;
			bool orientationDefined;
			// When the model cannot apply, the controls show fixed defined defaults: centered
			// alignment, no wrap, no merge and rotation 0.
			if (alignmentModel.CanApply)
			{
				hAlign = alignmentModel.HorizontalAlignment;
				hAlignDefined = alignmentModel.HorizontalAlignmentDefined;
				vAlign = alignmentModel.VerticalAlignment;
				vAlignDefined = alignmentModel.VerticalAlignmentDefined;
				wrapText = alignmentModel.WrapText;
				wrapTextDefined = alignmentModel.WrapTextDefined;
				mergeCells = alignmentModel.MergeCells;
				mergeCellsDefined = alignmentModel.MergeCellsDefined;
				orientation = alignmentModel.Orientation;
				orientationDefined = alignmentModel.OrientationDefined;
			}
			else
			{
				hAlign = HAlign.Center;
				hAlignDefined = true;
				vAlign = VAlign.Center;
				vAlignDefined = true;
				wrapText = false;
				wrapTextDefined = true;
				mergeCells = false;
				mergeCellsDefined = true;
				orientation = 0;
				orientationDefined = true;
			}

			// Controls are rewritten only when a value or its defined flag changed, or after a
			// failed command. This avoids resetting a combo the user is typing into when the
			// refresh brings back the same state.
			if (IsCommandFailed() || hAlign != this.lastHorizontalAlign || hAlignDefined != this.lastWrapText || vAlign != this.lastVerticalAlign || vAlignDefined != this.lastIndentEnabled || wrapText != this.lastWrapChecked ||
				wrapTextDefined != lastShrinkChecked || mergeCells != this.lastMergeChecked || mergeCellsDefined != lastMergeEnabled ||
				orientation != lastRotation || orientationDefined != lastRotationEnabled)
			{
				this.lastHorizontalAlign = hAlign;
				this.lastWrapText = hAlignDefined;
				this.lastVerticalAlign = vAlign;
				this.lastIndentEnabled = vAlignDefined;
				this.lastWrapChecked = wrapText;
				this.lastShrinkChecked = wrapTextDefined;
				this.lastMergeChecked = mergeCells;
				this.lastMergeEnabled = mergeCellsDefined;
				this.lastRotation = orientation;
				this.lastRotationEnabled = orientationDefined;

				SpreadsheetUiHelpers.ApplyComboText(horizontalCombo, SpreadsheetUiHelpers.HorizontalAlignText(hAlign), hAlignDefined);
				SpreadsheetUiHelpers.ApplyComboText(verticalCombo, SpreadsheetUiHelpers.VerticalAlignText(vAlign), vAlignDefined);

				SpreadsheetUiHelpers.ApplyCheckBoxState(wrapTextCheck, wrapText, wrapTextDefined, true);
				SpreadsheetUiHelpers.ApplyCheckBoxState(mergeCellsCheck, mergeCells, mergeCellsDefined, true);

				SpreadsheetUiHelpers.ApplyRadioState(rotationZeroRadio, orientation == 0, orientationDefined);
				SpreadsheetUiHelpers.ApplyRadioState(rotation90Radio, orientation == 90, orientationDefined);
				SpreadsheetUiHelpers.ApplyRadioState(rotationMinus90Radio, orientation == -90, orientationDefined);
				// Orientation 255 selects the stacked radio button. The code below shows 0 in the
				// angle box in that case.
				SpreadsheetUiHelpers.ApplyRadioState(rotationStackedRadio, orientation == 255, orientationDefined);

				// The angle text stays empty when the orientation is undefined or equals
				// Int32.MinValue. For example, 45 gives "45" and 255 gives "0".
				string rotationString = "";
				if (orientationDefined && orientation != Int32.MinValue)
				{
					if (orientation == 255)
						orientation = 0;
					rotationString = orientation.ToString();
				}
				angleBinding.SetText(rotationString);
				// Validate is called after every SetText so the error provider reflects the new
				// text at once.
				angleBinding.Validate();
			}
		}

		/// <summary>
		/// Only the property of the control that raised the change is set on the edit. The other
		/// properties are left to the command created by the model.
		/// </summary>
		internal override void WriteValue(object control)
		{
			if (alignmentModel.CanApply)
			{
				Command command;
				// CreateCommand returns both the command and the state object it will apply, so
				// the setters below change what the command writes.
				AlignmentFormatting.AlignmentState edit;
				alignmentModel.CreateCommand(out command, out edit);
				if (control == horizontalCombo)
					edit.SetHorizontalAlignment(SpreadsheetUiHelpers.ParseHorizontalAlign(horizontalCombo.Text));
				else if (control == verticalCombo)
					edit.SetVerticalAlignment(SpreadsheetUiHelpers.ParseVerticalAlign(verticalCombo.Text));
				else if (control == wrapTextCheck)
					edit.SetWrapText(wrapTextCheck.Checked);
				else if (control == mergeCellsCheck)
					edit.SetMergeCells(mergeCellsCheck.Checked);
				else if (control == rotationZeroRadio)
					edit.SetOrientation(0);
				else if (control == rotation90Radio)
					edit.SetOrientation(90);
				else if (control == rotationMinus90Radio)
					edit.SetOrientation(-90);
				else if (control == rotationStackedRadio)
					edit.SetOrientation(255);
				else if (control == rotationNumeric)
					edit.SetOrientation(angleBinding.GetInt());

				// On failure the refresh runs with commandFailed set, which restores the controls
				// to the model even though the cache matches.
				if (!ExecuteCommand(command))
					RefreshFromModel();
			}
		}

		private void OnSelectionChanged(object sender, EventArgs e)
		{
			CommitValue(sender);
		}

		private void OnCheckChanged(object sender, EventArgs e)
		{
			CommitValue(sender);
		}

		/// <summary>
		/// CheckedChanged fires both on the button being cleared and on the one being checked. Only
		/// the newly checked button commits, so a switch produces one command.
		/// </summary>
		private void OnRadioChanged(object sender, EventArgs e)
		{
			if (((RadioButton)sender).Checked)
				CommitValue(sender);
		}
	}

	/// <summary>
	/// Binds font name, style, size, underline, color, strikethrough, bold and italic controls to a
	/// format target. It uses the two-argument base constructor, so it has no error provider.
	/// </summary>
	internal class FontBinding : BindingBase
	{
		private FormatOperations.FormatTarget fontModel;
		private Label fontNameLabel;
		private Label fontSizeLabel;
		private ListControl fontNameList;
		private ListControl fontStyleList;
		private ListControl fontSizeList;
		private ListControl underlineList;
		private ColorSelector colorPicker;
		private CheckBox strikethroughCheck;
		private CheckBox boldCheck;
		private CheckBox italicCheck;
		/// <summary>
		/// Cache of the last font state shown, compared field by field in ApplyModel. The color is
		/// compared with ColorValue.Differs, not with !=.
		/// </summary>
		private string lastFontName;
		private bool lastFontNameDefined;
		private double lastFontSize;
		private bool lastFontSizeDefined;
		private bool lastBold;
		private bool lastBoldDefined;
		private bool lastItalic;
		private bool lastItalicDefined;
		private UnderlineStyle lastUnderline;
		private bool lastUnderlineDefined;
		private ColorValue lastColor;
		private bool lastColorDefined;
		private bool lastStrikethrough;
		private bool lastStrikethroughDefined;

		internal FontBinding(PanelContext host, Control control, Label fontNameLabel, Label fontSizeLabel, ListControl fontNameComboBox, ListControl fontStyleComboBox,
							 ListControl fontSizeComboBox, ListControl underlineComboBox, ColorSelector colorButton, CheckBox strikethroughCheckBox, CheckBox boldCheckBox, CheckBox italicCheckBox)
			: base(host, control)
		{
			this.fontNameLabel = fontNameLabel;
			this.fontSizeLabel = fontSizeLabel;
			this.fontNameList = fontNameComboBox;
			this.fontStyleList = fontStyleComboBox;
			this.fontSizeList = fontSizeComboBox;
			this.underlineList = underlineComboBox;
			this.colorPicker = colorButton;
			this.strikethroughCheck = strikethroughCheckBox;
			this.boldCheck = boldCheckBox;
			this.italicCheck = italicCheckBox;
			// Name, style and size lists are filled once here. The underline list is synced with
			// the model's options on every refresh instead.
			SpreadsheetUiHelpers.ReplaceListItems(fontNameList, SpreadsheetUiHelpers.FontNames);
			SetMaxDropDownItems(fontNameList, 12);
			SpreadsheetUiHelpers.ReplaceListItems(fontStyleList, SpreadsheetUiHelpers.FontStyles);
			// Sized to the style count so every style shows without scrolling.
			SetMaxDropDownItems(fontStyleList, SpreadsheetUiHelpers.FontStyles.Count);
			SpreadsheetUiHelpers.ReplaceListItems(fontSizeList, SpreadsheetUiHelpers.FontSizes);
			SetMaxDropDownItems(fontSizeList, 8);
			SetMaxDropDownItems(underlineList, 8);
			this.colorPicker.SetPaletteColor(SpreadsheetGear.Drawing.Color.GetDrawingColor(ColorIndexes.DefaultFontColor));
			this.colorPicker.SetShowNone(false);

			fontNameList.SelectedValueChanged += new EventHandler(OnListSelectionChanged);
			fontStyleList.SelectedValueChanged += new EventHandler(OnListSelectionChanged);
			fontSizeList.SelectedValueChanged += new EventHandler(OnListSelectionChanged);
			underlineList.SelectedValueChanged += new EventHandler(OnListSelectionChanged);
			colorPicker.Selected += new EventHandler(OnColorChanged);
			strikethroughCheck.CheckStateChanged += new EventHandler(OnCheckChanged);
			this.boldCheck.CheckStateChanged += new EventHandler(OnCheckChanged);
			this.italicCheck.CheckStateChanged += new EventHandler(OnCheckChanged);
		}

		/// <summary>
		/// The name and size controls are switched only while the outer control is enabled. While
		/// it is disabled they keep their previous state.
		/// </summary>
		internal override void UpdateEnabledState()
		{
			if (GetBoundControl() != null)
			{
				GetBoundControl().Enabled = fontModel.CanApply();
				if (GetBoundControl().Enabled)
				{
					this.fontNameLabel.Enabled = fontModel.SupportsFormatting();
					fontNameList.Enabled = fontModel.SupportsFormatting();
					this.fontSizeLabel.Enabled = fontModel.SupportsStyle();
					fontSizeList.Enabled = fontModel.SupportsStyle();
				}
			}
		}

		internal void SetModel(FormatOperations.FormatTarget state)
		{
			this.fontModel = state;
			// The color mode is set before the refresh, so the picker works in the current
			// workbook's color context when ApplyModel sets its color.
			colorPicker.SetColorMode(GetWorkbookView(), true);
			RefreshFromModel();
		}

		internal override void ApplyModel()
		{
			UnderlineStyle[] underlineOptions = fontModel.UnderlineStyles();
			SpreadsheetUiHelpers.SyncListItems(underlineList, SpreadsheetUiHelpers.UnderlineStyleTexts(underlineOptions));
			string fontName;
			bool fontNameDefined;
			double fontSize;
			bool fontSizeDefined;
			bool bold;
			bool boldDefined;
			bool italic;
			bool italicDefined;
			UnderlineStyle underline;
			bool underlineDefined;
			ColorValue color;
			bool colorDefined;
			bool strikethrough;
			bool strikethroughDefined;
			// Without a format, the controls show fixed defined defaults: Calibri, size 10, no
			// bold, italic, underline or strikethrough, and automatic color.
			if (fontModel.HasFormat())
			{
				// The color comes from IFontWithColor, so GetFont is expected to return one here; a
				// different IFont would give null at Color5.
				IFont font = fontModel.GetFont();
				IFontWithColor nativeFont = font as IFontWithColor;
				// When name or size formatting is unsupported, the value is reported as undefined
				// (null name, size 0). The combo then shows its undefined state, and the controls
				// are also disabled in UpdateEnabledState.
				if (fontModel.SupportsFormatting())
				{
					fontName = font.Name;
					fontNameDefined = font.NameDefined;
				}
				else
				{
					fontName = null;
					fontNameDefined = false;
				}
				if (fontModel.SupportsStyle())
				{
					fontSize = font.Size;
					fontSizeDefined = font.SizeDefined;
				}
				else
				{
					fontSize = 0;
					fontSizeDefined = false;
				}
				bold = font.Bold;
				boldDefined = font.BoldDefined;
				italic = font.Italic;
				italicDefined = font.ItalicDefined;
				underline = font.Underline;
				underlineDefined = font.UnderlineDefined;
				color = nativeFont.Color5();
				colorDefined = font.ColorDefined;
				strikethrough = font.Strikethrough;
				strikethroughDefined = font.StrikethroughDefined;
			}
			else
			{
				fontName = "Calibri";
				fontNameDefined = true;
				fontSize = 10;
				fontSizeDefined = true;
				bold = false;
				boldDefined = true;
				italic = false;
				italicDefined = true;
				underline = UnderlineStyle.None;
				underlineDefined = true;
				color = ColorValue.Automatic;
				colorDefined = true;
				strikethrough = false;
				strikethroughDefined = true;
			}

			if (IsCommandFailed() || fontName != this.lastFontName || fontNameDefined != this.lastFontNameDefined || fontSize != this.lastFontSize || fontSizeDefined != this.lastFontSizeDefined ||
				bold != lastBold || boldDefined != this.lastBoldDefined || italic != this.lastItalic || italicDefined != lastItalicDefined || underline != lastUnderline || underlineDefined != lastUnderlineDefined ||
				ColorValue.Differs(color, lastColor) || colorDefined != lastColorDefined || strikethrough != lastStrikethrough || strikethroughDefined != lastStrikethroughDefined)
			{
				this.lastFontName = fontName;
				this.lastFontNameDefined = fontNameDefined;
				this.lastFontSize = fontSize;
				this.lastFontSizeDefined = fontSizeDefined;
				this.lastBold = bold;
				this.lastBoldDefined = boldDefined;
				this.lastItalic = italic;
				this.lastItalicDefined = italicDefined;
				this.lastUnderline = underline;
				this.lastUnderlineDefined = underlineDefined;
				this.lastColor = color;
				this.lastColorDefined = colorDefined;
				this.lastStrikethrough = strikethrough;
				this.lastStrikethroughDefined = strikethroughDefined;

				SpreadsheetUiHelpers.ApplyComboText(fontNameList, fontName, fontNameDefined);
				// A size of 10 is shown as "10". The text follows double.ToString, so it depends
				// on the current culture.
				SpreadsheetUiHelpers.ApplyComboText(fontSizeList, fontSize.ToString(), fontSizeDefined);
				// The style combo counts as defined only when both bold and italic are defined.
				// For example, a range that is all bold but has mixed italic shows an undefined
				// style.
				SpreadsheetUiHelpers.ApplyComboText(fontStyleList, SpreadsheetUiHelpers.FontStyleName(bold, italic), boldDefined && italicDefined);
				SpreadsheetUiHelpers.ApplyComboText(underlineList, SpreadsheetUiHelpers.UnderlineStyleText(underline), underlineDefined);
				// An undefined color leaves the picker's selection as it is and only redraws it.
				if (colorDefined)
					colorPicker.SetColorSpec(color);
				else
					colorPicker.RefreshPicker();
				SpreadsheetUiHelpers.ApplyCheckBoxState(strikethroughCheck, strikethrough, strikethroughDefined, true);
				SpreadsheetUiHelpers.ApplyCheckBoxState(boldCheck, bold, boldDefined, true);
				SpreadsheetUiHelpers.ApplyCheckBoxState(italicCheck, italic, italicDefined, true);
			}
		}

		internal override void WriteValue(object control)
		{
			if (fontModel.HasFormat())
			{
				Command command;
				FormatOperations.FontFormat edit;
				fontModel.CreateCommand(out command, out edit);
				if (control == fontNameList)
					edit.SetFontName(fontNameList.Text);
				else if (control == fontStyleList)
				{
					bool bold;
					bool italic;
					SpreadsheetUiHelpers.ParseFontStyle(fontStyleList.Text, out bold, out italic);
					edit.SetBold(bold);
					edit.SetItalic(italic);
				}
				else if (control == fontSizeList)
				{
					// Size text that does not parse leaves the size unset. The command still runs,
					// with no size change from this control.
					double size;
					if (Double.TryParse(fontSizeList.Text, out size))
						edit.SetFontSize(size);
				}
				else if (control == underlineList)
					edit.SetUnderline(SpreadsheetUiHelpers.ParseUnderlineStyle(underlineList.Text));
				else if (control == colorPicker)
					edit.SetColor(colorPicker.GetColorSpec());
				else if (control == strikethroughCheck)
					edit.SetStrikethrough(strikethroughCheck.Checked);
				else if (control == boldCheck)
					edit.SetBold(boldCheck.Checked);
				else if (control == italicCheck)
					edit.SetItalic(italicCheck.Checked);

				if (!ExecuteCommand(command))
					RefreshFromModel();
			}
		}

		private void OnListSelectionChanged(object sender, EventArgs e)
		{
			CommitValue(sender);
		}

		private void OnColorChanged(object sender, EventArgs e)
		{
			CommitValue(sender);
		}

		private void OnCheckChanged(object sender, EventArgs e)
		{
			CommitValue(sender);
		}

		/// <summary>
		/// Only the font-name combo is sized against the font name list. Other combos fall back to
		/// the base behavior.
		/// </summary>
		internal override void OnDropDown(object sender, EventArgs e)
		{
			if (sender == fontNameList)
			{
				SpreadsheetUiHelpers.FitComboDropDownWidth(fontNameList as ComboBox, SpreadsheetUiHelpers.FontNames, 320);
				return;
			}
			base.OnDropDown(sender, e);
		}
	}

	/// <summary>
	/// Binds fill color, pattern color and pattern pickers to an interior target. All three pickers
	/// share one handler, and every commit writes all currently defined parts together.
	/// </summary>
	internal class FillBinding : BindingBase
	{
		private InteriorFormatting.InteriorTarget fillModel;
		private ColorPaletteList fillColorButton;
		private ColorPaletteList patternColorButton;
		private PatternPicker patternButton;
		/// <summary>
		/// Defined flags for fill color, pattern color and pattern. ApplyModel sets them from the
		/// interior, and WriteValue sets one to true when the user changes that part, so the next
		/// command writes it.
		/// </summary>
		private bool hasFill;
		private bool hasPatternColor;
		private bool hasPattern;

		internal FillBinding(PanelContext host, Control control, ColorPaletteList fillColorButton, ColorPaletteList patternColorButton, PatternPicker patternButton)
			: base(host, control)
		{
			this.fillColorButton = fillColorButton;
			this.patternColorButton = patternColorButton;
			this.patternButton = patternButton;
			this.fillColorButton.PaletteColor(SpreadsheetGear.Drawing.Color.GetDrawingColor(ColorIndexes.DefaultInteriorColor));
			this.patternColorButton.SetShowNone(false);
			this.patternColorButton.PaletteColor(SpreadsheetGear.Drawing.Color.GetDrawingColor(ColorIndexes.DefaultPatternColor));
			this.fillColorButton.AddSelectionChangedHandler(new EventHandler(OnColorChanged));
			this.patternColorButton.AddSelectionChangedHandler(new EventHandler(OnColorChanged));
			this.patternButton.AddSelectionChangedHandler(new EventHandler(OnColorChanged));
		}

		internal override void UpdateEnabledState()
		{
			if (GetBoundControl() != null)
				GetBoundControl().Enabled = fillModel.CanApply();
		}

		internal void SetModel(InteriorFormatting.InteriorTarget state)
		{
			this.fillModel = state;
			// The two palettes receive opposite second arguments to SetColorMode.
			fillColorButton.SetColorMode(GetWorkbookView(), false);
			patternColorButton.SetColorMode(GetWorkbookView(), true);
			RefreshFromModel();
		}

		internal override void ApplyModel()
		{
			ColorValue color;
			ColorValue patternColor;
			Pattern pattern;
			if (fillModel.HasFormat())
			{
				IInterior interior = fillModel.GetInterior();
				this.hasFill = interior.ColorDefined;
				this.hasPatternColor = interior.PatternColorDefined;
				this.hasPattern = interior.PatternDefined;
				color = ((InteriorBorderAccess)interior).GetFillColorValue();
				patternColor = ((InteriorBorderAccess)interior).GetPatternColorValue();
				pattern = interior.Pattern;
			}
			else
			{
				this.hasFill = this.hasPatternColor = this.hasPattern = false;
				color = patternColor = ColorValue.Empty;
				pattern = Pattern.None;
			}

			// A defined pattern of None shows the fill color as empty, so a cell with no fill does
			// not display a leftover color.
			if (this.hasPattern && pattern == Pattern.None)
				color = ColorValue.Empty;

			if (this.hasFill)
				fillColorButton.SetColorSpec(color);
			else
				fillColorButton.DeselectAll();

			if (this.hasPatternColor)
			{
				// An empty pattern color is shown as Automatic instead.
				if (patternColor.IsEmpty())
					patternColor = ColorValue.Automatic;
				patternColorButton.SetColorSpec(patternColor);
			}
			else
				patternColorButton.DeselectAll();

			if (this.hasPattern)
				patternButton.SetPattern(pattern);
			else
				patternButton.ClearValue();

			// Refreshes the pattern picker preview after the three pickers have their values.
			UpdateSwatchColors();
		}

		internal override void WriteValue(object control)
		{
			if (fillModel.HasFormat())
			{
				ColorValue color = fillColorButton.ColorSpec();
				ColorValue patternColor = patternColorButton.ColorSpec();
				Pattern pattern = patternButton.GetPattern();
				// Choosing an empty fill color is written as pattern None with automatic color.
				// Choosing a real color while the pattern is None switches the pattern to Solid so
				// the color becomes visible.
				if (control == fillColorButton)
				{
					this.hasFill = true;
					if (color.IsEmpty())
					{
						this.hasPattern = true;
						pattern = Pattern.None;
						color = ColorValue.Automatic;
					}
					else if (this.hasPattern && pattern == Pattern.None)
						pattern = Pattern.Solid;
				}
				else if (control == patternColorButton)
					this.hasPatternColor = true;
				else if (control == patternButton)
				{
					// Picking a pattern while a fill is defined but empty gives the fill an
					// automatic color.
					this.hasPattern = true;
					if (this.hasFill && color.IsEmpty())
						color = ColorValue.Automatic;
				}

				Command command;
				InteriorFormatting.InteriorFormat edit;
				fillModel.CreateCommand(out command, out edit);
				// Only parts whose flag is true are sent. A part never defined and not touched by
				// the user keeps its current value in the cells.
				if (this.hasFill)
					edit.SetPrimaryBorder(color);
				if (this.hasPatternColor)
					edit.SetSecondaryBorder(patternColor);
				if (this.hasPattern)
					edit.SetPattern(pattern);

				if (!ExecuteCommand(command))
					RefreshFromModel();
			}
		}

		private void OnColorChanged(object sender, EventArgs e)
		{
			CommitValue(sender);
		}

		/// <summary>
		/// Workbook colors are resolved against the current workbook. When there is no workbook, or
		/// a color resolves to empty, the default interior and pattern colors are used, so the
		/// preview never gets an empty color.
		/// </summary>
		private void UpdateSwatchColors()
		{
			System.Drawing.Color foreColor = GetWorkbook() == null ? System.Drawing.Color.Empty : SpreadsheetGear.Drawing.Color.GetDrawingColor(fillColorButton.ColorSpec().ToColor(GetWorkbookView(), false));
			if (foreColor.IsEmpty)
				foreColor = SpreadsheetGear.Drawing.Color.GetDrawingColor(ColorIndexes.DefaultInteriorColor);
			System.Drawing.Color backColor = GetWorkbook() == null ? System.Drawing.Color.Empty : SpreadsheetGear.Drawing.Color.GetDrawingColor(patternColorButton.ColorSpec().ToColor(GetWorkbookView(), true));
			if (backColor.IsEmpty)
				backColor = SpreadsheetGear.Drawing.Color.GetDrawingColor(ColorIndexes.DefaultPatternColor);

			// If the picker has an open editor, the colors and the pattern-defined flag go to the
			// editor instead of to the button.
			if (patternButton.HasEditor())
			{
				PatternPicker2 editor = (PatternPicker2)patternButton.GetEditor();
				editor.SetForeColor(foreColor);
				editor.SetBackColor(backColor);
				editor.SetPatternDefined(this.hasPattern);
				return;
			}
			patternButton.SetForeColor(foreColor);
			patternButton.SetBackColor(backColor);
		}
	}

	internal partial class ListBinding : BindingBase
	{
		private FormatCategory numberFormatModel;
		private ListControl categoryList;
		private ListControl formatList;
		private TextBox formatTextBox;
		private CheckBox sourceLinkedCheck;
		private ControlBinding formatTextBinding;
		/// <summary>
		/// Number of format indices scanned by the last rebuild. RebuildFormatItems rebuilds the
		/// category lists only when this count changes.
		/// </summary>
		private int lastItemCount;

		private string lastFormatCode;
		private bool lastCodeDefined;
		/// <summary>
		/// Cache for ApplyModel. lastCodeLinked holds the editable flag, not the checkbox state.
		/// </summary>
		private bool lastCodeLinked;

		/// <summary>
		/// Filled by BuildCategories. Index 0 is the All category, which SelectMatchingItem skips
		/// when choosing a category.
		/// </summary>
		private List<EnumListItem> categoryItems;

		internal ListBinding(PanelContext host, Control control, ErrorProvider errorProvider, ListControl categoryComboBox, ListControl formatListBox, TextBox textBox, CheckBox linkedCellCheckBox)
			: base(host, control, errorProvider)
		{
			this.categoryList = categoryComboBox;
			// BuildCategories assigns categoryItems as a side effect, so it must run before
			// categoryItems.Count is read two lines below.
			this.categoryList.DataSource = BuildCategories();
			this.categoryList.DisplayMember = "Text";
			SetMaxDropDownItems(categoryList, categoryItems.Count);
			formatList = formatListBox;
			SetMaxDropDownItems(formatList, 12);
			// Clears any selection made while binding the data source, so no category or format
			// starts selected.
			ClearSelection();
			categoryList.SelectedValueChanged += new EventHandler(OnListChanged);
			formatList.SelectedValueChanged += new EventHandler(OnListChanged);
			formatTextBox = textBox;
			sourceLinkedCheck = linkedCellCheckBox;
			sourceLinkedCheck.CheckStateChanged += new EventHandler(OnLinkedChanged);
			// The text box is validated on Validating through ValidateControl, which checks the
			// text against the workbook's number formats in CanValidate.
			formatTextBinding = CreateComboBinding(formatTextBox, true);
			formatTextBinding.SetIsReadOnly(true);
			formatTextBinding.SetIconAlignment(ErrorIconAlignment.MiddleLeft);
		}

		internal override void UpdateEnabledState()
		{
			if (GetBoundControl() != null)
				GetBoundControl().Enabled = numberFormatModel.IsEnabled();
		}

		internal void SetModel(FormatCategory state)
		{
			this.numberFormatModel = state;
			RefreshFromModel();
		}

		internal override void ApplyModel()
		{
			string formatCode;
			bool formatCodeDefined;
			bool formatCodeEditable;

			// When no command can run, the format is shown as General, defined and editable.
			if (numberFormatModel.IsCommandExecutable())
				numberFormatModel.GetDisplayFormat(out formatCode, out formatCodeDefined, out formatCodeEditable);
			else
			{
				formatCode = "General";
				formatCodeDefined = true;
				formatCodeEditable = true;
			}

			if (IsCommandFailed() || formatCode != this.lastFormatCode || formatCodeDefined != this.lastCodeDefined || formatCodeEditable != this.lastCodeLinked)
			{
				this.lastFormatCode = formatCode;
				this.lastCodeDefined = formatCodeDefined;
				this.lastCodeLinked = formatCodeEditable;
				// Runs before the text is set so that SelectMatchingItem searches category lists
				// that include any new custom formats.
				RebuildFormatItems();
				if (formatCodeEditable)
				{
					SetFormatText(formatCode);
					SelectMatchingItem();
				}
				else
				{
					SetFormatText(null);
					ClearSelection();
				}
				// The defined flag is passed as the checked value and the editable flag as the
				// defined value.
				SpreadsheetUiHelpers.ApplyCheckBoxState(sourceLinkedCheck, formatCodeDefined, formatCodeEditable, true);
			}
		}

		internal override void WriteValue(object control)
		{
			if (numberFormatModel.IsCommandExecutable())
			{
				Command command;
				NumberFormatState.NumberFormatOptions edit;
				numberFormatModel.GetEditCommand(out command, out edit);
				// A selection in the category list produces no command here, since OnListChanged
				// only repopulates the format list for it.
				if (control == sourceLinkedCheck)
					edit.SetLinkedCell(sourceLinkedCheck.Checked);
				else if (control == formatList || control == formatTextBox)
					edit.SetNumberFormat(GetFormatText());

				if (!ExecuteCommand(command))
					RefreshFromModel();
			}
		}

		/// <summary>
		/// With no workbook every text is accepted. Otherwise a text that the format table cannot
		/// parse cancels validation.
		/// </summary>
		internal override bool CanValidate(object control)
		{
			NumberFormat2.NumberFormatTable formats = GetFormatCatalog();
			return formats == null || formats.TryParse(GetFormatText());
		}

		private void OnLinkedChanged(object sender, EventArgs e)
		{
			CommitValue(sender);
		}

		/// <summary>
		/// Picking a category only filters the format list. Picking a format copies its text into
		/// the text box and then commits it. Both are ignored during a refresh.
		/// </summary>
		private void OnListChanged(object sender, EventArgs e)
		{
			if (!IsRefreshing())
			{
				if (sender == categoryList)
				{
					RefreshFormatList();
					return;
				}
				if (sender == formatList)
				{
					SetFormatText(formatList.Text);
					CommitValue(sender);
				}
			}
		}

		/// <summary>
		/// Scans at least 164 indices when a table exists, or CustomCount if that is larger. Each
		/// non-empty format code is offered to every category, and each category decides through
		/// AddIfMatches whether to keep it.
		/// </summary>
		private void RebuildFormatItems()
		{
			NumberFormat2.NumberFormatTable formats = GetFormatCatalog();
			int length = formats == null ? 0 : Math.Max(164, formats.CustomCount());
			if (length != lastItemCount)
			{
				lastItemCount = length;
				for (int i = 0; i < categoryItems.Count; i++)
					categoryItems[i].ClearItems();
				// With no table, length is 0, so this loop does not run and formats is never
				// dereferenced.
				for (int i = 0; i < length; i++)
				{
					NumberFormat2 numberFormat = formats.GetBuiltinOrLoad(i);
					if (numberFormat != null)
					{
						NumberFormatCategory category = numberFormat.GetCategory();
						string formatCode = numberFormat.ToText(false);
						if (formatCode != null && formatCode.Length > 0)
						{
							for (int j = 0; j < categoryItems.Count; j++)
								categoryItems[j].AddIfMatches(formatCode, category);
						}
					}
				}
			}
		}

		private NumberFormat2.NumberFormatTable GetFormatCatalog()
		{
			EvaluationContext workbook = GetWorkbookView();
			if (workbook != null)
				return workbook.GetNumberFormats();
			return null;
		}

		private void ClearSelection()
		{
			categoryList.SelectedIndex = -1;
			formatList.SelectedIndex = -1;
		}

		private void SelectMatchingItem()
		{
			// Skipped for a commit that did not come through HandleControlEvent. After a direct
			// format-list pick, the refresh triggered by a failed command keeps the user's
			// category instead of jumping.
			if (!IsApplying() || IsHandlingEvent())
			{
				int index = -1;
				EnumListItem selectedItem = GetSelectedCategory();
				// The current category is kept if it already lists the format text. Otherwise the
				// first category after All that contains it is chosen, or none (-1).
				if (selectedItem != null && selectedItem.ContainsItem(GetFormatText()))
					index = GetSelectedIndex();
				else
				{
					for (int j = 0; j < categoryItems.Count; j++)
					{
						if (j > 0 && categoryItems[j].ContainsItem(GetFormatText()))
						{
							index = j;
							break;
						}
					}
				}
				categoryList.SelectedIndex = index;
				RefreshFormatList();
			}
		}

		private EnumListItem GetSelectedCategory()
		{
			// No ValueMember is set, so SelectedValue is the EnumListItem itself.
			return (EnumListItem)categoryList.SelectedValue;
		}

		private int GetSelectedIndex()
		{
			return categoryList.SelectedIndex;
		}

		private List<string> GetCategoryNames()
		{
			if (GetSelectedCategory() == null)
				return null;
			return GetSelectedCategory().Items();
		}

		/// <summary>
		/// Works only when the format control is a ListBox. Setting Text after filling the list
		/// selects the entry that matches the current format text.
		/// </summary>
		private void RefreshFormatList()
		{
			List<string> formats = GetCategoryNames();
			ListBox listBox = formatList as ListBox;
			if (listBox != null)
			{
				listBox.BeginUpdate();
				listBox.Items.Clear();
				if (formats != null)
				{
					listBox.Items.AddRange(formats.ToArray());
					listBox.Text = GetFormatText();
				}
				listBox.EndUpdate();
			}
		}

		private string GetFormatText()
		{
			return formatTextBox.Text;
		}

		/// <summary>
		/// Validates after every assignment, so the error icon updates even for text set by code.
		/// </summary>
		private void SetFormatText(string text)
		{
			formatTextBox.Text = text;
			formatTextBinding.Validate();
		}

		private List<EnumListItem> BuildCategories()
		{
			// Capacity 10 matches the ten categories added below.
			categoryItems = new List<EnumListItem>(10);
			categoryItems.Add(new EnumListItem("All", NumberFormatCategory.All));
			categoryItems.Add(new EnumListItem("General", NumberFormatCategory.General));
			categoryItems.Add(new EnumListItem("Number", NumberFormatCategory.Number));
			categoryItems.Add(new EnumListItem("Currency", NumberFormatCategory.Currency));
			categoryItems.Add(new EnumListItem("Date", NumberFormatCategory.Date));
			categoryItems.Add(new EnumListItem("Time", NumberFormatCategory.Time));
			categoryItems.Add(new EnumListItem("Percentage", NumberFormatCategory.Percentage));
			categoryItems.Add(new EnumListItem("Fraction", NumberFormatCategory.Fraction));
			categoryItems.Add(new EnumListItem("Scientific", NumberFormatCategory.Scientific));
			categoryItems.Add(new EnumListItem("Text", NumberFormatCategory.Text));
			return categoryItems;
		}
	}
}
