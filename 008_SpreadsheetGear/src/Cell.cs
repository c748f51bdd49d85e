using System;

// Compact row/column coordinate kept as a value type, together with a small set of state flags.
internal struct Cell
{
    #region Instance Members

    /// <summary>
    /// Rows are kept as a full int, but the column is narrowed to a short, so any column value
    /// above 32767 wraps on assignment.
    /// </summary>
    int row;
    short column;
    byte state;   // Holds the CellFlags bits.
    internal byte spare;

    #endregion

    #region Instance Methods

    /// <summary>
    /// The hash is row * 31 + column, so cell (2, 5) gives 67. Cells in different positions can
    /// share a key, such as (0, 67), so a matching key does not prove equality.
    /// </summary>
    internal int HashKey()
    {
        return row * 31 + column;
    }

    /// <summary>
    /// Equality compares only row and column and never looks at the flag byte.
    /// </summary>
    internal bool IsSameAs(ref Cell other)
    {
        return row == other.row && column == other.column;
    }

    internal bool IsAt(int row, int column)
    {
        return this.row == row && this.column == column;
    }

    #endregion

    /// <summary>
    /// A new cell always starts with every flag cleared and spare set to zero.
    /// </summary>
    internal Cell(int row, int column)
    {
        this.row = row;
        this.column = (short)column;
        byte flags;
        spare = flags = 0;
        state = flags;
    }

    internal int Column()
    {
        return column;
    }

    internal void Column(int value)
    {
        column = (short)value;
    }

    internal bool Locked()
    {
        return (Flags() & CellFlags.Locked) != 0;
    }

    internal void Locked(bool value)
    {
        if (value)
            Flags(Flags() | CellFlags.Locked);
        else
            Flags(Flags() & ~CellFlags.Locked);
    }

    internal bool Dirty()
    {
        return (Flags() & CellFlags.Dirty) != 0;
    }

    internal void Dirty(bool value)
    {
        if (value)
            Flags(Flags() | CellFlags.Dirty);
        else
            Flags(Flags() & ~CellFlags.Dirty);
    }

    internal bool Merged()
    {
        return (Flags() & CellFlags.Merged) != 0;
    }

    internal void Merged(bool value)
    {
        if (value)
            Flags(Flags() | CellFlags.Merged);
        else
            Flags(Flags() & ~CellFlags.Merged);
    }

    internal bool Hidden()
    {
        return (Flags() & CellFlags.Hidden) != 0;
    }

    internal void Hidden(bool value)
    {
        if (value)
            Flags(Flags() | CellFlags.Hidden);
        else
            Flags(Flags() & ~CellFlags.Hidden);
    }

    internal int Row()
    {
        return row;
    }

    internal void Row(int value)
    {
        row = value;
    }

    /// <summary>
    /// The column delta is cast to short before it is added, so it wraps in the same way as
    /// Column(int).
    /// </summary>
    internal void Shift(int rows, int columns)
    {
        row += rows;
        column += (short)columns;
    }

    internal void Assign(int row, int column)
    {
        this.row = row;
        this.column = (short)column;
    }

    internal void ClearRelativeMarkers()
    {
        Flags(Flags() & ~(CellFlags.Locked | CellFlags.Hidden));
    }

    [Flags]
    private enum CellFlags
    {
        Locked = 0x01,
        Hidden = 0x02,
        Dirty = 0x04,
        Merged = 0x08
    }

    /// <summary>
    /// The flags live in one byte, so only the low eight bits of CellFlags can be stored.
    /// </summary>
    private CellFlags Flags()
    {
        return (CellFlags)state;
    }

    private void Flags(CellFlags value)
    {
        state = (byte)value;
    }

    #region the names other code uses
    /// <summary>
    /// In a parsed reference, a relative row is marked with the Hidden bit and a relative column
    /// with the Locked bit (see FormatCursor and Range2.Normalize).
    /// </summary>
    internal bool IsRowRelative()
    {
        return Hidden();
    }

    internal bool ᜃ()
    {
        return Locked();
    }

    internal bool ᜀ(int row, int column)
    {
        return IsAt(row, column);
    }

    /// <summary>
    /// A reference moved off the sheet's grid, which formula text writes as #REF!.
    /// </summary>
    internal bool ᜅ()
    {
        return !RangeUtil.IsValidCell(row, column);
    }

    internal int GetRow()
    {
        return row;
    }

    internal int GetColumn()
    {
        return column;
    }

    /// <summary>
    /// A byte a holder may use for its own purpose: a range's kind (cells, rows or columns) is
    /// kept in its start corner's byte. New cells start with 0.
    /// </summary>
    internal byte Kind
    {
        get { return spare; }
        set { spare = value; }
    }
    #endregion
}
