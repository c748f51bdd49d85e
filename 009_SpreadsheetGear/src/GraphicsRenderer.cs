using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Drawing.Imaging;
using System.Drawing.Printing;

using SpreadsheetGear;
using SpreadsheetGear.Charts;
using SpreadsheetGear.Shapes;
using System.Drawing.Text;

internal partial class GraphicsRenderer : RendererBase
{
	/// <summary>
	/// Builds the three shared StringFormat objects once; every measurement on every instance
	/// reuses them, so they must not be changed per call.
	/// </summary>
	static GraphicsRenderer()
	{
		defaultFormat = new StringFormat();
		defaultFormat.FormatFlags = StringFormatFlags.MeasureTrailingSpaces;
		noWrapFormat = new StringFormat();
		// NoWrap and NoClip keep a run on one line, so a single character measures at its natural
		// width.
		noWrapFormat.FormatFlags = StringFormatFlags.MeasureTrailingSpaces | StringFormatFlags.NoWrap | StringFormatFlags.NoClip;
		lineLimitFormat = new StringFormat();
		lineLimitFormat.FormatFlags = StringFormatFlags.MeasureTrailingSpaces | StringFormatFlags.LineLimit;
	}

	internal Graphics GetGraphics()
	{
		return graphics;
	}

	internal override void ValidateImageKind(ImageKind A_0)
	{
		switch (A_0)
		{
			case ImageKind.Emf:
			case ImageKind.Jpeg:
			case ImageKind.Png:
				break;
			default:
				throw new InvalidOperationException("Unsupported image type: " + A_0);
		}
	}

	internal override ShadowSource CreateTransform()
	{
		return new MatrixTransform();
	}

	internal override void Dispose2()
	{
		base.Dispose2();
		if (bitmap != null)
		{
			bitmap.Dispose();
			bitmap = null;
			if (graphics != null)
			{
				graphics.Dispose();
				graphics = null;
			}
		}
	}

	internal override int GetColorArgb(SpreadsheetGear.Color.KnownColor A_0)
	{
		return SpreadsheetGear.Drawing.Color.GetDrawingColor(A_0).ToArgb();
	}

	internal Font GetFont(TextStyle A_0)
	{
		return GetFontHandle(A_0).GetFont();
	}

	internal CachedFont GetFontHandle(TextStyle A_0)
	{
		FontCacheEntry entry = A_0.GetFontCacheEntry();
		if (entry != null)
		{
			// An entry made by another cache owner or of another type is released and rebuilt, so
			// a font is only reused by the owner that made it.
			if (entry.GetOwner() != base.GetFontCacheOwner() || entry.GetType() != typeof(CachedFont))
			{
				entry.Release();
				entry = null;
			}
			else
				return entry as CachedFont;
		}
		CachedFont result = new CachedFont(this, A_0);
		// Stores the new font on the style so later calls with the same style get it back.
		A_0.SetFontCacheEntry(result);
		return result;
	}

	internal override int GetControlHeight(ShapeKind A_0, TextStyle A_1)
	{
		// Check boxes add 20 and option buttons add 30 to the font height; other kinds use the
		// font height alone.
		int num = GetFontHandle(A_1).GetHeight();
		switch (A_0)
		{
			case ShapeKind.CheckBox:
				num += 20;
				break;
			case ShapeKind.OptionButton:
				num += 30;
				break;
		}
		return num;
	}

	internal override BorderSource GetPictureImage(SpreadsheetGear.Shapes.IPictureFormat A_0)
	{
		Image image = SpreadsheetGear.Drawing.Image.GetImage(A_0);
		if (image == null) return null;
		return new PictureImage(image);
	}

	internal override bool GetMetafileBounds(byte[] A_0, out float A_1, out float A_2, out float A_3, out float A_4, out float A_5, out float A_6)
	{
		using (MemoryStream memoryStream = new MemoryStream(A_0))
		{
			using (Metafile metafile = new Metafile(memoryStream))
			{
				// GetBounds needs a unit passed by reference; Display is the unit asked for here.
				GraphicsUnit gu = GraphicsUnit.Display;
				System.Drawing.RectangleF rectangleF = metafile.GetBounds(ref gu);
				A_1 = rectangleF.X;
				A_2 = rectangleF.Y;
				A_3 = rectangleF.Width;
				A_4 = rectangleF.Height;
				A_5 = metafile.HorizontalResolution;
				A_6 = metafile.VerticalResolution;
			}
		}
		return true;
	}

