/*
 * Defines the base tree nodes of a navigation explorer: ExplorerNode keeps its owning form,
 * answers most capability queries with false and leaves its action hooks empty, so subclasses opt
 * in by overriding. Its helpers walk from the owner form to the host context, then the command
 * manager, then the active validator, so range and chart questions are answered against whatever
 * validator is current at call time. ChartElementNode builds its chart and page-setup queries on
 * that same chain and reaches its explorer by casting the owner.
 */
using System;
using System.Windows.Forms;

using SpreadsheetGear;
using SpreadsheetGear.Charts;
using SpreadsheetGear.Commands;
using SpreadsheetGear.Drawing;
using SpreadsheetGear.Windows.Forms;

internal abstract partial class ChartElementNode : ExplorerNode
{
	internal ChartElementNode(TreeNavigationForm owner) : base(owner)
	{
	}

	internal virtual bool SupportsAddSeries()
	{
		return false;
	}

	internal virtual bool CanAddSeries()
	{
		return false;
	}

	internal virtual bool SupportsAddTrendline()
	{
		return false;
	}

	internal virtual bool CanAddTrendline()
	{
		return false;
	}

	/// <summary>
	/// The explicit cast throws if this node's owner is a TreeNavigationForm that is not a
	/// ChartExplorer.
	/// </summary>
	internal ChartExplorer ExplorerView()
	{
		return (ChartExplorer)this.Owner();
	}

	internal IChart ActiveChart()
	{
		return this.GetValidator().GetChart();
	}

	internal bool IsChartActive()
	{
		return this.GetValidator().CanFormatCharts;
	}

	/// <summary>
	/// This checks HasChart rather than CanFormatCharts, so page setup can be available when
	/// IsChartActive is false.
	/// </summary>
	internal bool CanUsePageSetup()
	{
		return this.GetValidator().HasChart;
	}

	/// <summary>
	/// Callers must handle null, which is returned whenever the validator reports no chart.
	/// </summary>
	internal IPageSetup PageSetup()
	{
		if (!this.CanUsePageSetup())
		{
			return null;
		}
		return this.ActiveChart().PageSetup;
	}

	internal virtual void AddSeries()
	{
	}

	internal virtual void AddTrendline()
	{
	}

	/// <summary>
	/// Commits the host panel without adding any entries of its own.
	/// </summary>
	internal override void PopulateMenu(OptionsPanelBase host)
	{
		host.Commit();
	}
}

internal abstract partial class ExplorerNode : TreeNode
{
	/// <summary>
	/// Owning form, assigned only after Name has been computed in the constructor.
	/// </summary>
	private TreeNavigationForm lh;

	internal abstract string CreateNodeName();

	internal ExplorerNode(TreeNavigationForm owner)
	{
		// CreateNodeName is called from the base constructor, before lh is assigned and before any
		// subclass constructor body runs, so an override cannot rely on Owner() or on fields set
		// in its own constructor.
		Name = this.CreateNodeName();
		lh = owner;
	}

	internal virtual bool HasChildNodes()
	{
		return Nodes.Count > 0;
	}

	internal virtual bool IsNodeExpanded()
	{
		return IsExpanded;
	}

	internal virtual bool CanCut()
	{
		return false;
	}

	internal virtual bool CanCopy()
	{
		return false;
	}

	internal virtual bool CanPaste()
	{
		return false;
	}

	internal virtual bool CanDelete()
	{
		return false;
	}

	internal virtual bool CanRename()
	{
		return false;
	}

	internal virtual bool CanMove()
	{
		return false;
	}

	internal virtual bool CanInsert()
	{
		return false;
	}

	internal virtual bool CanEdit()
	{
		return false;
	}

	internal virtual bool CanRefresh()
	{
		return false;
	}

	internal virtual bool CanSort()
	{
		return false;
	}

	internal virtual bool CanGroup()
	{
		return false;
	}

	internal virtual bool CanFilter()
	{
		return false;
	}

	internal virtual bool AllowsDragEffect(DragDropEffects effects)
	{
		return false;
	}

	internal virtual bool CanDropNode(ExplorerNode node, DragDropEffects effects)
	{
		return false;
	}

	internal virtual void DropNode(ExplorerNode node, DragDropEffects effects)
	{
	}

	internal virtual void OnActivated()
	{
	}

	internal virtual void OnDeactivated()
	{
	}

	internal virtual void OnLoaded()
	{
	}

	internal virtual void RefreshValidation()
	{
	}

	internal virtual bool MatchesName(string name)
	{
		return false;
	}

	internal virtual void OnTagCommand(bool first, bool second)
	{
	}

	internal void ExecuteTagCommand(bool first, bool second)
	{
		if (Tag != null)
		{
			// The tag is cleared once the request is handed to the explorer, so a second call does
			// nothing until a new tag is set.
			Owner().SetPendingState(EditCommandFactory.CreateNode(Tag, null, first, second, true, false));
			Tag = null;
		}
	}

	/// <summary>
	/// Only immediate children are asked, in Nodes order, and the first non-null result wins;
	/// deeper nodes are found only if a child's FindMatch override searches further.
	/// </summary>
	internal ExplorerNode FindNodeByTag(object tag)
	{
		for (int i = 0; i < Nodes.Count; i++)
		{
			ExplorerNode match = ((ExplorerNode)Nodes[i]).FindMatch(tag);
			if (match != null)
			{
				return match;
			}
		}

		return null;
	}

	internal virtual ExplorerNode FindMatch(object tag)
	{
		// With object operands this is a reference comparison; because GetTagValue defaults to
		// null, a null tag matches any node that does not override it.
		if (tag == this.GetTagValue())
		{
			return this;
		}
		return null;
	}

	internal virtual ExplorerNode GetSelectedNode()
	{
		return null;
	}

	internal virtual object GetTagValue()
	{
		return null;
	}

	internal virtual OptionsPanelBase CreateDragData(PanelRegistry children)
	{
		return null;
	}

	internal virtual void PopulateMenu(OptionsPanelBase host)
	{
	}

	internal TreeNavigationForm Owner()
	{
		return lh;
	}

	internal PanelContext GetWorkbook()
	{
		return Owner().GetHost();
	}

	internal CommandManager GetCommandManager()
	{
		return GetWorkbook().GetCommandManager();
	}

	/// <summary>
	/// The validator is looked up afresh on every call rather than cached, so each query reflects
	/// the currently active one.
	/// </summary>
	internal Validator GetValidator()
	{
		return GetCommandManager().ActiveValidator;
	}

	internal IRange GetActiveRange()
	{
		return GetValidator().GetActiveCell();
	}

	internal bool CanEditRange()
	{
		return GetValidator().CanFormatCells;
	}

	internal bool HasRange()
	{
		return GetValidator().HasRange;
	}

	internal IRange GetDataRange()
	{
		return GetValidator().GetSelectedArea();
	}

	internal bool ExecuteCommand(Command command)
	{
		return GetCommandManager().Execute(command);
	}

	internal void Undo()
	{
		GetWorkbook().BeginUpdate();
	}

	internal void Redo()
	{
		GetWorkbook().EndUpdate();
	}
}
