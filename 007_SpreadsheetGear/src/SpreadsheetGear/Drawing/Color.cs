/*
 * Wraps a SpreadsheetGear.Color in a value type so that callers can pass, compare and convert it
 * alongside both SpreadsheetGear colors and System.Drawing colors. All state is the single private
 * _color field. GetSpreadsheetGearColor and GetDrawingColor convert between the two libraries, and
 * the equality methods, operators and implicit conversions are built on them. Each conversion
 * sends empty to empty and maps the known colors listed in the two switch tables by name. Every
 * other color is carried through its 32-bit ARGB value. Any comparison with a System.Drawing color
 * converts that side first and then compares only the wrapped SpreadsheetGear values.
 */
namespace SpreadsheetGear.Drawing
{
	/// <summary>
	/// There is no public constructor, so values come from the FromArgb factories or from the
	/// implicit conversions at the end of the struct.
	/// </summary>
	public struct Color
	{
		#region Constructors

		/// <summary>
		/// The packed int is handed unchanged to SpreadsheetGear.Color.FromArgb, so
		/// FromArgb(0xFF336699) stores alpha 0xFF, red 0x33, green 0x66 and blue 0x99 as that
		/// method unpacks them.
		/// </summary>
		private Color(int argb)
		{
			_color = SpreadsheetGear.Color.FromArgb(argb);
		}

		/// <summary>
		/// Used by the three and four argument factories and by the implicit conversions; the given
		/// value is stored as is.
		/// </summary>
		private Color(SpreadsheetGear.Color color)
		{
			_color = color;
		}
		
		#endregion

		#region Public Properties

		/// <summary>
		/// The channel properties read straight from the wrapped color, so for a known color they
		/// report whatever SpreadsheetGear.Color gives for that name.
		/// </summary>
		public byte A { get { return _color.A; } }

		public byte R { get { return _color.R; } }

		public byte G { get { return _color.G; } }

		public byte B { get { return _color.B; } }

		/// <summary>
		/// IsEmpty, IsKnownColor and IsSystemColor are passed through. A System.Drawing known color
		/// that the switch in GetSpreadsheetGearColor does not list arrives here as a plain ARGB
		/// color.
		/// </summary>
		public bool IsEmpty { get { return _color.IsEmpty; } }

		public bool IsKnownColor { get { return _color.IsKnownColor; } }
		
		public bool IsSystemColor { get { return _color.IsSystemColor; } }
		
		#endregion
		#region Public Methods

		/// <summary>
		/// Compares only the wrapped values, the same test that operator == uses.
		/// </summary>
		public bool Equals(Color other)
		{
			return _color == other._color;
		}
		
		public bool Equals(SpreadsheetGear.Color other)
		{
			return _color == other;
		}
		
		/// <summary>
		/// The System.Drawing color goes through GetSpreadsheetGearColor first. Two colors that
		/// differ only in being named or unnamed in System.Drawing can still compare equal if the
		/// conversion gives the same SpreadsheetGear value.
		/// </summary>
		public bool Equals(System.Drawing.Color other)
		{
			return _color == GetSpreadsheetGearColor(other);
		}

		/// <summary>
		/// Tries the three accepted types in turn: this struct, SpreadsheetGear.Color, then
		/// System.Drawing.Color. Null or any other type falls through the final &amp;&amp; and
		/// returns false.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (obj is Color)
				return _color == ((Color)obj)._color;

			if (obj is SpreadsheetGear.Color)
				return _color == (SpreadsheetGear.Color)obj;

			return (obj is System.Drawing.Color) && _color == GetSpreadsheetGearColor((System.Drawing.Color)obj);
		}

		/// <summary>
		/// Forwards to the private int constructor; any check on the value is left to
		/// SpreadsheetGear.Color.FromArgb.
		/// </summary>
		public static Color FromArgb(int argb)
		{
			return new Color(argb);
		}

		/// <summary>
		/// Range checks and the resulting alpha come from SpreadsheetGear.Color.FromArgb, not from
		/// this struct.
		/// </summary>
		public static Color FromArgb(int red, int green, int blue)
		{
			return new Color(SpreadsheetGear.Color.FromArgb(red, green, blue));
		}

