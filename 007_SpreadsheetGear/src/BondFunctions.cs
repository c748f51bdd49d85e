internal partial class BondFunctions
{
	/// <summary>
	/// Records, for each listed function identifier, the smallest and largest number of arguments a
	/// call may pass, by calling Add on a registry state supplied by the caller. The method adds
	/// nothing else to the registry and returns nothing, so the caller's state holds the results
	/// once the call returns. The constant holds seven and is declared alongside the registrations.
	/// </summary>
	internal const int DefaultArity = 7;
	/// <summary>
	/// The state is passed by ref, so if RegistryState is a value type the Add calls change the
	/// caller's instance rather than a copy.
	/// </summary>
	internal static void RegisterArities(ref FunctionRegistry.RegistryState @this)
	{
		// Each Add pairs an identifier with a minimum then a maximum argument count; ACCRINT, for
		// example, accepts six, seven or eight arguments.
		@this.Add(ATFuncNum.ACCRINT, 6, 8);
		@this.Add(ATFuncNum.ACCRINTM, 3, 5);
		// A maximum of 255 marks a variadic function; AGGREGATE needs at least three arguments but
		// may take up to 255, as do GCD, IMPRODUCT, IMSUM, LCM and MULTINOMIAL from one argument.
		@this.Add(ATFuncNum.AGGREGATE, 3, 255);
		@this.Add(ATFuncNum.AMORDEGRC, 6, 7);
		@this.Add(ATFuncNum.AMORLINC, 6, 7);
		// Equal bounds mean a fixed count: BAHTTEXT takes exactly one argument.
		@this.Add(ATFuncNum.BAHTTEXT, 1, 1);
		@this.Add(ATFuncNum.BESSELI, 2, 2);
		@this.Add(ATFuncNum.BESSELJ, 2, 2);
		@this.Add(ATFuncNum.BESSELK, 2, 2);
		@this.Add(ATFuncNum.BESSELY, 2, 2);
		@this.Add(ATFuncNum.BIN2DEC, 1, 1);
		@this.Add(ATFuncNum.BIN2HEX, 1, 2);
		@this.Add(ATFuncNum.BIN2OCT, 1, 2);
		@this.Add(ATFuncNum.COMPLEX, 2, 3);
		@this.Add(ATFuncNum.CONVERT, 3, 3);
		@this.Add(ATFuncNum.COUPDAYBS, 3, 4);
		@this.Add(ATFuncNum.COUPDAYS, 3, 4);
		@this.Add(ATFuncNum.COUPDAYSNC, 3, 4);
		@this.Add(ATFuncNum.COUPNCD, 3, 4);
		@this.Add(ATFuncNum.COUPNUM, 3, 4);
		@this.Add(ATFuncNum.COUPPCD, 3, 4);
		@this.Add(ATFuncNum.CUMIPMT, 6, 6);
		@this.Add(ATFuncNum.CUMPRINC, 6, 6);
		@this.Add(ATFuncNum.DEC2BIN, 1, 2);
		@this.Add(ATFuncNum.DEC2HEX, 1, 2);
		@this.Add(ATFuncNum.DEC2OCT, 1, 2);
		@this.Add(ATFuncNum.DELTA, 1, 2);
		@this.Add(ATFuncNum.DISC, 4, 5);
		@this.Add(ATFuncNum.DOLLARDE, 2, 2);
		@this.Add(ATFuncNum.DOLLARFR, 2, 2);
		@this.Add(ATFuncNum.DURATION, 5, 6);
		@this.Add(ATFuncNum.EDATE, 2, 2);
		@this.Add(ATFuncNum.EFFECT, 2, 2);
		@this.Add(ATFuncNum.EOMONTH, 2, 2);
		@this.Add(ATFuncNum.ERF, 1, 2);
		@this.Add(ATFuncNum.ERFC, 1, 1);
		@this.Add(ATFuncNum.FACTDOUBLE, 1, 1);
		@this.Add(ATFuncNum.FVSCHEDULE, 2, 2);
		@this.Add(ATFuncNum.GCD, 1, 255);
		@this.Add(ATFuncNum.GESTEP, 1, 2);
		@this.Add(ATFuncNum.HEX2BIN, 1, 2);
		@this.Add(ATFuncNum.HEX2DEC, 1, 1);
		@this.Add(ATFuncNum.HEX2OCT, 1, 2);
		@this.Add(ATFuncNum.IMABS, 1, 1);
		@this.Add(ATFuncNum.IMAGINARY, 1, 1);
		@this.Add(ATFuncNum.IMARGUMENT, 1, 1);
		@this.Add(ATFuncNum.IMCONJUGATE, 1, 1);
		@this.Add(ATFuncNum.IMCOS, 1, 1);
		@this.Add(ATFuncNum.IMDIV, 2, 2);
		@this.Add(ATFuncNum.IMEXP, 1, 1);
		@this.Add(ATFuncNum.IMLN, 1, 1);
		@this.Add(ATFuncNum.IMLOG10, 1, 1);
		@this.Add(ATFuncNum.IMLOG2, 1, 1);
		@this.Add(ATFuncNum.IMPOWER, 2, 2);
		@this.Add(ATFuncNum.IMPRODUCT, 1, 255);
		@this.Add(ATFuncNum.IMREAL, 1, 1);
		@this.Add(ATFuncNum.IMSIN, 1, 1);
		@this.Add(ATFuncNum.IMSQRT, 1, 1);
		@this.Add(ATFuncNum.IMSUB, 2, 2);
		@this.Add(ATFuncNum.IMSUM, 1, 255);
		@this.Add(ATFuncNum.INTRATE, 4, 5);
		@this.Add(ATFuncNum.ISEVEN, 1, 1);
		@this.Add(ATFuncNum.ISODD, 1, 1);
		@this.Add(ATFuncNum.LCM, 1, 255);
		@this.Add(ATFuncNum.MDURATION, 5, 6);
		@this.Add(ATFuncNum.MROUND, 2, 2);
		@this.Add(ATFuncNum.MULTINOMIAL, 1, 255);
		@this.Add(ATFuncNum.NETWORKDAYS, 2, 3);
		@this.Add(ATFuncNum.NOMINAL, 2, 2);
		@this.Add(ATFuncNum.OCT2BIN, 1, 2);
		@this.Add(ATFuncNum.OCT2DEC, 1, 1);
		@this.Add(ATFuncNum.OCT2HEX, 1, 2);
		// ODDFPRICE and ODDFYIELD have the highest minimum in this list, eight, with one further
		// argument allowed.
		@this.Add(ATFuncNum.ODDFPRICE, 8, 9);
		@this.Add(ATFuncNum.ODDFYIELD, 8, 9);
		@this.Add(ATFuncNum.ODDLPRICE, 7, 8);
		@this.Add(ATFuncNum.ODDLYIELD, 7, 8);
		@this.Add(ATFuncNum.PRICE, 6, 7);
		@this.Add(ATFuncNum.PRICEDISC, 4, 5);
		@this.Add(ATFuncNum.PRICEMAT, 5, 6);
		@this.Add(ATFuncNum.QUOTIENT, 2, 2);
		@this.Add(ATFuncNum.RANDBETWEEN, 2, 2);
		@this.Add(ATFuncNum.RECEIVED, 4, 5);
		@this.Add(ATFuncNum.SERIESSUM, 4, 4);
		// SQL_REQUEST accepts from one to five arguments.
		@this.Add(ATFuncNum.SQL_REQUEST, 1, 5);
		@this.Add(ATFuncNum.SQRTPI, 1, 1);
		@this.Add(ATFuncNum.TBILLEQ, 3, 3);
		@this.Add(ATFuncNum.TBILLPRICE, 3, 3);
		@this.Add(ATFuncNum.TBILLYIELD, 3, 3);
		@this.Add(ATFuncNum.WEEKNUM, 1, 2);
		@this.Add(ATFuncNum.WORKDAY, 2, 3);
		@this.Add(ATFuncNum.XIRR, 2, 3);
		@this.Add(ATFuncNum.XNPV, 3, 3);
		@this.Add(ATFuncNum.YEARFRAC, 2, 3);
		@this.Add(ATFuncNum.YIELD, 6, 7);
		@this.Add(ATFuncNum.YIELDDISC, 4, 5);
		// YIELDMAT needs five arguments and allows a sixth.
		@this.Add(ATFuncNum.YIELDMAT, 5, 6);
	}
}
