/*
 * Handles two jobs: reading and filtering defined names, and evaluating several spreadsheet
 * functions (IFERROR, SUMIFS, COUNTIFS, AVERAGEIFS and AVERAGEIF) plus the constant error node.
 * Small callback classes carry state for loops over names, so filtering, visiting and reading a
 * definedName element each need only one method. Attribute reading maps each XML attribute onto
 * the owning name's text, comment, scope and flag bits. The IFS functions share AggregateOperator:
 * it evaluates arguments into consecutive frames, checks that every range has the same shape, and
 * then passes the frame layout to AggregateCells. AggregateCells scans the matches column by
 * column and turns them into a sum, a count or an average.
 */
using System;
using System.Collections;

internal partial class BondFunctions {
	internal sealed partial class NameReference: NodeCollection<BondFunctions.NameReference, BondFunctions.NameReference.DefinedNameCollection>, SpreadsheetGear.IName, BondFunctions.INameSource, IEqualityKey<BondFunctions.NameReference> {
		internal sealed partial class DefinedNameCollection: NodeCollection<BondFunctions.NameReference, BondFunctions.NameReference.DefinedNameCollection>.NodeCollectionSlot, SpreadsheetGear.INames, System.Collections.IEnumerable, System.Collections.Generic.IComparer<BondFunctions.NameReference> {
			private sealed partial class FilterContext {
				/// <summary>
				/// Copies the name into resultBuffer, using the context's options, only when the
				/// collection reports it as local to key. Names that fail the test are ignored
				/// without any side effect.
				/// </summary>
				internal void CopyIfLocal(BondFunctions.NameReference name) {
					if (this.collection.IsLocalTo(name, key)) {
						this.collection.CopyName(key, name, this.resultBuffer, this.options);
					}
				}
			}
			
			/// <summary>
			/// Uses the same locality test as FilterContext.CopyIfLocal and reads collection and
			/// key through the shared context, so both filters pick the same names. Instead of
			/// copying a match, it appends the name itself to matches.
			/// </summary>
			private sealed class CollectFilterContext {
				public System.Collections.Generic.List<BondFunctions.NameReference> matches;
				public BondFunctions.NameReference.DefinedNameCollection.FilterContext context;
				
				internal void CollectIfLocal(BondFunctions.NameReference name) {
					if (this.context.collection.IsLocalTo(name, this.context.key)) {
						matches.Add(name);
					}
				}
			}
			
			/// <summary>
			/// Carries one visitor into a per-name callback, so each name in turn is handed to the
			/// same target through Accept.
			/// </summary>
			private sealed class ApplyContext {
				public BondFunctions.NodeVisitor target;
				
				internal void Apply(BondFunctions.NameReference name) {
					name.Accept(target);
				}
			}
			
			/// <summary>
			/// Per-element callback used while reading a block of elements. The caller reads found
			/// once the reading is done; this class only ever sets it to true.
			/// </summary>
			private sealed class DefinedNameCheck {
				public global::IAnchorValue reader;
				public bool found;
				public BondFunctions.NameReference.DefinedNameCollection owner;
				
				internal void ReadElement() {
					// Any element other than definedName is skipped, so the reader still moves
					// past it and the next callback starts on the next element.
					if (reader.GetElementName() == "definedName") {
						BondFunctions.NameReference name = this.owner.CreateName();
						// Read returns the instance to keep, which replaces the freshly created
						// one before it is registered.
						name = name.Read(reader);
						// The name is registered before its expression is inspected, so a name
						// with an unresolved reference is still added to the workbook's names.
						reader.GetWorkbook().GetNames().Register(name);
						BondFunctions.Expression expression = name.GetExpression();
						if (expression != null && expression.HasUnresolvedReference()) {
							this.found = true;
							return;
						}
					} else {
						reader.SkipElement();
					}
				}
			}
		}
		
		/// <summary>
		/// Per-attribute callback that fills in owner. Each attribute it knows is either read into
		/// the owner or passed to SkipAttribute so the reader moves past it. Attributes it does not
		/// know go to ReadUnknownAttribute.
		/// </summary>
		private sealed class DefinedNameAttributeReader {
			public global::IAnchorValue reader;
			public BondFunctions.NameReference owner;
			
			internal void ReadAttribute() {
				string attributeName = reader.GetAttributeName();
				switch (attributeName) {
				case "name":
					string text = reader.ReadString();
					// Ordinary names are stored exactly as read, and the built-in handling below
					// is bypassed.
					if (!text.StartsWith("_xlnm.")) {
						this.owner.nameText.Assign(text);
						return;
					}
					// The prefix "_xlnm." is 6 characters long, so for "_xlnm.Print_Area" (length
					// 16) this stores 10 characters starting at index 6, giving "Print_Area". The
					// stripped text is stored before FindBuiltInIndex is called.
					this.owner.nameText.AssignRange(text, 6, text.Length - 6);
					this.owner.SetBuiltInIndex(this.owner.FindBuiltInIndex());
					// The BuiltIn bit is OR-ed in, so any flags already set are kept.
					this.owner.flags = (this.owner.flags | BondFunctions.NameReference.DefinedNameFlags.BuiltIn);
					return;
				case "comment":
					this.owner.comment = reader.ReadString();
					return;
				case "customMenu":
					reader.SkipAttribute();
					return;
				case "description":
					reader.SkipAttribute();
					return;
				case "help":
					reader.SkipAttribute();
					return;
				case "statusBar":
					reader.SkipAttribute();
					return;
				case "localSheetId":
					// The integer is used as a sheet index in the owner's workbook, and the name
					// is then marked as local in scope.
					this.owner.localSheet = this.owner.GetWorkbook().GetSheet(reader.ReadInt());
					this.owner.SetLocalScope(true);
					return;
				case "hidden":
					if (!reader.ReadBoolean()) {
						break;
					}
					this.owner.flags = (this.owner.flags & ~BondFunctions.NameReference.DefinedNameFlags.Hidden);
					return;
				case "function":
					reader.SkipAttribute();
					return;
				case "vbProcedure":
					reader.SkipAttribute();
					return;
				case "xlm":
					reader.SkipAttribute();
					return;
				case "functionGroupId":
					reader.SkipAttribute();
					return;
				case "shortcutKey":
					reader.SkipAttribute();
					return;
				case "publishToServer":
					// A false value leaves the switch without touching flags. These boolean
					// attributes can only add their bit, never remove it.
					if (!reader.ReadBoolean()) {
						break;
					}
					this.owner.flags = (this.owner.flags | BondFunctions.NameReference.DefinedNameFlags.PublishToServer);
					return;
				case "workbookParameter":
					if (!reader.ReadBoolean()) {
						break;
					}
					this.owner.flags = (this.owner.flags | BondFunctions.NameReference.DefinedNameFlags.WorkbookParameter);
					return;
				default:
					reader.ReadUnknownAttribute();
					break;
				}
			}
		}
		
