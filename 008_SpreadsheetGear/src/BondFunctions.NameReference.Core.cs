using System;
using System.Collections;
using System.Collections.Generic;
using SpreadsheetGear;

internal partial class BondFunctions
{
	/// <summary>
	/// A defined name of a workbook (=Rate, Sheet1!Area): its text, its scope (the workbook, or one
	/// sheet), the formula it stands for and the flags of the file (hidden, built-in). A name that
	/// formulas use before it is defined exists undefined (no formula, left out of INames) until
	/// Names.Add gives it one. Names equal without regard to case within one scope.
	/// </summary>
	internal sealed partial class NameReference
	{
		/// <summary>The names the file formats reserve (Print_Area ...), by their number in the old file.</summary>
		private static readonly string[] BuiltInNames = new string[]
		{
			"Consolidate_Area", "Auto_Open", "Auto_Close", "Extract", "Database", "Criteria", "Print_Area",
			"Print_Titles", "Recorder", "Data_Form", "Auto_Activate", "Auto_Deactivate", "Sheet_Title", "_FilterDatabase"
		};

		internal CharBuffer nameText;
		internal string comment;
		internal Worksheet2 localSheet;
		private DefinedNameFlags flags = DefinedNameFlags.Hidden;
		private Expression expression;
		private bool localScope;
		private bool undefined;
		private int builtInIndex = -1;

		internal NameReference(DefinedNameCollection owner)
			: base(owner)
		{
			this.nameText = new CharBuffer(16);
		}

		internal override NameReference GetSelf()
		{
			return this;
		}

		internal override void CopyFrom(NameReference other)
		{
			this.nameText = new CharBuffer(ref other.nameText);
			this.comment = other.comment;
			this.localSheet = other.localSheet;
			this.flags = other.flags;
			this.localScope = other.localScope;
			this.undefined = other.undefined;
			this.builtInIndex = other.builtInIndex;
			this.ᜀ(other.expression, true);
		}

		internal override void Release()
		{
			this.ᜀ(null, false);
		}

		internal override void Dispose()
		{
			this.nameText.SetLength(0);
			this.comment = null;
			this.localSheet = null;
			this.flags = DefinedNameFlags.Hidden;
			this.localScope = false;
			this.undefined = false;
			this.builtInIndex = -1;
			this.expression = null;
		}

		public override int GetHashCode()
		{
			int hash = this.nameText.ToString().ToUpperInvariant().GetHashCode();
			return this.localSheet == null ? hash : HashUtil.CombineTwo(hash, this.localSheet.GetBaseHashCode());
		}

		internal bool KeyEquals(NameReference other)
		{
			return other != null && (object)other.localSheet == (object)this.localSheet && string.Equals(other.nameText.ToString(), this.nameText.ToString(), StringComparison.OrdinalIgnoreCase);
		}

		bool IEqualityKey<NameReference>.KeyEquals(NameReference other)
		{
			return this.KeyEquals(other);
		}

		// ---- what the engine asks ----

		/// <summary>The name's text.</summary>
		internal CharBuffer GetName()
		{
			return this.nameText;
		}

		internal CharBuffer eco()
		{
			return this.nameText;
		}

		/// <summary>The sheet the name belongs to; null for a name of the workbook.</summary>
		internal Worksheet2 GetSheet()
		{
			return this.localSheet;
		}

		internal Worksheet2 ecp()
		{
			return this.localSheet;
		}

		internal IWorksheet Worksheet()
		{
			return this.localSheet;
		}

		/// <summary>The name belongs to the workbook, not to one sheet.</summary>
		internal bool IsWorkbookDefined()
		{
			return this.localSheet == null;
		}

		internal bool ecl()
		{
			return this.IsWorkbookDefined();
		}

		internal void SetLocalScope(bool value)
		{
			this.localScope = value;
		}

		/// <summary>The workbook of the name.</summary>
		internal EvaluationContext GetBook()
		{
			return this.ᝢ();
		}

