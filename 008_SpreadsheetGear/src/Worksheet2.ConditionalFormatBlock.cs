using System;
using System.Collections.Generic;
using SpreadsheetGear;

internal partial class Worksheet2
{
	internal partial class RowLinks
	{
		/// <summary>
		/// One rule of a conditional format: its condition, its one or two formulas (relative
		/// references count from the top-left cell of the set's first area) and its differential
		/// format. The obfuscated members are the accessors FormatCondition uses: the format's font,
		/// fill and border parts, each with a "defined" twin.
		/// </summary>
		internal partial class ConditionalFormatBlock
		{
			private static readonly string[] operatorNames = { "", "between", "notBetween", "equal", "notEqual", "greaterThan", "lessThan", "greaterThanOrEqual", "lessThanOrEqual" };

			private ChartSeriesRef parent;
			internal FormatConditionType conditionType;
			internal FormatConditionOperator conditionOperator;
			internal BondFunctions.FormulaHolder formula1 = new BondFunctions.FormulaHolder();
			internal BondFunctions.FormulaHolder formula2 = new BondFunctions.FormulaHolder();
			internal DifferentialFormat differentialFormat;

			internal ConditionalFormatBlock(ChartSeriesRef parent)
			{
				this.parent = parent;
				conditionType = FormatConditionType.CellValue;
				conditionOperator = FormatConditionOperator.Between;
			}

			private Worksheet2 Owner
			{
				get { return parent.Owner(); }
			}

			internal DifferentialFormat Format()
			{
				if (differentialFormat == null)
				{
					differentialFormat = new DifferentialFormat();
					differentialFormat.AddRef();
				}
				return differentialFormat;
			}

			internal ChartSeriesRef ᜃ()
			{
				return parent;
			}

			internal FormatConditionType ᜅ()
			{
				return conditionType;
			}

			internal FormatConditionOperator ᜂ()
			{
				return conditionOperator;
			}

			/// <summary>
			/// The first formula as the cell at row, column sees it, with its '='.
			/// </summary>
			internal string ᜁ(int row, int column)
			{
				return FormatFormula(formula1.GetExpression(), row, column, false);
			}

			internal string ᜂ(int row, int column)
			{
				return FormatFormula(formula2.GetExpression(), row, column, false);
			}

			/// <summary>
			/// True when the rule already has this condition; formulas compare as objects.
			/// </summary>
			internal bool ᜀ(FormatConditionType type, FormatConditionOperator op, BondFunctions.Expression first, BondFunctions.Expression second)
			{
				return conditionType == type && (type != FormatConditionType.CellValue || conditionOperator == op) && (object)formula1.GetExpression() == (object)first && (object)formula2.GetExpression() == (object)second;
			}

			internal void ᜁ(FormatConditionType type, FormatConditionOperator op, BondFunctions.Expression first, BondFunctions.Expression second)
			{
				CalculationEngine engine = Owner.Ranges();
				conditionType = type;
				conditionOperator = type == FormatConditionType.CellValue ? op : FormatConditionOperator.None;
				formula1.SetExpression(engine, first);
				formula2.SetExpression(engine, second);
				parent.MarkDirty();
			}

			/// <summary>
			/// Before the rule is changed in place: a format other rules share is copied first.
			/// </summary>
			internal void dlz()
			{
				DifferentialFormat format = Format();
				if (format.IsShared())
				{
					differentialFormat = format.Copy();
					differentialFormat.AddRef();
					format.Release();
				}
			}

			/// <summary>
			/// After the rule changed.
			/// </summary>
			internal void dma()
			{
				parent.MarkDirty();
			}

			internal void Release()
			{
				CalculationEngine engine = Owner.Ranges();
				formula1.SetExpression(engine, null);
				formula2.SetExpression(engine, null);
				if (differentialFormat != null)
				{
					differentialFormat.Release();
					differentialFormat = null;
				}
			}

			/// <summary>
			/// A copy of this rule for another set. The copy shares the format when share is set;
			/// with a visitor, its formulas are moved as the visitor says.
			/// </summary>
			internal ConditionalFormatBlock CopyFor(ChartSeriesRef set, bool share, BondFunctions.RangeShiftVisitor visitor)
			{
				ConditionalFormatBlock copy = new ConditionalFormatBlock(set);
				copy.conditionType = conditionType;
				copy.conditionOperator = conditionOperator;
				CalculationEngine engine = set.Owner().Ranges();
				copy.formula1.SetExpression(engine, Moved(formula1.GetExpression(), visitor));
				copy.formula2.SetExpression(engine, Moved(formula2.GetExpression(), visitor));
				copy.differentialFormat = share ? Format() : Format().Copy();
				copy.differentialFormat.AddRef();
				return copy;
			}

