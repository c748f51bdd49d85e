/*
 * Ties the controls of the shape panels to the selected shapes in both directions. ApplyModel
 * fills a binder's controls from Shapes(), and shows mixed or missing values as empty boxes,
 * indeterminate checks or no checked radio button. When a control changes, its event goes to
 * OnControlChanged, which hands it to CommitValue. Each binder's WriteValue copies the control's
 * value into a local and passes a closure to Edit. Edit wraps the closure in a ShapeOptionsCommand
 * for ExecuteCommand, and redisplays the model when the command is not taken.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using SpreadsheetGear;
using SpreadsheetGear.Commands;
using SpreadsheetGear.Shapes;

/// <summary>
/// Changes the selected shapes through a command, so the change runs under the command manager
/// like every other edit of the shape panels.
/// </summary>
internal class ShapeOptionsCommand : Command
{
	internal delegate void ShapeEdit(IShapeRange shapes);

	private readonly IShapeRange shapes;
	private readonly string displayText;
	private readonly ShapeEdit edit;

	/// <summary>
	/// The workbook is taken from the shapes, so the range must not be null. Edit only builds this
	/// command after checking that.
	/// </summary>
	internal ShapeOptionsCommand(IShapeRange shapes, string displayText, ShapeEdit edit)
		: base(shapes.Sheet.Workbook)
	{
		this.shapes = shapes;
		this.displayText = displayText;
		this.edit = edit;
	}

	public override string DisplayText
	{
		get { return displayText; }
	}

	public override CommandUndoSupport UndoSupport
	{
		get { return CommandUndoSupport.None; }
	}

	/// <summary>
	/// Execute reports success whenever the edit returns. An exception thrown by the edit is not
	/// caught here.
	/// </summary>
	protected override bool Execute()
	{
		edit(shapes);
		return true;
	}
}

/// <summary>
/// The base of the shape panels' bindings: the selected shapes, and a command that edits them.
/// </summary>
internal abstract class ShapeBinding : BindingBase
{
	internal ShapeBinding(PanelContext host, Control control)
		: base(host, control)
	{
	}

	internal ShapeBinding(PanelContext host, Control control, ErrorProvider errorProvider)
		: base(host, control, errorProvider)
	{
	}

	/// <summary>
	/// The selected shapes; null without a shape selection.
	/// </summary>
	internal IShapeRange Shapes()
	{
		Validator validator = GetActiveValidator();
		// Shapes() returns null when the validator reports no shapes. Every caller checks for null
		// before using the range.
		return validator.HasShapes ? validator.GetShapeRange() : null;
	}

	internal override void UpdateEnabledState()
	{
		// A binding without a bound control changes nothing here.
		if (GetBoundControl() != null)
			GetBoundControl().Enabled = GetActiveValidator().CanFormatShapes;
	}

	/// <summary>
	/// A change the shapes do not take shows their values again.
	/// </summary>
	internal void Edit(string displayText, ShapeOptionsCommand.ShapeEdit edit)
	{
		IShapeRange shapes = Shapes();
		// Nothing is sent without a selection. A command that ExecuteCommand reports as not run
		// puts the model's values back into the controls.
		if (shapes != null && !ExecuteCommand(new ShapeOptionsCommand(shapes, displayText, edit)))
			RefreshFromModel();
	}

	internal void Apply()
	{
		RefreshFromModel();
	}

	internal void Refresh()
	{
		RefreshFromModel();
	}

	internal void OnControlChanged(object sender, EventArgs e)
	{
		RadioButton radioButton = sender as RadioButton;
		// Controls that are not radio buttons always commit. A radio button commits only when it
		// becomes checked, so a switch within a group writes once.
		if (radioButton == null || radioButton.Checked)
			CommitValue(sender);
	}

	/// <summary>
	/// Puts a number into an up-down box within its limits.
	/// </summary>
	internal static void SetNumber(NumericUpDown box, double value)
	{
		// The value is clamped to the box's range, so 500 in a 0 to 100 box shows 100. The cast to
		// decimal throws OverflowException for NaN or for doubles beyond decimal's range.
		box.Value = Math.Max(box.Minimum, Math.Min(box.Maximum, (decimal)value));
	}
}

/// <summary>
/// How the selected shapes move with the cells (move, move and size, free floating, in the order
/// of the radio buttons) and whether they print.
/// </summary>
internal class ShapePlacementBinder : ShapeBinding
{
	/// <summary>
	/// This array is indexed by a button's position in placementButtons. The second button, for
	/// example, maps to MoveAndSize.
	/// </summary>
	private static readonly SpreadsheetGear.Shapes.Placement[] Placements = new SpreadsheetGear.Shapes.Placement[] { SpreadsheetGear.Shapes.Placement.Move, SpreadsheetGear.Shapes.Placement.MoveAndSize, SpreadsheetGear.Shapes.Placement.FreeFloating };

	private List<RadioButton> placementButtons;
	private CheckBox printObjectCheckBox;

	internal ShapePlacementBinder(PanelContext host, Control control, List<RadioButton> placementButtons, CheckBox printObjectCheckBox)
		: base(host, control)
	{
		this.placementButtons = placementButtons;
		this.printObjectCheckBox = printObjectCheckBox;
		foreach (RadioButton button in placementButtons)
			button.CheckedChanged += new EventHandler(OnControlChanged);
		printObjectCheckBox.CheckStateChanged += new EventHandler(OnControlChanged);
	}

	internal override void ApplyModel()
	{
		IShapeRange shapes = Shapes();
		for (int i = 0; i < placementButtons.Count; i++)
			placementButtons[i].Checked = shapes != null && shapes.PlacementDefined && shapes.Placement == Placements[i];
		// The arguments are whether the shapes print, and whether that value is shared. Sharing is
		// taken as true when nothing is selected.
		SpreadsheetUiHelpers.ApplyCheckBoxState(printObjectCheckBox, shapes != null && shapes.PrintObject, shapes == null || shapes.PrintObjectDefined, true);
	}

	internal override void WriteValue(object control)
	{
		// IndexOf returns -1 for the check box, because the as-cast gives null and null is never
		// in the list.
		int index = placementButtons.IndexOf(control as RadioButton);
		if (index >= 0)
		{
			SpreadsheetGear.Shapes.Placement placement = Placements[index];
			// The placement is copied to a local first, so the command applies the value chosen
			// when the change was made.
			Edit("Placement", delegate(IShapeRange shapes) { shapes.Placement = placement; });
		}
		else if (control == printObjectCheckBox && printObjectCheckBox.CheckState != CheckState.Indeterminate)
		{
			bool print = printObjectCheckBox.Checked;
			Edit("Print Object", delegate(IShapeRange shapes) { shapes.PrintObject = print; });
		}
	}
}

/// <summary>
/// The width and height of the selected shapes, in points.
/// </summary>
internal class ShapeSizeBinder : ShapeBinding
{
	private NumericUpDown widthBox;
	private NumericUpDown heightBox;

	internal ShapeSizeBinder(PanelContext host, Control control, ErrorProvider errorProvider, NumericUpDown widthBox, NumericUpDown heightBox)
		: base(host, control, errorProvider)
	{
		this.widthBox = widthBox;
		this.heightBox = heightBox;
		widthBox.ValueChanged += new EventHandler(OnControlChanged);
		heightBox.ValueChanged += new EventHandler(OnControlChanged);
	}

	/// <summary>
	/// A size the shapes do not share leaves its box empty.
	/// </summary>
	internal override void ApplyModel()
	{
		IShapeRange shapes = Shapes();
		// A width the shapes do not share clears the box's text rather than setting a number.
		if (shapes != null && shapes.WidthDefined)
			SetNumber(widthBox, shapes.Width);
		else
			widthBox.Text = string.Empty;
		if (shapes != null && shapes.HeightDefined)
			SetNumber(heightBox, shapes.Height);
		else
			heightBox.Text = string.Empty;
	}

	internal override void WriteValue(object control)
	{
		if (control == widthBox)
		{
			// The box holds a decimal, which is converted to double for the shape range.
			double width = (double)widthBox.Value;
			Edit("Width", delegate(IShapeRange shapes) { shapes.Width = width; });
		}
		else if (control == heightBox)
		{
			double height = (double)heightBox.Value;
			Edit("Height", delegate(IShapeRange shapes) { shapes.Height = height; });
		}
	}
}

/// <summary>
/// Whether the selected shapes, and the text of text shapes, are locked when the sheet is
/// protected.
/// </summary>
internal class ShapeProtectionController : ShapeBinding
{
	private CheckBox lockedCheckBox;
	private CheckBox lockTextCheckBox;

	internal ShapeProtectionController(PanelContext host, Control control, CheckBox lockedCheckBox, CheckBox lockTextCheckBox)
		: base(host, control)
	{
		this.lockedCheckBox = lockedCheckBox;
		this.lockTextCheckBox = lockTextCheckBox;
		lockedCheckBox.CheckStateChanged += new EventHandler(OnControlChanged);
		lockTextCheckBox.CheckStateChanged += new EventHandler(OnControlChanged);
	}

	/// <summary>
	/// Lock text applies to shapes with text only.
	/// </summary>
	internal override void ApplyModel()
	{
		IShapeRange shapes = Shapes();
		SpreadsheetUiHelpers.ApplyCheckBoxState(lockedCheckBox, shapes != null && shapes.Locked, shapes == null || shapes.LockedDefined, true);
		ITextFrame text = shapes == null ? null : shapes.TextFrame;
		// The lock text box is enabled only when the selection has a text frame. Without one it is
		// shown unchecked.
		SpreadsheetUiHelpers.ApplyCheckBoxState(lockTextCheckBox, text != null && text.LockText, text == null || text.LockTextDefined, text != null);
	}

	internal override void WriteValue(object control)
	{
		CheckBox checkBox = (CheckBox)control;
		// An indeterminate state means the shapes differ, so nothing is written.
		if (checkBox.CheckState == CheckState.Indeterminate)
			return;
		bool value = checkBox.Checked;
		if (control == lockedCheckBox)
			Edit("Lock Shape", delegate(IShapeRange shapes) { shapes.Locked = value; });
		else if (control == lockTextCheckBox)
			Edit("Lock Text", delegate(IShapeRange shapes) { shapes.TextFrame.LockText = value; });
	}
}

/// <summary>
/// The properties of the selected form control: its text, cell link, input range and drop-down
/// lines, its scroll values, and its checked state (unchecked, checked, mixed as 0, 1, 2, in the
/// order of the radio buttons).
/// </summary>
internal class ShapeRangeController : ShapeBinding
{
	private TextBox textBox;
	private TextBox linkedCellBox;
	private TextBox listFillRangeBox;
	private TextBox dropDownLinesBox;
	private NumericUpDown minimumBox;
	private NumericUpDown maximumBox;
	private NumericUpDown smallChangeBox;
	private NumericUpDown largeChangeBox;
	private List<RadioButton> checkedButtons;

	internal ShapeRangeController(PanelContext host, Control control, ErrorProvider errorProvider, TextBox textBox, TextBox linkedCellBox, TextBox listFillRangeBox, TextBox dropDownLinesBox,
		NumericUpDown minimumBox, NumericUpDown maximumBox, NumericUpDown smallChangeBox, NumericUpDown largeChangeBox, List<RadioButton> checkedButtons)
		: base(host, control, errorProvider)
	{
		this.textBox = textBox;
		this.linkedCellBox = linkedCellBox;
		this.listFillRangeBox = listFillRangeBox;
		this.dropDownLinesBox = dropDownLinesBox;
		this.minimumBox = minimumBox;
		this.maximumBox = maximumBox;
		this.smallChangeBox = smallChangeBox;
		this.largeChangeBox = largeChangeBox;
		this.checkedButtons = checkedButtons;
		foreach (TextBox box in new TextBox[] { textBox, linkedCellBox, listFillRangeBox, dropDownLinesBox })
			box.Validated += new EventHandler(OnControlChanged);
		foreach (NumericUpDown box in new NumericUpDown[] { minimumBox, maximumBox, smallChangeBox, largeChangeBox })
			box.ValueChanged += new EventHandler(OnControlChanged);
		foreach (RadioButton button in checkedButtons)
			button.CheckedChanged += new EventHandler(OnControlChanged);
	}

	/// <summary>
	/// The first selected shape's control; null when it is no form control.
	/// </summary>
	private IControlFormat ControlFormat()
	{
		IShapeRange shapes = Shapes();
		// Only the first selected shape is read. An empty range gives null, just as no selection
		// does.
		return shapes == null || shapes.Count == 0 ? null : shapes[0].ControlFormat;
	}

	internal override void ApplyModel()
	{
		IControlFormat control = ControlFormat();
		// When there is no form control, the controls keep whatever values they showed before.
		if (control == null)
			return;
		// A shape without a text frame shows an empty text box.
		ITextFrame text = Shapes()[0].TextFrame;
		textBox.Text = text == null ? string.Empty : text.Characters.Text;
		linkedCellBox.Text = control.LinkedCell;
		listFillRangeBox.Text = control.ListFillRange;
		// The number is formatted with the current culture, matching the parse in WriteValue.
		dropDownLinesBox.Text = control.DropDownLines.ToString(CultureInfo.CurrentCulture);
		SetNumber(minimumBox, control.Min);
		SetNumber(maximumBox, control.Max);
		SetNumber(smallChangeBox, control.SmallChange);
		SetNumber(largeChangeBox, control.LargeChange);
		int state = (int)control.Value;
		for (int i = 0; i < checkedButtons.Count; i++)
			checkedButtons[i].Checked = i == (state == 1 || state == 2 ? state : 0);
	}

	internal override void WriteValue(object control)
	{
		// Without a form control in the selection, no change is written.
		if (ControlFormat() == null)
			return;
		if (control == textBox)
		{
			string value = textBox.Text;
			Edit("Control Text", delegate(IShapeRange shapes) { shapes[0].TextFrame.Characters.Text = value; });
		}
		else if (control == linkedCellBox)
		{
			// An empty box is sent as null rather than as an empty string.
			string value = linkedCellBox.Text.Length == 0 ? null : linkedCellBox.Text;
			Edit("Cell Link", delegate(IShapeRange shapes) { shapes[0].ControlFormat.LinkedCell = value; });
		}
		else if (control == listFillRangeBox)
		{
			string value = listFillRangeBox.Text.Length == 0 ? null : listFillRangeBox.Text;
			Edit("Input Range", delegate(IShapeRange shapes) { shapes[0].ControlFormat.ListFillRange = value; });
		}
		else if (control == dropDownLinesBox)
		{
			int lines;
			// Text that is not a whole number, or a number below 1 such as "0", is reported and
			// the stored value is shown again.
			if (!int.TryParse(dropDownLinesBox.Text, NumberStyles.Integer, CultureInfo.CurrentCulture, out lines) || lines < 1)
			{
				GetHost().ReportError(new ArgumentException("Drop down lines must be a whole number of at least 1."));
				RefreshFromModel();
				return;
			}
			Edit("Drop Down Lines", delegate(IShapeRange shapes) { shapes[0].ControlFormat.DropDownLines = lines; });
		}
		else if (control is NumericUpDown)
		{
			double value = (double)((NumericUpDown)control).Value;
			if (control == minimumBox)
				Edit("Minimum", delegate(IShapeRange shapes) { shapes[0].ControlFormat.Min = value; });
			else if (control == maximumBox)
				Edit("Maximum", delegate(IShapeRange shapes) { shapes[0].ControlFormat.Max = value; });
			else if (control == smallChangeBox)
				Edit("Incremental Change", delegate(IShapeRange shapes) { shapes[0].ControlFormat.SmallChange = value; });
			else
				Edit("Page Change", delegate(IShapeRange shapes) { shapes[0].ControlFormat.LargeChange = value; });
		}
		else
		{
			// The button's position is written as the value, so the buttons must stay in the order
			// unchecked, checked, mixed.
			int state = checkedButtons.IndexOf((RadioButton)control);
			Edit("Value", delegate(IShapeRange shapes) { shapes[0].ControlFormat.Value = state; });
		}
	}
}
