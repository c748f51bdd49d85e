/*
 * Formula-tree node classes: a text literal node with a variant flagged by IsLong and a shared
 * variant built over CharBuffer.Empty, several subtraction nodes, a prefix-operator base with
 * negation and unary plus, and a two-sided reference operator. Each node answers the same family
 * of evaluation entry points, reading and writing state carried in CalculationEngine.EvalState:
 * the Accumulator, the stack of Operand frames and RangeState. Binary and prefix nodes evaluate
 * their children first and then combine the results. Visit rebuilds a node only when a child
 * changes or, for text, when the context's Date1904 flag disagrees with IsLong. Rebuilt nodes are
 * returned through binder.ᜁ or the engine's Intern.
 */
using System;
using System.Runtime.CompilerServices;

internal partial class BondFunctions
{
    /// <summary>
    /// A text typed in a formula ("abc"); the xe form belongs to a book that counts dates from
    /// 1904, and NodeFactoryImpl is the empty text the engine shares.
    /// </summary>
    internal class ArrayFormula : Expression
    {
        /// <summary>
        /// The text this node yields on every path; it is set only in a constructor, so GetText,
        /// hashing and KeyEquals all see the same value.
        /// </summary>
        private CharBuffer Text;

        internal override bool KeyEquals(Expression A_0)
        {
            // Key equality needs both a Text match (through ᜆ) and the same IsLong answer, so an
            // xe and a plain node holding equal text are different keys; the cast throws
            // InvalidCastException for an argument that is not an ArrayFormula.
            ArrayFormula other = (ArrayFormula)A_0;
            return this.Text.ᜆ(ref other.Text) && this.IsLong() == other.IsLong();
        }

        public override int GetHashCode()
        {
            // Mixing in 3 or 1 from IsLong makes the hash separate the same two cases that
            // KeyEquals separates.
            return HashUtil.CombineThree((int)this.GetToken(), this.IsLong() ? 3 : 1, this.Text.GetHashCode());
        }

        internal ArrayFormula(CharBuffer A_0) : base((Criteria.CriteriaOperator)23, (FunctionFlags)320, 0)
        {
            // A buffer whose ᜆ() is at most 255 is copied whole; above 255 the two-argument
            // constructor is used with 255 as its second argument.
            if (A_0.ᜆ() <= 255)
            {
                this.Text = new CharBuffer(ref A_0);
                return;
            }
            this.Text = new CharBuffer(ref A_0, 255);
        }

        internal ArrayFormula(ref FormatCursor A_0) : base((Criteria.CriteriaOperator)23, (FunctionFlags)320, 0)
        {
            // Reads from the cursor starting at ᜈ() with a count of ᜇ() minus ᜈ(); this path does
            // not apply the 255 check that the other constructor makes.
            A_0.ᜁ(out this.Text, A_0.ᜈ(), A_0.ᜇ() - A_0.ᜈ());
        }

        /// <summary>
        /// The base answer is false and xe answers true; KeyEquals, GetHashCode and Visit all
        /// branch on it.
        /// </summary>
        [SpecialName]
        internal virtual bool IsLong()
        {
            return false;
        }

        /// <summary>
        /// Evaluate and PrepareOperand both just place Text in the operand; NodeFactoryImpl
        /// overrides both to call gkk instead.
        /// </summary>
        internal override void Evaluate(ref CalculationEngine.EvalState A_0, Operand A_1)
        {
            A_1.SetText(ref this.Text);
        }

        internal override void PrepareOperand(ref CalculationEngine.EvalState A_0, Operand A_1)
        {
            A_1.SetText(ref this.Text);
        }

        internal override int EvaluateAsInt(ref CalculationEngine.EvalState A_0)
        {
            // The int form is Operand.KeyOf of the text, not a number parsed from it.
            return Operand.KeyOf(ref this.Text);
        }

