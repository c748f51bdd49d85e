/*
 * Keeps an ordered list of integer points per element, copying it in CopyFrom and emptying it in
 * Reset alongside the base state.
 */
using System.Collections.Generic;

internal class PolylineElement : UIElement
{
	internal class PolylineUIList : UIElement.UIList<PolylineElement>
	{
		internal override UIElement CreateUIElement()
		{
			return new PolylineElement();
		}
	}

	/// <summary>
	/// Returns the field itself, so callers' edits change this element's points.
	/// </summary>
	internal List<IntPoint> GetPoints() { return this.points; }

	internal override ElementKind GetKind()
	{
		return ElementKind.Multi;
	}

	internal void AddPoint(int x, int y)
	{
		this.points.Add(new IntPoint(x, y));
	}

	internal override void CopyFrom(UIElement uios)
	{
		base.CopyFrom(uios);
		PolylineElement other = uios as PolylineElement;
		// Skipping self-copy stops Clear from emptying the list before AddRange reads it.
		if (other != null && other != this)
		{
			this.points.Clear();
			this.points.AddRange(other.points);
		}
	}

	internal override void Reset()
	{
		base.Reset();
		this.points.Clear();
	}

	private List<IntPoint> points = new List<IntPoint>();
}
