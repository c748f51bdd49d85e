/// <summary>
/// Holds one chart series' formatting: the series line and fill (a CellFormat2), a marker with its
/// own line and fill, a bar shape, an explosion amount and bubble flags. The nested CellFormat2
/// objects call back through CellFormat2.IObserver to get their automatic colors, line settings and
/// the style source. Change notices go from those formats to NotifyChange and on to the host.
/// Automatic colors come from a series number: plotOrder when host.TryGetIndex succeeds,
/// seriesIndex otherwise. The state is stored as binary records through RecordWriter and as XML
/// elements through IAnchorValue and PartWriter. Marker defaults are resolved lazily from a pending
/// state the first time they are read.
/// </summary>
internal class ChartSeriesFormat : CellFormat2.IObserver {
    /// <summary>
    /// Supplies the source kind, the style source and the optional index, and receives every change
    /// notice raised by the fill or the marker.
    /// </summary>
    private readonly ChartSeriesFormat.ISeriesHost host;
    /// <summary>
    /// Series line and fill; it is built with this object as observer, so its automatic values come
    /// from the callbacks below.
    /// </summary>
    private readonly CellFormat2 fill;
    private readonly ChartSeriesFormat.BarShapeFormat barShape;
    private readonly ChartSeriesFormat.MarkerFormat marker;
    private readonly ChartSeriesFormat.ExplosionFormat explosion;
    private readonly ChartSeriesFormat.BubbleFormat bubble;
    /// <summary>
    /// Fixed at construction and truncated to 16 bits; it picks colors when the host has no index,
    /// and Stock HLC marker choice depends on it.
    /// </summary>
    private readonly ushort seriesIndex;
    private ushort plotOrder;
    /// <summary>
    /// Written in the header record and compared by IsEqualTo; only ReadFormatIndex, CopyFrom and
    /// Reset change it.
    /// </summary>
    private ushort formatIndex;
    /// <summary>
    /// Read by ReadPlacement and copied by CopyFrom, but Write does not emit it and IsEqualTo
    /// ignores it.
    /// </summary>
    private StyleFlags placement;
    AxisSettings CellFormat2.IObserver.ᜀ() {
        return this.Settings;
    }
    /// <summary>
    /// The same flag pair that ApplyDefaults passes to the fill.
    /// </summary>
    Options CellFormat2.IObserver.ᜁ() {
        return Options.Flag0 | Options.Flag1;
    }
    /// <summary>
    /// Any option change made by the fill refreshes the shared settings, so later automatic values
    /// use current data.
    /// </summary>
    void CellFormat2.IObserver.ᜀ(Options options) {
        this.Refresh();
    }
    /// <summary>
    /// Automatic fill in palette color terms: only kind ᜂ gets a visible fill with the palette fill
    /// color; every other kind gets the window color, switched off.
    /// </summary>
    void CellFormat2.IObserver.ᜀ(out SpreadsheetGear.Color color, out Switch visible) {
        SourceKind kind = this.Kind;
        if (kind == SourceKind.ᜂ) {
            color = this.GetAutomaticColor(true);
            visible = Switch.On;
            return;
        }
        color = SpreadsheetGear.SystemColors.Window;
        visible = Switch.Off;
    }
    /// <summary>
    /// Automatic line starts as black with Value0 for direction and offset; kind ᜃ replaces only
    /// the color with the palette line color, kind ᜅ replaces only the offset, and other kinds keep
    /// the starting values.
    /// </summary>
    void CellFormat2.IObserver.ᜀ(out SpreadsheetGear.Color color, out DirectionKind direction, out OffsetKind offset) {
        color = SpreadsheetGear.Colors.Black;
        direction = DirectionKind.Value0;
        offset = OffsetKind.Value0;
        switch (this.Kind) {
        case SourceKind.ᜃ:
            color = this.GetAutomaticColor(false);
            return;
        case SourceKind.ᜅ:
            offset = OffsetKind.Value1;
            return;
        }
    }
    /// <summary>
    /// Theme counterpart of the fill callback: kind ᜂ gets the accent-based automatic color, shown;
    /// other kinds get the window color, hidden.
    /// </summary>
    void CellFormat2.IObserver.ᜀ(out ThemeColor2 color, out Switch visible) {
        SourceKind kind = this.Kind;
        if (kind == SourceKind.ᜂ) {
            color = this.AutomaticThemeColor;
            visible = Switch.On;
            return;
        }
        color = new ThemeColor2(ThemeColor2.SystemColorId2.Window);
        visible = Switch.Off;
    }
    /// <summary>
    /// Theme line starts as window text at 0.75 wide; kind ᜂ changes only the direction to Value5,
    /// kind ᜃ takes the accent color at 2.25 wide, and kind ᜄ takes width 1.
    /// </summary>
    void CellFormat2.IObserver.ᜀ(out ThemeColor2 color, out DirectionKind direction, out float width) {
        color = new ThemeColor2(ThemeColor2.SystemColorId2.WindowText);
        direction = DirectionKind.Value0;
        width = 0.75f;
        switch (this.Kind) {
        case SourceKind.ᜂ:
            direction = DirectionKind.Value5;
            break;
        case SourceKind.ᜃ:
            color = this.AutomaticThemeColor;
            width = 2.25f;
            break;
        case SourceKind.ᜄ:
            width = 1f;
            break;
        }
    }
    /// <summary>
    /// For Option1 the marker is sent back to pending first, so its default symbol and size are
    /// recomputed on the next read; the host is notified after that.
    /// </summary>
    void CellFormat2.IObserver.ᜀ(ScopeKind scope) {
        if (scope == ScopeKind.Option1) {
            marker.ResolveAutomatic();
        }
        this.NotifyChange(scope);
    }
    internal StyleFlags Placement {
        get { return placement; }
        set { placement = value; }
    }
    internal SourceKind Kind {
        get { return host.Kind; }
    }
    internal ChartSeriesFormat.BarShapeFormat BarShape {
        get { return barShape; }
    }
    internal CellFormat2 Fill {
        get { return fill; }
    }
    internal ChartSeriesFormat.MarkerFormat Marker {
        get { return marker; }
    }
    internal ChartSeriesFormat.ExplosionFormat Explosion {
        get { return explosion; }
    }
    /// <summary>
    /// The setter casts to ushort, so values outside 0 to 65535 wrap; 65536 is stored as 0.
    /// </summary>
    internal int PlotOrder {
        get { return plotOrder; }
        set { plotOrder = (ushort)value; }
    }
    internal int SeriesIndex {
        get { return seriesIndex; }
    }
    internal ChartSeriesFormat.BubbleFormat Bubble {
        get { return bubble; }
    }
    /// <summary>
    /// Resets the fill with the flag pair above; the marker then resets its own format and re-marks
    /// its automatic defaults as pending.
    /// </summary>
    internal void ApplyDefaults() {
        fill.ᜀ(Options.Flag0 | Options.Flag1);
        marker.ApplyDefaultFill();
    }
    /// <summary>
    /// Copies every sub-format, placement and formatIndex. It leaves out seriesIndex and plotOrder,
    /// so the target keeps its own identity and automatic colors.
    /// </summary>
    internal void CopyFrom(ChartSeriesFormat other) {
        fill.ᜀ(other.fill);
        barShape.CopyFrom(other.barShape);
        explosion.CopyFrom(other.explosion);
        bubble.CopyFrom(other.bubble);
        marker.CopyFrom(other.marker);
        placement = other.placement;
        formatIndex = other.formatIndex;
    }
    /// <summary>
    /// Placement, plotOrder and seriesIndex are not compared. The &amp;&amp; chain short-circuits,
    /// so marker.IsEqualTo, which resolves pending state on both markers, runs only when the
    /// earlier parts match.
    /// </summary>
    internal bool IsEqualTo(ChartSeriesFormat other) {
        return formatIndex == other.formatIndex && barShape.IsEqualTo(other.barShape) && explosion.IsEqualTo(other.explosion) && bubble.IsEqualTo(other.bubble) && marker.IsEqualTo(other.marker) && fill.ᜁ(other.fill);
    }
    /// <summary>
    /// A narrower test than IsEqualTo that looks only at the marker and the series fill.
    /// </summary>
    internal bool MatchesFillAndMarker(ChartSeriesFormat other) {
        return marker.IsEqualTo(other.marker) && fill.ᜁ(other.fill);
    }
    /// <summary>
    /// Afterwards the marker is automatic with pending recomputation, so the Diamond and 140 it
    /// stores are replaced by its defaults on the next read.
    /// </summary>
    internal void Reset() {
        fill.loy();
        barShape.Reset();
        explosion.Reset();
        bubble.Reset();
        marker.ResetDefault();
        placement = StyleFlags.None;
        formatIndex = 0;
    }
    /// <summary>
    /// Clears the series fill and leaves the marker automatic, to be made explicit from its
    /// defaults on the next read.
    /// </summary>
    internal void ClearStyle() {
        fill.lpb();
        marker.ClearMarker();
    }
    /// <summary>
    /// Derives bar shape, explosion, marker style, line visibility and smoothing from a chart type.
    /// Position matters only for Stock HLC. Every setting is assigned, so applying a new type
    /// overwrites what an earlier type set.
    /// </summary>
    internal void ApplyChartType(SpreadsheetGear.Charts.ChartType chartType, int position) {
        // Cone, cylinder and pyramid types choose their shape; every other type, including plain
        // bars and columns, gets Box.
        SpreadsheetGear.Charts.BarShape shape = SpreadsheetGear.Charts.BarShape.Box;
        switch (chartType) {
        case SpreadsheetGear.Charts.ChartType.ConeBarClustered:
        case SpreadsheetGear.Charts.ChartType.ConeBarStacked:
        case SpreadsheetGear.Charts.ChartType.ConeBarStacked100:
        case SpreadsheetGear.Charts.ChartType.ConeCol:
        case SpreadsheetGear.Charts.ChartType.ConeColClustered:
        case SpreadsheetGear.Charts.ChartType.ConeColStacked:
        case SpreadsheetGear.Charts.ChartType.ConeColStacked100:
            shape = SpreadsheetGear.Charts.BarShape.ConeToPoint;
            break;
        case SpreadsheetGear.Charts.ChartType.CylinderBarClustered:
        case SpreadsheetGear.Charts.ChartType.CylinderBarStacked:
        case SpreadsheetGear.Charts.ChartType.CylinderBarStacked100:
        case SpreadsheetGear.Charts.ChartType.CylinderCol:
        case SpreadsheetGear.Charts.ChartType.CylinderColClustered:
        case SpreadsheetGear.Charts.ChartType.CylinderColStacked:
        case SpreadsheetGear.Charts.ChartType.CylinderColStacked100:
            shape = SpreadsheetGear.Charts.BarShape.Cylinder;
            break;
        case SpreadsheetGear.Charts.ChartType.PyramidBarClustered:
        case SpreadsheetGear.Charts.ChartType.PyramidBarStacked:
        case SpreadsheetGear.Charts.ChartType.PyramidBarStacked100:
        case SpreadsheetGear.Charts.ChartType.PyramidCol:
        case SpreadsheetGear.Charts.ChartType.PyramidColClustered:
        case SpreadsheetGear.Charts.ChartType.PyramidColStacked:
        case SpreadsheetGear.Charts.ChartType.PyramidColStacked100:
            shape = SpreadsheetGear.Charts.BarShape.PyramidToPoint;
            break;
        }
        barShape.Shape = shape;
        SpreadsheetGear.Charts.MarkerStyle markerStyle = SpreadsheetGear.Charts.MarkerStyle.None;
        bool exploded = false;
        bool hideLine = false;
        bool smooth = false;
        // Starting values: no marker, not exploded, line shown, not smooth.
        switch (chartType) {
        case SpreadsheetGear.Charts.ChartType.DoughnutExploded:
        case SpreadsheetGear.Charts.ChartType.PieExploded:
        case SpreadsheetGear.Charts.ChartType.PieExploded3D:
            exploded = true;
            break;
        case SpreadsheetGear.Charts.ChartType.LineMarkers:
        case SpreadsheetGear.Charts.ChartType.LineMarkersStacked:
        case SpreadsheetGear.Charts.ChartType.LineMarkersStacked100:
        case SpreadsheetGear.Charts.ChartType.RadarMarkers:
        case SpreadsheetGear.Charts.ChartType.XYScatterLines:
            markerStyle = SpreadsheetGear.Charts.MarkerStyle.Automatic;
            break;
        case SpreadsheetGear.Charts.ChartType.XYScatter:
            markerStyle = SpreadsheetGear.Charts.MarkerStyle.Automatic;
            hideLine = true;
            break;
        case SpreadsheetGear.Charts.ChartType.XYScatterSmooth:
            markerStyle = SpreadsheetGear.Charts.MarkerStyle.Automatic;
            smooth = true;
            break;
        case SpreadsheetGear.Charts.ChartType.XYScatterSmoothNoMarkers:
            smooth = true;
            break;
        // Line hidden. A Dot marker is set only for series 2 at position 0 or series 3 at position
        // 1. For example, series 2 at position 1 gets no marker.
        case SpreadsheetGear.Charts.ChartType.StockHLC:
            hideLine = true;
            if (position == 0 && seriesIndex == 2) {
                markerStyle = SpreadsheetGear.Charts.MarkerStyle.Dot;
            } else if (position == 1 && seriesIndex == 3) {
                markerStyle = SpreadsheetGear.Charts.MarkerStyle.Dot;
            }
            break;
        case SpreadsheetGear.Charts.ChartType.StockOHLC:
            hideLine = true;
            break;
        }
        // Exploded pie and doughnut types get 25 and all others get 0, so switching to another
        // type clears an explosion.
        explosion.Amount = exploded ? 25 : 0;
        // hideLine is inverted here, because ApplyMarkerSettings takes whether the line is
        // automatic.
        this.ApplyMarkerSettings(!hideLine, smooth, markerStyle);
        // Set only for Bubble3DEffect and cleared for every other type.
        bubble.Bubble3D = chartType == SpreadsheetGear.Charts.ChartType.Bubble3DEffect;
    }
    /// <summary>
    /// An automatic line keeps the series line automatic. Otherwise 2.25 goes to fill.ᜀ and
    /// fill.lpe is called. Smoothing is then stored in the bubble flags, and the marker's fill and
    /// line are made automatic with the given symbol.
    /// </summary>
    internal void ApplyMarkerSettings(bool automaticLine, bool smooth, SpreadsheetGear.Charts.MarkerStyle symbol) {
        if (automaticLine) {
            fill.SetAutomaticLine(true);
        } else {
            fill.ᜀ(2.25);
            fill.lpe();
        }
        bubble.Smooth = smooth;
        marker.SetSymbolAndSize(symbol);
    }
    /// <summary>
    /// Reads one 16-bit value, the same value Write puts fourth in its header record.
    /// </summary>
    internal void ReadFormatIndex(RecordWriter reader) {
        formatIndex = reader.ᜠ();
    }
    internal void ReadPlacement(RecordWriter reader) {
        // The 16-bit value is cast to the flags without a range check.
        placement = (StyleFlags)reader.ᜠ();
    }
    /// <summary>
    /// Emits the series header record (mode 4102: plot order, position, series index, format index,
    /// each 16 bits), then a begin/end block of sub-records in fixed order. Reordering these calls
    /// changes the byte stream. useDefaultShape writes Box whatever shape is stored.
    /// </summary>
    internal void Write(RecordWriter writer, int position, bool useDefaultShape) {
        writer.ᜀ((RecordWriterMode)4102);
        writer.WriteUInt16(plotOrder);
        writer.WriteUInt16(position);
        writer.WriteUInt16(seriesIndex);
        writer.WriteUInt16(formatIndex);
        writer.ᜊ();
        writer.WriteChartBegin();
        barShape.WriteTo(writer, useDefaultShape);
        fill.ᜆ(writer);
        // The bool returned by fill.ᜄ decides, together with the kind, whether fill.ᜅ is also
        // written further down.
        bool written = fill.ᜄ(writer);
        explosion.WriteTo(writer);
        bubble.WriteTo(writer);
        // Only when fill.ᜄ wrote nothing and the kind is ᜂ; it comes after the explosion and
        // bubble records.
        if (!written && this.Kind == SourceKind.ᜂ) {
            fill.ᜅ(writer);
        }
        marker.WriteTo(writer);
        writer.WriteChartEnd();
    }
    /// <summary>
    /// The series number behind palette colors and default symbols: plotOrder when the host
    /// supplies an index, seriesIndex otherwise. The out value itself is ignored here.
    /// </summary>
    private ushort ColorIndex {
        get {
            int varying;
            if (!host.TryGetIndex(out varying)) {
                return seriesIndex;
            }
            return plotOrder;
        }
    }
    /// <summary>
    /// The series number picks one of six accents and how far through the accent cycle it lies sets
    /// a lightness shift. Example without a host index, seriesIndex 8, 10 series: 8 % 6 = 2 gives
    /// Accent3, cycle = 8/6+1 = 2, cycles = 10/6+2 = 3, shift = (-70+140*2/3)/100 ≈ 0.23. With
    /// index 0 and 3 series the shift is (-70+70)/100 = 0.
    /// </summary>
    private ThemeColor2 AutomaticThemeColor {
        get {
            int index, count, varying;
            // With a host index, the out value is used as the count and plotOrder as the series
            // number.
            if (host.TryGetIndex(out varying)) {
                index = plotOrder;
                count = varying;
            } else {
                index = seriesIndex;
                count = this.Settings.SeriesList.Count;
            }
            int accent = index % 6;
            SpreadsheetGear.Themes.ColorSchemeIndex scheme = SpreadsheetGear.Themes.ColorSchemeIndex.Accent1 + accent;
            ThemeColor2.ThemeColorBuilder builder = new ThemeColor2.ThemeColorBuilder(scheme);
            // Both divisions are integer divisions done before the conversion to double; cycle
            // never exceeds cycles, so the shift stays between -0.7 and 0.7.
            double cycle = index / 6 + 1;
            double cycles = count / 6 + 2;
            double shift = (-70d + 140d * (cycle / cycles)) / 100d;
            builder.ApplyLightnessShift(shift);
            return builder.ToValue();
        }
    }
    private AxisSettings Settings {
        get { return host.StyleSource; }
    }
    private EvaluationContext Changes {
        get { return this.Settings.GetChangeEvent(); }
    }
    private void Refresh() {
        this.Settings.ᜤ();
    }
    private SpreadsheetGear.Color GetAutomaticColor(bool isFill) {
        int paletteIndex;
        int index = this.ColorIndex;
        if (isFill) {
            paletteIndex = (index + 16) % 56;
        } else {
            paletteIndex = (index + 24) % 55;
        }
        paletteIndex += 8;
        // Looked up through the settings' change event each time rather than cached.
        return this.Changes.ᜄ(paletteIndex);
    }
    private void NotifyChange(ScopeKind scope) {
        host.ApplyChange(scope);
    }
    /// <summary>
    /// Both numbers are truncated to 16 bits. The fill gets this object as observer, while the
    /// marker builds its own format that observes the marker.
    /// </summary>
    internal ChartSeriesFormat(ChartSeriesFormat.ISeriesHost host, int seriesIndex, int plotOrder) {
        this.host = host;
        this.seriesIndex = (ushort)seriesIndex;
        this.plotOrder = (ushort)plotOrder;
        fill = new CellFormat2(this);
        marker = new ChartSeriesFormat.MarkerFormat(this);
        barShape = new ChartSeriesFormat.BarShapeFormat();
        explosion = new ChartSeriesFormat.ExplosionFormat();
        bubble = new ChartSeriesFormat.BubbleFormat();
    }
    /// <summary>
    /// Stores a shape as a pair: a base kind (Option0 for Box and pyramids, Option1 for Cylinder
    /// and cones) and a tip (ᜀ flat, ᜁ to point, ᜂ to max). The Shape property converts between the
    /// pair and BarShape.
    /// </summary>
    internal class BarShapeFormat {
        private ToggleKind2 baseKind;
        private BarTip tip;
        /// <summary>
        /// Any base kind other than Option1 counts as the box/pyramid group, and any tip other than
        /// ᜁ or ᜂ yields the flat shape, Cylinder or Box.
        /// </summary>
        internal SpreadsheetGear.Charts.BarShape Shape {
            get {
                if (baseKind == ToggleKind2.Option1) {
                    switch (tip) {
                    case BarTip.ᜁ:
                        return SpreadsheetGear.Charts.BarShape.ConeToPoint;
                    case BarTip.ᜂ:
                        return SpreadsheetGear.Charts.BarShape.ConeToMax;
                    }
                    return SpreadsheetGear.Charts.BarShape.Cylinder;
                }
                switch (tip) {
                case BarTip.ᜁ:
                    return SpreadsheetGear.Charts.BarShape.PyramidToPoint;
                case BarTip.ᜂ:
                    return SpreadsheetGear.Charts.BarShape.PyramidToMax;
                }
                return SpreadsheetGear.Charts.BarShape.Box;
            }
            // A value not listed leaves both fields unchanged.
            set {
                switch (value) {
                case SpreadsheetGear.Charts.BarShape.Box:
                    baseKind = ToggleKind2.Option0;
                    tip = BarTip.ᜀ;
                    return;
                case SpreadsheetGear.Charts.BarShape.PyramidToPoint:
                    baseKind = ToggleKind2.Option0;
                    tip = BarTip.ᜁ;
                    return;
                case SpreadsheetGear.Charts.BarShape.PyramidToMax:
                    baseKind = ToggleKind2.Option0;
                    tip = BarTip.ᜂ;
                    return;
                case SpreadsheetGear.Charts.BarShape.Cylinder:
                    baseKind = ToggleKind2.Option1;
                    tip = BarTip.ᜀ;
                    return;
                case SpreadsheetGear.Charts.BarShape.ConeToPoint:
                    baseKind = ToggleKind2.Option1;
                    tip = BarTip.ᜁ;
                    return;
                case SpreadsheetGear.Charts.BarShape.ConeToMax:
                    baseKind = ToggleKind2.Option1;
                    tip = BarTip.ᜂ;
                    return;
                }
            }
        }
        internal void CopyFrom(ChartSeriesFormat.BarShapeFormat other) {
            baseKind = other.baseKind;
            tip = other.tip;
        }
        internal bool IsEqualTo(ChartSeriesFormat.BarShapeFormat other) {
            return baseKind == other.baseKind && tip == other.tip;
        }
        internal void Reset() {
            baseKind = ToggleKind2.Option0;
            tip = BarTip.ᜀ;
        }
        /// <summary>
        /// Reads the attribute with "box" as its default. An unknown name calls reader.ᡎ and falls
        /// back to Box. The shape is both stored and returned.
        /// </summary>
        internal SpreadsheetGear.Charts.BarShape ReadShape(IAnchorValue reader) {
            SpreadsheetGear.Charts.BarShape shape = SpreadsheetGear.Charts.BarShape.Box;
            switch (reader.ᜍ("box")) {
            case "box":
                shape = SpreadsheetGear.Charts.BarShape.Box;
                break;
            case "cone":
                shape = SpreadsheetGear.Charts.BarShape.ConeToPoint;
                break;
            case "coneToMax":
                shape = SpreadsheetGear.Charts.BarShape.ConeToMax;
                break;
            case "cylinder":
                shape = SpreadsheetGear.Charts.BarShape.Cylinder;
                break;
            case "pyramid":
                shape = SpreadsheetGear.Charts.BarShape.PyramidToPoint;
                break;
            case "pyramidToMax":
                shape = SpreadsheetGear.Charts.BarShape.PyramidToMax;
                break;
            default:
                reader.ᡎ();
                break;
            }
            this.Shape = shape;
            return shape;
        }
        /// <summary>
        /// Mirrors ReadShape, so a written name reads back to the same shape; any other value is
        /// written as "box".
        /// </summary>
        internal void WriteShape(PartWriter writer) {
            string name;
            switch (this.Shape) {
            case SpreadsheetGear.Charts.BarShape.ConeToMax:
                name = "coneToMax";
                break;
            case SpreadsheetGear.Charts.BarShape.ConeToPoint:
                name = "cone";
                break;
            case SpreadsheetGear.Charts.BarShape.Cylinder:
                name = "cylinder";
                break;
            case SpreadsheetGear.Charts.BarShape.PyramidToMax:
                name = "pyramidToMax";
                break;
            case SpreadsheetGear.Charts.BarShape.PyramidToPoint:
                name = "pyramid";
                break;
            default:
                name = "box";
                break;
            }
            writer.ᜃ("c", "shape", name);
        }
        /// <summary>
        /// Two raw bytes in the order WriteTo emits them, cast without validation.
        /// </summary>
        internal void ReadFrom(RecordWriter reader) {
            baseKind = (ToggleKind2)reader.ReadByte();
            tip = (BarTip)reader.ReadByte();
        }
        /// <summary>
        /// With useDefault the Box pair is written and the stored pair is left untouched.
        /// </summary>
        internal void WriteTo(RecordWriter writer, bool useDefault) {
            ToggleKind2 kind;
            BarTip tipKind;
            if (useDefault) {
                kind = ToggleKind2.Option0;
                tipKind = BarTip.ᜀ;
            } else {
                kind = baseKind;
                tipKind = tip;
            }
            writer.ᜀ((RecordWriterMode)4191);
            writer.WriteByte((byte)kind);
            writer.WriteByte((byte)tipKind);
            writer.ᜊ();
        }
    }
    /// <summary>
    /// Marker symbol, size in twentieths of a point, an automatic flag, and a marker-owned line and
    /// fill format that observes this object. pending is Option0 when resolved, Option1 when symbol
    /// and size must be recomputed from defaults while staying automatic, and Option2 when they
    /// must be recomputed and then made explicit. Every getter that reports symbol, size or
    /// automatic resolves first.
    /// </summary>
    internal class MarkerFormat : CellFormat2.IObserver {
        private readonly ChartSeriesFormat owner;
        private readonly CellFormat2 format;
        private Scale pending;
        private SpreadsheetGear.Charts.MarkerStyle symbol;
        private short size;
        private bool automatic;

