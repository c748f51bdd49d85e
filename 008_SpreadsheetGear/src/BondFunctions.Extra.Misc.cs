using System;
using SpreadsheetGear;

internal partial class BondFunctions
{
	/// <summary>
	/// BETADIST(x, alpha, beta, [lower], [upper]) (code 270): the cumulative beta distribution on
	/// lower..upper (0..1 by default); BETAINV(probability, alpha, beta, [lower], [upper]) (code
	/// 272): its inverse. alpha and beta must be above 0, x within the bounds, the bounds apart
	/// and the probability in 0..1 (above 0), else #NUM!.
	/// </summary>
	internal sealed class BetaDistributionFunction : NumericArgumentsFunction
	{
		internal BetaDistributionFunction(Criteria.CriteriaOperator op, Expression[] arguments, int code)
			: base(op, arguments, code, new double[] { 0.0, 0.0, 0.0, 0.0, 1.0 })
		{
		}

		protected override double Compute(ref CalculationEngine.EvalState state, double[] values)
		{
			double x = values[0];
			double alpha = values[1];
			double beta = values[2];
			double lower = values[3];
			double upper = values[4];
			if (alpha > 0.0 && beta > 0.0 && upper > lower)
			{
				if (this.code == 270)
				{
					if (x >= lower && x <= upper)
					{
						return NumericUnaryFunction.Checked(ref state, BetaDistributionMath.RegularizedBeta((x - lower) / (upper - lower), alpha, beta));
					}
				}
				else if (x > 0.0 && x <= 1.0)
				{
					return NumericUnaryFunction.Checked(ref state, lower + BetaDistributionMath.InverseBeta(x, alpha, beta) * (upper - lower));
				}
			}
			state.SetError(ValueError.Num);
			return 0.0;
		}
	}

	/// <summary>
	/// HYPERLINK(link, [text]) (code 359): the text the cell shows, the link itself when no text
	/// is given; the cell takes the link from the formula (IsHyperlink).
	/// </summary>
	internal sealed class HyperlinkFunction : ExpressionBase
	{
		internal HyperlinkFunction(Criteria.CriteriaOperator op, Expression[] arguments)
			: base(op, FunctionFlags.Deferred, arguments, 359)
		{
		}

		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand result)
		{
			this.PrepareOperand(ref state, result);
		}

		internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, NumericResult result)
		{
			Operand shown = state.GetFrames()[index + (this.epd.Length > 1 && !this.epd[1].gld() ? 1 : 0)];
			shown.CopyTo(ref state, result);
			if (result.IsEmpty())
			{
				result.SetNumber(0.0);
			}
		}
	}

	/// <summary>
	/// INFO(type) (code 244): about the environment: "directory" the current folder, "numfile"
	/// the worksheets of the book, "osversion" the system's version, "recalc" Automatic or
	/// Manual, "release" the version of this library, "system" pcdos. "memavail", "memused",
	/// "totmem" and "origin" have nothing to report here (#N/A); another type is #VALUE!.
	/// </summary>
	internal sealed class InfoFunction : UnaryFunction
	{
		internal InfoFunction(Criteria.CriteriaOperator op, Expression argument)
			: base(op, FunctionFlags.Volatile | FunctionFlags.Deferred, argument)
		{
			this.code = 244;
		}

		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand result)
		{
			this.PrepareOperand(ref state, result);
		}

		internal override void EvaluateOperandInto(ref CalculationEngine.EvalState state, Operand operand, NumericResult result)
		{
			CharBuffer text = new CharBuffer(16);
			operand.ToText(ref state, ref text);
			if (state.HasError())
			{
				result.SetError(state.GetError());
				return;
			}
			switch (text.ToString().Trim().ToLowerInvariant())
			{
				case "directory":
				{
					string folder = Environment.CurrentDirectory;
					result.SetText(folder.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()) ? folder : folder + System.IO.Path.DirectorySeparatorChar);
					return;
				}
				case "numfile":
				{
					global::EvaluationContext book = state.GetSheetBook();
					result.SetNumber(book != null ? book.GetSheetCount() : 0);
					return;
				}
				case "osversion":
					result.SetText(Environment.OSVersion.VersionString);
					return;
				case "recalc":
					result.SetText(state.Book != null && state.Book.GetCalculationMode() == Calculation.Manual ? "Manual" : "Automatic");
					return;
				case "release":
				{
					Version version = typeof(BondFunctions).Assembly.GetName().Version;
					result.SetText(version.Major.ToString(System.Globalization.CultureInfo.InvariantCulture) + "." + version.Minor.ToString(System.Globalization.CultureInfo.InvariantCulture));
					return;
				}
				case "system":
					result.SetText("pcdos");
					return;
				case "memavail":
				case "memused":
				case "totmem":
				case "origin":
					result.SetError(ref state, ValueError.NA);
					return;
				default:
					result.SetError(ref state, ValueError.Value);
					return;
			}
		}
	}

	/// <summary>
	/// CELL(type, [reference]) (code 125): about the first cell of the reference (by default the
	/// formula's cell): "address" its absolute address, "col" and "row" its numbers, "contents"
	/// its value, "type" b (blank), l (text) or v (value), "filename" the book's full name with
	/// the sheet ([Book.xlsx]Sheet1), "protect" 1 when the cell is locked. Another type is
	/// #VALUE!, as is a reference argument that is no reference.
	/// </summary>
	internal sealed class CellFunction : ExpressionBase
	{
		internal CellFunction(Criteria.CriteriaOperator op, Expression[] arguments)
			: base(op, FunctionFlags.Volatile | FunctionFlags.Deferred, arguments, 125)
		{
		}

		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand result)
		{
			this.PrepareOperand(ref state, result);
		}

		internal override bool IsArgumentLazy(int index)
		{
			return index == 0;
		}

		internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, NumericResult result)
		{
			Operand[] frames = state.GetFrames();
			CharBuffer text = new CharBuffer(16);
			frames[index].ToText(ref state, ref text);
			if (state.HasError())
			{
				result.SetError(state.GetError());
				return;
			}
			Operand cell = new Operand();
			if (this.epd.Length > 1)
			{
				Operand reference = frames[index + 1];
				if (!reference.IsReference())
				{
					result.SetError(ref state, reference.IsError() ? reference.GetError() : ValueError.Value);
					return;
				}
				cell.SetReference(reference, reference.erw, reference.ers, reference.erw, reference.ers);
			}
			else
			{
				cell.SetReference(state.GetSheet(), state.GetBaseIndex(), state.GetCurrentRow(), state.GetBaseIndex(), state.GetCurrentRow());
			}
			int row = cell.erw;
			int column = cell.ers;
			Worksheet2 sheet = cell.GetSheet() as Worksheet2;
			NumericResult value = new NumericResult();
			switch (text.ToString().Trim().ToLowerInvariant())
			{
				case "address":
					result.SetText("$" + BondFunctions.ColumnLetters(column) + "$" + (row + 1).ToString(System.Globalization.CultureInfo.InvariantCulture));
					return;
				case "col":
					result.SetNumber(column + 1);
					return;
				case "row":
					result.SetNumber(row + 1);
					return;
				case "contents":
					cell.CopyElementTo(ref state, 0, 0, result);
					return;
				case "type":
					cell.CopyElementTo(ref state, 0, 0, value);
					result.SetText(value.IsEmpty() ? "b" : (value.IsText() ? "l" : "v"));
					return;
				case "filename":
				{
					global::EvaluationContext book = state.GetSheetBook();
					if (sheet == null || book == null)
					{
						result.SetError(ref state, ValueError.Value);
						return;
					}
					string fullName = book.FullName ?? string.Empty;
					string folder = System.IO.Path.GetDirectoryName(fullName);
					result.SetText((string.IsNullOrEmpty(folder) ? string.Empty : folder + System.IO.Path.DirectorySeparatorChar) + "[" + System.IO.Path.GetFileName(fullName) + "]" + sheet.Name);
					return;
				}
				case "protect":
				{
					CellRecord format = sheet != null ? sheet.GetCellFormat(row, column) : null;
					result.SetNumber(format == null || format.IsLocked() ? 1.0 : 0.0);
					return;
				}
				default:
					result.SetError(ref state, ValueError.Value);
					return;
			}
		}
	}
}
