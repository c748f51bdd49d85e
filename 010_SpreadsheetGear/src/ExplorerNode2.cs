/*
 * Builds the tree of formatting categories for a range explorer and links each tree node to the
 * options panel that edits it. RangeNode is the root: its constructor adds one child per category
 * set in the explorer's CategoryFlags, then adds itself to the owner's tree view. Each node's
 * CreateDragData finds or creates a panel of the node's panel type in the given PanelRegistry, so
 * one panel per type is reused across nodes. PopulateMenu then loads that node's own model or
 * target into the panel. The conditional formats container keeps one child per format condition of
 * the active range, and each of those has Font, Borders and Interior children bound to its
 * condition.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using SpreadsheetGear;
using SpreadsheetGear.Commands;
using SpreadsheetGear.Windows.Forms;

/// <summary>
/// Base for every node here. By default a node is not a container, cannot add formats, and its
/// AddNew does nothing; ConditionalFormatsNode overrides these.
/// </summary>
internal abstract class ExplorerNode2 : ExplorerNode
{
	[SpecialName]
	internal virtual bool IsContainer()
	{
		return false;
	}

	[SpecialName]
	internal virtual bool CanAddFormat()
	{
		return false;
	}

	/// <summary>
	/// Casts the owning form to RangeExplorer, so this throws InvalidCastException if a node was
	/// built for any other TreeNavigationForm.
	/// </summary>
	[SpecialName]
	internal RangeExplorer GetRangeExplorer()
	{
		return (RangeExplorer)Owner();
	}

	internal virtual void AddNew()
	{
	}

	/// <summary>
	/// The default panel load only commits the panel. ProtectionNode, HyperlinkNode and
	/// ValidationNode keep this because they hold no model of their own.
	/// </summary>
	internal override void PopulateMenu(OptionsPanelBase control)
	{
		control.Commit();
	}

	internal ExplorerNode2(TreeNavigationForm owner)
		: base(owner)
	{
	}

	private class NumberFormatNode : ExplorerNode2
	{
		/// <summary>
		/// Built from the workbook once, at construction, and loaded into the shared panel each
		/// time PopulateMenu runs.
		/// </summary>
		private FormatCategory numberFormat;

		[SpecialName]
		internal override string CreateNodeName()
		{
			return "NumberFormat";
		}

		internal void Reset()
		{
			Text = "Number Format";
			Nodes.Clear();
		}

		/// <summary>
		/// Reuses a NumberFormatPanel already in the registry when there is one, otherwise creates
		/// and registers it, then refreshes it from this node. Every other node follows the same
		/// pattern with its own panel type.
		/// </summary>
		internal override OptionsPanelBase CreateDragData(PanelRegistry children)
		{
			OptionsPanelBase val = children.FindByType(typeof(NumberFormatPanel));
			if (val == null)
			{
				val = new NumberFormatPanel(GetWorkbook());
				children.Add(val);
			}
			PopulateMenu(val);
			return val;
		}

		internal override void PopulateMenu(OptionsPanelBase control)
		{
			(control as NumberFormatPanel).LoadNumberFormat(numberFormat);
		}

		internal NumberFormatNode(TreeNavigationForm owner)
			: base(owner)
		{
			numberFormat = new NumberFormatModel(GetWorkbook());
			Reset();
		}
	}

	private class AlignmentNode : ExplorerNode2
	{
		private AlignmentFormatting.AlignmentModelBase alignment;

		[SpecialName]
		internal override string CreateNodeName()
		{
			return "Alignment";
		}

		internal void Reset()
		{
			Text = "Alignment";
			Nodes.Clear();
		}

		internal override OptionsPanelBase CreateDragData(PanelRegistry children)
		{
			OptionsPanelBase val = children.FindByType(typeof(AlignmentPanel));
			if (val == null)
			{
				val = new AlignmentPanel(GetWorkbook());
				children.Add(val);
			}
			PopulateMenu(val);
			return val;
		}

		internal override void PopulateMenu(OptionsPanelBase control)
		{
			(control as AlignmentPanel).ApplyOptions(alignment);
		}

		internal AlignmentNode(TreeNavigationForm owner)
			: base(owner)
		{
			alignment = new AlignmentFormatting.AlignmentModelBase.AlignmentModel(GetWorkbook());
			Reset();
		}
	}

	private class FontNode : ExplorerNode2
	{
		/// <summary>
		/// Target whose font is edited. It stays null until SetFormat runs, so the one-argument
		/// constructor leaves the node without a target until a caller supplies one.
		/// </summary>
		private FormatOperations.FormatTarget font;

		[SpecialName]
		internal override string CreateNodeName()
		{
			return "Font";
		}

		internal void Reset()
		{
			Text = "Font";
			Nodes.Clear();
		}

		internal void SetFormat(FormatOperations.FormatTarget format)
		{
			font = format;
		}

		internal override OptionsPanelBase CreateDragData(PanelRegistry children)
		{
			OptionsPanelBase val = children.FindByType(typeof(FontOptionsPanel));
			if (val == null)
			{
				val = new FontOptionsPanel(GetWorkbook());
				children.Add(val);
			}
			PopulateMenu(val);
			return val;
		}

		internal override void PopulateMenu(OptionsPanelBase control)
		{
			(control as FontOptionsPanel).ApplyChanges(font);
		}

		internal FontNode(TreeNavigationForm owner)
			: base(owner)
		{
			Reset();
		}

		internal FontNode(TreeNavigationForm owner, FormatOperations.FormatTarget format)
			: this(owner)
		{
			SetFormat(format);
		}
	}

	private class BordersNode : ExplorerNode2
	{
		/// <summary>
		/// Shared by this node and all its edge children; SetFormat pushes it down to them.
		/// </summary>
		private BorderFormatting.BorderOptions borderFormat;

		private BorderEdges edges;

		[SpecialName]
		internal override string CreateNodeName()
		{
			return "Borders";
		}

		/// <summary>
		/// Rebuilds the children from edges. An aggregate Outside or Inside child is listed only
		/// when edges holds it as part of a larger set, so a node whose edges are exactly Outside
		/// shows no Outside child of itself. Each single edge bit present in edges gets its own
		/// child.
		/// </summary>
		internal void Populate()
		{
			Text = "Borders";
			Nodes.Clear();
			if ((edges & BorderEdges.Outside) != 0 && edges != BorderEdges.Outside)
			{
				Nodes.Add(new BordersEdgeNode(Owner(), BorderEdges.Outside));
			}
			if ((edges & BorderEdges.Inside) != 0 && edges != BorderEdges.Inside)
			{
				Nodes.Add(new BordersEdgeNode(Owner(), BorderEdges.Inside));
			}
			if ((edges & BorderEdges.Top) != 0)
			{
				Nodes.Add(new BordersEdgeNode(Owner(), BorderEdges.Top));
			}
			if ((edges & BorderEdges.Left) != 0)
			{
				Nodes.Add(new BordersEdgeNode(Owner(), BorderEdges.Left));
			}
			if ((edges & BorderEdges.Bottom) != 0)
			{
				Nodes.Add(new BordersEdgeNode(Owner(), BorderEdges.Bottom));
			}
			if ((edges & BorderEdges.Right) != 0)
			{
				Nodes.Add(new BordersEdgeNode(Owner(), BorderEdges.Right));
			}
			if ((edges & BorderEdges.InsideVertical) != 0)
			{
				Nodes.Add(new BordersEdgeNode(Owner(), BorderEdges.InsideVertical));
			}
			if ((edges & BorderEdges.InsideHorizontal) != 0)
			{
				Nodes.Add(new BordersEdgeNode(Owner(), BorderEdges.InsideHorizontal));
			}
		}

		/// <summary>
		/// Every child is a BordersEdgeNode built by Populate, so the cast holds. Each child then
		/// edits this same target with its own edge set.
		/// </summary>
		internal void SetFormat(BorderFormatting.BorderOptions format)
		{
			borderFormat = format;
			for (int i = 0; i < Nodes.Count; i++)
			{
				((BordersEdgeNode)Nodes[i]).SetFormat(borderFormat);
			}
		}

		internal override OptionsPanelBase CreateDragData(PanelRegistry children)
		{
			OptionsPanelBase val = children.FindByType(typeof(BorderPanel));
			if (val == null)
			{
				val = new BorderPanel(GetWorkbook());
				children.Add(val);
			}
			PopulateMenu(val);
			return val;
		}

		/// <summary>
		/// The panel receives both the target and this node's edge set, so one BorderPanel instance
		/// edits whichever edges the node that last loaded it carries.
		/// </summary>
		internal override void PopulateMenu(OptionsPanelBase control)
		{
			(control as BorderPanel).ApplyBorderOptions(borderFormat, edges);
		}

		internal BordersNode(TreeNavigationForm owner, BorderEdges borderEdges)
			: base(owner)
		{
			edges = borderEdges;
			Populate();
		}

		/// <summary>
		/// Populate runs in the chained constructor before SetFormat, so the edge children already
		/// exist when the format is pushed to them.
		/// </summary>
		internal BordersNode(TreeNavigationForm owner, BorderEdges borderEdges, BorderFormatting.BorderOptions format)
			: this(owner, borderEdges)
		{
			SetFormat(format);
		}
	}

	private class BordersEdgeNode : ExplorerNode2
	{
		private BorderFormatting.BorderOptions borderFormat;

		private BorderEdges edges;

		[SpecialName]
		internal override string CreateNodeName()
		{
			return "BordersEdge";
		}

		/// <summary>
		/// Only the listed single values set a label; any other combination leaves Text as it was.
		/// </summary>
		internal void UpdateText()
		{
			switch (edges)
			{
			case BorderEdges.Outside:
				Text = "Outside";
				break;
			case BorderEdges.Inside:
				Text = "Inside";
				break;
			case BorderEdges.Top:
				Text = "Top";
				break;
			case BorderEdges.Left:
				Text = "Left";
				break;
			case BorderEdges.Bottom:
				Text = "Bottom";
				break;
			case BorderEdges.Right:
				Text = "Right";
				break;
			case BorderEdges.InsideVertical:
				Text = "Inside Vertical";
				break;
			case BorderEdges.InsideHorizontal:
				Text = "Inside Horizontal";
				break;
			}
			Nodes.Clear();
		}

		internal void SetFormat(BorderFormatting.BorderOptions format)
		{
			borderFormat = format;
		}

		/// <summary>
		/// Uses the same BorderPanel type as BordersNode, so selecting an edge node reloads that
		/// registered panel with this node's narrower edge set.
		/// </summary>
		internal override OptionsPanelBase CreateDragData(PanelRegistry children)
		{
			OptionsPanelBase val = children.FindByType(typeof(BorderPanel));
			if (val == null)
			{
				val = new BorderPanel(GetWorkbook());
				children.Add(val);
			}
			PopulateMenu(val);
			return val;
		}

		internal override void PopulateMenu(OptionsPanelBase control)
		{
			(control as BorderPanel).ApplyBorderOptions(borderFormat, edges);
		}

		internal BordersEdgeNode(TreeNavigationForm owner, BorderEdges borderEdges)
			: base(owner)
		{
			edges = borderEdges;
			UpdateText();
		}
	}

	private class InteriorNode : ExplorerNode2
	{
		/// <summary>
		/// Null until SetFormat is called. RangeNode supplies a target bound to the host range, and
		/// ConditionalFormatNode supplies one bound to a format condition.
		/// </summary>
		private InteriorFormatting.InteriorTarget interior;

		[SpecialName]
		internal override string CreateNodeName()
		{
			return "Interior";
		}

		internal void Reset()
		{
			Text = "Interior";
			Nodes.Clear();
		}

		internal void SetFormat(InteriorFormatting.InteriorTarget format)
		{
			interior = format;
		}

		internal override OptionsPanelBase CreateDragData(PanelRegistry children)
		{
			OptionsPanelBase val = children.FindByType(typeof(PatternOptionsPanel));
			if (val == null)
			{
				val = new PatternOptionsPanel(GetWorkbook());
				children.Add(val);
			}
			PopulateMenu(val);
			return val;
		}

		internal override void PopulateMenu(OptionsPanelBase control)
		{
			(control as PatternOptionsPanel).Bind(interior);
		}

		internal InteriorNode(TreeNavigationForm owner)
			: base(owner)
		{
			Reset();
		}

		internal InteriorNode(TreeNavigationForm owner, InteriorFormatting.InteriorTarget format)
			: this(owner)
		{
			SetFormat(format);
		}
	}

	private class ProtectionNode : ExplorerNode2
	{
		[SpecialName]
		internal override string CreateNodeName()
		{
			return "Protection";
		}

		internal void Reset()
		{
			Text = "Protection";
			Nodes.Clear();
		}

		/// <summary>
		/// PopulateMenu is not overridden here, so the base version only commits the panel.
		/// </summary>
		internal override OptionsPanelBase CreateDragData(PanelRegistry children)
		{
			OptionsPanelBase val = children.FindByType(typeof(ProtectionPanel));
			if (val == null)
			{
				val = new ProtectionPanel(GetWorkbook());
				children.Add(val);
			}
			PopulateMenu(val);
			return val;
		}

		internal ProtectionNode(TreeNavigationForm owner)
			: base(owner)
		{
			Reset();
		}
	}

	private class HyperlinkNode : ExplorerNode2
	{
		[SpecialName]
		internal override string CreateNodeName()
		{
			return "Hyperlink";
		}

		internal void Reset()
		{
			Text = "Hyperlink";
			Nodes.Clear();
		}

		internal override OptionsPanelBase CreateDragData(PanelRegistry children)
		{
			OptionsPanelBase val = children.FindByType(typeof(HyperlinkPanel));
			if (val == null)
			{
				val = new HyperlinkPanel(GetWorkbook());
				children.Add(val);
			}
			PopulateMenu(val);
			return val;
		}

		internal HyperlinkNode(TreeNavigationForm owner)
			: base(owner)
		{
			Reset();
		}
	}

	private class ValidationNode : ExplorerNode2
	{
		[SpecialName]
		internal override string CreateNodeName()
		{
			return "Validation";
		}

		internal void Reset()
		{
			Text = "Validation";
			Nodes.Clear();
		}

		internal override OptionsPanelBase CreateDragData(PanelRegistry children)
		{
			OptionsPanelBase val = children.FindByType(typeof(ValidationPanel));
			if (val == null)
			{
				val = new ValidationPanel(GetWorkbook());
				children.Add(val);
			}
			PopulateMenu(val);
			return val;
		}

		internal ValidationNode(TreeNavigationForm owner)
			: base(owner)
		{
			Reset();
		}
	}

	/// <summary>
	/// Root node for the selected range. Its constructor both builds the children and adds the node
	/// to the tree view.
	/// </summary>
	internal class RangeNode : ExplorerNode2
	{
		[SpecialName]
		internal override string CreateNodeName()
		{
			return "Range";
		}

		/// <summary>
		/// False when there is no conditional formats child, which is the case when the
		/// FormatConditions flag is off.
		/// </summary>
		[SpecialName]
		internal bool HasPendingFormats()
		{
			ConditionalFormatsNode eiVar = FindConditionalFormatsNode();
			if (eiVar != null)
			{
				return eiVar.IsOutOfSync();
			}
			return false;
		}

		/// <summary>
		/// Children are added in the fixed order of these checks. Font, Borders and Interior get
		/// targets bound to the owner's host, and Borders covers BorderEdges.All.
		/// </summary>
		internal void Populate()
		{
			RangeExplorerCategoryFlags categoryFlags = GetRangeExplorer().CategoryFlags;
			Text = "RangeSelection";
			Nodes.Clear();
			if ((categoryFlags & RangeExplorerCategoryFlags.NumberFormat) != 0)
			{
				Nodes.Add(new NumberFormatNode(Owner()));
			}
			if ((categoryFlags & RangeExplorerCategoryFlags.Alignment) != 0)
			{
				Nodes.Add(new AlignmentNode(Owner()));
			}
			if ((categoryFlags & RangeExplorerCategoryFlags.Font) != 0)
			{
				Nodes.Add(new FontNode(Owner(), new FormatOperations.FormatTarget.CellFormatTarget(Owner().GetHost())));
			}
			if ((categoryFlags & RangeExplorerCategoryFlags.Borders) != 0)
			{
				Nodes.Add(new BordersNode(Owner(), BorderEdges.All, new BorderFormatting.BorderOptions.RangeBorderTarget(Owner().GetHost())));
			}
			if ((categoryFlags & RangeExplorerCategoryFlags.Interior) != 0)
			{
				Nodes.Add(new InteriorNode(Owner(), new InteriorFormatting.InteriorTarget.RangeInteriorTarget(Owner().GetHost())));
			}
			if ((categoryFlags & RangeExplorerCategoryFlags.Protection) != 0)
			{
				Nodes.Add(new ProtectionNode(Owner()));
			}
			if ((categoryFlags & RangeExplorerCategoryFlags.Hyperlink) != 0)
			{
				Nodes.Add(new HyperlinkNode(Owner()));
			}
			if ((categoryFlags & RangeExplorerCategoryFlags.Validation) != 0)
			{
				Nodes.Add(new ValidationNode(Owner()));
			}
			if ((categoryFlags & RangeExplorerCategoryFlags.FormatConditions) != 0)
			{
				Nodes.Add(new ConditionalFormatsNode(Owner()));
			}
			// Adds this node as a top-level node of the owner's tree view, which is why
			// constructing it is enough to show it.
			Owner().TreeView.Nodes.Add(this);
		}

		[SpecialName]
		private bool ShowsAllCategories()
		{
			return GetRangeExplorer().CategoryFlags == RangeExplorerCategoryFlags.All;
		}

		/// <summary>
		/// Looks up the child by the key "ConditionalFormats", the string that
		/// ConditionalFormatsNode.CreateNodeName returns. The collection indexer returns null when
		/// no child has that key.
		/// </summary>
		[SpecialName]
		private ConditionalFormatsNode FindConditionalFormatsNode()
		{
			TreeNode treeNode = Nodes["ConditionalFormats"];
			if (treeNode != null)
			{
				return (ConditionalFormatsNode)treeNode;
			}
			return null;
		}

		/// <summary>
		/// Any IRange value matches this node, whatever cells it covers; other values fall through
		/// to the base search.
		/// </summary>
		internal override ExplorerNode FindMatch(object value)
		{
			if (value is IRange)
			{
				return this;
			}
			return base.FindMatch(value);
		}

		internal override OptionsPanelBase CreateDragData(PanelRegistry children)
		{
			OptionsPanelBase val = children.FindByType(typeof(RangeFormatPanel));
			if (val == null)
			{
				val = new RangeFormatPanel(GetWorkbook(), GetRangeExplorer().CategoryFlags);
				children.Add(val);
			}
			PopulateMenu(val);
			return val;
		}

		/// <summary>
		/// With a reduced category set, the first child is selected instead. For example, when only
		/// Font and Borders are enabled, the Font child is selected. With all categories, or with
		/// no children, the base choice stands.
		/// </summary>
		internal override ExplorerNode GetSelectedNode()
		{
			if (!ShowsAllCategories() && Nodes.Count > 0)
			{
				return (ExplorerNode)FirstNode;
			}
			return base.GetSelectedNode();
		}

		/// <summary>
		/// Does nothing when the conditional formats category is not shown.
		/// </summary>
		internal void SyncConditionalFormats()
		{
			ConditionalFormatsNode eiVar = FindConditionalFormatsNode();
			if (eiVar != null)
			{
				eiVar.SyncNodes();
			}
		}

		internal RangeNode(TreeNavigationForm owner)
			: base(owner)
		{
			Populate();
		}
	}

	private class ConditionalFormatsNode : ExplorerNode2
	{
		[SpecialName]
		internal override string CreateNodeName()
		{
			return "ConditionalFormats";
		}

		[SpecialName]
		internal override bool IsContainer()
		{
			return true;
		}

		/// <summary>
		/// Adding is allowed only when the range is editable and has fewer than three conditions,
		/// so with 3 conditions this returns false.
		/// </summary>
		[SpecialName]
		internal override bool CanAddFormat()
		{
			if (CanEditRange())
			{
				return GetConditionCount() < 3;
			}
			return false;
		}

		/// <summary>
		/// True when the child count no longer matches the condition count, for example 2 children
		/// against 3 conditions.
		/// </summary>
		[SpecialName]
		internal bool IsOutOfSync()
		{
			return GetConditionCount() != Nodes.Count;
		}

		/// <summary>
		/// Tag holds a marker while the command runs. When SyncNodes grows the list while Tag is
		/// set, it replaces the marker with the newest condition node. A failed command clears Tag
		/// so that no node gets marked. The new condition is a cell-value Between condition with
		/// both values null.
		/// </summary>
		internal override void AddNew()
		{
			Tag = "AddConditionalFormat";
			if (!ExecuteCommand(new CellCommands.AddConditionalFormatCommand(GetDataRange(), GetActiveRange(), FormatConditionType.CellValue, FormatConditionOperator.Between, null, null)))
			{
				Tag = null;
			}
		}

		internal void Initialize()
		{
			Text = "Conditional Formats";
			SyncNodes();
		}

		[SpecialName]
		private IFormatConditions GetFormatConditions()
		{
			// When HasRange is false this returns null, and callers then count zero
			// conditions.
			if (!HasRange())
			{
				return null;
			}
			return GetActiveRange().FormatConditions;
		}

		[SpecialName]
		private int GetConditionCount()
		{
			return GetFormatConditions()?.Count ?? 0;
		}

		internal override OptionsPanelBase CreateDragData(PanelRegistry children)
		{
			OptionsPanelBase val = children.FindByType(typeof(ConditionalFormatsHelpPanel));
			if (val == null)
			{
				val = new ConditionalFormatsHelpPanel(GetWorkbook());
				children.Add(val);
			}
			PopulateMenu(val);
			return val;
		}

		internal override void PopulateMenu(OptionsPanelBase control)
		{
			(control as ConditionalFormatsHelpPanel).Commit();
		}

		/// <summary>
		/// Brings the children in line with the active range's conditions. With 1 child and 3
		/// conditions it appends nodes at indexes 1 and 2. With 3 children and 1 condition it
		/// removes index 2, then index 1. Each remaining child is then bound to the condition at
		/// its index.
		/// </summary>
		internal void SyncNodes()
		{
			IFormatConditions formatConditions = GetFormatConditions();
			int num = ((formatConditions != null) ? formatConditions.Count : 0);
			int count = Nodes.Count;
			if (num > count)
			{
				for (int i = count; i < num; i++)
				{
					ConditionalFormatNode treeNode = new ConditionalFormatNode(Owner());
					Nodes.Add(treeNode);
					// Only the last node added takes the Tag, so after AddNew the marker points at
					// the node for the newest condition.
					if (Tag != null && i == num - 1)
					{
						Tag = treeNode;
					}
				}
				// Runs whenever nodes were added, after Tag may have been switched to the newest
				// node.
				ExecuteTagCommand(true, false);
			}
			else
			{
				// The post-decrement in the test walks from the last index down to num, so a
				// removal never shifts an index still to be visited.
				for (int num2 = count; num2-- > num; )
				{
					Nodes.RemoveAt(num2);
				}
			}
			// With no conditions there is nothing to bind, and by this point the loop above has
			// already removed every child.
			if (formatConditions == null)
			{
				return;
			}
			// The cast holds because SyncNodes is the only code here that adds children, and it
			// adds only ConditionalFormatNode instances.
			for (int j = 0; j < num; j++)
			{
				IFormatCondition formatCondition = formatConditions[j];
				((ConditionalFormatNode)Nodes[j]).SetCondition(formatCondition, j);
			}
		}

		internal ConditionalFormatsNode(TreeNavigationForm owner)
			: base(owner)
		{
			Initialize();
		}
	}

	private class ConditionalFormatNode : ExplorerNode2
	{
		/// <summary>
		/// Set by SetCondition. It is used both to load the panel and in the command run when the
		/// node is deactivated.
		/// </summary>
		private IFormatCondition condition;

		private FontNode fontNode;

		private BordersNode bordersNode;

		private InteriorNode interiorNode;

		[SpecialName]
		internal override string CreateNodeName()
		{
			return "ConditionalFormat";
		}

		[SpecialName]
		internal override bool CanPaste()
		{
			return true;
		}

		[SpecialName]
		internal override bool CanDelete()
		{
			return CanEditRange();
		}

		/// <summary>
		/// Leaving the node runs a FormatConditionCommand with the data range and this node's
		/// condition.
		/// </summary>
		internal override void OnDeactivated()
		{
			ExecuteCommand(new CellCommands.FormatConditionCommand(GetDataRange(), condition));
		}

		/// <summary>
		/// The children get no target here; SetCondition later binds each one to the condition.
		/// Populate must therefore run before SetCondition, which the constructor ensures. Borders
		/// covers only the Outside edges.
		/// </summary>
		internal void Populate()
		{
			Nodes.Clear();
			fontNode = new FontNode(Owner());
			bordersNode = new BordersNode(Owner(), BorderEdges.Outside);
			interiorNode = new InteriorNode(Owner());
			Nodes.Add(fontNode);
			Nodes.Add(bordersNode);
			Nodes.Add(interiorNode);
		}

		/// <summary>
		/// The label is 1-based, so index 0 gives "Condition 1". Text is assigned only when it
		/// differs, but all three child targets are rebuilt on every call.
		/// </summary>
		internal void SetCondition(IFormatCondition formatCondition, int index)
		{
			condition = formatCondition;
			string text = "Condition " + (index + 1);
			if (!string.Equals(Text, text))
			{
				Text = text;
			}
			fontNode.SetFormat(new FormatOperations.FormatTarget.FormatConditionTarget(GetWorkbook(), condition));
			bordersNode.SetFormat(new BorderFormatting.BorderOptions.ConditionBorderTarget(GetWorkbook(), condition));
			interiorNode.SetFormat(new InteriorFormatting.InteriorTarget.FormatConditionTarget(GetWorkbook(), condition));
		}

		internal override OptionsPanelBase CreateDragData(PanelRegistry children)
		{
			OptionsPanelBase val = children.FindByType(typeof(ConditionalFormatPanel));
			if (val == null)
			{
				val = new ConditionalFormatPanel(GetWorkbook());
				children.Add(val);
			}
			PopulateMenu(val);
			return val;
		}

		internal override void PopulateMenu(OptionsPanelBase control)
		{
			(control as ConditionalFormatPanel).SetFormatCondition(condition);
		}

		internal ConditionalFormatNode(TreeNavigationForm owner)
			: base(owner)
		{
			Populate();
		}
	}
}
