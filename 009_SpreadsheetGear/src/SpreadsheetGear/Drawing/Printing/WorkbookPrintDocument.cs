/*
 * Prints workbook content through the System.Drawing.Printing event cycle. Each constructor
 * creates a PrintJobController bound to this document and hands it the printables or the sheet. It
 * then copies the job's page setup into DefaultPageSettings. During a print run PrintDocument
 * raises OnBeginPrint, then OnQueryPageSettings and OnPrintPage for each page, then OnEndPrint.
 * Each override holds the print area's lock, stores the current event args, page settings or
 * renderer in fields, and calls the controller, which reads them back through the explicit
 * IPrintableDocument members.
 */
#pragma warning disable 219 // The variable '...' is assigned but its value is never used.
#pragma warning disable 659 // class overrides Object.Equals but does not override Object.GetHashCode.
#pragma warning disable 660 // class defines operator == or operator != but does not override Object.Equals(Object o).
#pragma warning disable 661 // class defines operator == or operator != but does not override Object.GetHashCode().
// R# inspections

// ReSharper disable InconsistentNaming
// ReSharper disable PartialTypeWithSinglePart

// Ignore Spelling: Gdi pen

using System;
using System.Collections.Generic;
using System.Drawing;
using SpreadsheetGear.Printing;

// ReSharper restore InconsistentNaming
// R# inspections

namespace SpreadsheetGear.Drawing.Printing;
/// <summary>
/// The WorkbookPrintDocument can be used to print SpreadsheetGear Print Printables.
/// </summary>
public class WorkbookPrintDocument : System.Drawing.Printing.PrintDocument, IPrintableDocument
{
    /// <summary>
    /// Page settings of the sheet being measured or the page being printed; the bounds member
    /// converts its Bounds and hard margins.
    /// </summary>
    private System.Drawing.Printing.PageSettings? _pageSettings;
    /// <summary>
    /// Together with _copiedPageSetup, records the last pair passed to CopyPageSetupToPageSettings,
    /// so a repeat call with the same two objects does nothing.
    /// </summary>
    private System.Drawing.Printing.PageSettings? _copiedPageSettings2;
    /// <summary>
    /// Set only while OnBeginPrint, OnEndPrint or OnQueryPageSettings runs, and cleared afterwards;
    /// the cancel member dereferences it without a null check.
    /// </summary>
    private System.Drawing.Printing.PrintEventArgs? _printEventArgs;
    private IPageSetup? _copiedPageSetup;
    /// <summary>
    /// Renderer for the current measurement pass or page. Each handler disposes it through a using
    /// declaration, but the field keeps the reference.
    /// </summary>
    private GdiRenderer2? _graphics;
    /// <summary>
    /// Marked non-null because every constructor calls Init before anything reads PrintJob.
    /// </summary>
    private PrintJobController _printJob = default!;
    /// <summary>
    /// False until the first OnQueryPageSettings. That first call copies printer settings into the
    /// page setup, and every later call copies the other way.
    /// </summary>
    private bool _copiedPageSettings;

    /// <summary>
    /// Initializes a new instance of the WorkbookPrintDocument class to print the specified collection of printables.
    /// </summary>
    /// <param name="printables">A collection of printables to print.  This collection must contain at least one printable to print.</param>
    public WorkbookPrintDocument(ICollection<IPrintable> printables)
    {
        // Init must come first because PrintJob only returns the field it assigns.
        // SetDefaultPageSettings comes last because it reads the job the controller has just been
        // given.
        Init();
        PrintJob.ᜀ(printables);
        SetDefaultPageSettings();
    }

    /// <summary>
    /// Initializes a new instance of the WorkbookPrintDocument class to print the specified sheet.
    /// </summary>
    /// <param name="sheet">The sheet to be printed.</param>
    /// <param name="printWhat">The <see cref="SpreadsheetGear.Printing.PrintWhat"/> value designating what parts of the sheet to print.</param>
    public WorkbookPrintDocument(ISheet sheet, SpreadsheetGear.Printing.PrintWhat printWhat)
    {
        Init();
        PrintJob.ᜁ(sheet, printWhat);
        SetDefaultPageSettings();
    }

