/*
 * Reference operands for formula evaluation: each one resolves a stored row and column, wrapped by
 * the builder's offsets when relative, into a Calculation2 cell source and forwards value reads,
 * writes, comparisons and evaluation to it. ReferenceBase reads from whatever sheet the builder
 * returns from ᜐ(). ExternalReference and ExternalRangeReference read from a sheet fixed at
 * construction. NamedReference goes through a FormulaSource and falls back to a #REF! source while
 * its binding is unresolved. The Stored* variants differ by pushing the resolved source straight
 * into the result sink, and the two error classes answer every request with ValueError.Ref.
 */
using SpreadsheetGear;
using System.Runtime.CompilerServices;

internal partial class BondFunctions
{
	internal partial class ReferenceBase : ArgumentDescriptor
	{
		/// <summary>
		/// Resolves the cell from the builder's current sheet and the offset-adjusted row and
		/// column, then lets that cell source store the value held in A_1.
		/// </summary>
		internal override void StoreValue(ref FormulaDecoder.ReferenceBuilder A_0, ref EvalState A_1)
		{
			this.GetCellSource(ref A_0).ᜂ(ref A_0, ref A_1);
		}

		/// <summary>
		/// Double dispatch: the binder picks its handling for plain references through ghp;
		/// NamedReference overrides this to go through ghq.
		/// </summary>
		internal override ArgumentDescriptor Accept(FormulaBinder A_0)
		{
			return A_0.ghp(this);
		}

		/// <summary>
		/// Writes the resolved cell bounds into the builder fields and asks the sheet, or for a
		/// single cell its Calculation2, to evaluate with A_2; a false answer yields the ᜁ|ᜂ
		/// result.
		/// </summary>
		internal override EvaluationResult Evaluate(ref FormulaDecoder.ReferenceBuilder A_0, int A_1, EvalContext A_2)
		{
			int row = this.GetRow(ref A_0);
			// hmu keeps the resolved start column; hmw becomes the end column, widened by A_1 - 1
			// only for a relative column when hpt() is false, e.g. column 3 with A_1 = 4 gives hmw
			// = 6.
			A_0.hmu = this.GetColumn(ref A_0);
			A_0.hmw = (IsColumnRelative && !A_0.hpt()) ? (A_0.hmu + A_1 - 1) : A_0.hmu;
			BiffSheet sheet = A_0.ᜐ();
			// When hna is false the reference is treated as a 1 by 1 block: both extents are
			// forced to 1 and the cell source for the row is asked directly.
			if (!A_0.hna)
			{
				A_0.hmy = (A_0.hmz = 1);
				Calculation2 calculation = sheet.flu(row);
				if (calculation.ᜀ(ref A_0, this, A_2, sheet.ᜀ(ref A_0, calculation)))
				{
					return EvaluationResult.ᜀ;
				}
			}
			else
			{
				// hna set: hmy and hmz already hold the extents, so the end column and end row are
				// stretched by them, e.g. row 10 with hmz = 2 gives hmv = 10 and hmx = 11.
				A_0.hmw += A_0.hmy - 1;
				A_0.hmv = row;
				A_0.hmx = row + A_0.hmz - 1;
				if (sheet.ᜀ(ref A_0, this, A_2))
				{
					return EvaluationResult.ᜀ;
				}
			}
			// Reached whenever the sheet or cell call returned false.
			return EvaluationResult.ᜁ | EvaluationResult.ᜂ;
		}

		/// <summary>
		/// Deliberately empty: a plain cell reference keeps no state that needs clearing between
		/// decodes.
		/// </summary>
		internal override void Reset(FormulaDecoder A_0)
		{
		}

		/// <summary>
		/// Returns null when ResolveSheet gives no sheet, which happens for an unresolved
		/// NamedReference; callers must handle that null.
		/// </summary>
		internal BiffSheet.RangeTarget BuildArea(BiffSheet A_0, int A_1, int A_2)
		{
			BiffSheet sheet = this.ResolveSheet(A_0);
			BiffSheet.RangeTarget result;
			if (sheet != null)
			{
				// RangeTarget takes the sheet, then the column, then the row; this order differs
				// from the row-then-column order of the arguments passed in.
				result = new BiffSheet.RangeTarget(sheet, this.ResolveColumn(A_1), this.ResolveRow(A_2));
			}
			else
			{
				result = null;
			}
			return result;
		}

		/// <summary>
		/// An absolute row ignores the offset A_0; a relative row adds it and keeps only the low 14
		/// bits, so 16380 + 10 wraps to 6.
		/// </summary>
		internal int ResolveRow(int A_0)
		{
			int result;
			if (!IsRowRelative)
			{
				result = this.RowIndex;
			}
			else
			{
				result = (this.RowIndex + A_0 & 16383);
			}
			return result;
		}

		/// <summary>
		/// Same rule as ResolveRow for columns, but the mask keeps 20 bits, so a sum of 1048576
		/// wraps to 0.
		/// </summary>
		internal int ResolveColumn(int A_0)
		{
			int result;
			if (!IsColumnRelative)
			{
				result = this.ColumnIndex;
			}
			else
			{
				result = (this.ColumnIndex + A_0 & 1048575);
			}
			return result;
		}

		/// <summary>
		/// Virtual so GetDynamicColumn compares against the right sheet: the builder's for plain
		/// references, the stored sheet for external ones, the bound sheet or null for names.
		/// </summary>
		internal virtual BiffSheet GetSheet(ref FormulaDecoder.ReferenceBuilder A_0)
		{
			return A_0.ᜐ();
		}

		/// <summary>
		/// Identity here; NamedReference overrides it to return its bound sheet or null.
		/// </summary>
		internal virtual BiffSheet ResolveSheet(BiffSheet A_0)
		{
			return A_0;
		}

		/// <summary>
		/// The hns call runs between the ArgumentDescriptor.ᜀ and ᜁ calls on A_1, receiving the
		/// resolved column and row with absolute flags (the negated relative flags); this.ᜀ then
		/// finishes the save.
		/// </summary>
		internal override void SaveTo(ref FormulaDecoder.ReferenceBuilder A_0, ArgumentDescriptor A_1, ref EvalState A_2)
		{
			ArgumentDescriptor.ᜀ(A_1, ref A_2);
			A_0.hns.ᜀ(this.GetColumn(ref A_0), this.GetRow(ref A_0), A_0.ᜋ(), A_0.ᜇ(), !this.IsColumnRelative, !this.IsRowRelative, false, false, A_0.hoo, ref A_2);
			this.ᜀ(ref A_0, ref A_2);
			ArgumentDescriptor.ᜁ(A_1, ref A_2);
		}