		/// <summary>
		/// Byte-sized bit set that is combined with | and cleared with &amp; ~. HiddenAlias has the
		/// same value as Hidden (4), so either member refers to the same bit.
		/// </summary>
		private enum DefinedNameFlags: byte {
			BuiltIn = 1,
			Flag2 = 2,
			Hidden = 4,
			Flag8 = 8,
			PublishToServer = 16,
			WorkbookParameter = 32,
			Flag64 = 64,
			Flag128 = 128,
			HiddenAlias = 4
		}
	}
	
	/// <summary>
	/// Returns its first argument unless evaluating that argument raises an error, in which case it
	/// returns its second argument. The class provides separate paths for direct evaluation,
	/// pre-filled frames, array preparation and step-by-step evaluation on the engine's stacks.
	/// </summary>
	internal class IfErrorFunction: BondFunctions.ArgumentEvaluator {
		/// <summary>
		/// Created on the first RecordNode call and reused after that, so each instance pushes the
		/// same helper node every time.
		/// </summary>
		private BondFunctions.IfErrorFunction.RangeOperatorReference reference;
		
		internal IfErrorFunction(CalculationEngine engine, BondFunctions.Criteria.CriteriaOperator functionId, BondFunctions.Expression[] arguments, BondFunctions.Expression owner): base(engine, functionId, BondFunctions.FunctionFlags.Deferred, arguments, owner) {
		}
		
		/// <summary>
		/// Needs exactly two arguments. Arguments with a boolean result are prepared with
		/// PrepareOperand instead of Evaluate. Resolve turns the result into a value and is where
		/// the error shows up. If there is an error, it is cleared and the second argument is
		/// written over the same result. If there is none, the first argument's value is left in
		/// place.
		/// </summary>
		internal override void Evaluate(ref CalculationEngine.EvalState state, BondFunctions.Operand result) {
			if (this.CheckCountExact(ref state, 2)) {
				if (this.argumentNodes[0].IsBooleanResult()) {
					this.argumentNodes[0].PrepareOperand(ref state, result);
				} else {
					this.argumentNodes[0].Evaluate(ref state, result);
				}
				result.Resolve(ref state);
				if (state.HasError()) {
					state.ClearError();
					if (this.argumentNodes[1].IsBooleanResult()) {
						this.argumentNodes[1].PrepareOperand(ref state, result);
					} else {
						this.argumentNodes[1].Evaluate(ref state, result);
					}
					result.Resolve(ref state);
					return;
				}
			} else {
				result.SetErrorValue(ref state, state.GetError());
			}
		}
		
		/// <summary>
		/// The arguments have already been evaluated into adjacent frames: the first at frameIndex
		/// and the fallback at frameIndex + 1. A missing first value is treated like an error and
		/// also selects the fallback.
		/// </summary>
		internal override void EvaluateAt(ref CalculationEngine.EvalState state, int frameIndex, BondFunctions.NumericResult result) {
			if (this.CheckCountExact(ref state, 2)) {
				state.ClearError();
				BondFunctions.Operand value = state.GetFrames()[frameIndex];
				value.Resolve(ref state);
				if (!state.HasError() && !value.IsMissing()) {
					// When the frame and the result are the same object, the value is already in
					// place and no copy is made.
					if (!object.ReferenceEquals(value, result)) {
						value.CopyTo(ref state, result);
						return;
					}
				} else {
					state.ClearError();
					BondFunctions.Operand[] frames = state.GetFrames();
					int fallbackIndex = frameIndex + 1;
					BondFunctions.Operand fallback = frames[fallbackIndex];
					fallback.CopyTo(ref state, result);
				}
			}
		}
		
		/// <summary>
		/// When the first argument does not yield an array, an error simply causes the second
		/// argument to be prepared into the same result. In the array case, the fallback is
		/// prepared and expanded in a newly pushed frame. ApplyArrayArguments then receives the
		/// frame index recorded before the push, and the pushed frame is popped afterwards.
		/// </summary>
		internal override void PrepareOperand(ref CalculationEngine.EvalState state, BondFunctions.Operand result) {
			if (this.CheckCountExact(ref state, 2)) {
				state.ClearError();
				this.argumentNodes[0].PrepareOperand(ref state, result);
				if (!this.IsArrayOperand(ref state, this.argumentNodes[0], result)) {
					if (state.HasError()) {
						state.ClearError();
						this.argumentNodes[1].PrepareOperand(ref state, result);
					}
				} else {
					int frameIndex = state.GetFrameIndex();
					state.PushFrame();
					BondFunctions.Operand fallback = state.GetCurrentFrame();
					this.argumentNodes[1].PrepareOperand(ref state, fallback);
					this.ExpandArrayOperand(ref state, this.argumentNodes[1], fallback);
					state.ClearError();
					this.ApplyArrayArguments(ref state, frameIndex);
					state.PopFrame();
				}
			} else {
				result.SetErrorValue(ref state, state.GetError());
			}
		}
		
