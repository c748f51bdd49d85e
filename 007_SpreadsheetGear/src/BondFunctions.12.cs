using System;

internal partial class BondFunctions
{
	#region Nested class ReservedFunction

	internal sealed partial class ReservedFunction : QuaternaryFormula
	{
		/// <summary>
		/// The last constructor argument is stored as a short in decimalPlaces and returned
		/// unchanged by FunctionCode.
		/// </summary>
		internal ReservedFunction(ArgumentContext.FunctionDef A_0, ArgumentDescriptor A_1, ArgumentDescriptor A_2, ArgumentDescriptor A_3, ArgumentDescriptor A_4, int A_5) :
			base( A_0, FunctionFlags.MixedArguments | FunctionFlags.Elementwise, A_1, A_2, A_3, A_4 )
		{
			decimalPlaces = (short)A_5;
		}
		internal override int FunctionCode
		{
			get
			{
				return decimalPlaces;
			}
		}
		/// <summary>
		/// Evaluates straight into the target range's data, then commits it.
		/// </summary>
		internal override void Evaluate(ref FormulaDecoder.ReferenceBuilder A_0, ArgumentRange A_1)
		{
			this.EvaluateArray(ref A_0, ref A_1.Data);
			A_1.Commit();
		}
		/// <summary>
		/// The four arguments sit in consecutive value-stack slots starting at A_1: text, start,
		/// count and replacement. Only the text and replacement slots are evaluated to steps, while
		/// start and count are read as integers. When the sink is not the text slot itself, the
		/// text is copied into it first so that SliceRange can edit the sink in place.
		/// </summary>
		internal override void EvaluateAt(ref FormulaDecoder.ReferenceBuilder A_0, int A_1, ResultSink A_2)
		{
			ArgumentRange text = A_0.Values()[A_1];
			ArgumentRange start = A_0.Values()[A_1 + 1];
			ArgumentRange count = A_0.Values()[A_1 + 2];
			ArgumentRange replacement = A_0.Values()[A_1 + 3];
			text.EvaluateSteps(ref A_0);
			replacement.EvaluateSteps(ref A_0);
			if (!object.ReferenceEquals(A_2, text))
				A_2.CopyFrom(ref text.Data);
			this.SliceRange(ref A_0, ref A_2.Data, start.GetInt(ref A_0), count.GetInt(ref A_0), ref replacement.Data);
		}
		/// <summary>
		/// Builds the result in a scratch cell and copies it into the cell result. The scratch cell
		/// is popped only after the copy because the data still lives there.
		/// </summary>
		internal override void EvaluateToResult(ref FormulaDecoder.ReferenceBuilder A_0, ref BiffSheet.CellResult A_1)
		{
			A_0.PushScratch();
			ArgumentRange scratch = A_0.ResultCell();
			this.EvaluateArray(ref A_0, ref scratch.Data);
			A_0.CopyToResult(ref A_1, ref scratch.Data);
			A_0.PopScratch();
		}
		/// <summary>
		/// The first argument is evaluated directly into A_1, which SliceRange then edits. The
		/// replacement goes into a scratch cell that must stay pushed until SliceRange has read it.
		/// </summary>
		internal override void EvaluateArray(ref FormulaDecoder.ReferenceBuilder A_0, ref EvalState A_1)
		{
			Arg0.EvaluateReference(ref A_0, ref A_1);
			int start = this.Arg1.GetIntResult(ref A_0);
			int count = this.Arg2.GetIntResult(ref A_0);
			A_0.PushScratch();
			ArgumentRange replacement = A_0.ResultCell();
			this.Arg3.EvaluateReference(ref A_0, ref replacement.Data);
			this.SliceRange(ref A_0, ref A_1, start, count, ref replacement.Data);
			A_0.PopScratch();
		}
		internal override void Register(FormulaDecoder A_0)
		{
			this.RegisterChildren(A_0, FunctionFlags.Registered | FunctionFlags.Dynamic, Arg0, this.Arg1, this.Arg2, this.Arg3);
		}
		/// <summary>
		/// Replaces A_3 elements of A_1, starting at the 1-based position A_2, with A_4. A start
		/// below 1 or a negative count reports ValueError.Value and sets A_1's length to 0 instead.
		/// </summary>
		private void SliceRange(ref FormulaDecoder.ReferenceBuilder A_0, ref EvalState A_1, int A_2, int A_3, ref EvalState A_4)
		{
			int length = A_1.Length();
			if (A_2 >= 1 && A_3 >= 0)
			{
				// Converts the start to a 0-based offset, then clamps the offset and the count to
				// the current length. Example: length 5, start 2 and count 10 give offset 1 and
				// count 4, so everything after the first element is replaced. Start 9 gives offset
				// 5 and count 0, so the replacement is appended at the end.
				--A_2;
				if (A_2 > length)
					A_2 = length;
				if (A_2 + A_3 > length)
					A_3 = length - A_2;
				A_1.Replace(A_2, A_3, ref A_4);
				return;
			}
			A_0.Error(SpreadsheetGear.ValueError.Value);
			A_1.SetLength(0);
		}
	}

	#endregion
	#region Nested class PairFunction2

