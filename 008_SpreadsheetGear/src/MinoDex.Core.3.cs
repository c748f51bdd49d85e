/*
 * Models a worksheet drawing object and its form-control state as an ordered list of typed
 * subrecords, which are read from and written to a binary object record. A CommonData header holds
 * the type, id and option flags. Control-specific records hold scroll values, check state, list
 * items and the formulas that link a control to a cell or a source range. Reading a value can
 * first pull the linked cell and source range through the calculation engine (RefreshFromSheet and
 * ApplyToSheet), and changing a value can push it back into the linked cell (WriteValue and
 * WriteToSheet). A list record, when present, is kept last because both the reader and the writer
 * stop after it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

/// <summary>
/// Each instance is bound to one shape and that shape's worksheet, both fixed at construction. The
/// object id is reserved on the worksheet when it is assigned, whether by the type constructor, by
/// a CommonData subrecord or by Clone.
/// </summary>
internal class DrawingObject
{
    /// <summary>
    /// Values are written as the object type in the CommonData header and read back by casting, so
    /// a stored number outside these names still round-trips as an unnamed enum value.
    /// </summary>
    internal enum ObjType
    {
        Group = 0,
        Line = 1,
        Rectangle = 2,
        Oval = 3,
        Arc = 4,
        Chart = 5,
        Text = 6,
        Button = 7,
        Picture = 8,
        Polygon = 9,
        CheckBox = 11,
        OptionButton = 12,
        EditBox = 13,
        Label = 14,
        DialogBox = 15,
        Spinner = 16,
        ScrollBar = 17,
        ListBox = 18,
        GroupBox = 19,
        ComboBox = 20,
        Comment = 25,
        MSODrawing = 30,
    }

    /// <summary>
    /// Bit flags stored as the third word of CommonData. Defaults combines to 24593 and
    /// DefaultsNoFill to 16401. Internal (256) switches ListRecord and FormulaRecord to their
    /// internal write paths.
    /// </summary>
    [Flags]
    internal enum ObjectOptions : ushort
    {
        Locked = 1,
        Selectable = 16,
        Internal = 256,
        AutoFill = 8192,
        AutoLine = 16384,
        Defaults = Locked | Selectable | AutoFill | AutoLine,
        DefaultsNoFill = Locked | Selectable | AutoLine,
    };

    /// <summary>
    /// Subrecord type codes. Each subrecord in the object record starts with one of these as a
    /// 16-bit word, followed by a 16-bit length. End (0) terminates the list when it is read.
    /// </summary>
    internal enum RecordType
    {
        End = 0x00,
        Macro = 0x04,
        Button = 0x05,
        GroupMarker = 0x06,
        ClipboardFormat = 0x07,
        PictureOptions = 0x08,
        PictureFormula = 0x09,
        CheckBox = 0x0a,
        RadioButton = 0x0b,
        ScrollBar = 0x0c,
        Note = 0x0d,
        ScrollBarFormula = 0x0e,
        GroupBoxData = 0x0f,
        EditBoxData = 0x10,
        RadioButtonData = 0x11,
        CheckBoxData = 0x12,
        ListBoxData = 0x13,
        CheckBoxFormula = 0x14,
        CommonData = 0x15,
    }

    /// <summary>
    /// Kind byte of a list record. When read, AutoFilterDropDown and ValidationDropDown shapes are
    /// attached to the sheet's filter or validation, Normal is left alone, and any other value
    /// unregisters the shape.
    /// </summary>
    internal enum ShapeKind
    {
        Normal = 0x00,
        Kind1 = 0x01,
        AutoFilterDropDown = 0x03,
        Kind5 = 0x05,
        ValidationDropDown = 0x06,
        Kind7 = 0x07,
        Kind9 = 0x09,
    }

    /// <summary>
    /// Indexed by check state: 0 writes false, 1 writes true and 2 writes the #N/A error to the
    /// linked cell. WriteToSheet maps every other state to index 2.
    /// </summary>
    private static object[] kCheckStateObjects =
        new object[3] { false, true, SpreadsheetGear.ValueError.NA };

    private ObjectOptions _shapeFlags;
    private int _objId;
    /// <summary>
    /// Raw trailing bytes, written after the subrecords in place of the End record when non-null,
    /// and deep-copied by Clone.
    /// </summary>
    private byte[] _printData;
    private RecordType _printType;
    /// <summary>
    /// Subrecords in file order. Order matters: FindRecord returns the first match of a kind, and
    /// WriteRecords stops after the first record whose Write returns true.
    /// </summary>
    private List<ControlRecord> _objFieldList;
    private ObjType _type;
    private DrawingShapes.ShapeImpl _shape;
    private Worksheet2 _worksheet;
    /// <summary>
    /// Calculation generation at the last refresh from the sheet. A value of -1 marks a refresh
    /// made while the engine was enabled with a nonzero calculation state. A value of 0, set by
    /// ResetAnchor and ResetRecalcFlag, makes the next RefreshFromSheet reapply unless Generation()
    /// is also 0.
    /// </summary>
    private int _recalcStamp;
    /// <summary>
    /// Set around UpdateInternalShape, so a nested ApplyToSheet on the same object skips the update
    /// instead of recursing.
    /// </summary>
    private bool _refreshing;

    /// <summary>
    /// Builds a new object of the given type, reserves objId on the shape's worksheet, and adds the
    /// default subrecords for that type.
    /// </summary>
    internal DrawingObject(DrawingShapes.ShapeImpl shape, ObjType type, int objId, ObjectOptions options)
        : this(shape)
    {
        _type = type;
        _objId = objId;
        shape.Worksheet.ReserveObjectId(objId);
        _shapeFlags = options;
        ApplyDefaultRecords();
    }

    /// <summary>
    /// Shared base: binds the shape and worksheet and starts with an empty subrecord list. The
    /// other constructors and Clone fill in type, id and flags themselves.
    /// </summary>
    private DrawingObject(DrawingShapes.ShapeImpl shape)
    {
        _shape = shape;
        _worksheet = shape.Worksheet;
        _objFieldList = new List<ControlRecord>();
    }

    /// <summary>
    /// Parses subrecords until the reader runs out of bytes, meets End, or reads the list record,
    /// which is always treated as the last one.
    /// </summary>
    internal DrawingObject(RecordWriter reader, DrawingShapes.ShapeImpl shape)
        : this(shape)
    {
        while (reader.Remaining() > 0)
        {
            // Each subrecord is a 16-bit type and a 16-bit length. The CommonData, PictureFormula
            // and default branches consume exactly length bytes, so the next header lines up.
            RecordType recordType = (RecordType)reader.ReadUInt16();
            int length = reader.ReadUInt16();
            switch (recordType)
            {
                case RecordType.CommonData:
                    _type = (ObjType)reader.ReadUInt16();
                    _objId = reader.ReadUInt16();
                    reader.Worksheet().ReserveObjectId(_objId);
                    _shapeFlags = (ObjectOptions)reader.ReadUInt16();
                    // Six bytes were read for type, id and flags. The rest is skipped; for the
                    // 18-byte headers written by WriteRecords, that is 12 bytes.
                    reader.Skip(length - 6);
                    break;
                case RecordType.End:
                    return;
                case RecordType.PictureFormula:
                    // A picture formula is not kept: the shape is unregistered and the bytes are
                    // dropped, so the formula is not written back.
                    shape.Unregister();
                    reader.Skip(length);
                    break;
                case RecordType.Macro:
                case RecordType.ScrollBarFormula:
                case RecordType.CheckBoxFormula:
                    // These three types carry a formula, which FormulaRecord parses against the
                    // reader's worksheet.
                    _objFieldList.Add(new ControlRecord.FormulaRecord(recordType, length, reader));
                    break;
                case RecordType.ListBoxData:
                    // ListRecord parses its own variable layout without using length, and parsing
                    // ends right after it.
                    _objFieldList.Add(new ControlRecord.ListRecord(length, reader, this));
                    return;
                default:
                    // Any other type is kept as raw bytes and written back unchanged by
                    // ControlRecord.Write.
                    byte[] data = reader.ReadBytes(length);
                    _objFieldList.Add(new ControlRecord(recordType, data));
                    break;
            }
        }
    }

    /// <summary>
    /// Adds the subrecords a new control of the current type starts with; other types get none.
    /// Byte offsets follow ControlRecord's little-endian accessors: State at 0, Current at 4, Lower
    /// at 6, Upper at 8, Page at 10 and Step at 12.
    /// </summary>
    internal void ApplyDefaultRecords()
    {
        byte[] data;
        switch (_type)
        {
            case ObjType.CheckBox:
                data = new byte[12];
                // A 12-byte CheckBox record with byte 10 set. Its State at offset 0 starts at 0,
                // which WriteToSheet writes as false.
                data[10] = 1;
                _objFieldList.Add(new ControlRecord(RecordType.CheckBox, data));
                // CheckBoxData also starts with State 0, the value ReadValue returns for a new
                // check box.
                data = new byte[8];
                data[6] = 1;
                _objFieldList.Add(new ControlRecord(RecordType.CheckBoxData, data));
                break;
            case ObjType.ListBox:
            case ObjType.ComboBox:
                // Scroll settings for a list: through the accessors, Upper reads 100, Page 1 and
                // Step 10. Bytes 16 and 18 have no accessor in ControlRecord.
                data = new byte[20];
                data[8] = 100;
                data[10] = 1;
                data[12] = 10;
                data[16] = 16;
                data[18] = 1;
                _objFieldList.Add(new ControlRecord(RecordType.ScrollBar, data));
                // An empty list record with no source formula, 8 drop-down lines, no items and
                // selection 0, which means nothing is selected.
                _objFieldList.Add(new ControlRecord.ListRecord(_worksheet, default(ControlRecord.CellFormula), 8, 0, 0, null));
                break;
            case ObjType.ScrollBar:
                // A scroll bar starts with Lower 0, Upper 100, Page 1, Step 10 and Current 0. Byte
                // 14 has no accessor.
                data = new byte[20];
                data[8] = 100;
                data[10] = 1;
                data[12] = 10;
                data[14] = 1;
                data[16] = 20;
                data[18] = 1;
                _objFieldList.Add(new ControlRecord(RecordType.ScrollBar, data));
                break;
            case ObjType.Spinner:
                data = new byte[20];
                // Bytes 8 and 9 form Upper as 48 + 117 * 256 = 30000. Lower and Current stay 0,
                // Page is 1 and Step is 10.
                data[8] = 48;
                data[9] = 117;
                data[10] = 1;
                data[12] = 10;
                data[16] = 20;
                data[18] = 1;
                _objFieldList.Add(new ControlRecord(RecordType.ScrollBar, data));
                break;
            case ObjType.Comment:
                data = new byte[22];
                data[18] = 1;
                _objFieldList.Add(new ControlRecord(RecordType.Note, data));
                break;
        }
    }

    /// <summary>
    /// Returns the list record's drop-down line count. Only a combo box allows it, and a missing
    /// list record also throws through GetListRecord.
    /// </summary>
    internal int DropDownWidth()
    {
        if (_type != ObjType.ComboBox)
            RaiseInvalidOperation();
        return GetListRecord().DropDownLines();
    }

    /// <summary>
    /// Range checking (0 to 65535) happens in ListRecord.DropDownLines.
    /// </summary>
    internal void DropDownWidth(int value)
    {
        if (_type != ObjType.ComboBox)
            RaiseInvalidOperation();
        GetListRecord().DropDownLines(value);
    }

    /// <summary>
    /// Refreshes items and value from the sheet first, then returns the items trimmed to the item
    /// count. TrimmedItems also replaces the stored array with the trimmed copy.
    /// </summary>
    internal string[] ListItems()
    {
        RefreshFromSheet(true, true);
        return GetListRecord().TrimmedItems();
    }

    /// <summary>
    /// Returns the ScrollBar record's Upper field (offset 8) for spinners and scroll bars. Any
    /// other type, or a missing record, throws through RaiseInvalidOperation, so the trailing
    /// return is never reached.
    /// </summary>
    internal double Value()
    {
        if (_type == ObjType.Spinner || _type == ObjType.ScrollBar)
        {
            ControlRecord record = FindRecord(RecordType.ScrollBar);
            if (record != null)
                return record.Upper();
        }
        RaiseInvalidOperation();
        return 0d;
    }

    /// <summary>
    /// Writes through Upper, which also pulls Lower and Current down when they exceed the new
    /// value. A negative, fractional or over-65535 value throws from WriteUInt16At.
    /// </summary>
    internal void Value(double value)
    {
        if (_type == ObjType.Spinner || _type == ObjType.ScrollBar)
        {
            ControlRecord record = FindRecord(RecordType.ScrollBar);
            if (record != null)
            {
                record.Upper(value);
                return;
            }
        }
        RaiseInvalidOperation();
    }

    /// <summary>
    /// Returns the Lower field at offset 6 of the ScrollBar record.
    /// </summary>
    internal double Minimum()
    {
        if (_type == ObjType.Spinner || _type == ObjType.ScrollBar)
        {
            ControlRecord record = FindRecord(RecordType.ScrollBar);
            if (record != null)
                return record.Lower();
        }
        RaiseInvalidOperation();
        return 0d;
    }

    /// <summary>
    /// Writes through Lower, which raises Upper and Current when they fall below the new value.
    /// </summary>
    internal void Minimum(double value)
    {
        if (_type == ObjType.Spinner || _type == ObjType.ScrollBar)
        {
            ControlRecord record = FindRecord(RecordType.ScrollBar);
            if (record != null)
            {
                record.Lower(value);
                return;
            }
        }
        RaiseInvalidOperation();
    }

    /// <summary>
    /// Only scroll bars qualify here, not spinners. Returns the Step field at offset 12.
    /// </summary>
    internal double Maximum()
    {
        if (_type == ObjType.ScrollBar)
        {
            ControlRecord record = FindRecord(RecordType.ScrollBar);
            if (record != null)
                return record.Step();
        }
        RaiseInvalidOperation();
        return 0d;
    }

    /// <summary>
    /// Writes Step directly, with no adjustment of the other fields.
    /// </summary>
    internal void Maximum(double value)
    {
        if (_type == ObjType.ScrollBar)
        {
            ControlRecord record = FindRecord(RecordType.ScrollBar);
            if (record != null)
            {
                record.Step(value);
                return;
            }
        }
        RaiseInvalidOperation();
    }

    /// <summary>
    /// Returns the Page field at offset 10 for spinners and scroll bars.
    /// </summary>
    internal double Increment()
    {
        if (_type == ObjType.Spinner || _type == ObjType.ScrollBar)
        {
            ControlRecord record = FindRecord(RecordType.ScrollBar);
            if (record != null)
                return record.Page();
        }
        RaiseInvalidOperation();
        return 0d;
    }

    /// <summary>
    /// Writes Page directly; no other field changes.
    /// </summary>
    internal void Increment(double value)
    {
        if (_type == ObjType.Spinner || _type == ObjType.ScrollBar)
        {
            ControlRecord record = FindRecord(RecordType.ScrollBar);
            if (record != null)
            {
                record.Page(value);
                return;
            }
        }
        RaiseInvalidOperation();
    }

    /// <summary>
    /// The list-editing methods delegate to the list record and throw InvalidOperationException
    /// when the object has none, whatever its type.
    /// </summary>
    internal void AddItem(string item)
    {
        GetListRecord().AddItem(item);
    }

    internal void InsertItem(string item, int index)
    {
        GetListRecord().InsertItem(item, index);
    }

    internal void ClearItems()
    {
        GetListRecord().Clear();
    }

    /// <summary>
    /// Removes count items starting at index. ListRecord.RemoveItems holds the range rule and the
    /// selection reset.
    /// </summary>
    public void RemoveItems(int index, int count)
    {
        GetListRecord().RemoveItems(index, count);
    }

    /// <summary>
    /// Returns the control's value as a double: the check state, the zero-based selected index (-1
    /// for none), or the scroll position. With refresh true, the linked cell (and, for lists, the
    /// item source) is first pulled in through RefreshFromSheet. A missing record leaves the result
    /// 0, and unsupported types throw.
    /// </summary>
    internal double ReadValue(bool refresh)
    {
        double value = 0d;
        switch (_type)
        {
            case ObjType.CheckBox:
                {
                    if (refresh)
                        RefreshFromSheet(false, true);
                    ControlRecord record = FindRecord(RecordType.CheckBoxData);
                    if (record != null)
                        value = record.State();
                    break;
                }
            case ObjType.ListBox:
            case ObjType.ComboBox:
                if (refresh)
                    RefreshFromSheet(true, true);
                value = GetListRecord().SelectedIndex();
                break;
            case ObjType.Spinner:
            case ObjType.ScrollBar:
                {
                    if (refresh)
                        RefreshFromSheet(false, true);
                    ControlRecord record = FindRecord(RecordType.ScrollBar);
                    if (record != null)
                        value = record.Current();
                    break;
                }
            default:
                RaiseInvalidOperation();
                break;
        }
        return value;
    }

    /// <summary>
    /// Throws for anything but list and combo boxes, then refreshes and truncates ReadValue's
    /// result to an int.
    /// </summary>
    internal int ValueAsInt()
    {
        switch (_type)
        {
            case ObjType.ListBox:
            case ObjType.ComboBox:
                break;
            default:
                RaiseInvalidOperation();
                break;
        }
        return (int)ReadValue(true);
    }

    /// <summary>
    /// Sets the zero-based selection and pushes it to the linked cell, which is WriteValue with
    /// writeToSheet true.
    /// </summary>
    internal void ValueAsInt(int value)
    {
        if (_type == ObjType.ListBox || _type == ObjType.ComboBox)
        {
            WriteValue(value, true);
            return;
        }
        RaiseInvalidOperation();
    }

    /// <summary>
    /// Stores a new value and, when it changed and writeToSheet is true, writes it to the linked
    /// cell. Values coming from the sheet (writeToSheet false) are clamped into range first. Caller
    /// values are not clamped, so out-of-range ones throw inside the try, the empty catch drops
    /// them, and the control is left unchanged.
    /// </summary>
    internal void WriteValue(double value, bool writeToSheet)
    {
        bool changed = false;
        try
        {
            // Fractions are floored first, so 2.7 becomes 2 and -0.5 becomes -1.
            value = Math.Floor(value);
            switch (_type)
            {
                case ObjType.CheckBox:
                    {
                        ControlRecord record = FindRecord(RecordType.CheckBoxData);
                        // Both check box records hold the state. The CheckBox record is updated
                        // only after CheckBoxData accepts the value.
                        if (record != null && record.State() != value)
                        {
                            record.State(value);
                            changed = true;
                            record = FindRecord(RecordType.CheckBox);
                            if (record != null)
                                record.State(value);
                        }
                        break;
                    }
                case ObjType.ListBox:
                case ObjType.ComboBox:
                    {
                        ControlRecord.ListRecord list = GetListRecord();
                        // Items are reloaded from the source range, but the value is not, so the
                        // comparison below uses the current item count without reading the linked
                        // cell back.
                        RefreshFromSheet(true, false);
                        if (list.SelectedIndex() != value)
                        {
                            int index = (int)value;
                            // Clamping maps a sheet value past either end to -1 or the last index.
                            // For example, with 5 items, 9 becomes 4.
                            if (!writeToSheet)
                                index = list.ClampIndex(index);
                            list.SetSelectedIndex(index);
                            changed = true;
                        }
                        break;
                    }
                case ObjType.Spinner:
                case ObjType.ScrollBar:
                    {
                        ControlRecord record = FindRecord(RecordType.ScrollBar);
                        if (record != null && record.Current() != value)
                        {
                            if (!writeToSheet)
                                value = record.Clamp(value);
                            record.Current(value);
                            changed = true;
                        }
                        break;
                    }
                // Group boxes accept the call but store nothing.
                case ObjType.GroupBox:
                    break;
            }
        }
        catch
        {
        }
        // The cell write happens outside the try, so its exceptions reach the caller.
        if (changed && writeToSheet)
            WriteToSheet();
    }

    /// <summary>
    /// Pulls items and/or the value from the sheet unless this object already refreshed at the
    /// engine's current generation. After applying, the stamp becomes the consumed generation when
    /// the engine is disabled or its calculation state is 0, and -1 otherwise. A stamp of -1 blocks
    /// further refreshes until the engine is disabled or its state returns to 0.
    /// </summary>
    internal void RefreshFromSheet(bool refreshItems, bool refreshValue)
    {
        CalculationEngine engine = _worksheet.Ranges();
        if (engine.Generation() != _recalcStamp)
        {
            if (!engine.IsEnabled() || engine.Book.CalculationState() == 0 || _recalcStamp != -1)
            {
                ApplyToSheet(refreshItems, refreshValue);
                _recalcStamp = -1;
                if (!engine.IsEnabled() || engine.Book.CalculationState() == 0)
                    _recalcStamp = engine.ConsumeGeneration();
            }
        }
    }

    /// <summary>
    /// Sets the stamp to 0, so the next RefreshFromSheet reapplies unless the engine generation is
    /// itself 0.
    /// </summary>
    internal void ResetAnchor()
    {
        _recalcStamp = 0;
    }

    /// <summary>
    /// Copies the control's current value into its linked cell. It does nothing when
    /// TryGetLinkedCell finds no cell or when the type has no cell form.
    /// </summary>
    internal void WriteToSheet()
    {
        Worksheet2 sheet;
        int row, column;
        if (!TryGetLinkedCell(out sheet, out row, out column))
            return;
        // Reads without a refresh, so the value just stored is what gets written, not one re-read
        // from the cell.
        int value = (int)ReadValue(false);
        object cellValue = null;
        switch (_type)
        {
            case ObjType.CheckBox:
                // Out-of-range states fall to #N/A; for example, state 5 writes the error value.
                if (value < 0 || value > 2)
                    value = 2;
                cellValue = kCheckStateObjects[value];
                break;
            case ObjType.ListBox:
            case ObjType.ComboBox:
                {
                    if (!HasInternalShape())
                    {
                        // Non-internal lists write a one-based index: index 0 writes 1, and no
                        // selection (-1) writes 0.
                        cellValue = value + 1;
                        break;
                    }
                    // Internal lists write the selected item itself. ListItems refreshes first,
                    // and an index outside the items leaves cellValue null, so nothing is written.
                    string[] items = ListItems();
                    if (items == null || value < 0 || value >= items.Length)
                        break;
                    if (HasInternalShape())
                    {
                        // A non-null item object for the index is written in preference to the
                        // item's text.
                        BondFunctions.NumericResult[] objects = ListItemObjects();
                        if (objects != null)
                        {
                            BondFunctions.NumericResult item = objects[value];
                            cellValue = item;
                            if (item != null)
                                break;
                        }
                    }
                    cellValue = items[value];
                    break;
                }
            case ObjType.Spinner:
            case ObjType.ScrollBar:
                cellValue = value;
                break;
            default:
                return;
        }
        if (cellValue != null)
        {
            // cellValue can be null here only from the internal-list branch.
            SpreadsheetGear.IRange cell = sheet.Cells[row, column];
            object current = cell.Value;
            // The cell is assigned only when its current value differs from cellValue, as judged
            // by Equals.
            if (current == null || !current.Equals(cellValue))
            {
                try
                {
                    cell.Value = cellValue;
                }
                catch
                {
                    // When the assignment fails, the cell's value is read back into the control
                    // and the shape's layer is set to Layer7 before rethrowing.
                    ApplyToSheet(false, true);
                    _shape.SetShapeLayer(LayerKind.Layer7);
                    throw;
                }
            }
        }
    }

    /// <summary>
    /// Lists the types treated as having a value record. Group and shapes such as Picture or
    /// Comment return false.
    /// </summary>
    internal bool HasValueRecord()
    {
        switch (_type)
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
            default:
                return false;
        }
    }

    /// <summary>
    /// Applies sheet state to the control. With refreshItems, list and combo boxes reload their
    /// items: internal shapes through the worksheet's internal-shape update, others from the source
    /// range. With refreshValue, the linked formula is evaluated and turned into a control value,
    /// which WriteValue stores without writing back. int.MinValue marks that no usable value was
    /// found.
    /// </summary>
    internal void ApplyToSheet(bool refreshItems, bool refreshValue)
    {
        if (refreshItems)
        {
            if (_type == ObjType.ListBox || _type == ObjType.ComboBox)
            {
                if (HasInternalShape())
                {
                    if (!_refreshing)
                    {
                        // The flag makes any nested ApplyToSheet call on this object during
                        // UpdateInternalShape skip the update instead of recursing.
                        _refreshing = true;
                        GetWorksheet().UpdateInternalShape(_shape);
                        _refreshing = false;
                    }
                }
                else
                    GetListRecord().RefreshItems(this);
            }
        }
        if (refreshValue)
        {
            BondFunctions.Operand operand = GetLinkedRangeForWrite();
            if (operand != null)
            {
                CalculationEngine engine = _worksheet.Ranges();
                // The operand is calculated in the engine's shared evaluation context before its
                // value or text is read.
                operand.Calculate(ref engine.Context.evalContext);
                double value = int.MinValue;
                if (HasInternalShape())
                {
                    // Internal shapes default to -1 (no selection) when nothing matches.
                    value = -1d;
                    if (_type == ObjType.ComboBox)
                    {
                        // The cell's text is used directly when the operand is text; otherwise it
                        // is formatted into a fresh buffer.
                        CharBuffer text;
                        if (operand.IsText())
                            text = operand.text;
                        else
                        {
                            text = new CharBuffer(0);
                            operand.GetText(ref engine.Context.evalContext, ref text);
                        }
                        string[] items = ListItemsArray();
                        if (items != null)
                        {
                            BondFunctions.NumericResult[] objects = ListItemObjects();
                            for (int i = 0; i < items.Length; i++)
                            {
                                // An item matches when its stored value object compares equal to
                                // the cell, or its text equals the cell's text, and the first
                                // match wins. For example, items A, B, C with cell text B give
                                // index 1.
                                if (objects != null && objects[i] != null && operand.CompareTo(ref engine.Context.evalContext, objects[i]) == 0
                                    || items[i] != null && text.EqualsText(items[i]))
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
                    // The worksheet is set on the shared context only while converting, and is
                    // cleared again afterwards.
                    engine.Context.evalContext.SetWorksheet(_worksheet);
                    switch (_type)
                    {
                        case ObjType.CheckBox:
                            bool isChecked = operand.ToBool(ref engine.Context.evalContext);
                            // A true cell gives 1 and a false cell gives 0. A #N/A error gives
                            // state 2, and any other error leaves the sentinel, so the control
                            // keeps its state.
                            if (!engine.Context.evalContext.HasError())
                                value = isChecked ? 1 : 0;
                            else if (engine.Context.evalContext.Error() == SpreadsheetGear.ValueError.NA)
                                value = 2d;
                            break;
                        case ObjType.ListBox:
                        case ObjType.ComboBox:
                            double selected = operand.ToNumber(ref engine.Context.evalContext);
                            if (!engine.Context.evalContext.HasError())
                                value = selected - 1d;
                            break;
                        case ObjType.Spinner:
                        case ObjType.ScrollBar:
                            double number = operand.ToNumber(ref engine.Context.evalContext);
                            if (!engine.Context.evalContext.HasError())
                                value = number;
                            break;
                        case ObjType.GroupBox:
                            break;
                    }
                    engine.Context.evalContext.SetWorksheet(null);
                }
                if (value != int.MinValue)
                    WriteValue(value, false);
            }
        }
    }

    /// <summary>
    /// Succeeds only when a link formula exists and its operand yields a cell through TryGetCell;
    /// otherwise it outputs null and zeros.
    /// </summary>
    internal bool TryGetLinkedCell(out Worksheet2 sheet, out int row, out int column)
    {
        BondFunctions.Operand operand = GetLinkedRange();
        if (operand != null)
            return operand.TryGetCell(out sheet, out row, out column);
        sheet = null;
        row = 0;
        column = 0;
        return false;
    }

    /// <summary>
    /// Resolves the link formula at row and column 0 and returns null when no link is set.
    /// Unsupported types throw through GetLinkRecord.
    /// </summary>
    internal BondFunctions.Operand GetLinkedRange()
    {
        ControlRecord.FormulaRecord record = GetLinkRecord();
        if (record != null)
            return record.Resolve();
        return null;
    }

    /// <summary>
    /// Check boxes link through CheckBoxFormula, and spinners, scroll bars and lists through
    /// ScrollBarFormula; other types throw.
    /// </summary>
    internal ControlRecord.FormulaRecord GetLinkRecord()
    {
        ControlRecord.FormulaRecord record = null;
        switch (_type)
        {
            case ObjType.CheckBox:
                record = (ControlRecord.FormulaRecord)FindRecord(RecordType.CheckBoxFormula);
                break;
            case ObjType.Spinner:
            case ObjType.ScrollBar:
            case ObjType.ListBox:
            case ObjType.ComboBox:
                record = (ControlRecord.FormulaRecord)FindRecord(RecordType.ScrollBarFormula);
                break;
            default:
                RaiseInvalidOperation();
                break;
        }
        return record;
    }

    /// <summary>
    /// Makes the same record choice as GetLinkRecord, but every other type gets null instead of an
    /// exception, which lets ApplyToSheet run for any type.
    /// </summary>
    internal BondFunctions.Operand GetLinkedRangeForWrite()
    {
        ControlRecord.FormulaRecord record = null;
        switch (_type)
        {
            case ObjType.CheckBox:
                record = (ControlRecord.FormulaRecord)FindRecord(RecordType.CheckBoxFormula);
                break;
            case ObjType.Spinner:
            case ObjType.ScrollBar:
            case ObjType.ListBox:
            case ObjType.ComboBox:
                record = (ControlRecord.FormulaRecord)FindRecord(RecordType.ScrollBarFormula);
                break;
            case ObjType.GroupBox:
                break;
        }
        if (record != null)
            return record.Resolve();
        return null;
    }

    /// <summary>
    /// Returns the raw stored array, which may be longer than the item count and is not refreshed.
    /// ListItems is the refreshed, trimmed form.
    /// </summary>
    internal string[] ListItemsArray()
    {
        return GetListRecord().Items();
    }

    internal void ListItemsArray(string[] items)
    {
        GetListRecord().Items(items);
    }

    internal BondFunctions.NumericResult[] ListItemObjects()
    {
        return GetListRecord().ItemObjects();
    }

    /// <summary>
    /// The array is stored as given, not copied.
    /// </summary>
    internal void ListItemObjects(BondFunctions.NumericResult[] objects)
    {
        GetListRecord().ItemObjects(objects);
    }

    /// <summary>
    /// Same effect as ResetAnchor. It is called before the link or source formula changes, so the
    /// next refresh reapplies.
    /// </summary>
    internal void ResetRecalcFlag()
    {
        _recalcStamp = 0;
    }

    /// <summary>
    /// Formats the link formula as a reference string, or returns an empty string when none is set.
    /// </summary>
    internal string LinkedFormulaText()
    {
        return FormatFormula(GetLinkRecord());
    }

    /// <summary>
    /// Setting the text links the control and writes its current value into the new cell. Empty
    /// text removes the link.
    /// </summary>
    internal void LinkedFormulaText(string text)
    {
        SetLinkedFormula(text, true);
    }

    /// <summary>
    /// Replaces or removes the link formula. Null or empty text removes the existing link record,
    /// and unparseable text throws ArgumentException before the record list changes. After a new
    /// link is stored, the value flows from control to cell when writeToSheet is true, and from
    /// cell to control otherwise.
    /// </summary>
    internal void SetLinkedFormula(string text, bool writeToSheet)
    {
        ResetRecalcFlag();
        // Check boxes keep this default. The list, spinner and scroll bar types switch it, and any
        // other type throws.
        RecordType recordType = RecordType.CheckBoxFormula;
        switch (_type)
        {
            case ObjType.Spinner:
            case ObjType.ScrollBar:
            case ObjType.ListBox:
            case ObjType.ComboBox:
                recordType = RecordType.ScrollBarFormula;
                break;
            case ObjType.CheckBox:
                break;
            default:
                RaiseInvalidOperation();
                break;
        }
        BondFunctions.Expression expression = ParseFormula(text);
        if (expression != null)
        {
            // The expression is prepared before the new record holds it, and the engine session
            // ends once it is stored.
            expression.Prepare();
            ControlRecord.FormulaRecord record = new ControlRecord.FormulaRecord(recordType, expression, _worksheet);
            SetRecord(record, recordType);
            _worksheet.Workbook.calcEngine.EndSession();
            if (writeToSheet)
            {
                WriteToSheet();
                return;
            }
            RefreshFromSheet(false, true);
            return;
        }
        ControlRecord existing = FindRecord(recordType);
        if (existing != null)
            RemoveRecord(existing);
    }

    /// <summary>
    /// Every type or state check in this class throws through here.
    /// </summary>
    internal void RaiseInvalidOperation()
    {
        throw new InvalidOperationException("Invalid operation for this shape.");
    }

    /// <summary>
    /// Throws when there is no list record, so callers may rely on a non-null result.
    /// </summary>
    internal ControlRecord.ListRecord GetListRecord()
    {
        ControlRecord.ListRecord record = (ControlRecord.ListRecord)FindRecord(RecordType.ListBoxData);
        if (record == null)
            RaiseInvalidOperation();
        return record;
    }

    /// <summary>
    /// Non-throwing variant that returns null when there is no list record.
    /// </summary>
    internal ControlRecord.ListRecord TryGetListRecord()
    {
        return (ControlRecord.ListRecord)FindRecord(RecordType.ListBoxData);
    }

    internal string ListFormulaText()
    {
        return FormatFormula(GetListRecord());
    }

    /// <summary>
    /// Sets the list's source-range formula; empty text clears it, since ParseFormula returns null.
    /// Items are not reloaded here; the reset stamp makes the next RefreshFromSheet do it.
    /// </summary>
    internal void ListFormulaText(string text)
    {
        ResetRecalcFlag();
        ControlRecord.ListRecord list = GetListRecord();
        BondFunctions.Expression expression = ParseFormula(text);
        list.SetFormula(expression);
        _worksheet.Workbook.calcEngine.EndSession();
    }

    /// <summary>
    /// Replaces the record of the same kind, releasing the old one's formula, or else inserts the
    /// new record. The insertion point is the last record whose kind equals recordType or is
    /// ListBoxData or CheckBoxData, otherwise the end. For example, [ScrollBar, ListBoxData] plus a
    /// ScrollBarFormula gives [ScrollBar, ScrollBarFormula, ListBoxData], which keeps the list
    /// record last as the reader and WriteRecords need.
    /// </summary>
    internal void SetRecord(ControlRecord record, RecordType recordType)
    {
        int count = _objFieldList.Count;
        int insertAt = count;
        for (int i = 0; i < count; i++)
        {
            ControlRecord existing = _objFieldList[i];
            if (record.Kind() == existing.Kind())
            {
                existing.Release();
                _objFieldList[i] = record;
                return;
            }
            if (recordType == existing.Kind())
                insertAt = i;
            else if (existing.Kind() == RecordType.ListBoxData || existing.Kind() == RecordType.CheckBoxData)
                insertAt = i;
        }
        _objFieldList.Insert(insertAt, record);
    }

    internal int ShapeIdValue()
    {
        return _objId;
    }

    /// <summary>
    /// Internal shapes (flag 256) write the short internal list layout and omit their link
    /// formulas.
    /// </summary>
    internal bool HasInternalShape()
    {
        return (_shapeFlags & ObjectOptions.Internal) != 0;
    }

    /// <summary>
    /// Returns the list kind for internal shapes and Normal otherwise. An internal shape without a
    /// list record throws.
    /// </summary>
    internal ShapeKind GetInternalStyle()
    {
        if (HasInternalShape())
            return GetListRecord().GetKind();
        return ShapeKind.Normal;
    }

    internal void ThrowIfInternal()
    {
        if (HasInternalShape())
            throw new InvalidOperationException("Invalid operation on internal shape.");
    }

    /// <summary>
    /// Marks the shape internal and stores the kind in its list record.
    /// </summary>
    internal void SetInternalStyle(ShapeKind kind)
    {
        _shapeFlags |= ObjectOptions.Internal;
        GetListRecord().SetKind(kind);
    }

    internal bool HasLockedFlag()
    {
        return (_shapeFlags & ObjectOptions.Locked) != 0;
    }

    /// <summary>
    /// Sets or clears only the Locked bit; the other flags are kept.
    /// </summary>
    internal void IsLocked(bool locked)
    {
        if (locked)
        {
            _shapeFlags |= ObjectOptions.Locked;
            return;
        }
        _shapeFlags &= ~ObjectOptions.Locked;
    }

    /// <summary>
    /// User-facing type name. Types without an entry fall back to the enum name, so Spinner gives
    /// "Spinner", and an unnamed value gives its number.
    /// </summary>
    internal string DisplayName()
    {
        switch (_type)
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
            default:
                return _type.ToString();
        }
    }

    internal bool HasSelectableFlag()
    {
        return (_shapeFlags & ObjectOptions.Selectable) != 0;
    }

    /// <summary>
    /// Sets or clears only the Selectable bit; the other flags are kept.
    /// </summary>
    internal void IsSelectable(bool selectable)
    {
        if (selectable)
        {
            _shapeFlags |= ObjectOptions.Selectable;
            return;
        }
        _shapeFlags &= ~ObjectOptions.Selectable;
    }

    internal ObjType GetObjectType()
    {
        return _type;
    }

    /// <summary>
    /// Changes only the type; records already present are not adjusted.
    /// </summary>
    internal void SetObjectType(ObjType type)
    {
        _type = type;
    }

    internal Worksheet2 GetWorksheet()
    {
        return _worksheet;
    }

    /// <summary>
    /// Appends a two-byte record in little-endian order; for example, 0x1234 gives bytes 0x34,
    /// 0x12.
    /// </summary>
    internal void AddShortRecord(RecordType recordType, ushort value)
    {
        byte[] data = new byte[2];
        data[0] = (byte)value;
        data[1] = (byte)(value >> 8);
        _objFieldList.Add(new ControlRecord(recordType, data));
    }

    /// <summary>
    /// Copies this object onto another shape, possibly on another sheet. Each record's formula is
    /// rebased onto the target sheet through a RangeShiftVisitor, the print data is copied, and the
    /// id is reserved on the target sheet.
    /// </summary>
    internal DrawingObject Clone(DrawingShapes.ShapeImpl shape, int objId)
    {
        Worksheet2 sheet = shape.Worksheet;
        BondFunctions.RangeShiftVisitor visitor = new BondFunctions.RangeShiftVisitor(_worksheet, sheet, false, default(Range2), default(Range2), true, false);
        DrawingObject copy = new DrawingObject(shape);
        copy._type = _type;
        // objId 0 keeps the source id. The ushort cast wraps larger ids, so 70000 becomes 4464.
        copy._objId = (ushort)(objId == 0 ? _objId : objId);
        sheet.ReserveObjectId(copy._objId);
        copy._shapeFlags = _shapeFlags;
        copy._printType = _printType;
        if (_printData != null)
            copy._printData = (byte[])_printData.Clone();
        for (int i = 0; i < _objFieldList.Count; i++)
            copy._objFieldList.Add(_objFieldList[i].Clone(visitor, sheet));
        return copy;
    }

    /// <summary>
    /// Releases every record's formulas; plain records ignore the call.
    /// </summary>
    internal void ReleaseFormulas()
    {
        for (int i = 0; i < _objFieldList.Count; i++)
            _objFieldList[i].Release();
    }

    /// <summary>
    /// Passes the visitor to each record, so link and source formulas follow moved cells.
    /// </summary>
    internal void UpdateFormulas(BondFunctions.NodeVisitor visitor)
    {
        for (int i = 0; i < _objFieldList.Count; i++)
            _objFieldList[i].Update(visitor);
    }

    /// <summary>
    /// Releases the record's formula first, then removes the record from the list by reference.
    /// </summary>
    internal void RemoveRecord(ControlRecord record)
    {
        record.Release();
        _objFieldList.Remove(record);
    }

    /// <summary>
    /// Returns the first record of the kind; null entries are skipped.
    /// </summary>
    internal ControlRecord FindRecord(RecordType recordType)
    {
        for (int count = _objFieldList.Count, i = 0; i < count; i++)
        {
            ControlRecord record = _objFieldList[i];
            if (record != null && record.Kind() == recordType)
                return record;
        }
        return null;
    }

    /// <summary>
    /// Parses a formula anchored at row 0, column 0 in the workbook's reference style and locale. A
    /// leading '=' is optional, so "=A1" and "A1" parse alike. Null or empty text returns null, and
    /// unparseable text throws. The text goes into the workbook's shared formulaBuffer, which the
    /// next parse overwrites.
    /// </summary>
    internal BondFunctions.Expression ParseFormula(string text)
    {
        if (text == null || text.Length == 0)
            return null;
        BuildInfo info = _worksheet.Workbook;
        info.formulaBuffer.Assign(text);
        FormatCursor cursor = new FormatCursor(info.GetLocale(), info.formulaBuffer);
        cursor.TrySkip('=');
        BondFunctions.Expression expression = info.calcEngine.ParseTokens(ref cursor, _worksheet, 0, 0, ModeTwo.Option1, info.GetReferenceStyle(), null,
            CalculationEngine.CellRefContext.ParseState.None, true, false, false, false);
        if (expression != null)
            return expression;
        throw new ArgumentException("Invalid formula.");
    }

    /// <summary>
    /// Formats the record's formula into the workbook's shared addressBuffer and copies it out. No
    /// record, or no formula, gives an empty string.
    /// </summary>
    internal string FormatFormula(ControlRecord record)
    {
        BuildInfo info = _worksheet.Workbook;
        info.addressBuffer.SetLength(0);
        if (record != null)
        {
            BondFunctions.Expression expression = record.Formula();
            if (expression != null)
                info.calcEngine.FormatRangeReference(ref info.calcEngine.Context.evalContext, _worksheet, 0, 0, expression, info.GetReferenceStyle(), ref info.addressBuffer);
        }
        if (info.addressBuffer.Length() == 0)
            return "";
        return info.addressBuffer.ToString();
    }

    /// <summary>
    /// Serializes the object in this order: a refresh from the sheet, the 18-byte CommonData
    /// header, each subrecord until one reports that it ended the record, and then either the End
    /// record or the print data.
    /// </summary>
    internal void WriteRecords(RecordWriter writer)
    {
        RefreshFromSheet(true, true);
        writer.BeginRecord(RecordWriter.RecordWriterMode.Obj);
        writer.WriteUInt16((int)RecordType.CommonData);
        // Length 18 covers type, id and flags (6 bytes) plus the 12 zero bytes that follow.
        writer.WriteUInt16(18);
        writer.WriteUInt16((int)_type);
        writer.WriteUInt16(_objId);
        writer.WriteUInt16((ushort)_shapeFlags);
        writer.WriteZeros(12);
        bool writeEnd = true;
        for (int i = 0; i < _objFieldList.Count; i++)
        {
            // ListRecord.Write returns true, while FormulaRecord and plain records return false.
            // After a true result, later records are skipped and no End record is written.
            if (_objFieldList[i].Write(writer, this))
            {
                writeEnd = false;
                break;
            }
        }
        if (_printData == null)
        {
            if (writeEnd)
            {
                // End record: type 0 followed by a zero length.
                writer.WriteUInt16(0);
                writer.WriteZeros(2);
            }
        }
        else
        {
            writer.WriteUInt16((int)_printType);
            ((BiffCellWriter)writer).WriteByteArray(_printData);
        }
        writer.EndRecord();
    }

    /// <summary>
    /// A subrecord: its type plus, for plain records, the raw bytes. The accessors read and write
    /// little-endian 16-bit fields at fixed offsets. Subclasses add formulas and list data and
    /// override Clone, Release, Update and Write.
    /// </summary>
    internal class ControlRecord
    {
        internal ControlRecord(RecordType type, byte[] data)
        {
            recordType = type;
            this.data = data;
        }

        internal ControlRecord(RecordType type)
        {
            recordType = type;
        }

        private byte[] data;
        private RecordType recordType;

        internal RecordType Kind() { return recordType; }

        internal virtual BondFunctions.Expression Formula()
        { return null; }

        /// <summary>
        /// Little-endian read: bytes 0x30, 0x75 give 0x7530, which is 30000.
        /// </summary>
        private ushort ReadUInt16At(int offset)
        { return (ushort)(data[offset] + (data[offset + 1] << 8)); }

        /// <summary>
        /// Rejects any value that the ushort cast changes. Negative, fractional or above-65535
        /// values throw ArgumentOutOfRangeException, so 2.5 is refused rather than stored as 2.
        /// </summary>
        private void WriteUInt16At(int offset, double value)
        {
            ushort u = (ushort)value;
            if (u != value)
                throw new ArgumentOutOfRangeException();
            data[offset] = (byte)u;
            data[offset + 1] = (byte)(u >> 8);
        }

        /// <summary>
        /// Check state, at offset 0 of the CheckBox and CheckBoxData records.
        /// </summary>
        internal double State()
        { return ReadUInt16At(0); }

        internal void State(double value)
        { WriteUInt16At(0, value); }

        internal double Current()
        { return ReadUInt16At(4); }

        /// <summary>
        /// Throws when the value lies outside [Lower, Upper]. Callers that want clamping apply
        /// Clamp first, as WriteValue does for sheet values.
        /// </summary>
        internal void Current(double value)
        {
            if (value < Lower()
                || value > Upper())
                throw new ArgumentOutOfRangeException("Control value must be between min and max.");
            WriteUInt16At(4, value);
        }

        internal double Lower()
        { return ReadUInt16At(6); }

        /// <summary>
        /// After the write, Upper and then Current are raised when they fall below the new bound.
        /// Example: Lower 0 to 5 with Current 3 and Upper 10 leaves Current at 5.
        /// </summary>
        internal void Lower(double value)
        {
            // The write happens first, so a value outside the ushort range throws before Upper or
            // Current move.
            WriteUInt16At(6, value);
            if (Lower() > Upper())
                Upper(Lower());
            if (Lower() > Current())
                Current(Lower());
        }

        internal double Upper()
        { return ReadUInt16At(8); }

        /// <summary>
        /// After the write, Lower and then Current are lowered when they exceed the new bound.
        /// Example: Upper 100 to 20 with Current 50 and Lower 0 leaves Current at 20.
        /// </summary>
        internal void Upper(double value)
        {
            WriteUInt16At(8, value);
            // Lower is adjusted before Current, so the range check in Current already sees the new
            // bounds.
            if (Upper() < Lower())
                Lower(Upper());
            if (Upper() < Current())
                Current(Upper());
        }

        internal double Step()
        { return ReadUInt16At(12); }

        internal void Step(double value)
        { WriteUInt16At(12, value); }

        internal double Page()
        { return ReadUInt16At(10); }

        internal void Page(double value)
        { WriteUInt16At(10, value); }

        /// <summary>
        /// Bounds a value to [Lower, Upper]; with 0 and 100, -5 gives 0 and 150 gives 100.
        /// </summary>
        internal double Clamp(double value)
        {
            if (value < Lower()) return Lower();
            else if (value > Upper()) return Upper();
            else return value;
        }

        /// <summary>
        /// Plain records copy their bytes; the visitor and sheet matter only to the formula-bearing
        /// subclasses.
        /// </summary>
        internal virtual ControlRecord Clone(BondFunctions.RangeShiftVisitor visitor, Worksheet2 sheet)
        {
            return new ControlRecord(recordType, (byte[])data.Clone());
        }

        internal virtual void Release()
        {
        }

        internal virtual void Update(BondFunctions.NodeVisitor visitor)
        {
        }

        /// <summary>
        /// Writes the type, the byte count and the bytes. Returning false lets WriteRecords
        /// continue with the next record.
        /// </summary>
        internal virtual bool Write(RecordWriter writer, DrawingObject owner)
        {
            writer.WriteUInt16((int)recordType);
            writer.WriteUInt16(data.Length);
            ((BiffCellWriter)writer).WriteByteArray(data);
            return false;
        }

        /// <summary>
        /// Reads a length-prefixed formula: a 15-bit length, 4 skipped bytes, then the tokens.
        /// Returns the bytes consumed, 6 + length, so an 11-byte formula returns 17. A zero length
        /// yields a null formula.
        /// </summary>
        internal static int ReadFormula(RecordWriter reader, out BondFunctions.Expression formula)
        {
            int length = reader.ReadUInt16() & 0x7FFF;
            reader.Skip(4);
            if (length != 0)
            {
                formula = reader.GetBuildInfo().calcEngine.ReadFormula(length, reader, null,
                    false, false, ModeTwo.Option1, reader.Worksheet(), true, false, false, false);
                formula.Prepare();
            }
            else
                formula = null;
            return 6 + length;
        }

        /// <summary>
        /// Precomputed token bytes for writing a formula in the layout ReadFormula reads: a 2-byte
        /// length, 4 zero bytes, then the tokens.
        /// </summary>
        internal struct FormulaBlock
        {
            private System.Nullable<BondFunctions.Criteria.FormulaWriter> tokens;

            internal ushort FormulaLength()
            { return tokens == null ? (ushort)0 : (ushort)tokens.Value.Position(); }

            /// <summary>
            /// 6 header bytes plus the tokens, or just 6 when there is no formula.
            /// </summary>
            internal int TotalLength()
            { return 6 + FormulaLength(); }

            internal FormulaBlock(RecordWriter writer, BondFunctions.Expression formula)
            {
                if (formula != null)
                {
                    BondFunctions.Criteria.FormulaWriter t;
                    BondFunctions.Criteria.FormulaWriter x;
                    writer.GetBuildInfo().calcEngine.ComputeStyles(formula, false, false, out t, out x);
                    tokens = new System.Nullable<BondFunctions.Criteria.FormulaWriter>(t);
                }
                else
                    tokens = null;
            }

            internal void Write(RecordWriter writer)
            {
                writer.WriteUInt16(FormulaLength() & 0x7FFF);
                writer.WriteZeros(4);
                if (tokens != null)
                    writer.WriteBytes(tokens.Value.Buffer(), 0, tokens.Value.Position());
            }
        }

        /// <summary>
        /// Holds an optional source-range formula in the list record's size-prefixed, even-padded
        /// layout. Because it is a struct, Release and SetFormula take effect only when called on
        /// the stored field, as ListRecord does.
        /// </summary>
        internal struct CellFormula
        {
            internal BondFunctions.Expression formula;

            internal CellFormula(BondFunctions.Expression formula)
            { this.formula = formula; }

            /// <summary>
            /// Reads a 2-byte total size, then the formula, then skips any remaining padding. A
            /// size of 18 with an 11-byte formula consumes 17 and skips 1. A size of 0 means no
            /// formula.
            /// </summary>
            internal CellFormula(RecordWriter reader)
            {
                int t = reader.ReadUInt16();
                int x = 0;
                if (t != 0)
                    x += ControlRecord.ReadFormula(reader, out formula);
                else
                    formula = null;
                reader.Skip(t - x);
            }

            /// <summary>
            /// Releases the formula against the engine and clears it, so a second call does
            /// nothing.
            /// </summary>
            internal void Release(CalculationEngine engine)
            {
                if (formula != null)
                    formula.Release(engine);
                formula = null;
            }

            /// <summary>
            /// Rebases the formula onto the target sheet and returns a new value; this one is left
            /// unchanged.
            /// </summary>
            internal CellFormula Clone(BondFunctions.RangeShiftVisitor visitor, Worksheet2 sheet)
            {
                BondFunctions.Expression t = null;
                if (formula != null)
                {
                    t = visitor.Rebase(formula, 0, 0, 0, 0,
                        ModeTwo.Option1, sheet, false);
                    t.Prepare();
                    visitor.Engine().EndSession();
                }
                return new CellFormula(t);
            }

            internal void Update(BondFunctions.NodeVisitor visitor, Worksheet2 sheet)
            {
                if (formula != null)
                    SetFormula(visitor.RewriteAfterMove(sheet, 0, 0, 1, false, ModeTwo.Option1, formula), sheet.Ranges());
            }

            /// <summary>
            /// The new expression is prepared before the old one is released. Assigning the same
            /// reference does nothing.
            /// </summary>
            internal void SetFormula(BondFunctions.Expression value, CalculationEngine engine)
            {
                if (formula != value)
                {
                    if (value != null)
                        value.Prepare();
                    if (formula != null)
                        formula.Release(engine);
                    formula = value;
                }
            }

            /// <summary>
            /// Write-side counterpart of the CellFormula reader: a 2-byte size, then the formula
            /// block rounded up to an even length.
            /// </summary>
            internal struct FormulaPadding
            {
                private readonly FormulaBlock block;

                /// <summary>
                /// Zero when there is no formula. Otherwise an odd total gets one pad byte, so 6 +
                /// 11 = 17 becomes 18.
                /// </summary>
                private ushort PaddedLength()
                {
                    return block.FormulaLength() == 0
                       ? (ushort)0 : (ushort)(block.TotalLength() + (block.TotalLength() & 1));
                }

                /// <summary>
                /// Includes the 2-byte size word itself.
                /// </summary>
                internal int TotalLength()
                { return 2 + PaddedLength(); }

                internal FormulaPadding(RecordWriter writer, CellFormula formula)
                { block = new FormulaBlock(writer, formula.formula); }

                internal void Write(RecordWriter writer)
                {
                    writer.WriteUInt16(PaddedLength());
                    if (PaddedLength() != 0)
                    {
                        block.Write(writer);
                        if ((block.TotalLength() & 1) != 0)
                            writer.WriteZeros(1);
                    }
                }
            }
        }

        /// <summary>
        /// A link or macro formula subrecord, tied to the worksheet it was read or rebased for.
        /// That worksheet's engine is used to release the formula.
        /// </summary>
        internal class FormulaRecord : ControlRecord
        {
            private BondFunctions.Expression formula;
            private Worksheet2 worksheet;

            /// <summary>
            /// The layout matches Write: formula length, 4 skipped bytes, tokens, then 1 trailing
            /// byte. A zero length leaves the formula null.
            /// </summary>
            internal FormulaRecord(RecordType type, int length, RecordWriter reader)
              : this(reader.Worksheet(), type)
            {
                if (length != 0)
                {
                    int t = reader.ReadUInt16();
                    reader.Skip(4);
                    formula = reader.GetBuildInfo().calcEngine.ReadFormula(t, reader, null,
                        false, false, ModeTwo.Option1, reader.Worksheet(), true, false, false, false);
                    formula.Prepare();
                    reader.Skip(1);
                }
            }

            internal FormulaRecord(RecordType type, BondFunctions.Expression formula, Worksheet2 sheet)
              : this(sheet, type)
            { this.formula = formula; }

            private FormulaRecord(Worksheet2 sheet, RecordType type)
              : base(type)
            { worksheet = sheet; }

            internal override BondFunctions.Expression Formula()
            { return formula; }

            /// <summary>
            /// The formula is nulled after release, so repeated calls, such as from SetRecord and
            /// then ReleaseFormulas, do nothing.
            /// </summary>
            internal override void Release()
            {
                if (formula != null)
                {
                    formula.Release(worksheet.Ranges());
                    formula = null;
                }
            }

            /// <summary>
            /// Rebases the formula onto the target sheet, prepares it and ends the visitor's engine
            /// session. A null formula clones to a null one.
            /// </summary>
            internal override ControlRecord Clone(BondFunctions.RangeShiftVisitor visitor, Worksheet2 sheet)
            {
                BondFunctions.Expression t = null;
                if (formula != null)
                {
                    t = visitor.Rebase(formula, 0, 0, 0, 0,
                        ModeTwo.Option1, sheet, false);
                    t.Prepare();
                    visitor.Engine().EndSession();
                }
                return new FormulaRecord(Kind(), t, sheet);
            }

            /// <summary>
            /// Rewrites the formula for moved cells through SetFormula, which releases the old
            /// expression.
            /// </summary>
            internal override void Update(BondFunctions.NodeVisitor visitor)
            {
                if (formula != null)
                    SetFormula(visitor.RewriteAfterMove(worksheet, 0, 0, 1, false, ModeTwo.Option1, formula));
            }

            /// <summary>
            /// Resolves the formula to an operand at row and column 0 on its own worksheet, or
            /// returns null without a formula.
            /// </summary>
            internal BondFunctions.Operand Resolve()
            {
                if (formula != null)
                {
                    return worksheet.Ranges().ResolveOperand(worksheet, formula, 0, 0, false);
                }
                return null;
            }

            internal void SetFormula(BondFunctions.Expression value)
            {
                if (formula != value)
                {
                    if (value != null)
                        value.Prepare();
                    if (formula != null)
                        formula.Release(worksheet.Ranges());
                    formula = value;
                }
            }

            /// <summary>
            /// Writes nothing when there is no formula or the owner is internal. Otherwise the
            /// subrecord length is tokens + 7: a 2-byte formula length, 4 zeros, the tokens and 1
            /// trailing zero.
            /// </summary>
            internal override bool Write(RecordWriter writer, DrawingObject owner)
            {
                if (formula != null && !owner.HasInternalShape())
                {
                    writer.WriteUInt16((int)Kind());
                    BondFunctions.Criteria.FormulaWriter t;
                    BondFunctions.Criteria.FormulaWriter x;
                    writer.GetBuildInfo().calcEngine.ComputeStyles(formula, false, false, out t, out x);
                    writer.WriteUInt16(t.Position() + 7);
                    writer.WriteUInt16(t.Position());
                    writer.WriteZeros(4);
                    writer.WriteBytes(t.Buffer(), 0, t.Position());
                    writer.WriteZeros(1);
                }
                return false;
            }
        }

        /// <summary>
        /// List box and combo box data: an optional source-range formula, items, a one-based
        /// selection, a selection mode and flags, drop-down lines, and the kind used by internal
        /// shapes. items may be longer than count; only the first count entries are live.
        /// </summary>
        internal class ListRecord : ControlRecord
        {
            internal enum ListSelectionMode
            {
                Single = 0,
                Multi = 1,
                Extended = 2,
            }

            /// <summary>
            /// Reads the layout written by Write's non-internal branch; the enclosing subrecord
            /// length is not used. On any failure, the source formula already read is released
            /// before rethrowing.
            /// </summary>
            internal ListRecord(
                int length,
                RecordWriter reader,
                DrawingObject owner)
                : this(reader.Worksheet())
            {
                cellFormula = new CellFormula(reader);
                try
                {
                    int t = reader.ReadUInt16();
                    // The array is sized to the declared count up front. AddItem fills it in place
                    // from index 0 because count starts at 0. When no items are stored, the slots
                    // stay null and count stays 0.
                    items = new string[t];
                    selection = reader.ReadUInt16();
                    // Flag word, read in this order: an ignored bit, hasItems, an ignored bit,
                    // flat, two bits of selection mode, two skipped bits and eight bits of kind.
                    BitPacker bits = BitPacker.FromValue(reader.ReadUInt16());
                    bits.ReadBool();
                    bool hasItems = bits.ReadBool();
                    bits.ReadBool();
                    flat = bits.ReadBool();
                    selectionMode = (ListSelectionMode)bits.ReadBits(2);
                    bits.SkipReadBits(2);
                    kind = (ShapeKind)bits.ReadBitsAsByte(8);
                    reader.ReadUInt16();

                    // Combo boxes carry extra fields: drop-down lines between two skipped words,
                    // then a string, followed by one pad byte when ReadString's result is odd.
                    if (owner.GetObjectType() == ObjType.ComboBox)
                    {
                        reader.Skip(2);
                        dropDownLines = reader.ReadUInt16();
                        reader.Skip(2);
                        if ((reader.ReadString(ref reader.textBuffer) & 1) != 0)
                            reader.Skip(1);
                    }
                    if (hasItems)
                        for (int i = 0; i < t; i++)
                        {
                            reader.ReadString(ref reader.textBuffer);
                            AddItem(reader.textBuffer.ToString());
                        }
                    // Multi and Extended modes store one selection byte per declared item.
                    if (selectionMode != ListSelectionMode.Single)
                    {
                        selectionFlags = new byte[t];
                        for (int i = 0; i < t; i++)
                            selectionFlags[i] = reader.ReadByte();
                    }
                    DrawingShapes.ShapeImpl shape = owner._shape;
                    // The kind decides the shape's fate. Auto-filter and validation drop-downs
                    // must attach to the sheet or be unregistered, Normal shapes stay, and other
                    // kinds are unregistered.
                    switch (kind)
                    {
                        case ShapeKind.AutoFilterDropDown:
                            if (worksheet.TryAttachFilterDropDown(shape))
                                break;
                            shape.Unregister();
                            break;
                        case ShapeKind.ValidationDropDown:
                            if (worksheet.TryAttachValidationDropDown(shape))
                                break;
                            shape.Unregister();
                            break;
                        case ShapeKind.Normal:
                            break;
                        default:
                            shape.Unregister();
                            break;
                    }
                }
                catch
                {
                    cellFormula.Release(worksheet.Ranges());
                    throw;
                }
            }

            /// <summary>
            /// Full copy constructor used by Clone; the selection flags are copied, not shared.
            /// </summary>
            internal ListRecord(
                Worksheet2 sheet,
                CellFormula formula,
                int dropDownLines,
                int count,
                int selection,
                string[] items,
                ListSelectionMode selectionMode,
                byte[] selectionFlags,
                ShapeKind kind)
                : this(sheet, formula, dropDownLines, count, selection, items)
            {
                this.selectionMode = selectionMode;
                this.selectionFlags = null == selectionFlags ? null : (byte[])selectionFlags.Clone();
                this.kind = kind;
            }

            /// <summary>
            /// Shared initialization: items are shallow-copied and flat starts true. count is taken
            /// as given and may be less than items.Length.
            /// </summary>
            internal ListRecord(
                Worksheet2 sheet,
                CellFormula formula,
                int dropDownLines,
                int count,
                int selection,
                string[] items)
                : this(sheet)
            {
                cellFormula = formula;
                this.dropDownLines = (ushort)dropDownLines;
                this.selection = (ushort)selection;
                this.count = count;
                if (items != null)
                    this.items = (string[])items.Clone();
                flat = true;
            }

            private ListRecord(Worksheet2 sheet)
              : base(RecordType.ListBoxData)
            { worksheet = sheet; }

            internal int DropDownLines()
            { return dropDownLines; }

            /// <summary>
            /// Accepts 0 to 65535, the values that survive a ushort cast; any other value throws.
            /// </summary>
            internal void DropDownLines(int value)
            {
                if ((ushort)value != value)
                    throw new ArgumentOutOfRangeException("Value must be between 0 and 30000.");
                dropDownLines = (ushort)value;
            }

            internal override BondFunctions.Expression Formula()
            { return cellFormula.formula; }

            internal ShapeKind GetKind()
            { return kind; }

            internal void SetKind(ShapeKind value)
            {
                kind = value;
            }

            internal string[] Items()
            { return items; }

            /// <summary>
            /// Takes the array as given, without copying. count becomes its length (0 for null), an
            /// out-of-range selection resets to 0, and the per-item selection flags are dropped.
            /// </summary>
            internal void Items(string[] value)
            {
                items = value;
                count = null == value ? 0 : value.Length;
                if (selection > count)
                    selection = 0;
                selectionFlags = null;
            }

            internal BondFunctions.NumericResult[] ItemObjects()
            { return itemObjects; }

            internal void ItemObjects(BondFunctions.NumericResult[] value)
            { itemObjects = value; }

            /// <summary>
            /// Maps an index into -1..count-1. With count 5, -3 gives -1, 7 gives 4 and 2 stays 2;
            /// with count 0, any index gives -1.
            /// </summary>
            internal int ClampIndex(int index)
            {
                return index < 0
                  ? -1 : index >= count
                  ? count - 1 : index;
            }

            /// <summary>
            /// selection is one-based, with 0 meaning none; the result is zero-based and capped at
            /// the last item. Selection 3 of 5 gives 2, selection 0 gives -1, and null items give
            /// -1.
            /// </summary>
            internal int SelectedIndex()
            {
                return null == items
                  ? -1 : Math.Min(count, selection) - 1;
            }

            /// <summary>
            /// Converts to one-based and accepts -1 (no selection) through count - 1; for example,
            /// index 2 stores 3.
            /// </summary>
            internal void SetSelectedIndex(int index)
            {
                ++index;
                if (index < 0 || index > count)
                    throw new ArgumentOutOfRangeException("Invalid Value.");
                selection = (ushort)index;
            }

            internal void AddItem(string item)
            { InsertItem(item, count); }

            /// <summary>
            /// Inserts at 0..count, shifting later items up. When the array is null or full, it
            /// grows to (count + 3) * 3 / 2 slots: 4 from empty, 10 from 4. A null item or an index
            /// outside the range throws.
            /// </summary>
            internal void InsertItem(string item, int index)
            {
                if (item == null)
                    throw new ArgumentNullException("Invalid item.");
                string[] t = items;
                if (index >= 0 && index <= count)
                {
                    if (t == null || count == t.Length)
                    {
                        string[] x = new string[(count + 3) * 3 / 2];
                        if (index != 0)
                            ArrayCopy.Copy(t, x, index);
                        if (index < count)
                            ArrayCopy.Copy(t, index, x, index + 1, count - index);
                        t = items = x;
                    }
                    else if (index < count)
                        ArrayCopy.Copy(t, index, t, index + 1, count - index);
                    t[index] = item;
                    count++;
                }
                else
                    throw new ArgumentOutOfRangeException("Invalid item index.");
            }

            /// <summary>
            /// Clears the item slots but keeps the array, so items.Length stays as it was while
            /// count becomes 0. The selection resets to none and the flags are dropped.
            /// </summary>
            internal void Clear()
            {
                while (0 != count)
                    items[--count] = null;
                selection = 0;
                selectionFlags = null;
            }

            /// <summary>
            /// Removes removeCount items from index, shifting the tail down and nulling the freed
            /// slots. With 5 items, index 1 and count 2 leave items 0, 3 and 4. The selection
            /// resets only if it now lies past the end, and the flags are dropped.
            /// </summary>
            public void RemoveItems(int index, int removeCount)
            {
                string[] t = items;
                int x = count;
                if (index >= 0 && removeCount >= 1 && index + removeCount <= x)
                {
                    if (index + removeCount < x)
                        ArrayCopy.Copy(t, index + removeCount, t, index, x - (index + removeCount));
                    while (removeCount-- != 0)
                        t[--x] = null;
                    count = x;
                    if (selection > count)
                        selection = 0;
                    selectionFlags = null;
                }
                else
                    throw new ArgumentOutOfRangeException("Invalid item index or count.");
            }

            internal override void Release()
            { cellFormula.Release(worksheet.Ranges()); }

            /// <summary>
            /// Copies the record for another sheet, with the source formula rebased and the items
            /// and flags copied.
            /// </summary>
            internal override ControlRecord Clone(BondFunctions.RangeShiftVisitor visitor, Worksheet2 sheet)
            {
                return new ListRecord(
                    sheet,
                    cellFormula.Clone(visitor, sheet),
                    dropDownLines,
                    count,
                    selection,
                    items,
                    selectionMode,
                    selectionFlags,
                    kind);
            }

            internal override void Update(BondFunctions.NodeVisitor visitor)
            {
                cellFormula.Update(visitor, worksheet);
            }

            internal BondFunctions.Operand ResolveRange()
            {
                if (cellFormula.formula != null)
                    return worksheet.Ranges().ResolveOperand(worksheet, cellFormula.formula, 0, 0, false);
                return null;
            }

            /// <summary>
            /// Reloads items from the source range as one string per row, taken from the first
            /// column only. Text is kept as is, other values are formatted, and errors use the
            /// locale's error text. Without a formula, items are only made non-null. count follows
            /// the row count, the selection resets when past it, and the flags are dropped when
            /// their length no longer matches.
            /// </summary>
            internal void RefreshItems(DrawingObject owner)
            {
                if (cellFormula.formula == null)
                {
                    if (items == null)
                    {
                        items = new string[0];
                        count = 0;
                    }
                    return;
                }
                int rows = 0;
                int columns = 0;
                BondFunctions.Operand operand = null;
                BondFunctions.NumericResult result = null;
                BuildInfo info = worksheet.Workbook;
                CalculationEngine engine = info.calcEngine;
                if (cellFormula.formula != null)
                {
                    operand = engine.ResolveOperand(worksheet, cellFormula.formula, 0, 0, false);
                    operand.GetSize(ref rows, ref columns);
                    result = new BondFunctions.NumericResult(false);
                }
                // The array is reused when its length already equals the row count.
                if (items == null || items.Length != rows)
                    items = new string[rows];
                for (int i = 0; i < rows; i++)
                {
                    operand.GetItem(ref engine.Context.evalContext, i, 0, result);
                    string text = "";
                    if (result.IsText())
                        text = result.text.ToString();
                    else
                    {
                        info.addressBuffer.SetLength(0);
                        result.FormatTo(ref engine.Context.evalContext, ref info.addressBuffer);
                        if (!result.IsError())
                            text = info.addressBuffer.ToString();
                        else
                            text = info.GetLocale().ErrorText(result.Error());
                    }
                    items[i] = text;
                }
                count = rows;
                if (selection > rows)
                    selection = 0;
                if (selectionFlags != null && selectionFlags.Length != rows)
                    selectionFlags = null;
            }

            /// <summary>
            /// Shrinks the stored array to count and keeps the shrunk copy, so the next insert
            /// grows it again.
            /// </summary>
            internal string[] TrimmedItems()
            {
                if (count != items.Length)
                {
                    string[] t = new string[count];
                    ArrayCopy.Copy(items, t, count);
                    items = t;
                }
                return items;
            }

            internal void SetFormula(BondFunctions.Expression formula)
            {
                cellFormula.SetFormula(formula, worksheet.Ranges());
            }

            /// <summary>
            /// Writes the list subrecord and returns true, which ends the object record.
            /// Non-internal lists use the layout the reader parses. Internal shapes write a fixed
            /// short layout whose fields depend on kind and, for auto-filter drop-downs, on whether
            /// the shape's filter column is on.
            /// </summary>
            internal override bool Write(RecordWriter writer, DrawingObject owner)
            {
                writer.WriteUInt16((int)Kind());
                // The length word is computed as 0x2020 minus the bytes already in the record and
                // 2, not from the content that follows.
                writer.WriteUInt16(0x2020
                  - writer.RecordLength() - 2);
                if (!owner.HasInternalShape())
                {
                    new CellFormula.FormulaPadding(writer, cellFormula).Write(writer);
                    writer.WriteUInt16(count);
                    // Single mode writes the one-based selection capped at count. Other modes
                    // write 0 and record the selection in the per-item bytes below.
                    writer.WriteUInt16(
                       selectionMode
                       == ListSelectionMode.Single ? Math.Min(
                       selection, count)
                        : 0);
                    // Items are stored inline only when no source range supplies them and there is
                    // at least one item.
                    bool hasItems = cellFormula.formula == null && count != 0;
                    BitPacker bits = default(BitPacker);
                    bits.WriteBool(false);
                    bits.WriteBool(hasItems);
                    bits.WriteBool(false);
                    bits.WriteBool(flat);
                    bits.WriteBits((uint)selectionMode, 2);
                    bits.SkipWriteBits(2);
                    bits.WriteBits(0, 8);
                    writer.WriteUInt16((int)BitPacker.ToValue(bits));
                    writer.WriteUInt16(0);
                    // The combo-only fields match the reader: 2 zeros, drop-down lines, a zero
                    // word, and an empty string followed by a pad byte when WriteString's result
                    // is odd.
                    if (owner.GetObjectType() == ObjType.ComboBox)
                    {
                        writer.WriteZeros(2);
                        writer.WriteUInt16((int)dropDownLines);
                        writer.WriteUInt16(0);
                        writer.textBuffer.Clear();
                        if ((writer.WriteString(ref writer.textBuffer) & 1) != 0)
                            writer.WriteZeros(1);
                    }
                    if (hasItems)
                        for (int i = 0; i < count; i++)
                        {
                            writer.textBuffer.Assign(items[i]);
                            writer.WriteString(ref writer.textBuffer);
                        }
                    // Multi and Extended modes need one byte per item: the stored flags when their
                    // length matches count, otherwise a 1 only at the single selection's position,
                    // so selection 2 marks item 1.
                    if (selectionMode != ListSelectionMode.Single)
                        if (selectionFlags != null && selectionFlags.Length == count)
                            for (int i = 0; i < count; i++)
                            {
                                writer.WriteByte((int)selectionFlags[i]);
                            }
                        else
                        {
                            for (int i = 0; i < count; i++)
                            {
                                writer.WriteByte(i == selection - 1
                                   ? 1 : 0);
                            }
                        }
                }
                else
                {
                    int p2;
                    int p3;
                    int p5;
                    ShapeKind t = kind;
                    if (t == ShapeKind.AutoFilterDropDown)
                    {
                        // Auto-filter drop-downs take their state from the filter column at the
                        // shape's anchor column; bit 0x8 is added to p3 when that column's filter
                        // is on.
                        int column = owner._shape.GetClientAnchor().Column();
                        Worksheet2.AutoFilterState.FilterColumn filterColumn = worksheet.GetFilterColumn(column);
                        p2 = 4;
                        p3 = 2;
                        if (filterColumn.On)
                            p3 |= 0x8;
                        p5 = 0x00;
                    }
                    else
                    {
                        p2 = 1;
                        p3 = 2;
                        p5 = 80;
                    }
                    {
                        writer.WriteUInt16(0);
                        writer.WriteUInt16(0);
                        writer.WriteUInt16(p2);
                        int p4 = 0;
                        {
                            p4 |= 0x1;
                        }
                        writer.WriteByte(p4);
                        writer.WriteByte((byte)kind);
                        writer.WriteUInt16(0);
                        writer.WriteUInt16(p3);
                        writer.WriteUInt16(8);
                        writer.WriteUInt16(p5);
                        writer.textBuffer.Clear();
                        if ((writer.WriteString(ref writer.textBuffer) & 1) != 0)
                            writer.WriteZeros(1);
                    }
                }
                return true;
            }

            private CellFormula cellFormula;
            private Worksheet2 worksheet;
            private ushort dropDownLines;
            private ShapeKind kind;
            /// <summary>
            /// One-based selected position; 0 means none.
            /// </summary>
            private ushort selection;
            /// <summary>
            /// Number of live items; items.Length can be larger.
            /// </summary>
            private int count;
            private string[] items;
            /// <summary>
            /// Optional per-item values, indexed like items. Internal shapes use them to match the
            /// linked cell and to write typed values to it.
            /// </summary>
            private BondFunctions.NumericResult[] itemObjects;
            private ListSelectionMode selectionMode;
            /// <summary>
            /// One byte per item for Multi and Extended modes, set to null whenever items are
            /// replaced, cleared or removed.
            /// </summary>
            private byte[] selectionFlags;
            private bool flat;
        }
    }
}
