/// <summary>
/// The flag word every formula node carries (ushort). The lower bits say what kinds of reference a
/// node holds and are handed up to the parent (see Expression.SetFlagsWithMask); the value-kind bits
/// (number, text, truth value, constant) stay with the node. Callers name the same bit by several
/// names, so each bit is listed with all of them.
/// </summary>
internal partial class BondFunctions
{
	[System.Flags]
	internal enum FunctionFlags : ushort
	{
		None = 0,
		/// <summary>A relative reference somewhere below.</summary>
		ᜁ = 0x0001, ArrayOperand = ᜁ, HasReference = ᜁ, Lower = ᜁ,
		/// <summary>An absolute reference somewhere below.</summary>
		ᜂ = 0x0002, RangeOperand = ᜂ, HasArea = ᜂ, Array = ᜂ,
		/// <summary>The node keeps only its own flags; nothing is taken from its children.</summary>
		ᜃ = 0x0004, NoInherit = ᜃ, Unshared = ᜃ, Special = ᜃ,
		ᜄ = 0x0008, SingleValue = ᜄ,
		ᜅ = 0x0010, Volatile = ᜅ, HasName = ᜅ, Dynamic = ᜅ,
		ᜆ = 0x0020, HasExternalReference = ᜆ,
		/// <summary>The result is a truth value, or error values are taken as arguments.</summary>
		ᜇ = 0x0040, ReturnsBool = ᜇ, AnyValue = ᜇ, ReferenceError = ᜇ, ErrorValue = ᜇ,
		/// <summary>The result is a number (a value-class node).</summary>
		ᜈ = 0x0080, ValueOnly = ᜈ, NumericResult = ᜈ, ReturnsNumber = ᜈ, AnalysisToolPak = ᜈ, CellFormats = ᜈ,
		Strict = ᜈ, ReturnsValue = ᜈ, ValueClass = ᜈ, DateDependent = ᜈ,
		/// <summary>The result is text, or the node is array-class.</summary>
		ᜉ = 0x0100, ArrayArgs = ᜉ, TextResult = ᜉ, ReturnsText = ᜉ, ReturnsArray = ᜉ, ArrayClass = ᜉ,
		ᜊ = 0x0200, HasArray = ᜊ,
		ᜋ = 0x0400, Constant = ᜋ, ConstantValue = ᜋ, Plain = ᜋ, Static = ᜋ,
		ᜌ = 0x0800, HasFunction = ᜌ,
		ᜍ = 0x1000, CultureDependent = ᜍ,
		ᜎ = 0x2000, HasSheetReference = ᜎ, NoCache = ᜎ,
		/// <summary>An operator or function node: evaluated from its operands.</summary>
		ᜏ = 0x4000, Deferred = ᜏ, Standard = ᜏ, Financial = ᜏ, HasIndirect = ᜏ, Elementwise = ᜏ, Scalar = ᜏ, Serializable = ᜏ,
		ᜐ = 0x8000, RequiresArray = ᜐ, HasCustomFunction = ᜐ, Reference = ᜐ, Optional = ᜐ, ReferenceClass = ᜐ
	}
}
