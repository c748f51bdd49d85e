/*
 * Index, intersection, union and area-list operations on an Operand that moves between states
 * (single cell, rectangular area, resolved or not, multi-area list, array buffers, plain scalars)
 * as each step runs, and conversions of it to numbers, text, positions, ranges and stored results.
 * The row bounds erv/erx, the column bounds err/ert and the anchor erw/ers are shared by nearly
 * every method. Most methods branch on the current state from esm() and end by calling SetState.
 * Bounds pass between methods through the EvalState fields EvalDepth (first row), RecursionLevel
 * (last row), Counter (first column) and FnNesting (last column), which Intersect and StoreResult
 * write and AssignReference and LoadBounds read. Binary range operations call ResolveRange on both
 * operands first so that each side is an Area or MultiArea. ArrayResult stores its items column by
 * column.
 */
using System;
using SpreadsheetGear;

internal partial class BondFunctions {
    internal partial class Operand : BondFunctions.NumericResult {
        /// <summary>
        /// Picks one element, row, column or area out of this operand, with Excel INDEX semantics
        /// for 1-based arguments where 0 means "whole row" or "whole column". The result replaces
        /// this operand's state, or an error is written through builder.
        /// </summary>
        internal void Index(ref CalculationEngine.EvalState builder, double row, double column, double area, int argumentCount) {
            // The negated form also rejects NaN, because every comparison with NaN is false, so
            // NaN or any negative argument gives #VALUE.
            if (!(row >= 0d && column >= 0d && area >= 0d)) {
                base.SetError(ref builder, ValueError.Value);
                return;
            }
            // Arguments too large to fit in an int give #REF instead.
            if (!(row < int.MaxValue && column < int.MaxValue && area < int.MaxValue)) {
                base.SetError(ref builder, ValueError.Ref);
                return;
            }
            // Converts to 0-based indexes, so an argument of 0 becomes -1, which later means "the
            // whole row" or "the whole column". For example row 3 becomes 2.
            int rowIndex = (int)row - 1;
            int columnIndex = (int)column - 1;
            int areaIndex = (int)area - 1;
            // With fewer than three arguments, a single-row source treats the lone index as a
            // column. On a 1x5 range, row 3 gives rowIndex 2, which is less than 5, so columnIndex
            // becomes 2 and rowIndex becomes -1.
            if (argumentCount < 3) {
                int rows = 0;
                int columns = 0;
                this.GetSize(ref rows, ref columns);
                if (rows == 1 && rowIndex >= 0 && rowIndex < columns) {
                    columnIndex = rowIndex;
                    rowIndex = -1;
                }
            }
            bool outOfRange;
            // Loops only so that a multi-area source, once narrowed to one area, is handled again
            // under its new single-area state.
            while (true) {
                RangeState kind = esm();
                if (kind == RangeState.MultiArea) {
                    // An area number past the end of the list is #REF. An area of 0 (index -1)
                    // leaves outOfRange false, which ends in #VALUE below.
                    if (areaIndex >= AreaCount) {
                        outOfRange = true;
                        break;
                    }
                    if (areaIndex < 0) {
                        outOfRange = false;
                        break;
                    }
                    // SelectArea turns the state into Area. Resetting areaIndex to 0 makes the
                    // single-area branch accept it on the next pass.
                    this.SelectArea(areaIndex);
                    areaIndex = 0;
                    continue;
                }
                switch (kind) {
                    case RangeState.Ranges:
                        if (areaIndex == 0) {
                            this.SetReferenceRange(ref builder, Ranges, rowIndex, columnIndex);
                            return;
                        }
                        // A single-area source accepts only area 1. A larger area number is #REF,
                        // and area 0 (index -1) falls through to #VALUE.
                        outOfRange = areaIndex > 0;
                        break;
                    case RangeState.Grid:
                        if (areaIndex == 0) {
                            this.SetGridRange(ref builder, Grid, rowIndex, columnIndex);
                            return;
                        }
                        outOfRange = areaIndex > 0;
                        break;
                    case RangeState.References:
                        if (areaIndex == 0) {
                            this.SetReferenceRange(ref builder, References, rowIndex, columnIndex);
                            return;
                        }
                        outOfRange = areaIndex > 0;
                        break;
                    case RangeState.Cells:
                        if (areaIndex == 0) {
                            this.SetGridRange(ref builder, Cells, rowIndex, columnIndex);
                            return;
                        }
                        outOfRange = areaIndex > 0;
                        break;
                    case RangeState.Area:
                    case RangeState.UnresolvedArea:
                        // Narrows the area in place. With rows 10..19 and rowIndex 3, all three
                        // row fields become 13. With rowIndex 10, 10+10 > 19 gives #REF.
                        if (rowIndex >= 0) {
                            if (erv + rowIndex > erx) {
                                outOfRange = true;
                                break;
                            }
                            erw = erv = erx = erv + rowIndex;
                        }
                        // Same narrowing for columns, checked against the last column ert before
                        // the sum is stored.
                        if (columnIndex >= 0) {
                            if (err + columnIndex > ert) {
                                outOfRange = true;
                                break;
                            }
                            // Columns are stored as short, so the sum is narrowed after the bounds
                            // check against ert.
                            ers = err = ert = (short)(err + columnIndex);
                        }
                        // The area number is checked only after the narrowing, so a wrong area
                        // number still ends in #REF or #VALUE even though the fields have already
                        // changed.
                        if (areaIndex != 0) {
                            outOfRange = areaIndex > 0;
                            break;
                        }
                        // Narrowing both dimensions to one cell turns the reference into a single
                        // cell, unresolved if it was unresolved.
                        if (erv == erx && err == ert)
                            base.SetState(kind == RangeState.Area ? RangeState.Cell : RangeState.UnresolvedCell);
                        return;
                    case RangeState.Cell:
                        // A single cell accepts only row and column indexes of 0 (argument 1) or
                        // -1 (argument 0).
                        if (rowIndex > 0 || columnIndex > 0) {
                            outOfRange = true;
                            break;
                        }
                        if (areaIndex == 0)
                            return;
                        outOfRange = areaIndex > 0;
                        break;
                    case RangeState.Number:
                        // A scalar acts as a 1x1 source. Unlike the other branches, an area of 0
                        // here counts as out of range and gives #REF.
                        if (areaIndex == 0 && rowIndex <= 0 && columnIndex <= 0)
                            return;
                        outOfRange = areaIndex >= 0;
                        break;
                    // Any other state, an Error included, leaves outOfRange false so the code
                    // below runs.
                    default:
                        outOfRange = false;
                        break;
                }
                break;
            }
            // Out-of-range requests become #REF.
            if (outOfRange) {
                base.SetError(ref builder, ValueError.Ref);
                return;
            }
            // A state that is already an error keeps its own error. Any other unhandled case
            // becomes #VALUE. Either way the error is copied into builder.
            if (!this.IsError())
                this.SetError(ValueError.Value);
            builder.SetError(this.GetError());
        }

