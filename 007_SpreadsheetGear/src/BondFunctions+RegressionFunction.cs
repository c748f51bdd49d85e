/*
 * Evaluates a least-squares regression family chosen by code 49 to 52. Codes 50 and 52 predict
 * values at new x points, while 49 and 51 return coefficients and optional statistics. Codes 51
 * and 52 also transform y before the fit and pass the outputs through an inverse step, such as
 * Math.Exp on coefficients. Evaluate and PrepareOperand gather arguments into consecutive frames
 * through CollectArguments, while ApplyOperatorResult reads arguments already on the frame stack.
 * Both paths call ComputeRegression, which writes predictions, a coefficient row or a five-row
 * statistics block into the y operand, and its finally block copies any builder error there.
 */
using System;

using SpreadsheetGear;

internal partial class BondFunctions
{
	internal sealed class LinestFunction : ExpressionBase
	{
		internal LinestFunction(Criteria.CriteriaOperator function, Expression[] arguments, int code)
			: base(function, FunctionFlags.ᜏ, arguments, code)
		{
		}

		internal override void Evaluate(ref CalculationEngine.EvalState builder, Operand result)
		{
			this.CollectArguments(ref builder, result, false);
		}

		internal override void PrepareOperand(ref CalculationEngine.EvalState builder, Operand result)
		{
			this.CollectArguments(ref builder, result, true);
		}

		internal override void ApplyOperatorResult(ref CalculationEngine.EvalState builder)
		{
			if (this.TryBeginAggregate(ref builder, true))
			{
				short functionId = code;
				// Codes 49 and 51 have no new-x argument, so their flags are arguments 3 and 4;
				// the other codes shift them to 4 and 5. A missing constant flag defaults to true
				// and a missing statistics flag to false. builder.HasRecalc() is passed as
				// arrayMode.
				if (functionId == 49 || functionId == 51)
				{
					this.ComputeRegression(ref builder, builder.GetCurrentFrame(), (this.ArgumentCount() >= 2) ? builder.GetFrames()[builder.GetFrameIndex() + 1] : null, null, (this.ArgumentCount() < 3) || builder.GetFrames()[builder.GetFrameIndex() + 2].GetBooleanResult(ref builder, true) != 0, this.ArgumentCount() >= 4 && builder.GetFrames()[builder.GetFrameIndex() + 3].GetLogical(ref builder), builder.HasRecalc());
				}
				else
				{
					this.ComputeRegression(ref builder, builder.GetCurrentFrame(), (this.ArgumentCount() >= 2) ? builder.GetFrames()[builder.GetFrameIndex() + 1] : null, (this.ArgumentCount() >= 3) ? builder.GetFrames()[builder.GetFrameIndex() + 2] : null, (this.ArgumentCount() < 4) || builder.GetFrames()[builder.GetFrameIndex() + 3].GetBooleanResult(ref builder, true) != 0, this.ArgumentCount() >= 5 && builder.GetFrames()[builder.GetFrameIndex() + 4].GetLogical(ref builder), builder.HasRecalc());
				}
			}
		}

		internal override void Attach(CalculationEngine engine)
		{
			this.RegisterChildren(engine, (FunctionFlags)(ushort)16384, epd);
		}

