/*
 * Reads and writes the dynamic-filter criteria of an auto filter column, and routes the XML
 * elements and attributes of a worksheet or chart sheet part to the Worksheet2 members that store
 * them. Each small parser class pairs an IAnchorValue reader with an owner object, and its Parse
 * method looks at the current element or attribute name. It then hands that item to the owner,
 * skips it, or reports it as unknown or invalid. DynamicFilter turns relative criteria into start
 * and end values in Resolve, and WriteXml and DynamicFilterParser write and read those same two
 * fields, with NaN leaving a bound unwritten. AutoFilterParser must see the ref attribute before
 * any filterColumn child, because the children go to the state that attribute creates.
 */
using System;
using System.Collections.Generic;

internal partial class Worksheet2 : WorksheetBase, SpreadsheetGear.IWorksheet, SpreadsheetGear.ISheet, SpreadsheetGear.IPrintable, SpreadsheetGear.Advanced.Cells.IValues, IWorksheetExtras, SpreadsheetGear.ITab, IEqualityKey<Worksheet2>
{
	internal partial class AutoFilterState : SpreadsheetGear.IAutoFilter
	{
		internal partial class FilterColumn : SpreadsheetGear.IFilter
		{
			internal partial class DynamicFilter : Worksheet2.AutoFilterState.FilterColumn.AutoFilterCriteria
			{
				/// <summary>
				/// Unit that Resolve passes to SetPeriod together with an offset of -1, 0 or 1, for
				/// example Quarter with -1 for LastQuarter and Year with 1 for NextYear.
				/// </summary>
				private enum Period
				{
					Day,
					Week,
					Month,
					Quarter,
					Year
				}

				/// <summary>
				/// Fills startValue and, for some criteria, endValue from the current criteria. The
				/// above and below average cases compute one value over the column, and the dated
				/// cases go through SetPeriod or, for year to date, direct serial dates. Criteria
				/// with no case here, such as the AllDatesInPeriod values, leave both bounds as
				/// they were.
				/// </summary>
				internal override void Resolve()
				{
					// The owning auto filter state is reached through dyd, and the sheet through
					// that state's dxt.
					Worksheet2.AutoFilterState autoFilter = dyd.dxw;
					Worksheet2 worksheet = autoFilter.dxt;
					SpreadsheetGear.DynamicFilterCriteria dynamicFilterCriteria = this.criteria;
					switch (dynamicFilterCriteria)
					{
					case SpreadsheetGear.DynamicFilterCriteria.AboveAverage:
					case SpreadsheetGear.DynamicFilterCriteria.BelowAverage:
						// The column is the filter range's first column plus this column's offset
						// dyd.dxx, and rows start one below the range's first row. For a range
						// with first row 4 and last row 20 and an offset of 2, rows 5 to 20 of the
						// range's third column are passed. Only startValue is set, so endValue
						// keeps whatever it held.
						startValue = worksheet.ᜀ(autoFilter.dxu.FirstColumn() + dyd.dxx, autoFilter.dxu.FirstRow() + 1, autoFilter.dxu.LastRow());
						break;
					case SpreadsheetGear.DynamicFilterCriteria.Tomorrow:
						SetPeriod(Period.Day, 1);
						break;
					case SpreadsheetGear.DynamicFilterCriteria.Today:
						SetPeriod(Period.Day, 0);
						break;
					case SpreadsheetGear.DynamicFilterCriteria.Yesterday:
						SetPeriod(Period.Day, -1);
						break;
					case SpreadsheetGear.DynamicFilterCriteria.NextWeek:
						SetPeriod(Period.Week, 1);
						break;
					case SpreadsheetGear.DynamicFilterCriteria.ThisWeek:
						SetPeriod(Period.Week, 0);
						break;
					case SpreadsheetGear.DynamicFilterCriteria.LastWeek:
						SetPeriod(Period.Week, -1);
						break;
					case SpreadsheetGear.DynamicFilterCriteria.NextMonth:
						SetPeriod(Period.Month, 1);
						break;
					case SpreadsheetGear.DynamicFilterCriteria.ThisMonth:
						SetPeriod(Period.Month, 0);
						break;
					case SpreadsheetGear.DynamicFilterCriteria.LastMonth:
						SetPeriod(Period.Month, -1);
						break;
					case SpreadsheetGear.DynamicFilterCriteria.NextQuarter:
						SetPeriod(Period.Quarter, 1);
						break;
					case SpreadsheetGear.DynamicFilterCriteria.ThisQuarter:
						SetPeriod(Period.Quarter, 0);
						break;
					case SpreadsheetGear.DynamicFilterCriteria.LastQuarter:
						SetPeriod(Period.Quarter, -1);
						break;
					case SpreadsheetGear.DynamicFilterCriteria.NextYear:
						SetPeriod(Period.Year, 1);
						break;
					case SpreadsheetGear.DynamicFilterCriteria.ThisYear:
						SetPeriod(Period.Year, 0);
						break;
					case SpreadsheetGear.DynamicFilterCriteria.LastYear:
						SetPeriod(Period.Year, -1);
						break;
					case SpreadsheetGear.DynamicFilterCriteria.YearToDate:
						{
							// Year to date runs from midnight on the first of January of the
							// current local year to midnight at the start of tomorrow. Entries
							// dated earlier today therefore fall inside the
							// range.
							DateTime now = DateTime.Now;
							int year = now.Year;
							startValue = ToSerialDate(new DateTime(year, 1, 1));
							endValue = ToSerialDate(now.Date.AddDays(1.0));
							break;
						}
					}
				}

