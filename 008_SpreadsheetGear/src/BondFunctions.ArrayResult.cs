using System;
using SpreadsheetGear;

internal partial class BondFunctions
{
	/// <summary>
	/// An array of formula values, rows x columns: the value of an array constant ({1,2;3,4}), of
	/// a range read for a calculation, or of an array result. Each element is a NumericResult of
	/// its own. The first commit's part of the class (its storage, column by column, and the
	/// element access) is in 007 BondFunctions.Operand.Storage.cs; this part holds what it lacks.
	/// </summary>
	internal sealed partial class ArrayResult
	{
		internal ArrayResult(int rows, int columns)
		{
			this.Items = new NumericResult[0];
			this.Resize(columns, rows);
		}

		internal int RowCount()
		{
			return this.rows;
		}

		internal int ColumnCount()
		{
			return this.columns;
		}

		internal int Count()
		{
			return this.rows * this.columns;
		}

		/// <summary>Set for the constant of a formula, which nothing may change (Flags).</summary>
		internal bool IsFixed()
		{
			return this.Flags != 0;
		}

		internal void SetFixed(bool value)
		{
			this.Flags = (byte)(value ? 1 : 0);
		}

		/// <summary>
		/// Changes the size to columns x rows. Elements keep their row and column where both still
		/// exist; new elements are empty.
		/// </summary>
		internal void Resize(int columns, int rows)
		{
			columns = Math.Max(columns, 1);
			rows = Math.Max(rows, 1);
			if (columns == this.columns && rows == this.rows)
			{
				return;
			}
			NumericResult[] resized = new NumericResult[rows * columns];
			for (int c = 0; c < columns; c++)
			{
				for (int r = 0; r < rows; r++)
				{
					NumericResult item = r < this.rows && c < this.columns ? this.GetItem(r, c) : null;
					resized[c * rows + r] = item ?? new NumericResult(true);
				}
			}
			this.Items = resized;
			this.rows = rows;
			this.columns = (ushort)columns;
		}

		/// <summary>The size as the first commit's part asks for it: rows, then columns.</summary>
		internal void SetSize(int rows, int columns)
		{
			this.Resize(columns, rows);
		}

		internal NumericResult GetCell(int column, int row)
		{
			return this.GetItem(row, column);
		}

		/// <summary>Copies the values of source into the same rows and columns here.</summary>
		internal void CopyFrom(ArrayResult source)
		{
			int rowCount = Math.Min(this.rows, source.rows);
			int columnCount = Math.Min(this.columns, source.columns);
			for (int r = 0; r < rowCount; r++)
			{
				for (int c = 0; c < columnCount; c++)
				{
					source.GetItem(r, c).CopyValueTo(this.GetItem(r, c));
				}
			}
		}

		/// <summary>This array takes rows x columns values of source from its row and column on.</summary>
		internal void CopyFrom(ArrayResult source, int row, int column, int rows, int columns)
		{
			for (int r = 0; r < rows; r++)
			{
				for (int c = 0; c < columns; c++)
				{
					source.GetItem(row + r, column + c).CopyValueTo(this.GetItem(r, c));
				}
			}
		}

		/// <summary>The array keeps only rows x columns values from its row and column on.</summary>
		internal void Crop(int row, int column, int rows, int columns)
		{
			ArrayResult part = new ArrayResult(rows, columns);
			part.CopyFrom(this, row, column, rows, columns);
			this.Items = part.Items;
			this.rows = part.rows;
			this.columns = part.columns;
		}

		/// <summary>This array becomes source transposed (this must be source's columns x rows).</summary>
		internal void Assign(ArrayResult source)
		{
			for (int r = 0; r < source.rows; r++)
			{
				for (int c = 0; c < source.columns; c++)
				{
					source.GetItem(r, c).CopyValueTo(this.GetItem(c, r));
				}
			}
		}

		/// <summary>The values of the array for the function whose arguments are being folded (as an operand holding it).</summary>
		internal void Push(ref CalculationEngine.EvalState state)
		{
			Operand operand = new Operand();
			operand.AssignArray(this);
			operand.PushValue(ref state);
		}

