using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using SpreadsheetGear.Shapes;

namespace SpreadsheetGear.Drawing
{
	public sealed partial class Image : ត
	{
		// Returns a Bitmap with Height and Width dimensions as returned by GetSize and a PixelFormat of Format32bppArgb that was
		// drawn by this Image instance.
		public Bitmap GetBitmap()
		{
			return GetBitmap(PixelFormat.Format32bppArgb);
		}

		// Returns a Bitmap with Height and Width dimensions as returned by GetSize and a specified pixelFormat that was
		// drawn by this Image instance.
		public Bitmap GetBitmap(PixelFormat pixelFormat)
		{
			Size size = GetSize();
			int width = size.Width;
			int height = size.Height;

			Bitmap bitmap = null;
			try
			{
				// Width and height come from GetSize, so Draw's size check passes for this
				// rectangle.
				bitmap = new Bitmap(width, height, pixelFormat);
				using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmap))
				{
					this.Draw(
						graphics,
						new Rectangle(0, 0, width, height));
				}

				return bitmap;
			}
			catch
			{
				// The bitmap is released on any failure so only a fully drawn bitmap ever reaches
				// the caller.
				if (bitmap != null)
					bitmap.Dispose();
				throw;
			}
		}

		public Size GetSize()
		{
			return GetSize(null);
		}

		public Size GetSize(System.Drawing.Graphics graphics)
		{
			// A null graphics makes Start build and own its own surface, which Finish then
			// disposes.
			this.Start(graphics);
			try
			{
				SizeModel drawingSize = this.GetSizeImpl();
				return ShapeGeometry.ToSize(drawingSize);
			}
			finally
			{
				this.Finish();
			}
		}

		public void Draw(System.Drawing.Graphics graphics, Rectangle destRect)
		{
			this.CheckLock();

			// The lock check runs before Start so a failure leaves no renderer state to undo.
			this.WorkbookSet.ᜑ();

			this.Start(graphics);
			try
			{
				CellBounds drawingDestRect = ShapeGeometry.ToRectModel(destRect);
				// Throws unless destRect is exactly the GetSize result; the drawing does not
				// scale.
				this.CheckSize(drawingDestRect);
				// Setting BackgroundBrush to null skips the fill and leaves the caller's surface
				// showing through.
				if (this.HasBackGroundBrush)
					graphics.FillRectangle(this.BackgroundBrush, destRect);

				this.Paint(drawingDestRect);
			}
			finally
			{
				this.Finish();
			}
		}

		public static System.Drawing.Image GetImage(IPictureFormat pictureFormat)
		{
			try
			{
				Stream imageStream = ColorIndexes.GetPictureStream(pictureFormat);
				// Any failure reading or decoding the picture yields null instead of an exception.
				if (imageStream != null)
					return System.Drawing.Image.FromStream(imageStream);
			}
			catch { } // eat any problems

			return null;
		}

		private Image()
		{
			this.Init();

			this.BackgroundBrush = System.Drawing.Brushes.White;
		}

		private void Start(System.Drawing.Graphics g)
		{
			PageSetupTarget worksheet = this.Worksheet;
			IWorksheetWindowInfo windowInfo = this.WindowInfo;
			int zoom = windowInfo.Zoom;
			bool displayFormulas = windowInfo.DisplayFormulas;

			this._graphicsCore = new GdiPainter();
			// A caller-supplied Graphics is borrowed, so IsDisposeCoreGraphics stays false and
			// Finish leaves it alone.
			if (g == null)
			{
				this._graphicsCore.ᜀ(worksheet, displayFormulas, zoom);
				this.IsDisposeCoreGraphics = true;
			}
			else
			{
				this._graphicsCore.RenderFromSource(worksheet, g, displayFormulas, zoom);
				this.IsDisposeCoreGraphics = false;
			}

			this._graphicsUI = new GraphicsContext();
			this._graphicsUI.ᜀ(this._graphicsCore.GetGraphics(), this._graphicsCore, this.IsPrinting, false, false);

			// The previous factory type is saved here so Finish can restore it, keeping each Start
			// and Finish pair balanced.
			this.StartShared(__nbc3f30c93993fced8834cbf4.Singleton);
		}

		public Image(IRange range)
			: this()
		{
			if (range == null)
				throw new ArgumentNullException("range");

			this._range = (PageSetupTarget.__n72e339a6c48df2d7f70e5ceb)range;
			this._range.GetFillGradient();
		}

		public Image(IShape shape)
			: this()
		{
			if (shape == null)
				throw new ArgumentNullException("shape");

			this._shape = (__n2ffec1612c576298edfa68bf.ShapeImpl)shape;
		}

		public Image(SpreadsheetGear.Charts.IChart chart)
			: this()
		{
			if (chart == null)
				throw new ArgumentNullException("chart");

			ឲ chartImpl = (ឲ)chart;
			this._shape = chartImpl.__nf49f21b85715087a7275ff65();
		}

		private bool HasBackGroundBrush
		{
			get
			{
				return this.BackgroundBrush != null;
			}
		}

		private TextMetrics GraphicsCore
		{
			get
			{
				return this._graphicsCore;
			}
		}

		private RenderTarget GraphicsUI
		{
			get
			{
				return this._graphicsUI;
			}
		}

		private PageSetupTarget.__n72e339a6c48df2d7f70e5ceb Range
		{
			get
			{
				return this._range;
			}
		}

		private ន RangeLayoutArea
		{
			get
			{
				return this._rangeLayoutArea;
			}
		}

		internal ផ RangePainter
		{
			get
			{
				return this._rangePainter;
			}
		}

		private __n2ffec1612c576298edfa68bf.ShapeImpl Shape
		{
			get
			{
				return this._shape;
			}
		}

		private PageSetupTarget.__n31947bfb9e0da96472aaac41 WindowInfo
		{
			get
			{
				return this.Worksheet.__nf49f21b85715087a7275ff65();
			}
		}

		private TextContent Workbook
		{
			get
			{
				return this.Worksheet.__n844e20388dd97f9e974f1348();
			}
		}

		private ᡷ WorkbookSet
		{
			get
			{
				return this.Worksheet.__n7e6de8310002e8a3b1672ab1();
			}
		}

		private PageSetupTarget Worksheet
		{
			get
			{
				// Exactly one of _range and _shape is set by the constructors, so a null Range
				// means a shape or chart image.
				if (this.Range == null)
					return this.Shape.ᠽ();

				return this.Range.__n8e460346e8391531988bbcb9();
			}
		}

		private void CheckLock()
		{
			this.WorkbookSet.__n01485efd6a05ab365aec7ee8();
		}

		private void CheckSize(CellBounds destRect)
		{
			SizeModel size = this.GetSizeImpl();
			if (size.ᜀ() != destRect.ᜂ() ||
				size.ᜁ() != destRect.ᜃ())
			{
				throw new ArgumentOutOfRangeException("Width and Height of destRect must match size returned by Image.GetSize()");
			}
		}

		private void StartShared(__nbc3f30c93993fced8834cbf4 factoryType)
		{
			this._factoryType = WorkbookSet.__nf49f21b85715087a7275ff65();
			this.WorkbookSet.ᜀ(factoryType);
		}

		private void Finish()
		{
			if (this._graphicsUI != null)
			{
				this._graphicsUI.Dispose();
				this._graphicsUI = null;
			}

			if (this._graphicsCore != null)
			{
				if (this.IsDisposeCoreGraphics)
					this._graphicsCore.Dispose2();

				this._graphicsCore = null;
			}

			// Restores the factory saved in StartShared even if painting threw.
			this.WorkbookSet.ᜀ(this._factoryType);
		}

		private int GetLineWidth(IShape shape)
		{
			int lineWidth = 1;
			ILineFormat lineFormat;
			if (Shape.HasChart)
				lineFormat = Shape.Chart.ChartArea.Format.Line;
			else
				lineFormat = Shape.Line;

			if (lineFormat.Visible)
			{
				double weight = lineFormat.Weight;
				lineWidth = GraphicsCore.ᜆ(weight);
				// A visible line that converts to zero pixels still counts as 1 so the border is
				// not lost.
				lineWidth = Math.Max(lineWidth, 1);
			}

			return lineWidth;
		}

		private SizeModel GetSizeImpl()
		{
			int width, height;
			if (this.Shape != null)
			{
				// Points are converted at 72 per inch, then by device resolution and zoom. At 96
				// dpi and 150% zoom, a 144 pt wide shape is 144 * 96/72 * 1.5 = 288 px, plus the
				// line width.
				double zoomFraction = (double)this.WindowInfo.Zoom / 100.0;
				width = (int)Math.Round(this.Shape.Width * (this.GraphicsUI.ᜟ() / 72.0) * zoomFraction);
				height = (int)Math.Round(this.Shape.Height * (this.GraphicsUI.ᜠ() / 72.0) * zoomFraction);

				int lineWidth = GetLineWidth(this.Shape);
				width += lineWidth;
				height += lineWidth;
			}
			else
			{
				// The extra pixel leaves room for the closing gridline or border on the far edge.
				width = this.Worksheet.ᜀ(this.GraphicsCore, this.Range.Column, this.Range.Column + this.Range.ColumnCount - 1) + 1;
				height = this.Worksheet.ᜂ(this.GraphicsCore, this.Range.Row, this.Range.Row + this.Range.RowCount - 1) + 1;
			}

			return new SizeModel(width, height);
		}

		private void Init()
		{
			this._rangePainter = new ផ(this);
			this._rangeLayoutArea = new ន();

			this.IsPrinting = true;

			this.IsShowTrialWatermark = true;
		}

		private void Paint(CellBounds destRect)
		{
			if (this.Shape != null)
			{
				ᝎ shapePainter = new ᝎ(this.Shape);
				// Subtract line width from destRect size to make things fit in destRect.
				CellBounds drawBounds = destRect;
				CellBounds drawRect = destRect;
				int lineWidth = GetLineWidth(this.Shape);
				// With an odd line width, such as 3, the rect shrinks by 1 and moves in by 1 on
				// each side, so the 3 px stroke centred on its edge stays inside destRect.
				int oddLineWidth = lineWidth % 2;
				int halfLineWidth = lineWidth / 2;
				drawRect.ᜂ(drawRect.ᜂ() - oddLineWidth);
				drawRect.ᜃ(drawRect.ᜃ() - oddLineWidth);
				drawRect.ᜁ(-halfLineWidth, -halfLineWidth);
				shapePainter.ᜀ(this.GraphicsUI, drawBounds, drawRect);
			}
			else
			{
				this.RangePainter.__n9ba8e90e2376b82eff7294a5().ᜀ(false);
				this.RangePainter.ᜀ(destRect, 0, 0, 0, 0);
				this.RangeLayoutArea.ᜐ();
				this.RangePainter.ᜅ().ᜀ(__n65fca5c24c56332dea9bb77d.All, ᝅ.All, ᜪ.All);
				this.RangePainter.ᜅ(this.GraphicsUI);
				if (!this.IsPrinting)
					this.RangePainter.ᜆ(this.GraphicsUI);
			}

			// Print Watermark if in Trial Mode
			if (this.IsShowTrialWatermark && WorkbookSet.IsTrial)
			{
				RenderState textFMT = new RenderState();
				textFMT.ᜀ(SpreadsheetGear.Color.FromArgb(0x7F7F7F7F));
				textFMT.ᜀ("Arial");
				textFMT.ᜀ(10F);
				textFMT.ᜏ(true);
				textFMT.ᜁ("SpreadsheetGear\r\nEvaluation");
				float lastFontSize = textFMT.ᜡ();
				// The font size moves 1 point at a time toward the largest size under 87.5% of the
				// width and height. If the text was too big after a grow step, it stops at the
				// smaller size. The loop also stops at 72 or 4 points.
				for (; ; )
				{
					float thisFontSize = textFMT.ᜡ();
					((ᜟ)textFMT).ᜁ(destRect);
					textFMT.ᜁ(this.GraphicsUI);
					int watermarkWidth = ((ᜟ)textFMT).__n65fca5c24c56332dea9bb77d();
					int watermarkHeight = ((ᜟ)textFMT).ᝌ();
					if (watermarkWidth >= destRect.ᜂ() * 0.875 ||
						watermarkHeight > destRect.ᜃ() * 0.875)
					{
						if (textFMT.ᜡ() > lastFontSize)
							break;
						textFMT.ᜀ(textFMT.ᜡ() - 1);
					}
					else
						textFMT.ᜀ(textFMT.ᜡ() + 1);

					if (textFMT.ᜡ() >= 72f ||
						textFMT.ᜡ() <= 4f)
						break;

					lastFontSize = thisFontSize;
				}

				((ᜟ)textFMT).ᜁ(destRect);
				textFMT.ᜁ(this.GraphicsUI);

				// center it
				((ᜟ)textFMT).ᜉ((destRect.ᜂ() - ((ᜟ)textFMT).__n65fca5c24c56332dea9bb77d()) / 2);
				((ᜟ)textFMT).ᜊ((destRect.ᜃ() - ((ᜟ)textFMT).ᝌ()) / 2);

				((__n7e6de8310002e8a3b1672ab1)textFMT).__n7f5433d6c98912a5900099a4(this.GraphicsUI);
			}

			// Runs after the watermark so the callback draws over everything else.
			if (this.AfterPaintAction != null)
				this.AfterPaintAction();
		}

		TextMetrics ត.ᜐ()
		{
			return this.GraphicsCore;
		}

		void ត.ᜑ()
		{
		}

		bool ត.ᜀ()
		{
			return this.WindowInfo.DisplayFormulas;
		}

		bool ត.ᜁ()
		{
			return this.WindowInfo.DisplayZeros;
		}

		int ត.ᜂ()
		{
			return this.Range.Column;
		}

		void ត.ᜀ(int value)
		{
			// Do nothing.
		}

		int ត.ᜃ()
		{
			return this.Range.Row;
		}

		void ត.ᜁ(int value)
		{
			// Do nothing.
		}

		bool ត.ᜄ()
		{
			return true;
		}

		int ត.ᜅ()
		{
			return this.Range.Column + this.Range.ColumnCount - 1;
		}

		int ត.ᜆ()
		{
			return this.Range.Row + this.Range.RowCount - 1;
		}

		int ត.ᜇ()
		{
			return this.Range.Column;
		}

		int ត.ᜈ()
		{
			return this.Range.Row;
		}

		bool ត.ᜉ()
		{
			return true;
		}

		ន ត.ᜊ()
		{
			return this.RangeLayoutArea;
		}

		ᝋ ត.ᜋ()
		{
			return null;
		}

		ល ត.ᜌ()
		{
			return null;
		}

		IWorksheet ត.ᜍ()
		{
			return this.Worksheet;
		}

		IWorksheetWindowInfo ត.ᜎ()
		{
			return this.WindowInfo;
		}

		int ត.ᜏ()
		{
			return this.WindowInfo.Zoom;
		}

		ᝇ ត.ᣝ(ᝁ.ᜀ shapesPainter, IShape shape)
		{
			return null;
		}

		ᝇ ត.ᣞ(ᝁ.ᜀ shapesPainter, IShape shape)
		{
			return null;
		}

		bool ត.ᜀ(IShape shape)
		{
			return false;
		}

		void ត.ᜀ(out SpreadsheetGear.Color color, out int colorIndex, out bool display)
		{
			IWorksheetWindowInfo windowInfo = this.WindowInfo;
			color = windowInfo.GridlineColor;
			colorIndex = windowInfo.GridlineColorIndex;
			display = windowInfo.DisplayGridlines;
		}
	}
}
