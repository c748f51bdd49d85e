using System;
using SpreadsheetGear;

internal partial class BondFunctions
{
	/// <summary>
	/// The statistics of two paired samples: CORREL (307), COVAR (308), INTERCEPT (311), PEARSON
	/// (312), RSQ (313), STEYX (314) and SLOPE (315). The two ranges need only hold the same
	/// number of cells; pairs where either value is not a number are left out.
	/// </summary>
	internal sealed class vb : BinaryFunction
	{
		internal vb(Criteria.CriteriaOperator op, Expression first, Expression second, int code)
			: base(op, FunctionFlags.ᜈ | FunctionFlags.Deferred, first, second)
		{
			this.code = (short)code;
		}

		internal override bool IsArgumentLazy(int index)
		{
			return false;
		}

		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand result)
		{
			// The first argument is evaluated into result, which the statistic later overwrites;
			// the second gets a frame of its own, popped once the statistic is known.
			this.Left.Evaluate(ref state, result);
			state.PushFrame();
			Operand second = state.GetCurrentFrame();
			this.Right.Evaluate(ref state, second);
			((NumericResult)result).SetNumber(this.Compute(ref state, result, second));
			state.PopFrame();
		}

		internal override void PrepareOperand(ref CalculationEngine.EvalState state, Operand result)
		{
			this.Left.PrepareOperand(ref state, result);
			state.PushFrame();
			Operand second = state.GetCurrentFrame();
			this.Right.PrepareOperand(ref state, second);
			((NumericResult)result).SetNumber(this.Compute(ref state, result, second));
			state.PopFrame();
		}

		internal override void ApplyOperatorResult(ref CalculationEngine.EvalState state)
		{
			if (this.TryBeginAggregate(ref state, true))
			{
				Operand first = state.GetCurrentFrame();
				((NumericResult)first).SetNumber(this.Compute(ref state, first, state.GetFrames()[state.GetFrameIndex() + 1]));
			}
		}

