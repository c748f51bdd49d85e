/*
 * Renders a tree of spreadsheet display nodes into WPF, either as retained UI elements added to
 * the current panel's children or as immediate drawing into a DrawingHost's open drawing context.
 * The base renderer drives it through EndGroup, which creates and sizes a container element and
 * makes it current by pushing the previous one onto a stack, and BeginGroup, which pops back to
 * the parent through ResetDrawing. Draw calls made in between target whatever is current. Each
 * primitive checks HasDrawingContext first: with a context it draws geometry directly, otherwise
 * it creates a Shape, adds it to the current children and copies the brush and pen onto it through
 * ApplyFill and ApplyStroke. Colors, brushes and pens resolve against the attached WorkbookView
 * unless printing.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using Color = SpreadsheetGear.Color;
using Pen = System.Windows.Media.Pen;
using DrawingContext = System.Windows.Media.DrawingContext;

/// <summary>
/// The drawing target is held in linked fields (currentElement, currentPanel, children,
/// currentSheet and drawingContext) that SetTag and ResetDrawing both update together; any new way
/// of switching targets must set all of them, or draws will reach a stale panel or context.
/// </summary>
internal class WpfShapeRenderer : ShapeRenderer
{
  /// <summary>
  /// Null until SetWorkbookView is called; MethodIsProcessingWorkbookView checks it, so view
  /// brushes, pens and system-color mapping apply only when it is set and the renderer is not
  /// printing.
  /// </summary>
  private SpreadsheetGear.Windows.Controls.WorkbookView workbookView;
  private BrushFactory brushFactory;
  private ShapeDecorator decorator;
  private FrameworkElement currentElement;
  private Panel currentPanel;
  /// <summary>
  /// The current element's Children collection, or null when the current element is not a Panel;
  /// AddChild and RemoveChild use it without a check, so immediate shapes need a Panel target.
  /// </summary>
  private UIElementCollection children;
  /// <summary>
  /// Parents saved by SetTag; each ResetDrawing pops one, so every push needs exactly one matching
  /// BeginGroup to return to the right parent.
  /// </summary>
  private Stack<FrameworkElement> elementStack;
  /// <summary>
  /// Reused by BuildFontInfoList on every call, so a list returned earlier is overwritten by the
  /// next call; callers must finish with it first.
  /// </summary>
  private FontInfo.FontInfoList fontInfoList;
  /// <summary>
  /// Reused by BuildBrushList in the same way as the font list.
  /// </summary>
  private ChartItem.ItemCollection brushList;
  private DrawingHost currentSheet;
  /// <summary>
  /// Non-null only while a DrawingHost is current; when set, every primitive draws into it instead
  /// of creating Shape elements.
  /// </summary>
  private DrawingContext drawingContext;

  internal WpfShapeRenderer()
  {
    brushFactory = new BrushFactory(this);
    decorator = new ShapeDecorator(this);
    // The stack starts empty, so a ResetDrawing before any SetTag changes nothing.
    elementStack = new Stack<FrameworkElement>();
    fontInfoList = new FontInfo.FontInfoList();
    brushList = new ChartItem.ItemCollection();
  }

  /// <summary>
  /// Releases any resources used by the renderer.
  /// </summary>
  public override void Dispose()
  {
    base.Dispose();
    // After Dispose the factory, stack and reusable lists are null, so calls that use them cannot
    // follow; the drawing context is dropped here without CloseContext being called.
    currentSheet = null;
    drawingContext = null;
    brushFactory.Clear();
    brushFactory = null;
    workbookView = null;
    decorator = null;
    elementStack = null;
    currentElement = null;
    currentPanel = null;
    children = null;
    fontInfoList = null;
    brushList = null;
  }

  internal WpfRenderer Host()
  {
    // The owner is cast to WpfRenderer, so an owner of another type makes this throw
    // InvalidCastException.
    return (WpfRenderer)base.GetOwner();
  }

  internal DrawingContext ActiveContext()
  {
    return drawingContext;
  }

  internal bool HasDrawingContext()
  {
    return drawingContext != null;
  }

  internal bool HasCurrentSheet()
  {
    return currentSheet != null;
  }

  internal bool HasChildren()
  {
    return Children() != null;
  }

  internal bool HasWorkbookView()
  {
    return WorkbookView() != null;
  }

  internal SheetStyle CurrentStyleInfo()
  {
    // Null when printing or when no view is attached.
    SheetStyle styleInfo = (MethodIsProcessingWorkbookView() ? WorkbookView().StyleInfo : null);
    return styleInfo;
  }

  internal UIElementCollection Children()
  {
    return children;
  }

  internal SpreadsheetGear.Windows.Controls.WorkbookView WorkbookView()
  {
    return workbookView;
  }

  internal void SetWorkbookView(SpreadsheetGear.Windows.Controls.WorkbookView value)
  {
    workbookView = value;
    // Only with auto text options are the view's attached TextOptions hinting, formatting and
    // rendering modes copied onto the host renderer.
    if (base.UsesAutoTextOptions())
    {
      Host().SetTextHinting(TextOptions.GetTextHintingMode(workbookView));
      Host().SetTextFormatting(TextOptions.GetTextFormattingMode(workbookView));
      Host().SetTextRendering(TextOptions.GetTextRenderingMode(workbookView));
    }
  }

  internal void AddChild(System.Windows.UIElement element)
  {
    Children().Add(element);
  }

  internal override Color ResolveColor(Color color, bool apply_tint_and_shade)
  {
    // Base resolution runs first. Then, only when not printing and a view is set, three system
    // colors are replaced by the view's Window, WindowText and Control brushes; every other color
    // keeps the base result.
    color = base.ResolveColor(color, apply_tint_and_shade);
    if (color.IsSystemColor && MethodIsProcessingWorkbookView())
    {
      switch (color.KnownColorValue)
      {
        case Color.KnownColor.Window: color = SpreadsheetWpfConverter.ToSpreadsheetColor(WorkbookView().WindowBrush); break;
        case Color.KnownColor.WindowText: color = SpreadsheetWpfConverter.ToSpreadsheetColor(WorkbookView().WindowTextBrush); break;
        case Color.KnownColor.ControlLightLight: color = SpreadsheetWpfConverter.ToSpreadsheetColor(WorkbookView().ControlBrush); break;
      }
    }

    return color;
  }

  internal void RenderShape(UIElement node)
  {
    // Elements are created once per node; a node that already has one keeps it, so later draws
    // only update its properties.
    if (!node.HasElement())
    {
      // The kind comes from GetElementKind, which can turn view controls into a divider kind when
      // no live view is in use.
      ElementKind kind = GetElementKind(node);
      switch (kind)
      {
        case ElementKind.Arrow: { node.SetElement(new Path()); return; }
        case ElementKind.Picture:
          {
            Rectangle rectangle = new Rectangle();

            // The image is read only when the element is created; a picture without one gets an
            // unfilled rectangle that DrawOutline fills with the passed brush.
            PictureNode picture = node as PictureNode;
            if (picture.HasImage())
            {
              ImageBrush ib = new ImageBrush();

              ib.ImageSource = SpreadsheetWpfConverter.AsShapeAdapter(picture.Image()).Source();
              ib.Stretch = System.Windows.Media.Stretch.Fill;
              rectangle.Fill = ib;
            }

            node.SetElement(rectangle);
            return;
          }
        case ElementKind.Line: { node.SetElement(new Line()); return; }
        case ElementKind.Polygon: { node.SetElement(new Polygon()); return; }
        case ElementKind.Rectangle:
        // Groups share the plain Rectangle element with rectangles.
        case ElementKind.Group: { node.SetElement(new Rectangle()); return; }
        case ElementKind.Chart:
          {
            ChartHost chart = new ChartHost();
            // Charts, headers, tabs and scroll buttons are bound to the WorkbookView as it is at
            // creation time.
            chart.Attach(WorkbookView());
            node.SetElement(chart);
            return;
          }
        case ElementKind.ColumnHeader:
        case ElementKind.FrozenColumnHeader:
          {
            var columnHeader = new SpreadsheetGear.Windows.Controls.ColumnHeader();
            columnHeader.Init(WorkbookView());
            node.SetElement(columnHeader);
            return;
          }
        case ElementKind.RowHeader:
          {
            var rowHeader = new SpreadsheetGear.Windows.Controls.RowHeader();
            rowHeader.Init(WorkbookView());
            node.SetElement(rowHeader);
            return;
          }
        case ElementKind.SheetTab:
          {
            var sheetTab = new SpreadsheetGear.Windows.Controls.SheetTab();
            sheetTab.Init(WorkbookView());
            node.SetElement(sheetTab);
            return;
          }
        case ElementKind.TabScrollButton:
          {
            var buttonNode = node as TabStripNode.ScrollButtonNode;
            var scrollButton = new SpreadsheetGear.Windows.Controls.SheetTabScrollButton();
            scrollButton.Init(WorkbookView(), buttonNode.Direction());
            node.SetElement(scrollButton);
            return;
          }
        case ElementKind.ColumnDividerTop:
        case ElementKind.ColumnDividerBottom:
        case ElementKind.ColumnDividerMiddle:
        case ElementKind.RowDividerLeft:
        case ElementKind.RowDividerRight:
        case ElementKind.RowDividerMiddle:
          {
            // Inside a DrawingHost a divider gets a LayoutCache element; otherwise it gets a
            // TextBlockHolder bound to the view and the kind. Header kinds remapped by
            // GetElementKind also end up here.
            if (HasCurrentSheet())
            {
              node.SetElement(new LayoutCache());
              return;
            }
            TextBlockHolder holder = new TextBlockHolder();
            holder.Init(WorkbookView(), kind);
            node.SetElement(holder);
            return;
          }
        case ElementKind.Panes:
          {
            PaneHost host = new PaneHost();
            host.Initialize();
            // Pane hosts, canvases and regions snap to device pixels so grid lines stay sharp;
            // DrawingHost elements only get top-left alignment.
            host.SnapsToDevicePixels = true;
            node.SetElement(host);
            return;
          }
        case ElementKind.Region:
        case ElementKind.TabStrip:
        case ElementKind.Overlay:
          {
            Canvas canvas = new Canvas();
            canvas.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            canvas.VerticalAlignment = System.Windows.VerticalAlignment.Top;
            canvas.SnapsToDevicePixels = true;
            node.SetElement(canvas);
            return;
          }
        case ElementKind.Worksheet:
        case ElementKind.Cursor:
        case ElementKind.Band:
        case ElementKind.Page:
          {
            DrawingHost sheet = new DrawingHost();
            sheet.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            sheet.VerticalAlignment = System.Windows.VerticalAlignment.Top;
            node.SetElement(sheet);
            return;
          }
        // Any other kind gets no element here.
        default:
          return;
      }
    }
  }

  internal ElementKind GetElementKind(UIElement node)
  {
    // Header, sheet tab and scroll button kinds need a live WorkbookView; when printing or without
    // a view they are reported as ColumnDividerTop, so RenderShape builds a divider element for
    // them instead.
    ElementKind kind = node.Kind();
    switch (kind)
    {
      case ElementKind.ColumnHeader:
      case ElementKind.RowHeader:
      case ElementKind.SheetTab:
      case ElementKind.TabScrollButton:
      case ElementKind.FrozenColumnHeader:
        if (!MethodIsProcessingWorkbookView())
          kind = ElementKind.ColumnDividerTop;
        break;
    }
    return kind;
  }

  internal void ApplyFill(ChartItem brush, Shape shape)
  {
    // Any brush that does not convert to a BrushWrapper clears the fill. The fill is assigned only
    // when MatchesBrush reports a difference, so redrawing an unchanged node leaves the property
    // alone.
    BrushWrapper wrapper = SpreadsheetWpfConverter.AsBrushWrapper(brush);
    if (wrapper != null)
    {
      if (!wrapper.MatchesBrush(shape.Fill))
        shape.Fill = wrapper.Brush;
    }
    else if (shape.Fill != null)
    {
      shape.Fill = null;
    }
  }

  internal void ApplyStroke(LineFormat pen, Shape shape)
  {
    // Same pattern as ApplyFill: a pen that doesn't convert clears the stroke, and nothing is
    // written when MatchesShape reports the shape already uses this pen.
    LineFormatAdapter wrapper = SpreadsheetWpfConverter.AsLineFormatAdapter(pen);
    if (wrapper != null)
    {
      if (!wrapper.MatchesShape(shape))
      {
        // Once the pen differs, every stroke property is written, not just the changed ones.
        StrokeStyle settings = wrapper.Settings();
        DoubleCollection dashes = settings.Dashes;
        shape.Stroke = settings.Brush;
        if (dashes != null && dashes.Count > 0)
        {
          shape.StrokeDashArray = SpreadsheetWpfConverter.PassThroughDashes(dashes);
          shape.StrokeDashCap = settings.DashCap;
          shape.StrokeDashOffset = settings.DashOffset;
        }
        else
        {
          // A solid pen removes an existing dash array, but only when there was a non-empty one,
          // so shapes without dashes aren't written again.
          dashes = shape.StrokeDashArray;
          if (dashes != null && dashes.Count > 0)
            shape.StrokeDashArray = null;
        }
        shape.StrokeEndLineCap = settings.EndCap;
        shape.StrokeLineJoin = settings.LineJoin;
        shape.StrokeMiterLimit = settings.MiterLimit;
        shape.StrokeStartLineCap = settings.StartCap;
        shape.StrokeThickness = settings.Thickness;
      }
    }
    else if (shape.Stroke != null)
    {
      shape.Stroke = null;
    }
  }

  internal FontInfo.FontInfoList BuildFontInfoList(TextRunFormat.List runs)
  {
    var count = runs.Count();
    // Reset prepares the reused list for count entries before refilling; an empty run list gives
    // an empty list.
    fontInfoList.Reset(count);
    for (var idx = 0; idx < count; ++idx)
    {
      var run = runs.Item(idx);
      fontInfoList.Add(BuildFontInfo(run));
    }
    return fontInfoList;
  }

  internal FontInfo BuildFontInfo(TextRunFormat run)
  {
    var name = run.FontName();
    // The font size is scaled by the zoom percent: 11 points at 150 percent gives 11 * 150 * 0.01
    // = 16.5.
    var size = run.FontSize() * base.ZoomPercent() * 0.01;
    var style = run.Style();
    return Factory().CreateFontInfo(name, size, style);
  }

  internal BrushWrapper ToBrush(Color color, bool apply_tint_and_shade)
  {
    // System and view colors are resolved before the factory makes the brush; apply_tint_and_shade
    // passes through to the base resolution.
    color = ResolveColor(color, apply_tint_and_shade);
    return Factory().CreateBrush(color);
  }

  internal BrushWrapper ToBrushDefault(Color color)
  {
    return ToBrush(color, true);
  }

  internal ChartItem.ItemCollection BuildBrushList(TextRunFormat.List runs)
  {
    var count = runs.Count();
    // Filled in run order, so index i of the brush list matches run i and the same index of
    // BuildFontInfoList's result.
    brushList.Reset(count);
    for (var idx = 0; idx < count; ++idx)
    {
      var run = runs.Item(idx);
      brushList.Add(ToBrushFromNode(run));
    }
    return brushList;
  }

  internal BrushWrapper ToBrushFromNode(TextRunFormat run)
  {
    return ToBrushDefault(run.TextColor());
  }

  internal override void Attach(TextMetrics source, bool applyZoom, bool applyScale)
  {
    base.Attach(source, applyZoom, applyScale);
    // The origin is set to 96 by 96 after the base attach on every call, whatever applyZoom and
    // applyScale are.
    base.SetOrigin(96f, 96f);
  }

  internal void RemoveChild(System.Windows.UIElement element)
  {
    Children().Remove(element);
  }

  internal override void BeginDraw(UIElement node)
  {
    // The element is created on first use and added to the current panel's children once; the
    // attached flag prevents a second add on repeat draws, and EndDraw clears it when removing.
    RenderShape(node);
    if (!node.IsAttached())
    {
      AddChild(node.Element() as System.Windows.UIElement);
      node.SetAttached(true);
    }
  }

  internal override void DrawOutline(UIElement node, ChartItem brush, LineFormat pen)
  {
    // This switches on node.Kind() directly rather than on GetElementKind.
    switch (node.Kind())
    {
      case ElementKind.Arrow:
        {
          // An arrow without a pen draws nothing and is not attached.
          if (pen == null)
            return;
          BeginDraw(node);
          ArrowNode arrow = node as ArrowNode;
          LineNode line = node as LineNode;
          Path path = node.Element() as Path;
          float headSize = arrow.HeadSize();
          // Head length and width derive from HeadSize: a size of 5 gives length 6 and width 4.
          float headLength = headSize + 1f;
          float headWidth = headSize - 1f;
          int offsetX = arrow.OffsetX();
          int offsetY = arrow.OffsetY();
          int endX = line.X2() + offsetX;
          int endY = line.Y2() + offsetY;
          int tipX = line.X1() + offsetX;
          int tipY = line.Y1() + offsetY;
          // The angle points from the tip toward the line's other end, so the wings lie back along
          // the shaft. Each wing is the point (headLength, ±headWidth) rotated by this angle
          // around the tip: for a shaft running right from the tip (angle 0, cos 1, sin 0) and
          // size 5, wing1 is tip + (6, 4) and wing2 is tip + (6, -4).
          double angle = Math.Atan2(endY - tipY, endX - tipX);
          double sin = Math.Sin(angle);
          double cos = Math.Cos(angle);
          Point end = new Point(endX, endY);
          Point tip = new Point(tipX, tipY);
          Point wing1 = new Point(tipX + (headLength * cos - headWidth * sin), tipY + (headLength * sin + headWidth * cos));
          Point wing2 = new Point(tipX + (headLength * cos + headWidth * sin), tipY - (headWidth * cos - headLength * sin));

          // The geometry has two figures: the shaft from end to tip, and a closed triangle tip,
          // wing1, wing2, tip. It is frozen before assignment, so it can't be changed afterwards.
          PathGeometry geometry = new PathGeometry();
          PathFigure shaft = new PathFigure();
          shaft.StartPoint = end;
          System.Windows.Media.LineSegment segment = new System.Windows.Media.LineSegment();
          segment.Point = tip;
          shaft.Segments.Add(segment);
          geometry.Figures.Add(shaft);

          PathFigure head = new PathFigure();
          head.StartPoint = tip;
          segment = new System.Windows.Media.LineSegment();
          segment.Point = wing1;
          head.Segments.Add(segment);
          segment = new System.Windows.Media.LineSegment();
          segment.Point = wing2;
          head.Segments.Add(segment);
          segment = new System.Windows.Media.LineSegment();
          segment.Point = tip;
          head.Segments.Add(segment);
          geometry.Figures.Add(head);
          geometry.Freeze();

          path.Data = geometry;
          // The passed brush is replaced by a solid brush of the pen's color without tint and
          // shade, so the head triangle is filled in the line's own color.
          brush = CreateSolidBrush(pen.GetColor());
          ApplyFill(brush, path);
          ApplyStroke(pen, path);
          return;
        }
      case ElementKind.Picture:
        {
          BeginDraw(node);
          PictureNode picture = node as PictureNode;
          BoxNode box = node as BoxNode;
          Rectangle rectangle = node.Element() as Rectangle;
          SpreadsheetWpfConverter.SetBoundsFromIntRect(rectangle, box.Bounds());
          // A picture with an image keeps its ImageBrush fill; only pictures without an image take
          // the passed brush.
          if (!picture.HasImage())
            ApplyFill(brush, rectangle);
          ApplyStroke(pen, rectangle);
          return;
        }
      case ElementKind.Line:
        {
          // Lines need a pen; without one nothing is attached.
          if (pen == null)
            return;
          BeginDraw(node);
          LineNode lineNode = node as LineNode;
          Line line = node.Element() as Line;
          SpreadsheetWpfConverter.SetLinePoints(line, lineNode.X1(), lineNode.Y1(), lineNode.X2(), lineNode.Y2());
          ApplyStroke(pen, line);
          return;
        }
      case ElementKind.Polygon:
        {
          // Polygons, rectangles and groups draw only when at least one of brush and pen is
          // present.
          if (brush == null && pen == null)
            return;
          BeginDraw(node);
          PolygonNode polygonNode = node as PolygonNode;
          Polygon polygon = node.Element() as Polygon;
          SpreadsheetWpfConverter.SetPolygonPoints(polygon, polygonNode.Points());
          ApplyFill(brush, polygon);
          ApplyStroke(pen, polygon);
          return;
        }
      case ElementKind.Rectangle:
      case ElementKind.Group:
        {
          if (brush == null && pen == null)
            return;
          BoxNode box = node as BoxNode;
          int left = box.Left();
          int top = box.Top();
          int width = box.Width();
          int height = box.Height();
          // When a DrawingHost drawing context is open, the rectangle is drawn straight into it.
          // No Rectangle element is created or attached, so the node stays without an element.
          if (HasDrawingContext())
          {
            // There width and height grow by one only when both brush and pen are set; a lone
            // brush fills the exact size, and a lone pen strokes a box one pixel wider and taller.
            FillOutlinedRoundRect(brush, pen, left, top, width, height);
            return;
          }
          BeginDraw(node);
          Rectangle rectangle = node.Element() as Rectangle;
          // With a pen the element grows by one pixel each way: a 10 by 10 box becomes 11 by 11,
          // the same size as the drawing-context path. A brush-only rectangle keeps its size.
          if (pen != null)
          {
            width++;
            height++;
          }
          SpreadsheetWpfConverter.SetCanvasBounds(rectangle, left, top, width, height);
          ApplyFill(brush, rectangle);
          ApplyStroke(pen, rectangle);
          return;
        }
      case ElementKind.ColumnHeader:
      case ElementKind.Chart:
      case ElementKind.RowHeader:
      case ElementKind.SheetTab:
      case ElementKind.ColumnDividerTop:
      case ElementKind.ColumnDividerBottom:
      case ElementKind.ColumnDividerMiddle:
      case ElementKind.RowDividerLeft:
      case ElementKind.RowDividerRight:
      case ElementKind.RowDividerMiddle:
      case ElementKind.FrozenColumnHeader:
        {
          // Header, chart and divider kinds go to the decorator with the node as a CenterableCell;
          // no element is created or attached for them here.
          CenterableCell target = node as CenterableCell;
          Decorator().Draw(target, brush, pen);
          return;
        }
      case ElementKind.TabScrollButton:
        {
          BeginDraw(node);
          BoxNode box = node as BoxNode;
          var scrollButton = node.Element() as SpreadsheetGear.Windows.Controls.SheetTabScrollButton;
          // The pressed state is copied on every draw, and the button is one pixel larger than the
          // box each way, matching outlined rectangles.
          scrollButton.IsPressed = node.IsPressed();
          SpreadsheetWpfConverter.SetCanvasBounds(scrollButton, box.Left(), box.Top(), box.Width() + 1, box.Height() + 1);
          return;
        }
      case ElementKind.Band:
        {
          BeginDraw(node);
          BandNode band = node as BandNode;
          double top = band.Top();
          // A band spans the current element's full width from x 0; only its top and height come
          // from the node.
          double width = currentElement.Width;
          double height = band.Height();
          DrawingHost sheet = node.Element() as DrawingHost;
          SpreadsheetWpfConverter.SetCanvasBounds(sheet, 0d, top, width, height);
          return;
        }
      case ElementKind.Panes:
        {
          // Panes are not attached here; the main canvas is only moved to the pane's scroll
          // position, so the PaneHost must already exist from EndGroup.
          PaneNode pane = node as PaneNode;
          PaneHost host = node.Element() as PaneHost;
          Canvas canvas = host.MainCanvas();
          SpreadsheetWpfConverter.SetCanvasPosition(canvas, pane.ScrollX(), pane.ScrollY());
          return;
        }
      default:
        return;
    }
  }

  internal override ᤆ CreateState(UIElement node)
  {
    // The four kinds that RenderShape backs with a DrawingHost report the Canvas state; every
    // other kind reports Element.
    switch (node.Kind())
    {
      case ElementKind.Worksheet:
      case ElementKind.Cursor:
      case ElementKind.Band:
      case ElementKind.Page:
        return ᤆ.Canvas;
    }
    return ᤆ.Element;
  }

  internal override int SaveState()
  {
    // The number of children in the current panel, or 0 when the current element is not a panel.
    return HasChildren() ? Children().Count : 0;
  }

  internal override void EndDraw(UIElement node)
  {
    // This mirrors BeginDraw: only an attached node is removed, and the flag is cleared so a later
    // BeginDraw adds it again.
    if (node.IsAttached())
    {
      RemoveChild(node.Element() as System.Windows.UIElement);
      node.SetAttached(false);
    }
  }

  internal override void Flush()
  {
    // Removes every child of the current panel, node elements and immediate shapes alike; nothing
    // happens when the current element is not a panel.
    if (HasChildren())
      Children().Clear();
  }

  internal override void MoveOrigin(int first, int last)
  {
  }

  internal override void ResetDrawing()
  {
    // An empty stack leaves every field unchanged. Otherwise the saved parent is restored, and the
    // child's context is closed: currentSheet still refers to the child when CloseContext runs,
    // because it is reassigned only afterwards.
    if (elementStack.Count > 0)
    {
      currentElement = elementStack.Pop();
      currentPanel = currentElement as Panel;
      children = currentPanel != null ? currentPanel.Children : null;
      if (currentSheet != null && drawingContext != null)
        currentSheet.CloseContext();

      // A restored DrawingHost is given a new context through OpenContext, not AppendContext,
      // whichever mode it was first opened with.
      currentSheet = currentElement as DrawingHost;
      drawingContext = currentSheet != null ? currentSheet.OpenContext() : null;
    }
  }

  internal override void BeginGroup(UIElement node)
  {
    // For container kinds, the panel that was current while the group was filled is invalidated
    // for measure before ResetDrawing makes its parent current again.
    switch (node.Kind())
    {
      case ElementKind.Worksheet:
      case ElementKind.Cursor:
      case ElementKind.Band:
      case ElementKind.Region:
      case ElementKind.TabStrip:
      case ElementKind.Overlay:
      case ElementKind.Page:
        if (currentPanel != null)
          currentPanel.InvalidateMeasure();
        break;
    }

    ResetDrawing();
  }

  internal override void EndGroup(UIElement node)
  {
    // The element is created if needed, sized from the node, then made current through SetTag.
    // Only the kinds handled below push onto the stack; any other kind returns without changing
    // the target.
    RenderShape(node);
    switch (node.Kind())
    {
      case ElementKind.Worksheet:
        {
          SheetNode sheetNode = node as SheetNode;
          CellBounds bounds = sheetNode.Bounds();
          DrawingHost sheet = node.Element() as DrawingHost;
          SpreadsheetWpfConverter.SetBoundsFromIntRect(sheet, bounds);
          // AppendsContent chooses AppendContext over OpenContext for the DrawingHost's drawing
          // context.
          SetTag(sheet, node.AppendsContent());
          return;
        }
      case ElementKind.Cursor:
        {
          CursorNode cursorNode = node as CursorNode;
          CellBounds bounds = cursorNode.Bounds();
          DrawingHost sheet = node.Element() as DrawingHost;
          SpreadsheetWpfConverter.SetBoundsFromIntRect(sheet, bounds);
          SetTag(sheet, node.AppendsContent());
          return;
        }
      case ElementKind.Panes:
        {
          PaneNode pane = node as PaneNode;
          PaneHost host = node.Element() as PaneHost;
          PaneLayer layer = pane.Layer();
          CellBounds bounds = pane.Bounds();
          CellBounds clip = pane.ClipBounds();
          switch (layer)
          {
            case PaneLayer.Main:
              {
                Canvas canvas = host.MainCanvas();
                SpreadsheetWpfConverter.SetBoundsFromIntRect(canvas, bounds);
                // Frozen panes also get element bounds from their clip rectangle in addition to
                // their normal bounds.
                if (node is PaneNode.FrozenPane)
                  SpreadsheetWpfConverter.SetElementBoundsFromIntRect(canvas, clip);
                SetTag(canvas);
                return;
              }
            case PaneLayer.Left:
              {
                Canvas canvas = host.LeftCanvas();
                SpreadsheetWpfConverter.SetBoundsFromIntRect(canvas, bounds);
                SetTag(canvas);
                return;
              }
            case PaneLayer.Top:
              {
                Canvas canvas = host.TopCanvas();
                SpreadsheetWpfConverter.SetBoundsFromIntRect(canvas, bounds);
                SetTag(canvas);
                return;
              }
            case PaneLayer.Whole:
              {
                // The Whole layer sizes the host itself, both ways, and makes the host current
                // rather than one of its canvases.
                SpreadsheetWpfConverter.SetBoundsFromIntRect(host, bounds);
                SpreadsheetWpfConverter.SetElementBoundsFromIntRect(host, bounds);
                SetTag(host);
                return;
              }
          }
          return;
        }
      case ElementKind.Band:
        {
          DrawingHost sheet = node.Element() as DrawingHost;
          SetTag(sheet, node.AppendsContent());
          return;
        }
      case ElementKind.Region:
        {
          RegionNode region = node as RegionNode;
          Panel panel = node.Element() as Panel;
          CellBounds bounds = region.Bounds();
          SpreadsheetWpfConverter.SetBoundsFromIntRect(panel, bounds);
          SetTag(panel);
          return;
        }
      case ElementKind.Overlay:
        {
          Panel panel = node.Element() as Panel;
          // Overlay and page fill the current element from its origin; the current element is
          // still the parent here, because SetTag has not run yet.
          SpreadsheetWpfConverter.SetCanvasBounds(panel, 0d, 0d, currentElement.Width, currentElement.Height);
          SetTag(panel);
          return;
        }
      case ElementKind.Page:
        {
          DrawingHost sheet = node.Element() as DrawingHost;
          SpreadsheetWpfConverter.SetCanvasBounds(sheet, 0d, 0d, currentElement.Width, currentElement.Height);
          SetTag(sheet, node.AppendsContent());
          return;
        }
      case ElementKind.TabStrip:
        {
          TabStripNode strip = node as TabStripNode;
          Panel panel = node.Element() as Panel;
          SpreadsheetWpfConverter.SetBoundsFromIntRect(panel, strip.Bounds());
          SpreadsheetWpfConverter.SetElementBoundsFromIntRect(panel, strip.Bounds());
          SetTag(panel);
          return;
        }
    }
  }

  internal override void SetTag(object element)
  {
    SetTag(element, false);
  }

  /// <summary>
  /// The current element is saved even when null, and element becomes current. An argument that is
  /// not a FrameworkElement leaves every target field null.
  /// </summary>
  private void SetTag(object element, bool appendContent)
  {
    elementStack.Push(currentElement);
    currentElement = element as FrameworkElement;
    currentPanel = currentElement as Panel;
    children = currentPanel != null ? currentPanel.Children : null;

    // A DrawingHost opens its context here, so every primitive switches to immediate drawing until
    // ResetDrawing closes it.
    currentSheet = currentElement as DrawingHost;
    if (currentSheet != null)
      drawingContext = appendContent ? currentSheet.AppendContext() : currentSheet.OpenContext();
    else
      drawingContext = null;
  }

  internal override void ApplyShapeFormat(CenterableCell target)
  {
    Decorator().Add(target);
  }

  internal override void ConvertPoint(float angle, ref double x, ref double y)
  {
    ColorIndexes.Rotate(angle, ref x, ref y);
  }

  internal override double ComputeScale(float angle, double width, double height)
  {
    return ColorIndexes.Scale(angle, width, height);
  }

  internal override double MeasureShape(CenterableCell target)
  {
    // Uses the shared font list, so a list returned earlier by BuildFontInfoList is overwritten;
    // the result is the primary font's line height.
    FontInfo.FontInfoList fonts = BuildFontInfoList(target.Runs());
    FontInfo font = SpreadsheetWpfConverter.PrimaryFont(fonts);
    return font.LineHeight();
  }

  internal override ChartItem ResolveDefaultBrush(ViewBrushKind kind)
  {
    // View brushes are used only when not printing and a view is set; kinds not listed below, and
    // every request while printing, go to the base renderer. Listed kinds that return null give no
    // brush at all.
    if (MethodIsProcessingWorkbookView())
    {
      switch (kind)
      {
        case ViewBrushKind.SelectionBorder:
        case ViewBrushKind.SelectionBorderInner:
        case ViewBrushKind.SelectionBorderOuter:
        case ViewBrushKind.CopyBorder:
        case ViewBrushKind.FillHandle:
          // The three selection border kinds, the copy border and the fill handle share the
          // selection border brush.
          return MethodWPFBrush(SelectionBorderBrush());
        case ViewBrushKind.Control:
          return MethodWPFBrush(WorkbookView().ControlBrush);
        case ViewBrushKind.None:
        case ViewBrushKind.Background:
        case ViewBrushKind.Cell:
        case ViewBrushKind.Shadow:
        case ViewBrushKind.Highlight:
        case ViewBrushKind.Frozen:
        case ViewBrushKind.Header:
        case ViewBrushKind.HeaderHighlight:
          return null;
        case ViewBrushKind.Gridline:
          return MethodWPFBrush(WorkbookView().GridlineBrush);
        case ViewBrushKind.Selection:
          return MethodWPFBrush(SelectionBrush());
        case ViewBrushKind.SheetExtra:
          return MethodWPFBrush(WorkbookView().SheetExtraBrush);
        case ViewBrushKind.Window:
          return MethodWPFBrush(WorkbookView().WindowBrush);
      }
    }
    return base.ResolveDefaultBrush(kind);
  }

  internal override ChartItem CreateFillBrush(SpreadsheetGear.Shapes.IFillFormat fill, GeometryHandle shape)
  {
    // Every fill variant goes through CreateFill; only the pattern variant forwards a
    // tint-and-shade flag, the others pass false.
    return CreateFill(fill, new ShapeFormatting.ShapeFormat(shape, true, false));
  }

  internal override ChartItem CreateFillBrushStyled(SpreadsheetGear.Shapes.IFillFormat fill, ShapeFormatting options)
  {
    return CreateFill(fill, new ShapeFormatting.ShapeFormat(options));
  }

  internal override ChartItem CreateGradientBrush(SpreadsheetGear.Shapes.IFillFormat fill, IntPoint[] points, bool stretch)
  {
    return CreateFill(fill, new ShapeFormatting.ShapeFormat(points, stretch));
  }

  internal override ChartItem CreatePatternBrush(SpreadsheetGear.Shapes.IFillFormat fill, CellBounds rectangle, bool grayScale, bool blackAndWhite, bool color_tint_and_shade)
  {
    return CreateFill(fill, color_tint_and_shade, new ShapeFormatting.ShapeFormat(new RectFModel(rectangle), grayScale, blackAndWhite));
  }

  internal override ChartItem CreateLinearBrush(HatchCode style, Color foreColor, Color backColor)
  {
    // Produces a solid brush of backColor with tint and shade off; CreateRadialBrush produces the
    // same color with them on.
    return CreateSolidBrush(backColor);
  }

  internal override ChartItem CreateRadialBrush(HatchCode style, Color foreColor, Color backColor)
  {
    return CreateTransparentBrush(backColor);
  }

  internal override ChartItem CreateSolidBrush(Color color)
  {
    return ToBrush(color, false);
  }

  internal override ChartItem CreateTransparentBrush(Color color)
  {
    return ToBrush(color, true);
  }

  internal override ShapeData CreateLayoutFor(double size, RectFModel bounds)
  {
    return base.GetOwner().GetLayoutFor(size, bounds);
  }

  internal override GeometryHandle CreateDefaultStyle()
  {
    // Immediate drawing gets a PathShape with no source; otherwise the owner creates the shape.
    if (HasDrawingContext())
      return new PathShape(null);

    return base.GetOwner().CreateShape();
  }

  internal override LineFormat ResolveBorderPen(ViewPenKind kind)
  {
    // Pens follow the same rule as brushes. Selection pens get thickness 3, the resizer and thick
    // control pens get 2, and the rest get 1; the None, Hidden, Outline and Inner kinds give no
    // pen.
    if (MethodIsProcessingWorkbookView())
    {
      switch (kind)
      {
        case ViewPenKind.Control:
          return MethodWPFPen(WorkbookView().ControlBorderBrush);
        case ViewPenKind.None:
        case ViewPenKind.Hidden:
        case ViewPenKind.Outline:
        case ViewPenKind.Inner:
          return null;
        case ViewPenKind.ControlThick:
          return MethodWPFPen(WorkbookView().ControlBorderBrush, 2d);
        case ViewPenKind.Selection:
          return MethodWPFPen(SelectionBorderBrush(), 3d);
        case ViewPenKind.Resizer:
          return MethodWPFPen(ResizerBrush(), 2d);
        case ViewPenKind.Window:
          return MethodWPFPen(WorkbookView().WindowBrush);
        case ViewPenKind.WindowText:
          return MethodWPFPen(WorkbookView().WindowTextBrush);
      }
    }
    return base.ResolveBorderPen(kind);
  }

  internal override LineFormat CreatePen(Color color)
  {
    return CreatePenWidth(color, 1f);
  }

  internal override LineFormat CreatePenWidth(Color color, float width)
  {
    // A solid pen with flat caps and a miter join; MethodWPFPen resolves the color with tint and
    // shade before the factory builds it.
    return MethodWPFPen(color, width, PenLineCap.Flat, PenLineJoin.Miter, SpreadsheetGear.Shapes.LineDashStyle.Solid);
  }

  internal override LineFormat CreatePenFromLine(SpreadsheetGear.Shapes.ILineFormat lineFormat)
  {
    return MethodWPFPen(lineFormat);
  }

  internal override LineFormat CreateDashedPen(SpreadsheetGear.Shapes.ILineFormat lineFormat, float maximumWeight, ArrowKind lineCap, FlipKind lineJoin)
  {
    // The converter maps the arrow kind to a pen cap and the flip kind to a line join before the
    // weight-capped pen is built.
    return MethodWPFPen(lineFormat, maximumWeight, SpreadsheetWpfConverter.ToPenLineCap(lineCap), SpreadsheetWpfConverter.ToPenLineJoin(lineJoin));
  }

  internal override bool SupportsAlpha()
  {
    // Alpha support is reported from the converter's antialiasing setting.
    return SpreadsheetWpfConverter.IsAntialiased();
  }

  internal override void DrawPolyline(LineFormat pen, IntPoint[] points, int startIndex, int numPoints, float tension)
  {
    // A null pen draws nothing. With a context the point range becomes an open path geometry;
    // otherwise a Polyline over the same range is added to the current children.
    if (pen != null)
    {
      if (HasDrawingContext())
      {
        Pen wpfPen = SpreadsheetWpfConverter.CreateLinePen(pen);
        PathGeometry geometry = SpreadsheetWpfConverter.CreatePathGeometryRange(points, startIndex, numPoints, false);
        MethodWPFDrawGeometry(null, wpfPen, geometry);
        return;
      }
      Polyline polyline = MethodWPFPolyline(points, startIndex, numPoints);
      ApplyStroke(pen, polyline);
    }
  }

  internal override void FillRegion(ChartItem brush, CellBounds rectangle)
  {
    // FillRegion fills the ellipse inscribed in the rectangle.
    FillEllipse(brush, rectangle.Left(), rectangle.Top(), rectangle.Width(), rectangle.Height());
  }

  internal override void FillEllipse(ChartItem brush, int left, int top, int width, int height)
  {
    if (brush != null)
    {
      if (HasDrawingContext())
      {
        MethodWPFDrawEllipse(SpreadsheetWpfConverter.GetFillBrush(brush), null, left, top, width, height);
        return;
      }
      Ellipse ellipse = MethodWPFEllipse(left, top, width, height);
      ApplyFill(brush, ellipse);
    }
  }

  internal override void FillOutlined(ChartItem brush, LineFormat pen, CellBounds rectangle)
  {
    FillRoundedRect(brush, pen, rectangle.Left(), rectangle.Top(), rectangle.Width(), rectangle.Height());
  }

  internal override void FillRoundedRect(ChartItem brush, LineFormat pen, int left, int top, int width, int height)
  {
    // Fill and stroke together go into one ellipse; with only one of them, the fill and stroke
    // helpers are called in turn, and each does nothing for its null argument, so two nulls draw
    // nothing.
    if (brush != null && pen != null)
    {
      if (HasDrawingContext())
      {
        MethodWPFDrawEllipse(SpreadsheetWpfConverter.GetFillBrush(brush), SpreadsheetWpfConverter.CreateLinePen(pen), left, top, width, height);
        return;
      }
      Ellipse ellipse = MethodWPFEllipse(left, top, width, height);
      ApplyFill(brush, ellipse);
      ApplyStroke(pen, ellipse);
      return;
    }
    FillEllipse(brush, left, top, width, height);
    DrawEllipse(pen, left, top, width, height);
  }

  internal override void DrawRect(LineFormat pen, CellBounds rectangle)
  {
    DrawEllipse(pen, rectangle.Left(), rectangle.Top(), rectangle.Width(), rectangle.Height());
  }

  internal override void DrawEllipse(LineFormat pen, int left, int top, int width, int height)
  {
    if (pen != null)
    {
      if (HasDrawingContext())
      {
        MethodWPFDrawEllipse(null, SpreadsheetWpfConverter.CreateLinePen(pen), left, top, width, height);
        return;
      }
      Ellipse ellipse = MethodWPFEllipse(left, top, width, height);
      ApplyStroke(pen, ellipse);
    }
  }

  internal override void DrawPath(LineFormat pen, LineSegment segment)
  {
    DrawArc(pen, segment.ᜀ(), segment.ᜂ(), segment.ᜁ(), segment.ᜃ());
  }

  internal override void DrawArc(LineFormat pen, int x1, int y1, int x2, int y2)
  {
    // With a context the line goes through MethodWPFDrawLine, which shifts odd-width pens by half
    // a pixel. Otherwise a new Line is added on each call without being tied to any node, so only
    // Flush removes it.
    if (pen != null)
    {
      if (HasDrawingContext())
      {
        MethodWPFDrawLine(SpreadsheetWpfConverter.CreateLinePen(pen), x1, y1, x2, y2);
        return;
      }
      StrokeStyle settings = SpreadsheetWpfConverter.AsLineFormatAdapter(pen).Settings();
      Line line = new Line();
      DoubleCollection dashes = settings.Dashes;
      line.X1 = x1;
      line.Y1 = y1;
      line.X2 = x2;
      line.Y2 = y2;
      line.Stroke = settings.Brush;
      if (dashes != null && dashes.Count > 0)
      {
        line.StrokeDashArray = SpreadsheetWpfConverter.PassThroughDashes(dashes);
        line.StrokeDashCap = settings.DashCap;
        line.StrokeDashOffset = settings.DashOffset;
      }
      // Only values that differ from a WPF Shape's defaults (flat caps, miter join, miter limit
      // 10, thickness 1) are written, so default lines carry no local values. The miter limit is
      // checked only when the join stays miter.
      if (settings.EndCap != PenLineCap.Flat)
        line.StrokeEndLineCap = settings.EndCap;
      if (settings.StartCap != PenLineCap.Flat)
        line.StrokeStartLineCap = settings.StartCap;
      if (settings.LineJoin != PenLineJoin.Miter)
        line.StrokeLineJoin = settings.LineJoin;
      else if (settings.MiterLimit != 10d)
        line.StrokeMiterLimit = settings.MiterLimit;
      if (settings.Thickness != 1d)
        line.StrokeThickness = settings.Thickness;
      AddChild(line);
    }
  }

  internal override void DrawCurve(LineFormat pen, IntPoint[] points)
  {
    if (pen != null)
    {
      if (HasDrawingContext())
      {
        Pen wpfPen = SpreadsheetWpfConverter.CreateLinePen(pen);
        PathGeometry geometry = SpreadsheetWpfConverter.CreatePathGeometry(points, false);
        MethodWPFDrawGeometry(null, wpfPen, geometry);
        return;
      }
      Polyline polyline = MethodWPFPolyline(points);
      ApplyStroke(pen, polyline);
    }
  }

  internal override void FillShape(ChartItem brush, GeometryHandle path)
  {
    // With a context the path's frozen geometry is drawn directly; otherwise the Path element
    // taken from the handle is added to the current children and filled.
    if (HasDrawingContext())
    {
      MethodWPFDrawGeometry(SpreadsheetWpfConverter.GetFillBrush(brush), null, SpreadsheetWpfConverter.GetFrozenGeometry(path));
      return;
    }
    Path wpfPath = SpreadsheetWpfConverter.GetPathOrNull(path);
    AddChild(wpfPath);
    ApplyFill(brush, wpfPath);
  }

  internal override void FillAndOutlineShape(ChartItem brush, LineFormat pen, GeometryHandle path)
  {
    // Same split as FillShape, applying both fill and stroke in one draw or on one Path element.
    if (HasDrawingContext())
    {
      MethodWPFDrawGeometry(SpreadsheetWpfConverter.GetFillBrush(brush), SpreadsheetWpfConverter.CreateLinePen(pen), SpreadsheetWpfConverter.GetFrozenGeometry(path));
      return;
    }
    Path wpfPath = SpreadsheetWpfConverter.GetPathOrNull(path);
    AddChild(wpfPath);
    ApplyFill(brush, wpfPath);
    ApplyStroke(pen, wpfPath);
  }

  internal override void OutlineShape(LineFormat pen, GeometryHandle path)
  {
    if (HasDrawingContext())
    {
      MethodWPFDrawGeometry(null, SpreadsheetWpfConverter.CreateLinePen(pen), SpreadsheetWpfConverter.GetFrozenGeometry(path));
      return;
    }
    Path wpfPath = SpreadsheetWpfConverter.GetPathOrNull(path);
    AddChild(wpfPath);
    ApplyStroke(pen, wpfPath);
  }

  internal override void FillPolygon(ChartItem brush, IntPoint[] points)
  {
    if (brush != null)
    {
      if (HasDrawingContext())
      {
        MethodWPFDrawGeometry(SpreadsheetWpfConverter.GetFillBrush(brush), null, SpreadsheetWpfConverter.CreatePathGeometry(points, true));
        return;
      }
      Polygon polygon = MethodWPFPolygon(points);
      ApplyFill(brush, polygon);
    }
  }

  internal override void FillOutlinedPolygon(ChartItem brush, LineFormat pen, IntPoint[] points)
  {
    // The same pattern as the ellipse helpers: one polygon for fill and stroke together, otherwise
    // the separate helpers, each of which skips a null argument.
    if (brush != null && pen != null)
    {
      if (HasDrawingContext())
      {
        MethodWPFDrawGeometry(SpreadsheetWpfConverter.GetFillBrush(brush), SpreadsheetWpfConverter.CreateLinePen(pen), SpreadsheetWpfConverter.CreatePathGeometry(points, true));
        return;
      }
      Polygon polygon = MethodWPFPolygon(points);
      ApplyFill(brush, polygon);
      ApplyStroke(pen, polygon);
      return;
    }
    FillPolygon(brush, points);
    DrawPolygon(pen, points);
  }

  internal override void DrawPolygon(LineFormat pen, IntPoint[] points)
  {
    if (pen != null)
    {
      if (HasDrawingContext())
      {
        MethodWPFDrawGeometry(null, SpreadsheetWpfConverter.CreateLinePen(pen), SpreadsheetWpfConverter.CreatePathGeometry(points, true));
        return;
      }
      Polygon polygon = MethodWPFPolygon(points);
      ApplyStroke(pen, polygon);
    }
  }

  internal override void FillBounds(ChartItem brush, CellBounds rectangle)
  {
    // FillBounds fills a rectangle, unlike FillRegion, which fills an ellipse.
    FillSegment(brush, rectangle.Left(), rectangle.Top(), rectangle.Width(), rectangle.Height());
  }

  internal override void FillSegment(ChartItem brush, int left, int top, int width, int height)
  {
    // A brush-only fill keeps the exact size; only stroked rectangles are enlarged.
    if (brush != null)
    {
      if (HasDrawingContext())
      {
        MethodWPFDrawRectangle(SpreadsheetWpfConverter.GetFillBrush(brush), null, left, top, width, height);
        return;
      }
      Rectangle rectangle = MethodWPFRectangle(left, top, width, height);
      ApplyFill(brush, rectangle);
    }
  }

  internal override void FillOutlinedRect(ChartItem brush, LineFormat pen, CellBounds rectangle)
  {
    FillOutlinedRoundRect(brush, pen, rectangle.Left(), rectangle.Top(), rectangle.Width(), rectangle.Height());
  }

  internal override void FillOutlinedRoundRect(ChartItem brush, LineFormat pen, int left, int top, int width, int height)
  {
    // With both set, width and height grow by one before drawing, so 10 by 10 becomes 11 by 11.
    // Otherwise FillSegment fills the exact size and DrawSegment adds the pixel itself, so a lone
    // pen draws the same box as the combined case.
    if (brush != null && pen != null)
    {
      width++;
      height++;
      if (HasDrawingContext())
      {
        MethodWPFDrawRectangle(SpreadsheetWpfConverter.GetFillBrush(brush), SpreadsheetWpfConverter.CreateLinePen(pen), left, top, width, height);
        return;
      }
      Rectangle rectangle = MethodWPFRectangle(left, top, width, height);
      ApplyFill(brush, rectangle);
      ApplyStroke(pen, rectangle);
      return;
    }
    FillSegment(brush, left, top, width, height);
    DrawSegment(pen, left, top, width, height);
  }

  internal override void DrawBounds(LineFormat pen, CellBounds rectangle)
  {
    DrawSegment(pen, rectangle.Left(), rectangle.Top(), rectangle.Width(), rectangle.Height());
  }

  internal override void DrawSegment(LineFormat pen, int left, int top, int width, int height)
  {
    if (pen != null)
    {
      width++;
      height++;
      if (HasDrawingContext())
      {
        MethodWPFDrawRectangle(null, SpreadsheetWpfConverter.CreateLinePen(pen), left, top, width, height);
        return;
      }
      Rectangle rectangle = MethodWPFRectangle(left, top, width, height);
      ApplyStroke(pen, rectangle);
    }
  }

  internal override bool IsClipped(CellBounds rectangle)
  {
    // Every rectangle is reported as clipped.
    return true;
  }

  internal override void ClipTo(CellBounds rectangle)
  {
    // Clips exist only in the drawing context; each push needs a matching ResetClip, which pops
    // whatever was pushed last. Without a context nothing happens.
    if (HasDrawingContext())
    {
      RectangleGeometry clip = new RectangleGeometry();
      clip.Rect = SpreadsheetWpfConverter.ToWpfRectFromInt(rectangle);
      clip.Freeze();
      ActiveContext().PushClip(clip);
    }
  }

  internal override void ClipToAll(List<CellBounds> regions)
  {
  }

  internal override void ResetClip()
  {
    if (HasDrawingContext())
      ActiveContext().Pop();
  }

  internal override void SetClip(CellBounds rectangle)
  {
    // With a context this pushes a clip just as ClipTo does, and needs a ResetClip to match;
    // otherwise the converter sets the rectangle as the current element's element bounds.
    if (HasDrawingContext())
    {
      ClipTo(rectangle);
      return;
    }
    if (currentElement != null)
      SpreadsheetWpfConverter.SetElementBoundsFromIntRect(currentElement, rectangle);
  }

  internal override void SetOffset(float x, float y, bool relative)
  {
  }

  private BrushFactory Factory()
  {
    return brushFactory;
  }

  private Brush SelectionBrush()
  {
    // Selection, selection border and resizer brushes come from the view's properties through
    // MethodWPFHatchBrush: the fill becomes 0.375 opaque and the borders and resizer 0.65 when the
    // view still uses the plain system color.
    return MethodWPFHatchBrush(WorkbookView().RangeSelectionBrush, SystemColors.HighlightColor, 0.375);
  }

  private Brush SelectionBorderBrush()
  {
    return MethodWPFHatchBrush(WorkbookView().RangeSelectionBorderBrush, SystemColors.WindowTextColor, 0.65);
  }

  private Brush ResizerBrush()
  {
    return MethodWPFHatchBrush(WorkbookView().RowColumnResizerBrush, SystemColors.WindowTextColor, 0.65);
  }

  private ShapeDecorator Decorator()
  {
    return decorator;
  }

  private bool MethodIsProcessingWorkbookView()
  {
    // Returns false whenever printing, even when a view is set.
    return !base.IsPrinting() && HasWorkbookView();
  }

  private System.Windows.Shapes.Ellipse MethodWPFEllipse(int left, int top, int width, int height)
  {
    // These helpers create a new element on every call, place or fill it with points, and add it
    // to the current children; callers then apply fill or stroke.
    var ellipse = new System.Windows.Shapes.Ellipse();
    SpreadsheetWpfConverter.SetCanvasBounds(ellipse, left, top, width, height);
    AddChild(ellipse);
    return ellipse;
  }

  System.Windows.Shapes.Polyline MethodWPFPolyline(IntPoint[] points)
  {
    var polyline = new System.Windows.Shapes.Polyline();
    SpreadsheetWpfConverter.SetPolylinePoints(polyline, points);
    AddChild(polyline);
    return polyline;
  }

  System.Windows.Shapes.Polyline MethodWPFPolyline(IntPoint[] points, int startIndex, int numPoints)
  {
    var polyline = new System.Windows.Shapes.Polyline();
    polyline.Points = SpreadsheetWpfConverter.CreatePointCollectionRange(points, startIndex, numPoints);
    AddChild(polyline);
    return polyline;
  }

  System.Windows.Shapes.Polygon MethodWPFPolygon(IntPoint[] points)
  {
    var polygon = new System.Windows.Shapes.Polygon();
    SpreadsheetWpfConverter.SetPolygonPoints(polygon, points);
    AddChild(polygon);
    return polygon;
  }

  private System.Windows.Shapes.Rectangle MethodWPFRectangle(int left, int top, int width, int height)
  {
    var rectangle = new System.Windows.Shapes.Rectangle();
    SpreadsheetWpfConverter.SetCanvasBounds(rectangle, left, top, width, height);
    AddChild(rectangle);
    return rectangle;
  }

  private void MethodWPFDrawEllipse(System.Windows.Media.Brush brush, System.Windows.Media.Pen pen, int left, int top, int width, int height)
  {
    // The radii use integer halves: width 7 gives halfWidth 3 and a center at left + 3, so the
    // drawn ellipse is 6 wide; even sizes are exact.
    var halfWidth = width/2;
    var halfHeight = height/2;
    var center = new Point(left+halfWidth, top+halfHeight);
    ActiveContext().DrawEllipse(brush, pen, center, halfWidth, halfHeight);
  }

  void MethodWPFDrawGeometry(System.Windows.Media.Brush brush, System.Windows.Media.Pen pen, System.Windows.Media.Geometry geometry)
  {
    ActiveContext().DrawGeometry(brush, pen, geometry);
  }

  void MethodWPFDrawLine(System.Windows.Media.Pen pen, int x1, int y1, int x2, int y2)
  {
    var start = new Point(x1, y1);
    var end = new Point(x2, y2);

    // In centered pixel mode, an odd-width pen on integer coordinates straddles two pixels, so it
    // is shifted half a pixel: thickness % 2 / 2 gives 0.5 for widths 1 and 3 and 0 for width 2.
    // Vertical lines move in X, horizontal lines in Y, a single point in both; diagonal lines stay
    // as they are.
    if (FirstPixelOfLine() == LinePixelMode.Centered)
    {
      double adjustment = pen.Thickness % 2d / 2d;
      if (adjustment != 0) //pen is odd
      {
        if (x1 == x2) //vertical
        {
          start.X += adjustment;
          end.X += adjustment;
        }
        if (y1 == y2) //horizontal
        {
          start.Y += adjustment;
          end.Y += adjustment;
        }
      }
    }
    ActiveContext().DrawLine(pen, start, end);
  }

  void MethodWPFDrawRectangle(System.Windows.Media.Brush brush, System.Windows.Media.Pen pen, int left, int top, int width, int height)
  {
    // In centered mode, the clamped rect is inset by half a pixel on each side for odd-width pens:
    // (0, 0, 10, 10) with a 1-pixel pen becomes (0.5, 0.5, 9, 9), which keeps the stroke's outer
    // edge on the original bounds.
    var rect = SpreadsheetWpfConverter.CreateClampedRect(left, top, width, height);
    if (pen != null)
    {
      if (FirstPixelOfLine() == LinePixelMode.Centered)
      {
        double adjustment = pen.Thickness % 2d / 2d;
        if (adjustment != 0) //pen is odd
        {
          rect.X += adjustment;
          rect.Y += adjustment;
          rect.Width -= (adjustment*2);
          rect.Height -= (adjustment*2);
        }
      }
    }
    ActiveContext().DrawRectangle(brush, pen, rect);
  }

  private ChartItem CreateFill(SpreadsheetGear.Shapes.IFillFormat fillFormat, ShapeFormatting.ShapeFormat context)
  {
    return CreateFill(fillFormat, false, context);
  }

  private ChartItem CreateFill(SpreadsheetGear.Shapes.IFillFormat fillFormat, bool apply_tint_and_shade, ShapeFormatting.ShapeFormat context)
  {
    // Invisible fills give null. Fill types not listed, and solid-like fills whose color has zero
    // alpha, also give null, so the primitives that check the brush draw no fill.
    if (fillFormat.Visible)
    {
      switch (fillFormat.Type)
      {
        case SpreadsheetGear.Shapes.FillType.Gradient:
          {
            var gradientFormat = fillFormat as GradientFillFormat;
            var style = gradientFormat.GradientStyle();

            // Rectangular gradients need a shape path; without one they fall back to radial.
            if (style == GradientSpec.Kind.Rectangular && !context.HasShapePath())
            {
              style = GradientSpec.Kind.Radial;
            }

            switch (style)
            {
              case GradientSpec.Kind.Rectangular: return Factory().CreateFill(new RadialFillVariantB.RadialFillBuilderB(fillFormat, apply_tint_and_shade, context));
              case GradientSpec.Kind.Radial: return Factory().CreateFill(new RadialGradientFill.RadialGradientFillBuilder(fillFormat, apply_tint_and_shade, context));
              case GradientSpec.Kind.Path: return Factory().CreateFill(new RadialFillVariantA.RadialFillBuilderA(fillFormat, apply_tint_and_shade, context));
              // Linear and any other style use the linear builder.
              default: return Factory().CreateFill(new LinearGradientFill.LinearGradientFillBuilder(fillFormat, apply_tint_and_shade, context));
            }
          }

        case SpreadsheetGear.Shapes.FillType.Solid:
        case SpreadsheetGear.Shapes.FillType.Patterned:
        case SpreadsheetGear.Shapes.FillType.Textured:
        case SpreadsheetGear.Shapes.FillType.Picture:
        case SpreadsheetGear.Shapes.FillType.Background:
          {
            Color color;
            // Solid, pattern, texture, picture and background fills all reduce to a single solid
            // color here, tinted only when requested.
            if(apply_tint_and_shade)
              color = ShapeColors.GetTintedColor(fillFormat);
            else
              color = ShapeColors.GetColor(fillFormat);
            if (color.A > 0)
              return CreateSolidBrush(color);
            break;
          }
      }
    }

    return null;
  }

  private ChartItem MethodWPFBrush(System.Windows.Media.Brush brush)
  {
    // A null WPF brush maps to null; otherwise the brush is wrapped in a BrushColorSource.
    if (brush != null)
    {
      var be = new BrushColorSource(brush);
      be.Dispose();
      return be;
    }
    return null; 
  }

  private LineFormat MethodWPFPen(System.Windows.Media.Brush brush)
  {
    return MethodWPFPen(brush, 1.0);
  }

  private LineFormat MethodWPFPen(System.Windows.Media.Brush brush, double thickness)
  {
    // The pen is frozen before it is returned; a null brush gives no pen.
    if (brush != null)
    {
      var ape = new LineFormatAdapter(brush, thickness);
      ape.FreezePen();
      return ape;
    }
    return null;
  }

  private LineFormat MethodWPFPen(Color color, double width, System.Windows.Media.PenLineCap lineCap, System.Windows.Media.PenLineJoin lineJoin, SpreadsheetGear.Shapes.LineDashStyle dashStyle)
  {
    color = ResolveColor(color, true);
    return Factory().CreatePen(color, width, lineCap, lineJoin, dashStyle);
  }

  private LineFormat MethodWPFPen(SpreadsheetGear.Shapes.ILineFormat fill)
  {      
    // The default cap of 1584 on the line weight is used with flat caps and a miter join.
    return MethodWPFPen(fill, 1584f, PenLineCap.Flat, PenLineJoin.Miter);
  }

  private LineFormat MethodWPFPen(SpreadsheetGear.Shapes.ILineFormat lineFormat, float maximumWeight, PenLineCap startLineCap, PenLineJoin lineJoin)
  {
    // Invisible lines and colors with zero alpha give no pen, so callers that check the pen skip
    // the stroke.
    if (lineFormat.Visible)
    {
      Color color = ShapeColors.GetColor(lineFormat, false);
      if (color.A > 0)
      {
        double weight = lineFormat.Weight;
        // Limit the maximum weight so we never draw something that's too unsightly.
        double max = Math.Min(maximumWeight, weight);

        // Make sure we don't floor to 0.
        int thickness = base.GetOwner().ToPixels(max);
        thickness = Math.Max(thickness, 1);

        // The dash style passes to the factory unchanged.
        SpreadsheetGear.Shapes.LineDashStyle dashStyle = lineFormat.DashStyle;
        return MethodWPFPen(color, thickness, startLineCap, lineJoin, dashStyle);
      }
    }
    return null;
  }

  private System.Windows.Media.Brush MethodWPFHatchBrush(System.Windows.Media.Brush brush, System.Windows.Media.Color color, double opacity)
  {
    // Only an opaque SolidColorBrush whose color equals the given system color is replaced, by a
    // new brush of that color at the given opacity. Custom colors, brushes with their own opacity,
    // non-solid brushes and null pass through unchanged.
    var scb = brush as System.Windows.Media.SolidColorBrush;

    if (scb != null && scb.Opacity == 1)
    {
      if (scb.Color.Equals(color))
      {
        brush = new System.Windows.Media.SolidColorBrush(color);
        brush.Opacity = opacity;
      }
    }
    return brush;
  }
}