		/// <summary>
		/// Argument i is evaluated into frame first + i, and a frame is pushed before each argument
		/// after the first. knownY is the result operand, which also receives the output.
		/// </summary>
		private void CollectArguments(ref CalculationEngine.EvalState builder, Operand result, bool arrayMode)
		{
			Operand knownY = result;
			Operand knownX = null;
			Operand newX = null;
			bool useConstant = true;
			bool withStats = false;
			int first = builder.GetFrameIndex();
			for (int i = 0; i < this.ArgumentCount(); i++)
			{
				if (i != 0)
				{
					// Every argument after the first pushes a builder frame. The count is popped
					// again with PopFrames after the regression.
					builder.PushFrame();
				}
				// Arguments are prepared rather than evaluated in array mode, or when epd[i].emx()
				// is true for that argument.
				if (arrayMode || epd[i].emx())
				{
					epd[i].PrepareOperand(ref builder, builder.GetFrames()[first + i]);
				}
				else
				{
					epd[i].Evaluate(ref builder, builder.GetFrames()[first + i]);
				}
			}
			if (this.ArgumentCount() >= 2)
			{
				knownX = builder.GetFrames()[first + 1];
				if (this.ArgumentCount() >= 3)
				{
					// For codes 50 and 52 the third argument is new x and the fourth is the
					// constant flag, so withStats stays false. For the other codes the third is
					// the constant flag and the fourth is the statistics flag.
					if (this.IsSecondGroup())
					{
						newX = builder.GetFrames()[first + 2];
						if (this.ArgumentCount() >= 4)
						{
							useConstant = builder.GetFrames()[first + 3].GetBooleanResult(ref builder, true) != 0;
						}
					}
					else
					{
						useConstant = builder.GetFrames()[first + 2].GetBooleanResult(ref builder, true) != 0;
						if (this.ArgumentCount() >= 4)
						{
							withStats = builder.GetFrames()[first + 3].GetLogical(ref builder);
						}
					}
				}
			}
			this.ComputeRegression(ref builder, knownY, knownX, newX, useConstant, withStats, arrayMode);
			// One frame is popped per argument after the first, matching the pushes in the loop.
			// This runs even when ComputeRegression returned early.
			builder.PopFrames(this.ArgumentCount() - 1);
		}

