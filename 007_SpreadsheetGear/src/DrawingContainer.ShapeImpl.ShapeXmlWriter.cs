/*
 * Reads parts of a drawing into a ShapeImpl, and keeps each shape's anchor in two forms that are
 * converted on demand. Small reader classes each hold a reader and a target shape, and their
 * methods are handed to the reader as callbacks for each element or attribute. Embedded pictures
 * are loaded once per relationship URI and shared through an image cache. Lock attributes are
 * folded into bit masks, and a graphic frame whose data names the chart namespace loads a chart
 * from its related part. ClientAnchor stores a shape's place as from/to cell markers with offsets
 * and as left, top, width and height in points, with a validity flag for each value. Getters fill
 * invalid values from valid ones, setters invalidate what they make stale, and a layout stamp lets
 * stale point values be dropped.
 */
using System;
using System.IO;
using System.Diagnostics;

using SpreadsheetGear.Shapes;
using SpreadsheetGear.IO.Packaging;

internal partial class DrawingContainer : IScopeApplier
{
  internal partial class ShapeImpl : IShape, ISelectableShapeCollection, IShapeCollection, IScopeApplier, ITextBody.IShapeHost, IShapeSet
  {
    internal partial class ShapeXmlWriter
    {
      private sealed partial class EmbeddedPictureReader
      {
        /// <summary>
        /// Handles one attribute per call. An "embed" value is resolved to a package URI and looked
        /// up in the context's image cache, so pictures that point at the same part share one
        /// CachedImage. The part is read only when the cache has no entry for that URI.
        /// </summary>
        internal void ReadEmbeddedPicture()
        {
          switch (Reader.AttributeName())
          {
            case "embed":
              Uri uri = Reader.ResolveRelationshipUri(Reader.AttributeValue());
              CachedImage image;
              if (!Reader.GetContext().ImageCache().TryGetValue(uri, out image))
              {
                IPackagePart part = Reader.GetContext().GetPart(uri);
                ImageKind kind;
                // The part's content type picks the image kind. PNG, JPEG, EMF and WMF are
                // recognized; any other type commits the shape and returns without setting a
                // picture or adding a cache entry.
                switch (part.ContentType)
                {
                  case "image/png":
                    kind = ImageKind.Value6;
                    break;

                  case "image/jpeg":
                    kind = ImageKind.Value5;
                    break;

                  case "image/x-emf":
                    kind = ImageKind.Value2;
                    break;

                  case "image/x-wmf":
                    kind = ImageKind.Value3;
                    break;

                  default:
                    Owner.Commit();
                    return;
                }

                CachedImage.DrawingWriter writer = Reader.GetContext().Workbook.GetDrawingContainer(true).drawingWriter;
                image = writer.CreateImage();
                Stream stream = part.GetStreamReader();
                byte[] data;
                using (stream)
                {
                  // The buffer is sized from the stream length, and Read may return fewer bytes
                  // than asked for. The loop therefore keeps reading at the advancing offset until
                  // the buffer is full or Read returns 0. Example: a 10-byte part read as 6 and
                  // then 4 bytes ends with offset 10.
                  data = new byte[stream.Length];
                  int offset = 0;
                  int read;
                  while (offset < data.Length && (read = stream.Read(data, offset, data.Length - offset)) > 0)
                    offset += read;
                }
                image.SetData(Owner.Worksheet, data, kind);
                // The result of Intern, not the freshly created image, is what gets cached and
                // referenced below.
                image = writer.Intern(image);
                Reader.GetContext().ImageCache().Add(uri, image);
              }

              // Counted on every use, whether the image came from the cache or was just created,
              // so each embedding shape holds its own reference.
              image.AddReference();
              Owner._properties.Set(new GradientStopHelpers(GradientStopHelpers.PropertyId.PictureId, image));

              // Checked after the picture property is set, so the shape keeps the picture whether
              // or not it is committed here.
              if (image.NeedsCommit())
                Owner.Commit();
              break;

            // Linked pictures are not loaded; the shape is committed with no image data.
            case "link":
              Owner.Commit();
              break;

            // cstate is accepted without effect, unlike unrecognized attributes, which go through
            // SkipUnknownAttribute.
            case "cstate":
              break;

            default:
              Reader.SkipUnknownAttribute();
              break;
          }
        }
      }

      /// <summary>
      /// Element callback for a picture's non-visual properties. cNvPr goes to the reader shared
      /// with other shapes and cNvPicPr to the picture-specific one; anything else is skipped as
      /// unknown.
      /// </summary>
      private sealed class NonVisualPropsReader
      {
        public IAnchorValue Reader;
        public ShapeImpl Owner;

        internal void Read()
        {
          switch (Reader.ElementName())
          {
            case "cNvPr":
              ShapeXmlWriter.ReadNonVisualSp(Owner, Reader);
              return;

            case "cNvPicPr":
              ShapeXmlWriter.ReadNonVisualPictureProps(Owner, Reader);
              return;

            default:
              Reader.SkipUnknownElement();
              return;
          }
        }
      }

      /// <summary>
      /// Reader for picture lock settings. ReadRelativeResize is an attribute callback that ignores
      /// preferRelativeResize. ReadLocks is an element callback that passes picLocks on with true
      /// as its third argument and skips extension lists.
      /// </summary>
      private sealed class PictureLocksReader
      {
        public IAnchorValue Reader;
        public ShapeImpl Owner;

        internal void ReadRelativeResize()
        {
          if (Reader.AttributeName() == "preferRelativeResize")
          {
            Reader.IgnoreAttribute();
            return;
          }
          Reader.SkipUnknownAttribute();
        }

        internal void ReadLocks()
        {
          switch (Reader.ElementName())
          {
            case "picLocks":
              ShapeXmlWriter.ReadPictureLocks(Owner, Reader, true);
              return;

            case "extLst":
              Reader.SkipElement();
              return;

            default:
              Reader.SkipUnknownElement();
              return;
          }
        }
      }