		internal EvaluationContext ᝥ()
		{
			return this.ᝢ();
		}

		internal EvaluationContext GetWorkbook()
		{
			return this.ᝢ();
		}

		/// <summary>The formula the name stands for; null while it is undefined.</summary>
		internal Expression GetExpression()
		{
			return this.expression;
		}

		internal Expression ecq()
		{
			return this.expression;
		}

		/// <summary>The reference or value the name stands for, without the implicit intersection its parse wraps a reference in.</summary>
		internal Expression GetFormula()
		{
			return this.expression is ImplicitIntersectionNode ? this.expression[0] : this.expression;
		}

		internal Expression GetTarget()
		{
			return this.expression;
		}

		/// <summary>The name is used by formulas but not defined.</summary>
		internal bool ᜍ()
		{
			return this.undefined;
		}

		internal bool get_Visible()
		{
			return (this.flags & DefinedNameFlags.Hidden) != 0;
		}

		/// <summary>Gives the name a formula; with take a use of it is counted. The old formula is released.</summary>
		internal void ᜀ(Expression value, bool take)
		{
			Expression old = this.expression;
			if (take && value != null)
			{
				value.Prepare();
			}
			this.expression = value;
			this.undefined = value == null && this.undefined;
			if (old != null && (object)old != (object)value)
			{
				old.Release(this.GetBook().dcg());
			}
		}

		/// <summary>Fills a new name: text, scope, formula, whether it shows, whether it is a placeholder.</summary>
		internal void Initialize(CharBuffer name, Worksheet2 sheet, Expression value, bool visible, bool placeholder)
		{
			this.nameText = new CharBuffer(ref name);
			this.localSheet = sheet;
			this.localScope = sheet != null;
			this.flags = visible ? (this.flags | DefinedNameFlags.Hidden) : (this.flags & ~DefinedNameFlags.Hidden);
			this.undefined = placeholder;
			this.ᜀ(value, true);
		}

		internal void ᜀ(CharBuffer name, Worksheet2 sheet, Expression value, bool visible, bool placeholder)
		{
			this.Initialize(name, sheet, value, visible, placeholder);
		}

		/// <summary>A name a formula uses before it is defined: made and kept in the collection at once.</summary>
		internal void Initialize(ref FormatCursor name, Worksheet2 sheet, bool visible, bool placeholder)
		{
			this.Initialize(new CharBuffer(name.ToString()), sheet, null, visible, placeholder);
			this.Commit();
		}

		/// <summary>Keeps the filled name in its workbook's collection.</summary>
		internal void Commit()
		{
			this.Owner.Add(this);
		}

		internal int FindBuiltInIndex()
		{
			string text = this.nameText.ToString();
			for (int i = 0; i < NameReference.BuiltInNames.Length; i++)
			{
				if (string.Equals(NameReference.BuiltInNames[i], text, StringComparison.OrdinalIgnoreCase))
				{
					return i;
				}
			}
			return -1;
		}

		internal void SetBuiltInIndex(int index)
		{
			this.builtInIndex = index;
		}

		/// <summary>The formula as a visitor rewrites it (rows moved, a sheet renamed ...).</summary>
		internal void Accept(NodeVisitor visitor)
		{
			if (this.expression == null)
			{
				return;
			}
			Expression rewritten = this.expression.Visit(visitor);
			if ((object)rewritten != (object)this.expression)
			{
				this.ᜀ(rewritten, true);
			}
		}

		/// <summary>The sheet a formula of the name is parsed and shown against: its own, else the first of the book.</summary>
		private Worksheet2 FormulaSheet()
		{
			if (this.localSheet != null)
			{
				return this.localSheet;
			}
			EvaluationContext book = this.GetBook();
			return book.GetSheetCount() > 0 ? book.GetSheet(0) : null;
		}

		/// <summary>The formula evaluated as from the top left cell of sheet.</summary>
		private Operand Evaluate(Worksheet2 sheet)
		{
			if (this.expression == null || sheet == null)
			{
				return null;
			}
			return this.GetBook().dcg().Evaluate(sheet, this.expression, 0, 0, false);
		}

