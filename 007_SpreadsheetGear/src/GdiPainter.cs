using System;
using SpreadsheetGear;
using SpreadsheetGear.Drawing;
using Drawing = System.Drawing;
using System.IO;
using SpreadsheetGear.Charts;
using WinForms = System.Windows.Forms;
using DG2 = System.Drawing.Drawing2D;
using Imaging = System.Drawing.Imaging;

/// <summary>
/// GDI+ implementation of <see cref="TextMetrics"/>.
/// </summary>
internal class GdiPainter : TextMetrics
{
	private Drawing.Graphics hdc;
	private Drawing.Bitmap _image;

	internal static readonly Drawing.StringFormat DefaultFormat;

	internal static readonly Drawing.StringFormat NoClipFormat;
	internal static readonly Drawing.StringFormat LineLimitFormat;

	static GdiPainter()
	{
		// Every format measures trailing spaces, so spaces at the end of a cell add to its width.
		DefaultFormat = new Drawing.StringFormat();
		DefaultFormat.FormatFlags = Drawing.StringFormatFlags.MeasureTrailingSpaces;
		// Used for single-character measuring, with no wrapping and no clipping to the layout box.
		NoClipFormat = new Drawing.StringFormat();
		NoClipFormat.FormatFlags = 
			Drawing.StringFormatFlags.
				MeasureTrailingSpaces |
				Drawing.StringFormatFlags.
				NoWrap |
				Drawing.StringFormatFlags.
				NoClip;
		// LineLimit counts only whole lines that fit in the bounded measurement.
		LineLimitFormat = new Drawing.StringFormat();
		LineLimitFormat.FormatFlags = Drawing.StringFormatFlags.
			MeasureTrailingSpaces | Drawing.StringFormatFlags.LineLimit;
	}

	internal Drawing.Graphics Surface
	{
		get { return this.hdc; }
	}

	/// <summary>
	/// Checks that the specified image kind is supported.
	/// </summary>
	/// <param name="type">Specifies the image kind.</param>
	internal override void ApplyFormatting(DrawingContainer.ImageKind type)
	{
		// Only PNG, JPEG and EMF are accepted; every other kind throws.
		switch (type)
		{
			case DrawingContainer.ImageKind.Png:
			case DrawingContainer.ImageKind.Jpeg:
			case DrawingContainer.ImageKind.Emf:
				break;
			default:
				throw new InvalidOperationException(
					"Unsupported image type: " + type.ToString());
		}
	}

	internal override ShapeData CreateLayout()
	{
		return new ShapeDataAdapter();
	}

	internal override void ReleaseLayout()
	{
		base.ReleaseLayout();
		// The graphics object is disposed only along with the bitmap made by ApplyWorkbookItem or
		// DrawSheet(sheet, ...).
		// One passed into DrawWithGraphics from outside stays owned by the caller.
		if (this._image != null)
		{
			_image.Dispose();
			_image = null;
			if (this.hdc != null)
			{
				this.hdc.Dispose();
				this.hdc = null;
			}
		}
	}

	/// <summary>
	/// Returns the ARGB value of the Color indicated by 
	/// <paramref name="knownColor"/>.
	/// </summary>
	internal override int GetColorIndex(SpreadsheetGear.Color.KnownColor knownColor)
	{
		return SpreadsheetGear.Drawing.Color.GetDrawingColor(knownColor).ToArgb();
	}

	/// <summary>
	/// Gets a <see cref="Drawing.Font"/> given a
	/// <see cref="FontSpec"/>.
	/// </summary>
	/// <param name="args"><see cref="FontSpec"/>.</param>
	/// <returns>A <see cref="Drawing.Font"/> corresponding to the given
	/// <see cref="FontSpec"/>.</returns>
	internal Drawing.Font GetFont(FontSpec args)
	{
		return this.GetFontHandle(args).GetFont();
	}