        /// <summary>
        /// Takes a cell, a whole row or a whole column from a numeric shape. Row and column are at
        /// least -1 here, since they come from Index.
        /// </summary>
        internal void SetGridRange(ref CalculationEngine.EvalState builder, RangeShape shape, int row, int column) {
            int firstRow = row;
            int lastRow = row;
            int firstColumn = column;
            int lastColumn = column;
            // An index at or past the shape's extent gives #REF. -1 always passes this check.
            if (row < shape.RowCount() && column < shape.ColumnCount()) {
                // When both indexes are real, the result is a single number and no array is built.
                if (row >= 0 && column >= 0) {
                    base.SetNumber(shape.GetNumber(row, column));
                    return;
                }
                // -1 widens that dimension to the full extent. On a 4x3 shape, row -1 and column 1
                // give rows 0..3 and the single column 1.
                if (row == -1) {
                    firstRow = 0;
                    lastRow = shape.RowCount() - 1;
                }
                if (column == -1) {
                    firstColumn = 0;
                    lastColumn = shape.ColumnCount() - 1;
                }
                // When the source is this operand's own Cells buffer, it is cropped in place,
                // because copying into CreateNumberArray's result would resize that same buffer
                // first.
                if (shape == Cells) {
                    shape.Crop(firstRow, firstColumn, lastRow - firstRow + 1, lastColumn - firstColumn + 1);
                    return;
                }
                // Otherwise a Cells buffer of the selected size is made, which also switches the
                // state to Cells, and filled from the source.
                this.CreateNumberArray(lastRow - firstRow + 1, lastColumn - firstColumn + 1).CopyFrom(shape, firstRow, firstColumn, lastRow, lastColumn);
                return;
            }
            base.SetError(ref builder, ValueError.Ref);
        }

        /// <summary>
        /// Does the same as SetGridRange for arrays of mixed values. A single element is copied
        /// into this operand through CopyTo, and a row or column slice lands in the References
        /// buffer.
        /// </summary>
        internal void SetReferenceRange(ref CalculationEngine.EvalState builder, ArrayResult array, int row, int column) {
            int firstRow = row;
            int lastRow = row;
            int firstColumn = column;
            int lastColumn = column;
            if (row < array.RowCount() && column < array.ColumnCount()) {
                if (row >= 0 && column >= 0) {
                    array.GetItem(row, column).CopyTo(ref builder, this);
                    return;
                }
                if (row == -1) {
                    firstRow = 0;
                    lastRow = array.RowCount() - 1;
                }
                if (column == -1) {
                    firstColumn = 0;
                    lastColumn = array.ColumnCount() - 1;
                }
                int rowCount = lastRow - firstRow + 1;
                int columnCount = lastColumn - firstColumn + 1;
                // The in-place crop keeps the source from being overwritten by the resize that ᜁ
                // does on the same References buffer.
                if (array == References) {
                    array.Crop(firstRow, firstColumn, rowCount, columnCount);
                    return;
                }
                this.ᜁ(rowCount, columnCount).CopyFrom(array, firstRow, firstColumn, rowCount, columnCount);
                return;
            }
            base.SetError(ref builder, ValueError.Ref);
        }

