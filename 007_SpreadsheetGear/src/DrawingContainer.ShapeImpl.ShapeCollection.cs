/*
 * Manages the shapes of one worksheet as a tree under a single root group shape, which
 * EnsureGroupRoot creates on demand or which is taken from the first container record read.
 * Creation methods such as AddShape2 and AddPicture2 first ensure the root exists through
 * GetChildList. They then take an id from AllocateShapeId, build the anchor, object and
 * properties, and append the new shape last. Most range queries and edits go through ShapeList,
 * which returns null instead of creating a root, so they do nothing on a sheet without shapes.
 * AdjustNesting keeps the counter cachedTotal and drops the root and its id state when it returns
 * to zero. ShapeSerializer2 and the DrawingXmlReader dispatchers rebuild the tree from binary
 * records or drawing XML, and ShapeXmlWriter writes and reads the per-shape XML elements.
 */
using System;

internal partial class DrawingContainer : IScopeApplier
{
    internal partial class ShapeImpl : SpreadsheetGear.Shapes.IShape, ISelectableShapeCollection, IShapeCollection, IScopeApplier, ITextBody.IShapeHost, IShapeSet
    {
        internal partial class ShapeCollection : SpreadsheetGear.Shapes.IShapes, System.Collections.IEnumerable
        {
            /// <summary>
            /// Builds a shape of the given kind with a two-cell anchor and appends it last in the
            /// root's child list. GetChildList must run before the shape is constructed, because
            /// the constructor receives this.groupShape as its parent, and that field stays null
            /// until EnsureGroupRoot has run.
            /// </summary>
            internal DrawingContainer.ShapeImpl AddShape2(DrawingObject.ObjType objType, DrawingContainer.ShapeKind shapeType, DrawingObject.ObjectOptionType options, double left, double top, double width, double height, bool extendSheet)
            {
                // With extendSheet set, the sheet receives the shape's bottom edge, top + height;
                // for top 30 and height 20 the value passed is 50.
                if (extendSheet)
                {
                    this.SheetContext().ᜂ(top + height);
                }
                DrawingContainer.ShapeImpl.ChildShapeList childShapes = this.GetChildList();
                DrawingContainer.ShapeImpl shape = new DrawingContainer.ShapeImpl(this.SheetContext(), this, this.groupShape);
                shape._type = shapeType;
                // _id comes from AllocateShapeId, which also marks the value in the owner drawing,
                // while _shapeID below is taken separately from the sheet.
                shape._id = this.AllocateShapeId();
                shape._flags = (DrawingContainer.ShapeFlags.HaveAnchor | DrawingContainer.ShapeFlags.HaveShapeType);
                this.SheetContext().Geometry();
                shape._clientAnchor = new DrawingContainer.ShapeImpl.ClientAnchor(DrawingContainer.ShapeImpl.AnchorKind.TwoCell, shape, top, left, width, height);
                shape._obj = new DrawingObject(shape, objType, this.SheetContext().ᜪ(), options);
                shape._shapeID = this.SheetContext().ᜬ();
                // Every new shape carries an empty client data block with record id CodeF011, the
                // same record type that the binary reader stores in _clientData.
                shape._clientData = new BiffRecords.BlockRecord(0, BiffRecords.RecordId.CodeF011, new byte[0], 0);
                childShapes.AppendShape(shape);
                return shape;
            }

            /// <summary>
            /// Runs only the sheet's shape access check. AddPicture2 calls it first, so the check
            /// happens before any state is changed.
            /// </summary>
            internal void CommitChanges()
            {
                this.SheetContext().CheckShapeAccess();
            }

            /// <summary>
            /// Like the range methods that follow, this goes through ShapeList, which never creates
            /// the root, so on a sheet with no shapes nothing happens.
            /// </summary>
            internal void RemoveInRange(int firstRow, int firstColumn, int lastRow, int lastColumn)
            {
                DrawingContainer.ShapeImpl.ChildShapeList childShapes = this.ShapeList();
                if (childShapes != null)
                {
                    childShapes.DeleteInRange(firstRow, firstColumn, lastRow, lastColumn);
                }
            }

            /// <summary>
            /// The two ref flags are passed straight to DetectSizeChanges. When there is no root,
            /// they keep whatever values the caller put in.
            /// </summary>
            internal void GetEmbeddedChartSecurityRequirements(int firstRow, int firstColumn, int lastRow, int lastColumn, ref bool first, ref bool second)
            {
                DrawingContainer.ShapeImpl.ChildShapeList childShapes = this.ShapeList();
                if (childShapes != null)
                {
                    childShapes.DetectSizeChanges(firstRow, firstColumn, lastRow, lastColumn, ref first, ref second);
                }
            }

            /// <summary>
            /// Range and comment dictionary are passed by reference to ApplyStyles, so that method
            /// may replace either. With no root, neither is touched.
            /// </summary>
            internal void ᜀ(ref Range2 range, ref System.Collections.Generic.Dictionary<Cell, CommentText> comments, bool flag)
            {
                DrawingContainer.ShapeImpl.ChildShapeList childShapes = this.ShapeList();
                if (childShapes != null)
                {
                    childShapes.ApplyStyles(ref range, ref comments, flag);
                }
            }

            internal void SetEmbeddedChartSecurity(int firstRow, int firstColumn, int lastRow, int lastColumn, bool flag)
            {
                DrawingContainer.ShapeImpl.ChildShapeList childShapes = this.ShapeList();
                if (childShapes != null)
                {
                    childShapes.ApplyInRange(firstRow, firstColumn, lastRow, lastColumn, flag);
                }
            }

            /// <summary>
            /// Returns false when there is no root; the &amp;&amp; stops before HasShapeInRange is
            /// reached.
            /// </summary>
            internal bool ContainsComment(int firstRow, int firstColumn, int lastRow, int lastColumn)
            {
                DrawingContainer.ShapeImpl.ChildShapeList childShapes = this.ShapeList();
                return (childShapes != null) && (childShapes.HasShapeInRange(firstRow, firstColumn, lastRow, lastColumn));
            }

            internal SpreadsheetGear.IComment GetCommentAt(int row, int column)
            {
                DrawingContainer.ShapeImpl.ChildShapeList childShapes = this.ShapeList();
                if (childShapes != null)
                {
                    return childShapes.FindComment(row, column);
                }
                return null;
            }

            /// <summary>
            /// Gives the same result as GetCommentAt, including null when the sheet has no root.
            /// </summary>
            internal SpreadsheetGear.IComment FindCommentAt(int row, int column)
            {
                return this.GetCommentAt(row, column);
            }