	/// <summary>
	/// Gets or creates a <see cref="FontHandle"/> with the properties
	/// specified by <paramref name="args"/>.
	/// </summary>
	/// <param name="args"><see cref="FontSpec"/>.</param>
	/// <returns>A <see cref="FontHandle"/> with the properties
	/// specified by <paramref name="args"/>.</returns>
	internal FontHandle GetFontHandle(FontSpec args)
	{
		FontResource resource = args.GetCachedResource();
		if (resource != null)
		{
			// A cached font is reused only when it is a FontHandle made at the current base scale;
			// otherwise it is released and replaced, so the FontSpec always ends up caching a
			// handle for this painter.
			if (resource.GetOwnerScale() == this.BaseScale() &&
				resource.GetType() == typeof(FontHandle))
			{
				return resource as FontHandle;
			}
			else
			{
				resource.Release();
				resource = null;
			}
		}
		FontHandle res = new FontHandle(this, args);
		args.SetCachedResource(res);
		return res;
	}

	/// <summary>
	/// Returns the height for the given font and 
	/// <see cref="ElementKind"/>.
	/// </summary>
	/// <param name="entityType">Specifies the element for which to get
	/// measurements.</param>
	/// <param name="args">Specifies the <see cref="FontSpec"/>.</param>
	/// <returns>The height for the given font and 
	/// <see cref="ElementKind"/>.</returns>
	internal override int GetTextWidth(ElementKind entityType, FontSpec args)
	{
		int height = this.GetFontHandle(args).GetHeight();
		// Titles add 20 and axis titles add 30 to the font height; every other element gets the
		// bare height.
		switch(entityType)
		{
			case ElementKind.Title:
				height += 20;
				break;
			case ElementKind.AxisTitle:
				height += 30;
				break;
		}
		return height;
	}

	internal override IImageHandle CreatePictureFill(SpreadsheetGear.Shapes.IPictureFormat args)
	{
		Drawing.Image image = SpreadsheetGear.Drawing.Image.GetImage(args);
		if (image == null)
			return null;
		return new ImageResource(image);
	}

	internal override bool TryReadImageBounds(byte[] data, out float x, out float y, out float width, out float height, out float dpiX, out float dpiY)
	{
		using (MemoryStream ms = new MemoryStream(data))
		{
			using (Imaging.Metafile meta = new Imaging.Metafile(ms))
			{
				// GetBounds takes the unit by ref, so the bounds are expressed in whatever unit
				// the metafile reports.
				Drawing.GraphicsUnit _units = Drawing.GraphicsUnit.Display;
				Drawing.RectangleF metaFrameInUnits = meta.GetBounds(ref _units);
				x = metaFrameInUnits.X;
				y = metaFrameInUnits.Y;
				width = metaFrameInUnits.Width;
				height = metaFrameInUnits.Height;
				dpiX = meta.HorizontalResolution;
				dpiY = meta.VerticalResolution;
			}
		}
		// Always returns true; data that is not a metafile makes the Metafile constructor throw.
		return true;
	}

	internal override GeometryHandle CreateShape()
	{
		return new PathBuilder(new DG2.GraphicsPath());
	}

	internal override GeometryHandle CreateAutoShape(SpreadsheetGear.Shapes.AutoShapeType AutoShapeType)
	{
		return new PathBuilder(ShapeGeometry.GetShapePath(AutoShapeType));
	}

	internal override GeometryHandle CreateAutoShapeOriented(SpreadsheetGear.Shapes.AutoShapeType type, bool min)
	{
		return new PathBuilder(ShapeGeometry.GetArcPath(type, min));
	}

	internal override GeometryHandle CreateShapeOfType(SpreadsheetGear.Shapes.ShapeType shapeType)
	{
		return new PathBuilder(ShapeGeometry.GetLinePath(shapeType));
	}

	internal override void GetPictureCrop(SpreadsheetGear.Shapes.IPictureFormat format, out float x, out float y, out float dpiX, out float dpiY)
	{
		Drawing.Image image = SpreadsheetGear.Drawing.Image.GetImage(format);
		if (image == null)
		{
			x = 0;
			y = 0;
			dpiX = 0;
			dpiY = 0;
			return;
		}
		// The image is disposed here; only its size and resolution are kept.
		using (image)
		{
			x = image.Width;
			y = image.Height;
			dpiX = image.HorizontalResolution;
			dpiY = image.VerticalResolution;
		}
	}