				/// <summary>
				/// Writes one dynamicFilter element with a type attribute and optional val and
				/// maxVal attributes. A bound that is NaN is omitted, so a filter with only
				/// startValue resolved produces no maxVal.
				/// </summary>
				internal override void WriteXml(PartWriter A_0)
				{
					A_0.StartElement("dynamicFilter");
					A_0.WriteStringAttribute("type", FormatCriteria(A_0, criteria));
					if (!Double.IsNaN(startValue))
					{
						A_0.WriteDoubleAttribute("val", startValue);
					}
					if (!Double.IsNaN(endValue))
					{
						A_0.WriteDoubleAttribute("maxVal", endValue);
					}
					A_0.EndElement();
				}

				/// <summary>
				/// Maps the type attribute text to a criteria value with an exact, case-sensitive
				/// match. FormatCriteria is its inverse, so each name written there reads back to
				/// the same value here.
				/// </summary>
				private static SpreadsheetGear.DynamicFilterCriteria ParseCriteria(IAnchorValue A_0, string A_1)
				{
					switch (A_1)
					{
					// "null" is the text FormatCriteria writes for any value it has no name for,
					// and it reads back as the enum's default value.
					case "null":
						return default(SpreadsheetGear.DynamicFilterCriteria);
					case "aboveAverage":
						return SpreadsheetGear.DynamicFilterCriteria.AboveAverage;
					case "belowAverage":
						return SpreadsheetGear.DynamicFilterCriteria.BelowAverage;
					case "tomorrow":
						return SpreadsheetGear.DynamicFilterCriteria.Tomorrow;
					case "today":
						return SpreadsheetGear.DynamicFilterCriteria.Today;
					case "yesterday":
						return SpreadsheetGear.DynamicFilterCriteria.Yesterday;
					case "nextWeek":
						return SpreadsheetGear.DynamicFilterCriteria.NextWeek;
					case "thisWeek":
						return SpreadsheetGear.DynamicFilterCriteria.ThisWeek;
					case "lastWeek":
						return SpreadsheetGear.DynamicFilterCriteria.LastWeek;
					case "nextMonth":
						return SpreadsheetGear.DynamicFilterCriteria.NextMonth;
					case "thisMonth":
						return SpreadsheetGear.DynamicFilterCriteria.ThisMonth;
					case "lastMonth":
						return SpreadsheetGear.DynamicFilterCriteria.LastMonth;
					case "nextQuarter":
						return SpreadsheetGear.DynamicFilterCriteria.NextQuarter;
					case "thisQuarter":
						return SpreadsheetGear.DynamicFilterCriteria.ThisQuarter;
					case "lastQuarter":
						return SpreadsheetGear.DynamicFilterCriteria.LastQuarter;
					case "nextYear":
						return SpreadsheetGear.DynamicFilterCriteria.NextYear;
					case "thisYear":
						return SpreadsheetGear.DynamicFilterCriteria.ThisYear;
					case "lastYear":
						return SpreadsheetGear.DynamicFilterCriteria.LastYear;
					case "yearToDate":
						return SpreadsheetGear.DynamicFilterCriteria.YearToDate;
					case "Q1":
						return SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodQuarter1;
					case "Q2":
						return SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodQuarter2;
					case "Q3":
						return SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodQuarter3;
					case "Q4":
						return SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodQuarter4;
					case "M1":
						return SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodJanuary;
					case "M2":
						return SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodFebruary;
					case "M3":
						return SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodMarch;
					case "M4":
						return SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodApril;
					case "M5":
						return SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodMay;
					case "M6":
						return SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodJune;
					case "M7":
						return SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodJuly;
					case "M8":
						return SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodAugust;
					case "M9":
						return SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodSeptember;
					case "M10":
						return SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodOctober;
					case "M11":
						return SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodNovember;
					case "M12":
						return SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodDecember;
					}
					// Any other text is passed to the reader's ThrowInvalid; if that call returns,
					// the default criteria is used.
					A_0.ThrowInvalid();
					return default(SpreadsheetGear.DynamicFilterCriteria);
				}

