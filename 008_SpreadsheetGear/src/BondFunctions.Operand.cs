using System;
using SpreadsheetGear;

internal partial class BondFunctions
{
	/// <summary>
	/// The value a formula node evaluates to, with what a plain value cannot hold: a reference to a
	/// cell or an area of a sheet (or of a sheet not yet resolved), several areas, or an array of
	/// values or of numbers. The evaluation keeps a stack of these (EvalState frames); functions
	/// read their arguments from them and write their result into one. The first commit's part of
	/// the class is in 007 BondFunctions.Operand.Storage.cs; this part declares its fields and holds what it
	/// lacks.
	/// </summary>
	internal partial class Operand : NumericResult
	{
		/// <summary>
		/// Rows erw..erx and columns ers..ert of the area, inclusive; a calculation of the area
		/// starts its first column at row erv and goes on from column err.
		/// </summary>
		internal int erw;
		internal int erv;
		internal int erx;
		internal short ers;
		internal short err;
		internal short ert;
		/// <summary>The sheet a Cell, Area or MultiArea reference points into.</summary>
		private WorksheetBase Sheet;
		/// <summary>The 3-D or external reference an unresolved reference goes through.</summary>
		private AreaReference Source;
		private byte RangeFlags;
		/// <summary>Whether the cells of the reference are calculated (ResolveValue).</summary>
		private bool IsResolved;
		/// <summary>The areas of a MultiArea or AreaList reference; ResolveValue calculates CurrentIndex next.</summary>
		private Range2[] Areas;
		private int AreaCount;
		private int CurrentIndex;
		/// <summary>An array of values or of numbers of its own (References, Cells) or of the formula (Ranges, Grid).</summary>
		private ArrayResult References;
		private ArrayResult Ranges;
		private RangeShape Cells;
		private RangeShape Grid;
		/// <summary>Set by the criteria functions on their ranges; nothing reads it.</summary>
		internal bool ownsValue = true;

		internal Operand()
		{
		}

		internal int firstRow { get { return this.erw; } }
		internal int lastRow { get { return this.erx; } }
		internal int firstColumn { get { return this.ers; } }
		internal int lastColumn { get { return this.ert; } }
		internal int FirstRow { get { return this.erw; } }
		internal int FirstColumn { get { return this.ers; } }
		internal int Row { get { return this.erw; } }
		internal int Column { get { return this.ers; } }
		internal int Start { get { return this.erw; } }
		internal int End { get { return this.erx; } }
		internal int StartRow { get { return this.erw; } }
		internal short StartColumn { get { return this.ers; } }

		/// <summary>
		/// Set where an operand is checked for element-wise evaluation (Expression.IsArrayOperand):
		/// the operand is spread over, element by element (ApplyArrayPair, ApplyArrayArguments).
		/// </summary>
		internal bool IsArray;

		/// <summary>An array of values or of numbers.</summary>
		internal bool HoldsArray()
		{
			return this.esm() >= RangeState.References;
		}

		internal bool IsScalar()
		{
			return this.esm() <= RangeState.Error;
		}

		internal bool IsReference()
		{
			RangeState kind = this.esm();
			return kind >= RangeState.Cell && kind <= RangeState.AreaList;
		}

		internal bool HasExternalReference()
		{
			RangeState kind = this.esm();
			return kind == RangeState.UnresolvedCell || kind == RangeState.UnresolvedArea;
		}

		internal WorksheetBase GetSheet()
		{
			return this.Sheet;
		}

		/// <summary>The sheet of the reference: a reference through another sheet's name (Sheet2!A1) resolves to it when it spans one sheet.</summary>
		internal WorksheetBase GetSingleSheet()
		{
			if (this.Sheet == null && this.Source != null && this.Source.GetFirstLocation() == this.Source.GetLastLocation())
			{
				return this.Source.GetFirstLocation();
			}
			return this.Sheet;
		}

		/// <summary>A reference through several open sheets (Sheet1:Sheet3!A1) as the same cells on each of them; null for any other operand.</summary>
		internal Operand[] GetSheetParts()
		{
			ResolvedRef.ResolvedRefPart first = this.HasExternalReference() ? this.Source.GetFirstCellRef() : null;
			if (first == null || first == this.Source.GetLastCellRef() || first.GetCellRef() == null)
			{
				return null;
			}
			Operand[] parts = new Operand[this.Source.GetLastCellRef().GetIndex() - first.GetIndex() + 1];
			for (int i = 0; i < parts.Length; i++)
			{
				parts[i] = new Operand();
				parts[i].SetReference(first.GetOwner().GetPart(first.GetIndex() + i).GetCellRef(), this.erw, this.ers, this.erx, this.ert);
			}
			return parts;
		}

		internal Range2 GetArea()
		{
			return new Range2(this.erw, this.ers, this.erx, this.ert);
		}

		internal int RowCount()
		{
			int rows = 1;
			int columns = 1;
			this.GetSize(ref rows, ref columns);
			return rows;
		}

		internal int ColumnCount()
		{
			int rows = 1;
			int columns = 1;
			this.GetSize(ref rows, ref columns);
			return columns;
		}