			private static BondFunctions.Expression Moved(BondFunctions.Expression expression, BondFunctions.RangeShiftVisitor visitor)
			{
				if (expression == null || visitor == null)
					return expression;
				expression = visitor.Rebase(expression, 0, 0, 0, 0, ItemState.Option1, null, false);
				visitor.GetSourceSheet().EndSession();
				return expression;
			}

			internal void Accept(BondFunctions.NodeVisitor visitor)
			{
				CalculationEngine engine = Owner.Ranges();
				BondFunctions.Expression expression = formula1.GetExpression();
				if (expression != null)
					formula1.SetExpression(engine, visitor.RewriteAfterMove(Owner, 0, 0, 1, false, ItemState.Option1, expression));
				expression = formula2.GetExpression();
				if (expression != null)
					formula2.SetExpression(engine, visitor.RewriteAfterMove(Owner, 0, 0, 1, false, ItemState.Option1, expression));
			}

			#region format parts
			internal bool ᜡ() { return Format().Bold(); }
			internal bool ᜢ() { return Format().IsDefined(DifferentialFormat.Parts.Bold); }
			internal void ᜀ(bool value) { Format().SetBold(value); }
			internal bool ᜣ() { return Format().Italic(); }
			internal bool ᜤ() { return Format().IsDefined(DifferentialFormat.Parts.Italic); }
			internal void ᜁ(bool value) { Format().SetItalic(value); }
			internal bool ᜥ() { return Format().Strikeout(); }
			internal bool ᜦ() { return Format().IsDefined(DifferentialFormat.Parts.Strikeout); }
			internal void ᜂ(bool value) { Format().SetStrikeout(value); }
			internal UnderlineStyle ᜧ() { return Format().Underline(); }
			internal bool ᜨ() { return Format().IsDefined(DifferentialFormat.Parts.Underline); }
			internal void ᜀ(UnderlineStyle value) { Format().SetUnderline(value); }
			internal ColorValue dls() { return Format().FontColor(); }
			internal bool dlt() { return Format().IsDefined(DifferentialFormat.Parts.FontColor); }
			internal void ᜀ(ColorValue value) { Format().SetFontColor(value); }

			internal Pattern ᜩ() { return Format().Pattern(); }
			internal bool ᜪ() { return Format().IsDefined(DifferentialFormat.Parts.Pattern); }
			internal void ᜀ(Pattern value) { Format().SetPattern(value); }
			internal ColorValue ᜮ() { return Format().FillColor(); }
			internal bool ᜰ() { return Format().IsDefined(DifferentialFormat.Parts.FillColor); }
			internal void ᜂ(ColorValue value) { Format().SetFillColor(value); }
			internal int ᜯ() { return DifferentialFormat.PaletteEntry(Format().FillColor(), Owner.Book, false); }
			internal void ᜆ(int paletteEntry) { Format().SetFillColor(ColorValue.FromIndex(paletteEntry)); }
			internal ColorValue ᜫ() { return Format().PatternColor(); }
			internal bool ᜭ() { return Format().IsDefined(DifferentialFormat.Parts.PatternColor); }
			internal void ᜁ(ColorValue value) { Format().SetPatternColor(value); }
			internal int ᜬ() { return DifferentialFormat.PaletteEntry(Format().PatternColor(), Owner.Book, true); }
			internal void ᜅ(int paletteEntry) { Format().SetPatternColor(ColorValue.FromIndex(paletteEntry)); }

			private int EdgeColor(int slot) { return DifferentialFormat.PaletteEntry(Format().LineColor(slot), Owner.Book, true); }

