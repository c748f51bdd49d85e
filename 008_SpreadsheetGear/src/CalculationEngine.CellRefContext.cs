/*
 * Converts formula text into an expression tree built on the engine's shared operand stack.
 * ParseFormula loads the struct's fields and then drives a loop in which ParseOperand and
 * ParseOperator classify the next token into currentOp and a precedence depth. EmitNextNode turns
 * each classified operand into a node, using ParseArray, ParseReference, ParseRangeReference or
 * ParseFunctionCall, and then reads the following operator. ParseFunctionCall saves the
 * argument-class flags (parseState, hasError, inSpan, isNegated) and restores them around every
 * argument, and UpdateStatus and AdjustFlags read those flags. ParseFormula clears calculator,
 * nodeStack and the context's sheet before it returns, so the other methods work only while a
 * ParseFormula call is running.
 */
using CriteriaOperator = BondFunctions.Criteria.CriteriaOperator;

internal sealed partial class CalculationEngine : CalcBase
{
	internal partial struct CellRefContext
	{
		/// <summary>
		/// Reads one token in operand position and sets currentOp; returns false when the text at
		/// the cursor cannot start an operand. argCount receives the number of spaces skipped
		/// before the token, and depth stays -1 unless the token is a unary sign, which gets depth
		/// 1.
		/// </summary>
		internal bool ParseOperand()
		{
			argCount = input.SkipSpaces();
			depth = -1;
			// A leading plus is consumed first; posFormula remembers the spot just after it so the
			// following text can be read again as the operand of a UnaryPlus.
			bool hasPlusSign = input.TryConsume('+');
			int posFormula = input.Position();

			// Direct token or number reading is tried only when no space follows the optional plus
			// and the next character is not a minus; "+ 5" or "-5" fall through to the unary
			// branches below.
			if (input.SkipSpaces() == 0 && input.Peek() != '-')
			{
				int posNumber = input.Position();
				if (TryReadToken())
				{
					int posAfterNumber = input.Position();

					// With a leading plus, a successfully read token is not returned here; control
					// reaches the hasPlusSign branch, which seeks back to posFormula so the token
					// is read again after the UnaryPlus.
					if (!hasPlusSign)
					{
						if (currentOp != ArgumentContext.AreaError3D)
						{
							// An opening parenthesis directly after the token makes it a function
							// call, and the kind TryReadToken chose decides how the function is
							// found.
							if (input.TryConsume('('))
							{
								if (currentOp == ArgumentContext.Name)
								{
									// For a Name, a known function wins; otherwise the name must
									// not be sheet-resolved and is parsed as a reference with
									// creation allowed, which pushes its node before the call is
									// set up below.
									if (TryLookupFunction())
										return true;
									if (refScanner.IsResolved2() || !ParseReference(true))
										return false;
								}
								else if (currentOp == ArgumentContext.Ref)
								{
									// For a Ref kind, the exact text read as the token (posNumber
									// to posAfterNumber) becomes the candidate function name, and
									// failing lookup rejects the operand.
									refScanner.sheetPrefix = new FormatCursor(ref input, posNumber, posAfterNumber);
									if (TryLookupFunction())
										return true;
									return false;
								}
								else if (currentOp == ArgumentContext.NameX)
								{
									if (!ParseReference(true))
										return false;
								}
								else
									return false;
								// A name with no function entry falls back to the table entry at
								// index 255, and FuncVar makes EmitNextNode route the token to
								// ParseFunctionCall.
								callInfo = Calculator.EvaluateExpression(ref refScanner.sheetPrefix);
								if (callInfo == null)
									callInfo = CalculationEngine.Functions[255];
								currentOp = ArgumentContext.FuncVar;
							}
							else if (refScanner.HasNoValidSheet())
							{
								// Without a parenthesis, a token that has no valid sheet may be a
								// boolean literal, or, when HasValidationError is set, a bracketed
								// section that is skipped and becomes a #REF! error operand.
								if (refScanner.sheetPrefix.TryParseBoolean(out boolResult))
								{
									currentOp = ArgumentContext.Bool;
									return true;
								}

								if (HasValidationError && input.TrySkipBracketed())
								{
									currentOp = ArgumentContext.Error;
									error = SpreadsheetGear.ValueError.Ref;
									return true;
								}
							}
						}
						// Any other token returns with the kind TryReadToken set.
						return true;
					}
				}
				else if (input.TryReadNumber(ref numberValue))
				{
					currentOp = ArgumentContext.Number;
					// A value that survives a cast to ushort is tagged Integer: 42 becomes
					// Integer, while 42.5 and 70000 (which casts to 4464) stay Number.
					if ((ushort)numberValue == numberValue)
						currentOp = ArgumentContext.Integer;
					return true;
				}
			}

			if (hasPlusSign)
			{
				// The cursor returns to just after the plus, so the operand is parsed afresh after
				// the UnaryPlus; depth 1 matches the depth Percent gets in ParseOperator.
				input.Seek(posFormula);
				depth = 1;
				currentOp = ArgumentContext.UnaryPlus;
				return true;
			}

			// Single-character operands. Quote, hash and bracket are consumed by their own
			// readers; the others are skipped with Advance.
			char c = input.Peek();
			switch (c)
			{
				case '-':
					input.Advance();
					depth = 1;
					currentOp = ArgumentContext.UnaryMinus;
					return true;
				case '{':
					// Maybe we have "{1,2" which would be an array.
					input.Advance();
					currentOp = ArgumentContext.ArrayStart;
					return true;
				case '}':
					input.Advance();
					currentOp = ArgumentContext.ArrayEnd;
					return true;
				case '"':
					// TryReadString decides both the result and the cursor position for a quoted
					// literal.
					return TryReadString();
				case '#':
					if (input.TryReadError(out error))
					{
						currentOp = ArgumentContext.Error;
						return true;
					}
					return false;
				case '(':
					input.Advance();
					currentOp = ArgumentContext.OpenParen;
					return true;
				case ')':
					input.Advance();
					currentOp = ArgumentContext.CloseParen;
					return true;
				case '[':
					// A bracketed section is accepted only when HasValidationError is set, and it
					// is turned into a #REF! error operand.
					if (HasValidationError && input.TrySkipBracketed())
					{
						currentOp = ArgumentContext.Error;
						error = SpreadsheetGear.ValueError.Ref;
						return true;
					}
					return false;
				default:
					// The list and secondary separators come from the cursor's CodeMap, so they
					// depend on locale; in operand position they mark an empty argument, which
					// EmitNextNode accepts only inside a function call.
					CodeMap culture = input.GetCodeMap();
					if (c == culture.ListSeparator())
					{
						input.Advance();
						currentOp = ArgumentContext.ListSeparator;
						return true;
					}
					else if (c == culture.SecondarySeparator())
					{
						input.Advance();
						currentOp = ArgumentContext.AltSeparator;
						return true;
					}
					return false;
			}
		}

