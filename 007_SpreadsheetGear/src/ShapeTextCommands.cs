/*
 * Each command is built on a shape range, and a format panel then fills in the state object it
 * exposes through its getter. When the command runs, Execute applies that state to the range as a
 * whole: its text frame, font, fill or line. Each Execute returns true. DisplayText comes from the
 * same state object, so the name matches what the panel recorded.
 */
using SpreadsheetGear;
using SpreadsheetGear.Commands;
using SpreadsheetGear.Shapes;

/// <summary>
/// Commands that format the selected shapes as the format panels record it: their text alignment,
/// font, fill and line, or clear their text. The change a panel records is applied when the command
/// runs; none keeps undo state.
/// </summary>
internal abstract class ShapeTextCommands : Command
{
    private IShapeRange shapes;

    /// <summary>
    /// The range must hold at least one shape, because the command's workbook is read from the
    /// first shape's sheet.
    /// </summary>
    internal ShapeTextCommands(IShapeRange shapes)
        : base(shapes[0].Sheet.Workbook)
    {
        this.shapes = shapes;
    }

    public override CommandUndoSupport UndoSupport
    {
        get { return CommandUndoSupport.None; }
    }

    internal IShapeRange GetShapes()
    {
        return shapes;
    }

    internal class ShapeAlignmentCommand : ShapeTextCommands
    {
        private AlignmentFormatting.AlignmentState state;

        internal ShapeAlignmentCommand(IShapeRange shapes)
            : base(shapes)
        {
            state = new AlignmentFormatting.AlignmentState();
        }

        public override string DisplayText
        {
            get { return state.CommandName; }
        }

        /// <summary>
        /// The panel edits this same instance after construction and before Execute runs. Any part
        /// whose Has flag stays false leaves the shapes' current value untouched.
        /// </summary>
        internal AlignmentFormatting.AlignmentState GetAlignmentState()
        {
            return state;
        }

        /// <summary>
        /// Only the alignments and the orientation the panel set are written; the orientation is
        /// given as a rotation angle.
        /// </summary>
        protected override bool Execute()
        {
            // The range's text frame covers every selected shape, so each assignment below changes
            // all of them at once.
            ITextFrame frame = GetShapes().TextFrame;
            if (state.HasHorizontalAlignment())
                frame.HorizontalAlignment = state.GetHorizontalAlignment();
            if (state.HasVerticalAlignment())
                frame.VerticalAlignment = state.GetVerticalAlignment();
            if (state.HasOrientation())
                frame.Orientation = AutoShapeGeometry.ToTextOrientation(state.GetOrientation());
            return true;
        }
    }

    internal class ShapeFontCommand : ShapeTextCommands
    {
        private FormatOperations.FontFormat format;

        internal ShapeFontCommand(IShapeRange shapes)
            : base(shapes)
        {
            format = new FormatOperations.FontFormat();
        }

        public override string DisplayText
        {
            get { return format.Title(); }
        }

        /// <summary>
        /// This is the format object the panel fills in; DisplayText and Execute read this same
        /// instance later.
        /// </summary>
        internal FormatOperations.FontFormat ᜀ()
        {
            return format;
        }

        protected override bool Execute()
        {
            // Only the font settings that the format object carries are applied, to the characters
            // of all selected shapes.
            format.ApplyTo(GetShapes().TextFrame.Characters.Font);
            return true;
        }
    }

    internal class ShapeRangeFillCommand : ShapeTextCommands
    {
        private FillCommandContainer.CommandTarget target;

        internal ShapeRangeFillCommand(IShapeRange shapes)
            : base(shapes)
        {
            target = new FillCommandContainer.CommandTarget();
        }

        public override string DisplayText
        {
            get { return target.DisplayName(); }
        }

        internal FillCommandContainer.CommandTarget GetTarget()
        {
            return target;
        }

        protected override bool Execute()
        {
            // The target writes its recorded fill to the fill of the whole range.
            target.Apply(GetShapes().Fill);
            return true;
        }
    }

    internal class ShapeLineCommand : ShapeTextCommands
    {
        private LineFormatting.LineFormat options;

        internal ShapeLineCommand(IShapeRange shapes)
            : base(shapes)
        {
            options = new LineFormatting.LineFormat();
        }

        public override string DisplayText
        {
            get { return options.DisplayName(); }
        }

        internal LineFormatting.LineFormat Options
        {
            get { return options; }
        }

        protected override bool Execute()
        {
            // The recorded line options are written to the line format of the whole range.
            options.Apply(GetShapes().Line);
            return true;
        }
    }

    /// <summary>
    /// Removes the text of the shapes.
    /// </summary>
    internal class Clear : ShapeTextCommands
    {
        internal Clear(IShapeRange shapes)
            : base(shapes)
        {
        }

        public override string DisplayText
        {
            // This name is fixed, unlike the other commands, which take theirs from the recorded
            // state.
            get { return "Clear"; }
        }

        protected override bool Execute()
        {
            // Only the characters are deleted; the fill, line and alignment of the shapes stay as
            // they are.
            GetShapes().TextFrame.Characters.Delete();
            return true;
        }
    }
}
