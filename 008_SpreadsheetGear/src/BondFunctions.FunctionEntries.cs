/*
 * Collects helpers for formula evaluation: normal and log-normal distribution formulas, a sample
 * standard deviation from running sums, a character-level test on a span of text, and the tables
 * that map function names to their argument descriptions. FunctionEntry describes a built-in
 * function by numeric code, and ExtendedFunction describes functions identified by ATFuncNum that
 * all share code 255. Each kind is stored in its own 128-bucket chained hash table and found by
 * matching the name at a FormatCursor. ArgumentEvaluator reads function arguments by bracketing
 * evaluation with state.ᝀ() and state.frn(), then turning the resulting operand into a number,
 * integer or Boolean and recording errors through the operand or the state.
 */
using System;
using System.Diagnostics;
using SpreadsheetGear;

internal partial class BondFunctions
{
  /// <summary>
  /// Evaluates exp(-0.5·((ln x − mean)/stdDev)²) divided by sqrt(2π·x²·stdDev²), which equals
  /// x·stdDev·sqrt(2π) for positive x and stdDev. Example: x = 1, mean = 0, stdDev = 1 gives ln 1 =
  /// 0, so the exponential is 1 and the result is 1/sqrt(2π) ≈ 0.3989. No input is checked: x = 0
  /// gives infinity times 0, which is NaN, and a negative x gives NaN from Math.Log.
  /// </summary>
  internal static Double LogNormalPdf(Double x, Double mean, Double stdDev)
  {
    return (1.0 / Math.Sqrt(2.0 * Math.PI * x * x * stdDev * stdDev)) * Math.Exp(-0.5 * Math.Pow((Math.Log(x) - mean) / stdDev, 2.0));
  }

  /// <summary>
  /// Tests the whole buffer by passing start 0 and text.ᜆ() as the length to the range overload.
  /// </summary>
  internal static Boolean IsCellReference(CodeMap map, ref CharBuffer text, Boolean allowLeadingDigit)
  {
    return IsCellReference(map, ref text, 0, text.ᜆ(), allowLeadingDigit);
  }

  /// <summary>
  /// Returns true as soon as one check matches, and false for an empty range or when none matches.
  /// The checks run in this order: the first character fails CodeMap.ᜄ and is not rescued by
  /// CodeMap.ᜇ; the text is a lone 'C' or 'R' per map.ᜏ, or that letter followed by a number
  /// MetricsProvider accepts; a later character fails CodeMap.ᜃ; or mayBeReference ends true and
  /// the range parses as R1C1.
  /// </summary>
  internal static Boolean IsCellReference(CodeMap map, ref CharBuffer text, Int32 start, Int32 length, Boolean allowLeadingDigit)
  {
    if (length > 0)
    {
      var current = text.ᜄ(start);
      // When allowLeadingDigit is true, a first character that fails CodeMap.ᜄ is still let
      // through if CodeMap.ᜇ accepts it. Otherwise such a character ends the test with true.
      if (!CodeMap.ᜄ(current)) { if (!allowLeadingDigit || !CodeMap.ᜇ(current)) return true; }
      var prefix = map.ᜏ(current);
      // The prefix comes from map.ᜏ, so what counts as 'C' or 'R' depends on how that mapping
      // treats the first character.
      if (prefix == 'C' || prefix == 'R')
      {
        // A single 'C' or 'R' needs no number after it to return true.
        if (length == 1) return true;
        if (CodeMap.ᜇ(text.ᜄ(start + 1)))
        {
          // This cursor covers only the characters after the prefix, up to the end of the range.
          var cursor = new FormatCursor(map, text, start + 1, start + length);
          if (cursor.ᜀ(out int number))
          {
            // The parsed number is lowered by one before the bound check. If the cursor reads 5
            // from "R5", MetricsProvider.ᜁ receives 4; a 'C' prefix uses ᜄ instead. A number that
            // fails its check does not end the test, and the later checks still run.
            number--;
            if ((prefix == 'R') ? MetricsProvider.ᜁ(number) : MetricsProvider.ᜄ(number)) return true;
          }
        }
      }
      // mayBeReference starts from the first character alone. Each step of the loop then
      // recomputes it from the current character, its predecessor and the previous flag, and the
      // R1C1 parse runs only if the value after the last character is true.
      var mayBeReference = FormatCursor.ᜀ(current);
      for (var i = 1; i < length; ++i)
      {
        var previous = current;
        current = text.ᜄ(start + i);
        // Any character after the first that CodeMap.ᜃ rejects returns true at once, before the
        // R1C1 parse is tried.
        if (!CodeMap.ᜃ(current)) return true;
        mayBeReference = FormatCursor.ᜀ(current, previous, mayBeReference);
      }
      // The parse passes 0, 0 and R1C1 style. The parsed cell is discarded, and only whether
      // parsing succeeded matters.
      if (mayBeReference) { var referenceCursor = new FormatCursor(map, text, start, start + length); if (referenceCursor.ᜀ(0, 0, out Cell cell, SpreadsheetGear.ReferenceStyle.R1C1)) return true; }
    }
    // A length of 0 or less skips every check and reaches this false.
    return false;
  }

  /// <summary>
  /// Standardizes x and delegates, so x = 12, mean = 10, stdDev = 2 becomes StandardNormalCdf(1). A
  /// stdDev of zero gives an infinite or NaN argument.
  /// </summary>
  internal static Double NormalCdf(Double x, Double mean, Double stdDev)
  {
    return StandardNormalCdf((x - mean) / stdDev);
  }

  /// <summary>
  /// Scales the standard quantile by stdDev and shifts it by mean, so a standard quantile of 1 with
  /// mean 10 and stdDev 2 gives 12.
  /// </summary>
  internal static Double NormalInverse(Double probability, Double mean, Double stdDev)
  {
    return StandardNormalInverse(probability) * stdDev + mean;
  }

