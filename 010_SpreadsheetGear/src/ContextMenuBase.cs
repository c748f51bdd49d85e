using System;

/// <summary>
/// The window a cell context menu belongs to: its commands run on it, and the dialogs the menu
/// opens are owned by it.
/// </summary>
internal interface ContextMenuOwner : IWorkbookWindow
{
}

/// <summary>
/// The items of the right-click menu over cells and what they do. The platform part makes the
/// items; this part names them, enables and labels them from the selection when the menu opens,
/// and runs the one clicked.
/// </summary>
internal abstract class ContextMenuBase
{
	private readonly ContextMenuOwner owner;
	private CheckableItem cutItem;
	private CheckableItem copyItem;
	private CheckableItem pasteItem;
	private CheckableItem insertItem;
	private CheckableItem deleteItem;
	private CheckableItem clearContentsItem;
	private CheckableItem commentItem;
	private CheckableItem formatItem;
	private CheckableItem hyperlinkItem;

	protected ContextMenuBase(ContextMenuOwner owner)
	{
		this.owner = owner;
	}

	protected abstract void AddItems(CheckableItem[] items);

	protected abstract CheckableItem CreateItem(MenuItemOptions options, string name, string text);

	protected abstract CheckableItem CreateSeparator();

	/// <summary>
	/// Makes the items once; their texts for insert, delete and format are set when the menu opens.
	/// </summary>
	protected void DoLayout()
	{
		cutItem = CreateItem(MenuItemOptions.HandleClick, "cutMenuItem", "Cu&t");
		copyItem = CreateItem(MenuItemOptions.HandleClick, "copyMenuItem", "&Copy");
		pasteItem = CreateItem(MenuItemOptions.HandleClick, "pasteMenuItem", "&Paste");
		insertItem = CreateItem(MenuItemOptions.HandleClick, "insertMenuItem", "&Insert...");
		deleteItem = CreateItem(MenuItemOptions.HandleClick, "deleteMenuItem", "&Delete...");
		clearContentsItem = CreateItem(MenuItemOptions.HandleClick, "clearContentsMenuItem", "Clear Co&ntents");
		commentItem = CreateItem(MenuItemOptions.HandleClick, "insertCommentMenuItem", "Insert Co&mment");
		formatItem = CreateItem(MenuItemOptions.HandleClick, "formatMenuItem", "&Format Cells...");
		hyperlinkItem = CreateItem(MenuItemOptions.HandleClick, "hyperlinkMenuItem", "&Hyperlink...");
		AddItems(new CheckableItem[]
		{
			cutItem, copyItem, pasteItem, CreateSeparator(),
			insertItem, deleteItem, clearContentsItem, CreateSeparator(),
			commentItem, CreateSeparator(),
			formatItem, hyperlinkItem
		});
	}

	/// <summary>
	/// The items follow the selection as it is when the menu opens.
	/// </summary>
	protected void DoMenuOpened()
	{
		ContextMenuItems items = Items;
		Validator validator = items.Validator;
		owner.GetLock();
		try
		{
			validator.RequestRefresh();
			cutItem.IsEnabled = validator.CanCut;
			copyItem.IsEnabled = validator.CanCopy;
			pasteItem.IsEnabled = validator.CanPaste;
			insertItem.Text = items.InsertMenuText;
			insertItem.IsEnabled = items.CanInsertCurrent;
			deleteItem.Text = items.DeleteMenuText;
			deleteItem.IsEnabled = items.CanDeleteCurrent;
			clearContentsItem.IsEnabled = validator.CanClearRange;
			commentItem.IsEnabled = items.CanAddRows;
			formatItem.Text = items.FontMenuText;
			formatItem.IsEnabled = items.CanFormat;
			hyperlinkItem.IsEnabled = items.CanModifySheet;
		}
		finally
		{
			owner.ReleaseLock();
		}
	}

	/// <summary>
	/// The menu stays shut while a cell is being edited or no worksheet is shown.
	/// </summary>
	protected bool CanOpenChildDialog()
	{
		PanelContext context = owner.PanelContext;
		return context != null && !context.IsEditing && owner.ActiveWorksheet != null;
	}

	/// <summary>
	/// Runs the command of the clicked item on the owner's selection.
	/// </summary>
	protected void DoDisplayBasedCommand(object sender)
	{
		CheckableItem item = sender as CheckableItem;
		if (item == null)
			return;
		ContextMenuItems items = Items;
		switch (item.Name)
		{
			case "cutMenuItem":
				owner.Cut();
				break;
			case "copyMenuItem":
				owner.Copy();
				break;
			case "pasteMenuItem":
				owner.Paste();
				break;
			case "insertMenuItem":
				items.InsertSelection(owner);
				break;
			case "deleteMenuItem":
				items.DeleteSelection(owner);
				break;
			case "clearContentsMenuItem":
				items.ClearSelection();
				break;
			case "insertCommentMenuItem":
				items.AddComment();
				break;
			case "formatMenuItem":
				items.ShowExplorer(owner);
				break;
			case "hyperlinkMenuItem":
				items.InsertHyperlink(owner);
				break;
		}
		owner.RefreshView();
	}

	private ContextMenuItems Items
	{
		get { return new ContextMenuItems(owner.PanelContext); }
	}
}
