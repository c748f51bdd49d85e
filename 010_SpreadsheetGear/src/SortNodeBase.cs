/*
 * Builds a tree of sort nodes for an explorer form, with SpreadsheetGear sort commands behind it.
 * A base class supplies capability queries that are off by default. An options node holds a
 * SortDescriptor for the current data range and has one key child node per key in it. The options
 * node fetches the descriptor from the workbook sort context by range address, or creates a fresh
 * one, then adds or removes children to match the key count. Key nodes reach the parent's
 * descriptor through Parent and keyIndex. Edits run between Undo and Redo in try/finally, are
 * saved with SaveSpec, and then flag key nodes through the sort explorer.
 */
using System.Collections.Generic;
using System.Windows.Forms;

using SpreadsheetGear;
using SpreadsheetGear.Commands;

/// <summary>
/// Base for the sort tree nodes: its capability queries return false and its actions do nothing, so
/// only subclass overrides enable anything.
/// </summary>
abstract class SortNodeBase : ExplorerNode
{
    internal SortNodeBase(TreeNavigationForm form) : base(form)
    {
    } // ctor

    #region SortNodeBase members

    internal virtual bool CanMoveUp()
    {
        return false;
    } // CanMoveUp

    internal virtual bool CanAddKey()
    {
        return false;
    } // CanAddKey

    /// <summary>
    /// Both subclasses build on this: adding, deleting and editing keys all require a range
    /// selection.
    /// </summary>
    internal bool HasSelection()
    {
        return this.GetValidator().HasRangeSelection();
    } // HasSelection

    internal virtual bool IsRemovable()
    {
        return false;
    } // IsRemovable

    internal virtual bool IsEditable()
    {
        return false;
    } // IsEditable

    /// <summary>
    /// The cast assumes the owner is a SortExplorer; any other owner throws InvalidCastException.
    /// </summary>
    internal RENNOTIA.Windows.Forms.SortExplorer GetSortExplorer()
    {
        return (RENNOTIA.Windows.Forms.SortExplorer)this.Owner();
    } // GetSortExplorer

    internal SortContext GetSortContext()
    {
        return this.GetWorkbook().GetSortContext();
    } // GetSortContext

    internal virtual void ApplyChanges()
    {
    } // ApplyChanges

    internal virtual void SelectKey()
    {
    } // SelectKey
    #endregion

    #region SortOptionsNode Class
    /// <summary>
    /// Owns the SortDescriptor that every key child node reads through GetSortSpec.
    /// </summary>
    internal class SortOptionsNode : SortNodeBase
    {
        private SortDescriptor sortOptions;

        internal SortOptionsNode(TreeNavigationForm form) : base(form)
        {
            // Runs during construction, so the node adds itself to the owner's tree and loads its
            // keys before any child exists.
            this.ComponentInit();
        }

        #region TreeNode override

        internal override string CreateNodeName()
        {
            return "Sort";
        } // CreateNodeName

        internal override bool CanMoveUp()
        {
            return true;
        }

        /// <summary>
        /// A key can be added only while the range has more lines along the compared direction than
        /// there are keys; e.g. Rows orientation, a 5x3 range and 2 keys gives 3 &gt; 2, true, but
        /// with 3 keys gives false.
        /// </summary>
        internal override bool CanAddKey()
        {
            if (this.HasSelection())
            {
                IRange activeRange = this.GetDataRange();
                if (this.sortOptions.Orientation != SortOrientation.Rows)
                {
                    return (activeRange.RowCount > this.sortOptions.Keys.Count);
                }
                else
                {
                    return (activeRange.ColumnCount > this.sortOptions.Keys.Count);
                }
            }
            else
            {
                return false;
            }
        } // CanAddKey

        #endregion

        #region SortNodeBase override

        internal SortDescriptor GetSortSpec()
        {
            return this.sortOptions;
        } // GetSortSpec

        internal override void ApplyChanges()
        {
            // The change runs between Undo and Redo; finally guarantees Redo runs even if saving
            // throws.
            this.Undo();
            try
            {
                Tag = this.sortOptions.Clear();
                this.SaveSpec();
                this.GetSortExplorer().InvalidateFlagSortKeyNodes(false);
            } finally
            {
                this.Redo();
            }
        } // ApplyChanges

