using System;
using System.Collections.Generic;

internal partial class BondFunctions
{
	/// <summary>
	/// A book that formulas of a workbook refer to: the workbook itself or another book, named as
	/// the formula spells it ([Book.xlsx]). Its parts are the book's sheets by position; a part
	/// reads as its sheet while the book is open. The names of another book (used as
	/// [Book.xlsx]Rate) are kept with it. Parses hold a reference while they run
	/// (IBufferedCounter, see CalcSlot).
	/// </summary>
	internal sealed partial class ResolvedRef : ObjectBase, IBufferedCounter
	{
		private readonly global::EvaluationContext owner;
		private readonly string bookName;
		private global::EvaluationContext book;
		private readonly List<ResolvedRefPart> parts = new List<ResolvedRefPart>();
		private DefinedName.DefinedNameCollection names;
		private uint holds;
		private int number;
		private int linkCount;
		private BookLink link;

		/// <summary>The reference of owner to book: book is owner for the workbook itself; bookName is null then.</summary>
		internal ResolvedRef(global::EvaluationContext owner, global::EvaluationContext book, string bookName)
		{
			this.owner = owner;
			this.book = book;
			this.bookName = bookName;
		}

		/// <summary>The open book the reference reads, null while another book is not open.</summary>
		internal global::EvaluationContext GetBook()
		{
			return this.book;
		}

		internal global::EvaluationContext ᜍ()
		{
			return this.book;
		}

		/// <summary>The book is now open (or closed, with null).</summary>
		internal void SetBook(global::EvaluationContext value)
		{
			this.book = value;
		}

		/// <summary>The workbook that holds the reference.</summary>
		internal global::EvaluationContext GetOwner()
		{
			return this.owner;
		}

		internal string GetBookName()
		{
			return this.bookName;
		}

		/// <summary>Another book than the one the formulas are in.</summary>
		internal bool IsExternal()
		{
			return this.bookName != null;
		}

		internal bool ᜇ()
		{
			return this.IsExternal();
		}

		/// <summary>Whether the book's cells can be read (the book is open).</summary>
		internal bool IsAvailable()
		{
			return this.book != null;
		}

		/// <summary>The part of the sheet at index of the book (the part is kept when the book closes).</summary>
		internal ResolvedRefPart GetPart(int index)
		{
			if (index < 0)
			{
				return null;
			}
			while (this.parts.Count <= index)
			{
				this.parts.Add(new ResolvedRefPart(this, this.parts.Count));
			}
			return this.parts[index];
		}

		internal ResolvedRefPart ᜀ(int index)
		{
			return this.GetPart(index);
		}

		/// <summary>The part of the sheet a reference names (Sheet2), null when the open book has no such sheet.</summary>
		internal ResolvedRefPart ᜀ(FormatCursor sheetName)
		{
			if (this.book == null)
			{
				string text = sheetName.ToString();
				for (int i = 0; i < this.parts.Count; i++)
				{
					if (string.Equals(this.parts[i].GetName(), text, StringComparison.OrdinalIgnoreCase))
					{
						return this.parts[i];
					}
				}
				ResolvedRefPart part = this.GetPart(this.parts.Count);
				part.SetName(text);
				return part;
			}
			Worksheet2 sheet = this.book.ᜀ(sheetName);
			return sheet != null ? this.ᜀ(sheet) : null;
		}

		internal ResolvedRefPart ᜀ(Worksheet2 sheet)
		{
			if (this.book == null)
			{
				return null;
			}
			int index = this.book.IndexOf(sheet);
			return index < 0 ? null : this.GetPart(index);
		}

		/// <summary>How many sheets the book has (the parts known while it is not open).</summary>
		internal int ᜌ()
		{
			return this.book != null ? this.book.SheetCount() : this.parts.Count;
		}

		/// <summary>The names kept for another book.</summary>
		internal DefinedName.DefinedNameCollection GetDefinedNames()
		{
			if (this.names == null)
			{
				this.names = new DefinedName.DefinedNameCollection(this);
			}
			return this.names;
		}