		/// <summary>
		/// Rows and columns of a reference or an array; a plain value leaves both as they are
		/// (callers start them at 1).
		/// </summary>
		internal void GetSize(ref int rows, ref int columns)
		{
			switch (this.esm())
			{
				case RangeState.Cell:
				case RangeState.UnresolvedCell:
				case RangeState.Area:
				case RangeState.UnresolvedArea:
				case RangeState.MultiArea:
				case RangeState.AreaList:
					rows = this.erx - this.erw + 1;
					columns = this.ert - this.ers + 1;
					return;
				case RangeState.References:
				case RangeState.Ranges:
					rows = this.ValueArray().RowCount();
					columns = this.ValueArray().ColumnCount();
					return;
				case RangeState.Cells:
				case RangeState.Grid:
					rows = this.GetNumberArray().ᜈ();
					columns = this.GetNumberArray().ᜀ();
					return;
			}
		}

		internal void GetDimensions(ref int rows, ref int columns)
		{
			this.GetSize(ref rows, ref columns);
		}

		internal void ᜀ(ref int rows, ref int columns)
		{
			this.GetSize(ref rows, ref columns);
		}

		/// <summary>Columns at the right of the area that lie past the sheet's stored columns.</summary>
		internal int GetEmptyColumnCount()
		{
			if (this.Sheet == null || this.Sheet.Columns2 == null)
			{
				return this.ert - this.ers + 1;
			}
			int stored = this.Sheet.Columns2.Length;
			if (this.ert < stored)
			{
				return 0;
			}
			return this.ert - Math.Max(this.ers, stored) + 1;
		}

		/// <summary>The columns of the sheet the reference points into.</summary>
		internal Calculation2[] ᜀ()
		{
			return this.Sheet != null ? this.Sheet.Columns2 : null;
		}

		// ---- references ----

		/// <summary>
		/// A reference to rows top..bottom and columns left..right of the sheet (or the 3-D
		/// reference) another reference points into: what INDEX and OFFSET give.
		/// </summary>
		internal void SetReference(Operand like, int top, int left, int bottom, int right)
		{
			WorksheetBase target = like.Sheet;
			AreaReference through = like.Source;
			this.AreaCount = 0;
			this.Sheet = target;
			this.Source = through;
			this.SetBounds(top, left, bottom, right);
			bool cell = this.erw == this.erx && this.ers == this.ert;
			if (target == null && through != null)
			{
				this.SetState(cell ? RangeState.UnresolvedCell : RangeState.UnresolvedArea);
				return;
			}
			this.SetState(cell ? RangeState.Cell : RangeState.Area);
		}

		/// <summary>A reference to rows top..bottom and columns left..right of sheet.</summary>
		internal void SetReference(WorksheetBase target, int top, int left, int bottom, int right)
		{
			this.AreaCount = 0;
			this.Sheet = target;
			this.Source = null;
			this.SetBounds(top, left, bottom, right);
			this.SetState(this.erw == this.erx && this.ers == this.ert ? RangeState.Cell : RangeState.Area);
		}

		private void SetBounds(int top, int left, int bottom, int right)
		{
			this.erw = this.erv = Math.Min(top, bottom);
			this.erx = Math.Max(top, bottom);
			this.ers = this.err = (short)Math.Min(left, right);
			this.ert = (short)Math.Max(left, right);
			this.IsResolved = false;
		}

		/// <summary>Area count of a reference: several for a multi-area, else one.</summary>
		internal int GetAreaCount()
		{
			RangeState kind = this.esm();
			return kind == RangeState.MultiArea || kind == RangeState.AreaList ? this.AreaCount : 1;
		}

		internal void GetArea(out Range2 area, int index)
		{
			if (this.GetAreaCount() > 1)
			{
				area = this.Areas[index];
				return;
			}
			area = new Range2(this.erw, this.ers, this.erx, this.ert);
		}

		internal bool IsReady(ref CalculationEngine.EvalState state)
		{
			return this.ResolveValue(ref state);
		}

		internal bool ResolveArray(ref CalculationEngine.EvalState state)
		{
			return this.ResolveValue(ref state);
		}

		internal bool ᜋ(ref CalculationEngine.EvalState state)
		{
			return this.ReadBoolean(ref state);
		}

		/// <summary>
		/// Reads the values of an area (or of a single cell) into an owned array of values, filled
		/// by the sheet.
		/// </summary>
		private void LoadArea(ref CalculationEngine.EvalState state)
		{
			WorksheetBase target = this.Sheet;
			int top = this.erw;
			int left = this.ers;
			int bottom = this.erx;
			int right = this.ert;
			int savedTop = state.EvalDepth;
			int savedBottom = state.RecursionLevel;
			int savedLeft = state.Counter;
			int savedRight = state.FnNesting;
			state.EvalDepth = top;
			state.RecursionLevel = bottom;
			state.Counter = left;
			state.FnNesting = right;
			target.Calculate(ref state, this);
			state.EvalDepth = savedTop;
			state.RecursionLevel = savedBottom;
			state.Counter = savedLeft;
			state.FnNesting = savedRight;
		}

