using System;
using System.Collections.Generic;

/// <summary>
/// The parts of the record stream that do not depend on the workbook: the RK number of the cell
/// records.
/// </summary>
internal class RecordWriterBase
{
	/// <summary>
	/// A number as the 30-bit RK value of the RK and MULRK records: an integer or the high 30 bits
	/// of a double, either one optionally multiplied by 100. Value keeps the number whether or not
	/// it could be encoded, so a NUMBER record can be written from it.
	/// </summary>
	internal struct RkNumber
	{
		internal double Value;

		internal uint Encoded;

		internal bool TryEncode(double value)
		{
			this.Value = value;
			for (int scaled = 0; scaled < 2; scaled++)
			{
				double candidate = scaled == 0 ? value : value * 100.0;
				uint flag = (uint)(scaled == 0 ? 0 : 1);
				if (candidate >= -536870912.0 && candidate <= 536870911.0 && Math.Floor(candidate) == candidate)
				{
					int integer = (int)candidate;
					if ((scaled == 0 ? (double)integer : integer / 100.0) == value)
					{
						this.Encoded = (uint)(integer << 2) | 2u | flag;
						return true;
					}
				}
				long bits = BitConverter.DoubleToInt64Bits(candidate);
				if ((bits & 0xFFFFFFFFL) == 0)
				{
					uint high = (uint)(bits >> 32) & 0xFFFFFFFCu;
					if (Decode(high | flag) == value)
					{
						this.Encoded = high | flag;
						return true;
					}
				}
			}
			return false;
		}

		internal static double Decode(uint rk)
		{
			double number;
			if ((rk & 2u) != 0)
			{
				number = (int)rk >> 2;
			}
			else
			{
				number = BitConverter.Int64BitsToDouble((long)(rk & 0xFFFFFFFCu) << 32);
			}
			if ((rk & 1u) != 0)
			{
				number /= 100.0;
			}
			return number;
		}
	}
}

/// <summary>
/// The BIFF8 record stream of a workbook. Read: ReadRecord loads the next record, RecordType tells
/// its type, the ...At methods read at an offset from the cursor without moving it and the others
/// read at the cursor. Write: BeginRecord starts a record, the Write methods append to it and
/// EndRecord closes it; a record that grows past 8224 bytes goes on in Continue records. Several
/// members carry more than one name, the names the readers and writers of the different parts
/// call them by.
/// </summary>
internal class RecordWriter : RecordWriterBase
{
	internal const int MaxRecordLength = 8224;

	private readonly CalcEngine buildInfo;

	private EvaluationContext workbook;

	private Worksheet2 sheet;

	private readonly byte[] input;

	private int inputPosition;

	private readonly int inputEnd;

	private RecordWriterMode recordType;

	private byte[] record = new byte[MaxRecordLength];

	private int recordLength;

	private int position;

	private int styleOffset;

	private int row;

	private int column;

	private int baseRow;

	private int baseColumn;

	private byte[] output;

	private int outputLength;

	private int headerPosition = -1;

	private CharBuffer text = new CharBuffer(16);

	private BiffRecords.RecordReader drawing;

	private BondFunctions.Operand currentValue;

	private readonly LinkTable links = new LinkTable();

	private readonly Tables tables = new Tables();

	/// <summary>
	/// The number the last DecodeRk or TryReadNumber read.
	/// </summary>
	internal double Number;

	/// <summary>
	/// Set by a writer whose used range had to be cut to the limits of the format.
	/// </summary>
	internal bool DimensionsTruncated;

	/// <summary>
	/// Set by the drawing writer when it left out shapes whose anchor lies past the format's limits.
	/// </summary>
	internal bool HasSkippedShapes;

	/// <summary>
	/// The number of defined names read, the names already attached, and whether a formula read
	/// met an external reference.
	/// </summary>
	internal int ete;

	internal bool etf;

	internal bool etm;

	/// <summary>
	/// A reader over a workbook stream.
	/// </summary>
	internal RecordWriter(CalcEngine buildInfo, byte[] stream)
	{
		this.buildInfo = buildInfo;
		this.input = stream;
		this.inputEnd = stream.Length;
	}

	/// <summary>
	/// A writer; GetBytes returns what was written.
	/// </summary>
	internal RecordWriter(CalcEngine buildInfo)
	{
		this.buildInfo = buildInfo;
		this.output = new byte[4096];
	}

