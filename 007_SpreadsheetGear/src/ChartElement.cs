using System;
using SpreadsheetGear;
using SpreadsheetGear.Charts;
using SpreadsheetGear.Shapes;

/// <summary>
/// A piece of text of a chart (title, legend entry, data label, trendline label): a text box that
/// is measured to its text, placed by the chart, drawn with the fill and border of its chart
/// format, and hit and selected as a part of the chart. The single-letter members are the names
/// the legend code calls them by.
/// </summary>
internal abstract class ChartElement : CenterableCell, IChartElement
{
	internal override ElementKind GetKind()
	{
		return this.GetElementKind();
	}

	internal virtual ElementKind GetElementKind()
	{
		return ElementKind.DataLabel;
	}

	/// <summary>
	/// The kind of chart part the text is, as a selection names it.
	/// </summary>
	protected virtual ItemKind GetItemKind()
	{
		return ItemKind.Item0;
	}

	/// <summary>
	/// The format of the text's frame; none when the text has no frame of its own.
	/// </summary>
	protected virtual IChartFormat GetChartFormat()
	{
		return null;
	}

	// ---- place and size ---------------------------------------------------------------------

	internal new int Width
	{
		get { return base.Width(); }
	}

	internal new int Height
	{
		get { return base.Height(); }
	}

	internal new int Left
	{
		get { return base.Left(); }
		set { this.SetBounds(value, base.Top(), base.Width(), base.Height()); }
	}

	internal new int Top
	{
		get { return base.Top(); }
		set { this.SetBounds(base.Left(), value, base.Width(), base.Height()); }
	}

	// ---- text -------------------------------------------------------------------------------

	/// <summary>
	/// Takes the text and font and fits the text in at most maxWidth by maxHeight pixels: it
	/// wraps at maxWidth, and the box takes the size of the wrapped text.
	/// </summary>
	internal void SetText(ShapeRenderer canvas, IFont font, string text, int orientation, int maxWidth, int maxHeight, TextPass pass)
	{
		this.ᜀ(font, text, orientation, pass);
		this.ᜀ(canvas, maxWidth, maxHeight);
	}

	internal void SetText(ShapeRenderer canvas, ITextFrame frame, int orientation, int maxWidth, int maxHeight, TextPass pass)
	{
		ICharacters characters = frame.Characters;
		this.SetText(canvas, characters.Font, characters.Text, orientation, maxWidth, maxHeight, pass);
	}

	/// <summary>
	/// A title: its text is not wrapped, and the box keeps two points of room around it at the
	/// given resolution (dots per inch).
	/// </summary>
	internal void DrawText(ShapeRenderer canvas, ITextFrame frame, int orientation, double resolutionX, double resolutionY, TextPass pass)
	{
		ICharacters characters = frame.Characters;
		this.ᜀ(characters.Font, characters.Text, orientation, pass);
		this.cjn(false);
		this.SetBounds(base.Left(), base.Top(), 0, 0);
		this.Measure(canvas);
		int padX = (int)Math.Round(2.0 * resolutionX / 72.0);
		int padY = (int)Math.Round(2.0 * resolutionY / 72.0);
		this.FitToText(padX, padY);
	}

	/// <summary>
	/// Sets font, text and orientation; the text is centred in its box.
	/// </summary>
	internal void ᜀ(IFont font, string text, int orientation, TextPass pass)
	{
		if (font != null)
		{
			this.ᜁ(font);
		}
		this.SetText(text ?? "");
		this.ᜅ(orientation);
		this.ᜀ(HAlign.Center);
		this.ᜀ(VAlign.Center);
	}

	/// <summary>
	/// Wraps the text at maxWidth and takes the size of what it measures, at most maxHeight.
	/// </summary>
	internal void ᜀ(ShapeRenderer canvas, double maxWidth, double maxHeight)
	{
		this.cjn(true);
		this.SetBounds(base.Left(), base.Top(), (int)maxWidth, (int)maxHeight);
		this.Measure(canvas);
		this.FitToText(0, 0);
		if (base.Height() > (int)maxHeight)
		{
			this.SetBounds(base.Left(), base.Top(), base.Width(), (int)maxHeight);
		}
	}

	private void FitToText(int padX, int padY)
	{
		double width = this.ᝏ();
		double height = this.ᝎ();
		if (this.ᝃ())
		{
			double swap = width;
			width = height;
			height = swap;
		}
		int w = (int)Math.Ceiling(width) + 2 * padX;
		int h = (int)Math.Ceiling(height) + 2 * padY;
		// The measured box keeps the text laid out as measured.
		this.SetBounds(base.Left(), base.Top(), w, h);
		this.cjg(false);
	}

	internal int crx() { return base.Height(); }

	internal int csd() { return base.Width(); }

	internal int ᝇ() { return Math.Max(1, this.ᝌ()); }

	internal void ᜉ(int left) { this.Left = left; }

	internal void ᜊ(int top) { this.Top = top; }

	internal void ᡫ(int dx, int dy) { this.ᤋ(dx, dy); }

	internal void bxz(ShapeRenderer canvas) { this.Render(canvas); }

	// ---- drawing ----------------------------------------------------------------------------

	/// <summary>
	/// Draws the text with its frame's format; an interaction pass registers it instead.
	/// </summary>
	internal void Render(RefreshContext context)
	{
		IChartFormat format = this.GetChartFormat();
		this.Render(context, format != null ? format.Fill : null, format != null ? format.Line : null);
	}

	internal void Render(RefreshContext context, IFillFormat fill, ILineFormat line)
	{
		if (!context.IsRendering())
		{
			context.Register(this);
			return;
		}
		CellBounds bounds = this.GetRect();
		if (bounds.IsEmpty())
		{
			return;
		}
		ChartItem brush = fill != null ? context.CreateBrush(fill, bounds) : null;
		LineFormat pen = line != null ? context.CreatePen(line) : null;
		this.DrawFrame(context.Canvas, brush, pen);
	}

	// ---- a part of the chart ----------------------------------------------------------------

	ItemKind IChartElement.Kind()
	{
		return this.GetItemKind();
	}

	void IChartElement.AddOutline(IDrawTarget target)
	{
		target.Add(this.GetRect(), DrawMode.Mode9);
	}

	bool IChartElement.HitTest(int x, int y)
	{
		return this.ContainsPoint(x, y);
	}
}
