using System;
using System.Collections.Generic;
using System.Globalization;
using SpreadsheetGear;

/// <summary>
/// The autofilter of a worksheet: its range (a header row over the data rows), one filter column
/// per column of the range with the criteria set on it, and the drop-down buttons read from a
/// file. Applying the filter hides the data rows that fail the criteria of any column (the sheet's
/// column stores test the cells, see Calculation2.ApplyCriteria). The criteria kinds are in
/// Worksheet2.AutoFilterCriteria.cs and Worksheet2.DynamicFilterAndSheetParsers.cs; this part
/// holds the state, the plain criteria and the files.
/// </summary>
internal partial class Worksheet2
{
	internal partial class AutoFilterState : IAutoFilter
	{
		internal readonly Worksheet2 dxt;
		internal Range2 dxu;
		private FilterColumn.FilterList columns;
		private readonly List<DrawingContainer.ShapeImpl> buttons = new List<DrawingContainer.ShapeImpl>();

		internal AutoFilterState(Worksheet2 sheet, Range2 range)
		{
			dxt = sheet;
			dxu = range;
			columns = new FilterColumn.FilterList(range.ColumnCount());
			Initialize();
		}

		/// <summary>A copy of source's filter (its criteria bound anew) for sheet.</summary>
		internal AutoFilterState(Worksheet2 sheet, AutoFilterState source)
		{
			dxt = sheet;
			dxu = source.dxu;
			columns = new FilterColumn.FilterList(source.columns.Count);
			for (int i = 0; i < source.columns.Count; i++)
				columns.Add(source.columns[i].CopyTo(this));
		}

		#region IAutoFilter
		IFilters IAutoFilter.Filters
		{
			get { return columns; }
		}

		IRange IAutoFilter.Range
		{
			get { return GetRange(); }
		}

		void IAutoFilter.ApplyFilter()
		{
			ApplyFilter();
		}

		void IAutoFilter.ShowAllData()
		{
			for (int i = 0; i < columns.Count; i++)
				columns[i].ᜊ();
			ApplyFilter();
		}
		#endregion

		#region range and columns
		/// <summary>One filter column for each column of the range (columns already there are kept).</summary>
		internal void Initialize()
		{
			for (int i = columns.Count; i < dxu.ColumnCount(); i++)
				columns.Add(new FilterColumn(this, i));
		}

		internal IRange ᜈ()
		{
			return GetRange();
		}

		internal RangeImpl GetRange()
		{
			return new RangeImpl(dxt, dxu);
		}

		internal int GetTopRow()
		{
			return dxu.FirstRow() + 1;
		}

		internal int GetBottomRow()
		{
			return dxu.LastRow();
		}

		/// <summary>The filter column of a sheet column, null outside the range.</summary>
		internal FilterColumn GetColumn(int column)
		{
			int offset = column - dxu.FirstColumn();
			if (offset < 0 || offset >= dxu.ColumnCount())
				return null;
			Initialize();
			return columns[offset];
		}

		internal bool HasFilters()
		{
			for (int i = 0; i < columns.Count; i++)
			{
				if (columns[i].ᜄ() != null)
					return true;
			}
			return false;
		}

		/// <summary>A filter may stay when a range inside its own is filtered again.</summary>
		internal bool Covers(Range2 range)
		{
			return range.FirstRow() >= dxu.FirstRow() && range.LastRow() <= dxu.LastRow() && range.FirstColumn() >= dxu.FirstColumn() && range.LastColumn() <= dxu.LastColumn();
		}

		internal bool Intersects(int firstRow, int firstColumn, int lastRow, int lastColumn)
		{
			return firstRow <= dxu.LastRow() && lastRow >= dxu.FirstRow() && firstColumn <= dxu.LastColumn() && lastColumn >= dxu.FirstColumn();
		}

		internal bool Affects(RangeImpl range)
		{
			Range2 area = range.GetArea2(0);
			return Intersects(area.FirstRow(), area.FirstColumn(), area.LastRow(), area.LastColumn());
		}

		/// <summary>The drop-down button of a column shows in the header cell.</summary>
		internal bool HasButton(int row, int column)
		{
			FilterColumn filter = row == dxu.FirstRow() ? GetColumn(column) : null;
			return filter != null && filter.ShowsButton();
		}

		/// <summary>Whether the data row passes the criteria of every filter column but column's.</summary>
		internal bool ᜁ(int row, int column)
		{
			for (int i = 0; i < columns.Count; i++)
			{
				if (dxu.FirstColumn() + i != column && !columns[i].Matches(row))
					return false;
			}
			return true;
		}

		/// <summary>Cells were deleted (negative shifts) in firstRow..lastRow, firstColumn..lastColumn: the range follows.</summary>
		internal void ApplyCellShift(int firstRow, int firstColumn, int lastRow, int lastColumn, int rowShift, int columnShift)
		{
			Shift(firstRow, firstColumn, lastRow, lastColumn, rowShift, columnShift);
		}

		/// <summary>Cells were inserted at firstRow..lastRow, firstColumn..lastColumn: the range follows.</summary>
		internal void ᜁ(int firstRow, int firstColumn, int lastRow, int lastColumn, int rowShift, int columnShift)
		{
			Shift(firstRow, firstColumn, lastRow, lastColumn, rowShift, columnShift);
		}

		/// <summary>
		/// Rows move when the shifted band spans all the filter's columns, columns when it spans all
		/// its rows: the part of the range past the shifted block moves, so the range grows or shrinks.
		/// </summary>
		private void Shift(int firstRow, int firstColumn, int lastRow, int lastColumn, int rowShift, int columnShift)
		{
			int top = dxu.FirstRow(), left = dxu.FirstColumn(), bottom = dxu.LastRow(), right = dxu.LastColumn();
			if (rowShift != 0 && firstColumn <= left && lastColumn >= right)
			{
				if (top >= firstRow)
					top = Math.Max(firstRow, top + rowShift);
				if (bottom >= firstRow)
					bottom = Math.Max(top, bottom + rowShift);
			}
			if (columnShift != 0 && firstRow <= top && lastRow >= bottom)
			{
				int oldLeft = left;
				if (left >= firstColumn)
					left = Math.Max(firstColumn, left + columnShift);
				if (right >= firstColumn)
					right = Math.Max(left, right + columnShift);
				if (columnShift < 0 && firstColumn > oldLeft)
				{
					int removedFirst = firstColumn - oldLeft;
					int removed = Math.Min(-columnShift, columns.Count - removedFirst);
					if (removed > 0)
						columns.RemoveRange(removedFirst, removed);
				}
				else if (columnShift > 0 && firstColumn > oldLeft && firstColumn <= oldLeft + columns.Count)
				{
					for (int i = 0; i < columnShift; i++)
						columns.Insert(firstColumn - oldLeft, new FilterColumn(this, 0));
				}
			}
			dxu = new Range2(top, left, Math.Min(RangeUtil.LastRow, bottom), Math.Min(RangeUtil.LastColumn, right));
			while (columns.Count > dxu.ColumnCount())
				columns.RemoveAt(columns.Count - 1);
			for (int i = 0; i < columns.Count; i++)
				columns[i].dxx = i;
			Initialize();
		}
		#endregion

