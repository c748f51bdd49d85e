/*
 * Print preview dialog that keeps its layout between openings. Column, row and zoom settings live
 * in static fields shared by every instance for the life of the process, while window position,
 * size and state go to application settings. Load restores them and closing saves them. Moves and
 * resizes record location and size only while the window is in its normal state. Escape closes the
 * form.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using SpreadsheetGear.Windows.Forms.Properties;

// The built-in PrintPreviewDialog doesn't properly remember the zoom settings.
internal class PrintPreviewForm : System.Windows.Forms.PrintPreviewDialog
{
	/// <summary>
	/// PrintPreviewForm Constructor
	/// </summary>
	internal PrintPreviewForm()
	{
		// A manual start position lets RestoreSettings place the window from the saved bounds.
		this.StartPosition = FormStartPosition.Manual;
		this.Text = "Print Preview";

		// Respond to events to keep zoom settings.
		FormClosed += new FormClosedEventHandler(PrintPreviewDialog_FormClosed);
		Load += new System.EventHandler(PrintPreviewDialog_Load);
		LocationChanged += new System.EventHandler(PrintPreviewDialog_LocationChanged);
		SizeChanged += new System.EventHandler(PrintPreviewDialog_SizeChanged);
	}

	protected override bool ProcessDialogKey(Keys keyData)
	{
		bool result = false;
		if (keyData == Keys.Escape)
		{
			this.Close();
			result = true;
		}
		// Escape is consumed here; every other key goes to the base handling.
		return result || base.ProcessDialogKey (keyData);
	}

	private void SaveSettings()
	{
		// Any failure reading the control or saving settings is swallowed, so closing the form is
		// not interrupted.
		try
		{
			PrintPreviewControl previewControl = this.PrintPreviewControl;
			_columns = previewControl.Columns;
			_rows = previewControl.Rows;
			_zoom = previewControl.Zoom;
			_auto = previewControl.AutoZoom;
			// Location and size were already stored by the move and resize handlers; only the
			// window state is added before saving.
			Settings.Default.PrintPreviewWindowState = WindowState;
			Settings.Default.Save();
		}
		catch
		{
		}
	}

	private void RestoreSettings()
	{
		PrintPreviewControl previewControl = this.PrintPreviewControl;
		previewControl.Columns = _columns;
		previewControl.Rows = _rows;
		previewControl.AutoZoom = _auto;
		// Setting Zoom switches auto zoom off, so a fixed zoom is applied only when auto zoom was
		// off.
		if (!_auto)
			previewControl.Zoom = _zoom;

		// The saved bounds are applied with 720 by 540 passed as the default size.
		SpreadsheetUiHelpers.ApplyFormBounds(this, Settings.Default.PrintPreviewLocation, Settings.Default.PrintPreviewSize, new Size(720, 540), Settings.Default.PrintPreviewWindowState);
	}

	private void PrintPreviewDialog_FormClosed(object sender, FormClosedEventArgs e)
	{
		SaveSettings();
	}

	private void PrintPreviewDialog_Load(object sender, EventArgs e)
	{
		RestoreSettings();
	}

	private void PrintPreviewDialog_LocationChanged(object sender, EventArgs e)
	{
		// Positions while maximized or minimized are not recorded, so restoring returns to the
		// last normal bounds.
		if (WindowState == FormWindowState.Normal)
			Settings.Default.PrintPreviewLocation = Location;
	}

	private void PrintPreviewDialog_SizeChanged(object sender, EventArgs e)
	{
		if (WindowState == FormWindowState.Normal)
			Settings.Default.PrintPreviewSize = Size;
	}

	/// <summary>
	/// These are static, so they persist only while the process runs; they start at one page with
	/// auto zoom on.
	/// </summary>
	static int _columns = 1;
	static int _rows = 1;
	static double _zoom = 1.0;
	static bool _auto = true;
}
