using System;
using System.Collections.Generic;
using SpreadsheetGear;

/// <summary>
/// The conditional formats of a sheet (Worksheet2.Comments): sets of up to three rules, each set
/// over its own cells, which no other set covers. A rule is a condition (a cell value compared
/// with one or two formulas, or a formula of its own) and the differential format the cell takes
/// while the condition holds; the first rule that holds in a set applies.
/// </summary>
internal partial class Worksheet2
{
	internal partial class RowLinks
	{
		private readonly Worksheet2 owner;
		private readonly List<ConditionalFormatBlock.ChartSeriesRef> sets = new List<ConditionalFormatBlock.ChartSeriesRef>();

		internal RowLinks(Worksheet2 owner)
		{
			this.owner = owner;
		}

		internal int GetCount()
		{
			return sets.Count;
		}

		#region finding
		/// <summary>
		/// The set over the first cells of range that have one, or null. consistent is false when
		/// the cells of range do not all take that one set.
		/// </summary>
		internal ConditionalFormatBlock.ChartSeriesRef ᜀ(RangeImpl range, out bool consistent)
		{
			consistent = true;
			ConditionalFormatBlock.ChartSeriesRef found = null;
			foreach (ConditionalFormatBlock.ChartSeriesRef set in sets)
			{
				if (!set.Area().Intersects(range))
					continue;
				if (found != null)
				{
					consistent = false;
					break;
				}
				found = set;
				consistent = set.Area().Contains(range);
			}
			return found;
		}

		internal ConditionalFormatBlock.ChartSeriesRef FindFor(RangeImpl range)
		{
			bool consistent;
			return ᜀ(range, out consistent);
		}

		internal bool IsDefined(RangeImpl range)
		{
			return FindFor(range) != null;
		}

		private ConditionalFormatBlock.ChartSeriesRef SetAt(int row, int column)
		{
			foreach (ConditionalFormatBlock.ChartSeriesRef set in sets)
			{
				if (set.Area().Contains(column, row))
					return set;
			}
			return null;
		}

		/// <summary>
		/// The differential format of the first rule that holds at a cell, or null.
		/// </summary>
		private DifferentialFormat FormatAt(int row, int column)
		{
			ConditionalFormatBlock.ChartSeriesRef set = sets.Count != 0 ? SetAt(row, column) : null;
			ConditionalFormatBlock rule = set != null ? set.FirstTrueRule(row, column) : null;
			return rule != null ? rule.Format() : null;
		}
		#endregion

		#region changing
		/// <summary>
		/// Adds a set; its cells leave the sets that had them.
		/// </summary>
		internal void Add(ConditionalFormatBlock.ChartSeriesRef set)
		{
			RemoveAreas(set.Area(), set);
			sets.Add(set);
		}

		/// <summary>
		/// Puts a set on the cells of range, in place of what they had.
		/// </summary>
		internal void ᜀ(ConditionalFormatBlock.ChartSeriesRef set, RangeImpl range)
		{
			set.MoveTo(range);
			if (!sets.Contains(set))
				Add(set);
			else
				RemoveAreas(set.Area(), set);
		}

		/// <summary>
		/// Takes the cells of range out of every set; a set left without cells goes.
		/// </summary>
		internal void ᜀ(RangeImpl range)
		{
			Remove(range);
		}

		internal void Remove(RangeImpl range)
		{
			for (int i = sets.Count - 1; i >= 0; i--)
			{
				sets[i].Area().Remove(range);
				DropIfEmpty(i);
			}
		}

		internal void ᜀ(int firstRow, int firstColumn, int lastRow, int lastColumn)
		{
			RemoveInRange(firstRow, firstColumn, lastRow, lastColumn);
		}

		internal void RemoveRange(int firstRow, int firstColumn, int lastRow, int lastColumn)
		{
			RemoveInRange(firstRow, firstColumn, lastRow, lastColumn);
		}

		internal void RemoveInRange(int firstRow, int firstColumn, int lastRow, int lastColumn)
		{
			for (int i = sets.Count - 1; i >= 0; i--)
			{
				sets[i].Area().RemoveBox(firstColumn, firstRow, lastColumn, lastRow);
				DropIfEmpty(i);
			}
		}

