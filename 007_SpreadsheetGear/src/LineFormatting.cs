/// <summary>
/// Drives line formatting for either a chart element or the current shape selection. Each target
/// reaches the active validator through the panel context and command manager to check permissions
/// and find the chart or shapes. It reports the current line format together with a default weight,
/// an automatic flag and whether visibility is defined. CreateCommand returns the command along
/// with the LineFormat options it carries. A caller configures that LineFormat with Reset, HideLine
/// or SetFormat. Apply then either does nothing, hides the line, or shows it and writes only the
/// fields chosen by the flag bits.
/// </summary>
internal abstract class LineFormatting {
    protected LineFormatting() {
    }
    internal abstract class LineTarget {
        private PanelContext context;
        internal abstract bool HasLineFormat();
        internal abstract bool CanApply();
        internal abstract void CreateCommand(out SpreadsheetGear.Commands.Command command, out LineFormatting.LineFormat format);
        internal abstract void GetLineFormat(out SpreadsheetGear.Shapes.ILineFormat lineFormat, out double defaultWeight, out bool isAutomatic, out bool visibleDefined);
        internal LineTarget(PanelContext context) {
            this.context = context;
        }
        internal Validator Validator() {
            return this.Manager().ActiveValidator;
        }
        /// <summary>
        /// Only the chart target overrides this to return true.
        /// </summary>
        internal virtual bool UsesChart() {
            return false;
        }
        internal SpreadsheetGear.Commands.CommandManager Manager() {
            return this.Context().GetCommandManager();
        }
        internal PanelContext Context() {
            return this.context;
        }
        internal class ChartLineTarget : LineFormatting.LineTarget {
            private ChartFormatProvider formatProvider;
            internal ChartLineTarget(PanelContext context, ChartFormatProvider formatProvider) : base(context) {
                this.formatProvider = formatProvider;
            }
            /// <summary>
            /// Turns the element id into a provider with ChartFormatProvider.Create, then chains to
            /// the constructor above.
            /// </summary>
            internal ChartLineTarget(PanelContext context, ChartElementId element) : this(context, ChartFormatProvider.Create(element)) {
            }
            internal override bool UsesChart() {
                return true;
            }
            internal override bool HasLineFormat() {
                return this.HasChartFormat();
            }
            internal override bool CanApply() {
                // Needs both chart-formatting permission and a chart format that resolves for the
                // current chart.
                return this.Validator().CanFormatCharts && this.HasLineFormat();
            }
            internal override void CreateCommand(out SpreadsheetGear.Commands.Command command, out LineFormatting.LineFormat format) {
                ChartCommand.LineFormatCommand lineCommand = new ChartCommand.LineFormatCommand(this.GetChart(), this.GetChartFormat());
                command = lineCommand;
                format = lineCommand.Options;
            }
            /// <summary>
            /// A ChartFormatWrapper supplies all three extra values itself. Any other format is
            /// cast to CellFormat2 and counts its visibility as known, so a format of neither type
            /// throws here. A null format, which means no chart, fails at the Line access.
            /// </summary>
            internal override void GetLineFormat(out SpreadsheetGear.Shapes.ILineFormat lineFormat, out double defaultWeight, out bool isAutomatic, out bool visibleDefined) {
                SpreadsheetGear.Charts.IChartFormat chartFormat = this.GetChartFormat();
                lineFormat = chartFormat.Line;
                bool visibleKnown;
                if (chartFormat is CellFormat2.ChartFormatWrapper) {
                    CellFormat2.ChartFormatWrapper wrapper = (CellFormat2.ChartFormatWrapper)chartFormat;
                    defaultWeight = wrapper.DefaultLineWeight();
                    isAutomatic = wrapper.IsAutomaticLine();
                    visibleKnown = wrapper.IsLineVisibleDefined();
                } else {
                    CellFormat2 cellFormat = (CellFormat2)chartFormat;
                    defaultWeight = cellFormat.DefaultLineWeight();
                    isAutomatic = cellFormat.IsAutomaticLine();
                    visibleKnown = true;
                }
                // Visibility counts as defined only if both sources agree. For example, if the
                // wrapper reports false, the result is false even when the line reports true.
                visibleDefined = (visibleKnown && lineFormat.VisibleDefined);
            }
            private SpreadsheetGear.Charts.IChartFormat GetChartFormat() {
                // Returning null without a chart is what makes HasChartFormat and HasLineFormat
                // false in that case.
                if (!this.HasChart()) {
                    return null;
                }
                return this.formatProvider.GetFormat(this.GetChart());
            }
            private SpreadsheetGear.Charts.IChart GetChart() {
                return this.Validator().GetChart();
            }
            private bool HasChartFormat() {
                return this.GetChartFormat() != null;
            }
            private bool HasChart() {
                return this.Validator().HasChart;
            }
        }
        internal class ShapeLineTarget : LineFormatting.LineTarget {
            internal ShapeLineTarget(PanelContext context) : base(context) {
            }
            internal override bool HasLineFormat() {
                // Needs a shape selection and the Flag12 bit in the selection's shape flags.
                return this.Validator().HasShapeSelection && (this.Validator().GetShapeFlags() & ReadFlags2.Flag12) != ReadFlags2.None;
            }
            internal override bool CanApply() {
                // This checks only the shape-formatting permission and does not call
                // HasLineFormat, unlike the chart target.
                return this.Validator().CanFormatShapes;
            }
            internal override void CreateCommand(out SpreadsheetGear.Commands.Command command, out LineFormatting.LineFormat format) {
                ShapeTextCommands.ShapeLineCommand lineCommand = new ShapeTextCommands.ShapeLineCommand(this.GetShapes());
                command = lineCommand;
                format = lineCommand.Options;
            }
            internal override void GetLineFormat(out SpreadsheetGear.Shapes.ILineFormat lineFormat, out double defaultWeight, out bool isAutomatic, out bool visibleDefined) {
                lineFormat = this.GetShapes().Line;
                // Shape lines always report a default weight of 2 and are never automatic.
                defaultWeight = 2;
                isAutomatic = false;
                visibleDefined = lineFormat.VisibleDefined;
            }
            private SpreadsheetGear.Shapes.IShapeRange GetShapes() {
                return this.Validator().GetShapeRange();
            }
        }
    }
    internal class LineFormat {
        private ScaleMode mode;
        private ReportFlags flags;
        private ThemeColor2 color;
        private SpreadsheetGear.Shapes.LineDashStyle dashStyle;
        private double transparency;
        private double weight;
        internal LineFormat() {
            // Value3 matches no case in Apply, so a new instance falls to the default branch and
            // changes nothing. IsDefault also returns false until Reset runs.
            this.mode = ScaleMode.Value3;
            this.flags = ReportFlags.Value0;
        }
        internal string DisplayName() {
            return "Format Line";
        }
        /// <summary>
        /// Only Reset sets Value0, so this is true just after a Reset.
        /// </summary>
        internal bool IsDefault() {
            return this.mode == ScaleMode.Value0;
        }
        internal void Apply(SpreadsheetGear.Shapes.ILineFormat lineFormat) {
            switch (this.mode) {
            case ScaleMode.Value0:
                return;
            case ScaleMode.Value1:
                lineFormat.Visible = false;
                return;
            // Value2 always makes the line visible, then writes only the flagged fields. For
            // example, flags Value1 | Value8 set the color and weight and leave dash style and
            // transparency untouched.
            case ScaleMode.Value2:
                lineFormat.Visible = true;
                if (this.HasColor()) {
                    ((IShapeColorFormat)lineFormat.ForeColor).ForeColor = this.color;
                }
                if (this.HasDashStyle()) {
                    lineFormat.DashStyle = this.dashStyle;
                }
                if (this.HasTransparency()) {
                    lineFormat.Transparency = this.transparency;
                }
                if (this.HasWeight()) {
                    lineFormat.Weight = this.weight;
                }
                return;
            default:
                return;
            }
        }
        internal void Reset() {
            this.mode = ScaleMode.Value0;
            this.flags = ReportFlags.Value0;
        }
        /// <summary>
        /// Clearing the flags means nothing from an earlier SetFormat is carried over if the mode
        /// changes later.
        /// </summary>
        internal void HideLine() {
            this.mode = ScaleMode.Value1;
            this.flags = ReportFlags.Value0;
        }
        /// <summary>
        /// All fields are overwritten on every call, and the flags alone decide which of them Apply
        /// uses.
        /// </summary>
        internal void SetFormat(ReportFlags flags, ThemeColor2 color, SpreadsheetGear.Shapes.LineDashStyle dashStyle, double transparency, double weight) {
            this.mode = ScaleMode.Value2;
            this.flags = flags;
            this.color = color;
            this.dashStyle = dashStyle;
            this.transparency = transparency;
            this.weight = weight;
        }
        private bool HasColor() {
            return (this.flags & ReportFlags.Value1) != ReportFlags.Value0;
        }
        private bool HasDashStyle() {
            return (this.flags & ReportFlags.Value2) != ReportFlags.Value0;
        }
        private bool HasTransparency() {
            return (this.flags & ReportFlags.Value4) != ReportFlags.Value0;
        }
        private bool HasWeight() {
            return (this.flags & ReportFlags.Value8) != ReportFlags.Value0;
        }
    }
}
