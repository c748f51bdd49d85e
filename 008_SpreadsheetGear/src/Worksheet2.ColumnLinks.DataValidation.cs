/*
 * Holds one data-validation rule: its flags, prompt and error texts, two formulas and the set of
 * areas it covers. The rule can be copied, cloned or snapshotted for undo, and its areas and
 * formulas follow inserts, removals and moves of cells. It reads from a binary record or from
 * attributes and child elements, writes an XML element, and formats its formulas as text. Most
 * mutators end with NotifyChanged. IsValidValue checks one cell's value by type, operator and
 * bounds, loading the value into ListSource before IsListMatch and GetListItems use the cached
 * list fields.
 */
using System;
using System.Collections.Generic;

internal partial class Worksheet2
{
    internal partial class ColumnLinks
    {
        internal partial class DataValidation
        {
            /// <summary>
            /// Copies the rule's settings from source into this rule. With a visitor, each formula
            /// is rebased before it is stored; without one, this rule takes the source's Expression
            /// objects as they are. Source areas are added only when copyRanges is true.
            /// </summary>
            internal void CopyFrom(BondFunctions.RangeShiftVisitor visitor, DataValidation source, bool copyRanges)
            {
                this.Flags = source.Flags;
                this.PromptTitle = source.PromptTitle;
                this.ErrorTitle3 = source.ErrorTitle3;
                this.PromptMessage = source.PromptMessage;
                this.ErrorMessage2 = source.ErrorMessage2;
                // Owner.Ranges() supplies the CalculationEngine that every SetExpression call in
                // this class is given.
                CalculationEngine engine = this.Owner.Ranges();
                BondFunctions.Expression expression = source.formula1.GetExpression();
                if (expression != null)
                {
                    if (visitor != null)
                    {
                        // Rebase is called with zero offsets, ItemState.Option1 and no sheet, and
                        // its result replaces the whole first formula.
                        this.formula1.SetExpression(engine, visitor.Rebase(expression, 0, 0, 0, 0, ItemState.Option1, null, false));
                        // Each Rebase is followed by EndSession on the visitor's engine, so the
                        // two formulas are rebased in separate sessions.
                        visitor.Engine().EndSession();
                    }
                    else
                    {
                        // With no visitor, both rules hold the same Expression object, which is
                        // what the reference tests in SameRuleAs and Matches depend on.
                        this.formula1.SetExpression(engine, expression);
                    }
                }
                expression = source.formula2.GetExpression();
                if (expression != null)
                {
                    if (visitor != null)
                    {
                        this.formula2.SetExpression(engine, visitor.Rebase(expression, 0, 0, 0, 0, ItemState.Option1, null, false));
                        visitor.Engine().EndSession();
                    }
                    else
                    {
                        this.formula2.SetExpression(engine, expression);
                    }
                }
                // AddAll merges the source areas into whatever areas this rule already has; it
                // does not clear them first.
                if (copyRanges)
                {
                    this.Ranges.AddAll(source.Ranges);
                }
                // Observers are told once, after all fields and formulas have been copied.
                this.NotifyChanged();
            }

            /// <summary>
            /// Builds a new rule for the same Owner with equal flags and texts, sharing this rule's
            /// formula Expression objects. Areas are not copied here: SaveUndoState adds them
            /// through CopyArea, and CollectIntersecting assigns its own.
            /// </summary>
            internal DataValidation Clone()
            {
                DataValidation copy = new DataValidation(this.Owner) { Flags = this.Flags, PromptTitle = this.PromptTitle, ErrorTitle3 = this.ErrorTitle3, PromptMessage = this.PromptMessage, ErrorMessage2 = this.ErrorMessage2 };
                CalculationEngine engine = this.Owner.Ranges();
                copy.formula1.SetExpression(engine, this.formula1.GetExpression());
                copy.formula2.SetExpression(engine, this.formula2.GetExpression());
                // The copy is marked changed only after both formulas are set.
                copy.NotifyChanged();
                return copy;
            }

            /// <summary>
            /// Fills this rule's areas from source's areas after the move that the eight
            /// coordinates describe, then notifies.
            /// </summary>
            internal void MoveRanges(DataValidation source, int row1, int column1, int row2, int column2, int row3, int column3, int row4, int column4)
            {
                // AreaSet2 takes coordinates column first, so each row/column pair is swapped
                // here. The two limits passed last are the same ones used for every AreaSet2
                // created in this class.
                this.Ranges.CopyMoved(source.Ranges, column1, row1, column2, row2, column3, row3, column4, row4, 16383, 1048575);
                this.NotifyChanged();
            }

            /// <summary>
            /// Applies an insert to the areas. ApplyInsert returns a new set, so the result must be
            /// assigned back to Ranges.
            /// </summary>
            internal void AddRanges(int value1, int value2, int value3, int value4, int value5, int value6)
            {
                this.Ranges = this.Ranges.ApplyInsert(value1, value2, value3, value4, value5, value6);
                this.NotifyChanged();
            }

            /// <summary>
            /// Formulas are compared by reference, so they match only when both rules hold the same
            /// Expression object, as after Clone. Texts are compared with string.Equals, which is
            /// ordinal and case-sensitive, and areas are not compared at all.
            /// </summary>
            internal bool SameRuleAs(DataValidation other)
            {
                return this.Flags == other.Flags && (object)this.formula1.GetExpression() == (object)other.formula1.GetExpression() && (object)this.formula2.GetExpression() == (object)other.formula2.GetExpression() && this.PromptMessage.Equals(other.PromptMessage) && this.PromptTitle.Equals(other.PromptTitle) && this.ErrorMessage2.Equals(other.ErrorMessage2) && this.ErrorTitle3.Equals(other.ErrorTitle3);
            }

            /// <summary>
            /// Tests type, alert style and operator by value and both formulas by object identity.
            /// Texts and areas are ignored.
            /// </summary>
            internal bool Matches(SpreadsheetGear.ValidationType type, SpreadsheetGear.ValidationAlertStyle alertStyle, SpreadsheetGear.ValidationOperator validationOperator, BondFunctions.Expression first, BondFunctions.Expression second)
            {
                return this.ValidationType() == type && this.AlertStyle3() == alertStyle && this.Operator2() == validationOperator && (object)this.formula1.GetExpression() == (object)first && (object)this.formula2.GetExpression() == (object)second;
            }

