/*
 * Document viewer whose print command raises a private event for registered handlers instead of
 * the base printing, and whose find toolbar is hidden after the template applies.
 */
using System;
using System.Security;
using System.Windows;
using System.Windows.Controls;
using SpreadsheetGear.Windows.Printing;

internal class PrintableDocumentViewer : DocumentViewer
{
	private event EventHandler PrintCommand;

	public void AddPrintCommandHandler(EventHandler handler)
	{
		this.PrintCommand += handler;
	}

	public void RemovePrintCommandHandler(EventHandler handler)
	{
		this.PrintCommand -= handler;
	}

	[SecuritySafeCritical]
	protected override void OnPrintCommand()
	{
		// Copying the delegate first keeps a concurrent removal from nulling it between check and
		// call.
		EventHandler handler = this.PrintCommand;
		if (handler != null)
			handler(this, new EventArgs());
	}

	public override void OnApplyTemplate()
	{
		base.OnApplyTemplate();
		ContentControl findToolBarHost = this.Template.FindName("PART_FindToolBarHost", this) as ContentControl;
		if (findToolBarHost != null)
			findToolBarHost.Visibility = Visibility.Collapsed;
	}

	public WorkbookPrintDocument PrintDocument { get; set; }

	public PrintableDocumentViewer()
	{
	}
}
