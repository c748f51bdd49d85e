using System;
using System.Drawing;

/// <summary>
/// A painter resource cached on a FontSpec: it remembers the scale it was made at, so a painter at
/// another zoom makes its own.
/// </summary>
internal abstract class FontResource
{
	private readonly double ownerScale;

	protected FontResource(double ownerScale)
	{
		this.ownerScale = ownerScale;
	}

	internal double GetOwnerScale()
	{
		return this.ownerScale;
	}

	internal abstract void Release();
}

/// <summary>
/// The GDI+ font of a FontSpec at a painter's scale: the twips size times the painter's base scale
/// gives points (200 twips at 100% zoom is 10 points).
/// </summary>
internal sealed class FontHandle : FontResource
{
	private Font font;
	private readonly double baseScale;

	internal FontHandle(GdiPainter painter, FontSpec spec) : base(painter.BaseScale())
	{
		this.baseScale = painter.BaseScale();
		FontStyle style = FontStyle.Regular;
		if (spec.ᜍ())
		{
			style |= FontStyle.Bold;
		}
		if (spec.ᜑ())
		{
			style |= FontStyle.Italic;
		}
		if (spec.hsj())
		{
			style |= FontStyle.Strikeout;
		}
		if (spec.hsn() != SpreadsheetGear.UnderlineStyle.None)
		{
			style |= FontStyle.Underline;
		}
		this.font = Create(spec.FontName(), (float)(spec.FontSizeTwips() * this.baseScale), style, spec.ᜎ());
	}

	internal Font GetFont()
	{
		return this.font;
	}

	/// <summary>
	/// The line height in the painter's units (twips at 100% zoom): a 10 point font whose family
	/// spaces lines at 1.2 em gives 240.
	/// </summary>
	internal int GetHeight()
	{
		FontFamily family = this.font.FontFamily;
		double lineSpacing = this.font.SizeInPoints * family.GetLineSpacing(this.font.Style) / family.GetEmHeight(this.font.Style);
		return (int)Math.Ceiling(lineSpacing / this.baseScale);
	}

	internal override void Release()
	{
		if (this.font != null)
		{
			this.font.Dispose();
			this.font = null;
		}
	}

	/// <summary>
	/// A font of the named family, or of the generic sans serif family when that one is not
	/// installed; a style the family lacks falls back to the first one it has. Sizes below a
	/// hundredth of a point are raised to it, since GDI+ refuses them.
	/// </summary>
	internal static Font Create(string name, float size, FontStyle style, int charSet)
	{
		FontFamily family;
		try
		{
			family = new FontFamily(name);
		}
		catch (ArgumentException)
		{
			family = FontFamily.GenericSansSerif;
		}
		if (!family.IsStyleAvailable(style))
		{
			FontStyle[] fallbacks = { FontStyle.Regular, FontStyle.Bold, FontStyle.Italic, FontStyle.Bold | FontStyle.Italic };
			for (int i = 0; i < fallbacks.Length; i++)
			{
				FontStyle candidate = fallbacks[i] | (style & (FontStyle.Underline | FontStyle.Strikeout));
				if (family.IsStyleAvailable(candidate))
				{
					style = candidate;
					break;
				}
			}
		}
		return new Font(family, Math.Max(size, 0.01f), style, GraphicsUnit.Point, (byte)charSet);
	}
}