  /// <summary>
  /// Computes exp(−x²/2) times a fixed normalising constant, so the result is the same for x and
  /// −x.
  /// </summary>
  internal static Double StandardNormalPdf(Double x)
  {
    return Math.Exp(-(x * x) * (0.5)) * 0.3989422804014327;
  }

  /// <summary>
  /// Dividing by stdDev rescales the standard density to the given spread. For x = 12, mean = 10,
  /// stdDev = 2 the result is StandardNormalPdf(1) / 2.
  /// </summary>
  internal static Double NormalPdf(Double x, Double mean, Double stdDev)
  {
    return StandardNormalPdf((x - mean) / stdDev) / stdDev;
  }

  /// <summary>
  /// NormalCdf reaches NormalDistributionMath.ᜇ through this method.
  /// </summary>
  internal static Double StandardNormalCdf(Double x)
  {
    return NormalDistributionMath.ᜇ(x);
  }

  /// <summary>
  /// NormalInverse reaches NormalDistributionMath.ᜆ through this method, and the probability is
  /// passed on unchecked.
  /// </summary>
  internal static Double StandardNormalInverse(Double probability)
  {
    return NormalDistributionMath.ᜆ(probability);
  }

  /// <summary>
  /// Uses the running-sums form sqrt((Σx² − (Σx)²/n)/(n − 1)). Example: the values 2, 4, 6 give sum
  /// 12, sumOfSquares 56 and count 3, so (56 − 48)/2 = 4 and the result is 2. Math.Abs stops a
  /// slightly negative numerator caused by rounding from reaching Math.Sqrt. A count of 1 divides
  /// by zero, giving NaN or infinity.
  /// </summary>
  internal static Double SampleStdDev(Double sum, Double sumOfSquares, Int32 count)
  {
    return Math.Sqrt(Math.Abs((sumOfSquares - sum * sum / count) / (count - 1)));
  }

  /// <summary>
  /// Returns the larger rank by the enum's ordering. On a tie, first is returned.
  /// </summary>
  internal static OperandRank MaxOf(OperandRank first, OperandRank second)
  {
    return first < second ? second : first;
  }

  /// <summary>
  /// True for every RangeState whose underlying value is 11 or more, so the result depends on the
  /// declared order of RangeState members.
  /// </summary>
  private static Boolean IsHighCategory(RangeState kind)
  {
    return (int)kind >= 11;
  }

  /// <summary>
  /// Both overloads carry Conditional("DEBUG"), so calls to them, including the evaluation of their
  /// arguments, are removed when DEBUG is not defined.
  /// </summary>
  [Conditional("DEBUG")]
  internal static void DebugLog(Criteria.CriteriaOperator criteriaOperator)
  {
  }

  [Conditional("DEBUG")]
  internal static void DebugLog(Int32 value)
  {
  }

  /// <summary>
  /// Each table has 0 at index 0 and values at indexes 1 to 12. The two tables differ only at index
  /// 2.
  /// </summary>
  private static Byte[] LowByteTable = new Byte[] { 0, 31, 28, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31 };
  private static Byte[] HighByteTable = new Byte[] { 0, 31, 29, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31 };
  /// <summary>
  /// Seven rows of seven entries each. The first and last rows are all zero, and every row starts
  /// and ends with 0.
  /// </summary>
  internal static Int32[][] WeekdayRotations = new Int32[][] { new Int32[] {0, 0, 0, 0, 0, 0, 0}, new Int32[] {0, 1, 2, 3, 4, 5, 0}, new Int32[] {0, 5, 1, 2, 3, 4, 0}, new Int32[] {0, 4, 5, 1, 2, 3, 0}, new Int32[] {0, 3, 4, 5, 1, 2, 0}, new Int32[] {0, 2, 3, 4, 5, 1, 0}, new Int32[] {0, 0, 0, 0, 0, 0, 0} };
  private static Double unitValue = 1;

  /// <summary>
  /// Describes a function identified by an ATFuncNum. Every instance passes code 255 to
  /// FunctionEntry and is told apart by FuncId and DisplayName.
  /// </summary>
  internal class ExtendedFunction : FunctionEntry
  {
    /// <summary>
    /// Links instances that share a bucket in an ArgumentRegistry. Add overwrites this link, so
    /// adding one instance to a second registry breaks the chain of the first.
    /// </summary>
    private ExtendedFunction bucketNext;
    internal readonly ATFuncNum FuncId;
    /// <summary>
    /// True for the dotted names in the switch and for IFERROR, SUMIFS and COUNTIFS. It stays false
    /// for SQL.REQUEST and for every id that reaches the default branch.
    /// </summary>
    internal readonly Boolean IsExcel2010Function;