		/// <summary>The range the name refers to, seen from sheet; null when it is no range.</summary>
		internal IRange GetRange(Worksheet2 sheet)
		{
			Operand value = this.Evaluate(sheet ?? this.FormulaSheet());
			return value != null ? value.ToRange() : null;
		}

		/// <summary>Whether the name refers to exactly area of sheet.</summary>
		internal bool RefersTo(Worksheet2 sheet, ref Range2 area)
		{
			if (this.undefined || (this.localSheet != null && (object)this.localSheet != (object)sheet))
			{
				return false;
			}
			Operand value = this.Evaluate(sheet);
			return value != null && value.IsReference() && value.GetAreaCount() == 1 && (object)value.GetSheet() == (object)sheet
				&& value.erw == area.FirstRow() && value.ers == area.FirstColumn() && value.erx == area.LastRow() && value.ert == area.LastColumn();
		}

		/// <summary>Reads a definedName element of an Open XML workbook: its attributes, then its formula.</summary>
		internal NameReference Read(IAnchorValue reader)
		{
			DefinedNameAttributeReader attributes = new DefinedNameAttributeReader();
			attributes.reader = reader;
			attributes.owner = this;
			reader.ReadAttributes(attributes.ReadAttribute);
			this.localScope = this.localSheet != null;
			string text = reader.ReadElementText();
			this.ᜀ(this.Parse(reader.GetFormulaContext(), text, ReferenceStyle.A1), false);
			return this;
		}

		/// <summary>A formula of the name, from its text (with or without the leading =).</summary>
		private Expression Parse(CodeMap map, string text, ReferenceStyle style)
		{
			Worksheet2 sheet = this.FormulaSheet();
			if (sheet == null || text == null)
			{
				return null;
			}
			CalculationEngine engine = this.GetBook().dcg();
			CharBuffer buffer = new CharBuffer(text.StartsWith("=") ? text : "=" + text);
			FormatCursor cursor = new FormatCursor(map, buffer);
			cursor.ᜁ('=');
			try
			{
				Expression parsed = engine.Parse(ref cursor, sheet, 0, 0, ItemState.Option1, style, sheet, CalculationEngine.CellRefContext.ParseState.Write, true, false, false, false);
				if (parsed != null)
				{
					parsed.Prepare();
				}
				return parsed;
			}
			finally
			{
				engine.EndSession();
			}
		}

		/// <summary>The formula as text (=Sheet1!$A$1), empty while the name is undefined.</summary>
		private string FormulaText(ReferenceStyle style)
		{
			Worksheet2 sheet = this.FormulaSheet();
			if (this.expression == null || sheet == null)
			{
				return string.Empty;
			}
			CalculationEngine engine = this.GetBook().dcg();
			CharBuffer text = new CharBuffer(32);
			text.Append('=');
			engine.FormatRangeReference(ref engine.Context.Context, sheet, 0, 0, this.expression, style, ref text);
			return text.ToString();
		}

		private void SetFormulaText(string text, ReferenceStyle style)
		{
			Expression parsed = this.Parse(this.GetBook().czp.GetLocale(), text, style);
			if (parsed == null)
			{
				throw new ArgumentException("The formula of a name must be valid.");
			}
			this.undefined = false;
			this.ᜀ(parsed, false);
			// The formulas that use the name follow it from now on.
			this.GetBook().dcg().MarkFormulasDirty();
		}

		// ---- IName ----

		string IName.Comment
		{
			get { return this.comment ?? string.Empty; }
			set { this.comment = value; }
		}

		int IName.Index
		{
			get { return this.Owner.IndexOf(this) + 1; }
		}

		string IName.Name
		{
			get { return this.nameText.ToString(); }
			set
			{
				if (string.IsNullOrEmpty(value))
				{
					throw new ArgumentException("A name cannot be empty.");
				}
				// The name is taken out of its collection while its key changes.
				uint uses = this.ᝩ();
				this.nameText = new CharBuffer(value);
				this.ᜀ(uses);
			}
		}

