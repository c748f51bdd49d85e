internal sealed partial class FormulaDecoder : LayoutNode {
	/// <summary>
	/// Fills the type's static lookup data when the class is first touched. It resets a few static
	/// fields and builds small ChannelIndex arrays that many entries share. It also builds two long
	/// alternating ChannelIndex lists for the AVERAGEIFS, SUMIFS and COUNTIFS entries. Each entry
	/// keyed by a BondFunctions.ATFuncNum value is added to the hjg registry state through gdf.
	/// Each entry keyed by an integer id goes through the static ᜀ overload with the same six-part
	/// shape: key, two integer bounds, two ChannelIndex values and a per-position array. Once every
	/// entry is recorded, hjg is handed by reference to BondFunctions.ᜀ.
	/// </summary>
	static FormulaDecoder() {
		// hiy is set explicitly here rather than left to its field default, so its value at the
		// end of type initialization does not depend on any field initializer.
		hiy = false;
		// hiz is the shared empty array passed as the last argument whenever an entry has no
		// per-position ChannelIndex values. It has to be assigned before the first gdf call below,
		// otherwise those calls would receive a null static field instead of an empty array.
		hiz = new ChannelIndex[0];
		// Ten ChartElementKind values are listed here; this constructor does not read hjr again
		// after assigning it.
		hjr = new ChartElementKind[] { ChartElementKind.Option5, ChartElementKind.Option9, ChartElementKind.Option10, ChartElementKind.Option11, ChartElementKind.Option13, ChartElementKind.Option14, ChartElementKind.Option15, ChartElementKind.Option17, ChartElementKind.Option18, ChartElementKind.Option19 };
		// The table has 383 slots, indexes 0 to 382. That covers every integer id passed to ᜀ
		// below, whose largest values are 379 to 382. Ids not registered here, such as 53 to 55 or
		// 79 to 81, get no call in this constructor.
		FunctionTable = new BondFunctions.FunctionInfo[383];
		// hjf starts from the default FunctionSlotInfo value and is not touched again in this
		// constructor.
		hjf = default(BondFunctions.FunctionInfo.FunctionSlotInfo);
		// These local arrays are per-position ChannelIndex lists reused by several entries. For
		// example, option4Option6 is passed to ids 40 to 45, 47, 189, 195, 196, 199 and 235. The
		// same array instance reaches each of those calls.
		ChannelIndex[] option5Pair = new ChannelIndex[] { ChannelIndex.Option5, ChannelIndex.Option5 };
		ChannelIndex[] option11Single = new ChannelIndex[] { ChannelIndex.Option11 };
		ChannelIndex[] option11Pair = new ChannelIndex[] { ChannelIndex.Option11, ChannelIndex.Option11 };
		ChannelIndex[] option11Triple = new ChannelIndex[] { ChannelIndex.Option11, ChannelIndex.Option11, ChannelIndex.Option11 };
		ChannelIndex[] option7Single = new ChannelIndex[] { ChannelIndex.Option7 };
		ChannelIndex[] option12Single = new ChannelIndex[] { ChannelIndex.Option12 };
		ChannelIndex[] option4Single = new ChannelIndex[] { ChannelIndex.Option4 };
		ChannelIndex[] option4Option3 = new ChannelIndex[] { ChannelIndex.Option4, ChannelIndex.Option3 };
		ChannelIndex[] option3Single = new ChannelIndex[] { ChannelIndex.Option3 };
		ChannelIndex[] option3Triple = new ChannelIndex[] { ChannelIndex.Option3, ChannelIndex.Option3, ChannelIndex.Option3 };
		ChannelIndex[] option3Option12 = new ChannelIndex[] { ChannelIndex.Option3, ChannelIndex.Option12 };
		ChannelIndex[] option3Option4 = new ChannelIndex[] { ChannelIndex.Option3, ChannelIndex.Option4 };
		ChannelIndex[] option3Option4Option4 = new ChannelIndex[] { ChannelIndex.Option3, ChannelIndex.Option4, ChannelIndex.Option4 };
		ChannelIndex[] option4Option6 = new ChannelIndex[] { ChannelIndex.Option4, ChannelIndex.Option6 };
		// hjg is reset to its default before any gdf call, so the registrations below accumulate
		// on a fresh state every time the type initializes.
		hjg = default(BondFunctions.FunctionRegistry.RegistryState);
		// The capacity of 256 is enough for the final 255 items (1 leading plus 127 × 2), so the
		// list never grows while it is filled.
		System.Collections.Generic.List<ChannelIndex> classes = new System.Collections.Generic.List<ChannelIndex>(256);
		classes.Add(ChannelIndex.Option4);
		ChannelIndex[] criteriaWithLead, criteriaPairs;
		// Each of the 127 passes appends the pair Option4, Option3, which gives 254 items after
		// the leading one. The resulting order is Option4, Option4, Option3, Option4, Option3, and
		// so on.
		for (int i = 0; i < 127; i++) {
			classes.Add(ChannelIndex.Option4);
			classes.Add(ChannelIndex.Option3);
		}
		// List<T>.ToArray returns a new array, so criteriaWithLead keeps all 255 items even after
		// the list is changed on the next line.
		criteriaWithLead = classes.ToArray();
		// Dropping index 0 removes only the leading Option4. What remains is the strict Option4,
		// Option3 alternation, 254 items long.
		classes.RemoveAt(0);
		// criteriaPairs therefore has length 254 and starts with Option4. criteriaWithLead has
		// length 255 and starts with two Option4 values.
		criteriaPairs = classes.ToArray();
		// From here on the gdf calls use one argument order. First comes the ATFuncNum key, then a
		// lower and an upper integer bound, then two ChannelIndex values, then the per-position
		// array. In every call in this constructor the lower bound does not exceed the upper one,
		// and the per-position array is never longer than the upper bound.
		hjg.gdf(BondFunctions.ATFuncNum.AVERAGEIF, 2, 3, ChannelIndex.Option3, ChannelIndex.Option4, option4Option3);
		// The upper bound is the list length itself, 255, so the per-position array spans every
		// allowed position up to that bound. SUMIFS below receives the same criteriaWithLead
		// instance with the same bounds 3 and 255.
		hjg.gdf(BondFunctions.ATFuncNum.AVERAGEIFS, 3, criteriaWithLead.Length, ChannelIndex.Option3, ChannelIndex.Option3, criteriaWithLead);
		// The plain statistical entries that follow mostly pass Option3 for both ChannelIndex
		// values and the empty hiz array. Only the bounds differ between them; for this one they
		// are 4 and 6.
		hjg.gdf(BondFunctions.ATFuncNum.BETA_DIST, 4, 6, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		hjg.gdf(BondFunctions.ATFuncNum.BETA_INV, 3, 5, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		hjg.gdf(BondFunctions.ATFuncNum.BINOM_DIST, 4, 4, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		hjg.gdf(BondFunctions.ATFuncNum.BINOM_INV, 3, 3, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		hjg.gdf(BondFunctions.ATFuncNum.CEILING_PRECISE, 1, 2, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		hjg.gdf(BondFunctions.ATFuncNum.CHISQ_DIST, 3, 3, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		hjg.gdf(BondFunctions.ATFuncNum.CHISQ_DIST_RT, 2, 2, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		hjg.gdf(BondFunctions.ATFuncNum.CHISQ_INV, 2, 2, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		hjg.gdf(BondFunctions.ATFuncNum.CHISQ_INV_RT, 2, 2, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		// CHISQ_TEST, COVARIANCE_P, COVARIANCE_S and F_TEST share bounds 2 and 2 and pass Option5
		// as the fifth argument instead of Option3.
		hjg.gdf(BondFunctions.ATFuncNum.CHISQ_TEST, 2, 2, ChannelIndex.Option3, ChannelIndex.Option5, hiz);
		hjg.gdf(BondFunctions.ATFuncNum.CONFIDENCE_NORM, 3, 3, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		hjg.gdf(BondFunctions.ATFuncNum.CONFIDENCE_T, 3, 3, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		// COUNTIFS uses criteriaPairs, so its upper bound is 254, not 255. Its per-position list
		// starts directly with the alternating pair, without the extra leading Option4 that
		// AVERAGEIFS and SUMIFS get.
		hjg.gdf(BondFunctions.ATFuncNum.COUNTIFS, 2, criteriaPairs.Length, ChannelIndex.Option3, ChannelIndex.Option3, criteriaPairs);
		hjg.gdf(BondFunctions.ATFuncNum.COVARIANCE_P, 2, 2, ChannelIndex.Option3, ChannelIndex.Option5, hiz);
		hjg.gdf(BondFunctions.ATFuncNum.COVARIANCE_S, 2, 2, ChannelIndex.Option3, ChannelIndex.Option5, hiz);
		hjg.gdf(BondFunctions.ATFuncNum.CUBEKPIMEMBER, 3, 4, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		hjg.gdf(BondFunctions.ATFuncNum.CUBEMEMBER, 2, 3, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		hjg.gdf(BondFunctions.ATFuncNum.CUBEMEMBERPROPERTY, 3, 3, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		hjg.gdf(BondFunctions.ATFuncNum.CUBERANKEDMEMBER, 3, 4, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		hjg.gdf(BondFunctions.ATFuncNum.CUBESET, 2, 5, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		hjg.gdf(BondFunctions.ATFuncNum.CUBESETCOUNT, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		// CUBEVALUE is one of the few gdf entries with an upper bound of 255 that still uses
		// Option3, Option3 and hiz. It does not follow the Option12 pattern used by the 254-bound
		// statistical entries.
		hjg.gdf(BondFunctions.ATFuncNum.CUBEVALUE, 1, 255, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		hjg.gdf(BondFunctions.ATFuncNum.ERF_PRECISE, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		hjg.gdf(BondFunctions.ATFuncNum.ERFC_PRECISE, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		hjg.gdf(BondFunctions.ATFuncNum.EXPON_DIST, 3, 3, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		hjg.gdf(BondFunctions.ATFuncNum.F_DIST, 4, 4, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		hjg.gdf(BondFunctions.ATFuncNum.F_DIST_RT, 3, 3, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		hjg.gdf(BondFunctions.ATFuncNum.F_INV, 3, 3, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		hjg.gdf(BondFunctions.ATFuncNum.F_INV_RT, 3, 3, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		hjg.gdf(BondFunctions.ATFuncNum.F_TEST, 2, 2, ChannelIndex.Option3, ChannelIndex.Option5, hiz);
		hjg.gdf(BondFunctions.ATFuncNum.FLOOR_PRECISE, 1, 2, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		hjg.gdf(BondFunctions.ATFuncNum.GAMMA_DIST, 4, 4, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		hjg.gdf(BondFunctions.ATFuncNum.GAMMA_INV, 3, 3, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		hjg.gdf(BondFunctions.ATFuncNum.GAMMALN_PRECISE, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		hjg.gdf(BondFunctions.ATFuncNum.HYPGEOM_DIST, 5, 5, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		// IFERROR pairs a fifth argument of Option4 with the one-element option7Single array under
		// bounds 2 and 2. Integer id 1 and id 100 below use the same combination of Option4 and
		// option7Single.
		hjg.gdf(BondFunctions.ATFuncNum.IFERROR, 2, 2, ChannelIndex.Option3, ChannelIndex.Option4, option7Single);
		hjg.gdf(BondFunctions.ATFuncNum.LOGNORM_DIST, 4, 4, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		hjg.gdf(BondFunctions.ATFuncNum.LOGNORM_INV, 3, 3, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		// MODE_MULT, MODE_SNGL, STDEV_P, STDEV_S, VAR_P and VAR_S all use bounds 1 and 254 with
		// Option12 as the fifth value and no per-position array.
		hjg.gdf(BondFunctions.ATFuncNum.MODE_MULT, 1, 254, ChannelIndex.Option3, ChannelIndex.Option12, hiz);
		hjg.gdf(BondFunctions.ATFuncNum.MODE_SNGL, 1, 254, ChannelIndex.Option3, ChannelIndex.Option12, hiz);
		hjg.gdf(BondFunctions.ATFuncNum.NEGBINOM_DIST, 4, 4, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		// NETWORKDAYS_INTL and WORKDAY_INTL share bounds 2 to 4, a fifth value of Option11 and the
		// three-element option3Triple array. The array length 3 stays below the upper bound 4.
		hjg.gdf(BondFunctions.ATFuncNum.NETWORKDAYS_INTL, 2, 4, ChannelIndex.Option3, ChannelIndex.Option11, option3Triple);
		hjg.gdf(BondFunctions.ATFuncNum.NORM_DIST, 4, 4, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		hjg.gdf(BondFunctions.ATFuncNum.NORM_INV, 3, 3, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		hjg.gdf(BondFunctions.ATFuncNum.NORM_S_DIST, 2, 2, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		hjg.gdf(BondFunctions.ATFuncNum.NORM_S_INV, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		// The PERCENTILE, PERCENTRANK and QUARTILE entries all pass option12Single. The two
		// PERCENTRANK entries allow one more position (upper bound 3) than the others.
		hjg.gdf(BondFunctions.ATFuncNum.PERCENTILE_EXC, 2, 2, ChannelIndex.Option3, ChannelIndex.Option3, option12Single);
		hjg.gdf(BondFunctions.ATFuncNum.PERCENTILE_INC, 2, 2, ChannelIndex.Option3, ChannelIndex.Option3, option12Single);
		hjg.gdf(BondFunctions.ATFuncNum.PERCENTRANK_EXC, 2, 3, ChannelIndex.Option3, ChannelIndex.Option3, option12Single);
		hjg.gdf(BondFunctions.ATFuncNum.PERCENTRANK_INC, 2, 3, ChannelIndex.Option3, ChannelIndex.Option3, option12Single);
		hjg.gdf(BondFunctions.ATFuncNum.POISSON_DIST, 3, 3, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		hjg.gdf(BondFunctions.ATFuncNum.QUARTILE_EXC, 2, 2, ChannelIndex.Option3, ChannelIndex.Option3, option12Single);
		hjg.gdf(BondFunctions.ATFuncNum.QUARTILE_INC, 2, 2, ChannelIndex.Option3, ChannelIndex.Option3, option12Single);
		// RANK_AVG and RANK_EQ share the two-element option3Option4 array with bounds 2 and 3.
		// Integer id 216 below repeats the same shape.
		hjg.gdf(BondFunctions.ATFuncNum.RANK_AVG, 2, 3, ChannelIndex.Option3, ChannelIndex.Option3, option3Option4);
		hjg.gdf(BondFunctions.ATFuncNum.RANK_EQ, 2, 3, ChannelIndex.Option3, ChannelIndex.Option3, option3Option4);
		hjg.gdf(BondFunctions.ATFuncNum.STDEV_P, 1, 254, ChannelIndex.Option3, ChannelIndex.Option12, hiz);
		hjg.gdf(BondFunctions.ATFuncNum.STDEV_S, 1, 254, ChannelIndex.Option3, ChannelIndex.Option12, hiz);
		hjg.gdf(BondFunctions.ATFuncNum.SUMIFS, 3, criteriaWithLead.Length, ChannelIndex.Option3, ChannelIndex.Option3, criteriaWithLead);
		hjg.gdf(BondFunctions.ATFuncNum.T_DIST, 3, 3, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		hjg.gdf(BondFunctions.ATFuncNum.T_DIST_2T, 2, 2, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		hjg.gdf(BondFunctions.ATFuncNum.T_DIST_RT, 2, 2, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		hjg.gdf(BondFunctions.ATFuncNum.T_INV, 2, 2, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		hjg.gdf(BondFunctions.ATFuncNum.T_INV_2T, 2, 2, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		// T_TEST is the only gdf entry with a two-element option11Pair array, under fixed bounds 4
		// and 4.
		hjg.gdf(BondFunctions.ATFuncNum.T_TEST, 4, 4, ChannelIndex.Option3, ChannelIndex.Option3, option11Pair);
		hjg.gdf(BondFunctions.ATFuncNum.VAR_P, 1, 254, ChannelIndex.Option3, ChannelIndex.Option12, hiz);
		hjg.gdf(BondFunctions.ATFuncNum.VAR_S, 1, 254, ChannelIndex.Option3, ChannelIndex.Option12, hiz);
		hjg.gdf(BondFunctions.ATFuncNum.WEIBULL_DIST, 4, 4, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		hjg.gdf(BondFunctions.ATFuncNum.WORKDAY_INTL, 2, 4, ChannelIndex.Option3, ChannelIndex.Option11, option3Triple);
		// Z_TEST is the last gdf call; every later entry is keyed by an integer id through ᜀ and
		// not by an ATFuncNum value.
		hjg.gdf(BondFunctions.ATFuncNum.Z_TEST, 2, 3, ChannelIndex.Option3, ChannelIndex.Option3, option11Single);
		// The ᜀ calls use the same argument order as gdf, with an integer id as the key. Id 255 is
		// registered first and is the only id with a lower bound of 0 paired with an upper bound
		// of 255.
		ᜀ(255, 0, 255, ChannelIndex.Option3, ChannelIndex.Option12, hiz);
		// The registration order does not strictly follow the ids. For instance, 255 comes before
		// 0, and 204 is placed between 13 and 14.
		ᜀ(0, 1, 255, ChannelIndex.Option3, ChannelIndex.Option12, hiz);
		// Id 1 has bounds 2 and 3, and option7Single covers only the first per-position slot.
		ᜀ(1, 2, 3, ChannelIndex.Option3, ChannelIndex.Option4, option7Single);
		ᜀ(2, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(3, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(4, 1, 255, ChannelIndex.Option3, ChannelIndex.Option12, hiz);
		ᜀ(5, 1, 255, ChannelIndex.Option3, ChannelIndex.Option12, hiz);
		ᜀ(6, 1, 255, ChannelIndex.Option3, ChannelIndex.Option12, hiz);
		ᜀ(7, 1, 255, ChannelIndex.Option3, ChannelIndex.Option12, hiz);
		// Ids 8 and 9 have bounds 0 and 1 with Option4 as the fifth value. Ids 10, 19, 34, 35, 63,
		// 74 and 221 are fixed at 0 and 0.
		ᜀ(8, 0, 1, ChannelIndex.Option3, ChannelIndex.Option4, hiz);
		ᜀ(9, 0, 1, ChannelIndex.Option3, ChannelIndex.Option4, hiz);
		ᜀ(10, 0, 0, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		// Id 11 is the only entry here that combines an upper bound of 255 with Option12 and a
		// non-empty per-position array, option3Single.
		ᜀ(11, 2, 255, ChannelIndex.Option3, ChannelIndex.Option12, option3Single);
		ᜀ(12, 1, 255, ChannelIndex.Option3, ChannelIndex.Option12, hiz);
		ᜀ(13, 1, 2, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		// Id 204 is registered with the same bounds and ChannelIndex values as id 13 just above
		// it.
		ᜀ(204, 1, 2, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(14, 1, 3, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(15, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(16, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(17, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(18, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(19, 0, 0, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(20, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(21, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(22, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(23, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(24, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(25, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(26, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(27, 2, 2, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		// Id 28 pairs a fifth value of Option11 with option3Single, so only its first per-position
		// slot is set.
		ᜀ(28, 2, 3, ChannelIndex.Option3, ChannelIndex.Option11, option3Single);
		// Id 29 is one of the few entries whose fourth value is Option4, together with a fifth
		// value of Option13. Ids 78 and 148 use the same Option4 and Option13 pairing.
		ᜀ(29, 1, 4, ChannelIndex.Option4, ChannelIndex.Option13, option11Single);
		ᜀ(30, 2, 2, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(31, 3, 3, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(32, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(33, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(34, 0, 0, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(35, 0, 0, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(36, 1, 255, ChannelIndex.Option3, ChannelIndex.Option12, hiz);
		ᜀ(37, 1, 255, ChannelIndex.Option3, ChannelIndex.Option12, hiz);
		ᜀ(38, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(39, 2, 2, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		// Ids 40 to 45 and 47 are identical apart from the id: fixed bounds 3 and 3, a fifth value
		// of Option4 and the shared option4Option6 array. Id 46 between them differs, with bounds
		// 1 and 255 and Option12.
		ᜀ(40, 3, 3, ChannelIndex.Option3, ChannelIndex.Option4, option4Option6);
		ᜀ(41, 3, 3, ChannelIndex.Option3, ChannelIndex.Option4, option4Option6);
		ᜀ(42, 3, 3, ChannelIndex.Option3, ChannelIndex.Option4, option4Option6);
		ᜀ(43, 3, 3, ChannelIndex.Option3, ChannelIndex.Option4, option4Option6);
		ᜀ(44, 3, 3, ChannelIndex.Option3, ChannelIndex.Option4, option4Option6);
		ᜀ(45, 3, 3, ChannelIndex.Option3, ChannelIndex.Option4, option4Option6);
		ᜀ(46, 1, 255, ChannelIndex.Option3, ChannelIndex.Option12, hiz);
		ᜀ(47, 3, 3, ChannelIndex.Option3, ChannelIndex.Option4, option4Option6);
		ᜀ(48, 2, 2, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		// Ids 49 to 52 are the first entries whose fourth value is Option5, paired with a fifth
		// value of Option6 and bounds 1 and 4. Their per-position arrays alternate between
		// option11Pair and option11Triple.
		ᜀ(49, 1, 4, ChannelIndex.Option5, ChannelIndex.Option6, option11Pair);
		ᜀ(50, 1, 4, ChannelIndex.Option5, ChannelIndex.Option6, option11Triple);
		ᜀ(51, 1, 4, ChannelIndex.Option5, ChannelIndex.Option6, option11Pair);
		ᜀ(52, 1, 4, ChannelIndex.Option5, ChannelIndex.Option6, option11Triple);
		// Ids 53 to 55 receive no registration; the sequence resumes at 56.
		ᜀ(56, 3, 5, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(57, 3, 5, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(58, 3, 5, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(59, 3, 5, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(60, 3, 6, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(61, 3, 3, ChannelIndex.Option3, ChannelIndex.Option3, option11Single);
		ᜀ(62, 1, 2, ChannelIndex.Option3, ChannelIndex.Option3, option11Single);
		ᜀ(63, 0, 0, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		// Id 64 is the first use of Option15 as the fifth value, with the two-element
		// option3Option12 array under bounds 2 and 3. Ids 130 and 131 also use Option15, but with
		// no per-position array.
		ᜀ(64, 2, 3, ChannelIndex.Option3, ChannelIndex.Option15, option3Option12);
		ᜀ(65, 3, 3, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(66, 3, 3, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(67, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(68, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(69, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(70, 1, 2, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(71, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(72, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(73, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(74, 0, 0, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(75, 1, 1, ChannelIndex.Option3, ChannelIndex.Option4, hiz);
		ᜀ(76, 1, 1, ChannelIndex.Option3, ChannelIndex.Option11, hiz);
		ᜀ(77, 1, 1, ChannelIndex.Option3, ChannelIndex.Option11, hiz);
		// Id 78 combines the Option4 and Option13 pairing seen at id 29 with the single-element
		// option4Single array and bounds 3 to 5.
		ᜀ(78, 3, 5, ChannelIndex.Option4, ChannelIndex.Option13, option4Single);
		ᜀ(82, 2, 3, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		// Id 83 pairs Option5 with Option10. Id 86 right after it uses Option8 as its fifth value;
		// neither value appears in any other entry here.
		ᜀ(83, 1, 1, ChannelIndex.Option5, ChannelIndex.Option10, hiz);
		ᜀ(86, 1, 1, ChannelIndex.Option3, ChannelIndex.Option8, hiz);
		ᜀ(97, 2, 2, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(98, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(99, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		// Id 100 is one of the few entries with an upper bound of 255 and Option4 as the fifth
		// value. It reuses option7Single, the same array as IFERROR and id 1.
		ᜀ(100, 2, 255, ChannelIndex.Option3, ChannelIndex.Option4, option7Single);
		// Ids 101 and 102 share the three-element option3Option4Option4 array under bounds 3 and
		// 4.
		ᜀ(101, 3, 4, ChannelIndex.Option3, ChannelIndex.Option3, option3Option4Option4);
		ᜀ(102, 3, 4, ChannelIndex.Option3, ChannelIndex.Option3, option3Option4Option4);
		ᜀ(105, 1, 1, ChannelIndex.Option3, ChannelIndex.Option12, hiz);
		ᜀ(109, 1, 2, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(111, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(112, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(113, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(114, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(115, 1, 2, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(116, 1, 2, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(117, 2, 2, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(118, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(119, 4, 4, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(120, 3, 4, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(121, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(124, 2, 3, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		// Id 125 has bounds 1 and 2, with option3Single covering the first slot and Option4 as the
		// fifth value.
		ᜀ(125, 1, 2, ChannelIndex.Option3, ChannelIndex.Option4, option3Single);
		ᜀ(126, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(127, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(128, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(129, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(130, 1, 1, ChannelIndex.Option3, ChannelIndex.Option15, hiz);
		ᜀ(131, 1, 1, ChannelIndex.Option3, ChannelIndex.Option15, hiz);
		ᜀ(140, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(141, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(142, 3, 3, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(143, 4, 4, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(144, 4, 5, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(148, 1, 2, ChannelIndex.Option4, ChannelIndex.Option13, hiz);
		ᜀ(150, 1, 255, ChannelIndex.Option3, ChannelIndex.Option12, hiz);
		ᜀ(162, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		// Ids 163 to 165 move Option5 into the fifth position; ids 164 and 165 also take Option5
		// as the fourth value.
		ᜀ(163, 1, 1, ChannelIndex.Option3, ChannelIndex.Option5, hiz);
		ᜀ(164, 1, 1, ChannelIndex.Option5, ChannelIndex.Option5, hiz);
		ᜀ(165, 2, 2, ChannelIndex.Option5, ChannelIndex.Option5, hiz);
		ᜀ(167, 4, 6, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(168, 4, 6, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(169, 1, 255, ChannelIndex.Option3, ChannelIndex.Option12, hiz);
		ᜀ(183, 1, 255, ChannelIndex.Option3, ChannelIndex.Option12, hiz);
		ᜀ(184, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(189, 3, 3, ChannelIndex.Option3, ChannelIndex.Option4, option4Option6);
		ᜀ(190, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(193, 1, 255, ChannelIndex.Option3, ChannelIndex.Option12, hiz);
		ᜀ(194, 1, 255, ChannelIndex.Option3, ChannelIndex.Option12, hiz);
		ᜀ(195, 3, 3, ChannelIndex.Option3, ChannelIndex.Option4, option4Option6);
		ᜀ(196, 3, 3, ChannelIndex.Option3, ChannelIndex.Option4, option4Option6);
		ᜀ(197, 1, 2, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(198, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(199, 3, 3, ChannelIndex.Option3, ChannelIndex.Option4, option4Option6);
		ᜀ(205, 2, 3, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(206, 2, 3, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(207, 4, 4, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(208, 1, 2, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(209, 1, 2, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(210, 3, 3, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(211, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(212, 2, 2, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(213, 2, 2, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(214, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(215, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(216, 2, 3, ChannelIndex.Option3, ChannelIndex.Option3, option3Option4);
		ᜀ(219, 2, 5, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(220, 2, 3, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(221, 0, 0, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(222, 5, 7, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(227, 1, 255, ChannelIndex.Option3, ChannelIndex.Option12, hiz);
		// Id 228 allows up to 255 positions like its neighbours, but uses Option5 as the fifth
		// value instead of Option12. Id 330 below does the same.
		ᜀ(228, 1, 255, ChannelIndex.Option3, ChannelIndex.Option5, hiz);
		ᜀ(229, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(230, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(231, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(232, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(233, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(234, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(235, 3, 3, ChannelIndex.Option3, ChannelIndex.Option4, option4Option6);
		ᜀ(244, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(247, 4, 5, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		// Id 252 is the only entry that takes Option5 and Option4 as its two ChannelIndex values.
		// It uses option11Pair, whose length equals its upper bound of 2.
		ᜀ(252, 2, 2, ChannelIndex.Option5, ChannelIndex.Option4, option11Pair);
		ᜀ(261, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(267, 2, 3, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(269, 1, 255, ChannelIndex.Option3, ChannelIndex.Option12, hiz);
		ᜀ(270, 3, 5, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(271, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(272, 3, 5, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(273, 4, 4, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(274, 2, 2, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(275, 2, 2, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(276, 2, 2, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(277, 3, 3, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(278, 3, 3, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(279, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(280, 3, 3, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(281, 3, 3, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(282, 3, 3, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(283, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(284, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(285, 2, 2, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(286, 4, 4, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(287, 3, 3, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(288, 2, 2, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(289, 4, 4, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(290, 3, 3, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(291, 3, 3, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(292, 3, 3, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(293, 4, 4, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(294, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(295, 3, 3, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(296, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(297, 3, 3, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(298, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(299, 2, 2, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(300, 3, 3, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(301, 3, 3, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(302, 4, 4, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		// Ids 303 to 315 mostly share fixed bounds 2 and 2 with Option5 as the fifth value. Id 309
		// is the exception, with bounds 3 and 3 and the option3Single array.
		ᜀ(303, 2, 2, ChannelIndex.Option3, ChannelIndex.Option5, hiz);
		ᜀ(304, 2, 2, ChannelIndex.Option3, ChannelIndex.Option5, hiz);
		ᜀ(305, 2, 2, ChannelIndex.Option3, ChannelIndex.Option5, hiz);
		ᜀ(306, 2, 2, ChannelIndex.Option3, ChannelIndex.Option5, hiz);
		ᜀ(307, 2, 2, ChannelIndex.Option3, ChannelIndex.Option5, hiz);
		ᜀ(308, 2, 2, ChannelIndex.Option3, ChannelIndex.Option5, hiz);
		ᜀ(309, 3, 3, ChannelIndex.Option3, ChannelIndex.Option5, option3Single);
		ᜀ(310, 2, 2, ChannelIndex.Option3, ChannelIndex.Option5, hiz);
		ᜀ(311, 2, 2, ChannelIndex.Option3, ChannelIndex.Option5, hiz);
		ᜀ(312, 2, 2, ChannelIndex.Option3, ChannelIndex.Option5, hiz);
		ᜀ(313, 2, 2, ChannelIndex.Option3, ChannelIndex.Option5, hiz);
		ᜀ(314, 2, 2, ChannelIndex.Option3, ChannelIndex.Option5, hiz);
		ᜀ(315, 2, 2, ChannelIndex.Option3, ChannelIndex.Option5, hiz);
		// Ids 316 and 317 share the option5Pair array, the only use of that local. Id 317 accepts
		// 3 or 4 positions where id 316 requires exactly 4.
		ᜀ(316, 4, 4, ChannelIndex.Option3, ChannelIndex.Option3, option5Pair);
		ᜀ(317, 3, 4, ChannelIndex.Option3, ChannelIndex.Option3, option5Pair);
		// Ids 318 to 323 follow the common 1-to-255 shape with Option12 and no per-position array.
		ᜀ(318, 1, 255, ChannelIndex.Option3, ChannelIndex.Option12, hiz);
		ᜀ(319, 1, 255, ChannelIndex.Option3, ChannelIndex.Option12, hiz);
		ᜀ(320, 1, 255, ChannelIndex.Option3, ChannelIndex.Option12, hiz);
		ᜀ(321, 1, 255, ChannelIndex.Option3, ChannelIndex.Option12, hiz);
		ᜀ(322, 1, 255, ChannelIndex.Option3, ChannelIndex.Option12, hiz);
		ᜀ(323, 1, 255, ChannelIndex.Option3, ChannelIndex.Option12, hiz);
		// Ids 324 to 329 and 331 all pass option12Single. Ids 324 and 329 allow an extra third
		// position, while the others are fixed at 2 and 2.
		ᜀ(324, 2, 3, ChannelIndex.Option3, ChannelIndex.Option3, option12Single);
		ᜀ(325, 2, 2, ChannelIndex.Option3, ChannelIndex.Option3, option12Single);
		ᜀ(326, 2, 2, ChannelIndex.Option3, ChannelIndex.Option3, option12Single);
		ᜀ(327, 2, 2, ChannelIndex.Option3, ChannelIndex.Option3, option12Single);
		ᜀ(328, 2, 2, ChannelIndex.Option3, ChannelIndex.Option3, option12Single);
		ᜀ(329, 2, 3, ChannelIndex.Option3, ChannelIndex.Option3, option12Single);
		ᜀ(330, 1, 255, ChannelIndex.Option3, ChannelIndex.Option5, hiz);
		ᜀ(331, 2, 2, ChannelIndex.Option3, ChannelIndex.Option3, option12Single);
		ᜀ(332, 2, 2, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		// Id 336 accepts up to 255 positions but keeps Option3 as the fifth value, as id 358 below
		// does with a lower bound of 2.
		ᜀ(336, 1, 255, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(337, 2, 2, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(342, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(343, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		// Ids 344 to 346 each use a different per-position array: option3Single, option4Option3
		// and option4Single. Option4Option3 is the same array given to AVERAGEIF.
		ᜀ(344, 2, 255, ChannelIndex.Option3, ChannelIndex.Option4, option3Single);
		ᜀ(345, 2, 3, ChannelIndex.Option3, ChannelIndex.Option4, option4Option3);
		ᜀ(346, 2, 2, ChannelIndex.Option3, ChannelIndex.Option3, option4Single);
		ᜀ(347, 1, 1, ChannelIndex.Option3, ChannelIndex.Option4, hiz);
		ᜀ(350, 4, 4, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(351, 3, 3, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(352, 1, 1, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(353, 2, 2, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(354, 1, 2, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(358, 2, 255, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(359, 1, 2, ChannelIndex.Option3, ChannelIndex.Option3, hiz);
		ᜀ(360, 1, 1, ChannelIndex.Option3, ChannelIndex.Option4, hiz);
		// Ids 361 to 367 repeat the 1-to-255 Option12 shape seven times in a row.
		ᜀ(361, 1, 255, ChannelIndex.Option3, ChannelIndex.Option12, hiz);
		ᜀ(362, 1, 255, ChannelIndex.Option3, ChannelIndex.Option12, hiz);
		ᜀ(363, 1, 255, ChannelIndex.Option3, ChannelIndex.Option12, hiz);
		ᜀ(364, 1, 255, ChannelIndex.Option3, ChannelIndex.Option12, hiz);
		ᜀ(365, 1, 255, ChannelIndex.Option3, ChannelIndex.Option12, hiz);
		ᜀ(366, 1, 255, ChannelIndex.Option3, ChannelIndex.Option12, hiz);
		ᜀ(367, 1, 255, ChannelIndex.Option3, ChannelIndex.Option12, hiz);
		// Id 379 is the only 255-wide entry that requires at least 3 positions.
		ᜀ(379, 3, 255, ChannelIndex.Option3, ChannelIndex.Option12, hiz);
		// Ids 380 to 382 are the only entries that use Option4 for both ChannelIndex values. Id
		// 382 is the highest id and the last slot of the 383-entry FunctionTable.
		ᜀ(380, 2, 2, ChannelIndex.Option4, ChannelIndex.Option4, hiz);
		ᜀ(381, 2, 2, ChannelIndex.Option4, ChannelIndex.Option4, hiz);
		ᜀ(382, 2, 2, ChannelIndex.Option4, ChannelIndex.Option4, hiz);
		// This call runs after every gdf and ᜀ registration, so BondFunctions.ᜀ receives hjg with
		// all of the ATFuncNum entries above already added. Because hjg is passed by ref, any
		// change the callee makes is written back to the static field.
		BondFunctions.ᜀ(ref hjg);
	}
}
