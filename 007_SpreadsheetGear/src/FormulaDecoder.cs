/*
 * Converts a stored formula's token stream into a tree of ArgumentDescriptor nodes using a postfix
 * evaluation stack held in the shared tokenStack field. ParseFormula reads one token at a time.
 * Operand tokens push a node, operator and function tokens pop their operands and push the
 * combined node, and each stored node is interned before it is written to the stack. The Create
 * helpers pick the concrete node class from the token kind, the sheet or source, and product
 * patterns found by TryMatchProduct. The BuildFunctionCall overloads reuse the same stack slots to
 * build function nodes outside a parse.
 */
using System;
using BondFunctions;
using SpreadsheetGear;
using FunctionDef = BondFunctions.ArgumentContext.FunctionDef;
using OpFlags = BondFunctions.ArgumentContext.OpFlags;
using TokenReader = BondFunctions.ArgumentContext.TokenReader;

internal sealed partial class FormulaDecoder : LayoutNode
{
	/// <summary>
	/// Decodes length bytes of tokens from reader into one expression tree. It fails through
	/// reader.Fail unless exactly one value remains on the stack. On any exception it closes and
	/// reattaches every node stored during this parse before rethrowing. The context event is set
	/// for the duration and cleared on both exits.
	/// </summary>
	internal ArgumentDescriptor ParseFormula(int length, BiffWriter reader, FormulaNode owner, bool resolveNames, bool relative, ItemState itemState, BiffSheet sheet, bool rewind, bool keepBase, bool markRoot, bool bShareFormulas)
	{
		// A pending reader must be prepared before its token stream can be opened.
		if (((IFormulaReader) reader).IsPending) 
		{
			Prepare(reader);
		}
		// top is the index of the topmost live slot, so -1 means the stack is empty. Pushing is
		// ++top followed by the store at the end of the loop.
		var stack = tokenStack;
		int top = -1;
		// Highest slot whose node was stored during this parse.
		int stored = -1;
		// Every exit path resets this event to null, so code called during the parse can rely on
		// it being set.
		this.Scope.Context.SetEvent(reader.GetChangeEvent());
		try
		{
			// With rewind set, the reader returns to its start before the tokens are opened.
			if (rewind) 
			{
				reader.Rewind();
			}
			TokenReader tokens;
			reader.OpenTokens(length, out tokens, owner);
			// 65535 marks "no whitespace attribute pending". id wraps the very next node, while
			// deferredId waits for a node that qualifies in the post-processing below.
			ushort id = 65535;
			ushort deferredId = 65535;
			// Intersect, Union and Range nodes take whichever Mem token was seen most recently, or
			// MemFunc if none was seen.
			FunctionDef memoryToken = FunctionDef.MemFunc;

			// This is a do-while, so one token is read even when the stream starts empty.
			do
			{
				FunctionDef token = tokens.ReadToken();
				ArgumentDescriptor node = null;
				switch (token)
				{
					// Unary operators leave top unchanged and replace the top slot with a node
					// that wraps it.
					case FunctionDef.UnaryPlus: ValidateStack(top, 1); node = new PercentExpression(stack[top]); break;
					case FunctionDef.UnaryMinus: ValidateStack(top, 1); node = new NegateExpression(stack[top]); break;
					case FunctionDef.Percent: ValidateStack(top, 1); node = new PostfixExpression(stack[top]); break;
					// Binary operators pop one slot and combine the pair. For example, with top at
					// 3 it becomes 2, stack[2] and stack[3] are the operands, and the result
					// overwrites stack[2].
					case FunctionDef.Add:
						top--;
						ValidateStack(top, 2);
						// The rounded forms are chosen only when this operator is the last token
						// in the stream. Otherwise CreateBinaryOperator may fold a product
						// pattern.
						node = (tokens.Remaining() > 0) ? CreateBinaryOperator(stack[top], stack[top + 1], top) : new RoundedAdd(stack[top], stack[top + 1]);
						break;
					case FunctionDef.Subtract:
						top--;
						ValidateStack(top, 2);
						node = (tokens.Remaining() > 0) ? CreateSubtract(stack[top], stack[top + 1], top) : new RoundedSubtract(stack[top], stack[top + 1]);
						break;
					case FunctionDef.Multiply:
						top--;
						ValidateStack(top, 2);
						node = CreateMultiply(stack[top], stack[top + 1], top);
						break;
					case FunctionDef.Divide:
						top--;
						ValidateStack(top, 2);
						node = CreateComparison(stack[top], stack[top + 1], top);
						break;
					case FunctionDef.Power:
						top--;
						ValidateStack(top, 2);
						node = CreatePower(stack[top], stack[top + 1], top);
						break;
					case FunctionDef.Concat:
						top--;
						ValidateStack(top, 2);
						node = new ConcatExpression(stack[top], stack[top + 1]);
						break;
					case FunctionDef.LessThan:
						top--;
						ValidateStack(top, 2);
						node = CreateRelation<LessThanExpression>(FunctionDef.LessThan, stack[top], stack[top + 1], top);
						break;
					case FunctionDef.LessEqual:
						top--;
						ValidateStack(top, 2);
						node = CreateRelation<LessOrEqualExpression>(FunctionDef.LessEqual, stack[top], stack[top + 1], top);
						break;
					case FunctionDef.Equal:
						top--;
						ValidateStack(top, 2);
						node = CreateRelation<EqualExpression>(FunctionDef.Equal, stack[top], stack[top + 1], top);
						break;
					case FunctionDef.GreaterEqual:
						top--;
						ValidateStack(top, 2);
						node = CreateRelation<GreaterOrEqualExpression>(FunctionDef.GreaterEqual, stack[top], stack[top + 1], top);
						break;
					case FunctionDef.GreaterThan:
						top--;
						ValidateStack(top, 2);
						node = CreateRelation<GreaterThanExpression>(FunctionDef.GreaterThan, stack[top], stack[top + 1], top);
						break;
					case FunctionDef.NotEqual:
						top--;
						ValidateStack(top, 2);
						node = CreateRelation<NotEqualExpression>(FunctionDef.NotEqual, stack[top], stack[top + 1], top);
						break;
					case FunctionDef.Intersect:
						top--;
						ValidateStack(top, 2);
						// The current memoryToken is passed into the node so it carries the kind
						// of the preceding Mem token.
						node = new IntersectExpression(memoryToken, stack[top], stack[top + 1]);
						break;
					case FunctionDef.Union:
						top--;
						ValidateStack(top, 2);
						node = new ComparisonExpression(memoryToken, stack[top], stack[top + 1]);
						break;
					case FunctionDef.Range:
						top--;
						ValidateStack(top, 2);
						node = new RangeExpression(memoryToken, stack[top], stack[top + 1]);
						break;
					// A missing argument pushes the shared emptyToken rather than a new node.
					case FunctionDef.MissingArgument:
						++top;
						node = emptyToken;
						break;
					case FunctionDef.String:
						// The string goes into the engine's shared TextBuffer, which
						// CreateTextToken then consumes by reference.
						tokens.ReadString(this.Engine, ref this.Engine.TextBuffer);
						top++;
						node = CreateTextToken(ref this.Engine.TextBuffer, reader.GetChangeEvent());
						break;
					case FunctionDef.Extended:
					{
						// The reader is marked as having seen an extended token. The payload is
						// skipped: 4 bytes for sub-codes 1, 2, 3, 6 and 7, and 13 bytes for
						// sub-code 10. A name-error constant is pushed in its place.
						reader.UsesExtendedTokens = true;
						++top;
						int skip;
						switch (tokens.ReadByte()) {
						case 1:
						case 2:
						case 3:
						case 6:
						case 7:
							skip = 4;
							break;
						case 10:
							skip = 13;
							break;
						default:
							top = -1;
							skip = tokens.Remaining();
							break;
						}
						tokens.Skip(skip);
						node = CreateErrorToken(ValueError.Name);
						break;
					}
					case FunctionDef.Error:
						++top;
						// The error byte is mapped through BiffSheet.ToValueError before the error
						// constant is made.
						node = CreateErrorToken(BiffSheet.ToValueError((SegmentOffset) tokens.ReadByte()));
						break;
					case FunctionDef.Boolean:
						++top;
						node = CreateBooleanToken(tokens.ReadByte() != 0);
						break;
					case FunctionDef.Integer:
					{
						++top;
						// This is an unsigned 16-bit constant, so its values run from 0 to 65535
						// and are never negative.
						int value = tokens.ReadUInt16();
						node = CreateIntegerToken(value);
						break;
					}
					case FunctionDef.Number:
						++top;
						node = tokens.ReadNumber(this);
						break;
					case FunctionDef.Array:
					case FunctionDef.ArrayV:
					case FunctionDef.ArrayA:
					{
						// Dimensions are stored minus one and read from reader, not from tokens. A
						// stored 0 and 0 gives a 1-by-1 array. Items fill row by row, and 7 token
						// bytes are skipped afterwards.
						int columns = reader.ReadByte() + 1;
						int rows = reader.ReadUInt16() + 1;
						ReferenceArray array = new ReferenceArray(rows, columns);
						for (int row = 0; row < rows; row++) {
							for (int column = 0; column < columns; column++) {
								array.ReadItem(row, column, reader);
							}
						}
						array.SetComplete(true);
						top++;
						node = new ArrayConstant(token, array);
						tokens.Skip(7);
						break;
					}
					case FunctionDef.Name:
					case FunctionDef.NameV:
					case FunctionDef.NameA:
						++top;
						// The stored name index is 1-based, so 1 finds entry 0 in the current
						// sheet's name list. Two trailing bytes are skipped.
						node = new NameToken(token, reader.GetChangeEvent().GetNames().Find(reader.Location.Sheet, tokens.ReadUInt16() - 1, resolveNames), sheet);
						tokens.Skip(2);
						break;
					case FunctionDef.Ref:
					case FunctionDef.RefV:
					case FunctionDef.RefA:
					{
						// Bit 15 of the column word flags a relative row and bit 14 flags a
						// relative column. Only the low 8 bits are kept as the column. For
						// example, 0xC005 gives column 5 with both parts relative.
						int row = tokens.ReadUInt16();
						int column = tokens.ReadUInt16();
						bool rowRelative = (column & 32768) != 0;
						bool columnRelative = (column & 16384) != 0;
						column &= 255;
						if (rowRelative) {
							row = AdjustRow(relative, row, reader);
						}
						if (columnRelative) {
							column = AdjustColumn(relative, column, reader);
						}
						++top;
						node = CreateCellOperand(token, reader.GetSheet(), row, rowRelative, column, columnRelative, bShareFormulas);
						break;
					}
					case FunctionDef.Area:
					case FunctionDef.AreaV:
					case FunctionDef.AreaA:
					{
						int firstRow = tokens.ReadUInt16();
						int lastRow = tokens.ReadUInt16();
						int firstColumn = tokens.ReadUInt16();
						int lastColumn = tokens.ReadUInt16();
						bool firstRowRelative = (firstColumn & 32768) != 0;
						bool firstColumnRelative = (firstColumn & 16384) != 0;
						firstColumn &= 255;
						bool lastRowRelative = (lastColumn & 32768) != 0;
						bool lastColumnRelative = (lastColumn & 16384) != 0;
						lastColumn &= 255;
						// A span covering every 16-bit row from 0 to 65535 is widened to end at
						// 1048575. A span covering columns 0 to 255 is widened to end at 16383.
						if (firstRow == 0 && lastRow == 65535) {
							lastRow = 1048575;
						}
						if (firstColumn == 0 && lastColumn == 255) {
							lastColumn = 16383;
						}
						if (firstRowRelative) {
							firstRow = AdjustRow(relative, firstRow, reader);
						}
						if (firstColumnRelative) {
							firstColumn = AdjustColumn(relative, firstColumn, reader);
						}
						if (lastRowRelative) {
							// When relative is set, a last row or column that was just widened
							// keeps its widened value instead of being passed through AdjustRow or
							// AdjustColumn.
							if (!relative || lastRow != 1048575) {
								lastRow = AdjustRow(relative, lastRow, reader);
							}
						}
						if (lastColumnRelative) {
							if (!relative || lastColumn != 16383) {
								lastColumn = AdjustColumn(relative, lastColumn, reader);
							}
						}
						++top;
						node = CreateValueOperand(token, reader.GetSheet(), firstRow, firstRowRelative, firstColumn, firstColumnRelative, lastRow, lastRowRelative, lastColumn, lastColumnRelative, itemState);
						break;
					}
					case FunctionDef.MemArea:
					case FunctionDef.MemAreaV:
					case FunctionDef.MemAreaA:
					{
						// The memory token becomes three kinds above this MemArea kind. When
						// keepBase is false, a count is read from reader and count * 8 bytes are
						// skipped there.
						memoryToken = token + 3;
						tokens.Skip(6);
						if (!keepBase) {
							int count = reader.ReadUInt16();
							reader.Skip(count * 8);
						}
						break;
					}
					case FunctionDef.MemErr:
					case FunctionDef.MemErrV:
					case FunctionDef.MemErrA:
						tokens.Skip(6);
						break;
					case FunctionDef.RefErr:
					case FunctionDef.RefErrV:
					case FunctionDef.RefErrA:
						++top;
						node = new ErrorReference(token);
						tokens.Skip(4);
						break;
					case FunctionDef.AreaErr:
					case FunctionDef.AreaErrV:
					case FunctionDef.AreaErrA:
						++top;
						node = new ErrorArea(token);
						tokens.Skip(8);
						break;
					case FunctionDef.RefN:
					case FunctionDef.RefNV:
					case FunctionDef.RefNA:
					{
						int row = tokens.ReadUInt16();
						int column = tokens.ReadUInt16();
						bool rowRelative = (column & 32768) != 0;
						bool columnRelative = (column & 16384) != 0;
						column &= 255;
						if (rowRelative) {
							// The offset is made absolute in 16 bits and then made relative again
							// in 20 bits. For example, stored row 65535 with BaseRow 10 gives
							// 65545 & 65535 = 9, then (9 - 10) & 1048575 = 1048575. Columns work
							// the same way with 255 and 16383, so 255 with BaseColumn 3 gives
							// 16383.
							row = row + reader.BaseRow() & 65535;
							row = row - reader.BaseRow() & 1048575;
						}
						if (columnRelative) {
							column = column + reader.BaseColumn() & 255;
							column = column - reader.BaseColumn() & 16383;
						}
						++top;
						// The token code is lowered by 8 before building the cell operand.
						node = CreateCellOperand(token - 8, reader.GetSheet(), row, rowRelative, column, columnRelative, bShareFormulas);
						break;
					}
					case FunctionDef.AreaN:
					case FunctionDef.AreaNV:
					case FunctionDef.AreaNA:
					{
						int firstRow = tokens.ReadUInt16();
						int lastRow = tokens.ReadUInt16();
						int firstColumn = tokens.ReadUInt16();
						int lastColumn = tokens.ReadUInt16();
						bool firstRowRelative = (firstColumn & 32768) != 0;
						bool firstColumnRelative = (firstColumn & 16384) != 0;
						firstColumn &= 255;
						bool lastRowRelative = (lastColumn & 32768) != 0;
						bool lastColumnRelative = (lastColumn & 16384) != 0;
						lastColumn &= 255;
						// AreaN coordinates are first made absolute within 16-bit rows and 8-bit
						// columns. This lets the full-span check below test real positions rather
						// than offsets.
						if (firstRowRelative) {
							firstRow = firstRow + reader.BaseRow() & 65535;
						}
						if (lastRowRelative) {
							lastRow = lastRow + reader.BaseRow() & 65535;
						}
						if (firstColumnRelative) {
							firstColumn = firstColumn + reader.BaseColumn() & 255;
						}
						if (lastColumnRelative) {
							lastColumn = lastColumn + reader.BaseColumn() & 255;
						}
						// Widening uses the absolute coordinates, so a span is widened only when
						// it really starts at 0 and ends at the last 16-bit row or column.
						if (firstRow == 0 && lastRow == 65535) {
							lastRow = 1048575;
						}
						if (firstColumn == 0 && lastColumn == 255) {
							lastColumn = 16383;
						}
						// The relative coordinates are then turned back into offsets masked to the
						// wider 20-bit row and 14-bit column ranges.
						if (firstRowRelative) {
							firstRow = firstRow - reader.BaseRow() & 1048575;
						}
						if (lastRowRelative) {
							lastRow = lastRow - reader.BaseRow() & 1048575;
						}
						if (firstColumnRelative) {
							firstColumn = firstColumn - reader.BaseColumn() & 16383;
						}
						if (lastColumnRelative) {
							lastColumn = lastColumn - reader.BaseColumn() & 16383;
						}
						++top;
						node = CreateValueOperand(token - 8, reader.GetSheet(), firstRow, firstRowRelative, firstColumn, firstColumnRelative, lastRow, lastRowRelative, lastColumn, lastColumnRelative, itemState);
						break;
					}
					case FunctionDef.NameX:
					case FunctionDef.NameXV:
					case FunctionDef.NameXA:
					{
						// NameX reads a source, then a 1-based name index, then skips two bytes.
						FormulaSource source = tokens.ReadSource(reader);
						int nameIndex = tokens.ReadUInt16() - 1;
						tokens.Skip(2);
						FormulaNode externalName = null;
						ValueHolder localName = null;
						// A name is read from the source book only when that book has a non-empty
						// external-name list. Otherwise the index is looked up among local names.
						// An external book that is not available fails the read first.
						if (source != null && source.GetBook().GetExternalNames() != null && source.GetBook().GetExternalNames().Count != 0) {
							if (source.GetBook().IsExternal() && !source.GetBook().IsAvailable()) {
								reader.Fail();
							}
							externalName = source.GetBook().GetExternalNames().Read((IFormulaReader) reader, nameIndex);
						} else {
							localName = reader.GetChangeEvent().GetNames().Find(reader.Location.Sheet, nameIndex, resolveNames);
						}
						++top;
						node = new ExternalNameToken(token, source, externalName, localName, sheet);
						break;
					}
					case FunctionDef.Ref3d:
					case FunctionDef.Ref3dV:
					case FunctionDef.Ref3dA:
					{
						// This is decoded like Ref, but the operand is built against the source
						// read from the stream rather than the reader's sheet.
						FormulaSource source = tokens.ReadSource(reader);
						int row = tokens.ReadUInt16();
						int column = tokens.ReadUInt16();
						bool rowRelative = (column & 32768) != 0;
						bool columnRelative = (column & 16384) != 0;
						column &= 255;
						if (rowRelative) {
							row = AdjustRow(relative, row, reader);
						}
						if (columnRelative) {
							column = AdjustColumn(relative, column, reader);
						}
						++top;
						node = CreateCellOperand(token, source, row, rowRelative, column, columnRelative, bShareFormulas);
						break;
					}
					case FunctionDef.Area3d:
					case FunctionDef.Area3dV:
					case FunctionDef.Area3dA:
					{
						// This is decoded like Area, including widening and the rule for leaving a
						// widened end unadjusted, but it uses the source and
						// CreateReferenceOperand.
						FormulaSource source = tokens.ReadSource(reader);
						int firstRow = tokens.ReadUInt16();
						int lastRow = tokens.ReadUInt16();
						int firstColumn = tokens.ReadUInt16();
						int lastColumn = tokens.ReadUInt16();
						bool firstRowRelative = (firstColumn & 32768) != 0;
						bool firstColumnRelative = (firstColumn & 16384) != 0;
						firstColumn &= 255;
						bool lastRowRelative = (lastColumn & 32768) != 0;
						bool lastColumnRelative = (lastColumn & 16384) != 0;
						lastColumn &= 255;
						if (firstRow == 0 && lastRow == 65535) {
							lastRow = 1048575;
						}
						if (firstColumn == 0 && lastColumn == 255) {
							lastColumn = 16383;
						}
						if (firstRowRelative) {
							firstRow = AdjustRow(relative, firstRow, reader);
						}
						if (firstColumnRelative) {
							firstColumn = AdjustColumn(relative, firstColumn, reader);
						}
						if (lastRowRelative) {
							if (!relative || lastRow != 1048575) {
								lastRow = AdjustRow(relative, lastRow, reader);
							}
						}
						if (lastColumnRelative) {
							if (!relative || lastColumn != 16383) {
								lastColumn = AdjustColumn(relative, lastColumn, reader);
							}
						}
						++top;
						node = CreateReferenceOperand(token, source, firstRow, firstRowRelative, firstColumn, firstColumnRelative, lastRow, lastRowRelative, lastColumn, lastColumnRelative, itemState);
						break;
					}
					case FunctionDef.RefErr3d:
					case FunctionDef.RefErr3dV:
					case FunctionDef.RefErr3dA:
						++top;
						// The source is read before the fixed-size payload is skipped.
						node = new StoredErrorReference(token, tokens.ReadSource(reader));
						tokens.Skip(4);
						break;
					case FunctionDef.AreaErr3d:
					case FunctionDef.AreaErr3dV:
					case FunctionDef.AreaErr3dA:
						++top;
						node = new StoredErrorArea(token, tokens.ReadSource(reader));
						tokens.Skip(8);
						break;
					// Shared-formula and data-table tokens are not decoded here. Both go to
					// reader.Fail.
					case FunctionDef.SharedFormula:
						reader.Fail();
						break;
					case FunctionDef.DataTable:
						reader.Fail();
						break;
					// A parenthesis wraps the top slot in place without changing top.
					case FunctionDef.Parenthesis:
						ValidateStack(top, 1);
						node = new ParenthesisExpression(stack[top]);
						break;
					case FunctionDef.Attribute:
					{
						// The flag byte selects how the 16-bit data word is used. Flags are tested
						// in order, so Choose wins over Sum, and Sum wins over Space.
						OpFlags flags = (OpFlags) tokens.ReadByte();
						ushort data = tokens.ReadUInt16();
						if ((flags & OpFlags.Choose) != 0) {
							// The data word is one less than the number of 2-byte entries to skip.
							// For example, data 3 skips 8 bytes.
							tokens.Skip((data + 1) * 2);
						} else if ((flags & OpFlags.Sum) != 0) {
							ValidateStack(top, 1);
							// Sum wraps the top operand in a CompareFormula tagged FunctionVarV.
							// The stack depth does not change.
							node = new CompareFormula(FunctionDef.FunctionVarV, stack[top]);
						} else if ((flags & OpFlags.Space) != 0) {
							// Whitespace with bit value 4 clear applies to the next stored node.
							// With it set, the value waits in deferredId until a qualifying node
							// arrives.
							if ((data & 4) == 0) {
								id = data;
							} else {
								deferredId = data;
							}
						}
						break;
					}
					case FunctionDef.MemNoMem:
					case FunctionDef.MemNoMemV:
					case FunctionDef.MemNoMemA:
						tokens.Skip(6);
						break;
					case FunctionDef.MemFunc:
					case FunctionDef.MemFuncV:
					case FunctionDef.MemFuncA:
						// MemFunc resets memoryToken to its own kind, replacing any kind set by an
						// earlier MemArea.
						memoryToken = token;
						tokens.Skip(2);
						break;
					case FunctionDef.MemAreaN:
					case FunctionDef.MemAreaNV:
					case FunctionDef.MemAreaNA:
						tokens.Skip(2);
						break;
					case FunctionDef.MemNoMemN:
					case FunctionDef.MemNoMemNV:
					case FunctionDef.MemNoMemNA:
						tokens.Skip(2);
						break;
					case FunctionDef.Function:
					case FunctionDef.FunctionV:
					case FunctionDef.FunctionA:
					{
						// Fixed-arity functions must have equal MinArgs and MaxArgs in the table.
						// Otherwise the read fails.
						int functionIndex = tokens.ReadUInt16();
						FunctionInfo function = this.GetFunction(reader, functionIndex);
						int argCount = function.MinArgs;
						if (argCount != function.MaxArgs){
							reader.Fail();
						}
						// top moves to the first argument's slot. For example, top 4 with 3
						// arguments gives 2, the arguments are slots 2 to 4, and the result lands
						// in slot 2. With 0 arguments this is a plain push.
						top -= argCount;
						top++;
						ValidateStack(top, argCount);
						node = this.CreateFunctionNode(token, functionIndex, top, argCount, reader.GetChangeEvent());
						break;
					}
					case FunctionDef.FunctionVar: 
					case FunctionDef.FunctionVarV: 
					case FunctionDef.FunctionVarA:
					{
						// The argument count comes from the stream and must fall within the
						// function's MinArgs to MaxArgs range.
						int argCount = tokens.ReadByte();
						int functionIndex = tokens.ReadUInt16();
						// Index 255 has one more stack entry than its counted arguments, held in
						// the slot just below them. For example, top 5 with a count of 3 becomes 2
						// arguments at slots 4 and 5. The extra entry sits at 3, and top drops to
						// 3 so the result replaces it.
						if (functionIndex == 255){
							--argCount;
						}
						top -= argCount;
						top++;
						FunctionInfo function = this.GetFunction(reader, functionIndex);
						if (argCount < function.MinArgs || argCount > function.MaxArgs) {
							reader.Fail();
						}
						if (functionIndex == 255) {
							ValidateStack(top - 1, argCount + 1);
						} else {
							ValidateStack(top, argCount);
						}
						node = this.CreateFunctionNode(token, functionIndex, top, argCount, itemState, reader.GetChangeEvent());
						if (functionIndex == 255)
						{
							--top;
						}
						break;
					}
					// Any token kind not listed here fails the read.
					default:
						reader.Fail();
						break;
				}

				// Tokens that only set state, such as Mem tokens and most attributes, leave node
				// null and change nothing on the stack.
				if (node != null) {
					node = this.InternToken(node);
					// A pending immediate whitespace id wraps the interned node, and the wrapper
					// is interned as well.
					if (id != 65535) {
						node = InternToken(new WhitespaceToken(id, node));
						id = 65535;
					}                             					
					// A deferred id attaches only to an operator that is not compact, or to a
					// parenthesis, looking through one immediate whitespace wrapper. Otherwise it
					// stays pending for a later node.
					if (deferredId != 65535) {
						ArgumentDescriptor inner = node;
						if (inner is WhitespaceToken) {
							inner = inner.Operand(0);
						}
						if ((inner is OperatorExpression) && !inner.IsCompact() 
							|| (inner is ParenthesisExpression)){
							node = InternToken(new WhitespaceToken(deferredId, node));
							deferredId = 65535;
						}
					}
					// stored records the highest slot written during this parse, so the catch
					// block knows which slots hold nodes from this parse.
					stack[top] = node;
					stored = top;
				}
			}

			while (tokens.Remaining() > 0);
			// Exactly one node must remain, in slot 0. Leftover operands or an underflow fail the
			// read.
			if (tokens.Remaining() != 0 || top != 0) {
				reader.Fail();
			}

			ValidateStack(0, 1);

			ArgumentDescriptor result = stack[0];
			// The finished tree may still gain root and implicit-intersection wrappers before it
			// is returned.
			result = ApplyImplicitIntersection(result, itemState, markRoot);

			this.Scope.Context.SetEvent(null);
			return result;
		}
		catch
		{
			// Slots above stored were counted but never written during this parse, so unwinding
			// starts no higher than stored.
			if (top > stored) {
				top = stored;
			}
			while (top >= 0) {
				ArgumentDescriptor node = stack[top--];
				// Every node still on the stack is closed and reattached to this decoder before
				// the original exception is rethrown.
				node.Close();
				node.Attach(this);
			}
			this.Scope.Context.SetEvent(null);
			throw;
		}
	}

