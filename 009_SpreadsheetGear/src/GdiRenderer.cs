/*
 * Implements GeometryContext's measuring, path and picture hooks with System.Drawing. A Graphics
 * must be attached before text is measured. BeginDrawing attaches one drawn on a private 1x1
 * bitmap, while DrawWithGraphics and DrawOnto attach a Graphics supplied by the caller. Each
 * passes that Graphics' DPI to the base BeginDrawing. Text measurement funnels into
 * MeasureTextFormatted, which calls Graphics.MeasureString with one of three shared StringFormats.
 * Fonts come from CachedFont objects kept on each FillMode2 style. The metafile, PNG and
 * page-setup helpers do not touch the attached Graphics.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Drawing.Text;
using System.IO;
using SpreadsheetGear.Charts;
using SpreadsheetGear.Shapes;

class GdiRenderer : GeometryContext
{
	internal Graphics Graphics
	{ 
		get { return this.graphics; }
	}

	/// <summary>
	/// Accepts only the five raster types listed; any other enum value throws
	/// InvalidOperationException.
	/// </summary>
	override internal void ValidateImageType(ImageDefinitions.ImageType image)
	{
		switch (image)
		{
			case ImageDefinitions.ImageType.Bmp:
			case ImageDefinitions.ImageType.Gif:
			case ImageDefinitions.ImageType.Jpeg:
			case ImageDefinitions.ImageType.Png:
			case ImageDefinitions.ImageType.Tiff:
				break;
			default: 
				throw new InvalidOperationException("Unsupported image type: " + image);
		}
	}

	override internal ITransform CreateTransform()
	{
		return new TransformMatrix();
	}

	/// <summary>
	/// The Graphics is disposed only when the bitmap from BeginDrawing exists, so a Graphics
	/// supplied to DrawWithGraphics alone is left to its caller.
	/// </summary>
	override internal void Release()
	{
		base.Release();
		if (this.memoryGraphicsBitmap != null)
		{
			this.memoryGraphicsBitmap.Dispose();
			this.memoryGraphicsBitmap = null;
			if (this.graphics != null)
			{
				this.graphics.Dispose();
				this.graphics = null;
			}
		}
	}

	override internal int GetArgbColor(SpreadsheetGear.Color.KnownColor knownColor)
	{
		return SpreadsheetGear.Drawing.Color.GetDrawingColor(knownColor).ToArgb();
	}

	internal Font GetFont(FillMode2 style)
	{
		return GetCachedFont(style).Font;
	}

	/// <summary>
	/// Reuses the style's cached object only when it has the same owner as this renderer and is
	/// exactly a CachedFont. Any other cached object is released and replaced, so after the call
	/// the style holds a CachedFont created by this renderer.
	/// </summary>
	internal CachedFont GetCachedFont(FillMode2 style)
	{
		ICachedObject font = style.GetCachedObject();
		if (font != null)
		{
			if (font.GetOwner() == base.GetOwner() && font.GetType() == typeof(CachedFont))
				return font as CachedFont;
			font.Release();
			font = null;
		}
		CachedFont cachedFont = new CachedFont(this, style);
		style.SetCachedObject(cachedFont);
		return cachedFont;
	}

	/// <summary>
	/// Adds fixed padding to the font's line spacing: a spacing of 100 becomes 130 for a list box
	/// and 120 for a drop-down; other kinds keep 100.
	/// </summary>
	override internal int GetSpacing(ObjectKind objectKind, FillMode2 style)
	{
		int lineSpacing = GetCachedFont(style).GetLineSpacing();

		switch (objectKind)
		{
			case ObjectKind.ListBox:
				lineSpacing += 30;
				break;
			case ObjectKind.DropDown:
				lineSpacing += 20;
				break;
		}
		return lineSpacing;
	}

	override internal FillFormatSource LoadPicture(SpreadsheetGear.Shapes.IPictureFormat picture)
	{
		System.Drawing.Image image = SpreadsheetGear.Drawing.Image.GetImage(picture);
		if (image == null)
			return null;
		return new PictureData(image);
	}

	/// <summary>
	/// GetBounds reports its unit through the ref argument, and that unit is not checked here. The
	/// method returns true whenever the metafile loads.
	/// </summary>
	override internal bool GetMetafileBounds(byte[] imageData, 
		out float x, out float y, out float width, out float height,
		out float horzRes, out float vertRes)
	{
		using (MemoryStream stream = new MemoryStream(imageData))
		using (Metafile metafile = new Metafile(stream))
		{
			GraphicsUnit graphicsUnit = GraphicsUnit.Display;
			RectangleF bounds = metafile.GetBounds(ref graphicsUnit);
			x = bounds.X;
			y = bounds.Y;
			width = bounds.Width;
			height = bounds.Height;
			horzRes = metafile.HorizontalResolution;
			vertRes = metafile.VerticalResolution;
		}
		return true;
	}

	override internal IPath CreatePath()
	{
		return CreatePath(new System.Drawing.Drawing2D.GraphicsPath());
	}

	override internal IPath CreateAutoShapePath(AutoShapeType autoShapeType)
	{
		return CreatePath(GraphicsConverter.CreateShapePath(autoShapeType));
	}

	override internal IPath CreateAutoShapePathWithFlag(AutoShapeType autoShapeType, bool bDistribute)
	{
		return CreatePath(GraphicsConverter.CreatePieOrArcPath(autoShapeType, bDistribute));
	}

	override internal IPath CreateShapePath(ShapeType shapeType)
	{
		return CreatePath(GraphicsConverter.CreateLinePath(shapeType));
	}

	override internal void GetPictureSize(IPictureFormat picture, out float width, out float height, out float horzRes, out float vertRes)
	{
		System.Drawing.Image image = SpreadsheetGear.Drawing.Image.GetImage(picture);
		if (image == null)
		{
			// With no image, all four outputs are zero.
			width = height = horzRes = vertRes = 0;
			return;
		}
		// The image is disposed here, so GetImage must hand over a new image each call.
		using (image)
		{
			width = image.Width;
			height = image.Height;
			horzRes = image.HorizontalResolution;
			vertRes = image.VerticalResolution;
		}
	}

	/// <summary>
	/// Decodes any format Image.FromStream accepts and re-encodes it as PNG.
	/// </summary>
	override internal byte[] ConvertToPng(byte[] bytes)
	{
		System.Drawing.Image image = System.Drawing.Image.FromStream(new MemoryStream(bytes));
		using (image)
		{
			ByteBuffer stream = new ByteBuffer();
			image.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
			return stream.ToArray();
		}
	}

	/// <summary>
	/// pageSetup must be a ContentHolder.PageSetupInfo. The orientation, paper kind and resolution
	/// are copied from the default printer's page settings. The vertical resolution is written only
	/// when it differs from the horizontal one.
	/// </summary>
	override internal void ApplyPageSetup(SpreadsheetGear.IPageSetup pageSetup)
	{
		ContentHolder.PageSetupInfo gdiPageSetup = pageSetup as ContentHolder.PageSetupInfo;
		using (PrintDocument printDocument = new PrintDocument())
		{
			PageSettings pageSettings = printDocument.DefaultPageSettings;
			gdiPageSetup.SetOrientation(pageSettings.Landscape ? SpreadsheetGear.PageOrientation.Landscape : SpreadsheetGear.PageOrientation.Portrait);
			gdiPageSetup.PaperKind = pageSettings.PaperSize.Kind;
			PrinterResolution printerResolution = pageSettings.PrinterResolution;
			gdiPageSetup.HorizontalResolution = (ushort)printerResolution.X;
			if (printerResolution.X != printerResolution.Y)
				gdiPageSetup.VerticalResolution = (ushort)printerResolution.Y;
		}
	}

	/// <summary>
	/// Returns the widest single character times 1.5, e.g. a widest glyph of 8 gives 12. The
	/// first count characters are measured one by one without wrapping, so count
	/// must not exceed the string length.
	/// </summary>
	internal double MeasureMaxCharWidth(string stringValue, int count, Font font)
	{
		double maxTop = 0;
		for (int i = 0; i < count; i++)
		{
			SizeFWrapper measurements = MeasureTextFormatted(stringValue[i].ToString(), font, 0, NoWrapFormat);
			maxTop = Math.Max(maxTop, measurements.Width * 1.5);
		}
		return maxTop;
	}

	/// <summary>
	/// The 1x1 bitmap exists only to provide a Graphics, whose DPI becomes the base resolution.
	/// Release disposes both.
	/// </summary>
	override internal void BeginDrawing(RenderSurface streamBuffer, bool antialias, int zoom)
	{
		this.memoryGraphicsBitmap = new System.Drawing.Bitmap(1, 1);
		Graphics graphics = Graphics.FromImage(memoryGraphicsBitmap);
		DrawWithGraphics(streamBuffer, graphics, antialias, zoom);
	}

	internal void DrawWithGraphics(RenderSurface streamBuffer, Graphics graphics, bool antialias, int zoom)
	{
		this.graphics = graphics;
		// Text is always antialiased here; the antialias argument only reaches the base class.
		this.graphics.TextRenderingHint = TextRenderingHint.AntiAlias;
		
		base.BeginDrawing(streamBuffer, antialias, zoom, (double)graphics.DpiX, (double)graphics.DpiY);
	}

	internal void DrawOnto(ContentHolder page, Graphics graphics, bool antialias, int zoom)
	{
		// page must be a TextBoxHolder. The page's context is set only after base drawing has
		// begun.
		DrawWithGraphics(((TextBoxHolder)page).Surface, graphics, antialias, zoom);
		page.SetContext(this);
	}

	override internal void DrawChart(SpreadsheetGear.Charts.IChart chart)
	{
		new ChartUIFactory(chart).Draw(this);
	}

	override internal void GetTextSize(ObjectKind format, string stringValue, FillMode2 style, out double width, out double height)
	{
		SizeFWrapper measurements = MeasureText(stringValue, GetFont(style));
		width  = measurements.Width;
		height = measurements.Height;
	}

	override internal void GetTextSizeWithWidth(ObjectKind format, string stringValue, FillMode2 style, double stringValueMinimizedWidth, out double estimatedWidth, out double estimatedHeight)
	{
		SizeFWrapper measurements = MeasureTextWithWidth(stringValue, GetFont(style), stringValueMinimizedWidth);
		estimatedWidth  = measurements.Width;
		estimatedHeight = measurements.Height;
	}

	/// <summary>
	/// Measures the string chunk by chunk, each chunk running up to the next style-run start. The
	/// first chunk uses runFormat's style, and each later chunk uses the style of the run at its
	/// start. With rotation 255, chunks are measured with MeasureTextBounds and stacked: widths
	/// take the maximum and heights add up. Otherwise chunks sit side by side: widths add up and
	/// heights take the maximum. Example: length 10 with one run at 4 measures 0–4, then 4–10 in
	/// that run's style. Run starts must not decrease. A run at 0 yields an empty first chunk. An
	/// empty string returns Empty before rotation.
	/// </summary>
	override internal SizeFWrapper MeasureFormattedText(ObjectKind format, CappedStringBuilder.Segment[] styleRuns, ref CappedStringBuilder stringValue, RunFormat runFormat, double stringValueMinimizedWidth)
	{
		SizeFWrapper estimatedMeasurements = SizeFWrapper.Empty;
		FillMode2 currentStyle = runFormat.GetStyle();
		int rotation = runFormat.GetRotation();
		int currentStyleIndex = 0;
		int endIndex = 0;
		int stringLength = stringValue.GetLength();
		while (endIndex < stringLength)
		{
			// Each chunk runs up to the start of the next style run, or to the end of the string
			// once no style runs remain.
			int nextIndex = Math.Min((currentStyleIndex < styleRuns.Length ? styleRuns[currentStyleIndex].GetStart() : stringLength) - endIndex, stringLength - endIndex);
			string text = stringValue.Substring(endIndex, nextIndex);
			if (rotation == 255)
			{
				double width, height;
				MeasureTextBounds(format, text, currentStyle, out width, out height);
				if (width > estimatedMeasurements.Width)
					estimatedMeasurements.Width = width;
				estimatedMeasurements.Height += height;
			}
			else
			{
				double width, height;
				GetTextSizeWithWidth(format, text, currentStyle, stringValueMinimizedWidth, out width, out height);
				estimatedMeasurements.Width += width;
				if (height > estimatedMeasurements.Height)
					estimatedMeasurements.Height = height;
			}
			endIndex += nextIndex;
			// The style switches to the next run's style while style runs remain.
			if (currentStyleIndex < styleRuns.Length)
				currentStyle = styleRuns[currentStyleIndex].GetStyle();
			currentStyleIndex++;
		}
		base.ApplyRotation((double)rotation, ref estimatedMeasurements);
		return estimatedMeasurements;
	}

	override internal void ApplyStyle(ICellData cellData)
	{
	}

	/// <summary>
	/// Treats the text as one character per line. The width is the widest character from
	/// MeasureMaxCharWidth, and the height is the font height times the length, so 3 characters at
	/// 15 give 45.
	/// </summary>
	override internal void MeasureTextBounds(ObjectKind format, string stringValue, FillMode2 style, out double width, out double height)
	{
		int length = stringValue.Length;
		Font font = GetFont(style);
		width = MeasureMaxCharWidth(stringValue, length, font);
		height = font.GetHeight(Graphics) * length;
	}

	internal SizeFWrapper MeasureText(string stringValue, Font font)
	{
		return MeasureTextWithWidth(stringValue, font, 0);
	}

	/// <summary>
	/// TrailingSpaceFormat makes trailing spaces count toward the width.
	/// </summary>
	internal SizeFWrapper MeasureTextWithWidth(string stringValue, Font font, double stringValueMinimizedWidth)
	{
		return MeasureTextFormatted(stringValue, font, stringValueMinimizedWidth, TrailingSpaceFormat);
	}

	/// <summary>
	/// The layout width is truncated to int, so 99.7 becomes 99. The first MeasureString failure on
	/// a long string cuts it to its first 32000 characters, sets the static flag and retries. Once
	/// the flag is set, strings over 32000 characters are cut before any attempt. A later exception
	/// is rethrown. Example: a 40000-character string that throws is measured again as 32000
	/// characters.
	/// </summary>
	internal SizeFWrapper MeasureTextFormatted(string stringValue, Font font, double stringValueMinimizedWidth, StringFormat stringFormat)
	{
		SizeFWrapper measurements;
		
		for (;;)
		{
			try
			{
				if (isMeasureStringFailedForLongString == false || (stringValue.Length <= 32000))
				{
					measurements = GraphicsConverter.ToSizeSource(graphics.MeasureString(stringValue, font, (int)stringValueMinimizedWidth, stringFormat));
					break;
				}
			}
			catch
			{
				if (isMeasureStringFailedForLongString)
					throw;
			}
			stringValue = stringValue.Substring(0, 32000);
			isMeasureStringFailedForLongString = true;
		}
		return measurements;
	}

	/// <summary>
	/// Reports how many characters and lines fit in the box. Unlike MeasureTextFormatted, it has no
	/// long-string retry.
	/// </summary>
	internal SizeFWrapper MeasureTextBox(string stringValue, Font font, double maxWidth, double maxHeight, StringFormat stringFormat,
		out int charactersFitted, out int linesFilled)
	{
		SizeF maxDimensions = new SizeF((float)maxWidth, (float)maxHeight);
		return GraphicsConverter.ToSizeSource(
			graphics.MeasureString(stringValue, font, maxDimensions, stringFormat, out charactersFitted, out linesFilled));
	}

	override internal bool IsCompressed { get { return false; } }

	/// <summary>
	/// Only hands the path's GraphicsPath, the bounds converted from fillColor, the angle and the
	/// flip flags to GraphicsConverter.TransformPath. Nothing is drawn onto graphics here.
	/// </summary>
	override internal void DrawPathInRect(IPath graphicsPath, ClipRegion fillColor, float angle, bool invertFlipH, bool invertFlipV)
	{
		System.Drawing.Drawing2D.GraphicsPath gdiGraphicsPath = GraphicsConverter.GetGraphicsPath(graphicsPath);
		Rectangle gdiBounds = GraphicsConverter.ToRectangle(fillColor);
		GraphicsConverter.TransformPath(gdiGraphicsPath, gdiBounds, angle, invertFlipH, invertFlipV);
	}

	private IPath CreatePath(System.Drawing.Drawing2D.GraphicsPath gdiGraphicsPath)
	{
		return new PathShape(gdiGraphicsPath);
	}

	System.Drawing.Graphics graphics;
	System.Drawing.Bitmap memoryGraphicsBitmap;
	/// <summary>
	/// The StringFormat objects are shared by every instance and are never disposed, so callers
	/// must not change their flags.
	/// </summary>
	internal static readonly StringFormat TrailingSpaceFormat;
	internal static readonly StringFormat NoWrapFormat;
	internal static readonly StringFormat LineLimitFormat;
	
	/// <summary>
	/// NoWrapFormat also disables wrapping and clipping, for single-character measuring.
	/// LineLimitFormat lays out only whole lines.
	/// </summary>
	static GdiRenderer()
	{
		TrailingSpaceFormat = new StringFormat();
		TrailingSpaceFormat.FormatFlags = StringFormatFlags.MeasureTrailingSpaces;

		NoWrapFormat = new StringFormat();
		NoWrapFormat.FormatFlags = StringFormatFlags.MeasureTrailingSpaces | StringFormatFlags.NoWrap | StringFormatFlags.NoClip;

		LineLimitFormat = new StringFormat();
		LineLimitFormat.FormatFlags = StringFormatFlags.MeasureTrailingSpaces | StringFormatFlags.LineLimit;

	}
	/// <summary>
	/// Static, so a failure in any instance makes every later measurement in the process cut long
	/// strings up front.
	/// </summary>
	private static bool isMeasureStringFailedForLongString;
}
