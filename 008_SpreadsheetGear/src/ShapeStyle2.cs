/*
 * Abstract base for a drawing back end. Subclasses supply the primitives, such as brushes, pens,
 * fills, strokes and polygon drawing, and the helpers here build on them; for example,
 * DrawCellBorders is made of four FillRectangle calls. The base keeps the shared state: the parent
 * container and its scale, the page width and height, step sizes derived from that width and
 * height, the monochrome and scaled-metrics flags, and a draw state that can be saved once.
 * SetContainer must run before SetMetrics, because SetMetrics reads the scaled-metrics flag that
 * SetContainer sets.
 */
using System;
using SpreadsheetGear;
using System.Collections.Generic;
using System.Linq;

internal abstract class ShapeStyle2 : IDisposable 
{
    private TextMetricsBase container;
	private int scale;
	private float width;
	private float height;

	/// <summary>
	/// Step sizes derived in SetMetrics. Each is at least 1.
	/// </summary>
	private int stepWidthLarge;
	private int stepHeightLarge;
    private int stepWidthMedium;
    private int stepHeightMedium;
	private int stepWidthSmall;
	private int stepHeightSmall;
	private bool useScaledMetrics;
	private bool isMonochrome;

	private DrawState currentState;
	/// <summary>
	/// A single saved slot used by EnterState and RestoreState.
	/// </summary>
	private DrawState savedState;

	internal abstract void Initialize(UIElement A_0);
	internal abstract void DrawElement(UIElement A_0, Canvas A_1, Pen A_2);
	internal abstract Layout CreateLayout(UIElement A_0);
	internal abstract int GetCount();
	internal abstract void Detach(UIElement A_0);
	internal abstract void Reset();
	internal abstract void SetOffset(int A_0, int A_1);
	internal abstract void Flush();
	internal abstract void Select(UIElement A_0);
	internal abstract void Unselect(UIElement A_0);
	internal abstract void Bind(object A_0);
    internal abstract void Measure(DrawingStyle A_0);
	internal abstract void Convert(float A_0, ref double A_1, ref double A_2);
    internal abstract double ComputeRatio(float A_0, double A_1, double A_2);
    internal abstract double GetExtent(DrawingStyle A_0);
    internal abstract Canvas ApplySolidFill(SpreadsheetGear.Shapes.IFillFormat A_0, FillSpec A_1);
    internal abstract Canvas ApplyGradientFill(SpreadsheetGear.Shapes.IFillFormat A_0, BorderSet A_1);
    internal abstract Canvas ApplyPolygonFill(SpreadsheetGear.Shapes.IFillFormat A_0, GridPoint[] A_1, bool A_2);
    internal abstract Canvas ApplyTextureFill(SpreadsheetGear.Shapes.IFillFormat A_0, BorderStyle A_1, bool A_2, bool A_3, bool A_4);
	internal abstract Canvas ApplyTwoColorFill(ShapeKind A_0, Color A_1, Color A_2);
    internal abstract Canvas ApplyBlendFill(ShapeKind A_0, Color A_1, Color A_2);
	internal abstract Canvas CreateSolidBrush(Color A_0);
	internal abstract Canvas CreateFlatBrush(Color A_0);
	internal abstract Gradient CreateGradient(double A_0, RectF A_1);
	internal abstract FillSpec CreateFillSpec();
	internal abstract Pen CreatePen(Color A_0);
	internal abstract Pen CreateWeightedPen(Color A_0, float A_1);
    internal abstract Pen CreateLinePen(SpreadsheetGear.Shapes.ILineFormat A_0);
	internal abstract Pen CreateStyledPen(SpreadsheetGear.Shapes.ILineFormat A_0, float A_1, DashStyle A_2, LineKind A_3);
	internal abstract bool HasOutline();
	internal abstract void DrawPolyline(Pen A_0, GridPoint[] A_1, int A_2, int A_3, float A_4);

	internal abstract void FillCell(Canvas A_0, BorderStyle A_1);
	internal abstract void FillBox(Canvas A_0, int A_1, int A_2, int A_3, int A_4);
	internal abstract void DrawCellBorder(Canvas A_0, Pen A_1, BorderStyle A_2);
	internal abstract void DrawFramedRect(Canvas A_0, Pen A_1, int A_2, int A_3, int A_4, int A_5);
	internal abstract void StrokeCell(Pen A_0, BorderStyle A_1);
	internal abstract void StrokeBox(Pen A_0, int A_1, int A_2, int A_3, int A_4);
	internal abstract void StrokeEllipse(Pen A_0, int A_1, int A_2, int A_3, int A_4);
	internal abstract void StrokeArrow(Pen A_0, ArrowSpec A_1);
	internal abstract void StrokePolyline(Pen A_0, GridPoint[] A_1);

