/*
 * Exposes the gradient stops of a set of shapes as a list that can be indexed, enumerated and
 * edited. Reads come from the first shape's fill, and edits are handed, as actions on a fill, to
 * GradientStopHelpers.PropertyTable.ᜀ. Each public member first resets the shape collection and
 * checks that all shapes hold a gradient with identical stops, and throws the helper's
 * gradient-stop error if they do not. The enumerator's members and each GradientStopItem do the
 * same. A GradientStopItem keeps only the shapes, the flag and an index, so it reads the current
 * stop on each access instead of holding a copy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SpreadsheetGear;
using SpreadsheetGear.Shapes;

internal class GradientStopCollection : IGradientStops, IEnumerable<IGradientStop>, IEnumerable
{
    private readonly IShapeCollection shapes;

    /// <summary>
    /// This is the flag passed to GetFill on every shape. The items this collection creates receive
    /// it too, so they all address the same fill.
    /// </summary>
    private readonly bool alternate;

    internal GradientStopCollection(IShapeCollection shapes, bool alternate)
    {
        this.shapes = shapes;
        this.alternate = alternate;
    }

    private FillTypes GetFill()
    {
        // Shape 0 stands for all the shapes, which holds only after EnsureValid has confirmed that
        // their stops match.
        return shapes.Item(0).GetFill(alternate);
    }

    private void Modify(Action<FillTypes> action)
    {
        GradientStopHelpers.PropertyTable.ᜀ(shapes, alternate, action);
    }

    private void ResetShapes()
    {
        shapes.Reset();
    }

    public IEnumerator<IGradientStop> GetEnumerator()
    {
        ResetShapes();
        EnsureValid();
        return new GradientStopEnumerator(this);
    }

    IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    /// <summary>
    /// Returns true only when shape 0 has a gradient fill and the predicate is satisfied through ᜀ.
    /// The predicate compares a fill's kind and stop sequence with shape 0's.
    /// </summary>
    internal static bool IsValid(IShapeCollection shapes, bool alternate)
    {
        FillTypes stops = shapes.Item(0).GetFill(alternate);
        return stops.Kind() == FillTypes.StopListKind.Gradient
            && GradientStopHelpers.PropertyTable.ᜀ(shapes, alternate, new Predicate<FillTypes>(fill =>
                fill.Kind() == FillTypes.StopListKind.Gradient
                && ArrayHelper.SequenceEquals<FillTypes.GradientStop>(stops.GradientStops(), fill.GradientStops())));
    }

    internal static void EnsureValidFor(IShapeCollection shapes, bool alternate)
    {
        if (!IsValid(shapes, alternate))
        {
            throw GradientStopHelper.GradientStopError();
        }
    }

    private void EnsureValid()
    {
        EnsureValidFor(shapes, alternate);
    }

    public IGradientStop this[int index]
    {
        get
        {
            ResetShapes();
            EnsureValid();
            List<FillTypes.GradientStop> stops = GetFill().GradientStops();
            // The index is checked here, so a bad index fails on access rather than later inside
            // GradientStopItem.GetStop.
            if (index < 0 || index >= stops.Count)
            {
                throw new System.IndexOutOfRangeException();
            }
            return new GradientStopItem(shapes, alternate, index);
        }
    }

    public int Count
    {
        get
        {
            ResetShapes();
            EnsureValid();
            return GetFill().GradientStops().Count;
        }
    }

    public void Delete(int index)
    {
        ResetShapes();
        EnsureValid();
        // This checks the count, not the index. With two or fewer stops, any Delete throws, so a
        // gradient keeps at least two stops.
        if (GetFill().GradientStops().Count <= 2)
        {
            throw new System.IndexOutOfRangeException();
        }
        Modify(fill => fill.GradientStops().RemoveAt(index));
    }

    public void Insert(Color rgb, double position)
    {
        // An index of -1 means append, as InsertStop resolves it.
        InsertAt(-1, rgb, position);
    }

    public void Insert(Color rgb, double position, double transparency)
    {
        InsertAt(-1, rgb, position, transparency);
    }

    public void InsertAt(int index, Color rgb, double position)
    {
        InsertStop(index, new ThemeColor2(rgb), position);
    }

    public void InsertAt(int index, Color rgb, double position, double transparency)
    {
        ThemeColor2.ThemeColorBuilder builder = new ThemeColor2.ThemeColorBuilder(rgb);
        builder.SetTransparency(transparency);
        InsertStop(index, builder.ToValue(), position);
    }

    private void InsertStop(int index, ThemeColor2 color, double position)
    {
        int insertIndex = index;
        ResetShapes();
        EnsureValid();
        // A negative index becomes the current count. With three stops, the new stop goes to index
        // 3, after the last one.
        if (insertIndex < 0)
        {
            insertIndex = GetFill().GradientStops().Count;
        }
        // An index of 10 or more makes the call return without any change and without an
        // exception.
        if (insertIndex < 10)
        {
            // The position is narrowed to float because the stop stores a float.
            FillTypes.GradientStop newStop = new FillTypes.GradientStop((float)position, color);
            Modify(fill => fill.GradientStops().Insert(insertIndex, newStop));
        }
    }

    private class GradientStopEnumerator : IEnumerator<IGradientStop>, IDisposable, IEnumerator
    {
        private readonly GradientStopCollection collection;

        /// <summary>
        /// The index starts before the first stop, as IEnumerator requires until MoveNext is
        /// called.
        /// </summary>
        private int index = -1;

        internal GradientStopEnumerator(GradientStopCollection collection)
        {
            this.collection = collection;
        }

        public void Dispose()
        {
            collection.ResetShapes();
        }

        public bool MoveNext()
        {
            collection.ResetShapes();
            collection.EnsureValid();
            // Count is reread on every call. With three stops, index moves from -1 to 0, 1 and 2,
            // and the fourth call returns false.
            if (index >= collection.Count - 1)
            {
                return false;
            }
            index++;
            return true;
        }

        public void Reset()
        {
            collection.ResetShapes();
            collection.EnsureValid();
            index = -1;
        }

        public IGradientStop Current
        {
            get
            {
                collection.ResetShapes();
                collection.EnsureValid();
                try
                {
                    // An index of -1 (before MoveNext) or one past the end makes the indexer throw
                    // IndexOutOfRangeException. It is rethrown as the InvalidOperationException
                    // that IEnumerator.Current uses for that case.
                    return collection[index];
                }
                catch (IndexOutOfRangeException ex)
                {
                    throw new InvalidOperationException(ex.Message, ex);
                }
            }
        }

        object IEnumerator.Current
        {
            get
            {
                return Current;
            }
        }
    }
}

/// <summary>
/// One stop of the gradient shared by every shape in the collection: read from the first shape,
/// written to all of them.
/// </summary>
internal class GradientStopItem : IGradientStop, IShapeFillColor
{
    private readonly IShapeCollection shapes;

    private readonly bool alternate;

    /// <summary>
    /// The index is not checked again. If stops are removed after the item is made, the list
    /// indexing in GetStop throws.
    /// </summary>
    private readonly int index;

    internal GradientStopItem(IShapeCollection shapes, bool alternate, int index)
    {
        this.shapes = shapes;
        this.alternate = alternate;
        this.index = index;
    }

    private FillTypes.GradientStop GetStop()
    {
        shapes.Reset();
        GradientStopCollection.EnsureValidFor(shapes, alternate);
        return shapes.Item(0).GetFill(alternate).GradientStops()[index];
    }

    /// <summary>
    /// Replaces the stop at the index in every shape with the one made from it.
    /// </summary>
    private void SetStop(Converter<FillTypes.GradientStop, FillTypes.GradientStop> change)
    {
        // GetStop is called only for its checks. It resets and validates the shapes, and fails on
        // a bad index, before any shape is changed.
        GetStop();
        GradientStopHelpers.PropertyTable.ᜀ(shapes, alternate, delegate(FillTypes fill)
        {
            List<FillTypes.GradientStop> stops = fill.GradientStops();
            // Each shape's own stop is passed to change, so the new stop is built from that
            // shape's values. Validation found those values equal, so all shapes end with the same
            // stop.
            stops[index] = change(stops[index]);
        });
    }

    public IColorFormat Color
    {
        // ShapeColorFormat receives this item as the IShapeFillColor, so colour edits go through
        // BackColor and SetStop.
        get { return new ShapeColorFormat(shapes.GetOwner(), this); }
    }

    public float Position
    {
        get { return GetStop().Position(); }
        set { SetStop(delegate(FillTypes.GradientStop stop) { return new FillTypes.GradientStop(value, stop.Color()); }); }
    }

    public float Transparency
    {
        // Transparency is stored as a double on the colour and narrowed to float here.
        get { return (float)GetStop().Color().Transparency(); }
        set { SetStop(delegate(FillTypes.GradientStop stop) { return new FillTypes.GradientStop(stop.Position(), stop.Color().WithTransparency(value)); }); }
    }

    ThemeColor2 IShapeFillColor.BackColor
    {
        get { return GetStop().Color(); }
        set { SetStop(delegate(FillTypes.GradientStop stop) { return new FillTypes.GradientStop(stop.Position(), value); }); }
    }

    /// <summary>
    /// Stops are equal in every shape (the collection checks it), so the colour is always shared.
    /// </summary>
    bool IShapeFillColor.IsVisible
    {
        // GetStop is still called, so an invalid gradient or a bad index throws before true is
        // returned.
        get { GetStop(); return true; }
    }
}
