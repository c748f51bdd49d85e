using System;

internal partial class Calculation2
{
	/// <summary>
	/// A copy of one cell of a column store, taken to move the cell (sort, paste) or to put it back
	/// later (a queued change). fft tells which field holds the cell: ffq for a number, ffs for the
	/// slot of a text, the code for a code cell, ffr for a formula cell; an empty cell holds none.
	/// </summary>
	internal partial struct CellFormula
	{
		internal BlockKind fft;
		internal double ffq;
		internal int ffs;
		internal int code;
		internal Worksheet2.ValueSink ffr;

		internal int ᜀ()
		{
			return code;
		}

		internal bool HasFormula()
		{
			return fft == BlockKind.Formula;
		}

		/// <summary>
		/// The formula of a formula cell, from the formula blocks of its workbook set.
		/// </summary>
		internal BondFunctions.Expression GetExpression(CellNode[] blocks)
		{
			return blocks[ffr.Index2()].GetExpression();
		}

		internal BondFunctions.Expression ᜀ(CellNode[] blocks)
		{
			return GetExpression(blocks);
		}

		internal double GetNumber()
		{
			return fft == BlockKind.Number ? ffq : 0d;
		}

		internal void SetNumber(double value)
		{
			fft = BlockKind.Number;
			ffq = value;
		}
	}

	/// <summary>
	/// A text cell's entry in the text table it is recorded in.
	/// </summary>
	internal struct CellValueRef
	{
		private ValueRecorder recorder;
		private int index;

		internal void Set(ValueRecorder recorder, int index)
		{
			this.recorder = recorder;
			this.index = index;
		}

		internal ValueRecorder GetRecorder()
		{
			return recorder;
		}

		internal int GetIndex()
		{
			return index;
		}

		internal Worksheet2.TextSegment[] GetSegments()
		{
			return recorder.Entries();
		}

		/// <summary>
		/// The length of the text.
		/// </summary>
		internal int GetLength()
		{
			return recorder.Entries()[index].Length();
		}
	}
}
