/*
 * Keeps two pooled collections. One holds named entries, which are read from binary records or XML
 * elements and written back. The other holds areas, each pairing a resolved reference with an
 * optional first and last part and a whole-sheet flag. Each entry or area is built on a node from
 * ᜐ(), filled, then passed through ᜄ, and the code keeps the node it returns instead of the one it
 * filled. Area evaluation mostly branches three ways: no first part gives #REF!, first and last
 * the same object uses that part alone, and differing parts pass their ᜆ() indexes to Range. Areas
 * also rewrite their parts when those parts move and format themselves back into formula text.
 */
using System;
using System.Runtime.CompilerServices;

internal partial class BondFunctions {
	internal sealed partial class DefinedName : NodeCollection<BondFunctions.DefinedName, BondFunctions.DefinedName.DefinedNameCollection>, IEqualityKey<BondFunctions.DefinedName> {
		internal sealed partial class DefinedNameCollection : NodeCollection<BondFunctions.DefinedName, BondFunctions.DefinedName.DefinedNameCollection>.NodeCollectionSlot {
			[SpecialName]
			internal BondFunctions.DefinedName GetEntryRelative(IFormulaReader source, int offset) {
				// offset counts from baseIndex, which ReadEntry sets when the collection is empty,
				// so baseIndex 4 and offset 2 read item 6. A negative offset, or one reaching past
				// the list's Count, calls source.euv() before the read.
				if (offset < 0 || baseIndex + offset >= source.etd.ᜄ.Count) {
					source.euv();
				}
				return source.etd.ᜄ.ᜀ(baseIndex + offset);
			}

			[SpecialName]
			internal BondFunctions.DefinedName LookupEntry(int sheetIndex, FormatCursor cursor) {
				// The probe key gets its text from the cursor and its scope from sheetIndex, then
				// is matched by equality. A miss for sheet 3 is retried with scope -1, but a miss
				// for -1 itself is not retried.
				BondFunctions.DefinedName key = ᜐ();
				cursor.ᜂ(ref key.ehi);
				key.ehj = sheetIndex;
				BondFunctions.DefinedName entry = this[key];
				if (entry == null && sheetIndex != -1) {
					key.ehj = -1;
					entry = this[key];
				}
				// The probe key is handed back whether or not the lookup found a match.
				Recycle(key);
				return entry;
			}

			internal override BondFunctions.DefinedName CreateCopy() {
				return new BondFunctions.DefinedName(this);
			}

			internal void ReadEntry(RecordWriter record) {
				// baseIndex is set only for the first entry of an empty collection, so
				// GetEntryRelative offsets count from where these entries begin in record.etd.ᜄ.
				if (Count == 0) {
					baseIndex = record.etd.ᜄ.Count;
				}
				BondFunctions.DefinedName.NameFlags flags = (BondFunctions.DefinedName.NameFlags)record.ᜠ();
				// The stored value is one-based here. A stored 1 becomes 0, and a stored 0 becomes
				// -1, the scope LookupEntry falls back to.
				int num = record.eut() - 1;
				record.euj(2);
				int start_row_index = record.eup();
				int start_col_index = record.eup();
				BondFunctions.Expression expression = null;
				BondFunctions.DefinedName entry = ᜐ();
				record.ᜀ(start_row_index, start_col_index, ref entry.ehi);
				ᜈ().ᜄ(ref entry.ehi);
				byte[] array = null;
				// When the formula length is above zero and Sheet.ᜅ() holds, a second length is
				// read and the formula is parsed only if SaveLinkValues or Sheet.ᜄ() is set;
				// otherwise that many bytes are passed to euj. When Sheet.ᜅ() is false, the raw
				// bytes are kept in array, and expression stays null.
				if (record.ᜍ() > 0) {
					if (Sheet.ᜅ()) {
						int num2 = record.ᜠ();
						if (num2 > 0) {
							if (record.eui().SaveLinkValues || Sheet.ᜄ()) {
								expression = record.euj().calcEngine.ᜀ(num2, record, entry, false, true, ItemState.Option1, null, true, false, false, false);
							}
							else {
								record.euj(num2);
							}
						}
					}
					else {
						array = record.ᜇ(record.ᜍ());
					}
				}
				entry.ᜀ(num, expression, flags, array);
				// A Dirty flag on any single entry sets egj on Sheet.ᜁ().
				if ((flags & BondFunctions.DefinedName.NameFlags.Dirty) != 0) {
					Sheet.ᜁ().egj = true;
				}
				// When Sheet.ᜇ() is false, a name whose text parses as an R1C1 reference at row 0,
				// column 0 is passed to ehi.ᜁ with '_' at position 0.
				if (!Sheet.ᜇ()) {
					FormatCursor cursor = new FormatCursor(ᜊ().ᜮ(), entry.ehi);
					Cell cell;
					if (cursor.ᜀ(0, 0, out cell, SpreadsheetGear.ReferenceStyle.R1C1)) {
						entry.ehi.ᜁ(0, '_');
					}
				}
				// The node ᜄ returns is the one appended, so record.etd.ᜄ, which GetEntryRelative
				// indexes, holds the kept node.
				entry = ᜄ(entry);
				record.etd.ᜄ.ᜀ(entry);
			}