	/// <summary>
	/// Each path evaluates the left operand as a reference into the target data. It then applies
	/// A_0.RepeatText to that data, with the right operand read as a number.
	/// </summary>
	internal sealed class PairFunction2 : BinaryFormula
	{
		internal PairFunction2(ArgumentContext.FunctionDef A_0, ArgumentDescriptor A_1, ArgumentDescriptor A_2) :
			base( A_0, FunctionFlags.ValueArguments | FunctionFlags.Elementwise, A_1, A_2 ) {}
		internal override int FunctionCode
		{
			get
			{
				return 30;
			}
		}
		internal override void Evaluate(ref FormulaDecoder.ReferenceBuilder A_0, ArgumentRange A_1)
		{
			Left.EvaluateReference(ref A_0, ref A_1.Data);
			A_1.Commit();
			A_0.RepeatText(ref A_1.Data, Right.GetDouble(ref A_0));
		}
		/// <summary>
		/// The sink receives a copy of the first argument unless it is that argument. RepeatText
		/// then rewrites the sink in place.
		/// </summary>
		internal override void EvaluateWithArgs(ref FormulaDecoder.ReferenceBuilder A_0, ArgumentRange A_1, ArgumentRange A_2, ResultSink A_3)
		{
			A_1.EvaluateSteps(ref A_0);
			if (!object.ReferenceEquals(A_3, A_1))
				A_3.CopyFrom(ref A_1.Data);
			A_0.RepeatText(ref A_3.Data, A_2.GetNumber(ref A_0));
		}
		internal override void EvaluateToResult(ref FormulaDecoder.ReferenceBuilder A_0, ref BiffSheet.CellResult A_1)
		{
			A_0.PushScratch();
			ArgumentRange scratch = A_0.ResultCell();
			Left.EvaluateReference(ref A_0, ref scratch.Data);
			A_0.RepeatText(ref scratch.Data, Right.GetDouble(ref A_0));
			A_0.CopyToResult(ref A_1, ref scratch.Data);
			A_0.PopScratch();
		}
		internal override void EvaluateArray(ref FormulaDecoder.ReferenceBuilder A_0, ref EvalState A_1)
		{
			Left.EvaluateReference(ref A_0, ref A_1);
			A_0.RepeatText(ref A_1, Right.GetDouble(ref A_0));
		}
	}

	#endregion
	#region Nested class TypeCheckFunction

	/// <summary>
	/// Every path reads the first argument as an integer limited to 0..3999 and passes it to
	/// A_0.ToRoman together with a form value. The form defaults to 0 and is taken from
	/// ClassifyType only when exactly two arguments are given.
	/// </summary>
	internal sealed class TypeCheckFunction : FunctionBase2
	{
		internal TypeCheckFunction(ArgumentContext.FunctionDef A_0, ArgumentDescriptor[] A_1) :
			base( A_0, FunctionFlags.MixedArguments | FunctionFlags.Elementwise, A_1, 354 ) {}
		internal override void Evaluate(ref FormulaDecoder.ReferenceBuilder A_0, ArgumentRange A_1)
		{
			this.EvaluateArray(ref A_0, ref A_1.Data);
			A_1.Commit();
		}
		internal override void EvaluateAt(ref FormulaDecoder.ReferenceBuilder A_0, int A_1, ResultSink A_2)
		{
			int number = A_0.Values()[A_1].GetIntInRange(ref A_0, 0, 3999);
			int form = 0;
			if (this.ArgumentCount() == 2)
				form = ClassifyType(ref A_0, A_0.Values()[A_1 + 1]);
			A_0.ToRoman(ref A_2.Data, number, form);
			A_2.Commit();
		}
		internal override void EvaluateToResult(ref FormulaDecoder.ReferenceBuilder A_0, ref BiffSheet.CellResult A_1)
		{
			A_0.PushScratch();
			ArgumentRange scratch = A_0.ResultCell();
			this.EvaluateArray(ref A_0, ref scratch.Data);
			A_0.CopyToResult(ref A_1, ref scratch.Data);
			A_0.PopScratch();
		}
		internal override void EvaluateArray(ref FormulaDecoder.ReferenceBuilder A_0, ref EvalState A_1)
		{
			int number = Arguments[0].GetIntRange(ref A_0, 0, 3999);
			int form = 0;
			if (this.ArgumentCount() == 2)
			{
				// The second argument is evaluated into a scratch cell so that ClassifyType can
				// inspect its type. The cell is popped once the form is known.
				A_0.PushScratch();
				ArgumentRange formCell = A_0.ResultCell();
				Arguments[1].Evaluate(ref A_0, formCell);
				form = ClassifyType(ref A_0, formCell);
				A_0.PopScratch();
			}
			A_0.ToRoman(ref A_1, number, form);
		}
		internal override void Register(FormulaDecoder A_0)
		{
			this.RegisterChildren(A_0, FunctionFlags.Registered | FunctionFlags.Dynamic, Arguments);
		}
		/// <summary>
		/// Maps the form argument to 0..4: a boolean TRUE gives 0, FALSE gives 4, and any other
		/// value is read as an integer limited to 0..4. The argument is dereferenced before its
		/// type is tested.
		/// </summary>
		private static int ClassifyType(ref FormulaDecoder.ReferenceBuilder A_0, ArgumentRange A_1)
		{
			A_1.Dereference(ref A_0);
			if (!A_1.IsBoolean())
				return A_1.GetIntInRange(ref A_0, 0, 4);
			if (!A_1.BoolValue())
				return 4;
			return 0;
		}
	}

	#endregion
	#region Nested class PowerOperator