        /// <summary>
        /// Range intersection (the space operator). Both operands are first turned into Area or
        /// MultiArea form, and the overlap becomes this operand's reference.
        /// </summary>
        internal void Intersect(ref CalculationEngine.EvalState builder, Operand first, Operand second) {
            first.ResolveRange(ref builder);
            second.ResolveRange(ref builder);
            // An error from resolving either side is applied to this operand.
            if (builder.HasError()) {
                this.ApplyError(ref builder);
                return;
            }
            // Operands on different sheets give #VALUE at the end of the method.
            if (first.Sheet == second.Sheet) {
                int firstCount = first.GetAreaCount();
                int secondCount = second.GetAreaCount();
                // Fast path for two single areas: the overlap is the largest first row or column
                // and the smallest last row or column, held in builder's bound fields for
                // AssignReference. Rows 2..5 and 4..9 give 4..5.
                if (firstCount == 1 && secondCount == 1) {
                    builder.EvalDepth = Math.Max(first.erv, second.erv);
                    builder.RecursionLevel = Math.Min(first.erx, second.erx);
                    builder.Counter = Math.Max(first.err, second.err);
                    builder.FnNesting = Math.Min(first.ert, second.ert);
                    // An empty overlap, where a first bound passes its matching last bound, gives
                    // #NULL.
                    if (builder.EvalDepth <= builder.RecursionLevel && builder.Counter <= builder.FnNesting) {
                        this.AssignReference(first.Sheet, ref builder);
                        return;
                    }
                    base.SetError(ref builder, ValueError.Null);
                    return;
                }
                // Every pair of areas is tested. The first hit is kept in single, so a result of
                // one area needs no array.
                int found = 0;
                Range2 firstArea, secondArea;
                Range2 single = default(Range2);
                for (int i = 0; i < firstCount; i++) {
                    for (int j = 0; j < secondCount; j++) {
                        first.GetArea(out firstArea, i);
                        second.GetArea(out secondArea, j);
                        // The area recorded is firstArea as it stands after the IntersectWith
                        // call.
                        if (firstArea.IntersectWith(secondArea)) {
                            if (found++ == 0) {
                                single = firstArea;
                            } else {
                                // builder.ValueArray is reused as scratch. When too short it is
                                // replaced by an array of exactly found entries, and the earlier
                                // found-1 entries are copied across only when there were some in
                                // it already (found > 2).
                                if (builder.ValueArray == null || builder.ValueArray.Length < found) {
                                    Range2[] areas = new Range2[found];
                                    if (found > 2)
                                        ArrayHelper.CopyArray(builder.ValueArray, areas, found - 1);
                                    builder.ValueArray = areas;
                                }
                                // On the second hit, the first hit moves out of single into slot
                                // 0, so the array holds every hit in order.
                                if (found == 2)
                                    builder.ValueArray[0] = single;
                                builder.ValueArray[found - 1] = firstArea;
                            }
                        }
                    }
                }
                // One overlap becomes a plain Area. Several become a copied multi-area list. None
                // gives #NULL.
                if (found == 1) {
                    this.SetSheetArea(first.Sheet, ref single);
                    return;
                }
                if (found != 0) {
                    this.SetAreaArray(first.Sheet, builder.ValueArray, found);
                    return;
                }
                base.SetError(ref builder, ValueError.Null);
                return;
            }
            base.SetError(ref builder, ValueError.Value);
        }

        /// <summary>
        /// True when the source's first and last cell references are the same non-null binding
        /// under ==. SetSource and AssignReference use the same test to bind straight to a sheet.
        /// </summary>
        internal bool IsSameSource() {
            ResolvedRef.Binding binding = Source.GetFirstCellRef();
            return binding != null && binding == Source.GetLastCellRef();
        }

        /// <summary>
        /// Makes sure the cells this reference points at are calculated. Returns false when a
        /// dependency is not ready yet. IsResolved caches success, so later calls return true at
        /// once.
        /// </summary>
        internal bool ResolveValue(ref CalculationEngine.EvalState builder) {
            if (!IsResolved) {
                // States that need no calculation, such as scalars and arrays, fall straight
                // through to IsResolved = true.
                switch (esm()) {
                    case RangeState.Cell:
                        return IsResolved = this.GetCellNode(ref builder).EnsureCalculated(ref builder);
                    case RangeState.Area:
                        return IsResolved = Sheet.TryCalculate(ref builder, this);
                    case RangeState.UnresolvedCell:
                        return IsResolved = this.GetSourceCellNode(ref builder).EnsureCalculated(ref builder);
                    case RangeState.UnresolvedArea:
                        return IsResolved = Source.TryEvaluate(ref builder, this);
                    case RangeState.MultiArea:
                    case RangeState.AreaList:
                        // Each area is loaded into the bound fields in turn and calculated. A
                        // failure returns false before CurrentIndex moves on, so the next call
                        // resumes at the same area.
                        while (true) {
                            if (!Sheet.TryCalculate(ref builder, this))
                                return false;
                            // The loop leaves after the last area, and CurrentIndex then equals
                            // AreaCount.
                            if (++CurrentIndex == AreaCount)
                                break;
                            erw = erv = Areas[CurrentIndex].FirstRow();
                            ers = err = (short)Areas[CurrentIndex].FirstColumn();
                            erx = Areas[CurrentIndex].LastRow();
                            ert = (short)Areas[CurrentIndex].LastColumn();
                        }
                        break;
                }
                IsResolved = true;
            }
            return true;
        }

        /// <summary>
        /// Gets the References buffer ready at the given size, resizing it if one exists or else
        /// allocating it, and makes References the current state. The buffer is returned for the
        /// caller to fill.
        /// </summary>
        internal ArrayResult ᜁ(int rows, int columns) {
            if (References != null)
                References.SetSize(rows, columns);
            else
                References = new ArrayResult(rows, columns);
            base.SetState(RangeState.References);
            return References;
        }

        /// <summary>
        /// Counterpart of ᜁ for the numeric Cells buffer. The existing buffer is reused when
        /// present, and the state becomes Cells.
        /// </summary>
        internal RangeShape CreateNumberArray(int rows, int columns) {
            if (Cells != null)
                Cells.Resize(rows, columns);
            else
                Cells = new RangeShape(rows, columns);
            base.SetState(RangeState.Cells);
            return Cells;
        }

        /// <summary>
        /// Widens a Cell into a one-cell Area by setting both bounds to the anchor. Area and Error
        /// stay as they are. Any other state gives #VALUE.
        /// </summary>
        internal void ResetRange(ref CalculationEngine.EvalState builder) {
            switch (esm()) {
                case RangeState.Cell:
                    erx = erv = erw;
                    ert = err = ers;
                    base.SetState(RangeState.Area);
                    return;
                case RangeState.Area:
                    return;
                case RangeState.Error:
                    return;
                default:
                    base.SetError(ref builder, ValueError.Value);
                    return;
            }
        }