			internal void SetContext(EvaluationContext context) {
				// Pushes the context into every entry; the visiting order is not defined.
				ForEachUnordered(delegate(BondFunctions.DefinedName entry) {
					entry.ᜀ(context);
				});
			}

			internal BondFunctions.DefinedName AddEntry(int sheetIndex, FormatCursor cursor, BondFunctions.Expression expression, BondFunctions.NameReference reference, BondFunctions.DefinedName.NameFlags flags) {
				BondFunctions.DefinedName entry = ᜐ();
				cursor.ᜂ(ref entry.ehi);
				entry.ᜀ(sheetIndex, expression, flags, null);
				entry = ᜄ(entry);
				// The check runs on the node ᜄ returned, which may carry an ehg other than the one
				// passed in. In that case, or when ecz() is 0, ᜁ(false) is called on it.
				if (entry.ecz() == 0 || entry.ehg != reference) {
					entry.ᜁ(false);
				}
				return entry;
			}

			internal void MarkAllDirty() {
				// Calls ᜁ(true) on every entry, the opposite of the call AddEntry makes.
				ForEachUnordered(delegate(BondFunctions.DefinedName entry) {
					entry.ᜁ(true);
				});
			}

			internal void ReadDdeItems(global::IAnchorValue reader) {
				// Only a ddeItems child is read. Each ddeItem inside becomes an entry appended to
				// the reader context's StyleSheet.ᜄ list, followed by ᜇ().ᜎ(). Any other element
				// goes to UnknownElement.
				reader.ReadChildren(delegate {
					if (reader.ElementName() == "ddeItems") {
						reader.ReadElements(delegate {
							if (reader.ElementName() == "ddeItem") {
								BondFunctions.DefinedName entry = ᜐ();
								entry.ᜀ(reader);
								entry = ᜄ(entry);
								reader.GetContext().StyleSheet.ᜄ.ᜀ(entry);
								ᜇ().ᜎ();
							}
							else {
								reader.UnknownElement();
							}
						});
					}
					else {
						reader.UnknownElement();
					}
				});
			}

			internal void WriteDdeItems(global::PartWriter writer) {
				// The wrapping element is written even when the collection is empty, unlike
				// WriteDefinedNames, which writes nothing at Count 0.
				writer.StartElement("ddeItems");
				ᜀ(new Action<BondFunctions.DefinedName>(delegate(BondFunctions.DefinedName entry) {
					entry.ᜀ(writer);
				}));
				writer.EndElement();
			}

			internal void ReadOleItems(global::IAnchorValue reader) {
				// Follows ReadDdeItems step for step but reads oleItems and oleItem elements and
				// fills each entry through ᜁ instead of ᜀ.
				reader.ReadChildren(delegate {
					if (reader.ElementName() == "oleItems") {
						reader.ReadElements(delegate {
							if (reader.ElementName() == "oleItem") {
								BondFunctions.DefinedName entry = ᜐ();
								entry.ᜁ(reader);
								entry = ᜄ(entry);
								reader.GetContext().StyleSheet.ᜄ.ᜀ(entry);
								ᜇ().ᜎ();
							}
							else {
								reader.UnknownElement();
							}
						});
					}
					else {
						reader.UnknownElement();
					}
				});
			}

			internal void WriteOleItems(global::PartWriter writer) {
				writer.StartElement("oleItems");
				ᜀ(new Action<BondFunctions.DefinedName>(delegate(BondFunctions.DefinedName entry) {
					entry.ᜁ(writer);
				}));
				writer.EndElement();
			}

			internal void ReadDefinedNames(global::IAnchorValue reader) {
				CalculationEngine engine = ᜇ();
				// Sheet is the dependency node while names are read, and it is cleared to null
				// once every element has been visited.
				engine.Context.fnc.SetDependencyNode(Sheet);
				reader.ReadElements(delegate {
					if (reader.ElementName() == "definedName") {
						BondFunctions.DefinedName entry = ᜐ();
						entry.ᜂ(reader);
						entry = ᜄ(entry);
						reader.GetContext().StyleSheet.ᜄ.ᜀ(entry);
						// EndSession runs after each name, not once for the whole set.
						engine.EndSession();
					}
					else {
						reader.UnknownElement();
					}
				});
				engine.Context.fnc.SetDependencyNode(null);
			}

