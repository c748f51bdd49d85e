	/*
	 * Holds a worksheet's print settings and converts them to and from the public page setup
	 * interface, binary records and XML attributes. Margins are kept as raw doubles that the
	 * public properties multiply or divide by 72. Print area and print titles are not stored as
	 * fields; they live as defined names on the owning worksheet, which the getters parse and the
	 * setters replace or delete. Orientation, page order, comment placement, error display and
	 * several switches share one 16-bit Flags word through paired Get/Set helpers. Header and
	 * footer text is split into left, center and right sections, joined with &L/&C/&R codes when
	 * written and split again when read. A range type filters the sheet's hyperlinks to those
	 * touching its area and defines equality and hashing on sheet, options and areas.
	 */
	using System;
	using System.Text;

	internal partial class BiffSheet : CellRef, SpreadsheetGear.IWorksheet, SpreadsheetGear.ISheet, SpreadsheetGear.IPrintable, SpreadsheetGear.Advanced.Cells.IValues, ISheetLayout, SpreadsheetGear.ITab, IBaseHashable<BiffSheet> {
		internal sealed partial class PageSetupImpl : SpreadsheetGear.IPageSetup {
			/// <summary>
			/// Section codes by index: 0 is left, 1 is center, 2 is right. The same index order is
			/// used for the Headers and Footers arrays and by ReadSections when it maps a code back
			/// to an index.
			/// </summary>
			private static readonly string[] FooterCodes = new string[] { "L", "C", "R" };

			public bool PrintHeadings
			{
				get
				{
					return this.Headings;
				}
				set
				{
					// Every setter first checks access on the owning worksheet, and raises a
					// change notice only when the value really differs, so setting the same value
					// twice notifies once.
					this.EnsureAccessible();
					if (this.Headings != value)
					{
						this.Headings = value;
						this.NotifyChanged();
					}
				}
			}

			public bool PrintNotes
			{
				get
				{
					// True for both in-place and end-of-sheet comment printing; setting true
					// always chooses end of sheet, so true then false then true will not restore
					// in-place printing.
					return this.GetCellComments() != SpreadsheetGear.PrintLocation.NoComments;
				}
				set
				{
					this.PrintComments = value ? SpreadsheetGear.PrintLocation.SheetEnd : SpreadsheetGear.PrintLocation.NoComments;
				}
			}

			public string PrintArea
			{
				get
				{
					string empty;
					this.EnsureAccessible();
					try
					{
						// Resolves the locale-specific print area name against the sheet. A
						// missing name, a null result or any exception all give an empty string,
						// so callers never see a failure from this getter.
						SpreadsheetGear.IRange range = this.Worksheet.EvaluateRange(this.Worksheet.GetLocale().PrintAreaName);
						if (range != null)
						{
							empty = range.Address;
							return empty;
						}
					}
					catch
					{
					}
					empty = "";
					return empty;
				}
				set
				{
					SpreadsheetGear.IRange range;
					this.EnsureAccessible();
					// A null or empty value removes the print area; anything else must parse as an
					// A1 range or the setter throws before touching the name.
					if (value != null && value.Length != 0)
					{
						range = this.Worksheet.ParseRange(value, SpreadsheetGear.ReferenceStyle.A1);
						if (range == null)
						{
							throw new ArgumentException(string.Concat("Invalid print area: '", value, "'."));
						}
						// The name is stored as a formula, so "=" is prefixed to the normalized
						// address of the parsed range rather than to the caller's text.
						this.Worksheet.Names.Add(this.Worksheet.GetLocale().PrintAreaName, string.Concat("=", range.Address), SpreadsheetGear.ReferenceStyle.A1);
					}
					else
					{
						SpreadsheetGear.IName item = this.Worksheet.Names[this.Worksheet.GetLocale().PrintAreaName];
						if (item != null)
						{
							item.Delete();
						}
					}
				}
			}

			public string PrintTitleColumns
			{
				get
				{
					string empty;
					this.EnsureAccessible();
					try
					{
						// Print titles for rows and columns share one defined name, so this getter
						// keeps only the whole-column areas of that name and joins them with the
						// locale's list separator.
						SpreadsheetGear.IRange range = this.Worksheet.ParseRange(this.Worksheet.GetLocale().PrintTitlesName, SpreadsheetGear.ReferenceStyle.A1);
						if (range != null)
						{
							StringBuilder stringBuilders = new StringBuilder();
							for (int i = 0; i < range.AreaCount; i++)
							{
								SpreadsheetGear.IRange area = range.GetArea(i);
								if (area.IsEntireColumns)
								{
									if (stringBuilders.Length != 0)
									{
										stringBuilders.Append(this.Worksheet.GetLocale().ListSeparator());
									}
									stringBuilders.Append(area.Address);
								}
							}
							empty = stringBuilders.ToString();
							return empty;
						}
					}
					catch
					{
					}
					empty = "";
					return empty;
				}
				set
				{
					this.EnsureAccessible();
					SpreadsheetGear.IRange range = null;
					if (value != null && value.Length != 0)
					{
						range = this.Worksheet.ParseRange(value, SpreadsheetGear.ReferenceStyle.A1);
						// Only one area is accepted, and a whole-row range is rejected because
						// rows belong to PrintTitleRows; a partial range such as B2:C5 passes and
						// is widened below.
						if (range == null || range.AreaCount != 1 || range.IsEntireRows)
						{
							throw new ArgumentException(string.Concat("Invalid print title columns: '", value, "'."));
						}
					}
					CalcEngine engine = this.Worksheet.calcEngine;
					StringBuilder stringBuilders = new StringBuilder();
					stringBuilders.Append('=');
					if (range != null)
					{
						if (!range.IsEntireColumns)
						{
							// A partial range is widened to its whole columns, e.g. B2:C5 becomes
							// columns B to C, because the shared name only keeps whole-column
							// areas as column titles.
							range = range.EntireColumn;
						}
						stringBuilders.Append(range.Address);
					}
					// The current row titles must be read before the name is replaced below,
					// otherwise they would be lost. The result is "=" then the columns, then the
					// separator, then the existing rows.
					string printTitleRows = this.PrintTitleRows;
					if (printTitleRows.Length != 0)
					{
						if (stringBuilders.Length > 1)
						{
							stringBuilders.Append(engine.GetLocale().ListSeparator());
						}
						stringBuilders.Append(printTitleRows);
					}
					// A builder holding only "=" means neither columns nor rows remain, so the
					// shared name is deleted rather than written as an empty formula.
					if (stringBuilders.Length <= 1)
					{
						SpreadsheetGear.IName item = this.Worksheet.Names[this.Worksheet.GetLocale().PrintTitlesName];
						if (item != null)
						{
							item.Delete();
						}
						return;
					}
					this.Worksheet.Names.Add(this.Worksheet.GetLocale().PrintTitlesName, stringBuilders.ToString(), SpreadsheetGear.ReferenceStyle.A1);
				}
			}

			public string PrintTitleRows
			{
				get
				{
					string empty;
					this.EnsureAccessible();
					try
					{
						SpreadsheetGear.IRange range = this.Worksheet.ParseRange(this.Worksheet.GetLocale().PrintTitlesName, SpreadsheetGear.ReferenceStyle.A1);
						if (range != null)
						{
							StringBuilder stringBuilders = new StringBuilder();
							for (int i = 0; i < range.AreaCount; i++)
							{
								SpreadsheetGear.IRange area = range.GetArea(i);
								if (area.IsEntireRows)
								{
									if (stringBuilders.Length != 0)
									{
										stringBuilders.Append(this.Worksheet.GetLocale().ListSeparator());
									}
									stringBuilders.Append(area.Address);
								}
							}
							empty = stringBuilders.ToString();
							return empty;
						}
					}
					catch
					{
					}
					empty = "";
					return empty;
				}
				set
				{
					this.EnsureAccessible();
					SpreadsheetGear.IRange range = null;
					if (value != null && value.Length != 0)
					{
						range = this.Worksheet.ParseRange(value, SpreadsheetGear.ReferenceStyle.A1);
						// Mirrors the column setter: one area only, and whole-column ranges are
						// rejected because they belong to PrintTitleColumns.
						if (range == null || range.AreaCount != 1 || range.IsEntireColumns)
						{
							throw new ArgumentException(string.Concat("Invalid print title rows: '", value, "'."));
						}
					}
					CalcEngine engine = this.Worksheet.calcEngine;
					StringBuilder stringBuilders = new StringBuilder();
					stringBuilders.Append('=');
					// Existing column titles are placed first and the new rows after them, the
					// same order the column setter produces, so both setters rebuild the name
					// consistently.
					stringBuilders.Append(this.PrintTitleColumns);
					if (range != null)
					{
						if (!range.IsEntireRows)
						{
							range = range.EntireRow;
						}
						// A length above 1 means column text follows "=", so a separator is needed
						// before the row part; with no columns the rows follow "=" directly.
						if (stringBuilders.Length > 1)
						{
							stringBuilders.Append(engine.GetLocale().ListSeparator());
						}
						stringBuilders.Append(range.Address);
					}
					if (stringBuilders.Length <= 1)
					{
						SpreadsheetGear.IName item = this.Worksheet.Names[this.Worksheet.GetLocale().PrintTitlesName];
						if (item != null)
						{
							item.Delete();
						}
						return;
					}
					this.Worksheet.Names.Add(this.Worksheet.GetLocale().PrintTitlesName, stringBuilders.ToString(), SpreadsheetGear.ReferenceStyle.A1);
				}
			}

			public string RightFooter
			{
				get
				{
					this.EnsureAccessible();
					// Index 2 is the right section; the left and center sections use indices 0 and
					// 1 in the same arrays.
					return this.Footers[2];
				}
				set
				{
					this.EnsureAccessible();
					this.SetIfChanged(ref this.Footers[2], value);
				}
			}

			public string RightHeader
			{
				get
				{
					this.EnsureAccessible();
					return this.Headers[2];
				}
				set
				{
					this.EnsureAccessible();
					this.SetIfChanged(ref this.Headers[2], value);
				}
			}

			public double RightMargin
			{
				get
				{
					// The stored value is multiplied by 72 on read and divided by 72 on write,
					// e.g. the constructor's 0.7 reads back as 50.4.
					return this.RightMargin2 * 72;
				}
				set
				{
					this.EnsureAccessible();
					// The division happens before the comparison, so a new value is compared with
					// the stored one in the same unit and an equal value raises no change notice.
					value = value / 72;
					if (this.RightMargin2 != value)
					{
						this.RightMargin2 = value;
						this.NotifyChanged();
					}
				}
			}

			public double TopMargin
			{
				get
				{
					return this.TopMargin2 * 72;
				}
				set
				{
					this.EnsureAccessible();
					value = value / 72;
					if (this.TopMargin2 != value)
					{
						this.TopMargin2 = value;
						this.NotifyChanged();
					}
				}
			}

			public int Zoom
			{
				get
				{
					int num;
					this.EnsureAccessible();
					// Reading the zoom can change state: while the printer-defaults bit is set,
					// this resets paper, resolution, copies and scale to their defaults and clears
					// that bit.
					this.ResetSettings();
					if (this.UseDefaultZoom)
					{
						// When UseDefaultZoom is set the stored scale is ignored and 100 is
						// reported.
						num = 100;
					}
					else
					{
						num = this.ftp;
					}
					return num;
				}
				set
				{
					this.EnsureAccessible();
					// Values outside 10 to 400 throw before any state is touched, including the
					// printer-defaults reset.
					if (value < 10 || value > 400)
					{
						throw new ArgumentOutOfRangeException("Page setup zoom must be between 10 and 400.");
					}
					this.ResetSettings();
					// Also writes when the value matches but UseDefaultZoom is set, because
					// clearing that flag changes what the getter returns.
					if (this.ftp != value || this.UseDefaultZoom)
					{
						this.UseDefaultZoom = false;
						this.ftp = value;
						this.NotifyChanged();
					}
				}
			}

			internal PageSetupImpl(BiffSheet worksheet)
			{
				// Flags value 4 sets only the printer-defaults bit, so the first zoom access or
				// ResetPrinterSettings call applies ResetDefaults and replaces the initial scale
				// below with 100.
				this.Flags = 4;
				this.Headers = new string[3];
				// All sections start as empty strings rather than null, so SetIfChanged and the
				// writers can compare and measure them without null checks.
				this.Headers[0] = (this.Headers[1] = (this.Headers[2] = ""));
				ushort num1 = 1;
				ushort num2 = (ushort)num1;
				ushort num3 = (ushort)num1;
				this.FitToWidth = (ushort)num1;
				this.FitToHeight = num3;
				this.FirstPageNumber = num2;
				this.Footers = new string[3];
				this.Footers[0] = (this.Footers[1] = (this.Footers[2] = ""));
				this.TopMargin2 = 0.75;
				this.BottomMargin = 0.75;
				// Initial scale of 255; while the printer-defaults bit stays set, ResetSettings
				// overwrites it with 100 before Zoom can report it.
				this.ftp = 0xff;
				this.GridLinesSet = true;
				this.RightMargin2 = 0.7;
				this.LeftMargin = this.RightMargin2;
				this.FooterMargin = 0.3;
				this.HeaderMargin = this.FooterMargin;
				this.Worksheet = worksheet;
			}

			/// <summary>
			/// Replaces the constructor's margins (0.75 top and bottom, 0.7 sides, 0.3 header and
			/// footer) with 1, 0.75 and 0.5, without raising a change notice.
			/// </summary>
			internal void ApplyDefaultMargins()
			{
				this.TopMargin2 = 1;
				this.BottomMargin = 1;
				this.RightMargin2 = 0.75;
				this.LeftMargin = this.RightMargin2;
				this.FooterMargin = 0.5;
				this.HeaderMargin = this.FooterMargin;
			}

			/// <summary>
			/// Bit 1 set means portrait; a clear bit means landscape, so a Flags value of 0 reads
			/// as landscape.
			/// </summary>
			internal SpreadsheetGear.PageOrientation GetOrientation()
			{
				SpreadsheetGear.PageOrientation landscape;
				if ((this.Flags & 2) != 0)
				{
					landscape = SpreadsheetGear.PageOrientation.Portrait;
				}
				else
				{
					landscape = SpreadsheetGear.PageOrientation.Landscape;
				}
				return landscape;
			}

			/// <summary>
			/// Bit 0 set means over then down; clear means down then over.
			/// </summary>
			internal SpreadsheetGear.Order GetOrder()
			{
				SpreadsheetGear.Order downThenOver;
				if ((this.Flags & 1) != 0)
				{
					downThenOver = SpreadsheetGear.Order.OverThenDown;
				}
				else
				{
					downThenOver = SpreadsheetGear.Order.DownThenOver;
				}
				return downThenOver;
			}

			/// <summary>
			/// Bits 10 and 11 hold the print-errors value, e.g. Flags 0x0800 gives (0x0800 &amp;
			/// 0x0C00) &gt;&gt; 10 = 2.
			/// </summary>
			internal SpreadsheetGear.PrintErrors GetPrintErrors()
			{
				ushort num = this.Flags;
				return (SpreadsheetGear.PrintErrors)((num & 3072) >> 10);
			}

			/// <summary>
			/// Comments use two bits: 32 alone means in place, 32 plus 512 (544) means end of
			/// sheet; bit 512 without 32, or neither bit, reads as no comments.
			/// </summary>
			internal SpreadsheetGear.PrintLocation GetCellComments()
			{
				SpreadsheetGear.PrintLocation noComments;
				switch (this.Flags & 544)
				{
					case 32:
					{
						noComments = SpreadsheetGear.PrintLocation.InPlace;
						break;
					}
					case 544:
					{
						noComments = SpreadsheetGear.PrintLocation.SheetEnd;
						break;
					}
					default:
					{
						noComments = SpreadsheetGear.PrintLocation.NoComments;
						break;
					}
				}
				return noComments;
			}

			internal bool GetBlackAndWhite()
			{
				return (this.Flags & 8) != 0;
			}

			internal bool GetUseFirstPageNumber()
			{
				return (this.Flags & 128) != 0;
			}

			internal bool GetDraft()
			{
				return (this.Flags & 16) != 0;
			}

			internal bool GetUsePrinterDefaults()
			{
				return (this.Flags & 4) != 0;
			}

			internal void SetBlackAndWhite(bool value)
			{
				if (!value)
				{
					// Each clearing mask is the 16-bit complement of its bit, e.g. 65527 is
					// 0xFFF7, which clears bit 3 (8) and keeps the rest.
					this.Flags &= 65527;
				}
				else
				{
					this.Flags |= 8;
				}
			}

			internal void SetOrder(SpreadsheetGear.Order value)
			{
				if (value != SpreadsheetGear.Order.OverThenDown)
				{
					this.Flags &= 65534;
				}
				else
				{
					this.Flags |= 1;
				}
			}

			internal void SetOrientation(SpreadsheetGear.PageOrientation value)
			{
				// Any value other than Landscape sets bit 1, matching GetOrientation, which reads
				// a set bit as portrait.
				if (value != SpreadsheetGear.PageOrientation.Landscape)
				{
					this.Flags |= 2;
				}
				else
				{
					this.Flags &= 65533;
				}
			}

			internal void SetPrintErrors(SpreadsheetGear.PrintErrors value)
			{
				// -3073 is the complement of 0x0C00, so bits 10 and 11 are cleared before the new
				// value is shifted into them; all other bits are kept.
				this.Flags = (ushort)(this.Flags & -3073 | (int)value << 10);
			}

			internal void SetCellComments(SpreadsheetGear.PrintLocation value)
			{
				// 64991 is 0xFDDF, which clears both comment bits (32 and 512) first, so
				// NoComments leaves them both clear.
				this.Flags &= 64991;
				if (value == SpreadsheetGear.PrintLocation.InPlace)
				{
					this.Flags |= 32;
				}
				else if (value == SpreadsheetGear.PrintLocation.SheetEnd)
				{
					this.Flags |= 544;
				}
			}

			internal void SetUseFirstPageNumber(bool value)
			{
				if (!value)
				{
					this.Flags &= 65407;
				}
				else
				{
					this.Flags |= 128;
				}
			}

			internal void SetDraft(bool value)
			{
				if (!value)
				{
					this.Flags &= 65519;
				}
				else
				{
					this.Flags |= 16;
				}
			}

			internal void SetUsePrinterDefaults(bool value)
			{
				if (!value)
				{
					this.Flags &= 65531;
				}
				else
				{
					this.Flags |= 4;
				}
			}

			internal void EnsureAccessible()
			{
				this.Worksheet.VerifyAccess();
			}

			private void NotifyChanged()
			{
				this.Worksheet.OnChanged(SheetOperation.Option5);
			}

			/// <summary>
			/// Null is normalized to an empty string so the section arrays never hold null. The
			/// comparison is ordinal, and a change notice is raised only when the text really
			/// differs.
			/// </summary>
			private void SetIfChanged(ref string target, string value)
			{
				if (value == null)
				{
					value = "";
				}
				if (!value.Equals(target))
				{
					target = value;
					this.NotifyChanged();
				}
			}

			/// <summary>
			/// Applies the values used when printer defaults are dropped: one copy, portrait,
			/// Letter paper, 600 dpi both ways and a scale of 100. Margins and UseDefaultZoom are
			/// left unchanged.
			/// </summary>
			private void ResetDefaults()
			{
				this.Copies = 1;
				this.SetOrientation(SpreadsheetGear.PageOrientation.Portrait);
				this.Paper = SpreadsheetGear.PaperSize.Letter;
				ushort num1 = 600;
				ushort num2 = (ushort)num1;
				this.VerticalDpi = (ushort)num1;
				this.HorizontalDpi = num2;
				this.ftp = 100;
			}

			/// <summary>
			/// Copies every print setting except the Worksheet owner, so the copy still reports
			/// changes to its own sheet. No change notice is raised.
			/// </summary>
			internal void CopyFrom(BiffSheet.PageSetupImpl source)
			{
				this.Flags = source.Flags;
				this.BottomMargin = source.BottomMargin;
				this.HorizontalCentered = source.HorizontalCentered;
				this.VerticalCentered = source.VerticalCentered;
				this.Tag = source.Tag;
				this.Copies = source.Copies;
				this.GridLinesSet = source.GridLinesSet;
				this.FirstPageNumber = source.FirstPageNumber;
				this.UseDefaultZoom = source.UseDefaultZoom;
				this.FitToHeight = source.FitToHeight;
				this.FitToWidth = source.FitToWidth;
				// Header and footer arrays are copied element by element into new arrays, so later
				// SetIfChanged calls on one object cannot change the other.
				this.Footers = new string[(int)source.Footers.Length];
				for (int i = 0; i < (int)this.Footers.Length; i++)
				{
					this.Footers[i] = source.Footers[i];
				}
				this.FooterMargin = source.FooterMargin;
				this.Headers = new string[(int)source.Headers.Length];
				for (int j = 0; j < (int)this.Headers.Length; j++)
				{
					this.Headers[j] = source.Headers[j];
				}
				this.HeaderMargin = source.HeaderMargin;
				this.LeftMargin = source.LeftMargin;
				this.Paper = source.Paper;
				// Only the byte array reference is assigned here, so both objects point to the
				// same array until ReadBlob or AppendBlob replaces it.
				this.ExtraData = source.ExtraData;
				this.PrintGridLines = source.PrintGridLines;
				this.Headings = source.Headings;
				this.HorizontalDpi = source.HorizontalDpi;
				this.VerticalDpi = source.VerticalDpi;
				this.RightMargin2 = source.RightMargin2;
				this.TopMargin2 = source.TopMargin2;
				this.ftp = source.ftp;
			}

			internal void WriteFooter(ref EvalState builder)
			{
				this.WriteSections(ref builder, this.Footers);
			}

			internal void WriteHeader(ref EvalState builder)
			{
				this.WriteSections(ref builder, this.Headers);
			}

			internal void ReadFooter(ref EvalState text)
			{
				this.ReadSections(ref text, this.Footers);
			}

			internal void ReadHeader(ref EvalState text)
			{
				this.ReadSections(ref text, this.Headers);
			}

			/// <summary>
			/// Clears the builder, then emits each non-empty section with its code, e.g. left "A",
			/// center empty, right "B" gives "&amp;LA&amp;RB".
			/// </summary>
			internal void WriteSections(ref EvalState builder, string[] sections)
			{
				builder.SetLength(0);
				for (int i = 0; i < (int)sections.Length; i++)
				{
					BiffSheet.PageSetupImpl.AppendSection(ref builder, sections[i], BiffSheet.PageSetupImpl.FooterCodes[i][0]);
				}
			}

			/// <summary>
			/// Splits a header or footer string into three sections by scanning for &amp;L, &amp;C
			/// or &amp;R (upper or lower case), and leaves other two-character codes inside the
			/// text.
			/// </summary>
			internal void ReadSections(ref EvalState text, string[] sections)
			{
				sections[0] = (sections[1] = (sections[2] = ""));
				ComparisonKey scanner = new ComparisonKey(this.Worksheet.GetLocale(), text);
				// Text before any section code goes to the center section, e.g. "Page &P" with no
				// code gives center "Page &P".
				int section = 1;
				int start = 0;
				CharWeights locale = this.Worksheet.GetLocale();
				while (!scanner.AtEnd())
				{
					// A lone trailing "&" has one remaining character, so it is treated as
					// ordinary text and advanced over.
					if (scanner.PeekChar(0) == '&' && scanner.RemainingLength() > 1)
					{
						int nextSection;
						switch (locale.ToUpper(scanner.PeekChar(1)))
						{
							case 'L':
							{
								nextSection = 0;
								break;
							}
							case 'C':
							{
								nextSection = 1;
								break;
							}
							case 'R':
							{
								nextSection = 2;
								break;
							}
							default:
							{
								// Any other code, such as "&P", is skipped as a pair without
								// moving start, so it stays inside the current section's text.
								scanner.Skip(2);
								continue;
							}
						}
						// Text from start up to the code is flushed into the current section
						// before switching. A repeated code appends, e.g. "&LA&CB&LC" gives left
						// "AC" and center "B".
						BiffSheet.PageSetupImpl.AppendSectionText(ref sections[section], ref scanner, start);
						scanner.Skip(2);
						start = scanner.Position();
						section = nextSection;
					}
					else
					{
						scanner.Advance();
					}
				}
				// Flushes the text after the last code into whatever section is active at the end.
				BiffSheet.PageSetupImpl.AppendSectionText(ref sections[section], ref scanner, start);
			}

			private static void AppendSection(ref EvalState builder, string text, char code)
			{
				if (text.Length != 0)
				{
					builder.Append('&');
					builder.Append(code);
					builder.Append(text);
				}
			}

			/// <summary>
			/// Adds the scanned span from start to the current position to the target, appending
			/// when the target already has text; an empty span leaves it unchanged.
			/// </summary>
			private static void AppendSectionText(ref string target, ref ComparisonKey scanner, int start)
			{
				if (scanner.Position() > start)
				{
					if (target.Length != 0)
					{
						target = string.Concat(target, scanner.Substring(start, scanner.Position() - start));
						return;
					}
					target = scanner.Substring(start, scanner.Position() - start);
				}
			}

			/// <summary>
			/// Accepts 0 to 32767 and throws ArgumentOutOfRangeException for anything outside that
			/// range.
			/// </summary>
			private static void ValidateFitToPages(int value)
			{
				if (value < 0 || value > 32767)
				{
					throw new ArgumentOutOfRangeException("Fit to pages value must be between 0 and 32767.");
				}
			}

			private void ResetSettings()
			{
				this.ResetPrinterSettings(false);
			}

			internal void ResetPrinterSettings(bool loadFromPrinter)
			{
				// Acts only once: the printer-defaults bit is cleared right after the defaults are
				// applied, so later calls return without doing anything.
				if (this.GetUsePrinterDefaults())
				{
					this.ResetDefaults();
					this.SetUsePrinterDefaults(false);
					if (loadFromPrinter)
					{
						// When requested, printer settings from the host overwrite the defaults
						// just applied; any exception is swallowed, so a failing printer leaves
						// those defaults in place.
						try
						{
							this.Worksheet.GetPrinterHost().LoadPrinterSettings(this);
						}
						catch (Exception)
						{
						}
					}
				}
			}

			internal void ReadTag(BiffWriter reader)
			{
				this.Tag = reader.ReadUInt16();
			}

			/// <summary>
			/// Reads the binary setup record in fixed order: paper, scale, first page number, fit
			/// width, fit height, flags, horizontal and vertical dpi, header and footer margins,
			/// then copies.
			/// </summary>
			internal void ReadSettings(BiffWriter reader)
			{
				this.Paper = (SpreadsheetGear.PaperSize)reader.ReadUInt16();
				this.ftp = (int)reader.ReadUInt16();
				this.FirstPageNumber = (int)reader.ReadUInt16();
				this.FitToWidth = reader.ReadUInt16();
				this.FitToHeight = reader.ReadUInt16();
				// The whole Flags word is replaced from the record, so orientation, order,
				// comment, error and switch bits all take the file's values.
				this.Flags = reader.ReadUInt16();
				this.HorizontalDpi = reader.ReadUInt16();
				this.VerticalDpi = reader.ReadUInt16();
				((IFormulaReader)reader).ReadDouble(ref this.HeaderMargin);
				((IFormulaReader)reader).ReadDouble(ref this.FooterMargin);
				this.Copies = reader.ReadUInt16();
			}

			internal void ReadPrintOptions(IAnchorValue source)
			{
				BiffSheet.PageSetupImpl.PrintOptionsReader optionsReader = new BiffSheet.PageSetupImpl.PrintOptionsReader()
				{
					Owner = this,
					Reader = source
				};
				// Each attribute of the current element is passed to ApplyOption through the
				// callback, and child elements are then skipped.
				optionsReader.Reader.ForEachAttribute(new ActionHandler(optionsReader.ApplyOption));
				optionsReader.Reader.SkipChildren();
			}

			/// <summary>
			/// The headerFooter element is written only when at least one header or footer section
			/// has text, and only odd header and odd footer children are produced.
			/// </summary>
			internal void WriteHeaderFooter(XmlWriter writer, string prefix)
			{
				bool flag = this.HasText(this.Headers);
				bool flag1 = this.HasText(this.Footers);
				if (flag || flag1)
				{
					writer.WriteStartElement(prefix, "headerFooter");
					if (flag)
					{
						this.WriteHeaderFooterItems(writer, prefix, "oddHeader", this.Headers);
					}
					if (flag1)
					{
						this.WriteHeaderFooterItems(writer, prefix, "oddFooter", this.Footers);
					}
					writer.WriteEndElement();
				}
			}

			/// <summary>
			/// Returns true as soon as any section is non-null and non-empty.
			/// </summary>
			private bool HasText(string[] sections)
			{
				for (int i = 0; i < (int)sections.Length; i++)
				{
					if (sections[i] != null && sections[i].Length != 0)
					{
						return true;
					}
				}
				return false;
			}

			private void WriteHeaderFooterItems(XmlWriter writer, string prefix, string elementName, string[] sections)
			{
				writer.WriteStartElement(prefix, elementName);
				for (int i = 0; i < (int)sections.Length; i++)
				{
					string text = sections[i];
					if (text != null && text.Length != 0)
					{
						// Each non-empty section is written as "&", its code from FooterCodes,
						// then its text, the same layout WriteSections uses for binary records.
						writer.GetInnerWriter().WriteString("&");
						writer.GetInnerWriter().WriteString(BiffSheet.PageSetupImpl.FooterCodes[i]);
						writer.WriteText(text);
					}
				}
				writer.WriteEndElement();
			}

			internal void ReadHeaderBlock(BiffWriter reader)
			{
				// An empty record leaves the current header unchanged. The reader's shared text
				// buffer is filled and parsed right away, so its contents do not need to outlive
				// this call.
				if (reader.GetRemaining() != 0)
				{
					reader.ReadString(ref reader.textBuffer);
					this.ReadHeader(ref reader.textBuffer);
				}
			}

			internal void ReadFooterBlock(BiffWriter reader)
			{
				if (reader.GetRemaining() != 0)
				{
					reader.ReadString(ref reader.textBuffer);
					this.ReadFooter(ref reader.textBuffer);
				}
			}

			internal void ReadBlob(BiffWriter reader)
			{
				// Replaces ExtraData with all bytes remaining in the current record.
				byte[] data = new byte[reader.GetRemaining()];
				reader.ReadBytes(data, 0, data.Length);
				this.ExtraData = data;
			}

			internal void AppendBlob(BiffWriter reader)
			{
				// Builds a new array holding the old bytes followed by the remaining record bytes.
				// ExtraData must already be non-null, so ReadBlob has to run before the first
				// AppendBlob.
				byte[] data = new byte[this.ExtraData.Length + reader.GetRemaining()];
				ArrayHelper.CopyBytes(this.ExtraData, data, this.ExtraData.Length);
				reader.ReadBytes(data, this.ExtraData.Length, reader.GetRemaining());
				this.ExtraData = data;
			}

			internal void ReadPageSetup(IAnchorValue source)
			{
				BiffSheet.PageSetupImpl.PageSetupReader setupReader = new BiffSheet.PageSetupImpl.PageSetupReader()
				{
					Owner = this,
					Reader = source
				};
				// Defaults are applied and the printer-defaults bit cleared before attributes are
				// read, so any attribute missing from the XML takes the ResetDefaults value.
				this.ResetDefaults();
				this.SetUsePrinterDefaults(false);
				setupReader.Reader.ForEachAttribute(new ActionHandler(setupReader.ApplySetting));
				setupReader.Reader.SkipChildren();
			}

			internal void WritePrintOptions(XmlWriter writer)
			{
				// The element is written only if some option differs from its default; a false
				// gridLinesSet also counts as non-default.
				if (this.HorizontalCentered || this.VerticalCentered || this.Headings || this.PrintGridLines || !this.GridLinesSet)
				{
					writer.WriteStartElement("printOptions");
					writer.WriteOptionalFlag("horizontalCentered", this.HorizontalCentered);
					writer.WriteOptionalFlag("verticalCentered", this.VerticalCentered);
					writer.WriteOptionalFlag("headings", this.Headings);
					writer.WriteOptionalFlag("gridLines", this.PrintGridLines);
					// gridLinesSet is written unconditionally once the element exists, unlike the
					// optional flags above it.
					writer.WriteAttribute("gridLinesSet", this.GridLinesSet);
					writer.WriteEndElement();
				}
			}

			internal void WritePageSetup(XmlWriter writer, string prefix, bool isChart)
			{
				// By operator precedence, the fit, order, comment and error checks apply only to
				// non-chart sheets, while a cleared printer-defaults bit, black and white, draft,
				// first page number or more than one copy trigger the element for any sheet.
				if (!isChart && (this.FitToWidth != 1 || this.FitToHeight != 1 || this.GetOrder() != SpreadsheetGear.Order.DownThenOver || this.GetCellComments() != SpreadsheetGear.PrintLocation.NoComments || this.GetPrintErrors() != SpreadsheetGear.PrintErrors.AsDisplayed) || !this.GetUsePrinterDefaults() || this.GetBlackAndWhite() || this.GetDraft() || this.GetUseFirstPageNumber() || this.Copies > 1)
				{
					writer.WriteStartElement(prefix, "pageSetup");
					// Paper size, scale, orientation, dpi and copies are written only when the
					// printer-defaults bit is clear; the reader restores them from their
					// ResetDefaults values when they are absent.
					if (!this.GetUsePrinterDefaults())
					{
						if (this.Paper != SpreadsheetGear.PaperSize.Letter)
						{
							writer.WriteValue("paperSize", (int)this.Paper);
						}
						// A scale of 100 matches ResetDefaults and is omitted, and charts never
						// write a scale.
						if (this.ftp != 100 && !isChart)
						{
							writer.WriteValue("scale", this.ftp);
						}
					}
					if (this.GetUseFirstPageNumber() && this.FirstPageNumber != 1)
					{
						writer.WriteValue("firstPageNumber", this.FirstPageNumber);
					}
					if (!isChart)
					{
						if (this.FitToWidth != 1)
						{
							writer.WriteValue("fitToWidth", this.FitToWidth);
						}
						if (this.FitToHeight != 1)
						{
							writer.WriteValue("fitToHeight", this.FitToHeight);
						}
						if (this.GetOrder() != SpreadsheetGear.Order.DownThenOver)
						{
							writer.WriteAttribute("pageOrder", "overThenDown");
						}
					}
					// A set printer-defaults bit is written as usePrinterDefaults="false"; the
					// reader negates the attribute when setting the bit, so the two stay
					// consistent.
					if (this.GetUsePrinterDefaults())
					{
						if (!isChart)
						{
							writer.WriteValue("usePrinterDefaults", false);
						}
					}
					else
					{
						writer.WriteAttribute("orientation", (this.GetOrientation() == SpreadsheetGear.PageOrientation.Landscape ? "landscape" : "portrait"));
					}
					writer.WriteOptionalFlag("blackAndWhite", this.GetBlackAndWhite());
					writer.WriteOptionalFlag("draft", this.GetDraft());
					if (this.GetCellComments() != SpreadsheetGear.PrintLocation.NoComments && !isChart)
					{
						// In-place comments are written as "asDisplayed" and end-of-sheet comments
						// as "atEnd", the two values the reader maps back.
						writer.WriteAttribute("cellComments", (this.GetCellComments() == SpreadsheetGear.PrintLocation.InPlace ? "asDisplayed" : "atEnd"));
					}
					writer.WriteOptionalFlag("useFirstPageNumber", this.GetUseFirstPageNumber());
					if (!isChart)
					{
						string str = null;
						// AsDisplayed writes no attribute, since the reader leaves the bits clear
						// when the attribute is missing; the other three values map to the strings
						// the reader accepts.
						switch (this.GetPrintErrors())
						{
							case SpreadsheetGear.PrintErrors.AsBlank:
							{
								str = "blank";
								break;
							}
							case SpreadsheetGear.PrintErrors.AsDisplayed:
							{
								break;
							}
							case SpreadsheetGear.PrintErrors.AsDash:
							{
								str = "dash";
								break;
							}
							case SpreadsheetGear.PrintErrors.AsNA:
							{
								str = "NA";
								break;
							}
							default:
							{
								break;
							}
						}
						if (str != null)
						{
							writer.WriteAttribute("errors", str);
						}
					}
					if (!this.GetUsePrinterDefaults())
					{
						// 0 and 600 are both omitted; on reading, a missing attribute gives 600
						// from ResetDefaults.
						if (this.HorizontalDpi != 0 && this.HorizontalDpi != 600)
						{
							writer.WriteValue("horizontalDpi", this.HorizontalDpi);
						}
						if (this.VerticalDpi != 0 && this.VerticalDpi != 600)
						{
							writer.WriteValue("verticalDpi", this.VerticalDpi);
						}
						if (this.Copies > 1)
						{
							writer.WriteValue("copies", this.Copies);
						}
					}
					writer.WriteEndElement();
				}
			}

			internal void ReadHeaderFooter(IAnchorValue source)
			{
				// Attributes are handled first by ApplyFlag, then each child element by
				// ApplyHeaderFooterChild.
				BiffSheet.PageSetupImpl.HeaderFooterReader headerFooterReader = new BiffSheet.PageSetupImpl.HeaderFooterReader()
				{
					Owner = this,
					Reader = source
				};
				headerFooterReader.Reader.ForEachAttribute(new ActionHandler(headerFooterReader.ApplyFlag));
				headerFooterReader.Reader.ForEachChild(new ActionHandler(headerFooterReader.ApplyHeaderFooterChild));
			}

			/// <summary>
			/// Callback holder for printOptions attributes: ApplyOption reads the attribute the
			/// Reader is currently on and stores it straight into the Owner's fields, without
			/// change notices.
			/// </summary>
			private sealed class PrintOptionsReader
			{
				public IAnchorValue Reader;

				public BiffSheet.PageSetupImpl Owner;

				internal void ApplyOption()
				{
					switch (this.Reader.GetAttributeName())
					{
						case "horizontalCentered":
						{
							this.Owner.HorizontalCentered = this.Reader.ReadBoolean();
							return;
						}
						case "verticalCentered":
						{
							this.Owner.VerticalCentered = this.Reader.ReadBoolean();
							return;
						}
						case "headings":
						{
							this.Owner.Headings = this.Reader.ReadBoolean();
							return;
						}
						case "gridLines":
						{
							this.Owner.PrintGridLines = this.Reader.ReadBoolean();
							return;
						}
						case "gridLinesSet":
						{
							this.Owner.GridLinesSet = this.Reader.ReadBoolean();
							return;
						}
						default:
						{
							this.Reader.SkipUnknownAttribute();
							return;
						}
					}
				}
			}

			/// <summary>
			/// Callback holder for pageSetup attributes; it runs after ReadPageSetup has reset the
			/// defaults, so each attribute only overrides what it names.
			/// </summary>
			private sealed class PageSetupReader
			{
				public IAnchorValue Reader;

				public BiffSheet.PageSetupImpl Owner;

				internal void ApplySetting()
				{
					string value;
					switch (this.Reader.GetAttributeName())
					{
						case "paperSize":
						{
							this.Owner.Paper = (SpreadsheetGear.PaperSize)this.Reader.ReadInt32();
							return;
						}
						case "scale":
						{
							this.Owner.ftp = this.Reader.ReadInt32();
							return;
						}
						case "firstPageNumber":
						{
							// Read as a 64-bit value so that out-of-range numbers can be checked;
							// anything outside 1 to 2147483647 is ignored and the previous value
							// is kept.
							long firstPage = this.Reader.ReadInt64();
							if (firstPage >= 1L && firstPage <= 2147483647L)
							{
								this.Owner.FirstPageNumber = (int)firstPage;
							}
							return;
						}
						case "fitToWidth":
						{
							this.Owner.FitToWidth = (ushort)this.Reader.ReadInt32();
							return;
						}
						case "fitToHeight":
						{
							this.Owner.FitToHeight = (ushort)this.Reader.ReadInt32();
							return;
						}
						case "pageOrder":
						{
							value = this.Reader.ReadString();
							if (value == "overThenDown")
							{
								this.Owner.SetOrder(SpreadsheetGear.Order.OverThenDown);
							}
							else if (value != "downThenOver")
							{
								this.Reader.ReportInvalidValue();
							}
							return;
						}
						case "orientation":
						{
							value = this.Reader.ReadString();
							switch (value)
							{
								case "default":
								{
									// "default" leaves the portrait orientation set by
									// ResetDefaults.
									return;
								}
								case "landscape":
								{
									this.Owner.SetOrientation(SpreadsheetGear.PageOrientation.Landscape);
									return;
								}
								case "portrait":
								{
									this.Owner.SetOrientation(SpreadsheetGear.PageOrientation.Portrait);
									return;
								}
								default:
								{
									this.Reader.ReportInvalidValue();
									return;
								}
							}
						}
						case "usePrinterDefaults":
						{
							// The attribute is negated: usePrinterDefaults="true" clears the bit
							// and "false" sets it, matching what WritePageSetup writes.
							this.Owner.SetUsePrinterDefaults(!this.Reader.ReadBoolean());
							return;
						}
						case "blackAndWhite":
						{
							this.Owner.SetBlackAndWhite(this.Reader.ReadBoolean());
							return;
						}
						case "draft":
						{
							this.Owner.SetDraft(this.Reader.ReadBoolean());
							return;
						}
						case "cellComments":
						{
							value = this.Reader.ReadString();
							switch (value)
							{
								case "none":
								{
									// "none" needs no action because the comment bits are already
									// clear after ResetDefaults.
									return;
								}
								case "asDisplayed":
								{
									this.Owner.SetCellComments(SpreadsheetGear.PrintLocation.InPlace);
									return;
								}
								case "atEnd":
								{
									this.Owner.SetCellComments(SpreadsheetGear.PrintLocation.SheetEnd);
									return;
								}
								default:
								{
									this.Reader.ReportInvalidValue();
									return;
								}
							}
						}
						case "useFirstPageNumber":
						{
							this.Owner.SetUseFirstPageNumber(this.Reader.ReadBoolean());
							return;
						}
						case "errors":
						{
							value = this.Reader.ReadString();
							switch (value)
							{
								case "displayed":
								{
									return;
								}
								case "blank":
								{
									this.Owner.SetPrintErrors(SpreadsheetGear.PrintErrors.AsBlank);
									return;
								}
								case "dash":
								{
									this.Owner.SetPrintErrors(SpreadsheetGear.PrintErrors.AsDash);
									return;
								}
								case "NA":
								{
									this.Owner.SetPrintErrors(SpreadsheetGear.PrintErrors.AsNA);
									return;
								}
								default:
								{
									this.Reader.ReportInvalidValue();
									return;
								}
							}
						}
						case "horizontalDpi":
						{
							ushort horizontalDpi;
							// If the value does not parse as a 16-bit number the previous dpi (600
							// after ResetDefaults) is kept; no invalid-value report is made.
							if (((XmlIntReader)this.Reader).TryReadUInt16(out horizontalDpi))
							{
								this.Owner.HorizontalDpi = horizontalDpi;
							}
							return;
						}
						case "verticalDpi":
						{
							ushort verticalDpi;
							if (((XmlIntReader)this.Reader).TryReadUInt16(out verticalDpi))
							{
								this.Owner.VerticalDpi = verticalDpi;
							}
							return;
						}
						case "copies":
						{
							this.Owner.Copies = (ushort)this.Reader.ReadInt32();
							return;
						}
						case "id":
						{
							// The id attribute is accepted and deliberately not stored.
							return;
						}
						default:
						{
							this.Reader.SkipUnknownAttribute();
							return;
						}
					}
				}
			}

			/// <summary>
			/// Callback holder for headerFooter: only the odd header and odd footer text is kept.
			/// </summary>
			private sealed class HeaderFooterReader
			{
				public IAnchorValue Reader;

				public BiffSheet.PageSetupImpl Owner;

				internal void ApplyFlag()
				{
					string name = this.Reader.GetAttributeName();
					// These four attributes are recognized and their values skipped without being
					// stored, while any other attribute goes to SkipUnknownAttribute.
					if (name == "differentOddEven" || name == "differentFirst" || name == "scaleWithDoc" || name == "alignWithMargins")
					{
						this.Reader.SkipAttribute();
						return;
					}
					this.Reader.SkipUnknownAttribute();
				}

				internal void ApplyHeaderFooterChild()
				{
					switch (this.Reader.GetElementName())
					{
						case "oddHeader":
						{
							// The element text is read into the calculation engine's shared
							// reference buffer and parsed into sections right away, so that buffer
							// is only borrowed for this step.
							this.Reader.ReadText(ref this.Owner.Worksheet.calcEngine.refBuffer);
							this.Owner.ReadHeader(ref this.Owner.Worksheet.calcEngine.refBuffer);
							return;
						}
						case "oddFooter":
						{
							this.Reader.ReadText(ref this.Owner.Worksheet.calcEngine.refBuffer);
							this.Owner.ReadFooter(ref this.Owner.Worksheet.calcEngine.refBuffer);
							return;
						}
						// Even-page and first-page variants are skipped, so only one header and
						// one footer per sheet are loaded.
						case "evenHeader":
						case "evenFooter":
						case "firstHeader":
						case "firstFooter":
						{
							this.Reader.SkipElement();
							return;
						}
						default:
						{
							this.Reader.SkipUnknownElement();
							return;
						}
					}
				}
			}
		}

		internal partial class RangeTarget : SpreadsheetGear.IRange, System.Collections.IEnumerable, SpreadsheetGear.IPrintable, SpreadsheetGear.IHyperlinks
		{
			private readonly BiffSheet Worksheet;

			/// <summary>
			/// Cached cell-format source for this range.
			/// </summary>
			private BiffSheet.RangeTarget.CellFormatSource Cache;

			/// <summary>
			/// The primary area of the range; hyperlink lookups, hashing and the first Equals check
			/// use only this area.
			/// </summary>
			private CellRange Area;

			/// <summary>
			/// Returns null here, so callers index the result only when GetAreaCount() is above 1,
			/// as Equals does.
			/// </summary>
			internal virtual CellRange[] GetAreas()
			{
				return null;
			}

			SpreadsheetGear.IHyperlink SpreadsheetGear.IHyperlinks.Add(SpreadsheetGear.IRange anchor, string address, string subAddress, string screenTip, string textToDisplay)
			{
				this.EnsureAccessible();
				return this.Worksheet.hyperlinks.Add(anchor, address, subAddress, screenTip, textToDisplay);
			}

			/// <summary>
			/// Counts only the sheet's hyperlinks that intersect Area, in collection order, and
			/// returns the index-th such link; running past the last match throws
			/// IndexOutOfRangeException.
			/// </summary>
			SpreadsheetGear.IHyperlink SpreadsheetGear.IHyperlinks.this[int index]
			{
				get
				{
					this.EnsureAccessible();
					RowEntry.HyperlinkCollection collection = this.Worksheet.hyperlinks;
					int num = collection.GetCount();
					for (int i = 0; i < num; i++)
					{
						RowEntry hyperlink = collection.GetItem(i);
						if (hyperlink.GetRange().Intersects(this.Area))
						{
							if (index == 0)
							{
								return hyperlink;
							}
							index--;
						}
					}
					throw new IndexOutOfRangeException();
				}
			}

			int SpreadsheetGear.IHyperlinks.Count
			{
				get
				{
					this.EnsureAccessible();
					RowEntry.HyperlinkCollection collection = this.Worksheet.hyperlinks;
					int num = collection.GetCount();
					// Counts, over the whole collection from 0 to its count, the hyperlinks whose
					// range falls in Area.
					return collection.CountInRange(ref this.Area, 0, num);
				}
			}

			void SpreadsheetGear.IHyperlinks.Delete()
			{
				this.EnsureAccessible();
				RowEntry.HyperlinkCollection collection = this.Worksheet.hyperlinks;
				int num = collection.GetCount();
				// Walks from the last index down, so if deleting a link removes it from the
				// collection, only indices already visited shift.
				while (num != 0)
				{
					RowEntry entry = collection.GetItem(num - 1);
					num = num - 1;
					RowEntry hyperlink = entry;
					if (hyperlink.GetRange().Intersects(this.Area))
					{
						hyperlink.Delete();
					}
				}
			}

			public override bool Equals(object obj)
			{
				bool flag;
				BiffSheet.RangeTarget other = obj as BiffSheet.RangeTarget;
				// Equal only for the same sheet object, the same area count and options, and the
				// same first area; the remaining areas are compared below.
				if (other != null && this.Worksheet == other.Worksheet && this.GetAreaCount() == other.GetAreaCount() && this.GetOptions() == other.GetOptions() && this.Area.SameAs(other.Area))
				{
					// Starts at 1 because area 0 is Area, already compared above.
					int num = 1;
					while (num < this.GetAreaCount())
					{
						if (this.GetAreas()[num].SameAs(other.GetAreas()[num]))
						{
							num++;
						}
						else
						{
							flag = false;
							return flag;
						}
					}
					flag = true;
				}
				else
				{
					flag = false;
				}
				return flag;
			}

			public override int GetHashCode()
			{
				// Hashes only the sheet, the options and the first area's corners; ranges that are
				// equal always share these values, so the hash stays consistent with Equals.
				int hash = this.Worksheet.GetBaseHashCode();
				hash = HashUtil.CombineTwo(hash, (int)this.GetOptions());
				hash = HashUtil.CombineTwo(hash, this.Area.FirstRow());
				hash = HashUtil.CombineTwo(hash, this.Area.FirstColumn());
				hash = HashUtil.CombineTwo(hash, this.Area.LastRow());
				return HashUtil.CombineTwo(hash, this.Area.LastColumn());
			}

			public override string ToString()
			{
				string address;
				// Without a calculation engine only the address is returned; otherwise it is
				// prefixed with the sheet's text and "!".
				if (this.Worksheet.calcEngine == null)
				{
					address = this.Address;
				}
				else
				{
					address = string.Concat(this.Worksheet.ToString(), "!", this.Address);
				}
				return address;
			}
		}
	}