		/// <summary>
		/// Reads the operator after an operand and sets depth to its precedence: range, union and
		/// intersect 0, percent 1, power 3, multiply and divide 4, add and subtract 5, concat 6,
		/// comparisons 7. A NUL character means end of input and returns true with End.
		/// </summary>
		internal bool ParseOperator()
		{
			argCount = input.SkipSpaces();
			depth = -1;
			currentOp = ArgumentContext.End;

			char c = input.Peek();

			if (c == 0)
				return true;

			switch (c)
			{
				// Two-character comparisons are matched greedily, so "<=" gives LessEqual and "<>"
				// gives NotEqual, both consuming two characters.
				case '<':
					depth = 7;
					currentOp = ArgumentContext.Less;
					input.Advance();
					switch (input.Peek())
					{
						case '=':
							currentOp = ArgumentContext.LessEqual;
							input.Advance();
							break;
						case '>':
							currentOp = ArgumentContext.NotEqual;
							input.Advance();
							break;
					}
					return true;
				case '=':
					depth = 7;
					currentOp = ArgumentContext.Equal;
					input.Advance();
					return true;
				case '>':
					depth = 7;
					currentOp = ArgumentContext.Greater;
					input.Advance();
					if (input.Peek() == '=')
					{
						currentOp = ArgumentContext.GreaterEqual;
						input.Advance();
					}
					return true;
				case '&':
					input.Advance();
					depth = 6;
					currentOp = ArgumentContext.Concat;
					return true;
				case '+':
					input.Advance();
					depth = 5;
					currentOp = ArgumentContext.Add;
					return true;
				case '-':
					input.Advance();
					depth = 5;
					currentOp = ArgumentContext.Subtract;
					return true;
				case '*':
					input.Advance();
					depth = 4;
					currentOp = ArgumentContext.Multiply;
					return true;
				case '/':
					input.Advance();
					depth = 4;
					currentOp = ArgumentContext.Divide;
					return true;
				case '^':
					input.Advance();
					depth = 3;
					currentOp = ArgumentContext.Power;
					return true;
				case '%':
					input.Advance();
					depth = 1;
					currentOp = ArgumentContext.Percent;
					return true;
				case ':':
					input.Advance();
					depth = 0;
					currentOp = ArgumentContext.Range;
					return true;
				case ')':
					input.Advance();
					currentOp = ArgumentContext.CloseParen;
					return true;
				default:
					// The meaning of the list separator depends on parseMode. Read leaves it
					// unconsumed and reports End, and None rejects it. ReadWrite, which
					// ParseFunctionCall sets, consumes it as an argument separator. Any other
					// mode, such as the Write mode used inside parentheses, treats it as the union
					// operator at depth 0.
					char listSeparator = input.GetCodeMap().ListSeparator();
					if (c == listSeparator)
					{
						switch (parseMode)
						{
							case ParseState.Read:
								return true;
							case ParseState.None:
								return false;
							case ParseState.ReadWrite:
								currentOp = ArgumentContext.ListSeparator;
								input.Advance();
								return true;
							default:
								depth = 0;
								currentOp = ArgumentContext.Union;
								input.Advance();
								return true;
						}
					}
					else if (argCount != 0)
					{
						--argCount;
						depth = 0;
						currentOp = ArgumentContext.Intersect;
						return true;
					}
					return false;
			}
		}

		/// <summary>
		/// Both pass-through helpers return their argument unchanged.
		/// </summary>
		internal CriteriaOperator PassTokenType(CriteriaOperator n)
		{
			return n;
		}
		internal CriteriaOperator PassTokenCategory(CriteriaOperator n) => n;

		/// <summary>
		/// Binds the scanner's sheet reference to a tracked AreaReference when the scanner is
		/// resolved. Returns false only when evaluation yields no surface; an unresolved scanner
		/// leaves refP3D null and returns true.
		/// </summary>
		internal bool BindReference(out BondFunctions.AreaReference refP3D)
		{
			refP3D = null;

			if (refScanner.IsResolved2())
			{
				BondFunctions.ResolvedRef.ResolvedRefPart begin, end;
				BondFunctions.ResolvedRef surface = refScanner.Evaluate(book, out begin, out end);
				if (surface == null)
					return false;

				// When evaluation reports no begin part, part 0 of the surface is used for both
				// ends of the reference.
				if (begin == null)
					begin = end = surface.GetPart(0);

				refP3D = book.GetAreaReferences().Create(surface, begin, end, false);
				// Objects created during parsing are registered with the session, which
				// ParseFormula ends when the parse fails.
				calculator.Session.Track(refP3D);
			}
			return true;
		}