		/// <summary>
		/// Encodes the reference as an opcode followed by two 16-bit-style words: the column, then
		/// the row carrying the relative flags in its top bits.
		/// </summary>
		internal override void WriteTokens(ref FormulaDecoder.ReferenceBuilder A_0)
		{
			ArgumentContext.FunctionDef code = this.glc();
			int column = this.ColumnIndex;
			int row = (int)this.RowIndex;
			// Both coordinates pass through ArgumentDescriptor.ᜀ, which may rewrite them by
			// reference, with limits 65535 and 255; the row check only runs when the column check
			// succeeds, and any failure sends the builder to ᝉ() and writes nothing.
			bool flag = ArgumentDescriptor.ᜀ(ref column, 65535, A_0.hos.gjw, this.IsColumnRelative, A_0.ᜤ(), A_0.hot) && ArgumentDescriptor.ᜀ(ref row, 255, (int)A_0.hos.gjx, this.IsRowRelative, A_0.ᜣ(), A_0.hot);
			if (!flag)
			{
				A_0.ᝉ();
			}
			else
			{
				// Both operands of & are always evaluated; the opcode is shifted by 8 only when
				// hot and ᜅ() are both true.
				if ((A_0.hot & this.ᜅ()))
				{
					code += 8;
				}
				A_0.hos.ᜀ(code);
				A_0.hos.gjy(column);
				// Bit 15 marks a relative column and bit 14 a relative row, so row 5 with both
				// relative is written as 5 | 32768 | 16384 = 49157.
				if (this.IsColumnRelative)
				{
					row |= 32768;
				}
				if (this.IsRowRelative)
				{
					row |= 16384;
				}
				A_0.hos.gjy(row);
			}
		}

		/// <summary>
		/// Absolute rows come back unchanged; relative rows add the builder offset ᜣ() and wrap
		/// within 14 bits, as in ResolveRow.
		/// </summary>
		protected int GetRow(ref FormulaDecoder.ReferenceBuilder A_0)
		{
			int result;
			if (!this.IsRowRelative)
			{
				result = this.RowIndex;
			}
			else
			{
				result = (this.RowIndex + A_0.ᜣ() & 16383);
			}
			return result;
		}

		/// <summary>
		/// A relative column uses the simple offset-and-wrap rule unless hnd is set, in which case
		/// GetDynamicColumn decides; an absolute column is returned as stored.
		/// </summary>
		protected int GetColumn(ref FormulaDecoder.ReferenceBuilder A_0)
		{
			int result;
			if (this.IsColumnRelative)
			{
				if (!A_0.hnd)
				{
					result = (this.ColumnIndex + A_0.ᜤ() & 1048575);
				}
				else
				{
					result = this.GetDynamicColumn(ref A_0);
				}
			}
			else
			{
				result = this.ColumnIndex;
			}
			return result;
		}

		/// <summary>
		/// Two ways to compute the column: when neither hpp() nor hpq() holds and the reference's
		/// sheet is hnw, it adds ᜤ() and validates the cell through hnv; otherwise it shifts by ᜋ()
		/// minus hmm.
		/// </summary>
		protected int GetDynamicColumn(ref FormulaDecoder.ReferenceBuilder A_0)
		{
			int result;
			// The | is not short-circuiting, so both hpp() and hpq() are always called.
			if (!((A_0.hpp() | A_0.hpq())) && this.GetSheet(ref A_0) == A_0.hnw)
			{
				int column = this.ColumnIndex + A_0.ᜤ() & 1048575;
				if (A_0.hnv.ᜃ(column, this.GetRow(ref A_0)))
				{
					result = column;
				}
				else
				{
					// A failed hnv check records #REF! on the builder but still returns the
					// computed column, so callers get a value plus an error flag.
					A_0.ᜀ(ValueError.Ref);
					result = column;
				}
			}
			else
			{
				// Example: ColumnIndex 2, ᜋ() = 10 and hmm = 4 give column 8; a negative sum wraps
				// through the 20-bit mask.
				result = (this.ColumnIndex + A_0.ᜋ() - A_0.hmm & 1048575);
			}
			return result;
		}

		/// <summary>
		/// Rebuilds this reference under definition A_1 through the parse state's factory, keeping
		/// the stored indices and relative flags.
		/// </summary>
		protected override ArgumentDescriptor CreateOperand(ref FormulaDecoder.ParseState A_0, ArgumentContext.FunctionDef A_1)
		{
			return A_0.ᜈ().ᜀ(A_1, A_0.ᜋ(), this.ColumnIndex, this.IsColumnRelative, (int)this.RowIndex, this.IsRowRelative, A_0.ᜆ());
		}

		/// <summary>
		/// Row is resolved first to select the row's Calculation2 on the builder's current sheet,
		/// then hmj.ᜀ picks the column within it.
		/// </summary>
		protected Calculation2 GetCellSource(ref FormulaDecoder.ReferenceBuilder A_0)
		{
			return A_0.hmj.ᜀ(A_0.ᜐ().flu(this.GetRow(ref A_0)), this.GetColumn(ref A_0));
		}

		/// <summary>
		/// Returns the builder's current sheet; ExternalReference uses GetRange2 for its fixed
		/// sheet instead.
		/// </summary>
		protected CellRef GetRange(ref FormulaDecoder.ReferenceBuilder A_0)
		{
			return A_0.ᜐ();
		}
	}

	/// <summary>
	/// Plain cell reference with the fixed definition value 68 whose operand and array outputs push
	/// the resolved cell straight into the result sink.
	/// </summary>
	internal sealed class StoredReference : ReferenceBase
	{
		internal StoredReference(int A_0, bool A_1, int A_2, bool A_3) : base((ArgumentContext.FunctionDef)68, A_0, A_1, A_2, A_3)
		{
		}

