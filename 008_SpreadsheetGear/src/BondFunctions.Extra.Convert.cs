/*
 * Implements the spreadsheet CONVERT function, which converts a number from one unit to another. A
 * static, case-sensitive table maps each unit name to its kind, its size in the kind's base unit
 * and the prefixes it accepts. Compute reads the number and the two unit names, and TryFind
 * resolves each name to a unit and a prefix scale. The two units must share a kind. Most kinds
 * convert by multiplying into the base unit and dividing out of it, while temperatures convert
 * through kelvin. The tables are built once and only read afterwards.
 */
using System;
using System.Collections.Generic;
using SpreadsheetGear;

internal partial class BondFunctions
{
	/// <summary>
	/// CONVERT(number, from, to): the number in another unit of the same kind: mass, distance,
	/// time, pressure, force, energy, power, magnetism, temperature, volume, area, information and
	/// speed. Names are case sensitive; metric units take the prefixes y to Y (da for 10), bit and
	/// byte also ki to Yi; a prefix of a square or cubic unit is squared or cubed. An unknown unit,
	/// or units of different kinds, is #N/A.
	/// </summary>
	internal sealed class ConvertFunction : ToolPakFunction
	{
		/// <summary>
		/// Units convert only within one kind: Compute compares the kinds of both units and returns
		/// #N/A when they differ. Temperature takes its own path because its scales are offset from
		/// each other, not just multiplied.
		/// </summary>
		private enum Kind
		{
			Mass,
			Distance,
			Time,
			Pressure,
			Force,
			Energy,
			Power,
			Magnetism,
			Temperature,
			Volume,
			Area,
			Information,
			Speed
		}

		/// <summary>A unit: its kind, its size in the kind's base unit, whether it takes prefixes (and their power).</summary>
		private struct Unit
		{
			internal Kind Kind;
			/// <summary>
			/// Size of one unit in the kind's base unit, which is the unit whose Factor is 1.0
			/// (such as g, m, sec, J or bit). Temperature units all hold 1.0 because the
			/// temperature path in Compute never reads the factor.
			/// </summary>
			internal double Factor;
			/// <summary>
			/// Zero means no metric prefix is accepted. Otherwise the prefix factor is raised to
			/// this power, 2 for square and 3 for cubic units, so cm2 scales by (1E-2)^2 = 1E-4.
			/// </summary>
			internal int PrefixPower;
			/// <summary>
			/// Lets the unit also take the binary prefixes ki to Yi; only bit and byte set it.
			/// </summary>
			internal bool Binary;

			internal Unit(Kind kind, double factor, int prefixPower, bool binary)
			{
				this.Kind = kind;
				this.Factor = factor;
				this.PrefixPower = prefixPower;
				this.Binary = binary;
			}
		}

		/// <summary>
		/// Filled once when the class is first used and only read afterwards, by TryFind.
		/// </summary>
		private static readonly Dictionary<string, Unit> Units = ConvertFunction.CreateUnits();

		/// <summary>
		/// Parallel to MetricFactors by index; TryFind tries the prefixes in this order and takes
		/// the first one whose remainder is a unit that accepts prefixes.
		/// </summary>
		private static readonly string[] MetricPrefixes = new string[] { "Y", "Z", "E", "P", "T", "G", "M", "k", "h", "da", "e", "d", "c", "m", "u", "n", "p", "f", "a", "z", "y" };
		private static readonly double[] MetricFactors = new double[] { 1E24, 1E21, 1E18, 1E15, 1E12, 1E9, 1E6, 1E3, 1E2, 1E1, 1E1, 1E-1, 1E-2, 1E-3, 1E-6, 1E-9, 1E-12, 1E-15, 1E-18, 1E-21, 1E-24 };
		/// <summary>
		/// Ordered from largest to smallest, so the prefix at index i stands for 2^(10 * (8 - i)):
		/// Yi is 2^80 and ki is 2^10 = 1024.
		/// </summary>
		private static readonly string[] BinaryPrefixes = new string[] { "Yi", "Zi", "Ei", "Pi", "Ti", "Gi", "Mi", "ki" };

