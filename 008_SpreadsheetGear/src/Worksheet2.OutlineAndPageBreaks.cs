internal partial class Worksheet2 : WorksheetBase, SpreadsheetGear.IWorksheet, SpreadsheetGear.ISheet, SpreadsheetGear.IPrintable, SpreadsheetGear.Advanced.Cells.IValues, IWorksheetExtras, SpreadsheetGear.ITab, IEqualityKey <Worksheet2>
{
	internal partial class ColumnLinks
	{
		internal partial class DataValidation
		{
			internal  enum DataValidationType : int
				{
					Any = 0,
					Whole = 1,
					Decimal = 2,
					List = 3,
					Date = 4,
					Time = 5,
					TextLength = 6,
					Custom = 7
				}
			internal  enum DataValidationOperator : int
				{
					Between = 0,
					NotBetween = 1,
					Equal = 2,
					NotEqual = 3,
					GreaterThan = 4,
					LessThan = 5,
					GreaterThanOrEqual = 6,
					LessThanOrEqual = 7
				}
			/// <summary>
			/// Holds the state for parsing one dataValidation element. The attribute callback fills
			/// the validation, and the child-element callback then builds its formulas.
			/// </summary>
			private sealed class DataValidationReader
			{
				/// <summary>
				/// RowIndex and ColumnIndex are passed by reference into the sqref range parse.
				/// ReadFormula then uses them as the anchor cell when building formulas, so the
				/// sqref attribute must be read before the formula1/formula2 children.
				/// </summary>
				public IAnchorValue Reader;
				public int RowIndex;
				public int ColumnIndex;
				public bool MultiRange;
				public int FormulaNumber;
				public BondFunctions.FormulaHolder FormulaTarget;
				public Worksheet2.ColumnLinks.DataValidation Validation2;
				/// <summary>
				/// Called once per attribute of the current element. Each case converts the
				/// attribute text and stores it on Validation2. Attributes with no case are skipped
				/// rather than rejected, so unknown attributes do not stop the load.
				/// </summary>
				internal void ReadAttributes()
				{
					switch (Reader.AttributeName()) {
						case "type":
							 this.Validation2.SetValidationType(Worksheet2.ColumnLinks.DataValidation.ParseType(Reader, Reader.ReportInvalidValue()));
							return;
						case "errorStyle":
							 this.Validation2.AlertStyle2(Worksheet2.ColumnLinks.DataValidation.ParseAlertStyle(Reader, Reader.ReportInvalidValue()));
							return;
						case "imeMode":
							 Reader.IgnoreAttribute();
							return;
						case "operator":
							 this.Validation2.Operator3(Worksheet2.ColumnLinks.DataValidation.ParseOperator(Reader, Reader.ReportInvalidValue()));
							return;
						case "allowBlank":
							 this.Validation2.IgnoreBlanks(Reader.ReadBoolean());
							return;
						case "showDropDown":
							 this.Validation2.ShowError3(!Reader.ReadBoolean());
							return;
						case "showInputMessage":
							 this.Validation2.ShowDropdown(Reader.ReadBoolean());
							return;
						case "showErrorMessage":
							 this.Validation2.ShowInputMessage3(Reader.ReadBoolean());
							return;
						case "errorTitle":
							 this.Validation2.ErrorTitle3 = Reader.ReadString();
							return;
						case "error":
							 this.Validation2.ErrorMessage2 = Reader.ReadString();
							return;
						case "promptTitle":
							 this.Validation2.PromptTitle = Reader.ReadString();
							return;
						case "prompt":
							 this.Validation2.PromptMessage = Reader.ReadString();
							return;
						case "sqref":
							 // Parses the space-separated reference list into the validation's
							 // area set. This also updates RowIndex and ColumnIndex, which later
							 // serve as the formula anchor.
							 this.Validation2.Ranges.Parse(this.Validation2.Owner.get_WorkbookSet2(), Reader.FormulaContext(), Reader.ReadString(), ref RowIndex, ref this.ColumnIndex, this.MultiRange);
							return;
						default:
							 Reader.SkipUnknownAttribute();
							return;
					}
				}
				/// <summary>
				/// Called for each child element. It chooses which formula holder (first or second)
				/// receives the parsed text, and leaves the holder unset when the element text is
				/// empty.
				/// </summary>
				internal void ReadFormula()
				{
					switch (Reader.ElementName()) {
						case "formula1":
							 this.FormulaNumber = 1;
							this.FormulaTarget = this.Validation2.formula1;
							break;
						case "formula2":
							 this.FormulaNumber = 2;
							this.FormulaTarget = this.Validation2.formula2;
							break;
						default:
							 Reader.UnexpectedElement();
							break;
					}
					string text = Reader.ReadElementText();
					if (text.Length != 0) {
						// The formula is built relative to the anchor cell found while parsing
						// sqref. The current validation type and operator are passed as well, so
						// the type and operator attributes should already be applied.
						BondFunctions.Expression expression = RangeImpl.ValidationImpl.BuildFormula(this.Validation2.Owner, RowIndex, this.ColumnIndex, this.Validation2.ValidationType(), this.Validation2.Operator2(), text, this.FormulaNumber, true, Reader.FormulaContext());
						CalculationEngine engine = this.Validation2.Owner.Ranges();
						this.FormulaTarget.SetExpression(engine, expression);
						// Drops the reference this method obtained from BuildFormula once the
						// holder has been given the expression.
						expression.ReleaseRef(engine);
					}
				}
			}
			/// <summary>
			/// Writes the validation as one or more binary records that share the same flags, texts
			/// and formulas. Each record carries at most 512 areas. The areas are counted first
			/// because the total decides how many records are needed; for example, 1300 areas
			/// produce records of 512, 512 and 276 areas.
			/// </summary>
			internal void WriteRecord(RecordWriter writer)
			{
				int remaining = 0;
				AreaSet2.AreaSetEnumerator enumerator = new AreaSet2.AreaSetEnumerator(Ranges);
				Range2 area;
				area = default(Range2);
				while (this.TryNextRange(ref enumerator, ref area))
				{
					remaining++;
				}
				// Rewinds the enumerator so the second pass sees the same areas that were counted.
				enumerator.Reset();
				while (remaining != 0)
				{
					// Moves to the first area of this record's chunk. The inner loop then advances
					// within the chunk, so each area is visited once across all records.
					this.TryNextRange(ref enumerator, ref area);
					writer.BeginRecord(RecordWriterMode.Validation);
					((IFormulaReader) writer).WriteUInt32(Flags);
					this.ReadSharedText(writer, PromptTitle);
					this.ReadSharedText(writer, ErrorTitle3);
					this.ReadSharedText(writer, PromptMessage);
					this.ReadSharedText(writer, ErrorMessage2);
					((IFormulaReader) writer).WriteAnchor(area.FirstRow(), area.FirstColumn());
					int chunk;
					// Two formula slots are always emitted. A present formula is written as its
					// byte length, a zero short and the encoded bytes. A missing one is four zero
					// bytes, so readers can find the fields that follow.
					for (int i = 0; i < 2; i ++) {
						BondFunctions.Expression expression = i == 0?formula1.GetExpression():formula2.GetExpression();
						if (expression != null) {
							BondFunctions.Criteria.FormulaWriter formulaWriter;
							formulaWriter = default(BondFunctions.Criteria.FormulaWriter);
							BondFunctions.Criteria.FormulaWriter secondWriter;
							secondWriter = default(BondFunctions.Criteria.FormulaWriter);
							writer.GetWorkbook().GetCalculationEngine().ComputeRangeStyles(area.FirstRow(), area.FirstColumn(), expression, false, true, out formulaWriter, out secondWriter);
							writer.WriteShort(formulaWriter.Position());
							writer.WriteShort(0);
							writer.WriteBytes(formulaWriter.Buffer(), 0, formulaWriter.Position());
						}
						else {
							writer.WriteZeros(4);
						}
					}
					writer.Align();
					// The area count written for this record is capped at 512, and the remainder
					// carries over to the next record.
					chunk = System.Math.Min(512, remaining);
					writer.WriteShort(chunk);
					remaining -= chunk;
					while (true)
					{
						writer.WriteShort(area.FirstRow());
						writer.WriteShort(area.LastRow());
						writer.WriteShort(area.FirstColumn());
						writer.WriteShort(area.LastColumn());
						// Stops after the last area of the chunk without advancing, so the next
						// outer iteration's TryNextRange picks up the following area.
						if ((chunk = chunk - 1) == 0)
						{
							break;
						}
						this.TryNextRange(ref enumerator, ref area);
					}
					writer.EndRecord();
				}
			}
		}
		/// <summary>
		/// Bit flags that can be combined into one ushort value.
		/// </summary>
		[System.Flags]
		internal enum ValidationFlags : ushort
			{
				ShowInputMessage4 = 1,
				ShowErrorMessage = 2,
				AllowBlank = 4
			}
		/// <summary>
		/// Parses the dataValidations container element. It reads window position attributes and
		/// then creates one DataValidation per child element.
		/// </summary>
		private sealed class DataValidationsReader
		{
			public IAnchorValue Reader;
			public bool IsStrict;
			public Worksheet2.ColumnLinks Owner;
			internal void ReadAttributes()
			{
				switch (Reader.AttributeName()) {
					case "disablePrompts":
						 Reader.IgnoreAttribute();
						return;
					case "xWindow":
						 this.Owner.windowX = Reader.ReadInt32();
						return;
					case "yWindow":
						 this.Owner.windowY = Reader.ReadInt32();
						return;
					case "count":
						 // Allocates the validation array using the owner's existing count field,
						 // not the attribute's value.
						 this.Owner.validations = new Worksheet2.ColumnLinks.DataValidation[this.Owner.count];
						return;
					default:
						 Reader.SkipUnknownAttribute();
						return;
				}
			}
			internal void ReadElement()
			{
				// The validation is added to the owner before its content is read, so it is
				// registered even if reading its ranges and formulas fails partway.
				if (Reader.ElementName() == "dataValidation") {
					Worksheet2.ColumnLinks.DataValidation validation = new Worksheet2.ColumnLinks.DataValidation(this.Owner.owner);
					this.Owner.Add2(validation);
					validation.ReadRanges(Reader, IsStrict);
				} else
				{
					Reader.UnexpectedElement();
				}
			}
		}
	}
	/// <summary>
	/// Collection lookups reuse one scratch Worksheet2 as the probe key. Each call writes the key
	/// into that instance's formatCache and then indexes with it, so every lookup overwrites the
	/// previous key.
	/// </summary>
	[System.Reflection.DefaultMember("Item")]
	internal sealed class WorksheetIndexer : IndexedBase <Worksheet2>.IndexedCollection
	{
		private Worksheet2 worksheet;
		[System.Runtime.CompilerServices.SpecialName]
		internal Worksheet2 GetItemByIndex(FormatCursor cursor)
		{
			cursor.CopyTo(ref this.worksheet.formatCache);
			return this [worksheet];
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal Worksheet2 GetItemByKey(CharBuffer key)
		{
			this.worksheet.formatCache.Assign(ref key);
			return this [worksheet];
		}
		internal WorksheetIndexer(EvaluationContext context) : base(3)
		{
			worksheet = new Worksheet2(context.Workbook);
			worksheet.formatCache = CharBuffer.EmptyText;
		}
	}
	internal class WindowInfoAccessor
	{
		internal static SpreadsheetGear.IWorksheetWindowInfo GetWindowInfo(SpreadsheetGear.IWorksheet worksheet)
		{
			// Wraps the worksheet's window info cast to RangeCache in a new RangeCache instance.
			return new Worksheet2.RangeCache((Worksheet2.RangeCache) worksheet.WindowInfo);
		}
		internal static void ReleaseWindowInfo(SpreadsheetGear.IWorksheetWindowInfo windowInfo)
		{
			((Worksheet2.RangeCache) windowInfo).RegisterWindow();
		}
	}
	/// <summary>
	/// Outline settings for the worksheet: whether outlining is enabled, where summary rows and
	/// columns sit, and cached outline levels and extents for rows and columns. The cached values
	/// are recomputed lazily from the sheet's flag arrays when marked dirty.
	/// </summary>
	internal sealed class MergeTracker : SpreadsheetGear.IOutline
	{
		internal bool Enabled;
		internal bool SummaryRowBelow;
		internal bool SummaryColumnRight;
		/// <summary>
		/// Cached outline values for each axis. They are valid only while the matching dirty flag
		/// is clear, and FlushLevels refreshes them.
		/// </summary>
		private ushort rowLevels;
		private ushort columnLevels;
		private ushort rowExtent;
		private ushort columnExtent;
		/// <summary>
		/// Set by MarkRowsDirty and MarkColumnsDirty. A cleared flag means the cached level and
		/// extent for that axis can be used as is.
		/// </summary>
		private bool rowsDirty;
		private bool columnsDirty;
		private Worksheet2 worksheet;
		public SpreadsheetGear.SummaryColumn SummaryColumn {
			get {
				this.EnsureCalculated();
				if (!SummaryColumnRight) {
					return SpreadsheetGear.SummaryColumn.Left;
				}
				return SpreadsheetGear.SummaryColumn.Right;
			}
			set {
				this.EnsureCalculated();
				 this.worksheet.CheckNotProtected();
				// The enum is compared through its integer value, so zero maps to Left and any
				// nonzero value to Right. The flag is toggled and a change raised only when the
				// stored side actually differs.
				if (SummaryColumnRight != ((int) value != 0)) {
					SummaryColumnRight = !SummaryColumnRight;
					 this.worksheet.RaiseChanged(AlignKind.Align3);
				}
			}
		}
		public SpreadsheetGear.SummaryRow SummaryRow {
			get {
				this.EnsureCalculated();
				if (!SummaryRowBelow) {
					return SpreadsheetGear.SummaryRow.Above;
				}
				return SpreadsheetGear.SummaryRow.Below;
			}
			set {
				this.EnsureCalculated();
				 this.worksheet.CheckNotProtected();
				// Same integer test as SummaryColumn: zero means Above and any nonzero value means
				// Below. A change event is raised only on an actual switch.
				if (SummaryRowBelow != ((int) value != 0)) {
					SummaryRowBelow = !SummaryRowBelow;
					 this.worksheet.RaiseChanged(AlignKind.Align3);
				}
			}
		}
		public void ShowLevels(int rowLevels, int columnLevels)
		{
			this.EnsureCalculated();
			 this.worksheet.CheckNotProtected();
			// A non-short-circuit | is used so the column runs are expanded even when the row
			// expansion already reported a change. The outline cache is invalidated and a change
			// raised if either axis changed.
			if ( this.worksheet.ExpandHiddenRuns(ref this.worksheet.CellFlags, rowLevels, this.worksheet.DisplayOptions.SummaryRowBelow) | this.worksheet.ExpandHiddenRuns(ref this.worksheet.flags, columnLevels, this.worksheet.DisplayOptions.SummaryColumnRight)) {
				 this.worksheet.InvalidateOutline();
				 this.worksheet.RaiseChanged(AlignKind.Align3);
			}
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal int GetColumnExtent()
		{
			this.EnsureCalculated();
			 this.FlushLevels();
			return this.columnExtent;
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal int GetRowExtent()
		{
			 this.FlushLevels();
			return rowExtent;
		}
		/// <summary>
		/// New trackers default to summary rows below and summary columns to the right.
		/// </summary>
		internal MergeTracker(Worksheet2 owner)
		{
			this.worksheet = owner;
			SummaryRowBelow = SummaryColumnRight = true;
		}
		internal void EnsureCalculated()
		{
			 this.worksheet.EnsureCalculated();
		}
		/// <summary>
		/// Copies every cached value and dirty flag, so the copy is exactly as current or as stale
		/// as the source.
		/// </summary>
		internal void CopyFrom(Worksheet2.MergeTracker source)
		{
			Enabled = source.Enabled;
			SummaryRowBelow = source.SummaryRowBelow;
			SummaryColumnRight = source.SummaryColumnRight;
			rowLevels = source.rowLevels;
			columnLevels = source.columnLevels;
			rowExtent = source.rowExtent;
			this.columnExtent = source.columnExtent;
			this.rowsDirty = source.rowsDirty;
			this.columnsDirty = source.columnsDirty;
		}
		internal void MarkColumnsDirty()
		{
			this.columnsDirty = true;
		}
		internal void MarkRowsDirty()
		{
			this.rowsDirty = true;
		}
		/// <summary>
		/// Loads the four cached values in the same order Write emits them. Both dirty flags are
		/// then cleared so the loaded values are trusted until the sheet marks an axis dirty.
		/// </summary>
		internal void Read(RecordWriter reader)
		{
			rowLevels = reader.ReadUInt16();
			columnLevels = reader.ReadUInt16();
			rowExtent = reader.ReadUInt16();
			this.columnExtent = reader.ReadUInt16();
			this.rowsDirty = this.columnsDirty = false;
		}
		/// <summary>
		/// Recomputes only the axes marked dirty, then clears both flags.
		/// </summary>
		internal void FlushLevels()
		{
			if (this.rowsDirty) {
				this.ComputeLevels(ref this.worksheet.CellFlags, out rowLevels, out rowExtent);
			}
			if (this.columnsDirty) {
				this.ComputeLevels(ref this.worksheet.flags, out columnLevels, out this.columnExtent);
			}
			this.rowsDirty = this.columnsDirty = false;
		}
		/// <summary>
		/// Flushes first so the written values reflect the current flags rather than a stale cache.
		/// </summary>
		internal void Write(RecordWriter writer)
		{
			 this.FlushLevels();
			writer.WriteShort(rowLevels);
			writer.WriteShort(columnLevels);
			writer.WriteShort(rowExtent);
			writer.WriteShort(this.columnExtent);
		}
		/// <summary>
		/// Scans every entry of the flag array for the largest outline level, stored in the low
		/// three bits (0 to 7). With no levels both outputs stay 0. Otherwise levelCount becomes
		/// the maximum plus one and extent becomes 5 + 12 * levelCount; for example, a maximum
		/// level of 2 gives levelCount 3 and extent 41.
		/// </summary>
		private void ComputeLevels(ref FlagArray levels, out ushort extent, out ushort levelCount)
		{
			int zero = 0;
			int index;
			ushort level = (ushort) zero;
			levelCount = (ushort) zero;
			extent = level;
			index = 0;
			// A do-while is used so index 0 is examined before MoveNext advances to the next
			// entry.
			do
			{
				int current = levels.GetFlags(index) & 7;
				if (current > levelCount)
				{
					levelCount = (ushort) current;
				}
			}
			while ( levels.MoveNext(ref index));
			if (levelCount != 0)
			{
				int padding = 5;
				level = (ushort) (levelCount + 1);
				levelCount = level;
				extent = (ushort) (padding + level * 12);
			}
		}
	}
	/// <summary>
	/// A sorted list of manual page breaks for one axis. isColumn selects vertical breaks, where
	/// the position is a column and the span covers rows. Otherwise the breaks are horizontal, the
	/// position is a row and the span covers columns. It loads and saves the breaks in both the
	/// binary record form and the XML element form.
	/// </summary>
	[System.Reflection.DefaultMember("Item")]
	internal sealed class SpanIndex : SpreadsheetGear.IHPageBreaks, SpreadsheetGear.IVPageBreaks
	{
		/// <summary>
		/// One page break: its position on the axis and the inclusive span minSpan..maxSpan it
		/// covers on the other axis. owner is cleared on Delete, which detaches the break.
		/// </summary>
		internal class PageBreak2 : SpreadsheetGear.IHPageBreak, SpreadsheetGear.IVPageBreak
		{
			private int minSpan;
			private int maxSpan;
			private Worksheet2.SpanIndex owner;
			private int position;
			public SpreadsheetGear.PageBreakExtent Extent {
				get {
					// A break is Full only when it spans from 0 to the last index of the other
					// axis: 1048575 rows for a column break, 16383 columns for a row break. Any
					// narrower span is Partial.
					if (minSpan != 0 || maxSpan != (owner.isColumn?1048575:16383)) {
						return SpreadsheetGear.PageBreakExtent.Partial;
					}
					return SpreadsheetGear.PageBreakExtent.Full;
				}
			}
			public SpreadsheetGear.IRange Location {
				get {
					this.RecalculateWorksheet();
					return this.CreateRange(owner);
				}
				set {
					// The collection is captured first because Delete clears owner.
					Worksheet2.SpanIndex collection = owner;
					Delete();
					try
					{
						// Adds a break at the new location through the collection, which creates
						// or merges a different break object; this instance stays detached. If
						// that throws, a break is re-added at this instance's old position and
						// span before the exception is rethrown.
						collection.FindBreak(value);
					}
					catch (System.Exception)
					{
						collection.FindBreak(this.CreateRange(collection));
						throw;
					}
					this.NotifyOwner();
				}
			}
			public void Delete()
			{
				this.RecalculateWorksheet();
				// Matches by reference identity, because two distinct breaks can share position
				// and span values.
				for (int index = 0; index < owner.breakCount; index ++) {
					if (((object) owner.breaks[index]) == ((object) this)) {
						owner.RemoveBreakAt(index);
						this.NotifyOwner();
						owner = null;
						return ;
					}
				}
			}
			internal PageBreak2(Worksheet2.SpanIndex collection, int position, int minSpan, int maxSpan)
			{
				owner = collection;
				this.position = position;
				this.minSpan = minSpan;
				this.maxSpan = maxSpan;
			}
			[System.Runtime.CompilerServices.SpecialName]
			internal int GetMinSpan()
			{
				return minSpan;
			}
			[System.Runtime.CompilerServices.SpecialName]
			internal void SetMinSpan(int value)
			{
				minSpan = value;
			}
			[System.Runtime.CompilerServices.SpecialName]
			internal int GetMaxSpan()
			{
				return maxSpan;
			}
			[System.Runtime.CompilerServices.SpecialName]
			internal void SetMaxSpan(int value)
			{
				maxSpan = value;
			}
			[System.Runtime.CompilerServices.SpecialName]
			internal int GetPosition()
			{
				return position;
			}
			[System.Runtime.CompilerServices.SpecialName]
			internal void SetPosition(int value)
			{
				position = value;
			}
			internal void RecalculateWorksheet()
			{
				owner.worksheet.EnsureCalculated();
			}
			/// <summary>
			/// Returns the break's values for the binary format, with the span end clamped to
			/// maxExtent. maxPosition is not used.
			/// </summary>
			internal void GetSpan(int maxPosition, int maxExtent, out int breakPosition, out int first, out int last)
			{
				breakPosition = position;
				first = minSpan;
				last = System.Math.Min(maxSpan, maxExtent);
			}
			private SpreadsheetGear.IRange CreateRange(Worksheet2.SpanIndex collection)
			{
				// Column breaks become a single-column range spanning rows minSpan..maxSpan. Row
				// breaks become a single-row range spanning columns minSpan..maxSpan.
				if (collection.isColumn) {
					return new Worksheet2.RangeImpl(collection.worksheet, new Range2(minSpan, position, maxSpan, position));
				}
				return new Worksheet2.RangeImpl(collection.worksheet, new Range2(position, minSpan, position, maxSpan));
			}
			/// <summary>
			/// True when the break fits the binary format's limits: its position is at most
			/// maxPosition and its span starts no later than maxExtent. A span that ends beyond
			/// maxExtent is clamped later by GetSpan, not excluded here.
			/// </summary>
			internal bool Covers(int maxPosition, int maxExtent)
			{
				return position <= maxPosition && !(minSpan > maxExtent);
			}
			private void NotifyOwner()
			{
				if (owner != null) {
					owner.NotifyChanged();
				}
			}
			/// <summary>
			/// Compares values only; ShiftBreaksWithin uses this to drop a break that lands on an
			/// identical neighbor.
			/// </summary>
			internal bool IsSameAs(Worksheet2.SpanIndex.PageBreak2 other)
			{
				return position == other.position && minSpan == other.minSpan && maxSpan == other.maxSpan;
			}
		}
		/// <summary>
		/// Parses a rowBreaks or colBreaks element. MaxPosition and MaxExtent bound the break
		/// position and span for the axis being read.
		/// </summary>
		private sealed class PageBreaksReader
		{
			public IAnchorValue Reader;
			public int MaxExtent;
			public int MaxPosition;
			public Worksheet2.SpanIndex Collection;
			internal void ReadCollectionAttributes()
			{
				switch (Reader.AttributeName()) {
					case "manualBreakCount":
						 int capacity = Reader.ReadInt32();
						// Preallocates the break array only for a count between 0 and MaxPosition.
						// Other values leave the current array, which still grows on demand.
						if (capacity >= 0 && capacity <= this.MaxPosition) {
							this.Collection.breaks = new Worksheet2.SpanIndex.PageBreak2[capacity];
						}
						return;
					// The total count is ignored; breakCount is derived from the accepted brk
					// elements.
					case "count":
						 break;
					default:
						 Reader.SkipUnknownAttribute();
						break;
				}
			}
			internal void ReadBreak()
			{
				Worksheet2.SpanIndex.PageBreakReader breakReader = new Worksheet2.SpanIndex.PageBreakReader();
				breakReader.Parent = this;
				string name = Reader.ElementName();
				if (name == "brk") {
					// The attribute fields are reset for each brk element, so an attribute missing
					// from one break does not inherit a value from the previous one.
					breakReader.Id = 0;
					breakReader.Min = 0;
					breakReader.Max = 0;
					breakReader.Manual = false;
					breakReader.Pivot = false;
					Reader.ReadAttributes(new ActionHandler(breakReader.ReadAttributes));
					// A span starting at 0 whose end exceeds the axis limit is treated as full
					// width and clamped. For example, min 0 and max 2000000 on a row break become
					// 0..16383.
					if (breakReader.Min == 0 && breakReader.Max > MaxExtent) {
						breakReader.Max = MaxExtent;
					}
					// Only manual, non-pivot breaks are kept, with a position from 1 to
					// MaxPosition and a span satisfying 0 <= min <= max <= MaxExtent. Everything
					// else is silently dropped.
					if (breakReader.Manual && !breakReader.Pivot && breakReader.Id > 0 && breakReader.Id <= this.MaxPosition && breakReader.Min >= 0 && breakReader.Min <= breakReader.Max && breakReader.Max <= MaxExtent) {
						this.Collection.AddBreak(breakReader.Id, breakReader.Min, breakReader.Max);
					}
				}
				else {
					Reader.UnexpectedElement();
				}
			}
		}
		/// <summary>
		/// Collects the attributes of one brk element into fields that PageBreaksReader validates
		/// afterwards.
		/// </summary>
		private sealed class PageBreakReader
		{
			public int Id;
			public int Min;
			public int Max;
			public bool Manual;
			public bool Pivot;
			public Worksheet2.SpanIndex.PageBreaksReader Parent;
			internal void ReadAttributes()
			{
				switch (this.Parent.Reader.AttributeName()) {
					case "id":
						 Id = this.Parent.Reader.ReadInt32();
						return;
					case "min":
						 this.Min = this.Parent.Reader.ReadInt32();
						return;
					case "max":
						 this.Max = this.Parent.Reader.ReadInt32();
						return;
					case "man":
						 this.Manual = this.Parent.Reader.ReadBoolean();
						return;
					case "pt":
						 this.Pivot = this.Parent.Reader.ReadBoolean();
						return;
					default:
						 this.Parent.Reader.SkipUnknownAttribute();
						return;
				}
			}
		}
		/// <summary>
		/// A shared zero-length array, so an empty collection allocates nothing. AddBreak replaces
		/// it with a new array on the first insert instead of writing into it.
		/// </summary>
		private static Worksheet2.SpanIndex.PageBreak2[] emptyBreaks = new Worksheet2.SpanIndex.PageBreak2[0];
		/// <summary>
		/// Kept in ascending position order with no two entries at the same position, which
		/// AddBreak maintains. Only the first breakCount slots are in use.
		/// </summary>
		private Worksheet2.SpanIndex.PageBreak2[] breaks;
		SpreadsheetGear.IHPageBreak SpreadsheetGear.IHPageBreaks.this [int index] {
			get {
				this.Refresh();
				return this.GetBreak(index);
			}
		}
		SpreadsheetGear.IVPageBreak SpreadsheetGear.IVPageBreaks.this [int index] {
			get {
				this.Refresh();
				return this.GetBreak(index);
			}
		}
		private int breakCount;
		private bool isColumn;
		private Worksheet2 worksheet;
		SpreadsheetGear.IHPageBreak SpreadsheetGear.IHPageBreaks.Add(SpreadsheetGear.IRange range)
		{
			this.Refresh();
			// Row breaks added through the API always span every column (0..16383). Adding at a
			// position that already has a break widens that break instead.
			Worksheet2.SpanIndex.PageBreak2 pageBreak = this.AddBreak(range.Row, 0, 16383);
			this.NotifyChanged();
			return pageBreak;
		}
		SpreadsheetGear.IVPageBreak SpreadsheetGear.IVPageBreaks.Add(SpreadsheetGear.IRange range)
		{
			this.Refresh();
			// Column breaks added through the API always span every row (0..1048575).
			Worksheet2.SpanIndex.PageBreak2 pageBreak = this.AddBreak(range.Column, 0, 1048575);
			this.NotifyChanged();
			return pageBreak;
		}
		public int Count {
			get {
				return breakCount;
			}
		}
		internal SpanIndex(Worksheet2 owner, bool isColumn)
		{
			worksheet = owner;
			this.isColumn = isColumn;
			breaks = emptyBreaks;
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal Worksheet2.SpanIndex.PageBreak2 GetBreak(int index)
		{
			if (index >= 0 && index < breakCount) {
				return breaks[index];
			}
			throw new System.IndexOutOfRangeException();
		}
		/// <summary>
		/// Despite its name, this adds (or widens) a full-span break at the range's row or column,
		/// depending on the axis.
		/// </summary>
		internal Worksheet2.SpanIndex.PageBreak2 FindBreak(SpreadsheetGear.IRange range)
		{
			if (!isColumn) {
				return this.AddBreak(range.Row, 0, 16383);
			}
			return this.AddBreak(range.Column, 0, 1048575);
		}
		/// <summary>
		/// These four wrappers differ only in direction and in the position cap: 1048575 for
		/// ShiftBreaks and ShiftBreaksBack, 16383 for ExtendBreaks and ShrinkBreaks.
		/// </summary>
		internal void ShiftBreaks(int start, int count)
		{
			this.ShiftBreaksWithin(start, count, 1048575);
		}
		internal void ExtendBreaks(int start, int count)
		{
			this.ShiftBreaksWithin(start, count, 16383);
		}
		internal void ShiftBreaksBack(int start, int count)
		{
			this.ShiftBreaksWithin(start, -count, 1048575);
		}
		internal void ShrinkBreaks(int start, int count)
		{
			this.ShiftBreaksWithin(start, -count, 16383);
		}
		/// <summary>
		/// Moves every break at or after start by offset, capped at limit. A moved break is removed
		/// if it ends up before start, lands on position 0, or matches the previous break. For
		/// example, with start 10 and offset -3, a break at 11 moves to 8 and is removed, while one
		/// at 15 moves to 12 and stays.
		/// </summary>
		private void ShiftBreaksWithin(int start, int offset, int limit)
		{
			for (int index = 0; index < breakCount; index ++) {
				Worksheet2.SpanIndex.PageBreak2 pageBreak = breaks[index];
				if (pageBreak.GetPosition() >= start) {
					int position = pageBreak.GetPosition() + offset;
					if (position > limit) {
						position = limit;
					}
					pageBreak.SetPosition(position);
					if (position < start || position == 0 || (index > 0 && pageBreak.IsSameAs(breaks[index - 1]))) {
						this.RemoveBreakAt(index);
						// Steps back so the element that shifted into this slot is also examined.
						index --;
					}
				}
			}
		}
		private void RemoveBreakAt(int index)
		{
			// Closes the gap by shifting the tail left one slot, then clears the now-unused last
			// slot.
			ArrayCopy.Copy(breaks, index + 1, breaks, index, breakCount - (index + 1));
			breaks[(breakCount --) - 1] = null;
		}
		internal Worksheet2.SpanIndex.PageBreak2 AddBreak(int position, int minSpan, int maxSpan)
		{
			// Position 0 would put a break before the first row or column, so it is rejected.
			if (position == 0) {
				throw new System.ArgumentOutOfRangeException("Page break cannot be before first row/column.");
			}
			int previous;
			// Grows the array when full, even if the call only merges into an existing break. The
			// new length is (count + 1) * 5 / 3, so capacities go 1, 3, 6, 11 and so on.
			if (breakCount == breaks.Length) {
				Worksheet2.SpanIndex.PageBreak2[] grown = new Worksheet2.SpanIndex.PageBreak2[(breakCount + 1) * 5 / 3];
				ArrayCopy.Copy(breaks, grown, breakCount);
				breaks = grown;
			}
			previous = -1;
			int index = 0;
			// Walks the sorted list. It inserts before the first break with a greater position,
			// merges into a break at the same position, or appends at the end, which keeps the
			// order and distinct positions.
			while (true) {
				Worksheet2.SpanIndex.PageBreak2 current;
				if (index == breakCount) {
					Worksheet2.SpanIndex.PageBreak2 appended = new Worksheet2.SpanIndex.PageBreak2(this, position, minSpan, maxSpan);
					breaks[index] = appended;
					breakCount ++;
					return appended;
				}
				current = breaks[index];
				if (position > previous && position < current.GetPosition()) {
					Worksheet2.SpanIndex.PageBreak2 inserted = new Worksheet2.SpanIndex.PageBreak2(this, position, minSpan, maxSpan);
					ArrayCopy.Copy(breaks, index, breaks, index + 1, breakCount - index);
					breaks[index] = inserted;
					breakCount ++;
					return inserted;
				}
				// Merging only ever widens the existing span toward the new min and max; it never
				// narrows it.
				if (position == current.GetPosition()) {
					if (minSpan < current.GetMinSpan()) {
						current.SetMinSpan(minSpan);
					}
					if (maxSpan > current.GetMaxSpan()) {
						current.SetMaxSpan(maxSpan);
					}
					return current;
				}
				previous = current.GetPosition();
				index ++;
			}
		}
		internal void Refresh()
		{
			worksheet.EnsureCalculated();
		}
		internal void CopyFrom(Worksheet2.SpanIndex source)
		{
			// The copy gets an exact-size array and new break objects owned by this collection, so
			// later edits to either collection do not affect the other.
			breaks = new Worksheet2.SpanIndex.PageBreak2[source.breakCount];
			for (int index = 0; index < breaks.Length; index ++) {
				Worksheet2.SpanIndex.PageBreak2 pageBreak = source.breaks[index];
				breaks[index] = new Worksheet2.SpanIndex.PageBreak2(this, pageBreak.GetPosition(), pageBreak.GetMinSpan(), pageBreak.GetMaxSpan());
			}
			breakCount = source.breakCount;
			isColumn = source.isColumn;
		}
		/// <summary>
		/// Binary search for the smallest break position strictly greater than position, returning
		/// defaultValue when none exists. With breaks at 5, 10 and 20, position 10 gives 20 and
		/// position 25 gives defaultValue.
		/// </summary>
		internal int FindNextBreak(int position, int defaultValue)
		{
			int low = 0;
			int high = breakCount - 1;
			int result = defaultValue;
			while (low <= high) {
				int middle = (low + high) / 2;
				int current = breaks[middle].GetPosition();
				if (current <= position) {
					low = middle + 1;
				}
				else {
					result = current;
					high = middle - 1;
				}
			}
			return result;
		}
		/// <summary>
		/// Compacts in place, keeping the relative order of the breaks not at position. Every slot
		/// is nulled before it may be refilled, so the slots past the new count end up null.
		/// </summary>
		internal void RemoveBreaksAtPosition(int position)
		{
			int kept = 0;
			for (int index = 0; index < breakCount; index ++) {
				Worksheet2.SpanIndex.PageBreak2 pageBreak = breaks[index];
				breaks[index] = null;
				if (pageBreak.GetPosition() != position) {
					breaks[kept ++] = pageBreak;
				}
			}
			breakCount = kept;
		}
		internal void Clear()
		{
			breaks = emptyBreaks;
			breakCount = 0;
		}
		/// <summary>
		/// Reads the binary record: a count followed by position, first and last for each break.
		/// Entries with position 0 or an inverted span are skipped. Skipped entries leave unused
		/// null slots at the end of the array.
		/// </summary>
		internal void Read(RecordWriter reader)
		{
			int total = reader.ReadUInt16();
			Worksheet2.SpanIndex.PageBreak2[] loaded = new Worksheet2.SpanIndex.PageBreak2[total];
			for (int index = 0; index < total; index ++) {
				int position = reader.ReadUInt16();
				int first = reader.ReadUInt16();
				int last = reader.ReadUInt16();
				if (position != 0 && first <= last) {
					// The binary form limits column breaks to positions up to 255 and spans up to
					// 65535. A span of 0 through at least 65535 is widened to the full 1048575
					// rows, and other spans past 65535 are dropped.
					if (isColumn) {
						if (position > 255) {
							continue;
						}
						if (first == 0 && last >= 65535) {
							last = 1048575;
						}
						else if (last > 65535)
						{
							continue;
						}
					}
					else {
						// Row breaks are limited to positions up to 65535 and spans up to 255. A
						// span of 0 through at least 255 is widened to all 16383 columns.
						if (position > 65535) {
							continue;
						}
						if (first == 0 && last >= 255) {
							last = 16383;
						}
						else if (last > 255) {
							continue;
						}
					}
					loaded[breakCount ++] = new Worksheet2.SpanIndex.PageBreak2(this, position, first, last);
				}
			}
			breaks = loaded;
		}
		/// <summary>
		/// Writes only the breaks that fit the binary limits, with each span end clamped. The
		/// covered breaks are counted first because the count must precede the entries. Nothing is
		/// written when no break fits.
		/// </summary>
		internal void Write(RecordWriter writer)
		{
			int written = 0;
			int maxPosition = 65535;
			int maxExtent = 255;
			if (isColumn) {
				maxPosition = 255;
				maxExtent = 65535;
			}
			for (int index = 0; index < breakCount; index ++) {
				if (breaks[index].Covers(maxPosition, maxExtent)) {
					written ++;
				}
			}
			if (written != 0)
			{
				writer.BeginRecord(isColumn ? RecordWriterMode.VerticalPageBreaks : RecordWriterMode.HorizontalPageBreaks);
				writer.WriteShort(written);
				for (int index = 0; index < breakCount; index ++) {
					Worksheet2.SpanIndex.PageBreak2 pageBreak = breaks[index];
					if (pageBreak.Covers(maxPosition, maxExtent))
					{
						int position, first, last;
						pageBreak.GetSpan(maxPosition, maxExtent, out position, out first, out last);
						writer.WriteShort(position);
						writer.WriteShort(first);
						writer.WriteShort(last);
					}
				}
				writer.EndRecord();
			}
		}
		internal void ReadFrom(IAnchorValue reader, bool isRows)
		{
			Worksheet2.SpanIndex.PageBreaksReader breaksReader = new Worksheet2.SpanIndex.PageBreaksReader();
			breaksReader.Collection = this;
			breaksReader.Reader = reader;
			// For row breaks the position is a row (up to 1048575) and the span covers columns (up
			// to 16383); for column breaks the two limits are swapped.
			breaksReader.MaxPosition = isRows ? 1048575 : 16383;
			breaksReader.MaxExtent = isRows ? 16383 : 1048575;
			breaksReader.Reader.ReadAttributes(new ActionHandler(breaksReader.ReadCollectionAttributes));
			breaksReader.Reader.ReadChildren(new ActionHandler(breaksReader.ReadBreak));
		}
		/// <summary>
		/// Writes nothing when there are no breaks. Both count attributes equal breakCount because
		/// every stored break is manual. min and max are omitted when they are 0.
		/// </summary>
		internal void WriteTo(PartWriter writer, bool isRows)
		{
			if (breakCount != 0)
			{
				writer.StartElement(isRows ? "rowBreaks" : "colBreaks");
				writer.WriteIntAttribute("count", breakCount);
				writer.WriteIntAttribute("manualBreakCount", breakCount);
				for (int index = 0; index < breakCount; index ++) {
					Worksheet2.SpanIndex.PageBreak2 pageBreak = breaks[index];
					int position = pageBreak.GetPosition();
					int first = pageBreak.GetMinSpan();
					int last = pageBreak.GetMaxSpan();
					writer.StartElement("brk");
					writer.WriteIntAttribute("id", position);
					if (first != 0) {
						writer.WriteIntAttribute("min", first);
					}
					if (last != 0) {
						writer.WriteIntAttribute("max", last);
					}
					writer.WriteBoolAttribute("man", true);
					writer.EndElement();
				}
				writer.EndElement();
			}
		}
		private void NotifyChanged()
		{
			worksheet.RaiseChanged(AlignKind.Align3);
		}
	}
	internal sealed partial class PageSetupInternals : SpreadsheetGear.IPageSetup
	{
		/// <summary>
		/// The double margin fields hold inches. The public properties convert to and from points
		/// by multiplying or dividing by 72; for example, 0.75 inches reads as 54 points.
		/// </summary>
		internal ushort ScaleFactor;
		internal double BottomMargin2;
		internal bool CenterOnPageHorizontal;
		internal bool CenterOnPageVertical;
		internal ushort Options;
		internal ushort Copies;
		internal bool DraftFlag;
		internal int FirstPageNumber2;
		internal bool FitEnabled;
		internal ushort FitToHeight;
		internal ushort FitToWidth;
		/// <summary>
		/// Header and footer text arrays are indexed by section: 0 is left and 1 is center.
		/// </summary>
		internal string[] FooterTexts;
		internal double FooterMargin2;
		internal string[] HeaderTexts;
		internal double HeaderMargin2;
		internal double LeftMargin2;
		internal SpreadsheetGear.PaperSize PaperSizeValue;
		internal byte[] PrinterData;
		internal bool PrintGridlines2;
		internal bool PrintHeadingsValue;
		internal ushort HorizontalDpiValue;
		internal ushort VerticalDpiValue;
		internal double RightMarginInches;
		internal double TopMarginInches;
		internal int PrintScaleMode;
		private const int stateNone = 0;
		private const int stateUsed = 1;
		private const int stateSet = 2;
		private readonly Worksheet2 OwnerSheet;
		public bool BlackAndWhite {
			get {
				return this.IsBlackAndWhite();
			}
			set {
				this.EnsureLoaded();
				// Like the other setters, this loads the settings first and marks the sheet dirty
				// only when the value actually changes.
				if (this.IsBlackAndWhite() != value) {
					this.SetBlackAndWhite(value);
					this.MarkDirty();
				}
			}
		}
		public double BottomMargin {
			get {
				return BottomMargin2 * 72.0;
			}
			set {
				this.EnsureLoaded();
				value /= 72.0;
				if (BottomMargin2 != value) {
					BottomMargin2 = value;
					this.MarkDirty();
				}
			}
		}
		public string CenterFooter {
			get {
				this.EnsureLoaded();
				// The center footer text is slot 1 of FooterTexts.
				return FooterTexts[1];
			}
			set {
				this.EnsureLoaded();
				this.SetIfChanged(ref FooterTexts[1], value);
			}
		}
		public string CenterHeader {
			get {
				this.EnsureLoaded();
				return this.HeaderTexts[1];
			}
			set {
				this.EnsureLoaded();
				this.SetIfChanged(ref this.HeaderTexts[1], value);
			}
		}
		public bool CenterHorizontally {
			get {
				return CenterOnPageHorizontal;
			}
			set {
				this.EnsureLoaded();
				if (CenterOnPageHorizontal != value) {
					CenterOnPageHorizontal = value;
					this.MarkDirty();
				}
			}
		}
		public bool CenterVertically {
			get {
				return CenterOnPageVertical;
			}
			set {
				this.EnsureLoaded();
				if (CenterOnPageVertical != value) {
					CenterOnPageVertical = value;
					this.MarkDirty();
				}
			}
		}
		public bool Draft {
			get {
				return this.IsDraft();
			}
			set {
				this.EnsureLoaded();
				if (this.IsDraft() != value) {
					this.SetDraft(value);
					this.MarkDirty();
				}
			}
		}
		/// <summary>
		/// 0 stands for "no explicit first page number": the getter returns 0 whenever the use flag
		/// is off, whatever FirstPageNumber2 holds.
		/// </summary>
		public int FirstPageNumber {
			get {
				if (!this.UseFirstPageNumber()) {
					return 0;
				}
				return FirstPageNumber2;
			}
			set {
				this.EnsureLoaded();
				if (value < 0) {
					throw new System.ArgumentOutOfRangeException(string.Format("IPageSetup.FirstPageNumber must be between 0 and {0}.", int.MaxValue));
				}
				// Setting 0 only switches off the use flag and keeps the old number. A positive
				// value turns the flag on and stores the number.
				if (value == 0) {
					if (this.UseFirstPageNumber()) {
						this.SetUseFirstPageNumber(false);
						this.MarkDirty();
					}
				}
				else if ( !this.UseFirstPageNumber() || FirstPageNumber2 != value) {
					this.SetUseFirstPageNumber(true);
					FirstPageNumber2 = value;
					this.MarkDirty();
				}
			}
		}
		public bool FitToPages {
			get {
				return FitEnabled;
			}
			set {
				this.EnsureLoaded();
				if (FitEnabled != value) {
					FitEnabled = value;
					this.MarkDirty();
				}
			}
		}
		public int FitToPagesTall {
			get {
				return FitToHeight;
			}
			set {
				this.EnsureLoaded();
				ValidateFitToPages(value);
				// A nonzero height turns fitting on. A zero height turns it off only when the
				// width is also 0. For example, with width 1, setting height to 0 leaves fitting
				// enabled.
				bool fit = FitEnabled;
				if (value != 0) {
					fit = true;
				}
				else if (FitToWidth == 0) {
					fit = false;
				}
				if (FitToHeight != value || fit != FitEnabled) {
					FitEnabled = fit;
					FitToHeight = (ushort) value;
					this.MarkDirty();
				}
			}
		}
		public int FitToPagesWide {
			get {
				return FitToWidth;
			}
			set {
				this.EnsureLoaded();
				ValidateFitToPages(value);
				// Mirrors FitToPagesTall: fitting stays on while the other dimension is nonzero.
				bool fit = FitEnabled;
				if (value != 0) {
					fit = true;
				}
				else if (FitToHeight == 0) {
					fit = false;
				}
				if (FitToWidth != value || fit != FitEnabled) {
					FitEnabled = fit;
					FitToWidth = (ushort) value;
					this.MarkDirty();
				}
			}
		}
		public double FooterMargin {
			get {
				return FooterMargin2 * 72.0;
			}
			set {
				this.EnsureLoaded();
				value /= 72.0;
				if (FooterMargin2 != value) {
					FooterMargin2 = value;
					this.MarkDirty();
				}
			}
		}
		public double HeaderMargin {
			get {
				return this.HeaderMargin2 * 72.0;
			}
			set {
				this.EnsureLoaded();
				value /= 72.0;
				if (this.HeaderMargin2 != value) {
					this.HeaderMargin2 = value;
					this.MarkDirty();
				}
			}
		}
		public string LeftFooter {
			get {
				this.EnsureLoaded();
				return FooterTexts[0];
			}
			set {
				this.EnsureLoaded();
				this.SetIfChanged(ref FooterTexts[0], value);
			}
		}
		public string LeftHeader {
			get {
				this.EnsureLoaded();
				return this.HeaderTexts[0];
			}
			set {
				this.EnsureLoaded();
				this.SetIfChanged(ref this.HeaderTexts[0], value);
			}
		}
		public double LeftMargin {
			get {
				return this.LeftMargin2 * 72.0;
			}
			set {
				this.EnsureLoaded();
				value /= 72.0;
				if (this.LeftMargin2 != value) {
					this.LeftMargin2 = value;
					this.MarkDirty();
				}
			}
		}
		public SpreadsheetGear.Order Order {
			get {
				return this.GetOrder();
			}
			set {
				this.EnsureLoaded();
				if (this.GetOrder() != value) {
					this.SetOrder(value);
					this.MarkDirty();
				}
			}
		}
		public SpreadsheetGear.PageOrientation Orientation {
			get {
				this.EnsureLoaded();
				this.ResetUnsavedDefaults();
				return this.GetPageOrientation();
			}
			set {
				this.EnsureLoaded();
				this.ResetUnsavedDefaults();
				if (this.GetPageOrientation() != value) {
					this.SetPageOrientation(value);
					this.MarkDirty();
				}
			}
		}
		public int PrintQuality {
			get {
				this.EnsureLoaded();
				this.ResetUnsavedDefaults();
				return HorizontalDpiValue;
			}
			set {
				this.EnsureLoaded();
				// The round-trip cast rejects any value outside 0..65535.
				if ((ushort) value != value) {
					throw new System.ArgumentOutOfRangeException("PrintQuality must be between 0 and 65535.");
				}
				this.ResetUnsavedDefaults();
				// Setting 0 also clears the vertical resolution, so a 0 that differs only in the
				// vertical value still counts as a change.
				if (HorizontalDpiValue != value || (value == 0 && VerticalDpiValue != 0)) {
					HorizontalDpiValue = (ushort) value;
					if (value == 0) {
						VerticalDpiValue = 0;
					}
					this.MarkDirty();
				}
			}
		}
	}
}