	internal override byte[] TransformImageBytes(byte[] data)
	{
		Drawing.Image image = Drawing.Image.FromStream(new MemoryStream(data));
		using (image)
		{
			BinaryBuffer ms = new BinaryBuffer();
			// Whatever format comes in, the bytes are re-encoded as PNG.
			image.Save(ms, Imaging.ImageFormat.Png);
			return ms.ToArray();
		}
	}

	internal override void ApplyPageSetup(IPageSetup pageSetup)
	{
		// Expects the worksheet's page setup; the settings come from the default printer.
		Worksheet2.PageSetupInternals psi = pageSetup as Worksheet2.PageSetupInternals;
		System.Drawing.Printing.PrintDocument pd = new System.Drawing.Printing.PrintDocument();
		using(pd)
		{
			System.Drawing.Printing.PageSettings pageSettings = pd.DefaultPageSettings;
			// Landscape maps to 0 and portrait to 1.
			psi.SetPageOrientation((SpreadsheetGear.PageOrientation)(pageSettings.Landscape ? 0 : 1));
			psi.PaperSizeValue = (SpreadsheetGear.PaperSize)pageSettings.PaperSize.Kind;
			System.Drawing.Printing.PrinterResolution pr = pageSettings.PrinterResolution;
			psi.HorizontalDpiValue = (ushort)pr.X;
			// The vertical resolution is written only when it differs from the horizontal one.
			if (pr.X != pr.Y)
				psi.VerticalDpiValue = (ushort)pr.Y;
		}
	}

	/// <summary>
	/// Returns the width of the widest of the first <paramref name="length"/>
	/// characters of <paramref name="text"/>, scaled by 1.5.
	/// </summary>
	/// <param name="text">The string to measure</param>
	/// <param name="length">The number of characters to measure</param>
	/// <param name="font">The <see cref="Drawing.Font"/> to use</param>
	/// <returns>The scaled width of the widest character</returns>
	internal double MeasureMaxCharWidth(string text, int length, Drawing.Font font)
	{
		double width = 0.0;
		// Reads text[i] for i below length, so length must not exceed text.Length.
		for (int i = 0; i < length; i++)
		{
			TextSize measurements = this.MeasureStringSafe(
				(text[i]).ToString(), font, 0, NoClipFormat);
			// Example: a widest glyph of 8 pixels gives 12.
			width = Math.Max(
				width, 
				(measurements.GetWidth() * 1.5));
		}
		return width;
	}

	/// <summary>
	/// Creates a one pixel surface and configures the measurements for it.
	/// </summary>
	internal override void ApplyWorkbookItem(EvaluationContext st, bool min, int ft1)
	{
		// A 1x1 bitmap is enough because the graphics object is used only for measuring, and it
		// supplies the screen DPI.
		_image = new Drawing.Bitmap(1, 1);
		Drawing.Graphics g = Drawing.Graphics.FromImage(_image);
		this.DrawWithGraphics(st, g, min, ft1);
	}

	internal void DrawWithGraphics(EvaluationContext st, Drawing.Graphics g, bool min, int ft1)
	{
		hdc = g;
		// Measuring uses the same rendering hint as drawing, so the measured sizes match what is
		// drawn.
		g.TextRenderingHint = Drawing.Text.TextRenderingHint.AntiAlias;

		// Configure takes the DPI of this surface, so sizes follow the device the graphics object
		// belongs to.
		this.Configure(st, min, ft1, UnitsPerInch(g, g.DpiX), UnitsPerInch(g, g.DpiY));
	}

	/// <summary>
	/// Page units of the surface to an inch: 72 on a surface drawn in points (see
	/// WorkbookPrintDocument), else its resolution.
	/// </summary>
	internal static float UnitsPerInch(Drawing.Graphics g, float dpi)
	{
		return g.PageUnit == Drawing.GraphicsUnit.Point ? 72f : dpi;
	}

