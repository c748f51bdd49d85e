/*
 * Builds worksheet drawing shapes, writes them to a record stream, and lays out and saves them.
 * ShapeSerializer reads a shape's header record into ShapeImpl fields. It writes free-floating
 * shapes, and groups with their children, as nested containers; any other shape is skipped and a
 * flag on the record writer is raised. GroupAnchor holds the two rectangles that place group
 * children. ShapeCollection is the sheet-facing list: its readers validate and load shapes lazily,
 * and each Add method builds a shape through CreateShape, stamps fixed drawing properties and
 * places it in layer 3. The remaining ShapeImpl members scale child layout, widen print and note
 * ranges, save comment content and apply per-type default properties.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using SpreadsheetGear;
using SpreadsheetGear.Shapes;
using PropertyId = PropertyBag.PropertyId;
using ObjectOptions = DrawingObject.ObjectOptions;
using RecordType = RecordIO.RecordType;
using IRecordReader = RecordIO.IRecordReader;

partial class DrawingShapes : IHandlerRegistry
{
  internal partial class ShapeImpl : IShape, IShapeList, IShapeCollection, IHandlerRegistry, ITextBody.ITextHost, IShapeSet
  {
    /// <summary>
    /// Static helpers that move a shape's header and its sub-records between ShapeImpl fields and
    /// the record stream; ReadShape reads the same Shape record layout that WriteShape produces.
    /// </summary>
    internal class ShapeSerializer
    {
      /// <summary>
      /// Reads the Shape record header: the record instance holds the shape kind, followed by an
      /// Int32 id and UInt32 flags. The id is registered with the worksheet before the flags are
      /// read.
      /// </summary>
      internal static void ReadShape(ShapeImpl shape, IRecordReader reader)
      {
        shape._type = (ShapeKind)reader.GetRecordInstance();
        // Both id fields start out equal to the id read from the stream.
        shape._id = shape._shapeID = reader.ReadInt32();
        shape.Worksheet.RegisterShapeId(shape._shapeID);
        shape._flags = (ShapeFlags)reader.ReadUInt32();
      }

      /// <summary>
      /// A shape with no client anchor of its own counts as free floating, so this is false only
      /// when a client anchor exists and reports otherwise.
      /// </summary>
      internal static Boolean IsFreeFloating(ShapeImpl shape)
      {
        return
          shape._clientAnchor == null ||
          shape._clientAnchor.IsFreeFloating()
          ;
      }

      /// <summary>
      /// Output order for a group: GroupContainer opens, then a ShapeContainer holding the
      /// GroupShape, Shape, properties, anchor, client data, object and text records. The
      /// ShapeContainer closes, each child is written recursively, and the GroupContainer closes. A
      /// plain shape gets only the ShapeContainer.
      /// </summary>
      internal static void WriteShape(ShapeImpl shape, IRecordReader writer)
      {
        if (IsFreeFloating(shape))
        {
          Boolean isGroup =
            (shape._flags & ShapeFlags.Group) != 0
            ;
          if (isGroup)
          {
            // Opening the group container before the shape container lets the children written
            // after the shape container closes still fall inside the group.
            writer.BeginContainer(RecordType.GroupContainer, 0);
          }
          writer.BeginContainer(RecordType.ShapeContainer, 0);
          if (isGroup)
          {
            // The group's "to" rectangle is written in the order left, top, bottom, right, which
            // differs from the left, top, width, height order used to build it; a reader must use
            // the same order.
            writer.BeginRecord(RecordType.GroupShape, 1, 0);
            GroupAnchor groupAnchor = shape._groupAnchor;
            writer.WriteInt32(groupAnchor.ToLeft());
            writer.WriteInt32(groupAnchor.ToTop());
            writer.WriteInt32(groupAnchor.ToBottom());
            writer.WriteInt32(groupAnchor.ToRight());
            writer.EndRecord();
          }
          // The shape kind goes into the record instance, which ReadShape casts back to ShapeKind.
          writer.BeginRecord(RecordType.Shape, 2, (Int32)shape._type);
          writer.WriteInt32(shape._id);
          writer.WriteUInt32((UInt32)shape._flags);
          writer.EndRecord();
          // Every shape except the patriarch has its property bag prepared before it is written;
          // the patriarch's bag is written as stored.
          if (!shape.IsPatriarch)
          {
            shape._properties.Prepare(false);
          }
          PropertyBag.Item.PropertyWriter.Write(
            shape._properties,
            writer
            );
          // The anchor record is chosen as follows: a client anchor wins; otherwise a
          // Child-flagged shape writes its "from" rectangle as a ChildAnchor; a shape with neither
          // writes no anchor record.
          if (shape._clientAnchor != null)
          {
            shape._clientAnchor.Write(
              writer
              );
          }
          else if ((shape._flags & ShapeFlags.Child) != 0)
          {
            // A ChildAnchor holds the "from" side of the GroupAnchor, while the GroupShape record
            // holds the "to" side; both use the left, top, bottom, right order.
            writer.BeginRecord(RecordType.ChildAnchor, 0, 0);
            GroupAnchor childAnchor = shape._groupAnchor;
            writer.WriteInt32(childAnchor.FromLeft());
            writer.WriteInt32(childAnchor.FromTop());
            writer.WriteInt32(childAnchor.FromBottom());
            writer.WriteInt32(childAnchor.FromRight());
            writer.EndRecord();
          }
          if (shape._clientData != null)
          {
            shape._clientData.Write(
              writer
              );
          }
          if (shape._obj != null)
          {
            // The object and the optional chart share one object bracket on the underlying record
            // writer, closed by Finish with ObjectEnd. A chart is written only when _obj is also
            // set.
            writer.GetRecordWriter().BeginObject();
            shape._obj.Save(
              writer.GetRecordWriter()
              );
            if (shape._chart != null)
            {
              shape._chart.Save(
                writer.GetRecordWriter(),
                true
                );
            }
            writer.GetRecordWriter().Finish(
              RecordWriter.RecordWriterMode.ObjectEnd
              );
          }
          if (shape._text != null)
          {
            ITextBody.TextSerializer.Write(
              shape._text,
              writer
              );
          }
          // Closes the ShapeContainer; a group's children follow outside it but still inside the
          // open GroupContainer.
          writer.EndContainer();
          if (isGroup)
          {
            // The child count is read once before the loop; each child goes through the same
            // free-floating test.
            for (
              Int32
                count = shape._childShapes.GetCount(),
                index = 0
                ;
              index < count;
              ++index
              )
            {
              WriteShape(
                shape._childShapes.GetAt(
                  index
                  ),
                writer
                );
            }
            writer.EndContainer();
          }
        }
        else
        {
          // A skipped shape leaves no records at all; the flag lets the record writer's owner know
          // that shapes were omitted from the output.
          writer.GetRecordWriter().HasSkippedShapes = true;
        }
      }
    }

    /// <summary>
    /// Pair of rectangles used to place grouped shapes. In LayoutChildren, a group's "to" rectangle
    /// is the coordinate space, and each child's "from" rectangle is its position within that
    /// space.
    /// </summary>
    internal class GroupAnchor
    {
      /// <summary>
      /// A child's rectangle in its parent group's coordinate space; written as the ChildAnchor
      /// record.
      /// </summary>
      BorderStyle fromAnchor;

      /// <summary>
      /// For a group, the coordinate space that its children's "from" rectangles are measured in;
      /// written in the GroupShape record.
      /// </summary>
      BorderStyle toAnchor;

      internal Int32 FromRight()
      {
        return fromAnchor.Right();
      }

      internal Int32 FromHeight()
      {
        return fromAnchor.Height();
      }

      internal Int32 FromBottom()
      {
        return fromAnchor.Bottom();
      }

      internal Int32 FromWidth()
      {
        return fromAnchor.Width();
      }

      internal Int32 FromLeft()
      {
        return fromAnchor.Left();
      }

      internal Int32 FromTop()
      {
        return fromAnchor.Top();
      }

      internal Int32 ToRight()
      {
        return toAnchor.Right();
      }

      internal Int32 ToHeight()
      {
        return toAnchor.Height();
      }

      internal Int32 ToBottom()
      {
        return toAnchor.Bottom();
      }

      internal Int32 ToWidth()
      {
        return toAnchor.Width();
      }

      internal Int32 ToLeft()
      {
        return toAnchor.Left();
      }

      internal Int32 ToTop()
      {
        return toAnchor.Top();
      }

      /// <summary>
      /// Takes both rectangles from the other anchor, replacing both sides at once.
      /// </summary>
      internal void CopyFrom(
        GroupAnchor other
        )
      {
        fromAnchor = other.fromAnchor;
        toAnchor = other.toAnchor;
      }

      /// <summary>
      /// Asks the converter for a position (third argument true) and stores it on one side. The
      /// Int32 casts truncate toward zero, so 12.9 becomes 12 and -0.5 becomes 0. Only SetLeft and
      /// SetTop are called on the chosen side.
      /// </summary>
      internal void SetPosition(
        IPointConverter converter,
        Boolean toSide
        )
      {
        Double
          x,
          y
          ;
        converter.GetPosition(
          out x,
          out y,
          true
          );
        if (toSide)
        {
          toAnchor.SetLeft((Int32)x);
          toAnchor.SetTop((Int32)y);
        }
        else
        {
          fromAnchor.SetLeft((Int32)x);
          fromAnchor.SetTop((Int32)y);
        }
      }

      /// <summary>
      /// Same pattern as SetPosition, but for size: the converter's width and height are truncated
      /// to Int32 and passed to SetWidth and SetHeight on the side chosen by toSide.
      /// </summary>
      internal void SetSize(
        IPointConverter converter,
        Boolean toSide
        )
      {
        Double
          width,
          height
          ;
        converter.GetSize(
          out width,
          out height,
          true
          );
        if (toSide)
        {
          toAnchor.SetWidth((Int32)width);
          toAnchor.SetHeight((Int32)height);
        }
        else
        {
          fromAnchor.SetWidth((Int32)width);
          fromAnchor.SetHeight((Int32)height);
        }
      }

      /// <summary>
      /// Replaces the whole "from" rectangle with one built from left, top, width and height.
      /// </summary>
      internal void SetFromRect(
        Int32 left,
        Int32 top,
        Int32 width,
        Int32 height
        )
      {
        fromAnchor =
          new BorderStyle(
            left,
            top,
            width,
            height
            );
      }

      /// <summary>
      /// Replaces the whole "to" rectangle; for a group, this is the space that LayoutChildren
      /// divides child coordinates by.
      /// </summary>
      internal void SetToRect(
        Int32 left,
        Int32 top,
        Int32 width,
        Int32 height
        )
      {
        toAnchor =
          new BorderStyle(
            left,
            top,
            width,
            height
            );
      }
    }

    internal partial class ShapeCollection : IShapes, IEnumerable
    {
      Int32 anchorRow = 0;

      Int32 anchorColumn;

      Int32 anchorOffset = 0;

      ShapeImpl parentGroup;

      Int32 modCount;

      /// <summary>
      /// Owning worksheet; each public reader asks it to load shapes before touching the child
      /// list, and the Sheet property returns it.
      /// </summary>
      Worksheet2 sheet;

      /// <summary>
      /// Reports zero when no child list exists yet, rather than failing.
      /// </summary>
      public Int32 Count
      {
        get
        {
          this.EnsureValid();
          sheet.EnsureShapesLoaded(
            false
            );
          ChildShapeList shapes = this.GetChildShapes();
          if (shapes == null)
          {
            return 0;
          }
          return shapes.GetCount();
        }
      }

      /// <summary>
      /// The bounds check goes through Count, which validates and loads again. A missing list or an
      /// index outside 0..Count-1 throws IndexOutOfRangeException; for example, with 3 shapes,
      /// index 3 throws.
      /// </summary>
      public IShape this[Int32 index]
      {
        get
        {
          this.EnsureValid();
          sheet.EnsureShapesLoaded(
            false
            );
          ChildShapeList shapes = this.GetChildShapes();
          if (
            shapes != null &&
            index >= 0 &&
            index < Count
            )
          {
            return
              shapes.GetAt(
                index
                );
          }
          throw
            new IndexOutOfRangeException(
              "Invalid shape index."
              );
        }
      }

      public ISheet Sheet
      {
        get
        {
          return
            sheet;
        }
      }

      /// <summary>
      /// Enumerates a snapshot: the children are copied into a new list first, so adding or
      /// removing shapes during enumeration does not disturb the enumerator.
      /// </summary>
      public IEnumerator GetEnumerator()
      {
        this.EnsureValid();
        sheet.EnsureShapesLoaded(
          false
          );
        List<ShapeImpl>
          list = new List<ShapeImpl>();
        ChildShapeList shapes = this.GetChildShapes();
        if (shapes != null)
        {
          shapes.CopyTo(
            list
            );
        }
        return list.GetEnumerator();
      }

      /// <summary>
      /// Allocates room for every shape in the range and lets the child list fill it while
      /// advancing found. The array is trimmed when fewer are found; for example, a range of 5 with
      /// 3 matches returns an array of length 3.
      /// </summary>
      internal ShapeImpl[] GetShapesInRange(
        ShapeRange range
        )
      {
        ShapeImpl[]
          result =
            new ShapeImpl[
              range.Count
              ];
        Int32
          found = 0;
        ChildShapeList shapes = this.GetChildShapes();
        if (shapes != null)
        {
          shapes.CollectInRange(
            range,
            result,
            ref found
            );
        }
        if (found < range.Count)
        {
          ShapeImpl[]
            trimmed =
              new ShapeImpl[
                found
                ];
          ArrayCopy.Copy(
            result,
            trimmed,
            found
            );
          result = trimmed;
        }
        return result;
      }

      /// <summary>
      /// Name lookup returns null when there is no child list; otherwise the result is whatever
      /// FindByName gives.
      /// </summary>
      public IShape this[String index]
      {
        get
        {
          this.EnsureValid();
          sheet.EnsureShapesLoaded(
            false
            );
          ChildShapeList shapes = this.GetChildShapes();
          if (shapes != null)
          {
            return shapes.FindByName(
              index
              );
          }
          return null;
        }
      }

      /// <summary>
      /// Wraps the given shapes in a ShapeRange bound to this collection's drawing; shapes are not
      /// loaded first.
      /// </summary>
      public IShapeRange GetShapeRange(
        IShape[] shapes
        )
      {
        this.EnsureValid();
        return
          new ShapeRange(
            this.GetDrawing(),
            shapes
            );
      }

      /// <summary>
      /// Building the chart and placing it are separate steps: CreateChartShape builds it, and this
      /// method adds it to layer 3.
      /// </summary>
      public IShape AddChart(
        Double left,
        Double top,
        Double width,
        Double height
        )
      {
        this.EnsureValid();
        ShapeImpl
          shape =
            this.CreateChartShape(
              left,
              top,
              width,
              height
              );
        this.GetDrawing().AddToLayer(
          shape,
          LayerKind.Layer3
          );
        return shape;
      }

      /// <summary>
      /// Creates a HostControl shape of the chart object type and attaches a ChartObject. The
      /// default chart style is applied before ApplyTypeProperties, which sets the chart property
      /// values and name when the shape's Type reports Chart.
      /// </summary>
      internal ShapeImpl CreateChartShape(
        Double left,
        Double top,
        Double width,
        Double height
        )
      {
        ShapeImpl
          shape =
            this.CreateShape(
              DrawingObject.ObjType.Chart,
              ShapeKind.HostControl,
              ObjectOptions.Locked | ObjectOptions.Print | ObjectOptions.AutoLine,
              left,
              top,
              width,
              height,
              true
              );
        shape._chart =
          new ChartObject(
            this.GetDrawing(),
            shape
            );
        shape._chart.ApplyStyle(
          ChartStyle.Default
          );
        shape.ApplyTypeProperties(
          false
          );
        return shape;
      }

      /// <summary>
      /// Builds the chart shape with a zero rectangle and false for the last CreateShape argument.
      /// All chart state comes from the reader, and the shape is not added to a layer here, unlike
      /// AddChart.
      /// </summary>
      internal void LoadChartShape(RecordWriter reader)
      {
        ShapeImpl
          shape =
            this.CreateShape(
              DrawingObject.ObjType.Chart,
              ShapeKind.HostControl,
              ObjectOptions.Locked | ObjectOptions.Print | ObjectOptions.AutoLine,
              0d,
              0d,
              0d,
              0d,
              false
              );
        shape._chart =
          new ChartObject(
            this.GetDrawing(),
            shape
            );
        shape._chart.Load(
          reader
          );
        shape.ApplyTypeProperties(
          false
          );
      }

      /// <summary>
      /// Builds the drawing side of a cell comment: a free-floating TextBox whose CommentText
      /// records the target row and column. Unlike CreateChartShape, it adds the shape to layer 3
      /// itself, and it returns the IComment from the text body rather than the shape.
      /// </summary>
      internal IComment CreateCommentShape(
        String text,
        Int32 row,
        Int32 column,
        Double left,
        Double top,
        Double width,
        Double height
        )
      {
        ShapeImpl
          shape =
            this.CreateShape(
              DrawingObject.ObjType.Comment,
              ShapeKind.TextBox,
              ObjectOptions.Locked | ObjectOptions.Print | ObjectOptions.AutoLine,
              left,
              top,
              width,
              height,
              false
              );
        shape._clientAnchor.SetPlacement(
          Placement.FreeFloating
          );
        shape._text =
          new
            CommentText(
              shape,
              text,
              row,
              column,
              ITextBody.TextFlags.AlignLeft | ITextBody.TextFlags.AlignTop | ITextBody.TextFlags.LockText
              );
        // Clearing first discards whatever CreateShape put in the bag, so the comment ends up with
        // exactly the values set below.
        shape._properties.Clear();
        shape._properties.SetValue(
          PropertyId.TextDirection,
          2u
          );
        shape._properties.SetValue(
          PropertyId.TextBooleans,
          524296u
          );
        shape._properties.SetValue(
          PropertyId.ConnectionSiteType,
          0u
          );
        shape._properties.SetValue(
          PropertyId.FillColor,
          134217808u
          );
        shape._properties.SetValue(
          PropertyId.FillBackColor,
          134217808u
          );
        shape._properties.SetValue(
          PropertyId.FillBooleans,
          1048592u
          );
        shape._properties.SetValue(
          PropertyId.LineColor,
          134217792u
          );
        shape._properties.SetValue(
          PropertyId.ShadowColor,
          0u
          );
        shape._properties.SetValue(
          PropertyId.ShadowBooleans,
          196611u
          );
        shape._properties.SetValue(
          PropertyId.GroupShapeBooleans,
          131074u
          );
        this.GetDrawing().AddToLayer(
          shape,
          LayerKind.Layer3
          );
        return
          shape._text.GetComment();
      }

      /// <summary>
      /// Reads the whole file into memory, and closes it, before the shape is created.
      /// FileShare.Read lets other readers open the file at the same time. The file name is passed
      /// on with the data.
      /// </summary>
      public IShape AddPicture(
        String filename,
        Double left,
        Double top,
        Double width,
        Double height
        )
      {
        this.EnsureValid();
        var
          stream =
            new
              FileStream(
                filename,
                FileMode.Open,
                FileAccess.Read,
                FileShare.Read
                );
        Byte[]
          data = null;
        IShape
          picture = null;
        using
          (stream)
        {
          // The buffer is sized from the stream length cast to Int32, and a single Read call is
          // asked to fill it.
          Int32 length = (Int32)stream.Length;
          data = new Byte[length];
          stream.Read(data, 0, length);
        }
        picture =
          this.CreatePictureShape(
            filename,
            data,
            left,
            top,
            width,
            height
            );
        // AddToLayer receives the picture through IShapeList, so the object returned by
        // CreatePictureShape must implement that interface.
        this.GetDrawing().AddToLayer(
          (IShapeList)picture,
          LayerKind.Layer3
          );
        return picture;
      }

      /// <summary>
      /// Same as the file overload, but the picture gets String.Empty as its name and the caller's
      /// array is passed on directly.
      /// </summary>
      public IShape AddPicture(
        Byte[] pictureData,
        Double left,
        Double top,
        Double width,
        Double height
        )
      {
        this.EnsureValid();
        IShape
          picture =
            this.CreatePictureShape(
              String.Empty,
              pictureData,
              left,
              top,
              width,
              height
              );
        this.GetDrawing().AddToLayer(
          (IShapeList)picture,
          LayerKind.Layer3
          );
        return picture;
      }

      /// <summary>
      /// The object type and shape kind both come from the AutoShapeType. ApplyAutoShapeProperties
      /// then layers its values on top of what CreateShape set, without clearing first.
      /// </summary>
      public IShape AddShape(
        AutoShapeType type,
        Double left,
        Double top,
        Double width,
        Double height
        )
      {
        this.EnsureValid();
        ShapeImpl
          shape =
            this.CreateShape(
              DrawingShapes.GetAutoShapeObjType(type),
              DrawingShapes.GetAutoShapeKind(type),
              ObjectOptions.Locked | ObjectOptions.Print | ObjectOptions.AutoFill | ObjectOptions.AutoLine,
              left,
              top,
              width,
              height,
              true
              );
        shape.ApplyAutoShapeProperties(type);
        this.GetDrawing().AddToLayer(
          shape,
          LayerKind.Layer3
          );
        return shape;
      }

      /// <summary>
      /// Normalizes the endpoints so the rectangle grows right and down, and records each swap as a
      /// flip flag. Example: (100, 10) to (40, 50) gives left 40, width 60 and FlipHorizontal; y is
      /// already ordered, so top 10, height 40, no vertical flip.
      /// </summary>
      public IShape AddLine(
        Double beginX,
        Double beginY,
        Double endX,
        Double endY
        )
      {
        this.EnsureValid();
        ShapeFlags flip = 0;
        if (beginX > endX)
        {
          Double swapX = beginX;
          beginX = endX;
          endX = swapX;
          flip |= ShapeFlags.FlipHorizontal;
        }
        if (beginY > endY)
        {
          Double swapY = beginY;
          beginY = endY;
          endY = swapY;
          flip |= ShapeFlags.FlipVertical;
        }
        ShapeImpl
          line =
            this.CreateShape(
              DrawingObject.ObjType.Line,
              ShapeKind.Line,
              ObjectOptions.Locked | ObjectOptions.Print | ObjectOptions.AutoFill | ObjectOptions.AutoLine,
              beginX,
              beginY,
              endX - beginX,
              endY - beginY,
              true
              );
        // The flip bits are ORed in after CreateShape, so any flags it already set are kept.
        line._flags |=
          flip;
        // The bag is cleared so the line keeps only the three values set next.
        line.Properties.Clear();
        line.Properties.SetValue(
          PropertyId.TextBooleans,
          524296u
          );
        line.Properties.SetValue(
          PropertyId.FillBooleans,
          1048576u
          );
        line.Properties.SetValue(
          PropertyId.LineColor,
          134217792u
          );
        this.GetDrawing().AddToLayer(
          line,
          LayerKind.Layer3
          );
        return line;
      }

      /// <summary>
      /// Each supported control type gets its own options, placement, text body and property
      /// values. Any other type throws InvalidOperationException before anything is added to the
      /// drawing. Every branch creates a HostControl shape with true as the last CreateShape
      /// argument.
      /// </summary>
      public IShape AddFormControl(
        FormControlType type,
        Double left,
        Double top,
        Double width,
        Double height
        )
      {
        this.EnsureValid();
        ShapeImpl
          control;
        switch (type)
        {
          case FormControlType.CheckBox:
            control =
              this.CreateShape(
                ShapeImpl.GetFormControlObjType(type),
                ShapeKind.HostControl,
                ObjectOptions.Locked | ObjectOptions.Print,
                left,
                top,
                width,
                height,
                true
                );
            // The check box's anchor placement is changed to Move. It gets a text body named after
            // the control, with its text vertically centered.
            control._clientAnchor.SetPlacement(
              Placement.Move
              );
            control._text =
              new
                ITextBody(
                  control,
                  control.Name
                  );
            control._text.SetVerticalAlignment(
              VAlign.Center
              );
            control._properties.SetValue(
              PropertyId.ProtectionBooleans,
              16777472u
              );
            control._properties.SetValue(
              PropertyId.WrapText,
              1u
              );
            control._properties.SetValue(
              PropertyId.TextDirection,
              2u
              );
            control._properties.SetValue(
              PropertyId.TextBooleans,
              1703944u
              );
            control._properties.SetValue(
              PropertyId.GeometryBooleans,
              2687017u
              );
            control._properties.SetValue(
              PropertyId.FillColor,
              134217792u
              );
            control._properties.SetValue(
              PropertyId.FillBackColor,
              134217793u
              );
            control._properties.SetValue(
              PropertyId.FillBooleans,
              1048576u
              );
            control._properties.SetValue(
              PropertyId.LineColor,
              134217793u
              );
            control._properties.SetValue(
              PropertyId.LineWidth,
              1u
              );
            control._properties.SetValue(
              PropertyId.LineBooleans,
              524288u
              );
            control._properties.SetValue(
              PropertyId.ShadowBooleans,
              131072u
              );
            break;
          case FormControlType.DropDown:
          case FormControlType.ListBox:
            // Drop-down and list box share one branch; only FillColor and FillBooleans differ
            // between them, chosen by isDropDown.
            Boolean
              isDropDown = type == FormControlType.DropDown;
            control =
              this.CreateShape(
                ShapeImpl.GetFormControlObjType(type),
                ShapeKind.HostControl,
                ObjectOptions.Locked | ObjectOptions.Print | ObjectOptions.AutoLine,
                left,
                top,
                width,
                height,
                true
                );
            control._clientAnchor.SetPlacement(
              Placement.Move
              );
            control._properties.SetValue(
              PropertyId.ProtectionBooleans,
              17039620u
              );
            control._properties.SetValue(
              PropertyId.TextBooleans,
              524296u
              );
            control._properties.SetValue(
              PropertyId.FillColor,
              isDropDown ? 134217792u : 134217793u
              );
            control._properties.SetValue(
              PropertyId.FillBackColor,
              134217793u
              );
            control._properties.SetValue(
              PropertyId.FillBooleans,
              isDropDown ? 1048576u : 1048592u
              );
            control._properties.SetValue(
              PropertyId.LineColor,
              134217792u
              );
            control._properties.SetValue(
              PropertyId.LineBooleans,
              524296u
              );
            control._properties.SetValue(
              PropertyId.ShadowBooleans,
              131072u
              );
            break;
          // Unlike the other controls, the button's options omit Print, and its anchor placement
          // is left as CreateShape set it. Its text is centered both ways.
          case FormControlType.ButtonControl:
            control =
              this.CreateShape(
                ShapeImpl.GetFormControlObjType(type),
                ShapeKind.HostControl,
                ObjectOptions.Locked | ObjectOptions.AutoLine,
                left,
                top,
                width,
                height,
                true
                );
            control._text =
              new
                ITextBody(
                  control,
                  control.Name
                  );
            control._text.SetHorizontalAlignment(
              HAlign.Center
              );
            control._text.SetVerticalAlignment(
              VAlign.Center
              );
            control._properties.SetValue(
              PropertyId.ProtectionBooleans,
              16777472u
              );
            control._properties.SetValue(
              PropertyId.WrapText,
              1u
              );
            control._properties.SetValue(
              PropertyId.TextDirection,
              2u
              );
            control._properties.SetValue(
              PropertyId.TextBooleans,
              1703944u
              );
            control._properties.SetValue(
              PropertyId.FillColor,
              134217795u
              );
            control._properties.SetValue(
              PropertyId.FillBackColor,
              134217795u
              );
            control._properties.SetValue(
              PropertyId.FillBooleans,
              1114129u
              );
            break;
          // The label gets a text body with its default alignment and keeps the anchor placement
          // that CreateShape set.
          case FormControlType.Label:
            control =
              this.CreateShape(
                ShapeImpl.GetFormControlObjType(type),
                ShapeKind.HostControl,
                ObjectOptions.Locked | ObjectOptions.Print | ObjectOptions.AutoLine,
                left,
                top,
                width,
                height,
                true
                );
            control._text =
              new
                ITextBody(
                  control,
                  control.Name
                  );
            control._properties.SetValue(
              PropertyId.ProtectionBooleans,
              16777472u
              );
            control._properties.SetValue(
              PropertyId.WrapText,
              1u
              );
            control._properties.SetValue(
              PropertyId.TextDirection,
              2u
              );
            control._properties.SetValue(
              PropertyId.TextBooleans,
              1703944u
              );
            control._properties.SetValue(
              PropertyId.FillColor,
              134217792u
              );
            control._properties.SetValue(
              PropertyId.FillBackColor,
              134217793u
              );
            control._properties.SetValue(
              PropertyId.FillBooleans,
              1048576u
              );
            control._properties.SetValue(
              PropertyId.LineColor,
              134217792u
              );
            control._properties.SetValue(
              PropertyId.LineBooleans,
              524296u
              );
            control._properties.SetValue(
              PropertyId.ShadowBooleans,
              131072u
              );
            break;
          // Scroll bar and spinner share one branch, but only the scroll bar has its placement
          // changed to Move. Neither gets a text body.
          case FormControlType.ScrollBar:
          case FormControlType.Spinner:
            control =
              this.CreateShape(
                ShapeImpl.GetFormControlObjType(type),
                ShapeKind.HostControl,
                ObjectOptions.Locked | ObjectOptions.Print | ObjectOptions.AutoFill | ObjectOptions.AutoLine,
                left,
                top,
                width,
                height,
                true
                );
            if (
              type ==
              FormControlType.ScrollBar
              )
            {
              control._clientAnchor.SetPlacement(
                Placement.Move
                );
            }
            control._properties.SetValue(
              PropertyId.ProtectionBooleans,
              17039620u
              );
            control._properties.SetValue(
              PropertyId.TextBooleans,
              524296u
              );
            break;
          default:
            // The message names the enum value, as in "Adding FormControlType.<name> not
            // supported."
            throw
              new
                InvalidOperationException(
                  ("Adding FormControlType." +
                    type) + (" not supported.")
                  );
        }
        // Reached only by the cases that break, so control is always assigned here.
        this.GetDrawing().AddToLayer(
          control,
          LayerKind.Layer3
          );
        return control;
      }
    }

    /// <summary>
    /// Maps this child's "from" rectangle out of its parent group's "to" space into bounds.
    /// Example: group to-rect (0, 0, 1000, 500), child from-rect (250, 100, 500, 250), bounds (10,
    /// 20, 200, 100) give left 60, top 40, width 100, height 50. Nothing is laid out when any group
    /// or bounds dimension is zero or negative.
    /// </summary>
    internal void LayoutChildren(
      IShapeLayouter layouter,
      TextMetricsBase metrics,
      ref BorderStyle bounds
      )
    {
      // Requires a parent group; the parent's "to" rectangle is the space that the child's
      // coordinates are expressed in.
      GroupAnchor
        parentAnchor =
          _parentGroup
            ._groupAnchor
        ;
      Double
        groupLeft = parentAnchor.ToLeft(),
        groupTop = parentAnchor.ToTop(),
        groupWidth = parentAnchor.ToWidth(),
        groupHeight = parentAnchor.ToHeight(),
        childLeft = _groupAnchor.FromLeft(),
        childTop = _groupAnchor.FromTop(),
        childWidth = _groupAnchor.FromWidth(),
        childHeight = _groupAnchor.FromHeight(),
        boundsLeft = bounds.Left(),
        boundsTop = bounds.Top(),
        boundsWidth = bounds.Width(),
        boundsHeight = bounds.Height()
        ;
      // The positive-size check guards the divisions below. When it fails, this shape and all of
      // its descendants are skipped.
      if (
        groupWidth > 0d &&
        groupHeight > 0d &&
        boundsWidth > 0d &&
        boundsHeight > 0d
        )
      {
        // Each value is scaled and then truncated toward zero by the Int32 cast, so fractional
        // results are dropped rather than rounded.
        Int32
          left =
            (Int32)(
              ((childLeft - groupLeft) /
                groupWidth) *
              boundsWidth +
              boundsLeft
              ),
          top =
            (Int32)(
              ((childTop - groupTop) /
                groupHeight) *
              boundsHeight +
              boundsTop
              ),
          width =
            (Int32)(
              (childWidth / groupWidth) *
              boundsWidth
              ),
          height =
            (Int32)(
              (childHeight / groupHeight) *
              boundsHeight
              );
        BorderStyle
          childBounds =
            new
              BorderStyle(
                left,
                top,
                width,
                height
                );
        // The same scaled rectangle is passed for both rectangle arguments of LayoutShape.
        layouter.LayoutShape(
          metrics,
          this,
          childBounds,
          childBounds
          );
        // A nested group lays out its own children inside the rectangle just computed, so scaling
        // compounds down the tree.
        if (_childShapes != null)
        {
          _childShapes.LayoutChildren(
            layouter,
            metrics,
            ref childBounds
            );
        }
      }
    }

    /// <summary>
    /// Widens the print range to cover this shape's anchored cells. A comment counts only when the
    /// page setup prints comments in place; other shapes count when PrintObject is set. A shape
    /// with no client anchor of its own leaves the range unchanged.
    /// </summary>
    internal void FillClientAnchor(
      ref Range2 range
      )
    {
      if (
        IsComment
        ? Worksheet.GetPageSetup().PrintComments ==
            PrintLocation.InPlace
        : PrintObject
        )
      {
        ClientAnchor
          anchor =
            _clientAnchor;
        if (anchor != null)
        {
          // Both ends are resolved before their rows and columns are read, so the range is widened
          // with resolved values.
          anchor.ResolveFrom();
          anchor.ResolveTo();
          range.ExpandToRect(
            anchor.FromRow(),
            anchor.FromColumn(),
            anchor.ToRow(),
            anchor.ToColumn()
            );
        }
      }
    }

    /// <summary>
    /// Grows the given cell bounds to include the note's cell, and does nothing when there is no
    /// note. Example: rows 2..5 with the note on row 8 become rows 2..8.
    /// </summary>
    internal void ExpandNoteBounds(
      ref Int32 firstRow,
      ref Int32 firstColumn,
      ref Int32 lastRow,
      ref Int32 lastColumn
      )
    {
      CommentText
        note =
          Note;
      if (note != null)
      {
        Int32
          row = note.GetRow(),
          column = note.GetColumn()
          ;
        if (row < firstRow)
        {
          firstRow = row;
        }
        if (row > lastRow)
        {
          lastRow = row;
        }
        if (column < firstColumn)
        {
          firstColumn = column;
        }
        if (column > lastColumn)
        {
          lastColumn = column;
        }
      }
    }

    /// <summary>
    /// Returns -1 when the shape has no object record. SaveContent passes this id along when saving
    /// a comment.
    /// </summary>
    internal Int32 ObjID
    {
      get {
        if (_obj != null)
        {
          return _obj.GetObjId();
        }
        return -1;
      }
    }

    /// <summary>
    /// Creates the text body on first use and caches it in _text, so later calls return the same
    /// instance. Comment shapes get a CommentText and all others a plain ITextBody, both with a
    /// null name.
    /// </summary>
    internal ITextBody GetOrCreateText2()
    {
      if (_text != null)
      {
        return _text;
      }
      return
        _text =
          Type !=
          ShapeType.Comment ?
          new
            ITextBody(
              this,
              (String)null
              ) :
          new
            CommentText(
              this,
              (String)null
              );
    }

    /// <summary>
    /// Removes the child, and when it was the last one, drops the child list and removes this group
    /// too, passing notify on. Requires _childShapes to be non-null.
    /// </summary>
    internal void RemoveChildShape(
      ShapeImpl child,
      Boolean notify
      )
    {
      _childShapes.Remove(
        child
        );
      if (_childShapes.GetCount() == 0)
      {
        _childShapes = null;
        this.RemoveShape(
          notify
          );
      }
    }

    /// <summary>
    /// Only marks the shape with _unsupported; it is not removed from any list or layer here.
    /// </summary>
    public void Unregister()
    {
      _unsupported = true;
    }

    /// <summary>
    /// Removal from the sheet is done by moving the shape to layer 2, not by deleting it.
    /// </summary>
    public void RemoveFromSheet()
    {
      this.SetShapeLayer(
        LayerKind.Layer2
        );
    }

    /// <summary>
    /// Does the same layer move as RemoveFromSheet; the event arguments are not read.
    /// </summary>
    public void Register(
      IShapeEventArgs args
      )
    {
      this.SetShapeLayer(
        LayerKind.Layer2
        );
    }

    /// <summary>
    /// Saves a comment's content under this shape's ObjID, then recurses through a group's children
    /// in order. A shape with the Group flag must have a child list.
    /// </summary>
    internal void SaveContent(
      RecordWriter writer
      )
    {
      Boolean isGroup =
        (_flags & ShapeFlags.Group) != 0
        ;
      if (_text != null && _text.GetComment() != null)
      {
        _text.GetComment().Save(
          writer,
          ObjID
          );
      }
      if (isGroup)
      {
        for (
          Int32
            count = _childShapes.GetCount(),
            index = 0
            ;
          index < count;
          ++index
          )
        {
          _childShapes.GetAt(
            index
            ).SaveContent(
            writer
            );
        }
      }
    }

    /// <summary>
    /// Only the AutoShape and Chart types are handled; any other type leaves the property bag
    /// unchanged. When skipName is true, an existing shape name is left in place.
    /// </summary>
    void ApplyTypeProperties(
      Boolean skipName
      )
    {
      PropertyBag.Item
        properties =
          _properties;
      switch (Type)
      {
        case ShapeType.AutoShape:
          this.ApplyAutoShapeProperties(
            AutoShapeType
            );
          break;
        case ShapeType.Chart:
          properties.SetValue(
            PropertyId.ProtectionBooleans,
            17039620u
            );
          properties.SetValue(
            PropertyId.TextBooleans,
            524296u
            );
          properties.SetValue(
            PropertyId.FillColor,
            134217806u
            );
          properties.SetValue(
            PropertyId.FillBooleans,
            1048592u
            );
          if (!skipName)
          {
            // The name combines a fixed prefix with the object id, so id 3 gives "Chart 3". Obj
            // must be set when this runs.
            properties.SetString(
              PropertyId.ShapeName,
              "Chart " + Obj.GetObjId()
              );
          }
          properties.SetValue(
            PropertyId.GroupShapeBooleans,
            131072u
            );
          break;
      }
    }

    /// <summary>
    /// Sets fixed default values by shape family without clearing the bag first, so earlier values
    /// are overwritten only where keys match. Callouts differ in how many adjust values they set: 1
    /// and 2 set two, 3 adds a third, and 4 sets four.
    /// </summary>
    internal void ApplyAutoShapeProperties(
      AutoShapeType type
      )
    {
      PropertyBag.Item
        properties =
          _properties;
      switch (type)
      {
        case AutoShapeType.Arc:
        case AutoShapeType.DoubleBracket:
        case AutoShapeType.DoubleBrace:
        case AutoShapeType.LeftBracket:
        case AutoShapeType.RightBracket:
        case AutoShapeType.LeftBrace:
        case AutoShapeType.RightBrace:
          properties.SetValue(
            PropertyId.TextBooleans,
            524296u
            );
          properties.SetValue(
            PropertyId.FillColor,
            134217793u
            );
          properties.SetValue(
            PropertyId.FillBooleans,
            1048576u
            );
          properties.SetValue(
            PropertyId.LineColor,
            134217792u
            );
          break;
        case AutoShapeType.UpArrow:
        case AutoShapeType.DownArrow:
        case AutoShapeType.UpDownArrow:
        case AutoShapeType.VerticalScroll:
          properties.SetValue(
            PropertyId.TextFlow,
            5u
            );
          properties.SetValue(
            PropertyId.TextBooleans,
            524296u
            );
          properties.SetValue(
            PropertyId.FillColor,
            134217793u
            );
          properties.SetValue(
            PropertyId.LineColor,
            134217792u
            );
          break;
        case AutoShapeType.LineCallout1:
        case AutoShapeType.LineCallout2:
        case AutoShapeType.LineCallout1AccentBar:
        case AutoShapeType.LineCallout2AccentBar:
        case AutoShapeType.LineCallout1NoBorder:
        case AutoShapeType.LineCallout2NoBorder:
        case AutoShapeType.LineCallout1BorderandAccentBar:
        case AutoShapeType.LineCallout2BorderandAccentBar:
          properties.SetValue(
            PropertyId.TextBooleans,
            524296u
            );
          properties.SetValue(
            PropertyId.Adjust2Value,
            36720u
            );
          properties.SetValue(
            PropertyId.Adjust4Value,
            16200u
            );
          properties.SetValue(
            PropertyId.FillColor,
            134217793u
            );
          properties.SetValue(
            PropertyId.LineColor,
            134217792u
            );
          properties.SetValue(
            PropertyId.CalloutBooleans,
            786436u
            );
          break;
        case AutoShapeType.LineCallout3:
        case AutoShapeType.LineCallout3AccentBar:
        case AutoShapeType.LineCallout3NoBorder:
        case AutoShapeType.LineCallout3BorderandAccentBar:
          properties.SetValue(
            PropertyId.TextBooleans,
            524296u
            );
          properties.SetValue(
            PropertyId.Adjust2Value,
            36720u
            );
          properties.SetValue(
            PropertyId.Adjust4Value,
            16200u
            );
          properties.SetValue(
            PropertyId.Adjust6Value,
            16200u
            );
          properties.SetValue(
            PropertyId.FillColor,
            134217793u
            );
          properties.SetValue(
            PropertyId.LineColor,
            134217792u
            );
          properties.SetValue(
            PropertyId.CalloutBooleans,
            786436u
            );
          break;
        // Four-segment callouts use a different Adjust4Value from the other callout groups and
        // also set Adjust8Value.
        case AutoShapeType.LineCallout4:
        case AutoShapeType.LineCallout4AccentBar:
        case AutoShapeType.LineCallout4NoBorder:
        case AutoShapeType.LineCallout4BorderandAccentBar:
          properties.SetValue(
            PropertyId.TextBooleans,
            524296u
            );
          properties.SetValue(
            PropertyId.Adjust2Value,
            36720u
            );
          properties.SetValue(
            PropertyId.Adjust4Value,
            33480u
            );
          properties.SetValue(
            PropertyId.Adjust6Value,
            16200u
            );
          properties.SetValue(
            PropertyId.Adjust8Value,
            16200u
            );
          properties.SetValue(
            PropertyId.FillColor,
            134217793u
            );
          properties.SetValue(
            PropertyId.LineColor,
            134217792u
            );
          properties.SetValue(
            PropertyId.CalloutBooleans,
            786436u
            );
          break;
        default:
          properties.SetValue(
            PropertyId.ProtectionBooleans,
            262144u
            );
          properties.SetValue(
            PropertyId.AnchorText,
            1u
            );
          properties.SetValue(
            PropertyId.TextDirection,
            2u
            );
          properties.SetValue(
            PropertyId.TextBooleans,
            524296u
            );
          // Only the default branch creates a ShapeStyle. It replaces any previous _style, and its
          // defaults are written into the bag after the text values above.
          _style = new ShapeStyle();
          _style.SetDefaults();
          _style.ApplyTo(
            properties
            );
          break;
      }
    }

    /// <summary>
    /// Requires this shape to have its own client anchor; a grouped child that relies on its
    /// parent's anchor cannot use this.
    /// </summary>
    internal void SetClientAnchorPosition(
      Int32 row,
      Int32 column
      )
    {
      _clientAnchor.SetPosition(
        row,
        column
        );
    }

    /// <summary>
    /// Walks up the parent groups until one has a client anchor, so a grouped child reports its
    /// top-level group's anchor. Requires this shape or one of its ancestors to have one.
    /// </summary>
    internal ClientAnchor GetClientAnchor()
    {
      if (_clientAnchor != null)
      {
        return _clientAnchor;
      }
      return
        _parentGroup.GetClientAnchor()
        ;
    }

    /// <summary>
    /// Creates the GroupAnchor on first request and caches it, so SetFromRect and SetToRect calls
    /// made through it accumulate on one object.
    /// </summary>
    internal GroupAnchor GetOrCreateGroupAnchor()
    {
      return
        _groupAnchor != null ?
        _groupAnchor :
        _groupAnchor = new GroupAnchor();
    }
  }
}