		/// <summary>
		/// EmitOperand and EmitArray behave identically here: the cell source writes into A_1
		/// viewed as a ResultSink.
		/// </summary>
		internal override void EmitOperand(ref FormulaDecoder.ReferenceBuilder A_0, ArgumentRange A_1)
		{
			this.GetCellSource(ref A_0).ᜁ(ref A_0, (ResultSink)A_1);
		}

		internal override void EmitArray(ref FormulaDecoder.ReferenceBuilder A_0, ArgumentRange A_1)
		{
			this.GetCellSource(ref A_0).ᜁ(ref A_0, (ResultSink)A_1);
		}
	}

	/// <summary>
	/// Reference bound to a sheet chosen at construction; every value accessor is redirected
	/// through GetCellSource2 so reads and writes hit that sheet rather than the builder's current
	/// one.
	/// </summary>
	internal class ExternalReference : ReferenceBase
	{
		protected readonly BiffSheet Sheet;

		/// <summary>
		/// &amp;&amp; means the cast to ExternalReference runs only after base.EqualsReference
		/// returns true; two references then also need the same Sheet instance.
		/// </summary>
		internal override bool EqualsReference(ArgumentDescriptor A_0)
		{
			return base.EqualsReference(A_0) && this.Sheet == ((ExternalReference)A_0).Sheet;
		}

		public override int GetHashCode()
		{
			return HashUtil.CombineTwo(this.Sheet.GetBaseHashCode(), base.GetHashCode());
		}

		/// <summary>
		/// Flags: if either axis is relative, 1 plus 32 or 16 depending on A_6 is set; both
		/// relative adds ᜀ, otherwise ᜂ|ᜆ, e.g. column relative, row absolute, A_6 true gives 33
		/// with ᜂ|ᜆ.
		/// </summary>
		internal ExternalReference(ArgumentContext.FunctionDef A_0, BiffSheet A_1, int A_2, bool A_3, int A_4, bool A_5, bool A_6) : base(A_0, (FunctionFlags)(((A_3 | A_5) ? (1 | (A_6 ? 32 : 16)) : 0) | (int)((A_3 & A_5) ? FunctionFlags.ᜀ : (FunctionFlags.ᜂ | FunctionFlags.ᜆ))), A_2, A_3, A_4, A_5)
		{
			this.Sheet = A_1;
		}

		/// <summary>
		/// Hands the range its fixed sheet plus the resolved column and row instead of a cell
		/// value.
		/// </summary>
		internal override void EmitOperand(ref FormulaDecoder.ReferenceBuilder A_0, ArgumentRange A_1)
		{
			A_1.SetSheet(this.GetRange2(ref A_0), this.GetColumn2(ref A_0), this.GetRow2(ref A_0));
		}

		internal override void EmitArray(ref FormulaDecoder.ReferenceBuilder A_0, ArgumentRange A_1)
		{
			A_1.SetSheet(this.GetRange2(ref A_0), this.GetColumn2(ref A_0), this.GetRow2(ref A_0));
		}

		internal override int GetCellCount(ref FormulaDecoder.ReferenceBuilder A_0)
		{
			return this.GetCellSource2(ref A_0).ᜎ(ref A_0);
		}

		internal override int GetCellIndex(ref FormulaDecoder.ReferenceBuilder A_0, bool A_1)
		{
			return this.GetCellSource2(ref A_0).ᜀ(ref A_0, A_1);
		}

		internal override int GetNumber(ref FormulaDecoder.ReferenceBuilder A_0, ref double A_1)
		{
			return this.GetCellSource2(ref A_0).ᜀ(ref A_0, ref A_1);
		}

		internal override int GetText(ref FormulaDecoder.ReferenceBuilder A_0, ref EvalState A_1)
		{
			return this.GetCellSource2(ref A_0).ᜁ(ref A_0, ref A_1);
		}

		internal override int Compare(ref FormulaDecoder.ReferenceBuilder A_0, ArgumentDescriptor A_1)
		{
			return this.GetCellSource2(ref A_0).ᜀ(ref A_0, A_1);
		}

		internal override int CompareTo(ref FormulaDecoder.ReferenceBuilder A_0, ArgumentRange A_1)
		{
			return this.GetCellSource2(ref A_0).ᜁ(ref A_0, A_1);
		}

		internal override int GetError(ref FormulaDecoder.ReferenceBuilder A_0)
		{
			return this.GetCellSource2(ref A_0).ᜏ(ref A_0);
		}

		internal override void GetValue(ref FormulaDecoder.ReferenceBuilder A_0, ref BiffSheet.CellResult A_1)
		{
			this.GetCellSource2(ref A_0).ᜀ(ref A_0, ref A_1);
		}

		internal override void Clear(ref FormulaDecoder.ReferenceBuilder A_0)
		{
			this.GetCellSource2(ref A_0).ᜂ(ref A_0);
		}

		internal override bool IsBlank(ref FormulaDecoder.ReferenceBuilder A_0)
		{
			return this.GetCellSource2(ref A_0).ᜐ(ref A_0);
		}

		internal override double GetDouble(ref FormulaDecoder.ReferenceBuilder A_0)
		{
			return this.GetCellSource2(ref A_0).ᜑ(ref A_0);
		}

		internal override void Remove(ref FormulaDecoder.ReferenceBuilder A_0)
		{
			this.GetCellSource2(ref A_0).ᜌ(ref A_0);
		}

		internal override void StoreValue(ref FormulaDecoder.ReferenceBuilder A_0, ref EvalState A_1)
		{
			this.GetCellSource2(ref A_0).ᜂ(ref A_0, ref A_1);
		}

		/// <summary>
		/// Makes GetDynamicColumn compare the stored sheet with hnw, not the builder's sheet.
		/// </summary>
		internal override BiffSheet GetSheet(ref FormulaDecoder.ReferenceBuilder A_0)
		{
			return this.Sheet;
		}

		/// <summary>
		/// Same computation as GetRow; paired with GetColumn2 for the sheet-bound paths.
		/// </summary>
		protected int GetRow2(ref FormulaDecoder.ReferenceBuilder A_0)
		{
			int result;
			if (!this.IsRowRelative)
			{
				result = this.RowIndex;
			}
			else
			{
				result = (this.RowIndex + A_0.ᜣ() & 16383);
			}
			return result;
		}