		/// <summary>
		/// The two threes passed to the base match the three arguments Compute reads at index,
		/// index + 1 and index + 2.
		/// </summary>
		internal ConvertFunction(CalculationEngine engine, Criteria.CriteriaOperator op, Expression[] arguments, Expression reference)
			: base(engine, op, FunctionFlags.ReturnsNumber | FunctionFlags.Financial, arguments, reference, false, 3, 3)
		{
		}

		/// <summary>
		/// Registers every name as an alias of one unit. The indexer overwrites, so a name given
		/// twice keeps its last entry. Binary is always false here, which is why bit and byte are
		/// stored directly further down.
		/// </summary>
		private static void Add(Dictionary<string, Unit> units, Kind kind, double factor, int prefixPower, params string[] names)
		{
			foreach (string name in names)
			{
				units[name] = new Unit(kind, factor, prefixPower, false);
			}
		}

		private static Dictionary<string, Unit> CreateUnits()
		{
			// Ordinal comparison keeps names case sensitive, so Pica (a seventy-second of an inch)
			// and pica (a sixth of an inch) stay separate units.
			Dictionary<string, Unit> units = new Dictionary<string, Unit>(StringComparer.Ordinal);
			ConvertFunction.Add(units, Kind.Mass, 1.0, 1, "g");
			ConvertFunction.Add(units, Kind.Mass, 14593.9029372064, 0, "sg");
			ConvertFunction.Add(units, Kind.Mass, 453.59237, 0, "lbm");
			ConvertFunction.Add(units, Kind.Mass, 1.66053906660E-24, 1, "u");
			ConvertFunction.Add(units, Kind.Mass, 28.349523125, 0, "ozm");
			ConvertFunction.Add(units, Kind.Mass, 0.06479891, 0, "grain");
			ConvertFunction.Add(units, Kind.Mass, 45359.237, 0, "cwt", "shweight");
			ConvertFunction.Add(units, Kind.Mass, 50802.34544, 0, "uk_cwt", "lcwt", "hweight");
			ConvertFunction.Add(units, Kind.Mass, 6350.29318, 0, "stone");
			ConvertFunction.Add(units, Kind.Mass, 907184.74, 0, "ton");
			ConvertFunction.Add(units, Kind.Mass, 1016046.9088, 0, "uk_ton", "LTON", "brton");
			ConvertFunction.Add(units, Kind.Distance, 1.0, 1, "m");
			ConvertFunction.Add(units, Kind.Distance, 1609.344, 0, "mi");
			ConvertFunction.Add(units, Kind.Distance, 1852.0, 0, "Nmi");
			ConvertFunction.Add(units, Kind.Distance, 0.0254, 0, "in");
			ConvertFunction.Add(units, Kind.Distance, 0.3048, 0, "ft");
			ConvertFunction.Add(units, Kind.Distance, 0.9144, 0, "yd");
			ConvertFunction.Add(units, Kind.Distance, 1E-10, 1, "ang");
			ConvertFunction.Add(units, Kind.Distance, 1.143, 0, "ell");
			ConvertFunction.Add(units, Kind.Distance, 9.4607304725808E15, 1, "ly");
			ConvertFunction.Add(units, Kind.Distance, 3.08567758149137E16, 1, "parsec", "pc");
			ConvertFunction.Add(units, Kind.Distance, 0.0254 / 72.0, 0, "Picapt", "Pica");
			ConvertFunction.Add(units, Kind.Distance, 0.0254 / 6.0, 0, "pica");
			ConvertFunction.Add(units, Kind.Distance, 1609.34721869444, 0, "survey_mi");
			ConvertFunction.Add(units, Kind.Time, 31557600.0, 0, "yr");
			ConvertFunction.Add(units, Kind.Time, 86400.0, 0, "day", "d");
			ConvertFunction.Add(units, Kind.Time, 3600.0, 0, "hr");
			ConvertFunction.Add(units, Kind.Time, 60.0, 0, "mn", "min");
			ConvertFunction.Add(units, Kind.Time, 1.0, 1, "sec", "s");
			ConvertFunction.Add(units, Kind.Pressure, 1.0, 1, "Pa", "p");
			ConvertFunction.Add(units, Kind.Pressure, 101325.0, 1, "atm", "at");
			ConvertFunction.Add(units, Kind.Pressure, 133.322368421053, 1, "mmHg");
			ConvertFunction.Add(units, Kind.Pressure, 6894.75729316836, 0, "psi");
			ConvertFunction.Add(units, Kind.Pressure, 133.322368421053, 0, "Torr");
			ConvertFunction.Add(units, Kind.Force, 1.0, 1, "N");
			ConvertFunction.Add(units, Kind.Force, 1E-5, 1, "dyn", "dy");
			ConvertFunction.Add(units, Kind.Force, 4.4482216152605, 0, "lbf");
			ConvertFunction.Add(units, Kind.Force, 0.00980665, 1, "pond");
			ConvertFunction.Add(units, Kind.Energy, 1.0, 1, "J");
			ConvertFunction.Add(units, Kind.Energy, 1E-7, 1, "e");
			ConvertFunction.Add(units, Kind.Energy, 4.184, 1, "c");
			ConvertFunction.Add(units, Kind.Energy, 4.1868, 1, "cal");
			ConvertFunction.Add(units, Kind.Energy, 1.602176634E-19, 1, "eV", "ev");
			ConvertFunction.Add(units, Kind.Energy, 2684519.53769617, 0, "HPh", "hh");
			ConvertFunction.Add(units, Kind.Energy, 3600.0, 1, "Wh", "wh");
			ConvertFunction.Add(units, Kind.Energy, 1.3558179483314, 0, "flb");
			ConvertFunction.Add(units, Kind.Energy, 1055.05585262, 0, "BTU", "btu");
			ConvertFunction.Add(units, Kind.Power, 745.69987158227, 0, "HP", "h");
			ConvertFunction.Add(units, Kind.Power, 735.49875, 0, "PS");
			ConvertFunction.Add(units, Kind.Power, 1.0, 1, "W", "w");
			ConvertFunction.Add(units, Kind.Magnetism, 1.0, 1, "T");
			ConvertFunction.Add(units, Kind.Magnetism, 1E-4, 1, "ga");
			// The scales listed here take no prefix and their factor is unused; only K and kel get
			// PrefixPower 1.
			ConvertFunction.Add(units, Kind.Temperature, 1.0, 0, "C", "cel", "F", "fah", "Rank", "Reau");
			ConvertFunction.Add(units, Kind.Temperature, 1.0, 1, "K", "kel");
			ConvertFunction.Add(units, Kind.Volume, 4.92892159375E-6, 0, "tsp");
			ConvertFunction.Add(units, Kind.Volume, 5E-6, 0, "tspm");
			ConvertFunction.Add(units, Kind.Volume, 1.478676478125E-5, 0, "tbs");
			ConvertFunction.Add(units, Kind.Volume, 2.95735295625E-5, 0, "oz");
			ConvertFunction.Add(units, Kind.Volume, 0.0002365882365, 0, "cup");
			ConvertFunction.Add(units, Kind.Volume, 0.000473176473, 0, "pt", "us_pt");
			ConvertFunction.Add(units, Kind.Volume, 0.00056826125, 0, "uk_pt");
			ConvertFunction.Add(units, Kind.Volume, 0.000946352946, 0, "qt");
			ConvertFunction.Add(units, Kind.Volume, 0.0011365225, 0, "uk_qt");
			ConvertFunction.Add(units, Kind.Volume, 0.003785411784, 0, "gal");
			ConvertFunction.Add(units, Kind.Volume, 0.00454609, 0, "uk_gal");
			ConvertFunction.Add(units, Kind.Volume, 0.001, 1, "l", "L", "lt");
			ConvertFunction.Add(units, Kind.Volume, 1E-30, 3, "ang3", "ang^3");
			ConvertFunction.Add(units, Kind.Volume, 0.158987294928, 0, "barrel");
			ConvertFunction.Add(units, Kind.Volume, 0.03523907016688, 0, "bushel");
			ConvertFunction.Add(units, Kind.Volume, 0.028316846592, 0, "ft3", "ft^3");
			ConvertFunction.Add(units, Kind.Volume, 1.6387064E-5, 0, "in3", "in^3");
			ConvertFunction.Add(units, Kind.Volume, 8.46786664623715E47, 3, "ly3", "ly^3");
			ConvertFunction.Add(units, Kind.Volume, 1.0, 3, "m3", "m^3");
			ConvertFunction.Add(units, Kind.Volume, 4168181825.44058, 0, "mi3", "mi^3");
			ConvertFunction.Add(units, Kind.Volume, 0.764554857984, 0, "yd3", "yd^3");
			ConvertFunction.Add(units, Kind.Volume, 6352182208.0, 0, "Nmi3", "Nmi^3");
			ConvertFunction.Add(units, Kind.Volume, 4.39039566186557E-11, 0, "Picapt3", "Picapt^3", "Pica3", "Pica^3");
			ConvertFunction.Add(units, Kind.Volume, 2.8316846592, 0, "GRT", "regton");
			ConvertFunction.Add(units, Kind.Volume, 1.13267386368, 0, "MTON");
			ConvertFunction.Add(units, Kind.Area, 4046.8564224, 0, "uk_acre");
			ConvertFunction.Add(units, Kind.Area, 4046.87260987425, 0, "us_acre");
			ConvertFunction.Add(units, Kind.Area, 1E-20, 2, "ang2", "ang^2");
			ConvertFunction.Add(units, Kind.Area, 100.0, 1, "ar");
			ConvertFunction.Add(units, Kind.Area, 0.09290304, 0, "ft2", "ft^2");
			ConvertFunction.Add(units, Kind.Area, 10000.0, 0, "ha");
			ConvertFunction.Add(units, Kind.Area, 0.00064516, 0, "in2", "in^2");
			ConvertFunction.Add(units, Kind.Area, 8.95054210748189E31, 2, "ly2", "ly^2");
			ConvertFunction.Add(units, Kind.Area, 1.0, 2, "m2", "m^2");
			ConvertFunction.Add(units, Kind.Area, 2500.0, 0, "Morgen");
			ConvertFunction.Add(units, Kind.Area, 2589988.110336, 0, "mi2", "mi^2");
			ConvertFunction.Add(units, Kind.Area, 3429904.0, 0, "Nmi2", "Nmi^2");
			ConvertFunction.Add(units, Kind.Area, 1.24452160493827E-7, 0, "Picapt2", "Picapt^2", "Pica2", "Pica^2");
			ConvertFunction.Add(units, Kind.Area, 0.83612736, 0, "yd2", "yd^2");
			// Stored directly rather than through Add so that Binary is true; both also accept
			// metric prefixes through PrefixPower 1.
			units["bit"] = new Unit(Kind.Information, 1.0, 1, true);
			units["byte"] = new Unit(Kind.Information, 8.0, 1, true);
			ConvertFunction.Add(units, Kind.Speed, 0.514773333333333, 0, "admkn");
			ConvertFunction.Add(units, Kind.Speed, 0.514444444444444, 0, "kn");
			ConvertFunction.Add(units, Kind.Speed, 1.0 / 3600.0, 1, "m/h", "m/hr");
			ConvertFunction.Add(units, Kind.Speed, 1.0, 1, "m/s", "m/sec");
			ConvertFunction.Add(units, Kind.Speed, 0.44704, 0, "mph");
			return units;
		}