        /// <summary>
        /// If the marker currently shows nothing (not automatic, symbol None), setting a color
        /// turns automatic on so that a marker appears.
        /// </summary>
        internal SpreadsheetGear.Color FillColor {
            get { return format.ᜋ(); }
            set {
                format.ᜀ(value);
                if (!this.HasMarker) {
                    this.SetAutomatic(true);
                }
            }
        }
        internal SpreadsheetGear.Color LineColor {
            get { return format.ᜌ(); }
            set {
                format.ᜁ(value);
                if (!this.HasMarker) {
                    this.SetAutomatic(true);
                }
            }
        }
        internal CellFormat2 FillLineFormat {
            get { return format; }
        }
        /// <summary>
        /// Reads the raw fields without resolving pending state.
        /// </summary>
        internal bool HasMarker {
            get { return automatic || symbol != SpreadsheetGear.Charts.MarkerStyle.None; }
        }
        internal bool IsAutomatic {
            get {
                this.ResolvePending();
                return automatic;
            }
        }
        /// <summary>
        /// Getter truncates to whole points, so 140 and 150 both give 7. The setter makes the
        /// marker explicit.
        /// </summary>
        internal int Size {
            get {
                this.ResolvePending();
                return this.SizeInPoints;
            }
            set { this.SetSize(value, true); }
        }
        internal int RawSize {
            get {
                this.ResolvePending();
                return size;
            }
        }
        /// <summary>
        /// Reports Automatic for an automatic marker; CurrentSymbol instead returns the stored,
        /// default-resolved symbol.
        /// </summary>
        internal SpreadsheetGear.Charts.MarkerStyle ResolvedSymbol {
            get {
                this.ResolvePending();
                if (automatic) {
                    return SpreadsheetGear.Charts.MarkerStyle.Automatic;
                }
                return symbol;
            }
        }
        internal SpreadsheetGear.Charts.MarkerStyle Symbol {
            set { this.SetSymbol(value, true); }
        }
        internal SpreadsheetGear.Charts.MarkerStyle CurrentSymbol {
            get {
                this.ResolvePending();
                return symbol;
            }
        }
        AxisSettings CellFormat2.IObserver.ᜀ() {
            return this.Settings;
        }
        Options CellFormat2.IObserver.ᜁ() {
            return Options.Flag0 | Options.Flag1;
        }
        void CellFormat2.IObserver.ᜀ(Options options) {
            owner.Refresh();
        }
        /// <summary>
        /// Only kind ᜃ gets a visible automatic marker fill, using the same palette slot as the
        /// series line (isFill false).
        /// </summary>
        void CellFormat2.IObserver.ᜀ(out SpreadsheetGear.Color color, out Switch visible) {
            SourceKind kind = this.Kind;
            if (kind == SourceKind.ᜃ) {
                color = owner.GetAutomaticColor(false);
                visible = Switch.On;
                return;
            }
            color = SpreadsheetGear.SystemColors.Window;
            visible = Switch.Off;
        }
        /// <summary>
        /// Kind ᜃ uses the palette line color with direction Value0; other kinds use window text
        /// with Value5.
        /// </summary>
        void CellFormat2.IObserver.ᜀ(out SpreadsheetGear.Color color, out DirectionKind direction, out OffsetKind offset) {
            offset = OffsetKind.ᜀ;
            SourceKind kind = this.Kind;
            if (kind == SourceKind.ᜃ) {
                color = owner.GetAutomaticColor(false);
                direction = DirectionKind.Value0;
                return;
            }
            color = SpreadsheetGear.SystemColors.WindowText;
            direction = DirectionKind.Value5;
        }
        /// <summary>
        /// For kind ᜃ the fill is shown only for the filled shapes listed; X, Star, Plus and None
        /// stay hidden. CurrentSymbol resolves pending state as a side effect.
        /// </summary>
        void CellFormat2.IObserver.ᜀ(out ThemeColor2 color, out Switch visible) {
            visible = Switch.Off;
            SourceKind kind = this.Kind;
            if (kind == SourceKind.ᜃ) {
                color = owner.AutomaticThemeColor;
                switch (this.CurrentSymbol) {
                case SpreadsheetGear.Charts.MarkerStyle.Square:
                case SpreadsheetGear.Charts.MarkerStyle.Diamond:
                case SpreadsheetGear.Charts.MarkerStyle.Triangle:
                case SpreadsheetGear.Charts.MarkerStyle.Dot:
                case SpreadsheetGear.Charts.MarkerStyle.Dash:
                case SpreadsheetGear.Charts.MarkerStyle.Circle:
                    visible = Switch.On;
                    break;
                }
                return;
            }
            color = new ThemeColor2(ThemeColor2.SystemColorId2.Window);
        }
        void CellFormat2.IObserver.ᜀ(out ThemeColor2 color, out DirectionKind direction, out float width) {
            width = 0.75f;
            SourceKind kind = this.Kind;
            if (kind == SourceKind.ᜃ) {
                color = owner.AutomaticThemeColor;
                direction = DirectionKind.Value0;
                return;
            }
            color = new ThemeColor2(ThemeColor2.SystemColorId2.WindowText);
            direction = DirectionKind.Value5;
        }
        /// <summary>
        /// Marker changes reach the host through the owner, the same way series fill changes do.
        /// </summary>
        void CellFormat2.IObserver.ᜀ(ScopeKind scope) {
            owner.NotifyChange(scope);
        }
        /// <summary>
        /// An automatic source makes this marker automatic with the same kind of pending work
        /// (Option2 stays Option2, anything else becomes Option1); its symbol and size are not
        /// copied, because this marker recomputes them. An explicit source is copied field by
        /// field.
        /// </summary>
        internal void CopyFrom(ChartSeriesFormat.MarkerFormat other) {
            if (other.automatic) {
                if (other.pending == Scale.Option2) {
                    this.MarkAutomaticPending();
                } else {
                    this.SetAutomatic(true);
                }
            } else {
                this.SetAutomatic(false);
                symbol = other.symbol;
                size = other.size;
            }
            format.ᜀ(other.format);
        }
        /// <summary>
        /// Both markers are resolved first, which can make an Option2 marker explicit. For two
        /// automatic markers symbol and size are not compared.
        /// </summary>
        internal bool IsEqualTo(ChartSeriesFormat.MarkerFormat other) {
            this.ResolvePending();
            other.ResolvePending();
            bool equal = automatic == other.automatic;
            if (equal && !automatic) {
                equal = symbol == other.symbol && size == other.size;
            }
            if (equal) {
                equal = format.ᜁ(other.format);
            }
            return equal;
        }
        internal void ResetDefault() {
            format.loy();
            this.SetAutomatic(true);
            symbol = SpreadsheetGear.Charts.MarkerStyle.Diamond;
            size = 140;
        }
        internal void ClearMarker() {
            format.lpb();
            this.MarkAutomaticPending();
        }
        /// <summary>
        /// SetSymbol is called without resize, so the size comes from the lines below: Dot gets 60
        /// (3 points) and everything else 140 (7 points). For Automatic, pending Option1 later
        /// replaces this size with DefaultSize.
        /// </summary>
        internal void SetSymbolAndSize(SpreadsheetGear.Charts.MarkerStyle value) {
            format.SetAutomaticFill(true);
            format.SetAutomaticLine(true);
            this.SetSymbol(value, false);
            if (value == SpreadsheetGear.Charts.MarkerStyle.Dot) {
                size = 60;
                return;
            }
            size = 140;
        }
        /// <summary>
        /// Turning automatic on schedules an Option1 recomputation; turning it off marks the state
        /// resolved.
        /// </summary>
        internal void SetAutomatic(bool value) {
            automatic = value;
            if (value) {
                pending = Scale.Option1;
                return;
            }
            pending = Scale.Option0;
        }
        /// <summary>
        /// Packs the reader and this marker into a state object and hands its ReadElement to
        /// reader.ᜂ as the callback.
        /// </summary>
        internal void ReadMarker(IAnchorValue reader) {
            ChartSeriesFormat.MarkerFormat.MarkerReader state = new ChartSeriesFormat.MarkerFormat.MarkerReader();
            state.Marker = this;
            state.Reader = reader;
            state.Reader.ᜂ(new ActionHandler(state.ReadElement));
        }
        /// <summary>
        /// Resolves first. The symbol is written when forced or explicit, and the format when
        /// format.ᜄ(false) says so; if neither applies, no element is written. Size is written only
        /// for an explicit, visible symbol.
        /// </summary>
        internal void WriteMarker(PartWriter writer, bool force) {
            this.Prepare();
            bool writeSymbol = force || !automatic;
            bool writeFormat = format.ᜄ(false);
            if (writeSymbol | writeFormat) {
                writer.StartElement("c", "marker");
                // Computed after Prepare, so an automatic marker is judged by its default symbol.
                bool visible = symbol != SpreadsheetGear.Charts.MarkerStyle.None;
                if (writeSymbol) {
                    string name;
                    if (automatic) {
                        name = "auto";
                    } else {
                        switch (symbol) {
                        case SpreadsheetGear.Charts.MarkerStyle.None:
                            name = "none";
                            break;
                        case SpreadsheetGear.Charts.MarkerStyle.Square:
                            name = "square";
                            break;
                        case SpreadsheetGear.Charts.MarkerStyle.Diamond:
                            name = "diamond";
                            break;
                        case SpreadsheetGear.Charts.MarkerStyle.Triangle:
                            name = "triangle";
                            break;
                        case SpreadsheetGear.Charts.MarkerStyle.X:
                            name = "x";
                            break;
                        case SpreadsheetGear.Charts.MarkerStyle.Star:
                            name = "star";
                            break;
                        case SpreadsheetGear.Charts.MarkerStyle.Dot:
                            name = "dot";
                            break;
                        case SpreadsheetGear.Charts.MarkerStyle.Dash:
                            name = "dash";
                            break;
                        case SpreadsheetGear.Charts.MarkerStyle.Plus:
                            name = "plus";
                            break;
                        // Circle and any other value, Automatic included, are written as "circle".
                        default:
                            name = "circle";
                            break;
                        }
                    }
                    writer.ᜃ("c", "symbol", name);
                    if (!automatic & visible) {
                        writer.WriteIntElement("c", "size", this.SizeInPoints);
                    }
                }
                if (writeFormat) {
                    if (visible) {
                        format.ᜂ(writer);
                    }
                }
                writer.EndElement();
            }
        }
        /// <summary>
        /// Layout: 8 bytes skipped, symbol, then option bits (1 automatic, 16 no fill, 32 no line).
        /// An automatic marker skips 4 more bytes and is marked Option2. Otherwise colors are read
        /// and applied explicitly. Size is read last in both cases.
        /// </summary>
        internal void ReadFrom(RecordWriter reader) {
            reader.Skip(8);
            symbol = (SpreadsheetGear.Charts.MarkerStyle)reader.ᜠ();
            ushort options = reader.ᜠ();
            automatic = (options & 1) != 0;
            bool noFill = (options & 16) != 0;
            bool noLine = (options & 32) != 0;
            if (automatic) {
                pending = Scale.Option2;
                format.lpb();
                reader.Skip(4);
            } else {
                pending = Scale.Option0;
                format.SetAutomaticFill(false);
                format.SetAutomaticLine(false);
                SpreadsheetGear.Color lineColor = reader.ᜟ();
                SpreadsheetGear.Color fillColor = reader.ᜟ();
                // Value5 marks no line, the same value WriteTo tests for when it sets bit 32.
                DirectionKind lineStyle = noLine ? DirectionKind.Value5 : DirectionKind.Value0;
                Switch fillSwitch = noFill ? Switch.Off : Switch.On;
                format.ᜀ(lineColor, lineStyle, OffsetKind.ᜀ);
                format.ᜀ(fillColor, fillSwitch);
            }
            size = (short)reader.ᜡ();
        }
        /// <summary>
        /// Resolves and prepares the format, then lets the format overwrite the window-text colors
        /// and the 77 indexes through ref parameters. Record 4105 holds line ARGB, fill ARGB,
        /// symbol, options, line index, fill index and size, in that order.
        /// </summary>
        internal void WriteTo(RecordWriter writer) {
            this.Prepare();
            SpreadsheetGear.Color lineColor = SpreadsheetGear.SystemColors.WindowText;
            SpreadsheetGear.Color fillColor = SpreadsheetGear.SystemColors.WindowText;
            int lineIndex = 77;
            int fillIndex = 77;
            DirectionKind lineStyle = DirectionKind.Value0;
            OffsetKind offset = OffsetKind.ᜀ;
            format.ᜀ(ref lineColor, ref lineIndex, ref lineStyle, ref offset);
            bool noFill;
            format.ᜀ(ref fillColor, ref fillIndex, out noFill);
            bool noLine = lineStyle == DirectionKind.Value5;
            int lineArgb = lineColor.ToArgb();
            int fillArgb = fillColor.ToArgb();
            writer.ᜀ((RecordWriterMode)4105);
            writer.gvf(lineArgb);
            writer.gvf(fillArgb);
            writer.WriteUInt16((int)symbol);
            ushort options = 0;
            if (noFill) {
                options |= 16;
            }
            if (noLine) {
                options |= 32;
            }
            writer.WriteUInt16(options);
            writer.WriteUInt16(lineIndex);
            writer.WriteUInt16(fillIndex);
            writer.gvf(size);
            writer.ᜊ();
        }
        private SourceKind Kind {
            get { return owner.Kind; }
        }
        private ushort ColorIndex {
            get { return owner.ColorIndex; }
        }
        /// <summary>
        /// 140 (7 points) when the series line is automatic. Otherwise ((int)(lox*2)+3)*20: lox
        /// 2.25 gives 4+3 = 7, so 140; lox 1 gives 5, so 100.
        /// </summary>
        private short DefaultSize {
            get {
                short result;
                CellFormat2 seriesFill = this.SeriesFill;
                if (seriesFill.IsAutomaticLine()) {
                    result = 140;
                } else {
                    result = (short)(((int)(seriesFill.lox() * 2d) + 3) * 20);
                }
                return result;
            }
        }
        /// <summary>
        /// Kind ᜃ cycles through TextResource.ស by series number, so a number equal to the table
        /// length wraps to the first entry; other kinds get Diamond.
        /// </summary>
        private SpreadsheetGear.Charts.MarkerStyle DefaultSymbol {
            get {
                SourceKind kind = this.Kind;
                if (kind == SourceKind.ᜃ) {
                    int count = TextResource.ស.Length;
                    return TextResource.ស[this.ColorIndex % count];
                }
                return SpreadsheetGear.Charts.MarkerStyle.Diamond;
            }
        }
        private AxisSettings Settings {
            get { return owner.Settings; }
        }
        private CellFormat2 SeriesFill {
            get { return owner.Fill; }
        }
        /// <summary>
        /// Integer division, so fractions of a point are dropped.
        /// </summary>
        private int SizeInPoints {
            get { return size / 20; }
        }
        private void MarkAutomaticPending() {
            automatic = true;
            pending = Scale.Option2;
        }
        /// <summary>
        /// Leaving automatic first copies the default symbol into the stored one, so the marker
        /// keeps showing a symbol. The size is points*20, so 5 points is stored as 100; above 1638
        /// points the short overflows.
        /// </summary>
        private void SetSize(int points, bool resize) {
            if (automatic) {
                symbol = this.DefaultSymbol;
            }
            this.SetAutomatic(false);
            size = (short)(points * 20);
        }
        /// <summary>
        /// Automatic only flips the state and keeps the stored symbol. For a marker that was
        /// automatic, resize recomputes the size through DefaultSize; the XML reader and
        /// SetSymbolAndSize pass false and keep the current size.
        /// </summary>
        private void SetSymbol(SpreadsheetGear.Charts.MarkerStyle value, bool resize) {
            if (value == SpreadsheetGear.Charts.MarkerStyle.Automatic) {
                this.SetAutomatic(true);
                return;
            }
            if (automatic & resize) {
                size = this.DefaultSize;
            }
            this.SetAutomatic(false);
            symbol = value;
        }
        internal void ApplyDefaultFill() {
            format.ᜀ(Options.Flag0 | Options.Flag1);
            this.ResolveAutomatic();
        }
        /// <summary>
        /// Only an automatic, already resolved marker is sent back to Option1. Option2 and explicit
        /// markers are left alone.
        /// </summary>
        internal void ResolveAutomatic() {
            if (automatic && pending == Scale.Option0) {
                pending = Scale.Option1;
            }
        }
        /// <summary>
        /// Refreshes the owner's settings before computing defaults. Option1 recomputes symbol and
        /// size and stays automatic. Option2 recomputes the symbol, sets size 100 (5 points) when
        /// the series fill is automatic and DefaultSize otherwise, then turns automatic off.
        /// </summary>
        private void ResolvePending() {
            owner.Refresh();
            if (pending != Scale.Option0) {
                switch (pending) {
                case Scale.Option1:
                    symbol = this.DefaultSymbol;
                    size = this.DefaultSize;
                    break;
                case Scale.Option2:
                    symbol = this.DefaultSymbol;
                    if (this.SeriesFill.IsAutomatic()) {
                        size = 100;
                    } else {
                        size = this.DefaultSize;
                    }
                    automatic = false;
                    break;
                }
                pending = Scale.Option0;
            }
        }
        /// <summary>
        /// Every writer calls this, so output never carries stale pending defaults; format.ᜟ runs
        /// after resolution.
        /// </summary>
        private void Prepare() {
            this.ResolvePending();
            format.ᜟ();
        }
        internal MarkerFormat(ChartSeriesFormat owner) {
            this.owner = owner;
            format = new CellFormat2(this);
        }
        /// <summary>
        /// What a renderer draws: the size in twentieths of a point and the symbol, automatic
        /// ones resolved.
        /// </summary>
        internal MarkerSettings GetSettings() {
            // RawSize resolves pending state, so CurrentSymbol returns an already resolved value.
            return new MarkerSettings(this.RawSize, this.CurrentSymbol);
        }
        internal struct MarkerSettings {
            private readonly int size;
            private readonly SpreadsheetGear.Charts.MarkerStyle style;
            internal MarkerSettings(int size, SpreadsheetGear.Charts.MarkerStyle style) {
                this.size = size;
                this.style = style;
            }
            internal int Size { get { return size; } }
            internal SpreadsheetGear.Charts.MarkerStyle Style { get { return style; } }
        }
        /// <summary>
        /// Carries the reader and the target marker into the element callback, which has no
        /// parameters.
        /// </summary>
        private sealed class MarkerReader {
            public IAnchorValue Reader;
            public ChartSeriesFormat.MarkerFormat Marker;
            internal void ReadElement() {
                SpreadsheetGear.Charts.MarkerStyle symbol;
                switch (Reader.bio()) {
                case "symbol":
                    // Starts as Diamond. "picture" and unknown names keep Diamond; unknown names
                    // also call Reader.ᡎ.
                    symbol = SpreadsheetGear.Charts.MarkerStyle.Diamond;
                    switch (Reader.ᜍ("val")) {
                    case "auto":
                        symbol = SpreadsheetGear.Charts.MarkerStyle.Automatic;
                        break;
                    case "circle":
                        symbol = SpreadsheetGear.Charts.MarkerStyle.Circle;
                        break;
                    case "dash":
                        symbol = SpreadsheetGear.Charts.MarkerStyle.Dash;
                        break;
                    case "diamond":
                        symbol = SpreadsheetGear.Charts.MarkerStyle.Diamond;
                        break;
                    case "dot":
                        symbol = SpreadsheetGear.Charts.MarkerStyle.Dot;
                        break;
                    case "none":
                        symbol = SpreadsheetGear.Charts.MarkerStyle.None;
                        break;
                    case "picture":
                        break;
                    case "plus":
                        symbol = SpreadsheetGear.Charts.MarkerStyle.Plus;
                        break;
                    case "square":
                        symbol = SpreadsheetGear.Charts.MarkerStyle.Square;
                        break;
                    case "star":
                        symbol = SpreadsheetGear.Charts.MarkerStyle.Star;
                        break;
                    case "triangle":
                        symbol = SpreadsheetGear.Charts.MarkerStyle.Triangle;
                        break;
                    case "x":
                        symbol = SpreadsheetGear.Charts.MarkerStyle.X;
                        break;
                    default:
                        Reader.ᡎ();
                        break;
                    }
                    // No resize, so the size read separately in the same element is kept.
                    Marker.SetSymbol(symbol, false);
                    return;
                case "size":
                    // Reader.ᜀ(2, 72, 5) provides the value; SetSize also makes the marker
                    // explicit.
                    Marker.SetSize(Reader.ᜀ(2, 72, 5), false);
                    return;
                case "spPr":
                    // Shape properties go to the marker's own format, not the series fill.
                    Marker.format.ᜂ(Reader);
                    return;
                case "extLst":
                    Reader.ᜣ();
                    return;
                default:
                    Reader.ᜰ();
                    return;
                }
            }
        }
    }
    /// <summary>
    /// Stores the amount in 16 bits; the setter's cast wraps, so -1 is stored as 65535.
    /// </summary>
    internal class ExplosionFormat {
        private ushort amount;
        internal int Amount {
            get { return amount; }
            set { amount = (ushort)value; }
        }
        internal bool HasExplosion {
            get { return amount > 0; }
        }
        internal void CopyFrom(ChartSeriesFormat.ExplosionFormat other) {
            amount = other.amount;
        }
        internal bool IsEqualTo(ChartSeriesFormat.ExplosionFormat other) {
            return amount == other.amount;
        }
        internal void Reset() {
            amount = 0;
        }
        internal void ReadExplosion(IAnchorValue reader) {
            this.Amount = reader.ᜎ();
        }
        /// <summary>
        /// A zero amount is omitted unless force is set; the binary WriteTo always writes its
        /// record.
        /// </summary>
        internal void WriteExplosion(PartWriter writer, bool force) {
            if (force || this.Amount != 0) {
                writer.WriteIntElement("c", "explosion", this.Amount);
            }
        }
        internal void ReadFrom(RecordWriter reader) {
            amount = reader.ᜠ();
        }
        internal void WriteTo(RecordWriter writer) {
            writer.ᜀ((RecordWriterMode)4107);
            writer.WriteUInt16(amount);
            writer.ᜊ();
        }
    }
    /// <summary>
    /// Bubble3D and Smooth are two bits of one flags field. CopyFrom, IsEqualTo and the binary read
    /// and write use the whole field, so any other bits read from a record are kept.
    /// </summary>
    internal class BubbleFormat {
        private BubbleFlags flags;
        internal bool Bubble3D {
            get { return (flags & BubbleFlags.ᜂ) != 0; }
            set {
                if (value) {
                    flags |= BubbleFlags.ᜂ;
                    return;
                }
                flags &= ~BubbleFlags.ᜂ;
            }
        }
        internal bool Smooth {
            get { return (flags & BubbleFlags.ᜁ) != 0; }
            set {
                if (value) {
                    flags |= BubbleFlags.ᜁ;
                    return;
                }
                flags &= ~BubbleFlags.ᜁ;
            }
        }
        internal void CopyFrom(ChartSeriesFormat.BubbleFormat other) {
            flags = other.flags;
        }
        internal bool IsEqualTo(ChartSeriesFormat.BubbleFormat other) {
            return flags == other.flags;
        }
        internal void Reset() {
            flags = BubbleFlags.ᜀ;
        }
        internal void ReadBubble3D(IAnchorValue reader) {
            this.Bubble3D = reader.ᜌ();
        }
        internal void WriteBubble3D(PartWriter writer) {
            if (this.Bubble3D) {
                writer.WriteBoolElement2("c", "bubble3D", true);
            }
        }
        internal void ReadSmooth(IAnchorValue reader) {
            this.Smooth = reader.ᜌ();
        }
        /// <summary>
        /// Written even when false, unlike Bubble3D, which is written only when set.
        /// </summary>
        internal void WriteSmooth(PartWriter writer) {
            writer.WriteBoolElement2("c", "smooth", this.Smooth);
        }
        internal void ReadFrom(RecordWriter reader) {
            flags = (BubbleFlags)reader.ᜠ();
        }
        /// <summary>
        /// The record is skipped when the flags equal ᜀ, the value Reset stores.
        /// </summary>
        internal void WriteTo(RecordWriter writer) {
            if (flags != BubbleFlags.ᜀ) {
                writer.ᜀ((RecordWriterMode)4189);
                writer.WriteUInt16((int)flags);
                writer.ᜊ();
            }
        }
    }
    /// <summary>
    /// A successful TryGetIndex makes colors use plotOrder, and AutomaticThemeColor uses its out
    /// value as the series count.
    /// </summary>
    internal interface ISeriesHost {
        SourceKind Kind { get; }
        AxisSettings StyleSource { get; }
        void ApplyChange(ScopeKind scope);
        bool TryGetIndex(out int index);
    }
}
