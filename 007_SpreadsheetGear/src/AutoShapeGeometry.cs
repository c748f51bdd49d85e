/*
 * Static helpers for shapes, with no shared state: each member works only on its arguments. They
 * find shapes by reference in a collection, turn a transparency fraction into an alpha value for
 * fill and line colours, build a flag mask for each shape type and intersect it across a range,
 * report lock state under sheet protection, and supply polygon vertices for the simpler AutoShape
 * outlines. GetShapeFlags feeds GetCombinedFlags, HasExtendedFlag and HasMarkerFlag, while
 * HasTextFrame and IsTextFormControl feed IsSupportedShape. Several helpers cast IShape to
 * DrawingContainer.ShapeImpl to reach its drawing object or pop-up state, so any other IShape
 * implementation makes them throw InvalidCastException.
 */
using SpreadsheetGear.Shapes;
using System;
using System.Collections.Generic;

internal class AutoShapeGeometry : ColorIndexes {
    internal const int DefaultLimit = 5;
    /// <summary>
    /// Matches by reference identity, not Equals, so a different wrapper for the same underlying
    /// shape is not found. The scan is linear and returns false for an empty collection.
    /// </summary>
    internal static bool ContainsShape(IShapes shapes, IShape shape) {
        for (int index = 0; index < shapes.Count; index++) {
            if (object.ReferenceEquals(shapes[index], shape)) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Only comment shapes are affected: any other shape type returns without touching its pop-up
    /// state, which lets callers pass every selected shape without filtering.
    /// </summary>
    internal static void SetPopUpState(IShape shape, DrawingContainer.ShapeImpl.ChangeKind state) {
        if (shape.Type == ShapeType.Comment) {
            SetCommentPopUp(((DrawingContainer.ShapeImpl)shape).Comment, state);
        }
    }

    /// <summary>
    /// Sets the state on the shape that owns the comment, which must be a
    /// DrawingContainer.ShapeImpl or the cast throws.
    /// </summary>
    internal static void SetCommentPopUp(SpreadsheetGear.IComment comment, DrawingContainer.ShapeImpl.ChangeKind state) {
        ((DrawingContainer.ShapeImpl)comment.Shape).PoppedUp = state;
    }

    /// <summary>
    /// A transparency of exactly 1.0 gives the fixed fully transparent colour and skips the RGB
    /// lookup. Every other value goes through ApplyAlpha, so 0 keeps the opaque colour.
    /// </summary>
    internal static SpreadsheetGear.Color GetColorWithTransparency(IColorFormat colorFormat, double transparency) {
        if (transparency != 1.0) {
            return ApplyAlpha(colorFormat.RGB, transparency);
        }
        return SpreadsheetGear.Colors.Transparent;
    }

    internal static SpreadsheetGear.Color GetBackColor(IFillFormat fill) {
        return GetColorWithTransparency(fill.BackColor, fill.Transparency);
    }

    internal static SpreadsheetGear.Color GetFillColor(IFillFormat fill) {
        return GetColorWithTransparency(fill.ForeColor, fill.Transparency);
    }

    /// <summary>
    /// A shape with no drawing object reports ComboBoxKind.Empty instead of throwing, and
    /// HasSpecialKind relies on that.
    /// </summary>
    internal static DrawingObject.ComboBoxKind GetShapeObject(IShape shape) {
        DrawingObject drawingObject = ((DrawingContainer.ShapeImpl)shape).Obj;
        if (drawingObject != null) {
            return drawingObject.Binding();
        }
        return DrawingObject.ComboBoxKind.Empty;
    }

    /// <summary>
    /// With ignoreTransparency set, the raw RGB comes back even when the line is fully transparent.
    /// Otherwise the line is treated like a fill.
    /// </summary>
    internal static SpreadsheetGear.Color GetLineColor(ILineFormat line, bool ignoreTransparency) {
        if (ignoreTransparency) {
            return line.ForeColor.RGB;
        }
        return GetColorWithTransparency(line.ForeColor, line.Transparency);
    }

    /// <summary>
    /// Alpha is (1 - transparency) * 255 with the midpoint rounded to even. For example, 0.25 gives
    /// 191.25, so alpha 191; 0.5 gives 127.5, which rounds to 128. A transparency of zero or below
    /// returns the colour unchanged.
    /// </summary>
    internal static SpreadsheetGear.Color ApplyAlpha(SpreadsheetGear.Color color, double transparency) {
        if (transparency > 0.0) {
            color = SpreadsheetGear.Color.FromArgb((int)Math.Round((1.0 - transparency) * 255.0), color);
        }
        return color;
    }

    internal static ReadFlags2 GetShapeFlags(IShape shape) {
        return GetFlagsFor(shape.Type, shape.FormControlType);
    }

    /// <summary>
    /// Seeds the result with the first shape's mask, then ANDs in each later shape, so a flag
    /// survives only if every shape in the range has it. A null or empty range yields None.
    /// </summary>
    internal static ReadFlags2 GetCombinedFlags(IShapeRange range) {
        ReadFlags2 flags = ReadFlags2.None;
        if (range != null) {
            int count = range.Count;
            for (int i = 0; i < count; i++) {
                ReadFlags2 shapeFlags = GetShapeFlags(range[i]);
                if (i == 0) {
                    flags = shapeFlags;
                } else {
                    flags &= shapeFlags;
                }
            }
            // With two or more shapes, three single bits (values 256, 2048 and 1048576) are
            // cleared as well, even if every shape has them. The last is the bit HasExtendedFlag
            // tests, so that bit never survives for a multi-shape range.
            if (count > 1) {
                flags &= (ReadFlags2)(-257);
                flags &= (ReadFlags2)(-2049);
                flags &= (ReadFlags2)(-1048577);
            }
        }
        return flags;
    }

    /// <summary>
    /// Fixed mask table keyed by shape type, and by control type for form controls. Shape and
    /// control types not listed, including groups, get None, and so contribute nothing to
    /// GetCombinedFlags.
    /// </summary>
    internal static ReadFlags2 GetFlagsFor(ShapeType shapeType, FormControlType formControlType) {
        switch (shapeType) {
        case ShapeType.AutoShape:
            return (ReadFlags2)931328;
        case ShapeType.Chart:
            return (ReadFlags2)401408;
        case ShapeType.Line:
            return (ReadFlags2)406528;
        case ShapeType.Comment:
            return (ReadFlags2)1243649;
        case ShapeType.TextBox:
            return (ReadFlags2)1505793;
        case ShapeType.Picture:
            return (ReadFlags2)472576;
        case ShapeType.FormControl:
            switch (formControlType) {
            case FormControlType.ButtonControl:
                return (ReadFlags2)174337;
            case FormControlType.CheckBox:
                return ReadFlags2.Flag1 | ReadFlags2.Flag2 | ReadFlags2.Flag4 | ReadFlags2.Flag8 | ReadFlags2.Flag9 | ReadFlags2.Flag13;
            case FormControlType.DropDown:
                return ReadFlags2.Flag3 | ReadFlags2.Flag4 | ReadFlags2.Flag5 | ReadFlags2.Flag13;
            case FormControlType.GroupBox:
                return ReadFlags2.Flag8 | ReadFlags2.Flag13;
            case FormControlType.Label:
                return (ReadFlags2)139520;
            case FormControlType.ListBox:
                return ReadFlags2.Flag4 | ReadFlags2.Flag5 | ReadFlags2.Flag13;
            case FormControlType.OptionButton:
                return ReadFlags2.Flag8 | ReadFlags2.Flag9 | ReadFlags2.Flag13;
            case FormControlType.ScrollBar:
                return ReadFlags2.Flag4 | ReadFlags2.Flag6 | ReadFlags2.Flag7 | ReadFlags2.Flag13;
            case FormControlType.Spinner:
                return (ReadFlags2)139344;
            default:
                return ReadFlags2.None;
            }
        default:
            return ReadFlags2.None;
        }
    }

    /// <summary>
    /// Same reference-identity scan as ContainsShape, but returns the position, or -1 when the
    /// shape is absent.
    /// </summary>
    internal static int IndexOfShape(IShapes shapes, IShape shape) {
        for (int index = 0; index < shapes.Count; index++) {
            if (object.ReferenceEquals(shapes[index], shape)) {
                return index;
            }
        }
        return -1;
    }

    /// <summary>
    /// Both outputs stay false unless the sheet protects its contents. Even then they stay false
    /// for shapes whose drawing object reports IsInternal.
    /// </summary>
    internal static void GetLockState(SpreadsheetGear.IWorksheet worksheet, IShape shape, out bool locked, out bool textLocked) {
        locked = (textLocked = false);
        if (worksheet.ProtectContents) {
            DrawingContainer.ShapeImpl shapeImpl = (DrawingContainer.ShapeImpl)shape;
            if (!IsLockedObject(shape)) {
                locked = shape.Locked;
                // HasText is checked first, so TextFrame is never read for a shape without text;
                // such a shape counts as text-locked.
                textLocked = (!shapeImpl.HasText || shape.TextFrame.LockText);
            }
        }
    }

    /// <summary>
    /// Each vertex is an offset in the square from -1 to 1 on both axes, with the tip of UpArrow at
    /// y = -1. Shape types sharing a case share one outline. Unlisted types return null, including
    /// Oval, Arc and FlowchartConnector, which HasTextFrame accepts, so callers must handle null.
    /// </summary>
    internal static Offset[] GetVertices(AutoShapeType autoShapeType) {
        switch (autoShapeType) {
        case AutoShapeType.Cross:
            return new Offset[12] {
                new Offset(-0.5f, -1f),
                new Offset(0.5f, -1f),
                new Offset(0.5f, -0.5f),
                new Offset(1f, -0.5f),
                new Offset(1f, 0.5f),
                new Offset(0.5f, 0.5f),
                new Offset(0.5f, 1f),
                new Offset(-0.5f, 1f),
                new Offset(-0.5f, 0.5f),
                new Offset(-1f, 0.5f),
                new Offset(-1f, -0.5f),
                new Offset(-0.5f, -0.5f)
            };
        case AutoShapeType.Diamond:
        case AutoShapeType.FlowchartDecision:
            return new Offset[4] {
                new Offset(0f, -1f),
                new Offset(1f, 0f),
                new Offset(0f, 1f),
                new Offset(-1f, 0f)
            };
        case AutoShapeType.DownArrow:
            return new Offset[7] {
                new Offset(-0.5f, -1f),
                new Offset(0.5f, -1f),
                new Offset(0.5f, 0.5f),
                new Offset(1f, 0.5f),
                new Offset(0f, 1f),
                new Offset(-1f, 0.5f),
                new Offset(-0.5f, 0.5f)
            };
        case AutoShapeType.DownArrowCallout:
            return new Offset[11] {
                new Offset(-1f, -1f),
                new Offset(-1f, 0.3f),
                new Offset(-0.25f, 0.3f),
                new Offset(-0.25f, 0.6f),
                new Offset(-0.5f, 0.6f),
                new Offset(0f, 1f),
                new Offset(0.5f, 0.6f),
                new Offset(0.25f, 0.6f),
                new Offset(0.25f, 0.3f),
                new Offset(1f, 0.3f),
                new Offset(1f, -1f)
            };
        // The outline crosses itself and returns to its start, so the fifth point repeats the
        // first and the path draws two triangles meeting at the centre.
        case AutoShapeType.FlowchartCollate:
            return new Offset[5] {
                new Offset(-1f, -1f),
                new Offset(1f, -1f),
                new Offset(-1f, 1f),
                new Offset(1f, 1f),
                new Offset(-1f, -1f)
            };
        case AutoShapeType.FlowchartManualInput:
            return new Offset[4] {
                new Offset(-1f, -0.6f),
                new Offset(1f, -1f),
                new Offset(1f, 1f),
                new Offset(-1f, 1f)
            };
        case AutoShapeType.FlowchartMerge:
            return new Offset[3] {
                new Offset(-1f, -1f),
                new Offset(1f, -1f),
                new Offset(0f, 1f)
            };
        case AutoShapeType.FlowchartOffpageConnector:
            return new Offset[5] {
                new Offset(-1f, -1f),
                new Offset(1f, -1f),
                new Offset(1f, 0.6f),
                new Offset(0f, 1f),
                new Offset(-1f, 0.6f)
            };
        // The points (-1, 0) and (1, 0) appear twice: the path traces the upper triangle, goes
        // back to the left point, then traces the lower triangle.
        case AutoShapeType.FlowchartSort:
            return new Offset[6] {
                new Offset(-1f, 0f),
                new Offset(0f, -1f),
                new Offset(1f, 0f),
                new Offset(-1f, 0f),
                new Offset(0f, 1f),
                new Offset(1f, 0f)
            };
        case AutoShapeType.Hexagon:
        case AutoShapeType.FlowchartPreparation:
            return new Offset[6] {
                new Offset(-0.5f, -1f),
                new Offset(0.5f, -1f),
                new Offset(1f, 0f),
                new Offset(0.5f, 1f),
                new Offset(-0.5f, 1f),
                new Offset(-1f, 0f)
            };
        case AutoShapeType.IsoscelesTriangle:
        case AutoShapeType.FlowchartExtract:
            return new Offset[3] {
                new Offset(0f, -1f),
                new Offset(1f, 1f),
                new Offset(-1f, 1f)
            };
        case AutoShapeType.LeftArrow:
            return new Offset[7] {
                new Offset(1f, -0.5f),
                new Offset(-0.5f, -0.5f),
                new Offset(-0.5f, -1f),
                new Offset(-1f, 0f),
                new Offset(-0.5f, 1f),
                new Offset(-0.5f, 0.5f),
                new Offset(1f, 0.5f)
            };
        case AutoShapeType.LeftArrowCallout:
            return new Offset[11] {
                new Offset(1f, -1f),
                new Offset(-0.3f, -1f),
                new Offset(-0.3f, -0.25f),
                new Offset(-0.6f, -0.25f),
                new Offset(-0.6f, -0.5f),
                new Offset(-1f, 0f),
                new Offset(-0.6f, 0.5f),
                new Offset(-0.6f, 0.25f),
                new Offset(-0.3f, 0.25f),
                new Offset(-0.3f, 1f),
                new Offset(1f, 1f)
            };
        case AutoShapeType.LeftRightArrow:
            return new Offset[10] {
                new Offset(-1f, 0f),
                new Offset(-0.6f, -1f),
                new Offset(-0.6f, -0.5f),
                new Offset(0.6f, -0.5f),
                new Offset(0.6f, -1f),
                new Offset(1f, 0f),
                new Offset(0.6f, 1f),
                new Offset(0.6f, 0.5f),
                new Offset(-0.6f, 0.5f),
                new Offset(-0.6f, 1f)
            };
        case AutoShapeType.LeftRightArrowCallout:
            return new Offset[18] {
                new Offset(-0.5f, -1f),
                new Offset(0.5f, -1f),
                new Offset(0.5f, -0.25f),
                new Offset(0.75f, -0.25f),
                new Offset(0.75f, -0.5f),
                new Offset(1f, 0f),
                new Offset(0.75f, 0.5f),
                new Offset(0.75f, 0.25f),
                new Offset(0.5f, 0.25f),
                new Offset(0.5f, 1f),
                new Offset(-0.5f, 1f),
                new Offset(-0.5f, 0.25f),
                new Offset(-0.75f, 0.25f),
                new Offset(-0.75f, 0.5f),
                new Offset(-1f, 0f),
                new Offset(-0.75f, -0.5f),
                new Offset(-0.75f, -0.25f),
                new Offset(-0.5f, -0.25f)
            };
        case AutoShapeType.Octagon:
            return new Offset[8] {
                new Offset(-0.4f, -1f),
                new Offset(0.4f, -1f),
                new Offset(1f, -0.4f),
                new Offset(1f, 0.4f),
                new Offset(0.4f, 1f),
                new Offset(-0.4f, 1f),
                new Offset(-1f, 0.4f),
                new Offset(-1f, -0.4f)
            };
        case AutoShapeType.Parallelogram:
        case AutoShapeType.FlowchartData:
            return new Offset[4] {
                new Offset(-0.5f, -1f),
                new Offset(1f, -1f),
                new Offset(0.5f, 1f),
                new Offset(-1f, 1f)
            };
        case AutoShapeType.Rectangle:
        case AutoShapeType.FlowchartProcess:
            return new Offset[4] {
                new Offset(-1f, -1f),
                new Offset(1f, -1f),
                new Offset(1f, 1f),
                new Offset(-1f, 1f)
            };
        case AutoShapeType.RegularPentagon:
            return new Offset[5] {
                new Offset(0f, -1f),
                new Offset(1f, -0.25f),
                new Offset(0.6f, 1f),
                new Offset(-0.6f, 1f),
                new Offset(-1f, -0.25f)
            };
        case AutoShapeType.RightArrow:
            return new Offset[7] {
                new Offset(-1f, -0.5f),
                new Offset(0.5f, -0.5f),
                new Offset(0.5f, -1f),
                new Offset(1f, 0f),
                new Offset(0.5f, 1f),
                new Offset(0.5f, 0.5f),
                new Offset(-1f, 0.5f)
            };
        case AutoShapeType.RightArrowCallout:
            return new Offset[11] {
                new Offset(-1f, -1f),
                new Offset(0.3f, -1f),
                new Offset(0.3f, -0.25f),
                new Offset(0.6f, -0.25f),
                new Offset(0.6f, -0.5f),
                new Offset(1f, 0f),
                new Offset(0.6f, 0.5f),
                new Offset(0.6f, 0.25f),
                new Offset(0.3f, 0.25f),
                new Offset(0.3f, 1f),
                new Offset(-1f, 1f)
            };
        case AutoShapeType.RightTriangle:
            return new Offset[3] {
                new Offset(-1f, -1f),
                new Offset(1f, 1f),
                new Offset(-1f, 1f)
            };
        case AutoShapeType.Trapezoid:
        case AutoShapeType.FlowchartManualOperation:
            return new Offset[4] {
                new Offset(-1f, -1f),
                new Offset(1f, -1f),
                new Offset(0.5f, 1f),
                new Offset(-0.5f, 1f)
            };
        case AutoShapeType.UpArrow:
            return new Offset[7] {
                new Offset(-0.5f, 1f),
                new Offset(0.5f, 1f),
                new Offset(0.5f, -0.5f),
                new Offset(1f, -0.5f),
                new Offset(0f, -1f),
                new Offset(-1f, -0.5f),
                new Offset(-0.5f, -0.5f)
            };
        case AutoShapeType.UpArrowCallout:
            return new Offset[11] {
                new Offset(-1f, 1f),
                new Offset(-1f, -0.3f),
                new Offset(-0.25f, -0.3f),
                new Offset(-0.25f, -0.6f),
                new Offset(-0.5f, -0.6f),
                new Offset(0f, -1f),
                new Offset(0.5f, -0.6f),
                new Offset(0.25f, -0.6f),
                new Offset(0.25f, -0.3f),
                new Offset(1f, -0.3f),
                new Offset(1f, 1f)
            };
        case AutoShapeType.UpDownArrow:
            return new Offset[10] {
                new Offset(0f, -1f),
                new Offset(1f, -0.6f),
                new Offset(0.5f, -0.6f),
                new Offset(0.5f, 0.6f),
                new Offset(1f, 0.6f),
                new Offset(0f, 1f),
                new Offset(-1f, 0.6f),
                new Offset(-0.5f, 0.6f),
                new Offset(-0.5f, -0.6f),
                new Offset(-1f, -0.6f)
            };
        case AutoShapeType.UpDownArrowCallout:
            return new Offset[18] {
                new Offset(-1f, -0.5f),
                new Offset(-0.25f, -0.5f),
                new Offset(-0.25f, -0.75f),
                new Offset(-0.5f, -0.75f),
                new Offset(0f, -1f),
                new Offset(0.5f, -0.75f),
                new Offset(0.25f, -0.75f),
                new Offset(0.25f, -0.5f),
                new Offset(1f, -0.5f),
                new Offset(1f, 0.5f),
                new Offset(0.25f, 0.5f),
                new Offset(0.25f, 0.75f),
                new Offset(0.5f, 0.75f),
                new Offset(0f, 1f),
                new Offset(-0.5f, 0.75f),
                new Offset(-0.25f, 0.75f),
                new Offset(-0.25f, 0.5f),
                new Offset(-1f, 0.5f)
            };
        default:
            return null;
        }
    }

    internal static bool IsArc(AutoShapeType autoShapeType) {
        return autoShapeType == AutoShapeType.Arc;
    }

    /// <summary>
    /// Lists the AutoShape types this code handles. Oval, Arc and FlowchartConnector are included
    /// even though GetVertices gives them no polygon; every other AutoShape type returns false.
    /// </summary>
    internal static bool HasTextFrame(AutoShapeType autoShapeType) {
        switch (autoShapeType) {
        case AutoShapeType.RightArrow:
        case AutoShapeType.LeftArrow:
        case AutoShapeType.UpArrow:
        case AutoShapeType.DownArrow:
        case AutoShapeType.LeftRightArrow:
        case AutoShapeType.UpDownArrow:
        case AutoShapeType.RightArrowCallout:
        case AutoShapeType.LeftArrowCallout:
        case AutoShapeType.UpArrowCallout:
        case AutoShapeType.DownArrowCallout:
        case AutoShapeType.LeftRightArrowCallout:
        case AutoShapeType.UpDownArrowCallout:
        case AutoShapeType.Rectangle:
        case AutoShapeType.Parallelogram:
        case AutoShapeType.Trapezoid:
        case AutoShapeType.Diamond:
        case AutoShapeType.Octagon:
        case AutoShapeType.IsoscelesTriangle:
        case AutoShapeType.RightTriangle:
        case AutoShapeType.Oval:
        case AutoShapeType.Hexagon:
        case AutoShapeType.Cross:
        case AutoShapeType.RegularPentagon:
        case AutoShapeType.Arc:
        case AutoShapeType.FlowchartProcess:
        case AutoShapeType.FlowchartDecision:
        case AutoShapeType.FlowchartData:
        case AutoShapeType.FlowchartPreparation:
        case AutoShapeType.FlowchartManualInput:
        case AutoShapeType.FlowchartManualOperation:
        case AutoShapeType.FlowchartConnector:
        case AutoShapeType.FlowchartOffpageConnector:
        case AutoShapeType.FlowchartCollate:
        case AutoShapeType.FlowchartSort:
        case AutoShapeType.FlowchartExtract:
        case AutoShapeType.FlowchartMerge:
            return true;
        default:
            return false;
        }
    }

    /// <summary>
    /// GroupBox and OptionButton are left out, so IsSupportedShape rejects them.
    /// </summary>
    internal static bool IsTextFormControl(FormControlType formControlType) {
        switch (formControlType) {
        case FormControlType.ButtonControl:
        case FormControlType.CheckBox:
        case FormControlType.DropDown:
        case FormControlType.Label:
        case FormControlType.ListBox:
        case FormControlType.ScrollBar:
        case FormControlType.Spinner:
            return true;
        default:
            return false;
        }
    }

    /// <summary>
    /// Two null ranges count as the same and a single null differs from anything. Only when both
    /// are present does the result come from the range's own Equals.
    /// </summary>
    internal static bool SameRange(IShapeRange first, IShapeRange second) {
        if (first != null || second != null) {
            return first != null && second != null && first.Equals(second);
        }
        return true;
    }

    /// <summary>
    /// A shape with no drawing object is never treated as locked here, which keeps GetLockState
    /// reading its Locked property.
    /// </summary>
    internal static bool IsLockedObject(IShape shape) {
        DrawingObject drawingObject = ((DrawingContainer.ShapeImpl)shape).Obj;
        if (drawingObject != null) {
            return drawingObject.IsInternal();
        }
        return false;
    }

    internal static bool HasSpecialKind(IShape shape) {
        DrawingObject.ComboBoxKind kind = GetShapeObject(shape);
        if (kind == DrawingObject.ComboBoxKind.Range || kind == DrawingObject.ComboBoxKind.Text2) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// AutoShapes and form controls are checked against the per-type lists above. The other listed
    /// kinds are accepted whatever their details, and all remaining shape types are rejected.
    /// </summary>
    internal static bool IsSupportedShape(IShape shape) {
        switch (shape.Type) {
        case ShapeType.AutoShape:
            return HasTextFrame(shape.AutoShapeType);
        case ShapeType.FormControl:
            return IsTextFormControl(shape.FormControlType);
        case ShapeType.Chart:
        case ShapeType.Comment:
        case ShapeType.Group:
        case ShapeType.Line:
        case ShapeType.Picture:
        case ShapeType.TextBox:
            return true;
        default:
            return false;
        }
    }

    internal static bool HasExtendedFlag(IShape shape) {
        return (GetShapeFlags(shape) & (ReadFlags2)1048576) != 0;
    }

    internal static bool HasMarkerFlag(IShape shape) {
        return (GetShapeFlags(shape) & ReadFlags2.Flag10) != 0;
    }

    /// <summary>
    /// Wraps the shape at the index in a one-element range; an index out of bounds fails in the
    /// collection's indexer.
    /// </summary>
    internal static IShapeRange GetShapeRangeAt(IShapes shapes, int index) {
        return GetShapeRangeFor(shapes, shapes[index]);
    }

    internal static IShapeRange GetShapeRangeFor(IShapes shapes, IShape shape) {
        IShape[] shapeArray = new IShape[1] {
            shape
        };
        return shapes.GetShapeRange(shapeArray);
    }

    /// <summary>
    /// Returns null for an empty list rather than an empty range, so callers must check for null.
    /// </summary>
    internal static IShapeRange GetShapeRangeFromList(IShapes shapes, List<IShape> shapeList) {
        if (shapeList.Count > 0) {
            IShape[] shapeArray = shapeList.ToArray();
            return shapes.GetShapeRange(shapeArray);
        }
        return null;
    }

    /// <summary>
    /// Both vertical orientations map to 255, so VerticalFarEast comes back from ToTextOrientation
    /// as Vertical and does not survive a round trip.
    /// </summary>
    internal static int ToRotationAngle(TextOrientation orientation) {
        switch (orientation) {
        case TextOrientation.Vertical:
        case TextOrientation.VerticalFarEast:
            return 255;
        case TextOrientation.Downward:
            return -90;
        case TextOrientation.Upward:
            return 90;
        default:
            return 0;
        }
    }

    /// <summary>
    /// Any angle other than the four listed, such as 45, falls back to Horizontal.
    /// </summary>
    internal static TextOrientation ToTextOrientation(int angle) {
        switch (angle) {
        case 0:
            return TextOrientation.Horizontal;
        case -90:
            return TextOrientation.Downward;
        case 90:
            return TextOrientation.Upward;
        case 255:
            return TextOrientation.Vertical;
        default:
            return TextOrientation.Horizontal;
        }
    }
}
