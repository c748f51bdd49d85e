/*
 * Chart-editing commands that each take a requested change to one chart, axis, series, chart
 * group, trendline or format object, and write it to the chart model when Execute runs. Every
 * command derives from ChartCommand. ChartCommand binds the base Command to the chart's workbook
 * and exposes the chart to the subclasses. Many commands start with an empty dirty bit set: their
 * Set methods store a value and OR in a bit, and Execute writes only the properties whose bits are
 * set, so untouched settings keep their current values. Each command reports
 * CommandUndoSupport.None, and Execute returns true except when a series deletion is not
 * confirmed.
 */
using System;
using SpreadsheetGear;
using SpreadsheetGear.Charts;
using SpreadsheetGear.Commands;
using DataLabels = ChartSeriesView.DataLabelsView;

/// <summary>
/// Abstract base for the nested commands below; it holds the target chart and hands that chart's
/// workbook to Command.
/// </summary>
internal abstract class ChartCommand : Command
{
	/// <summary>
	/// The workbook is reached through chart.Sheet.Workbook, so a null chart fails here with a
	/// NullReferenceException before any command state is stored.
	/// </summary>
	internal ChartCommand(IChart chart)
		:
		base(chart.Sheet.Workbook)
	{
		this.chart = chart;
	}

	protected IChart Chart
	{
		get
		{
			return chart;
		}
	}

	/// <summary>
	/// Assigned only in the constructor, so every command keeps acting on the chart it was built
	/// for.
	/// </summary>
	IChart chart;

	/// <summary>
	/// Appends one series with default settings to the chart's series collection; the command takes
	/// no other parameters.
	/// </summary>
	internal class AddSeriesCommand : ChartCommand
	{
		internal AddSeriesCommand(IChart chart)
			: base(chart)
		{
		}

		public override string DisplayText
		{
			get
			{
				return "Add Series";
			}
		}

		public override CommandUndoSupport UndoSupport
		{
			get
			{
				return CommandUndoSupport.None;
			}
		}

		protected override bool Execute()
		{
			// Each run adds another series, so executing the same command twice leaves two new
			// series.
			Chart.SeriesCollection.Add();
			return true;
		}
	}

	/// <summary>
	/// Adds a trendline to the series given at construction; the type is always Linear here, and
	/// TrendlineOptionsCommand is the command that can change it.
	/// </summary>
	internal class AddTrendlineCommand : ChartCommand
	{
		internal AddTrendlineCommand(IChart chart, ISeries charting_series)
			: base(chart)
		{
			this.charting_series = charting_series;
		}

		public override string DisplayText
		{
			get
			{
				return "Add Trendline";
			}
		}

		public override CommandUndoSupport UndoSupport
		{
			get
			{
				return CommandUndoSupport.None;
			}
		}

		protected override bool Execute()
		{
			charting_series.Trendlines.Add(TrendlineType.Linear);
			return true;
		}

		ISeries charting_series;
	}

	/// <summary>
	/// Sets whether one axis is displayed, together with its major and minor gridlines; all three
	/// values are written on every run, with no dirty bits.
	/// </summary>
	internal class AxisGridlinesCommand : ChartCommand
	{
		internal AxisGridlinesCommand(IChart chart, AxisGroup axis_group, AxisType axis_type, bool axis, bool major, bool minor)
			: base(chart)
		{
			this.axis_group = axis_group;
			this.axis_type = axis_type;
			this.axis = axis;
			this.major = major;
			this.minor = minor;
		}

		public override string DisplayText
		{
			get
			{
				return "Axis Options";
			}
		}

		public override CommandUndoSupport UndoSupport
		{
			get
			{
				return CommandUndoSupport.None;
			}
		}

		protected override bool Execute()
		{
			// The axis is switched on before its gridlines are written and set to the requested
			// display state only afterwards, so the gridline flags are stored even when the final
			// state hides the axis.
			Chart.HasAxis[axis_type, axis_group] = true;

			IAxis axis = Chart.Axes[axis_type, axis_group];
			axis.HasMajorGridlines = major;
			axis.HasMinorGridlines = minor;

			// this.axis is the requested display flag, distinct from the local IAxis named axis
			// above. With axis = false and major = true, the gridline setting is written first and
			// the axis is then hidden again.
			Chart.HasAxis[axis_type, axis_group] = this.axis;
			
			return true;
		}

		AxisGroup axis_group;
		AxisType axis_type;
		bool axis, major, minor;
	}

	/// <summary>
	/// Holds tick-mark and tick-label spacing for a category axis; only spacings given through the
	/// two Set methods are written.
	/// </summary>
	internal class AxisCategoryScaleCommand : ChartCommand
	{
		internal AxisCategoryScaleCommand(IChart chart, IAxis axis)
			: base(chart)
		{
			this.axis = axis;
			dirty = AxisCategoryFlags.None;
		}

		public override string DisplayText
		{
			get
			{
				return "Axis Category Scale";
			}
		}

		public override CommandUndoSupport UndoSupport
		{
			get
			{
				return CommandUndoSupport.None;
			}
		}

		protected override bool Execute()
		{
			// dirty starts at None, so a command with no Set calls changes nothing and still
			// returns true.
			if (DirtyTMSpacing)
				Axis.TickMarkSpacing = tick_mark_spacing;

			if (DirtyLabelSpacing)
			{
				// When auto is true, the stored tick_label_spacing number is ignored and the axis
				// is switched to automatic spacing instead.
				if (tick_label_spacing_auto)
					Axis.TickLabelSpacingIsAuto = true;
				else
					Axis.TickLabelSpacing = tick_label_spacing;
			}

			return true;
		}

		internal IAxis Axis
		{
			get
			{
				return axis;
			}
		}

		/// <summary>
		/// Records the spacing and marks bit 1; calling it again overwrites the value while the bit
		/// stays set.
		/// </summary>
		internal void SetTickMarkSpacing(int tick_mark_spacing)
		{
			this.tick_mark_spacing = tick_mark_spacing;
			this.dirty |= AxisCategoryFlags.TickMarkSpacing;
		}

		/// <summary>
		/// Example: SetTickLabelSpacing(3, false) stores 3 and bit 2, so Execute writes
		/// TickLabelSpacing = 3; SetTickLabelSpacing(3, true) makes Execute set
		/// TickLabelSpacingIsAuto instead.
		/// </summary>
		internal void SetTickLabelSpacing(int tick_label_spacing, bool auto)
		{
			this.tick_label_spacing = tick_label_spacing;
			this.tick_label_spacing_auto = auto;
			this.dirty |= AxisCategoryFlags.TickLabelSpacing;
		}

		bool DirtyTMSpacing
		{
			get
			{
				return (dirty & AxisCategoryFlags.TickMarkSpacing) != 0;
			}
		}

		bool DirtyLabelSpacing
		{
			get
			{
				return (dirty & AxisCategoryFlags.TickLabelSpacing) != 0;
			}
		}

		/// <summary>
		/// Bit values for dirty; each Set method ORs in one bit and each Dirty property tests it
		/// with a bitwise AND.
		/// </summary>
		enum AxisCategoryFlags
		{
			None				= 0,
			TickMarkSpacing		= 1,
			TickLabelSpacing	= 2,
			All					= 255
		}

		IAxis axis;
		int tick_mark_spacing;
		int tick_label_spacing;
		bool tick_label_spacing_auto;
		AxisCategoryFlags dirty;
	}

	/// <summary>
	/// Sets the category type of one axis whether or not that axis is currently displayed.
	/// </summary>
	internal class AxisTypeCommand : ChartCommand
	{
		internal AxisTypeCommand(IChart chart, AxisGroup axis_group, SpreadsheetGear.Charts.AxisType axis_type, CategoryType category_type)
			: base(chart)
		{
			this.axis_group = axis_group;
			this.axis_type = axis_type;
			this.category_type = category_type;
		}

		public override string DisplayText
		{
			get
			{
				return "Axis Type";
			}
		}

		public override CommandUndoSupport UndoSupport
		{
			get
			{
				return CommandUndoSupport.None;
			}
		}