		/// <summary>
		/// Turns a reference into its value. A cell gives the cell's value; an area gives the cell
		/// at the evaluation's current row or column (implicit intersection), or #VALUE! when
		/// there is none; several areas give #VALUE!. A reference through a 3-D or external
		/// reference is resolved first.
		/// </summary>
		internal void Dereference(ref CalculationEngine.EvalState state)
		{
			switch (this.esm())
			{
				case RangeState.Cell:
					this.SetBounds(this.erw, this.ers, this.erw, this.ers);
					this.LoadArea(ref state);
					this.TakeElement(ref state, 0, 0);
					return;
				case RangeState.Area:
				{
					int row = state.GetBaseIndex();
					int column = state.GetCurrentRow();
					if (this.erw == this.erx && this.ers == this.ert)
					{
						row = this.erw;
						column = this.ers;
					}
					else if (this.ers == this.ert && row >= this.erw && row <= this.erx)
					{
						column = this.ers;
					}
					else if (this.erw == this.erx && column >= this.ers && column <= this.ert)
					{
						row = this.erw;
					}
					else if (!(row >= this.erw && row <= this.erx && column >= this.ers && column <= this.ert))
					{
						this.SetError(ref state, ValueError.Value);
						return;
					}
					this.SetBounds(row, column, row, column);
					this.LoadArea(ref state);
					this.TakeElement(ref state, 0, 0);
					return;
				}
				case RangeState.UnresolvedCell:
				case RangeState.UnresolvedArea:
					if (this.Source == null)
					{
						this.SetError(ref state, ValueError.Ref);
						return;
					}
					this.PrepareRange(ref state);
					this.Source.FillInto(ref state, this);
					return;
				case RangeState.MultiArea:
				case RangeState.AreaList:
					this.SetError(ref state, ValueError.Value);
					return;
				case RangeState.References:
				case RangeState.Ranges:
				case RangeState.Cells:
				case RangeState.Grid:
					this.TakeElement(ref state, 0, 0);
					return;
			}
		}

		/// <summary>Without an evaluation a reference cannot be read; it is dropped and the holder is empty.</summary>
		internal void Dereference()
		{
			if (this.IsReference())
			{
				this.SetEmpty();
			}
		}

		/// <summary>The area into the state's bounds, where the sheet's range operations read it.</summary>
		private void PrepareRange(ref CalculationEngine.EvalState state)
		{
			state.EvalDepth = this.erw;
			state.RecursionLevel = this.erx;
			state.Counter = this.ers;
			state.FnNesting = this.ert;
		}

		/// <summary>
		/// The cell a Cell reference points to, as the engine reads one: its column, with the
		/// state's cursor on its row.
		/// </summary>
		private Calculation2 GetCellNode(ref CalculationEngine.EvalState state)
		{
			return state.CursorInfo.GetCell(this.Sheet.GetColumn(this.ers), this.erw);
		}

		/// <summary>The cell of an unresolved reference on the one sheet it names; #REF! without one.</summary>
		private Calculation2 GetSourceCellNode(ref CalculationEngine.EvalState state)
		{
			ResolvedRef.Binding part = this.Source.GetFirstCellRef();
			if (part != null && part == this.Source.GetLastCellRef() && part.GetCellRef() != null)
			{
				return state.CursorInfo.GetCell(part.GetCellRef().GetColumn(this.ers), this.erw);
			}
			return WorksheetBase.ErrorColumn(ref state, ValueError.Ref);
		}

		/// <summary>
		/// The cell of an area in the formula's row or column (implicit intersection): a one-column
		/// area takes the row, a one-row area the column; #VALUE! when the formula is beside it.
		/// </summary>
		private Calculation2 GetAreaNode(ref CalculationEngine.EvalState state)
		{
			int row = this.erw == this.erx ? this.erw : state.GetBaseIndex();
			int column = this.ers == this.ert ? this.ers : state.GetCurrentRow();
			if (row < this.erw || row > this.erx || column < this.ers || column > this.ert)
			{
				return WorksheetBase.ErrorColumn(ref state, ValueError.Value);
			}
			return state.CursorInfo.GetCell(this.Sheet.GetColumn(column), row);
		}

		/// <summary>Replaces an array or reference by one of its elements.</summary>
		private void TakeElement(ref CalculationEngine.EvalState state, int row, int column)
		{
			switch (this.esm())
			{
				case RangeState.References:
				case RangeState.Ranges:
					if (row < this.ValueArray().RowCount() && column < this.ValueArray().ColumnCount())
					{
						this.ValueArray().GetItem(row, column).CopyValueTo(this);
						return;
					}
					this.SetError(ref state, ValueError.NA);
					return;
				case RangeState.Cells:
				case RangeState.Grid:
					if (row < this.GetNumberArray().ᜈ() && column < this.GetNumberArray().ᜀ())
					{
						this.ᜁ(this.GetNumberArray().GetNumber(row, column));
						return;
					}
					this.SetError(ref state, ValueError.NA);
					return;
			}
		}

		/// <summary>
		/// The one value a scalar reader needs: references are read, arrays give their first
		/// element. ᜑ, Resolve and ResolveSingle are the names the readers use for it.
		/// </summary>
		internal void ᜑ(ref CalculationEngine.EvalState state)
		{
			if (!this.IsScalar())
			{
				this.Dereference(ref state);
			}
		}

