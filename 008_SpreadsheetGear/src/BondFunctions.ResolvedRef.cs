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
				this.names = new DefinedName.DefinedNameCollection(this.owner);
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
		}

		internal sealed class ResolvedRefPart : Binding
		{
			internal ResolvedRefPart(ResolvedRef owner, int index)
				: base(owner, index)
			{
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
