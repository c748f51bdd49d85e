/*
 * Defines the value objects that the cell API hands out for a worksheet, plus the storage records
 * behind them. ErrorValue, BooleanValue, NumberValue and TextValue answer the IValue members from
 * a constant or a stored field. FormulaValue rereads its cell's ValueSink on every property
 * access, so it reflects the latest calculation. TextSegment is a reference-counted entry that
 * keeps a string inside a ValueRecorder's shared byte array, using one byte per char when compact
 * and two little-endian bytes otherwise. It decodes that text into 1-based CharBuffer storage for
 * comparisons, conversions and hashing. ValueSink holds a formula cell's result and block index,
 * and CellAddress with its AddressLookup keys cells by row and column.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using SpreadsheetGear;
using SpreadsheetGear.Advanced.Cells;

internal partial class Worksheet2 : WorksheetBase, SpreadsheetGear.IWorksheet, SpreadsheetGear.ISheet, SpreadsheetGear.IPrintable, SpreadsheetGear.Advanced.Cells.IValues, IWorksheetExtras, SpreadsheetGear.ITab, IEqualityKey<Worksheet2>
{
	/// <summary>
	/// Immutable error value. The constructor is private and only the static constructor calls it,
	/// so the seven instances made there are the only ones and callers can compare them by
	/// reference.
	/// </summary>
	internal sealed class ErrorValue : IValue
	{
		/// <summary>
		/// Indexed by the integer of a ValueError. Slot 0 stays null and slots 1 to 7 hold the
		/// shared instances.
		/// </summary>
		internal static readonly ErrorValue[] ErrorInstances = new ErrorValue[8];

		internal static readonly ErrorValue NullError;

		internal static readonly ErrorValue DivZeroError;

		internal static readonly ErrorValue InvalidValueError;

		internal static readonly ErrorValue RefError;

		internal static readonly ErrorValue NameError;

		internal static readonly ErrorValue NumError;

		internal static readonly ErrorValue NaError;

		private ValueError error;

		ValueError IValue.Error
		{
			get
			{
				return error;
			}
		}

		string IValue.Formula
		{
			get
			{
				return null;
			}
		}

		bool IValue.HasFormula
		{
			get
			{
				return false;
			}
		}

		bool IValue.Logical
		{
			get
			{
				return false;
			}
		}

		double IValue.Number
		{
			get
			{
				// Every non-number kind in this file reports NaN for Number, so NaN marks "no
				// number" rather than 0.
				return double.NaN;
			}
		}

		string IValue.Text
		{
			get
			{
				return null;
			}
		}

		SpreadsheetGear.Advanced.Cells.ValueType IValue.Type
		{
			get
			{
				return SpreadsheetGear.Advanced.Cells.ValueType.Error;
			}
		}

		void IValue.GetFormula(StringBuilder sb)
		{
			// Clears the builder instead of appending, so the caller gets an empty formula rather
			// than whatever the builder held before.
			sb.Length = 0;
		}

		void IValue.GetText(StringBuilder sb)
		{
			sb.Length = 0;
		}

		/// <summary>
		/// Looks up the slot at the error's integer value with no range check. Integer 0 yields
		/// null, and any value outside 0 to 7 throws IndexOutOfRangeException.
		/// </summary>
		internal static ErrorValue FromError(ValueError A_0)
		{
			return ErrorInstances[(int)A_0];
		}

		private ErrorValue(ValueError A_0)
		{
			error = A_0;
		}

		static ErrorValue()
		{
			ErrorInstances[0] = null;
			ErrorInstances[1] = (NullError = new ErrorValue(ValueError.Null));
			ErrorInstances[2] = (DivZeroError = new ErrorValue(ValueError.Div0));
			ErrorInstances[3] = (InvalidValueError = new ErrorValue(ValueError.Value));
			ErrorInstances[4] = (RefError = new ErrorValue(ValueError.Ref));
			ErrorInstances[5] = (NameError = new ErrorValue(ValueError.Name));
			ErrorInstances[6] = (NumError = new ErrorValue(ValueError.Num));
			ErrorInstances[7] = (NaError = new ErrorValue(ValueError.NA));
		}
	}

	/// <summary>
	/// Live view of a formula cell. It stores only the calculation source, and each member fetches
	/// the cell's current ValueSink, so answers follow recalculation.
	/// </summary>
	internal sealed class FormulaValue : IValue
	{
		private Calculation2.CellCalculation source;

		ValueError IValue.Error
		{
			get
			{
				// Each getter indexes the values array again instead of keeping a ValueSink.
				// ValueSink is a struct, so a kept copy would not see later changes, while calls
				// on the array element act on the stored value itself.
				return source.GetValues()[source.GetValueIndex()].GetError(ref source);
			}
		}

		string IValue.Formula
		{
			get
			{
				return source.GetValues()[source.GetValueIndex()].GetFormulaText(ref source);
			}
		}

		bool IValue.HasFormula
		{
			get
			{
				return true;
			}
		}

		bool IValue.Logical
		{
			get
			{
				return source.GetValues()[source.GetValueIndex()].GetLogical(ref source);
			}
		}

		double IValue.Number
		{
			get
			{
				return source.GetValues()[source.GetValueIndex()].GetNumber(ref source);
			}
		}

		string IValue.Text
		{
			get
			{
				return source.GetValues()[source.GetValueIndex()].GetText(ref source);
			}
		}

		SpreadsheetGear.Advanced.Cells.ValueType IValue.Type
		{
			get
			{
				return source.GetValues()[source.GetValueIndex()].GetCellValueType(source.GetWorkbook(), source.GetColumn());
			}
		}

		void IValue.GetFormula(StringBuilder A_0)
		{
			source.GetValues()[source.GetValueIndex()].AppendFormula(ref source, A_0);
		}

		void IValue.GetText(StringBuilder A_0)
		{
			source.GetValues()[source.GetValueIndex()].AppendText(ref source, A_0, source.GetColumn());
		}

		/// <summary>
		/// Two views are equal only when they share the same context object, compared by reference,
		/// and report the same column.
		/// </summary>
		public override bool Equals(object obj)
		{
			FormulaValue o;
			if ((o = (obj as FormulaValue)) != null)
			{
				if ((object)source.GetContext() == (object)o.source.GetContext())
				{
					return source.GetColumn() == o.source.GetColumn();
				}
				return false;
			}
			return false;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		internal FormulaValue(Calculation2 A_0, int A_1)
		{
			source = new Calculation2.CellCalculation(A_0, A_1);
		}
	}

	/// <summary>
	/// Only TrueValue and FalseValue ever exist because the constructor is private. Reference
	/// equality therefore matches value equality without an Equals override.
	/// </summary>
	internal sealed class BooleanValue : IValue
	{
		private bool flag;

		ValueError IValue.Error
		{
			get
			{
				return ValueError.None;
			}
		}

		string IValue.Formula
		{
			get
			{
				return null;
			}
		}

		bool IValue.HasFormula
		{
			get
			{
				return false;
			}
		}

		bool IValue.Logical
		{
			get
			{
				return flag;
			}
		}

		double IValue.Number
		{
			get
			{
				return double.NaN;
			}
		}

		string IValue.Text
		{
			get
			{
				return null;
			}
		}

		SpreadsheetGear.Advanced.Cells.ValueType IValue.Type
		{
			get
			{
				return SpreadsheetGear.Advanced.Cells.ValueType.Logical;
			}
		}

		void IValue.GetFormula(StringBuilder sb)
		{
			sb.Length = 0;
		}

		void IValue.GetText(StringBuilder sb)
		{
			sb.Length = 0;
		}

		private BooleanValue(bool A_0)
		{
			flag = A_0;
		}

		internal static BooleanValue FromBool(bool A_0)
		{
			// Returns one of the two shared instances, so no object is allocated per call.
			return A_0 ? TrueValue : FalseValue;
		}

		private static readonly BooleanValue TrueValue = new BooleanValue(true);

		private static readonly BooleanValue FalseValue = new BooleanValue(false);
	}

	/// <summary>
	/// Holds one double. Unlike BooleanValue it is allocated per value, so it overrides Equals and
	/// GetHashCode to compare by number.
	/// </summary>
	internal sealed class NumberValue : IValue
	{
		private double number;

		ValueError IValue.Error
		{
			get
			{
				return ValueError.None;
			}
		}

		string IValue.Formula
		{
			get
			{
				return null;
			}
		}

		bool IValue.HasFormula
		{
			get
			{
				return false;
			}
		}

		bool IValue.Logical
		{
			get
			{
				return false;
			}
		}

		double IValue.Number
		{
			get
			{
				return number;
			}
		}

		string IValue.Text
		{
			get
			{
				return null;
			}
		}

		SpreadsheetGear.Advanced.Cells.ValueType IValue.Type
		{
			get
			{
				return SpreadsheetGear.Advanced.Cells.ValueType.Number;
			}
		}

		void IValue.GetFormula(StringBuilder sb)
		{
			sb.Length = 0;
		}

		void IValue.GetText(StringBuilder sb)
		{
			sb.Length = 0;
		}

		public override bool Equals(object obj)
		{
			if (!(obj is NumberValue))
			{
				return false;
			}
			// Uses double inequality, so a NaN number never equals any NumberValue, not even
			// itself, while 0.0 and -0.0 compare equal.
			if (((NumberValue)obj).number != number)
			{
				return false;
			}
			return true;
		}

		public override int GetHashCode()
		{
			return HashUtil.CombineDouble(1, ref number);
		}

		internal NumberValue(double A_0)
		{
			number = A_0;
		}
	}

	/// <summary>
	/// Refers to an entry in a ValueRecorder by index instead of holding a string, so the text is
	/// decoded from the recorder's bytes on each request.
	/// </summary>
	internal sealed class TextValue : IValue
	{
		private Calculation2.CellValueRef run;

		[SpecialName]
		internal TextSegment[] Segments()
		{
			return run.GetSegments();
		}

		[SpecialName]
		internal Calculation2.CellValueRef Cells2()
		{
			return run;
		}

		[SpecialName]
		internal int Offset2()
		{
			return run.GetIndex();
		}

		[SpecialName]
		internal ValueRecorder Owner()
		{
			return run.GetRecorder();
		}

		internal TextValue(ValueRecorder A_0, int A_1)
		{
			run.Set(A_0, A_1);
		}

		ValueError IValue.Error
		{
			get
			{
				return ValueError.None;
			}
		}

		string IValue.Formula
		{
			get
			{
				return null;
			}
		}

		bool IValue.HasFormula
		{
			get
			{
				return false;
			}
		}

		bool IValue.Logical
		{
			get
			{
				return false;
			}
		}

		double IValue.Number
		{
			get
			{
				return double.NaN;
			}
		}

		string IValue.Text
		{
			get
			{
				// GetString decodes through the workbook's shared addressBuffer and returns its
				// ToString result. Because strings are immutable, the value stays the same after
				// that buffer is reused.
				return run.GetRecorder().Entries()[run.GetIndex()].GetString(run.GetRecorder());
			}
		}

		SpreadsheetGear.Advanced.Cells.ValueType IValue.Type
		{
			get
			{
				return SpreadsheetGear.Advanced.Cells.ValueType.Text;
			}
		}

		void IValue.GetFormula(StringBuilder sb)
		{
			sb.Length = 0;
		}

		void IValue.GetText(StringBuilder sb)
		{
			// CopyTo first sets the builder length to the text length, so earlier contents are
			// replaced, not appended to.
			run.GetRecorder().Entries()[run.GetIndex()].CopyTo(run.GetRecorder(), sb);
		}
	}

	/// <summary>
	/// Row and column key used by AddressLookup. Set narrows the column to short before storing it.
	/// </summary>
	internal class CellAddress : ObjectBase, IEqualityKey<CellAddress>
	{
		private int row;

		private short column;

		[SpecialName]
		internal int Row2()
		{
			return row;
		}

		[SpecialName]
		internal int Column2()
		{
			return column;
		}

		internal CellAddress()
		{
		}

		internal CellAddress(int A_0, int A_1)
		{
			Set(A_0, A_1);
		}

		public override int GetHashCode()
		{
			// Shifts the column left by 20 bits and adds the row. For example, row 5 and column 2
			// give (2 << 20) + 5 = 2097157.
			return ((int)column << 20) + row;
		}

		/// <summary>
		/// Compares both row and column, the same two fields the hash is built from.
		/// </summary>
		public bool KeyEquals(CellAddress A_0)
		{
			if (row == A_0.row)
			{
				return column == A_0.column;
			}
			return false;
		}

		internal void Set(int A_0, int A_1)
		{
			row = A_0;
			column = (short)A_1;
		}

		internal class AddressLookup : IndexedBase<CellAddress>.IndexedCollection
		{
			/// <summary>
			/// Shared by every Find call: its row and column are overwritten before each indexer
			/// lookup, so no key object is allocated per search.
			/// </summary>
			private CellAddress probe = new CellAddress();

			internal AddressLookup()
				: base(7)
			{
			}

			internal CellAddress Find(int A_0, int A_1)
			{
				probe.Set(A_0, A_1);
				return this[probe];
			}
		}
	}

	/// <summary>
	/// Adds two RevisionInfo slots to a cell address. Assign fills one of them.
	/// </summary>
	internal class CellAddressPair : CellAddress
	{
		private RevisionInfo first;

		private RevisionInfo second;

		[SpecialName]
		internal RevisionInfo First()
		{
			return first;
		}

		[SpecialName]
		internal RevisionInfo Second()
		{
			return second;
		}

		internal CellAddressPair(int A_0, int A_1)
			: base(A_0, A_1)
		{
		}

		internal void Assign(CalcEngine A_0, RevisionInfo A_1, bool A_2)
		{
			// Nothing is copied unless the engine's hostFlag is set. A_2 true copies into first,
			// false copies into second.
			if (A_0.hostFlag)
			{
				if (A_2)
				{
					first.CopyFrom(A_1);
				}
				else
				{
					second.CopyFrom(A_1);
				}
			}
		}
	}

	/// <summary>
	/// Record for one stored string. Offset and length locate its bytes in the recorder's byte
	/// array, isCompact selects one or two bytes per char, lockCount counts holders, and
	/// hasDependents means the recorder also keeps a NumberSection array under this slot.
	/// </summary>
	[DefaultMember("Item")]
	internal struct TextSegment
	{
		internal uint lockCount;

		internal int tag;

		internal int offset;

		private ushort length;

		internal bool isCompact;

		internal bool hasDependents;

		[SpecialName]
		internal char CharAt(ValueRecorder A_0, int A_1)
		{
			// Compact text stores each char as one byte. Wide text stores two bytes, low byte
			// first, so wide bytes 0x41, 0x00 at offset + 2*i give char 0x0041.
			if (isCompact)
			{
				return (char)A_0.Bytes()[offset + A_1];
			}
			int num = offset + A_1 * 2;
			byte[] array = A_0.Bytes();
			return (char)(array[num] | (array[num + 1] << 8));
		}

		[SpecialName]
		internal int Length()
		{
			return length;
		}

		internal int Kind()
		{
			if (Length() == 0)
			{
				return 1;
			}
			return 0;
		}

		/// <summary>
		/// Adds one holder; nothing happens when the sheet has no recorder. On the first holder
		/// (count 0) of a segment with sections, each section target gains a reference, which
		/// ReleaseRef undoes with RemoveReference when the count returns to 0.
		/// </summary>
		internal void AddRef(Calculation2 A_0, int A_1, int A_2)
		{
			ValueRecorder recorder = A_0.SheetBase.Recorder;
			if (recorder != null)
			{
				if (lockCount == 0 && hasDependents)
				{
					CharBuffer.NumberSection[] array = recorder.GetSections(A_2);
					for (int i = 0; i < array.Length; i++)
					{
						array[i].Target().AddReference();
					}
				}
				lockCount++;
				// After counting, shapes for the cell at A_1 in the calculation's column are
				// refreshed.
				Worksheet2 worksheet = A_0.Worksheet;
				if (worksheet != null)
				{
					worksheet.RefreshCellShapes(A_1, A_0.Column);
				}
			}
		}

		/// <summary>
		/// One reference less to the entry, from the cell at row of the column (see AddRef); a queued
		/// change that held it is dropped.
		/// </summary>
		internal void ᜁ(Calculation2 A_0, int A_1, int A_2)
		{
			// The count is never taken below zero here, and unlike ReleaseRef nothing is freed
			// when it reaches zero.
			if (lockCount != 0)
			{
				lockCount--;
			}
		}

		/// <summary>
		/// Same holder bookkeeping as AddRef, but it takes the recorder and slot directly and
		/// refreshes no shapes.
		/// </summary>
		internal void Release(ValueRecorder A_0, int A_1)
		{
			if (lockCount == 0 && hasDependents)
			{
				CharBuffer.NumberSection[] array = A_0.GetSections(A_1);
				for (int i = 0; i < array.Length; i++)
				{
					array[i].Target().AddReference();
				}
			}
			lockCount++;
		}

		/// <summary>
		/// Raises the count without adding section references, even when it is the first holder.
		/// </summary>
		internal void Touch()
		{
			lockCount++;
		}

		/// <summary>
		/// Against a blank, empty text ties (0) and any non-empty text ranks above it (1).
		/// </summary>
		internal int CompareToBlank(ref CalculationEngine.EvalState A_0)
		{
			if (length != 0)
			{
				return 1;
			}
			return 0;
		}

		internal int CompareToText(ValueRecorder A_0, ref CalculationEngine.EvalState A_1, ref CharBuffer A_2)
		{
			LoadInto(A_0, ref A_1.FormulaBuilder);
			// The comparison runs from the other buffer's side and is negated, so the sign is
			// given from this segment's point of view.
			return -A_1.GetBookContext().CompareText(ref A_2, ref A_1.FormulaBuilder);
		}

		internal int CompareToExpression(ValueRecorder A_0, ref CalculationEngine.EvalState A_1, BondFunctions.Expression A_2)
		{
			// Pushes a scratch frame so the loaded text sits in that frame's operand instead of
			// the caller's. The frame is popped once the comparison is done.
			A_1.PushFrame();
			BondFunctions.Operand operand = A_1.GetCurrentFrame();
			LoadInto(A_0, ref operand.Text);
			int result = -A_2.EvaluateAsReference(ref A_1, ref operand.Text);
			A_1.PopFrame();
			return result;
		}

		internal int IsBlank(ref CalculationEngine.EvalState A_0, bool A_1)
		{
			return -1;
		}

		/// <summary>
		/// In this ordering, text ranks above every number and every error, whatever their values.
		/// </summary>
		internal int CompareToNumber(ref CalculationEngine.EvalState A_0, ref double A_1)
		{
			return 1;
		}

		internal int CompareToError(ref CalculationEngine.EvalState A_0)
		{
			return 1;
		}

		internal int CompareToOperand(ValueRecorder A_0, ref CalculationEngine.EvalState A_1, BondFunctions.Operand A_2)
		{
			A_1.PushFrame();
			BondFunctions.Operand operand = A_1.GetCurrentFrame();
			LoadInto(A_0, ref operand.Text);
			int result = -A_2.CompareText(ref A_1, ref operand.Text);
			A_1.PopFrame();
			return result;
		}

		internal void ClearPendingResult(ref CalculationEngine.EvalState A_0)
		{
			if (A_0.FormulaResult.IsSet())
			{
				A_0.ResetResult();
			}
		}

		internal bool MatchesPattern(ValueRecorder A_0, ref CalculationEngine.EvalState A_1, ref CharBuffer A_2, CodeMap.EvalOptions A_3)
		{
			// Passes 1 and Length()+1 because CharBuffer chars start at index 1. The segment's raw
			// bytes go in with isCompact, so no decoded copy is made.
			return A_1.GetBookContext().MatchesPattern(A_2.Chars(), 1, A_2.Length() + 1, A_0.Bytes(), offset, 0, Length(), A_3, isCompact);
		}

		internal bool TextEquals(ref CalculationEngine.EvalState A_0, ref CharBuffer A_1, ValueRecorder A_2)
		{
			// A length mismatch rejects the text before any byte-level comparison.
			if (A_1.Length() != length)
			{
				return false;
			}
			if (isCompact)
			{
				return A_0.GetBookContext().EqualsCompact(ref A_1, A_2.Bytes(), offset);
			}
			return A_0.GetBookContext().EqualsWide(ref A_1, A_2.Bytes(), offset);
		}

		internal bool ToBoolean(ValueRecorder A_0, ref CalculationEngine.EvalState A_1)
		{
			LoadInto(A_0, ref A_1.FormulaBuilder);
			return A_1.TextToBoolean(ref A_1.FormulaBuilder);
		}

		internal double ToNumber(ValueRecorder A_0, ref CalculationEngine.EvalState A_1)
		{
			LoadInto(A_0, ref A_1.FormulaBuilder);
			return A_1.TextToNumber(ref A_1.FormulaBuilder);
		}

		internal void CopyTo(ValueRecorder A_0, ref CharBuffer A_1)
		{
			LoadInto(A_0, ref A_1);
		}

		internal void WriteTo(ValueRecorder A_0, ref CalculationEngine.EvalState A_1, ref ValueSink A_2)
		{
			LoadInto(A_0, ref A_1.FormulaBuilder);
			A_2.SetText(A_1.GetSheet(), ref A_1.FormulaBuilder);
		}

		internal void WriteResult(ValueRecorder A_0, BondFunctions.NumericResult A_1)
		{
			A_1.Reset();
			LoadInto(A_0, ref A_1.Text);
		}

		internal BondFunctions.OperandKind GetOperandKind(ref CalculationEngine.EvalState A_0)
		{
			return BondFunctions.OperandKind.Text2;
		}

		internal void ConvertToNumber(ref CalculationEngine.EvalState A_0, ref double A_1)
		{
			// The result is always 0.0. A #VALUE error is set only when the evaluation state
			// reports IsCancelled.
			A_1 = 0.0;
			if (A_0.IsCancelled)
			{
				A_0.SetError(ValueError.Value);
			}
		}

		/// <summary>
		/// Decodes into the workbook's shared addressBuffer, starting at index 1, and returns its
		/// ToString result. Each call overwrites that buffer.
		/// </summary>
		internal string GetString(ValueRecorder A_0)
		{
			byte[] array = A_0.Bytes();
			A_0.GetWorkbook().addressBuffer.SetLength(length);
			char[] array2 = A_0.GetWorkbook().addressBuffer.Chars();
			if (isCompact)
			{
				for (int i = 0; i < length; i++)
				{
					array2[i + 1] = (char)array[offset + i];
				}
			}
			else
			{
				for (int j = 0; j < length; j++)
				{
					int num = offset + j * 2;
					array2[j + 1] = (char)(array[num] | (array[num + 1] << 8));
				}
			}
			return A_0.GetWorkbook().addressBuffer.ToString();
		}

		internal void CopyTo(ValueRecorder A_0, StringBuilder A_1)
		{
			// StringBuilder is 0-based, unlike CharBuffer, so chars go to A_1[i]. Setting Length
			// first sizes the builder exactly.
			A_1.Length = length;
			byte[] array = A_0.Bytes();
			if (isCompact)
			{
				for (int i = 0; i < length; i++)
				{
					A_1[i] = (char)array[offset + i];
				}
				return;
			}
			for (int j = 0; j < length; j++)
			{
				int num = offset + j * 2;
				A_1[j] = (char)(array[num] | (array[num + 1] << 8));
			}
		}

		/// <summary>
		/// Core decoder used by most methods above. It replaces the buffer's content with this
		/// text, writing from index 1; for example, compact "ab" with length 2 fills chars[1] and
		/// chars[2].
		/// </summary>
		internal void LoadInto(ValueRecorder A_0, ref CharBuffer A_1)
		{
			A_1.SetLength(length);
			char[] array = A_1.Chars();
			byte[] array2 = A_0.Bytes();
			if (isCompact)
			{
				for (int i = 0; i < length; i++)
				{
					array[i + 1] = (char)array2[offset + i];
				}
				return;
			}
			for (int j = 0; j < length; j++)
			{
				int num = offset + j * 2;
				array[j + 1] = (char)(array2[num] | (array2[num + 1] << 8));
			}
		}

		internal void AppendTo(ValueRecorder A_0, ref CharBuffer A_1)
		{
			// Appends after the current text. With an existing length of 3, the first new char
			// lands at index 4 because the buffer is 1-based.
			int num = A_1.Length();
			A_1.SetLength(num + length);
			char[] array = A_1.Chars();
			byte[] array2 = A_0.Bytes();
			num++;
			if (isCompact)
			{
				for (int i = 0; i < length; i++)
				{
					array[num + i] = (char)array2[offset + i];
				}
				return;
			}
			for (int j = 0; j < length; j++)
			{
				int num2 = offset + j * 2;
				array[num + j] = (char)(array2[num2] | (array2[num2 + 1] << 8));
			}
		}

		internal object ToObject(ValueRecorder A_0, CalcEngine A_1)
		{
			// Decodes through the engine's refBuffer and returns that buffer's ToString result.
			LoadInto(A_0, ref A_1.refBuffer);
			return A_1.refBuffer.ToString();
		}

		internal void WriteResultCopy(ValueRecorder A_0, BondFunctions.NumericResult A_1)
		{
			A_1.Reset();
			LoadInto(A_0, ref A_1.Text);
		}

		internal int ComputeHash(ValueRecorder A_0, int A_1)
		{
			// Compact and wide text use different hash routines over the stored bytes. Section
			// data is mixed in only when present. The static overload does the same for a
			// CharBuffer candidate, where null sections mean none.
			int num = (isCompact ? HashUtil.HashBytesRangeAligned(A_0.Bytes(), offset, length) : HashUtil.HashUInt16Units(A_0.Bytes(), offset, length));
			if (hasDependents)
			{
				num = HashUtil.CombineTwo(num, CharBuffer.NumberSection.SectionComparer.GetHash(A_0.GetSections(A_1)));
			}
			return num;
		}

		internal static int ComputeHash(ref CharBuffer A_0, CharBuffer.NumberSection[] A_1)
		{
			int num = A_0.GetHashCode();
			if (A_1 != null)
			{
				num = HashUtil.CombineTwo(num, CharBuffer.NumberSection.SectionComparer.GetHash(A_1));
			}
			return num;
		}

		internal void ReleaseRef(ValueRecorder A_0, int A_1)
		{
			// Drops one holder. Only when the count reaches 0 is the slot freed and the byte range
			// returned (length bytes, or length*2 for wide). At that point the sections are also
			// cleared from the recorder and each section target loses a reference.
			uint num = lockCount - 1u;
			lockCount = num;
			if (num == 0)
			{
				A_0.FreeSlot(A_1);
				if (length != 0)
				{
					A_0.FreeBytes(offset, isCompact ? length : (length * 2));
					offset = 0;
				}
				if (hasDependents)
				{
					CharBuffer.NumberSection[] array = A_0.GetSections(A_1);
					A_0.ClearSections(A_1);
					for (int i = 0; i < array.Length; i++)
					{
						array[i].Target().RemoveReference();
					}
				}
			}
		}

		/// <summary>
		/// Same release as the overload above, but done through the sheet's recorder and skipped
		/// entirely when there is none. A negative A_1 skips the shape refresh; otherwise the sheet
		/// is cast to Worksheet2 to do it.
		/// </summary>
		internal void ReleaseRef(Calculation2 A_0, int A_1, int A_2)
		{
			WorksheetBase sheet = A_0.SheetBase;
			ValueRecorder recorder = sheet.Recorder;
			if (recorder != null)
			{
				uint num = lockCount - 1u;
				lockCount = num;
				if (num == 0)
				{
					recorder.FreeSlot(A_2);
					if (hasDependents)
					{
						CharBuffer.NumberSection[] array = recorder.GetSections(A_2);
						recorder.ClearSections(A_2);
						for (int i = 0; i < array.Length; i++)
						{
							array[i].Target().RemoveReference();
						}
					}
					if (length != 0)
					{
						recorder.FreeBytes(offset, isCompact ? length : (length * 2));
						offset = 0;
					}
				}
				if (A_1 >= 0)
				{
					Worksheet2 worksheet = (Worksheet2)sheet;
					worksheet.RefreshCellShapes(A_1, A_0.Column);
				}
			}
		}

		/// <summary>
		/// Tests this stored entry against candidate text. Length, compactness, and both the
		/// presence and the equality of sections must all agree before any char is compared, so a
		/// compact copy and a wide copy of the same text never match.
		/// </summary>
		internal bool Matches(ValueRecorder A_0, int A_1, ref CharBuffer A_2, bool A_3, CharBuffer.NumberSection[] A_4)
		{
			if (length != A_2.Length() || isCompact != A_3)
			{
				return false;
			}
			if (!hasDependents)
			{
				if (A_4 != null)
				{
					return false;
				}
			}
			else
			{
				if (A_4 == null)
				{
					return false;
				}
				if (!CharBuffer.NumberSection.SectionComparer.AreEqual(A_0.GetSections(A_1), A_4))
				{
					return false;
				}
			}
			byte[] array = A_0.Bytes();
			if (A_3)
			{
				for (int i = 0; i < length; i++)
				{
					// Compact bytes are compared as unsigned values with the candidate chars, so
					// only chars below 256 can match here.
					if (array[offset + i] != A_2.CharAt(i))
					{
						return false;
					}
				}
				return true;
			}
			for (int j = 0; j < length; j++)
			{
				int num = offset + j * 2;
				if ((ushort)(array[num] | (array[num + 1] << 8)) != A_2.CharAt(j))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Compares two entries, possibly in different recorders. Within one recorder, equal
		/// offsets mean the same storage, so different offsets count as unequal without reading
		/// bytes. Across recorders, the byte ranges are compared.
		/// </summary>
		internal bool SameAs(ValueRecorder A_0, int A_1, ref TextSegment A_2, ValueRecorder A_3, int A_4)
		{
			if (length != A_2.length || isCompact != A_2.isCompact || hasDependents != A_2.hasDependents)
			{
				return false;
			}
			if (A_0 == A_3)
			{
				if (offset != A_2.offset)
				{
					return false;
				}
			}
			else if (!ArrayEquality.RangeEquals(A_0.Bytes(), offset, A_3.Bytes(), A_2.offset, isCompact ? length : (length * 2)))
			{
				return false;
			}
			if (hasDependents)
			{
				CharBuffer.NumberSection[] b = A_0.GetSections(A_1);
				CharBuffer.NumberSection[] a = A_3.GetSections(A_4);
				if (!CharBuffer.NumberSection.SectionComparer.AreEqual(b, a))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Null means no sections, the same convention Assign and Matches use.
		/// </summary>
		internal CharBuffer.NumberSection[] GetSections(ValueRecorder A_0, int A_1)
		{
			if (!hasDependents)
			{
				return null;
			}
			return A_0.GetSections(A_1);
		}

		internal bool MatchCriteria(ValueRecorder A_0, ref CalculationEngine.EvalState A_1, ref CalculationEngine.CriteriaMatcher A_2)
		{
			return A_2.Matches(A_0, ref A_1, ref this);
		}

		/// <summary>
		/// Fills a fresh entry from a buffer. It allocates length bytes for compact text or
		/// length*2 for wide text, records sections under slot A_1 if given, then copies the chars.
		/// With length 0 no bytes are allocated and offset is left unchanged.
		/// </summary>
		internal void Assign(ValueRecorder A_0, int A_1, ref CharBuffer A_2, bool A_3, CharBuffer.NumberSection[] A_4, int A_5)
		{
			isCompact = A_3;
			tag = A_5;
			length = (ushort)A_2.Length();
			if (length != 0)
			{
				offset = A_0.AllocateBytes(A_3 ? length : (length * 2));
			}
			hasDependents = false;
			if (A_4 != null)
			{
				hasDependents = true;
				A_0.SetSections(A_1, A_4);
			}
			byte[] array = A_0.Bytes();
			// The (byte) cast keeps only the low 8 bits, so compact storage is lossless only when
			// every char is below 256.
			if (A_3)
			{
				for (int i = 0; i < length; i++)
				{
					array[offset + i] = (byte)A_2.CharAt(i);
				}
				return;
			}
			for (int j = 0; j < length; j++)
			{
				int num = offset + j * 2;
				// Wide chars are written low byte then high byte, so 0x4E2D becomes 0x2D, 0x4E,
				// the order the readers above expect.
				array[num] = (byte)A_2.CharAt(j);
				array[num + 1] = (byte)(A_2.CharAt(j) >> 8);
			}
		}

		/// <summary>
		/// Copies another entry, possibly from a different recorder, byte for byte. num becomes the
		/// byte count, doubled for wide text, before both the allocation and the copy.
		/// </summary>
		internal void AssignFrom(ValueRecorder A_0, int A_1, ref TextSegment A_2, ValueRecorder A_3, CharBuffer.NumberSection[] A_4, int A_5)
		{
			isCompact = A_2.isCompact;
			tag = A_5;
			int num = A_2.Length();
			length = (ushort)num;
			if (num != 0)
			{
				if (!isCompact)
				{
					num *= 2;
				}
				offset = A_0.AllocateBytes(num);
			}
			hasDependents = false;
			if (A_4 != null)
			{
				hasDependents = true;
				A_0.SetSections(A_1, A_4);
			}
			ArrayCopy.Copy(A_3.Bytes(), A_2.offset, A_0.Bytes(), offset, num);
		}
	}

	internal partial struct ValueSink
	{
		/// <summary>
		/// Stored number; both initializers set it to 0.0.
		/// </summary>
		internal double NumberValue;

		private int blockIndex;

		private byte kindFlag;

		private byte extraFlag;

		internal ValueError GetError(ref Calculation2.CellCalculation A_0)
		{
			// Each value reader calls EnsureCalculated with the workbook and column before reading
			// the result kind. Here only Kind4 yields an error code; every other kind reports
			// ValueError.None.
			EnsureCalculated(A_0.GetWorkbook(), A_0.GetColumn());
			CalcResult result = GetResultKind();
			if (result != CalcResult.Kind4)
			{
				return ValueError.None;
			}
			return ErrorCode();
		}

		internal string GetFormulaText(ref Calculation2.CellCalculation A_0)
		{
			// Unlike the value readers, formula text is produced without EnsureCalculated. The
			// engine's refBuffer is cleared and filled by WriteReference using the workbook's
			// reference style.
			CalcEngine workbook = A_0.GetWorksheet().ajb;
			workbook.refBuffer.SetLength(0);
			WriteReference(workbook, ref workbook.calcEngine.Context.State, A_0.GetColumn(), ref workbook.refBuffer, workbook.GetReferenceStyle(), false);
			return workbook.refBuffer.ToString();
		}

		internal bool GetLogical(ref Calculation2.CellCalculation A_0)
		{
			EnsureCalculated(A_0.GetWorkbook(), A_0.GetColumn());
			CalcResult result = GetResultKind();
			if (result != CalcResult.Kind3)
			{
				return false;
			}
			return IsLogical();
		}

		internal double GetNumber(ref Calculation2.CellCalculation A_0)
		{
			EnsureCalculated(A_0.GetWorkbook(), A_0.GetColumn());
			// Kind1 returns the stored number, Kind0 returns 0.0, and every other kind gives NaN.
			return GetResultKind() switch
			{
				CalcResult.Kind1 => NumberValueGet(), 
				CalcResult.Kind0 => 0.0, 
				_ => double.NaN, 
			};
		}

		internal string GetText(ref Calculation2.CellCalculation A_0)
		{
			EnsureCalculated(A_0.GetWorkbook(), A_0.GetColumn());
			CalcResult result = GetResultKind();
			// Kind2 reads a string from the sheet's formulaCache at RawIndex, Kind5 gives an empty
			// string, and other kinds give null.
			if (result == CalcResult.Kind2)
			{
				return GetSheetStrings(A_0.GetWorksheet())[RawIndex()].ToString();
			}
			if (result == CalcResult.Kind5)
			{
				return "";
			}
			return null;
		}

		[SpecialName]
		private int TextIndex()
		{
			// Returns 0 unless the result is Kind2.
			if (GetResultKind() != CalcResult.Kind2)
			{
				return 0;
			}
			return RawIndex();
		}

		private CharBuffer[] GetFormulaStrings(CalcEngine A_0)
		{
			return GetOwner(A_0).formulaCache.GetItems();
		}

		private CharBuffer[] GetSheetStrings(Worksheet2 A_0)
		{
			return A_0.formulaCache.GetItems();
		}

		private ValuePool<CharBuffer> GetFormulaCache(Worksheet2 A_0)
		{
			return A_0.formulaCache;
		}

		internal SpreadsheetGear.Advanced.Cells.ValueType GetCellValueType(CalcEngine A_0, int A_1)
		{
			EnsureCalculated(A_0, A_1);
			// Kind0 and Kind1 both map to Number, and Kind2 and Kind5 both map to Text, in line
			// with GetNumber and GetText. Any kind not listed becomes Error; GetSimpleValueType
			// applies the same mapping to the other ValueType enum.
			return GetResultKind() switch
			{
				CalcResult.Kind0 => SpreadsheetGear.Advanced.Cells.ValueType.Number, 
				CalcResult.Kind1 => SpreadsheetGear.Advanced.Cells.ValueType.Number, 
				CalcResult.Kind2 => SpreadsheetGear.Advanced.Cells.ValueType.Text, 
				CalcResult.Kind5 => SpreadsheetGear.Advanced.Cells.ValueType.Text, 
				CalcResult.Kind3 => SpreadsheetGear.Advanced.Cells.ValueType.Logical, 
				_ => SpreadsheetGear.Advanced.Cells.ValueType.Error, 
			};
		}

		internal SpreadsheetGear.ValueType GetSimpleValueType(CalcEngine A_0, int A_1)
		{
			EnsureCalculated(A_0, A_1);
			return GetResultKind() switch
			{
				CalcResult.Kind0 => SpreadsheetGear.ValueType.Number, 
				CalcResult.Kind1 => SpreadsheetGear.ValueType.Number, 
				CalcResult.Kind2 => SpreadsheetGear.ValueType.Text, 
				CalcResult.Kind5 => SpreadsheetGear.ValueType.Text, 
				CalcResult.Kind3 => SpreadsheetGear.ValueType.Logical, 
				_ => SpreadsheetGear.ValueType.Error, 
			};
		}

		internal void AppendFormula(ref Calculation2.CellCalculation A_0, StringBuilder A_1)
		{
			CalcEngine workbook = A_0.GetWorksheet().ajb;
			workbook.refBuffer.SetLength(0);
			// Same steps as GetFormulaText, but the result is copied into the caller's builder
			// instead of returned as a string.
			WriteReference(A_0.GetWorkbook(), ref workbook.calcEngine.Context.State, A_0.GetColumn(), ref workbook.refBuffer, workbook.GetReferenceStyle(), false);
			workbook.refBuffer.CopyTo(A_1);
		}

		internal void AppendText(ref Calculation2.CellCalculation A_0, StringBuilder A_1, int A_2)
		{
			EnsureCalculated(A_0.GetWorkbook(), A_2);
			// The builder is cleared before the kind check, so non-text results leave it empty.
			A_1.Length = 0;
			if (GetResultKind() == CalcResult.Kind2)
			{
				GetSheetStrings(A_0.GetWorksheet())[RawIndex()].CopyTo(A_1);
			}
		}

		internal void InitializeEmpty(Worksheet2 A_0, int A_1)
		{
			blockIndex = A_1;
			NumberValue = 0.0;
			// kindFlag starts as 2 when the sheet's UsesDefaultFlag is true and as 0 otherwise.
			// InitializeFormula applies the same rule.
			kindFlag = (byte)(A_0.UsesDefaultFlag() ? 2 : 0);
			extraFlag = 0;
		}

		internal void InitializeFormula(Calculation2 A_0, int A_1, BondFunctions.Expression A_2)
		{
			CalcEngine workbook = A_0.GetWorkbook();
			// Allocates a new block in the workbook's cellStore and initializes it with the
			// expression. The block index kept here is later used by ReleaseBlock and
			// GetExpression.
			blockIndex = workbook.cellStore.Allocate();
			workbook.GetCellBlocks()[blockIndex].Initialize(A_0, A_1, A_1, -1, A_2);
			NumberValue = 0.0;
			kindFlag = (byte)(A_0.Worksheet.UsesDefaultFlag() ? 2 : 0);
			extraFlag = 0;
		}

		[SpecialName]
		internal ValueError ErrorCode()
		{
			return ReadError();
		}

		internal void SetError(CalcEngine A_0, ValueError A_1)
		{
			// Sets the kind to Kind4 before storing the code, since Kind4 is the kind GetError
			// checks for.
			SetKind(A_0, CalcResult.Kind4);
			StoreError(A_1);
		}

		[SpecialName]
		internal bool IsLogical()
		{
			return ReadLogical();
		}

		internal void ReleaseBlock(CalcEngine A_0)
		{
			// The block index is used both to find the block and as the argument to its Release.
			A_0.GetCellBlocks()[Index2()].Release(Index2());
		}

		internal void Evaluate(ref CalculationEngine.EvalState A_0, BondFunctions.Expression A_1)
		{
			// BeginEvaluate and EndEvaluate bracket the expression, which writes its result into
			// this struct by ref.
			BeginEvaluate();
			A_1.EvaluateAsRecord(ref A_0, ref this);
			EndEvaluate();
		}

		[SpecialName]
		internal CellFlags Kind()
		{
			return (CellFlags)kindFlag;
		}

		[SpecialName]
		internal int Index2()
		{
			return blockIndex;
		}

		internal void Attach(Calculation2.CellNode[] A_0, int A_1)
		{
			blockIndex = A_1;
			// Only results whose kind is above 1 mark the node at A_1 as referenced.
			if (IsReference())
			{
				A_0[A_1].MarkReferenced();
			}
		}

		[SpecialName]
		internal bool IsReference()
		{
			// IsReference and IsConstant are exact complements: Kind0 and Kind1 count as
			// constants, and every higher kind counts as a reference.
			return (int)GetResultKind() > 1;
		}

		[SpecialName]
		internal bool IsConstant()
		{
			return (int)GetResultKind() <= 1;
		}

		internal int GetBlockKind(CalcEngine A_0)
		{
			return A_0.GetCellBlocks()[blockIndex].GetKind();
		}

		internal void Recalculate(ref CalculationEngine.EvalState A_0)
		{
			// Finds the expression through the sheet's Styles() array at blockIndex, not through
			// the workbook's cell blocks that GetExpression uses.
			A_0.GetSheet().Styles()[blockIndex].GetExpression().EvaluateAsRecord(ref A_0, ref this);
		}

		internal BondFunctions.Expression GetExpression(CalcEngine A_0)
		{
			return A_0.GetCellBlocks()[Index2()].GetExpression();
		}
	}
}