		internal DefinedName.DefinedNameCollection ᜐ()
		{
			return this.GetDefinedNames();
		}

		public void Reserve()
		{
			this.holds++;
		}

		public void Release()
		{
			if (this.holds != 0u)
			{
				this.holds--;
			}
		}

		public uint GetCount()
		{
			return this.holds;
		}

		/// <summary>
		/// A SUPBOOK record: the workbook itself (marker 0x0401), the add-in functions (0x3A01), or
		/// another book by its path with the names of its sheets. The reference joins the stream's
		/// list, which EXTERNSHEET entries and formulas index.
		/// </summary>
		internal static void Read(RecordWriter reader)
		{
			global::EvaluationContext owner = reader.GetWorkbook();
			int sheets = reader.ReadUInt16();
			int length = reader.ReadUInt16();
			ResolvedRef reference;
			if (length == 0x0401)
			{
				reference = new ResolvedRef(owner, owner, null);
			}
			else if (length == 0x3A01)
			{
				reference = new ResolvedRef(owner, null, string.Empty);
			}
			else
			{
				CharBuffer text = new CharBuffer(length);
				reader.ᜀ(length, reader.ReadByte(), ref text);
				string path = text.ToString();
				// A path that starts with the character 1 is encoded; the book's name follows it.
				reference = new ResolvedRef(owner, null, path.Length != 0 && path[0] == '\u0001' ? path.Substring(1) : path);
				for (int i = 0; i < sheets; i++)
				{
					CharBuffer name = new CharBuffer(0);
					reader.ReadString(ref name);
					reference.GetPart(i).SetName(name.ToString());
				}
			}
			reader.State.ᜅ.ᜀ(reference);
		}

		/// <summary>
		/// The book's number in the workbook's links: 0 for the workbook itself, another book 1, 2, ...
		/// in the order the workbook first writes them (a file's [1]Sheet1!A1 names its first link).
		/// </summary>
		internal int ede()
		{
			if (!this.IsExternal())
			{
				return 0;
			}
			if (this.number == 0)
			{
				ResolvedRef self = this.owner.ᜂ(false);
				this.number = ++self.linkCount;
			}
			return this.number;
		}

		/// <summary>The book's text (see BookLink).</summary>
		internal BookLink ᜋ()
		{
			if (this.link == null)
			{
				this.link = new BookLink(this);
			}
			return this.link;
		}

		internal BookLink ᜁ()
		{
			return this.ᜋ();
		}

		/// <summary>The add-in functions' link: it names no file.</summary>
		internal bool ᜉ()
		{
			return this.bookName != null && this.bookName.Length == 0;
		}

		/// <summary>Another book, named by a path that may leave out its folder (it is then the workbook's).</summary>
		internal bool ᜃ()
		{
			return this.IsExternal();
		}

		/// <summary>
		/// The text of a linked book: its path as the link spells it, its name while it is open,
		/// and whether names read with the link wait for a recalculation (egj).
		/// </summary>
		internal sealed class BookLink
		{
			private readonly ResolvedRef owner;
			internal bool egj;

			internal BookLink(ResolvedRef owner)
			{
				this.owner = owner;
			}

			/// <summary>The path as the link spells it (C:\Data\Book.xlsx).</summary>
			internal CharBuffer ᜄ()
			{
				return new CharBuffer(this.owner.bookName ?? string.Empty);
			}

			/// <summary>The name of the open book (Book.xlsx), else the path.</summary>
			internal CharBuffer ᜂ()
			{
				global::EvaluationContext book = this.owner.book;
				return book != null && this.owner.IsExternal() ? new CharBuffer(book.Name) : this.ᜄ();
			}

			/// <summary>The book's part of a name's reference written in from (Book.xlsx!); nothing for from's own names.</summary>
			internal bool ᜀ(global::EvaluationContext from, ref CharBuffer buffer)
			{
				if (this.owner.IsExternal() && this.owner.GetBook() != from)
				{
					CharBuffer text = this.owner.IsAvailable() ? this.ᜂ() : this.ᜄ();
					buffer.ᜁ(ref text);
					buffer.ᜃ('!');
				}
				return true;
			}
		}