	internal struct StreamPosition
	{
		internal int Offset;
	}

	/// <summary>
	/// The workbook tables the cell records refer to by index: the cell formats (XF), the fonts,
	/// and the shared strings as indexes into the workbook's text table.
	/// </summary>
	internal sealed class Tables
	{
		internal readonly StyleTable Styles = new StyleTable();

		internal readonly List<FontSpec> Fonts = new List<FontSpec>();

		internal readonly List<int> SharedStrings = new List<int>();

		internal readonly Dictionary<int, int> SharedStringIndex = new Dictionary<int, int>();
	}

	internal sealed class StyleTable
	{
		private readonly List<CellRecord> formats = new List<CellRecord>();

		internal int Count
		{
			get { return formats.Count; }
		}

		internal void Add(CellRecord format)
		{
			formats.Add(format);
		}

		internal CellRecord Map(int index)
		{
			return index < formats.Count ? formats[index] : null;
		}
	}

	/// <summary>
	/// The link tables of the workbook being read, which the formulas refer to by index: defined
	/// names, external books (SUPBOOK) and their sheet ranges (EXTERNSHEET).
	/// </summary>
	internal sealed class LinkTable
	{
		internal RangeCollection<BondFunctions.NameReference, BondFunctions.NameReference.DefinedNameCollection> ᜃ;

		internal readonly EntryList<BondFunctions.DefinedName> ᜄ = new EntryList<BondFunctions.DefinedName>();

		internal readonly EntryList<BondFunctions.ResolvedRef> ᜅ = new EntryList<BondFunctions.ResolvedRef>();

		internal readonly EntryList<BondFunctions.AreaReference> ᜋ = new EntryList<BondFunctions.AreaReference>();

		internal EntryList<BondFunctions.AreaReference> Areas
		{
			get { return ᜋ; }
		}
	}

	internal sealed class EntryList<T>
	{
		private readonly List<T> items = new List<T>();

		internal int Count
		{
			get { return items.Count; }
		}

		internal int Capacity
		{
			get { return items.Capacity; }
			set { items.Capacity = Math.Max(value, items.Count); }
		}

		internal T ᜀ(int index)
		{
			return items[index];
		}

		internal T ᜤ(int index)
		{
			return items[index];
		}

		internal void ᜀ(T item)
		{
			items.Add(item);
		}
	}

	#region context

	internal CalcEngine GetBuildInfo()
	{
		return buildInfo;
	}

	internal CalcEngine euj()
	{
		return buildInfo;
	}

	internal EvaluationContext GetWorkbook()
	{
		return workbook;
	}

	internal EvaluationContext eui()
	{
		return workbook;
	}

	internal void SetWorkbook(EvaluationContext workbook)
	{
		this.workbook = workbook;
	}

	internal Worksheet2 Worksheet()
	{
		return sheet;
	}

	internal Worksheet2 euh()
	{
		return sheet;
	}

	internal Worksheet2 GetReferenceSheet()
	{
		return sheet;
	}

	protected void SetSheet(Worksheet2 sheet)
	{
		this.sheet = sheet;
	}

	internal Tables Context
	{
		get { return tables; }
	}

	internal LinkTable etd
	{
		get { return links; }
	}

	internal LinkTable State
	{
		get { return links; }
	}

	/// <summary>
	/// The scratch operand a writer loads each cell value into.
	/// </summary>
	internal BondFunctions.Operand CurrentValue
	{
		get
		{
			if (currentValue == null)
			{
				currentValue = new BondFunctions.Operand();
			}
			return currentValue;
		}
	}

	internal BondFunctions.Operand etn
	{
		get { return CurrentValue; }
	}

	/// <summary>
	/// The scratch text of the stream; the names are those its callers use.
	/// </summary>
	internal ref CharBuffer Text
	{
		get { return ref text; }
	}

	internal ref CharBuffer TextBuffer
	{
		get { return ref text; }
	}

	internal ref CharBuffer textBuffer
	{
		get { return ref text; }
	}

	internal ref CharBuffer Buffer
	{
		get { return ref text; }
	}

	internal ref CharBuffer etl
	{
		get { return ref text; }
	}

	/// <summary>
	/// The drawing (Escher) records over this stream.
	/// </summary>
	internal BiffRecords.RecordReader DrawingStream()
	{
		if (drawing == null)
		{
			drawing = new BiffRecords.RecordReader(this);
		}
		return drawing;
	}