            /// <summary>
            /// Rewrites the formulas after cells move. Formulas without array operands are
            /// rewritten once for the whole rule. Otherwise each covered cell inside changedAreas
            /// is rewritten, and a block whose result differs is split off as a cloned rule. On
            /// return, changedAreas also holds the areas that were processed.
            /// </summary>
            internal void ApplyToCells(BondFunctions.NodeVisitor visitor, ref AreaSet2 changedAreas)
            {
                BondFunctions.Expression first = this.formula1.GetExpression();
                BondFunctions.Expression second = this.formula2.GetExpression();
                CalculationEngine engine = this.Owner.Ranges();
                // The shared path is taken only when neither formula, where present, is an array
                // operand.
                if ((first == null || !first.IsArrayOperand()) && (second == null || !second.IsArrayOperand()))
                {
                    // ResolveFormula rewrites the formula at offset 0,0 with a count of 1, so one
                    // rewrite serves every covered cell.
                    BondFunctions.Expression newFirst = this.ResolveFormula(first, visitor);
                    BondFunctions.Expression newSecond = this.ResolveFormula(second, visitor);
                    // The code treats an unchanged formula as one that comes back as the same
                    // object. When both are unchanged, nothing is written and no undo snapshot is
                    // taken.
                    if ((object)first == (object)newFirst && (object)second == (object)newSecond)
                    {
                        return;
                    }
                    // The snapshot has to be taken before the formulas are replaced, or it would
                    // record the new formulas.
                    this.SaveUndoState();
                    this.formula1.SetExpression(engine, newFirst);
                    this.formula2.SetExpression(engine, newSecond);
                    return;
                }
                // A fresh set is built so that intersecting it with changedAreas leaves Ranges
                // itself untouched.
                AreaSet2 areas = new AreaSet2(16383, 1048575);
                areas.AddAll(this.Ranges);
                bool saved = false;
                // A null changedAreas means everything may have changed: the caller receives a set
                // covering the whole grid, and every area of the rule is processed.
                if (changedAreas == null)
                {
                    changedAreas = new AreaSet2(16383, 1048575);
                    changedAreas.Add(0, 0, 16383, 1048575);
                }
                else
                {
                    // With a caller's set, only the parts of the rule's areas inside it are
                    // processed.
                    areas.IntersectWith(changedAreas);
                }
                AreaSet2.AreaSetEnumerator enumerator = new AreaSet2.AreaSetEnumerator(areas);
                ColumnLinks links = this.Owner.Hyperlinks;
                while (enumerator.MoveNext())
                {
                    Range2 area;
                    enumerator.GetCurrent(out area);
                    // Cells are walked column by column, and within a column row by row in steps
                    // of visitor.RepeatCount.
                    for (int column = area.FirstColumn(); column <= area.LastColumn(); column++)
                    {
                        int row = area.FirstRow();
                        while (row <= area.LastRow())
                        {
                            // The first formula is rewritten at this cell with the number of rows
                            // left in the area (rows 5 to 9 from row 7 gives 3). The second
                            // formula uses visitor.RepeatCount.
                            BondFunctions.Expression shiftedFirst = this.ResolveFormulaAt(first, row, column, area.LastRow() - row + 1, visitor);
                            BondFunctions.Expression shiftedSecond = this.ResolveFormulaAt(second, row, column, visitor.RepeatCount, visitor);
                            // The rule is split only when the rewrite at this cell produced a
                            // different object for either formula.
                            if ((object)shiftedFirst != (object)first || (object)shiftedSecond != (object)second)
                            {
                                // One undo snapshot per call, taken before the first split,
                                // captures the rule before any of its areas change.
                                if (!saved)
                                {
                                    this.SaveUndoState();
                                    saved = true;
                                }
                                // The clone carries the rewritten formulas for the block of
                                // visitor.RepeatCount rows starting at this cell.
                                DataValidation split = this.Clone();
                                split.formula1.SetExpression(engine, shiftedFirst);
                                split.formula2.SetExpression(engine, shiftedSecond);
                                // OffsetArea is applied to this rule for that block of rows in
                                // this one column. ApplyFill then hands the clone to the owner's
                                // Hyperlinks collection for the same block.
                                this.OffsetArea(row, column, row + visitor.RepeatCount - 1, column);
                                links.ApplyFill(split, row, column, visitor.RepeatCount);
                            }
                            // The row loop advances only when RepeatCount is at least 1.
                            row += visitor.RepeatCount;
                        }
                    }
                }
                // The processed areas are merged into the caller's set.
                changedAreas.Merge(areas);
            }

            /// <summary>
            /// Records the rule's current state for undo, but only when the workbook has an event
            /// sink to receive it.
            /// </summary>
            internal void SaveUndoState()
            {
                Worksheet2.RangeImpl.PendingChange pending = this.Owner.Workbook.GetEventSink();
                if (pending != null)
                {
                    DataValidation snapshot = this.Clone();
                    // Clone does not copy areas, so CopyArea adds this rule's areas to the
                    // snapshot before it is handed to AddValidation.
                    snapshot.CopyArea(this);
                    pending.AddValidation(snapshot);
                }
            }

            /// <summary>
            /// A null formula passes through unchanged. Otherwise RewriteAfterMove runs at row 0,
            /// column 0 with a count of 1 and its flag set to false.
            /// </summary>
            internal BondFunctions.Expression ResolveFormula(BondFunctions.Expression expression, BondFunctions.NodeVisitor visitor)
            {
                if (expression != null)
                {
                    expression = visitor.RewriteAfterMove(this.Owner, 0, 0, 1, false, ItemState.Option1, expression);
                }
                return expression;
            }

            /// <summary>
            /// Like ResolveFormula, but the rewrite is anchored at the given cell and count, with
            /// RewriteAfterMove's flag set to true.
            /// </summary>
            internal BondFunctions.Expression ResolveFormulaAt(BondFunctions.Expression expression, int row, int column, int count, BondFunctions.NodeVisitor visitor)
            {
                if (expression != null)
                {
                    expression = visitor.RewriteAfterMove(this.Owner, row, column, count, true, ItemState.Option1, expression);
                }
                return expression;
            }

            /// <summary>The rule's first formula as the cell at row, column reads it (the locale's text).</summary>
            internal string GetFormula1(int row, int column)
            {
                return this.FormatFormula(this.Owner.Workbook.GetLocale(), this.formula1.GetExpression(), row, column, false);
            }

            /// <summary>
            /// Second formula as the cell at row, column reads it, formatted with the workbook
            /// locale in the same way as GetFormula1.
            /// </summary>
            internal string GetFormula2(int row, int column)
            {
                return this.FormatFormula(this.Owner.Workbook.GetLocale(), this.formula2.GetExpression(), row, column, false);
            }