		protected override bool Execute()
		{
            // The current display state is read first so it can be restored; an axis that was
            // hidden is turned on only for the duration of the CategoryType write.
            bool has_axis = Chart.HasAxis[axis_type, axis_group];
            if (!has_axis)
				Chart.HasAxis[axis_type, axis_group] = true;

			Chart.Axes[axis_type, axis_group].CategoryType = category_type;

            // has_axis is false inside this branch, so the axis is hidden again; an axis that was
            // already displayed stays displayed.
            if (!has_axis)
				Chart.HasAxis[axis_type, axis_group] = has_axis;

			return true;
		}

		AxisGroup axis_group;
		SpreadsheetGear.Charts.AxisType axis_type;
		CategoryType category_type;
	}

	/// <summary>
	/// Writes where an axis crosses, plus the between-categories flag when SetBetweenCategories has
	/// been called.
	/// </summary>
	internal class AxisCrossesCommand : ChartCommand
	{
		internal AxisCrossesCommand(IChart chart, IAxis axis, SpreadsheetGear.Charts.AxisCrosses crosses, double crosses_at)
			: base(chart)
		{
			this.axis = axis;
			this.crosses = crosses;
			this.crosses_at = crosses_at;
			dirty = AxisCrossFlags.Crosses | AxisCrossFlags.CrossesAt;
		}

		public override string DisplayText
		{
			get
			{
				return "Axis Crosses";
			}
		}

		public override CommandUndoSupport UndoSupport
		{
			get
			{
				return CommandUndoSupport.None;
			}
		}

		protected override bool Execute()
		{
			// Crosses is written on every run, but CrossesAt only when the choice is Custom. For
			// example, Custom with crosses_at = 50 writes both values, while any other choice
			// ignores crosses_at and leaves CrossesAt as it was.
			axis.Crosses = crosses;
			if (crosses == SpreadsheetGear.Charts.AxisCrosses.Custom)
				axis.CrossesAt = crosses_at;

			// Only SetBetweenCategories sets this bit; the constructor marks just Crosses and
			// CrossesAt.
			if (DirtyAxisBetweenCategories)
				axis.AxisBetweenCategories = axis_between_categories;

			return true;
		}

		internal void SetBetweenCategories(bool axis_between_categories)
		{
			this.axis_between_categories = axis_between_categories;
			this.dirty |= AxisCrossFlags.BetweenCategories;
		}

		bool DirtyAxisBetweenCategories
		{
			get
			{
				return (dirty & AxisCrossFlags.BetweenCategories) != 0;
			}
		}

		enum AxisCrossFlags
		{
			None					= 0,
			Crosses					= 1,
			CrossesAt				= 2,
			BetweenCategories		= 4,
			All						= 255
		}

		IAxis axis;
		SpreadsheetGear.Charts.AxisCrosses crosses;
		double crosses_at;
		bool axis_between_categories;
		AxisCrossFlags dirty;
	}

	/// <summary>
	/// Carries the scale settings of a date axis: minimum, maximum, major and minor units with
	/// their time units, and the base unit, each with an auto option.
	/// </summary>
	internal class AxisDateScaleCommand : ChartCommand
	{
		internal AxisDateScaleCommand(IChart chart, IAxis axis)
			: base(chart)
		{
			this.axis = axis;
			dirty = AxisDateFlags.None;
		}

		public override string DisplayText
		{
			get
			{
				return "Axis Date Scale";
			}
		}

		public override CommandUndoSupport UndoSupport
		{
			get
			{
				return CommandUndoSupport.None;
			}
		}

		protected override bool Execute()
		{
			// Each block runs only when its Set method was called; within a block, the auto flag
			// wins over the stored number.
			if (DirtyMinScale)
			{
				if (min_scale_auto)
					Axis.MinimumScaleIsAuto = true;
				else
					Axis.MinimumScale = min_scale;
			}
			if (DirtyMaxScale)
			{
				if (max_scale_auto)
					Axis.MaximumScaleIsAuto = true;
				else
					Axis.MaximumScale = max_scale;
			}
			if (DirtyMajorUnit)
			{
				if (major_unit_auto)
					Axis.MajorUnitIsAuto = true;
				else
				{
					// The unit's TimeUnit is written before the unit count, pairing the two as
					// they were given to SetMajorUnit.
					Axis.MajorUnitScale = major_unit_scale;
					Axis.MajorUnit = major_unit;
				}
			}
			if (DirtyMinorUnit)
			{
				if (minor_unit_auto)
					Axis.MinorUnitIsAuto = true;
				else
				{
					// The minor unit follows the same order as the major unit: scale first, then
					// count.
					Axis.MinorUnitScale = minor_unit_scale;
					Axis.MinorUnit = minor_unit;
				}
			}
			if (DirtyBaseUnit)
			{
				if (base_unit_auto)
					Axis.BaseUnitIsAuto = true;
				else
					Axis.BaseUnit = base_unit;
			}
			
			return true;
		}

		internal IAxis Axis
		{
			get
			{
				return axis;
			}
		}

		/// <summary>
		/// Like the other Set methods, this only stores state; nothing reaches the axis until
		/// Execute runs, and the last call for a setting wins.
		/// </summary>
		internal void SetBaseUnit(TimeUnit base_unit, bool auto)
		{
			this.base_unit = base_unit;
			this.base_unit_auto = auto;
			this.dirty |= AxisDateFlags.BaseUnit;
		}

		internal void SetMinimumScale(double min_scale, bool auto)
		{
			this.min_scale = min_scale;
			this.min_scale_auto = auto;
			this.dirty |= AxisDateFlags.MinimumScale;
		}

		internal void SetMaximumScale(double max_scale, bool auto)
		{
			this.max_scale = max_scale;
			this.max_scale_auto = auto;
			this.dirty |= AxisDateFlags.MaximumScale;
		}

		/// <summary>
		/// Example: SetMinimumScale(0, false) followed by SetMajorUnit(u, 7, false) leaves dirty =
		/// 1 | 4 = 5. Execute then writes MinimumScale = 0, MajorUnitScale = u and MajorUnit = 7,
		/// and leaves the maximum, minor and base units untouched.
		/// </summary>
		internal void SetMajorUnit(TimeUnit major_unit_scale, double major_unit, bool auto)
		{
			this.major_unit_scale = major_unit_scale;
			this.major_unit = major_unit;
			this.major_unit_auto = auto;
			this.dirty |= AxisDateFlags.MajorUnit;
		}

		internal void SetMinorUnit(TimeUnit minor_unit_scale, double minor_unit, bool auto)
		{
			this.minor_unit_scale = minor_unit_scale;
			this.minor_unit = minor_unit;
			this.minor_unit_auto = auto;
			this.dirty |= AxisDateFlags.MinorUnit;
		}

		bool DirtyMinScale
		{
			get
			{
				return (dirty & AxisDateFlags.MinimumScale) != 0;
			}
		}

		bool DirtyMaxScale
		{
			get
			{
				return (dirty & AxisDateFlags.MaximumScale) != 0;
			}
		}

		bool DirtyMajorUnit
		{
			get
			{
				return (dirty & AxisDateFlags.MajorUnit) != 0;
			}
		}

		bool DirtyMinorUnit
		{
			get
			{
				return (dirty & AxisDateFlags.MinorUnit) != 0;
			}
		}

		bool DirtyBaseUnit
		{
			get
			{
				return (dirty & AxisDateFlags.BaseUnit) != 0;
			}
		}

		/// <summary>
		/// Powers of two, so combinations stay distinct; for example, MinimumScale | MaximumScale =
		/// 3.
		/// </summary>
		enum AxisDateFlags
		{
			None			= 0,
			MinimumScale	= 1,
			MaximumScale	= 2,
			MajorUnit		= 4,
			MinorUnit		= 8,
			BaseUnit		= 16,
			All				= 255
		}

		IAxis axis;
		double min_scale, max_scale, major_unit, minor_unit;
		bool min_scale_auto, max_scale_auto, major_unit_auto, minor_unit_auto;
		TimeUnit major_unit_scale, minor_unit_scale, base_unit;
		bool base_unit_auto;
		AxisDateFlags dirty;
	}