	internal BiffRecords.RecordReader ᜁ()
	{
		return DrawingStream();
	}

	internal void ThrowCorrupt()
	{
		buildInfo.ThrowCorruptStream();
	}

	internal void euv()
	{
		ThrowCorrupt();
	}

	internal void ᣇ()
	{
		ThrowCorrupt();
	}

	internal void euw(string message)
	{
		buildInfo.ThrowIOError(message);
	}

	#endregion

	#region reading

	internal RecordWriterMode RecordType()
	{
		return recordType;
	}

	/// <summary>
	/// Loads the next record. A stream that ends before its Eof is corrupt.
	/// </summary>
	internal void ReadRecord()
	{
		if (inputPosition + 4 > inputEnd)
		{
			ThrowCorrupt();
		}
		recordType = (RecordWriterMode)(input[inputPosition] | input[inputPosition + 1] << 8);
		int length = input[inputPosition + 2] | input[inputPosition + 3] << 8;
		inputPosition += 4;
		if (inputPosition + length > inputEnd)
		{
			ThrowCorrupt();
		}
		if (length > record.Length)
		{
			record = new byte[length];
		}
		System.Buffer.BlockCopy(input, inputPosition, record, 0, length);
		inputPosition += length;
		recordLength = length;
		position = 0;
		styleOffset = 0;
	}

	/// <summary>
	/// Joins the Continue records after the current record to it, for data split over records
	/// anywhere (the drawing group).
	/// </summary>
	internal void JoinContinues()
	{
		while (inputPosition + 4 <= inputEnd && (input[inputPosition] | input[inputPosition + 1] << 8) == (int)RecordWriterMode.Continue)
		{
			int length = input[inputPosition + 2] | input[inputPosition + 3] << 8;
			if (inputPosition + 4 + length > inputEnd)
			{
				ThrowCorrupt();
			}
			if (recordLength + length > record.Length)
			{
				byte[] grown = new byte[recordLength + length];
				System.Buffer.BlockCopy(record, 0, grown, 0, recordLength);
				record = grown;
			}
			System.Buffer.BlockCopy(input, inputPosition + 4, record, recordLength, length);
			recordLength += length;
			inputPosition += 4 + length;
		}
	}

	/// <summary>
	/// Before a formula that belongs to no cell (a control's linked cell or list range): its
	/// references count from A1.
	/// </summary>
	internal void ᜣ()
	{
		SetBase(0, 0);
	}

	/// <summary>
	/// Moves the stream to the record at a stream offset, such as the start of a sheet.
	/// </summary>
	internal void SeekStream(int offset)
	{
		if (offset < 0 || offset > inputEnd)
		{
			ThrowCorrupt();
		}
		inputPosition = offset;
		recordLength = 0;
		position = 0;
	}

	internal int Remaining()
	{
		return recordLength - position;
	}

	internal int RemainingLength()
	{
		return recordLength - position;
	}

	internal int ᜍ()
	{
		return recordLength - position;
	}

	internal int RecordLength()
	{
		return headerPosition >= 0 ? outputLength - headerPosition - 4 : recordLength;
	}

	/// <summary>
	/// The rest of the record, read as drawing records.
	/// </summary>
	internal BiffRecords.RecordReader GetPayload()
	{
		return DrawingStream();
	}

	internal void RequireLength(int length)
	{
		if (recordLength - position < length)
		{
			ThrowCorrupt();
		}
	}

	private int At(int offset, int size)
	{
		int index = position + offset;
		if (offset < 0 || index + size > recordLength)
		{
			ThrowCorrupt();
		}
		return index;
	}

	private int Next(int size)
	{
		int index = At(0, size);
		position += size;
		return index;
	}

	internal void SetOffset(int offset)
	{
		At(0, offset);
		position += offset;
	}

	internal void Skip(int count)
	{
		SetOffset(count);
	}

	internal void euj(int count)
	{
		SetOffset(count);
	}

	internal byte ReadByteAt(int offset)
	{
		return record[At(offset, 1)];
	}

	internal int ReadIntAt(int offset)
	{
		return record[At(offset, 1)];
	}

	internal int ReadUInt16At(int offset)
	{
		int index = At(offset, 2);
		return record[index] | record[index + 1] << 8;
	}

