using System;

using SpreadsheetGear;

internal sealed partial class CalculationEngine : CalcBase
{
	/// <summary>
	/// What the functions ask of the evaluation state: the frame stack, the pending error, the
	/// array mode, results written into cells, and checked arithmetic (a result that is not a
	/// number, or an argument outside a function's domain, is #NUM!).
	/// </summary>
	internal partial struct EvalState
	{
		/// <summary>A sine or tangent of a larger argument is #NUM! (the precision is gone).</summary>
		private const double TrigonometryLimit = 134217728.0;

		#region frames and errors
		internal BondFunctions.Operand[] Operands()
		{
			return this.GetFrames();
		}

		/// <summary>The index of the top frame.</summary>
		internal int ᜫ()
		{
			return this.GetFrameIndex();
		}

		internal void ᜆ(int count)
		{
			this.PopFrames(count);
		}

		internal ValueError fqu()
		{
			return this.errorValue;
		}

		internal bool frb()
		{
			return this.HasNoError();
		}

		/// <summary>The pending error into the cell.</summary>
		internal void WriteError(ref Worksheet2.ValueSink sink)
		{
			this.ᜃ(ref sink);
		}

		internal void WriteErrorTo(ref Worksheet2.ValueSink sink)
		{
			this.ᜃ(ref sink);
		}
		#endregion

		#region operations waiting for their operands
		/// <summary>An operation waits for its operands (see Expression.ApplyOperatorResult).</summary>
		internal void PushNode(BondFunctions.Expression node)
		{
			if (this.operandStack == null || this.operandCount == this.operandStack.Length)
			{
				Array.Resize<BondFunctions.Expression>(ref this.operandStack, Math.Max(8, this.operandCount * 2));
			}
			this.operandStack[this.operandCount++] = node;
		}

		/// <summary>The waiting operation on top has its operands and is done.</summary>
		internal void FinishOperation()
		{
			if (this.operandCount > 0)
			{
				this.operandStack[--this.operandCount] = null;
			}
			this.OperationCount++;
		}

		internal void PrepareResultSlot()
		{
			this.FinishOperation();
		}

		/// <summary>While formula tokens are written: relative references go out as relative (N) tokens, as a shared formula has them.</summary>
		internal bool UseRelativeTokens
		{
			get { return this.HasPendingToken; }
		}

		/// <summary>A reference that does not fit the file's grid is written as #REF! (an area's room kept).</summary>
		internal void WriteRefError()
		{
			this.PreviousToken.WriteByte((int)BondFunctions.Criteria.CriteriaOperator.AreaErr);
			for (int i = 0; i < 4; i++)
			{
				this.PreviousToken.WriteWord(0);
			}
		}

		/// <summary>The same for an area of a 3-D reference: the sheet part stays in the token.</summary>
		internal void WriteAreaError(BondFunctions.AreaReference area)
		{
			this.PreviousToken.WriteByte((int)BondFunctions.Criteria.CriteriaOperator.AreaErr3d);
			this.PreviousToken.WriteRef(area);
			for (int i = 0; i < 4; i++)
			{
				this.PreviousToken.WriteWord(0);
			}
		}
		#endregion

		#region array mode: an array formula spreads functions over the cells of references
		internal bool fqv()
		{
			return this.hasRecalc;
		}

		internal bool ᝁ()
		{
			return this.hasRecalc;
		}

		/// <summary>Turns array mode on and returns what it was (for RestoreArrayMode).</summary>
		internal bool EnterArrayMode()
		{
			bool previous = this.hasRecalc;
			this.hasRecalc = true;
			return previous;
		}

		internal void RestoreArrayMode(bool previous)
		{
			this.hasRecalc = previous;
		}

		internal void SetArrayMode(bool value)
		{
			this.hasRecalc = value;
		}

		internal void ᜇ(bool previous)
		{
			this.hasRecalc = previous;
		}
		#endregion

		#region results written into cells
		internal void StoreValue(ref Worksheet2.ValueSink sink, ValueError error)
		{
			sink.SetError(this.Book, error);
		}

		internal void StoreValue(ref Worksheet2.ValueSink sink, bool value)
		{
			sink.SetKind(this.Book, Worksheet2.CalcResult.Kind3);
			sink.SetBoolean(value);
		}

		internal void StoreValue(ref Worksheet2.ValueSink sink, ref CharBuffer text)
		{
			this.ᜀ(ref sink, ref text);
		}

		internal void StoreText(ref Worksheet2.ValueSink sink, ref CharBuffer text)
		{
			this.ᜀ(ref sink, ref text);
		}
		#endregion

		#region checked arithmetic
		internal double CheckNumber(double value)
		{
			return this.ᜇ(value);
		}

		internal double CheckResult(double value)
		{
			return this.ᜇ(value);
		}

		/// <summary>The whole part of value as an int; outside the int range #NUM!.</summary>
		internal int ToInteger(double value)
		{
			if (double.IsNaN(value) || value >= 2147483648.0 || value <= -2147483649.0)
			{
				this.SetError(ValueError.Num);
				return 0;
			}
			return (int)value;
		}