		/// <summary>A unit name, with a prefix when the unit takes one; false when there is no such unit.</summary>
		private static bool TryFind(string name, out Unit unit, out double scale)
		{
			// An exact name wins before any prefix is stripped, so mi is the mile and Pa the
			// pascal rather than a prefix on i or a.
			scale = 1.0;
			if (ConvertFunction.Units.TryGetValue(name, out unit))
			{
				return true;
			}
			for (int i = 0; i < ConvertFunction.BinaryPrefixes.Length; i++)
			{
				string prefix = ConvertFunction.BinaryPrefixes[i];
				// kibyte splits into ki and byte and gets scale 1024; units without the Binary
				// flag reject binary prefixes even when the remainder is found.
				if (name.StartsWith(prefix, StringComparison.Ordinal) && ConvertFunction.Units.TryGetValue(name.Substring(prefix.Length), out unit) && unit.Binary)
				{
					scale = Math.Pow(2.0, 10 * (ConvertFunction.BinaryPrefixes.Length - i));
					return true;
				}
			}
			for (int i = 0; i < ConvertFunction.MetricPrefixes.Length; i++)
			{
				string prefix = ConvertFunction.MetricPrefixes[i];
				// The length check leaves at least one character after the prefix, and a unit with
				// PrefixPower 0, such as mi, rejects a prefix even when the remainder is in the
				// table.
				if (name.Length > prefix.Length && name.StartsWith(prefix, StringComparison.Ordinal) && ConvertFunction.Units.TryGetValue(name.Substring(prefix.Length), out unit) && unit.PrefixPower > 0)
				{
					// km3 gives (1E3)^3 = 1E9 because m3 has PrefixPower 3, while km gives 1E3.
					scale = Math.Pow(ConvertFunction.MetricFactors[i], unit.PrefixPower);
					return true;
				}
			}
			return false;
		}

