/*
 * Reuses GDI+ drawing objects for one GraphicsContext, so repeated drawing with the same settings
 * does not build new pens, fonts, brushes or string formats. For each kind, a Get method first
 * checks the object it returned last, then scans its list, and builds and stores a new object only
 * when nothing matches. Whatever it returns becomes the new last object. Gradient fills are kept
 * in a dictionary keyed by FillKey instead. Every stored object is released by Dispose, so callers
 * must not dispose what they are handed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using SpreadsheetGear.Shapes;
using System.Drawing.Drawing2D;

internal class GraphicsCache : IDisposable {
	/// <summary>
	/// The renderer is kept only to construct FontInfo entries in GetFont.
	/// </summary>
	internal GraphicsCache(GraphicsContext renderer) {
		this.renderer = renderer;
		pens = new List<Pen>();
		fonts = new List<FontInfo>();
		fills = new Dictionary<FillKey, ChartItem>();
		hatchFills = new List<BrushFill>();
		solidFills = new List<BrushFill>();
		stringFormats = new List<StringFormat>();
	}
	/// <summary>
	/// Lookup is a linear scan whose cost grows with the number of distinct pens. The lastPen check
	/// makes a run of identical requests cost a single comparison.
	/// </summary>
	internal Pen GetPen(Color color, float width, LineCap cap, LineJoin join, LineDashStyle dashStyle) {
		if (PenMatches(lastPen, color, width, cap, join, dashStyle)) {
			return lastPen;
		}
		int i;
		for (i = 0; i < pens.Count; i = i + 1) {
			Pen pen = pens[i];
			if (PenMatches(pen, color, width, cap, join, dashStyle)) {
				return lastPen = pen;
			}
		}
		lastPen = ShapeGeometry.CreatePen(color, width, cap, join, dashStyle);
		pens.Add(lastPen);
		return lastPen;
	}
	internal FontInfo GetFont(string name, float size, FontStyle style) {
		if (FontMatches(lastFont, name, size, style)) {
			return lastFont;
		}
		int i;
		for (i = 0; i < fonts.Count; i = i + 1) {
			FontInfo metrics = fonts[i];
			if (FontMatches(metrics, name, size, style)) {
				return lastFont = metrics;
			}
		}
		Font font = FontHandle.Create(name, size, style, 0);
		lastFont = new FontInfo(renderer, font, name, size, style);
		fonts.Add(lastFont);
		return lastFont;
	}
	internal ChartItem GetHatchBrush(HatchStyle hatchStyle, Color foreColor, Color backColor) {
		if (HatchMatches(lastHatchFill, hatchStyle, foreColor, backColor)) {
			return lastHatchFill;
		}
		int i;
		for (i = 0; i < hatchFills.Count; i = i + 1) {
			BrushFill fill = hatchFills[i];
			if (HatchMatches(fill, hatchStyle, foreColor, backColor)) {
				return lastHatchFill = fill;
			}
		}
		lastHatchFill = new BrushFill(new HatchBrush(hatchStyle, foreColor, backColor));
		hatchFills.Add(lastHatchFill);
		return lastHatchFill;
	}
	internal ChartItem GetFill(FillKey key) {
		// Only gradient keys are cached. Any other key gets a new brush on every call, and the
		// cache keeps no reference to it, so Dispose does not release it.
		bool cacheable = key.IsGradient();
		ChartItem fill;
		if (cacheable && fills.TryGetValue(key, out fill)) {
			// A cached gradient is shared between requests, so the key attaches its transform to
			// the stored fill before it is returned.
			key.AttachTransform(fill);
		}
		else {
			fill = key.CreateBrush();
			if (cacheable) {
				// The key itself is stored, so its equality and hash decide which later requests
				// hit this entry.
				fills.Add(key, fill);
			}
		}
		return fill;
	}
	internal ChartItem GetSolidBrush(Color color) {
		if (SolidMatches(lastSolidFill, color)) {
			return lastSolidFill;
		}
		int i;
		for (i = 0; i < solidFills.Count; i = i + 1) {
			BrushFill fill = solidFills[i];
			if (SolidMatches(fill, color)) {
				return lastSolidFill = fill;
			}
		}
		lastSolidFill = new BrushFill(new SolidBrush(color));
		solidFills.Add(lastSolidFill);
		return lastSolidFill;
	}
	internal StringFormat GetStringFormat(StringAlignment alignment, StringAlignment lineAlignment, StringFormatFlags flags, StringTrimming trimming) {
		if (FormatMatches(lastStringFormat, alignment, lineAlignment, flags, trimming)) {
			return lastStringFormat;
		}
		int i;
		for (i = 0; i < stringFormats.Count; i = i + 1) {
			StringFormat format = stringFormats[i];
			if (FormatMatches(format, alignment, lineAlignment, flags, trimming)) {
				return lastStringFormat = format;
			}
		}
		lastStringFormat = new StringFormat(flags);
		lastStringFormat.Alignment = alignment;
		lastStringFormat.LineAlignment = lineAlignment;
		lastStringFormat.Trimming = trimming;
		stringFormats.Add(lastStringFormat);
		return lastStringFormat;
	}
	private bool PenMatches(Pen pen, Color color, float width, LineCap cap, LineJoin join, LineDashStyle dashStyle) {
		// Colors are compared by ARGB value, so a named color and an equal ARGB color match. The
		// single cap value must equal both the start cap and the end cap.
		bool matches = pen != null && pen.Color.ToArgb() == color.ToArgb() && pen.Width == width && pen.StartCap == cap && pen.EndCap == cap && pen.LineJoin == join;
		if (matches) {
			DashStyle style;
			float[] pattern;
			// The dash enum is translated the same way as for a new pen. The pattern arrays are
			// compared only when the style is Custom.
			ShapeGeometry.GetDashStyle(dashStyle, out style, out pattern);
			matches = pen.DashStyle == style;
			if (matches & style == DashStyle.Custom) {
				matches = ColorIndexes.AreDashPatternsEqual(pen.DashPattern, pattern);
			}
		}
		return matches;
	}
	private bool FontMatches(FontInfo metrics, string name, float size, FontStyle style) {
		// Size and style must match exactly, and string.Equals compares names ordinally, so
		// differently cased font names get separate entries.
		return metrics != null && metrics.Spacing() == size && metrics.TextStyle() == style && string.Equals(metrics.Text(), name);
	}
	private bool HatchMatches(BrushFill fill, HatchStyle hatchStyle, Color foreColor, Color backColor) {
		// The object cast tests the reference for null without invoking any operator overloaded on
		// BrushFill.
		if ((object) fill != null && fill.HatchFill().ForegroundColor.ToArgb() == foreColor.ToArgb() && fill.HatchFill().BackgroundColor.ToArgb() == backColor.ToArgb()) {
			return fill.HatchFill().HatchStyle == hatchStyle;
		}
		return false;
	}
	private bool SolidMatches(BrushFill fill, Color color) {
		if ((object) fill != null) {
			return fill.SolidFill().Color.ToArgb() == color.ToArgb();
		}
		return false;
	}
	private bool FormatMatches(StringFormat format, StringAlignment alignment, StringAlignment lineAlignment, StringFormatFlags flags, StringTrimming trimming) {
		return format != null && format.Alignment == alignment && format.LineAlignment == lineAlignment && format.FormatFlags == flags && format.Trimming == trimming;
	}
	/// <summary>
	/// Every stored object is disposed and the collections are emptied, so objects already handed
	/// out become disposed as well.
	/// </summary>
	public void Dispose() {
		int i;
		for (i = 0; i < pens.Count; i = i + 1) {
			pens[i].Dispose();
		}
		for (i = 0; i < fonts.Count; i = i + 1) {
			fonts[i].Dispose();
		}
		foreach (KeyValuePair<FillKey, ChartItem> entry in fills) {
			entry.Value.Dispose();
		}
		for (i = 0; i < hatchFills.Count; i = i + 1) {
			hatchFills[i].Dispose();
		}
		for (i = 0; i < solidFills.Count; i = i + 1) {
			solidFills[i].Dispose();
		}
		for (i = 0; i < stringFormats.Count; i = i + 1) {
			stringFormats[i].Dispose();
		}
		pens.Clear();
		fonts.Clear();
		fills.Clear();
		hatchFills.Clear();
		solidFills.Clear();
		stringFormats.Clear();
	}
	private GraphicsContext renderer;
	private List<Pen> pens;
	private List<FontInfo> fonts;
	private Dictionary<FillKey, ChartItem> fills;
	private List<BrushFill> hatchFills;
	private List<BrushFill> solidFills;
	private List<StringFormat> stringFormats;
	/// <summary>
	/// The object of each kind returned most recently, checked before the list scan; null until the
	/// first request.
	/// </summary>
	private Pen lastPen;
	private FontInfo lastFont;
	private BrushFill lastHatchFill;
	private BrushFill lastSolidFill;
	private StringFormat lastStringFormat;
}
