using System;
using System.Windows.Media;

// The brush wrapper and the fill format factory, moved out of RenderingConditionalFormats.cs so that
// the brushes build without its service factory and sheet tab peer (left out: see the project file).
internal abstract class BrushWrapper : ChartItem
{
	#region Methods

	internal override void ResetState()
	{
	}

	/// <summary>
	/// Comparison goes through SpreadsheetWpfConverter.BrushesEqual rather than by reference.
	/// </summary>
	internal virtual bool MatchesBrush(Brush brush)
	{
		return SpreadsheetWpfConverter.BrushesEqual(brush, this.Brush);
	}

	/// <summary>
	/// The renderer is done with the brush, but the drawn elements keep using it, so it is frozen
	/// rather than released. A frozen brush can no longer be modified. Freeze throws if the brush
	/// cannot be frozen.
	/// </summary>
	internal override void Dispose()
	{
		this.Brush.Freeze();
	}

	#endregion

	#region Properties

	internal abstract Brush Brush
	{
		get;
	}

	#endregion
}

internal class FillFormatFactory
{
	internal class FillFormatAdapter : RadialGradientFill.RadialGradientFillBuilder
	{
		#region Constructors

		internal FillFormatAdapter(SpreadsheetGear.Shapes.IFillFormat x, bool horiz, ShapeFormatting.ShapeFormat fc) : base(x, horiz, fc)
		{
		}

		#endregion
	}
}
