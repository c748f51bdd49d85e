/*
 * Connects the workbook menus to WPF controls. ContextMenuHost creates its strip during
 * initialization and sends item creation, item lists and clicks through it. Items named for cut,
 * copy or paste also get an icon. FillDropDown hands its menu work to a DropDownPresenter created
 * in Attach, which calls back into the button through the listener interface.
 */
using System.Windows;
using SpreadsheetGear.Shapes;
using SpreadsheetGear.Windows.Controls;

internal partial class ContextMenuHost : MenuItemBase
{
	[System.Runtime.CompilerServices.SpecialName]
	internal ContextMenuStrip ContextMenu()
	{
		return contextMenu;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void ContextMenu(ContextMenuStrip A_0)
	{
		contextMenu = A_0;
	}

	internal ContextMenuHost(ToolbarContext A_0)
		: base(A_0)
	{
	}

	/// <summary>
	/// The strip is stored before the other calls here, because SetItems, CreateMenuItem and
	/// GetMenu all go through ContextMenu() and would fail on null.
	/// </summary>
	internal override void InitializeControl()
	{
		ContextMenu(MenuFactory.ᜁ());
		ContextMenu().Name = "contextMenuStrip";
		ContextMenu().ᜀ(new RoutedEventHandler(OnMenuEvent), null);
		base.InitializeControl();
	}

	protected override void SetItems(IMenuItem[] A_0)
	{
		ContextMenu().ᜀ(A_0);
	}

	protected override IMenuItem CreateMenuItem(MenuItemFlags A_0, string A_1, string A_2)
	{
		// A click handler is attached only when the flag bit is set, so items without the bit
		// raise nothing through OnMenuItemClick.
		bool handlesClick = (A_0 & MenuItemFlags.ᜁ) != 0;
		RoutedEventHandler clickHandler = (handlesClick ? new RoutedEventHandler(OnMenuItemClick) : null);
		IMenuItem menuItem = ContextMenu().ᜀ(MenuItemKind.ᜀ, clickHandler);
		// If the strip returns null, null is returned with no name, text or icon set.
		if (menuItem != null)
		{
			menuItem.Name = A_1;
			menuItem.Text = A_2;
			string text;
			// Only these three names get an icon. Any other name, or a null one, leaves the item's
			// icon unchanged.
			if ((text = A_1) != null)
			{
				switch (text)
				{
				case "cutMenuItem":
					menuItem.Icon = MenuIcons.ᜈ;
					break;
				case "copyMenuItem":
					menuItem.Icon = MenuIcons.ᜉ;
					break;
				case "pasteMenuItem":
					menuItem.Icon = MenuIcons.ᜊ;
					break;
				}
			}
		}
		return menuItem;
	}

	protected override IMenuItem GetMenu()
	{
		return ContextMenu().ᜀ();
	}

	private void OnMenuItemClick(object A_0, RoutedEventArgs A_1)
	{
		base.ᜀ(A_0);
	}

	private void OnMenuEvent(object A_0, RoutedEventArgs A_1)
	{
		__n01485efd6a05ab365aec7ee8();
	}
}
internal partial class FillDropDown : ToolbarButtonBase, DropDownPresenter.IDropDownListener
{
	internal override bool IsDropDownEnabled
	{
		get
		{
			// The dropdown is off whenever UIManager.ᜡ() is true, and otherwise only while the
			// sheet's contents are unprotected.
			if (!UIManager.ᜡ())
			{
				return !Worksheet.ProtectContents;
			}
			return false;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal DropDownPresenter Presenter()
	{
		return presenter;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void Presenter(DropDownPresenter A_0)
	{
		presenter = A_0;
	}

	/// <summary>
	/// This must run before RefreshState, OnClick or the other presenter calls, because until then
	/// Presenter() is null.
	/// </summary>
	internal void Attach(IShape A_0)
	{
		Init(A_0.Sheet);
		Presenter(new DropDownPresenter(this));
		Presenter().ᜀ(A_0);
	}

	internal override void RefreshState()
	{
		Presenter().__ne73de782351f36465f8d7c26();
		base.RefreshState();
	}

	internal override void __n069cacd934b7a6aa38a9bd1e(object A_0)
	{
		Presenter().ᜀ(A_0);
	}

	protected override void OnClick(object A_0, RoutedEventArgs A_1)
	{
		base.OnClick(A_0, A_1);
		Presenter().__ndd235c913ad50da834ff0bb6();
	}

	void DropDownPresenter.IDropDownListener.ᜀ(IMenuItem[] A_0)
	{
		ᜇ().ᜀ(A_0);
		ᜆ();
	}

	void DropDownPresenter.IDropDownListener.ᜀ(MenuGroup[] A_0)
	{
		ᜄ().ᜀ(A_0);
	}

	IMenuItem DropDownPresenter.IDropDownListener.ᜀ(MenuItemKind A_0, MenuItemFlags A_1, string A_2, string A_3)
	{
		return ᜁ(A_0, A_1, A_2, A_3);
	}

	IMenuItem DropDownPresenter.IDropDownListener.ᜀ()
	{
		return ᜉ();
	}

	MenuGroup DropDownPresenter.IDropDownListener.ᜀ(object A_0, string A_1, bool A_2)
	{
		return ᜁ(A_0, A_1, A_2);
	}

	/// <summary>
	/// Both outputs are fixed values whatever the item and index passed in.
	/// </summary>
	void DropDownPresenter.IDropDownListener.ᜀ(IMenuItem A_0, int A_1, out int A_2, out ItemHandle A_3)
	{
		A_2 = 10;
		A_3 = null;
	}
}
