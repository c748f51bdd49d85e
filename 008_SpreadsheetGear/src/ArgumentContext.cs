/*
 * Gives the formula parser's token kinds names typed as CriteriaOperator, so parser tokens and
 * criteria operators share one enum type. Each constant is either a raw numeric cast or an alias
 * of an existing enum member. Because every one is a compile-time constant, all of them can serve
 * as case labels in a single switch over a CriteriaOperator value.
 */
using CriteriaOperator = BondFunctions.Criteria.CriteriaOperator;

/// <summary>
/// The tokens the formula parser reads: the token codes of the file format where one exists, and
/// codes the file format leaves unused for the punctuation that only the parser sees.
/// </summary>
internal static class ArgumentContext
{
	/// <summary>
	/// These are plain casts, so nothing checks them against CriteriaOperator's declared members.
	/// If one of these numbers is equal to a member's value and both appear as case labels in the
	/// same switch, the code will not compile.
	/// </summary>
	internal const CriteriaOperator End = (CriteriaOperator)26;
	internal const CriteriaOperator OpenParen = (CriteriaOperator)27;
	internal const CriteriaOperator CloseParen = (CriteriaOperator)48;
	internal const CriteriaOperator ListSeparator = (CriteriaOperator)49;
	internal const CriteriaOperator AltSeparator = (CriteriaOperator)50;
	internal const CriteriaOperator ArrayStart = (CriteriaOperator)51;
	internal const CriteriaOperator ArrayEnd = (CriteriaOperator)52;
	internal const CriteriaOperator EmbeddedReference = (CriteriaOperator)53;
	/// <summary>
	/// From here on each constant aliases an enum member. A change to that member's value therefore
	/// changes the token code with it.
	/// </summary>
	internal const CriteriaOperator Add = CriteriaOperator.Add;
	internal const CriteriaOperator Subtract = CriteriaOperator.Subtract;
	internal const CriteriaOperator Multiply = CriteriaOperator.Multiply;
	internal const CriteriaOperator Divide = CriteriaOperator.Divide;
	internal const CriteriaOperator Power = CriteriaOperator.Power;
	internal const CriteriaOperator Concat = CriteriaOperator.Concat;
	internal const CriteriaOperator Less = CriteriaOperator.Less;
	internal const CriteriaOperator LessEqual = CriteriaOperator.LessEqual;
	internal const CriteriaOperator Equal = CriteriaOperator.Equal;
	internal const CriteriaOperator GreaterEqual = CriteriaOperator.GreaterEqual;
	/// <summary>
	/// Greater, RefError, Ref3D, Area3D and AreaError3D are spelled differently from the members
	/// they alias (GreaterThan, RefErr, Ref3d, Area3d, AreaErr3d). Search for both spellings when
	/// tracing a token.
	/// </summary>
	internal const CriteriaOperator Greater = CriteriaOperator.GreaterThan;
	internal const CriteriaOperator NotEqual = CriteriaOperator.NotEqual;
	internal const CriteriaOperator Intersect = CriteriaOperator.Intersect;
	internal const CriteriaOperator Union = CriteriaOperator.Union;
	internal const CriteriaOperator Range = CriteriaOperator.Range;
	internal const CriteriaOperator UnaryPlus = CriteriaOperator.UnaryPlus;
	internal const CriteriaOperator UnaryMinus = CriteriaOperator.UnaryMinus;
	internal const CriteriaOperator Percent = CriteriaOperator.Percent;
	internal const CriteriaOperator String = CriteriaOperator.String;
	internal const CriteriaOperator Error = CriteriaOperator.Error;
	internal const CriteriaOperator Bool = CriteriaOperator.Bool;
	internal const CriteriaOperator Integer = CriteriaOperator.Integer;
	internal const CriteriaOperator Number = CriteriaOperator.Number;
	internal const CriteriaOperator Array = CriteriaOperator.Array;
	/// <summary>
	/// A function token's argument kind can be read from its low bit through FixedArgsBit. For
	/// example, 65 &amp; 1 = 1 marks a fixed count, and 66 &amp; 1 = 0 marks a variable one.
	/// </summary>
	internal const CriteriaOperator Func = CriteriaOperator.Func;
	internal const CriteriaOperator FuncVar = CriteriaOperator.FuncVar;
	internal const CriteriaOperator Name = CriteriaOperator.Name;
	internal const CriteriaOperator Ref = CriteriaOperator.Ref;
	internal const CriteriaOperator Area = CriteriaOperator.Area;
	internal const CriteriaOperator RefError = CriteriaOperator.RefErr;
	internal const CriteriaOperator NameX = CriteriaOperator.NameX;
	internal const CriteriaOperator Ref3D = CriteriaOperator.Ref3d;
	internal const CriteriaOperator Area3D = CriteriaOperator.Area3d;
	internal const CriteriaOperator AreaError3D = CriteriaOperator.AreaErr3d;
	internal const CriteriaOperator ClassMask = CriteriaOperator.ClassMask;
	/// <summary>Set in a fixed-argument function's token (33, 65, 97), clear in a variable one's (34, 66, 98).</summary>
	internal const CriteriaOperator FixedArgsBit = (CriteriaOperator)1;
}