            /// <summary>
            /// Both ranges are passed by reference to SetRange, so any change it makes is visible
            /// to the caller. With no root, both stay as given.
            /// </summary>
            internal void UpdateLayout(IShapeLayouter coords, TextMetrics metrics, bool flag, ref Range2 source, ref Range2 target)
            {
                DrawingContainer.ShapeImpl.ChildShapeList childShapes = this.ShapeList();
                if (childShapes != null)
                {
                    childShapes.SetRange(coords, metrics, flag, ref source, ref target);
                }
            }

            internal void ᜀ(ref Range2 range)
            {
                DrawingContainer.ShapeImpl.ChildShapeList childShapes = this.ShapeList();
                if (childShapes != null)
                {
                    childShapes.WriteClientAnchor(ref range);
                }
            }

            internal void ᜀ(ref int firstRow, ref int firstColumn, ref int lastRow, ref int lastColumn)
            {
                DrawingContainer.ShapeImpl.ChildShapeList childShapes = this.ShapeList();
                if (childShapes != null)
                {
                    childShapes.ExpandNoteBounds(ref firstRow, ref firstColumn, ref lastRow, ref lastColumn);
                }
            }

            /// <summary>
            /// Leaves PNG, JPEG and EMF bytes unchanged and reports their kind. Any other content,
            /// including an empty array, is replaced through TransformImageBytes and then reported
            /// as PNG. imageData is by ref, so the caller continues with the replaced bytes. The
            /// final kind is always handed to ApplyFormatting.
            /// </summary>
            private void ClassifyImage(ref byte[] imageData, out DrawingContainer.ImageKind imageKind)
            {
                // Value0 is only an initial value; every branch below overwrites it.
                imageKind = DrawingContainer.ImageKind.Value0;
                if (IsPng(imageData))
                {
                    imageKind = DrawingContainer.ImageKind.Png;
                }
                else if (IsJpeg(imageData))
                {
                    imageKind = DrawingContainer.ImageKind.Jpeg;
                }
                else if (IsEmf(imageData))
                {
                    imageKind = DrawingContainer.ImageKind.Emf;
                }
                else
                {
                    imageData = this.SheetContext().ᜦ().TransformImageBytes(imageData);
                    imageKind = DrawingContainer.ImageKind.Png;
                }
                this.SheetContext().ᜦ().ApplyFormatting(imageKind);
            }

            /// <summary>
            /// Compares the first eight bytes with fixed values. The length test comes first, so
            /// shorter arrays return false instead of indexing past the end.
            /// </summary>
            private static bool IsPng(byte[] data)
            {
                return (data.Length >= 8)
                    && (data[0] == 137)
                    && (data[1] == 80)
                    && (data[2] == 78)
                    && (data[3] == 71)
                    && (data[4] == 13)
                    && (data[5] == 10)
                    && (data[6] == 26)
                    && (data[7] == 10);
            }

            /// <summary>
            /// Checks only three leading bytes, again guarded by a length test.
            /// </summary>
            private static bool IsJpeg(byte[] data)
            {
                return (data.Length >= 3)
                    && (data[0] == 255)
                    && (data[1] == 216)
                    && (data[2] == 255);
            }

            private static bool IsWmf(byte[] data)
            {
                return (data.Length >= 4)
                    && (data[0] == 215)
                    && (data[1] == 205)
                    && (data[2] == 198)
                    && (data[3] == 154);
            }

            /// <summary>
            /// Checks four leading bytes; arrays shorter than four bytes are never treated as EMF.
            /// </summary>
            private static bool IsEmf(byte[] data)
            {
                return (data.Length >= 4)
                    && (data[0] == 1)
                    && (data[1] == 0)
                    && (data[2] == 0)
                    && (data[3] == 0);
            }