    private void Init()
    {
        _printJob = new PrintJobController(this);
    }

    private PrintJobController PrintJob => _printJob;

    private PrintAreaInfo PrintArea => PrintJob.ᜃ();

    private IPageSetup PageSetupInitialized => PrintJob.ᜂ();
    private IRenderTarget? Graphics => _graphics;

    /// <summary>
    /// Raises the <see cref="System.Drawing.Printing.PrintDocument.OnBeginPrint"/> method.
    /// </summary>
    /// <param name="e">A <see cref="System.Drawing.Printing.PrintEventArgs"/> that contains the event data.</param>
    protected override void OnBeginPrint(System.Drawing.Printing.PrintEventArgs e)
    {
        // The base call raises the BeginPrint event, so a handler can set e.Cancel and skip the
        // whole measurement pass.
        base.OnBeginPrint(e);

        if (!e.Cancel)
        {
            // The lock is held for the whole pass and released in finally even if a sheet throws.
            GetLock();

            try
            {
                _printEventArgs = e;

                PrintJob.ᜋ();

                // Sheet 0 uses DefaultPageSettings as is. At sheet 1 it is cloned once, and each
                // later sheet writes its setup into that clone, so DefaultPageSettings is never
                // overwritten. With three sheets, sheet 1 and sheet 2 both use the same clone in
                // turn.
                System.Drawing.Printing.PageSettings printPageSettings = DefaultPageSettings;
                for (int sheetIndex = 0; sheetIndex < PrintJob.ᜄ(); sheetIndex++)
                {
                    // The sheet index goes to the controller before PageSetupInitialized is read
                    // for that sheet.
                    PrintJob.ᜀ(sheetIndex);

                    if (sheetIndex != 0)
                    {
                        if (sheetIndex == 1) printPageSettings = (System.Drawing.Printing.PageSettings)printPageSettings.Clone();
                        CopyPageSetupToPageSettings(PageSetupInitialized, printPageSettings);
                    }

                    using System.Drawing.Graphics systemGraphics = PrinterSettings.CreateMeasurementGraphics(printPageSettings);
                    // Measurement graphics report the printer's resolution without printing
                    // anything. Pixel units make drawing coordinates raw device pixels.
                    systemGraphics.PageUnit = GraphicsUnit.Pixel;
                    using GdiRenderer2 graphicsDrawing = _graphics = CreateGraphics(systemGraphics);

                    // Both _pageSettings and _graphics are set before the controller call, because
                    // the interface members it uses read them.
                    _pageSettings = printPageSettings;
                    PrintJob.ᜀ(Graphics);
                }

                PrintJob.ᜇ();
                _printEventArgs = null;
            }
            finally
            {
                ReleaseLock();
            }
        }
    }


    /// <summary>
    /// Raises the <see cref="System.Drawing.Printing.PrintDocument.OnEndPrint"/> method.
    /// </summary>
    /// <param name="e">A <see cref="System.Drawing.Printing.PrintEventArgs"/> that contains the event data.</param>
    protected override void OnEndPrint(System.Drawing.Printing.PrintEventArgs e)
    {
        base.OnEndPrint(e);

        if (!e.Cancel)
        {
            GetLock();

            try
            {
                _printEventArgs = e;

                // Runs only if no EndPrint handler cancelled. _printEventArgs is set first, so the
                // controller can query cancellation.
                PrintJob.ᜈ();

                _printEventArgs = null;
            }
            finally
            {
                ReleaseLock();
            }
        }
    }