		private void ComputeRegression(ref CalculationEngine.EvalState builder, Operand knownY, Operand knownX, Operand newX, bool useConstant, bool withStats, bool arrayMode)
		{
			// The method returns before the try block, so the finally block does not run on this
			// path.
			if (builder.HasError())
			{
				return;
			}
			builder.ResultBuffer.ᜁ();
			try
			{
				bool logarithmic = this.IsUpperPair();
				bool predict = this.IsSecondGroup();
				int rows = 1;
				int columns = 1;
				bool reshapeY = false;
				bool reshapeX = false;
				knownY.GetSize(ref rows, ref columns);
				// A y with both dimensions above 1, such as 3x4, is marked for gpk. x is marked as
				// well only when its size matches y exactly.
				if (rows > 1 && columns > 1)
				{
					reshapeY = true;
					if (knownX != null)
					{
						int xRows = 1;
						int xColumns = 1;
						knownX.GetSize(ref xRows, ref xColumns);
						if (xRows == rows && xColumns == columns)
						{
							reshapeX = true;
						}
					}
				}
				knownY.ConvertToNumberArray(ref builder);
				if (builder.HasError())
				{
					return;
				}
				RangeShape yShape = knownY.GetNumberArray();
				if (reshapeY)
				{
					yShape.gpk();
				}
				bool transposed = false;
				// If yShape.ᜀ() is still above 1, y is switched with icj and transposed records
				// this. Prediction output is later laid out the same way.
				if (yShape.ᜀ() > 1)
				{
					yShape.icj();
					transposed = true;
				}
				// Missing optional x or new-x arguments are handled the same as arguments that
				// were not supplied.
				if (knownX != null && knownX.IsMissing())
				{
					knownX = null;
				}
				if (newX != null && newX.IsMissing())
				{
					newX = null;
				}
				bool xByRows = false;
				bool singleVariable;
				int constantColumns = 0;
				RangeShape xShape;
				if (knownX != null)
				{
					knownX.ConvertToNumberArray(ref builder);
					if (builder.HasError())
					{
						return;
					}
					xShape = knownX.GetNumberArray();
					if (reshapeX)
					{
						xShape.gpk();
					}
					if (yShape.ᜈ() == 1 && xShape.ᜀ() == 1 && xShape.ᜈ() > 1)
					{
						transposed = true;
					}
					// When transposed, x is switched with icj if xShape.ᜅ() is true. Otherwise
					// xByRows makes later code copy it into design with ᜂ.
					if (transposed)
					{
						if (xShape.ᜅ())
						{
							xShape.icj();
						}
						else
						{
							xByRows = true;
						}
					}
					// singleVariable selects FillResult instead of the general solver. It reads
					// ᜈ() when x is taken by rows and ᜀ() otherwise.
					singleVariable = (xByRows ? xShape.ᜈ() : xShape.ᜀ()) == 1;
				}
				else
				{
					singleVariable = true;
					if (useConstant & withStats)
					{
						constantColumns = 1;
					}
					// With no x supplied, rows is reset from y. The built x has one column, plus a
					// 1.0-filled column when both the constant and statistics are requested, so a
					// 4-row y then gives a 4x2 x.
					xShape = builder.ResultBuffer.ᜀ(rows = yShape.ᜈ(), 1 + constantColumns);
					xShape.ᜀ(0, 0, rows, 1);
					if (xShape.ᜀ() == 2)
					{
						xShape.ᜀ(0, 1, rows, 1, 1.0);
					}
				}
				int designColumns;
				RangeShape design;
				if (!xByRows)
				{
					columns = xShape.ᜀ() - constantColumns;
					// An extra constant column is added only with several variables or statistics.
					// A single-variable fit without statistics relies on the intercept from
					// FillResult.
					if (useConstant && knownX != null && (!singleVariable | withStats))
					{
						constantColumns = 1;
						xShape.ᜀ(1.0);
					}
					rows = xShape.ᜈ();
					designColumns = xShape.ᜀ();
					design = xShape;
					// design is a separate copy only on the solver or statistics path. Otherwise
					// it is the same object as xShape.
					if (!singleVariable | withStats)
					{
						design = builder.ResultBuffer.ᜀ(rows, designColumns);
						design.CopyFrom(xShape);
					}
				}
				else
				{
					rows = xShape.ᜀ();
					designColumns = (columns = xShape.ᜈ());
					// In the by-rows case x is copied across into design, a trailing 1.0 column is
					// added if needed, and the result is copied back into xShape.
					if (useConstant && (!singleVariable | withStats))
					{
						designColumns++;
					}
					design = builder.ResultBuffer.ᜀ(rows, designColumns);
					design.ᜂ(xShape);
					if (designColumns > columns)
					{
						design.ᜀ(0, columns, rows, 1, 1.0);
					}
					xShape.CopyFrom(design);
				}
				RangeShape newXShape = null;
				int resultCount = 0;
				RangeShape yCopy = null;
				if (predict)
				{
					if (newX != null)
					{
						int newRows = 1;
						int newColumns = 1;
						newX.GetSize(ref newRows, ref newColumns);
						if (transposed)
						{
							int swap = newRows;
							newRows = newColumns;
							newColumns = swap;
						}
						// Outside array mode with one variable, only the first new-x element is
						// kept, giving a single result.
						if (!arrayMode && columns == 1)
						{
							newX.GetElement(ref builder, 0, 0, newX);
							newRows = (newColumns = 1);
						}
						// One variable gives one result per new-x column. Several variables give
						// one result and require matching column counts; for example, columns 2
						// with newColumns 3 raises Ref.
						resultCount = ((columns == 1) ? newColumns : 1);
						if (columns != 1 && columns != newColumns)
						{
							builder.SetError(ValueError.Ref);
						}
						else
						{
							newX.ConvertToNumberArray(ref builder);
						}
						if (builder.HasError())
						{
							return;
						}
						newXShape = newX.GetNumberArray();
						if (transposed)
						{
							if (newXShape.ᜅ())
							{
								newXShape.icj();
							}
							else
							{
								RangeShape copy = builder.ResultBuffer.ᜀ(newXShape.ᜀ(), newXShape.ᜈ());
								copy.ᜂ(newXShape);
								newXShape = copy;
							}
						}
					}
					else
					{
						// Without new x, predictions are made at the design rows.
						newXShape = design;
						resultCount = 1;
					}
				}
				else
				{
					transposed = false;
				}
				// x rows must equal y rows, and yShape.ᜀ() must be 1, or the Ref error is raised.
				if (rows != yShape.ᜈ() || yShape.ᜀ() != 1)
				{
					builder.SetError(ValueError.Ref);
					return;
				}
				if (logarithmic)
				{
					yShape.ᜌ();
				}
				// y is copied before the yShape.ᜀ call below, so the statistics use the unchanged
				// values. Predictions then target the design rows.
				if (withStats)
				{
					yCopy = builder.ResultBuffer.ᜀ(rows, 1);
					yCopy.CopyFrom(yShape);
					newXShape = design;
					resultCount = 1;
				}
				// When there are fewer rows than design columns, yShape.ᜀ receives the difference;
				// for example, 2 rows and 3 design columns gives 1.
				if (rows < designColumns)
				{
					yShape.ᜀ(designColumns - rows);
				}
				bool[] dropped = null;
				RangeShape.alt coefficients;
				// FillResult gets 2 slots with a constant and 1 without. The solver fills
				// designColumns slots, may mark columns in dropped, and a failed solve gives the
				// Value error.
				if (singleVariable)
				{
					coefficients = builder.ResultBuffer.ᜃ(useConstant ? 2 : 1);
					FillResult(xShape, yShape, ref coefficients);
				}
				else
				{
					coefficients = builder.ResultBuffer.ᜃ(designColumns);
					if (!RangeShape.alr.ᜀ(design, xShape, yShape, ref coefficients, out dropped, useConstant, builder.ResultBuffer))
					{
						builder.SetError(ValueError.Value);
						return;
					}
				}
				int xColumnCount = xShape.ᜀ();
				// For example, 2 variables plus a constant column gives xColumnCount 3,
				// designColumns 3 and columns 2, so the index is 3 - 1 = 2. With one variable and
				// no constant column the index is 1, which is FillResult's intercept slot.
				int interceptIndex = xColumnCount - (designColumns - columns);
				double intercept = (useConstant ? coefficients.ᜀ(interceptIndex) : 0.0);
				if (newXShape != null)
				{
					// Each dropped column index, highest first, is passed to ᜁ on new x. design is
					// excluded.
					if (dropped != null && (object)newXShape != (object)design)
					{
						int index = dropped.Length;
						while (--index >= 0)
						{
							if (dropped[index])
							{
								newXShape.ᜁ(index);
							}
						}
					}
					if (!transposed)
					{
						yShape.Resize(newXShape.ᜈ(), resultCount);
					}
					else
					{
						yShape.Resize(resultCount, newXShape.ᜈ());
					}
					// Each output cell j is DotProduct over interceptIndex terms of new-x row j
					// with the coefficients, plus the intercept.
					for (int i = 0; i < resultCount; i++)
					{
						RangeShape.alt line;
						if (!transposed)
						{
							yShape.ᜀ(out line, i);
						}
						else
						{
							yShape.ᜁ(out line, i);
						}
						for (int j = 0; j < newXShape.ᜈ(); j++)
						{
							line.ᜀ(j, RangeShape.DotProduct(interceptIndex, newXShape.ᜆ(), newXShape.ᜂ(j, i), newXShape.ᜁ(), coefficients.icq, coefficients.icr, 1) + intercept);
						}
					}
				}
				if (predict)
				{
					if (logarithmic)
					{
						yShape.ᜋ();
					}
					knownY.SetArray(ref builder, yShape);
					return;
				}
				// The coefficients are reversed into ordered, with the intercept at index columns.
				// For 2 variables b0 and b1 this gives [b1, b0, intercept]. A dropped variable
				// gets 0 without using up a coefficient.
				RangeShape.alt ordered = builder.ResultBuffer.ᜃ(columns + 1);
				int position = columns;
				ordered.ᜀ(position, intercept);
				int next = 0;
				for (int k = 0; k < columns; k++)
				{
					ordered.ᜀ(--position, (dropped != null && dropped[k]) ? 0.0 : coefficients.ᜀ(next++));
				}
				if (!withStats)
				{
					yShape.Resize(1, columns + 1);
					for (int l = 0; l <= columns; l++)
					{
						yShape.SetNumber(0, l, this.IsUpperPair() ? Math.Exp(ordered.ᜀ(l)) : ordered.ᜀ(l));
					}
					knownY.SetArray(ref builder, yShape);
					return;
				}
				RangeShape.alt errors = builder.ResultBuffer.ᜃ(xColumnCount);
				RangeShape.alt residuals = yShape.ᜂ(0);
				RangeShape.alr.als stats = new RangeShape.alr.als(rows, xColumnCount, design, yCopy, ref coefficients, ref residuals, ref errors, builder.ResultBuffer, useConstant);
				// Statistics output has 5 rows and columns + 1 columns. Rows 0 and 1 hold the
				// coefficients and errors in reversed order, and rows 2 to 4 hold two stats values
				// each.
				knownY.ᜁ(5, columns + 1);
				ArrayResult output = knownY.ᜐ();
				for (int m = 0; m < 5; m++)
				{
					// column starts at 2, so rows 2 to 4 are filled with NA from the third column
					// on. Rows 0 and 1 leave column just past what they filled.
					int column = 2;
					switch (m)
					{
					case 0:
						for (column = 0; column <= columns; column++)
						{
							output.GetItem(0, column).SetNumber(logarithmic ? Math.Exp(ordered.ᜀ(column)) : ordered.ᜀ(column));
						}
						break;
					case 1:
						position = columns;
						next = 0;
						for (column = 0; column < columns; column++)
						{
							output.GetItem(1, --position).SetNumber((dropped != null && dropped[column]) ? 0.0 : errors.ᜀ(next++));
						}
						// The intercept's error follows the variable errors, at column index
						// columns.
						if (useConstant)
						{
							output.GetItem(1, column++).SetNumber(errors.ᜀ(next));
						}
						break;
					case 2:
						output.GetItem(2, 0).SetNumber(stats.ᜀ);
						output.GetItem(2, 1).SetNumber(stats.ᜁ);
						break;
					case 3:
						output.GetItem(3, 0).SetNumber(stats.ᜂ);
						output.GetItem(3, 1).SetNumber(stats.ᜃ);
						break;
					case 4:
						output.GetItem(4, 0).SetNumber(stats.ᜄ);
						output.GetItem(4, 1).SetNumber(stats.ᜅ);
						break;
					}
					for (; column <= columns; column++)
					{
						output.GetItem(m, column).SetError(ValueError.NA);
					}
				}
			}
			finally
			{
				// This runs on every exit from the try block, early returns included, so an error
				// raised anywhere in the try block ends up on knownY.
				builder.ResultBuffer.ᜀ();
				if (builder.HasError())
				{
					knownY.SetError(builder.GetError());
				}
			}
		}

		private static void FillResult(RangeShape xShape, RangeShape yShape, ref RangeShape.alt result)
		{
			// result.ics is 1 when only one slot was allocated, meaning no constant, so only the
			// slope is stored. Otherwise slot 0 holds the slope and slot 1 the intercept.
			if (result.ics == 1)
			{
				RangeShape.ᜀ(xShape, yShape, out var slope);
				result.ᜀ(0, slope);
				return;
			}
			RangeShape.ᜀ(xShape, yShape, out var slope2, out var intercept);
			result.ᜀ(0, slope2);
			result.ᜀ(1, intercept);
		}

		/// <summary>
		/// Codes 50 and 52 form the new-x prediction group. IsUpperPair, covering codes 51 and 52,
		/// selects the y transform and the Math.Exp on outputs.
		/// </summary>
		private bool IsSecondGroup()
		{
			return code == 50 || code == 52;
		}

		private bool IsFirstGroup()
		{
			return code == 49 || code == 51;
		}

		private bool IsLowerPair()
		{
			return code == 50 || code == 49;
		}

		private bool IsUpperPair()
		{
			return code == 52 || code == 51;
		}
	}
}