      /// <summary>
      /// Folds lock attributes into two bit masks. Each recognized attribute that reads true ORs a
      /// fixed mask into LockFlags, or into TypeLockFlags for noChangeShapeType. A false value
      /// leaves the masks unchanged, so the result depends on which locks are set and not on their
      /// order.
      /// </summary>
      private sealed class LockFlagsReader
      {
        public IAnchorValue Reader;
        public uint LockFlags;
        public uint TypeLockFlags;
        public bool SkipCrop;

        internal void Read()
        {
          switch (Reader.AttributeName())
          {
            case "noGrp":
              if (!Reader.BoolValue())
                break;

              LockFlags |= 0x00010001u;
              return;

            case "noSelect":
              if (!Reader.BoolValue())
                break;

              LockFlags |= 0x00200020u;
              return;

            case "noRot":
              if (!Reader.BoolValue())
                break;

              LockFlags |= 0x01000100u;
              return;

            case "noChangeAspect":
              if (!Reader.BoolValue())
                break;

              LockFlags |= 0x00800080u;
              return;

            case "noMove":
              if (!Reader.BoolValue())
                break;

              LockFlags |= 0x00400040u;
              return;

            case "noEditPoints":
              if (!Reader.BoolValue())
                break;

              LockFlags |= 0x00080008u;
              return;

            case "noAdjustHandles":
              if (!Reader.BoolValue())
                break;

              LockFlags |= 0x00020002u;
              return;

            // noChangeArrowheads is consumed but adds no flag.
            case "noChangeArrowheads":
              Reader.IgnoreAttribute();
              return;

            case "noChangeShapeType":
              if (!Reader.BoolValue())
                break;

              TypeLockFlags |= 0x00080008u;
              return;

            // When SkipCrop is false, the reader is marked invalid, yet a true value is still
            // recorded in the mask below.
            case "noCrop":
              if (!SkipCrop)
                Reader.MarkInvalid();

              if (!Reader.BoolValue())
                break;

              LockFlags |= 0x00100010u;
              return;

            case "noResize":
              break;

            default:
              Reader.SkipUnknownAttribute();
              break;
          }
        }
      }

      /// <summary>
      /// Counterpart of NonVisualPropsReader for graphic frames. cNvPr uses the shared reader and
      /// cNvGraphicFramePr the frame-specific one.
      /// </summary>
      private sealed class GraphicFramePropsReader
      {
        public IAnchorValue Reader;
        public ShapeImpl Owner;

        internal void Read()
        {
          switch (Reader.ElementName())
          {
            case "cNvPr":
              ShapeXmlWriter.ReadNonVisualSp(Owner, Reader);
              return;

            case "cNvGraphicFramePr":
              ShapeXmlWriter.ReadNonVisualGraphicFrameProps(Owner, Reader);
              return;

            default:
              Reader.SkipUnknownElement();
              return;
          }
        }
      }

      /// <summary>
      /// Consumes the frame's lock and extension elements without reading their contents.
      /// </summary>
      internal sealed class GraphicFrameLocksReader
      {
        public IAnchorValue Reader;

        internal void Read()
        {
          switch (Reader.ElementName())
          {
            case "graphicFrameLocks":
              Reader.SkipElement();
              return;

            case "extLst":
              Reader.SkipElement();
              return;

            default:
              Reader.SkipUnknownElement();
              return;
          }
        }
      }

      internal sealed class GraphicDataReader
      {
        public IAnchorValue Reader;
        public ShapeImpl Owner;

        /// <summary>
        /// Only a graphicData element whose uri attribute equals the chart namespace is read
        /// further. Graphic data with any other uri is skipped whole, and the shape gets no chart.
        /// </summary>
        internal void ReadGraphicData()
        {
          if (Reader.ElementName() == "graphicData")
          {
            if (Reader.InnerReader().GetAttribute("uri") == Binding.ChartNamespace)
            {
              Reader.ReadContent(Binding.ChartNamespace, new ActionHandler(ReadChart));
              return;
            }
            Reader.SkipElement();
          }
        }

        /// <summary>
        /// Inside chart graphic data, the chart element's attributes are visited to find its
        /// relationship id.
        /// </summary>
        internal void ReadChart()
        {
          if (Reader.ElementName() == "chart")
            Reader.ReadAttributes(new ActionHandler(ReadChartReference));
        }

        /// <summary>
        /// The id names a relationship to a separate chart part. That part is opened with its own
        /// reader, which is disposed when the using block ends.
        /// </summary>
        internal void ReadChartReference()
        {
          if (Reader.AttributeName() == "id")
          {
            string relationshipId = Reader.AttributeValue();
            IAnchorValue chartReader = Reader.OpenRelationship(relationshipId);

            using (chartReader)
            {
              // Turns the shape into a chart host. The kind, the drawing object type and a new
              // AxisSettings bound to the worksheet and shape are set, and defaults are applied.
              // Only after that is the chart loaded from the related part.
              Owner._type = ShapeKind.HostControl;
              Owner._obj.ObjectType(DrawingObject.ObjType.Chart);
              Owner._chart = new AxisSettings(Owner.Worksheet, Owner);
              Owner.ApplyDefaultProperties(true);

              Owner._chart.Load(chartReader);
            }
          }
          else
            Reader.SkipUnknownAttribute();
        }
      }
    }


