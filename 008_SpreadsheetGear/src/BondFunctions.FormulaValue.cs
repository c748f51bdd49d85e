using System;

internal partial class BondFunctions
{
	/// <summary>The modes of the value collection of an evaluation (FormulaValue).</summary>
	internal static class FrameStack
	{
		/// <summary>
		/// Which values of referenced cells the collecting function gets: Default numbers only;
		/// IncludeText also text (as 0) and truth values (MAXA, MINA and the like).
		/// </summary>
		internal enum FrameKind
		{
			Default,
			ᜀ,
			Normal,
			IncludeText,
			Numbers,
			NonBlank,
			Accumulate,
			Collect
		}

		/// <summary>
		/// How errors in the collected values are treated: Default ends the evaluation with the
		/// error; ᜀ and FrameKind let the collecting function keep going while it owns the
		/// collection, the error being kept in the evaluation.
		/// </summary>
		internal enum ErrorMode
		{
			Default,
			ᜀ,
			FrameKind
		}
	}

	/// <summary>
	/// The running totals and value lists of the function that is collecting values (the
	/// statistical and aggregate functions): its sum or mean, sum of squares, count and pass, a
	/// list of numbers, a list of counts and a list of frequencies. A function saves the fields it
	/// changes and restores them, so an enclosing collecting function keeps its own state; the
	/// lists are cut back to the length they had.
	/// </summary>
	internal struct FormulaValue
	{
		private double mean;
		private double sumOfSquares;
		private int count;
		private int pass;
		private Expression currentFunction;
		private FrameStack.ErrorMode errorMode;
		private FrameStack.FrameKind mode;
		internal bool ehb;
		internal double Value1;
		internal double Value2;
		internal double Value3;
		internal double Value4;
		internal double Value5;
		internal double Value6;
		private double[] values;
		private int valueCount;
		private int valueMark;
		private int[] counts;
		private int countLength;
		private int[] frequencies;
		private int frequencyCount;

		/// <summary>The running sum of a first pass, the mean from then on.</summary>
		internal double Mean { get { return this.mean; } set { this.mean = value; } }
		internal double egn { get { return this.mean; } set { this.mean = value; } }
		internal double SumOfSquares { get { return this.sumOfSquares; } set { this.sumOfSquares = value; } }
		internal double ego { get { return this.sumOfSquares; } set { this.sumOfSquares = value; } }
		internal int Count { get { return this.count; } set { this.count = value; } }
		internal int ᜏ { get { return this.count; } set { this.count = value; } }
		/// <summary>0 for the pass that sums, 1 for the pass over the deviations.</summary>
		internal int Pass { get { return this.pass; } set { this.pass = value; } }
		internal int eha { get { return this.pass; } set { this.pass = value; } }
		/// <summary>The function the collected values are handed to (its PushNumber and relatives).</summary>
		internal Expression CurrentFunction { get { return this.currentFunction; } set { this.currentFunction = value; } }
		internal Expression Owner { get { return this.currentFunction; } set { this.currentFunction = value; } }
		internal Expression egz { get { return this.currentFunction; } set { this.currentFunction = value; } }
		internal FrameStack.ErrorMode ErrorHandlingMode { get { return this.errorMode; } set { this.errorMode = value; } }
		internal FrameStack.ErrorMode ehc { get { return this.errorMode; } set { this.errorMode = value; } }
		internal FrameStack.FrameKind Mode { get { return this.mode; } set { this.mode = value; } }

		/// <summary>Only numbers are collected (no text or truth values from references).</summary>
		internal bool IsNumericOnly()
		{
			return this.mode != FrameStack.FrameKind.IncludeText;
		}

		// ---- numbers ----

		internal double[] GetValues()
		{
			if (this.values == null)
			{
				this.values = new double[16];
			}
			return this.values;
		}

		internal double[] ᜌ()
		{
			return this.GetValues();
		}

		internal int GetValueCount()
		{
			return this.valueCount;
		}

		internal int ValueCount()
		{
			return this.valueCount;
		}

		internal int ᜍ()
		{
			return this.valueCount;
		}

		internal void SetValueCount(int length)
		{
			this.valueCount = length;
		}

		internal void Truncate(int length)
		{
			this.valueCount = length;
		}

		internal void ᜈ(int length)
		{
			this.valueCount = length;
		}

		private void EnsureValues(int extra)
		{
			double[] buffer = this.GetValues();
			if (this.valueCount + extra > buffer.Length)
			{
				Array.Resize(ref this.values, Math.Max(buffer.Length * 2, this.valueCount + extra));
			}
		}

		internal void AddValue(double value)
		{
			this.EnsureValues(1);
			this.values[this.valueCount++] = value;
		}

		internal void ᜁ(double value)
		{
			this.AddValue(value);
		}

		internal void AddZero()
		{
			this.AddValue(0.0);
		}