	internal int ᜍ(int offset)
	{
		return ReadUInt16At(offset);
	}

	internal int PeekUInt16(int offset)
	{
		return ReadUInt16At(offset);
	}

	internal int ReadInt16At(int offset)
	{
		return (short)ReadUInt16At(offset);
	}

	internal int ReadInt32At(int offset)
	{
		int index = At(offset, 4);
		return BitConverter.ToInt32(record, index);
	}

	internal uint ReadUInt32At(int offset)
	{
		return (uint)ReadInt32At(offset);
	}

	internal byte ReadByte()
	{
		return record[Next(1)];
	}

	internal int eup()
	{
		return ReadByte();
	}

	internal ushort ReadUInt16()
	{
		int index = Next(2);
		return (ushort)(record[index] | record[index + 1] << 8);
	}

	internal ushort ᜠ()
	{
		return ReadUInt16();
	}

	internal int eut()
	{
		return ReadUInt16();
	}

	internal short ReadInt16()
	{
		return (short)ReadUInt16();
	}

	internal int ᜇ()
	{
		return ReadInt16();
	}

	internal bool ReadBoolean()
	{
		return ReadUInt16() != 0;
	}

	internal int ReadInt32()
	{
		return BitConverter.ToInt32(record, Next(4));
	}

	internal int gvl()
	{
		return ReadInt32();
	}

	internal uint ReadUInt32()
	{
		return (uint)ReadInt32();
	}

	internal uint ᜡ()
	{
		return ReadUInt32();
	}

	internal double ReadDoubleValue()
	{
		return BitConverter.ToDouble(record, Next(8));
	}

	/// <summary>
	/// A colour of the chart records given by its palette index (icv, two bytes): 8 to 63 are the
	/// workbook's colours, 0 to 7 the first eight of them; the automatic and system colours read
	/// as window text.
	/// </summary>
	internal SpreadsheetGear.Color ᜟ()
	{
		int index = ReadUInt16();
		if (index >= 64 || sheet == null)
		{
			return SpreadsheetGear.SystemColors.WindowText;
		}
		return ((SpreadsheetGear.IWorkbook)sheet.Context).Colors[index < 8 ? index : index - 8];
	}

	internal byte[] ReadBytes(int count)
	{
		byte[] bytes = new byte[count];
		ReadBytes(bytes, 0, count);
		return bytes;
	}

	internal byte[] ᜇ(int count)
	{
		return ReadBytes(count);
	}

	internal void ReadBytes(byte[] buffer, int offset, int count)
	{
		System.Buffer.BlockCopy(record, Next(count), buffer, offset, count);
	}

	/// <summary>
	/// Reads the number at the cursor into Number; false when it is not a finite number.
	/// </summary>
	internal bool TryReadNumber()
	{
		Number = ReadDoubleValue();
		return !double.IsNaN(Number) && !double.IsInfinity(Number);
	}

	internal bool TryReadNumberAt(int offset)
	{
		Number = BitConverter.ToDouble(record, At(offset, 8));
		return !double.IsNaN(Number) && !double.IsInfinity(Number);
	}

	/// <summary>
	/// Decodes the RK value at the offset into Number; 0 when it is a finite number.
	/// </summary>
	internal int DecodeRk(int offset)
	{
		Number = RkNumber.Decode(ReadUInt32At(offset));
		return double.IsNaN(Number) || double.IsInfinity(Number) ? 1 : 0;
	}

	/// <summary>
	/// Reads the row and column of a cell record at the offset and gives the cell of the sheet
	/// being read the format whose index follows them. Formulas read after it are relative to
	/// this cell.
	/// </summary>
	internal void ReadCellAddress(int offset)
	{
		At(offset, 6);
		row = ReadUInt16At(offset);
		column = ReadUInt16At(offset + 2);
		styleOffset = offset + 4;
		baseRow = row;
		baseColumn = column;
		if (!RangeUtil.IsValidRow(row) || !RangeUtil.IsValidColumn(column))
		{
			ThrowCorrupt();
		}
		if (sheet != null)
		{
			sheet.SetCellFormatIfNotDefault(row, column, ReadStyleIndex());
		}
	}

	internal int Row()
	{
		return row;
	}

	internal int Column()
	{
		return column;
	}