	/// <summary>
	/// Wraps the tree in a RootExpression when both markRoot and Engine.MarkRoots are set. A tree
	/// that returns a reference is then wrapped in ImplicitIntersection, unless state is Option2.
	/// Both wrappers are interned.
	/// </summary>
	internal ArgumentDescriptor ApplyImplicitIntersection(ArgumentDescriptor token, ItemState state, bool markRoot)
	{
		if ((markRoot & Engine.MarkRoots)) {
			token = InternToken(new RootExpression(token));
		}
		if ((token.ReturnsReference() && state != ItemState.Option2)) {
			token = InternToken(new ImplicitIntersection(token));
		}
		return token;
	}

	/// <summary>
	/// Looks up functionIndex in FunctionTable. An index outside the table or an empty entry fails
	/// the read with a message naming the index.
	/// </summary>
	private FunctionInfo GetFunction(BiffWriter reader, int functionIndex)
	{
		FunctionInfo function = null;
		if ((functionIndex >= 0 && functionIndex < FunctionTable.Length)) {
			function = FunctionTable[functionIndex];
		}

		if ((function == null)) {
			reader.Fail(string.Format("Unable to read unsupported function {0}", functionIndex.ToString()));
		}

		return function;
	}

	/// <summary>
	/// Returns the pooled equal node from formulas, so equal subtrees can share one instance. When
	/// skipInterning is set, the node is returned as given.
	/// </summary>
	internal ArgumentDescriptor InternToken(ArgumentDescriptor token)
	{
		if ((!skipInterning)) {
			return this.formulas.AddIfNeeded(token);
		}

		return token;
	}