				/// <summary>
				/// Inverse of ParseCriteria, used by WriteXml to produce the type attribute.
				/// </summary>
				private static string FormatCriteria(PartWriter A_0, SpreadsheetGear.DynamicFilterCriteria A_1)
				{
					switch (A_1)
					{
					case SpreadsheetGear.DynamicFilterCriteria.AboveAverage:
						return "aboveAverage";
					case SpreadsheetGear.DynamicFilterCriteria.BelowAverage:
						return "belowAverage";
					case SpreadsheetGear.DynamicFilterCriteria.Tomorrow:
						return "tomorrow";
					case SpreadsheetGear.DynamicFilterCriteria.Today:
						return "today";
					case SpreadsheetGear.DynamicFilterCriteria.Yesterday:
						return "yesterday";
					case SpreadsheetGear.DynamicFilterCriteria.NextWeek:
						return "nextWeek";
					case SpreadsheetGear.DynamicFilterCriteria.ThisWeek:
						return "thisWeek";
					case SpreadsheetGear.DynamicFilterCriteria.LastWeek:
						return "lastWeek";
					case SpreadsheetGear.DynamicFilterCriteria.NextMonth:
						return "nextMonth";
					case SpreadsheetGear.DynamicFilterCriteria.ThisMonth:
						return "thisMonth";
					case SpreadsheetGear.DynamicFilterCriteria.LastMonth:
						return "lastMonth";
					case SpreadsheetGear.DynamicFilterCriteria.NextQuarter:
						return "nextQuarter";
					case SpreadsheetGear.DynamicFilterCriteria.ThisQuarter:
						return "thisQuarter";
					case SpreadsheetGear.DynamicFilterCriteria.LastQuarter:
						return "lastQuarter";
					case SpreadsheetGear.DynamicFilterCriteria.NextYear:
						return "nextYear";
					case SpreadsheetGear.DynamicFilterCriteria.ThisYear:
						return "thisYear";
					case SpreadsheetGear.DynamicFilterCriteria.LastYear:
						return "lastYear";
					case SpreadsheetGear.DynamicFilterCriteria.YearToDate:
						return "yearToDate";
					case SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodQuarter1:
						return "Q1";
					case SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodQuarter2:
						return "Q2";
					case SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodQuarter3:
						return "Q3";
					case SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodQuarter4:
						return "Q4";
					case SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodJanuary:
						return "M1";
					case SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodFebruary:
						return "M2";
					case SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodMarch:
						return "M3";
					case SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodApril:
						return "M4";
					case SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodMay:
						return "M5";
					case SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodJune:
						return "M6";
					case SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodJuly:
						return "M7";
					case SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodAugust:
						return "M8";
					case SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodSeptember:
						return "M9";
					case SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodOctober:
						return "M10";
					case SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodNovember:
						return "M11";
					case SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodDecember:
						return "M12";
					// Any value outside the named cases becomes "null", which ParseCriteria maps
					// to the default criteria rather than back to the original value.
					default:
						return "null";
					}
				}

				/// <summary>
				/// Handles the attributes of a dynamicFilter element, one per Parse call, storing
				/// each into the Owner filter; Reader must be positioned on an attribute.
				/// </summary>
				private sealed class DynamicFilterParser
				{
					public IAnchorValue Reader;

					public Worksheet2.AutoFilterState.FilterColumn.DynamicFilter Owner;