    /// <summary>
    /// Raises the <see cref="System.Drawing.Printing.PrintDocument.OnPrintPage"/> method.
    /// </summary>
    /// <param name="e">A <see cref="System.Drawing.Printing.PrintPageEventArgs"/> that contains the event data.</param>
    protected override void OnPrintPage(System.Drawing.Printing.PrintPageEventArgs e)
    {
        base.OnPrintPage(e);

        System.Drawing.Graphics systemGraphics = e.Graphics;
        // The old unit is kept so the error path can restore it before it draws with e.PageBounds
        // and e.MarginBounds, which are in PageSettings units rather than pixels.
        System.Drawing.GraphicsUnit previousPageUnit = systemGraphics.PageUnit;
        systemGraphics.PageUnit = GraphicsUnit.Pixel;

        GetLock();

        try
        {
            // The lock is taken before the cancel check, so a cancelled page still acquires and
            // releases it.
            if (!e.Cancel)
            {
                using GdiRenderer2 graphicsDrawing = _graphics = CreateGraphics(systemGraphics);

                _pageSettings = e.PageSettings;
                // The controller's return value decides whether PrintDocument raises another
                // OnPrintPage.
                e.HasMorePages = PrintJob.ᜁ(Graphics);
            }
        }
        catch (Exception exception)
        {
            // Any failure ends the job after this page. The page is blanked and the exception
            // message is written inside the margins in place of the sheet content.
            e.HasMorePages = false;

            systemGraphics.PageUnit = previousPageUnit;
            systemGraphics.FillRectangle(Brushes.White, e.PageBounds);
            System.Drawing.RectangleF textBounds = new System.Drawing.RectangleF(e.MarginBounds.X, e.MarginBounds.Y, e.MarginBounds.Width, e.MarginBounds.Height);
            e.Graphics.DrawString("An error occured while printing:\n\n    " + exception.Message, new Font("Arial", 10), Brushes.Black, textBounds, GdiRenderer.TrailingSpaceFormat);
        }
        finally
        {
            ReleaseLock();
        }
    }


    /// <summary>
    /// Raises the <see cref="System.Drawing.Printing.PrintDocument.OnQueryPageSettings"/> method.
    /// </summary>
    /// <param name="e">A <see cref="System.Drawing.Printing.QueryPageSettingsEventArgs"/> that contains the event data.</param>
    protected override void OnQueryPageSettings(System.Drawing.Printing.QueryPageSettingsEventArgs e)
    {
        base.OnQueryPageSettings(e);

        if (!e.Cancel)
        {
            GetLock();

            try
            {
                _printEventArgs = e;

                // On the first page the printer's orientation, color and paper are copied into the
                // workbook page setup. After that the workbook setup is pushed onto each page's
                // settings.
                if (!_copiedPageSettings)
                {
                    CopyPageSettings(e.PageSettings);
                    _copiedPageSettings = true;
                }
                else
                {
                    CopyPageSetupToPageSettings(PageSetupInitialized, e.PageSettings);
                }

                _printEventArgs = null;
            }
            finally
            {
                ReleaseLock();
            }
        }
    }