        /// <summary>
        /// Turns any non-number state into a Number state, holding the value from ToNumber in els.
        /// </summary>
        internal void CheckFormula(ref CalculationEngine.EvalState builder) {
            if (this.IsNumber())
                return;
            els = this.ToNumber(ref builder);
            base.SetState(RangeState.Number);
        }

        /// <summary>
        /// Gets a reference ready for range set operations. A Cell becomes a one-cell Area, an
        /// AreaList is relabelled MultiArea, and a resolved area or a multi-area stays as it is.
        /// Errors are kept, and every other state gives #VALUE.
        /// </summary>
        internal void ResolveRange(ref CalculationEngine.EvalState builder) {
            switch (esm()) {
                case RangeState.Cell:
                    erx = erv = erw;
                    ert = err = ers;
                    base.SetState(RangeState.Area);
                    return;
                case RangeState.Area:
                case RangeState.MultiArea:
                    return;
                case RangeState.AreaList:
                    base.SetState(RangeState.MultiArea);
                    return;
                case RangeState.Error:
                    return;
                default:
                    base.SetError(ref builder, ValueError.Value);
                    return;
            }
        }

        /// <summary>
        /// Turns a reference into 1-based row numbers (forRows) or column numbers, either as one
        /// scalar or as an array with one entry per row or column.
        /// </summary>
        internal void ConvertToPositions(ref CalculationEngine.EvalState builder, bool forRows, bool asArray) {
            // Cells collapse to their anchor. Multi-area references give #REF. Scalars and arrays
            // give #VALUE.
            switch (esm()) {
                case RangeState.Cell:
                case RangeState.UnresolvedCell:
                    erv = erx = erw;
                    err = ert = ers;
                    break;
                case RangeState.Area:
                case RangeState.UnresolvedArea:
                    break;
                case RangeState.MultiArea:
                    base.SetError(ref builder, ValueError.Ref);
                    return;
                case RangeState.Error:
                    return;
                default:
                    base.SetError(ref builder, ValueError.Value);
                    return;
            }
            if (forRows) {
                if (!asArray) {
                    // A one-row reference gives its own row. 0-based row 4 returns 5.
                    if (erv == erx) {
                        base.SetNumber(erv + 1);
                        return;
                    }
                    // A taller reference is offset by builder.MinIndex. Rows 4..9 with MinIndex 2
                    // give row 6, returned as 7. An offset past the last row gives #N/A.
                    int targetRow = erv + builder.MinIndex;
                    if (targetRow <= erx) {
                        base.SetNumber(targetRow + 1);
                        return;
                    }
                    base.SetError(ref builder, ValueError.NA);
                    return;
                }
                // The array form is a column vector. Rows 4..6 give 5, 6, 7.
                this.CreateNumberArray(erx - erv + 1, 1);
                for (int r = erv; r <= erx; r++)
                    Cells.SetNumber(r - erv, 0, r + 1);
                return;
            }
            // The column path works the same way but offsets by builder.MaxIndex and returns a row
            // vector when asArray is set.
            if (!asArray) {
                if (err == ert) {
                    base.SetNumber(err + 1);
                    return;
                }
                int targetColumn = err + builder.MaxIndex;
                if (targetColumn <= ert) {
                    base.SetNumber(targetColumn + 1);
                    return;
                }
                base.SetError(ref builder, ValueError.NA);
                return;
            }
            this.CreateNumberArray(1, ert - err + 1);
            for (int c = err; c <= ert; c++)
                Cells.SetNumber(0, c - err, c + 1);
        }

        /// <summary>
        /// Turns the operand into text in elt. A state that is not handled, such as a reference, is
        /// dereferenced and the switch runs again until it hits a scalar.
        /// </summary>
        internal void CoerceToText(ref CalculationEngine.EvalState builder) {
            while (true) {
                switch (esm()) {
                    case RangeState.Empty:
                        elt.SetText(0);
                        base.SetState(RangeState.Text);
                        return;
                    case RangeState.Text:
                        return;
                    case RangeState.Number:
                        elt.SetText(0);
                        elt.AppendNumber(els, 15, builder.GetFormulaContext());
                        base.SetState(RangeState.Text);
                        return;
                    case RangeState.Logical:
                        elt.Assign(builder.GetFormulaContext().BooleanText(this.GetBoolean()));
                        base.SetState(RangeState.Text);
                        return;
                    // The error is passed to builder, and the operand is left holding empty text.
                    case RangeState.Error:
                        builder.SetError(this.GetError());
                        elt.SetText(0);
                        base.SetState(RangeState.Text);
                        return;
                }
                this.Dereference(ref builder);
            }
        }

        /// <summary>
        /// Range union (the colon operator). All areas of both operands are folded through
        /// ExpandToInclude into one starting from first's area 0, and the result is stored as a
        /// single Area on the shared sheet.
        /// </summary>
        internal void ApplyCombine(ref CalculationEngine.EvalState builder, Operand first, Operand second) {
            first.ResolveRange(ref builder);
            second.ResolveRange(ref builder);
            if (builder.HasError()) {
                this.ApplyError(ref builder);
                return;
            }
            // Operands on different sheets give #VALUE.
            if (first.Sheet == second.Sheet) {
                Range2 union, area;
                int count = first.GetAreaCount();
                first.GetArea(out union, 0);
                for (int i = 1; i < count; i++) {
                    first.GetArea(out area, i);
                    union.ExpandToInclude(area);
                }
                count = second.GetAreaCount();
                for (int i = 0; i < count; i++) {
                    second.GetArea(out area, i);
                    union.ExpandToInclude(area);
                }
                this.SetSheetArea(first.Sheet, ref union);
                return;
            }
            base.SetError(ref builder, ValueError.Value);
        }