        /// <summary>
        /// Returns a constant whatever A_1 is; EvaluateAsDouble and EvaluateAsErrorCode likewise
        /// return 1 without reading their inputs.
        /// </summary>
        internal override int EvaluateAsBoolean(ref CalculationEngine.EvalState A_0, bool A_1)
        {
            return -1;
        }

        internal override int EvaluateAsDouble(ref CalculationEngine.EvalState A_0, ref double A_1)
        {
            return 1;
        }

        internal override int EvaluateAsReference(ref CalculationEngine.EvalState A_0, ref CharBuffer A_1)
        {
            // The result comes from the book context's CompareText, so how A_1 is matched against
            // Text is decided there, not in this node.
            return A_0.GetBookContext().CompareText(ref this.Text, ref A_1);
        }

        internal override int EvaluateAsNode(ref CalculationEngine.EvalState A_0, Expression A_1)
        {
            // A_1 is called with this text in the place this node usually fills, and its answer is
            // negated so the sign reads from this node's side; a 1 from A_1 becomes -1 here.
            return -A_1.EvaluateAsReference(ref A_0, ref this.Text);
        }

        internal override int EvaluateAsOperand(ref CalculationEngine.EvalState context, Operand range)
        {
            // Same reversal as EvaluateAsNode, with range.CompareText doing the work.
            return -range.CompareText(ref context, ref Text);
        }

        internal override int EvaluateAsErrorCode(ref CalculationEngine.EvalState context)
        {
            return 1;
        }

        internal override void EvaluateAsRecord(ref CalculationEngine.EvalState context, ref Worksheet2.ValueSink result)
        {
            result.SetText(context.GetSheet(), ref Text);
        }

        internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState context)
        {
            // The numeric value is context.TextToNumber of the text; ApplyRangeResult pushes the
            // same conversion onto RangeState.
            return context.TextToNumber(ref Text);
        }

        internal override void ApplyOperatorResult(ref CalculationEngine.EvalState context)
        {
            // FinishOperation and hql run before the current frame is fetched, so the text lands
            // in whichever frame is current after both calls.
            context.FinishOperation();
            context.hql();
            context.GetCurrentFrame().SetText(ref Text);
        }

        internal override void ApplyRangeResult(ref CalculationEngine.EvalState context)
        {
            context.RangeState.Push(context.TextToNumber(ref Text));
        }

        internal override void ApplyReferenceResult(ref CalculationEngine.EvalState context, ref CharBuffer state)
        {
            // Hands Text to state.ᜅ; NodeFactoryImpl passes 0 to the same method instead.
            state.ᜅ(ref Text);
        }

        internal override Expression Visit(NodeVisitor binder)
        {
            EvaluationContext changes = binder.ᜂ();
            CalculationEngine decoder = binder.GetFactory();
            // Outside rewriting, a node is kept when its IsLong already equals the context's
            // Date1904 flag or its text's ᜆ() is 0; for example, a plain node (IsLong false)
            // visited with Date1904 true and ᜆ() of 3 falls through and is replaced.
            if (!binder.IsRewriting())
            {
                if (this.IsLong() == changes.Date1904 || Text.ᜆ() == 0)
                {
                    return this;
                }
            }
            // Every rewrite pass, and every mismatch above, builds a node from Text and binder.ᜂ()
            // with CreateEmptyOrValueNode and returns the interned result instead of this.
            return decoder.Intern(decoder.CreateEmptyOrValueNode(ref Text, binder.ᜂ()));
        }

        internal override void Attach(CalculationEngine decoder)
        {
            this.SetFlags(decoder, FunctionFlags.ᜇ | FunctionFlags.ᜉ);
        }

        internal CharBuffer GetText()
        {
            return Text;
        }

        internal override void Compare(ref CalculationEngine.EvalState context, Expression parent, ref CharBuffer state)
        {
            // The parent decides what surrounds the text: AppendPrefix runs before it and
            // AppendSuffix after it.
            Expression.AppendPrefix(parent, ref state);
            state.ᜀ(ref Text);
            Expression.AppendSuffix(parent, ref state);
        }

