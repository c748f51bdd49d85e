/*
 * Keeps a worksheet's print settings behind the IPageSetup properties, and includes a range's
 * hyperlink lookups. Most flags are packed into the ScaleFactor bit field, while margins, sizes
 * and header/footer texts live in separate fields. Settings are loaded from binary records or XML
 * attributes, and written back as XML elements that leave out default values. Public setters call
 * EnsureLoaded first and MarkDirty only when a value actually changes. Print area and print titles
 * are not stored here at all; they live in locale-named defined names on the owner sheet. The
 * RangeImpl part indexes and counts the entries whose range overlaps the range's area, in parallel
 * when there are many.
 */
using System;
using System.Text;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using SpreadsheetGear.Advanced.Cells;
using SpreadsheetGear;

internal partial class Worksheet2 : WorksheetBase, IWorksheet, ISheet, IPrintable, IValues, IWorksheetExtras, ITab, IEqualityKey<Worksheet2>
{
	internal sealed partial class PageSetupInternals : IPageSetup
	{
		/// <summary>
		/// Two-character codes that tag the left, center and right header/footer segments. Their
		/// indexes 0, 1 and 2 match the positions in HeaderTexts and FooterTexts.
		/// </summary>
		private static readonly string[] HeaderFooterCodes = new string[] { "L", "C", "R" };

		public int PrintQualityVertical
		{
			get
			{
				// ResetUnsavedDefaults runs before the read. While the printer-defaults bit is
				// set, it first swaps in factory values (600 dpi), so the caller sees those rather
				// than stale stored values.
				this.EnsureLoaded();
				this.ResetUnsavedDefaults();
				return this.VerticalDpiValue;
			}
			set
			{
				this.EnsureLoaded();
				// The cast round trip rejects anything outside the ushort range. For example,
				// 70000 casts to 4464 and -1 casts to 65535; neither equals the original, so both
				// throw.
				if ((ushort)value != value)
				{
					throw new ArgumentOutOfRangeException("PrintQualityVertical must be between 0 and 65535.");
				}
				this.ResetUnsavedDefaults();
				if (this.VerticalDpiValue != value)
				{
					this.VerticalDpiValue = (ushort)value;
					this.MarkDirty();
				}
			}
		}

		public PaperSize PaperSize
		{
			get
			{
				this.EnsureLoaded();
				// While the printer-defaults bit is set, this reset makes the getter report
				// Letter.
				this.ResetUnsavedDefaults();
				return this.PaperSizeValue;
			}
			set
			{
				this.EnsureLoaded();
				this.ResetUnsavedDefaults();
				if (this.PaperSizeValue != value)
				{
					this.PaperSizeValue = value;
					this.MarkDirty();
				}
			}
		}

		public PrintLocation PrintComments
		{
			get
			{
				// Decoded from bits 0x20 and 0x200 of ScaleFactor (see GetPrintComments).
				return this.GetPrintComments();
			}
			set
			{
				this.EnsureLoaded();
				if (this.GetPrintComments() != value)
				{
					this.SetPrintComments(value);
					this.MarkDirty();
				}
			}
		}

		public PrintErrors PrintErrors
		{
			get
			{
				return this.GetPrintErrors();
			}
			set
			{
				this.EnsureLoaded();
				if (this.GetPrintErrors() != value)
				{
					this.SetPrintErrors(value);
					this.MarkDirty();
				}
			}
		}

		public bool PrintGridlines
		{
			get
			{
				return this.PrintGridlines2;
			}
			set
			{
				this.EnsureLoaded();
				// The write also happens when DraftFlag is false, even if the value is the same.
				// This marks gridlines as explicitly set, so WritePrintOptions stops emitting
				// gridLinesSet="false".
				if (this.PrintGridlines2 != value || !this.DraftFlag)
				{
					this.PrintGridlines2 = value;
					this.DraftFlag = true;
					this.MarkDirty();
				}
			}
		}

		public bool PrintHeadings
		{
			get
			{
				return this.PrintHeadingsValue;
			}
			set
			{
				this.EnsureLoaded();
				if (this.PrintHeadingsValue != value)
				{
					this.PrintHeadingsValue = value;
					this.MarkDirty();
				}
			}
		}

		public bool PrintNotes
		{
			get
			{
				// Both InPlace and SheetEnd count as true. Setting true always chooses SheetEnd.
				return this.GetPrintComments() != PrintLocation.NoComments;
			}
			set
			{
				this.PrintComments = value ? PrintLocation.SheetEnd : PrintLocation.NoComments;
			}
		}

		public string PrintArea
		{
			get
			{
				this.EnsureLoaded();
				// Any failure while evaluating the locale's print-area name is swallowed, and the
				// getter falls back to an empty string.
				try
				{
					IRange iRange = this.OwnerSheet.EvaluateRange(this.OwnerSheet.GetLocale().PrintAreaName);
					if (iRange != null)
					{
						return iRange.Address;
					}
				}
				catch
				{
				}
				return "";
			}
			set
			{
				this.EnsureLoaded();
				// A non-empty value is parsed as A1 and stored as the formula "=" plus the parsed
				// address. A null or empty value deletes the print-area name instead.
				if (value != null && value.Length != 0)
				{
					IRange iRange = this.OwnerSheet.ParseRange(value, ReferenceStyle.A1);
					if (iRange != null)
					{
						this.OwnerSheet.Names.Add(this.OwnerSheet.GetLocale().PrintAreaName, "=" + iRange.Address, ReferenceStyle.A1);
						return;
					}
					throw new ArgumentException("Invalid print area: '" + value + "'.");
				}
				IName name = this.OwnerSheet.Names[this.OwnerSheet.GetLocale().PrintAreaName];
				if (name != null)
				{
					name.Delete();
				}
			}
		}