    /// <summary>
    /// Copies printer page settings into the workbook page setup. A paper kind with no case here,
    /// such as PaperKind.Custom, stores PaperSize.Undefined.
    /// </summary>
    private void CopyPageSettings(System.Drawing.Printing.PageSettings pageSettings)
    {
        IPageSetup printPageSetup = PageSetupInitialized;

        printPageSetup.Orientation = pageSettings.Landscape ? PageOrientation.Landscape : PageOrientation.Portrait;
        printPageSetup.BlackAndWhite = !pageSettings.Color;
        // Orientation and color are already applied outside this try, so an exception while
        // reading or setting the paper size loses only the paper size.
        try
        {
            PaperSize paperSize = PaperSize.Undefined;
            switch (pageSettings.PaperSize.Kind)
            {
                case System.Drawing.Printing.PaperKind.A3: paperSize = PaperSize.A3; break;
                case System.Drawing.Printing.PaperKind.A4: paperSize = PaperSize.A4; break;
                case System.Drawing.Printing.PaperKind.A4Small: paperSize = PaperSize.A4Small; break;
                case System.Drawing.Printing.PaperKind.A5: paperSize = PaperSize.A5; break;
                case System.Drawing.Printing.PaperKind.B4: paperSize = PaperSize.B4; break;
                case System.Drawing.Printing.PaperKind.B5: paperSize = PaperSize.B5; break;
                case System.Drawing.Printing.PaperKind.CSheet: paperSize = PaperSize.CSheet; break;
                case System.Drawing.Printing.PaperKind.DSheet: paperSize = PaperSize.DSheet; break;
                case System.Drawing.Printing.PaperKind.Standard11x17: paperSize = PaperSize.Standard11x17; break;
                case System.Drawing.Printing.PaperKind.Number10Envelope: paperSize = PaperSize.Number10Envelope; break;
                case System.Drawing.Printing.PaperKind.Number11Envelope: paperSize = PaperSize.Number11Envelope; break;
                case System.Drawing.Printing.PaperKind.Number12Envelope: paperSize = PaperSize.Number12Envelope; break;
                case System.Drawing.Printing.PaperKind.Number14Envelope: paperSize = PaperSize.Number14Envelope; break;
                case System.Drawing.Printing.PaperKind.Number9Envelope: paperSize = PaperSize.Number9Envelope; break;
                case System.Drawing.Printing.PaperKind.B4Envelope: paperSize = PaperSize.B4Envelope; break;
                case System.Drawing.Printing.PaperKind.B5Envelope: paperSize = PaperSize.B5Envelope; break;
                case System.Drawing.Printing.PaperKind.B6Envelope: paperSize = PaperSize.B6Envelope; break;
                case System.Drawing.Printing.PaperKind.C3Envelope: paperSize = PaperSize.C3Envelope; break;
                case System.Drawing.Printing.PaperKind.C4Envelope: paperSize = PaperSize.C4Envelope; break;
                case System.Drawing.Printing.PaperKind.C5Envelope: paperSize = PaperSize.C5Envelope; break;
                case System.Drawing.Printing.PaperKind.C6Envelope: paperSize = PaperSize.C6Envelope; break;
                case System.Drawing.Printing.PaperKind.C65Envelope: paperSize = PaperSize.C65Envelope; break;
                case System.Drawing.Printing.PaperKind.DLEnvelope: paperSize = PaperSize.DLEnvelope; break;
                case System.Drawing.Printing.PaperKind.ItalyEnvelope: paperSize = PaperSize.ItalyEnvelope; break;
                case System.Drawing.Printing.PaperKind.MonarchEnvelope: paperSize = PaperSize.MonarchEnvelope; break;
                case System.Drawing.Printing.PaperKind.PersonalEnvelope: paperSize = PaperSize.PersonalEnvelope; break;
                case System.Drawing.Printing.PaperKind.ESheet: paperSize = PaperSize.ESheet; break;
                case System.Drawing.Printing.PaperKind.Executive: paperSize = PaperSize.Executive; break;
                case System.Drawing.Printing.PaperKind.GermanLegalFanfold: paperSize = PaperSize.GermanLegalFanfold; break;
                case System.Drawing.Printing.PaperKind.GermanStandardFanfold: paperSize = PaperSize.GermanStandardFanfold; break;
                case System.Drawing.Printing.PaperKind.USStandardFanfold: paperSize = PaperSize.USStandardFanfold; break;
                case System.Drawing.Printing.PaperKind.Folio: paperSize = PaperSize.Folio; break;
                case System.Drawing.Printing.PaperKind.Ledger: paperSize = PaperSize.Ledger; break;
                case System.Drawing.Printing.PaperKind.Legal: paperSize = PaperSize.Legal; break;
                case System.Drawing.Printing.PaperKind.Letter: paperSize = PaperSize.Letter; break;
                case System.Drawing.Printing.PaperKind.LetterSmall: paperSize = PaperSize.LetterSmall; break;
                case System.Drawing.Printing.PaperKind.Note: paperSize = PaperSize.Note; break;
                case System.Drawing.Printing.PaperKind.Quarto: paperSize = PaperSize.Quarto; break;
                case System.Drawing.Printing.PaperKind.Statement: paperSize = PaperSize.Statement; break;
                case System.Drawing.Printing.PaperKind.Tabloid: paperSize = PaperSize.Tabloid; break;
                case System.Drawing.Printing.PaperKind.Standard10x14: paperSize = PaperSize.Standard10x14; break;
            }
            printPageSetup.PaperSize = paperSize;
        }
        catch { } // Ignore if any errors.
    }

