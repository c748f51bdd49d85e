using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// A paint request for one layer: where to draw and what with.
/// </summary>
internal class PaintArgs
{
	private Graphics graphics;
	private Rectangle bounds;

	internal PaintArgs(Graphics graphics, Rectangle bounds)
	{
		this.graphics = graphics;
		this.bounds = bounds;
	}

	internal Graphics Graphics { get { return graphics; } }

	internal Rectangle Bounds { get { return bounds; } }
}

/// <summary>
/// The window a platform layer paints for; the Windows Forms view is one.
/// </summary>
internal interface ControlOwner
{
}

/// <summary>
/// The palette a platform's format layers draw from (ItemOwner.GetPalette).
/// </summary>
internal interface FormatOwner
{
}

/// <summary>
/// A layer the platform factory makes for a window.
/// </summary>
internal abstract class ItemNode
{
	private ControlOwner owner;
	private ControlKind kind;

	internal ItemNode(ControlOwner owner, ControlKind kind)
	{
		this.owner = owner;
		this.kind = kind;
	}

	/// <summary>
	/// The window the layer paints for.
	/// </summary>
	internal ControlOwner ᜧ() { return owner; }

	internal ControlKind GetKind() { return kind; }
}

/// <summary>
/// A layer drawn over the grid of a window.
/// </summary>
internal abstract class ControlRendererBase : ItemNode
{
	internal ControlRendererBase(ControlOwner owner, ControlKind kind)
		: base(owner, kind)
	{
	}

	/// <summary>
	/// Paints the layer: first is the area to repaint, second the layer's own area.
	/// </summary>
	protected abstract void Render(PaintArgs first, PaintArgs second);

	internal void Paint(PaintArgs first, PaintArgs second)
	{
		Render(first, second);
	}
}

/// <summary>
/// A layer drawn as a panel of a window, such as a filter button.
/// </summary>
internal abstract class PanelRendererBase : ItemNode
{
	internal PanelRendererBase(ControlOwner owner, ControlKind kind)
		: base(owner, kind)
	{
	}

	protected abstract void Render(PaintArgs first, PaintArgs second);

	internal void Paint(PaintArgs first, PaintArgs second)
	{
		Render(first, second);
	}
}

/// <summary>
/// The layer that hosts the window's child controls.
/// </summary>
internal abstract class ControlHostBase : ItemNode
{
	internal ControlHostBase(ControlOwner owner, ControlKind kind)
		: base(owner, kind)
	{
	}
}

/// <summary>
/// The layer drawn behind the whole window (ControlPainter).
/// </summary>
internal abstract class ControlBase : ItemNode
{
	internal ControlBase(ControlOwner owner, ControlKind kind)
		: base(owner, kind)
	{
	}
}

/// <summary>
/// The layer drawn over a corner overlay's link (ItemPainter).
/// </summary>
internal abstract class ItemRendererBase : ItemNode
{
	internal ItemRendererBase(ControlOwner owner, ControlKind kind)
		: base(owner, kind)
	{
	}
}

/// <summary>
/// Painting shared by the overlay layers.
/// </summary>
internal static class EventHelpers
{
	/// <summary>
	/// Draws the control's button face over the layer's area, clipped to the area to repaint.
	/// </summary>
	internal static void ᜀ(Control control, PaintArgs first, PaintArgs second)
	{
		Graphics graphics = second.Graphics;
		Region clip = graphics.Clip;
		try
		{
			graphics.SetClip(first.Bounds);
			graphics.FillRectangle(SystemBrushes.Control, second.Bounds);
			SpreadsheetUiHelpers.DrawThemedBorder(graphics, second.Bounds, control.Capture);
		}
		finally
		{
			graphics.Clip = clip;
		}
	}
}

/// <summary>
/// What a platform factory is made for: the window its layers paint and the parts it draws from.
/// </summary>
internal interface ItemOwner
{
	ControlOwner PictureSheetWindow();
	FormatOwner GetPalette();
	object GetContextMenu();
	object GetPictureElements();
}

/// <summary>
/// A palette, shape, or item factory of a platform.
/// </summary>
internal abstract class ItemView
{
}

/// <summary>
/// The palette factory of a platform (FormatPainter): the palette it draws from and its platform.
/// </summary>
internal abstract class FormatBase : ItemView
{
	private FormatOwner owner;
	private ControlKind kind;

	internal FormatBase(FormatOwner owner, ControlKind kind)
	{
		this.owner = owner;
		this.kind = kind;
	}
}

internal abstract class ItemGroupFactoryBase
{
}

internal abstract class ItemListFactoryBase
{
}

/// <summary>
/// The factory of one platform's parts: the layers of a window, the palette and the shape, item
/// group and item list factories.
/// </summary>
internal abstract class ControlKind
{
	private ItemOwner owner;

	internal ControlKind(ItemOwner owner)
	{
		this.owner = owner;
	}

	internal ControlOwner PictureSheetWindow() { return owner.PictureSheetWindow(); }

	internal FormatOwner GetPalette() { return owner.GetPalette(); }

	internal object GetContextMenu() { return owner.GetContextMenu(); }

	internal object GetPictureElements() { return owner.GetPictureElements(); }

	internal abstract ItemView CreatePaletteFactory();
	internal abstract ItemNode CreatePane(PaneKind kind);
	internal abstract ShapeFactoryBase CreateShapeFactory();
	internal abstract ItemGroupFactoryBase CreateItemGroupFactory();
	internal abstract ItemListFactoryBase CreateItemListFactory();
}

/// <summary>
/// Makes the positioners that keep a shape's control over the shape.
/// </summary>
internal abstract class ShapeFactoryBase
{
	private ControlKind owner;

	internal ShapeFactoryBase(ControlKind owner)
	{
		this.owner = owner;
	}

	internal ControlKind GetOwner() { return owner; }
}

/// <summary>
/// The sheet a view layer is made for (LayerFactory hands it to GridLayer).
/// </summary>
internal interface SheetContext
{
}

/// <summary>
/// A layer of a sheet's view; a layer can be selected unless it says otherwise (BlankLayer).
/// </summary>
internal abstract class ViewLayerBase
{
	private SheetContext context;

	internal ViewLayerBase(SheetContext context)
	{
		this.context = context;
	}

	internal virtual bool CanSelect()
	{
		return true;
	}
}