	/// <summary>
	/// Pools through formulas whatever the skipInterning setting is.
	/// </summary>
	internal ArgumentDescriptor InternTokenUnchecked(ArgumentDescriptor token)
	{
		return this.formulas.AddIfNeeded(token);
	}

	/// <summary>
	/// Pools bindings through the separate bindings set.
	/// </summary>
	internal IBinding InternRef(IBinding binding){
		return this.bindings.AddIfNeeded(binding);
	}

	/// <summary>
	/// TryMatchProduct may replace left and right and set factor. A matched pattern becomes
	/// InnerProduct when isSum is false, or SumProduct otherwise. No match gives a plain
	/// AddExpression.
	/// </summary>
	internal ArgumentDescriptor CreateBinaryOperator(ArgumentDescriptor left, ArgumentDescriptor right, int position)
	{
		bool isSum;
		bool matched;
		double factor = 0.000000;
		if (TryMatchProduct(ref left, ref right, position, out isSum, out matched, ref factor)) {
			if ((isSum == false)) {
				return new InnerProduct(left, right, factor);
			}
			return new SumProduct(left, right, factor);
		}

		return new AddExpression(left, right);
	}

	/// <summary>
	/// A null sheet gives the local area classes. The AreaV kind selects the value-area class, and
	/// every other kind keeps the token in a general area node.
	/// </summary>
	internal ArgumentDescriptor CreateValueOperand(FunctionDef token, BiffSheet sheet, int firstRow, bool firstRowRelative, int firstColumn, bool firstColumnRelative, int lastRow, bool lastRowRelative, int lastColumn, bool lastColumnRelative, ItemState state)
	{
		if (sheet == null) {
			if ((token != FunctionDef.AreaV)) {
				return new LocalArea(token, firstRow, firstRowRelative, firstColumn, firstColumnRelative, lastRow, lastRowRelative, lastColumn, lastColumnRelative);
			}
			return new LocalValueArea(firstRow, firstRowRelative, firstColumn, firstColumnRelative, lastRow, lastRowRelative, lastColumn, lastColumnRelative);
		}
		if ((token != FunctionDef.AreaV)) {
			return new SheetArea(token, sheet, firstRow, firstRowRelative, firstColumn, firstColumnRelative, lastRow, lastRowRelative, lastColumn, lastColumnRelative, state);
		}
		return new SheetValueArea(sheet, firstRow, firstRowRelative, firstColumn, firstColumnRelative, lastRow, lastRowRelative, lastColumn, lastColumnRelative, state);
	}