		/// <summary>A temperature in kelvin.</summary>
		private static double ToKelvin(string name, double value)
		{
			// Any name not listed, including K and kel, is already kelvin and passes through
			// unchanged.
			switch (name)
			{
				case "C":
				case "cel":
					return value + 273.15;
				case "F":
				case "fah":
					// For example, 212 gives (212 - 32) * 5 / 9 + 273.15 = 373.15.
					return (value - 32.0) * 5.0 / 9.0 + 273.15;
				case "Rank":
					// Rankine starts at absolute zero, so it is a pure 5/9 scaling with no offset.
					return value * 5.0 / 9.0;
				case "Reau":
					return value * 1.25 + 273.15;
				default:
					return value;
			}
		}

		/// <summary>
		/// Inverse of ToKelvin for each name, so converting a temperature to its own scale returns
		/// the number, up to rounding.
		/// </summary>
		private static double FromKelvin(string name, double kelvin)
		{
			switch (name)
			{
				case "C":
				case "cel":
					return kelvin - 273.15;
				case "F":
				case "fah":
					return (kelvin - 273.15) * 9.0 / 5.0 + 32.0;
				case "Rank":
					return kelvin * 9.0 / 5.0;
				case "Reau":
					return (kelvin - 273.15) * 0.8;
				default:
					return kelvin;
			}
		}

