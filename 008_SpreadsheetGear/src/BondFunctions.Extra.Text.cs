using System;
using System.Text;
using SpreadsheetGear;

internal partial class BondFunctions
{
	/// <summary>
	/// A function of one text that gives a text: the argument is read as text and Transform
	/// rewrites it in place (the pattern of LOWER).
	/// </summary>
	internal abstract class TextUnaryFunction : UnaryFunction
	{
		protected TextUnaryFunction(Criteria.CriteriaOperator op, Expression argument, int code)
			: base(op, FunctionFlags.ArrayArgs | FunctionFlags.Deferred, argument)
		{
			this.code = (short)code;
		}

		protected abstract void Transform(ref CalculationEngine.EvalState state, ref CharBuffer text);

		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand result)
		{
			this.gmn.EvaluateReference(ref state, ref result.Text);
			this.Transform(ref state, ref result.Text);
			result.MarkText();
		}

		internal override void EvaluateOperandInto(ref CalculationEngine.EvalState state, Operand operand, NumericResult result)
		{
			operand.Resolve(ref state);
			operand.ConvertToText(ref state);
			this.Transform(ref state, ref operand.Text);
			if (!object.ReferenceEquals(operand, result))
			{
				result.SetText(ref operand.Text);
			}
		}

		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
		{
			state.PushFrame();
			Operand frame = state.GetCurrentFrame();
			this.gmn.EvaluateReference(ref state, ref frame.Text);
			this.Transform(ref state, ref frame.Text);
			state.StoreText(ref sink, ref frame.Text);
			state.PopFrame();
		}

		internal override void ApplyReferenceResult(ref CalculationEngine.EvalState state, ref CharBuffer buffer)
		{
			this.gmn.EvaluateReference(ref state, ref buffer);
			this.Transform(ref state, ref buffer);
		}

