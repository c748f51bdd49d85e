using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// The books the formulas of a workbook refer to (BondFunctions.ResolvedRef): the workbook itself
/// and other books by the name a formula spells ([Book.xlsx]Sheet1!A1). A reference to another book
/// reads its cells while that book is open in the workbook set. Beside them: the folder of the
/// workbook's file, its last paste, its drawing store and the text formats its shapes start with.
/// </summary>
internal partial class EvaluationContext
{
    internal sealed class ReferencedBooks
    {
        private readonly EvaluationContext owner;
        private BondFunctions.ResolvedRef self;
        private BondFunctions.ResolvedRef addIn;
        private readonly Dictionary<string, BondFunctions.ResolvedRef> books = new Dictionary<string, BondFunctions.ResolvedRef>(StringComparer.OrdinalIgnoreCase);

        internal ReferencedBooks(EvaluationContext owner)
        {
            this.owner = owner;
        }

        /// <summary>The reference of the workbook to itself.</summary>
        internal BondFunctions.ResolvedRef Self()
        {
            if (self == null)
                self = new BondFunctions.ResolvedRef(owner, owner, null);
            return self;
        }

        /// <summary>The reference to the add-in functions (it names no book): the names of functions the engine lacks.</summary>
        internal BondFunctions.ResolvedRef AddIn()
        {
            if (addIn == null)
                addIn = new BondFunctions.ResolvedRef(owner, null, string.Empty);
            return addIn;
        }

        /// <summary>The reference to the book of that name (made at its first use), open or not.</summary>
        internal BondFunctions.ResolvedRef ForName(string name)
        {
            EvaluationContext open = owner.czp.FindWorkbookByName(name);
            if (open == owner)
                return Self();
            BondFunctions.ResolvedRef reference;
            if (!books.TryGetValue(name, out reference))
            {
                reference = new BondFunctions.ResolvedRef(owner, open, name);
                books.Add(name, reference);
            }
            return reference;
        }

        /// <summary>The reference to book (the workbook itself when sameContext).</summary>
        internal BondFunctions.ResolvedRef ᜀ(EvaluationContext book, bool sameContext, bool copy, bool wholeSheet, bool create)
        {
            if (sameContext || book == owner)
                return Self();
            return ForName(book.name);
        }

        /// <summary>The reference of this workbook to the book another workbook's reference reads (a formula copied over).</summary>
        internal BondFunctions.ResolvedRef ᜀ(BondFunctions.ResolvedRef other)
        {
            if (!other.IsExternal())
                return other.GetOwner() == owner ? Self() : ForName(other.GetOwner().name);
            return ForName(other.GetBookName());
        }

        internal BondFunctions.ResolvedRef Resolve(BondFunctions.ExternalBookKey key)
        {
            return ForName(key.BookName);
        }

        /// <summary>Books opened or closed since: each reference to another book reads the book open under its name now.</summary>
        internal void ᜅ()
        {
            foreach (KeyValuePair<string, BondFunctions.ResolvedRef> entry in books)
                entry.Value.SetBook(owner.czp.FindWorkbookByName(entry.Key));
        }
    }

    private ReferencedBooks referencedBooks;

    internal ReferencedBooks ᜢ()
    {
        if (referencedBooks == null)
            referencedBooks = new ReferencedBooks(this);
        return referencedBooks;
    }

    internal ReferencedBooks GetExternalReferences()
    {
        return ᜢ();
    }

    /// <summary>The reference of the workbook to itself, or with addIn to the add-in functions.</summary>
    internal BondFunctions.ResolvedRef ᜂ(bool addIn)
    {
        return addIn ? ᜢ().AddIn() : ᜢ().Self();
    }

    /// <summary>The reference to the book a formula names.</summary>
    internal BondFunctions.ResolvedRef ᜁ(FormatCursor bookName, bool create)
    {
        return ᜢ().ForName(bookName.ToString());
    }

    internal BondFunctions.ResolvedRef GetExternalReference(FormatCursor bookName, bool create)
    {
        return ᜁ(bookName, create);
    }

    /// <summary>
    /// The folder of the workbook's file with its separator ("" for a workbook not saved yet): the
    /// path a reference to another book without a folder is taken in.
    /// </summary>
    internal string ᜟ()
    {
        string folder = Path.GetDirectoryName(fullName ?? string.Empty);
        return string.IsNullOrEmpty(folder) ? string.Empty : folder + Path.DirectorySeparatorChar;
    }

    /// <summary>The workbook is open in its set (not closed).</summary>
    internal bool HasBook()
    {
        return !isClosed;
    }

    /// <summary>The last paste of the workbook: where it came from, where it went and how references moved.</summary>
    internal sealed class PasteRecord
    {
        internal Worksheet2 Source;
        internal Worksheet2 Target;
        internal BondFunctions.RangeShiftVisitor Shifter;

        internal void Register(Worksheet2 source, Worksheet2 target, BondFunctions.RangeShiftVisitor shifter)
        {
            Source = source;
            Target = target;
            Shifter = shifter;
        }
    }

    private readonly PasteRecord lastPaste = new PasteRecord();

    internal PasteRecord GetLastPaste()
    {
        return lastPaste;
    }

    private DrawingContainer drawingContainer;

    /// <summary>The workbook's drawing store (pictures shared by its sheets), made when create is set.</summary>
    internal DrawingContainer GetDrawingContainer(bool create)
    {
        if (drawingContainer == null && create)
            drawingContainer = new DrawingContainer(this, true);
        return drawingContainer;
    }

    private FontSpec commentFont;
    private FontSpec controlFont;

    /// <summary>The text format shapes and buttons start with: the workbook's default font.</summary>
    internal FontSpec GetShapeTextFormat()
    {
        return GetDefaultFormat();
    }

    /// <summary>The text format of comments: 9 point Tahoma.</summary>
    internal FontSpec GetCommentTextFormat()
    {
        if (commentFont == null)
            commentFont = new FontSpec("Tahoma", 180);
        return commentFont;
    }

    /// <summary>The text format of form controls other than buttons: 8 point Tahoma.</summary>
    internal FontSpec GetControlTextFormat()
    {
        if (controlFont == null)
            controlFont = new FontSpec("Tahoma", 160);
        return controlFont;
    }

    /// <summary>
    /// With the set's "OleDbOpenXmlWorkaround" Experimental option, formulas that refer to other
    /// workbooks are not written as shared formulas.
    /// </summary>
    internal bool RestrictSharedFormulas
    {
        get { return workbookSet.OleDbWorkaround; }
    }
}
