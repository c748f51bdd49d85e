/*
 * Builds expression-tree nodes for a formula engine: function calls chosen by an integer code,
 * comparisons, products, powers, cell and area references and literal values. It also holds the
 * entry points that turn formula text into such a tree. The function builders read their arguments
 * from the shared OperandStack, given a start index and a count. When more than one argument is
 * present, NormalizeOperands runs over that slice first. Codes that CreateFunctionNode and
 * CreateFunctionNodeWithDate do not handle themselves end in CreateNodeByCode or in a ᢍ node.
 * ParseFormula loads text into the book's formulaBuffer and hands a cursor to ParseTokens, which
 * sets IsInterningDisabled and the context's calc book during the parse and resets both
 * afterwards.
 */
using System;
using System.Collections.Generic;

internal sealed partial class CalculationEngine : CalcBase {

	/// <summary>
	/// Maps a function code to a node whose operands come from OperandStack starting at start. The
	/// fixed-arity cases index start, start + 1 and so on without checking count, so the caller
	/// must have pushed at least as many operands as the chosen case reads. For example, code 97
	/// with start 4 reads slots 4 and 5.
	/// </summary>
	internal BondFunctions.Expression CreateFunctionNode(BondFunctions.Criteria.CriteriaOperator op, int code, int start, int count, global::EvaluationContext context)
	{
		// Normalization runs only when two or more arguments sit in the slice. A single operand,
		// or none, is used as it stands.
		if (count > 1)
		{
			this.NormalizeOperands(start, count);
		}
		BondFunctions.Expression node;
		// The alias is taken after normalization, so every read below sees the stack as
		// NormalizeOperands left it.
		BondFunctions.Expression[] operands = this.OperandStack;
		// Each case builds one node type from only the slots it needs. Where several codes share a
		// case, code is passed on so that the shared class can tell them apart.
		switch (code)
		{
		case 24:
			node = new BondFunctions.AbsFunction(op, operands[start]);
			break;
		case 99:
			node = new BondFunctions.AcosFunction(op, operands[start]);
			break;
		case 233:
			node = new BondFunctions.AcoshFunction(op, operands[start]);
			break;
		case 75:
			node = new BondFunctions.AreasFunction(op, operands[start]);
			break;
		case 98:
			node = new BondFunctions.AsinFunction(op, operands[start]);
			break;
		case 232:
			node = new BondFunctions.AsinhFunction(op, operands[start]);
			break;
		case 18:
			node = new BondFunctions.AtanFunction(op, operands[start]);
			break;
		case 97:
			node = new BondFunctions.Atan2Function(op, operands[start], operands[start + 1]);
			break;
		case 234:
			node = new BondFunctions.AtanhFunction(op, operands[start]);
			break;
		case 273:
			node = new BondFunctions.BinomDistLegacyFunction(op, operands[start], operands[start + 1], operands[start + 2], operands[start + 3]);
			break;
		case 288:
			node = new BondFunctions.CeilingFunction(op, operands[start], operands[start + 1]);
			break;
		case 111:
			node = new BondFunctions.CharFunction(op, operands[start]);
			break;
		case 274:
			node = new BondFunctions.ChiDistFunction(op, operands[start], operands[start + 1]);
			break;
		case 275:
			node = new BondFunctions.ChiInvFunction(op, operands[start], operands[start + 1]);
			break;
		case 306:
			node = new BondFunctions.ReferenceOperations(op, operands[start], operands[start + 1]);
			break;
		case 162:
			node = new BondFunctions.CleanFunction(op, operands[start]);
			break;
		case 121:
			node = new BondFunctions.CodeFunction(op, operands[start]);
			break;
		case 77:
			node = new BondFunctions.ColumnsFunction(op, operands[start]);
			break;
		case 276:
			node = new BondFunctions.CombinFunction(op, operands[start], operands[start + 1]);
			break;
		case 277:
			node = new BondFunctions.StatisticsOperations(op, operands[start], operands[start + 1], operands[start + 2]);
			break;
		case 307:
		case 308:
		case 311:
		case 312:
		case 313:
		case 314:
		case 315:
			// These seven codes share PairedStatisticFunction, which gets code as its last
			// argument.
			node = new BondFunctions.PairedStatisticFunction(op, operands[start], operands[start + 1], code);
			break;
		case 16:
			node = new BondFunctions.CosFunction(op, operands[start]);
			break;
		case 230:
			node = new BondFunctions.CoshFunction(op, operands[start]);
			break;
		case 347:
			// This node type takes an Expression array rather than separate operands. A
			// one-element array is built from the first slot, matching the array shape that
			// CreateNodeByCode passes for code 347.
			node = new BondFunctions.CountBlankFunction(op, new BondFunctions.Expression[]
			{
				operands[start]
			});
			break;
		case 346:
			// Only two slots are placed in the array here, even if count is larger.
			// CreateNodeByCode's case for 345 and 346 passes its whole args array instead.
			node = new BondFunctions.CountIfSumIfFunction(op, new BondFunctions.Expression[]
			{
				operands[start],
				operands[start + 1]
			}, code);
			break;
		case 278:
			node = new BondFunctions.CritBinomFunction(op, operands[start], operands[start + 1], operands[start + 2]);
			break;
		case 65:
			// Date1904 is read from the context and passed as a bool while the node is built, so
			// the node carries the value in force at creation time.
			node = new BondFunctions.DateFunction(op, operands[start], operands[start + 1], operands[start + 2], context.Date1904);
			break;
		case 351:
			node = new BondFunctions.DateDifFunction(op, operands[start], operands[start + 1], operands[start + 2], context.Date1904);
			break;
		case 140:
			node = new BondFunctions.DateValueFunction(op, operands[start]);
			break;
		case 67:
		case 68:
		case 69:
		case 71:
		case 72:
		case 73:
			node = new BondFunctions.DatePartFunction(op, operands[start], code, context.Date1904);
			break;
		// The same code list maps to DatabaseFunction in CreateNodeByCode using args[0..2]. Keep the two lists
		// in step when adding or moving a code.
		case 40:
		case 41:
		case 42:
		case 43:
		case 44:
		case 45:
		case 47:
		case 189:
		case 195:
		case 196:
		case 199:
		case 235:
			// code is passed so that DatabaseFunction can tell the twelve listed codes apart. This
			// case reads exactly three slots.
			node = new BondFunctions.DatabaseFunction(op, operands[start], operands[start + 1], operands[start + 2], code);
			break;
		case 343:
			node = new BondFunctions.DegreesFunction(op, operands[start]);
			break;
		case 261:
			node = new BondFunctions.ErrorTypeFunction(op, operands[start]);
			break;
		case 279:
			node = new BondFunctions.EvenFunction(op, operands[start]);
			break;
		case 117:
			node = new BondFunctions.ExactFunction(op, operands[start], operands[start + 1]);
			break;
		case 21:
			node = new BondFunctions.ExpFunction(op, operands[start]);
			break;
		case 280:
			node = new BondFunctions.NumericOperations(op, operands[start], operands[start + 1], operands[start + 2]);
			break;
		case 184:
			node = new BondFunctions.FactFunction(op, operands[start]);
			break;
		case 35:
			// Nodes such as FalseFunction, NaFunction, NowFunction, PiFunction, RandomFunction,
			// TodayFunction and TrueFunction take only op. They read no operands, so start and
			// count do not affect them.
			node = new BondFunctions.FalseFunction(op);
			break;
		case 281:
		case 282:
			node = new BondFunctions.FDistributionFunction(op, operands[start], operands[start + 1], operands[start + 2], code);
			break;
		case 283:
			node = new BondFunctions.FisherFunction(op, operands[start]);
			break;
		case 284:
			node = new BondFunctions.FisherInvFunction(op, operands[start]);
			break;
		case 285:
			node = new BondFunctions.FloorFunction(op, operands[start], operands[start + 1]);
			break;
		case 309:
			node = new BondFunctions.ForecastFunction(op, operands[start], operands[start + 1], operands[start + 2]);
			break;
		case 252:
			node = new BondFunctions.FrequencyFunction(op, new BondFunctions.Expression[]
			{
				operands[start],
				operands[start + 1]
			});
			break;
		case 310:
			node = new BondFunctions.FTestLegacyFunction(op, new BondFunctions.Expression[]
			{
				operands[start],
				operands[start + 1]
			});
			break;
		case 286:
			node = new BondFunctions.ArithmeticFunctions(op, operands[start], operands[start + 1], operands[start + 2], operands[start + 3]);
			break;
		case 287:
			node = new BondFunctions.TernaryMath(op, operands[start], operands[start + 1], operands[start + 2]);
			break;
		case 271:
			node = new BondFunctions.GammaLnFunction(op, operands[start]);
			break;
		case 289:
			node = new BondFunctions.HypgeomDistLegacyFunction(op, operands[start], operands[start + 1], operands[start + 2], operands[start + 3]);
			break;
		case 244:
			node = new BondFunctions.InfoFunction(op, operands[start]);
			break;
		case 25:
			node = new BondFunctions.IntFunction(op, operands[start]);
			break;
		case 2:
		case 3:
		case 126:
		case 127:
		case 128:
		case 129:
		case 190:
		case 198:
			// Eight codes share ErrorCriterionFunction, and each passes a single operand plus
			// code.
			node = new BondFunctions.ErrorCriterionFunction(op, operands[start], code);
			break;
		case 350:
			node = new BondFunctions.IspmtFunction(op, operands[start], operands[start + 1], operands[start + 2], operands[start + 3]);
			break;
		case 105:
			node = new BondFunctions.IsRefFunction(op, operands[start]);
			break;
		case 32:
		case 211:
			node = new BondFunctions.TypeCodeFunction(op, operands[start], code);
			break;
		case 22:
			node = new BondFunctions.RoundedValueFunction(op, operands[start]);
			break;
		case 23:
			node = new BondFunctions.UnaryOperationFunction(op, operands[start]);
			break;
		case 291:
			node = new BondFunctions.ExponentialFunction(op, operands[start], operands[start + 1], operands[start + 2]);
			break;
		case 290:
			node = new BondFunctions.LogarithmicFunction(op, operands[start], operands[start + 1], operands[start + 2]);
			break;
		case 112:
			node = new BondFunctions.ScaledAssignFunction(op, operands[start]);
			break;
		case 163:
			node = new BondFunctions.ScalarCriteriaFunction(op, operands[start]);
			break;
		case 31:
		case 210:
			// Codes 31 and 210 both read three operands and differ only in the code passed on.
			node = new BondFunctions.MidFunction(op, operands[start], operands[start + 1], operands[start + 2], code);
			break;
		case 164:
			node = new BondFunctions.ArrayCriteriaFunction(op, operands[start]);
			break;
		case 61:
			// Code 61 here places exactly three slots in a new array. CreateNodeByCode's case 61
			// passes whatever args array it was given.
			node = new BondFunctions.RegressionFunction(op, new BondFunctions.Expression[]
			{
				operands[start],
				operands[start + 1],
				operands[start + 2]
			});
			break;
		case 165:
			node = new BondFunctions.MatrixMultiplyFunction(op, operands[start], operands[start + 1]);
			break;
		case 39:
			node = new BondFunctions.PowerFunction(op, operands[start], operands[start + 1]);
			break;
		case 131:
			node = new BondFunctions.ValueOrZeroFunction(op, operands[start]);
			break;
		case 10:
			node = new BondFunctions.NaFunction(op);
			break;
		case 292:
			node = new BondFunctions.BinomialFunction(op, operands[start], operands[start + 1], operands[start + 2]);
			break;
		case 293:
			node = new BondFunctions.CumulativeDistributionFunction(op, operands[start], operands[start + 1], operands[start + 2], operands[start + 3]);
			break;
		case 295:
			node = new BondFunctions.InverseDistributionFunction(op, operands[start], operands[start + 1], operands[start + 2]);
			break;
		case 294:
			node = new BondFunctions.ReversedTransformFunction(op, operands[start]);
			break;
		case 296:
			node = new BondFunctions.DirectTransformFunction(op, operands[start]);
			break;
		case 38:
			node = new BondFunctions.NotFunction(op, operands[start]);
			break;
		case 74:
			node = new BondFunctions.NowFunction(op);
			break;
		case 298:
			node = new BondFunctions.OddFunction(op, operands[start]);
			break;
		case 299:
			node = new BondFunctions.PowerOperatorFunction(op, operands[start], operands[start + 1]);
			break;
		case 19:
			node = new BondFunctions.PiFunction(op);
			break;
		case 300:
			node = new BondFunctions.DistributionFunction(op, operands[start], operands[start + 1], operands[start + 2]);
			break;
		case 337:
			node = new BondFunctions.ModuloOperatorFunction(op, operands[start], operands[start + 1]);
			break;
		case 114:
			node = new BondFunctions.CellReferenceFunction(op, operands[start]);
			break;
		case 342:
			node = new BondFunctions.UnaryReferenceFunction(op, operands[start]);
			break;
		case 63:
			node = new BondFunctions.RandomFunction(op);
			break;
		case 119:
		case 207:
			// Codes 119 and 207 read four consecutive slots.
			node = new BondFunctions.SubRangeFunction(op, operands[start], operands[start + 1], operands[start + 2], operands[start + 3], code);
			break;
		case 30:
			node = new BondFunctions.PairOperationFunction(op, operands[start], operands[start + 1]);
			break;
		case 27:
			node = new BondFunctions.BinaryArithmeticFunction(op, operands[start], operands[start + 1]);
			break;
		case 212:
		case 213:
			node = new BondFunctions.RoundFunction(op, operands[start], operands[start + 1], code);
			break;
		case 76:
			node = new BondFunctions.ValueCountFunction(op, operands[start]);
			break;
		case 26:
			node = new BondFunctions.ReciprocalFunction(op, operands[start]);
			break;
		case 15:
			node = new BondFunctions.LogicalNegationFunction(op, operands[start]);
			break;
		case 229:
			node = new BondFunctions.ParityFunction(op, operands[start]);
			break;
		case 142:
			node = new BondFunctions.DifferenceQuotientFunction(op, operands[start], operands[start + 1], operands[start + 2]);
			break;
		case 325:
		case 326:
		case 327:
		case 328:
		case 331:
			// As with the count-if case, only two slots are taken here. CreateNodeByCode passes
			// the full args array for the same five codes.
			node = new BondFunctions.ChooseFunction(op, new BondFunctions.Expression[]
			{
				operands[start],
				operands[start + 1]
			}, code);
			break;
		case 20:
			node = new BondFunctions.SqrtFunction(op, operands[start]);
			break;
		case 297:
			node = new BondFunctions.StandardizeFunction(op, operands[start], operands[start + 1], operands[start + 2]);
			break;
		case 303:
		case 304:
		case 305:
			// Codes 303 to 305 share SumXYFunction with two operands.
			node = new BondFunctions.SumXYFunction(op, operands[start], operands[start + 1], code);
			break;
		case 143:
			node = new BondFunctions.SydFunction(op, operands[start], operands[start + 1], operands[start + 2], operands[start + 3]);
			break;
		case 130:
			node = new BondFunctions.TFunction(op, operands[start]);
			break;
		case 17:
			node = new BondFunctions.TanFunction(op, operands[start]);
			break;
		case 231:
			node = new BondFunctions.TanhFunction(op, operands[start]);
			break;
		case 48:
			node = new BondFunctions.TextFunction(op, operands[start], operands[start + 1]);
			break;
		case 66:
			node = new BondFunctions.TimeFunction(op, operands[start], operands[start + 1], operands[start + 2], context.Date1904);
			break;
		case 141:
			node = new BondFunctions.TimeValueFunction(op, operands[start]);
			break;
		case 301:
			node = new BondFunctions.TDistLegacyFunction(op, operands[start], operands[start + 1], operands[start + 2]);
			break;
		case 332:
			node = new BondFunctions.TInvLegacyFunction(op, operands[start], operands[start + 1]);
			break;
		case 221:
			node = new BondFunctions.TodayFunction(op);
			break;
		case 83:
			node = new BondFunctions.TransposeFunction(op, operands[start]);
			break;
		case 118:
			node = new BondFunctions.TrimFunction(op, operands[start]);
			break;
		case 34:
			node = new BondFunctions.TrueFunction(op);
			break;
		case 316:
			node = new BondFunctions.TTestLegacyFunction(op, new BondFunctions.Expression[]
			{
				operands[start],
				operands[start + 1],
				operands[start + 2],
				operands[start + 3]
			});
			break;
		case 86:
			node = new BondFunctions.TypeFunction(op, operands[start]);
			break;
		case 113:
			node = new BondFunctions.UpperFunction(op, operands[start]);
			break;
		case 33:
			node = new BondFunctions.TextToNumberFunction(op, operands[start]);
			break;
		case 302:
			node = new BondFunctions.Arithmetic(op, operands[start], operands[start + 1], operands[start + 2], operands[start + 3]);
			break;
		// Any code without a case allocates an array of exactly count entries and passes the slice
		// bounds to ArrayCopy.ᜀ. When count is zero that call is skipped, and the ᢍ node receives
		// an empty array.
		default:
		{
			BondFunctions.Expression[] array = new BondFunctions.Expression[count];
			if (count > 0)
			{
				ArrayCopy.ᜀ(operands, start, array, 0, count);
			}
			node = new BondFunctions.ᢍ(op, array, code);
			break;
		}
		}
		return node;
	}