			internal bool ᜎ() { return Format().IsEdgeDefined(DifferentialFormat.Top); }
			internal int ᜏ() { return EdgeColor(DifferentialFormat.Top); }
			internal BorderLineKind ᜐ() { return Format().LineKind(DifferentialFormat.Top); }
			internal void ᜂ(int paletteEntry) { Format().SetLineColor(DifferentialFormat.Top, ColorValue.FromIndex(paletteEntry)); }
			internal void ᜂ(BorderLineKind kind) { Format().SetLineKind(DifferentialFormat.Top, kind); }
			internal bool ᜇ() { return Format().IsEdgeDefined(DifferentialFormat.Left); }
			internal int ᜉ() { return EdgeColor(DifferentialFormat.Left); }
			internal BorderLineKind ᜊ() { return Format().LineKind(DifferentialFormat.Left); }
			internal void ᜀ(int paletteEntry) { Format().SetLineColor(DifferentialFormat.Left, ColorValue.FromIndex(paletteEntry)); }
			internal void ᜀ(BorderLineKind kind) { Format().SetLineKind(DifferentialFormat.Left, kind); }
			internal bool ᜑ() { return Format().IsEdgeDefined(DifferentialFormat.Bottom); }
			internal int dlq() { return EdgeColor(DifferentialFormat.Bottom); }
			internal BorderLineKind dlr() { return Format().LineKind(DifferentialFormat.Bottom); }
			internal void ᜃ(int paletteEntry) { Format().SetLineColor(DifferentialFormat.Bottom, ColorValue.FromIndex(paletteEntry)); }
			internal void ᜃ(BorderLineKind kind) { Format().SetLineKind(DifferentialFormat.Bottom, kind); }
			internal bool ᜋ() { return Format().IsEdgeDefined(DifferentialFormat.Right); }
			internal int ᜌ() { return EdgeColor(DifferentialFormat.Right); }
			internal BorderLineKind ᜍ() { return Format().LineKind(DifferentialFormat.Right); }
			internal void ᜁ(int paletteEntry) { Format().SetLineColor(DifferentialFormat.Right, ColorValue.FromIndex(paletteEntry)); }
			internal void ᜁ(BorderLineKind kind) { Format().SetLineKind(DifferentialFormat.Right, kind); }
			#endregion

			#region evaluating
			/// <summary>
			/// True when the condition holds at a cell: the formula is true, or the cell's value
			/// compares with the bounds as the operator says (numbers before text before logical
			/// values; text without regard to case). An error never holds.
			/// </summary>
			internal bool IsTrueAt(int row, int column)
			{
				BondFunctions.Expression first = formula1.GetExpression();
				if (first == null)
					return false;
				CalculationEngine engine = Owner.Ranges();
				BondFunctions.NumericResult value = engine.Evaluate(Owner, first, row, column, true);
				if (value.IsError())
					return false;
				if (conditionType == FormatConditionType.Expression)
					return value.ToBoolean(ref engine.Context.Current, false);
				int lower;
				if (!CompareCell(row, column, value, out lower))
					return false;
				switch (conditionOperator)
				{
					case FormatConditionOperator.Equal:
						return lower == 0;
					case FormatConditionOperator.NotEqual:
						return lower != 0;
					case FormatConditionOperator.Greater:
						return lower > 0;
					case FormatConditionOperator.Less:
						return lower < 0;
					case FormatConditionOperator.GreaterEqual:
						return lower >= 0;
					case FormatConditionOperator.LessEqual:
						return lower <= 0;
				}
				BondFunctions.Expression second = formula2.GetExpression();
				int upper = 1;
				if (second != null)
				{
					value = engine.Evaluate(Owner, second, row, column, true);
					if (value.IsError() || !CompareCell(row, column, value, out upper))
						return false;
				}
				bool inside = lower >= 0 && upper <= 0 || lower <= 0 && upper >= 0;
				return conditionOperator == FormatConditionOperator.NotBetween ? !inside : inside;
			}

			/// <summary>
			/// The sign of the cell's value less the bound; false when the cell holds an error.
			/// </summary>
			private bool CompareCell(int row, int column, BondFunctions.NumericResult bound, out int result)
			{
				result = 0;
				SpreadsheetGear.Advanced.Cells.IValue cell = Owner.GetValue(row, column);
				int boundRank = bound.IsBoolean() ? 2 : bound.IsText() ? 1 : 0;
				int cellRank = boundRank;
				double cellNumber = 0.0;
				string cellText = "";
				bool cellLogical = false;
				if (cell != null)
				{
					switch (cell.Type)
					{
						case SpreadsheetGear.Advanced.Cells.ValueType.Number:
							cellRank = 0;
							cellNumber = cell.Number;
							break;
						case SpreadsheetGear.Advanced.Cells.ValueType.Text:
							cellRank = 1;
							cellText = cell.Text;
							break;
						case SpreadsheetGear.Advanced.Cells.ValueType.Logical:
							cellRank = 2;
							cellLogical = cell.Logical;
							break;
						case SpreadsheetGear.Advanced.Cells.ValueType.Error:
							return false;
					}
				}
				if (cellRank != boundRank)
				{
					result = cellRank < boundRank ? -1 : 1;
					return true;
				}
				switch (cellRank)
				{
					case 0:
						double number = bound.IsEmpty() ? 0.0 : bound.GetNumber();
						result = DoubleMath.Compare(ref cellNumber, ref number);
						break;
					case 1:
						result = Math.Sign(string.Compare(cellText, bound.Text.ToString(), StringComparison.CurrentCultureIgnoreCase));
						break;
					default:
						result = (cellLogical ? 1 : 0) - (bound.GetBoolean() ? 1 : 0);
						break;
				}
				return true;
			}
			#endregion