	/// <summary>
	/// Area3dV selects ExternalValueArea. Every other kind builds an ExternalArea that keeps the
	/// token.
	/// </summary>
	internal ArgumentDescriptor CreateReferenceOperand(FunctionDef token, FormulaSource source, int firstRow, bool firstRowRelative, int firstColumn, bool firstColumnRelative, int lastRow, bool lastRowRelative, int lastColumn, bool lastColumnRelative, ItemState state)
	{
		if (token != FunctionDef.Area3dV) {
			return new ExternalArea(token, source, firstRow, firstRowRelative, firstColumn, firstColumnRelative, lastRow, lastRowRelative, lastColumn, lastColumnRelative, state);
		}
		return new ExternalValueArea(source, firstRow, firstRowRelative, firstColumn, firstColumnRelative, lastRow, lastRowRelative, lastColumn, lastColumnRelative, state);
	}

	/// <summary>
	/// A matched vector pattern gives CombinedQuotient. A match with a non-zero factor gives
	/// ScaledQuotient. A match with factor 0 falls through to DivideExpression, like a failed
	/// match.
	/// </summary>
	internal ArgumentDescriptor CreateComparison(ArgumentDescriptor left, ArgumentDescriptor right, int position)
	{
		bool isVector;
		bool matched;
		double factor = 0.000000;

		if (TryMatchProduct(ref left, ref right, position, out isVector, out matched, ref factor)) {
			if ((isVector)) {
				return new CombinedQuotient(left, right, factor);
			}
			if ((factor != 0)) {
				return new ScaledQuotient(left, right, factor);
			}
		}
		return new DivideExpression(left, right);
	}