        #endregion

        #region SortOptions members

        internal void SaveSpec()
        {
            this.GetSortContext().CopyFrom(this.sortOptions);
        } // SaveSpec

        /// <summary>
        /// The descriptor is copied into the workbook sort context before the command runs, so it
        /// is stored even when ExecuteCommand returns false.
        /// </summary>
        internal bool CommitSort()
        {
            CommandHost.SortCommand syc = new CommandHost.SortCommand(this.GetDataRange(), this.sortOptions);

            this.SaveSpec();
            return base.ExecuteCommand(syc);
        } // CommitSort

        internal override CommandHostControl CreateDragData(ChildCollection children)
        {
            // Reuses a SortOptionsState already among the children and creates and adds one only
            // when none is found, then rebinds it to the current descriptor.
            CommandHostControl pe = children.Find(typeof(SortOptionsState));
            if (pe == null)
            {
                pe = new SortOptionsState(this.GetWorkbook());
                children.Add(pe);
            }

            this.PopulateMenu(pe);

            return pe;
        } // CreateDragData

        void ComponentInit()
        {
            this.Text = "Sort Options";
            this.Owner().TreeView.Nodes.Add(this);
            // UpdateKeys must come before SyncNodes, which reads sortOptions.Keys and would
            // dereference the still-null descriptor otherwise.
            this.UpdateKeys();
            this.SyncNodes();
        } // ComponentInit

        internal override void PopulateMenu(CommandHostControl host)
        {
            ((SortOptionsState)host).Bind(this.sortOptions);
        }

        /// <summary>
        /// Makes the child count equal the key count: with 2 nodes and 4 keys it appends nodes for
        /// keys 2 and 3; with 4 nodes and 2 keys it removes nodes 3 then 2.
        /// </summary>
        internal void SyncNodes()
        {
            List<SortKey> keys = this.sortOptions.Keys;
            int keyCount = keys.Count;
            int nodeCount = this.Nodes.Count;
            if (keyCount > nodeCount)
            {
                for (int index = nodeCount; index < keyCount; index++)
                {
                    SortKeyNode node = new SortKeyNode(this.Owner());
                    this.Nodes.Add(node);
                    // When Tag holds the key that this new node stands for, Tag is switched to the
                    // node itself.
                    if (this.Tag == keys[index])
                    {
                        this.Tag = node;
                    }
                }

                this.ExecuteTagCommand(false, false);
            }
            else if (keyCount < nodeCount)
            {
                // Post-decrement compares the old value and removes at the new one, so indexes
                // nodeCount-1 down to keyCount are removed from the end.
                int remaining = nodeCount;
                while (remaining-- > keyCount)
                {
                    this.Nodes.RemoveAt(remaining);
                }
            }

            // Only nodes appended above get an index; nodes that already existed keep theirs, and
            // after removal the loop does not run. Example: nodeCount 2 and keyCount 4 set indexes
            // 2 and 3, labelled "Key 3" and "Key 4".
            for (int i = nodeCount; i < keyCount; i++)
            {
                ((SortKeyNode)this.Nodes[i]).SetKeyIndex(i);
            }
        } // SyncNodes

        internal bool RefreshIfNeeded(RefreshSortFlags propFlags)
        {
            if ((propFlags & RefreshSortFlags.NeedsSortRefresh) != 0)
            {
                this.UpdateKeys();
            }

            // True means the child nodes no longer match the key count.
            return (this.sortOptions.Keys.Count != this.Nodes.Count);
        } // RefreshIfNeeded

        void UpdateKeys()
        {
            // A stored descriptor is looked up by address only for a single-area range; no range
            // or a multi-area range gets an empty descriptor.
            if (this.HasRange() && this.GetDataRange().AreaCount == 1)
            {
                string address = RangeHelper.GetAddress(this.GetDataRange());

                this.sortOptions = this.GetSortContext().Fetch(address);

                // With nothing stored for this address, a new descriptor is cleared and reset from
                // the data range.
                if (this.sortOptions == null)
                {
                    this.sortOptions = new SortDescriptor();
                    this.sortOptions.Clear();
                    this.sortOptions.Reset(this.GetDataRange());
                }
            }
            else
            {
                this.sortOptions = new SortDescriptor();
                this.sortOptions.Clear();
            }
        }

