using System;
using Margins = System.Drawing.Printing.Margins;
using SpreadsheetGear;

/// <summary>
/// A box of text the view draws: a cell's value, a header label, a sheet tab, an outline level,
/// a comment or text box. It holds the text and its font, colour and alignment, how the text is
/// fitted (wrapped, stacked, rotated, filled, cut with an ellipsis), and what the renderer's text
/// layout measured (the text's own size, the extent it takes in the box, how many characters and
/// lines fit). ᜍ holds the formatted value of a cell while it is fitted.
/// The single-letter members are the names the layout and text code calls them by.
/// </summary>
internal class CenterableCell : CellExtent
{
	/// <summary>
	/// The formatted value of a cell (with its fill characters and colour).
	/// </summary>
	internal NumberFormat2.RenderState ᜍ;

	private string text = "";
	private string fontName = "Arial";
	private float fontSize = 10f;
	private System.Drawing.FontStyle fontStyle = System.Drawing.FontStyle.Regular;
	private Color textColor = SystemColors.WindowText;
	private HAlign horizontal = HAlign.General;
	private VAlign vertical = VAlign.Bottom;
	private int orientation;
	private Margins margins;
	private FontRun.RichTextCollection richText;
	private int runCount;
	private double extentWidth;
	private double extentHeight;
	private double textWidth;
	private double textHeight;
	private int charsFitted;
	private int linesFilled;
	private int roundedWidth;
	private float center;
	private TextFlags flags = TextFlags.NeedsLayout | TextFlags.Bounded;

	[Flags]
	private enum TextFlags
	{
		None = 0,
		Wrap = 1,
		Bounded = 2,
		FormattedBounds = 4,
		Clip = 8,
		Cut = 16,
		SingleLineCut = 32,
		NeedsLayout = 64,
		HasCenter = 128,
		ShapeText = 512,
		Marked = 1024,
		Simple = 2048,
		Visible = 4096,
	}

	private bool Has(TextFlags flag)
	{
		return (flags & flag) != 0;
	}

	private void Set(TextFlags flag, bool value)
	{
		if (value)
		{
			flags |= flag;
		}
		else
		{
			flags &= ~flag;
		}
	}

	internal override ElementKind GetKind()
	{
		return ElementKind.CellText;
	}

	internal ElementKind cfd() { return this.GetKind(); }

	// ---- bounds -------------------------------------------------------------------------

	internal int ᝠ() { return this.Left(); }
	internal int ᝡ() { return this.Top(); }
	internal int dab() { return this.Width(); }
	internal int czv() { return this.Height(); }
	internal float czz() { return this.Left() + this.Width(); }
	internal float czu() { return this.Top() + this.Height(); }
	internal CellBounds czy() { return this.GetRect(); }

	internal void czs(int left, int top, int width, int height)
	{
		this.SetBounds(left, top, width, height);
	}

	internal bool ᜂ(int x, int y)
	{
		return this.ContainsPoint(x, y);
	}

	internal void ᤋ(int dx, int dy)
	{
		this.OffsetBy(dx, dy);
	}

	internal override void SetBounds(int left, int top, int width, int height)
	{
		base.SetBounds(left, top, width, height);
		this.Set(TextFlags.NeedsLayout, true);
	}

	// ---- text and font ----------------------------------------------------------------------

	internal string ᝍ() { return text; }
	internal string ᝊ() { return text; }
	internal string ᜦ() { return text; }

	internal void ᜁ(string value)
	{
		text = value ?? "";
		this.Set(TextFlags.NeedsLayout, true);
	}

	internal void SetText(string value)
	{
		this.ᜁ(value);
	}

	/// <summary>
	/// Text with rich runs: the runs' positions split the text.
	/// </summary>
	internal void ᜀ(ref CharBuffer value, CharBuffer.NumberSection[] runs)
	{
		this.ᜁ(value.ToString());
		runCount = runs == null ? 0 : runs.Length;
		richText = new FontRun.RichTextCollection();
		for (int i = 0; i < runCount; i++)
		{
			int start = runs[i].Position();
			int end = i + 1 < runCount ? runs[i + 1].Position() : text.Length;
			start = Math.Min(Math.Max(0, start), text.Length);
			end = Math.Min(Math.Max(start, end), text.Length);
			richText.Add(new FontRun(text.Substring(start, end - start)));
		}
	}

	internal int ᜫ() { return runCount; }