		#region applying
		/// <summary>
		/// Filters column field (1-based in the range) by the criteria: an operator and one or two
		/// criteria (text such as "&gt;10", an array of values, a count, a date period or a colour).
		/// Without criteria the column's filter is removed.
		/// </summary>
		internal void Apply(int field, object criteria1, AutoFilterOperator filterOperator, object criteria2, bool visibleDropDown)
		{
			if (field < 1 || field > dxu.ColumnCount())
				throw new ArgumentException("Field is not valid.");
			Initialize();
			FilterColumn column = columns[field - 1];
			column.SetCriteria(CreateCriteria(column, criteria1, filterOperator, criteria2));
			column.SetButton(visibleDropDown);
			ApplyFilter();
		}

		private static FilterColumn.AutoFilterCriteria CreateCriteria(FilterColumn column, object criteria1, AutoFilterOperator op, object criteria2)
		{
			switch (op)
			{
			case AutoFilterOperator.Custom:
			case AutoFilterOperator.And:
			case AutoFilterOperator.Or:
				if (criteria1 == null)
					return null;
				string[] list = criteria1 as string[];
				if (list != null)
					return new FilterColumn.DateGroupWrapper(column, list);
				return new FilterColumn.CustomFilter(column, op, Convert.ToString(criteria1, CultureInfo.CurrentCulture), criteria2 == null ? null : Convert.ToString(criteria2, CultureInfo.CurrentCulture));
			case AutoFilterOperator.Values:
				object[] items = criteria1 as object[];
				if (items == null)
					throw new ArgumentException("Criteria1 is not valid.");
				return new FilterColumn.DateGroupWrapper(column, items);
			case AutoFilterOperator.Top10Items:
			case AutoFilterOperator.Top10Percent:
			case AutoFilterOperator.Bottom10Items:
			case AutoFilterOperator.Bottom10Percent:
				double count = criteria1 == null ? 10 : Convert.ToDouble(criteria1, CultureInfo.CurrentCulture);
				bool percent = op == AutoFilterOperator.Top10Percent || op == AutoFilterOperator.Bottom10Percent;
				if (count < 1 || count > (percent ? 100 : 500))
					throw new ArgumentException("Criteria1 is not valid.");
				return new FilterColumn.TopItemsWrapper(column, op, count);
			case AutoFilterOperator.Dynamic:
				return new FilterColumn.DynamicFilter(column, (DynamicFilterCriteria)criteria1);
			case AutoFilterOperator.CellColor:
			case AutoFilterOperator.FontColor:
			case AutoFilterOperator.NoFill:
			case AutoFilterOperator.AutomaticFontColor:
				return new FilterColumn.ColorFilter(column, op, criteria1 is Color ? (Color)criteria1 : Colors.Empty);
			}
			throw new ArgumentException("Operator is not supported.");
		}

		/// <summary>The data rows are shown, then those that fail a column's criteria are hidden.</summary>
		internal void ApplyFilter()
		{
			int top = GetTopRow();
			int bottom = GetBottomRow();
			if (top <= bottom)
				dxt.SetRowsHidden(top, bottom, false);
			dxt.hasHyperlinks = false;
			for (int i = 0; i < columns.Count; i++)
			{
				if (columns[i].ᜄ() != null && top <= bottom)
					columns[i].ᜀ(true);
			}
			dxt.RefreshHyperlinkFlag();
			Refresh();
		}

		/// <summary>
		/// What the sheet's windows drew of the filter is stale (they are told of its rows); each
		/// column showing its button gets a drop-down on its header cell (made with the sheet's
		/// shapes when missing), others none.
		/// </summary>
		internal void Refresh()
		{
			dxt.NotifyLinesChanged(dxu.FirstRow(), dxu.LastRow(), true);
			// A filter put back by undo or copied takes over the drop-downs already on the sheet.
			if (buttons.Count == 0 && dxt.ShapeCollection != null)
				dxt.ShapeCollection.ForEachShape(delegate(DrawingContainer.ShapeImpl shape) { if (shape.Obj != null && shape.Obj.Binding() == DrawingObject.ComboBoxKind.AutoFilter) buttons.Add(shape); });
			int used = 0;
			for (int i = 0; i < columns.Count; i++)
			{
				if (!columns[i].ShowsButton())
					continue;
				if (used == buttons.Count)
					buttons.Add(dxt.GetShapes().CreateComboBox());
				buttons[used++].SetClientAnchorOffset(dxu.FirstRow(), dxu.FirstColumn() + i);
			}
			for (int i = buttons.Count - 1; i >= used; i--)
			{
				buttons[i].Delete();
				buttons.RemoveAt(i);
			}
		}

		/// <summary>Cells of the range were cleared: the buttons and rows are drawn again.</summary>
		internal void OnRangeCleared(RangeImpl range)
		{
			if (Affects(range))
				Refresh();
		}

		/// <summary>The filter leaves the sheet: its rows are shown again with restoreRows.</summary>
		internal void Remove(bool restoreRows)
		{
			if (restoreRows && GetTopRow() <= GetBottomRow())
				dxt.SetRowsHidden(GetTopRow(), GetBottomRow(), false);
			Release();
			columns.Clear();
			Refresh();
		}

		/// <summary>The criteria let go of what they hold in the workbook (a colour filter's style).</summary>
		internal void Release()
		{
			for (int i = 0; i < columns.Count; i++)
			{
				if (columns[i].ᜄ() != null)
					columns[i].ᜄ().Release();
			}
		}

		/// <summary>A saved filter (see Release) is on its sheet again.</summary>
		internal void Attach()
		{
			for (int i = 0; i < columns.Count; i++)
			{
				if (columns[i].ᜄ() != null)
					columns[i].ᜄ().Restore();
			}
		}

		internal bool OwnsShape(DrawingContainer.ShapeImpl shape)
		{
			return buttons.Contains(shape);
		}

		/// <summary>A drop-down read from a file belongs to the filter.</summary>
		internal bool TryAttachShape(DrawingContainer.ShapeImpl shape)
		{
			if (!buttons.Contains(shape))
				buttons.Add(shape);
			return true;
		}
		#endregion

		#region files
		/// <summary>The number the binary file gives a date period (the enumeration's own order).</summary>
		internal static int ᜀ(DynamicFilterCriteria criteria)
		{
			return (int)criteria;
		}

		/// <summary>The autoFilter element of a worksheet part.</summary>
		internal void ᜀ(PartWriter writer)
		{
			writer.StartElement("autoFilter");
			writer.WriteRangeAttribute("ref", ref dxu);
			for (int i = 0; i < columns.Count; i++)
				columns[i].WriteXml(writer);
			writer.EndElement();
		}

