using System;
using System.Globalization;
using SpreadsheetGear;

internal partial class BondFunctions
{
	/// <summary>
	/// A complex number of the engineering functions (COMPLEX, IMSUM, IMSIN ...): real and
	/// imaginary part and which suffix the text used, 1 for "i", 2 for "j". The arithmetic in
	/// BondFunctions.ComplexNumbers.cs merges the suffixes of its operands; text written from a
	/// value whose operands used both is #VALUE!.
	/// </summary>
	internal partial struct OperandValue
	{
		internal double real;
		internal double imaginary;
		internal int flags;

		internal OperandValue(double real, double imaginary, int flags)
		{
			this.real = real;
			this.imaginary = imaginary;
			this.flags = flags;
		}

		/// <summary>The real part (IMREAL).</summary>
		internal double ᜀ()
		{
			return this.real;
		}

		/// <summary>The imaginary part (IMAGINARY).</summary>
		internal double ᜁ()
		{
			return this.imaginary;
		}

		/// <summary>The absolute value (IMABS).</summary>
		internal double ᜂ()
		{
			return OperandValue.Hypotenuse(this.real, this.imaginary);
		}

		/// <summary>The argument, the angle in radians (IMARGUMENT); #DIV/0! for 0.</summary>
		internal double ᜃ()
		{
			return Math.Atan2(this.imaginary, this.real);
		}

		private static double Hypotenuse(double x, double y)
		{
			x = Math.Abs(x);
			y = Math.Abs(y);
			if (x < y)
			{
				double swap = x;
				x = y;
				y = swap;
			}
			if (x == 0.0)
			{
				return 0.0;
			}
			double ratio = y / x;
			return x * Math.Sqrt(1.0 + ratio * ratio);
		}

		internal static OperandValue ᜀ(OperandValue left, OperandValue right)
		{
			return OperandValue.Subtract(left, right);
		}

		internal static OperandValue ᜁ(OperandValue left, OperandValue right)
		{
			return OperandValue.Add(left, right);
		}

		internal static OperandValue ᜂ(OperandValue left, OperandValue right)
		{
			return OperandValue.Multiply(left, right);
		}

		/// <summary>IMCONJUGATE: this becomes value with the imaginary part negated.</summary>
		internal void ᜀ(OperandValue value)
		{
			this = new OperandValue(value.real, -value.imaginary, value.flags);
		}

		/// <summary>IMCOS: cos(a + bi) = cos a cosh b - i sin a sinh b.</summary>
		internal void ᜁ(OperandValue value)
		{
			this = new OperandValue(Math.Cos(value.real) * Math.Cosh(value.imaginary), -Math.Sin(value.real) * Math.Sinh(value.imaginary), value.flags);
		}

		/// <summary>IMEXP: exp(a + bi) = e^a (cos b + i sin b).</summary>
		internal void ᜂ(OperandValue value)
		{
			double scale = Math.Exp(value.real);
			this = new OperandValue(scale * Math.Cos(value.imaginary), scale * Math.Sin(value.imaginary), value.flags);
		}

		/// <summary>IMLN: ln|z| + i arg z.</summary>
		internal void ᜃ(OperandValue value)
		{
			this = new OperandValue(Math.Log(value.ᜂ()), value.ᜃ(), value.flags);
		}

		/// <summary>IMLOG10: ln z / ln 10.</summary>
		internal void ᜄ(OperandValue value)
		{
			OperandValue ln = default(OperandValue);
			ln.ᜃ(value);
			this = new OperandValue(ln.real / Math.Log(10.0), ln.imaginary / Math.Log(10.0), value.flags);
		}

		/// <summary>IMLOG2: ln z / ln 2.</summary>
		internal void ᜅ(OperandValue value)
		{
			OperandValue ln = default(OperandValue);
			ln.ᜃ(value);
			this = new OperandValue(ln.real / Math.Log(2.0), ln.imaginary / Math.Log(2.0), value.flags);
		}

		/// <summary>IMSIN: sin(a + bi) = sin a cosh b + i cos a sinh b.</summary>
		internal void ᜆ(OperandValue value)
		{
			this = new OperandValue(Math.Sin(value.real) * Math.Cosh(value.imaginary), Math.Cos(value.real) * Math.Sinh(value.imaginary), value.flags);
		}

		/// <summary>IMSQRT: the root with the argument halved, |z|^(1/2) (cos(t/2) + i sin(t/2)).</summary>
		internal void ᜇ(OperandValue value)
		{
			double modulus = Math.Sqrt(value.ᜂ());
			double angle = value.ᜃ() / 2.0;
			this = new OperandValue(modulus * Math.Cos(angle), modulus * Math.Sin(angle), value.flags);
		}

