/*
 * Models one drawing object's binary object record as an ordered list of typed subrecords, and for
 * form controls (check boxes, list and combo boxes, spinners, scroll bars) holds their value,
 * range and item state in those subrecords. The reading constructor builds the list from a
 * RecordWriter, and WriteTo emits it again; a ListRecord's Write ends the object, so it has to
 * stay last. Linked cells flow both ways. AddUInt16Record(bool, bool) evaluates the link formula
 * and stores the result through WriteValue without write-through. WriteValue with write-through,
 * and ApplyFormula, call WriteToCell to copy the control's value into the linked cell.
 * changeStamp, shared by RefreshState, ResetPending, ClearPending and ApplyFormula, decides when
 * such a refresh is due.
 */
using System;
using System.Collections.Generic;

internal class DrawingObject
{
	/// <summary>
	/// Bit flags saved as the third word of the Shape subrecord; Locked, Hidden and Internal are
	/// tested and changed by the members below.
	/// </summary>
	private ObjectOptionType options;
	/// <summary>
	/// When non-null, WriteTo writes trailingKind followed by these bytes in place of the End
	/// subrecord; Clone copies the array rather than sharing it.
	/// </summary>
	private byte[] trailingData;
	private RecordKind trailingKind;
	/// <summary>
	/// Object id kept in the Shape subrecord; every assignment in this class is also registered
	/// with the worksheet through EnsureObjectId.
	/// </summary>
	private int shapeId;
	/// <summary>
	/// Subrecords in file order. FindRecord returns the first of a kind, SetRecord keeps one per
	/// kind, and WriteTo stops at the first record whose Write returns true, so anything that must
	/// be saved has to sit ahead of a ListRecord.
	/// </summary>
	private List<DrawingObject.ControlRecord> records;
	private ObjType objectType;
	private DrawingContainer.ShapeImpl shape;
	private Worksheet2 worksheet;
	/// <summary>
	/// Compared with the engine's Generation in RefreshState: 0 after ResetPending or ClearPending
	/// makes the next refresh run unless Generation is also 0, and -1 marks a refresh made while no
	/// generation could be stored.
	/// </summary>
	private int changeStamp;
	/// <summary>
	/// Set while UpdateInternalShape runs, so a nested refresh of this same object skips that call
	/// instead of entering it again.
	/// </summary>
	private bool refreshing;

	/// <summary>
	/// The private constructor runs first and sets shape, worksheet and an empty records list.
	/// InitializeDefaults then adds the subrecords the type needs, which is why objectType has to
	/// be assigned before it is called.
	/// </summary>
	internal DrawingObject(DrawingContainer.ShapeImpl shape, ObjType type, int id, DrawingObject.ObjectOptionType flags) : this(shape)
	{
		this.objectType = type;
		this.shapeId = id;
		shape.Worksheet.EnsureObjectId(id);
		this.options = flags;
		InitializeDefaults();
	}