	/// <summary>
	/// Moves one series to the given axis group; the write happens on every run.
	/// </summary>
	internal class SeriesAxisGroupCommand : ChartCommand
	{
		internal SeriesAxisGroupCommand(IChart chart, ISeries charting_series, SpreadsheetGear.Charts.AxisGroup axis_group)
			: base(chart)
		{
			this.charting_series = charting_series;
			this.axis_group = axis_group;
		}

		public override string DisplayText
		{
			get
			{
				return "Axis Group";
			}
		}

		public override CommandUndoSupport UndoSupport
		{
			get
			{
				return CommandUndoSupport.None;
			}
		}

		protected override bool Execute()
		{
			charting_series.AxisGroup = axis_group;
			return true;
		}

		ISeries charting_series;
		SpreadsheetGear.Charts.AxisGroup axis_group;
	}

	/// <summary>
	/// Edits the display, gridlines, tick marks, plot order and tick-label position of one axis;
	/// only settings whose Set method was called are written.
	/// </summary>
	internal class AxisOptionsCommand : ChartCommand
	{
		internal AxisOptionsCommand(IChart chart, IAxis axis)
			: base(chart)
		{
			this.axis_reference = axis;
			dirty = AxisOptionFlags.None;
		}

		public override string DisplayText
		{
			get
			{
				return "Axis Options";
			}
		}

		public override CommandUndoSupport UndoSupport
		{
			get
			{
				return CommandUndoSupport.None;
			}
		}

		protected override bool Execute()
		{
            // Display goes through the chart's HasAxis indexer, keyed by the axis's own Type and
            // AxisGroup, because that flag lives on the chart rather than on the axis.
            if (DirtyDisplay)
                Chart.HasAxis[Axis.Type, Axis.AxisGroup] = display;

			// The remaining settings are written to the IAxis held since construction, after any
			// change to display.
			if (DirtyMajorGridlines)
				Axis.HasMajorGridlines = major_gridlines;

			if (DirtyMinorGridlines)
				Axis.HasMinorGridlines = minor_gridlines;

			if (DirtyMajorTickMark)
				Axis.MajorTickMark = major_tick_mark;

			if (DirtyMinorTickMark)
				Axis.MinorTickMark = minor_tick_mark;

			if (DirtyReversePlotOrder)
				Axis.ReversePlotOrder = reverse_plot_order;

			if (DirtyTickLabelPosition)
				Axis.TickLabelPosition = tick_label_position;
			
			return true;
		}

		internal IAxis Axis
		{
			get
			{
				return axis_reference;
			}
		}

		/// <summary>
		/// The cast requires the axis given at construction to be an AxisAdapter; any other IAxis
		/// makes this getter throw InvalidCastException.
		/// </summary>
		internal AxisAdapter AxisObject
		{
			get
			{
				return (AxisAdapter)axis_reference;
			}
		}

		/// <summary>
		/// display is the value HasAxis receives in Execute, so false hides the axis.
		/// </summary>
		internal void SetHasAxis(bool display)
		{
			this.display = display;
			this.dirty |= AxisOptionFlags.HasAxis;
		}

		internal void SetMajorGridlines(bool major_gridlines)
		{
			this.major_gridlines = major_gridlines;
			this.dirty |= AxisOptionFlags.MajorGridlines;
		}

		internal void SetMinorGridlines(bool minor_gridlines)
		{
			this.minor_gridlines = minor_gridlines;
			this.dirty |= AxisOptionFlags.MinorGridlines;
		}

		internal void SetMajorTickMark(TickMark major_tick_mark)
		{
			this.major_tick_mark = major_tick_mark;
			this.dirty |= AxisOptionFlags.MajorTickMark;
		}

		internal void SetMinorTickMark(TickMark minor_tick_mark)
		{
			this.minor_tick_mark = minor_tick_mark;
			this.dirty |= AxisOptionFlags.MinorTickMark;
		}

		internal void SetReversePlotOrder(bool reverse_plot_order)
		{
			this.reverse_plot_order = reverse_plot_order;
			this.dirty |= AxisOptionFlags.ReversePlotOrder;
		}

		internal void SetTickLabelPosition(TickLabelPosition tick_label_position)
		{
			this.tick_label_position = tick_label_position;
			this.dirty |= AxisOptionFlags.TickLabelPosition;
		}

		bool DirtyDisplay
		{
			get
			{
				return (dirty & AxisOptionFlags.HasAxis) != 0;
			}
		}

		bool DirtyMajorGridlines
		{
			get
			{
				return (dirty & AxisOptionFlags.MajorGridlines) != 0;
			}
		}

		bool DirtyMinorGridlines
		{
			get
			{
				return (dirty & AxisOptionFlags.MinorGridlines) != 0;
			}
		}

		bool DirtyMajorTickMark
		{
			get
			{
				return (dirty & AxisOptionFlags.MajorTickMark) != 0;
			}
		}

		bool DirtyMinorTickMark
		{
			get
			{
				return (dirty & AxisOptionFlags.MinorTickMark) != 0;
			}
		}

		bool DirtyReversePlotOrder
		{
			get
			{
				return (dirty & AxisOptionFlags.ReversePlotOrder) != 0;
			}
		}

		bool DirtyTickLabelPosition
		{
			get
			{
				return (dirty & AxisOptionFlags.TickLabelPosition) != 0;
			}
		}

		/// <summary>
		/// ReversePlotOrder takes bit 8 and the tick marks take bits 16 and 32, yet Execute writes
		/// the tick marks first; the bit values set no order.
		/// </summary>
		enum AxisOptionFlags
		{
			None				= 0,
			HasAxis				= 1,
			MajorGridlines		= 2,
			MinorGridlines		= 4,
			ReversePlotOrder	= 8,
			MajorTickMark		= 16,
			MinorTickMark		= 32,
			TickLabelPosition	= 64,
			All					= 255
		}

		IAxis axis_reference;
		bool display, major_gridlines, minor_gridlines, reverse_plot_order;
		TickMark major_tick_mark, minor_tick_mark;
		TickLabelPosition tick_label_position;
		AxisOptionFlags dirty;
	}

	/// <summary>
	/// Sets or clears an axis title from one text value.
	/// </summary>
	internal class AxisTitleCommand : ChartCommand
	{
		internal AxisTitleCommand(IChart chart, IAxis axis, string text)
			: base(chart)
		{
			this.axis = axis;
			this.text = text;
		}

		public override string DisplayText
		{
			get
			{
				return "Axis Title";
			}
		}

		public override CommandUndoSupport UndoSupport
		{
			get
			{
				return CommandUndoSupport.None;
			}
		}

		protected override bool Execute()
		{
			// A null or empty string removes the title; any other text turns the title on and then
			// sets its text.
			if (text != null && text.Length > 0)
			{
				// HasTitle is set before AxisTitle is read. The title is then cast to
				// AxisAdapter.AxisTitleWrapper to reach SetText, so the axis must supply that
				// wrapper type.
				axis.HasTitle = true;
                ((AxisAdapter.AxisTitleWrapper)axis.AxisTitle).SetText(text);
			}
			else
				axis.HasTitle = false;
			return true;
		}

		IAxis axis;
		string text;
	}

	/// <summary>
	/// Writes IncludeInLayout on the axis title on every run; HasTitle is not touched.
	/// </summary>
	internal class AxisTitleLayoutCommand : ChartCommand
	{
		internal AxisTitleLayoutCommand(IChart chart, IAxis axis, bool include_in_layout)
			: base(chart)
		{
			this.axis = axis;
			this.include_in_layout = include_in_layout;
		}

		public override string DisplayText
		{
			get
			{
				return "Axis Title Layout";
			}
		}

		public override CommandUndoSupport UndoSupport
		{
			get
			{
				return CommandUndoSupport.None;
			}
		}


		protected override bool Execute()
		{
			axis.AxisTitle.IncludeInLayout = include_in_layout;
			return true;
		}

