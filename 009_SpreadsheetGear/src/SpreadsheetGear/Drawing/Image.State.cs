using System;
using SpreadsheetGear.Shapes;

namespace SpreadsheetGear.Drawing
{
	/// <summary>
	/// What an Image holds while it measures or draws: the range or shape it shows, the text
	/// measurer and the renderer it draws with, the pane model that lays the range's cells out,
	/// and how it draws (printing or screen, the background, what runs after painting).
	/// </summary>
	public sealed partial class Image
	{
		private GdiPainter _graphicsCore;
		private GraphicsContext _graphicsUI;
		private Worksheet2.RangeImpl _range;
		private DrawingContainer.ShapeImpl _shape;
		private PaneModel _rangePainter;
		private CellCache _rangeLayoutArea;
		private ShapeView _factoryType;
		private bool IsDisposeCoreGraphics;

		/// <summary>
		/// Gets or sets the brush the image's background is filled with before it is drawn; null
		/// leaves the target showing through.
		/// </summary>
		public System.Drawing.Brush BackgroundBrush { get; set; }

		/// <summary>
		/// Draws as for printing (no selection) when true, as on screen when false.
		/// </summary>
		internal bool IsPrinting { get; set; }

		internal bool IsShowTrialWatermark { get; set; }

		/// <summary>
		/// Runs after everything else is drawn.
		/// </summary>
		internal Action AfterPaintAction { get; set; }
	}
}

/// <summary>
/// Draws one shape (or chart) alone into a rectangle, as an image of the shape: a shape layer of
/// its own holds the shape's element only.
/// </summary>
internal class ᝎ : IShapeHost
{
	private readonly DrawingContainer.ShapeImpl shape;
	private readonly ShapeBase.ShapeCommand layer;
	private TextMetrics metrics;
	private DisplayFlags flags = DisplayFlags.All;

	internal ᝎ(DrawingContainer.ShapeImpl shape)
	{
		this.shape = shape;
		this.layer = new ShapeBase.ShapeCommand(this);
	}

	/// <summary>
	/// Draws the shape at drawRect, the layer taking bounds (the shape's line may reach past
	/// drawRect by half its width).
	/// </summary>
	internal void ᜀ(ShapeRenderer renderer, CellBounds bounds, CellBounds drawRect)
	{
		this.metrics = renderer.GetOwner();
		this.layer.SetBounds(0, 0, bounds.Width(), bounds.Height());
		ShapeBase element = this.layer.CreateElement(this.shape, drawRect, drawRect);
		if (element == null)
		{
			return;
		}
		renderer.SetClip(bounds);
		try
		{
			element.Paint(renderer);
		}
		finally
		{
			renderer.ResetClip();
			element.Release();
		}
	}

	void IShapeHost.Attach(ViewOptions options) { }

	void IShapeHost.SetFlags(DisplayFlags flags) { this.flags = flags; }

	ShapeFilter3 IShapeHost.Attach(ShapeBase.ShapeCommand command, IShape shape) { return null; }

	ShapeFilter3 IShapeHost.Detach(ShapeBase.ShapeCommand command, IShape shape) { return null; }

	TextMetrics IShapeHost.GetSettings() { return this.metrics; }

	bool IShapeHost.Contains(IShape shape) { return shape == this.shape; }

	SelectionModel IShapeHost.GetBounds() { return null; }

	ViewOptions IShapeHost.GetSource() { return ViewOptions.Value0; }

	DisplayFlags IShapeHost.GetFlags(bool value) { return this.flags; }

	void IShapeHost.Inspect(IShape shape, out bool first, out bool second)
	{
		first = false;
		second = false;
	}

	void IShapeHost.Flush() { }

	bool IShapeHost.IsRegistered(IShape shape) { return shape == this.shape; }

	void IShapeHost.Dispose() { }
}
