using System;
using SpreadsheetGear;

internal partial class BondFunctions
{
	/// <summary>What the cell stores, the file writers and the calculation ask a formula's top node.</summary>
	internal abstract partial class Expression
	{
		/// <summary>The node of an argument left out (an empty place between commas).</summary>
		internal bool gld()
		{
			return this.GetToken() == Criteria.CriteriaOperator.MissingArg;
		}

		/// <summary>A volatile function is below (the cell is calculated every time).</summary>
		internal bool IsVolatile()
		{
			return (this.flags & FunctionFlags.Volatile) != 0;
		}

		/// <summary>The formula is an array formula entered over a range (MemAreaExpr).</summary>
		internal bool IsArray()
		{
			return this is MemAreaExpr;
		}

		/// <summary>The range an array formula is entered over.</summary>
		internal virtual Range2 GetArrayRange()
		{
			return default(Range2);
		}

		/// <summary>The formula is a data table's (TABLE); no node here is one.</summary>
		internal virtual bool IsTable()
		{
			return false;
		}

		/// <summary>
		/// The formula is a data table over two inputs, a row and a column (the data table node
		/// answers; see Area3DToken.IsTwoInput). A cell region is not extended across one.
		/// </summary>
		internal virtual bool IsSpanning()
		{
			return false;
		}

		/// <summary>The range of a data table's formula.</summary>
		internal virtual Range2 Range()
		{
			return default(Range2);
		}

		/// <summary>A formula calculated with its data table rather than cell by cell.</summary>
		internal bool Next()
		{
			return this.IsTable();
		}

		/// <summary>The formula is a HYPERLINK call.</summary>
		internal bool IsHyperlink()
		{
			return this is HyperlinkFunction;
		}

		/// <summary>
		/// The node gives a reference: a node of the reference class (tokens 32-63) or one of the
		/// reference operators (intersection, union, range).
		/// </summary>
		internal bool ReturnsReference()
		{
			int token = (int)this.GetToken();
			if (token >= 32)
			{
				return (token & (int)Criteria.CriteriaOperator.ClassMask) == 32;
			}
			if (token == (int)Criteria.CriteriaOperator.Paren)
			{
				return this.ChildCount() == 1 && this.GetChild(0).ReturnsReference();
			}
			return token == (int)Criteria.CriteriaOperator.Intersect || token == (int)Criteria.CriteriaOperator.Union || token == (int)Criteria.CriteriaOperator.Range;
		}

		/// <summary>A defined name is used below (released with ReleaseChildren).</summary>
		internal bool HasNameReference()
		{
			if (this is CellReferenceNode)
			{
				return true;
			}
			for (int i = 0; i < this.ChildCount(); i++)
			{
				if (this.GetChild(i).HasNameReference())
				{
					return true;
				}
			}
			return false;
		}

		internal bool ᜑ()
		{
			return this.HasNameReference();
		}

		/// <summary>Releases the use the caller holds (Release).</summary>
		internal void ReleaseRef(CalculationEngine engine)
		{
			this.Release(engine);
		}

		/// <summary>The formula cannot be shared with others in the old file: a reference from row, column leaves its grid.</summary>
		internal bool RequiresOwnFormula(int row, int column)
		{
			return this.ContainsArgument(row, column);
		}

		/// <summary>Counts a use of the node and its children (Prepare), so that a following Release frees them.</summary>
		internal void eas()
		{
			this.Prepare();
		}

		/// <summary>The node as the engine shares it (Bind).</summary>
		internal Expression eat(CalculationEngine engine)
		{
			return this.Bind(engine);
		}

		/// <summary>
		/// Whether an argument's operand makes the function spread over it (IsArrayOperand); a
		/// reference to several cells is then read into the array of its values, so that its
		/// elements can be taken one by one.
		/// </summary>
		internal bool ExpandArrayOperand(ref CalculationEngine.EvalState state, Expression argument, Operand operand)
		{
			if (!this.IsArrayOperand(ref state, argument, operand))
			{
				return false;
			}
			if (operand.IsReference())
			{
				operand.ConvertToValues(ref state);
			}
			return true;
		}

		/// <summary>The node is evaluated as part of an array formula (its token is of the array class).</summary>
		internal bool IsArrayContext()
		{
			return this.IsBooleanResult();
		}

		/// <summary>A 3-D reference below goes through sheet (its sheets include it).</summary>
		internal bool ᜀ(Worksheet2 sheet)
		{
			AreaReference area = this.GetSubexpression();
			if (area != null && sheet != null)
			{
				Worksheet2 first = area.GetFirstLocation();
				Worksheet2 last = area.GetLastLocation();
				if (first != null && last != null && (object)first.Workbook == (object)sheet.Workbook && sheet.Index >= Math.Min(first.Index, last.Index) && sheet.Index <= Math.Max(first.Index, last.Index))
				{
					return true;
				}
			}
			for (int i = 0; i < this.ChildCount(); i++)
			{
				if (this.GetChild(i).ᜀ(sheet))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>Spreads the function over the array arguments in frames frameIndex.. (ApplyArrayArguments).</summary>
		internal void ᜃ(ref CalculationEngine.EvalState state, int frameIndex)
		{
			this.ApplyArrayArguments(ref state, frameIndex);
		}

		/// <summary>The node writes parentheses of its own.</summary>
		internal bool ᜬ()
		{
			return this.IsParenthesized();
		}
	}
}