    internal partial class ClientAnchor
    {
      // All three sizes are used. the from, to, and pos/ext.
      // Getting the size should use whichever is already specified, and be consistent when setting any value.
      private AnchorKind kind;
      /// <summary>
      /// From and to markers: a cell index plus an offset holding a fraction of that cell scaled by
      /// 12700, as produced by ConvertToPoints and the Ensure*Computed methods.
      /// </summary>
      private int fromRow;
      private double fromRowOffset;
      private short fromCol;
      private double fromColOffset;
      private int toRow;
      private double toRowOffset;
      private short toCol;
      private double toColOffset;
      private ShapeImpl owner;
      /// <summary>
      /// Layout stamp recorded when point values were last derived. EnsureCellsResolved compares it
      /// with the sheet's current stamp to find values computed under an older layout, and the Top
      /// and Height setters clear it.
      /// </summary>
      private long stamp;
      /// <summary>
      /// A false flag means the value must be derived from the other representation before it is
      /// used.
      /// </summary>
      private bool leftValid;
      private bool topValid;
      private bool widthValid;
      private bool heightValid;
      private bool fromRowValid;
      private bool fromColumnValid;
      private bool toRowValid;
      private bool toColumnValid;
      /// <summary>
      /// Bounds in points, meaningful only while the matching flag is set.
      /// </summary>
      private double left;
      private double top;
      private double width;
      private double height;

      internal ClientAnchor(ShapeImpl shape) { owner = shape; }

      /// <summary>
      /// Builds the anchor from a binary record. A flags word supplies the kind in its low two
      /// bits. Then each corner gives column, column units in 1024ths of the column width, row, and
      /// row units in 256ths of the row height. A kind with only Bit0 set is widened to Bits01,
      /// which Placement reports as free floating.
      /// </summary>
      internal ClientAnchor(BiffRecords.RecordReader reader, ShapeImpl shape)
      {
        owner = shape;
        kind = (AnchorKind)((short)reader.ReadUInt16() & 3);

        if (kind == AnchorKind.Bit0)
          kind = AnchorKind.Bits01;

        TextMetrics metrics = GetWorksheet().Metrics();

        fromCol = (short)reader.ReadUInt16();
        int fromColUnits = reader.ReadUInt16();
        fromRow = reader.ReadUInt16();
        int fromRowUnits = reader.ReadUInt16();

        toCol = (short)reader.ReadUInt16();
        int toColUnits = reader.ReadUInt16();
        toRow = reader.ReadUInt16();
        int toRowUnits = reader.ReadUInt16();

        // Corners are compared as row*256+units, and a reversed pair is swapped. After the swap,
        // units of 256 or more carry into the row. Example: from row 4 units 10 against to row 2
        // units 300 gives 1034 > 812. The swap makes from row 2 units 300, which carries to row 3
        // units 44.
        if (fromRow * 256.0 + fromRowUnits > toRow * 256.0 + toRowUnits)
        {
          int swap = fromRow;
          fromRow = toRow;
          toRow = swap;
          swap = fromRowUnits;
          fromRowUnits = toRowUnits;
          toRowUnits = swap;

          if (fromRowUnits >= 256)
          {
            fromRow += fromRowUnits / 256;
            fromRowUnits &= 255;
          }
          if (toRowUnits >= 256)
          {
            toRow += toRowUnits / 256;
            toRowUnits &= 255;
          }
        }

        // Same swap and carry for columns, using a scale of 1024.
        if (fromCol * 1024.0 + fromColUnits > toCol * 1024.0 + toColUnits)
        {
          short swapColumn = fromCol;
          fromCol = toCol;
          toCol = swapColumn;
          int swapUnits = fromColUnits;
          fromColUnits = toColUnits;
          toColUnits = swapUnits;

          if (fromColUnits >= 1024)
          {
            fromCol += (short)(fromColUnits / 1024);
            fromColUnits &= 1023;
          }
          if (toColUnits >= 1024)
          {
            toCol += (short)(toColUnits / 1024);
            toColUnits &= 1023;
          }
        }

        // Units become stored offsets through ConvertToPoints, using each marker cell's own size.
        fromColOffset = ConvertToPoints(fromColUnits, GetWorksheet().ColumnSize(metrics, fromCol), 1024);
        fromRowOffset = ConvertToPoints(fromRowUnits, GetWorksheet().RowSize(fromRow), 256);
        toColOffset = ConvertToPoints(toColUnits, GetWorksheet().ColumnSize(metrics, toCol), 1024);
        toRowOffset = ConvertToPoints(toRowUnits, GetWorksheet().RowSize(toRow), 256);

        // All markers are valid and no point values exist yet, so point getters will derive from
        // these cells.
        fromRowValid = fromColumnValid = toRowValid = toColumnValid = true;
        NormalizeCorners();
      }

      /// <summary>
      /// Computes the shape's pixel rectangle relative to the cell at originRow/originColumn. x and
      /// y come from the from marker, and cx and cy are the to marker's position minus x and y. The
      /// out spans hold the pixel start of each marker's cell.
      /// </summary>
      internal void GetClippedBounds(TextMetrics metrics, Worksheet2 sheet, int originRow, int originColumn, out int x, out int y, out int cx, out int cy, out int clippedWidth, out int clippedHeight)
      {
        int fromColumnPixels;
        x = ComputeFromOffset(metrics, sheet, originColumn, fromCol, GetFromColOffset(), out fromColumnPixels);
        int fromRowPixels;
        y = ComputeToOffset(metrics, sheet, originRow, fromRow, GetFromRowOffset(), out fromRowPixels);
        int toColumnPixels;
        cx = ComputeFromOffset(metrics, sheet, originColumn, toCol, GetToColOffset(), out toColumnPixels) - x;
        int toRowPixels;
        cy = ComputeToOffset(metrics, sheet, originRow, toRow, GetToRowOffset(), out toRowPixels) - y;
        // A shape spanning several columns counts as visible when its to column starts to the
        // right of its from column in pixels. That fails when every column in between has no
        // width. A single-column shape asks the sheet directly.
        bool columnsVisible;
        if (fromCol == toCol)
          columnsVisible = sheet.IsColumnVisible(fromCol);
        else
          columnsVisible = toColumnPixels > fromColumnPixels;

        bool rowsVisible;
        if (fromRow == toRow)
          rowsVisible = sheet.IsRowVisible(fromRow);
        else
          rowsVisible = toRowPixels > fromRowPixels;

        // With Bit1 of kind clear, width and height are cut at the right and bottom edges of the
        // to cell and never go below 0. Otherwise the point width and height are converted to
        // pixels and used unclipped. A hidden row or column range makes all four sizes 0.
        if (columnsVisible && rowsVisible)
        {
          if ((kind & AnchorKind.Bit1) == 0)
          {
            clippedWidth = Math.Max(Math.Min(cx, (toColumnPixels + sheet.ColumnPixels(metrics, toCol)) - x), 0);
            clippedHeight = Math.Max(Math.Min(cy, (toRowPixels + sheet.RowPixels(metrics, toRow)) - y), 0);
          }
          else
          {
            EnsureWidthComputed();
            clippedWidth = cx = metrics.PointsToPixelsX(width);
            EnsureHeightComputed(true);
            clippedHeight = cy = metrics.PointsToPixelsY(height);
          }
        }
        else
          cx = cy = clippedWidth = clippedHeight = 0;
      }

