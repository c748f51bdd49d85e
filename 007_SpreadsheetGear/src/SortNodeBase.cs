/// <summary>
/// Tree nodes for a sort explorer: a root SortNode holds one SortDefinition for the current data
/// range and owns one SortKeyNode child per key in that definition. The base class returns false
/// from the capability queries, and derived classes override them; key nodes pass most queries and
/// all sorting actions up to their parent SortNode. Each edit to the key list runs between Undo()
/// and Redo(), is pushed to the workbook's SortDefinitionCache through SaveSort, and is followed by
/// InvalidateFlagSortKeyNodes(false). SyncKeyNodes then makes the number of child nodes match the
/// number of keys, and ShouldRefresh reports when the two differ.
/// </summary>
internal abstract class SortNodeBase : ExplorerNode
{
    internal SortNodeBase( TreeNavigationForm explorer )
        : base( explorer )
    {
    }

    internal virtual bool CanSort2()
    {
        return false;
    }

    internal virtual bool CanAddKey()
    {
        return false;
    }

    internal bool HasSortState()
    {
        // The derived key-count checks call this first, so without validator permission no key can
        // be added or deleted.
        return this.GetValidator().CanSortRange;
    }

    internal virtual bool CanMoveUp()
    {
        return false;
    }

    internal virtual bool CanMoveDown()
    {
        return false;
    }

    internal RENNOTIA.Windows.Forms.SortExplorer GetSortExplorer()
    {
        // The owner must be a SortExplorer; any other owner makes this cast throw
        // InvalidCastException.
        return (RENNOTIA.Windows.Forms.SortExplorer)this.Owner();
    }

    internal SortDefinitionCache GetSortStore()
    {
        return this.GetWorkbook().GetSortDefinitionCache();
    }

    internal virtual void ApplySort()
    {
    }

    internal virtual void ActivateKey()
    {
    }

    internal class SortNode : SortNodeBase
    {
        private SortDefinition definition;

        internal SortNode( TreeNavigationForm explorer )
            : base( explorer )
        {
            this.Initialize();
        }

        internal override string CreateNodeName()
        {
            return "Sort";
        }

        internal override bool CanSort2()
        {
            return true;
        }

        internal override bool CanAddKey()
        {
            if( !this.HasSortState() )
                return false;

            SpreadsheetGear.IRange range = this.GetDataRange();

            // Keys are limited by the dimension being sorted. For example, with a non-Rows
            // orientation, a 5-row range that already has 5 keys gives 5 > 5, which is false. With
            // Rows orientation the column count is the limit instead.
            if( this.definition.GetOrientation() != SpreadsheetGear.SortOrientation.Rows )
                return ( range.RowCount > this.definition.GetKeys().Count );
            else
                return ( range.ColumnCount > this.definition.GetKeys().Count );
        }

        internal SortDefinition SortData()
        {
            return this.definition;
        }

        internal override void ApplySort()
        {
            // Tag briefly holds the SortKey returned by AddKey, so that SyncKeyNodes can replace
            // it with the node created for that key.
            this.Undo();
            try
            {
                this.Tag = this.definition.AddKey();
                this.SaveSort();
                this.GetSortExplorer().InvalidateFlagSortKeyNodes( false );
            }
            finally
            {
                this.Redo();
            }
        }

        internal void SaveSort()
        {
            this.GetSortStore().Push( this.definition );
        }

        internal bool ExecuteSortCommand()
        {
            var command = new CellCommands.SortCommand( this.GetDataRange(), this.definition );
            // The definition is pushed to the store whether or not ExecuteCommand succeeds.
            this.SaveSort();  // update the indicators immediately
            return this.ExecuteCommand( command );
        }

        internal override OptionsPanelBase CreateDragData( PanelRegistry registry )
        {
            // Each registry holds at most one SortPanel, and it is reused and rebound to this
            // node's definition on every call.
            OptionsPanelBase panel = registry.FindByType( typeof( SortPanel ) );

            if( panel == null )
            {
                panel = new SortPanel( this.GetWorkbook() );
                registry.Add( panel );
            }

            this.PopulateMenu( panel );
            return panel;
        }

        private void Initialize()
        {
            this.Text = "Sort Options";
            // LoadDefinition must run before SyncKeyNodes, because SyncKeyNodes reads the
            // definition's keys.
            this.Owner().TreeView.Nodes.Add( this );
            this.LoadDefinition();
            this.SyncKeyNodes();
        }

        internal override void PopulateMenu( OptionsPanelBase panel )
        {
            ((SortPanel)panel).Bind( this.definition );
        }

