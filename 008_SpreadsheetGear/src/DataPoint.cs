/*
 * Holds one chart data point: a value, low/open/high/close fields, a spread, a weight and two
 * SortOrder kinds. It also has a nested list that creates, stores and sorts such points. The list
 * creates each point itself through AddNew or GetOrAdd, and callers then fill it through Set,
 * CopyFrom or the setters. The Is* properties classify a point by EffectiveKind, but sorting looks
 * only at the primary kind. So a secondary kind can change how a point is classified without
 * moving it in a sorted list.
 */
using System;
using System.Collections.Generic;

internal class DataPoint : IComparable
{
    internal class DataPointList
    {
        private readonly List<DataPoint> items;

        internal DataPointList()
        {
            items = new List<DataPoint>();
        }

        internal DataPoint this[int index]
        {
            get
            {
                return items[index];
            }
        }

        internal int Count
        {
            get
            {
                return items.Count;
            }
        }

        internal DataPoint AddNew()
        {
            DataPoint point = new DataPoint();
            items.Add(point);
            return point;
        }

        /// <summary>
        /// Returns the point at index, or appends a new one when index is past the end. The new
        /// point lands at position Count, not at index, so with 3 points GetOrAdd(5) returns a new
        /// item stored at position 3.
        /// </summary>
        internal DataPoint GetOrAdd(int index)
        {
            DataPoint point = TryGet(index);
            if (point == null)
            {
                point = AddNew();
            }

            return point;
        }

        internal DataPoint TryGet(int index)
        {
            // Only the upper bound is checked; a negative index reaches the List indexer, which
            // throws ArgumentOutOfRangeException.
            if (index >= Count)
            {
                return null;
            }

            return items[index];
        }

        internal void SetCapacity(int capacity)
        {
            // List<T>.Capacity throws ArgumentOutOfRangeException when set below the current
            // count.
            items.Capacity = capacity;
        }

        internal void Sort()
        {
            // Orders the points through DataPoint's IComparable implementation below.
            items.Sort();
        }
    }

    private double value;

    private double low;

    private double open;

    private double high;

    private double close;

    private double spread;

    private double weight;

    private SortOrder kind;

    private SortOrder secondaryKind;

    /// <summary>
    /// A new point starts with both kinds Descending, so IsBlank holds until Set or CopyFrom gives
    /// it another kind. Weight starts at 0, so HasWeight is true.
    /// </summary>
    internal DataPoint()
    {
        kind = SortOrder.Descending;
        secondaryKind = SortOrder.Descending;
    }

    internal bool IsBlank
    {
        get
        {
            return EffectiveKind == SortOrder.Descending;
        }
    }

    internal bool IsText
    {
        get
        {
            return EffectiveKind == SortOrder.Custom;
        }
    }

    internal bool IsError
    {
        get
        {
            return EffectiveKind == SortOrder.Random;
        }
    }

    internal bool IsNumber
    {
        get
        {
            return EffectiveKind == SortOrder.Ascending;
        }
    }

    internal bool HasWeight
    {
        get
        {
            // NaN marks a missing weight; the constructor and Reset leave weight at 0, which
            // counts as having one.
            return !double.IsNaN(weight);
        }
    }

    internal SortOrder EffectiveKind
    {
        get
        {
            // Returns whichever kind comes later in the SortOrder enum, so the secondary kind can
            // raise the classification above the primary kind but never lower it.
            if (kind <= secondaryKind)
            {
                return secondaryKind;
            }

            return kind;
        }
    }

    internal SortOrder Kind
    {
        get
        {
            return kind;
        }
    }

    internal SortOrder SecondaryKind
    {
        get
        {
            return secondaryKind;
        }
        set
        {
            secondaryKind = value;
        }
    }

    internal double Value
    {
        get
        {
            return value;
        }
        set
        {
            this.value = value;
        }
    }

    internal double Low
    {
        get
        {
            return low;
        }
    }

    internal double Open
    {
        get
        {
            return open;
        }
    }

    internal double High
    {
        get
        {
            return high;
        }
    }

    internal double Close
    {
        get
        {
            return close;
        }
        set
        {
            close = value;
        }
    }

    internal double Spread
    {
        get
        {
            return spread;
        }
    }

    internal double Weight
    {
        get
        {
            return weight;
        }
        set
        {
            weight = value;
        }
    }

    internal void CopyFrom(DataPoint other)
    {
        // Copies only value, low, open, high and the primary kind; close, spread, weight and
        // secondaryKind keep this point's own values.
        value = other.value;
        low = other.low;
        open = other.open;
        high = other.high;
        kind = other.kind;
    }

    internal void Set(
        double pointValue,
        double pointLow,
        double pointOpen,
        double pointHigh,
        double pointClose,
        double pointSpread,
        double pointWeight,
        SortOrder pointKind,
        SortOrder pointSecondaryKind)
    {
        value = pointValue;
        low = pointLow;
        open = pointOpen;
        high = pointHigh;
        close = pointClose;
        spread = pointSpread;
        weight = pointWeight;
        kind = pointKind;
        secondaryKind = pointSecondaryKind;
    }

    internal void Reset()
    {
        // Zeroes close, spread and weight and puts secondaryKind back to its constructor value,
        // keeping value, low, open, high and kind.
        close = (spread = (weight = 0.0));
        secondaryKind = SortOrder.Descending;
    }

    int IComparable.CompareTo(object obj)
    {
        // Compares by primary Kind first, not EffectiveKind. For Ascending points only, it then
        // compares Low and then High, and for every kind it finally compares Value. Example: two
        // Ascending points with equal Low and with High 3 versus 5 compare as -1 without looking
        // at Value.
        DataPoint other = obj as DataPoint;
        SortOrder otherKind = other.Kind;
        if (Kind < otherKind)
        {
            return -1;
        }

        if (Kind > otherKind)
        {
            return 1;
        }

        if (Kind == SortOrder.Ascending)
        {
            double otherLow = other.Low;
            if (Low < otherLow)
            {
                return -1;
            }

            if (Low > otherLow)
            {
                return 1;
            }

            double otherHigh = other.High;
            if (High < otherHigh)
            {
                return -1;
            }

            if (High > otherHigh)
            {
                return 1;
            }
        }

        double otherValue = other.Value;
        if (Value < otherValue)
        {
            return -1;
        }

        if (Value > otherValue)
        {
            return 1;
        }

        return 0;
    }
}