		internal void Resolve(ref CalculationEngine.EvalState state)
		{
			this.ᜑ(ref state);
		}

		internal void ResolveSingle(ref CalculationEngine.EvalState state)
		{
			this.ᜑ(ref state);
		}

		/// <summary>Hands every value to the collecting function (AccumulateValues).</summary>
		internal void ᜇ(ref CalculationEngine.EvalState state)
		{
			this.AccumulateValues(ref state);
		}

		/// <summary>An argument that failed keeps the error as its value (ApplyError).</summary>
		internal void ᜢ(ref CalculationEngine.EvalState state)
		{
			this.ApplyError(ref state);
		}

		/// <summary>An error the evaluation raised replaces the value.</summary>
		internal void ApplyError(ref CalculationEngine.EvalState state)
		{
			if (state.HasError())
			{
				this.ᜃ(state.GetError());
			}
		}

		internal void StoreError(ValueError value)
		{
			this.ᜃ(value);
		}

		/// <summary>An array-class argument: references and single values become arrays.</summary>
		internal void ConvertToArray(ref CalculationEngine.EvalState state)
		{
			switch (this.esm())
			{
				case RangeState.Cell:
				case RangeState.Area:
					this.LoadArea(ref state);
					this.ToNumberShape(ref state);
					return;
				case RangeState.References:
				case RangeState.Ranges:
					this.ToNumberShape(ref state);
					return;
				case RangeState.Cells:
				case RangeState.Grid:
					return;
				case RangeState.Error:
					state.SetError(this.GetError());
					return;
				case RangeState.Number:
				case RangeState.Logical:
				case RangeState.Text:
				case RangeState.Empty:
				{
					double value = this.ToNumber(ref state);
					RangeShape shape = this.CreateNumberArray(1, 1);
					shape.SetNumber(0, 0, value);
					return;
				}
				default:
					this.SetError(ref state, ValueError.Value);
					return;
			}
		}

		internal void ConvertToNumberArray(ref CalculationEngine.EvalState state)
		{
			this.ConvertToArray(ref state);
		}

		/// <summary>Every element must be a number; text, empty and truth values give #VALUE!.</summary>
		private void ToNumberShape(ref CalculationEngine.EvalState state)
		{
			ArrayResult array = this.ValueArray();
			int rows = array.RowCount();
			int columns = array.ColumnCount();
			RangeShape shape = new RangeShape(rows, columns);
			for (int r = 0; r < rows; r++)
			{
				for (int c = 0; c < columns; c++)
				{
					NumericResult item = array.GetItem(r, c);
					if (item.IsError())
					{
						this.SetError(ref state, item.GetError());
						return;
					}
					if (!item.IsNumber())
					{
						this.SetError(ref state, ValueError.Value);
						return;
					}
					shape.SetNumber(r, c, item.els);
				}
			}
			this.Cells = shape;
			this.SetState(RangeState.Cells);
		}

		// ---- arrays ----

		/// <summary>The array of values the operand holds (References; ᜁ and Resize make it).</summary>
		internal ArrayResult ᜐ()
		{
			return this.References;
		}

		/// <summary>The value of a formula cell's result: an array result keeps its values, a reference is read.</summary>
		internal void ᜐ(ref CalculationEngine.EvalState state)
		{
			if (this.IsReference())
			{
				this.ConvertToValues(ref state);
			}
		}

		internal void Resize(int rows, int columns)
		{
			this.ᜁ(rows, columns);
		}

		/// <summary>A new array of rows x columns values for an element-wise result.</summary>
		internal ArrayResult CreateArray(int rows, int columns)
		{
			return new ArrayResult(rows, columns);
		}

		internal void SetArray(ArrayResult array)
		{
			this.References = array;
			this.SetState(RangeState.References);
		}

		/// <summary>A constant array of the formula: read, never changed.</summary>
		internal void AssignArray(ArrayResult array)
		{
			this.Ranges = array;
			this.SetState(RangeState.Ranges);
		}

		/// <summary>Takes a copy of a matrix the caller keeps (rented from the evaluation).</summary>
		internal void SetArray(ref CalculationEngine.EvalState state, RangeShape matrix)
		{
			RangeShape copy = new RangeShape(matrix.ᜈ(), matrix.ᜀ());
			copy.CopyFrom(matrix);
			this.Cells = copy;
			this.SetState(RangeState.Cells);
		}

		internal ArrayResult GetArray()
		{
			return this.References;
		}

		internal ArrayResult Values()
		{
			return this.References;
		}

		/// <summary>The numbers of a Cells or Grid operand.</summary>
		internal RangeShape GetNumberArray()
		{
			return this.esm() == RangeState.Grid ? this.Grid : this.Cells;
		}

		/// <summary>The values of a References or Ranges operand.</summary>
		private ArrayResult ValueArray()
		{
			return this.esm() == RangeState.Ranges ? this.Ranges : this.References;
		}

		private ArrayResult GetRangeArray()
		{
			return this.Ranges;
		}

		private RangeShape GetGridShape()
		{
			return this.Grid;
		}

