// Used when parsing a string to remember the book, sheet and range parts of a reference,
// including the path and file name of an external reference.
internal struct ParsedReference
{
    internal FormatCursor bookName;
    /// <summary>
    /// Set by ResolveFrom, and by ParseReference after a TryParse success that is not external.
    /// While it is true, TryParse skips the bar-delimited book prefix and the numeric book index,
    /// and ParseReference returns the second code of each pair.
    /// </summary>
    internal bool IsResolved;
    /// <summary>
    /// Set only by TryParseSheetPrefix when it succeeds; once TryParse leaves it set,
    /// ParseReference returns ᝣ at once.
    /// </summary>
    internal bool IsExternal;
    internal FormatCursor sheetPrefix, sheetName;
    internal Range2 range;
    internal FormatCursor startPart, endPart;

    internal bool IsResolved2()
    {
        return IsResolved;
    }

    internal bool HasNoValidSheet()
    {
        return !this.sheetPrefix.ᜅ();
    }

    internal bool IsSheetSet()
    {
        return this.sheetPrefix.ᜅ();
    }

    /// <summary>
    /// The worksheet fills startPart through its out parameter. Marking the reference resolved then
    /// changes how later TryParse and ParseReference calls behave.
    /// </summary>
    internal void ResolveFrom(Worksheet2 worksheet)
    {
        worksheet.ᜀ(out this.startPart);
        this.endPart.ghp();
        this.IsResolved = true;
    }