    private void CopyPageSetupToPageSettings(IPageSetup pageSetup, System.Drawing.Printing.PageSettings pageSettings)
    {
        // Identity check only: if the same setup and settings objects come again, nothing is
        // copied, even if their contents have changed since.
        if (!object.ReferenceEquals(_copiedPageSetup, pageSetup) || !object.ReferenceEquals(_copiedPageSettings2, pageSettings))
        {
            _copiedPageSetup = pageSetup;
            _copiedPageSettings2 = pageSettings;

            pageSettings.Landscape = pageSetup.Orientation == PageOrientation.Landscape;
            pageSettings.Color = !pageSetup.BlackAndWhite;
            try
            {
                System.Drawing.Printing.PaperSize ps = pageSettings.PaperSize;
                // paperKind starts as the current kind, so a page-setup size with no case here
                // leaves it unchanged and the printer search is skipped.
                System.Drawing.Printing.PaperKind paperKind = ps.Kind;
                switch (pageSetup.PaperSize)
                {
                    case PaperSize.A3: paperKind = System.Drawing.Printing.PaperKind.A3; break;
                    case PaperSize.A4: paperKind = System.Drawing.Printing.PaperKind.A4; break;
                    case PaperSize.A4Small: paperKind = System.Drawing.Printing.PaperKind.A4Small; break;
                    case PaperSize.A5: paperKind = System.Drawing.Printing.PaperKind.A5; break;
                    case PaperSize.B4: paperKind = System.Drawing.Printing.PaperKind.B4; break;
                    case PaperSize.B5: paperKind = System.Drawing.Printing.PaperKind.B5; break;
                    case PaperSize.CSheet: paperKind = System.Drawing.Printing.PaperKind.CSheet; break;
                    case PaperSize.DSheet: paperKind = System.Drawing.Printing.PaperKind.DSheet; break;
                    case PaperSize.Standard11x17: paperKind = System.Drawing.Printing.PaperKind.Standard11x17; break;
                    case PaperSize.Number10Envelope: paperKind = System.Drawing.Printing.PaperKind.Number10Envelope; break;
                    case PaperSize.Number11Envelope: paperKind = System.Drawing.Printing.PaperKind.Number11Envelope; break;
                    case PaperSize.Number12Envelope: paperKind = System.Drawing.Printing.PaperKind.Number12Envelope; break;
                    case PaperSize.Number14Envelope: paperKind = System.Drawing.Printing.PaperKind.Number14Envelope; break;
                    case PaperSize.Number9Envelope: paperKind = System.Drawing.Printing.PaperKind.Number9Envelope; break;
                    case PaperSize.B4Envelope: paperKind = System.Drawing.Printing.PaperKind.B4Envelope; break;
                    case PaperSize.B5Envelope: paperKind = System.Drawing.Printing.PaperKind.B5Envelope; break;
                    case PaperSize.B6Envelope: paperKind = System.Drawing.Printing.PaperKind.B6Envelope; break;
                    case PaperSize.C3Envelope: paperKind = System.Drawing.Printing.PaperKind.C3Envelope; break;
                    case PaperSize.C4Envelope: paperKind = System.Drawing.Printing.PaperKind.C4Envelope; break;
                    case PaperSize.C5Envelope: paperKind = System.Drawing.Printing.PaperKind.C5Envelope; break;
                    case PaperSize.C6Envelope: paperKind = System.Drawing.Printing.PaperKind.C6Envelope; break;
                    case PaperSize.C65Envelope: paperKind = System.Drawing.Printing.PaperKind.C65Envelope; break;
                    case PaperSize.DLEnvelope: paperKind = System.Drawing.Printing.PaperKind.DLEnvelope; break;
                    case PaperSize.ItalyEnvelope: paperKind = System.Drawing.Printing.PaperKind.ItalyEnvelope; break;
                    case PaperSize.MonarchEnvelope: paperKind = System.Drawing.Printing.PaperKind.MonarchEnvelope; break;
                    case PaperSize.PersonalEnvelope: paperKind = System.Drawing.Printing.PaperKind.PersonalEnvelope; break;
                    case PaperSize.ESheet: paperKind = System.Drawing.Printing.PaperKind.ESheet; break;
                    case PaperSize.Executive: paperKind = System.Drawing.Printing.PaperKind.Executive; break;
                    case PaperSize.GermanLegalFanfold: paperKind = System.Drawing.Printing.PaperKind.GermanLegalFanfold; break;
                    case PaperSize.GermanStandardFanfold: paperKind = System.Drawing.Printing.PaperKind.GermanStandardFanfold; break;
                    case PaperSize.USStandardFanfold: paperKind = System.Drawing.Printing.PaperKind.USStandardFanfold; break;
                    case PaperSize.Folio: paperKind = System.Drawing.Printing.PaperKind.Folio; break;
                    case PaperSize.Ledger: paperKind = System.Drawing.Printing.PaperKind.Ledger; break;
                    case PaperSize.Legal: paperKind = System.Drawing.Printing.PaperKind.Legal; break;
                    case PaperSize.Letter: paperKind = System.Drawing.Printing.PaperKind.Letter; break;
                    case PaperSize.LetterSmall: paperKind = System.Drawing.Printing.PaperKind.LetterSmall; break;
                    case PaperSize.Note: paperKind = System.Drawing.Printing.PaperKind.Note; break;
                    case PaperSize.Quarto: paperKind = System.Drawing.Printing.PaperKind.Quarto; break;
                    case PaperSize.Statement: paperKind = System.Drawing.Printing.PaperKind.Statement; break;
                    case PaperSize.Tabloid: paperKind = System.Drawing.Printing.PaperKind.Tabloid; break;
                    case PaperSize.Standard10x14: paperKind = System.Drawing.Printing.PaperKind.Standard10x14; break;
                }
                if (ps.Kind != paperKind)
                {
                    System.Drawing.Printing.PrinterSettings.PaperSizeCollection paperSizes = PrinterSettings.PaperSizes;
                    // There is no break, so if several printer paper sizes share the kind, the
                    // last one wins. If none matches, the existing paper size stays.
                    for (int i = 0; i < paperSizes.Count; i++)
                    {
                        System.Drawing.Printing.PaperSize paperSize = paperSizes[i];
                        if (paperSize.Kind == paperKind)
                            pageSettings.PaperSize = paperSize;
                    }
                }
            }
            catch { } // Ignore if any errors.
        }
    }

