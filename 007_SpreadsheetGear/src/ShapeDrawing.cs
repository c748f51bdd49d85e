/*
 * Draws and hit-tests one worksheet drawing object (an autoshape, line, picture, comment or text
 * box) on top of ShapeBase. AttachShape builds a picture fill for pictures. Prepare builds text
 * state for comments and text boxes, and SetRect later pushes new bounds into both. DrawContent
 * takes one of three paths: separate fill and outline geometries for autoshapes that
 * AutoShapeGeometry.IsArc accepts, one combined geometry for other autoshapes and lines, or else
 * the picture fill or text state. For comments, OnBeforeDraw first draws a leader line from an
 * anchor point read from the provider stored by Notify.
 */
using SpreadsheetGear;
using SpreadsheetGear.Shapes;

internal class ShapeDrawing : ShapeBase
{
    /// <summary>
    /// Set only by AttachShape for Picture shapes and cleared by Release; the Picture branch of
    /// DrawContent calls it without a null check, so a picture must be attached before it is drawn.
    /// </summary>
    private FillResource fillResource;

    /// <summary>
    /// Null until Prepare runs with Flag1 for a comment or text box; Release sets it back to null.
    /// </summary>
    private CommentTextState textState;

    /// <summary>
    /// Created on the first DrawLeaderLine call that has a provider, then reused for later draws.
    /// </summary>
    private LeaderLine leaderLine;

    /// <summary>
    /// While this is null, DrawLeaderLine does nothing.
    /// </summary>
    private IOptionsProvider optionsProvider;

    internal ShapeDrawing(ShapeBase.ShapeCommand command) : base(command)
    {
    }

    /// <summary>
    /// Reports only whether text state has been built since the last Release; it does not look at
    /// the shape's TextFrame.
    /// </summary>
    internal bool HasTextFrame ( )
    {
        return textState != null;
    }

    /// <summary>
    /// The leader line and options provider are kept, so they survive a Release.
    /// </summary>
    internal override void Release ( )
    {
        if (fillResource != null)
        {
            fillResource.ReleaseFill();
            fillResource = null;
        }
        textState = null;
    }

    internal override bool HitTest ( int x, int y )
    {
        int minTolerance = 5;
        int lineWidth = LineWidth;
        // Pick tolerance: a 14-wide line gives max(5, 7) = 7, while a 4-wide line gives max(5, 2)
        // = 5.
        int inflate = System.Math.Max(minTolerance, lineWidth / 2);
        CellBounds bounds = Bounds;
        bounds.ᜁ(inflate, inflate);
        // A miss on this bounds test is returned at once; only a hit goes on to the finer geometry
        // test.
        bool hit = bounds.ᜀ(x, y);
        if (hit)
        {
            TextMetrics metrics = ResolveWorksheet;
            // useDrawBounds is false here, so the geometry is placed in Bounds, the same frame the
            // bounds test above used.
            using (ShapeFormatting formatting = (UsesCustomGeometry() ? CreateGeometryFormatting(metrics, FillVisible, false) : CreateFormatting(metrics, false)))
            {
                // When formatting.ᜀ() is true, the bounds result is returned unchanged.
                if (!formatting.ᜀ())
                {
                    bool testOutline;
                    // With a visible fill, any interior point counts as a hit, and the outline is
                    // tested only after a miss. Without a fill, only points near the outline
                    // count.
                    if (FillVisible)
                    {
                        hit = formatting.ᜁ().IsPointVisible(x, y);
                        testOutline = !hit;
                    }
                    else
                    {
                        testOutline = true;
                    }
                    if (testOutline)
                    {
                        // Example: line width 4 gives max(4, 10) = 10, and width 14 gives 14, so
                        // thin lines still get a 10-unit band.
                        int tolerance = System.Math.Max(lineWidth, minTolerance * 2);
                        hit = formatting.ᜁ().IsOutlineVisible2(x, y, tolerance);
                    }
                }
            }
        }
        return hit;
    }

    internal override void AttachShape ( IShape shape )
    {
        base.AttachShape(shape);
        // The type is read after base attachment, and only Picture shapes get a fill resource.
        ShapeType type = GetShapeType();
        if (type == ShapeType.Picture)
        {
            IPictureFormat pictureFormat = shape.PictureFormat;
            fillResource = new FillResource();
            fillResource.SetFill(ResolveWorksheet.CreatePictureFill(pictureFormat));
        }
    }

    internal override void Prepare ( ShapeRenderer renderer, DisplayFlags flags )
    {
        base.Prepare(renderer, flags);
        // Text state is built only on passes whose flags include Flag1. Each such pass reapplies
        // the text settings.
        if ((flags & DisplayFlags.Flag1) != 0)
        {
            ShapeType type = GetShapeType();
            if (type == ShapeType.Comment || type == ShapeType.TextBox)
            {
                InitializeTextState(renderer);
            }
        }
    }

