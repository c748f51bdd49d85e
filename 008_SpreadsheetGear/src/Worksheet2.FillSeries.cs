using System;
using System.Collections.Generic;
using SpreadsheetGear;

internal partial class Worksheet2
{
	/// <summary>
	/// Fills a data series or an auto fill (IRange.DataSeries, IRange.AutoFill): each row or column
	/// of the source is split into runs of cells that form one series each (numbers, dates, text
	/// with a number, entries of an auto-fill list, cells to copy), and the target cells of the
	/// line are handed to the runs in turn.
	/// </summary>
	internal struct FillSeriesOp
	{
		/// <summary>
		/// Right2 and Down fill away from the source towards higher indices; Left2 and Up towards
		/// lower ones (see IsAscending).
		/// </summary>
		internal enum FillDirection
		{
			Right2,
			Down,
			Left2,
			Up
		}

		private Worksheet2 worksheet;

		private Range2 sourceBounds;

		private Range2 targetBounds;

		private FillDirection direction;

		private DataSeriesType seriesType;

		private DataSeriesDate dateUnit;

		private double step;

		private double stop;

		private bool hasStep;

		private bool isAutoFill;

		private List<SeriesCellGroup> cells;

		/// <summary>
		/// This relies on the order of FillDirection. Right and Down must come at or before Down,
		/// and Left and Up after it, or the sign of the default step flips.
		/// </summary>
		private static bool IsAscending(FillDirection direction)
		{
			return direction <= FillDirection.Down;
		}

		private static bool IsByRow(FillDirection direction)
		{
			return direction == FillDirection.Right2 || direction == FillDirection.Left2;
		}

		/// <summary>
		/// Fills one block in a single Generate call. The step defaults to +1 or -1 by direction,
		/// and a NaN stop means no stop value. Trend only takes effect when type is nonzero.
		/// </summary>
		internal void Execute(Worksheet2 sheet, Range2 source, Range2 target, FillDirection direction, DataSeriesType type, DataSeriesDate date, bool trend)
		{
			this.worksheet = sheet;
			this.sourceBounds = source;
			this.targetBounds = target;
			this.direction = direction;
			this.seriesType = type;
			this.dateUnit = date;
			this.step = IsAscending(direction) ? 1 : -1;
			this.stop = double.NaN;
			this.hasStep = false;
			this.isAutoFill = type != 0 && trend;
			this.Generate();
		}

		/// <summary>
		/// Fills a series inside one range. The target starts equal to the source and is then
		/// narrowed separately for each row or column into the leading source cells and the cells
		/// to fill after them.
		/// </summary>
		internal void Execute(Worksheet2 sheet, Range2 source, FillDirection direction, DataSeriesType type, DataSeriesDate date, double stepValue, double stopValue, bool trend)
		{
			this.worksheet = sheet;
			this.sourceBounds = source;
			this.targetBounds = source;
			this.direction = direction;
			this.seriesType = type;
			this.dateUnit = date;
			this.isAutoFill = false;
			this.step = IsAscending(direction) ? 1 : -1;
			this.stop = double.NaN;
			// An AutoFill type keeps the default +1 or -1 step and no stop value. Linear or Growth
			// with trend also ignores stepValue and stopValue. Every other case uses the caller's
			// step and stop.
			if (type != DataSeriesType.AutoFill)
			{
				if (type == DataSeriesType.DataSeriesLinear || type == DataSeriesType.Growth)
					this.isAutoFill = trend;
				if (!this.isAutoFill)
				{
					this.step = stepValue;
					this.stop = stopValue;
				}
			}
			this.hasStep = type != DataSeriesType.AutoFill && !this.isAutoFill;
			bool scan = type == DataSeriesType.AutoFill | trend;
			bool byRow = IsByRow(direction);
			bool ascending = IsAscending(direction);
			int firstLine = byRow ? source.FirstRow() : source.FirstColumn();
			int lastLine = byRow ? source.LastRow() : source.LastColumn();
			int first = byRow ? source.FirstColumn() : source.FirstRow();
			int last = byRow ? source.LastColumn() : source.LastRow();
			for (int line = firstLine; line <= lastLine; line++)
			{
				int index;
				if (scan)
				{
					// The source of the line ends at its last cell (its first cell from the left or
					// top when filling left or up); the cells past it are filled. Without trend, a
					// line already filled to its far edge has nothing left to fill.
					int extent = byRow ? sheet.Columns2.Length : sheet.GetColumnContext(line).Count();
					if (ascending)
					{
						index = Math.Min(last, extent - 1);
						while (index > first && !sheet.HasCellValue(byRow ? line : index, byRow ? index : line))
							index--;
						if (index < first || !sheet.HasCellValue(byRow ? line : index, byRow ? index : line) || index >= last && !trend)
							continue;
					}
					else
					{
						index = first;
						if (index >= extent)
							continue;
						while (index < last && !sheet.HasCellValue(byRow ? line : index, byRow ? index : line))
							index++;
						if (!sheet.HasCellValue(byRow ? line : index, byRow ? index : line) || index <= first && !trend)
							continue;
					}
				}
				else
				{
					// A series with a step starts from the first cell of the line, which must hold
					// a value.
					index = ascending ? first : last;
					if (!sheet.HasCellValue(byRow ? line : index, byRow ? index : line))
						continue;
				}
				// sourceBounds and targetBounds are struct fields reused for each line. Every edge
				// Generate reads must be set again here before each call.
				if (byRow)
				{
					this.sourceBounds = new Range2(line, ascending ? first : index, line, ascending ? index : last);
					this.targetBounds = ascending ? new Range2(line, index + 1, line, last) : new Range2(line, first, line, index - 1);
				}
				else
				{
					this.sourceBounds = new Range2(ascending ? first : index, line, ascending ? index : last, line);
					this.targetBounds = ascending ? new Range2(index + 1, line, last, line) : new Range2(first, line, index - 1, line);
				}
				this.Generate();
			}
		}

