using System;

/// <summary>
/// A matrix of numbers, rows x columns, stored column by column in a double array from an offset
/// (the element of row r and column c is at offset + c * rows + r). The matrix functions work on
/// these: MDETERM and MINVERSE through the LU decomposition, MMULT through the product. The
/// evaluation keeps a Buffer of them to rent and give back.
/// </summary>
internal sealed class RangeShape
{
	private double[] values;
	private int offset;
	private int rows;
	private int columns;

	internal RangeShape() : this(1, 1)
	{
	}

	internal RangeShape(int rows, int columns)
	{
		this.values = new double[Math.Max(rows * columns, 1)];
		this.rows = rows;
		this.columns = columns;
	}

	/// <summary>Rows.</summary>
	internal int ᜈ()
	{
		return this.rows;
	}

	/// <summary>Columns.</summary>
	internal int ᜀ()
	{
		return this.columns;
	}

	internal int RowCount()
	{
		return this.rows;
	}

	internal int ColumnCount()
	{
		return this.columns;
	}

	/// <summary>The storage array.</summary>
	internal double[] ᜆ()
	{
		return this.values;
	}

	/// <summary>Index of the first element in the storage array.</summary>
	internal int ᜇ()
	{
		return this.offset;
	}

	/// <summary>Distance between the first elements of two neighbouring columns.</summary>
	internal int ᜁ()
	{
		return this.rows;
	}

	internal double GetNumber(int row, int column)
	{
		return this.values[this.offset + column * this.rows + row];
	}

	internal void SetNumber(int row, int column, double value)
	{
		this.values[this.offset + column * this.rows + row] = value;
	}

	internal void SetBlank(int row, int column, double value)
	{
		this.SetNumber(row, column, value);
	}

	/// <summary>The matrix as a two-dimensional array, row first.</summary>
	internal double[,] ToValues()
	{
		double[,] result = new double[this.rows, this.columns];
		for (int c = 0; c < this.columns; c++)
		{
			for (int r = 0; r < this.rows; r++)
			{
				result[r, c] = this.GetNumber(r, c);
			}
		}
		return result;
	}

	/// <summary>New size; the contents are undefined afterwards.</summary>
	internal void Resize(int rows, int columns)
	{
		int size = Math.Max(rows * columns, 1);
		if (this.values.Length - this.offset < size)
		{
			this.values = new double[size];
			this.offset = 0;
		}
		this.rows = rows;
		this.columns = columns;
	}

	internal void CopyFrom(RangeShape source)
	{
		this.Resize(source.rows, source.columns);
		for (int c = 0; c < this.columns; c++)
		{
			for (int r = 0; r < this.rows; r++)
			{
				this.SetNumber(r, c, source.GetNumber(r, c));
			}
		}
	}

	/// <summary>This matrix takes the numbers of source from row firstRow and column firstColumn to lastRow and lastColumn.</summary>
	internal void CopyFrom(RangeShape source, int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
		for (int c = 0; c <= lastColumn - firstColumn; c++)
		{
			for (int r = 0; r <= lastRow - firstRow; r++)
			{
				this.SetNumber(r, c, source.GetNumber(firstRow + r, firstColumn + c));
			}
		}
	}

	/// <summary>The matrix keeps only rows x columns numbers from its row and column on.</summary>
	internal void Crop(int row, int column, int rows, int columns)
	{
		RangeShape part = new RangeShape(rows, columns);
		part.CopyFrom(this, row, column, row + rows - 1, column + columns - 1);
		this.values = part.values;
		this.offset = 0;
		this.rows = rows;
		this.columns = columns;
	}

	internal double SumValues()
	{
		double sum = 0.0;
		for (int c = 0; c < this.columns; c++)
		{
			for (int r = 0; r < this.rows; r++)
			{
				sum += this.GetNumber(r, c);
			}
		}
		return sum;
	}

	internal int CountValues()
	{
		return this.rows * this.columns;
	}

	/// <summary>
	/// True: the matrix can be transposed where it is (icj). Every RangeShape owns its storage.
	/// </summary>
	internal bool ᜅ()
	{
		return true;
	}

