using System;
using System.Drawing;
using System.Windows.Forms;
using SpreadsheetGear.Charts;

/// <summary>
/// The subtype buttons of one chart type group, as a control; its size follows the group.
/// </summary>
internal class ChartTypePicker : AutoShapePickerBase<PickerItem>
{
	private ChartTypePicker2 grid;

	public ChartTypePicker()
	{
	}

	internal override DrawableGroup<PickerItem> CreateItemSource()
	{
		return grid = new ChartTypePicker2();
	}

	/// <summary>
	/// The grid of the current group (made by the base constructor, before this class's own).
	/// </summary>
	protected override Size DefaultSize
	{
		get { return grid == null ? Size.Empty : grid.GridSize; }
	}

	internal LayoutKind GetGroup()
	{
		return grid.Group;
	}

	/// <summary>
	/// Shows the subtypes of another group, with none selected.
	/// </summary>
	internal void SetGroup(LayoutKind group)
	{
		if (grid.Group == group)
			return;
		grid.Group = group;
		Size = grid.GridSize;
		RefreshAll();
	}

	internal bool GetChartType(out ChartType chartType)
	{
		PickerItem item = GetSelectedItem();
		chartType = item == null ? ChartType.ColumnClustered : item.GetChartType();
		return item != null;
	}

	internal void SetChartType(ChartType chartType)
	{
		SelectWhere(delegate(PickerItem item) { return item.GetChartType() == chartType; });
	}
}

/// <summary>
/// Binds a list of chart type groups and the subtype picker to a chart's or a series' chart type:
/// the list shows the group of the type, the picker its subtype, and picking a subtype changes
/// the type through the command of the chart type model.
/// </summary>
internal class ChartTypeController : BindingBase
{
	private static readonly string[] GroupNames = new string[] { "Column", "Line", "Pie", "Bar", "Area", "XY (Scatter)", "Stock", "Bubble", "Radar" };
	private static readonly LayoutKind[] Groups = new LayoutKind[] { LayoutKind.Value1, LayoutKind.Value2, LayoutKind.Value3, LayoutKind.Value4, LayoutKind.Value5, LayoutKind.Value6, LayoutKind.Value7, LayoutKind.Value10, LayoutKind.Value11 };

	private ListBox groupList;
	private ChartTypePicker picker;
	private ChartTypeFormatting.ChartTypeInfo model;

	internal ChartTypeController(PanelContext host, Control control, ListBox groupList, ChartTypePicker picker)
		: base(host, control)
	{
		this.groupList = groupList;
		this.picker = picker;
		groupList.Items.AddRange(GroupNames);
		groupList.SelectedIndexChanged += new EventHandler(OnGroupChanged);
		picker.AddSelectionChangedHandler(new EventHandler(OnTypeChanged));
	}

	internal void Initialize(ChartTypeFormatting.ChartTypeInfo chartType)
	{
		model = chartType;
		RefreshFromModel();
	}

	internal override void UpdateEnabledState()
	{
		if (GetBoundControl() != null)
			GetBoundControl().Enabled = model != null && model.Validator.CanFormatCharts;
	}

	internal override void ApplyModel()
	{
		ChartType chartType = model.ChartType;
		int group = GroupOf(chartType);
		groupList.SelectedIndex = group;
		if (group >= 0)
		{
			picker.SetGroup(Groups[group]);
			picker.SetChartType(chartType);
		}
		else
			picker.DeselectAll();
	}

	/// <summary>
	/// A new group shows its subtypes and applies its first one; a subtype applies itself.
	/// </summary>
	internal override void WriteValue(object control)
	{
		if (control == groupList)
		{
			if (groupList.SelectedIndex < 0)
				return;
			picker.SetGroup(Groups[groupList.SelectedIndex]);
			picker.SelectWhere(delegate(PickerItem item) { return item.GetIndex() == 0; });
			return;
		}
		ChartType chartType;
		if (picker.GetChartType(out chartType) && chartType != model.ChartType)
		{
			if (!ExecuteCommand(model.CreateCommand(chartType)))
				RefreshFromModel();
		}
	}

	/// <summary>
	/// The list index of the group holding the type; -1 for a type no group offers.
	/// </summary>
	private static int GroupOf(ChartType chartType)
	{
		ChartTypePicker2 grid = new ChartTypePicker2();
		for (int g = 0; g < Groups.Length; g++)
		{
			grid.Group = Groups[g];
			for (int i = 0; i < grid.ItemCount; i++)
				if (grid.ChartTypeAt(i) == chartType)
					return g;
		}
		return -1;
	}

	private void OnGroupChanged(object sender, EventArgs e)
	{
		CommitValue(sender);
	}

	private void OnTypeChanged(object sender, EventArgs e)
	{
		CommitValue(sender);
	}
}