		/// <summary>An empty cell of the data: it takes a place of its own, as 0.</summary>
		internal void AddBlank()
		{
			this.AddValue(0.0);
		}

		internal void AddValues(double[] source, int start, int length)
		{
			this.EnsureValues(length);
			Array.Copy(source, start, this.values, this.valueCount, length);
			this.valueCount += length;
		}

		internal void AddNumber(double value)
		{
			this.AddValue(value);
		}

		internal void AddEmpty()
		{
			this.AddBlank();
		}

		internal void AddRange(double[] source, int start, int length)
		{
			this.AddValues(source, start, length);
		}

		/// <summary>Leaves count places (as 0) in the list, for values that are not collected.</summary>
		internal void Skip(int count)
		{
			this.EnsureValues(count);
			Array.Clear(this.values, this.valueCount, count);
			this.valueCount += count;
		}

		internal void Skip()
		{
			this.Skip(1);
		}

		/// <summary>A function is collecting, or values are held.</summary>
		internal bool IsSet()
		{
			return this.currentFunction != null || this.valueCount != 0;
		}

		/// <summary>The length of the list, for Restore.</summary>
		internal int Position()
		{
			return this.valueCount;
		}

		/// <summary>
		/// Clears the running totals, the function and the modes, so that formulas calculated
		/// meanwhile start from a fresh frame; the list is kept (Restore cuts it back).
		/// </summary>
		internal void Reset()
		{
			this.mean = 0.0;
			this.sumOfSquares = 0.0;
			this.count = 0;
			this.pass = 0;
			this.currentFunction = null;
			this.errorMode = FrameStack.ErrorMode.Default;
			this.mode = FrameStack.FrameKind.Default;
		}

		internal void Restore(int position)
		{
			this.valueCount = position;
		}

		internal void ᜀ(double[] source, int start, int length)
		{
			this.AddValues(source, start, length);
		}

		/// <summary>The numbers among the cells; other values are left out.</summary>
		internal void AddValues(Worksheet2.ValueSink[] cells, int start, int length)
		{
			this.EnsureValues(length);
			for (int i = 0; i < length; i++)
			{
				if (cells[start + i].IsNumber())
				{
					this.values[this.valueCount++] = cells[start + i].NumberValueGet();
				}
			}
		}

		internal void ᜀ(Worksheet2.ValueSink[] cells, int start, int length)
		{
			this.AddValues(cells, start, length);
		}

		/// <summary>Marks where this function's numbers start; EndValues cuts the list back to it.</summary>
		internal void BeginValues()
		{
			this.valueMark = this.valueCount;
		}

		internal void ᜈ()
		{
			this.BeginValues();
		}

		internal void EndValues()
		{
			this.valueCount = this.valueMark;
		}

		internal void ᜆ()
		{
			this.EndValues();
		}

		// ---- counts ----

		internal void PrepareCounts()
		{
			if (this.counts == null)
			{
				this.counts = new int[16];
			}
		}

		internal int[] GetCounts()
		{
			this.PrepareCounts();
			return this.counts;
		}

		internal int GetCountLength()
		{
			return this.countLength;
		}

		internal void SetCountLength(int length)
		{
			this.countLength = length;
		}

		internal void AddCount(int value)
		{
			this.PrepareCounts();
			if (this.countLength == this.counts.Length)
			{
				Array.Resize(ref this.counts, this.counts.Length * 2);
			}
			this.counts[this.countLength++] = value;
		}

		// ---- frequencies ----

		internal void AddFrequency(int value)
		{
			if (this.frequencies == null)
			{
				this.frequencies = new int[16];
			}
			else if (this.frequencyCount == this.frequencies.Length)
			{
				Array.Resize(ref this.frequencies, this.frequencies.Length * 2);
			}
			this.frequencies[this.frequencyCount++] = value;
		}

		internal int[] GetFrequencies()
		{
			return this.frequencies;
		}

		internal int GetFrequencyCount()
		{
			return this.frequencyCount;
		}

		/// <summary>Drops the frequencies after the first length (those a finished call added).</summary>
		internal void SetFrequencyCount(int length)
		{
			this.frequencyCount = length;
		}

		/// <summary>
		/// When nothing is collected any more, lists that grew large are dropped so an evaluation
		/// does not hold on to them.
		/// </summary>
		internal void ReleaseBuffers()
		{
			if (this.valueCount == 0 && this.values != null && this.values.Length > 4096)
			{
				this.values = null;
			}
			if (this.countLength == 0 && this.counts != null && this.counts.Length > 4096)
			{
				this.counts = null;
			}
			if (this.valueCount == 0)
			{
				this.frequencies = null;
				this.frequencyCount = 0;
			}
		}

		internal void Release()
		{
			this.ReleaseBuffers();
		}
	}
}