    /// <summary>
    /// The base constructor first names the entry from code 255, and the switch below replaces
    /// DisplayName in every branch.
    /// </summary>
    internal ExtendedFunction(ATFuncNum id, Int32 minArgs, Int32 maxArgs, ChannelIndex returnClass, ChannelIndex repeatArgClass, ChannelIndex[] argClasses)
      : base(255, minArgs, maxArgs, returnClass, repeatArgClass, argClasses)
    {
      // Cases with a dotted name spell it out, because id.ToString() gives the enum member name
      // with underscores, such as NORM_DIST rather than NORM.DIST.
      switch (id)
      {
        case ATFuncNum.WEIBULL_DIST: this.DisplayName = new CharBuffer("WEIBULL.DIST"); this.IsExcel2010Function = true; break;
        case ATFuncNum.NORM_DIST: this.DisplayName = new CharBuffer("NORM.DIST"); this.IsExcel2010Function = true; break;
        case ATFuncNum.NORM_S_DIST: this.DisplayName = new CharBuffer("NORM.S.DIST"); this.IsExcel2010Function = true; break;
        case ATFuncNum.NORM_INV: this.DisplayName = new CharBuffer("NORM.INV"); this.IsExcel2010Function = true; break;
        case ATFuncNum.NORM_S_INV: this.DisplayName = new CharBuffer("NORM.S.INV"); this.IsExcel2010Function = true; break;
        case ATFuncNum.EXPON_DIST: this.DisplayName = new CharBuffer("EXPON.DIST"); this.IsExcel2010Function = true; break;
        case ATFuncNum.LOGNORM_DIST: this.DisplayName = new CharBuffer("LOGNORM.DIST"); this.IsExcel2010Function = true; break;
        case ATFuncNum.LOGNORM_INV: this.DisplayName = new CharBuffer("LOGNORM.INV"); this.IsExcel2010Function = true; break;
        case ATFuncNum.POISSON_DIST: this.DisplayName = new CharBuffer("POISSON.DIST"); this.IsExcel2010Function = true; break;
        case ATFuncNum.NEGBINOM_DIST: this.DisplayName = new CharBuffer("NEGBINOM.DIST"); this.IsExcel2010Function = true; break;
        case ATFuncNum.BINOM_DIST: this.DisplayName = new CharBuffer("BINOM.DIST"); this.IsExcel2010Function = true; break;
        case ATFuncNum.BINOM_INV: this.DisplayName = new CharBuffer("BINOM.INV"); this.IsExcel2010Function = true; break;
        case ATFuncNum.GAMMA_DIST: this.DisplayName = new CharBuffer("GAMMA.DIST"); this.IsExcel2010Function = true; break;
        case ATFuncNum.GAMMA_INV: this.DisplayName = new CharBuffer("GAMMA.INV"); this.IsExcel2010Function = true; break;
        case ATFuncNum.T_DIST: this.DisplayName = new CharBuffer("T.DIST"); this.IsExcel2010Function = true; break;
        case ATFuncNum.T_DIST_RT: this.DisplayName = new CharBuffer("T.DIST.RT"); this.IsExcel2010Function = true; break;
        case ATFuncNum.T_DIST_2T: this.DisplayName = new CharBuffer("T.DIST.2T"); this.IsExcel2010Function = true; break;
        case ATFuncNum.T_INV: this.DisplayName = new CharBuffer("T.INV"); this.IsExcel2010Function = true; break;
        case ATFuncNum.T_INV_2T: this.DisplayName = new CharBuffer("T.INV.2T"); this.IsExcel2010Function = true; break;
        case ATFuncNum.F_DIST: this.DisplayName = new CharBuffer("F.DIST"); this.IsExcel2010Function = true; break;
        case ATFuncNum.F_DIST_RT: this.DisplayName = new CharBuffer("F.DIST.RT"); this.IsExcel2010Function = true; break;
        case ATFuncNum.F_INV: this.DisplayName = new CharBuffer("F.INV"); this.IsExcel2010Function = true; break;
        case ATFuncNum.F_INV_RT: this.DisplayName = new CharBuffer("F.INV.RT"); this.IsExcel2010Function = true; break;
        case ATFuncNum.CHISQ_DIST: this.DisplayName = new CharBuffer("CHISQ.DIST"); this.IsExcel2010Function = true; break;
        case ATFuncNum.CHISQ_DIST_RT: this.DisplayName = new CharBuffer("CHISQ.DIST.RT"); this.IsExcel2010Function = true; break;
        case ATFuncNum.CHISQ_INV: this.DisplayName = new CharBuffer("CHISQ.INV"); this.IsExcel2010Function = true; break;
        case ATFuncNum.CHISQ_INV_RT: this.DisplayName = new CharBuffer("CHISQ.INV.RT"); this.IsExcel2010Function = true; break;
        case ATFuncNum.BETA_DIST: this.DisplayName = new CharBuffer("BETA.DIST"); this.IsExcel2010Function = true; break;
        case ATFuncNum.BETA_INV: this.DisplayName = new CharBuffer("BETA.INV"); this.IsExcel2010Function = true; break;
        case ATFuncNum.HYPGEOM_DIST: this.DisplayName = new CharBuffer("HYPGEOM.DIST"); this.IsExcel2010Function = true; break;
        case ATFuncNum.CONFIDENCE_NORM: this.DisplayName = new CharBuffer("CONFIDENCE.NORM"); this.IsExcel2010Function = true; break;
        case ATFuncNum.CONFIDENCE_T: this.DisplayName = new CharBuffer("CONFIDENCE.T"); this.IsExcel2010Function = true; break;
        case ATFuncNum.Z_TEST: this.DisplayName = new CharBuffer("Z.TEST"); this.IsExcel2010Function = true; break;
        case ATFuncNum.COVARIANCE_P: this.DisplayName = new CharBuffer("COVARIANCE.P"); this.IsExcel2010Function = true; break;
        case ATFuncNum.COVARIANCE_S: this.DisplayName = new CharBuffer("COVARIANCE.S"); this.IsExcel2010Function = true; break;
        case ATFuncNum.F_TEST: this.DisplayName = new CharBuffer("F.TEST"); this.IsExcel2010Function = true; break;
        case ATFuncNum.CHISQ_TEST: this.DisplayName = new CharBuffer("CHISQ.TEST"); this.IsExcel2010Function = true; break;
        case ATFuncNum.T_TEST: this.DisplayName = new CharBuffer("T.TEST"); this.IsExcel2010Function = true; break;
        case ATFuncNum.RANK_AVG: this.DisplayName = new CharBuffer("RANK.AVG"); this.IsExcel2010Function = true; break;
        case ATFuncNum.RANK_EQ: this.DisplayName = new CharBuffer("RANK.EQ"); this.IsExcel2010Function = true; break;
        case ATFuncNum.PERCENTRANK_INC: this.DisplayName = new CharBuffer("PERCENTRANK.INC"); this.IsExcel2010Function = true; break;
        case ATFuncNum.PERCENTRANK_EXC: this.DisplayName = new CharBuffer("PERCENTRANK.EXC"); this.IsExcel2010Function = true; break;
        case ATFuncNum.MODE_SNGL: this.DisplayName = new CharBuffer("MODE.SNGL"); this.IsExcel2010Function = true; break;
        case ATFuncNum.MODE_MULT: this.DisplayName = new CharBuffer("MODE.MULT"); this.IsExcel2010Function = true; break;
        case ATFuncNum.PERCENTILE_INC: this.DisplayName = new CharBuffer("PERCENTILE.INC"); this.IsExcel2010Function = true; break;
        case ATFuncNum.PERCENTILE_EXC: this.DisplayName = new CharBuffer("PERCENTILE.EXC"); this.IsExcel2010Function = true; break;
        // Like its neighbours, this entry sets IsExcel2010Function.
        case ATFuncNum.QUARTILE_INC: this.DisplayName = new CharBuffer("QUARTILE.INC"); this.IsExcel2010Function = true; break;
        case ATFuncNum.QUARTILE_EXC: this.DisplayName = new CharBuffer("QUARTILE.EXC"); this.IsExcel2010Function = true; break;
        case ATFuncNum.GAMMALN_PRECISE: this.DisplayName = new CharBuffer("GAMMALN.PRECISE"); this.IsExcel2010Function = true; break;
        case ATFuncNum.STDEV_S: this.DisplayName = new CharBuffer("STDEV.S"); this.IsExcel2010Function = true; break;
        case ATFuncNum.STDEV_P: this.DisplayName = new CharBuffer("STDEV.P"); this.IsExcel2010Function = true; break;
        case ATFuncNum.VAR_S: this.DisplayName = new CharBuffer("VAR.S"); this.IsExcel2010Function = true; break;
        case ATFuncNum.VAR_P: this.DisplayName = new CharBuffer("VAR.P"); this.IsExcel2010Function = true; break;
        case ATFuncNum.ERF_PRECISE: this.DisplayName = new CharBuffer("ERF.PRECISE"); this.IsExcel2010Function = true; break;
        case ATFuncNum.ERFC_PRECISE: this.DisplayName = new CharBuffer("ERFC.PRECISE"); this.IsExcel2010Function = true; break;
        case ATFuncNum.FLOOR_PRECISE: this.DisplayName = new CharBuffer("FLOOR.PRECISE"); this.IsExcel2010Function = true; break;
        case ATFuncNum.CEILING_PRECISE: this.DisplayName = new CharBuffer("CEILING.PRECISE"); this.IsExcel2010Function = true; break;
        case ATFuncNum.NETWORKDAYS_INTL: this.DisplayName = new CharBuffer("NETWORKDAYS.INTL"); this.IsExcel2010Function = true; break;
        case ATFuncNum.WORKDAY_INTL: this.DisplayName = new CharBuffer("WORKDAY.INTL"); this.IsExcel2010Function = true; break;
        // SQL.REQUEST gets a dotted name but leaves IsExcel2010Function false.
        case ATFuncNum.SQL_REQUEST: this.DisplayName = new CharBuffer("SQL.REQUEST"); break;
        // These three keep their enum name as DisplayName but are still flagged.
        case ATFuncNum.IFERROR:
        case ATFuncNum.SUMIFS:
        case ATFuncNum.COUNTIFS:
          this.IsExcel2010Function = true;
          this.DisplayName = new CharBuffer(id.ToString());
          break;
        // These labels share the default branch: each takes its enum member name and leaves
        // IsExcel2010Function false.
        case ATFuncNum.CONVERT:
        case ATFuncNum.EUROCONVERT:
        case ATFuncNum.COMPLEX:
        case ATFuncNum.BIN2DEC:
        case ATFuncNum.BIN2OCT:
        case ATFuncNum.BIN2HEX:
        case ATFuncNum.HEX2DEC:
        case ATFuncNum.HEX2OCT:
        case ATFuncNum.HEX2BIN:
        case ATFuncNum.OCT2DEC:
        case ATFuncNum.OCT2BIN:
        case ATFuncNum.OCT2HEX:
        case ATFuncNum.GESTEP:
        case ATFuncNum.ERFC:
        case ATFuncNum.COUPDAYBS:
        case ATFuncNum.COUPDAYS:
        case ATFuncNum.COUPDAYSNC:
        case ATFuncNum.COUPNCD:
        case ATFuncNum.COUPNUM:
        case ATFuncNum.COUPPCD:
        case ATFuncNum.YEARFRAC:
        case ATFuncNum.NOMINAL:
        case ATFuncNum.FACTDOUBLE:
        case ATFuncNum.MULTINOMIAL:
        case ATFuncNum.SERIESSUM:
        case ATFuncNum.SQRTPI:
        case ATFuncNum.GCD:
        case ATFuncNum.MROUND:
        case ATFuncNum.QUOTIENT:
        case ATFuncNum.RANDBETWEEN:
        case ATFuncNum.WEEKNUM:
        case ATFuncNum.WORKDAY:
        case ATFuncNum.NETWORKDAYS:
        case ATFuncNum.ODDFPRICE:
        case ATFuncNum.ODDFYIELD:
        case ATFuncNum.ODDLPRICE:
        case ATFuncNum.ODDLYIELD:
        case ATFuncNum.PRICE:
        case ATFuncNum.PRICEDISC:
        case ATFuncNum.PRICEMAT:
        case ATFuncNum.RECEIVED:
        case ATFuncNum.YIELD:
        case ATFuncNum.YIELDDISC:
        case ATFuncNum.YIELDMAT:
        case ATFuncNum.TBILLEQ:
        case ATFuncNum.TBILLPRICE:
        case ATFuncNum.TBILLYIELD:
        case ATFuncNum.MDURATION:
        case ATFuncNum.XIRR:
        case ATFuncNum.XNPV:
        case ATFuncNum.FVSCHEDULE:
        default:
          this.DisplayName = new CharBuffer(id.ToString());
          break;
      }
      this.FuncId = id;
    }

