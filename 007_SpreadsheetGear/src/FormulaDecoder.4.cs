/*
 * Tokenizes formula text and parses it by recursive descent into nodes held on a stack shared with
 * the decoder. Parse loads the state, reads the first operand and calls TryParseArguments, which
 * consumes the tokens. It accepts the result only if parsing ends on End, then rewrites the top
 * node and clears the stack. ReadOperand classifies the next operand (reference, name, function
 * call, number, literal or punctuation) into currentToken, and ReadOperator does the same for
 * binary and postfix operators, storing a level in depth. ProcessCurrentToken pushes a node for
 * the current operand and reads the next operator. ParseFunctionCall and the parenthesis case
 * recurse, saving and restoring parseMode, isInsideOperand and the three value flags that
 * AdjustResult later reads.
 */
using System;
using SpreadsheetGear;
using BondFunctions;

internal sealed partial class FormulaDecoder : LayoutNode
{
    internal partial struct ParseState
    {
        /// <summary>
        /// Reads one operand-position token into currentToken and returns false if the text there
        /// cannot start an operand. References, names and numbers are tried first, then
        /// single-character punctuation. depth stays -1 except for the unary tokens, which get
        /// level 1.
        /// </summary>
        internal bool ReadOperand()
        {
            // Records the reader's count before anything is consumed. ReadOperator later turns a
            // nonzero count into an Intersect token when no operator character follows.
            this.savedDepth = this.formulaReader.ᜐ();
            this.depth = -1;
            // A leading '+' is only noted here. If a reference follows it, the method still
            // reports UnaryPlus and rewinds, so the reference is read again on the next call.
            var hasPlus = this.formulaReader.ᜁ('+');
            var plusPosition = this.formulaReader.ᜈ();
            // Reference and number parsing is attempted only when the count is zero and the next
            // character is not '-'. A minus is left for the UnaryMinus case, so numbers read below
            // are never negative.
            if (this.formulaReader.ᜐ() == 0 && this.formulaReader.ᜆ() != '-')
            {
                var start = this.formulaReader.ᜈ();
                // start and end bracket the text of the reference-like token, so the Reference
                // case can rebuild a key from exactly those characters.
                if (this.TryReadReference())
                {
                    var end = this.formulaReader.ᜈ();
                    // With a leading '+', the reference is not finalized here. Control drops to
                    // the hasPlus branch, which reports UnaryPlus first.
                    if (!hasPlus)
                    {
                        // A FullRange token skips the call and literal checks and is returned as
                        // read.
                        if (this.currentToken != ArgumentContext.FunctionDef.FullRange)
                        {
                            // A '(' directly after the identifier makes it a function call. Only
                            // the Name, Reference and ExternalName kinds can be called, and any
                            // other kind fails.
                            if (this.formulaReader.ᜁ('('))
                            {
                                if (this.currentToken == ArgumentContext.FunctionDef.Name)
                                {
                                    // A Name is first resolved as a function. Otherwise it must be
                                    // unqualified and parse as a name reference, which pushes a
                                    // node onto nodeStack before the argument list is read.
                                    if (this.TryResolveName())
                                    {
                                        return true;
                                    }
                                    if (this.referenceParser.ᜀ() || !this.ParseReference(true))
                                    {
                                        return false;
                                    }
                                }
                                else if (this.currentToken == ArgumentContext.FunctionDef.Reference)
                                {
                                    // For a Reference kind, the key is rebuilt from the text
                                    // between start and end. Success then depends only on
                                    // TryResolveName, and there is no fallback to ParseReference.
                                    this.referenceParser.ᜃ = new ComparisonKey(ref this.formulaReader, start, end);
                                    if (this.TryResolveName())
                                    {
                                        return true;
                                    }
                                    return false;
                                }
                                else if (this.currentToken == ArgumentContext.FunctionDef.ExternalName)
                                {
                                    // An ExternalName before '(' has to parse as a reference,
                                    // which pushes its node, before a function entry is looked up.
                                    if (!this.ParseReference(true))
                                    {
                                        return false;
                                    }
                                }
                                else
                                {
                                    return false;
                                }
                                // Looks up the function entry by the reference key. An unknown
                                // name falls back to entry 0xff of FunctionTable, so a call to an
                                // unrecognized name still parses. Setting FunctionVar routes
                                // ProcessCurrentToken into ParseFunctionCall.
                                this.currentOpcode = this.ᜈ().ᜀ(ref this.referenceParser.ᜃ);
                                if (this.currentOpcode == null)
                                {
                                    this.currentOpcode = FormulaDecoder.FunctionTable[0xff];
                                }
                                this.currentToken = ArgumentContext.FunctionDef.FunctionVar;
                            }
                            else if (this.referenceParser.ᜁ())
                            {
                                // Without a '(', the token may be a boolean literal. If it is, the
                                // value goes into boolValue and the token becomes Bool.
                                bool isBool = this.referenceParser.ᜃ.ᜀ(out this.boolValue);
                                if (isBool)
                                {
                                    this.currentToken = ArgumentContext.FunctionDef.Bool;
                                    return true;
                                }
                                // When both checks pass, the token is not kept as a reference. It
                                // becomes an Error token holding the Ref error value.
                                if (this.ᜏ() && this.formulaReader.ᜏ())
                                {
                                    this.currentToken = ArgumentContext.FunctionDef.Error;
                                    this.errorValue = ValueError.Ref;
                                    return true;
                                }
                            }
                        }
                        // Any other reference without a '(' keeps the token kind that the
                        // reference reader assigned.
                        return true;
                    }
                }
                else if (this.formulaReader.ᜀ(ref this.numberValue))
                {
                    this.currentToken = ArgumentContext.FunctionDef.Number;
                    if ((double) ((ushort) this.numberValue) == this.numberValue)
                    {
                        this.currentToken = ArgumentContext.FunctionDef.Integer;
                    }
                    return true;
                }
            }
            if (hasPlus)
            {
                // Returns the reader to the position saved after the '+' check, so the operand
                // after the plus is read on the next call.
                this.formulaReader.ᜂ(plusPosition);
                this.depth = 1;
                this.currentToken = ArgumentContext.FunctionDef.UnaryPlus;
                return true;
            }
            // Each single-character token calls igs() before returning. The same call comes before
            // a second peek in ReadOperator, so it moves the reader past the current character.
            char current = this.formulaReader.ᜆ();
            switch (current)
            {
                case '(':
                    this.formulaReader.igs();
                    this.currentToken = ArgumentContext.FunctionDef.OpenParen;
                    return true;

                case ')':
                    this.formulaReader.igs();
                    this.currentToken = ArgumentContext.FunctionDef.CloseParen;
                    return true;

                case '-':
                    this.formulaReader.igs();
                    this.depth = 1;
                    this.currentToken = ArgumentContext.FunctionDef.UnaryMinus;
                    return true;

                case '{':
                    this.formulaReader.igs();
                    this.currentToken = ArgumentContext.FunctionDef.OpenBrace;
                    return true;

                case '}':
                    this.formulaReader.igs();
                    this.currentToken = ArgumentContext.FunctionDef.CloseBrace;
                    return true;

                case '"':
                    return this.TryReadString();

                // The error literal is read into errorValue. If no known error literal follows the
                // '#', the operand is rejected.
                case '#':
                    {
                        if (this.formulaReader.ᜀ(out this.errorValue))
                        {
                            this.currentToken = ArgumentContext.FunctionDef.Error;
                            return true;
                        }
                        return false;
                    }

                // A '[' that no reference reader accepted is an operand only when both checks
                // pass, and then it becomes the Ref error.
                case '[':
                    if (this.ᜏ() && this.formulaReader.ᜏ())
                    {
                        this.currentToken = ArgumentContext.FunctionDef.Error;
                        this.errorValue = ValueError.Ref;
                        return true;
                    }
                    return false;

                default:
                {
                    bool result;
                    // The list and row separator characters come from the reader rather than being
                    // fixed. ParseArrayLiteral uses two other separator members of the same object
                    // for array columns and rows.
                    CharWeights separators = this.formulaReader.ᜄ();
                    if (current == separators.ᜃ())
                    {
                        this.formulaReader.igs();
                        this.currentToken = ArgumentContext.FunctionDef.ListSeparator;
                        result = true;
                    }
                    else if (current == separators.ᜉ())
                    {
                        this.formulaReader.igs();
                        this.currentToken = ArgumentContext.FunctionDef.RowSeparator;
                        result = true;
                    }
                    else
                    {
                        result = false;
                    }
                    return result;
                }
            }
        }