		private void RemoveAreas(AreaSet2 areas, ConditionalFormatBlock.ChartSeriesRef keep)
		{
			for (int i = sets.Count - 1; i >= 0; i--)
			{
				if (sets[i] == keep)
					continue;
				sets[i].Area().RemoveAreas(areas);
				DropIfEmpty(i);
			}
		}

		private void DropIfEmpty(int index)
		{
			if (!sets[index].HasCells())
			{
				sets[index].Release();
				sets.RemoveAt(index);
			}
		}

		internal void Delete(ConditionalFormatBlock.ChartSeriesRef set)
		{
			int index = sets.IndexOf(set);
			if (index >= 0)
			{
				sets.RemoveAt(index);
				set.Release();
			}
		}

		internal void Clear()
		{
			foreach (ConditionalFormatBlock.ChartSeriesRef set in sets)
				set.Release();
			sets.Clear();
		}

		/// <summary>
		/// Forgets what the sets worked out from their rules, after the cells they read changed.
		/// </summary>
		internal void Reset()
		{
			foreach (ConditionalFormatBlock.ChartSeriesRef set in sets)
				set.MarkDirty();
		}
		#endregion

		#region cells moving
		/// <summary>
		/// Cells inserted: the block moves by rowShift and columnShift with the cells.
		/// </summary>
		internal void ᜁ(int firstRow, int firstColumn, int lastRow, int lastColumn, int rowShift, int columnShift)
		{
			ShiftAreas(firstRow, firstColumn, lastRow, lastColumn, rowShift, columnShift);
		}

		/// <summary>
		/// Cells deleted: the block moves back over the deleted cells, whose sets lose them.
		/// </summary>
		internal void ApplyCellShift(int firstRow, int firstColumn, int lastRow, int lastColumn, int rowShift, int columnShift)
		{
			ShiftAreas(firstRow, firstColumn, lastRow, lastColumn, rowShift, columnShift);
		}

		private void ShiftAreas(int firstRow, int firstColumn, int lastRow, int lastColumn, int rowShift, int columnShift)
		{
			for (int i = sets.Count - 1; i >= 0; i--)
			{
				sets[i].SetArea(sets[i].Area().ApplyInsert(firstRow, firstColumn, lastRow, lastColumn, rowShift, columnShift));
				DropIfEmpty(i);
			}
		}

		/// <summary>
		/// Copies the sets of source over one block to another block of this sheet (a paste, or the
		/// cells beside inserted ones taking the formats of their neighbours). The formulas move
		/// with the cells.
		/// </summary>
		internal void CopyRange(BondFunctions.RangeShiftVisitor visitor, RowLinks source, int sourceFirstRow, int sourceFirstColumn, int sourceLastRow, int sourceLastColumn, int targetFirstRow, int targetFirstColumn, int targetLastRow, int targetLastColumn)
		{
			RemoveInRange(targetFirstRow, targetFirstColumn, targetLastRow, targetLastColumn);
			int count = source.sets.Count;
			if (count == 0)
				return;
			if (visitor == null)
				visitor = new BondFunctions.RangeShiftVisitor(source.owner, owner, false, new Range2(sourceFirstRow, sourceFirstColumn, sourceLastRow, sourceLastColumn), new Range2(targetFirstRow, targetFirstColumn, targetLastRow, targetLastColumn), false, false);
			List<ConditionalFormatBlock.ChartSeriesRef> copies = new List<ConditionalFormatBlock.ChartSeriesRef>();
			for (int i = 0; i < count; i++)
			{
				ConditionalFormatBlock.ChartSeriesRef original = source.sets[i];
				if (!original.Area().Intersects(sourceFirstColumn, sourceFirstRow, sourceLastColumn, sourceLastRow))
					continue;
				ConditionalFormatBlock.ChartSeriesRef copy = original.CopyTo(owner, visitor);
				copy.Area().CopyMoved(original.Area(), sourceFirstColumn, sourceFirstRow, sourceLastColumn, sourceLastRow, targetFirstColumn, targetFirstRow, targetLastColumn, targetLastRow, RangeUtil.LastColumn, RangeUtil.LastRow);
				copies.Add(copy);
			}
			foreach (ConditionalFormatBlock.ChartSeriesRef copy in copies)
			{
				if (copy.HasCells())
					Add(copy);
				else
					copy.Release();
			}
		}