		/// <summary>A filterColumn element of the autoFilter element.</summary>
		internal void ᜀ(IAnchorValue reader)
		{
			FilterColumnParser parser = new FilterColumnParser();
			parser.Reader = reader;
			parser.ShowButton = true;
			reader.ReadAttributes(new ActionHandler(parser.Parse));
			FilterColumn column = GetColumn(dxu.FirstColumn() + parser.ColumnId);
			if (column == null)
			{
				reader.ThrowInvalid();
				return;
			}
			column.SetButton(parser.ShowButton && !parser.HiddenButton);
			column.ReadCriteria(reader);
		}

		/// <summary>
		/// The binary records: AutoFilterInfo with the column count, then an AutoFilter record for
		/// each column with criteria of two conditions or a top-ten count, an AutoFilter12 record
		/// for the others.
		/// </summary>
		internal void Write(RecordWriter writer)
		{
			writer.ᜀ(RecordWriterMode.AutoFilterInfo);
			writer.euq(dxu.ColumnCount());
			writer.ᜊ();
			for (int i = 0; i < columns.Count; i++)
			{
				FilterColumn.AutoFilterCriteria criteria = columns[i].ᜄ();
				if (criteria == null)
					continue;
				if (criteria.UsesAutoFilterRecord())
				{
					writer.ᜀ(RecordWriterMode.AutoFilter);
					writer.euq(i);
					criteria.WriteBinaryCustom(writer);
					writer.ᜊ();
				}
				else
				{
					writer.ᜀ(RecordWriterMode.AutoFilter12);
					WriteFrtHeader(writer, RecordWriterMode.AutoFilter12);
					writer.euq(i);
					writer.eun(columns[i].ShowsButton() ? 0 : 1);
					criteria.WriteBinaryColor(writer);
					writer.ᜊ();
				}
			}
		}

		/// <summary>The header of a future record: its type, a flag and the filter range.</summary>
		internal void WriteFrtHeader(RecordWriter writer, RecordWriterMode type)
		{
			writer.euq((int)type);
			writer.euq(1);
			writer.euq(Math.Min(dxu.FirstRow(), 65535));
			writer.euq(Math.Min(dxu.LastRow(), 65535));
			writer.euq(Math.Min(dxu.FirstColumn(), 255));
			writer.euq(Math.Min(dxu.LastColumn(), 255));
		}

		/// <summary>An AutoFilter record: two conditions or a top-ten count of a column.</summary>
		internal void ReadFilter(RecordWriter reader)
		{
			FilterColumn column = GetColumn(dxu.FirstColumn() + reader.ReadUInt16());
			if (column == null)
				return;
			int flags = reader.ReadUInt16();
			FilterColumn.CustomCriterion first = FilterColumn.CustomCriterion.ReadDoper(reader);
			FilterColumn.CustomCriterion second = FilterColumn.CustomCriterion.ReadDoper(reader);
			if (first != null)
				first.ReadText(reader);
			if (second != null)
				second.ReadText(reader);
			if ((flags & 0x10) != 0)
			{
				bool top = (flags & 0x20) != 0;
				bool percent = (flags & 0x40) != 0;
				AutoFilterOperator op = top ? (percent ? AutoFilterOperator.Top10Percent : AutoFilterOperator.Top10Items) : (percent ? AutoFilterOperator.Bottom10Percent : AutoFilterOperator.Bottom10Items);
				column.SetCriteria(new FilterColumn.TopItemsWrapper(column, op, flags >> 7));
				return;
			}
			if (first == null)
				return;
			column.SetCriteria(new FilterColumn.CustomFilter(column, (flags & 3) == 0, first, second));
		}

		/// <summary>An AutoFilter12 record: a date period, a colour or a list of values of a column (values follow in ContinueFrt12 records).</summary>
		internal void ReadFilter12(RecordWriter reader)
		{
			reader.Skip(12);
			FilterColumn column = GetColumn(dxu.FirstColumn() + reader.ReadUInt16());
			if (column == null)
				return;
			column.SetButton(reader.ReadInt32() == 0);
			int kind = reader.ReadInt32();
			int dynamicType = reader.ReadInt32();
			int count = reader.ReadInt32();
			reader.ReadInt32();
			reader.ReadUInt16();
			reader.ReadInt32();
			reader.ReadInt32();
			reader.Skip(16);
			if (kind == 1 || kind == 2)
			{
				FilterColumn.ColorFilter color = new FilterColumn.ColorFilter(column);
				color.LoadFromBinary(reader, kind == 1);
				column.SetCriteria(color);
			}
			else if (dynamicType != 0)
			{
				column.SetCriteria(new FilterColumn.DynamicFilter(column, (DynamicFilterCriteria)dynamicType));
			}
			else if (count != 0)
			{
				column.SetCriteria(new FilterColumn.DateGroupWrapper(column));
				column.PendingValues = count;
			}
		}
		#endregion

		internal partial class FilterColumn : IFilter
		{
			internal readonly AutoFilterState dxw;
			internal int dxx;
			private AutoFilterCriteria criteria;
			private bool showButton = true;
			/// <summary>Values of a list filter still to come in ContinueFrt12 records.</summary>
			internal int PendingValues;

			internal FilterColumn(AutoFilterState owner, int offset)
			{
				dxw = owner;
				dxx = offset;
			}

			internal FilterColumn CopyTo(AutoFilterState owner)
			{
				FilterColumn copy = new FilterColumn(owner, dxx);
				copy.showButton = showButton;
				if (criteria != null)
					copy.criteria = criteria.BindToColumn(copy);
				return copy;
			}

			#region IFilter
			object IFilter.Criteria1
			{
				get { return criteria != null ? criteria.FirstValue() : null; }
			}

			object IFilter.Criteria2
			{
				get { return criteria != null ? criteria.SecondValue() : null; }
			}

			public bool On
			{
				get { return criteria != null; }
			}

			AutoFilterOperator IFilter.Operator
			{
				get { return criteria != null ? criteria.FilterOperator : AutoFilterOperator.Custom; }
			}
			#endregion

			internal AutoFilterCriteria ᜄ()
			{
				return criteria;
			}

			internal void SetCriteria(AutoFilterCriteria value)
			{
				if (criteria != null && criteria != value)
					criteria.Release();
				criteria = value;
			}

			internal bool ShowsButton()
			{
				return showButton;
			}

			internal void SetButton(bool value)
			{
				showButton = value;
			}

			/// <summary>The column's filter is removed.</summary>
			internal void ᜊ()
			{
				SetCriteria(null);
			}

			/// <summary>The column's criteria hide the rows that fail them (first: the rows were all shown before).</summary>
			internal void ᜀ(bool first)
			{
				if (criteria == null)
					return;
				criteria.Resolve();
				dxw.dxt.ApplyFilterCriteria(dxw.GetTopRow(), dxw.dxu.FirstColumn() + dxx, dxw.GetBottomRow(), criteria);
			}