	/// <summary>
	/// Handles code 4 with one argument, code 1 and code 255 itself. Every other code is sent to
	/// CreateNodeByCode with a separate argument array, together with the ItemState mode and the
	/// context.
	/// </summary>
	internal BondFunctions.Expression CreateFunctionNodeWithDate(BondFunctions.Criteria.CriteriaOperator op, int code, int start, int count, ItemState mode, global::EvaluationContext context)
	{
		if (count > 1)
		{
			this.NormalizeOperands(start, count);
		}
		BondFunctions.Expression node;
		BondFunctions.Expression[] operands = this.OperandStack;
		// Code 4 with exactly one operand gets its own node type. Any other count for code 4 falls
		// through to CreateNodeByCode, which builds SumArgumentsFunction.
		if (code == 4 && count == 1)
		{
			node = new BondFunctions.SingleSumFunction(op, operands[start]);
		}
		else if (code == 1)
		{
			// The third operand is passed only when count is exactly 3. With two arguments
			// IfFunction receives null in that position.
			node = new BondFunctions.IfFunction(op, operands[start], operands[start + 1], (count == 3) ? operands[start + 2] : null);
		}
		else
		{
			BondFunctions.Expression[] array = new BondFunctions.Expression[count];
			if (count > 0)
			{
				ArrayCopy.ᜀ(operands, start, array, 0, count);
			}
			// Code 255 does not go to CreateNodeByCode. Its function node comes from the stack
			// slot just below the argument slice.
			if (code != 255)
			{
				node = this.CreateNodeByCode(op, code, array, mode, context);
			}
			else
			{
				// Example: with start 5 and count 2, the array holds slots 5 and 6, and after the
				// decrement slot 4 is read as functionNode. The decrement comes after the array is
				// filled, so the function node is not among the arguments. The caller must have
				// pushed it before the arguments.
				start = --start;
				BondFunctions.Expression functionNode = operands[start];
				// When BondFunctions.CreateFunction returns null, an ArrayNode built from this
				// engine, the arguments and the function node is used instead.
				node = BondFunctions.CreateFunction(context, op, array, functionNode);
				if (node == null)
				{
					node = new BondFunctions.ArrayNode(this, op, array, functionNode);
				}
			}
		}
		return node;
	}