		internal void ᜀ(BondFunctions.RangeShiftVisitor visitor, RowLinks source, int sourceFirstRow, int sourceFirstColumn, int sourceLastRow, int sourceLastColumn, int targetFirstRow, int targetFirstColumn, int targetLastRow, int targetLastColumn)
		{
			CopyRange(visitor, source, sourceFirstRow, sourceFirstColumn, sourceLastRow, sourceLastColumn, targetFirstRow, targetFirstColumn, targetLastRow, targetLastColumn);
		}

		/// <summary>
		/// Takes the sets of a sheet being copied; their formulas now refer to this sheet.
		/// </summary>
		internal void CopyFrom(RowLinks source)
		{
			Clear();
			if (source.sets.Count == 0)
				return;
			Range2 range = new Range2(0, 0, RangeUtil.LastRow, RangeUtil.LastColumn);
			BondFunctions.RangeShiftVisitor visitor = new BondFunctions.RangeShiftVisitor(source.owner, owner, false, range, range, true, false);
			foreach (ConditionalFormatBlock.ChartSeriesRef set in source.sets)
			{
				ConditionalFormatBlock.ChartSeriesRef copy = set.CopyTo(owner, visitor);
				copy.Area().AddAll(set.Area());
				sets.Add(copy);
			}
		}

		/// <summary>
		/// Rewrites the formulas of the rules after cells or sheets they refer to moved.
		/// </summary>
		internal void Accept(BondFunctions.NodeVisitor visitor)
		{
			foreach (ConditionalFormatBlock.ChartSeriesRef set in sets)
				set.Accept(visitor);
		}

		/// <summary>
		/// Snapshots, for undo, of the sets over range, cut to range.
		/// </summary>
		internal void CollectMatches(RangeImpl range, ref List<ConditionalFormatBlock.ChartSeriesRef> matches)
		{
			foreach (ConditionalFormatBlock.ChartSeriesRef set in sets)
			{
				if (!set.Area().Intersects(range))
					continue;
				ConditionalFormatBlock.ChartSeriesRef copy = set.ᜀ(true);
				copy.Area().Assign(range);
				copy.Area().IntersectWith(set.Area());
				if (matches == null)
					matches = new List<ConditionalFormatBlock.ChartSeriesRef>();
				matches.Add(copy);
			}
		}

		/// <summary>
		/// Puts back the snapshots CollectMatches took.
		/// </summary>
		internal void MoveBlocks(List<ConditionalFormatBlock.ChartSeriesRef> blocks)
		{
			foreach (ConditionalFormatBlock.ChartSeriesRef block in blocks)
			{
				if (block.HasCells())
					Add(block);
				else
					block.Release();
			}
		}
		#endregion

		#region formulas
		/// <summary>
		/// The formula of a rule from its text: a formula after '=' (or any text of a file), else
		/// a number, date, time, logical value or text. Empty text gives null. Only a cell value
		/// compared between two bounds takes a second formula.
		/// </summary>
		internal BondFunctions.Expression ᜀ(FormatConditionType type, FormatConditionOperator op, string formula, int formulaIndex, int row, int column, bool loading, CodeMap culture)
		{
			if (formula == null || formula.Length == 0)
			{
				if (formulaIndex == 1 && !loading)
					throw new ArgumentException("Conditional format requires a formula.");
				return null;
			}
			if (formulaIndex == 2 && !loading && !(type == FormatConditionType.CellValue && (op == FormatConditionOperator.Between || op == FormatConditionOperator.NotBetween)))
				throw new ArgumentException("Conditional format requires only one formula.");
			CalcEngine workbook = owner.Workbook;
			CalculationEngine engine = workbook.calcEngine;
			BondFunctions.Expression result = null;
			if (formula[0] == '=' || loading || type == FormatConditionType.Expression)
			{
				ReferenceStyle referenceStyle = (loading && !owner.Book.ffx()) ? ReferenceStyle.A1 : workbook.GetReferenceStyle();
				result = engine.ParseFormula(culture, formula, owner, row, column, ItemState.Option0, referenceStyle, null, CalculationEngine.CellRefContext.ParseState.None, true, false, false, false);
				if (result != null)
				{
					result.Prepare();
					engine.EndSession();
					return result;
				}
				if (!loading)
					throw new ArgumentException("Invalid conditional format formula.");
			}
			workbook.refBuffer.Assign(formula);
			FormatCursor cursor = new FormatCursor(culture, workbook.refBuffer);
			cursor.TrimStart();
			cursor.TrimEnd();
			double number = 0.0;
			int time = 0;
			bool logical;
			if (cursor.ParseNumber(ref number, false, false) != FormatCursor.ParseResult.Invalid)
				result = engine.ToExpression(engine.CreateNumber(number));
			else if (cursor.ParseDateTime(ref number, ref time, owner.Book.Date1904, -1, false))
				result = engine.ToExpression(engine.CreateNumber(number));
			else if (cursor.ParseBoolean(out logical) && cursor.AtEnd())
				result = engine.ToExpression(logical);
			else
				result = engine.ToExpression(engine.CreateEmptyOrValueNode(ref workbook.refBuffer, owner.Book));
			result.Prepare();
			return result;
		}
		#endregion

