/*
 * Prints workbook content through the System.Drawing.Printing pipeline. A constructor hands the
 * printables or a sheet to a PrintJobController made with this document, then copies the first
 * print area's page setup into DefaultPageSettings. OnBeginPrint measures every printable on a
 * measurement graphics, and OnQueryPageSettings moves settings between the printer and the page
 * setup. OnPrintPage draws one page, and OnEndPrint finishes the job; every handler does its work
 * while holding the sheet lock. The handlers keep the current GraphicsContext, PageSettings and
 * event args in fields, and the IRangeCursor members read those fields.
 */
namespace SpreadsheetGear.Drawing.Printing
{
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Drawing.Printing;
	using System.Diagnostics.CodeAnalysis;
	using PaperSize = SpreadsheetGear.PaperSize;

	/// <summary>
	/// As a PrintDocument it is driven by the framework through the overridden handlers: BeginPrint
	/// first, then QueryPageSettings and PrintPage for each page, then EndPrint.
	/// </summary>
	[SuppressMessage("StyleCop.CSharp.NamingRules", "SA1305:FieldNamesMustNotUseHungarianNotation", Justification = "Hungarian use will remain for now.")]
	public class WorkbookPrintDocument : PrintDocument, IRangeCursor
	{
		#region Constructors

		public WorkbookPrintDocument(ICollection<IPrintable> printables)
		{
			// Init must run first, because PrintJob returns null until it does.
			Init();
			this.PrintJob.SetPrintables(printables);
			// DefaultPageSettings comes from the first print area's page setup, which exists only
			// once the printables or the sheet have been set on the line above.
			this.SetDefaultPageSettings();
		}

		public WorkbookPrintDocument(SpreadsheetGear.ISheet sheet, SpreadsheetGear.Printing.PrintWhat printWhat)
		{
			Init();
			this.PrintJob.SetSheet(sheet, printWhat);
			this.SetDefaultPageSettings();
		}

		private void Init()
		{
			_printJob = new PrintJobController(this);
		}

		#endregion

		#region Overrides

		protected override void OnBeginPrint(PrintEventArgs e)
		{
			base.OnBeginPrint(e);
			// If the base handler or a subscriber cancels, nothing is measured and the lock is not
			// taken.
			if (e.Cancel)
				return;
			this.GetLock();
			try
			{
				_printEventArgs = e;
				this.PrintJob.OnBeginPrint();
				// The first printable is measured with DefaultPageSettings itself. From the second
				// on, one clone is made and overwritten with each printable's page setup, so
				// DefaultPageSettings keeps the first printable's settings. With three printables,
				// index 0 uses the default, index 1 clones it, and index 2 reuses that clone.
				PageSettings pageSettings = this.DefaultPageSettings;
				for (int iPrintable=0; iPrintable<this.PrintJob.GetPrintableCount(); iPrintable++)
				{
					// SelectPrintable runs first so that PageSetupInitialized and PrintArea, used
					// below and inside CreateGraphics, refer to this printable.
					this.PrintJob.SelectPrintable(iPrintable);
					if (iPrintable > 0)
					{
						if (iPrintable == 1)
							pageSettings = (PageSettings)pageSettings.Clone();
						CopyPageSetupToPageSettings(this.PageSetupInitialized, pageSettings);
					}
					Bitmap surface;
					using (Graphics graphics = CreateMeasurementGraphics(pageSettings, out surface))
					{
						// Mono's printer draws pixels as points whatever resolution it reports, and
						// clips them at that resolution: where its measurement surface is missing,
						// pages for it are measured and drawn in points.
						_inPoints = surface != null && !this.PrintController.IsPreview;
						// The unit chosen here is kept in _inPoints for OnPrintPage; with several
						// printables, the last one's value is what stays.
						graphics.PageUnit = _inPoints ? GraphicsUnit.Point : GraphicsUnit.Pixel;
						using (GraphicsContext newGraphics = _graphics = CreateGraphics(graphics))
						{
							// While PrintJob.Add measures, _graphics holds the new context and
							// _pageSettings holds the settings it measures against, which
							// GetPosition reads.
							_pageSettings = pageSettings;
							this.PrintJob.Add(this.Graphics);
						}
					}
					// The bitmap is disposed only after the Graphics drawn on it has been released
					// by the using block.
					if (surface != null)
						surface.Dispose();
				}
				// PrintJob.OnEndPrint runs once every printable has been added, and only then is
				// _printEventArgs cleared.
				this.PrintJob.OnEndPrint();
				_printEventArgs = null;
			}
			finally
			{
				this.ReleaseLock();
			}
		}

