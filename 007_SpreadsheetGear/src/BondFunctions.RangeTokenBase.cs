/*
 * Formula operand tokens for rectangular cell ranges, and the error, array-constant and wrapper
 * tokens that sit beside them in a parsed formula. RangeTokenBase.NormalizeRange turns stored
 * bounds, some of which may be relative, into absolute ones by writing rowOffset, lastRow,
 * colOffset and lastColumn on the shared ReferenceBuilder. Evaluate, Compile and the store/push
 * paths then read those fields. The scalar getters (int, bool, double, count, comparisons) do not
 * read them: they hand the work to a Calculation2 built for the token's target sheet or bound
 * source. The sheet-reference and object-reference tokens tie their FormulaSource's Activate and
 * Deactivate calls to the token's use count in Close and Release.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using SpreadsheetGear;
using ParseState = FormulaDecoder.ParseState;
using ReferenceBuilder = FormulaDecoder.ReferenceBuilder;

internal partial class BondFunctions
{
	internal partial class RangeTokenBase : ArgumentDescriptor
	{
		/// <summary>
		/// Resolves the stored bounds into the builder's four range fields and always orders each
		/// pair low to high. Relative row ends are shifted by builder.Extent() and relative column
		/// ends by builder.Rank(). Array formulas that have relative rows get a further check or a
		/// second row pass.
		/// </summary>
		protected void NormalizeRange(ref ReferenceBuilder builder)
		{
			int offset = builder.Extent();
			// A relative end adds the offset and masks with 1048575, so the sum wraps into
			// 0..1048575 instead of running past it. Example: RowStart 1048570 with offset 10
			// gives 1048580 & 1048575 = 4. Absolute ends are used as stored.
			int start = ((!IsRowStartRelative()) ? RowStart : (RowStart + offset & 1048575));
			int end = ((!IsRowEndRelative()) ? RowEnd : (RowEnd + offset & 1048575));
			// The two ends can cross once offsets are applied, so they are swapped into order.
			// Example: absolute RowStart 5 and relative RowEnd 2 with offset 1 give start 5 and
			// end 3, which store as rowOffset 3 and lastRow 5.
			if (start <= end)
			{
				builder.rowOffset = start;
				builder.lastRow = end;
			}
			else
			{
				builder.rowOffset = end;
				builder.lastRow = start;
			}
			offset = builder.Rank();
			// Columns follow the same scheme as rows, but the mask 0x3FFF wraps them into
			// 0..16383.
			start = (IsColStartRelative() ? (ColStart + offset & 0x3FFF) : ColStart);
			end = (IsColEndRelative() ? (ColEnd + offset & 0x3FFF) : ColEnd);
			if (start <= end)
			{
				builder.colOffset = start;
				builder.lastColumn = end;
			}
			else
			{
				builder.colOffset = end;
				builder.lastColumn = start;
			}
			// Only array formulas with relative rows go on. Every other range keeps the bounds
			// from the first pass.
			if (!builder.isArrayFormula || !HasRelativeRows())
			{
				return;
			}
			// On the active sheet, with no volatile references and no strict reference, the bounds
			// are kept as they are. The only step left is to raise #REF when currentValue does not
			// cover the whole rectangle.
			if (!builder.HasVolatileRefs() && !builder.IsStrictRef() && object.ReferenceEquals(GetTarget(ref builder), builder.activeSheet))
			{
				if (!builder.currentValue.CoversRange(builder.rowOffset, builder.colOffset, builder.lastRow, builder.lastColumn))
				{
					builder.Error(ValueError.Ref);
				}
				return;
			}
			// Otherwise the rows are recomputed from the distance between the current row and
			// builder.startRow, which replaces the Extent() offset. The column bounds from the
			// first pass stay unchanged.
			offset = builder.CurrentRow() - builder.startRow;
			start = ((!IsRowStartRelative()) ? RowStart : (RowStart + offset & 1048575));
			end = ((!IsRowEndRelative()) ? RowEnd : (RowEnd + offset & 1048575));
			if (start <= end)
			{
				builder.rowOffset = start;
				builder.lastRow = end;
			}
			else
			{
				builder.rowOffset = end;
				builder.lastRow = start;
			}
		}

		/// <summary>
		/// Returns the builder's sheet and ignores the token's own bounds and target.
		/// </summary>
		protected global::CellRef GetTargetRef(ref ReferenceBuilder builder)
		{
			return builder.Sheet();
		}

		/// <summary>
		/// Rebuilds this range as a value operand on the parser's sheet. It passes along the same
		/// four bounds and their relative flags, together with the parser state.
		/// </summary>
		protected override ArgumentDescriptor CreateOperand(ref ParseState parser, ArgumentContext.FunctionDef kind)
		{
			return parser.Decoder().CreateValueOperand(kind, parser.Sheet(), RowStart, IsRowStartRelative(), ColStart, IsColStartRelative(), RowEnd, IsRowEndRelative(), ColEnd, IsColEndRelative(), parser.State());
		}
	}

	/// <summary>
	/// A plain range operand whose range-filling calls go through GetRangeCalculation rather than
	/// setting bounds directly.
	/// </summary>
	internal sealed class RangeOperandToken : RangeTokenBase
	{
		internal RangeOperandToken(int rowStart, bool rowStartRelative, int colStart, bool colStartRelative, int rowEnd, bool rowEndRelative, int colEnd, bool colEndRelative)
			: base(ArgumentContext.FunctionDef.Value, rowStart, rowStartRelative, colStart, colStartRelative, rowEnd, rowEndRelative, colEnd, colEndRelative)
		{
		}

		/// <summary>
		/// Evaluate and Compile behave the same way: both evaluate the range's calculation into the
		/// target sink.
		/// </summary>
		internal override void Evaluate(ref ReferenceBuilder builder, ArgumentRange range)
		{
			GetRangeCalculation(ref builder).EvaluateInto(ref builder, (ResultSink)range);
		}

		internal override void Compile(ref ReferenceBuilder builder, ArgumentRange range)
		{
			GetRangeCalculation(ref builder).EvaluateInto(ref builder, (ResultSink)range);
		}
	}

	/// <summary>
	/// A range bound to one fixed sheet object, Target. Most value queries build a calculation for
	/// that sheet, and the evaluate paths first normalise the bounds and then act on the sheet as a
	/// cell reference.
	/// </summary>
	internal class NamedRangeToken : RangeTokenBase
	{
		protected readonly BiffSheet Target;

		internal override bool IsEqualTo(ArgumentDescriptor node)
		{
			if (!base.IsEqualTo(node))
			{
				return false;
			}
			// Two tokens are equal only when base equality holds and both hold the very same sheet
			// instance, compared by identity.
			return object.ReferenceEquals(Target, ((NamedRangeToken)node).Target);
		}

		public override int GetHashCode()
		{
			// The hash mixes the sheet's base hash with the range hash, which matches the fields
			// that IsEqualTo compares.
			return HashUtil.CombineTwo(Target.GetBaseHashCode(), base.GetHashCode());
		}

		internal NamedRangeToken(ArgumentContext.FunctionDef kind, BiffSheet sheet, int rowStart, bool rowStartRelative, int colStart, bool colStartRelative, int rowEnd, bool rowEndRelative, int colEnd, bool colEndRelative, ItemState state)
			: base(kind, ComputeFlags(rowStartRelative, colStartRelative, rowEndRelative, colEndRelative, state, kind), rowStart, rowStartRelative, colStart, colStartRelative, rowEnd, rowEndRelative, colEnd, colEndRelative)
		{
			Target = sheet;
		}

		/// <summary>
		/// Builds the token's flags from which bounds are relative. Any relative end sets 0x8001,
		/// plus 32 when state is Option2 and 16 otherwise. Unless all four ends are relative, 32802
		/// is also set. Value or reference class comes from the kind.
		/// </summary>
		private static FunctionFlags ComputeFlags(bool rowStartRelative, bool colStartRelative, bool rowEndRelative, bool colEndRelative, ItemState state, ArgumentContext.FunctionDef kind)
		{
			bool anyRelative = rowStartRelative || colStartRelative || rowEndRelative || colEndRelative;
			bool allRelative = rowStartRelative && colStartRelative && rowEndRelative && colEndRelative;
			FunctionFlags flags = (FunctionFlags)(ushort)(((!anyRelative) ? 0 : (0x8001 | ((state == ItemState.Option2) ? 32 : 16))) | ((!allRelative) ? 32802 : 0) | (ushort)(BondFunctions.IsValueKind(kind) ? FunctionFlags.ValueClass : FunctionFlags.ReferenceClass));
			// Special is added when a dimension mixes relative and absolute ends. Example: a
			// relative row start with an absolute row end gives true ^ false, which sets Special.
			if (rowStartRelative ^ rowEndRelative || colStartRelative ^ colEndRelative)
			{
				flags |= FunctionFlags.Special;
			}
			return flags;
		}

		internal override void Evaluate(ref ReferenceBuilder builder, ArgumentRange range)
		{
			// Bounds must be normalised before the sheet receives them, because SetSheetBounds
			// reads the builder's range fields.
			NormalizeRange(ref builder);
			range.SetSheetBounds(GetTargetValue(ref builder), ref builder);
		}

		internal override void Compile(ref ReferenceBuilder builder, ArgumentRange range)
		{
			NormalizeRange(ref builder);
			range.SetSheetBounds(GetTargetValue(ref builder), ref builder);
		}

		/// <summary>
		/// These query methods skip NormalizeRange and pass the builder straight to a calculation
		/// created for Target.
		/// </summary>
		internal override int GetInt(ref ReferenceBuilder builder)
		{
			return GetSheetCalculation(ref builder).ToNumber(ref builder);
		}

		internal override int GetIntWithFlag(ref ReferenceBuilder builder, bool flag)
		{
			return GetSheetCalculation(ref builder).CompareTo(ref builder, flag);
		}

		internal override int GetIntAndDouble(ref ReferenceBuilder builder, ref double value)
		{
			return GetSheetCalculation(ref builder).CompareDouble(ref builder, ref value);
		}

		internal override int GetReferenceByRef(ref ReferenceBuilder builder, ref EvalState state)
		{
			return GetSheetCalculation(ref builder).CompareText(ref builder, ref state);
		}

		internal override int GetNodeValue(ref ReferenceBuilder builder, ArgumentDescriptor node)
		{
			return GetSheetCalculation(ref builder).CompareNode(ref builder, node);
		}

		internal override int GetOperandValue(ref ReferenceBuilder builder, ArgumentRange range)
		{
			return GetSheetCalculation(ref builder).CompareOperand(ref builder, range);
		}

		internal override int GetCount(ref ReferenceBuilder builder)
		{
			return GetSheetCalculation(ref builder).CountValues(ref builder);
		}

		internal override void GetValueHolder(ref ReferenceBuilder builder, ref BiffSheet.CellResult result)
		{
			GetSheetCalculation(ref builder).StoreResult(ref builder, ref result);
		}

		internal override void EvaluateAndStore(ref ReferenceBuilder builder)
		{
			// Normalises first so that StoreValue on the sheet works on the resolved rectangle.
			NormalizeRange(ref builder);
			GetTargetValue(ref builder).StoreValue(ref builder);
		}

		internal override bool GetBool(ref ReferenceBuilder builder)
		{
			return GetSheetCalculation(ref builder).ToBool(ref builder);
		}

		internal override double GetDouble(ref ReferenceBuilder builder)
		{
			return GetSheetCalculation(ref builder).ToDouble(ref builder);
		}

		internal override void Evaluate(ref ReferenceBuilder builder)
		{
			// Same order as EvaluateAndStore: resolve the bounds, then push the sheet's value onto
			// the builder.
			NormalizeRange(ref builder);
			GetTargetValue(ref builder).PushValue(ref builder);
		}

		internal override void EvaluateReference(ref ReferenceBuilder builder, ref EvalState state)
		{
			GetSheetCalculation(ref builder).ReadReference(ref builder, ref state);
		}

		/// <summary>
		/// Always returns the fixed sheet. NormalizeRange compares this result with activeSheet to
		/// decide the array-formula branch.
		/// </summary>
		internal override BiffSheet GetTarget(ref ReferenceBuilder builder)
		{
			return Target;
		}

		protected Calculation2 GetSheetCalculation(ref ReferenceBuilder builder)
		{
			return CreateCalculation(ref builder, Target);
		}

		protected global::CellRef GetTargetValue(ref ReferenceBuilder builder)
		{
			return Target;
		}
	}

	/// <summary>
	/// Value-kind form of NamedRangeToken. Instead of handing the sheet bounds to the range, it
	/// evaluates the sheet calculation into the sink.
	/// </summary>
	internal sealed class NamedRangeValueToken : NamedRangeToken
	{
		internal NamedRangeValueToken(BiffSheet sheet, int rowStart, bool rowStartRelative, int colStart, bool colStartRelative, int rowEnd, bool rowEndRelative, int colEnd, bool colEndRelative, ItemState state)
			: base(ArgumentContext.FunctionDef.Value, sheet, rowStart, rowStartRelative, colStart, colStartRelative, rowEnd, rowEndRelative, colEnd, colEndRelative, state)
		{
		}

		internal override void Evaluate(ref ReferenceBuilder builder, ArgumentRange range)
		{
			GetSheetCalculation(ref builder).EvaluateInto(ref builder, (ResultSink)range);
		}

		internal override void Compile(ref ReferenceBuilder builder, ArgumentRange range)
		{
			GetSheetCalculation(ref builder).EvaluateInto(ref builder, (ResultSink)range);
		}
	}

	/// <summary>
	/// A range read through a FormulaSource rather than a fixed sheet. The sheet is found only when
	/// the source's binding is present and is the active binding. When that fails, the value
	/// queries answer with a #REF calculation.
	/// </summary>
	internal class SheetReferenceToken : RangeTokenBase
	{
		protected FormulaSource Reference;

		internal override bool IsEqualTo(ArgumentDescriptor node)
		{
			if (base.IsEqualTo(node))
			{
				// Equality needs base equality and the same FormulaSource instance, compared by
				// identity.
				return object.ReferenceEquals(Reference, ((SheetReferenceToken)node).Reference);
			}
			return false;
		}

		public override int GetHashCode()
		{
			return HashUtil.CombineTwo(base.GetHashCode(), Reference.GetBaseHashCode());
		}

		/// <summary>
		/// The flags follow the same scheme as NamedRangeToken.ComputeFlags but use 32777 and 32810
		/// in place of 0x8001 and 32802. This constructor has no extra Special step for mixed
		/// relative and absolute ends.
		/// </summary>
		internal SheetReferenceToken(ArgumentContext.FunctionDef kind, FormulaSource source, int rowStart, bool rowStartRelative, int colStart, bool colStartRelative, int rowEnd, bool rowEndRelative, int colEnd, bool colEndRelative, ItemState state)
			: base(kind, (FunctionFlags)(ushort)(((rowStartRelative || colStartRelative || rowEndRelative || colEndRelative) ? (32777 | ((state == ItemState.Option2) ? 32 : 16)) : 0) | ((!rowStartRelative || !colStartRelative || !rowEndRelative || !colEndRelative) ? 32810 : 0) | (ushort)(BondFunctions.IsValueKind(kind) ? FunctionFlags.ValueClass : FunctionFlags.ReferenceClass)), rowStart, rowStartRelative, colStart, colStartRelative, rowEnd, rowEndRelative, colEnd, colEndRelative)
		{
			Reference = source;
		}

		internal FormulaSource GetReference()
		{
			return Reference;
		}

		internal override void Close()
		{
			// The use count is read before base.Close runs, while Release reads it after
			// base.Release. Changing either order changes which count decides Activate or
			// Deactivate.
			if (UseCount() == 0)
			{
				Reference.Activate();
			}
			base.Close();
		}

		internal override void Evaluate(ref ReferenceBuilder builder, ArgumentRange range)
		{
			// Resolves the bounds and then passes them to the range together with the source, not
			// with a sheet.
			NormalizeRange(ref builder);
			range.SetSourceBounds(Reference, ref builder);
		}

		internal override void Compile(ref ReferenceBuilder builder, ArgumentRange range)
		{
			NormalizeRange(ref builder);
			range.SetSourceBounds(Reference, ref builder);
		}

		/// <summary>
		/// The value queries go through GetSheetCalculation. When the binding is not active, each
		/// of them sees the #REF error calculation.
		/// </summary>
		internal override int GetInt(ref ReferenceBuilder builder)
		{
			return GetSheetCalculation(ref builder).ToNumber(ref builder);
		}

		internal override int GetIntWithFlag(ref ReferenceBuilder builder, bool flag)
		{
			return GetSheetCalculation(ref builder).CompareTo(ref builder, flag);
		}

		internal override int GetIntAndDouble(ref ReferenceBuilder builder, ref double value)
		{
			return GetSheetCalculation(ref builder).CompareDouble(ref builder, ref value);
		}

		internal override int GetReferenceByRef(ref ReferenceBuilder builder, ref EvalState state)
		{
			return GetSheetCalculation(ref builder).CompareText(ref builder, ref state);
		}

		internal override int GetNodeValue(ref ReferenceBuilder builder, ArgumentDescriptor node)
		{
			return GetSheetCalculation(ref builder).CompareNode(ref builder, node);
		}

		internal override int GetOperandValue(ref ReferenceBuilder builder, ArgumentRange range)
		{
			return GetSheetCalculation(ref builder).CompareOperand(ref builder, range);
		}

		internal override int GetCount(ref ReferenceBuilder builder)
		{
			return GetSheetCalculation(ref builder).CountValues(ref builder);
		}

		internal override void GetValueHolder(ref ReferenceBuilder builder, ref BiffSheet.CellResult result)
		{
			GetSheetCalculation(ref builder).StoreResult(ref builder, ref result);
		}

		internal override void EvaluateAndStore(ref ReferenceBuilder builder)
		{
			NormalizeRange(ref builder);
			// StoreValue on the source reads the bounds that NormalizeRange has just written.
			Reference.StoreValue(ref builder);
		}

		internal override bool GetBool(ref ReferenceBuilder builder)
		{
			return GetSheetCalculation(ref builder).ToBool(ref builder);
		}

		internal override double GetDouble(ref ReferenceBuilder builder)
		{
			return GetSheetCalculation(ref builder).ToDouble(ref builder);
		}

		/// <summary>
		/// Value-kind tokens evaluate their calculation's value directly. Every other kind starts
		/// an evaluation, pushes a result frame, resolves the bounds and sets them on the frame's
		/// result cell.
		/// </summary>
		internal override void EvaluateByArity(ref ReferenceBuilder builder)
		{
			if (GetKind() == ArgumentContext.FunctionDef.Value)
			{
				GetSheetCalculation(ref builder).EvaluateValue(ref builder);
				return;
			}
			// The frame must be pushed before ResultCell() is called, because ResultCell()
			// supplies the cell that receives the bounds.
			builder.BeginEvaluation();
			builder.PushResultFrame();
			NormalizeRange(ref builder);
			builder.ResultCell().SetSourceBounds(Reference, ref builder);
		}

		internal override void Evaluate(ref ReferenceBuilder builder)
		{
			NormalizeRange(ref builder);
			Reference.PushValue(ref builder);
		}

		internal override void EvaluateReference(ref ReferenceBuilder builder, ref EvalState state)
		{
			GetSheetCalculation(ref builder).ReadReference(ref builder, ref state);
		}

		internal override ArgumentDescriptor Simplify(FormulaBinder binder)
		{
			// Binding is left to the binder, which gets this token so that it can reach the
			// source.
			return binder.BindSheetReference(this);
		}

		internal override EvaluationResult CountDependencies(ref ReferenceBuilder builder, int depth, EvalContext context)
		{
			// The dependency is entered before the source is asked to record it. Resolved is
			// returned only when TryAddDependency succeeds; otherwise Unresolved and Changed are
			// both returned.
			EnterDependency(ref builder, depth);
			if (Reference.TryAddDependency(ref builder, this, context))
			{
				return EvaluationResult.Resolved;
			}
			return EvaluationResult.Unresolved | EvaluationResult.Changed;
		}

		internal override void VisitChildren(ref ReferenceBuilder builder)
		{
			// Resolves the bounds before the source's children are visited, so the visit sees
			// absolute coordinates.
			NormalizeRange(ref builder);
			Reference.VisitChildren(ref builder);
		}

		internal override FormulaSource GetNameScope()
		{
			return Reference;
		}

		internal override BiffSheet GetTarget(ref ReferenceBuilder builder)
		{
			// The binding counts only when it is the same object as the source's active binding. A
			// missing or stale binding yields null.
			Bindings.Binding binding = Reference.GetBinding();
			if (binding != null && object.ReferenceEquals(binding, Reference.GetActiveBinding()))
			{
				return binding.GetSheet();
			}
			return null;
		}

		internal override BiffSheet ResolveTargetSheet(BiffSheet sheet)
		{
			Bindings.Binding binding = Reference.GetBinding();
			if (binding != null && object.ReferenceEquals(binding, Reference.GetActiveBinding()))
			{
				return binding.GetSheet();
			}
			return null;
		}

		internal override void Release(FormulaDecoder decoder)
		{
			base.Release(decoder);
			if (UseCount() == 0)
			{
				Reference.Deactivate();
			}
		}

		/// <summary>
		/// The range text after the source name is written only when FormatName reports success.
		/// </summary>
		internal override void Format(ref ReferenceBuilder builder, ArgumentDescriptor other, ref EvalState text)
		{
			BeginFormat(other, ref text);
			if (Reference.FormatName(ref builder, ref text))
			{
				base.Format(ref builder, null, ref text);
			}
			EndFormat(other, ref text);
		}

		/// <summary>
		/// Serialises the token with the raw stored bounds. The row pair and then the column pair
		/// are adjusted through TryAdjustBounds against the builder's base and the Extent/Rank
		/// offsets.
		/// </summary>
		internal override void WriteTokens(ref ReferenceBuilder builder)
		{
			builder.rowOffset = RowStart;
			builder.lastRow = RowEnd;
			builder.colOffset = ColStart;
			builder.lastColumn = ColEnd;
			// Because || short-circuits, a failed row adjustment skips the column adjustment. A
			// failure of either marks the source unresolved and writes nothing for this token.
			if (!TryAdjustBounds(ref builder.rowOffset, ref builder.lastRow, 65535, 1048575, builder.resultFlags.RowBase, IsRowStartRelative(), IsRowEndRelative(), builder.Extent(), false) || !TryAdjustBounds(ref builder.colOffset, ref builder.lastColumn, 255, 16383, builder.resultFlags.ColumnBase, IsColStartRelative(), IsColEndRelative(), builder.Rank(), false))
			{
				builder.MarkUnresolved(Reference);
				return;
			}
			builder.resultFlags.WriteToken(GetKind());
			builder.resultFlags.WriteReference(Reference);
			builder.resultFlags.WriteInt(builder.rowOffset);
			builder.resultFlags.WriteInt(builder.lastRow);
			// Relative flags are packed into the high bits of each column word: 0x8000 for a
			// relative row and 0x4000 for a relative column. Example: colOffset 3 with both starts
			// relative is written as 3 | 0x8000 | 0x4000 = 49155.
			int value = builder.colOffset;
			if (IsRowStartRelative())
			{
				value |= 0x8000;
			}
			if (IsColStartRelative())
			{
				value |= 0x4000;
			}
			builder.resultFlags.WriteInt(value);
			// The end column word uses the same bit layout, driven by the end flags.
			value = builder.lastColumn;
			if (IsRowEndRelative())
			{
				value |= 0x8000;
			}
			if (IsColEndRelative())
			{
				value |= 0x4000;
			}
			builder.resultFlags.WriteInt(value);
		}

		/// <summary>
		/// Builds a calculation for the bound cell reference when the binding is the active one and
		/// supplies a non-null CellRef. Every other case falls back to an error calculation
		/// carrying #REF.
		/// </summary>
		protected Calculation2 GetSheetCalculation(ref ReferenceBuilder builder)
		{
			Bindings.Binding binding = Reference.GetBinding();
			if (binding != null && object.ReferenceEquals(binding, Reference.GetActiveBinding()))
			{
				global::CellRef cellRef = binding.GetCellRef();
				if (cellRef != null)
				{
					return CreateCalculation(ref builder, cellRef);
				}
			}
			return global::CellRef.ErrorCalculation(ref builder, ValueError.Ref);
		}

		protected override ArgumentDescriptor CreateOperand(ref ParseState parser, ArgumentContext.FunctionDef kind)
		{
			// Rebuilds this range as a reference operand over the same source. The bounds are read
			// through the getter methods rather than the properties.
			return parser.Decoder().CreateReferenceOperand(kind, this.Reference, GetRowStart(), IsRowStartRelative(), GetColStart(), IsColStartRelative(), GetRowEnd(), IsRowEndRelative(), GetColEnd(), IsColEndRelative(), parser.State());
		}
	}

	/// <summary>
	/// Value-kind form of SheetReferenceToken that evaluates its calculation into the sink rather
	/// than setting source bounds.
	/// </summary>
	internal sealed class SheetReferenceValueToken : SheetReferenceToken
	{
		internal SheetReferenceValueToken(FormulaSource source, int rowStart, bool rowStartRelative, int colStart, bool colStartRelative, int rowEnd, bool rowEndRelative, int colEnd, bool colEndRelative, ItemState state)
			: base(ArgumentContext.FunctionDef.Value, source, rowStart, rowStartRelative, colStart, colStartRelative, rowEnd, rowEndRelative, colEnd, colEndRelative, state)
		{
		}

		internal override void Evaluate(ref ReferenceBuilder builder, ArgumentRange range)
		{
			GetSheetCalculation(ref builder).EvaluateInto(ref builder, (ResultSink)range);
		}

		internal override void Compile(ref ReferenceBuilder builder, ArgumentRange range)
		{
			GetSheetCalculation(ref builder).EvaluateInto(ref builder, (ResultSink)range);
		}
	}

	/// <summary>
	/// A range that no longer points anywhere. Every evaluation path reports #REF, and its flags
	/// are fixed at Special, ErrorValue and Static.
	/// </summary>
	internal sealed class NullToken : FlaggedTokenBase
	{
		internal NullToken(ArgumentContext.FunctionDef kind)
			: base(kind, FunctionFlags.Special | FunctionFlags.ErrorValue | FunctionFlags.Static)
		{
		}

		internal override void Evaluate(ref ReferenceBuilder builder, ArgumentRange range)
		{
			((ResultSink)range).SetError(ref builder, ValueError.Ref);
		}

		internal override void Compile(ref ReferenceBuilder builder, ArgumentRange range)
		{
			((ResultSink)range).SetError(ref builder, ValueError.Ref);
		}

		internal override void GetValueHolder(ref ReferenceBuilder builder, ref BiffSheet.CellResult result)
		{
			// Records #REF on the result, tagged with the builder's current iteration.
			result.SetError(builder.Iteration, ValueError.Ref);
		}

		internal override double GetDouble(ref ReferenceBuilder builder)
		{
			builder.Error(ValueError.Ref);
			// Raises #REF on the builder and returns 0.0 as a placeholder number.
			return 0.0;
		}

		internal override void Evaluate(ref ReferenceBuilder builder)
		{
			builder.Error(ValueError.Ref);
		}

		internal override void EvaluateReference(ref ReferenceBuilder builder, ref EvalState state)
		{
			builder.Error(ValueError.Ref);
			// The text buffer is emptied as well, so callers that read it after the error see no
			// stale text.
			state.SetLength(0);
		}

		internal override ArgumentDescriptor Simplify(FormulaBinder binder)
		{
			// The shared instance is kept outside copying. A copy interns a fresh token of the
			// same kind, so each binder gets its own entry.
			if (!binder.IsCopying())
			{
				return this;
			}
			return binder.Intern(new NullToken(GetKind()));
		}

		internal override void Register(FormulaDecoder decoder)
		{
			// Re-registers the same fixed flag set that the constructor passes.
			SetFlags(decoder, FunctionFlags.Special | FunctionFlags.ErrorValue | FunctionFlags.Static);
		}

		internal override void Format(ref ReferenceBuilder builder, ArgumentDescriptor other, ref EvalState text)
		{
			BeginFormat(other, ref text);
			// Writes the #REF error text in the form given by the active span, followed by the
			// shared suffix.
			text.Append(builder.ActiveSpan().ErrorText(ValueError.Ref));
			FormatSuffix(ref builder, ref text);
			EndFormat(other, ref text);
		}

		internal override void WriteTokens(ref ReferenceBuilder builder)
		{
			builder.resultFlags.WriteToken(GetKind());
			// Writes only the kind and code 8; this token carries no bounds.
			builder.resultFlags.WriteCode(8);
		}
	}

	/// <summary>
	/// Base class for tokens with fixed flags and no operands; the third base argument is 0. It
	/// adds no field-level equality of its own.
	/// </summary>
	internal abstract class FlaggedTokenBase : ArgumentDescriptor
	{
		internal override bool IsEqualTo(ArgumentDescriptor node)
		{
			// Returns true with no checks. ObjectReferenceToken narrows this to tokens over the
			// same source.
			return true;
		}

		public override int GetHashCode()
		{
			// The hash comes from the kind alone, so all tokens of one kind hash alike at this
			// level.
			return HashUtil.Scramble((int)GetKind());
		}

		internal FlaggedTokenBase(ArgumentContext.FunctionDef kind, FunctionFlags flags)
			: base(kind, flags, 0)
		{
		}
	}

	/// <summary>
	/// A reference to a named source that always evaluates to #REF. It still keeps the source
	/// active while in use and can print the source's name.
	/// </summary>
	internal sealed class ObjectReferenceToken : FlaggedTokenBase
	{
		private FormulaSource reference;

		internal override bool IsEqualTo(ArgumentDescriptor node)
		{
			if (base.IsEqualTo(node))
			{
				return object.ReferenceEquals(this.reference, ((ObjectReferenceToken)node).reference);
			}
			return false;
		}

		public override int GetHashCode()
		{
			return HashUtil.CombineTwo(base.GetHashCode(), this.reference.GetBaseHashCode());
		}

		internal ObjectReferenceToken(ArgumentContext.FunctionDef kind, FormulaSource source)
			: base(kind, FunctionFlags.Special | FunctionFlags.ErrorValue | FunctionFlags.Static)
		{
			this.reference = source;
		}

		/// <summary>
		/// Same use-count pairing as SheetReferenceToken: the count is read before base.Close here
		/// and after base.Release in Release.
		/// </summary>
		internal override void Close()
		{
			if (UseCount() == 0)
			{
				this.reference.Activate();
			}
			base.Close();
		}

		internal override void Evaluate(ref ReferenceBuilder builder, ArgumentRange range)
		{
			((ResultSink)range).SetError(ref builder, ValueError.Ref);
		}

		internal override void Compile(ref ReferenceBuilder builder, ArgumentRange range)
		{
			((ResultSink)range).SetError(ref builder, ValueError.Ref);
		}

		internal override void GetValueHolder(ref ReferenceBuilder builder, ref BiffSheet.CellResult result)
		{
			result.SetError(builder.Iteration, ValueError.Ref);
		}

		internal override double GetDouble(ref ReferenceBuilder builder)
		{
			builder.Error(ValueError.Ref);
			return 0.0;
		}

		internal override void Evaluate(ref ReferenceBuilder builder)
		{
			builder.Error(ValueError.Ref);
		}

		internal override void EvaluateReference(ref ReferenceBuilder builder, ref EvalState state)
		{
			builder.Error(ValueError.Ref);
			state.SetLength(0);
		}

		internal override FormulaSource GetNameScope()
		{
			return this.reference;
		}

		internal override ArgumentDescriptor Simplify(FormulaBinder binder)
		{
			// The source is remapped through the binder first. The existing token is reused only
			// when not copying and when the mapping returned the same object; otherwise a new
			// token over the mapped source is interned.
			FormulaSource source = binder.MapSource(this.reference);
			if (!binder.IsCopying() && object.ReferenceEquals(source, this.reference))
			{
				return this;
			}
			return binder.Intern(new ObjectReferenceToken(GetKind(), source));
		}

		internal override void Register(FormulaDecoder decoder)
		{
			SetFlags(decoder, FunctionFlags.Special | FunctionFlags.ErrorValue | FunctionFlags.Static);
		}

		internal override void Release(FormulaDecoder decoder)
		{
			base.Release(decoder);
			if (UseCount() == 0)
			{
				this.reference.Deactivate();
			}
		}

		internal override void Format(ref ReferenceBuilder builder, ArgumentDescriptor other, ref EvalState text)
		{
			BeginFormat(other, ref text);
			// The #REF text is appended only when the source name was written.
			if (this.reference.FormatName(ref builder, ref text))
			{
				text.Append(builder.ActiveSpan().ErrorText(ValueError.Ref));
			}
			FormatSuffix(ref builder, ref text);
			EndFormat(other, ref text);
		}

		internal override void WriteTokens(ref ReferenceBuilder builder)
		{
			builder.resultFlags.WriteToken(GetKind());
			// Unlike NullToken, the source reference is serialised between the kind and code 8.
			builder.resultFlags.WriteReference(this.reference);
			builder.resultFlags.WriteCode(8);
		}
	}

	/// <summary>
	/// A constant array operand. Its values come from the builder's array result for the table;
	/// when that result is absent, the token answers with #N/A.
	/// </summary>
	internal sealed class ArrayConstantToken : ArgumentDescriptor
	{
		private readonly ReferenceArray table;

		internal override bool IsEqualTo(ArgumentDescriptor node)
		{
			// The node is cast without a type check, and equality is decided by the tables'
			// Equals.
			ArrayConstantToken other = (ArrayConstantToken)node;
			return table.Equals(other.table);
		}

		public override int GetHashCode()
		{
			return HashUtil.CombineTwo((int)GetKind(), table.GetHashCode2());
		}

		internal ArrayConstantToken(ArgumentContext.FunctionDef kind, ReferenceArray values)
			: base(kind, ComputeFlags(kind), 0)
		{
			table = values;
		}

		internal override void Evaluate(ref ReferenceBuilder builder, ArgumentRange range)
		{
			// GetArrayResult can return null; in that case the sink gets #N/A instead of values.
			ResultSink sink = builder.GetArrayResult(table);
			if (sink != null)
			{
				sink.CopyTo(ref builder, (ResultSink)range);
			}
			else
			{
				((ResultSink)range).SetError(ref builder, ValueError.NA);
			}
		}

		internal override void Compile(ref ReferenceBuilder builder, ArgumentRange range)
		{
			// Array-kind tokens give the table itself to the range through SetArray. Other kinds
			// copy the array result like Evaluate, and fall to #N/A when there is none.
			if (GetKind() != ArgumentContext.FunctionDef.Array)
			{
				ResultSink sink = builder.GetArrayResult(table);
				if (sink != null)
				{
					sink.CopyTo(ref builder, (ResultSink)range);
					return;
				}
			}
			else
			{
				range.SetArray(table);
				return;
			}
			((ResultSink)range).SetError(ref builder, ValueError.NA);
		}

		internal override void GetValueHolder(ref ReferenceBuilder builder, ref BiffSheet.CellResult result)
		{
			ResultSink sink = builder.GetArrayResult(table);
			if (sink != null)
			{
				sink.WriteTo(ref builder, ref result);
			}
			else
			{
				builder.Error(ref result, ValueError.NA);
			}
		}

		internal override void EvaluateAndStore(ref ReferenceBuilder builder)
		{
			// Stores every element of the table; no array result is needed.
			table.StoreAll(ref builder);
		}

		internal override double GetDouble(ref ReferenceBuilder builder)
		{
			ResultSink sink = builder.GetArrayResult(table);
			if (sink != null)
			{
				return sink.GetNumber(ref builder);
			}
			builder.Error(ValueError.NA);
			return 0.0;
		}

		internal override void Evaluate(ref ReferenceBuilder builder)
		{
			table.PushAll(ref builder);
		}

		internal override void EvaluateReference(ref ReferenceBuilder builder, ref EvalState state)
		{
			ResultSink sink = builder.GetArrayResult(table);
			if (sink != null)
			{
				sink.CopyTo(ref builder, ref state);
				return;
			}
			// As in the error tokens, the text is cleared before #N/A is raised.
			state.SetLength(0);
			builder.Error(ValueError.NA);
		}

		internal override ArgumentDescriptor Simplify(FormulaBinder binder)
		{
			if (!binder.IsCopying())
			{
				return this;
			}
			return binder.Intern(new ArrayConstantToken(GetKind(), table));
		}

		internal override void Register(FormulaDecoder decoder)
		{
			SetFlags(decoder, ComputeFlags(GetKind()));
		}

		/// <summary>
		/// Every array constant is Special, with ArrayClass for the Array kind and ValueClass for
		/// every other kind.
		/// </summary>
		private static FunctionFlags ComputeFlags(ArgumentContext.FunctionDef kind)
		{
			if (kind != ArgumentContext.FunctionDef.Array)
			{
				return FunctionFlags.Special | FunctionFlags.ValueClass;
			}
			return FunctionFlags.Special | FunctionFlags.ArrayClass;
		}

		internal override void Format(ref ReferenceBuilder builder, ArgumentDescriptor other, ref EvalState text)
		{
			BeginFormat(other, ref text);
			text.Append('{');
			// The loops test their end condition after writing an item, so at least one row and
			// one column are expected. Example: a 2x2 table prints {a, column separator, b, row
			// separator, c, column separator, d}.
			int row = 0;
			while (true)
			{
				int column = 0;
				while (true)
				{
					table.FormatItem(ref builder, row, column, ref text);
					if (++column == table.ColumnCount())
					{
						break;
					}
					text.Append(builder.ActiveSpan().ColumnSeparator());
				}
				if (++row == table.RowCount())
				{
					break;
				}
				text.Append(builder.ActiveSpan().RowSeparator());
			}
			text.Append('}');
			FormatSuffix(ref builder, ref text);
			EndFormat(other, ref text);
		}

		internal override void WriteTokens(ref ReferenceBuilder builder)
		{
			builder.resultFlags.WriteToken(GetKind());
			builder.resultFlags.WriteCode(7);
			// Dimensions are written as counts minus one: a byte for columns and an int for rows.
			// Example: a 3-row, 2-column table writes 1 and then 2, followed by six items in
			// row-major order.
			builder.lastFlags.WriteByte(table.ColumnCount() - 1);
			builder.lastFlags.WriteInt(table.RowCount() - 1);
			for (int i = 0; i < table.RowCount(); i++)
			{
				for (int j = 0; j < table.ColumnCount(); j++)
				{
					table.WriteItem(i, j, ref builder.lastFlags);
				}
			}
		}

		protected override ArgumentDescriptor CreateOperand(ref ParseState parser, ArgumentContext.FunctionDef kind)
		{
			// Reuses this instance when the kind already matches; otherwise it wraps the same
			// table object under the requested kind.
			if (GetKind() != kind)
			{
				return new ArrayConstantToken(kind, table);
			}
			return this;
		}
	}

	/// <summary>
	/// Wraps one inner node. Both Evaluate and GetValueHolder go through the inner node's Compile
	/// path.
	/// </summary>
	internal sealed class WrapperToken : PassThroughNode
	{
		internal override bool IsEqualTo(ArgumentDescriptor node)
		{
			// Equality compares the inner nodes with == and ignores everything else.
			return Inner == ((WrapperToken)node).Inner;
		}

		public override int GetHashCode()
		{
			// The inner hash is combined with a fixed constant, so the wrapper's hash is not
			// simply the inner node's hash.
			return HashUtil.CombineTwo(Inner.GetHashCode(), "InvariantExpressionExpression".Length);
		}

		internal WrapperToken(ArgumentDescriptor inner)
			: base(inner.GetKind(), inner)
		{
		}

		internal override void Evaluate(ref ReferenceBuilder builder, ArgumentRange range)
		{
			Inner.Compile(ref builder, range);
		}

		internal override void Compile(ref ReferenceBuilder builder, ArgumentRange range)
		{
			Inner.Compile(ref builder, range);
		}

		internal override void GetValueHolder(ref ReferenceBuilder builder, ref BiffSheet.CellResult result)
		{
			// Compiles the inner node into a temporary result cell inside its own frame, then
			// evaluates that cell into the result. The push and pop must stay paired around both
			// steps.
			builder.PushResultFrame();
			ArgumentRange cell = builder.ResultCell();
			Inner.Compile(ref builder, cell);
			cell.Evaluate(ref builder, ref result);
			builder.PopResultFrame();
		}

		internal override ArgumentDescriptor Simplify(FormulaBinder binder)
		{
			// The wrapper is rebuilt and interned only when simplification produced a different
			// inner node; otherwise this instance is kept.
			ArgumentDescriptor simplified = Inner.Simplify(binder);
			if (object.ReferenceEquals(simplified, Inner))
			{
				return this;
			}
			return binder.Intern(new WrapperToken(simplified));
		}
	}

	internal abstract partial class PassThroughNode : ArgumentDescriptor
	{
		/// <summary>
		/// The single child node. Every forwarding method reads it, so it must be set before any of
		/// them is used.
		/// </summary>
		protected ArgumentDescriptor Inner;

		/// <summary>
		/// The index is ignored, so every operand position returns the same child.
		/// </summary>
		internal override ArgumentDescriptor Operand(int index)
		{
			return Inner;
		}

		/// <summary>
		/// Replacing the child also copies its flags into nodeFlags, so the node's flags match its
		/// new child.
		/// </summary>
		internal override void SetOperand(int index, ArgumentDescriptor value)
		{
			Inner = value;
			nodeFlags = value.GetFlags();
		}

		internal override void Evaluate(ref ReferenceBuilder builder, ArgumentRange range)
		{
			// From here on, each query is forwarded unchanged to the child with the same
			// arguments.
			Inner.Evaluate(ref builder, range);
		}

		internal override void Compile(ref ReferenceBuilder builder, ArgumentRange range)
		{
			Inner.Compile(ref builder, range);
		}

		internal override void CoerceValue(ref ReferenceBuilder builder, ArgumentRange range)
		{
			Inner.CoerceValue(ref builder, range);
		}

		internal override int GetInt(ref ReferenceBuilder builder)
		{
			return Inner.GetInt(ref builder);
		}

		internal override int GetIntWithFlag(ref ReferenceBuilder builder, bool flag)
		{
			return Inner.GetIntWithFlag(ref builder, flag);
		}

		internal override int GetIntAndDouble(ref ReferenceBuilder builder, ref double value)
		{
			return Inner.GetIntAndDouble(ref builder, ref value);
		}

		internal override int GetReferenceByRef(ref ReferenceBuilder builder, ref EvalState state)
		{
			return Inner.GetReferenceByRef(ref builder, ref state);
		}

		internal override int GetNodeValue(ref ReferenceBuilder builder, ArgumentDescriptor node)
		{
			return Inner.GetNodeValue(ref builder, node);
		}

		internal override int GetOperandValue(ref ReferenceBuilder builder, ArgumentRange range)
		{
			return Inner.GetOperandValue(ref builder, range);
		}

		internal override int GetCount(ref ReferenceBuilder builder)
		{
			return Inner.GetCount(ref builder);
		}

		internal override void GetValueHolder(ref ReferenceBuilder builder, ref BiffSheet.CellResult result)
		{
			Inner.GetValueHolder(ref builder, ref result);
		}

		internal override void EvaluateAndStore(ref ReferenceBuilder builder)
		{
			Inner.EvaluateAndStore(ref builder);
		}

		internal override int GetIntResult(ref ReferenceBuilder builder)
		{
			return Inner.GetIntResult(ref builder);
		}

		internal override int GetIntRange(ref ReferenceBuilder builder, int low, int high)
		{
			return Inner.GetIntRange(ref builder, low, high);
		}
	}
}