	/// <summary>Transposes the matrix where it is: rows and columns change places.</summary>
	internal void icj()
	{
		double[] transposed = new double[Math.Max(this.rows * this.columns, 1)];
		for (int c = 0; c < this.columns; c++)
		{
			for (int r = 0; r < this.rows; r++)
			{
				transposed[r * this.columns + c] = this.GetNumber(r, c);
			}
		}
		this.values = transposed;
		this.offset = 0;
		int swap = this.rows;
		this.rows = this.columns;
		this.columns = swap;
	}

	/// <summary>This matrix becomes source transposed (this must be source's columns x rows).</summary>
	internal void ᜂ(RangeShape source)
	{
		for (int c = 0; c < source.columns; c++)
		{
			for (int r = 0; r < source.rows; r++)
			{
				this.SetNumber(c, r, source.GetNumber(r, c));
			}
		}
	}

	/// <summary>
	/// This matrix becomes the product of the matrix whose transpose is leftTransposed with
	/// right: element (i, j) is the sum over k of leftTransposed(k, i) * right(k, j).
	/// </summary>
	internal void ᜁ(RangeShape leftTransposed, RangeShape right)
	{
		int inner = right.rows;
		for (int i = 0; i < this.rows; i++)
		{
			for (int j = 0; j < this.columns; j++)
			{
				double sum = 0.0;
				for (int k = 0; k < inner; k++)
				{
					sum += leftTransposed.GetNumber(k, i) * right.GetNumber(k, j);
				}
				this.SetNumber(i, j, sum);
			}
		}
	}

	/// <summary>
	/// LU decomposition of a square matrix in place, with partial pivoting: afterwards the upper
	/// triangle holds U and the part below the diagonal holds L (whose diagonal is 1). The row
	/// exchanges are recorded in cursor when one is given, and sign is -1 for an odd number of
	/// exchanges, else 1. A singular matrix leaves a zero on the diagonal.
	/// </summary>
	internal void ᜀ(AreaCursor cursor, out int sign)
	{
		int n = this.rows;
		sign = 1;
		if (cursor != null)
		{
			for (int i = 0; i < n; i++)
			{
				cursor.Pivots[i] = i;
			}
		}
		for (int k = 0; k < n; k++)
		{
			int pivot = k;
			double largest = Math.Abs(this.GetNumber(k, k));
			for (int i = k + 1; i < n; i++)
			{
				double candidate = Math.Abs(this.GetNumber(i, k));
				if (candidate > largest)
				{
					largest = candidate;
					pivot = i;
				}
			}
			if (pivot != k)
			{
				for (int j = 0; j < n; j++)
				{
					double swap = this.GetNumber(k, j);
					this.SetNumber(k, j, this.GetNumber(pivot, j));
					this.SetNumber(pivot, j, swap);
				}
				if (cursor != null)
				{
					int index = cursor.Pivots[k];
					cursor.Pivots[k] = cursor.Pivots[pivot];
					cursor.Pivots[pivot] = index;
				}
				sign = -sign;
			}
			double diagonal = this.GetNumber(k, k);
			if (diagonal == 0.0)
			{
				continue;
			}
			for (int i = k + 1; i < n; i++)
			{
				double factor = this.GetNumber(i, k) / diagonal;
				this.SetNumber(i, k, factor);
				for (int j = k + 1; j < n; j++)
				{
					this.SetNumber(i, j, this.GetNumber(i, j) - factor * this.GetNumber(k, j));
				}
			}
		}
	}

	/// <summary>The determinant after the decomposition: the product of the diagonal times sign.</summary>
	internal double ᜅ(int sign)
	{
		double determinant = sign;
		for (int i = 0; i < this.rows; i++)
		{
			determinant *= this.GetNumber(i, i);
		}
		return determinant;
	}