		IAxis axis;
		bool include_in_layout;
	}

	/// <summary>
	/// Carries value-axis scale settings: minimum, maximum, major and minor units, each with an
	/// auto option, and the scale type with a logarithm base.
	/// </summary>
	internal class AxisValueScaleCommand : ChartCommand
	{
		internal AxisValueScaleCommand(IChart chart, IAxis axis)
			: base(chart)
		{
			this.axis = axis;
			dirty = AxisValueFlags.None;
		}

		public override string DisplayText
		{
			get
			{
				return "Axis Value Scale";
			}
		}

		public override CommandUndoSupport UndoSupport
		{
			get
			{
				return CommandUndoSupport.None;
			}
		}

		protected override bool Execute()
		{
			if (DirtyMinScale)
			{
				if (min_scale_auto)
					Axis.MinimumScaleIsAuto = true;
				else
					Axis.MinimumScale = min_scale;
			}
			if (DirtyMaxScale)
			{
				if (max_scale_auto)
					Axis.MaximumScaleIsAuto = true;
				else
					Axis.MaximumScale = max_scale;
			}
			// Unlike in the date-axis command, the units here are plain numbers with no TimeUnit.
			if (DirtyMajorUnit)
			{
				if (major_unit_auto)
					Axis.MajorUnitIsAuto = true;
				else
					Axis.MajorUnit = major_unit;
			}
			if (DirtyMinorUnit)
			{
				if (minor_unit_auto)
					Axis.MinorUnitIsAuto = true;
				else
					Axis.MinorUnit = minor_unit;
			}
			// ScaleType is written first and LogBase follows only for Logarithmic.
			// SetScaleType(Logarithmic, 10) writes both values, while SetScaleType(Linear, 10)
			// writes only the type and ignores the 10.
			if (DirtyScaleType)
			{
				Axis.ScaleType = scale_type;
				switch (scale_type)
				{
					case ScaleType.Logarithmic:
						Axis.LogBase = log_base;
						break;
				}
			}

			return true;
		}

		internal IAxis Axis
		{
			get
			{
				return axis;
			}
		}

		internal void SetMinimumScale(double min_scale, bool auto)
		{
			this.min_scale = min_scale;
			this.min_scale_auto = auto;
			this.dirty |= AxisValueFlags.MinimumScale;
		}

		internal void SetMaximumScale(double max_scale, bool auto)
		{
			this.max_scale = max_scale;
			this.max_scale_auto = auto;
			this.dirty |= AxisValueFlags.MaximumScale;
		}

		internal void SetMajorUnit(double major_unit, bool auto)
		{
			this.major_unit = major_unit;
			this.major_unit_auto = auto;
			this.dirty |= AxisValueFlags.MajorUnit;
		}

		internal void SetMinorUnit(double minor_unit, bool auto)
		{
			this.minor_unit = minor_unit;
			this.minor_unit_auto = auto;
			this.dirty |= AxisValueFlags.MinorUnit;
		}

		/// <summary>
		/// Both values are stored under a single bit, so the scale type and the base are applied in
		/// the same pass.
		/// </summary>
		internal void SetScaleType(ScaleType scale_type, double log_base)
		{
			this.scale_type = scale_type;
			this.log_base = log_base;
			this.dirty |= AxisValueFlags.ScaleType;
		}

		bool DirtyMinScale
		{
			get
			{
				return (dirty & AxisValueFlags.MinimumScale) != 0;
			}
		}

		bool DirtyMaxScale
		{
			get
			{
				return (dirty & AxisValueFlags.MaximumScale) != 0;
			}
		}

		bool DirtyMajorUnit
		{
			get
			{
				return (dirty & AxisValueFlags.MajorUnit) != 0;
			}
		}

		bool DirtyMinorUnit
		{
			get
			{
				return (dirty & AxisValueFlags.MinorUnit) != 0;
			}
		}

		bool DirtyScaleType
		{
			get
			{
				return (dirty & AxisValueFlags.ScaleType) != 0;
			}
		}

		enum AxisValueFlags
		{
			None			= 0,
			MinimumScale	= 1,
			MaximumScale	= 2,
			MajorUnit		= 4,
			MinorUnit		= 8,
			ScaleType		= 16,
			All				= 255
		}

		IAxis axis;
		double min_scale, max_scale, major_unit, minor_unit, log_base;
		bool min_scale_auto, max_scale_auto, major_unit_auto, minor_unit_auto;
		ScaleType scale_type;
		AxisValueFlags dirty;
	}

	/// <summary>
	/// Edits chart-group options such as gap width, overlap, and the bubble and doughnut settings;
	/// the chart handed to the base class is taken from the group itself.
	/// </summary>
	internal class ChartGroupOptionsCommand : ChartCommand
	{
		internal ChartGroupOptionsCommand(IChartGroup chart_group)
			: base(chart_group.Chart)
		{
			this.chart_group = chart_group;
			dirty = ChartGroupFlags.None;
		}

		public override string DisplayText
		{
			get
			{
				return "ChartGroup Options";
			}
		}

		public override CommandUndoSupport UndoSupport
		{
			get
			{
				return CommandUndoSupport.None;
			}
		}

		protected override bool Execute()
		{
			if (DirtyBubbleScale)
				ChartGroup.BubbleScale = bubble_scale;

			if (DirtyDoughnutHoleSize)
				ChartGroup.DoughnutHoleSize = doughnut_hole_size;

			if (DirtyFirstSliceAngle)
				ChartGroup.FirstSliceAngle = first_slice_angle;

			// Gap depth is written to the chart, not to the chart group, unlike every other option
			// in this method.
			if (DirtyGapDepth)
				Chart.GapDepth = gap_depth;

			if (DirtyGapWidth)
				ChartGroup.GapWidth = gap_width;

			if (DirtyHasDropLines)
				ChartGroup.HasDropLines = has_drop_lines;

			if (DirtyHasHiLoLines)
				ChartGroup.HasHiLoLines = has_hi_lo_lines;

			if (DirtyHasUpDownBars)
				ChartGroup.HasUpDownBars = has_up_down_bars;

			if (DirtyHasRadarAxisLabels)
				ChartGroup.HasRadarAxisLabels = has_radar_axis_labels;

			if (DirtyOverlap)
				ChartGroup.Overlap = overlap;

			if (DirtyShowNegativeBubbles)
				ChartGroup.ShowNegativeBubbles = show_negative_bubbles;

			if (DirtySizeRepresents)
				ChartGroup.SizeRepresents = size_represents;

			if (DirtyVaryByCategories)
				ChartGroup.VaryByCategories = vary_by_categories;

			return true;
		}

		internal IChartGroup ChartGroup
		{
			get
			{
				return chart_group;
			}
		}

		/// <summary>
		/// Each Set method here stores one value and ORs in its bit, so several calls combine. For
		/// example, SetGapWidth and SetOverlap give dirty = 2 | 1 = 3.
		/// </summary>
		internal void SetBubbleScale(double bubble_scale)
		{
			this.bubble_scale = bubble_scale;
			dirty |= ChartGroupFlags.BubbleScale;
		}

		internal void SetDoughnutHoleSize(double doughnut_hole_size)
		{
			this.doughnut_hole_size = doughnut_hole_size;
			dirty |= ChartGroupFlags.DoughnutHoleSize;
		}

		internal void SetFirstSliceAngle(double first_slice_angle)
		{
			this.first_slice_angle = first_slice_angle;
			dirty |= ChartGroupFlags.FirstSliceAngle;
		}

		internal void SetGapDepth(double gap_depth)
		{
			this.gap_depth = gap_depth;
			dirty |= ChartGroupFlags.GapDepth;
		}

		internal void SetGapWidth(double gap_width)
		{
			this.gap_width = gap_width;
			dirty |= ChartGroupFlags.GapWidth;
		}

		internal void SetHasDropLines(bool has_drop_lines)
		{
			this.has_drop_lines = has_drop_lines;
			dirty |= ChartGroupFlags.HasDropLines;
		}