		public static Color FromArgb(int alpha, int red, int green, int blue)
		{
			return new Color(SpreadsheetGear.Color.FromArgb(alpha, red, green, blue));
		}

		/// <summary>
		/// Empty is tested before known, so an empty color never reaches the name table. Known
		/// colors are rebuilt by name through the internal overload below. Any other color is
		/// copied by ARGB, so 0xFF336699 comes out as System.Drawing.Color.FromArgb(0xFF336699).
		/// </summary>
		public static System.Drawing.Color GetDrawingColor(SpreadsheetGear.Color color)
		{
			// Returning System.Drawing.Color.Empty keeps "no color" distinct from a real color
			// with zero alpha.
			if (color.IsEmpty)
				return System.Drawing.Color.Empty;

			if (color.IsKnownColor)
				return GetDrawingColor(color.KnownColorValue);

			return System.Drawing.Color.FromArgb(color.ToArgb());
		}

		/// <summary>
		/// This is the reverse of GetDrawingColor and gives empty to empty, listed names by name,
		/// and everything else by ARGB. The switch has no default branch, so a known System.Drawing
		/// color such as AliceBlue, which is not listed, drops out of it and is converted at the
		/// final line through its ARGB value, losing its name.
		/// </summary>
		public static SpreadsheetGear.Color GetSpreadsheetGearColor(System.Drawing.Color color)
		{
			if (color.IsEmpty)
				return Colors.Empty;

			if (color.IsKnownColor)
			{
				// The cases cover the same names, in the same order, as the switch in the internal
				// GetDrawingColor. A name added to one table needs the matching case in the other
				// to survive a round trip.
				switch (color.ToKnownColor())
				{
					case System.Drawing.KnownColor.Transparent:
						return SpreadsheetGear.Color.FromKnownColor(SpreadsheetGear.Color.KnownColor.Transparent);
					case System.Drawing.KnownColor.Black:
						return SpreadsheetGear.Color.FromKnownColor(SpreadsheetGear.Color.KnownColor.Black);
					case System.Drawing.KnownColor.Blue:
						return SpreadsheetGear.Color.FromKnownColor(SpreadsheetGear.Color.KnownColor.Blue);
					case System.Drawing.KnownColor.Brown:
						return SpreadsheetGear.Color.FromKnownColor(SpreadsheetGear.Color.KnownColor.Brown);
					case System.Drawing.KnownColor.Cyan:
						return SpreadsheetGear.Color.FromKnownColor(SpreadsheetGear.Color.KnownColor.Cyan);
					case System.Drawing.KnownColor.DarkGray:
						return SpreadsheetGear.Color.FromKnownColor(SpreadsheetGear.Color.KnownColor.DarkGray);
					case System.Drawing.KnownColor.Gray:
						return SpreadsheetGear.Color.FromKnownColor(SpreadsheetGear.Color.KnownColor.Gray);
					case System.Drawing.KnownColor.Green:
						return SpreadsheetGear.Color.FromKnownColor(SpreadsheetGear.Color.KnownColor.Green);
					case System.Drawing.KnownColor.LightGray:
						return SpreadsheetGear.Color.FromKnownColor(SpreadsheetGear.Color.KnownColor.LightGray);
					case System.Drawing.KnownColor.Lime:
						return SpreadsheetGear.Color.FromKnownColor(SpreadsheetGear.Color.KnownColor.Lime);
					case System.Drawing.KnownColor.Magenta:
						return SpreadsheetGear.Color.FromKnownColor(SpreadsheetGear.Color.KnownColor.Magenta);
					case System.Drawing.KnownColor.Orange:
						return SpreadsheetGear.Color.FromKnownColor(SpreadsheetGear.Color.KnownColor.Orange);
					case System.Drawing.KnownColor.Purple:
						return SpreadsheetGear.Color.FromKnownColor(SpreadsheetGear.Color.KnownColor.Purple);
					case System.Drawing.KnownColor.Red:
						return SpreadsheetGear.Color.FromKnownColor(SpreadsheetGear.Color.KnownColor.Red);
					case System.Drawing.KnownColor.White:
						return SpreadsheetGear.Color.FromKnownColor(SpreadsheetGear.Color.KnownColor.White);
					case System.Drawing.KnownColor.Yellow:
						return SpreadsheetGear.Color.FromKnownColor(SpreadsheetGear.Color.KnownColor.Yellow);
					case System.Drawing.KnownColor.ActiveCaption:
						return SpreadsheetGear.Color.FromKnownColor(SpreadsheetGear.Color.KnownColor.ActiveCaption);
					case System.Drawing.KnownColor.ActiveCaptionText:
						return SpreadsheetGear.Color.FromKnownColor(SpreadsheetGear.Color.KnownColor.ActiveCaptionText);
					case System.Drawing.KnownColor.ButtonFace:
						return SpreadsheetGear.Color.FromKnownColor(SpreadsheetGear.Color.KnownColor.ButtonFace);
					case System.Drawing.KnownColor.ButtonHighlight:
						return SpreadsheetGear.Color.FromKnownColor(SpreadsheetGear.Color.KnownColor.ButtonHighlight);
					case System.Drawing.KnownColor.ButtonShadow:
						return SpreadsheetGear.Color.FromKnownColor(SpreadsheetGear.Color.KnownColor.ButtonShadow);
					case System.Drawing.KnownColor.Control:
						return SpreadsheetGear.Color.FromKnownColor(SpreadsheetGear.Color.KnownColor.Control);
					case System.Drawing.KnownColor.ControlDark:
						return SpreadsheetGear.Color.FromKnownColor(SpreadsheetGear.Color.KnownColor.ControlDark);
					case System.Drawing.KnownColor.ControlLight:
						return SpreadsheetGear.Color.FromKnownColor(SpreadsheetGear.Color.KnownColor.ControlLight);
					case System.Drawing.KnownColor.ControlLightLight:
						return SpreadsheetGear.Color.FromKnownColor(SpreadsheetGear.Color.KnownColor.ControlLightLight);
					case System.Drawing.KnownColor.ControlText:
						return SpreadsheetGear.Color.FromKnownColor(SpreadsheetGear.Color.KnownColor.ControlText);
					case System.Drawing.KnownColor.GrayText:
						return SpreadsheetGear.Color.FromKnownColor(SpreadsheetGear.Color.KnownColor.GrayText);
					case System.Drawing.KnownColor.Highlight:
						return SpreadsheetGear.Color.FromKnownColor(SpreadsheetGear.Color.KnownColor.Highlight);
					case System.Drawing.KnownColor.HighlightText:
						return SpreadsheetGear.Color.FromKnownColor(SpreadsheetGear.Color.KnownColor.HighlightText);
					case System.Drawing.KnownColor.InactiveCaption:
						return SpreadsheetGear.Color.FromKnownColor(SpreadsheetGear.Color.KnownColor.InactiveCaption);
					case System.Drawing.KnownColor.InactiveCaptionText:
						return SpreadsheetGear.Color.FromKnownColor(SpreadsheetGear.Color.KnownColor.InactiveCaptionText);
					case System.Drawing.KnownColor.Info:
						return SpreadsheetGear.Color.FromKnownColor(SpreadsheetGear.Color.KnownColor.Info);
					case System.Drawing.KnownColor.InfoText:
						return SpreadsheetGear.Color.FromKnownColor(SpreadsheetGear.Color.KnownColor.InfoText);
					case System.Drawing.KnownColor.Menu:
						return SpreadsheetGear.Color.FromKnownColor(SpreadsheetGear.Color.KnownColor.Menu);
					case System.Drawing.KnownColor.MenuText:
						return SpreadsheetGear.Color.FromKnownColor(SpreadsheetGear.Color.KnownColor.MenuText);
					case System.Drawing.KnownColor.ScrollBar:
						return SpreadsheetGear.Color.FromKnownColor(SpreadsheetGear.Color.KnownColor.ScrollBar);
					case System.Drawing.KnownColor.Window:
						return SpreadsheetGear.Color.FromKnownColor(SpreadsheetGear.Color.KnownColor.Window);
					case System.Drawing.KnownColor.WindowFrame:
						return SpreadsheetGear.Color.FromKnownColor(SpreadsheetGear.Color.KnownColor.WindowFrame);
					case System.Drawing.KnownColor.WindowText:
						return SpreadsheetGear.Color.FromKnownColor(SpreadsheetGear.Color.KnownColor.WindowText);
				}
			}
			// This line is reached both by colors without a name and by known names that the
			// switch does not list.
			return SpreadsheetGear.Color.FromArgb(color.ToArgb());
		}