		internal void Store(ref CalculationEngine.EvalState state)
		{
			for (int i = 0; i < this.Items.Length; i++)
			{
				if (this.Items[i].IsNumber())
				{
					state.RangeState.PushNumber(this.Items[i].els);
				}
			}
		}

		/// <summary>
		/// Writes element (row, column) as formula text: text in quotes with quotes doubled,
		/// numbers, TRUE/FALSE and error names as the formula's language writes them.
		/// </summary>
		internal void AppendItem(ref CalculationEngine.EvalState state, int row, int column, ref CharBuffer text)
		{
			NumericResult item = this.GetItem(row, column);
			CodeMap map = state.GetFormulaContext();
			if (item.IsText())
			{
				string value = item.elt.ToString();
				text.Append('"');
				text.Append(value.Replace("\"", "\"\""));
				text.Append('"');
				return;
			}
			if (item.IsNumber())
			{
				text.AppendNumber(item.els, 15, map);
				return;
			}
			if (item.IsBoolean())
			{
				text.Append(map.BooleanText(item.GetBoolean()));
				return;
			}
			if (item.IsError())
			{
				text.Append(map.ErrorText(item.GetError()));
			}
		}

		/// <summary>
		/// Writes element (row, column) as an array-constant item of the file format: a type byte
		/// (0 empty, 1 number, 2 text, 4 truth value, 16 error) and its data, eight bytes or the
		/// text.
		/// </summary>
		internal void WriteItem(int row, int column, ref Criteria.FormulaWriter writer)
		{
			NumericResult item = this.GetItem(row, column);
			if (item.IsNumber())
			{
				writer.WriteByte(1);
				writer.WriteDouble(ref item.els);
				return;
			}
			if (item.IsText())
			{
				writer.WriteByte(2);
				writer.WriteString(ref item.elt, false);
				return;
			}
			int code = 0;
			int value = 0;
			if (item.IsBoolean())
			{
				code = 4;
				value = item.GetBoolean() ? 1 : 0;
			}
			else if (item.IsError())
			{
				code = 16;
				value = ArrayResult.ErrorCode(item.GetError());
			}
			writer.WriteByte(code);
			writer.WriteByte(value);
			for (int i = 0; i < 7; i++)
			{
				writer.WriteByte(0);
			}
		}

		/// <summary>
		/// Reads element (row, column) as WriteItem writes it: a type byte (0 empty, 1 number, 2
		/// text of 16-bit length, 4 truth value, 16 error) and its data, eight bytes or the text.
		/// </summary>
		internal void ᜀ(int row, int column, RecordWriter reader)
		{
			NumericResult item = this.GetItem(row, column);
			int type = reader.ReadByte();
			switch (type)
			{
				case 1:
					item.SetNumber(reader.ReadDoubleValue());
					return;
				case 2:
				{
					CharBuffer text = new CharBuffer();
					reader.ᜀ(ref text);
					item.SetText(ref text);
					return;
				}
				case 4:
					item.SetBoolean(reader.ReadByte() != 0);
					reader.Skip(7);
					return;
				case 16:
					item.SetError(ArrayResult.FromErrorCode(reader.ReadByte()));
					reader.Skip(7);
					return;
				default:
					item.SetEmpty();
					reader.Skip(8);
					return;
			}
		}

		/// <summary>The error value of a file-format error code (ErrorCode); an unknown code is #N/A.</summary>
		internal static ValueError FromErrorCode(int code)
		{
			switch (code)
			{
				case 0:
					return ValueError.Null;
				case 7:
					return ValueError.Div0;
				case 15:
					return ValueError.Value;
				case 23:
					return ValueError.Ref;
				case 29:
					return ValueError.Name;
				case 36:
					return ValueError.Num;
				default:
					return ValueError.NA;
			}
		}

		/// <summary>The file format's code of an error value (#NULL! 0, #DIV/0! 7 ... #N/A 42).</summary>
		internal static int ErrorCode(ValueError error)
		{
			switch (error)
			{
				case ValueError.Null:
					return 0;
				case ValueError.Div0:
					return 7;
				case ValueError.Value:
					return 15;
				case ValueError.Ref:
					return 23;
				case ValueError.Name:
					return 29;
				case ValueError.Num:
					return 36;
				default:
					return 42;
			}
		}
	}
}