        internal void SyncKeyNodes()
        {
            // Only the difference is added or removed, and existing nodes keep their indexes. For
            // example, with 3 keys and 1 node, nodes 1 and 2 are added and labelled "Key 2" and
            // "Key 3". With 1 key and 3 nodes, indexes 2 and then 1 are removed, and the final
            // loop runs from 3 to 1, so it makes no passes.
            System.Collections.Generic.List< SpreadsheetGear.SortKey > list = this.definition.GetKeys();
            int count = list.Count;
            int num1 = this.Nodes.Count;
            int num2;

            if( count > num1 )
            {
                // add new child nodes
                for( num2 = num1; num2 < count; ++num2 )
                {
                    var keyNode = new SortNodeBase.SortKeyNode( this.Owner() );
                    this.Nodes.Add( keyNode );

                    // This is a reference comparison: only the key that ApplySort just stored in
                    // Tag gets swapped for its new node.
                    if( this.Tag == list[ num2 ] )
                        this.Tag = keyNode;
                }

                // This runs only when nodes were added, never on removal or when the counts are
                // equal.
                this.ExecuteTagCommand( false, false );
            }
            else if( count < num1 )
            {
                // remove rest of child nodes
                for( num2 = num1; --num2 >= count; )
                    this.Nodes.RemoveAt( num2 );
            }

            // set the indexes of the new child nodes
            for( num2 = num1; num2 < count; ++num2 )
                ((SortNodeBase.SortKeyNode)this.Nodes[ num2 ]).SetKeyIndex( num2 );
        }

        internal bool ShouldRefresh( LayoutFlags flags )
        {
            if( ( flags & LayoutFlags.ᜃ ) != 0 )
                this.LoadDefinition();

            // A true result means the child nodes no longer match the keys and SyncKeyNodes is
            // needed.
            return this.definition.GetKeys().Count != this.Nodes.Count;
        }

        private void LoadDefinition()
        {
            // The store is used only for a selected range with a single area. A multi-area
            // selection or none always gets a fresh definition that is never looked up.
            if( this.HasRange() && this.GetDataRange().AreaCount == 1 )
            {
                // The string from HyperlinkLookup.ᜂ for the range is the key used to find a stored
                // definition.
                string item = HyperlinkLookup.ᜂ( this.GetDataRange() );
                this.definition = this.GetSortStore().Find( item );

                // A new definition is not pushed to the store here; it reaches the cache only on a
                // later SaveSort.
                if( this.definition == null )
                {
                    this.definition = new SortDefinition();
                    this.definition.AddKey();
                    this.definition.LoadRange( this.GetDataRange() );
                }
            }
            else
            {
                this.definition = new SortDefinition();
                this.definition.AddKey();
            }
        }
    }


    private class SortKeyNode : SortNodeBase
    {
        private int keyIndex;

        internal SortKeyNode( TreeNavigationForm explorer )
            : base( explorer )
        {
            // Key nodes are kept as leaves, with no children of their own.
            this.ClearChildren();
        }

        internal override string CreateNodeName()
        {
            return "SortKey";
        }

        internal override bool CanSort2()
        {
            return this.GetSortNode().CanSort2();
        }

        internal override bool CanAddKey()
        {
            return this.GetSortNode().CanAddKey();
        }

        internal override bool CanPaste()
        {
            return true;
        }

        internal override bool CanDelete()
        {
            // Requiring at least two keys means deletion never leaves the definition without any
            // keys.
            return this.HasSortState() && this.GetDefinition().GetKeys().Count > 1;
        }

        internal override bool CanMoveUp()
        {
            return false;
        }

        internal override bool CanMoveDown()
        {
            return this.HasSortState();
        }

        internal override void ApplySort()
        {
            this.GetSortNode().ApplySort();
        }

        internal override void OnDeactivated()
        {
            this.Undo();

            try
            {
                // Removal goes by keyIndex, so keyIndex must match this node's position in the key
                // list.
                this.GetDefinition().GetKeys().RemoveAt( this.keyIndex );
                this.GetSortNode().SaveSort();  // update flags immediately
                this.GetSortExplorer().InvalidateFlagSortKeyNodes( false );
            }
            finally
            {
                this.Redo();
            }
        }

        internal override void ActivateKey()
        {
            this.Undo();

            try
            {
                // The inserted key goes at this node's index, and Tag keeps the returned key, as
                // in SortNode.ApplySort.
                this.Tag = this.GetDefinition().InsertKey( this.keyIndex );
                this.GetSortNode().SaveSort();  // update flags immediately
                this.GetSortExplorer().InvalidateFlagSortKeyNodes( false );
            }
            finally
            {
                this.Redo();
            }
        }

        internal override OptionsPanelBase CreateDragData( PanelRegistry registry )
        {
            OptionsPanelBase panel = registry.FindByType( typeof( SortKeyPanel ) );

            if( panel == null )
            {
                panel = new SortKeyPanel( this.GetWorkbook() );
                registry.Add( panel );
            }

            this.PopulateMenu( panel );
            return panel;
        }

        private void ClearChildren()
        {
            this.Nodes.Clear();
        }

        internal override void PopulateMenu( OptionsPanelBase panel )
        {
            ((SortKeyPanel)panel).BindKey( this.GetDefinition(), this.keyIndex );
        }

        internal void SetKeyIndex( int index )
        {
            this.keyIndex = index;
            // The label is one-based: index 0 is shown as "Key 1".
            this.Text = "Key " + ( this.keyIndex + 1 );
        }

        private SortDefinition GetDefinition()
        {
            return this.GetSortNode().SortData();
        }

        private SortNodeBase.SortNode GetSortNode()
        {
            // This is valid only while the node sits directly under a SortNode; otherwise the cast
            // throws.
            return (SortNodeBase.SortNode)this.Parent;
        }
    }
}