		/// <summary>
		/// For each row or column, Generate splits the source cells into consecutive groups that
		/// form one series each. It then walks the target, handing positions to the groups in turn
		/// until a group reports it is done.
		/// </summary>
		private void Generate()
		{
			this.cells = new List<SeriesCellGroup>();
			bool byRow = IsByRow(this.direction);
			bool ascending = IsAscending(this.direction);
			int firstLine = byRow ? this.sourceBounds.FirstRow() : this.sourceBounds.FirstColumn();
			int lastLine = byRow ? this.sourceBounds.LastRow() : this.sourceBounds.LastColumn();
			int first = byRow ? this.sourceBounds.FirstColumn() : this.sourceBounds.FirstRow();
			int last = byRow ? this.sourceBounds.LastColumn() : this.sourceBounds.LastRow();
			int targetFirst = byRow ? this.targetBounds.FirstColumn() : this.targetBounds.FirstRow();
			int targetLast = byRow ? this.targetBounds.LastColumn() : this.targetBounds.LastRow();
			int delta = ascending ? 1 : -1;
			for (int line = firstLine; line <= lastLine; line++)
			{
				// The group list is cleared for each line, so groups never carry over between rows
				// or columns.
				this.cells.Clear();
				SeriesCellGroup group = new SeriesCellGroup();
				this.cells.Add(group);
				group.Begin(this, line, byRow, ascending);
				// Leftward and upward fills read the source from its right or bottom end, so the
				// series run towards the target in reading order.
				for (int index = ascending ? first : last; ascending ? index <= last : index >= first; index += delta)
				{
					// Extend returns a new group when this cell can't continue the current run. The
					// new group must be added to the list so the round robin below includes it.
					SeriesCellGroup next = group.Extend(index);
					if (next != group)
						this.cells.Add(group = next);
				}
				// Passing true tells the only group that no other group shares the line.
				group.Finish(this.cells.Count == 1);
				int current = 0;
				// With a trend the source cells are rewritten too, so filling starts at the source.
				// Otherwise it starts at the first target cell.
				int position = this.isAutoFill ? (ascending ? first : last) : (ascending ? targetFirst : targetLast);
				int end = ascending ? targetLast : targetFirst;
				while (ascending ? position <= end : position >= end)
				{
					// The groups take turns in a cycle. With groups A and B, A fills first, then B,
					// then A again. FillNext moves position on and returns false to end this line
					// early.
					SeriesCellGroup turn = this.cells[current];
					if (++current == this.cells.Count)
						current = 0;
					if (!turn.FillNext(ref position, end))
						break;
				}
			}
		}

