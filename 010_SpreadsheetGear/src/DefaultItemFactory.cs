/*
 * Provides default views and nodes for an item. CreateItemView always returns a new
 * DefaultItemView, while CreateItemNode builds a DefaultItemNode only for the Menu type.
 */
#region DefaultItemFactory

internal class DefaultItemFactory : CellItemBase
{
    #region Constructor

    internal DefaultItemFactory
        (
        ItemOwner owner,
        ItemKind kind)
        : base(owner, kind)
    {
    }
    #endregion Constructor

    #region Methods

    #region Public Methods

    internal override ItemView CreateItemView()
    {
        return new DefaultItemView(base.ᜈ(), this);
    }

    internal override ItemNode CreateItemNode(ItemType type)
    {
        if (type == ItemType.Menu)
            return new DefaultItemNode(base.ᜉ(), this);

        // Every other item type gets null, so callers must handle it.
        return null;
    }
    #endregion Public Methods
    #endregion Methods
}
#endregion DefaultItemFactory