    IRenderTarget? IPrintableDocument.ᜀ()
    {
        return _graphics;
    }

    /// <summary>
    /// Valid only while _printEventArgs is set, that is, inside OnBeginPrint, OnEndPrint or
    /// OnQueryPageSettings.
    /// </summary>
    bool IPrintableDocument.ᜁ()
    {
        return _printEventArgs!.Cancel;
    }

    bool IPrintableDocument.ᜂ()
    {
        return PrintController.IsPreview;
    }

    /// <summary>
    /// These two members forward to the controller unchanged.
    /// </summary>
    int IPrintableDocument.ᜃ()
    {
        return PrintJob.ᜁ();
    }

    int IPrintableDocument.ᜄ()
    {
        return PrintJob.ᜆ();
    }

    void IPrintableDocument.ᜀ(out ClipRegion bounds, out int hardMarginX, out int hardMarginY)
    {
        double horzInch = Graphics!.ᜟ();
        double vertInch = Graphics!.ᜠ();

        // PageSettings values are in hundredths of an inch, so dividing the per-inch value by 100
        // gives device units per PageSettings unit. At 600 per inch the factor is 6, and a Bounds
        // width of 850 becomes 5100.
        double pageSettingsUnitsPerHorzInch = horzInch / 100;
        double pageSettingsUnitsPerVertInch = vertInch / 100;

        System.Drawing.Rectangle pageSettingsBounds = _pageSettings!.Bounds;

        // PageSettings.Bounds are in PageSettings coordinates.
        // The HardMargins and corresponding Bounds rectangle need to be in raw printer coordinates.
        bounds = new ClipRegion(
            (int)Math.Round(pageSettingsBounds.X * pageSettingsUnitsPerHorzInch),
            (int)Math.Round(pageSettingsBounds.Y * pageSettingsUnitsPerVertInch),
            (int)Math.Round(pageSettingsBounds.Width * pageSettingsUnitsPerHorzInch),
            (int)Math.Round(pageSettingsBounds.Height * pageSettingsUnitsPerVertInch));

        // Math.Round with no mode rounds halves to even, for example 2.5 to 2 and 3.5 to 4.
        hardMarginX = (int)Math.Round(_pageSettings.HardMarginX * pageSettingsUnitsPerHorzInch);
        hardMarginY = (int)Math.Round(_pageSettings.HardMarginY * pageSettingsUnitsPerVertInch);
    }