		/// <summary>
		/// Same branching as GetColumn, with hnd choosing GetDynamicColumn, which here sees
		/// this.Sheet via the GetSheet override.
		/// </summary>
		protected int GetColumn2(ref FormulaDecoder.ReferenceBuilder A_0)
		{
			int result;
			if (this.IsColumnRelative)
			{
				if (!A_0.hnd)
				{
					result = (this.ColumnIndex + A_0.ᜤ() & 1048575);
				}
				else
				{
					result = this.GetDynamicColumn(ref A_0);
				}
			}
			else
			{
				result = this.ColumnIndex;
			}
			return result;
		}

		/// <summary>
		/// Selects the row on this.Sheet, then the column through hmj.ᜀ, mirroring GetCellSource
		/// with a fixed sheet.
		/// </summary>
		protected Calculation2 GetCellSource2(ref FormulaDecoder.ReferenceBuilder A_0)
		{
			return A_0.hmj.ᜀ(this.Sheet.flu(this.GetRow2(ref A_0)), this.GetColumn2(ref A_0));
		}

		/// <summary>
		/// The fixed sheet, returned as a CellRef for SetSheet and GetCellSource3.
		/// </summary>
		protected CellRef GetRange2(ref FormulaDecoder.ReferenceBuilder A_0)
		{
			return this.Sheet;
		}
	}

	/// <summary>
	/// Sheet-bound reference whose column and row are both always relative; GetRow3 and GetColumn3
	/// therefore skip the relative checks.
	/// </summary>
	internal class ExternalRangeReference : ExternalReference
	{
		/// <summary>
		/// Passes true for both relative flags, so the base flags always include ᜀ and 1 with 32 or
		/// 16 from A_4.
		/// </summary>
		internal ExternalRangeReference(ArgumentContext.FunctionDef A_0, BiffSheet A_1, int A_2, int A_3, bool A_4) : base(A_0, A_1, A_2, true, A_3, true, A_4)
		{
		}

		internal override void EmitOperand(ref FormulaDecoder.ReferenceBuilder A_0, ArgumentRange A_1)
		{
			A_1.SetSheet(this.GetRange2(ref A_0), this.GetColumn3(ref A_0), this.GetRow3(ref A_0));
		}

		internal override void EmitArray(ref FormulaDecoder.ReferenceBuilder A_0, ArgumentRange A_1)
		{
			A_1.SetSheet(this.GetRange2(ref A_0), this.GetColumn3(ref A_0), this.GetRow3(ref A_0));
		}

		internal override int GetCellCount(ref FormulaDecoder.ReferenceBuilder A_0)
		{
			return this.GetCellSource3(ref A_0).ᜎ(ref A_0);
		}

		internal override int GetCellIndex(ref FormulaDecoder.ReferenceBuilder A_0, bool A_1)
		{
			return this.GetCellSource3(ref A_0).ᜀ(ref A_0, A_1);
		}

		internal override int GetNumber(ref FormulaDecoder.ReferenceBuilder A_0, ref double A_1)
		{
			return this.GetCellSource3(ref A_0).ᜀ(ref A_0, ref A_1);
		}

		internal override int GetText(ref FormulaDecoder.ReferenceBuilder A_0, ref EvalState A_1)
		{
			return this.GetCellSource3(ref A_0).ᜁ(ref A_0, ref A_1);
		}

		internal override int Compare(ref FormulaDecoder.ReferenceBuilder A_0, ArgumentDescriptor A_1)
		{
			return this.GetCellSource3(ref A_0).ᜀ(ref A_0, A_1);
		}

		internal override int CompareTo(ref FormulaDecoder.ReferenceBuilder A_0, ArgumentRange A_1)
		{
			return this.GetCellSource3(ref A_0).ᜁ(ref A_0, A_1);
		}

		internal override int GetError(ref FormulaDecoder.ReferenceBuilder A_0)
		{
			return this.GetCellSource3(ref A_0).ᜏ(ref A_0);
		}

		internal override void GetValue(ref FormulaDecoder.ReferenceBuilder A_0, ref BiffSheet.CellResult A_1)
		{
			this.GetCellSource3(ref A_0).ᜀ(ref A_0, ref A_1);
		}

		internal override void Clear(ref FormulaDecoder.ReferenceBuilder A_0)
		{
			this.GetCellSource3(ref A_0).ᜂ(ref A_0);
		}

		internal override bool IsBlank(ref FormulaDecoder.ReferenceBuilder A_0)
		{
			return this.GetCellSource3(ref A_0).ᜐ(ref A_0);
		}

		internal override double GetDouble(ref FormulaDecoder.ReferenceBuilder A_0)
		{
			return this.GetCellSource3(ref A_0).ᜑ(ref A_0);
		}

		internal override void Remove(ref FormulaDecoder.ReferenceBuilder A_0)
		{
			this.GetCellSource3(ref A_0).ᜌ(ref A_0);
		}

		internal override void StoreValue(ref FormulaDecoder.ReferenceBuilder A_0, ref EvalState A_1)
		{
			this.GetCellSource3(ref A_0).ᜂ(ref A_0, ref A_1);
		}

		/// <summary>
		/// Like GetCellSource2 but uses the always-relative row and column helpers.
		/// </summary>
		protected Calculation2 GetCellSource3(ref FormulaDecoder.ReferenceBuilder A_0)
		{
			return A_0.hmj.ᜀ(this.GetRange2(ref A_0).flu(this.GetRow3(ref A_0)), this.GetColumn3(ref A_0));
		}

		/// <summary>
		/// Always adds the builder row offset and wraps within 14 bits, e.g. RowIndex 3 plus offset
		/// 2 gives 5.
		/// </summary>
		protected int GetRow3(ref FormulaDecoder.ReferenceBuilder A_0)
		{
			return this.RowIndex + A_0.ᜣ() & 16383;
		}

		/// <summary>
		/// Always offset-based: the simple wrap when hnd is false, otherwise GetDynamicColumn.
		/// </summary>
		protected int GetColumn3(ref FormulaDecoder.ReferenceBuilder A_0)
		{
			int result;
			if (!A_0.hnd)
			{
				result = (this.ColumnIndex + A_0.ᜤ() & 1048575);
			}
			else
			{
				result = this.GetDynamicColumn(ref A_0);
			}
			return result;
		}
	}