	/// <summary>
	/// The text of a shape's text frame, with its runs.
	/// </summary>
	internal void ᜀ(SpreadsheetGear.Shapes.ITextFrame frame)
	{
		CharBuffer value;
		CharBuffer.NumberSection[] runs;
		ColorIndexes.GetTextFrameRuns(frame, out value, out runs);
		this.ᜀ(ref value, runs);
	}

	internal FontRun.RichTextCollection ᜭ()
	{
		if (richText == null)
		{
			richText = new FontRun.RichTextCollection();
			richText.Add(new FontRun(text));
		}
		return richText;
	}

	internal string FontName() { return fontName; }
	internal float FontSize() { return fontSize; }
	internal System.Drawing.FontStyle GetFontStyle() { return fontStyle; }
	internal System.Drawing.FontStyle ᜯ() { return fontStyle; }
	internal Color ᜧ() { return textColor; }

	internal void SetFont(string name, float size, System.Drawing.FontStyle style, Color color)
	{
		if (size <= 0f)
		{
			throw new ArgumentOutOfRangeException("size");
		}
		this.SetFontNoException(name, size, style, color);
	}

	/// <summary>
	/// As SetFont, but a size that is not positive takes the default size.
	/// </summary>
	internal void SetFontNoException(string name, float size, System.Drawing.FontStyle style, Color color)
	{
		fontName = string.IsNullOrEmpty(name) ? "Arial" : name;
		fontSize = size > 0f ? size : 10f;
		fontStyle = style;
		textColor = color;
		this.Set(TextFlags.NeedsLayout, true);
	}

	internal void ᜁ(IFont font)
	{
		System.Drawing.FontStyle style = System.Drawing.FontStyle.Regular;
		if (font.Bold)
		{
			style |= System.Drawing.FontStyle.Bold;
		}
		if (font.Italic)
		{
			style |= System.Drawing.FontStyle.Italic;
		}
		if (font.Strikethrough)
		{
			style |= System.Drawing.FontStyle.Strikeout;
		}
		if (font.Underline != UnderlineStyle.None)
		{
			style |= System.Drawing.FontStyle.Underline;
		}
		this.SetFontNoException(font.Name, (float)font.Size, style, font.Color);
	}

	internal void ᜀ(string name)
	{
		fontName = name;
		this.Set(TextFlags.NeedsLayout, true);
	}

	internal void ᜀ(float size)
	{
		fontSize = size;
		this.Set(TextFlags.NeedsLayout, true);
	}

	internal void ᜀ(System.Drawing.FontStyle style)
	{
		fontStyle = style;
		this.Set(TextFlags.NeedsLayout, true);
	}

	internal void ᜀ(Color color)
	{
		textColor = color;
	}

	internal void SetTextColor(Color color)
	{
		textColor = color;
	}

	// ---- alignment --------------------------------------------------------------------------

	internal HAlign ᜰ() { return horizontal; }
	internal VAlign cjr() { return vertical; }

	internal void ᜀ(HAlign value)
	{
		horizontal = value;
	}

	internal void ᜀ(VAlign value)
	{
		vertical = value;
	}

	internal void SetHorizontalAlignment(HAlign value)
	{
		this.ᜀ(value);
	}

	internal void SetVerticalAlignment(VAlign value)
	{
		vertical = value;
	}

	/// <summary>
	/// The text angle: -90 to 90 degrees, or 255 for stacked text.
	/// </summary>
	internal void ᜅ(int value)
	{
		orientation = value;
		this.Set(TextFlags.NeedsLayout, true);
	}

	internal float ᝋ() { return orientation == 255 ? 0f : orientation; }
	internal float ᝉ() { return this.ᝋ(); }
	internal bool cir() { return orientation != 0 && orientation != 255; }
	internal bool civ() { return orientation == 255; }

	/// <summary>
	/// Text turned by a right angle: its axes swap.
	/// </summary>
	internal bool ᝃ() { return orientation == 90 || orientation == -90; }
	internal bool ᝀ() { return this.ᝃ(); }

	/// <summary>
	/// A rotated box keeps its own sides rather than a square on the shorter one.
	/// </summary>
	internal bool cis() { return !this.civ(); }

	/// <summary>
	/// Fill alignment repeats the text across the box.
	/// </summary>
	internal bool ᝅ() { return horizontal == HAlign.Fill; }

	internal void ᜀ(Margins value)
	{
		margins = value;
	}

	internal Margins GetMargins() { return margins; }

	/// <summary>
	/// A centred text spilling over neighbours is centred on its own cell's centre.
	/// </summary>
	internal void SetCenter(int value)
	{
		center = value;
		this.Set(TextFlags.HasCenter, true);
	}