      /// <summary>
      /// Pixel distance from the start of column origin to the start of column index, plus the
      /// offset in pixels; span is the column part alone. Example: origin 2 and index 5 sum columns
      /// 2 to 4, while index 0 gives minus the sum of columns 0 and 1.
      /// </summary>
      internal static int ComputeFromOffset(TextMetrics metrics, Worksheet2 sheet, int origin, int index, double offset, out int span)
      {
        int pixels = 0;

        if (index > origin)
          pixels = sheet.ColumnRangePixels(metrics, origin, index - 1);
        else if (index < origin)
          pixels = -sheet.ColumnRangePixels(metrics, index, origin - 1);

        span = pixels;
        return pixels + metrics.PointsToPixelsX(offset);
      }

      /// <summary>
      /// Row counterpart of ComputeFromOffset, using row pixel sums and the vertical conversion.
      /// </summary>
      internal static int ComputeToOffset(TextMetrics metrics, Worksheet2 sheet, int origin, int index, double offset, out int span)
      {
        int pixels = 0;

        if (index > origin)
          pixels = sheet.RowRangePixels(metrics, origin, index - 1);
        else if (index < origin)
          pixels = -sheet.RowRangePixels(metrics, index, origin - 1);

        span = pixels;
        return pixels + metrics.PointsToPixelsY(offset);
      }

      /// <summary>
      /// A position element sets left and top in points and invalidates the from markers, which are
      /// derived from points when next asked for.
      /// </summary>
      internal void ReadPosition(IAnchorValue reader)
      {
        double x;
        double y;
        reader.ReadPoint(out x, out y, false);
        left = x;
        top = y;
        fromRowValid = fromColumnValid = false;
        leftValid = topValid = true;
      }

      /// <summary>
      /// An extent element sets the size in points and invalidates the to markers.
      /// </summary>
      internal void ReadExtent(IAnchorValue reader)
      {
        double cx;
        double cy;
        reader.ReadSize(out cx, out cy, false);
        width = cx;
        height = cy;
        toRowValid = toColumnValid = false;
        widthValid = heightValid = true;
      }

      internal void SkipElement(IAnchorValue reader)
      {
        reader.SkipElement();
      }

      internal void WriteClientData(PartWriter writer)
      {
        writer.StartElement("xdr", "clientData");
        writer.EndElement();
      }

      /// <summary>
      /// Reads a from or to marker into the matching fields and marks them valid.
      /// </summary>
      internal void ReadEndpoint(IAnchorValue reader, bool isFrom)
      {
        if (isFrom)
          ReadMarker(reader, ref fromRow, ref fromRowOffset, ref fromRowValid, ref fromCol, ref fromColOffset, ref fromColumnValid);
        else
          ReadMarker(reader, ref toRow, ref toRowOffset, ref toRowValid, ref toCol, ref toColOffset, ref toColumnValid);
      }

      /// <summary>
      /// Markers are derived first, so an anchor that holds only point bounds still writes correct
      /// from and to cells.
      /// </summary>
      internal void WriteAnchor(PartWriter writer)
      {
        EnsureAllComputed();

        WriteMarker(writer, "from", fromRow, fromRowOffset, fromCol, fromColOffset);
        WriteMarker(writer, "to", toRow, toRowOffset, toCol, toColOffset);
      }

      /// <summary>
      /// Writes the bounds as pos and ext, with points multiplied by EmuPerPoint and rounded to
      /// integers. The getters derive any missing point values from the markers.
      /// </summary>
      internal void WriteBounds(PartWriter writer)
      {
        writer.StartElement("xdr", "pos");
        writer.WriteIntAttribute("x", (long)Math.Round(Left() * EmuPerPoint));
        writer.WriteIntAttribute("y", (long)Math.Round(Top() * EmuPerPoint));
        writer.EndElement();

        writer.StartElement("xdr", "ext");
        writer.WriteIntAttribute("cx", (long)Math.Round(Width() * EmuPerPoint));
        writer.WriteIntAttribute("cy", (long)Math.Round(Height() * EmuPerPoint));
        writer.EndElement();
      }

      /// <summary>
      /// The parser starts at row and column -1, so a marker that lacks col or row is detected and
      /// the reader is marked invalid.
      /// </summary>
      private void ReadMarker(IAnchorValue reader, ref int row, ref double rowOffset, ref bool rowValid, ref short column, ref double columnOffset, ref bool columnValid)
      {
        var parser = new AnchorParser();
        parser.reader = reader;
        parser.row = -1;
        parser.column = -1;
        parser.rowOffset = parser.columnOffset = 0;

        parser.reader.ReadChildren(new ActionHandler(parser.ReadAnchor));

        if (parser.row == -1 || parser.column == -1)
          parser.reader.MarkInvalid();

        rowOffset = parser.rowOffset;
        columnOffset = parser.columnOffset;
        row = parser.row;
        column = parser.column;

        rowValid = columnValid = true;
      }