			internal void WriteDefinedNames(global::PartWriter writer) {
				// With no entries, neither the element nor the dependency-node switch happens.
				if (Count != 0) {
					CalculationEngine engine = ᜇ();
					engine.Context.fnc.SetDependencyNode(Sheet);
					writer.StartElement("definedNames");
					ᜀ(new Action<BondFunctions.DefinedName>(delegate(BondFunctions.DefinedName entry) {
						entry.ᜂ(writer);
					}));
					writer.EndElement();
					engine.Context.fnc.SetDependencyNode(null);
				}
			}
		}

		private sealed class NameFlagsReader {
			public global::IAnchorValue Reader;

			public BondFunctions.DefinedName Entry;

			/// <summary>
			/// Flag attributes only ever add bits: a false value leaves the bit as it was, and the
			/// same attribute seen twice still sets it once.
			/// </summary>
			internal void ReadFlags() {
				switch (Reader.AttributeName()) {
				case "name":
					Reader.ReadAttributes(ref Entry.ehi);
					break;
				case "ole":
					if (Reader.bbo()) {
						Entry.ehe |= BondFunctions.DefinedName.NameFlags.OleLink;
					}
					break;
				case "advise":
					if (Reader.bbo()) {
						Entry.ehe |= BondFunctions.DefinedName.NameFlags.Advise;
					}
					break;
				case "preferPic":
					if (Reader.bbo()) {
						Entry.ehe |= BondFunctions.DefinedName.NameFlags.PreferPicture;
					}
					break;
				default:
					Reader.UnknownAttribute();
					break;
				}
			}

			internal void ReadValues() {
				// Only a values element is accepted, and its content is skipped rather than read.
				if (Reader.ElementName() == "values") {
					Reader.SkipElement();
				}
				else {
					Reader.UnknownElement();
				}
			}
		}

		private sealed class NameAttributeReader {
			public global::IAnchorValue Reader;

			public BondFunctions.DefinedName Entry;

			internal void ReadAttributes() {
				switch (Reader.AttributeName()) {
				case "name":
					Reader.ReadAttributes(ref Entry.ehi);
					break;
				case "icon":
					// icon assigns ehf directly, so a false value clears it, unlike the flag
					// attributes, which can only set bits.
					Entry.ehf = Reader.bbo();
					break;
				case "advise":
					if (Reader.bbo()) {
						Entry.ehe |= BondFunctions.DefinedName.NameFlags.Advise;
					}
					break;
				case "preferPic":
					if (Reader.bbo()) {
						Entry.ehe |= BondFunctions.DefinedName.NameFlags.PreferPicture;
					}
					break;
				default:
					Reader.UnknownAttribute();
					break;
				}
			}
		}

		private sealed class NameScopeReader {
			public global::IAnchorValue Reader;

			public int SheetId;

			public CalcEngine Reference;

			public BondFunctions.DefinedName Entry;

			internal void ReadScope() {
				switch (Reader.AttributeName()) {
				case "name":
					Reader.ReadAttributes(ref Entry.ehi);
					break;
				case "sheetId":
					// sheetId is read as an int bounded from 0 to one less than Entry.ᜉ().ᜌ(); a
					// count of 5 allows 0 to 4.
					SheetId = Reader.ReadInt(0, Entry.ᜉ().ᜌ() - 1);
					break;
				case "refersTo":
					// The refersTo text goes into Reference.formulaBuffer and is not parsed here.
					Reference.formulaBuffer.ᜅ(Reader.ifz());
					break;
				default:
					Reader.UnknownAttribute();
					break;
				}
			}
		}

		[Flags]
		internal enum NameFlags : ushort {
			/// <summary>
			/// The five single flags occupy the low five bits and can be combined.
			/// PersistedMaskWithAdvise equals PersistedMask with Advise added: 0x7FE0 | 0x2 =
			/// 0x7FE2.
			/// </summary>
			None = 0,
			Hidden = 1,
			Advise = 2,
			PreferPicture = 4,
			OleLink = 8,
			Dirty = 0x10,
			PersistedMask = 0x7FE0,
			PersistedMaskWithAdvise = 0x7FE2
		}
	}

	internal sealed class AreaReference : NodeCollection<BondFunctions.AreaReference, BondFunctions.AreaReference.AreaCollection>, IEqualityKey<BondFunctions.AreaReference> {
		internal sealed class AreaCollection : NodeCollection<BondFunctions.AreaReference, BondFunctions.AreaReference.AreaCollection>.NodeCollectionSlot {
			internal AreaCollection(EvaluationContext context)
				: base(context, 1) {
				// Equal areas are kept as separate nodes in this collection.
				AllowDuplicates = true;
			}