		/// <summary>
		/// Combines the current argument class (parseState) and the flags hasError, inSpan and
		/// isNegated with the previous step to give the next ColorChannelStep. States that have no
		/// case return last unchanged.
		/// </summary>
		internal ColorChannelStep UpdateStatus(ColorChannelStep last, BondFunctions.Expression postOp)
		{
			switch (parseState)
			{
				case ChannelIndex.Option3:
				case ChannelIndex.Option9:
				case ChannelIndex.Option13:
					// In these states, an error or span flag forces Option96. isNegated keeps an
					// existing Option96 instead of lowering it, and otherwise the result is
					// Option64.
					if (hasError | inSpan)
						last = ColorChannelStep.Option96;
					else if (isNegated)
					{
						if (last != ColorChannelStep.Option96)
							last = ColorChannelStep.Option64;
					}
					else
						last = ColorChannelStep.Option64;
					break;
				case ChannelIndex.Option4:
					if (last == ColorChannelStep.Option64 && (hasError | inSpan))
						last = ColorChannelStep.Option96;
					break;
				case ChannelIndex.Option12:
					if (last == ColorChannelStep.Option64 && (hasError | inSpan))
						last = ColorChannelStep.Option96;
					break;
				case ChannelIndex.Option5:
					last = ColorChannelStep.Option96;
					break;
				case ChannelIndex.Option11:
					if (last != ColorChannelStep.Option32)
						last = ColorChannelStep.Option96;
					break;
				case ChannelIndex.Option6:
					if (last == ColorChannelStep.Option96)
						last = ColorChannelStep.Option64;
					break;
				case ChannelIndex.Option0:
				case ChannelIndex.Option2:
					last = ColorChannelStep.Option64;
					break;
				case ChannelIndex.Option7:
					// A reference-returning postOp keeps last as it is, unless last is already
					// Option32.
					if (hasError | inSpan)
						last = ColorChannelStep.Option96;
					else if (last == ColorChannelStep.Option32 || !postOp.ReturnsReference())
						last = ColorChannelStep.Option64;
					break;
				case ChannelIndex.Option8:
					// Besides the flags, a contextKind of Option2 also forces Option96 here.
					if (hasError | inSpan || contextKind == ItemState.Option2)
						last = ColorChannelStep.Option96;
					else if (last != ColorChannelStep.Option96)
						last = ColorChannelStep.Option64;
					break;
				case ChannelIndex.Option10:
					// An existing Option96 is kept; otherwise contextKind Option0 gives Option64
					// and any other kind gives Option96.
					if (last != ColorChannelStep.Option96)
					{
						if (contextKind == ItemState.Option0)
							last = ColorChannelStep.Option64;
						else
							last = ColorChannelStep.Option96;
					}
					break;
				case ChannelIndex.Option15:
					if (last != ColorChannelStep.Option32)
					{
						if (hasError | inSpan)
							last = ColorChannelStep.Option96;
						else if (!isNegated)
							last = ColorChannelStep.Option64;
					}
					break;
			}
			return last;
		}

		/// <summary>
		/// Parses a complete formula. It succeeds only when the first operand, the precedence loop
		/// and a final End all succeed. In Read mode, End is also reported at a list separator, so
		/// parsing can stop before the end of the text.
		/// </summary>
		internal BondFunctions.Expression ParseFormula(CalculationEngine engine, ref FormatCursor formula, Worksheet2 cell, int row, int column, ItemState mode, SpreadsheetGear.ReferenceStyle style, Worksheet2 source, ParseState state, bool flag, bool namesAllowed, bool resultAllowed)
		{
			calculator = engine;
			input = formula;
			baseCell = cell;
			book = cell.Context;
			baseRow = row;
			argIndex = column;
			contextKind = mode;
			hasResult = resultAllowed;
			refStyle = style;
			sourceRef = source;
			allowNames = namesAllowed;
			parseMode = state;
			flagB = flag;
			// The context's sheet is set for the whole parse and reset to null on every path
			// before returning.
			engine.Context.Context.SetSheet(cell);
			isCollapsed = false;
			// parseState starts as a direct cast of mode, so ItemState values are read as
			// ChannelIndex values.
			parseState = (ChannelIndex)mode;
			hasError = inSpan = isNegated = false;
			// nodeCount -1 means the shared operand stack is empty; each push pre-increments it,
			// so the first node lands in slot 0.
			nodeCount = -1;
			nodeStack = engine.OperandStack;

			BondFunctions.Expression root = null;
			if (ParseOperand() && CanContinueParse() && currentOp == ArgumentContext.End)
			{
				root = nodeStack[0];
				// A root Add or Subtract node is rebuilt from its two children as AddExpr or
				// SubtractExpr; any other root goes through ConvertOperandType instead.
				switch (root.GetNodeKind())
				{
					case ArgumentContext.Add:
						nodeStack[0] = new BondFunctions.AddExpr(root.GetChild(0), root.GetChild(1));
						break;
					case ArgumentContext.Subtract:
						nodeStack[0] = new BondFunctions.SubtractExpr(root.GetChild(0), root.GetChild(1));
						break;
					default:
						BondFunctions.Expression.ConvertOperandType(ref this, ref nodeStack[0]);
						break;
				}
				engine.TrimOperands(0, 1);
				root = nodeStack[0];
			}

			calculator = null;
			// Slots are cleared up to the first null one, so engine.OperandStack keeps no nodes
			// from this parse.
			for (int index = 0; nodeStack[index] != null; index++)
				nodeStack[index] = null;
			nodeStack = null;

			// On failure the session is ended and the caller's formula is left as it was; on
			// success it is assigned the advanced input.
			if (root == null)
				engine.EndSession();
			else
				formula = input;

			engine.Context.Context.SetSheet(null);
			return root;
		}

