/*
 * Chooses where a font dialog's changes go and carries those changes. Each FormatTarget subclass
 * reads the current panel state through the PanelContext given at construction. It answers whether
 * a font can be read (HasFormat) and applied (CanApply), which font to show (GetFont), and which
 * command to build (CreateCommand). CreateCommand returns a command together with the FontFormat
 * that command reads, so the caller fills that FontFormat through its setters before running the
 * command. FontFormat records which properties were set with bit flags, and ApplyTo writes only
 * those to a font, leaving the rest unchanged.
 */
using System;
using SpreadsheetGear;
using SpreadsheetGear.Charts;
using SpreadsheetGear.Commands;
using SpreadsheetGear.Shapes;

internal abstract class FormatOperations
{
	/// <summary>
	/// Base for the nested targets below. Every lookup goes through the stored context on each
	/// call, so results follow the selection at the moment of the call rather than at construction.
	/// </summary>
	internal abstract class FormatTarget
	{
		
		internal FormatTarget(PanelContext context)
		{
			_winformController = context;
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal Validator Validator()
		{
			return this.CommandManager().ActiveValidator;
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal IColors Colors()
		{
			return this.Validator().GetColors();
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal CommandManager CommandManager()
		{
			return this.Context().GetCommandManager();
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal EditManager Document()
		{
			return this.Context().GetEditManager();
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal virtual bool SupportsFormatting()
		{
			return true;
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal virtual bool SupportsStyle()
		{
			return true;
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal bool HasSelection()
		{
			return this.Context().IsEditing;
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal PanelContext Context()
		{
			return _winformController;
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal virtual UnderlineStyle[] UnderlineStyles()
		{
			return WorkbookHelpers.BasicUnderlineStyles;
		}
		/// <summary>
		/// Builds the command that will apply the format and hands out the FontFormat object that
		/// command reads. The caller fills that object before running the command.
		/// </summary>
		internal abstract void CreateCommand(out Command command, out FormatOperations.FontFormat fontFormat);
		private PanelContext _winformController;
		[System.Runtime.CompilerServices.SpecialName]
		internal abstract bool HasFormat();
		[System.Runtime.CompilerServices.SpecialName]
		internal abstract bool CanApply();
		[System.Runtime.CompilerServices.SpecialName]
		internal abstract IFont GetFont();
		/// <summary>
		/// Formats the font of one chart element; the provider maps the active chart to that
		/// element's font.
		/// </summary>
		internal class ChartFormatTarget : FormatTarget
		{
			private ChartFormatProvider formatProvider;
			internal ChartFormatTarget(PanelContext context, ChartFormatProvider provider)
				: base(context)

			{
				formatProvider = provider;
			}
			/// <summary>
			/// Builds the provider from an element id and then runs the main constructor.
			/// </summary>
			internal ChartFormatTarget(PanelContext context, ChartElementId element)
				: this(context, ChartFormatProvider.Create(element))

			{
			}
			[System.Runtime.CompilerServices.SpecialName]
			internal override bool HasFormat()
			{
				return this.HasFont();
			}
			[System.Runtime.CompilerServices.SpecialName]
			internal override bool CanApply()
			{
				return this.Validator().CanFormatCharts && this.HasFormat();
			}
			[System.Runtime.CompilerServices.SpecialName]
			internal override IFont GetFont()
			{
				if (!this.IsChartSelected())
				{
					return null;
				}
				return formatProvider.GetFont(this.Chart());
			}
			[System.Runtime.CompilerServices.SpecialName]
			private IChart Chart()
			{
				return this.Validator().GetChart();
			}
			[System.Runtime.CompilerServices.SpecialName]
			private bool IsChartSelected()
			{
				return this.Validator().HasChart;
			}
			[System.Runtime.CompilerServices.SpecialName]
			private bool HasFont()
			{
				return this.GetFont() != null;
			}
			internal override void CreateCommand(out Command command, out FormatOperations.FontFormat fontFormat)
			{
				var ured = new ChartCommand.FontFormatCommand(this.Chart(), this.GetFont());
				
				command = ured;
				fontFormat = ured.Options;
			}
		}

		/// <summary>
		/// Edits the font of a conditional format rule rather than of cells, so formatting and
		/// style support are both switched off.
		/// </summary>
		internal class FormatConditionTarget : FormatTarget
		{
			private IFormatCondition formatCondition;
			internal FormatConditionTarget(PanelContext context, IFormatCondition condition)
				: base(context)
			{
				formatCondition = condition;
			}
			[System.Runtime.CompilerServices.SpecialName]
			internal override bool HasFormat()
			{
				// Only checks that a condition was given; the selection plays no part.
				return formatCondition != null;
			}
			[System.Runtime.CompilerServices.SpecialName]
			internal override bool CanApply()
			{
				return this.Validator().CanFormatCells;
			}
			[System.Runtime.CompilerServices.SpecialName]
			private IRange Range()
			{
				return this.Validator().GetSelectedArea();
			}
			[System.Runtime.CompilerServices.SpecialName]
			internal override IFont GetFont()
			{
				// Needs a non-null condition, which is what HasFormat reports.
				return formatCondition.Font;
			}
			[System.Runtime.CompilerServices.SpecialName]
			internal override bool SupportsFormatting()
			{
				return false;
			}
			[System.Runtime.CompilerServices.SpecialName]
			internal override bool SupportsStyle()
			{
				return false;
			}
			internal override void CreateCommand(out Command command, out FormatOperations.FontFormat fontFormat)
			{
				// The command receives the selected area along with the condition.
				var ured = new CellCommands.FormatConditionCommand(this.Range(), formatCondition);
				
				command = ured;
				fontFormat = ured.GetFontState();
			}
		}

		/// <summary>
		/// Targets the selected cells, or the text being edited while the context is editing.
		/// </summary>
		internal class CellFormatTarget : FormatTarget
		{
			internal CellFormatTarget(PanelContext context)
				: base(context)
			{
			}
			[System.Runtime.CompilerServices.SpecialName]
			internal override bool HasFormat()
			{
				if (!this.HasSelection())
				{
					return this.IsRangeSelected();
				}
				return CanEditSelection();
			}
			[System.Runtime.CompilerServices.SpecialName]
			internal override bool CanApply()
			{
				if (!this.HasSelection())
				{
					return this.CanEditRange();
				}
				return CanEditSelection();
			}
			[System.Runtime.CompilerServices.SpecialName]
			private bool CanEditRange()
			{
				return this.Validator().CanFormatCells;
			}
			[System.Runtime.CompilerServices.SpecialName]
			private bool CanEditSelection()
			{
				return this.Validator().CanUnprotectSheet;
			}
			[System.Runtime.CompilerServices.SpecialName]
			private bool IsRangeSelected()
			{
				return this.Validator().HasRange;
			}
			[System.Runtime.CompilerServices.SpecialName]
			private IRange Range()
			{
				return this.Validator().GetSelectedArea();
			}
			[System.Runtime.CompilerServices.SpecialName]
			internal override IFont GetFont()
			{
				if (!this.HasSelection())
				{
					return this.Range().Font;
				}
				return this.Document().ᜇ();
			}
			[System.Runtime.CompilerServices.SpecialName]
			internal override UnderlineStyle[] UnderlineStyles()
			{
				return WorkbookHelpers.AllUnderlineStyles;
			}
			internal override void CreateCommand(out Command command, out FormatOperations.FontFormat fontFormat)
			{
				ShapeCommands.ShapeFormatCommand ured;
				if (this.HasSelection())
				{
					ured = new ShapeCommands.ShapeFormatCommand(this.Document().Window.ActiveWorkbook, this.Document().ᜇ());
					
					command = ured;
					fontFormat = ured.Options;
				}
				else
				{
					var red = new CellCommands.CellFormatCommand(this.Range());
					
					command = red;
					fontFormat = red.GetFontState();
				}
			}
		}

		/// <summary>
		/// Targets the text of the selected shapes, or the text being edited while the context is
		/// editing.
		/// </summary>
		internal class ShapeFormatTarget : FormatTarget
		{
			internal ShapeFormatTarget(PanelContext context)
				: base(context)
			{
			}
			[System.Runtime.CompilerServices.SpecialName]
			internal override bool HasFormat()
			{
				if (!this.HasSelection())
				{
					return this.HasShapeText();
				}
				return this.CanEditSelection();
			}
			[System.Runtime.CompilerServices.SpecialName]
			internal override bool CanApply()
			{
				if (!this.HasSelection())
				{
					return CanEditShapes();
				}
				return this.CanEditSelection();
			}
			[System.Runtime.CompilerServices.SpecialName]
			private bool CanEditShapes()
			{
				return this.Validator().CanFormatShapes;
			}
			[System.Runtime.CompilerServices.SpecialName]
			private bool CanEditSelection()
			{
				return this.Validator().CanUnprotectCharts;
			}
			[System.Runtime.CompilerServices.SpecialName]
			private bool HasShapeText()
			{
				// Needs both a shape selection and the Flag11 bit in the shape flags. A shape
				// selection whose flags lack that bit reports no font.
				return this.Validator().HasShapeSelection && (this.Validator().GetShapeFlags() & ReadFlags2.Flag11) != 0;
			}
			[System.Runtime.CompilerServices.SpecialName]
			private IShapeRange ShapeRange()
			{
				return this.Validator().GetShapeRange();
			}
			[System.Runtime.CompilerServices.SpecialName]
			internal override IFont GetFont()
			{
				if (!this.HasSelection())
				{
					return this.ShapeRange().TextFrame.Characters.Font;
				}
				return this.Document().ᜇ();
			}
			internal override void CreateCommand(out Command command, out FormatOperations.FontFormat fontFormat)
			{
				ShapeCommands.ShapeFormatCommand ured;
				if (this.HasSelection())
				{
					ured = new ShapeCommands.ShapeFormatCommand(this.Document().Window.ActiveWorkbook, this.Document().ᜇ());
					
					command = ured;
					fontFormat = ured.Options;
					return;
				}
				var red = new ShapeTextCommands.ShapeFontCommand(this.ShapeRange());
				
				command = red;
				fontFormat = red.ᜀ();
			}
		}
	}
	
	/// <summary>
	/// Holds a partial font change. Each setter stores a value and marks its flag, and ApplyTo
	/// copies only the marked values. This lets a dialog change the size alone while leaving the
	/// name, bold and the rest untouched.
	/// </summary>
	internal class FontFormat
	{
		
		[System.Runtime.CompilerServices.SpecialName]
		internal string Title()
		{
			return "Format Font";
		}
		internal void ApplyTo(IFont font)
		{
			
			if (this.HasName())
			{
				font.Name = name;
			}
			if (this.HasSize())
			{
				font.Size = size;
			}
			if (this.HasBold())
			{
				font.Bold = bold;
			}
			if (this.HasItalic())
			{
				font.Italic = italic;
			}
			if (this.HasStrikethrough())
			{
				font.Strikethrough = strikethrough;
			}
			if (this.HasSuperscript())
			{
				font.Superscript = superscript;
			}
			if (this.HasSubscript())
			{
				font.Subscript = subscript;
			}
			if (HasColor())
			{
				((IFontWithColor)font).Color4(color);
			}
			if (this.HasUnderline())
			{
				font.Underline = underline;
			}
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal void SetFontName(string value)
		{
			name = value;
			flags |= FontFlags.Name;
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal void SetFontSize(double value)
		{
			size = value;
			flags |= FontFlags.Size;
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal void SetBold(bool value)
		{
			bold = value;
			flags |= FontFlags.Bold;
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal void SetItalic(bool value)
		{
			italic = value;
			flags |= FontFlags.Italic;
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal void SetStrikethrough(bool value)
		{
			strikethrough = value;
			flags |= FontFlags.Strikethrough;
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal void SetSuperscript(bool value)
		{
			superscript = value;
			flags |= FontFlags.Superscript;
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal void SetSubscript(bool value)
		{
			subscript = value;
			flags |= FontFlags.Subscript;
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal void SetColor(ColorValue value)
		{
			color = value;
			flags |= FontFlags.Color;
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal void SetUnderline(UnderlineStyle value)
		{
			underline = value;
			flags |= FontFlags.Underline;
		}
		[System.Runtime.CompilerServices.SpecialName]
		private bool HasName()
		{
			return (flags & FontFlags.Name) != 0;
		}
		[System.Runtime.CompilerServices.SpecialName]
		private bool HasSize()
		{
			return (flags & FontFlags.Size) != 0;
		}
		[System.Runtime.CompilerServices.SpecialName]
		private bool HasBold()
		{
			return (flags & FontFlags.Bold) != 0;
		}
		[System.Runtime.CompilerServices.SpecialName]
		private bool HasItalic()
		{
			return (flags & FontFlags.Italic) != 0;
		}
		[System.Runtime.CompilerServices.SpecialName]
		private bool HasStrikethrough()
		{
			return (flags & FontFlags.Strikethrough) != 0;
		}
		[System.Runtime.CompilerServices.SpecialName]
		private bool HasSuperscript()
		{
			return (flags & FontFlags.Superscript) != 0;
		}
		[System.Runtime.CompilerServices.SpecialName]
		private bool HasSubscript()
		{
			return (flags & FontFlags.Subscript) != 0;
		}
		[System.Runtime.CompilerServices.SpecialName]
		private bool HasColor()
		{
			return (flags & FontFlags.Color) != 0;
		}
		[System.Runtime.CompilerServices.SpecialName]
		private bool HasUnderline()
		{
			return (flags & FontFlags.Underline) != 0;
		}
		private string name;
		private double size;
		private bool bold;
		private bool italic;
		private bool strikethrough;
		private bool superscript;
		private bool subscript;
		private ColorValue color;
		private UnderlineStyle underline;
		/// <summary>
		/// Starts at None, so a new FontFormat applies nothing until a setter runs.
		/// </summary>
		private FontFlags flags;
		internal FontFormat()
		{
			flags = FontFlags.None;
		}
		/// <summary>
		/// One distinct bit per property, so the flags combine with | and are tested with &amp;.
		/// </summary>
		private enum FontFlags
		{
			None, Name = 1, Size = 2, Bold = 4, Italic = 8, Strikethrough = 16, Superscript = 32, Subscript = 64, Color = 128, Underline = 256, All = 0xFFFF
		}
	}
}
