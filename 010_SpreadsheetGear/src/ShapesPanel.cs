/*
 * Stores a shapes collection through SetShapes and then starts the base busy-guarded run.
 * RefreshContent and ApplyValue are empty, so the panel displays nothing and applies nothing.
 */
using System.ComponentModel;
using System.Windows.Forms;
using SSS = SpreadsheetGear.Shapes;

class ShapesPanel : CommandHostControl
{
	#region Public Constructors
	public ShapesPanel() : this(null) {}
	internal ShapesPanel(PanelHost window) : base(window)
	{
		this.InitializeComponent();
	}

	internal void SetShapes(SSS.IShapes shapes)
	{
		// Stored before the guarded run, so any work that run triggers sees the new collection.
		this.shapes = shapes;
		base.RunWithBusyGuard();
	}
	#endregion

	#region Overrides
	internal override void RefreshContent()
	{
	}
	internal override void ApplyValue(object interfaceObject)
	{
	}
	internal override string GetStatusText()
	{
		return "Shapes (Debug Build Only)";
	}
	#endregion

	#region Protected Dispose

	protected override void Dispose(bool disposing)
	{
		if (disposing && (components != null))
			components.Dispose();

		base.Dispose(disposing);
	}

	#endregion

	#region Auto Generated Code

	private void InitializeComponent()
	{
		this.SuspendLayout();
		// 
		// PanelShapes
		// 
		this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.AutoScroll = true;
		this.Name = "PanelShapes";
		this.Size = new System.Drawing.Size(324, 307);
		this.ResumeLayout(false);
	}
	#endregion

	#region Private

	private SSS.IShapes shapes;
	private IContainer components;
	#endregion
}
