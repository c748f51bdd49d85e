internal sealed partial class FormulaDecoder : LayoutNode {
    internal partial struct ParseState {
        /// <summary>
        /// Reads one reference through the `TryReadReference(out source)` overload and pushes
        /// exactly one operand node onto nodeStack. If no reference can be read, it returns false
        /// and pushes nothing. Token ᜱ skips all coordinate work and pushes a StoredErrorReference
        /// bound to the source.
        /// </summary>
        internal bool TryEmitInstruction() {
            BondFunctions.FormulaSource source;
            if (!this.TryReadReference(out source)) {
                return false;
            }
            // For real references, the first corner is read from referenceParser.ᜅ. The ifb flags
            // say whether its row and column are relative. Relative parts are turned into offsets
            // from the base cell before the node is built.
            if (currentToken != BondFunctions.ArgumentContext.FunctionDef.ᜱ) {
                int row = referenceParser.ᜅ.ᜋ();
                int column = referenceParser.ᜅ.ᜃ();
                if (referenceParser.ᜅ.ifb.ᜆ()) {
                    // Relative rows are stored modulo 1048576 by masking. For example, row 2 with
                    // columnBase 5 gives -3 & 1048575 = 1048573. A reference above the base
                    // therefore wraps to a large positive offset instead of going negative.
                    row = row - columnBase & 1048575;
                }
                if (referenceParser.ᜅ.ifb.ᜃ()) {
                    // Relative columns wrap the same way modulo 16384. For example, column 0 with
                    // rowBase 3 gives -3 & 16383 = 16381.
                    column = column - rowBase & 16383;
                }
                // Token ᜢ is a single cell tied to formulaCell. Token ᜯ is also a single cell but
                // carries the parsed source. TryReadReference produces ᜯ when it rebases a ᜢ
                // reference.
                if (currentToken == BondFunctions.ArgumentContext.FunctionDef.ᜢ) {
                    nodeStack[++stackTop] = compiler.ᜀ(BondFunctions.ArgumentContext.FunctionDef.ᜢ, formulaCell, row, referenceParser.ᜅ.ifb.ᜆ(), column, referenceParser.ᜅ.ifb.ᜃ(), allowRelative);
                } else if (currentToken == BondFunctions.ArgumentContext.FunctionDef.ᜯ) {
                    nodeStack[++stackTop] = compiler.ᜀ(currentToken, source, row, referenceParser.ᜅ.ifb.ᜆ(), column, referenceParser.ᜅ.ifb.ᜃ(), allowRelative);
                } else {
                    // Any other token is an area, so the second corner is read from
                    // referenceParser.ᜅ. Its ifc flags are applied with the same offset-and-mask
                    // rule as the first corner.
                    int lastRow = referenceParser.ᜅ.ᜌ();
                    int lastColumn = referenceParser.ᜅ.ᜄ();
                    if (referenceParser.ᜅ.ifc.ᜆ()) {
                        lastRow = lastRow - columnBase & 1048575;
                    }
                    if (referenceParser.ᜅ.ifc.ᜃ()) {
                        lastColumn = lastColumn - rowBase & 16383;
                    }
                    // Token ᜣ builds a value operand anchored on formulaCell. Every other area
                    // token builds a reference operand that keeps the parsed source. Both operands
                    // receive all four coordinates, each with its relative flag, plus
                    // arrayContext.
                    nodeStack[++stackTop] = currentToken == BondFunctions.ArgumentContext.FunctionDef.ᜣ ? compiler.CreateValueOperand(currentToken, formulaCell, row, referenceParser.ᜅ.ifb.ᜆ(), column, referenceParser.ᜅ.ifb.ᜃ(), lastRow, referenceParser.ᜅ.ifc.ᜆ(), lastColumn, referenceParser.ᜅ.ifc.ᜃ(), arrayContext) : compiler.CreateReferenceOperand(currentToken, source, row, referenceParser.ᜅ.ifb.ᜆ(), column, referenceParser.ᜅ.ifb.ᜃ(), lastRow, referenceParser.ᜅ.ifc.ᜆ(), lastColumn, referenceParser.ᜅ.ifc.ᜃ(), arrayContext);
                }
            } else {
                nodeStack[++stackTop] = new BondFunctions.StoredErrorReference(currentToken, source);
            }
            return true;
        }

        /// <summary>
        /// Entry point for a full argument expression. Parsing starts at level 7, the highest level
        /// TryParseLevel is asked to handle here, so every lower level is reached through its
        /// recursion.
        /// </summary>
        internal bool TryParseArguments() {
            return this.TryParseLevel(7);
        }

        /// <summary>
        /// Used by the space, index-16 and colon operators after stackTop has already been
        /// decremented. The two operands therefore sit at stackTop and stackTop + 1. The
        /// non-short-circuit &amp; calls ᜣ() on both nodes even when the first one fails.
        /// </summary>
        internal bool HasTwoOperands() {
            return nodeStack[stackTop].ᜣ() & nodeStack[stackTop + 1].ᜣ();
        }

        /// <summary>
        /// Adjusts forceValue and previousTokenKind before an operand is retyped for an operator.
        /// Callers save both fields first and restore them afterwards, so the change affects only
        /// the RetypeNode calls made for that operator.
        /// </summary>
        private void UpdateStatus(BondFunctions.ArgumentContext.FunctionDef token) {
            switch (token) {
                default:
                    // For ordinary operators the flags change only when the previous kind is not
                    // Option13. In that case allowNameCreation is OR-ed into forceValue and the
                    // kind becomes Option9.
                    if (previousTokenKind != ChannelIndex.Option13) {
                        forceValue |= allowNameCreation;
                        previousTokenKind = ChannelIndex.Option9;
                    }
                    break;
                // The three reference-combining operators (space, index 16 and colon) always OR in
                // allowNameCreation and set Option4. Unlike the default case, there is no Option13
                // check.
                case BondFunctions.ArgumentContext.FunctionDef.ᜏ:
                case BondFunctions.ArgumentContext.FunctionDef.ᜐ:
                case BondFunctions.ArgumentContext.FunctionDef.ᜑ:
                    forceValue |= allowNameCreation;
                    previousTokenKind = ChannelIndex.Option4;
                    break;
            }
        }

        /// <summary>
        /// Precedence parser working one level at a time. depth holds the level of the current
        /// token. If it equals this level on entry, the token is a prefix operator. Otherwise an
        /// operand is parsed from the next lower level, with level 0 going to ProcessCurrentToken.
        /// Operators of this level are then folded in left to right while depth still matches.
        /// </summary>
        internal bool TryParseLevel(int level) {
            // Prefix path. Calling this level again after ReadOperand lets stacked prefixes nest.
            // For example, "--x" wraps the inner minus first, then the outer one.
            if (depth == level) {
                BondFunctions.ArgumentContext.FunctionDef prefixToken = currentToken;
                int prefixLevel = savedDepth;
                if (this.ReadOperand() && this.TryParseLevel(level)) {
                    ChannelIndex previousKind = previousTokenKind;
                    bool previousForce = forceValue;
                    this.UpdateStatus(prefixToken);
                    // The operand is retyped under the prefix's status. The saved forceValue and
                    // previousTokenKind are then put back so later operands are unaffected.
                    BondFunctions.ArgumentDescriptor.RetypeNode(ref this, ref nodeStack[stackTop]);
                    forceValue = previousForce;
                    previousTokenKind = previousKind;
                    BondFunctions.ArgumentDescriptor operand = nodeStack[stackTop];
                    // Token 19 is the prefix "-" entry in OperatorInfo's table. Constant operands
                    // are folded here instead of getting an extra negation node.
                    if (prefixToken == (BondFunctions.ArgumentContext.FunctionDef)19) {
                        bool folded = false;
                        // A positive NumberLiteral is negated in place, but only when prefixLevel
                        // is 0. For example, "-2.5" becomes the literal -2.5. A literal of 0.0 or
                        // below fails the > 0.0 test and falls through to NegateExpression.
                        if (prefixLevel == 0 && operand is BondFunctions.NumberLiteral) {
                            BondFunctions.NumberLiteral literal = (BondFunctions.NumberLiteral)operand;
                            if (literal.ᜀ() > 0.0) {
                                literal.ᜀ(-literal.ᜀ());
                                folded = true;
                            }
                        } else if (operand is BondFunctions.NumberConstant) {
                            BondFunctions.NumberConstant constant = (BondFunctions.NumberConstant)operand;
                            // Negating a zero NumberConstant changes nothing, so the minus is
                            // dropped and the constant node is kept as it is.
                            if (constant.ᜀ() == 0) {
                                folded = true;
                            } else if (prefixLevel == 0) {
                                // A nonzero constant at prefixLevel 0 is replaced by a
                                // NumberLiteral holding the negated value. For example, "-3"
                                // becomes the literal -3. At a nonzero prefixLevel the constant
                                // stays unfolded and is wrapped below.
                                operand = new BondFunctions.NumberLiteral(-constant.ᜀ());
                                folded = true;
                            }
                        }
                        if (!folded) {
                            operand = new BondFunctions.NegateExpression(operand);
                        }
                    } else {
                        operand = new BondFunctions.PercentExpression(operand);
                    }
                    // The rewritten operand replaces the top slot, so a prefix never changes
                    // stackTop. ᜁ is then called with the level saved before the operand was read.
                    nodeStack[stackTop] = operand;
                    this.ᜁ(prefixLevel);
                    return true;
                }
                return false;
            }
            // The left operand comes from the next lower level, or from ProcessCurrentToken at
            // level 0. Operators of this level then combine it in the loop, which makes chains
            // such as a-b-c group as (a-b)-c.
            if (level == 0 ? this.ProcessCurrentToken() : this.TryParseLevel(level - 1)) {
                while (depth == level) {
                    // Token 20 is the postfix "%" entry in the operator table. It takes no right
                    // operand and is handled in the else branch below.
                    if (currentToken != (BondFunctions.ArgumentContext.FunctionDef)20) {
                        BondFunctions.ArgumentContext.FunctionDef operatorToken = currentToken;
                        int operatorLevel = savedDepth;
                        // The operator token and its savedDepth are captured before ReadOperand
                        // moves past them. The right operand is parsed one level lower, so only
                        // tighter-binding operators can appear inside it.
                        if (!this.ReadOperand() || !(level == 0 ? this.ProcessCurrentToken() : this.TryParseLevel(level - 1))) {
                            return false;
                        }
                        ChannelIndex previousKind = previousTokenKind;
                        bool previousForce = forceValue;
                        this.UpdateStatus(operatorToken);
                        // The right operand (top) is retyped first. stackTop is then decremented
                        // and the left operand retyped. Afterwards the pair sits at stackTop and
                        // stackTop + 1, and the result overwrites stackTop, so each binary step
                        // shrinks the stack by one.
                        BondFunctions.ArgumentDescriptor.RetypeNode(ref this, ref nodeStack[stackTop]);
                        BondFunctions.ArgumentDescriptor.RetypeNode(ref this, ref nodeStack[--stackTop]);
                        forceValue = previousForce;
                        previousTokenKind = previousKind;
                        // The operator token selects the node builder. Builders from the compiler
                        // receive stackTop so they can see the slot being written. Concatenation
                        // first calls compiler.ᜀ(stackTop, 2) on the two slots, then builds a
                        // ConcatenateToken directly.
                        switch (operatorToken) {
                            case BondFunctions.ArgumentContext.FunctionDef.ᜃ:
                                nodeStack[stackTop] = compiler.CreateBinaryOperator(nodeStack[stackTop], nodeStack[stackTop + 1], stackTop);
                                break;
                            case BondFunctions.ArgumentContext.FunctionDef.ᜄ:
                                nodeStack[stackTop] = compiler.ᜄ(nodeStack[stackTop], nodeStack[stackTop + 1], stackTop);
                                break;
                            case BondFunctions.ArgumentContext.FunctionDef.ᜅ:
                                nodeStack[stackTop] = compiler.ᜂ(nodeStack[stackTop], nodeStack[stackTop + 1], stackTop);
                                break;
                            case BondFunctions.ArgumentContext.FunctionDef.ᜆ:
                                nodeStack[stackTop] = compiler.CreateComparison(nodeStack[stackTop], nodeStack[stackTop + 1], stackTop);
                                break;
                            case BondFunctions.ArgumentContext.FunctionDef.ᜇ:
                                nodeStack[stackTop] = compiler.ᜃ(nodeStack[stackTop], nodeStack[stackTop + 1], stackTop);
                                break;
                            case BondFunctions.ArgumentContext.FunctionDef.ᜈ:
                                compiler.ᜀ(stackTop, 2);
                                nodeStack[stackTop] = new BondFunctions.ConcatenateToken(nodeStack[stackTop], nodeStack[stackTop + 1]);
                                break;
                            case BondFunctions.ArgumentContext.FunctionDef.ᜉ:
                                nodeStack[stackTop] = compiler.ᜀ<BondFunctions.LessToken>(BondFunctions.ArgumentContext.FunctionDef.ᜉ, nodeStack[stackTop], nodeStack[stackTop + 1], stackTop);
                                break;
                            case BondFunctions.ArgumentContext.FunctionDef.ᜊ:
                                nodeStack[stackTop] = compiler.ᜀ<BondFunctions.LessEqualToken>(BondFunctions.ArgumentContext.FunctionDef.ᜊ, nodeStack[stackTop], nodeStack[stackTop + 1], stackTop);
                                break;
                            case BondFunctions.ArgumentContext.FunctionDef.ᜋ:
                                nodeStack[stackTop] = compiler.ᜀ<BondFunctions.EqualToken>(BondFunctions.ArgumentContext.FunctionDef.ᜋ, nodeStack[stackTop], nodeStack[stackTop + 1], stackTop);
                                break;
                            case BondFunctions.ArgumentContext.FunctionDef.ᜌ:
                                nodeStack[stackTop] = compiler.ᜀ<BondFunctions.GreaterEqualToken>(BondFunctions.ArgumentContext.FunctionDef.ᜌ, nodeStack[stackTop], nodeStack[stackTop + 1], stackTop);
                                break;
                            case BondFunctions.ArgumentContext.FunctionDef.ᜍ:
                                nodeStack[stackTop] = compiler.ᜀ<BondFunctions.GreaterToken>(BondFunctions.ArgumentContext.FunctionDef.ᜍ, nodeStack[stackTop], nodeStack[stackTop + 1], stackTop);
                                break;
                            case BondFunctions.ArgumentContext.FunctionDef.ᜎ:
                                nodeStack[stackTop] = compiler.ᜀ<BondFunctions.NotEqualToken>(BondFunctions.ArgumentContext.FunctionDef.ᜎ, nodeStack[stackTop], nodeStack[stackTop + 1], stackTop);
                                break;
                            // Space, index-16 and colon nodes are built directly with token ᜧ.
                            // Each one first requires both operands to pass ᜣ() through
                            // HasTwoOperands, and fails the parse otherwise.
                            case BondFunctions.ArgumentContext.FunctionDef.ᜏ:
                                if (!this.HasTwoOperands()) {
                                    return false;
                                }
                                nodeStack[stackTop] = new BondFunctions.IntersectToken(BondFunctions.ArgumentContext.FunctionDef.ᜧ, nodeStack[stackTop], nodeStack[stackTop + 1]);
                                break;
                            case BondFunctions.ArgumentContext.FunctionDef.ᜐ:
                                if (!this.HasTwoOperands()) {
                                    return false;
                                }
                                nodeStack[stackTop] = new BondFunctions.ComparisonExpression(BondFunctions.ArgumentContext.FunctionDef.ᜧ, nodeStack[stackTop], nodeStack[stackTop + 1]);
                                break;
                            case BondFunctions.ArgumentContext.FunctionDef.ᜑ:
                                if (!this.HasTwoOperands()) {
                                    return false;
                                }
                                nodeStack[stackTop] = new BondFunctions.RangeToken(BondFunctions.ArgumentContext.FunctionDef.ᜧ, nodeStack[stackTop], nodeStack[stackTop + 1]);
                                break;
                            // An operator token without a case here makes the whole parse fail
                            // instead of being skipped.
                            default:
                                return false;
                        }
                        // Called with the depth saved for this operator, mirroring the prefix
                        // path. The loop then rechecks depth to see whether another operator of
                        // this level follows.
                        this.ᜁ(operatorLevel);
                    } else {
                        // Token 20 path. The top node is retyped under that token's status,
                        // wrapped in a ParenthesisToken in place, and parsing advances with ᜍ()
                        // and ReadOperator(). A ReadOperator failure aborts the whole expression.
                        ChannelIndex previousKind = previousTokenKind;
                        bool previousForce = forceValue;
                        this.UpdateStatus(currentToken);
                        BondFunctions.ArgumentDescriptor.RetypeNode(ref this, ref nodeStack[stackTop]);
                        forceValue = previousForce;
                        previousTokenKind = previousKind;
                        nodeStack[stackTop] = new BondFunctions.ParenthesisToken(nodeStack[stackTop]);
                        this.ᜍ();
                        if (!this.ReadOperator()) {
                            return false;
                        }
                    }
                }
            } else {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Builds a FunctionNode for a name reference. The name's bindings are resolved first and
        /// turned into a FormulaSource. A CellRef is then found for referenceParser.ᜃ. The source
        /// and the CellRef are both registered with compiler.hjh before the node is pushed.
        /// </summary>
        private void EmitReference() {
            BondFunctions.Bindings bindings;
            BondFunctions.FormulaSource source;
            BondFunctions.CellRef.CellRefFactory factory;
            BondFunctions.CellRef cellRef;
            BondFunctions.SymbolRequest request;
            // When ᜏ() holds, bindings come straight from engine.ᜁ using referenceParser.ifi.
            // Otherwise a SymbolRequest built from referenceParser.ᜄ and ifi is looked up through
            // engine.ᜢ().
            if (this.ᜏ()) {
                bindings = engine.ᜁ(referenceParser.ifi, false);
            } else {
                request = new BondFunctions.SymbolRequest(referenceParser.ᜄ, referenceParser.ifi);
                bindings = engine.ᜢ().ᜀ(request);
            }
            source = engine.ffb().ᜀ(bindings, null, null, false);
            compiler.hjh.ᜀ(source);
            factory = bindings.ᜐ();
            // The first lookup uses only index 0 and the name. If it returns null, the lookup is
            // repeated with the explicit RefFlags value so that a CellRef is obtained either way.
            cellRef = factory.ᜀ(0, referenceParser.ᜃ);
            if (cellRef == null) {
                cellRef = factory.ᜀ(0, referenceParser.ᜃ, null, null, (BondFunctions.CellRef.RefFlags)32738);
            }
            compiler.hjh.ᜀ(cellRef);
            // FunctionNode is pushed with token ᜮ and the two registered objects. Its last two
            // arguments are left null.
            nodeStack[++stackTop] = new BondFunctions.FunctionNode(BondFunctions.ArgumentContext.FunctionDef.ᜮ, source, cellRef, null, null);
        }

        /// <summary>
        /// Looks referenceParser.ᜃ up in hjf. It succeeds only for an entry whose gdd is at most
        /// 379. On success, the entry becomes currentOpcode and the token is chosen from it. On
        /// failure, neither field is touched.
        /// </summary>
        private bool TryResolveName() {
            BondFunctions.FunctionInfo info = hjf.ᜀ(referenceParser.ᜃ);
            if (info != null && info.gdd <= 379) {
                currentOpcode = info;
                // The token is ᜡ when the entry's ᜁ and ᜂ are equal, and ᜢ otherwise.
                currentToken = info.ᜁ == info.ᜂ ? BondFunctions.ArgumentContext.FunctionDef.ᜡ : BondFunctions.ArgumentContext.FunctionDef.ᜢ;
                return true;
            }
            return false;
        }

        private bool TryReadReference() {
            // referenceParser is reset to its default before each attempt, so no state from an
            // earlier reference carries into this parse.
            referenceParser = default(ReferenceParser);
            currentToken = referenceParser.ᜀ(this.ᜄ(), ref formulaReader, columnBase, rowBase, referenceStyle, allowNameCreation);
            // Token 0 means the parser recognised no reference. The method then returns false and
            // currentToken stays 0.
            if (currentToken != 0) {
                // The reference is rebased onto formulaCell only when all four conditions hold:
                // ᜇ() is Option1, referenceParser.ᜂ() holds, ifj is false, and the formula is not
                // an array formula.
                if (this.ᜇ() == ItemState.Option1 && referenceParser.ᜂ() && !referenceParser.ifj && !isArrayFormula) {
                    referenceParser.ᜀ(formulaCell);
                    // A rebased ᜢ becomes ᜯ, and any other token becomes ᜰ. TryEmitInstruction
                    // builds ᜯ from the source rather than from formulaCell.
                    if (currentToken == BondFunctions.ArgumentContext.FunctionDef.ᜢ) {
                        currentToken = BondFunctions.ArgumentContext.FunctionDef.ᜯ;
                    } else {
                        currentToken = BondFunctions.ArgumentContext.FunctionDef.ᜰ;
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Scans a double-quoted string literal starting at the opening quote and leaves
        /// literalReader over its text. On success, currentToken is set to 23. It returns false for
        /// an unterminated string or text longer than 255 characters.
        /// </summary>
        private bool TryReadString() {
            formulaReader.igs();
            // start is the position just after the opening quote that igs() skipped. The closing
            // quote is excluded later by ending the span one before the reader's position.
            int start = formulaReader.ᜈ();
            bool hasDoubledQuotes = false;
            while (true) {
                char current = formulaReader.ᜆ();
                if (current == '"') {
                    formulaReader.igs();
                    // A quote followed by another quote is an escaped quote. Both are consumed and
                    // the text is flagged for collapsing. A single quote ends the literal.
                    if (formulaReader.ᜆ() == '"') {
                        formulaReader.igs();
                        hasDoubledQuotes = true;
                    } else {
                        literalReader = new ComparisonKey(ref formulaReader, start, formulaReader.ᜈ() - 1);
                        // When escapes were seen, the text is copied into a new buffer with each
                        // "" collapsed to one ". For example, the source a""b becomes a"b.
                        // Literals without escapes keep the span over the formula text.
                        if (hasDoubledQuotes) {
                            EvalState text = EvalState.ifm;
                            while (!literalReader.ᜅ()) {
                                text.ᜃ(literalReader.ᜆ());
                                // After a quote is copied, its twin is skipped here. The
                                // unconditional igs() then moves to the next character.
                                if (literalReader.ᜆ() == '"') {
                                    literalReader.igs();
                                }
                                literalReader.igs();
                            }
                            literalReader = new ComparisonKey(formulaReader.ᜄ(), text);
                        }
                        // The limit applies after collapsing, so "" pairs count as one character
                        // each.
                        if (literalReader.ᜉ() > 255) {
                            return false;
                        }
                        currentToken = (BondFunctions.ArgumentContext.FunctionDef)23;
                        return true;
                    }
                } else {
                    // The character '\0' marks the end of the input. Reaching it before a closing
                    // quote leaves the string unterminated, and the method returns false.
                    if (current == '\0') {
                        break;
                    }
                    formulaReader.igs();
                }
            }
            return false;
        }

        /// <summary>
        /// Immutable description of one operator token: its display symbol, its kind (prefix,
        /// postfix, infix or grouping) and its token type. Instances come from the static table
        /// below.
        /// </summary>
        internal sealed class OperatorInfo {
            private BondFunctions.ArgumentContext.FunctionDef tokenType;
            private string symbol;
            private OperatorKind kind;

            internal OperatorInfo(string symbol, OperatorKind kind, BondFunctions.ArgumentContext.FunctionDef tokenType) {
                this.symbol = symbol;
                this.kind = kind;
                this.tokenType = tokenType;
            }

            internal BondFunctions.ArgumentContext.FunctionDef TokenType() {
                return tokenType;
            }

            internal string Symbol() {
                return symbol;
            }

            internal OperatorKind Kind() {
                return kind;
            }

            /// <summary>
            /// Looks the token up by its numeric value. Token ᜐ is the exception: it has no shared
            /// table entry and uses the decoder's own hjb instance.
            /// </summary>
            internal static OperatorInfo Find(FormulaDecoder decoder, BondFunctions.ArgumentContext.FunctionDef token) {
                if (token != BondFunctions.ArgumentContext.FunctionDef.ᜐ) {
                    return Table[(int)token];
                }
                return decoder.hjb;
            }

            /// <summary>
            /// Positions must equal the token values: entry 3 is ᜃ "+" and entry 19 is prefix "-".
            /// Slot 0 and slot 16 (ᜐ, taken from hjb) are null. Adding a token means inserting its
            /// entry at its exact numeric position.
            /// </summary>
            private static readonly OperatorInfo[] Table = new OperatorInfo[]
            {
                null,
                new OperatorInfo(null, OperatorKind.Grouping, BondFunctions.ArgumentContext.FunctionDef.ᜁ),
                new OperatorInfo(null, OperatorKind.Grouping, BondFunctions.ArgumentContext.FunctionDef.ᜂ),
                new OperatorInfo("+", OperatorKind.Infix, BondFunctions.ArgumentContext.FunctionDef.ᜃ),
                new OperatorInfo("-", OperatorKind.Infix, BondFunctions.ArgumentContext.FunctionDef.ᜄ),
                new OperatorInfo("*", OperatorKind.Infix, BondFunctions.ArgumentContext.FunctionDef.ᜅ),
                new OperatorInfo("/", OperatorKind.Infix, BondFunctions.ArgumentContext.FunctionDef.ᜆ),
                new OperatorInfo("^", OperatorKind.Infix, BondFunctions.ArgumentContext.FunctionDef.ᜇ),
                new OperatorInfo("&", OperatorKind.Infix, BondFunctions.ArgumentContext.FunctionDef.ᜈ),
                new OperatorInfo("<", OperatorKind.Infix, BondFunctions.ArgumentContext.FunctionDef.ᜉ),
                new OperatorInfo("<=", OperatorKind.Infix, BondFunctions.ArgumentContext.FunctionDef.ᜊ),
                new OperatorInfo("=", OperatorKind.Infix, BondFunctions.ArgumentContext.FunctionDef.ᜋ),
                new OperatorInfo(">=", OperatorKind.Infix, BondFunctions.ArgumentContext.FunctionDef.ᜌ),
                new OperatorInfo(">", OperatorKind.Infix, BondFunctions.ArgumentContext.FunctionDef.ᜍ),
                new OperatorInfo("<>", OperatorKind.Infix, BondFunctions.ArgumentContext.FunctionDef.ᜎ),
                new OperatorInfo(" ", OperatorKind.Infix, BondFunctions.ArgumentContext.FunctionDef.ᜏ),
                null,
                new OperatorInfo(":", OperatorKind.Infix, BondFunctions.ArgumentContext.FunctionDef.ᜑ),
                new OperatorInfo("+", OperatorKind.Prefix, (BondFunctions.ArgumentContext.FunctionDef)18),
                new OperatorInfo("-", OperatorKind.Prefix, (BondFunctions.ArgumentContext.FunctionDef)19),
                new OperatorInfo("%", OperatorKind.Postfix, (BondFunctions.ArgumentContext.FunctionDef)20)
            };

            internal enum OperatorKind : int {
                None = 0,
                Prefix = 1,
                Postfix = 2,
                Infix = 3,
                Function = 4,
                Grouping = 5,
                Other = 6,
            }
        }

        internal enum ParseMode : byte {
            Idle = 0,
            Operand = 1,
            Operator = 2,
            Complete = 3,
        }
    }

    /// <summary>
    /// Holds one ReferenceBuilder plus a link to a parent scope. The constructor passes the scope
    /// itself into the builder, which keeps it as its frame.
    /// </summary>
    internal class EvalScope {
        /// <summary>
        /// ReferenceBuilder is a struct, so callers must change it through this field. A copy
        /// changes only the copy, although reference-typed members such as visitedObjects are
        /// shared between copies.
        /// </summary>
        internal FormulaDecoder.ReferenceBuilder Context;

        internal FormulaDecoder.EvalScope parent;

        internal EvalScope(FormulaDecoder owner) {
            this.Context = new FormulaDecoder.ReferenceBuilder(owner, this);
        }
    }

    internal partial struct ReferenceBuilder {
        internal Calculation2.CellCalculation Range;
        internal Calculation2.Cursor2 CellAddress;
        private int currentRow;
        private int columnIndex;
        internal int startRow;
        internal int startColumn;
        internal int endRow;
        internal int endColumn;
        internal ContextFrame Cursor;
        private BiffSheet currentSheet;
        private CellChain ActiveContext;
        /// <summary>
        /// Stack of objects currently being visited, compared by reference. TryPushVisit adds to it
        /// and PopVisit removes its last entry.
        /// </summary>
        private System.Collections.Generic.List<object> visitedObjects;
        internal int rowOffset;
        internal int colOffset;
        internal int lastRow;
        internal int lastColumn;
        internal int firstRow;
        internal int firstColumn;
        internal bool isVolatile;
        /// <summary>
        /// Holds the first error reported. Later calls to Error(value) are ignored until it is None
        /// again.
        /// </summary>
        private SpreadsheetGear.ValueError error;
        private int errorCount;
        internal bool isArrayFormula;
        internal bool allowsSpill;
        internal bool skipCalc;
        internal int iterationCount;
        internal int pendingIndex;
        internal int ContextIndex;
        internal int argumentCount;
        internal FrameInfo currentFrame;
        internal CellChain LastContext;
        private bool hasNames;
        private bool isStrictRef;
        private bool usesIntersect;
        /// <summary>
        /// Equals short.MaxValue.
        /// </summary>
        internal const int MaxShortValue = 32767;
        internal readonly CalcEngine Iteration;
        internal Calculation2.CellCalculation ScratchNode;
        internal DateConverter names;
        internal CellRange currentValue;
        internal BiffSheet activeSheet;
        internal bool isRecalculating;
        internal readonly FormulaDecoder Owner;
        internal readonly FormulaDecoder.EvalScope frame;
        internal BondFunctions.FrameStack evaluatedValue;
        internal BondFunctions.ArgumentContext.ResultStore lastFlags;
        internal CellFormat.EvalStack evalStack;
        internal int IterationsLeft;
        internal bool isErrorState;
        internal readonly RangeShape.DependencySet referenceGraph;
        internal bool isInvalid;
        internal int stackLimit;
        internal Calculation2.CellCalculation PrevNode;
        internal BondFunctions.NumberFormat2 numberFormat;
        internal double accumulator;
        internal double lowBound;
        internal double highBound;
        internal CellRange[] argumentValues;
        internal SpreadsheetGear.ReferenceStyle referenceStyle;
        /// <summary>
        /// Scratch text buffer reused by Formula() and ShortFormula(). Each fills it anew before
        /// building its key.
        /// </summary>
        internal EvalState emptyText;
        internal bool isTextConcat;
        internal BondFunctions.ArgumentRange valueResult;
        internal BondFunctions.ArgumentContext.ResultStore resultFlags;
        internal bool auxFlag;
        internal bool isCircular;
        private const double ProbeLimit = 134217728.0;
        /// <summary>
        /// Lazily built by Formula() and then returned unchanged on later calls.
        /// </summary>
        private CellFormat formulaCache;
        private RangeSlot[] SavedStates;
        private int SavedCount;
        private int sliceEnd;
        private Binding binding;
        private BondFunctions.Bindings parsedName;
        private ChangeEvent bookRef;
        private ArgumentAccessor stackSlot;
        private BondFunctions.NumberFormat2 formatInfo;
        private bool forceAll;
        private CellFormat cachedShortFormula;
        private ChangeEvent secondaryBook;
        private double numericResult;
        private DoubleBits.IdSource idSource;
        /// <summary>
        /// Shared counter across all builders. It is incremented once per construction and mixed
        /// into each builder's idSource seed.
        /// </summary>
        private static int nextId;
        private BondFunctions.ArgumentDescriptor[] pendingOps;
        private int pendingCount;
        private int resultCount;
        private CellFormat simpleFormula;
        private BondFunctions.ArgumentRange[] valueCells;
        private int resultIndex;
        private int lastIndex;

        /// <summary>
        /// First tries the shared BondFunctions.ᜀ test on the span. If that fails, it falls back
        /// only when a Binding is set and the span starts exactly at argumentCount. A span at
        /// position 0 never takes the fallback.
        /// </summary>
        internal bool TryResolveReference(CharWeights weights, ref EvalState text, int start, int length) {
            if (BondFunctions.ᜀ(weights, ref text, start, length, false)) {
                return true;
            }
            // The fallback builds a ComparisonKey over the same text from start to start + length
            // and returns its igv() result.
            if (Binding() != null && start > 0 && start == argumentCount) {
                return new ComparisonKey(weights, text, start, start + length).igv();
            }
            return false;
        }

        /// <summary>
        /// Uses Range.ᜈ() as an index into the engine's cell blocks and calls ᜄ() on that block.
        /// </summary>
        internal void ClearCell() {
            this.RangeBlocks()[Range.ᜈ()].ᜄ();
        }

        /// <summary>
        /// Sets every field explicitly, as a struct constructor must. Several fields are assigned
        /// more than once, and the later assignment holds: stackLimit stays 1024, and
        /// iterationCount, the offsets and the bounds stay 0. valueCells starts null and
        /// resultIndex starts -1.
        /// </summary>
        internal ReferenceBuilder(FormulaDecoder owner, FormulaDecoder.EvalScope scope) {
            Owner = owner;
            frame = scope;
            isRecalculating = false;
            Iteration = owner.Engine;
            pendingIndex = -1;
            ContextIndex = 0;
            LastContext = null;
            iterationCount = 0;
            allowsSpill = (isArrayFormula = (skipCalc = false));
            startRow = (startColumn = 0);
            Range = default(Calculation2.CellCalculation);
            CellAddress = default(Calculation2.Cursor2);
            ScratchNode = Calculation2.CellCalculation.ᜀ();
            firstColumn = (lastRow = (rowOffset = (colOffset = (lastColumn = (firstRow = 0)))));
            formulaCache = null;
            columnIndex = 0;
            SavedStates = null;
            SavedCount = (sliceEnd = 0);
            ActiveContext = null;
            stackSlot = null;
            isVolatile = false;
            parsedName = null;
            binding = null;
            endRow = (currentRow = 0);
            bookRef = null;
            currentSheet = null;
            formatInfo = null;
            names = default(DateConverter);
            currentValue = default(CellRange);
            activeSheet = null;
            this.forceAll = false;
            evaluatedValue = default(BondFunctions.FrameStack);
            error = SpreadsheetGear.ValueError.None;
            errorCount = 0;
            lastFlags = default(BondFunctions.ArgumentContext.ResultStore);
            this.cachedShortFormula = null;
            evalStack = default(CellFormat.EvalStack);
            // evalStack is reset through ᜇ() right after being defaulted, before any evaluation
            // uses it.
            evalStack.ᜇ();
            visitedObjects = new System.Collections.Generic.List<object>();
            IterationsLeft = 0;
            iterationCount = 0;
            hasNames = (isStrictRef = (usesIntersect = false));
            argumentCount = 0;
            isErrorState = false;
            referenceGraph = new RangeShape.DependencySet();
            isInvalid = false;
            this.numericResult = 0.0;
            stackLimit = 1024;
            PrevNode = Calculation2.CellCalculation.ᜀ();
            accumulator = (lowBound = (highBound = 0.0));
            endColumn = 0;
            Cursor = default(ContextFrame);
            numberFormat = null;
            argumentCount = 0;
            currentFrame = default(FrameInfo);
            this.idSource = new DoubleBits.IdSource();
            // The id seed combines the owner's base hash, a tick value and a freshly incremented
            // nextId. Two builders for the same owner created on the same tick still get different
            // seeds.
            this.idSource.ᜀ(HashUtil.CombineThree(owner.GetBaseHashCode(), TickSource.ᜀ(), nextId = nextId + 1));
            isErrorState = false;
            highBound = 0.0;
            argumentValues = null;
            referenceStyle = SpreadsheetGear.ReferenceStyle.A1;
            stackLimit = 1024;
            iterationCount = (endColumn = 0);
            lastRow = (rowOffset = (colOffset = (lastColumn = (firstRow = 0))));
            firstColumn = 0;
            isVolatile = false;
            isArrayFormula = false;
            allowsSpill = false;
            this.pendingOps = null;
            resultCount = (pendingCount = 0);
            simpleFormula = null;
            valueCells = null;
            lastIndex = 0;
            resultIndex = -1;
            emptyText = EvalState.ifm;
            isTextConcat = false;
            this.secondaryBook = null;
            resultFlags = default(BondFunctions.ArgumentContext.ResultStore);
            isCircular = false;
            auxFlag = false;
            valueResult = new BondFunctions.ArgumentRange();
        }

        /// <summary>
        /// Returns false without adding anything when the same object is already on the stack. This
        /// lets callers detect re-entry, such as a cycle. Otherwise it appends the object and
        /// returns true.
        /// </summary>
        internal bool TryPushVisit(object item) {
            for (int i = 0; i < visitedObjects.Count; i++) {
                if (visitedObjects[i] == item) {
                    return false;
                }
            }
            visitedObjects.Add(item);
            return true;
        }

        /// <summary>
        /// Removes the last entry whatever item is passed in. Pops must therefore pair with
        /// successful pushes in reverse order.
        /// </summary>
        internal void PopVisit(object item) {
            visitedObjects.RemoveAt(visitedObjects.Count - 1);
        }

        /// <summary>
        /// Builds the formula object once, then returns the cached one. The text is fetched into
        /// emptyText with mode 7 and trimmed, then parsed into formulaCache between hql() and hqh()
        /// against the result cell's gkc.
        /// </summary>
        internal CellFormat Formula() {
            if (formulaCache != null) {
                return formulaCache;
            }
            formulaCache = new CellFormat();
            Source().ᜀ(ref emptyText, 7);
            int underscore = emptyText.ᜁ('_', 0);
            // If the text contains '_' immediately followed by ')', those two characters are
            // removed. Only the first '_' found from index 0 is tested.
            if (underscore >= 0 && underscore + 1 < emptyText.ᜆ() && emptyText.ᜄ(underscore + 1) == ')') {
                emptyText.ᜁ(underscore, 2);
            }
            ComparisonKey key = new ComparisonKey(Source(), emptyText);
            hql();
            formulaCache.ᜀ(Iteration, ref key, ref this.ResultCell().gkc, false);
            hqh();
            return formulaCache;
        }

        internal int ColumnIndex() {
            return columnIndex;
        }

        internal void ColumnIndex(int value) {
            columnIndex = value;
        }

        /// <summary>
        /// The blocks belong to the engine, not to this builder, so every builder sharing the
        /// engine sees the same array.
        /// </summary>
        internal Calculation2.CellNode[] RangeBlocks() {
            return Iteration.GetCellBlocks();
        }

        /// <summary>
        /// Points Range at the given row of the calculation. Sheet, context, current and end row,
        /// and column are all refreshed together. The column comes from calculation.contextId.
        /// </summary>
        internal void Initialize(Calculation2 calculation, int row) {
            Range.ᜀ(calculation, row);
            currentSheet = calculation.context;
            ActiveContext = Range.hek();
            endRow = (currentRow = row);
            endColumn = (columnIndex = calculation.contextId);
        }

        /// <summary>
        /// Moves Range forward with heo() and refreshes the row and context from it. The sheet and
        /// column are left unchanged.
        /// </summary>
        internal void Advance() {
            Range.heo();
            endRow = (currentRow = Range.ᜨ());
            ActiveContext = Range.hek();
        }

        /// <summary>
        /// Takes every position field from the given cell, so the builder's state matches that cell
        /// exactly.
        /// </summary>
        internal void AssignRange(Calculation2.CellCalculation cell) {
            Range = cell;
            currentSheet = cell.hen();
            ActiveContext = cell.hek();
            endRow = (currentRow = cell.ᜨ());
            endColumn = (columnIndex = cell.ᜪ());
        }

        internal CellChain EvalScope() {
            return ActiveContext;
        }

        internal void EvalScope(CellChain value) {
            ActiveContext = value;
        }

        internal int CurrentRow() {
            return currentRow;
        }

        internal void CurrentRow(int value) {
            currentRow = value;
        }

        /// <summary>
        /// Indexes Values() with ResultIndex(). valueCells starts null and resultIndex starts -1,
        /// so both must be set before this is called.
        /// </summary>
        internal BondFunctions.ArgumentRange ResultCell() {
            return this.Values()[this.ResultIndex()];
        }

        /// <summary>
        /// Prefers the current sheet's workbook setting. With no sheet it falls back to the
        /// workbook set through Workbook(value).
        /// </summary>
        internal bool Uses1904System() {
            if (currentSheet != null) {
                return currentSheet.flo.Date1904;
            }
            return this.Workbook().Date1904;
        }

        internal ChangeEvent Workbook() {
            return bookRef;
        }

        internal void Workbook(ChangeEvent value) {
            bookRef = value;
        }

        internal ChangeEvent WorkbookData() {
            return this.Sheet().flo;
        }

        internal BiffSheet Sheet() {
            return currentSheet;
        }

        internal void Sheet(BiffSheet value) {
            currentSheet = value;
        }

        internal BondFunctions.Bindings Name() {
            return parsedName;
        }

        internal void Name(BondFunctions.Bindings value) {
            parsedName = value;
        }

        internal Binding Binding() {
            return binding;
        }

        internal void Binding(Binding value) {
            binding = value;
        }

        internal int ErrorCount() {
            return errorCount;
        }

        internal void IncrementErrorCount() {
            errorCount++;
        }

        internal SpreadsheetGear.ValueError Error() {
            return error;
        }

        /// <summary>
        /// The first error wins. Once an error is set, it is kept until error is None again.
        /// </summary>
        internal void Error(SpreadsheetGear.ValueError value) {
            if (error == SpreadsheetGear.ValueError.None) {
                error = value;
            }
        }

        internal bool HasVolatileRefs() {
            return hasNames;
        }

        internal bool IsStrictRef() {
            return isStrictRef;
        }

        /// <summary>
        /// Same lazy pattern as Formula(), but it fetches the text with mode 4 and skips the '_'
        /// ')' trimming.
        /// </summary>
        internal CellFormat ShortFormula() {
            if (cachedShortFormula != null) {
                return cachedShortFormula;
            }
            cachedShortFormula = new CellFormat();
            Source().ᜀ(ref emptyText, 4);
            ComparisonKey key = new ComparisonKey(Source(), emptyText);
            hql();
            cachedShortFormula.ᜀ(Iteration, ref key, ref this.ResultCell().gkc, false);
            hqh();
            return cachedShortFormula;
        }

        internal bool HasCellRefs() {
            return Iteration.IsBackgroundCalcRequested();
        }

        internal bool UsesIntersect() {
            return usesIntersect;
        }

        internal bool HasError() {
            return error != SpreadsheetGear.ValueError.None;
        }

        internal bool IsOk() {
            return error == SpreadsheetGear.ValueError.None;
        }

        /// <summary>
        /// Uses the binding's span when a Binding is set, and the engine locale otherwise. Source()
        /// always uses the engine locale.
        /// </summary>
        internal CharWeights ActiveSpan() {
            if (binding != null) {
                return binding.ᜄ();
            }
            return Iteration.GetLocale();
        }

        internal CharWeights Source() {
            return Iteration.GetLocale();
        }

        internal double NumericResult() {
            return numericResult;
        }

        internal void NumericResult(double value) {
            numericResult = value;
        }

        /// <summary>
        /// Calls Owner.ᜄ() first, then reads Owner.precision. The value is shifted down by 1462
        /// days when the workbook uses the 1904 date system.
        /// </summary>
        internal double DateSerial() {
            Owner.ᜄ();
            if (this.Uses1904System()) {
                return Owner.precision - 1462.0;
            }
            return Owner.precision;
        }

        /// <summary>
        /// Calls Owner.ᜄ() before reading Owner.depth, the same order used by DateSerial and
        /// EndSerial.
        /// </summary>
        internal int DayCount() {
            Owner.ᜄ();
            return Owner.depth;
        }

        internal bool IsVolatileFunction() {
            return false;
        }

        /// <summary>
        /// Rank and Extent read and write endColumn and endRow, the same fields that Initialize and
        /// AssignRange set.
        /// </summary>
        internal int Rank() {
            return endColumn;
        }

        internal void Rank(int value) {
            endColumn = value;
        }

        internal int Extent() {
            return endRow;
        }

        internal void Extent(int value) {
            endRow = value;
        }

        /// <summary>
        /// Same as DateSerial but based on Owner.tolerance, with the same 1462-day shift for the
        /// 1904 date system.
        /// </summary>
        internal double EndSerial() {
            Owner.ᜄ();
            if (this.Uses1904System()) {
                return Owner.tolerance - 1462.0;
            }
            return Owner.tolerance;
        }

        /// <summary>
        /// Created empty on first use and cached. Unlike Formula(), nothing is parsed into it here.
        /// </summary>
        internal CellFormat SimpleFormula() {
            if (simpleFormula != null) {
                return simpleFormula;
            }
            return simpleFormula = new CellFormat();
        }

        internal BondFunctions.ArgumentRange[] Values() {
            return valueCells;
        }

        internal BondFunctions.ArgumentDescriptor[] Tokens() {
            return pendingOps;
        }

        internal int ValueIndex() {
            return pendingCount;
        }

        internal int ResultIndex() {
            return resultIndex;
        }

        internal ChangeEvent SecondaryBook() {
            return secondaryBook;
        }

        /// <summary>
        /// Math.Acos returns NaN for inputs outside [-1, 1]. NaN fails the &lt;= test and sets a
        /// Num error. For example, ArcCosine(2) returns 0.0 and sets Num.
        /// </summary>
        internal double ArcCosine(double value) {
            value = System.Math.Acos(value);
            if (value <= 1.7976931348623157E+308) {
                // Results below the smallest normal double are returned as 0.0. ArcCosine(1) gives
                // exactly 0 and takes this path.
                if (value >= 2.2250738585072014E-308) {
                    return value;
                }
                return 0.0;
            }
            this.Error(SpreadsheetGear.ValueError.Num);
            return 0.0;
        }

        internal double ArcHyperbolicCosine(double value) {
            // Inputs below 1 and NaN skip the computation and set a Num error. The result is
            // computed as log(x + sqrt(x² − 1)).
            if (value >= 1.0) {
                value = System.Math.Log(value + System.Math.Sqrt(value * value - 1.0));
                // Results above 360 set a Num error. This includes infinity when x * x overflows.
                // x = 1 gives 0 and returns 0.0 through the lower check.
                if (value <= 360.0) {
                    if (value >= 2.2250738585072014E-308) {
                        return value;
                    }
                    return 0.0;
                }
            }
            this.Error(SpreadsheetGear.ValueError.Num);
            return 0.0;
        }

        /// <summary>
        /// The sign of Math.Asin's result is kept, and the range checks use its magnitude.
        /// Out-of-range inputs give NaN and set Num. Results smaller than the smallest normal
        /// double in magnitude return 0.0.
        /// </summary>
        internal double ArcSine(double value) {
            value = System.Math.Asin(value);
            double magnitude = System.Math.Abs(value);
            if (magnitude <= 1.7976931348623157E+308) {
                if (magnitude >= 2.2250738585072014E-308) {
                    return value;
                }
                return 0.0;
            }
            this.Error(SpreadsheetGear.ValueError.Num);
            return 0.0;
        }
    }
}