		public string PrintTitleColumns
		{
			get
			{
				this.EnsureLoaded();
				try
				{
					// Print title columns and rows share one defined name. Only the areas that are
					// entire columns are collected here, joined with the locale's list separator.
					IRange iRange = this.OwnerSheet.ParseRange(this.OwnerSheet.GetLocale().PrintTitlesName, ReferenceStyle.A1);
					if (iRange != null)
					{
						StringBuilder stringBuilder = new StringBuilder();
						for (int i = 0; i < iRange.AreaCount; i++)
						{
							IRange area = iRange.GetArea(i);
							if (area.IsEntireColumns)
							{
								if (stringBuilder.Length != 0)
								{
									stringBuilder.Append(this.OwnerSheet.GetLocale().ListSeparator());
								}
								stringBuilder.Append(area.Address);
							}
						}
						return stringBuilder.ToString();
					}
				}
				catch
				{
				}
				return "";
			}
			set
			{
				this.EnsureLoaded();
				IRange range = null;
				if (value != null && value.Length != 0)
				{
					range = this.OwnerSheet.ParseRange(value, ReferenceStyle.A1);
					// Only a single area is accepted, and it must not consist of entire rows. A
					// cell range such as B2:C5 is widened to its entire columns before it is
					// stored.
					if (range == null || range.AreaCount != 1 || range.IsEntireRows)
					{
						throw new ArgumentException("Invalid print title columns: '" + value + "'.");
					}
				}
				CalcEngine workbook = this.OwnerSheet.Workbook;
				StringBuilder stringBuilder = new StringBuilder();
				stringBuilder.Append('=');
				if (range != null)
				{
					if (!range.IsEntireColumns)
					{
						range = range.EntireColumn;
					}
					stringBuilder.Append(range.Address);
				}
				// The existing title rows are read back and appended after the columns, so that
				// setting columns keeps the rows part of the shared name.
				string printTitleRows = this.PrintTitleRows;
				if (printTitleRows.Length != 0)
				{
					if (stringBuilder.Length > 1)
					{
						stringBuilder.Append(workbook.GetLocale().ListSeparator());
					}
					stringBuilder.Append(printTitleRows);
				}
				// A length of 1 means only the leading '=' was written, so neither part is present
				// and the shared name is removed.
				if (stringBuilder.Length > 1)
				{
					this.OwnerSheet.Names.Add(this.OwnerSheet.GetLocale().PrintTitlesName, stringBuilder.ToString(), ReferenceStyle.A1);
					return;
				}
				IName name = this.OwnerSheet.Names[this.OwnerSheet.GetLocale().PrintTitlesName];
				if (name != null)
				{
					name.Delete();
				}
			}
		}

		public string PrintTitleRows
		{
			get
			{
				this.EnsureLoaded();
				try
				{
					IRange iRange = this.OwnerSheet.ParseRange(this.OwnerSheet.GetLocale().PrintTitlesName, ReferenceStyle.A1);
					if (iRange != null)
					{
						StringBuilder stringBuilder = new StringBuilder();
						for (int i = 0; i < iRange.AreaCount; i++)
						{
							IRange area = iRange.GetArea(i);
							if (area.IsEntireRows)
							{
								if (stringBuilder.Length != 0)
								{
									stringBuilder.Append(this.OwnerSheet.GetLocale().ListSeparator());
								}
								stringBuilder.Append(area.Address);
							}
						}
						return stringBuilder.ToString();
					}
				}
				catch
				{
				}
				return "";
			}
			set
			{
				this.EnsureLoaded();
				IRange range = null;
				if (value != null && value.Length != 0)
				{
					range = this.OwnerSheet.ParseRange(value, ReferenceStyle.A1);
					if (range == null || range.AreaCount != 1 || range.IsEntireColumns)
					{
						throw new ArgumentException("Invalid print title rows: '" + value + "'.");
					}
				}
				CalcEngine workbook = this.OwnerSheet.Workbook;
				StringBuilder stringBuilder = new StringBuilder();
				stringBuilder.Append('=');
				// Columns always come first in the combined formula. For example, with columns A:B
				// already set and rows 1:2 given, the formula is "=" + the columns address + the
				// list separator + the rows address.
				stringBuilder.Append(this.PrintTitleColumns);
				if (range != null)
				{
					if (!range.IsEntireRows)
					{
						range = range.EntireRow;
					}
					// The separator is added only when a columns part has already been written
					// after the '='.
					if (stringBuilder.Length > 1)
					{
						stringBuilder.Append(workbook.GetLocale().ListSeparator());
					}
					stringBuilder.Append(range.Address);
				}
				if (stringBuilder.Length > 1)
				{
					this.OwnerSheet.Names.Add(this.OwnerSheet.GetLocale().PrintTitlesName, stringBuilder.ToString(), ReferenceStyle.A1);
					return;
				}
				IName name = this.OwnerSheet.Names[this.OwnerSheet.GetLocale().PrintTitlesName];
				if (name != null)
				{
					name.Delete();
				}
			}
		}

		public string RightFooter
		{
			get
			{
				this.EnsureLoaded();
				return this.FooterTexts[2];
			}
			set
			{
				this.EnsureLoaded();
				// SetIfChanged turns null into an empty string, so the header/footer getters never
				// return null.
				this.SetIfChanged(ref this.FooterTexts[2], value);
			}
		}

