/*
 * Builds a Windows Forms ContextMenuStrip for cells by overriding ContextMenuBase's item hooks.
 * InitializeComponent creates the strip and hooks its Opening and Opened events before calling
 * base.DoLayout. Clicks on items made with the HandleClick option go to
 * base.DoDisplayBasedCommand, and opening is cancelled when base.CanOpenChildDialog returns false.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

internal class CellContextMenu : ContextMenuBase
{
	private ContextMenuStrip contextMenuStrip;

	internal CellContextMenu(ContextMenuOwner A_0): base(A_0)
	{
	}

	internal ContextMenuStrip ContextMenu
	{
		get
		{
			return this.contextMenuStrip;
		}
		set
		{
			this.contextMenuStrip = value;
		}
	}

	internal void InitializeComponent(IContainer A_0)
    {
        this.ContextMenu = new ContextMenuStrip(A_0);
        this.ContextMenu.Name = "contextMenuStrip";
        this.ContextMenu.Opened += new global::System.EventHandler(this.HandleOpened);
        this.ContextMenu.Opening += new global::System.ComponentModel.CancelEventHandler(this.HandleOpening);
        base.DoLayout();
    }

	protected override void AddItems(CheckableItem[] A_0)
	{
		// Layout is suspended while the whole array is added, so the strip lays out once;
		// ContextMenu must already be set by InitializeComponent, or this call throws on null.
		this.ContextMenu.SuspendLayout();
		WorkbookHelpers.AddItems(this.ContextMenu.Items, A_0);
		this.ContextMenu.ResumeLayout();
	}

	protected override CheckableItem CreateItem(MenuItemOptions A_0, string A_1, string A_2)
	{
        LabelMenuItem by = new LabelMenuItem();
        by.Name = A_1;
        by.Text = A_2;
        // Only the cut, copy and paste names get an icon, with black pixels drawn transparent; any
        // other name stays text-only.
        switch (A_1)
        {
        case "cutMenuItem":
            by.Image = global::SpreadsheetGear.Windows.Forms.Properties.Resources.editCut_Image;
            by.ImageTransparentColor = global::System.Drawing.Color.Black;
            break;
        case "copyMenuItem":
            by.Image = global::SpreadsheetGear.Windows.Forms.Properties.Resources.editCopy_Image;
            by.ImageTransparentColor = global::System.Drawing.Color.Black;
            break;
        case "pasteMenuItem":
            by.Image = global::SpreadsheetGear.Windows.Forms.Properties.Resources.editPaste_Image;
            by.ImageTransparentColor = global::System.Drawing.Color.Black;
            break;
        }
        // Items created without HandleClick get no Click handler here, so clicking them never
        // reaches DoDisplayBasedCommand.
        if ((A_0 & MenuItemOptions.HandleClick) != 0)
        {
            by.Click += new global::System.EventHandler(this.ToolStripMenuItem_Click);
        }
        return by;
	}

	protected override CheckableItem CreateSeparator()
	{
		return new MenuSeparatorAdapter();
	}

	private void ToolStripMenuItem_Click(object A_0, EventArgs A_1)
	{
		// A_0 is the clicked LabelMenuItem, passed on as the sender.
		base.DoDisplayBasedCommand(A_0);
	}

	private void HandleOpened(object A_0, EventArgs A_1)
	{
		base.DoMenuOpened();
	}

	private void HandleOpening(object A_0, global::System.ComponentModel.CancelEventArgs A_1)
	{
        // Cancelling stops the strip from showing, so HandleOpened is not raised for that attempt.
        A_1.Cancel = !base.CanOpenChildDialog();
	}
}