      /// <summary>
      /// Writes col, colOff, row and rowOff in that order, with the offsets as stored.
      /// </summary>
      internal void WriteMarker(PartWriter writer, string name, int row, double rowOffset, int column, double columnOffset)
      {
        writer.StartElement("xdr", name);

        writer.StartElement("xdr", "col");
        writer.Writer().WriteValue(column);
        writer.EndElement();

        writer.StartElement("xdr", "colOff");
        writer.Writer().WriteValue(columnOffset);
        writer.EndElement();

        writer.StartElement("xdr", "row");
        writer.Writer().WriteValue(row);
        writer.EndElement();

        writer.StartElement("xdr", "rowOff");
        writer.Writer().WriteValue(rowOffset);
        writer.EndElement();

        writer.EndElement();
      }

      /// <summary>
      /// Inverse of ConvertToPoints: divides by 12700 and the cell size, multiplies by the scale
      /// and rounds to whole units. Example: 406400 with size 64 and scale 1024 gives 512.
      /// </summary>
      internal static int ConvertToUnits(double emu, double size, int scale)
      {
        return (int)Math.Round(emu * (1d / 12700d) / size * scale);
      }

      /// <summary>
      /// units/scale is the fraction of the cell, which is multiplied by the cell size and 12700,
      /// then rounded. Example: 512 units of a column of size 64 at scale 1024 gives 0.5*64*12700 =
      /// 406400.
      /// </summary>
      internal static double ConvertToPoints(int units, double size, int scale)
      {
        return Math.Round((double)units / scale * size * 12700);
      }

      /// <summary>
      /// Carries whole rows out of an offset measured in 256ths. Example: row 4 with offset 600
      /// becomes row 6 with offset 88.
      /// </summary>
      private static void NormalizeRow(ref int row, ref ushort offset)
      {
        if (offset >= 256)
        {
          row = row + offset / 256;
          offset = (ushort)(offset % 256);
        }
      }

      /// <summary>
      /// Same carry for columns in 1024ths. Example: column 1 with offset 2100 becomes column 3
      /// with offset 52.
      /// </summary>
      private static void NormalizeColumn(ref short column, ref ushort offset)
      {
        if (offset >= 1024)
        {
          column = (short)(column + offset / 1024);
          offset = (ushort)(offset % 1024);
        }
      }

      internal int FromColumn()
      {
        EnsureFromColumnComputed();
        return fromCol;
      }

      internal int ToColumn()
      {
        EnsureToColumnComputed();
        return toCol;
      }

      /// <summary>
      /// Caps at 16383, the same bound ShiftFromColumn clamps to.
      /// </summary>
      internal int ClampedToColumn()
      {
        return Math.Min(16383, ToColumn());
      }

      /// <summary>
      /// Row values are reconciled first, so a stale cached height is dropped before it is
      /// recomputed.
      /// </summary>
      internal double Height()
      {
        EnsureCellsResolved();
        EnsureHeightComputed(true);
        return height;
      }

      /// <summary>
      /// Keeps top fixed and moves the bottom. The sheet must cover the new bottom in points, the
      /// to row is invalidated, and the stamp is cleared.
      /// </summary>
      internal void Height(double value)
      {
        EnsureTopComputed(false);
        SetSheetPoints(top + value);
        height = value;
        heightValid = true;
        toRowValid = false;
        stamp = 0;
      }

      /// <summary>
      /// Moving is allowed while Bit0 of kind is clear, and resizing (below) while Bit1 is clear.
      /// </summary>
      internal bool CanMove()
      {
        return (kind & AnchorKind.Bit0) == 0;
      }

      internal bool CanResize()
      {
        return (kind & AnchorKind.Bit1) == 0;
      }

      [Conditional("DEBUG")]
      internal void ValidateState()
      {
      }

      /// <summary>
      /// Checks the to corner against 65536 rows and 256 columns after all markers are derived.
      /// </summary>
      internal bool IsWithinLegacyLimits()
      {
        EnsureAllComputed();
        return toRow < 65536 && toCol < 256;
      }

      internal int FromRow()
      {
        EnsureCellsResolved();
        EnsureFromRowComputed(true);
        return fromRow;
      }

      internal int ToRow()
      {
        EnsureCellsResolved();
        EnsureToRowComputed(true);
        return toRow;
      }

      internal int ClampedToRow()
      {
        return Math.Min(1048575, ToRow());
      }

      internal double Width()
      {
        EnsureWidthComputed();
        return width;
      }

      /// <summary>
      /// Only the to column is invalidated; left and the from column stay, so only the right edge
      /// moves.
      /// </summary>
      internal void Width(double value)
      {
        width = value;
        widthValid = true;
        toColumnValid = false;
      }

      internal double Left()
      {
        EnsureLeftComputed();
        return left;
      }

      /// <summary>
      /// Width is pinned before left changes, so the shape moves without resizing. Both column
      /// markers are then re-derived from points.
      /// </summary>
      internal void Left(double value)
      {
        EnsureWidthComputed();
        left = value;
        leftValid = true;
        fromColumnValid = toColumnValid = false;
      }

      internal double Top()
      {
        EnsureCellsResolved();
        EnsureTopComputed(true);
        return top;
      }

      /// <summary>
      /// Height is pinned before top changes, so the shape moves without resizing. The sheet must
      /// cover the new bottom, and both row markers are invalidated.
      /// </summary>
      internal void Top(double value)
      {
        EnsureHeightComputed(false);
        SetSheetPoints(value + height);
        top = value;
        topValid = true;
        fromRowValid = toRowValid = false;
        stamp = 0;
      }