    // Populates the structure and returns true if found or false otherwise.
    internal bool TryParse(CalcEngine info, ref FormatCursor cursor, SpreadsheetGear.ReferenceStyle style)
    {
        int position;
        FormatCursor part;

        // Every path that returns false first passes this entry position back to the cursor.
        position = cursor.ᜈ();
        this.sheetName.ghp();
        this.bookName.ghp();
        this.startPart.ghp();
        this.endPart.ghp();

        // Quoted branch: the quoted part is split into sheetName and bookName by brackets or by a
        // trailing slash, then into startPart and endPart by a colon.
        if (cursor.ᜆ() == '\'')
        {
            if (!cursor.ᜂ(out part))
            {
                cursor.ᜂ(position);
                return false;
            }

            int index;

            // We do not want to take the book name if the xx! is a defined name.
            if (!this.IsResolved && this.TryParseBookPrefix(ref cursor))
            {
                this.sheetName = part;
                return true;
            }

            if (!cursor.ᜁ('!'))
            {
                cursor.ᜂ(position);
                return false;
            }

            // A '[' needs a later ']' at an index above 0, so an empty or unclosed bracket fails
            // the parse; sheetName gets the text before '[' only when there is some.
            if ((index = part.ᜃ('[')) >= 0)
            {
                if (index > 0)
                {
                    part.ᜀ(out this.sheetName, 0, index);
                    part.ᜃ(index);
                }
                part.ghn();
                if ((index = part.ᜃ(']')) > 0)
                {
                    part.ᜀ(out this.bookName, 0, index);
                    part.ᜃ(index + 1);
                }
                else
                {
                    cursor.ᜂ(position);
                    return false;
                }
            }
            else
            {
                // Need to see if there is a book name.  Excel seems to look for a trailing 
                // backslash or forward slash and will use that as a separator.
                int length;

                // Scanning backward makes the last slash win. For dir/sub/Book the loop stops at
                // length 8, so sheetName gets dir/sub/ and bookName gets the other 4 characters.
                // With no slash, nothing is split.
                for (length = part.ᜉ(); length != 0; length--)
                {
                    char c;
                    if ((c = part.ᜀ(length - 1)) == '\\' || c == '/')
                    {
                        part.ᜀ(out this.sheetName, 0, length);
                        part.ᜀ(out this.bookName, length, part.ᜉ() - length);
                        part.ᜃ(part.ᜉ());
                        break;
                    }
                }
            }

            int colon;

            // A colon at index 0, or an endPart that fails its test, rejects the reference; with
            // no colon, the whole remaining part becomes startPart.
            if ((colon = part.ᜃ(':')) >= 0)
            {
                if (colon > 0)
                {
                    part.ᜀ(out this.startPart, 0, colon);
                    part.ᜀ(out this.endPart, colon + 1, part.ᜉ() - (colon + 1));
                    if (!this.endPart.ᜅ())
                        return true;
                }
                this.startPart.ghp();
                cursor.ᜂ(position);
                return false;
            }
            else
            {
                part.ᜃ(out this.startPart);
                return true;
            }
        }
        else if (cursor.ᜁ('['))
        {
            int index;

            if ((index = cursor.ᜀ('[', ']')) <= 0)
            {
                cursor.ᜂ(position);
                return false;
            }

            cursor.ᜀ(out this.bookName, 0, index);
            cursor.ᜃ(index + 1);

            // Fast path for a numeric index into a book of the current package.
            Binding package;

            package = info.glc.Context.State.GetCacheFrame();
            // This path runs only while the reference is unresolved and a cache frame exists. A
            // numeric book name is read as a 1-based index, so [2] gives bookIndex 1, which must
            // be below the Count of package.ieb.ᜅ and pass that entry's test, with a sheet prefix
            // after it. The && chain decrements only after a number is read, and any miss falls
            // through to the unquoted path.
            if (!this.IsResolved && package != null)
            {
                int mark, bookIndex;
                bool isIndex;

                mark = this.bookName.ᜈ();
                isIndex = this.bookName.ᜀ(out bookIndex) && this.bookName.ᜅ();
                this.bookName.ᜂ(mark);
                if (isIndex && --bookIndex >= 0 && bookIndex < package.ieb.ᜅ.Count && package.ieb.ᜅ.ᜀ(bookIndex).ᜇ() && this.TryParseSheetPrefix(ref cursor))
                    return true;
            }
        }

        // After a colon, the parse fails if startPart passes the cell test under the given style
        // or if no second name follows; otherwise that second name becomes endPart.
        if (cursor.ᜁ(out part))
        {
            part.ᜃ(out this.startPart);
            if (cursor.ᜁ(':'))
            {
                Cell cell;

                if (this.startPart.ᜀ(0, 0, out cell, style) || !cursor.ᜁ(out part))
                {
                    this.startPart.ghp();
                    cursor.ᜂ(position);
                    return false;
                }
                part.ᜃ(out this.endPart);
            }
        }
        else if (this.bookName.ᜇ() == 0)
        {
            cursor.ᜂ(position);
            return false;
        }

        if (!cursor.ᜁ('!'))
        {
            this.startPart.ghp();
            this.endPart.ghp();
            cursor.ᜂ(position);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Needs a '|', a nonempty bookName and then a sheet prefix. bookName may already be
    /// overwritten when a later step fails.
    /// </summary>
    internal bool TryParseBookPrefix(ref FormatCursor cursor)
    {
        int position;
        
        position = cursor.ᜈ();
        if (cursor.ᜁ('|') && cursor.ᜂ(out this.bookName) && this.bookName.ᜉ() != 0 && this.TryParseSheetPrefix(ref cursor))
            return true;

        cursor.ᜂ(position);
        return false;
    }

    internal bool TryParseSheetPrefix(ref FormatCursor cursor)
    {
        int position;
        
        position = cursor.ᜈ();
        if (cursor.ᜁ('!') && cursor.ᜂ(out this.sheetPrefix) && this.sheetPrefix.ᜉ() != 0)
        {
            this.IsExternal = true;
            return true;
        }

        cursor.ᜂ(position);
        return false;
    }

    /// <summary>
    /// Tries a prefix, then the reference body, then a name, then a #REF! error. Each success maps
    /// to a pair of codes chosen by IsResolved, and failure returns ᜀ.
    /// </summary>
    internal BondFunctions.Criteria.CriteriaOperator ParseReference(CalcEngine info, ref FormatCursor cursor, int row, int column, SpreadsheetGear.ReferenceStyle style, bool option)
    {
        int position;
        position = cursor.ᜈ();

        if (this.TryParse(info, ref cursor, style))
        {
            if (this.IsExternal)
                return BondFunctions.Criteria.CriteriaOperator.ᝣ;
            this.IsResolved = true;
        }

        this.sheetPrefix.ghp();
        // A body read relative to (row, column) takes precedence over a name. Clearing the
        // relative bits leaves Dirty as it is, so IsModified is unaffected: a multi-cell range or
        // a Dirty start gives ᜰ or ᜣ, and a plain single cell gives ᜯ or ᜢ.
        if (cursor.ᜀ(row, column, out this.range, style, false, option))
        {
            // When info.suppressEvents is set, the corner flags (relative row and column) are
            // cleared before IsModified is tested: the reference is read as absolute.
            if (info.suppressEvents)
                this.range.ClearRelativeMarkers();
            if (this.range.IsModified())
                return this.IsResolved ? BondFunctions.Criteria.CriteriaOperator.ᜰ : BondFunctions.Criteria.CriteriaOperator.ᜣ;
            else
                return this.IsResolved ? BondFunctions.Criteria.CriteriaOperator.ᜯ : BondFunctions.Criteria.CriteriaOperator.ᜢ;
        }
        else if (cursor.ᜀ(out this.sheetPrefix))
        {
            // A '|' after the name means sheet then book: the name moves to sheetName and the
            // result is ᝣ, or ᜀ if the book prefix fails.
            if (cursor.ᜆ() == '|')
            {
                this.sheetName = this.sheetPrefix;
                if (!this.TryParseBookPrefix(ref cursor))
                    return BondFunctions.Criteria.CriteriaOperator.ᜀ;
                return BondFunctions.Criteria.CriteriaOperator.ᝣ;
            }

            // A lone name counts only when endPart passes its test; otherwise the result is ᜀ.
            if (!this.endPart.ᜅ())
                return BondFunctions.Criteria.CriteriaOperator.ᜀ;

            return this.IsResolved ? BondFunctions.Criteria.CriteriaOperator.ᜮ : BondFunctions.Criteria.CriteriaOperator.ᜡ;
        }
        else
        {   
            SpreadsheetGear.ValueError error;
            // Only a resolved reference maps a #REF! error value here, to ᜱ.
            if (this.IsResolved && cursor.ᜀ(out error) && error == SpreadsheetGear.ValueError.Ref)
                return BondFunctions.Criteria.CriteriaOperator.ᜱ;
        }

        cursor.ᜂ(position);
        return BondFunctions.Criteria.CriteriaOperator.ᜀ;
    }

    internal void Offset(ref CharBuffer buffer)
    {
        this.sheetPrefix.ᜂ(ref buffer);
    }

    /// <summary>
    /// Only the shape where bookName and endPart pass their test and startPart does not is looked
    /// up; any other shape yields null.
    /// </summary>
    internal Worksheet2 ToNamedItem(EvaluationContext context)
    {
        if (this.bookName.ᜅ() && !this.startPart.ᜅ() && this.endPart.ᜅ())
            return context.ᜀ(this.startPart);
        return null;
    }

    /// <summary>
    /// A null return always comes with null first and last, and last equals first when there is no
    /// end part. A non-null result can still have null parts when startPart passes its test or
    /// names a book.
    /// </summary>
    internal BondFunctions.ResolvedRef Evaluate(EvaluationContext context, out BondFunctions.ResolvedRef.ResolvedRefPart first, out BondFunctions.ResolvedRef.ResolvedRefPart last)
    {
        BondFunctions.ResolvedRef refs = null;
        first = null;
        last = null;

        if (!this.bookName.ᜅ())
        {
            // The buffer is sized to both lengths. sheetName's text is written before bookName's,
            // and bookName is rebuilt over the joined text for the lookup.
            if (!this.sheetName.ᜅ())
            {
                // Add the found prefix to the book name.
                CharBuffer buffer;
                buffer = new CharBuffer(this.sheetName.ᜉ() + this.bookName.ᜉ());
                this.sheetName.ᜂ(ref buffer);
                this.sheetName.ghp();
                this.bookName.ᜀ(ref buffer);
                // Create a FormatCursor that represents just the combined name.
                this.bookName = new FormatCursor(this.bookName.ᜄ(), buffer);
            }
            refs = context.ᜁ(this.bookName, false);
            if (refs == null)
                return null;
            context.czp.glc.Session.ᜀ((IBufferedCounter)refs);

            if (!this.startPart.ᜅ())
            {
                first = refs.ᜀ(this.startPart);
                if (first == null)
                    return null;
                if (!this.endPart.ᜅ())
                {
                    if ((last = refs.ᜀ(this.endPart)) == null)
                    {
                        first = null;
                        return null;
                    }
                }
                else
                    last = first;
            }
        }
        else
        {
            // With no book, the state's dependency node is used; failing that, the context's own
            // set is used and registered with the session.
            refs = context.czp.glc.Context.State.GetDependencyNode();
            if (refs == null)
            {
                refs = context.ᜂ(false);
                context.czp.glc.Session.ᜀ((IBufferedCounter)refs);
            }

            first = refs.ᜀ(this.startPart);
            if (first != null)
            {
                last = this.endPart.ᜇ() == 0 ? first : refs.ᜀ(this.endPart);
                if (last == null)
                {
                    first = null;
                    return null;
                }
            }
            else
            {
                // A startPart missing from that set is retried as a book name, but only when there
                // is no end part.
                if (this.endPart.ᜇ() != 0)
                    return null;

                refs = context.ᜁ(this.startPart, false);
                if (refs == null)
                    return null;
                context.czp.glc.Session.ᜀ((IBufferedCounter)refs);
            }
        }
        return refs;
    }
}