		string IName.RefersTo
		{
			get { return this.FormulaText(ReferenceStyle.A1); }
			set { this.SetFormulaText(value, ReferenceStyle.A1); }
		}

		string IName.RefersToR1C1
		{
			get { return this.FormulaText(ReferenceStyle.R1C1); }
			set { this.SetFormulaText(value, ReferenceStyle.R1C1); }
		}

		IRange IName.RefersToRange
		{
			get { return this.GetRange(this.FormulaSheet()); }
		}

		bool IName.Visible
		{
			get { return this.get_Visible(); }
			set { this.flags = value ? (this.flags | DefinedNameFlags.Hidden) : (this.flags & ~DefinedNameFlags.Hidden); }
		}

		/// <summary>The name is no longer defined: formulas that use it give #NAME?.</summary>
		void IName.Delete()
		{
			this.undefined = true;
			this.ᜀ(null, false);
			this.GetBook().dcg().MarkFormulasDirty();
		}

		/// <summary>
		/// The defined names of a workbook (INames of IWorkbook), or of one sheet (INames of
		/// IWorksheet): a view made by ForSheet that shares the workbook's names and holds only
		/// the ones of its sheet. Names are listed by their text.
		/// </summary>
		internal sealed partial class DefinedNameCollection
		{
			private readonly DefinedNameCollection all;
			private readonly Worksheet2 sheet;

			/// <summary>A copy of the names of sheet key to sheet resultBuffer, rewritten by options.</summary>
			private sealed partial class FilterContext
			{
				internal DefinedNameCollection collection;
				internal Worksheet2 key;
				internal Worksheet2 resultBuffer;
				internal NodeVisitor options;
			}

			internal DefinedNameCollection(EvaluationContext context)
				: base(context, 16)
			{
			}

			private DefinedNameCollection(DefinedNameCollection all, Worksheet2 sheet)
				: base(all.ᜉ(), 1)
			{
				this.all = all;
				this.sheet = sheet;
			}

			/// <summary>The collection that holds the names (the workbook's).</summary>
			private DefinedNameCollection Names
			{
				get { return this.all ?? this; }
			}

			internal override NameReference CreateCopy()
			{
				return new NameReference(this.Names);
			}

			internal NameReference CreateName()
			{
				return this.Names.CreateCopy();
			}

			internal NameReference Create()
			{
				return this.Names.CreateCopy();
			}

			internal NameReference WritesCodeNames()
			{
				return this.Names.CreateCopy();
			}

			/// <summary>The names of one sheet, as IWorksheet.Names gives them.</summary>
			internal DefinedNameCollection ForSheet(Worksheet2 target)
			{
				return new DefinedNameCollection(this.Names, target);
			}

			/// <summary>
			/// A name read from an old file's record holds a reserved name (Print_Area ...) as the one
			/// character of its number: the text becomes that name.
			/// </summary>
			internal void ᜄ(ref CharBuffer text)
			{
				if (text.Length() == 1 && text.CharAt(0) < NameReference.BuiltInNames.Length)
				{
					text.Assign(NameReference.BuiltInNames[text.CharAt(0)]);
				}
			}

			/// <summary>A name read from a file: kept unless an equal one is held already.</summary>
			internal NameReference Register(NameReference name)
			{
				return this.Names.ᜄ(name);
			}

			/// <summary>The name with the text in scope (a sheet, or null for the workbook); with defined only an undefined name is not found.</summary>
			internal NameReference Find(ref FormatCursor name, Worksheet2 scope, bool definedOnly)
			{
				return this.Find(name.ToString(), scope, definedOnly);
			}

			internal NameReference ᜀ(CharBuffer name, Worksheet2 scope, bool definedOnly)
			{
				return this.Find(name.ToString(), scope, definedOnly);
			}

