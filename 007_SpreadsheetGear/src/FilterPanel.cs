using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// The colours of an autofilter column as swatches, shown under More Colors of the filter menu. A
/// swatch picked (and confirmed with OK while the buttons show) is the panel's chosen colour, and the
/// panel reports itself to its action handlers; the filter then reads the colour from Parent and
/// knows the colour kind from Name.
/// </summary>
internal partial class FilterPanel : UserControl, INodeCollection
{
	private const int SwatchSize = 18;

	private List<ColorEntry> colors;
	private ColorEntry chosen;
	private ColorEntry picked;
	private EventHandler action;

	internal FilterPanel()
	{
		InitializeComponent();
		colors = new List<ColorEntry>();
	}

	internal void SetShowButtons(bool show)
	{
		flowLayoutPanelButtons.Visible = show;
	}

	internal void AddActionHandler(EventHandler handler)
	{
		action += handler;
	}

	/// <summary>
	/// The colours shown, one swatch each.
	/// </summary>
	public List<ColorEntry> Children
	{
		get { return colors; }
		set
		{
			colors = value == null ? new List<ColorEntry>() : value;
			flowLayoutPanelColors.SuspendLayout();
			try
			{
				flowLayoutPanelColors.Controls.Clear();
				foreach (ColorEntry entry in colors)
				{
					Button swatch = new Button();
					swatch.FlatStyle = FlatStyle.Flat;
					swatch.Size = new Size(SwatchSize, SwatchSize);
					swatch.Margin = new Padding(2);
					swatch.BackColor = SpreadsheetGear.Drawing.Color.GetDrawingColor(entry.ᜀ());
					swatch.Tag = entry;
					swatch.Click += new EventHandler(OnSwatchClick);
					flowLayoutPanelColors.Controls.Add(swatch);
				}
			}
			finally
			{
				flowLayoutPanelColors.ResumeLayout();
			}
			ShowChosen();
		}
	}

	/// <summary>
	/// The colour chosen.
	/// </summary>
	ColorEntry INodeCollection.Parent
	{
		get { return chosen; }
	}

	void INodeCollection.SetParent(ColorEntry parent)
	{
		chosen = parent;
		picked = parent;
		ShowChosen();
	}

	private void OnSwatchClick(object sender, EventArgs e)
	{
		picked = (ColorEntry)((Control)sender).Tag;
		ShowChosen();
		if (!flowLayoutPanelButtons.Visible)
			Choose();
	}

	private void buttonOK_Click(object sender, EventArgs e)
	{
		if (picked != null)
			Choose();
	}

	private void buttonCancel_Click(object sender, EventArgs e)
	{
		picked = chosen;
		ShowChosen();
	}

	private void Choose()
	{
		chosen = picked;
		if (action != null)
			action(this, EventArgs.Empty);
	}

	/// <summary>
	/// The swatch of the colour picked is drawn with a thick border.
	/// </summary>
	private void ShowChosen()
	{
		foreach (Control control in flowLayoutPanelColors.Controls)
		{
			Button swatch = control as Button;
			ColorEntry entry = swatch == null ? null : swatch.Tag as ColorEntry;
			if (entry == null)
				continue;
			bool isPicked = picked != null && entry.ᜀ().ToArgb() == picked.ᜀ().ToArgb();
			swatch.FlatAppearance.BorderSize = isPicked ? 3 : 1;
			swatch.FlatAppearance.BorderColor = isPicked ? SystemColors.Highlight : SystemColors.ControlDark;
		}
	}
}