            /// <summary>
            /// Formats one formula as text. forFile selects the file form: A1 references, no
            /// leading '=', and comma-separated quoted lists. Otherwise the locale's list
            /// separator, the workbook reference style, date and time display, and a leading '='
            /// are used. The result is built in the workbook's shared formulaBuffer and copied out
            /// as a string; a null formula or an empty result yields "".
            /// </summary>
            internal string FormatFormula(CodeMap codeMap, BondFunctions.Expression expression, int row, int column, bool forFile)
            {
                CalcEngine info = this.Owner.Workbook;
                // The buffer is shared through the workbook, so it is cleared before each use.
                info.formulaBuffer.SetLength(0);
                if (expression != null)
                {
                    SpreadsheetGear.ValidationType type = this.ValidationType();
                    switch (expression.GetNodeKind())
                    {
                        // An array constant holds its items separated by '\0' characters.
                        case BondFunctions.Criteria.CriteriaOperator.ArrayConstant:
                            // For a List rule written to file, the items are wrapped in double
                            // quotes; the opening quote is placed here.
                            if (type == SpreadsheetGear.ValidationType.List & forFile)
                            {
                                info.formulaBuffer.Append('"');
                            }
                            CharBuffer items = ((BondFunctions.ArrayFormula)(object)expression).GetText();
                            info.formulaBuffer.AppendBuffer(ref items);
                            if (type == SpreadsheetGear.ValidationType.List)
                            {
                                // The scan starts at 1, skipping the opening quote when forFile is
                                // set. Without forFile, the first character is not examined. Array
                                // constants of other rule types keep their text as stored.
                                for (int i = 1; i < info.formulaBuffer.Length(); i++)
                                {
                                    char current = info.formulaBuffer.CharAt(i);
                                    if (current == '\0')
                                    {
                                        // Example: stored a\0b"c with forFile gives "a,b""c". The
                                        // '\0' becomes ',', and the embedded quote is doubled.
                                        info.formulaBuffer.SetChar(i, forFile ? ',' : codeMap.ListSeparator());
                                    }
                                    else if (current == '"')
                                    {
                                        // The extra quote goes in after the current one, and i
                                        // moves onto it, so the loop's own i++ skips past both
                                        // quotes and the added one is not doubled again.
                                        info.formulaBuffer.Insert(i = i + 1, '"');
                                    }
                                }
                                if (forFile)
                                {
                                    info.formulaBuffer.Append('"');
                                }
                            }
                            // Clearing expression stops the reference formatting below from
                            // running for a case whose text is already complete.
                            expression = null;
                            break;
                        case BondFunctions.Criteria.CriteriaOperator.Number:
                        case BondFunctions.Criteria.CriteriaOperator.Integer:
                            // Numeric constants are evaluated to a double in the engine's current
                            // context.
                            double number = expression.EvaluateAsDoubleValue(ref info.calcEngine.Context.Current);
                            // For display only, Date and Time rules show the number through
                            // built-in formats 14 and 19 of a copy of the workbook's formats, and
                            // return that text at once.
                            if (!forFile)
                            {
                                switch (type)
                                {
                                    case SpreadsheetGear.ValidationType.Date:
                                        CharBuffer dateText;
                                        this.Owner.GetTextFromNumber(this.Owner.WorkbookImpl.Copy().GetBuiltIn(14), number, out dateText);
                                        return dateText.ToString();
                                    case SpreadsheetGear.ValidationType.Time:
                                        CharBuffer timeText;
                                        this.Owner.GetTextFromNumber(this.Owner.WorkbookImpl.Copy().GetBuiltIn(19), number, out timeText);
                                        return timeText.ToString();
                                }
                            }
                            // Every other numeric case, and every file write, appends the plain
                            // number as codeMap formats it.
                            info.formulaBuffer.AppendNumber(number, codeMap);
                            expression = null;
                            break;
                        // Any other formula is written through FormatRangeReference, relative to
                        // row and column, with an '=' in front only for display.
                        default:
                            if (!forFile)
                            {
                                info.formulaBuffer.Append('=');
                            }
                            break;
                    }
                    if (expression != null)
                    {
                        SpreadsheetGear.ReferenceStyle style;
                        if (forFile)
                        {
                            style = SpreadsheetGear.ReferenceStyle.A1;
                        }
                        else
                        {
                            style = info.GetReferenceStyle();
                        }
                        info.calcEngine.FormatRangeReference(ref info.calcEngine.Context.Current, this.Owner, row, column, expression, style, ref info.formulaBuffer);
                    }
                    // An expression that formats to nothing falls through to the empty-string
                    // return below.
                    if (info.formulaBuffer.Length() != 0)
                    {
                        return info.formulaBuffer.ToString();
                    }
                }
                return "";
            }

            /// <summary>
            /// Counterpart to AddRanges for removals. ApplyRemove's new set replaces Ranges, then
            /// observers are notified.
            /// </summary>
            internal void RemoveRanges(int value1, int value2, int value3, int value4, int value5, int value6)
            {
                this.Ranges = this.Ranges.ApplyRemove(value1, value2, value3, value4, value5, value6);
                this.NotifyChanged();
            }

            /// <summary>
            /// Returns false as soon as an area for which IntersectWith(range) is true fails CanVisit.
            /// With no areas, or none failing, it returns true.
            /// </summary>
            internal bool ContainsRange(Range2 range)
            {
                AreaSet2.AreaSetEnumerator enumerator = new AreaSet2.AreaSetEnumerator(this.Ranges);
                while (enumerator.MoveNext())
                {
                    Range2 area;
                    enumerator.GetCurrent(out area);
                    if (area.IntersectWith(range) && !this.Owner.CanVisit(area, this))
                    {
                        return false;
                    }
                }
                return true;
            }

            /// <summary>
            /// Takes row-first corners and passes them column first, as AreaSet2 expects.
            /// </summary>
            internal bool IntersectsRange(int row1, int column1, int row2, int column2)
            {
                return this.Ranges.Intersects(column1, row1, column2, row2);
            }

            /// <summary>
            /// Tests whether any of the rule's areas intersects the given range. This method and
            /// IntersectsCell have the same body.
            /// </summary>
            internal bool ContainsCell(Worksheet2.RangeImpl range)
            {
                return this.Ranges.Intersects(range);
            }

            internal bool IntersectsArea(Range2 range)
            {
                return this.Ranges.Intersects(range);
            }

            internal bool IntersectsCell(Worksheet2.RangeImpl range)
            {
                return this.Ranges.Intersects(range);
            }

            /// <summary>
            /// Replaces the rule's type, alert style, operator and both formulas, and leaves texts
            /// and areas as they are. NotifyChanged runs both before and after the change.
            /// </summary>
            internal void Assign(SpreadsheetGear.ValidationType type, SpreadsheetGear.ValidationAlertStyle alertStyle, SpreadsheetGear.ValidationOperator validationOperator, BondFunctions.Expression first, BondFunctions.Expression second)
            {
                this.NotifyChanged();
                this.ValidationType(type);
                this.AlertStyle2(alertStyle);
                this.Operator3(validationOperator);
                CalculationEngine engine = this.Owner.Ranges();
                this.formula1.SetExpression(engine, first);
                this.formula2.SetExpression(engine, second);
                // UpdateDropdownFlag runs after the type and formulas are stored, so it works from
                // the new values.
                this.UpdateDropdownFlag();
                this.NotifyChanged();
            }