	/// <summary>
	/// As DrawSheet, on a 1x1 bitmap of its own (for measuring at the screen's resolution).
	/// </summary>
	internal void DrawSheet(Worksheet2 data, bool min, int ft1)
	{
		_image = new Drawing.Bitmap(1, 1);
		this.DrawSheet(data, Drawing.Graphics.FromImage(_image), min, ft1);
	}

	internal void DrawSheet(Worksheet2 data, Drawing.Graphics g, bool min, int ft1)
	{
		// The surface must be set before the sheet reads metrics from this painter.
		this.DrawWithGraphics(data.get_Workbook(), g, min, ft1);
		data.ApplyMetrics(this);
	}

	/// <summary>
	/// Applies these measurements to the specified chart.
	/// </summary>
	/// <param name="c">The chart.</param>
	internal override void ApplyChart(IChart c)
	{
		new ChartPainter(c).Render(this);
	}

	/// <summary>
	/// Returns the width and height of the string.
	/// </summary>
	/// <param name="s">The string to measure.</param>
	/// <param name="r">The <see cref="FontSpec"/> to use.</param>
	/// <param name="width">The string width.</param>
	/// <param name="height">The string height.</param>
	internal override void MeasureText(ElementKind item, string s, FontSpec r, out double width, out double height)
	{
		TextSize m = this.MeasureString2(s, this.GetFont(r));
		width = m.GetWidth();
		height = m.GetHeight();
	}

	/// <summary>
	/// Returns the width and height of the string measured within
	/// the specified maximum width.
	/// </summary>
	/// <param name="s">The string to measure.</param>
	/// <param name="r">The <see cref="FontSpec"/> to use.</param>
	/// <param name="maxWidth">The maximum width to use during measurement.</param>
	/// <param name="width">The string width.</param>
	/// <param name="height">The string height.</param>
	internal override void MeasureTextAtWidth(ElementKind item, string s, FontSpec r, double maxWidth, out double width, out double height)
	{
		TextSize m = this.MeasureStringWithWidth(s, this.GetFont(r), maxWidth);
		width = m.GetWidth();
		height = m.GetHeight();
	}

	/// <summary>
	/// Measures rich text.
	/// </summary>
	/// <param name="item">The <see cref="ElementKind"/> to measure.</param>
	/// <param name="c">The font runs of the text.</param>
	/// <param name="s">The text to measure.</param>
	/// <param name="f">The cell state holding the font and rotation.</param>
	/// <param name="maxWidth">The maximum width.</param>
	/// <returns>The <see cref="TextSize"/> that represents the width
	/// and height of the rendered text.</returns>
	internal override TextSize MeasureRichText(ElementKind item, CharBuffer.NumberSection[] c, ref CharBuffer s, CellRecord f, double maxWidth)
	{
		TextSize m
			= TextSize.Empty;
		FontSpec font = f.GetFontSpec();
		int rotation = f.GetRotation();
		int nextColorIndex = 0;
		int previousPos = 0;
		int textLength = s.GetLength();
		while (previousPos < textLength)
		{
			// Each pass takes the text up to the start of the next font run, or the rest of the
			// text after the last run.
			int wrapLen =
				Math.Min((
					nextColorIndex < c.Length ? c[nextColorIndex].GetPosition(): textLength)- 
						previousPos, 
				textLength - previousPos);
			string itemText = s.GetText(previousPos, wrapLen);
			// A rotation of 255 stacks the characters vertically: widths take the maximum and
			// heights add up. In any other case segments sit side by side, so widths add up and
			// the height is the tallest one.
			if(rotation == 255)
			{
				double width, height;
				this.MeasureTextExtent(item, itemText, font, out width, out height);
				if (width > m.GetWidth())
				{
					m.SetWidth(width);
				}
				m.SetHeight(m.GetHeight() + height);
			}
			else
			{
				double width, height;
				this.MeasureTextAtWidth(item, itemText, font, maxWidth, out width, out height);
				m.SetWidth(m.GetWidth() + width);
				if (height > m.GetHeight())
				{
					m.SetHeight(height);
				}
			}

			previousPos += wrapLen;

			// The font for the next segment comes from the run just passed; the first segment uses
			// the cell font.
			if (nextColorIndex < c.Length)
				font = c[nextColorIndex].GetFontSpec();
			nextColorIndex++;

		}
		
		// Rotation is applied once to the combined size, not to each segment.
		this.ApplyRotation(rotation, ref m);
		return m;
	}