    internal override void DrawContent ( ShapeRenderer renderer )
    {
        if (UsesCustomGeometry())
        {
            // Both geometry paths flush the renderer before filling; the picture and text paths do
            // not.
            renderer.Flush();
            // Two geometries are built from ZeroBasedBounds: a filled one for the interior, then
            // an unfilled one for the outline.
            using (ShapeFormatting fillFormatting = CreateGeometryFormatting(renderer.GetOwner(), true, true))
            {
                renderer.FillShape(ApplyFillWith(renderer, fillFormatting), fillFormatting.ᜁ());
            }
            using (ShapeFormatting outlineFormatting = CreateGeometryFormatting(renderer.GetOwner(), false, true))
            {
                renderer.OutlineShape(ApplyLine(renderer), outlineFormatting.ᜁ());
            }
        }
        else
        {
            // One formatting object carries both the fill geometry and the outline geometry built
            // by CreateFormatting.
            using (ShapeFormatting formatting = CreateFormatting(renderer.GetOwner(), true))
            {
                if (!formatting.ᜀ())
                {
                    renderer.Flush();
                    ChartItem fill = ApplyFillWith(renderer, formatting);
                    LineFormat line = ApplyLine(renderer);
                    renderer.FillAndOutlineShape(fill, line, formatting.ᜁ());
                }
                else
                {
                    // Types other than Picture, Comment and TextBox draw nothing on this branch.
                    switch (GetShapeType())
                    {
                        case ShapeType.Picture:
                            fillResource.Draw(renderer, ApplyFill(renderer), ApplyLine(renderer));
                            break;
                        case ShapeType.Comment:
                        case ShapeType.TextBox:
                            if (textState != null)
                            {
                                textState.ᦽ(renderer, ApplyFill(renderer), ApplyLine(renderer));
                            }
                            break;
                    }
                }
            }
        }
    }

    protected override void OnBeforeDraw ( ShapeRenderer renderer )
    {
        ShapeType type = GetShapeType();
        // Only comments get a leader line, and it is drawn before the shape body.
        if (type == ShapeType.Comment)
        {
            DrawLeaderLine(renderer);
        }
    }

    internal override void SetRect ( CellBounds bounds )
    {
        // base.SetRect runs first, and only then do the picture fill and text layout read
        // ZeroBasedBounds and the size.
        base.SetRect(bounds);
        if (fillResource != null)
        {
            fillResource.SetBounds(ZeroBasedBounds);
        }
        UpdateTextLayout();
    }

    internal override void Notify ( IOptionsProvider provider )
    {
        // Only stores the provider; DrawLeaderLine reads it each time a comment is drawn.
        optionsProvider = provider;
    }

    private void InitializeTextState ( ShapeRenderer renderer )
    {
        // An existing text state is reused, and its settings are reapplied below.
        if (textState == null)
        {
            textState = new CommentTextState(this);
        }
        textState.ᤇ();
        ITextFrame textFrame = TextFrame;
        // Text, alignments and orientation angle are copied only when the shape has a text frame.
        if (textFrame != null)
        {
            textState.ᜀ(textFrame);
            textState.ᜀ(textFrame.HorizontalAlignment);
            textState.ᜀ(textFrame.VerticalAlignment);
            textState.ᜅ(AutoShapeGeometry.ToRotationAngle(textFrame.Orientation));
        }
        // ᜎ receives true exactly when CommentTextState.GetKind reports Shape, that is, for any
        // shape that is not a comment.
        textState.ᜎ(textState.GetKind() == ElementKind.Shape);
        textState.cjl(true);
        CommentTextState state = textState;
        bool autoSize;
        // The negation of civ() is passed to both ᜐ and cjn on the same state object.
        textState.ᜐ(autoSize = !textState.civ());
        state.cjn(autoSize);
        // Layout is recomputed last so that it uses the settings applied above.
        UpdateTextLayout();
    }

    private void UpdateTextLayout ( )
    {
        if (textState != null)
        {
            textState.ᜪ();
            textState.SetRect(ZeroBasedBounds);
            if (textState.ᝅ())
            {
                float width;
                float height;
                // Size passed to the text: when cir() and cis() are both true, width and height
                // swap, so a 200×50 shape gives 50×200. When only cir() is true, the size is a
                // square of the smaller side, 50×50. Otherwise the shape's own size is used.
                if (textState.cir())
                {
                    if (textState.cis())
                    {
                        width = Height;
                        height = Width;
                    }
                    else
                    {
                        height = (width = System.Math.Min(Width, Height));
                    }
                }
                else
                {
                    width = Width;
                    height = Height;
                }
                textState.ᜁ((double)width);
                textState.ᜀ((double)height);
            }
        }
    }

    private bool UsesCustomGeometry ( )
    {
        // Only the AutoShape type can qualify; lines, pictures and text shapes never take the
        // custom-geometry path.
        return GetShapeType() == ShapeType.AutoShape && AutoShapeGeometry.IsArc(Shape.AutoShapeType);
    }