            /// <summary>
            /// Reads the rule from a binary record. Field order: a 32-bit flags value, four texts,
            /// two formulas each preceded by a 4-byte header whose first two bytes hold its length,
            /// then a 16-bit area count followed by four 16-bit values per area. The record is
            /// ended here.
            /// </summary>
            internal void ReadFrom(RecordWriter reader)
            {
                this.Flags = reader.ReadUInt32();
                this.ReadText(reader, ref this.PromptTitle);
                this.ReadText(reader, ref this.ErrorTitle3);
                this.ReadText(reader, ref this.PromptMessage);
                this.ReadText(reader, ref this.ErrorMessage2);
                // Lengths and the base cell are peeked at offsets from the current position before
                // anything is consumed. Example: firstLength 5, secondLength 3 gives the second
                // length at 9, the base row at 18 and the base column at 22.
                int firstLength = reader.PeekUInt16(0);
                int secondLength = reader.PeekUInt16(2 + firstLength + 2);
                // If each formula uses exactly its stated length, these offsets fall on the first
                // area's first row and first column. The formulas are then parsed relative to the
                // top-left cell of the first area.
                int baseRow = reader.PeekUInt16(4 + firstLength + 4 + secondLength + 2);
                int baseColumn = reader.PeekUInt16(4 + firstLength + 4 + secondLength + 2 + 2 + 2);
                ((IFormulaReader)reader).SetBaseCell(baseRow, baseColumn);
                // Skips the first formula's 4-byte header, whose length was already peeked.
                reader.Skip(4);
                CalculationEngine engine = reader.GetWorkbook().calcEngine;
                // A zero length leaves formula1 as it was, without parsing.
                if (firstLength != 0)
                {
                    this.formula1.SetExpression(engine, engine.ParseRecordFormula(firstLength, reader, null, false, false, ItemState.Option1, reader.GetReferenceSheet(), false, true, false, false));
                }
                // Skips the second formula's header; this assumes the first formula's parse
                // consumed exactly firstLength bytes.
                reader.Skip(4);
                if (secondLength != 0)
                {
                    this.formula2.SetExpression(engine, engine.ParseRecordFormula(secondLength, reader, null, false, false, ItemState.Option1, reader.GetReferenceSheet(), false, true, false, false));
                }
                // Each area is read as first row, last row, first column, last column and added
                // column first. The areas are appended to any already present.
                for (int count = reader.ReadUInt16(), i = 0; i < count; i++)
                {
                    int firstRow = reader.ReadUInt16();
                    int lastRow = reader.ReadUInt16();
                    int firstColumn = reader.ReadUInt16();
                    int lastColumn = reader.ReadUInt16();
                    this.Ranges.Add(firstColumn, firstRow, lastColumn, lastRow);
                }
                this.NotifyChanged();
                reader.EndRecord();
            }

            /// <summary>
            /// Reads the rule from attributes and child elements through a DataValidationReader.
            /// All attributes are handled before any child formula, and the dropdown flag is
            /// updated last from the values read.
            /// </summary>
            internal void ReadRanges(IAnchorValue reader, bool multiRange)
            {
                DataValidationReader state = new DataValidationReader();
                state.Validation2 = this;
                state.Reader = reader;
                state.MultiRange = multiRange;
                state.RowIndex = 0;
                state.ColumnIndex = 0;
                state.Reader.ForEachAttribute(new ActionHandler(state.ReadAttributes));
                // FormulaTarget and FormulaNumber are reset between the two passes, so the child
                // pass starts with no formula chosen.
                state.FormulaTarget = null;
                state.FormulaNumber = 0;
                state.Reader.ForEachChild(new ActionHandler(state.ReadFormula));
                this.UpdateDropdownFlag();
            }

            /// <summary>
            /// Writes the rule as a dataValidation element. Attributes equal to their defaults are
            /// left out: type none, alert style stop, the between operator, false flags and empty
            /// texts. The element then gets the sqref area list and formula1/formula2 children.
            /// </summary>
            internal void WriteTo(PartWriter writer)
            {
                writer.StartElement("dataValidation");
                SpreadsheetGear.ValidationType type = this.ValidationType();
                if (type != SpreadsheetGear.ValidationType.InputOnly)
                {
                    writer.WriteStringAttribute("type", FormatType(type));
                }
                SpreadsheetGear.ValidationAlertStyle alertStyle = this.AlertStyle3();
                if (alertStyle != SpreadsheetGear.ValidationAlertStyle.Stop)
                {
                    writer.WriteStringAttribute("errorStyle", FormatAlertStyle(alertStyle));
                }
                SpreadsheetGear.ValidationOperator validationOperator = this.Operator2();
                if (validationOperator != SpreadsheetGear.ValidationOperator.Default)
                {
                    writer.WriteStringAttribute("operator", FormatOperator(validationOperator));
                }
                if (this.IgnoreBlanks())
                {
                    writer.WriteBoolAttribute("allowBlank", true);
                }
                // Each boolean attribute is driven by the accessor in its if: showDropDown when
                // ShowError2() is false, showInputMessage when ShowDropdown() is true, and
                // showErrorMessage when ShowInputMessage2() is true.
                if (!this.ShowError2())
                {
                    writer.WriteBoolAttribute("showDropDown", true);
                }
                if (this.ShowDropdown())
                {
                    writer.WriteBoolAttribute("showInputMessage", true);
                }
                if (this.ShowInputMessage2())
                {
                    writer.WriteBoolAttribute("showErrorMessage", true);
                }
                // Texts go through WriteEscapedAttribute; empty ones are omitted.
                if (this.ErrorTitle3.Length != 0)
                {
                    writer.WriteEscapedAttribute("errorTitle", this.ErrorTitle3);
                }
                if (this.ErrorMessage2.Length != 0)
                {
                    writer.WriteEscapedAttribute("error", this.ErrorMessage2);
                }
                if (this.PromptTitle.Length != 0)
                {
                    writer.WriteEscapedAttribute("promptTitle", this.PromptTitle);
                }
                if (this.PromptMessage.Length != 0)
                {
                    writer.WriteEscapedAttribute("prompt", this.PromptMessage);
                }
                writer.OutputWriter.WriteStartAttribute("sqref");
                int row, column;
                // Writing the areas also returns a row and column, and both formulas are formatted
                // relative to that cell.
                this.Ranges.WriteTo(writer, out row, out column);
                writer.OutputWriter.WriteEndAttribute();
                this.WriteFormula(writer, "formula1", this.formula1, row, column);
                this.WriteFormula(writer, "formula2", this.formula2, row, column);
                writer.EndElement();
            }

