using System.Windows;
using System.Windows.Media;

internal class DrawingHost : FrameworkElement
{
	private readonly DrawingVisual visual;
	private DrawingContext context;

	internal DrawingHost()
	{
		this.visual = new DrawingVisual();
		// Without this and the two overrides below, WPF would neither render nor hit-test the
		// visual.
		this.AddVisualChild(this.visual);
	}

	internal DrawingContext Context
	{
		get
		{
			return this.context;
		}
	}

	/// <summary>
	/// RenderOpen replaces the earlier drawing. The content appears only after CloseContext, and
	/// Context is null between calls.
	/// </summary>
	internal DrawingContext OpenContext()
	{
		return this.context = this.visual.RenderOpen();
	}

	/// <summary>
	/// Like OpenContext, but the earlier drawing is drawn again first, so new content goes on top
	/// of it.
	/// </summary>
	internal DrawingContext AppendContext()
	{
		DrawingGroup earlier = this.visual.Drawing;
		this.context = this.visual.RenderOpen();
		if (earlier != null)
			this.context.DrawDrawing(earlier);
		return this.context;
	}

	internal void CloseContext()
	{
		this.context.Close();
		this.context = null;
	}

	protected override Visual GetVisualChild(int index)
	{
		return this.visual;
	}

	protected override int VisualChildrenCount
	{
		get
		{
			return 1;
		}
	}
}
