using System;
using System.Collections.Generic;
using SpreadsheetGear;
using SpreadsheetGear.Advanced.Cells;

/// <summary>
/// One distinct value of an autofilter column as the filter menu lists it: the text the cell
/// shows, or a date the menu groups by year, month and day (and time).
/// </summary>
internal class FilterValueItem
{
	/// <summary>
	/// What a column holds: dates only, numbers only, or anything else.
	/// </summary>
	internal enum Kind
	{
		Text2,
		Number2,
		Date2,
	}

	private Kind kind;
	private string text;
	private double number;
	private DateTime date;

	internal FilterValueItem(Kind kind, string text, double number, DateTime date)
	{
		this.kind = kind;
		this.text = text;
		this.number = number;
		this.date = date;
	}

	internal Kind ᜀ() { return kind; }

	internal DateTime ᜁ() { return date; }

	/// <summary>
	/// The text the cell shows.
	/// </summary>
	internal string ᜃ() { return text; }

	/// <summary>
	/// The year, month and day texts of the date, formatted in the scratch cell.
	/// </summary>
	internal void ᜁ(IRange scratch, out string year, out string month, out string day)
	{
		year = Format(scratch, "yyyy");
		month = Format(scratch, "mmmm");
		day = Format(scratch, "dd");
	}

	/// <summary>
	/// The hour, minute and second texts of the date, formatted in the scratch cell.
	/// </summary>
	internal void ᜀ(IRange scratch, out string hour, out string minute, out string second)
	{
		hour = Format(scratch, "hh");
		minute = Format(scratch, "mm");
		second = Format(scratch, "ss");
	}

	private string Format(IRange scratch, string numberFormat)
	{
		scratch.NumberFormat = numberFormat;
		scratch.Value = number;
		return scratch.Text;
	}

	/// <summary>
	/// Gathers the values of a column: Reset (ᜈ), one Add (ᜀ) a cell, then Finish (ᜉ) sorts them
	/// (numbers and dates by value, text alphabetically) and drops repeated texts.
	/// </summary>
	internal class FilterValueCollector
	{
		private List<FilterValueItem> items = new List<FilterValueItem>();
		private Dictionary<string, bool> texts = new Dictionary<string, bool>(StringComparer.CurrentCultureIgnoreCase);
		private bool blanks;
		private bool times;
		private bool allNumbers;
		private bool allDates;

		internal void ᜈ()
		{
			items.Clear();
			texts.Clear();
			blanks = false;
			times = false;
			allNumbers = true;
			allDates = true;
		}

		/// <summary>
		/// Adds the value of one cell; an empty cell counts as a blank.
		/// </summary>
		internal void ᜀ(IRange cell, IValue value)
		{
			if (value == null)
			{
				blanks = true;
				return;
			}
			string text = cell.Text;
			if (value.Type == SpreadsheetGear.Advanced.Cells.ValueType.Number)
			{
				double number = value.Number;
				NumberFormatType format = cell.NumberFormatType;
				if (format == NumberFormatType.Date || format == NumberFormatType.DateTime || format == NumberFormatType.Time)
				{
					allNumbers = false;
					DateTime date = cell.Worksheet.Workbook.NumberToDateTime(number);
					if (date.TimeOfDay != TimeSpan.Zero)
						times = true;
					items.Add(new FilterValueItem(Kind.Date2, text, number, date));
					return;
				}
				allDates = false;
				if (!texts.ContainsKey(text))
				{
					texts.Add(text, true);
					items.Add(new FilterValueItem(Kind.Number2, text, number, DateTime.MinValue));
				}
				return;
			}
			allNumbers = false;
			allDates = false;
			if (text.Length == 0)
			{
				blanks = true;
				return;
			}
			if (!texts.ContainsKey(text))
			{
				texts.Add(text, true);
				items.Add(new FilterValueItem(Kind.Text2, text, 0d, DateTime.MinValue));
			}
		}

