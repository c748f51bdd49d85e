using System;
using SpreadsheetGear;

internal partial class BondFunctions
{
	/// <summary>
	/// What the workbook, the sort and the form controls read from an evaluated formula: the
	/// range a reference stands for, its value as an object, one element, the first cell (ToRange
	/// and TryGetCell are the first commit's, in 007 BondFunctions.Operand.Storage.cs).
	/// </summary>
	internal partial class Operand
	{
		/// <summary>
		/// The value as the public interfaces give it: a number (double), text (string), a truth
		/// value (bool), an error (ValueError), null for empty; an array or a reference to several
		/// cells as object[rows, columns].
		/// </summary>
		internal object ToValue(ref CalculationEngine.EvalState state)
		{
			if (this.IsScalar() || (this.IsReference() && this.erw == this.erx && this.ers == this.ert))
			{
				NumericResult value = new NumericResult();
				this.CopyTo(ref state, value);
				return Operand.ToObject(value);
			}
			int rows;
			int columns;
			Operand grid = BondFunctions.ReadGrid(ref state, this, out rows, out columns);
			object[,] values = new object[rows, columns];
			NumericResult item = new NumericResult();
			for (int r = 0; r < rows; r++)
			{
				for (int c = 0; c < columns; c++)
				{
					grid.CopyElementTo(ref state, r, c, item);
					values[r, c] = Operand.ToObject(item);
				}
			}
			return values;
		}

		private static object ToObject(NumericResult value)
		{
			if (value.IsNumber())
			{
				return value.GetNumber();
			}
			if (value.IsText())
			{
				return value.elt.ToString();
			}
			if (value.IsBoolean())
			{
				return value.GetBoolean();
			}
			if (value.IsError())
			{
				return value.GetError();
			}
			return null;
		}

		/// <summary>Makes the operand a single value: a reference is read, an array gives its first element.</summary>
		internal void Calculate(ref CalculationEngine.EvalState state)
		{
			this.ᜑ(ref state);
		}

		/// <summary>The text of the value (ToText).</summary>
		internal void GetText(ref CalculationEngine.EvalState state, ref CharBuffer text)
		{
			this.ApplyReference(ref state, ref text);
		}

		/// <summary>Element row, column of an array or a reference (CopyElementTo).</summary>
		internal void GetItem(ref CalculationEngine.EvalState state, int row, int column, NumericResult target)
		{
			this.CopyElementTo(ref state, row, column, target);
		}

		/// <summary>Orders the value against another value as the lookups do (CompareTo).</summary>
		internal int CompareTo(ref CalculationEngine.EvalState state, NumericResult other)
		{
			Operand value = new Operand();
			other.CopyValueTo(value);
			return this.CompareTo(ref state, value);
		}

		/// <summary>
		/// The value of the cell index rows below and columnOffset columns right of the first
		/// cell, read even beyond the area's bounds (a sum range sized like its criteria range);
		/// an array gives its element.
		/// </summary>
		internal NumericResult GetCell(ref CalculationEngine.EvalState state, int index, int columnOffset)
		{
			NumericResult value = new NumericResult();
			if (this.IsReference())
			{
				Operand cell = new Operand();
				cell.SetReference(this, this.erw + index, this.ers + columnOffset, this.erw + index, this.ers + columnOffset);
				cell.Dereference(ref state);
				cell.CopyValueTo(value);
				return value;
			}
			this.CopyElementTo(ref state, index, columnOffset, value);
			return value;
		}

		/// <summary>
		/// Adds the values to a chart's points (CalculationEngine.EvaluateAndVisit): the cells of a
		/// reference area by area, row by row (with visibleOnly, those of hidden rows and columns are
		/// left out), the elements of an array, or the one value; at most limit points when limit
		/// is above 0. An error instead of values leaves the points invalid.
		/// </summary>
		internal void ᜀ(ref CalculationEngine.EvalState state, CellVisitor.CalcFlags points, bool visibleOnly, int limit)
		{
			if (this.IsError())
			{
				points.SetInvalid();
				return;
			}
			Worksheet2 target = this.IsReference() ? this.Sheet as Worksheet2 : null;
			NumericResult item = new NumericResult();
			for (int a = 0; a < this.GetAreaCount(); a++)
			{
				Operand part = this;
				Range2 area = default(Range2);
				if (this.IsReference())
				{
					this.GetArea(out area, a);
					part = new Operand();
					part.SetReference(this, area.FirstRow(), area.FirstColumn(), area.LastRow(), area.LastColumn());
				}
				int rows;
				int columns;
				Operand grid = BondFunctions.ReadGrid(ref state, part, out rows, out columns);
				for (int r = 0; r < rows; r++)
				{
					if (visibleOnly && target != null && !target.IsRowVisible(area.FirstRow() + r))
					{
						continue;
					}
					for (int c = 0; c < columns; c++)
					{
						if (visibleOnly && target != null && target.IsHiddenColumn(area.FirstColumn() + c))
						{
							continue;
						}
						if (limit > 0 && points.PointCount >= limit)
						{
							return;
						}
						grid.CopyElementTo(ref state, r, c, item);
						points.Add(Operand.ToObject(item));
					}
				}
			}
		}

		/// <summary>Text keys of a sort are read as the sort compares them (see ParseText with a culture).</summary>
		internal void ParseText(CodeMap map, bool date1904, CoercionMode mode, int formatIndex)
		{
			if (!this.IsText())
			{
				return;
			}
			double value;
			if (NumericResult.TryParseNumber(map, ref this.elt, date1904, out value))
			{
				this.ᜁ(value);
			}
		}
	}
}
