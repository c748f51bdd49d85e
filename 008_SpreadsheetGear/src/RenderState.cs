/*
 * Carries the scratch state of one render: the output and digit buffers, color, padding width, and
 * the positions of fill ('*') and skip ('_') chars recorded while RenderNumeric or RenderLiteral
 * run. Afterwards InsertPadding and RemoveChar change the output at fill positions and shift every
 * recorded position behind them. RenderCell and FlushBreak pass skip positions to Output2.ᜀ with a
 * space, and RenderCell and RenderNumber drive a cell render through NumberFormat2.RenderValue.
 */
using System;
using SpreadsheetGear;

internal partial class NumberFormat2
{
	internal struct RenderState
	{
		private Color color;

		private bool hasColor;

		/// <summary>
		/// Width used for General rendering; SetPadding casts it to a byte.
		/// </summary>
		private byte padding;

		private bool justified;

		private int fillCount;

		/// <summary>
		/// fillChars and fillPositions are parallel arrays, of which the first fillCount entries
		/// are used.
		/// </summary>
		private char[] fillChars;

		private int[] fillPositions;

		private int breakCount;

		private int[] breakPositions;

		internal CharBuffer Output2;

		internal CharBuffer Digits;

		private static int[] EmptyInts = new int[0];

		private static char[] EmptyChars = new char[0];

		internal Color Color()
		{
			return color;
		}

		internal void SetColor(Color value)
		{
			color = value;
		}

		internal int Padding()
		{
			return padding;
		}

		internal void SetPadding(int value)
		{
			padding = (byte)value;
		}

		internal bool IsJustified()
		{
			return justified;
		}

		internal void SetJustified(bool value)
		{
			justified = value;
		}

		internal bool HasColor()
		{
			return hasColor;
		}

		internal void SetHasColor(bool value)
		{
			hasColor = value;
		}

		internal int GetFillCount()
		{
			return fillCount;
		}

		internal int GetBreakCount()
		{
			return breakCount;
		}

		internal CharBuffer Output()
		{
			return Output2;
		}

		internal void SetOutput(CharBuffer value)
		{
			Output2 = value;
		}

		/// <summary>
		/// Reads fillPositions.Length, so Clear must have set the arrays first; a full array is
		/// replaced by one twice as large, starting from 1.
		/// </summary>
		internal void AddFill(int position, char fill)
		{
			if (fillCount == fillPositions.Length)
			{
				int size = Math.Max(1, fillCount * 2);
				int[] positions = new int[size];
				char[] chars = new char[size];
				if (fillCount != 0)
				{
					ArrayCopy.ᜀ(fillPositions, positions, fillCount);
					ArrayCopy.ᜀ(fillChars, chars, fillCount);
				}
				fillPositions = positions;
				fillChars = chars;
			}
			fillPositions[fillCount] = position;
			fillChars[fillCount] = fill;
			fillCount++;
		}

		/// <summary>
		/// Grows like AddFill, for skip positions.
		/// </summary>
		internal void AddBreak(int position)
		{
			if (breakCount == breakPositions.Length)
			{
				int[] positions = new int[Math.Max(1, breakCount * 2)];
				if (breakCount != 0)
				{
					ArrayCopy.ᜀ(breakPositions, positions, breakCount);
				}
				breakPositions = positions;
			}
			breakPositions[breakCount] = position;
			breakCount++;
		}

		/// <summary>
		/// Takes the output, fills and breaks of other; color and padding are not copied.
		/// </summary>
		internal void CopyFrom(ref RenderState other)
		{
			Clear();
			Output2.ᜅ(ref other.Output2);
			for (int i = 0; i < other.fillCount; i++)
			{
				AddFill(other.fillPositions[i], other.fillChars[i]);
			}
			for (int j = 0; j < other.breakCount; j++)
			{
				AddBreak(other.breakPositions[j]);
			}
		}

		/// <summary>
		/// Colors are compared only when both states have one.
		/// </summary>
		internal bool IsSameAs(ref RenderState other)
		{
			if (Output2.ᜆ(ref other.Output2) && hasColor == other.hasColor && (!hasColor || color.Equals(other.Color())) && fillCount == other.fillCount && breakCount == other.breakCount && ArrayEquality.ᜀ(fillChars, other.fillChars, fillCount) && ArrayEquality.ᜀ(fillPositions, other.fillPositions, fillCount) && ArrayEquality.ᜀ(breakPositions, other.breakPositions, breakCount))
			{
				return true;
			}
			return false;
		}

		internal char FillCharAt(int index)
		{
			return fillChars[index];
		}

		internal int FillPosAt(int index)
		{
			return fillPositions[index];
		}

		internal int BreakAt(int index)
		{
			return breakPositions[index];
		}

		/// <summary>
		/// The shared empty arrays are never written into, since a full array is always replaced
		/// first.
		/// </summary>
		internal void Clear()
		{
			Output2 = CharBuffer.ggh;
			Digits = CharBuffer.ggh;
			fillPositions = (breakPositions = EmptyInts);
			fillChars = EmptyChars;
			fillCount = (breakCount = 0);
		}