        internal override void WriteBinary(ref CalculationEngine.EvalState context)
        {
            // The token is written before the string, and the string goes out with the flag true.
            context.PreviousToken.WriteToken(this.GetToken());
            context.PreviousToken.WriteString(ref Text, true);
        }

        /// <summary>
        /// Built over CharBuffer.Empty; its overrides replace the text-based results with gkk on
        /// operands, 0 from EvaluateAsErrorCode, ᜌ on records and 0 to ᜅ.
        /// </summary>
        internal class NodeFactoryImpl : ArrayFormula
        {
            internal NodeFactoryImpl()
                : base(CharBuffer.Empty)
            {
            }

            internal override void Evaluate(ref CalculationEngine.EvalState context, Operand target)
            {
                target.gkk();
            }

            internal override void PrepareOperand(ref CalculationEngine.EvalState context, Operand target)
            {
                target.gkk();
            }

            internal override int EvaluateAsErrorCode(ref CalculationEngine.EvalState context)
            {
                return 0;
            }

            internal override int EvaluateAsReference(ref CalculationEngine.EvalState context, ref CharBuffer state)
            {
                // Returns the negation of state.ᜆ(): a state whose ᜆ() is 0 yields 0, one of 4
                // yields -4.
                return -state.ᜆ();
            }

            internal override void EvaluateAsRecord(ref CalculationEngine.EvalState context, ref Worksheet2.ValueSink result)
            {
                result.ᜌ(context.Book);
            }

            internal override void ApplyReferenceResult(ref CalculationEngine.EvalState context, ref CharBuffer state)
            {
                state.ᜅ(0);
            }
        }

        /// <summary>
        /// Text handling is the base class's; only IsLong differs, which makes KeyEquals,
        /// GetHashCode and Visit treat it apart from a plain node.
        /// </summary>
        internal class xe : ArrayFormula
        {
            internal xe(CharBuffer state)
                : base(state)
            {
            }

            internal xe(ref FormatCursor key)
                : base(ref key)
            {
            }