      /// <summary>
      /// Anchors to one cell: from is (row, column), to is the next row and column, offsets are
      /// zero and all point values are invalid.
      /// </summary>
      internal void SetSingleCell(int row, int column)
      {
        fromRow = row;
        toRow = row + 1;

        fromCol = (short)column;
        toCol = (short)(column + 1);

        fromRowOffset = toRowOffset = fromColOffset = toColOffset = 0;
        leftValid = topValid = widthValid = heightValid = false;
        fromRowValid = toRowValid = fromColumnValid = toColumnValid = true;
      }

      /// <summary>
      /// Point bounds become the only valid form; markers are derived later.
      /// </summary>
      internal void SetBounds(double x, double y, double cx, double cy)
      {
        SetSheetPoints(y + cy);
        left = x;
        top = y;
        width = cx;
        height = cy;
        leftValid = topValid = widthValid = heightValid = true;
        fromRowValid = fromColumnValid = toRowValid = toColumnValid = false;
      }

      /// <summary>
      /// Copies every value and flag into a new anchor for the given shape. The stamp is not copied
      /// and keeps its default.
      /// </summary>
      internal ClientAnchor Clone(ShapeImpl shape)
      {
        return new ClientAnchor(shape) {
                kind = kind,
                fromRow = fromRow,
                fromRowOffset = fromRowOffset,
                toRow = toRow,

                toRowOffset = toRowOffset,
                fromCol = fromCol,
                fromColOffset = fromColOffset,
                toCol = toCol,

                toColOffset = toColOffset,
                fromRowValid = fromRowValid,
                fromColumnValid = fromColumnValid,
                toRowValid = toRowValid,

                toColumnValid = toColumnValid,
                leftValid = leftValid,
                topValid = topValid,
                widthValid = widthValid,

                heightValid = heightValid,
                left = left,
                top = top,
                width = width,

                height = height};
      }

      internal AnchorKind Kind()
      {
        return kind;
      }

      internal void Kind(AnchorKind value)
      {
        kind = value;
      }

      /// <summary>
      /// Reconciles row values with the current row layout. Depending on kind, it first derives the
      /// row values that must stay fixed. Then, if the stamp no longer matches the sheet's layout
      /// stamp, it drops the others so they are recomputed from what was kept. isDrawingUpdating is
      /// set during the work and restored to its earlier value.
      /// </summary>
      internal void EnsureCellsResolved()
      {
        if (owner.IsInternalControl)
          return;

        Worksheet2 sheet = owner._worksheet;
        bool wasSerializing = sheet.isDrawingUpdating;
        sheet.isDrawingUpdating = true;
        switch (kind)
        {
          // Move-and-size: both row markers are kept, and top and height are discarded if stale.
          case AnchorKind.None:
            if (topValid || heightValid)
            {
              bool stale = (stamp != sheet.LayoutStamp());
              EnsureToRowComputed(false);
              EnsureFromRowComputed(false);

              if (stale)
              {
                stamp = 0;
                topValid = heightValid = false;
              }
            }
            break;

          // Move: the from row and the height are kept, and top and the to row are discarded if
          // stale.
          case AnchorKind.Bit1:
            if (topValid || toRowValid)
            {
              bool stale = (stamp != sheet.LayoutStamp());
              EnsureHeightComputed(false);
              EnsureFromRowComputed(false);

              if (stale)
              {
                stamp = 0;
                topValid = toRowValid = false;
              }
            }
            break;

          // Free floating: top and height are kept, and both row markers are discarded if stale.
          default:
            if (fromRowValid || toRowValid)
            {
              bool stale = (stamp != sheet.LayoutStamp());
              EnsureHeightComputed(false);
              EnsureTopComputed(false);

              if (stale)
              {
                stamp = 0;
                fromRowValid = toRowValid = false;
              }
            }
            break;
        }

        sheet.isDrawingUpdating = wasSerializing;
      }

      internal SpreadsheetGear.Shapes.Placement Placement()
      {
        switch (kind)
        {
          case AnchorKind.None:
            return SpreadsheetGear.Shapes.Placement.MoveAndSize;

          case AnchorKind.Bit1:
            return SpreadsheetGear.Shapes.Placement.Move;

          default:
            return SpreadsheetGear.Shapes.Placement.FreeFloating;
        }
      }

      /// <summary>
      /// Values other than the three listed leave the kind unchanged.
      /// </summary>
      internal void Placement(SpreadsheetGear.Shapes.Placement value)
      {
        switch (value)
        {
          default:
            break;

          case SpreadsheetGear.Shapes.Placement.MoveAndSize:
            kind = AnchorKind.None;
            break;

          case SpreadsheetGear.Shapes.Placement.Move:
            kind = AnchorKind.Bit1;
            break;

          case SpreadsheetGear.Shapes.Placement.FreeFloating:
            kind = AnchorKind.Bits01;
            break;
        }
      }

      /// <summary>
      /// Bounds cannot be edited in two cases: a move-and-size anchor with both row markers valid,
      /// or any other anchor owned by an internal drawing object.
      /// </summary>
      internal bool CanEditBounds()
      {
        if (kind == AnchorKind.None)
        {
          if (fromRowValid && toRowValid)
            return false;
        }
        else if (owner._obj != null && owner._obj.IsInternal())
        {
          return false;
        }

        return true;
      }