	/// <summary>
	/// The inverse from the decomposition and its row exchanges, into inverse (n x n). A singular
	/// matrix gives infinities or NaN, which the caller's checked store turns into #NUM!.
	/// </summary>
	internal void Invert(AreaCursor cursor, RangeShape inverse)
	{
		int n = this.rows;
		double[] column = new double[n];
		for (int j = 0; j < n; j++)
		{
			for (int i = 0; i < n; i++)
			{
				column[i] = cursor.Pivots[i] == j ? 1.0 : 0.0;
			}
			for (int i = 0; i < n; i++)
			{
				double sum = column[i];
				for (int k = 0; k < i; k++)
				{
					sum -= this.GetNumber(i, k) * column[k];
				}
				column[i] = sum;
			}
			for (int i = n - 1; i >= 0; i--)
			{
				double sum = column[i];
				for (int k = i + 1; k < n; k++)
				{
					sum -= this.GetNumber(i, k) * column[k];
				}
				column[i] = sum / this.GetNumber(i, i);
			}
			for (int i = 0; i < n; i++)
			{
				inverse.SetNumber(i, j, column[i]);
			}
		}
	}

	// ---- for the regression functions (LINEST, LOGEST, TREND, GROWTH) ----

	/// <summary>Index in the storage array (ᜆ) of the element of row and column.</summary>
	internal int ᜂ(int row, int column)
	{
		return this.offset + column * this.rows + row;
	}

	/// <summary>The block of rowCount x columnCount from row and column counts 1, 2, 3 ... down each column.</summary>
	internal void ᜀ(int row, int column, int rowCount, int columnCount)
	{
		double next = 1.0;
		for (int c = column; c < column + columnCount; c++)
		{
			for (int r = row; r < row + rowCount; r++)
			{
				this.SetNumber(r, c, next++);
			}
		}
	}

	/// <summary>The block of rowCount x columnCount from row and column takes value.</summary>
	internal void ᜀ(int row, int column, int rowCount, int columnCount, double value)
	{
		for (int c = column; c < column + columnCount; c++)
		{
			for (int r = row; r < row + rowCount; r++)
			{
				this.SetNumber(r, c, value);
			}
		}
	}

	/// <summary>A column of value is added after the last one.</summary>
	internal void ᜀ(double value)
	{
		if (this.values.Length - this.offset < this.rows * (this.columns + 1))
		{
			double[] grown = new double[this.rows * (this.columns + 1)];
			Array.Copy(this.values, this.offset, grown, 0, this.rows * this.columns);
			this.values = grown;
			this.offset = 0;
		}
		this.columns++;
		this.ᜀ(0, this.columns - 1, this.rows, 1, value);
	}

	/// <summary>count rows of 0 are added after the last one.</summary>
	internal void ᜀ(int count)
	{
		RangeShape grown = new RangeShape(this.rows + count, this.columns);
		for (int c = 0; c < this.columns; c++)
		{
			for (int r = 0; r < this.rows; r++)
			{
				grown.SetNumber(r, c, this.GetNumber(r, c));
			}
		}
		this.values = grown.values;
		this.offset = 0;
		this.rows += count;
	}

	/// <summary>The column is taken out; the columns after it move one to the left.</summary>
	internal void ᜁ(int column)
	{
		for (int c = column; c < this.columns - 1; c++)
		{
			for (int r = 0; r < this.rows; r++)
			{
				this.SetNumber(r, c, this.GetNumber(r, c + 1));
			}
		}
		this.columns--;
	}

	/// <summary>The numbers become one column, read row by row.</summary>
	internal void gpk()
	{
		double[] column = new double[Math.Max(this.rows * this.columns, 1)];
		for (int r = 0; r < this.rows; r++)
		{
			for (int c = 0; c < this.columns; c++)
			{
				column[r * this.columns + c] = this.GetNumber(r, c);
			}
		}
		this.values = column;
		this.offset = 0;
		this.rows *= this.columns;
		this.columns = 1;
	}

	/// <summary>Every number becomes its natural logarithm (NaN for one not above 0).</summary>
	internal void ᜌ()
	{
		for (int i = 0; i < this.rows * this.columns; i++)
		{
			this.values[this.offset + i] = Math.Log(this.values[this.offset + i]);
		}
	}