    private ShapeFormatting CreateGeometryFormatting ( TextMetrics metrics, bool filled, bool useDrawBounds )
    {
        // The filled flag picks between the fill geometry and the outline geometry of the same
        // autoshape type.
        GeometryHandle geometry = metrics.CreateAutoShapeOriented(Shape.AutoShapeType, filled);
        CellBounds bounds = (useDrawBounds ? ZeroBasedBounds : Bounds);
        metrics.ApplyShapeStyle(geometry, bounds, Rotation, HorizontalFlip, VerticalFlip);
        return metrics.CreateShapeStyle(geometry, true, true);
    }

    private ShapeFormatting CreateFormatting ( TextMetrics metrics, bool useDrawBounds )
    {
        GeometryHandle geometry = null;
        GeometryHandle outlineGeometry = null;
        switch (GetShapeType())
        {
            case ShapeType.AutoShape:
                {
                    geometry = metrics.CreateAutoShape(Shape.AutoShapeType);
                    AutoShapeType shapeType = Shape.AutoShapeType;
                    // Arrow and arrow-callout shapes get no separate outline geometry.
                    switch (shapeType)
                    {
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
                            break;
                        case AutoShapeType.RightTriangle:
                            outlineGeometry = metrics.CreateShape();
                            // The right triangle's outline is a rectangle over the geometry's
                            // bounds, taken before the styling below moves either one.
                            outlineGeometry.AddRectangleF(geometry.GetBounds2());
                            break;
                        default:
                            // Other autoshapes use the fill geometry as their outline.
                            outlineGeometry = geometry;
                            break;
                    }
                    break;
                }
            case ShapeType.Line:
                // Lines get a geometry but no outline geometry; any other type leaves both null.
                geometry = metrics.CreateShapeOfType(GetShapeType());
                break;
        }
        CellBounds bounds = (useDrawBounds ? ZeroBasedBounds : Bounds);
        if (geometry != null)
        {
            metrics.ApplyShapeStyle(geometry, bounds, Rotation, HorizontalFlip, VerticalFlip);
        }
        // The cast to object makes this a reference check, so a shared geometry is not styled
        // twice.
        if (outlineGeometry != null && (object)outlineGeometry != geometry)
        {
            metrics.ApplyShapeStyle(outlineGeometry, bounds, Rotation, HorizontalFlip, VerticalFlip);
        }
        return metrics.CreateLinkedShapeStyle(geometry, outlineGeometry, true);
    }

    private void DrawLeaderLine ( ShapeRenderer renderer )
    {
        if (optionsProvider != null)
        {
            if (leaderLine == null)
            {
                leaderLine = new LeaderLine();
            }
            IntPoint anchor = optionsProvider.GetOptions();
            CellBounds bounds = Bounds;
            int anchorX = anchor.ᜀ();
            // 2 is added to the anchor's y before the containment test and before drawing.
            int anchorY = anchor.ᜁ() + 2;
            // The line is drawn only when the anchor lies outside the comment's bounds.
            if (!bounds.ᜀ(anchorX, anchorY))
            {
                int left = bounds.ᜀ();
                int top = bounds.ᜁ();
                int endX = left;
                int endY = top;
                // The end point starts at the top-left corner and moves to the right edge when the
                // anchor is right of left. It moves to the bottom only in that case, when the
                // anchor is also below. Example: bounds 100,50 to 200,120 with anchor 300,150 end
                // at 200,120. With anchor 50,150 the end stays at 100,50.
                if (endX < anchorX)
                {
                    int right = bounds.ᜅ();
                    int bottom = bounds.ᜇ();
                    endX = right;
                    if (bottom < anchorY)
                    {
                        endY = bottom;
                    }
                }
                Color color = AutoShapeGeometry.GetLineColor(Shape.Line, true);
                LineFormat pen = renderer.CreatePenWidth(color, 1f);
                // Arrow size is 3 points converted to horizontal pixels by the renderer's owner.
                int arrowSize = renderer.GetOwner().PointsToPixelsX(3.0);
                // The negated left and top are passed along with the two end points.
                leaderLine.ᜀ(anchorX, anchorY, endX, endY, -left, -top, arrowSize);
                renderer.DrawOutline(leaderLine, null, pen);
            }
            else
            {
                // When the anchor is inside the bounds, bqk is called with mode ᜃ instead of
                // drawing.
                leaderLine.bqk(renderer, LinePaintMode.ᜃ);
            }
        }
    }

    /// <summary>
    /// Text state whose kind follows the owner's current shape type: Comment for comments and Shape
    /// for every other type.
    /// </summary>
    private class CommentTextState : CenterableCell
    {
        private ShapeDrawing owner;

        internal CommentTextState(ShapeDrawing owner)
        {
            this.owner = owner;
        }

        internal override ElementKind GetKind()
        {
            switch (owner.GetShapeType())
            {
                case ShapeType.Comment:
                    return ElementKind.Comment;
                default:
                    return ElementKind.Shape;
            }
        }
    }
}