	internal bool cjp() { return this.Has(TextFlags.HasCenter); }
	internal float ᜠ() { return center; }

	internal void cjk(bool value)
	{
		this.Set(TextFlags.HasCenter, value);
	}

	// ---- fitting ----------------------------------------------------------------------------

	internal bool cix() { return this.Has(TextFlags.Wrap); }
	internal void cjn(bool value) { this.Set(TextFlags.Wrap, value); this.Set(TextFlags.NeedsLayout, true); }
	internal void SetWrap(bool value) { this.cjn(value); }

	/// <summary>
	/// The text is measured against the box (bounded) or on its own.
	/// </summary>
	internal void ᜐ(bool bounded) { this.Set(TextFlags.Bounded, bounded); }
	internal bool ᝂ() { return !this.Has(TextFlags.Bounded); }

	/// <summary>
	/// The text is drawn laid out in the whole box (wrapped text) rather than at a point.
	/// </summary>
	internal void cjl(bool value) { this.Set(TextFlags.FormattedBounds, value); }
	internal bool ciy() { return this.Has(TextFlags.FormattedBounds); }

	internal void cjo(bool value) { this.Set(TextFlags.Clip, value); }
	internal bool ciz() { return this.Has(TextFlags.Clip); }
	internal void SetClipped(bool value) { this.cjo(value); }

	/// <summary>
	/// Not all the text fits: it is drawn cut, ending in an ellipsis.
	/// </summary>
	internal void cjm(bool value) { this.Set(TextFlags.Cut, value); }
	internal bool ᝄ() { return this.Has(TextFlags.Cut); }
	internal bool ᝆ() { return this.Has(TextFlags.Cut); }

	/// <summary>
	/// A cut text on one line keeps the characters that fit and adds the ellipsis after them.
	/// </summary>
	internal void cjj(bool value) { this.Set(TextFlags.SingleLineCut, value); }
	internal bool ᝁ() { return this.Has(TextFlags.SingleLineCut); }
	internal void ᜑ(bool value) { this.Set(TextFlags.SingleLineCut, !value); }

	/// <summary>
	/// The box's text must be measured again before it is drawn.
	/// </summary>
	internal void cjg(bool value) { this.Set(TextFlags.NeedsLayout, value); }
	internal bool cjh() { return text.Length > 0; }

	internal void ᜪ() { this.Set(TextFlags.NeedsLayout, true); }

	/// <summary>
	/// Text at a point with the default format (nothing to align in the box).
	/// </summary>
	internal bool cit() { return this.Has(TextFlags.Simple); }
	internal void SetSimple(bool value) { this.Set(TextFlags.Simple, value); }

	/// <summary>
	/// The box has text to draw.
	/// </summary>
	internal bool ciu() { return text.Length > 0; }
	internal bool ᝧ() { return text.Length > 0 || this.GetKind() != ElementKind.CellText; }

	internal bool ᝫ() { return this.IsHighlighted(); }
	internal void ᜠ(bool value) { this.SetHighlighted(value); }
	internal void cfa(bool value) { this.SetHighlighted(value); }

	internal void ᜎ(bool value) { this.Set(TextFlags.ShapeText, value); }

	// ---- measured sizes ---------------------------------------------------------------------

	/// <summary>
	/// The extent the text takes in the box (after rotation); before a layout, the limits.
	/// </summary>
	internal double ᜢ() { return extentWidth; }
	internal double ᜡ() { return extentHeight; }
	internal void ᜁ(double value) { extentWidth = value; }
	internal void ᜀ(double value) { extentHeight = value; }

	/// <summary>
	/// The text's own size, before rotation.
	/// </summary>
	internal double ᝏ() { return textWidth; }
	internal double ᝎ() { return textHeight; }
	internal void ᜅ(double value) { textWidth = value; }
	internal void ᜄ(double value) { textHeight = value; }
	internal double TextWidth() { return textWidth; }

	internal int ᜥ() { return charsFitted; }
	internal void ᜃ(int value) { charsFitted = value; }
	internal int ᝌ() { return linesFilled; }
	internal void ᜄ(int value) { linesFilled = value; }
	internal void ᜈ(int value) { roundedWidth = value; }
	internal TextLayout GetTextLayout() { return new TextLayout(roundedWidth, this.Height()); }

	/// <summary>
	/// The fitted text of a box: its width in whole pixels, and the room a sloped tab edge takes
	/// beside it (half the box's height).
	/// </summary>
	internal struct TextLayout
	{
		private readonly int width;
		private readonly int height;

		internal TextLayout(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		internal int Width() { return width; }

		internal double Spacing() { return height / 2.0; }
	}