		/// <summary>IMPOWER: z^n = |z|^n (cos(n t) + i sin(n t)); 0 to a power is 0.</summary>
		internal void ᜀ(OperandValue value, double exponent)
		{
			double modulus = value.ᜂ();
			if (modulus == 0.0)
			{
				this = new OperandValue(0.0, 0.0, value.flags);
				return;
			}
			double scale = Math.Pow(modulus, exponent);
			double angle = value.ᜃ() * exponent;
			this = new OperandValue(scale * Math.Cos(angle), scale * Math.Sin(angle), value.flags);
		}

		/// <summary>Reads the complex number argument evaluates to (see Parse).</summary>
		internal void ᜀ(ref CalculationEngine.EvalState state, Expression argument)
		{
			state.PushFrame();
			Operand operand = state.GetCurrentFrame();
			argument.Evaluate(ref state, operand);
			this.ᜀ(ref state, operand);
			state.PopFrame();
		}

		/// <summary>
		/// Reads the complex number an operand holds: a number is a real number, text is parsed
		/// ("3+4i", "-2.5j", "i"), empty is 0. Text that is no complex number is #NUM!; an error
		/// is passed on, any other value is #VALUE!.
		/// </summary>
		internal void ᜀ(ref CalculationEngine.EvalState state, Operand operand)
		{
			this = default(OperandValue);
			operand.ᜑ(ref state);
			switch (operand.esm())
			{
				case RangeState.Number:
					this.real = operand.els;
					return;
				case RangeState.Empty:
					return;
				case RangeState.Text:
					if (!OperandValue.TryParse(operand.elt.ToString(), out this))
					{
						state.SetError(ValueError.Num);
					}
					return;
				case RangeState.Error:
					state.SetError(operand.GetError());
					return;
				default:
					state.SetError(ValueError.Value);
					return;
			}
		}

		internal static bool TryParse(string text, out OperandValue value)
		{
			value = default(OperandValue);
			text = text.Trim();
			if (text.Length == 0)
			{
				return true;
			}
			char last = text[text.Length - 1];
			if (last != 'i' && last != 'j')
			{
				double realOnly;
				if (!double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out realOnly))
				{
					return false;
				}
				value.real = realOnly;
				return true;
			}
			value.flags = last == 'i' ? 1 : 2;
			string body = text.Substring(0, text.Length - 1);
			// The imaginary part starts at the last sign that is not part of an exponent.
			int split = -1;
			for (int k = body.Length - 1; k >= 0; k--)
			{
				char c = body[k];
				if ((c == '+' || c == '-') && !(k > 0 && (body[k - 1] == 'e' || body[k - 1] == 'E')))
				{
					split = k;
					break;
				}
			}
			string realText = split > 0 ? body.Substring(0, split) : string.Empty;
			string imaginaryText = split >= 0 ? body.Substring(split) : body;
			if (split > 0 && !double.TryParse(realText, NumberStyles.Float, CultureInfo.InvariantCulture, out value.real))
			{
				return false;
			}
			if (imaginaryText.Length == 0 || imaginaryText == "+")
			{
				value.imaginary = 1.0;
			}
			else if (imaginaryText == "-")
			{
				value.imaginary = -1.0;
			}
			else if (!double.TryParse(imaginaryText, NumberStyles.Float, CultureInfo.InvariantCulture, out value.imaginary))
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Writes the number as COMPLEX does: "3+4i", "-i", "2.5", "0"; parts to 15 significant
		/// digits. Infinite or NaN parts are #NUM!, mixed suffixes #VALUE!.
		/// </summary>
		internal void ᜀ(ref CalculationEngine.EvalState state, ref CharBuffer text)
		{
			if (state.HasError())
			{
				return;
			}
			if (this.flags == 3)
			{
				state.SetError(ValueError.Value);
				return;
			}
			if (double.IsNaN(this.real) || double.IsInfinity(this.real) || double.IsNaN(this.imaginary) || double.IsInfinity(this.imaginary))
			{
				state.SetError(ValueError.Num);
				return;
			}
			text.Append(OperandValue.Format(this.real, this.imaginary, this.flags == 2 ? 'j' : 'i'));
		}

		internal static string Format(double real, double imaginary, char suffix)
		{
			real = OperandValue.Round15(real);
			imaginary = OperandValue.Round15(imaginary);
			if (imaginary == 0.0)
			{
				return real.ToString("R", CultureInfo.InvariantCulture);
			}
			string result = real != 0.0 ? real.ToString("R", CultureInfo.InvariantCulture) : string.Empty;
			if (imaginary == 1.0)
			{
				result += (result.Length != 0 ? "+" : string.Empty) + suffix;
			}
			else if (imaginary == -1.0)
			{
				result += "-" + suffix;
			}
			else
			{
				string part = imaginary.ToString("R", CultureInfo.InvariantCulture);
				result += (result.Length != 0 && imaginary > 0.0 ? "+" : string.Empty) + part + suffix;
			}
			return result;
		}

		private static double Round15(double value)
		{
			DoubleMath.ᜂ(ref value);
			return value;
		}
	}
}
