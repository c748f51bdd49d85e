using System;

/// <summary>
/// A shape's theme style (the DrawingML style element): which line, fill and effect of the
/// theme's format scheme it uses, each with its colour, and the theme font of its text.
/// </summary>
internal sealed class ShapeStyle
{
	/// <summary>
	/// The line widths of the theme's three line styles, in EMU.
	/// </summary>
	private static readonly uint[] LineWidths = { 9525, 25400, 38100 };

	private int lineIndex;
	private ThemeColor2 lineColor;
	private int fillIndex;
	private ThemeColor2 fillColor;
	private int effectIndex;
	private ThemeColor2 effectColor;
	private string fontIndex;
	private ThemeColor2 fontColor;

	internal ShapeStyle()
	{
	}

	internal ShapeStyle(ShapeStyle other)
	{
		this.lineIndex = other.lineIndex;
		this.lineColor = other.lineColor;
		this.fillIndex = other.fillIndex;
		this.fillColor = other.fillColor;
		this.effectIndex = other.effectIndex;
		this.effectColor = other.effectColor;
		this.fontIndex = other.fontIndex;
		this.fontColor = other.fontColor;
	}

	/// <summary>
	/// The style of a new auto shape: the second line in accent 1 darkened by half, the first
	/// fill in accent 1, no effect, and the minor font in light 1.
	/// </summary>
	internal void SetDefaults()
	{
		ThemeColor2.ThemeColorBuilder shaded = new ThemeColor2.ThemeColorBuilder(SpreadsheetGear.Themes.ColorSchemeIndex.Accent1);
		shaded.AddTransform(new ThemeColor2.ColorTransform(ThemeColor2.ColorTransform.TransformKind.Shade, 0.5f));
		this.lineIndex = 2;
		this.lineColor = shaded.ToValue();
		this.fillIndex = 1;
		this.fillColor = new ThemeColor2(SpreadsheetGear.Themes.ColorSchemeIndex.Accent1);
		this.effectIndex = 0;
		this.effectColor = new ThemeColor2(SpreadsheetGear.Themes.ColorSchemeIndex.Accent1);
		this.fontIndex = "minor";
		this.fontColor = new ThemeColor2(SpreadsheetGear.Themes.ColorSchemeIndex.Light1);
	}

	/// <summary>
	/// Writes the style's line and fill into the property table, resolved against the workbook's
	/// theme, for formats that keep no style.
	/// </summary>
	internal void ApplyTo(GradientStopHelpers.Item properties)
	{
		EvaluationContext book = properties.Palette();
		SpreadsheetGear.Themes.IColorScheme scheme = book != null ? book.ColorContext() : null;
		if (this.fillIndex > 0 && this.fillColor != null)
		{
			properties.SetValue(GradientStopHelpers.PropertyId.FillColor, GradientStopHelpers.FromColor(this.fillColor.ToColor(scheme)));
		}
		if (this.lineIndex > 0 && this.lineColor != null)
		{
			properties.SetValue(GradientStopHelpers.PropertyId.LineColor, GradientStopHelpers.FromColor(this.lineColor.ToColor(scheme)));
			properties.SetValue(GradientStopHelpers.PropertyId.LineWidth, LineWidths[Math.Min(this.lineIndex, LineWidths.Length) - 1]);
		}
	}

	/// <summary>
	/// Writes the style element: lnRef, fillRef, effectRef, each with its colour, then fontRef.
	/// </summary>
	internal void ᜀ(PartWriter writer)
	{
		writer.StartElement("xdr", "style");
		WriteReference(writer, "lnRef", this.lineIndex, this.lineColor);
		WriteReference(writer, "fillRef", this.fillIndex, this.fillColor);
		WriteReference(writer, "effectRef", this.effectIndex, this.effectColor);
		writer.StartElement("a", "fontRef");
		writer.WriteAttribute("idx", this.fontIndex ?? "minor");
		if (this.fontColor != null)
		{
			ThemeColor2.ColorXmlWriter.WriteColor(this.fontColor, writer);
		}
		writer.EndElement();
		writer.EndElement();
	}

	private static void WriteReference(PartWriter writer, string name, int index, ThemeColor2 color)
	{
		writer.StartElement("a", name);
		writer.WriteIntAttribute("idx", index);
		if (color != null)
		{
			ThemeColor2.ColorXmlWriter.WriteColor(color, writer);
		}
		writer.EndElement();
	}
}
