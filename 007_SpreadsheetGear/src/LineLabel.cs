using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// The heading of a group of options: its text, followed by an etched line to the right edge.
/// </summary>
internal class LineLabel : Label
{
	private const int TextGap = 4;

	public LineLabel()
	{
		AutoSize = false;
		TextAlign = ContentAlignment.MiddleLeft;
		SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint, true);
	}

	protected override void OnPaint(PaintEventArgs e)
	{
		base.OnPaint(e);
		Size textSize = TextRenderer.MeasureText(e.Graphics, Text, Font, ClientSize, TextFormatFlags.SingleLine | TextFormatFlags.NoPadding);
		int left = Text.Length == 0 ? Padding.Left : Padding.Left + textSize.Width + TextGap;
		int right = ClientSize.Width - Padding.Right;
		if (right <= left)
			return;
		int y = ClientSize.Height / 2;
		e.Graphics.DrawLine(SystemPens.ControlDark, left, y, right, y);
		e.Graphics.DrawLine(SystemPens.ControlLightLight, left, y + 1, right, y + 1);
	}
}