		#region drawing
		/// <summary>
		/// The font of a cell whose rule that holds sets font parts: the cell's font with those
		/// parts, found set; null when no rule changes the font.
		/// </summary>
		internal FontSpec GetFont(int row, int column, ref FontSpec.FontFlags fontFlags, ref UnderlineStyle underline, ref Color color, ref bool found)
		{
			DifferentialFormat format = FormatAt(row, column);
			if (format == null || (format.DefinedParts() & DifferentialFormat.Parts.Font) == 0)
				return null;
			FontSpec font = owner.GetCellRecord(row, column).GetFontSpec();
			ColorValue fontColor = font.hsh();
			if (format.IsDefined(DifferentialFormat.Parts.Bold))
				fontFlags = format.Bold() ? fontFlags | FontSpec.FontFlags.Bold : fontFlags & ~FontSpec.FontFlags.Bold;
			if (format.IsDefined(DifferentialFormat.Parts.Italic))
				fontFlags = format.Italic() ? fontFlags | FontSpec.FontFlags.Italic : fontFlags & ~FontSpec.FontFlags.Italic;
			if (format.IsDefined(DifferentialFormat.Parts.Strikeout))
				fontFlags = format.Strikeout() ? fontFlags | FontSpec.FontFlags.Strikeout : fontFlags & ~FontSpec.FontFlags.Strikeout;
			if (format.IsDefined(DifferentialFormat.Parts.Underline))
				underline = format.Underline();
			if (format.IsDefined(DifferentialFormat.Parts.FontColor))
			{
				fontColor = format.FontColor();
				color = fontColor.ToColor(owner.Book, true);
			}
			found = true;
			return owner.Book.FontTable().FontFor(new FontSpec(font.FontName(), font.FontSizeTwips(), fontFlags, underline, font.ᜎ(), fontColor));
		}

		internal void GetInterior(int row, int column, ref Pattern pattern, ref Color color, ref Color patternColor, ref bool found)
		{
			DifferentialFormat format = FormatAt(row, column);
			if (format == null || (format.DefinedParts() & DifferentialFormat.Parts.Fill) == 0)
				return;
			if (format.IsDefined(DifferentialFormat.Parts.Pattern))
				pattern = format.Pattern();
			if (format.IsDefined(DifferentialFormat.Parts.FillColor))
				color = format.FillColor().ToColor(owner.Book, false);
			if (format.IsDefined(DifferentialFormat.Parts.PatternColor))
				patternColor = format.PatternColor().ToColor(owner.Book, true);
			found = true;
		}

		/// <summary>
		/// The top and left edges and the fill pattern of a cell with a rule that holds; an edge
		/// the rule sets counts as set on the cell. cellEmpty turns false when a rule holds.
		/// </summary>
		internal void ApplyBorders(int row, int column, ref BorderLine top, ref bool topDefined, ref BorderLine left, ref bool leftDefined, ref Pattern pattern, ref bool cellEmpty)
		{
			DifferentialFormat format = FormatAt(row, column);
			if (format == null)
				return;
			ApplyEdge(format, DifferentialFormat.Top, ref top, ref topDefined);
			ApplyEdge(format, DifferentialFormat.Left, ref left, ref leftDefined);
			ApplyPattern(format, ref pattern, ref cellEmpty);
		}