		public string RightHeader
		{
			get
			{
				this.EnsureLoaded();
				return this.HeaderTexts[2];
			}
			set
			{
				this.EnsureLoaded();
				this.SetIfChanged(ref this.HeaderTexts[2], value);
			}
		}

		public double RightMargin
		{
			get
			{
				// Margins are stored in inches and exposed in points, at 72 points per inch. For
				// example, the constructor's 0.7 inches reads as 50.4.
				return this.RightMarginInches * 72.0;
			}
			set
			{
				this.EnsureLoaded();
				// Converted to inches before the comparison; setting 54 points stores 0.75.
				value /= 72.0;
				if (this.RightMarginInches != value)
				{
					this.RightMarginInches = value;
					this.MarkDirty();
				}
			}
		}

		public double TopMargin
		{
			get
			{
				return this.TopMarginInches * 72.0;
			}
			set
			{
				this.EnsureLoaded();
				value /= 72.0;
				if (this.TopMarginInches != value)
				{
					this.TopMarginInches = value;
					this.MarkDirty();
				}
			}
		}

		public int Zoom
		{
			get
			{
				this.EnsureLoaded();
				this.ResetUnsavedDefaults();
				// While fit-to-pages is on, the zoom reports 100 regardless of the stored scale.
				// After the reset above, a new instance reports 100 because SetFactoryDefaults has
				// replaced the constructor's 255.
				if (!this.FitEnabled)
				{
					return this.PrintScaleMode;
				}
				return 100;
			}
			set
			{
				this.EnsureLoaded();
				// Values outside 10 to 400 are rejected. An accepted value switches off
				// fit-to-pages even when the scale itself is unchanged.
				if (value < 10 || value > 400)
				{
					throw new ArgumentOutOfRangeException("Page setup zoom must be between 10 and 400.");
				}
				this.ResetUnsavedDefaults();
				if (this.PrintScaleMode != value || this.FitEnabled)
				{
					this.FitEnabled = false;
					this.PrintScaleMode = value;
					this.MarkDirty();
				}
			}
		}

		internal PageSetupInternals(Worksheet2 A_0)
		{
			this.OwnerSheet = A_0;
			// A ScaleFactor of 4 sets only the printer-defaults bit, so orientation reads as
			// Landscape (bit 2 clear) until the first reset applies factory defaults.
			this.ScaleFactor = 4;
			this.HeaderTexts = new string[3];
			this.HeaderTexts[0] = (this.HeaderTexts[1] = (this.HeaderTexts[2] = ""));
			this.FitToWidth = 1;
			this.FirstPageNumber2 = (this.FitToHeight = 1);
			this.FooterTexts = new string[3];
			this.FooterTexts[0] = (this.FooterTexts[1] = (this.FooterTexts[2] = ""));
			this.BottomMargin2 = (this.TopMarginInches = 0.75);
			this.LeftMargin2 = (this.RightMarginInches = 0.7);
			this.HeaderMargin2 = (this.FooterMargin2 = 0.3);
			this.PrintScaleMode = 255;
			this.DraftFlag = true;
		}

		/// <summary>
		/// Applies a second set of margins (1.0 / 0.75 / 0.5 inches), distinct from the
		/// constructor's 0.75 / 0.7 / 0.3. The public point-based properties are bypassed.
		/// </summary>
		internal void ResetMargins()
		{
			this.BottomMargin2 = (this.TopMarginInches = 1.0);
			this.LeftMargin2 = (this.RightMarginInches = 0.75);
			this.HeaderMargin2 = (this.FooterMargin2 = 0.5);
		}

		[SpecialName]
		internal bool IsBlackAndWhite()
		{
			// ScaleFactor bit layout, as read by these accessors: 1 = over-then-down order, 2 =
			// portrait, 4 = printer defaults, 8 = black and white, 0x10 = draft, 0x80 = use first
			// page number, 0x20/0x200 = comments, 0xC00 = print errors.
			return (this.ScaleFactor & 8) != 0;
		}

		[SpecialName]
		internal void SetBlackAndWhite(bool A_0)
		{
			if (A_0)
			{
				this.ScaleFactor |= 8;
			}
			else
			{
				// 65527 is 0xFFF7, which clears only bit 8 and keeps the value within 16 bits.
				this.ScaleFactor &= 65527;
			}
		}

		[SpecialName]
		internal bool IsDraft()
		{
			return (this.ScaleFactor & 0x10) != 0;
		}

		[SpecialName]
		internal void SetDraft(bool A_0)
		{
			if (A_0)
			{
				this.ScaleFactor |= 16;
			}
			else
			{
				this.ScaleFactor &= 65519;
			}
		}

		[SpecialName]
		internal bool UseFirstPageNumber()
		{
			return (this.ScaleFactor & 0x80) != 0;
		}

		[SpecialName]
		internal void SetUseFirstPageNumber(bool A_0)
		{
			if (A_0)
			{
				this.ScaleFactor |= 128;
			}
			else
			{
				this.ScaleFactor &= 65407;
			}
		}

		[SpecialName]
		internal bool UsePrinterDefaults()
		{
			return (this.ScaleFactor & 4) != 0;
		}

		[SpecialName]
		internal void SetUsePrinterDefaults(bool A_0)
		{
			if (A_0)
			{
				this.ScaleFactor |= 4;
			}
			else
			{
				this.ScaleFactor &= 65531;
			}
		}

		[SpecialName]
		internal Order GetOrder()
		{
			if ((this.ScaleFactor & 1) == 0)
			{
				return Order.DownThenOver;
			}
			return Order.OverThenDown;
		}

