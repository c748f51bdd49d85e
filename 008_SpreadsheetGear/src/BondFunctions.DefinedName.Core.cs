using System;
using SpreadsheetGear;

internal partial class BondFunctions
{
	/// <summary>
	/// A name of another book (or of a DDE or OLE link) that formulas of a workbook use
	/// ([Book.xlsx]Rate): its text, the sheet of that book it belongs to (-1 for the book), the
	/// formula the file keeps for it, the flags of the link, and the name of the workbook itself
	/// it stands for when the book is this one. Names equal without regard to case within one
	/// sheet.
	/// </summary>
	internal sealed partial class DefinedName
	{
		/// <summary>The text of the name.</summary>
		internal CharBuffer ehi;
		/// <summary>The sheet of the other book the name belongs to; -1 for a name of the book.</summary>
		internal int ehj = -1;
		internal NameFlags ehe;
		/// <summary>An OLE item shown as an icon.</summary>
		internal bool ehf;
		/// <summary>The name of the workbook itself the entry stands for, when the book is this one.</summary>
		internal NameReference ehg;
		private Expression formula;
		/// <summary>The old file's bytes of a formula that was not read.</summary>
		private byte[] data;

		internal DefinedName(DefinedNameCollection owner)
			: base(owner)
		{
			this.ehi = new CharBuffer(16);
		}

		internal override DefinedName GetSelf()
		{
			return this;
		}

		internal override void CopyFrom(DefinedName other)
		{
			this.ehi = new CharBuffer(ref other.ehi);
			this.ehj = other.ehj;
			this.ehe = other.ehe;
			this.ehf = other.ehf;
			this.ehg = other.ehg;
			this.formula = other.formula;
			this.data = other.data;
		}

		internal override void Dispose()
		{
			this.ehi.SetLength(0);
			this.ehj = -1;
			this.ehe = NameFlags.None;
			this.ehf = false;
			this.ehg = null;
			this.formula = null;
			this.data = null;
		}

		public override int GetHashCode()
		{
			return HashUtil.CombineTwo(this.ehi.ToString().ToUpperInvariant().GetHashCode(), this.ehj);
		}

		internal bool KeyEquals(DefinedName other)
		{
			return other != null && other.ehj == this.ehj && string.Equals(other.ehi.ToString(), this.ehi.ToString(), StringComparison.OrdinalIgnoreCase);
		}

		bool IEqualityKey<DefinedName>.KeyEquals(DefinedName other)
		{
			return this.KeyEquals(other);
		}

		/// <summary>The link to the other book the name belongs to.</summary>
		internal ResolvedRef ᜉ()
		{
			return this.Owner.Sheet;
		}

		/// <summary>The text of the name.</summary>
		internal CharBuffer ᜇ()
		{
			return this.ehi;
		}

		/// <summary>The sheet index of the name (-1 for the book).</summary>
		internal int ᜈ()
		{
			return this.ehj;
		}

		/// <summary>The formula the file keeps for the name.</summary>
		internal Expression ᜊ()
		{
			return this.formula;
		}

		internal NameReference ᜃ()
		{
			return this.ehg;
		}

		internal NameFlags ᜏ()
		{
			return this.ehe;
		}

		/// <summary>How many formulas use the name.</summary>
		internal int ecz()
		{
			return (int)this.GetUseCount();
		}

		/// <summary>Fills a new name: its sheet, the formula and flags of the file and the bytes of a formula not read.</summary>
		internal void ᜀ(int sheetIndex, Expression value, NameFlags flags, byte[] bytes)
		{
			this.ehj = sheetIndex;
			this.formula = value;
			this.ehe = flags;
			this.data = bytes;
		}

		/// <summary>The values of the name are to be read again from the other book (Dirty).</summary>
		internal void ᜁ(bool dirty)
		{
			this.ehe = dirty ? (this.ehe | NameFlags.Dirty) : (this.ehe & ~NameFlags.Dirty);
		}

		/// <summary>The other book is open as context: the entry stands for its name of the same text and scope.</summary>
		internal void ᜀ(EvaluationContext context)
		{
			Worksheet2 sheet = this.ehj >= 0 && this.ehj < context.GetSheetCount() ? context.GetSheet(this.ehj) : null;
			this.ehg = context.GetNames().Find(this.ehi, sheet) ?? context.GetNames().Find(this.ehi, null);
		}

		/// <summary>The area of sheets first..last of the other book, for a formula of the name.</summary>
		internal AreaReference ResolveArea(EvaluationContext context, int first, int last)
		{
			ResolvedRef book = this.ᜉ();
			return context.dcc().Create(book, book.ᜀ(first), book.ᜀ(last), false);
		}

		// ---- Open XML: ddeItem, oleItem and definedName of an external link ----