			/// <summary>Whether the data row passes the column's criteria (true without criteria).</summary>
			internal bool Matches(int row)
			{
				if (criteria == null)
					return true;
				int column = dxw.dxu.FirstColumn() + dxx;
				BondFunctions.NumericResult value = new BondFunctions.NumericResult();
				dxw.dxt.GetColumnContext(column).ᜀ(row, value, true);
				switch (value.GetKind())
				{
				case BondFunctions.OperandKind.Number2:
					return criteria.MatchesNumber(row, column, value.GetNumber());
				case BondFunctions.OperandKind.Text2:
					return criteria.MatchesCellValue(row, column, value.Text);
				case BondFunctions.OperandKind.Invalid:
					return criteria.MatchesBoolean(row, column, value.GetBoolean());
				case BondFunctions.OperandKind.Error2:
					return criteria.MatchesError(row, column, value.GetError());
				}
				return criteria.MatchesBlank(row, column);
			}

			#region reading the criteria of an xlsx filterColumn
			/// <summary>The children of a filterColumn element: the one kind of criteria it holds.</summary>
			internal void ReadCriteria(IAnchorValue reader)
			{
				FilterParser children = new FilterParser();
				children.Reader = reader;
				children.Owner = this;
				reader.ReadChildren(new ActionHandler(children.Parse));
			}

			internal void ᜄ(IAnchorValue reader)
			{
				DateGroupWrapper values = new DateGroupWrapper(this);
				values.ReadFrom(reader);
				SetCriteria(values);
			}

			internal void ᜀ(IAnchorValue reader)
			{
				TopItemsWrapper top = new TopItemsWrapper(this, AutoFilterOperator.Top10Items, 10);
				top.ReadFrom(reader);
				SetCriteria(top);
			}

			internal void ᜁ(IAnchorValue reader)
			{
				CustomFilter custom = new CustomFilter(this);
				custom.ReadFrom(reader);
				SetCriteria(custom.SimplifyToValues());
			}

			internal void ᜂ(IAnchorValue reader)
			{
				DynamicFilter dynamic = new DynamicFilter(this);
				dynamic.ReadFrom(reader);
				SetCriteria(dynamic);
			}

			internal void ᜃ(IAnchorValue reader)
			{
				ColorFilter color = new ColorFilter(this);
				color.ReadFrom(reader);
				SetCriteria(color);
			}
			#endregion

			/// <summary>The filterColumn element: written only for a column with criteria or a hidden button.</summary>
			internal void WriteXml(PartWriter writer)
			{
				if (criteria == null && showButton)
					return;
				writer.StartElement("filterColumn");
				writer.WriteIntAttribute("colId", dxx);
				writer.WriteBoolAttributeIfTrue("hiddenButton", !showButton);
				if (criteria != null)
					criteria.WriteXml(writer);
				writer.EndElement();
			}

			#region binary conditions (DOPER)
			/// <summary>
			/// A condition of an AutoFilter record (10 bytes: value type, operator, value); true when it
			/// is a plain equality with a text.
			/// </summary>
			internal static bool ᜀ(RecordWriter writer, CriterionValue value, OutlineLevel2 op, bool unused)
			{
				BondFunctions.NumericResult v = value.Value;
				switch (v.GetKind())
				{
				case BondFunctions.OperandKind.Number2:
					writer.eul(4);
					writer.eul((int)op);
					writer.Write(v.GetNumber());
					return false;
				case BondFunctions.OperandKind.Text2:
					if (v.Text.Length() == 0)
					{
						writer.eul(op == OutlineLevel2.Level5 ? 0x0E : 0x0C);
						writer.eul((int)op);
						writer.eur(8);
						return false;
					}
					writer.eul(6);
					writer.eul((int)op);
					writer.eun(0);
					writer.eul(Math.Min(v.Text.Length(), 255));
					writer.eul(1);
					writer.eul(0);
					writer.eul(0);
					return op == OutlineLevel2.Level2 && !value.HasWildcards();
				case BondFunctions.OperandKind.Invalid:
				case BondFunctions.OperandKind.Error2:
					bool error = v.GetKind() == BondFunctions.OperandKind.Error2;
					writer.eul(8);
					writer.eul((int)op);
					writer.eul(error ? 1 : 0);
					writer.eul(error ? (int)Worksheet2.ToErrorCode(v.GetError()) : (v.GetBoolean() ? 1 : 0));
					writer.eur(6);
					return false;
				}
				writer.eul(0x0C);
				writer.eul((int)op);
				writer.eur(8);
				return false;
			}

			/// <summary>The text of a text condition, after the two conditions.</summary>
			internal static void ᜀ(RecordWriter writer, CriterionValue value)
			{
				BondFunctions.NumericResult v = value.Value;
				if (v.GetKind() != BondFunctions.OperandKind.Text2 || v.Text.Length() == 0)
					return;
				int length = Math.Min(v.Text.Length(), 255);
				writer.eul(1);
				for (int i = 0; i < length; i++)
					writer.euq(v.Text.CharAt(i));
			}
			#endregion

			/// <summary>The value of a condition: a number, a text (with * and ? wildcards in an equality), a truth value, an error or nothing.</summary>
			internal sealed class CriterionValue
			{
				internal readonly BondFunctions.NumericResult Value = new BondFunctions.NumericResult();
				private bool wildcards;

				internal CriterionValue()
				{
					Value.SetText(string.Empty);
				}

				internal CriterionValue(BondFunctions.NumericResult source)
				{
					switch (source.GetKind())
					{
					case BondFunctions.OperandKind.Number2:
						Value.SetNumber(source.GetNumber());
						break;
					case BondFunctions.OperandKind.Invalid:
						Value.SetBoolean(source.GetBoolean());
						break;
					case BondFunctions.OperandKind.Error2:
						Value.SetError(source.GetError());
						break;
					case BondFunctions.OperandKind.Text2:
						SetText(source.Text.ToString(), true);
						break;
					default:
						Value.SetText(string.Empty);
						break;
					}
				}

				internal void SetText(string text, bool equality)
				{
					Value.SetText(text);
					wildcards = equality && (text.IndexOf('*') >= 0 || text.IndexOf('?') >= 0);
				}

				internal bool HasWildcards()
				{
					return wildcards;
				}

				internal bool IsEmpty()
				{
					return Value.GetKind() == BondFunctions.OperandKind.Text2 && Value.Text.Length() == 0;
				}

				/// <summary>The value as a file writes it (invariant).</summary>
				internal void ᜀ(CodeMap map, ref CharBuffer buffer, bool quote)
				{
					buffer.SetLength(0);
					switch (Value.GetKind())
					{
					case BondFunctions.OperandKind.Number2:
						buffer.Append(Value.GetNumber().ToString("R", CultureInfo.InvariantCulture));
						break;
					case BondFunctions.OperandKind.Invalid:
						buffer.Append(map.BooleanText(Value.GetBoolean()));
						break;
					case BondFunctions.OperandKind.Error2:
						buffer.Append(map.GetErrorText(Value.GetError()));
						break;
					case BondFunctions.OperandKind.Text2:
						buffer.Append(ref Value.Text);
						break;
					}
				}

