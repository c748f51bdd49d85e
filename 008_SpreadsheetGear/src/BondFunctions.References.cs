using System;

using SpreadsheetGear;

/// <summary>
/// The formula engine's reference nodes: a cell or an area of the sheet the formula is on, of a
/// given sheet or of a 3-D reference, the reference operators (intersection, union, range) and
/// the #REF! nodes. A relative row or column is kept as its distance from the formula's cell
/// (masked to the grid), so one node serves every cell of a block.
/// </summary>
internal partial class BondFunctions
{
	/// <summary>The grid: rows 0..1048575, columns 0..16383.</summary>
	internal const int LastRowIndex = 1048575;
	internal const int LastColumnIndex = 16383;

	/// <summary>The flags of a reference node, from its relative parts (see SheetAreaNode).</summary>
	internal static FunctionFlags ReferenceFlags(Criteria.CriteriaOperator kind, bool anyRelative, bool allRelative, bool external, bool throughArea)
	{
		int flags = 0;
		if (anyRelative)
		{
			flags |= (throughArea ? 32777 : 32769) | (external ? 32 : 16);
		}
		if (!allRelative)
		{
			flags |= throughArea ? 32810 : 32802;
		}
		return (FunctionFlags)flags | (BondFunctions.IsSecondGroupRange(kind) ? FunctionFlags.ReturnsValue : FunctionFlags.Optional);
	}

	/// <summary>
	/// A row or column of a reference as the file format writes it: with relative tokens a
	/// relative part stays a distance (in the narrow grid), otherwise it is made absolute. False
	/// when an absolute part lies past the file's limit; a whole row or column is narrowed.
	/// </summary>
	internal static bool FitReference(ref int first, ref int last, int narrowMax, int wideMax, int limit, bool firstRelative, bool lastRelative, int origin, bool relativeTokens)
	{
		if (!relativeTokens)
		{
			if (firstRelative)
			{
				first = (first + origin) & wideMax;
			}
			if (lastRelative)
			{
				last = (last + origin) & wideMax;
			}
		}
		if (first == 0 && last == wideMax)
		{
			last = narrowMax;
			return true;
		}
		if (relativeTokens)
		{
			if (firstRelative)
			{
				first &= narrowMax;
			}
			if (lastRelative)
			{
				last &= narrowMax;
			}
		}
		if ((!firstRelative || !relativeTokens) && first > limit)
		{
			return false;
		}
		if ((!lastRelative || !relativeTokens) && last > limit)
		{
			return false;
		}
		return true;
	}

	#region areas
	internal partial class ArrayNode2
	{
		internal readonly int RowStart;
		internal readonly int ColStart;
		internal readonly int RowEnd;
		internal readonly int ColEnd;
		private readonly bool rowStartRelative;
		private readonly bool colStartRelative;
		private readonly bool rowEndRelative;
		private readonly bool colEndRelative;

		/// <summary>An area of the sheet the formula is evaluated on.</summary>
		internal ArrayNode2(Criteria.CriteriaOperator kind, int r1, bool r1Relative, int c1, bool c1Relative, int r2, bool r2Relative, int c2, bool c2Relative)
			: this(kind, BondFunctions.ReferenceFlags(kind, r1Relative | c1Relative | r2Relative | c2Relative, r1Relative & c1Relative & r2Relative & c2Relative, false, false), r1, r1Relative, c1, c1Relative, r2, r2Relative, c2, c2Relative)
		{
		}

		protected ArrayNode2(Criteria.CriteriaOperator kind, FunctionFlags flags, int r1, bool r1Relative, int c1, bool c1Relative, int r2, bool r2Relative, int c2, bool c2Relative)
			: base(kind, flags, 0)
		{
			this.RowStart = r1;
			this.ColStart = c1;
			this.RowEnd = r2;
			this.ColEnd = c2;
			this.rowStartRelative = r1Relative;
			this.colStartRelative = c1Relative;
			this.rowEndRelative = r2Relative;
			this.colEndRelative = c2Relative;
		}

		internal bool IsRowStartRelative() { return this.rowStartRelative; }
		internal bool IsColStartRelative() { return this.colStartRelative; }
		internal bool IsRowEndRelative() { return this.rowEndRelative; }
		internal bool IsColEndRelative() { return this.colEndRelative; }
		internal int GetRowStart() { return this.RowStart; }
		internal int GetColStart() { return this.ColStart; }
		internal int GetRowEnd() { return this.RowEnd; }
		internal int GetColEnd() { return this.ColEnd; }
		internal int FirstRow() { return this.RowStart; }
		internal int FirstColumn() { return this.ColStart; }
		internal int LastRow() { return this.RowEnd; }
		internal int LastColumn() { return this.ColEnd; }
		internal bool FirstRowRelative() { return this.rowStartRelative; }
		internal bool FirstColumnRelative() { return this.colStartRelative; }
		internal bool LastRowRelative() { return this.rowEndRelative; }
		internal bool LastColumnRelative() { return this.colEndRelative; }
		internal int ᜈ() { return this.RowStart; }
		internal int ᜁ() { return this.ColStart; }
		internal int ᜋ() { return this.RowEnd; }
		internal int ᜃ() { return this.ColEnd; }
		internal bool ᜊ() { return this.rowStartRelative; }
		internal bool ᜂ() { return this.colStartRelative; }
		internal bool ᜌ() { return this.rowEndRelative; }
		internal bool ᜄ() { return this.colEndRelative; }

		/// <summary>The 3-D reference the area goes through (null for an area of one sheet).</summary>
		internal AreaReference ᜀ()
		{
			return this.GetSubexpression();
		}

		internal AreaReference GetArea()
		{
			return this.GetSubexpression();
		}

		/// <summary>Whether a part of the area moves with the formula's cell.</summary>
		internal bool HasRelativeRows()
		{
			return this.rowStartRelative | this.colStartRelative | this.rowEndRelative | this.colEndRelative;
		}

		/// <summary>An area changes only when its cells do; it is never volatile of its own.</summary>
		internal bool IsVolatile()
		{
			return false;
		}

		/// <summary>The area for a formula at row, column, the smaller ends first.</summary>
		internal void GetRange(int row, int column, out Range2 range)
		{
			int first = this.rowStartRelative ? (this.RowStart + row) & BondFunctions.LastRowIndex : this.RowStart;
			int last = this.rowEndRelative ? (this.RowEnd + row) & BondFunctions.LastRowIndex : this.RowEnd;
			int left = this.colStartRelative ? (this.ColStart + column) & BondFunctions.LastColumnIndex : this.ColStart;
			int right = this.colEndRelative ? (this.ColEnd + column) & BondFunctions.LastColumnIndex : this.ColEnd;
			range = Range2.FromCorners(Math.Min(first, last), Math.Min(left, right), Math.Max(first, last), Math.Max(left, right));
		}