		/// <summary>
		/// Passes the fill char and count to Output2.ᜀ at that fill's position, with count capped
		/// so the output stays within 65535 chars, shifts that fill, later fills and breaks at or
		/// after it, and moves fillIndex to the next fill, wrapping to 0.
		/// </summary>
		internal void InsertPadding(ref int fillIndex, int count)
		{
			int index = fillIndex;
			int position = fillPositions[index];
			int length = Output2.ᜆ();
			if (length + count > 65535)
			{
				count = 65535 - length;
			}
			Output2.ᜀ(position, fillChars[index], count);
			for (int i = index; i < fillCount; i++)
			{
				fillPositions[i] += count;
			}
			for (int j = 0; j < breakCount; j++)
			{
				if (breakPositions[j] >= position)
				{
					breakPositions[j] += count;
				}
			}
			if (++index == fillCount)
			{
				index = 0;
			}
			fillIndex = index;
		}

		/// <summary>
		/// Steps fillIndex back, wrapping to the last fill, passes the position just before that
		/// fill to Output2.ᜉ, then moves positions down by one.
		/// </summary>
		internal void RemoveChar(ref int fillIndex)
		{
			if (fillIndex-- == 0)
			{
				fillIndex = fillCount - 1;
			}
			int position = fillPositions[fillIndex] - 1;
			Output2.ᜉ(position);
			for (int i = fillIndex; i < fillPositions.Length; i++)
			{
				fillPositions[i]--;
			}
			for (int j = 0; j < breakCount; j++)
			{
				if (breakPositions[j] >= position)
				{
					breakPositions[j]--;
				}
			}
		}

		private RenderOptions BuildOptions(Worksheet2 sheet, bool trailing)
		{
			RenderOptions options = RenderOptions.Base;
			if (trailing)
			{
				options |= RenderOptions.Trailing;
			}
			else
			{
				options |= RenderOptions.Leading;
			}
			if (sheet.dir.Date1904)
			{
				options |= RenderOptions.Date1904;
			}
			return options;
		}

		/// <summary>
		/// Renders the cell's value with padding 10 and reports success. Of several skip positions
		/// all but the last are passed to Output2.ᜀ with a space; the last stays recorded only when
		/// it is the final char of the output. The fnc calls before and after are paired and both
		/// run even when sheet.ᜀ is false.
		/// </summary>
		internal bool RenderCell(Worksheet2 sheet, int row, int column, bool showZero, bool trailing)
		{
			fillCount = (breakCount = 0);
			padding = 0;
			justified = (hasColor = false);
			Output2.ᜅ(0);
			CalculationEngine engine = sheet.djb();
			engine.Context.fnc.ᝀ();
			BondFunctions.NumericResult result = engine.Context.fnc.ᜍ();
			bool rendered = true;
			if (sheet.ᜀ(row, column, result, true))
			{
				RenderOptions options = BuildOptions(sheet, trailing);
				rendered = sheet.bzl(row, column).ᜃ().RenderValue(sheet.dir, result, ref this, options, 10, showZero);
				if (breakCount != 0)
				{
					if (breakCount > 1)
					{
						for (int i = 0; i + 1 < breakCount; i++)
						{
							Output2.ᜀ(breakPositions[i], ' ');
						}
						breakPositions[0] = breakPositions[breakCount - 1];
						breakCount = 1;
					}
					if (breakPositions[0] != Output2.ᜆ() - 1)
					{
						Output2.ᜀ(breakPositions[0], ' ');
						breakCount = 0;
					}
				}
			}
			engine.Context.fnc.frn();
			return rendered;
		}

		/// <summary>
		/// Passes the kept skip position to Output2.ᜀ with a space and forgets it.
		/// </summary>
		internal void FlushBreak()
		{
			if (breakCount != 0)
			{
				Output2.ᜀ(breakPositions[0], ' ');
				breakCount = 0;
			}
		}

		/// <summary>
		/// Only after a justified General render with padding above 1: reads the column's number
		/// again and renders it one narrower, so padding 10 gives width 9; otherwise false.
		/// </summary>
		internal bool RenderNumber(Worksheet2 sheet, int row, int column, bool trailing)
		{
			int width = padding;
			bool isJustified = justified;
			if (isJustified && --width > 0)
			{
				double value = 0.0;
				if (sheet.dix(column).ᜀ(row, ref value, true))
				{
					fillCount = (breakCount = 0);
					hasColor = false;
					Output2.ᜅ(0);
					CalculationEngine engine = sheet.djb();
					engine.Context.fnc.ᝀ();
					BondFunctions.NumericResult result = engine.Context.fnc.ᜍ();
					result.ᜁ(value);
					bool rendered = sheet.bzl(row, column).ᜃ().RenderValue(sheet.dir, result, ref this, BuildOptions(sheet, trailing), width, true);
					engine.Context.fnc.frn();
					return rendered;
				}
			}
			return false;
		}
	}
}