            internal override bool IsLong()
            {
                return true;
            }
        }
    }
    /// <summary>
    /// Subtraction of right from left, each side evaluated as a double. Only EvaluateAsDoubleValue,
    /// EvaluateAsDouble and EvaluateAsErrorCode pass the difference through context.ᜇ; Evaluate,
    /// EvaluateAsRecord and ApplyRangeResult use the raw difference. ᣁ and ᣂ derive from it and
    /// replace one side with a stored number.
    /// </summary>
    internal class ᢿ : OperatorNode
    {
        public override int GetHashCode()
        {
            return global::HashUtil.CombineTwo(base.GetHashCode(), 31);
        }
        internal ᢿ(Expression left, Expression right)
            : base(Criteria.CriteriaOperator.ᜄ, FunctionFlags.ᜈ | FunctionFlags.ᜏ, left, right)
        {
        }
        internal override void Evaluate(ref CalculationEngine.EvalState context, Operand target)
        {
            target.ᜀ(ref context, this.left.EvaluateAsDoubleValue(ref context) - this.right.EvaluateAsDoubleValue(ref context));
        }
        internal override void EvaluateOperandPairInto(ref CalculationEngine.EvalState context, Operand left, Operand right, NumericResult sink)
        {
            // The pair form works on two operands the caller has already evaluated and only reads
            // their ᜎ values.
            sink.ᜀ(ref context, left.ᜎ(ref context) - right.ᜎ(ref context));
        }
        internal override int EvaluateAsDouble(ref CalculationEngine.EvalState context, ref double other)
        {
            double difference = context.ᜇ(this.left.EvaluateAsDoubleValue(ref context) - this.right.EvaluateAsDoubleValue(ref context));
            // The difference, after ᜇ, is handed with other to DoubleMath.ᜂ, whose int is returned
            // unchanged.
            return global::DoubleMath.ᜂ(ref difference, ref other);
        }
        internal override int EvaluateAsErrorCode(ref CalculationEngine.EvalState context)
        {
            double difference = context.ᜇ(this.left.EvaluateAsDoubleValue(ref context) - this.right.EvaluateAsDoubleValue(ref context));
            // Sign of the difference: 5 - 3 gives 1, 3 - 5 gives -1, equal sides give 0; a NaN
            // difference fails both tests and also gives 0.
            if (difference > 0.0)
            {
                return 1;
            }
            if (difference < 0.0)
            {
                return -1;
            }
            return 0;
        }
        internal override void EvaluateAsRecord(ref CalculationEngine.EvalState context, ref Worksheet2.ValueSink result)
        {
            result.ᜂ(ref context, this.left.EvaluateAsDoubleValue(ref context) - this.right.EvaluateAsDoubleValue(ref context));
        }
        internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState context)
        {
            return context.ᜇ(this.left.EvaluateAsDoubleValue(ref context) - this.right.EvaluateAsDoubleValue(ref context));
        }
        internal override void ApplyRangeResult(ref CalculationEngine.EvalState context)
        {
            context.RangeState.Push(this.left.EvaluateAsDoubleValue(ref context) - this.right.EvaluateAsDoubleValue(ref context));
        }
        internal override Expression Visit(NodeVisitor binder)
        {
            Expression left = this.left;
            Expression right = this.right;
            // RewriteNodes returning false means neither child was replaced, so this node is
            // reused; otherwise a new node over the replaced children goes to binder.ᜁ.
            if (!binder.RewriteNodes(ref left, ref right))
            {
                return this;
            }
            return binder.ᜁ(new ᢿ(left, right));
        }
        protected override string Symbol(ref CalculationEngine.EvalState context)
        {
            return "-";
        }
    }

    /// <summary>
    /// Subtraction whose difference passes through ComputeDifference on every path except element
    /// sinks in EvaluateOperandPairInto.
    /// </summary>
    internal sealed class SubtractExpr : OperatorNode
    {
        public override int GetHashCode()
        {
            // Uses a constant different from ᢿ so the two subtraction kinds do not collide
            // in hashing.
            return global::HashUtil.CombineTwo(base.GetHashCode(), 23);
        }
        internal SubtractExpr(Expression left, Expression right)
            : base(Criteria.CriteriaOperator.ᜄ, FunctionFlags.ᜈ | FunctionFlags.ᜏ, left, right)
        {
        }
        internal override void Evaluate(ref CalculationEngine.EvalState context, Operand target)
        {
            // The difference comes back through context.Accumulator, not a return value, and
            // target receives it through ᜁ.
            ComputeDifference(ref context, this.left.EvaluateAsDoubleValue(ref context), this.right.EvaluateAsDoubleValue(ref context));
            target.ᜁ(context.Accumulator);
        }
        internal override void EvaluateOperandPairInto(ref CalculationEngine.EvalState context, Operand left, Operand right, NumericResult sink)
        {
            // Element sinks take the raw difference through ᜀ; other sinks get the
            // ComputeDifference result through ᜁ.
            if (sink.IsElement)
            {
                sink.ᜀ(ref context, left.ᜎ(ref context) - right.ᜎ(ref context));
            }
            else
            {
                ComputeDifference(ref context, left.ᜎ(ref context), right.ᜎ(ref context));
                sink.ᜁ(context.Accumulator);
            }
        }
        internal override void EvaluateAsRecord(ref CalculationEngine.EvalState context, ref Worksheet2.ValueSink result)
        {
            ComputeDifference(ref context, this.left.EvaluateAsDoubleValue(ref context), this.right.EvaluateAsDoubleValue(ref context));
            // result.ᜏ receives only the context; the difference is the one the line above left in
            // context.Accumulator.
            result.ᜏ(ref context);
        }
        internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState context)
        {
            ComputeDifference(ref context, this.left.EvaluateAsDoubleValue(ref context), this.right.EvaluateAsDoubleValue(ref context));
            return context.Accumulator;
        }
        internal override void ApplyRangeResult(ref CalculationEngine.EvalState context)
        {
            ComputeDifference(ref context, this.left.EvaluateAsDoubleValue(ref context), this.right.EvaluateAsDoubleValue(ref context));
            context.RangeState.Push(context.Accumulator);
        }
        internal override Expression Visit(NodeVisitor binder)
        {
            Expression left = this.left;
            Expression right = this.right;
            if (!binder.RewriteNodes(ref left, ref right))
            {
                return this;
            }
            return binder.ᜁ(new SubtractExpr(left, right));
        }
        protected override string Symbol(ref CalculationEngine.EvalState context)
        {
            return "-";
        }
        /// <summary>
        /// Writes the rounded difference into context.Accumulator rather than returning it; every caller
        /// reads context.Accumulator straight after the call, so no other evaluation may run between the
        /// two.
        /// </summary>
        private static void ComputeDifference(ref CalculationEngine.EvalState context, double minuend, double subtrahend)
        {
            context.Accumulator = minuend - subtrahend;
            double magnitude = Math.Abs(context.Accumulator);
            // Finite results pass this test while infinity and NaN fail it, since comparisons with
            // NaN are false; 1e308 - (-1e308) overflows to infinity, sets the Num error and ends
            // as 0.
            if (magnitude <= 1.7976931348623157E+308)
            {
                // Results below the smallest normal double skip the error and go straight to 0,
                // including an exact 0; 1e-308 - 0.9e-308 gives about 1e-309, which is zeroed with
                // no error.
                if (magnitude >= 2.2250738585072014E-308)
                {
                    int exponent = global::DoubleBits.ᜉ(ref minuend);
                    // The result is kept when DoubleBits.ᜉ of the result is no more than 49 below
                    // that of the minuend, or when either input is 0; a larger drop falls through
                    // and is zeroed.
                    if (global::DoubleBits.ᜉ(ref context.Accumulator) - exponent >= -49 || (minuend == 0.0 || subtrahend == 0.0))
                    {
                        return;
                    }
                }
            }
            else
            {
                context.SetError(SpreadsheetGear.ValueError.Num);
            }
            // Reached for overflow, for subnormal or zero results and for near-total cancellation;
            // callers read context.Accumulator afterwards, so it must always be written here.
            context.Accumulator = 0.0;
        }
    }

    /// <summary>
    /// Subtraction of the right operand from a stored Constant; left is kept so Visit can rebuild
    /// the node, and none of the evaluation methods declared in this class read it.
    /// </summary>
    internal sealed class ᣁ : ᢿ
    {
        private double Constant;
        internal ᣁ(Expression left, Expression right, double constant)
            : base(left, right)
        {
            this.Constant = constant;
        }
        internal override void Evaluate(ref CalculationEngine.EvalState context, Operand target)
        {
            target.ᜀ(ref context, this.Constant - this.right.EvaluateAsDoubleValue(ref context));
        }
        internal override void EvaluateOperandInto(ref CalculationEngine.EvalState context, Operand source, NumericResult sink)
        {
            sink.ᜀ(ref context, this.Constant - source.ᜎ(ref context));
        }
        internal override void PrepareOperand(ref CalculationEngine.EvalState context, Operand target)
        {
            // Only right varies, so ApplySingleArgument is given right, and EvaluateOperandInto
            // later receives its value as source.
            this.ApplySingleArgument(ref context, target, this.right);
        }
        internal override void EvaluateAsRecord(ref CalculationEngine.EvalState context, ref Worksheet2.ValueSink result)
        {
            result.ᜂ(ref context, this.Constant - this.right.EvaluateAsDoubleValue(ref context));
        }
        internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState context)
        {
            return context.ᜇ(this.Constant - this.right.EvaluateAsDoubleValue(ref context));
        }
        internal override void ApplyRangeResult(ref CalculationEngine.EvalState context)
        {
            context.RangeState.Push(this.Constant - this.right.EvaluateAsDoubleValue(ref context));
        }
        internal override Expression Visit(NodeVisitor binder)
        {
            Expression left = this.left;
            Expression right = this.right;
            if (!binder.RewriteNodes(ref left, ref right))
            {
                return this;
            }
            // The rebuilt node keeps the same Constant.
            return binder.ᜁ(new ᣁ(left, right, this.Constant));
        }
    }

    /// <summary>
    /// Mirror of ᣁ: left minus a stored Offset, with right kept so Visit can rebuild the node.
    /// </summary>
    internal sealed class ᣂ : ᢿ
    {
        private double Offset;
        internal ᣂ(Expression left, Expression right, double offset)
            : base(left, right)
        {
            this.Offset = offset;
        }
        internal override void Evaluate(ref CalculationEngine.EvalState context, Operand target)
        {
            target.ᜀ(ref context, this.left.EvaluateAsDoubleValue(ref context) - this.Offset);
        }
        internal override void EvaluateOperandInto(ref CalculationEngine.EvalState context, Operand source, NumericResult sink)
        {
            sink.ᜀ(ref context, source.ᜎ(ref context) - this.Offset);
        }
        internal override void PrepareOperand(ref CalculationEngine.EvalState context, Operand target)
        {
            // Here left is the single varying argument, so its value arrives as source in
            // EvaluateOperandInto.
            this.ApplySingleArgument(ref context, target, this.left);
        }
        internal override int EvaluateAsDouble(ref CalculationEngine.EvalState context, ref double other)
        {
            double difference = context.ᜇ(this.left.EvaluateAsDoubleValue(ref context) - this.Offset);
            return global::DoubleMath.ᜂ(ref difference, ref other);
        }
        internal override void EvaluateAsRecord(ref CalculationEngine.EvalState context, ref Worksheet2.ValueSink result)
        {
            result.ᜂ(ref context, this.left.EvaluateAsDoubleValue(ref context) - this.Offset);
        }
        internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState context)
        {
            return context.ᜇ(this.left.EvaluateAsDoubleValue(ref context) - this.Offset);
        }
        internal override void ApplyRangeResult(ref CalculationEngine.EvalState context)
        {
            context.RangeState.Push(this.left.EvaluateAsDoubleValue(ref context) - this.Offset);
        }
        internal override Expression Visit(NodeVisitor binder)
        {
            Expression left = this.left;
            Expression right = this.right;
            if (!binder.RewriteNodes(ref left, ref right))
            {
                return this;
            }
            // The rebuilt node keeps the same Offset.
            return binder.ᜁ(new ᣂ(left, right, this.Offset));
        }
    }

    /// <summary>
    /// Base for one-operand operators; the single child lives in operand, and subclasses supply the
    /// evaluation and the Symbol text.
    /// </summary>
    internal abstract class PrefixNode : Expression
    {
        protected Expression operand;

        protected abstract string Symbol(ref CalculationEngine.EvalState context);

        internal override bool KeyEquals(Expression other)
        {
            // The caller must pass another PrefixNode; any other type throws an
            // InvalidCastException.
            PrefixNode otherOperator = (PrefixNode)other;
            // Operands are compared with ==, not KeyEquals, so two prefix nodes match only when
            // that operator says their operands match.
            return this.operand == otherOperator.operand;
        }

        public override int GetHashCode()
        {
            // The hash uses operand.GetBaseHashCode, not operand.GetHashCode.
            return global::HashUtil.CombineTwo((int)this.GetToken(), this.operand.GetBaseHashCode());
        }

        internal PrefixNode(Criteria.CriteriaOperator kind, FunctionFlags flags, Expression operand)
            : base(kind, flags, 1)
        {
            this.operand = operand;
        }

        internal override Expression GetChild(int index)
        {
            // index is ignored: every index returns operand, and SetChild likewise replaces
            // operand whatever index it gets.
            return this.operand;
        }

        internal override void SetChild(int index, Expression value)
        {
            this.operand = value;
        }

        internal override Expression.ExpressionResult EvaluateArguments(ref CalculationEngine.EvalState context, int count, OperandRank evalContext)
        {
            return this.operand.EvaluateArguments(ref context, count, evalContext);
        }

        internal override void Compare(ref CalculationEngine.EvalState context, Expression parent, ref CharBuffer state)
        {
            Expression.AppendPrefix(parent, ref state);
            // Only the symbol sits between the parent's prefix and suffix; the operand is written
            // after them with a null parent, so nothing from the parent surrounds it.
            state.ᜄ(this.Symbol(ref context));
            Expression.AppendSuffix(parent, ref state);
            this.operand.Compare(ref context, null, ref state);
        }

        internal override void WriteBinary(ref CalculationEngine.EvalState context)
        {
            // The operand goes first and this node's token after it, so the binary form is
            // postfix.
            this.operand.WriteBinary(ref context);
            context.PreviousToken.WriteToken(this.GetToken());
        }

        internal override void PrepareOperand(ref CalculationEngine.EvalState context, Operand target)
        {
            this.ApplySingleArgument(ref context, target, this.operand);
        }

        internal override void RecordNode(ref CalculationEngine.EvalState context)
        {
            // This node is offered to TryAddVisited before its operand is recorded.
            context.TryAddVisited(this);
            this.operand.RecordNode(ref context);
        }
    }

    /// <summary>
    /// Arithmetic negation of the operand's double value, with zero handled apart from other
    /// values.
    /// </summary>
    internal sealed class NegateNode : PrefixNode
    {
        internal NegateNode(Expression operand)
            : base(Criteria.CriteriaOperator.UnaryMinus, FunctionFlags.ᜈ | FunctionFlags.ᜏ, operand)
        {
        }

        internal override void Evaluate(ref CalculationEngine.EvalState context, Operand target)
        {
            double value = this.operand.EvaluateAsDoubleValue(ref context);
            // A zero goes to SetZero instead of being negated, so 0.0 is never turned into -0.0
            // here; an operand of 2.5 yields -2.5.
            if (value != 0.0)
            {
                target.ᜁ(-value);
                return;
            }
            target.SetZero();
        }

        internal override void EvaluateOperandInto(ref CalculationEngine.EvalState context, Operand source, NumericResult sink)
        {
            double value = source.ᜎ(ref context);
            if (value != 0.0)
            {
                sink.ᜁ(-value);
                return;
            }
            sink.SetZero();
        }

        internal override void EvaluateAsRecord(ref CalculationEngine.EvalState context, ref Worksheet2.ValueSink result)
        {
            // This path negates without the zero check, so a zero operand is passed on as -0.0.
            result.ᜀ(ref context, -this.operand.EvaluateAsDoubleValue(ref context));
        }

        internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState context)
        {
            double value = this.operand.EvaluateAsDoubleValue(ref context);
            if (value != 0.0)
            {
                return -value;
            }
            return 0.0;
        }

        internal override void ApplyRangeResult(ref CalculationEngine.EvalState context)
        {
            double value = this.operand.EvaluateAsDoubleValue(ref context);
            // A zero result pushes nothing onto RangeState; an operand of 3 pushes -3.
            if (value != 0.0)
            {
                context.RangeState.Push(-value);
            }
        }

        internal override Expression Visit(NodeVisitor binder)
        {
            // eap's result is compared by reference, and only a different node leads to a new
            // NegateNode through binder.ᜁ.
            Expression simplified = this.operand.eap(binder);
            if (simplified == this.operand)
            {
                return this;
            }
            return binder.ᜁ(new NegateNode(simplified));
        }

        internal override void Attach(CalculationEngine decoder)
        {
            this.SetFlagsFromChild(decoder, FunctionFlags.ᜈ | FunctionFlags.ᜏ, this.operand);
        }

        protected override string Symbol(ref CalculationEngine.EvalState context)
        {
            return "-";
        }
    }

    /// <summary>
    /// Combines the areas of two reference operands: left is evaluated into the caller's operand
    /// and right into a temporary frame, whose areas are then appended to the caller's operand.
    /// </summary>
    internal sealed class ReferenceNode2 : ReferenceOperatorNode
    {
        internal ReferenceNode2(Criteria.CriteriaOperator kind, Expression left, Expression right)
            : base(kind, Criteria.CriteriaOperator.ᜐ, FunctionFlags.ᜄ | FunctionFlags.ᜌ | FunctionFlags.ᜏ, left, right)
        {
        }
        internal override void Evaluate(ref CalculationEngine.EvalState context, Operand target)
        {
            this.left.Evaluate(ref context, target);
            // PushFrame and PopFrame bracket the temporary range used for the right side; they
            // must stay paired or the range stack loses balance.
            context.PushFrame();
            Operand second = context.GetCurrentFrame();
            this.right.Evaluate(ref context, second);
            target.AppendAreas(ref context, second);
            context.PopFrame();
        }
        internal override void PrepareOperand(ref CalculationEngine.EvalState context, Operand target)
        {
            this.left.PrepareOperand(ref context, target);
            context.PushFrame();
            Operand second = context.GetCurrentFrame();
            this.right.PrepareOperand(ref context, second);
            target.AppendAreas(ref context, second);
            context.PopFrame();
        }
        internal override void ApplyOperatorResult(ref CalculationEngine.EvalState context)
        {
            context.FinishOperation();
            context.PopFrame();
            // After PopFrame, the frame that becomes current receives the areas of the slot just
            // above it, at GetFrameIndex() + 1, which is the frame that was current before the
            // pop; popping first is what makes that index correct.
            context.GetCurrentFrame().AppendAreas(ref context, context.GetFrames()[context.GetFrameIndex() + 1]);
        }
        internal override Expression Visit(NodeVisitor binder)
        {
            Expression left = this.left;
            Expression right = this.right;
            if (!binder.RewriteNodes(ref left, ref right))
            {
                return this;
            }
            // MemKind carries this node's kind into the rebuilt node so it is kept.
            return binder.ᜁ(new ReferenceNode2(this.MemKind(), left, right));
        }
        internal override Expression.ExpressionResult EvaluateArguments(ref CalculationEngine.EvalState context, int count, OperandRank evalContext)
        {
            base.EvaluateArguments(ref context, count, evalContext);
            // Always reports Complete, whatever the operand dependency count returned.
            context.ResetCurrentCell();
            return Expression.ExpressionResult.Complete;
        }
        internal override void Attach(CalculationEngine decoder)
        {
            this.SetFlagsFromTwoChildren(decoder, FunctionFlags.ᜄ | FunctionFlags.ᜌ | FunctionFlags.ᜏ, this.left, this.right);
        }
        protected override string Symbol(ref CalculationEngine.EvalState context)
        {
            // The symbol comes from the formula context's ᜌ rather than a fixed string as in the
            // other operators here.
            return context.GetFormulaContext().ᜌ();
        }
    }

    internal sealed partial class UnaryPlusNode : PrefixNode
    {
        /// <summary>
        /// Flags come from operand.ᜎ() rather than a fixed set, unlike NegateNode's.
        /// </summary>
        internal UnaryPlusNode(Expression operand)
            : base(Criteria.CriteriaOperator.UnaryPlus, operand.ᜎ(), operand)
        {
        }
    }
}