		/// <summary>
		/// The printer's measurement surface; where there is none (no printer installed, or a
		/// runtime without one, as Mono), a bitmap at the screen's resolution measures instead.
		/// </summary>
		private System.Drawing.Graphics CreateMeasurementGraphics(PageSettings pageSettings, out Bitmap surface)
		{
			surface = null;
			try
			{
				// Only NotImplementedException and InvalidPrinterException fall back to the
				// bitmap; any other exception reaches OnBeginPrint.
				return PrinterSettings.CreateMeasurementGraphics(pageSettings);
			}
			catch (NotImplementedException)
			{
			}
			catch (InvalidPrinterException)
			{
			}
			// The caller receives the 1x1 bitmap through surface and must dispose it after the
			// Graphics. A non-null surface also tells OnBeginPrint that this fallback was used.
			surface = new Bitmap(1, 1);
			return System.Drawing.Graphics.FromImage(surface);
		}

		protected override void OnEndPrint(PrintEventArgs e)
		{
			base.OnEndPrint(e);
			if (e.Cancel)
				return;
			this.GetLock();
			try
			{
				_printEventArgs = e;
				// This calls PrintJob.OnEndPrinting, not OnEndPrint, and the event args are
				// visible to IsFirst while it runs.
				this.PrintJob.OnEndPrinting();
				_printEventArgs = null;
			}
			finally
			{
				this.ReleaseLock();
			}
		}

		protected override void OnPrintPage(PrintPageEventArgs e)
		{
			base.OnPrintPage(e);
			Graphics graphics = e.Graphics;
			GraphicsUnit pageUnit = graphics.PageUnit;
			// Pages are drawn in the unit OnBeginPrint measured in. The printer's own unit is kept
			// in pageUnit for the error page.
			graphics.PageUnit = _inPoints ? GraphicsUnit.Point : GraphicsUnit.Pixel;
			this.GetLock();
			try
			{
				// A cancelled page draws nothing and leaves HasMorePages as the base handler left
				// it.
				if (!e.Cancel)
				{
					using (GraphicsContext newGraphics = _graphics = CreateGraphics(graphics))
					{
						_pageSettings = e.PageSettings;
						// PrintJob.OnPrintPage draws one page into the new context and returns
						// whether another page follows.
						e.HasMorePages = this.PrintJob.OnPrintPage(this.Graphics);
					}
				}
			}
			catch (Exception ex)
			{
				// Any failure ends the job after this page. The page unit is restored, the page is
				// filled white, and the message is written inside the margins, so the page shows
				// the error instead of a partly drawn sheet.
				e.HasMorePages = false;
				graphics.PageUnit = pageUnit;
				graphics.FillRectangle(Brushes.White, e.PageBounds);
				RectangleF layout = new RectangleF(e.MarginBounds.X, e.MarginBounds.Y, e.MarginBounds.Width, e.MarginBounds.Height);
				e.Graphics.DrawString("An error occured while printing:\n\n    " + ex.Message, new Font("Arial", 10), Brushes.Black, layout, GdiPainter.DefaultFormat);
			}
			finally
			{
				this.ReleaseLock();
			}
		}

		protected override void OnQueryPageSettings(QueryPageSettingsEventArgs e)
		{
			base.OnQueryPageSettings(e);
			if (e.Cancel)
				return;
			this.GetLock();
			try
			{
				_printEventArgs = e;
				// Only the first query in this document's life copies the printer's settings into
				// the page setup. Nothing in the class resets _copiedPageSettings, so every later
				// query, in later jobs too, copies the page setup onto e.PageSettings.
				if (_copiedPageSettings == false)
				{
					this.CopyPageSettings(e.PageSettings);
					_copiedPageSettings = true;
				}
				else
					CopyPageSetupToPageSettings(PageSetupInitialized, e.PageSettings);
				_printEventArgs = null;
			}
			finally
			{
				this.ReleaseLock();
			}
		}
		#endregion

