using System;
using System.Collections.Generic;
using SpreadsheetGear;

/// <summary>
/// A hyperlink of a worksheet: the cells it covers and where it leads. The sheet keeps its
/// links in a FormatStore; a link made for a HYPERLINK formula is not kept there.
/// </summary>
internal sealed partial class CellBand : IHyperlink
{
	private readonly FormatStore store;
	private readonly bool stored;
	private readonly object key;
	private Range2 area;
	private string address;
	private string subAddress;
	private string screenTip;
	private string textToDisplay;
	private string emailSubject;

	internal CellBand(FormatStore store, Range2 area, string textToDisplay, bool stored, string screenTip, string subAddress, string address, string emailSubject)
	{
		this.store = store;
		this.area = area;
		this.textToDisplay = textToDisplay;
		this.stored = stored;
		this.screenTip = screenTip;
		this.subAddress = subAddress;
		this.address = address;
		this.emailSubject = emailSubject;
		key = this;
	}

	/// <summary>
	/// A copy of template kept under key, so a link put back after an edit is known as the one it
	/// replaces.
	/// </summary>
	internal CellBand(FormatStore store, object key, CellBand template)
		: this(store, template.area, template.textToDisplay, true, template.screenTip, template.subAddress, template.address, template.emailSubject)
	{
		this.key = key;
	}

	private CellBand(FormatStore store, CellBand template, Range2 area)
		: this(store, area, template.textToDisplay, true, template.screenTip, template.subAddress, template.address, template.emailSubject)
	{
	}

	internal object GetKey()
	{
		return key;
	}

	internal bool HasKey(object other)
	{
		return (object)key == other;
	}

	#region the cells
	internal Range2 Area()
	{
		return area;
	}

	internal Range2 GetArea()
	{
		return area;
	}

	internal Range2 GetRange()
	{
		return area;
	}

	internal Range2 ᜂ()
	{
		return area;
	}

	/// <summary>
	/// Moves the link to another column, as when a sort moves its cells.
	/// </summary>
	internal void ᜂ(int column)
	{
		area = new Range2(area.FirstRow(), column, area.LastRow(), column + area.LastColumn() - area.FirstColumn());
	}

	/// <summary>
	/// Moves the link to another row.
	/// </summary>
	internal void ᜁ(int row)
	{
		area = new Range2(row, area.FirstColumn(), row + area.LastRow() - area.FirstRow(), area.LastColumn());
	}

	internal void MoveBy(int rowShift, int columnShift)
	{
		area = new Range2(area.FirstRow() + rowShift, area.FirstColumn() + columnShift, area.LastRow() + rowShift, area.LastColumn() + columnShift);
	}

	internal bool Contains(int row, int column)
	{
		return area.Contains(row, column);
	}

	internal bool Intersects(int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
		return area.FirstRow() <= lastRow && area.LastRow() >= firstRow && area.FirstColumn() <= lastColumn && area.LastColumn() >= firstColumn;
	}

	internal CellBand CopyTo(FormatStore target, Range2 area)
	{
		return new CellBand(target, this, area);
	}
	#endregion

	#region IHyperlink
	public string Address
	{
		get { return address; }
	}

	public string SubAddress
	{
		get { return subAddress; }
	}

	public string ScreenTip
	{
		get { return screenTip; }
	}

	public string TextToDisplay
	{
		get { return textToDisplay; }
	}

	public string EmailSubject
	{
		get { return emailSubject; }
	}

	public IRange Range
	{
		get { return new Worksheet2.RangeImpl(store.Sheet, area); }
	}

	public void Delete()
	{
		if (stored)
			store.Remove(this);
	}
	#endregion

	/// <summary>
	/// The hyperlinks of one worksheet, in the order they were added.
	/// </summary>
	internal sealed partial class FormatStore : IHyperlinks
	{
		internal readonly Worksheet2 Sheet;
		private readonly List<CellBand> links = new List<CellBand>();

		internal FormatStore(Worksheet2 sheet)
		{
			Sheet = sheet;
		}

		internal int Count()
		{
			return links.Count;
		}

		internal int GetCount()
		{
			return links.Count;
		}

		internal int ᜄ()
		{
			return links.Count;
		}

		internal CellBand Get(int index)
		{
			return links[index];
		}

		internal CellBand GetAt(int index)
		{
			return links[index];
		}

		internal CellBand GetItem(int index)
		{
			return links[index];
		}