		[SpecialName]
		internal void SetOrder(Order A_0)
		{
			if (A_0 == Order.OverThenDown)
			{
				this.ScaleFactor |= 1;
			}
			else
			{
				this.ScaleFactor &= 65534;
			}
		}

		[SpecialName]
		internal PageOrientation GetPageOrientation()
		{
			if ((this.ScaleFactor & 2) == 0)
			{
				// A cleared bit 2 means Landscape, so the default 0 is landscape and portrait
				// needs the bit set.
				return PageOrientation.Landscape;
			}
			return PageOrientation.Portrait;
		}

		[SpecialName]
		internal void SetPageOrientation(PageOrientation A_0)
		{
			if (A_0 == PageOrientation.Landscape)
			{
				this.ScaleFactor &= 65533;
			}
			else
			{
				this.ScaleFactor |= 2;
			}
		}

		[SpecialName]
		internal PrintLocation GetPrintComments()
		{
			// Bit 0x20 alone means in place, and 0x20 plus 0x200 (544) means at end. Any other
			// combination, including 0x200 alone, reads as no comments.
			switch (this.ScaleFactor & 0x220)
			{
			case 544:
				return PrintLocation.SheetEnd;
			case 32:
				return PrintLocation.InPlace;
			default:
				return PrintLocation.NoComments;
			}
		}

		[SpecialName]
		internal void SetPrintComments(PrintLocation A_0)
		{
			// 64991 is 0xFDDF, which clears both comment bits before the new combination is ORed
			// in.
			this.ScaleFactor &= 64991;
			if (A_0 == PrintLocation.SheetEnd)
			{
				this.ScaleFactor |= 544;
			}
			else if (A_0 == PrintLocation.InPlace)
			{
				this.ScaleFactor |= 32;
			}
		}

		[SpecialName]
		internal PrintErrors GetPrintErrors()
		{
			// Print errors take two bits at positions 10 and 11. For example, a ScaleFactor of
			// 0x800 gives enum value 2.
			return (PrintErrors)((this.ScaleFactor & 0xC00) >> 10);
		}

		[SpecialName]
		internal void SetPrintErrors(PrintErrors A_0)
		{
			// -3073 is the complement of 0xC00, so the two error bits are cleared before the
			// shifted enum value is ORed in.
			this.ScaleFactor = (ushort)(this.ScaleFactor & -3073 | (int)A_0 << 10);
		}

		internal void EnsureLoaded()
		{
			// Property accessors call this before touching state, so the owner sheet's calculation
			// is brought up to date first.
			this.OwnerSheet.EnsureCalculated();
		}

		internal void CopyFrom(PageSetupInternals A_0)
		{
			this.ScaleFactor = A_0.ScaleFactor;
			this.BottomMargin2 = A_0.BottomMargin2;
			this.CenterOnPageHorizontal = A_0.CenterOnPageHorizontal;
			this.CenterOnPageVertical = A_0.CenterOnPageVertical;
			this.Options = A_0.Options;
			this.Copies = A_0.Copies;
			this.DraftFlag = A_0.DraftFlag;
			this.FirstPageNumber2 = A_0.FirstPageNumber2;
			this.FitEnabled = A_0.FitEnabled;
			this.FitToHeight = A_0.FitToHeight;
			this.FitToWidth = A_0.FitToWidth;
			// Header and footer arrays are copied element by element into new arrays, so later
			// edits through SetIfChanged on one instance do not show in the other.
			this.FooterTexts = new string[A_0.FooterTexts.Length];
			for (int i = 0; i < this.FooterTexts.Length; i++)
			{
				this.FooterTexts[i] = A_0.FooterTexts[i];
			}
			this.FooterMargin2 = A_0.FooterMargin2;
			this.HeaderTexts = new string[A_0.HeaderTexts.Length];
			for (int j = 0; j < this.HeaderTexts.Length; j++)
			{
				this.HeaderTexts[j] = A_0.HeaderTexts[j];
			}
			this.HeaderMargin2 = A_0.HeaderMargin2;
			this.LeftMargin2 = A_0.LeftMargin2;
			this.PaperSizeValue = A_0.PaperSizeValue;
			this.PrinterData = A_0.PrinterData;
			this.PrintGridlines2 = A_0.PrintGridlines2;
			this.PrintHeadingsValue = A_0.PrintHeadingsValue;
			this.HorizontalDpiValue = A_0.HorizontalDpiValue;
			this.VerticalDpiValue = A_0.VerticalDpiValue;
			this.RightMarginInches = A_0.RightMarginInches;
			this.TopMarginInches = A_0.TopMarginInches;
			this.PrintScaleMode = A_0.PrintScaleMode;
		}

		internal void WriteFooterTexts(ref CharBuffer A_0)
		{
			this.WriteTexts(ref A_0, this.FooterTexts);
		}

		internal void WriteHeaderTexts(ref CharBuffer A_0)
		{
			this.WriteTexts(ref A_0, this.HeaderTexts);
		}

		internal void WriteTexts(ref CharBuffer A_0, string[] A_1)
		{
			// The buffer is cleared first. Each non-empty segment is then written as '&' plus its
			// code plus its text; for example, {"", "Page", "x"} becomes "&CPage&Rx".
			A_0.SetLength(0);
			for (int i = 0; i < A_1.Length; i++)
			{
				AppendCode(ref A_0, A_1[i], HeaderFooterCodes[i][0]);
			}
		}

		internal void ReadFlags(RecordWriter A_0)
		{
			this.Options = A_0.ReadUInt16();
		}

		internal void ReadHeaderTexts(RecordWriter A_0)
		{
			// An empty record leaves the current texts untouched rather than clearing them.
			if (A_0.RemainingLength() != 0)
			{
				A_0.ReadString(ref A_0.TextBuffer);
				this.ParseFooters(ref A_0.TextBuffer);
			}
		}