					internal void Parse()
					{
						switch (Reader.AttributeName())
						{
						case "type":
							// The attribute text comes from bbv; an unrecognized criteria name
							// ends in the reader's ThrowInvalid inside ParseCriteria.
							Owner.criteria = Worksheet2.AutoFilterState.FilterColumn.DynamicFilter.ParseCriteria(Reader, Reader.bbv());
							break;
						case "val":
							// val and maxVal fill the same fields WriteXml emits, so reading then
							// writing keeps the file's numbers unless Resolve runs in between.
							Owner.startValue = Reader.ReadDouble();
							break;
						case "maxVal":
							Owner.endValue = Reader.ReadDouble();
							break;
						default:
							Reader.UnknownAttribute();
							break;
						}
					}
				}
			}

			/// <summary>
			/// List of filter columns that doubles as the public IFilters collection; the explicit
			/// indexer returns the object stored at that index, typed as IFilter.
			/// </summary>
			internal class FilterList : List<Worksheet2.AutoFilterState.FilterColumn>, SpreadsheetGear.IFilters
			{
				SpreadsheetGear.IFilter SpreadsheetGear.IFilters.this[int A_0]
				{
					get
					{
						return base[A_0];
					}
				}

				/// <summary>
				/// The argument is the initial capacity handed to List, not a column count, so the
				/// list starts empty.
				/// </summary>
				internal FilterList(int A_0)
					: base(A_0)
				{
				}

				/// <summary>
				/// Calls ᜊ on every column in index order, over the Count read once before the
				/// loop.
				/// </summary>
				internal void ResetAll()
				{
					int count = Count;
					for (int i = 0; i < count; i++)
					{
						base[i].ᜊ();
					}
				}

				/// <summary>
				/// Calls ᜀ with true on every column in index order, over the Count read once
				/// before the loop.
				/// </summary>
				internal void ApplyAll()
				{
					int count = Count;
					for (int i = 0; i < count; i++)
					{
						base[i].ᜀ(true);
					}
				}
			}

			/// <summary>
			/// Members are the even numbers 0 through 14, so StepN has value 2 × N, for example
			/// Step5 = 10.
			/// </summary>
			internal enum ColumnIndexStep
			{
				Step0 = 0,
				Step1 = 2,
				Step2 = 4,
				Step3 = 6,
				Step4 = 8,
				Step5 = 0xA,
				Step6 = 0xC,
				Step7 = 0xE
			}

			/// <summary>
			/// Values run from 1 to 6 with no zero member, so default(OptionLevel) is not one of
			/// the named levels.
			/// </summary>
			internal enum OptionLevel
			{
				Level1 = 1,
				Level2,
				Level3,
				Level4,
				Level5,
				Level6
			}

			/// <summary>
			/// Same 1 to 6 numbering as OptionLevel, again with no zero member.
			/// </summary>
			internal enum OutlineLevel2
			{
				Level1 = 1,
				Level2,
				Level3,
				Level4,
				Level5,
				Level6
			}

			/// <summary>
			/// Routes each child element of a filterColumn element to a method on Owner chosen by
			/// its name. iconFilter and extLst are skipped whole, and any other name goes to
			/// UnknownElement.
			/// </summary>
			private sealed class FilterParser
			{
				public IAnchorValue Reader;

				public Worksheet2.AutoFilterState.FilterColumn Owner;

				internal void Parse()
				{
					switch (Reader.ElementName())
					{
					case "filters":
						Owner.ᜄ(Reader);
						break;
					case "top10":
						Owner.ᜀ(Reader);
						break;
					case "customFilters":
						Owner.ᜁ(Reader);
						break;
					case "dynamicFilter":
						Owner.ᜂ(Reader);
						break;
					case "colorFilter":
						Owner.ᜃ(Reader);
						break;
					case "iconFilter":
					case "extLst":
						Reader.SkipElement();
						break;
					default:
						Reader.UnknownElement();
						break;
					}
				}
			}
		}

		/// <summary>
		/// Collects the attributes of a filterColumn element into its public fields, one attribute
		/// per Parse call. Fields whose attribute is absent keep the values they had before
		/// parsing.
		/// </summary>
		private sealed class FilterColumnParser
		{
			public IAnchorValue Reader;

			public int ColumnId;

			public bool HiddenButton;

			public bool ShowButton;

			internal void Parse()
			{
				switch (Reader.AttributeName())
				{
				case "colId":
					// The value returned by bbt is converted to int with an explicit cast.
					ColumnId = (int)Reader.bbt();
					break;
				case "hiddenButton":
					HiddenButton = Reader.bbo();
					break;
				case "showButton":
					ShowButton = Reader.bbo();
					break;
				default:
					Reader.UnknownAttribute();
					break;
				}
			}
		}
	}