	/// <summary>
	/// Sheet-bound counterpart of StoredReference using definition value 68; both outputs push the
	/// cell from GetCellSource2 into the sink.
	/// </summary>
	internal sealed class StoredExternalReference : ExternalReference
	{
		internal StoredExternalReference(BiffSheet A_0, int A_1, bool A_2, int A_3, bool A_4, bool A_5) : base((ArgumentContext.FunctionDef)68, A_0, A_1, A_2, A_3, A_4, A_5)
		{
		}

		internal override void EmitOperand(ref FormulaDecoder.ReferenceBuilder A_0, ArgumentRange A_1)
		{
			this.GetCellSource2(ref A_0).ᜁ(ref A_0, (ResultSink)A_1);
		}

		internal override void EmitArray(ref FormulaDecoder.ReferenceBuilder A_0, ArgumentRange A_1)
		{
			this.GetCellSource2(ref A_0).ᜁ(ref A_0, (ResultSink)A_1);
		}
	}

	/// <summary>
	/// Always-relative, sheet-bound variant with definition value 68 that pushes the GetCellSource3
	/// cell into the sink.
	/// </summary>
	internal sealed class StoredExternalRangeReference : ExternalRangeReference
	{
		internal StoredExternalRangeReference(BiffSheet A_0, int A_1, int A_2, bool A_3) : base((ArgumentContext.FunctionDef)68, A_0, A_1, A_2, A_3)
		{
		}

		internal override void EmitOperand(ref FormulaDecoder.ReferenceBuilder A_0, ArgumentRange A_1)
		{
			this.GetCellSource3(ref A_0).ᜁ(ref A_0, (ResultSink)A_1);
		}

		internal override void EmitArray(ref FormulaDecoder.ReferenceBuilder A_0, ArgumentRange A_1)
		{
			this.GetCellSource3(ref A_0).ᜁ(ref A_0, (ResultSink)A_1);
		}
	}

	/// <summary>
	/// Reference addressed through a FormulaSource; it is resolved only when NameDefinition.ᜆ() is
	/// non-null and is the same object as ᜇ(), and every value path checks this.
	/// </summary>
	internal class NamedReference : ReferenceBase
	{
		/// <summary>
		/// Shared with other references; equality and hashing include it, and Attach and Close call
		/// into it.
		/// </summary>
		protected readonly FormulaSource NameDefinition;

		internal override bool EqualsReference(ArgumentDescriptor A_0)
		{
			return base.EqualsReference(A_0) && this.NameDefinition == ((NamedReference)A_0).NameDefinition;
		}

		public override int GetHashCode()
		{
			return HashUtil.CombineTwo(base.GetHashCode(), this.NameDefinition.GetBaseHashCode());
		}

		/// <summary>
		/// Flag rule matches ExternalReference except the relative case starts from 9 and the mixed
		/// or absolute case adds ᜄ, e.g. both absolute gives 0 plus ᜂ|ᜄ|ᜆ.
		/// </summary>
		internal NamedReference(ArgumentContext.FunctionDef A_0, FormulaSource A_1, int A_2, bool A_3, int A_4, bool A_5, bool A_6) : base(A_0, (FunctionFlags)(((A_3 | A_5) ? (9 | (A_6 ? 32 : 16)) : 0) | (int)((A_3 & A_5) ? FunctionFlags.ᜀ : (FunctionFlags.ᜂ | FunctionFlags.ᜄ | FunctionFlags.ᜆ))), A_2, A_3, A_4, A_5)
		{
			this.NameDefinition = A_1;
		}

		/// <summary>
		/// Plain accessor for NameDefinition, marked SpecialName.
		/// </summary>
		[SpecialName]
		internal FormulaSource Source()
		{
			return this.NameDefinition;
		}

		/// <summary>
		/// Counterpart of Attach: when ᜦ() is 0 the name is notified through ᝧ before the base
		/// close runs.
		/// </summary>
		internal override void Close()
		{
			if (this.ᜦ() == 0u)
			{
				this.NameDefinition.ᝧ();
			}
			base.Close();
		}

		/// <summary>
		/// Gives the range the name source with resolved coordinates instead of a value.
		/// </summary>
		internal override void EmitOperand(ref FormulaDecoder.ReferenceBuilder A_0, ArgumentRange A_1)
		{
			A_1.SetSource(this.NameDefinition, this.GetColumn(ref A_0), this.GetRow(ref A_0));
		}

		internal override void EmitArray(ref FormulaDecoder.ReferenceBuilder A_0, ArgumentRange A_1)
		{
			A_1.SetSource(this.NameDefinition, this.GetColumn(ref A_0), this.GetRow(ref A_0));
		}

		/// <summary>
		/// Like the other accessors, goes through GetResolvedSource, so an unresolved name answers
		/// from a #REF! source.
		/// </summary>
		internal override int GetCellCount(ref FormulaDecoder.ReferenceBuilder A_0)
		{
			return this.GetResolvedSource(ref A_0).ᜎ(ref A_0);
		}

		internal override int GetCellIndex(ref FormulaDecoder.ReferenceBuilder A_0, bool A_1)
		{
			return this.GetResolvedSource(ref A_0).ᜀ(ref A_0, A_1);
		}

		internal override int GetNumber(ref FormulaDecoder.ReferenceBuilder A_0, ref double A_1)
		{
			return this.GetResolvedSource(ref A_0).ᜀ(ref A_0, ref A_1);
		}

		internal override int GetText(ref FormulaDecoder.ReferenceBuilder A_0, ref EvalState A_1)
		{
			return this.GetResolvedSource(ref A_0).ᜁ(ref A_0, ref A_1);
		}

		internal override int Compare(ref FormulaDecoder.ReferenceBuilder A_0, ArgumentDescriptor A_1)
		{
			return this.GetResolvedSource(ref A_0).ᜀ(ref A_0, A_1);
		}

		internal override int CompareTo(ref FormulaDecoder.ReferenceBuilder A_0, ArgumentRange A_1)
		{
			return this.GetResolvedSource(ref A_0).ᜁ(ref A_0, A_1);
		}

		internal override int GetError(ref FormulaDecoder.ReferenceBuilder A_0)
		{
			return this.GetResolvedSource(ref A_0).ᜏ(ref A_0);
		}