		internal void ReadFooterTexts(RecordWriter A_0)
		{
			if (A_0.RemainingLength() != 0)
			{
				A_0.ReadString(ref A_0.TextBuffer);
				this.ParseHeaders(ref A_0.TextBuffer);
			}
		}

		internal void ReadPrinterData(RecordWriter A_0)
		{
			// Takes all remaining record bytes as the printer data, replacing any earlier array.
			byte[] array = new byte[A_0.RemainingLength()];
			A_0.ReadBytes(array, 0, array.Length);
			this.PrinterData = array;
		}

		internal void AppendPrinterData(RecordWriter A_0)
		{
			// Continuation records grow the existing array. PrinterData must already be non-null
			// here, which ReadPrinterData ensures.
			byte[] array = new byte[this.PrinterData.Length + A_0.RemainingLength()];
			ArrayCopy.Copy(this.PrinterData, array, this.PrinterData.Length);
			A_0.ReadBytes(array, this.PrinterData.Length, A_0.RemainingLength());
			this.PrinterData = array;
		}

		internal void ReadPageSetupData(RecordWriter A_0)
		{
			// Fields are read in fixed record order. Reordering these calls would shift every
			// later value.
			this.PaperSizeValue = (PaperSize)A_0.ReadUInt16();
			this.PrintScaleMode = A_0.ReadUInt16();
			this.FirstPageNumber2 = A_0.ReadUInt16();
			this.FitToWidth = A_0.ReadUInt16();
			this.FitToHeight = A_0.ReadUInt16();
			this.ScaleFactor = A_0.ReadUInt16();
			this.HorizontalDpiValue = A_0.ReadUInt16();
			this.VerticalDpiValue = A_0.ReadUInt16();
			((IFormulaReader)A_0).ReadDouble(ref this.HeaderMargin2);
			((IFormulaReader)A_0).ReadDouble(ref this.FooterMargin2);
			this.Copies = A_0.ReadUInt16();
		}

		internal void ReadPrintOptions(IAnchorValue A_0)
		{
			// Unrecognised attributes are skipped, and FinishElement closes the element after all
			// attributes have been consumed.
			A_0.ForEachAttribute(() =>
			{
				switch (A_0.AttributeName())
				{
				case "horizontalCentered":
					this.CenterOnPageHorizontal = A_0.AttributeBool();
					break;
				case "verticalCentered":
					this.CenterOnPageVertical = A_0.AttributeBool();
					break;
				case "headings":
					this.PrintHeadingsValue = A_0.AttributeBool();
					break;
				case "gridLines":
					this.PrintGridlines2 = A_0.AttributeBool();
					break;
				case "gridLinesSet":
					this.DraftFlag = A_0.AttributeBool();
					break;
				default:
					A_0.SkipAttribute();
					break;
				}
			});
			A_0.FinishElement();
		}

		internal void WritePrintOptions(PartWriter A_0)
		{
			// The element is written only when at least one option differs from its default. A
			// DraftFlag of false counts as non-default and is written as gridLinesSet="false".
			if (this.CenterOnPageHorizontal | this.CenterOnPageVertical | this.PrintHeadingsValue | this.PrintGridlines2 | !this.DraftFlag)
			{
				A_0.StartElement("printOptions");
				A_0.WriteBoolAttributeIfTrue("horizontalCentered", this.CenterOnPageHorizontal);
				A_0.WriteBoolAttributeIfTrue("verticalCentered", this.CenterOnPageVertical);
				A_0.WriteBoolAttributeIfTrue("headings", this.PrintHeadingsValue);
				A_0.WriteBoolAttributeIfTrue("gridLines", this.PrintGridlines2);
				A_0.WriteBoolAttributeIfFalse("gridLinesSet", this.DraftFlag);
				A_0.EndElement();
			}
		}