		#region Properties

		private ShapeRenderer Graphics
		{
			get { return _graphics; }
		}

		private IPageSetup PageSetupInitialized
		{
			get { return this.PrintJob.GetPageSetup(); }
		}

		private IPrintArea PrintArea
		{
			get { return this.PrintJob.GetPrintArea(); }
		}

		private PrintJobController PrintJob
		{
			get { return _printJob; }
		}

		ShapeRenderer IRangeCursor.Start
		{
			get { return _graphics; }
		}

		bool IRangeCursor.IsFirst
		{
			// _printEventArgs is assigned only by OnBeginPrint, OnEndPrint and
			// OnQueryPageSettings, each of which clears it before returning normally; OnPrintPage
			// never sets it.
			get { return _printEventArgs.Cancel; }
		}

		bool IRangeCursor.IsLast
		{
			get { return this.PrintController.IsPreview; }
		}

		int IRangeCursor.RowIndex
		{
			get { return this.PrintJob.GetPageCount(); }
		}

		int IRangeCursor.ColumnIndex
		{
			get { return this.PrintJob.GetSheetCount(); }
		}

		void IRangeCursor.GetPosition(out CellBounds bounds, out int hardMarginX, out int hardMarginY)
		{
			// Paper size and hard margins are in hundredths of an inch, so the value from OriginX
			// divided by 100 scales them. With 300, landscape Letter of 850 by 1100 gives bounds
			// 0, 0, 3300, 2550.
			double dpiX = Graphics.OriginX();
			double dpiY = Graphics.OriginY();
			double scaleX = dpiX / 100.0;
			double scaleY = dpiY / 100.0;
			// The whole sheet of paper (what Bounds gives on .NET; Mono's Bounds leaves the printer
			// settings' margins out, which the page setup's margins would then be added to).
			System.Drawing.Printing.PaperSize paper = _pageSettings.PaperSize;
			Rectangle rectangle = _pageSettings.Landscape ? new Rectangle(0, 0, paper.Height, paper.Width) : new Rectangle(0, 0, paper.Width, paper.Height);
			bounds = new CellBounds((int)Math.Round(rectangle.X * scaleX), (int)Math.Round(rectangle.Y * scaleY), (int)Math.Round(rectangle.Width * scaleX), (int)Math.Round(rectangle.Height * scaleY));
			// Hard margins get the same scale and rounding; for example, 25 at a value of 300
			// gives 75.
			hardMarginX = (int)Math.Round(_pageSettings.HardMarginX * scaleX);
			hardMarginY = (int)Math.Round(_pageSettings.HardMarginY * scaleY);
		}

		/// <summary>
		/// Builds a new painter for the Graphics that _graphics already holds and updates that same
		/// context in place, whereas CreateGraphics makes a new context. _graphics must already be
		/// set.
		/// </summary>
		void IRangeCursor.Advance()
		{
			IPrintArea printArea = this.PrintArea;
			IPageSetup pageSetup = this.PageSetupInitialized;
			System.Drawing.Graphics newGraphics = _graphics.Graphics;
			GdiPainter painter = new GdiPainter();
			painter.DrawWithGraphics(printArea.GetWorkbook(), newGraphics, false, printArea.GetDpiBase());
			_graphics.Update(newGraphics, painter, true, pageSetup.BlackAndWhite, false);
		}
		#endregion

		#region Others

		/// <summary>
		/// Wraps the given Graphics in a new context whose painter draws the current print area's
		/// workbook at its dpi base, in black and white when the page setup asks. Callers select
		/// the printable first and dispose the result.
		/// </summary>
		private GraphicsContext CreateGraphics(System.Drawing.Graphics systemGraphics)
		{
			IPrintArea printArea = this.PrintArea;
			IPageSetup pageSetup = this.PageSetupInitialized;
			GraphicsContext graphics = new GraphicsContext();
			GdiPainter painter = new GdiPainter();
			painter.DrawWithGraphics(printArea.GetWorkbook(), systemGraphics, false, printArea.GetDpiBase());
			graphics.Update(systemGraphics, painter, true, pageSetup.BlackAndWhite, false);
			return graphics;
		}

