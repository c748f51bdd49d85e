/*
 * Builds views, commands and automation peers around hosts taken from base classes, and decides
 * whether a screen point hits a sheet tab.
 */
using System;
using System.Windows.Media;

internal class ServiceFactory : ServiceFactoryBase
{
	#region Constructors

	internal ServiceFactory(IContextProvider provider) : base(provider)
	{
	}

	#endregion

	#region Methods

	/// <summary>
	/// Each call returns a new instance wrapped around the base host; nothing is cached here.
	/// </summary>
	internal override IOverlay CreateView()
	{
		return new ViewImplementation(base.GetViewHost());
	}

	internal override CommandBase CreateCommand()
	{
		return new SimpleEditorBridge(base.GetEditorHost());
	}

	internal override AutomationPeerBase CreateAutomationPeer()
	{
		return new CaretEditorBridge(base.GetCaretHost());
	}

	#endregion
}

internal class SheetTabPeer : SheetPeerBase
{
	#region Constructors

	internal SheetTabPeer(IHostView view)
		: base(view)
	{
	}

	#endregion

	#region Methods

	internal override bool SupportsSelection
	{
		get
		{
			return true;
		}
	}

	internal override AutomationPeerBase CreateAutomationPeer()
	{
		return new HorizontalScrollHandler(base.GetHost());
	}

	internal override bool IsSheetTabAt(SheetPeerBase.Element element, ArrowBuilder builder, int x, int y)
	{
		// Contains is checked first, so the second cast runs only on a hit; either cast throws if
		// the element lacks that interface.
		return ((IHitTestTarget)element).Contains(x, y) && ((IDocumentController)element).FormattingProvider is SpreadsheetGear.Windows.Controls.SheetTab;
	}

	#endregion
}
