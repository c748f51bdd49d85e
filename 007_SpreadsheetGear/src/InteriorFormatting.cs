/// <summary>
/// Lets a formatting panel read and change the fill of either a conditional format or the selected
/// cell range. Both target kinds reach the active validator through the panel context and its
/// command manager. From the validator they get permission checks, the selected area and the
/// current interior. CreateCommand builds the matching cell command and hands back the
/// InteriorFormat taken from that command. The InteriorFormat records a fill color, a pattern color
/// and a pattern, each with a flag bit. Apply later writes only the parts whose bits are set.
/// </summary>
internal abstract class InteriorFormatting {
    protected InteriorFormatting() {
    }
    /// <summary>
    /// The helpers below look up the validator again on every call, going from context to command
    /// manager to ActiveValidator. Their results therefore follow whichever validator is active at
    /// the time of the call, not the one active when the target was built.
    /// </summary>
    internal abstract class InteriorTarget {
        private PanelContext context;
        internal abstract bool HasFormat();
        internal abstract bool CanApply();
        internal abstract SpreadsheetGear.IInterior GetInterior();
        internal abstract void CreateCommand(out SpreadsheetGear.Commands.Command command, out InteriorFormatting.InteriorFormat format);
        internal InteriorTarget(PanelContext context) {
            this.context = context;
        }
        internal Validator Validator() {
            return this.Manager().ActiveValidator;
        }
        internal SpreadsheetGear.IColors Colors() {
            return this.Validator().GetColors();
        }
        internal SpreadsheetGear.Commands.CommandManager Manager() {
            return this.Context().GetCommandManager();
        }
        internal PanelContext Context() {
            return this.context;
        }
        internal class FormatConditionTarget : InteriorFormatting.InteriorTarget {
            private SpreadsheetGear.IFormatCondition formatCondition;
            internal FormatConditionTarget(PanelContext context, SpreadsheetGear.IFormatCondition formatCondition) : base(context) {
                this.formatCondition = formatCondition;
            }
            /// <summary>
            /// HasFormat is only a null check on the stored condition, and GetInterior dereferences
            /// that condition without checking it, so callers should test HasFormat first.
            /// </summary>
            internal override bool HasFormat() {
                return this.formatCondition != null;
            }
            internal override bool CanApply() {
                return this.Validator().CanFormatCells;
            }
            internal override SpreadsheetGear.IInterior GetInterior() {
                return this.formatCondition.Interior;
            }
            internal override void CreateCommand(out SpreadsheetGear.Commands.Command command, out InteriorFormatting.InteriorFormat format) {
                // The command covers the currently selected area together with the condition, and
                // the format object comes from the command itself rather than being created here.
                CellCommands.FormatConditionInteriorCommand interiorCommand = new CellCommands.FormatConditionInteriorCommand(this.GetRange(), this.formatCondition);
                command = interiorCommand;
                format = interiorCommand.GetInteriorState();
            }
            private SpreadsheetGear.IRange GetRange() {
                return this.Validator().GetSelectedArea();
            }
        }
        internal class RangeInteriorTarget : InteriorFormatting.InteriorTarget {
            internal RangeInteriorTarget(PanelContext context) : base(context) {
            }
            /// <summary>
            /// For a plain range, a format is present whenever the active validator reports a
            /// range.
            /// </summary>
            internal override bool HasFormat() {
                return this.Validator().HasRange;
            }
            internal override bool CanApply() {
                return this.Validator().CanFormatCells;
            }
            internal override SpreadsheetGear.IInterior GetInterior() {
                return this.GetRange().Interior;
            }
            internal override void CreateCommand(out SpreadsheetGear.Commands.Command command, out InteriorFormatting.InteriorFormat format) {
                CellCommands.RangeInteriorCommand interiorCommand = new CellCommands.RangeInteriorCommand(this.GetRange());
                command = interiorCommand;
                format = interiorCommand.GetInteriorState();
            }
            private SpreadsheetGear.IRange GetRange() {
                return this.Validator().GetSelectedArea();
            }
        }
    }
    internal class InteriorFormat {
        private ColorValue primaryColor;
        private ColorValue secondaryColor;
        private SpreadsheetGear.Pattern pattern;
        private InteriorFormatting.InteriorFormat.InteriorFlags flags;
        /// <summary>
        /// With no flag bits set, Apply on a fresh instance changes nothing until one of the
        /// setters runs.
        /// </summary>
        internal InteriorFormat() {
            this.flags = InteriorFormatting.InteriorFormat.InteriorFlags.None;
        }
        internal string DisplayName() {
            return "Format Interior";
        }
        /// <summary>
        /// Only parts whose flag bit is set are written. For example, after only SetPattern the
        /// flags are 4, so Pattern is assigned and both colors stay as they were. The cast to
        /// InteriorBorderAccess is reached only when a color bit is set, and it throws if the
        /// interior does not implement that type.
        /// </summary>
        internal void Apply(SpreadsheetGear.IInterior interior) {
            if (this.HasPrimary()) {
                ((InteriorBorderAccess)interior).SetFillColorValue(this.primaryColor);
            }
            if (this.HasSecondary()) {
                ((InteriorBorderAccess)interior).SetPatternColorValue(this.secondaryColor);
            }
            if (this.HasPattern()) {
                interior.Pattern = this.pattern;
            }
        }
        /// <summary>
        /// Stores the color that Apply writes as the fill color value and sets bit 1. Setters only
        /// OR bits in and nothing clears them, so a part stays selected for the life of the
        /// instance.
        /// </summary>
        internal void SetPrimaryBorder(ColorValue color) {
            this.primaryColor = color;
            this.flags |= InteriorFormatting.InteriorFormat.InteriorFlags.Primary;
        }
        internal void SetSecondaryBorder(ColorValue color) {
            this.secondaryColor = color;
            this.flags |= InteriorFormatting.InteriorFormat.InteriorFlags.Secondary;
        }
        internal void SetPattern(SpreadsheetGear.Pattern pattern) {
            this.pattern = pattern;
            this.flags |= InteriorFormatting.InteriorFormat.InteriorFlags.PatternFlag;
        }
        private bool HasPrimary() {
            return (this.flags & InteriorFormatting.InteriorFormat.InteriorFlags.Primary) != InteriorFormatting.InteriorFormat.InteriorFlags.None;
        }
        private bool HasSecondary() {
            return (this.flags & InteriorFormatting.InteriorFormat.InteriorFlags.Secondary) != InteriorFormatting.InteriorFormat.InteriorFlags.None;
        }
        private bool HasPattern() {
            return (this.flags & InteriorFormatting.InteriorFormat.InteriorFlags.PatternFlag) != InteriorFormatting.InteriorFormat.InteriorFlags.None;
        }
        /// <summary>
        /// Each Has method masks one of these bits and compares the result with None.
        /// </summary>
        private enum InteriorFlags : int {
            None = 0,
            Primary = 1,
            Secondary = 2,
            PatternFlag = 4,
            All = 255,
        }
    }
}