		internal int ᜋ(double value)
		{
			return this.ToInteger(value);
		}

		internal int TruncateToInt(double value)
		{
			return this.ToInteger(value);
		}

		/// <summary>The whole part of value, which must lie in minimum..maximum, else #VALUE!.</summary>
		internal int ToIntegerInRange(double value, int minimum, int maximum)
		{
			if (double.IsNaN(value) || value < minimum || value >= maximum + 1.0)
			{
				this.SetError(ValueError.Value);
				return minimum;
			}
			return (int)value;
		}

		/// <summary>The whole part of value, which must lie in minimum..maximum, else #NUM!.</summary>
		internal double TruncateInRange(double value, double minimum, double maximum)
		{
			if (double.IsNaN(value) || value < minimum || value > maximum)
			{
				this.SetError(ValueError.Num);
				return 0.0;
			}
			return Math.Truncate(value);
		}

		/// <summary>value rounded to digits decimals, halves away from zero.</summary>
		internal double Round(double value, double digits)
		{
			return this.Round(value, digits, DoubleMath.RoundingMode.Nearest);
		}

		/// <summary>value rounded to digits decimals (negative digits round to tens, hundreds...): to the nearest, up or down (away from or towards zero).</summary>
		internal double Round(double value, double digits, DoubleMath.RoundingMode mode)
		{
			int places = (int)Math.Truncate(Math.Max(-308.0, Math.Min(308.0, digits)));
			double scale = Math.Pow(10.0, Math.Abs(places));
			double scaled = places >= 0 ? value * scale : value / scale;
			if (double.IsInfinity(scaled))
			{
				return value;
			}
			double magnitude = Math.Abs(scaled);
			double whole;
			switch (mode)
			{
				case DoubleMath.RoundingMode.Up:
					whole = Math.Ceiling(magnitude - 1E-9 * Math.Max(1.0, magnitude));
					break;
				case DoubleMath.RoundingMode.Down:
					whole = Math.Floor(magnitude + 1E-9 * Math.Max(1.0, magnitude));
					break;
				default:
					whole = Math.Floor(magnitude + 0.5 + 1E-9 * Math.Max(1.0, magnitude));
					break;
			}
			whole = Math.Sign(scaled) * whole;
			return this.ᜇ(places >= 0 ? whole / scale : whole * scale);
		}

		internal double SafeLn(double value)
		{
			if (value <= 0.0)
			{
				this.SetError(ValueError.Num);
				return 0.0;
			}
			return Math.Log(value);
		}

		internal double SafeLog10(double value)
		{
			if (value <= 0.0)
			{
				this.SetError(ValueError.Num);
				return 0.0;
			}
			return Math.Log10(value);
		}

		/// <summary>The logarithm of value to base; a base of 1 is #DIV/0!.</summary>
		internal double SafeLog(double value, double logBase)
		{
			if (value <= 0.0 || logBase <= 0.0)
			{
				this.SetError(ValueError.Num);
				return 0.0;
			}
			if (logBase == 1.0)
			{
				this.SetError(ValueError.Div0);
				return 0.0;
			}
			return this.ᜇ(Math.Log(value) / Math.Log(logBase));
		}

		/// <summary>The remainder with the sign of divisor; a zero divisor is #DIV/0!.</summary>
		internal double SafeMod(double value, double divisor)
		{
			if (divisor == 0.0)
			{
				this.SetError(ValueError.Div0);
				return 0.0;
			}
			return this.ᜇ(value - divisor * Math.Floor(value / divisor));
		}

		internal double Sign(double value)
		{
			return Math.Sign(value);
		}

		internal double Sine(double value)
		{
			if (Math.Abs(value) >= TrigonometryLimit)
			{
				this.SetError(ValueError.Num);
				return 0.0;
			}
			return Math.Sin(value);
		}

		internal double Tan(double value)
		{
			if (Math.Abs(value) >= TrigonometryLimit)
			{
				this.SetError(ValueError.Num);
				return 0.0;
			}
			return Math.Tan(value);
		}

		internal double Tanh(double value)
		{
			return Math.Tanh(value);
		}

		internal double HyperbolicSine(double value)
		{
			return this.ᜇ(Math.Sinh(value));
		}

		/// <summary>ln Γ(value) for value &gt; 0 (Lanczos), else #NUM!.</summary>
		internal double LogGamma(double value)
		{
			if (value <= 0.0 || double.IsNaN(value))
			{
				this.SetError(ValueError.Num);
				return 0.0;
			}
			double[] coefficients = { 76.18009172947146, -86.50532032941677, 24.01409824083091, -1.231739572450155, 0.1208650973866179E-2, -0.5395239384953E-5 };
			double y = value;
			double tmp = value + 5.5;
			tmp -= (value + 0.5) * Math.Log(tmp);
			double series = 1.000000000190015;
			for (int i = 0; i < coefficients.Length; i++)
			{
				series += coefficients[i] / ++y;
			}
			return -tmp + Math.Log(2.5066282746310005 * series / value);
		}
		#endregion
	}
}
