/*
 * Shows a shape's ToString text in a multi-line text box. SetShape stores the shape, then starts
 * the base busy-guarded run. RefreshContent copies the stored shape's text into the box.
 * ApplyValue does nothing, so edits typed into the box go nowhere.
 */
using System.ComponentModel;
using System.Windows.Forms;
using SSS = SpreadsheetGear.Shapes;

class ShapeInfoPanel : CommandHostControl
{
	#region Public Constructors
	public ShapeInfoPanel() : this(null) {}
	internal ShapeInfoPanel(PanelHost window) : base(window)
	{
		this.InitializeComponent();

		// Created in code after InitializeComponent, then docked to fill the panel with both
		// scroll bars.
		this.textBox = new System.Windows.Forms.TextBox();
		this.textBox.Multiline = true;
		this.textBox.ScrollBars = System.Windows.Forms.ScrollBars.Both;
		this.textBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
		this.textBox.Dock = System.Windows.Forms.DockStyle.Fill;
		this.Controls.Add(this.textBox);
	}

	#endregion

	#region Overrides
	internal void SetShape(SSS.IShape shape)
	{
		// The field is set before the guarded run so that any refresh sees the new shape.
		this.shape = shape;
		base.RunWithBusyGuard();
	}
	internal override void RefreshContent()
	{
		// Requires SetShape to have stored a non-null shape first.
		textBox.Text = this.shape.ToString();
	}
	internal override void ApplyValue(object interfaceObject)
	{
	}
	internal override string GetStatusText()
	{
		return "Shape information (Debug Build Only)";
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
		// PanelShape
		// 
		this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.AutoScroll = true;
		this.Name = "PanelShape";
		this.Size = new System.Drawing.Size(271, 286);
		this.ResumeLayout(false);
	}

	#endregion

	#region Private

	private SSS.IShape shape;
	private TextBox textBox;
	private IContainer components;

	#endregion
}