			internal void ReorderSheetAreas(EvaluationContext context, int first, int last) {
				if (Count != 0) {
					// For areas whose first part's ᜈ().ᜍ() is the given context, endpoints that
					// have ended up reversed are swapped back. A first index of 5 and a last of 2
					// become 2 and 5.
					ForEachUnordered(delegate(BondFunctions.AreaReference area) {
						BondFunctions.ResolvedRef.ResolvedRefPart re = area.GetFirstCell();
						if (re != null && re.ᜈ().ᜍ() == context) {
							BondFunctions.ResolvedRef.ResolvedRefPart re2 = area.GetLastCell();
							if (re.ᜆ() > re2.ᜆ()) {
								area.Restore(false, re2, re);
							}
						}
					});
				}
			}

			internal void ShiftAreas(EvaluationContext context, int first, int last) {
				// An endpoint inside first..last is pulled just outside it: the start moves to
				// last + 1 and the end to first - 1. Removing 2..4 from area 2..8 gives 5..8.
				// Removing 2..5 from area 3..4 gives start 6 and end 1, which fails the test below
				// and turns the area into a whole-sheet area with no parts.
				ForEachUnordered(delegate(BondFunctions.AreaReference area) {
					BondFunctions.ResolvedRef.ResolvedRefPart re = area.GetFirstCell();
					if (re != null && re.ᜈ().ᜍ() == context) {
						BondFunctions.ResolvedRef.ResolvedRefPart re2 = area.GetLastCell();
						int val = re.ᜆ();
						if (val >= first && val <= last) {
							val = last + 1;
						}
						int num = re2.ᜆ();
						if (num >= first && num <= last) {
							num = first - 1;
						}
						if (val >= 0 && val <= num && num < area.Range.ᜌ()) {
							BondFunctions.ResolvedRef.ResolvedRefPart re3 = area.Range.ᜀ(val);
							BondFunctions.ResolvedRef.ResolvedRefPart re4 = area.Range.ᜀ(num);
							// Restore runs only when at least one endpoint changed to a different
							// part object.
							if (re != re3 || re2 != re4) {
								area.Restore(false, re3, re4);
							}
						}
						else {
							area.Restore(true, null, null);
						}
					}
				});
			}

			internal BondFunctions.AreaReference Create(BondFunctions.ResolvedRef range, BondFunctions.ResolvedRef.ResolvedRefPart firstCell, BondFunctions.ResolvedRef.ResolvedRefPart lastCell, bool wholeSheet) {
				// Parts and flag are set before ᜄ, so the node it returns is chosen from the
				// finished values.
				BondFunctions.AreaReference area = ᜐ();
				area.Initialize(range, firstCell, lastCell, wholeSheet);
				return ᜄ(area);
			}

			internal BondFunctions.AreaReference CreateFromRef(Worksheet2 sheet) {
				// The sheet's dir is the context, and the sheet is both the first and the last
				// part.
				return CreateForSheet(sheet.dir, sheet, sheet, false, false);
			}

			/// <summary>An area over the whole of the book of that name (ReferencedBooks.ForName).</summary>
			internal BondFunctions.AreaReference CreateFromName(string name) {
				BondFunctions.ResolvedRef resolved = ᜉ().ᜢ().ForName(name);
				return Create(resolved, null, null, false);
			}

			internal BondFunctions.AreaReference CreateForSheet(EvaluationContext context, Worksheet2 firstSheet, Worksheet2 lastSheet, bool copy, bool wholeSheet) {
				// sameContext tells ᜢ().ᜀ whether the context is this collection's own ᜉ(). With a
				// null firstSheet, the area has no parts.
				bool sameContext = context == ᜉ();
				BondFunctions.ResolvedRef resolved = ᜉ().ᜢ().ᜀ(context, sameContext, copy, false, true);
				if (firstSheet != null) {
					BondFunctions.ResolvedRef.ResolvedRefPart re = resolved.ᜀ(firstSheet);
					BondFunctions.ResolvedRef.ResolvedRefPart re2 = resolved.ᜀ(lastSheet);
					return Create(resolved, re, re2, wholeSheet);
				}
				return Create(resolved, null, null, wholeSheet);
			}

			internal BondFunctions.AreaReference CreateWholeSheet(bool wholeSheet) {
				return Create(ᜉ().ᜂ(wholeSheet), null, null, false);
			}

			internal override BondFunctions.AreaReference CreateCopy() {
				return new BondFunctions.AreaReference(this);
			}

