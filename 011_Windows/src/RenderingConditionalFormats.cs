using System;
using System.Windows.Media;

/// <summary>
/// Each Create call builds a new instance from the matching host supplied by the base class.
/// </summary>
internal class ServiceFactory : ServiceFactoryBase
{
	#region Constructors

	internal ServiceFactory(IContextProvider provider) : base(provider)
	{
	}

	#endregion

	#region Methods

	internal override IOverlay CreateView()
	{
		return new ViewImplementation(base.GetViewHost());
	}

	internal override CommandBase CreateCommand()
	{
		return new SimpleEditorBridge(base.GetEditorHost());
	}

	internal override AutomationPeerBase CreateAutomationPeer()
	{
		return new CaretEditorBridge(base.GetCaretHost());
	}

	#endregion
}

internal class SheetTabPeer : SheetPeerBase
{
	#region Constructors

	internal SheetTabPeer(IHostView view)
		: base(view)
	{
	}

	#endregion

	#region Methods

	internal override bool SupportsSelection
	{
		get
		{
			return true;
		}
	}

	internal override AutomationPeerBase CreateAutomationPeer()
	{
		return new HorizontalScrollHandler(base.GetHost());
	}

	/// <summary>
	/// This is true only when the point lies inside the element and its FormattingProvider is a
	/// SheetTab. The element must implement both IHitTestTarget and IDocumentController, or the
	/// cast throws.
	/// </summary>
	internal override bool IsSheetTabAt(SheetPeerBase.Element element, ArrowBuilder builder, int x, int y)
	{
		return ((IHitTestTarget)element).Contains(x, y) && ((IDocumentController)element).FormattingProvider is SpreadsheetGear.Windows.Controls.SheetTab;
	}

	#endregion
}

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