	/// <summary>Every number becomes e to its power.</summary>
	internal void ᜋ()
	{
		for (int i = 0; i < this.rows * this.columns; i++)
		{
			this.values[this.offset + i] = Math.Exp(this.values[this.offset + i]);
		}
	}

	/// <summary>The column as a vector.</summary>
	internal alt ᜂ(int column)
	{
		return new alt(this.values, this.ᜂ(0, column), this.rows, 1);
	}

	/// <summary>The column as a vector.</summary>
	internal void ᜀ(out alt vector, int column)
	{
		vector = this.ᜂ(column);
	}

	/// <summary>The row as a vector.</summary>
	internal void ᜁ(out alt vector, int row)
	{
		vector = new alt(this.values, this.ᜂ(row, 0), this.columns, this.rows);
	}

	/// <summary>The slope of the line through the origin fitted to the first columns of x and y.</summary>
	internal static void ᜀ(RangeShape x, RangeShape y, out double slope)
	{
		double products = 0.0;
		double squares = 0.0;
		for (int r = 0; r < x.rows; r++)
		{
			products += x.GetNumber(r, 0) * y.GetNumber(r, 0);
			squares += x.GetNumber(r, 0) * x.GetNumber(r, 0);
		}
		// An x of zeros does not take part: its slope is 0.
		slope = squares == 0.0 ? 0.0 : products / squares;
	}

	/// <summary>The slope and intercept of the line fitted to the first columns of x and y.</summary>
	internal static void ᜀ(RangeShape x, RangeShape y, out double slope, out double intercept)
	{
		double meanX = 0.0;
		double meanY = 0.0;
		for (int r = 0; r < x.rows; r++)
		{
			meanX += x.GetNumber(r, 0);
			meanY += y.GetNumber(r, 0);
		}
		meanX /= x.rows;
		meanY /= x.rows;
		double products = 0.0;
		double squares = 0.0;
		for (int r = 0; r < x.rows; r++)
		{
			double deviation = x.GetNumber(r, 0) - meanX;
			products += deviation * (y.GetNumber(r, 0) - meanY);
			squares += deviation * deviation;
		}
		// An x that does not change does not take part: its slope is 0.
		slope = squares == 0.0 ? 0.0 : products / squares;
		intercept = meanY - slope * meanX;
	}

	/// <summary>The sum of count products of first (from firstStart, firstStep apart) and second.</summary>
	internal static double DotProduct(int count, double[] first, int firstStart, int firstStep, double[] second, int secondStart, int secondStep)
	{
		double sum = 0.0;
		for (int i = 0; i < count; i++)
		{
			sum += first[firstStart + i * firstStep] * second[secondStart + i * secondStep];
		}
		return sum;
	}

	/// <summary>A vector: ics numbers of the array icq from icr, a step apart (a column or row of a matrix).</summary>
	internal struct alt
	{
		internal double[] icq;
		internal int icr;
		internal int ics;
		private readonly int step;

		internal alt(double[] values, int start, int count, int step)
		{
			this.icq = values;
			this.icr = start;
			this.ics = count;
			this.step = step;
		}

		internal double ᜀ(int index)
		{
			return this.icq[this.icr + index * this.step];
		}

		internal void ᜀ(int index, double value)
		{
			this.icq[this.icr + index * this.step] = value;
		}
	}