            /// <summary>
            /// Adds a picture from raw image bytes with a one-cell anchor, unlike the two-cell
            /// anchor of AddShape2. The steps run in a fixed order: access check, format detection
            /// (which may replace the bytes), root and id allocation, object records, shared image
            /// storage, the property set, and finally appending the shape.
            /// </summary>
            public SpreadsheetGear.Shapes.IShape AddPicture2(string fileName, byte[] imageData, double left, double top, double width, double height)
            {
                this.CommitChanges();
                DrawingContainer.ImageKind imageKind;
                this.ClassifyImage(ref imageData, out imageKind);
                DrawingContainer.ShapeImpl.ChildShapeList childShapes = this.GetChildList();
                DrawingContainer.ShapeImpl shape = new DrawingContainer.ShapeImpl(this.SheetContext(), this, this.groupShape);
                shape._type = DrawingContainer.ShapeKind.PictureFrame;
                shape._id = this.AllocateShapeId();
                shape._flags = (DrawingContainer.ShapeFlags.HaveAnchor | DrawingContainer.ShapeFlags.HaveShapeType);
                this.SheetContext().Geometry();
                shape._clientAnchor = new DrawingContainer.ShapeImpl.ClientAnchor(DrawingContainer.ShapeImpl.AnchorKind.OneCell, shape, top, left, width, height);
                shape._obj = new DrawingObject(shape, DrawingObject.ObjType.Picture, this.SheetContext().ᜪ(), DrawingObject.ObjectOptionType.Locked | DrawingObject.ObjectOptionType.Print | DrawingObject.ObjectOptionType.AutoFill | DrawingObject.ObjectOptionType.AutoLine);
                shape._shapeID = this.SheetContext().ᜬ();
                // Two control records are added to the object, PrintObject and then Protection.
                // Each carries a 16-bit value turned into bytes by BitConverter, so their byte
                // order follows the machine's endianness.
                shape._obj.SetRecord(new DrawingObject.ControlRecord(DrawingObject.RecordKind.PrintObject, BitConverter.GetBytes((ushort)65535)), DrawingObject.RecordKind.End);
                shape._obj.SetRecord(new DrawingObject.ControlRecord(DrawingObject.RecordKind.Protection, BitConverter.GetBytes((ushort)1)), DrawingObject.RecordKind.End);
                DrawingContainer.CachedImage.DrawingWriter blipStore = this.OwnerDrawing().GetDrawing();
                // The blip is built, then passed through the store's Intern, and the returned instance
                // is used from here on. The store may return a different instance than the one it
                // was given, so the Pib property must reference the result, not the local that was
                // filled in.
                DrawingContainer.CachedImage blip = blipStore.CreateImage();
                blip.SetData(this.SheetContext(), imageData, imageKind);
                blip = blipStore.Intern(blip);
                // AddReference is called on the instance Intern returned, so the count is kept on
                // the same object the Pib property will hold.
                blip.AddReference();
                // Clearing first makes the property set written below the complete set for the new
                // picture.
                shape._properties.Clear();
                shape._properties.Set(new GradientStopHelpers(GradientStopHelpers.PropertyId.ProtectionBooleans, 8388608U));
                shape._properties.Set(new GradientStopHelpers(GradientStopHelpers.PropertyId.TextBooleans, 524296U));
                shape._properties.Set(new GradientStopHelpers(GradientStopHelpers.PropertyId.Pib, blip));
                // Only the part after the last '/', ':' or '\' is kept. For C:\pics\logo.png the
                // last separator is at index 7, so nameStart becomes 8 and the stored name is
                // logo.png.
                if (fileName != null)
                {
                    int nameStart = 0;
                    int nameEnd = fileName.Length;
                    for (int i = 0; i < fileName.Length; i++)
                    {
                        // The '.' case and the default case both continue the loop; only a
                        // separator updates nameStart. Its break leaves the switch, not the loop,
                        // so the scan always runs to the end of the string.
                        switch (fileName[i])
                        {
                            case '.':
                                continue;
                            default:
                                continue;
                            case '/':
                            case ':':
                            case '\\':
                                nameStart = i + 1;
                                break;
                        }
                    }
                    // When the name is empty or ends in a separator, nameStart equals nameEnd and
                    // no PibName is stored. WriteShapeProperties later reads this property back
                    // for the descr attribute.
                    if (nameStart < nameEnd)
                    {
                        byte[] nameBytes = ToUnicodeBytes(fileName.Substring(nameStart, nameEnd - nameStart));
                        shape._properties.Set(new GradientStopHelpers(GradientStopHelpers.PropertyId.PibName, nameBytes));
                    }
                }
                shape._properties.Set(new GradientStopHelpers(GradientStopHelpers.PropertyId.PibFlags, 2U));
                shape._properties.Set(new GradientStopHelpers(GradientStopHelpers.PropertyId.FillColor, 134217793U));
                shape._properties.Set(new GradientStopHelpers(GradientStopHelpers.PropertyId.FillStyleBooleans, 1048576U));
                shape._properties.Set(new GradientStopHelpers(GradientStopHelpers.PropertyId.LineColor, 134217792U));
                shape._properties.Set(new GradientStopHelpers(GradientStopHelpers.PropertyId.LineStyleBooleans, 524288U));
                // The same empty CodeF011 client data block as in AddShape2.
                shape._clientData = new BiffRecords.BlockRecord(0, BiffRecords.RecordId.CodeF011, new byte[0], 0);
                childShapes.AppendShape(shape);
                return shape;
            }

            /// <summary>
            /// Encodes each char as two bytes, low byte first. The array is sized for Length + 1
            /// chars, so it ends with two zero bytes. For "ab" the result is six bytes: 'a' and 0,
            /// 'b' and 0, then 0 and 0.
            /// </summary>
            internal static byte[] ToUnicodeBytes(string text)
            {
                byte[] bytes = new byte[(text.Length + 1) * 2];
                for (int i = 0; i < text.Length; i++)
                {
                    char character = text[i];
                    bytes[(i * 2)] = ((byte)character);
                    bytes[(i * 2 + 1)] = ((byte)(character >> 8));
                }
                return bytes;
            }

            /// <summary>
            /// The id and counter bookkeeping in AllocateShapeId and AdjustNesting goes through the
            /// container returned here, with true passed on each call.
            /// </summary>
            internal DrawingContainer OwnerDrawing()
            {
                return this.sheet.Context.GetDrawingContainer(true);
            }

            internal DrawingContainer.ShapeImpl GroupRoot()
            {
                return this.groupShape;
            }

            /// <summary>
            /// Returns null when no root exists instead of creating one, which is why callers check
            /// for null. Use GetChildList when the root must exist.
            /// </summary>
            internal DrawingContainer.ShapeImpl.ChildShapeList ShapeList()
            {
                if (this.groupShape == null)
                {
                    return null;
                }
                return this.groupShape.ChildShapes;
            }

            /// <summary>
            /// Returns cachedTotal, the counter that AdjustNesting changes and that CopyFrom,
            /// CollectAnchors and Paste compare with zero.
            /// </summary>
            internal int NestingLevel()
            {
                return this.cachedTotal;
            }

            internal Worksheet2 SheetContext()
            {
                return this.sheet;
            }

            internal ShapeCollection(Worksheet2 sheet)
            {
                this.sheet = sheet;
            }

            /// <summary>
            /// Does nothing when the source counter is zero. Otherwise the root is set from ᜀ
            /// called on the source root, and AllocateShapeId is called ᜩ() - cachedTotal + 1
            /// times, using this collection's counter. With ᜩ() at 5 and cachedTotal at 3 that is
            /// three calls; a bound of zero or less makes none.
            /// </summary>
            internal void CopyFrom(DrawingContainer.ShapeImpl.ShapeCollection source)
            {
                if (source.cachedTotal != 0)
                {
                    this.groupShape = source.groupShape.ᜀ(this.SheetContext(), this, null, false);
                    for (int i = this.SheetContext().ᜩ() - this.cachedTotal + 1; i > 0; i--)
                    {
                        this.AllocateShapeId();
                    }
                }
            }

            /// <summary>
            /// Skipped when the counter is zero, so an empty collection leaves matches as the
            /// caller passed it.
            /// </summary>
            internal void CollectAnchors(int firstRow, int firstColumn, int lastRow, int lastColumn, ref System.Collections.Generic.List<DrawingContainer.ShapeImpl.ShapeMatch> matches)
            {
                if (this.cachedTotal != 0)
                {
                    this.groupShape.ᜀ(firstRow, firstColumn, lastRow, lastColumn, ref matches);
                }
            }

            /// <summary>
            /// GetChildList is called only so that this collection's root exists, because
            /// this.groupShape is passed as the target parent on the next line and would otherwise
            /// be null.
            /// </summary>
            internal void Paste(DrawingContainer.ShapeImpl.ShapeCollection source, int sourceFirstRow, int sourceFirstColumn, int sourceLastRow, int sourceLastColumn, int targetFirstRow, int targetFirstColumn, int targetLastRow, int targetLastColumn, bool flag)
            {
                if (source.cachedTotal != 0)
                {
                    this.GetChildList();
                    source.groupShape.ᜀ(this, this.groupShape, sourceFirstRow, sourceFirstColumn, sourceLastRow, sourceLastColumn, targetFirstRow, targetFirstColumn, targetLastRow, targetLastColumn, flag);
                }
            }