		internal void ReadPageSetup(IAnchorValue A_0)
		{
			// Attributes are written only when non-default, so factory values are applied first.
			// The printer-defaults bit is cleared so that only an explicit usePrinterDefaults
			// attribute can set it again.
			this.SetFactoryDefaults();
			this.SetUsePrinterDefaults(false);
			A_0.ForEachAttribute(() =>
			{
				string text = A_0.AttributeName();
				switch (text)
				{
				case "paperSize":
					this.PaperSizeValue = (PaperSize)A_0.AttributeInt();
					break;
				case "scale":
					this.PrintScaleMode = A_0.AttributeInt();
					break;
				case "firstPageNumber":
				{
					long num = A_0.AttributeLong();
					// Values outside 1 to int.MaxValue are ignored, and the previous first page
					// number stays in place.
					if (num >= 1 && num <= int.MaxValue)
					{
						this.FirstPageNumber2 = (int)num;
					}
					break;
				}
				case "fitToWidth":
					this.FitToWidth = (ushort)A_0.AttributeInt();
					break;
				case "fitToHeight":
					this.FitToHeight = (ushort)A_0.AttributeInt();
					break;
				case "pageOrder":
					// The string returned by ReportInvalidValue is compared against the accepted
					// values. "downThenOver" leaves the order bit unchanged, and anything
					// unrecognised is reported through InvalidAttributeValue.
					text = A_0.ReportInvalidValue();
					if (text == "downThenOver")
					{
						break;
					}
					if (text == "overThenDown")
					{
						this.SetOrder(Order.OverThenDown);
						break;
					}
					A_0.InvalidAttributeValue();
					break;
				case "orientation":
					text = A_0.ReportInvalidValue();
					switch (text)
					{
					case "default":
						break;
					case "landscape":
						this.SetPageOrientation(PageOrientation.Landscape);
						break;
					case "portrait":
						this.SetPageOrientation(PageOrientation.Portrait);
						break;
					default:
						A_0.InvalidAttributeValue();
						break;
					}
					break;
				case "usePrinterDefaults":
					// Inverted: an XML value of false sets bit 4, which WritePageSetup writes back
					// as usePrinterDefaults="false".
					this.SetUsePrinterDefaults(!A_0.AttributeBool());
					break;
				case "blackAndWhite":
					this.SetBlackAndWhite(A_0.AttributeBool());
					break;
				case "draft":
					this.SetDraft(A_0.AttributeBool());
					break;
				case "cellComments":
					text = A_0.ReportInvalidValue();
					switch (text)
					{
					case "none":
						break;
					case "asDisplayed":
						this.SetPrintComments(PrintLocation.InPlace);
						break;
					case "atEnd":
						this.SetPrintComments(PrintLocation.SheetEnd);
						break;
					default:
						A_0.InvalidAttributeValue();
						break;
					}
					break;
				case "useFirstPageNumber":
					this.SetUseFirstPageNumber(A_0.AttributeBool());
					break;
				case "errors":
					text = A_0.ReportInvalidValue();
					switch (text)
					{
					case "displayed":
						break;
					case "blank":
						this.SetPrintErrors(PrintErrors.AsBlank);
						break;
					case "dash":
						this.SetPrintErrors(PrintErrors.AsDash);
						break;
					case "NA":
						this.SetPrintErrors(PrintErrors.AsNA);
						break;
					default:
						A_0.InvalidAttributeValue();
						break;
					}
					break;
				case "horizontalDpi":
				{
					ushort dpi;
					// Values that do not fit a ushort leave the factory 600 in place.
					if (A_0.TryAttributeUShort(out dpi))
					{
						this.HorizontalDpiValue = dpi;
					}
					break;
				}
				case "verticalDpi":
				{
					ushort dpi;
					if (A_0.TryAttributeUShort(out dpi))
					{
						this.VerticalDpiValue = dpi;
					}
					break;
				}
				case "copies":
					this.Copies = (ushort)A_0.AttributeInt();
					break;
				case "id":
					break;
				default:
					A_0.SkipAttribute();
					break;
				}
			});
			A_0.FinishElement();
		}

		internal void WritePageSetup(PartWriter A_0, string A_1, bool A_2)
		{
			// Because && binds tighter than ||, A_2 only suppresses the fit, order, comments and
			// errors checks. A cleared printer-defaults bit, black and white, draft, first page
			// number or more than one copy always forces the element.
			if (!A_2 && (this.FitToWidth != 1 || this.FitToHeight != 1 || this.GetOrder() != Order.DownThenOver || this.GetPrintComments() != PrintLocation.NoComments || this.GetPrintErrors() != PrintErrors.AsDisplayed) || !this.UsePrinterDefaults() || this.IsBlackAndWhite() || this.IsDraft() || this.UseFirstPageNumber() || this.Copies > 1)
			{
				A_0.StartElement2(A_1, "pageSetup");
				if (!this.UsePrinterDefaults())
				{
					// Letter and a scale of 100 are the factory defaults and are omitted. Scale is
					// also omitted whenever A_2 is true.
					if (this.PaperSizeValue != PaperSize.Letter)
					{
						A_0.WriteIntAttribute("paperSize", (int)this.PaperSizeValue);
					}
					if (this.PrintScaleMode != 100 && !A_2)
					{
						A_0.WriteIntAttribute("scale", this.PrintScaleMode);
					}
				}
				if (this.UseFirstPageNumber() && this.FirstPageNumber2 != 1)
				{
					A_0.WriteIntAttribute("firstPageNumber", this.FirstPageNumber2);
				}
				if (!A_2)
				{
					if (this.FitToWidth != 1)
					{
						A_0.WriteIntAttribute("fitToWidth", this.FitToWidth);
					}
					if (this.FitToHeight != 1)
					{
						A_0.WriteIntAttribute("fitToHeight", this.FitToHeight);
					}
					if (this.GetOrder() != Order.DownThenOver)
					{
						A_0.WriteStringAttribute("pageOrder", "overThenDown");
					}
				}
				// The bit is round-tripped as usePrinterDefaults="false", matching ReadPageSetup.
				// Orientation is written only when the bit is clear.
				if (this.UsePrinterDefaults())
				{
					if (!A_2)
					{
						A_0.WriteBoolAttribute("usePrinterDefaults", false);
					}
				}
				else
				{
					A_0.WriteStringAttribute("orientation", (this.GetPageOrientation() == PageOrientation.Landscape) ? "landscape" : "portrait");
				}
				A_0.WriteBoolAttributeIfTrue("blackAndWhite", this.IsBlackAndWhite());
				A_0.WriteBoolAttributeIfTrue("draft", this.IsDraft());
				if (this.GetPrintComments() != PrintLocation.NoComments && !A_2)
				{
					A_0.WriteStringAttribute("cellComments", (this.GetPrintComments() == PrintLocation.InPlace) ? "asDisplayed" : "atEnd");
				}
				A_0.WriteBoolAttributeIfTrue("useFirstPageNumber", this.UseFirstPageNumber());
				if (!A_2)
				{
					string text = null;
					switch (this.GetPrintErrors())
					{
					case PrintErrors.AsBlank:
						text = "blank";
						break;
					case PrintErrors.AsDash:
						text = "dash";
						break;
					case PrintErrors.AsNA:
						text = "NA";
						break;
					case PrintErrors.AsDisplayed:
						break;
					}
					if (text != null)
					{
						A_0.WriteStringAttribute("errors", text);
					}
				}
				if (!this.UsePrinterDefaults())
				{
					// Zero and 600 are both omitted. For example, a loaded value of 300 is
					// written, while 600 from SetFactoryDefaults is not.
					if (this.HorizontalDpiValue != 0 && this.HorizontalDpiValue != 600)
					{
						A_0.WriteIntAttribute("horizontalDpi", this.HorizontalDpiValue);
					}
					if (this.VerticalDpiValue != 0 && this.VerticalDpiValue != 600)
					{
						A_0.WriteIntAttribute("verticalDpi", this.VerticalDpiValue);
					}
					if (this.Copies > 1)
					{
						A_0.WriteIntAttribute("copies", this.Copies);
					}
				}
				A_0.EndElement();
			}
		}