	/// <summary>The least-squares fit of several columns, and its statistics.</summary>
	internal static class alr
	{
		/// <summary>
		/// Fits y (its first design rows) by the columns of design. The columns are taken in turn,
		/// the constant's (the last) first when useConstant; one that depends on those taken before
		/// it is dropped: dropped marks it (null when none is), it leaves design and work, and
		/// coefficients gets the others' coefficients in their order. work holds design's numbers
		/// and is used up. False when a number is not finite.
		/// </summary>
		internal static bool ᜀ(RangeShape design, RangeShape work, RangeShape y, ref alt coefficients, out bool[] dropped, bool useConstant, Buffer buffer)
		{
			dropped = null;
			int rows = design.rows;
			int columns = design.columns;
			for (int c = 0; c < columns; c++)
			{
				for (int r = 0; r < rows; r++)
				{
					if (!DoubleMath.IsValid(ref work.values[work.ᜂ(r, c)]) || !DoubleMath.IsValid(ref y.values[y.ᜂ(r, 0)]))
					{
						return false;
					}
				}
			}
			// Gram-Schmidt: each column taken is made orthogonal to those before it and of length
			// 1; triangle holds the products (row: the place a column was taken in).
			double[] triangle = new double[columns * columns];
			int[] taken = new int[columns];
			bool[] kept = new bool[columns];
			int count = 0;
			for (int i = 0; i < columns; i++)
			{
				int column = useConstant ? (i + columns - 1) % columns : i;
				double before = DotProduct(rows, work.values, work.ᜂ(0, column), 1, work.values, work.ᜂ(0, column), 1);
				for (int t = 0; t < count; t++)
				{
					double product = DotProduct(rows, work.values, work.ᜂ(0, taken[t]), 1, work.values, work.ᜂ(0, column), 1);
					triangle[t * columns + column] = product;
					for (int r = 0; r < rows; r++)
					{
						work.values[work.ᜂ(r, column)] -= product * work.GetNumber(r, taken[t]);
					}
				}
				double after = DotProduct(rows, work.values, work.ᜂ(0, column), 1, work.values, work.ᜂ(0, column), 1);
				// The column depends on the others when what is left of it is lost in rounding.
				if (!(after > 1E-13 * before))
				{
					continue;
				}
				double length = Math.Sqrt(after);
				triangle[count * columns + column] = length;
				for (int r = 0; r < rows; r++)
				{
					work.values[work.ᜂ(r, column)] /= length;
				}
				kept[column] = true;
				taken[count++] = column;
			}
			double[] solution = new double[columns];
			for (int t = count - 1; t >= 0; t--)
			{
				double sum = DotProduct(rows, work.values, work.ᜂ(0, taken[t]), 1, y.values, y.ᜂ(0, 0), 1);
				for (int s = t + 1; s < count; s++)
				{
					sum -= triangle[t * columns + taken[s]] * solution[taken[s]];
				}
				solution[taken[t]] = sum / triangle[t * columns + taken[t]];
			}
			int next = 0;
			for (int c = columns - 1; c >= 0; c--)
			{
				if (!kept[c])
				{
					if (dropped == null)
					{
						dropped = new bool[useConstant ? columns - 1 : columns];
					}
					dropped[c] = true;
					design.ᜁ(c);
					work.ᜁ(c);
				}
			}
			for (int c = 0; c < columns; c++)
			{
				if (kept[c])
				{
					coefficients.ᜀ(next++, solution[c]);
				}
			}
			return true;
		}

		/// <summary>
		/// The statistics of a fit of y by the columns of design: r2 (ᜀ), the standard error of y
		/// (ᜁ), F (ᜂ), the degrees of freedom (ᜃ) and the regression and residual sums of squares
		/// (ᜄ, ᜅ); errors gets the standard error of each coefficient. fitted holds the fitted
		/// values on entry and the residuals after.
		/// </summary>
		internal struct als
		{
			internal double ᜀ;
			internal double ᜁ;
			internal double ᜂ;
			internal double ᜃ;
			internal double ᜄ;
			internal double ᜅ;