        /// <summary>
        /// Reads the token that follows an operand. End is preset so that the end of text ('\0')
        /// reports End and returns true. depth gets a level per operator: range, union and
        /// intersection 0, percent 1, '^' 3, '*' and '/' 4, '+' and '-' 5, '&amp;' 6 and
        /// comparisons 7. These levels follow the usual spreadsheet operator precedence.
        /// </summary>
        internal bool ReadOperator()
        {
            this.savedDepth = this.formulaReader.ᜐ();
            this.depth = -1;
            this.currentToken = ArgumentContext.FunctionDef.End;
            char current = this.formulaReader.ᜆ();
            if (current == '\0')
            {
                return true;
            }
            switch (current)
            {
                case '%':
                    this.formulaReader.igs();
                    this.depth = 1;
                    this.currentToken = ArgumentContext.FunctionDef.Percent;
                    return true;

                case '&':
                    this.formulaReader.igs();
                    this.depth = 6;
                    this.currentToken = ArgumentContext.FunctionDef.Concat;
                    return true;

                case '*':
                    this.formulaReader.igs();
                    this.depth = 4;
                    this.currentToken = ArgumentContext.FunctionDef.Multiply;
                    return true;

                case '+':
                    this.formulaReader.igs();
                    this.depth = 5;
                    this.currentToken = ArgumentContext.FunctionDef.Add;
                    return true;

                case '-':
                    this.formulaReader.igs();
                    this.depth = 5;
                    this.currentToken = ArgumentContext.FunctionDef.Subtract;
                    return true;

                case '/':
                    this.formulaReader.igs();
                    this.depth = 4;
                    this.currentToken = ArgumentContext.FunctionDef.Divide;
                    return true;

                case ':':
                    this.formulaReader.igs();
                    this.depth = 0;
                    this.currentToken = ArgumentContext.FunctionDef.Range;
                    return true;

                // '<' consumes a second character only when it is '=' or '>'. For example, "<>"
                // becomes NotEqual and "<5" leaves the '5' unread.
                case '<':
                    this.depth = 7;
                    this.currentToken = ArgumentContext.FunctionDef.Less;
                    this.formulaReader.igs();
                    switch (this.formulaReader.ᜆ())
                    {
                        case '=':
                            this.currentToken = ArgumentContext.FunctionDef.LessEqual;
                            this.formulaReader.igs();
                            break;

                        case '>':
                            this.currentToken = ArgumentContext.FunctionDef.NotEqual;
                            this.formulaReader.igs();
                            break;
                    }
                    return true;

                case '=':
                    this.depth = 7;
                    this.currentToken = ArgumentContext.FunctionDef.Equal;
                    this.formulaReader.igs();
                    return true;

                // '>' is extended to GreaterEqual only by a following '='.
                case '>':
                    this.depth = 7;
                    this.currentToken = ArgumentContext.FunctionDef.Greater;
                    this.formulaReader.igs();
                    if (this.formulaReader.ᜆ() == '=')
                    {
                        this.currentToken = ArgumentContext.FunctionDef.GreaterEqual;
                        this.formulaReader.igs();
                    }
                    return true;

                case '^':
                    this.formulaReader.igs();
                    this.depth = 3;
                    this.currentToken = ArgumentContext.FunctionDef.Power;
                    return true;

                // A ')' is reported without a depth, so it ends an operand sequence rather than
                // acting as an operator.
                case ')':
                    this.formulaReader.igs();
                    this.currentToken = ArgumentContext.FunctionDef.CloseParen;
                    return true;
            }
            // The list separator means different things in each mode. In Operand mode it is left
            // unread and End is reported. In Idle mode it rejects the formula. In Complete mode,
            // used by ParseFunctionCall, it separates arguments. In any other mode, such as
            // Operator inside parentheses, it is the Union operator. So inside a function's
            // argument list "A1,B1" is two arguments, while "(A1,B1)" is one union.
            if (current == this.formulaReader.ᜄ().ᜃ())
            {
                switch (this.parseMode)
                {
                    case FormulaDecoder.ParseState.ParseMode.Operand:
                        return true;

                    case FormulaDecoder.ParseState.ParseMode.Idle:
                        return false;

                    case FormulaDecoder.ParseState.ParseMode.Complete:
                        this.currentToken = ArgumentContext.FunctionDef.ListSeparator;
                        this.formulaReader.igs();
                        return true;

                    default:
                        this.depth = 0;
                        this.currentToken = ArgumentContext.FunctionDef.Union;
                        this.formulaReader.igs();
                        return true;
                }
            }
            // If no operator character matched, a nonzero count saved by ReadOperator is spent,
            // one per call, as an implicit Intersect at level 0. No character is consumed.
            if (this.savedDepth != 0)
            {
                this.savedDepth--;
                this.depth = 0;
                this.currentToken = ArgumentContext.FunctionDef.Intersect;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Rewrites step according to previousTokenKind, the kind recorded for the argument being
        /// parsed, and the forceValue, inParentheses and isArgument flags that ParseFunctionCall
        /// sets. Kinds not listed leave step unchanged. For example, with Option3 and all flags
        /// false except isArgument, Option32 becomes Option64 while Option96 is kept.
        /// </summary>
        internal ColorChannelStep AdjustResult(ColorChannelStep step, ArgumentDescriptor node)
        {
            switch (this.previousTokenKind)
            {
                case ChannelIndex.Option3:
                case ChannelIndex.Option9:
                case ChannelIndex.Option13:
                    // For these three kinds, either forceValue or inParentheses forces Option96.
                    // Otherwise the result is Option64, except that Option96 survives when
                    // isArgument is set.
                    if (this.forceValue || this.inParentheses)
                    {
                        step = ColorChannelStep.Option96;
                    }
                    else if (this.isArgument)
                    {
                        if (step != ColorChannelStep.Option96)
                        {
                            step = ColorChannelStep.Option64;
                        }
                    }
                    else
                    {
                        step = ColorChannelStep.Option64;
                    }
                    break;

                case ChannelIndex.Option4:
                    if (step == ColorChannelStep.Option64 && (this.forceValue || this.inParentheses))
                    {
                        step = ColorChannelStep.Option96;
                    }
                    break;

                case ChannelIndex.Option12:
                    if (step == ColorChannelStep.Option64 && (this.forceValue || this.inParentheses))
                    {
                        step = ColorChannelStep.Option96;
                    }
                    break;

                case ChannelIndex.Option5:
                    step = ColorChannelStep.Option96;
                    break;

                case ChannelIndex.Option11:
                    if (step != ColorChannelStep.Option32)
                    {
                        step = ColorChannelStep.Option96;
                    }
                    break;

                case ChannelIndex.Option6:
                    if (step == ColorChannelStep.Option96)
                    {
                        step = ColorChannelStep.Option64;
                    }
                    break;

                // Option0 and Option2 map every step to Option64, whatever the flags.
                case ChannelIndex.Option0:
                case ChannelIndex.Option2:
                    step = ColorChannelStep.Option64;
                    break;

                case ChannelIndex.Option7:
                    // For Option7, the flags take priority. Without them, step becomes Option64
                    // when it was Option32 or when node.ᜐ() is false, and otherwise it is kept.
                    if (this.forceValue || this.inParentheses)
                    {
                        step = ColorChannelStep.Option96;
                    }
                    else if (step == ColorChannelStep.Option32 || !node.ᜐ())
                    {
                        step = ColorChannelStep.Option64;
                    }
                    break;

                case ChannelIndex.Option8:
                    // Option8 also forces Option96 when arrayContext is Option2, not just when a
                    // flag is set.
                    if (this.forceValue || this.inParentheses || this.arrayContext == ItemState.Option2)
                    {
                        step = ColorChannelStep.Option96;
                    }
                    else if (step != ColorChannelStep.Option96)
                    {
                        step = ColorChannelStep.Option64;
                    }
                    break;

                case ChannelIndex.Option10:
                    // For Option10, a step that is not already Option96 depends only on
                    // arrayContext: Option0 gives Option64, and any other context gives Option96.
                    if (step != ColorChannelStep.Option96)
                    {
                        if (this.arrayContext == ItemState.Option0)
                        {
                            step = ColorChannelStep.Option64;
                        }
                        else
                        {
                            step = ColorChannelStep.Option96;
                        }
                    }
                    break;

                case ChannelIndex.Option15:
                    // Option32 is never changed for Option15. Other steps follow the flags, and
                    // with no flags set and isArgument false they become Option64.
                    if (step != ColorChannelStep.Option32)
                    {
                        if (this.forceValue || this.inParentheses)
                        {
                            step = ColorChannelStep.Option96;
                        }
                        else if (!this.isArgument)
                        {
                            step = ColorChannelStep.Option64;
                        }
                    }
                    break;
            }
            return step;
        }

        /// <summary>
        /// Returns token unchanged. No mapping is applied.
        /// </summary>
        internal ArgumentContext.FunctionDef ResolveTokenType(ArgumentContext.FunctionDef token)
        {
            return token;
        }

        /// <summary>
        /// Returns token unchanged, like ResolveTokenType.
        /// </summary>
        internal ArgumentContext.FunctionDef ResolveBinaryType(ArgumentContext.FunctionDef token)
        {
            return token;
        }

        /// <summary>
        /// Builds a FormulaSource for the reference currently held by referenceParser. It returns
        /// false only when the bindings cannot be resolved. When the first check fails, it returns
        /// true and leaves source null.
        /// </summary>
        internal bool TryReadReference(out FormulaSource source)
        {
            source = null;
            if (this.referenceParser.ᜀ())
            {
                Bindings.Binding first;
                Bindings.Binding last;
                Bindings bindings = this.referenceParser.ᜀ(this.engine, out first, out last);
                if (bindings == null)
                {
                    return false;
                }
                // When the bindings name no specific first binding, both ends fall back to the
                // binding at index 0. A one-sheet source then results.
                if (first == null)
                {
                    first = (last = bindings.ᜀ(0));
                }
                source = this.engine.ffb().ᜀ(bindings, first, last, false);
                // Every source created here is registered with the compiler's hjh list, as are the
                // sources, holders and targets created in ParseReference and CreateReferenceNode.
                this.compiler.hjh.ᜀ(source);
            }
            return true;
        }

        /// <summary>
        /// Entry point. It loads every field from the arguments, parses one complete formula and
        /// returns its root node, or null on failure. The sheet is set on the decoder's scope
        /// context for the duration of the parse and cleared on both success and failure.
        /// </summary>
        internal ArgumentDescriptor Parse(FormulaDecoder decoder, ref ComparisonKey reader, BiffSheet cell, int column, int row, ItemState arrayState, ReferenceStyle style, BiffSheet owner, ParseMode mode, bool isArray, bool allowNames, bool allowRelativeReferences)
        {
            this.compiler = decoder;
            this.formulaReader = reader;
            this.formulaCell = cell;
            this.engine = cell.flo;
            this.columnBase = column;
            this.rowBase = row;
            this.arrayContext = arrayState;
            this.allowRelative = allowRelativeReferences;
            this.referenceStyle = style;
            this.ownerCell = owner;
            this.allowNameCreation = allowNames;
            this.parseMode = mode;
            this.isArrayFormula = isArray;
            decoder.Scope.Context.Sheet(cell);
            this.isInsideOperand = false;
            // The initial argument kind is derived from arrayState by a direct enum cast, so the
            // two enums must share numeric values.
            this.previousTokenKind = (ChannelIndex) arrayState;
            this.isArgument = (this.inParentheses = (this.forceValue = false));
            // An empty stack is -1. Each push pre-increments, so the first node lands at index 0,
            // which is where the result is read from.
            this.stackTop = -1;
            this.nodeStack = decoder.tokenStack;
            ArgumentDescriptor result;
            // The whole text must be consumed. Parsing that stops on anything other than End, such
            // as a stray ')', makes the result null.
            if (this.ReadOperand() && this.TryParseArguments() && this.currentToken == ArgumentContext.FunctionDef.End)
            {
                result = this.nodeStack[0];
                // A top-level Add or Subtract is rebuilt as AddNode or RoundedSubtract from its
                // two operands. Every other root is passed to RetypeNode instead.
                switch (result.glc())
                {
                    case ArgumentContext.FunctionDef.Add:
                        this.nodeStack[0] = new AddNode(result.ᢙ(0), result.ᢙ(1));
                        break;

                    case ArgumentContext.FunctionDef.Subtract:
                        this.nodeStack[0] = new RoundedSubtract(result.ᢙ(0), result.ᢙ(1));
                        break;

                    default:
                        ArgumentDescriptor.RetypeNode(ref this, ref this.nodeStack[0]);
                        break;
                }
                decoder.ᜀ(0, 1);
                // The root is read again from the stack after decoder.ᜀ(0, 1), because that call
                // can replace the entry.
                result = this.nodeStack[0];
            }
            else
            {
                result = null;
            }
            this.compiler = null;
            // Clears the shared stack up to its first null entry. This relies on slots past the
            // used ones already being null.
            for (int i = 0; this.nodeStack[i] != null; i++)
            {
                this.nodeStack[i] = null;
            }
            this.nodeStack = null;
            // On failure, decoder.ᜎ() runs and the caller's reader is left as it was. Only on
            // success is it assigned the parse state's reader.
            if (result == null)
            {
                decoder.ᜎ();
            }
            else
            {
                reader = this.formulaReader;
            }
            decoder.Scope.Context.Sheet(null);
            return result;
        }

        /// <summary>
        /// Parses the body of an array constant after '{' and pushes an ArrayConstantToken.
        /// Elements may only be numbers, strings, booleans, error literals, or a number signed with
        /// '+' or '-'. References and nested braces fail. Every row must have as many elements as
        /// the first row.
        /// </summary>
        internal bool ParseArrayLiteral()
        {
            // The scratch array is created between the context's hql() and hqh() calls. It starts
            // at 1 by 1 and grows as separators are seen.
            this.compiler.Scope.Context.hql();
            ReferenceArray values = this.compiler.Scope.Context.ResultCell().ᜁ(1, 1);
            this.compiler.Scope.Context.hqh();
            // The count saved when the '{' was read is kept so it can be passed to ᜁ once the
            // array has been pushed.
            int level = this.savedDepth;
            int columns = 1;
            int row = 0;
            int column = 0;
            ResultSink item;
            char next;
            while (true)
            {
                item = values.GetItemAt(column, row);
                if (!this.ReadOperand())
                {
                    return false;
                }
                switch (this.currentToken)
                {
                    case ArgumentContext.FunctionDef.Integer:
                    case ArgumentContext.FunctionDef.Number:
                        item.ᜁ(this.numberValue);
                        break;

                    case ArgumentContext.FunctionDef.String:
                        this.literalReader.ᜂ(ref item.gkc);
                        item.gkm();
                        break;

                    case ArgumentContext.FunctionDef.Bool:
                        item.ᜃ(this.boolValue);
                        break;

                    case ArgumentContext.FunctionDef.Error:
                        item.ᜃ(this.errorValue);
                        break;

                    case ArgumentContext.FunctionDef.UnaryPlus:
                        // A sign must be followed directly by a number, which is read into the
                        // element. Minus negates it, so "{-2}" stores -2 and "{-A1}" fails.
                        if (!this.formulaReader.ᜀ(ref item.gkb))
                        {
                            return false;
                        }
                        item.gkl();
                        break;

                    case ArgumentContext.FunctionDef.UnaryMinus:
                        if (!this.formulaReader.ᜀ(ref item.gkb))
                        {
                            return false;
                        }
                        item.gkb = -item.gkb;
                        item.gkl();
                        break;

                    default:
                        return false;
                }
                column++;
                this.formulaReader.igr();
                next = this.formulaReader.ᜆ();
                // A column separator on the first row widens the scratch array to one column past
                // the current one. On later rows, reaching the first row's width before a column
                // separator means the row is too long, and the array is rejected.
                if (next == this.formulaReader.ᜄ().ᜁ())
                {
                    this.formulaReader.igs();
                    if (row == 0)
                    {
                        values.ᜃ(columns = column + 1, 1);
                        continue;
                    }
                    if (column != columns)
                    {
                        continue;
                    }
                    return false;
                }
                // Anything that is not a column or row separator ends the loop, and the
                // closing-brace check below decides.
                if (next != this.formulaReader.ᜄ().ᜂ())
                {
                    break;
                }
                this.formulaReader.igs();
                // A row separator requires the row just finished to match the first row's width.
                // The scratch array then gains a row. For "{1,2;3,4}", the first row sets columns
                // to 2, the ';' grows the array to 2 by 2, and "3,4" then fills row 1.
                if (column != columns)
                {
                    return false;
                }
                values.ᜃ(columns, ++row + 1);
                column = 0;
            }
            // The last row must also be complete and end with '}'. For example, "{1,2;3}" fails
            // because column is 1 and columns is 2.
            if (next != '}' || column != columns)
            {
                return false;
            }
            this.formulaReader.igs();
            // The final array is sized exactly rows by columns and filled from the scratch array
            // before it is pushed.
            ReferenceArray array = new ReferenceArray(row + 1, columns);
            array.ᜂ(values);
            array.ᜀ(true);
            this.nodeStack[++this.stackTop] = new ArrayConstantToken(ArgumentContext.FunctionDef.Array, array);
            this.ᜁ(level);
            return true;
        }

        /// <summary>
        /// Resolves the current Name or reference token and pushes one NameNode or FunctionNode
        /// onto nodeStack. It produces a FunctionNode whenever a FormulaSource was created and a
        /// NameNode otherwise. asFunction is true only when the name precedes '(', and it allows a
        /// lookup in the function registry. Returns false when a lookup or validation step fails.
        /// </summary>
        internal bool ParseReference(bool asFunction)
        {
            FormulaSource source = null;
            ValueHolder holder = null;
            BondFunctions.CellRef target = null;
            // hasBinding is true when the scope context has a binding. It suppresses name creation
            // and the owner-sheet fallbacks below.
            bool hasBinding = this.ᜈ().Scope.Context.Binding() != null;
            if (this.currentToken == ArgumentContext.FunctionDef.Name)
            {
                BiffSheet sheet = this.formulaCell;
                // A qualified name is resolved against the sheet given by the reference. A sheet
                // that cannot be resolved fails the parse.
                if (this.referenceParser.ᜀ())
                {
                    sheet = this.referenceParser.ᜀ(sheet.flo);
                    if (sheet == null)
                    {
                        return false;
                    }
                }
                ValueHolder.ReferenceSegment segment = sheet.flo.ffa();
                // The lookup order is the sheet-scoped name, then the unscoped one. Only when both
                // are absent is a new entry considered.
                holder = segment.ᜀ(ref this.referenceParser.ᜃ, sheet, true);
                if (holder == null)
                {
                    holder = segment.ᜀ(ref this.referenceParser.ᜃ, null, false);
                    if (holder == null)
                    {
                        // A name that was not found must pass this key check before anything is
                        // created for it.
                        if (!this.referenceParser.ᜃ.ᜀ(this.ᜄ()))
                        {
                            return false;
                        }
                        FunctionRegistry registry = null;
                        if (asFunction && !this.referenceParser.ᜀ())
                        {
                            registry = this.ᜈ().ᜀ(ref this.referenceParser.ᜃ);
                            if (registry != null)
                            {
                                // When the registry entry sets ᜂ, the name is rebuilt into a new
                                // key from an EvalState sized six more than the original, and the
                                // lookup is repeated. If that name is still missing, a holder
                                // carrying the Name error token is created and registered, so the
                                // call parses but evaluates to that error.
                                if (registry.ᜂ)
                                {
                                    EvalState original = registry.ᜀ();
                                    EvalState prefixed = new EvalState(6 + original.ᜆ());
                                    prefixed.ᜅ(string.Empty);
                                    prefixed.ᜁ(ref original);
                                    this.referenceParser.ᜃ = new ComparisonKey(this.ᜄ().ᜭ(), prefixed);
                                    holder = segment.ᜀ(ref this.referenceParser.ᜃ, null, false);
                                    if (holder == null)
                                    {
                                        holder = segment.ᜐ();
                                        ArgumentDescriptor errorToken = this.compiler.InternTokenUnchecked(this.ᜈ().ᜀ(ValueError.Name));
                                        holder.ᜀ(prefixed, null, errorToken, false, false);
                                        holder.gqq();
                                        this.compiler.hjh.ᜀ(holder);
                                    }
                                }
                                else
                                {
                                    // Otherwise, a registry hit becomes an external reference,
                                    // with the registry's own key used as the fallback key.
                                    this.CreateReferenceNode(ref source, ref target, new ComparisonKey(this.ᜄ().ᜭ(), registry.ᜀ()));
                                }
                            }
                        }
                        if (registry == null)
                        {
                            // With no registry entry, a key that passes this check becomes an
                            // external reference. Any other key gets a new holder, scoped to the
                            // sheet only when the name was qualified.
                            if (this.referenceParser.ᜃ.ᜀ(string.Empty))
                            {
                                this.CreateReferenceNode(ref source, ref target, this.referenceParser.ᜃ);
                            }
                            else
                            {
                                holder = segment.ᜐ();
                                holder.ᜀ(ref this.referenceParser.ᜃ, this.referenceParser.ᜀ() ? sheet : null, true, true);
                                this.compiler.hjh.ᜀ(holder);
                            }
                        }
                    }
                }
                else if (this.allowNameCreation && !hasBinding)
                {
                    source = sheet.flo.ffb().ᜀ(sheet);
                    this.currentToken = ArgumentContext.FunctionDef.ExternalName;
                }
            }
            else
            {
                Bindings.Binding first;
                Bindings.Binding last;
                Bindings bindings = this.referenceParser.ᜀ(this.engine, out first, out last);
                if (bindings == null)
                {
                    return false;
                }
                // A reference spanning more than one binding is rejected, because a name needs a
                // single scope.
                if (first != last)
                {
                    return false;
                }
                ChangeEvent workbook = bindings.ᜍ();
                if (workbook != null)
                {
                    // The scope sheet comes from the binding. Without a binding, and when no
                    // scope-context binding exists, it is the owner cell's sheet, but only if that
                    // sheet belongs to the same workbook.
                    BiffSheet scopeSheet = (first != null) ? first.ᜉ() : null;
                    if (scopeSheet == null && !hasBinding)
                    {
                        scopeSheet = this.ownerCell;
                        if (scopeSheet != null && scopeSheet.flo != workbook)
                        {
                            scopeSheet = null;
                        }
                    }
                    ValueHolder.ReferenceSegment workbookSegment = workbook.ffa();
                    if (scopeSheet != null)
                    {
                        holder = workbookSegment.ᜀ(ref this.referenceParser.ᜃ, scopeSheet, false);
                        // A scoped hit whose gql() is null is discarded unless there is a binding
                        // or bindings.ᜊ() is true. In that case the workbook-level lookup runs
                        // instead.
                        if (holder != null && holder.gql() == null && !hasBinding && !bindings.ᜊ())
                        {
                            holder = null;
                        }
                    }
                    if (holder == null)
                    {
                        if (first == null || !hasBinding)
                        {
                            holder = workbookSegment.ᜀ(ref this.referenceParser.ᜃ, null, false);
                        }
                        if (holder == null)
                        {
                            // When bindings.ᜊ() is true, a missing name is created and registered.
                            // Otherwise the sheet of binding 0 is tried, and first is reset to
                            // null if that lookup also fails.
                            if (bindings.ᜊ())
                            {
                                holder = workbookSegment.ᜀ(this.referenceParser.ᜃ, (first != null) ? first.ᜉ() : null, true);
                                this.compiler.hjh.ᜀ(holder);
                            }
                            else if (first == null)
                            {
                                first = bindings.ᜀ(0);
                                if (first.ᜉ() != null)
                                {
                                    holder = workbookSegment.ᜀ(ref this.referenceParser.ᜃ, first.ᜉ(), false);
                                    if (holder == null)
                                    {
                                        first = null;
                                    }
                                }
                            }
                        }
                    }
                }
                if (holder != null)
                {
                    // The binding is re-derived from the sheet of the name that was found, or
                    // cleared for a workbook-level name.
                    BiffSheet nameSheet = holder.gqk();
                    if (nameSheet != null)
                    {
                        first = bindings.ᜀ(nameSheet.Index);
                    }
                    else
                    {
                        first = null;
                    }
                    // A name owned by this engine gets a source directly. A name from another
                    // engine instead gets a source with no bindings plus a CellRef target built
                    // from the holder's key. holder is then cleared, so the pushed node refers to
                    // the target rather than the foreign holder.
                    if (holder.ᝥ() == this.engine)
                    {
                        source = this.engine.ffb().ᜀ(bindings, first, first, false);
                        this.compiler.hjh.ᜀ(source);
                    }
                    else
                    {
                        source = this.engine.ffb().ᜀ(bindings, null, null, false);
                        this.compiler.hjh.ᜀ(source);
                        ComparisonKey key = new ComparisonKey(this.formulaReader.ᜄ(), holder.gqj());
                        target = source.ᜅ().ᜐ().ᜀ((nameSheet != null) ? nameSheet.Index : -1, key, null, holder, BondFunctions.CellRef.RefFlags.None);
                        this.compiler.hjh.ᜀ(target);
                        holder = null;
                    }
                }
                else
                {
                    // With no holder at all, the name key must pass validation before a source and
                    // target are created from it.
                    if (!this.referenceParser.ᜃ.ᜀ(this.ᜄ()))
                    {
                        return false;
                    }
                    source = this.engine.ffb().ᜀ(bindings, null, null, false);
                    target = bindings.ᜐ().ᜀ((first != null) ? first.ᜆ() : -1, this.referenceParser.ᜃ, null, null, BondFunctions.CellRef.RefFlags.None);
                    this.compiler.hjh.ᜀ(target);
                }
            }
            ArgumentDescriptor[] array;
            // Both node kinds are pushed at ++stackTop with the current token. ParseReference can
            // change that token to ExternalName.
            if (source == null)
            {
                array = this.nodeStack;
                array[++this.stackTop] = new NameNode(this.currentToken, holder, this.ownerCell);
            }
            else
            {
                array = this.nodeStack;
                array[++this.stackTop] = new FunctionNode(this.currentToken, source, target, holder, this.ownerCell);
            }
            return true;
        }

        /// <summary>
        /// Creates and registers a FormulaSource and a CellRef target for referenceParser's key,
        /// and sets the token to ExternalName. If the factory returns no target for that key,
        /// fallbackKey is used with a Ref error token attached.
        /// </summary>
        private void CreateReferenceNode(ref FormulaSource source, ref BondFunctions.CellRef target, ComparisonKey fallbackKey)
        {
            FormulaDecoder decoder = this.ᜈ();
            source = this.engine.ffb().ᜀ(true);
            decoder.hjh.ᜀ(source);
            BondFunctions.CellRef.CellRefFactory factory = source.ᜅ().ᜐ();
            target = factory.ᜀ(-1, this.referenceParser.ᜃ);
            if (target == null)
            {
                ArgumentDescriptor errorToken = decoder.InternTokenUnchecked(this.ᜈ().ᜀ(ValueError.Ref));
                target = factory.ᜀ(-1, fallbackKey, errorToken, null, BondFunctions.CellRef.RefFlags.None);
            }
            decoder.hjh.ᜀ(target);
            this.currentToken = ArgumentContext.FunctionDef.ExternalName;
        }

        /// <summary>
        /// Parses the argument list of the function in currentOpcode, after the '('. Arguments are
        /// pushed one by one and then replaced by one call node that sits where the first argument
        /// was. Afterwards the following operator is read. It returns false on too many or too few
        /// arguments or a malformed list.
        /// </summary>
        internal bool ParseFunctionCall()
        {
            FunctionInfo function = this.currentOpcode;
            bool savedForceValue = this.forceValue;
            bool savedInParentheses = this.inParentheses;
            bool savedIsArgument = this.isArgument;
            ArgumentContext.FunctionDef token = this.currentToken;
            bool savedInsideOperand = this.isInsideOperand;
            ParseMode savedMode = this.parseMode;
            int level = this.savedDepth;
            // isInsideOperand lets a ')' or separator in operand position become an empty
            // argument. Complete mode makes the list separator split arguments rather than form a
            // union.
            this.isInsideOperand = true;
            this.parseMode = ParseMode.Complete;
            // For functions whose ᜃ is Option3 or Option5, the token value is offset by 32 or 64
            // before the node is built.
            if (function.ᜃ == ChannelIndex.Option3)
            {
                token += 32;
            }
            else if (function.ᜃ == ChannelIndex.Option5)
            {
                token += 64;
            }
            ArgumentDescriptor node;
            // A function whose ᜂ is 0 takes no arguments, so the next token must be ')'. Its node
            // takes a new stack slot and has zero arguments.
            if (function.ᜂ == 0)
            {
                if (!this.ReadOperator() || this.currentToken != ArgumentContext.FunctionDef.CloseParen)
                {
                    this.isInsideOperand = savedInsideOperand;
                    this.parseMode = savedMode;
                    return false;
                }
                node = this.compiler.ᜀ(token, function.gdd, ++this.stackTop, 0, this.engine);
            }
            else
            {
                if (!this.ReadOperand())
                {
                    this.isInsideOperand = savedInsideOperand;
                    this.parseMode = savedMode;
                    return false;
                }
                int count = 0;
                while (this.currentToken != ArgumentContext.FunctionDef.CloseParen)
                {
                    // The kind for argument number count comes from the function. Once Option13 is
                    // in force, a following Option3 stays Option13. The outer kind is restored
                    // after each argument.
                    ChannelIndex previous = this.previousTokenKind;
                    this.previousTokenKind = function.ᜀ(count);
                    if (previous == ChannelIndex.Option13 && this.previousTokenKind == ChannelIndex.Option3)
                    {
                        this.previousTokenKind = ChannelIndex.Option13;
                    }
                    // For certain function ids, the three flags are reset before the argument is
                    // parsed, or isArgument is set. Ids 78 and 148 keep some flags depending on
                    // the enclosing kind.
                    if (function.gdd == 101 || function.gdd == 102 || function.gdd == 8 || function.gdd == 9)
                    {
                        this.inParentheses = false;
                        this.forceValue = false;
                        this.isArgument = false;
                    }
                    else if (function.gdd == 29 || function.gdd == 125)
                    {
                        this.inParentheses = false;
                        this.forceValue = false;
                        this.isArgument = false;
                    }
                    else if (function.gdd == 1 || function.gdd == 100 || function.gdd == 255)
                    {
                        this.inParentheses = false;
                        this.forceValue = false;
                        this.isArgument = true;
                    }
                    else if (function.gdd == 78)
                    {
                        if (previous != ChannelIndex.Option7 && previous != ChannelIndex.Option8)
                        {
                            this.inParentheses = false;
                        }
                        if (previous != ChannelIndex.Option11)
                        {
                            this.isArgument = false;
                        }
                    }
                    else if (function.gdd == 83)
                    {
                        if (this.arrayContext == ItemState.Option2)
                        {
                            this.previousTokenKind = ChannelIndex.Option5;
                        }
                    }
                    else if (function.gdd == 148)
                    {
                        if (previous != ChannelIndex.Option7 && previous != ChannelIndex.Option8)
                        {
                            this.inParentheses = false;
                        }
                        else if (this.inParentheses)
                        {
                            this.forceValue = true;
                        }
                        switch (previous)
                        {
                            case ChannelIndex.Option10:
                            case ChannelIndex.Option8:
                                break;

                            default:
                                if (previous != ChannelIndex.Option7)
                                {
                                    this.isArgument = false;
                                }
                                break;
                        }
                    }
                    // The argument kind and arrayContext then set forceValue, inParentheses or
                    // isArgument. AdjustResult reads these flags while the argument is parsed.
                    switch (this.arrayContext)
                    {
                        case ItemState.Option0:
                            if (this.previousTokenKind == ChannelIndex.Option5)
                            {
                                this.forceValue = true;
                            }
                            else if (this.previousTokenKind == ChannelIndex.Option11)
                            {
                                this.inParentheses = true;
                            }
                            else if (this.previousTokenKind == ChannelIndex.Option10 || this.previousTokenKind == ChannelIndex.Option12 || this.previousTokenKind == ChannelIndex.Option7 || this.previousTokenKind == ChannelIndex.Option8)
                            {
                                this.isArgument = true;
                            }
                            break;

                        case ItemState.Option2:
                            if (this.previousTokenKind == ChannelIndex.Option5)
                            {
                                this.forceValue = true;
                            }
                            else if (this.previousTokenKind == ChannelIndex.Option4 || this.previousTokenKind == ChannelIndex.Option11 || this.previousTokenKind == ChannelIndex.Option12 || this.previousTokenKind == ChannelIndex.Option7 || this.previousTokenKind == ChannelIndex.Option8)
                            {
                                this.inParentheses = true;
                            }
                            else if (this.previousTokenKind == ChannelIndex.Option10)
                            {
                                this.isArgument = true;
                            }
                            break;

                        default:
                            if (this.previousTokenKind == ChannelIndex.Option4 || this.previousTokenKind == ChannelIndex.Option5 || this.previousTokenKind == ChannelIndex.Option12 || this.previousTokenKind == ChannelIndex.Option11 || this.previousTokenKind == ChannelIndex.Option7 || this.previousTokenKind == ChannelIndex.Option8 || this.previousTokenKind == ChannelIndex.Option10 || (function.ᜃ == ChannelIndex.Option3 && this.previousTokenKind != ChannelIndex.Option13) || function.ᜃ == ChannelIndex.Option5)
                            {
                                this.forceValue = true;
                            }
                            break;
                    }
                    if (!this.TryParseArguments())
                    {
                        return false;
                    }
                    // Each argument is retyped with the flags still in force. The outer flags and
                    // kind are restored afterwards for the next argument.
                    ArgumentDescriptor.RetypeNode(ref this, ref this.nodeStack[this.stackTop]);
                    this.previousTokenKind = previous;
                    this.forceValue = savedForceValue;
                    this.inParentheses = savedInParentheses;
                    this.isArgument = savedIsArgument;
                    count++;
                    if (this.currentToken == ArgumentContext.FunctionDef.ListSeparator)
                    {
                        // ᜂ is the maximum argument count: a separator after the last allowed
                        // argument fails. A ')' right after a separator adds an empty argument, so
                        // "(1,)" gives two arguments.
                        if (count == function.ᜂ || !this.ReadOperand())
                        {
                            return false;
                        }
                        if (this.currentToken == ArgumentContext.FunctionDef.CloseParen)
                        {
                            this.nodeStack[++this.stackTop] = this.compiler.emptyToken;
                            count++;
                        }
                    }
                    else if (this.currentToken != ArgumentContext.FunctionDef.CloseParen)
                    {
                        return false;
                    }
                }
                // ᜁ is the minimum argument count.
                if (count < function.ᜁ)
                {
                    return false;
                }
                // Moves stackTop back to the first argument. For example, three arguments in slots
                // 5, 6 and 7 give 7 - 2 = 5, and the call node built from them is stored in slot
                // 5.
                this.stackTop -= count - 1;
                if ((token & ArgumentContext.FunctionDef.FixedArgs) != 0)
                {
                    node = this.compiler.ᜀ(token, function.gdd, this.stackTop, count, this.engine);
                }
                else
                {
                    // Functions with ids 1, 100 and 255 are built as FunctionVar. For id 255,
                    // stackTop drops one more slot, so the node overwrites the entry below the
                    // first argument. In ReadOperand, ParseReference(true) pushes an entry just
                    // before the '(' is handled.
                    if (function.gdd == 1 || function.gdd == 100 || function.gdd == 255)
                    {
                        token = ArgumentContext.FunctionDef.FunctionVar;
                    }
                    node = this.compiler.ᜀ(token, function.gdd, this.stackTop, count, this.arrayContext, this.engine);
                    if (function.gdd == 255)
                    {
                        this.stackTop--;
                    }
                }
            }
            this.nodeStack[this.stackTop] = node;
            this.isInsideOperand = savedInsideOperand;
            this.parseMode = savedMode;
            this.ᜁ(level);
            this.ᜌ();
            // After the call node is stored and the saved state restored, the token after the ')'
            // is read as an operator.
            return this.ReadOperator();
        }

        /// <summary>
        /// Pushes the node for the operand in currentToken and then reads the following operator.
        /// It returns false for tokens that cannot stand as an operand here.
        /// </summary>
        internal bool ProcessCurrentToken()
        {
            switch (this.currentToken)
            {
                case ArgumentContext.FunctionDef.OpenBrace:
                    if (this.ParseArrayLiteral())
                    {
                        return this.ReadOperator();
                    }
                    return false;

                case ArgumentContext.FunctionDef.Bool:
                {
                    this.nodeStack[++this.stackTop] = this.compiler.ᜂ(this.boolValue);
                    this.ᜍ();
                    return this.ReadOperator();
                }
                case ArgumentContext.FunctionDef.Error:
                {
                    ArgumentDescriptor errorNode;
                    // The Ref error uses its own ErrorReference node. Every other error value
                    // comes from the compiler.
                    if (this.errorValue != ValueError.Ref)
                    {
                        errorNode = this.compiler.ᜀ(this.errorValue);
                    }
                    else
                    {
                        errorNode = new ErrorReference(ArgumentContext.FunctionDef.RefError);
                    }
                    this.nodeStack[++this.stackTop] = errorNode;
                    this.ᜍ();
                    return this.ReadOperator();
                }
                case ArgumentContext.FunctionDef.Function:
                case ArgumentContext.FunctionDef.FunctionVar:
                    return this.ParseFunctionCall();

                case ArgumentContext.FunctionDef.Integer:
                {
                    // The int cast holds because Integer is only assigned to whole numbers that
                    // survive the ushort cast in ReadOperand.
                    this.nodeStack[++this.stackTop] = this.compiler.ᜁ((int) this.numberValue);
                    this.ᜍ();
                    return this.ReadOperator();
                }
                case ArgumentContext.FunctionDef.Number:
                {
                    this.nodeStack[++this.stackTop] = new NumberLiteral(this.numberValue);
                    this.ᜍ();
                    return this.ReadOperator();
                }
                case ArgumentContext.FunctionDef.Reference:
                case ArgumentContext.FunctionDef.Area:
                case ArgumentContext.FunctionDef.Reference3D:
                case ArgumentContext.FunctionDef.Area3D:
                case ArgumentContext.FunctionDef.FullRange:
                    if (this.TryEmitInstruction())
                    {
                        this.ᜍ();
                        return this.ReadOperator();
                    }
                    return false;

                case ArgumentContext.FunctionDef.Name:
                case ArgumentContext.FunctionDef.ExternalName:
                    if (this.ParseReference(false))
                    {
                        this.ᜍ();
                        return this.ReadOperator();
                    }
                    return false;

                case ArgumentContext.FunctionDef.String:
                {
                    this.nodeStack[++this.stackTop] = this.compiler.ᜀ(ref this.literalReader, this.engine);
                    this.ᜍ();
                    return this.ReadOperator();
                }
                // A parenthesized group is parsed recursively in Operator mode, where the list
                // separator means union, and with isInsideOperand cleared, so empty operands fail.
                // It must end on ')', and its result is wrapped in an ImplicitIntersectionNode in
                // place.
                case ArgumentContext.FunctionDef.OpenParen:
                {
                    bool savedInsideOperand = this.isInsideOperand;
                    ParseMode savedMode = this.parseMode;
                    int level = this.savedDepth;
                    this.isInsideOperand = false;
                    this.parseMode = ParseMode.Operator;
                    bool closed = this.ReadOperand() && this.TryParseArguments() && this.currentToken == ArgumentContext.FunctionDef.CloseParen;
                    this.isInsideOperand = savedInsideOperand;
                    this.parseMode = savedMode;
                    if (closed)
                    {
                        this.nodeStack[this.stackTop] = new ImplicitIntersectionNode(this.nodeStack[this.stackTop]);
                        this.ᜂ(level);
                        this.ᜌ();
                        return this.ReadOperator();
                    }
                    return false;
                }
                // A ')' or separator in operand position is valid only inside a function's
                // argument list, where it means an empty argument. No operator is read, so
                // ParseFunctionCall still sees the separator or ')' as currentToken.
                case ArgumentContext.FunctionDef.CloseParen:
                case ArgumentContext.FunctionDef.ListSeparator:
                    if (this.isInsideOperand)
                    {
                        this.nodeStack[++this.stackTop] = this.compiler.emptyToken;
                        this.ᜍ();
                        return true;
                    }
                    return false;

                case ArgumentContext.FunctionDef.EmbeddedReference:
                    this.EmitReference();
                    this.ᜍ();
                    return this.ReadOperator();

                default:
                    return false;
            }
        }
    }
}