		/// <summary>An area over the book lets go of it.</summary>
		internal void ᝧ()
		{
			this.Release();
		}

		internal void ᝬ()
		{
			this.Release();
		}

		/// <summary>The book is the workbook the formulas are in.</summary>
		internal bool ᜊ()
		{
			return !this.IsExternal();
		}

		internal bool ᜄ()
		{
			return this.IsAvailable();
		}

		internal bool ᜅ()
		{
			return this.IsExternal();
		}

		/// <summary>The workbook set of the open book (null while it is not open).</summary>
		internal CalcEngine ᝦ()
		{
			return this.book == null ? null : this.book.czp;
		}

		// ---- an area over the sheets first..last (the state holds its rows and columns) ----
		// The sheets move the state's columns on as they read them, so each sheet starts from the area again.

		internal void ᜀ(ref CalculationEngine.EvalState state, int first, int last)
		{
			Range2 area = new Range2(state.EvalDepth, state.Counter, state.RecursionLevel, state.FnNesting);
			for (int i = first; i <= last; i++)
			{
				ResolvedRef.ToState(ref state, area);
				this.GetPart(i).ᜀ(ref state);
			}
		}

		internal void ᜁ(ref CalculationEngine.EvalState state, int first, int last)
		{
			Range2 area = new Range2(state.EvalDepth, state.Counter, state.RecursionLevel, state.FnNesting);
			for (int i = first; i <= last; i++)
			{
				ResolvedRef.ToState(ref state, area);
				this.GetPart(i).ᜁ(ref state);
			}
		}

		internal void ᜂ(ref CalculationEngine.EvalState state, int first, int last)
		{
			Range2 area = new Range2(state.EvalDepth, state.Counter, state.RecursionLevel, state.FnNesting);
			for (int i = first; i <= last; i++)
			{
				ResolvedRef.ToState(ref state, area);
				this.GetPart(i).ᜂ(ref state);
			}
		}

		private static void ToState(ref CalculationEngine.EvalState state, Range2 area)
		{
			state.EvalDepth = area.FirstRow();
			state.RecursionLevel = area.LastRow();
			state.Counter = area.FirstColumn();
			state.FnNesting = area.LastColumn();
		}