			#region formula text
			private string FormatFormula(BondFunctions.Expression expression, int row, int column, bool forFile)
			{
				if (expression == null)
					return "";
				CalcEngine info = Owner.Workbook;
				info.formulaBuffer.SetLength(0);
				if (!forFile)
					info.formulaBuffer.Append('=');
				ReferenceStyle style = forFile ? ReferenceStyle.A1 : info.GetReferenceStyle();
				info.calcEngine.FormatRangeReference(ref info.calcEngine.Context.Current, Owner, row, column, expression, style, ref info.formulaBuffer);
				return info.formulaBuffer.ToString();
			}

			internal void ReadFormula(IAnchorValue reader, BondFunctions.FormulaHolder target, int formulaIndex, int row, int column)
			{
				string text = reader.ReadElementText();
				BondFunctions.Expression expression = Owner.Comments.ᜀ(conditionType, conditionOperator, text, formulaIndex, row, column, true, reader.FormulaContext());
				if (expression != null)
				{
					CalculationEngine engine = Owner.Ranges();
					target.SetExpression(engine, expression);
					expression.Release(engine);
				}
			}
			#endregion

			#region files
			/// <summary>
			/// A rule that cannot be written: one without a formula.
			/// </summary>
			internal bool IsSkipped()
			{
				return formula1.GetExpression() == null;
			}

			/// <summary>
			/// A rule with a formula of its own must be worked out again whenever the sheet is.
			/// </summary>
			internal bool IsActiveRule()
			{
				return conditionType == FormatConditionType.Expression;
			}

			/// <summary>
			/// A cfRule element: its attributes, then its formulas. False when the rule is of a kind
			/// this model does not hold.
			/// </summary>
			internal bool ReadFrom(IAnchorValue reader, int row, int column)
			{
				RuleReader state = new RuleReader();
				state.reader = reader;
				state.rule = this;
				state.inFormula = true;
				state.rowIndex = row;
				state.columnIndex = column;
				reader.ReadAttributes(new ActionHandler(state.ReadRuleAttribute));
				reader.ReadChildren(new ActionHandler(state.ReadRuleFormula));
				Format();
				return state.inFormula && formula1.GetExpression() != null;
			}

			internal void WriteXml(PartWriter writer, int row, int column, ref int priority)
			{
				writer.StartElement("cfRule");
				writer.WriteStringAttribute("type", conditionType == FormatConditionType.Expression ? "expression" : "cellIs");
				writer.WriteIntAttribute("dxfId", writer.OwnerContext().AddDifferentialFormat(Format()));
				writer.WriteIntAttribute("priority", priority++);
				if (conditionType == FormatConditionType.CellValue && conditionOperator > FormatConditionOperator.None && (int)conditionOperator < operatorNames.Length)
					writer.WriteStringAttribute("operator", operatorNames[(int)conditionOperator]);
				WriteFormulaXml(writer, formula1.GetExpression(), row, column);
				WriteFormulaXml(writer, formula2.GetExpression(), row, column);
				writer.EndElement();
			}

			private void WriteFormulaXml(PartWriter writer, BondFunctions.Expression expression, int row, int column)
			{
				if (expression == null)
					return;
				writer.StartElement("formula");
				writer.OutputWriter.WriteString(FormatFormula(expression, row, column, true));
				writer.EndElement();
			}