    /// <summary>
    /// A 128-bucket hash table of ExtendedFunction instances chained through bucketNext. Because it
    /// is a struct, a copy shares the buckets array once it exists, but a copy taken before the
    /// first Add never sees the array created later.
    /// </summary>
    internal struct ArgumentRegistry
    {
      private ExtendedFunction[] buckets;
      /// <summary>
      /// Using BucketMask as a mask works only because 128 is a power of two. A hash of 300 lands
      /// in bucket 300 &amp; 127 = 44, and negative hashes also fall in 0..127.
      /// </summary>
      private const Int32 BucketCount = 128;
      private const Int32 BucketMask = 127;

      internal ExtendedFunction this[FormatCursor cursor]
      {
        get
        {
          // An entry is found only if cursor.ᜃ() for the text has the same low seven bits that
          // DisplayName.ᜐ() gave when Add stored it. buckets stays null until the first Add, so a
          // lookup needs a prior Add.
          var entry = buckets[cursor.ᜃ() & BucketMask];
          // Saved so that a candidate whose name matched but failed cursor.ᜅ() can be undone
          // before the next candidate is tried.
          var start = cursor.ᜈ();
          for (; entry != null; entry = entry.bucketNext)
          {
            if (cursor.ᜁ(ref entry.DisplayName))
            {
              // A name match counts only if cursor.ᜅ() also returns true. Otherwise the cursor is
              // put back to start.
              if (cursor.ᜅ()) return entry;
              cursor.ᜂ(start);
            }
          }
          return null;
        }
      }