	/// <summary>
	/// Adapts a per-cell callback into a call on a shared handler. Each forwarded address is stored
	/// into the single Element object before Handler receives it, so the handler sees the same
	/// instance every time with new contents.
	/// </summary>
	private sealed class EventRelay
	{
		public SheetElement Element;

		public ForEachClosure Holder;

		internal void Forward(CellAddress A_0)
		{
			// Casting through object lets this compile between types with no declared conversion.
			// At run time it succeeds only when the value really is a CellAddressPair, and
			// otherwise throws InvalidCastException.
			CellAddressPair pair = (CellAddressPair)(object)A_0;
			Element.ᜀ(pair);
			// Element is updated first, so the handler never sees the address from the previous
			// call.
			Holder.Handler(Element);
		}
	}

	/// <summary>
	/// Holds the delegate that EventRelay.Forward invokes after updating its element.
	/// </summary>
	private sealed class ForEachClosure
	{
		public Action<SheetElement> Handler;
	}

	/// <summary>
	/// Rectangle of cells, given as first row, first column, last row and last column, that
	/// Validate checks one calc engine cell against.
	/// </summary>
	private sealed class ArrayRangeGuard
	{
		public int FirstRow;

		public int FirstColumn;

		public int LastRow;

		public int LastColumn;

		internal void Validate(CalcEngine A_0, ref ValueSink A_1)
		{
			// Throws only when the sink has a value at A_0 and the array range obtained for it
			// does not intersect the rectangle. With a rectangle of rows 0 to 3 and columns 0 to 3
			// and an array range on rows 10 to 12, the check throws; any overlap passes.
			if (A_1.HasValueAt(A_0) && !A_1.ᜄ(A_0).GetArrayRange().Intersects(FirstRow, FirstColumn, LastRow, LastColumn))
			{
				throw new InvalidOperationException("Operation is not valid for a partial array formula or data table.");
			}
		}
	}

	/// <summary>
	/// Routes each child element of the sheet root to a reader on Owner, using the chart sheet
	/// variants for sheetPr, sheetViews and sheetProtection.
	/// </summary>
	private sealed class WorksheetRootParser
	{
		public IAnchorValue Reader;

		public Worksheet2 Owner;

		internal void Parse()
		{
			switch (Reader.ElementName())
			{
			case "sheetPr":
				Owner.ReadChartSheetPr(Reader);
				break;
			case "sheetViews":
				Owner.ReadChartSheetViews(Reader);
				break;
			case "sheetProtection":
				Owner.ReadChartSheetProtection(Reader);
				break;
			case "pageMargins":
				Owner.ReadPageMargins(Reader);
				break;
			case "pageSetup":
				Owner.GetPageSetup().ReadPageSetup(Reader);
				break;
			case "headerFooter":
				Owner.GetPageSetup().ReadHeaderFooter(Reader);
				break;
			case "drawing":
				Owner.ReadDrawing(Reader);
				break;
			case "customSheetViews":
			case "legacyDrawing":
			case "legacyDrawingHF":
			case "picture":
			case "webPublishItems":
			case "extLst":
				// Known elements with no model here are skipped whole, including their children.
				Reader.SkipElement();
				break;
			default:
				// Unlike the filter parsers, an unknown element here goes to ThrowInvalid rather
				// than UnknownElement.
				Reader.ThrowInvalid();
				break;
			}
		}
	}

	/// <summary>
	/// Body parser for a worksheet part: each child element name picks a reader on Owner or is
	/// skipped, and unknown names go to ThrowInvalid. Flags carries parse options, and two of its
	/// bits are tested and passed on as booleans.
	/// </summary>
	private sealed class WorksheetBodyParser
	{
		public IAnchorValue Reader;

		public EvaluationContext.ParseOptions Flags;

		public Worksheet2 Owner;

