/*
 * Parses and renders one ';'-separated section of a number format. ParseSection reads characters
 * through TryReadToken into a flat token array and sets counters such as integer and decimal
 * placeholder counts, scale, color, condition and fixed denominator. Several tokens are followed
 * in the array by inline operands (counts, chars, indexes). Every walker here (RenderGeneral,
 * HasOpenParen, RenderNumeric, RenderLiteral, WriteFormatCode) must therefore skip the same
 * operands, or it misreads everything after them. RenderNumeric first prepares a digit string or a
 * date and then walks the tokens; RenderLiteral handles text values, RenderGeneral and
 * WriteTypeCode derive short type codes, and WriteFormatCode turns the tokens back into format
 * text.
 */
using System;
using SpreadsheetGear;

internal partial class NumberFormat2
{
	private struct FormatSection
	{
		/// <summary>
		/// Token values start at 57344 and fit in a char, so ParseSection keeps tokens and their
		/// operands in one char buffer and casts each char back to this enum at the end; operands
		/// stay raw numbers or chars inside the same array.
		/// </summary>
		internal enum FormatToken
		{
			End = 57344,
			ZeroDigit = 57345,
			HashDigit = 57346,
			QuestionDigit = 57347,
			Decimal = 57348,
			Slash = 57349,
			Percent = 57350,
			Exponent = 57351,
			General = 57352,
			GeneralLetter = 57353,
			MonthLetter = 57354,
			MonthName = 57355,
			MonthShort = 57356,
			MonthTwo = 57357,
			MonthOne = 57358,
			DayName = 57359,
			WeekdayName = 57360,
			DayShort = 57361,
			WeekdayShort = 57362,
			DayTwo = 57363,
			DayOne = 57364,
			Year = 57365,
			BuddhistYear = 57366,
			HourTwo = 57367,
			HourOne = 57368,
			SecondsTwo = 57369,
			SecondsOne = 57370,
			AmPm = 57371,
			AmPmShort = 57372,
			SkipWidth = 57373,
			RepeatFill = 57374,
			TextPlaceholder = 57375,
			EscapedChar = 57376,
			QuotedText = 57377,
			ElapsedHours = 57378,
			ElapsedMinutes = 57379,
			ElapsedSeconds = 57380,
			ConditionBlock = 57381,
			FractionDenominatorToken = 57382,
			CurrencyText = 57383,
			CultureId = 57384,
			ScientificFormat = 57385
		}

		/// <summary>
		/// Names for the values found in TransitionTable; RenderGeneral compares the raw ints: -10
		/// ends with the code 'G', -11 fails, any other negative ends with 'D' and the negated
		/// value, and a positive value becomes the next state.
		/// </summary>
		private enum TableAction
		{
			Invalid = -11,
			GeneralAction = -10,
			Skip = -9,
			ShowOne = -8,
			ShowTwo = -7,
			Reserve = -6,
			DigitAction = -5,
			ExpAction = -4,
			DayCountAction = -3,
			DayAction = -2,
			Stop = -1,
			Zero = 0,
			One = 1,
			Two = 2,
			Three = 3,
			Four = 4,
			Five = 5,
			Six = 6,
			Seven = 7,
			Eight = 8
		}

		/// <summary>
		/// Index 0 is empty so that indexes 1 to 8 equal their FormatColor values; the last entry,
		/// "COLOR", must be followed by a number and leads to FormatColor values above 8.
		/// </summary>
		private static string[] ColorNames = new string[] { null, "BLACK", "BLUE", "CYAN", "GREEN", "MAGENTA", "RED", "WHITE", "YELLOW", "COLOR" };

		/// <summary>
		/// Read as TransitionTable[row][state - 1], where row is a token minus FormatToken.End (row
		/// 0 is read once the tokens run out) and state runs from 1 to 8; rows 42 and 43 stand for
		/// MonthTwo and MonthOne when their operand marks minutes. Rows built as new int[8] hold
		/// zeros, and an action of 0 keeps the current state.
		/// </summary>
		private static int[][] TransitionTable = new int[][]
		{
			new int[] { -10, -10, -2, -10, -5, -10, -9, -8 },
			new int[] { -10, -10, -10, -10, -10, -10, -10, -10 },
			new int[] { -10, -10, -10, -10, -10, -10, -10, -10 },
			new int[] { -10, -10, -10, -10, -10, -10, -10, -10 },
			new int[8],
			new int[8],
			new int[] { -10, -10, -10, -10, -10, -10, -10, -10 },
			new int[8],
			new int[] { -10, -10, -10, -10, -10, -10, -10, -10 },
			new int[] { -10, -10, -10, -10, -10, -10, -10, -10 },
			new int[] { 4, 3, -2, -10, -5, -10, -9, -8 },
			new int[] { 4, 3, -2, -10, -5, -10, -9, -8 },
			new int[] { 4, 3, -2, -10, -5, -10, -9, -8 },
			new int[] { 4, 3, -2, -10, -5, -10, -9, -8 },
			new int[] { 4, 3, -2, -10, -5, -10, -9, -8 },
			new int[] { 2, -10, -2, 5, -5, -10, -9, -8 },
			new int[] { 2, -10, -2, 5, -5, -10, -9, -8 },
			new int[] { 2, -10, -2, 5, -5, -10, -9, -8 },
			new int[] { 2, -10, -2, 5, -5, -10, -9, -8 },
			new int[] { 2, -10, -2, 5, -5, -10, -9, -8 },
			new int[] { 2, -10, -2, 5, -5, -10, -9, -8 },
			new int[] { -10, -10, -1, -3, -4, -10, -9, -8 },
			new int[] { -10, -10, -1, -3, -4, -10, -9, -8 },
			new int[] { 6, -10, -2, -10, -5, -10, -9, -8 },
			new int[] { 6, -10, -2, -10, -5, -10, -9, -8 },
			new int[] { -10, -10, -2, -10, -5, -10, 8, -8 },
			new int[] { -10, -10, -2, -10, -5, -10, 8, -8 },
			new int[] { -10, -10, -2, -10, -5, -10, -7, -6 },
			new int[] { -10, -10, -2, -10, -5, -10, -7, -6 },
			new int[8],
			new int[8],
			new int[8],
			new int[8],
			new int[8],
			new int[] { -10, -10, -2, -10, -5, -10, -9, -8 },
			new int[] { -10, -10, -2, -10, -5, -10, -9, -8 },
			new int[] { -10, -10, -2, -10, -5, -10, -9, -8 },
			new int[] { -10, -10, -10, -10, -10, -10, -10, -10 },
			new int[] { -10, -10, -10, -10, -10, -10, -10, -10 },
			new int[8],
			new int[8],
			new int[] { -10, -10, -1, -3, -4, -10, -9, -8 },
			new int[] { -10, -10, -2, -10, -5, 7, -9, -8 },
			new int[] { -10, -10, -2, -10, -5, 7, -9, -8 }
		};

		/// <summary>
		/// Set by a [Name] or [COLORn] block; None leaves the section without a color of its own.
		/// </summary>
		private FormatColor color;

		/// <summary>
		/// Which time units the tokens use and whether an elapsed block ([h], [m], [s]) was seen;
		/// RenderNumeric picks the elapsed unit and the range check from these bits.
		/// </summary>
		private TimeFormatFlags timeFlags;

		/// <summary>
		/// Section kind built up by the TryMark methods; None means no placeholder, date or time
		/// token has marked the section yet.
		/// </summary>
		private FormatFlags flags;

		/// <summary>
		/// Digit placeholders before the decimal point, minus the fraction numerator digits that
		/// the slash takes back; RenderNumeric starts placesLeft from it.
		/// </summary>
		private byte integerDigitCount;

		/// <summary>
		/// Placeholders after the decimal point, or denominator placeholders in a fraction;
		/// exponent digits are counted in the exponent operand instead.
		/// </summary>
		private byte decimalDigitCount;

		private bool hasDecimalPoint;

		/// <summary>
		/// Set by a literal digit that is not a fixed denominator; with it, a value that rounds to
		/// zero loses its minus sign.
		/// </summary>
		private bool hasLiteralDigits;

		/// <summary>
		/// Set when any '?' placeholder was parsed; a blank zero fraction then leaves spaces of its
		/// width.
		/// </summary>
		private bool hasQuestionDigit;

		/// <summary>
		/// In numeric sections, the count of trailing thousands separators, passed to
		/// DoubleMath.bdc as scale * -3 and undone by ApplyRounding with scale * 3; in date and
		/// time sections, the number of fractional-second digits, 0 to 3.
		/// </summary>
		private byte scale;

		/// <summary>
		/// True when the fraction numerator starts with a '0' placeholder.
		/// </summary>
		private bool zeroBeforeFraction;

		/// <summary>
		/// Set by one separator between digit placeholders before any decimal point.
		/// </summary>
		private bool useThousandsSeparator;

		/// <summary>
		/// Threshold of a [op value] block; only the first two sections may carry one.
		/// </summary>
		private double conditionValue;

		/// <summary>
		/// The default member means no condition.
		/// </summary>
		private BondFunctions.Criteria.CriteriaOperator conditionOperator;

		/// <summary>
		/// Nonzero when the denominator is written as a literal number; ParseSection allows at most
		/// 99999.
		/// </summary>
		private int fixedDenominator;

		/// <summary>
		/// Final token stream with inline operands, copied out of the parse buffer at the end of
		/// ParseSection.
		/// </summary>
		private FormatToken[] tokens;

		internal bool IsSimple()
		{
			return flags == FormatFlags.Text || flags == FormatFlags.General || flags == FormatFlags.None;
		}

		internal bool HasConditionFlag()
		{
			return conditionOperator != default(BondFunctions.Criteria.CriteriaOperator);
		}

		internal bool HasDigitFlag()
		{
			return (flags & FormatFlags.DigitFlag) != 0;
		}

		/// <summary>
		/// Tests the two bits that TryMarkDate and TryMarkTime set, so it is true for sections with
		/// date or time tokens; the walkers use it to know whether a Decimal token carries an
		/// operand.
		/// </summary>
		internal bool HasDigitOrDecimalFlag()
		{
			return (flags & (FormatFlags.DigitFlag | FormatFlags.SuffixFlag)) != 0;
		}

		/// <summary>
		/// True only when the token list is a single General token, as SetGeneral builds.
		/// </summary>
		internal bool IsGeneralToken()
		{
			if (tokens.Length == 1)
			{
				return tokens[0] == FormatToken.General;
			}
			return false;
		}

		internal bool IsNumberOnly()
		{
			return flags == FormatFlags.General;
		}

		internal bool HasFractionFlag()
		{
			return (flags & FormatFlags.Denominator) != 0;
		}

		internal bool IsEmpty()
		{
			return flags == FormatFlags.None;
		}

		/// <summary>
		/// Tests the Numeric bit, which TryMarkNumeric, TryMarkPercent and TryMarkCurrency set.
		/// </summary>
		internal bool HasDateFlag()
		{
			return (flags & FormatFlags.Numeric) != 0;
		}

		internal bool HasPercentFlag()
		{
			return (flags & FormatFlags.Percent) != 0;
		}

		/// <summary>
		/// Tests the Exponent bit set by TryMarkExponent.
		/// </summary>
		internal bool HasSpaceFlag()
		{
			return (flags & FormatFlags.Exponent) != 0;
		}

		internal bool IsTextSection()
		{
			return flags == FormatFlags.Text;
		}