	internal override IPathShape CreatePath()
	{
		return WrapPath(new GraphicsPath());
	}

	internal override IPathShape CreateAutoShapePath(AutoShapeType A_0)
	{
		return WrapPath(ShapeGeometryHelper.CreatePath(A_0));
	}

	internal override IPathShape CreateAutoShapePathWithOption(AutoShapeType A_0, bool A_1)
	{
		return WrapPath(ShapeGeometryHelper.CreatePath(A_0, A_1));
	}

	internal override IPathShape CreateShapeTypePath(ShapeType A_0)
	{
		return WrapPath(ShapeGeometryHelper.CreatePath(A_0));
	}

	internal override void GetPictureSize(SpreadsheetGear.Shapes.IPictureFormat A_0, out float A_1, out float A_2, out float A_3, out float A_4)
	{
		Image picture = SpreadsheetGear.Drawing.Image.GetImage(A_0);
		if (picture == null)
		{
			A_1 = A_2 = A_3 = A_4 = 0f;
			return;
		}
		// The image is disposed here, so callers get only the numbers and never the image.
		using (picture)
		{
			A_1 = (float)picture.Width;
			A_2 = (float)picture.Height;
			A_3 = picture.HorizontalResolution;
			A_4 = picture.VerticalResolution;
		}
	}

	internal override byte[] ConvertToPng(byte[] A_0)
	{
		MemoryStream s = new MemoryStream(A_0);
		Image src = Image.FromStream(s);
		using (src)
		{
			// The PNG bytes are copied out with ToArray before the source image is disposed.
			MemoryStream memStream = new MemoryImageStream();
			src.Save(memStream, ImageFormat.Png);
			return memStream.ToArray();
		}
	}

	internal override void ApplyPrinterSettings(IPageSetup A_0)
	{
		PageSetupDetails details = A_0 as PageSetupDetails;
		PrintDocument p = new PrintDocument();
		using (p)
		{
			PageSettings pageSettings = p.DefaultPageSettings;
			details.SetOrientation(pageSettings.Landscape ? PageOrientation.Landscape : PageOrientation.Portrait);
			details.PaperKind = pageSettings.PaperSize.Kind;
			PrinterResolution printerResolution = pageSettings.PrinterResolution;
			// Vertical DPI is only set when it differs from horizontal, so a square resolution
			// sets horizontal alone.
			details.HorizontalDpi = (ushort)printerResolution.X;
			if (printerResolution.X != printerResolution.Y)
				details.VerticalDpi = (ushort)printerResolution.Y;
		}
	}

	/// <summary>
	/// Takes the widest of the first A_1 characters, each measured alone without wrapping, times
	/// 1.5; widths of 10 and 12 give 18.
	/// </summary>
	internal double MeasureLineHeight(string A_0, int A_1, Font A_2)
	{
		double num = 0.0;
		for (int i = 0; i < A_1; i++)
			num = Math.Max(num, MeasureStringFormatted(A_0[i].ToString(), A_2, 0.0, noWrapFormat).GetWidth() * 1.5);
		return num;
	}

	internal override void InitializeMeasurement(TextContent A_0, bool A_1, int A_2)
	{
		// A 1x1 bitmap gives a Graphics for measuring only; Dispose2 frees it, and the Graphics
		// with it.
		bitmap = new Bitmap(1, 1);
		Graphics gr = Graphics.FromImage(bitmap);
		RenderWithGraphics(A_0, gr, A_1, A_2);
	}

	internal void RenderWithGraphics(TextContent A_0, Graphics A_1, bool A_2, int A_3)
	{
		graphics = A_1;
		// Anti-aliased text is set before Initialize, which reads the DPI of this Graphics.
		graphics.TextRenderingHint = TextRenderingHint.AntiAlias;
		base.Initialize(A_0, A_2, A_3, (double)A_1.DpiX, (double)A_1.DpiY);
	}

	internal void RenderFromSource(PageSetupTarget A_0, Graphics A_1, bool A_2, int A_3)
	{
		RenderWithGraphics(A_0.Content, A_1, A_2, A_3);
		A_0.Render(this);
	}

	internal override void RenderChart(IChart A_0)
	{
		new ChartRenderer(A_0).Render(this);
	}

	internal override void MeasureText(ShapeKind A_0, string A_1, TextStyle A_2, out double A_3, out double A_4)
	{
		TextMeasure measure = MeasureString2(A_1, GetFont(A_2));
		A_3 = measure.GetWidth();
		A_4 = measure.GetHeight();
	}