	/// <summary>
	/// Maps a code to a node that takes the whole argument array, so the number of arguments may
	/// vary. The database codes are the only ones that index args here: they read args[0] to
	/// args[2], so args must hold at least three entries for them. Of the extra parameters, mode is
	/// used only for code 78, and context.Date1904 only for codes 70 and 220.
	/// </summary>
	internal BondFunctions.Expression CreateNodeByCode(BondFunctions.Criteria.CriteriaOperator op, int code, BondFunctions.Expression[] args, ItemState mode, global::EvaluationContext context)
	{
		switch (code)
		{
		case 0:
		case 169:
			// Paired codes such as 0 and 169 share one class and pass code along so that the class
			// can choose its behaviour.
			return new BondFunctions.CountFunction(op, args, code);
		case 4:
			return new BondFunctions.SumArgumentsFunction(op, args);
		case 5:
		case 361:
			return new BondFunctions.AverageFunction(op, args, code);
		case 6:
		case 363:
			return new BondFunctions.MinFunction(op, args, code);
		case 7:
		case 362:
			return new BondFunctions.MaxFunction(op, args, code);
		case 8:
			return new BondFunctions.CurrentPositionFunction(op, args);
		case 9:
			return new BondFunctions.ColumnFunction(op, args);
		case 11:
			return new BondFunctions.NpvFunction(op, args);
		case 12:
		case 46:
		case 193:
		case 194:
		case 318:
			// Codes 12, 46, 193, 194 and 318 share VarianceFunction with 364 to 367. Only the last flag differs:
			// false here and true below.
			return new BondFunctions.VarianceFunction(op, args, code, false);
		case 13:
		case 14:
		case 204:
			return new BondFunctions.DollarFixedFunction(op, args, code);
		case 28:
			return new BondFunctions.LookupSelectFunction(op, args);
		case 29:
			return new BondFunctions.IndexFunction(op, args);
		case 36:
			return new BondFunctions.AndFunction(op, args);
		case 37:
			return new BondFunctions.OrFunction(op, args);
		case 40:
		case 41:
		case 42:
		case 43:
		case 44:
		case 45:
		case 47:
		case 189:
		case 195:
		case 196:
		case 199:
		case 235:
			return new BondFunctions.DatabaseFunction(op, args[0], args[1], args[2], code);
		case 49:
		case 50:
		case 51:
		case 52:
			return new BondFunctions.LinestFunction(op, args, code);
		case 56:
			return new BondFunctions.RateFunction(op, args);
		case 57:
			return new BondFunctions.FvFunction(op, args);
		case 58:
			return new BondFunctions.NperFunction(op, args);
		case 59:
			return new BondFunctions.PaymentFunction(op, args);
		case 60:
			return new BondFunctions.InverseBetaFunction(op, args);
		case 61:
			return new BondFunctions.RegressionFunction(op, args);
		case 62:
			return new BondFunctions.IrrFunction(op, args);
		case 64:
			return new BondFunctions.ArrayRangeFunction(op, args);
		case 70:
			return new BondFunctions.WeekdayFunction(op, args, context.Date1904);
		case 78:
			// Code 78 is the only case that passes mode on.
			return new BondFunctions.OffsetFunction(op, args, mode);
		case 82:
		case 124:
		case 205:
		case 206:
			return new BondFunctions.FindSearchFunction(op, args, code);
		case 100:
			return new BondFunctions.ChooseIndexFunction(op, args);
		case 101:
		case 102:
			return new BondFunctions.HVLookupFunction(op, args, code);
		case 109:
			return new BondFunctions.OperandSelectFunction(op, args);
		case 115:
		case 116:
		case 208:
		case 209:
			return new BondFunctions.ArrayArgumentFunction(op, args, code);
		case 120:
			return new BondFunctions.SubstituteFunction(op, args);
		case 125:
			return new BondFunctions.CellFunction(op, args);
		case 144:
			return new BondFunctions.DdbFunction(op, args);
		case 148:
			return new BondFunctions.IndirectFunction(op, args);
		case 167:
		case 168:
			return new BondFunctions.InterestPrincipalFunction(op, args, code);
		case 183:
			return new BondFunctions.ProductFunction(op, args);
		case 197:
			return new BondFunctions.TruncFunction(op, args);
		case 216:
			return new BondFunctions.ArrayFunction(op, args);
		case 219:
			return new BondFunctions.AddressFunction(op, args);
		case 220:
			return new BondFunctions.DayCounter(op, args, context.Date1904);
		case 222:
			return new BondFunctions.VdbFunction(op, args);
		case 227:
			return new BondFunctions.MedianFunction(op, args);
		case 228:
			return new BondFunctions.SumProductFunction(op, args);
		case 247:
			return new BondFunctions.DbFunction(op, args);
		case 252:
			return new BondFunctions.FrequencyFunction(op, args);
		case 269:
			return new BondFunctions.AveDevFunction(op, args);
		case 270:
		case 272:
			return new BondFunctions.BetaDistributionFunction(op, args, code);
		case 310:
			return new BondFunctions.FTestLegacyFunction(op, args);
		case 316:
			return new BondFunctions.TTestLegacyFunction(op, args);
		case 317:
			return new BondFunctions.ConditionalSumFunction(op, args);
		case 319:
			return new BondFunctions.GeoMeanFunction(op, args);
		case 320:
			return new BondFunctions.HarMeanFunction(op, args);
		case 321:
			return new BondFunctions.SumSqFunction(op, args);
		case 322:
		case 323:
			return new BondFunctions.KurtSkewFunction(op, args, code);
		case 324:
			return new BondFunctions.ZTestLegacyFunction(op, args);
		case 325:
		case 326:
		case 327:
		case 328:
		case 331:
			return new BondFunctions.ChooseFunction(op, args, code);
		case 329:
			return new BondFunctions.PercentRankFunction2(op, args);
		case 330:
			return new BondFunctions.ModeFunction(op, args);
		case 336:
			return new BondFunctions.ConcatenateFunction(op, args);
		case 344:
			// RangeVisitor is the only node in this switch that is also given this.Book.
			return new BondFunctions.RangeVisitor(this.Book, op, args);
		case 345:
		case 346:
			return new BondFunctions.CountIfSumIfFunction(op, args, code);
		case 347:
			return new BondFunctions.CountBlankFunction(op, args);
		case 354:
			return new BondFunctions.RomanNumeralFunction(op, args);
		case 359:
			return new BondFunctions.HyperlinkFunction(op, args);
		case 364:
		case 365:
		case 366:
		case 367:
			return new BondFunctions.VarianceFunction(op, args, code, true);
		default:
			// Codes matched by neither switch end here in the same ᢍ node type as
			// CreateFunctionNode's fallback, this time with the caller's array.
			return new BondFunctions.ᢍ(op, args, code);
		}
	}