		internal void Parse()
		{
			switch (Reader.ElementName())
			{
			case "sheetPr":
				Owner.ReadSheetPr(Reader);
				break;
			case "dimension":
				Owner.ReadDimension(Reader);
				break;
			case "sheetViews":
				Owner.ReadSheetViews(Reader);
				break;
			case "sheetFormatPr":
				Owner.ReadSheetFormatPr(Reader);
				break;
			case "cols":
				Owner.ReadCols(Reader);
				break;
			case "sheetData":
				// An empty sheetData element is skipped, so Compact runs only after cell data has
				// actually been read.
				if (!Reader.GetXmlReader().IsEmptyElement)
				{
					// The ᜁ bit of Flags is passed to ReadSheetData as a bool.
					Owner.ReadSheetData(Reader, (Flags & EvaluationContext.ParseOptions.ᜁ) != 0);
					Owner.Compact();
				}
				break;
			case "sheetCalcPr":
			case "protectedRanges":
			case "scenarios":
			case "sortState":
			case "dataConsolidate":
			case "customSheetViews":
			case "phoneticPr":
			case "customProperties":
			case "cellWatches":
			case "ignoredErrors":
			case "smartTags":
			case "legacyDrawing":
			case "legacyDrawingHF":
			case "picture":
			case "oleObjects":
			case "controls":
			case "webPublishItems":
			case "tableParts":
			case "extLst":
				Reader.SkipElement();
				break;
			case "sheetProtection":
				Owner.ReadSheetProtection(Reader);
				break;
			case "autoFilter":
				// Until CalcEngine.startupComplete is set, the whole autoFilter element is skipped
				// and no AutoFilterState is built from the file.
				if (CalcEngine.startupComplete)
				{
					Owner.ReadAutoFilter(Reader);
				}
				else
				{
					Reader.SkipElement();
				}
				break;
			case "mergeCells":
				Owner.ReadMergeCells(Reader);
				break;
			case "conditionalFormatting":
				// The ᜂ bit of Flags is passed as a bool here and again for dataValidations.
				Owner.Comments.ᜀ(Reader, (Flags & EvaluationContext.ParseOptions.ᜂ) != 0);
				break;
			case "dataValidations":
				Owner.Hyperlinks.ReadFromXml(Reader, (Flags & EvaluationContext.ParseOptions.ᜂ) != 0);
				break;
			case "hyperlinks":
				Owner.PivotTables.ᜀ(Reader);
				break;
			case "printOptions":
				Owner.GetPageSetup().ReadPrintOptions(Reader);
				break;
			case "pageMargins":
				Owner.ReadPageMargins(Reader);
				break;
			case "pageSetup":
				Owner.GetPageSetup().ReadPageSetup(Reader);
				break;
			case "headerFooter":
				Owner.GetPageSetup().ReadHeaderFooter(Reader);
				break;
			case "rowBreaks":
				Owner.PrintSetup.ReadFrom(Reader, true);
				break;
			case "colBreaks":
				Owner.PrintHeaderFooter.ReadFrom(Reader, false);
				break;
			case "drawing":
				Owner.ReadDrawing(Reader);
				break;
			default:
				Reader.ThrowInvalid();
				break;
			}
		}
	}

	/// <summary>
	/// Reads sheetPr on this path. published is accepted and ignored, codeName is used only when
	/// the workbook's ReadVBA is set, and tabColor is the only child element accepted.
	/// </summary>
	private sealed class SheetPrParser
	{
		public IAnchorValue Reader;

		public Worksheet2 Owner;

		internal void ParseAttributes()
		{
			string a = Reader.AttributeName();
			if (!(a == "published"))
			{
				if (a == "codeName")
				{
					// When ReadVBA is false, the codeName text is not read and nothing is stored.
					if (Owner.Workbook.ReadVBA)
					{
						Owner.Scenarios.ᜅ(Reader.bbv());
					}
				}
				else
				{
					Reader.UnknownAttribute();
				}
			}
		}

		internal void ParseChildren()
		{
			string a = Reader.ElementName();
			if (!(a == "tabColor"))
			{
				Reader.UnknownElement();
			}
			else
			{
				// ReadCellAddress is called with both flags false, and its result is stored on
				// Owner.
				Owner.WebExtension = Reader.ReadCellAddress(false, false);
			}
		}
	}

	/// <summary>
	/// Reads the attributes of a protection element. password and content each set HasAutoFilter,
	/// objects is accepted with no effect, and other names go to UnknownAttribute.
	/// </summary>
	private sealed class WorkbookProtectionParser
	{
		public IAnchorValue Reader;

		public Worksheet2 Owner;

		internal void Parse()
		{
			switch (Reader.AttributeName())
			{
			case "password":
				// Attributes are applied in document order, so a content attribute after password
				// can set HasAutoFilter back to false.
				Owner.HasAutoFilter = true;
				Owner.ScaleFactor = IAnchorValue.ReadAttributes(Reader.bbv());
				break;
			case "content":
				Owner.HasAutoFilter = Reader.bbo();
				break;
			case "objects":
				break;
			default:
				Reader.UnknownAttribute();
				break;
			}
		}
	}