				/// <summary>The value as the user typed it (the workbook's number style).</summary>
				internal void ᜂ(ref CalculationEngine.EvalState state, ref CharBuffer buffer)
				{
					CodeMap map = state.Book.GetLocale();
					buffer.SetLength(0);
					if (Value.GetKind() == BondFunctions.OperandKind.Number2)
						buffer.AppendNumber(Value.GetNumber(), map);
					else
						ᜀ(map, ref buffer, false);
				}

				/// <summary>How a number compares with the value: below 0, 0 or above; null when the value is no number.</summary>
				internal int? CompareNumber(double number)
				{
					if (Value.GetKind() != BondFunctions.OperandKind.Number2)
						return null;
					return number.CompareTo(Value.GetNumber());
				}

				/// <summary>How a text compares with the value (case ignored; wildcards in equalities); null when the value is no text.</summary>
				internal int? CompareText(string text, bool equality)
				{
					if (Value.GetKind() != BondFunctions.OperandKind.Text2)
						return null;
					string pattern = Value.Text.ToString();
					if (equality && wildcards)
						return MatchesPattern(text, 0, pattern, 0) ? 0 : 1;
					return string.Compare(text, pattern, StringComparison.OrdinalIgnoreCase);
				}

				/// <summary>* stands for any run of characters, ? for one, ~ makes the next one plain.</summary>
				private static bool MatchesPattern(string text, int t, string pattern, int p)
				{
					while (p < pattern.Length)
					{
						char c = pattern[p];
						if (c == '*')
						{
							for (int k = t; k <= text.Length; k++)
							{
								if (MatchesPattern(text, k, pattern, p + 1))
									return true;
							}
							return false;
						}
						if (c == '~' && p + 1 < pattern.Length)
							c = pattern[++p];
						else if (c == '?')
						{
							if (t >= text.Length)
								return false;
							t++;
							p++;
							continue;
						}
						if (t >= text.Length || char.ToUpperInvariant(text[t]) != char.ToUpperInvariant(c))
							return false;
						t++;
						p++;
					}
					return t == text.Length;
				}
			}

			/// <summary>What the criteria of a filter column decide for each kind of cell value.</summary>
			internal abstract class AutoFilterCriteria
			{
				internal readonly FilterColumn dyd;

				protected AutoFilterCriteria(FilterColumn parent)
				{
					dyd = parent;
				}

				internal virtual bool IsDynamicFilter
				{
					get { return false; }
				}

				internal abstract AutoFilterOperator FilterOperator { get; }

				/// <summary>The same criteria on another filter column (a copied filter).</summary>
				internal abstract AutoFilterCriteria BindToColumn(FilterColumn parent);

				internal virtual object FirstValue()
				{
					return null;
				}

				internal virtual object SecondValue()
				{
					return null;
				}

				// A kind of value the criteria do not name fails them.
				internal virtual bool MatchesNumber(int row, int column, double value)
				{
					return false;
				}

				internal virtual bool MatchesCellValue(int row, int column, CharBuffer value)
				{
					return false;
				}

				internal virtual bool MatchesBoolean(int row, int column, bool value)
				{
					return false;
				}

				internal virtual bool MatchesError(int row, int column, ValueError value)
				{
					return false;
				}

				internal virtual bool MatchesBlank(int row, int column)
				{
					return false;
				}

				/// <summary>Criteria that depend on the data or the day take their bounds now.</summary>
				internal virtual void Resolve()
				{
				}

				/// <summary>The criteria leave the sheet (Restore brings them back).</summary>
				internal virtual void Release()
				{
				}

				internal virtual void Restore()
				{
				}

				/// <summary>Whether the binary file keeps the criteria in an AutoFilter record (else AutoFilter12).</summary>
				internal virtual bool UsesAutoFilterRecord()
				{
					return this is CustomFilter;
				}

				internal virtual void WriteXml(PartWriter writer)
				{
					WriteXmlCustom(writer);
				}

				internal virtual void WriteXmlCustom(PartWriter writer)
				{
				}

				internal virtual void WriteBinaryCustom(RecordWriter writer)
				{
				}

				internal virtual void WriteBinaryColor(RecordWriter writer)
				{
				}

				/// <summary>A condition's value from text: a number, a truth value, an error or a text (equality allows wildcards).</summary>
				internal static CriterionValue ᜀ(CalcEngine book, ref CharBuffer text, bool equality, bool local)
				{
					CriterionValue value = new CriterionValue();
					string s = text.ToString();
					double number;
					CodeMap map = book.GetLocale();
					IFormatProvider format = local ? CultureInfo.CurrentCulture : CultureInfo.InvariantCulture;
					if (s.Length != 0 && double.TryParse(s, NumberStyles.Float, format, out number))
						value.Value.SetNumber(number);
					else if (string.Equals(s, map.BooleanText(true), StringComparison.OrdinalIgnoreCase))
						value.Value.SetBoolean(true);
					else if (string.Equals(s, map.BooleanText(false), StringComparison.OrdinalIgnoreCase))
						value.Value.SetBoolean(false);
					else
					{
						ValueError error;
						if (s.Length != 0 && s[0] == '#' && text.ᜀ(out error))
							value.Value.SetError(error);
						else
							value.SetText(s, equality);
					}
					return value;
				}
			}

			internal partial class CustomCriterion
			{
				internal OutlineLevel2 criteriaOperator = OutlineLevel2.Level2;
				internal CriterionValue criteriaValue = new CriterionValue();

				internal CustomCriterion()
				{
				}

				/// <summary>A condition as typed: an optional operator (=, &lt;&gt;, &lt;, &lt;=, &gt;, &gt;=) and a value.</summary>
				internal CustomCriterion(Worksheet2 sheet, string text)
				{
					int start = 0;
					if (text.StartsWith("<>", StringComparison.Ordinal)) { criteriaOperator = OutlineLevel2.Level5; start = 2; }
					else if (text.StartsWith("<=", StringComparison.Ordinal)) { criteriaOperator = OutlineLevel2.Level3; start = 2; }
					else if (text.StartsWith(">=", StringComparison.Ordinal)) { criteriaOperator = OutlineLevel2.Level6; start = 2; }
					else if (text.StartsWith("<", StringComparison.Ordinal)) { criteriaOperator = OutlineLevel2.Level1; start = 1; }
					else if (text.StartsWith(">", StringComparison.Ordinal)) { criteriaOperator = OutlineLevel2.Level4; start = 1; }
					else if (text.StartsWith("=", StringComparison.Ordinal)) { start = 1; }
					CharBuffer value = new CharBuffer(text.Substring(start));
					bool equality = criteriaOperator == OutlineLevel2.Level2 || criteriaOperator == OutlineLevel2.Level5;
					criteriaValue = AutoFilterCriteria.ᜀ(sheet.Workbook, ref value, equality, true);
				}

