/*
 * Decodes a formula's binary token stream into an interned expression tree, and supplies the
 * factory helpers that choose node classes for that tree. ReadFormula reads tokens in postfix
 * order. Operands push onto the shared OperandStack, and operators pop their operands and push one
 * combined node. Each finished node passes through Intern and the optional spacing wrappers before
 * it is stored, and when the stream ends exactly one node must remain for FinishFormula to wrap.
 * The CreateFunctionCall overloads reuse the same OperandStack from slot 0, so they must not run
 * while a parse still holds nodes on it.
 */
using System;
using lcg = System.Collections.Generic;

internal sealed partial class CalculationEngine : CalcBase {

	// process a formula from a reader
	//
	internal BondFunctions.Expression ReadFormula(int length, RecordWriter reader, BondFunctions.DefinedName extra, bool nameFlag, bool shared, ItemState mode, Worksheet2 sheet, bool rewind, bool skipMemAreaData, bool relaxed, bool refFlag) {
		if(((IFormulaReader)reader).ᜃ) this.AttachNames(reader);
		// The stack is the engine-wide OperandStack, not a local copy, and top is the index of the
		// topmost filled slot. A value of -1 means the stack is empty, so the first operand pushed
		// lands in slot 0.
		BondFunctions.Expression[] stack = OperandStack;
		int top = -1;
		// Highest slot whose node was stored during this parse.
		int stored = -1;
		// The evaluation context is set from the reader here and reset to null on both the success
		// path and the catch path, so it never outlives this call.
		Context.fnc.ᜀ(reader.eui());
		try {
			if(rewind) reader.ᜣ();
			BondFunctions.Criteria.FormulaReader tokens;
			reader.ᜀ(length, out tokens, extra);
			// 0xFFFF marks "no pending spacing". A Space attribute stores its data word here, and
			// the next node built consumes it.
			ushort spacing = 0xFFFF;
			ushort closingSpacing = 0xFFFF;
			// Starts as MemFunc and is changed by MemArea and MemFunc tokens. It keeps its latest
			// value for the rest of the parse and is passed to every later intersection, union and
			// range node.
			BondFunctions.Criteria.CriteriaOperator memFuncType = BondFunctions.Criteria.CriteriaOperator.MemFunc;
			BondFunctions.Expression result;
			do{
				BondFunctions.Criteria.CriteriaOperator token = tokens.ReadTokenKind();
				BondFunctions.Expression node = null;
				switch(token){
				// Unary operators replace the top slot in place, so top does not move.
				case BondFunctions.Criteria.CriteriaOperator.UnaryPlus: {
					node= new BondFunctions.UnaryPlusNode(stack[top]);
					}break;
				case BondFunctions.Criteria.CriteriaOperator.UnaryMinus: {
					node= new BondFunctions.NegateNode(stack[top]);
					}break;
				case BondFunctions.Criteria.CriteriaOperator.Percent: {
					node= new BondFunctions.PercentNode(stack[top]);
					}break;
				case BondFunctions.Criteria.CriteriaOperator.Add: {
					// Binary operators pop one slot, then combine stack[top] (left) with
					// stack[top+1] (right) and overwrite stack[top]. For example, with top=3 the
					// operands are slots 2 and 3 and the result goes to slot 2.
					--top;
					this.NormalizeOperands(top, 2);
					// Only the final token of the stream builds AddExpr directly. Every earlier
					// addition goes through CreateAddition, which first lets PrepareComparison
					// rewrite the operands.
					node= tokens.Remaining()>0 ? this.CreateAddition(stack[top],stack[top+1],top): new BondFunctions.AddExpr(stack[top],stack[top+1]);
					}break;
				case BondFunctions.Criteria.CriteriaOperator.ᜄ: {
					--top;
					this.NormalizeOperands(top, 2);
					node= tokens.Remaining()>0 ? this.CreateArithmeticNode(stack[top],stack[top+1],top): new BondFunctions.SubtractExpr(stack[top],stack[top+1]);
					}break;
				case BondFunctions.Criteria.CriteriaOperator.Multiply: {
					--top;
					node= this.CreateBinaryNode(stack[top],stack[top+1],top);
					}break;
				case BondFunctions.Criteria.CriteriaOperator.Divide: {
					--top;
					node= this.CreateDivision(stack[top],stack[top+1],top);
					}break;
				case BondFunctions.Criteria.CriteriaOperator.Power: {
					--top;
					node= this.CreatePowerNode(stack[top],stack[top+1],top);
					}break;
				case BondFunctions.Criteria.CriteriaOperator.Concat: {
					--top;
					this.NormalizeOperands(top, 2);
					node= new BondFunctions.ConcatNode(stack[top],stack[top+1]);
					}break;
				case BondFunctions.Criteria.CriteriaOperator.SheetRange: {
					--top;
					node= this.CreateComparisonNode<BondFunctions.LessNode>(BondFunctions.Criteria.CriteriaOperator.SheetRange,stack[top],stack[top+1],top);
					}break;
				case BondFunctions.Criteria.CriteriaOperator.LessEqual: {
					--top;
					node= this.CreateComparisonNode<BondFunctions.LessOrEqualNode>(BondFunctions.Criteria.CriteriaOperator.LessEqual,stack[top],stack[top+1],top);
					}break;
				case BondFunctions.Criteria.CriteriaOperator.ᜋ: {
					--top;
					node= this.CreateComparisonNode<BondFunctions.EqualNode>(BondFunctions.Criteria.CriteriaOperator.ᜋ,stack[top],stack[top+1],top);
					}break;
				case BondFunctions.Criteria.CriteriaOperator.GreaterEqual: {
					--top;
					node= this.CreateComparisonNode<BondFunctions.GreaterOrEqualNode>(BondFunctions.Criteria.CriteriaOperator.GreaterEqual,stack[top],stack[top+1],top);
					}break;
				case BondFunctions.Criteria.CriteriaOperator.GreaterThan: {
					--top;
					node= this.CreateComparisonNode<BondFunctions.GreaterNode>(BondFunctions.Criteria.CriteriaOperator.GreaterThan,stack[top],stack[top+1],top);
					}break;
				case BondFunctions.Criteria.CriteriaOperator.NotEqual: {
					--top;
					node= this.CreateComparisonNode<BondFunctions.NotEqualNode>(BondFunctions.Criteria.CriteriaOperator.NotEqual,stack[top],stack[top+1],top);
					}break;
				case BondFunctions.Criteria.CriteriaOperator.Intersect: {
					--top;
					// Intersection, union-style and range nodes all take memFuncType from the most
					// recent Mem token, not from their own token.
					node= new BondFunctions.IntersectionNode(memFuncType,stack[top],stack[top+1]);
					}break;
				case BondFunctions.Criteria.CriteriaOperator.ᜐ: {
					--top;
					node= new BondFunctions.ReferenceNode2(memFuncType,stack[top],stack[top+1]);
					}break;
				case BondFunctions.Criteria.CriteriaOperator.ᜑ: {
					--top;
					node= new BondFunctions.RangeNode(memFuncType,stack[top],stack[top+1]);
					}break;
				case BondFunctions.Criteria.CriteriaOperator.MissingArg: {
					++top;
					node= MissingArgument;
					}break;
				case BondFunctions.Criteria.CriteriaOperator.String: {
					// The string is read into the book's shared gli slot, which is then passed by
					// ref to build either an empty node or a value node.
					tokens.ReadString(Book, ref Book.gli);
					++top;
					node= this.CreateEmptyOrValueNode(ref Book.gli,reader.eui());
					}break;
				case BondFunctions.Criteria.CriteriaOperator.Volatile: {
					reader.etm = true;
					++top;
					int skip;
					// The subtype byte decides how many payload bytes follow: 4 for the first
					// group of values and 13 for 0x0A. Whatever the subtype, the pushed node is a
					// Name error value.
					switch(tokens.ReadByte()){
					case 0x01:
					case 0x02:
					case 0x03:
					case 0x06:
					case 0x07: skip = 4; break;
					case 0x0A: skip = 13; break;
					default:
						top = -1;
						skip = tokens.Remaining();
						break;
					}
					tokens.Skip(skip);
					node= this.GetErrorNode(SpreadsheetGear.ValueError.Name);
					}break;
				case BondFunctions.Criteria.CriteriaOperator.Error: {
					++top;
					node= this.GetErrorNode(Worksheet2.ToValueError((ByteOffsets)(int)tokens.ReadByte()));
					}break;
				case BondFunctions.Criteria.CriteriaOperator.Bool: {
					++top;
					node= this.GetBoolNode(tokens.ReadByte()!=0);
					}break;
				case BondFunctions.Criteria.CriteriaOperator.Integer: {
					++top;
					int value = tokens.ReadUInt16();
					node= this.GetIntNode(value);
					}break;
				case BondFunctions.Criteria.CriteriaOperator.Number: {
					++top;
					node= tokens.ReadNumber(this);
					}break;
				case BondFunctions.Criteria.CriteriaOperator.Array:
				case BondFunctions.Criteria.CriteriaOperator.ArrayV:
				case BondFunctions.Criteria.CriteriaOperator.ArrayA: {
					// Both stored dimensions are one less than the real count, so eup()=2 and
					// ᜠ()=0 give an array of 1 row by 3 columns. The elements are read row by row
					// from the reader, not from the token stream.
					int columns = reader.eup()+1;
					int rows = reader.ᜠ()+1;
					BondFunctions.ArrayResult array = new BondFunctions.ArrayResult(rows,columns);
					for(int row=0;row<rows;++row)
						for(int col=0;col<columns;++col)
							array.ᜀ(row,col,reader);
					array.SetFixed(true);
					++top;
					node= new BondFunctions.ArrayConstantNode(token,array);
					// The array values come from the reader's trailing data, so only the token's
					// own 7 bytes are skipped here.
					tokens.Skip(7);
					}break;
				case BondFunctions.Criteria.CriteriaOperator.Name:
				case BondFunctions.Criteria.CriteriaOperator.NameV:
				case BondFunctions.Criteria.CriteriaOperator.NameA: {
					++top;
					// The stored name index is 1-based, which is why 1 is subtracted before the
					// lookup. The 2 bytes after the index are skipped.
					node= new BondFunctions.CellReferenceNode(token, reader.eui().dcb().ᜀ(reader.etd.ᜃ, tokens.ReadUInt16()-1, nameFlag), sheet);
					tokens.Skip(2);
					}break;
				case BondFunctions.Criteria.CriteriaOperator.Ref:
				case BondFunctions.Criteria.CriteriaOperator.RefV:
				case BondFunctions.Criteria.CriteriaOperator.RefA: {
					int row = tokens.ReadUInt16();
					int col = tokens.ReadUInt16();
					// The flags live in the top two bits of the column word, and the column itself
					// is in the low 8 bits. For example, col=0xC005 gives a relative row, a
					// relative column and column 5.
					bool row_rel =( col & 0x8000 )!=0;
					bool col_rel =( col & 0x4000 )!=0;
					col &= 0xFF;
					if(row_rel)
						row = ᜁ(shared, row, reader);
					if(col_rel)
						col = ᜀ(shared, col, reader);
					++top;
					node= this.CreateReferenceNode(token, reader.euh(), row, row_rel, col, col_rel, refFlag);
					}break;
				case BondFunctions.Criteria.CriteriaOperator.Area:
				case BondFunctions.Criteria.CriteriaOperator.AreaV:
				case BondFunctions.Criteria.CriteriaOperator.AreaA: {
					int firstrow = tokens.ReadUInt16();
					int lastrow = tokens.ReadUInt16();
					int firstcol = tokens.ReadUInt16();
					int lastcol = tokens.ReadUInt16();
					bool firstrow_rel =( firstcol & 0x8000 )!=0;
					bool firstcol_rel =( firstcol & 0x4000 )!=0;
					firstcol &= 0xFF;
					bool lastrow_rel =( lastcol & 0x8000 )!=0;
					bool lastcol_rel =( lastcol & 0x4000 )!=0;
					lastcol &= 0xFF;

					// A span from row 0 to 0xFFFF is widened to 0xFFFFF, and a span from column 0
					// to 0xFF is widened to 0x3FFF. This way a whole-column or whole-row area
					// covers the larger grid, and the check runs before any relative adjustment.
					if( firstrow==0 && lastrow==0xFFFF )
						lastrow = 0xFFFFF;
					if( firstcol==0 && lastcol==0xFF )
						lastcol = 0x3FFF;
					if(firstrow_rel)
						firstrow = ᜁ(shared, firstrow, reader);
					if(firstcol_rel)
						firstcol = ᜀ(shared, firstcol, reader);
					if(lastrow_rel){
						// In a shared formula, a widened last row or last column is kept at its
						// maximum rather than adjusted, so a whole-column or whole-row area stays
						// whole.
						if(!shared || lastrow != 0xFFFFF)
							lastrow = ᜁ(shared, lastrow, reader);
						}
					if(lastcol_rel){
						if(!shared || lastcol != 0x3FFF)
							lastcol = ᜀ(shared, lastcol, reader);
						}
					++top;
					node= this.CreateArea(token, reader.euh(),
											 firstrow,firstrow_rel,
											 firstcol,firstcol_rel,
											 lastrow,lastrow_rel,
											 lastcol,lastcol_rel, mode);
					}break;
				case BondFunctions.Criteria.CriteriaOperator.MemArea:
				case BondFunctions.Criteria.CriteriaOperator.MemAreaV:
				case BondFunctions.Criteria.CriteriaOperator.MemAreaA: {
					// The MemArea tokens map to the Mem kind three values higher, and that kind is
					// remembered for the following range operators. The token itself pushes
					// nothing.
					memFuncType = (BondFunctions.Criteria.CriteriaOperator)((int)token + 3);
					tokens.Skip(6);
					if(!skipMemAreaData) {
						// The trailing data holds a count followed by count entries of 8 bytes
						// each. With skipMemAreaData set, that data is left unread.
						int count = reader.ᜠ();
						reader.euj(count * 8);
					}
					}break;
				case BondFunctions.Criteria.CriteriaOperator.MemErr:
				case BondFunctions.Criteria.CriteriaOperator.MemErrV:
				case BondFunctions.Criteria.CriteriaOperator.MemErrA: {
					tokens.Skip(6);
					}break;
				case BondFunctions.Criteria.CriteriaOperator.RefErr:
				case BondFunctions.Criteria.CriteriaOperator.RefErrV:
				case BondFunctions.Criteria.CriteriaOperator.RefErrA: {
					tokens.Skip(4);
					++top;
					node= new BondFunctions.RefErrorExpr(token);
					}break;
				case BondFunctions.Criteria.CriteriaOperator.AreaErr:
				case BondFunctions.Criteria.CriteriaOperator.AreaErrV:
				case BondFunctions.Criteria.CriteriaOperator.AreaErrA: {
					tokens.Skip(8);
					++top;
					node= new BondFunctions.RefErrorOperand(token);
					}break;
				case BondFunctions.Criteria.CriteriaOperator.RefN:
				case BondFunctions.Criteria.CriteriaOperator.RefNV:
				case BondFunctions.Criteria.CriteriaOperator.RefNA: {
					int row = tokens.ReadUInt16();
					int col = tokens.ReadUInt16();
					bool row_rel =( col & 0x8000 )!=0;
					bool col_rel =( col & 0x4000 )!=0;
					col &= 0xFF;
					if(row_rel){
						// A 16-bit offset is converted to a 20-bit offset by adding the base row,
						// wrapping at 16 bits, and then subtracting the base row with 20-bit wrap.
						// For example, row=0xFFFF with base 5 gives 4, and 4-5 gives 0xFFFFF, so
						// the offset of -1 is preserved in the wider range.
						row= (row + reader.ᜑ()) &0xFFFF;
						row= (row - reader.ᜑ()) &0xFFFFF;
					}
					if(col_rel){
						// Columns use the same conversion from 8 bits to 14 bits. For example,
						// col=0xFF with base 3 gives 2, and 2-3 gives 0x3FFF.
						col= (col + reader.ᜐ()) &0xFF;
						col= (col - reader.ᜐ()) &0x3FFF;
					}
					++top;
					// The node is built with the token value lowered by 8 instead of the RefN
					// token itself.
					node= this.CreateReferenceNode((BondFunctions.Criteria.CriteriaOperator)((int)token - 8),reader.euh(),row,row_rel,col,col_rel, refFlag);
					}break;
				case BondFunctions.Criteria.CriteriaOperator.AreaN:
				case BondFunctions.Criteria.CriteriaOperator.AreaNV:
				case BondFunctions.Criteria.CriteriaOperator.AreaNA: {
					int firstrow = tokens.ReadUInt16();
					int lastrow = tokens.ReadUInt16();
					int firstcol = tokens.ReadUInt16();
					int lastcol = tokens.ReadUInt16();

					bool firstrow_rel =( firstcol & 0x8000 )!=0;
					bool firstcol_rel =( firstcol & 0x4000 )!=0;
					firstcol &= 0xFF;
					bool lastrow_rel =( lastcol & 0x8000 )!=0;
					bool lastcol_rel =( lastcol & 0x4000 )!=0;
					lastcol &= 0xFF;

					// For relative ends, the offsets are first turned into absolute 16-bit rows
					// and 8-bit columns. This lets the whole-row and whole-column test below see
					// real positions before the values are converted back to wide offsets.
					if(firstrow_rel)
						firstrow= (firstrow + reader.ᜑ()) &0xFFFF;
					if(lastrow_rel)
						lastrow= (lastrow + reader.ᜑ()) &0xFFFF;
					if(firstcol_rel)
						firstcol= (firstcol + reader.ᜐ()) &0xFF;
					if(lastcol_rel)
						lastcol= (lastcol + reader.ᜐ()) &0xFF;

					if( firstrow==0 && lastrow==0xFFFF )
						lastrow = 0xFFFFF;
					if( firstcol==0 && lastcol==0xFF )
						lastcol = 0x3FFF;

					// These lines convert the absolute positions back to offsets in the 20-bit row
					// and 14-bit column ranges, with the same wrap as the RefN case. A widened
					// 0xFFFFF or 0x3FFF end is also subtracted here if it is relative.
					if(firstrow_rel)
						firstrow= (firstrow - reader.ᜑ()) &0xFFFFF;
					if(lastrow_rel)
						lastrow= (lastrow - reader.ᜑ()) &0xFFFFF;
					if(firstcol_rel)
						firstcol= (firstcol - reader.ᜐ()) &0x3FFF;
					if(lastcol_rel)
						lastcol= (lastcol - reader.ᜐ()) &0x3FFF;

					++top;
					node= this.CreateArea((BondFunctions.Criteria.CriteriaOperator)((int)token - 8),reader.euh(),
										 firstrow,firstrow_rel,
										 firstcol,firstcol_rel,
										 lastrow,lastrow_rel,
										 lastcol,lastcol_rel, mode);
					}break;
				case BondFunctions.Criteria.CriteriaOperator.NameX:
				case BondFunctions.Criteria.CriteriaOperator.NameXV:
				case BondFunctions.Criteria.CriteriaOperator.NameXA: {
					BondFunctions.AreaReference externalSheet = tokens.ReadRef(reader);
					int nameIndex = tokens.ReadUInt16() - 1;
					tokens.Skip(2);
					BondFunctions.DefinedName externalName = null;
					BondFunctions.NameReference localName = null;
					// An external name is resolved only when the referenced sheet carries a
					// non-empty set of defined names. Otherwise the index is looked up among the
					// book's own names, just as a Name token would be.
					if(externalSheet != null && externalSheet.GetRange().GetDefinedNames() != null && externalSheet.GetRange().GetDefinedNames().Count != 0) {
						if(externalSheet.GetRange().ᜊ() && !externalSheet.GetRange().ᜄ())
							reader.euv();
						externalName = externalSheet.GetRange().GetDefinedNames().GetEntryRelative((IFormulaReader)reader, nameIndex);
					} else {
						localName = reader.eui().dcb().ᜀ(reader.etd.ᜃ, nameIndex, nameFlag);
					}
					++top;
					node= new BondFunctions.AreaReferenceNode(token, externalSheet, externalName, localName, sheet);
					}break;
				case BondFunctions.Criteria.CriteriaOperator.Ref3d:
				case BondFunctions.Criteria.CriteriaOperator.Ref3dV:
				case BondFunctions.Criteria.CriteriaOperator.Ref3dA: {
					BondFunctions.AreaReference externalSheet = tokens.ReadRef(reader);
					int row = tokens.ReadUInt16();
					int col = tokens.ReadUInt16();
					bool row_rel =( col & 0x8000 )!=0;
					bool col_rel =( col & 0x4000 )!=0;
					col &= 0xFF;
					if(row_rel)
						row = ᜁ(shared, row, reader);
					if(col_rel)
						col = ᜀ(shared, col, reader);
					++top;
					node= this.CreateAreaNode(token, externalSheet, row, row_rel, col, col_rel, refFlag);
					}break;
				case BondFunctions.Criteria.CriteriaOperator.Area3d:
				case BondFunctions.Criteria.CriteriaOperator.Area3dV:
				case BondFunctions.Criteria.CriteriaOperator.Area3dA: {
					BondFunctions.AreaReference externalSheet = tokens.ReadRef(reader);
					int firstrow = tokens.ReadUInt16();
					int lastrow = tokens.ReadUInt16();
					int firstcol = tokens.ReadUInt16();
					int lastcol = tokens.ReadUInt16();
					bool firstrow_rel =( firstcol & 0x8000 )!=0;
					bool firstcol_rel =( firstcol & 0x4000 )!=0;
					firstcol &= 0xFF;
					bool lastrow_rel =( lastcol & 0x8000 )!=0;
					bool lastcol_rel =( lastcol & 0x4000 )!=0;
					lastcol &= 0xFF;

					if( firstrow==0 && lastrow==0xFFFF )
						lastrow = 0xFFFFF;
					if( firstcol==0 && lastcol==0xFF )
						lastcol = 0x3FFF;
					if(firstrow_rel)
						firstrow = ᜁ(shared, firstrow, reader);
					if(firstcol_rel)
						firstcol = ᜀ(shared, firstcol, reader);
					if(lastrow_rel){
						if(!shared || lastrow != 0xFFFFF)
							lastrow = ᜁ(shared, lastrow, reader);
						}
					if(lastcol_rel){
						if(!shared || lastcol != 0x3FFF)
							lastcol = ᜀ(shared, lastcol, reader);
						}
					++top;
					node= this.CreateArea3d(token, externalSheet,
											 firstrow,firstrow_rel,
											 firstcol,firstcol_rel,
											 lastrow,lastrow_rel,
											 lastcol,lastcol_rel, mode);
					}break;
				case BondFunctions.Criteria.CriteriaOperator.RefErr3d:
				case BondFunctions.Criteria.CriteriaOperator.RefErr3dV:
				case BondFunctions.Criteria.CriteriaOperator.RefErr3dA: {
					++top;
					// The error node reads its sheet reference first, and the fixed payload after
					// it is skipped afterwards. That order matters because both read from the same
					// token stream.
					node= new BondFunctions.AreaErrorExpr(token, tokens.ReadRef(reader));
					tokens.Skip(4);
					}break;
				case BondFunctions.Criteria.CriteriaOperator.AreaErr3d:
				case BondFunctions.Criteria.CriteriaOperator.AreaErr3dV:
				case BondFunctions.Criteria.CriteriaOperator.AreaErr3dA: {
					++top;
					node= new BondFunctions.RefErrorSeedExpr(token, tokens.ReadRef(reader));
					tokens.Skip(8);
					}break;
				case BondFunctions.Criteria.CriteriaOperator.Exp: {
					reader.euv();
					}break;
				case BondFunctions.Criteria.CriteriaOperator.Table: {
					reader.euv();
					}break;
				case BondFunctions.Criteria.CriteriaOperator.Paren: {
					// Parentheses wrap the top node in place. This node also makes pending closing
					// spacing attach below.
					node= new BondFunctions.ParenthesesNode(stack[top]);
					}break;
				case BondFunctions.Criteria.CriteriaOperator.Attribute: {
					BondFunctions.Criteria.AttributeFlags attributes=(BondFunctions.Criteria.AttributeFlags)tokens.ReadByte();
					ushort data=tokens.ReadUInt16();
					if( (attributes & BondFunctions.Criteria.AttributeFlags.Choose )!=0) {
						// The Choose attribute is followed by a jump table of data+1 two-byte
						// entries. For example, data=3 skips 8 bytes, and nothing is pushed.
						tokens.Skip((data+1)*2);
					}else if( (attributes & BondFunctions.Criteria.AttributeFlags.Sum )!=0) {
						// A Sum attribute replaces the top operand with a single-argument sum
						// node, and top does not move.
						node= new BondFunctions.SingleSumFunction(BondFunctions.Criteria.CriteriaOperator.FuncVarV,stack[top]);
					}else if( (attributes & BondFunctions.Criteria.AttributeFlags.Space )!=0) {
						// Bit 0x04 of the data word separates closing spacing from leading
						// spacing. Each kind waits until the next node that qualifies for it.
						if( (data &0x04)==0)
							spacing= data;
						else
							closingSpacing= data;
					}
					}break;
				case BondFunctions.Criteria.CriteriaOperator.MemNoMem:
				case BondFunctions.Criteria.CriteriaOperator.MemNoMemV:
				case BondFunctions.Criteria.CriteriaOperator.MemNoMemA: {
					tokens.Skip(6);
					}break;
				case BondFunctions.Criteria.CriteriaOperator.MemFunc:
				case BondFunctions.Criteria.CriteriaOperator.MemFuncV:
				case BondFunctions.Criteria.CriteriaOperator.MemFuncA: {
					memFuncType= token;
					tokens.Skip(2);
					}break;
				case BondFunctions.Criteria.CriteriaOperator.MemAreaN:
				case BondFunctions.Criteria.CriteriaOperator.MemAreaNV:
				case BondFunctions.Criteria.CriteriaOperator.MemAreaNA: {
					tokens.Skip(2);
					}break;
				case BondFunctions.Criteria.CriteriaOperator.MemNoMemN:
				case BondFunctions.Criteria.CriteriaOperator.MemNoMemNV:
				case BondFunctions.Criteria.CriteriaOperator.MemNoMemNA: {
					tokens.Skip(2);
					}break;
				case BondFunctions.Criteria.CriteriaOperator.Func:
				case BondFunctions.Criteria.CriteriaOperator.FuncV:
				case BondFunctions.Criteria.CriteriaOperator.FuncA: {
					int index=tokens.ReadUInt16(); //Function code index.
					BondFunctions.FunctionEntry entry=this.GetFunctionEntry(reader,index);
					// Fixed-argument functions take their argument count from the table entry. An
					// entry whose minimum and maximum differ is handed to reader.euv().
					int argCount=entry.MinArgs;
					if(argCount!=entry.MaxArgs)
						reader.euv();
					// The arguments occupy the argCount topmost slots, and the call node reuses
					// the lowest of them. For example, top=4 with 2 arguments gives top=3, so
					// slots 3 and 4 are the arguments. With 0 arguments top rises by one.
					top=top-argCount+1;
					node= this.CreateFunctionNode(token,index,top,argCount, reader.eui());
					}break;
				case BondFunctions.Criteria.CriteriaOperator.FuncVar:
				case BondFunctions.Criteria.CriteriaOperator.FuncVarV:
				case BondFunctions.Criteria.CriteriaOperator.FuncVarA: {
					int argCount=tokens.ReadByte(), index=tokens.ReadUInt16();
					// For index 0xFF, the argument count byte includes one extra operand below the
					// real arguments. After the node is built, top drops one more so the node
					// overwrites that extra slot. For example, count 3 with top=5 gives arguments
					// in slots 4 and 5 and the node stored in slot 3.
					if(index==0xFF)--argCount;
					top=top-argCount+1;
					BondFunctions.FunctionEntry entry=this.GetFunctionEntry(reader,index);
					if(argCount<entry.MinArgs || argCount>entry.MaxArgs)
						reader.euv();
					node= this.CreateFunctionNodeWithDate(token,index,top
												 ,argCount
												 , mode
												 ,reader.eui());
					if(index==0xFF)--top;
				}break;
				default:
					reader.euv();
					break;
				}
				// Tokens that only skip bytes or set state leave node null. In that case nothing
				// is stored and top keeps its value.
				if(node!=null) {
					node= this.Intern(node);
					if(spacing!=0xFFFF) {
						// Leading spacing wraps the node as soon as any node is built, and it is
						// cleared after one use.
						node= this.Intern( new BondFunctions.DependencyCollector( spacing, node));
						spacing=0xFFFF;
					}
					if(closingSpacing!=0xFFFF) {
						// Closing spacing attaches only to a parenthesis or to a function call whose ᜬ()
						// is false. The check looks through any leading-spacing wrapper. Until
						// such a node appears, the value stays pending.
						BondFunctions.Expression inner=node;
						if(inner is BondFunctions.DependencyCollector) inner=inner.emm(0);
						if(inner is BondFunctions.ExpressionBase && !inner.ᜬ() || inner is BondFunctions.ParenthesesNode) {
							node= this.Intern( new BondFunctions.DependencyCollector( closingSpacing, node));
							closingSpacing=0xFFFF;
						}
					}
					// stored records the highest slot that holds a node of this parse, which the
					// catch block uses to avoid releasing stale slots.
					stack[top]=node;
					stored=top;
				}
			}while(tokens.Remaining()>0);
			// A well-formed stream leaves no bytes and exactly one node, in slot 0. Anything else
			// goes to reader.euv().
			if(tokens.Remaining()!=0 || top!=0) reader.euv();
			this.NormalizeOperands(0, 1);
			result=stack[0];
			result= this.FinishFormula(result, mode, relaxed);
			Context.fnc.ᜀ((global::EvaluationContext)null);
			return result;
		}catch{
			// On failure, every node still on the shared operand stack is released before the
			// exception propagates, and the evaluation context is cleared just as on success. A
			// slot above the last one stored holds no node of this parse.
			if(top>stored) top=stored;
			// The nodes are released from the top down, each with eas() followed by ៗ(this).
			while(top>=0){
				var item=stack[top--];
				item.eas();
				item.ៗ(this);
			}
			Context.fnc.ᜀ((global::EvaluationContext)null);
			throw;
		}
	}

