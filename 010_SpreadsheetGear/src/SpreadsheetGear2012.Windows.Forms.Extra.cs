/*
 * Binds chart-type editing controls to the active chart. The base class enables its control only
 * while charts can be formatted. The nested editor pairs a category list box with a chart-type
 * selector. Setting commands refreshes the view from the model, which selects the category and
 * type that match the chart's current type. A change in the selector commits the value, which
 * builds and executes a command for the chosen type.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using SpreadsheetGear;
using SpreadsheetGear.Charts;
using SpreadsheetGear.Commands;

internal abstract class ChartTypeEditorBase : BindingBase
{
  internal ChartTypeEditorBase(PanelContext host, Control control) : base(host, control)
  {
  }

  internal ChartTypeEditorBase(PanelContext host, Control control, ErrorProvider errorProvider) : base(host, control, errorProvider)
  {
  }

  internal bool IsChartAvailable()
  {
    return this.GetActiveValidator().HasChart;
  }

  internal IChart Chart()
  {
    return this.GetActiveValidator().GetChart();
  }

  internal override void UpdateEnabledState()
  {
    // When no control is bound, nothing changes; otherwise the Enabled state follows
    // CanFormatCharts.
    if (this.GetBoundControl() != null)
    {
      this.GetBoundControl().Enabled = this.GetActiveValidator().CanFormatCharts;
    }
  }

  internal class ChartTypeListEditor : ChartTypeEditorBase
  {
    IChartTypeSelector selector;
    ListBox categoryList;
    ChartTypeFormatting.ChartTypeInfo commands;

    internal ChartTypeListEditor(PanelContext host, Control control, ListBox categoryList, IChartTypeSelector selector) : base(host, control)
    {
      this.categoryList = categoryList;
      this.selector = selector;
      SpreadsheetUiHelpers.ReplaceListItems(categoryList, SpreadsheetUiHelpers.ChartCategoryTexts(SpreadsheetUiHelpers.ChartTypeCategoryList));
      this.categoryList.SelectedIndexChanged += new EventHandler(this.OnCategoryChanged);
      ((AutoShapePickerBase<PickerItem>)this.selector).AddSelectionChangedHandler(new EventHandler(this.OnSelectorChanged));
    }

    /// <summary>
    /// Needs to be called before ApplyModel or WriteValue, because both read commands and it is
    /// null until it is set here.
    /// </summary>
    internal void SetCommands(ChartTypeFormatting.ChartTypeInfo commands)
    {
      this.commands = commands;
      this.RefreshFromModel();
    }

    internal override void ApplyModel()
    {
      this.ShowChartType(this.commands.ChartType);
    }

    /// <summary>
    /// The value argument is ignored and the type is read from the selector. Nothing happens if
    /// there is no selection. If the command fails, the model's current type is shown again under
    /// the category that is still in the list.
    /// </summary>
    internal override void WriteValue(object value)
    {
      if (this.selector.HasSelection())
      {
        ChartType chartType = this.selector.SelectedChartType();
        Command command = this.commands.CreateCommand(chartType);
        if (!base.ExecuteCommand(command))
        {
          this.ShowCategory(this.SelectedCategory(), this.commands.ChartType);
        }
      }
    }

    ChartCategory SelectedCategory()
    {
      return SpreadsheetUiHelpers.ParseChartCategory(this.categoryList.Text);
    }

    void ShowChartType(ChartType chartType)
    {
      ChartCategory category = SpreadsheetUiHelpers.ChartTypeCategoryOf(chartType);
      // A category with empty text has no entry in the list, so the list and selector are cleared
      // instead.
      if (SpreadsheetUiHelpers.ChartCategoryText(category).Length == 0)
      {
        this.categoryList.SelectedIndex = -1;
        this.selector.SetCategory(ChartCategory.None);
        this.selector.ClearChartType();
        return;
      }
      this.ShowCategory(category, chartType);
    }

    void ShowCategory(ChartCategory category, ChartType chartType)
    {
      this.categoryList.Text = SpreadsheetUiHelpers.ChartCategoryText(category);
      this.selector.SetCategory(category);
      this.selector.SetChartType(chartType);
    }

    void OnSelectorChanged(object sender, EventArgs e)
    {
      base.CommitValue(sender);
    }

    /// <summary>
    /// Only filters the selector's choices; no command runs until the selector itself reports a
    /// change.
    /// </summary>
    void OnCategoryChanged(object sender, EventArgs e)
    {
      this.selector.SetCategory(this.SelectedCategory());
    }
  }
}
