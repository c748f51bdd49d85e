/*
 * Stores a worksheet's conditional-format blocks and data validations, and reads and writes them
 * in a binary record form and an XML element form. ChartSeriesRef keeps a set of cell areas plus
 * up to three child rules. Its nested readers fill that area from a "sqref" attribute and fill
 * rules from "cfRule" children. When writing, the areas are split into blocks of at most 1026
 * ranges. ColumnLinks owns a growable array of DataValidation entries. It removes an entry once
 * its area becomes empty, merges entries that share the same rule, and manages one drop-down shape
 * for list validations. DataValidation packs its type, alert style, operator and several switches
 * into bit fields of one Flags word.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using SpreadsheetGear;
using SpreadsheetGear.Shapes;

internal partial class Worksheet2 : WorksheetBase, SpreadsheetGear.IWorksheet, SpreadsheetGear.ISheet, SpreadsheetGear.IPrintable, SpreadsheetGear.Advanced.Cells.IValues, IWorksheetExtras, SpreadsheetGear.ITab, IEqualityKey<Worksheet2>
{
	internal partial class RowLinks
	{
		internal partial class ConditionalFormatBlock
		{
			internal partial class ChartSeriesRef
			{
				/// <summary>
				/// Shared zero-length array that can stand in for an empty rule list without
				/// allocating.
				/// </summary>
				private static ConditionalFormatBlock[] EmptyBlocks = new ConditionalFormatBlock[0];

				/// <summary>
				/// Walks cellArea and writes one block each time 1026 ranges have gathered, plus a
				/// final block for the rest. For example, 2000 usable ranges produce blocks of 1026
				/// and 974. Every block repeats the header and all rules for its own ranges.
				/// </summary>
				internal void WriteCellBlocks(RecordWriter writer)
				{
					Range2 bounds = default(Range2);

					var ranges = new List<Range2>();

					var enumerator = new AreaSet2.AreaSetEnumerator(cellArea);
					while (enumerator.MoveNext())
					{
						Range2 range;
						enumerator.GetCurrent(out range);
						// Ranges that ClampToSheetLimits rejects are dropped and do not widen the
						// bounding box.
						if (!range.ClampToSheetLimits())
							continue;
						// After a flush, ranges is empty, so the next range starts a fresh
						// bounding box.
						if (ranges.Count != 0)
							bounds.ExpandToInclude(range);
						else
							bounds = range;
						ranges.Add(range);
						if (ranges.Count == 1026)
						{
							WriteBlock(writer, ranges, bounds);
							ranges.Clear();
						}
					}
					if (ranges.Count != 0)
						WriteBlock(writer, ranges, bounds);
				}

				/// <summary>
				/// Writes a header record, then each rule that is not skipped, then a block end.
				/// When every rule is skipped, only the block end is written.
				/// </summary>
				internal void WriteBlock(RecordWriter writer, List<Range2> list, Range2 bounds)
				{
					// The count in the header must match the number of Write calls below, so both
					// loops use the same IsSkipped test.
					int cfCount = 0;
					for (int i = 0; i < childBlocks.Length; i++)
					{
						if (!childBlocks[i].IsSkipped())
							++cfCount;
					}
					if (cfCount != 0)
					{
						int listCount = list.Count;

						writer.BeginRecord(RecordWriterMode.ConditionalFormatting);
						writer.WriteShort(cfCount);
						writer.WriteShort(this.HasActiveRule() ? 1 : 0);

						// The bounding box of all ranges in this block comes first, then the count
						// of ranges and each range as first/last row and first/last column.
						writer.WriteShort(bounds.FirstRow());
						writer.WriteShort(bounds.LastRow());
						writer.WriteShort(bounds.FirstColumn());
						writer.WriteShort(bounds.LastColumn());
						// Size of sqref
						writer.WriteShort(listCount);
						// sqref
						for (int i = 0; i < listCount; i++)
						{
							Range2 range = list[i];
							writer.WriteShort(range.FirstRow());
							writer.WriteShort(range.LastRow());
							writer.WriteShort(range.FirstColumn());
							writer.WriteShort(range.LastColumn());
							// Only the first range sets the writer's cell position, so the rule
							// writes that follow run with that range's top-left cell as the
							// current position.
							if (i == 0)
								((IFormulaReader)writer).SetCellPosition(range.FirstRow(), range.FirstColumn());
						}
						writer.EndRecord();

						for (int i = 0; i < childBlocks.Length; i++)
						{
							ConditionalFormatBlock block = childBlocks[i];

							if (!block.IsSkipped())
								block.Write(writer);
						}
					}
					writer.WriteBlockEnd();
				}

				/// <summary>
				/// Lazily cached: isDirty forces a recompute from the child rules, and the result
				/// is kept in activeRuleFlag until the cache is marked dirty again.
				/// </summary>
				[SpecialName]
				internal bool HasActiveRule()
				{
					if (isDirty)
						this.RefreshActiveRule();
					return activeRuleFlag;
				}

				private void RefreshActiveRule()
				{
					activeRuleFlag = this.ComputeActiveRule();
					isDirty = false;
				}

				/// <summary>
				/// True as soon as any child rule reports IsActiveRule. An empty rule array gives
				/// false.
				/// </summary>
				private bool ComputeActiveRule()
				{
					for (int i = 0; i < childBlocks.Length; i++)
					{
						if (childBlocks[i].IsActiveRule())
							return true;
					}
					return false;
				}

				[SpecialName]
				internal Worksheet2 Owner()
				{
					return owner;
				}

				/// <summary>
				/// Attribute and element callbacks for one conditional-format element. rowIndex and
				/// columnIndex are filled by the sqref parse and then passed to every rule, so
				/// sqref must be read before the rules. keepValid turns false when something could
				/// not be kept.
				/// </summary>
				private sealed class SheetElementReader
				{
					public IAnchorValue reader;

					public bool keepValid;

					public int rowIndex;

					public int columnIndex;

					public bool hasRef;

					public ChartSeriesRef parentBlock;

					public SheetElementReader()
					{
					}

					internal void ReadSheetAttribute()
					{
						switch (reader.AttributeName())
						{
							// A "pivot" attribute marks the block as not fully kept, but does not
							// stop reading.
							case "pivot":
								keepValid = false;
								break;
							case "sqref":
								// Parses the reference list into the parent's cellArea, and
								// updates rowIndex and columnIndex by reference.
								this.parentBlock.cellArea.Parse(this.parentBlock.Owner().get_WorkbookSet2(), reader.GetReferenceContext(), reader.ReportInvalidValue(), ref rowIndex, ref columnIndex, hasRef);
								break;
							default:
								reader.ReportUnknownAttribute();
								break;
						}
					}

					internal void ReadRuleElement()
					{
						string s;
						switch (s = reader.ElementName())
						{
							case "cfRule":
								var rule = new ConditionalFormatBlock(this.parentBlock);
								// At most three rules are kept per block. A fourth or later cfRule
								// is skipped whole and clears keepValid. The rule object is still
								// created before the check.
								if (this.parentBlock.RuleCount() < 3)
								{
									this.parentBlock.AddRule(rule);
									// The rule is added before it is read, and keepValid stays
									// true only while every rule's ReadFrom returns true.
									keepValid &= rule.ReadFrom(reader, rowIndex, columnIndex);
								}
								else
								{
									reader.SkipElement();
									keepValid = false;
								}
								break;
							case "extLst":
								reader.SkipElement();
								break;
							default:
								reader.ReportUnknownElement();
								break;
						}
					}
				}
			}

			/// <summary>
			/// Fills one rule from a cfRule element. Only "expression" and "cellIs" rules set a
			/// condition type. Every other known rule type, and the attributes that belong only to
			/// them, clear inFormula, so the rule's formula children are skipped later.
			/// </summary>
			private sealed class RuleReader
			{
				public IAnchorValue reader;

				public bool inFormula;

				public int formulaIndex;

				public int rowIndex;

				public int columnIndex;

				public ConditionalFormatBlock rule;

				public RuleReader()
				{
				}

				internal void ReadRuleAttribute()
				{
					string s;
					switch (s = reader.AttributeName())
					{
						case "type":
							// Unknown type values are reported as invalid. The rule keeps its
							// previous conditionType and inFormula.
							switch (s = reader.ReportInvalidValue())
							{
								case "expression":
									this.rule.conditionType = SpreadsheetGear.FormatConditionType.Expression;
									break;
								case "cellIs":
									this.rule.conditionType = SpreadsheetGear.FormatConditionType.CellValue;
									break;
								case "colorScale":
									inFormula = false;
									break;
								case "dataBar":
									inFormula = false;
									break;
								case "iconSet":
									inFormula = false;
									break;
								case "top10":
									inFormula = false;
									break;
								case "uniqueValues":
									inFormula = false;
									break;
								case "duplicateValues":
									inFormula = false;
									break;
								case "containsText":
									inFormula = false;
									break;
								case "notContainsText":
									inFormula = false;
									break;
								case "beginsWith":
									inFormula = false;
									break;
								case "endsWith":
									inFormula = false;
									break;
								case "containsBlanks":
									inFormula = false;
									break;
								case "notContainsBlanks":
									inFormula = false;
									break;
								case "containsErrors":
									inFormula = false;
									break;
								case "notContainsErrors":
									inFormula = false;
									break;
								case "timePeriod":
									inFormula = false;
									break;
								case "aboveAverage":
									inFormula = false;
									break;
								default:
									reader.ReportInvalid();
									break;
							}
							break;
						case "dxfId":
							// Resolves the index to a differential format and adds a reference to
							// it, so the rule holds a counted reference to the shared format.
							this.rule.differentialFormat = reader.GetContext().StyleSheet.DifferentialFormats.ᜀ(reader.AttributeInt());
							this.rule.differentialFormat.AddRef();
							break;
						case "priority":
							// Priority is not stored. The order in which rules are read is what
							// remains.
							reader.IgnoreAttribute();
							break;
						case "stopIfTrue":
							// Rules here stop at the first that holds, so stopIfTrue is not kept.
							reader.IgnoreAttribute();
							break;
						case "aboveAverage":
							inFormula = false;
							break;
						case "percent":
							inFormula = false;
							break;
						case "bottom":
							inFormula = false;
							break;
						case "operator":
							// Comparison operators map onto FormatConditionOperator. The
							// text-match operators only clear inFormula.
							switch (s = reader.ReportInvalidValue())
							{
								case "lessThan":
									this.rule.conditionOperator = SpreadsheetGear.FormatConditionOperator.Less;
									break;
								case "lessThanOrEqual":
									this.rule.conditionOperator = SpreadsheetGear.FormatConditionOperator.LessEqual;
									break;
								case "equal":
									this.rule.conditionOperator = SpreadsheetGear.FormatConditionOperator.Equal;
									break;
								case "notEqual":
									this.rule.conditionOperator = SpreadsheetGear.FormatConditionOperator.NotEqual;
									break;
								case "greaterThanOrEqual":
									this.rule.conditionOperator = SpreadsheetGear.FormatConditionOperator.GreaterEqual;
									break;
								case "greaterThan":
									this.rule.conditionOperator = SpreadsheetGear.FormatConditionOperator.Greater;
									break;
								case "between":
									this.rule.conditionOperator = SpreadsheetGear.FormatConditionOperator.Between;
									break;
								case "notBetween":
									this.rule.conditionOperator = SpreadsheetGear.FormatConditionOperator.NotBetween;
									break;
								case "containsText":
									inFormula = false;
									break;
								case "notContains":
									inFormula = false;
									break;
								case "beginsWith":
									inFormula = false;
									break;
								case "endsWith":
									inFormula = false;
									break;
								default:
									reader.ReportInvalid();
									break;
							}
							break;
						case "text":
							inFormula = false;
							break;
						case "timePeriod":
							inFormula = false;
							break;
						case "rank":
							inFormula = false;
							break;
						case "stdDev":
							inFormula = false;
							break;
						case "equalAverage":
							inFormula = false;
							break;
						default:
							reader.ReportUnknownAttribute();
							break;
					}
				}

				/// <summary>
				/// While inFormula is false, every child element is skipped whole. Otherwise the
				/// first "formula" goes to formula1 and the second to formula2, both read relative
				/// to rowIndex/columnIndex. A third formula clears inFormula, so all later children
				/// are skipped.
				/// </summary>
				internal void ReadRuleFormula()
				{
					if (!inFormula)
					{
						reader.SkipElement();
						return;
					}
					switch (reader.ElementName())
					{
						case "formula":
							switch (formulaIndex++)
							{
								case 0:
									this.rule.ReadFormula(reader, this.rule.formula1, 1, rowIndex, columnIndex);
									break;
								case 1:
									this.rule.ReadFormula(reader, this.rule.formula2, 2, rowIndex, columnIndex);
									break;
								case 2:
									inFormula = false;
									reader.SkipElement();
									break;
								default:
									reader.ReportInvalid();
									break;
							}
							break;
						case "colorScale":
							// Colour-scale, data-bar and icon-set bodies are skipped, and
							// inFormula is cleared so that no formula after them is read into this
							// rule.
							inFormula = false;
							reader.SkipElement();
							break;
						case "dataBar":
							inFormula = false;
							reader.SkipElement();
							break;
						case "iconSet":
							inFormula = false;
							reader.SkipElement();
							break;
						case "extLst":
							reader.SkipElement();
							break;
						default:
							reader.ReportUnknownElement();
							break;
					}
				}
			}

			internal enum ConditionalFormatKind
			{
				Kind0,
				Kind1,
				Kind2,
				Kind3,
				Kind4,
				Kind5,
				Kind6,
				Kind7
			}

			internal enum ConditionalFormatFlag
			{
				Flag0,
				Flag1,
				Flag2,
				Flag3,
				Flag4,
				Flag5,
				Flag6,
				Flag7
			}
		}
	}

	internal partial class ColumnLinks
	{
		/// <summary>
		/// Number of ranges per validation block in the binary form. WriteBinary rounds each
		/// validation's range count up to whole blocks of this size.
		/// </summary>
		const int BlockSize = 512;
		/// <summary>
		/// Marks that no drop-down shape is linked. Elsewhere the same value appears as the literal
		/// -1.
		/// </summary>
		const int NoObjectId = -1;

		ValidationFlags flags;
		int windowX;
		int windowY;
		int objectId;
		DrawingContainer.ShapeImpl popupShape;
		int count;
		DataValidation[] validations;

		Worksheet2 owner;

		/// <summary>
		/// A new set starts with only the AllowBlank flag, no drop-down shape and no validations.
		/// The array is allocated on the first Add2.
		/// </summary>
		internal ColumnLinks(Worksheet2 owner)
		{
			this.owner = owner;
			flags = ValidationFlags.AllowBlank;
			objectId = NoObjectId;
		}

		internal void ResetAll()
		{
			for (int i = 0; i < count; i++)
				validations[i].ResetUsage();
		}

		/// <summary>
		/// Grows the array by about 70 percent with a minimum of 3: 0 grows to 3, 3 to 5, 5 to 8,
		/// 10 to 17. Existing entries are copied in order before the new one is appended.
		/// </summary>
		internal void Add2(DataValidation validation)
		{
			if (validations == null || count == validations.Length)
			{
				var grown = new DataValidation[Math.Max(3, count * 17 / 10)];
				if (validations != null)
					ArrayCopy.Copy(validations, grown, count);
				validations = grown;
			}
			validations[count++] = validation;
		}

		/// <summary>
		/// Links a loaded shape as the drop-down only when its ObjID matches the stored objectId
		/// and no shape is linked yet. It returns false for any later match.
		/// </summary>
		internal bool TryAttachShape(DrawingContainer.ShapeImpl shape)
		{
			if (objectId == shape.ObjID && popupShape == null)
			{
				popupShape = shape;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Removes the box from every validation. Any validation left with no cells is removed, and
		/// i is stepped back because RemoveAt moves the next entry into slot i.
		/// </summary>
		internal void ApplyCellShift(int firstRow, int firstColumn, int lastRow, int lastColumn)
		{
			for (int i = 0; i < count; i++)
			{
				DataValidation validation = validations[i];
				validation.OffsetArea(firstRow, firstColumn, lastRow, lastColumn);
				if (validation.HasCells())
					continue;
				this.RemoveAt(i);
				i--;
			}
		}

		internal void ApplyArea(AreaSet2 areas)
		{
			for (int i = 0; i < count; i++)
			{
				DataValidation validation = validations[i];
				validation.SetArea(areas);
				if (validation.HasCells())
					continue;
				this.RemoveAt(i);
				i--;
			}
		}

		/// <summary>
		/// Clears formulas from the last entry down and leaves count at 0. The array slots
		/// themselves are not nulled.
		/// </summary>
		internal void ReleaseAll(Worksheet2 sheet)
		{
			while (count != 0)
				validations[--count].ClearFormulas();
		}

		/// <summary>
		/// Replaces this set with copies of the source's header fields and validations. A visitor
		/// spanning the whole sheet, rows 0 to 1048575 and columns 0 to 16383, rebinds each copied
		/// validation from the source owner to this owner.
		/// </summary>
		internal void CopyFrom(ColumnLinks source)
		{
			flags = source.flags;
			windowX = source.windowX;
			windowY = source.windowY;
			objectId = source.objectId;
			validations = new DataValidation[source.count];
			if (source.count != 0)
			{
				Range2 range = new Range2(0, 0, 1048575, 16383);
				BondFunctions.RangeShiftVisitor visitor = new BondFunctions.RangeShiftVisitor(source.owner, owner, false, range, range, true, false);
				for (int i = 0; i < source.count; i++)
				{
					validations[i] = new DataValidation(owner);
					validations[i].CopyFrom(visitor, source.validations[i], true);
					count = count + 1;
				}
			}
		}

		/// <summary>
		/// Copies each source validation that meets the source rectangle and moves its ranges onto
		/// the target rectangle. Within the same set, the original is moved in place. Across sets,
		/// a visitor-built copy is appended here. n is read once, so entries appended during the
		/// loop are not revisited.
		/// </summary>
		internal void CopyRange(BondFunctions.RangeShiftVisitor visitor, ColumnLinks source, int sourceFirstRow, int sourceFirstColumn, int sourceLastRow, int sourceLastColumn, int targetFirstRow, int targetFirstColumn, int targetLastRow, int targetLastColumn)
		{
			int n = source.count;
			if (n != 0)
			{
				if (visitor == null)
				{
					// The visitor is built only when a caller passes none and the source has
					// validations. It maps the source rectangle onto the target rectangle.
					visitor = new BondFunctions.RangeShiftVisitor(source.owner, owner, false, new Range2(sourceFirstRow, sourceFirstColumn, sourceLastRow, sourceLastColumn), new Range2(targetFirstRow, targetFirstColumn, targetLastRow, targetLastColumn), false, false);
				}
				for (int i = 0; i < n; i++)
				{
					DataValidation original = source.validations[i];
					if (original.IntersectsRange(sourceFirstRow, sourceFirstColumn, sourceLastRow, sourceLastColumn))
					{
						DataValidation validation = original;
						if (source != this)
						{
							validation = new DataValidation(owner);
							validation.CopyFrom(visitor, original, false);
							this.Add2(validation);
						}
						validation.MoveRanges(original, sourceFirstRow, sourceFirstColumn, sourceLastRow, sourceLastColumn, targetFirstRow, targetFirstColumn, targetLastRow, targetLastColumn);
					}
				}
			}
		}

		/// <summary>
		/// Clears the entry's formulas, shifts the later entries down by one, and nulls the freed
		/// last slot. Order is kept. Callers looping forward must recheck the same index.
		/// </summary>
		internal void RemoveAt(int index)
		{
			validations[index].ClearFormulas();
			if (index + 1 < count)
				ArrayCopy.Copy(validations, index + 1, validations, index, (count - (index + 1)));
			validations[--count] = null;
		}

		/// <summary>
		/// Same removal pattern as the other shift methods, using AddRanges with the row and column
		/// shift.
		/// </summary>
		internal void ApplyCellShift(int startRow, int startColumn, int endRow, int endColumn, int rowShift, int columnShift)
		{
			for (int i = 0; i < count; i++)
			{
				DataValidation validation = validations[i];
				validation.AddRanges(startRow, startColumn, endRow, endColumn, rowShift, columnShift);
				if (validation.HasCells())
					continue;
				this.RemoveAt(i);
				i--;
			}
		}

		internal void ApplyFormulaUpdate(BondFunctions.NodeVisitor visitor)
		{
			// removed is shared by reference across all validations, so ApplyToCells can
			// accumulate into one set during the pass.
			AreaSet2 removed = null;
			for (int i = 0; i < count; i++)
			{
				DataValidation validation = validations[i];
				validation.ApplyToCells(visitor, ref removed);
				if (validation.HasCells())
					continue;
				this.RemoveAt(i);
				i--;
			}
		}

		/// <summary>
		/// Returns the first validation for which ContainsCell(range) holds, with coversAll taken
		/// from that validation's Intersects(range). When none match, it returns null and coversAll
		/// stays true.
		/// </summary>
		internal DataValidation FindValidation(RangeImpl range, out bool coversAll)
		{
			coversAll = true;
			for (int i = 0; i < count; i++)
			{
				DataValidation validation = validations[i];
				if (validation.ContainsCell(range))
				{
					coversAll = validation.Intersects(range);
					return validation;
				}
			}
			return null;
		}

		internal void ApplyCellShift2(int startRow, int startColumn, int endRow, int endColumn, int rowShift, int columnShift)
		{
			for (int i = 0; i < count; i++)
			{
				DataValidation validation = validations[i];
				validation.RemoveRanges(startRow, startColumn, endRow, endColumn, rowShift, columnShift);
				if (validation.HasCells())
					continue;
				this.RemoveAt(i);
				i--;
			}
		}

		internal bool ContainsCell(int firstRow, int firstColumn, int lastRow, int lastColumn)
		{
			for (int i = 0; i < count; i++)
			{
				if (validations[i].IntersectsRange(firstRow, firstColumn, lastRow, lastColumn))
					return true;
			}
			return false;
		}

		/// <summary>
		/// Starts true and turns false for any validation that ContainsCell(range) but whose area
		/// does not contain the whole range. With no validations, the result is true.
		/// </summary>
		internal bool CoversAllCells(RangeImpl range)
		{
			bool coversAll = true;
			for (int i = 0; i < count; i++)
			{
				DataValidation validation = validations[i];
				if (validation.ContainsCell(range) && !validation.Area().Contains(range))
					coversAll = false;
			}
			return coversAll;
		}

		internal void ApplyRange(DataValidation validation, RangeImpl range)
		{
			FindOrAdd(validation).SetArea(range);
		}

		/// <summary>
		/// Adds a single-column strip of rowCount rows. Row 4 with rowCount 3 covers rows 4 to 6 in
		/// that column.
		/// </summary>
		internal void ApplyFill(DataValidation validation, int row, int column, int rowCount)
		{
			FindOrAdd(validation).SetArea(row, column, row + rowCount - 1, column);
		}

		/// <summary>
		/// Returns the stored validation that has the same rule if one exists. In that case the
		/// passed validation's formulas are cleared, so the caller must use the returned object and
		/// not the argument. Otherwise the argument is appended and returned.
		/// </summary>
		internal DataValidation FindOrAdd(DataValidation validation)
		{
			for (int i = 0; ; ++i)
			{
				if (i == count)
				{
					this.Add2(validation);
					break;
				}
				DataValidation existing = validations[i];
				if (existing.SameRuleAs(validation))
				{
					validation.ClearFormulas();
					validation = existing;
					break;
				}
			}
			return validation;
		}

		/// <summary>
		/// Reads the header laid out by WriteBinary: flags, window x and y, object id, and a block
		/// count that is read and discarded. The validations array is dropped. All of this is gated
		/// on the build-info check.
		/// </summary>
		internal void ReadHeader(RecordWriter reader)
		{
			if (reader.GetBuildInfo().IsAllowed())
			{
				flags = (ValidationFlags)reader.ReadUInt16();
				windowX = reader.ReadInt32();
				windowY = reader.ReadInt32();
				objectId = reader.ReadInt32();
				reader.ReadInt32();
				validations = null;
			}
		}

		internal void ReadFromXml(IAnchorValue reader, bool strict)
		{
			DataValidationsReader validationsReader = new DataValidationsReader();
			validationsReader.Owner = this;
			validationsReader.Reader = reader;
			validationsReader.IsStrict = strict;
			// When the workbook allows it, attribute and element handlers are installed on the
			// reader, and a count below 1 at that point is reported as invalid. Otherwise the
			// whole element is skipped.
			if (owner.Workbook.IsAllowed())
			{
				validationsReader.Reader.SetAttributeHandler(new ActionHandler(validationsReader.ReadAttributes));
				validationsReader.Reader.SetElementHandler(new ActionHandler(validationsReader.ReadElement));
				if (count < 1)
				{
					validationsReader.Reader.ReportInvalid();
					return;
				}
			}
			else
			{
				validationsReader.Reader.SkipElement();
			}
		}

		/// <summary>
		/// Writes nothing when there are no validations. The window position is written only when
		/// at least one of its two values is non-zero.
		/// </summary>
		internal void WriteXml(PartWriter writer)
		{
			int n = count;
			if (n == 0)
				return;

			writer.StartElement("dataValidations");
			if ((windowX | windowY) != 0)
			{
				writer.WriteIntAttribute("xWindow", windowX);
				writer.WriteIntAttribute("yWindow", windowY);
			}
			writer.WriteIntAttribute("count", n);
			for (int i = 0; i < n; i++)
				validations[i].WriteTo(writer);
			writer.EndElement();
		}

		internal void ReadItem(RecordWriter reader)
		{
			if (!reader.GetBuildInfo().IsAllowed())
				return;
			var validation = new DataValidation(owner);
			validation.ReadFrom(reader);
			this.Add2(validation);
		}

		/// <summary>
		/// For each incoming validation, first removes its area from every validation here, which
		/// can drop ones left empty. Then it merges into a validation with the same rule and copies
		/// the incoming area into it, or appends the incoming one. NotifyChanged runs on the result
		/// either way.
		/// </summary>
		internal void MoveValidations(List<DataValidation> list)
		{
			int cnt = list.Count;
			for (int i = 0; i < cnt; i++)
			{
				DataValidation validation = list[i];
				this.ApplyArea(validation.Area());
				DataValidation target = this.FindOrAdd(validation);
				if (target != validation)
					target.CopyArea(validation);
				target.NotifyChanged();
			}
		}

		internal void CollectMatches(RangeImpl range, ref List<DataValidation> matches)
		{
			for (int i = 0; i < count; i++)
				validations[i].CollectIntersecting(range, ref matches);
		}

		/// <summary>
		/// Shows the drop-down for the first validation that holds the active cell, is a List, and
		/// has ShowError2 true. Otherwise it hides the shape, or deletes it when delete is true. A
		/// stored id whose shape cannot be found is cleared, together with the window position.
		/// </summary>
		internal void UpdateDropDown(bool delete)
		{
			if (count != 0)
			{
				RangeCache window = owner.CellGrid;
				var box = window.ActiveCell;
				int row = box.Row;
				int column = box.Column;
				for (int i = 0; i < count; i++)
				{
					DataValidation validation = validations[i];
					if (!validation.ContainsCell(row, column))
						continue;
					if (validation.ValidationType() != SpreadsheetGear.ValidationType.List)
						continue;
					if (!validation.ShowError2())
						continue;
					this.EnsurePopupShape();
					// The button is 15 by 19 points. Its top is the row's bottom minus 19, but
					// never above the row top plus 1. A row at 100 points that is 15 high gives
					// max(101, 96) = 101. One that is 30 high gives 111.
					double h = 19;
					popupShape.Height = h;
					double d = owner.GetRowHeightPoints(row);
					double p = window.RowToPoints(row);
					popupShape.Top = Math.Max(p + 1, p + (d - h));
					double w = 15;
					popupShape.Width = w;
					// The left edge is placed 1 point past the right edge of the cell's column.
					popupShape.Left = window.ColumnToPoints(column + 1) + 1;
					DrawingObject drawing = popupShape.Obj;
					if (drawing != null)
					{
						bool hasBlankItems;
						drawing.ItemList(validation.GetListItems(row, column, out hasBlankItems));
						drawing.ItemFormats(validation.ListItemSources);
						CalcEngine workbookSet = owner.get_WorkbookSet2();
						// Links the shape to the active cell's own address, formatted in the
						// workbook set's current reference style.
						drawing.ApplyFormula(((IWorkbookSet)workbookSet).GetAddress(row, column, row, column, 0, 0, true, true, true, true, false, workbookSet.GetReferenceStyle()), false);
						popupShape.Select2(DrawingContainer.ShapeAction.Value7);
					}
					popupShape.PoppedUp = DrawingContainer.ShapeImpl.ChangeKind.Shown;
					return;
				}
			}

			if (objectId != -1)
			{
				if (popupShape == null)
					popupShape = owner.GetShapes().FindShape(objectId);
				if (popupShape != null)
				{
					if (delete)
					{
						popupShape.Delete();
						popupShape = null;
					}
					else
					{
						popupShape.Visible = false;
						popupShape.PoppedUp = DrawingContainer.ShapeImpl.ChangeKind.Hidden;
					}
				}
				if (popupShape == null)
				{
					objectId = -1;
					windowX = windowY = 0;
				}
			}
		}

		/// <summary>
		/// Returns the cached shape, or looks it up by objectId. A stale id clears objectId and the
		/// window position so later calls do not search again.
		/// </summary>
		internal DrawingContainer.ShapeImpl GetPopupShape()
		{
			if (popupShape != null)
				return popupShape;
			if (objectId == -1)
				return null;
			popupShape = owner.GetShapes().FindShape(objectId);
			if (popupShape != null)
				return popupShape;
			objectId = -1;
			windowX = windowY = 0;
			return null;
		}

		internal bool IsPopupShape(SpreadsheetGear.Shapes.IShape shape)
		{
			return shape == popupShape;
		}

		/// <summary>
		/// Reuses an existing drop-down if there is one. Otherwise it adds a new drop-down shape
		/// and records its ObjID, so saves and later lookups find it.
		/// </summary>
		private DrawingContainer.ShapeImpl EnsurePopupShape()
		{
			this.GetPopupShape();
			if (popupShape != null)
				return popupShape;
			popupShape = owner.GetShapes().AddDropDownShape();
			objectId = popupShape.ObjID;
			return popupShape;
		}

		/// <summary>
		/// For each area of the range, it checks validations in order. An overlapping one that does
		/// not intersect must contain the area, and the scan goes on. The first overlapping one
		/// that intersects decides the area through owner.CanVisit. An area no validation overlaps
		/// passes.
		/// </summary>
		internal bool ContainsAll(RangeImpl range)
		{
			int n = range.AreaCount2();
			for (int i = 0; i < n; i++)
			{
				Range2 area = range.GetArea2(i);
				for (int j = 0; j < count; j++)
				{
					DataValidation validation = validations[j];
					if (validation.Overlaps(area))
					{
						if (!validation.Intersects(area))
						{
							if (!validation.ContainsRange(area))
								return false;
							continue;
						}
						if (owner.CanVisit(area, validation))
							break;
						return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Writes one header record, then one record per validation. The block count rounds each
		/// validation up separately: 1300 ranges give (1300 + 511) / 512 = 3 blocks, and one range
		/// gives 1.
		/// </summary>
		internal void WriteBinary(RecordWriter writer)
		{
			if (count == 0)
				return;
			int blocks = 0;
			for (int i = 0; i < count; i++)
				blocks += (validations[i].GetRangeCount() + BlockSize - 1) / BlockSize;
			writer.BeginRecord(RecordWriterMode.DataValidations);
			writer.WriteShort((ushort)flags);
			writer.WriteInt32(windowX);
			writer.WriteInt32(windowY);
			writer.WriteInt32(objectId);
			writer.WriteInt32(blocks);
			writer.EndRecord();
			for (int i = 0; i < count; i++)
			{
				validations[i].WriteRecord(writer);
			}
		}

		internal partial class DataValidation
		{
			/// <summary>
			/// Cache fields for the list items. ResetUsage zeroes CachedVersion, the only one it
			/// touches.
			/// </summary>
			internal int CachedRow;
			internal int CachedColumn;
			internal int CachedVersion;
			internal bool ListHasBlankItems;
			internal string[] ListItems;
			internal BondFunctions.NumericResult[] ListItemSources;
			uint Flags;
			string PromptTitle;
			string ErrorTitle3;
			string PromptMessage;
			string ErrorMessage2;
			BondFunctions.FormulaHolder formula1;
			BondFunctions.FormulaHolder formula2;
			AreaSet2 Ranges;
			Worksheet2 Owner;
			BondFunctions.NumericResult ListSource;

			internal DataValidation(Worksheet2 owner)
			{
				Owner = owner;
				// AreaSet2 takes columns before rows, here and in every area call below, so the
				// limits are 16383 columns and 1048575 rows.
				Ranges = new AreaSet2(16383, 1048575);
				ErrorMessage2 = ErrorTitle3 = PromptMessage = PromptTitle = "";
				formula1 = new BondFunctions.FormulaHolder();
				formula2 = new BondFunctions.FormulaHolder();
			}

			/// <summary>
			/// Builds a validation from parts. Flags start at 786688 = 524288 + 262144 + 256, so
			/// ShowInputMessage, ShowDropdown and IgnoreBlanks begin set. Type, alert style and
			/// operator are then written into their own bit fields.
			/// </summary>
			internal DataValidation(Worksheet2 owner, SpreadsheetGear.ValidationType validationType, SpreadsheetGear.ValidationAlertStyle alertStyle, SpreadsheetGear.ValidationOperator validationOperator, BondFunctions.Expression expression1, BondFunctions.Expression expression2)
				: this(owner)
			{
				Flags = 786688;
				this.ValidationType(validationType);
				this.AlertStyle2(alertStyle);
				this.Operator3(validationOperator);
				CalculationEngine engine = owner.Ranges();
				formula1.Assign(engine, expression1);
				formula2.Assign(engine, expression2);
				this.UpdateDropdownFlag();
			}

			/// <summary>
			/// Alert style occupies bits 4 to 6. The setter masks out value 112 before ORing in
			/// value &lt;&lt; 4.
			/// </summary>
			[SpecialName]
			internal SpreadsheetGear.ValidationAlertStyle AlertStyle3()
			{
				return (SpreadsheetGear.ValidationAlertStyle)((Flags >> 4) & 7);
			}

			[SpecialName]
			internal void AlertStyle2(SpreadsheetGear.ValidationAlertStyle value)
			{
				Flags = ((Flags & 4294967183) | (uint)((int)value << 4));
			}

			/// <summary>
			/// Reads an inverted bit: ShowError2 is true while bit 512 is clear. The setter sets
			/// the bit for false and clears it for true, then notifies list users.
			/// </summary>
			[SpecialName]
			internal bool ShowError2()
			{
				return (Flags & 512) == 0;
			}

			[SpecialName]
			internal void ShowError3(bool value)
			{
				if (!value)
					Flags |= 512;
				else
					Flags &= 4294966783;
				this.NotifyChanged();
			}

			[SpecialName]
			internal string PromptText()
			{
				return ErrorMessage2;
			}

			/// <summary>
			/// Setter stores the value after passing it through MetricsProvider.Sanitize, as do the
			/// other three text setters.
			/// </summary>
			[SpecialName]
			internal void PromptText(string value)
			{
				ErrorMessage2 = MetricsProvider.Sanitize(value);
			}

			[SpecialName]
			internal string PromptTitle2()
			{
				return ErrorTitle3;
			}

			[SpecialName]
			internal void PromptTitle2(string value)
			{
				ErrorTitle3 = MetricsProvider.Sanitize(value);
			}

			internal string Formula1Text(int row, int column)
			{
				return this.FormatFormula(Owner.GetCodeMap(), formula1.GetExpression(), row, column, false);
			}

			internal string Formula2Text(int row, int column)
			{
				return this.FormatFormula(Owner.GetCodeMap(), formula2.GetExpression(), row, column, false);
			}

			[SpecialName]
			internal bool IgnoreBlanks()
			{
				return (Flags & 256) != 0;
			}

			[SpecialName]
			internal void IgnoreBlanks(bool value)
			{
				if (value)
					Flags |= 256;
				else
					Flags &= 4294967039;
			}

			[SpecialName]
			internal string ErrorText()
			{
				return PromptMessage;
			}

			[SpecialName]
			internal void ErrorText(string value)
			{
				PromptMessage = MetricsProvider.Sanitize(value);
			}

			[SpecialName]
			internal string ErrorTitle2()
			{
				return PromptTitle;
			}

			[SpecialName]
			internal void ErrorTitle2(string value)
			{
				PromptTitle = MetricsProvider.Sanitize(value);
			}

			/// <summary>
			/// Operator occupies bits 20 to 23. The setter clears exactly those four bits before
			/// ORing in value &lt;&lt; 20.
			/// </summary>
			[SpecialName]
			internal SpreadsheetGear.ValidationOperator Operator2()
			{
				return (SpreadsheetGear.ValidationOperator)((Flags >> 20) & 15);
			}

			[SpecialName]
			internal void Operator3(SpreadsheetGear.ValidationOperator value)
			{
				Flags = ((Flags & 4279238655) | (uint)((int)value << 20));
			}

			[SpecialName]
			internal AreaSet2 Area()
			{
				return Ranges;
			}

			[SpecialName]
			internal bool ShowInputMessage2()
			{
				return (Flags & 524288) != 0;
			}

			[SpecialName]
			internal void ShowInputMessage3(bool value)
			{
				if (value)
					Flags |= 524288;
				else
					Flags &= 4294443007;
			}

			[SpecialName]
			internal bool ShowDropdown()
			{
				return (Flags & 262144) != 0;
			}

			[SpecialName]
			internal void ShowDropdown(bool value)
			{
				if (value)
					Flags |= 262144;
				else
					Flags &= 4294705151;
			}

			[SpecialName]
			internal bool EvaluateFormula()
			{
				return (Flags & 128) != 0;
			}

			[SpecialName]
			internal void EvaluateFormula(bool value)
			{
				if (value)
					Flags |= 128;
				else
					Flags &= 4294967167;
			}

			/// <summary>
			/// Type is the low four bits of Flags.
			/// </summary>
			[SpecialName]
			internal SpreadsheetGear.ValidationType ValidationType()
			{
				return (SpreadsheetGear.ValidationType)(Flags & 15);
			}

			/// <summary>
			/// Notifies before and after the change, because NotifyChanged only acts while the type
			/// is List. This way, changes both to and from List invalidate the owner's cached
			/// lists.
			/// </summary>
			[SpecialName]
			internal void ValidationType(SpreadsheetGear.ValidationType value)
			{
				this.NotifyChanged();
				this.SetValidationType(value);
				this.NotifyChanged();
			}

			/// <summary>
			/// Writes the type bits without notifying, for callers that handle invalidation
			/// themselves.
			/// </summary>
			internal void SetValidationType(SpreadsheetGear.ValidationType value)
			{
				Flags = ((Flags & 4294967280) | (uint)value);
			}

			[SpecialName]
			internal bool HasCells()
			{
				return !Ranges.IsEmpty();
			}

			internal void ResetUsage()
			{
				CachedVersion = 0;
			}

			internal void SetArea(int firstRow, int firstColumn, int lastRow, int lastColumn)
			{
				Ranges.AddArea(firstColumn, firstRow, lastColumn, lastRow);
				this.NotifyChanged();
			}

			internal void SetArea(RangeImpl range)
			{
				Ranges.AddRange(range);
				this.NotifyChanged();
			}

			internal void CopyArea(DataValidation other)
			{
				Ranges.AddAreas(other.Ranges);
				this.NotifyChanged();
			}

			/// <summary>
			/// The EvaluateFormula bit (128) is set only for a List validation whose formula1 is an
			/// ArrayFormula. Any other combination clears it.
			/// </summary>
			internal void UpdateDropdownFlag()
			{
				this.EvaluateFormula(this.ValidationType() == SpreadsheetGear.ValidationType.List && formula1.GetExpression() is BondFunctions.ArrayFormula);
			}

			internal void NotifyChanged()
			{
				if (this.ValidationType() == SpreadsheetGear.ValidationType.List)
					Owner.InvalidateValidationLists();
			}

			/// <summary>
			/// Despite its name, this removes the box from the area and then notifies list users.
			/// </summary>
			internal void OffsetArea(int firstRow, int firstColumn, int lastRow, int lastColumn)
			{
				Ranges.RemoveBox(firstColumn, firstRow, lastColumn, lastRow);
				this.NotifyChanged();
			}

			internal void SetArea(AreaSet2 areas)
			{
				Ranges.RemoveAreas(areas);
				this.NotifyChanged();
			}

			internal bool Intersects(RangeImpl range)
			{
				return Ranges.Intersects(range);
			}

			internal bool Intersects(Range2 range)
			{
				return Ranges.Intersects(range);
			}

			internal bool ContainsCell(int row, int column)
			{
				return Ranges.Contains(column, row);
			}

			/// <summary>
			/// Whether any cell of area has this validation.
			/// </summary>
			internal bool Overlaps(Range2 area)
			{
				// AreaSet2 takes column, row, column, row, so the area's corners are passed in
				// that order.
				return Ranges.Intersects(area.FirstColumn(), area.FirstRow(), area.LastColumn(), area.LastRow());
			}
		}
	}
}