		private sealed class SeriesCellGroup
		{
			private enum SeriesKind
			{
				NumberedText,
				Number,
				CustomList,
				Copy,
				Fixed,
				Blank
			}

			private enum SelectionKind
			{
				LowerCase,
				Capitalized,
				UpperCase
			}

			private FillSeriesOp owner;

			private SeriesKind mode;

			private List<int> indices = new List<int>();

			private List<double> values = new List<double>();

			private NumberFormatCategory style;

			private string text;

			private int startIndex;

			private int offset;

			private long stepValue;

			private int numberStep;

			private List<string> keys;

			private int listIndex;

			private int listStep;

			private SelectionKind selectionKind;

			private int baseIndex;

			private bool isRow;

			private bool isForwardDirection;

			private int startCount;

			private int runCount;

			// How a number run goes on: a fitted line or growth curve over x, or a step from the
			// last value (added, multiplied, or in date units).
			private bool isFitted;

			private bool isGrowth;

			private bool isFailed;

			private double intercept;

			private double slope;

			private double increment;

			private DataSeriesDate unit;

			private bool inDateUnits;

			private double lastValue;

			private int lastIndex;

			private int generated;

			/// <summary>
			/// The fill's sheet, reached through the owning filler.
			/// </summary>
			private Worksheet2 Worksheet()
			{
				return this.owner.worksheet;
			}

			private bool Date1904()
			{
				return this.Worksheet().WorkbookContext2.Date1904;
			}

			/// <summary>
			/// Records the row or column number of the line and its orientation before any cell is
			/// added.
			/// </summary>
			internal void Begin(FillSeriesOp filler, int index, bool byRow, bool forward)
			{
				this.owner = filler;
				this.baseIndex = index;
				this.isRow = byRow;
				this.isForwardDirection = forward;
			}

			private int Row(int index)
			{
				return this.isRow ? this.baseIndex : index;
			}

			private int Column(int index)
			{
				return this.isRow ? index : this.baseIndex;
			}

			/// <summary>
			/// Decides whether two number formats can belong to one series. Identical kinds match,
			/// and date mixes with time. Currency counts as one family that must agree on both
			/// sides, and percent must agree on both sides. Everything else does not match.
			/// </summary>
			private static bool StylesMatch(NumberFormatCategory first, NumberFormatCategory second)
			{
				if (first == second)
					return true;
				if ((first & NumberFormatCategory.Date) != 0)
					return (second & NumberFormatCategory.Time) != 0;
				if ((second & NumberFormatCategory.Date) != 0)
					return (first & NumberFormatCategory.Time) != 0;
				if (((first | second) & NumberFormatCategory.Currency) != 0)
					return ((first & NumberFormatCategory.Currency) != 0) == ((second & NumberFormatCategory.Currency) != 0);
				if (((first | second) & NumberFormatCategory.Percentage) != 0)
					return (first & NumberFormatCategory.Percentage) == (second & NumberFormatCategory.Percentage);
				return false;
			}

			/// <summary>
			/// What the cell at index is: a formula (Fixed), a number, an entry of an auto-fill
			/// list, text with a whole number in it (its text without the number, the number's
			/// position, digit count and value), other text or a constant to copy, or nothing.
			/// </summary>
			private SeriesKind Classify(int index, out double number, out string textPart, out int start, out int digits, out long value, out List<string> list, out int listPosition)
			{
				number = 0;
				textPart = "";
				start = 0;
				digits = 0;
				value = 0;
				list = null;
				listPosition = 0;
				Calculation2 column = this.Worksheet().GetColumnContext(this.Column(index));
				int row = this.Row(index);
				if (column.ᜉ(row))
					return SeriesKind.Fixed;
				object cell = column.ᜎ(row);
				if (cell == null)
					return SeriesKind.Blank;
				if (cell is double)
				{
					number = (double)cell;
					return SeriesKind.Number;
				}
				string s = cell as string;
				if (s == null || s.Length == 0)
					return SeriesKind.Copy;
				CharBuffer buffer = new CharBuffer(s);
				this.Worksheet().Workbook.MatchCustomList(ref buffer, out list, out listPosition);
				if (list != null)
					return SeriesKind.CustomList;
				// The number at the end of the text, else the one at its start.
				int end = s.Length;
				start = end;
				while (start > 0 && CodeMap.ᜇ(s[start - 1]))
					start--;
				if (start == end)
				{
					start = 0;
					end = 0;
					while (end < s.Length && CodeMap.ᜇ(s[end]))
						end++;
				}
				digits = end - start;
				if (digits == 0 || digits > 18)
				{
					start = digits = 0;
					return SeriesKind.Copy;
				}
				value = long.Parse(s.Substring(start, digits), System.Globalization.CultureInfo.InvariantCulture);
				textPart = s.Remove(start, digits);
				return SeriesKind.NumberedText;
			}