		/// <summary>
		/// The hash comes only from the wrapped color, which matches every equality path comparing
		/// only that value, so values that compare equal hash alike.
		/// </summary>
		public override int GetHashCode()
		{
			return _color.GetHashCode();
		}

		/// <summary>
		/// Gives the wrapped color's packed ARGB value, the same value the private int constructor
		/// accepts.
		/// </summary>
		public int ToArgb()
		{
			return _color.ToArgb();
		}

		public override string ToString()
		{
			return _color.ToString();
		}
		
		#endregion
		#region Public Operators

		/// <summary>
		/// Each equality operator has a matching inequality operator, which C# requires. The pairs
		/// cover this struct against itself, against SpreadsheetGear.Color and against
		/// System.Drawing.Color, in both argument orders for the two mixed types.
		/// </summary>
		public static bool operator ==(Color a, Color b)
		{
			return a._color == b._color;
		}

		public static bool operator ==(Color a, SpreadsheetGear.Color b)
		{
			return a._color == b;
		}

		/// <summary>
		/// The System.Drawing side is converted before comparing, so a == b and b == a give the
		/// same result for these mixed operators.
		/// </summary>
		public static bool operator ==(Color a, System.Drawing.Color b)
		{
			return a._color == GetSpreadsheetGearColor(b);
		}