		internal void SetHasHiLoLines(bool has_hi_lo_lines)
		{
			this.has_hi_lo_lines = has_hi_lo_lines;
			dirty |= ChartGroupFlags.HasHiLoLines;
		}

		internal void SetHasUpDownBars(bool has_up_down_bars)
		{
			this.has_up_down_bars = has_up_down_bars;
			dirty |= ChartGroupFlags.HasUpDownBars;
		}

		internal void SetHasRadarAxisLabels(bool has_radar_axis_labels)
		{
			this.has_radar_axis_labels = has_radar_axis_labels;
			dirty |= ChartGroupFlags.HasRadarAxisLabels;
		}

		internal void SetOverlap(double overlap)
		{
			this.overlap = overlap;
			dirty |= ChartGroupFlags.Overlap;
		}

		internal void SetShowNegativeBubbles(bool show_negative_bubbles)
		{
			this.show_negative_bubbles = show_negative_bubbles;
			dirty |= ChartGroupFlags.ShowNegativeBubbles;
		}

		internal void SetSizeRepresents(SizeRepresents size_represents)
		{
			this.size_represents = size_represents;
			dirty |= ChartGroupFlags.SizeRepresents;
		}

		internal void SetVaryByCategories(bool vary_by_categories)
		{
			this.vary_by_categories = vary_by_categories;
			dirty |= ChartGroupFlags.VaryByCategories;
		}

		bool DirtyBubbleScale
		{
			get
			{
				return (dirty & ChartGroupFlags.BubbleScale) != 0;
			}
		}

		bool DirtyDoughnutHoleSize
		{
			get
			{
				return (dirty & ChartGroupFlags.DoughnutHoleSize) != 0;
			}
		}

		bool DirtyFirstSliceAngle
		{
			get
			{
				return (dirty & ChartGroupFlags.FirstSliceAngle) != 0;
			}
		}

		bool DirtyGapDepth
		{
			get
			{
				return (dirty & ChartGroupFlags.GapDepth) != 0;
			}
		}

		bool DirtyGapWidth
		{
			get
			{
				return (dirty & ChartGroupFlags.GapWidth) != 0;
			}
		}

		bool DirtyHasDropLines
		{
			get
			{
				return (dirty & ChartGroupFlags.HasDropLines) != 0;
			}
		}

		bool DirtyHasHiLoLines
		{
			get
			{
				return (dirty & ChartGroupFlags.HasHiLoLines) != 0;
			}
		}

		bool DirtyHasUpDownBars
		{
			get
			{
				return (dirty & ChartGroupFlags.HasUpDownBars) != 0;
			}
		}

		bool DirtyHasRadarAxisLabels
		{
			get
			{
				return (dirty & ChartGroupFlags.HasRadarAxisLabels) != 0;
			}
		}

		bool DirtyOverlap
		{
			get
			{
				return (dirty & ChartGroupFlags.Overlap) != 0;
			}
		}

		bool DirtyShowNegativeBubbles
		{
			get
			{
				return (dirty & ChartGroupFlags.ShowNegativeBubbles) != 0;
			}
		}

		bool DirtySizeRepresents
		{
			get
			{
				return (dirty & ChartGroupFlags.SizeRepresents) != 0;
			}
		}

		bool DirtyVaryByCategories
		{
			get
			{
				return (dirty & ChartGroupFlags.VaryByCategories) != 0;
			}
		}

		/// <summary>
		/// Thirteen option bits run from 1 to 4096, and All is a 16-bit mask.
		/// </summary>
		enum ChartGroupFlags
		{
			None					= 0,
			Overlap					= 1,
			GapWidth				= 2,
			GapDepth				= 4,
			FirstSliceAngle			= 8,
			DoughnutHoleSize		= 16,
			BubbleScale				= 32,
			SizeRepresents			= 64,
			ShowNegativeBubbles		= 128,
			HasDropLines			= 256,
			HasHiLoLines			= 512,
			HasUpDownBars			= 1024,
			HasRadarAxisLabels		= 2048,
			VaryByCategories		= 4096,
			All						= 65535
		}

		IChartGroup chart_group;
		double overlap, bubble_scale, doughnut_hole_size, first_slice_angle, gap_depth, gap_width;
		bool has_drop_lines, has_hi_lo_lines, has_up_down_bars, has_radar_axis_labels, show_negative_bubbles, vary_by_categories;
		SizeRepresents size_represents;
		ChartGroupFlags dirty;
	}

	/// <summary>
	/// Sets or clears the chart title from one text value, in the same way AxisTitleCommand does
	/// for an axis.
	/// </summary>
	internal class ChartTitleCommand : ChartCommand
	{
		internal ChartTitleCommand(IChart chart, string text)
			: base(chart)
		{
			this.text = text;
		}

		public override string DisplayText
		{
			get
			{
				return "Chart Title";
			}
		}

		public override CommandUndoSupport UndoSupport
		{
			get
			{
				return CommandUndoSupport.None;
			}
		}

		protected override bool Execute()
		{
			// Null or empty text turns the title off. Otherwise HasTitle is set before ChartTitle
			// is read and cast to ChartTitleView to reach SetText, so the chart must supply that
			// type.
			if (text != null && text.Length > 0)
			{
				Chart.HasTitle = true;
                ((ChartTitleView)Chart.ChartTitle).SetText(text);
			}
			else
				Chart.HasTitle = false;
			return true;
		}

		string text;
	}

	/// <summary>
	/// Writes IncludeInLayout on the chart title on every run.
	/// </summary>
	internal class ChartTitleLayoutCommand : ChartCommand
	{
		internal ChartTitleLayoutCommand(IChart chart, bool include_in_layout)
			: base(chart)
		{
			this.include_in_layout = include_in_layout;
		}

		public override string DisplayText
		{
			get
			{
				return "Chart Title Layout";
			}
		}

		public override CommandUndoSupport UndoSupport
		{
			get
			{
				return CommandUndoSupport.None;
			}
		}

		protected override bool Execute()
		{
			Chart.ChartTitle.IncludeInLayout = include_in_layout;
			return true;
		}

		bool include_in_layout;
	}

	/// <summary>
	/// Changes the chart type of the whole chart, or of one series when SetSeries has been given a
	/// non-null series.
	/// </summary>
	internal class ChartTypeCommand : ChartCommand
	{
		internal ChartTypeCommand(IChart chart, SpreadsheetGear.Charts.ChartType chart_type)
			: base(chart)
		{
			this.chart_type = chart_type;
		}

		public override string DisplayText
		{
			get
			{
				return "Chart Type";
			}
		}

		public override CommandUndoSupport UndoSupport
		{
			get
			{
				return CommandUndoSupport.None;
			}
		}

		internal bool HasSeries
		{
			get
			{
				return charting_series != null;
			}
		}

		/// <summary>
		/// Passing null clears the series again, so Execute falls back to the whole chart.
		/// </summary>
		internal void SetSeries(ISeries charting_series)
		{
			this.charting_series = charting_series;
		}

		/// <summary>
		/// The cast requires the series to be a ChartSeriesView; another ISeries throws
		/// InvalidCastException when Execute uses it.
		/// </summary>
		ChartSeriesView Series
		{
			get
			{
				return (ChartSeriesView)charting_series;
			}
		}

		protected override bool Execute()
		{
			// The series path calls SetChartType with false as its second argument; the chart path
			// uses the plain ChartType property.
			if (HasSeries)
				Series.SetChartType(chart_type, false);
			else
				Chart.ChartType = chart_type;
			return true;
		}

		ISeries charting_series;
		SpreadsheetGear.Charts.ChartType chart_type;
	}

	/// <summary>
	/// Replaces the chart's data with the given range, with values_in saying how the range is read;
	/// this happens on every run.
	/// </summary>
	internal class ChartDataSourceCommand : ChartCommand
	{
		internal ChartDataSourceCommand(IChart chart, IRange source, RowCol values_in)
			: base(chart)
		{
			this.source = source;
			this.values_in = values_in;
		}

		public override string DisplayText
		{
			get
			{
				return "Chart Data Source";
			}
		}