	internal override void MeasureTextWithWidth(ShapeKind A_0, string A_1, TextStyle A_2, double A_3, out double A_4, out double A_5)
	{
		TextMeasure measure = MeasureStringWithWidth(A_1, GetFont(A_2), A_3);
		A_4 = measure.GetWidth();
		A_5 = measure.GetHeight();
	}

	internal override TextMeasure LayoutText(ShapeKind A_0, TextRunPart[] A_1, ref TextRun A_2, LayoutOptions A_3, double A_4)
	{
		TextMeasure measure = TextMeasure.Empty;
		TextStyle style = A_3.GetTextStyle();
		int rotation = A_3.GetRotation();
		int num = 0;
		int num2 = 0;
		int length = A_2.GetLength();
		while (num2 < length)
		{
			int num3 = Math.Min(((num < A_1.Length) ? A_1[num].GetStart() : length) - num2, length - num2);
			string text = A_2.GetText(num2, num3);
			// Rotation 255 stacks text vertically: runs add their heights and the widest run sets
			// the width. Other rotations add widths and the tallest run sets the height.
			if (rotation == 255)
			{
				MeasureTextHeight(A_0, text, style, out var width, out var height);
				if (width > measure.GetWidth())
					measure.SetWidth(width);
				measure.SetHeight(measure.GetHeight() + height);
			}
			else
			{
				MeasureTextWithWidth(A_0, text, style, A_4, out var width, out var height);
				measure.SetWidth(measure.GetWidth() + width);
				if (height > measure.GetHeight())
					measure.SetHeight(height);
			}
			num2 += num3;
			if (num < A_1.Length)
				style = A_1[num].GetTextStyle();
			num += 1;
		}
		// Rotation is applied once to the total, after all runs are measured.
		base.ApplyRotation(rotation, ref measure);
		return measure;
	}

	internal override void ClearState(RenderState A_0)
	{
	}

	internal override void MeasureTextHeight(ShapeKind A_0, string A_1, TextStyle A_2, out double A_3, out double A_4)
	{
		int length = A_1.Length;
		Font font = GetFont(A_2);
		A_3 = MeasureLineHeight(A_1, length, font);
		// Stacked text is one line per character, so the height is the font line height times the
		// character count.
		A_4 = (double)(font.GetHeight(GetGraphics()) * length);
	}

	internal TextMeasure MeasureString2(string A_0, Font A_1)
	{
		return MeasureStringWithWidth(A_0, A_1, 0.0);
	}

	internal TextMeasure MeasureStringWithWidth(string A_0, Font A_1, double A_2)
	{
		return MeasureStringFormatted(A_0, A_1, A_2, defaultFormat);
	}

	internal TextMeasure MeasureStringFormatted(string A_0, Font A_1, double A_2, StringFormat A_3)
	{
		while (true)
		{
			try
			{
				// After one truncation, longer strings are cut to 32000 characters before
				// measuring; if a measurement fails, the string is cut and measured again once,
				// and a second failure is rethrown.
				if (!textTruncated || A_0.Length <= 32000)
					return ShapeGeometryHelper.ToTextMeasure(GetGraphics().MeasureString(A_0, A_1, (int)A_2, A_3));
			}
			catch
			{
				if (textTruncated)
					throw;
			}
			A_0 = A_0.Substring(0, 32000);
			textTruncated = true;
		}
	}

	internal TextMeasure MeasureStringBounded(string A_0, Font A_1, double A_2, double A_3, StringFormat A_4, out int A_5, out int A_6)
	{
		// The two out values return the characters fitted and the lines filled within the given
		// size.
		return ShapeGeometryHelper.ToTextMeasure(GetGraphics().MeasureString(A_0, A_1, new SizeF((float)A_2, (float)A_3), A_4, out A_5, out A_6));
	}

	internal override bool IsSupported()
	{
		return false;
	}

	internal override void DrawShapeOutline(IPathShape A_0, ShapeRectangle A_1, float A_2, bool A_3, bool A_4)
	{
		GraphicsPath path = ShapeGeometryHelper.ToGraphicsPath(A_0);
		Rectangle source = ShapeGeometryHelper.ToRectangle(A_1);
		ShapeGeometryHelper.DrawOutline(path, source, A_2, A_3, A_4);
	}

	private IPathShape WrapPath(GraphicsPath A_0)
	{
		return new PathShape(A_0);
	}
}