				internal CustomCriterion(BondFunctions.NumericResult value, OutlineLevel2 op)
				{
					criteriaOperator = op;
					criteriaValue = new CriterionValue(value);
				}

				internal CriterionValue ᜀ()
				{
					return criteriaValue;
				}

				internal OutlineLevel2 ᜁ()
				{
					return criteriaOperator;
				}

				/// <summary>The condition "equals nothing" (blank cells).</summary>
				internal void ᜂ()
				{
					criteriaOperator = OutlineLevel2.Level2;
					criteriaValue = new CriterionValue();
				}

				/// <summary>A customFilter element.</summary>
				internal void ᜀ(IAnchorValue reader)
				{
					CustomCriterionReader parser = new CustomCriterionReader();
					parser.Reader = reader;
					parser.Owner = this;
					reader.ReadAttributes(new ActionHandler(parser.ReadElement));
					reader.ᜱ();
				}

				/// <summary>The values an equality with a plain text or number stands for, null for other conditions.</summary>
				internal List<string> ᜃ()
				{
					if (criteriaOperator != OutlineLevel2.Level2 || criteriaValue.HasWildcards() || criteriaValue.Value.GetKind() == BondFunctions.OperandKind.Invalid || criteriaValue.Value.GetKind() == BondFunctions.OperandKind.Error2)
						return null;
					CharBuffer text = new CharBuffer(16);
					criteriaValue.ᜀ(CodeMap.ᝠ, ref text, false);
					List<string> values = new List<string>(1);
					values.Add(text.ToString());
					return values;
				}

				/// <summary>Whether a blank cell meets the condition.</summary>
				internal bool ᜄ()
				{
					if (criteriaOperator == OutlineLevel2.Level2)
						return criteriaValue.IsEmpty();
					if (criteriaOperator == OutlineLevel2.Level5)
						return !criteriaValue.IsEmpty();
					return false;
				}

				/// <summary>The condition is "equals nothing".</summary>
				internal bool ᜅ()
				{
					return criteriaOperator == OutlineLevel2.Level2 && criteriaValue.IsEmpty();
				}

				private bool Holds(int comparison)
				{
					switch (criteriaOperator)
					{
					case OutlineLevel2.Level1: return comparison < 0;
					case OutlineLevel2.Level2: return comparison == 0;
					case OutlineLevel2.Level3: return comparison <= 0;
					case OutlineLevel2.Level4: return comparison > 0;
					case OutlineLevel2.Level5: return comparison != 0;
					default: return comparison >= 0;
					}
				}

				private bool IsEquality()
				{
					return criteriaOperator == OutlineLevel2.Level2 || criteriaOperator == OutlineLevel2.Level5;
				}

				/// <summary>A number meets the condition: against a number by value, against a text by the text the cell shows.</summary>
				internal bool ᜀ(Worksheet2 sheet, int row, int column, double value)
				{
					int? comparison = criteriaValue.CompareNumber(value);
					if (comparison.HasValue)
						return Holds(comparison.Value);
					if (criteriaValue.Value.GetKind() == BondFunctions.OperandKind.Text2 && IsEquality())
					{
						CharBuffer shown;
						sheet.TryGetValue2(row, column, out shown);
						return Holds(criteriaValue.CompareText(shown.ToString(), true).Value);
					}
					return criteriaOperator == OutlineLevel2.Level5;
				}

				internal bool ᜀ(Worksheet2 sheet, int row, int column, CharBuffer value)
				{
					int? comparison = criteriaValue.CompareText(value.ToString(), IsEquality());
					if (comparison.HasValue)
						return Holds(comparison.Value);
					return criteriaOperator == OutlineLevel2.Level5;
				}

				internal bool ᜀ(Worksheet2 sheet, int row, int column, bool value)
				{
					if (criteriaValue.Value.GetKind() == BondFunctions.OperandKind.Invalid)
						return Holds(value.CompareTo(criteriaValue.Value.GetBoolean()));
					return criteriaOperator == OutlineLevel2.Level5;
				}

				internal bool ᜀ(Worksheet2 sheet, int row, int column, ValueError value)
				{
					if (criteriaValue.Value.GetKind() == BondFunctions.OperandKind.Error2)
						return Holds(value == criteriaValue.Value.GetError() ? 0 : 1);
					return criteriaOperator == OutlineLevel2.Level5;
				}

				/// <summary>A condition of an AutoFilter record (see FilterColumn.ᜀ); null for an unused one.</summary>
				internal static CustomCriterion ReadDoper(RecordWriter reader)
				{
					int type = reader.ReadByte();
					CustomCriterion criterion = new CustomCriterion();
					int op = reader.ReadByte();
					criterion.criteriaOperator = op >= 1 && op <= 6 ? (OutlineLevel2)op : OutlineLevel2.Level2;
					switch (type)
					{
					case 2:
						int rk = reader.ReadInt32();
						reader.Skip(4);
						double number = (rk & 2) != 0 ? (double)(rk >> 2) : BitConverter.Int64BitsToDouble((long)(rk & ~3) << 32);
						criterion.criteriaValue.Value.SetNumber((rk & 1) != 0 ? number / 100 : number);
						return criterion;
					case 4:
						criterion.criteriaValue.Value.SetNumber(reader.ReadDoubleValue());
						return criterion;
					case 6:
						reader.Skip(4);
						criterion.pendingLength = reader.ReadByte();
						reader.Skip(3);
						return criterion;
					case 8:
						bool error = reader.ReadByte() != 0;
						int code = reader.ReadByte();
						reader.Skip(6);
						if (error)
							criterion.criteriaValue.Value.SetError(Worksheet2.ToValueError((ByteOffsets)code));
						else
							criterion.criteriaValue.Value.SetBoolean(code != 0);
						return criterion;
					case 0x0C:
					case 0x0E:
						reader.Skip(8);
						criterion.criteriaOperator = type == 0x0C ? OutlineLevel2.Level2 : OutlineLevel2.Level5;
						return criterion;
					}
					reader.Skip(8);
					return null;
				}

				private int pendingLength;

				/// <summary>The text of a text condition, after the two conditions of the record.</summary>
				internal void ReadText(RecordWriter reader)
				{
					if (pendingLength == 0)
						return;
					CharBuffer text = new CharBuffer(pendingLength);
					reader.ᜀ(pendingLength, reader.ReadByte(), ref text);
					criteriaValue.SetText(text.ToString(), IsEquality());
					pendingLength = 0;
				}
			}

			internal partial class CustomFilter
			{
				/// <summary>Two conditions read from a binary file (either may be missing).</summary>
				internal CustomFilter(FilterColumn parent, bool andOp, CustomCriterion first, CustomCriterion second)
					: base(parent)
				{
					firstCriterion = first;
					secondCriterion = second;
					isAndCombined = andOp && second != null;
				}
			}

