/*
 * Fits a regression of known y on known x and returns coefficients, optionally with a block of
 * statistics, or predicted y values. The code in gml picks the variant: 50 and 52 predict from new
 * x, and 51 and 52 run y through yShape.ᜌ() before fitting and send outputs through Math.Exp or
 * yShape.ᜋ(). ComputeRegression shapes x into a design matrix, solves for the coefficients and
 * writes the result back through knownY.
 */
using System;

using SpreadsheetGear;

internal partial class BondFunctions
{
	internal sealed class RegressionFunction : FunctionBase2
	{
		internal RegressionFunction(ArgumentContext.FunctionDef function, ArgumentDescriptor[] arguments, int code)
			: base(function, FunctionFlags.ᜏ, arguments, code)
		{
		}

		internal override void Evaluate(ref FormulaDecoder.ReferenceBuilder builder, ArgumentRange result)
		{
			this.CollectArguments(ref builder, result, false);
		}

		internal override void EvaluateChecked(ref FormulaDecoder.ReferenceBuilder builder, ArgumentRange result)
		{
			this.CollectArguments(ref builder, result, true);
		}

		internal override void Calculate(ref FormulaDecoder.ReferenceBuilder builder)
		{
			if (this.ᜂ(ref builder, true))
			{
				short functionId = gml;
				// For 49 and 51 the third and fourth arguments are the constant and statistics
				// flags; otherwise new x is third and the flags move up one. A missing constant
				// flag means true, a missing statistics flag false.
				if (functionId == 49 || functionId == 51)
				{
					this.ComputeRegression(ref builder, builder.ᜌ(), (this.ᜍ() >= 2) ? builder.ᜧ()[builder.ᜪ() + 1] : null, null, (this.ᜍ() < 3) || builder.ᜧ()[builder.ᜪ() + 2].ᜄ(ref builder, true), this.ᜍ() >= 4 && builder.ᜧ()[builder.ᜪ() + 3].ᜋ(ref builder), builder.hpp());
				}
				else
				{
					this.ComputeRegression(ref builder, builder.ᜌ(), (this.ᜍ() >= 2) ? builder.ᜧ()[builder.ᜪ() + 1] : null, (this.ᜍ() >= 3) ? builder.ᜧ()[builder.ᜪ() + 2] : null, (this.ᜍ() < 4) || builder.ᜧ()[builder.ᜪ() + 3].ᜄ(ref builder, true), this.ᜍ() >= 5 && builder.ᜧ()[builder.ᜪ() + 4].ᜋ(ref builder), builder.hpp());
				}
			}
		}

		internal override void Prepare(FormulaDecoder decoder)
		{
			this.ᜀ(decoder, (FunctionFlags)(ushort)16384, gmk);
		}

		/// <summary>
		/// Evaluates each argument into consecutive slots from builder.ᜪ(), calling hql() before
		/// every one after the first, with ᢴ in array mode and ᢱ otherwise.
		/// </summary>
		private void CollectArguments(ref FormulaDecoder.ReferenceBuilder builder, ArgumentRange result, bool arrayMode)
		{
			ArgumentRange knownY = result;
			ArgumentRange knownX = null;
			ArgumentRange newX = null;
			bool useConstant = true;
			bool withStats = false;
			int first = builder.ᜪ();
			for (int i = 0; i < this.ᜍ(); i++)
			{
				if (i != 0)
				{
					builder.hql();
				}
				if (arrayMode)
				{
					gmk[i].ᢴ(ref builder, builder.ᜧ()[first + i]);
				}
				else
				{
					gmk[i].ᢱ(ref builder, builder.ᜧ()[first + i]);
				}
			}
			if (this.ᜍ() >= 2)
			{
				knownX = builder.ᜧ()[first + 1];
				if (this.ᜍ() >= 3)
				{
					// Only 50 and 52 take new x third; for them the statistics flag stays false.
					if (this.IsSecondGroup())
					{
						newX = builder.ᜧ()[first + 2];
						if (this.ᜍ() >= 4)
						{
							useConstant = builder.ᜧ()[first + 3].ᜄ(ref builder, true);
						}
					}
					else
					{
						useConstant = builder.ᜧ()[first + 2].ᜄ(ref builder, true);
						if (this.ᜍ() >= 4)
						{
							withStats = builder.ᜧ()[first + 3].ᜋ(ref builder);
						}
					}
				}
			}
			this.ComputeRegression(ref builder, knownY, knownX, newX, useConstant, withStats, arrayMode);
			builder.ᜆ(this.ᜍ() - 1);
		}