	// ---- drawing ----------------------------------------------------------------------------

	/// <summary>
	/// Measures the text with the renderer's text layout when it changed since the last time.
	/// </summary>
	internal void ᜀ(global::ShapeRenderer renderer)
	{
		if (this.Has(TextFlags.NeedsLayout))
		{
			if (this.Has(TextFlags.Bounded) && extentWidth <= 0)
			{
				extentWidth = this.Width();
				extentHeight = this.Height();
			}
			renderer.ApplyShapeFormat(this);
			this.Set(TextFlags.NeedsLayout, false);
		}
	}

	internal void Measure(global::ShapeRenderer renderer)
	{
		this.Set(TextFlags.NeedsLayout, true);
		extentWidth = this.Width();
		extentHeight = this.Height();
		this.ᜀ(renderer);
	}

	internal void Prepare(global::ShapeRenderer renderer)
	{
		this.ᜀ(renderer);
	}

	/// <summary>
	/// Takes the defaults of the renderer again and measures anew.
	/// </summary>
	internal void ឲ(global::ShapeRenderer renderer)
	{
		this.Set(TextFlags.NeedsLayout, true);
		this.ᜀ(renderer);
	}

	internal void ᜁ(global::ShapeRenderer renderer)
	{
		this.ᜀ(renderer);
	}

	internal override void DrawFrame(global::ShapeRenderer renderer, ChartItem brush, LineFormat pen)
	{
		this.ᜀ(renderer);
		renderer.DrawOutline(this, brush, pen);
	}

	internal void ᦽ(global::ShapeRenderer renderer, ChartItem brush, LineFormat pen)
	{
		this.DrawFrame(renderer, brush, pen);
	}

	internal void Render(global::ShapeRenderer renderer)
	{
		this.DrawFrame(renderer, null, null);
	}

	/// <summary>
	/// Draws the box (as a text of a printed header or footer).
	/// </summary>
	internal void ProcessCommand(global::ShapeRenderer renderer)
	{
		this.Render(renderer);
	}

	/// <summary>
	/// Boxes of text handed out and taken back a pass at a time.
	/// </summary>
	internal class UiElementCollection : UIElement.UIList<CenterableCell>
	{
		internal override UIElement CreateUIElement()
		{
			return new CenterableCell();
		}
	}

	/// <summary>
	/// What a paint pass does with the box: a box with something to show is drawn.
	/// </summary>
	internal virtual void ApplyAction(global::ShapeRenderer renderer, LinePaintMode mode)
	{
		if (this.ᝧ())
		{
			this.bqk(renderer, mode);
		}
	}

	/// <summary>
	/// Draws the box for a pass, or takes it off the renderer when the pass removes it.
	/// </summary>
	internal void bqk(global::ShapeRenderer renderer, LinePaintMode mode)
	{
		if (mode == LinePaintMode.ᜃ || mode == LinePaintMode.Erase)
		{
			renderer.EndDraw(this);
			return;
		}
		this.DrawFrame(renderer, null, null);
	}

	internal override void CopyFrom(UIElement source)
	{
		base.CopyFrom(source);
		CenterableCell other = (CenterableCell)source;
		ᜍ.CopyFrom(ref other.ᜍ);
		text = other.text;
		fontName = other.fontName;
		fontSize = other.fontSize;
		fontStyle = other.fontStyle;
		textColor = other.textColor;
		horizontal = other.horizontal;
		vertical = other.vertical;
		orientation = other.orientation;
		margins = other.margins;
		richText = other.richText;
		runCount = other.runCount;
		extentWidth = other.extentWidth;
		extentHeight = other.extentHeight;
		textWidth = other.textWidth;
		textHeight = other.textHeight;
		charsFitted = other.charsFitted;
		linesFilled = other.linesFilled;
		roundedWidth = other.roundedWidth;
		center = other.center;
		flags = other.flags;
	}

	/// <summary>
	/// Empties the box back to its defaults.
	/// </summary>
	internal void ᤇ()
	{
		this.Reset();
	}

	internal override void Reset()
	{
		base.Reset();
		ᜍ.Clear();
		text = "";
		horizontal = HAlign.General;
		vertical = VAlign.Bottom;
		orientation = 0;
		margins = default(Margins);
		richText = null;
		runCount = 0;
		extentWidth = extentHeight = textWidth = textHeight = 0;
		charsFitted = linesFilled = roundedWidth = 0;
		center = 0;
		flags = TextFlags.NeedsLayout | TextFlags.Bounded;
	}
}