		/// <summary>A reference becomes the array of its values (a cell gives its value).</summary>
		internal void ConvertToValues(ref CalculationEngine.EvalState state)
		{
			switch (this.esm())
			{
				case RangeState.Cell:
					this.Dereference(ref state);
					return;
				case RangeState.Area:
					this.LoadArea(ref state);
					return;
				case RangeState.UnresolvedCell:
				case RangeState.UnresolvedArea:
					this.Dereference(ref state);
					return;
				case RangeState.MultiArea:
				case RangeState.AreaList:
					this.SetError(ref state, ValueError.Value);
					return;
			}
		}

		internal void Materialize(ref CalculationEngine.EvalState state)
		{
			this.ConvertToValues(ref state);
		}

		/// <summary>
		/// One element of an array or reference, for element-wise evaluation at the evaluation's
		/// current position (MinIndex is the row, MaxIndex the column). A dimension of one repeats;
		/// past the end the element is #N/A.
		/// </summary>
		internal void GetElement(ref CalculationEngine.EvalState state, Operand element)
		{
			int rows = 1;
			int columns = 1;
			this.GetSize(ref rows, ref columns);
			int row = rows == 1 ? 0 : state.MinIndex;
			int column = columns == 1 ? 0 : state.MaxIndex;
			this.CopyElementTo(ref state, row, column, element);
			if (element.IsError())
			{
				state.SetError(element.GetError());
			}
		}

		internal void GetElement(ref CalculationEngine.EvalState state, int row, int column, NumericResult target)
		{
			this.CopyElementTo(ref state, row, column, target);
		}

		internal void GetValueAt(ref CalculationEngine.EvalState state, int row, int column, NumericResult target)
		{
			this.CopyElementTo(ref state, row, column, target);
		}

		internal void ᜀ(ref CalculationEngine.EvalState state, int row, int column, NumericResult target)
		{
			this.CopyElementTo(ref state, row, column, target);
		}

		/// <summary>Copies element (row, column) of an array or a reference into target.</summary>
		internal void CopyElementTo(ref CalculationEngine.EvalState state, int row, int column, NumericResult target)
		{
			switch (this.esm())
			{
				case RangeState.References:
				case RangeState.Ranges:
					if (row < this.ValueArray().RowCount() && column < this.ValueArray().ColumnCount())
					{
						this.ValueArray().GetItem(row, column).CopyValueTo(target);
						return;
					}
					target.SetError(ValueError.NA);
					return;
				case RangeState.Cells:
				case RangeState.Grid:
					if (row < this.GetNumberArray().ᜈ() && column < this.GetNumberArray().ᜀ())
					{
						target.ᜁ(this.GetNumberArray().GetNumber(row, column));
						return;
					}
					target.SetError(ValueError.NA);
					return;
				case RangeState.Cell:
				case RangeState.Area:
				case RangeState.UnresolvedCell:
				case RangeState.UnresolvedArea:
				{
					if (row > this.erx - this.erw || column > this.ert - this.ers)
					{
						target.SetError(ValueError.NA);
						return;
					}
					Operand cell = new Operand();
					cell.SetReference(this, this.erw + row, this.ers + column, this.erw + row, this.ers + column);
					cell.Dereference(ref state);
					cell.CopyValueTo(target);
					return;
				}
				default:
					if (row == 0 && column == 0)
					{
						this.CopyValueTo(target);
						return;
					}
					target.SetError(ValueError.NA);
					return;
			}
		}

		internal bool HasElement(ref CalculationEngine.EvalState state, int row, int column)
		{
			int rows = 1;
			int columns = 1;
			this.GetSize(ref rows, ref columns);
			return row < rows && column < columns;
		}

		/// <summary>
		/// Copies another operand: its value, reference or array. With own set the copy gets its
		/// own array; otherwise it shares the other's array, which stays the other's.
		/// </summary>
		internal void CopyFrom(ref CalculationEngine.EvalState state, Operand other, bool own)
		{
			RangeState kind = other.esm();
			if (kind <= RangeState.Error)
			{
				other.CopyValueTo(this);
				return;
			}
			this.Sheet = other.Sheet;
			this.Source = other.Source;
			this.erw = other.erw;
			this.erx = other.erx;
			this.ers = other.ers;
			this.ert = other.ert;
			this.erv = other.erv;
			this.err = other.err;
			this.AreaCount = other.AreaCount;
			this.IsResolved = other.IsResolved;
			if (other.Areas != null)
			{
				this.Areas = (Range2[])other.Areas.Clone();
			}
			if (kind == RangeState.References || kind == RangeState.Ranges)
			{
				if (own)
				{
					ArrayResult copy = new ArrayResult(other.ValueArray().RowCount(), other.ValueArray().ColumnCount());
					copy.CopyFrom(other.ValueArray());
					this.References = copy;
					kind = RangeState.References;
				}
				else
				{
					this.Ranges = other.ValueArray();
					kind = RangeState.Ranges;
				}
			}
			else if (kind == RangeState.Cells || kind == RangeState.Grid)
			{
				if (own)
				{
					RangeShape copy = new RangeShape(other.GetNumberArray().ᜈ(), other.GetNumberArray().ᜀ());
					copy.CopyFrom(other.GetNumberArray());
					this.Cells = copy;
					kind = RangeState.Cells;
				}
				else
				{
					this.Grid = other.GetNumberArray();
					kind = RangeState.Grid;
				}
			}
			this.SetState(kind);
		}