		private void SetDefaultPageSettings()
		{
			IPageSetup pageSetup = this.PrintJob.GetFirstPrintArea().PageSetup;
			this.CopyPageSetupToPageSettings(pageSetup, this.DefaultPageSettings);
		}

		#region GetLock / ReleaseLock

		private void GetLock()
		{
			// The lock is taken on the current print area's sheet wrapper, and each handler pairs
			// GetLock with ReleaseLock in a finally block.
			this.PrintArea.SheetWrapper.GetLock();
		}

		private void ReleaseLock()
		{
			this.PrintArea.SheetWrapper.ReleaseLock();
		}
		#endregion
		#endregion

		#region Copy PageSettings/PageSetup

		private void CopyPageSettings(System.Drawing.Printing.PageSettings pageSettings)
		{
			IPageSetup pageSetup = this.PageSetupInitialized;
			// Orientation and colour are copied outside the try, so errors there reach
			// OnQueryPageSettings; only the paper-size mapping is guarded.
			pageSetup.Orientation = pageSettings.Landscape ? PageOrientation.Landscape : PageOrientation.Portrait;
			pageSetup.BlackAndWhite = !pageSettings.Color;
			try
			{
				// A printer paper kind with no case here becomes PaperSize.Default. If reading the
				// kind or setting PaperSize throws, the page setup keeps its earlier paper size.
				PaperSize paperSize = PaperSize.Default;
				switch (pageSettings.PaperSize.Kind)
				{
					case PaperKind.A3:
						paperSize = PaperSize.A3;
						break;
					case PaperKind.A4:
						paperSize = PaperSize.A4;
						break;
					case PaperKind.A4Small:
						paperSize = PaperSize.A4Small;
						break;
					case PaperKind.A5:
						paperSize = PaperSize.A5;
						break;
					case PaperKind.B4:
						paperSize = PaperSize.B4;
						break;
					case PaperKind.B5:
						paperSize = PaperSize.B5;
						break;
					case PaperKind.CSheet:
						paperSize = PaperSize.Csheet;
						break;
					case PaperKind.DSheet:
						paperSize = PaperSize.Dsheet;
						break;
					case PaperKind.Standard11x17:
						paperSize = PaperSize.ElevenBySeventeen;
						break;
					case PaperKind.Number10Envelope:
						paperSize = PaperSize.Envelope10;
						break;
					case PaperKind.Number11Envelope:
						paperSize = PaperSize.Envelope11;
						break;
					case PaperKind.Number12Envelope:
						paperSize = PaperSize.Envelope12;
						break;
					case PaperKind.Number14Envelope:
						paperSize = PaperSize.Envelope14;
						break;
					case PaperKind.Number9Envelope:
						paperSize = PaperSize.Envelope9;
						break;
					case PaperKind.B4Envelope:
						paperSize = PaperSize.EnvelopeB4;
						break;
					case PaperKind.B5Envelope:
						paperSize = PaperSize.EnvelopeB5;
						break;
					case PaperKind.B6Envelope:
						paperSize = PaperSize.EnvelopeB6;
						break;
					case PaperKind.C3Envelope:
						paperSize = PaperSize.EnvelopeC3;
						break;
					case PaperKind.C4Envelope:
						paperSize = PaperSize.EnvelopeC4;
						break;
					case PaperKind.C5Envelope:
						paperSize = PaperSize.EnvelopeC5;
						break;
					case PaperKind.C6Envelope:
						paperSize = PaperSize.EnvelopeC6;
						break;
					case PaperKind.C65Envelope:
						paperSize = PaperSize.EnvelopeC65;
						break;
					case PaperKind.DLEnvelope:
						paperSize = PaperSize.EnvelopeDL;
						break;
					case PaperKind.ItalyEnvelope:
						paperSize = PaperSize.EnvelopeItaly;
						break;
					case PaperKind.MonarchEnvelope:
						paperSize = PaperSize.EnvelopeMonarch;
						break;
					case PaperKind.PersonalEnvelope:
						paperSize = PaperSize.EnvelopePersonal;
						break;
					case PaperKind.ESheet:
						paperSize = PaperSize.Esheet;
						break;
					case PaperKind.Executive:
						paperSize = PaperSize.Executive;
						break;
					case PaperKind.GermanLegalFanfold:
						paperSize = PaperSize.FanfoldLegalGerman;
						break;
					case PaperKind.GermanStandardFanfold:
						paperSize = PaperSize.FanfoldStdGerman;
						break;
					case PaperKind.USStandardFanfold:
						paperSize = PaperSize.FanfoldUS;
						break;
					case PaperKind.Folio:
						paperSize = PaperSize.Folio;
						break;
					case PaperKind.Ledger:
						paperSize = PaperSize.Ledger;
						break;
					case PaperKind.Legal:
						paperSize = PaperSize.Legal;
						break;
					case PaperKind.Letter:
						paperSize = PaperSize.Letter;
						break;
					case PaperKind.LetterSmall:
						paperSize = PaperSize.LetterSmall;
						break;
					case PaperKind.Note:
						paperSize = PaperSize.Note;
						break;
					case PaperKind.Quarto:
						paperSize = PaperSize.Quarto;
						break;
					case PaperKind.Statement:
						paperSize = PaperSize.Statement;
						break;
					case PaperKind.Tabloid:
						paperSize = PaperSize.Tabloid;
						break;
					case PaperKind.Standard10x14:
						paperSize = PaperSize.TenByFourteen;
						break;
				}
				pageSetup.PaperSize = paperSize;
			}
			catch
			{
			}
		}

