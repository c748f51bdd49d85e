using System;
using System.Drawing;
using System.Windows.Forms;
using SpreadsheetGear;
using SpreadsheetGear.Commands;
using SpreadsheetGear.Shapes;

/// <summary>
/// Grid of the twelve auto shapes of one category.
/// </summary>
internal class AutoShapePicker : AutoShapePickerBase<AutoShapeItem>
{
	private AutoShapeItemSource source;

	public AutoShapePicker()
	{
	}

	internal override DrawableGroup<AutoShapeItem> CreateItemSource()
	{
		return source = new AutoShapeItemSource();
	}

	protected override Size DefaultSize
	{
		get { return AutoShapeItemSource.PickerSize; }
	}

	internal void SetCategory(AutoShapeCategory category)
	{
		source.SetCategory(category);
		RefreshAll();
	}

	/// <summary>
	/// The shape type of the selected item; Mixed when nothing is selected.
	/// </summary>
	internal AutoShapeType SelectedAutoShapeType
	{
		get
		{
			AutoShapeItem item = GetSelectedItem();
			return item == null ? AutoShapeType.Mixed : item.GetShapeType();
		}
	}

	internal void SetSelectedAutoShapeType(AutoShapeType type)
	{
		SelectWhere(delegate(AutoShapeItem item) { return item.GetShapeType() == type; });
	}
}

/// <summary>
/// Shows the auto shape type of the selected shapes in a picker, and gives them the type picked.
/// </summary>
internal class AutoShapePickerBinder : BindingBase
{
	private AutoShapePicker picker;

	internal AutoShapePickerBinder(PanelContext host, Control control, AutoShapePicker picker)
		: base(host, control)
	{
		this.picker = picker;
		picker.AddSelectionChangedHandler(new EventHandler(OnPickerChanged));
	}

	internal override void UpdateEnabledState()
	{
		picker.Enabled = GetActiveValidator().CanFormatShapes;
	}

	internal override void ApplyModel()
	{
		IShapeRange shapes = GetActiveValidator().HasShapes ? GetActiveValidator().GetShapeRange() : null;
		if (shapes != null && shapes.AutoShapeTypeDefined)
			picker.SetSelectedAutoShapeType(shapes.AutoShapeType);
		else
			picker.DeselectAll();
	}

	internal override void WriteValue(object control)
	{
		AutoShapeType type = picker.SelectedAutoShapeType;
		if (type != AutoShapeType.Mixed && GetActiveValidator().HasShapes)
		{
			if (!ExecuteCommand(new AutoShapeTypeCommand(GetWorkbook(), GetActiveValidator().GetShapeRange(), type)))
				RefreshFromModel();
		}
	}

	private void OnPickerChanged(object sender, EventArgs e)
	{
		CommitValue(sender);
	}

	/// <summary>
	/// Gives the shapes another auto shape type.
	/// </summary>
	private class AutoShapeTypeCommand : Command
	{
		private IShapeRange shapes;
		private AutoShapeType type;

		internal AutoShapeTypeCommand(IWorkbook workbook, IShapeRange shapes, AutoShapeType type)
			: base(workbook)
		{
			this.shapes = shapes;
			this.type = type;
		}

		public override string DisplayText
		{
			get { return "Change Shape"; }
		}

		protected override bool Execute()
		{
			shapes.AutoShapeType = type;
			return true;
		}
	}
}