		/// <summary>The cells of every sheet are calculated; false while one of them is not done.</summary>
		internal bool ᜀ(ref CalculationEngine.EvalState state, int first, int last, Operand operand)
		{
			for (int i = first; i <= last; i++)
			{
				if (!this.GetPart(i).ᜁ(ref state, operand))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>The cells an argument reads are calculated on each sheet; true when one of them took over.</summary>
		internal bool ᜀ(ref CalculationEngine.EvalState state, int first, int last, Expression expression, OperandRank rank)
		{
			for (int i = first; i <= last; i++)
			{
				Worksheet2 sheet = this.GetPart(i).GetSheet();
				if (sheet != null && sheet.EvaluateColumns(ref state, expression, rank))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>A sheet of the book, as a part of a 3-D reference (Sheet1:Sheet3!A1 has two).</summary>
		internal class Binding
		{
			protected readonly ResolvedRef owner;
			protected readonly int index;
			private string name;

			internal Binding(ResolvedRef owner, int index)
			{
				this.owner = owner;
				this.index = index;
			}

			internal ResolvedRef GetOwner()
			{
				return this.owner;
			}

			internal int GetIndex()
			{
				return this.index;
			}

			internal int ᜆ()
			{
				return this.index;
			}

			/// <summary>The sheet while the book is open, else null.</summary>
			internal Worksheet2 GetSheet()
			{
				global::EvaluationContext book = this.owner.GetBook();
				if (book == null || this.index >= book.SheetCount())
				{
					return null;
				}
				return book.GetSheet(this.index);
			}

			internal Worksheet2 ᜉ()
			{
				return this.GetSheet();
			}

			internal WorksheetBase GetCellRef()
			{
				return this.GetSheet();
			}

			/// <summary>The sheet's name: the open sheet's, else the one the reference spelled.</summary>
			internal string GetName()
			{
				Worksheet2 sheet = this.GetSheet();
				return sheet != null ? ((SpreadsheetGear.ISheet)sheet).Name : this.name;
			}

			internal void SetName(string value)
			{
				this.name = value;
			}

			internal Worksheet2 GetLength()
			{
				return this.GetSheet();
			}

			internal ResolvedRef ᜈ()
			{
				return this.owner;
			}

			/// <summary>The sheet the part reads (null while the book is not open).</summary>
			internal WorksheetBase ᜄ()
			{
				return this.GetCellRef();
			}

			internal CharBuffer ᜇ()
			{
				return new CharBuffer(this.GetName() ?? string.Empty);
			}

			internal int ᜃ()
			{
				return HashUtil.CombineTwo(this.owner.GetBaseHashCode(), this.index);
			}
		}

		internal sealed class ResolvedRefPart : Binding
		{
			internal ResolvedRefPart(ResolvedRef owner, int index)
				: base(owner, index)
			{
			}

			// ---- the area of the state (rows EvalDepth..RecursionLevel, columns Counter..FnNesting) on the part's sheet; #REF! without it ----

			/// <summary>The values of the area into the state's running result.</summary>
			internal void ᜀ(ref CalculationEngine.EvalState state)
			{
				WorksheetBase sheet = this.GetCellRef();
				if (sheet == null)
				{
					state.SetError(SpreadsheetGear.ValueError.Ref);
					return;
				}
				sheet.ForEachCell(ref state);
			}

			/// <summary>The area's cells take the state's value (see WorksheetBase.ApplyToRange).</summary>
			internal void ᜁ(ref CalculationEngine.EvalState state)
			{
				WorksheetBase sheet = this.GetCellRef();
				if (sheet != null)
				{
					sheet.ApplyToRange(ref state);
				}
			}

			internal void ᜂ(ref CalculationEngine.EvalState state)
			{
				WorksheetBase sheet = this.GetCellRef();
				if (sheet == null)
				{
					state.SetError(SpreadsheetGear.ValueError.Ref);
					return;
				}
				sheet.ClearRange(ref state);
			}

			internal void ᜀ(ref CalculationEngine.EvalState state, RangeShape areas)
			{
				WorksheetBase sheet = this.GetCellRef();
				if (sheet == null)
				{
					state.SetError(SpreadsheetGear.ValueError.Ref);
					return;
				}
				sheet.WriteRange(ref state, areas);
			}

			/// <summary>The area's values into operand.</summary>
			internal void ᜀ(ref CalculationEngine.EvalState state, Operand operand)
			{
				WorksheetBase sheet = this.GetCellRef();
				if (sheet == null)
				{
					state.SetError(SpreadsheetGear.ValueError.Ref);
					operand.SetError(SpreadsheetGear.ValueError.Ref);
					return;
				}
				sheet.Calculate(ref state, operand);
			}

			internal bool ᜁ(ref CalculationEngine.EvalState state, Operand operand)
			{
				WorksheetBase sheet = this.GetCellRef();
				return sheet == null || sheet.TryCalculate(ref state, operand);
			}

			/// <summary>A sheet position as the file format stores it: 0xFFFF (no sheet) is -1.</summary>
			internal static int DecodeIndex(int value)
			{
				return value == 0xFFFF ? -1 : value;
			}
		}
	}

	/// <summary>A book and sheet a formula names ([Book.xlsx]Sheet1), the key of a linked book's reference.</summary>
	internal struct ExternalBookKey
	{
		internal readonly string SheetName;
		internal readonly string BookName;

		internal ExternalBookKey(FormatCursor sheetName, FormatCursor bookName)
		{
			this.SheetName = sheetName.ToString();
			this.BookName = bookName.ToString();
		}
	}
}