			/// <summary>
			/// A list filter: cells whose shown text is one of the values, dates that fall in one of
			/// the date groups, and blank cells when blanks are chosen.
			/// </summary>
			internal sealed class DateGroupWrapper : AutoFilterCriteria
			{
				private bool blanks;
				private readonly Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
				private readonly Dictionary<AutoFilterDateTimeGroupItem, AutoFilterDateTimeGroupItem> groups = new Dictionary<AutoFilterDateTimeGroupItem, AutoFilterDateTimeGroupItem>();

				internal DateGroupWrapper(FilterColumn parent)
					: base(parent)
				{
				}

				internal DateGroupWrapper(FilterColumn parent, bool blanks, ICollection<string> values, ICollection<AutoFilterDateTimeGroupItem> groups)
					: base(parent)
				{
					this.blanks = blanks;
					if (values != null)
					{
						foreach (string value in values)
							AddValue(value);
					}
					if (groups != null)
					{
						foreach (AutoFilterDateTimeGroupItem group in groups)
							this.groups[group] = group;
					}
				}

				/// <summary>From IRange.AutoFilter: texts (an empty one or "=" chooses blanks) and date groups.</summary>
				internal DateGroupWrapper(FilterColumn parent, object[] items)
					: base(parent)
				{
					foreach (object item in items)
					{
						AutoFilterDateTimeGroupItem group = item as AutoFilterDateTimeGroupItem;
						if (group != null)
							groups[group] = group;
						else if (item != null)
							AddValue(Convert.ToString(item, CultureInfo.CurrentCulture));
					}
				}

				private void AddValue(string value)
				{
					if (value.Length == 0 || value == "=")
						blanks = true;
					else
						values[value] = value;
				}

				internal void ᜀ(out bool blanks, out Dictionary<string, string> values, out Dictionary<AutoFilterDateTimeGroupItem, AutoFilterDateTimeGroupItem> groups)
				{
					blanks = this.blanks;
					values = new Dictionary<string, string>(this.values, StringComparer.OrdinalIgnoreCase);
					groups = new Dictionary<AutoFilterDateTimeGroupItem, AutoFilterDateTimeGroupItem>(this.groups);
				}

				internal override AutoFilterOperator FilterOperator
				{
					get { return AutoFilterOperator.Values; }
				}

				internal override AutoFilterCriteria BindToColumn(FilterColumn parent)
				{
					return new DateGroupWrapper(parent, blanks, values.Keys, groups.Keys);
				}

				internal override object FirstValue()
				{
					List<object> items = new List<object>();
					foreach (string value in values.Keys)
						items.Add(value);
					foreach (AutoFilterDateTimeGroupItem group in groups.Keys)
						items.Add(group);
					if (blanks)
						items.Add("=");
					return items.ToArray();
				}

				private bool MatchesShown(int row, int column)
				{
					CharBuffer shown;
					dyd.dxw.dxt.TryGetValue2(row, column, out shown);
					return values.ContainsKey(shown.ToString());
				}

				internal override bool MatchesNumber(int row, int column, double value)
				{
					if (groups.Count != 0)
					{
						bool date1904 = dyd.dxw.dxt.dir.Date1904;
						if (DateValue.IsInDateRange(value, date1904))
						{
							DateTime date = new DateTime(DateValue.ToTicks(value, date1904));
							foreach (AutoFilterDateTimeGroupItem group in groups.Keys)
							{
								if (new AutoFilterDateTimeGroupItem(group.DateTimeGrouping, date).Equals(group))
									return true;
							}
						}
					}
					return MatchesShown(row, column);
				}

				internal override bool MatchesCellValue(int row, int column, CharBuffer value)
				{
					return value.Length() == 0 ? blanks : values.ContainsKey(value.ToString());
				}

				internal override bool MatchesBoolean(int row, int column, bool value)
				{
					return MatchesShown(row, column);
				}

				internal override bool MatchesError(int row, int column, ValueError value)
				{
					return MatchesShown(row, column);
				}

				internal override bool MatchesBlank(int row, int column)
				{
					return blanks;
				}

				/// <summary>A filters element: its blank attribute, filter values and date group items.</summary>
				internal void ReadFrom(IAnchorValue reader)
				{
					FiltersReader parser = new FiltersReader();
					parser.Reader = reader;
					parser.Owner = this;
					reader.ReadAttributes(new ActionHandler(parser.ReadAttribute));
					reader.ReadChildren(new ActionHandler(parser.ReadChild));
				}

				internal override void WriteXmlCustom(PartWriter writer)
				{
					writer.StartElement("filters");
					writer.WriteBoolAttributeIfTrue("blank", blanks);
					foreach (string value in values.Keys)
					{
						writer.StartElement("filter");
						writer.WriteStringAttribute("val", value);
						writer.EndElement();
					}
					foreach (AutoFilterDateTimeGroupItem group in groups.Keys)
					{
						writer.StartElement("dateGroupItem");
						DateTime d = group.DateTime;
						writer.WriteIntAttribute("year", d.Year);
						if (group.DateTimeGrouping >= AutoFilterDateTimeGrouping.Month)
							writer.WriteIntAttribute("month", d.Month);
						if (group.DateTimeGrouping >= AutoFilterDateTimeGrouping.Day)
							writer.WriteIntAttribute("day", d.Day);
						if (group.DateTimeGrouping >= AutoFilterDateTimeGrouping.Hour)
							writer.WriteIntAttribute("hour", d.Hour);
						if (group.DateTimeGrouping >= AutoFilterDateTimeGrouping.Minute)
							writer.WriteIntAttribute("minute", d.Minute);
						if (group.DateTimeGrouping >= AutoFilterDateTimeGrouping.Second)
							writer.WriteIntAttribute("second", d.Second);
						writer.WriteStringAttribute("dateTimeGrouping", group.DateTimeGrouping.ToString().ToLowerInvariant());
						writer.EndElement();
					}
					writer.EndElement();
				}

				/// <summary>The values as AutoFilter12 criteria, each a text condition in a ContinueFrt12 record (date groups are not kept).</summary>
				internal override void WriteBinaryColor(RecordWriter writer)
				{
					writer.eun(0);
					writer.eun(0);
					writer.eun(values.Count + (blanks ? 1 : 0));
					writer.eun(0);
					writer.eum(blanks ? 1 : 0);
					writer.eun(0);
					((IFormulaReader)writer).ᜁ(0xFFFFFFFF);
					writer.eur(16);
					List<string> texts = new List<string>(values.Keys);
					if (blanks)
						texts.Add(string.Empty);
					foreach (string text in texts)
					{
						writer.ᜊ();
						writer.ᜀ(RecordWriterMode.ᜇ);
						dyd.dxw.WriteFrtHeader(writer, RecordWriterMode.ᜇ);
						CriterionValue value = new CriterionValue();
						value.SetText(text, false);
						FilterColumn.ᜀ(writer, value, OutlineLevel2.Level2, false);
						FilterColumn.ᜀ(writer, value);
					}
				}