		public static bool operator !=(Color a, System.Drawing.Color b)
		{
			return a._color != GetSpreadsheetGearColor(b);
		}

		public static bool operator ==(System.Drawing.Color a, Color b)
		{
			return b._color == GetSpreadsheetGearColor(a);
		}

		public static bool operator !=(System.Drawing.Color a, Color b)
		{
			return b._color != GetSpreadsheetGearColor(a);
		}

		public static bool operator ==(SpreadsheetGear.Color a, Color b)
		{
			return a == b._color;
		}

		public static bool operator !=(Color a, Color b)
		{
			return a._color != b._color;
		}

		public static bool operator !=(Color a, SpreadsheetGear.Color b)
		{
			return a._color != b;
		}

		public static bool operator !=(SpreadsheetGear.Color a, Color b)
		{
			return a != b._color;
		}

		/// <summary>
		/// Gives back the wrapped value unchanged, so no information is lost going to
		/// SpreadsheetGear.
		/// </summary>
		public static implicit operator SpreadsheetGear.Color(Color color)
		{
			return color._color;
		}

		/// <summary>
		/// Goes through GetDrawingColor, so an empty wrapped color becomes
		/// System.Drawing.Color.Empty and a known name becomes the matching System.Drawing named
		/// color.
		/// </summary>
		public static implicit operator System.Drawing.Color(Color color)
		{
			return GetDrawingColor(color._color);
		}

		public static implicit operator Color(SpreadsheetGear.Color color)
		{
			return new Color(color);
		}

		/// <summary>
		/// A round trip from System.Drawing through this struct and back keeps empty colors, listed
		/// names and ARGB values. An unlisted known name such as AliceBlue comes back as an unnamed
		/// color with the same ARGB value.
		/// </summary>
		public static implicit operator Color(System.Drawing.Color color)
		{
			return new Color(GetSpreadsheetGearColor(color));
		}
		
		#endregion