	/// <summary>
	/// Places the argument in slot 0 of the shared stack, builds the node with 0 as the
	/// first-argument slot, then clears the slot. Calling this during a parse would overwrite that
	/// parse's operands.
	/// </summary>
	internal ArgumentDescriptor BuildFunctionCall(FunctionDef token, int functionIndex, ArgumentDescriptor arg0, ChangeEvent changeEvent)
	{
		var stack = tokenStack;
		stack[0] = arg0;
		ArgumentDescriptor result = CreateFunctionNode(token, functionIndex, 0, 1, changeEvent);
		stack[0] = null;
		return result;
	}

	/// <summary>
	/// Same pattern with two arguments in slots 0 and 1. Both slots are cleared afterwards so the
	/// stack keeps no references to them.
	/// </summary>
	internal ArgumentDescriptor BuildFunctionCall(FunctionDef token, int functionIndex, ArgumentDescriptor arg0, ArgumentDescriptor arg1, ChangeEvent changeEvent)
	{
		var stack = tokenStack;
		stack[0] = arg0;
		stack[1] = arg1;
		ArgumentDescriptor result = CreateFunctionNode(token, functionIndex, 0, 2, changeEvent);
		stack[0] = stack[1] = null;
		return result;
	}

	internal ArgumentDescriptor BuildFunctionCall(FunctionDef token, int functionIndex, ArgumentDescriptor arg0, ArgumentDescriptor arg1, ArgumentDescriptor arg2, ItemState state, ChangeEvent changeEvent)
	{
		var stack = tokenStack;
		stack[0] = arg0;
		stack[1] = arg1;
		stack[2] = arg2;
		ArgumentDescriptor result = CreateFunctionNode(token, functionIndex, 0, 3, changeEvent);
		stack[0] = stack[1] = stack[2] = null;
		return result;
	}

	/// <summary>
	/// Same pattern with four arguments in slots 0 to 3.
	/// </summary>
	internal ArgumentDescriptor BuildFunctionCall(FunctionDef token, int functionIndex, ArgumentDescriptor arg0, ArgumentDescriptor arg1, ArgumentDescriptor arg2, ArgumentDescriptor arg3, ChangeEvent changeEvent)
	{
		var stack = tokenStack;
		stack[0] = arg0;
		stack[1] = arg1;
		stack[2] = arg2;
		stack[3] = arg3;
		ArgumentDescriptor result = CreateFunctionNode(token, functionIndex, 0, 4, changeEvent);
		stack[0] = stack[1] = stack[2] = stack[3] = null;
		return result;
	}
}
