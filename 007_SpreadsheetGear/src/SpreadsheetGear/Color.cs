/*
 * Stores a color in one of three states, kept apart by a flags field: an explicit packed ARGB
 * value, a named known color whose channels are looked up only when read, or the empty default. A,
 * R, G, B, ToArgb and Distance all read through the private Value property. Value returns the
 * stored int for ARGB colors, asks the nested KnownColors helper to resolve known colors, and
 * yields 0 when empty. Equality compares the raw fields rather than resolved channels, so a known
 * color and an ARGB color with the same channels are unequal.
 */
namespace SpreadsheetGear
{
	using System;
	using System.Drawing;
	using System.Text;

	/// <summary>
	/// Implements the <see cref="System.Drawing.Color"/> interface for runtimes
	/// that don't contain the .NET implementation.
	/// The interface is faithfully adapted and public members are fully documented in System.
	/// </summary>
	/// <seealso cref="System.Drawing.Color"/>
	public struct Color
	{
		#region Instance Fields

		/// <summary>
		/// Alpha sits in the top byte. Set only by the ARGB constructor; known and default colors
		/// hold 0 here.
		/// </summary>
		private readonly int _value;
		/// <summary>
		/// Read only when the Known flag is set; ARGB and default colors hold Transparent because
		/// it is the enum's zero value.
		/// </summary>
		private readonly SpreadsheetGear.Color.KnownColor _knownColor;
		/// <summary>
		/// Each constructor sets exactly one bit; None arises only from default(Color), which is
		/// what IsEmpty tests.
		/// </summary>
		private readonly SpreadsheetGear.Color.Flags _flags;

		#endregion

		#region Constructors

		private Color(KnownColor knownColor)
		{
			_value = 0;
			_knownColor = knownColor;
			_flags = Flags.Known;
		}

		private Color(int value)
		{
			_value = value;
			_knownColor = KnownColor.Transparent;
			_flags = Flags.ARGB;
		}

		#endregion

		#region Properties


		/// <include file='Doc/Color.xml' path='doc/member[@name="A"]/*'/>
		public byte A
		{
			// The shift is arithmetic, so 0xFFFF0000 (int -65536) gives -1 here, and the byte cast
			// keeps the low eight bits, 255.
			get { return (byte)(Value >> 24); }
		}


		/// <include file='Doc/Color.xml' path='doc/member[@name="R"]/*'/>
		public byte R
		{
			get { return (byte)(Value >> 16); }
		}


		/// <include file='Doc/Color.xml' path='doc/member[@name="G"]/*'/>
		public byte G
		{
			get { return (byte)(Value >> 8); }
		}


		/// <include file='Doc/Color.xml' path='doc/member[@name="B"]/*'/>
		public byte B
		{
			get { return (byte)Value; }
		}

		#endregion

		#region Operators

		public static bool operator ==(Color a, Color b)
		{
			// Compares stored fields, so known Black differs from FromArgb(0, 0, 0) and Empty
			// differs from Transparent even where channels match.
			return (a._value == b._value && a._knownColor == b._knownColor && a._flags == b._flags);
		}

		public static bool operator !=(Color a, Color b)
		{
			return !(a == b);
		}

		#endregion

		#region Public Methods

		/// <include file='Doc/Color.xml' path='doc/member[@name="Equals)[1]"]/*'/>
		public bool Equals(Color other)
		{
			return this == other;
		}


		/// <include file='Doc/Color.xml' path='doc/member[@name="Equals)[2]"]/*'/>
		public override bool Equals(object obj)
		{
			return (obj is Color) && (this == (Color)obj);
		}


		/// <include file='Doc/Color.xml' path='doc/member[@name="FromArgbintargb"]/*'/>
		public static Color FromArgb(int argb)
		{
			return new Color(argb);
		}


