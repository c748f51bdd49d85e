/*
 * A UI element that stores pairs of integers as GridPoint entries. Reset empties the list so that
 * a reused instance starts with none, and the nested factory lets a UIList create new instances.
 */
using System.Collections.Generic;


internal class IndexPairList : UIElement
{
	internal List<GridPoint> Items()
	{
		// Returns the live list, so callers who change it change this element's contents.
		return this.items;
	}

	internal override ElementKind2 Kind()
	{
		return ElementKind2.ᜉ;
	}

	internal void Add(int A_0, int A_1)
	{
		this.items.Add(new GridPoint(A_0, A_1));
	}

    internal override void Attach(UIElement A_0)
    {
        base.Attach(A_0);
    }

    internal override void Reset()
    {
        base.Reset();

        this.items.Clear();
    }

	private List<GridPoint> items = new List<GridPoint>();

	internal class ListFactory : UIElement.UIList<IndexPairList>
    {
        internal override UIElement CreateUIElement()
        {
            return new IndexPairList();
        }
    }
}