		internal void ᜀ(ref CalculationEngine.EvalState state, Operand other, bool own)
		{
			this.CopyFrom(ref state, other, own);
		}

		/// <summary>Copies the value into target: an array or reference gives its first element.</summary>
		internal new void CopyTo(ref CalculationEngine.EvalState state, NumericResult target)
		{
			if (this.IsScalar())
			{
				this.CopyValueTo(target);
				return;
			}
			this.CopyElementTo(ref state, 0, 0, target);
		}

		internal void WriteTo(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
		{
			this.StoreValue(ref state, ref sink);
		}

		// ---- reading ----

		internal double ReadNumber(ref CalculationEngine.EvalState state)
		{
			this.ᜑ(ref state);
			return this.ToNumber(ref state);
		}

		internal new double ToNumber(ref CalculationEngine.EvalState state)
		{
			this.ᜑ(ref state);
			return base.ToNumber(ref state);
		}

		internal double GetNumber(ref CalculationEngine.EvalState state)
		{
			return this.ToNumber(ref state);
		}

		internal double ᜎ(ref CalculationEngine.EvalState state)
		{
			return this.ToNumber(ref state);
		}

		/// <summary>The number truncated to a whole number; past the int range it is #NUM!.</summary>
		internal int ToInt(ref CalculationEngine.EvalState state)
		{
			double value = this.ToNumber(ref state);
			if (value >= 2147483648.0 || value < -2147483648.0)
			{
				state.SetError(ValueError.Num);
				return 0;
			}
			return (int)value;
		}

		internal int bzm(ref CalculationEngine.EvalState state)
		{
			return this.ToInt(ref state);
		}

		internal int ReadInteger(ref CalculationEngine.EvalState state)
		{
			return this.ToInt(ref state);
		}

		internal int GetIntResult(ref CalculationEngine.EvalState state)
		{
			return this.ToInt(ref state);
		}

		/// <summary>The whole number, which must lie in minimum..maximum, else #VALUE!.</summary>
		internal int ToIntInRange(ref CalculationEngine.EvalState state, int minimum, int maximum)
		{
			double value = this.ToNumber(ref state);
			if (value < minimum || value >= maximum + 1.0)
			{
				state.SetError(ValueError.Value);
				return minimum;
			}
			return (int)value;
		}

		internal int ReadIntInRange(ref CalculationEngine.EvalState state, int minimum, int maximum)
		{
			return this.ToIntInRange(ref state, minimum, maximum);
		}

		internal bool GetLogical(ref CalculationEngine.EvalState state)
		{
			this.ᜑ(ref state);
			return this.ToBoolean(ref state, false);
		}

		internal bool ReadBoolean(ref CalculationEngine.EvalState state)
		{
			return this.GetLogical(ref state);
		}

		internal void SetBoolean(ref CalculationEngine.EvalState state, bool value)
		{
			this.SetBool(value);
		}

		internal int GetBooleanResult(ref CalculationEngine.EvalState state, bool emptyValue)
		{
			this.ᜑ(ref state);
			return this.ToBoolean(ref state, emptyValue) ? 1 : 0;
		}

		/// <summary>The number into value; the result is 0, or 1 when the operand was empty.</summary>
		internal int GetDoubleResult(ref CalculationEngine.EvalState state, ref double value)
		{
			this.ᜑ(ref state);
			if (this.IsEmpty())
			{
				return 1;
			}
			value = base.ToNumber(ref state);
			return 0;
		}

		/// <summary>The text of the value; the result is 0, or 1 when the operand was empty.</summary>
		internal int GetTextResult(ref CalculationEngine.EvalState state, ref CharBuffer target)
		{
			this.ᜑ(ref state);
			if (this.IsEmpty())
			{
				return 1;
			}
			this.ToText(ref state, ref target);
			return 0;
		}

		internal void ApplyReference(ref CalculationEngine.EvalState state, ref CharBuffer target)
		{
			this.ᜑ(ref state);
			this.ToText(ref state, ref target);
		}

		/// <summary>The error of the value as its number (#NULL! 1 to #N/A 7), or #N/A when it is no error.</summary>
		internal int GetErrorCode(ref CalculationEngine.EvalState state)
		{
			this.ᜑ(ref state);
			if (this.IsError())
			{
				return (int)this.GetError();
			}
			state.SetError(ValueError.NA);
			return 0;
		}

		/// <summary>Text of the value, so text functions work on numbers as they show (CoerceToText).</summary>
		internal void ConvertToText(ref CalculationEngine.EvalState state)
		{
			this.CoerceToText(ref state);
		}

		internal void esq(ref CalculationEngine.EvalState state)
		{
			this.ᜐ(ref state);
		}

		/// <summary>
		/// The kind of the value for the IS functions, with its error. A reference is read first
		/// unless asArray keeps it as it is.
		/// </summary>
		internal OperandKind Classify(ref CalculationEngine.EvalState state, out ValueError error, bool asArray)
		{
			if (!asArray)
			{
				this.ᜑ(ref state);
			}
			error = this.IsError() ? this.GetError() : ValueError.None;
			return this.GetKind();
		}

		internal RangeState GetKind(ref CalculationEngine.EvalState state, out ValueError error, bool asArray)
		{
			return (RangeState)this.Classify(ref state, out error, asArray);
		}

		// ---- comparing (lookups and criteria) ----

		/// <summary>
		/// Orders values as the lookup functions do: numbers before text before truth values; an
		/// empty value is below everything; errors compare equal only to the same error.
		/// </summary>
		internal int CompareTo(ref CalculationEngine.EvalState state, Operand other)
		{
			other.ᜑ(ref state);
			switch (other.esm())
			{
				case RangeState.Number:
					return this.CompareNumber(ref state, ref other.els);
				case RangeState.Text:
					return this.CompareText(ref state, ref other.elt);
				case RangeState.Logical:
					return this.CompareBoolean(ref state, other.GetBoolean());
				case RangeState.Error:
					return this.CompareError(ref state, other.GetError());
				default:
					return this.CompareEmpty(ref state);
			}
		}

		internal int CompareTo(ref CalculationEngine.EvalState state, ValueError value)
		{
			return this.CompareError(ref state, value);
		}

		internal int CompareTo(ref CalculationEngine.EvalState state, bool value)
		{
			return this.CompareBoolean(ref state, value);
		}

		internal int GetOperandResult(ref CalculationEngine.EvalState state, Operand other)
		{
			this.ᜑ(ref state);
			return this.CompareTo(ref state, other);
		}

		internal int GetNodeResult(ref CalculationEngine.EvalState state, Expression node)
		{
			this.ᜑ(ref state);
			state.PushFrame();
			Operand other = state.GetCurrentFrame();
			node.PushOperand(ref state, other);
			int result = this.CompareTo(ref state, other);
			state.PopFrame();
			return result;
		}

		private int KindRank()
		{
			switch (this.esm())
			{
				case RangeState.Number:
					return 1;
				case RangeState.Text:
					return 2;
				case RangeState.Logical:
					return 3;
				case RangeState.Error:
					return 4;
				default:
					return 0;
			}
		}

		internal int CompareNumber(ref CalculationEngine.EvalState state, ref double value)
		{
			this.ᜑ(ref state);
			if (this.IsNumber())
			{
				return this.els < value ? -1 : (this.els > value ? 1 : 0);
			}
			return this.KindRank() < 1 ? -1 : 1;
		}

		/// <summary>As CompareNumber, but an empty value counts as 0.</summary>
		internal int CompareNumberAlt(ref CalculationEngine.EvalState state, ref double value)
		{
			this.ᜑ(ref state);
			if (this.IsEmpty())
			{
				return 0.0 < value ? -1 : (0.0 > value ? 1 : 0);
			}
			return this.CompareNumber(ref state, ref value);
		}

		internal int CompareText(ref CalculationEngine.EvalState state, ref CharBuffer value)
		{
			this.ᜑ(ref state);
			if (this.IsText())
			{
				int order = state.GetFormulaContext().CompareText(ref this.elt, ref value);
				return order < 0 ? -1 : (order > 0 ? 1 : 0);
			}
			return this.KindRank() < 2 ? -1 : 1;
		}

		internal int CompareText(ref CalculationEngine.EvalState state, CharBuffer value)
		{
			return this.CompareText(ref state, ref value);
		}

		internal int CompareBoolean(ref CalculationEngine.EvalState state, bool value)
		{
			this.ᜑ(ref state);
			if (this.IsBoolean())
			{
				bool own = this.GetBoolean();
				return own == value ? 0 : (own ? 1 : -1);
			}
			return this.KindRank() < 3 ? -1 : 1;
		}

		internal int CompareError(ref CalculationEngine.EvalState state, ValueError value)
		{
			this.ᜑ(ref state);
			if (this.IsError())
			{
				ValueError own = this.GetError();
				return own == value ? 0 : (own < value ? -1 : 1);
			}
			return -1;
		}

		internal int CompareEmpty(ref CalculationEngine.EvalState state)
		{
			this.ᜑ(ref state);
			return this.IsEmpty() ? 0 : 1;
		}

		/// <summary>After Convert, a criteria value is compared by its kind again.</summary>
		internal void Reclassify()
		{
			if (this.IsText() && this.elt.Length() == 0)
			{
				this.SetEmpty();
			}
		}

		/// <summary>
		/// Text keys of a sort are read the way the sort compares them: text that reads as a number
		/// in culture becomes that number.
		/// </summary>
		internal void ParseText(System.Globalization.CultureInfo culture, bool date1904, CoercionMode mode, int formatIndex)
		{
			if (!this.IsText())
			{
				return;
			}
			double value;
			if (NumericResult.TryParseNumber(new CodeMap(culture.LCID), ref this.elt, date1904, out value))
			{
				this.ᜁ(value);
			}
		}

		// ---- feeding aggregates ----

		/// <summary>
		/// Hands every value of the operand to the aggregate of the formula being evaluated
		/// (state.FormulaResult): references through the sheet, arrays element by element.
		/// </summary>
		internal void AccumulateValues(ref CalculationEngine.EvalState state)
		{
			Expression owner = state.FormulaResult.CurrentFunction;
			switch (this.esm())
			{
				case RangeState.UnresolvedCell:
				case RangeState.UnresolvedArea:
					// A reference through other sheets hands over the values of each of them.
					this.PrepareRange(ref state);
					this.Source.FillValue(ref state);
					return;
				case RangeState.Cell:
				case RangeState.Area:
				case RangeState.MultiArea:
				case RangeState.AreaList:
				{
					int count = this.GetAreaCount();
					for (int i = 0; i < count; i++)
					{
						Range2 area;
						this.GetArea(out area, i);
						Operand part = new Operand();
						part.SetReference(this, area.FirstRow(), area.FirstColumn(), area.LastRow(), area.LastColumn());
						part.ConvertToValues(ref state);
						part.AccumulateArray(ref state, owner, !state.FormulaResult.IsNumericOnly());
					}
					return;
				}
				case RangeState.References:
				case RangeState.Ranges:
				case RangeState.Cells:
				case RangeState.Grid:
					this.AccumulateArray(ref state, owner, !state.FormulaResult.IsNumericOnly());
					return;
				case RangeState.Number:
					owner.PushNumber(ref state, this.els);
					return;
				case RangeState.Logical:
					owner.PushBoolean(ref state, this.GetBoolean());
					return;
				case RangeState.Text:
				{
					double value;
					if (NumericResult.TryParseNumber(state.GetFormulaContext(), ref this.elt, state.IsDate1904(), out value))
					{
						owner.PushNumber(ref state, value);
						return;
					}
					state.SetError(ValueError.Value);
					return;
				}
				case RangeState.Error:
					state.SetError(this.GetError());
					return;
				default:
					owner.PushBlank(ref state);
					return;
			}
		}

		/// <summary>
		/// Values of an array or of a read reference go to owner: numbers always; with withText (the
		/// A functions) truth values as 1 or 0 and text as 0; empty cells never (PushBlank is for an
		/// empty argument); errors stop with the error.
		/// </summary>
		private void AccumulateArray(ref CalculationEngine.EvalState state, Expression owner, bool withText)
		{
			switch (this.esm())
			{
				case RangeState.Cells:
				case RangeState.Grid:
				{
					int rows = this.GetNumberArray().ᜈ();
					int columns = this.GetNumberArray().ᜀ();
					for (int c = 0; c < columns; c++)
					{
						for (int r = 0; r < rows; r++)
						{
							owner.PushNumber(ref state, this.GetNumberArray().GetNumber(r, c));
						}
					}
					return;
				}
				case RangeState.References:
				case RangeState.Ranges:
				{
					int rows = this.ValueArray().RowCount();
					int columns = this.ValueArray().ColumnCount();
					for (int r = 0; r < rows; r++)
					{
						for (int c = 0; c < columns; c++)
						{
							NumericResult item = this.ValueArray().GetItem(r, c);
							if (item.IsNumber())
							{
								owner.PushNumber(ref state, item.els);
							}
							else if (item.IsError())
							{
								state.SetError(item.GetError());
								return;
							}
							else if (withText && !item.IsEmpty())
							{
								owner.PushNumber(ref state, item.IsBoolean() && item.GetBoolean() ? 1.0 : 0.0);
							}
						}
					}
					return;
				}
				case RangeState.Number:
					// One cell read from a reference.
					owner.PushNumber(ref state, this.els);
					return;
				case RangeState.Logical:
				case RangeState.Text:
					if (withText)
					{
						owner.PushNumber(ref state, this.IsBoolean() && this.GetBoolean() ? 1.0 : 0.0);
					}
					return;
				case RangeState.Error:
					state.SetError(this.GetError());
					return;
			}
		}

		internal void AccumulateInto(ref CalculationEngine.EvalState state)
		{
			this.AccumulateValues(ref state);
		}

		internal void CollectValues(ref CalculationEngine.EvalState state)
		{
			this.AccumulateValues(ref state);
		}

		internal void PushValue(ref CalculationEngine.EvalState state)
		{
			this.AccumulateValues(ref state);
		}

		/// <summary>The numbers of the operand, sorted ascending, into the formula's value list.</summary>
		internal void CollectSorted(ref CalculationEngine.EvalState state)
		{
			int first = state.FormulaResult.GetValueCount();
			this.AccumulateValues(ref state);
			double[] numbers = state.FormulaResult.GetValues();
			Array.Sort(numbers, first, state.FormulaResult.GetValueCount() - first);
		}

		/// <summary>The number text of a value for BIN2DEC-style conversions.</summary>
		internal CharBuffer ᜱ()
		{
			return this.elt;
		}

		/// <summary>
		/// The hash key a value record gives for its value; the same as NumericResult.GetValueHash
		/// for an equal value, so values and records find each other in hash lookups.
		/// </summary>
		internal static int KeyOf(ref double value)
		{
			return value.GetHashCode();
		}

		internal static int KeyOf(ref CharBuffer value)
		{
			return value.ToString().ToUpperInvariant().GetHashCode();
		}

		internal static int KeyOf(bool value)
		{
			return value ? 1 : 2;
		}

		internal static int KeyOf(ValueError value)
		{
			return 16 + (int)value;
		}
	}
}
