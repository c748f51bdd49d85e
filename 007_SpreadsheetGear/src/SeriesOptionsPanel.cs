/*
 * Shows the options for one chart series and its chart group, and turns each control change into a
 * chart command. SetSeries stores the series and then calls Commit. ApplyChangesCore copies the
 * series, chart-group and chart values into the controls, then UpdateControls hides the sections
 * the current group does not support. In the other direction, the event handlers pass the sending
 * control to HandleChange, and ApplyValue maps that control to one setter on a command. All chart
 * access starts from casting _series to ChartSeriesView, so _series must be that type before
 * either path runs.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using SpreadsheetGear.Charts;
using SpreadsheetGear.Commands;

/// <summary>
/// A designer-built panel whose controls mirror chart state. Controls are read or written only
/// through ApplyChangesCore, ApplyValue and UpdateControls.
/// </summary>
internal class SeriesOptionsPanel : OptionsPanelBase
{
   /// <summary>
   /// The series being edited. It is null until SetSeries runs, and the Chart, ChartGroup and
   /// Adapter properties all dereference it.
   /// </summary>
   ISeries _series;

   #region Initialization

   /// <summary>
   /// Parameterless constructor needed for designer support (Not Used).
   /// </summary>
   public SeriesOptionsPanel() : this(null)
   {
   }

   /// <summary>
   /// The track bar ranges are set after InitializeComponent because the TrackBar instances exist
   /// only after that call. ApplyChangesCore depends on these ranges when it assigns Value.
   /// </summary>
   internal SeriesOptionsPanel(PanelContext context) : base(context)
   {
      InitializeComponent();
      // Overlap runs from -100 to 100, so its span is 200 and InitializeTrackBar gives it a tick
      // every 10 units.
      InitializeTrackBar(trackBarOverlap, -100, 100);
      InitializeTrackBar(trackBarGapWidth, 0, 500);
      InitializeTrackBar(trackBarGapDepth, 0, 500);
      InitializeTrackBar(trackBarFirstSliceAngle, 0, 360);
      InitializeTrackBar(trackBarExplosion, 0, 400);
      // The doughnut hole size range starts at 10, not 0. ApplyChangesCore raises smaller model
      // values up to this minimum.
      InitializeTrackBar(trackBarDoughnutHoleSize, 10, 90);
      InitializeTrackBar(trackBarBubbleScale, 0, 300);
   }
   #endregion

   #region Overrides

   /// <summary>
   /// The whole panel is enabled or disabled together, following the validator's CanFormatCharts
   /// flag.
   /// </summary>
   internal override void RefreshEnabled()
   {
      Enabled = GetValidator().CanFormatCharts;
   }

   internal void SetSeries(ISeries series)
   {
      // The field is assigned before Commit, so anything Commit triggers already sees the new
      // series.
      _series = series;
      Commit();
   }

   /// <summary>
   /// Copies the model into the controls. The axis group and bubble size come from the series and
   /// the chart group, while the gap depth comes from the chart itself.
   /// </summary>
   internal override void ApplyChangesCore()
   {
      // Only Primary and Secondary are matched. Any other value leaves both radio buttons as they
      // were.
      switch (_series.AxisGroup)
      {
         case AxisGroup.Primary:
            radioButtonAxisGroupPrimary.Checked = true;
            break;
         case AxisGroup.Secondary:
            radioButtonAxisGroupSecondary.Checked = true;
            break;
      }

      IChart chart = Chart;
      IChartGroup chartGroup = ChartGroup;

      // As with the axis group, only Area and Width are handled. Other values leave the bubble
      // size buttons unchanged.
      switch (chartGroup.SizeRepresents)
      {
         case SizeRepresents.Area:
            radioButtonBubbleSizeArea.Checked = true;
            break;
         case SizeRepresents.Width:
            radioButtonBubbleSizeWidth.Checked = true;
            break;
      }

      checkBoxBubbleShowNegative.Checked = chartGroup.ShowNegativeBubbles;
      checkBoxDropLines.Checked = chartGroup.HasDropLines;
      checkBoxHighLowLines.Checked = chartGroup.HasHiLoLines;
      checkBoxUpDownBars.Checked = chartGroup.HasUpDownBars;
      checkBoxRadarAxisLabels.Checked = chartGroup.HasRadarAxisLabels;
      checkBoxVaryByCategories.Checked = chartGroup.VaryByCategories;
      checkBoxSmooth.Checked = _series.Smooth;

      // TrackBar.Value throws ArgumentOutOfRangeException outside Minimum to Maximum, and the
      // casts to int truncate. Only explosion and doughnut hole size are clamped: an explosion of
      // 500 becomes 400, and a hole size of 5 becomes 10. The other bars take the model value as
      // is, so that value must already fall in the constructor's range.
      trackBarOverlap.Value = (int)chartGroup.Overlap;
      trackBarGapWidth.Value = (int)chartGroup.GapWidth;
      trackBarGapDepth.Value = (int)chart.GapDepth;
      trackBarFirstSliceAngle.Value = (int)chartGroup.FirstSliceAngle;
      trackBarExplosion.Value = (int)Math.Min(_series.Explosion, trackBarExplosion.Maximum);
      trackBarDoughnutHoleSize.Value = (int)Math.Max(chartGroup.DoughnutHoleSize, trackBarDoughnutHoleSize.Minimum);
      trackBarBubbleScale.Value = (int)chartGroup.BubbleScale;

      // Runs after the values are loaded, so section visibility matches the chart group that was
      // just read.
      UpdateControls();
   }

   /// <summary>
   /// The sender's identity selects a single property. Each branch builds a new command, sets one
   /// value and executes it. Chart-group options use ChartGroupOptionsCommand, while explosion and
   /// smoothing use SeriesOptionsCommand on the chart and series.
   /// </summary>
   internal override void ApplyValue(object control)
   {
      if (control == radioButtonAxisGroupPrimary || control == radioButtonAxisGroupSecondary)
      {
         AxisGroup axisGroup;
         // Both axis radio buttons lead here. Only the Primary button's Checked state is read, so
         // Secondary is assumed whenever Primary is unchecked.
         if (radioButtonAxisGroupPrimary.Checked)
            axisGroup = AxisGroup.Primary;
         else
            axisGroup = AxisGroup.Secondary;
         ChartCommand.SeriesAxisGroupCommand command = new ChartCommand.SeriesAxisGroupCommand(Chart, _series, axisGroup);
         // This is the only branch that checks the result of ExecuteCommand. When it returns
         // false, Commit is called. All other branches ignore the result.
         if (!ExecuteCommand(command))
            Commit();
         return;
      }

      if (control == trackBarOverlap)
      {
         ChartCommand.ChartGroupOptionsCommand command = new ChartCommand.ChartGroupOptionsCommand(ChartGroup);
         command.SetOverlap(trackBarOverlap.Value);
         ExecuteCommand(command);
         return;
      }

      if (control == trackBarGapWidth)
      {
         ChartCommand.ChartGroupOptionsCommand command = new ChartCommand.ChartGroupOptionsCommand(ChartGroup);
         command.SetGapWidth(trackBarGapWidth.Value);
         ExecuteCommand(command);
         return;
      }

      // Gap depth is read from the chart in ApplyChangesCore but written here through the
      // chart-group command.
      if (control == trackBarGapDepth)
      {
         ChartCommand.ChartGroupOptionsCommand command = new ChartCommand.ChartGroupOptionsCommand(ChartGroup);
         command.SetGapDepth(trackBarGapDepth.Value);
         ExecuteCommand(command);
         return;
      }

      if (control == trackBarFirstSliceAngle)
      {
         ChartCommand.ChartGroupOptionsCommand command = new ChartCommand.ChartGroupOptionsCommand(ChartGroup);
         command.SetFirstSliceAngle(trackBarFirstSliceAngle.Value);
         ExecuteCommand(command);
         return;
      }

      if (control == trackBarExplosion)
      {
         ChartCommand.SeriesOptionsCommand command = new ChartCommand.SeriesOptionsCommand(Chart, _series);
         command.SetExplosion(trackBarExplosion.Value);
         ExecuteCommand(command);
         return;
      }

      if (control == trackBarDoughnutHoleSize)
      {
         ChartCommand.ChartGroupOptionsCommand command = new ChartCommand.ChartGroupOptionsCommand(ChartGroup);
         command.SetDoughnutHoleSize(trackBarDoughnutHoleSize.Value);
         ExecuteCommand(command);
         return;
      }

      if (control == checkBoxDropLines)
      {
         ChartCommand.ChartGroupOptionsCommand command = new ChartCommand.ChartGroupOptionsCommand(ChartGroup);
         command.SetHasDropLines(checkBoxDropLines.Checked);
         ExecuteCommand(command);
         return;
      }

      if (control == checkBoxHighLowLines)
      {
         ChartCommand.ChartGroupOptionsCommand command = new ChartCommand.ChartGroupOptionsCommand(ChartGroup);
         command.SetHasHiLoLines(checkBoxHighLowLines.Checked);
         ExecuteCommand(command);
         return;
      }

      if (control == checkBoxUpDownBars)
      {
         ChartCommand.ChartGroupOptionsCommand command = new ChartCommand.ChartGroupOptionsCommand(ChartGroup);
         command.SetHasUpDownBars(checkBoxUpDownBars.Checked);
         ExecuteCommand(command);
         return;
      }

      if (control == checkBoxRadarAxisLabels)
      {
         ChartCommand.ChartGroupOptionsCommand command = new ChartCommand.ChartGroupOptionsCommand(ChartGroup);
         command.SetHasRadarAxisLabels(checkBoxRadarAxisLabels.Checked);
         ExecuteCommand(command);
         return;
      }

      if (control == checkBoxVaryByCategories)
      {
         ChartCommand.ChartGroupOptionsCommand command = new ChartCommand.ChartGroupOptionsCommand(ChartGroup);
         command.SetVaryByCategories(checkBoxVaryByCategories.Checked);
         ExecuteCommand(command);
         return;
      }

      if (control == checkBoxBubbleShowNegative)
      {
         ChartCommand.ChartGroupOptionsCommand command = new ChartCommand.ChartGroupOptionsCommand(ChartGroup);
         command.SetShowNegativeBubbles(checkBoxBubbleShowNegative.Checked);
         ExecuteCommand(command);
         return;
      }

      // The two bubble size radio buttons share this branch. Width is chosen whenever Area is
      // unchecked.
      if (control == radioButtonBubbleSizeArea || control == radioButtonBubbleSizeWidth)
      {
         SizeRepresents sizeRepresents;
         if (radioButtonBubbleSizeArea.Checked)
            sizeRepresents = SizeRepresents.Area;
         else
            sizeRepresents = SizeRepresents.Width;
         ChartCommand.ChartGroupOptionsCommand command = new ChartCommand.ChartGroupOptionsCommand(ChartGroup);
         command.SetSizeRepresents(sizeRepresents);
         ExecuteCommand(command);
         return;
      }

      if (control == trackBarBubbleScale)
      {
         ChartCommand.ChartGroupOptionsCommand command = new ChartCommand.ChartGroupOptionsCommand(ChartGroup);
         command.SetBubbleScale(trackBarBubbleScale.Value);
         ExecuteCommand(command);
         return;
      }

      // This is the last branch, so it needs no return. A control that matches no branch has no
      // effect.
      if (control == checkBoxSmooth)
      {
         ChartCommand.SeriesOptionsCommand command = new ChartCommand.SeriesOptionsCommand(Chart, _series);
         command.SetSmooth(checkBoxSmooth.Checked);
         ExecuteCommand(command);
      }
   }

   internal override string GetTitle()
   {
      return "Select series options";
   }

   /// <summary>
   /// Chart, ChartGroup and ChartGroupImpl form a chain that starts at Adapter. Every access
   /// repeats the cast and calls GetChartGroup again.
   /// </summary>
   private IChart Chart
   {
      get { return ChartGroup.Chart; }
   }

   private IChartGroup ChartGroup
   {
      get { return ChartGroupImpl; }
   }

   private Series2 ChartGroupImpl
   {
      get { return Adapter.GetChartGroup(); }
   }

   private ChartSeriesView Adapter
   {
      // Throws InvalidCastException if the series is not a ChartSeriesView. Chart and ChartGroup
      // both depend on this cast.
      get { return (ChartSeriesView)_series; }
   }
   
   /// <summary>
   /// The tick spacing is the absolute span divided by 20, using integer division. Gap width gives
   /// 500/20 = 25, first slice angle gives 360/20 = 18, and doughnut hole gives 80/20 = 4.
   /// LargeChange is set to the same step, so a page move jumps one tick. SmallChange is fixed at
   /// 1.
   /// </summary>
   private void InitializeTrackBar(TrackBar trackBar, int min, int max)
   {
      trackBar.Minimum = min;
      trackBar.Maximum = max;
      int tickFrequency = ArrayHelper.SafeAbs(max - min) / 20;
      trackBar.TickFrequency = tickFrequency;
      trackBar.LargeChange = tickFrequency;
      trackBar.SmallChange = 1;
   }

   private void UpdateControls()
   {
      // Layout is suspended while many panels change visibility and is resumed at the end, so the
      // table lays itself out once.
      tableLayoutPanelMain.SuspendLayout();

      Series2 chartGroup = ChartGroupImpl;

      Features supports;
      Behaviors seriesSettingsSupports;
      // Fills two flag sets, one for the chart group and one for series settings. Each section
      // below is shown only when its bit is set.
      SpreadsheetUiHelpers.GetChartGroupSupports(_series, out supports, out seriesSettingsSupports);

      tableLayoutPanelOverlap.Visible = (supports & Features.Flag15) != 0;
      tableLayoutPanelGapWidth.Visible = (supports & Features.Flag9) != 0;
      tableLayoutPanelGapDepth.Visible = (supports & Features.Flag8) != 0;
      tableLayoutPanelFirstSliceAngle.Visible = (supports & Features.Flag7) != 0;

      tableLayoutPanelExplosion.Visible = (seriesSettingsSupports & Behaviors.Flag5) != 0;

      tableLayoutPanelDoughnutHoleSize.Visible = (supports & Features.Flag12) != 0;
      tableLayoutPanelBubbleOptions.Visible = (supports & Features.Flag4) != 0;
      tableLayoutPanelRadar.Visible = (supports & Features.Flag16) != 0;

      bool hasDropLines = (supports & Features.Flag6) != 0;
      bool hasHighLowLines = (supports & Features.Flag11) != 0;
      bool hasUpDownBars = (supports & Features.UpDownBars) != 0;
      // Vary colors also needs the chart group to be a pie, beyond the feature bit.
      bool hasVaryColors = (supports & Features.VaryColors) != 0 && chartGroup.IsPie();

      bool hasCategorySmooth = (seriesSettingsSupports & Behaviors.Flag10) != 0;

      // A parent section is shown when at least one of its check boxes is visible, so no empty
      // header is left behind.
      tableLayoutPanelStock.Visible = hasDropLines || hasHighLowLines || hasUpDownBars;
      checkBoxDropLines.Visible = hasDropLines;
      checkBoxHighLowLines.Visible = hasHighLowLines;
      checkBoxUpDownBars.Visible = hasUpDownBars;
      tableLayoutPanelEffects.Visible = hasCategorySmooth || hasVaryColors;
      checkBoxSmooth.Visible = hasCategorySmooth;
      checkBoxVaryByCategories.Visible = hasVaryColors;

      tableLayoutPanelMain.ResumeLayout();
   }

   #endregion

   #region Event Handlers

   /// <summary>
   /// This handler is attached to ValueChanged rather than Scroll, so assignments made in
   /// ApplyChangesCore also reach HandleChange.
   /// </summary>
   private void OnTrackBarScroll(object sender, EventArgs e)
   {
      HandleChange(sender);
   }
   
   /// <summary>
   /// CheckedChanged fires on the button being cleared as well as the one being set. Passing on
   /// only the checked button makes one switch produce one HandleChange call.
   /// </summary>
   private void OnTrackBarScrollEvenOnChecked(object sender, EventArgs e)
   {
      if (((RadioButton)sender).Checked)
         HandleChange(sender);
   }

   /// <summary>
   /// Every check box in the panel is attached to this handler.
   /// </summary>
   private void OnCheckBoxCheckedChanged(object sender, EventArgs e)
   {
      HandleChange(sender);
   }
   #endregion

   #region Member Variables

   #region dispose member variables

   /// <summary> 
   /// Clean up any resources being used.
   /// </summary>
   protected override void Dispose( bool disposing )
   {
      // Disposes the designer container only on an explicit dispose, then defers to the base
      // class.
      if(disposing && ( components != null ) )
      {
         components.Dispose();
      }
      base.Dispose(disposing);
   }

   #endregion dispose member variables

   #region component member variables

   #region component instance member variables

   /// <summary> 
   /// Required designer variable.
   /// </summary>
   private System.ComponentModel.IContainer components = null;

   #endregion component instance member variables

   #region designer instance member variables

   /// <summary>
   /// The main table has one column and 11 rows. From top to bottom they hold axis group, overlap,
   /// gap width, gap depth, first slice angle, explosion, doughnut hole, bubble, radar, stock and
   /// effects sections. UpdateControls toggles all of these sections except the axis group.
   /// </summary>
   private TableLayoutPanel tableLayoutPanelMain;
   private TableLayoutPanel tableLayoutPanelAxisGroupOptions;
   private RadioButton radioButtonAxisGroupSecondary;
   private RadioButton radioButtonAxisGroupPrimary;
   private TableLayoutPanel tableLayoutPanelAxisGroup;
   private LineLabel lineLabelAxisGroup;
   private TableLayoutPanel tableLayoutPanelOverlap;
   private LineLabel lineLabelOverlap;
   private TrackBar trackBarOverlap;
   private TableLayoutPanel tableLayoutPanelBubbleOptions;
   private LineLabel lineLabelBubbleSize;
   private TableLayoutPanel tableLayoutPanelBubbleSize;
   private RadioButton radioButtonBubbleSizeArea;
   private LineLabel lineLabelBubbleScale;
   private TrackBar trackBarBubbleScale;
   private TableLayoutPanel tableLayoutPanelDoughnutHoleSize;
   private LineLabel lineLabelDoughnutHoleSize;
   private TrackBar trackBarDoughnutHoleSize;
   private TableLayoutPanel tableLayoutPanelExplosion;
   private LineLabel lineLabelExplosion;
   private TrackBar trackBarExplosion;
   private TableLayoutPanel tableLayoutPanelFirstSliceAngle;
   private LineLabel lineLabelFirstSliceAngle;
   private TrackBar trackBarFirstSliceAngle;
   private TableLayoutPanel tableLayoutPanelGapDepth;
   private LineLabel lineLabelGapDepth;
   private TrackBar trackBarGapDepth;
   private TableLayoutPanel tableLayoutPanelGapWidth;
   private LineLabel lineLabelGapWidth;
   private TrackBar trackBarGapWidth;
   private RadioButton radioButtonBubbleSizeWidth;
   private CheckBox checkBoxBubbleShowNegative;
   /// <summary>
   /// The stock section holds three check boxes side by side. UpdateControls shows each one from
   /// its own bit and hides the section when none are shown.
   /// </summary>
   private TableLayoutPanel tableLayoutPanelStock;
   private TableLayoutPanel tableLayoutPanelStockOptions;
   private LineLabel lineLabelStock;
   private CheckBox checkBoxDropLines;
   private CheckBox checkBoxUpDownBars;
   private CheckBox checkBoxHighLowLines;
   /// <summary>
   /// The effects section places smoothing and vary colors in one row. Their visibility comes from
   /// the series-settings flags and the feature flags respectively.
   /// </summary>
   private TableLayoutPanel tableLayoutPanelEffects;
   private TableLayoutPanel tableLayoutPanelEffectsOptions;
   private CheckBox checkBoxSmooth;
   private LineLabel lineLabelEffects;
   private CheckBox checkBoxVaryByCategories;
   /// <summary>
   /// The radar section holds only the category axis labels check box and is shown from a single
   /// feature bit.
   /// </summary>
   private TableLayoutPanel tableLayoutPanelRadar;
   private TableLayoutPanel tableLayoutPanelRadarOptions;
   private CheckBox checkBoxRadarAxisLabels;
   private LineLabel lineLabelRadar;
   #endregion designer instance member variables

   #endregion component member variables


   #region InitializeComponent

   /// <summary> 
   /// Required method for Designer support - do not modify 
   /// the contents of this method with the code editor.
   /// </summary>
   private void InitializeComponent()
   {
      this.tableLayoutPanelMain = new System.Windows.Forms.TableLayoutPanel();
      this.tableLayoutPanelRadar = new System.Windows.Forms.TableLayoutPanel();
      this.tableLayoutPanelRadarOptions = new System.Windows.Forms.TableLayoutPanel();
      this.checkBoxRadarAxisLabels = new System.Windows.Forms.CheckBox();
      this.lineLabelRadar = new LineLabel();
      this.tableLayoutPanelEffects = new System.Windows.Forms.TableLayoutPanel();
      this.tableLayoutPanelEffectsOptions = new System.Windows.Forms.TableLayoutPanel();
      this.checkBoxSmooth = new System.Windows.Forms.CheckBox();
      this.checkBoxVaryByCategories = new System.Windows.Forms.CheckBox();
      this.lineLabelEffects = new LineLabel();
      this.tableLayoutPanelStock = new System.Windows.Forms.TableLayoutPanel();
      this.tableLayoutPanelStockOptions = new System.Windows.Forms.TableLayoutPanel();
      this.checkBoxUpDownBars = new System.Windows.Forms.CheckBox();
      this.checkBoxHighLowLines = new System.Windows.Forms.CheckBox();
      this.checkBoxDropLines = new System.Windows.Forms.CheckBox();
      this.lineLabelStock = new LineLabel();
      this.tableLayoutPanelBubbleOptions = new System.Windows.Forms.TableLayoutPanel();
      this.tableLayoutPanelBubbleSize = new System.Windows.Forms.TableLayoutPanel();
      this.radioButtonBubbleSizeArea = new System.Windows.Forms.RadioButton();
      this.radioButtonBubbleSizeWidth = new System.Windows.Forms.RadioButton();
      this.checkBoxBubbleShowNegative = new System.Windows.Forms.CheckBox();
      this.lineLabelBubbleScale = new LineLabel();
      this.trackBarBubbleScale = new System.Windows.Forms.TrackBar();
      this.lineLabelBubbleSize = new LineLabel();
      this.tableLayoutPanelDoughnutHoleSize = new System.Windows.Forms.TableLayoutPanel();
      this.lineLabelDoughnutHoleSize = new LineLabel();
      this.trackBarDoughnutHoleSize = new System.Windows.Forms.TrackBar();
      this.tableLayoutPanelExplosion = new System.Windows.Forms.TableLayoutPanel();
      this.lineLabelExplosion = new LineLabel();
      this.trackBarExplosion = new System.Windows.Forms.TrackBar();
      this.tableLayoutPanelFirstSliceAngle = new System.Windows.Forms.TableLayoutPanel();
      this.lineLabelFirstSliceAngle = new LineLabel();
      this.trackBarFirstSliceAngle = new System.Windows.Forms.TrackBar();
      this.tableLayoutPanelGapDepth = new System.Windows.Forms.TableLayoutPanel();
      this.lineLabelGapDepth = new LineLabel();
      this.trackBarGapDepth = new System.Windows.Forms.TrackBar();
      this.tableLayoutPanelGapWidth = new System.Windows.Forms.TableLayoutPanel();
      this.lineLabelGapWidth = new LineLabel();
      this.trackBarGapWidth = new System.Windows.Forms.TrackBar();
      this.tableLayoutPanelOverlap = new System.Windows.Forms.TableLayoutPanel();
      this.lineLabelOverlap = new LineLabel();
      this.trackBarOverlap = new System.Windows.Forms.TrackBar();
      this.tableLayoutPanelAxisGroup = new System.Windows.Forms.TableLayoutPanel();
      this.tableLayoutPanelAxisGroupOptions = new System.Windows.Forms.TableLayoutPanel();
      this.radioButtonAxisGroupSecondary = new System.Windows.Forms.RadioButton();
      this.radioButtonAxisGroupPrimary = new System.Windows.Forms.RadioButton();
      this.lineLabelAxisGroup = new LineLabel();
      this.tableLayoutPanelMain.SuspendLayout();
      this.tableLayoutPanelRadar.SuspendLayout();
      this.tableLayoutPanelRadarOptions.SuspendLayout();
      this.tableLayoutPanelEffects.SuspendLayout();
      this.tableLayoutPanelEffectsOptions.SuspendLayout();
      this.tableLayoutPanelStock.SuspendLayout();
      this.tableLayoutPanelStockOptions.SuspendLayout();
      this.tableLayoutPanelBubbleOptions.SuspendLayout();
      this.tableLayoutPanelBubbleSize.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.trackBarBubbleScale)).BeginInit();
      this.tableLayoutPanelDoughnutHoleSize.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.trackBarDoughnutHoleSize)).BeginInit();
      this.tableLayoutPanelExplosion.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.trackBarExplosion)).BeginInit();
      this.tableLayoutPanelFirstSliceAngle.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.trackBarFirstSliceAngle)).BeginInit();
      this.tableLayoutPanelGapDepth.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.trackBarGapDepth)).BeginInit();
      this.tableLayoutPanelGapWidth.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.trackBarGapWidth)).BeginInit();
      this.tableLayoutPanelAxisGroup.SuspendLayout();
      this.tableLayoutPanelAxisGroupOptions.SuspendLayout();
      this.tableLayoutPanelOverlap.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.trackBarOverlap)).BeginInit();
      this.SuspendLayout();
      // 
      // tableLayoutPanelMain
      // 
      this.tableLayoutPanelMain.ColumnCount = 1;
      this.tableLayoutPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelRadar, 0, 8);
      this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelEffects, 0, 10);
      this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelStock, 0, 9);
      this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelBubbleOptions, 0, 7);
      this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelDoughnutHoleSize, 0, 6);
      this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelExplosion, 0, 5);
      this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelFirstSliceAngle, 0, 4);
      this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelGapDepth, 0, 3);
      this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelGapWidth, 0, 2);
      this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelAxisGroup, 0, 0);
      this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelOverlap, 0, 1);
      this.tableLayoutPanelMain.Dock = System.Windows.Forms.DockStyle.Fill;
      this.tableLayoutPanelMain.Location = new System.Drawing.Point(0, 0);
      this.tableLayoutPanelMain.Margin = new System.Windows.Forms.Padding(0);
      this.tableLayoutPanelMain.Name = "tableLayoutPanelMain";
      this.tableLayoutPanelMain.Padding = new System.Windows.Forms.Padding(8, 5, 8, 8);
      this.tableLayoutPanelMain.RowCount = 11;
      this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tableLayoutPanelMain.Size = new System.Drawing.Size(480, 867);
      this.tableLayoutPanelMain.TabIndex = 0;
      // 
      // tableLayoutPanelRadar
      // 
      this.tableLayoutPanelRadar.AutoSize = true;
      this.tableLayoutPanelRadar.ColumnCount = 1;
      this.tableLayoutPanelRadar.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.tableLayoutPanelRadar.Controls.Add(this.tableLayoutPanelRadarOptions, 0, 1);
      this.tableLayoutPanelRadar.Controls.Add(this.lineLabelRadar, 0, 0);
      this.tableLayoutPanelRadar.Dock = System.Windows.Forms.DockStyle.Fill;
      this.tableLayoutPanelRadar.Location = new System.Drawing.Point(8, 675);
      this.tableLayoutPanelRadar.Margin = new System.Windows.Forms.Padding(0);
      this.tableLayoutPanelRadar.Name = "tableLayoutPanelRadar";
      this.tableLayoutPanelRadar.RowCount = 3;
      this.tableLayoutPanelRadar.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tableLayoutPanelRadar.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tableLayoutPanelRadar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 10F));
      this.tableLayoutPanelRadar.Size = new System.Drawing.Size(464, 60);
      this.tableLayoutPanelRadar.TabIndex = 8;
      // 
      // tableLayoutPanelRadarOptions
      // 
      this.tableLayoutPanelRadarOptions.AutoSize = true;
      this.tableLayoutPanelRadarOptions.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.tableLayoutPanelRadarOptions.ColumnCount = 3;
      this.tableLayoutPanelRadarOptions.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this.tableLayoutPanelRadarOptions.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this.tableLayoutPanelRadarOptions.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this.tableLayoutPanelRadarOptions.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
      this.tableLayoutPanelRadarOptions.Controls.Add(this.checkBoxRadarAxisLabels, 0, 0);
      this.tableLayoutPanelRadarOptions.Location = new System.Drawing.Point(3, 24);
      this.tableLayoutPanelRadarOptions.Name = "tableLayoutPanelRadarOptions";
      this.tableLayoutPanelRadarOptions.RowCount = 1;
      this.tableLayoutPanelRadarOptions.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tableLayoutPanelRadarOptions.Size = new System.Drawing.Size(163, 23);
      this.tableLayoutPanelRadarOptions.TabIndex = 0;
      // 
      // checkBoxRadarAxisLabels
      // 
      this.checkBoxRadarAxisLabels.AutoSize = true;
      this.checkBoxRadarAxisLabels.Location = new System.Drawing.Point(3, 3);
      this.checkBoxRadarAxisLabels.Margin = new System.Windows.Forms.Padding(3, 3, 10, 3);
      this.checkBoxRadarAxisLabels.Name = "checkBoxRadarAxisLabels";
      this.checkBoxRadarAxisLabels.Size = new System.Drawing.Size(150, 17);
      this.checkBoxRadarAxisLabels.TabIndex = 0;
      this.checkBoxRadarAxisLabels.Text = "&Category axis labels";
      this.checkBoxRadarAxisLabels.UseVisualStyleBackColor = true;
      this.checkBoxRadarAxisLabels.CheckedChanged += new System.EventHandler(this.OnCheckBoxCheckedChanged);
      // 
      // lineLabelRadar
      // 
      this.lineLabelRadar.Dock = System.Windows.Forms.DockStyle.Top;
      this.lineLabelRadar.Location = new System.Drawing.Point(3, 3);
      this.lineLabelRadar.Name = "lineLabelRadar";
      this.lineLabelRadar.Size = new System.Drawing.Size(458, 15);
      this.lineLabelRadar.TabIndex = 1;
      this.lineLabelRadar.TabStop = false;
      this.lineLabelRadar.Text = "Radar options";
      // 
      // tableLayoutPanelEffects
      // 
      this.tableLayoutPanelEffects.AutoSize = true;
      this.tableLayoutPanelEffects.ColumnCount = 1;
      this.tableLayoutPanelEffects.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.tableLayoutPanelEffects.Controls.Add(this.tableLayoutPanelEffectsOptions, 0, 1);
      this.tableLayoutPanelEffects.Controls.Add(this.lineLabelEffects, 0, 0);
      this.tableLayoutPanelEffects.Dock = System.Windows.Forms.DockStyle.Fill;
      this.tableLayoutPanelEffects.Location = new System.Drawing.Point(8, 795);
      this.tableLayoutPanelEffects.Margin = new System.Windows.Forms.Padding(0);
      this.tableLayoutPanelEffects.Name = "tableLayoutPanelEffects";
      this.tableLayoutPanelEffects.RowCount = 3;
      this.tableLayoutPanelEffects.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tableLayoutPanelEffects.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tableLayoutPanelEffects.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 10F));
      this.tableLayoutPanelEffects.Size = new System.Drawing.Size(464, 64);
      this.tableLayoutPanelEffects.TabIndex = 10;
      // 
      // tableLayoutPanelEffectsOptions
      // 
      this.tableLayoutPanelEffectsOptions.AutoSize = true;
      this.tableLayoutPanelEffectsOptions.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.tableLayoutPanelEffectsOptions.ColumnCount = 2;
      this.tableLayoutPanelEffectsOptions.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this.tableLayoutPanelEffectsOptions.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this.tableLayoutPanelEffectsOptions.Controls.Add(this.checkBoxSmooth, 0, 0);
      this.tableLayoutPanelEffectsOptions.Controls.Add(this.checkBoxVaryByCategories, 1, 0);
      this.tableLayoutPanelEffectsOptions.Location = new System.Drawing.Point(3, 24);
      this.tableLayoutPanelEffectsOptions.Name = "tableLayoutPanelEffectsOptions";
      this.tableLayoutPanelEffectsOptions.RowCount = 1;
      this.tableLayoutPanelEffectsOptions.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tableLayoutPanelEffectsOptions.Size = new System.Drawing.Size(254, 23);
      this.tableLayoutPanelEffectsOptions.TabIndex = 1;
      // 
      // checkBoxSmooth
      // 
      this.checkBoxSmooth.AutoSize = true;
      this.checkBoxSmooth.Location = new System.Drawing.Point(3, 3);
      this.checkBoxSmooth.Margin = new System.Windows.Forms.Padding(3, 3, 10, 3);
      this.checkBoxSmooth.Name = "checkBoxSmooth";
      this.checkBoxSmooth.Size = new System.Drawing.Size(86, 17);
      this.checkBoxSmooth.TabIndex = 0;
      this.checkBoxSmooth.Text = "S&mooth lines";
      this.checkBoxSmooth.UseVisualStyleBackColor = true;
      this.checkBoxSmooth.CheckedChanged += new System.EventHandler(this.OnCheckBoxCheckedChanged);
      // 
      // checkBoxVaryByCategories
      // 
      this.checkBoxVaryByCategories.AutoSize = true;
      this.checkBoxVaryByCategories.Location = new System.Drawing.Point(102, 3);
      this.checkBoxVaryByCategories.Margin = new System.Windows.Forms.Padding(3, 3, 10, 3);
      this.checkBoxVaryByCategories.Name = "checkBoxVaryByCategories";
      this.checkBoxVaryByCategories.Size = new System.Drawing.Size(142, 17);
      this.checkBoxVaryByCategories.TabIndex = 1;
      this.checkBoxVaryByCategories.Text = "&Vary colors by data point";
      this.checkBoxVaryByCategories.UseVisualStyleBackColor = true;
      this.checkBoxVaryByCategories.CheckedChanged += new System.EventHandler(this.OnCheckBoxCheckedChanged);
      // 
      // lineLabelEffects
      // 
      this.lineLabelEffects.Dock = System.Windows.Forms.DockStyle.Top;
      this.lineLabelEffects.Location = new System.Drawing.Point(3, 3);
      this.lineLabelEffects.Name = "lineLabelEffects";
      this.lineLabelEffects.Size = new System.Drawing.Size(458, 15);
      this.lineLabelEffects.TabIndex = 0;
      this.lineLabelEffects.TabStop = false;
      this.lineLabelEffects.Text = "Effects";
      // 
      // tableLayoutPanelStock
      // 
      this.tableLayoutPanelStock.AutoSize = true;
      this.tableLayoutPanelStock.ColumnCount = 1;
      this.tableLayoutPanelStock.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.tableLayoutPanelStock.Controls.Add(this.tableLayoutPanelStockOptions, 0, 1);
      this.tableLayoutPanelStock.Controls.Add(this.lineLabelStock, 0, 0);
      this.tableLayoutPanelStock.Dock = System.Windows.Forms.DockStyle.Fill;
      this.tableLayoutPanelStock.Location = new System.Drawing.Point(8, 735);
      this.tableLayoutPanelStock.Margin = new System.Windows.Forms.Padding(0);
      this.tableLayoutPanelStock.Name = "tableLayoutPanelStock";
      this.tableLayoutPanelStock.RowCount = 3;
      this.tableLayoutPanelStock.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tableLayoutPanelStock.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tableLayoutPanelStock.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 10F));
      this.tableLayoutPanelStock.Size = new System.Drawing.Size(464, 60);
      this.tableLayoutPanelStock.TabIndex = 9;
      // 
      // tableLayoutPanelStockOptions
      // 
      this.tableLayoutPanelStockOptions.AutoSize = true;
      this.tableLayoutPanelStockOptions.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.tableLayoutPanelStockOptions.ColumnCount = 3;
      this.tableLayoutPanelStockOptions.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this.tableLayoutPanelStockOptions.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this.tableLayoutPanelStockOptions.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this.tableLayoutPanelStockOptions.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
      this.tableLayoutPanelStockOptions.Controls.Add(this.checkBoxUpDownBars, 2, 0);
      this.tableLayoutPanelStockOptions.Controls.Add(this.checkBoxHighLowLines, 1, 0);
      this.tableLayoutPanelStockOptions.Controls.Add(this.checkBoxDropLines, 0, 0);
      this.tableLayoutPanelStockOptions.Location = new System.Drawing.Point(3, 24);
      this.tableLayoutPanelStockOptions.Name = "tableLayoutPanelStockOptions";
      this.tableLayoutPanelStockOptions.RowCount = 1;
      this.tableLayoutPanelStockOptions.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tableLayoutPanelStockOptions.Size = new System.Drawing.Size(295, 23);
      this.tableLayoutPanelStockOptions.TabIndex = 1;
      // 
      // checkBoxUpDownBars
      // 
      this.checkBoxUpDownBars.AutoSize = true;
      this.checkBoxUpDownBars.Location = new System.Drawing.Point(193, 3);
      this.checkBoxUpDownBars.Margin = new System.Windows.Forms.Padding(3, 3, 10, 3);
      this.checkBoxUpDownBars.Name = "checkBoxUpDownBars";
      this.checkBoxUpDownBars.Size = new System.Drawing.Size(92, 17);
      this.checkBoxUpDownBars.TabIndex = 2;
      this.checkBoxUpDownBars.Text = "&Up-down bars";
      this.checkBoxUpDownBars.UseVisualStyleBackColor = true;
      this.checkBoxUpDownBars.CheckedChanged += new System.EventHandler(this.OnCheckBoxCheckedChanged);
      // 
      // checkBoxHighLowLines
      // 
      this.checkBoxHighLowLines.AutoSize = true;
      this.checkBoxHighLowLines.Location = new System.Drawing.Point(89, 3);
      this.checkBoxHighLowLines.Margin = new System.Windows.Forms.Padding(3, 3, 10, 3);
      this.checkBoxHighLowLines.Name = "checkBoxHighLowLines";
      this.checkBoxHighLowLines.Size = new System.Drawing.Size(91, 17);
      this.checkBoxHighLowLines.TabIndex = 1;
      this.checkBoxHighLowLines.Text = "&High-low lines";
      this.checkBoxHighLowLines.UseVisualStyleBackColor = true;
      this.checkBoxHighLowLines.CheckedChanged += new System.EventHandler(this.OnCheckBoxCheckedChanged);
      // 
      // checkBoxDropLines
      // 
      this.checkBoxDropLines.AutoSize = true;
      this.checkBoxDropLines.Location = new System.Drawing.Point(3, 3);
      this.checkBoxDropLines.Margin = new System.Windows.Forms.Padding(3, 3, 10, 3);
      this.checkBoxDropLines.Name = "checkBoxDropLines";
      this.checkBoxDropLines.Size = new System.Drawing.Size(73, 17);
      this.checkBoxDropLines.TabIndex = 0;
      this.checkBoxDropLines.Text = "&Drop lines";
      this.checkBoxDropLines.UseVisualStyleBackColor = true;
      this.checkBoxDropLines.CheckedChanged += new System.EventHandler(this.OnCheckBoxCheckedChanged);
      // 
      // lineLabelStock
      // 
      this.lineLabelStock.Dock = System.Windows.Forms.DockStyle.Top;
      this.lineLabelStock.Location = new System.Drawing.Point(3, 3);
      this.lineLabelStock.Name = "lineLabelStock";
      this.lineLabelStock.Size = new System.Drawing.Size(458, 15);
      this.lineLabelStock.TabIndex = 0;
      this.lineLabelStock.TabStop = false;
      this.lineLabelStock.Text = "Stock options";
      // 
      // tableLayoutPanelBubbleOptions
      // 
      this.tableLayoutPanelBubbleOptions.AutoSize = true;
      this.tableLayoutPanelBubbleOptions.ColumnCount = 1;
      this.tableLayoutPanelBubbleOptions.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.tableLayoutPanelBubbleOptions.Controls.Add(this.tableLayoutPanelBubbleSize, 0, 1);
      this.tableLayoutPanelBubbleOptions.Controls.Add(this.lineLabelBubbleScale, 0, 3);
      this.tableLayoutPanelBubbleOptions.Controls.Add(this.trackBarBubbleScale, 0, 4);
      this.tableLayoutPanelBubbleOptions.Controls.Add(this.lineLabelBubbleSize, 0, 0);
      this.tableLayoutPanelBubbleOptions.Dock = System.Windows.Forms.DockStyle.Fill;
      this.tableLayoutPanelBubbleOptions.Location = new System.Drawing.Point(8, 520);
      this.tableLayoutPanelBubbleOptions.Margin = new System.Windows.Forms.Padding(0);
      this.tableLayoutPanelBubbleOptions.Name = "tableLayoutPanelBubbleOptions";
      this.tableLayoutPanelBubbleOptions.RowCount = 5;
      this.tableLayoutPanelBubbleOptions.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tableLayoutPanelBubbleOptions.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tableLayoutPanelBubbleOptions.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 10F));
      this.tableLayoutPanelBubbleOptions.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tableLayoutPanelBubbleOptions.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tableLayoutPanelBubbleOptions.Size = new System.Drawing.Size(464, 155);
      this.tableLayoutPanelBubbleOptions.TabIndex = 7;
      // 
      // tableLayoutPanelBubbleSize
      // 
      this.tableLayoutPanelBubbleSize.AutoSize = true;
      this.tableLayoutPanelBubbleSize.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.tableLayoutPanelBubbleSize.ColumnCount = 3;
      this.tableLayoutPanelBubbleSize.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this.tableLayoutPanelBubbleSize.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 10F));
      this.tableLayoutPanelBubbleSize.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this.tableLayoutPanelBubbleSize.Controls.Add(this.radioButtonBubbleSizeArea, 0, 0);
      this.tableLayoutPanelBubbleSize.Controls.Add(this.radioButtonBubbleSizeWidth, 0, 1);
      this.tableLayoutPanelBubbleSize.Controls.Add(this.checkBoxBubbleShowNegative, 2, 0);
      this.tableLayoutPanelBubbleSize.Location = new System.Drawing.Point(3, 24);
      this.tableLayoutPanelBubbleSize.Name = "tableLayoutPanelBubbleSize";
      this.tableLayoutPanelBubbleSize.RowCount = 2;
      this.tableLayoutPanelBubbleSize.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tableLayoutPanelBubbleSize.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tableLayoutPanelBubbleSize.Size = new System.Drawing.Size(293, 46);
      this.tableLayoutPanelBubbleSize.TabIndex = 1;
      // 
      // radioButtonBubbleSizeArea
      // 
      this.radioButtonBubbleSizeArea.AutoSize = true;
      this.radioButtonBubbleSizeArea.Location = new System.Drawing.Point(3, 3);
      this.radioButtonBubbleSizeArea.Name = "radioButtonBubbleSizeArea";
      this.radioButtonBubbleSizeArea.Size = new System.Drawing.Size(99, 17);
      this.radioButtonBubbleSizeArea.TabIndex = 0;
      this.radioButtonBubbleSizeArea.TabStop = true;
      this.radioButtonBubbleSizeArea.Text = "&Area of bubbles";
      this.radioButtonBubbleSizeArea.UseVisualStyleBackColor = true;
      this.radioButtonBubbleSizeArea.CheckedChanged += new System.EventHandler(this.OnTrackBarScrollEvenOnChecked);
      // 
      // radioButtonBubbleSizeWidth
      // 
      this.radioButtonBubbleSizeWidth.AutoSize = true;
      this.radioButtonBubbleSizeWidth.Location = new System.Drawing.Point(3, 26);
      this.radioButtonBubbleSizeWidth.Name = "radioButtonBubbleSizeWidth";
      this.radioButtonBubbleSizeWidth.Size = new System.Drawing.Size(105, 17);
      this.radioButtonBubbleSizeWidth.TabIndex = 1;
      this.radioButtonBubbleSizeWidth.TabStop = true;
      this.radioButtonBubbleSizeWidth.Text = "&Width of bubbles";
      this.radioButtonBubbleSizeWidth.UseVisualStyleBackColor = true;
      this.radioButtonBubbleSizeWidth.CheckedChanged += new System.EventHandler(this.OnTrackBarScrollEvenOnChecked);
      // 
      // checkBoxBubbleShowNegative
      // 
      this.checkBoxBubbleShowNegative.AutoSize = true;
      this.checkBoxBubbleShowNegative.Location = new System.Drawing.Point(124, 3);
      this.checkBoxBubbleShowNegative.Name = "checkBoxBubbleShowNegative";
      this.checkBoxBubbleShowNegative.Size = new System.Drawing.Size(166, 17);
      this.checkBoxBubbleShowNegative.TabIndex = 2;
      this.checkBoxBubbleShowNegative.Text = "Show &negative bubble values";
      this.checkBoxBubbleShowNegative.UseVisualStyleBackColor = true;
      this.checkBoxBubbleShowNegative.CheckedChanged += new System.EventHandler(this.OnCheckBoxCheckedChanged);
      // 
      // lineLabelBubbleScale
      // 
      this.lineLabelBubbleScale.Dock = System.Windows.Forms.DockStyle.Top;
      this.lineLabelBubbleScale.Location = new System.Drawing.Point(3, 86);
      this.lineLabelBubbleScale.Name = "lineLabelBubbleScale";
      this.lineLabelBubbleScale.Size = new System.Drawing.Size(458, 15);
      this.lineLabelBubbleScale.TabIndex = 2;
      this.lineLabelBubbleScale.TabStop = false;
      this.lineLabelBubbleScale.Text = "Bubble scale";
      // 
      // trackBarBubbleScale
      // 
      this.trackBarBubbleScale.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right));
      this.trackBarBubbleScale.Location = new System.Drawing.Point(3, 107);
      this.trackBarBubbleScale.Name = "trackBarBubbleScale";
      this.trackBarBubbleScale.Size = new System.Drawing.Size(458, 45);
      this.trackBarBubbleScale.TabIndex = 3;
      this.trackBarBubbleScale.ValueChanged += new System.EventHandler(this.OnTrackBarScroll);
      // 
      // lineLabelBubbleSize
      // 
      this.lineLabelBubbleSize.Dock = System.Windows.Forms.DockStyle.Top;
      this.lineLabelBubbleSize.Location = new System.Drawing.Point(3, 3);
      this.lineLabelBubbleSize.Name = "lineLabelBubbleSize";
      this.lineLabelBubbleSize.Size = new System.Drawing.Size(458, 15);
      this.lineLabelBubbleSize.TabIndex = 0;
      this.lineLabelBubbleSize.TabStop = false;
      this.lineLabelBubbleSize.Text = "Bubble size";
      // 
      // tableLayoutPanelDoughnutHoleSize
      // 
      this.tableLayoutPanelDoughnutHoleSize.AutoSize = true;
      this.tableLayoutPanelDoughnutHoleSize.ColumnCount = 1;
      this.tableLayoutPanelDoughnutHoleSize.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.tableLayoutPanelDoughnutHoleSize.Controls.Add(this.lineLabelDoughnutHoleSize, 0, 0);
      this.tableLayoutPanelDoughnutHoleSize.Controls.Add(this.trackBarDoughnutHoleSize, 0, 1);
      this.tableLayoutPanelDoughnutHoleSize.Dock = System.Windows.Forms.DockStyle.Fill;
      this.tableLayoutPanelDoughnutHoleSize.Location = new System.Drawing.Point(8, 448);
      this.tableLayoutPanelDoughnutHoleSize.Margin = new System.Windows.Forms.Padding(0);
      this.tableLayoutPanelDoughnutHoleSize.Name = "tableLayoutPanelDoughnutHoleSize";
      this.tableLayoutPanelDoughnutHoleSize.RowCount = 2;
      this.tableLayoutPanelDoughnutHoleSize.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tableLayoutPanelDoughnutHoleSize.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tableLayoutPanelDoughnutHoleSize.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
      this.tableLayoutPanelDoughnutHoleSize.Size = new System.Drawing.Size(464, 72);
      this.tableLayoutPanelDoughnutHoleSize.TabIndex = 6;
      // 
      // lineLabelDoughnutHoleSize
      // 
      this.lineLabelDoughnutHoleSize.Dock = System.Windows.Forms.DockStyle.Top;
      this.lineLabelDoughnutHoleSize.Location = new System.Drawing.Point(3, 3);
      this.lineLabelDoughnutHoleSize.Name = "lineLabelDoughnutHoleSize";
      this.lineLabelDoughnutHoleSize.Size = new System.Drawing.Size(458, 15);
      this.lineLabelDoughnutHoleSize.TabIndex = 0;
      this.lineLabelDoughnutHoleSize.TabStop = false;
      this.lineLabelDoughnutHoleSize.Text = "Doughnut hole size";
      // 
      // trackBarDoughnutHoleSize
      // 
      this.trackBarDoughnutHoleSize.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right));
      this.trackBarDoughnutHoleSize.Location = new System.Drawing.Point(3, 24);
      this.trackBarDoughnutHoleSize.Name = "trackBarDoughnutHoleSize";
      this.trackBarDoughnutHoleSize.Size = new System.Drawing.Size(458, 45);
      this.trackBarDoughnutHoleSize.TabIndex = 1;
      this.trackBarDoughnutHoleSize.ValueChanged += new System.EventHandler(this.OnTrackBarScroll);
      // 
      // tableLayoutPanelExplosion
      // 
      this.tableLayoutPanelExplosion.AutoSize = true;
      this.tableLayoutPanelExplosion.ColumnCount = 1;
      this.tableLayoutPanelExplosion.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.tableLayoutPanelExplosion.Controls.Add(this.lineLabelExplosion, 0, 0);
      this.tableLayoutPanelExplosion.Controls.Add(this.trackBarExplosion, 0, 1);
      this.tableLayoutPanelExplosion.Dock = System.Windows.Forms.DockStyle.Fill;
      this.tableLayoutPanelExplosion.Location = new System.Drawing.Point(8, 376);
      this.tableLayoutPanelExplosion.Margin = new System.Windows.Forms.Padding(0);
      this.tableLayoutPanelExplosion.Name = "tableLayoutPanelExplosion";
      this.tableLayoutPanelExplosion.RowCount = 2;
      this.tableLayoutPanelExplosion.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tableLayoutPanelExplosion.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tableLayoutPanelExplosion.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
      this.tableLayoutPanelExplosion.Size = new System.Drawing.Size(464, 72);
      this.tableLayoutPanelExplosion.TabIndex = 5;
      // 
      // lineLabelExplosion
      // 
      this.lineLabelExplosion.Dock = System.Windows.Forms.DockStyle.Top;
      this.lineLabelExplosion.Location = new System.Drawing.Point(3, 3);
      this.lineLabelExplosion.Name = "lineLabelExplosion";
      this.lineLabelExplosion.Size = new System.Drawing.Size(458, 15);
      this.lineLabelExplosion.TabIndex = 0;
      this.lineLabelExplosion.TabStop = false;
      this.lineLabelExplosion.Text = "Explosion";
      // 
      // trackBarExplosion
      // 
      this.trackBarExplosion.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right));
      this.trackBarExplosion.Location = new System.Drawing.Point(3, 24);
      this.trackBarExplosion.Name = "trackBarExplosion";
      this.trackBarExplosion.Size = new System.Drawing.Size(458, 45);
      this.trackBarExplosion.TabIndex = 1;
      this.trackBarExplosion.ValueChanged += new System.EventHandler(this.OnTrackBarScroll);
      // 
      // tableLayoutPanelFirstSliceAngle
      // 
      this.tableLayoutPanelFirstSliceAngle.AutoSize = true;
      this.tableLayoutPanelFirstSliceAngle.ColumnCount = 1;
      this.tableLayoutPanelFirstSliceAngle.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.tableLayoutPanelFirstSliceAngle.Controls.Add(this.lineLabelFirstSliceAngle, 0, 0);
      this.tableLayoutPanelFirstSliceAngle.Controls.Add(this.trackBarFirstSliceAngle, 0, 1);
      this.tableLayoutPanelFirstSliceAngle.Dock = System.Windows.Forms.DockStyle.Fill;
      this.tableLayoutPanelFirstSliceAngle.Location = new System.Drawing.Point(8, 304);
      this.tableLayoutPanelFirstSliceAngle.Margin = new System.Windows.Forms.Padding(0);
      this.tableLayoutPanelFirstSliceAngle.Name = "tableLayoutPanelFirstSliceAngle";
      this.tableLayoutPanelFirstSliceAngle.RowCount = 2;
      this.tableLayoutPanelFirstSliceAngle.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tableLayoutPanelFirstSliceAngle.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tableLayoutPanelFirstSliceAngle.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
      this.tableLayoutPanelFirstSliceAngle.Size = new System.Drawing.Size(464, 72);
      this.tableLayoutPanelFirstSliceAngle.TabIndex = 4;
      // 
      // lineLabelFirstSliceAngle
      // 
      this.lineLabelFirstSliceAngle.Dock = System.Windows.Forms.DockStyle.Top;
      this.lineLabelFirstSliceAngle.Location = new System.Drawing.Point(3, 3);
      this.lineLabelFirstSliceAngle.Name = "lineLabelFirstSliceAngle";
      this.lineLabelFirstSliceAngle.Size = new System.Drawing.Size(458, 15);
      this.lineLabelFirstSliceAngle.TabIndex = 0;
      this.lineLabelFirstSliceAngle.TabStop = false;
      this.lineLabelFirstSliceAngle.Text = "First slice angle";
      // 
      // trackBarFirstSliceAngle
      // 
      this.trackBarFirstSliceAngle.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right));
      this.trackBarFirstSliceAngle.Location = new System.Drawing.Point(3, 24);
      this.trackBarFirstSliceAngle.Name = "trackBarFirstSliceAngle";
      this.trackBarFirstSliceAngle.Size = new System.Drawing.Size(458, 45);
      this.trackBarFirstSliceAngle.TabIndex = 1;
      this.trackBarFirstSliceAngle.ValueChanged += new System.EventHandler(this.OnTrackBarScroll);
      // 
      // tableLayoutPanelGapDepth
      // 
      this.tableLayoutPanelGapDepth.AutoSize = true;
      this.tableLayoutPanelGapDepth.ColumnCount = 1;
      this.tableLayoutPanelGapDepth.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.tableLayoutPanelGapDepth.Controls.Add(this.lineLabelGapDepth, 0, 0);
      this.tableLayoutPanelGapDepth.Controls.Add(this.trackBarGapDepth, 0, 1);
      this.tableLayoutPanelGapDepth.Dock = System.Windows.Forms.DockStyle.Fill;
      this.tableLayoutPanelGapDepth.Location = new System.Drawing.Point(8, 232);
      this.tableLayoutPanelGapDepth.Margin = new System.Windows.Forms.Padding(0);
      this.tableLayoutPanelGapDepth.Name = "tableLayoutPanelGapDepth";
      this.tableLayoutPanelGapDepth.RowCount = 2;
      this.tableLayoutPanelGapDepth.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tableLayoutPanelGapDepth.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tableLayoutPanelGapDepth.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
      this.tableLayoutPanelGapDepth.Size = new System.Drawing.Size(464, 72);
      this.tableLayoutPanelGapDepth.TabIndex = 3;
      // 
      // lineLabelGapDepth
      // 
      this.lineLabelGapDepth.Dock = System.Windows.Forms.DockStyle.Top;
      this.lineLabelGapDepth.Location = new System.Drawing.Point(3, 3);
      this.lineLabelGapDepth.Name = "lineLabelGapDepth";
      this.lineLabelGapDepth.Size = new System.Drawing.Size(458, 15);
      this.lineLabelGapDepth.TabIndex = 0;
      this.lineLabelGapDepth.TabStop = false;
      this.lineLabelGapDepth.Text = "Gap depth";
      // 
      // trackBarGapDepth
      // 
      this.trackBarGapDepth.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right));
      this.trackBarGapDepth.Location = new System.Drawing.Point(3, 24);
      this.trackBarGapDepth.Name = "trackBarGapDepth";
      this.trackBarGapDepth.Size = new System.Drawing.Size(458, 45);
      this.trackBarGapDepth.TabIndex = 1;
      this.trackBarGapDepth.ValueChanged += new System.EventHandler(this.OnTrackBarScroll);
      // 
      // tableLayoutPanelGapWidth
      // 
      this.tableLayoutPanelGapWidth.AutoSize = true;
      this.tableLayoutPanelGapWidth.ColumnCount = 1;
      this.tableLayoutPanelGapWidth.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.tableLayoutPanelGapWidth.Controls.Add(this.lineLabelGapWidth, 0, 0);
      this.tableLayoutPanelGapWidth.Controls.Add(this.trackBarGapWidth, 0, 1);
      this.tableLayoutPanelGapWidth.Dock = System.Windows.Forms.DockStyle.Fill;
      this.tableLayoutPanelGapWidth.Location = new System.Drawing.Point(8, 160);
      this.tableLayoutPanelGapWidth.Margin = new System.Windows.Forms.Padding(0);
      this.tableLayoutPanelGapWidth.Name = "tableLayoutPanelGapWidth";
      this.tableLayoutPanelGapWidth.RowCount = 2;
      this.tableLayoutPanelGapWidth.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tableLayoutPanelGapWidth.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tableLayoutPanelGapWidth.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
      this.tableLayoutPanelGapWidth.Size = new System.Drawing.Size(464, 72);
      this.tableLayoutPanelGapWidth.TabIndex = 2;
      // 
      // lineLabelGapWidth
      // 
      this.lineLabelGapWidth.Dock = System.Windows.Forms.DockStyle.Top;
      this.lineLabelGapWidth.Location = new System.Drawing.Point(3, 3);
      this.lineLabelGapWidth.Name = "lineLabelGapWidth";
      this.lineLabelGapWidth.Size = new System.Drawing.Size(458, 15);
      this.lineLabelGapWidth.TabIndex = 0;
      this.lineLabelGapWidth.TabStop = false;
      this.lineLabelGapWidth.Text = "Gap width";
      // 
      // trackBarGapWidth
      // 
      this.trackBarGapWidth.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right));
      this.trackBarGapWidth.Location = new System.Drawing.Point(3, 24);
      this.trackBarGapWidth.Name = "trackBarGapWidth";
      this.trackBarGapWidth.Size = new System.Drawing.Size(458, 45);
      this.trackBarGapWidth.TabIndex = 1;
      this.trackBarGapWidth.ValueChanged += new System.EventHandler(this.OnTrackBarScroll);
      // 
      // tableLayoutPanelOverlap
      // 
      this.tableLayoutPanelOverlap.AutoSize = true;
      this.tableLayoutPanelOverlap.ColumnCount = 1;
      this.tableLayoutPanelOverlap.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.tableLayoutPanelOverlap.Controls.Add(this.lineLabelOverlap, 0, 0);
      this.tableLayoutPanelOverlap.Controls.Add(this.trackBarOverlap, 0, 1);
      this.tableLayoutPanelOverlap.Dock = System.Windows.Forms.DockStyle.Fill;
      this.tableLayoutPanelOverlap.Location = new System.Drawing.Point(8, 88);
      this.tableLayoutPanelOverlap.Margin = new System.Windows.Forms.Padding(0);
      this.tableLayoutPanelOverlap.Name = "tableLayoutPanelOverlap";
      this.tableLayoutPanelOverlap.RowCount = 2;
      this.tableLayoutPanelOverlap.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tableLayoutPanelOverlap.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tableLayoutPanelOverlap.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
      this.tableLayoutPanelOverlap.Size = new System.Drawing.Size(464, 72);
      this.tableLayoutPanelOverlap.TabIndex = 1;
      // 
      // lineLabelOverlap
      // 
      this.lineLabelOverlap.Dock = System.Windows.Forms.DockStyle.Top;
      this.lineLabelOverlap.Location = new System.Drawing.Point(3, 3);
      this.lineLabelOverlap.Name = "lineLabelOverlap";
      this.lineLabelOverlap.Size = new System.Drawing.Size(458, 15);
      this.lineLabelOverlap.TabIndex = 0;
      this.lineLabelOverlap.TabStop = false;
      this.lineLabelOverlap.Text = "Overlap";
      // 
      // trackBarOverlap
      // 
      this.trackBarOverlap.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right));
      this.trackBarOverlap.Location = new System.Drawing.Point(3, 24);
      this.trackBarOverlap.Name = "trackBarOverlap";
      this.trackBarOverlap.Size = new System.Drawing.Size(458, 45);
      this.trackBarOverlap.TabIndex = 1;
      this.trackBarOverlap.ValueChanged += new System.EventHandler(this.OnTrackBarScroll);
      // 
      // tableLayoutPanelAxisGroup
      // 
      this.tableLayoutPanelAxisGroup.AutoSize = true;
      this.tableLayoutPanelAxisGroup.ColumnCount = 1;
      this.tableLayoutPanelAxisGroup.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.tableLayoutPanelAxisGroup.Controls.Add(this.tableLayoutPanelAxisGroupOptions, 0, 1);
      this.tableLayoutPanelAxisGroup.Controls.Add(this.lineLabelAxisGroup, 0, 0);
      this.tableLayoutPanelAxisGroup.Dock = System.Windows.Forms.DockStyle.Fill;
      this.tableLayoutPanelAxisGroup.Location = new System.Drawing.Point(8, 5);
      this.tableLayoutPanelAxisGroup.Margin = new System.Windows.Forms.Padding(0);
      this.tableLayoutPanelAxisGroup.Name = "tableLayoutPanelAxisGroup";
      this.tableLayoutPanelAxisGroup.RowCount = 3;
      this.tableLayoutPanelAxisGroup.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tableLayoutPanelAxisGroup.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tableLayoutPanelAxisGroup.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 10F));
      this.tableLayoutPanelAxisGroup.Size = new System.Drawing.Size(464, 83);
      this.tableLayoutPanelAxisGroup.TabIndex = 0;
      // 
      // tableLayoutPanelAxisGroupOptions
      // 
      this.tableLayoutPanelAxisGroupOptions.AutoSize = true;
      this.tableLayoutPanelAxisGroupOptions.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.tableLayoutPanelAxisGroupOptions.ColumnCount = 1;
      this.tableLayoutPanelAxisGroupOptions.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this.tableLayoutPanelAxisGroupOptions.Controls.Add(this.radioButtonAxisGroupSecondary, 0, 1);
      this.tableLayoutPanelAxisGroupOptions.Controls.Add(this.radioButtonAxisGroupPrimary, 0, 0);
      this.tableLayoutPanelAxisGroupOptions.Location = new System.Drawing.Point(3, 24);
      this.tableLayoutPanelAxisGroupOptions.Name = "tableLayoutPanelAxisGroupOptions";
      this.tableLayoutPanelAxisGroupOptions.RowCount = 2;
      this.tableLayoutPanelAxisGroupOptions.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tableLayoutPanelAxisGroupOptions.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tableLayoutPanelAxisGroupOptions.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
      this.tableLayoutPanelAxisGroupOptions.Size = new System.Drawing.Size(103, 46);
      this.tableLayoutPanelAxisGroupOptions.TabIndex = 1;
      // 
      // radioButtonAxisGroupSecondary
      // 
      this.radioButtonAxisGroupSecondary.AutoSize = true;
      this.radioButtonAxisGroupSecondary.Location = new System.Drawing.Point(3, 26);
      this.radioButtonAxisGroupSecondary.Name = "radioButtonAxisGroupSecondary";
      this.radioButtonAxisGroupSecondary.Size = new System.Drawing.Size(97, 17);
      this.radioButtonAxisGroupSecondary.TabIndex = 1;
      this.radioButtonAxisGroupSecondary.TabStop = true;
      this.radioButtonAxisGroupSecondary.Text = "&Secondary axis";
      this.radioButtonAxisGroupSecondary.UseVisualStyleBackColor = true;
      this.radioButtonAxisGroupSecondary.CheckedChanged += new System.EventHandler(this.OnTrackBarScrollEvenOnChecked);
      // 
      // radioButtonAxisGroupPrimary
      // 
      this.radioButtonAxisGroupPrimary.AutoSize = true;
      this.radioButtonAxisGroupPrimary.Location = new System.Drawing.Point(3, 3);
      this.radioButtonAxisGroupPrimary.Name = "radioButtonAxisGroupPrimary";
      this.radioButtonAxisGroupPrimary.Size = new System.Drawing.Size(80, 17);
      this.radioButtonAxisGroupPrimary.TabIndex = 0;
      this.radioButtonAxisGroupPrimary.TabStop = true;
      this.radioButtonAxisGroupPrimary.Text = "&Primary axis";
      this.radioButtonAxisGroupPrimary.UseVisualStyleBackColor = true;
      this.radioButtonAxisGroupPrimary.CheckedChanged += new System.EventHandler(this.OnTrackBarScrollEvenOnChecked);
      // 
      // lineLabelAxisGroup
      // 
      this.lineLabelAxisGroup.Dock = System.Windows.Forms.DockStyle.Top;
      this.lineLabelAxisGroup.Location = new System.Drawing.Point(3, 3);
      this.lineLabelAxisGroup.Name = "lineLabelAxisGroup";
      this.lineLabelAxisGroup.Size = new System.Drawing.Size(458, 15);
      this.lineLabelAxisGroup.TabIndex = 0;
      this.lineLabelAxisGroup.TabStop = false;
      this.lineLabelAxisGroup.Text = "Axis group";
      // 
      // SeriesOptionsPanel
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.tableLayoutPanelMain);
      this.Name = "PanelChartSeries";
      this.Size = new System.Drawing.Size(480, 867);
      this.tableLayoutPanelMain.ResumeLayout(false);
      this.tableLayoutPanelMain.PerformLayout();
      this.tableLayoutPanelRadar.ResumeLayout(false);
      this.tableLayoutPanelRadar.PerformLayout();
      this.tableLayoutPanelRadarOptions.ResumeLayout(false);
      this.tableLayoutPanelRadarOptions.PerformLayout();
      this.tableLayoutPanelEffects.ResumeLayout(false);
      this.tableLayoutPanelEffects.PerformLayout();
      this.tableLayoutPanelEffectsOptions.ResumeLayout(false);
      this.tableLayoutPanelEffectsOptions.PerformLayout();
      this.tableLayoutPanelStock.ResumeLayout(false);
      this.tableLayoutPanelStock.PerformLayout();
      this.tableLayoutPanelStockOptions.ResumeLayout(false);
      this.tableLayoutPanelStockOptions.PerformLayout();
      this.tableLayoutPanelBubbleOptions.ResumeLayout(false);
      this.tableLayoutPanelBubbleOptions.PerformLayout();
      this.tableLayoutPanelBubbleSize.ResumeLayout(false);
      this.tableLayoutPanelBubbleSize.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.trackBarBubbleScale)).EndInit();
      this.tableLayoutPanelDoughnutHoleSize.ResumeLayout(false);
      this.tableLayoutPanelDoughnutHoleSize.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.trackBarDoughnutHoleSize)).EndInit();
      this.tableLayoutPanelExplosion.ResumeLayout(false);
      this.tableLayoutPanelExplosion.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.trackBarExplosion)).EndInit();
      this.tableLayoutPanelFirstSliceAngle.ResumeLayout(false);
      this.tableLayoutPanelFirstSliceAngle.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.trackBarFirstSliceAngle)).EndInit();
      this.tableLayoutPanelGapDepth.ResumeLayout(false);
      this.tableLayoutPanelGapDepth.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.trackBarGapDepth)).EndInit();
      this.tableLayoutPanelGapWidth.ResumeLayout(false);
      this.tableLayoutPanelGapWidth.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.trackBarGapWidth)).EndInit();
      this.tableLayoutPanelAxisGroup.ResumeLayout(false);
      this.tableLayoutPanelAxisGroup.PerformLayout();
      this.tableLayoutPanelAxisGroupOptions.ResumeLayout(false);
      this.tableLayoutPanelAxisGroupOptions.PerformLayout();
      this.tableLayoutPanelOverlap.ResumeLayout(false);
      this.tableLayoutPanelOverlap.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.trackBarOverlap)).EndInit();
      this.ResumeLayout(false);

   }
   #endregion InitializeComponent

   #endregion Member Variables
}
