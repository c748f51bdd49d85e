/*
 * Builds the shape branch of a navigation tree: a root selection node whose children stand for
 * formatting categories (alignment, font, fill, line, protection, auto shape, control). The root
 * creates a child only for categories enabled in the owning explorer's category flags. It then
 * shows or hides those children by flags read from the current shape selection, keeping them in
 * creation order. When asked, each category node finds or creates its options panel in a registry,
 * adds it if new, and fills it through PopulateMenu, handing over a workbook-bound source object
 * where it has one. Selection state, flags and shapes all come from the node's validator.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using SpreadsheetGear;
using SpreadsheetGear.Shapes;
using SpreadsheetGear.Windows.Forms;

abstract class ShapeExplorerNode : ExplorerNode
{
    /// <summary>
    /// Position of the node among its siblings, fixed at construction; UpdateCategory uses it to
    /// put a reshown node back in its place. The root uses 0.
    /// </summary>
    private int sortIndex;

    internal ShapeExplorerNode(TreeNavigationForm form, int sortIndex) : base(form)
    {
        this.sortIndex = sortIndex;
    }

    #region ShapeExplorerNode Members

    internal int GetSortIndex()
    {
        return this.sortIndex;
    }

    /// <summary>
    /// True when the validator reports a shape selection; the node keeps no selection state of its
    /// own.
    /// </summary>
    internal bool IsSelected()
    {
        return this.GetValidator().HasShapeSelection;
    }

    /// <summary>
    /// The owner must be a ShapeExplorer; any other owner makes the cast throw.
    /// </summary>
    internal ShapeExplorer GetExplorer()
    {
        return (ShapeExplorer)this.Owner();
    }

    internal ReadFlags2 GetFlags()
    {
        return this.GetValidator().GetShapeFlags();
    }

    internal IShapeRange GetShapes()
    {
        return this.GetValidator().GetShapeRange();
    }

    /// <summary>
    /// Default for the root and for category nodes without a source object (AutoShape, Control,
    /// Protection): it only commits the panel. Alignment, Fill, Font and Line override it to load
    /// their source into the panel instead.
    /// </summary>
    internal override void PopulateMenu(OptionsPanelBase host)
    {
        host.Commit();
    }

    #endregion

    #region Selection Class
    internal class ShapeSelectionNode : ShapeExplorerNode
    {
        private ShapeExplorerNode alignmentNode;
        private ShapeExplorerNode fontNode;
        private ShapeExplorerNode fillNode;
        private ShapeExplorerNode lineNode;
        private ShapeExplorerNode protectionNode;
        private ShapeExplorerNode autoShapeNode;
        private ShapeExplorerNode controlNode;

        /// <summary>
        /// Update must run before UpdateChildren because it creates the category nodes that
        /// UpdateChildren shows or hides. Passing true applies the flags even when there is no
        /// shape range yet.
        /// </summary>
        internal ShapeSelectionNode(TreeNavigationForm form) : base(form, 0)
        {
            this.Update();
            this.UpdateChildren(true);
        }

        #region ShapeSelectionNode Overrides

        internal override string CreateNodeName()
        {
            return "Shape";
        }

        internal override ExplorerNode FindMatch(object objectNew)
        {
            // Any shape range maps to this root node, so a shape selection of any kind lands here;
            // other objects go to the base lookup.
            if (objectNew is IShapeRange)
                return this;

            return base.FindMatch(objectNew);
        }

        internal override OptionsPanelBase CreateDragData(PanelRegistry children)
        {
            // Reuses a panel of this type already in the registry, so repeated calls share one
            // instance; only on a miss is a new one built and registered. Every category node
            // below follows the same find, create if missing, then populate steps.
            OptionsPanelBase pe = children.FindByType(typeof(ShapeRangePanel));
            if (pe == null)
            {
                pe = new ShapeRangePanel(this.GetWorkbook(), this.GetExplorer().CategoryFlags);
                children.Add(pe);
            }

            this.PopulateMenu(pe);

            return pe;
        }

        internal override ExplorerNode GetSelectedNode()
        {
            // With a reduced category set, the first visible child is selected instead of this
            // node; with All categories, or with no children, the base choice stands.
            if (!this.ShowsAllCategories() && this.Nodes.Count > 0)
                return (ExplorerNode)this.FirstNode;

            return base.GetSelectedNode();
        }

        #endregion

        #region ShapeSelectionNode Methods

        internal void UpdateChildren(bool forceUpdate)
        {
            // Without forceUpdate nothing changes while there is no shape range, so the children
            // keep their last visibility.
            if (forceUpdate || this.GetShapes() != null)
            {
                ReadFlags2 flags = this.GetFlags();
                // An empty flag set falls back to a default set that shows at least the fill and
                // line categories.
                if (flags == ReadFlags2.None)
                    flags = ReadFlags2.Flag9 | ReadFlags2.Flag12 | ReadFlags2.Flag13;

                // Each category is tested against its own bit or combined mask; a category whose
                // node was never created in Update is skipped inside UpdateCategory.
                this.UpdateCategory(this.alignmentNode, (flags & ReadFlags2.Flag0) != 0);
                this.UpdateCategory(this.fontNode, (flags & ReadFlags2.Flag11) != 0);
                this.UpdateCategory(this.fillNode, (flags & ReadFlags2.Flag9) != 0);
                this.UpdateCategory(this.lineNode, (flags & ReadFlags2.Flag12) != 0);
                this.UpdateCategory(this.protectionNode, (flags & ReadFlags2.CombinedFlagsB) != 0);
                this.UpdateCategory(this.autoShapeNode, (flags & ReadFlags2.Flag19) != 0);
                this.UpdateCategory(this.controlNode, (flags & ReadFlags2.CombinedFlagsA) != 0);
            }
        }

        #endregion

        #region Init

        private bool ShowsAllCategories()
        {
            // Only the exact All value counts; any subset, even a large one, gives false.
            return this.GetExplorer().CategoryFlags == ShapeExplorerCategoryFlags.All;
        }

        private void Update()
        {
            this.Text = "ShapeSelection";

            // Clearing first lets Update rebuild the children from the current category flags
            // without duplicates.
            this.Nodes.Clear();

            // Only created categories take a number, so sort indexes run consecutively among the
            // children; with only Font and Line enabled, Font gets 0 and Line gets 1.
            int order = 0;

            ShapeExplorerCategoryFlags cf = this.GetExplorer().CategoryFlags;

            if ((cf & ShapeExplorerCategoryFlags.Alignment) != 0)
                this.Nodes.Add(this.alignmentNode = new AlignmentNode(this.Owner(), order++));
            if ((cf & ShapeExplorerCategoryFlags.Font) != 0)
                this.Nodes.Add(this.fontNode = new FontNode(this.Owner(), order++));
            if ((cf & ShapeExplorerCategoryFlags.Fill) != 0)
                this.Nodes.Add(this.fillNode = new FillNode(this.Owner(), order++));
            if ((cf & ShapeExplorerCategoryFlags.Line) != 0)
                this.Nodes.Add(this.lineNode = new LineNode(this.Owner(), order++));
            if ((cf & ShapeExplorerCategoryFlags.Protection) != 0)
                this.Nodes.Add(this.protectionNode = new ProtectionNode(this.Owner(), order++));
            if ((cf & ShapeExplorerCategoryFlags.AutoShape) != 0)
                this.Nodes.Add(this.autoShapeNode = new AutoShapeNode(this.Owner(), order++));
            if ((cf & ShapeExplorerCategoryFlags.Control) != 0)
                this.Nodes.Add(this.controlNode = new ControlNode(this.Owner(), order++));

            // Adds this node as a root of the owner's tree view.
            this.Owner().TreeView.Nodes.Add(this);
        }
        #endregion

        #region UpdateCategory Methods

        /// <summary>
        /// Shows or hides one category node without touching the others. A null node means the
        /// category was never created, and nothing happens. A node that is already present when
        /// shown, or already absent when hidden, is left as it is.
        /// </summary>
        private void UpdateCategory(ShapeExplorerNode node, bool show)
        {
            if (node != null)
            {
                if (show)
                {
                    if (!this.Nodes.Contains(node))
                    {
                        // Inserts before the first sibling with a higher sort index, which keeps
                        // creation order; with siblings indexed 0, 2 and 3, a node indexed 1 goes
                        // in at position 1. If no sibling is higher, the node is appended.
                        for (int i = 0; i < this.Nodes.Count; i++)
                        {
                            ShapeExplorerNode pp = (ShapeExplorerNode)this.Nodes[i];

                            if (node.GetSortIndex() < pp.GetSortIndex())
                            {
                                this.Nodes.Insert(i, node);
                                return;
                            }
                        }

                        this.Nodes.Add(node);
                    }
                }
                else
                {
                    if (this.Nodes.Contains(node))
                    {
                        this.Nodes.Remove(node);
                    }
                }
            }
        }
        #endregion
    }
    #endregion

    #region Alignment Class
    private class AlignmentNode : ShapeExplorerNode
    {
        private AlignmentFormatting.AlignmentModelBase.ShapeAlignmentTarget alignmentSource;

        internal AlignmentNode(TreeNavigationForm form, int order) : base(form, order)
        {
            // Created once per node and tied to the workbook; every PopulateMenu call passes this
            // same object to the panel.
            this.alignmentSource = new AlignmentFormatting.AlignmentModelBase.ShapeAlignmentTarget(this.GetWorkbook());

            this.Update();
        }

        internal override string CreateNodeName()
        {
            return "Alignment";
        }

        internal override OptionsPanelBase CreateDragData(PanelRegistry children)
        {
            OptionsPanelBase pe = children.FindByType(typeof(AlignmentPanel));
            if (pe == null)
            {
                pe = new AlignmentPanel(this.GetWorkbook());
                children.Add(pe);
            }

            this.PopulateMenu(pe);

            return pe;
        }

        /// <summary>
        /// The host must be an AlignmentPanel; any other type makes the cast null and the call
        /// throws.
        /// </summary>
        internal override void PopulateMenu(OptionsPanelBase host)
        {
            (host as AlignmentPanel).ApplyOptions(this.alignmentSource);
        }

        private void Update()
        {
            this.Text = "Alignment";
            // Category nodes are leaves; clearing keeps them free of children.
            this.Nodes.Clear();
        }
    }
    #endregion

    #region AutoShape Class
    private class AutoShapeNode : ShapeExplorerNode
    {
        internal AutoShapeNode(TreeNavigationForm form, int order) : base(form, order)
        {
            this.Update();
        }

        internal override string CreateNodeName()
        {
            return "AutoShape";
        }

        internal override OptionsPanelBase CreateDragData(PanelRegistry children)
        {
            OptionsPanelBase pe = children.FindByType(typeof(AutoShapePanel));
            if (pe == null)
            {
                pe = new AutoShapePanel(this.GetWorkbook());
                children.Add(pe);
            }

            // No PopulateMenu override here, so the base version only commits the panel.
            this.PopulateMenu(pe);

            return pe;
        }

        private void Update()
        {
            this.Text = "AutoShape";
            this.Nodes.Clear();
        }
    }
    #endregion

    #region Control Class
    private class ControlNode : ShapeExplorerNode
    {
        internal ControlNode(TreeNavigationForm form, int order) : base(form, order)
        {
            this.Update();
        }

        internal override string CreateNodeName()
        {
            return "Control";
        }

        internal override OptionsPanelBase CreateDragData(PanelRegistry children)
        {
            OptionsPanelBase pe = children.FindByType(typeof(ShapeRangeControlPanel));
            if (pe == null)
            {
                pe = new ShapeRangeControlPanel(this.GetWorkbook());
                children.Add(pe);
            }

            // As with AutoShape, the inherited PopulateMenu only commits the panel.
            this.PopulateMenu(pe);

            return pe;
        }

        private void Update()
        {
            this.Text = "Control";
            this.Nodes.Clear();
        }
    }
    #endregion

    #region Fill Class
    private class FillNode : ShapeExplorerNode
    {
        private FillCommandContainer.ShapeSelection.ShapeFillCommand fillSource;

        internal FillNode(TreeNavigationForm form, int order) : base(form, order)
        {
            // Built once with the workbook and handed to the fill panel on each PopulateMenu.
            this.fillSource = new FillCommandContainer.ShapeSelection.ShapeFillCommand(this.GetWorkbook());

            this.Update();
        }

        internal override string CreateNodeName()
        {
            return "Fill";
        }

        internal override OptionsPanelBase CreateDragData(PanelRegistry children)
        {
            OptionsPanelBase pe = children.FindByType(typeof(FillPanel));
            if (pe == null)
            {
                pe = new FillPanel(this.GetWorkbook());
                children.Add(pe);
            }

            this.PopulateMenu(pe);

            return pe;
        }

        /// <summary>
        /// The host must be a FillPanel, as created in CreateDragData.
        /// </summary>
        internal override void PopulateMenu(OptionsPanelBase host)
        {
            (host as FillPanel).SetSelection(this.fillSource);
        }

        private void Update()
        {
            this.Text = "Fill";
            this.Nodes.Clear();
        }
    }
    #endregion

    #region Font Class
    private class FontNode : ShapeExplorerNode
    {
        /// <summary>
        /// Built once per node with the workbook; each PopulateMenu passes this same object to the
        /// font panel.
        /// </summary>
        private FormatOperations.FormatTarget.ShapeFormatTarget fontSource;

        internal FontNode(TreeNavigationForm form, int order) : base(form, order)
        {
            this.fontSource = new FormatOperations.FormatTarget.ShapeFormatTarget(this.GetWorkbook());

            this.Update();
        }

        internal override string CreateNodeName()
        {
            return "Font";
        }

        internal override OptionsPanelBase CreateDragData(PanelRegistry children)
        {
            OptionsPanelBase pe = children.FindByType(typeof(FontOptionsPanel));
            if (pe == null)
            {
                pe = new FontOptionsPanel(this.GetWorkbook());
                children.Add(pe);
            }

            this.PopulateMenu(pe);

            return pe;
        }

        /// <summary>
        /// The host must be a FontOptionsPanel; another type makes the as-cast yield null and the
        /// call throw.
        /// </summary>
        internal override void PopulateMenu(OptionsPanelBase host)
        {
            (host as FontOptionsPanel).ApplyChanges(this.fontSource);
        }

        private void Update()
        {
            this.Text = "Font";
            this.Nodes.Clear();
        }
    }
    #endregion

    #region Line Class
    private class LineNode : ShapeExplorerNode
    {
        private LineFormatting.LineTarget.ShapeLineTarget lineSource;

        internal LineNode(TreeNavigationForm form, int order) : base(form, order)
        {
            // Built once with the workbook and reused by every PopulateMenu call.
            this.lineSource = new LineFormatting.LineTarget.ShapeLineTarget(this.GetWorkbook());

            this.Update();
        }

        internal override string CreateNodeName()
        {
            return "Line";
        }

        internal override OptionsPanelBase CreateDragData(PanelRegistry children)
        {
            OptionsPanelBase pe = children.FindByType(typeof(LineOptionsPanel));
            if (pe == null)
            {
                pe = new LineOptionsPanel(this.GetWorkbook());
                children.Add(pe);
            }

            this.PopulateMenu(pe);

            return pe;
        }

        /// <summary>
        /// The host must be a LineOptionsPanel; another type makes the as-cast yield null and the
        /// call throw.
        /// </summary>
        internal override void PopulateMenu(OptionsPanelBase host)
        {
            (host as LineOptionsPanel).LoadSelection(this.lineSource);
        }

        private void Update()
        {
            this.Text = "Line";
            this.Nodes.Clear();
        }
    }
    #endregion

    #region Protection Class
    private class ProtectionNode : ShapeExplorerNode
    {
        internal ProtectionNode(TreeNavigationForm form, int order) : base(form, order)
        {
            this.Update();
        }

        internal override string CreateNodeName()
        {
            return "Protection";
        }

        internal override OptionsPanelBase CreateDragData(PanelRegistry children)
        {
            OptionsPanelBase pe = children.FindByType(typeof(ShapeRangeProtectionPanel));
            if (pe == null)
            {
                pe = new ShapeRangeProtectionPanel(this.GetWorkbook());
                children.Add(pe);
            }

            // The inherited PopulateMenu only commits the protection panel.
            this.PopulateMenu(pe);

            return pe;
        }

        private void Update()
        {
            this.Text = "Protection";
            this.Nodes.Clear();
        }
    }
    #endregion
}