		internal static bool FixAddress(ref int first, ref int last, int narrowMax, int wideMax, int limit, bool firstRelative, bool lastRelative, int origin, bool relativeTokens)
		{
			return BondFunctions.FitReference(ref first, ref last, narrowMax, wideMax, limit, firstRelative, lastRelative, origin, relativeTokens);
		}

		internal static bool TryAdjustBounds(ref int first, ref int last, int narrowMax, int wideMax, int limit, bool firstRelative, bool lastRelative, int origin, bool relativeTokens)
		{
			return BondFunctions.FitReference(ref first, ref last, narrowMax, wideMax, limit, firstRelative, lastRelative, origin, relativeTokens);
		}

		/// <summary>White space the user typed around the reference (kept by attribute nodes, see Expression.AppendPrefix).</summary>
		protected void WritePrefix(Expression parent, ref CharBuffer text)
		{
			Expression.AppendPrefix(parent, ref text);
		}

		protected void WriteSuffix(Expression parent, ref CharBuffer text)
		{
			Expression.AppendSuffix(parent, ref text);
		}

		protected void BeginFormat(Expression parent, ref CharBuffer text)
		{
			Expression.AppendPrefix(parent, ref text);
		}

		protected void EndFormat(Expression parent, ref CharBuffer text)
		{
			Expression.AppendSuffix(parent, ref text);
		}

		/// <summary>A plain area is written without an index after it (only a table reference has one).</summary>
		protected void WriteCollectionIndexer(ref CalculationEngine.EvalState state, ref CharBuffer text)
		{
		}

		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand operand)
		{
			this.ResolveBounds(ref state);
			operand.AssignReference(state.GetSheet(), ref state);
		}

		internal override void PrepareOperand(ref CalculationEngine.EvalState state, Operand operand)
		{
			this.ResolveBounds(ref state);
			operand.AssignReference(state.GetSheet(), ref state);
		}

		internal override int EvaluateAsInt(ref CalculationEngine.EvalState state)
		{
			return this.GetCellOnCurrentSheet(ref state).ᜎ(ref state);
		}

		internal override int EvaluateAsBoolean(ref CalculationEngine.EvalState state, bool value)
		{
			return this.GetCellOnCurrentSheet(ref state).ToBoolean(ref state, value);
		}

		internal override int EvaluateAsDouble(ref CalculationEngine.EvalState state, ref double value)
		{
			return this.GetCellOnCurrentSheet(ref state).ToDouble(ref state, ref value);
		}

		internal override int EvaluateAsReference(ref CalculationEngine.EvalState state, ref CharBuffer text)
		{
			return this.GetCellOnCurrentSheet(ref state).ToText(ref state, ref text);
		}

		internal override int EvaluateAsNode(ref CalculationEngine.EvalState state, Expression node)
		{
			return this.GetCellOnCurrentSheet(ref state).ToNode(ref state, node);
		}

		internal override int EvaluateAsOperand(ref CalculationEngine.EvalState state, Operand target)
		{
			return this.GetCellOnCurrentSheet(ref state).ToOperand(ref state, target);
		}

		internal override int EvaluateAsErrorCode(ref CalculationEngine.EvalState state)
		{
			return this.GetCellOnCurrentSheet(ref state).ᜏ(ref state);
		}

		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
		{
			this.GetCellOnCurrentSheet(ref state).ToRecord(ref state, ref sink);
		}

		internal override bool EvaluateAsLogical(ref CalculationEngine.EvalState state)
		{
			return this.GetCellOnCurrentSheet(ref state).ᜐ(ref state);
		}

		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
		{
			return this.GetCellOnCurrentSheet(ref state).ᜑ(ref state);
		}

		internal override void ApplyReferenceResult(ref CalculationEngine.EvalState state, ref CharBuffer text)
		{
			this.GetCellOnCurrentSheet(ref state).ᜂ(ref state, ref text);
		}

		internal override Expression Visit(NodeVisitor visitor)
		{
			return visitor.VisitAreaReference(this);
		}

		internal override bool KeyEquals(Expression other)
		{
			ArrayNode2 area = other as ArrayNode2;
			return area != null && area.GetType() == this.GetType() && area.GetNodeKind() == this.GetNodeKind()
				&& area.RowStart == this.RowStart && area.ColStart == this.ColStart && area.RowEnd == this.RowEnd && area.ColEnd == this.ColEnd
				&& area.rowStartRelative == this.rowStartRelative && area.colStartRelative == this.colStartRelative
				&& area.rowEndRelative == this.rowEndRelative && area.colEndRelative == this.colEndRelative;
		}