		/// <summary>
		/// Called repeatedly during step-by-step evaluation, and acts only once the frames it needs
		/// are ready. For a scalar first argument, an error leads to the frame being dropped and
		/// the second argument being pushed as the next node to evaluate.
		/// </summary>
		internal override void ApplyOperatorResult(ref CalculationEngine.EvalState state) {
			BondFunctions.Operand top = state.GetCurrentFrame();
			if (!this.IsArrayOperand(ref state, this.GetArgument(0), top)) {
				if (this.IsOperandBoolean(ref state, top)) {
					state.PopOperand();
					state.PopOperand();
					if (state.HasError()) {
						state.ClearError();
						state.PopFrame();
						state.PushNode(this.GetArgument(1));
					}
				}
			} else if (top.IsReady(ref state)) {
				BondFunctions.Expression fallback = this.GetArgument(1);
				// RangeOperatorReference pushes the engine's FalseNode just before this function.
				// Finding it two slots below the top therefore means the fallback has not been
				// scheduled yet. The marker is swapped to TrueNode so that the next call takes the
				// else branch.
				if (object.ReferenceEquals(state.GetOperandStack()[state.GetOperandCount() - 2], state.Engine.FalseNode)) {
					state.GetOperandStack()[state.GetOperandCount() - 2] = state.Engine.TrueNode;
					fallback.RecordNode(ref state);
				} else {
					BondFunctions.Operand fallbackValue = state.GetCurrentFrame();
					if (fallbackValue.IsReady(ref state)) {
						this.ExpandArrayOperand(ref state, fallback, fallbackValue);
						state.PopOperand();
						state.PopOperand();
						state.ClearError();
						// By this point the fallback occupies the current frame, so the array
						// arguments are applied starting one frame below it.
						this.ApplyArrayArguments(ref state, state.GetFrameIndex() - 1);
						state.PopFrame();
					}
				}
			}
		}
		
		/// <summary>
		/// Instead of recording itself, this pushes the cached helper node. That helper then
		/// schedules this function and its first argument.
		/// </summary>
		internal override void RecordNode(ref CalculationEngine.EvalState state) {
			if (this.reference == null) {
				this.reference = new BondFunctions.IfErrorFunction.RangeOperatorReference(this);
			}
			state.PushNode(this.reference);
		}
		
		/// <summary>
		/// Helper node built on ErrorToken with no error value. Its ApplyOperatorResult pops an
		/// operand. If there is an error, it materializes a new frame. Otherwise it pushes
		/// FalseNode, then the owning IFERROR node, then records the first argument, so the owner
		/// runs after that argument.
		/// </summary>
		private class RangeOperatorReference: BondFunctions.ErrorToken {
			private readonly BondFunctions.IfErrorFunction owner;
			
			internal RangeOperatorReference(BondFunctions.IfErrorFunction owner): base(SpreadsheetGear.ValueError.None) {
				this.owner = owner;
			}
			
			internal override void ApplyOperatorResult(ref CalculationEngine.EvalState state) {
				state.PopOperand();
				if (state.HasError()) {
					state.PushFrame();
					state.GetCurrentFrame().Materialize(ref state);
				} else {
					state.PushNode(state.Engine.FalseNode);
					state.PushNode(this.owner);
					this.owner.GetArgument(0).RecordNode(ref state);
				}
			}
		}
	}
	
	/// <summary>
	/// Constant node that holds one error value, and every evaluation path reports that error.
	/// KeyEquals compares by reference while GetHashCode depends only on the kind and the error, so
	/// two separate tokens for the same error share a hash but are not equal keys.
	/// </summary>
	internal class ErrorToken: BondFunctions.Expression {
		private readonly SpreadsheetGear.ValueError error;
		
		internal override bool KeyEquals(BondFunctions.Expression other) {
			return object.ReferenceEquals(this, other);
		}
		
		public override int GetHashCode() {
			return HashUtil.CombineThree(this.GetBaseHashCode(), (int)this.GetNodeKind(), (int)this.error);
		}
		
		internal ErrorToken(SpreadsheetGear.ValueError error): base(BondFunctions.Criteria.CriteriaOperator.Error, BondFunctions.FunctionFlags.ConstantValue, 0) {
			this.error = error;
		}
		
		internal override void Evaluate(ref CalculationEngine.EvalState state, BondFunctions.Operand result) {
			result.SetErrorValue(ref state, this.error);
		}
		
		internal override void PrepareOperand(ref CalculationEngine.EvalState state, BondFunctions.Operand result) {
			result.SetErrorValue(ref state, this.error);
		}
		
		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink) {
			sink.SetError(state.Book, this.error);
		}
		