	// These are all the extra subrecords that we create.
	internal void InitializeDefaults()
	{
		byte[] local;
		// Types without a case, such as Button or Label, get no extra subrecords. In the range
		// arrays the bytes set land in the little-endian words ControlRecord reads: CurrentValue
		// at offset 4, MinValue at 6, MaxValue at 8, SmallStep at 10 and PageStep at 12. Words
		// left unset read as zero.
		switch (objectType)
		{
			// Both check box records start with a zero first word, which ReadValue returns as 0
			// and WriteToCell maps to false; WriteValue keeps the two first words equal.
			case ObjType.CheckBox:
				local = new byte[12]; local[10] = 1;
				this.records.Add(new DrawingObject.ControlRecord(DrawingObject.RecordKind.Fill, local));
				local = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x01, 0x00 };
				this.records.Add(new DrawingObject.ControlRecord(DrawingObject.RecordKind.CheckState, local));
				break;
			// List and combo boxes also get an empty ListRecord with a drop-line count of 8, no
			// items and no selection, so SelectedIndex reads -1 until items exist.
			case ObjType.ListBox:
			case ObjType.ComboBox:
				local = new byte[20];
				local[8] = 100; local[10] = 1; local[12] = 10; local[16] = 16; local[18] = 1;
				this.records.Add(new DrawingObject.ControlRecord(DrawingObject.RecordKind.ListRange, local));
				this.records.Add(new DrawingObject.ControlRecord.ListRecord(worksheet, new DrawingObject.ControlRecord.FormulaRef(), 8, 0, 0, null));
				break;
			case ObjType.ScrollBar:
				local = new byte[20];
				local[8] = 100; local[10] = 1; local[12] = 10; local[14] = 1; local[16] = 20; local[18] = 1;
				this.records.Add(new DrawingObject.ControlRecord(DrawingObject.RecordKind.ListRange, local));
				break;
			case ObjType.Spinner:
				local = new byte[20];
				local[8] = 48; local[9] = 117; local[10] = 1; local[12] = 10; local[16] = 20; local[18] = 1;

				this.records.Add(new DrawingObject.ControlRecord(DrawingObject.RecordKind.ListRange, local));
				break;
			// Comments get only a Note record; none of the value accessors below accept this type.
			case ObjType.Comment:
				local = new byte[22];
				local[18] = 1;
				this.records.Add(new DrawingObject.ControlRecord(DrawingObject.RecordKind.Note, local));
				break;
		}
	}

	// Wrappers to get stuff from sub-records.

	[System.Runtime.CompilerServices.SpecialName]
	internal int ListIndex()
	{
		// Only combo boxes qualify, and ThrowUnsupported always throws. The number returned is the
		// list record's dropLines field, which ListRecord.Selection exposes.
		if (this.objectType != ObjType.ComboBox)
			this.ThrowUnsupported();
		return this.GetListRecord().Selection();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void ListIndex(int value)
	{
		// ListRecord.Selection rejects values outside the ushort range.
		if (this.objectType != ObjType.ComboBox)
			this.ThrowUnsupported();
		this.GetListRecord().Selection(value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal string[] Items()
	{
		// The fill range and linked value are pulled in first, and GetItemsArray then trims the
		// backing array to itemCount, so the result holds exactly one entry per item.
		this.RefreshState(true, true);
		return this.GetListRecord().GetItemsArray();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal double Maximum()
	{
		// Spinners and scroll bars only. A missing ListRange record falls through to
		// ThrowUnsupported, which always throws, so the trailing return is never reached.
		var type = this.objectType;
		if (type == ObjType.Spinner || type == ObjType.ScrollBar)
		{
			var record = this.FindRecord(RecordKind.ListRange);
			if (record != null)
				return record.MaxValue();
		}
		ThrowUnsupported();
		return 0.0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void Maximum(double value)
	{
		var type = this.objectType;
		if (type == ObjType.Spinner || type == ObjType.ScrollBar)
		{
			var record = FindRecord(RecordKind.ListRange);
			if (record != null)
			{
				// Changing the maximum can also move MinValue and CurrentValue;
				// ControlRecord.MaxValue keeps min <= current <= max.
				record.MaxValue(value);
				return;
			}
		}
		ThrowUnsupported();
		return;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal double Minimum()
	{
		var type = this.objectType;
		if (type == ObjType.Spinner || type == ObjType.ScrollBar)
		{
			var record = FindRecord(RecordKind.ListRange);
			if (record != null)
				return record.MinValue();
		}
		this.ThrowUnsupported();
		return 0.0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void Minimum(double value)
	{
		var type = this.objectType;
		if (type == ObjType.Spinner || type == ObjType.ScrollBar)
		{
			var record = this.FindRecord(RecordKind.ListRange);
			if (record != null)
			{
				// Raising the minimum can push MaxValue and CurrentValue up with it; see
				// ControlRecord.MinValue.
				record.MinValue(value);
				return;
			}
		}
		ThrowUnsupported();
		return;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal double PageStep()
	{
		var type = this.objectType;
		// Page step is offered for scroll bars alone; spinners throw here, even though their
		// ListRange record holds the same word.
		if (type == ObjType.ScrollBar)
		{
			var record = this.FindRecord(RecordKind.ListRange);
			if (record != null)
				return record.PageStep();
		}
		this.ThrowUnsupported();
		return 0.0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void PageStep(double value)
	{
		var type = this.objectType;
		if (type == ObjType.ScrollBar)
		{
			var record = this.FindRecord(RecordKind.ListRange);
			if (record != null)
			{
				record.PageStep(value);
				return;
			}
		}
		ThrowUnsupported();
		return;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal double Increment()
	{
		var type = this.objectType;
		if (type == ObjType.Spinner || type == ObjType.ScrollBar)
		{
			var record = this.FindRecord(RecordKind.ListRange);
			if (record != null)
				return (double)record.SmallStep();
		}
		this.ThrowUnsupported();
		return 0.0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void Increment(double value)
	{
		var type = this.objectType;
		if (type == ObjType.Spinner || type == ObjType.ScrollBar)
		{
			var record = this.FindRecord(RecordKind.ListRange);
			if (record != null)
			{
				record.SmallStep(value);
				return;
			}
		}
		ThrowUnsupported();
		return;
	}

	internal void AddItem(string item)
	{
		// The item editing methods work on any object whose records include a ListItems record and
		// throw through GetListRecord otherwise. They change the cached items directly and leave
		// the fill-range formula alone.
		this.GetListRecord().Add(item);
	}

	internal void InsertItem(string item, int index)
	{
		this.GetListRecord().Insert(item, index);
	}

	internal void ClearItems()
	{
		this.GetListRecord().Clear();
	}

	public void RemoveItems(int index, int count)
	{
		this.GetListRecord().RemoveRange(index, count);
	}

	/// <summary>
	/// Get the value of the current control.
	/// </summary>
	internal double ReadValue(bool refresh)
	{
		// Returns 0 when the expected record is missing. With refresh set, RefreshState first
		// pulls the linked cell, and for lists the fill range, into the records, so the value read
		// is current.
		double value = 0;
		switch (objectType)
		{
			case ObjType.CheckBox:
				if (refresh)
					this.RefreshState(false, true);
				var a = this.FindRecord(DrawingObject.RecordKind.CheckState);
				if (a != null)
					value = a.Value();
				break;

			case ObjType.ListBox:
			case ObjType.ComboBox:
				if (refresh)
					this.RefreshState(true, true);
				// A list's value is its zero-based selected index, or -1 when nothing is selected
				// or there are no items.
				value = this.GetListRecord().SelectedIndex();
				break;

			case ObjType.Spinner:
			case ObjType.ScrollBar:
				if (refresh)
					this.RefreshState(false, true);
				var b = this.FindRecord(DrawingObject.RecordKind.ListRange);
				if (b != null)
					value = b.CurrentValue();
				break;

			default:
				this.ThrowUnsupported();
				break;
		}
		return value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int IntValue()
	{
		switch (this.objectType)
		{
			case ObjType.ListBox:
			case ObjType.ComboBox:
				break;
			default:
				this.ThrowUnsupported();
				break;
		}
		// The switch only filters types; the read itself refreshes and truncates, so a list with
		// nothing selected gives -1.
		return (int)this.ReadValue(true);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void IntValue(int value)
	{
		switch (objectType)
		{
			case ObjType.ListBox:
			case ObjType.ComboBox:
				// Writing through means an invalid index makes SelectedIndex throw, and a real
				// change is copied to the linked cell.
				this.WriteValue(value, true);
				break;
			default:
				ThrowUnsupported();
				break;
		}
	}

	/// <summary>
	/// With writeThrough, errors propagate and a change is copied to the linked cell. Without it,
	/// which is how AddUInt16Record(bool, bool) calls it, values are clamped into range and any
	/// exception is dropped, leaving the records as they were when the error happened.
	/// </summary>
	internal void WriteValue(double value, bool writeThrough)
	{
		var updated = false;
		try
		{
			// Values are floored first, so 2.7 becomes 2 and -0.5 becomes -1, which for a list
			// means no selection.
			value = System.Math.Floor(value);
			switch (objectType)
			{
				case ObjType.CheckBox:
					var a = this.FindRecord(RecordKind.CheckState);
					// An unchanged value leaves updated false, so it never reaches WriteToCell.
					// Value(double) throws for anything other than a whole number from 0 to 65535.
					if (a != null && a.Value() != value)
					{
						a.Value(value);
						updated = true;
						// The Fill record's first word is kept equal to the check state.
						a = this.FindRecord(RecordKind.Fill);
						if (a != null)
							a.Value(value);
					}
					break;

				case ObjType.ListBox:
				case ObjType.ComboBox:
					var list = GetListRecord();
					// Items are refreshed before the comparison so ClampIndex and SelectedIndex
					// see the current item count. refreshLink is false because a link refresh
					// would itself call WriteValue.
					this.RefreshState(true, false);
					if (list.SelectedIndex() != value)
					{
						int index = (int)value;
						if (!writeThrough)
							index = list.ClampIndex(index);
						list.SelectedIndex(index);
						updated = true;
					}

					break;

				case ObjType.Spinner:
				case ObjType.ScrollBar:
					var range = this.FindRecord(RecordKind.ListRange);
					if (range != null && range.CurrentValue() != value)
					{
						if (!writeThrough)
							value = range.Clamp(value);
						range.CurrentValue(value);
						updated = true;
					}
					break;
			}
		}
		catch
		{
			// Failures are swallowed unless writing through, so a bad linked-cell value leaves the
			// control as it was.
			if (writeThrough)
				throw;
		}
		if (updated && writeThrough)
			WriteToCell();
		return;
	}

	internal void RefreshState(bool refreshItems, bool refreshLink)
	{
		// A refresh needs changeStamp to differ from the engine's Generation. It then runs if the
		// engine is not IsEnabled, if the book's CalculationState is 0, or if changeStamp is not
		// already -1. Afterwards changeStamp holds the consumed generation in the first two cases
		// and -1 otherwise. So while the engine is enabled with a non-zero calculation state, a
		// second call is skipped until ResetPending or ClearPending sets it back to 0.
		var decoder = worksheet.fly();
		if (decoder.Generation() != this.changeStamp)
		{
			if (!decoder.IsEnabled() || decoder.Book.CalculationState() == 0 || this.changeStamp != -1)
			{
				AddUInt16Record(refreshItems, refreshLink);
				this.changeStamp = -1;
				if (!decoder.IsEnabled() || decoder.Book.CalculationState() == 0)
					this.changeStamp = decoder.ConsumeGeneration();
			}
		}
		return;
	}

	internal void ResetPending()
	{
		// Zero never equals the -1 marker and differs from Generation unless that is also 0, so
		// the next RefreshState runs.
		this.changeStamp = 0;
	}

	internal void WriteToCell()
	{
		Worksheet2 sheet;
		int row, column;

		// Nothing is written when TryGetCellRef finds no link or the link does not resolve through
		// TryGetCell.
		if (!this.TryGetCellRef(out sheet, out row, out column))
			return;

		// The records are read without a refresh, so the value written is the one the control
		// holds now.
		int value = (int)this.ReadValue(false);
		object cellValue = null;
		switch (objectType)
		{
			case ObjType.CheckBox:
				// Check states 0, 1 and 2 index checkBoxValues as false, true and the N/A error;
				// any other state is treated as 2.
				if (value < 0 || value > 2) value = 2;
				cellValue = checkBoxValues[value];
				break;

			case ObjType.ListBox:
			case ObjType.ComboBox:
				// A non-internal list writes the one-based position, e.g. selected index 2 becomes
				// 3, and no selection (-1) writes 0.
				if (!this.IsInternal())
				{
					cellValue = value + 1;
					break;
				}
				// Internal lists write the selected item itself: its ItemFormats entry when one
				// exists and is non-null, and otherwise its text. An index outside the items
				// writes nothing.
				string[] items = this.Items();
				if (items == null || value < 0 || value >= items.Length)
					break;
				if (this.IsInternal())
				{
					BondFunctions.NumericResult[] styles = this.ItemFormats();
					if (styles != null)
					{
						BondFunctions.NumericResult style = styles[value];
						cellValue = style;
						if (style != null)
							break;
					}
				}
				cellValue = items[value];
				break;

			case ObjType.Spinner:
			case ObjType.ScrollBar:
				cellValue = value;
				break;

			default:
				return;
		}

		// The cell is assigned only when it is empty or holds a different value.
		if (cellValue != null)
		{
			SpreadsheetGear.IRange range = sheet.Cells[row, column];
			var old_value = range.Value;
			if (old_value == null || !old_value.Equals(cellValue))
			{
				try
				{
					range.Value = cellValue;
				}
				catch
				{
					// If the assignment throws, the control is re-read from the linked cell and
					// shape.Select2 is called with Value7 before the exception is rethrown.
					this.AddUInt16Record(false, true);
					shape.Select2(DrawingContainer.ShapeAction.Value7);
					throw;
				}
			}
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsSupportedControl()
	{
		// Only the form control types return true; comments, pictures and drawn shapes return
		// false.
		switch (objectType)
		{
			case ObjType.Button:
			case ObjType.CheckBox:
			case ObjType.OptionButton:
			case ObjType.EditBox:
			case ObjType.Label:
			case ObjType.Spinner:
			case ObjType.ScrollBar:
			case ObjType.ListBox:
			case ObjType.GroupBox:
			case ObjType.ComboBox:
				return true;
		}
		return false;
	}

	internal void AddUInt16Record(bool refreshItems, bool refreshLink)
	{
		if (refreshItems)
		{
			var type = objectType;
			if (type == ObjType.ListBox || type == ObjType.ComboBox)
			{
				if (this.IsInternal())
				{
					if (!this.refreshing)
					{
						this.refreshing = true;
						Worksheet().UpdateInternalShape(this.shape);
						this.refreshing = false;
					}
				}
				else
				{
					GetListRecord().RefreshItems(this);
				}
			}
		}

		if (refreshLink)
		{
			// Without a link formula there is nothing to pull. GetValueFormula returns null,
			// rather than throwing, for types it does not handle.
			BondFunctions.Operand formula = this.GetValueFormula();
			if (formula != null)
			{
				CalculationEngine decoder = worksheet.fly();
				formula.Calculate(ref decoder.Context.evalContext);
				// int.MinValue marks "no usable result"; only other values reach WriteValue.
				double value = int.MinValue;

				if (this.IsInternal())
				{
					// Internal objects default to -1 (no selection). A combo box takes the first
					// item equal to the formula result, comparing with the stored format value
					// when there is one and otherwise with the item text; a result matching
					// items[2] selects index 2.
					value = -1.0;
					if (objectType == ObjType.ComboBox)
					{
						CharBuffer search;
						if (formula.IsText())
							search = formula.text;
						else
						{
							search = new CharBuffer(0);
							formula.GetText(ref decoder.Context.evalContext, ref search);
						}
						string[] items = this.ItemList();
						if (items != null)
						{
							var styles = this.ItemFormats();
							for (int i = 0; i < items.Length; i++)
							{
								if (
									(styles != null && styles[i] != null && formula.CompareTo(ref decoder.Context.evalContext, styles[i]) == 0) ||
									(items[i] != null && search.EqualsText(items[i])))
								{
									value = i;
									break;
								}
							}
						}
					}
				}
				else
				{
					// The evaluation context is handed the worksheet through ᜀ before the
					// conversions and a null sheet after them.
					decoder.Context.evalContext.ᜀ(worksheet);
					switch (objectType)
					{
						case ObjType.CheckBox:
							// TRUE stores 1 and FALSE 0. An N/A error stores 2, and any other
							// error keeps the sentinel, so the check box is left unchanged.
							var check_value = formula.ᜋ(ref decoder.Context.evalContext);
							if (!decoder.Context.evalContext.HasError())
								value = check_value ? 1 : 0;
							else if (decoder.Context.evalContext.Error() == SpreadsheetGear.ValueError.NA)
								value = 2.0;
							break;

						case ObjType.ListBox:
						case ObjType.ComboBox:
							var list_value = formula.ᜎ(ref decoder.Context.evalContext);
							if (!decoder.Context.evalContext.HasError())
								value = list_value - 1.0;
							break;

						case ObjType.Spinner:
						case ObjType.ScrollBar:
							var double_value = formula.ᜎ(ref decoder.Context.evalContext);
							if (!decoder.Context.evalContext.HasError())
								value = double_value;
							break;
					}
					decoder.Context.evalContext.ᜀ((Worksheet2)null);
				}
				if (value != int.MinValue)
					this.WriteValue(value, false);
			}
		}
	}

	internal bool TryGetCellRef(out Worksheet2 sheet, out int row, out int column)
	{
		BondFunctions.Operand link = this.GetFormulaLink();
		if (link != null)
			return link.TryGetCell(out sheet, out row, out column);
		sheet = null;
		row = 0;
		column = 0;
		return false;
	}

	internal BondFunctions.Operand GetFormulaLink()
	{
		var record = this.GetLinkRecord();
		if (record != null)
			return record.Evaluate();
		return null;
	}

	internal DrawingObject.ControlRecord.CellLinkRecord GetLinkRecord()
	{
		// Check boxes keep their cell link in a CellLink record and the other value controls in
		// ValueLink; other types throw. The cast relies on those kinds being stored as
		// CellLinkRecord, as both the reading constructor and ApplyFormula do.
		DrawingObject.ControlRecord.CellLinkRecord record = null;
		switch (objectType)
		{
			case ObjType.CheckBox:
				record = (DrawingObject.ControlRecord.CellLinkRecord)this.FindRecord(DrawingObject.RecordKind.CellLink);
				break;
			case ObjType.Spinner:
			case ObjType.ScrollBar:
			case ObjType.ListBox:
			case ObjType.ComboBox:
				record = (DrawingObject.ControlRecord.CellLinkRecord)this.FindRecord(DrawingObject.RecordKind.ValueLink);
				break;
			default:
				ThrowUnsupported();
				break;
		}
		return record;
	}

	internal BondFunctions.Operand GetValueFormula()
	{
		// Same lookup as GetLinkRecord, except that other types return null instead of throwing,
		// so WriteTo, which refreshes every object, works on shapes without a link.
		DrawingObject.ControlRecord.CellLinkRecord record = null;
		switch (objectType)
		{
			case ObjType.CheckBox:
				record = (DrawingObject.ControlRecord.CellLinkRecord)this.FindRecord(DrawingObject.RecordKind.CellLink);
				break;
			case ObjType.Spinner:
			case ObjType.ScrollBar:
			case ObjType.ListBox:
			case ObjType.ComboBox:
				record = (DrawingObject.ControlRecord.CellLinkRecord)this.FindRecord(DrawingObject.RecordKind.ValueLink);
				break;
			case ObjType.GroupBox:
				break;
		}
		if (record != null)
			return record.Evaluate();
		return null;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal string[] ItemList()
	{
		// Unlike Items, this returns the backing array untrimmed and without a refresh, so after
		// Insert grows it, trailing entries can be null.
		return this.GetListRecord().Items();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void ItemList(string[] items)
	{
		this.GetListRecord().Items(items);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal BondFunctions.NumericResult[] ItemFormats()
	{
		return this.GetListRecord().Formats();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void ItemFormats(BondFunctions.NumericResult[] formats)
	{
		// The formats array is stored as given; WriteToCell and the combo box search index it by
		// item position.
		this.GetListRecord().Formats(formats);
	}

	internal void ClearPending()
	{
		// Same effect as ResetPending; it runs before a link or fill-range formula changes, so the
		// next RefreshState evaluates the new formula.
		this.changeStamp = 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal string LinkedFormulaText()
	{
		// Formats the link formula back to text in the engine's reference style, and throws for
		// the types GetLinkRecord rejects.
		return this.GetRecordFormula(this.GetLinkRecord());
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetFormulaText(string text)
	{
		// Setting the link through this member writes through, so the control's current value is
		// copied into the newly linked cell.
		this.ApplyFormula(text, true);
	}

	internal void ApplyFormula(string text, bool writeThrough)
	{
		this.ClearPending();
		// Check boxes use CellLink and the other value controls use ValueLink; every other type
		// throws before the text is parsed.
		DrawingObject.RecordKind slot = DrawingObject.RecordKind.CellLink;
		switch (objectType)
		{
			case ObjType.Spinner:
			case ObjType.ScrollBar:
			case ObjType.ListBox:
			case ObjType.ComboBox:
				slot = DrawingObject.RecordKind.ValueLink;
				break;
			case ObjType.CheckBox:
				break;
			default:
				ThrowUnsupported();
				break;
		}
		// Invalid text throws ArgumentException before any record changes. Null or empty text
		// gives null, which removes the current link below.
		BondFunctions.Expression formula = this.ParseFormula(text);
		if (formula != null)
		{
			formula.Prepare();
			var record = new DrawingObject.ControlRecord.CellLinkRecord(slot, formula, worksheet);
			// SetRecord releases the old record's formula when a record of the same kind is
			// replaced.
			this.SetRecord(record, slot);
			worksheet.flm.calcEngine.EndSession();
			// Write-through pushes the control's value into the new cell; otherwise RefreshState
			// pulls the new cell's value into the control.
			if (writeThrough)
				this.WriteToCell();
			else
				this.RefreshState(false, true);
			return;
		}
		var existing = this.FindRecord(slot);
		if (existing != null)
			this.RemoveRecord(existing);
		return;
	}

	internal void ThrowUnsupported()
	{
		throw new System.InvalidOperationException("Invalid operation for this shape.");
	}

	internal DrawingObject.ControlRecord.ListRecord GetListRecord()
	{
		// Throws when the object has no ListItems record, which covers every type other than list
		// and combo boxes set up by this class.
		var list_box = (DrawingObject.ControlRecord.ListRecord)this.FindRecord(DrawingObject.RecordKind.ListItems);
		if (list_box == null)
			this.ThrowUnsupported();
		return list_box;
	}

	internal DrawingObject.ControlRecord.ListRecord FindListRecord()
	{
		// Same lookup as GetListRecord, but it returns null instead of throwing.
		return (DrawingObject.ControlRecord.ListRecord)this.FindRecord(DrawingObject.RecordKind.ListItems);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal string ListLinkText()
	{
		return this.GetRecordFormula(this.GetListRecord());
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void ListLinkText(string text)
	{
		// Empty text clears the fill-range formula because ParseFormula returns null. RefreshItems
		// then keeps the cached items as they are, since it only rebuilds them from a formula.
		this.ClearPending();
		DrawingObject.ControlRecord.ListRecord list_box = this.GetListRecord();
		BondFunctions.Expression formula = this.ParseFormula(text);
		list_box.SetItemsFormula(formula);
		worksheet.flm.calcEngine.EndSession();
	}

	internal void SetRecord(DrawingObject.ControlRecord record, DrawingObject.RecordKind after)
	{
		// Replaces the first record of the same kind in place and releases the old one. Otherwise
		// the record is inserted at the position of the last record of kind after, ListItems or
		// CheckState, which puts it ahead of that record; with none of those it is appended.
		// Staying ahead of ListItems matters because WriteTo stops after the ListRecord.
		var count = this.records.Count;
		var last_index = count;
		for (var item_index = 0; item_index < count; item_index++)
		{
			var item = this.records[item_index];
			if (record.RecordKind() == item.RecordKind())
			{
				item.Release();
				this.records[item_index] = record;
				return;
			}
			else if (after == item.RecordKind())
				last_index = item_index;
			else
			{
				switch (item.RecordKind())
				{
					case DrawingObject.RecordKind.ListItems:
					case DrawingObject.RecordKind.CheckState:
						last_index = item_index;
						break;
				}
			}
		}
		this.records.Insert(last_index, record);
	}

	internal DrawingObject(RecordWriter reader, DrawingContainer.ShapeImpl shape) : this(shape)
	{
		// Reads subrecords until the reader runs out, an End record appears, or a ListItems record
		// ends the object.
		while (reader.Remaining() > 0)
		{
			// Each subrecord opens with its kind and then its body length, taken from two reader.ᜠ
			// calls.
			DrawingObject.RecordKind code = (DrawingObject.RecordKind)reader.ᜠ();
			int length = reader.ᜠ();
			switch (code)
			{
				case DrawingObject.RecordKind.Shape:
					this.objectType = (ObjType)reader.ᜠ();
					this.shapeId = reader.ᜠ();
					reader.Worksheet().EnsureObjectId(this.shapeId);
					this.options = (DrawingObject.ObjectOptionType)reader.ᜠ();
					// The Shape body is longer than the three fields read, so the remaining length
					// - 6 bytes are skipped.
					reader.Skip(length - 6);
					break;


				case DrawingObject.RecordKind.End:
					return;


				case DrawingObject.RecordKind.Padding:
					// A Padding record makes the shape call Commit before its body is skipped.
					shape.Commit();
					reader.Skip(length);
					break;

				case DrawingObject.RecordKind.Anchor:
				// Anchor, ValueLink and CellLink bodies all hold a formula and are parsed into
				// CellLinkRecord.
				case DrawingObject.RecordKind.ValueLink:
				case DrawingObject.RecordKind.CellLink:
					this.records.Add(new DrawingObject.ControlRecord.CellLinkRecord(code, length, reader));
					break;

				case DrawingObject.RecordKind.ListItems:
					// The ListRecord constructor reads the rest of the list data, and the object
					// ends there.
					this.records.Add(new DrawingObject.ControlRecord.ListRecord(length, reader, this));
					return;

				default:
					// Unknown kinds keep their raw bytes so ControlRecord.Write can emit them
					// unchanged.
					byte[] data = reader.ReadBytes(length);
					this.records.Add(new DrawingObject.ControlRecord(code, data));
					break;
			}
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int ShapeId()
	{
		return this.shapeId;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsInternal()
	{
		return (this.options & DrawingObject.ObjectOptionType.Internal) != 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal DrawingObject.ComboBoxKind Binding()
	{
		// Only internal objects report their list's kind; it throws when such an object has no
		// list record.
		if (IsInternal())
			return this.GetListRecord().ValueKind();
		return DrawingObject.ComboBoxKind.Empty;
	}

	internal void ThrowIfInternal()
	{
		if (IsInternal())
			throw new System.InvalidOperationException("Invalid operation on internal shape.");
	}

	internal void SetSourceKind(DrawingObject.ComboBoxKind kind)
	{
		// Once Internal is set, ListRecord.Write and CellLinkRecord.Write switch to their internal
		// forms, and WriteToCell writes item values instead of positions.
		this.options |= DrawingObject.ObjectOptionType.Internal;
		this.GetListRecord().ValueKind(kind);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsLocked()
	{
		return (this.options & DrawingObject.ObjectOptionType.Locked) != 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void IsLocked(bool value)
	{
		if (value)
			this.options |= DrawingObject.ObjectOptionType.Locked;
		else
			this.options &= ~DrawingObject.ObjectOptionType.Locked;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal string DisplayName()
	{
		// Types without a case fall back to the enum name, e.g. Spinner gives "Spinner".
		switch (objectType)
		{
			case ObjType.GroupBox:
				return "Group Box";
			case ObjType.CheckBox:
				return "Check Box";
			case ObjType.OptionButton:
				return "Option Button";
			case ObjType.ListBox:
				return "List Box";
			case ObjType.ScrollBar:
				return "Scroll Bar";
			case ObjType.ComboBox:
				return "Drop Down";
			case ObjType.Text:
				return "Text Box";
			case ObjType.Polygon:
				return "Freeform";
		}
		return objectType.ToString();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsHidden()
	{
		return (this.options & DrawingObject.ObjectOptionType.Hidden) != 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void IsHidden(bool value)
	{
		if (value)
			this.options |= DrawingObject.ObjectOptionType.Hidden;
		else
			this.options &= ~DrawingObject.ObjectOptionType.Hidden;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal ObjType ObjectType()
	{
		return this.objectType;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void ObjectType(ObjType type)
	{
		// Changing the type adds or removes no subrecords, so accessors for the new type throw if
		// the records they need are missing.
		this.objectType = type;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal Worksheet2 Worksheet()
	{
		return this.worksheet;
	}

	internal void AddUInt16Record(DrawingObject.RecordKind kind, ushort value)
	{
		// Stores the value little-endian, e.g. 0x1234 becomes bytes 0x34, 0x12, matching
		// ControlRecord.ReadWord; the record is appended at the end of the list.
		byte[] data = new byte[2];
		data[0] = (byte)value;
		data[1] = (byte)(value >> 8);
		this.records.Add(new DrawingObject.ControlRecord(kind, data));
	}

	internal DrawingObject Clone(DrawingContainer.ShapeImpl target, int id)
	{
		// An id of 0 keeps this object's id, and both cases are truncated to 16 bits. Each
		// subrecord is copied through CloneFor with a RangeShiftVisitor from this sheet to the
		// target sheet, so link and fill-range formulas are rebuilt for the target rather than
		// shared.
		Worksheet2 sheet = target.Worksheet;
		var ca = new BondFunctions.RangeShiftVisitor(worksheet, sheet, false, default(Range2), default(Range2), true, false);
		var result = new DrawingObject(target);

		result.objectType = this.objectType;
		result.shapeId = (id == 0 ? (ushort)this.shapeId : (ushort)id);
		sheet.EnsureObjectId(result.shapeId);
		result.options = this.options;
		result.trailingKind = this.trailingKind;
		if (this.trailingData != null)
			result.trailingData = (byte[])this.trailingData.Clone();

		int i, count;
		count = this.records.Count;
		for (i = 0; i < count; i++)
			result.records.Add(this.records[i].CloneFor(ca, sheet));

		return result;
	}

	internal void ReleaseRecords()
	{
		// Frees the formulas held by link and list records; the records themselves stay in the
		// list.
		int i, count;
		count = this.records.Count;
		for (i = 0; i < count; i++)
			this.records[i].Release();
	}

	internal void RebindRecords(BondFunctions.NodeVisitor binder)
	{
		// Each record rewrites its formula through binder.RewriteAfterMove; raw records ignore the
		// call.
		int i, count;
		count = this.records.Count;
		for (i = 0; i < count; i++)
			this.records[i].Rebind(binder);
	}

	internal void RemoveRecord(DrawingObject.ControlRecord record)
	{
		// The formula is released before the record leaves the list, so nothing else may still use
		// it.
		record.Release();
		this.records.Remove(record);
	}

	internal DrawingObject.ControlRecord FindRecord(DrawingObject.RecordKind kind)
	{
		int i, count;
		// Linear search for the first record of the kind; null entries are skipped.
		count = this.records.Count;
		for (i = 0; i < count; i++)
		{
			DrawingObject.ControlRecord item = this.records[i];
			if (item != null && item.RecordKind() == kind)
				return item;
		}
		return null;
	}

	/// <summary>
	/// Get a formula from a string, return null for empty text.
	/// </summary>
	internal BondFunctions.Expression ParseFormula(string text)
	{
		// Null or empty text returns null, and callers treat that as removing the formula.
		if (text == null || text.Length == 0)
			return null;
		// The text is parsed relative to cell 0,0 of this worksheet in the engine's locale and
		// reference style, with parser.TrySkip('=') applied before parsing.
		CalcEngine engine = worksheet.flm;
		engine.formulaBuffer.ᜅ(text);
		FormatCursor parser = new FormatCursor(engine.GetLocale(), engine.formulaBuffer);
		parser.TrySkip('=');
		BondFunctions.Expression formula = engine.calcEngine.ParseTokens(ref parser, worksheet, 0, 0, ItemState.Option1, engine.GetReferenceStyle(), null, 0, true, false, false, false);
		if (formula != null)
			return formula;
		// A parse that yields no formula throws instead of returning null, so null only ever means
		// empty text.
		throw new System.ArgumentException("Invalid formula.");
	}

	internal string GetRecordFormula(DrawingObject.ControlRecord record)
	{
		CalcEngine engine = this.worksheet.flm;
		engine.refBuffer.ᜅ(0);
		if (record != null)
		{
			BondFunctions.Expression formula = record.GetFormula();
			if (formula != null)
				engine.calcEngine.FormatRangeReference(ref engine.calcEngine.Context.evalContext, worksheet, 0, 0, formula, engine.GetReferenceStyle(), ref engine.refBuffer);
		}
		// An empty string is returned instead of the buffer text when refBuffer.ᜆ() is 0.
		if (engine.refBuffer.ᜆ() == 0)
			return "";
		return engine.refBuffer.ToString();
	}

	internal void WriteTo(RecordWriter writer)
	{
		// Items and link values are refreshed first, so the saved state matches the current cells.
		this.RefreshState(true, true);
		writer.ᜀ((RecordWriterMode)0x5d);
		// Shape subrecord header: kind 0x15 (RecordKind.Shape) with an 18-byte body made of type,
		// id, options and 12 zero bytes.
		writer.WriteUInt16(0x15);
		writer.WriteUInt16(0x12);
		writer.WriteUInt16((int)this.objectType);
		writer.WriteUInt16(this.shapeId);
		writer.WriteUInt16((ushort)this.options);
		writer.WriteZeros(12);


		// Stays true unless a record's Write returns true, which only ListRecord does.
		bool flag = true;
		int i, count;
		count = records.Count;
		for (i = 0; i < count; i++)
		{
			if (records[i].Write(writer, this))
			{
				flag = false;
				break;
			}
		}
		if (this.trailingData == null)
		{
			// Without trailing data, an End subrecord (kind 0, length 0) closes the object unless
			// a ListRecord already ended it.
			if (flag)
			{
				writer.WriteUInt16(0);
				writer.WriteZeros(2);
			}
		}
		else
		{
			writer.WriteUInt16((int)this.trailingKind);
			((IFormulaReader)writer).ᜀ(this.trailingData);
		}
		writer.ᜊ();
	}

	internal void Write(RecordWriter writer)
	{
		WriteTo(writer);
	}

	internal void ReleaseHandles()
	{
		ReleaseRecords();
	}

	internal void SetComboBoxKind(DrawingObject.ComboBoxKind kind)
	{
		SetSourceKind(kind);
	}

	#region the names the control format (ShapeImpl.ControlFormatImpl) calls the members above by

	/// <summary>
	/// Each alias forwards to one member above with no extra logic; overloads differ only by
	/// parameters, e.g. ᜀ(int) sets ListIndex and ᜁ(int) sets IntValue.
	/// </summary>
	internal DrawingObject.ComboBoxKind jsh() { return Binding(); }

	internal void jsi() { ResetPending(); }

	internal int ᜁ() { return ListIndex(); }

	internal void ᜀ(int dropDownLines) { ListIndex(dropDownLines); }

	internal string jsa() { return LinkedFormulaText(); }

	internal void ᜁ(string linkedCell) { SetFormulaText(linkedCell); }

	internal string jse() { return ListLinkText(); }

	internal void ᜂ(string listFillRange) { ListLinkText(listFillRange); }

	internal string[] ᜂ() { return Items(); }

	internal int ᜈ() { return IntValue(); }

	internal void ᜁ(int listIndex) { IntValue(listIndex); }

	internal double ᜄ() { return Minimum(); }

	internal void ᜁ(double value) { Minimum(value); }

	internal double ᜃ() { return Maximum(); }

	internal void ᜀ(double value) { Maximum(value); }

	internal double ᜅ() { return PageStep(); }

	internal void ᜂ(double value) { PageStep(value); }

	internal double ᜆ() { return Increment(); }

	internal void ᜃ(double value) { Increment(value); }

	internal double ᜀ(bool refresh) { return ReadValue(refresh); }

	internal void ᜀ(double value, bool writeThrough) { WriteValue(value, writeThrough); }

	internal void ᜀ(string item) { AddItem(item); }

	internal void ᜀ(string item, int index) { InsertItem(item, index); }

	internal void ᜇ() { ClearItems(); }

	internal void ᜀ(int index, int count) { RemoveItems(index, count); }

	internal bool ᜀ(out Worksheet2 sheet, out int row, out int column) { return TryGetCellRef(out sheet, out row, out column); }

	#endregion

	/// <summary>
	/// Shared by every constructor: binds the shape and its worksheet and starts an empty records
	/// list, leaving objectType and shapeId at their defaults for the caller to set.
	/// </summary>
	private DrawingObject(DrawingContainer.ShapeImpl shape)
	{
		this.shape = shape;
		this.worksheet = shape.Worksheet;
		this.records = new System.Collections.Generic.List<DrawingObject.ControlRecord>();
	}


	/// <summary>
	/// Indexed by check state in WriteToCell: 0, 1 and 2.
	/// </summary>
	private static object[] checkBoxValues = { false, true, SpreadsheetGear.ValueError.NA };

	/// <summary>
	/// This is the base class for all of the unknown object types we can't deal
	/// with.  All it does is hold on to the contents in the body, so we can put it
	/// back the same if the user decides to save the file.
	/// </summary>
	internal class ControlRecord
	{
		private byte[] data;
		private DrawingObject.RecordKind kind;

		internal ControlRecord(DrawingObject.RecordKind kind, byte[] data)
		{
			this.kind = kind;
			this.data = data;
		}

		/// <summary>
		/// Leaves data null; used by subclasses that keep their body in fields and override Write
		/// and CloneFor.
		/// </summary>
		internal ControlRecord(DrawingObject.RecordKind kind)
		{
			this.kind = kind;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal DrawingObject.RecordKind RecordKind()
		{
			return this.kind;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal virtual BondFunctions.Expression GetFormula()
		{
			return null;
		}

		private ushort ReadWord(int offset)
		{
			// Little-endian word, e.g. bytes 0x0A, 0x00 give 10.
			return (ushort)(this.data[offset] | (this.data[offset + 1] << 8));
		}

		private void WriteWord(int offset, double number)
		{
			// Only whole numbers from 0 to 65535 survive the cast unchanged; 2.5, -1 or 70000
			// throw ArgumentOutOfRangeException before any byte is written.
			ushort value = (ushort)number;
			if ((double)value != number)
				throw new System.ArgumentOutOfRangeException();
			this.data[offset] = (byte)value;
			this.data[offset + 1] = (byte)(value >> 8);
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal double Value()
		{
			return this.ReadWord(0);
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal void Value(double value)
		{
			this.WriteWord(0, value);
		}

		internal double Clamp(double value)
		{
			// Pulls the value into MinValue..MaxValue, e.g. -3 with a 0..100 range gives 0.
			if (value < this.MinValue())
				return this.MinValue();
			if (value > this.MaxValue())
				return this.MaxValue();
			return value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal double CurrentValue()
		{
			return this.ReadWord(4);
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal void CurrentValue(double value)
		{
			// Writes are rejected outside MinValue..MaxValue, so the min and max setters move
			// those bounds before they move the current value.
			if (value < this.MinValue() || value > this.MaxValue())
				throw new System.ArgumentOutOfRangeException("Control value must be between min and max.");
			this.WriteWord(4, value);
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal double MinValue()
		{
			return this.ReadWord(6);
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal void MinValue(double value)
		{
			// The new minimum is written first, then MaxValue and CurrentValue are pushed up to it
			// when below. With min 0, max 100 and current 5, setting 50 leaves 50..100 with
			// current 50, and setting 200 moves max and current to 200 as well.
			this.WriteWord(6, value);
			if (this.MinValue() > this.MaxValue())
				this.MaxValue(this.MinValue());
			if (this.MinValue() > this.CurrentValue())
				this.CurrentValue(this.MinValue());
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal double MaxValue()
		{
			return this.ReadWord(8);
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal void MaxValue(double value)
		{
			// Mirror of MinValue: with min 10, max 100 and current 10, setting 3 lowers min to 3
			// through MinValue and then current to 3.
			this.WriteWord(8, value);
			if (this.MaxValue() < this.MinValue())
				this.MinValue(this.MaxValue());
			if (this.MaxValue() < this.CurrentValue())
				this.CurrentValue(this.MaxValue());
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal double PageStep()
		{
			// Offsets 12 and 10 hold the page and small steps; only WriteWord's range check
			// applies to them.
			return this.ReadWord(12);
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal void PageStep(double value)
		{
			this.WriteWord(12, value);
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal double SmallStep()
		{
			return this.ReadWord(10);
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal void SmallStep(double value)
		{
			this.WriteWord(10, value);
		}

		internal virtual DrawingObject.ControlRecord CloneFor(BondFunctions.RangeShiftVisitor context, Worksheet2 sheet)
		{
			// Copies the byte array so the clone can be changed independently.
			return new DrawingObject.ControlRecord(this.kind, (byte[])this.data.Clone());
		}

		internal virtual void Release()
		{
		}

		internal virtual void Rebind(BondFunctions.NodeVisitor binder)
		{
		}

		internal virtual bool Write(RecordWriter writer, DrawingObject owner)
		{
			writer.WriteUInt16((int)this.kind);
			writer.WriteUInt16(this.data.Length);
			((IFormulaReader)writer).ᜀ(this.data);
			return false;
		}

		internal static int ReadFormula(RecordWriter reader, out BondFunctions.Expression formula)
		{
			// The top bit of the length word is masked off, four bytes are skipped, and the return
			// counts the body bytes used: 6 plus the formula length, e.g. 13 for a 7-byte formula,
			// or 6 when there is none.
			int length = (reader.ᜠ() & 0x7fff);
			reader.Skip(4);
			if (length != 0)
			{
				formula = reader.GetBuildInfo().calcEngine.ReadFormula(length, reader, null, false, false, ItemState.Option1, reader.Worksheet(), true, false, false, false);
				formula.Prepare();
			}
			else
				formula = null;
			return 6 + length;
		}

		internal struct FormulaSlot
		{
			/// <summary>
			/// Holds the compiled formula from ComputeStyles, or no value for a null formula, which
			/// makes Length 0.
			/// </summary>
			private System.Nullable<BondFunctions.Criteria.FormulaWriter> store;

			[System.Runtime.CompilerServices.SpecialName]
			internal ushort Length()
			{
				if (!this.store.HasValue)
					return 0;
				return (ushort)this.store.Value.Position();
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal int TotalLength()
			{
				return 6 + this.Length();
			}

			internal FormulaSlot(RecordWriter writer, BondFunctions.Expression formula)
			{
				if (formula != null)
				{
					BondFunctions.Criteria.FormulaWriter a;
					BondFunctions.Criteria.FormulaWriter data_writer;
					writer.GetBuildInfo().calcEngine.ComputeStyles(formula, false, false, out a, out data_writer);
					this.store = new System.Nullable<BondFunctions.Criteria.FormulaWriter>(a);
				}
				else
					this.store = new System.Nullable<BondFunctions.Criteria.FormulaWriter>();
			}

			internal void Write(RecordWriter writer)
			{
				// Same layout ReadFormula reads: masked length, four zero bytes, then the formula.
				writer.WriteUInt16(this.Length() & 0x7fff);
				writer.WriteZeros(4);
				if (this.store.HasValue)
					writer.WriteBytes(this.store.Value.Buffer(), 0, this.store.Value.Position());
			}
		}

		internal struct FormulaRef
		{
			internal BondFunctions.Expression formula;

			internal FormulaRef(BondFunctions.Expression formula)
			{
				this.formula = formula;
			}

			internal FormulaRef(RecordWriter reader)
			{
				// The leading word is the body size; whatever ReadFormula does not consume is
				// skipped, so a body of 16 holding a 7-byte formula (13 used) skips 3.
				int length = reader.ᜠ();
				int consumed = 0;
				if (length != 0)
					consumed += DrawingObject.ControlRecord.ReadFormula(reader, out this.formula);
				else
					this.formula = null;
				reader.Skip(length - consumed);
			}

			internal void Release(CalculationEngine decoder)
			{
				// Clearing the field after release keeps a second Release from freeing the formula
				// twice.
				if (this.formula != null)
					this.formula.Release(decoder);
				this.formula = null;
			}

			internal ControlRecord.FormulaRef Clone(BondFunctions.RangeShiftVisitor context, Worksheet2 sheet)
			{
				BondFunctions.Expression new_formula = null;
				if (this.formula != null)
				{
					// The formula is rebuilt for the target sheet through context.Rebase and
					// prepared, then the source sheet's session is ended.
					new_formula = context.Rebase(this.formula, 0, 0, 0, 0, ItemState.Option1, sheet, false);
					new_formula.Prepare();
					context.GetSourceSheet().EndSession();
				}
				return new FormulaRef(new_formula);
			}

			internal void Rebind(BondFunctions.NodeVisitor binder, Worksheet2 sheet)
			{
				if (this.formula != null)
					this.Assign(binder.RewriteAfterMove(sheet, 0, 0, 1, false, ItemState.Option1, this.formula), sheet.fly());
			}

			internal void Assign(BondFunctions.Expression value, CalculationEngine decoder)
			{
				// Assigning the same instance does nothing. Otherwise the new formula is prepared
				// before the old one is released, and passing null just releases the current one.
				if ((System.Object)this.formula != value)
				{
					if (value != null)
						value.Prepare();
					if (this.formula != null)
						this.formula.Release(decoder);
					this.formula = value;
				}
			}

			internal struct FormulaSlotField
			{
				private readonly DrawingObject.ControlRecord.FormulaSlot slot;

				[System.Runtime.CompilerServices.SpecialName]
				private ushort PaddedLength()
				{
					// Rounds TotalLength up to an even size, e.g. a 7-byte formula gives 13,
					// padded to 14. No formula gives 0, and Write then emits only the zero length
					// word.
					if (this.slot.Length() != 0)
						return (ushort)(this.slot.TotalLength() + (this.slot.TotalLength() & 1));
					return 0;
				}

				[System.Runtime.CompilerServices.SpecialName]
				internal int TotalSize()
				{
					return 2 + this.PaddedLength();
				}

				internal FormulaSlotField(RecordWriter writer, DrawingObject.ControlRecord.FormulaRef field)
				{
					this.slot = new DrawingObject.ControlRecord.FormulaSlot(writer, field.formula);
				}

				internal void Write(RecordWriter writer)
				{
					writer.WriteUInt16(this.PaddedLength());
					if (this.PaddedLength() != 0)
					{
						this.slot.Write(writer);
						if ((this.slot.TotalLength() & 1) != 0)
							writer.WriteZeros(1);
					}
				}
			}
		}

		internal class CellLinkRecord : DrawingObject.ControlRecord
		{
			private BondFunctions.Expression formula;
			private Worksheet2 worksheet;

			internal CellLinkRecord(DrawingObject.RecordKind kind, int length, RecordWriter reader) : this(reader.Worksheet(), kind)
			{
				// A zero-length body leaves formula null. Otherwise the formula length, four
				// skipped bytes, the formula and one padding byte follow.
				if (length != 0)
				{
					int bytesConsumed = reader.ᜠ();
					reader.Skip(4);
					this.formula = reader.GetBuildInfo().calcEngine.ReadFormula(bytesConsumed, reader, null, false, false, ItemState.Option1, reader.Worksheet(), true, false, false, false);
					this.formula.Prepare();
					reader.Skip(1); // Padding.
				}
			}

			/// <summary>
			/// From a user assigned formula.
			/// </summary>
			internal CellLinkRecord(DrawingObject.RecordKind kind, BondFunctions.Expression formula, Worksheet2 sheet) : this(sheet, kind)
			{
				// The formula is kept as given, and Release or SetFormula later frees it.
				this.formula = formula;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal override BondFunctions.Expression GetFormula()
			{
				return this.formula;
			}

			internal override void Release()
			{
				if (this.formula != null)
				{
					// The formula is released through the owning worksheet's engine and cleared,
					// so repeated calls free it once.
					this.formula.Release(this.worksheet.fly());
					this.formula = null;
				}
			}

			internal override DrawingObject.ControlRecord CloneFor(BondFunctions.RangeShiftVisitor context, Worksheet2 sheet)
			{
				BondFunctions.Expression new_formula = null;
				if (this.formula != null)
				{
					// Rebuilds the formula for the target sheet, so the clone never shares this
					// record's expression.
					new_formula = context.Rebase(this.formula, 0, 0, 0, 0, ItemState.Option1, sheet, false);
					new_formula.Prepare();
					context.GetSourceSheet().EndSession();
				}
				return new CellLinkRecord(this.RecordKind(), new_formula, sheet);
			}

			internal override void Rebind(BondFunctions.NodeVisitor binder)
			{
				if (this.formula != null)
					this.SetFormula(binder.RewriteAfterMove(this.worksheet, 0, 0, 1, false, ItemState.Option1, this.formula));
			}

			internal BondFunctions.Operand Evaluate()
			{
				// Resolved at 0,0 of the owning sheet; null when there is no formula.
				if (this.formula != null)
					return this.worksheet.fly().ResolveOperand(this.worksheet, this.formula, 0, 0, false);
				return null;
			}

			internal void SetFormula(BondFunctions.Expression value)
			{
				if ((System.Object)this.formula != value)
				{
					if (value != null)
						value.Prepare();
					if (this.formula != null)
						this.formula.Release(this.worksheet.fly());
					this.formula = value;
				}
			}

			/// <summary>
			/// 
			/// </summary>
			/// <param name="writer">binary stream</param>
			/// <param name="owner">the associated object</param>
			internal override bool Write(RecordWriter writer, DrawingObject owner)
			{
				// Internal objects and records without a formula write nothing. The size field is
				// the formula length plus 7, made of two bytes of formula size, four unused bytes
				// and one pad byte, e.g. 16 for a 9-byte formula.
				if (this.formula != null && !owner.IsInternal())
				{
					writer.WriteUInt16((int)this.RecordKind());
					BondFunctions.Criteria.FormulaWriter bytes = new BondFunctions.Criteria.FormulaWriter();
					BondFunctions.Criteria.FormulaWriter fake_data = new BondFunctions.Criteria.FormulaWriter();
					writer.GetBuildInfo().calcEngine.ComputeStyles(this.formula, false, false, out bytes, out fake_data);
					writer.WriteUInt16(bytes.Position() + 7); // size
					writer.WriteUInt16(bytes.Position()); // formula size
					writer.WriteZeros(4); // unused.
					writer.WriteBytes(bytes.Buffer(), 0, bytes.Position()); // formula bytes
					writer.WriteZeros(1); // padding.
				}
				return false;
			}

			private CellLinkRecord(Worksheet2 sheet, DrawingObject.RecordKind kind) : base(kind)
			{
				this.worksheet = sheet;
			}
		}

		internal class ListRecord : DrawingObject.ControlRecord
		{
			private DrawingObject.ControlRecord.FormulaRef itemsFormula;
			private Worksheet2 worksheet;
			/// <summary>
			/// Drop-down line count for combo boxes, read and written through Selection.
			/// </summary>
			private ushort dropLines;
			private DrawingObject.ComboBoxKind valueKind;
			/// <summary>
			/// One-based selected item, with 0 meaning none; SelectedIndex converts to and from
			/// zero-based.
			/// </summary>
			private ushort selectedItem;
			/// <summary>
			/// Number of live entries; items can be longer after Insert grows it.
			/// </summary>
			private int itemCount;
			private string[] items;
			private BondFunctions.NumericResult[] formats;
			private DrawingObject.ControlRecord.ListRecord.ListSelectionMode selectionMode;
			/// <summary>
			/// One byte per item in the selection modes other than None; dropped whenever the item
			/// list changes size.
			/// </summary>
			private byte[] selectedFlags;
			private bool displayFlag;

			internal ListRecord(int length, RecordWriter reader, DrawingObject owner) : this(reader.Worksheet())
			{
				// The fill-range formula comes first; if anything later fails, it is released by
				// the catch below.
				this.itemsFormula = new DrawingObject.ControlRecord.FormulaRef(reader);
				try
				{
					int count = reader.ᜠ();
					this.items = new string[count];

					this.selectedItem = reader.ᜠ();

					// The flag word's fields are read in the same order Write sets them:
					// reading_strings second, displayFlag fourth, then the two-bit selectionMode
					// and, after splitter.ᜆ(2), the eight-bit valueKind.
					BitFlags splitter = BitFlags.ᜀ(reader.ᜠ());
					splitter.ᜀ();
					bool reading_strings = splitter.ᜀ();
					splitter.ᜀ();
					this.displayFlag = splitter.ᜀ();
					this.selectionMode = (ListSelectionMode)splitter.ᜀ(2);
					splitter.ᜆ(2);
					this.valueKind = (DrawingObject.ComboBoxKind)splitter.ᜄ(8);

					reader.ᜠ();
					// Combo boxes carry extra fields, dropLines among them, and a string whose odd
					// result from reader.ᜀ adds one pad byte.
					if (owner.ObjectType() == ObjType.ComboBox)
					{
						reader.Skip(2);
						this.dropLines = reader.ᜠ();
						reader.Skip(2);
						if ((reader.ᜀ(ref reader.textBuffer) & 1) != 0)
							reader.Skip(1);
					}

					// Item strings are present only when the flag says so; each goes through Add,
					// so itemCount grows with them.
					if (reading_strings)
					{
						for (var i = 0; i < count; i++)
						{
							reader.ᜀ(ref reader.textBuffer);
							this.Add(reader.textBuffer.ToString());
						}
					}

					if (this.selectionMode != ListSelectionMode.None)
					{
						this.selectedFlags = new byte[count];
						for (var i = 0; i < count; i++)
							this.selectedFlags[i] = reader.ReadByte();
					}


					var shape = owner.shape;
					// Internal kinds attach the shape to the worksheet: Range tries the filter
					// drop-down and Text2 the validation shape. shape.Commit is called when
					// attaching fails and for any other non-Empty kind.
					switch (this.valueKind)
					{
						case DrawingObject.ComboBoxKind.Range:
							if (!this.worksheet.TryAttachFilterDropDown(shape))
								shape.Commit();
							break;
						case DrawingObject.ComboBoxKind.Text2:
							if (!this.worksheet.TryAttachValidationShape(shape))
								shape.Commit();
							break;
						case DrawingObject.ComboBoxKind.Empty:
							break;
						default:
							shape.Commit();
							break;
					}
				}
				catch
				{
					this.itemsFormula.Release(this.worksheet.fly());
					throw;
				}
			}

			internal ListRecord(Worksheet2 sheet, DrawingObject.ControlRecord.FormulaRef formula, int dropLines, int count, int selected, string[] items, ListSelectionMode mode, byte[] flags, DrawingObject.ComboBoxKind kind) : this(sheet, formula, dropLines, count, selected, items)
			{
				this.selectionMode = mode;
				// Flags and items are copied, so the clone and its source never share arrays.
				this.selectedFlags = (flags == null ? null : (byte[])flags.Clone());
				this.valueKind = kind;
			}

			internal ListRecord(Worksheet2 sheet, DrawingObject.ControlRecord.FormulaRef formula, int dropLines, int count, int selected, string[] items) : this(sheet)
			{
				this.itemsFormula = formula;
				this.dropLines = (ushort)dropLines;
				this.selectedItem = (ushort)selected;
				this.itemCount = count;
				if (items != null)
					this.items = (string[])items.Clone();
				this.displayFlag = true;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal int Selection()
			{
				return this.dropLines;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal void Selection(int value)
			{
				// The cast test rejects negative values and values above 65535.
				if ((ushort)value != value)
					throw new System.ArgumentOutOfRangeException("Value must be between 0 and 30000.");
				this.dropLines = (ushort)value;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal override BondFunctions.Expression GetFormula()
			{
				return this.itemsFormula.formula;
			}


			[System.Runtime.CompilerServices.SpecialName]
			internal DrawingObject.ComboBoxKind ValueKind()
			{
				return this.valueKind;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal void ValueKind(DrawingObject.ComboBoxKind kind)
			{
				this.valueKind = kind;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal string[] Items()
			{
				return this.items;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal void Items(string[] items)
			{
				this.items = items;
				this.itemCount = (items != null ? items.Length : 0);
				// selectedItem is one-based, so it may equal itemCount; only larger values reset
				// it to 0.
				if (this.selectedItem > this.itemCount)
					this.selectedItem = 0;
				this.selectedFlags = null;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal BondFunctions.NumericResult[] Formats()
			{
				return this.formats;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal void Formats(BondFunctions.NumericResult[] formats)
			{
				this.formats = formats;
			}

			internal int ClampIndex(int index)
			{
				// Negative gives -1 (no selection) and too large gives the last index; with 0
				// items every non-negative index gives -1.
				if (index < 0)
					return -1;
				if (index >= this.itemCount)
					return this.itemCount - 1;
				return index;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal int SelectedIndex()
			{
				// Converts the one-based selectedItem: 3 with 5 items gives 2, 0 gives -1, and a
				// stored value beyond itemCount is capped at the last item.
				if (this.items == null)
					return -1;
				return System.Math.Min(this.itemCount, this.selectedItem) - 1;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal void SelectedIndex(int index)
			{
				// Stores index + 1, so -1 clears the selection; valid input runs from -1 to
				// itemCount - 1.
				index++;
				if (index >= 0 && index <= this.itemCount)
					this.selectedItem = (ushort)index;
				else
					throw new System.ArgumentOutOfRangeException("Invalid Value.");
			}

			internal void Add(string item)
			{
				// Appending is inserting at itemCount, so the same null check and growth rules
				// apply.
				this.Insert(item, this.itemCount);
			}

			internal void Insert(string item, int index)
			{
				if (item == null)
					throw new System.ArgumentNullException("Invalid item.");

				var items = this.items;
				if (index >= 0 && index <= this.itemCount)
				{
					if (items == null || this.itemCount == items.Length)
					{
						// A full array grows to (itemCount + 3) * 3 / 2, e.g. 4 items grow to 10
						// slots and an empty list to 4, with the items copied around the gap in
						// one pass.
						var new_x = new string[(this.itemCount + 3) * 3 / 2];
						if (index != 0)
							ArrayHelper.CopyArray(items, new_x, index);
						if (index < this.itemCount)
							ArrayHelper.CopyArrayRange(items, index, new_x, index + 1, this.itemCount - index);
						this.items = items = new_x;
					}
					else if (index < this.itemCount)
						ArrayHelper.CopyArrayRange(items, index, items, index + 1, this.itemCount - index);
					items[index] = item;
					this.itemCount++;
				}
				else
					throw new System.ArgumentOutOfRangeException("Invalid item index.");
			}

			internal void Clear()
			{
				// Nulls entries from the end down to 0 and clears selection and flags; the array
				// keeps its length.
				for (; this.itemCount != 0; this.items[--this.itemCount] = null) ;
				this.selectedItem = ushort.MinValue;
				this.selectedFlags = null;
			}

			public void RemoveRange(int index, int count)
			{
				var items = this.items;
				int length = this.itemCount;
				// With 5 items, index 1 and count 2, items 3 and 4 move to 1 and 2, slots 3 and 4
				// are nulled, and itemCount becomes 3.
				if (index >= 0 && count >= 1 && index + count <= length)
				{
					if (index + count < length)
						ArrayHelper.CopyArrayRange(items, index + count, items, index, length - (index + count));
					for (; count-- != 0; items[--length] = null) ;
					this.itemCount = length;
					if (this.selectedItem > this.itemCount)
						this.selectedItem = 0;
					this.selectedFlags = null;
				}
				else
					throw new System.ArgumentOutOfRangeException("Invalid item index or count.");
			}


			internal override void Release()
			{
				// Only the fill-range formula needs freeing; items are plain strings.
				this.itemsFormula.Release(this.worksheet.fly());
			}

			internal override DrawingObject.ControlRecord CloneFor(BondFunctions.RangeShiftVisitor context, Worksheet2 sheet)
			{
				// The selection state and value kind carry over, and the constructor copies the
				// item and flag arrays.
				return new DrawingObject.ControlRecord.ListRecord(sheet, this.itemsFormula.Clone(context, sheet), this.dropLines, this.itemCount, this.selectedItem, this.items, this.selectionMode, this.selectedFlags, this.valueKind);
			}

			internal override void Rebind(BondFunctions.NodeVisitor binder)
			{
				this.itemsFormula.Rebind(binder, this.worksheet);
			}

			internal BondFunctions.Operand Evaluate()
			{
				if (this.itemsFormula.formula != null)
					return this.worksheet.fly().ResolveOperand(this.worksheet, this.itemsFormula.formula, 0, 0, false);
				return null;
			}

			/// <summary>
			/// Cache the items from the specified data source.
			/// </summary>
			internal void RefreshItems(DrawingObject owner)
			{
				// Without a formula the cached items are kept, and a missing array becomes an
				// empty one.
				if (this.itemsFormula.formula == null)
				{
					if (this.items == null)
					{
						this.items = new string[0];
						this.itemCount = 0;
					}
					return;
				}
				var count = 0;
				var column_count = 0;
				BondFunctions.Operand value = null;
				BondFunctions.NumericResult src = null;

				var engine = this.worksheet.flm;
				var decoder = engine.calcEngine;
				if (this.itemsFormula.formula != null)
				{
					value = decoder.ResolveOperand(this.worksheet, this.itemsFormula.formula, 0, 0, false);
					// Only the first column of the resolved range is read; count is its row count.
					value.GetSize(ref count, ref column_count);
					src = new BondFunctions.NumericResult(false);
				}

				// Recreate the list of items.
				if (this.items == null || this.items.Length != count)
					this.items = new string[count];
				var locale = engine.GetLocale();
				for (var row = 0; row < count; row++)
				{
					value.GetItem(ref decoder.Context.evalContext, row, 0, src);
					var result = "";
					// Text is kept as it is, numbers are formatted with the engine's locale, and
					// error results go through the locale's ᜀ.
					if (src.IsText())
						result = src.text.ToString();
					else
					{
						engine.refBuffer.ᜅ(0);
						src.FormatTo(ref locale, ref engine.refBuffer);
						if (!src.IsError())
							result = engine.refBuffer.ToString();
						else
							result = engine.GetLocale().ᜀ(src.Error());
					}
					this.items[row] = result;
				}
				this.itemCount = count;
				// The selection and per-item flags are dropped when they no longer fit the new
				// count.
				if (this.selectedItem > count)
					this.selectedItem = 0;
				if (this.selectedFlags != null && this.selectedFlags.Length != count)
					this.selectedFlags = null;
			}

			internal string[] GetItemsArray()
			{
				if (this.itemCount != this.items.Length)
				{
					// The stored array itself is resized to itemCount, so callers get the live
					// array, and a later Insert grows it again.
					System.Array.Resize<string>(ref this.items, this.itemCount);
				}
				return this.items;
			}

			internal void SetItemsFormula(BondFunctions.Expression formula)
			{
				// Frees the previous formula unless the same instance is assigned; the cached
				// items change only at the next RefreshItems.
				this.itemsFormula.Assign(formula, this.worksheet.fly());
			}

			internal override bool Write(RecordWriter writer, DrawingObject owner)
			{
				var source_formula = this.itemsFormula;
				var items = this.items;

				writer.WriteUInt16((int)this.RecordKind());
				// The length field is derived from writer.RecordLength rather than from the bytes
				// written below.
				writer.WriteUInt16(0x2020 - writer.RecordLength() - 2);
				if (!owner.IsInternal())
				{
					new ControlRecord.FormulaRef.FormulaSlotField(writer, source_formula).Write(writer);
					writer.WriteUInt16(this.itemCount);
					// With selection mode None, the stored one-based selection capped at itemCount
					// is written; other modes write 0 and carry the selection in the flag bytes.
					writer.WriteUInt16((this.selectionMode == ListSelectionMode.None ? System.Math.Min((int)this.selectedItem, this.itemCount) : 0));
					// Item strings are saved only for lists without a fill-range formula;
					// formula-driven lists are rebuilt by RefreshItems.
					bool write_items = source_formula.formula == null && this.itemCount != 0;

					BitFlags bitter = default(BitFlags);
					bitter.ᜀ(false);
					bitter.ᜀ(write_items);
					bitter.ᜀ(false);
					bitter.ᜀ(this.displayFlag);
					bitter.ᜀ((uint)this.selectionMode, 2);
					bitter.ᜇ(2);
					// The eight bits the reader takes as valueKind are written as 0 on this path.
					bitter.ᜀ(0x0, 8);

					writer.WriteUInt16((int)BitFlags.ᜁ(bitter));
					writer.WriteUInt16(0);// Unused
					if (owner.ObjectType() == ObjType.ComboBox)
					{
						writer.WriteZeros(2);
						writer.WriteUInt16(this.dropLines);
						writer.WriteUInt16(0);
						writer.textBuffer.ᜇ();
						if ((writer.WriteString(ref writer.textBuffer) & 1) != 0)
							writer.WriteZeros(1);
					}
					if (write_items)
					{
						for (var i = 0; i < this.itemCount; i++)
						{
							writer.textBuffer.ᜅ(items[i]);
							writer.WriteString(ref writer.textBuffer);
						}
					}
					if (this.selectionMode != ListSelectionMode.None)
					{
						if (this.selectedFlags != null && this.selectedFlags.Length == this.itemCount)
						{
							for (var i = 0; i < this.itemCount; i++)
								writer.WriteByte(this.selectedFlags[i]);
						}
						else
						{
							// Without flags of matching length, one flag is derived from
							// selectedItem, e.g. selectedItem 3 marks item 2.
							for (var i = 0; i < this.itemCount; i++)
								writer.WriteByte((i == this.selectedItem - 1 ? 1 : 0));
						}
					}
				}
				else
				{
					// Internal lists write a fixed layout instead of items. The Range kind's
					// fields depend on whether the sheet's filter column at the shape's left
					// anchor column is On, and other kinds use fixed values.
					int str_data;
					int item_count;
					int tail;
					if (this.valueKind == DrawingObject.ComboBoxKind.Range)
					{
						int anchor = owner.shape.GetClientAnchor().FromColumn();
						Worksheet2.AutoFilterState.FilterColumn options = this.worksheet.GetFilterColumn(anchor);
						str_data = 4;
						item_count = 2;
						if (options.On)
							item_count |= 8;
						tail = 0;
					}
					else
					{
						str_data = 1;
						item_count = 2;
						tail = 80;
					}

					writer.WriteUInt16(0);
					writer.WriteUInt16(0);
					writer.WriteUInt16(str_data);
					int flags = 0;
					flags |= 0x0001;
					writer.WriteByte(flags);
					writer.WriteByte((byte)this.valueKind);
					writer.WriteUInt16(0);
					writer.WriteUInt16(item_count);
					writer.WriteUInt16(8);
					writer.WriteUInt16(tail);
					writer.textBuffer.ᜇ();
					if ((writer.WriteString(ref writer.textBuffer) & 1) != 0)
						writer.WriteZeros(1);
				}
				// Returning true ends WriteTo's record loop, so no End subrecord follows a list.
				return true;
			}

			private ListRecord(Worksheet2 sheet) : base(DrawingObject.RecordKind.ListItems)
			{
				this.worksheet = sheet;
			}

			internal enum ListSelectionMode : int
			{
				None = 0,
				Single = 1,
				Multiple = 2,
			}
		}
	}

	/// <summary>
	/// Object type codes saved as the first word of the Shape subrecord.
	/// </summary>
	internal enum ObjType : int
	{
		Group = 0x00, Line = 0x01, Rectangle = 0x02, Oval = 0x03, Arc = 0x04, Chart = 0x05,
		Text = 0x06,
		Button = 0x07,
		Picture = 0x08, Polygon = 0x09,
		CheckBox = 0x0b, OptionButton = 0x0c, EditBox = 0x0d, Label = 0x0e,
		DialogBox = 0x0f,
		Spinner = 0x10, ScrollBar = 0x11, ListBox = 0x12, GroupBox = 0x13, ComboBox = 0x14,
		Comment = 0x19,
		MSODrawing = 0x1E
	}

	[System.Flags]
	internal enum ObjectOptionType : ushort
	{
		Locked = 1,
		Hidden = 16,
		Internal = 256,
		Sealed = 8192,
		Printed = 16384,
		/// <summary>
		/// The names of the file format's object flags for 16, 8192 and 16384: printed, fill and
		/// line drawn automatically.
		/// </summary>
		Print = Hidden,
		AutoFill = Sealed,
		AutoLine = Printed,
		ProtectedFlags = 24593,
		HiddenLocked = 16401,
	}

	/// <summary>
	/// Values kept in the list record's eight-bit valueKind field; Binding reports them for
	/// internal objects.
	/// </summary>
	internal enum ComboBoxKind : int
	{
		Empty = 0,
		Number = 1,
		Range = 3,
		Reference = 5,
		Text2 = 6,
		/// <summary>
		/// The drop-down kinds the sheet draws itself: a filter's (3) and a list validation's (6).
		/// </summary>
		AutoFilter = Range,
		DataValidation = Text2,
		/// <summary>
		/// The filter's drop-down, whose anchor the xls writer saves with fixed flags.
		/// </summary>
		ᜂ = AutoFilter,
		Error = 7,
		Boolean = 9,
	}

	/// <summary>
	/// Subrecord kind codes, written as the first word of each subrecord; End (0) closes the
	/// object.
	/// </summary>
	internal enum RecordKind : int
	{
		End = 0,
		Anchor = 4,
		Placement = 5,
		Macro = 6,
		PrintObject = 7,
		Protection = 8,
		Padding = 9,
		Fill = 10,
		LineFormat = 11,
		ListRange = 12,
		Note = 13,
		ValueLink = 14,
		Mirror = 15,
		Reference = 16,
		Frame = 17,
		CheckState = 18,
		ListItems = 19,
		CellLink = 20,
		Shape = 21,
	}
}