		public override int GetHashCode()
		{
			int flags = (this.rowStartRelative ? 1 : 0) | (this.colStartRelative ? 2 : 0) | (this.rowEndRelative ? 4 : 0) | (this.colEndRelative ? 8 : 0);
			int hash = HashUtil.CombineTwo((int)this.GetNodeKind(), flags);
			hash = HashUtil.CombineTwo(hash, this.RowStart * 16384 + this.ColStart);
			return HashUtil.CombineTwo(hash, this.RowEnd * 16384 + this.ColEnd);
		}
	}
	#endregion

	#region cells
	/// <summary>
	/// A reference to one cell of the sheet the formula is evaluated on (A1, $B$2). As an operand
	/// it is a reference; read as a value, it is the cell's value (calculated first when dirty).
	/// </summary>
	internal class NameNode : Expression
	{
		protected readonly int row;
		protected readonly int column;
		internal readonly bool eqv;
		internal readonly bool eqw;

		internal NameNode(Criteria.CriteriaOperator kind, int row, bool rowRelative, int column, bool columnRelative)
			: this(kind, BondFunctions.ReferenceFlags(kind, rowRelative | columnRelative, rowRelative & columnRelative, false, false), row, rowRelative, column, columnRelative)
		{
		}

		protected NameNode(Criteria.CriteriaOperator kind, FunctionFlags flags, int row, bool rowRelative, int column, bool columnRelative)
			: base(kind, flags, 0)
		{
			this.row = row;
			this.column = column;
			this.eqv = rowRelative;
			this.eqw = columnRelative;
		}

		internal int Row() { return this.row; }
		internal int Column() { return this.column; }
		internal int ᜆ() { return this.row; }
		internal int ᜂ() { return this.column; }

		internal bool RowRelative
		{
			get { return this.eqv; }
		}

		internal bool ColumnRelative
		{
			get { return this.eqw; }
		}

		/// <summary>A cell reference changes only when its cell does; it is never volatile of its own.</summary>
		internal bool IsVolatile()
		{
			return false;
		}

		/// <summary>The row for the formula at the state's cell.</summary>
		protected int ResolveRow(ref CalculationEngine.EvalState state)
		{
			return this.eqv ? (this.row + state.GetFirstIndex()) & BondFunctions.LastRowIndex : this.row;
		}

		protected int ResolveColumn(ref CalculationEngine.EvalState state)
		{
			return this.eqw ? (this.column + state.GetLastIndex()) & BondFunctions.LastColumnIndex : this.column;
		}

		/// <summary>The sheet the cell is on (null when it cannot be told, which reads as #REF!).</summary>
		internal virtual WorksheetBase GetTargetSheet(ref CalculationEngine.EvalState state)
		{
			return state.GetSheet();
		}

		/// <summary>The column of the cell, with the state's cursor on its row.</summary>
		protected Calculation2 GetCell(ref CalculationEngine.EvalState state)
		{
			WorksheetBase sheet = this.GetTargetSheet(ref state);
			if (sheet == null)
			{
				return WorksheetBase.ErrorColumn(ref state, ValueError.Ref);
			}
			return state.CursorInfo.GetCell(sheet.GetColumn(this.ResolveColumn(ref state)), this.ResolveRow(ref state));
		}

		/// <summary>The cell as the reference the operand holds.</summary>
		protected virtual void AssignTo(ref CalculationEngine.EvalState state, Operand operand)
		{
			WorksheetBase sheet = this.GetTargetSheet(ref state);
			if (sheet == null)
			{
				operand.SetError(ValueError.Ref);
				return;
			}
			state.EvalDepth = state.RecursionLevel = this.ResolveRow(ref state);
			state.Counter = state.FnNesting = this.ResolveColumn(ref state);
			operand.AssignReference(sheet, ref state);
		}

		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand operand)
		{
			this.AssignTo(ref state, operand);
		}

		internal override void PrepareOperand(ref CalculationEngine.EvalState state, Operand operand)
		{
			this.AssignTo(ref state, operand);
		}

		internal override int EvaluateAsInt(ref CalculationEngine.EvalState state)
		{
			return this.GetCell(ref state).ᜎ(ref state);
		}

		internal override int EvaluateAsBoolean(ref CalculationEngine.EvalState state, bool value)
		{
			return this.GetCell(ref state).ToBoolean(ref state, value);
		}

		internal override int EvaluateAsDouble(ref CalculationEngine.EvalState state, ref double value)
		{
			return this.GetCell(ref state).ToDouble(ref state, ref value);
		}

		internal override int EvaluateAsReference(ref CalculationEngine.EvalState state, ref CharBuffer text)
		{
			return this.GetCell(ref state).ToText(ref state, ref text);
		}

		internal override int EvaluateAsNode(ref CalculationEngine.EvalState state, Expression node)
		{
			return this.GetCell(ref state).ToNode(ref state, node);
		}

		internal override int EvaluateAsOperand(ref CalculationEngine.EvalState state, Operand target)
		{
			return this.GetCell(ref state).ToOperand(ref state, target);
		}

		internal override int EvaluateAsErrorCode(ref CalculationEngine.EvalState state)
		{
			return this.GetCell(ref state).ᜏ(ref state);
		}

		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
		{
			this.GetCell(ref state).ToRecord(ref state, ref sink);
		}

		internal override bool EvaluateAsLogical(ref CalculationEngine.EvalState state)
		{
			return this.GetCell(ref state).ᜐ(ref state);
		}

		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
		{
			return this.GetCell(ref state).ᜑ(ref state);
		}

		internal override void ApplyReferenceResult(ref CalculationEngine.EvalState state, ref CharBuffer text)
		{
			this.GetCell(ref state).ᜂ(ref state, ref text);
		}

		/// <summary>True when the cell, for a formula at row, column, lies past the old file's grid.</summary>
		protected override bool ContainsArgument(int row, int column)
		{
			int r = this.eqv ? (this.row + row) & BondFunctions.LastRowIndex : this.row;
			int c = this.eqw ? (this.column + column) & BondFunctions.LastColumnIndex : this.column;
			return r > 65535 || c > 255;
		}

		internal override Expression Visit(NodeVisitor visitor)
		{
			return visitor.VisitRowReference(this);
		}

		internal override bool KeyEquals(Expression other)
		{
			NameNode cell = other as NameNode;
			return cell != null && cell.GetType() == this.GetType() && cell.GetNodeKind() == this.GetNodeKind()
				&& cell.row == this.row && cell.column == this.column && cell.eqv == this.eqv && cell.eqw == this.eqw;
		}

		public override int GetHashCode()
		{
			int hash = HashUtil.CombineTwo((int)this.GetNodeKind(), (this.eqv ? 1 : 0) | (this.eqw ? 2 : 0));
			return HashUtil.CombineTwo(hash, this.row * 16384 + this.column);
		}

		/// <summary>The cell as formula text, where the formula's cell puts it (A1 or R1C1).</summary>
		internal override void Compare(ref CalculationEngine.EvalState state, Expression parent, ref CharBuffer text)
		{
			Expression.AppendPrefix(parent, ref text);
			this.WriteCell(ref state, ref text);
			Expression.AppendSuffix(parent, ref text);
		}

		protected void WriteCell(ref CalculationEngine.EvalState state, ref CharBuffer text)
		{
			state.Book.AppendCellReference(this.ResolveRow(ref state), this.ResolveColumn(ref state), state.GetBaseIndex(), state.GetCurrentRow(), !this.eqv, !this.eqw, false, false, state.RefStyle, ref text);
		}

		/// <summary>
		/// The token is the kind, the row and the column; bit 15 of the column word marks a
		/// relative row and bit 14 a relative column. A cell past the file's grid is a #REF! token.
		/// </summary>
		internal override void WriteBinary(ref CalculationEngine.EvalState state)
		{
			int first = this.row;
			int last = this.row;
			int left = this.column;
			int right = this.column;
			if (!BondFunctions.FitReference(ref first, ref last, 65535, BondFunctions.LastRowIndex, state.PreviousToken.Tag, this.eqv, this.eqv, state.GetFirstIndex(), state.HasPendingToken)
				|| !BondFunctions.FitReference(ref left, ref right, 255, BondFunctions.LastColumnIndex, state.PreviousToken.Code, this.eqw, this.eqw, state.GetLastIndex(), state.HasPendingToken))
			{
				this.WriteError(ref state);
				return;
			}
			Criteria.CriteriaOperator kind = this.GetNodeKind();
			if (state.HasPendingToken && (this.eqv | this.eqw))
			{
				kind = (Criteria.CriteriaOperator)((int)kind + 8);
			}
			this.WriteKind(ref state, kind);
			state.PreviousToken.WriteWord(first);
			state.PreviousToken.WriteWord(left | (this.eqv ? 1 << 15 : 0) | (this.eqw ? 1 << 14 : 0));
		}

		protected virtual void WriteKind(ref CalculationEngine.EvalState state, Criteria.CriteriaOperator kind)
		{
			state.PreviousToken.WriteByte((int)kind);
		}

		/// <summary>#REF! in the cell's value class, with room for the address.</summary>
		protected virtual void WriteError(ref CalculationEngine.EvalState state)
		{
			state.PreviousToken.WriteByte((int)Expression.ToValueKind(Criteria.CriteriaOperator.RefErr, this.GetValueType()));
			state.PreviousToken.WriteWord(0);
			state.PreviousToken.WriteWord(0);
		}
	}

	/// <summary>The value form of a cell reference (the cell's value, never the reference).</summary>
	internal sealed class CellValueNode : NameNode
	{
		internal CellValueNode(int row, bool rowRelative, int column, bool columnRelative)
			: base(Criteria.CriteriaOperator.RefV, row, rowRelative, column, columnRelative)
		{
		}

		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand operand)
		{
			this.GetCell(ref state).PushValue(ref state, operand);
		}

		internal override void PrepareOperand(ref CalculationEngine.EvalState state, Operand operand)
		{
			this.GetCell(ref state).PushValue(ref state, operand);
		}
	}

	/// <summary>A cell of a given sheet (the sheet the formula was entered on). Two nodes are equal only on the same sheet.</summary>
	internal class SheetCellNode : NameNode
	{
		protected readonly Worksheet2 sheet;

		internal SheetCellNode(Criteria.CriteriaOperator kind, Worksheet2 sheet, int row, bool rowRelative, int column, bool columnRelative, bool external)
			: base(kind, BondFunctions.ReferenceFlags(kind, rowRelative | columnRelative, rowRelative & columnRelative, external, false), row, rowRelative, column, columnRelative)
		{
			this.sheet = sheet;
		}

		internal override WorksheetBase GetTargetSheet(ref CalculationEngine.EvalState state)
		{
			return this.sheet;
		}

		internal override bool KeyEquals(Expression other)
		{
			return base.KeyEquals(other) && object.ReferenceEquals(this.sheet, ((SheetCellNode)other).sheet);
		}

		public override int GetHashCode()
		{
			return HashUtil.CombineTwo(this.sheet.GetBaseHashCode(), base.GetHashCode());
		}
	}

	internal sealed class SheetCellValueNode : SheetCellNode
	{
		internal SheetCellValueNode(Worksheet2 sheet, int row, bool rowRelative, int column, bool columnRelative, bool external)
			: base(Criteria.CriteriaOperator.RefV, sheet, row, rowRelative, column, columnRelative, external)
		{
		}

		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand operand)
		{
			this.GetCell(ref state).PushValue(ref state, operand);
		}

		internal override void PrepareOperand(ref CalculationEngine.EvalState state, Operand operand)
		{
			this.GetCell(ref state).PushValue(ref state, operand);
		}
	}

	/// <summary>
	/// A cell reached through a 3-D reference (Sheet2!A1). Equality requires the same
	/// AreaReference object; a reference over several sheets, or to a sheet that is gone, is #REF!
	/// as one cell.
	/// </summary>
	internal class RangeToken : NameNode
	{
		protected readonly AreaReference area;

		internal RangeToken(Criteria.CriteriaOperator kind, AreaReference area, int row, bool rowRelative, int column, bool columnRelative, bool external)
			: base(kind, BondFunctions.ReferenceFlags(kind, rowRelative | columnRelative, rowRelative & columnRelative, external, true), row, rowRelative, column, columnRelative)
		{
			this.area = area;
		}

		internal AreaReference ᜀ()
		{
			return this.area;
		}

		internal AreaReference GetArea()
		{
			return this.area;
		}

		internal override AreaReference GetSubexpression()
		{
			return this.area;
		}

		internal override WorksheetBase GetTargetSheet(ref CalculationEngine.EvalState state)
		{
			ResolvedRef.ResolvedRefPart part = this.area.GetFirstCellRef();
			if (part != null && object.ReferenceEquals(part, this.area.GetLastCellRef()))
			{
				return part.GetCellRef();
			}
			return null;
		}

		protected override void AssignTo(ref CalculationEngine.EvalState state, Operand operand)
		{
			state.EvalDepth = state.RecursionLevel = this.ResolveRow(ref state);
			state.Counter = state.FnNesting = this.ResolveColumn(ref state);
			operand.AssignReference(this.area, ref state);
		}

		internal override void Prepare()
		{
			if (this.GetPassCount() == 0u)
			{
				this.area.Detach();
			}
			base.Prepare();
		}

		internal override void Initialize(CalculationEngine engine)
		{
			base.Initialize(engine);
			if (this.GetPassCount() == 1u)
			{
				this.area.Attach();
			}
		}

		internal override Expression Visit(NodeVisitor visitor)
		{
			return visitor.VisitColumnReference(this);
		}

		internal override bool KeyEquals(Expression other)
		{
			return base.KeyEquals(other) && object.ReferenceEquals(this.area, ((RangeToken)other).area);
		}

		public override int GetHashCode()
		{
			return HashUtil.CombineTwo(base.GetHashCode(), this.area.GetBaseHashCode());
		}

		/// <summary>The sheet part first (Sheet2!), then the cell; nothing more when the sheet part could not be written.</summary>
		internal override void Compare(ref CalculationEngine.EvalState state, Expression parent, ref CharBuffer text)
		{
			Expression.AppendPrefix(parent, ref text);
			if (this.area.TryWriteTo(ref state, ref text))
			{
				this.WriteCell(ref state, ref text);
			}
			Expression.AppendSuffix(parent, ref text);
		}

		/// <summary>Relative tokens are never used here; a failed address keeps the 3-D reference in its #REF! token.</summary>
		internal override void WriteBinary(ref CalculationEngine.EvalState state)
		{
			int first = this.row;
			int last = this.row;
			int left = this.column;
			int right = this.column;
			if (!BondFunctions.FitReference(ref first, ref last, 65535, BondFunctions.LastRowIndex, state.PreviousToken.Tag, this.eqv, this.eqv, state.GetFirstIndex(), false)
				|| !BondFunctions.FitReference(ref left, ref right, 255, BondFunctions.LastColumnIndex, state.PreviousToken.Code, this.eqw, this.eqw, state.GetLastIndex(), false))
			{
				this.WriteError(ref state);
				return;
			}
			this.WriteKind(ref state, this.GetNodeKind());
			state.PreviousToken.WriteWord(first);
			state.PreviousToken.WriteWord(left | (this.eqv ? 1 << 15 : 0) | (this.eqw ? 1 << 14 : 0));
		}

		protected override void WriteKind(ref CalculationEngine.EvalState state, Criteria.CriteriaOperator kind)
		{
			state.PreviousToken.WriteByte((int)kind);
			state.PreviousToken.WriteRef(this.area);
		}

		protected override void WriteError(ref CalculationEngine.EvalState state)
		{
			this.WriteKind(ref state, Expression.ToValueKind(Criteria.CriteriaOperator.RefErr3d, this.GetValueType()));
			state.PreviousToken.WriteWord(0);
			state.PreviousToken.WriteWord(0);
		}
	}

	internal sealed class RangeTokenValueNode : RangeToken
	{
		internal RangeTokenValueNode(AreaReference area, int row, bool rowRelative, int column, bool columnRelative, bool external)
			: base(Criteria.CriteriaOperator.Ref3dV, area, row, rowRelative, column, columnRelative, external)
		{
		}

		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand operand)
		{
			this.GetCell(ref state).PushValue(ref state, operand);
		}

		internal override void PrepareOperand(ref CalculationEngine.EvalState state, Operand operand)
		{
			this.GetCell(ref state).PushValue(ref state, operand);
		}
	}
	#endregion

	#region #REF!
	/// <summary>A cell reference that no longer points at a cell (#REF!): it evaluates to the error.</summary>
	internal sealed class RefErrorExpr : ErrorNodeBase
	{
		internal RefErrorExpr(Criteria.CriteriaOperator kind)
			: base(kind, FunctionFlags.Unshared | FunctionFlags.ReferenceError | FunctionFlags.Constant)
		{
		}

		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand operand)
		{
			operand.SetError(ref state, ValueError.Ref);
		}

		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
		{
			sink.SetError(state.Book, ValueError.Ref);
		}

		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
		{
			state.SetError(ValueError.Ref);
			return 0.0;
		}

		internal override void ApplyReferenceResult(ref CalculationEngine.EvalState state, ref CharBuffer text)
		{
			state.SetError(ValueError.Ref);
			text.SetLength(0);
		}

		internal override void Compare(ref CalculationEngine.EvalState state, Expression parent, ref CharBuffer text)
		{
			Expression.AppendPrefix(parent, ref text);
			text.AppendString(state.GetFormulaContext().ErrorText(ValueError.Ref));
			Expression.AppendSuffix(parent, ref text);
		}

		/// <summary>The kind and four bytes where the cell's address was.</summary>
		internal override void WriteBinary(ref CalculationEngine.EvalState state)
		{
			state.PreviousToken.WriteByte((int)this.GetNodeKind());
			state.PreviousToken.WriteWord(0);
			state.PreviousToken.WriteWord(0);
		}
	}

	/// <summary>#REF! in place of a cell of a 3-D reference: the sheet part is kept for the text and the file.</summary>
	internal sealed class AreaErrorExpr : ErrorNodeBase
	{
		private readonly AreaReference area;

		internal AreaErrorExpr(Criteria.CriteriaOperator kind, AreaReference area)
			: base(kind, FunctionFlags.Unshared | FunctionFlags.ReferenceError | FunctionFlags.Constant)
		{
			this.area = area;
		}

		internal override bool KeyEquals(Expression other)
		{
			return base.KeyEquals(other) && object.ReferenceEquals(this.area, ((AreaErrorExpr)other).area);
		}

		public override int GetHashCode()
		{
			return HashUtil.CombineTwo(base.GetHashCode(), this.area.GetBaseHashCode());
		}

		internal override AreaReference GetSubexpression()
		{
			return this.area;
		}

		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand operand)
		{
			operand.SetError(ref state, ValueError.Ref);
		}

		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
		{
			sink.SetError(state.Book, ValueError.Ref);
		}

		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
		{
			state.SetError(ValueError.Ref);
			return 0.0;
		}

		internal override void Prepare()
		{
			if (this.GetPassCount() == 0u)
			{
				this.area.Detach();
			}
			base.Prepare();
		}

		internal override void Initialize(CalculationEngine engine)
		{
			base.Initialize(engine);
			if (this.GetPassCount() == 1u)
			{
				this.area.Attach();
			}
		}

		internal override Expression Visit(NodeVisitor visitor)
		{
			AreaReference rewritten = visitor.RewriteSheetReference(this.area);
			if (object.ReferenceEquals(rewritten, this.area))
			{
				return this;
			}
			return visitor.RewriteNode(new AreaErrorExpr(this.GetNodeKind(), rewritten));
		}

		internal override void Compare(ref CalculationEngine.EvalState state, Expression parent, ref CharBuffer text)
		{
			Expression.AppendPrefix(parent, ref text);
			if (this.area.TryWriteTo(ref state, ref text))
			{
				text.AppendString(state.GetFormulaContext().ErrorText(ValueError.Ref));
			}
			Expression.AppendSuffix(parent, ref text);
		}

		internal override void WriteBinary(ref CalculationEngine.EvalState state)
		{
			state.PreviousToken.WriteByte((int)this.GetNodeKind());
			state.PreviousToken.WriteRef(this.area);
			state.PreviousToken.WriteWord(0);
			state.PreviousToken.WriteWord(0);
		}
	}
	#endregion

	#region reference operators
	/// <summary>
	/// An operator between two references of one sheet: its result is a reference again. The
	/// node's kind is the operator; the mem-area class the file writes before the operands is kept
	/// with it. An operand that is no reference, or references of two sheets, give #VALUE!. The
	/// union (ReferenceNode2) is the first commit's class, in 007 BondFunctions.ArrayFormulaAndOperators.cs.
	/// </summary>
	internal abstract class ReferenceOperatorNode : OperatorNode
	{
		private readonly Criteria.CriteriaOperator memKind;

		protected ReferenceOperatorNode(Criteria.CriteriaOperator memKind, Criteria.CriteriaOperator token, Expression left, Expression right)
			: this(memKind, token, FunctionFlags.None, left, right)
		{
		}

		protected ReferenceOperatorNode(Criteria.CriteriaOperator memKind, Criteria.CriteriaOperator token, FunctionFlags flags, Expression left, Expression right)
			: base(token, flags, left, right)
		{
			this.memKind = memKind;
			// The references below are known from the start: the parser takes a union or an
			// intersection as an operand of another only when it holds references.
			this.SetFlagsWithMask(null, flags, left.GetFlags() | right.GetFlags());
		}

		internal Criteria.CriteriaOperator MemKind()
		{
			return this.memKind;
		}

		internal override void Attach(CalculationEngine engine)
		{
			this.SetFlagsFromTwoChildren(engine, FunctionFlags.Reference, this.left, this.right);
		}

		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
		{
			state.PushFrame();
			Operand operand = state.GetCurrentFrame();
			this.Evaluate(ref state, operand);
			double value = operand.GetNumber(ref state);
			state.PopFrame();
			return value;
		}

		/// <summary>In the file the operands follow a mem-area token that says how long they are.</summary>
		internal override void WriteBinary(ref CalculationEngine.EvalState state)
		{
			this.left.WriteBinary(ref state);
			this.right.WriteBinary(ref state);
			state.PreviousToken.WriteByte((int)this.GetNodeKind());
		}
	}

	/// <summary>The cells both references hold (A1:C3 B2:D4); #NULL! when they do not meet (Operand.Intersect).</summary>
	internal sealed class IntersectionNode : ReferenceOperatorNode
	{
		internal IntersectionNode(Criteria.CriteriaOperator memKind, Expression left, Expression right)
			: base(memKind, Criteria.CriteriaOperator.Intersect, left, right)
		{
		}

		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand operand)
		{
			this.left.PrepareOperand(ref state, operand);
			state.PushFrame();
			Operand second = state.GetCurrentFrame();
			this.right.PrepareOperand(ref state, second);
			operand.Intersect(ref state, operand, second);
			state.PopFrame();
		}

		internal override void PrepareOperand(ref CalculationEngine.EvalState state, Operand operand)
		{
			this.Evaluate(ref state, operand);
		}

		protected override string Symbol(ref CalculationEngine.EvalState state)
		{
			return " ";
		}

		protected override Expression Rebuild(Expression left, Expression right)
		{
			return new IntersectionNode(this.MemKind(), left, right);
		}
	}

	/// <summary>The smallest area that holds both references (A1:B2:D4 is A1:D4; Operand.ApplyCombine).</summary>
	internal sealed class RangeNode : ReferenceOperatorNode
	{
		internal RangeNode(Criteria.CriteriaOperator memKind, Expression left, Expression right)
			: base(memKind, Criteria.CriteriaOperator.Range, left, right)
		{
		}

		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand operand)
		{
			this.left.PrepareOperand(ref state, operand);
			state.PushFrame();
			Operand second = state.GetCurrentFrame();
			this.right.PrepareOperand(ref state, second);
			operand.ApplyCombine(ref state, operand, second);
			state.PopFrame();
		}

		internal override void PrepareOperand(ref CalculationEngine.EvalState state, Operand operand)
		{
			this.Evaluate(ref state, operand);
		}

		protected override string Symbol(ref CalculationEngine.EvalState state)
		{
			return ":";
		}

		protected override Expression Rebuild(Expression left, Expression right)
		{
			return new RangeNode(this.MemKind(), left, right);
		}
	}

	internal partial class Operand
	{
		/// <summary>A lookup value against a cell's code (a truth value or an error, see Calculation2.ToCode).</summary>
		internal int CompareCode(ref CalculationEngine.EvalState state, int code)
		{
			if (Calculation2.IsBooleanCode(code))
			{
				return this.CompareBoolean(ref state, Calculation2.ToBoolean(code));
			}
			return this.CompareError(ref state, Calculation2.ToError(code));
		}

		/// <summary>The lookup value is empty (only empty cells match it).</summary>
		internal bool IsEmptyTarget()
		{
			return this.IsEmpty();
		}

		internal OperandKind GetState()
		{
			return this.GetKind();
		}
	}
	#endregion

	#region value wrappers
	/// <summary>
	/// An operand read as one value where the parser found it could be (a relative reference in a
	/// value position): the value is kept for the cell it was read for, until the engine's
	/// generation changes or Refresh is called.
	/// </summary>
	internal sealed class RefWrapNode : UnaryNode
	{
		private int generation;
		private object sheet;
		private int row = -1;
		private int column = -1;
		private readonly NumericResult value = new NumericResult();

		internal RefWrapNode(Expression inner)
			: base(inner.GetNodeKind(), inner)
		{
		}

		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand operand)
		{
			// An array formula takes the operand whole and spreads over it.
			if (state.HasRecalc())
			{
				this.inner.PrepareOperand(ref state, operand);
				return;
			}
			int current = state.Engine.Generation();
			if (current != this.generation || this.row != state.GetBaseIndex() || this.column != state.GetCurrentRow() || !object.ReferenceEquals(this.sheet, state.GetSheet()))
			{
				state.PushFrame();
				Operand frame = state.GetCurrentFrame();
				this.inner.Evaluate(ref state, frame);
				frame.Dereference(ref state);
				frame.CopyValueTo(this.value);
				state.PopFrame();
				if (state.HasError())
				{
					this.Refresh();
					operand.SetError(state.GetError());
					return;
				}
				this.generation = current;
				this.row = state.GetBaseIndex();
				this.column = state.GetCurrentRow();
				this.sheet = state.GetSheet();
			}
			this.value.CopyValueTo(operand);
		}

		internal override void PrepareOperand(ref CalculationEngine.EvalState state, Operand operand)
		{
			this.Evaluate(ref state, operand);
		}

		/// <summary>The kept value is read again at the next evaluation.</summary>
		internal void Refresh()
		{
			this.row = -1;
			this.sheet = null;
		}

		internal void ᜂ()
		{
			this.Refresh();
		}

		internal override bool KeyEquals(Expression other)
		{
			RefWrapNode wrap = other as RefWrapNode;
			return wrap != null && object.ReferenceEquals(wrap.inner, this.inner);
		}

		public override int GetHashCode()
		{
			return HashUtil.CombineTwo(this.inner.GetHashCode(), 31);
		}

		internal override Expression Visit(NodeVisitor visitor)
		{
			Expression rewritten = this.inner.Visit(visitor);
			if (object.ReferenceEquals(rewritten, this.inner))
			{
				return this;
			}
			return visitor.RewriteNode(new RefWrapNode(rewritten));
		}

		internal override void Compare(ref CalculationEngine.EvalState state, Expression parent, ref CharBuffer text)
		{
			this.inner.Compare(ref state, parent, ref text);
		}

		internal override void WriteBinary(ref CalculationEngine.EvalState state)
		{
			this.inner.WriteBinary(ref state);
		}
	}

	/// <summary>
	/// An operand without references whose value the parser worked out once: it evaluates to
	/// that number and is written as the operand it stands for.
	/// </summary>
	internal class ScaleNode : UnaryNode
	{
		private readonly double value;

		internal ScaleNode(Expression inner, double value)
			: base(inner.GetNodeKind(), inner)
		{
			this.value = value;
		}

		internal double Value()
		{
			return this.value;
		}

		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand operand)
		{
			operand.SetNumber(this.value);
		}

		internal override void PrepareOperand(ref CalculationEngine.EvalState state, Operand operand)
		{
			operand.SetNumber(this.value);
		}

		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
		{
			return this.value;
		}

		internal override bool KeyEquals(Expression other)
		{
			ScaleNode scale = other as ScaleNode;
			return scale != null && object.ReferenceEquals(scale.inner, this.inner) && scale.value.Equals(this.value);
		}

		public override int GetHashCode()
		{
			return HashUtil.CombineTwo(this.inner.GetHashCode(), this.value.GetHashCode());
		}

		internal override void Compare(ref CalculationEngine.EvalState state, Expression parent, ref CharBuffer text)
		{
			this.inner.Compare(ref state, parent, ref text);
		}

		internal override void WriteBinary(ref CalculationEngine.EvalState state)
		{
			this.inner.WriteBinary(ref state);
		}

		/// <summary>An operand whose value is 0 (or -0).</summary>
		internal sealed class ZeroScaleNode : ScaleNode
		{
			internal ZeroScaleNode(Expression inner)
				: base(inner, 0.0)
			{
			}
		}
	}
	#endregion

	#region names
	internal sealed partial class Criteria
	{
		/// <summary>The kinds of the file format's attribute token (the byte after it).</summary>
		[Flags]
		internal enum AttributeFlags
		{
			None = 0,
			Volatile = 0x01,
			If = 0x02,
			Choose = 0x04,
			Goto = 0x08,
			Sum = 0x10,
			Baxcel = 0x20,
			Space = 0x40
		}
	}

	/// <summary>
	/// A defined name used in a formula (=Total*2): it evaluates as its own formula would, in the
	/// cell that uses it. A name that refers to itself is #NAME?.
	/// </summary>
	internal sealed class CellReferenceNode : Expression
	{
		private readonly NameReference name;
		private readonly Worksheet2 sheet;

		internal CellReferenceNode(Criteria.CriteriaOperator kind, NameReference name, Worksheet2 sheet)
			: base(kind, FunctionFlags.HasName | (BondFunctions.IsSecondGroupRange(kind) ? FunctionFlags.ReturnsValue : FunctionFlags.Optional), 0)
		{
			this.name = name;
			this.sheet = sheet;
		}

		internal NameReference ᜁ()
		{
			return this.name;
		}

		/// <summary>The sheet whose formula the name stands in.</summary>
		internal Worksheet2 ᜂ()
		{
			return this.sheet;
		}

		internal void ᜀ(out FormatCursor cursor)
		{
			cursor = new FormatCursor(this.name.GetBook().czp.GetLocale(), this.name.GetName());
		}

		/// <summary>The name's text; absolute puts the sheet before a name of one sheet (Sheet1!Total).</summary>
		internal string GetText(bool absolute)
		{
			string text = this.name.GetName().ToString();
			Worksheet2 scope = this.name.GetSheet();
			if (absolute && scope != null)
			{
				return ((SpreadsheetGear.ISheet)scope).Name + "!" + text;
			}
			return text;
		}

		internal override void Initialize(CalculationEngine engine)
		{
			base.Initialize(engine);
			if (this.GetPassCount() == 1u)
			{
				this.name.Attach();
			}
		}

		/// <summary>The formula no longer uses the name.</summary>
		internal void Release()
		{
			this.name.Detach();
		}

		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand operand)
		{
			BondFunctions.EvaluateName(ref state, this.name, operand);
		}

		internal override void PrepareOperand(ref CalculationEngine.EvalState state, Operand operand)
		{
			BondFunctions.EvaluateName(ref state, this.name, operand);
		}

		internal override Expression Visit(NodeVisitor visitor)
		{
			return visitor.VisitNameReference(this);
		}

		internal override bool KeyEquals(Expression other)
		{
			CellReferenceNode node = other as CellReferenceNode;
			return node != null && node.GetNodeKind() == this.GetNodeKind() && object.ReferenceEquals(node.name, this.name) && object.ReferenceEquals(node.sheet, this.sheet);
		}

		public override int GetHashCode()
		{
			return HashUtil.CombineTwo((int)this.GetNodeKind(), this.name.GetBaseHashCode());
		}

		/// <summary>The name, with its sheet before it when it belongs to another sheet than the formula's.</summary>
		internal override void Compare(ref CalculationEngine.EvalState state, Expression parent, ref CharBuffer text)
		{
			Expression.AppendPrefix(parent, ref text);
			Worksheet2 scope = this.name.GetSheet();
			text.Append(this.GetText(scope != null && !object.ReferenceEquals(scope, state.GetSheet())));
			Expression.AppendSuffix(parent, ref text);
		}

		/// <summary>The kind, the name's number (from 1) and two unused bytes.</summary>
		internal override void WriteBinary(ref CalculationEngine.EvalState state)
		{
			state.PreviousToken.WriteByte((int)this.GetNodeKind());
			state.PreviousToken.WriteWord(this.name.GetIndex() + 1);
			state.PreviousToken.WriteWord(0);
		}
	}

	/// <summary>
	/// A name through a 3-D or external reference ([Book.xls]Sheet1!Rate, or a name of this book
	/// written with its sheet). A name of an open book evaluates as its formula; a name of a book
	/// that is not open cannot be, and is #REF!.
	/// </summary>
	internal sealed class AreaReferenceNode : Expression
	{
		private readonly AreaReference area;
		private readonly DefinedName definedName;
		private readonly NameReference name;
		private readonly Worksheet2 sheet;

		internal AreaReferenceNode(Criteria.CriteriaOperator kind, AreaReference area, DefinedName definedName, NameReference name, Worksheet2 sheet)
			: base(kind, FunctionFlags.HasName | FunctionFlags.HasExternalReference | (BondFunctions.IsSecondGroupRange(kind) ? FunctionFlags.ReturnsValue : FunctionFlags.Optional), 0)
		{
			this.area = area;
			this.definedName = definedName;
			this.name = name;
			this.sheet = sheet;
		}

		internal AreaReference ᜂ()
		{
			return this.area;
		}

		internal NameReference ᜀ()
		{
			return this.name;
		}

		internal DefinedName ᜁ()
		{
			return this.definedName;
		}

		internal override AreaReference GetSubexpression()
		{
			return this.area;
		}

		private CharBuffer NameText()
		{
			return this.name != null ? this.name.GetName() : this.definedName.ehi;
		}

		internal void ᜀ(out FormatCursor cursor)
		{
			cursor = new FormatCursor(this.sheet.Context.czp.GetLocale(), this.NameText());
		}

		internal string GetText(bool absolute)
		{
			return this.NameText().ToString();
		}

		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand operand)
		{
			if (this.name == null)
			{
				operand.SetError(ref state, ValueError.Ref);
				return;
			}
			BondFunctions.EvaluateName(ref state, this.name, operand);
		}

		internal override void PrepareOperand(ref CalculationEngine.EvalState state, Operand operand)
		{
			this.Evaluate(ref state, operand);
		}

		internal override Expression Visit(NodeVisitor visitor)
		{
			return visitor.VisitFunctionCall(this);
		}

		internal override bool KeyEquals(Expression other)
		{
			AreaReferenceNode node = other as AreaReferenceNode;
			return node != null && node.GetNodeKind() == this.GetNodeKind() && object.ReferenceEquals(node.area, this.area)
				&& object.ReferenceEquals(node.definedName, this.definedName) && object.ReferenceEquals(node.name, this.name);
		}

		public override int GetHashCode()
		{
			return HashUtil.CombineTwo((int)this.GetNodeKind(), this.area.GetBaseHashCode());
		}

		/// <summary>
		/// The book and sheet part (none for an add-in function's name), then the name; nothing
		/// more when the first part could not be written.
		/// </summary>
		internal override void Compare(ref CalculationEngine.EvalState state, Expression parent, ref CharBuffer text)
		{
			Expression.AppendPrefix(parent, ref text);
			if (this.area.GetRange().ᜉ() || this.area.TryWriteTo(ref state, ref text))
			{
				CharBuffer nameText = this.NameText();
				text.Append(ref nameText);
			}
			Expression.AppendSuffix(parent, ref text);
		}

		/// <summary>The kind, the 3-D reference, the name's number (from 1) and two unused bytes.</summary>
		internal override void WriteBinary(ref CalculationEngine.EvalState state)
		{
			state.PreviousToken.WriteByte((int)this.GetNodeKind());
			state.PreviousToken.WriteRef(this.area);
			state.PreviousToken.WriteWord((this.name != null ? this.name.GetIndex() : this.definedName.GetIndex()) + 1);
			state.PreviousToken.WriteWord(0);
		}
	}

	/// <summary>
	/// A call of a function the book does not know (a name used as a function, =MyFunc(1), that
	/// is no function of the engine and no custom function): it evaluates to #NAME?.
	/// </summary>
	internal sealed class ArrayNode : ReferenceNode
	{
		internal ArrayNode(CalculationEngine engine, Criteria.CriteriaOperator op, Expression[] arguments, Expression reference)
			: base(engine, op, FunctionFlags.Deferred, arguments, reference)
		{
		}

		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand operand)
		{
			operand.SetError(ValueError.Name);
		}

		internal override void PrepareOperand(ref CalculationEngine.EvalState state, Operand operand)
		{
			operand.SetError(ValueError.Name);
		}

		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
		{
			sink.SetError(state.Book, ValueError.Name);
		}

		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
		{
			state.SetError(ValueError.Name);
			return 0.0;
		}
	}

	/// <summary>A name's formula into operand, for the cell being calculated; a name met again inside itself is #NAME?.</summary>
	internal static void EvaluateName(ref CalculationEngine.EvalState state, NameReference name, Operand operand)
	{
		Expression formula = name.GetExpression();
		if (formula == null)
		{
			operand.SetError(ref state, ValueError.Name);
			return;
		}
		if (!state.TryAddVisited(name))
		{
			operand.SetError(ValueError.Name);
			return;
		}
		formula.PrepareOperand(ref state, operand);
		state.RemoveLastVisited(name);
	}
	#endregion

	/// <summary>
	/// A formula whose result is a reference (=A1:A3, =IF(x,A1,B1)): evaluated, it stays a
	/// reference (EvaluateRange, names, chart series read it so); a cell storing it takes the value
	/// where the reference meets the cell's row or column (Operand.StoreValue).
	/// </summary>
	internal sealed class ImplicitIntersectionNode : UnaryNode
	{
		internal ImplicitIntersectionNode(Expression inner)
			: base(inner.GetNodeKind(), inner)
		{
		}

		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand operand)
		{
			this.inner.PrepareOperand(ref state, operand);
		}

		internal override void PrepareOperand(ref CalculationEngine.EvalState state, Operand operand)
		{
			this.Evaluate(ref state, operand);
		}

		internal override bool KeyEquals(Expression other)
		{
			ImplicitIntersectionNode node = other as ImplicitIntersectionNode;
			return node != null && object.ReferenceEquals(node.inner, this.inner);
		}

		public override int GetHashCode()
		{
			return HashUtil.CombineTwo(this.inner.GetHashCode(), 37);
		}

		internal override Expression Visit(NodeVisitor visitor)
		{
			Expression rewritten = this.inner.Visit(visitor);
			if (object.ReferenceEquals(rewritten, this.inner))
			{
				return this;
			}
			return visitor.RewriteNode(new ImplicitIntersectionNode(rewritten));
		}

		internal override void Compare(ref CalculationEngine.EvalState state, Expression parent, ref CharBuffer text)
		{
			this.inner.Compare(ref state, parent, ref text);
		}

		internal override void WriteBinary(ref CalculationEngine.EvalState state)
		{
			this.inner.WriteBinary(ref state);
		}
	}
}