	/// <summary>
	/// PrepareComparison may replace left and right through ref, and it sets a variant flag and a
	/// constant. Every branch then builds ComparisonNode&lt;TOperator&gt; from the operands as
	/// PrepareComparison left them. The flags and the constant therefore do not change which type
	/// is returned.
	/// </summary>
	internal BondFunctions.Expression CreateComparisonNode<TOperator>(BondFunctions.Criteria.CriteriaOperator op, BondFunctions.Expression left, BondFunctions.Expression right, int position) where TOperator : BondFunctions.ComparisonKind, new()
	{
		bool variant;
		bool unusedFlag;
		// constant is passed by ref, so it must be assigned before the call. It starts at 0.0.
		double constant = 0.0;
		if (this.PrepareComparison(ref left, ref right, position, out variant, out unusedFlag, ref constant))
		{
			if (variant)
			{
				if (constant != 0.0)
				{
					return new BondFunctions.ComparisonNode<TOperator>(op, left, right);
				}
				return new BondFunctions.ComparisonNode<TOperator>(op, left, right);
			}
			else
			{
				if (constant != 0.0)
				{
					return new BondFunctions.ComparisonNode<TOperator>(op, left, right);
				}
				return new BondFunctions.ComparisonNode<TOperator>(op, left, right);
			}
		}
		else
		{
			return new BondFunctions.ComparisonNode<TOperator>(op, left, right);
		}
	}

