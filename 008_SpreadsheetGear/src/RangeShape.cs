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
	}
}