      /// <summary>
      /// Prepares for rows or columns inserted or deleted at row/column. An anchor is affected when
      /// the change is at or before its to marker, or when that marker is not valid. A following
      /// comment is affected when the change is at or before the note's cell. Affected anchors pin
      /// the values that their effective kind keeps and invalidate the rest, as EnsureCellsResolved
      /// does.
      /// </summary>
      internal void ShiftBounds(int row, int column, int rowCount, int columnCount, bool shiftRows, bool shiftColumns, bool commentsFollow)
      {
        bool isComment = commentsFollow && owner.IsComment;
        bool affected = false;

        if (isComment)
        {
          if ((shiftRows && row <= owner.Note.Row()) || (shiftColumns && column <= owner.Note.Column()))
            affected = true;
        }
        else
        {
          if (shiftRows && (!toRowValid || row <= toRow))
            affected = true;

          if (shiftColumns && (!toColumnValid || column <= toCol))
            affected = true;
        }

        if (affected)
        {
          AnchorKind effectiveKind = kind;

          // Following comments act as Move anchors and range-bound combo boxes act as
          // move-and-size, whatever their stored kind.
          if (commentsFollow && owner.IsComment)
          {
            effectiveKind = AnchorKind.Bit1;
          }
          else
          {
            DrawingObject obj = owner.Obj;
            if (obj != null && obj.Binding() == DrawingObject.ComboBoxKind.Range)
              effectiveKind = AnchorKind.None;
          }

          switch (effectiveKind)
          {
            case AnchorKind.None:
              if (shiftRows)
              {
                EnsureToRowComputed(false);
                EnsureFromRowComputed(false);
                topValid = heightValid = false;
              }

              if (shiftColumns)
              {
                EnsureFromColumnComputed();
                EnsureToColumnComputed();
                leftValid = widthValid = false;
              }
              break;

            case AnchorKind.Bit1:
              if (shiftRows)
              {
                EnsureHeightComputed(false);
                EnsureFromRowComputed(false);
                topValid = toRowValid = false;
              }

              if (shiftColumns)
              {
                EnsureFromColumnComputed();
                EnsureWidthComputed();
                leftValid = toColumnValid = false;
              }
              break;

            default:
              if (shiftRows)
              {
                EnsureHeightComputed(false);
                EnsureTopComputed(false);
                fromRowValid = toRowValid = false;
              }

              if (shiftColumns)
              {
                EnsureLeftComputed();
                EnsureWidthComputed();
                fromColumnValid = toColumnValid = false;
              }
              break;
          }
        }
      }

      /// <summary>
      /// Applies a reference adjuster. A shifter acting on a shape with a note moves the from cell
      /// by as far as the note's cell moved, per axis, skipping any axis whose result is not a
      /// valid row or column. Example: the note moves from row 10 to 13, so fromRow 9 becomes 12.
      /// Otherwise a move-and-size anchor shifts both corners, a Move anchor shifts only its from
      /// cell, and free-floating anchors are left alone.
      /// </summary>
      internal void ApplyAdjuster(BondFunctions.NodeVisitor adjuster)
      {
        Range2 range;

        if (adjuster is BondFunctions.ReferenceShifter)
        {
          CommentText note = owner.Note;

          if (note != null)
          {
            int noteRow = note.Row();
            int noteColumn = note.Column();
            range = new Range2(noteRow, noteColumn);

            if (adjuster.CanShift(GetWorksheet(), ref range))
            {
              int rowDelta = range.FirstRow() - noteRow;

              if (RangeUtil.IsValidRow(fromRow + rowDelta))
                fromRow += rowDelta;

              int columnDelta = range.FirstColumn() - noteColumn;

              if (RangeUtil.IsValidColumn(fromCol + columnDelta))
                fromCol = (short)(fromCol + columnDelta);
            }

            return;
          }
        }

        switch (kind)
        {
          case AnchorKind.None:
            range = new Range2(fromRow, fromCol, toRow, toCol);

            if (adjuster.CanShift(GetWorksheet(), ref range))
            {
              fromRow = range.FirstRow();
              fromCol = (short)range.FirstColumn();
              toRow = range.LastRow();
              toCol = (short)range.LastColumn();
            }
            break;

          case AnchorKind.Bit1:
            range = new Range2(fromRow, fromCol, fromRow, fromCol);

            if (adjuster.CanShift(GetWorksheet(), ref range))
            {
              fromRow = range.FirstRow();
              fromCol = (short)range.FirstColumn();
            }
            break;
        }
      }

      /// <summary>
      /// Moves the from row by delta, clamped to 0..1048575, and invalidates top and the to row.
      /// Example: row 3 with delta -5 becomes 0.
      /// </summary>
      internal void ShiftFromRow(int delta)
      {
        fromRow += delta;

        if (fromRow < 0)
          fromRow = 0;
        else if (fromRow > 1048575)
          fromRow = 1048575;

        topValid = false;
        toRowValid = false;
      }

      /// <summary>
      /// Column counterpart of ShiftFromRow, clamped to 0..16383.
      /// </summary>
      internal void ShiftFromColumn(int delta)
      {
        int column = fromCol + delta;

        if (column < 0)
          column = 0;
        else if (column > 16383)
          column = 16383;

        fromCol = (short)column;
        leftValid = false;
        toColumnValid = false;
      }

      /// <summary>
      /// Height is bottom minus top, where bottom is the to row's start plus its offset, with the
      /// offset capped at the row height. updateStamp records the layout stamp used.
      /// </summary>
      internal void EnsureHeightComputed(bool updateStamp)
      {
        if (!heightValid)
        {
          double bottom = GetWorksheet().Geometry().RowToPoints(toRow) + Math.Min(GetWorksheet().RowHeight(toRow), GetToRowOffset());

          if (!heightValid)
          {
            EnsureTopComputed(false);
            height = bottom - top;
            heightValid = true;

            if (updateStamp)
              stamp = GetWorksheet().LayoutStamp();
          }
        }
      }

      /// <summary>
      /// Left is the from column's start plus its offset, with the offset capped at the column
      /// width.
      /// </summary>
      internal void EnsureLeftComputed()
      {
        if (!leftValid)
        {
          double x = GetWorksheet().Geometry().ColumnToPoints(fromCol) + Math.Min(GetWorksheet().ColumnWidth(GetWorksheet().Geometry().Metrics(), fromCol), GetFromColOffset());

          if (!leftValid)
          {
            left = x;
            leftValid = true;
          }
        }
      }