		/// <include file='Doc/Color.xml' path='doc/member[@name="FromArgbintalphaintredintgreenintblue"]/*'/>
		public static Color FromArgb(int alpha, int red, int green, int blue)
		{
			// Each channel must lie within 0..255 or ArgumentException is thrown; the single-int
			// overload packs whatever it is given.
			CheckValue(alpha);
			CheckValue(red);
			CheckValue(green);
			CheckValue(blue);
			return new Color(MakeValue((byte)alpha, (byte)red, (byte)green, (byte)blue));
		}


		/// <include file='Doc/Color.xml' path='doc/member[@name="FromArgbintredintgreenintblue"]/*'/>
		public static Color FromArgb(int red, int green, int blue)
		{
			return FromArgb(255, red, green, blue);
		}


		/// <include file='Doc/Color.xml' path='doc/member[@name="GetHashCode"]/*'/>
		public override int GetHashCode()
		{
			return _value.GetHashCode() ^ _knownColor.GetHashCode() ^ _flags.GetHashCode();
		}


		/// <include file='Doc/Color.xml' path='doc/member[@name="ToArgb"]/*'/>
		public int ToArgb()
		{
			return Value;
		}


		/// <include file='Doc/Color.xml' path='doc/member[@name="ToString"]/*'/>
		public override string ToString()
		{
			var sb = new StringBuilder(32) ;
			sb.Append(GetType().Name);
			sb.Append(" [");

			// ARGB is tested first; a known color prints its enum name without resolving channels,
			// e.g. Color [Window], and the default prints Color [Empty].
			if(IsARGB)
			{
				sb.Append("A=");
				sb.Append(A);
				sb.Append(", R=");
				sb.Append(R);
				sb.Append(", G=");
				sb.Append(G);
				sb.Append(", B=");
				sb.Append(B);
			}
			else if(IsKnownColor)
			{
				sb.Append(KnownColorValue.ToString());
			}
			else if(IsEmpty)
			{
				sb.Append("Empty");
			}

			sb.Append("]");
			return sb.ToString();
		}

		#endregion

		#region Internal Properties

		/// <include file='Doc/Color.xml' path='doc/member[@name="IsARGB"]/*'/>
		internal bool IsARGB
		{
			get { return ((_flags & Flags.ARGB) != 0); }
		}


		/// <include file='Doc/Color.xml' path='doc/member[@name="IsEmpty"]/*'/>
		internal bool IsEmpty
		{
			get { return (_flags == Flags.None); }
		}


		/// <summary>
		/// Indicates whether a color is Empty or Transparent.  
		/// </summary>
		internal bool IsEmptyOrTransparent
		{
			get 
			{
				// Only the known Transparent counts; an ARGB color whose alpha is 0 does not.
				return IsEmpty || (IsKnownColor && KnownColorValue == KnownColor.Transparent);
			}
		}


		/// <include file='Doc/Color.xml' path='doc/member[@name="IsKnownColor"]/*'/>
		internal bool IsKnownColor
		{
			get { return ((_flags & Flags.Known) != 0); }
		}


		/// <include file='Doc/Color.xml' path='doc/member[@name="IsSystemColor"]/*'/>
		internal bool IsSystemColor
		{
			get 
			{
				// True for ActiveCaption through WindowText, so known Window qualifies and known
				// Black does not.
				return (IsKnownColor && 
					_knownColor >= KnownColors.FirstSystemColor && 
					_knownColor <= KnownColors.LastSystemColor);
			}
		}


		/// <include file='Doc/Color.xml' path='doc/member[@name="KnownColor"]/*'/>
		internal KnownColor KnownColorValue
		{
			get { return _knownColor; }
		}


		/// <include file='Doc/Color.xml' path='doc/member[@name="Distance"]/*'/>
		internal int Distance(Color other)
		{
			// Weighted squared RGB difference that ignores alpha: the red weight rises and the
			// blue weight falls as the mean red r grows, while green has a fixed weight of 4. Pure
			// red against black: r = 127, dr = 255, so (639 * 65025) >> 8 = 162308, and the green
			// and blue terms are 0. Identical colors give 0, and swapping the arguments gives the
			// same result.
			int r = (R + other.R) >> 1;
			int dr = R - other.R;
            int dg = G - other.G;
            int db = B - other.B;
			return ((512 + r) * dr * dr >> 8) + 4 * dg * dg + ((767 - r) * db * db >> 8);
		}