			/// <summary>The file reader's form (WorkbookFile passes null); the second argument is not used.</summary>
			internal void ReadAreas(RecordWriter record, object unused) {
				ReadAreas(record);
			}

			/// <summary>The EXTERNSHEET record: each entry's book (SUPBOOK index) and first and last sheet.</summary>
			internal void ReadAreas(RecordWriter record) {
				// Capacity is set to the count before any entries are added.
				int num = record.ᜠ();
				record.etd.ᜋ.Capacity = num;
				for (int i = 0; i < num; i++) {
					int num2 = record.ᜠ();
					// A book index at or past record.etd.ᜅ.Count calls record.euv() before the
					// lookup.
					if (num2 >= record.etd.ᜅ.Count) {
						record.euv();
					}
					BondFunctions.ResolvedRef resolved = record.etd.ᜅ.ᜀ(num2);
					BondFunctions.ResolvedRef.ResolvedRefPart re = null;
					BondFunctions.ResolvedRef.ResolvedRefPart re2 = null;
					int num3 = record.ᜇ();
					int num4 = record.ᜇ();
					// A -1 in either sheet index marks the area as whole-sheet, and parts are
					// taken only when both indexes are 0 or above. So (-1, 3) gives a whole-sheet
					// area with no parts, and (-2, -2) gives no parts without the whole-sheet
					// flag.
					bool flag = num3 == -1 || num4 == -1;
					if (num3 >= 0 && num4 >= 0) {
						re = resolved.ᜀ(num3);
						re2 = resolved.ᜀ(num4);
					}
					BondFunctions.AreaReference area = Create(resolved, re, re2, flag);
					record.etd.ᜋ.ᜀ(area);
				}
			}

			internal void RemoveInvalidAreas() {
				ForEachUnordered(delegate(BondFunctions.AreaReference area) {
					// An area whose first or last part has an index below 0 becomes whole-sheet
					// with no parts; areas with no first part are skipped.
					if (area.GetFirstCellRef() != null && (area.GetFirstCellRef().ᜆ() < 0 || area.GetLastCellRef().ᜆ() < 0)) {
						area.Restore(true, null, null);
					}
				});
			}

			internal void WriteAreas(RecordWriter writer) {
				if (Count != 0) {
					writer.ᜀ(RecordWriterMode.ExternSheet);
					writer.euq(Count);
					int index = 0;
					ᜀ(new Action<BondFunctions.AreaReference>(delegate(BondFunctions.AreaReference area) {
						// Each area's write position is passed to ᜈ in the order ᜀ visits it,
						// starting at 0, and is followed by the range's ede() and the two bounds
						// from GetBounds.
						area.ᜈ(index++);
						writer.euq(area.GetRange().ede());
						area.GetBounds(out ushort first, out ushort last);
						writer.euq(first);
						writer.euq(last);
					}));
					writer.ᜊ();
				}
			}
		}

		private bool wholeSheet;

		private BondFunctions.ResolvedRef Range;

		private BondFunctions.ResolvedRef.ResolvedRefPart FirstCell;

		private BondFunctions.ResolvedRef.ResolvedRefPart LastCell;

		[SpecialName]
		private BondFunctions.ResolvedRef.ResolvedRefPart GetFirstCell() {
			return FirstCell;
		}

		[SpecialName]
		private void SetFirstCell(BondFunctions.ResolvedRef.ResolvedRefPart value) {
			FirstCell = value;
		}

		[SpecialName]
		private BondFunctions.ResolvedRef.ResolvedRefPart GetLastCell() {
			return LastCell;
		}

		[SpecialName]
		private void SetLastCell(BondFunctions.ResolvedRef.ResolvedRefPart value) {
			LastCell = value;
		}

		[SpecialName]
		private bool GetWholeSheet() {
			return wholeSheet;
		}

		[SpecialName]
		private void SetWholeSheet(bool value) {
			wholeSheet = value;
		}

		public override int GetHashCode() {
			// The constants 3 and 5 stand for the flag, and 7 and 11 stand for missing parts, so
			// these still change the hash. Range is hashed by its base hash, while KeyEquals
			// compares Range by reference.
			int a = (GetWholeSheet() ? 3 : 5);
			int baseHashCode = Range.GetBaseHashCode();
			int @int = ((GetFirstCell() == null) ? 7 : GetFirstCell().ᜃ());
			return HashUtil.CombineFour(a, baseHashCode, @int, (GetLastCell() == null) ? 11 : GetLastCell().ᜃ());
		}

		private AreaReference(BondFunctions.AreaReference.AreaCollection owner)
			: base(owner) {
		}

		[SpecialName]
		internal override BondFunctions.AreaReference GetSelf() {
			return this;
		}