	/// <summary>
	/// Every entry point computes A_0.Round of the left and right operands, so the five methods
	/// have to stay in step.
	/// </summary>
	internal sealed class PowerOperator : BinaryFormula
	{
		internal PowerOperator(ArgumentContext.FunctionDef A_0, ArgumentDescriptor A_1, ArgumentDescriptor A_2) :
			base( A_0, FunctionFlags.ValueArguments | FunctionFlags.Elementwise, A_1, A_2 ) {}
		internal override int FunctionCode
		{
			get
			{
				return 27;
			}
		}
		internal override void Evaluate(ref FormulaDecoder.ReferenceBuilder A_0, ArgumentRange A_1)
		{
			((ResultSink)A_1).SetNumber(A_0.Round(Left.GetDouble(ref A_0), Right.GetDouble(ref A_0)));
		}
		internal override void EvaluateWithArgs(ref FormulaDecoder.ReferenceBuilder A_0, ArgumentRange A_1, ArgumentRange A_2, ResultSink A_3)
		{
			A_3.SetNumber(A_0.Round(A_1.GetNumber(ref A_0), A_2.GetNumber(ref A_0)));
		}
		internal override void EvaluateToResult(ref FormulaDecoder.ReferenceBuilder A_0, ref BiffSheet.CellResult A_1)
		{
			A_1.SetNumber(ref A_0, A_0.Round(Left.GetDouble(ref A_0), Right.GetDouble(ref A_0)));
		}
		internal override double EvaluateNumber(ref FormulaDecoder.ReferenceBuilder A_0)
		{
			return A_0.Round(Left.GetDouble(ref A_0), Right.GetDouble(ref A_0));
		}
		internal override void PushResult(ref FormulaDecoder.ReferenceBuilder A_0)
		{
			A_0.Cursor.Push(A_0.Round(Left.GetDouble(ref A_0), Right.GetDouble(ref A_0)));
		}
	}

	#endregion
	#region Nested class ConfigurableBinaryFunction

	/// <summary>
	/// Two-operand node whose rounding mode is chosen from its function code. Every entry point
	/// calls A_0.Round with both operands and that mode.
	/// </summary>
	internal sealed class ConfigurableBinaryFunction : BinaryFormula
	{
		/// <summary>
		/// Set only for codes 212 and 213. Any other code leaves the field at the enum's zero
		/// value, and that value is what Round then receives.
		/// </summary>
		private DoubleBits.RoundingKind roundingMode;
		private short functionCode;
		internal ConfigurableBinaryFunction(ArgumentContext.FunctionDef A_0, ArgumentDescriptor A_1, ArgumentDescriptor A_2, int A_3) :
			base( A_0, FunctionFlags.ValueArguments | FunctionFlags.Elementwise, A_1, A_2 )
		{
			this.functionCode = (short)A_3;

			// Code 212 selects AwayFromZero and 213 selects TowardZero. The switch has no default
			// branch.
			switch (this.functionCode)
			{
				case 212:
					this.roundingMode = DoubleBits.RoundingKind.AwayFromZero;
					break;
				case 213:
					this.roundingMode = DoubleBits.RoundingKind.TowardZero;
					break;
			}
		}
		internal override int FunctionCode
		{
			get
			{
				return this.functionCode;
			}
		}
		internal override void Evaluate(ref FormulaDecoder.ReferenceBuilder A_0, ArgumentRange A_1)
		{
			((ResultSink)A_1).SetNumber(A_0.Round(Left.GetDouble(ref A_0), Right.GetDouble(ref A_0), this.roundingMode));
		}
		internal override void EvaluateWithArgs(ref FormulaDecoder.ReferenceBuilder A_0, ArgumentRange A_1, ArgumentRange A_2, ResultSink A_3)
		{
			A_3.SetNumber(A_0.Round(A_1.GetNumber(ref A_0), A_2.GetNumber(ref A_0), this.roundingMode));
		}
		internal override void EvaluateToResult(ref FormulaDecoder.ReferenceBuilder A_0, ref BiffSheet.CellResult A_1)
		{
			A_1.SetNumber(ref A_0, A_0.Round(Left.GetDouble(ref A_0), Right.GetDouble(ref A_0), this.roundingMode));
		}
		internal override double EvaluateNumber(ref FormulaDecoder.ReferenceBuilder A_0)
		{
			return A_0.Round(Left.GetDouble(ref A_0), Right.GetDouble(ref A_0), this.roundingMode);
		}
		internal override void PushResult(ref FormulaDecoder.ReferenceBuilder A_0)
		{
			A_0.Cursor.Push(A_0.Round(Left.GetDouble(ref A_0), Right.GetDouble(ref A_0), this.roundingMode));
		}
	}

	#endregion
	#region Nested class RowFunction