            /// <summary>
            /// Without a root there is nothing to delete, and notify has no effect.
            /// </summary>
            internal void Release(bool notify)
            {
                if (this.groupShape != null)
                {
                    this.groupShape.Delete(notify);
                }
            }

            internal void Refresh()
            {
                if (this.groupShape != null)
                {
                    this.groupShape.ᜏ();
                }
            }

            /// <summary>
            /// Returns null when there is no root; otherwise the lookup by position is done by ᜃ on
            /// the root.
            /// </summary>
            internal DrawingContainer.ShapeImpl FindShape(int index)
            {
                if (this.groupShape != null)
                {
                    return this.groupShape.ᜃ(index);
                }
                return null;
            }

            /// <summary>
            /// Returns null when there is no root; otherwise the lookup by id is done by ᜄ on the
            /// root.
            /// </summary>
            internal DrawingContainer.ShapeImpl FindShapeById(int id)
            {
                if (this.groupShape != null)
                {
                    return this.groupShape.ᜄ(id);
                }
                return null;
            }

            internal void Accept(BondFunctions.NodeVisitor binder)
            {
                if (this.groupShape != null)
                {
                    this.groupShape.ᜀ(binder);
                }
            }

            /// <summary>
            /// The action is handed to ᜀ on the root; with no root it is never invoked.
            /// </summary>
            internal void ForEachShape(System.Action<DrawingContainer.ShapeImpl> action)
            {
                if (this.groupShape != null)
                {
                    this.groupShape.ᜀ(action);
                }
            }

            /// <summary>
            /// Returns false when there is no root; otherwise the root's isf() decides.
            /// </summary>
            internal bool ᜊ()
            {
                return (this.groupShape != null) && (this.groupShape.isf());
            }

            internal void ᜀ(int firstRow, int firstColumn, int lastRow, int lastColumn, bool first, bool second, bool third)
            {
                if (this.groupShape != null)
                {
                    this.groupShape.ᜀ(firstRow, firstColumn, lastRow, lastColumn, first, second, third);
                }
            }

            /// <summary>
            /// cachedIndex is fetched once through NextId. cachedVersion is replaced by a value
            /// from AddEntry when it is 0, or when its incremented value has its low ten bits all
            /// zero. With cachedVersion at 1023, the increment gives 1024, and 1024 &amp; 0x3FF is
            /// 0, so AddEntry supplies the next value. Otherwise the incremented value is the id.
            /// Each returned id is marked through SetEntryValue.
            /// </summary>
            internal int AllocateShapeId()
            {
                if (this.cachedIndex == 0)
                {
                    this.cachedIndex = this.OwnerDrawing().NextId();
                }
                // The || short-circuits: when cachedVersion is 0 the increment is skipped, and
                // AddEntry supplies the first value.
                if ((this.cachedVersion == 0) || ((++this.cachedVersion & 0x3FF) == 0))
                {
                    this.cachedVersion = this.OwnerDrawing().AddEntry(this.cachedIndex);
                }
                this.OwnerDrawing().SetEntryValue(this.cachedVersion, 1);
                return this.cachedVersion;
            }

            /// <summary>
            /// Creates the root on first use: no parent, kind None, Group and Patriarch flags, and
            /// a group anchor. Because it takes its id from AllocateShapeId, the root uses an id
            /// before any shape added under it.
            /// </summary>
            internal DrawingContainer.ShapeImpl EnsureGroupRoot()
            {
                if (this.groupShape == null)
                {
                    this.groupShape = new DrawingContainer.ShapeImpl(this.SheetContext(), this, null);
                    this.groupShape._type = DrawingContainer.ShapeKind.None;
                    this.groupShape._id = this.AllocateShapeId();
                    this.groupShape._flags = (DrawingContainer.ShapeFlags.Group | DrawingContainer.ShapeFlags.Patriarch);
                    this.groupShape.GetOrCreateGroupAnchor();
                }
                return this.groupShape;
            }

            /// <summary>
            /// Always leaves a root in place, unlike ShapeList, and passes a null parent list to ᜀ
            /// on the root.
            /// </summary>
            internal DrawingContainer.ShapeImpl.ChildShapeList GetChildList()
            {
                return this.EnsureGroupRoot().ᜀ((DrawingContainer.ShapeImpl.ChildShapeList)null);
            }

            /// <summary>
            /// Changes the counter cachedTotal by delta. The first change from zero calls
            /// RetainEntry. A change that brings the counter back to zero drops the root, returns
            /// cachedIndex through ReleaseId and resets index and version, so the next
            /// AllocateShapeId starts again from NextId. AddOffset receives every delta. For delta
            /// 1 from 0: RetainEntry runs, the counter becomes 1, and AddOffset(1) follows.
            /// </summary>
            internal void AdjustNesting(int delta)
            {
                if (this.cachedIndex == 0)
                {
                    this.cachedIndex = this.OwnerDrawing().NextId();
                }
                if (this.cachedTotal == 0)
                {
                    this.OwnerDrawing().RetainEntry();
                }
                this.cachedTotal += delta;
                if (this.cachedTotal == 0)
                {
                    this.groupShape = null;
                    this.OwnerDrawing().ReleaseId(this.cachedIndex);
                    this.cachedIndex = 0;
                    this.cachedVersion = 0;
                }
                this.OwnerDrawing().AddOffset(delta);
            }

