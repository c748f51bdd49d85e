internal partial class Worksheet2 : WorksheetBase, SpreadsheetGear.IWorksheet, SpreadsheetGear.ISheet, SpreadsheetGear.IPrintable, SpreadsheetGear.Advanced.Cells.IValues, IWorksheetExtras, SpreadsheetGear.ITab, IEqualityKey<Worksheet2> {
    internal partial class RangeImpl : SpreadsheetGear.IRange, System.Collections.IEnumerable, SpreadsheetGear.IPrintable, SpreadsheetGear.IHyperlinks {
        /// <summary>
        /// Converts the height in points to twips, checks it as a row height, and writes it to
        /// every area of the range. A zero height takes a separate bit pattern and leaves the
        /// per-row levels alone. Spans covering all rows rewrite the sheet-wide defaults instead of
        /// per-row levels. One change event is raised only after the last area.
        /// </summary>
        private void ApplyBorderWeight(double height) {
            MetricsProvider.ValidateRowHeight(height);
            sheet.PrepareEdit();
            this.NotifyRangeChanged(true, false, false);
            // Twips are points times 20, rounded: 12.75 becomes 255 and 15 becomes 300. A result
            // of 0 selects the zero-height branch at every step below.
            int twips = (int)System.Math.Round(height * 20d);
            int firstRow = area.FirstRow();
            int lastRow = area.LastRow();
            int areaIndex = 0;
            // -297 is the complement of 296 (256 + 32 + 8), so AND-ing with it clears those three
            // bits before the new flags are OR-ed in.
            int mask = -297;
            // A zero height sets bits 32 and 8 (40). A non-zero height sets bit 32 only. The
            // default word and the per-row words both get this same pair.
            int flags = twips == 0 ? 40 : 32;
            while (true) {
                // Both scroll boundaries are computed from the current scroll rows before the
                // flags below are changed. They are stored only after the update.
                int first = sheet.FindHiddenBoundary(ref sheet.CellFlags, firstRow, lastRow, twips == 0, sheet.CellGrid.GetUnfrozenScrollRow());
                int last = sheet.FindHiddenBoundary(ref sheet.CellFlags, firstRow, lastRow, twips == 0, sheet.CellGrid.GetLastPaneScrollRow());
                // Rows 0 to 1048575 are every row of the sheet. A narrower span only stamps its
                // own rows' levels, and a zero height stamps none.
                if (firstRow != 0 || lastRow != 1048575) {
                    if (twips != 0) {
                        sheet.CellLevels.SetRange(firstRow, lastRow, twips);
                    }
                } else {
                    // For a whole-sheet span, the default flag word takes the new bits. For a
                    // non-zero height, the per-row levels are cleared so that the new default
                    // level applies to every row.
                    sheet.CellFlags.SetDefault(sheet.CellFlags.GetDefault() & mask | flags);
                    if (twips != 0) {
                        sheet.CellLevels.Clear();
                        sheet.CellLevels.SetDefault(twips);
                    }
                }
                // The per-row flag words in the span are updated in both branches, so rows that
                // already carry an explicit word also get the new bits.
                sheet.CellFlags.Update(firstRow, lastRow, mask, flags);
                sheet.CellGrid.SetUnfrozenScrollRow(first);
                sheet.CellGrid.SetLastPaneScrollRow(last);
                // A null area array ends the loop after the first pass, which already handled the
                // single area.
                Range2[] areas = this.GetAreas();
                if (areas == null) {
                    break;
                }
                // The first pass used `area`, so counting resumes at index 1. With three areas
                // there are passes for 0, 1 and 2, then the increment reaches 3 and the loop
                // stops.
                if (++areaIndex == areas.Length) {
                    break;
                }
                firstRow = areas[areaIndex].FirstRow();
                lastRow = areas[areaIndex].LastRow();
            }
            // Raised once for the whole call, not once per area.
            this.RaiseChange(PageState.Value6);
        }
        /// <summary>
        /// The mode shares storage with the start cell's Kind byte. SetMode truncates the value to
        /// a byte.
        /// </summary>
        internal EntireFlags Mode() {
            return (EntireFlags)area.start.Kind;
        }
        private void SetMode(EntireFlags value) {
            area.start.Kind = (byte)value;
        }
        /// <summary>
        /// A range of several areas. The first area also becomes the base `area`, so index 0 of the
        /// array and `area` describe the same block.
        /// </summary>
        internal sealed class MultiAreaRange : RangeImpl {
            private readonly Range2[] areas;
            /// <summary>
            /// The array must hold at least one element. An empty array throws
            /// IndexOutOfRangeException when areas[0] is read.
            /// </summary>
            internal MultiAreaRange(Worksheet2 sheet, Range2[] areas) : base(sheet, areas[0]) {
                this.areas = areas;
            }
            internal MultiAreaRange(Worksheet2 sheet, Range2[] areas, EntireFlags mode) : base(sheet, areas[0], mode) {
                this.areas = areas;
            }
            internal override Range2[] GetAreas() {
                return this.areas;
            }
            /// <summary>
            /// The count includes the first area, so a two-block selection reports 2.
            /// </summary>
            internal override int AreaCount2() {
                return this.areas.Length;
            }
        }
        /// <summary>
        /// A live view over a range's areas. The indexer and Count ask the range on every call, so
        /// they follow later changes to it.
        /// </summary>
        private sealed class AreaCollection : SpreadsheetGear.IAreas, System.Collections.IEnumerable {
            private RangeImpl range;
            public SpreadsheetGear.IRange this[int index] {
                get {
                    return this.range.GetArea(index);
                }
            }
            public SpreadsheetGear.IWorkbookSet WorkbookSet {
                get {
                    return this.range.GetWorkbookSet();
                }
            }
            public int Count {
                get {
                    return this.range.AreaCount2();
                }
            }
            /// <summary>
            /// Builds fresh RangeImpl objects at the moment of enumeration. A null area array
            /// yields one range built from `area`. Index 0 always comes from `area`, and the rest
            /// come from the array.
            /// </summary>
            public System.Collections.IEnumerator GetEnumerator() {
                Range2[] areas = this.range.GetAreas();
                RangeImpl[] ranges = new RangeImpl[areas == null ? 1 : areas.Length];
                for (int i = 0; i < ranges.Length; i++) {
                    ranges[i] = new RangeImpl(this.range.sheet, i == 0 ? this.range.area : areas[i]);
                }
                return ranges.GetEnumerator();
            }
            internal AreaCollection(RangeImpl range) {
                this.range = range;
            }
        }
        /// <summary>
        /// A lazily loaded, cached summary of the borders of every cell in the owner range. Eight
        /// Border objects hold per-edge results. The collection's own fields merge the outer edges
        /// of every area. Any getter reloads all of it when the sheet version has moved on, and
        /// every setter builds a BorderUpdate and applies it to the whole owner range.
        /// </summary>
        private sealed class BorderCollection : SpreadsheetGear.IBorders {
            /// <summary>
            /// Becomes true when the first outer edge seeds the collection-level values during a
            /// load. It is reset at the start of each load.
            /// </summary>
            internal bool initialized;
            private readonly Border[] edges;
            private ColorValue colorValue;
            private bool colorIsDefined;
            private SpreadsheetGear.LineStyle lineStyleValue;
            private bool lineStyleIsDefined;
            /// <summary>
            /// Sheet version at the last completed load. While it matches the sheet's version,
            /// EnsureLoaded returns at once.
            /// </summary>
            private long lastVersion;
            private readonly RangeImpl owner;
            private SpreadsheetGear.BorderWeight weightValue;
            private bool weightIsDefined;
            /// <summary>
            /// Does not load. The returned Border loads when one of its members is read. The index
            /// is cast to int, so values outside 0 to 7 throw.
            /// </summary>
            public SpreadsheetGear.IBorder this[SpreadsheetGear.BordersIndex index] {
                get {
                    return edges[(int)index];
                }
            }
            /// <summary>
            /// Counts the edges that received at least one merged edge during the last load.
            /// </summary>
            public int Count {
                get {
                    this.EnsureLoaded();
                    int count = 0;
                    for (int i = 0; i < edges.Length; i++) {
                        if (edges[i].isDefined) {
                            count++;
                        }
                    }
                    return count;
                }
            }
            public SpreadsheetGear.IWorkbookSet WorkbookSet {
                get {
                    return this.owner.GetWorkbookSet();
                }
            }
            public SpreadsheetGear.Color Color {
                get {
                    this.EnsureLoaded();
                    return this.colorValue.ToColor(this.owner.sheet.Application, true);
                }
                // Save runs before the update. The six non-diagonal edge kinds are marked, so both
                // diagonals keep their colour.
                set {
                    this.Save();
                    BorderUpdate update;
                    update = default(BorderUpdate);
                    update.MarkEdgesChanged();
                    update.SetColorValue(ColorValue.FromColor(value, true));
                    update.Apply(this.owner);
                }
            }
            public bool ColorDefined {
                get {
                    this.EnsureLoaded();
                    return this.colorIsDefined;
                }
            }
            public int ColorIndex {
                get {
                    this.EnsureLoaded();
                    return this.colorValue.ToColorIndex(this.owner.sheet.Application, true);
                }
                // Same path as Color, but the value is a palette index turned into a ColorValue.
                set {
                    this.Save();
                    BorderUpdate update;
                    update = default(BorderUpdate);
                    update.MarkEdgesChanged();
                    update.SetColorValue(ColorValue.FromColorIndex(value));
                    update.Apply(this.owner);
                }
            }
            public SpreadsheetGear.LineStyle LineStyle {
                get {
                    this.EnsureLoaded();
                    return this.lineStyleValue;
                }
                // Changes the line kind of the six non-diagonal edges. ApplyEdge combines the new
                // style with each edge's existing weight.
                set {
                    this.Save();
                    BorderUpdate update;
                    update = default(BorderUpdate);
                    update.MarkEdgesChanged();
                    update.SetLineStyle(value);
                    update.Apply(this.owner);
                }
            }
            public bool LineStyleDefined {
                get {
                    this.EnsureLoaded();
                    return this.lineStyleIsDefined;
                }
            }
            public SpreadsheetGear.Themes.ColorSchemeIndex ThemeColor {
                get {
                    this.EnsureLoaded();
                    return this.colorValue.GetThemeColor(true);
                }
                // SetThemeColor also marks the colour as changed, and ApplyEdge keeps each edge's
                // existing raw tint with the new theme colour.
                set {
                    this.Save();
                    BorderUpdate update;
                    update = default(BorderUpdate);
                    update.MarkEdgesChanged();
                    update.SetThemeColor(value);
                    update.Apply(this.owner);
                }
            }
            public double TintAndShade {
                get {
                    this.EnsureLoaded();
                    return this.colorValue.GetTint();
                }
                // The tint is sent as a whole colour value through FromTint. Neither the theme
                // flag nor the tint flag is set, so ApplyEdge stores that value as is rather than
                // combining it with the edge's theme colour.
                set {
                    this.Save();
                    BorderUpdate update;
                    update = default(BorderUpdate);
                    update.MarkEdgesChanged();
                    update.SetColorValue(ColorValue.FromTint(value));
                    update.Apply(this.owner);
                }
            }
            public SpreadsheetGear.BorderWeight Weight {
                get {
                    this.EnsureLoaded();
                    return this.weightValue;
                }
                // Changes the line kind of the six non-diagonal edges. ApplyEdge combines the new
                // weight with each edge's existing line style.
                set {
                    this.Save();
                    BorderUpdate update;
                    update = default(BorderUpdate);
                    update.MarkEdgesChanged();
                    update.SetWeight(value);
                    update.Apply(this.owner);
                }
            }
            public bool WeightDefined {
                get {
                    this.EnsureLoaded();
                    return this.weightIsDefined;
                }
            }
            /// <summary>
            /// Creates one Border per index 0 to 7, cast to BordersIndex. No cell data is read
            /// until a getter runs.
            /// </summary>
            internal BorderCollection(RangeImpl owner) {
                this.owner = owner;
                edges = new Border[8];
                for (int i = 0; i < 8; i++) {
                    edges[i] = new Border(this, (SpreadsheetGear.BordersIndex)i);
                }
            }
            /// <summary>
            /// The first edge merged after a reset seeds colour, style and weight and marks all
            /// three defined. Each later edge clears a Defined flag where it differs, but the
            /// stored value stays that of the first edge. For example, thin black followed by thin
            /// red leaves ColorDefined false while style and weight stay defined. A style or weight
            /// mismatch clears both of those flags together.
            /// </summary>
            private void MergeBorder(BorderEdge edge) {
                if (initialized) {
                    if (ColorValue.AreDifferent(this.colorValue, edge.GetColor())) {
                        this.colorIsDefined = false;
                    }
                    if (this.lineStyleValue != edge.GetLineStyle() || this.weightValue != edge.GetWeight()) {
                        this.lineStyleIsDefined = this.weightIsDefined = false;
                        return;
                    }
                } else {
                    this.colorValue = edge.GetColor();
                    this.colorIsDefined = true;
                    this.lineStyleValue = edge.GetLineStyle();
                    this.lineStyleIsDefined = true;
                    this.weightValue = edge.GetWeight();
                    this.weightIsDefined = true;
                    initialized = true;
                }
            }
            /// <summary>
            /// Sends the edge to the per-index Border, not to the collection-level values.
            /// </summary>
            private void MergeEdge(BorderEdge edge, SpreadsheetGear.BordersIndex index) {
                edges[(int)index].MergeBorder(edge);
            }
            /// <summary>
            /// Sorts one cell's sides into outer or inside edges of the area. A side on the area
            /// boundary counts as outer: it is merged into the collection-level values and compared
            /// with the facing edge of the cell just outside the area. For a 3x3 area at rows 5 to
            /// 7, the cell in row 5 sends its top to EdgeTop, after checking row 4's bottom. The
            /// cell in row 6 sends its top to InsideHorizontal.
            /// </summary>
            private void ApplyCellBorders(CellRecord cell, Range2 area, int row, int column) {
                CellBorders borders = cell.GetBorders();
                BorderEdge top = borders.GetEdge(SpreadsheetGear.BordersIndex.EdgeTop);
                BorderEdge left = borders.GetEdge(SpreadsheetGear.BordersIndex.EdgeLeft);
                BorderEdge bottom = borders.GetEdge(SpreadsheetGear.BordersIndex.EdgeBottom);
                BorderEdge right = borders.GetEdge(SpreadsheetGear.BordersIndex.EdgeRight);
                BorderEdge diagonalDown = borders.GetEdge(SpreadsheetGear.BordersIndex.DiagonalDown);
                BorderEdge diagonalUp = borders.GetEdge(SpreadsheetGear.BordersIndex.DiagonalUp);
                // Sides start as inside edges and are switched to outer ones below. A one-row area
                // makes the same cell's top and bottom both outer.
                SpreadsheetGear.BordersIndex topIndex = SpreadsheetGear.BordersIndex.InsideHorizontal;
                SpreadsheetGear.BordersIndex bottomIndex = SpreadsheetGear.BordersIndex.InsideHorizontal;
                SpreadsheetGear.BordersIndex leftIndex = SpreadsheetGear.BordersIndex.InsideVertical;
                SpreadsheetGear.BordersIndex rightIndex = SpreadsheetGear.BordersIndex.InsideVertical;
                if (row == area.FirstRow()) {
                    this.MergeBorder(top);
                    // Row 0 has no row above, so no neighbour comparison is made.
                    if (row > 0) {
                        this.MergeNeighbor(ref top, row - 1, column, SpreadsheetGear.BordersIndex.EdgeBottom);
                    }
                    topIndex = SpreadsheetGear.BordersIndex.EdgeTop;
                }
                if (row == area.LastRow()) {
                    this.MergeBorder(bottom);
                    // 1048575 is the last row index, so the last row has no row below to compare.
                    if (row < 1048575) {
                        this.MergeNeighbor(ref bottom, row + 1, column, SpreadsheetGear.BordersIndex.EdgeTop);
                    }
                    bottomIndex = SpreadsheetGear.BordersIndex.EdgeBottom;
                }
                if (column == area.FirstColumn()) {
                    this.MergeBorder(left);
                    // Column 0 has no column to its left. At the other end, 16383 is the last
                    // column index.
                    if (column > 0) {
                        this.MergeNeighbor(ref left, row, column - 1, SpreadsheetGear.BordersIndex.EdgeRight);
                    }
                    leftIndex = SpreadsheetGear.BordersIndex.EdgeLeft;
                }
                if (column == area.LastColumn()) {
                    this.MergeBorder(right);
                    if (column < 16383) {
                        this.MergeNeighbor(ref right, row, column + 1, SpreadsheetGear.BordersIndex.EdgeLeft);
                    }
                    rightIndex = SpreadsheetGear.BordersIndex.EdgeRight;
                }
                // `top`, `left`, `right` and `bottom` may have been replaced by a higher-priority
                // neighbour edge above. An inside border shared by two cells is merged from both
                // of them.
                this.MergeEdge(top, topIndex);
                this.MergeEdge(left, leftIndex);
                this.MergeEdge(right, rightIndex);
                this.MergeEdge(bottom, bottomIndex);
                this.MergeEdge(diagonalDown, SpreadsheetGear.BordersIndex.DiagonalDown);
                this.MergeEdge(diagonalUp, SpreadsheetGear.BordersIndex.DiagonalUp);
            }
            /// <summary>
            /// Returns at once when the sheet version is unchanged. Otherwise it resets every flag
            /// and walks each area column by column. It always visits the first and last row of a
            /// column, and for the rows between it moves by ClampToMaxExtent steps instead of
            /// reading every row. The version is recorded after each area pass.
            /// </summary>
            private void EnsureLoaded() {
                Worksheet2 sheet = this.owner.sheet;
                if (this.lastVersion == sheet.GetVersion()) {
                    return;
                }
                sheet.Synchronize();
                initialized = false;
                int areaCount;
                Range2 area;
                for (int i = 0; i < edges.Length; i++) {
                    edges[i].isDefined = false;
                }
                sheet.Application.GetLayout();
                {
                    areaCount = this.owner.AreaCount2();
                    int areaIndex = 0;
                    for (; areaIndex < areaCount; areaIndex++) {
                        // Index 0 reads `area`, so GetAreas is consulted only when AreaCount2
                        // reports more than one area.
                        area = areaIndex == 0 ? this.owner.area : this.owner.GetAreas()[areaIndex];
                        for (int lastColumn = area.LastColumn(), column = area.FirstColumn(); column <= lastColumn; column++) {
                            int row = area.FirstRow();
                            int lastRow = area.LastRow();
                            CellRecord cell = sheet.GetCell(row, column);
                            this.ApplyCellBorders(cell, area, row, column);
                            // A one-row area stops after the first visit. For rows 5 to 6, row
                            // becomes 6, the inner loop is skipped (6 < 6 is false), and row 6 is
                            // visited as the last row below.
                            if ((row = row + 1) <= lastRow) {
                                int next;
                                // Visits rows strictly between the first and last. The next row is
                                // the smallest value ClampToMaxExtent gives for this column and,
                                // on the area's outer columns, for the adjacent column outside,
                                // since that column feeds MergeNeighbor. The loop only moves on
                                // when that value exceeds `row`.
                                for (; row < lastRow; row = next) {
                                    cell = sheet.GetCell(row, column);
                                    this.ApplyCellBorders(cell, area, row, column);
                                    next = row;
                                    sheet.ClampToMaxExtent(ref next, column);
                                    if (column == area.FirstColumn() && column != 0) {
                                        int leftNext = row;
                                        sheet.ClampToMaxExtent(ref leftNext, column - 1);
                                        if (leftNext < next) {
                                            next = leftNext;
                                        }
                                    }
                                    if (column == area.LastColumn() && column != 16383) {
                                        int rightNext = row;
                                        sheet.ClampToMaxExtent(ref rightNext, column + 1);
                                        if (rightNext < next) {
                                            next = rightNext;
                                        }
                                    }
                                }
                                // The last row is visited separately, so it is always checked
                                // whatever steps the loop took.
                                cell = sheet.GetCell(lastRow, column);
                                this.ApplyCellBorders(cell, area, lastRow, column);
                            }
                        }
                        // Inside the area loop, so the version is stored once any area has been
                        // walked. With no areas it is never stored and the next read loads again.
                        this.lastVersion = sheet.GetVersion();
                    }
                }
            }
            /// <summary>
            /// Every setter calls this before building its update.
            /// </summary>
            private void Save() {
                this.owner.MergeCells2();
            }
            /// <summary>
            /// Reads the facing edge of the adjacent cell. When ComparePriority reports it as
            /// higher (&gt; 0), it replaces the caller's edge for the later MergeEdge and is also
            /// merged into the collection-level values. On a tie, the cell's own edge is kept.
            /// </summary>
            private void MergeNeighbor(ref BorderEdge edge, int row, int column, SpreadsheetGear.BordersIndex index) {
                BorderEdge neighbor = this.owner.sheet.GetCell(row, column).GetBorders().GetEdge(index);
                if (neighbor.ComparePriority(false, edge, false, this.owner.sheet.Application) > 0) {
                    edge = neighbor;
                    this.MergeBorder(edge);
                }
            }
            /// <summary>
            /// One edge kind's view of the owner range. Its values are filled by the parent's load,
            /// and every getter triggers that load, so reading one edge refreshes all eight.
            /// Setters change only this edge kind.
            /// </summary>
            private sealed class Border : IBorderWithColor, SpreadsheetGear.IBorder {
                internal bool isDefined;
                private readonly BorderCollection parent;
                private ColorValue colorValue;
                private bool colorIsDefined;
                private SpreadsheetGear.BordersIndex edgeKind;
                private SpreadsheetGear.LineStyle lineStyleValue;
                private bool lineStyleIsDefined;
                private SpreadsheetGear.BorderWeight weightValue;
                private bool weightIsDefined;
                public SpreadsheetGear.IWorkbookSet WorkbookSet {
                    get {
                        return parent.WorkbookSet;
                    }
                }
                public SpreadsheetGear.Color Color {
                    get {
                        this.EnsureLoaded();
                        return this.colorValue.ToColor(parent.owner.sheet.Application, true);
                    }
                    set {
                        this.Save();
                        BorderUpdate update;
                        update = default(BorderUpdate);
                        // Marks only this edge's kind, so an inside or diagonal edge can be set on
                        // its own.
                        update.MarkChanged(this.edgeKind);
                        update.SetColorValue(ColorValue.FromColor(value, true));
                        update.Apply(parent.owner);
                    }
                }
                /// <summary>
                /// The colour as stored (palette, theme or RGB), as the format dialogs set it.
                /// </summary>
                public ColorValue Color3() {
                    this.EnsureLoaded();
                    return this.colorValue;
                }
                /// <summary>
                /// Writes the ColorValue unchanged to this edge kind, the same as SetColorSetting.
                /// </summary>
                public void Color2(ColorValue value) {
                    this.Save();
                    BorderUpdate update;
                    update = default(BorderUpdate);
                    update.MarkChanged(this.edgeKind);
                    update.SetColorValue(value);
                    update.Apply(parent.owner);
                }
                public bool ColorDefined {
                    get {
                        this.EnsureLoaded();
                        return this.colorIsDefined;
                    }
                }
                public int ColorIndex {
                    get {
                        this.EnsureLoaded();
                        return this.colorValue.ToColorIndex(parent.owner.sheet.Application, true);
                    }
                    set {
                        this.Save();
                        BorderUpdate update;
                        update = default(BorderUpdate);
                        update.MarkChanged(this.edgeKind);
                        update.SetColorValue(ColorValue.FromColorIndex(value));
                        update.Apply(parent.owner);
                    }
                }
                public SpreadsheetGear.LineStyle LineStyle {
                    get {
                        this.EnsureLoaded();
                        return this.lineStyleValue;
                    }
                    set {
                        this.Save();
                        BorderUpdate update;
                        update = default(BorderUpdate);
                        update.MarkChanged(this.edgeKind);
                        update.SetLineStyle(value);
                        update.Apply(parent.owner);
                    }
                }
                public bool LineStyleDefined {
                    get {
                        this.EnsureLoaded();
                        return this.lineStyleIsDefined;
                    }
                }
                public SpreadsheetGear.Themes.ColorSchemeIndex ThemeColor {
                    get {
                        this.EnsureLoaded();
                        return this.colorValue.GetThemeColor(true);
                    }
                    set {
                        this.Save();
                        BorderUpdate update;
                        update = default(BorderUpdate);
                        update.MarkChanged(this.edgeKind);
                        update.SetThemeColor(value);
                        update.Apply(parent.owner);
                    }
                }
                public double TintAndShade {
                    get {
                        this.EnsureLoaded();
                        return this.colorValue.GetTint();
                    }
                    set {
                        this.Save();
                        BorderUpdate update;
                        update = default(BorderUpdate);
                        update.MarkChanged(this.edgeKind);
                        update.SetColorValue(ColorValue.FromTint(value));
                        update.Apply(parent.owner);
                    }
                }
                public SpreadsheetGear.BorderWeight Weight {
                    get {
                        this.EnsureLoaded();
                        return this.weightValue;
                    }
                    set {
                        this.Save();
                        BorderUpdate update;
                        update = default(BorderUpdate);
                        update.MarkChanged(this.edgeKind);
                        update.SetWeight(value);
                        update.Apply(parent.owner);
                    }
                }
                public bool WeightDefined {
                    get {
                        this.EnsureLoaded();
                        return this.weightIsDefined;
                    }
                }
                internal Border(BorderCollection parent, SpreadsheetGear.BordersIndex edgeKind) {
                    this.parent = parent;
                    this.edgeKind = edgeKind;
                }
                /// <summary>
                /// Same merge rule as the collection-level one: the first edge seeds the values,
                /// and later edges only clear Defined flags. `isDefined` is the flag that Count
                /// checks.
                /// </summary>
                internal void MergeBorder(BorderEdge edge) {
                    if (isDefined) {
                        if (ColorValue.AreDifferent(this.colorValue, edge.GetColor())) {
                            this.colorIsDefined = false;
                        }
                        if (this.lineStyleValue != edge.GetLineStyle() || this.weightValue != edge.GetWeight()) {
                            this.lineStyleIsDefined = this.weightIsDefined = false;
                            return;
                        }
                    } else {
                        this.colorValue = edge.GetColor();
                        this.colorIsDefined = true;
                        this.lineStyleValue = edge.GetLineStyle();
                        this.lineStyleIsDefined = true;
                        this.weightValue = edge.GetWeight();
                        this.weightIsDefined = true;
                        isDefined = true;
                    }
                }
                private void EnsureLoaded() {
                    parent.EnsureLoaded();
                }
                internal void Save() {
                    parent.Save();
                }
                /// <summary>
                /// Returns the colour as stored, after loading, without conversion to a Color or an
                /// index.
                /// </summary>
                public ColorValue GetColorSetting() {
                    this.EnsureLoaded();
                    return this.colorValue;
                }
                public void SetColorSetting(ColorValue value) {
                    this.Save();
                    BorderUpdate update;
                    update = default(BorderUpdate);
                    update.MarkChanged(this.edgeKind);
                    update.SetColorValue(value);
                    update.Apply(parent.owner);
                }
            }
        }
        /// <summary>
        /// Collects one change: which edge kinds to rewrite and which property (colour, theme,
        /// tint, style or weight) to set. It starts from default, then callers mark the edges, set
        /// the property and call Apply. `edge` is scratch space for the edge being rewritten.
        /// </summary>
        private struct BorderUpdate {
            private BorderEdge edge;
            private ColorValue colorSetting;
            private bool colorChanged;
            private bool diagonalDownChanged;
            private bool diagonalUpChanged;
            private bool edgeBottomChanged;
            private bool edgeLeftChanged;
            private bool edgeRightChanged;
            private bool edgeTopChanged;
            private bool insideHorizontalChanged;
            private bool insideVerticalChanged;
            private SpreadsheetGear.LineStyle lineStyleValue;
            private bool lineStyleChanged;
            private SpreadsheetGear.Themes.ColorSchemeIndex themeColorValue;
            private bool themeColorChanged;
            private short tintValue;
            private bool tintChanged;
            private SpreadsheetGear.BorderWeight weightValue;
            private bool weightChanged;
            /// <summary>
            /// Marks the six non-diagonal kinds. Diagonals change only through MarkChanged.
            /// </summary>
            internal void MarkEdgesChanged() {
                this.edgeBottomChanged = this.edgeLeftChanged = this.edgeRightChanged = this.edgeTopChanged = this.insideHorizontalChanged = this.insideVerticalChanged = true;
            }
            /// <summary>
            /// Index values outside the eight listed cases are ignored.
            /// </summary>
            internal void MarkChanged(SpreadsheetGear.BordersIndex index) {
                switch (index) {
                default:
                    return;
                case SpreadsheetGear.BordersIndex.DiagonalDown:
                    this.diagonalDownChanged = true;
                    return;
                case SpreadsheetGear.BordersIndex.DiagonalUp:
                    this.diagonalUpChanged = true;
                    return;
                case SpreadsheetGear.BordersIndex.EdgeBottom:
                    this.edgeBottomChanged = true;
                    return;
                case SpreadsheetGear.BordersIndex.EdgeLeft:
                    this.edgeLeftChanged = true;
                    return;
                case SpreadsheetGear.BordersIndex.EdgeRight:
                    this.edgeRightChanged = true;
                    return;
                case SpreadsheetGear.BordersIndex.EdgeTop:
                    this.edgeTopChanged = true;
                    return;
                case SpreadsheetGear.BordersIndex.InsideHorizontal:
                    this.insideHorizontalChanged = true;
                    return;
                case SpreadsheetGear.BordersIndex.InsideVertical:
                    this.insideVerticalChanged = true;
                    return;
                }
            }
            /// <summary>
            /// Brings the cell state up to date, then walks the range with a cursor that includes
            /// every cell. At each position it picks the sides to rewrite from the position against
            /// the area's bounds and from the changed flags. Where the cursor reports a row or
            /// column change, the inside flag is used instead of the outer-edge flag. One change
            /// event follows the walk.
            /// </summary>
            internal void Apply(RangeImpl range) {
                range.GetCellState(false, false, false, true);
                CellCursor cursor = new CellCursor(range, true);
                while (cursor.GetCurrentCell() != null) {
                    int row = cursor.GetRow();
                    int column = cursor.GetColumn();
                    if (cursor.Area.ContainsColumn(column)) {
                        if (row <= cursor.Area.FirstColumn()) {
                            // With IsRowChanged true, this side is rewritten when insideVertical
                            // is flagged. Otherwise it is rewritten when edgeLeft is flagged.
                            if (cursor.IsRowChanged() ? this.insideVerticalChanged : this.edgeLeftChanged) {
                                this.ApplyEdgeAt(ref cursor, SpreadsheetGear.BordersIndex.EdgeLeft);
                            }
                        } else if (row <= cursor.Area.LastColumn() && this.insideVerticalChanged) {
                            this.ApplyEdgeAt(ref cursor, SpreadsheetGear.BordersIndex.EdgeLeft);
                        }
                        if (row >= cursor.Area.LastColumn()) {
                            if (cursor.IsRowChanged() ? this.insideVerticalChanged : this.edgeRightChanged) {
                                this.ApplyEdgeAt(ref cursor, SpreadsheetGear.BordersIndex.EdgeRight);
                            }
                        } else if (row >= cursor.Area.FirstColumn() && this.insideVerticalChanged) {
                            this.ApplyEdgeAt(ref cursor, SpreadsheetGear.BordersIndex.EdgeRight);
                        }
                    }
                    if (cursor.Area.ContainsRow(row)) {
                        if (column <= cursor.Area.FirstRow()) {
                            if (cursor.IsColumnChanged() ? this.insideHorizontalChanged : this.edgeTopChanged) {
                                this.ApplyEdgeAt(ref cursor, SpreadsheetGear.BordersIndex.EdgeTop);
                            }
                        } else if (column <= cursor.Area.LastRow() && this.insideHorizontalChanged) {
                            this.ApplyEdgeAt(ref cursor, SpreadsheetGear.BordersIndex.EdgeTop);
                        }
                        if (column >= cursor.Area.LastRow()) {
                            if (cursor.IsColumnChanged() ? this.insideHorizontalChanged : this.edgeBottomChanged) {
                                this.ApplyEdgeAt(ref cursor, SpreadsheetGear.BordersIndex.EdgeBottom);
                            }
                        } else if (column >= cursor.Area.FirstRow() && this.insideHorizontalChanged) {
                            this.ApplyEdgeAt(ref cursor, SpreadsheetGear.BordersIndex.EdgeBottom);
                        }
                    }
                    // Diagonals are written only for positions that the area contains.
                    if (cursor.Area.Contains(column, row)) {
                        if (this.diagonalDownChanged) {
                            this.ApplyEdgeAt(ref cursor, SpreadsheetGear.BordersIndex.DiagonalDown);
                        }
                        if (this.diagonalUpChanged) {
                            this.ApplyEdgeAt(ref cursor, SpreadsheetGear.BordersIndex.DiagonalUp);
                        }
                    }
                    // Flush is the only call in the loop that can move the cursor, so the loop
                    // ends when it leaves no current cell.
                    cursor.Flush();
                }
                range.RaiseChange(PageState.Value3);
            }
            /// <summary>
            /// Only colorChanged is set, so ApplyEdge stores this value unchanged.
            /// </summary>
            internal void SetColorValue(ColorValue value) {
                colorSetting = value;
                this.colorChanged = true;
            }
            internal void SetLineStyle(SpreadsheetGear.LineStyle value) {
                this.lineStyleValue = value;
                this.lineStyleChanged = true;
            }
            /// <summary>
            /// ApplyEdge pairs this theme colour with the raw tint already on each edge.
            /// </summary>
            internal void SetThemeColor(SpreadsheetGear.Themes.ColorSchemeIndex value) {
                this.themeColorValue = value;
                this.colorChanged = this.themeColorChanged = true;
            }
            /// <summary>
            /// ApplyEdge pairs this tint with the theme colour already on each edge.
            /// </summary>
            internal void SetTint(short value) {
                this.tintValue = value;
                this.colorChanged = this.tintChanged = true;
            }
            internal void SetWeight(SpreadsheetGear.BorderWeight value) {
                this.weightValue = value;
                weightChanged = true;
            }
            /// <summary>
            /// Rewrites `edge` and reports whether it differs from how it was read. A colour change
            /// sets the colour: an empty colour removes the line, and a colour on an edge with no
            /// line gives it a Thin line. Otherwise the line kind is rebuilt from the new style and
            /// old weight, or the new weight and old style. A line with no colour gets the default
            /// colour, and a removed line loses its colour.
            /// </summary>
            private bool ApplyEdge() {
                // Kept so the final SameAs check can tell whether anything changed.
                BorderEdge original = edge;
                if (this.colorChanged) {
                    if (this.themeColorChanged) {
                        colorSetting = ColorValue.FromTheme(this.themeColorValue, edge.GetColor().GetRawTint());
                    } else if (this.tintChanged) {
                        colorSetting = ColorValue.FromTheme(edge.GetColor().GetThemeColor(true), this.tintValue);
                    }
                    edge.SetColor(colorSetting);
                    if (colorSetting.IsEmpty()) {
                        edge.SetLineKind(BorderLineKind.None);
                    } else if (edge.GetLineKind() == BorderLineKind.None) {
                        edge.SetLineKind(BorderLineKind.Thin);
                    }
                } else {
                    if (this.lineStyleChanged) {
                        edge.SetLineKind(BorderEdge.ToLineKind(this.lineStyleValue, edge.GetWeight()));
                    } else {
                        // Used whenever no colour or style was set, so the weight field decides
                        // the line kind.
                        edge.SetLineKind(BorderEdge.ToLineKind(this.weightValue, edge.GetLineStyle()));
                    }
                    if (edge.GetLineKind() != BorderLineKind.None) {
                        if (edge.GetColor().IsEmpty()) {
                            edge.ApplyDefaultColor();
                        }
                    } else {
                        edge.ClearColor();
                    }
                }
                return !original.SameAs(ref edge);
            }
            /// <summary>
            /// Reads the current cell's edge and rewrites it. Only when the edge changed does it
            /// fetch the writable record from CurrentArea, store the edge and flag its borders as
            /// changed. Unchanged edges cause no write.
            /// </summary>
            private void ApplyEdgeAt(ref CellCursor cursor, SpreadsheetGear.BordersIndex index) {
                edge = cursor.GetCurrentCell().GetBorders().GetEdge(index);
                if (this.ApplyEdge()) {
                    CellRecord cell = cursor.CurrentArea();
                    cell.SetEdge(index, edge);
                    cell.SetBordersChanged(true);
                }
            }
        }
        /// <summary>
        /// Walks the font formats behind a font proxy whose parent is either a whole-range
        /// CellFormat or a CellCharacters span. The first phase walks cells with a CellCursor, used
        /// for a whole-range source or a span starting at 0. The second phase walks character runs.
        /// For a whole-range source, the second phase also scans cells column by column and loads
        /// runs from each cell that has sections.
        /// </summary>
        private struct CharacterIterator {
            private CellFormat.CellCharacters.RunCursor cellCursor;
            private bool isWalkingArea;
            private CellCursor areaWalker;
            private CellFormat sourceRange;
            private int currentRow;
            private int currentColumn;
            private int areaIndex;
            private Range2 currentArea;
            internal CharacterIterator(CellFormat.CellFontProxy font) {
                CellFormat format = font.Parent as CellFormat;
                CellFormat.CellCharacters characters = font.Parent as CellFormat.CellCharacters;
                sourceRange = format;
                if (format != null) {
                    format.Owner().GetCellState(false, false, false, true);
                } else {
                    characters.OwnerRange().GetCellState(false, false, false, true);
                }
                isWalkingArea = false;
                areaWalker = default(CellCursor);
                cellCursor = default(CellFormat.CellCharacters.RunCursor);
                this.currentArea = default(Range2);
                currentRow = 0;
                currentColumn = 0;
                this.areaIndex = 0;
                // Only a whole range, or a span starting at index 0, walks cells first. Any other
                // span starts directly on its runs.
                if (format != null || characters.StartIndex() == 0) {
                    isWalkingArea = true;
                    areaWalker = new CellCursor(format != null ? format.Owner() : characters.OwnerRange(), false);
                }
                if (characters != null) {
                    cellCursor = new CellFormat.CellCharacters.RunCursor(characters);
                }
            }
            internal global::FontSpec GetCurrent() {
                if (isWalkingArea) {
                    return areaWalker.GetCurrentCell().GetFormat();
                }
                return cellCursor.GetFormat();
            }
            /// <summary>
            /// In the run phase a current entry always exists. In the cell phase it depends on the
            /// current cell's IsUniform.
            /// </summary>
            internal bool HasCurrent() {
                if (!isWalkingArea) {
                    return true;
                }
                return areaWalker.GetCurrentCell().IsUniform();
            }
            /// <summary>
            /// In the cell phase this returns the resolved and cached format of the current cell,
            /// not its raw format.
            /// </summary>
            internal global::FontSpec PeekCurrent() {
                if (!isWalkingArea) {
                    return cellCursor.PeekFormat();
                }
                return areaWalker.GetCurrentRange();
            }
            /// <summary>
            /// In the cell phase, the cell the cursor last fetched is marked changed. For a span
            /// source (sourceRange null) that has a resolved format, the cell's format is copied
            /// into the run cursor.
            /// </summary>
            internal void Refresh() {
                if (isWalkingArea) {
                    if (areaWalker.GetCell() != null) {
                        areaWalker.GetCell().MarkChanged(true);
                    }
                    if (sourceRange == null && areaWalker.GetCachedRange() != null) {
                        cellCursor.SetFormat(areaWalker.GetCurrentCell().GetFormat());
                        return;
                    }
                } else {
                    cellCursor.Refresh();
                }
            }
            /// <summary>
            /// Moves the cell walk on first. Once it has no current cell, it switches to the run
            /// phase. For a whole-range source, scanning restarts at the first area, one row above
            /// its first row, so the pre-increment below lands on the first row.
            /// </summary>
            internal void MoveNext2() {
                if (isWalkingArea) {
                    areaWalker.Flush();
                    if (areaWalker.GetCurrentCell() != null) {
                        return;
                    }
                    isWalkingArea = false;
                    if (sourceRange != null) {
                        this.areaIndex = 0;
                        this.currentArea = sourceRange.Owner().area;
                        currentRow = this.currentArea.FirstRow() - 1;
                        currentColumn = this.currentArea.FirstColumn();
                    }
                }
                // Moves through the current cell's runs. When they run out, cells are scanned down
                // each column and then across columns and areas for the next one that loads. A
                // column beyond Columns2 jumps to the area's last column so that the increment
                // leaves the area. The scan stops, leaving the run cursor empty, when no area
                // remains.
                if (sourceRange != null) {
                    cellCursor.MoveNext();
                    if (cellCursor.GetFormat() != null) {
                        return;
                    }
                    while (true) {
                        Worksheet2 sheet = sourceRange.Owner().sheet;
                        if (currentColumn < sheet.Columns2.Length) {
                            // Rows past the column's stored length are skipped. For a column
                            // holding 10 entries, rows above 9 are never tried.
                            int lastRow = System.Math.Min(this.currentArea.LastRow(), sheet.Columns2[currentColumn].GetLength() - 1);
                            while (++currentRow <= lastRow) {
                                if (this.LoadCharacters()) {
                                    return;
                                }
                            }
                        } else {
                            currentColumn = this.currentArea.LastColumn();
                        }
                        if (++currentColumn > this.currentArea.LastColumn()) {
                            this.areaIndex++;
                            Range2[] areas = sourceRange.Owner().GetAreas();
                            if (areas == null || this.areaIndex == areas.Length) {
                                return;
                            }
                            this.currentArea = areas[this.areaIndex];
                            currentColumn = this.currentArea.FirstColumn();
                        }
                        currentRow = this.currentArea.FirstRow() - 1;
                    }
                }
                // A span source only moves along its own runs.
                cellCursor.MoveNext();
            }
            /// <summary>
            /// Succeeds only when the cell exists and its recorder entry has sections. It then
            /// replaces the run cursor with one over all of that cell's characters, from 0 to the
            /// value's length.
            /// </summary>
            internal bool LoadCharacters() {
                Calculation2.CellValueRef value;
                value = default(Calculation2.CellValueRef);
                Worksheet2 sheet = sourceRange.Owner().sheet;
                if (!sheet.TryGetCell(currentRow, currentColumn, ref value) || sheet.Recorder.GetEntries()[value.GetIndex()].GetSections(sheet.Recorder, value.GetIndex()) == null) {
                    return false;
                }
                RangeImpl cellRange = new RangeImpl(sheet, currentRow, currentColumn);
                CellFormat.CellCharacters characters = (CellFormat.CellCharacters)cellRange.GetCharacters(0, value.GetLength());
                cellCursor = new CellFormat.CellCharacters.RunCursor(characters);
                return true;
            }
        }
        private partial struct CellCursor {
            internal Range2 Area;
            private bool includeAll;
            private int row;
            private int column;
            private CursorMode step;
            private bool rowChanged;
            private bool columnChanged;
            private bool isDone;
            private global::FontSpec SelectionSource;
            private CellRecord cell;
            private readonly RangeImpl range;
            private AreaEnumerator cursor;
            private readonly int rangeColumnCount;
            private CellRecord currentCell;
            private readonly CellRecord.CellReferenceKind layout;
            /// <summary>
            /// Enumerates the range's areas. rangeColumnCount holds AreaCount2. The sheet is
            /// synchronized and the layout cached before Reset2 places the cursor at its first
            /// position, so GetCurrentCell is usable right after construction.
            /// </summary>
            internal CellCursor(RangeImpl range, bool includeAll) {
                cursor = new AreaEnumerator(range);
                this.range = range;
                rangeColumnCount = range.AreaCount2();
                this.includeAll = includeAll;
                row = column = 0;
                rowChanged = columnChanged = false;
                isDone = false;
                step = CursorMode.Cells3;
                Area = default(Range2);
                SelectionSource = null;
                cell = null;
                currentCell = null;
                Worksheet2 sheet = range.sheet;
                sheet.Synchronize();
                layout = sheet.Application.GetLayout();
                this.Reset2();
            }
            internal bool IncludesAll() {
                return includeAll;
            }
            internal int GetRow() {
                return row;
            }
            internal int GetColumn() {
                return column;
            }
            internal CursorMode GetStep() {
                return step;
            }
            internal bool IsColumnChanged() {
                return columnChanged;
            }
            internal bool IsRowChanged() {
                return rowChanged;
            }
            internal CellRecord GetCell() {
                return cell;
            }
            internal global::FontSpec GetCachedRange() {
                return SelectionSource;
            }
            internal Worksheet2 GetWorksheet() {
                return range.sheet;
            }
            internal CellRecord GetCurrentCell() {
                return currentCell;
            }
            /// <summary>
            /// Acts only when the row changed and the column did not. If there is no stored record
            /// for this row and column, or the row index is beyond the columns array, and the
            /// column's default format record exists and is not already the current cell,
            /// CurrentArea is called for its effect and its result is dropped.
            /// </summary>
            internal void ApplyPendingBorder() {
                if (this.IsRowChanged() && !this.IsColumnChanged()) {
                    if (this.GetRow() >= this.GetWorksheet().columns.Length || this.GetWorksheet().columns[this.GetRow()].Find(this.GetColumn()) == null) {
                        CellRecord defaults = this.GetWorksheet().DefaultFormat.Find(this.GetColumn());
                        if (defaults != null && !object.ReferenceEquals(defaults, currentCell)) {
                            this.CurrentArea();
                        }
                    }
                }
            }
            /// <summary>
            /// Resolves the current cell's format through the application's format cache on first
            /// use and keeps it in SelectionSource. GetCachedRange returns that field, so it stays
            /// null until this method has run.
            /// </summary>
            internal global::FontSpec GetCurrentRange() {
                if (SelectionSource != null) {
                    return SelectionSource;
                }
                return SelectionSource = range.sheet.Application.GetFormatCache().Resolve(currentCell.GetFormat());
            }
        }
    }
}