	protected void SetBase(int row, int column)
	{
		baseRow = row;
		baseColumn = column;
	}

	internal int ᜑ()
	{
		return baseRow;
	}

	internal int ᜐ()
	{
		return baseColumn;
	}

	internal void SetStyleOffset(int offset)
	{
		styleOffset = offset;
	}

	/// <summary>
	/// The cell format whose XF index is at the style offset.
	/// </summary>
	internal CellRecord ReadStyleIndex()
	{
		int index = ReadUInt16At(styleOffset);
		if (index >= tables.Styles.Count)
		{
			ThrowCorrupt();
		}
		return tables.Styles.Map(index);
	}

	/// <summary>
	/// The text-table index of a shared string, with one more reference from the cell at row of
	/// the column.
	/// </summary>
	internal int ResolveSharedString(Calculation2 cells, uint index, int row)
	{
		if (index >= (uint)tables.SharedStrings.Count)
		{
			ThrowCorrupt();
		}
		int textIndex = tables.SharedStrings[(int)index];
		workbook.SharedStrings().ᜀ(textIndex, cells, row);
		return textIndex;
	}

	/// <summary>
	/// Reads a string of 16-bit length (XLUnicodeString) into the buffer and returns the number of
	/// bytes it took.
	/// </summary>
	internal int ᜀ(ref CharBuffer buffer)
	{
		int length = ReadUInt16();
		int options = ReadByte();
		return 3 + ᜀ(length, options, ref buffer);
	}

	internal void ReadString(ref CharBuffer buffer)
	{
		ᜀ(ref buffer);
	}

	internal void ReadBlob(ref CharBuffer buffer)
	{
		ᜀ(ref buffer);
	}

	/// <summary>
	/// Reads the characters of a string whose length and option byte were read: bit 0 of the
	/// options for two-byte characters, bit 3 for formatting runs and bit 2 for phonetic data, whose
	/// counts come before the characters and whose data after them (both skipped). The characters
	/// go on in a Continue record, which starts with a new option byte. Returns the bytes read.
	/// </summary>
	internal int ᜀ(int length, int options, ref CharBuffer buffer)
	{
		int start = position;
		int runs = (options & 8) != 0 ? ReadUInt16() : 0;
		int extra = (options & 4) != 0 ? ReadInt32() : 0;
		buffer.SetLength(length);
		char[] chars = buffer.Chars();
		int read = 0;
		int consumed = 0;
		while (read < length)
		{
			if (position == recordLength)
			{
				consumed += position - start;
				ReadRecord();
				if (recordType != RecordWriterMode.Continue)
				{
					ThrowCorrupt();
				}
				options = (options & ~1) | (ReadByte() & 1);
				start = 0;
			}
			if ((options & 1) != 0)
			{
				chars[++read] = (char)ReadUInt16();
			}
			else
			{
				chars[++read] = (char)ReadByte();
			}
		}
		Skip(Math.Min(runs * 4 + extra, recordLength - position));
		return consumed + position - start;
	}

	/// <summary>
	/// Hands the next length bytes to a token reader for a formula; the data after the tokens
	/// (array constants, area lists) is read from the stream after them.
	/// </summary>
	internal void ᜀ(int length, out BondFunctions.Criteria.FormulaReader tokens, BondFunctions.DefinedName extra)
	{
		int start = Next(length);
		tokens = new BondFunctions.Criteria.FormulaReader(record, length, start, extra);
	}

	/// <summary>
	/// Reads runCount formatting runs (character position and font index); runs at or past the end
	/// of the text are dropped and runCount is set to the runs kept.
	/// </summary>
	internal CharBuffer.NumberSection[] ReadRuns(ref int runCount, int textLength)
	{
		List<CharBuffer.NumberSection> runs = new List<CharBuffer.NumberSection>(runCount);
		for (int i = 0; i < runCount; i++)
		{
			int first = ReadUInt16();
			int font = ReadUInt16();
			// Font index 4 does not exist in the binary format, so the later ones are one less in
			// the table.
			if (font > 4)
			{
				font--;
			}
			if (first < textLength && font < tables.Fonts.Count)
			{
				runs.Add(new CharBuffer.NumberSection(first, tables.Fonts[font]));
			}
		}
		runCount = runs.Count;
		return runs.ToArray();
	}

	#endregion

	#region writing