			internal als(int rows, int columns, RangeShape design, RangeShape y, ref alt coefficients, ref alt fitted, ref alt errors, Buffer buffer, bool useConstant)
			{
				double mean = 0.0;
				if (useConstant)
				{
					for (int r = 0; r < rows; r++)
					{
						mean += y.GetNumber(r, 0);
					}
					mean /= rows;
				}
				double residual = 0.0;
				double total = 0.0;
				for (int r = 0; r < rows; r++)
				{
					double difference = y.GetNumber(r, 0) - fitted.ᜀ(r);
					fitted.ᜀ(r, difference);
					residual += difference * difference;
					total += (y.GetNumber(r, 0) - mean) * (y.GetNumber(r, 0) - mean);
				}
				this.ᜅ = residual;
				this.ᜄ = total - residual;
				this.ᜃ = rows - columns;
				this.ᜀ = this.ᜄ / total;
				// With no degrees of freedom the fit is exact: the errors are 0.
				this.ᜁ = Math.Sqrt(this.ᜃ > 0.0 ? residual / this.ᜃ : 0.0);
				this.ᜂ = this.ᜄ / (columns - (useConstant ? 1 : 0)) / (residual / this.ᜃ);
				// The variance of each coefficient is the variance of y times the diagonal of the
				// inverse of design' design.
				RangeShape normal = buffer.ᜀ(columns, columns);
				normal.ᜁ(design, design);
				AreaCursor cursor = buffer.RentCursor(columns);
				int sign;
				normal.ᜀ(cursor, out sign);
				RangeShape inverse = buffer.ᜀ(columns, columns);
				normal.Invert(cursor, inverse);
				buffer.Release(cursor);
				for (int c = 0; c < columns; c++)
				{
					errors.ᜀ(c, this.ᜁ * Math.Sqrt(inverse.GetNumber(c, c)));
				}
			}
		}
	}

	/// <summary>The row exchanges of a decomposition: row i of the result came from row Pivots[i].</summary>
	internal sealed class AreaCursor
	{
		internal int[] Pivots;

		internal AreaCursor(int size)
		{
			this.Pivots = new int[size];
		}
	}

	/// <summary>
	/// Matrices and pivot lists an evaluation rents for the matrix functions and gives back, so
	/// repeated calculations reuse their storage.
	/// </summary>
	internal sealed class Buffer
	{
		private readonly System.Collections.Generic.List<RangeShape> shapes = new System.Collections.Generic.List<RangeShape>();
		private readonly System.Collections.Generic.List<AreaCursor> cursors = new System.Collections.Generic.List<AreaCursor>();

		internal RangeShape RentArray(int rows, int columns)
		{
			int last = this.shapes.Count - 1;
			if (last >= 0)
			{
				RangeShape shape = this.shapes[last];
				this.shapes.RemoveAt(last);
				shape.Resize(rows, columns);
				return shape;
			}
			return new RangeShape(rows, columns);
		}

		internal AreaCursor RentCursor(int size)
		{
			for (int i = this.cursors.Count - 1; i >= 0; i--)
			{
				if (this.cursors[i].Pivots.Length >= size)
				{
					AreaCursor cursor = this.cursors[i];
					this.cursors.RemoveAt(i);
					return cursor;
				}
			}
			return new AreaCursor(size);
		}

		internal void Release(RangeShape shape)
		{
			this.shapes.Add(shape);
		}

		internal void Release(AreaCursor cursor)
		{
			this.cursors.Add(cursor);
		}

		private readonly System.Collections.Generic.List<RangeShape> rented = new System.Collections.Generic.List<RangeShape>();
		private readonly System.Collections.Generic.List<int> scopes = new System.Collections.Generic.List<int>();

		/// <summary>A scope begins: what ᜀ(rows, columns) and ᜃ rent from now on goes back at ᜀ().</summary>
		internal void ᜁ()
		{
			this.scopes.Add(this.rented.Count);
		}

		/// <summary>The scope ends: the matrices rented in it go back.</summary>
		internal void ᜀ()
		{
			int start = this.scopes[this.scopes.Count - 1];
			this.scopes.RemoveAt(this.scopes.Count - 1);
			for (int i = this.rented.Count - 1; i >= start; i--)
			{
				this.Release(this.rented[i]);
				this.rented.RemoveAt(i);
			}
		}

		/// <summary>A matrix of rows x columns for the scope (its numbers are not cleared).</summary>
		internal RangeShape ᜀ(int rows, int columns)
		{
			RangeShape shape = this.RentArray(rows, columns);
			this.rented.Add(shape);
			return shape;
		}

		/// <summary>A vector of count zeros for the scope.</summary>
		internal alt ᜃ(int count)
		{
			RangeShape shape = this.ᜀ(count, 1);
			shape.ᜀ(0, 0, count, 1, 0.0);
			return shape.ᜂ(0);
		}
	}
}