	/// <summary>
	/// Produces 1-based row numbers. With no argument it gives the current row, or in array context
	/// every row of the builder's range holder. With an argument, the compiled reference is
	/// adjusted by ApplyOffset.
	/// </summary>
	internal sealed class RowFunction : FunctionBase2
	{
		/// <summary>
		/// The argument flag depends on arity: ValueArguments when there is no argument,
		/// ReferenceArgument otherwise. Register builds the same flags, so the two expressions must
		/// be changed together.
		/// </summary>
		internal RowFunction(ArgumentContext.FunctionDef A_0, ArgumentDescriptor[] A_1) :
			base( A_0, FunctionFlags.Function | (A_1.Length == 0 ? FunctionFlags.ValueArguments : FunctionFlags.ReferenceArgument) | FunctionFlags.Dynamic, A_1, 8 ) {}
		internal override void Evaluate(ref FormulaDecoder.ReferenceBuilder A_0, ArgumentRange A_1)
		{
			this.EvaluateSequence(ref A_0, A_1);
		}
		internal override void EvaluateSequence(ref FormulaDecoder.ReferenceBuilder A_0, ArgumentRange A_1)
		{
			if (this.ArgumentCount() == 0)
			{
				if (IsArrayContext())
				{
					CellRange rows;
					// Uses the bounds of the builder's range holder when there is one, and
					// otherwise a single row at the current row.
					RangeHolder holder = !A_0.Range.IsEmpty() ? (object)A_0.Range.Holder() as RangeHolder : null;
					if (holder != null)
						rows = holder.Bounds();
					else
						rows = new CellRange(A_0.CurrentRow(), 0);
					// Fills a count-by-1 block with 1-based row numbers. Example: bounds whose
					// first row index is 4 and which span 3 rows give 5, 6 and 7.
					int count = rows.RowCount();
					RangeShape cells = A_1.GetCells(count, 1);
					for (int row = 0; row < count; ++row)
						cells.SetNumber(row, 0, (double)(rows.FirstRow() + row + 1));
					return;
				}
				((ResultSink)A_1).SetNumber((double)(A_0.CurrentRow() + 1));
				return;
			}
			// With an argument, the reference is compiled into A_1 and then shifted by
			// ApplyOffset, which is told whether this node is in array context.
			Arguments[0].Compile(ref A_0, A_1);
			A_1.ApplyOffset(ref A_0, true, IsArrayContext());
		}
		/// <summary>
		/// Handles arguments that are already on the value stack by popping them first. With no
		/// argument, the current row number goes into a newly pushed scratch cell. With an
		/// argument, the top result cell is offset in place.
		/// </summary>
		internal override void Skip(ref FormulaDecoder.ReferenceBuilder A_0)
		{
			A_0.PopArguments();
			if (this.ArgumentCount() == 0)
			{
				A_0.PushScratch();
				((ResultSink)A_0.ResultCell()).SetNumber((double)(A_0.CurrentRow() + 1));
				return;
			}
			A_0.ResultCell().ApplyOffset(ref A_0, true, IsArrayContext());
		}
		internal override void EvaluateToResult(ref FormulaDecoder.ReferenceBuilder A_0, ref BiffSheet.CellResult A_1)
		{
			A_1.SetNumber(ref A_0, this.EvaluateNumber(ref A_0));
		}
		/// <summary>
		/// Shortcut for the plain no-argument case outside array context. Every other case falls
		/// back to the base evaluation.
		/// </summary>
		internal override double EvaluateNumber(ref FormulaDecoder.ReferenceBuilder A_0)
		{
			if (this.ArgumentCount() == 0 && !IsArrayContext())
				return A_0.CurrentRow() + 1;
			return base.EvaluateNumber(ref A_0);
		}
		internal override void Register(FormulaDecoder A_0)
		{
			this.RegisterChildren(A_0, FunctionFlags.Function | (Arguments.Length == 0 ? FunctionFlags.ValueArguments : FunctionFlags.ReferenceArgument) | FunctionFlags.Dynamic, Arguments);
		}
	}

	#endregion
	#region Nested class CountFunction2

	/// <summary>
	/// Evaluates or compiles its single operand into the target range, then overwrites that range
	/// with the number from ComputeCount.
	/// </summary>
	internal sealed class CountFunction2 : SingleArgFormula
	{
		internal CountFunction2(ArgumentContext.FunctionDef A_0, ArgumentDescriptor A_1) :
			base( A_0, FunctionFlags.ValueArguments | FunctionFlags.Elementwise, A_1 ) {}
		internal override int FunctionCode
		{
			get
			{
				return 76;
			}
		}
		internal override void Evaluate(ref FormulaDecoder.ReferenceBuilder A_0, ArgumentRange A_1)
		{
			Operand.Evaluate(ref A_0, A_1);
			((ResultSink)A_1).SetNumber(ComputeCount(ref A_0, A_1));
		}
		internal override void EvaluateSequence(ref FormulaDecoder.ReferenceBuilder A_0, ArgumentRange A_1)
		{
			Operand.Compile(ref A_0, A_1);
			((ResultSink)A_1).SetNumber(ComputeCount(ref A_0, A_1));
		}
		internal override void EvaluateToResult(ref FormulaDecoder.ReferenceBuilder A_0, ref BiffSheet.CellResult A_1)
		{
			A_1.SetNumber(ref A_0, this.EvaluateNumber(ref A_0));
		}
		/// <summary>
		/// Evaluates into a scratch cell, pops it, and returns the number read from that cell.
		/// </summary>
		internal override double EvaluateNumber(ref FormulaDecoder.ReferenceBuilder A_0)
		{
			A_0.PushScratch();
			ArgumentRange scratch = A_0.ResultCell();
			this.Evaluate(ref A_0, scratch);
			A_0.PopScratch();
			return scratch.NumberValue();
		}
		/// <summary>
		/// After the arguments are popped, ComputeCount reads the top result cell and the count is
		/// written back into the same cell.
		/// </summary>
		internal override void Skip(ref FormulaDecoder.ReferenceBuilder A_0)
		{
			A_0.PopArguments();
			ArgumentRange top = A_0.ResultCell();
			((ResultSink)top).SetNumber(ComputeCount(ref A_0, top));
		}
		internal override void PushResult(ref FormulaDecoder.ReferenceBuilder A_0)
		{
			A_0.Cursor.Push(this.EvaluateNumber(ref A_0));
		}
		/// <summary>
		/// Derives the count from the operand's state. A reference yields BottomEdge - CurrentTop +
		/// 1, so edges 7 and 3 give 5. An array yields the row count from GetDimensions. An error
		/// value is re-raised, text or booleans raise ValueError.Value, multiple areas raise
		/// ValueError.Ref, and any other state counts as 1. Every error case returns 0 after
		/// reporting.
		/// </summary>
		private static double ComputeCount(ref FormulaDecoder.ReferenceBuilder A_0, ArgumentRange A_1)
		{
			RangeState state = A_1.GetState();
			switch (state)
			{
				case RangeState.Reference:
				case RangeState.ReferenceList:
					return A_1.BottomEdge - A_1.CurrentTop + 1;
				case RangeState.Array:
				case RangeState.NumberArray:
				case RangeState.TextArray:
				case RangeState.BoolArray:
				case RangeState.MixedArray:
					// rows and columns start at 1, so the result stays 1 if GetDimensions leaves
					// them unchanged.
					int rows = 1; int columns = 1;
					A_1.GetDimensions(ref rows, ref columns);
					return rows;
				case RangeState.Error:
					A_0.Error(A_1.ErrorValue());
					return 0.0;
				case RangeState.Text:
				case RangeState.Boolean:
					A_0.Error(SpreadsheetGear.ValueError.Value);
					return 0.0;
				case RangeState.MultipleAreas:
					A_0.Error(SpreadsheetGear.ValueError.Ref);
					return 0.0;
				default:
					return 1.0;
			}
		}
	}

