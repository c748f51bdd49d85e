/*
 * Commands that change one drawing shape of a workbook. The base class keeps the shape and passes
 * the shape's workbook to the Command base. One nested command copies a cell's text and the font
 * settings of each run into the shape's text frame. The other sets the shape's name. Both report
 * CommandUndoSupport.Ignore, so neither keeps state for undo.
 */
using SpreadsheetGear;
using SpreadsheetGear.Commands;
using SpreadsheetGear.Shapes;

internal abstract class ShapeCommand : Command
{
    private IShape shape;

    /// <summary>
    /// The workbook is reached through shape.Sheet.Workbook before the field is set, so shape must
    /// be non-null.
    /// </summary>
    internal ShapeCommand(IShape shape)
      : base(shape.Sheet.Workbook)
    {
        this.shape = shape;
    }

    protected IShape GetShape()
    {
        return this.shape;
    }

    internal class ShapeTextCommand : ShapeCommand
    {
        private CenterableCell cell;

        private PanelKind2 panelKind;

        internal ShapeTextCommand(IShape shape, CenterableCell cell, PanelKind2 panelKind)
          : base(shape)
        {
            this.cell = cell;
            this.panelKind = panelKind;
        }

        public override string DisplayText
        {
            get
            {
                return "Shape Entry";
            }
        }

        public override CommandUndoSupport UndoSupport
        {
            get
            {
                return CommandUndoSupport.Ignore;
            }
        }

        /// <summary>
        /// Text is written in two passes. First the whole string from ᜦ() replaces the frame text,
        /// or the frame is emptied when that string is null or empty. Then each run from ᜭ() is
        /// written again over its own slice with that run's font. For example, runs "ab" and "cde"
        /// write GetCharacters(0, 2) and then GetCharacters(2, 3).
        /// </summary>
        protected override bool Execute()
        {
            FontRun.RichTextCollection runs = this.GetCell().ᜭ();
            string ch = this.GetCell().ᜦ();
            if ((ch == null ? 0 : ch.Length) > 0)
            {
                this.GetTextFrame().Characters.Text = ch;
            }
            else
            {
                this.GetTextFrame().Characters.Delete();
            }
            // num is the character offset where the next run starts in the frame.
            int num = 0;
            for (int i = 0; i < runs.GetCount(); i++)
            {
                FontRun run = runs.GetItem(i);
                string text = run.GetText();
                // A null run text counts as length zero. The run is then skipped and num does not
                // advance, so later runs keep their offsets.
                int num2 = ((text == null) ? 0 : text.Length);
                if (num2 > 0)
                {
                    ICharacters characters = this.GetTextFrame().GetCharacters(num, num2);
                    IFont font = characters.Font;
                    characters.Text = text;
                    font.Bold = run.GetBold();
                    font.Italic = run.GetItalic();
                    font.Name = run.GetFontName();
                    font.Size = run.GetSize();
                    font.Strikethrough = run.GetStrikethrough();
                    font.Underline = run.GetUnderline();
                    font.Color = run.GetColor();
                    // The offset advances only after the run's text and font are applied, so runs
                    // are laid end to end in list order.
                    num += num2;
                }
            }
            return true;
        }

        private ITextFrame GetTextFrame()
        {
            return this.GetShape().TextFrame;
        }

        private CenterableCell GetCell()
        {
            return this.cell;
        }
    }

    internal class RenameShape : ShapeCommand
    {
        private string newName;

        internal RenameShape(IShape shape, string newName)
          : base(shape)
        {
            this.newName = newName;
        }

        public override string DisplayText
        {
            get
            {
                return "Rename Shape";
            }
        }

        public override CommandUndoSupport UndoSupport
        {
            get
            {
                return CommandUndoSupport.Ignore;
            }
        }

        protected override bool Execute()
        {
            this.GetShape().Name = this.newName;
            return true;
        }
    }
}