			/// <summary>
			/// A CF record: condition, formula lengths, the differential format, then the formulas,
			/// whose relative references count from the cell the CONDFMT record gave.
			/// </summary>
			internal void ReadFrom(RecordWriter reader, int row, int column)
			{
				int type = reader.ReadByte();
				int op = reader.ReadByte();
				int firstLength = reader.ReadUInt16();
				int secondLength = reader.ReadUInt16();
				conditionType = type == 2 ? FormatConditionType.Expression : FormatConditionType.CellValue;
				conditionOperator = conditionType == FormatConditionType.CellValue ? (FormatConditionOperator)op : FormatConditionOperator.None;
				Format().ReadBiff(reader);
				((IFormulaReader)reader).SetBaseCell(row, column);
				CalculationEngine engine = Owner.Ranges();
				if (firstLength != 0)
					formula1.SetExpression(engine, engine.ReadFormula(firstLength, reader, null, false, false, ItemState.Option1, reader.GetReferenceSheet(), false, true, false, false));
				if (secondLength != 0)
					formula2.SetExpression(engine, engine.ReadFormula(secondLength, reader, null, false, false, ItemState.Option1, reader.GetReferenceSheet(), false, true, false, false));
			}

			internal void Write(RecordWriter writer)
			{
				byte[] first = FormulaBytes(writer, formula1.GetExpression());
				byte[] second = FormulaBytes(writer, formula2.GetExpression());
				writer.BeginRecord(RecordWriterMode.ConditionalFormat);
				writer.WriteByte((int)conditionType);
				writer.WriteByte(conditionType == FormatConditionType.CellValue ? (int)conditionOperator : 0);
				writer.WriteUInt16(first.Length);
				writer.WriteUInt16(second.Length);
				Format().WriteBiff(writer, Owner.Book);
				writer.WriteBytes(first, 0, first.Length);
				writer.WriteBytes(second, 0, second.Length);
				writer.EndRecord();
			}

			private static byte[] FormulaBytes(RecordWriter writer, BondFunctions.Expression expression)
			{
				if (expression == null)
					return new byte[0];
				BondFunctions.Criteria.FormulaWriter formulaWriter;
				BondFunctions.Criteria.FormulaWriter secondWriter;
				writer.GetWorkbook().GetCalculationEngine().ComputeRangeStyles(writer.ᜑ(), writer.ᜐ(), expression, false, true, out formulaWriter, out secondWriter);
				byte[] bytes = new byte[formulaWriter.Position()];
				Array.Copy(formulaWriter.Buffer(), bytes, bytes.Length);
				return bytes;
			}
			#endregion

			internal partial class ChartSeriesRef
			{
				private readonly Worksheet2 owner;
				private AreaSet2 cellArea;
				private ConditionalFormatBlock[] childBlocks = EmptyBlocks;
				private bool isDirty = true;
				private bool activeRuleFlag;

				internal ChartSeriesRef(Worksheet2 owner)
				{
					this.owner = owner;
					cellArea = new AreaSet2(RangeUtil.LastColumn, RangeUtil.LastRow);
				}

				internal int RuleCount()
				{
					return childBlocks.Length;
				}

				internal int ᜃ()
				{
					return childBlocks.Length;
				}

				/// <summary>
				/// Checks that a rule has that index.
				/// </summary>
				internal void ᜁ(int index)
				{
					if (index < 0 || index >= childBlocks.Length)
						throw new ArgumentOutOfRangeException("index");
				}

				internal ConditionalFormatBlock ᜀ(int index)
				{
					return childBlocks[index];
				}

				internal void AddRule(ConditionalFormatBlock rule)
				{
					ConditionalFormatBlock[] grown = new ConditionalFormatBlock[childBlocks.Length + 1];
					Array.Copy(childBlocks, grown, childBlocks.Length);
					grown[childBlocks.Length] = rule;
					rule.parent = this;
					childBlocks = grown;
					MarkDirty();
				}

				/// <summary>
				/// Adds a rule made from formula texts, as the cell at row, column reads them.
				/// </summary>
				internal void ᜀ(FormatConditionType type, FormatConditionOperator op, string formula1, string formula2, int row, int column)
				{
					CodeMap culture = owner.GetLocale();
					CalculationEngine engine = owner.Ranges();
					BondFunctions.Expression first = null;
					BondFunctions.Expression second = null;
					try
					{
						first = owner.Comments.ᜀ(type, op, formula1, 1, row, column, false, culture);
						second = owner.Comments.ᜀ(type, op, formula2, 2, row, column, false, culture);
						ConditionalFormatBlock rule = new ConditionalFormatBlock(this);
						rule.ᜁ(type, op, first, second);
						rule.Format();
						AddRule(rule);
					}
					finally
					{
						if (first != null)
							first.Release(engine);
						if (second != null)
							second.Release(engine);
					}
				}