		[SpecialName]
		internal bool IsSingleCell() {
			// The area counts as one part only when first and last are the same object and that
			// part's ᜄ() is non-null.
			return GetFirstCell() != null && (object)GetFirstCell() == (object)GetLastCell() && GetFirstCell().ᜄ() != null;
		}

		[SpecialName]
		internal bool HasWholeSheet() {
			return GetWholeSheet();
		}

		[SpecialName]
		internal BondFunctions.ResolvedRef GetRange() {
			return Range;
		}

		[SpecialName]
		internal BondFunctions.ResolvedRef.ResolvedRefPart GetFirstCellRef() {
			return GetFirstCell();
		}

		[SpecialName]
		internal BondFunctions.ResolvedRef.ResolvedRefPart GetLastCellRef() {
			return GetLastCell();
		}

		[SpecialName]
		internal Worksheet2 GetFirstLocation() {
			if (GetFirstCell() == null) {
				return null;
			}
			return GetFirstCell().ᜉ();
		}

		[SpecialName]
		internal Worksheet2 GetLastLocation() {
			if (GetLastCell() == null) {
				return null;
			}
			return GetLastCell().ᜉ();
		}

		internal override void Release() {
			// Calls ᝧ on Range but keeps every field; Dispose is the method that clears them.
			if (Range != null) {
				Range.ᝧ();
			}
		}

		internal override void Reset() {
			// wholeSheet is left as it was; Initialize sets it again.
			base.Reset();
			Range = null;
			SetFirstCell(null);
			SetLastCell(null);
		}

		internal override void CopyFrom(BondFunctions.AreaReference other) {
			// Goes through Initialize, so edf() also runs for the copy.
			Initialize(other.Range, other.GetFirstCell(), other.GetLastCell(), other.GetWholeSheet());
		}

		internal void FillValue(ref CalculationEngine.EvalState state) {
			if (GetFirstCell() != null) {
				if ((object)GetFirstCell() == (object)GetLastCell()) {
					GetFirstCell().ᜀ(ref state);
				}
				else {
					// A span of parts is passed to Range as the first and last ᜆ() indexes.
					Range.ᜀ(ref state, GetFirstCell().ᜆ(), GetLastCell().ᜆ());
				}
			}
			else {
				state.SetError(SpreadsheetGear.ValueError.Ref);
			}
		}

		bool IEqualityKey<BondFunctions.AreaReference>.KeyEquals(BondFunctions.AreaReference other) {
			return (object)Range == (object)other.Range && (object)GetFirstCell() == (object)other.GetFirstCell() && (object)GetLastCell() == (object)other.GetLastCell() && GetWholeSheet() == other.GetWholeSheet();
		}

		internal void FillRange(ref CalculationEngine.EvalState state, int row, int column) {
			// row goes into both EvalDepth and RecursionLevel, and column goes into both Counter
			// and FnNesting, before Evaluate reads the state.
			state.EvalDepth = (state.RecursionLevel = row);
			state.Counter = (state.FnNesting = column);
			Evaluate(ref state);
		}

		internal void Evaluate(ref CalculationEngine.EvalState state) {
			// Does nothing unless Range.ᜍ() is non-null and Range.ᜊ() is false, and the state
			// either has no active book or has this same book object. It also does nothing when
			// there is no first part.
			if (Range.ᜍ() != null && !Range.ᜊ() && (state.GetActiveBook() == null || (object)Range.ᜍ() == (object)state.GetActiveBook())) {
				if (GetFirstCell() != null) {
					if ((object)GetFirstCell() == (object)GetLastCell()) {
						GetFirstCell().ᜁ(ref state);
					}
					else {
						Range.ᜁ(ref state, GetFirstCell().ᜆ(), GetLastCell().ᜆ());
					}
				}
			}
		}

		internal void FillValueWith(ref CalculationEngine.EvalState state, RangeShape areas) {
			if (GetFirstCell() != null) {
				if ((object)GetFirstCell() == (object)GetLastCell()) {
					GetFirstCell().ᜀ(ref state, areas);
				}
				else {
					// A span of parts cannot fill this form, so it yields #VALUE!, not #REF!.
					state.SetError(SpreadsheetGear.ValueError.Value);
				}
			}
			else {
				state.SetError(SpreadsheetGear.ValueError.Ref);
			}
		}

		internal void GetBounds(out ushort first, out ushort last) {
			// A whole-sheet area writes 65535 as both bounds, and an area with no parts writes
			// 65534 as both. Otherwise the part indexes are cast to ushort.
			if (GetWholeSheet()) {
				const ushort num = 65535;
				last = num;
				first = num;
			}
			else if (GetFirstCellRef() == null) {
				const ushort num2 = 65534;
				last = num2;
				first = num2;
			}
			else {
				first = (ushort)GetFirstCellRef().ᜆ();
				last = (ushort)GetLastCellRef().ᜆ();
			}
		}

