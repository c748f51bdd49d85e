using System;
using SpreadsheetGear;

internal partial class BondFunctions
{
	/// <summary>
	/// An array formula ({=...}) entered over a range: every cell of the range holds this node.
	/// The formula is evaluated as an array formula and each cell takes the element at its place
	/// in the range (a result of one row or column repeats across the other direction; past the
	/// result's end the cell is #N/A). Rewrites stamp the node with their pass (eou), so a node
	/// shared by the cells is rewritten once.
	/// </summary>
	internal sealed class MemAreaExpr : Expression
	{
		private readonly Worksheet2 sheet;
		private Range2 area;
		private Expression inner;
		internal byte eou;

		internal MemAreaExpr(Worksheet2 sheet, Range2 area, Expression inner)
			: base(Criteria.CriteriaOperator.Exp, FunctionFlags.None, 1)
		{
			this.sheet = sheet;
			this.area = area;
			this.inner = inner;
		}

		/// <summary>The pass of the rewrite that last visited the node (eou).</summary>
		internal byte Mode
		{
			get { return this.eou; }
			set { this.eou = value; }
		}

		internal Worksheet2 GetSheet()
		{
			return this.sheet;
		}

		/// <summary>The range the formula is entered over.</summary>
		internal Range2 GetArea()
		{
			return this.area;
		}

		internal Range2 emo()
		{
			return this.area;
		}

		internal override Range2 GetArrayRange()
		{
			return this.area;
		}

		/// <summary>Moves the formula to another range (the rows and columns of a move or insert).</summary>
		internal void ៜ(Range2 value)
		{
			this.area = value;
		}

		internal bool Contains(int row, int column)
		{
			return this.area.Contains(row, column);
		}

		/// <summary>The formula covers a single cell.</summary>
		internal bool IsEmpty()
		{
			return this.area.IsSingleCell();
		}

		internal override Expression GetChild(int index)
		{
			if (index != 0)
			{
				throw new ArgumentOutOfRangeException("index");
			}
			return this.inner;
		}

		internal override void SetChild(int index, Expression child)
		{
			if (index != 0)
			{
				throw new ArgumentOutOfRangeException("index");
			}
			this.inner = child;
		}

		internal void emn(int index, Expression child)
		{
			this.SetChild(index, child);
		}

		internal override bool IsVolatileLeaf()
		{
			return true;
		}

		/// <summary>The cells of the area change only together.</summary>
		internal override bool IsConstantLeaf()
		{
			return true;
		}

		internal override void Attach(CalculationEngine engine)
		{
			this.SetFlagsFromChild(engine, this.flags, this.inner);
		}

		internal override Expression Visit(NodeVisitor visitor)
		{
			return visitor.VisitFormulaResult(this);
		}

		/// <summary>The array formula's own tokens: those of the formula (the cells write the reference to it).</summary>
		internal override void WriteBinary(ref CalculationEngine.EvalState state)
		{
			this.inner.WriteBinary(ref state);
		}

		internal override void Compare(ref CalculationEngine.EvalState state, Expression parent, ref CharBuffer text)
		{
			// Written from the area's first cell, as the relative references are kept from there.
			int firstIndex = state.GetFirstIndex();
			int lastIndex = state.GetLastIndex();
			state.SetFirstIndex(this.area.FirstRow());
			state.SetLastIndex(this.area.FirstColumn());
			this.inner.Compare(ref state, parent, ref text);
			state.SetFirstIndex(firstIndex);
			state.SetLastIndex(lastIndex);
		}

		internal override bool IsEquivalentTo(Expression other)
		{
			MemAreaExpr array = other as MemAreaExpr;
			return array != null && object.ReferenceEquals(array.inner, this.inner) && array.area.FirstRow() == this.area.FirstRow() && array.area.FirstColumn() == this.area.FirstColumn() && array.area.LastRow() == this.area.LastRow() && array.area.LastColumn() == this.area.LastColumn();
		}

		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand result)
		{
			// The formula's relative references are kept from the area's first cell, so it is
			// evaluated from there; the cell's own place picks the element below.
			int firstIndex = state.GetFirstIndex();
			int lastIndex = state.GetLastIndex();
			state.SetFirstIndex(this.area.FirstRow());
			state.SetLastIndex(this.area.FirstColumn());
			bool arrayMode = state.EnterArrayMode();
			this.inner.PrepareOperand(ref state, result);
			state.RestoreArrayMode(arrayMode);
			state.SetFirstIndex(firstIndex);
			state.SetLastIndex(lastIndex);
			if (state.HasError())
			{
				result.SetError(state.GetError());
				return;
			}
			if (result.IsScalar())
			{
				return;
			}
			int rows = 1;
			int columns = 1;
			result.GetSize(ref rows, ref columns);
			int row = rows == 1 ? 0 : state.GetBaseIndex() - this.area.FirstRow();
			int column = columns == 1 ? 0 : state.GetCurrentRow() - this.area.FirstColumn();
			NumericResult element = new NumericResult();
			if (row < 0 || column < 0 || row >= rows || column >= columns)
			{
				element.SetError(ValueError.NA);
			}
			else
			{
				result.CopyElementTo(ref state, row, column, element);
			}
			element.CopyValueTo(result);
		}

		internal override void PrepareOperand(ref CalculationEngine.EvalState state, Operand result)
		{
			this.Evaluate(ref state, result);
		}
	}
}