		internal void ᜉ()
		{
			items.Sort(Compare);
		}

		private static int Compare(FilterValueItem a, FilterValueItem b)
		{
			if (a.kind != Kind.Text2 && b.kind != Kind.Text2)
				return a.number.CompareTo(b.number);
			if (a.kind != b.kind)
				return a.kind == Kind.Text2 ? 1 : -1;
			return string.Compare(a.text, b.text, StringComparison.CurrentCultureIgnoreCase);
		}

		/// <summary>
		/// Dates when every value is a date, numbers when every value is a number, else text.
		/// </summary>
		internal Kind ᜀ()
		{
			if (items.Count > 0 && allDates)
				return Kind.Date2;
			if (items.Count > 0 && allNumbers)
				return Kind.Number2;
			return Kind.Text2;
		}

		internal int ᜁ() { return items.Count; }

		internal FilterValueItem ᜀ(int index) { return items[index]; }

		/// <summary>
		/// Whether some cell is empty.
		/// </summary>
		internal bool ᜇ() { return blanks; }

		/// <summary>
		/// Whether some date has a time of day, so the tree shows hours, minutes and seconds.
		/// </summary>
		internal bool ᜄ() { return times; }
	}
}

/// <summary>
/// A colour of an autofilter column, as the filter menu and the colour picker show it and as the
/// colour filter takes it.
/// </summary>
internal class ColorEntry
{
	private SpreadsheetGear.Color color;

	internal ColorEntry(SpreadsheetGear.Color color)
	{
		this.color = color;
	}

	internal SpreadsheetGear.Color ᜀ() { return color; }

	/// <summary>
	/// Gathers the fill colours (ᜁ) or the font colours (ᜀ) of a column: Reset (ᜅ), one call a
	/// cell, then Finish (ᜆ) sorts them by their colour value. Cells with no fill (or the
	/// automatic font colour) are counted apart, for the No Color (Automatic) item.
	/// </summary>
	internal class ColorCollector
	{
		private List<ColorEntry> colors = new List<ColorEntry>();
		private Dictionary<int, bool> seen = new Dictionary<int, bool>();
		private bool hasDefault;

		internal void ᜅ()
		{
			colors.Clear();
			seen.Clear();
			hasDefault = false;
		}

		/// <summary>
		/// The fill colour of the cell.
		/// </summary>
		internal void ᜁ(IWorksheet sheet, IRange cell)
		{
			IInterior interior = cell.Interior;
			if (interior.Pattern == Pattern.None || interior.ColorIndex < 0)
				hasDefault = true;
			else
				Add(interior.Color);
		}

		/// <summary>
		/// The font colour of the cell.
		/// </summary>
		internal void ᜀ(IWorksheet sheet, IRange cell)
		{
			IFont font = cell.Font;
			if (font.ColorIndex < 0)
				hasDefault = true;
			else
				Add(font.Color);
		}

		private void Add(SpreadsheetGear.Color color)
		{
			int argb = color.ToArgb();
			if (!seen.ContainsKey(argb))
			{
				seen.Add(argb, true);
				colors.Add(new ColorEntry(color));
			}
		}

		internal void ᜆ()
		{
			colors.Sort(delegate(ColorEntry a, ColorEntry b) { return a.color.ToArgb().CompareTo(b.color.ToArgb()); });
		}

		/// <summary>
		/// Filtering by colour tells cells apart only when the column holds a colour and another
		/// colour or the default.
		/// </summary>
		internal bool ᜄ() { return colors.Count > 1 || (colors.Count == 1 && hasDefault); }

		/// <summary>
		/// Whether some cell has no fill (the automatic font colour).
		/// </summary>
		internal bool ᜂ() { return hasDefault; }

		internal int ᜀ() { return colors.Count; }

		internal ColorEntry ᜀ(int index) { return colors[index]; }
	}
}
