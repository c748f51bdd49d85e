/*
 * A margin-kind UI element keeps its four edge values in one line segment and passes its Left,
 * Top, Right and Bottom properties through to that segment. Reset empties the segment after
 * resetting the base state. CopyFrom takes the base state and then the four edges of another
 * margin. The nested list creates margin elements, sets their edges and draws each one as an
 * outline with the given line format.
 */
using SpreadsheetGear;
using System.Windows.Forms;

internal class MarginElement : UIElement
{
    private LineSegment segment;

    internal LineSegment Inner
    {
        get
        {
            return this.segment;
        }
    }

    internal override ElementKind GetKind()
    {
        return ElementKind.Margin;
    }

    internal int Left
    {
        get
        {
            return this.segment.Left;
        }
        set
        {
            this.segment.Left = value;
        }
    }

    internal int Top
    {
        get
        {
            return this.segment.Top;
        }
        set
        {
            this.segment.Top = value;
        }
    }

    internal int Right
    {
        get
        {
            return this.segment.Right;
        }
        set
        {
            this.segment.Right = value;
        }
    }

    internal int Bottom
    {
        get
        {
            return this.segment.Bottom;
        }
        set
        {
            this.segment.Bottom = value;
        }
    }

    internal override void CopyFrom(UIElement element)
    {
        base.CopyFrom(element);
        MarginElement other = element as MarginElement;
        // The edges are passed in SetMargins' left, right, top, bottom order, which differs from
        // the order the properties are declared in.
        this.SetMargins(other.Left, other.Right, other.Top, other.Bottom);
    }

    internal override void Reset()
    {
        base.Reset();
        this.segment = LineSegment.Empty;
    }

    internal void SetMargins(int left, int right, int top, int bottom)
    {
        // All four edges are written to the segment in one call.
        this.segment.Set(left, right, top, bottom);
    }

    internal void SetSize(int width, int height)
    {
        this.segment.Set(width, height);
    }

    internal class MarginList : UIElement.UIList<MarginElement>
    {
        internal override UIElement CreateUIElement()
        {
            return new MarginElement();
        }

        internal void AddMargin(ShapeRenderer renderer, LineFormat format, int left, int right, int top, int bottom)
        {
            // Each call appends a new element, so repeated calls give separate margins rather than
            // updating one.
            MarginElement margin = this.Add();
            margin.SetMargins(left, right, top, bottom);
            // Margins are stored before the element is drawn, so drawing sees the requested
            // values.
            renderer.DrawOutline(margin, null, format);
        }

        internal void AddMarginPair(ShapeRenderer renderer, LineFormat format, IntPoint first, IntPoint second)
        {
            // The first point's X and Y become the left and right values, and the second point's X
            // and Y become top and bottom, following AddMargin's parameter order.
            this.AddMargin(renderer, format, first.X(), first.Y(), second.X(), second.Y());
        }
    }
}