            /// <summary>
            /// Writes one formula as a child element in file form. A null formula produces no
            /// element.
            /// </summary>
            private void WriteFormula(PartWriter writer, string elementName, BondFunctions.FormulaHolder holder, int row, int column)
            {
                BondFunctions.Expression expression = holder.GetExpression();
                if (expression != null)
                {
                    writer.StartElement(elementName);
                    writer.OutputWriter.WriteString(this.FormatFormula(writer.Kind, expression, row, column, true));
                    writer.EndElement();
                }
            }

            /// <summary>
            /// Maps an errorStyle attribute value to an alert style. An unknown value is reported
            /// to the reader and read as Information.
            /// </summary>
            internal static SpreadsheetGear.ValidationAlertStyle ParseAlertStyle(IAnchorValue reader, string value)
            {
                switch (value)
                {
                    case "information":
                        return SpreadsheetGear.ValidationAlertStyle.Information;
                    case "stop":
                        return SpreadsheetGear.ValidationAlertStyle.Stop;
                    case "warning":
                        return SpreadsheetGear.ValidationAlertStyle.Warning;
                    default:
                        reader.ReportInvalidValue();
                        return SpreadsheetGear.ValidationAlertStyle.Information;
                }
            }

            /// <summary>
            /// Stop and Information have their own names; every other style is written as
            /// "warning".
            /// </summary>
            internal static string FormatAlertStyle(SpreadsheetGear.ValidationAlertStyle alertStyle)
            {
                switch (alertStyle)
                {
                    case SpreadsheetGear.ValidationAlertStyle.Stop:
                        return "stop";
                    case SpreadsheetGear.ValidationAlertStyle.Information:
                        return "information";
                }
                return "warning";
            }

            /// <summary>
            /// Maps an operator attribute value. "between" and unknown values both become Default,
            /// and unknown values are also reported to the reader.
            /// </summary>
            internal static SpreadsheetGear.ValidationOperator ParseOperator(IAnchorValue reader, string value)
            {
                switch (value)
                {
                    case "between":
                        return SpreadsheetGear.ValidationOperator.Default;
                    case "equal":
                        return SpreadsheetGear.ValidationOperator.Equal;
                    case "greaterThan":
                        return SpreadsheetGear.ValidationOperator.Greater;
                    case "greaterThanOrEqual":
                        return SpreadsheetGear.ValidationOperator.GreaterEqual;
                    case "lessThan":
                        return SpreadsheetGear.ValidationOperator.Less;
                    case "lessThanOrEqual":
                        return SpreadsheetGear.ValidationOperator.LessEqual;
                    case "notBetween":
                        return SpreadsheetGear.ValidationOperator.NotBetween;
                    case "notEqual":
                        return SpreadsheetGear.ValidationOperator.NotEqual;
                    default:
                        reader.ReportInvalidValue();
                        return SpreadsheetGear.ValidationOperator.Default;
                }
            }

            /// <summary>
            /// Inverse of ParseOperator. NotEqual, together with any value not listed, falls to
            /// "notEqual".
            /// </summary>
            internal static string FormatOperator(SpreadsheetGear.ValidationOperator validationOperator)
            {
                switch (validationOperator)
                {
                    case SpreadsheetGear.ValidationOperator.Default:
                        return "between";
                    case SpreadsheetGear.ValidationOperator.Equal:
                        return "equal";
                    case SpreadsheetGear.ValidationOperator.Greater:
                        return "greaterThan";
                    case SpreadsheetGear.ValidationOperator.GreaterEqual:
                        return "greaterThanOrEqual";
                    case SpreadsheetGear.ValidationOperator.Less:
                        return "lessThan";
                    case SpreadsheetGear.ValidationOperator.LessEqual:
                        return "lessThanOrEqual";
                    case SpreadsheetGear.ValidationOperator.NotBetween:
                        return "notBetween";
                    default:
                        return "notEqual";
                }
            }

            /// <summary>
            /// Maps a type attribute value; "none" is InputOnly. An unknown value is reported and
            /// read as Custom.
            /// </summary>
            internal static SpreadsheetGear.ValidationType ParseType(IAnchorValue reader, string value)
            {
                switch (value)
                {
                    case "custom":
                        return SpreadsheetGear.ValidationType.Custom;
                    case "date":
                        return SpreadsheetGear.ValidationType.Date;
                    case "decimal":
                        return SpreadsheetGear.ValidationType.Decimal;
                    case "list":
                        return SpreadsheetGear.ValidationType.List;
                    case "none":
                        return SpreadsheetGear.ValidationType.InputOnly;
                    case "textLength":
                        return SpreadsheetGear.ValidationType.TextLength;
                    case "time":
                        return SpreadsheetGear.ValidationType.Time;
                    case "whole":
                        return SpreadsheetGear.ValidationType.WholeNumber;
                    default:
                        reader.ReportInvalidValue();
                        return SpreadsheetGear.ValidationType.Custom;
                }
            }

            /// <summary>
            /// Inverse of ParseType. WholeNumber, together with any value not listed, falls to
            /// "whole".
            /// </summary>
            internal static string FormatType(SpreadsheetGear.ValidationType type)
            {
                switch (type)
                {
                    case SpreadsheetGear.ValidationType.Custom:
                        return "custom";
                    case SpreadsheetGear.ValidationType.Date:
                        return "date";
                    case SpreadsheetGear.ValidationType.Decimal:
                        return "decimal";
                    case SpreadsheetGear.ValidationType.List:
                        return "list";
                    case SpreadsheetGear.ValidationType.InputOnly:
                        return "none";
                    case SpreadsheetGear.ValidationType.TextLength:
                        return "textLength";
                    case SpreadsheetGear.ValidationType.Time:
                        return "time";
                    default:
                        return "whole";
                }
            }

            /// <summary>
            /// Reads one string into the reader's shared Text buffer and copies it out. Both a
            /// zero-length string and a string that is a single NUL character come back as "".
            /// </summary>
            internal void ReadText(RecordWriter reader, ref string text)
            {
                text = "";
                reader.ReadString(ref reader.Text);
                if (reader.Text.Length() == 0 || (reader.Text.Length() == 1 && reader.Text.CharAt(0) == 0))
                {
                    text = "";
                    return;
                }
                text = reader.Text.ToString();
            }