	/// <summary>
	/// Wraps the finished tree at most twice, in a fixed order: first the relaxed wrapper, which
	/// applies only when both the caller's flag and the book's flag are set, then the implicit intersection
	/// unless the mode is Option2. Each wrapper is interned so that equal formulas share it.
	/// </summary>
	internal BondFunctions.Expression FinishFormula(BondFunctions.Expression expression,ItemState mode,bool relaxed) {
		if(relaxed & Book.MarkRoots)
			expression= this.Intern(new BondFunctions.ui(expression));
		if(expression.ReturnsReference() && mode!=ItemState.Option2)
			expression= this.Intern(new BondFunctions.ImplicitIntersectionNode(expression));
		return expression;
	}
	/// <summary>
	/// Returns the table entry for a function code. An index outside the table, or one whose slot
	/// is null, is reported through reader.euw with the index in the message.
	/// </summary>
	BondFunctions.FunctionEntry GetFunctionEntry(RecordWriter reader,int index) {
		BondFunctions.FunctionEntry entry = null;
		if(index>=0 && index<Functions.Length)
			entry= Functions[index];
		if( entry==null )
			reader.euw(String.Format("Unable to read unsupported function {0}",index.ToString()));
		return entry;
	}
	internal BondFunctions.Expression Intern(BondFunctions.Expression expression) 
	{
		// When interning is disabled, the same instance is returned, so equal formulas do not
		// share nodes.
		if( !this.IsInterningDisabled )
			return this.cellSubscribers.AddIfNeeded(expression);

		return expression;
	}
	/// <summary>
	/// Unlike Intern, this always goes through cellSubscribers, whatever the IsInterningDisabled
	/// flag says.
	/// </summary>
	internal BondFunctions.Expression ForceIntern(BondFunctions.Expression expression)
	{
		return this.cellSubscribers.AddIfNeeded(expression);
	}
	/// <summary>
	/// Range references are always interned in rangeSubscribers; there is no disabled check for
	/// them.
	/// </summary>
	internal BondFunctions.RefCountedReference Intern(BondFunctions.RefCountedReference expression) 
	{
		return this.rangeSubscribers.AddIfNeeded(expression);
	}
	/// <summary>
	/// Whatever PrepareComparison returns, the result is an AddExpr over the left and right
	/// operands as PrepareComparison may have rewritten them through ref.
	/// </summary>
	internal BondFunctions.Expression CreateAddition( BondFunctions.Expression left, BondFunctions.Expression right, int position )
	{
		bool firstFlag;
		bool secondFlag;
		double constant = 0.0;
		if(this.PrepareComparison(ref left, ref right,position,out firstFlag,out secondFlag,ref constant)){
			if(!firstFlag)
				return new BondFunctions.AddExpr(left,right);
			return new BondFunctions.AddExpr(left,right);
		}
		return new BondFunctions.AddExpr(left,right);
	}
	/// <summary>
	/// The node class depends on two things: whether a sheet is present and whether the token is
	/// AreaV. AreaV gets the value-node variant and every other token gets the general one, which
	/// gives four outcomes. Only the sheet-bound variants receive mode.
	/// </summary>
	internal BondFunctions.Expression CreateArea(BondFunctions.Criteria.CriteriaOperator token, Worksheet2 sheet, 
									 int firstrow,bool firstrow_rel,
									 int firstcol,bool firstcol_rel,
									 int lastrow,bool lastrow_rel,
									 int lastcol,bool lastcol_rel,ItemState mode) {
		if(sheet==null) {
			if(token!=BondFunctions.Criteria.CriteriaOperator.AreaV)
				return new BondFunctions.ArrayNode2(token,firstrow,firstrow_rel,
													 firstcol,firstcol_rel,
													 lastrow,lastrow_rel,
													 lastcol,lastcol_rel);
			else
				return new BondFunctions.AreaValueNode(firstrow,firstrow_rel,
													 firstcol,firstcol_rel,
													 lastrow,lastrow_rel,
													 lastcol,lastcol_rel);
		}
		if(token!=BondFunctions.Criteria.CriteriaOperator.AreaV)
			return new BondFunctions.SheetAreaNode(token,sheet,firstrow,firstrow_rel,
													 firstcol,firstcol_rel,
													 lastrow,lastrow_rel,
													 lastcol,lastcol_rel,mode);
		return new BondFunctions.SheetAreaValueNode(sheet,firstrow,firstrow_rel,
												 firstcol,firstcol_rel,
												 lastrow,lastrow_rel,
												 lastcol,lastcol_rel,mode);
	}
	/// <summary>
	/// Area3dV builds the value variant, and every other token builds SheetRef. Both variants
	/// receive the external reference and mode.
	/// </summary>
	internal BondFunctions.Expression CreateArea3d(BondFunctions.Criteria.CriteriaOperator token,BondFunctions.AreaReference external_reference,
									 int firstrow,bool firstrow_rel,
									 int firstcol,bool firstcol_rel,
									 int lastrow,bool lastrow_rel,
									 int lastcol,bool lastcol_rel,ItemState mode) {
		if(token!=BondFunctions.Criteria.CriteriaOperator.Area3dV)
			return new BondFunctions.SheetRef(token,external_reference,firstrow,firstrow_rel,
													 firstcol,firstcol_rel,
													 lastrow,lastrow_rel,
													 lastcol,lastcol_rel,mode);
		else
			return new BondFunctions.SheetRefValueNode(external_reference,
													 firstrow,firstrow_rel,
													 firstcol,firstcol_rel,
													 lastrow,lastrow_rel,
													 lastcol,lastcol_rel,mode);
	}
	/// <summary>
	/// As with addition, every branch returns a DivideExpr over the possibly rewritten operands,
	/// including when firstFlag is set or the constant is zero.
	/// </summary>
	internal BondFunctions.Expression CreateDivision(BondFunctions.Expression left,BondFunctions.Expression right,int position) {
		bool firstFlag;
		bool secondFlag;
		double constant=0.0;
		if(this.PrepareComparison(ref left, ref right,position,out firstFlag,out secondFlag,ref constant)){
			if(firstFlag)
				return new BondFunctions.DivideExpr(left,right);
			if(constant!=0)
				return new BondFunctions.DivideExpr(left,right);
		}
		return new BondFunctions.DivideExpr(left,right);
	}
	/// <summary>
	/// Each overload places its arguments in slots 0 and up of the shared OperandStack and builds
	/// the call from those slots. It then nulls the slots so the stack keeps no references, which
	/// would overwrite nodes of a parse still in progress.
	/// </summary>
	internal BondFunctions.Expression CreateFunctionCall(BondFunctions.Criteria.CriteriaOperator type, int index, BondFunctions.Expression arg0, global::EvaluationContext context) {
		BondFunctions.Expression[] args = OperandStack;
		args[0] = arg0;
		BondFunctions.Expression node= this.CreateFunctionNode(type, index, 0, 1, context);
		args[0] = null;
		return node;
	}
	internal BondFunctions.Expression CreateFunctionCall(BondFunctions.Criteria.CriteriaOperator type, int index, BondFunctions.Expression arg0, BondFunctions.Expression arg1, global::EvaluationContext context) {
		BondFunctions.Expression[] args = OperandStack;
		args[0] = arg0;
		args[1] = arg1;
		BondFunctions.Expression node= this.CreateFunctionNode(type, index, 0, 2, context);
		args[0] = args[1] = null;
		return node;
	}
	internal BondFunctions.Expression CreateFunctionCall(BondFunctions.Criteria.CriteriaOperator type, int index, BondFunctions.Expression arg0, BondFunctions.Expression arg1, BondFunctions.Expression arg2, ItemState mode, global::EvaluationContext context) {
		BondFunctions.Expression[] args = OperandStack;
		args[0] = arg0;
		args[1] = arg1;
		args[2] = arg2;
		// The call is built from the three stack slots and the context, so the mode argument does
		// not affect it.
		BondFunctions.Expression node= this.CreateFunctionNode(type, index, 0, 3, context);
		args[0] = args[1] = args[2] = null;
		return node;
	}
	internal BondFunctions.Expression CreateFunctionCall(BondFunctions.Criteria.CriteriaOperator type, int index, BondFunctions.Expression arg0, BondFunctions.Expression arg1, BondFunctions.Expression arg2, BondFunctions.Expression arg3, global::EvaluationContext context) {
		BondFunctions.Expression[] args = OperandStack;
		args[0] = arg0;
		args[1] = arg1;
		args[2] = arg2;
		args[3] = arg3;
		BondFunctions.Expression node= this.CreateFunctionNode(type, index, 0, 4, context);
		args[0] = args[1] = args[2] = args[3] = null;
		return node;
	}

}