				private sealed class FiltersReader
				{
					public IAnchorValue Reader;
					public DateGroupWrapper Owner;

					internal void ReadAttribute()
					{
						if (Reader.AttributeName() == "blank")
							Owner.blanks = Reader.bbo();
						else
							Reader.UnknownAttribute();
					}

					internal void ReadChild()
					{
						switch (Reader.ElementName())
						{
						case "filter":
							string value = null;
							Reader.ReadAttributes(delegate
							{
								if (Reader.AttributeName() == "val")
									value = Reader.bbv();
								else
									Reader.UnknownAttribute();
							});
							Reader.ᜱ();
							if (value != null)
								Owner.AddValue(value);
							return;
						case "dateGroupItem":
							int[] parts = new int[] { 1, 1, 1, 0, 0, 0 };
							AutoFilterDateTimeGrouping grouping = AutoFilterDateTimeGrouping.Year;
							Reader.ReadAttributes(delegate
							{
								switch (Reader.AttributeName())
								{
								case "year": parts[0] = Reader.ReadInt(); break;
								case "month": parts[1] = Reader.ReadInt(); break;
								case "day": parts[2] = Reader.ReadInt(); break;
								case "hour": parts[3] = Reader.ReadInt(); break;
								case "minute": parts[4] = Reader.ReadInt(); break;
								case "second": parts[5] = Reader.ReadInt(); break;
								case "dateTimeGrouping":
									string name = Reader.bbv();
									try
									{
										grouping = (AutoFilterDateTimeGrouping)Enum.Parse(typeof(AutoFilterDateTimeGrouping), name, true);
									}
									catch (ArgumentException)
									{
										Reader.ThrowInvalid();
									}
									break;
								default: Reader.UnknownAttribute(); break;
								}
							});
							Reader.ᜱ();
							AutoFilterDateTimeGroupItem group = new AutoFilterDateTimeGroupItem(grouping, new DateTime(parts[0], parts[1], parts[2], parts[3], parts[4], parts[5]));
							Owner.groups[group] = group;
							return;
						}
						Reader.UnknownElement();
					}
				}
			}

			/// <summary>The top or bottom items (or percent of the numbers) of the column's numbers.</summary>
			internal sealed class TopItemsWrapper : AutoFilterCriteria
			{
				private AutoFilterOperator op;
				private double count;
				private double threshold = double.NaN;

				internal TopItemsWrapper(FilterColumn parent, AutoFilterOperator op, double count)
					: base(parent)
				{
					this.op = op;
					this.count = count;
				}

				/// <summary>The number of items (or the percent).</summary>
				internal double ᜀ()
				{
					return count;
				}

				private bool IsTop()
				{
					return op == AutoFilterOperator.Top10Items || op == AutoFilterOperator.Top10Percent;
				}

				private bool IsPercent()
				{
					return op == AutoFilterOperator.Top10Percent || op == AutoFilterOperator.Bottom10Percent;
				}

				internal override AutoFilterOperator FilterOperator
				{
					get { return op; }
				}

				internal override object FirstValue()
				{
					return count;
				}

				internal override AutoFilterCriteria BindToColumn(FilterColumn parent)
				{
					TopItemsWrapper copy = new TopItemsWrapper(parent, op, count);
					copy.threshold = threshold;
					return copy;
				}

				internal override bool UsesAutoFilterRecord()
				{
					return true;
				}

				/// <summary>The bound: the count-th largest (smallest) number of the column's data rows.</summary>
				internal override void Resolve()
				{
					List<double> numbers = new List<double>();
					int column = dyd.dxw.dxu.FirstColumn() + dyd.dxx;
					Calculation2 cells = dyd.dxw.dxt.GetColumnContext(column);
					for (int row = dyd.dxw.GetTopRow(); row <= dyd.dxw.GetBottomRow(); row++)
					{
						double value = 0;
						if (cells.ᜀ(row, ref value, true))
							numbers.Add(value);
					}
					if (numbers.Count == 0)
					{
						threshold = double.NaN;
						return;
					}
					numbers.Sort();
					int take = IsPercent() ? Math.Max(1, (int)Math.Floor(numbers.Count * count / 100.0)) : (int)count;
					take = Math.Min(Math.Max(take, 1), numbers.Count);
					threshold = IsTop() ? numbers[numbers.Count - take] : numbers[take - 1];
				}

				internal override bool MatchesNumber(int row, int column, double value)
				{
					return IsTop() ? value >= threshold : value <= threshold;
				}

				internal void ReadFrom(IAnchorValue reader)
				{
					bool top = true;
					bool percent = false;
					reader.ReadAttributes(delegate
					{
						switch (reader.AttributeName())
						{
						case "top": top = reader.bbo(); break;
						case "percent": percent = reader.bbo(); break;
						case "val": count = reader.ReadDouble(); break;
						case "filterVal": threshold = reader.ReadDouble(); break;
						default: reader.UnknownAttribute(); break;
						}
					});
					reader.ᜱ();
					op = top ? (percent ? AutoFilterOperator.Top10Percent : AutoFilterOperator.Top10Items) : (percent ? AutoFilterOperator.Bottom10Percent : AutoFilterOperator.Bottom10Items);
				}

				internal override void WriteXmlCustom(PartWriter writer)
				{
					writer.StartElement("top10");
					writer.WriteBoolAttributeIfFalse("top", IsTop());
					writer.WriteBoolAttributeIfTrue("percent", IsPercent());
					writer.WriteDoubleAttribute("val", count);
					if (!double.IsNaN(threshold))
						writer.WriteDoubleAttribute("filterVal", threshold);
					writer.EndElement();
				}

				/// <summary>The flags (top, percent, count in bits 7 on) and the bound as the first condition.</summary>
				internal override void WriteBinaryCustom(RecordWriter writer)
				{
					int flags = 0x10 | (IsTop() ? 0x20 : 0) | (IsPercent() ? 0x40 : 0) | ((int)count << 7);
					writer.euq(flags & 0xFFFF);
					writer.eul(double.IsNaN(threshold) ? 0 : 4);
					writer.eul(IsTop() ? (int)OutlineLevel2.Level6 : (int)OutlineLevel2.Level3);
					writer.Write(double.IsNaN(threshold) ? 0.0 : threshold);
					writer.eur(10);
				}
			}
		}
	}

	/// <summary>The average of the numbers of rows firstRow..lastRow of column (a dynamic filter's bound).</summary>
	internal double ᜀ(int column, int firstRow, int lastRow)
	{
		return AverageColumn(column, firstRow, lastRow);
	}

	/// <summary>After a file's sheet is read: the filter read with it takes its place (buttons and the filter flag).</summary>
	internal void FinishAutoFilter()
	{
		if (Extension == null)
			return;
		Extension.Initialize();
		RefreshHyperlinkFlag();
		Extension.Refresh();
	}
}