		public override CommandUndoSupport UndoSupport
		{
			get
			{
				return CommandUndoSupport.None;
			}
		}

		protected override bool Execute()
		{
			Chart.SetSourceData(source, values_in);
			return true;
		}

		IRange source;
		RowCol values_in;
	}

	/// <summary>
	/// Writes how blank cells are plotted and whether only visible cells are plotted; both values
	/// are written on every run.
	/// </summary>
	internal class ChartDataOptionsCommand : ChartCommand
	{
		internal ChartDataOptionsCommand(IChart chart, DisplayBlanksAs display_blanks_as, bool plot_visible_only)
			: base(chart)
		{
			this.display_blanks_as = display_blanks_as;
			this.plot_visible_only = plot_visible_only;
		}

		public override string DisplayText
		{
			get
			{
				return "Chart Data Options";
			}
		}

		public override CommandUndoSupport UndoSupport
		{
			get
			{
				return CommandUndoSupport.None;
			}
		}

		protected override bool Execute()
		{
			Chart.DisplayBlanksAs = display_blanks_as;
			Chart.PlotVisibleOnly = plot_visible_only;
			return true;
		}

		DisplayBlanksAs display_blanks_as;
		bool plot_visible_only;
	}

	/// <summary>
	/// Deletes one series after asking for confirmation.
	/// </summary>
	internal class DeleteSeriesCommand : ChartCommand
	{
		internal DeleteSeriesCommand(IChart chart, ISeries series)
			: base(chart)
		{
			this.series = series;
		}

		public override string DisplayText
		{
			get
			{
				return "Delete Series";
			}
		}

		public override CommandUndoSupport UndoSupport
		{
			get
			{
				return CommandUndoSupport.None;
			}
		}

		protected override bool Execute()
		{
			// The series is removed only when the confirmation returns SheetState.Value6. Any
			// other result leaves the chart unchanged and Execute returns false, the one path in
			// these commands that does so.
			if (ShowConfirmationWithEvent("This series will be permanently deleted from the chart.", ConfirmationEvent.DeleteSeries) == SheetState.Value6)
			{
				series.Delete();
				return true;
			}
			return false;
		}

		ISeries series;
	}

	/// <summary>
	/// Removes the given trendline without asking for confirmation.
	/// </summary>
	internal class DeleteTrendlineCommand : ChartCommand
	{
		internal DeleteTrendlineCommand(IChart chart, ITrendline trendline)
			: base(chart)
		{
			this.trendline = trendline;
		}

		public override string DisplayText
		{
			get
			{
				return "Delete Trendline";
			}
		}

		public override CommandUndoSupport UndoSupport
		{
			get
			{
				return CommandUndoSupport.None;
			}
		}

		protected override bool Execute()
		{
			trendline.Delete();
			return true;
		}

		ITrendline trendline;
	}

	/// <summary>
	/// Adds or reshapes error bars on one series from a direction, include choice, type, end cap
	/// and amount.
	/// </summary>
	internal class FormatErrorBarsCommand : ChartCommand
	{
		internal FormatErrorBarsCommand(IChart chart, ISeries charting_series, ErrorBarDirection direction, ErrorBarInclude include,
			ErrorBarType type, EndStyleCap end_style_cap, double value, string plus_value, string minus_value)
			: base(chart)
		{
			this.charting_series = charting_series;
			this.direction = direction;
			this.include = include;
			this.type = type;
			this.end_style_cap = end_style_cap;
			this.value = value;
			this.plus_value = plus_value;
			this.minus_value = minus_value;
		}

		public override string DisplayText
		{
			get
			{
				return "Format Error Bars";
			}
		}

		public override CommandUndoSupport UndoSupport
		{
			get
			{
				return CommandUndoSupport.None;
			}
		}

		protected override bool Execute()
		{
			IErrorBars error_bar = null;
			// Custom error bars take their amounts from the plus and minus strings. Every other
			// type uses the single numeric value, and the inputs it does not use are ignored.
			switch (type)
			{
				case ErrorBarType.Custom:
					error_bar = charting_series.ErrorBar(direction, include, type, plus_value, minus_value);
					break;
				default:
					error_bar = charting_series.ErrorBar(direction, include, type, value);
					break;
			}

			// The end cap is set only when ErrorBar returns an object; a null result skips it, and
			// Execute still returns true.
			if (error_bar != null)
				error_bar.EndStyle = end_style_cap;

			return true;
		}

		ISeries charting_series;
		ErrorBarDirection direction;
		ErrorBarInclude include;
		ErrorBarType type;
		EndStyleCap end_style_cap;
		double value;
		string plus_value, minus_value;
	}

	/// <summary>
	/// Sets the text orientation of one chart element, as the alignment panel records it.
	/// </summary>
	internal class ChartAlignmentCommand : ChartCommand
	{
		ChartFormatProvider provider;
		AlignmentFormatting.AlignmentState state;

		/// <summary>
		/// state starts empty and is filled through GetAlignmentState; the same object also
		/// supplies DisplayText.
		/// </summary>
		internal ChartAlignmentCommand(IChart chart, ChartFormatProvider provider)
			: base(chart)
		{
			this.provider = provider;
			state = new AlignmentFormatting.AlignmentState();
		}

		public override string DisplayText
		{
			get
			{
				return state.CommandName;
			}
		}

		public override CommandUndoSupport UndoSupport
		{
			get
			{
				return CommandUndoSupport.None;
			}
		}

		/// <summary>
		/// Callers record the orientation through the object returned here.
		/// </summary>
		internal AlignmentFormatting.AlignmentState GetAlignmentState()
		{
			return state;
		}

		protected override bool Execute()
		{
			// Without a recorded orientation nothing is written, and the command still succeeds.
			if (state.HasOrientation())
				provider.SetOrientation(Chart, state.GetOrientation());
			return true;
		}
	}

	/// <summary>
	/// Applies the border formatting collected in Options to one chart element through its target.
	/// </summary>
	internal class ChartFormatCommand : ChartCommand
	{
		IChartObjectTarget target;
		BorderFormats.BorderFormatOptions options;

		internal ChartFormatCommand(IChart chart, IChartObjectTarget target)
			: base(chart)
		{
			this.target = target;
			options = new BorderFormats.BorderFormatOptions();
		}

		public override string DisplayText
		{
			get
			{
				return Options.DisplayName;
			}
		}

		/// <summary>
		/// Callers fill Options before execution; its DisplayName is also the command's display
		/// text.
		/// </summary>
		internal BorderFormats.BorderFormatOptions Options
		{
			get
			{
				return options;
			}
		}

		public override CommandUndoSupport UndoSupport
		{
			get
			{
				return CommandUndoSupport.None;
			}
		}

		protected override bool Execute()
		{
			// When Options records no changes, Execute writes nothing and still returns true.
			if (options.HasChanges)
				target.ApplyFormat(Chart, options.Format);
			return true;
		}
	}

	/// <summary>
	/// Applies the fill settings collected in Options to one chart format.
	/// </summary>
	internal class FillFormatCommand : ChartCommand
	{
		IChartFormat chartFormat;
		FillCommandContainer.CommandTarget options;

		internal FillFormatCommand(IChart chart, IChartFormat chartFormat)
			: base(chart)
		{
			this.chartFormat = chartFormat;
			options = new FillCommandContainer.CommandTarget();
		}

		public override string DisplayText
		{
			get
			{
				return Options.DisplayName();
			}
		}

		internal FillCommandContainer.CommandTarget Options
		{
			get
			{
				return options;
			}
		}

		public override CommandUndoSupport UndoSupport
		{
			get
			{
				return CommandUndoSupport.None;
			}
		}

		protected override bool Execute()
		{
			// No fill is applied by switching the format to automatic fill rather than by writing
			// chartFormat.Fill. The wrapper type is tested first, and a format of neither type is
			// left as it is in this case.
			if (Options.IsNoFill())
			{
                if (chartFormat is CellFormat2.ChartFormatWrapper)
                    ((CellFormat2.ChartFormatWrapper)chartFormat).SetAutomaticFill(true);
                else if (chartFormat is CellFormat2)
                    ((CellFormat2)chartFormat).SetAutomaticFill(true);
			}
			else
				Options.Apply(chartFormat.Fill);

			return true;
		}
	}

