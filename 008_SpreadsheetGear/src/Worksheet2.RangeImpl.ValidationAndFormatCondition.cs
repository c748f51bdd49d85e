/*
 * Reads and edits the data validation on a worksheet range, tests which edges a format-condition
 * border covers, and orders the rows or columns of a sheet region for sorting. ValidationImpl
 * looks up the one consistent validation rule covering its range, and each setter edits that rule
 * through a copy-on-write ValidationSnapshot. The snapshot either changes the rule in place or
 * clones it, clears validation from the range's areas and applies the clone. Add and Modify build
 * their formula expressions with BuildFormula, which parses '='-prefixed text as a formula and
 * otherwise reads a number, date, boolean or list literal. SortComparer compares two SortIndex
 * positions key by key over per-column cell stores, using per-thread scratch buffers.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Runtime.CompilerServices;
using SpreadsheetGear;
using SpreadsheetGear.Data;
using SpreadsheetGear.Advanced.Cells;
using System.Threading;
using System.Globalization;

#pragma warning disable 1591

partial class Worksheet2 : WorksheetBase, SpreadsheetGear.IWorksheet, SpreadsheetGear.ISheet, SpreadsheetGear.IPrintable, SpreadsheetGear.Advanced.Cells.IValues, IWorksheetExtras, SpreadsheetGear.ITab, IEqualityKey<Worksheet2>
{
	internal partial class RangeImpl : SpreadsheetGear.IRange, System.Collections.IEnumerable, SpreadsheetGear.IPrintable, SpreadsheetGear.IHyperlinks
	{
		internal partial class FormatCondition : SpreadsheetGear.IFormatCondition, InteriorBorderAccess, SpreadsheetGear.IInterior, IFontWithColor, SpreadsheetGear.IFont
		{
			internal partial class Borders2 : SpreadsheetGear.IBorders, IBorderWithColor, SpreadsheetGear.IBorder
			{
				/// <summary>
				/// Each Has method masks the edge field with one BorderEdges bit, so an edge value
				/// of All (0xf) answers true for every side.
				/// </summary>
				internal bool HasTop()
				{
					return (this.edge & Worksheet2.RangeImpl.FormatCondition.Borders2.BorderEdges.Top) != 0;
				}

				internal bool HasBottom()
				{
					return (this.edge & Worksheet2.RangeImpl.FormatCondition.Borders2.BorderEdges.Bottom) != 0;
				}

				internal bool HasRight()
				{
					return (this.edge & Worksheet2.RangeImpl.FormatCondition.Borders2.BorderEdges.Right) != 0;
				}

				/// <summary>
				/// Calls EnsureModifiable on the owning format condition; setters call this before
				/// they write a border value.
				/// </summary>
				internal void Refresh()
				{
					this.format.EnsureModifiable();
				}

				public ColorValue Style
				{
					get
					{
						return ColorValue.FromIndex(this.GetColorIndex());
					}
					set
					{
						this.Refresh();
						this.SetColorIndex(value.ToIndex(this.format.Styles, true));
					}
				}

				[Flags]
				internal enum BorderEdges
				{
					Left = 0x1,
					Top = 0x2,
					Bottom = 0x4,
					Right = 0x8,
					All = 0xf,
					// The names the format-condition border code uses.
					Left2 = Left,
					Top2 = Top,
					Bottom2 = Bottom,
					Right2 = Right,
					All2 = All
				}
			}
		}

		/// <summary>
		/// Exposes the validation of one range. Reads go through GetRule, which throws unless the
		/// whole range has a single consistent rule, and writes go through ValidationSnapshot.
		/// </summary>
		internal class ValidationImpl : SpreadsheetGear.IValidation
		{
			private Worksheet2.RangeImpl range;

			public SpreadsheetGear.ValidationAlertStyle AlertStyle
			{
				get
				{
					Worksheet2.ColumnLinks.DataValidation rule = this.GetRule();
					if (rule == null)
					{
						return SpreadsheetGear.ValidationAlertStyle.Warning;
					}
					return rule.AlertStyle3();
				}
			}

			public string ErrorMessage
			{
				get
				{
					Worksheet2.ColumnLinks.DataValidation rule = this.GetRule();
					if (rule == null)
					{
						return "";
					}
					return rule.PromptText();
				}
				// Same pattern as every setter here: the range is prepared, the text is
				// normalized, and the working rule is requested only when the value differs from
				// the original. If it is never requested, Commit does nothing and no notification
				// is raised.
				set
				{
					this.EnsureEditable();
					value = RangeUtil.Normalize(value);
					Worksheet2.RangeImpl.ValidationImpl.ValidationSnapshot snapshot = new Worksheet2.RangeImpl.ValidationImpl.ValidationSnapshot(this);
					if (!value.Equals(snapshot.GetOriginal().PromptText()))
					{
						snapshot.GetWorking().PromptText(value);
					}
					snapshot.Commit();
				}
			}

			public string ErrorTitle
			{
				get
				{
					Worksheet2.ColumnLinks.DataValidation rule = this.GetRule();
					if (rule == null)
					{
						return "";
					}
					return rule.PromptTitle2();
				}
				set
				{
					this.EnsureEditable();
					value = RangeUtil.Normalize(value);
					Worksheet2.RangeImpl.ValidationImpl.ValidationSnapshot snapshot = new Worksheet2.RangeImpl.ValidationImpl.ValidationSnapshot(this);
					if (!value.Equals(snapshot.GetOriginal().PromptTitle2()))
					{
						snapshot.GetWorking().PromptTitle2(value);
					}
					snapshot.Commit();
				}
			}

			public string Formula1
			{
				get
				{
					Worksheet2.ColumnLinks.DataValidation rule = this.GetRule();
					if (rule == null)
					{
						return "";
					}
					// The formula text is produced for the range's top-left cell, so relative
					// references come back as they read from that cell.
					return rule.GetFormula1(this.Row2, this.Column2);
				}
			}

			public string Formula2
			{
				get
				{
					Worksheet2.ColumnLinks.DataValidation rule = this.GetRule();
					if (rule == null)
					{
						return "";
					}
					return rule.GetFormula2(this.Row2, this.Column2);
				}
			}

			public bool IgnoreBlank
			{
				get
				{
					Worksheet2.ColumnLinks.DataValidation rule = this.GetRule();
					// GetRule throws instead of returning null when no rule or an inconsistent
					// rule covers the range, so these getters report the stored flag or propagate
					// that exception.
					return rule == null || rule.IgnoreBlanks();
				}
				set
				{
					this.EnsureEditable();
					Worksheet2.RangeImpl.ValidationImpl.ValidationSnapshot snapshot = new Worksheet2.RangeImpl.ValidationImpl.ValidationSnapshot(this);
					if (value != snapshot.GetOriginal().IgnoreBlanks())
					{
						snapshot.GetWorking().IgnoreBlanks(value);
					}
					snapshot.Commit();
				}
			}

			public bool InCellDropdown
			{
				get
				{
					Worksheet2.ColumnLinks.DataValidation rule = this.GetRule();
					return rule == null || rule.ShowError2();
				}
				set
				{
					this.EnsureEditable();
					Worksheet2.RangeImpl.ValidationImpl.ValidationSnapshot snapshot = new Worksheet2.RangeImpl.ValidationImpl.ValidationSnapshot(this);
					if (value != snapshot.GetOriginal().ShowError2())
					{
						// The getter reads ShowError2 while the setter writes through ShowError3;
						// both are compared against the original before any change.
						snapshot.GetWorking().ShowError3(value);
					}
					snapshot.Commit();
				}
			}

			public string InputMessage
			{
				get
				{
					Worksheet2.ColumnLinks.DataValidation rule = this.GetRule();
					if (rule == null)
					{
						return "";
					}
					return rule.ErrorText();
				}
				set
				{
					this.EnsureEditable();
					value = RangeUtil.Normalize(value);
					Worksheet2.RangeImpl.ValidationImpl.ValidationSnapshot snapshot = new Worksheet2.RangeImpl.ValidationImpl.ValidationSnapshot(this);
					if (!value.Equals(snapshot.GetOriginal().ErrorText()))
					{
						snapshot.GetWorking().ErrorText(value);
					}
					snapshot.Commit();
				}
			}

			public string InputTitle
			{
				get
				{
					Worksheet2.ColumnLinks.DataValidation rule = this.GetRule();
					if (rule == null)
					{
						return "";
					}
					return rule.ErrorTitle2();
				}
				set
				{
					this.EnsureEditable();
					value = RangeUtil.Normalize(value);
					Worksheet2.RangeImpl.ValidationImpl.ValidationSnapshot snapshot = new Worksheet2.RangeImpl.ValidationImpl.ValidationSnapshot(this);
					if (!value.Equals(snapshot.GetOriginal().ErrorTitle2()))
					{
						snapshot.GetWorking().ErrorTitle2(value);
					}
					snapshot.Commit();
				}
			}

			public SpreadsheetGear.ValidationOperator Operator
			{
				get
				{
					Worksheet2.ColumnLinks.DataValidation rule = this.GetRule();
					if (rule == null)
					{
						return SpreadsheetGear.ValidationOperator.Default;
					}
					return rule.Operator2();
				}
			}

			public bool ShowError
			{
				get
				{
					Worksheet2.ColumnLinks.DataValidation rule = this.GetRule();
					return rule == null || rule.ShowInputMessage2();
				}
				set
				{
					this.EnsureEditable();
					Worksheet2.RangeImpl.ValidationImpl.ValidationSnapshot snapshot = new Worksheet2.RangeImpl.ValidationImpl.ValidationSnapshot(this);
					if (value != snapshot.GetOriginal().ShowInputMessage2())
					{
						snapshot.GetWorking().ShowInputMessage3(value);
					}
					snapshot.Commit();
				}
			}

			public bool ShowInputMessage
			{
				get
				{
					Worksheet2.ColumnLinks.DataValidation rule = this.GetRule();
					return rule == null || rule.ShowDropdown();
				}
				set
				{
					this.EnsureEditable();
					Worksheet2.RangeImpl.ValidationImpl.ValidationSnapshot snapshot = new Worksheet2.RangeImpl.ValidationImpl.ValidationSnapshot(this);
					if (value != snapshot.GetOriginal().ShowDropdown())
					{
						snapshot.GetWorking().ShowDropdown(value);
					}
					snapshot.Commit();
				}
			}

			public SpreadsheetGear.ValidationType Type
			{
				get
				{
					Worksheet2.ColumnLinks.DataValidation rule = this.GetRule();
					if (rule == null)
					{
						return SpreadsheetGear.ValidationType.InputOnly;
					}
					return rule.ValidationType();
				}
			}

			/// <summary>
			/// Calls EnsureEditable first and then asks the sheet's Hyperlinks collection whether
			/// it contains all of the range.
			/// </summary>
			public bool Value
			{
				get
				{
					this.EnsureEditable();
					Worksheet2.RangeImpl target = this.range;
					return target.sheet.Hyperlinks.ContainsAll(target);
				}
			}

			/// <summary>
			/// Throws when any validation already covers the range. It parses both formulas at the
			/// range's top-left cell using the sheet locale, creates the rule, applies it to the
			/// range and notifies the range.
			/// </summary>
			public void Add(SpreadsheetGear.ValidationType type, SpreadsheetGear.ValidationAlertStyle alertStyle, SpreadsheetGear.ValidationOperator op, string formula1, string formula2)
			{
				this.EnsureEditable();
				bool consistent;
				// Any rule found here, consistent or not, blocks Add; the consistency flag is not
				// consulted.
				Worksheet2.ColumnLinks.DataValidation rule = this.range.sheet.Hyperlinks.FindValidation(this.range, out consistent);
				if (rule != null)
				{
					throw new System.InvalidOperationException("Data validation already exists.");
				}
				BondFunctions.Expression first = null;
				BondFunctions.Expression second = null;
				Worksheet2 sheet = this.range.sheet;
				try
				{
					int row = this.range.Row;
					int column = this.range.Column;
					CodeMap culture = sheet.GetLocale();
					// Index 1 and 2 let BuildFormula reject a formula the type and operator do not
					// allow, for example a second formula with a List type.
					first = Worksheet2.RangeImpl.ValidationImpl.BuildFormula(sheet, row, column, type, op, formula1, 1, false, culture);
					second = Worksheet2.RangeImpl.ValidationImpl.BuildFormula(sheet, row, column, type, op, formula2, 2, false, culture);
					rule = new Worksheet2.ColumnLinks.DataValidation(this.range.sheet, type, alertStyle, op, first, second);
					this.range.sheet.Hyperlinks.ApplyRange(rule, this.range);
					this.range.Notify();
				}
				finally
				{
					// The finally block calls Release on each expression that was built, both
					// after success and when parsing or applying throws, so an exception from
					// formula2 still releases formula1.
					if (first != null)
					{
						first.Release(sheet.Ranges());
					}
					if (second != null)
					{
						second.Release(sheet.Ranges());
					}
				}
			}

			/// <summary>
			/// Unlike Add, this requires an existing consistent rule, because the snapshot
			/// constructor calls GetRule and throws otherwise.
			/// </summary>
			public void Modify(SpreadsheetGear.ValidationType type, SpreadsheetGear.ValidationAlertStyle alertStyle, SpreadsheetGear.ValidationOperator op, string formula1, string formula2)
			{
				this.EnsureEditable();
				Worksheet2.RangeImpl.ValidationImpl.ValidationSnapshot snapshot = new Worksheet2.RangeImpl.ValidationImpl.ValidationSnapshot(this);
				this.GetRule();
				BondFunctions.Expression first = null;
				BondFunctions.Expression second = null;
				Worksheet2 sheet = this.range.sheet;
				try
				{
					int row = this.range.Row;
					int column = this.range.Column;
					CodeMap culture = sheet.GetLocale();
					first = Worksheet2.RangeImpl.ValidationImpl.BuildFormula(sheet, row, column, type, op, formula1, 1, false, culture);
					second = Worksheet2.RangeImpl.ValidationImpl.BuildFormula(sheet, row, column, type, op, formula2, 2, false, culture);
					// Assign runs only when type, alert style, operator or either expression
					// differs, so an identical call leaves the rule untouched and Commit returns
					// without notifying.
					if (!snapshot.GetOriginal().Matches(type, alertStyle, op, first, second))
					{
						snapshot.GetWorking().Assign(type, alertStyle, op, first, second);
					}
					snapshot.Commit();
				}
				finally
				{
					if (first != null)
					{
						first.Release(sheet.Ranges());
					}
					if (second != null)
					{
						second.Release(sheet.Ranges());
					}
				}
			}

			/// <summary>
			/// Returns null for a null or empty formula before any checks, so a missing formula
			/// never throws. When loading is false, a formula at index 1 throws for InputOnly, and
			/// one at index 2 throws unless the type is not InputOnly, List or Custom and the
			/// operator is Default or NotBetween.
			/// </summary>
			internal static BondFunctions.Expression BuildFormula(Worksheet2 sheet, int row, int column, SpreadsheetGear.ValidationType type, SpreadsheetGear.ValidationOperator op, string formula, int formulaIndex, bool loading, CodeMap culture)
			{
				bool isList = false;
				bool allowsFirst = true;
				bool allowsSecond = false;
				switch (type)
				{
				case SpreadsheetGear.ValidationType.InputOnly:
					allowsFirst = false;
					break;
				case SpreadsheetGear.ValidationType.List:
					isList = true;
					break;
				case SpreadsheetGear.ValidationType.Custom:
					break;
				default:
					if (op == SpreadsheetGear.ValidationOperator.Default || op == SpreadsheetGear.ValidationOperator.NotBetween)
					{
						allowsSecond = true;
					}
					break;
				}
				if (formula == null || formula.Length == 0)
				{
					return null;
				}
				if (!loading)
				{
					if (formulaIndex == 1)
					{
						if (!allowsFirst)
						{
							throw new System.ArgumentException("Data validation requires no formulas.");
						}
					}
					else if (!allowsSecond)
					{
						throw new System.ArgumentException("Data validation requires only one formula.");
					}
				}
				CalcEngine workbook = sheet.Workbook;
				CalculationEngine engine = workbook.calcEngine;
				BondFunctions.Expression result = null;
				// This loop runs at most once and acts as an if: it is entered for '='-prefixed
				// text or any text while loading. It returns on a successful parse, or it breaks
				// so that a failed parse during loading falls back to literal handling. formula[0]
				// is safe here because empty text returned earlier.
				while (formula[0] == '=' || loading)
				{
					// While loading, A1 style is used unless the book's ffx() is true; otherwise
					// the workbook's current reference style applies.
					SpreadsheetGear.ReferenceStyle referenceStyle = (loading && !sheet.Book.ffx()) ? SpreadsheetGear.ReferenceStyle.A1 : workbook.GetReferenceStyle();
					result = engine.ParseFormula(culture, formula, sheet, row, column, isList ? ItemState.Option1 : ItemState.Option0, referenceStyle, null, CalculationEngine.CellRefContext.ParseState.None, true, false, false, false);
					if (result == null)
					{
						if (!loading)
						{
							throw new System.ArgumentException("Invalid data validation formula.");
						}
						break;
					}
					else
					{
						result.Prepare();
						engine.EndSession();
						// For a List, a parsed array formula is turned back into text, its locale
						// list separators are replaced with '\0', and it is rebuilt as a plain
						// value node, so an array constant is stored like a typed list.
						if (isList)
						{
							BondFunctions.ArrayFormula arrayFormula = result as BondFunctions.ArrayFormula;
							if (arrayFormula != null)
							{
								workbook.refBuffer.ᜀ(arrayFormula.GetText());
								result.Release(engine);
								workbook.refBuffer.Replace(culture.ListSeparator(), '\0');
								result = engine.ToExpression(engine.CreateEmptyOrValueNode(ref sheet.Workbook.refBuffer, sheet.Book));
								result.Prepare();
							}
						}
						return result;
					}
				}
				workbook.refBuffer.Assign(formula);
				if (isList)
				{
					// A literal list longer than 255 characters throws. Otherwise its separators
					// become '\0', so with a comma separator "a,b,c" becomes three '\0'-separated
					// items.
					if (workbook.refBuffer.Length() > 255)
					{
						throw new System.InvalidOperationException(string.Format("Data Validation lists are limited to {0} characters.", 255));
					}
					workbook.refBuffer.Replace(culture.ListSeparator(), '\0');
				}
				else
				{
					// Non-list literals are trimmed, then tried in order as a number, a date or
					// time (honoring Date1904), and a boolean that must fill the rest of the text.
					// For example, " 5 " becomes the number 5 and "TRUE" becomes a boolean.
					FormatCursor cursor = new FormatCursor(culture, workbook.refBuffer);
					cursor.TrimStart();
					cursor.TrimEnd();
					double asValue = 0.0;
					bool asBoolean;
					int asTime = 0;
					if (cursor.ParseNumber(ref asValue, false, false) != FormatCursor.ParseResult.Invalid)
					{
						result = engine.ToExpression(engine.CreateNumber(asValue));
					}
					else if (cursor.ParseDateTime(ref asValue, ref asTime, sheet.Book.Date1904, -1, false))
					{
						result = engine.ToExpression(engine.CreateNumber(asValue));
					}
					else if (cursor.ParseBoolean(out asBoolean) && cursor.AtEnd())
					{
						result = engine.ToExpression(asBoolean);
					}
				}
				// Text that matched none of the literal forms, such as "abc", and every list
				// become a value node built from the buffer.
				if (result == null)
				{
					result = engine.ToExpression(engine.CreateEmptyOrValueNode(ref sheet.Workbook.refBuffer, sheet.Book));
				}
				result.Prepare();
				return result;
			}

			/// <summary>
			/// Calls ApplyValidationShift on each area's first-to-last row and column bounds, then
			/// notifies the range once after all areas are done.
			/// </summary>
			public void Delete()
			{
				this.EnsureEditable();
				for (int i = 0; i < this.range.AreaCount2(); i++)
				{
					Range2 area = this.range.GetArea2(i);
					this.range.sheet.ApplyValidationShift(area.FirstRow(), area.FirstColumn(), area.LastRow(), area.LastColumn());
				}
				this.range.Notify();
			}

			internal ValidationImpl(Worksheet2.RangeImpl range)
			{
				this.range = range;
			}

			/// <summary>
			/// Calls MergeCells2 on the range; every public member calls this or GetRule before it
			/// reads or writes.
			/// </summary>
			internal void EnsureEditable()
			{
				this.range.MergeCells2();
			}

			internal Worksheet2.ColumnLinks.DataValidation GetRule()
			{
				Worksheet2.RangeImpl target = this.range;
				target.MergeCells2();
				bool consistent;
				// A consistent flag of false means the range is covered by differing rules, which
				// is reported separately from no rule at all.
				Worksheet2.ColumnLinks.DataValidation rule = target.sheet.Hyperlinks.FindValidation(target, out consistent);
				if (rule == null)
				{
					throw new System.InvalidOperationException("Range does not contain data validation.");
				}
				if (!consistent)
				{
					throw new System.InvalidOperationException("Range does not contain consistent data validation.");
				}
				return rule;
			}

			private int Column2
			{
				get
				{
					return this.range.Column;
				}
			}

			private int Row2
			{
				get
				{
					return this.range.Row;
				}
			}

			/// <summary>
			/// Copy-on-write edit of the range's rule. Because it is a struct, it has to stay in
			/// the same local variable between GetWorking and Commit; a copy would not see the
			/// working field that GetWorking sets.
			/// </summary>
			private struct ValidationSnapshot
			{
				private Worksheet2.RangeImpl.ValidationImpl validation;

				private Worksheet2.ColumnLinks.DataValidation original;

				private Worksheet2.ColumnLinks.DataValidation working;

				internal ValidationSnapshot(Worksheet2.RangeImpl.ValidationImpl validation)
				{
					this.validation = validation;
					this.original = validation.GetRule();
					this.working = null;
				}

				internal Worksheet2.ColumnLinks.DataValidation GetOriginal()
				{
					return this.original;
				}

				/// <summary>
				/// On the first call, the working rule starts as the original. If the original does
				/// not intersect the range's cells, it is cloned, so later edits go to a separate
				/// rule instance that Commit has to apply. Later calls return the same instance.
				/// </summary>
				internal Worksheet2.ColumnLinks.DataValidation GetWorking()
				{
					if (this.working == null)
					{
						this.working = this.original;
						if (!this.working.IntersectsCell(this.validation.range))
						{
							this.working = this.working.Clone();
						}
					}
					return this.working;
				}

				/// <summary>
				/// Returns without notifying when no change was made. When the working rule is a
				/// clone, existing validation is removed from the range through Delete and the
				/// clone is applied to the range. In every case where a working rule exists, the
				/// range is notified.
				/// </summary>
				internal void Commit()
				{
					if (this.working == null)
					{
						return;
					}
					Worksheet2.RangeImpl target = this.validation.range;
					if (!object.ReferenceEquals(this.working, this.original))
					{
						this.validation.Delete();
						target.sheet.Hyperlinks.ApplyRange(this.working, this.validation.range);
					}
					target.Notify();
				}
			}
		}

		/// <summary>
		/// Bit flags that combine with OR. Columns2 and EntireRow2 have the same values as Primary
		/// and Secondary.
		/// </summary>
		[Flags]
		internal enum EntireFlags
		{
			None = 0x0,
			/// <summary>The range stands for its columns (IRange.Columns).</summary>
			Primary = 0x1,
			/// <summary>The range stands for its rows (IRange.Rows).</summary>
			Secondary = 0x2,
			Columns2 = Primary,
			EntireRow2 = Secondary
		}
	}

	internal partial struct SortIndex
	{
		/// <summary>
		/// The position within the sorted region, counted from its first row or column. It is read
		/// through Index2 and written through the Index setter.
		/// </summary>
		private int index;

		internal SortIndex(int index, Worksheet2.SortIndex.SortComparer comparer)
		{
			this.index = index;
		}

		internal int Index2
		{
			get
			{
				return this.index;
			}
		}

		internal int Index
		{
			set
			{
				this.index = value;
			}
		}

		internal partial class SortComparer : System.Collections.Generic.IComparer<Worksheet2.SortIndex>
		{
			/// <summary>
			/// Each thread gets its own SortScratch, so comparisons running on several threads do
			/// not share text or value buffers.
			/// </summary>
			private System.Threading.ThreadLocal<Worksheet2.SortIndex.SortComparer.SortScratch> scratch;

			private Worksheet2 sheet;

			private Range2 bounds;

			/// <summary>
			/// One slot per row (Rows orientation) or per column, indexed from 0 through the
			/// indexer.
			/// </summary>
			private Worksheet2.SortIndex[] items;

			private SpreadsheetGear.SortOrientation orientation;

			private bool hasCustomKeys;

			private SpreadsheetGear.SortKey[] keys;

			internal Worksheet2.SortIndex this[int position]
			{
				get
				{
					return this.items[position];
				}
				set
				{
					this.items[position] = value;
				}
			}

			private Worksheet2.SortIndex.SortComparer.SortScratch GetScratch()
			{
				return this.scratch.Value;
			}

			/// <summary>
			/// For each key in turn, both cells are located. With Rows orientation the key selects
			/// the column, and the indices select rows. Example: bounds starting at row 5 and
			/// column 2, key 1 and leftIndex 0 read column 3, row 5. With Columns orientation the
			/// roles are swapped. The first key that differs decides, with the result multiplied by
			/// KeySign.
			/// </summary>
			int System.Collections.Generic.IComparer<Worksheet2.SortIndex>.Compare(Worksheet2.SortIndex left, Worksheet2.SortIndex right)
			{
				int leftIndex = left.Index2;
				int rightIndex = right.Index2;
				SpreadsheetGear.SortKey[] sortKeys = this.keys;
				Calculation2 leftStore;
				Calculation2 rightStore;
				Worksheet2 sheet = this.sheet;
				CalculationEngine engine = sheet.Ranges();
				Calculation2.Cursor2 leftCursor = default(Calculation2.Cursor2);
				Calculation2.Cursor2 rightCursor = default(Calculation2.Cursor2);
				Worksheet2.SortIndex.SortComparer.SortScratch work = null;
				for (int i = 0; i < sortKeys.Length; i++)
				{
					SpreadsheetGear.SortKey sortKey = sortKeys[i];
					int data = sortKey.Key;
					if (this.orientation == SpreadsheetGear.SortOrientation.Rows)
					{
						leftStore = (rightStore = sheet.ColumnStore(this.bounds.FirstColumn() + data));
						leftCursor.Seek(leftStore, this.bounds.FirstRow() + leftIndex);
						rightCursor.SeekFrom(leftStore, ref leftCursor, this.bounds.FirstRow() + rightIndex);
					}
					else
					{
						leftCursor.Seek(leftStore = sheet.ColumnStore(this.bounds.FirstColumn() + leftIndex), this.bounds.FirstRow() + data);
						rightCursor.Seek(rightStore = sheet.ColumnStore(this.bounds.FirstColumn() + rightIndex), this.bounds.FirstRow() + data);
					}
					// Empty cells sort after non-empty ones whatever the KeySign, and two empties
					// move on to the next key.
					if (leftCursor.kind == Calculation2.BlockKind.Empty)
					{
						if (rightCursor.kind == Calculation2.BlockKind.Empty)
						{
							continue;
						}
						return 1;
					}
					if (rightCursor.kind == Calculation2.BlockKind.Empty)
					{
						return -1;
					}
					Worksheet2.CalcResult kind = leftStore.GetValueKind(ref leftCursor);
					if (kind == rightStore.GetValueKind(ref rightCursor))
					{
						switch (kind)
						{
						// Numbers of the same kind are compared directly; for example, 3 and 7
						// with an ascending sign return -KeySign.
						case Worksheet2.CalcResult.Kind0:
						case Worksheet2.CalcResult.Kind1:
						{
							double leftNumber = leftStore.segments.Blocks[leftCursor.blockIndex].GetNumber(leftStore, leftCursor.offset);
							double rightNumber = rightStore.segments.Blocks[rightCursor.blockIndex].GetNumber(rightStore, rightCursor.offset);
							if (leftNumber > rightNumber)
							{
								return sortKey.KeySign;
							}
							if (rightNumber > leftNumber)
							{
								return -sortKey.KeySign;
							}
							continue;
						}
						case Worksheet2.CalcResult.Kind2:
						case Worksheet2.CalcResult.Kind5:
						{
							// Text uses locale comparison here only when DataOption is not Normal,
							// case-sensitive when hasCustomKeys is true and case-insensitive
							// otherwise. Text with the Normal option breaks out of the switch and
							// goes to the general path below.
							if (sortKey.DataOption != SpreadsheetGear.SortDataOption.Normal)
							{
								if (work == null)
								{
									work = this.GetScratch();
								}
								CharBuffer leftText = leftStore.segments.Blocks[leftCursor.blockIndex].GetText(leftStore, leftCursor.offset, ref work.firstOrder, false);
								CharBuffer rightText = rightStore.segments.Blocks[rightCursor.blockIndex].GetText(rightStore, rightCursor.offset, ref work.secondOrder, false);
								int textResult = this.hasCustomKeys ? sheet.GetLocale().CompareCaseSensitive(ref leftText, ref rightText) : sheet.GetLocale().CompareIgnoreCase(ref leftText, ref rightText);
								if (textResult != 0)
								{
									return textResult * sortKey.KeySign;
								}
								continue;
							}
							break;
						}
						case Worksheet2.CalcResult.Kind3:
						{
							bool leftValue = leftStore.segments.Blocks[leftCursor.blockIndex].GetBoolean(leftStore, leftCursor.offset);
							bool rightValue = rightStore.segments.Blocks[rightCursor.blockIndex].GetBoolean(rightStore, rightCursor.offset);
							// Booleans: false orders before true when KeySign is positive.
							if (leftValue == rightValue)
							{
								continue;
							}
							if (!leftValue)
							{
								return -sortKey.KeySign;
							}
							return sortKey.KeySign;
						}
						}
					}
					// The general path handles mismatched kinds and Normal text. Both values are
					// read into scratch ranges, and with the Normal option text is coerced through
					// locale parsing, so "10" can compare as the number 10.
					if (work == null)
					{
						work = this.GetScratch();
					}
					leftStore.segments.Blocks[leftCursor.blockIndex].ReadValue(leftStore, leftCursor.offset, work.firstKeyRange, false);
					rightStore.segments.Blocks[rightCursor.blockIndex].ReadValue(rightStore, rightCursor.offset, work.secondKeyRange, false);
					if (sortKey.DataOption == SpreadsheetGear.SortDataOption.Normal)
					{
						if (work.firstKeyRange.IsText())
						{
							work.firstKeyRange.ParseText(sheet.GetLocale(), sheet.Book.Date1904, BondFunctions.NumericResult.CoercionMode.Coerce, -1);
						}
						if (work.secondKeyRange.IsText())
						{
							work.secondKeyRange.ParseText(sheet.GetLocale(), sheet.Book.Date1904, BondFunctions.NumericResult.CoercionMode.Coerce, -1);
						}
					}
					int result;
					if (this.hasCustomKeys && work.firstKeyRange.IsText() && work.secondKeyRange.IsText())
					{
						result = sheet.GetLocale().CompareCaseSensitive(ref work.firstKeyRange.text, ref work.secondKeyRange.text);
					}
					else
					{
						result = work.firstKeyRange.CompareTo(ref engine.Context.compareOptions, work.secondKeyRange);
					}
					if (result != 0)
					{
						return result * sortKey.KeySign;
					}
				}
				// When every key ties, the original positions decide. This keeps equal rows or
				// columns in their existing order.
				return leftIndex - rightIndex;
			}

			internal SortComparer(Worksheet2 sheet, Range2 bounds, SpreadsheetGear.SortOrientation orientation, bool hasCustomKeys, SpreadsheetGear.SortKey[] keys)
			{
				this.sheet = sheet;
				// The bounds are clamped by the sheet before they are stored, so the item count
				// below comes from the clamped region.
				sheet.ClampBounds(ref bounds);
				this.bounds = bounds;
				this.orientation = orientation;
				this.hasCustomKeys = hasCustomKeys;
				// A null or empty key list becomes one ascending Normal key on offset 0, the
				// region's first column or row.
				if (keys == null || keys.Length == 0)
				{
					keys = new SpreadsheetGear.SortKey[]
					{
						new SpreadsheetGear.SortKey(0, SpreadsheetGear.SortOrder.Ascending, SpreadsheetGear.SortDataOption.Normal)
					};
				}
				this.keys = keys;
				this.scratch = new ThreadLocal<Worksheet2.SortIndex.SortComparer.SortScratch>(() => new Worksheet2.SortIndex.SortComparer.SortScratch());
				this.items = new Worksheet2.SortIndex[(orientation == SpreadsheetGear.SortOrientation.Rows) ? this.bounds.RowCount() : this.bounds.ColumnCount()];
			}

			/// <summary>
			/// Returns null when target and source are the same. Otherwise it copies target, merges
			/// source into the copy and interns the result in the owner's format table. It then
			/// adds a reference to the interned record, replaces target with it and returns it.
			/// </summary>
			private CellRecord MergeSegment(ref CellRecord target, CellRecord source)
			{
				if (target.SameAs(source))
				{
					return null;
				}
				EvaluationContext context = target.Owner();
				CellRecord merged = context.Formats().CreateCopy(target);
				merged.MergeFrom(source);
				CellRecord interned = context.Formats().Intern(merged);
				interned.AddReference();
				target = interned;
				return interned;
			}
		}
	}
}