            /// <summary>
            /// When the rule touches range, adds a clone whose areas are range intersected with
            /// this rule's areas. The list is created only on the first match, so it stays null
            /// when nothing intersects.
            /// </summary>
            internal void CollectIntersecting(Worksheet2.RangeImpl range, ref List<DataValidation> matches)
            {
                if (this.IntersectsCell(range))
                {
                    DataValidation copy = this.Clone();
                    // The clone's areas are first set to range, then cut down to this rule's
                    // areas.
                    copy.Ranges.Assign(range);
                    copy.Ranges.IntersectWith(this.Ranges);
                    if (matches == null)
                    {
                        matches = new List<DataValidation>();
                    }
                    matches.Add(copy);
                }
            }

            /// <summary>
            /// Decides whether the value of the cell at row in the given column object satisfies
            /// the rule. The row and that column are also used as the base cell for evaluating the
            /// formulas.
            /// </summary>
            internal bool IsValidValue(Calculation2 cell, int row)
            {
                // When blanks are ignored, an empty cell passes before any check.
                if (this.IgnoreBlanks() && !cell.HasValue(row))
                {
                    return true;
                }
                SpreadsheetGear.ValidationType type = this.ValidationType();
                BondFunctions.NumericResult value = this.ListSource;
                // For every type except Custom and InputOnly, the cell value is loaded into
                // ListSource, a NumericResult created once and reused. IsListMatch later reads the
                // value from there.
                if (type != SpreadsheetGear.ValidationType.Custom && type != SpreadsheetGear.ValidationType.InputOnly)
                {
                    if (value == null)
                    {
                        this.ListSource = value = new BondFunctions.NumericResult(false);
                    }
                    cell.GetValue(row, value, true);
                }
                double number;
                CalculationEngine engine = this.Owner.Ranges();
                int column = cell.Column;
                switch (type)
                {
                    // Custom passes only when formula1, evaluated at this cell, is not an error
                    // and converts to true. A Custom rule without formula1 always fails.
                    case SpreadsheetGear.ValidationType.Custom:
                        if (this.formula1.GetExpression() != null)
                        {
                            value = engine.Evaluate(this.Owner, this.formula1.GetExpression(), row, column, true);
                            bool result = value.ToBoolean(ref engine.Context.Current, false);
                            return !value.IsError() & result;
                        }
                        return false;
                    // The value must be a number with no fractional part: 3 passes and 3.5 fails.
                    // It then goes on to the bounds checks.
                    case SpreadsheetGear.ValidationType.WholeNumber:
                        if (!value.IsNumber())
                        {
                            return false;
                        }
                        number = value.Number;
                        if (Math.Floor(number) != number)
                        {
                            return false;
                        }
                        break;
                    case SpreadsheetGear.ValidationType.Decimal:
                        if (!value.IsNumber())
                        {
                            return false;
                        }
                        number = value.Number;
                        break;
                    // Dates and times must be numbers inside the date range for the workbook's
                    // 1900 or 1904 date system.
                    case SpreadsheetGear.ValidationType.Date:
                    case SpreadsheetGear.ValidationType.Time:
                        if (!value.IsNumber())
                        {
                            return false;
                        }
                        number = value.Number;
                        if (!DateValue.IsInDateRange(number, this.Owner.WorkbookImpl.Date1904))
                        {
                            return false;
                        }
                        break;
                    case SpreadsheetGear.ValidationType.InputOnly:
                        return true;
                    // The value is converted to text in the shared refBuffer. The text's length is
                    // what gets compared against the bounds, and a conversion that sets hpu()
                    // fails the check.
                    case SpreadsheetGear.ValidationType.TextLength:
                        engine.Context.Current.Reset();
                        value.ToText(ref engine.Context.Current, ref this.Owner.Workbook.refBuffer);
                        if (engine.Context.Current.hpu())
                        {
                            return false;
                        }
                        number = this.Owner.Workbook.refBuffer.Length();
                        break;
                    // Lists are matched by IsListMatch, which does no bounds check.
                    case SpreadsheetGear.ValidationType.List:
                        return this.IsListMatch(row, column);
                    default:
                        return true;
                }
                bool failed = false;
                // The lower bound comes from formula1. A missing formula1 yields double.MaxValue,
                // so a value of 5 passes only Less, LessEqual and NotEqual.
                double minimum = this.EvaluateNumber(this.formula1.GetExpression(), row, column, double.MaxValue, ref failed);
                if (failed)
                {
                    return false;
                }
                // comparison is negative, zero or positive as the value is below, equal to or
                // above the lower bound.
                int comparison = DoubleMath.Compare(ref number, ref minimum);
                switch (this.Operator2())
                {
                    // Both range operators also evaluate formula2. A missing formula2 yields
                    // double.MinValue, so Between then fails and NotBetween passes.
                    case SpreadsheetGear.ValidationOperator.Default:
                    case SpreadsheetGear.ValidationOperator.NotBetween:
                        double maximum = this.EvaluateNumber(this.formula2.GetExpression(), row, column, double.MinValue, ref failed);
                        if (failed)
                        {
                            return false;
                        }
                        int upperComparison = DoubleMath.Compare(ref number, ref maximum);
                        if (this.Operator2() == SpreadsheetGear.ValidationOperator.Default)
                        {
                            // Example with bounds 1 and 10: 5 gives comparisons 1 and -1 and
                            // passes Between. 12 gives an upper comparison of 1, so it fails
                            // Between and passes NotBetween.
                            return comparison >= 0 && upperComparison <= 0;
                        }
                        return comparison < 0 || upperComparison > 0;
                    case SpreadsheetGear.ValidationOperator.Equal:
                        return comparison == 0;
                    case SpreadsheetGear.ValidationOperator.Greater:
                        return comparison > 0;
                    case SpreadsheetGear.ValidationOperator.GreaterEqual:
                        return comparison >= 0;
                    case SpreadsheetGear.ValidationOperator.Less:
                        return comparison < 0;
                    case SpreadsheetGear.ValidationOperator.LessEqual:
                        return comparison <= 0;
                    case SpreadsheetGear.ValidationOperator.NotEqual:
                        return comparison != 0;
                    default:
                        return true;
                }
            }