		internal void ReadHeaderFooter(IAnchorValue A_0)
		{
			A_0.ForEachAttribute(() =>
			{
				string text = A_0.AttributeName();
				// These four attributes are recognised but not kept; any other attribute is
				// skipped.
				if (text == "differentOddEven" || text == "differentFirst" || text == "scaleWithDoc" || text == "alignWithMargins")
				{
					A_0.IgnoreAttribute();
				}
				else
				{
					A_0.SkipAttribute();
				}
			});
			A_0.ForEachChildElement(() =>
			{
				switch (A_0.ElementName())
				{
				// Only the odd header and footer are kept, parsed through the workbook's shared
				// refBuffer. Even and first-page variants are skipped.
				case "oddHeader":
					A_0.ReadElementText(ref this.OwnerSheet.Workbook.refBuffer);
					this.ParseHeaders(ref this.OwnerSheet.Workbook.refBuffer);
					break;
				case "oddFooter":
					A_0.ReadElementText(ref this.OwnerSheet.Workbook.refBuffer);
					this.ParseFooters(ref this.OwnerSheet.Workbook.refBuffer);
					break;
				case "evenHeader":
				case "evenFooter":
				case "firstHeader":
				case "firstFooter":
					A_0.SkipElement();
					break;
				default:
					A_0.UnknownElement();
					break;
				}
			});
		}

		internal void WriteHeaderFooter(PartWriter A_0, string A_1)
		{
			// The headerFooter element is written only when at least one of the six segments has
			// text.
			bool flag = this.HasAnyText(this.HeaderTexts);
			bool flag2 = this.HasAnyText(this.FooterTexts);
			if (flag || flag2)
			{
				A_0.StartElement2(A_1, "headerFooter");
				if (flag)
				{
					this.WriteTexts(A_0, A_1, "oddHeader", this.HeaderTexts);
				}
				if (flag2)
				{
					this.WriteTexts(A_0, A_1, "oddFooter", this.FooterTexts);
				}
				A_0.EndElement();
			}
		}

		private bool HasAnyText(string[] A_0)
		{
			for (int i = 0; i < A_0.Length; i++)
			{
				if (A_0[i] != null && A_0[i].Length != 0)
				{
					return true;
				}
			}
			return false;
		}

		private void WriteTexts(PartWriter A_0, string A_1, string A_2, string[] A_3)
		{
			A_0.StartElement2(A_1, A_2);
			for (int i = 0; i < A_3.Length; i++)
			{
				string text = A_3[i];
				if (text != null && text.Length != 0)
				{
					// Each non-empty segment is prefixed with '&' plus its code, and its text is
					// escaped. Empty segments produce nothing.
					A_0.OutputWriter.WriteString("&");
					A_0.OutputWriter.WriteString(HeaderFooterCodes[i]);
					A_0.WriteEscapedText(text);
				}
			}
			A_0.EndElement();
		}

		internal void ParseFooters(ref CharBuffer A_0)
		{
			this.ReadHeaderFooterTexts(ref A_0, this.FooterTexts);
		}

		internal void ParseHeaders(ref CharBuffer A_0)
		{
			this.ReadHeaderFooterTexts(ref A_0, this.HeaderTexts);
		}

		internal void ReadHeaderFooterTexts(ref CharBuffer A_0, string[] A_1)
		{
			// All three segments are cleared first, so a parse always fully replaces the earlier
			// texts.
			A_1[0] = (A_1[1] = (A_1[2] = ""));
			FormatCursor cursor = new FormatCursor(this.OwnerSheet.GetLocale(), A_0);
			// Text before any section code goes to the center segment (index 1). For example,
			// "abc&Lx&Ry" gives center "abc", left "x" and right "y".
			int num = 1;
			int i = 0;
			CodeMap codeMap = this.OwnerSheet.GetLocale();
			while (!cursor.IsAtEnd())
			{
				// A trailing '&' with no following character is treated as plain text.
				if (cursor.PeekChar(0) == '&' && cursor.Remaining() > 1)
				{
					int num2;
					// Codes are matched case-insensitively through the locale, so "&l" also
					// switches to the left segment.
					switch (codeMap.ToUpper(cursor.PeekChar(1)))
					{
					case 'L':
						num2 = 0;
						break;
					case 'C':
						num2 = 1;
						break;
					case 'R':
						num2 = 2;
						break;
					default:
						// Other codes such as "&P" stay inside the current segment; only the
						// cursor moves past them.
						cursor.Advance(2);
						continue;
					}
					// The text since the last section code is flushed to the segment that was
					// active. A code repeated later appends to that segment's existing text.
					AppendSegment(ref A_1[num], ref cursor, i);
					cursor.Advance(2);
					i = cursor.Position();
					num = num2;
				}
				else
				{
					cursor.MoveNext();
				}
			}
			// Flushes the last open segment once the end of the input is reached.
			AppendSegment(ref A_1[num], ref cursor, i);
		}