		internal CellBand ᜁ(int index)
		{
			return links[index];
		}

		internal void Add(CellBand link)
		{
			links.Add(link);
		}

		/// <summary>
		/// Adds a copy of a link (of this sheet or another) covering area.
		/// </summary>
		internal void Add(CellBand link, Range2 area)
		{
			links.Add(link.CopyTo(this, area));
		}

		/// <summary>
		/// Adds a link on the cells of anchor; links that lay on those cells are replaced.
		/// </summary>
		internal IHyperlink Add(IRange anchor, string address, string subAddress, string screenTip, string textToDisplay)
		{
			if (anchor == null)
				throw new ArgumentNullException("anchor");
			if (string.IsNullOrEmpty(address) && string.IsNullOrEmpty(subAddress))
				throw new ArgumentException("A hyperlink needs an address or a sub address.");
			Range2 area = new Range2(anchor.Row, anchor.Column, anchor.Row + anchor.RowCount - 1, anchor.Column + anchor.ColumnCount - 1);
			ClearRange(area.FirstRow(), area.FirstColumn(), area.LastRow(), area.LastColumn());
			string email = null;
			if (address != null && address.StartsWith("mailto:", StringComparison.OrdinalIgnoreCase))
			{
				int subject = address.IndexOf("?subject=", StringComparison.OrdinalIgnoreCase);
				if (subject >= 0)
					email = address.Substring(subject + 9);
			}
			CellBand link = new CellBand(this, area, textToDisplay, true, screenTip, subAddress, address, email);
			links.Add(link);
			if (textToDisplay != null && anchor.Value == null)
				anchor.Value = textToDisplay;
			return link;
		}

		internal void Remove(CellBand link)
		{
			links.Remove(link);
		}

		#region the sheet's hyperlinks (IWorksheet.Hyperlinks)
		IHyperlink IHyperlinks.this[int index]
		{
			get { return links[index]; }
		}

		int IHyperlinks.Count
		{
			get { return links.Count; }
		}

		IHyperlink IHyperlinks.Add(IRange anchor, string address, string subAddress, string screenTip, string textToDisplay)
		{
			return Add(anchor, address, subAddress, screenTip, textToDisplay);
		}

		void IHyperlinks.Delete()
		{
			for (int i = links.Count - 1; i >= 0; i--)
				links[i].Delete();
		}
		#endregion

		/// <summary>
		/// Removes the links that touch the area.
		/// </summary>
		internal void ClearRange(int firstRow, int firstColumn, int lastRow, int lastColumn)
		{
			links.RemoveAll(delegate(CellBand link) { return link.Intersects(firstRow, firstColumn, lastRow, lastColumn); });
		}

		internal void RemoveInRange(int firstRow, int firstColumn, int lastRow, int lastColumn)
		{
			ClearRange(firstRow, firstColumn, lastRow, lastColumn);
		}

		/// <summary>
		/// Moves the links lying wholly in the block firstRow..lastRow by firstColumn..lastColumn
		/// by rowShift and columnShift; links that would leave the grid are removed.
		/// </summary>
		internal void ApplyCellShift(int firstRow, int firstColumn, int lastRow, int lastColumn, int rowShift, int columnShift)
		{
			for (int i = links.Count - 1; i >= 0; i--)
			{
				Range2 area = links[i].Area();
				if (area.FirstRow() < firstRow || area.LastRow() > lastRow || area.FirstColumn() < firstColumn || area.LastColumn() > lastColumn)
					continue;
				if (!RangeUtil.IsValidRange(area.FirstRow() + rowShift, area.FirstColumn() + columnShift, area.LastRow() + rowShift, area.LastColumn() + columnShift))
					links.RemoveAt(i);
				else
					links[i].MoveBy(rowShift, columnShift);
			}
		}

		internal void ᜁ(int firstRow, int firstColumn, int lastRow, int lastColumn, int rowShift, int columnShift)
		{
			ApplyCellShift(firstRow, firstColumn, lastRow, lastColumn, rowShift, columnShift);
		}

		/// <summary>
		/// The number of links from first up to (not including) last that overlap area.
		/// </summary>
		internal int CountOverlapping(ref Range2 area, int first, int last)
		{
			int count = 0;
			for (int i = first; i < last && i < links.Count; i++)
			{
				if (links[i].Intersects(area.FirstRow(), area.FirstColumn(), area.LastRow(), area.LastColumn()))
					count++;
			}
			return count;
		}
	}
}