		internal override void GetValue(ref FormulaDecoder.ReferenceBuilder A_0, ref BiffSheet.CellResult A_1)
		{
			this.GetResolvedSource(ref A_0).ᜀ(ref A_0, ref A_1);
		}

		/// <summary>
		/// Resolved names clear through the bound cell; otherwise the builder bounds are set to
		/// this single cell before the name itself is asked to clear.
		/// </summary>
		internal override void Clear(ref FormulaDecoder.ReferenceBuilder A_0)
		{
			if (this.IsResolved())
			{
				this.GetResolvedSource(ref A_0).ᜂ(ref A_0);
				return;
			}
			this.SetBounds(ref A_0);
			this.NameDefinition.ᜀ(ref A_0);
		}

		internal override bool IsBlank(ref FormulaDecoder.ReferenceBuilder A_0)
		{
			return this.GetResolvedSource(ref A_0).ᜐ(ref A_0);
		}

		internal override double GetDouble(ref FormulaDecoder.ReferenceBuilder A_0)
		{
			return this.GetResolvedSource(ref A_0).ᜑ(ref A_0);
		}

		/// <summary>
		/// Definition ᝄ, the one StoredNamedReference uses, lets the resolved cell write via hdg;
		/// any other definition calls hqg and hql on the builder before handing the name and
		/// coordinates to ᜌ().
		/// </summary>
		internal override void WriteToken(ref FormulaDecoder.ReferenceBuilder A_0)
		{
			if (this.glc() == ArgumentContext.FunctionDef.ᝄ)
			{
				this.GetResolvedSource(ref A_0).hdg(ref A_0);
				return;
			}
			A_0.hqg();
			A_0.hql();
			A_0.ᜌ().ᜀ(this.NameDefinition, this.GetColumn(ref A_0), this.GetRow(ref A_0));
		}

		/// <summary>
		/// Same split as Clear: the bound cell when resolved, otherwise single-cell bounds and then
		/// NameDefinition.ᜂ.
		/// </summary>
		internal override void Remove(ref FormulaDecoder.ReferenceBuilder A_0)
		{
			if (this.IsResolved())
			{
				this.GetResolvedSource(ref A_0).ᜌ(ref A_0);
				return;
			}
			this.SetBounds(ref A_0);
			this.NameDefinition.ᜂ(ref A_0);
		}

		internal override void StoreValue(ref FormulaDecoder.ReferenceBuilder A_0, ref EvalState A_1)
		{
			this.GetResolvedSource(ref A_0).ᜂ(ref A_0, ref A_1);
		}

		internal override ArgumentDescriptor Accept(FormulaBinder A_0)
		{
			return A_0.ghq(this);
		}

		/// <summary>
		/// Fills the builder bounds like ReferenceBase.Evaluate but lets the name evaluate them;
		/// unlike the base, the column widening ignores hpt().
		/// </summary>
		internal override EvaluationResult Evaluate(ref FormulaDecoder.ReferenceBuilder A_0, int A_1, EvalContext A_2)
		{
			A_0.hmv = (A_0.hmx = this.GetRow(ref A_0));
			A_0.hmu = this.GetColumn(ref A_0);
			// Relative columns span A_1 cells, e.g. column 7 with A_1 = 3 gives end column 9.
			A_0.hmw = (this.IsColumnRelative ? (A_0.hmu + A_1 - 1) : A_0.hmu);
			if (!A_0.hna)
			{
				A_0.hmy = (A_0.hmz = 1);
			}
			else
			{
				// With hna set, both ends grow by the extents minus one, e.g. row 4 with hmz = 3
				// gives hmx = 6.
				A_0.hmw += A_0.hmy - 1;
				A_0.hmx += A_0.hmz - 1;
			}
			if (this.NameDefinition.ᜀ(ref A_0, this, A_2))
			{
				return EvaluationResult.ᜀ;
			}
			return EvaluationResult.ᜁ | EvaluationResult.ᜂ;
		}

		/// <summary>
		/// Passes the resolved column and row to the name so it can bind against them.
		/// </summary>
		internal override void Bind(ref FormulaDecoder.ReferenceBuilder A_0)
		{
			this.NameDefinition.ᜀ(ref A_0, this.GetColumn(ref A_0), this.GetRow(ref A_0));
		}

		internal override FormulaSource GetNameDefinition()
		{
			return this.NameDefinition;
		}

		/// <summary>
		/// Bound sheet when resolved, null otherwise; a null here never equals hnw in
		/// GetDynamicColumn, so that method takes its offset branch.
		/// </summary>
		internal override BiffSheet GetSheet(ref FormulaDecoder.ReferenceBuilder A_0)
		{
			Bindings.Binding binding = this.NameDefinition.ᜆ();
			BiffSheet sheet;
			if (binding != null && binding == this.NameDefinition.ᜇ())
			{
				sheet = binding.ᜉ();
			}
			else
			{
				sheet = null;
			}
			return sheet;
		}

		/// <summary>
		/// Same rule as GetSheet; a null result makes BuildArea return null.
		/// </summary>
		internal override BiffSheet ResolveSheet(BiffSheet A_0)
		{
			Bindings.Binding binding = this.NameDefinition.ᜆ();
			BiffSheet sheet;
			if (binding != null && binding == this.NameDefinition.ᜇ())
			{
				sheet = binding.ᜉ();
			}
			else
			{
				sheet = null;
			}
			return sheet;
		}

		/// <summary>
		/// Resolution test shared by Clear and Remove; GetSheet, ResolveSheet and GetResolvedSource
		/// repeat it inline.
		/// </summary>
		internal bool IsResolved()
		{
			Bindings.Binding binding = this.NameDefinition.ᜆ();
			return binding != null && binding == this.NameDefinition.ᜇ();
		}

		/// <summary>
		/// Base attach runs first so ᜦ() reflects the attached state before the name is notified
		/// through ᝬ.
		/// </summary>
		internal override void Attach(FormulaDecoder A_0)
		{
			base.Attach(A_0);
			if (this.ᜦ() == 0u)
			{
				this.NameDefinition.ᝬ();
			}
		}