			private void AddValue(double number)
			{
				this.indices.Add(this.runCount - 1);
				this.values.Add(number);
			}

			/// <summary>
			/// Adds one source cell to this run, or, if the cell breaks the run, finishes this
			/// group and returns a new one started with that cell.
			/// </summary>
			internal SeriesCellGroup Extend(int index)
			{
				bool autoFill = this.owner.isAutoFill;
				double number;
				string itemText;
				int itemStart;
				int itemOffset;
				long itemNumber;
				List<string> itemKeys;
				int itemListIndex;
				NumberFormatCategory cellFormat = this.Worksheet().GetNumberFormat(this.Row(index), this.Column(index)).GetCategory();
				if (this.runCount == 0)
				{
					this.startCount = index;
					this.runCount = 1;
					this.style = cellFormat;
					// The default numeric step is +1 or -1 by read direction, until a second cell
					// sets it.
					this.numberStep = this.isForwardDirection ? 1 : -1;
					this.mode = this.Classify(index, out number, out this.text, out this.startIndex, out this.offset, out this.stepValue, out this.keys, out this.listIndex);
					if (this.mode == SeriesKind.Number)
					{
						this.AddValue(number);
						return this;
					}
					// Under a trend, a non-numeric first cell still runs as Number so later cells
					// of any kind join the trend.
					if (autoFill)
					{
						this.mode = SeriesKind.Number;
						return this;
					}
					if (this.mode == SeriesKind.CustomList)
					{
						this.listStep = this.numberStep;
						// A list series copies the letter case of its first cell: all upper, first
						// upper, or lower.
						this.UpdateSelectionKind(this.ReadText(index));
					}
					return this;
				}
				// A cell whose format fails StylesMatch starts a new group unless a trend is
				// fitted.
				if (StylesMatch(cellFormat, this.style) | autoFill)
				{
					SeriesKind kind = this.Classify(index, out number, out itemText, out itemStart, out itemOffset, out itemNumber, out itemKeys, out itemListIndex);
					if (kind == this.mode)
					{
						switch (kind)
						{
							case SeriesKind.Copy:
							case SeriesKind.Fixed:
							case SeriesKind.Blank:
								this.runCount++;
								return this;
							case SeriesKind.Number:
								this.runCount++;
								this.AddValue(number);
								return this;
							case SeriesKind.CustomList:
								// Only entries from the same list object continue a list series.
								// Equal-looking entries from a different list start a new group.
								if (this.keys == itemKeys)
								{
									this.runCount++;
									// The second cell fixes the list step, wrapping around the list
									// end. In a list of 7 with first index 5 and second index 1, the
									// step is 7 - (5 - 1) = 3.
									if (this.runCount == 2)
									{
										if (this.listIndex == itemListIndex)
										{
											// Two equal entries make the run a plain copy rather
											// than a sequence.
											this.mode = SeriesKind.Copy;
											return this;
										}
										if (this.listIndex < itemListIndex)
											this.listStep = itemListIndex - this.listIndex;
										else
											this.listStep = itemKeys.Count - (this.listIndex - itemListIndex);
									}
									// Each later entry must land one step further, modulo the list
									// length. Otherwise the run degrades to Copy, keeping the cell
									// it already counted.
									if ((this.listIndex + this.listStep) % itemKeys.Count == itemListIndex)
									{
										this.listIndex = itemListIndex;
										// When reading backward, the case pattern is taken from the
										// latest cell read.
										if (!this.isForwardDirection)
											this.UpdateSelectionKind(this.ReadText(index));
										return this;
									}
									this.mode = SeriesKind.Copy;
									return this;
								}
								break;
							default:
								// Numbered text continues only when its text part matches the
								// first cell's and its number starts at the same position.
								if (itemText == this.text && itemStart == this.startIndex)
								{
									this.runCount++;
									if (this.runCount == 2)
									{
										// The second cell fixes the step from the difference of the
										// two numbers. For 3 then 5, the step is 2, so the next cell
										// must hold 7.
										this.numberStep = (int)(itemNumber - this.stepValue);
									}
									if (itemNumber == this.stepValue + this.numberStep)
									{
										this.stepValue = itemNumber;
										return this;
									}
									this.mode = SeriesKind.Copy;
									return this;
								}
								break;
						}
					}
					else
					{
						if (kind == SeriesKind.Blank && this.mode == SeriesKind.NumberedText && this.text.Length + this.offset != 0)
						{
							this.runCount++;
							return this;
						}
						// A numeric run absorbs empty cells rather than ending at them, and under a
						// trend every cell.
						if (this.mode == SeriesKind.Number && (kind == SeriesKind.Blank | autoFill))
						{
							this.runCount++;
							return this;
						}
					}
				}
				// The run is broken, so the new group keeps this line's position and direction and
				// is seeded with the current cell.
				this.Finish(false);
				SeriesCellGroup next = new SeriesCellGroup();
				next.Begin(this.owner, this.baseIndex, this.isRow, this.isForwardDirection);
				next.Extend(index);
				return next;
			}

