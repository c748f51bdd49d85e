/*
 * Keeps a list of LayoutCell items for a pane model, finds them by row and column, and walks the
 * list in two passes between paired ᜂ and ᜁ calls on the context's renderer. PaintItems applies
 * defaults to every item and marks each as shrink-to-fit. ReleaseItems passes to bqk only the
 * items that satisfy ᝧ and are still shrink-to-fit, then empties the list.
 */
using System.Collections.Generic;

internal class ElementCollection : UIElement.RendererBase.ElementHost
{
    private readonly List<LayoutCell> items;
    private PaneModel paneModel;

    internal ElementCollection(PaneModel model)
    {
        paneModel = model;
        items = new List<LayoutCell>();
    }

    internal int ItemCount()
    {
        return Items().Count;
    }

    internal List<LayoutCell> Items()
    {
        return items;
    }

    internal void AddItem(LayoutCell item)
    {
        Items().Add(item);
    }

    /// <summary>
    /// Compares only Row and Column, so when two items share a cell the first one added wins; with
    /// no match it returns null.
    /// </summary>
    internal LayoutCell FindItemByKey(LayoutCell key)
    {
        for (int i = 0; i < ItemCount(); ++i)
        {
            LayoutCell item = Items()[i];
            if (item.Row() == key.Row() && item.Column() == key.Column())
                return item;
        }
        return null;
    }

    internal void PaintItems(LayoutContext context)
    {
        ShapeRenderer renderer = context.ᜃ();
        ᜂ(
            renderer,
            true);
        for (int i = 0; i < ItemCount(); ++i)
        {
            LayoutCell item = Items()[i];
            item.ApplyDefaults(context);
            item.SetShrinkToFit(
                true);
        }
        ᜁ(
            renderer,
            true);
    }

    internal void ReleaseItems(LayoutContext context)
    {
        if (ItemCount() > 0)
        {
            ShapeRenderer renderer = context.ᜃ();
            ᜂ(
                renderer,
                false);
            for (int i = 0; i < ItemCount(); ++i)
            {
                LayoutCell item = Items()[i];
                if (item.ᝧ() && item.IsShrinkToFit())
                    item.bqk(
                        renderer,
                        LinePaintMode.ᜃ);
            }
            ᜁ(
                renderer,
                false);
        }
        // Runs even when the list was already empty, so every release leaves the collection empty.
        Items().Clear();
    }
}