	internal override void ApplyLineStyle(CenterableCell fd)
	{
	}
	/// <summary>
	/// Returns the size of the string when its characters are stacked
	/// vertically.
	/// </summary>
	/// <param name="s">The string to measure.</param>
	/// <param name="r">The <see cref="FontSpec"/> to use.</param>
	/// <param name="width">The string width.</param>
	/// <param name="height">The string height.</param>
	internal override void MeasureTextExtent(ElementKind item, string s, FontSpec r, out double width, out double height)
	{
		// Each character takes one line height, so 4 characters at a 15-pixel font height give a
		// height of 60.
		int length = s.Length;
		Drawing.Font font = this.GetFont(r);
		width = this.MeasureMaxCharWidth(s, length, font);
		height = font.GetHeight(this.Surface) * length;
	}

	/// <summary>
	/// Makes the measurements given a <see cref="string"/> and a font.
	/// </summary>
	/// <param name="text">The <see cref="string"/> to measure.</param>
	/// <param name="font">The <see cref="Drawing.Font"/> to use to measure.
	/// </param>
	internal TextSize MeasureString2(string text, Drawing.Font font)
	{
		return this.MeasureStringWithWidth(text, font, 
			0.0);
	}

	/// <summary>
	/// Measures a string.
	/// </summary>
	/// <param name="text">The <see cref="string"/> to measure.</param>
	/// <param name="font">The <see cref="Drawing.Font"/> to use to measure.
	/// </param>
	/// <param name="maxWidth">The maximum width.</param>
	/// <returns>The <see cref="TextSize"/> that represents the width
	/// and height of the rendered text.</returns>
	internal TextSize MeasureStringWithWidth(string text, Drawing.Font font, double maxWidth)
	{
		return this.MeasureStringSafe(text, font, 
			maxWidth, DefaultFormat);
	}

	private static bool truncateLongText;

	/// <summary>
	/// Measures a string. Once measuring a string longer than 32000
	/// characters has failed, longer strings are truncated.
	/// </summary>
	/// <param name="text">The <see cref="string"/> to measure.</param>
	/// <param name="font">The <see cref="Drawing.Font"/> to use to measure.
	/// </param>
	/// <param name="maxWidth">The maximum width.</param>
	/// <param name="format">The <see cref="Drawing.StringFormat"/>
	/// to use.</param>
	/// <returns>The <see cref="TextSize"/> that represents the width
	/// and height of the rendered text.</returns>
	internal TextSize MeasureStringSafe(string text, Drawing.Font font, 
		double maxWidth, Drawing.StringFormat format)
	{
		// Retries at most once with the text cut to 32000 characters; after the first failure
		// every later string longer than that is cut before it is measured.
		for (;;)
		{
			try
			{
				if (!truncateLongText || text.Length <= 32000)
				{
					return ShapeGeometry.ToSizeModel(
						this.Surface.MeasureString(
							text,
							font,
							(int)maxWidth,
							format));
				}
			}
			catch
			{
				// A failure once truncation is already on is rethrown, so the loop cannot spin
				// forever.
				if (truncateLongText)
					throw;
			}
			// Reached only when measuring threw, or when earlier truncation applies to a long
			// string. The flag is static, so one failure affects every instance from then on.
			text = text.Substring(0, 32000);
			truncateLongText = true;
		}
	}