		/// <summary>
		/// The name decides through NameDefinition.ᜀ whether the base save runs; base.SaveTo gets
		/// null as its descriptor because the A_1 calls already surround the whole step here.
		/// </summary>
		internal override void SaveTo(ref FormulaDecoder.ReferenceBuilder A_0, ArgumentDescriptor A_1, ref EvalState A_2)
		{
			ArgumentDescriptor.ᜀ(A_1, ref A_2);
			if (this.NameDefinition.ᜀ(ref A_0, ref A_2))
			{
				base.SaveTo(ref A_0, null, ref A_2);
			}
			ArgumentDescriptor.ᜁ(A_1, ref A_2);
		}

		/// <summary>
		/// Same encoding as ReferenceBase.WriteTokens but with hot passed as false, no +8 opcode
		/// shift, and the name written between the opcode and the coordinates.
		/// </summary>
		internal override void WriteTokens(ref FormulaDecoder.ReferenceBuilder A_0)
		{
			int column = this.ColumnIndex;
			int row = (int)this.RowIndex;
			bool flag = ArgumentDescriptor.ᜀ(ref column, 65535, A_0.hos.gjw, this.IsColumnRelative, A_0.ᜤ(), false) && ArgumentDescriptor.ᜀ(ref row, 255, (int)A_0.hos.gjx, this.IsRowRelative, A_0.ᜣ(), false);
			if (!flag)
			{
				// When a coordinate fails its range check the builder receives the name alone
				// instead of an encoded reference.
				A_0.ᜀ(this.NameDefinition);
			}
			else
			{
				A_0.hos.ᜀ(this.glc());
				A_0.hos.ᜀ(this.NameDefinition);
				A_0.hos.gjy(column);
				if (this.IsColumnRelative)
				{
					row |= 32768;
				}
				if (this.IsRowRelative)
				{
					row |= 16384;
				}
				A_0.hos.gjy(row);
			}
		}

		/// <summary>
		/// Unresolved names get a Calculation2 built from CellRef.ᜀ with ValueError.Ref, so callers
		/// never receive null from this method.
		/// </summary>
		protected Calculation2 GetResolvedSource(ref FormulaDecoder.ReferenceBuilder A_0)
		{
			Bindings.Binding binding = this.NameDefinition.ᜆ();
			Calculation2 result;
			if (binding != null && binding == this.NameDefinition.ᜇ())
			{
				result = binding.ᜀ(ref A_0, this.GetColumn(ref A_0), this.GetRow(ref A_0));
			}
			else
			{
				result = CellRef.ᜀ(ref A_0, ValueError.Ref);
			}
			return result;
		}

		/// <summary>
		/// Rebuilds through the factory with the name source; it passes ᜆ() and ᜂ() where
		/// ReferenceBase passes the stored column and row.
		/// </summary>
		protected override ArgumentDescriptor CreateOperand(ref FormulaDecoder.ParseState A_0, ArgumentContext.FunctionDef A_1)
		{
			return A_0.ᜈ().ᜀ(A_1, this.NameDefinition, this.ᜆ(), this.IsColumnRelative, this.ᜂ(), this.IsRowRelative, A_0.ᜆ());
		}

		/// <summary>
		/// Collapses the builder bounds to this one cell, start equal to end on both axes, for the
		/// unresolved Clear and Remove paths.
		/// </summary>
		private void SetBounds(ref FormulaDecoder.ReferenceBuilder A_0)
		{
			A_0.hmu = (A_0.hmw = this.GetColumn(ref A_0));
			A_0.hmv = (A_0.hmx = this.GetRow(ref A_0));
		}
	}

	/// <summary>
	/// Named reference fixed to definition ᝄ, so WriteToken takes its hdg branch; both outputs push
	/// the resolved or #REF! cell into the sink.
	/// </summary>
	internal sealed class StoredNamedReference : NamedReference
	{
		internal StoredNamedReference(FormulaSource A_0, int A_1, bool A_2, int A_3, bool A_4, bool A_5) : base(ArgumentContext.FunctionDef.ᝄ, A_0, A_1, A_2, A_3, A_4, A_5)
		{
		}

		internal override void EmitOperand(ref FormulaDecoder.ReferenceBuilder A_0, ArgumentRange A_1)
		{
			this.GetResolvedSource(ref A_0).ᜁ(ref A_0, (ResultSink)A_1);
		}

		internal override void EmitArray(ref FormulaDecoder.ReferenceBuilder A_0, ArgumentRange A_1)
		{
			this.GetResolvedSource(ref A_0).ᜁ(ref A_0, (ResultSink)A_1);
		}
	}

	/// <summary>
	/// Operand that never resolves: every value, write and output path produces ValueError.Ref.
	/// </summary>
	internal sealed class ErrorReference : ᡥ
	{
		internal ErrorReference(ArgumentContext.FunctionDef A_0) : base(A_0, FunctionFlags.ᜄ | FunctionFlags.ᜇ | FunctionFlags.ᜋ)
		{
		}

		internal override void EmitOperand(ref FormulaDecoder.ReferenceBuilder A_0, ArgumentRange A_1)
		{
			((ResultSink)A_1).ᜁ(ref A_0, ValueError.Ref);
		}

		internal override void EmitArray(ref FormulaDecoder.ReferenceBuilder A_0, ArgumentRange A_1)
		{
			((ResultSink)A_1).ᜁ(ref A_0, ValueError.Ref);
		}

		internal override void GetValue(ref FormulaDecoder.ReferenceBuilder A_0, ref BiffSheet.CellResult A_1)
		{
			A_1.ᜀ(A_0.hns, ValueError.Ref);
		}

		/// <summary>
		/// Records #REF! on the builder and returns 0.0, so numeric callers must check the
		/// builder's error state.
		/// </summary>
		internal override double GetDouble(ref FormulaDecoder.ReferenceBuilder A_0)
		{
			A_0.ᜀ(ValueError.Ref);
			return 0.0;
		}

		internal override void Remove(ref FormulaDecoder.ReferenceBuilder A_0)
		{
			A_0.ᜀ(ValueError.Ref);
		}

		/// <summary>
		/// Records the error, then calls ᜅ(0) on the evaluation state.
		/// </summary>
		internal override void StoreValue(ref FormulaDecoder.ReferenceBuilder A_0, ref EvalState A_1)
		{
			A_0.ᜀ(ValueError.Ref);
			A_1.ᜅ(0);
		}