			private string ReadText(int index)
			{
				return this.Worksheet().GetColumnContext(this.Column(index)).ᜎ(this.Row(index)) as string ?? "";
			}

			/// <summary>
			/// Picks the letter case for list output from the given text, using the workbook set's
			/// locale. If every character is upper case the result is UpperCase, which also holds
			/// for empty text. If only the first is upper case the result is Capitalized, and
			/// otherwise LowerCase.
			/// </summary>
			private void UpdateSelectionKind(string value)
			{
				bool firstMatches = false;
				int matches = 0;
				CodeMap locale = this.Worksheet().Workbook.GetLocale();
				for (int i = 0; i < value.Length; i++)
				{
					if (locale.ᜐ(value[i]) != value[i])
					{
						matches++;
						if (i == 0)
							firstMatches = true;
					}
				}
				if (matches == value.Length)
					this.selectionKind = SelectionKind.UpperCase;
				else if (firstMatches)
					this.selectionKind = SelectionKind.Capitalized;
				else
					this.selectionKind = SelectionKind.LowerCase;
			}

			/// <summary>
			/// Settles how the run goes on once its last source cell is in. single tells that no
			/// other group shares the line: a lone number then is copied by an auto fill.
			/// </summary>
			internal void Finish(bool single)
			{
				if (this.mode != SeriesKind.Number)
					return;
				DataSeriesType type = this.owner.seriesType;
				int count = this.values.Count;
				this.lastIndex = this.runCount;
				if (this.owner.isAutoFill)
				{
					// A trend rewrites the source cells with the fitted values, from x = 0.
					this.isFitted = true;
					this.isGrowth = type == DataSeriesType.Growth;
					this.lastIndex = 0;
					this.isFailed = count == 0 || !this.Fit();
					return;
				}
				this.lastValue = count == 0 ? 0 : this.values[count - 1];
				if (this.owner.hasStep)
				{
					this.increment = this.owner.step;
					this.isGrowth = type == DataSeriesType.Growth;
					this.inDateUnits = type == DataSeriesType.Chronological;
					this.unit = this.owner.dateUnit;
					return;
				}
				if (type == DataSeriesType.Chronological)
				{
					this.inDateUnits = true;
					this.unit = this.owner.dateUnit;
					this.increment = count >= 2 ? this.UnitsBetween(this.values[0], this.values[1]) : this.numberStep;
					return;
				}
				bool isDate = (this.style & NumberFormatCategory.Date) != 0;
				if (count >= 2)
				{
					// Dates on one day of the month a whole number of months apart go on by
					// months; other numbers follow the line fitted through them.
					int months;
					if (isDate && this.MonthsApart(out months))
					{
						this.inDateUnits = true;
						this.unit = DataSeriesDate.Month;
						this.increment = months;
						return;
					}
					this.isFitted = true;
					this.Fit();
					return;
				}
				// A lone number is copied by an auto fill; a lone date goes on by days, a lone time
				// by hours.
				bool isTime = !isDate && (this.style & NumberFormatCategory.Time) != 0;
				if (type == DataSeriesType.AutoFill && single && !isDate && !isTime)
				{
					this.mode = SeriesKind.Copy;
					return;
				}
				this.increment = isTime ? this.numberStep / 24.0 : this.numberStep;
			}