		private static void AppendCode(ref CharBuffer A_0, string A_1, char A_2)
		{
			// Empty segments are left out entirely, so no bare code is emitted.
			if (A_1.Length != 0)
			{
				A_0.Append('&');
				A_0.Append(A_2);
				A_0.AppendString(A_1);
			}
		}

		private static void AppendSegment(ref string A_0, ref FormatCursor A_1, int A_2)
		{
			// Nothing is added when no characters lie between the segment start A_2 and the cursor
			// position.
			if (A_1.Position() > A_2)
			{
				if (A_0.Length != 0)
				{
					A_0 += A_1.Substring(A_2, A_1.Position() - A_2);
				}
				else
				{
					A_0 = A_1.Substring(A_2, A_1.Position() - A_2);
				}
			}
		}

		private static void ValidateFitToPages(int A_0)
		{
			// Accepts 0 to 32767 and throws ArgumentOutOfRangeException for anything else.
			if (A_0 < 0 || A_0 > 32767)
			{
				throw new ArgumentOutOfRangeException("Fit to pages value must be between 0 and 32767.");
			}
		}

		private void ResetUnsavedDefaults()
		{
			this.ResetIfUsingPrinterDefaults(false);
		}

		private void SetFactoryDefaults()
		{
			this.Copies = 1;
			this.SetPageOrientation(PageOrientation.Portrait);
			this.PaperSizeValue = PaperSize.Letter;
			this.VerticalDpiValue = 600;
			this.HorizontalDpiValue = 600;
			this.PrintScaleMode = 100;
		}

		/// <summary>
		/// Only acts while the printer-defaults bit is set. It applies factory values and clears
		/// the bit, so later calls do nothing. With A_0 true it also pushes the settings into the
		/// sheet's metrics, and any failure there is ignored.
		/// </summary>
		internal void ResetIfUsingPrinterDefaults(bool A_0)
		{
			if (this.UsePrinterDefaults())
			{
				this.SetFactoryDefaults();
				this.SetUsePrinterDefaults(false);
				if (A_0)
				{
					try
					{
						this.OwnerSheet.GetMetrics().ApplyPageSetup(this);
					}
					catch (Exception)
					{
					}
				}
			}
		}

		private void MarkDirty()
		{
			// Raises the owner sheet's change notification with AlignKind.Align5, which every
			// setter in this class uses.
			this.OwnerSheet.RaiseChanged(AlignKind.Align5);
		}

		private void SetIfChanged(ref string A_0, string A_1)
		{
			if (A_1 == null)
			{
				A_1 = "";
			}
			// The comparison is ordinal string equality, so only a real text change marks the
			// sheet dirty.
			if (!A_1.Equals(A_0))
			{
				A_0 = A_1;
				this.MarkDirty();
			}
		}
	}

	internal partial class RangeImpl : IRange, IEnumerable, IPrintable, IHyperlinks
	{
		private readonly Worksheet2 sheet;

		private CellFormat RangeCacheValue;

		private Range2 area;

		[SpecialName]
		internal virtual Range2[] GetAreas()
		{
			// Returns null here; derived types may return their own areas.
			return null;
		}

		IHyperlink IHyperlinks.Add(IRange A_0, string A_1, string A_2, string A_3, string A_4)
		{
			// MergeCells2 runs before the add and before each lookup below, which call it first as
			// well.
			this.MergeCells2();
			return this.sheet.PivotTables.Add(A_0, A_1, A_2, A_3, A_4);
		}

		IHyperlink IHyperlinks.this[int A_0]
		{
			get
			{
				this.MergeCells2();
				CellBand.FormatStore store = this.sheet.PivotTables;
				int num = store.GetCount();
				for (int i = 0; i < num; i++)
				{
					CellBand hyperlink = store.GetAt(i);
					// Returns the A_0-th entry whose range intersects this range's area, counting
					// only intersecting entries in store order. It throws IndexOutOfRangeException
					// if there are fewer.
					if (hyperlink.GetRange().Intersects(this.area))
					{
						if (A_0 == 0)
						{
							return hyperlink;
						}
						A_0--;
					}
				}
				throw new IndexOutOfRangeException();
			}
		}

		int IHyperlinks.Count
		{
			get
			{
				HyperlinkCountState state = new HyperlinkCountState();
				state.Source = this;
				this.MergeCells2();
				state.Length = this.sheet.PivotTables.GetCount();
				state.Total = 0;
				// The parallel path is used only with at least 4096 entries and ParallelEnabled
				// set; smaller stores are counted sequentially over [0, Length).
				if (state.Length >= 4096 && IHostOwner.ParallelEnabled)
				{
					// Ceiling division into chunks of 1024. For example, 5000 entries give (5000 +
					// 1023) >> 10 = 5 chunks.
					int num = state.Length + 1024 - 1 >> 10;
					// Each worker's local count starts from the cached GetZero factory.
					// ProcessChunk handles one chunk, and AddTotal merges each local count into
					// state.Total.
					Parallel.For<int>(0, num, ParallelCounter.Factory ?? (ParallelCounter.Factory = new Func<int>(ParallelCounter.Instance.GetZero)), new Func<int, ParallelLoopState, int, int>(state.ProcessChunk), new Action<int>(state.AddTotal));
					return state.Total;
				}
				return this.sheet.PivotTables.CountOverlapping(ref this.area, 0, state.Length);
			}
		}
	}
}