		/// <summary>A ddeItem: its name and flags; the values are not kept.</summary>
		internal void ᜀ(IAnchorValue reader)
		{
			NameFlagsReader flags = new NameFlagsReader();
			flags.Reader = reader;
			flags.Entry = this;
			reader.ReadAttributes(flags.ReadFlags);
			reader.ReadChildren(flags.ReadValues);
		}

		/// <summary>An oleItem: its name, whether it shows as an icon, and its flags.</summary>
		internal void ᜁ(IAnchorValue reader)
		{
			NameAttributeReader attributes = new NameAttributeReader();
			attributes.Reader = reader;
			attributes.Entry = this;
			reader.ReadAttributes(attributes.ReadAttributes);
			reader.SkipElement();
		}

		/// <summary>A definedName of the other book: its name, sheet and formula (refersTo).</summary>
		internal void ᜂ(IAnchorValue reader)
		{
			NameScopeReader scope = new NameScopeReader();
			scope.Reader = reader;
			scope.Entry = this;
			scope.SheetId = -1;
			scope.Reference = this.Owner.ᜊ();
			scope.Reference.formulaBuffer.SetLength(0);
			reader.ReadAttributes(scope.ReadScope);
			reader.SkipElement();
			this.ehj = scope.SheetId;
			string text = scope.Reference.formulaBuffer.ToString();
			if (text.Length == 0)
			{
				return;
			}
			EvaluationContext book = this.ᝢ();
			Worksheet2 sheet = book.GetSheetCount() > 0 ? book.GetSheet(0) : null;
			if (sheet == null)
			{
				return;
			}
			CalculationEngine engine = this.Owner.ᜇ();
			FormatCursor cursor = new FormatCursor(reader.GetFormulaContext(), new CharBuffer(text));
			cursor.ᜁ('=');
			Expression parsed = engine.Parse(ref cursor, sheet, 0, 0, ItemState.Option2, ReferenceStyle.A1, sheet, CalculationEngine.CellRefContext.ParseState.Read, true, false, false, false);
			if (parsed != null)
			{
				parsed.Prepare();
			}
			this.formula = parsed;
		}

		internal void ᜀ(PartWriter writer)
		{
			writer.StartElement("ddeItem");
			writer.WriteStringAttribute("name", this.ehi.ToString());
			writer.WriteBoolAttributeIfTrue("ole", (this.ehe & NameFlags.OleLink) != 0);
			writer.WriteBoolAttributeIfTrue("advise", (this.ehe & NameFlags.Advise) != 0);
			writer.WriteBoolAttributeIfTrue("preferPic", (this.ehe & NameFlags.PreferPicture) != 0);
			writer.EndElement();
		}

		internal void ᜁ(PartWriter writer)
		{
			writer.StartElement("oleItem");
			writer.WriteStringAttribute("name", this.ehi.ToString());
			writer.WriteBoolAttributeIfTrue("icon", this.ehf);
			writer.WriteBoolAttributeIfTrue("advise", (this.ehe & NameFlags.Advise) != 0);
			writer.WriteBoolAttributeIfTrue("preferPic", (this.ehe & NameFlags.PreferPicture) != 0);
			writer.EndElement();
		}

		internal void ᜂ(PartWriter writer)
		{
			writer.StartElement("definedName");
			writer.WriteStringAttribute("name", this.ehi.ToString());
			EvaluationContext book = this.ᝢ();
			Worksheet2 sheet = book.GetSheetCount() > 0 ? book.GetSheet(0) : null;
			if (this.formula != null && sheet != null)
			{
				CalculationEngine engine = this.Owner.ᜇ();
				CharBuffer text = new CharBuffer(32);
				text.Append('=');
				engine.FormatRangeReference(ref engine.Context.Context, sheet, 0, 0, this.formula, ReferenceStyle.A1, ref text);
				writer.WriteStringAttribute("refersTo", text.ToString());
			}
			if (this.ehj >= 0)
			{
				writer.WriteIntAttribute("sheetId", this.ehj);
			}
			writer.EndElement();
		}

		/// <summary>The names kept for a link to another book (ResolvedRef.GetDefinedNames).</summary>
		internal sealed partial class DefinedNameCollection
		{
			/// <summary>The link the names belong to.</summary>
			internal ResolvedRef Sheet;

			/// <summary>Where this link's names start in a file's list of names.</summary>
			private int baseIndex;

			internal DefinedNameCollection(EvaluationContext context)
				: base(context, 4)
			{
			}

			internal DefinedNameCollection(ResolvedRef sheet)
				: base(sheet.GetOwner(), 4)
			{
				this.Sheet = sheet;
			}

			/// <summary>The engine of the workbook the link belongs to.</summary>
			internal CalculationEngine ᜇ()
			{
				return this.ᜉ().dcg();
			}

			internal CalcEngine ᜊ()
			{
				return this.ᜉ().czp;
			}

			/// <summary>The names of the workbook the link belongs to (they know the reserved names).</summary>
			internal NameReference.DefinedNameCollection ᜈ()
			{
				return this.ᜉ().GetNames();
			}
		}
	}
}