	/// <summary>
	/// Applies the font settings collected in Options to the font given at construction, on every
	/// run.
	/// </summary>
	internal class FontFormatCommand : ChartCommand
	{
		IFont font;
		FormatOperations.FontFormat options;

		internal FontFormatCommand(IChart chart, IFont font)
			: base(chart)
		{
			this.font = font;
			options = new FormatOperations.FontFormat();
		}

		public override string DisplayText
		{
			get
			{
				return Options.Title();
			}
		}

		internal FormatOperations.FontFormat Options
		{
			get
			{
				return options;
			}
		}

		public override CommandUndoSupport UndoSupport
		{
			get
			{
				return CommandUndoSupport.None;
			}
		}

		protected override bool Execute()
		{
			Options.ApplyTo(font);
			return true;
		}
	}

	/// <summary>
	/// Applies the line settings collected in Options to one chart format's line.
	/// </summary>
	internal class LineFormatCommand : ChartCommand
	{
		IChartFormat chartFormat;
		LineFormatting.LineFormat options;

		internal LineFormatCommand(IChart chart, IChartFormat chartFormat)
			: base(chart)
		{
			this.chartFormat = chartFormat;
			options = new LineFormatting.LineFormat();
		}

		public override string DisplayText
		{
			get
			{
				return Options.DisplayName();
			}
		}

		internal LineFormatting.LineFormat Options
		{
			get
			{
				return options;
			}
		}

		public override CommandUndoSupport UndoSupport
		{
			get
			{
				return CommandUndoSupport.None;
			}
		}

		protected override bool Execute()
		{
            // Default options switch the format to an automatic line instead of writing
            // chartFormat.Line. The wrapper type is tested first, and any other format type is
            // left unchanged.
            if (Options.IsDefault())
            {
                if (chartFormat is CellFormat2.ChartFormatWrapper)
                    ((CellFormat2.ChartFormatWrapper)chartFormat).SetAutomaticLine(true);
                else if (chartFormat is CellFormat2)
                    ((CellFormat2)chartFormat).SetAutomaticLine(true);
            }
			else
				Options.Apply(chartFormat.Line);
			return true;
		}
	}

	/// <summary>
	/// Adds data labels to a chart element through its target, using the link and number-format
	/// choices held in Options.
	/// </summary>
	internal class DataLabelCommand : ChartCommand
	{
		IChartObjectTarget target;
		DataLabels.DataLabelOptions options;

		internal DataLabelCommand(IChart chart, IChartObjectTarget target)
			: base(chart)
		{
			this.target = target;
			this.options = new DataLabels.DataLabelOptions();
		}

		public override string DisplayText
		{
			get
			{
				return this.Options.DisplayName;
			}
		}

		internal DataLabels.DataLabelOptions Options
		{
			get
			{
				return this.options;
			}
		}

		public override CommandUndoSupport UndoSupport
		{
			get
			{
				return CommandUndoSupport.None;
			}
		}

		protected override bool Execute()
		{
			// The link text is passed only when linking is enabled and is null otherwise; the
			// source-linked number flag is forced to false unless the number section is enabled.
			string linked_to_file = Options.LinkEnabled ? Options.LinkedTo : null;
			bool number_font_linked_to_source = Options.NumberEnabled ? Options.LinkedToSource : false;
			target.AddDataLabels(Chart, linked_to_file, number_font_linked_to_source);

			return true;
		}
	}

	/// <summary>
	/// Writes IncludeInLayout on the legend on every run.
	/// </summary>
	internal class LegendLayoutCommand : ChartCommand
	{
		internal LegendLayoutCommand(IChart chart, bool include_in_layout)
			: base(chart)
		{
			this.include_in_layout = include_in_layout;
		}

		public override string DisplayText
		{
			get
			{
				return "Legend Layout";
			}
		}

		public override CommandUndoSupport UndoSupport
		{
			get
			{
				return CommandUndoSupport.None;
			}
		}

		protected override bool Execute()
		{
			Chart.Legend.IncludeInLayout = include_in_layout;
			return true;
		}

		bool include_in_layout;
	}

	internal class LegendPositionCommand : ChartCommand
	{
		internal LegendPositionCommand(IChart chart, SpreadsheetGear.Charts.LegendPosition legend_position, bool show_legend)
			: base(chart)
		{
			this.legend_position = legend_position;
			this.show_legend = show_legend;
		}

		public override string DisplayText
		{
			get
			{
				return "Legend Position";
			}
		}

		public override CommandUndoSupport UndoSupport
		{
			get
			{
				return CommandUndoSupport.None;
			}
		}

		/// <summary>
		/// Showing the legend turns it on before its position is written. Hiding it ignores
		/// legend_position and leaves the stored position untouched.
		/// </summary>
		protected override bool Execute()
		{
			if (show_legend)
			{
				Chart.HasLegend = true;
				Chart.Legend.Position = legend_position;
			}
			else
				Chart.HasLegend = false;
			return true;
		}

		SpreadsheetGear.Charts.LegendPosition legend_position;
		bool show_legend;
	}

	/// <summary>
	/// Edits a series' name and its category, values and X-values formulas; only the parts given
	/// through the Set methods are written.
	/// </summary>
	internal class SeriesDataCommand : ChartCommand
	{
		internal SeriesDataCommand(IChart chart, ISeries charting_series)
			: base(chart)
		{
			this.charting_series = charting_series;
			dirty = SeriesDataFlags.None;
		}

		public override string DisplayText
		{
			get
			{
				return "Series Data";
			}
		}

		public override CommandUndoSupport UndoSupport
		{
			get
			{
				return CommandUndoSupport.None;
			}
		}

		protected override bool Execute()
		{
			// The updates run in the order name, category, values, X-values, each through the
			// ChartSeriesView cast below.
			if (DirtySeriesName)
				Series.SetName(series_name);

			if (DirtyCategoryFormula)
				Series.SetCategoryFormula(category_formula);

			if (DirtyValuesFormula)
				Series.SetValuesFormula(values_formula);

			if (DirtyXValuesFormula)
				Series.SetCategoryFormula(x_values_formula);

			return true;
		}

		/// <summary>
		/// The cast requires the series to be a ChartSeriesView; another ISeries throws
		/// InvalidCastException.
		/// </summary>
		ChartSeriesView Series
		{
			get
			{
				return (ChartSeriesView)charting_series;
			}
		}

		/// <summary>
		/// Stores the name and bit 1. For example, SetSeriesName followed by SetValuesFormula gives
		/// dirty = 1 | 4 = 5, so only those two values are written.
		/// </summary>
		internal void SetSeriesName(string series_name)
		{
			this.series_name = series_name;
			this.dirty |= SeriesDataFlags.SeriesName;
		}

		internal void SetCategoryFormula(string category_formula)
		{
			this.category_formula = category_formula;
			this.dirty |= SeriesDataFlags.CategoryFormula;
		}

		internal void SetValuesFormula(string values_formula)
		{
			this.values_formula = values_formula;
			this.dirty |= SeriesDataFlags.ValuesFormula;
		}

		internal void SetXValuesFormula(string x_values_formula)
		{
			this.x_values_formula = x_values_formula;
			this.dirty |= SeriesDataFlags.XValuesFormula;
		}

		bool DirtySeriesName
		{
			get
			{
				return (dirty & SeriesDataFlags.SeriesName) != 0;
			}
		}

		bool DirtyCategoryFormula
		{
			get
			{
				return (dirty & SeriesDataFlags.CategoryFormula) != 0;
			}
		}

		bool DirtyValuesFormula
		{
			get
			{
				return (dirty & SeriesDataFlags.ValuesFormula) != 0;
			}
		}

		bool DirtyXValuesFormula
		{
			get
			{
				return (dirty & SeriesDataFlags.XValuesFormula) != 0;
			}
		}