			internal NameReference Find(CharBuffer name, Worksheet2 scope)
			{
				return this.Find(name.ToString(), scope, false);
			}

			private NameReference Find(string name, Worksheet2 scope, bool definedOnly)
			{
				DefinedNameCollection names = this.Names;
				NameReference probe = names.ᜐ();
				probe.nameText = new CharBuffer(name);
				probe.localSheet = scope;
				NameReference found = names[probe];
				names.Recycle(probe);
				if (found != null && definedOnly && found.undefined)
				{
					return null;
				}
				return found;
			}

			/// <summary>A name a formula uses that has no definition yet (see Initialize).</summary>
			internal NameReference Add(FormatCursor name, Worksheet2 scope, bool visible)
			{
				NameReference found = this.Find(ref name, scope, false);
				if (found != null)
				{
					return found;
				}
				NameReference created = this.Names.CreateCopy();
				created.Initialize(ref name, scope, visible, true);
				return created;
			}

			/// <summary>The name with the text in scope, made undefined when there is none.</summary>
			internal NameReference ReadInlineString(CharBuffer name, Worksheet2 scope, bool visible)
			{
				return this.Add(new FormatCursor(this.ᜉ().czp.GetLocale(), name), scope, visible);
			}

			/// <summary>Name index of a file's list of names (its formulas refer to names by that position).</summary>
			internal NameReference ᜀ(RangeCollection<NameReference, DefinedNameCollection> names, int index, bool local)
			{
				return index >= 0 && index < names.Count ? names.ᜀ(index) : null;
			}

			/// <summary>Every name with a formula, in the order of their text.</summary>
			internal IEnumerable GetAllNames()
			{
				return this.Listed();
			}

			/// <summary>After the engine lost its state, every formula of a name is attached again.</summary>
			internal void ᜅ()
			{
				CalculationEngine engine = this.ᜉ().dcg();
				foreach (NameReference name in this.Names.ValuesUnordered)
				{
					Expression formula = name.expression;
					if (formula != null && formula.HasNameReference())
					{
						formula.ReleaseChildren();
					}
					if (formula != null)
					{
						formula.Attach(engine);
					}
				}
			}

			/// <summary>Rewrites every formula of a name (rows moved, a sheet renamed ...).</summary>
			internal void Accept(NodeVisitor visitor)
			{
				ApplyContext apply = new ApplyContext();
				apply.target = visitor;
				this.Names.ᜀ(new Action<NameReference>(apply.Apply));
			}

			/// <summary>Reads the definedNames element of a workbook; true when a name refers to a book not yet known.</summary>
			internal bool ReadDefinedNames(IAnchorValue reader)
			{
				DefinedNameCheck check = new DefinedNameCheck();
				check.reader = reader;
				check.owner = this.Names;
				reader.ReadChildren(check.ReadElement);
				return check.found;
			}

			/// <summary>The names of a sheet copied to another, their formulas rewritten by visitor.</summary>
			internal void CopyLocalNames(Worksheet2 from, Worksheet2 to, NodeVisitor visitor)
			{
				FilterContext context = new FilterContext();
				context.collection = this.Names;
				context.key = from;
				context.resultBuffer = to;
				context.options = visitor;
				this.Names.ᜀ(new Action<NameReference>(context.CopyIfLocal));
			}

			/// <summary>The names that belong to sheet.</summary>
			internal List<NameReference> GetLocalNames(Worksheet2 target)
			{
				CollectFilterContext collect = new CollectFilterContext();
				collect.matches = new List<NameReference>();
				collect.context = new FilterContext();
				collect.context.collection = this.Names;
				collect.context.key = target;
				this.Names.ᜀ(new Action<NameReference>(collect.CollectIfLocal));
				return collect.matches;
			}

			internal bool IsLocalTo(NameReference name, Worksheet2 target)
			{
				return !name.undefined && (object)name.localSheet == (object)target && target != null;
			}