	#endregion
	#region Nested class UnaryMathFunctionA

	/// <summary>
	/// Each entry point applies A_0.Sign to a number. EvaluateFromCell takes that number from an
	/// already evaluated cell rather than from the operand node.
	/// </summary>
	internal sealed class UnaryMathFunctionA : SingleArgFormula
	{
		internal UnaryMathFunctionA(ArgumentContext.FunctionDef A_0, ArgumentDescriptor A_1) :
			base( A_0, FunctionFlags.ValueArguments | FunctionFlags.Elementwise, A_1 ) {}
		internal override int FunctionCode
		{
			get
			{
				return 26;
			}
		}
		internal override void Evaluate(ref FormulaDecoder.ReferenceBuilder A_0, ArgumentRange A_1)
		{
			((ResultSink)A_1).SetNumber(A_0.Sign(Operand.GetDouble(ref A_0)));
		}
		internal override void EvaluateFromCell(ref FormulaDecoder.ReferenceBuilder A_0, ArgumentRange A_1, ResultSink A_2)
		{
			A_2.SetNumber(A_0.Sign(A_1.GetNumber(ref A_0)));
		}
		internal override void EvaluateToResult(ref FormulaDecoder.ReferenceBuilder A_0, ref BiffSheet.CellResult A_1)
		{
			A_1.SetNumber(ref A_0, A_0.Sign(Operand.GetDouble(ref A_0)));
		}
		internal override double EvaluateNumber(ref FormulaDecoder.ReferenceBuilder A_0)
		{
			return A_0.Sign(Operand.GetDouble(ref A_0));
		}
		internal override void PushResult(ref FormulaDecoder.ReferenceBuilder A_0)
		{
			A_0.Cursor.Push(A_0.Sign(Operand.GetDouble(ref A_0)));
		}
	}

	#endregion
	#region Nested class UnaryMathFunctionB

	/// <summary>
	/// Same structure as UnaryMathFunctionA, with A_0.Sine applied in every entry point.
	/// </summary>
	internal sealed class UnaryMathFunctionB : SingleArgFormula
	{
		internal UnaryMathFunctionB(ArgumentContext.FunctionDef A_0, ArgumentDescriptor A_1) :
			base( A_0, FunctionFlags.ValueArguments | FunctionFlags.Elementwise, A_1 ) {}
		internal override int FunctionCode
		{
			get
			{
				return 15;
			}
		}
		internal override void Evaluate(ref FormulaDecoder.ReferenceBuilder A_0, ArgumentRange A_1)
		{
			((ResultSink)A_1).SetNumber(A_0.Sine(Operand.GetDouble(ref A_0)));
		}
		internal override void EvaluateFromCell(ref FormulaDecoder.ReferenceBuilder A_0, ArgumentRange A_1, ResultSink A_2)
		{
			A_2.SetNumber(A_0.Sine(A_1.GetNumber(ref A_0)));
		}
		internal override void EvaluateToResult(ref FormulaDecoder.ReferenceBuilder A_0, ref BiffSheet.CellResult A_1)
		{
			A_1.SetNumber(ref A_0, A_0.Sine(Operand.GetDouble(ref A_0)));
		}
		internal override double EvaluateNumber(ref FormulaDecoder.ReferenceBuilder A_0)
		{
			return A_0.Sine(Operand.GetDouble(ref A_0));
		}
		internal override void PushResult(ref FormulaDecoder.ReferenceBuilder A_0)
		{
			A_0.Cursor.Push(A_0.Sine(Operand.GetDouble(ref A_0)));
		}
	}

	#endregion
	#region Nested class UnaryMathFunctionC

	/// <summary>
	/// Same structure again, with A_0.HyperbolicSine applied in every entry point.
	/// </summary>
	internal sealed class UnaryMathFunctionC : SingleArgFormula
	{
		internal UnaryMathFunctionC(ArgumentContext.FunctionDef A_0, ArgumentDescriptor A_1) :
			base( A_0, FunctionFlags.ValueArguments | FunctionFlags.Elementwise, A_1 ) {}
		internal override int FunctionCode
		{
			get
			{
				return 229;
			}
		}
		internal override void Evaluate(ref FormulaDecoder.ReferenceBuilder A_0, ArgumentRange A_1)
		{
			((ResultSink)A_1).SetNumber(A_0.HyperbolicSine(Operand.GetDouble(ref A_0)));
		}
		internal override void EvaluateFromCell(ref FormulaDecoder.ReferenceBuilder A_0, ArgumentRange A_1, ResultSink A_2)
		{
			A_2.SetNumber(A_0.HyperbolicSine(A_1.GetNumber(ref A_0)));
		}
		internal override void EvaluateToResult(ref FormulaDecoder.ReferenceBuilder A_0, ref BiffSheet.CellResult A_1)
		{
			A_1.SetNumber(ref A_0, A_0.HyperbolicSine(Operand.GetDouble(ref A_0)));
		}
		internal override double EvaluateNumber(ref FormulaDecoder.ReferenceBuilder A_0)
		{
			return A_0.HyperbolicSine(Operand.GetDouble(ref A_0));
		}
		internal override void PushResult(ref FormulaDecoder.ReferenceBuilder A_0)
		{
			A_0.Cursor.Push(A_0.HyperbolicSine(Operand.GetDouble(ref A_0)));
		}
	}

	#endregion
	#region Nested class ThreeArgFunction