        /// <summary>
        /// Gives the sheet and the top-left anchor (erw, ers) for a Cell or Area whose sheet has a
        /// SheetHost. Any other case returns false with the outputs cleared.
        /// </summary>
        internal bool TryGetCell(out Worksheet2 sheet, out int row, out int column) {
            sheet = Sheet.SheetHost;
            if (sheet != null) {
                switch (esm()) {
                    case RangeState.Cell:
                        row = erw;
                        column = ers;
                        return true;
                    case RangeState.Area:
                        row = erw;
                        column = ers;
                        return true;
                }
            }
            sheet = null;
            row = 0;
            column = 0;
            return false;
        }

        /// <summary>
        /// Builds a range object for the reference. Returns null when there is no sheet or host, or
        /// when the state is not a reference.
        /// </summary>
        internal Worksheet2.RangeImpl ToRange() {
            if (Sheet != null) {
                Worksheet2 sheet = Sheet.SheetHost;
                if (sheet != null) {
                    switch (esm()) {
                        case RangeState.Cell:
                            return new Worksheet2.RangeImpl(sheet, erw, ers);
                        case RangeState.Area:
                            return new Worksheet2.RangeImpl(sheet, new Range2(erv, err, erx, ert));
                        case RangeState.MultiArea:
                        case RangeState.AreaList:
                            // The areas are copied into a new array, so the returned range does
                            // not share this operand's Areas buffer, which later calls reuse.
                            Range2[] areas = new Range2[AreaCount];
                            ArrayHelper.CopyArray(Areas, areas, AreaCount);
                            return new Worksheet2.RangeImpl.MultiAreaRange(sheet, areas);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Narrows the range to the one area at the given index.
        /// </summary>
        internal void SelectArea(int index) {
            // The chosen area becomes the reference through SetSheetArea, which also sets the
            // state to Area and clears IsResolved.
            Range2 area;
            this.GetArea(out area, index);
            this.SetSheetArea(Sheet, ref area);
        }

        /// <summary>
        /// Loads a numeric matrix into the Cells buffer, keeping its shape.
        /// </summary>
        public void SetArray(double[,] numbers) {
            int rows = numbers.GetLength(0);
            int columns = numbers.GetLength(1);
            this.CreateNumberArray(rows, columns);
            for (int i = 0; i < rows; i++) {
                for (int j = 0; j < columns; j++) {
                    double number = numbers[i, j];
                    double magnitude = Math.Abs(number);
                    // This test fails for infinities and for NaN, since NaN compares false. Either
                    // case sets #NUM and stops, leaving later cells unwritten.
                    if (magnitude <= double.MaxValue) {
                        // Magnitudes below the smallest normal double, 2.2250738585072014E-308,
                        // are stored as 0, so subnormal values are flushed.
                        if (magnitude >= 2.2250738585072014E-308)
                            Cells.SetNumber(i, j, number);
                        else
                            Cells.SetNumber(i, j, 0d);
                    } else {
                        this.SetError(ValueError.Num);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Loads a matrix of mixed values into the References buffer. Each element sets the state
        /// of its own item.
        /// </summary>
        public void SetArray(object[,] values) {
            int rows = values.GetLength(0);
            int columns = values.GetLength(1);
            // The item objects come from the References buffer that ᜁ gets ready.
            this.ᜁ(rows, columns);
            for (int i = 0; i < rows; i++) {
                for (int j = 0; j < columns; j++) {
                    object value = values[i, j];
                    NumericResult item = References.GetItem(i, j);
                    if (value is double) {
                        double number = (double)value;
                        double magnitude = Math.Abs(number);
                        if (magnitude <= double.MaxValue) {
                            if (magnitude >= 2.2250738585072014E-308)
                                item.SetNumber(number);
                            else
                                item.SetZero();
                        } else {
                            item.SetError(ValueError.Num);
                        }
                    } else if (value is string) {
                        item.SetText((string)value);
                    } else if (value is bool) {
                        item.SetBoolean((bool)value);
                    } else if (value is ValueError) {
                        item.SetError((ValueError)value);
                    } else if (value == null) {
                        item.SetEmpty();
                    } else {
                        // An element of a type not handled above marks its item #VALUE and stops
                        // filling, so later items keep whatever they held before.
                        item.SetError(ValueError.Value);
                        return;
                    }
                }
            }
        }

        internal void SetEmpty() {
            base.SetState(RangeState.Empty);
        }

        /// <summary>
        /// Writes the operand's value into result. A builder that already has an error, or any
        /// branch that sets one, ends in WriteError instead.
        /// </summary>
        internal void StoreValue(ref CalculationEngine.EvalState builder, ref Worksheet2.ValueSink result) {
            if (builder.HasNoError()) {
                switch (esm()) {
                    case RangeState.Number:
                        result.SetNumber(ref builder, this.GetNumber());
                        return;
                    case RangeState.Text:
                        builder.StoreValue(ref result, ref elt);
                        return;
                    case RangeState.Logical:
                        builder.StoreValue(ref result, this.GetBoolean());
                        return;
                    case RangeState.Error:
                        builder.StoreValue(ref result, this.GetError());
                        return;
                    case RangeState.Cell:
                        this.GetCellNode(ref builder).ToRecord(ref builder, ref result);
                        return;
                    case RangeState.UnresolvedCell:
                        this.GetSourceCellNode(ref builder).ToRecord(ref builder, ref result);
                        return;
                    case RangeState.References:
                        // For array states, FindArrayResult picks the element to store. When it
                        // finds none the result is #N/A.
                        NumericResult referenceItem = builder.FindArrayResult(References);
                        if (referenceItem != null) {
                            referenceItem.WriteRecord(ref builder, ref result);
                            return;
                        }
                        builder.SetError(ValueError.NA);
                        break;
                    case RangeState.Cells:
                        result.SetNumber(ref builder, builder.FindArrayResult(Cells));
                        return;
                    case RangeState.Ranges:
                        NumericResult rangeItem = builder.FindArrayResult(Ranges);
                        if (rangeItem != null) {
                            rangeItem.WriteRecord(ref builder, ref result);
                            return;
                        }
                        builder.SetError(ValueError.NA);
                        break;
                    case RangeState.Grid:
                        result.SetNumber(ref builder, builder.FindArrayResult(Grid));
                        return;
                    case RangeState.Area:
                        this.GetAreaNode(ref builder).ToRecord(ref builder, ref result);
                        return;
                    case RangeState.UnresolvedArea:
                        builder.SetError(ValueError.Ref);
                        break;
                    case RangeState.MultiArea:
                    case RangeState.AreaList:
                        builder.SetError(ValueError.Value);
                        break;
                    // Empty sets no error, so it falls through and is stored as the number 0.
                    case RangeState.Empty:
                        break;
                    default:
                        builder.SetError(ValueError.Null);
                        break;
                }
                if (builder.HasNoError()) {
                    result.SetNumber(ref builder, 0d);
                    return;
                }
            }
            builder.WriteError(ref result);
        }

        /// <summary>
        /// Makes the operand a single cell on a known sheet. IsResolved is cleared so the cell is
        /// calculated again before it is read.
        /// </summary>
        internal void SetSheet(WorksheetBase sheet, int row, int column) {
            erw = row;
            ers = (short)column;
            Sheet = sheet;
            IsResolved = false;
            base.SetState(RangeState.Cell);
        }

        /// <summary>
        /// Binds to a cell through an area reference. When the source's first and last bindings are
        /// the same and yield a sheet, the operand becomes a plain Cell.
        /// </summary>
        internal void SetSource(AreaReference source, int row, int column) {
            erw = row;
            ers = (short)column;
            IsResolved = false;
            ResolvedRef.Binding binding = source.GetFirstCellRef();
            if (binding != null && binding == source.GetLastCellRef()) {
                Sheet = binding.GetCellRef();
                if (Sheet != null) {
                    base.SetState(RangeState.Cell);
                    return;
                }
            }
            // Otherwise the source is kept, the sheet is cleared, and the bounds collapse onto the
            // anchor, giving an UnresolvedCell that later goes through Source.
            Source = source;
            Sheet = null;
            RangeFlags = 0;
            erv = erx = erw;
            err = ert = ers;
            base.SetState(RangeState.UnresolvedCell);
        }

        /// <summary>
        /// Makes an Area from the bounds that an earlier step left in builder's scratch fields,
        /// such as the overlap computed in Intersect.
        /// </summary>
        internal void AssignReference(WorksheetBase sheet, ref CalculationEngine.EvalState builder) {
            erw = erv = builder.EvalDepth;
            ers = err = (short)builder.Counter;
            erx = builder.RecursionLevel;
            ert = (short)builder.FnNesting;
            Sheet = sheet;
            IsResolved = false;
            base.SetState(RangeState.Area);
        }

        /// <summary>
        /// Sets all six bound fields from area, with the anchor at its top-left, and makes the
        /// state an Area. Columns are narrowed to short.
        /// </summary>
        internal void SetSheetArea(WorksheetBase sheet, ref Range2 area) {
            erw = erv = area.FirstRow();
            ers = err = (short)area.FirstColumn();
            erx = area.LastRow();
            ert = (short)area.LastColumn();
            Sheet = sheet;
            IsResolved = false;
            base.SetState(RangeState.Area);
        }

        /// <summary>
        /// Same bounds source as the overload above, but through an area reference. It binds
        /// straight to a sheet only when the first and last bindings match, and otherwise becomes
        /// an UnresolvedArea.
        /// </summary>
        internal void AssignReference(AreaReference source, ref CalculationEngine.EvalState builder) {
            erw = erv = builder.EvalDepth;
            ers = err = (short)builder.Counter;
            erx = builder.RecursionLevel;
            ert = (short)builder.FnNesting;
            IsResolved = false;
            ResolvedRef.Binding binding = source.GetFirstCellRef();
            if (binding != null && binding == source.GetLastCellRef()) {
                Sheet = binding.GetCellRef();
                if (Sheet != null) {
                    base.SetState(RangeState.Area);
                    return;
                }
            }
            Source = source;
            Sheet = null;
            RangeFlags = 0;
            base.SetState(RangeState.UnresolvedArea);
        }

        /// <summary>
        /// Expects Areas[0..count) to be filled already. Area 0 is loaded into the bound fields and
        /// CurrentIndex is reset, so ResolveValue starts from the first area.
        /// </summary>
        internal void SetAreaList(WorksheetBase sheet, int count) {
            Sheet = sheet;
            AreaCount = count;
            base.SetState(RangeState.MultiArea);
            IsResolved = false;
            CurrentIndex = 0;
            erw = erv = Areas[0].FirstRow();
            ers = err = (short)Areas[0].FirstColumn();
            erx = Areas[0].LastRow();
            ert = (short)Areas[0].LastColumn();
        }

        internal void SetAreaArray(WorksheetBase sheet, Range2[] areas, int count) {
            // The Areas buffer is grown only when too small, so it is reused across calls.
            if (Areas == null || count > Areas.Length)
                Areas = new Range2[count];
            ArrayHelper.CopyArray(areas, Areas, count);
            this.SetAreaList(sheet, count);
        }

        /// <summary>
        /// Because of the Conditional attribute, the compiler drops calls to this method from
        /// builds that do not define DEBUG.
        /// </summary>
        [System.Diagnostics.Conditional("DEBUG")]
        internal void Trace() {
        }

        /// <summary>
        /// Needs Areas to be non-null. The buffer grows by one slot when full, and the slot at
        /// index AreaCount is set to a rows x columns area anchored at 0,0.
        /// </summary>
        internal void AddArea(int rows, int columns) {
            if (AreaCount == Areas.Length)
                Array.Resize(ref Areas, AreaCount + 1);
            Areas[AreaCount].SetBounds(0, 0, rows - 1, columns - 1);
            base.SetState(RangeState.AreaList);
        }

        /// <summary>
        /// Exchanges the References buffers with other, so nothing is copied. Only this operand
        /// changes state, to References.
        /// </summary>
        internal void SwapReferences(Operand other) {
            ArrayResult references = other.References;
            other.References = References;
            References = references;
            base.SetState(RangeState.References);
        }

        /// <summary>
        /// Exchanges this operand's Cells buffer with the caller's slot. When this operand had
        /// none, the caller gets a fresh empty RangeShape, so the slot is never left null.
        /// </summary>
        internal void SwapCells(ref RangeShape shape) {
            RangeShape previous = Cells;
            Cells = shape;
            if ((shape = previous) == null)
                shape = new RangeShape();
            base.SetState(RangeState.Cells);
        }

        /// <summary>
        /// Passes the operand's value to the builder's running aggregate. Numbers and converted
        /// text are added, TRUE adds 1 and FALSE adds nothing, and numeric arrays add a sum
        /// together with a count.
        /// </summary>
        internal void StoreResult(ref CalculationEngine.EvalState builder) {
            switch (esm()) {
                case RangeState.Cell:
                    this.GetCellNode(ref builder).Resolve(ref builder);
                    return;
                case RangeState.Area:
                    // References first go through PrepareRange and are then handed to the sheet or
                    // the source.
                    this.PrepareRange(ref builder);
                    Sheet.ClearRange(ref builder);
                    return;
                case RangeState.UnresolvedCell:
                case RangeState.UnresolvedArea:
                    this.PrepareRange(ref builder);
                    Source.Assign(ref builder);
                    return;
                case RangeState.MultiArea:
                case RangeState.AreaList:
                    // Each area's bounds are loaded into builder's scratch fields before
                    // ClearRange, the same fields that AssignReference reads.
                    for (int i = 0; i < AreaCount; i++) {
                        builder.EvalDepth = Areas[i].FirstRow();
                        builder.Counter = Areas[i].FirstColumn();
                        builder.RecursionLevel = Areas[i].LastRow();
                        builder.FnNesting = Areas[i].LastColumn();
                        Sheet.ClearRange(ref builder);
                    }
                    return;
                case RangeState.Number:
                    builder.RangeState.Add(els);
                    return;
                case RangeState.References:
                    References.Store(ref builder);
                    return;
                case RangeState.Cells:
                    builder.AddTotals(Cells.SumValues(), Cells.CountValues());
                    return;
                case RangeState.Ranges:
                    Ranges.Store(ref builder);
                    return;
                case RangeState.Grid:
                    builder.AddTotals(Grid.SumValues(), Grid.CountValues());
                    return;
                case RangeState.Logical:
                    if (this.GetBoolean())
                        builder.RangeState.Add(1d);
                    return;
                case RangeState.Text:
                    // Text is added after conversion by builder.TextToNumber.
                    builder.RangeState.Add(builder.TextToNumber(ref elt));
                    return;
                case RangeState.Error:
                    builder.SetError(this.GetError());
                    return;
                case RangeState.Empty:
                    return;
                default:
                    builder.SetError(ValueError.Value);
                    return;
            }
        }

        /// <summary>
        /// Builds a swapped copy of the operand's values, with dimensions reversed, using target's
        /// buffers as the destination where needed. A builder error instead becomes this operand's
        /// error.
        /// </summary>
        internal void ApplyTarget(ref CalculationEngine.EvalState builder, Operand target) {
            if (builder.HasNoError()) {
                switch (esm()) {
                    default:
                        return;
                    case RangeState.Cell:
                        this.Dereference(ref builder);
                        return;
                    case RangeState.Area:
                        // An area is read element by element into a References buffer sized
                        // columns x rows. Items are stored column by column, so index r*columns+c
                        // is item (c, r), and source cell (r, c) lands at (c, r).
                        int rows = 1;
                        int columns = 1;
                        this.GetSize(ref rows, ref columns);
                        if (References != null)
                            References.SetSize(columns, rows);
                        else
                            References = new ArrayResult(columns, rows);
                        int index = 0;
                        for (int r = 0; r < rows; r++) {
                            for (int c = 0; c < columns; c++) {
                                NumericResult item = References.ItemAt(index++);
                                this.CopyElementTo(ref builder, r, c, item);
                            }
                        }
                        base.SetState(RangeState.References);
                        // After the area becomes an array, builder is switched into array mode.
                        builder.EnterArrayMode();
                        return;
                    case RangeState.References:
                        // Target's References buffer is sized with row and column counts swapped,
                        // then filled, and swapped into this operand.
                        target.ᜁ(this.ᜐ().ColumnCount(), this.ᜐ().RowCount()).Assign(this.ᜐ());
                        this.SwapReferences(target);
                        return;
                    case RangeState.Cells:
                        if (this.GetNumberArray().ᜅ()) {
                            this.GetNumberArray().icj();
                            return;
                        }
                        // The transposed numbers are built in target's Cells and then swapped in,
                        // so this operand does not overwrite the buffer it is reading from.
                        target.CreateNumberArray(this.GetNumberArray().ColumnCount(), this.GetNumberArray().RowCount()).ᜂ(this.GetNumberArray());
                        this.SwapCells(ref target.Cells);
                        return;
                    case RangeState.Ranges:
                        target.ᜁ(this.GetRangeArray().ColumnCount(), this.GetRangeArray().RowCount()).Assign(this.GetRangeArray());
                        this.SwapReferences(target);
                        return;
                    case RangeState.Grid:
                        // When this operand already owns a Cells buffer separate from the grid,
                        // that buffer is reused with swapped dimensions instead of borrowing
                        // target's.
                        if (Cells != null && Cells != this.GetGridShape()) {
                            Cells.Resize(this.GetGridShape().ColumnCount(), this.GetGridShape().RowCount());
                            Cells.ᜂ(this.GetGridShape());
                            base.SetState(RangeState.Cells);
                            return;
                        }
                        target.CreateNumberArray(this.GetGridShape().ColumnCount(), this.GetGridShape().RowCount()).ᜂ(this.GetGridShape());
                        this.SwapCells(ref target.Cells);
                        return;
                    case RangeState.UnresolvedCell:
                    case RangeState.UnresolvedArea:
                    case RangeState.MultiArea:
                    case RangeState.AreaList:
                        base.SetError(ref builder, ValueError.Value);
                        return;
                }
            }
            this.SetError(builder.GetError());
        }

        /// <summary>
        /// Appends other's areas to this operand's list, giving a MultiArea on their shared sheet.
        /// Operands on different sheets give #VALUE.
        /// </summary>
        internal void AppendAreas(ref CalculationEngine.EvalState builder, Operand other) {
            ResolveRange(ref builder);
            other.ResolveRange(ref builder);
            if (builder.HasError()) {
                this.ApplyError(ref builder);
                return;
            }
            if (Sheet == other.Sheet) {
                int count = GetAreaCount();
                int otherCount = other.GetAreaCount();
                int total = count + otherCount;
                if (Areas == null || total > Areas.Length) {
                    // Capacity grows to whichever is larger, double the old length or the needed
                    // total, so repeated appends do not reallocate every time.
                    Range2[] areas = new Range2[Math.Max(Areas != null ? Areas.Length * 2 : 0, total)];
                    // Old entries are copied only when count > 1. A single area is read back from
                    // the bound fields through GetArea below, because the Areas buffer may not
                    // hold it.
                    if (count > 1)
                        ArrayHelper.CopyArray(Areas, areas, count);
                    Areas = areas;
                }
                if (count == 1)
                    this.GetArea(out Areas[0], 0);
                // A single area from other comes from its bound fields in the same way. Otherwise
                // its stored list is copied after this operand's entries.
                if (otherCount == 1)
                    other.GetArea(out Areas[count], 0);
                else
                    ArrayHelper.CopyArrayRange(other.Areas, 0, Areas, count, otherCount);
                AreaCount = total;
                base.SetState(RangeState.MultiArea);
                CurrentIndex = 0;
                return;
            }
            base.SetError(ref builder, ValueError.Value);
        }

        /// <summary>
        /// Loads bounds from builder's scratch fields. The state changes to Cell only when the
        /// bounds cover one cell, and otherwise it is left as it is.
        /// </summary>
        internal void LoadBounds(ref CalculationEngine.EvalState builder) {
            erw = erv = builder.EvalDepth;
            ers = err = (short)builder.Counter;
            erx = builder.RecursionLevel;
            ert = (short)builder.FnNesting;
            IsResolved = false;
            if (erv == erx && err == ert)
                base.SetState(RangeState.Cell);
        }
    }

    internal sealed partial class ArrayResult {
        /// <summary>
        /// Row-major order is not used. The element at (row, column) sits at column * rows + row.
        /// </summary>
        private NumericResult[] Items;
        /// <summary>
        /// rows is an int and columns a ushort. Matches compares these two fields directly.
        /// </summary>
        private int rows;
        private ushort columns;
        private byte Flags;

        /// <summary>
        /// The hash combines the dimensions with every item's value hash, so it fits Matches,
        /// which compares shape and values.
        /// </summary>
        public int GetContentHash() {
            // The dimensions are mixed in first, so arrays holding the same items in different
            // shapes are unlikely to share a hash.
            int hash = HashUtil.CombineTwo(this.RowCount(), this.ColumnCount());
            int count = this.Count();
            NumericResult[] items = Items;
            for (int i = 0; i < count; i++)
                hash = HashUtil.CombineTwo(hash, items[i].GetValueHash());
            return hash;
        }

        internal bool Matches(ArrayResult other) {
            // Shapes must match before the items are compared in storage order.
            if (rows != other.rows || columns != other.columns)
                return false;
            int count = this.Count();
            NumericResult[] items = Items;
            NumericResult[] otherItems = other.Items;
            for (int i = 0; i < count; i++)
                if (!items[i].ValueEquals(otherItems[i]))
                    return false;
            return true;
        }

        internal NumericResult ItemAt(int index) {
            return Items[index];
        }

        /// <summary>
        /// Storage is column by column. In a 3-row array, (1, 2) maps to index 2*3+1 = 7.
        /// </summary>
        internal NumericResult GetItem(int row, int column) {
            return Items[column * rows + row];
        }

        internal int GetIndex(int row, int column) {
            return column * rows + row;
        }
    }
}