	/// <summary>
	/// Uses the same preparation as CreateComparisonNode. Every outcome yields a MultiplyExpr over
	/// the left and right values after PrepareComparison has run.
	/// </summary>
	internal BondFunctions.Expression CreateBinaryNode(BondFunctions.Expression left, BondFunctions.Expression right, int position)
	{
		bool variant;
		bool unusedFlag;
		double constant = 0.0;
		if (this.PrepareComparison(ref left, ref right, position, out variant, out unusedFlag, ref constant))
		{
			if (!variant)
			{
				return new BondFunctions.MultiplyExpr(left, right);
			}
			return new BondFunctions.MultiplyExpr(left, right);
		}
		else
		{
			return new BondFunctions.MultiplyExpr(left, right);
		}
	}

	/// <summary>
	/// When the exponent IsLogicalNode and the base does not, the exponent is evaluated once here.
	/// Without an error, a PowerExpr is built straight from the given nodes, whatever the value:
	/// 2.0, 3.0, 0.5 and, for example, 1.0 all end in the same type. If the test fails or
	/// evaluation reports an error, the operands are normalized and read back from the stack.
	/// </summary>
	internal BondFunctions.Expression CreatePowerNode(BondFunctions.Expression baseNode, BondFunctions.Expression exponent, int position)
	{
		if (exponent.IsLogicalNode() && !baseNode.IsLogicalNode())
		{
			this.Context.Context.ᜯ();
			// Evaluation works on this.Context.Context by ref. HasNoError is checked afterwards to
			// decide whether the value is used at all.
			double value = exponent.EvaluateAsDoubleValue(ref this.Context.Context);
			if (this.Context.Context.HasNoError())
			{
				if (value >= 2.0)
				{
					if (value == 2.0)
					{
						return new BondFunctions.PowerExpr(baseNode, exponent);
					}
					if (value == 3.0)
					{
						return new BondFunctions.PowerExpr(baseNode, exponent);
					}
				}
				else if (value == 0.5)
				{
					return new BondFunctions.PowerExpr(baseNode, exponent);
				}
				return new BondFunctions.PowerExpr(baseNode, exponent);
			}
		}
		// This path ignores the baseNode and exponent arguments. It reads the two slots at
		// position and position + 1 after normalization, so the caller must have left both
		// operands there.
		this.NormalizeOperands(position, 2);
		return new BondFunctions.PowerExpr(this.OperandStack[position], this.OperandStack[position + 1]);
	}