            /// <summary>
            /// Returns the list items for a List rule evaluated at row, column, and sets
            /// isConstantList when they come from an array constant. ListHasBlankItems and
            /// ListItemSources are updated alongside the array. Referenced lists are cached by
            /// engine generation and cell, and constant lists stay cached while ListItems is
            /// non-null.
            /// </summary>
            internal string[] GetListItems(int row, int column, out bool isConstantList)
            {
                CalculationEngine engine = this.Owner.Ranges();
                isConstantList = false;
                BondFunctions.Expression expression = this.formula1.GetExpression();
                // With no formula, the list is empty; an existing empty array is reused instead of
                // allocating a new one.
                if (expression == null)
                {
                    this.ListHasBlankItems = false;
                    this.ListItemSources = null;
                    if (this.ListItems == null || this.ListItems.Length != 0)
                    {
                        this.ListItems = new string[0];
                    }
                }
                else if (expression is BondFunctions.ArrayFormula)
                {
                    this.ListHasBlankItems = false;
                    this.ListItemSources = null;
                    isConstantList = true;
                    // A constant list is split only when nothing is cached.
                    if (this.ListItems == null)
                    {
                        CalcEngine info = this.Owner.Workbook;
                        CharBuffer text = ((BondFunctions.ArrayFormula)(object)expression).GetText();
                        // Items are counted as one more than the number of '\0' separators, so an
                        // empty text gives one empty item.
                        int count = 1;
                        int length = text.Length();
                        for (int i = 0; i < length; i++)
                        {
                            if (text.CharAt(i) == 0)
                            {
                                count++;
                            }
                        }
                        this.ListItems = new string[count];
                        int position = 0;
                        for (int item = 0; item < count; item++)
                        {
                            info.refBuffer.SetLength(0);
                            while (position < length)
                            {
                                char current = text.CharAt(position++);
                                if (current == 0)
                                {
                                    break;
                                }
                                // Leading spaces of each item are dropped and later spaces kept:
                                // "a\0  b x " gives "a" and "b x ".
                                if (current != ' ' || info.refBuffer.Length() != 0)
                                {
                                    info.refBuffer.Append(current);
                                }
                            }
                            this.ListItems[item] = info.refBuffer.ToString();
                        }
                    }
                }
                else if (this.CachedVersion != engine.Generation() || this.CachedRow != row || this.CachedColumn != column)
                {
                    // The formula is evaluated again only when the engine generation or the cell
                    // differs from the cached one.
                    BondFunctions.Operand operand = engine.Evaluate(this.Owner, expression, row, column, false);
                    engine.Context.Current.BeginScope();
                    try
                    {
                        // The current generation and cell are recorded before the list is rebuilt.
                        this.CachedVersion = engine.ConsumeGeneration();
                        this.CachedRow = row;
                        this.CachedColumn = column;
                        this.ListHasBlankItems = false;
                        this.ListItemSources = null;
                        int rowCount = 0;
                        int columnCount = 0;
                        int rowOffset = 0;
                        int columnOffset = 0;
                        WorksheetBase sourceSheet = null;
                        Worksheet2 sheet = null;
                        // When evaluation sets hpu(), or the operand is of any other kind, both
                        // counts stay 0 and the list comes out empty.
                        if (!engine.Context.Current.hpu())
                        {
                            switch (operand.GetKind())
                            {
                                // A single cell reference is treated as a one-by-one area.
                                case BondFunctions.OperandKind.CellReference:
                                case BondFunctions.OperandKind.ExternalCellReference:
                                    rowCount = columnCount = 1;
                                    rowOffset = operand.Row;
                                    columnOffset = operand.Column;
                                    sourceSheet = operand.GetSheet();
                                    break;
                                case BondFunctions.OperandKind.Empty3:
                                case BondFunctions.OperandKind.Blank:
                                    rowCount = operand.RowCount();
                                    columnCount = operand.ColumnCount();
                                    rowOffset = operand.FirstRow;
                                    columnOffset = operand.FirstColumn;
                                    sourceSheet = operand.GetSheet();
                                    break;
                            }
                        }
                        // Only a single row or a single column is accepted. A 3 by 4 area gives an
                        // empty list, while a 5 by 1 area gives up to 5 items.
                        if (rowCount != 1 && columnCount != 1)
                        {
                            if (this.ListItems == null || this.ListItems.Length != 0)
                            {
                                this.ListItems = new string[0];
                            }
                            return this.ListItems;
                        }
                        // With a source sheet, the area is cut to the cells the sheet holds, never
                        // below one cell.
                        if (sourceSheet != null)
                        {
                            sheet = sourceSheet.SheetHost;
                            if (rowCount > columnCount)
                            {
                                // A vertical list stops at the referenced column's Count() minus
                                // the first row. Example: 1000 rows from row 2 with Count() 10
                                // gives min(1000, 8) = 8.
                                rowCount = operand.FirstColumn < sourceSheet.Count2() ? Math.Max(1, Math.Min(rowCount, sourceSheet.GetColumn(columnOffset).Count() - rowOffset)) : 1;
                            }
                            else
                            {
                                // A horizontal list stops at the sheet's Count2() minus the first
                                // column.
                                columnCount = Math.Max(1, Math.Min(columnCount, sourceSheet.Count2() - columnOffset));
                            }
                        }
                        this.ListItems = new string[Math.Max(rowCount, columnCount)];
                        BondFunctions.NumericResult scratch = engine.Context.Current.Scratch;
                        int filled = 0;
                        int visited = 0;
                        // Cells are visited in row-major order, and visited counts every position
                        // whether or not it is read.
                        for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
                        {
                            for (int columnIndex = 0; columnIndex < columnCount; columnIndex++)
                            {
                                // A cell is read only when there is no source sheet or IsHidden
                                // returns true for it. Other cells only advance visited.
                                if (sourceSheet == null || sourceSheet.IsHidden(rowIndex + rowOffset, columnIndex + columnOffset))
                                {
                                    engine.Context.Current.Reset();
                                    operand.GetValueAt(ref engine.Context.Current, rowIndex, columnIndex, scratch);
                                    if (sheet != null)
                                    {
                                        // Cells skipped before a read cell are back-filled with ""
                                        // and flag the list as having blanks. With cells read,
                                        // skipped, read, the list is x, "", z.
                                        while (filled < visited)
                                        {
                                            this.ListHasBlankItems = true;
                                            this.ListItems[filled++] = "";
                                        }
                                        // ListItemSources is allocated lazily and kept parallel to
                                        // ListItems. Back-filled slots keep a null source.
                                        if (this.ListItemSources == null)
                                        {
                                            this.ListItemSources = new BondFunctions.NumericResult[this.ListItems.Length];
                                        }
                                        // A copy of the value is stored, so the shared scratch
                                        // result can be reused for the next cell.
                                        BondFunctions.NumericResult source = this.ListItemSources[filled] = new BondFunctions.NumericResult(false);
                                        scratch.CopyTo(ref engine.Context.Current, source);
                                        if (source.IsText())
                                        {
                                            if (source.Text.IsEmpty())
                                            {
                                                this.ListHasBlankItems = true;
                                            }
                                            this.ListItems[filled] = source.Text.ToString();
                                        }
                                        else
                                        {
                                            // Non-text values take the sheet's text for that cell
                                            // rather than a conversion of the number.
                                            this.ListItems[filled] = sheet.GetValueText(rowIndex + rowOffset, columnIndex + columnOffset);
                                        }
                                        filled++;
                                    }
                                    else if (!engine.Context.Current.hpu())
                                    {
                                        // Without a sheet, values that set hpu() are skipped. The
                                        // rest are converted to text, and empty text marks the
                                        // list as having blanks.
                                        while (filled < visited)
                                        {
                                            this.ListHasBlankItems = true;
                                            this.ListItems[filled++] = "";
                                        }
                                        if (!scratch.IsText())
                                        {
                                            scratch.ToText(ref engine.Context.Current, ref scratch.Text);
                                        }
                                        if (scratch.Text.Length() == 0)
                                        {
                                            this.ListHasBlankItems = true;
                                        }
                                        this.ListItems[filled++] = scratch.Text.ToString();
                                    }
                                }
                                visited++;
                            }
                        }
                        // Skipped cells at the end are not back-filled, so the array is cut to the
                        // number of slots filled.
                        if (filled != this.ListItems.Length)
                        {
                            string[] trimmed = new string[filled];
                            ArrayCopy.Copy(this.ListItems, trimmed, filled);
                            this.ListItems = trimmed;
                        }
                    }
                    finally
                    {
                        // EndScope always pairs with the BeginScope above, even when the method
                        // returns early.
                        engine.Context.Current.EndScope();
                    }
                }
                return this.ListItems;
            }