    /// <summary>
    /// Requires _graphics to be set. It repeats CreateGraphics' setup on the existing renderer with
    /// a fresh GdiRenderer over the same Graphics.
    /// </summary>
    void IPrintableDocument.ᜅ()
    {
        PrintAreaInfo area = PrintArea;
        IPageSetup pageSetup = PageSetupInitialized;
        System.Drawing.Graphics graphicsData = _graphics!.Graphics;
        GdiRenderer renderer = new();
        renderer.DrawWithGraphics(area.ᜭ(), graphicsData, false, area.ᜮ());
        _graphics.BeginDrawing(graphicsData, renderer, true, pageSetup.BlackAndWhite, false);
    }

    /// <summary>
    /// The caller owns the returned renderer; both callers dispose it with using.
    /// </summary>
    private GdiRenderer2 CreateGraphics(System.Drawing.Graphics systemGraphics)
    {
        PrintAreaInfo area = PrintArea;
        IPageSetup pageSetup = PageSetupInitialized;

        GdiRenderer2 graphics = new();
        GdiRenderer renderer = new();
        renderer.DrawWithGraphics(area.ᜭ(), systemGraphics, false, area.ᜮ());
        graphics.BeginDrawing(systemGraphics, renderer, true, pageSetup.BlackAndWhite, false);
        return graphics;
    }

    /// <summary>
    /// GetLock and ReleaseLock use the print area's lock and must be called in pairs; every handler
    /// releases it in finally.
    /// </summary>
    private void GetLock()
    {
        PrintArea.ᜫ().GetLock();
    }

    private void ReleaseLock()
    {
        PrintArea.ᜫ().ReleaseLock();
    }

    private void SetDefaultPageSettings()
    {
        // Runs once per constructor, so DefaultPageSettings reflects the job's page setup before
        // any print event fires. It also seeds the copy cache used by CopyPageSetupToPageSettings.
        IPageSetup showPrintPageSetup = PrintJob.ᜉ().ᜤ();
        CopyPageSetupToPageSettings(showPrintPageSetup!, DefaultPageSettings);
    }
}
