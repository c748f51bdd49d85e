internal sealed partial class CalculationEngine : CalcBase
{
    /// <summary>
    /// Runs once, before the first access to any static member of CalculationEngine, and fills the
    /// static tables the engine reads: Modes, Functions and the Dispatcher registry. Apart from the
    /// one leading element dropped from the criteria list, each step only adds data and nothing is
    /// reordered. If a static constructor throws, the type stays unusable for the rest of the
    /// process. So any change here that makes a single registration fail disables the whole engine,
    /// not just that one function.
    /// </summary>
    static CalculationEngine()
    {
        // Set explicitly to false here. This constructor never changes it again, so any other
        // value must come from code outside this method.
        suspended = false;
        // This zero-length array is passed as the last argument wherever a registration has no
        // explicit ChannelIndex list, and every such call gets this same instance. It must be
        // assigned before the first Dispatcher.Add call further down; if it were moved after those
        // calls, they would receive null instead of an empty array.
        FunctionDefs = new ChannelIndex[0];
        // Ten CalcMode values in a fixed order. Any code that reads Modes by position depends on
        // this order, so inserting a value in the middle shifts the position of every value after
        // it.
        Modes = new CalcMode[]
        {
            CalcMode.ᜁ, CalcMode.ᜂ, CalcMode.ᜃ,
            CalcMode.ᜄ, CalcMode.ᜅ, CalcMode.ᜆ, CalcMode.ᜇ,
            CalcMode.ᜈ, CalcMode.ᜉ, CalcMode.ᜊ
        };
        // Length 383 gives positions 0 through 382, and 382 is the highest id passed to
        // RegisterFormula below. If those ids index into Functions, a new id above 382 needs the
        // length raised to at least id + 1; for example, registering id 383 would need a length of
        // 384.
        Functions = new BondFunctions.FunctionEntry[383];
        // Reset to the default value of FunctionEntryTable. Nothing in this constructor assigns it
        // afterwards.
        DefaultOperator = default(BondFunctions.FunctionEntry.FunctionEntryTable);
        // Each short ChannelIndex array below is built once and passed by reference to every
        // registration that names it. Writing into one of them later would change the description
        // of all those functions at once, so they have to stay unmodified after this point.
        var code5Pair = new ChannelIndex[] { ChannelIndex.Option5, ChannelIndex.Option5 };
        var code11Single = new ChannelIndex[] { ChannelIndex.Option11 };
        var code11Pair = new ChannelIndex[] { ChannelIndex.Option11, ChannelIndex.Option11 };
        var code11Triple = new ChannelIndex[] { ChannelIndex.Option11, ChannelIndex.Option11, ChannelIndex.Option11 };
        var code7Single = new ChannelIndex[] { ChannelIndex.Option7 };
        var code12Single = new ChannelIndex[] { ChannelIndex.Option12 };
        var code4Single = new ChannelIndex[] { ChannelIndex.Option4 };
        // Holds the same two values as code3Code4 but in the opposite order. The two are separate
        // arrays, so code4Code3 (AVERAGEIF and id 345) and code3Code4 (RANK_AVG, RANK_EQ and id
        // 216) cannot stand in for each other.
        var code4Code3 = new ChannelIndex[] { ChannelIndex.Option4, ChannelIndex.Option3 };
        var code3Single = new ChannelIndex[] { ChannelIndex.Option3 };
        var code3Triple = new ChannelIndex[] { ChannelIndex.Option3, ChannelIndex.Option3, ChannelIndex.Option3 };
        var code3Code12 = new ChannelIndex[] { ChannelIndex.Option3, ChannelIndex.Option12 };
        var code3Code4 = new ChannelIndex[] { ChannelIndex.Option3, ChannelIndex.Option4 };
        var code3Code4Code4 = new ChannelIndex[] { ChannelIndex.Option3, ChannelIndex.Option4, ChannelIndex.Option4 };
        // The most reused list here: twelve registrations pass this one instance, namely ids 40 to
        // 45, 47, 189, 195, 196, 199 and 235. All of them have bounds 3 and 3 and the single
        // values Option3, Option4.
        var code4Code6 = new ChannelIndex[] { ChannelIndex.Option4, ChannelIndex.Option6 };
        // Starts from the default value of ArgumentRegistry. It is filled only through the Add
        // calls below and the RegisterArgumentLimits call at the end of this constructor.
        Dispatcher = default(BondFunctions.ExtendedFunction.ArgumentRegistry);
        // Working list used to build the two long alternating lists for the multi-criteria
        // functions. A capacity of 256 is enough for the 255 elements added below, so the list
        // never reallocates while it is filled.
        var criteriaArgs = new System.Collections.Generic.List<ChannelIndex>(256);
        // The single leading Option4 that comes before the repeating pairs. Only the first
        // snapshot keeps it; it is removed before the second snapshot is taken.
        criteriaArgs.Add(ChannelIndex.Option4);

        int pairIndex;
        // Adds 127 pairs of Option4 then Option3, so the list ends with 1 + 2 × 127 = 255
        // elements: Option4, Option4, Option3, Option4, Option3 and so on. Changing 127 changes
        // the upper bounds of AVERAGEIFS, SUMIFS and COUNTIFS together, because their maximums are
        // taken from the resulting array lengths.
        for (pairIndex = 0; pairIndex < 127; pairIndex++)
        {
            criteriaArgs.Add(ChannelIndex.Option4);
            criteriaArgs.Add(ChannelIndex.Option3);
        }

        // Taken before the RemoveAt below. List.ToArray copies into a new array, so removing from
        // criteriaArgs afterwards does not shorten this one. Its length of 255 becomes the upper
        // bound for AVERAGEIFS and SUMIFS.
        var leadingRangeCriteriaArgs = criteriaArgs.ToArray();
        // Drops the leading Option4, so the remaining 254 elements start directly with an Option4,
        // Option3 pair. Moving this line above the first ToArray would make both arrays 254 long
        // and lose the leading entry from both.
        criteriaArgs.RemoveAt(0);
        // 254 elements of strictly alternating Option4, Option3. Its length becomes the upper
        // bound for COUNTIFS.
        var criteriaPairArgs = criteriaArgs.ToArray();
        // Each named function is registered with an ATFuncNum value, two integer bounds, two
        // single ChannelIndex values and a ChannelIndex array. In every Dispatcher.Add call here,
        // the first bound is no greater than the second.
        Dispatcher.Add(BondFunctions.ATFuncNum.AVERAGEIF, 2, 3, ChannelIndex.Option3, ChannelIndex.Option4, code4Code3);
        // AVERAGEIFS and SUMIFS pass the same 255-element array and the same bounds, 3 to 255, so
        // both depend on that one instance.
        Dispatcher.Add(BondFunctions.ATFuncNum.AVERAGEIFS, 3, leadingRangeCriteriaArgs.Length, ChannelIndex.Option3, ChannelIndex.Option3, leadingRangeCriteriaArgs);
        // Most statistical entries from here on pass the empty FunctionDefs and repeat Option3 in
        // both single positions. Only their bounds differ, for example 4 and 6 here against 3 and
        // 5 for BETA_INV on the next line.
        Dispatcher.Add(BondFunctions.ATFuncNum.BETA_DIST, 4, 6, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        Dispatcher.Add(BondFunctions.ATFuncNum.BETA_INV, 3, 5, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        Dispatcher.Add(BondFunctions.ATFuncNum.BINOM_DIST, 4, 4, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        Dispatcher.Add(BondFunctions.ATFuncNum.BINOM_INV, 3, 3, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        Dispatcher.Add(BondFunctions.ATFuncNum.CEILING_PRECISE, 1, 2, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        Dispatcher.Add(BondFunctions.ATFuncNum.CHISQ_DIST, 3, 3, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        Dispatcher.Add(BondFunctions.ATFuncNum.CHISQ_DIST_RT, 2, 2, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        Dispatcher.Add(BondFunctions.ATFuncNum.CHISQ_INV, 2, 2, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        Dispatcher.Add(BondFunctions.ATFuncNum.CHISQ_INV_RT, 2, 2, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        // One of the entries whose second single value is Option5 instead of Option3.
        // COVARIANCE_P, COVARIANCE_S and F_TEST follow the same pattern of 2, 2, Option3, Option5.
        Dispatcher.Add(BondFunctions.ATFuncNum.CHISQ_TEST, 2, 2, ChannelIndex.Option3, ChannelIndex.Option5, FunctionDefs);
        Dispatcher.Add(BondFunctions.ATFuncNum.CONFIDENCE_NORM, 3, 3, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        Dispatcher.Add(BondFunctions.ATFuncNum.CONFIDENCE_T, 3, 3, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        // COUNTIFS takes its upper bound from criteriaPairArgs, so with 127 pairs its range is 2
        // to 254. That is one less than AVERAGEIFS and SUMIFS, because the leading element was
        // removed.
        Dispatcher.Add(BondFunctions.ATFuncNum.COUNTIFS, 2, criteriaPairArgs.Length, ChannelIndex.Option3, ChannelIndex.Option3, criteriaPairArgs);
        Dispatcher.Add(BondFunctions.ATFuncNum.COVARIANCE_P, 2, 2, ChannelIndex.Option3, ChannelIndex.Option5, FunctionDefs);
        Dispatcher.Add(BondFunctions.ATFuncNum.COVARIANCE_S, 2, 2, ChannelIndex.Option3, ChannelIndex.Option5, FunctionDefs);
        Dispatcher.Add(BondFunctions.ATFuncNum.CUBEKPIMEMBER, 3, 4, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        Dispatcher.Add(BondFunctions.ATFuncNum.CUBEMEMBER, 2, 3, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        Dispatcher.Add(BondFunctions.ATFuncNum.CUBEMEMBERPROPERTY, 3, 3, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        Dispatcher.Add(BondFunctions.ATFuncNum.CUBERANKEDMEMBER, 3, 4, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        Dispatcher.Add(BondFunctions.ATFuncNum.CUBESET, 2, 5, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        Dispatcher.Add(BondFunctions.ATFuncNum.CUBESETCOUNT, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        // CUBEVALUE has an upper bound of 255 but passes only the empty FunctionDefs. AVERAGEIFS
        // also reaches 255, but it comes with a 255-element list.
        Dispatcher.Add(BondFunctions.ATFuncNum.CUBEVALUE, 1, 255, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        Dispatcher.Add(BondFunctions.ATFuncNum.ERF_PRECISE, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        Dispatcher.Add(BondFunctions.ATFuncNum.ERFC_PRECISE, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        Dispatcher.Add(BondFunctions.ATFuncNum.EXPON_DIST, 3, 3, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        Dispatcher.Add(BondFunctions.ATFuncNum.F_DIST, 4, 4, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        Dispatcher.Add(BondFunctions.ATFuncNum.F_DIST_RT, 3, 3, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        Dispatcher.Add(BondFunctions.ATFuncNum.F_INV, 3, 3, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        Dispatcher.Add(BondFunctions.ATFuncNum.F_INV_RT, 3, 3, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        Dispatcher.Add(BondFunctions.ATFuncNum.F_TEST, 2, 2, ChannelIndex.Option3, ChannelIndex.Option5, FunctionDefs);
        Dispatcher.Add(BondFunctions.ATFuncNum.FLOOR_PRECISE, 1, 2, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        Dispatcher.Add(BondFunctions.ATFuncNum.GAMMA_DIST, 4, 4, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        Dispatcher.Add(BondFunctions.ATFuncNum.GAMMA_INV, 3, 3, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        Dispatcher.Add(BondFunctions.ATFuncNum.GAMMALN_PRECISE, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        Dispatcher.Add(BondFunctions.ATFuncNum.HYPGEOM_DIST, 5, 5, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        // The only Dispatcher entry that passes code7Single. The same instance, together with
        // Option3 and Option4, goes to ids 1 and 100 in the RegisterFormula block.
        Dispatcher.Add(BondFunctions.ATFuncNum.IFERROR, 2, 2, ChannelIndex.Option3, ChannelIndex.Option4, code7Single);
        Dispatcher.Add(BondFunctions.ATFuncNum.LOGNORM_DIST, 4, 4, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        Dispatcher.Add(BondFunctions.ATFuncNum.LOGNORM_INV, 3, 3, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        // MODE_MULT, MODE_SNGL, STDEV_P, STDEV_S, VAR_P and VAR_S all use bounds 1 and 254 with
        // Option12 as the second single value. The RegisterFormula entries of the same shape below
        // use 255 as their upper bound instead.
        Dispatcher.Add(BondFunctions.ATFuncNum.MODE_MULT, 1, 254, ChannelIndex.Option3, ChannelIndex.Option12, FunctionDefs);
        Dispatcher.Add(BondFunctions.ATFuncNum.MODE_SNGL, 1, 254, ChannelIndex.Option3, ChannelIndex.Option12, FunctionDefs);
        Dispatcher.Add(BondFunctions.ATFuncNum.NEGBINOM_DIST, 4, 4, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        // NETWORKDAYS_INTL and WORKDAY_INTL are registered identically: bounds 2 and 4, Option11
        // as the second single value, and the shared code3Triple array.
        Dispatcher.Add(BondFunctions.ATFuncNum.NETWORKDAYS_INTL, 2, 4, ChannelIndex.Option3, ChannelIndex.Option11, code3Triple);
        Dispatcher.Add(BondFunctions.ATFuncNum.NORM_DIST, 4, 4, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        Dispatcher.Add(BondFunctions.ATFuncNum.NORM_INV, 3, 3, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        Dispatcher.Add(BondFunctions.ATFuncNum.NORM_S_DIST, 2, 2, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        Dispatcher.Add(BondFunctions.ATFuncNum.NORM_S_INV, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        // The PERCENTILE, PERCENTRANK and QUARTILE entries all pass code12Single. The two
        // PERCENTRANK entries have an upper bound of 3; the other four stop at 2.
        Dispatcher.Add(BondFunctions.ATFuncNum.PERCENTILE_EXC, 2, 2, ChannelIndex.Option3, ChannelIndex.Option3, code12Single);
        Dispatcher.Add(BondFunctions.ATFuncNum.PERCENTILE_INC, 2, 2, ChannelIndex.Option3, ChannelIndex.Option3, code12Single);
        Dispatcher.Add(BondFunctions.ATFuncNum.PERCENTRANK_EXC, 2, 3, ChannelIndex.Option3, ChannelIndex.Option3, code12Single);
        Dispatcher.Add(BondFunctions.ATFuncNum.PERCENTRANK_INC, 2, 3, ChannelIndex.Option3, ChannelIndex.Option3, code12Single);
        Dispatcher.Add(BondFunctions.ATFuncNum.POISSON_DIST, 3, 3, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        Dispatcher.Add(BondFunctions.ATFuncNum.QUARTILE_EXC, 2, 2, ChannelIndex.Option3, ChannelIndex.Option3, code12Single);
        Dispatcher.Add(BondFunctions.ATFuncNum.QUARTILE_INC, 2, 2, ChannelIndex.Option3, ChannelIndex.Option3, code12Single);
        // RANK_AVG and RANK_EQ share code3Code4 with id 216 further down, which also has bounds 2
        // and 3.
        Dispatcher.Add(BondFunctions.ATFuncNum.RANK_AVG, 2, 3, ChannelIndex.Option3, ChannelIndex.Option3, code3Code4);
        Dispatcher.Add(BondFunctions.ATFuncNum.RANK_EQ, 2, 3, ChannelIndex.Option3, ChannelIndex.Option3, code3Code4);
        Dispatcher.Add(BondFunctions.ATFuncNum.STDEV_P, 1, 254, ChannelIndex.Option3, ChannelIndex.Option12, FunctionDefs);
        Dispatcher.Add(BondFunctions.ATFuncNum.STDEV_S, 1, 254, ChannelIndex.Option3, ChannelIndex.Option12, FunctionDefs);
        // Registered exactly like AVERAGEIFS: the same bounds, the same single values and the same
        // array instance.
        Dispatcher.Add(BondFunctions.ATFuncNum.SUMIFS, 3, leadingRangeCriteriaArgs.Length, ChannelIndex.Option3, ChannelIndex.Option3, leadingRangeCriteriaArgs);
        Dispatcher.Add(BondFunctions.ATFuncNum.T_DIST, 3, 3, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        Dispatcher.Add(BondFunctions.ATFuncNum.T_DIST_2T, 2, 2, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        Dispatcher.Add(BondFunctions.ATFuncNum.T_DIST_RT, 2, 2, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        Dispatcher.Add(BondFunctions.ATFuncNum.T_INV, 2, 2, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        Dispatcher.Add(BondFunctions.ATFuncNum.T_INV_2T, 2, 2, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        // The only Dispatcher entry that passes code11Pair. Ids 49, 51 and 252 below reuse this
        // same instance.
        Dispatcher.Add(BondFunctions.ATFuncNum.T_TEST, 4, 4, ChannelIndex.Option3, ChannelIndex.Option3, code11Pair);
        Dispatcher.Add(BondFunctions.ATFuncNum.VAR_P, 1, 254, ChannelIndex.Option3, ChannelIndex.Option12, FunctionDefs);
        Dispatcher.Add(BondFunctions.ATFuncNum.VAR_S, 1, 254, ChannelIndex.Option3, ChannelIndex.Option12, FunctionDefs);
        Dispatcher.Add(BondFunctions.ATFuncNum.WEIBULL_DIST, 4, 4, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        Dispatcher.Add(BondFunctions.ATFuncNum.WORKDAY_INTL, 2, 4, ChannelIndex.Option3, ChannelIndex.Option11, code3Triple);
        // Z_TEST passes code11Single, the same instance that goes to ids 29, 61 and 62.
        Dispatcher.Add(BondFunctions.ATFuncNum.Z_TEST, 2, 3, ChannelIndex.Option3, ChannelIndex.Option3, code11Single);
        // Numeric ids go through RegisterFormula with the same shape of arguments as
        // Dispatcher.Add, but with a plain integer in place of an ATFuncNum value. Id 255 is
        // registered first, with bounds 0 and 255. The remaining ids follow in ascending order,
        // except 204, which is placed right after 13.
        RegisterFormula(255, 0, 255, ChannelIndex.Option3, ChannelIndex.Option12, FunctionDefs);
        // Bounds 1 and 255 with Option3, Option12 and the empty list is the most common shape in
        // this block. Ids 4 to 7, 12, 36, 37, 46, 150, 169, 183, 193, 194, 227, 269, 318 to 323
        // and 361 to 367 repeat it exactly.
        RegisterFormula(0, 1, 255, ChannelIndex.Option3, ChannelIndex.Option12, FunctionDefs);
        // Id 1 uses code7Single with Option3 and Option4, the same shape as IFERROR except that
        // its upper bound is 3 instead of 2.
        RegisterFormula(1, 2, 3, ChannelIndex.Option3, ChannelIndex.Option4, code7Single);
        RegisterFormula(2, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(3, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(4, 1, 255, ChannelIndex.Option3, ChannelIndex.Option12, FunctionDefs);
        RegisterFormula(5, 1, 255, ChannelIndex.Option3, ChannelIndex.Option12, FunctionDefs);
        RegisterFormula(6, 1, 255, ChannelIndex.Option3, ChannelIndex.Option12, FunctionDefs);
        RegisterFormula(7, 1, 255, ChannelIndex.Option3, ChannelIndex.Option12, FunctionDefs);
        // Ids 8 and 9 have a lower bound of 0 and an upper bound of 1, paired with Option3 and
        // Option4.
        RegisterFormula(8, 0, 1, ChannelIndex.Option3, ChannelIndex.Option4, FunctionDefs);
        RegisterFormula(9, 0, 1, ChannelIndex.Option3, ChannelIndex.Option4, FunctionDefs);
        // Both bounds are 0 and the list is empty, as for ids 19, 34, 35, 63, 74 and 221. These
        // entries carry no per-position data at all.
        RegisterFormula(10, 0, 0, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        // Id 11 has bounds 2 and 255 but only a one-element list, code3Single. The same instance
        // also goes to ids 28, 125, 309 and 344.
        RegisterFormula(11, 2, 255, ChannelIndex.Option3, ChannelIndex.Option12, code3Single);
        RegisterFormula(12, 1, 255, ChannelIndex.Option3, ChannelIndex.Option12, FunctionDefs);
        RegisterFormula(13, 1, 2, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        // Id 204 sits out of numeric order. Its arguments exactly match those of id 13 on the line
        // above: 1, 2, Option3, Option3 and FunctionDefs.
        RegisterFormula(204, 1, 2, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(14, 1, 3, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(15, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(16, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(17, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(18, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(19, 0, 0, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(20, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(21, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(22, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(23, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(24, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(25, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(26, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(27, 2, 2, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(28, 2, 3, ChannelIndex.Option3, ChannelIndex.Option11, code3Single);
        // One of the few entries whose first single value is Option4, here paired with Option13.
        // Ids 78 and 148 use the same Option4, Option13 pair, and ids 380 to 382 also start with
        // Option4.
        RegisterFormula(29, 1, 4, ChannelIndex.Option4, ChannelIndex.Option13, code11Single);
        RegisterFormula(30, 2, 2, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(31, 3, 3, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(32, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(33, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(34, 0, 0, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(35, 0, 0, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(36, 1, 255, ChannelIndex.Option3, ChannelIndex.Option12, FunctionDefs);
        RegisterFormula(37, 1, 255, ChannelIndex.Option3, ChannelIndex.Option12, FunctionDefs);
        RegisterFormula(38, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(39, 2, 2, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(40, 3, 3, ChannelIndex.Option3, ChannelIndex.Option4, code4Code6);
        RegisterFormula(41, 3, 3, ChannelIndex.Option3, ChannelIndex.Option4, code4Code6);
        RegisterFormula(42, 3, 3, ChannelIndex.Option3, ChannelIndex.Option4, code4Code6);
        RegisterFormula(43, 3, 3, ChannelIndex.Option3, ChannelIndex.Option4, code4Code6);
        RegisterFormula(44, 3, 3, ChannelIndex.Option3, ChannelIndex.Option4, code4Code6);
        RegisterFormula(45, 3, 3, ChannelIndex.Option3, ChannelIndex.Option4, code4Code6);
        RegisterFormula(46, 1, 255, ChannelIndex.Option3, ChannelIndex.Option12, FunctionDefs);
        RegisterFormula(47, 3, 3, ChannelIndex.Option3, ChannelIndex.Option4, code4Code6);
        RegisterFormula(48, 2, 2, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        // Ids 49 to 52 all keep bounds 1 and 4 and the pair Option5, Option6. They alternate
        // lists: 49 and 51 take the two-element code11Pair, and 50 and 52 take the three-element
        // code11Triple.
        RegisterFormula(49, 1, 4, ChannelIndex.Option5, ChannelIndex.Option6, code11Pair);
        RegisterFormula(50, 1, 4, ChannelIndex.Option5, ChannelIndex.Option6, code11Triple);
        RegisterFormula(51, 1, 4, ChannelIndex.Option5, ChannelIndex.Option6, code11Pair);
        RegisterFormula(52, 1, 4, ChannelIndex.Option5, ChannelIndex.Option6, code11Triple);
        // Ids 56 to 59 are identical (3, 5, Option3, Option3, empty list). Id 60 differs only in
        // its upper bound of 6.
        RegisterFormula(56, 3, 5, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(57, 3, 5, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(58, 3, 5, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(59, 3, 5, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(60, 3, 6, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(61, 3, 3, ChannelIndex.Option3, ChannelIndex.Option3, code11Single);
        RegisterFormula(62, 1, 2, ChannelIndex.Option3, ChannelIndex.Option3, code11Single);
        RegisterFormula(63, 0, 0, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        // The only entry that passes code3Code12. Its Option15 appears elsewhere only for ids 130
        // and 131.
        RegisterFormula(64, 2, 3, ChannelIndex.Option3, ChannelIndex.Option15, code3Code12);
        RegisterFormula(65, 3, 3, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(66, 3, 3, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(67, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(68, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(69, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(70, 1, 2, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(71, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(72, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(73, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(74, 0, 0, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(75, 1, 1, ChannelIndex.Option3, ChannelIndex.Option4, FunctionDefs);
        RegisterFormula(76, 1, 1, ChannelIndex.Option3, ChannelIndex.Option11, FunctionDefs);
        RegisterFormula(77, 1, 1, ChannelIndex.Option3, ChannelIndex.Option11, FunctionDefs);
        // Id 78 has bounds 3 and 5 and passes code4Single. Id 346 reuses that same instance with
        // bounds 2 and 2.
        RegisterFormula(78, 3, 5, ChannelIndex.Option4, ChannelIndex.Option13, code4Single);
        RegisterFormula(82, 2, 3, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        // Id 83 is the only place where ChannelIndex.Option10 appears, and id 86 on the next line
        // is the only place for Option8.
        RegisterFormula(83, 1, 1, ChannelIndex.Option5, ChannelIndex.Option10, FunctionDefs);
        RegisterFormula(86, 1, 1, ChannelIndex.Option3, ChannelIndex.Option8, FunctionDefs);
        RegisterFormula(97, 2, 2, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(98, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(99, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        // Id 100 reuses code7Single, as id 1 and IFERROR do, but with bounds 2 and 255 instead of
        // a small fixed range.
        RegisterFormula(100, 2, 255, ChannelIndex.Option3, ChannelIndex.Option4, code7Single);
        // Ids 101 and 102 are the only users of code3Code4Code4, and both have bounds 3 and 4.
        RegisterFormula(101, 3, 4, ChannelIndex.Option3, ChannelIndex.Option3, code3Code4Code4);
        RegisterFormula(102, 3, 4, ChannelIndex.Option3, ChannelIndex.Option3, code3Code4Code4);
        RegisterFormula(105, 1, 1, ChannelIndex.Option3, ChannelIndex.Option12, FunctionDefs);
        RegisterFormula(109, 1, 2, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(111, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(112, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(113, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(114, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(115, 1, 2, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(116, 1, 2, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(117, 2, 2, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(118, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(119, 4, 4, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(120, 3, 4, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(121, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(124, 2, 3, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(125, 1, 2, ChannelIndex.Option3, ChannelIndex.Option4, code3Single);
        RegisterFormula(126, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(127, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(128, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(129, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(130, 1, 1, ChannelIndex.Option3, ChannelIndex.Option15, FunctionDefs);
        RegisterFormula(131, 1, 1, ChannelIndex.Option3, ChannelIndex.Option15, FunctionDefs);
        RegisterFormula(140, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(141, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(142, 3, 3, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(143, 4, 4, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(144, 4, 5, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(148, 1, 2, ChannelIndex.Option4, ChannelIndex.Option13, FunctionDefs);
        RegisterFormula(150, 1, 255, ChannelIndex.Option3, ChannelIndex.Option12, FunctionDefs);
        RegisterFormula(162, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(163, 1, 1, ChannelIndex.Option3, ChannelIndex.Option5, FunctionDefs);
        // Ids 164 and 165 use Option5 for both single values. Id 163 on the line above keeps
        // Option3 first.
        RegisterFormula(164, 1, 1, ChannelIndex.Option5, ChannelIndex.Option5, FunctionDefs);
        RegisterFormula(165, 2, 2, ChannelIndex.Option5, ChannelIndex.Option5, FunctionDefs);
        RegisterFormula(167, 4, 6, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(168, 4, 6, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(169, 1, 255, ChannelIndex.Option3, ChannelIndex.Option12, FunctionDefs);
        RegisterFormula(183, 1, 255, ChannelIndex.Option3, ChannelIndex.Option12, FunctionDefs);
        RegisterFormula(184, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(189, 3, 3, ChannelIndex.Option3, ChannelIndex.Option4, code4Code6);
        RegisterFormula(190, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(193, 1, 255, ChannelIndex.Option3, ChannelIndex.Option12, FunctionDefs);
        RegisterFormula(194, 1, 255, ChannelIndex.Option3, ChannelIndex.Option12, FunctionDefs);
        RegisterFormula(195, 3, 3, ChannelIndex.Option3, ChannelIndex.Option4, code4Code6);
        RegisterFormula(196, 3, 3, ChannelIndex.Option3, ChannelIndex.Option4, code4Code6);
        RegisterFormula(197, 1, 2, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(198, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(199, 3, 3, ChannelIndex.Option3, ChannelIndex.Option4, code4Code6);
        RegisterFormula(205, 2, 3, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(206, 2, 3, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(207, 4, 4, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(208, 1, 2, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(209, 1, 2, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(210, 3, 3, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(211, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(212, 2, 2, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(213, 2, 2, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(214, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(215, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(216, 2, 3, ChannelIndex.Option3, ChannelIndex.Option3, code3Code4);
        RegisterFormula(219, 2, 5, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(220, 2, 3, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(221, 0, 0, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        // Id 222 has the highest lower bound of any RegisterFormula entry, 5, with an upper bound
        // of 7.
        RegisterFormula(222, 5, 7, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(227, 1, 255, ChannelIndex.Option3, ChannelIndex.Option12, FunctionDefs);
        RegisterFormula(228, 1, 255, ChannelIndex.Option3, ChannelIndex.Option5, FunctionDefs);
        RegisterFormula(229, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(230, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(231, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(232, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(233, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(234, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(235, 3, 3, ChannelIndex.Option3, ChannelIndex.Option4, code4Code6);
        RegisterFormula(244, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(247, 4, 5, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        // The only entry whose single values are Option5 followed by Option4. It shares code11Pair
        // with T_TEST and ids 49 and 51.
        RegisterFormula(252, 2, 2, ChannelIndex.Option5, ChannelIndex.Option4, code11Pair);
        RegisterFormula(261, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(267, 2, 3, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(269, 1, 255, ChannelIndex.Option3, ChannelIndex.Option12, FunctionDefs);
        RegisterFormula(270, 3, 5, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(271, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(272, 3, 5, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(273, 4, 4, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(274, 2, 2, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(275, 2, 2, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(276, 2, 2, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(277, 3, 3, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(278, 3, 3, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(279, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(280, 3, 3, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(281, 3, 3, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(282, 3, 3, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(283, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(284, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(285, 2, 2, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(286, 4, 4, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(287, 3, 3, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(288, 2, 2, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(289, 4, 4, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(290, 3, 3, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(291, 3, 3, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(292, 3, 3, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(293, 4, 4, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(294, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(295, 3, 3, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(296, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(297, 3, 3, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(298, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(299, 2, 2, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(300, 3, 3, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(301, 3, 3, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(302, 4, 4, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        // Ids 303 to 315 use bounds 2 and 2 with Option3, Option5 and the empty list. The
        // exception is 309, which has bounds 3 and 3 and passes code3Single.
        RegisterFormula(303, 2, 2, ChannelIndex.Option3, ChannelIndex.Option5, FunctionDefs);
        RegisterFormula(304, 2, 2, ChannelIndex.Option3, ChannelIndex.Option5, FunctionDefs);
        RegisterFormula(305, 2, 2, ChannelIndex.Option3, ChannelIndex.Option5, FunctionDefs);
        RegisterFormula(306, 2, 2, ChannelIndex.Option3, ChannelIndex.Option5, FunctionDefs);
        RegisterFormula(307, 2, 2, ChannelIndex.Option3, ChannelIndex.Option5, FunctionDefs);
        RegisterFormula(308, 2, 2, ChannelIndex.Option3, ChannelIndex.Option5, FunctionDefs);
        RegisterFormula(309, 3, 3, ChannelIndex.Option3, ChannelIndex.Option5, code3Single);
        RegisterFormula(310, 2, 2, ChannelIndex.Option3, ChannelIndex.Option5, FunctionDefs);
        RegisterFormula(311, 2, 2, ChannelIndex.Option3, ChannelIndex.Option5, FunctionDefs);
        RegisterFormula(312, 2, 2, ChannelIndex.Option3, ChannelIndex.Option5, FunctionDefs);
        RegisterFormula(313, 2, 2, ChannelIndex.Option3, ChannelIndex.Option5, FunctionDefs);
        RegisterFormula(314, 2, 2, ChannelIndex.Option3, ChannelIndex.Option5, FunctionDefs);
        RegisterFormula(315, 2, 2, ChannelIndex.Option3, ChannelIndex.Option5, FunctionDefs);
        // Ids 316 and 317 are the only users of code5Pair. Id 316 is fixed at 4, while 317 ranges
        // from 3 to 4.
        RegisterFormula(316, 4, 4, ChannelIndex.Option3, ChannelIndex.Option3, code5Pair);
        RegisterFormula(317, 3, 4, ChannelIndex.Option3, ChannelIndex.Option3, code5Pair);
        RegisterFormula(318, 1, 255, ChannelIndex.Option3, ChannelIndex.Option12, FunctionDefs);
        RegisterFormula(319, 1, 255, ChannelIndex.Option3, ChannelIndex.Option12, FunctionDefs);
        RegisterFormula(320, 1, 255, ChannelIndex.Option3, ChannelIndex.Option12, FunctionDefs);
        RegisterFormula(321, 1, 255, ChannelIndex.Option3, ChannelIndex.Option12, FunctionDefs);
        RegisterFormula(322, 1, 255, ChannelIndex.Option3, ChannelIndex.Option12, FunctionDefs);
        RegisterFormula(323, 1, 255, ChannelIndex.Option3, ChannelIndex.Option12, FunctionDefs);
        // Ids 324 to 331, except 330, pass code12Single with a lower bound of 2. This is the same
        // instance used by the PERCENTILE, PERCENTRANK and QUARTILE entries.
        RegisterFormula(324, 2, 3, ChannelIndex.Option3, ChannelIndex.Option3, code12Single);
        RegisterFormula(325, 2, 2, ChannelIndex.Option3, ChannelIndex.Option3, code12Single);
        RegisterFormula(326, 2, 2, ChannelIndex.Option3, ChannelIndex.Option3, code12Single);
        RegisterFormula(327, 2, 2, ChannelIndex.Option3, ChannelIndex.Option3, code12Single);
        RegisterFormula(328, 2, 2, ChannelIndex.Option3, ChannelIndex.Option3, code12Single);
        RegisterFormula(329, 2, 3, ChannelIndex.Option3, ChannelIndex.Option3, code12Single);
        RegisterFormula(330, 1, 255, ChannelIndex.Option3, ChannelIndex.Option5, FunctionDefs);
        RegisterFormula(331, 2, 2, ChannelIndex.Option3, ChannelIndex.Option3, code12Single);
        RegisterFormula(332, 2, 2, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        // Id 336 has bounds 1 and 255 but uses Option3 for both single values, while most entries
        // with those bounds use Option12 as the second.
        RegisterFormula(336, 1, 255, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(337, 2, 2, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(342, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(343, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        // Id 344 has bounds 2 to 255 and passes code3Single. Id 345, just below, is the only
        // RegisterFormula entry with code4Code3, and it matches AVERAGEIF exactly, bounds 2 and 3
        // included.
        RegisterFormula(344, 2, 255, ChannelIndex.Option3, ChannelIndex.Option4, code3Single);
        RegisterFormula(345, 2, 3, ChannelIndex.Option3, ChannelIndex.Option4, code4Code3);
        RegisterFormula(346, 2, 2, ChannelIndex.Option3, ChannelIndex.Option3, code4Single);
        RegisterFormula(347, 1, 1, ChannelIndex.Option3, ChannelIndex.Option4, FunctionDefs);
        RegisterFormula(350, 4, 4, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(351, 3, 3, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(352, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(353, 2, 2, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(354, 1, 2, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(358, 2, 255, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(359, 1, 2, ChannelIndex.Option3, ChannelIndex.Option3, FunctionDefs);
        RegisterFormula(360, 1, 1, ChannelIndex.Option3, ChannelIndex.Option4, FunctionDefs);
        RegisterFormula(361, 1, 255, ChannelIndex.Option3, ChannelIndex.Option12, FunctionDefs);
        RegisterFormula(362, 1, 255, ChannelIndex.Option3, ChannelIndex.Option12, FunctionDefs);
        RegisterFormula(363, 1, 255, ChannelIndex.Option3, ChannelIndex.Option12, FunctionDefs);
        RegisterFormula(364, 1, 255, ChannelIndex.Option3, ChannelIndex.Option12, FunctionDefs);
        RegisterFormula(365, 1, 255, ChannelIndex.Option3, ChannelIndex.Option12, FunctionDefs);
        RegisterFormula(366, 1, 255, ChannelIndex.Option3, ChannelIndex.Option12, FunctionDefs);
        RegisterFormula(367, 1, 255, ChannelIndex.Option3, ChannelIndex.Option12, FunctionDefs);
        // Id 379 has bounds 3 and 255, the same as AVERAGEIFS and SUMIFS, but it uses Option12 and
        // has no per-position list.
        RegisterFormula(379, 3, 255, ChannelIndex.Option3, ChannelIndex.Option12, FunctionDefs);
        // Ids 380 to 382 close the table with identical registrations: Option4 in both single
        // positions and fixed bounds of 2. Id 382 is the highest id registered here and still fits
        // within the 383-element Functions array.
        RegisterFormula(380, 2, 2, ChannelIndex.Option4, ChannelIndex.Option4, FunctionDefs);
        RegisterFormula(381, 2, 2, ChannelIndex.Option4, ChannelIndex.Option4, FunctionDefs);
        RegisterFormula(382, 2, 2, ChannelIndex.Option4, ChannelIndex.Option4, FunctionDefs);
        // Runs last, so the registry already holds every Add entry above when it is passed in; an
        // Add placed after this line would not be visible during this call. Passing by ref lets
        // RegisterArgumentLimits assign to or modify the static Dispatcher field itself.
        BondFunctions.RegisterArgumentLimits(ref Dispatcher);
    }
}