		/// <summary>
		/// When ᜃ() is false the instance is reused; otherwise the binder receives a fresh copy
		/// with the same definition.
		/// </summary>
		internal override ArgumentDescriptor Accept(FormulaBinder A_0)
		{
			if (!A_0.ᜃ())
			{
				return this;
			}
			return A_0.ᜁ(new ErrorReference(this.glc()));
		}

		/// <summary>
		/// Applies the fixed flag value 1096 through ᜁ on each reset.
		/// </summary>
		internal override void Reset(FormulaDecoder A_0)
		{
			this.ᜁ(A_0, (FunctionFlags)1096);
		}

		/// <summary>
		/// Stores the #REF! value obtained from hpw() into the state, with the A_1 calls around the
		/// step as in the other SaveTo methods.
		/// </summary>
		internal override void SaveTo(ref FormulaDecoder.ReferenceBuilder A_0, ArgumentDescriptor A_1, ref EvalState A_2)
		{
			ArgumentDescriptor.ᜀ(A_1, ref A_2);
			A_2.ᜄ(A_0.hpw().ᜀ(ValueError.Ref));
			this.ᜀ(ref A_0, ref A_2);
			ArgumentDescriptor.ᜁ(A_1, ref A_2);
		}

		/// <summary>
		/// Writes the definition opcode followed by ᜄ(4); no coordinates are encoded.
		/// </summary>
		internal override void WriteTokens(ref FormulaDecoder.ReferenceBuilder A_0)
		{
			A_0.hos.ᜀ(this.glc());
			A_0.hos.ᜄ(4);
		}
	}

	/// <summary>
	/// Error operand that still holds a name source, so equality, hashing, binding and token output
	/// include that name while every value path yields #REF!.
	/// </summary>
	internal sealed class StoredErrorReference : ᡥ
	{
		/// <summary>
		/// Assigned only in the constructor; Accept creates a new instance rather than changing it.
		/// </summary>
		private FormulaSource NameDefinition;

		internal override bool EqualsReference(ArgumentDescriptor A_0)
		{
			return base.EqualsReference(A_0) && this.NameDefinition == ((StoredErrorReference)A_0).NameDefinition;
		}

		public override int GetHashCode()
		{
			return HashUtil.CombineTwo(base.GetHashCode(), this.NameDefinition.GetBaseHashCode());
		}

		/// <summary>
		/// Uses the same fixed flags as ErrorReference.
		/// </summary>
		internal StoredErrorReference(ArgumentContext.FunctionDef A_0, FormulaSource A_1) : base(A_0, FunctionFlags.ᜄ | FunctionFlags.ᜇ | FunctionFlags.ᜋ)
		{
			this.NameDefinition = A_1;
		}

		/// <summary>
		/// Same pairing as NamedReference: ᝧ runs on the name only when ᜦ() is 0, before the base
		/// close.
		/// </summary>
		internal override void Close()
		{
			if (this.ᜦ() == 0u)
			{
				this.NameDefinition.ᝧ();
			}
			base.Close();
		}

		internal override void EmitOperand(ref FormulaDecoder.ReferenceBuilder A_0, ArgumentRange A_1)
		{
			((ResultSink)A_1).ᜁ(ref A_0, ValueError.Ref);
		}

		internal override void EmitArray(ref FormulaDecoder.ReferenceBuilder A_0, ArgumentRange A_1)
		{
			((ResultSink)A_1).ᜁ(ref A_0, ValueError.Ref);
		}

		internal override void GetValue(ref FormulaDecoder.ReferenceBuilder A_0, ref BiffSheet.CellResult A_1)
		{
			A_1.ᜀ(A_0.hns, ValueError.Ref);
		}

		internal override double GetDouble(ref FormulaDecoder.ReferenceBuilder A_0)
		{
			A_0.ᜀ(ValueError.Ref);
			return 0.0;
		}

		internal override void Remove(ref FormulaDecoder.ReferenceBuilder A_0)
		{
			A_0.ᜀ(ValueError.Ref);
		}

		internal override void StoreValue(ref FormulaDecoder.ReferenceBuilder A_0, ref EvalState A_1)
		{
			A_0.ᜀ(ValueError.Ref);
			A_1.ᜅ(0);
		}

		/// <summary>
		/// The binder may map the name to another source through ᢁ; the instance is reused only
		/// when ᜃ() is false and the mapping returned the same object.
		/// </summary>
		internal override ArgumentDescriptor Accept(FormulaBinder A_0)
		{
			FormulaSource source = A_0.ᢁ(this.NameDefinition);
			if (!A_0.ᜃ() && source == this.NameDefinition)
			{
				return this;
			}
			return A_0.ᜁ(new StoredErrorReference(this.glc(), source));
		}

		internal override FormulaSource GetNameDefinition()
		{
			return this.NameDefinition;
		}

		internal override void Reset(FormulaDecoder A_0)
		{
			this.ᜁ(A_0, (FunctionFlags)1096);
		}

		internal override void Attach(FormulaDecoder A_0)
		{
			base.Attach(A_0);
			if (this.ᜦ() == 0u)
			{
				this.NameDefinition.ᝬ();
			}
		}

		/// <summary>
		/// The #REF! value is stored only when the name's ᜀ call returns true, while this.ᜀ runs in
		/// both cases.
		/// </summary>
		internal override void SaveTo(ref FormulaDecoder.ReferenceBuilder A_0, ArgumentDescriptor A_1, ref EvalState A_2)
		{
			ArgumentDescriptor.ᜀ(A_1, ref A_2);
			if (this.NameDefinition.ᜀ(ref A_0, ref A_2))
			{
				A_2.ᜄ(A_0.hpw().ᜀ(ValueError.Ref));
			}
			this.ᜀ(ref A_0, ref A_2);
			ArgumentDescriptor.ᜁ(A_1, ref A_2);
		}

		/// <summary>
		/// Like ErrorReference.WriteTokens but with the name source written between the opcode and
		/// ᜄ(4).
		/// </summary>
		internal override void WriteTokens(ref FormulaDecoder.ReferenceBuilder A_0)
		{
			A_0.hos.ᜀ(this.glc());
			A_0.hos.ᜀ(this.NameDefinition);
			A_0.hos.ᜄ(4);
		}
	}
}