	/// <summary>
	/// All paths compute (first - second) / third through ComputeQuotient.
	/// </summary>
	internal sealed class ThreeArgFunction : TernaryFormula
	{
		internal ThreeArgFunction(ArgumentContext.FunctionDef A_0, ArgumentDescriptor A_1, ArgumentDescriptor A_2, ArgumentDescriptor A_3) :
			base( A_0, FunctionFlags.ValueArguments | FunctionFlags.Elementwise, A_1, A_2, A_3 ) {}
		internal override int FunctionCode
		{
			get
			{
				return 142;
			}
		}
		internal override void Evaluate(ref FormulaDecoder.ReferenceBuilder A_0, ArgumentRange A_1)
		{
			((ResultSink)A_1).SetNumber(ComputeQuotient(ref A_0, First.GetDouble(ref A_0), Second.GetDouble(ref A_0), this.Third.GetDouble(ref A_0)));
		}
		internal override void EvaluateAt(ref FormulaDecoder.ReferenceBuilder A_0, int A_1, ResultSink A_2)
		{
			A_2.SetNumber(ComputeQuotient(ref A_0, A_0.Values()[A_1].GetNumber(ref A_0), A_0.Values()[A_1 + 1].GetNumber(ref A_0), A_0.Values()[A_1 + 2].GetNumber(ref A_0)));
		}
		internal override void EvaluateToResult(ref FormulaDecoder.ReferenceBuilder A_0, ref BiffSheet.CellResult A_1)
		{
			A_1.SetNumber(ref A_0, ComputeQuotient(ref A_0, First.GetDouble(ref A_0), Second.GetDouble(ref A_0), this.Third.GetDouble(ref A_0)));
		}
		internal override double EvaluateNumber(ref FormulaDecoder.ReferenceBuilder A_0)
		{
			return ComputeQuotient(ref A_0, First.GetDouble(ref A_0), Second.GetDouble(ref A_0), this.Third.GetDouble(ref A_0));
		}
		internal override void PushResult(ref FormulaDecoder.ReferenceBuilder A_0)
		{
			A_0.Cursor.Push(ComputeQuotient(ref A_0, First.GetDouble(ref A_0), Second.GetDouble(ref A_0), this.Third.GetDouble(ref A_0)));
		}
		/// <summary>
		/// Divides before any check, so a zero divisor shows up as an infinite or NaN quotient.
		/// Both fail the abs &lt;= Double.MaxValue test, because NaN compares false. The error is
		/// then ValueError.Div0 when the divisor is zero and ValueError.Num otherwise, as for 1e308
		/// / 1e-10. Finite results smaller in magnitude than the smallest normal double,
		/// 2.2250738585072014e-308, are returned as 0.
		/// </summary>
		private static double ComputeQuotient(ref FormulaDecoder.ReferenceBuilder A_0, double A_1, double A_2, double A_3)
		{
			double res = (A_1 - A_2) / A_3;
			double abs = Math.Abs(res);
			if (abs <= Double.MaxValue)
				return (abs >= 2.2250738585072014e-308 ? res : 0.0);
			A_0.Error(A_3 != 0.0 ? SpreadsheetGear.ValueError.Num : SpreadsheetGear.ValueError.Div0);
			return 0.0;
		}
	}

	#endregion
	#region Nested class PercentileFunction