	/// <summary>
	/// Reads worksheet sheetPr attributes. The listed sync, published, filterMode and calculation
	/// attributes are accepted and dropped, while unknown names are reported.
	/// </summary>
	private sealed class SheetPropertiesParser
	{
		public IAnchorValue Reader;

		public Worksheet2 Owner;

		internal void ParseAttributes()
		{
			switch (Reader.AttributeName())
			{
			case "transitionEvaluation":
				Owner.IsRightToLeft = Reader.bbo();
				break;
			case "transitionEntry":
				Owner.IsFrozenRange = Reader.bbo();
				break;
			case "codeName":
				// As in SheetPrParser, codeName is read and stored only when the workbook's
				// ReadVBA is set.
				if (Owner.Workbook.ReadVBA)
				{
					Owner.Scenarios.ᜅ(Reader.bbv());
				}
				break;
			case "syncHorizontal":
			case "syncVertical":
			case "syncRef":
			case "published":
			case "filterMode":
			case "enableFormatConditionsCalculation":
				break;
			default:
				Reader.UnknownAttribute();
				break;
			}
		}

		/// <summary>
		/// Children tabColor, outlinePr and pageSetUpPr each go to their own reader; anything else
		/// is reported as unknown.
		/// </summary>
		internal void ParseChildren()
		{
			switch (Reader.ElementName())
			{
			case "tabColor":
				Owner.WebExtension = Reader.ReadCellAddress(false, false);
				break;
			case "outlinePr":
				Owner.ReadOutlinePr(Reader);
				break;
			case "pageSetUpPr":
				Owner.ReadPageSetUpPr(Reader);
				break;
			default:
				Reader.UnknownElement();
				break;
			}
		}
	}

	/// <summary>
	/// Reads pageSetUpPr attributes: fitToPage sets FitEnabled on the page setup returned by
	/// GetPageSetup, and autoPageBreaks is stored on Owner.
	/// </summary>
	private sealed class FitToPageParser
	{
		public IAnchorValue Reader;

		public Worksheet2 Owner;

		internal void Parse()
		{
			switch (Reader.AttributeName())
			{
			case "autoPageBreaks":
				Owner.IsSelected = Reader.bbo();
				break;
			case "fitToPage":
				Owner.GetPageSetup().FitEnabled = Reader.bbo();
				break;
			default:
				Reader.UnknownAttribute();
				break;
			}
		}
	}

	/// <summary>
	/// Reads outlinePr attributes into DisplayOptions, except showOutlineSymbols, which goes
	/// through CellGrid.SetShowOutlineSymbols.
	/// </summary>
	private sealed class OutlinePropertiesParser
	{
		public IAnchorValue Reader;

		public Worksheet2 Owner;

		internal void Parse()
		{
			switch (Reader.AttributeName())
			{
			case "applyStyles":
				Owner.DisplayOptions.Enabled = Reader.bbo();
				break;
			case "summaryBelow":
				Owner.DisplayOptions.SummaryRowBelow = Reader.bbo();
				break;
			case "summaryRight":
				Owner.DisplayOptions.SummaryColumnRight = Reader.bbo();
				break;
			case "showOutlineSymbols":
				Owner.CellGrid.SetShowOutlineSymbols(Reader.bbo());
				break;
			default:
				Reader.UnknownAttribute();
				break;
			}
		}
	}

	/// <summary>
	/// Reads sheetProtection attributes. password and sheet set the same properties as in
	/// WorkbookProtectionParser, and the permission and hash attributes are passed to Reader.ᜢ
	/// instead of being reported.
	/// </summary>
	private sealed class SheetProtectionParser
	{
		public IAnchorValue Reader;

		public Worksheet2 Owner;

		internal void Parse()
		{
			switch (Reader.AttributeName())
			{
			case "password":
				Owner.HasAutoFilter = true;
				Owner.ScaleFactor = IAnchorValue.ReadAttributes(Reader.bbv());
				break;
			case "sheet":
				Owner.HasAutoFilter = Reader.bbo();
				break;
			case "objects":
			case "scenarios":
			case "formatCells":
			case "formatColumns":
			case "formatRows":
			case "insertColumns":
			case "insertRows":
			case "insertHyperlinks":
			case "deleteColumns":
			case "deleteRows":
			case "selectLockedCells":
			case "sort":
			case "autoFilter":
			case "pivotTables":
			case "selectUnlockedCells":
			case "algorithmName":
			case "hashValue":
			case "saltValue":
			case "spinCount":
				Reader.ᜢ();
				break;
			default:
				Reader.UnknownAttribute();
				break;
			}
		}
	}

