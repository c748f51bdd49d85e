internal partial class BondFunctions {
    /// <summary>
    /// Builds the evaluation node for an extended-function call. It walks down from expression to
    /// the reference node that identifies the function, looks the function up, checks the argument
    /// count, then picks a node class by FuncId. It returns null in three cases: when
    /// CalcEngine.gkq is false, when the lookup finds nothing, or when the id has no case in the
    /// switch. Callers must therefore handle null as well as an ArgumentCountError node.
    /// </summary>
    internal static Expression CreateFunction(
      EvaluationContext context,
      Criteria.CriteriaOperator criteriaOperator,
      Expression[] args,
      Expression expression)
    {
      // The engine taken from the context is handed to every node built below, including the
      // argument-count error node, so all of them share one engine instance.
      CalculationEngine engine = context.dcg();
      // This guard comes before the tree walk, so when gkq is false nothing is inspected or looked
      // up and the caller gets null.
      if (!CalcEngine.gkq)
        return null;
      // cursor is only written through the out arguments inside the loop. The loop can leave only
      // through those two breaks, so the compiler accepts its use after the loop.
      FormatCursor cursor;
      Expression current = expression;
      // The loop's only exits are the two reference-node cases. The expression passed in must
      // therefore lead, by repeatedly following emm(0), to a CellReferenceNode or an
      // AreaReferenceNode.
      while (true)
      {
        // Cell references are tested before area references at each level. The first node of
        // either kind met on the emm(0) chain supplies the cursor.
        if (current is CellReferenceNode cellNode)
        {
          cellNode.ᜀ(out cursor);
          break;
        }
        if (current is AreaReferenceNode areaNode)
        {
          areaNode.ᜀ(out cursor);
          break;
        }
        // Neither reference type matched at this level, so the walk moves to emm(0) and tests
        // again.
        current = current.emm(0);
      }
      // ᜋ() is called on the cursor after the walk and before the cursor is passed to Lookup. Keep
      // this order when changing how the cursor is obtained.
      cursor.ᜋ();
      // The cursor is resolved against the static CalculationEngine.fju table, which is shared by
      // every call. A null result means no extended function matches, and the method returns null.
      ExtendedFunction function = CalculationEngine.fju.Lookup(cursor);
      if (function == null)
        return null;
      // Both bounds are inclusive. For example, with MinArgs 2 and MaxArgs 3, calls with 2 or 3
      // arguments go on to the switch, while 1 or 4 arguments produce an ArgumentCountError. That
      // error node also receives the function record, so the count failure is still an expression
      // node and not an exception.
      if (args.Length < function.MinArgs || args.Length > (function).MaxArgs)
        return new ArgumentCountError(engine, criteriaOperator, args, expression, function);
      // Each case builds one node class from the same engine, operator, argument array and
      // expression. Cases that pass context.Date1904 give the node the workbook's date-system flag
      // along with its date arguments. A FuncId with no case here falls to the default and yields
      // null, even though Lookup found the function.
      switch (function.FuncId)
      {
        case ATFuncNum.RANDBETWEEN:
          return new RandBetweenFunction(engine, criteriaOperator, args, expression);
        case ATFuncNum.QUOTIENT:
          return new QuotientFunction(engine, criteriaOperator, args, expression);
        case ATFuncNum.SQRTPI:
          return new SqrtPiFunction(engine, criteriaOperator, args, expression);
        case ATFuncNum.FACTDOUBLE:
          return new FactDoubleFunction(engine, criteriaOperator, args, expression);
        case ATFuncNum.MROUND:
          return new MRoundFunction(engine, criteriaOperator, args, expression);
        case ATFuncNum.ISEVEN:
          return new IsEvenFunction(engine, criteriaOperator, args, expression);
        case ATFuncNum.ISODD:
          return new IsOddFunction(engine, criteriaOperator, args, expression);
        // XIRR is the first of the date-sensitive cases. From here on, any case whose constructor
        // takes context.Date1904 reads it once, at construction, from the context passed in.
        case ATFuncNum.XIRR:
          return new XirrFunction(engine, criteriaOperator, args, expression, context.Date1904);
        case ATFuncNum.XNPV:
          return new XnpvFunction(engine, criteriaOperator, args, expression, context.Date1904);
        case ATFuncNum.GCD:
          return new GcdFunction(engine, criteriaOperator, args, expression);
        case ATFuncNum.LCM:
          return new LcmFunction(engine, criteriaOperator, args, expression);
        case ATFuncNum.SERIESSUM:
          return new SeriesSumFunction(engine, criteriaOperator, args, expression);
        case ATFuncNum.EDATE:
          return new AddMonthsFunction(engine, criteriaOperator, args, expression, context.Date1904);
        case ATFuncNum.EOMONTH:
          return new EndOfMonthFunction(engine, criteriaOperator, args, expression, context.Date1904);
        case ATFuncNum.YEARFRAC:
          return new YearFracFunction(engine, criteriaOperator, args, expression, context.Date1904);
        case ATFuncNum.WEEKNUM:
          return new WeekNumFunction(engine, criteriaOperator, args, expression, context.Date1904);
        case ATFuncNum.NETWORKDAYS:
          return new NetworkDaysFunction(engine, criteriaOperator, args, expression, context.Date1904);
        case ATFuncNum.WORKDAY:
          return new WorkdayFunction(engine, criteriaOperator, args, expression, context.Date1904);
        case ATFuncNum.ACCRINT:
          return new AccrIntFunction(engine, criteriaOperator, args, expression, context.Date1904);
        case ATFuncNum.ACCRINTM:
          return new AccrIntMFunction(engine, criteriaOperator, args, expression, context.Date1904);
        case ATFuncNum.COUPDAYBS:
          return new CouponDaysBeforeFunction(engine, criteriaOperator, args, expression, context.Date1904);
        case ATFuncNum.COUPDAYS:
          return new CouponDaysFunction(engine, criteriaOperator, args, expression, context.Date1904);
        case ATFuncNum.COUPDAYSNC:
          return new CouponDaysNcFunction(engine, criteriaOperator, args, expression, context.Date1904);
        case ATFuncNum.COUPNCD:
          return new CouponNcdFunction(engine, criteriaOperator, args, expression, context.Date1904);
        case ATFuncNum.COUPNUM:
          return new CouponNumFunction(engine, criteriaOperator, args, expression, context.Date1904);
        case ATFuncNum.COUPPCD:
          return new CouponPcdFunction(engine, criteriaOperator, args, expression, context.Date1904);
        case ATFuncNum.CUMIPMT:
          return new CumIpmtFunction(engine, criteriaOperator, args, expression);
        case ATFuncNum.CUMPRINC:
          return new CumPrincFunction(engine, criteriaOperator, args, expression);
        case ATFuncNum.BESSELI:
          return new BesselIFunction(engine, criteriaOperator, args, expression);
        case ATFuncNum.BESSELJ:
          return new BesselJFunction(engine, criteriaOperator, args, expression);
        case ATFuncNum.BESSELK:
          return new BesselK(engine, criteriaOperator, args, expression);
        case ATFuncNum.BESSELY:
          return new BesselY(engine, criteriaOperator, args, expression);
        case ATFuncNum.COMPLEX:
          return new ComplexFunction(engine, criteriaOperator, args, expression);
        case ATFuncNum.IFERROR:
          return new IfErrorFunction(engine, criteriaOperator, args, expression);
        case ATFuncNum.IMABS:
          return new ImAbsFunction(engine, criteriaOperator, args, expression);
        case ATFuncNum.IMAGINARY:
          return new ImaginaryFunction(engine, criteriaOperator, args, expression);
        case ATFuncNum.IMARGUMENT:
          return new ImArgumentFunction(engine, criteriaOperator, args, expression);
        case ATFuncNum.IMCONJUGATE:
          return new ImConjugateFunction(engine, criteriaOperator, args, expression);
        case ATFuncNum.IMCOS:
          return new ImCosFunction(engine, criteriaOperator, args, expression);
        case ATFuncNum.IMDIV:
          return new ImDivFunction(engine, criteriaOperator, args, expression);
        case ATFuncNum.IMEXP:
          return new ImExpFunction(engine, criteriaOperator, args, expression);
        case ATFuncNum.IMLN:
          return new ImLnFunction(engine, criteriaOperator, args, expression);
        case ATFuncNum.IMLOG10:
          return new DeltaUnaryFunction(engine, criteriaOperator, args, expression);
        case ATFuncNum.IMLOG2:
          return new ImLog2Function(engine, criteriaOperator, args, expression);
        case ATFuncNum.IMPOWER:
          return new ImPowerFunction(engine, criteriaOperator, args, expression);
        case ATFuncNum.IMPRODUCT:
          return new ImProductFunction(engine, criteriaOperator, args, expression);
        case ATFuncNum.IMREAL:
          return new ImRealFunction(engine, criteriaOperator, args, expression);
        case ATFuncNum.IMSIN:
          return new ImSinFunction(engine, criteriaOperator, args, expression);
        case ATFuncNum.IMSQRT:
          return new ImSqrtFunction(engine, criteriaOperator, args, expression);
        case ATFuncNum.IMSUB:
          return new BinaryOperandFunction(engine, criteriaOperator, args, expression);
        case ATFuncNum.IMSUM:
          return new ImSumFunction(engine, criteriaOperator, args, expression);
        case ATFuncNum.BIN2DEC:
          return new Bin2DecFunction(engine, criteriaOperator, args, expression);
        case ATFuncNum.BIN2HEX:
          return new BaseConverter(engine, criteriaOperator, args, expression);
        case ATFuncNum.BIN2OCT:
          return new Bin2OctFunction(engine, criteriaOperator, args, expression);
        case ATFuncNum.DEC2BIN:
          return new Dec2BinFunction(engine, criteriaOperator, args, expression);
        case ATFuncNum.DEC2HEX:
          return new Dec2HexFunction(engine, criteriaOperator, args, expression);
        case ATFuncNum.DEC2OCT:
          return new Dec2OctFunction(engine, criteriaOperator, args, expression);
        case ATFuncNum.HEX2BIN:
          return new Hex2BinFunction(engine, criteriaOperator, args, expression);
        case ATFuncNum.HEX2DEC:
          return new Hex2DecFunction(engine, criteriaOperator, args, expression);
        case ATFuncNum.HEX2OCT:
          return new Hex2OctFunction(engine, criteriaOperator, args, expression);
        case ATFuncNum.OCT2BIN:
          return new Oct2BinFunction(engine, criteriaOperator, args, expression);
        case ATFuncNum.OCT2DEC:
          return new Oct2DecFunction(engine, criteriaOperator, args, expression);
        case ATFuncNum.OCT2HEX:
          return new Oct2HexFunction(engine, criteriaOperator, args, expression);
        case ATFuncNum.TBILLEQ:
          return new TBillEqFunction(engine, criteriaOperator, args, expression, context.Date1904);
        case ATFuncNum.TBILLPRICE:
          return new TBillPrice(engine, criteriaOperator, args, expression, context.Date1904);
        case ATFuncNum.TBILLYIELD:
          return new TBillMoneyMarketYield(engine, criteriaOperator, args, expression, context.Date1904);
        // ERF and ERF_PRECISE share ErfFunction. The only difference between the two cases is the
        // trailing integer passed to the constructor.
        case ATFuncNum.ERF:
          return new ErfFunction(engine, criteriaOperator, args, expression, 59);
        case ATFuncNum.ERF_PRECISE:
          return new ErfFunction(engine, criteriaOperator, args, expression, 60);
        case ATFuncNum.ERFC:
          return new ErfcFunction(engine, criteriaOperator, args, expression);
        // ERFC_PRECISE builds exactly the same node, with the same arguments, as ERFC, so the two
        // ids evaluate identically through this factory.
        case ATFuncNum.ERFC_PRECISE:
          return new ErfcFunction(engine, criteriaOperator, args, expression);
        case ATFuncNum.EFFECT:
          return new CompoundInterest(engine, criteriaOperator, args, expression);
        case ATFuncNum.NOMINAL:
          return new CompoundRateInverse(engine, criteriaOperator, args, expression);
        case ATFuncNum.DELTA:
          return new DeltaFunction(engine, criteriaOperator, args, expression);
        case ATFuncNum.GESTEP:
          return new GeStepFunction(engine, criteriaOperator, args, expression);
        case ATFuncNum.DOLLARDE:
          return new DollarDeFunction(engine, criteriaOperator, args, expression);
        case ATFuncNum.DOLLARFR:
          return new DollarFrFunction(engine, criteriaOperator, args, expression);
        case ATFuncNum.CONVERT:
          return new ConvertFunction(engine, criteriaOperator, args, expression);
        case ATFuncNum.PRICE:
          return new PriceFunction(engine, criteriaOperator, args, expression, context.Date1904);
        case ATFuncNum.YIELD:
          return new YieldFunction(engine, criteriaOperator, args, expression, context.Date1904);
        case ATFuncNum.ODDFPRICE:
          return new OddFPriceFunction(engine, criteriaOperator, args, expression, context.Date1904);
        case ATFuncNum.ODDFYIELD:
          return new OddFYieldFunction(engine, criteriaOperator, args, expression, context.Date1904);
        case ATFuncNum.ODDLPRICE:
          return new OddLPriceFunction(engine, criteriaOperator, args, expression, context.Date1904);
        case ATFuncNum.ODDLYIELD:
          return new OddLYieldFunction(engine, criteriaOperator, args, expression, context.Date1904);
        case ATFuncNum.PRICEMAT:
          return new AccruedYieldFunction(engine, criteriaOperator, args, expression, context.Date1904);
        case ATFuncNum.PRICEDISC:
          return new PriceDiscFunction(engine, criteriaOperator, args, expression, context.Date1904);
        case ATFuncNum.YIELDMAT:
          return new RelativeReturnFunction(engine, criteriaOperator, args, expression, context.Date1904);
        case ATFuncNum.YIELDDISC:
          return new GrowthRatioFunction(engine, criteriaOperator, args, expression, context.Date1904);
        case ATFuncNum.INTRATE:
          return new IntRateFunction(engine, criteriaOperator, args, expression, context.Date1904);
        case ATFuncNum.DISC:
          return new DecayRatioFunction(engine, criteriaOperator, args, expression, context.Date1904);
        case ATFuncNum.RECEIVED:
          return new DiscountFactorFunction(engine, criteriaOperator, args, expression, context.Date1904);
        case ATFuncNum.DURATION:
          return new DurationFunction(engine, criteriaOperator, args, expression, context.Date1904);
        case ATFuncNum.MDURATION:
          return new MDurationFunction(engine, criteriaOperator, args, expression, context.Date1904);
        case ATFuncNum.AMORDEGRC:
          return new AmorDegrcFunction(engine, criteriaOperator, args, expression, context.Date1904);
        case ATFuncNum.AMORLINC:
          return new AmorLincFunction(engine, criteriaOperator, args, expression, context.Date1904);
        case ATFuncNum.MULTINOMIAL:
          return new MultinomialFunction(engine, criteriaOperator, args, expression);
        case ATFuncNum.FVSCHEDULE:
          return new FvScheduleFunction(engine, criteriaOperator, args, expression);
        case ATFuncNum.AVERAGEIFS:
          return new AverageIfsFunction(engine, criteriaOperator, args, expression);
        case ATFuncNum.COUNTIFS:
          return new CountIfsFunction(engine, criteriaOperator, args, expression);
        case ATFuncNum.SUMIFS:
          return new SumIfsFunction(engine, criteriaOperator, args, expression);
        case ATFuncNum.AVERAGEIF:
          return new AverageIfFunction(engine, criteriaOperator, args, expression);
        case ATFuncNum.BETA_DIST:
          return new BetaDistFunction(engine, criteriaOperator, args, expression);
        case ATFuncNum.BETA_INV:
          return new BetaInvFunction(engine, criteriaOperator, args, expression);
        case ATFuncNum.BINOM_DIST:
          return new BinomDistFunction(engine, criteriaOperator, args, expression);
        case ATFuncNum.BINOM_INV:
          return new BinomInvFunction(engine, criteriaOperator, args, expression);
        case ATFuncNum.CHISQ_DIST:
          return new ChiSqDistFunction(engine, criteriaOperator, args, expression);
        case ATFuncNum.CHISQ_DIST_RT:
          return new ChiSqDistRtFunction(engine, criteriaOperator, args, expression);
        case ATFuncNum.CHISQ_INV:
          return new ChiSqInvFunction(engine, criteriaOperator, args, expression);
        case ATFuncNum.CHISQ_INV_RT:
          return new ChiSqInvRtFunction(engine, criteriaOperator, args, expression);
        case ATFuncNum.CHISQ_TEST:
          return new ChiSqTestFunction(engine, criteriaOperator, args, expression);
        case ATFuncNum.CONFIDENCE_NORM:
          return new ConfidenceNormFunction(engine, criteriaOperator, args, expression);
        case ATFuncNum.CONFIDENCE_T:
          return new ConfidenceTFunction(engine, criteriaOperator, args, expression);
        // Both covariance ids share CovarianceFunction and differ only in the integer passed last.
        case ATFuncNum.COVARIANCE_P:
          return new CovarianceFunction(engine, criteriaOperator, args, expression, 37);
        case ATFuncNum.COVARIANCE_S:
          return new CovarianceFunction(engine, criteriaOperator, args, expression, 38);
        case ATFuncNum.EXPON_DIST:
          return new ExponDistFunction(engine, criteriaOperator, args, expression);
        case ATFuncNum.F_DIST:
          return new FDistFunction(engine, criteriaOperator, args, expression);
        case ATFuncNum.F_DIST_RT:
          return new FDistRtFunction(engine, criteriaOperator, args, expression);
        case ATFuncNum.F_INV:
          return new FInvFunction(engine, criteriaOperator, args, expression);
        case ATFuncNum.F_INV_RT:
          return new FDistributionInverseFunction(engine, criteriaOperator, args, expression);
        case ATFuncNum.GAMMA_DIST:
          return new GammaDistFunction(engine, criteriaOperator, args, expression);
        case ATFuncNum.GAMMA_INV:
          return new GammaInvFunction(engine, criteriaOperator, args, expression);
        case ATFuncNum.GAMMALN_PRECISE:
          return new GammaLnPreciseFunction(engine, criteriaOperator, args, expression);
        case ATFuncNum.HYPGEOM_DIST:
          return new HypgeomDistFunction(engine, criteriaOperator, args, expression);
        case ATFuncNum.LOGNORM_DIST:
          return new LognormDistFunction(engine, criteriaOperator, args, expression);
        case ATFuncNum.LOGNORM_INV:
          return new LognormInvFunction(engine, criteriaOperator, args, expression);
        case ATFuncNum.NEGBINOM_DIST:
          return new NegBinomDistFunction(engine, criteriaOperator, args, expression);
        case ATFuncNum.NORM_DIST:
          return new NormDistFunction(engine, criteriaOperator, args, expression);
        case ATFuncNum.NORM_INV:
          return new NormInvFunction(engine, criteriaOperator, args, expression);
        case ATFuncNum.NORM_S_DIST:
          return new NormSDistFunction(engine, criteriaOperator, args, expression);
        case ATFuncNum.NORM_S_INV:
          return new NormSInvFunction(engine, criteriaOperator, args, expression);
        case ATFuncNum.POISSON_DIST:
          return new PoissonDistFunction(engine, criteriaOperator, args, expression);
        case ATFuncNum.T_DIST:
          return new TDistFunction(engine, criteriaOperator, args, expression);
        case ATFuncNum.T_DIST_2T:
          return new TDist2TFunction(engine, criteriaOperator, args, expression);
        case ATFuncNum.T_DIST_RT:
          return new TDistRtFunction(engine, criteriaOperator, args, expression);
        case ATFuncNum.T_INV:
          return new TInvFunction(engine, criteriaOperator, args, expression);
        case ATFuncNum.T_INV_2T:
          return new TInv2TFunction(engine, criteriaOperator, args, expression);
        case ATFuncNum.WEIBULL_DIST:
          return new WeibullDistFunction(engine, criteriaOperator, args, expression);
        // Four ids share DispersionFunction and differ only in the integer passed last. Changing
        // one of these integers changes which of the four the node behaves as.
        case ATFuncNum.STDEV_P:
          return new DispersionFunction(engine, criteriaOperator, args, expression, 144);
        case ATFuncNum.STDEV_S:
          return new DispersionFunction(engine, criteriaOperator, args, expression, 145);
        case ATFuncNum.VAR_P:
          return new DispersionFunction(engine, criteriaOperator, args, expression, 156);
        case ATFuncNum.VAR_S:
          return new DispersionFunction(engine, criteriaOperator, args, expression, 157);
        case ATFuncNum.F_TEST:
          return new FTestFunction(engine, criteriaOperator, args, expression);
        case ATFuncNum.T_TEST:
          return new TTestFunction(engine, criteriaOperator, args, expression);
        case ATFuncNum.Z_TEST:
          return new ZTestFunction(engine, criteriaOperator, args, expression);
        case ATFuncNum.MODE_SNGL:
          return new ModeSnglFunction(engine, criteriaOperator, args, expression);
        case ATFuncNum.MODE_MULT:
          return new ModeMultFunction(engine, criteriaOperator, args, expression);
        // PercentileFunction serves both the percentile and the quartile ids, in their INC and EXC
        // forms. The trailing integer is the only thing that tells the four cases apart.
        case ATFuncNum.PERCENTILE_INC:
          return new PercentileFunction(engine, criteriaOperator, args, expression, 127);
        case ATFuncNum.PERCENTILE_EXC:
          return new PercentileFunction(engine, criteriaOperator, args, expression, 126);
        case ATFuncNum.QUARTILE_INC:
          return new PercentileFunction(engine, criteriaOperator, args, expression, 135);
        case ATFuncNum.QUARTILE_EXC:
          return new PercentileFunction(engine, criteriaOperator, args, expression, 134);
        // Both percent-rank ids share PercentRankFunction and differ only in the integer passed
        // last.
        case ATFuncNum.PERCENTRANK_INC:
          return new PercentRankFunction(engine, criteriaOperator, args, expression, 129);
        case ATFuncNum.PERCENTRANK_EXC:
          return new PercentRankFunction(engine, criteriaOperator, args, expression, 128);
        // RANK_EQ and RANK_AVG share RankFunction and differ only in the integer passed last.
        case ATFuncNum.RANK_EQ:
          return new RankFunction(engine, criteriaOperator, args, expression, 139);
        case ATFuncNum.RANK_AVG:
          return new RankFunction(engine, criteriaOperator, args, expression, 138);
        case ATFuncNum.NETWORKDAYS_INTL:
          return new NetworkDaysIntlFunction(engine, criteriaOperator, args, expression, context.Date1904);
        case ATFuncNum.WORKDAY_INTL:
          return new WorkdayIntlFunction(engine, criteriaOperator, args, expression, context.Date1904);
        case ATFuncNum.CEILING_PRECISE:
          return new CeilingPreciseFunction(engine, criteriaOperator, args, expression);
        case ATFuncNum.FLOOR_PRECISE:
          return new FloorPreciseFunction(engine, criteriaOperator, args, expression);
        case ATFuncNum.AGGREGATE:
          return new AggregateFunction(engine, criteriaOperator, args, expression);
        case ATFuncNum.BAHTTEXT:
          return new BahtTextFunction(engine, criteriaOperator, args, expression);
        case ATFuncNum.CUBEKPIMEMBER:
          return new CubeKpiMemberFunction(engine, criteriaOperator, args, expression);
        case ATFuncNum.CUBEMEMBER:
          return new CubeMemberFunction(engine, criteriaOperator, args, expression);
        case ATFuncNum.CUBEMEMBERPROPERTY:
          return new CubeMemberPropertyFunction(engine, criteriaOperator, args, expression);
        case ATFuncNum.CUBERANKEDMEMBER:
          return new CubeRankedMemberFunction(engine, criteriaOperator, args, expression);
        case ATFuncNum.CUBESET:
          return new CubeSetFunction(engine, criteriaOperator, args, expression);
        case ATFuncNum.CUBESETCOUNT:
          return new CubeSetCountFunction(engine, criteriaOperator, args, expression);
        case ATFuncNum.CUBEVALUE:
          return new CubeValueFunction(engine, criteriaOperator, args, expression);
        case ATFuncNum.SQL_REQUEST:
          return new SqlRequestFunction(engine, criteriaOperator, args, expression);
        // This default returns the same null as a failed lookup, so a caller cannot tell an
        // unknown function from a known one that has no node class here.
        default:
          return null;
      }
    }

    /// <summary>
    /// Returns entry index from one of two month tables: eag when DateValue.IsLegacyLeapYear
    /// reports a leap year, and eaf otherwise. index is not checked here, so a value outside the
    /// selected array throws IndexOutOfRangeException.
    /// </summary>
    private static int LookupMonthTableLegacy(int year, int index)
    {
      if (!DateValue.IsLegacyLeapYear(year))
        return eaf[index];
      return eag[index];
    }

    /// <summary>
    /// Same selection as LookupMonthTableLegacy, but the leap-year choice comes from
    /// DateValue.IsGregorianLeapYear. The two methods return different entries only for years on
    /// which the two predicates disagree.
    /// </summary>
    private static int LookupMonthTable(int year, int index)
    {
      if (!DateValue.IsGregorianLeapYear(year))
        return eaf[index];
      return eag[index];
    }

    /// <summary>
    /// Forwards to the expression's own integer evaluation. The evaluation state is passed by ref,
    /// so any change the expression makes to it is visible to the caller afterwards.
    /// </summary>
    internal static int EvaluateInt(ref CalculationEngine.EvalState state, Expression expression)
    {
      return expression.ent(ref state);
    }

    /// <summary>
    /// Forwards to EvaluateAsDoubleValue on the expression, with the same shared ref state as the
    /// other evaluators.
    /// </summary>
    internal static double EvaluateDouble(ref CalculationEngine.EvalState state, Expression expression)
    {
      return expression.EvaluateAsDoubleValue(ref state);
    }

    /// <summary>
    /// defaultValue is a value parameter that is passed by ref to enx. If enx writes to it, only
    /// this method's local copy changes, never the caller's variable.
    /// </summary>
    internal static double EvaluateDoubleWithDefault(ref CalculationEngine.EvalState state, Expression expression, double defaultValue)
    {
      return expression.enx(ref state, ref defaultValue);
    }

    /// <summary>
    /// Boolean counterpart of the expression evaluators, forwarding to ឥ with the shared state.
    /// </summary>
    internal static bool EvaluateBool(ref CalculationEngine.EvalState state, Expression expression)
    {
      return expression.ឥ(ref state);
    }

    /// <summary>
    /// This overload and the two that follow take an Operand instead of an Expression. Overload
    /// resolution picks between them by the static type of the second argument.
    /// </summary>
    internal static int EvaluateInt(ref CalculationEngine.EvalState state, Operand operand)
    {
      return operand.ToInt(ref state);
    }

    /// <summary>
    /// Converts the operand to a double through ToNumber, using the same ref state as the
    /// expression overloads.
    /// </summary>
    internal static double EvaluateDouble(ref CalculationEngine.EvalState state, Operand operand)
    {
      return operand.ToNumber(ref state);
    }

    /// <summary>
    /// Reads the operand as a boolean through ReadBoolean.
    /// </summary>
    internal static bool EvaluateBool(ref CalculationEngine.EvalState state, Operand operand)
    {
      return operand.ReadBoolean(ref state);
    }

    /// <summary>
    /// The criteria evaluators call operand methods other than ToInt, ToNumber and ReadBoolean.
    /// Criteria paths and plain operand paths are therefore separate, and either family can be
    /// changed without affecting the other.
    /// </summary>
    internal static int EvaluateCriteriaInt(ref CalculationEngine.EvalState state, Operand operand)
    {
      return operand.bzm(ref state);
    }

    /// <summary>
    /// Criteria-side double evaluation goes through operand.ᜎ with the shared state.
    /// </summary>
    internal static double EvaluateCriteriaDouble(ref CalculationEngine.EvalState state, Operand operand)
    {
      return operand.ᜎ(ref state);
    }

    /// <summary>
    /// The result comes only from operand.ᜎ and the state, the same call that
    /// EvaluateCriteriaDouble makes.
    /// </summary>
    internal static double EvaluateCriteriaDoubleWithDefault(ref CalculationEngine.EvalState state, Operand operand, double defaultValue)
    {
      return operand.ᜎ(ref state);
    }

    /// <summary>
    /// The result is produced by the same operand.ᜎ call as the two methods above.
    /// </summary>
    internal static double EvaluateCriteriaNumber(ref CalculationEngine.EvalState state, Operand operand, double defaultValue)
    {
      return operand.ᜎ(ref state);
    }

    /// <summary>
    /// Criteria-side boolean evaluation goes through operand.ᜋ.
    /// </summary>
    internal static bool EvaluateCriteriaBool(ref CalculationEngine.EvalState state, Operand operand)
    {
      return operand.ᜋ(ref state);
    }

    /// <summary>
    /// Runs a FormatCursor over map and buffer. If cursor.ᜀ succeeds (it may also set
    /// criteriaOperator through the ref argument), the buffer is adjusted and true is returned. On
    /// failure the method returns false without calling any method on buffer.
    /// </summary>
    internal static bool TryAdvanceCriteria(CodeMap map, ref CharBuffer buffer, ref Criteria.CriteriaOperator criteriaOperator)
    {
      FormatCursor cursor = new FormatCursor(map, buffer);
      if (cursor.ᜀ(ref criteriaOperator))
      {
        // The argument to ᜌ is buffer.ᜆ() minus cursor.ᜈ(), so it depends on where the cursor
        // stopped. Because buffer is passed by ref, the effect of ᜌ reaches the caller even if
        // CharBuffer is a value type.
        buffer.ᜌ(buffer.ᜆ() - cursor.ᜈ());
        return true;
      }
      return false;
    }

    /// <summary>
    /// Applies the operator as a numeric comparison of left against right. Neither ref argument is
    /// modified. As with any double comparison, a NaN on either side makes every case false except
    /// the default, which returns true.
    /// </summary>
    internal static bool CompareValues(Criteria.CriteriaOperator criteriaOperator, ref double left, ref double right)
    {
      // Go by the comparison each case performs, not by the enum member names. SheetRange is
      // less-than, ExternalRange is less-or-equal, and ᜋ is equality. Every other value, including
      // numbers with no named member, falls to the default and tests inequality. For example, with
      // left 3 and right 5, GreaterThan gives false, while SheetRange and the default both give
      // true.
      switch (criteriaOperator)
      {
        case Criteria.CriteriaOperator.ᜋ:
          return left == right;
        case Criteria.CriteriaOperator.GreaterThan:
          return left > right;
        case Criteria.CriteriaOperator.GreaterThanOrEqual:
          return left >= right;
        case Criteria.CriteriaOperator.SheetRange:
          return left < right;
        case Criteria.CriteriaOperator.ExternalRange:
          return left <= right;
        default:
          return left != right;
      }
    }

    /// <summary>
    /// Folds the two upper operator bands onto the 32–63 band and leaves values below 64 unchanged.
    /// For example, 100 becomes 36 and 70 becomes 38, while 40 and 10 come back as they were. The
    /// 96 test must come first: if it ran after the 64 test, 100 would become 68 and stay in an
    /// upper band.
    /// </summary>
    internal static Criteria.CriteriaOperator NormalizeOperator(Criteria.CriteriaOperator criteriaOperator)
    {
      // Values from 96 to 127 land in 32–63. Values of 128 and up come out at 64 or more, outside
      // that band.
      if ((int) criteriaOperator >= 96)
        return (Criteria.CriteriaOperator) ((int) criteriaOperator - 64);
      if ((int) criteriaOperator >= 64)
        return (Criteria.CriteriaOperator) ((int) criteriaOperator - 32);
      return criteriaOperator;
    }

    /// <summary>
    /// True only for values of 96 and above, the band that NormalizeOperator shifts down by 64.
    /// </summary>
    internal static bool IsExtendedOperator(Criteria.CriteriaOperator criteriaOperator)
    {
      return (int) criteriaOperator >= 96;
    }

    /// <summary>
    /// True for 32–63 and for 96 and above, and false for values below 32 and for 64–95. Its result
    /// is always the opposite of IsRangeOrBelow.
    /// </summary>
    internal static bool IsExtendedOrGroupOperator(Criteria.CriteriaOperator criteriaOperator)
    {
      if (!IsExtendedOperator(criteriaOperator))
        return IsGroupRange(criteriaOperator);
      return true;
    }

    /// <summary>
    /// Masks with Reference, Array, Lower and Strict, and is true when Strict is the only one of
    /// those set. Plain and any flag outside the mask do not affect the result.
    /// </summary>
    internal static bool IsStrictFlag(FunctionFlags flags)
    {
      return (flags & (FunctionFlags.Reference | FunctionFlags.Array | FunctionFlags.Lower | FunctionFlags.Strict)) == FunctionFlags.Strict;
    }

    /// <summary>
    /// True when both Plain and Strict are set and none of Reference, Array or Lower is. This is
    /// IsStrictFlag's test with Plain added to both the mask and the required value.
    /// </summary>
    internal static bool HasFlagCombo(FunctionFlags flags)
    {
      return (flags & (FunctionFlags.Reference | FunctionFlags.Array | FunctionFlags.Lower | FunctionFlags.Plain | FunctionFlags.Strict)) == (FunctionFlags.Plain | FunctionFlags.Strict);
    }

    /// <summary>
    /// Requires Lower and Strict with Array clear. Reference and Plain are outside the mask, so
    /// they may be present or absent.
    /// </summary>
    internal static bool HasLowerFlags(FunctionFlags flags)
    {
      return (flags & (FunctionFlags.Array | FunctionFlags.Lower | FunctionFlags.Strict)) == (FunctionFlags.Lower | FunctionFlags.Strict);
    }

    /// <summary>
    /// True when none of Reference, Array or Lower is set. Plain, Strict and other flags are
    /// ignored.
    /// </summary>
    internal static bool HasNoBaseFlags(FunctionFlags flags)
    {
      return (flags & (FunctionFlags.Reference | FunctionFlags.Array | FunctionFlags.Lower)) == 0;
    }

    /// <summary>
    /// True when Plain is set and Reference, Array and Lower are all clear. Strict is outside the
    /// mask, so a value with Plain and Strict passes here and also passes HasFlagCombo.
    /// </summary>
    internal static bool HasPlainFlag(FunctionFlags flags)
    {
      return (flags & (FunctionFlags.Reference | FunctionFlags.Array | FunctionFlags.Lower | FunctionFlags.Plain)) == FunctionFlags.Plain;
    }

    /// <summary>
    /// The lowest band, values below 32, includes any negative value.
    /// </summary>
    internal static bool IsBelowGroupRange(Criteria.CriteriaOperator criteriaOperator)
    {
      return (int) criteriaOperator < 32;
    }

    /// <summary>
    /// The middle band, 32 to 63 inclusive, is the band NormalizeOperator maps both upper bands
    /// onto.
    /// </summary>
    internal static bool IsGroupRange(Criteria.CriteriaOperator criteriaOperator)
    {
      return (int) criteriaOperator >= 32 && (int) criteriaOperator < 64;
    }

    /// <summary>
    /// The band from 64 to 95 inclusive, which NormalizeOperator shifts down by 32.
    /// </summary>
    internal static bool IsSecondGroupRange(Criteria.CriteriaOperator criteriaOperator)
    {
      return (int) criteriaOperator >= 64 && (int) criteriaOperator < 96;
    }

    /// <summary>
    /// True below 32 or from 64 to 95. Together with IsExtendedOrGroupOperator it splits every
    /// integer value into exactly two disjoint sets.
    /// </summary>
    internal static bool IsRangeOrBelow(Criteria.CriteriaOperator criteriaOperator)
    {
      if (!IsSecondGroupRange(criteriaOperator))
        return IsBelowGroupRange(criteriaOperator);
      return true;
    }
}