			/// <summary>A name of sheet from made again for sheet to.</summary>
			internal void CopyName(Worksheet2 from, NameReference name, Worksheet2 to, NodeVisitor visitor)
			{
				if (this.Find(name.nameText.ToString(), to, false) != null)
				{
					return;
				}
				NameReference copy = this.CreateCopy();
				Expression formula = name.expression;
				if (formula != null && visitor != null)
				{
					formula = formula.Visit(visitor);
				}
				copy.Initialize(name.nameText, to, formula, name.get_Visible(), name.undefined);
				copy.comment = name.comment;
				copy.Commit();
			}

			/// <summary>The defined names of the collection (all, or a view's sheet), by their text.</summary>
			private List<NameReference> Listed()
			{
				List<NameReference> names = new List<NameReference>();
				foreach (NameReference name in this.Names.ValuesUnordered)
				{
					if (!name.undefined && (this.all == null || (object)name.localSheet == (object)this.sheet))
					{
						names.Add(name);
					}
				}
				names.Sort(this);
				return names;
			}

			internal int IndexOf(NameReference name)
			{
				return this.Listed().IndexOf(name);
			}

			public int Compare(NameReference x, NameReference y)
			{
				int order = string.Compare(x.nameText.ToString(), y.nameText.ToString(), StringComparison.OrdinalIgnoreCase);
				if (order != 0)
				{
					return order;
				}
				if ((object)x.localSheet == (object)y.localSheet)
				{
					return 0;
				}
				if (x.localSheet == null)
				{
					return -1;
				}
				return y.localSheet == null ? 1 : x.localSheet.Index.CompareTo(y.localSheet.Index);
			}

			// ---- INames ----

			IName INames.this[string index]
			{
				get
				{
					if (index == null)
					{
						return null;
					}
					Worksheet2 scope = this.sheet;
					string text = index;
					int bang = index.LastIndexOf('!');
					if (bang > 0)
					{
						string sheetName = index.Substring(0, bang).Trim('\'');
						scope = this.ᜉ().FindSheet(sheetName);
						if (scope == null)
						{
							return null;
						}
						text = index.Substring(bang + 1);
					}
					NameReference found = this.Find(text, scope, true);
					if (found == null && this.all == null && scope == null)
					{
						// A name of the workbook first, else the first sheet's name with the text.
						foreach (NameReference name in this.Listed())
						{
							if (string.Equals(name.nameText.ToString(), text, StringComparison.OrdinalIgnoreCase))
							{
								return name;
							}
						}
					}
					return found;
				}
			}

			/// <summary>The index-th (from 0) of the names INames lists, in the order they are listed.</summary>
			IName INames.this[int index]
			{
				get
				{
					List<NameReference> names = this.Listed();
					if (index < 0 || index >= names.Count)
					{
						throw new ArgumentOutOfRangeException("index");
					}
					return names[index];
				}
			}

			int INames.Count
			{
				get { return this.Listed().Count; }
			}

			IName INames.Add(string name, string formula)
			{
				return ((INames)this).Add(name, formula, ReferenceStyle.A1);
			}

			IName INames.Add(string name, string formula, ReferenceStyle referenceStyle)
			{
				CharBuffer text = new CharBuffer(name ?? string.Empty);
				if (!new FormatCursor(this.ᜉ().czp.GetLocale(), text).IsValidName(this.ᜉ().czp))
				{
					throw new ArgumentException("The name is not valid: " + name);
				}
				NameReference found = this.Find(name, this.sheet, false);
				if (found == null)
				{
					found = this.Names.CreateCopy();
					found.Initialize(text, this.sheet, null, true, true);
					found.Commit();
				}
				found.SetFormulaText(formula, referenceStyle);
				return found;
			}

			bool INames.Contains(IName name)
			{
				NameReference reference = name as NameReference;
				return reference != null && this.Listed().Contains(reference);
			}

			IEnumerator IEnumerable.GetEnumerator()
			{
				return this.Listed().GetEnumerator();
			}
		}
	}
}