            /// <summary>
            /// Tests ListSource, the cell value loaded by IsValidValue, against the rule's list
            /// items. It must be called only after that value has been loaded.
            /// </summary>
            internal bool IsListMatch(int row, int column)
            {
                CalculationEngine engine = this.Owner.Ranges();
                bool isConstantList;
                string[] items = this.GetListItems(row, column, out isConstantList);
                // When blanks are ignored and the list has a blank item, every value is accepted.
                if (this.IgnoreBlanks() & this.ListHasBlankItems)
                {
                    return true;
                }
                BondFunctions.OperandKind kind = this.ListSource.GetKind();
                // An error value is compared as its error name, treated as text.
                if (kind == BondFunctions.OperandKind.Invalid)
                {
                    this.ListSource.Text.Assign(engine.Book.ErrorNames().GetErrorName(this.ListSource.ErrorValue()));
                    kind = BondFunctions.OperandKind.Text2;
                }
                switch (kind)
                {
                    case BondFunctions.OperandKind.Text2:
                        for (int i = 0; i < items.Length; i++)
                        {
                            string item = items[i];
                            // Constant lists compare text with EqualsText; lists from cells or
                            // formulas use the locale's TextEquals.
                            if (isConstantList)
                            {
                                if (this.ListSource.Text.EqualsText(item))
                                {
                                    return true;
                                }
                            }
                            else if (this.Owner.GetLocale().TextEquals(ref this.ListSource.Text, item))
                            {
                                return true;
                            }
                        }
                        return false;
                    case BondFunctions.OperandKind.Number2:
                        BondFunctions.Operand scratch = engine.Context.Current.Scratch;
                        engine.Context.Current.SetSheet(this.Owner);
                        try
                        {
                            BondFunctions.NumericResult[] sources = this.ListItemSources;
                            // Items read from a sheet are matched numerically, and only against
                            // source values that are numbers. A cell holding the text "5" does not
                            // match the number 5.
                            if (sources != null)
                            {
                                for (int i = 0; i < sources.Length; i++)
                                {
                                    BondFunctions.NumericResult source = sources[i];
                                    if (source != null && source.IsNumber() && DoubleMath.Compare(ref source.Number, ref this.ListSource.Number) == 0)
                                    {
                                        return true;
                                    }
                                }
                                return false;
                            }
                            // Without sources, each item's text is converted to a number. The
                            // constant item "5" matches the value 5, and items that fail
                            // conversion are skipped.
                            for (int i = 0; i < items.Length; i++)
                            {
                                engine.Context.Current.Reset();
                                string item = items[i];
                                scratch.SetText(item);
                                double number = scratch.ToNumber(ref engine.Context.Current);
                                if (!engine.Context.Current.hpu() && DoubleMath.Compare(ref number, ref this.ListSource.Number) == 0)
                                {
                                    return true;
                                }
                            }
                        }
                        finally
                        {
                            // The owner sheet set on the context for conversion is cleared
                            // afterwards, even after a return from inside the loop.
                            engine.Context.Current.SetSheet(null);
                        }
                        break;
                }
                return false;
            }

            /// <summary>
            /// Evaluates a bound at the given cell. A null formula returns defaultValue without
            /// evaluating. failed is only ever set to true here, so callers start it at false.
            /// </summary>
            internal double EvaluateNumber(BondFunctions.Expression expression, int row, int column, double defaultValue, ref bool failed)
            {
                if (expression == null)
                {
                    return defaultValue;
                }
                CalculationEngine engine = this.Owner.Ranges();
                double number = engine.Evaluate(this.Owner, expression, row, column, true).ToNumber(ref engine.Context.Current);
                if (engine.Context.Current.hpu())
                {
                    failed = true;
                }
                return number;
            }

            /// <summary>
            /// Writes a text into the writer's shared Text buffer as a string. An empty text is
            /// written with WriteZeros(1) instead.
            /// </summary>
            internal void ReadSharedText(RecordWriter writer, string text)
            {
                if (text.Length != 0)
                {
                    writer.Text.Assign(text);
                    writer.WriteString(ref writer.Text);
                    return;
                }
                writer.WriteZeros(1);
            }

            /// <summary>
            /// Clears only the formulas; flags, texts and areas stay as they are.
            /// </summary>
            internal void Clear()
            {
                this.ClearFormulas();
            }

            internal void ClearFormulas()
            {
                // Unlike most mutators here, this notifies before both formulas are set to null.
                this.NotifyChanged();
                CalculationEngine engine = this.Owner.Ranges();
                this.formula1.SetExpression(engine, null);
                this.formula2.SetExpression(engine, null);
            }

            /// <summary>
            /// Number of areas as reported by Count(true).
            /// </summary>
            internal int GetRangeCount()
            {
                return this.Ranges.Count(true);
            }

            /// <summary>
            /// Moves the enumerator to the next area for which ClampToSheetLimits returns true.
            /// Areas it rejects still overwrite area, and the method returns false once the areas
            /// run out.
            /// </summary>
            internal bool TryNextRange(ref AreaSet2.AreaSetEnumerator enumerator, ref Range2 area)
            {
                while (enumerator.MoveNext())
                {
                    enumerator.GetCurrent(out area);
                    if (area.ClampToSheetLimits())
                    {
                        return true;
                    }
                }
                return false;
            }
        }
    }
}