	internal byte[] GetBytes()
	{
		byte[] bytes = new byte[outputLength];
		System.Buffer.BlockCopy(output, 0, bytes, 0, outputLength);
		return bytes;
	}

	private void Grow(int count)
	{
		if (outputLength + count > output.Length)
		{
			byte[] grown = new byte[Math.Max(output.Length * 2, outputLength + count)];
			System.Buffer.BlockCopy(output, 0, grown, 0, outputLength);
			output = grown;
		}
	}

	private void PutUInt16(int index, int value)
	{
		output[index] = (byte)value;
		output[index + 1] = (byte)(value >> 8);
	}

	private void WriteHeader(RecordWriterMode type)
	{
		Grow(4);
		headerPosition = outputLength;
		PutUInt16(outputLength, (int)type);
		PutUInt16(outputLength + 2, 0);
		outputLength += 4;
	}

	internal void BeginRecord(RecordWriterMode type)
	{
		if (headerPosition >= 0)
		{
			EndRecord();
		}
		WriteHeader(type);
	}

	internal void ᜀ(RecordWriterMode type)
	{
		BeginRecord(type);
	}

	internal void EndRecord()
	{
		if (headerPosition >= 0)
		{
			PutUInt16(headerPosition + 2, outputLength - headerPosition - 4);
			headerPosition = -1;
		}
	}

	internal void ᜊ()
	{
		EndRecord();
	}

	/// <summary>
	/// Ends the record of a conditional format block's rules; a block whose header was skipped
	/// has none open.
	/// </summary>
	internal void WriteBlockEnd()
	{
		EndRecord();
	}

	/// <summary>
	/// The chart BEGIN and END records that bracket the records of a chart element.
	/// </summary>
	internal void WriteChartBegin()
	{
		BeginRecord((RecordWriterMode)0x1033);
		EndRecord();
	}

	internal void WriteChartEnd()
	{
		BeginRecord((RecordWriterMode)0x1034);
		EndRecord();
	}

	/// <summary>
	/// Ends the drawing record before an object record is written into the drawing data.
	/// </summary>
	internal void BeginObject()
	{
		EndRecord();
	}

	/// <summary>
	/// Ends the object's records and goes on with a record of the given type.
	/// </summary>
	internal void Finish(RecordWriterMode type)
	{
		BeginRecord(type);
	}

	/// <summary>
	/// Makes room for count bytes in the record, going on in a Continue record when they do not
	/// fit; true when a Continue record was started.
	/// </summary>
	internal bool Reserve(int count)
	{
		Grow(count + 4);
		if (headerPosition >= 0 && outputLength - headerPosition - 4 + count > MaxRecordLength)
		{
			EndRecord();
			WriteHeader(RecordWriterMode.Continue);
			return true;
		}
		return false;
	}

	internal void ᜀ(int count)
	{
		Reserve(count);
	}

	/// <summary>
	/// The position of the next byte in the record.
	/// </summary>
	internal int ᜏ()
	{
		return outputLength - headerPosition - 4;
	}

	/// <summary>
	/// Takes back the open record, header and all (an empty drawing record after the last object).
	/// </summary>
	internal void DiscardRecord()
	{
		if (headerPosition >= 0)
		{
			outputLength = headerPosition;
			headerPosition = -1;
		}
	}

	/// <summary>
	/// The position of the next byte in the stream, for a length patched later.
	/// </summary>
	internal uint ᜄ()
	{
		return (uint)outputLength;
	}

	internal void ᜀ(ref StreamPosition mark)
	{
		mark.Offset = outputLength;
	}

	internal void ᜀ(ref StreamPosition mark, uint start, uint length)
	{
		if (mark.Offset + 4 > outputLength || start > (uint)outputLength)
		{
			ThrowCorrupt();
		}
		PutUInt16(mark.Offset, (int)(length & 0xFFFF));
		PutUInt16(mark.Offset + 2, (int)(length >> 16));
	}

	/// <summary>
	/// Sets a byte already written in the record.
	/// </summary>
	protected void Patch(int offset, byte value)
	{
		output[headerPosition + 4 + offset] = value;
	}

	internal void WriteByte(int value)
	{
		Reserve(1);
		output[outputLength++] = (byte)value;
	}

	internal void eul(int value)
	{
		WriteByte(value);
	}

	internal void WriteUInt16(int value)
	{
		Reserve(2);
		PutUInt16(outputLength, value);
		outputLength += 2;
	}

