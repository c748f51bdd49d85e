/*
 * Keeps an ordered list of distinct, non-null shapes and presents them as one range. Each property
 * read goes through Common, which reads the first shape and compares every later shape's value
 * with it, stopping at the first mismatch. The matching Defined property runs the same walk and
 * keeps only the verdict. Setters and actions go through ForEach, which applies them to each shape
 * in the order the shapes were added. When the list is empty, reads give default values, Defined
 * gives false, and the Fill, Line and TextFrame properties give null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SpreadsheetGear;
using SpreadsheetGear.Shapes;

/// <summary>
/// Several shapes of one sheet taken together (a window's selected shapes, IShapes.GetShapeRange):
/// a property reads as the shapes' common value, and its Defined partner tells whether they all
/// agree; setting a property or calling a method acts on every shape. The fill, line and text
/// frame are those of the first shape.
/// </summary>
internal sealed class ShapeFilter : IShapeRange
{
    /// <summary>
    /// Null when built from two ranges whose first Sheet is not a Worksheet2, because that
    /// constructor casts with as.
    /// </summary>
    private readonly Worksheet2 sheet;
    /// <summary>
    /// Add is the only writer, so the list holds no null and no shape twice, and it keeps the order
    /// of first arrival.
    /// </summary>
    private readonly List<IShape> shapes = new List<IShape>();

    internal ShapeFilter(Worksheet2 sheet, IShape[] shapes)
    {
        this.sheet = sheet;
        foreach (IShape shape in shapes)
            Add(shape);
    }

    /// <summary>
    /// Each ShapeImpl passes through Add as an IShape, so the same null and duplicate checks apply.
    /// </summary>
    internal ShapeFilter(Worksheet2 sheet, List<DrawingContainer.ShapeImpl> shapes)
    {
        this.sheet = sheet;
        foreach (DrawingContainer.ShapeImpl shape in shapes)
            Add(shape);
    }

    /// <summary>The shapes of first and then those of second not in first.</summary>
    internal ShapeFilter(IShapeRange first, IShapeRange second)
    {
        // Only the first range's sheet is kept; the second range's sheet is not compared with it.
        this.sheet = first.Sheet as Worksheet2;
        foreach (IShape shape in first)
            Add(shape);
        foreach (IShape shape in second)
            Add(shape);
    }

    private void Add(IShape shape)
    {
        // List.Contains is a linear scan using Equals, so adding n shapes costs on the order of n
        // squared comparisons.
        if (shape != null && !shapes.Contains(shape))
            shapes.Add(shape);
    }

    internal bool ContainsShape(IShape shape)
    {
        return shapes.Contains(shape);
    }

    /// <summary>Whether a shape of the sheet is one of these (a walk over the sheet's shapes keeps it).</summary>
    internal bool ᜀ(DrawingContainer.ShapeImpl shape)
    {
        return shapes.Contains(shape);
    }

    public int Count
    {
        // Counts distinct shapes only, so a source that supplied a shape twice yields a smaller
        // count.
        get { return shapes.Count; }
    }

    public IShape this[int index]
    {
        get { return shapes[index]; }
    }

    public ISheet Sheet
    {
        get { return sheet; }
    }

    public IEnumerator GetEnumerator()
    {
        return shapes.GetEnumerator();
    }

    #region common values
    /// <summary>
    /// With heights 10, 10, 12, value starts at 10, shape 1 matches, shape 2 does not, so defined
    /// becomes false and 0.0 is returned. With no shapes, defined is false from the start and read
    /// is never called.
    /// </summary>
    private T Common<T>(Func<IShape, T> read, out bool defined)
    {
        defined = shapes.Count != 0;
        T value = defined ? read(shapes[0]) : default(T);
        for (int i = 1; i < shapes.Count && defined; i++)
            defined = EqualityComparer<T>.Default.Equals(read(shapes[i]), value);
        return defined ? value : default(T);
    }

    private T Common<T>(Func<IShape, T> read)
    {
        bool defined;
        return Common(read, out defined);
    }

    /// <summary>
    /// A getter followed by its Defined partner walks the shapes twice and reads each property
    /// again.
    /// </summary>
    private bool Defined<T>(Func<IShape, T> read)
    {
        bool defined;
        Common(read, out defined);
        return defined;
    }

    private void ForEach(Action<IShape> action)
    {
        for (int i = 0; i < shapes.Count; i++)
            action(shapes[i]);
    }

    public AutoShapeType AutoShapeType
    {
        get { return Common(s => s.AutoShapeType); }
        set { ForEach(s => s.AutoShapeType = value); }
    }

    public bool AutoShapeTypeDefined
    {
        get { return Defined(s => s.AutoShapeType); }
    }

    public double Height
    {
        get { return Common(s => s.Height); }
        set { ForEach(s => s.Height = value); }
    }

    public bool HeightDefined
    {
        get { return Defined(s => s.Height); }
    }

    public double Left
    {
        get { return Common(s => s.Left); }
        set { ForEach(s => s.Left = value); }
    }

    public bool LeftDefined
    {
        get { return Defined(s => s.Left); }
    }

    public double Top
    {
        get { return Common(s => s.Top); }
        set { ForEach(s => s.Top = value); }
    }

    public bool TopDefined
    {
        get { return Defined(s => s.Top); }
    }

    public double Width
    {
        get { return Common(s => s.Width); }
        set { ForEach(s => s.Width = value); }
    }

    public bool WidthDefined
    {
        get { return Defined(s => s.Width); }
    }

    public bool LockAspectRatio
    {
        // For bool properties, a mixed set and an all-false set both read false; only the Defined
        // partner tells them apart.
        get { return Common(s => s.LockAspectRatio); }
        set { ForEach(s => s.LockAspectRatio = value); }
    }

    public bool LockAspectRatioDefined
    {
        get { return Defined(s => s.LockAspectRatio); }
    }

    public bool Locked
    {
        get { return Common(s => s.Locked); }
        set { ForEach(s => s.Locked = value); }
    }

    public bool LockedDefined
    {
        get { return Defined(s => s.Locked); }
    }

    public SpreadsheetGear.Shapes.Placement Placement
    {
        get { return Common(s => s.Placement); }
        set { ForEach(s => s.Placement = value); }
    }

    public bool PlacementDefined
    {
        get { return Defined(s => s.Placement); }
    }

    public bool PrintObject
    {
        get { return Common(s => s.PrintObject); }
        set { ForEach(s => s.PrintObject = value); }
    }

    public bool PrintObjectDefined
    {
        get { return Defined(s => s.PrintObject); }
    }

    public IFillFormat Fill
    {
        // Only the first shape is consulted, so other shapes' fills neither affect this value nor
        // are reached through it.
        get { return shapes.Count != 0 ? shapes[0].Fill : null; }
    }

    public ILineFormat Line
    {
        get { return shapes.Count != 0 ? shapes[0].Line : null; }
    }

    public ITextFrame TextFrame
    {
        get { return shapes.Count != 0 ? shapes[0].TextFrame : null; }
    }
    #endregion

    #region acting on every shape
    public void BringForward()
    {
        // Each shape moves one step in turn, in list order.
        ForEach(s => s.BringForward());
    }

    public void BringToFront()
    {
        ForEach(s => s.BringToFront());
    }

    public void SendBackward()
    {
        ForEach(s => s.SendBackward());
    }

    public void SendToBack()
    {
        ForEach(s => s.SendToBack());
    }

    public void Delete()
    {
        // A copy is walked: deleting a shape may change the sheet's shape lists.
        foreach (IShape shape in shapes.ToArray())
            shape.Delete();
    }

    public void IncrementLeft(double increment)
    {
        // The same increment goes to every shape, so their positions relative to one another stay
        // as they were.
        ForEach(s => s.IncrementLeft(increment));
    }

    public void IncrementTop(double increment)
    {
        ForEach(s => s.IncrementTop(increment));
    }

    public void ScaleHeight(double factor, bool useOriginalSize, ScaleFrom position)
    {
        ForEach(s => s.ScaleHeight(factor, useOriginalSize, position));
    }

    public void ScaleWidth(double factor, bool useOriginalSize, ScaleFrom position)
    {
        ForEach(s => s.ScaleWidth(factor, useOriginalSize, position));
    }

    /// <summary>The shapes become the selection (added to it without replace).</summary>
    public void Select(bool replace)
    {
        // Only the first shape can pass true, so with replace set the old selection is replaced
        // once and each later shape is added to it; with replace false every shape is added.
        for (int i = 0; i < shapes.Count; i++)
            shapes[i].Select(replace && i == 0);
    }
    #endregion
}