			/// <summary>
			/// The least-squares line through the run's values over their positions (through their
			/// logarithms for growth); false when a growth value is not positive.
			/// </summary>
			private bool Fit()
			{
				int count = this.values.Count;
				double sumX = 0, sumY = 0, sumXY = 0, sumXX = 0;
				for (int i = 0; i < count; i++)
				{
					double y = this.values[i];
					if (this.isGrowth)
					{
						if (y <= 0)
							return false;
						y = Math.Log(y);
					}
					double x = this.indices[i];
					sumX += x;
					sumY += y;
					sumXY += x * y;
					sumXX += x * x;
				}
				double spread = count * sumXX - sumX * sumX;
				this.slope = spread == 0 ? 0 : (count * sumXY - sumX * sumY) / spread;
				this.intercept = (sumY - this.slope * sumX) / count;
				return true;
			}

			private DateValue ToDate(double serial)
			{
				DateValue date = default(DateValue);
				date.AssignDays(serial, this.Date1904());
				return date;
			}

			private bool MonthsApart(out int months)
			{
				months = 0;
				for (int i = 1; i < this.values.Count; i++)
				{
					DateValue before = this.ToDate(this.values[i - 1]);
					DateValue after = this.ToDate(this.values[i]);
					int apart = (after.Year - before.Year) * 12 + after.Month - before.Month;
					if (before.DayOfMonth != after.DayOfMonth || before.TimeFraction != after.TimeFraction || apart == 0 || i > 1 && apart != months)
						return false;
					months = apart;
				}
				return true;
			}

			private double UnitsBetween(double first, double second)
			{
				DateValue before = this.ToDate(first);
				DateValue after = this.ToDate(second);
				switch (this.unit)
				{
					case DataSeriesDate.Month:
						return (after.Year - before.Year) * 12 + after.Month - before.Month;
					case DataSeriesDate.Year:
						return after.Year - before.Year;
					case DataSeriesDate.Weekday:
						int sign = second >= first ? 1 : -1;
						int weekdays = 0;
						for (double day = Math.Floor(first); day != Math.Floor(second); day += sign)
						{
							int dayOfWeek = DateValue.GetDayOfWeek((int)day + sign + (this.Date1904() ? DateValue.LegacyDayOffset : 0));
							if (dayOfWeek != 1 && dayOfWeek != 7)
								weekdays += sign;
						}
						return weekdays;
					default:
						return second - first;
				}
			}

			/// <summary>
			/// The date amount date units after serial (whole months and years keep the day of the
			/// month where the month has it, weekdays skip Saturdays and Sundays).
			/// </summary>
			private double AddUnits(double serial, double amount)
			{
				if (this.unit == DataSeriesDate.Day)
					return serial + amount;
				if (this.unit == DataSeriesDate.Weekday)
				{
					int sign = amount >= 0 ? 1 : -1;
					for (long left = (long)Math.Abs(amount); left > 0; )
					{
						serial += sign;
						int dayOfWeek = DateValue.GetDayOfWeek((int)Math.Floor(serial) + (this.Date1904() ? DateValue.LegacyDayOffset : 0));
						if (dayOfWeek != 1 && dayOfWeek != 7)
							left--;
					}
					return serial;
				}
				DateValue date = this.ToDate(serial);
				long month = date.Month - 1 + (long)amount * (this.unit == DataSeriesDate.Year ? 12 : 1);
				long year = date.Year + (long)Math.Floor(month / 12.0);
				month -= (long)Math.Floor(month / 12.0) * 12;
				if (year < 1900 || year > 9999)
					return double.NaN;
				int day = DateValue.ToDayCount((int)year, (int)month + 1, Math.Min(date.DayOfMonth, DateValue.GetDaysInMonth((int)month, (int)year)), this.Date1904());
				return day < 0 ? double.NaN : day + date.TimeFraction;
			}