		internal void FillInto(ref CalculationEngine.EvalState state, BondFunctions.Operand operand) {
			if (GetFirstCell() != null) {
				if ((object)GetFirstCell() == (object)GetLastCell()) {
					GetFirstCell().ᜀ(ref state, operand);
				}
				else {
					operand.ᜁ(ref state, SpreadsheetGear.ValueError.Value);
				}
			}
			else {
				// With no parts, both the state and the operand get #REF!, whereas a span sets
				// #VALUE! on the operand only.
				state.SetError(SpreadsheetGear.ValueError.Ref);
				operand.ᜁ(ref state, SpreadsheetGear.ValueError.Ref);
			}
		}

		internal void Initialize(BondFunctions.ResolvedRef range, BondFunctions.ResolvedRef.ResolvedRefPart firstCell, BondFunctions.ResolvedRef.ResolvedRefPart lastCell, bool isWholeSheet) {
			Range = range;
			SetFirstCell(firstCell);
			SetLastCell(lastCell);
			SetWholeSheet(isWholeSheet);
			// edf() runs after all four fields are set.
			edf();
		}

		internal bool TryEvaluate(ref CalculationEngine.EvalState state, BondFunctions.Operand operand) {
			if (GetFirstCell() != null) {
				if ((object)GetFirstCell() == (object)GetLastCell()) {
					return GetFirstCell().ᜁ(ref state, operand);
				}
				return Range.ᜀ(ref state, GetFirstCell().ᜆ(), GetLastCell().ᜆ(), operand);
			}
			// With no parts there is nothing to evaluate, so the result is true.
			return true;
		}

		internal override void Dispose() {
			if (Range != null) {
				Range.ᝬ();
			}
			Range = null;
			BondFunctions.ResolvedRef.ResolvedRefPart a = null;
			SetLastCell(null);
			SetFirstCell(a);
		}

		internal void Restore(bool isWholeSheet, BondFunctions.ResolvedRef.ResolvedRefPart firstCell, BondFunctions.ResolvedRef.ResolvedRefPart lastCell) {
			// The value from ᝩ() is taken before the fields change and handed to base.ᜀ after they
			// are set.
			uint num = ᝩ();
			SetWholeSheet(isWholeSheet);
			SetFirstCell(firstCell);
			SetLastCell(lastCell);
			base.ᜀ(num);
		}

		internal bool TryFill(ref CalculationEngine.EvalState state, BondFunctions.Expression expression, BondFunctions.OperandRank rank) {
			if (GetFirstCell() != null) {
				if ((object)GetFirstCell() == (object)GetLastCell()) {
					// A single part yields false when its ᜉ() is null; an area with no parts also
					// yields false.
					return GetFirstCell().ᜉ() != null && GetFirstCell().ᜉ().EvaluateColumns(ref state, expression, rank);
				}
				return Range.ᜀ(ref state, GetFirstCell().ᜆ(), GetLastCell().ᜆ(), expression, rank);
			}
			return false;
		}

		internal void Assign(ref CalculationEngine.EvalState state) {
			if (GetFirstCell() != null) {
				if ((object)GetFirstCell() == (object)GetLastCell()) {
					GetFirstCell().ᜂ(ref state);
				}
				else {
					Range.ᜂ(ref state, GetFirstCell().ᜆ(), GetLastCell().ᜆ());
				}
			}
			else {
				state.SetError(SpreadsheetGear.ValueError.Ref);
			}
		}

		internal bool TryWriteTo(ref CalculationEngine.EvalState state, ref CharBuffer buffer) {
			return TryWriteRange(ref state, -1, ref buffer, false);
		}

		internal bool TryWriteSheetRef(ref CalculationEngine.EvalState state, ref CharBuffer buffer) {
			if (state.GetCacheFrame() == null) {
				// Without a cache frame, the text comes from Range.ᜁ(). With one, the range's
				// ede() number is written in brackets, for example "[2]!".
				return Range.ᜁ().ᜀ(ᝢ(), ref buffer);
			}
			buffer.ᜃ('[');
			buffer.ᜆ(Range.ede());
			buffer.ᜄ("]!");
			return true;
		}

