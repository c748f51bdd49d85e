/// <summary>
/// The record stream of a workbook with the state its formulas are read and written with: the
/// sheet being read, the cell relative references count from, and whether the defined names
/// still wait to be attached.
/// </summary>
internal class IFormulaReader : RecordWriter
{
	/// <summary>
	/// The substream type of a BOF record.
	/// </summary>
	internal enum RecordFlag : ushort
	{
		WorkbookGlobals = 0x0005,
		VisualBasic = 0x0006,
		Worksheet = 0x0010,
		Chart = 0x0020,
		Macro = 0x0040,
		Workspace = 0x0100
	}

	/// <summary>
	/// Set once the workbook part of the stream has been read, so a sheet read after it hands the
	/// stream to its formula engine first.
	/// </summary>
	internal bool Prepared;

	/// <summary>
	/// Set while the defined names read from the stream still wait to be attached to the formula
	/// engine.
	/// </summary>
	internal bool ᜃ;

	internal IFormulaReader(CalcEngine buildInfo, byte[] stream)
		: base(buildInfo, stream)
	{
	}

	internal IFormulaReader(CalcEngine buildInfo)
		: base(buildInfo)
	{
	}

	internal void Attach(Worksheet2 sheet)
	{
		SetSheet(sheet);
	}

	/// <summary>
	/// Sets a byte already written in the current record.
	/// </summary>
	internal void Attach(int offset, byte value)
	{
		Patch(offset, value);
	}

	internal void Attach(double value)
	{
		Write(value);
	}

	internal void ReadDouble(ref double value)
	{
		value = ReadDoubleValue();
	}

	internal void ᜁ(uint value)
	{
		WriteUInt32(value);
	}

	internal void ᜀ(byte[] bytes)
	{
		WriteBytes(bytes, 0, bytes.Length);
	}

	/// <summary>
	/// The cell the relative references of the formulas read next count from.
	/// </summary>
	internal void SetBaseCell(int row, int column)
	{
		SetBase(row, column);
	}

	/// <summary>
	/// The cell the relative references of the formulas written next count from.
	/// </summary>
	internal void SetCellPosition(int row, int column)
	{
		SetBase(row, column);
	}

	internal void WriteAnchor(int row, int column)
	{
		SetBase(row, column);
	}
}