      internal void EnsureTopComputed(bool updateStamp)
      {
        if (!topValid)
        {
          double y = GetWorksheet().Geometry().RowToPoints(fromRow) + Math.Min(GetWorksheet().RowHeight(fromRow), GetFromRowOffset());

          if (!topValid)
          {
            top = y;
            topValid = true;

            if (updateStamp)
              stamp = GetWorksheet().LayoutStamp();
          }
        }
      }

      /// <summary>
      /// The right edge is computed the same way from the to column; width is that edge minus left.
      /// </summary>
      internal void EnsureWidthComputed()
      {
        if (!widthValid)
        {
          double right = GetWorksheet().Geometry().ColumnToPoints(toCol) + Math.Min(GetWorksheet().ColumnWidth(GetWorksheet().Geometry().Metrics(), toCol), GetToColOffset());

          if (!widthValid)
          {
            EnsureLeftComputed();
            width = right - left;
            widthValid = true;
          }
        }
      }

      /// <summary>
      /// Builds an anchor from point bounds. The parameters come in the order top, left, width,
      /// height, and the markers start invalid.
      /// </summary>
      internal ClientAnchor(AnchorKind anchorKind, ShapeImpl shape, double y, double x, double cx, double cy)
      {
        kind = anchorKind;
        owner = shape;
        left = x;
        top = y;

        width = cx;
        height = cy;
        leftValid = topValid = widthValid = heightValid = true;
      }

      /// <summary>
      /// Derives all four markers from points wherever they are not valid.
      /// </summary>
      internal void EnsureAllComputed()
      {
        EnsureToRowComputed(true);
        EnsureFromRowComputed(true);
        EnsureFromColumnComputed();
        EnsureToColumnComputed();
      }

      private void EnsureFromCellComputed()
      {
        EnsureFromRowComputed(true);
        EnsureFromColumnComputed();
      }

      private void EnsureToCellComputed()
      {
        EnsureToRowComputed(true);
        EnsureToColumnComputed();
      }

      /// <summary>
      /// PointsToRow gives a fractional row position. Its whole part is the row, and the fraction
      /// times the row height times 12700, rounded, is the offset. Example: 2.25 with a row height
      /// of 20 gives row 2 and offset 63500.
      /// </summary>
      internal void EnsureFromRowComputed(bool updateStamp)
      {
        if (!fromRowValid)
        {
          double rowPosition = GetWorksheet().Geometry().PointsToRow(top);
          fromRow = (int)rowPosition;
          fromRowOffset = Math.Round(GetWorksheet().RowHeight(fromRow) * (rowPosition - fromRow) * 12700);
          fromRowValid = true;

          if (updateStamp)
            stamp = GetWorksheet().LayoutStamp();
        }
      }

      /// <summary>
      /// Column counterpart of EnsureFromRowComputed, using the column width.
      /// </summary>
      internal void EnsureFromColumnComputed()
      {
        if (!fromColumnValid)
        {
          double columnPosition = GetWorksheet().Geometry().PointsToColumn(left);
          fromCol = (short)columnPosition;
          fromColOffset = Math.Round(GetWorksheet().ColumnWidth(GetWorksheet().Metrics(), fromCol) * (columnPosition - fromCol) * 12700);
          fromColumnValid = true;
        }
      }

      internal void SetSheetPoints(double points)
      {
        GetWorksheet().EnsureRowsCover(points);
      }

      /// <summary>
      /// The to row comes from top plus height. Top is derived first, but height is used as stored.
      /// </summary>
      private void EnsureToRowComputed(bool updateStamp)
      {
        if (!toRowValid)
        {
          EnsureTopComputed(false);

          double rowPosition = GetWorksheet().Geometry().PointsToRow(top + height);
          toRow = (int)rowPosition;
          toRowOffset = Math.Round(GetWorksheet().RowHeight(toRow) * (rowPosition - toRow) * 12700);
          toRowValid = true;

          if (updateStamp)
            stamp = GetWorksheet().LayoutStamp();
        }
      }

      /// <summary>
      /// The right edge is left plus width; left is derived first.
      /// </summary>
      private void EnsureToColumnComputed()
      {
        if (!toColumnValid)
        {
          EnsureLeftComputed();
          double columnPosition = GetWorksheet().Geometry().PointsToColumn(left + width);
          toCol = (short)columnPosition;
          toColOffset = Math.Round(GetWorksheet().ColumnWidth(GetWorksheet().Metrics(), toCol) * (columnPosition - toCol) * 12700);
          toColumnValid = true;
        }
      }

      /// <summary>
      /// Runs only when all four markers are valid. It swaps rows, and separately columns, so that
      /// from comes before to, comparing offsets when the indexes are equal. Example: from row 5
      /// offset 200 and to row 5 offset 100 are swapped.
      /// </summary>
      internal void NormalizeCorners()
      {
        if (fromColumnValid && toColumnValid && fromRowValid && toRowValid)
        {
          if (fromRow > toRow || (fromRow == toRow && fromRowOffset > toRowOffset))
          {
            int swapRow = fromRow;
            fromRow = toRow;
            toRow = swapRow;

            double swapRowOffset = fromRowOffset;
            fromRowOffset = toRowOffset;
            toRowOffset = swapRowOffset;
          }

          if (fromCol > toCol || (fromCol == toCol && fromColOffset > toColOffset))
          {
            short swapColumn = fromCol;
            fromCol = toCol;
            toCol = swapColumn;

            double swapColumnOffset = fromColOffset;
            fromColOffset = toColOffset;
            toColOffset = swapColumnOffset;
          }
        }
      }
    }
  }
}