      /// <summary>The function whose name stands at the cursor, or null (the indexer).</summary>
      internal ExtendedFunction Lookup(FormatCursor cursor)
      {
        return this[cursor];
      }

      /// <summary>
      /// Wraps the arguments in a new ExtendedFunction and stores it.
      /// </summary>
      internal void Add(ATFuncNum id, Int32 minArgs, Int32 maxArgs, ChannelIndex returnClass, ChannelIndex repeatArgClass, ChannelIndex[] argClasses)
      {
        Add(new ExtendedFunction(id, minArgs, maxArgs, returnClass, repeatArgClass, argClasses));
      }

      internal void Add(ATFuncNum id, Int32 minArgs, Int32 maxArgs)
      {
        // Short form with fixed classes: ChannelIndex.Option3 for the return, Option12 for
        // repeated arguments, and CalculationEngine.fjn as the per-position list.
        Add(id, minArgs, maxArgs, ChannelIndex.Option3, ChannelIndex.Option12, CalculationEngine.fjn);
      }

      /// <summary>
      /// Pushes the function at the head of its bucket's chain, so a later-added entry with the
      /// same name is tried first and shadows earlier ones. The bucket array is created on the
      /// first call.
      /// </summary>
      internal void Add(ExtendedFunction function)
      {
        if (buckets == null)
          buckets = new ExtendedFunction[BucketCount];
        var i = function.DisplayName.ᜐ() & BucketMask;
        function.bucketNext = buckets[i];
        buckets[i] = function;
      }
    }
  }

  /// <summary>
  /// Describes a built-in function by numeric code: its argument count bounds, the classes of its
  /// result and arguments, and its name. NextEntry chains entries inside a FunctionEntryTable.
  /// </summary>
  internal class FunctionEntry
  {
    internal readonly short Code;
    internal readonly byte MinArgs;
    internal readonly byte MaxArgs;
    internal readonly ChannelIndex ReturnClass;
    internal readonly ChannelIndex RepeatArgClass;
    internal readonly ChannelIndex[] ArgClasses;
    internal FunctionEntry NextEntry;
    internal CharBuffer DisplayName;

    /// <summary>
    /// code is stored as a short and both counts as bytes, and in an unchecked context these casts
    /// truncate silently, so a count of 256 would become 0. The name is the FuncNum member name for
    /// code, except code 261, which is named ERROR.TYPE.
    /// </summary>
    internal FunctionEntry(Int32 code, Int32 minArgs, Int32 maxArgs, ChannelIndex returnClass, ChannelIndex repeatArgClass, ChannelIndex[] argClasses)
    {
      this.Code = (short)code;
      this.MinArgs = (Byte)minArgs;
      this.MaxArgs = (Byte)maxArgs;
      this.ReturnClass = returnClass;
      this.RepeatArgClass = repeatArgClass;
      this.ArgClasses = argClasses;
      this.DisplayName = new CharBuffer(code == 261 ? "ERROR.TYPE" : ((FuncNum)code).ToString());
    }

    /// <summary>
    /// Exposes DisplayName, which the ExtendedFunction constructor replaces for its instances.
    /// </summary>
    internal CharBuffer Name
    {
      get { return this.DisplayName; }
    }

    /// <summary>
    /// Positions past the end of ArgClasses all share RepeatArgClass. With two listed classes,
    /// index 2 and index 5 both return it. A negative index is not handled and throws.
    /// </summary>
    internal ChannelIndex GetArgClass(Int32 index)
    {
      if (index >= this.ArgClasses.Length)
        return this.RepeatArgClass;
      return this.ArgClasses[index];
    }

