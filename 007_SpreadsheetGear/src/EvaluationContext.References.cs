using System;
using System.Collections.Generic;

/// <summary>
/// The books the formulas of a workbook refer to (BondFunctions.ResolvedRef): the workbook itself
/// and other books by the name a formula spells ([Book.xlsx]Sheet1!A1). A reference to another book
/// reads its cells while that book is open in the workbook set.
/// </summary>
internal partial class EvaluationContext
{
    internal sealed class ReferencedBooks
    {
        private readonly EvaluationContext owner;
        private BondFunctions.ResolvedRef self;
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

    /// <summary>The reference of the workbook to itself.</summary>
    internal BondFunctions.ResolvedRef ᜂ(bool wholeSheet)
    {
        return ᜢ().Self();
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
}