		enum SeriesDataFlags
		{
			None			= 0,
			SeriesName		= 1,
			CategoryFormula	= 2,
			ValuesFormula	= 4,
			XValuesFormula	= 8,
			All				= 255
		}

		ISeries charting_series;
		string series_name, category_formula, values_formula, x_values_formula;
		SeriesDataFlags dirty;
	}

	/// <summary>
	/// Edits a series' Explosion and Smooth values; each is written only if its Set method was
	/// called.
	/// </summary>
	internal class SeriesOptionsCommand : ChartCommand
	{
		internal SeriesOptionsCommand(IChart chart, ISeries charting_series)
			: base(chart)
		{
			this.charting_series = charting_series;
			dirty = SeriesOptionFlags.None;
		}

		public override string DisplayText
		{
			get
			{
				return "Series Options";
			}
		}

		public override CommandUndoSupport UndoSupport
		{
			get
			{
				return CommandUndoSupport.None;
			}
		}

		protected override bool Execute()
		{
			if (DirtyExplosion)
				Series.Explosion = explosion;

			if (DirtySmooth)
				Series.Smooth = smooth;

			return true;
		}

		/// <summary>
		/// Exposes the series given at construction; Execute writes to it directly, with no cast.
		/// </summary>
		internal ISeries Series
		{
			get
			{
				return charting_series;
			}
		}

		internal void SetExplosion(double explosion)
		{
			this.explosion = explosion;
			this.dirty |= SeriesOptionFlags.Explosion;
		}

		internal void SetSmooth(bool smooth)
		{
			this.smooth = smooth;
			this.dirty |= SeriesOptionFlags.Smooth;
		}

		bool DirtyExplosion
		{
			get
			{
				return (dirty & SeriesOptionFlags.Explosion) != 0;
			}
		}

		bool DirtySmooth
		{
			get
			{
				return (dirty & SeriesOptionFlags.Smooth) != 0;
			}
		}

		enum SeriesOptionFlags
		{
			None		= 0,
			Explosion	= 1,
			Smooth		= 2,
			All			= 255
		}

		ISeries charting_series;
		double explosion;
		bool smooth;
		SeriesOptionFlags dirty;
	}

	/// <summary>
	/// Edits one trendline: its type, order, period, forward and backward extension, intercept,
	/// name, and whether the equation and R-squared are displayed.
	/// </summary>
	internal class TrendlineOptionsCommand : ChartCommand
	{
		internal TrendlineOptionsCommand(IChart chart, ITrendline trendline)
			: base(chart)
		{
			this.trendline = trendline;
			dirty = TrendlineFlags.None;
		}

		public override string DisplayText
		{
			get
			{
				return "Trendline Options";
			}
		}

		public override CommandUndoSupport UndoSupport
		{
			get
			{
				return CommandUndoSupport.None;
			}
		}

		protected override bool Execute()
		{
			// The type is written first, through the TrendlineView cast with false as the second
			// argument, so the settings written after it apply to the trendline in its new type.
			if (DirtyType)
				TrendlineView.SetTrendlineType(type, false);

			if (DirtyOrder)
				Trendline.Order = order;

			if (DirtyPeriod)
				Trendline.Period = period;

			if (DirtyForward)
				Trendline.Forward = forward;

			if (DirtyBackward)
				Trendline.Backward = backward;

			if (DirtyName)
			{
				// In the auto case the auto flag itself, which is true here, is written, and the
				// stored name string is ignored.
				if (name_auto)
					Trendline.NameIsAuto = name_auto;
				else
					Trendline.Name = name;
			}

			if (DirtyIntercept)
			{
				// The intercept follows the same rule as the name: auto wins over the stored
				// number.
				if (intercept_auto)
					Trendline.InterceptIsAuto = intercept_auto;
				else
					Trendline.Intercept = intercept;
			}

			if (DirtyEquation)
				Trendline.DisplayEquation = equation;

			if (DirtyRSquared)
				Trendline.DisplayRSquared = r_squared;

			return true;
		}

		internal ITrendline Trendline
		{
			get
			{
				return trendline;
			}
		}

		/// <summary>
		/// The cast requires the trendline to be a ChartSeriesView.TrendlineView; another
		/// ITrendline throws InvalidCastException once the type is set.
		/// </summary>
		internal ChartSeriesView.TrendlineView TrendlineView
		{
			get
			{
				return (ChartSeriesView.TrendlineView)Trendline;
			}
		}

		/// <summary>
		/// Each Set method here sits beside the Dirty property it feeds; it stores its value and
		/// ORs in one bit.
		/// </summary>
		internal void SetBackward(double backward)
		{
			this.backward = backward;
			this.dirty |= TrendlineFlags.Backward;
		}

		bool DirtyBackward
		{
			get
			{
				return (dirty & TrendlineFlags.Backward) != 0;
			}
		}

		internal void SetDisplayEquation(bool equation)
		{
			this.equation = equation;
			this.dirty |= TrendlineFlags.DisplayEquation;
		}

		bool DirtyEquation
		{
			get
			{
				return (dirty & TrendlineFlags.DisplayEquation) != 0;
			}
		}

		internal void SetDisplayRSquared(bool r_squared)
		{
			this.r_squared = r_squared;
			this.dirty |= TrendlineFlags.DisplayRSquared;
		}

		bool DirtyRSquared
		{
			get
			{
				return (dirty & TrendlineFlags.DisplayRSquared) != 0;
			}
		}

		internal void SetForward(double forward)
		{
			this.forward = forward;
			this.dirty |= TrendlineFlags.Forward;
		}

		bool DirtyForward
		{
			get
			{
				return (dirty & TrendlineFlags.Forward) != 0;
			}
		}

		internal void SetOrder(int order)
		{
			this.order = order;
			this.dirty |= TrendlineFlags.Order;
		}

		bool DirtyOrder
		{
			get
			{
				return (dirty & TrendlineFlags.Order) != 0;
			}
		}

		internal void SetPeriod(int period)
		{
			this.period = period;
			this.dirty |= TrendlineFlags.Period;
		}

		bool DirtyPeriod
		{
			get
			{
				return (dirty & TrendlineFlags.Period) != 0;
			}
		}

		internal void SetTrendlineType(SpreadsheetGear.Charts.TrendlineType type)
		{
			this.type = type;
			this.dirty |= TrendlineFlags.TrendlineType;
		}

		bool DirtyType
		{
			get
			{
				return (dirty & TrendlineFlags.TrendlineType) != 0;
			}
		}

		/// <summary>
		/// Example: SetIntercept(0, false) stores 0 with bit 32, so Execute writes Intercept = 0;
		/// SetIntercept(0, true) makes Execute set InterceptIsAuto instead.
		/// </summary>
		internal void SetIntercept(double intercept, bool auto)
		{
			this.intercept = intercept;
			this.intercept_auto = auto;
			this.dirty |= TrendlineFlags.Intercept;
		}

		bool DirtyIntercept
		{
			get
			{
				return (dirty & TrendlineFlags.Intercept) != 0;
			}
		}

		internal void SetName(string name, bool auto)
		{
			this.name = name;
			this.name_auto = auto;
			this.dirty |= TrendlineFlags.Name;
		}

		bool DirtyName
		{
			get
			{
				return (dirty & TrendlineFlags.Name) != 0;
			}
		}

		/// <summary>
		/// Nine option bits run from 1 to 256; Execute tests them in its own statement order,
		/// starting with the type.
		/// </summary>
		enum TrendlineFlags
		{
			None			= 0,
			TrendlineType	= 1,
			Order			= 2,
			Period			= 4,
			Forward			= 8,
			Backward		= 16,
			Intercept		= 32,
			Name			= 64,
			DisplayEquation	= 128,
			DisplayRSquared	= 256,
			All				= 65535
		}

		ITrendline trendline;
		int order, period;
		double forward, backward, intercept;
		string name;
		bool intercept_auto, name_auto, equation, r_squared;
		SpreadsheetGear.Charts.TrendlineType type;
		TrendlineFlags dirty;
	}
}