	/// <summary>
	/// Collects the values of its first argument into A_0.evaluatedValue and picks a result from
	/// their sorted order according to functionId. The Store and Push overrides append cells,
	/// number runs, single numbers and blanks to that same collection.
	/// </summary>
	internal sealed class PercentileFunction : ArrayFormula
	{
		internal PercentileFunction(ArgumentContext.FunctionDef A_0, ArgumentDescriptor[] A_1, int A_2) :
			base( A_0, A_1, A_2 ) {}
		internal override void StoreRange(ref FormulaDecoder.ReferenceBuilder A_0, BiffSheet.CellResult[] A_1, int A_2, int A_3)
		{
			A_0.evaluatedValue.AddCells(A_1, A_2, A_3);
		}
		internal override void StoreDoubles(ref FormulaDecoder.ReferenceBuilder A_0, double[] A_1, int A_2, int A_3)
		{
			A_0.evaluatedValue.AddNumbers(A_1, A_2, A_3);
		}
		internal override void PushNumber(ref FormulaDecoder.ReferenceBuilder A_0, double A_1)
		{
			A_0.evaluatedValue.AddNumber(A_1);
		}
		internal override void PushEmpty(ref FormulaDecoder.ReferenceBuilder A_0)
		{
			A_0.evaluatedValue.AddBlank();
		}
		internal override void Evaluate(ref FormulaDecoder.ReferenceBuilder A_0, ArgumentRange A_1)
		{
			// The data goes into A_1, which also receives the result. The position argument is
			// evaluated into a scratch cell that is held until ComputePercentile has read it.
			Arguments[0].Evaluate(ref A_0, A_1);
			A_0.PushScratch();
			ArgumentRange position = A_0.ResultCell();
			Arguments[1].Evaluate(ref A_0, position);
			this.ComputePercentile(ref A_0, A_1, position, A_1);
			A_0.PopScratch();
		}
		internal override void EvaluateWithArgs(ref FormulaDecoder.ReferenceBuilder A_0, ArgumentRange A_1, ArgumentRange A_2, ResultSink A_3)
		{
			this.ComputePercentile(ref A_0, A_1, A_2, A_3);
		}
		internal override void EvaluateSequence(ref FormulaDecoder.ReferenceBuilder A_0, ArgumentRange A_1)
		{
			this.CompileCondition(ref A_0, A_1, Arguments[0], Arguments[1]);
		}
		/// <summary>
		/// When TryPopArguments succeeds, the data sits in the top result cell, which also receives
		/// the result, and the position sits in the next slot.
		/// </summary>
		internal override void Skip(ref FormulaDecoder.ReferenceBuilder A_0)
		{
			if (this.TryPopArguments(ref A_0, true))
			{
				ArgumentRange top = A_0.ResultCell();
				this.ComputePercentile(ref A_0, top, A_0.Values()[A_0.ResultIndex() + 1], top);
			}
		}
		/// <summary>
		/// Only argument index 1, the one read as the position, passes this check.
		/// </summary>
		internal override bool IsValidArgument(int A_0)
		{
			return A_0 == 1;
		}
		/// <summary>
		/// An error already pending on the builder is written to the sink, and no values are
		/// collected.
		/// </summary>
		private void ComputePercentile(ref FormulaDecoder.ReferenceBuilder A_0, ArgumentRange A_1, ArgumentRange A_2, ResultSink A_3)
		{
			if (A_0.HasError())
			{
				A_3.SetError(A_0.Error());
				return;
			}
			// Saves the frame's owner and kind and records the current value count as start. This
			// call's values then occupy indexes from start onward and can be dropped afterwards
			// without disturbing values already collected by an enclosing computation.
			ArgumentDescriptor savedOwner = A_0.evaluatedValue.Owner;
			FrameStack.FrameKind savedKind = A_0.evaluatedValue.Kind;
			int start = A_0.evaluatedValue.ValueCount();
			A_0.evaluatedValue.Kind = FrameStack.FrameKind.Collect;
			A_0.evaluatedValue.Owner = this;
			A_1.CollectValues(ref A_0);
			// count is the number of values this call appended. Zero values, or a builder that is
			// no longer ok after collecting and reading the position, lead to ValueError.Num.
			int count = A_0.evaluatedValue.ValueCount() - start;
			double position = A_2.GetNumber(ref A_0);
			if (count != 0 && A_0.IsOk())
			{
				double[] sorted = A_0.evaluatedValue.SortedValues();
				switch (functionId)
				{
					// Picks by rank from the start of the sorted values. The rank, converted with
					// ToInt, must be at least 1, and the unconverted position must not exceed
					// count. Example: count 4 and position 2 read sorted[start + 1].
					case 326:
					{
						int rank = A_0.ToInt(position);
						if (rank >= 1 && position <= count)
							A_3.SetNumber(sorted[start + rank - 1]);
						else
							A_0.Error(SpreadsheetGear.ValueError.Num);
						break;
					}
					// Uses the same rank rules but counts from the end. Example: count 4 and rank
					// 1 read sorted[start + 3].
					case 325:
					{
						int rank = A_0.ToInt(position);
						if (rank >= 1 && position <= count)
							A_3.SetNumber(sorted[start + (count - rank)]);
						else
							A_0.Error(SpreadsheetGear.ValueError.Num);
						break;
					}
					// A position in [0, 1) sets the fraction of values to drop, split between both
					// ends by integer division. Example: count 10 and position 0.25 give (int)2.5
					// = 2, halved to 1, so the mean of indexes 1..8 is returned. Because position
					// is below 1, trimmed stays below half of count and at least one value
					// remains.
					case 331:
					{
						if (position >= 0.0 && position < 1.0)
						{
							int trimmed = (int)(position * count) / 2;
							int end = count - trimmed;
							double sum = 0.0;
							for (int i = trimmed; i < end; ++i)
								sum += sorted[start + i];
							A_3.SetComputedNumber(sum / (end - trimmed));
						}
						else
							A_0.Error(SpreadsheetGear.ValueError.Num);
						break;
					}
					// Returns a linear interpolation at position * (count - 1). For code 327 the
					// position is first truncated and then scaled by 0.25, so 3 becomes 0.75.
					default:
					{
						if (functionId == 327)
							position = A_0.Truncate(position) * 0.25;
						if (position >= 0.0 && position <= 1.0)
						{
							// Example: count 5 and position 0.3 give 1.2, so index 1 and fraction
							// 0.2 yield sorted[1] + 0.2 * (sorted[2] - sorted[1]), offset by
							// start. A fraction within position times machine epsilon is treated
							// as exact. At position 1 the fraction is 0, so index + 1 is never
							// read past the end.
							position *= count - 1;
							double floor = Math.Floor(position);
							int index = (int)floor;
							double fraction = position - floor;
							if (fraction <= position * 2.220446049250313e-16)
								A_3.SetNumber(sorted[start + index]);
							else
								A_3.SetCheckedNumber(ref A_0, sorted[start + index] + (sorted[start + index + 1] - sorted[start + index]) * fraction);
						}
						else
							A_0.Error(SpreadsheetGear.ValueError.Num);
						break;
					}
				}
			}
			else
				A_0.Error(SpreadsheetGear.ValueError.Num);
			// Drops this call's collected values and restores the saved kind and owner before
			// ending the frame. This happens on success and on error alike.
			A_0.evaluatedValue.TruncateTo(start);
			A_0.evaluatedValue.Kind = savedKind;
			A_0.evaluatedValue.Owner = savedOwner;
			A_0.evaluatedValue.EndFrame();
		}
	}

	#endregion
	#region Nested class SquareRootFunction

	/// <summary>
	/// Math.Sqrt yields NaN for negative input. Every path therefore passes the result through
	/// SetCheckedNumber or CheckNumber instead of a plain setter.
	/// </summary>
	internal sealed class SquareRootFunction : SingleArgFormula
	{
		internal SquareRootFunction(ArgumentContext.FunctionDef A_0, ArgumentDescriptor A_1) :
			base( A_0, FunctionFlags.ValueArguments | FunctionFlags.Elementwise, A_1 ) {}
		internal override int FunctionCode
		{
			get
			{
				return 20;
			}
		}
		internal override void Evaluate(ref FormulaDecoder.ReferenceBuilder A_0, ArgumentRange A_1)
		{
			((ResultSink)A_1).SetCheckedNumber(ref A_0, Math.Sqrt(Operand.GetDouble(ref A_0)));
		}
		internal override void EvaluateFromCell(ref FormulaDecoder.ReferenceBuilder A_0, ArgumentRange A_1, ResultSink A_2)
		{
			A_2.SetCheckedNumber(ref A_0, Math.Sqrt(A_1.GetNumber(ref A_0)));
		}
		internal override void EvaluateToResult(ref FormulaDecoder.ReferenceBuilder A_0, ref BiffSheet.CellResult A_1)
		{
			A_1.SetCheckedNumber(ref A_0, Math.Sqrt(Operand.GetDouble(ref A_0)));
		}
		internal override double EvaluateNumber(ref FormulaDecoder.ReferenceBuilder A_0)
		{
			return A_0.CheckNumber(Math.Sqrt(Operand.GetDouble(ref A_0)));
		}
		internal override void PushResult(ref FormulaDecoder.ReferenceBuilder A_0)
		{
			A_0.Cursor.Push(A_0.CheckNumber(Math.Sqrt(Operand.GetDouble(ref A_0))));
		}
	}