		private double Compute(ref CalculationEngine.EvalState state, Operand first, Operand second)
		{
			if (state.HasError())
			{
				return 0.0;
			}
			PairedSums sums;
			if (!PairedSums.Collect(ref state, first, second, out sums))
			{
				return 0.0;
			}
			// The pairs needed depend on the statistic: one for COVAR, three for STEYX (it divides
			// by count - 2), two for the others. Below that the result is #DIV/0!.
			if (sums.Count <= ((this.code == 308) ? 0 : ((this.code == 314) ? 2 : 1)))
			{
				state.SetError(ValueError.Div0);
				return 0.0;
			}
			double result;
			switch (this.code)
			{
				case 308:
					// Divides by count, not count - 1.
					result = sums.CrossProducts / sums.Count;
					break;
				case 311:
					// The second range is the x side: mean of y less slope times mean of x.
					result = (sums.SquaresSecond <= double.MaxValue) ? (sums.MeanFirst - sums.CrossProducts / sums.SquaresSecond * sums.MeanSecond) : double.NaN;
					break;
				case 313:
					result = Math.Sqrt(sums.SquaresFirst * sums.SquaresSecond);
					if (Math.Abs(result) <= double.MaxValue)
					{
						result = sums.CrossProducts / result;
						result *= result;
					}
					break;
				case 314:
					result = (sums.SquaresSecond <= double.MaxValue) ? Math.Sqrt(1.0 / (sums.Count - 2) * (sums.SquaresFirst - sums.CrossProducts * sums.CrossProducts / sums.SquaresSecond)) : double.NaN;
					break;
				case 315:
					result = (sums.SquaresSecond <= double.MaxValue) ? (sums.CrossProducts / sums.SquaresSecond) : double.NaN;
					break;
				default:
					// CORREL and PEARSON: a zero spread on either side leaves an infinite or NaN
					// quotient, which ends as #NUM!.
					result = Math.Sqrt(sums.SquaresFirst * sums.SquaresSecond);
					if (Math.Abs(result) <= double.MaxValue)
					{
						result = sums.CrossProducts / result;
					}
					break;
			}
			return NumericUnaryFunction.Checked(ref state, result);
		}
	}

	/// <summary>
	/// FORECAST(x, known y, known x): the value at x of the least-squares line through the known
	/// points. Known y {2,4,6} and x {1,2,3} give slope 2 and intercept 0, so x = 4 gives 8.
	/// </summary>
	internal sealed class we : TernaryFunction
	{
		internal we(Criteria.CriteriaOperator op, Expression x, Expression knownY, Expression knownX)
			: base(op, FunctionFlags.ᜈ | FunctionFlags.Deferred, x, knownY, knownX)
		{
			this.code = 309;
		}

		/// <summary>Only x is a single value; the known arrays are taken whole.</summary>
		internal override bool IsArgumentLazy(int index)
		{
			return index == 0;
		}

		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand result)
		{
			this.First.Evaluate(ref state, result);
			state.PushFrame();
			Operand knownY = state.GetCurrentFrame();
			this.Second.Evaluate(ref state, knownY);
			state.PushFrame();
			Operand knownX = state.GetCurrentFrame();
			this.Third.Evaluate(ref state, knownX);
			((NumericResult)result).SetNumber(Compute(ref state, result, knownY, knownX));
			state.PopFrames(2);
		}

		internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, NumericResult result)
		{
			Operand[] frames = state.GetFrames();
			result.SetNumber(Compute(ref state, frames[index], frames[index + 1], frames[index + 2]));
		}

		private static double Compute(ref CalculationEngine.EvalState state, Operand xArgument, Operand knownY, Operand knownX)
		{
			double x = xArgument.ToNumber(ref state);
			if (state.HasError())
			{
				return 0.0;
			}
			PairedSums sums;
			if (!PairedSums.Collect(ref state, knownY, knownX, out sums))
			{
				return 0.0;
			}
			// Fewer than two usable pairs give #DIV/0!; a zero spread of x gives #NUM!.
			if (sums.Count <= 1)
			{
				state.SetError(ValueError.Div0);
				return 0.0;
			}
			double slope = sums.CrossProducts / sums.SquaresSecond;
			double intercept = sums.MeanFirst - slope * sums.MeanSecond;
			return NumericUnaryFunction.Checked(ref state, x * slope + intercept);
		}
	}

	/// <summary>
	/// Means, sums of squared deviations and the sum of cross products of two paired samples.
	/// The samples need the same number of cells; cells of differently shaped ranges pair by
	/// their row-major position, and a pair counts only when both values are numbers.
	/// Deviations are taken from the means found in a first pass, which avoids the cancellation
	/// of raw sums of squares.
	/// </summary>
	internal struct PairedSums
	{
		internal int Count;
		internal double MeanFirst;
		internal double MeanSecond;
		internal double SquaresFirst;
		internal double SquaresSecond;
		internal double CrossProducts;

		/// <summary>False (with #N/A set) when the samples differ in size.</summary>
		internal static bool Collect(ref CalculationEngine.EvalState state, Operand first, Operand second, out PairedSums sums)
		{
			sums = default(PairedSums);
			int firstRows = 1;
			int firstColumns = 1;
			first.GetSize(ref firstRows, ref firstColumns);
			int secondRows = 1;
			int secondColumns = 1;
			second.GetSize(ref secondRows, ref secondColumns);
			if (firstRows * firstColumns != secondRows * secondColumns)
			{
				state.SetError(ValueError.NA);
				return false;
			}
			state.PushFramePair();
			Operand firstCell = state.GetFrames()[state.GetFrameIndex() - 1];
			Operand secondCell = state.GetCurrentFrame();
			double sumFirst = 0.0;
			double sumSecond = 0.0;
			for (int pass = 0; pass < 2; pass++)
			{
				for (int position = 0; position < firstRows * firstColumns; position++)
				{
					first.GetElement(ref state, position / firstColumns, position % firstColumns, firstCell);
					second.GetElement(ref state, position / secondColumns, position % secondColumns, secondCell);
					if (!firstCell.IsNumber() || !secondCell.IsNumber())
					{
						continue;
					}
					if (pass == 0)
					{
						sums.Count++;
						sumFirst += firstCell.GetNumber();
						sumSecond += secondCell.GetNumber();
					}
					else
					{
						double deviationFirst = firstCell.GetNumber() - sums.MeanFirst;
						double deviationSecond = secondCell.GetNumber() - sums.MeanSecond;
						sums.CrossProducts += deviationFirst * deviationSecond;
						sums.SquaresFirst += deviationFirst * deviationFirst;
						sums.SquaresSecond += deviationSecond * deviationSecond;
					}
				}
				if (pass == 0)
				{
					sums.MeanFirst = sumFirst / sums.Count;
					sums.MeanSecond = sumSecond / sums.Count;
				}
			}
			state.PopFramePair();
			return true;
		}
	}

	/// <summary>
	/// LINEST (code 49), TREND (50), LOGEST (51) and GROWTH (52): the least-squares fit of known
	/// y to the columns of known x (1, 2, 3 ... by default), with or without a constant (const,
	/// TRUE by default); LOGEST and GROWTH fit ln(y), so y = b * m1^x1 * ... . LINEST and LOGEST
	/// give the coefficients (last x first, then the constant) and with stats TRUE four more rows:
	/// standard errors, r2 and the error of y, F and the degrees of freedom, the regression and
	/// residual sums of squares (#N/A elsewhere). TREND and GROWTH give the fitted values at new x
	/// (known x by default). Sizes that do not fit together are #REF!, a value that is no number
	/// #VALUE!, a y not above 0 for LOGEST and GROWTH or fewer points than coefficients #NUM!. A
	/// column of x that depends on the others gets a coefficient of 0.
	/// </summary>
	internal sealed class wu : ExpressionBase
	{
		internal wu(Criteria.CriteriaOperator op, Expression[] arguments, int code)
			: base(op, FunctionFlags.Deferred, arguments, code)
		{
		}

		private bool Estimates
		{
			get { return this.code == 49 || this.code == 51; }
		}

		private bool Exponential
		{
			get { return this.code == 51 || this.code == 52; }
		}

		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand result)
		{
			this.PrepareOperand(ref state, result);
		}

		internal override bool IsArgumentLazy(int index)
		{
			return index >= (this.Estimates ? 2 : 3);
		}

		/// <summary>The numbers of an operand by rows; false (with #VALUE!) when one is no number.</summary>
		private static bool ReadMatrix(ref CalculationEngine.EvalState state, Operand operand, out double[,] matrix)
		{
			int rows;
			int columns;
			Operand grid = BondFunctions.ReadGrid(ref state, operand, out rows, out columns);
			matrix = new double[rows, columns];
			NumericResult item = new NumericResult();
			for (int r = 0; r < rows; r++)
			{
				for (int c = 0; c < columns; c++)
				{
					grid.CopyElementTo(ref state, r, c, item);
					if (item.IsError())
					{
						state.SetError(item.GetError());
						return false;
					}
					if (!item.IsNumber())
					{
						state.SetError(ValueError.Value);
						return false;
					}
					matrix[r, c] = item.GetNumber();
				}
			}
			return !state.HasError();
		}

		/// <summary>The observations of x as rows (one a point), laid out along y; null when the sizes differ.</summary>
		private static double[,] Observations(double[,] x, int points, bool byRows)
		{
			int rows = x.GetLength(0);
			int columns = x.GetLength(1);
			if (byRows ? rows != points : columns != points)
			{
				if (rows * columns != points)
				{
					return null;
				}
				// A single row or column of x for a y the other way round.
				double[,] single = new double[points, 1];
				for (int i = 0; i < points; i++)
				{
					single[i, 0] = x[rows == 1 ? 0 : i, rows == 1 ? i : 0];
				}
				return single;
			}
			int variables = byRows ? columns : rows;
			double[,] observations = new double[points, variables];
			for (int i = 0; i < points; i++)
			{
				for (int j = 0; j < variables; j++)
				{
					observations[i, j] = byRows ? x[i, j] : x[j, i];
				}
			}
			return observations;
		}

		internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, NumericResult result)
		{
			Operand[] frames = state.GetFrames();
			int count = this.epd.Length;
			bool constant = true;
			bool stats = false;
			int flagIndex = this.Estimates ? 2 : 3;
			if (count > flagIndex && !this.epd[flagIndex].gld())
			{
				constant = frames[index + flagIndex].GetLogical(ref state);
			}
			if (this.Estimates && count > 3 && !this.epd[3].gld())
			{
				stats = frames[index + 3].GetLogical(ref state);
			}
			double[,] y;
			if (state.HasError() || !wu.ReadMatrix(ref state, frames[index], out y))
			{
				result.SetError(state.GetError());
				return;
			}
			int yRows = y.GetLength(0);
			int yColumns = y.GetLength(1);
			int points = yRows * yColumns;
			bool byRows = yColumns == 1;
			double[] observed = new double[points];
			for (int i = 0; i < points; i++)
			{
				double value = y[byRows ? i : i / yColumns, byRows ? 0 : i % yColumns];
				if (this.Exponential)
				{
					if (value <= 0.0)
					{
						result.SetError(ref state, ValueError.Num);
						return;
					}
					value = Math.Log(value);
				}
				observed[i] = value;
			}
			double[,] known;
			if (count > 1 && !this.epd[1].gld())
			{
				double[,] x;
				if (!wu.ReadMatrix(ref state, frames[index + 1], out x))
				{
					result.SetError(state.GetError());
					return;
				}
				known = wu.Observations(x, points, byRows || yRows != 1);
			}
			else
			{
				known = new double[points, 1];
				for (int i = 0; i < points; i++)
				{
					known[i, 0] = i + 1;
				}
			}
			if (known == null)
			{
				result.SetError(ref state, ValueError.Ref);
				return;
			}
			int variables = known.GetLength(1);
			int parameters = variables + (constant ? 1 : 0);
			if (points < parameters || points == 0)
			{
				result.SetError(ref state, ValueError.Num);
				return;
			}
			// The design: the constant's column of ones first.
			double[,] design = new double[points, parameters];
			for (int i = 0; i < points; i++)
			{
				int column = 0;
				if (constant)
				{
					design[i, column++] = 1.0;
				}
				for (int j = 0; j < variables; j++)
				{
					design[i, column++] = known[i, j];
				}
			}
			double[,] inverse;
			double[] coefficients = wu.Solve(design, observed, out inverse);
			ArrayResult answer;
			if (this.Estimates)
			{
				answer = this.Estimate(design, observed, coefficients, inverse, constant, stats, variables);
			}
			else
			{
				double[,] at = known;
				bool outByRows = byRows;
				int outRows = points;
				int outColumns = 1;
				if (count > 2 && !this.epd[2].gld())
				{
					double[,] x;
					if (!wu.ReadMatrix(ref state, frames[index + 2], out x))
					{
						result.SetError(state.GetError());
						return;
					}
					outRows = x.GetLength(0);
					outColumns = x.GetLength(1);
					outByRows = variables == 1 ? (outColumns == 1 || (outRows != 1 && byRows)) : outColumns == variables;
					int newPoints = variables == 1 ? outRows * outColumns : (outByRows ? outRows : outColumns);
					if ((outByRows ? outColumns : outRows) != variables && variables != 1)
					{
						result.SetError(ref state, ValueError.Ref);
						return;
					}
					at = new double[newPoints, variables];
					for (int i = 0; i < newPoints; i++)
					{
						for (int j = 0; j < variables; j++)
						{
							at[i, j] = variables == 1 ? x[outRows == 1 ? 0 : i % outRows, outRows == 1 ? i : i / outRows] : (outByRows ? x[i, j] : x[j, i]);
						}
					}
					if (variables != 1)
					{
						outRows = outByRows ? newPoints : 1;
						outColumns = outByRows ? 1 : newPoints;
					}
				}
				else if (!byRows)
				{
					outRows = 1;
					outColumns = points;
				}
				answer = new ArrayResult(outRows, outColumns);
				for (int i = 0; i < at.GetLength(0); i++)
				{
					double fitted = constant ? coefficients[0] : 0.0;
					for (int j = 0; j < variables; j++)
					{
						fitted += coefficients[j + (constant ? 1 : 0)] * at[i, j];
					}
					if (this.Exponential)
					{
						fitted = Math.Exp(fitted);
					}
					NumericResult item = (outRows == 1 || outColumns == 1) ? answer.ItemAt(i) : answer.GetItem(i % outRows, i / outRows);
					item.SetNumber(fitted);
				}
			}
			Operand target = result as Operand;
			if (target != null)
			{
				target.SetArray(answer);
				return;
			}
			answer.GetItem(0, 0).CopyValueTo(result);
		}

		/// <summary>
		/// The least-squares coefficients of design against observed (Gauss-Jordan on the normal
		/// equations; a column that depends on earlier ones gets 0) and the inverse of the normal
		/// matrix over the columns kept.
		/// </summary>
		private static double[] Solve(double[,] design, double[] observed, out double[,] inverse)
		{
			int points = design.GetLength(0);
			int parameters = design.GetLength(1);
			double[,] normal = new double[parameters, parameters * 2 + 1];
			for (int a = 0; a < parameters; a++)
			{
				for (int b = 0; b < parameters; b++)
				{
					double sum = 0.0;
					for (int i = 0; i < points; i++)
					{
						sum += design[i, a] * design[i, b];
					}
					normal[a, b] = sum;
				}
				double right = 0.0;
				for (int i = 0; i < points; i++)
				{
					right += design[i, a] * observed[i];
				}
				normal[a, parameters * 2] = right;
				normal[a, parameters + a] = 1.0;
			}
			bool[] kept = new bool[parameters];
			for (int p = 0; p < parameters; p++)
			{
				double scale = 0.0;
				for (int i = 0; i < points; i++)
				{
					scale += design[i, p] * design[i, p];
				}
				// The column is dependent when its remaining pivot is lost in rounding.
				if (Math.Abs(normal[p, p]) <= 1E-13 * Math.Max(scale, 1E-300))
				{
					continue;
				}
				kept[p] = true;
				double pivot = normal[p, p];
				for (int c = 0; c <= parameters * 2; c++)
				{
					normal[p, c] /= pivot;
				}
				for (int r = 0; r < parameters; r++)
				{
					if (r == p || normal[r, p] == 0.0)
					{
						continue;
					}
					double factor = normal[r, p];
					for (int c = 0; c <= parameters * 2; c++)
					{
						normal[r, c] -= factor * normal[p, c];
					}
				}
			}
			double[] coefficients = new double[parameters];
			inverse = new double[parameters, parameters];
			for (int p = 0; p < parameters; p++)
			{
				if (!kept[p])
				{
					continue;
				}
				coefficients[p] = normal[p, parameters * 2];
				for (int q = 0; q < parameters; q++)
				{
					if (kept[q])
					{
						inverse[p, q] = normal[p, parameters + q];
					}
				}
			}
			return coefficients;
		}

		/// <summary>The coefficients (last x first, then the constant) and, with stats, the four rows of statistics.</summary>
		private ArrayResult Estimate(double[,] design, double[] observed, double[] coefficients, double[,] inverse, bool constant, bool stats, int variables)
		{
			int points = observed.Length;
			int columns = variables + 1;
			ArrayResult answer = new ArrayResult(stats ? 5 : 1, columns);
			for (int j = 0; j < variables; j++)
			{
				double coefficient = coefficients[j + (constant ? 1 : 0)];
				answer.GetItem(0, variables - 1 - j).SetNumber(this.Exponential ? Math.Exp(coefficient) : coefficient);
			}
			double intercept = constant ? coefficients[0] : 0.0;
			answer.GetItem(0, variables).SetNumber(this.Exponential ? Math.Exp(intercept) : intercept);
			if (!stats)
			{
				return answer;
			}
			for (int r = 2; r < 5; r++)
			{
				for (int c = 2; c < columns; c++)
				{
					answer.GetItem(r, c).SetError(ValueError.NA);
				}
			}
			int parameters = design.GetLength(1);
			int dependent = 0;
			for (int p = 0; p < parameters; p++)
			{
				if (inverse[p, p] == 0.0 && coefficients[p] == 0.0)
				{
					dependent++;
				}
			}
			double mean = constant ? NumberListFunction.Mean(observed, 0, points) : 0.0;
			double residual = 0.0;
			double total = 0.0;
			for (int i = 0; i < points; i++)
			{
				double fitted = 0.0;
				for (int p = 0; p < parameters; p++)
				{
					fitted += coefficients[p] * design[i, p];
				}
				residual += (observed[i] - fitted) * (observed[i] - fitted);
				total += (observed[i] - mean) * (observed[i] - mean);
			}
			double regression = total - residual;
			int freedom = points - (parameters - dependent);
			double variance = freedom > 0 ? residual / freedom : 0.0;
			for (int j = 0; j < variables; j++)
			{
				int p = j + (constant ? 1 : 0);
				answer.GetItem(1, variables - 1 - j).SetNumber(Math.Sqrt(Math.Max(variance * inverse[p, p], 0.0)));
			}
			if (constant)
			{
				answer.GetItem(1, variables).SetNumber(Math.Sqrt(Math.Max(variance * inverse[0, 0], 0.0)));
			}
			else
			{
				answer.GetItem(1, variables).SetError(ValueError.NA);
			}
			if (total == 0.0)
			{
				answer.GetItem(2, 0).SetError(ValueError.Num);
			}
			else
			{
				answer.GetItem(2, 0).SetNumber(regression / total);
			}
			answer.GetItem(2, 1).SetNumber(Math.Sqrt(variance));
			int regressionFreedom = parameters - dependent - (constant ? 1 : 0);
			if (freedom == 0 || residual == 0.0 || regressionFreedom == 0)
			{
				answer.GetItem(3, 0).SetError(ValueError.Num);
			}
			else
			{
				answer.GetItem(3, 0).SetNumber(regression / regressionFreedom / (residual / freedom));
			}
			answer.GetItem(3, 1).SetNumber(freedom);
			answer.GetItem(4, 0).SetNumber(regression);
			answer.GetItem(4, 1).SetNumber(residual);
			return answer;
		}
	}
}