	/// <summary>
	/// Chooses the node by whether a sheet is given and whether op, read as an int, equals 68. With
	/// a null sheet, a NameNode or CellValueNode is built from the position alone, and extra is not
	/// passed. With a sheet, the sheet nodes also receive extra.
	/// </summary>
	internal BondFunctions.Expression CreateReferenceNode(BondFunctions.Criteria.CriteriaOperator op, Worksheet2 sheet, int row, bool rowRelative, int column, bool columnRelative, bool extra)
	{
		if (sheet == null)
		{
			if ((int) (op) != 68)
			{
				return new BondFunctions.NameNode(op, row, rowRelative, column, columnRelative);
			}
			return new BondFunctions.CellValueNode(row, rowRelative, column, columnRelative);
		}
		else if (rowRelative && columnRelative)
		{
			if ((int) (op) != 68)
			{
				// In this branch both relative flags are known to be true, so literal true values
				// are passed. The result matches what the else branch would build.
				return new BondFunctions.SheetCellNode(op, sheet, row, true, column, true, extra);
			}
			return new BondFunctions.SheetCellValueNode(sheet, row, true, column, true, extra);
		}
		else
		{
			if ((int) (op) != 68)
			{
				return new BondFunctions.SheetCellNode(op, sheet, row, rowRelative, column, columnRelative, extra);
			}
			return new BondFunctions.SheetCellValueNode(sheet, row, rowRelative, column, columnRelative, extra);
		}
	}