	#endregion
	#region Nested class SafeDivideFunction

	/// <summary>
	/// Computes the same (first - second) / third as ThreeArgFunction, but DivideOrError tests the
	/// divisor before dividing.
	/// </summary>
	internal sealed class SafeDivideFunction : TernaryFormula
	{
		internal SafeDivideFunction(ArgumentContext.FunctionDef A_0, ArgumentDescriptor A_1, ArgumentDescriptor A_2, ArgumentDescriptor A_3) :
			base( A_0, FunctionFlags.ValueArguments | FunctionFlags.Elementwise, A_1, A_2, A_3 ) {}
		internal override int FunctionCode
		{
			get
			{
				return 297;
			}
		}
		internal override void Evaluate(ref FormulaDecoder.ReferenceBuilder A_0, ArgumentRange A_1)
		{
			((ResultSink)A_1).SetNumber(DivideOrError(ref A_0, First.GetDouble(ref A_0), Second.GetDouble(ref A_0), this.Third.GetDouble(ref A_0)));
		}
		internal override void EvaluateAt(ref FormulaDecoder.ReferenceBuilder A_0, int A_1, ResultSink A_2)
		{
			A_2.SetNumber(DivideOrError(ref A_0, A_0.Values()[A_1].GetNumber(ref A_0), A_0.Values()[A_1 + 1].GetNumber(ref A_0), A_0.Values()[A_1 + 2].GetNumber(ref A_0)));
		}
		internal override void EvaluateToResult(ref FormulaDecoder.ReferenceBuilder A_0, ref BiffSheet.CellResult A_1)
		{
			A_1.SetNumber(ref A_0, DivideOrError(ref A_0, First.GetDouble(ref A_0), Second.GetDouble(ref A_0), this.Third.GetDouble(ref A_0)));
		}
		internal override double EvaluateNumber(ref FormulaDecoder.ReferenceBuilder A_0)
		{
			return DivideOrError(ref A_0, First.GetDouble(ref A_0), Second.GetDouble(ref A_0), this.Third.GetDouble(ref A_0));
		}
		internal override void PushResult(ref FormulaDecoder.ReferenceBuilder A_0)
		{
			A_0.Cursor.Push(DivideOrError(ref A_0, First.GetDouble(ref A_0), Second.GetDouble(ref A_0), this.Third.GetDouble(ref A_0)));
		}
		/// <summary>
		/// A zero divisor reports ValueError.Div0 without dividing, and a non-finite quotient
		/// reports ValueError.Num. Finite results below the smallest normal double in magnitude
		/// become 0. Example: (5 - 1) / 2 returns 2, while (5 - 1) / 0 reports Div0 and returns 0.
		/// </summary>
		internal static double DivideOrError(ref FormulaDecoder.ReferenceBuilder A_0, double A_1, double A_2, double A_3)
		{
			if ( A_3 != 0.0)
			{
				double res = (A_1 - A_2) / A_3;
				double abs = Math.Abs(res);
				if (abs <= Double.MaxValue)
					return (abs >= 2.2250738585072014e-308 ? res : 0.0);
				A_0.Error(SpreadsheetGear.ValueError.Num);
			}
			else
				A_0.Error(SpreadsheetGear.ValueError.Div0);
			return 0.0;
		}
	}

	#endregion
	#region Nested class DeviationAccumulator

	internal sealed partial class DeviationAccumulator : ArrayFormula
	{
		private bool useSample;
		internal DeviationAccumulator(ArgumentContext.FunctionDef A_0, ArgumentDescriptor[] A_1, int A_2, bool A_3) :
			base( A_0, A_1, A_2 )
		{
			useSample = A_3;
		}
		/// <summary>
		/// Works in passes over the same values, using the slice A_1[A_2 .. A_2 + A_3). On pass 0
		/// it adds each value to Total and adds A_3 to SampleCount. On any later pass it adds the
		/// square of each value minus the stored Total to SquaredDeviations. Example: on a later
		/// pass, Total 2 and values 1 and 3 add 1 + 1 = 2.
		/// </summary>
		internal override void Accumulate(ref FormulaDecoder.ReferenceBuilder A_0, double[] A_1, int A_2, int A_3)
		{
			// Total is read once before the branch. It serves as the running sum on pass 0 and as
			// the value subtracted on later passes.
			double total = A_0.evaluatedValue.Total;
			if (A_0.evaluatedValue.Pass == 0)
			{
				for (int i = 0; i < A_3; ++i)
					total += A_1[A_2 + i];
				A_0.evaluatedValue.Total = total;
				A_0.evaluatedValue.SampleCount += A_3;
				return;
			}
			double squares = A_0.evaluatedValue.SquaredDeviations;
			for (int i = 0; i < A_3; ++i)
			{
				double deviation = A_1[A_2 + i] - total;
				squares += deviation * deviation;
			}
			A_0.evaluatedValue.SquaredDeviations = squares;
		}
	}

	#endregion
}