		/// <summary>
		/// The bottom edge of the cell above another.
		/// </summary>
		internal void ApplyBorders(int row, int column, ref BorderLine bottom, ref bool bottomDefined, ref Pattern pattern, ref bool cellEmpty)
		{
			DifferentialFormat format = FormatAt(row, column);
			if (format == null)
				return;
			ApplyEdge(format, DifferentialFormat.Bottom, ref bottom, ref bottomDefined);
			ApplyPattern(format, ref pattern, ref cellEmpty);
		}

		/// <summary>
		/// The right edge of the cell left of another.
		/// </summary>
		internal void ApplyRightBorder(int row, int column, ref BorderLine right, ref bool rightDefined, ref Pattern pattern, ref bool cellEmpty)
		{
			DifferentialFormat format = FormatAt(row, column);
			if (format == null)
				return;
			ApplyEdge(format, DifferentialFormat.Right, ref right, ref rightDefined);
			ApplyPattern(format, ref pattern, ref cellEmpty);
		}

		private static void ApplyEdge(DifferentialFormat format, int slot, ref BorderLine line, ref bool defined)
		{
			if (!format.IsEdgeDefined(slot))
				return;
			BorderEdge edge = BorderEdge.Empty;
			edge.SetLineKind(format.LineKind(slot));
			edge.SetColor(format.LineColor(slot));
			line = new BorderLine(edge);
			defined = true;
		}

		private static void ApplyPattern(DifferentialFormat format, ref Pattern pattern, ref bool cellEmpty)
		{
			if (format.IsDefined(DifferentialFormat.Parts.Pattern))
				pattern = format.Pattern();
			cellEmpty = false;
		}
		#endregion

		#region files
		/// <summary>
		/// A CONDFMT record and the CF records of its rules that follow it.
		/// </summary>
		internal void Read(RecordWriter reader)
		{
			int ruleCount = reader.ReadUInt16();
			reader.ReadUInt16();
			reader.Skip(8);
			ConditionalFormatBlock.ChartSeriesRef set = new ConditionalFormatBlock.ChartSeriesRef(owner);
			int baseRow = 0;
			int baseColumn = 0;
			int count = reader.ReadUInt16();
			for (int i = 0; i < count; i++)
			{
				int firstRow = reader.ReadUInt16();
				int lastRow = reader.ReadUInt16();
				int firstColumn = reader.ReadUInt16();
				int lastColumn = reader.ReadUInt16();
				if (i == 0)
				{
					baseRow = firstRow;
					baseColumn = firstColumn;
				}
				set.Area().Add(firstColumn, firstRow, lastColumn, lastRow);
			}
			for (int i = 0; i < ruleCount; i++)
			{
				reader.ReadRecord();
				if (reader.RecordType() != RecordWriterMode.ConditionalFormat)
					reader.ThrowCorrupt();
				ConditionalFormatBlock rule = new ConditionalFormatBlock(set);
				rule.ReadFrom(reader, baseRow, baseColumn);
				if (set.RuleCount() < 3)
					set.AddRule(rule);
				else
					rule.Release();
			}
			if (set.HasCells() && set.RuleCount() != 0)
				Add(set);
			else
				set.Release();
		}

		internal void Write(RecordWriter writer)
		{
			foreach (ConditionalFormatBlock.ChartSeriesRef set in sets)
				set.WriteCellBlocks(writer);
		}

		/// <summary>
		/// A conditionalFormatting element of a sheet part.
		/// </summary>
		internal void ᜀ(IAnchorValue reader, bool strict)
		{
			ConditionalFormatBlock.ChartSeriesRef set = new ConditionalFormatBlock.ChartSeriesRef(owner);
			if (set.ReadXml(reader) && set.HasCells() && set.RuleCount() != 0)
				Add(set);
			else
				set.Release();
		}

		/// <summary>
		/// The conditionalFormatting elements of the sheet part, the rules numbered by priority in
		/// the order they apply.
		/// </summary>
		internal void ᜀ(PartWriter writer)
		{
			int priority = 1;
			foreach (ConditionalFormatBlock.ChartSeriesRef set in sets)
				set.WriteXml(writer, ref priority);
		}
		#endregion
	}
}