	/// <summary>
	/// Reads an autoFilter element. ParseAttributes must run before ParseChildren, because each
	/// filterColumn child is passed to the AutoFilterState that the ref attribute places on
	/// Owner.Extension.
	/// </summary>
	private sealed class AutoFilterParser
	{
		public IAnchorValue Reader;

		public Worksheet2 Owner;

		internal void ParseAttributes()
		{
			string a = Reader.AttributeName();
			if (a == "ref")
			{
				Range2 range;
				Reader.ReadRange(out range);
				// A new state replaces any state already held in Owner.Extension.
				Owner.Extension = new AutoFilterState(Owner, range);
			}
			else
			{
				Reader.UnknownAttribute();
			}
		}

		internal void ParseChildren()
		{
			switch (Reader.ElementName())
			{
			case "filterColumn":
				Owner.Extension.ᜀ(Reader);
				break;
			case "sortState":
			// sortState and extLst are skipped, so sort settings inside the filter are not read.
			case "extLst":
				Reader.SkipElement();
				break;
			default:
				Reader.UnknownElement();
				break;
			}
		}
	}

	/// <summary>
	/// Copies each margin attribute, read as a double, into the page setup; margins absent from the
	/// element keep their current values.
	/// </summary>
	private sealed class PageMarginsParser
	{
		public IAnchorValue Reader;

		public Worksheet2 Owner;

		internal void Parse()
		{
			switch (Reader.AttributeName())
			{
			case "left":
				Owner.GetPageSetup().LeftMargin2 = Reader.ReadDouble();
				break;
			case "right":
				Owner.GetPageSetup().RightMarginInches = Reader.ReadDouble();
				break;
			case "top":
				Owner.GetPageSetup().TopMarginInches = Reader.ReadDouble();
				break;
			case "bottom":
				Owner.GetPageSetup().BottomMargin2 = Reader.ReadDouble();
				break;
			case "header":
				Owner.GetPageSetup().HeaderMargin2 = Reader.ReadDouble();
				break;
			case "footer":
				Owner.GetPageSetup().FooterMargin2 = Reader.ReadDouble();
				break;
			default:
				Reader.UnknownAttribute();
				break;
			}
		}
	}

	/// <summary>
	/// Reads the drawing element's id, a relationship id naming another part. When
	/// Workbook.ReadObjects is false, the id is read and dropped, so no shapes are loaded.
	/// </summary>
	private sealed class DrawingParser
	{
		public IAnchorValue Reader;

		public Worksheet2 Owner;

		internal void Parse()
		{
			if (Reader.AttributeName() == "id")
			{
				string relationshipId = Reader.bbv();
				if (Owner.Workbook.ReadObjects)
				{
					// ReadElements gives a reader over the referenced part, and the using block
					// disposes it after DrawingXmlReader.ReadDrawing has filled Owner.GetShapes().
					IAnchorValue drawingReader = Reader.ReadElements(relationshipId);
					using (drawingReader)
					{
						DrawingContainer.ShapeImpl.ShapeCollection.DrawingXmlReader.ReadDrawing(Owner.GetShapes(), drawingReader);
					}
				}
			}
			else
			{
				Reader.UnknownAttribute();
			}
		}
	}

	/// <summary>
	/// Reads sheetViews children, applying only the first sheetView through
	/// CellGrid.AttachHandlers. SheetViewCount goes from 0 to 1 on that view and later views are
	/// skipped, so a file with three views keeps only the first.
	/// </summary>
	private sealed class SheetViewParser
	{
		public IAnchorValue Reader;

		public int SheetViewCount;

		public Worksheet2 Owner;

		internal void Parse()
		{
			switch (Reader.ElementName())
			{
			case "sheetView":
				if (SheetViewCount == 0)
				{
					Owner.CellGrid.AttachHandlers(Reader);
					SheetViewCount++;
					break;
				}
				Reader.SkipElement();
				break;
			case "extLst":
				Reader.SkipElement();
				break;
			default:
				Reader.UnknownElement();
				break;
			}
		}
	}

	private sealed partial class ParserState
	{
		public IAnchorValue Reader;

		public bool HasFlag;

		public ColumnFlags Lookup;

		public RowFlags Context;

		public Worksheet2 Owner;
	}
}
