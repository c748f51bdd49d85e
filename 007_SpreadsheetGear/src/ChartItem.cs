/*
 * Defines what a chart item must supply: a color and hooks for disposal and resetting state. A
 * nested collection wraps a list of items and offers indexed access, the first item, capacity
 * control and a way to clear the list while resizing it.
 */
using SpreadsheetGear;
using System.Collections.Generic;

internal abstract class ChartItem
{
    internal abstract SpreadsheetGear.Color Color { get; }

    internal abstract void Dispose();

    internal abstract void ResetState();

    /// <summary>
    /// Items hands out the wrapped list itself, so callers that change it change this collection
    /// too.
    /// </summary>
    internal class ItemCollection
    {
        private global::System.Collections.Generic.List<ChartItem> items;

        internal ItemCollection()
        {
            this.items = new global::System.Collections.Generic.List<ChartItem>();
        }

        internal ChartItem this[int index]
        {
            get
            {
                return this.items[index];
            }
        }

        internal int Capacity
        {
            get
            {
                return this.items.Capacity;
            }
            set
            {
                this.items.Capacity = value;
            }
        }

        internal int Count
        {
            get
            {
                return this.items.Count;
            }
        }

        /// <summary>
        /// Reads index 0, so on an empty collection it throws ArgumentOutOfRangeException.
        /// </summary>
        internal ChartItem First
        {
            get
            {
                return this[0];
            }
        }

        internal global::System.Collections.Generic.List<ChartItem> Items
        {
            get
            {
                return this.items;
            }
        }

        internal void Add(ChartItem item)
        {
            this.items.Add(item);
        }

        /// <summary>
        /// Clearing first brings Count to zero, so any capacity of zero or more is accepted; List
        /// throws ArgumentOutOfRangeException when Capacity is set below Count.
        /// </summary>
        internal void ClearAndResize(int capacity)
        {
            this.items.Clear();
            this.Capacity = capacity;
        }
    }
}