		internal bool HasSuffixFlag()
		{
			return (flags & FormatFlags.SuffixFlag) != 0;
		}

		/// <summary>
		/// Parse asks this of a last conditional section to decide whether to append a General
		/// section: true when the section has a condition and is numeric or unmarked.
		/// </summary>
		internal bool NeedsSeparator()
		{
			if (HasConditionFlag() && (HasDateFlag() || flags == FormatFlags.None))
			{
				return true;
			}
			return false;
		}

		internal int DecimalDigitCount()
		{
			return decimalDigitCount;
		}

		internal FormatFlags FlagsValue()
		{
			return flags;
		}

		/// <summary>
		/// Derives a code for a date or time section by running the tokens through TransitionTable:
		/// 'G' when an action of -10 comes up, 'D' and the negated action for other negative
		/// actions (an action of -5 gives 'D' with 5), and false for -11, an empty token list or a
		/// token it does not expect.
		/// </summary>
		internal bool RenderGeneral(ref CharBuffer output)
		{
			output.ᜇ();
			if (tokens.Length == 0)
			{
				return false;
			}
			// State starts at 1 because column state - 1 is read.
			int state = 1;
			int action = 0;
			int index = 0;
			while (index < tokens.Length)
			{
				FormatToken token = tokens[index++];
				// Row for this token, which MonthTwo and MonthOne may move below.
				int row = token - FormatToken.End;
				switch (token)
				{
				case FormatToken.Decimal:
					if (HasDigitOrDecimalFlag())
					{
						// In date and time sections a Decimal token is followed by its
						// fractional-second digit count.
						index++;
					}
					break;
				case FormatToken.ConditionBlock:
					// tokens[index] is the numerator digit count and tokens[index + 1] the block
					// end, so this jumps past the whole fraction block.
					index = (int)tokens[index + 1];
					break;
				case FormatToken.Exponent:
				case FormatToken.CultureId:
					// Exponent carries a sign char and a digit count; CultureId carries the low
					// and high 16 bits of its id.
					index += 2;
					break;
				case FormatToken.MonthTwo:
				case FormatToken.MonthOne:
					// Operand 1 marks minutes; the row then becomes 42 for MonthTwo or 43 for
					// MonthOne, the two rows after ScientificFormat.
					if ((int)tokens[index++] == 1)
					{
						row = FormatToken.ScientificFormat - FormatToken.End + 1 + (token - FormatToken.MonthTwo);
					}
					break;
				case FormatToken.Year:
				case FormatToken.BuddhistYear:
				case FormatToken.SkipWidth:
				case FormatToken.RepeatFill:
				case FormatToken.EscapedChar:
				case FormatToken.ElapsedHours:
				case FormatToken.ElapsedMinutes:
				case FormatToken.ElapsedSeconds:
					index++;
					break;
				case FormatToken.QuotedText:
				{
					// Quoted text stores its length and then that many chars.
					int length = (int)tokens[index++];
					index += length;
					break;
				}
				case FormatToken.ZeroDigit:
				case FormatToken.HashDigit:
				case FormatToken.QuestionDigit:
				case FormatToken.Slash:
				case FormatToken.Percent:
				case FormatToken.General:
				case FormatToken.GeneralLetter:
				case FormatToken.MonthLetter:
				case FormatToken.MonthName:
				case FormatToken.MonthShort:
				case FormatToken.DayName:
				case FormatToken.WeekdayName:
				case FormatToken.DayShort:
				case FormatToken.WeekdayShort:
				case FormatToken.DayTwo:
				case FormatToken.DayOne:
				case FormatToken.HourTwo:
				case FormatToken.HourOne:
				case FormatToken.SecondsTwo:
				case FormatToken.SecondsOne:
				case FormatToken.AmPm:
				case FormatToken.AmPmShort:
				case FormatToken.FractionDenominatorToken:
				case FormatToken.CurrencyText:
				case FormatToken.ScientificFormat:
					break;
				// Tokens not listed, such as TextPlaceholder, end with false.
				default:
					return false;
				}
				action = TransitionTable[row][state - 1];
				if (action < 0)
				{
					if (action == -10)
					{
						output.ᜃ('G');
						return true;
					}
					if (action == -11)
					{
						return false;
					}
					output.ᜃ('D');
					output.ᜆ(-action);
					return true;
				}
				if (action > 0)
				{
					state = action;
				}
			}
			// After the last token, row 0 supplies the closing action for the state reached.
			action = TransitionTable[0][state - 1];
			if (action < 0)
			{
				if (action == -10)
				{
					output.ᜃ('G');
					return true;
				}
				if (action != -11)
				{
					output.ᜃ('D');
					output.ᜆ(-action);
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Picks one letter by priority and then the decimal count capped at 15: the Fraction bit
		/// (set by TryMarkCurrency) gives 'C', then Percent 'P', the Exponent bit 'S', the Numeric
		/// bit with grouping ',', anything else 'F'; "0.00%" yields 'P' with 2.
		/// </summary>
		internal void WriteTypeCode(ref CharBuffer output)
		{
			if ((FlagsValue() & FormatFlags.Fraction) != 0)
			{
				output.ᜃ('C');
			}
			else if (HasPercentFlag())
			{
				output.ᜃ('P');
			}
			else if (HasSpaceFlag())
			{
				output.ᜃ('S');
			}
			else if (HasDateFlag() && useThousandsSeparator)
			{
				output.ᜃ(',');
			}
			else
			{
				output.ᜃ('F');
			}
			int digits = ((decimalDigitCount <= 15) ? ((decimalDigitCount >= 0) ? decimalDigitCount : 0) : 15);
			output.ᜆ(digits);
		}

		/// <summary>
		/// Walks the tokens with the same operand skipping as RenderGeneral and is true once an
		/// escaped '(' literal is reached; quoted text is skipped unread, and an unexpected token
		/// ends the walk with false.
		/// </summary>
		internal bool HasOpenParen()
		{
			if (tokens.Length == 0)
			{
				return false;
			}
			int index = 0;
			while (index < tokens.Length)
			{
				FormatToken token = tokens[index++];
				switch (token)
				{
				case FormatToken.Decimal:
					if (HasDigitOrDecimalFlag())
					{
						index++;
					}
					break;
				case FormatToken.ConditionBlock:
					index = (int)tokens[index + 1];
					break;
				case FormatToken.Exponent:
					index++;
					index++;
					break;
				case FormatToken.CultureId:
					index += 2;
					break;
				case FormatToken.MonthTwo:
				case FormatToken.MonthOne:
				case FormatToken.Year:
				case FormatToken.BuddhistYear:
				case FormatToken.SkipWidth:
				case FormatToken.RepeatFill:
					index++;
					break;
				case FormatToken.EscapedChar:
					if ((char)tokens[index++] == '(')
					{
						return true;
					}
					break;
				case FormatToken.QuotedText:
				{
					int length = (int)tokens[index++];
					index += length;
					break;
				}
				case FormatToken.ElapsedHours:
				case FormatToken.ElapsedMinutes:
				case FormatToken.ElapsedSeconds:
					index++;
					break;
				case FormatToken.ZeroDigit:
				case FormatToken.HashDigit:
				case FormatToken.QuestionDigit:
				case FormatToken.Slash:
				case FormatToken.Percent:
				case FormatToken.General:
				case FormatToken.GeneralLetter:
				case FormatToken.MonthLetter:
				case FormatToken.MonthName:
				case FormatToken.MonthShort:
				case FormatToken.DayName:
				case FormatToken.WeekdayName:
				case FormatToken.DayShort:
				case FormatToken.WeekdayShort:
				case FormatToken.DayTwo:
				case FormatToken.DayOne:
				case FormatToken.HourTwo:
				case FormatToken.HourOne:
				case FormatToken.SecondsTwo:
				case FormatToken.SecondsOne:
				case FormatToken.AmPm:
				case FormatToken.AmPmShort:
				case FormatToken.FractionDenominatorToken:
				case FormatToken.CurrencyText:
				case FormatToken.ScientificFormat:
					break;
				default:
					return false;
				}
			}
			return false;
		}

		/// <summary>
		/// Classifies the char at the cursor through its mapped form upper. It returns false with
		/// End for '\0', ';' and 'N', which stop the section, and true with End for a char it does
		/// not know, leaving the cursor there so ParseSection can handle brackets, separators,
		/// currency text or literals. Runs of M, D, H and S and the A forms are consumed here and
		/// return early; every other recognized token reaches the single cursor.ghn() at the end.
		/// </summary>
		internal bool TryReadToken(CodeMap map, ref FormatCursor cursor, out FormatToken token, bool invariant)
		{
			char c = cursor.ᜆ();
			char upper = map.ᜏ(c);
			int count;
			switch (upper)
			{
			case '\0':
			case ';':
				token = FormatToken.End;
				return false;
			case '0':
				token = FormatToken.ZeroDigit;
				break;
			case '?':
				token = FormatToken.QuestionDigit;
				break;
			case '#':
				token = FormatToken.HashDigit;
				break;
			case '/':
				token = FormatToken.Slash;
				break;
			case '%':
				token = FormatToken.Percent;
				break;
			case 'E':
				// An E whose raw char equals its mapped form is the scientific exponent; the other
				// case becomes ScientificFormat, which ParseSection treats as a date token.
				if (c == upper)
				{
					token = FormatToken.Exponent;
				}
				else
				{
					token = FormatToken.ScientificFormat;
				}
				break;
			case 'G':
				// A match of "GENERAL" returns early; otherwise the single letter becomes
				// GeneralLetter, a date token.
				if (cursor.ᜂ("GENERAL"))
				{
					token = FormatToken.General;
					return true;
				}
				token = FormatToken.GeneralLetter;
				break;
			case 'M':
			{
				cursor.ghn();
				count = 1;
				while (upper == map.ᜏ(cursor.ᜆ()))
				{
					cursor.ghn();
					count++;
				}
				// Run length picks the form: 1 and 2 numeric, 3 the short name, 5 the single
				// letter, and 4 or 6 and more the full name; five M's give MonthLetter.
				switch (count)
				{
				case 1:
					token = FormatToken.MonthOne;
					break;
				case 2:
					token = FormatToken.MonthTwo;
					break;
				case 3:
					token = FormatToken.MonthShort;
					break;
				case 5:
					token = FormatToken.MonthLetter;
					break;
				default:
					token = FormatToken.MonthName;
					break;
				}
				return true;
			}
			case 'D':
			{
				cursor.ghn();
				count = 1;
				while (upper == map.ᜏ(cursor.ᜆ()))
				{
					cursor.ghn();
					count++;
				}
				switch (count)
				{
				case 1:
					token = FormatToken.DayOne;
					break;
				case 2:
					token = FormatToken.DayTwo;
					break;
				case 3:
					token = FormatToken.DayShort;
					break;
				// Four or more D's give the full day name.
				default:
					token = FormatToken.DayName;
					break;
				}
				return true;
			}
			case 'N':
				token = FormatToken.End;
				return false;
			case 'Y':
				token = FormatToken.Year;
				break;
			case 'B':
				token = FormatToken.BuddhistYear;
				break;
			case 'H':
			{
				cursor.ghn();
				token = FormatToken.HourOne;
				count = 1;
				while (upper == map.ᜏ(cursor.ᜆ()))
				{
					cursor.ghn();
					// Any run of two or more H's becomes HourTwo.
					token = FormatToken.HourTwo;
					count++;
				}
				return true;
			}
			case 'S':
			{
				cursor.ghn();
				token = FormatToken.SecondsOne;
				count = 1;
				while (upper == map.ᜏ(cursor.ᜆ()))
				{
					cursor.ghn();
					token = FormatToken.SecondsTwo;
					count++;
				}
				return true;
			}
			case 'A':
				if (cursor.ᜂ("AM/PM"))
				{
					token = FormatToken.AmPm;
				}
				else if (cursor.ᜂ("A/P"))
				{
					token = FormatToken.AmPmShort;
				}
				else if (cursor.ᜂ("AAA"))
				{
					token = FormatToken.WeekdayShort;
					// Each further A after "AAA" turns the token into WeekdayName, so four A's or
					// more give the full name.
					while (cursor.ᜂ("A"))
					{
						token = FormatToken.WeekdayName;
					}
				}
				else
				{
					// An A that starts none of these forms yields End with true, so ParseSection
					// keeps it as a literal.
					token = FormatToken.End;
				}
				return true;
			case '_':
				token = FormatToken.SkipWidth;
				break;
			case '*':
				token = FormatToken.RepeatFill;
				break;
			case '@':
				token = FormatToken.TextPlaceholder;
				break;
			case '\\':
				token = FormatToken.EscapedChar;
				break;
			case '"':
				token = FormatToken.QuotedText;
				break;
			default:
			{
				char current = c;
				// The decimal separator is '.' (46) in invariant mode and map.ᜇ() otherwise; only
				// that char becomes Decimal, anything else yields End.
				count = (invariant ? 46 : map.ᜇ());
				if (current == count)
				{
					token = FormatToken.Decimal;
					break;
				}
				token = FormatToken.End;
				return true;
			}
			}
			cursor.ghn();
			return true;
		}

		internal bool IsSeparatorChar(char c, bool invariant, CodeMap map)
		{
			// Invariant mode accepts only ','; otherwise map.ᜈ decides.
			if (invariant)
			{
				return c == ',';
			}
			return map.ᜈ(c);
		}

		/// <summary>
		/// Maps a no-break space to a plain space; RenderNumeric passes the locale group separator
		/// through it.
		/// </summary>
		internal char NormalizeSpace(char c)
		{
			if (c == '\u00a0')
			{
				return ' ';
			}
			return c;
		}

		/// <summary>
		/// Equal when the flags, time flags, color, grouping, condition operator and value, fixed
		/// denominator and scale agree and the token arrays match element by element.
		/// </summary>
		internal bool IsSameAs(ref FormatSection other)
		{
			if (tokens.Length == other.tokens.Length && FlagsValue() == other.FlagsValue() && timeFlags == other.timeFlags && color == other.color && useThousandsSeparator == other.useThousandsSeparator && conditionOperator == other.conditionOperator && conditionValue == other.conditionValue && fixedDenominator == other.fixedDenominator && scale == other.scale)
			{
				for (int i = 0; i < tokens.Length; i++)
				{
					if (tokens[i] != other.tokens[i])
					{
						return false;
					}
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Returns the non-negative remainder plus one, always in 1 to modulus; with modulus 3,
		/// value 4 gives 2 and value -1 gives 3. RenderNumeric uses it in exponent formats to
		/// choose how many digits stand before the decimal point.
		/// </summary>
		internal static int ModularOffset(int modulus, int value)
		{
			int remainder = value % modulus;
			if (remainder < 0)
			{
				remainder += modulus;
			}
			return remainder + 1;
		}

		/// <summary>
		/// Passes value and digits to DoubleMath.bdc, then through DoubleBits, and returns the long
		/// that RenderNumeric feeds to state.Digits as the digits to print.
		/// </summary>
		internal static long ScaleToLong(ref double value, int digits)
		{
			DoubleMath.bdc(ref value, digits);
			DoubleMath.DoubleBits bits = default(DoubleMath.DoubleBits);
			bits.ᜅ((ulong)DoubleMath.ᜈ(value));
			bits.ᜐ(0);
			return bits.ᜡ();
		}

		/// <summary>
		/// Renders a number in two phases: it first prepares state.Digits, the sign and an exponent
		/// (numeric sections) or a DateValue (date and time sections), then walks the tokens and
		/// places digits as the placeholders ask. It returns false when the value overflows, is
		/// negative or out of range for a date, or meets a token it cannot render; an unwanted zero
		/// (showZero false and not the third section) returns true with nothing rendered.
		/// </summary>
		internal bool RenderNumeric(EvaluationContext context, double value, ref RenderState state, RenderOptions options, bool showSign, int sectionIndex, bool showZero)
		{
			CalcEngine info = context.czp;
			ApplyColor(ref state, context);
			CharBuffer output = state.Output2;
			bool negative = false;
			// The sign is removed here and shown only through showSign, so a section such as the
			// second of "0;(0)" can render a negative without '-'.
			if (value < 0.0)
			{
				value = -value;
				negative = true;
			}
			else if (!showZero && sectionIndex != 2 && value == 0.0)
			{
				return true;
			}
			if (tokens.Length == 0)
			{
				// A section without tokens shows at most a '-', and never as the second section.
				if (negative & showSign && sectionIndex != 1)
				{
					output.ᜃ('-');
				}
				return true;
			}
			DateValue date = default(DateValue);
			// placesLeft counts placeholders still to fill in the current part, available the
			// digits of state.Digits still to place there, and position the next digit to read
			// from state.Digits.
			int placesLeft = 0;
			int available = 0;
			int position = 0;
			int integerLength = 0;
			int exponent = 0;
			bool wroteDigit = false;
			bool wroteSpace = false;
			bool seenDecimal = false;
			bool hashAligned = true;
			bool zeroAligned = true;
			double denominator = 1.0;
			// Local copy, because a decimal point or a fraction block turns grouping off for the
			// rest of the section.
			bool groupThousands = useThousandsSeparator;
			char pendingSign = '\0';
			CodeMap map = info.GetLocale();
			// Numeric sections; date and time sections take the else branch below.
			if (!HasDigitOrDecimalFlag())
			{
				if (scale != 0)
				{
					// Undoes the trailing-separator scaling; a result that is no longer finite
					// fails, and one below the smallest normal double becomes an unsigned zero.
					DoubleMath.bdc(ref value, scale * -3);
					if (!(value <= double.MaxValue))
					{
						return false;
					}
					if (!(value >= 2.2250738585072014E-308))
					{
						value = 0.0;
						negative = false;
					}
				}
				if (HasPercentFlag())
				{
					value *= 100.0;
					if (!(value <= double.MaxValue))
					{
						return false;
					}
				}
				state.Digits.ᜅ(0);
				if (HasFractionFlag())
				{
					// Fractions: whole keeps the integer part and value becomes the part to show
					// as numerator.
					double whole = Math.Floor(value);
					value -= whole;
					if (fixedDenominator != 0)
					{
						denominator = fixedDenominator;
						// With a fixed denominator the numerator is rounded and a full denominator
						// carries: for 2.999 over 4, 0.999 * 4 + 0.5 floors to 4, so the numerator
						// becomes 0 and whole becomes 3.
						value = Math.Floor(value * denominator + 0.5);
						if (value == denominator)
						{
							value = 0.0;
							whole++;
						}
					}
					else
					{
						DoubleMath.ᜀ(value, out value, out denominator, DoubleMath.ᜃ(Math.Min((int)decimalDigitCount, 7)) - 1.0);
					}
					// A denominator of 1 means no fraction is left, so the numerator joins the
					// whole part.
					if (denominator == 1.0)
					{
						whole += value;
						value = 0.0;
					}
					if (integerDigitCount != 0)
					{
						// The whole part is printed when nonzero, or when there is no numerator
						// and the integer part does not start with '0'; otherwise the integer
						// places start empty.
						if (whole != 0.0 || value == 0.0 && !zeroBeforeFraction)
						{
							state.Digits.ᜁ(whole);
							integerLength = available = state.Digits.ᜆ();
						}
					}
					else
					{
						// Without integer placeholders the whole part folds into the numerator as
						// an improper fraction: 2 1/4 over 4 becomes 9/4.
						value += whole * denominator;
						if (value == 0.0)
						{
							negative = false;
						}
						else if (!(value < double.PositiveInfinity))
						{
							return false;
						}
					}
				}
				else if (!IsNumberOnly())
				{
					// Plain and exponent sections; a zero result from DoubleMath.ᜇ skips digit
					// preparation, leaving the placeholders alone to decide the output.
					uint bits = DoubleMath.ᜇ(ref value);
					if (bits != 0u)
					{
						exponent = DoubleMath.ᜀ(bits, ref value);
						if (HasSpaceFlag())
						{
							// Exponent formats: leading is the digit count before the decimal
							// point. With integerDigitCount 3 and exponent 4, leading is 2,
							// available is 2 plus the decimal count, and the exponent drops by
							// leading - 1 to 3, as in 12.3E+3.
							int leading = integerDigitCount;
							if (leading != 0)
							{
								leading = ModularOffset(leading, exponent);
							}
							available = Math.Min(leading + decimalDigitCount, 15);
							if (available != 0)
							{
								long mantissa = ScaleToLong(ref value, available - (exponent + 1));
								state.Digits.ᜀ(mantissa);
								// More digits than asked means rounding added one, so the exponent
								// and leading count move up.
								if (state.Digits.ᜆ() > available)
								{
									exponent++;
									if (integerDigitCount != 0)
									{
										leading = ModularOffset(integerDigitCount, exponent);
									}
								}
								integerLength = Math.Min(leading, available);
								// Trailing zeros past the integer digits are dropped, so '#'
								// placeholders after the decimal point stay empty.
								while (available > integerLength && state.Digits.ᜄ(available - 1) == '0')
								{
									available--;
								}
								exponent -= leading - 1;
							}
						}
						else if (exponent + decimalDigitCount < 15)
						{
							// Fixed point: if the scaled digits are "5" with two decimals,
							// integerLength is -1, so one '0' is inserted, giving "05" with
							// integerLength 0.
							long scaled = ScaleToLong(ref value, decimalDigitCount);
							if (scaled != 0L)
							{
								state.Digits.ᜀ(scaled);
								integerLength = state.Digits.ᜆ() - decimalDigitCount;
								if (integerLength < 0)
								{
									state.Digits.ᜀ(0, '0', -integerLength);
									integerLength = 0;
								}
								available = state.Digits.ᜆ();
								while (available > integerLength && state.Digits.ᜄ(available - 1) == '0')
								{
									available--;
								}
							}
							else if (integerDigitCount != 0 || hasDecimalPoint || hasLiteralDigits)
							{
								// Rounded to zero with placeholders or literal digits present, the
								// minus sign is dropped so no "-0" appears.
								negative = false;
							}
						}
						else
						{
							// Too many digits for fixed point: 15 significant digits are kept,
							// padded with zeros when the integer part is longer than the digits
							// held.
							long scaled = ScaleToLong(ref value, 15 - (exponent + 1));
							state.Digits.ᜀ(scaled);
							if (state.Digits.ᜆ() > 15)
							{
								exponent++;
							}
							integerLength = exponent + 1;
							if (integerLength < 0)
							{
								state.Digits.ᜀ(0, '0', -integerLength);
								integerLength = 0;
							}
							available = state.Digits.ᜆ();
							if (available >= integerLength)
							{
								while (available > integerLength && state.Digits.ᜄ(available - 1) == '0')
								{
									available--;
								}
							}
							else
							{
								state.Digits.ᜀ('0', integerLength - available);
								available = integerLength;
							}
						}
						// From here available counts only the integer digits, which the
						// placeholder tokens place first.
						state.Digits.ᜅ(available);
						available = integerLength;
					}
					// An exponent format with placeholders but no prepared digits shows a single
					// '0'.
					if (available <= 0 && HasSpaceFlag() && state.Digits.ᜆ() == 0 && (integerDigitCount | decimalDigitCount) != 0)
					{
						state.Digits.ᜃ('0');
						available = integerLength = 1;
					}
				}
				// The sign goes out before any token, so it precedes leading literal text.
				placesLeft = integerDigitCount;
				if (negative & showSign)
				{
					output.ᜃ('-');
				}
			}
			else
			{
				// Date and time sections; elapsed formats take the else branch.
				bool date1904 = (options & RenderOptions.Date1904) != 0;
				if ((timeFlags & TimeFormatFlags.Elapsed) == 0)
				{
					if (negative || !DateValue.IsInDateRange(value, date1904))
					{
						return false;
					}
					if (scale == 0)
					{
						date.AssignSeconds(value, date1904);
					}
					else
					{
						// Fractional seconds: the value is turned into seconds, passed to
						// DoubleMath.ᜃ with scale, and turned back into days.
						value *= 86400.0;
						DoubleMath.ᜃ(ref value, scale);
						date.AssignDays(value / 86400.0, date1904);
					}
				}
				else
				{
					// When timeFlags hold exactly one elapsed unit and scale is 0, the sign and
					// range check is skipped, so negative and very large durations still render,
					// with the elapsed token adding the '-'.
					if (timeFlags != (TimeFormatFlags.Seconds | TimeFormatFlags.Elapsed) && timeFlags != (TimeFormatFlags.Minutes | TimeFormatFlags.Elapsed) && timeFlags != (TimeFormatFlags.Hours | TimeFormatFlags.Elapsed) || scale != 0)
					{
						if (negative || !DateValue.IsInDateRange(value, date1904))
						{
							return false;
						}
					}
					// value becomes a whole count of ticks; unitsPerDay comes from the largest
					// elapsed unit present.
					double ticksPerDay = 86400.0 * DoubleMath.ᜃ(scale);
					value = Math.Floor(value * ticksPerDay + 0.5);
					double unitsPerDay;
					if ((timeFlags & TimeFormatFlags.Hours) != 0)
					{
						unitsPerDay = 24.0;
					}
					else if ((timeFlags & TimeFormatFlags.Minutes) != 0)
					{
						unitsPerDay = 1440.0;
					}
					else
					{
						unitsPerDay = 86400.0;
					}
					// When a tick equals the unit nothing is left for the clock part, so the date
					// is zero.
					if (ticksPerDay == unitsPerDay)
					{
						date.AssignDays(0.0, date1904);
					}
					else
					{
						// Otherwise value becomes whole units and the remainder is the time of day
						// for mm or ss tokens; if ticksPerDay is 86400, 1.5 days under [h] gives
						// 129600 ticks, 36 hours and no remainder.
						value *= unitsPerDay / ticksPerDay;
						date.AssignDays((value - Math.Floor(value)) / unitsPerDay, date1904);
						value = Math.Floor(value);
					}
				}
			}
			int index = 0;
			while (index < tokens.Length)
			{
				FormatToken token = tokens[index++];
				switch (token)
				{
				case FormatToken.ZeroDigit:
				case FormatToken.HashDigit:
				case FormatToken.QuestionDigit:
					// A pending exponent sign goes before the first exponent digit.
					if (pendingSign != '\0')
					{
						output.ᜃ(pendingSign);
						pendingSign = '\0';
					}
					if (groupThousands)
					{
						// With grouping, every digit beyond the remaining placeholders goes out
						// here, with a separator before a digit whose count from the right is a
						// multiple of 3; for "#,##0" and digits "1234567" this loop gives "1,23"
						// and the four placeholders add "4,567".
						for (; available > placesLeft; available--)
						{
							if (wroteDigit && char.IsDigit(output.ᜄ(output.ᜆ() - 1)) && available % 3 == 0)
							{
								output.ᜃ(NormalizeSpace(map.ᜊ()));
							}
							output.ᜃ(state.Digits.ᜄ(position++));
							wroteDigit = true;
						}
					}
					else if (available > placesLeft)
					{
						// Without grouping, the excess digits are copied in one block.
						output.ᜀ(ref state.Digits, position, available - placesLeft);
						wroteDigit = true;
						position += available - placesLeft;
						available = placesLeft;
					}
					// The placeholder takes a digit when available equals placesLeft, or when
					// digits remain and its alignment flag is off ('0' reads zeroAligned, '#' and
					// '?' read hashAligned; both are off after a decimal point, only hashAligned
					// after a slash); otherwise '0' gives a zero, '?' a space and '#' nothing.
					if (available > 0 && (available == placesLeft || (token == FormatToken.ZeroDigit ? !zeroAligned : !hashAligned)))
					{
						if (groupThousands & wroteDigit && char.IsDigit(output.ᜄ(output.ᜆ() - 1)) && available % 3 == 0)
						{
							output.ᜃ(NormalizeSpace(map.ᜊ()));
						}
						output.ᜃ(state.Digits.ᜄ(position++));
						wroteDigit = true;
						available--;
					}
					else if (token == FormatToken.ZeroDigit)
					{
						if (groupThousands & wroteDigit && char.IsDigit(output.ᜄ(output.ᜆ() - 1)) && placesLeft % 3 == 0)
						{
							output.ᜃ(NormalizeSpace(map.ᜊ()));
						}
						output.ᜃ('0');
						wroteDigit = true;
					}
					else if (token == FormatToken.QuestionDigit)
					{
						output.ᜃ(' ');
						wroteSpace = true;
					}
					placesLeft--;
					continue;
				case FormatToken.Decimal:
					if (HasDigitOrDecimalFlag())
					{
						// Date and time decimal: the operand is the number of fractional-second
						// digits, 0 to 3, taken from the milliseconds with zero padding; 45 ms
						// gives "04" with two digits and "045" with three.
						output.ᜃ(map.ᜇ());
						available = (int)tokens[index++];
						if (available == 0)
						{
							continue;
						}
						int millisecond = date.Millisecond;
						if (available == 1)
						{
							output.ᜆ(millisecond / 100);
							continue;
						}
						if (available == 2)
						{
							if (millisecond < 100)
							{
								output.ᜃ('0');
							}
							output.ᜆ(millisecond / 10);
							continue;
						}
						if (millisecond < 100)
						{
							if (millisecond < 10)
							{
								output.ᜄ("00");
							}
							else
							{
								output.ᜃ('0');
							}
						}
						output.ᜆ(millisecond);
						continue;
					}
					// First decimal point: the integer digits still unplaced are flushed, then the
					// counters switch to the decimal part.
					if (!seenDecimal)
					{
						if (available > 0)
						{
							output.ᜀ(ref state.Digits, position, available);
							position += available;
						}
						placesLeft = decimalDigitCount;
						available = state.Digits.ᜆ() - position;
						hashAligned = zeroAligned = false;
						seenDecimal = true;
					}
					// Grouping applies only before the decimal point.
					groupThousands = false;
					output.ᜃ(map.ᜇ());
					continue;
				case FormatToken.Slash:
					output.ᜃ('/');
					// The denominator replaces state.Digits; its placeholders were counted in
					// decimalDigitCount during parsing.
					placesLeft = decimalDigitCount;
					state.Digits.ᜅ(0);
					state.Digits.ᜁ(denominator);
					available = state.Digits.ᜆ();
					position = 0;
					hashAligned = false;
					zeroAligned = true;
					continue;
				case FormatToken.ConditionBlock:
				{
					// Start of a fraction block: the operands are the numerator placeholder count
					// and the index where the block ends.
					groupThousands = false;
					placesLeft = (int)tokens[index++];
					int blockEnd = (int)tokens[index++];
					// A zero numerator with an integer part: the block is scanned, and unless a
					// '0' placeholder comes before the slash the whole fraction is skipped,
					// leaving spaces of its width when the section has '?' placeholders.
					if (value == 0.0 && integerDigitCount != 0)
					{
						int scan = index;
						int width = 0;
						bool blank = true;
						bool afterSlash = false;
						while (blank && scan < blockEnd)
						{
							FormatToken next = tokens[scan++];
							switch (next)
							{
							case FormatToken.ZeroDigit:
								if (afterSlash)
								{
									width++;
								}
								else
								{
									// If nothing is printed yet and the numerator starts with '0',
									// rendering resumes at that placeholder, skipping the literals
									// before it.
									if (!wroteDigit && zeroBeforeFraction)
									{
										index = scan - 1;
									}
									blank = false;
								}
								break;
							case FormatToken.HashDigit:
							case FormatToken.QuestionDigit:
								width++;
								break;
							case FormatToken.FractionDenominatorToken:
								width += DoubleMath.ᜀ((uint)fixedDenominator) + 1;
								break;
							case FormatToken.Slash:
								afterSlash = true;
								width++;
								break;
							case FormatToken.SkipWidth:
							case FormatToken.EscapedChar:
								width++;
								scan++;
								break;
							case FormatToken.RepeatFill:
								scan++;
								break;
							case FormatToken.QuotedText:
							{
								int quotedLength = (int)tokens[scan++];
								width += quotedLength;
								scan += quotedLength;
								break;
							}
							}
						}
						if (blank)
						{
							index = blockEnd;
							if (hasQuestionDigit)
							{
								output.ᜀ(' ', width);
							}
							continue;
						}
					}
					else if (!wroteDigit)
					{
						int padWidth = 0;
						bool scanning = true;
						while (scanning && index < blockEnd)
						{
							FormatToken next = tokens[index++];
							switch (next)
							{
							case FormatToken.ZeroDigit:
							case FormatToken.HashDigit:
								if (wroteSpace || integerDigitCount == 0)
								{
									output.ᜀ(' ', padWidth);
								}
								index--;
								scanning = false;
								break;
							case FormatToken.QuestionDigit:
								output.ᜀ(' ', padWidth);
								index--;
								scanning = false;
								break;
							case FormatToken.Slash:
								index--;
								scanning = false;
								break;
							case FormatToken.SkipWidth:
							case FormatToken.EscapedChar:
								padWidth++;
								index++;
								break;
							case FormatToken.RepeatFill:
								index++;
								break;
							case FormatToken.QuotedText:
							{
								int textLength = (int)tokens[index++];
								padWidth += textLength;
								index += textLength;
								break;
							}
							}
						}
					}
					// The numerator digits now fill state.Digits for the placeholders that follow.
					state.Digits.ᜅ(0);
					state.Digits.ᜁ(value);
					available = state.Digits.ᜆ();
					position = 0;
					continue;
				}
				case FormatToken.FractionDenominatorToken:
					// A fixed denominator goes out as a number and the digit state is emptied.
					output.ᜆ(fixedDenominator);
					position = 0;
					available = 0;
					state.Digits.ᜅ(0);
					continue;
				case FormatToken.Percent:
					output.ᜃ('%');
					continue;
				case FormatToken.Exponent:
					output.ᜃ('E');
					// The operands are a sign char and the exponent digit count: '+' shows only
					// for a non-negative exponent in an "E+" format, while a negative exponent
					// always gets '-' and is made positive.
					if (exponent >= 0 && (char)tokens[index] == '+')
					{
						pendingSign = '+';
					}
					else if (exponent < 0)
					{
						pendingSign = '-';
						exponent = -exponent;
					}
					index++;
					state.Digits.ᜅ(0);
					state.Digits.ᜆ(exponent);
					available = state.Digits.ᜆ();
					placesLeft = (int)tokens[index++];
					position = 0;
					hashAligned = zeroAligned = true;
					continue;
				case FormatToken.CultureId:
					if (HasDigitOrDecimalFlag())
					{
						// Only date and time sections switch locale; the id is rebuilt from its
						// two 16-bit halves.
						map = info.GetLocaleForId((int)tokens[index] | (int)tokens[index + 1] << 16);
					}
					index += 2;
					continue;
				case FormatToken.General:
					// General renders the whole value at the state's padding and marks the result
					// justified, which RenderNumber checks later.
					output.ᜁ(value, state.Padding(), map);
					state.SetJustified(true);
					continue;
				case FormatToken.MonthTwo:
				case FormatToken.MonthOne:
				{
					// Operand 0 means month, 1 minute.
					int part = (int)tokens[index++] == 0 ? date.Month : date.Minute;
					if (token == FormatToken.MonthTwo && part < 10)
					{
						output.ᜃ('0');
					}
					output.ᜆ(part);
					continue;
				}
				case FormatToken.MonthLetter:
					output.ᜃ(map.ᜃ(date.Month)[0]);
					continue;
				case FormatToken.MonthName:
					output.ᜄ(map.ᜃ(date.Month));
					continue;
				case FormatToken.MonthShort:
					output.ᜄ(map.ᜅ(date.Month));
					continue;
				case FormatToken.DayName:
				case FormatToken.WeekdayName:
					output.ᜄ(map.ᜂ(date.DayOfWeek));
					continue;
				case FormatToken.DayShort:
				case FormatToken.WeekdayShort:
					output.ᜄ(map.ᜄ(date.DayOfWeek));
					continue;
				case FormatToken.DayTwo:
					if (date.DayOfMonth < 10)
					{
						output.ᜃ('0');
					}
					output.ᜆ(date.DayOfMonth);
					continue;
				case FormatToken.DayOne:
					output.ᜆ(date.DayOfMonth);
					continue;
				case FormatToken.Year:
				case FormatToken.BuddhistYear:
				{
					int year = date.Year;
					if (token == FormatToken.BuddhistYear)
					{
						// A Buddhist year adds 543.
						year += 543;
					}
					// A nonzero operand means four digits (three or more y's), where a year of 0
					// shows "0000"; otherwise the last two digits are padded to two.
					if ((int)tokens[index++] != 0)
					{
						if (year == 0)
						{
							output.ᜄ("0000");
							continue;
						}
						output.ᜆ(year);
						continue;
					}
					year %= 100;
					if (year < 10)
					{
						output.ᜃ('0');
					}
					output.ᜆ(year);
					continue;
				}
				case FormatToken.HourTwo:
				case FormatToken.HourOne:
				{
					int hour = date.Hour;
					if ((flags & FormatFlags.Hour12) != 0)
					{
						// With AM/PM present hours run 1 to 12, and 0 becomes 12.
						hour %= 12;
						if (hour == 0)
						{
							hour = 12;
						}
					}
					if (token == FormatToken.HourTwo && hour < 10)
					{
						output.ᜃ('0');
					}
					output.ᜆ(hour);
					continue;
				}
				case FormatToken.AmPm:
					output.ᜄ(date.Hour >= 12 ? "PM" : "AM");
					continue;
				case FormatToken.AmPmShort:
					output.ᜄ(date.Hour >= 12 ? "P" : "A");
					continue;
				case FormatToken.SecondsTwo:
					if (date.Second < 10)
					{
						output.ᜃ('0');
					}
					output.ᜆ(date.Second);
					continue;
				case FormatToken.SecondsOne:
					output.ᜆ(date.Second);
					continue;
				case FormatToken.SkipWidth:
					// In Leading mode the skipped char is kept and its position recorded as a
					// break; in Trailing mode nothing goes out; with neither, a space takes its
					// width.
					if ((options & RenderOptions.Leading) != 0)
					{
						char skipped = (char)tokens[index];
						state.AddBreak(output.ᜆ());
						output.ᜃ(skipped);
					}
					else if ((options & RenderOptions.Trailing) == 0)
					{
						output.ᜃ(' ');
					}
					index++;
					continue;
				case FormatToken.RepeatFill:
					if ((options & RenderOptions.Base) != 0)
					{
						// Fill positions are recorded only with the Base option; InsertPadding
						// adds the fill chars later.
						state.AddFill(output.ᜆ(), (char)tokens[index]);
					}
					index++;
					continue;
				case FormatToken.EscapedChar:
					output.ᜃ((char)tokens[index++]);
					continue;
				case FormatToken.QuotedText:
					for (int remaining = (int)tokens[index++]; remaining != 0; remaining--)
					{
						output.ᜃ((char)tokens[index++]);
					}
					continue;
				case FormatToken.ElapsedHours:
				case FormatToken.ElapsedMinutes:
				case FormatToken.ElapsedSeconds:
				{
					if (negative)
					{
						output.ᜃ('-');
					}
					int start = output.ᜆ();
					output.ᜁ(value);
					// The whole count of elapsed units is left-padded with zeros up to the bracket
					// width, so 5 hours under [hh] gives "05".
					int padCount = (int)tokens[index++] - (output.ᜆ() - start);
					if (padCount > 0)
					{
						output.ᜀ(start, '0', padCount);
					}
					continue;
				}
				case FormatToken.ScientificFormat:
				{
					// ScientificFormat tokens come from an e read as a date token and show the
					// full year.
					int fullYear = date.Year;
					if (fullYear == 0)
					{
						output.ᜄ("0000");
						continue;
					}
					output.ᜆ(fullYear);
					continue;
				}
				// CurrencyText is followed by a QuotedText token that carries its text.
				case FormatToken.GeneralLetter:
				case FormatToken.CurrencyText:
					continue;
				default:
					return false;
				}
			}
			state.Output2 = output;
			return true;
		}

		/// <summary>
		/// Renders a text value through a text section: General or @ inserts the text, literals
		/// work as in RenderNumeric, and any other token returns false before the local output is
		/// assigned back to state.
		/// </summary>
		internal bool RenderLiteral(EvaluationContext context, ref CharBuffer text, ref RenderState state, RenderOptions options)
		{
			ApplyColor(ref state, context);
			CharBuffer output = state.Output();
			int index = 0;
			while (index < tokens.Length)
			{
				FormatToken token = tokens[index++];
				switch (token)
				{
				case FormatToken.General:
				case FormatToken.TextPlaceholder:
					output.ᜁ(ref text);
					break;
				case FormatToken.SkipWidth:
					if ((options & RenderOptions.Leading) != 0)
					{
						state.AddBreak(output.ᜆ());
						output.ᜃ((char)tokens[index]);
					}
					else if ((options & RenderOptions.Trailing) == 0)
					{
						output.ᜃ(' ');
					}
					index++;
					break;
				case FormatToken.RepeatFill:
					if ((options & RenderOptions.Base) != 0)
					{
						state.AddFill(output.ᜆ(), (char)tokens[index]);
					}
					index++;
					break;
				case FormatToken.EscapedChar:
					output.ᜃ((char)tokens[index++]);
					break;
				case FormatToken.QuotedText:
					for (int remaining = (int)tokens[index++]; remaining != 0; remaining--)
					{
						output.ᜃ((char)tokens[index++]);
					}
					break;
				default:
					return false;
				}
			}
			state.SetOutput(output);
			return true;
		}

		/// <summary>
		/// Values 1 to 8 select fixed colors (ColorNames index 4, GREEN, gives Lime); values from
		/// [COLORn], stored as n + 8, are looked up through context.ᜄ with value - 1, and without a
		/// context no color is set.
		/// </summary>
		internal void ApplyColor(ref RenderState state, EvaluationContext context)
		{
			if (color == FormatColor.None)
			{
				state.SetHasColor(false);
				return;
			}
			state.SetHasColor(true);
			switch (color)
			{
			case FormatColor.Black:
				state.SetColor(Colors.Black);
				return;
			case FormatColor.Blue:
				state.SetColor(Colors.Blue);
				return;
			case FormatColor.Cyan:
				state.SetColor(Colors.Cyan);
				return;
			case FormatColor.Lime:
				state.SetColor(Colors.Lime);
				return;
			case FormatColor.Magenta:
				state.SetColor(Colors.Magenta);
				return;
			case FormatColor.Red:
				state.SetColor(Colors.Red);
				return;
			case FormatColor.White:
				state.SetColor(Colors.White);
				return;
			case FormatColor.Yellow:
				state.SetColor(Colors.Yellow);
				return;
			default:
				if (context != null)
				{
					state.SetColor(context.ᜄ((int)color - 1));
					return;
				}
				state.SetHasColor(false);
				return;
			}
		}

		/// <summary>
		/// Decides whether this section takes value and whether its minus sign shows. With a
		/// condition the operator compares value against conditionValue (WriteFormatCode spells
		/// each operator), showSign is false only when a '&lt;' or '&lt;=' threshold lets just
		/// negatives match, and first is cleared for some thresholds at or below zero. Without one,
		/// position decides: the last conditional section takes whatever is left, the first of two
		/// takes value &gt;= 0, and the first of three takes value &gt; 0 and the second value &lt;
		/// 0.
		/// </summary>
		internal bool MatchesCondition(ref double value, int index, int count, out bool showSign, ref bool first)
		{
			switch (conditionOperator)
			{
			case BondFunctions.Criteria.CriteriaOperator.ᜋ:
				showSign = false;
				return value == conditionValue;
			case BondFunctions.Criteria.CriteriaOperator.ᜍ:
				showSign = true;
				if (conditionValue <= 0.0)
				{
					first = false;
				}
				return value > conditionValue;
			case BondFunctions.Criteria.CriteriaOperator.ᜌ:
				showSign = true;
				if (conditionValue <= 0.0)
				{
					first = false;
				}
				return value >= conditionValue;
			case BondFunctions.Criteria.CriteriaOperator.ᜎ:
				showSign = true;
				if (conditionValue < 0.0)
				{
					first = false;
				}
				return value != conditionValue;
			case BondFunctions.Criteria.CriteriaOperator.ᜉ:
				if (conditionValue > 0.0)
				{
					showSign = true;
				}
				else
				{
					showSign = (first = false);
				}
				return value < conditionValue;
			case BondFunctions.Criteria.CriteriaOperator.ᜊ:
				if (conditionValue >= 0.0)
				{
					showSign = true;
				}
				else
				{
					showSign = (first = false);
				}
				return value <= conditionValue;
			default:
				// For "0;(0)" and -5, index 0 fails value >= 0 and clears first, then index 1, the
				// last, matches with showSign false, so the parentheses show without '-'.
				showSign = first || index > 1;
				if (index == 0)
				{
					first = false;
				}
				if (index + 1 == count)
				{
					return true;
				}
				if (count == 2)
				{
					return value >= 0.0;
				}
				if (index != 0)
				{
					return value < 0.0;
				}
				return value > 0.0;
			}
		}

		/// <summary>
		/// Reads one section into buffer as token chars and inline operands, setting flags and
		/// counters on the way, and returns true when it stops at '\0' or ';' with a valid result.
		/// Operand slots known only later (exponent digit count, fraction block end, month or
		/// minute) are patched by index, so lastDigit, exponentIndex, blockEnd and monthIndex hold
		/// buffer positions. Any conflict of section kinds reported by a TryMark method fails the
		/// section.
		/// </summary>
		internal bool ParseSection(CalcEngine info, ref FormatCursor cursor, ref CharBuffer buffer, int sectionIndex, bool invariant)
		{
			buffer.ᜅ(0);
			CodeMap map = info.GetLocale();
			// The last date or time token seen, used to tell minutes from months.
			FormatToken previous = FormatToken.End;
			int lastDigit = int.MinValue;
			int exponentIndex = -1;
			int blockEnd = -1;
			int monthIndex = -1;
			int currencyCount = 0;
			while (true)
			{
				FormatToken token;
				char c = cursor.ᜆ();
				if (!TryReadToken(cursor.ᜄ(), ref cursor, out token, invariant))
				{
					// 'N' stops token reading without being a section end, so it fails.
					if (c != '\0' && c != ';')
					{
						return false;
					}
					// An exponent whose digit-count slot is still zero, or a fraction whose
					// block-end slot is still zero, has no placeholder after it and fails.
					if ((HasSpaceFlag() && buffer.ᜄ(exponentIndex) == '\0') || (HasFractionFlag() && buffer.ᜄ(blockEnd) == '\0'))
					{
						return false;
					}
					// Exactly one quoted string equal to the locale's ᜅ() text makes a numeric or
					// unmarked section a currency section.
					if (currencyCount == 1 && (FlagsValue() == FormatFlags.Numeric || FlagsValue() == FormatFlags.None))
					{
						TryMarkCurrency();
					}
					else if (monthIndex >= 0)
					{
						// A month token alone makes an unmarked section a date section; one in a
						// numeric section fails.
						if (FlagsValue() == FormatFlags.None)
						{
							TryMarkDate();
						}
						if (!HasDigitOrDecimalFlag())
						{
							return false;
						}
					}
					tokens = new FormatToken[buffer.ᜆ()];
					for (int i = 0; i < tokens.Length; i++)
					{
						tokens[i] = (FormatToken)buffer.ᜄ(i);
					}
					return true;
				}
				switch (token)
				{
				case FormatToken.End:
					if (c == '[')
					{
						cursor.ghn();
						bool accepted = false;
						BondFunctions.Criteria.CriteriaOperator op = BondFunctions.Criteria.CriteriaOperator.ᜀ;
						// [$text-id]: the text part, when present, becomes CurrencyText followed
						// by quoted text whose length is patched once ']' or '-' is reached; -id
						// adds a CultureId token with the id split into two chars.
						if (cursor.ᜆ() == '$')
						{
							cursor.ghn();
							if (cursor.ᜆ() != '-')
							{
								if (!TryMarkCurrency())
								{
									return false;
								}
								buffer.ᜃ('\ue027');
								buffer.ᜃ('\ue021');
								int lengthIndex = buffer.ᜆ();
								buffer.ᜃ('\0');
								int length = 0;
								while (true)
								{
									c = cursor.ᜆ();
									if (c == ']' || c == '-')
									{
										break;
									}
									cursor.ghn();
									buffer.ᜃ(c);
									length++;
								}
								buffer.ᜀ(lengthIndex, (char)length);
								accepted = true;
							}
							if (cursor.ᜆ() == '-')
							{
								cursor.ghn();
								int cultureId;
								if (!cursor.ᜁ(out cultureId))
								{
									return false;
								}
								buffer.ᜃ('\ue028');
								buffer.ᜃ((char)cultureId);
								buffer.ᜃ((char)(cultureId >> 16));
								accepted = true;
							}
						}
						else if (cursor.ᜀ(ref op))
						{
							// Conditions are refused in text sections, twice in one section, and
							// from the third section on.
							if (IsTextSection() || conditionOperator != default(BondFunctions.Criteria.CriteriaOperator) || sectionIndex > 1)
							{
								return false;
							}
							cursor.ghm();
							if (cursor.ᜀ(ref conditionValue, false, true) != FormatCursor.ParseResult.ᜌ)
							{
								conditionOperator = op;
								cursor.ghm();
								accepted = true;
							}
						}
						else
						{
							cursor.ghm();
							bool matchedColor = false;
							// Names are tried in ColorNames order from index 1; "COLOR" must be
							// followed by 1 to 56, stored as 8 more.
							for (int colorIndex = 1; colorIndex < ColorNames.Length; colorIndex++)
							{
								if (!cursor.ᜂ(ColorNames[colorIndex]))
								{
									continue;
								}
								int colorValue = colorIndex;
								if (colorIndex + 1 == ColorNames.Length)
								{
									if (!cursor.ᜀ(out colorValue) || colorValue < 1 || colorValue > 56)
									{
										return false;
									}
									colorValue += 8;
								}
								color = (FormatColor)colorValue;
								accepted = true;
								matchedColor = true;
								break;
							}
							if (!matchedColor)
							{
								FormatToken elapsed = FormatToken.End;
								c = cursor.ᜆ();
								// [h], [m] or [s] marks the section as time and repeated letters
								// set the width operand, so [hh] stores 2; setting previous lets
								// an m after [h] read as minutes.
								if (cursor.ᜁ('H'))
								{
									elapsed = FormatToken.ElapsedHours;
									previous = FormatToken.HourOne;
									timeFlags |= TimeFormatFlags.Hours | TimeFormatFlags.Elapsed;
								}
								else if (cursor.ᜁ('M'))
								{
									elapsed = FormatToken.ElapsedMinutes;
									previous = FormatToken.End;
									timeFlags |= TimeFormatFlags.Minutes | TimeFormatFlags.Elapsed;
								}
								else if (cursor.ᜁ('S'))
								{
									elapsed = FormatToken.ElapsedSeconds;
									previous = FormatToken.SecondsOne;
									timeFlags |= TimeFormatFlags.Seconds | TimeFormatFlags.Elapsed;
								}
								if (elapsed != FormatToken.End)
								{
									if (!TryMarkTime())
									{
										return false;
									}
									buffer.ᜃ((char)elapsed);
									int width = 1;
									c = map.ᜏ(c);
									while (cursor.ᜁ(c))
									{
										width++;
									}
									buffer.ᜃ((char)width);
									accepted = true;
								}
							}
							cursor.ghm();
						}
						// Every bracket block must be recognized and closed by ']', or the section
						// fails.
						if (accepted && cursor.ᜁ(']'))
						{
							continue;
						}
						return false;
					}
					// A separator right after a digit placeholder: two or more in a row set scale,
					// a single one before another placeholder turns on grouping (ignored after a
					// decimal point), and a single one before anything else sets scale 1; "0,,"
					// gives scale 2 and "#,##0" grouping. Fractions refuse them.
					if (IsSeparatorChar(c, invariant, cursor.ᜄ()) && lastDigit == buffer.ᜆ() - 1)
					{
						if (HasFractionFlag())
						{
							return false;
						}
						cursor.ghn();
						scale = 1;
						while (cursor.ᜁ(c))
						{
							scale++;
						}
						if (scale != 1)
						{
							continue;
						}
						c = cursor.ᜆ();
						if (c == '#' || c == '?' || c == '0')
						{
							scale = 0;
							if (hasDecimalPoint)
							{
								continue;
							}
							useThousandsSeparator = true;
						}
						continue;
					}
					if (char.IsDigit(c))
					{
						// A literal number after a fraction slash, before any denominator
						// placeholder, is a fixed denominator, and the block end moves past its
						// token.
						if (HasFractionFlag() && decimalDigitCount == 0)
						{
							if (!cursor.ᜀ(out fixedDenominator) || fixedDenominator > 99999)
							{
								return false;
							}
							buffer.ᜃ('\ue026');
							buffer.ᜀ(blockEnd, (char)buffer.ᜆ());
							continue;
						}
						hasLiteralDigits = true;
					}
					// The locale's ᜅ() text written unquoted, matched in full, is stored as quoted
					// text and marks the section as currency.
					if (info.GetLocale().ᜅ().Length >= 1 && c == info.GetLocale().ᜅ()[0] && (flags == FormatFlags.None || flags == FormatFlags.Numeric))
					{
						int matched = 1;
						while (matched < info.GetLocale().ᜅ().Length && cursor.ᜀ(matched) == info.GetLocale().ᜅ()[matched])
						{
							matched++;
						}
						if (matched == info.GetLocale().ᜅ().Length)
						{
							TryMarkCurrency();
							buffer.ᜃ('\ue021');
							buffer.ᜃ((char)matched);
							do
							{
								buffer.ᜃ(cursor.ᜆ());
								cursor.ghn();
							}
							while (--matched != 0);
							continue;
						}
					}
					// Anything else is stored as an escaped literal char.
					buffer.ᜃ('\ue020');
					buffer.ᜃ(c);
					cursor.ghn();
					continue;
				case FormatToken.ZeroDigit:
				case FormatToken.HashDigit:
				case FormatToken.QuestionDigit:
					if (token == FormatToken.QuestionDigit)
					{
						hasQuestionDigit = true;
					}
					if (!TryMarkNumeric())
					{
						return false;
					}
					// Separators followed by another integer placeholder lose their scale here.
					if (!hasDecimalPoint)
					{
						scale = 0;
					}
					lastDigit = buffer.ᜆ();
					buffer.ᜃ((char)token);
					// Placeholders after an exponent raise its digit-count operand; after a
					// decimal point or inside a fraction they count as decimal places; otherwise
					// as integer places.
					if (exponentIndex >= 0)
					{
						buffer.ᜀ(exponentIndex, (char)(buffer.ᜄ(exponentIndex) + 1));
					}
					else if (hasDecimalPoint || HasFractionFlag())
					{
						decimalDigitCount++;
					}
					else
					{
						integerDigitCount++;
					}
					// Keeps the fraction block end just past the last placeholder.
					if (blockEnd > 0)
					{
						buffer.ᜀ(blockEnd, (char)buffer.ᜆ());
					}
					continue;
				case FormatToken.Decimal:
					buffer.ᜃ('\ue004');
					// In date and time sections, and after a month in an unmarked section, a
					// decimal point starts fractional seconds: up to three 0's, counted into the
					// operand and into scale.
					if (HasDigitOrDecimalFlag() || (IsEmpty() && monthIndex >= 0))
					{
						int fractionDigits = 0;
						while (cursor.ᜁ('0'))
						{
							fractionDigits++;
						}
						if (fractionDigits > 3)
						{
							return false;
						}
						buffer.ᜃ((char)fractionDigits);
						if (fractionDigits > scale)
						{
							scale = (byte)fractionDigits;
						}
						if (fractionDigits == 0)
						{
							continue;
						}
						// An m just before fractional seconds is a minute, so its operand becomes
						// 1.
						if (previous == FormatToken.MonthTwo || previous == FormatToken.MonthOne)
						{
							buffer.ᜀ(monthIndex, '\u0001');
							previous = FormatToken.End;
							timeFlags |= TimeFormatFlags.Minutes;
							continue;
						}
						previous = token;
						continue;
					}
					// In numeric sections only hasDecimalPoint is set; the token carries no
					// operand.
					if (!TryMarkNumeric())
					{
						return false;
					}
					hasDecimalPoint = true;
					continue;
				case FormatToken.Slash:
					// A slash in a numeric section with no month starts a fraction: the
					// placeholders right before it are the numerator and leave integerDigitCount,
					// and ConditionBlock with its two operands is placed where the literals after
					// the integer part begin, or at 0 when there is no integer part.
					if (!HasDigitOrDecimalFlag() && monthIndex == -1)
					{
						if (!TryMarkFraction())
						{
							return false;
						}
						int numeratorDigits = 1;
						while (lastDigit > 0 && IsDigitToken((FormatToken)buffer.ᜄ(lastDigit - 1)))
						{
							lastDigit--;
							numeratorDigits++;
						}
						// Compared with the char value of FormatToken.ZeroDigit.
						zeroBeforeFraction = buffer.ᜄ(lastDigit) == '\ue001';
						integerDigitCount = (byte)(integerDigitCount - numeratorDigits);
						if (integerDigitCount != 0)
						{
							while (lastDigit > 0 && !IsDigitToken((FormatToken)buffer.ᜄ(lastDigit - 1)))
							{
								lastDigit--;
							}
						}
						else
						{
							lastDigit = 0;
						}
						buffer.ᜁ(lastDigit, '\ue025');
						buffer.ᜁ(lastDigit + 1, (char)numeratorDigits);
						buffer.ᜁ(lastDigit + 2, '\0');
						blockEnd = lastDigit + 2;
					}
					buffer.ᜃ('\ue005');
					continue;
				case FormatToken.Percent:
					if (!TryMarkPercent())
					{
						return false;
					}
					buffer.ᜃ('\ue006');
					continue;
				case FormatToken.Exponent:
					// An exponent needs the upper-case form and a following '+' or '-'; the sign
					// is stored and a digit-count slot starting at zero is reserved at
					// exponentIndex.
					if (!char.IsUpper(c) || !TryMarkExponent())
					{
						return false;
					}
					c = cursor.ᜆ();
					if (c == '+' || c == '-')
					{
						cursor.ghn();
						buffer.ᜃ('\ue007');
						buffer.ᜃ(c);
						exponentIndex = buffer.ᜆ();
						buffer.ᜃ('\0');
						continue;
					}
					return false;
				case FormatToken.General:
					// General is allowed only in a section nothing has marked yet.
					if (flags != FormatFlags.None)
					{
						return false;
					}
					flags = FormatFlags.General;
					buffer.ᜃ('\ue008');
					continue;
				case FormatToken.MonthTwo:
				case FormatToken.MonthOne:
					buffer.ᜃ((char)token);
					monthIndex = buffer.ᜆ();
					// After hours, seconds or fractional seconds an m is a minute; otherwise it
					// starts as a month with operand 0, which a later seconds token or decimal can
					// turn into 1.
					if (previous == FormatToken.HourTwo || previous == FormatToken.HourOne || previous == FormatToken.SecondsTwo || previous == FormatToken.SecondsOne || previous == FormatToken.Decimal)
					{
						if (!TryMarkTime())
						{
							return false;
						}
						buffer.ᜃ('\u0001');
						timeFlags |= TimeFormatFlags.Minutes;
					}
					else
					{
						if (flags != FormatFlags.None && !HasDigitOrDecimalFlag())
						{
							return false;
						}
						buffer.ᜃ('\0');
					}
					previous = token;
					continue;
				case FormatToken.ScientificFormat:
					if (!TryMarkDate())
					{
						return false;
					}
					c = map.ᜏ(c);
					while (cursor.ᜁ(c))
					{
					}
					buffer.ᜃ('\ue029');
					previous = token;
					continue;
				case FormatToken.GeneralLetter:
				case FormatToken.MonthLetter:
				case FormatToken.MonthName:
				case FormatToken.MonthShort:
				case FormatToken.DayName:
				case FormatToken.WeekdayName:
				case FormatToken.DayShort:
				case FormatToken.WeekdayShort:
				case FormatToken.DayTwo:
				case FormatToken.DayOne:
					if (!TryMarkDate())
					{
						return false;
					}
					buffer.ᜃ((char)token);
					previous = token;
					continue;
				case FormatToken.Year:
				case FormatToken.BuddhistYear:
				{
					// Only a lower-case b is a Buddhist year; the run length decides the
					// four-digit operand.
					if (token == FormatToken.BuddhistYear && char.IsUpper(c))
					{
						return false;
					}
					if (!TryMarkDate())
					{
						return false;
					}
					int yearLength = 1;
					c = map.ᜏ(c);
					while (cursor.ᜁ(c))
					{
						yearLength++;
					}
					buffer.ᜃ((char)token);
					buffer.ᜃ((char)((yearLength > 2) ? 1 : 0));
					previous = token;
					continue;
				}
				case FormatToken.HourTwo:
				case FormatToken.HourOne:
					if (!TryMarkTime())
					{
						return false;
					}
					c = map.ᜏ(c);
					while (cursor.ᜁ(c))
					{
					}
					buffer.ᜃ((char)token);
					previous = token;
					timeFlags |= TimeFormatFlags.Minutes;
					continue;
				case FormatToken.SecondsTwo:
				case FormatToken.SecondsOne:
					if (!TryMarkTime())
					{
						return false;
					}
					c = map.ᜏ(c);
					while (cursor.ᜁ(c))
					{
					}
					buffer.ᜃ((char)token);
					timeFlags |= TimeFormatFlags.Seconds;
					// Seconds right after an m turn that m into minutes.
					if (previous == FormatToken.MonthTwo || previous == FormatToken.MonthOne)
					{
						buffer.ᜀ(monthIndex, '\u0001');
						previous = FormatToken.End;
						timeFlags |= TimeFormatFlags.Minutes;
					}
					else
					{
						previous = token;
					}
					continue;
				case FormatToken.AmPm:
				case FormatToken.AmPmShort:
					if (!TryMarkTime())
					{
						return false;
					}
					flags |= FormatFlags.Hour12;
					buffer.ᜃ((char)token);
					previous = token;
					continue;
				case FormatToken.SkipWidth:
				case FormatToken.RepeatFill:
				case FormatToken.EscapedChar:
					// These tokens need a following char, which becomes their operand.
					if (cursor.ᜅ())
					{
						return false;
					}
					buffer.ᜃ((char)token);
					buffer.ᜃ(cursor.ᜆ());
					cursor.ghn();
					continue;
				case FormatToken.TextPlaceholder:
					// @ makes an unmarked section text; it fails in any other kind of section or
					// in one with a condition.
					if (flags == FormatFlags.None)
					{
						flags = FormatFlags.Text;
					}
					if (flags != FormatFlags.Text || conditionOperator != default(BondFunctions.Criteria.CriteriaOperator))
					{
						return false;
					}
					buffer.ᜃ('\ue01f');
					continue;
				case FormatToken.QuotedText:
				{
					buffer.ᜃ('\ue021');
					int lengthIndex = buffer.ᜆ();
					buffer.ᜃ('\0');
					int length = 0;
					bool matchesCurrency = true;
					// Reads up to the closing quote, failing when cursor.ᜅ() is true first, and
					// tracks whether the text equals the locale's ᜅ() string exactly; the length
					// slot is patched at the end.
					while (true)
					{
						if (cursor.ᜅ())
						{
							return false;
						}
						c = cursor.ᜆ();
						cursor.ghn();
						if (c == '"')
						{
							buffer.ᜀ(lengthIndex, (char)length);
							break;
						}
						if (matchesCurrency && (length >= info.GetLocale().ᜅ().Length || info.GetLocale().ᜅ()[length] != c))
						{
							matchesCurrency = false;
						}
						buffer.ᜃ(c);
						length++;
					}
					if (matchesCurrency && length == info.GetLocale().ᜅ().Length)
					{
						currencyCount++;
					}
					continue;
				}
				default:
					return false;
				}
			}
		}

		/// <summary>
		/// Rounds value the way this section shows it and returns it in its original units: numeric
		/// sections apply scale and percent, round to the fraction, the exponent's digits or the
		/// fixed decimals, then undo percent and scale; General sections use DoubleMath.ᜁ; other
		/// sections leave value as it is. With a fixed denominator of 4, 2.3 becomes 9 / 4 = 2.25.
		/// </summary>
		internal void ApplyRounding(CalcEngine info, ref double value)
		{
			if (HasDateFlag())
			{
				if (scale != 0)
				{
					DoubleMath.bdc(ref value, scale * -3);
				}
				if (HasPercentFlag())
				{
					value *= 100.0;
				}
				if (HasFractionFlag())
				{
					// The sign is set aside so the fraction rounds the magnitude, and comes back
					// only for a nonzero result.
					bool negative = false;
					if (value < 0.0)
					{
						value = Math.Abs(value);
						negative = true;
					}
					if (fixedDenominator != 0)
					{
						value = Math.Floor(value * (double)fixedDenominator + 0.5) / (double)fixedDenominator;
					}
					else
					{
						double whole = Math.Floor(value);
						double denominator;
						DoubleMath.ᜀ(value - whole, out value, out denominator, DoubleMath.ᜃ(Math.Min((int)decimalDigitCount, 7)) - 1.0);
						value = whole + value / denominator;
					}
					if (negative && value != 0.0)
					{
						value = 0.0 - value;
					}
				}
				else if (HasSpaceFlag())
				{
					DoubleMath.ᜁ(ref value, Math.Min(decimalDigitCount + 1, 15));
				}
				else
				{
					DoubleMath.ᜃ(ref value, decimalDigitCount);
				}
				if (HasPercentFlag())
				{
					value /= 100.0;
				}
				if (scale != 0)
				{
					DoubleMath.bdc(ref value, scale * 3);
				}
			}
			else if (IsNumberOnly())
			{
				DoubleMath.ᜁ(ref value);
			}
		}

		private static bool IsDigitToken(FormatToken token)
		{
			if (token != FormatToken.QuestionDigit && token != FormatToken.ZeroDigit)
			{
				return token == FormatToken.HashDigit;
			}
			return true;
		}

		/// <summary>
		/// Allowed in unmarked or numeric sections; adds the Numeric and Fraction bits, and
		/// WriteTypeCode reports the Fraction bit as 'C'.
		/// </summary>
		private bool TryMarkCurrency()
		{
			if (flags == FormatFlags.None || HasDateFlag())
			{
				flags |= FormatFlags.Numeric | FormatFlags.Fraction;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Date tokens: allowed in unmarked, date or time sections; sets DigitFlag.
		/// </summary>
		private bool TryMarkDate()
		{
			if (flags == FormatFlags.None || HasDigitOrDecimalFlag())
			{
				flags |= FormatFlags.DigitFlag;
				return true;
			}
			return false;
		}

		/// <summary>
		/// A fraction needs a numeric section without exponent, with integer placeholders (where
		/// the numerator is still counted) and no decimal places; sets Denominator.
		/// </summary>
		private bool TryMarkFraction()
		{
			if ((flags & (FormatFlags.Numeric | FormatFlags.Exponent)) == FormatFlags.Numeric && integerDigitCount != 0 && decimalDigitCount == 0)
			{
				flags |= FormatFlags.Denominator;
				return true;
			}
			return false;
		}

		/// <summary>
		/// The first placeholder makes a section numeric; later ones need the Numeric bit, so '0'
		/// in a date section fails.
		/// </summary>
		private bool TryMarkNumeric()
		{
			if (flags == FormatFlags.None)
			{
				flags = FormatFlags.Numeric;
				return true;
			}
			return HasDateFlag();
		}

		private bool TryMarkPercent()
		{
			if (flags == FormatFlags.None || HasDateFlag())
			{
				flags |= FormatFlags.Numeric | FormatFlags.Percent;
				return true;
			}
			return false;
		}

		private bool TryMarkExponent()
		{
			// An exponent is refused in a fraction.
			if ((flags & (FormatFlags.Numeric | FormatFlags.Denominator)) == FormatFlags.Numeric)
			{
				flags |= FormatFlags.Exponent;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Time tokens: allowed in unmarked, date or time sections; sets SuffixFlag.
		/// </summary>
		private bool TryMarkTime()
		{
			if (flags == FormatFlags.None || HasDigitOrDecimalFlag())
			{
				flags |= FormatFlags.SuffixFlag;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Parse uses this for the General section it appends after conditional ones.
		/// </summary>
		internal void SetGeneral()
		{
			flags = FormatFlags.General;
			tokens = new FormatToken[1] { FormatToken.General };
		}

		/// <summary>
		/// WriteFormatCode keeps ':' unescaped before a time token; an m counts only when its
		/// operand, at index + 1, is 1.
		/// </summary>
		private static bool IsTimeTokenAt(FormatToken[] list, int index)
		{
			switch (list[index])
			{
			case FormatToken.HourTwo:
			case FormatToken.HourOne:
			case FormatToken.SecondsTwo:
			case FormatToken.SecondsOne:
				return true;
			case FormatToken.MonthTwo:
			case FormatToken.MonthOne:
				if ((int)list[index + 1] == 1)
				{
					return true;
				}
				break;
			}
			return false;
		}

		/// <summary>
		/// Writes the section back as format text: color, condition, then the tokens with their
		/// operands consumed as ParseSection stored them. Invariant mode uses ',' and '.' and
		/// escapes more literals; otherwise the locale separators are used.
		/// </summary>
		internal void WriteFormatCode(CalcEngine info, ref CharBuffer output, bool invariant)
		{
			CodeMap map = info.GetLocale();
			if (color != FormatColor.None)
			{
				int nameIndex = (int)color;
				// Values above 8 come from [COLORn] and are written as COLOR followed by n.
				if ((int)color > 8)
				{
					nameIndex = 9;
				}
				string name = ColorNames[nameIndex];
				output.ᜃ('[');
				output.ᜃ(name[0]);
				for (int i = 1; i < name.Length; i++)
				{
					output.ᜃ(map.ᜐ(name[i]));
				}
				if ((int)color > 8)
				{
					output.ᜆ((int)color - 8);
				}
				output.ᜃ(']');
			}
			if (HasConditionFlag())
			{
				output.ᜃ('[');
				switch (conditionOperator)
				{
				case BondFunctions.Criteria.CriteriaOperator.ᜉ:
					output.ᜃ('<');
					break;
				case BondFunctions.Criteria.CriteriaOperator.ᜊ:
					output.ᜄ("<=");
					break;
				case BondFunctions.Criteria.CriteriaOperator.ᜋ:
					output.ᜃ('=');
					break;
				case BondFunctions.Criteria.CriteriaOperator.ᜌ:
					output.ᜄ(">=");
					break;
				case BondFunctions.Criteria.CriteriaOperator.ᜍ:
					output.ᜃ('>');
					break;
				default:
					output.ᜄ("<>");
					break;
				}
				output.ᜀ(conditionValue, info.GetLocale());
				output.ᜃ(']');
			}
			int digitsLeft = integerDigitCount;
			int index = 0;
			while (index < tokens.Length)
			{
				FormatToken token = tokens[index++];
				switch (token)
				{
				case FormatToken.ZeroDigit:
				case FormatToken.HashDigit:
				case FormatToken.QuestionDigit:
				{
					// A separator goes before a placeholder when the integer placeholders left are
					// a multiple of 3 and one was already written; with four integer placeholders
					// this gives "#,##0".
					if (useThousandsSeparator && digitsLeft >= 3 && digitsLeft % 3 == 0 && digitsLeft < integerDigitCount)
					{
						output.ᜃ(invariant ? ',' : info.GetLocale().UpperCase());
					}
					char digit;
					if (token == FormatToken.QuestionDigit)
					{
						digit = '?';
					}
					else if (token == FormatToken.ZeroDigit)
					{
						digit = '0';
					}
					else
					{
						digit = '#';
					}
					output.ᜃ(digit);
					digitsLeft--;
					// Scale separators follow the last integer placeholder.
					if (digitsLeft == 0 && scale != 0)
					{
						output.ᜀ(invariant ? ',' : info.GetLocale().UpperCase(), (int)scale);
					}
					continue;
				}
				case FormatToken.Decimal:
					output.ᜃ(invariant ? '.' : info.GetLocale().ᜇ());
					if (HasDigitOrDecimalFlag())
					{
						// The operand gives the number of fractional-second zeros.
						output.ᜀ('0', (int)tokens[index++]);
					}
					continue;
				case FormatToken.Slash:
					output.ᜃ('/');
					continue;
				case FormatToken.ConditionBlock:
					// The block and its two operands exist only in tokens, so nothing is written
					// for them.
					index += 2;
					continue;
				case FormatToken.FractionDenominatorToken:
					output.ᜆ(fixedDenominator);
					continue;
				case FormatToken.Percent:
					output.ᜃ('%');
					continue;
				case FormatToken.Exponent:
					output.ᜃ('E');
					output.ᜃ((char)tokens[index]);
					index += 2;
					continue;
				case FormatToken.CurrencyText:
				{
					output.ᜄ("[$");
					// CurrencyText is followed by a QuotedText token, so index + 1 holds the
					// length and the chars start at index + 2.
					int length = (int)tokens[index + 1];
					index += 2;
					for (; length != 0; length--)
					{
						output.ᜃ((char)tokens[index++]);
					}
					if (index < tokens.Length && tokens[index] == FormatToken.CultureId)
					{
						index++;
						output.ᜃ('-');
						output.ᜇ((int)tokens[index] | (int)tokens[index + 1] << 16);
						index += 2;
					}
					output.ᜃ(']');
					continue;
				}
				case FormatToken.CultureId:
					output.ᜄ("[$");
					output.ᜃ('-');
					output.ᜇ((int)tokens[index] | (int)tokens[index + 1] << 16);
					index += 2;
					output.ᜃ(']');
					continue;
				case FormatToken.General:
					info.GetLocale().ᜀ(ref output);
					continue;
				case FormatToken.MonthOne:
					index++;
					output.ᜃ('m');
					continue;
				case FormatToken.MonthTwo:
					index++;
					output.ᜄ("mm");
					continue;
				case FormatToken.MonthLetter:
					output.ᜄ("mmmmm");
					continue;
				case FormatToken.MonthName:
					output.ᜄ("mmmm");
					continue;
				case FormatToken.MonthShort:
					output.ᜄ("mmm");
					continue;
				case FormatToken.DayName:
					output.ᜄ("dddd");
					continue;
				case FormatToken.WeekdayName:
					output.ᜄ("aaaa");
					continue;
				case FormatToken.DayShort:
					output.ᜄ("ddd");
					continue;
				case FormatToken.WeekdayShort:
					output.ᜄ("aaa");
					continue;
				case FormatToken.DayTwo:
					output.ᜄ("dd");
					continue;
				case FormatToken.DayOne:
					output.ᜃ('d');
					continue;
				case FormatToken.GeneralLetter:
					output.ᜃ('g');
					continue;
				case FormatToken.Year:
				case FormatToken.BuddhistYear:
				{
					char letter = token == FormatToken.Year ? 'y' : 'b';
					bool fourDigits = (int)tokens[index++] != 0;
					output.ᜀ(letter, fourDigits ? 4 : 2);
					continue;
				}
				case FormatToken.HourTwo:
					output.ᜄ("hh");
					continue;
				case FormatToken.HourOne:
					output.ᜃ('h');
					continue;
				case FormatToken.AmPm:
					output.ᜄ("AM/PM");
					continue;
				case FormatToken.AmPmShort:
					output.ᜄ("A/P");
					continue;
				case FormatToken.SecondsTwo:
					output.ᜃ('s');
					output.ᜃ('s');
					continue;
				case FormatToken.SecondsOne:
					output.ᜃ('s');
					continue;
				case FormatToken.SkipWidth:
					output.ᜃ('_');
					output.ᜃ((char)tokens[index++]);
					continue;
				case FormatToken.RepeatFill:
					output.ᜃ('*');
					output.ᜃ((char)tokens[index++]);
					continue;
				case FormatToken.EscapedChar:
				{
					char literal = (char)tokens[index++];
					// Invariant output escapes every literal but ':'; a separator char whose token
					// follows a digit placeholder is escaped so it is not read back as grouping or
					// scale.
					bool escape = invariant && literal != ':';
					if (!escape && index >= 3 && IsSeparatorChar(literal, false, map))
					{
						FormatToken before = tokens[index - 3];
						if (before == FormatToken.ZeroDigit || before == FormatToken.HashDigit || before == FormatToken.QuestionDigit)
						{
							escape = true;
						}
					}
					if (!escape)
					{
						switch (map.ᜏ(literal))
						{
						// ':' stays bare only in time sections when a time token follows.
						case ':':
							escape = true;
							if (HasSuffixFlag() && index < tokens.Length && IsTimeTokenAt(tokens, index))
							{
								escape = false;
							}
							break;
						case '.':
							// '.' is escaped in numeric sections, where it would read as a decimal
							// point.
							if (HasDateFlag())
							{
								escape = true;
							}
							break;
						// Chars the parser gives a meaning to are escaped.
						case '"':
						case '#':
						case '$':
						case '%':
						case '*':
						case '/':
						case '0':
						case ';':
						case '?':
						case '@':
						case 'A':
						case 'B':
						case 'D':
						case 'E':
						case 'G':
						case 'H':
						case 'M':
						case 'N':
						case 'R':
						case 'S':
						case 'Y':
						case '[':
						case '\\':
						case ']':
						case '_':
							escape = true;
							break;
						}
					}
					if (escape)
					{
						output.ᜃ('\\');
					}
					output.ᜃ(literal);
					continue;
				}
				case FormatToken.QuotedText:
				{
					int length = (int)tokens[index++];
					bool quoted = false;
					// A single char is left unquoted only outside invariant mode and when the
					// locale's ᜉ accepts it.
					if (invariant || length != 1 || !info.GetLocale().ᜉ((char)tokens[index]))
					{
						quoted = true;
						output.ᜃ('"');
					}
					for (; length != 0; length--)
					{
						output.ᜃ((char)tokens[index++]);
					}
					if (quoted)
					{
						output.ᜃ('"');
					}
					continue;
				}
				case FormatToken.ElapsedHours:
				case FormatToken.ElapsedMinutes:
				case FormatToken.ElapsedSeconds:
				{
					output.ᜃ('[');
					char unit;
					if (token == FormatToken.ElapsedMinutes)
					{
						unit = 'm';
					}
					else if (token == FormatToken.ElapsedHours)
					{
						unit = 'h';
					}
					else
					{
						unit = 's';
					}
					// The unit letter is repeated to the stored width.
					output.ᜀ(unit, (int)tokens[index++]);
					output.ᜃ(']');
					continue;
				}
				case FormatToken.ScientificFormat:
					output.ᜃ('e');
					continue;
				case FormatToken.TextPlaceholder:
					output.ᜃ('@');
					continue;
				default:
					return;
				}
			}
		}
	}
}