		/// <summary>
		/// Parses an array constant after "{". With ',' as column separator and ';' as row
		/// separator, "{1,2;3,4}" fixes columns at 2 in the first row, checks that the second row
		/// also has 2 elements, and yields a 2x2 array. The separators actually come from the
		/// cursor's CodeMap.
		/// </summary>
		internal bool ParseArray()
		{
			// The 1x1 scratch array is created in a frame that is pushed and popped at once.
			calculator.Context.Context.PushFrame();
			BondFunctions.ArrayResult scratch = calculator.Context.Context.GetCurrentFrame().CreateArray(1, 1);
			calculator.Context.Context.PopFrame();

			// argCount at entry holds the spaces before the brace; they are passed to AppendShift
			// once the node is pushed.
			int spaces = argCount;
			int columns = 1;
			int row = 0;
			int column = 0;
			char separator;

			while (true)
			{
				// The scratch array has already been resized to include (column, row), so the
				// element can be filled in place.
				BondFunctions.NumericResult element = scratch.GetCell(column, row);
				if (!ParseOperand())
					return false;

				switch (currentOp)
				{
					case ArgumentContext.Integer:
					case ArgumentContext.Number:
						element.SetNumber(numberValue);
						break;
					case ArgumentContext.String:
						nextValue.CopyTo(ref element.Text);
						element.MarkText();
						break;
					case ArgumentContext.Bool:
						element.SetBool(boolResult);
						break;
					case ArgumentContext.Error:
						element.SetError(error);
						break;
					case ArgumentContext.UnaryPlus:
						// A sign in an array must be followed directly by a number read into the
						// element; "-x" or "+"abc"" fails the whole array.
						if (!input.TryReadNumber(ref element.Number))
							return false;
						element.MarkNumber();
						break;
					case ArgumentContext.UnaryMinus:
						if (!input.TryReadNumber(ref element.Number))
							return false;
						element.Number = -element.Number;
						element.MarkNumber();
						break;
					default:
						return false;
				}

				column++;
				input.SkipBlanks();
				separator = input.Peek();

				if (separator == input.GetCodeMap().ArrayColumnSeparator())
				{
					input.Advance();
					// During the first row, columns stays one ahead of the elements read, so the
					// scratch array always has room for the next element; it equals column again
					// once the row ends.
					if (row == 0)
					{
						columns = column + 1;
						scratch.Resize(columns, 1);
						continue;
					}
					// In later rows a column separator is allowed only before the row is full; one
					// after the columns-th element fails.
					if (column != columns)
						continue;
					return false;
				}

				if (separator != input.GetCodeMap().ArrayRowSeparator())
					break;

				input.Advance();
				// Every row must have exactly the first row's width before a row separator is
				// accepted.
				if (column != columns)
					return false;
				row++;
				scratch.Resize(columns, row + 1);
				column = 0;
			}

			// The closing brace must follow a complete last row; anything else, including end of
			// input, fails.
			if (separator == '}' && column == columns)
			{
				input.Advance();
				// The result is sized rows first (row + 1, columns), while the scratch array's
				// Resize and GetCell take the column first.
				BondFunctions.ArrayResult array = new BondFunctions.ArrayResult(row + 1, columns);
				array.CopyFrom(scratch);
				array.SetFixed(true);
				nodeStack[++nodeCount] = new BondFunctions.ArrayConstantNode(BondFunctions.Criteria.CriteriaOperator.ArrayRef, array);
				AppendShift(spaces);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Resolves a name token into a node on the stack. A plain Name is looked up by sheet scope
		/// and then workbook scope and created when it is missing. Other kinds are sheet- or
		/// book-qualified names resolved through the scanner. The node holds an area reference when
		/// one was built and otherwise only the name.
		/// </summary>
		internal bool ParseReference(bool bCreate)
		{
			BondFunctions.AreaReference resolvedReferencesee = null;
			BondFunctions.NameReference localDependant = null;
			BondFunctions.DefinedName resolvedDependant = null;

			// A present cache frame (asyncExists) blocks several branches below: NameX promotion,
			// falling back to the source sheet, and discarding names that have no expression.
			bool asyncExists = Calculator.Context.Context.GetCacheFrame() != null;

			if (currentOp == ArgumentContext.Name)
			{
				Worksheet2 sdSubject = baseCell;
				if (refScanner.IsResolved2())
				{
					sdSubject = refScanner.ToNamedItem(sdSubject.Context);
					if (sdSubject == null)
						return false;
				}

				BondFunctions.NameReference.DefinedNameCollection fromSheet = sdSubject.Context.GetNames();
				// Lookup order is the sheet scope of sdSubject first, then workbook scope.
				localDependant = fromSheet.Find(ref refScanner.sheetPrefix, sdSubject, true);
				if (localDependant == null)
				{
					localDependant = fromSheet.Find(ref refScanner.sheetPrefix, null, false);
					if (localDependant == null)
					{
						if (!refScanner.sheetPrefix.IsValidName(HostBook))
							return false;

						BondFunctions.ExtendedFunction gnWorking;
						// When creation is allowed and the text names a known function, the name
						// is built from the function's name. For an IsExcel2010Function entry it
						// is found or created with a #NAME? error expression; otherwise
						// CreateUndefinedName handles it.
						if (bCreate && !refScanner.IsResolved2() && (gnWorking = Calculator.EvaluateExpression(ref refScanner.sheetPrefix)) != null)
						{
							if (gnWorking.IsExcel2010Function)
							{
								CharBuffer origName = gnWorking.Name;
								CharBuffer newName = new CharBuffer(6 + origName.Length());
								newName.Append("");
								newName.Append(ref origName);

								refScanner.sheetPrefix = new FormatCursor(HostBook.GetLocale(), newName);
								localDependant = fromSheet.Find(ref refScanner.sheetPrefix, null, false);
								if (localDependant == null)
								{
									localDependant = fromSheet.Create();
									BondFunctions.Expression ldDummy = calculator.Intern(Calculator.CreateErrorNode(SpreadsheetGear.ValueError.Name));
									localDependant.Initialize(newName, null, ldDummy, false, false);
									localDependant.Commit();

									calculator.Session.Track(localDependant);
								}
							}
							else
							{
								CreateUndefinedName(ref resolvedReferencesee, ref resolvedDependant, new FormatCursor(HostBook.GetLocale(), gnWorking.Name));
							}
						}
						else if (refScanner.sheetPrefix.Matches(""))
						{
							CreateUndefinedName(ref resolvedReferencesee, ref resolvedDependant, refScanner.sheetPrefix);
						}
						else
						{
							// Otherwise a new name is created from the scanned text, scoped to
							// sdSubject only when the scanner resolved a sheet.
							localDependant = fromSheet.Create();

							localDependant.Initialize(ref refScanner.sheetPrefix, refScanner.IsResolved2() ? sdSubject : null, true, true);

							calculator.Session.Track(localDependant);
						}
					}
				}
				else if (allowNames && !asyncExists)
				{
					// A name found in sheet scope becomes NameX with a reference to sdSubject, but
					// only when allowNames is set and there is no cache frame.
					resolvedReferencesee = sdSubject.Context.GetAreaReferences().CreateFromRef(sdSubject);
					currentOp = ArgumentContext.NameX;
				}
			}
			else
			{
				BondFunctions.ResolvedRef.ResolvedRefPart begin, end;
				BondFunctions.ResolvedRef resolvedRef = refScanner.Evaluate(book, out begin, out end);
				if (resolvedRef == null)
					return false;

				// Both ends must be the same part object, so a span across several sheets is
				// rejected.
				if (!object.ReferenceEquals(begin, end))
					return false;

				global::EvaluationContext targetBook = resolvedRef.GetBook();
				if (targetBook != null)
				{
					Worksheet2 sheetSD = begin != null ? begin.GetSheet() : null;

					if (sheetSD == null && !asyncExists)
					{
						// With no sheet part, the source sheet becomes the lookup scope, but only
						// when it belongs to the target book.
						sheetSD = sourceRef;
						if (sheetSD != null && !object.ReferenceEquals(sheetSD.Workbook, targetBook))
							sheetSD = null;
					}
					BondFunctions.NameReference.DefinedNameCollection zgFromSheet = targetBook.GetNames();
					if (sheetSD != null)
					{
						localDependant = zgFromSheet.Find(ref refScanner.sheetPrefix, sheetSD, false);
						// A sheet-scoped name with no expression is discarded unless a cache frame
						// exists or the reference is external, so the workbook-scope lookup gets a
						// chance.
						if (localDependant != null && localDependant.GetExpression() == null && !asyncExists && !resolvedRef.IsExternal())
							localDependant = null;
					}
					if (localDependant == null)
					{
						if (begin == null || !asyncExists)
							localDependant = zgFromSheet.Find(ref refScanner.sheetPrefix, null, false);
						if (localDependant == null)
						{
							// Still nothing found: external or sheet-qualified references add the
							// name. Otherwise part 0's sheet is tried, and begin is cleared when
							// that finds nothing.
							if (resolvedRef.IsExternal() || begin != null)
							{
								localDependant = zgFromSheet.Add(refScanner.sheetPrefix, begin != null ? begin.GetSheet() : null, true);

								calculator.Session.Track(localDependant);
							}
							else if (begin == null)
							{
								begin = resolvedRef.GetPart(0);
								if (begin.GetSheet() != null)
								{
									localDependant = zgFromSheet.Find(ref refScanner.sheetPrefix, begin.GetSheet(), false);
									if (localDependant == null)
										begin = null;
								}
							}
						}
					}
				}
				if (localDependant != null)
				{
					// begin is re-derived from the found name's own sheet index, so a
					// workbook-scoped name ends with no part.
					Worksheet2 refSheetSdx = localDependant.GetSheet();

					if (refSheetSdx != null)
						begin = resolvedRef.GetPart(refSheetSdx.Index);
					else
						begin = null;

					// A name in this book gives an area over its single part; without a part, the
					// token becomes a plain Name.
					if (object.ReferenceEquals(localDependant.GetBook(), book))
					{
						if (begin != null)
						{
							resolvedReferencesee = book.GetAreaReferences().Create(resolvedRef, begin, begin, false);
							calculator.Session.Track(resolvedReferencesee);
						}
						else
							currentOp = ArgumentContext.Name;
					}
					else
					{
						// A name from another book gets a local defined-name entry pointing at it.
						// localDependant is then cleared, so the node carries only that entry.
						resolvedReferencesee = book.GetAreaReferences().Create(resolvedRef, null, null, false);
						calculator.Session.Track(resolvedReferencesee);
						FormatCursor workbookAndSheetRef = new FormatCursor(input.GetCodeMap(), localDependant.GetName());
						resolvedDependant = resolvedReferencesee.GetRange().GetDefinedNames().AddEntry(
							refSheetSdx != null ? refSheetSdx.Index : -1,
							workbookAndSheetRef, null,
							localDependant, BondFunctions.DefinedName.NameFlags.None);
						calculator.Session.Track(resolvedDependant);
						localDependant = null;
					}
				}
				else
				{
					// An unknown qualified name must still be valid; it is added with the part's
					// index, or -1 when there is no part.
					if (!refScanner.sheetPrefix.IsValidName(HostBook))
						return false;

					resolvedReferencesee = book.GetAreaReferences().Create(resolvedRef, null, null, false);
					resolvedDependant = resolvedRef.GetDefinedNames().AddEntry(begin != null ? begin.GetIndex() : -1, refScanner.sheetPrefix, null, null, BondFunctions.DefinedName.NameFlags.None);
					calculator.Session.Track(resolvedDependant);
				}
			}

			// A CellReferenceNode is used only when no area reference was built.
			if (resolvedReferencesee == null)
				nodeStack[++nodeCount] = new BondFunctions.CellReferenceNode(currentOp, localDependant, sourceRef);
			else
				nodeStack[++nodeCount] = new BondFunctions.AreaReferenceNode(currentOp, resolvedReferencesee, resolvedDependant, localDependant, sourceRef);
			return true;
		}

		/// <summary>
		/// Create/Find reference
		/// </summary>
		/// <param name="resolvedReferencesee">the area reference to assign</param>
		/// <param name="referenceDependant">the defined name to assign</param>
		/// <param name="referenceName">the name to create when no entry is found</param>
		private void CreateUndefinedName(ref BondFunctions.AreaReference resolvedReferencesee, ref BondFunctions.DefinedName referenceDependant, FormatCursor referenceName)
		{
			CalculationEngine localFormulaParser = Calculator;
			resolvedReferencesee = book.GetAreaReferences().CreateWholeSheet(true);
			localFormulaParser.Session.Track(resolvedReferencesee);
			BondFunctions.DefinedName.DefinedNameCollection localDre = resolvedReferencesee.GetRange().GetDefinedNames();
			// The lookup uses the scanned sheetPrefix, while a new entry takes referenceName, so
			// the stored name can differ from the scanned text. A new entry gets a #REF! error
			// node as its expression, and currentOp becomes NameX in both cases.
			referenceDependant = localDre.LookupEntry(-1, refScanner.sheetPrefix);
			if (referenceDependant == null)
			{
				BondFunctions.Expression ldDummy = localFormulaParser.Intern(Calculator.CreateErrorNode(SpreadsheetGear.ValueError.Ref));
				referenceDependant = localDre.AddEntry(-1, referenceName, ldDummy, null, BondFunctions.DefinedName.NameFlags.None);
			}
			localFormulaParser.Session.Track(referenceDependant);
			currentOp = ArgumentContext.NameX;
		}

		/// <summary>
		/// Parses the arguments of callInfo after "(". isCollapsed and ReadWrite make empty
		/// arguments become MissingArgument and let ParseOperator consume separators. Before each
		/// argument, flags are set from the function's argument class and contextKind; after it,
		/// they are restored.
		/// </summary>
		internal bool ParseFunctionCall()
		{
			BondFunctions.FunctionEntry lastFunc = callInfo;
			bool savedHasError = hasError;
			bool savedInSpan = inSpan;
			bool savedNegated = isNegated;
			CriteriaOperator postOp = currentOp;
			bool savedCollapsed = isCollapsed;
			ParseState savedMode = parseMode;
			int savedSpaces = argCount;

			isCollapsed = true;
			parseMode = ParseState.ReadWrite;

			// postOp is shifted by 32 or 64 according to the function's return class, and
			// FixedArgsBit in the result picks the node factory.
			if (lastFunc.ReturnClass == ChannelIndex.Option3)
				postOp += 32;
			else if (lastFunc.ReturnClass == ChannelIndex.Option5)
				postOp += 64;

			BondFunctions.Expression function = null;
			bool parsed = false;

			if (lastFunc.MaxArgs == 0)
			{
				if (ParseOperator() && currentOp == ArgumentContext.CloseParen)
				{
					// A function with no arguments accepts only ")" and takes a fresh stack slot
					// for its node.
					function = calculator.CreateFunctionNode(postOp, lastFunc.Code, ++nodeCount, 0, book);
					parsed = true;
				}
			}
			else if (ParseOperand())
			{
				int args = 0;
				while (!parsed)
				{
					if (currentOp == ArgumentContext.CloseParen)
					{
						if (args < lastFunc.MinArgs)
							return false;

						// nodeCount moves back to the first argument's slot: three arguments in
						// slots 4, 5 and 6 leave nodeCount at 4, where the function node is stored
						// after the loop.
						nodeCount -= args - 1;
						if ((postOp & ArgumentContext.FixedArgsBit) != 0)
						{
							function = calculator.CreateFunctionNode(postOp, lastFunc.Code, nodeCount, args, book);
						}
						else
						{
							if (lastFunc.Code == 1 || lastFunc.Code == 100 || lastFunc.Code == 255)
								postOp = ArgumentContext.FuncVar;
							function = calculator.CreateFunctionNodeWithDate(postOp, lastFunc.Code, nodeCount, args, contextKind, book);
							// For code 255, nodeCount drops one more slot, so the function node
							// overwrites the slot below its first argument. When the call began
							// from a name, that slot holds the name node ParseReference pushed.
							if (lastFunc.Code == 255)
								--nodeCount;
						}
						parsed = true;
						break;
					}

					ChannelIndex ou2 = parseState;
					parseState = lastFunc.GetArgClass(args);
					// An outer Option13 class is kept when the argument asks for Option3.
					if (ou2 == ChannelIndex.Option13 && parseState == ChannelIndex.Option3)
						parseState = ChannelIndex.Option13;

					// Certain function codes reset the flags for each argument; codes 1, 100 and
					// 255 also set isNegated.
					if (
						lastFunc.Code == 101 ||
						lastFunc.Code == 102 ||
						lastFunc.Code == 8 ||
						lastFunc.Code == 9)
					{
						inSpan = false;
						hasError = false;
						isNegated = false;
					}
					else if (
						lastFunc.Code == 29 ||
						lastFunc.Code == 125)
					{
						inSpan = false;
						hasError = false;
						isNegated = false;
					}
					else if (
						lastFunc.Code == 1 ||
						lastFunc.Code == 100 ||
						lastFunc.Code == 255)
					{
						inSpan = false;
						hasError = false;
						isNegated = true;
					}
					else if (lastFunc.Code == 78)
					{
						if (ou2 != ChannelIndex.Option7 && ou2 != ChannelIndex.Option8)
							inSpan = false;
						if (ou2 != ChannelIndex.Option11)
							isNegated = false;
					}
					else if (lastFunc.Code == 83)
					{
						if (contextKind == ItemState.Option2)
							parseState = ChannelIndex.Option5;
					}
					else if (lastFunc.Code == 148)
					{
						if (ou2 != ChannelIndex.Option7 && ou2 != ChannelIndex.Option8)
							inSpan = false;
						else if (inSpan)
							hasError = true;
						if (ou2 != ChannelIndex.Option8 && ou2 != ChannelIndex.Option10 && ou2 != ChannelIndex.Option7)
							isNegated = false;
					}

					switch (contextKind)
					{
						case ItemState.Option0:
							if (parseState == ChannelIndex.Option5)
								hasError = true;
							else if (parseState == ChannelIndex.Option11)
								inSpan = true;
							else if (parseState == ChannelIndex.Option10 || parseState == ChannelIndex.Option12 || parseState == ChannelIndex.Option7 || parseState == ChannelIndex.Option8)
								isNegated = true;
							break;
						case ItemState.Option2:
							if (parseState == ChannelIndex.Option5)
								hasError = true;
							else if (parseState == ChannelIndex.Option4 || parseState == ChannelIndex.Option11 || parseState == ChannelIndex.Option12 || parseState == ChannelIndex.Option7 || parseState == ChannelIndex.Option8)
								inSpan = true;
							else if (parseState == ChannelIndex.Option10)
								isNegated = true;
							break;
						default:
							if (parseState == ChannelIndex.Option4 ||
								parseState == ChannelIndex.Option5 ||
								parseState == ChannelIndex.Option12 ||
								parseState == ChannelIndex.Option11 ||
								parseState == ChannelIndex.Option7 ||
								parseState == ChannelIndex.Option8 ||
								parseState == ChannelIndex.Option10 ||
								(lastFunc.ReturnClass == ChannelIndex.Option3 && parseState != ChannelIndex.Option13 || lastFunc.ReturnClass == ChannelIndex.Option5))
							{
								hasError = true;
							}
							break;
					}

					// The argument is parsed by the precedence loop and then converted in place
					// according to the flags set above.
					if (!CanContinueParse())
						return false;
					BondFunctions.Expression.ConvertOperandType(ref this, ref nodeStack[nodeCount]);

					// Put everything back...
					parseState = ou2;
					hasError = savedHasError;
					inSpan = savedInSpan;
					isNegated = savedNegated;
					args++;

					if (currentOp == ArgumentContext.ListSeparator)
					{
						// Reaching MaxArgs at a separator rejects extra arguments: with MaxArgs 2,
						// "f(a,b,c)" fails at the second separator.
						if (args == lastFunc.MaxArgs || !ParseOperand())
							return false;
						if (currentOp == ArgumentContext.CloseParen)
						{
							// An empty last argument stands for a missing argument.
							nodeStack[++nodeCount] = calculator.MissingArgument;
							args++;
						}
					}
					else if (currentOp != ArgumentContext.CloseParen)
						return false;
				}
			}

			// On failure only isCollapsed and parseMode need restoring, because the per-argument
			// flags were already put back.
			if (!parsed)
			{
				isCollapsed = savedCollapsed;
				parseMode = savedMode;
				return false;
			}

			// The function node replaces the slot chosen above; the spaces before the function are
			// applied, and then the operator after ")" is read.
			nodeStack[nodeCount] = function;
			isCollapsed = savedCollapsed;
			parseMode = savedMode;
			AppendShift(savedSpaces);
			AppendFlagShiftCurrent();
			return ParseOperator();
		}

		/// <summary>
		/// Turns the classified operand into a stack node. Most branches push it, record spacing
		/// and then call ParseOperator, so on return currentOp holds the next operator.
		/// </summary>
		internal bool EmitNextNode()
		{
			CriteriaOperator post = currentOp;
			switch (post)
			{
				case ArgumentContext.ArrayStart:
					return ParseArray() && ParseOperator();
				case ArgumentContext.Bool:
					nodeStack[++nodeCount] = calculator.CreateBoolNode(boolResult);
					AppendShiftCurrent();
					return ParseOperator();
				case ArgumentContext.Error:
					{
						BondFunctions.Expression errorNode;
						// #REF! gets its own RefErrorExpr node; other errors come from the
						// calculator.
						if (error != SpreadsheetGear.ValueError.Ref)
							errorNode = calculator.CreateErrorNode(error);
						else
							errorNode = new BondFunctions.RefErrorExpr(ArgumentContext.RefError);
						nodeStack[++nodeCount] = errorNode;
						AppendShiftCurrent();
						return ParseOperator();
					}
				case ArgumentContext.Func:
				case ArgumentContext.FuncVar:
					return ParseFunctionCall();
				case ArgumentContext.Integer:
					// Integer tokens passed the ushort check in ParseOperand, so the int cast
					// keeps the value.
					nodeStack[++nodeCount] = calculator.CreateIntNode((int)numberValue);
					AppendShiftCurrent();
					return ParseOperator();
				case ArgumentContext.Number:
					nodeStack[++nodeCount] = new BondFunctions.NumberExpr(numberValue);
					AppendShiftCurrent();
					return ParseOperator();
				case ArgumentContext.Ref:
				case ArgumentContext.Area:
				case ArgumentContext.Ref3D:
				case ArgumentContext.Area3D:
				case ArgumentContext.AreaError3D:
					if (!ParseRangeReference())
						return false;
					AppendShiftCurrent();
					return ParseOperator();
				case ArgumentContext.Name:
				case ArgumentContext.NameX:
					if (!ParseReference(false))
						return false;
					AppendShiftCurrent();
					return ParseOperator();
				case ArgumentContext.String:
					nodeStack[++nodeCount] = calculator.CreateTokenNode(ref nextValue, book);
					AppendShiftCurrent();
					return ParseOperator();
				case ArgumentContext.OpenParen:
					{
						// Inside parentheses, isCollapsed is off and Write mode makes list
						// separators act as the union operator. Empty operands are rejected, and
						// the outer settings come back before the result is checked.
						bool a2Old = isCollapsed;
						ParseState auxOld = parseMode;
						int stackDepthOld = argCount;
						isCollapsed = false;
						parseMode = ParseState.Write;
						bool closed = ParseOperand() && CanContinueParse() && currentOp == ArgumentContext.CloseParen;
						isCollapsed = a2Old;
						parseMode = auxOld;
						if (closed)
						{
							nodeStack[nodeCount] = new BondFunctions.ParenthesesNode(nodeStack[nodeCount]);

							// The spaces seen before "(" are applied to the wrapped node.
							AppendShiftAlt(stackDepthOld);

							AppendFlagShiftCurrent();

							return ParseOperator();
						}
						return false;
					}
				case ArgumentContext.CloseParen:
				case ArgumentContext.ListSeparator:
					// A separator or ")" in operand position is accepted only in a function
					// argument list, as in "f(,1)". The token is left as currentOp for the
					// argument loop, so no operator is read.
					if (isCollapsed)
					{
						nodeStack[++nodeCount] = calculator.MissingArgument;
						AppendShiftCurrent();
						return true;
					}
					return false;
				case ArgumentContext.EmbeddedReference:
					EmitReference();
					AppendShiftCurrent();
					return ParseOperator();
			}
			return false;
		}

		/// <summary>
		/// Pushes the node for a cell, area or 3D reference. Relative coordinates are stored as
		/// offsets masked to 20 bits for rows and 14 for columns: row 3 relative to baseRow 5 gives
		/// (3-5) &amp; 1048575 = 1048574.
		/// </summary>
		internal bool ParseRangeReference()
		{
			BondFunctions.AreaReference referenceDependant;
			if (!BindReference(out referenceDependant))
				return false;

			if (currentOp != ArgumentContext.AreaError3D)
			{
				int nRow1 = refScanner.range.FirstRow();
				int nCol1 = refScanner.range.FirstColumn();
				if (refScanner.range.First.IsRowRelative())
					nRow1 = (nRow1 - baseRow) & 1048575;
				// When ᜃ returns true, the column is stored as an offset from argIndex in the same
				// way.
				if (refScanner.range.First.ᜃ())
					nCol1 = (nCol1 - argIndex) & 16383;

				// A single cell on this sheet is tied to baseCell, while a 3D single cell uses the
				// bound AreaReference.
				if (currentOp == ArgumentContext.Ref)
				{
					nodeStack[++nodeCount] = calculator.CreateReferenceNode(ArgumentContext.Ref, baseCell, nRow1, refScanner.range.First.IsRowRelative(), nCol1, refScanner.range.First.ᜃ(), hasResult);
				}
				else if (currentOp == ArgumentContext.Ref3D)
				{
					nodeStack[++nodeCount] = calculator.CreateAreaNode(currentOp, referenceDependant, nRow1, refScanner.range.First.IsRowRelative(), nCol1, refScanner.range.First.ᜃ(), hasResult);
				}
				else
				{
					int nRow2 = refScanner.range.LastRow();
					int nCol2 = refScanner.range.LastColumn();
					if (refScanner.range.Last.IsRowRelative())
						nRow2 = (nRow2 - baseRow) & 1048575;
					if (refScanner.range.Last.ᜃ())
						nCol2 = (nCol2 - argIndex) & 16383;

					// An Area is tied to baseCell, while 3D areas use the bound AreaReference;
					// both pass contextKind on to the node.
					if (currentOp == ArgumentContext.Area)
					{
						nodeStack[++nodeCount] = calculator.CreateRangeNode(
							currentOp,
							baseCell,
							nRow1, refScanner.range.First.IsRowRelative(), nCol1, refScanner.range.First.ᜃ(),
							nRow2, refScanner.range.Last.IsRowRelative(), nCol2, refScanner.range.Last.ᜃ(),
							contextKind);
					}
					else
					{
						nodeStack[++nodeCount] = calculator.CreateRangeNode(
							currentOp,
							referenceDependant,
							nRow1, refScanner.range.First.IsRowRelative(), nCol1, refScanner.range.First.ᜃ(),
							nRow2, refScanner.range.Last.IsRowRelative(), nCol2, refScanner.range.Last.ᜃ(),
							contextKind);
					}
				}
			}
			else
			{
				// AreaError3D skips coordinates entirely and keeps only the bound reference.
				nodeStack[++nodeCount] = new BondFunctions.AreaErrorExpr(currentOp, referenceDependant);
			}
			return true;
		}

		internal bool CanContinueParse()
		{
			// Starts the precedence loop at 7, the depth ParseOperator gives comparisons and the
			// highest it assigns.
			return TryParseLevel(7);
		}

		internal bool BothOperandsEmpty()
		{
			// True only when both the top node and the slot above it require array evaluation; the
			// non-short-circuit & calls both, so the slot above must hold a node.
			return nodeStack[nodeCount].RequiresArrayEvaluation() & nodeStack[nodeCount + 1].RequiresArrayEvaluation();
		}

		#region Utility methods

		/// <summary>
		/// Sets the argument class after an operator. Intersect, union and range set Option4; any
		/// other operator sets Option9 unless the class is Option13. In both cases allowNames is
		/// OR-ed into hasError.
		/// </summary>
		private void AdjustFlags(CriteriaOperator post)
		{
			switch (post)
			{
			default:
				if (parseState != ChannelIndex.Option13)
				{
					hasError |= allowNames;
					parseState = ChannelIndex.Option9;
				}
				break;
			case ArgumentContext.Intersect:
			case ArgumentContext.Union:
			case ArgumentContext.Range:
				hasError |= allowNames;
				parseState = ChannelIndex.Option4;
				break;
			}
		}
		#endregion
	}
}