        #endregion
    } // SortOptionsNode
    #endregion

    #region SortKeyNode Class
    /// <summary>
    /// Keeps no descriptor of its own: it reads the parent's through SortOptions and picks its key
    /// by keyIndex, which SyncNodes sets to its position under the parent.
    /// </summary>
    private class SortKeyNode : SortNodeBase
    {
        private int keyIndex;

        internal SortKeyNode(TreeNavigationForm form) : base(form)
        {
            this.ComponentInit();
        }

        #region TreeNode override

        internal override string CreateNodeName()
        {
            return "SortKey";
        } // CreateNodeName

        #endregion

        #region SortNodeBase override

        internal override bool CanMoveUp()
        {
            return this.ParentNode.CanMoveUp();
        }

        internal override bool CanAddKey()
        {
            return this.ParentNode.CanAddKey();
        }

        internal override bool CanPaste()
        {
            return true;
        }

        internal override bool CanDelete()
        {
            // Deletion needs a selection and leaves at least one key in place.
            return (this.HasSelection() && this.SortOptions.Keys.Count > 1);
        }

        internal override bool IsRemovable()
        {
            return false;
        }

        internal override bool IsEditable()
        {
            return this.HasSelection();
        }

        internal override void ApplyChanges()
        {
            this.ParentNode.ApplyChanges();
        } // ApplyChanges

        /// <summary>
        /// Removes this node's key from the parent's descriptor and saves it; no tree node is
        /// removed here, so the count mismatch shows up in RefreshIfNeeded.
        /// </summary>
        internal override void OnDeactivated()
        {
            this.Undo();
            try
            {
                this.SortOptions.Keys.RemoveAt(this.keyIndex);

                this.ParentNode.SaveSpec();
                this.GetSortExplorer().InvalidateFlagSortKeyNodes(false);
            } finally
            {
                this.Redo();
            }
        } // OnDeactivated

        internal override void SelectKey()
        {
            this.Undo();
            try
            {
                // Tag records the key at this node's index, the value SyncNodes later compares
                // against keys when adding nodes.
                Tag = this.SortOptions.GetKey(this.keyIndex);

                this.ParentNode.SaveSpec();
                this.GetSortExplorer().InvalidateFlagSortKeyNodes(false);
            } finally
            {
                this.Redo();
            }
        } // SelectKey

        #endregion

        #region SortKeyNode sortOptions members

        internal override CommandHostControl CreateDragData(ChildCollection children)
        {
            CommandHostControl pe = children.Find(typeof(SortKeyPanel));
            if (pe == null)
            {
                pe = new SortKeyPanel(this.GetWorkbook());
                children.Add(pe);
            }

            this.PopulateMenu(pe);

            return pe;
        } // CreateDragData

        /// <summary>
        /// Key nodes start with no children of their own.
        /// </summary>
        void ComponentInit()
        {
            this.Nodes.Clear();
        } // ComponentInit

        internal override void PopulateMenu(CommandHostControl host)
        {
            ((SortKeyPanel)host).Bind(this.SortOptions, this.keyIndex);
        } // PopulateMenu

        /// <summary>
        /// The stored index is zero-based and the label one-based: index 0 shows "Key 1".
        /// </summary>
        internal void SetKeyIndex(int iIndex)
        {
            this.keyIndex = iIndex;
            this.Text = "Key " + (this.keyIndex + 1);
        } // SetKeyIndex

        SortDescriptor SortOptions
        {
            get
            {
                return this.ParentNode.GetSortSpec();
            }
        }

        /// <summary>
        /// The cast assumes the node sits under a SortOptionsNode, where SyncNodes places it.
        /// </summary>
        SortOptionsNode ParentNode
        {
            get
            {
                return (SortOptionsNode)this.Parent;
            }
        }

        #endregion
    } // SortKeyNode
    #endregion
} // SortNodeBase