	internal void WriteShort(int value)
	{
		WriteUInt16(value);
	}

	internal void WriteInt16(int value)
	{
		WriteUInt16(value);
	}

	internal void euq(int value)
	{
		WriteUInt16(value);
	}

	internal void eum(int value)
	{
		WriteUInt16(value);
	}

	internal void Write(bool value)
	{
		WriteUInt16(value ? 1 : 0);
	}

	internal void WriteInt32(int value)
	{
		Reserve(4);
		PutUInt16(outputLength, value & 0xFFFF);
		PutUInt16(outputLength + 2, value >> 16 & 0xFFFF);
		outputLength += 4;
	}

	internal void gvf(int value)
	{
		WriteInt32(value);
	}

	internal void eun(int value)
	{
		WriteInt32(value);
	}

	internal void WriteUInt32(uint value)
	{
		WriteInt32((int)value);
	}

	internal void Write(double value)
	{
		Reserve(8);
		byte[] bytes = BitConverter.GetBytes(value);
		System.Buffer.BlockCopy(bytes, 0, output, outputLength, 8);
		outputLength += 8;
	}

	internal void WriteDouble(double value)
	{
		Write(value);
	}

	internal void WriteNumber(ref RkNumber number)
	{
		Write(number.Value);
	}

	internal void WriteRk(ref RkNumber number)
	{
		WriteUInt32(number.Encoded);
	}

	internal void WriteZeros(int count)
	{
		for (int i = 0; i < count; i++)
		{
			WriteByte(0);
		}
	}

	internal void eur(int count)
	{
		WriteZeros(count);
	}

	/// <summary>
	/// Keeps a range list's count and its first range (ten bytes) in one record.
	/// </summary>
	internal void Align()
	{
		Reserve(10);
	}

	internal void WriteBytes(byte[] bytes, int offset, int count)
	{
		while (count > 0)
		{
			Reserve(1);
			int chunk = Math.Min(count, MaxRecordLength - ᜏ());
			System.Buffer.BlockCopy(bytes, offset, output, outputLength, chunk);
			outputLength += chunk;
			offset += chunk;
			count -= chunk;
		}
	}

	/// <summary>
	/// Appends whole records written by another writer after the records of this one.
	/// </summary>
	internal void AppendRecords(byte[] records)
	{
		EndRecord();
		Grow(records.Length);
		System.Buffer.BlockCopy(records, 0, output, outputLength, records.Length);
		outputLength += records.Length;
	}

	internal void Write(byte[] bytes)
	{
		WriteBytes(bytes, 0, bytes.Length);
	}

	internal void WriteXfIndex(CellRecord format)
	{
		WriteUInt16(format != null ? format.XfIndex() : 15);
	}

	/// <summary>
	/// Writes a string of 16-bit length (XLUnicodeString), one byte a character when every
	/// character fits in one, and returns the bytes it took. A string split by a Continue record
	/// repeats its option byte there.
	/// </summary>
	internal int WriteString(ref CharBuffer buffer)
	{
		int length = buffer.Length();
		bool compressed = buffer.IsCompressible();
		char[] chars = buffer.Chars();
		Reserve(4);
		WriteUInt16(length);
		WriteByte(compressed ? 0 : 1);
		for (int i = 1; i <= length; i++)
		{
			if (Reserve(compressed ? 1 : 2))
			{
				WriteByte(compressed ? 0 : 1);
			}
			if (compressed)
			{
				WriteByte(chars[i]);
			}
			else
			{
				WriteUInt16(chars[i]);
			}
		}
		return 3 + (compressed ? length : length * 2);
	}

	internal void ᜁ(ref CharBuffer buffer)
	{
		WriteString(ref buffer);
	}

	internal void WriteBuffer(ref CharBuffer buffer)
	{
		WriteString(ref buffer);
	}

	/// <summary>
	/// The shared-string index of a text-table entry, adding it to the table of the stream the
	/// first time.
	/// </summary>
	internal int AddSharedString(int textIndex)
	{
		int index;
		if (!tables.SharedStringIndex.TryGetValue(textIndex, out index))
		{
			index = tables.SharedStrings.Count;
			tables.SharedStrings.Add(textIndex);
			tables.SharedStringIndex.Add(textIndex, index);
		}
		return index;
	}

	#endregion
}
