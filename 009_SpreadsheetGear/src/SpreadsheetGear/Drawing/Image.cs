/*
 * Renders a worksheet range, a shape, or a chart through its shape into a caller's GDI+ Graphics
 * or into a new Bitmap. Each public sizing or drawing call is bracketed by Start and Finish: Start
 * creates the painter and graphics context and swaps in a renderer factory, and Finish disposes
 * them and restores the saved factory. Size comes from the shape's point size scaled by zoom plus
 * its outline width, or from the range's column widths and row heights. Draw accepts only a target
 * of exactly that size. The class also acts as the IPaneHost for range printing, exposing the
 * range as a fixed view with no selection or shapes.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using SpreadsheetGear.Shapes;

namespace SpreadsheetGear.Drawing
{
	public sealed partial class Image : IPaneHost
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
			// Any failure while creating or drawing disposes the partial bitmap and rethrows it;
			// on success the caller owns the returned bitmap and must dispose it.
			try
			{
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
			// Start must run first because GetSizeImpl reads GraphicsUI and GraphicsCore, which
			// exist only until Finish; the finally block restores the renderer factory even when
			// sizing throws.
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
			// Drawing requires the workbook set lock to be held, and deferred actions run before
			// Start so that pending work is applied before anything is painted.
			this.CheckLock();

			this.WorkbookSet.RunDeferredActions();

			this.Start(graphics);
			try
			{
				CellBounds drawingDestRect = ShapeGeometry.ToRectModel(destRect);
				// Throws unless destRect matches GetSize exactly; the background, white by
				// default, is then filled beneath the content.
				this.CheckSize(drawingDestRect);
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
				if (imageStream != null)
					return System.Drawing.Image.FromStream(imageStream);
			}
			catch { } // eat any problems

			return null;
		}

		private Image()
		{
			// Init sets IsPrinting and IsShowTrialWatermark to true and creates the pane painter
			// and the layout cache used for ranges.
			this.Init();

			this.BackgroundBrush = System.Drawing.Brushes.White;
		}

		private void Start(System.Drawing.Graphics g)
		{
			Worksheet2 worksheet = this.Worksheet;
			IWorksheetWindowInfo windowInfo = this.WindowInfo;
			int zoom = windowInfo.Zoom;
			bool displayFormulas = windowInfo.DisplayFormulas;

			// Without a caller Graphics, the painter uses the DrawSheet overload that takes none
			// and is marked for ReleaseLayout in Finish; a caller's Graphics is left for the
			// caller to manage.
			this._graphicsCore = new GdiPainter();
			if (g == null)
			{
				this._graphicsCore.DrawSheet(worksheet, displayFormulas, zoom);
				this.IsDisposeCoreGraphics = true;
			}
			else
			{
				this._graphicsCore.DrawSheet(worksheet, g, displayFormulas, zoom);
				this.IsDisposeCoreGraphics = false;
			}

			this._graphicsUI = new GraphicsContext();
			this._graphicsUI.Update(this._graphicsCore.Surface, this._graphicsCore, this.IsPrinting, false, false);

			// StartShared records the current renderer factory in _factoryType before installing
			// the new one, and Finish puts the recorded one back.
			this.StartShared(ShapeView.ᜀ(AlignmentKind.Option0, null));
		}

		public Image(IRange range)
			: this()
		{
			if (range == null)
				throw new ArgumentNullException("range");

			// Only the library's own range type is accepted; any other IRange implementation fails
			// this cast.
			this._range = (Worksheet2.RangeImpl)range;
			this._range.GetWorksheet2().EnsureLock();
		}

		public Image(IShape shape)
			: this()
		{
			if (shape == null)
				throw new ArgumentNullException("shape");

			this._shape = (DrawingContainer.ShapeImpl)shape;
		}

		public Image(SpreadsheetGear.Charts.IChart chart)
			: this()
		{
			if (chart == null)
				throw new ArgumentNullException("chart");

			// A chart is drawn through its containing shape, so it follows the same sizing and
			// painting path as a shape, and _range stays null.
			AxisSettings chartImpl = (AxisSettings)chart;
			this._shape = chartImpl.GetShape();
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

		private GraphicsContext GraphicsUI
		{
			get
			{
				return this._graphicsUI;
			}
		}

		private Worksheet2.RangeImpl Range
		{
			get
			{
				return this._range;
			}
		}

		private CellCache RangeLayoutArea
		{
			get
			{
				return this._rangeLayoutArea;
			}
		}

		internal PaneModel RangePainter
		{
			get
			{
				return this._rangePainter;
			}
		}

		private DrawingContainer.ShapeImpl Shape
		{
			get
			{
				return this._shape;
			}
		}

		private IWorksheetWindowInfo WindowInfo
		{
			get
			{
				return ((IWorksheet)this.Worksheet).WindowInfo;
			}
		}

		private EvaluationContext Workbook
		{
			get
			{
				return this.Worksheet.get_Workbook();
			}
		}

		private CalcEngine WorkbookSet
		{
			get
			{
				return this.Worksheet.GetWorkbookSet();
			}
		}

		private Worksheet2 Worksheet
		{
			get
			{
				if (this.Range == null)
					return this.Shape.Worksheet;

				return this.Range.GetWorksheet2();
			}
		}

		private void CheckLock()
		{
			this.WorkbookSet.RequireLock();
		}

		private void CheckSize(CellBounds destRect)
		{
			SizeModel size = this.GetSizeImpl();
			// Compares whole-pixel sizes: if GetSize reports 193 by 101, destRect must be exactly
			// 193 by 101.
			if (size.GetWidth() != destRect.Width() ||
				size.GetHeight() != destRect.Height())
			{
				throw new ArgumentOutOfRangeException("Width and Height of destRect must match size returned by Image.GetSize()");
			}
		}

		private void StartShared(ShapeView factoryType)
		{
			this._factoryType = WorkbookSet.GetRendererFactory();
			this.WorkbookSet.SetRendererFactory(factoryType);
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
				// ReleaseLayout runs only when Start created its own surface; the fields are
				// nulled so the next Start builds fresh objects.
				if (this.IsDisposeCoreGraphics)
					this._graphicsCore.ReleaseLayout();

				this._graphicsCore = null;
			}

			this.WorkbookSet.SetRendererFactory(this._factoryType);
		}

		private int GetLineWidth(IShape shape)
		{
			int lineWidth = 1;
			ILineFormat lineFormat;
			// Chart shapes take their outline from the chart area border. An invisible line still
			// counts as 1 pixel, and a visible weight is rounded and raised to at least 1, so 0.4
			// pixels becomes 1 and 2.6 becomes 3.
			if (Shape.HasChart)
				lineFormat = Shape.Chart.ChartArea.Format.Line;
			else
				lineFormat = Shape.Line;

			if (lineFormat.Visible)
			{
				double weight = lineFormat.Weight;
				lineWidth = (int)Math.Round(GraphicsCore.PointsToPixels(weight));
				lineWidth = Math.Max(lineWidth, 1);
			}

			return lineWidth;
		}

		private SizeModel GetSizeImpl()
		{
			int width, height;
			if (this.Shape != null)
			{
				// Shape size in points is multiplied by OriginX()/72 or OriginY()/72 and by the
				// zoom fraction, then the line width is added: 144 points with OriginX 96 at zoom
				// 100 gives 192, and a 1-pixel line makes it 193.
				double zoomFraction = (double)this.WindowInfo.Zoom / 100.0;
				width = (int)Math.Round(this.Shape.Width * (this.GraphicsUI.OriginX() / 72.0) * zoomFraction);
				height = (int)Math.Round(this.Shape.Height * (this.GraphicsUI.OriginY() / 72.0) * zoomFraction);

				int lineWidth = GetLineWidth(this.Shape);
				width += lineWidth;
				height += lineWidth;
			}
			else
			{
				// The column and row spans are inclusive, so Column 2 with ColumnCount 3 sums
				// columns 2 to 4, and 1 pixel is added to each total.
				width = this.Worksheet.GetColumnsWidthPixels(this.GraphicsCore, this.Range.Column, this.Range.Column + this.Range.ColumnCount - 1) + 1;
				height = this.Worksheet.GetRowsHeightPixels(this.GraphicsCore, this.Range.Row, this.Range.Row + this.Range.RowCount - 1) + 1;
			}

			return new SizeModel(width, height);
		}

		private void Init()
		{
			this._rangePainter = new PaneModel(this);
			this._rangeLayoutArea = new CellCache();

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
				int oddLineWidth = lineWidth % 2;
				int halfLineWidth = lineWidth / 2;
				drawRect.SetWidth(drawRect.Width() - oddLineWidth);
				drawRect.SetHeight(drawRect.Height() - oddLineWidth);
				drawRect.Inflate(-halfLineWidth, -halfLineWidth);
				shapePainter.ᜀ(this.GraphicsUI, drawBounds, drawRect);
			}
			else
			{
				// The painter is invalidated, the layout cache is cleared and all dirty and
				// display flags are set, so each call lays out and prints the range from scratch;
				// the overlay is painted only when IsPrinting is false.
				this.RangePainter.Invalidate();
				this.RangePainter.SetBounds(destRect, 0, 0, 0, 0);
				this.RangeLayoutArea.Clear();
				this.RangePainter.State().SetAllFlags(DirtyFlags.All, DisplayFlags.All, ViewOptions.AllOptions);
				this.RangePainter.Print(this.GraphicsUI);
				if (!this.IsPrinting)
					this.RangePainter.Overlay().Paint(this.GraphicsUI);
			}

			// Print Watermark if in Trial Mode
			if (this.IsShowTrialWatermark && WorkbookSet.IsTrial)
			{
				CenterableCell textFMT = new CenterableCell();
				textFMT.ᜀ(SpreadsheetGear.Color.FromArgb(0x7F7F7F7F));
				textFMT.SetFontNoException("Arial", textFMT.FontSize(), textFMT.GetFontStyle(), textFMT.ᜧ());
				textFMT.ᜀ(10F);
				textFMT.cjn(true);
				textFMT.ᜁ("SpreadsheetGear\r\nEvaluation");
				float lastFontSize = textFMT.FontSize();
				// Each pass compares the measured text with 87.5% of the target, so a 400 by 200
				// target allows 350 by 175. A fit raises FontSize() by one and a miss lowers it.
				// The loop ends on a miss that comes right after a rise, or when FontSize()
				// reaches 72 or drops to 4.
				for (; ; )
				{
					float thisFontSize = textFMT.FontSize();
					textFMT.SetBounds(destRect);
					textFMT.ᜁ(this.GraphicsUI);
					int watermarkWidth = (int)Math.Ceiling(textFMT.ᝏ());
					int watermarkHeight = (int)Math.Ceiling(textFMT.ᝎ());
					if (watermarkWidth >= destRect.Width() * 0.875 ||
						watermarkHeight > destRect.Height() * 0.875)
					{
						if (textFMT.FontSize() > lastFontSize)
							break;
						textFMT.ᜀ(textFMT.FontSize() - 1);
					}
					else
						textFMT.ᜀ(textFMT.FontSize() + 1);

					if (textFMT.FontSize() >= 72f ||
						textFMT.FontSize() <= 4f)
						break;

					lastFontSize = thisFontSize;
				}

				textFMT.SetBounds(destRect);
				textFMT.ᜁ(this.GraphicsUI);

				// center it
				textFMT.SetBounds(destRect.Left() + (destRect.Width() - (int)Math.Ceiling(textFMT.ᝏ())) / 2, destRect.Top() + (destRect.Height() - (int)Math.Ceiling(textFMT.ᝎ())) / 2, (int)Math.Ceiling(textFMT.ᝏ()), (int)Math.Ceiling(textFMT.ᝎ()));

				textFMT.Render(this.GraphicsUI);
			}

			// AfterPaintAction runs last, so anything it draws sits above both the content and the
			// watermark.
			if (this.AfterPaintAction != null)
				this.AfterPaintAction();
		}

		/// <summary>
		/// The draw context is the painter created by Start, so these callbacks are valid only
		/// between Start and Finish; releasing does nothing because Finish handles the cleanup.
		/// </summary>
		TextMetrics IPaneHost.AcquireDrawContext()
		{
			return this.GraphicsCore;
		}

		void IPaneHost.ReleaseDrawContext()
		{
		}

		bool IPaneHost.DisplayFormulas()
		{
			return this.WindowInfo.DisplayFormulas;
		}

		bool IPaneHost.DisplayZeros()
		{
			return this.WindowInfo.DisplayZeros;
		}

		/// <summary>
		/// The view is pinned to the range's top-left cell, and the scroll setters ignore their
		/// values.
		/// </summary>
		int IPaneHost.GetScrollColumn()
		{
			return this.Range.Column;
		}

		void IPaneHost.SetScrollColumn(int value)
		{
			// Do nothing.
		}

		int IPaneHost.GetScrollRow()
		{
			return this.Range.Row;
		}

		void IPaneHost.SetScrollRow(int value)
		{
			// Do nothing.
		}

		bool IPaneHost.CanScrollRows()
		{
			return true;
		}

		int IPaneHost.GetVisibleColumnCount()
		{
			// Returns the index of the last column rather than a count: Column 2 with ColumnCount
			// 3 gives 4. GetVisibleRowCount works the same way for rows.
			return this.Range.Column + this.Range.ColumnCount - 1;
		}

		int IPaneHost.GetVisibleRowCount()
		{
			return this.Range.Row + this.Range.RowCount - 1;
		}

		int IPaneHost.GetFirstVisibleColumn()
		{
			return this.Range.Column;
		}

		int IPaneHost.GetFirstVisibleRow()
		{
			return this.Range.Row;
		}

		bool IPaneHost.IsActive()
		{
			return true;
		}

		CellCache IPaneHost.GetSheetLayer()
		{
			return this.RangeLayoutArea;
		}

		/// <summary>
		/// No selection, range group or shape layers are provided, and every shape is reported as
		/// not visible.
		/// </summary>
		SelectionModel IPaneHost.GetSelectionModel()
		{
			return null;
		}

		RangeGroup IPaneHost.GetRangeGroup()
		{
			return null;
		}

		IWorksheet IPaneHost.GetWorksheet()
		{
			return this.Worksheet;
		}

		IWorksheetWindowInfo IPaneHost.GetWindowInfo()
		{
			return this.WindowInfo;
		}

		int IPaneHost.GetZoom()
		{
			return this.WindowInfo.Zoom;
		}

		ShapeFilter3 IPaneHost.BuildShapeLayer(ShapeBase.ShapeCommand shapesPainter, IShape shape)
		{
			return null;
		}

		ShapeFilter3 IPaneHost.BuildShapeHandle(ShapeBase.ShapeCommand shapesPainter, IShape shape)
		{
			return null;
		}

		bool IPaneHost.IsShapeVisible(IShape shape)
		{
			return false;
		}

		void IPaneHost.GetGridlineInfo(out SpreadsheetGear.Color color, out int colorIndex, out bool display)
		{
			IWorksheetWindowInfo windowInfo = this.WindowInfo;
			color = windowInfo.GridlineColor;
			colorIndex = windowInfo.GridlineColorIndex;
			display = windowInfo.DisplayGridlines;
		}
	}
}