		#endregion

		#region Internal Methods

		internal static Color FromArgb(uint argb)
		{
			return new Color((int)argb);
		}


		internal static Color FromArgb(int alpha, Color color)
		{
			// Reads the channels through Value, so a known color is resolved now and the result is
			// a plain ARGB color carrying the new alpha.
			return FromArgb(alpha, color.R, color.G, color.B);
		}


		internal static Color FromKnownColor(KnownColor color)
		{
			return new Color(color);
		}

		#endregion

		#region Private Members

		private int Value
		{			
			get
			{
				if (IsARGB)
				{
					return _value;
				}
				else if (IsKnownColor)
				{
					return KnownColors.ToArgb(this);
				}
				return 0;
			}
		}


		private static void CheckValue(int value)
		{
			if(value < 0 || value > 255)
				throw new ArgumentException("Invalid RGB value.");
		}


		private static int MakeValue(byte alpha, byte red, byte green, byte blue)
		{
			// Shifting alpha into the top byte can set the sign bit; 255, 255, 0, 0 packs to
			// 0xFFFF0000, which is -65536 as an int.
			return (alpha << 24) | (red << 16) | (green << 8) | blue;
		}

		#endregion

		#region Internal KnownColor Enumeration

		// The order here is important.  Do not change the ordering of this enum
		internal enum KnownColor: ushort
		{
			Transparent,
			Black,
			Blue,
			Brown,
			Cyan,
			DarkGray,
			Gray,
			Green,
			LightGray,
			Lime,
			Magenta,
			Orange,
			Purple,
			Red,
			White,
			Yellow,
			ActiveCaption,
			ActiveCaptionText,
			ButtonFace,
			ButtonHighlight,
			ButtonShadow,
			Control,
			ControlDark,
			ControlLight,
			ControlLightLight,
			ControlText,
			GrayText,
			Highlight,
			HighlightText,
			InactiveCaption,
			InactiveCaptionText,
			Info,
			InfoText,
			Menu,
			MenuText,
			ScrollBar,
			Window,
			WindowFrame,
			WindowText,
		}

		#endregion

		#region KnownColor Support

		private static class KnownColors
		{
			// important that these bound the known colors in the enum!
			internal const SpreadsheetGear.Color.KnownColor FirstKnownColor = KnownColor.Transparent;
			internal const SpreadsheetGear.Color.KnownColor LastKnownColor = KnownColor.WindowText;
			internal const SpreadsheetGear.Color.KnownColor FirstSystemColor = KnownColor.ActiveCaption;
			internal const SpreadsheetGear.Color.KnownColor LastSystemColor = KnownColor.WindowText;
			/// <summary>
			/// Fetched from GraphicsServices on the first lookup that reaches the end of ToArgb,
			/// then reused.
			/// </summary>
			static private SystemColorResolver _graphicsCore;

			internal static int ToArgb(Color color)
			{
				KnownColor knownColor = color.KnownColorValue;

				switch (knownColor)
				{
					// A replacement stored in DefaultSystemColors is used only when it is not a
					// known color. The default there is this same known color, so calling its
					// ToArgb would come straight back into this method without end.
					case KnownColor.Window: 
						if (! DefaultSystemColors.Window.IsKnownColor)
						    return DefaultSystemColors.Window.ToArgb();
						break;
					case KnownColor.WindowText:
						if (! DefaultSystemColors.WindowText.IsKnownColor)
							return DefaultSystemColors.WindowText.ToArgb();
						break;
				}

				if (_graphicsCore == null)
				    _graphicsCore = GraphicsServices.GetCurrent().GetColorResolver();
				// Whatever the resolver returns for the enum value is used directly as the packed
				// ARGB.
				return _graphicsCore.GetColorIndex(knownColor);
			}
		}

		private enum Flags: ushort
		{
			None = 0x0000,
			ARGB = 0x0001,
			Known = 0x0002
		}

		#endregion
	}
}