    /// <summary>
    /// The same 128-bucket chained table as ArgumentRegistry, but for FunctionEntry through
    /// NextEntry. Its lookup calls cursor.ᜋ() first and restores the cursor when nothing matches.
    /// </summary>
    internal struct FunctionEntryTable
    {
      private FunctionEntry[] buckets;
      private const Int32 BucketCount = 128;
      private const Int32 BucketMask = 127;

      internal FunctionEntry this[FormatCursor cursor]
      {
        get
        {
          // start is the position before cursor.ᜋ() and afterSkip the position after it. Each
          // failed candidate rewinds to afterSkip so every comparison begins at the same place,
          // and a miss rewinds to start.
          var start = cursor.ᜈ();
          cursor.ᜋ();
          var afterSkip = cursor.ᜈ();
          // The bucket is chosen after cursor.ᜋ() has run, so cursor.ᜃ() at that point must match
          // the DisplayName.ᜐ() value that Add used for the same name.
          for (var entry = buckets[cursor.ᜃ() & BucketMask]; entry != null; entry = entry.NextEntry)
          {
            if (cursor.ᜁ(ref entry.DisplayName))
            {
              if (cursor.ᜅ()) return entry;
              cursor.ᜂ(afterSkip);
            }
          }
          cursor.ᜂ(start);
          return null;
        }
      }

      /// <summary>The built-in function whose name stands at the cursor, or null (the indexer).</summary>
      internal FunctionEntry Lookup(FormatCursor cursor)
      {
        return this[cursor];
      }

      /// <summary>
      /// Inserts at the head, as ArgumentRegistry.Add does, so the most recently added entry with a
      /// given name wins lookups. buckets is allocated on the first call.
      /// </summary>
      internal void Add(FunctionEntry entry)
      {
        if (buckets == null)
          buckets = new FunctionEntry[BucketCount];
        Int32 key = entry.DisplayName.ᜐ() & BucketMask;
        entry.NextEntry = buckets[key];
        buckets[key] = entry;
      }
    }
  }

  /// <summary>
  /// Turns function arguments into numbers, integers and Booleans. Methods that take an Expression
  /// evaluate it into a scratch operand themselves, while methods that take an Operand convert one
  /// already evaluated.
  /// </summary>
  internal class ArgumentEvaluator : ReferenceNode
  {
    internal ArgumentEvaluator(CalculationEngine engine, Criteria.CriteriaOperator criteriaOperator, FunctionFlags flags, Expression[] arguments, Expression reference)
      : base(engine, criteriaOperator, flags, arguments, reference)
    {
    }

    /// <summary>
    /// Each integer variant reads a Double and passes it to state.ᜋ, so any conversion rule lives
    /// there.
    /// </summary>
    internal Int32 ReadInt(ref CalculationEngine.EvalState state, Expression expression)
    {
      return state.ᜋ(ReadNumber(ref state, expression));
    }

    internal Int32 ReadIntCoerced(ref CalculationEngine.EvalState state, Expression expression)
    {
      return state.ᜋ(ReadNumberCoerced(ref state, expression));
    }

    internal Int32 ReadIntOr(ref CalculationEngine.EvalState state, Expression expression, Double defaultValue)
    {
      return state.ᜋ(this.ReadNumberOr(ref state, expression, defaultValue));
    }

    internal Int32 ReadIntCoercedOr(ref CalculationEngine.EvalState state, Expression expression, Double defaultValue)
    {
      return state.ᜋ(this.ReadNumberCoercedOr(ref state, expression, defaultValue));
    }

    /// <summary>
    /// Work is bracketed between state.ᝀ() and state.frn(). The operand from state.ᜍ() is filled by
    /// PrepareOperand when expression.emx() is true and by Evaluate otherwise, and the value is
    /// read before frn runs. The expression readers below follow the same sequence and differ only
    /// in the value reader they call.
    /// </summary>
    internal Double ReadNumber(ref CalculationEngine.EvalState state, Expression expression)
    {
      state.ᝀ();
      var operand = state.ᜍ();
      if (expression.emx())
        expression.PrepareOperand(ref state, operand);
      else
        expression.Evaluate(ref state, operand);
      var result = ReadNumberValue(ref state, operand);
      state.frn();
      return result;
    }

    internal Double ReadNumberCoerced(ref CalculationEngine.EvalState state, Expression expression)
    {
      state.ᝀ();
      var operand = state.ᜍ();
      if (expression.emx())
        expression.PrepareOperand(ref state, operand);
      else
        expression.Evaluate(ref state, operand);
      var result = ReadNumberValueCoerced(ref state, operand);
      state.frn();
      return result;
    }

    internal Double ReadNumberOr(ref CalculationEngine.EvalState state, Expression expression, Double defaultValue)
    {
      state.ᝀ();
      var operand = state.ᜍ();
      if (expression.emx())
        expression.PrepareOperand(ref state, operand);
      else
        expression.Evaluate(ref state, operand);
      // The default applies when operand.ᜨ() is true and is checked before any reading.
      // ReadNumberValue would still turn Empty2 into 0 on its own.
      var result = operand.ᜨ() ? defaultValue : this.ReadNumberValue(ref state, operand);
      state.frn();
      return result;
    }

    internal Double ReadNumberCoercedOr(ref CalculationEngine.EvalState state, Expression expression, Double defaultValue)
    {
      state.ᝀ();
      var operand = state.ᜍ();
      if (expression.emx())
        expression.PrepareOperand(ref state, operand);
      else
        expression.Evaluate(ref state, operand);
      // Same default rule as ReadNumberOr, but Booleans are accepted as 1 or 0 through the coerced
      // reader.
      var result = operand.ᜨ() ? defaultValue : this.ReadNumberValueCoerced(ref state, operand);
      state.frn();
      return result;
    }