				/// <summary>
				/// Removes the rule at index; a set left without rules leaves the sheet.
				/// </summary>
				internal void ᜂ(int index)
				{
					ᜁ(index);
					ConditionalFormatBlock rule = childBlocks[index];
					ConditionalFormatBlock[] rest = new ConditionalFormatBlock[childBlocks.Length - 1];
					Array.Copy(childBlocks, rest, index);
					Array.Copy(childBlocks, index + 1, rest, index, rest.Length - index);
					childBlocks = rest;
					rule.Release();
					MarkDirty();
					if (childBlocks.Length == 0)
						Delete();
				}

				/// <summary>
				/// A set with copies of these rules and no cells yet; the copies share the formats
				/// when share is set, else each takes its own to change.
				/// </summary>
				internal ChartSeriesRef ᜀ(bool share)
				{
					ChartSeriesRef copy = new ChartSeriesRef(owner);
					foreach (ConditionalFormatBlock rule in childBlocks)
						copy.AddRule(rule.CopyFor(copy, share, null));
					return copy;
				}

				internal ChartSeriesRef Clone(bool share)
				{
					return ᜀ(share);
				}

				/// <summary>
				/// A copy of this set for target, with the formulas moved by visitor; no cells yet.
				/// </summary>
				internal ChartSeriesRef CopyTo(Worksheet2 target, BondFunctions.RangeShiftVisitor visitor)
				{
					ChartSeriesRef copy = new ChartSeriesRef(target);
					foreach (ConditionalFormatBlock rule in childBlocks)
						copy.AddRule(rule.CopyFor(copy, target == owner, visitor));
					return copy;
				}

				internal void ᜌ()
				{
					Release();
				}

				internal void Release()
				{
					foreach (ConditionalFormatBlock rule in childBlocks)
						rule.Release();
				}

				internal AreaSet2 Area()
				{
					return cellArea;
				}

				internal void SetArea(AreaSet2 areas)
				{
					cellArea = areas;
				}

				internal bool HasCells()
				{
					return !cellArea.IsEmpty();
				}

				internal void Delete()
				{
					owner.Comments.Delete(this);
				}

				internal void MoveTo(RangeImpl range)
				{
					cellArea.Assign(range);
				}

				/// <summary>
				/// True when the set is over the cells of range and no others.
				/// </summary>
				internal bool Matches(RangeImpl range)
				{
					if (!cellArea.Contains(range))
						return false;
					AreaSet2 rest = new AreaSet2(RangeUtil.LastColumn, RangeUtil.LastRow);
					rest.AddAll(cellArea);
					rest.Remove(range);
					return rest.IsEmpty();
				}

				internal void MarkDirty()
				{
					isDirty = true;
				}

				internal ConditionalFormatBlock FirstTrueRule(int row, int column)
				{
					foreach (ConditionalFormatBlock rule in childBlocks)
					{
						if (rule.IsTrueAt(row, column))
							return rule;
					}
					return null;
				}

				internal void Accept(BondFunctions.NodeVisitor visitor)
				{
					foreach (ConditionalFormatBlock rule in childBlocks)
						rule.Accept(visitor);
				}

				/// <summary>
				/// A conditionalFormatting element; false when it holds what this model does not
				/// (pivot table formats, rules of other kinds).
				/// </summary>
				internal bool ReadXml(IAnchorValue reader)
				{
					SheetElementReader state = new SheetElementReader();
					state.reader = reader;
					state.parentBlock = this;
					state.keepValid = true;
					state.hasRef = true;
					reader.ReadAttributes(new ActionHandler(state.ReadSheetAttribute));
					reader.ReadChildren(new ActionHandler(state.ReadRuleElement));
					return state.keepValid;
				}

				internal void WriteXml(PartWriter writer, ref int priority)
				{
					int written = 0;
					foreach (ConditionalFormatBlock rule in childBlocks)
					{
						if (!rule.IsSkipped())
							written++;
					}
					if (written == 0 || cellArea.IsEmpty())
						return;
					writer.StartElement("conditionalFormatting");
					int row, column;
					writer.OutputWriter.WriteStartAttribute("sqref");
					cellArea.WriteTo(writer, out row, out column);
					writer.OutputWriter.WriteEndAttribute();
					foreach (ConditionalFormatBlock rule in childBlocks)
					{
						if (!rule.IsSkipped())
							rule.WriteXml(writer, row, column, ref priority);
					}
					writer.EndElement();
				}
			}
		}
	}
}