		protected override void Compute(ref CalculationEngine.EvalState state, Operand[] frames, int index, NumericResult result)
		{
			// All three arguments are read before the single error check, so an error in any of
			// them ends the call before any unit lookup.
			double number = this.Number(ref state, frames[index], false);
			CharBuffer fromText = new CharBuffer(8);
			CharBuffer toText = new CharBuffer(8);
			frames[index + 1].ToText(ref state, ref fromText);
			frames[index + 2].ToText(ref state, ref toText);
			if (state.HasError())
			{
				return;
			}
			string fromName = fromText.ToString();
			string toName = toText.ToString();
			Unit from;
			Unit to;
			double fromScale;
			double toScale;
			// An unknown name on either side, or two known names of different kinds such as g and
			// m, gives #N/A. The second lookup runs only after the first succeeds.
			if (!ConvertFunction.TryFind(fromName, out from, out fromScale) || !ConvertFunction.TryFind(toName, out to, out toScale) || from.Kind != to.Kind)
			{
				result.SetError(ref state, ValueError.NA);
				return;
			}
			if (from.Kind == Kind.Temperature)
			{
				// Only kelvin takes a prefix; the scale applies to it before the shift.
				string fromBase = fromScale == 1.0 ? fromName : "K";
				string toBase = toScale == 1.0 ? toName : "K";
				double kelvin = ConvertFunction.ToKelvin(fromBase, number * fromScale);
				// Dividing by toScale undoes a prefix on a kelvin target, so CONVERT(1,"K","mK")
				// gives 1 / 1E-3 = 1000.
				result.SetCheckedNumber(ref state, ConvertFunction.FromKelvin(toBase, kelvin) / toScale);
				return;
			}
			// Converts through the base unit: CONVERT(1,"mi","km") is 1 * 1609.344 * 1 / (1 *
			// 1000) = 1.609344.
			result.SetCheckedNumber(ref state, number * from.Factor * fromScale / (to.Factor * toScale));
		}
	}
}