			/// <summary>
			/// The next number of the run; false when it passes the stop value or leaves the date
			/// range.
			/// </summary>
			private bool NextNumber(out double number)
			{
				this.generated++;
				if (this.isFitted)
				{
					double y = this.intercept + this.slope * this.lastIndex++;
					number = this.isGrowth ? Math.Exp(y) : y;
				}
				else if (this.inDateUnits && (this.unit == DataSeriesDate.Month || this.unit == DataSeriesDate.Year))
					number = this.AddUnits(this.values.Count == 0 ? 0 : this.values[this.values.Count - 1], this.increment * this.generated);
				else if (this.inDateUnits)
					number = this.lastValue = this.AddUnits(this.lastValue, this.increment);
				else if (this.isGrowth)
					number = this.lastValue *= this.increment;
				else
					number = this.lastValue += this.increment;
				if (double.IsNaN(number) || double.IsInfinity(number))
					return false;
				if (!double.IsNaN(this.owner.stop))
				{
					bool rising = this.isGrowth ? this.increment >= 1 : this.increment >= 0;
					if (rising ? number > this.owner.stop : number < this.owner.stop)
						return false;
				}
				return true;
			}

			/// <summary>
			/// Fills the next cells of the line from this run, one for each of its source cells,
			/// moving position on; false when the line ends (at end or at the stop value).
			/// </summary>
			internal bool FillNext(ref int position, int end)
			{
				int delta = this.isForwardDirection ? 1 : -1;
				for (int i = 0; i < this.runCount; i++)
				{
					if (this.isForwardDirection ? position > end : position < end)
						return false;
					if (!this.FillCell(this.startCount + i * delta, position))
						return false;
					position += delta;
				}
				return true;
			}

			private bool FillCell(int source, int target)
			{
				Worksheet2 sheet = this.Worksheet();
				int row = this.Row(target);
				int column = this.Column(target);
				// A blank source cell stays blank in a series, except under a trend.
				bool blank = !sheet.HasCellValue(this.Row(source), this.Column(source));
				switch (this.mode)
				{
					case SeriesKind.Number:
						if (blank && !this.owner.isAutoFill)
							break;
						double number;
						if (this.isFailed || !this.NextNumber(out number))
							return false;
						this.CopyCell(source, target);
						sheet.SetNumber(row, column, number, true);
						return true;
					case SeriesKind.NumberedText:
						if (blank)
							break;
						this.stepValue += this.numberStep;
						string digits = Math.Abs(this.stepValue).ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(this.offset, '0');
						this.CopyCell(source, target);
						sheet.SetText(row, column, this.text.Insert(this.startIndex, digits));
						return true;
					case SeriesKind.CustomList:
						int count = this.keys.Count;
						this.listIndex = ((this.listIndex + this.listStep) % count + count) % count;
						this.CopyCell(source, target);
						sheet.SetText(row, column, this.ApplyCase(this.keys[this.listIndex]));
						return true;
				}
				this.CopyCell(source, target);
				return true;
			}

			private string ApplyCase(string entry)
			{
				CodeMap locale = this.Worksheet().Workbook.GetLocale();
				char[] chars = entry.ToCharArray();
				for (int i = 0; i < chars.Length; i++)
					chars[i] = this.selectionKind == SelectionKind.UpperCase || i == 0 && this.selectionKind == SelectionKind.Capitalized ? locale.ToUpper(chars[i]) : locale.ᜐ(chars[i]);
				return new string(chars);
			}

			/// <summary>
			/// Copies the cell at source to target as a copying fill does: value or formula (its
			/// relative references moved) and format.
			/// </summary>
			private void CopyCell(int source, int target)
			{
				if (source == target)
					return;
				Worksheet2 sheet = this.Worksheet();
				PageState action = PageState.Value0;
				sheet.CopyCells(sheet, this.Row(source), this.Column(source), this.Row(source), this.Column(source), this.Row(target), this.Column(target), this.Row(target), this.Column(target), true, false, false, true, true, false, false, PasteOperation.None, false, ref action, false, true, true, true, false);
			}
		}
	}
}