    internal Boolean ReadBool(ref CalculationEngine.EvalState state, Expression expression)
    {
      state.ᝀ();
      var operand = state.ᜍ();
      if (expression.emx())
        expression.PrepareOperand(ref state, operand);
      else
        expression.Evaluate(ref state, operand);
      var result = this.ReadBoolValue(ref state, operand);
      state.frn();
      return result;
    }

    /// <summary>
    /// Like the readers, but it takes an operand from the caller and does not call state.ᝀ() or
    /// state.frn(), so that bracketing is left to the caller.
    /// </summary>
    internal Boolean PrepareAndCheck(ref CalculationEngine.EvalState state, Expression expression, Operand operand)
    {
      if (expression.emx()) expression.PrepareOperand(ref state, operand); else expression.Evaluate(ref state, operand);
      return this.CheckNotError(ref state, operand);
    }

    /// <summary>
    /// Compares this.ᜍ() with count: fewer sets NA and more sets Value. With count 2, a value of 1
    /// gives NA, 3 gives Value, and 2 returns true.
    /// </summary>
    internal Boolean CheckCountExact(ref CalculationEngine.EvalState state, Int32 count)
    {
      if (this.ᜍ() < count)
        state.ᜀ(SpreadsheetGear.ValueError.NA);
      else if (this.ᜍ() > count)
        state.ᜀ(SpreadsheetGear.ValueError.Value);
      else
        return true;
      return false;
    }

    /// <summary>
    /// Range form of CheckCountExact. With bounds 1 and 3, a value of 0 gives NA, 4 gives Value,
    /// and 1 to 3 return true.
    /// </summary>
    internal Boolean CheckCountRange(ref CalculationEngine.EvalState state, Int32 minCount, Int32 maxCount)
    {
      if (this.ᜍ() < minCount)
        state.ᜀ(SpreadsheetGear.ValueError.NA);
      else if (this.ᜍ() > maxCount)
        state.ᜀ(SpreadsheetGear.ValueError.Value);
      else
        return true;
      return false;
    }

    /// <summary>
    /// These Operand forms of the integer readers convert the Double result through state.ᜋ, just
    /// as ReadInt does.
    /// </summary>
    internal Int32 ReadIntValue(ref CalculationEngine.EvalState state, Operand operand)
    {
      return state.ᜋ(this.ReadNumberValue(ref state, operand));
    }

    internal Int32 ReadIntValueOr(ref CalculationEngine.EvalState state, Operand operand, Double defaultValue)
    {
      return state.ᜋ(this.ReadNumberValueOr(ref state, operand, defaultValue));
    }

    internal Int32 ReadIntValueCoerced(ref CalculationEngine.EvalState state, Operand operand)
    {
      return state.ᜋ(this.ReadNumberValueCoerced(ref state, operand));
    }

    internal Int32 ReadIntValueCoercedOr(ref CalculationEngine.EvalState state, Operand operand, Double defaultValue)
    {
      return state.ᜋ(this.ReadNumberValueCoercedOr(ref state, operand, defaultValue));
    }

    /// <summary>
    /// Calls operand.ᜑ first, then switches on esm(). Number2 returns els. ᜂ is converted with
    /// WriteMode.ᜄ and returns els only if elw() then reports Number2, else it falls through to
    /// Value. Empty2 gives 0. ᜄ passes operand.ᜦ() to operand.ᜁ and returns 0. Every other state
    /// records Value and returns 0.
    /// </summary>
    internal Double ReadNumberValue(ref CalculationEngine.EvalState state, Operand operand)
    {
      operand.ᜑ(ref state);
      switch (operand.esm())
      {
        case RangeState.Number2:
          return operand.els;
        case RangeState.ᜂ:
          operand.ᜀ(ref state, NumericResult.WriteMode.ᜄ);
          if (operand.elw() == RangeState.Number2)
            return operand.els;
          break;
        case RangeState.Empty2:
          return 0.0;
        case RangeState.ᜄ:
          operand.ᜁ(ref state, operand.ᜦ());
          return 0.0;
      }
      operand.ᜁ(ref state, SpreadsheetGear.ValueError.Value);
      return 0.0;
    }

    /// <summary>
    /// Same as ReadNumberValue, plus BooleanArray: operand.ᜁ stores 1.0 when ᜯ() is true and 0.0
    /// otherwise, and the method returns what ᜰ() then reports.
    /// </summary>
    internal Double ReadNumberValueCoerced(ref CalculationEngine.EvalState state, Operand operand)
    {
      operand.ᜑ(ref state);
      switch (operand.esm())
      {
        case RangeState.Number2:
          return operand.els;
        case RangeState.ᜂ:
          operand.ᜀ(ref state, NumericResult.WriteMode.ᜄ);
          if (operand.elw() == RangeState.Number2)
            return operand.els;
          break;
        case RangeState.Empty2:
          return 0.0;
        case RangeState.ᜄ:
          operand.ᜁ(ref state, operand.ᜦ());
          return 0.0;
        case RangeState.BooleanArray:
          operand.ᜁ(operand.ᜯ() ? 1.0 : 0.0);
          return operand.ᜰ();
      }
      operand.ᜁ(ref state, SpreadsheetGear.ValueError.Value);
      return 0.0;
    }

    /// <summary>
    /// Differs from ReadNumberValue only for Empty2, which returns defaultValue instead of 0. The
    /// error paths still return 0.
    /// </summary>
    internal Double ReadNumberValueOr(ref CalculationEngine.EvalState state, Operand operand, Double defaultValue)
    {
      operand.ᜑ(ref state);
      switch (operand.esm())
      {
        case RangeState.Number2:
          return operand.els;
        case RangeState.ᜂ:
          operand.ᜀ(ref state, NumericResult.WriteMode.ᜄ);
          if (operand.elw() == RangeState.Number2)
            return operand.els;
          break;
        case RangeState.Empty2:
          return defaultValue;
        case RangeState.ᜄ:
          operand.ᜁ(ref state, operand.ᜦ());
          return 0.0;
      }
      operand.ᜁ(ref state, SpreadsheetGear.ValueError.Value);
      return 0.0;
    }