	/// <summary>
	/// Measures a string.
	/// </summary>
	/// <param name="text">The <see cref="string"/> to measure.</param>
	/// <param name="font">The <see cref="Drawing.Font"/> to use to measure.
	/// </param>
	/// <param name="width">The maximum width.</param>
	/// <param name="height">The maximum height.</param>
	/// <param name="format">The <see cref="Drawing.StringFormat"/>
	/// to use.</param>
	/// <param name="charsFit">The number of characters that fit</param>
	/// <param name="lineFill">The number of lines that fit.</param>
	/// <returns>The <see cref="TextSize"/> that represents the width
	/// and height of the rendered text.</returns>
	internal TextSize MeasureStringBounded(string text, Drawing.Font font, 
		double width, double height, Drawing.StringFormat format, 
		out int charsFit, out int lineFill)
	{
		Drawing.SizeF bounds = new Drawing.SizeF(
			(float)width, 
			(float)height);
		return ShapeGeometry.ToSizeModel(
			this.Surface.MeasureString(
				text,
				font,
				bounds,
				format,
				out charsFit,
				out lineFill));
	}

	internal override bool IsAutoSized()
	{
		return false;
	}

	/// <summary>
	/// Transforms the specified <see cref="GeometryHandle"/> to the
	/// specified bounds.
	/// </summary>
	/// <param name="path">The <see cref="GeometryHandle"/> to transform.</param>
	/// <param name="screenRect">The target bounds.</param>
	/// <param name="thickness">The line thickness.
	/// </param>
	/// <param name="fill">Whether to flip horizontally.</param>
	/// <param name="stroke">Whether to flip vertically.</param>
	internal override void ApplyShapeStyle(GeometryHandle path, CellBounds screenRect, float thickness, bool fill, bool stroke)
	{
		DG2.GraphicsPath gp = ShapeGeometry.ToPath(path);
		Drawing.Rectangle rect = ShapeGeometry.ToRectangle(screenRect);
		ShapeGeometry.TransformPath(gp, rect, thickness, fill, stroke);
	}

	private GeometryHandle ToGeometry(DG2.GraphicsPath path)
	{
		return new PathBuilder(path);
	}
}
/// <summary>
/// GDI+ <see cref="GeometryHandle"/> implementation.
/// </summary>
internal class PathBuilder : GeometryHandle
{
	private readonly DG2.GraphicsPath _gp;

	internal PathBuilder(DG2.GraphicsPath gp)
	{
		_gp = gp;
	}

	internal DG2.GraphicsPath NativePath
	{
		get { return _gp; }
	}

	internal override void AddPie2(int x, int y, int w, int h, float start, float sweep)
	{
		this.NativePath.AddPie(x, y, w, h, start, sweep);
	}

	internal override void AddPolygon2(IntPoint[] pts)
	{
		this.NativePath.AddPolygon(ShapeGeometry.ToPoints(pts));
	}

	internal override void AddRectangle2(CellBounds rect)
	{
		this.NativePath.AddRectangle(ShapeGeometry.ToRectangle(rect));
	}

	internal override void AddRectangleF(RectFModel rect)
	{
		this.NativePath.AddRectangle(ShapeGeometry.ToRectangleF(rect));
	}

	internal override void DisposePath()
	{
		this.NativePath.Dispose();
	}

	internal override RectFModel GetBounds2()
	{
		return ShapeGeometry.ToRectFModel(this.NativePath.GetBounds());
	}

	internal override bool IsPointVisible(int x, int y)
	{
		return this.NativePath.IsVisible(x, y);
	}

	internal override bool IsOutlineVisible2(int x, int y, int width)
	{
		// The pen width sets how far from the outline a point still counts as a hit.
		Drawing.Pen pen = new Drawing.Pen(
			Drawing.Color.Black,
			width);
		using (pen)
		{
			return this.NativePath.IsOutlineVisible(x, y, pen);
		}
	}

	internal override void ResetFill()
	{
		this.NativePath.Reset();
		// Reset puts the fill mode back to Alternate, so Winding has to be set again after it.
		this.NativePath.FillMode = DG2.FillMode.Winding;
	}
}