		internal bool TryWriteRange(ref CalculationEngine.EvalState state, int index, ref CharBuffer buffer, bool force) {
			bool flag = Range.ᜍ() != null;
			CodeMap acl = state.GetFormulaContext();
			// Unless force is set, a whole-sheet area writes the #REF! text and reports true only
			// when there is no cache frame.
			if (GetWholeSheet() && !force) {
				buffer.ᜄ(acl.ᜀ(SpreadsheetGear.ValueError.Ref));
				return state.GetCacheFrame() == null;
			}
			// num is where this reference's text starts, num2 will be where a '[' goes, and num3
			// is where the cell text begins.
			int num = buffer.ᜆ();
			int num2 = num;
			bool flag2 = false;
			int num3;
			BondFunctions.ResolvedRef.ResolvedRefPart re = GetFirstCell();
			BondFunctions.ResolvedRef.ResolvedRefPart re2 = GetLastCell();
			// A non-negative index replaces both endpoints with the single part Range.ᜀ(index).
			if (index >= 0) {
				re = (re2 = Range.ᜀ(index));
			}
			bool result = false;
			if (re != null) {
				if (!Range.ᜊ() && Range != state.GetDependencyNode()) {
					flag2 = true;
					if (state.GetCacheFrame() == null) {
						// The prefix text comes from Range.ᜋ().ᜂ() when Range.ᜍ() exists, and from
						// Range.ᜋ().ᜄ() otherwise.
						CharBuffer value = ((!flag) ? Range.ᜋ().ᜄ() : Range.ᜋ().ᜂ());
						buffer.ᜁ(ref value);
						result |= BondFunctions.IsCellReference(acl, ref value, true);
					}
					else {
						buffer.ᜆ(Range.ede());
					}
				}
				num3 = buffer.ᜆ();
				CharBuffer value2 = re.ᜇ();
				buffer.ᜁ(ref value2);
				result |= state.TryEvaluateRange(acl, ref buffer, num3, value2.ᜆ());
				// A second, different part is joined to the first with acl.gay.
				if (re2 != re) {
					buffer.ᜃ(acl.gay);
					value2 = re2.ᜇ();
					buffer.ᜁ(ref value2);
					result |= BondFunctions.IsCellReference(acl, ref value2, false);
				}
			}
			else {
				if (state.GetCacheFrame() == null) {
					CharBuffer value3 = ((!flag) ? Range.ᜋ().ᜄ() : Range.ᜋ().ᜂ());
					buffer.ᜁ(ref value3);
					result |= BondFunctions.IsCellReference(acl, ref value3, false);
				}
				else {
					flag2 = true;
					buffer.ᜆ(Range.ede());
				}
				num3 = buffer.ᜆ();
			}
			if (!Range.ᜊ() && state.GetCacheFrame() == null) {
				bool flag3 = true;
				// Scans backward from just before num3 to num. The last '\\', ':' or '/' found
				// sets result, and the '[' position moves just past it.
				for (int num4 = num3; --num4 >= num; ) {
					if (buffer.ᜄ(num4) == '\\' || buffer.ᜄ(num4) == ':' || buffer.ᜄ(num4) == '/') {
						result = true;
						num2 = num4 + 1;
						flag3 = false;
						break;
					}
				}
				// A prefix with no ':' before its first slash, or with no separator at all, gets
				// the current sheet's dir.ᜟ() text inserted at num. Both num2 and num3 shift by
				// that text's length.
				if (!flag && !Range.ᜉ() && Range.ᜃ()) {
					if (!flag3) {
						for (int j = num; j < num2; j++) {
							char c = buffer.ᜄ(j);
							if (c == ':') {
								flag3 = false;
								break;
							}
							if (c == '\\' || c == '/') {
								break;
							}
							flag3 = true;
						}
					}
					if (flag3) {
						string text = state.GetSheet().dir.ᜟ();
						buffer.ᜀ(num, text);
						int count = text.Length;
						result |= BondFunctions.IsCellReference(acl, ref buffer, num, count, true);
						num2 += count;
						num3 += count;
					}
				}
			}
			if (flag2) {
				// The ']' goes at num3 + 1 because the '[' inserted at num2 has already moved the
				// later text by one.
				buffer.ᜁ(num2, '[');
				buffer.ᜁ(num3 + 1, ']');
			}
			else if (!result) {
				// When nothing so far required it, result is set by whether the written text
				// parses as a reference in the state's RefStyle.
				FormatCursor cursor = new FormatCursor(acl, buffer, num, buffer.ᜆ());
				Range2 range;
				result = cursor.ᜀ(0, 0, out range, state.RefStyle, false, false);
			}
			if (result) {
				// When result is true, the span written since num is passed to buffer.ᜀ along with
				// a single quote.
				buffer.ᜀ(num, buffer.ᜆ() - num, '\'');
			}
			buffer.ᜃ(acl.gba);
			// Every path past the whole-sheet check ends with acl.gba appended and returns true.
			return true;
		}
	}
}