	/// <summary>
	/// op is compared with CriteriaOperator.ᝄ. When they are equal, the value-node variant is
	/// built, and it is not given op.
	/// </summary>
	internal BondFunctions.Expression CreateAreaNode(BondFunctions.Criteria.CriteriaOperator op, BondFunctions.AreaReference area, int row, bool rowRelative, int column, bool columnRelative, bool extra)
	{
		if (op != BondFunctions.Criteria.CriteriaOperator.ᝄ)
		{
			return new BondFunctions.RangeToken(op, area, row, rowRelative, column, columnRelative, extra);
		}
		return new BondFunctions.RangeTokenValueNode(area, row, rowRelative, column, columnRelative, extra);
	}

	/// <summary>
	/// If buffer.ᜆ() returns a nonzero value, an ArrayFormula is built from the buffer, using the
	/// nested xe type when context.Date1904 is set. Otherwise NodeFactoryInstance is returned.
	/// </summary>
	internal BondFunctions.Expression CreateEmptyOrValueNode(ref CharBuffer buffer, global::EvaluationContext context)
	{
		if (buffer.ᜆ() != 0)
		{
			if (!context.Date1904)
			{
				return new BondFunctions.ArrayFormula(buffer);
			}
			return new BondFunctions.ArrayFormula.xe(buffer);
		}
		return this.NodeFactoryInstance;
	}

	/// <summary>
	/// Follows the same pattern as CreateEmptyOrValueNode, but reads from a cursor. When cursor.ᜅ()
	/// returns false, an ArrayFormula or its xe variant is built depending on Date1904. When it
	/// returns true, NodeFactoryInstance is returned.
	/// </summary>
	internal BondFunctions.Expression CreateTokenNode(ref FormatCursor cursor, global::EvaluationContext context)
	{
		if (!cursor.ᜅ())
		{
			if (!context.Date1904)
			{
				return new BondFunctions.ArrayFormula(ref cursor);
			}
			return new BondFunctions.ArrayFormula.xe(ref cursor);
		}
		return this.NodeFactoryInstance;
	}

	/// <summary>
	/// Here the preparation does change the result. A true PrepareComparison yields ᣁ when variant
	/// is set and ᣂ otherwise, and both receive the constant it produced. A false result yields ᢿ,
	/// which gets no constant.
	/// </summary>
	internal BondFunctions.Expression CreateArithmeticNode(BondFunctions.Expression left, BondFunctions.Expression right, int position)
	{
		bool variant;
		bool unusedFlag;
		double constant = 0.0;
		if (this.PrepareComparison(ref left, ref right, position, out variant, out unusedFlag, ref constant))
		{
			if (variant)
			{
				return new BondFunctions.ᣁ(left, right, constant);
			}
			return new BondFunctions.ᣂ(left, right, constant);
		}
		else
		{
			return new BondFunctions.ᢿ(left, right);
		}
	}