		/// <summary>
		/// The last page setup and page settings pair that was copied. CopyPageSetupToPageSettings
		/// skips the pair it copied last, so later changes to that same page setup are not copied
		/// again until a different pair is copied in between.
		/// </summary>
		private IPageSetup _copiedPageSetup;
		private System.Drawing.Printing.PageSettings _copiedPageSettings2;

		private void CopyPageSetupToPageSettings(IPageSetup pageSetup, PageSettings pageSettings)
		{
			if (!Object.ReferenceEquals(_copiedPageSetup, pageSetup) || !Object.ReferenceEquals(_copiedPageSettings2, pageSettings))
			{
				// The pair is recorded before the copy, so if the paper mapping throws, the same
				// pair is not tried again.
				_copiedPageSetup = pageSetup;
				_copiedPageSettings2 = pageSettings;
				pageSettings.Landscape = pageSetup.Orientation == PageOrientation.Landscape;
				pageSettings.Color = !pageSetup.BlackAndWhite;
				try
				{
					// A page setup paper size with no case keeps the printer's current kind, so no
					// search follows.
					System.Drawing.Printing.PaperSize currentPaperSize = pageSettings.PaperSize;
					PaperKind paperKind = currentPaperSize.Kind;
					switch (pageSetup.PaperSize)
					{
						case PaperSize.A3:
							paperKind = PaperKind.A3;
							break;
						case PaperSize.A4:
							paperKind = PaperKind.A4;
							break;
						case PaperSize.A4Small:
							paperKind = PaperKind.A4Small;
							break;
						case PaperSize.A5:
							paperKind = PaperKind.A5;
							break;
						case PaperSize.B4:
							paperKind = PaperKind.B4;
							break;
						case PaperSize.B5:
							paperKind = PaperKind.B5;
							break;
						case PaperSize.Csheet:
							paperKind = PaperKind.CSheet;
							break;
						case PaperSize.Dsheet:
							paperKind = PaperKind.DSheet;
							break;
						case PaperSize.ElevenBySeventeen:
							paperKind = PaperKind.Standard11x17;
							break;
						case PaperSize.Envelope10:
							paperKind = PaperKind.Number10Envelope;
							break;
						case PaperSize.Envelope11:
							paperKind = PaperKind.Number11Envelope;
							break;
						case PaperSize.Envelope12:
							paperKind = PaperKind.Number12Envelope;
							break;
						case PaperSize.Envelope14:
							paperKind = PaperKind.Number14Envelope;
							break;
						case PaperSize.Envelope9:
							paperKind = PaperKind.Number9Envelope;
							break;
						case PaperSize.EnvelopeB4:
							paperKind = PaperKind.B4Envelope;
							break;
						case PaperSize.EnvelopeB5:
							paperKind = PaperKind.B5Envelope;
							break;
						case PaperSize.EnvelopeB6:
							paperKind = PaperKind.B6Envelope;
							break;
						case PaperSize.EnvelopeC3:
							paperKind = PaperKind.C3Envelope;
							break;
						case PaperSize.EnvelopeC4:
							paperKind = PaperKind.C4Envelope;
							break;
						case PaperSize.EnvelopeC5:
							paperKind = PaperKind.C5Envelope;
							break;
						case PaperSize.EnvelopeC6:
							paperKind = PaperKind.C6Envelope;
							break;
						case PaperSize.EnvelopeC65:
							paperKind = PaperKind.C65Envelope;
							break;
						case PaperSize.EnvelopeDL:
							paperKind = PaperKind.DLEnvelope;
							break;
						case PaperSize.EnvelopeItaly:
							paperKind = PaperKind.ItalyEnvelope;
							break;
						case PaperSize.EnvelopeMonarch:
							paperKind = PaperKind.MonarchEnvelope;
							break;
						case PaperSize.EnvelopePersonal:
							paperKind = PaperKind.PersonalEnvelope;
							break;
						case PaperSize.Esheet:
							paperKind = PaperKind.ESheet;
							break;
						case PaperSize.Executive:
							paperKind = PaperKind.Executive;
							break;
						case PaperSize.FanfoldLegalGerman:
							paperKind = PaperKind.GermanLegalFanfold;
							break;
						case PaperSize.FanfoldStdGerman:
							paperKind = PaperKind.GermanStandardFanfold;
							break;
						case PaperSize.FanfoldUS:
							paperKind = PaperKind.USStandardFanfold;
							break;
						case PaperSize.Folio:
							paperKind = PaperKind.Folio;
							break;
						case PaperSize.Ledger:
							paperKind = PaperKind.Ledger;
							break;
						case PaperSize.Legal:
							paperKind = PaperKind.Legal;
							break;
						case PaperSize.Letter:
							paperKind = PaperKind.Letter;
							break;
						case PaperSize.LetterSmall:
							paperKind = PaperKind.LetterSmall;
							break;
						case PaperSize.Note:
							paperKind = PaperKind.Note;
							break;
						case PaperSize.Quarto:
							paperKind = PaperKind.Quarto;
							break;
						case PaperSize.Statement:
							paperKind = PaperKind.Statement;
							break;
						case PaperSize.Tabloid:
							paperKind = PaperKind.Tabloid;
							break;
						case PaperSize.TenByFourteen:
							paperKind = PaperKind.Standard10x14;
							break;
					}
					if (currentPaperSize.Kind != paperKind)
					{
						// The printer's list is searched for the kind: the last match wins, and if
						// nothing matches, the paper size stays as it was.
						PrinterSettings.PaperSizeCollection paperSizes = PrinterSettings.PaperSizes;
						for (int iPaperSize=0; iPaperSize<paperSizes.Count; iPaperSize++)
						{
							System.Drawing.Printing.PaperSize ps = paperSizes[iPaperSize];
							if (ps.Kind == paperKind)
								pageSettings.PaperSize = ps;
						}
					}
				}
				catch
				{
				}
			}
		}
		#endregion

		/// <summary>
		/// The context made by CreateGraphics in OnBeginPrint or OnPrintPage; Start and Advance
		/// read it.
		/// </summary>
		private GraphicsContext _graphics;
		private bool _inPoints;
		/// <summary>
		/// Becomes true at the first OnQueryPageSettings and is never set back.
		/// </summary>
		private bool _copiedPageSettings;
		/// <summary>
		/// Settings of the printable measured or page drawn last, read by GetPosition.
		/// </summary>
		private PageSettings _pageSettings;
		private PrintEventArgs _printEventArgs;
		private PrintJobController _printJob;
	}
}