		private void ComputeRegression(ref FormulaDecoder.ReferenceBuilder builder, ArgumentRange knownY, ArgumentRange knownX, ArgumentRange newX, bool useConstant, bool withStats, bool arrayMode)
		{
			if (builder.hpu())
			{
				return;
			}
			// From here every exit, early returns included, passes through the finally, which
			// pairs builder.hof.ᜀ() with this call and gives knownY builder.hpo() when
			// builder.hpu() is true.
			builder.hof.ᜁ();
			try
			{
				bool logarithmic = this.IsUpperPair();
				bool predict = this.IsSecondGroup();
				int rows = 1;
				int columns = 1;
				knownY.ᜀ(ref rows, ref columns);
				if (rows > 1 && columns > 1)
				{
					knownY.gpk();
					if (knownX != null)
					{
						int xRows = 1;
						int xColumns = 1;
						knownX.ᜀ(ref xRows, ref xColumns);
						if (xRows == rows && xColumns == columns)
						{
							knownX.gpk();
						}
					}
				}
				knownY.ᜍ(ref builder);
				if (builder.hpu())
				{
					return;
				}
				RangeShape yShape = knownY.ᜑ();
				bool transposed = false;
				// A y with more than one column is turned with icj() and the fit marked
				// transposed, which later governs how x, new x and the output are laid out.
				if (yShape.ᜀ() > 1)
				{
					yShape.icj();
					transposed = true;
				}
				if (knownX != null && knownX.ᜨ())
				{
					knownX = null;
				}
				if (newX != null && newX.ᜨ())
				{
					newX = null;
				}
				bool xByRows = false;
				bool singleVariable;
				int constantColumns = 0;
				RangeShape xShape;
				if (knownX != null)
				{
					knownX.ᜍ(ref builder);
					if (builder.hpu())
					{
						return;
					}
					xShape = knownX.ᜑ();
					if (yShape.ᜂ() == 1 && xShape.ᜀ() == 1 && xShape.ᜈ() > 1)
					{
						transposed = true;
					}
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
					singleVariable = (xByRows ? xShape.ᜈ() : xShape.ᜀ()) == 1;
				}
				else
				{
					// Without known x, x is built as rows × 1 from y's row count, with a second
					// column given 1.0 only when both the constant and statistics flags are set.
					singleVariable = true;
					if (useConstant & withStats)
					{
						constantColumns = 1;
					}
					xShape = builder.hof.ᜀ(rows = yShape.ᜈ(), 1 + constantColumns);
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
					// With known x, a fitted constant and several variables or statistics,
					// constantColumns becomes 1 and design is a separate rows × designColumns
					// copy; otherwise design is xShape itself.
					if (useConstant && knownX != null && (!singleVariable | withStats))
					{
						constantColumns = 1;
						xShape.ᜀ(1.0);
					}
					rows = xShape.ᜈ();
					designColumns = xShape.ᜀ();
					design = xShape;
					if (!singleVariable | withStats)
					{
						design = builder.hof.ᜀ(rows, designColumns);
						design.ᜁ(xShape);
					}
				}
				else
				{
					rows = xShape.ᜀ();
					designColumns = (columns = xShape.ᜈ());
					if (useConstant && (!singleVariable | withStats))
					{
						designColumns++;
					}
					design = builder.hof.ᜀ(rows, designColumns);
					design.ᜂ(xShape);
					if (designColumns > columns)
					{
						design.ᜀ(0, columns, rows, 1, 1.0);
					}
					xShape.ᜄ(rows, designColumns);
					xShape.ᜁ(design);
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
						newX.ᜀ(ref newRows, ref newColumns);
						if (transposed)
						{
							global::ᢹ.ᜀ(ref newRows, ref newColumns);
						}
						// Outside array mode a single-variable fit uses only the first cell of new
						// x, giving one prediction.
						if (!arrayMode && columns == 1)
						{
							newX.ᜀ(ref builder, 0, 0, (ResultSink)newX);
							newRows = (newColumns = 1);
						}
						// One variable gives a prediction per new-x column; several variables need
						// as many new-x columns as variables, else ValueError.Ref, e.g. 3
						// variables and 2 columns.
						resultCount = ((columns == 1) ? newColumns : 1);
						if (columns != 1 && columns != newColumns)
						{
							builder.ᜀ(ValueError.Ref);
						}
						else
						{
							newX.ᜍ(ref builder);
						}
						if (builder.hpu())
						{
							return;
						}
						newXShape = newX.ᜑ();
						if (transposed)
						{
							if (newXShape.ᜅ())
							{
								newXShape.icj();
							}
							else
							{
								RangeShape copy = builder.hof.ᜀ(newXShape.ᜀ(), newXShape.ᜈ());
								copy.ᜂ(newXShape);
								newXShape = copy;
							}
						}
					}
					else
					{
						newXShape = design;
						resultCount = 1;
					}
				}
				else
				{
					transposed = false;
				}
				// Known x must have as many rows as y, and y must be one column by now; 5 y values
				// against 4 x rows give ValueError.Ref.
				if (rows != yShape.ᜈ() || yShape.ᜀ() != 1)
				{
					builder.ᜀ(ValueError.Ref);
					return;
				}
				if (logarithmic)
				{
					yShape.ᜌ();
				}
				// yCopy keeps y while fitted values for the design rows are computed into yShape,
				// which the statistics read through yShape.ᜂ(0).
				if (withStats)
				{
					yCopy = builder.hof.ᜀ(rows, 1);
					yCopy.ᜁ(yShape);
					newXShape = design;
					resultCount = 1;
				}
				if (rows < designColumns)
				{
					yShape.ᜀ(designColumns - rows);
				}
				bool[] dropped = null;
				RangeShape.alt coefficients;
				// One variable uses FillResult; otherwise the solver may mark columns in dropped,
				// and a failed solve gives ValueError.Value.
				if (singleVariable)
				{
					coefficients = builder.hof.ᜃ(useConstant ? 2 : 1);
					FillResult(xShape, yShape, ref coefficients);
				}
				else
				{
					coefficients = builder.hof.ᜃ(designColumns);
					if (!RangeShape.alr.ᜀ(design, xShape, yShape, ref coefficients, out dropped, useConstant, builder.hof))
					{
						builder.ᜀ(ValueError.Value);
						return;
					}
				}
				int xColumnCount = xShape.ᜀ();
				// With one variable, no known x and no statistics, xShape has 1 column and
				// designColumns equals columns, so interceptIndex is 1, where FillResult put the
				// intercept.
				int interceptIndex = xColumnCount - (designColumns - columns);
				double intercept = (useConstant ? coefficients.ᜀ(interceptIndex) : 0.0);
				if (newXShape != null)
				{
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
						yShape.ᜄ(newXShape.ᜈ(), resultCount);
					}
					else
					{
						yShape.ᜄ(resultCount, newXShape.ᜈ());
					}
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
							line.ᜀ(j, global::ᢄ.ᜁ(interceptIndex, newXShape.ᜆ(), newXShape.ᜂ(j, i), newXShape.ᜁ(), coefficients.icq, coefficients.icr, 1) + intercept);
						}
					}
				}
				if (predict)
				{
					if (logarithmic)
					{
						yShape.ᜋ();
					}
					knownY.ᜁ(ref builder);
					return;
				}
				// Coefficients go in reverse variable order with the intercept last; dropped
				// variables get 0.0 and use no solver slot, so columns 3, solver values a, b and
				// variable 1 dropped give b, 0, a, intercept.
				RangeShape.alt ordered = builder.hof.ᜃ(columns + 1);
				int position = columns;
				ordered.ᜀ(position, intercept);
				int next = 0;
				for (int k = 0; k < columns; k++)
				{
					ordered.ᜀ(--position, (dropped != null && dropped[k]) ? 0.0 : coefficients.ᜀ(next++));
				}
				if (!withStats)
				{
					// Without statistics the result is one row of columns + 1 values, through
					// Math.Exp for 51 and 52.
					yShape.ᜄ(1, columns + 1);
					for (int l = 0; l <= columns; l++)
					{
						yShape.ᜀ(0, l, this.IsUpperPair() ? Math.Exp(ordered.ᜀ(l)) : ordered.ᜀ(l));
					}
					knownY.ᜁ(ref builder);
					return;
				}
				RangeShape.alt errors = builder.hof.ᜃ(xColumnCount);
				RangeShape.alt residuals = yShape.ᜂ(0);
				RangeShape.alr.als stats = new RangeShape.alr.als(rows, xColumnCount, design, yCopy, ref coefficients, ref residuals, ref errors, builder.hof, useConstant);
				// Statistics fill 5 × (columns + 1) cells: row 0 the ordered coefficients, row 1
				// their errors in the same order, rows 2 to 4 two stats values each.
				ReferenceArray output = knownY.GetReferences(5, columns + 1);
				for (int m = 0; m < 5; m++)
				{
					// Starting column at 2 lets the loop below pad rows 2 to 4 with ValueError.NA
					// after their two cells.
					int column = 2;
					switch (m)
					{
					case 0:
						for (column = 0; column <= columns; column++)
						{
							output.GetItemAt(0, column).ᜂ(logarithmic ? Math.Exp(ordered.ᜀ(column)) : ordered.ᜀ(column));
						}
						break;
					case 1:
						position = columns;
						next = 0;
						for (column = 0; column < columns; column++)
						{
							output.GetItemAt(1, --position).ᜂ((dropped != null && dropped[column]) ? 0.0 : errors.ᜀ(next++));
						}
						if (useConstant)
						{
							output.GetItemAt(1, column++).ᜂ(errors.ᜀ(next));
						}
						break;
					case 2:
						output.GetItemAt(2, 0).ᜂ(stats.ᜀ);
						output.GetItemAt(2, 1).ᜂ(stats.ᜁ);
						break;
					case 3:
						output.GetItemAt(3, 0).ᜂ(stats.ᜂ);
						output.GetItemAt(3, 1).ᜂ(stats.ᜃ);
						break;
					case 4:
						output.GetItemAt(4, 0).ᜂ(stats.ᜄ);
						output.GetItemAt(4, 1).ᜂ(stats.ᜅ);
						break;
					}
					// Pads each row from its first unwritten column; with columns 1 every row is
					// full, except that without a constant row 1 ends in NA.
					for (; column <= columns; column++)
					{
						output.GetItemAt(m, column).ᜃ(ValueError.NA);
					}
				}
			}
			finally
			{
				builder.hof.ᜀ();
				if (builder.hpu())
				{
					knownY.ᜃ(builder.hpo());
				}
			}
		}

		private static void FillResult(RangeShape xShape, RangeShape yShape, ref RangeShape.alt result)
		{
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

		private bool IsSecondGroup()
		{
			return gml == 50 || gml == 52;
		}

		private bool IsFirstGroup()
		{
			return gml == 49 || gml == 51;
		}

		private bool IsLowerPair()
		{
			return gml == 50 || gml == 49;
		}

		private bool IsUpperPair()
		{
			return gml == 52 || gml == 51;
		}
	}
}
