internal partial class BondFunctions
{
    /// <summary>
    /// Declared const, so the value 7 is copied into each compiled use site, and code that reads it
    /// must be rebuilt for a change to take effect.
    /// </summary>
    internal const int ArgumentCountLimit = 7;

    /// <summary>
    /// Records a pair of argument-count bounds for each function identifier through successive Add
    /// calls, and in every entry the first number is no greater than the second. Because the
    /// parameter is passed by ref, the additions land in the caller's own variable rather than in a
    /// discarded copy if ArgumentRegistry is a value type. Entries run in alphabetical order of the
    /// identifier name, so a new function can be placed by its name.
    /// </summary>
    internal static void RegisterArgumentLimits(ref BondFunctions.ExtendedFunction.ArgumentRegistry registry)
    {
        // If both ends count as allowed, bounds of 6 and 8 admit calls with 6, 7 or 8 arguments
        // and exclude 5 or 9.
        registry.Add(BondFunctions.ATFuncNum.ACCRINT, 6, 8);
        registry.Add(BondFunctions.ATFuncNum.ACCRINTM, 3, 5);
        // An upper bound of 255 marks the open-ended entries: AGGREGATE, GCD, IMPRODUCT, IMSUM,
        // LCM and MULTINOMIAL. Of these, only AGGREGATE needs more than one argument, and it needs
        // three.
        registry.Add(BondFunctions.ATFuncNum.AGGREGATE, 3, 255);
        registry.Add(BondFunctions.ATFuncNum.AMORDEGRC, 6, 7);
        registry.Add(BondFunctions.ATFuncNum.AMORLINC, 6, 7);
        // Equal bounds, as here, pin the count to a single value. BAHTTEXT, the four BESSEL
        // entries, CONVERT, CUMIPMT, SERIESSUM and the three TBILL entries are fixed this way.
        registry.Add(BondFunctions.ATFuncNum.BAHTTEXT, 1, 1);
        registry.Add(BondFunctions.ATFuncNum.BESSELI, 2, 2);
        registry.Add(BondFunctions.ATFuncNum.BESSELJ, 2, 2);
        registry.Add(BondFunctions.ATFuncNum.BESSELK, 2, 2);
        registry.Add(BondFunctions.ATFuncNum.BESSELY, 2, 2);
        registry.Add(BondFunctions.ATFuncNum.BIN2DEC, 1, 1);
        // Each base-conversion entry whose target is BIN, HEX or OCT allows 1 to 2 arguments,
        // while BIN2DEC, HEX2DEC and OCT2DEC take exactly 1.
        registry.Add(BondFunctions.ATFuncNum.BIN2HEX, 1, 2);
        registry.Add(BondFunctions.ATFuncNum.BIN2OCT, 1, 2);
        registry.Add(BondFunctions.ATFuncNum.COMPLEX, 2, 3);
        registry.Add(BondFunctions.ATFuncNum.CONVERT, 3, 3);
        // All six COUP entries share the bounds 3 and 4.
        registry.Add(BondFunctions.ATFuncNum.COUPDAYBS, 3, 4);
        registry.Add(BondFunctions.ATFuncNum.COUPDAYS, 3, 4);
        registry.Add(BondFunctions.ATFuncNum.COUPDAYSNC, 3, 4);
        registry.Add(BondFunctions.ATFuncNum.COUPNCD, 3, 4);
        registry.Add(BondFunctions.ATFuncNum.COUPNUM, 3, 4);
        registry.Add(BondFunctions.ATFuncNum.COUPPCD, 3, 4);
        registry.Add(BondFunctions.ATFuncNum.CUMIPMT, 6, 6);
        registry.Add(BondFunctions.ATFuncNum.CUMPRINC, 6, 6);
        registry.Add(BondFunctions.ATFuncNum.DEC2BIN, 1, 2);
        registry.Add(BondFunctions.ATFuncNum.DEC2HEX, 1, 2);
        registry.Add(BondFunctions.ATFuncNum.DEC2OCT, 1, 2);
        registry.Add(BondFunctions.ATFuncNum.DELTA, 1, 2);
        registry.Add(BondFunctions.ATFuncNum.DISC, 4, 5);
        registry.Add(BondFunctions.ATFuncNum.DOLLARDE, 2, 2);
        registry.Add(BondFunctions.ATFuncNum.DOLLARFR, 2, 2);
        registry.Add(BondFunctions.ATFuncNum.DURATION, 5, 6);
        registry.Add(BondFunctions.ATFuncNum.EDATE, 2, 2);
        registry.Add(BondFunctions.ATFuncNum.EFFECT, 2, 2);
        registry.Add(BondFunctions.ATFuncNum.EOMONTH, 2, 2);
        registry.Add(BondFunctions.ATFuncNum.ERF, 1, 2);
        registry.Add(BondFunctions.ATFuncNum.ERFC, 1, 1);
        registry.Add(BondFunctions.ATFuncNum.FACTDOUBLE, 1, 1);
        registry.Add(BondFunctions.ATFuncNum.FVSCHEDULE, 2, 2);
        registry.Add(BondFunctions.ATFuncNum.GCD, 1, 255);
        registry.Add(BondFunctions.ATFuncNum.GESTEP, 1, 2);
        registry.Add(BondFunctions.ATFuncNum.HEX2BIN, 1, 2);
        registry.Add(BondFunctions.ATFuncNum.HEX2DEC, 1, 1);
        registry.Add(BondFunctions.ATFuncNum.HEX2OCT, 1, 2);
        registry.Add(BondFunctions.ATFuncNum.IMABS, 1, 1);
        registry.Add(BondFunctions.ATFuncNum.IMAGINARY, 1, 1);
        registry.Add(BondFunctions.ATFuncNum.IMARGUMENT, 1, 1);
        registry.Add(BondFunctions.ATFuncNum.IMCONJUGATE, 1, 1);
        registry.Add(BondFunctions.ATFuncNum.IMCOS, 1, 1);
        // IMDIV, IMPOWER and IMSUB take exactly two arguments. Every other IM entry except
        // IMPRODUCT and IMSUM takes exactly one.
        registry.Add(BondFunctions.ATFuncNum.IMDIV, 2, 2);
        registry.Add(BondFunctions.ATFuncNum.IMEXP, 1, 1);
        registry.Add(BondFunctions.ATFuncNum.IMLN, 1, 1);
        registry.Add(BondFunctions.ATFuncNum.IMLOG10, 1, 1);
        registry.Add(BondFunctions.ATFuncNum.IMLOG2, 1, 1);
        registry.Add(BondFunctions.ATFuncNum.IMPOWER, 2, 2);
        registry.Add(BondFunctions.ATFuncNum.IMPRODUCT, 1, 255);
        registry.Add(BondFunctions.ATFuncNum.IMREAL, 1, 1);
        registry.Add(BondFunctions.ATFuncNum.IMSIN, 1, 1);
        registry.Add(BondFunctions.ATFuncNum.IMSQRT, 1, 1);
        registry.Add(BondFunctions.ATFuncNum.IMSUB, 2, 2);
        registry.Add(BondFunctions.ATFuncNum.IMSUM, 1, 255);
        registry.Add(BondFunctions.ATFuncNum.INTRATE, 4, 5);
        registry.Add(BondFunctions.ATFuncNum.ISEVEN, 1, 1);
        registry.Add(BondFunctions.ATFuncNum.ISODD, 1, 1);
        registry.Add(BondFunctions.ATFuncNum.LCM, 1, 255);
        // MDURATION carries the same bounds as DURATION, 5 to 6.
        registry.Add(BondFunctions.ATFuncNum.MDURATION, 5, 6);
        registry.Add(BondFunctions.ATFuncNum.MROUND, 2, 2);
        registry.Add(BondFunctions.ATFuncNum.MULTINOMIAL, 1, 255);
        registry.Add(BondFunctions.ATFuncNum.NETWORKDAYS, 2, 3);
        registry.Add(BondFunctions.ATFuncNum.NOMINAL, 2, 2);
        registry.Add(BondFunctions.ATFuncNum.OCT2BIN, 1, 2);
        registry.Add(BondFunctions.ATFuncNum.OCT2DEC, 1, 1);
        registry.Add(BondFunctions.ATFuncNum.OCT2HEX, 1, 2);
        // ODDFPRICE and ODDFYIELD have the highest minimum in the table, 8, and the highest
        // maximum below 255, which is 9.
        registry.Add(BondFunctions.ATFuncNum.ODDFPRICE, 8, 9);
        registry.Add(BondFunctions.ATFuncNum.ODDFYIELD, 8, 9);
        registry.Add(BondFunctions.ATFuncNum.ODDLPRICE, 7, 8);
        registry.Add(BondFunctions.ATFuncNum.ODDLYIELD, 7, 8);
        registry.Add(BondFunctions.ATFuncNum.PRICE, 6, 7);
        registry.Add(BondFunctions.ATFuncNum.PRICEDISC, 4, 5);
        registry.Add(BondFunctions.ATFuncNum.PRICEMAT, 5, 6);
        registry.Add(BondFunctions.ATFuncNum.QUOTIENT, 2, 2);
        registry.Add(BondFunctions.ATFuncNum.RANDBETWEEN, 2, 2);
        registry.Add(BondFunctions.ATFuncNum.RECEIVED, 4, 5);
        registry.Add(BondFunctions.ATFuncNum.SERIESSUM, 4, 4);
        // SQL_REQUEST spans 1 to 5, a gap of four, which is the widest range among entries whose
        // maximum is below 255. ACCRINT and ACCRINTM come next with a gap of two.
        registry.Add(BondFunctions.ATFuncNum.SQL_REQUEST, 1, 5);
        registry.Add(BondFunctions.ATFuncNum.SQRTPI, 1, 1);
        registry.Add(BondFunctions.ATFuncNum.TBILLEQ, 3, 3);
        registry.Add(BondFunctions.ATFuncNum.TBILLPRICE, 3, 3);
        registry.Add(BondFunctions.ATFuncNum.TBILLYIELD, 3, 3);
        registry.Add(BondFunctions.ATFuncNum.WEEKNUM, 1, 2);
        registry.Add(BondFunctions.ATFuncNum.WORKDAY, 2, 3);
        registry.Add(BondFunctions.ATFuncNum.XIRR, 2, 3);
        registry.Add(BondFunctions.ATFuncNum.XNPV, 3, 3);
        registry.Add(BondFunctions.ATFuncNum.YEARFRAC, 2, 3);
        // YIELD, YIELDDISC and YIELDMAT have the same bounds as PRICE, PRICEDISC and PRICEMAT
        // respectively: 6 to 7, 4 to 5 and 5 to 6.
        registry.Add(BondFunctions.ATFuncNum.YIELD, 6, 7);
        registry.Add(BondFunctions.ATFuncNum.YIELDDISC, 4, 5);
        registry.Add(BondFunctions.ATFuncNum.YIELDMAT, 5, 6);
    }
}