    /// <summary>
    /// Combines both variations: Empty2 yields defaultValue, and BooleanArray is stored as 1.0 or
    /// 0.0 before ᜰ() is returned.
    /// </summary>
    internal Double ReadNumberValueCoercedOr(ref CalculationEngine.EvalState state, Operand operand, Double defaultValue)
    {
      operand.ᜑ(ref state);
      switch (operand.esm())
      {
        case RangeState.Number2:
          return operand.els;
        case RangeState.ᜂ:
          operand.ᜀ(ref state, NumericResult.WriteMode.ᜄ);
          if (operand.elw() == RangeState.Number2)
            return operand.els;
          break;
        case RangeState.Empty2:
          return defaultValue;
        case RangeState.ᜄ:
          operand.ᜁ(ref state, operand.ᜦ());
          return 0.0;
        case RangeState.BooleanArray:
          operand.ᜁ(operand.ᜯ() ? 1.0 : 0.0);
          return operand.ᜰ();
      }
      operand.ᜁ(ref state, SpreadsheetGear.ValueError.Value);
      return 0.0;
    }

    /// <summary>
    /// Number2 maps to true for any nonzero value, so 0.5 and −1 are true and only 0 is false.
    /// Empty2 is false. ᜂ has no case here, so it falls to default and records Value.
    /// </summary>
    internal Boolean ReadBoolValue(ref CalculationEngine.EvalState state, Operand operand)
    {
      operand.ᜑ(ref state);
      switch (operand.esm())
      {
        case RangeState.BooleanArray:
          return operand.ᜯ();
        case RangeState.Number2:
          return operand.els != 0.0;
        case RangeState.Empty2:
          return false;
        case RangeState.ᜄ:
          operand.ᜁ(ref state, operand.ᜦ());
          return false;
        default:
          operand.ᜁ(ref state, SpreadsheetGear.ValueError.Value);
          return false;
      }
    }

    /// <summary>
    /// Returns true only when the operand is in state ᜂ. Empty2 and Number2 set NA, ᜄ passes
    /// operand.emh() to state.ᜀ, and all other states set Value. The default label sits before case
    /// ᜂ, but C# matches labels regardless of their order.
    /// </summary>
    internal Boolean CheckNotError(ref CalculationEngine.EvalState state, Operand operand)
    {
      operand.ᜑ(ref state);
      switch (operand.esm())
      {
        case RangeState.Empty2:
        case RangeState.Number2:
          state.ᜀ(SpreadsheetGear.ValueError.NA);
          break;
        default:
          state.ᜀ(SpreadsheetGear.ValueError.Value);
          break;
        case RangeState.ᜂ:
          return true;
        case RangeState.ᜄ:
          state.ᜀ(operand.emh());
          break;
      }
      return false;
    }

    /// <summary>
    /// Stricter than ReadNumberValue: Empty2 and ᜄ have no case of their own, so they record Value
    /// instead of giving 0 or passing on ᜦ().
    /// </summary>
    internal Double ReadNumberStrict(ref CalculationEngine.EvalState state, Operand operand)
    {
      operand.ᜑ(ref state);
      switch (operand.esm())
      {
        case RangeState.Number2:
          return operand.els;
        case RangeState.ᜂ:
          operand.ᜀ(ref state, NumericResult.WriteMode.ᜄ);
          if (operand.elw() == RangeState.Number2)
            return operand.els;
          break;
        default:
          operand.ᜁ(ref state, SpreadsheetGear.ValueError.Value);
          return 0.0;
      }
      operand.ᜁ(ref state, SpreadsheetGear.ValueError.Value);
      return 0.0;
    }

    /// <summary>
    /// Preparing this node is the same as evaluating it fully.
    /// </summary>
    internal override void PrepareOperand(ref CalculationEngine.EvalState state, Operand operand)
    {
      this.Evaluate(ref state, operand);
    }

    /// <summary>
    /// Returns this when both the visited reference and the visited epd array compare equal with ==
    /// to the current ones, so an unchanged tree is not rebuilt. Otherwise CreateFunction builds a
    /// new node from visitor.ᜂ(), this.emw(), the new arguments and the new reference, and passes
    /// it through visitor.ᜁ.
    /// </summary>
    internal override Expression Visit(NodeVisitor visitor)
    {
      Expression reference = this.Reference.Visit(visitor);
      var arguments = visitor.ᜀ(epd);
      if ((reference == this.Reference) && (arguments == epd))
        return this;
      var node = CreateFunction(visitor.ᜂ(), this.emw(), arguments, reference);
      return visitor.ᜁ(node);
    }

    /// <summary>
    /// Attaches through this.ᜀ with the fixed flag value 0x4080 and this node's epd arguments.
    /// </summary>
    internal override void Attach(CalculationEngine engine)
    {
      this.ᜀ(engine, (FunctionFlags)0x4080, this.epd);
    }
  }

  internal partial class ReferenceNode : ExpressionBase
  {
    /// <summary>
    /// The reference expression this node carries alongside its arguments. Visit rebuilds the node
    /// when visiting changes it, and IsEquivalentTo compares it.
    /// </summary>
    protected Expression Reference;

    /// <summary>
    /// Adds the Reference comparison to the base test. Because &amp;&amp; short-circuits, the cast
    /// to ReferenceNode runs only after the base check passes, and it throws if other is not a
    /// ReferenceNode at that point.
    /// </summary>
    internal override Boolean IsEquivalentTo(Expression other)
    {
      return (base.IsEquivalentTo(other) && (this.Reference == ((ReferenceNode)other).Reference));
    }
  }
}