	internal abstract void FillWithSpec(Canvas A_0, FillSpec A_1);
    internal abstract void FillOutlined(Canvas A_0, Pen A_1, FillSpec A_2);
    internal abstract void StrokeWithSpec(Pen A_0, FillSpec A_1);

    internal abstract void FillPolygon(Canvas A_0, GridPoint[] A_1);
    internal abstract void FillOutlinedPolygon(Canvas A_0, Pen A_1, GridPoint[] A_2);
    internal abstract void StrokeClosedPolygon(Pen A_0, GridPoint[] A_1);

    internal abstract void FillCellArea(Canvas A_0, BorderStyle A_1);
    internal abstract void FillRectangle(Canvas A_0, int A_1, int A_2, int A_3, int A_4);
    internal abstract void FillBordered(Canvas A_0, Pen A_1, BorderStyle A_2);
    internal abstract void FillBorderedRect(Canvas A_0, Pen A_1, int A_2, int A_3, int A_4, int A_5);
    internal abstract void StrokeCellArea(Pen A_0, BorderStyle A_1);
    internal abstract void StrokeRectangle(Pen A_0, int A_1, int A_2, int A_3, int A_4);

	internal abstract bool IsVisible(BorderStyle A_0);
	internal abstract void Show(BorderStyle A_0);
	internal abstract void ShowAll(List<BorderStyle> A_0);

	internal abstract void Invalidate();
	internal abstract void Update(BorderStyle A_0);

    internal abstract void SetSize(float A_0, float A_1, bool A_2);

    public virtual void Dispose()
	{
        // Drops only the container reference, after which HasParent returns false. Subclasses that
        // override this should call it.
        this.container = null;
	}

    internal TextMetricsBase ParentContainer()
	{
		return this.container;
	}

	internal float Width()
	{
		return this.width;
	}

	internal float Height()
	{
		return this.height;
	}

	internal bool HasParent()
	{
		return this.ParentContainer() != null;
	}

	internal bool IsMonochrome()
	{
		return this.isMonochrome;
	}

	internal bool UseScaledMetrics()
	{
		return this.useScaledMetrics;
	}

	internal int StepWidthLarge()
	{
		return this.stepWidthLarge;
	}

	internal int StepHeightLarge()
	{
		return this.stepHeightLarge;
	}

	internal int StepWidthMedium()
	{
		return this.stepWidthMedium;
	}

	internal int StepHeightMedium()
	{
		return this.stepHeightMedium;
	}

	internal int StepWidthSmall()
	{
		return this.stepWidthSmall;
	}

	internal int StepHeightSmall()
	{
		return this.stepHeightSmall;
	}

	internal int Scale()
	{
		return this.scale;
	}

	internal void SetScale(int A_0)
	{
		this.scale = A_0;
	}

	internal DrawState CurrentState()
    {
		return this.currentState;
    }

    /// <summary>
    /// Changes colors only when scaled metrics are on. Empty or transparent colors pass through
    /// unchanged. In monochrome mode, every other color becomes black when A_1 is true and white
    /// when it is false. Otherwise only the Window and WindowText system colors are mapped, to
    /// white and black; all other colors, and every color when scaled metrics are off, are returned
    /// as given.
    /// </summary>
    internal virtual Color AdjustColor(Color A_0, bool A_1)
	{
		if (this.UseScaledMetrics())
		{
			if (A_0.IsEmptyOrTransparent)
			{
				return A_0;
			}
			if (this.IsMonochrome())
			{
				if (!A_1)
				{
					return Colors.White;
				}
				return Colors.Black;
			}
			else if (A_0.IsSystemColor)
			{
				switch (A_0.KnownColorValue)
				{
                case Color.KnownColor.Window:
                    A_0 = Colors.White;
						break;
                case Color.KnownColor.WindowText:
                    A_0 = Colors.Black;
						break;
				}
			}
		}
		return A_0;
	}