	/// <summary>
	/// Runs Recalculate with both flags false, then calls ᜱ on the context, in that order.
	/// </summary>
	internal void FinishCalculation()
	{
		this.Recalculate(false, false);
		this.Context.Context.ᜱ();
	}

	/// <summary>
	/// The formula text goes into the Book's formulaBuffer, which is shared through Book rather
	/// than created per call. A FormatCursor is built over codeMap and that buffer, and '=' is
	/// passed to cursor.ᜁ before parsing starts.
	/// </summary>
	internal BondFunctions.Expression ParseFormula(CodeMap codeMap, string formula, Worksheet2 sheet, int row, int column, ItemState mode, SpreadsheetGear.ReferenceStyle referenceStyle, Worksheet2 baseSheet, CellRefContext.ParseState state, bool option1, bool option2, bool postProcess, bool option3)
	{
		this.Book.formulaBuffer.ᜅ(formula);
		FormatCursor cursor = new FormatCursor(codeMap, this.Book.formulaBuffer);
		cursor.ᜁ('=');
		return this.ParseTokens(ref cursor, sheet, row, column, mode, referenceStyle, baseSheet, state, option1, option2, postProcess, option3);
	}

	/// <summary>
	/// Calls ᜍ or ᜎ depending on isSuspended. It then sets IsInterningDisabled and makes sheet.dir
	/// the calc book for the duration of ReferenceContext.ParseFormula. sheet is dereferenced
	/// before the try block, so it must not be null.
	/// </summary>
	internal BondFunctions.Expression ParseTokens(ref FormatCursor cursor, Worksheet2 sheet, int row, int column, ItemState mode, SpreadsheetGear.ReferenceStyle referenceStyle, Worksheet2 baseSheet, CellRefContext.ParseState state, bool option1, bool option2, bool postProcess, bool option3)
	{
		if (this.isSuspended)
		{
			this.ᜍ();
		}
		else
		{
			this.ᜎ();
		}
		this.IsInterningDisabled = true;
		this.Context.Context.SetCalcBook(sheet.dir);
		try
		{
			BondFunctions.Expression expression = this.ReferenceContext.ParseFormula(this, ref cursor, sheet, row, column, mode, referenceStyle, baseSheet, state, option1, option2, option3);
			// Both resets happen before post-processing. As a result, eat and ᜀ run with
			// IsInterningDisabled false and no calc book set.
			this.Context.Context.SetCalcBook(null);
			this.IsInterningDisabled = false;
			if (expression != null)
			{
				// A non-null result is passed through expression.eat(this) and then through ᜀ
				// together with mode and postProcess. Only a null result calls EndSession on this
				// path.
				return this.ᜀ(expression.eat(this), mode, postProcess);
			}
			this.EndSession();
			return null;
		}
		catch (System.Exception ex)
		{
			this.Context.Context.SetCalcBook(null);
			this.IsInterningDisabled = false;
			this.EndSession();
			throw ex;
		}
	}

	/// <summary>
	/// Returns IsInterningDisabled as it was and then clears it. If the flag was true, the first
	/// call returns true and an immediate second call returns false.
	/// </summary>
	internal bool ConsumeBusyFlag()
	{
		bool previous = this.IsInterningDisabled;
		this.IsInterningDisabled = false;
		return previous;
	}

	internal void SetBusy(bool value)
	{
		this.IsInterningDisabled = value;
	}

	internal void EndSession()
	{
		this.Session.ᜁ();
	}

	/// <summary>
	/// The object casts make this a reference comparison. If function is the very instance held in
	/// pendingFunction, only that field is cleared and customFunctions is left alone. Any other
	/// instance, including an equal but distinct one, is removed from customFunctions by Name.
	/// </summary>
	internal void RemoveCustomFunction(SpreadsheetGear.CustomFunctions.Function function)
	{
		if ((object)function != (object)this.pendingFunction)
		{
			this.customFunctions.Remove(function.Name);
		}
		else
		{
			this.pendingFunction = null;
		}
		// Whichever branch ran above, a nonzero Book.CalculationState() leads to MarkInvalidated
		// and then ddn.
		if (this.Book.CalculationState() != 0)
		{
			this.MarkInvalidated();
			this.ddn();
		}
	}

	/// <summary>
	/// Removes the node from cellSubscribers. It is the counterpart for single-node entries, while
	/// RemoveReference handles range entries.
	/// </summary>
	internal void RemoveNodeFromCache(BondFunctions.Expression node)
	{
		this.cellSubscribers.Remove(node);
	}

	/// <summary>
	/// Removes the reference from rangeSubscribers only. cellSubscribers is not touched.
	/// </summary>
	internal void RemoveReference(BondFunctions.RefCountedReference reference)
	{
		this.rangeSubscribers.Remove(reference);
	}
}