            /// <summary>
            /// Returns true only when the writer's current shape exists and is not unsupported,
            /// after handing the writer to that shape. False means no shape was given the writer.
            /// </summary>
            internal bool TryHandleEvent(RecordWriter writer)
            {
                DrawingContainer.ShapeImpl shape = writer.ᜁ().ipo;
                if ((shape != null) && (!shape.IsUnsupported))
                {
                    shape.ᜟ().ᜄ(writer);
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Without a root, the writer is not passed to LoadNote.
            /// </summary>
            internal void ForwardEvent(RecordWriter writer)
            {
                if (this.ShapeList() != null)
                {
                    this.ShapeList().LoadNote(writer);
                }
            }

            /// <summary>
            /// An object record is attached only to a current shape that has no object yet.
            /// Otherwise the record's remaining bytes are skipped, so reading continues at the next
            /// record.
            /// </summary>
            internal void HandleNewObject(RecordWriter writer)
            {
                DrawingContainer.ShapeImpl shape = writer.ᜁ().ipo;
                if ((shape != null) && (shape._obj == null))
                {
                    shape._obj = new DrawingObject(writer, shape);
                }
                else
                {
                    writer.Skip(writer.Remaining());
                }
            }

            /// <summary>
            /// Ignored when there is no current shape; otherwise the data goes into that shape's
            /// text body.
            /// </summary>
            internal void HandleUpdate(RecordWriter writer)
            {
                DrawingContainer.ShapeImpl shape = writer.ᜁ().ipo;
                if (shape != null)
                {
                    shape.GetOrCreateText().ᜃ(writer);
                }
            }

            internal class ShapeSerializer2
            {

                /// <summary>
                /// Rebuilds the shape tree from drawing records. A CodeF003 container opens a shape
                /// whose parent is reader.ipn and then becomes the new reader.ipn; the first one
                /// becomes the root. A CodeF004 container makes the pending shape current in
                /// reader.ipo. The anchor, property, client data and text records after it fill
                /// that current shape. Unknown ids are passed to reader.ᜆ.
                /// </summary>
                internal static void Read(DrawingContainer.ShapeImpl.ShapeCollection shapes, BiffRecords.RecordReader reader)
                {
                    while (reader.ᜃ())
                    {
                        reader.ᜎ();
                        BiffRecords.RecordId recordId = reader.ᜆ();
                        switch (recordId)
                        {
                            case BiffRecords.RecordId.CodeF002:
                                reader.ᜑ();
                                break;
                            case BiffRecords.RecordId.CodeF008:
                                // Three values follow the CodeF008 header in this fixed order,
                                // matching the order in which Write emits them.
                                shapes.cachedIndex = reader.ᜂ();
                                shapes.cachedCount = reader.ᜍ();
                                shapes.cachedVersion = reader.ᜍ();
                                break;
                            case BiffRecords.RecordId.CodeF003:
                                reader.ᜑ();
                                reader.ipm = new DrawingContainer.ShapeImpl(shapes.SheetContext(), shapes, reader.ipn);
                                reader.ipn = reader.ipm;
                                // The first container becomes the root, and its child list is
                                // created with no parent list. Later containers get a child list
                                // linked to reader.ips(), are appended to that list, and then have
                                // their own list passed to reader.ipq.
                                if (shapes.groupShape == null)
                                {
                                    shapes.groupShape = reader.ipm;
                                    reader.ipq(reader.ipm.ᜀ((DrawingContainer.ShapeImpl.ChildShapeList)null));
                                }
                                else
                                {
                                    DrawingContainer.ShapeImpl.ChildShapeList childShapes = reader.ipm.ᜀ(reader.ips());
                                    reader.ips().AppendShape(reader.ipm);
                                    reader.ipq(childShapes);
                                }
                                break;
                            case BiffRecords.RecordId.CodeF004:
                                // The shape opened by the preceding CodeF003 becomes current and
                                // is no longer pending. If there was none, a new shape is made
                                // under reader.ipn and appended to the current list, so a CodeF004
                                // without its own CodeF003 still yields a shape.
                                reader.ipo = reader.ipm;
                                reader.ipm = null;
                                if (reader.ipo == null)
                                {
                                    reader.ips().AppendShape(reader.ipo = new DrawingContainer.ShapeImpl(shapes.SheetContext(), shapes, reader.ipn));
                                }
                                reader.ᜑ();
                                break;
                            case BiffRecords.RecordId.CodeF009:
                                {
                                    // The four values are left, top, right and bottom, and the
                                    // subtractions turn the last two into sizes. For 10, 20, 110,
                                    // 70 the anchor gets width 100 and height 50.
                                    int left = reader.ᜍ();
                                    int top = reader.ᜍ();
                                    int width = reader.ᜍ() - left;
                                    int height = reader.ᜍ() - top;
                                    reader.ipo.GetOrCreateGroupAnchor().InitEnd(left, top, width, height);
                                    break;
                                }
                            case BiffRecords.RecordId.CodeF00A:
                                DrawingContainer.ShapeImpl.ShapeSerializer.ReadRecord(reader.ipo, reader);
                                break;
                            case BiffRecords.RecordId.CodeF00B:
                            case BiffRecords.RecordId.CodeF0E1:
                            case BiffRecords.RecordId.CodeF0E2:
                                {
                                    // All three property record ids are read into the current
                                    // shape's property table by the same routine.
                                    GradientStopHelpers.PropertyTable.PropertyWriter.ᜀ(reader.ipo._properties, reader, reader.ipo, false);
                                    break;
                                }
                            case BiffRecords.RecordId.CodeF00E:
                            case BiffRecords.RecordId.CodeF00F:
                                {
                                    // Same coordinate conversion as for CodeF009, but the result
                                    // goes to InitStart instead of InitEnd.
                                    int left = reader.ᜍ();
                                    int top = reader.ᜍ();
                                    int width = reader.ᜍ() - left;
                                    int height = reader.ᜍ() - top;
                                    reader.ipo.GetOrCreateGroupAnchor().InitStart(left, top, width, height);
                                    break;
                                }
                            case BiffRecords.RecordId.CodeF010:
                                reader.ipo._clientAnchor = new DrawingContainer.ShapeImpl.ClientAnchor(reader, reader.ipo);
                                break;
                            case BiffRecords.RecordId.CodeF011:
                                reader.ipo._clientData = new BiffRecords.BlockRecord(reader);
                                break;
                            case BiffRecords.RecordId.CodeF00D:
                                ITextBody text = reader.ipo.GetOrCreateText();
                                ITextBody.TextSerializer.Read(text, reader);
                                // Only a text body that is a CommentText gets ᜀ(false) after
                                // reading.
                                CommentText comment = text as CommentText;
                                if (comment != null)
                                {
                                    comment.ᜀ(false);
                                }
                                break;
                            // CodeF005 to CodeF007 are listed, but they take the same path as any
                            // unknown id.
                            case BiffRecords.RecordId.CodeF005:
                            case BiffRecords.RecordId.CodeF006:
                            case BiffRecords.RecordId.CodeF007:
                            default:
                                reader.ᜆ(reader.ᜁ());
                                break;
                        }
                        // After each record, ᜉ is called for as long as ᜅ returns true, before the
                        // outer loop tests ᜃ again.
                        while (reader.ᜅ())
                        {
                            reader.ᜉ();
                        }
                    }
                }

                /// <summary>
                /// Writes nothing when the collection has no shapes. Otherwise the CodeF002 and
                /// CodeF008 headers come first, then the root's record. A root record of length
                /// zero is discarded instead of being finished with ᜊ, and the root's remaining
                /// records are written last.
                /// </summary>
                internal static void Write(DrawingContainer.ShapeImpl.ShapeCollection shapes, BiffRecords.RecordReader reader)
                {
                    if (shapes.Count != 0)
                    {
                        reader.ipq().ᜀ(RecordWriterMode.ᝐ);
                        reader.ipq(BiffRecords.RecordId.CodeF002, 0);
                        reader.ipq(BiffRecords.RecordId.CodeF008, 0, shapes.cachedIndex);
                        reader.ᜃ(shapes.cachedTotal);
                        reader.ᜃ(shapes.cachedVersion);
                        reader.ᜋ();
                        DrawingContainer.ShapeImpl.ShapeSerializer.WriteRecord(shapes.groupShape, reader);
                        if (reader.ipq().RecordLength() == 0)
                        {
                            reader.ipq().DiscardRecord();
                        }
                        else
                        {
                            reader.ipq().ᜊ();
                        }
                        reader.ᜊ();
                        shapes.groupShape.WriteRecords(reader.ipq());
                    }
                }
            }

            internal static class DrawingWriter
            {
                internal static void Write(DrawingContainer.ShapeImpl.ShapeCollection shapes, PartWriter writer)
                {
                    DrawingContainer.ShapeImpl.ShapeXmlWriter.ᜈ(shapes.groupShape, writer);
                }
            }

            internal class DrawingXmlReader
            {
                /// <summary>
                /// Registers Dispatch as the handler for each child of the wsDr element in the
                /// spreadsheet drawing namespace; each anchor child adds one shape through
                /// ReadAnchor.
                /// </summary>
                internal static void ReadDrawing(DrawingContainer.ShapeImpl.ShapeCollection shapes, IAnchorValue reader)
                {
                    DrawingContainer.ShapeImpl.ShapeCollection.DrawingXmlReader.AnchorTypeDispatcher dispatcher = new DrawingContainer.ShapeImpl.ShapeCollection.DrawingXmlReader.AnchorTypeDispatcher();
                    dispatcher.reader = reader;
                    dispatcher.shapes = shapes;
                    dispatcher.reader.ᜀ("wsDr", DrawingContainer.ShapeImpl.ShapeXmlWriter.SpreadsheetDrawingNamespace, new ActionHandler(dispatcher.Dispatch));
                }


                /// <summary>
                /// Creates a shape under the root, gives it an id and an anchor of the given kind,
                /// and appends it before its XML content is read. The editAs attribute may then
                /// change the kind, and child elements set the endpoints and the shape content.
                /// NormalizeCorners runs last, after all attributes and elements have been read.
                /// </summary>
                internal static void ReadAnchor(DrawingContainer.ShapeImpl.ShapeCollection shapes, IAnchorValue reader, DrawingContainer.ShapeImpl.AnchorKind kind)
                {
                    DrawingContainer.ShapeImpl.ShapeCollection.DrawingXmlReader.AnchorElementDispatcher dispatcher = new DrawingContainer.ShapeImpl.ShapeCollection.DrawingXmlReader.AnchorElementDispatcher();
                    dispatcher.reader = reader;
                    DrawingContainer.ShapeImpl.ChildShapeList childShapes = shapes.GetChildList();
                    // The constructor receives shapes.groupShape, which the GetChildList call just
                    // before this line has made non-null.
                    dispatcher.shape = new DrawingContainer.ShapeImpl(shapes.SheetContext(), shapes, shapes.groupShape);
                    dispatcher.shape._id = shapes.AllocateShapeId();
                    dispatcher.anchor = new DrawingContainer.ShapeImpl.ClientAnchor(dispatcher.shape);
                    dispatcher.shape._clientAnchor = dispatcher.anchor;
                    dispatcher.shape._flags |= (DrawingContainer.ShapeFlags.HaveAnchor | DrawingContainer.ShapeFlags.HaveShapeType);
                    dispatcher.anchor.Kind(kind);
                    childShapes.AppendShape(dispatcher.shape);
                    dispatcher.reader.bit(new ActionHandler(dispatcher.ReadAttribute));
                    dispatcher.reader.ᜃ(new ActionHandler(dispatcher.ReadElement));
                    dispatcher.anchor.NormalizeCorners();
                }

                private sealed class AnchorTypeDispatcher
                {
                    public IAnchorValue reader;
                    public DrawingContainer.ShapeImpl.ShapeCollection shapes;

                    /// <summary>
                    /// Maps the anchor element name to an anchor kind. Any other element is passed
                    /// to reader.ᡎ and adds no shape.
                    /// </summary>
                    internal void Dispatch()
                    {
                        switch (this.reader.bio())
                        {
                            case "absoluteAnchor":
                                DrawingContainer.ShapeImpl.ShapeCollection.DrawingXmlReader.ReadAnchor(this.shapes, this.reader, DrawingContainer.ShapeImpl.AnchorKind.Absolute);
                                break;
                            case "oneCellAnchor":
                                DrawingContainer.ShapeImpl.ShapeCollection.DrawingXmlReader.ReadAnchor(this.shapes, this.reader, DrawingContainer.ShapeImpl.AnchorKind.OneCell);
                                break;
                            case "twoCellAnchor":
                                DrawingContainer.ShapeImpl.ShapeCollection.DrawingXmlReader.ReadAnchor(this.shapes, this.reader, DrawingContainer.ShapeImpl.AnchorKind.TwoCell);
                                break;
                            default:
                                this.reader.ᡎ();
                                break;
                        }
                    }
                }

                private sealed class AnchorElementDispatcher
                {

                    public IAnchorValue reader;
                    public DrawingContainer.ShapeImpl.ClientAnchor anchor;
                    public DrawingContainer.ShapeImpl shape;

                    /// <summary>
                    /// Only editAs is interpreted. An unrecognised value leaves the kind taken from
                    /// the element name in place, and any other attribute is passed to reader.ᜬ.
                    /// </summary>
                    internal void ReadAttribute()
                    {
                        string str = this.reader.bin();
                        if (str == "editAs")
                        {
                            str = this.reader.bjd();
                            switch (str)
                            {
                                case "absolute":
                                    this.anchor.Kind(DrawingContainer.ShapeImpl.AnchorKind.Absolute);
                                    break;
                                case "oneCell":
                                    this.anchor.Kind(DrawingContainer.ShapeImpl.AnchorKind.OneCell);
                                    break;
                                case "twoCell":
                                    this.anchor.Kind(DrawingContainer.ShapeImpl.AnchorKind.TwoCell);
                                    break;
                            }
                        }
                        else
                        {
                            this.reader.ᜬ();
                        }
                    }

                    /// <summary>
                    /// from and to fill the two endpoints, chosen by the boolean argument. The five
                    /// shape element names all go to ReadShape, which picks the reader by name, and
                    /// unknown elements go to reader.ᜰ.
                    /// </summary>
                    internal void ReadElement()
                    {
                        switch (this.reader.bio())
                        {
                            case "from":
                                this.anchor.ReadEndpoint(this.reader, true);
                                break;
                            case "to":
                                this.anchor.ReadEndpoint(this.reader, false);
                                break;
                            case "pos":
                                this.anchor.ReadPosition(this.reader);
                                break;
                            case "ext":
                                this.anchor.ReadExtent(this.reader);
                                break;
                            case "sp":
                            case "grpSp":
                            case "graphicFrame":
                            case "cxnSp":
                            case "pic":
                                DrawingContainer.ShapeImpl.ShapeXmlWriter.ReadShape(this.shape, this.reader);
                                break;
                            case "clientData":
                                this.anchor.SkipElement(this.reader);
                                break;
                            default:
                                this.reader.ᜰ();
                                break;
                        }
                    }
                }
            }

            [Serializable]
            internal sealed class CallbackCache
            {
                /// <summary>
                /// A single shared instance; Invoke only forwards to the shape's isc method.
                /// </summary>
                public static readonly DrawingContainer.ShapeImpl.ShapeCollection.CallbackCache Instance = new ShapeImpl.ShapeCollection.CallbackCache();
                public static Action<ShapeImpl> Callback;

                internal void Invoke(DrawingContainer.ShapeImpl shape)
                {
                    shape.isc();
                }
            }
        }

        internal partial class ShapeXmlWriter
        {

            /// <summary>
            /// One point is 1/72 inch and one inch is 914400 EMU, so 914400 / 72 = 12700.
            /// </summary>
            internal const int EmuPerPoint = 12700;

            /// <summary>
            /// One handler object receives both the attributes (through bit) and the child elements
            /// (through ᜃ) of the sp element, so both callbacks share the same reader and shape.
            /// </summary>
            internal static void ReadSpShape(DrawingContainer.ShapeImpl shape, IAnchorValue reader)
            {
                DrawingContainer.ShapeImpl.ShapeXmlWriter.SpShapeHandler handler = new DrawingContainer.ShapeImpl.ShapeXmlWriter.SpShapeHandler();
                handler.itf = reader;
                handler.itg = shape;
                handler.itf.bit(new ActionHandler(handler.ᜀ));
                handler.itf.ᜃ(new ActionHandler(handler.ᜁ));
            }



            /// <summary>
            /// Writes an xdr:sp element with empty macro and textlink attributes. Its children
            /// follow a fixed order: non-visual properties, the output of ᜊ, the style only when
            /// _style is set, then the txBody element.
            /// </summary>
            internal static void WriteShape(DrawingContainer.ShapeImpl shape, PartWriter writer)
            {
                writer.StartElement("xdr", "sp");
                writer.WriteStringAttribute("macro", "");
                writer.WriteStringAttribute("textlink", "");
                WriteNonVisualSp(shape, writer);
                ᜊ(shape, writer);
                if (shape._style != null)
                {
                    shape._style.ᜀ(writer);
                }
                shape.GetOrCreateText().ᜀ(writer, "xdr", "txBody");
                writer.EndElement();
            }

            /// <summary>
            /// Marks the shape as a group and gives it a group anchor before its children are read
            /// through handler.ᜀ. A group directly under the patriarch gets a child list with no
            /// parent list, while a nested group's list is linked to its parent's ChildShapes.
            /// After reading, a nested group with at least one leaf lowers its parent list's count
            /// by one. The object type is set to Group last.
            /// </summary>
            internal static void ReadGroupShape(DrawingContainer.ShapeImpl shape, IAnchorValue reader)
            {
                DrawingContainer.ShapeImpl.ShapeXmlWriter.GroupShapeHandler handler = new DrawingContainer.ShapeImpl.ShapeXmlWriter.GroupShapeHandler();
                handler.ith = reader;
                handler.ᜁ = shape;
                handler.ᜂ = handler.ᜁ.Worksheet;
                handler.ᜃ = handler.ᜁ._shapes;
                DrawingContainer.ShapeImpl parentGroup = handler.ᜁ._parentGroup;
                DrawingContainer.ShapeImpl.ChildShapeList parentChildren;
                if (parentGroup.IsPatriarch)
                {
                    parentChildren = null;
                }
                else
                {
                    parentChildren = parentGroup.ChildShapes;
                }
                handler.ᜄ = handler.ᜁ.ᜀ(parentChildren);
                handler.ᜁ._flags |= DrawingContainer.ShapeFlags.Group;
                handler.ᜁ.GetOrCreateGroupAnchor();
                handler.ith.ᜂ(new ActionHandler(handler.ᜀ));
                if ((parentChildren != null) && (handler.ᜄ.GetLeafCount() > 0))
                {
                    parentChildren.AdjustCount(-1);
                }
                handler.ᜁ._obj.ObjectType(DrawingObject.ObjType.Group);
            }


            /// <summary>
            /// Writes xdr:grpSp with its non-visual part, then ᜉ's output, then each child in list
            /// order that passes ᜀ. WriteAnyShape calls back into this method for nested groups.
            /// </summary>
            internal static void WriteGroupShape(DrawingContainer.ShapeImpl shape, PartWriter writer)
            {
                writer.StartElement("xdr", "grpSp");
                WriteNonVisualGroup(shape, writer);
                ᜉ(shape, writer);
                int count = shape._childShapes.GetCount();
                for (int i = 0; i < count; i++)
                {
                    DrawingContainer.ShapeImpl child = shape._childShapes.GetAt(i);
                    if (ᜀ(child))
                    {
                        WriteAnyShape(child, writer);
                    }
                }
                writer.EndElement();
            }

            /// <summary>
            /// Dispatches on the element name. cxnSp calls Commit on the shape and hands the
            /// element to reader.ᜣ, and unknown names go to reader.ᡎ.
            /// </summary>
            internal static void ReadShape(DrawingContainer.ShapeImpl shape, IAnchorValue reader)
            {
                switch (reader.bio())
                {
                    case "sp":
                        ReadSpShape(shape, reader);
                        break;
                    case "grpSp":
                        ReadGroupShape(shape, reader);
                        break;
                    case "graphicFrame":
                        ᜇ(shape, reader);
                        break;
                    case "cxnSp":
                        shape.Commit();
                        reader.ᜣ();
                        break;
                    case "pic":
                        ᜆ(shape, reader);
                        break;
                    default:
                        reader.ᡎ();
                        break;
                }
            }

            /// <summary>
            /// The type comes from the object record when the shape has one, otherwise from _type.
            /// Chart, Group and Picture have their own writers; every other type is written as
            /// xdr:sp.
            /// </summary>
            internal static void WriteAnyShape(DrawingContainer.ShapeImpl shape, PartWriter writer)
            {
                switch (shape._obj != null ? DrawingContainer.ToShapeType(shape._obj.ObjectType()) : DrawingContainer.GetShapeType(shape._type))
                {
                    case SpreadsheetGear.Shapes.ShapeType.Chart:
                        ᜇ(shape, writer);
                        break;
                    case SpreadsheetGear.Shapes.ShapeType.Group:
                        WriteGroupShape(shape, writer);
                        break;
                    case SpreadsheetGear.Shapes.ShapeType.Picture:
                        ᜆ(shape, writer);
                        break;
                    default:
                        WriteShape(shape, writer);
                        break;
                }
            }

            /// <summary>
            /// Child elements of the graphic frame go to handler.ᜀ through reader.ᜂ.
            /// </summary>
            internal static void ReadChartFrame(DrawingContainer.ShapeImpl shape, IAnchorValue reader)
            {
                DrawingContainer.ShapeImpl.ShapeXmlWriter.GraphicFrameHandler handler = new DrawingContainer.ShapeImpl.ShapeXmlWriter.GraphicFrameHandler();
                handler.iti = reader;
                handler.ᜁ = shape;
                handler.iti.ᜂ(new ActionHandler(handler.ᜀ));
            }

            internal static void WriteNonVisualSp(DrawingContainer.ShapeImpl shape, PartWriter writer)
            {
                writer.StartElement("xdr", "nvSpPr");
                WriteShapeProperties(shape, writer);
                WriteShapeFlags(shape, writer);
                writer.EndElement();
            }

            internal static void ReadPictureProps(DrawingContainer.ShapeImpl shape, IAnchorValue reader)
            {
                DrawingContainer.ShapeImpl.ShapeXmlWriter.PictureHandler handler = new DrawingContainer.ShapeImpl.ShapeXmlWriter.PictureHandler();
                handler.itj = reader;
                handler.ᜁ = shape;
                handler.itj.ᜂ(new ActionHandler(handler.ᜀ));
            }

            internal static void WriteNonVisualGroup(DrawingContainer.ShapeImpl shape, PartWriter writer)
            {
                writer.StartElement("xdr", "nvGrpSpPr");
                WriteShapeProperties(shape, writer);
                WriteGroupNonVisualProps(shape, writer);
                writer.EndElement();
            }

            /// <summary>
            /// Attributes go to handler.ᜀ, and children in DrawingNamespace go to handler.ᜁ.
            /// </summary>
            internal static void ReadNonVisualSp(DrawingContainer.ShapeImpl shape, IAnchorValue reader)
            {
                DrawingContainer.ShapeImpl.ShapeXmlWriter.ShapeNvHandler handler = new DrawingContainer.ShapeImpl.ShapeXmlWriter.ShapeNvHandler();
                handler.itk = reader;
                handler.itl = shape;
                handler.itk.bit(new ActionHandler(handler.ᜀ));
                handler.itk.ReadContent(DrawingContainer.ShapeImpl.ShapeXmlWriter.DrawingNamespace, new ActionHandler(handler.ᜁ));
            }


            /// <summary>
            /// The id attribute comes from _shapeID. The PibName property, which AddPicture2 sets
            /// from the file name, becomes the descr attribute only when it is non-empty. hidden is
            /// written only for invisible shapes, so visible ones omit it.
            /// </summary>
            internal static void WriteShapeProperties(DrawingContainer.ShapeImpl shape, PartWriter writer)
            {
                writer.StartElement("xdr", "cNvPr");
                writer.WriteIntAttribute("id", shape._shapeID);
                writer.WriteStringAttribute("name", shape.Name);
                GradientStopHelpers property = shape._properties.Find(GradientStopHelpers.PropertyId.PibName);
                if (property != null)
                {
                    string description = property.GetString();
                    if (description.Length != 0)
                    {
                        writer.WriteStringAttribute("descr", description);
                    }
                }
                if (!shape.Visible)
                {
                    writer.WriteBoolAttribute("hidden", true);
                }
                writer.EndElement();
            }

            internal static void ReadGroupNonVisual(DrawingContainer.ShapeImpl shape, IAnchorValue reader)
            {
                DrawingContainer.ShapeImpl.ShapeXmlWriter.GroupNvHandler handler = new DrawingContainer.ShapeImpl.ShapeXmlWriter.GroupNvHandler();
                handler.itm = reader;
                handler.itn = shape;
                handler.itm.bit(new ActionHandler(handler.ᜀ));
                handler.itm.ReadContent(DrawingContainer.ShapeImpl.ShapeXmlWriter.DrawingNamespace, new ActionHandler(handler.ᜁ));
            }

            /// <summary>
            /// The txBox value depends only on whether _type is TextBox.
            /// </summary>
            internal static void WriteShapeFlags(DrawingContainer.ShapeImpl shape, PartWriter writer)
            {
                writer.StartElement("xdr", "cNvSpPr");
                writer.WriteBoolAttributeIfTrue("txBox", shape._type == DrawingContainer.ShapeKind.TextBox);
                writer.EndElement();
            }

            internal static void ReadGroupProps(DrawingContainer.ShapeImpl shape, IAnchorValue reader)
            {
                DrawingContainer.ShapeImpl.ShapeXmlWriter.GroupPropsHandler handler = new DrawingContainer.ShapeImpl.ShapeXmlWriter.GroupPropsHandler();
                handler.ito = reader;
                handler.ito.ReadContent(DrawingContainer.ShapeImpl.ShapeXmlWriter.DrawingNamespace, new ActionHandler(handler.ᜀ));
            }

            /// <summary>
            /// Writes an empty cNvGrpSpPr element with no attributes or children.
            /// </summary>
            internal static void WriteGroupNonVisualProps(DrawingContainer.ShapeImpl shape, PartWriter writer)
            {
                writer.StartElement("xdr", "cNvGrpSpPr");
                writer.EndElement();
            }
        }
    }
}