	internal void DrawCellBorders(BorderStyle A_0, Canvas A_1, Canvas A_2)
	{
		A_0.ᜁ(1, 1);
		// Thickness of each of the four border bands.
		int num = 3;
		int num2 = A_0.ᜀ();
		int num3 = A_0.ᜁ();
		int num4 = A_0.ᜅ();
		int num5 = A_0.ᜇ();
		int num6 = A_0.ᜂ();
		int num7 = A_0.ᜃ();
		// The A_1 canvas paints the two vertical bands and the A_2 canvas paints the two
		// horizontal ones.
		this.FillRectangle(A_1, num2, num3, num, num7);
		// Starts three units before num4 + 1 so that the band ends at num4; with num4 = 100 it
		// covers 98 through 100.
		this.FillRectangle(A_1, num4 + 1 - num, num3, num, num7);
		this.FillRectangle(A_2, num2, num3, num6 + 1, num);
		// Starts at num5 + 1 - 3 so that the bottom band ends at num5, in the same way as the
		// right band.
		this.FillRectangle(A_2, num2, num5 + 1 - num, num6 + 1, num);
	}

	internal void OutlineCell(BorderStyle A_0, Pen A_1)
	{
		// A null pen means no outline, so nothing is stroked.
		if (A_1 != null)
		{
			this.StrokeCellArea(A_1, A_0);
		}
	}

	/// <summary>
	/// Each call creates a new brush. Kinds not listed return null, and callers must handle that
	/// case.
	/// </summary>
	internal virtual Canvas GetElementBrush(ElementKind A_0)
	{
		Canvas result;
		switch (A_0)
		{
		case ElementKind.ᜃ:
		case ElementKind.ᜋ:
		case ElementKind.ᜑ:
			result = this.CreateSolidBrush(SpreadsheetGear.SystemColors.Window);
			break;
		case ElementKind.ᜆ:
			result = this.CreateSolidBrush(HelperBase.ᜌ);
			break;
		default:
			result = null;
			break;
		}
		return result;
	}

	internal virtual Pen GetElementPen(BorderSide A_0)
	{
		Pen result;
		// Only these two sides get a pen, a new one for each call; every other side returns null.
		if (A_0 == BorderSide.ᜁ || A_0 == BorderSide.ᜉ)
		{
			result = this.CreatePen(SpreadsheetGear.SystemColors.WindowText);
		}
		else
		{
			result = null;
		}
		return result;
	}


internal virtual void SetContainer(TextMetricsBase A_0, bool A_1, bool A_2)
    {
		this.container = A_0;
		// Without a container the scale defaults to 100; otherwise it is taken from the
		// container's Decimals value.
		if (A_0 != null)
		{
			this.scale = A_0.Decimals();
		}
		else
		{
			this.scale = 100;
		}
		this.useScaledMetrics = A_1;
		this.isMonochrome = A_2;
	}

	internal void SetMetrics(float A_0, float A_1)
    {
		this.width = A_0;
		this.height = A_1;
		// When scaled metrics are off, every step is fixed at 1 whatever the size is.
		if (!this.UseScaledMetrics())
		{
			this.stepWidthLarge = (this.stepHeightLarge = 1);
			this.stepWidthMedium = (this.stepHeightMedium = 1);
			this.stepWidthSmall = (this.stepHeightSmall = 1);
		}
		else
		{
			// The factors are 1/72, 1/144 and 1/288 of the size, rounded and then raised to at
			// least 1. With width 720 the steps are 10, 5 and Math.Round(2.5), which is 2 because
			// of round-half-to-even. With width 50 all three become 1.
			this.stepWidthLarge = Math.Max((int)Math.Round((double)this.width * 0.013888888888888888), 1);
			this.stepWidthMedium = Math.Max((int)Math.Round((double)this.width * 0.006944444444444444), 1);
			this.stepWidthSmall = Math.Max((int)Math.Round((double)this.width * 0.003472222222222222), 1);
			this.stepHeightLarge = Math.Max((int)Math.Round((double)this.height * 0.013888888888888888), 1);
			this.stepHeightMedium = Math.Max((int)Math.Round((double)this.height * 0.006944444444444444), 1);
			this.stepHeightSmall = Math.Max((int)Math.Round((double)this.height * 0.003472222222222222), 1);
		}
	}

	/// <summary>
	/// Only one level can be saved. A second EnterState before RestoreState overwrites the saved
	/// state, so the earlier state is lost.
	/// </summary>
	internal void EnterState()
	{
		this.savedState = this.currentState;
        // Resets to Default and tells subclasses through OnStateChanged.
        this.OnStateChanged(this.currentState = DrawState.Default);
	}

	internal void RestoreState()
	{
		// Restores the state saved by the last EnterState and notifies subclasses with it.
		this.OnStateChanged(this.currentState = this.savedState);
	}

	/// <summary>
	/// Hook that does nothing here; subclasses override it to apply each state change.
	/// </summary>
	protected virtual void OnStateChanged(DrawState A_0)
    {
    }
}