		internal override void Attach(CalculationEngine engine)
		{
			this.RegisterChild(engine, FunctionFlags.ArrayArgs | FunctionFlags.Deferred, this.gmn);
		}
	}

	/// <summary>UPPER: the text in capitals, by the casing rules of the workbook's culture.</summary>
	internal sealed class UpperFunction : TextUnaryFunction
	{
		internal UpperFunction(Criteria.CriteriaOperator op, Expression argument)
			: base(op, argument, 113)
		{
		}

		protected override void Transform(ref CalculationEngine.EvalState state, ref CharBuffer text)
		{
			System.Globalization.TextInfo info = state.GetBookContext().ᜄ().TextInfo;
			for (int i = 0; i < text.Length(); i++)
			{
				text.SetChar(i, info.ToUpper(text.CharAt(i)));
			}
		}
	}

	/// <summary>TRIM: no spaces at either end, and single spaces between words.</summary>
	internal sealed class TrimFunction : TextUnaryFunction
	{
		internal TrimFunction(Criteria.CriteriaOperator op, Expression argument)
			: base(op, argument, 118)
		{
		}

		protected override void Transform(ref CalculationEngine.EvalState state, ref CharBuffer text)
		{
			int length = text.Length();
			int kept = 0;
			bool pendingSpace = false;
			for (int i = 0; i < length; i++)
			{
				char c = text.CharAt(i);
				if (c == ' ')
				{
					// A space is written only once the next word starts, so runs collapse and
					// trailing spaces go.
					pendingSpace = kept > 0;
					continue;
				}
				if (pendingSpace)
				{
					text.SetChar(kept++, ' ');
					pendingSpace = false;
				}
				text.SetChar(kept++, c);
			}
			text.SetLength(kept);
		}
	}

	/// <summary>CLEAN: the text without its control characters (codes 0 to 31).</summary>
	internal sealed class CleanFunction : TextUnaryFunction
	{
		internal CleanFunction(Criteria.CriteriaOperator op, Expression argument)
			: base(op, argument, 162)
		{
		}

		protected override void Transform(ref CalculationEngine.EvalState state, ref CharBuffer text)
		{
			int length = text.Length();
			int kept = 0;
			for (int i = 0; i < length; i++)
			{
				char c = text.CharAt(i);
				if (c >= ' ')
				{
					text.SetChar(kept++, c);
				}
			}
			text.SetLength(kept);
		}
	}

	/// <summary>
	/// CHAR(number): the character with that code (1 to 255) in the ANSI code page of the
	/// workbook's culture; other codes are #VALUE!.
	/// </summary>
	internal sealed class CharFunction : UnaryFunction
	{
		internal CharFunction(Criteria.CriteriaOperator op, Expression argument)
			: base(op, FunctionFlags.ArrayArgs | FunctionFlags.Deferred, argument)
		{
			this.code = 111;
		}

		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand result)
		{
			this.Compute(ref state, this.gmn.GetDouble(ref state), result);
		}

		internal override void EvaluateOperandInto(ref CalculationEngine.EvalState state, Operand operand, NumericResult result)
		{
			this.Compute(ref state, operand.ToNumber(ref state), result);
		}

		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
		{
			state.PushFrame();
			Operand frame = state.GetCurrentFrame();
			this.Compute(ref state, this.gmn.GetDouble(ref state), frame);
			if (state.HasError())
			{
				state.WriteError(ref sink);
			}
			else
			{
				state.StoreText(ref sink, ref frame.Text);
			}
			state.PopFrame();
		}

		private void Compute(ref CalculationEngine.EvalState state, double value, NumericResult result)
		{
			if (value >= 1.0 && value < 256.0)
			{
				Encoding encoding = Encoding.GetEncoding(state.GetBookContext().ᜄ().TextInfo.ANSICodePage);
				result.SetText(encoding.GetString(new byte[] { (byte)value }));
				return;
			}
			result.SetError(ref state, ValueError.Value);
		}

		internal override void Attach(CalculationEngine engine)
		{
			this.RegisterChild(engine, FunctionFlags.ArrayArgs | FunctionFlags.Deferred, this.gmn);
		}
	}

	/// <summary>
	/// CODE(text): the code of the first character in the ANSI code page of the workbook's
	/// culture; an empty text is #VALUE!.
	/// </summary>
	internal sealed class CodeFunction : UnaryFunction
	{
		internal CodeFunction(Criteria.CriteriaOperator op, Expression argument)
			: base(op, FunctionFlags.ᜈ | FunctionFlags.Deferred, argument)
		{
			this.code = 121;
		}

		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand result)
		{
			result.SetNumber(this.EvaluateAsDoubleValue(ref state));
		}

		internal override void EvaluateOperandInto(ref CalculationEngine.EvalState state, Operand operand, NumericResult result)
		{
			operand.Resolve(ref state);
			operand.ConvertToText(ref state);
			result.SetNumber(Compute(ref state, ref operand.Text));
		}

		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
		{
			sink.SetNumber(ref state, this.EvaluateAsDoubleValue(ref state));
		}

		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
		{
			state.PushFrame();
			Operand frame = state.GetCurrentFrame();
			this.gmn.EvaluateReference(ref state, ref frame.Text);
			double value = Compute(ref state, ref frame.Text);
			state.PopFrame();
			return value;
		}

		internal override void ApplyRangeResult(ref CalculationEngine.EvalState state)
		{
			state.RangeState.PushNumber(this.EvaluateAsDoubleValue(ref state));
		}

		private static double Compute(ref CalculationEngine.EvalState state, ref CharBuffer text)
		{
			if (state.HasError())
			{
				return 0.0;
			}
			if (text.Length() == 0)
			{
				state.SetError(ValueError.Value);
				return 0.0;
			}
			Encoding encoding = Encoding.GetEncoding(state.GetBookContext().ᜄ().TextInfo.ANSICodePage);
			byte[] bytes = encoding.GetBytes(new char[] { text.CharAt(0) });
			return (bytes.Length > 0) ? bytes[0] : 63.0;
		}
	}

	/// <summary>EXACT(text1, text2): TRUE when the two texts are the same, case included.</summary>
	internal sealed class ExactFunction : BinaryFunction
	{
		internal ExactFunction(Criteria.CriteriaOperator op, Expression left, Expression right)
			: base(op, FunctionFlags.ᜊ | FunctionFlags.Deferred, left, right)
		{
			this.code = 117;
		}

		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand result)
		{
			this.epk.EvaluateReference(ref state, ref result.Text);
			state.PushFrame();
			Operand other = state.GetCurrentFrame();
			this.epl.EvaluateReference(ref state, ref other.Text);
			result.SetBool(result.Text.ᜆ(ref other.Text));
			state.PopFrame();
		}

		internal override void EvaluateOperandPairInto(ref CalculationEngine.EvalState state, Operand left, Operand right, NumericResult result)
		{
			left.Resolve(ref state);
			left.ConvertToText(ref state);
			right.Resolve(ref state);
			right.ConvertToText(ref state);
			result.SetBool(left.Text.ᜆ(ref right.Text));
		}

		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
		{
			state.WriteBool(ref sink, this.EvaluateAsLogical(ref state));
		}

		internal override bool EvaluateAsLogical(ref CalculationEngine.EvalState state)
		{
			state.PushFramePair();
			Operand left = state.GetFrames()[state.GetFrameIndex() - 1];
			Operand right = state.GetCurrentFrame();
			this.epk.EvaluateReference(ref state, ref left.Text);
			this.epl.EvaluateReference(ref state, ref right.Text);
			bool same = left.Text.ᜆ(ref right.Text);
			state.PopFramePair();
			return same;
		}

		internal override void Attach(CalculationEngine engine)
		{
			this.RegisterChildren(engine, FunctionFlags.ᜊ | FunctionFlags.Deferred, this.epk, this.epl);
		}
	}

	/// <summary>
	/// VALUE(text): a number written as text (including dates, times and percentages) as a
	/// number. A number stays as it is, an empty cell is 0, a logical value or text that is no
	/// number is #VALUE!.
	/// </summary>
	internal sealed class TextToNumberFunction : UnaryFunction
	{
		internal TextToNumberFunction(Criteria.CriteriaOperator op, Expression argument)
			: base(op, FunctionFlags.ᜈ | FunctionFlags.Deferred, argument)
		{
			this.code = 33;
		}

		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand result)
		{
			this.gmn.Evaluate(ref state, result);
			result.Resolve(ref state);
			Convert(ref state, result, result);
		}

		internal override void EvaluateOperandInto(ref CalculationEngine.EvalState state, Operand operand, NumericResult result)
		{
			operand.Resolve(ref state);
			Convert(ref state, operand, result);
		}

		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
		{
			sink.SetNumber(ref state, this.EvaluateAsDoubleValue(ref state));
		}

		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
		{
			state.PushFrame();
			Operand frame = state.GetCurrentFrame();
			this.Evaluate(ref state, frame);
			double value = frame.IsNumber() ? frame.GetNumber() : 0.0;
			if (frame.IsError())
			{
				state.SetError(frame.GetErrorValue());
			}
			state.PopFrame();
			return value;
		}

		internal override void ApplyRangeResult(ref CalculationEngine.EvalState state)
		{
			state.RangeState.PushNumber(this.EvaluateAsDoubleValue(ref state));
		}

		private static void Convert(ref CalculationEngine.EvalState state, NumericResult value, NumericResult result)
		{
			if (value.IsNumber())
			{
				result.SetNumber(value.GetNumber());
			}
			else if (value.IsText())
			{
				double number;
				if (NumericResult.TryParseNumber(state.GetBookContext(), ref value.Text, state.IsDate1904(), out number))
				{
					result.SetNumber(number);
				}
				else
				{
					result.SetError(ref state, ValueError.Value);
				}
			}
			else if (value.IsEmpty())
			{
				result.SetNumber(0.0);
			}
			else if (value.IsBoolean())
			{
				result.SetError(ref state, ValueError.Value);
			}
			else if (value.IsError())
			{
				result.SetError(value.GetErrorValue());
			}
		}
	}

	/// <summary>CONCATENATE(text1, ...): the texts of all arguments one after the other.</summary>
	internal sealed class ConcatenateFunction : ExpressionBase
	{
		/// <summary>The longest text a cell holds.</summary>
		private const int MaxLength = 32767;

		internal ConcatenateFunction(Criteria.CriteriaOperator op, Expression[] arguments)
			: base(op, FunctionFlags.ArrayArgs | FunctionFlags.Deferred, arguments, 336)
		{
		}

		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand result)
		{
			result.Text.SetLength(0);
			state.PushFrame();
			Operand piece = state.GetCurrentFrame();
			for (int i = 0; i < this.epd.Length && !state.HasError(); i++)
			{
				piece.Text.SetLength(0);
				this.epd[i].EvaluateReference(ref state, ref piece.Text);
				result.Text.Append(ref piece.Text);
			}
			state.PopFrame();
			Finish(ref state, result);
		}

		internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, NumericResult result)
		{
			CharBuffer text = new CharBuffer(64);
			for (int i = 0; i < this.epd.Length && !state.HasError(); i++)
			{
				Operand value = state.GetFrames()[index + i];
				value.Resolve(ref state);
				value.ConvertToText(ref state);
				text.Append(ref value.Text);
			}
			result.SetText(ref text);
			Finish(ref state, result);
		}

		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
		{
			state.PushFrame();
			Operand frame = state.GetCurrentFrame();
			this.Evaluate(ref state, frame);
			if (state.HasError())
			{
				state.WriteError(ref sink);
			}
			else
			{
				state.StoreText(ref sink, ref frame.Text);
			}
			state.PopFrame();
		}

		private static void Finish(ref CalculationEngine.EvalState state, NumericResult result)
		{
			if (state.HasError())
			{
				return;
			}
			if (result.Text.Length() > MaxLength)
			{
				result.SetError(ref state, ValueError.Value);
				return;
			}
			result.MarkText();
		}
	}

	/// <summary>
	/// SUBSTITUTE(text, old text, new text, [instance]): the text with old text replaced by new
	/// text, everywhere or only at the given occurrence (1 or more, else #VALUE!).
	/// </summary>
	internal sealed class SubstituteFunction : ExpressionBase
	{
		internal SubstituteFunction(Criteria.CriteriaOperator op, Expression[] arguments)
			: base(op, FunctionFlags.ArrayArgs | FunctionFlags.Deferred, arguments, 120)
		{
		}

		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand result)
		{
			CharBuffer text = new CharBuffer(32);
			CharBuffer oldText = new CharBuffer(16);
			CharBuffer newText = new CharBuffer(16);
			this.epd[0].EvaluateReference(ref state, ref text);
			this.epd[1].EvaluateReference(ref state, ref oldText);
			this.epd[2].EvaluateReference(ref state, ref newText);
			int instance = (this.epd.Length > 3) ? (int)this.epd[3].GetDouble(ref state) : 0;
			if (this.epd.Length > 3 && instance < 1)
			{
				state.SetError(ValueError.Value);
			}
			Compute(ref state, ref text, ref oldText, ref newText, instance, result);
		}

		internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, NumericResult result)
		{
			Operand[] frames = state.GetFrames();
			for (int i = 0; i < 3; i++)
			{
				frames[index + i].Resolve(ref state);
				frames[index + i].ConvertToText(ref state);
			}
			int instance = (this.epd.Length > 3) ? frames[index + 3].ToIntInRange(ref state, 1, int.MaxValue) : 0;
			Compute(ref state, ref frames[index].Text, ref frames[index + 1].Text, ref frames[index + 2].Text, instance, result);
		}

		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
		{
			state.PushFrame();
			Operand frame = state.GetCurrentFrame();
			this.Evaluate(ref state, frame);
			if (state.HasError())
			{
				state.WriteError(ref sink);
			}
			else
			{
				state.StoreText(ref sink, ref frame.Text);
			}
			state.PopFrame();
		}

		/// <summary>instance 0 replaces every occurrence.</summary>
		private static void Compute(ref CalculationEngine.EvalState state, ref CharBuffer text, ref CharBuffer oldText, ref CharBuffer newText, int instance, NumericResult result)
		{
			if (state.HasError())
			{
				result.SetError(state.GetError());
				return;
			}
			string source = text.ToString();
			string find = oldText.ToString();
			if (find.Length == 0)
			{
				result.SetText(source);
				return;
			}
			string replacement = newText.ToString();
			StringBuilder output = new StringBuilder(source.Length);
			int position = 0;
			int occurrence = 0;
			while (true)
			{
				int found = source.IndexOf(find, position, StringComparison.Ordinal);
				if (found < 0)
				{
					break;
				}
				occurrence++;
				output.Append(source, position, found - position);
				output.Append((instance == 0 || occurrence == instance) ? replacement : find);
				position = found + find.Length;
			}
			output.Append(source, position, source.Length - position);
			result.SetText(output.ToString());
		}
	}
}
