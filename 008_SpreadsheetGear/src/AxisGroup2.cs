/*
 * Holds the axes of a chart, grouped so that each axis group owns exactly one category, one value
 * and one series axis. AxisGroup2 forwards every per-axis operation (release, state, style,
 * refresh, copy, index, chart type, font, layout, cache) to those three axes. The nested
 * AxisGroupCollection owns the ordered list of groups for one AxisSettings object and creates
 * groups on demand through EnsureGroup. The collection answers the public IAxes and IHasAxis
 * indexers by checking the chart's visibility for a group before returning an axis. It also reads
 * axes from chart markup in ConfigureAxis and writes them out again through RenderAxes.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using SpreadsheetGear.Charts;

[DefaultMember("Item")]
internal class AxisGroup2
{
	/// <summary>
	/// A group's position in the list is its index: FindAxis uses the integer value of an AxisGroup
	/// directly as that position.
	/// </summary>
	internal class AxisGroupCollection : IAxes, IHasAxis
	{
		bool SpreadsheetGear.Charts.IHasAxis.this[AxisType axisType]
		{
			get
			{
				return ((SpreadsheetGear.Charts.IHasAxis)this)[axisType, AxisGroup.Primary];
			}
			set
			{
				((SpreadsheetGear.Charts.IHasAxis)this)[axisType, AxisGroup.Primary] = value;
			}
		}

		bool SpreadsheetGear.Charts.IHasAxis.this[AxisType axisType, AxisGroup group]
		{
			get
			{
				bool exists;
				AxisAdapter axis = FindAxis(axisType, group, out exists);
				// True only when the chart's visibility lists the axis type for the group, the
				// group exists in the list, and the axis itself reports HasAxis.
				if (!exists || axis == null || !axis.HasAxis())
				{
					return false;
				}
				return true;
			}
			set
			{
				bool exists;
				AxisAdapter axis = FindAxis(axisType, group, out exists);
				// FindAxis returns null when the visibility lacks the type or the group is not in
				// the list, and then the assignment does nothing and no command is issued.
				if (axis != null)
				{
					bool b;
					axis.ᜂ(b = value);
					// When the value is true, the axis type's underlying value is 0 and the group
					// is Secondary, the axis from GetCrossingAxis(false) is also set to cross at
					// Maximum.
					if (b && (int)axisType == 0 && group == AxisGroup.Secondary)
					{
						axis.GetCrossingAxis(false).Scaling.ᣇ(AxisCrosses.Maximum);
					}
					// Each change that reaches an axis is followed by a chart command.
					ExecuteCommand(CommandKind.Command1, ChartChangeFlags.ᜁ);
				}
			}
		}

        /// <summary>
        /// Null after Release.
        /// </summary>
        private AxisSettings chart;

		/// <summary>
		/// Groups in index order; also null after Release.
		/// </summary>
		private List<AxisGroup2> groups;

		public IAxis this[AxisType type]
		{
			get
			{
				return this[type, AxisGroup.Primary];
			}
		}

		public IAxis this[AxisType type, AxisGroup group]
		{
			get
			{
				bool exists;
				AxisAdapter axis = FindAxis(type, group, out exists);
				// Unlike the bool indexer, this returns the axis itself, or null under the same
				// three conditions.
				if (!exists || axis == null || !axis.HasAxis())
				{
					return null;
				}
				return axis;
			}
		}

        internal AxisGroup2 GetGroup(int index)
		{
			return groups[index];
		}

        internal AxisSettings Chart()
		{
			return chart;
		}

        internal int Count()
		{
			return groups.Count;
		}

        internal bool IsFrozen()
		{
			return chart.ᜏ();
		}

        internal List<AxisGroup2> Groups()
		{
			return groups;
		}

        internal void ApplyTextFormat(FontSpec format)
		{
			for (int i = 0; i < groups.Count; i++)
			{
				groups[i].ApplyOptions(format);
			}
		}

        internal void ResetGroups()
		{
			for (int i = 0; i < groups.Count; i++)
			{
				groups[i].ResetLayout();
			}
		}

        internal void ClearGroups()
		{
			for (int i = 0; i < groups.Count; i++)
			{
				groups[i].ClearCache();
			}
		}

        /// <summary>
        /// Both fields are null afterwards, so any later member that touches groups or chart throws
        /// NullReferenceException.
        /// </summary>
        internal void Release(Worksheet2 worksheet)
		{
			ReleaseGroups(worksheet);
			groups = null;
			chart = null;
		}

        internal void ApplyStyle(BondFunctions.NodeVisitor visitor)
		{
			for (int i = 0; i < groups.Count; i++)
			{
				groups[i].ApplyStyle(visitor);
			}
		}

        internal void RefreshGroups()
		{
			for (int i = 0; i < groups.Count; i++)
			{
				groups[i].Refresh();
			}
		}

        /// <summary>
        /// Only indexes below Count() are looked up; a larger index yields null instead of an
        /// exception.
        /// </summary>
        internal AxisAdapter GetAxis(AxisType axisType, int groupIndex)
		{
			if (groupIndex < Count())
			{
				return groups[groupIndex].GetAxis(axisType);
			}
			return null;
		}

        /// <summary>
        /// Clears the list and rebuilds it with one new group per source group, owned by this
        /// collection; each clone takes its index and axes from the source through
        /// AxisGroup2.CopyFrom.
        /// </summary>
        internal void CopyFrom(AxisGroup2.AxisGroupCollection source, BondFunctions.NodeVisitor context)
		{
			groups.Clear();
			List<AxisGroup2> list = source.groups;
			int count = list.Count;
			groups.Capacity = count;
			for (int i = 0; i < count; i++)
			{
				AxisGroup2 obj = list[i];
				AxisGroup2 obj2 = new AxisGroup2(this);
				obj2.CopyFrom(obj, context);
				groups.Add(obj2);
			}
		}

        /// <summary>
        /// Grows by EnsureGroup one index at a time, or shrinks by releasing the group at position
        /// count until the sizes match. For example, going from 3 groups to 1 removes groups[1],
        /// then the former groups[2], which has moved to position 1.
        /// </summary>
        internal void SetCount(int count)
		{
			while (Count() < count)
			{
				EnsureGroup(Count());
			}
			while (count < Count())
			{
				RemoveGroup(groups[count]);
			}
		}

        /// <summary>
        /// Leaves exactly one group, index 0, with newly created axes.
        /// </summary>
        internal void Reset()
		{
			ReleaseGroups(chart.GetWorksheet());
			EnsureGroup(0);
		}

        /// <summary>
        /// Every group's category scaling first gets a flag that is true when any chart group is
        /// one of four series kinds. groupIndex must already exist, or GetGroup throws.
        /// </summary>
        internal void SetChartType(ChartType chartType, int groupIndex)
		{
			bool hasCategoryScale = false;
			Series2.SeriesCollection seriesCollection = Chart().ChartGroupList();
			for (int i = 0; i < seriesCollection.Count; i++)
			{
				switch (seriesCollection.At(i).GetSeriesKind())
				{
				case SeriesKind.ᜁ:
				case SeriesKind.ᜃ:
				case SeriesKind.ᜅ:
				case SeriesKind.ᜆ:
					hasCategoryScale = true;
					break;
				}
			}
			int count = groups.Count;
			for (int j = 0; j < count; j++)
			{
				groups[j].GetAxis(AxisType.Category).Scaling.ᣠ(hasCategoryScale);
			}
			GetGroup(groupIndex).SetChartType(chartType);
		}

        /// <summary>
        /// The two axis states are applied to every group, ᜁ before ᜂ, only when some chart group
        /// is of kind ᜂ or ᜄ.
        /// </summary>
        internal void UpdateAxisPositions()
		{
			bool flag = false;
			Series2.SeriesCollection seriesCollection = Chart().ChartGroupList();
			int count = seriesCollection.Count;
			for (int i = 0; i < count; i++)
			{
				SeriesKind kind = seriesCollection.At(i).GetSeriesKind();
				if (kind == SeriesKind.ᜂ || kind == SeriesKind.ᜄ)
				{
					flag = true;
				}
			}
			if (!flag)
				return;
			int count2 = groups.Count;
			for (int j = 0; j < count2; j++)
			{
				AxisGroup2 obj = groups[j];
				obj.ApplyState(AxisState.ᜁ);
				obj.ApplyState(AxisState.ᜂ);
			}
		}

        /// <summary>
        /// Appends groups until groupIndex exists, numbering each by its position. For example,
        /// with 1 group and groupIndex 2, groups 1 and 2 are created and groups[2] is returned;
        /// existing groups are returned unchanged.
        /// </summary>
        internal AxisGroup2 EnsureGroup(int groupIndex)
		{
			while (Count() < groupIndex + 1)
			{
				AxisGroup2 obj = new AxisGroup2(this);
				obj.SetIndex(Count());
				groups.Add(obj);
			}
			return groups[groupIndex];
		}

        /// <summary>
        /// The element of an axis in the chart markup: catAx, dateAx, serAx or valAx.
        /// </summary>
        internal enum axa
        {
            ᜀ = 0,
            ᜁ = 1,
            ᜂ = 2,
            ᜃ = 3,
        }

        /// <summary>
        /// How an axis read from the markup scales: by categories, by values or by dates.
        /// </summary>
        internal enum ayi
        {
            ᜀ = 0,
            ᜁ = 1,
            ᜂ = 2,
        }

        /// <summary>
        /// Any name other than the three listed, valAx included, maps to ᜃ.
        /// </summary>
        internal static axa AxisKindOf(string element)
        {
            switch (element)
            {
            case "catAx":
                return axa.ᜀ;
            case "dateAx":
                return axa.ᜁ;
            case "serAx":
                return axa.ᜂ;
            default:
                return axa.ᜃ;
            }
        }

        /// <summary>
        /// Picks the axis type and scale from the converter's axis kind, finds the axis by the id
        /// it has (the group whose chart groups name the id; a value axis named first by its group
        /// is that group's horizontal axis), then reads the axis.
        /// </summary>
        internal void ConfigureAxis(IAnchorValue converter, AxisSettings.ChartXmlState state)
        {
            AxisSettings chartObject = Chart();
            AxisType type;
            ayi scaleKind;
            // type and scaleKind are fixed before any content is read; only type can still change
            // once the id is known.
            axa axisKind = AxisKindOf(converter.ElementName());
            switch (axisKind)
            {
            case axa.ᜀ:
                type = AxisType.Category;
                scaleKind = ayi.ᜀ;
                break;
            case axa.ᜁ:
                type = AxisType.Category;
                scaleKind = ayi.ᜂ;
                break;
            case axa.ᜂ:
                type = AxisType.Series;
                scaleKind = ayi.ᜀ;
                break;
            default:
                type = AxisType.Value;
                scaleKind = ayi.ᜁ;
                break;
            }
            AxisAdapter axis = null;
            // Elements seen before the first axId are ignored because axis is still null; after
            // binding, every element goes to the bound axis.
            converter.ReadContent(delegate()
            {
                if (axis == null && converter.ElementName() == "axId")
                {
                    int id = (int)AxisAdapter.Number(converter.ᜍ("val"));
                    // When ᜏ is true everything goes to group 0.
                    int groupIndex = chartObject.ᜏ() ? 0 : state.GroupOf(id);
                    if (axisKind == axa.ᜃ && state.IsFirstAxis(id))
                    {
                        type = AxisType.Category;
                    }
                    axis = EnsureGroup(groupIndex).GetAxis(type);
                    axis.XmlId = id;
                    // Outside tick marks are set when the axis is bound, before any later element
                    // is read.
                    axis.ᜍ().ᜀ(TickMark.Outside);
                    switch (scaleKind)
                    {
                    case ayi.ᜀ:
                        axis.Scaling.ᢽ(CategoryType.CategoryScale);
                        break;
                    case ayi.ᜂ:
                        axis.Scaling.ᢽ(CategoryType.TimeScale);
                        break;
                    case ayi.ᜁ:
                        // Value-scaled axes get jsl(true) instead of a category type.
                        axis.jsl(true);
                        break;
                    }
                }
                else if (axis != null)
                {
                    axis.ᜀ(converter, axisKind);
                }
            });
        }

        internal void RenderAxes(PartWriter writer)
		{
			int count = groups.Count;
			for (int i = 0; i < count; i++)
			{
				groups[i].RenderAxes(writer);
			}
		}

        /// <summary>
        /// exists reflects only the chart's visibility. It can be true while the group is still
        /// missing from the list, and then GetAxis returns null.
        /// </summary>
        private AxisAdapter FindAxis(AxisType axisType, AxisGroup group, out bool exists)
		{
			Synchronize();
			ayt.ᜀ(group);
			ayt.ᜀ(axisType);
			int id = (int)group;
			exists = chart.ᜀ(id).HasAxis(axisType);
			if (!exists)
			{
				return null;
			}
			return GetAxis(axisType, id);
		}

        private void Synchronize()
		{
			chart.ᜤ();
		}

        private void ReleaseGroups(Worksheet2 worksheet)
		{
			for (int i = 0; i < groups.Count; i++)
			{
				groups[i].Release(worksheet);
			}
			groups.Clear();
		}

        private void RemoveGroup(AxisGroup2 group)
		{
			group.Release(chart.GetWorksheet());
			groups.Remove(group);
		}

        /// <summary>
        /// The command is passed to the chart cast through int to ChartFormatSpec.
        /// </summary>
        private void ExecuteCommand(CommandKind command, ChartChangeFlags kind)
		{
			chart.ᜀ((ChartFormatSpec)(int)command, kind);
		}

        internal AxisGroupCollection(AxisSettings chart)
		{
			this.chart = chart;
			groups = new List<AxisGroup2>();
		}
	}

	/// <summary>
	/// Null after Release.
	/// </summary>
	private AxisGroupCollection owner;

	private AxisAdapter.CategoryAxis categoryAxis;

	private AxisAdapter.ValueAxis valueAxis;

	private AxisAdapter.SeriesAxis seriesAxis;

	/// <summary>
	/// Position in the owner's list, set by SetIndex or copied by CopyFrom. Chart groups whose
	/// AxisGroup has the same integer value belong to this group.
	/// </summary>
	private int index;

    internal AxisSettings Chart()
	{
		return owner.Chart();
	}

    internal int Index()
	{
		return index;
	}

    internal Series2 Series()
	{
		return FirstChartGroup();
	}

    /// <summary>
    /// The chart's visibility entry for this group's index, consulted by HasCategoryAxis and both
    /// render methods.
    /// </summary>
    internal AxisSettings.AxisVisibility Visibility()
	{
		return Chart().ᜀ(Index());
	}

    internal bool HasCategoryAxis()
	{
		return Visibility().HasAxis(AxisType.Category);
	}

    /// <summary>
    /// The first chart group plotted on this axis group, or null.
    /// </summary>
    internal Series2 FirstChartGroup()
	{
		Series2.SeriesCollection groups = Chart().ChartGroupList();
		for (int i = 0; i < groups.Count; i++)
		{
			if ((int)groups.At(i).AxisGroup == Index())
			{
				return groups.At(i);
			}
		}
		return null;
	}

    /// <summary>
    /// Axis titles need axes: no pie or doughnut on the group.
    /// </summary>
    internal bool SupportsAxisTitle()
	{
		Series2 group = FirstChartGroup();
		// A group with no chart group on it allows titles.
		return group == null || group.HasAxes;
	}

    /// <summary>
    /// Whether the value axis may cross between categories: the group plots categories.
    /// </summary>
    internal bool SupportsCrossBetween()
	{
		Series2 group = FirstChartGroup();
		// A group with no chart group on it answers false.
		return group != null && group.IsCategory();
	}

    internal Series2 GetFormat(bool create)
	{
		return Chart().ᜀ(Index(), create);
	}

    internal AxisAdapter GetAxis(AxisType axisType)
	{
		switch (axisType)
		{
		case AxisType.Category:
			return categoryAxis;
		case AxisType.Value:
			return valueAxis;
		case AxisType.Series:
			return seriesAxis;
		default:
			return null;
		}
	}

    internal Series2.SeriesCollection SeriesCollection()
	{
		return Chart().ChartGroupList();
	}

    /// <summary>
    /// All three axes are released against the worksheet before the references are cleared;
    /// afterwards every member that touches an axis or owner throws.
    /// </summary>
    internal void Release(Worksheet2 worksheet)
	{
		categoryAxis.jsj(worksheet);
		valueAxis.jsj(worksheet);
		seriesAxis.jsj(worksheet);
		categoryAxis = null;
		valueAxis = null;
		seriesAxis = null;
		owner = null;
	}

    internal void ApplyState(AxisState state)
	{
		categoryAxis.ᜀ(state);
		valueAxis.ᜀ(state);
		seriesAxis.ᜀ(state);
	}

    internal void ApplyStyle(BondFunctions.NodeVisitor visitor)
	{
		categoryAxis.ᜀ(visitor);
		valueAxis.ᜀ(visitor);
		seriesAxis.ᜀ(visitor);
	}

    internal void Refresh()
	{
		categoryAxis.ᜑ();
		valueAxis.ᜑ();
		seriesAxis.ᜑ();
	}

    internal void CopyFrom(AxisGroup2 source, BondFunctions.NodeVisitor context)
	{
		// The index is assigned directly, so the jsm step that SetIndex runs on the axes is not
		// run here.
		index = source.index;
		categoryAxis.ᜀ(source.categoryAxis, context);
		valueAxis.ᜀ(source.valueAxis, context);
		seriesAxis.ᜀ(source.seriesAxis, context);
	}

    /// <summary>
    /// Each axis gets jsm after the index changes.
    /// </summary>
    internal void SetIndex(int value)
	{
		index = value;
		categoryAxis.jsm();
		valueAxis.jsm();
		seriesAxis.jsm();
	}

    internal void SetChartType(ChartType chartType)
	{
		categoryAxis.jsn(chartType);
		valueAxis.jsn(chartType);
		seriesAxis.jsn(chartType);
	}

    internal void ApplyOptions(FontSpec format)
	{
		categoryAxis.ᜀ(format);
		valueAxis.ᜀ(format);
		seriesAxis.ᜀ(format);
	}

    internal void ResetLayout()
	{
		categoryAxis.ᜏ();
		valueAxis.ᜏ();
		seriesAxis.ᜏ();
	}

    internal void ClearCache()
	{
		categoryAxis.ᜐ();
		valueAxis.ᜐ();
		seriesAxis.ᜐ();
	}

    /// <summary>
    /// Does nothing when no chart group uses this axis group. When the first chart group is of kind
    /// ᜅ, the category axis also gets state ᜁ set to true.
    /// </summary>
    internal void LinkSeries()
	{
		Series2 series = Series();
		if (series != null)
		{
			categoryAxis.Scaling.ᢺ(series);
			valueAxis.Scaling.ᢺ(series);
			seriesAxis.Scaling.ᢺ(series);
			if (series.GetSeriesKind() == SeriesKind.ᜅ)
			{
				categoryAxis.ᜀ(AxisState.ᜁ, true);
			}
		}
	}

    /// <summary>
    /// Order depends on the index: group 0 writes category, value, then series; group 1 writes
    /// value then category and never a series axis; any other index writes nothing. The category
    /// axis is written when visible or when visibility.ᜆ() is true.
    /// </summary>
    internal void RenderAxes(PartWriter writer)
	{
		AxisSettings.AxisVisibility visibility = Visibility();
		bool hasCategory = visibility.HasAxis(AxisType.Category);
		bool hasValue = visibility.HasAxis(AxisType.Value);
		bool hasSeries = visibility.HasAxis(AxisType.Series);
		bool forceCategory = visibility.ᜆ();
		bool showCategory = hasCategory || forceCategory;
		switch (Index())
		{
		case 0:
			if (showCategory)
			{
				categoryAxis.ᜁ(writer);
			}
			if (hasValue)
			{
				valueAxis.ᜁ(writer);
			}
			if (hasSeries)
			{
				seriesAxis.ᜁ(writer);
			}
			break;
		case 1:
			if (hasValue)
			{
				valueAxis.ᜁ(writer);
			}
			if (showCategory)
			{
				categoryAxis.ᜁ(writer);
			}
			break;
		}
	}

    /// <summary>
    /// Two passes run over the axes. ᜀ is written for each shown axis, and the category axis counts
    /// as shown when ᜆ() is true. ᜁ is then written for each visible axis, but this second pass is
    /// skipped entirely when ᜆ() is true.
    /// </summary>
    internal void RenderGridlines(RecordWriter writer)
	{
		AxisSettings.AxisVisibility visibility = Visibility();
		bool hasCategory = visibility.HasAxis(AxisType.Category);
		bool hasValue = visibility.HasAxis(AxisType.Value);
		bool hasSeries = visibility.HasAxis(AxisType.Series);
		bool forceCategory = visibility.ᜆ();
		if (hasCategory || forceCategory)
		{
			categoryAxis.ᜀ(writer);
		}
		if (hasValue)
		{
			valueAxis.ᜀ(writer);
		}
		if (hasSeries)
		{
			seriesAxis.ᜀ(writer);
		}
		if (!forceCategory)
		{
			if (hasCategory)
			{
				categoryAxis.ᜁ(writer);
			}
			if (hasValue)
			{
				valueAxis.ᜁ(writer);
			}
			if (hasSeries)
			{
				seriesAxis.ᜁ(writer);
			}
		}
	}

    /// <summary>
    /// Each group creates its own three axes and passes itself to each of them as parent.
    /// </summary>
    internal AxisGroup2(AxisGroupCollection owner)
	{
		this.owner = owner;
		categoryAxis = new AxisAdapter.CategoryAxis(this);
		valueAxis = new AxisAdapter.ValueAxis(this);
		seriesAxis = new AxisAdapter.SeriesAxis(this);
	}
}
