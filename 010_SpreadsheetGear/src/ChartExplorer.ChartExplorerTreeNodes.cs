/*
 * Builds and maintains the chart explorer tree. A root node adds one child per category enabled in
 * the explorer view's CategoryFlags. Each element node then adds leaf nodes for fill, line, font,
 * alignment or number format, each bound to a format target made from the host and a
 * ChartElementId. Every CreateDragData fetches an options panel of a fixed type from the shared
 * PanelRegistry, creating and registering one only when none exists, then calls PopulateMenu to
 * point that shared panel at the node's own target. Axes, series and trendlines are kept in step
 * with the live chart by Sync methods that reuse, move, insert or remove child nodes. Adding a
 * series or trendline puts a marker in the collection node's Tag. The next sync replaces that
 * marker with the newly created node and then calls ExecuteTagCommand.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using SpreadsheetGear;
using SpreadsheetGear.Charts;
using SpreadsheetGear.Commands;
using SpreadsheetGear.Windows.Forms;

internal abstract partial class ChartElementNode : ExplorerNode
{
	#region Chart

	/// <summary>
	/// Top node of the tree. Its constructor builds the enabled category children and then inserts
	/// itself into the owner's TreeView, so creating one has the side effect of putting a whole
	/// subtree on screen.
	/// </summary>
	internal class ChartRootNode : ChartElementNode
	{
		/// <summary>
		/// Chart-type target for the whole chart, bound to the workbook. PopulateMenu hands it to
		/// the ChartTypePanel.
		/// </summary>
		private ChartTypeFormatting.ChartTypeInfo.ChartObjectTypeTarget chartTypeCommands;
		/// <summary>
		/// Each category child is stored here by BuildChildren. A field stays null when its
		/// category flag is cleared in the view.
		/// </summary>
		private ChartDataNode dataNode;
		private ChartAreaNode chartAreaNode;
		private BarGroupNode plotAreaNode;
		private LegendNode legendNode;
		private ChartTitleNode titleNode;
		private AxesNode axesNode;
		private SeriesCollectionNode seriesCollectionNode;
		private PageSetupNode pageSetupNode;

		#region Constructor

		internal ChartRootNode(TreeNavigationForm owner)
			:base(owner)
		{
			// The chart-type target is created before BuildChildren runs, so it already exists
			// when the node reaches the TreeView.
			this.chartTypeCommands = new ChartTypeFormatting.ChartTypeInfo.ChartObjectTypeTarget(GetWorkbook());
			this.BuildChildren();
		}
		#endregion

		#region Text

		[System.Runtime.CompilerServices.SpecialName]
		internal override string CreateNodeName()
		{
			return "Chart";
		}

		#endregion

		#region FindMatch

		/// <summary>
		/// Any IChart resolves to the root node. Other objects fall through to the base matching.
		/// </summary>
		internal override ExplorerNode FindMatch(object chart)
		{
			if(chart is IChart)
				return this;
			return base.FindMatch(chart);
		}

		#endregion

		#region CreateDragData

		/// <summary>
		/// The ChartTypePanel is keyed by type in the pool. The ShowsAllCategories value passed to
		/// its constructor therefore only applies when this call is the one that creates it; later
		/// calls reuse the pooled instance as it is.
		/// </summary>
		internal override OptionsPanelBase CreateDragData(PanelRegistry pool)
		{
			OptionsPanelBase retval = pool.FindByType(typeof(ChartTypePanel));
			if(retval == null)
			{
				retval = new ChartTypePanel(GetWorkbook(),ShowsAllCategories());
				pool.Add(retval);
			}
			// The panel is shared, so it is re-pointed at this node's target on every call, not
			// only when it is first created.
			PopulateMenu(retval);
			return retval;
		}
		#endregion

		#region GetSelectedNode

		/// <summary>
		/// When the view shows only some categories, selecting the root moves selection to its
		/// first child. For example, a view limited to Axes and SeriesCollection selects the Axes
		/// node. With every category shown, or with no children, the base selection applies.
		/// </summary>
		internal override ExplorerNode GetSelectedNode()
		{
			if(!ShowsAllCategories() && Nodes.Count>0)
				return (ExplorerNode)FirstNode;
			return base.GetSelectedNode();
		}

		#endregion

		#region PopulateMenu

		/// <summary>
		/// Precondition: panel is a ChartTypePanel. Any other type makes the as-cast null and the
		/// call throws.
		/// </summary>
		internal override void PopulateMenu(OptionsPanelBase panel)
		{
			(panel as ChartTypePanel).SetSelection(this.chartTypeCommands);
		}
		#endregion

		#region RefreshAxes

		/// <summary>
		/// The category check comes first because without the Axes flag there is no child under
		/// that key. GetAxesNode would then return null.
		/// </summary>
		internal void RefreshAxes()
		{
			if((ExplorerView().CategoryFlags & ChartExplorerCategoryFlags.Axes)!=0)
				GetAxesNode().SyncAxisNodes();
		}
		#endregion

		#region updateSeriesNode

		/// <summary>Update the series node -- it adds or removes subnodes
		/// as the series is added or removed from the SeriesCollection.
		/// </summary>
		internal void RebuildSeries()
		{
			// Guarded like RefreshAxes: the series collection child only exists when its category
			// flag is set.
			if((ExplorerView().CategoryFlags & ChartExplorerCategoryFlags.SeriesCollection)!=0)
				GetSeriesCollectionNode().SyncSeriesNodes();
		}

		/// <summary>
		/// Walks every series node so each one re-syncs its own trendline children. It does nothing
		/// when series are not shown.
		/// </summary>
		internal void RefreshSeriesTrendlines()
		{
			if((ExplorerView().CategoryFlags & ChartExplorerCategoryFlags.SeriesCollection)!=0)
				GetSeriesCollectionNode().RefreshAllTrendlines();
		}
		#endregion

		#region Private

		/// <summary>
		/// Uses exact equality with All, so clearing even one category flag makes this false.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		private bool ShowsAllCategories()
		{
			return this.ExplorerView().CategoryFlags == ChartExplorerCategoryFlags.All;
		}

		/// <summary>
		/// Looks the child up by its key, which must match the string AxesNode.CreateNodeName
		/// returns. A missing key yields null, and casting null is allowed.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		private AxesNode GetAxesNode()
		{
			return (AxesNode)this.Nodes["Axes"];
		}

		[System.Runtime.CompilerServices.SpecialName]
		private SeriesCollectionNode GetSeriesCollectionNode()
		{
			// Key lookup that must match SeriesCollectionNode.CreateNodeName.
			return (SeriesCollectionNode)this.Nodes["SeriesCollection"];
		}

		#endregion

		#region BuildChildren

		/// <summary>
		/// Clearing first keeps a repeated call from duplicating children. The order of the checks
		/// fixes the display order: data, chart area, plot area, legend, title, axes, series, page
		/// setup.
		/// </summary>
		private void BuildChildren()
		{
			this.Text = "Chart";
			this.Nodes.Clear();

			ChartExplorerCategoryFlags categoryFlags = this.ExplorerView().CategoryFlags;

			if((categoryFlags & ChartExplorerCategoryFlags.ChartData)!=0)
				this.Nodes.Add(this.dataNode = new ChartDataNode(Owner()));

			if((categoryFlags & ChartExplorerCategoryFlags.ChartArea)!=0)
				this.Nodes.Add(this.chartAreaNode = new ChartAreaNode(Owner()));

			// The plot area reuses the bar-group shape of a fill child plus a line child, both
			// aimed at ChartElementId.PlotArea.
			if((categoryFlags & ChartExplorerCategoryFlags.PlotArea)!=0)
				this.Nodes.Add(this.plotAreaNode = new BarGroupNode.PlotAreaNode(Owner(),
					new FillCommandContainer.ShapeSelection.ChartFillCommand(Owner().GetHost(),ChartElementId.PlotArea),
					new LineFormatting.LineTarget.ChartLineTarget(Owner().GetHost(),ChartElementId.PlotArea)));

			if((categoryFlags & ChartExplorerCategoryFlags.Legend)!=0)
				this.Nodes.Add(this.legendNode = new LegendNode(Owner()));

			if((categoryFlags & ChartExplorerCategoryFlags.ChartTitle)!=0)
				this.Nodes.Add(this.titleNode = new ChartTitleNode(Owner()));

			if((categoryFlags & ChartExplorerCategoryFlags.Axes)!=0)
				this.Nodes.Add(this.axesNode = new AxesNode(Owner()));

			if((categoryFlags & ChartExplorerCategoryFlags.SeriesCollection)!=0)
				this.Nodes.Add(this.seriesCollectionNode = new SeriesCollectionNode(Owner()));

			if((categoryFlags & ChartExplorerCategoryFlags.PageSetup)!=0)
				this.Nodes.Add(this.pageSetupNode = new PageSetupNode(Owner()));

			// Added last, so the TreeView receives the node with all its children already in
			// place.
			Owner().TreeView.Nodes.Add(this);
		}

		#endregion
	}

	#endregion

	#region Alignment

	/// <summary>
	/// Leaf node that carries an alignment model for the AlignmentPanel. The one-argument
	/// constructor leaves the model null until SetAlignment is called.
	/// </summary>
	private class AlignmentNode : ChartElementNode
	{
		private AlignmentFormatting.AlignmentModelBase alignment;

		internal AlignmentNode(TreeNavigationForm owner)
			:base(owner)
		{
			this.InitializeNode();
		}
		/// <summary>
		/// Chains to the owner-only constructor, so the text is set and children cleared before the
		/// model is stored.
		/// </summary>
		internal AlignmentNode(TreeNavigationForm owner,AlignmentFormatting.AlignmentModelBase alignment)
			:this(owner)
		{
			this.SetAlignment(alignment);
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal override string CreateNodeName()
		{
			return "Alignment";
		}

		/// <summary>
		/// Alignment has no sub-items: the node only sets its caption and clears children.
		/// </summary>
		internal void InitializeNode()
		{
			this.Text = "Alignment";
			this.Nodes.Clear();
		}
		/// <summary>
		/// Standard panel lookup: reuse the pooled AlignmentPanel if present, otherwise create and
		/// register it, then load this node's model into it.
		/// </summary>
		internal override OptionsPanelBase CreateDragData(PanelRegistry pool)
		{
			OptionsPanelBase retval = pool.FindByType(typeof(AlignmentPanel));
			if(retval == null)
			{
				retval = new AlignmentPanel(GetWorkbook());
				pool.Add(retval);
			}
			PopulateMenu(retval);
			return retval;
		}

		/// <summary>
		/// Passes the stored model to ApplyOptions. It is null if SetAlignment was never called.
		/// </summary>
		internal override void PopulateMenu(OptionsPanelBase panel)
		{
			(panel as AlignmentPanel).ApplyOptions(this.alignment);
		}

		internal void SetAlignment(AlignmentFormatting.AlignmentModelBase alignment)
		{
			this.alignment = alignment;
		}
	}
	#endregion

	#region BarGroupNode

	/// <summary>
	/// Abstract base for nodes that always have exactly one fill child and one line child. It
	/// serves the plot area and the up and down bars; subclasses only supply the caption and the
	/// key name.
	/// </summary>
	private abstract class BarGroupNode : ChartElementNode
	{
		private FillCommandContainer.ShapeSelection fill;
		private LineFormatting.LineTarget line;

		/// <summary>
		/// Fill and line are stored before InitializeNode runs, because InitializeNode passes them
		/// to the new children. InitializeNode also calls the virtual DisplayText during base
		/// construction. Overrides must therefore return values that do not depend on subclass
		/// fields; the shown ones return constants.
		/// </summary>
		internal BarGroupNode(TreeNavigationForm owner, FillCommandContainer.ShapeSelection fill, LineFormatting.LineTarget line)
			:base(owner)
		{
			this.fill		= fill;
			this.line		= line;
			this.InitializeNode();
		}

		/// <summary>
		/// Caption shown in the tree, kept separate from the key returned by CreateNodeName (for
		/// example "Plot Area" versus "PlotArea").
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		internal abstract string DisplayText();

		#region CreateDragData

		/// <summary>
		/// Every bar group shares one pooled BarStyleEditor. PopulateMenu is not overridden here,
		/// so the base version decides what the panel shows.
		/// </summary>
		internal override OptionsPanelBase CreateDragData(PanelRegistry pool)
		{
			OptionsPanelBase retval = pool.FindByType(typeof(BarStyleEditor));
			if(retval == null)
			{
				retval = new BarStyleEditor(GetWorkbook());
				pool.Add(retval);
			}
			PopulateMenu(retval);
			return retval;
		}

		#endregion

		#region InitializeNode

		/// <summary>
		/// Fill comes before line, so index 0 is the fill node and index 1 the line node.
		/// </summary>
		private void InitializeNode()
		{
			this.Text = this.DisplayText();
			this.Nodes.Clear();

			this.Nodes.Add(new FillNode(Owner(),fill));
			this.Nodes.Add(new LineNode(Owner(),line));
		}
		#endregion

		/// <summary>
		/// Bar-group node for down bars, built by SeriesNode from DownBars element ids.
		/// </summary>
		internal class DownBarsNode : ChartElementNode.BarGroupNode
		{
			internal DownBarsNode(TreeNavigationForm owner, FillCommandContainer.ShapeSelection fill, LineFormatting.LineTarget line):base(owner, fill, line){}

			[System.Runtime.CompilerServices.SpecialName]
			internal override string CreateNodeName()
			{
				return "DownBars";
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal override string DisplayText()
			{
				return "Down Bars";
			}
		}

		/// <summary>
		/// Bar-group node for the plot area, built only by the root node.
		/// </summary>
		internal class PlotAreaNode : ChartElementNode.BarGroupNode
		{
			internal PlotAreaNode(TreeNavigationForm owner, FillCommandContainer.ShapeSelection fill, LineFormatting.LineTarget line):base(owner, fill, line){}

			[System.Runtime.CompilerServices.SpecialName]
			internal override string CreateNodeName()
			{
				return "PlotArea";
			}


			[System.Runtime.CompilerServices.SpecialName]
			internal override string DisplayText()
			{
				return "Plot Area";
			}
		}

		/// <summary>
		/// Bar-group node for up bars, always added together with the down bars node.
		/// </summary>
		internal class UpBarsNode : ChartElementNode.BarGroupNode
		{
			internal UpBarsNode(TreeNavigationForm owner, FillCommandContainer.ShapeSelection fill, LineFormatting.LineTarget line):base(owner, fill, line){}

			[System.Runtime.CompilerServices.SpecialName]
			internal override string CreateNodeName()
			{
				return "UpBars";
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal override string DisplayText()
			{
				return "Up Bars";
			}
		}
	}
	#endregion

	#region Axes

	/// <summary>
	/// Holds one AxisNode per axis reported for the active chart, in the order the helper returns
	/// them.
	/// </summary>
	private class AxesNode : ChartElementNode
	{
		#region Constructor

		internal AxesNode(TreeNavigationForm owner)
			:base(owner)
		{
			this.InitializeNode();
		}

		#endregion

		#region Text

		[System.Runtime.CompilerServices.SpecialName]
		internal override string CreateNodeName()
		{
			return "Axes";
		}
		#endregion

		#region CreateDragData

		/// <summary>
		/// Shares one pooled ChartAxesPanel. PopulateMenu is the base version.
		/// </summary>
		internal override OptionsPanelBase CreateDragData(PanelRegistry pool)
		{
			OptionsPanelBase retval = pool.FindByType(typeof(ChartAxesPanel));
			if(retval == null)
			{
				retval = new ChartAxesPanel(GetWorkbook());
				pool.Add(retval);
			}
			PopulateMenu(retval);
			return retval;
		}
		#endregion

		#region SyncAxisNodes

		/// <summary>
		/// Reuses existing nodes when the chart's axes line up one-for-one with the children by
		/// AxisGroup and Type, only swapping in the new axis objects. Otherwise all children are
		/// rebuilt. For example, two nodes for a primary category and a primary value axis,
		/// compared against a chart that gained a secondary value axis: the counts are 3 versus 2,
		/// so PopulateAxes rebuilds three nodes.
		/// </summary>
		internal void SyncAxisNodes()
		{
			List<IAxis> axes = SpreadsheetUiHelpers.GetChartAxes(this.ActiveChart());

			bool any_diff = 
				(axes.Count != this.Nodes.Count);

			if(!any_diff)
			{
				for (int i = 0; i<axes.Count; i++)
				{
					// The as-cast relies on PopulateAxes having added only AxisNode children.
					ChartElementNode.AxisNode axis_node =
						this.Nodes[i] as ChartElementNode.AxisNode;

					IAxis axis				= axis_node.GetAxis();
					IAxis new_axis	= axes[i];

					// The pair is compared by group and type rather than by reference, so a fresh
					// axis object for the same slot still counts as a match.
					if(axis.AxisGroup != new_axis.AxisGroup ||
						axis.Type != new_axis.Type)
					{
						any_diff = true;
						break;
					}

					// Only the node's axis reference and caption change; its child nodes are not
					// rebuilt. Nodes before a later mismatch have already been updated here before
					// PopulateAxes discards them.
					axis_node.SetAxis(new_axis);
				}
			}

			if(any_diff)
				PopulateAxes(axes);
		}
		#endregion

		#region InitializeNode

		private void InitializeNode()
		{
			Text = "Axes";

			// The initial build takes the same path as a mismatched sync.
			List<IAxis> axes = SpreadsheetUiHelpers.GetChartAxes(this.ActiveChart());

			this.PopulateAxes(axes);
		}

		/// <summary>
		/// Clears and re-adds one AxisNode per axis in list order. An empty list leaves the node
		/// with no children.
		/// </summary>
		private void PopulateAxes(List<IAxis> axes)
		{
			this.Nodes.Clear();
			for (int i = 0; i<axes.Count; i++)
			{
				IAxis axis = axes[i];
				this.Nodes.Add(new AxisNode(Owner(),axis));
			}
		}

		#endregion

		/// <summary>
		/// Linear search by reference equality. It returns false for an empty list.
		/// </summary>
		private bool ContainsAxis(List<IAxis> axes, IAxis axis)
		{
			for (int i = 0; i<axes.Count; i++)
				if(axes[i] == axis)
					return true;
			return false;
		}
	}
	#endregion

	#region Axis

	/// <summary>
	/// Node for a single axis. The chosen options panel depends on whether the axis is a category,
	/// value or series axis.
	/// </summary>
	private class AxisNode : ChartElementNode
	{
		private IAxis axis;

		#region Constructor

		internal AxisNode(TreeNavigationForm owner, IAxis axis)
			:base(owner)
		{
			this.axis = axis;
			// The axis must be stored before BuildChildren, which reads it for the caption and for
			// every child's format provider.
			this.BuildChildren();
		}
		#endregion

		#region Text

		[System.Runtime.CompilerServices.SpecialName]
		internal override string CreateNodeName()
		{
			return "Axis";
		}

		#endregion

		#region GetAxis

		[System.Runtime.CompilerServices.SpecialName]
		internal IAxis GetAxis()
		{
			return this.axis;
		}

		#endregion

		#region SetAxis

		/// <summary>
		/// Replaces the axis and refreshes the caption from it, without touching the child nodes.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		internal void SetAxis(IAxis axis)
		{
			this.axis = axis;
			this.Text = SpreadsheetUiHelpers.GetAxisName(this.axis);
		}

		#endregion

		/// <summary>
		/// Casts to AxisAdapter, so the stored IAxis must be that concrete type or the cast throws
		/// InvalidCastException.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		internal AxisAdapter GetTypedAxis()
		{
			return (AxisAdapter)this.GetAxis();
		}

		/// <summary>
		/// Exposes the axis as this node's tag value.
		/// </summary>
		internal override object GetTagValue()
		{
			return this.axis;
		}

		/// <summary>
		/// Picks the panel type by axis kind: Category uses CategoryAxisPanel, Value uses
		/// AxisValuePanel, and Series or any other kind uses SeriesAxisEditor. Each type has its
		/// own pool slot and is created only when missing.
		/// </summary>
		internal override OptionsPanelBase CreateDragData(PanelRegistry pool)
		{
			OptionsPanelBase retval;

			switch(GetAxisKind())
			{
				case AxisKind.Category:
					retval = pool.FindByType(typeof(CategoryAxisPanel));
					if(retval == null)
					{
						retval = new CategoryAxisPanel(GetWorkbook());
						pool.Add(retval);
					}
					break;
				case AxisKind.Value:
					retval = pool.FindByType(typeof(AxisValuePanel));
					if(retval == null)
					{
						retval = new AxisValuePanel(GetWorkbook());
						pool.Add(retval);
					}
					break;
				case AxisKind.Series:
				default:
					retval = pool.FindByType(typeof(SeriesAxisEditor));
					if(retval == null)
					{
						retval = new SeriesAxisEditor(GetWorkbook());
						pool.Add(retval);
					}
					break;
			}

			this.PopulateMenu(retval);
			return retval;
		}

		/// <summary>
		/// Must branch on kind exactly as CreateDragData does, so each as-cast matches the panel
		/// type that was created for this kind.
		/// </summary>
		internal override void PopulateMenu(OptionsPanelBase panel)
		{
			switch(GetAxisKind())
			{
				case AxisKind.Category:
					(panel as CategoryAxisPanel).SetAxis(this.axis);
					break;
				case AxisKind.Value:
					(panel as AxisValuePanel).SetAxis(this.axis);
					break;
				case AxisKind.Series:
				default:
					(panel as SeriesAxisEditor).SetAxis(this.axis);
					break;
			}
		}

		/// <summary>
		/// Always adds number format, alignment, font, line, major gridlines and minor gridlines
		/// children, in that order. An axis title child is added only when the axis group supports
		/// one. Each child gets its own provider made from an element id and this axis.
		/// </summary>
		private void BuildChildren()
		{
			this.Text = SpreadsheetUiHelpers.GetAxisName(this.axis);

			this.Nodes.Clear();

			this.Nodes.Add(new NumberFormatNode(Owner(),new ChartNumberFormatModel(Owner().GetHost(),ChartFormatProvider.Create(ChartElementId.Axis,axis))));
			this.Nodes.Add(new AlignmentNode(Owner(),new AlignmentFormatting.AlignmentModelBase.ChartAlignmentTarget(Owner().GetHost(),ChartFormatProvider.Create(ChartElementId.Axis,axis))));
			this.Nodes.Add(new FontNode(Owner(),new FormatOperations.FormatTarget.ChartFormatTarget(Owner().GetHost(),ChartFormatProvider.Create(ChartElementId.Axis,axis))));
			this.Nodes.Add(new LineNode(Owner(),new LineFormatting.LineTarget.ChartLineTarget(Owner().GetHost(),ChartFormatProvider.Create(ChartElementId.Axis,axis))));
			// Gridline children use the MajorGridlines and MinorGridlines element ids with the
			// same axis, rather than the Axis id used for the other children.
			this.Nodes.Add(new LineNode.GridlinesNode.MajorGridlinesNode(Owner(),new LineFormatting.LineTarget.ChartLineTarget(Owner().GetHost(),ChartFormatProvider.Create(ChartElementId.MajorGridlines,axis))));
			this.Nodes.Add(new LineNode.GridlinesNode.MinorGridlinesNode(Owner(),new LineFormatting.LineTarget.ChartLineTarget(Owner().GetHost(),ChartFormatProvider.Create(ChartElementId.MinorGridlines,axis))));
			// The title node is last, so when present it sits at index 6.
			if(this.GetTypedAxis().GetGroup().SupportsAxisTitle())
				this.Nodes.Add(new AxisTitleNode(Owner(),axis));
		}

		/// <summary>
		/// Kind is read from the adapter on every call, not cached.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		private AxisKind GetAxisKind()
		{
			return this.GetTypedAxis().Kind();
		}
	}
	#endregion

	#region AxisTitle

	/// <summary>
	/// Node for an axis title. Alignment, font, fill and line children all target the AxisTitle
	/// element of the stored axis.
	/// </summary>
	private class AxisTitleNode : ChartElementNode
	{
		private IAxis axis;

		internal AxisTitleNode(TreeNavigationForm owner, IAxis axis)
			:base(owner)
		{
			this.axis = axis;
			this.BuildChildren();
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal override string CreateNodeName()
		{
			return "AxisTitle";
		}

		/// <summary>
		/// One pooled AxisTitlePanel is shared by every axis title node; PopulateMenu re-points it
		/// at this axis.
		/// </summary>
		internal override OptionsPanelBase CreateDragData(PanelRegistry pool)
		{
			OptionsPanelBase retval = pool.FindByType(typeof(AxisTitlePanel));
			if(retval == null)
			{
				retval = new AxisTitlePanel(GetWorkbook());
				pool.Add(retval);
			}
			PopulateMenu(retval);
			return retval;
		}

		internal override void PopulateMenu(OptionsPanelBase panel)
		{
			(panel as AxisTitlePanel).SetAxis(this.axis);
		}

		/// <summary>
		/// Unlike AxisNode, the caption is the fixed "Title" rather than a name read from the axis.
		/// </summary>
		private void BuildChildren()
		{
			this.Text = "Title";

			this.Nodes.Clear();

			this.Nodes.Add(new AlignmentNode(Owner(),	new AlignmentFormatting.AlignmentModelBase.ChartAlignmentTarget(Owner().GetHost(), ChartFormatProvider.Create(ChartElementId.AxisTitle, axis))));
			this.Nodes.Add(new FontNode(Owner(),		new FormatOperations.FormatTarget.ChartFormatTarget(Owner().GetHost(), ChartFormatProvider.Create(ChartElementId.AxisTitle, axis))));
			this.Nodes.Add(new FillNode(Owner(),		new FillCommandContainer.ShapeSelection.ChartFillCommand(Owner().GetHost(), ChartFormatProvider.Create(ChartElementId.AxisTitle, axis))));
			this.Nodes.Add(new LineNode(Owner(),		new LineFormatting.LineTarget.ChartLineTarget(Owner().GetHost(), ChartFormatProvider.Create(ChartElementId.AxisTitle, axis))));
		}
	}
	#endregion

	#region ChartArea

	/// <summary>
	/// Node for the chart area. Its children are font, fill and line on ChartElementId.ChartArea,
	/// with no alignment child.
	/// </summary>
	private class ChartAreaNode : ChartElementNode
	{
		#region Constructor

		internal ChartAreaNode(TreeNavigationForm owner)
			:base(owner)
		{
			this.BuildChildren();
		}
		#endregion

		#region Text

		[System.Runtime.CompilerServices.SpecialName]
		internal override string CreateNodeName()
		{
			return "ChartArea";
		}
		#endregion

		#region CreateDragData

		internal override OptionsPanelBase CreateDragData(PanelRegistry pool)
		{
			OptionsPanelBase retval = pool.FindByType(typeof(ChartAreaPanel));
			if(retval == null)
			{
				retval = new ChartAreaPanel(GetWorkbook());
				pool.Add(retval);
			}
			PopulateMenu(retval);
			return retval;
		}
		#endregion

		#region BuildChildren

		private void BuildChildren()
		{
			this.Text = "Chart Area";

			this.Nodes.Clear();
			
			this.Nodes.Add(new FontNode(Owner(),new FormatOperations.FormatTarget.ChartFormatTarget(Owner().GetHost(),ChartElementId.ChartArea)));
			this.Nodes.Add(new FillNode(Owner(),new FillCommandContainer.ShapeSelection.ChartFillCommand(Owner().GetHost(),ChartElementId.ChartArea)));
			this.Nodes.Add(new LineNode(Owner(),new LineFormatting.LineTarget.ChartLineTarget(Owner().GetHost(),ChartElementId.ChartArea)));
		}

		#endregion
	}
	#endregion

	#region ChartData

	/// <summary>
	/// Leaf node captioned "Data Source" for the whole chart. It uses the ChartDataPanel with the
	/// base PopulateMenu.
	/// </summary>
	private class ChartDataNode : ChartElementNode
	{
		#region Constructor

		internal ChartDataNode(TreeNavigationForm owner)
			:base(owner)
		{
			this.InitializeNode();
		}
		#endregion

		#region Text

		[System.Runtime.CompilerServices.SpecialName]
		internal override string CreateNodeName()
		{
			return "ChartData";
		}
		#endregion

		#region CreateDragData

		internal override OptionsPanelBase CreateDragData(PanelRegistry pool)
		{
			OptionsPanelBase retval = pool.FindByType(typeof(ChartDataPanel));
			if(retval == null)
			{
				retval = new ChartDataPanel(GetWorkbook());
				pool.Add(retval);
			}
			PopulateMenu(retval);
			return retval;
		}
		#endregion

		private void InitializeNode()
		{
			this.Text = "Data Source";
			this.Nodes.Clear();
		}
	}
	#endregion

	#region ChartTitle

	/// <summary>
	/// Node for the chart title. Alignment, font, fill and line children all target
	/// ChartElementId.ChartTitle.
	/// </summary>
	private class ChartTitleNode : ChartElementNode
	{
		#region Constructor

		internal ChartTitleNode(TreeNavigationForm owner)
			:base(owner)
		{
			this.BuildChildren();
		}

		#endregion

		#region Text

		[System.Runtime.CompilerServices.SpecialName]
		internal override string CreateNodeName()
		{
			return "ChartTitle";
		}
		#endregion

		#region CreateDragData

		internal override OptionsPanelBase CreateDragData(PanelRegistry pool)
		{
			OptionsPanelBase retval = pool.FindByType(typeof(ChartTitlePanel));
			if(retval == null)
			{
				retval = new ChartTitlePanel(GetWorkbook());
				pool.Add(retval);
			}
			PopulateMenu(retval);
			return retval;
		}
		#endregion

		private void BuildChildren()
		{
			this.Text = "Title";

			this.Nodes.Clear();

			this.Nodes.Add(new AlignmentNode(Owner(),	new AlignmentFormatting.AlignmentModelBase.ChartAlignmentTarget(Owner().GetHost(), ChartElementId.ChartTitle)));
			this.Nodes.Add(new FontNode(Owner(),		new FormatOperations.FormatTarget.ChartFormatTarget(Owner().GetHost(), ChartElementId.ChartTitle)));
			this.Nodes.Add(new FillNode(Owner(),		new FillCommandContainer.ShapeSelection.ChartFillCommand(Owner().GetHost(), ChartElementId.ChartTitle)));
			this.Nodes.Add(new LineNode(Owner(),		new LineFormatting.LineTarget.ChartLineTarget(Owner().GetHost(), ChartElementId.ChartTitle)));
		}
	}
	#endregion

	#region Fill

	/// <summary>
	/// Leaf node carrying a fill selection for the shared FillPanel. The owner-only constructor
	/// leaves the selection null.
	/// </summary>
	private class FillNode : ChartElementNode
	{
		private FillCommandContainer.ShapeSelection fill;

		internal FillNode(TreeNavigationForm owner)
			:base(owner)
		{
			this.InitializeNode();
		}
		/// <summary>
		/// Chains to the owner-only constructor first, then stores the fill.
		/// </summary>
		internal FillNode(TreeNavigationForm owner,FillCommandContainer.ShapeSelection fill)
			:this(owner)
		{
			this.SetFill(fill);
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal override string CreateNodeName()
		{
			return "Fill";
		}

		internal void InitializeNode()
		{
			this.Text = "Fill";
			this.Nodes.Clear();
		}

		internal override OptionsPanelBase CreateDragData(PanelRegistry pool)
		{
			OptionsPanelBase retval = pool.FindByType(typeof(FillPanel));
			if(retval == null)
			{
				retval = new FillPanel(GetWorkbook());
				pool.Add(retval);
			}
			PopulateMenu(retval);
			return retval;
		}

		/// <summary>
		/// Hands the stored selection to SetSelection. The panel must be a FillPanel or the as-cast
		/// yields null and the call throws.
		/// </summary>
		internal override void PopulateMenu(OptionsPanelBase panel)
		{
			(panel as FillPanel).SetSelection(this.fill);
		}

		internal void SetFill(FillCommandContainer.ShapeSelection fill)
		{
			this.fill = fill;
		}
	}
	#endregion

	#region Font

	/// <summary>
	/// Leaf node carrying a format target for the shared FontOptionsPanel.
	/// </summary>
	private class FontNode : ChartElementNode
	{
		private FormatOperations.FormatTarget font;

		internal FontNode(TreeNavigationForm owner)
			:base(owner)
		{
			this.InitializeNode();
		}
		/// <summary>
		/// Chains to the owner-only constructor so the caption is set before the target is stored.
		/// </summary>
		internal FontNode(TreeNavigationForm owner,FormatOperations.FormatTarget font)
			:this(owner)
		{
			this.SetFont(font);
		}

		#region stringFor

		[System.Runtime.CompilerServices.SpecialName]
		internal override string CreateNodeName()
		{
			return "Font";
		}

		#endregion

		internal void InitializeNode()
		{
			this.Text = "Font";
			this.Nodes.Clear();
		}

		#region CreateDragData

		internal override OptionsPanelBase CreateDragData(PanelRegistry pool)
		{
			OptionsPanelBase retval = pool.FindByType(typeof(FontOptionsPanel));
			if(retval == null)
			{
				retval = new FontOptionsPanel(GetWorkbook());
				pool.Add(retval);
			}
			PopulateMenu(retval);
			return retval;
		}
		#endregion

		/// <summary>
		/// Passes the stored target to the panel's ApplyChanges.
		/// </summary>
		internal override void PopulateMenu(OptionsPanelBase panel)
		{
			(panel as FontOptionsPanel).ApplyChanges(this.font);
		}

		internal void SetFont(FormatOperations.FormatTarget font)
		{
			this.font = font;
		}
	}
	#endregion

	#region Legend

	private class LegendNode : ChartElementNode
	{
		#region Constructor

		internal LegendNode(TreeNavigationForm owner)
			:base(owner)
		{
			this.BuildChildren();
		}
		#endregion

		#region Text

		[System.Runtime.CompilerServices.SpecialName]
		internal override string CreateNodeName()
		{
			return "Legend";
		}
		#endregion

		#region CreateDragData

		internal override OptionsPanelBase CreateDragData(PanelRegistry pool)
		{
			OptionsPanelBase retval = pool.FindByType(typeof(ChartLegendPanel));
			if(retval == null)
			{
				retval = new ChartLegendPanel(GetWorkbook());
				pool.Add(retval);
			}
			PopulateMenu(retval);
			return retval;
		}
		#endregion

		private void BuildChildren()
		{
			this.Text = "Legend";

			this.Nodes.Clear();

			this.Nodes.Add(new FontNode(Owner(),		new FormatOperations.FormatTarget.ChartFormatTarget(Owner().GetHost(), ChartElementId.Legend)));
			this.Nodes.Add(new FillNode(Owner(),		new FillCommandContainer.ShapeSelection.ChartFillCommand(Owner().GetHost(), ChartElementId.Legend)));
			this.Nodes.Add(new LineNode(Owner(),		new LineFormatting.LineTarget.ChartLineTarget(Owner().GetHost(), ChartElementId.Legend)));
		}
	}
	#endregion

	#region Line

	/// <summary>
	/// Leaf node carrying a line target. Subclasses change only the caption, through DisplayText,
	/// and the key, through CreateNodeName.
	/// </summary>
	private class LineNode : ChartElementNode
	{
		private LineFormatting.LineTarget line;

		#region Constructor

		/// <summary>
		/// InitializeNode calls the virtual DisplayText from here. A subclass override is already
		/// in effect during base construction, so MajorGridlinesNode shows "Major Gridlines" from
		/// the start.
		/// </summary>
		internal LineNode(TreeNavigationForm owner)
			:base(owner)
		{
			this.InitializeNode();
		}

		internal LineNode(TreeNavigationForm owner,LineFormatting.LineTarget line)
			:this(owner)
		{
			this.SetLine(line);
		}
		#endregion

		#region stringFor

		[System.Runtime.CompilerServices.SpecialName]
		internal virtual string DisplayText()
		{
			return "Line";
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal override string CreateNodeName()
		{
			return "Line";
		}

		#endregion

		internal override OptionsPanelBase CreateDragData(PanelRegistry pool)
		{
			OptionsPanelBase retval = pool.FindByType(typeof(LineOptionsPanel));
			if(retval == null)
			{
				retval = new LineOptionsPanel(GetWorkbook());
				pool.Add(retval);
			}
			PopulateMenu(retval);
			return retval;
		}

		/// <summary>
		/// Hands the stored line target to LoadSelection on the shared LineOptionsPanel.
		/// </summary>
		internal override void PopulateMenu(OptionsPanelBase panel)
		{
			(panel as LineOptionsPanel).LoadSelection(line);
		}

		internal void SetLine(LineFormatting.LineTarget line)
		{
			this.line = line;
		}

		/// <summary>
		/// The caption comes from the virtual DisplayText, which is why subclasses override it
		/// rather than setting Text themselves.
		/// </summary>
		private void InitializeNode()
		{
			this.Text = this.DisplayText();
			this.Nodes.Clear();
		}

		/// <summary>
		/// Line node for a series' drop lines, added only when the series' chart group supports
		/// them.
		/// </summary>
		internal class DropLinesNode : LineNode
		{
			internal DropLinesNode(TreeNavigationForm owner,LineFormatting.LineTarget line):base(owner,line){}

			[System.Runtime.CompilerServices.SpecialName]
			internal override string DisplayText()
			{
				return "Drop Lines";
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal override string CreateNodeName()
			{
				return "DropLines";
			}
		}

		/// <summary>
		/// Shared base for major and minor gridlines. Both report the key "Gridlines" and differ
		/// only in their caption.
		/// </summary>
		internal abstract class GridlinesNode : LineNode
		{
			internal GridlinesNode(TreeNavigationForm owner,LineFormatting.LineTarget line):base(owner,line){}

			[System.Runtime.CompilerServices.SpecialName]
			internal override string CreateNodeName()
			{
				return "Gridlines";
			}

			internal class MajorGridlinesNode : ChartElementNode.LineNode.GridlinesNode
			{
				internal MajorGridlinesNode(TreeNavigationForm owner,LineFormatting.LineTarget line):base(owner,line){}

				[System.Runtime.CompilerServices.SpecialName]
				internal override string DisplayText()
				{
					return "Major Gridlines";
				}
			}

			internal class MinorGridlinesNode : ChartElementNode.LineNode.GridlinesNode
			{
				internal MinorGridlinesNode(TreeNavigationForm owner,LineFormatting.LineTarget line):base(owner,line){}

				[System.Runtime.CompilerServices.SpecialName]
				internal override string DisplayText()
				{
					return "Minor Gridlines";
				}
			}
		}

		/// <summary>
		/// Line node for high-low lines, added only when the series' chart group supports them.
		/// </summary>
		internal class HighLowLinesNode : LineNode
		{
			internal HighLowLinesNode(TreeNavigationForm owner,LineFormatting.LineTarget line):base(owner,line){}

			[System.Runtime.CompilerServices.SpecialName]
			internal override string DisplayText()
			{
				return "High-Low Lines";
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal override string CreateNodeName()
			{
				return "HighLowLines";
			}
		}
	}
	#endregion

	#region NumberFormat

	/// <summary>
	/// Leaf node carrying a number format category. Its caption is "Number" while its key is
	/// "NumberFormat".
	/// </summary>
	private class NumberFormatNode : ChartElementNode
	{
		private FormatCategory numberFormat;

		internal NumberFormatNode(TreeNavigationForm owner)
			:base(owner)
		{
			this.InitializeNode();
		}

		internal NumberFormatNode(TreeNavigationForm owner,FormatCategory numberFormat)
			:this(owner)
		{
			this.SetNumberFormat(numberFormat);
		}

		#region stringFor

		[System.Runtime.CompilerServices.SpecialName]
		internal override string CreateNodeName()
		{
			return "NumberFormat";
		}

		#endregion


		internal void InitializeNode()
		{
			this.Text = "Number";
			this.Nodes.Clear();
		}

		internal override OptionsPanelBase CreateDragData(PanelRegistry pool)
		{
			OptionsPanelBase retval = pool.FindByType(typeof(NumberFormatPanel));
			if(retval == null)
			{
				retval = new NumberFormatPanel(GetWorkbook());
				pool.Add(retval);
			}
			PopulateMenu(retval);
			return retval;
		}

		/// <summary>
		/// Passes the stored category to LoadNumberFormat; it is null if the owner-only constructor
		/// was used alone.
		/// </summary>
		internal override void PopulateMenu(OptionsPanelBase panel)
		{
			(panel as NumberFormatPanel).LoadNumberFormat(this.numberFormat);
		}

		internal void SetNumberFormat(FormatCategory format)
		{
			this.numberFormat = format;
		}
	}
	#endregion

	#region PageSetup

	/// <summary>
	/// Groups the chart's page setup panels: margins, header, footer and chart, added in that
	/// order.
	/// </summary>
	private class PageSetupNode : ChartElementNode
	{
		#region Constructor

		internal PageSetupNode(TreeNavigationForm owner)
			:base(owner)
		{
			this.BuildChildren();
		}
		#endregion

		#region stringFor

		[System.Runtime.CompilerServices.SpecialName]
		internal override string CreateNodeName()
		{
			return "PageSetup";
		}

		#endregion

		/// <summary>
		/// The tag value is fetched from PageSetup() on each call rather than stored in the node.
		/// </summary>
		internal override object GetTagValue()
		{
			return this.PageSetup();
		}

		internal override OptionsPanelBase CreateDragData(PanelRegistry pool)
		{
			OptionsPanelBase retval = pool.FindByType(typeof(PageSetupPanel));
			if(retval == null)
			{
				retval = new PageSetupPanel(GetWorkbook());
				pool.Add(retval);
			}
			PopulateMenu(retval);
			return retval;
		}
		
		/// <summary>
		/// Uses a direct cast, so a panel of the wrong type throws InvalidCastException instead of
		/// producing null.
		/// </summary>
		internal override void PopulateMenu(OptionsPanelBase panel)
		{
			((PageSetupPanel)panel).SetPrintable(this.ActiveChart());
		}

		internal void BuildChildren()
		{
			this.Text = "Page Setup";

			this.Nodes.Clear();

			this.Nodes.Add(new PageSetupMarginsNode(Owner()));
			this.Nodes.Add(new PageSetupHeaderNode(Owner()));
			this.Nodes.Add(new PageSetupFooterNode(Owner()));
			this.Nodes.Add(new PageSetupChartNode(Owner()));
		}
	}
	#endregion

	#region Margins

	/// <summary>
	/// Leaf node for page margins. It points the pooled margins panel at the active chart each time
	/// the panel is fetched.
	/// </summary>
	private class PageSetupMarginsNode : ChartElementNode
	{
		#region Constructor

		internal PageSetupMarginsNode(TreeNavigationForm owner)
			:base(owner)
		{
			this.InitializeNode();
		}

		#endregion

		#region stringFor

		[System.Runtime.CompilerServices.SpecialName]
		internal override string CreateNodeName()
		{
			return "PageSetupMargins";
		}

		#endregion

		internal override OptionsPanelBase CreateDragData(PanelRegistry pool)
		{
			OptionsPanelBase retval = pool.FindByType(typeof(PageSetupMarginsPanel));
			if(retval == null)
			{
				retval = new PageSetupMarginsPanel(GetWorkbook());
				pool.Add(retval);
			}
			PopulateMenu(retval);
			return retval;
		}
		
		internal override void PopulateMenu(OptionsPanelBase panel)
		{
			((PageSetupMarginsPanel)panel).SetPrintable(this.ActiveChart());
		}

		internal void InitializeNode()
		{
			this.Text = "Margins";

			this.Nodes.Clear();
		}
	}
	#endregion

	#region Header

	/// <summary>
	/// Leaf node for the page header. Unlike the sibling page setup nodes, it casts the active
	/// chart to IPrintable before passing it.
	/// </summary>
	private class PageSetupHeaderNode : ChartElementNode
	{
		#region Constructor

		internal PageSetupHeaderNode(TreeNavigationForm owner)
			:base(owner)
		{
			this.InitializeNode();
		}

		#endregion

		#region stringFor

		[System.Runtime.CompilerServices.SpecialName]
		internal override string CreateNodeName()
		{
			return "PageSetupHeader";
		}

		#endregion

		internal override OptionsPanelBase CreateDragData(PanelRegistry pool)
		{
			OptionsPanelBase retval = pool.FindByType(typeof(PanelPageSetupHeader));
			if(retval == null)
			{
				retval = new PanelPageSetupHeader(GetWorkbook());
				pool.Add(retval);
			}
			PopulateMenu(retval);
			return retval;
		}
		
		internal override void PopulateMenu(OptionsPanelBase panel)
		{
			((PanelPageSetupHeader)panel).SetPrintable((IPrintable)this.ActiveChart());
		}

		internal void InitializeNode()
		{
			this.Text = "Header";

			this.Nodes.Clear();
		}
	}
	#endregion

	#region Footer

	/// <summary>
	/// Leaf node for the page footer, handled the same way as the margins node.
	/// </summary>
	private class PageSetupFooterNode : ChartElementNode
	{
		#region Constructor

		internal PageSetupFooterNode(TreeNavigationForm owner)
			:base(owner)
		{
			this.InitializeNode();
		}

		#endregion

		#region stringFor

		[System.Runtime.CompilerServices.SpecialName]
		internal override string CreateNodeName()
		{
			return "PageSetupFooter";
		}

		#endregion

		internal override OptionsPanelBase CreateDragData(PanelRegistry pool)
		{
			OptionsPanelBase retval = pool.FindByType(typeof(PageSetupFooterPanel));
			if(retval == null)
			{
				retval = new PageSetupFooterPanel(GetWorkbook());
				pool.Add(retval);
			}
			PopulateMenu(retval);
			return retval;
		}

		internal override void PopulateMenu(OptionsPanelBase panel)
		{
			((PageSetupFooterPanel)panel).SetPrintable(this.ActiveChart());
		}


		internal void InitializeNode()
		{
			this.Text = "Footer";

			this.Nodes.Clear();
		}
	}
	#endregion

	#region PageSetupChart

	/// <summary>
	/// Leaf node captioned "Chart" that shows the chart-specific page setup panel.
	/// </summary>
	private class PageSetupChartNode : ChartElementNode
	{
		#region Constructor

		internal PageSetupChartNode(TreeNavigationForm owner)
			:base(owner)
		{
			this.InitializeNode();
		}

		#endregion

		#region stringFor

		[System.Runtime.CompilerServices.SpecialName]
		internal override string CreateNodeName()
		{
			return "PageSetupChart";
		}

		#endregion

		internal override OptionsPanelBase CreateDragData(PanelRegistry pool)
		{
			OptionsPanelBase retval = pool.FindByType(typeof(PageSetupChartPanel));
			if(retval == null)
			{
				retval = new PageSetupChartPanel(GetWorkbook());
				pool.Add(retval);
			}
			PopulateMenu(retval);
			return retval;
		}

		internal override void PopulateMenu(OptionsPanelBase panel)
		{
			((PageSetupChartPanel)panel).SetPrintable(this.ActiveChart());
		}

		internal void InitializeNode()
		{
			this.Text = "Chart";

			this.Nodes.Clear();
		}
	}
	#endregion

	#region RadarAxisLabels

	/// <summary>
	/// Node for radar axis labels, added to a series only when its chart group has radar axis
	/// labels. Number format, alignment and font children all target the RadarAxisLabels element of
	/// the series.
	/// </summary>
	private class RadarAxisLabelsNode : ChartElementNode
	{
		private ISeries series;

		#region Constructor

		internal RadarAxisLabelsNode(TreeNavigationForm owner,ISeries series)
			:base(owner)
		{
			this.series = series;
			this.BuildChildren();
		}
		#endregion

		#region stringFor

		[System.Runtime.CompilerServices.SpecialName]
		internal override string CreateNodeName()
		{
			return "RadarAxisLabels";
		}

		#endregion

		/// <summary>
		/// Uses a pooled RadarLabelsEditor with the base PopulateMenu.
		/// </summary>
		internal override OptionsPanelBase CreateDragData(PanelRegistry pool)
		{
			OptionsPanelBase retval = pool.FindByType(typeof(RadarLabelsEditor));
			if(retval == null)
			{
				retval = new RadarLabelsEditor(GetWorkbook());
				pool.Add(retval);
			}
			PopulateMenu(retval);
			return retval;
		}


		private void BuildChildren()
		{
			this.Text = "Radar Labels";

			this.Nodes.Clear();

			this.Nodes.Add(new NumberFormatNode(Owner(),new ChartNumberFormatModel(Owner().GetHost(),ChartFormatProvider.Create(ChartElementId.RadarAxisLabels,series))));
			this.Nodes.Add(new AlignmentNode(Owner(),	new AlignmentFormatting.AlignmentModelBase.ChartAlignmentTarget(Owner().GetHost(), ChartFormatProvider.Create(ChartElementId.RadarAxisLabels,series))));
			this.Nodes.Add(new FontNode(Owner(),		new FormatOperations.FormatTarget.ChartFormatTarget(Owner().GetHost(), ChartFormatProvider.Create(ChartElementId.RadarAxisLabels,series))));
		}
	}
	#endregion

	#region Series

	/// <summary>
	/// Node for one series. It caches the series index, group kind, display flags, auxiliary flags
	/// and both error bar visibilities. UpdateSeries compares these against fresh values to choose
	/// between renaming the node and rebuilding its optional children.
	/// </summary>
	private class SeriesNode : ChartElementNode
	{
		private ISeries series;
		/// <summary>
		/// Holds the trendlines child when present, or null otherwise, so RefreshTrendlines can
		/// skip series without trendlines.
		/// </summary>
		private TrendlinesNode trendlinesNode;
		private int seriesIndex;
		private GroupKind chartKind;
		private SeriesDisplayFlags displayFlags;
		private SeriesAuxFlags auxFlags;
		private bool horizontalErrorBarsVisible;
		private bool verticalErrorBarsVisible;

		internal SeriesNode(TreeNavigationForm owner,ISeries series)
			:base(owner)
		{
			this.AssignSeries(series);
		}

		/// <summary>
		/// Series nodes accept paste. Deletion is allowed only while a chart is active.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		internal override bool CanPaste()
		{
			return true;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal override bool CanDelete()
		{
			return this.IsChartActive();
		}

		/// <summary>
		/// Runs a DeleteSeriesCommand for this node's series on the active chart through the base
		/// ExecuteCommand.
		/// </summary>
		internal override void OnDeactivated()
		{
			base.ExecuteCommand(new ChartCommand.DeleteSeriesCommand(this.ActiveChart(),series));
		}

		#region stringFor

		[System.Runtime.CompilerServices.SpecialName]
		internal override string CreateNodeName()
		{
			return "Series";
		}

		#endregion

		[System.Runtime.CompilerServices.SpecialName]
		internal ISeries GetSeries()
		{
			return this.series;
		}

		/// <summary>
		/// Recomputes the cached values from the incoming series. If any differs, AssignSeries
		/// rebuilds the optional children; otherwise only the caption and series reference change.
		/// For example, turning on Y error bars flips verticalErrorBarsVisible from false to true
		/// and triggers a rebuild that adds a "Y Error Bars" node. Renaming the series alone only
		/// updates Text.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		internal void UpdateSeries(ISeries series)
		{
			int seriesIndex = this.GetSeriesIndex(series);
			GroupKind chartKind = this.GetChartTypeKind(series);
			SeriesDisplayFlags displayFlags;
			SeriesAuxFlags auxFlags;
			bool horizontalErrorBarsVisible, verticalErrorBarsVisible;
			GetDisplayFlags(series,out displayFlags,out auxFlags,out horizontalErrorBarsVisible,out verticalErrorBarsVisible);

			if(this.seriesIndex!=seriesIndex || this.chartKind!=chartKind ||
				this.displayFlags != displayFlags || this.auxFlags != auxFlags ||
				this.horizontalErrorBarsVisible != horizontalErrorBarsVisible ||
				this.verticalErrorBarsVisible != verticalErrorBarsVisible)
				this.AssignSeries(series);
			else
			{
				string name = series.Name;
				// The caption is compared first, so an unchanged name does not reassign Text.
				if (!string.Equals(this.Text,name))
					this.Text = name;
				// The reference is replaced even when nothing else changed, so panels and commands
				// use the series object from the latest sync.
				this.series = series;
			}
		}

		internal override object GetTagValue()
		{
			return this.series;
		}

		/// <summary>
		/// One pooled SeriesOptionsPanel serves every series node; PopulateMenu re-points it at
		/// this series.
		/// </summary>
		internal override OptionsPanelBase CreateDragData(PanelRegistry pool)
		{
			OptionsPanelBase retval = pool.FindByType(typeof(SeriesOptionsPanel));
			if(retval == null)
			{
				retval = new SeriesOptionsPanel(GetWorkbook());
				pool.Add(retval);
			}
			PopulateMenu(retval);
			return retval;
		}

		internal override void PopulateMenu(OptionsPanelBase panel)
		{
			(panel as SeriesOptionsPanel).SetSeries(this.series);
		}

		/// <summary>
		/// Does nothing for a series without trendlines, since trendlinesNode is null then.
		/// </summary>
		internal void RefreshTrendlines()
		{
			if (this.trendlinesNode != null)
				this.trendlinesNode.SyncTrendlineNodes();
		}


		/// <summary>
		/// Fills the caches, then rebuilds every child after the first two. The optional children
		/// are added in a fixed order: fill, line, drop lines, high-low lines, up bars, down bars,
		/// trendlines, X error bars, Y error bars, radar labels.
		/// </summary>
		private void AssignSeries(ISeries series)
		{
			this.series = series;
			this.seriesIndex = GetSeriesIndex(this.series);
			this.chartKind = GetChartTypeKind(this.series);
			GetDisplayFlags(this.series,out this.displayFlags,out this.auxFlags,out this.horizontalErrorBarsVisible,out this.verticalErrorBarsVisible);
			// The caption is the series name as reported at assignment time.
			this.Text = this.series.Name;
			
			// The chart type and data source nodes are created once, on the first assignment.
			// Later calls remove from the end down to index 2: the loop test i-- > 2 checks the
			// old value, so with 7 children the body removes indices 6, 5, 4, 3, 2. Removing from
			// the end keeps lower indices stable during the loop.
			if(this.Nodes.Count == 0)
			{
				this.Nodes.Add(new SeriesChartTypeNode(Owner(),this.series));
				this.Nodes.Add(new SeriesDataNode(Owner(),this.series));
			}
			else
			{
				// Remove all nodes beyond the first two.
				for(int i = Nodes.Count; i-->2; )
					this.Nodes.RemoveAt(i);
			}

			// Every series gets a fill node and a line node.
			bool hasFill = true;
			bool hasLine = true;

			// Each optional node follows one flag bit. GetDisplayFlags has already cleared the
			// bits the chart group cannot show.
			bool hasDropLines		= (this.displayFlags & SeriesDisplayFlags.DropLines			)!=0;
			bool hasHiLoLines		= (this.displayFlags & SeriesDisplayFlags.HighLowLines		)!=0;
			bool hasUpDownBars		= (this.displayFlags & SeriesDisplayFlags.UpDownBars		)!=0;
			bool hasTrendlines		= (this.auxFlags & SeriesAuxFlags.Trendlines				)!=0;
			bool hasErrorBars		= (this.auxFlags & SeriesAuxFlags.ErrorBars					)!=0;
			bool hasRadarAxisLabels = (this.displayFlags & SeriesDisplayFlags.RadarAxisLabels	)!=0;

			if(hasFill)
				this.Nodes.Add(new FillNode(Owner(),new FillCommandContainer.ShapeSelection.ChartFillCommand(Owner().GetHost(),ChartFormatProvider.Create(ChartElementId.Series,this.series))));
			if(hasLine)
				this.Nodes.Add(new LineNode(Owner(),new LineFormatting.LineTarget.ChartLineTarget(Owner().GetHost(),ChartFormatProvider.Create(ChartElementId.Series,this.series))));
			if(hasDropLines)
				this.Nodes.Add(new LineNode.DropLinesNode(Owner(),new LineFormatting.LineTarget.ChartLineTarget(Owner().GetHost(),ChartFormatProvider.Create(ChartElementId.DropLines,this.series))));
			if(hasHiLoLines)
				this.Nodes.Add(new LineNode.HighLowLinesNode(Owner(),new LineFormatting.LineTarget.ChartLineTarget(Owner().GetHost(),ChartFormatProvider.Create(ChartElementId.HighLowLines,this.series))));
			// A single UpDownBars flag produces both the up bars and the down bars node, each with
			// its own fill and line targets.
			if(hasUpDownBars)
			{
				this.Nodes.Add(new BarGroupNode.UpBarsNode(Owner(), new FillCommandContainer.ShapeSelection.ChartFillCommand(Owner().GetHost(), ChartFormatProvider.Create(ChartElementId.UpBars,this.series)), new LineFormatting.LineTarget.ChartLineTarget(Owner().GetHost(), ChartFormatProvider.Create(ChartElementId.UpBars,this.series))));
				this.Nodes.Add(new BarGroupNode.DownBarsNode(Owner(), new FillCommandContainer.ShapeSelection.ChartFillCommand(Owner().GetHost(), ChartFormatProvider.Create(ChartElementId.DownBars,this.series)), new LineFormatting.LineTarget.ChartLineTarget(Owner().GetHost(), ChartFormatProvider.Create(ChartElementId.DownBars,this.series))));
			}
			// The field is reset when trendlines are absent, so a node from an earlier assignment
			// is not refreshed after it has been removed from the tree.
			if(hasTrendlines)
				this.Nodes.Add(this.trendlinesNode = new TrendlinesNode(Owner(),this.series));
			else
				this.trendlinesNode = null;

			// Error bar nodes need both the ErrorBars auxiliary flag and the per-direction
			// visibility, so a series can show an X node, a Y node, both or neither.
			if(hasErrorBars)
			{
				if(this.horizontalErrorBarsVisible)
					this.Nodes.Add(new SeriesErrorBarsNode(Owner(),this.series,ErrorBarDirection.X));
				if(this.verticalErrorBarsVisible)
					this.Nodes.Add(new SeriesErrorBarsNode(Owner(),this.series,ErrorBarDirection.Y));
			}

			if(hasRadarAxisLabels)
				this.Nodes.Add(new RadarAxisLabelsNode(Owner(),this.series));
		}

		/// <summary>
		/// Casts to ChartSeriesView, so the series must be that concrete type.
		/// </summary>
		private GroupKind GetChartTypeKind(ISeries series)
		{
			return ((ChartSeriesView)series).GetChartGroup().GetGroupKind();
		}

		private int GetSeriesIndex(ISeries series)
		{
			return ((ChartSeriesView)series).SeriesIndex;
		}
		
		/// <summary>
		/// Gets the raw flags from the helper, then clears each display bit the series' chart group
		/// does not support. For example, a group whose HasDropLines is false loses the DropLines
		/// bit even if the helper set it. Both visibilities start false and are read only when the
		/// ErrorBars auxiliary bit is set.
		/// </summary>
		private static void GetDisplayFlags(ISeries series,out SeriesDisplayFlags displayFlags,out SeriesAuxFlags auxFlags, out bool horizontalErrorBarsVisible, out bool verticalErrorBarsVisible)
		{
			SpreadsheetUiHelpers.GetSeriesReferences(series,out displayFlags,out auxFlags);
			
			Series2 capabilities = ((ChartSeriesView)series).GetChartGroup();
			if(!capabilities.HasDropLines)
				displayFlags &= ~SeriesDisplayFlags.DropLines;
			if(!capabilities.HasHiLoLines)
				displayFlags &= ~SeriesDisplayFlags.HighLowLines;
			if(!capabilities.HasUpDownBars)
				displayFlags &= ~SeriesDisplayFlags.UpDownBars;
			if(!capabilities.HasRadarAxisLabels)
				displayFlags &= ~SeriesDisplayFlags.RadarAxisLabels;

			horizontalErrorBarsVisible = verticalErrorBarsVisible = false;

			if((auxFlags & SeriesAuxFlags.ErrorBars)!=0)
			{
				if(((ChartSeriesView)series).ErrorBarState().IsVisible(ErrorBarDirection.X))
					horizontalErrorBarsVisible = true;
				if(((ChartSeriesView)series).ErrorBarState().IsVisible(ErrorBarDirection.Y))
					verticalErrorBarsVisible = true;
			}
		}
	}
	#endregion

	#region SeriesChartType

	/// <summary>
	/// Node for one series' chart type, backed by a workbook-bound target for that series.
	/// </summary>
	private class SeriesChartTypeNode : ChartElementNode
	{
		private ChartTypeFormatting.ChartTypeInfo.SeriesTypeTarget chartType;

		internal SeriesChartTypeNode(TreeNavigationForm owner,ISeries series)
			:base(owner)
		{
			this.chartType = new ChartTypeFormatting.ChartTypeInfo.SeriesTypeTarget(GetWorkbook(),series);
			this.InitializeNode();
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal override string CreateNodeName()
		{
			return "SeriesChartType";
		}

		/// <summary>
		/// The pool is keyed by type, so this shares the ChartTypePanel with the root node. The
		/// true argument only applies when this node is the one that creates the panel.
		/// </summary>
		internal override OptionsPanelBase CreateDragData(PanelRegistry pool)
		{
			OptionsPanelBase retval = pool.FindByType(typeof(ChartTypePanel));
			if(retval == null)
			{
				retval = new ChartTypePanel(GetWorkbook(),true);
				pool.Add(retval);
			}
			PopulateMenu(retval);
			return retval;
		}

		internal override void PopulateMenu(OptionsPanelBase panel)
		{
			(panel as ChartTypePanel).SetSelection(this.chartType);
		}

		private void InitializeNode()
		{
			this.Text = "Chart Type";

			this.Nodes.Clear();
		}
	}
	#endregion

	#region SeriesData

	/// <summary>
	/// Leaf node captioned "Data Source" for one series; it points the shared SeriesDataPanel at
	/// that series.
	/// </summary>
	private class SeriesDataNode : ChartElementNode
	{
		private ISeries series;

		internal SeriesDataNode(TreeNavigationForm owner,ISeries series)
			:base(owner)
		{
			this.series = series;
			this.InitializeNode();
		}

		#region stringFor

		[System.Runtime.CompilerServices.SpecialName]
		internal override string CreateNodeName()
		{
			return "SeriesData";
		}

		#endregion

		internal override OptionsPanelBase CreateDragData(PanelRegistry pool)
		{
			OptionsPanelBase retval = pool.FindByType(typeof(SeriesDataPanel));
			if(retval == null)
			{
				retval = new SeriesDataPanel(GetWorkbook());
				pool.Add(retval);
			}
			PopulateMenu(retval);
			return retval;
		}

		internal override void PopulateMenu(OptionsPanelBase panel)
		{
			(panel as SeriesDataPanel).SetSeries(this.series);
		}

		private void InitializeNode()
		{
			this.Text = "Data Source";

			this.Nodes.Clear();
		}
	}
	#endregion

	#region ErrorBars

	/// <summary>
	/// Node for one direction of a series' error bars. Its only child is a line node for that
	/// direction's element.
	/// </summary>
	private class SeriesErrorBarsNode : ChartElementNode
	{
		private ISeries series;
		private ErrorBarDirection direction;

		internal SeriesErrorBarsNode(TreeNavigationForm owner,ISeries series,ErrorBarDirection direction)
			:base(owner)
		{
			this.series = series;
			this.direction = direction;
			this.BuildChildren();
		}
		#region Text

		[System.Runtime.CompilerServices.SpecialName]
		internal override string CreateNodeName()
		{
			return "SeriesErrorBars";
		}
		#endregion

		internal override OptionsPanelBase CreateDragData(PanelRegistry pool)
		{
			OptionsPanelBase retval = pool.FindByType(typeof(ErrorBarsPanel));
			if(retval == null)
			{
				retval = new ErrorBarsPanel(GetWorkbook());
				pool.Add(retval);
			}
			PopulateMenu(retval);
			return retval;
		}

		/// <summary>
		/// Passes both the series and the direction, so one pooled panel can serve the X and Y
		/// nodes in turn.
		/// </summary>
		internal override void PopulateMenu(OptionsPanelBase panel)
		{
			(panel as ErrorBarsPanel).SetSeries(series,this.direction);
		}

		/// <summary>
		/// X maps to "X Error Bars" and ErrorBarsX. Y, and any other direction value, maps to "Y
		/// Error Bars" and ErrorBarsY.
		/// </summary>
		private void BuildChildren()
		{
			string text;
			ChartElementId seriesElement;
			switch(this.direction)
			{
				case ErrorBarDirection.X:
					text = "X Error Bars";
					seriesElement = ChartElementId.ErrorBarsX;
					break;
				case ErrorBarDirection.Y:
				default:
					text = "Y Error Bars";
					seriesElement = ChartElementId.ErrorBarsY;
					break;
			}
			this.Text = text;

			this.Nodes.Clear();

			this.Nodes.Add(new LineNode(Owner(),new LineFormatting.LineTarget.ChartLineTarget(Owner().GetHost(),ChartFormatProvider.Create(seriesElement,series))));
		}
	}
	#endregion

	#region SeriesCollection

	/// <summary>
	/// Holds one SeriesNode per series of the active chart, in collection order.
	/// </summary>
	private class SeriesCollectionNode : ChartElementNode
	{
		#region Constructor

		internal SeriesCollectionNode(TreeNavigationForm owner)
			:base(owner)
		{
			this.BuildChildren();
		}

		#endregion

		[System.Runtime.CompilerServices.SpecialName]
		internal override bool SupportsAddSeries()
		{
			return true;
		}

		/// <summary>
		/// Adding is allowed only with an active chart and fewer than 255 series. For example, 254
		/// series still allow one more and 255 do not. The count is 0 when no collection is
		/// available.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		internal override bool CanAddSeries()
		{
			return this.IsChartActive() && this.GetSeriesCount() < 255;
		}
		#region stringFor

		[System.Runtime.CompilerServices.SpecialName]
		internal override string CreateNodeName()
		{
			return "SeriesCollection";
		}

		#endregion

		/// <summary>
		/// The marker goes into Tag before the command runs so that the sync triggered by the added
		/// series can swap it for the new node. If the command returns false the marker is cleared,
		/// so a later sync does not treat a new node as the result of this add.
		/// </summary>
		internal override void AddSeries()
		{
			this.Tag = "AddSeries";
			ChartCommand.AddSeriesCommand command = new ChartCommand.AddSeriesCommand(this.ActiveChart());
			if(!ExecuteCommand(command))
				this.Tag = null;
		}

		internal override OptionsPanelBase CreateDragData(PanelRegistry pool)
		{
			OptionsPanelBase retval = pool.FindByType(typeof(SeriesCollectionPanel));
			if(retval == null)
			{
				retval = new SeriesCollectionPanel(GetWorkbook());
				pool.Add(retval);
			}
			PopulateMenu(retval);
			return retval;
		}

		/// <summary>
		/// Two passes. The first, walking backwards so removals do not shift unvisited indices,
		/// drops series nodes whose series is no longer in the collection by reference; a null
		/// collection drops all of them. The second makes position j hold the node for the j-th
		/// series by moving an existing node or creating one, then updates it. Example: nodes
		/// [A,B,C] and collection [A,C,D]. Pass one leaves [A,C]; A and C match in place; D is past
		/// the end, so a new node is inserted at index 2.
		/// </summary>
		internal void SyncSeriesNodes()
		{
			ISeriesCollection seriesCollection = this.GetSeriesCollection();

			// Remove those who are no longer in the series collection
			int i = Nodes.Count;
			while(i-->0)
			{
				SeriesNode series_node = Nodes[i] as SeriesNode;
				if(series_node != null)
				{
					ISeries series = series_node.GetSeries();
					if(!ContainsSeries(seriesCollection,series))
						Nodes.Remove(series_node);
				}
			}

			// Loop through seriesCollection
			if(seriesCollection != null)
			{
				int j = 0;
				for(int idx=0; idx<seriesCollection.Count; idx++)
				{
					ISeries series = seriesCollection[idx];

					// The guard yields null when j has run past the last child, which sends the
					// series to the lookup or creation branch.
					SeriesNode seriesNode = (j<Nodes.Count ? Nodes[j] : null) as SeriesNode;
					if(seriesNode == null || seriesNode.GetSeries()!=series)
					{
						// Searches for a node tagged with this series; SeriesNode exposes its
						// series as its tag value. A hit is moved rather than recreated, keeping
						// its children.
						seriesNode = (SeriesNode)this.FindNodeByTag(series);
						if(seriesNode == null)
						{
							seriesNode = new SeriesNode(Owner(),series);	// Insert new node
							// Only newly created nodes replace a non-null Tag. After AddSeries the
							// Tag therefore ends up holding the node of the last new series found
							// in this pass.
							if(Tag != null)
								Tag = seriesNode;
						}
						else
							Nodes.Remove(seriesNode);	// Move previous node
						// Inserting at j, after removing the found node from its old place, keeps
						// the children in the same order as the collection.
						Nodes.Insert(j,seriesNode);
					}
					
					// Runs for every series, so reordered or matched nodes also refresh their
					// caption and rebuild when their cached flags differ.
					seriesNode.UpdateSeries(series);
					j++;
				}
				// Reached only when a collection exists, so the pending Tag is handed on after all
				// nodes are in place.
				base.ExecuteTagCommand(false,false);
			}
		}

		/// <summary>
		/// Walks backwards and skips any child that is not a SeriesNode.
		/// </summary>
		internal void RefreshAllTrendlines()
		{
			int i = Nodes.Count;
			while(i-->0)
			{
				SeriesNode series_node = Nodes[i] as SeriesNode;
				if(series_node != null)
					series_node.RefreshTrendlines();
			}
		}
		#region GetSeriesCollection

		/// <summary>
		/// Returns null whenever CanUsePageSetup is false. Callers treat null as an empty
		/// collection.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		private ISeriesCollection GetSeriesCollection()
		{
			if(!this.CanUsePageSetup())
				return null;
			return this.ActiveChart().SeriesCollection;
		}
		#endregion

		[System.Runtime.CompilerServices.SpecialName]
		private int GetSeriesCount()
		{
			ISeriesCollection seriesCollection = this.GetSeriesCollection();
			if(seriesCollection == null)
				return 0;
			return seriesCollection.Count;
		}

		/// <summary>
		/// Linear search by reference equality. A null collection yields false, which makes the
		/// first sync pass remove every series node.
		/// </summary>
		private bool ContainsSeries(ISeriesCollection seriesCollection,ISeries series)
		{
			if(seriesCollection != null)
			{
				for(int i = 0; i<seriesCollection.Count; i++)
					if(seriesCollection[i] == series)
						return true;
			}
			return false;
		}

		/// <summary>
		/// Clears and adds one SeriesNode per series; no collection means no children.
		/// </summary>
		private void BuildChildren()
		{
			this.Text = "Series";
			this.Nodes.Clear();

			ISeriesCollection seriesCollection = this.GetSeriesCollection();
			if(seriesCollection != null)
			{
				for(int i = 0; i<seriesCollection.Count; i++)
				{
					ISeries series = seriesCollection[i];
					this.Nodes.Add(new SeriesNode(Owner(),series));
				}
			}
		}
	}
	#endregion

	#region Trendline

	/// <summary>
	/// Node for one trendline. It caches the trendline's Index so UpdateTrendline can keep the node
	/// when the position is unchanged.
	/// </summary>
	private class TrendlineNode : ChartElementNode
	{
		private ITrendline trendline;
		private int index;

		internal TrendlineNode(TreeNavigationForm owner, ITrendline trendline)
			:base(owner)
		{
			this.AssignTrendline(trendline);
		}

		/// <summary>
		/// Trendline nodes accept paste. Deletion is allowed only while a chart is active.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		internal override bool CanPaste()
		{
			return true;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal override bool CanDelete()
		{
			return this.IsChartActive();
		}

		/// <summary>
		/// Runs a DeleteTrendlineCommand for this trendline on the active chart through the base
		/// ExecuteCommand.
		/// </summary>
		internal override void OnDeactivated()
		{
			base.ExecuteCommand(new ChartCommand.DeleteTrendlineCommand(this.ActiveChart(),trendline));
		}

		#region stringFor

		[System.Runtime.CompilerServices.SpecialName]
		internal override string CreateNodeName()
		{
			return "Trendline";
		}

		#endregion

		[System.Runtime.CompilerServices.SpecialName]
		internal ITrendline GetTrendline()
		{
			return this.trendline;
		}

		/// <summary>
		/// With the same Index, only the caption and reference change. With a different Index,
		/// AssignTrendline rebuilds the line child. For example, a trendline at index 2 that
		/// becomes index 1 after an earlier one is deleted gets a new line node bound to the new
		/// object.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		internal void UpdateTrendline(ITrendline trendline)
		{
			int trendlineIndex = trendline.Index;
			if(this.index == trendlineIndex)
			{
				string text = SpreadsheetUiHelpers.GetTrendlineName(trendline);
				// The caption is reassigned only when the computed name differs.
				if(!string.Equals(this.Text,text))
					this.Text = text;
				this.trendline = trendline;
			}
			else
				this.AssignTrendline(trendline);
		}

		internal override object GetTagValue()
		{
			return this.trendline;
		}

		internal override OptionsPanelBase CreateDragData(PanelRegistry pool)
		{
			OptionsPanelBase retval = pool.FindByType(typeof(TrendlineOptionsPanel));
			if(retval == null)
			{
				retval = new TrendlineOptionsPanel(GetWorkbook());
				pool.Add(retval);
			}
			PopulateMenu(retval);
			return retval;
		}

		internal override void PopulateMenu(OptionsPanelBase panel)
		{
			(panel as TrendlineOptionsPanel).SetTrendline(this.trendline);
		}

		/// <summary>
		/// The Index is cached before the children are rebuilt, so the next UpdateTrendline
		/// compares against this assignment. The single line child's provider is built from the
		/// trendline itself.
		/// </summary>
		private void AssignTrendline(ITrendline trendline)
		{
			this.trendline	= trendline;
			this.index		= trendline.Index;
			this.Text		= SpreadsheetUiHelpers.GetTrendlineName(this.trendline);

			this.Nodes.Clear();

			this.Nodes.Add(new LineNode(Owner(),new LineFormatting.LineTarget.ChartLineTarget(Owner().GetHost(),ChartFormatProvider.Create(ChartElementId.Trendline,this.trendline))));
		}
	}
	#endregion

	#region Trendlines

	/// <summary>
	/// Holds one TrendlineNode per trendline of its series, in collection order.
	/// </summary>
	private class TrendlinesNode : ChartElementNode
	{
		private ISeries series;

		internal TrendlinesNode(TreeNavigationForm owner, ISeries series)
			:base(owner)
		{
			this.series = series;
			BuildChildren();
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal override bool SupportsAddTrendline()
		{
			return true;
		}

		/// <summary>
		/// Limited only by a count below 255, read from the series' trendlines collection.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		internal override bool CanAddTrendline()
		{
			return GetTrendlineCount()<255;
		}

		#region stringFor

		[System.Runtime.CompilerServices.SpecialName]
		internal override string CreateNodeName()
		{
			return "Trendlines";
		}

		#endregion

		/// <summary>
		/// Uses the same Tag marker protocol as AddSeries: the marker is set before the command and
		/// cleared if ExecuteCommand returns false.
		/// </summary>
		internal override void AddTrendline()
		{
			this.Tag = "AddTrendline";
			ChartCommand.AddTrendlineCommand command = new ChartCommand.AddTrendlineCommand(this.ActiveChart(),series);
			if(!ExecuteCommand(command))
				this.Tag = null;
		}

		internal override OptionsPanelBase CreateDragData(PanelRegistry pool)
		{
			OptionsPanelBase retval = pool.FindByType(typeof(ChartTrendlinesPanel));
			if(retval == null)
			{
				retval = new ChartTrendlinesPanel(GetWorkbook());
				pool.Add(retval);
			}
			PopulateMenu(retval);
			return retval;
		}

		/// <summary>
		/// Same two-pass algorithm as SyncSeriesNodes. Stale nodes are removed backwards by
		/// reference membership, then each trendline is matched, moved or created at its collection
		/// index and updated.
		/// </summary>
		internal void SyncTrendlineNodes()
		{
			ITrendlines trendlinesCollection = this.GetTrendlines();

			// Remove those who are no longer in the trendlines collection
			int i = Nodes.Count;
			while(i-->0)
			{
				TrendlineNode trendlineNode = Nodes[i] as TrendlineNode;
				if(trendlineNode != null)
				{
					ITrendline trendline = trendlineNode.GetTrendline();
					if(!ContainsTrendline(trendlinesCollection,trendline))
						Nodes.Remove(trendlineNode);
				}
			}

			// Loop through trendlinesCollection
			if(trendlinesCollection != null)
			{
				int j = 0;
				for(int idx=0; idx<trendlinesCollection.Count; idx++)
				{
					ITrendline trendline = trendlinesCollection[idx];

					// Yields null past the last child, which sends the trendline to the lookup or
					// creation branch.
					TrendlineNode trendlineNode = (j<Nodes.Count ? Nodes[j] : null) as TrendlineNode;
					if(trendlineNode == null || trendlineNode.GetTrendline()!=trendline)
					{
						// Looks for a node tagged with this trendline; TrendlineNode exposes its
						// trendline as its tag value.
						trendlineNode = (TrendlineNode)this.FindNodeByTag(trendline);
						if(trendlineNode == null)
						{
							trendlineNode = new TrendlineNode(Owner(),trendline);	// Insert new node
							// As with series, only newly created nodes replace a pending Tag.
							if(Tag != null)
								Tag = trendlineNode;
						}
						else
							Nodes.Remove(trendlineNode);	// Move previous node
						Nodes.Insert(j,trendlineNode);
					}
					
					trendlineNode.UpdateTrendline(trendline);
					j++;
				}
				// Hands the pending Tag on once every trendline node is in place.
				base.ExecuteTagCommand(false,false);
			}
		}

		[System.Runtime.CompilerServices.SpecialName]
		private ITrendlines GetTrendlines()
		{
			// Read from the series on each call, so counts and syncs reflect its current
			// trendlines.
			return series.Trendlines;
		}

		[System.Runtime.CompilerServices.SpecialName]
		private int GetTrendlineCount()
		{
			return GetTrendlines().Count;
		}

		/// <summary>
		/// Linear search by reference equality over the whole collection.
		/// </summary>
		private bool ContainsTrendline(ITrendlines trendlinesCollection, ITrendline trendline)
		{
			for(int i = 0; i<trendlinesCollection.Count; i++)
				if(trendlinesCollection[i] == trendline)
					return true;
			return false;
		}

		/// <summary>
		/// Clears and adds one TrendlineNode per trendline in collection order.
		/// </summary>
		private void BuildChildren()
		{
			this.Text = "Trendlines";
			this.Nodes.Clear();

			ITrendlines trendlinesCollection = this.GetTrendlines();
			for(int i = 0; i<trendlinesCollection.Count; i++)
			{
				ITrendline trendline = trendlinesCollection[i];
				this.Nodes.Add(new TrendlineNode(Owner(),trendline));
			}
		}
	}
	#endregion
}