		/// <summary>
		/// Maps each SpreadsheetGear known-color name to the System.Drawing color of the same name.
		/// It is called by the public GetDrawingColor once a color is known to be non-empty and
		/// named.
		/// </summary>
		internal static System.Drawing.Color GetDrawingColor(SpreadsheetGear.Color.KnownColor knownColor)
		{
			switch (knownColor)
			{
				case SpreadsheetGear.Color.KnownColor.Transparent:
					return System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Transparent);
				case SpreadsheetGear.Color.KnownColor.Black:
					return System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Black);
				case SpreadsheetGear.Color.KnownColor.Blue:
					return System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Blue);
				case SpreadsheetGear.Color.KnownColor.Brown:
					return System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Brown);
				case SpreadsheetGear.Color.KnownColor.Cyan:
					return System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Cyan);
				case SpreadsheetGear.Color.KnownColor.DarkGray:
					return System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.DarkGray);
				case SpreadsheetGear.Color.KnownColor.Gray:
					return System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Gray);
				case SpreadsheetGear.Color.KnownColor.Green:
					return System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Green);
				case SpreadsheetGear.Color.KnownColor.LightGray:
					return System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.LightGray);
				case SpreadsheetGear.Color.KnownColor.Lime:
					return System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Lime);
				case SpreadsheetGear.Color.KnownColor.Magenta:
					return System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Magenta);
				case SpreadsheetGear.Color.KnownColor.Orange:
					return System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Orange);
				case SpreadsheetGear.Color.KnownColor.Purple:
					return System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Purple);
				case SpreadsheetGear.Color.KnownColor.Red:
					return System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Red);
				case SpreadsheetGear.Color.KnownColor.White:
					return System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.White);
				case SpreadsheetGear.Color.KnownColor.Yellow:
					return System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Yellow);
				case SpreadsheetGear.Color.KnownColor.ActiveCaption:
					return System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.ActiveCaption);
				case SpreadsheetGear.Color.KnownColor.ActiveCaptionText:
					return System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.ActiveCaptionText);
				case SpreadsheetGear.Color.KnownColor.ButtonFace:
					return System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.ButtonFace);
				case SpreadsheetGear.Color.KnownColor.ButtonHighlight:
					return System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.ButtonHighlight);
				case SpreadsheetGear.Color.KnownColor.ButtonShadow:
					return System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.ButtonShadow);
				case SpreadsheetGear.Color.KnownColor.Control:
					return System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Control);
				case SpreadsheetGear.Color.KnownColor.ControlDark:
					return System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.ControlDark);
				case SpreadsheetGear.Color.KnownColor.ControlLight:
					return System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.ControlLight);
				case SpreadsheetGear.Color.KnownColor.ControlLightLight:
					return System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.ControlLightLight);
				case SpreadsheetGear.Color.KnownColor.ControlText:
					return System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.ControlText);
				case SpreadsheetGear.Color.KnownColor.GrayText:
					return System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.GrayText);
				case SpreadsheetGear.Color.KnownColor.Highlight:
					return System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Highlight);
				case SpreadsheetGear.Color.KnownColor.HighlightText:
					return System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.HighlightText);
				case SpreadsheetGear.Color.KnownColor.InactiveCaption:
					return System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.InactiveCaption);
				case SpreadsheetGear.Color.KnownColor.InactiveCaptionText:
					return System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.InactiveCaptionText);
				case SpreadsheetGear.Color.KnownColor.Info:
					return System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Info);
				case SpreadsheetGear.Color.KnownColor.InfoText:
					return System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.InfoText);
				case SpreadsheetGear.Color.KnownColor.Menu:
					return System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Menu);
				case SpreadsheetGear.Color.KnownColor.MenuText:
					return System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.MenuText);
				case SpreadsheetGear.Color.KnownColor.ScrollBar:
					return System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.ScrollBar);
				case SpreadsheetGear.Color.KnownColor.Window:
					return System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Window);
				case SpreadsheetGear.Color.KnownColor.WindowFrame:
					return System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.WindowFrame);
				case SpreadsheetGear.Color.KnownColor.WindowText:
					return System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.WindowText);
			}
			// Any name without a case, including a value cast from an int that has no case, yields
			// Transparent instead of throwing.
			return System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Transparent);
		}
		#region Private Members

		/// <summary>
		/// The only state of the struct. Every property, comparison, hash and conversion reads this
		/// field, and it is set only by the two private constructors.
		/// </summary>
		private SpreadsheetGear.Color _color;
		
		#endregion
	}
}