		/// <summary>
		/// 0.0 is only a placeholder for the numeric result; callers have to check the error set on
		/// state.
		/// </summary>
		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state) {
			state.SetError(this.error);
			return 0.0;
		}
		
		internal override void ApplyRangeResult(ref CalculationEngine.EvalState state) {
			state.SetError(this.error);
		}
		
		/// <summary>
		/// The error is set and the text buffer is emptied, so a reference result carries no text.
		/// </summary>
		internal override void ApplyReferenceResult(ref CalculationEngine.EvalState state, ref CharBuffer buffer) {
			state.SetError(this.error);
			buffer.SetLength(0);
		}
		
		/// <summary>
		/// A visitor that is not rewriting gets this same instance back. A rewriting visitor gets a
		/// new error node made by its own factory.
		/// </summary>
		internal override BondFunctions.Expression Visit(BondFunctions.NodeVisitor visitor) {
			if (!visitor.IsRewriting()) {
				return this;
			}
			return visitor.RewriteNode(visitor.GetFactory().CreateErrorNode(this.error));
		}
		
		internal override void Attach(CalculationEngine engine) {
			this.SetFlags(engine, BondFunctions.FunctionFlags.ConstantValue);
		}
		
		/// <summary>
		/// Writes the formula text as the parent's prefix, then the error's name from the formula
		/// context, then the parent's suffix.
		/// </summary>
		internal override void Compare(ref CalculationEngine.EvalState state, BondFunctions.Expression parent, ref CharBuffer buffer) {
			BondFunctions.Expression.AppendPrefix(parent, ref buffer);
			buffer.Append(state.GetFormulaContext().GetErrorName(this.error));
			BondFunctions.Expression.AppendSuffix(parent, ref buffer);
		}
		
		/// <summary>
		/// The binary form is the node-kind token followed by one byte holding the error code.
		/// </summary>
		internal override void WriteBinary(ref CalculationEngine.EvalState state) {
			state.PreviousToken.WriteTokenKind(this.GetNodeKind());
			state.PreviousToken.WriteByte(BondFunctions.ArrayResult.ErrorCode(this.error));
		}
	}
	
	/// <summary>
	/// SUMIFS takes a sum range followed by pairs of criteria range and criterion, 3 to 255
	/// arguments in all. All of the work is done by the shared AggregateOperator with the Sum kind.
	/// </summary>
	internal class SumIfsFunction: BondFunctions.AggregateOperator {
		internal SumIfsFunction(CalculationEngine engine, BondFunctions.Criteria.CriteriaOperator functionId, BondFunctions.Expression[] arguments, BondFunctions.Expression owner): base(engine, functionId, arguments, owner) {
		}
		
		internal override void Evaluate(ref CalculationEngine.EvalState state, BondFunctions.Operand result) {
			if (this.CheckCountRange(ref state, 3, 255)) {
				base.AggregateArguments(ref state, result, BondFunctions.AggregateOperator.AggregateKind.Sum);
			} else {
				result.SetErrorValue(ref state, state.GetError());
			}
		}
		
		internal override void EvaluateAt(ref CalculationEngine.EvalState state, int frameIndex, BondFunctions.NumericResult result) {
			if (this.CheckCountRange(ref state, 3, 255)) {
				base.AggregateRanges(ref state, frameIndex, result, BondFunctions.AggregateOperator.AggregateKind.Sum);
			}
		}
		
		/// <summary>
		/// Evaluates into a temporary frame, then stores the value in the sink according to its
		/// operand kind. The Invalid kind is stored as a boolean, and any kind not listed becomes
		/// #VALUE!. The frame is popped at the end.
		/// </summary>
		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink) {
			state.PushFrame();
			BondFunctions.Operand value = state.GetCurrentFrame();
			this.Evaluate(ref state, value);
			switch (value.GetKind()) {
			case BondFunctions.OperandKind.Number2:
				sink.StoreNumber(ref state, value.GetNumber());
				break;
			case BondFunctions.OperandKind.Text2:
				state.StoreValue(ref sink, ref value.text);
				break;
			case BondFunctions.OperandKind.Invalid:
				state.StoreValue(ref sink, value.GetBoolean());
				break;
			case BondFunctions.OperandKind.Error2:
				state.StoreValue(ref sink, value.GetErrorValue());
				break;
			default:
				state.StoreValue(ref sink, SpreadsheetGear.ValueError.Value);
				break;
			}
			state.PopFrame();
		}
		
		internal override void PrepareOperand(ref CalculationEngine.EvalState state, BondFunctions.Operand result) {
			if (this.CheckCountRange(ref state, 3, 255)) {
				base.AggregateLazy(ref state, result, BondFunctions.AggregateOperator.AggregateKind.Sum);
			} else {
				result.SetErrorValue(ref state, state.GetError());
			}
		}
		
		/// <summary>
		/// Criteria sit at the even indices after 0. For SUMIFS(sum, r1, c1, r2, c2) this returns
		/// true for 2 and 4 only.
		/// </summary>
		internal override bool IsArgumentLazy(int argumentIndex) {
			return (argumentIndex & 1) == 0 && argumentIndex != 0;
		}
	}
	
	/// <summary>
	/// Shared engine for the *IFS functions. The value range (absent for Count) and each pair of
	/// criteria range and criterion are laid out in consecutive frames, every range must have the
	/// same rows × columns, and AggregateCells then reads that layout.
	/// </summary>
	internal class AggregateOperator: BondFunctions.ArgumentEvaluator {
		internal AggregateOperator(CalculationEngine engine, BondFunctions.Criteria.CriteriaOperator functionId, BondFunctions.Expression[] arguments, BondFunctions.Expression owner): base(engine, functionId, BondFunctions.FunctionFlags.ᜈ | BondFunctions.FunctionFlags.Deferred, arguments, owner) {
		}
		
		/// <summary>
		/// Pushes one frame per argument in argument order, so frame frameIndex + 1 + k holds
		/// argument k, which is the layout AggregateCells expects. The finally block copies any
		/// error into result and pops every frame pushed since entry, early returns included.
		/// </summary>
		internal void AggregateArguments(ref CalculationEngine.EvalState state, BondFunctions.Operand result, BondFunctions.AggregateOperator.AggregateKind kind, bool lazy) {
			int frameIndex = state.GetFrameIndex();
			try {
				int rowCount = -1;
				int columnCount = -1;
				BondFunctions.Operand valueRange = null;
				bool expanded = false;
				int argumentIndex = 0;
				// The Count kind has no value range, so criteria pairs start at argument 0. Every
				// other kind reserves argument 0 for the range being summed.
				if (kind != BondFunctions.AggregateOperator.AggregateKind.Count) {
					argumentIndex = 1;
					state.PushFrame();
					valueRange = state.GetCurrentFrame();
					this.argumentNodes[0].Evaluate(ref state, valueRange);
					valueRange.ResolveRange(ref state);
					valueRange.ownsValue = false;
					if (state.HasError()) {
						return;
					}
					// Shape of an inclusive range: rows 2..11 give rowCount 10, and columns 3..3
					// give columnCount 1.
					rowCount = valueRange.lastRow - valueRange.firstRow + 1;
					columnCount = valueRange.lastColumn - valueRange.firstColumn + 1;
				}
				while (argumentIndex < this.ArgumentCount()) {
					// A pair that starts at the last argument has no criterion. For example,
					// SUMIFS with four arguments processes indices 1 and 2, reaches index 3 as the
					// last one, and returns #VALUE!.
					if (argumentIndex == this.ArgumentCount() - 1) {
						state.SetError(SpreadsheetGear.ValueError.Value);
						break;
					}
					state.PushFrame();
					BondFunctions.Operand criteriaRange = state.GetCurrentFrame();
					this.argumentNodes[argumentIndex].Evaluate(ref state, criteriaRange);
					criteriaRange.ResolveRange(ref state);
					criteriaRange.ownsValue = false;
					if (state.HasError()) {
						break;
					}
					// The first range seen fixes the shape. Any later range must match it exactly,
					// so a 10×1 range against a 9×1 range gives #VALUE!.
					if (rowCount == -1) {
						rowCount = criteriaRange.lastRow - criteriaRange.firstRow + 1;
						columnCount = criteriaRange.lastColumn - criteriaRange.firstColumn + 1;
					} else if (rowCount != criteriaRange.lastRow - criteriaRange.firstRow + 1 || columnCount != criteriaRange.lastColumn - criteriaRange.firstColumn + 1) {
						state.SetError(SpreadsheetGear.ValueError.Value);
						break;
					}
					state.PushFrame();
					BondFunctions.Operand criteria = state.GetCurrentFrame();
					BondFunctions.Expression criteriaNode = this.argumentNodes[argumentIndex + 1];
					// The snapshot of the error count tells whether evaluating this criterion
					// raised a new #N/A, which stops the whole aggregation. Any other error is
					// stored in the criterion operand as its value and then cleared, so
					// aggregation goes on.
					int errorCount = state.GetErrorCount();
					// In lazy mode the criterion is prepared instead of evaluated. If it expands
					// to an array, the final step switches to element-by-element array
					// application.
					if (lazy) {
						criteriaNode.PrepareOperand(ref state, criteria);
						if (this.ExpandArrayOperand(ref state, this.argumentNodes[argumentIndex + 1], criteria)) {
							expanded = true;
						}
					} else {
						criteriaNode.Evaluate(ref state, criteria);
						criteria.Resolve(ref state);
					}
					if (state.HasError()) {
						if (state.GetError() == SpreadsheetGear.ValueError.NA && errorCount != state.GetErrorCount()) {
							break;
						}
						criteria.SetError(state.GetError());
						state.ClearError();
					}
					argumentIndex += 2;
				}
				if (state.HasNoError()) {
					// For array criteria, the array arguments are applied from the first pushed
					// frame and the result is copied out of that frame, without calling
					// AggregateCells.
					if (expanded) {
						this.ApplyArrayArguments(ref state, frameIndex + 1);
						result.CopyFrom(ref state, state.GetFrames()[frameIndex + 1], false);
						return;
					}
					this.AggregateCells(ref state, frameIndex + 1, result, kind, rowCount, columnCount);
				}
			} finally {
				if (state.HasError()) {
					result.SetError(state.GetError());
				}
				state.PopFrames(state.GetFrameIndex() - frameIndex);
			}
		}
		
		internal void AggregateArguments(ref CalculationEngine.EvalState state, BondFunctions.Operand result, BondFunctions.AggregateOperator.AggregateKind kind) {
			this.AggregateArguments(ref state, result, kind, false);
		}
		
		/// <summary>
		/// Runs the same checks as AggregateArguments, but reads operands that are already in
		/// frames starting at frameIndex and neither pushes nor pops any frames. position walks
		/// forward one frame per argument, so AggregateCells receives the same layout starting at
		/// frameIndex.
		/// </summary>
		internal void AggregateRanges(ref CalculationEngine.EvalState state, int frameIndex, BondFunctions.NumericResult result, BondFunctions.AggregateOperator.AggregateKind kind) {
			BondFunctions.Operand valueRange = state.GetFrames()[frameIndex];
			int rowCount = -1;
			int columnCount = -1;
			int position = frameIndex;
			if (kind != BondFunctions.AggregateOperator.AggregateKind.Count) {
				valueRange.ResolveRange(ref state);
				if (state.HasError()) {
					result.SetError(state.GetError());
					return;
				}
				rowCount = valueRange.lastRow - valueRange.firstRow + 1;
				columnCount = valueRange.lastColumn - valueRange.firstColumn + 1;
				position++;
			}
			int argumentIndex = (kind == BondFunctions.AggregateOperator.AggregateKind.Count) ? 0 : 1;
			while (argumentIndex < this.ArgumentCount()) {
				if (argumentIndex == this.ArgumentCount() - 1) {
					state.SetError(SpreadsheetGear.ValueError.Value);
					break;
				}
				int current = position;
				position = current + 1;
				BondFunctions.Operand criteriaRange = state.GetFrames()[current];
				criteriaRange.ResolveRange(ref state);
				if (state.HasError()) {
					break;
				}
				if (rowCount == -1) {
					rowCount = criteriaRange.lastRow - criteriaRange.firstRow + 1;
					columnCount = criteriaRange.lastColumn - criteriaRange.firstColumn + 1;
				} else if (rowCount != criteriaRange.lastRow - criteriaRange.firstRow + 1 || columnCount != criteriaRange.lastColumn - criteriaRange.firstColumn + 1) {
					state.SetError(SpreadsheetGear.ValueError.Value);
					break;
				}
				current = position;
				position = current + 1;
				BondFunctions.Operand criteria = state.GetFrames()[current];
				int errorCount = state.GetErrorCount();
				criteria.Resolve(ref state);
				if (state.HasError()) {
					if (state.GetError() == SpreadsheetGear.ValueError.NA && errorCount != state.GetErrorCount()) {
						break;
					}
					// Errors other than a newly raised #N/A are cleared here and the next pair is
					// processed.
					state.ClearError();
				}
				argumentIndex += 2;
			}
			if (state.HasNoError()) {
				this.AggregateCells(ref state, frameIndex, result, kind, rowCount, columnCount);
			}
			if (state.HasError()) {
				result.SetError(state.GetError());
			}
		}
		
		internal void AggregateLazy(ref CalculationEngine.EvalState state, BondFunctions.Operand result, BondFunctions.AggregateOperator.AggregateKind kind) {
			this.AggregateArguments(ref state, result, kind, true);
		}
		
		/// <summary>
		/// The cursor carries the current criterion matcher, per-row/column segment totals, the
		/// column being scanned and a running position count. limit begins at the value range's
		/// width minus its empty columns (never below 0). Each criterion without blanks can shrink
		/// limit to its own used width, and once the width reaches 0 the scan stops.
		/// </summary>
		private void AggregateCells(ref CalculationEngine.EvalState state, int frameIndex, BondFunctions.NumericResult result, BondFunctions.AggregateOperator.AggregateKind kind, int rowCount, int columnCount) {
			CalculationEngine.RangeCursor cursor;
			cursor = default(CalculationEngine.RangeCursor);
			BondFunctions.Operand valueRange = null;
			int start = 0;
			int totalColumns = columnCount;
			int limit = columnCount;
			columnCount = 0;
			if (kind != BondFunctions.AggregateOperator.AggregateKind.Count) {
				start = 1;
				valueRange = state.GetFrames()[frameIndex];
				limit = (columnCount = System.Math.Max(totalColumns - valueRange.GetEmptyColumnCount(), 0));
			}
			
			for (int i = start; i < this.ArgumentCount(); i += 2) {
				BondFunctions.Operand criteriaRange = state.GetFrames()[frameIndex + i];
				BondFunctions.Operand criteria = state.GetFrames()[frameIndex + i + 1];
				cursor.range.Initialize(ref state, criteria, false, CodeMap.EvalOptions.MatchCriteria);
				int usedColumns = System.Math.Min(System.Math.Max(totalColumns - criteriaRange.GetEmptyColumnCount(), 0), limit);
				// This shrinks only when the criterion does not include blanks. For example,
				// totalColumns 5 with 3 empty columns gives usedColumns 2, so limit and
				// columnCount become 2.
				if (usedColumns < limit && !cursor.range.includesBlanks) {
					columnCount = (limit = usedColumns);
					if (columnCount == 0) {
						cursor.segments.Reset(rowCount, columnCount);
						break;
					}
				}
				if (usedColumns > columnCount) {
					columnCount = System.Math.Min(usedColumns, limit);
				}
				cursor.segments.Reset(rowCount, columnCount);
				// EvalDepth and RecursionLevel are set to this range's first and last row before
				// its columns are scanned.
				state.EvalDepth = criteriaRange.firstRow;
				state.RecursionLevel = criteriaRange.lastRow;
				int visitedColumns = System.Math.Min(usedColumns, columnCount);
				cursor.index = 0;
				while (cursor.index < visitedColumns) {
					// Only the first visitedColumns columns of each criteria range are scanned,
					// one column per cursor.index.
					criteriaRange.GetSheet().GetColumn(criteriaRange.firstColumn + cursor.index).CountMatches(ref state, ref cursor);
					cursor.index++;
				}
			}
			if (kind == BondFunctions.AggregateOperator.AggregateKind.Count) {
				// Computed in double so large ranges do not overflow. With rowCount 10,
				// columnCount 2, limit 3 and segment total 5, the result is 10·2 − 5 + 10·(3 − 2)
				// = 25.
				result.SetNumber((double)rowCount * (double)columnCount - cursor.segments.GetTotal() + (double)rowCount * (double)(limit - columnCount));
				return;
			}
			// The caller's range accumulator is saved, reset for this sum, and restored
			// afterwards, so its contents are unchanged once this returns.
			CalculationEngine.EvalState.RangeAccumulator savedRangeState = state.RangeState;
			state.RangeState.Reset();
			state.EvalDepth = valueRange.firstRow;
			state.RecursionLevel = valueRange.lastRow;
			cursor.index = 0;
			while (cursor.index < columnCount) {
				valueRange.GetSheet().GetColumn(valueRange.firstColumn + cursor.index).SumMatches(ref state, ref cursor);
				cursor.index++;
			}
			double total = state.RangeState.GetSum(ref state);
			state.RangeState = savedRangeState;
			if (kind == BondFunctions.AggregateOperator.AggregateKind.Sum) {
				result.SetNumber(total);
				return;
			}
			// For Average, the total is divided by cursor.position. Zero gives #DIV/0!, while
			// total 30 and position 4 give 7.5.
			if (cursor.position == 0.0) {
				state.SetError(SpreadsheetGear.ValueError.Div0);
				result.SetError(state.GetError());
				return;
			}
			result.SetNumber(total / cursor.position);
		}
		
		internal enum AggregateKind: ushort {
			None,
			Sum,
			Count,
			Average
		}
	}
	
	/// <summary>
	/// COUNTIFS takes only pairs of criteria range and criterion, 2 to 255 arguments, and uses the
	/// Count kind, which has no value range.
	/// </summary>
	internal class CountIfsFunction: BondFunctions.AggregateOperator {
		internal CountIfsFunction(CalculationEngine engine, BondFunctions.Criteria.CriteriaOperator functionId, BondFunctions.Expression[] arguments, BondFunctions.Expression owner): base(engine, functionId, arguments, owner) {
		}
		
		internal override void Evaluate(ref CalculationEngine.EvalState state, BondFunctions.Operand result) {
			if (this.CheckCountRange(ref state, 2, 255)) {
				base.AggregateArguments(ref state, result, BondFunctions.AggregateOperator.AggregateKind.Count);
			} else {
				result.SetErrorValue(ref state, state.GetError());
			}
		}
		
		/// <summary>
		/// Reads the pre-filled frames starting at frameIndex, beginning with the first criteria
		/// range, since the Count kind has no value range.
		/// </summary>
		internal override void EvaluateAt(ref CalculationEngine.EvalState state, int frameIndex, BondFunctions.NumericResult result) {
			if (this.CheckCountRange(ref state, 2, 255)) {
				base.AggregateRanges(ref state, frameIndex, result, BondFunctions.AggregateOperator.AggregateKind.Count);
			}
		}
		
		/// <summary>
		/// Same mapping from operand kind to sink as in SumIfsFunction. Invalid is stored as a
		/// boolean and any kind not listed becomes #VALUE!.
		/// </summary>
		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink) {
			state.PushFrame();
			BondFunctions.Operand value = state.GetCurrentFrame();
			this.Evaluate(ref state, value);
			switch (value.GetKind()) {
			case BondFunctions.OperandKind.Number2:
				sink.StoreNumber(ref state, value.GetNumber());
				break;
			case BondFunctions.OperandKind.Text2:
				state.StoreValue(ref sink, ref value.text);
				break;
			case BondFunctions.OperandKind.Invalid:
				state.StoreValue(ref sink, value.GetBoolean());
				break;
			case BondFunctions.OperandKind.Error2:
				state.StoreValue(ref sink, value.GetErrorValue());
				break;
			default:
				state.StoreValue(ref sink, SpreadsheetGear.ValueError.Value);
				break;
			}
			state.PopFrame();
		}
		
		internal override void PrepareOperand(ref CalculationEngine.EvalState state, BondFunctions.Operand result) {
			if (this.CheckCountRange(ref state, 2, 255)) {
				base.AggregateLazy(ref state, result, BondFunctions.AggregateOperator.AggregateKind.Count);
			} else {
				result.SetErrorValue(ref state, state.GetError());
			}
		}
		
		/// <summary>
		/// Criteria sit at the odd indices. For COUNTIFS(r1, c1, r2, c2) this returns true for 1
		/// and 3.
		/// </summary>
		internal override bool IsArgumentLazy(int argumentIndex) {
			return (argumentIndex & 1) == 1;
		}
	}
	
	/// <summary>
	/// AVERAGEIFS uses the same argument layout and count limits as SUMIFS, with the Average kind,
	/// so an empty set of matches gives #DIV/0!.
	/// </summary>
	internal class AverageIfsFunction: BondFunctions.AggregateOperator {
		internal AverageIfsFunction(CalculationEngine engine, BondFunctions.Criteria.CriteriaOperator functionId, BondFunctions.Expression[] arguments, BondFunctions.Expression owner): base(engine, functionId, arguments, owner) {
		}
		
		internal override void Evaluate(ref CalculationEngine.EvalState state, BondFunctions.Operand result) {
			if (this.CheckCountRange(ref state, 3, 255)) {
				base.AggregateArguments(ref state, result, BondFunctions.AggregateOperator.AggregateKind.Average);
			} else {
				result.SetErrorValue(ref state, state.GetError());
			}
		}
		
		/// <summary>
		/// Reads the value range and criteria pairs from the frames already filled at frameIndex,
		/// then averages them through AggregateRanges.
		/// </summary>
		internal override void EvaluateAt(ref CalculationEngine.EvalState state, int frameIndex, BondFunctions.NumericResult result) {
			if (this.CheckCountRange(ref state, 3, 255)) {
				base.AggregateRanges(ref state, frameIndex, result, BondFunctions.AggregateOperator.AggregateKind.Average);
			}
		}
		
		/// <summary>
		/// Same mapping from operand kind to sink as the other *IFS functions, and the temporary
		/// frame is popped afterwards.
		/// </summary>
		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink) {
			state.PushFrame();
			BondFunctions.Operand value = state.GetCurrentFrame();
			this.Evaluate(ref state, value);
			switch (value.GetKind()) {
			case BondFunctions.OperandKind.Number2:
				sink.StoreNumber(ref state, value.GetNumber());
				break;
			case BondFunctions.OperandKind.Text2:
				state.StoreValue(ref sink, ref value.text);
				break;
			case BondFunctions.OperandKind.Invalid:
				state.StoreValue(ref sink, value.GetBoolean());
				break;
			case BondFunctions.OperandKind.Error2:
				state.StoreValue(ref sink, value.GetErrorValue());
				break;
			default:
				state.StoreValue(ref sink, SpreadsheetGear.ValueError.Value);
				break;
			}
			state.PopFrame();
		}
		
		internal override void PrepareOperand(ref CalculationEngine.EvalState state, BondFunctions.Operand result) {
			if (this.CheckCountRange(ref state, 3, 255)) {
				base.AggregateLazy(ref state, result, BondFunctions.AggregateOperator.AggregateKind.Average);
			} else {
				result.SetErrorValue(ref state, state.GetError());
			}
		}
		
		/// <summary>
		/// Same rule as SUMIFS: criteria at the even indices after 0.
		/// </summary>
		internal override bool IsArgumentLazy(int argumentIndex) {
			return (argumentIndex & 1) == 0 && argumentIndex != 0;
		}
	}
	
	internal sealed partial class AverageIfFunction: BondFunctions.ArgumentEvaluator {
		/// <summary>
		/// Takes a range, a criterion and an optional third range, so 2 or 3 arguments. Unlike the
		/// *IFS functions it does not use AggregateOperator.
		/// </summary>
		internal AverageIfFunction(CalculationEngine engine, BondFunctions.Criteria.CriteriaOperator functionId, BondFunctions.Expression[] arguments, BondFunctions.Expression owner): base(engine, functionId, BondFunctions.FunctionFlags.ᜈ | BondFunctions.FunctionFlags.Deferred, arguments, owner) {
		}
		
		/// <summary>
		/// The first argument is evaluated straight into result, which also serves as the
		/// destination of AccumulateRange. One frame is pushed for the criterion and one for the
		/// optional third range, which is why ArgumentCount() − 1 frames are popped. An error in
		/// the criterion is stored as its value rather than stopping the evaluation.
		/// </summary>
		internal override void Evaluate(ref CalculationEngine.EvalState state, BondFunctions.Operand result) {
			if (this.CheckCountRange(ref state, 2, 3)) {
				this.argumentNodes[0].Evaluate(ref state, result);
				result.ResolveRange(ref state);
				if (state.HasNoError()) {
					state.PushFrame();
					BondFunctions.Operand criteria = state.GetCurrentFrame();
					this.argumentNodes[1].Evaluate(ref state, criteria);
					criteria.Resolve(ref state);
					if (state.HasError()) {
						criteria.SetError(state.GetError());
						state.ClearError();
					}
					BondFunctions.Operand averageRange = null;
					if (this.ArgumentCount() == 3) {
						state.PushFrame();
						averageRange = state.GetCurrentFrame();
						this.argumentNodes[2].Evaluate(ref state, averageRange);
						averageRange.ResolveRange(ref state);
					}
					if (state.HasNoError()) {
						this.AccumulateRange(ref state, result, criteria, averageRange, result);
					}
					state.PopFrames(this.ArgumentCount() - 1);
					return;
				}
			} else {
				result.SetErrorValue(ref state, state.GetError());
			}
		}
		
		/// <summary>
		/// The frames at frameIndex hold the range, the criterion and, with three arguments, the
		/// third range. Errors from the criterion are cleared and do not stop the evaluation.
		/// </summary>
		internal override void EvaluateAt(ref CalculationEngine.EvalState state, int frameIndex, BondFunctions.NumericResult result) {
			if (this.CheckCountRange(ref state, 2, 3)) {
				BondFunctions.Operand range = state.GetFrames()[frameIndex];
				BondFunctions.Operand criteria = state.GetFrames()[frameIndex + 1];
				range.ResolveRange(ref state);
				if (state.HasNoError()) {
					criteria.Resolve(ref state);
					if (state.HasError()) {
						state.ClearError();
					}
					BondFunctions.Operand averageRange = null;
					if (this.ArgumentCount() == 3) {
						averageRange = state.GetFrames()[frameIndex + 2];
						averageRange.ResolveRange(ref state);
					}
					if (state.HasNoError()) {
						this.AccumulateRange(ref state, range, criteria, averageRange, result);
						return;
					}
					result.SetError(state.GetError());
				}
			}
		}
		
		/// <summary>
		/// Outside an array context and when no recalculation is pending, this is the same as
		/// Evaluate. Otherwise it switches to array evaluation and restores the previous mode on
		/// both return paths.
		/// </summary>
		internal override void PrepareOperand(ref CalculationEngine.EvalState state, BondFunctions.Operand result) {
			if (!this.IsArrayContext() && !state.HasRecalc()) {
				this.Evaluate(ref state, result);
				return;
			}
			if (this.CheckCountRange(ref state, 2, 3)) {
				bool previousMode = state.EnterArrayEvaluation();
				int frameIndex = state.GetFrameIndex();
				state.PushFrame();
				BondFunctions.Operand range = state.GetCurrentFrame();
				this.argumentNodes[0].Evaluate(ref state, range);
				range.ResolveRange(ref state);
				if (state.HasError()) {
					state.PopFrame();
					result.SetError(state.GetError());
					state.RestoreArrayEvaluation(previousMode);
					return;
				}
				state.PushFrame();
				BondFunctions.Operand criteria = state.GetCurrentFrame();
				BondFunctions.Expression criteriaNode = this.argumentNodes[1];
				if (criteriaNode.IsBooleanResult()) {
					criteriaNode.PrepareOperand(ref state, criteria);
				} else {
					criteriaNode.Evaluate(ref state, criteria);
				}
				// If the criterion expands to an array, the array arguments are applied from frame
				// frameIndex + 1. Otherwise the frames are dropped after Evaluate, which evaluates
				// every argument again from scratch.
				bool expanded = this.ExpandArrayOperand(ref state, this.argumentNodes[1], criteria);
				if (state.HasError()) {
					criteria.SetError(state.GetError());
					state.ClearError();
				}
				if (this.ArgumentCount() == 3) {
					state.PushFrame();
					BondFunctions.Operand averageRange = state.GetCurrentFrame();
					this.argumentNodes[2].Evaluate(ref state, averageRange);
					averageRange.ResolveRange(ref state);
				}
				if (state.HasNoError()) {
					if (expanded) {
						this.ApplyArrayArguments(ref state, frameIndex + 1);
						result.CopyFrom(ref state, state.GetFrames()[frameIndex + 1], false);
					} else {
						this.Evaluate(ref state, result);
					}
				} else {
					result.SetError(state.GetError());
				}
				state.PopFrames(state.GetFrameIndex() - frameIndex);
				state.RestoreArrayEvaluation(previousMode);
				return;
			}
			result.SetError(state.GetError());
		}
		
		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink) {
			sink.SetNumber(ref state, this.EvaluateAsDoubleValue(ref state));
		}
		
		/// <summary>
		/// Evaluates into a temporary frame and returns its number field after popping. Any error
		/// is left on state for the caller to check.
		/// </summary>
		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state) {
			state.PushFrame();
			BondFunctions.Operand value = state.GetCurrentFrame();
			this.Evaluate(ref state, value);
			state.PopFrame();
			return value.number;
		}
		
		/// <summary>
		/// Adds this function's numeric value into the engine's current range accumulator.
		/// </summary>
		internal override void ApplyRangeResult(ref CalculationEngine.EvalState state) {
			state.RangeState.Accumulate(this.EvaluateAsDoubleValue(ref state));
		}
		
		/// <summary>
		/// Only the criterion, at index 1, is lazy. The ranges at 0 and 2 are always evaluated.
		/// </summary>
		internal override bool IsArgumentLazy(int argumentIndex) {
			return argumentIndex == 1;
		}
	}
}
