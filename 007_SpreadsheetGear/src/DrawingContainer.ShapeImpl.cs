partial class DrawingContainer : IScopeApplier
{
	internal partial class ShapeImpl : SpreadsheetGear.Shapes.IShape, ISelectableShapeCollection, IShapeCollection, IScopeApplier, ITextBody.IShapeHost, IShapeSet
	{
		/// <summary>
		/// Static helpers that move one shape's drawing records in and out of the record stream.
		/// WriteRecord calls itself for each child of a group, so a whole group tree is written
		/// from its top shape.
		/// </summary>
		internal class ShapeSerializer
		{
			/// <summary>
			/// Reads in the same order WriteRecord writes the Shape record: the shape kind comes
			/// from the record's instance field, then an Int32 id, then UInt32 flags. The id is
			/// stored in both _id and _shapeID and is registered with the owning worksheet as soon
			/// as it is read.
			/// </summary>
			internal static void ReadRecord(DrawingContainer.ShapeImpl shape, BiffRecords.RecordReader reader)
			{
				shape._type = (DrawingContainer.ShapeKind)reader.ReadInstance();
				shape._id = (shape._shapeID = reader.ReadInt32());
				shape.Worksheet.RegisterShapeId(shape._shapeID);
				shape._flags = (DrawingContainer.ShapeFlags)reader.ReadUInt32();
			}

			/// <summary>
			/// True when the shape has no client anchor, or when its client anchor passes
			/// IsWithinLegacyLimits. WriteRecord writes a shape only when this returns true.
			/// </summary>
			internal static bool HasDefaultAnchor(DrawingContainer.ShapeImpl shape)
			{
				return shape._clientAnchor == null || shape._clientAnchor.IsWithinLegacyLimits();
			}

			/// <summary>
			/// Writes the shape, or skips it entirely. When writing, the nesting is: an optional
			/// GroupContainer, then a ShapeContainer holding GroupShape (groups only), Shape,
			/// properties, an anchor, client data, the object and text. The ShapeContainer is then
			/// closed, and for a group each child follows before the GroupContainer is closed. A
			/// child that fails HasDefaultAnchor leaves a gap only in its own place; its siblings
			/// are still written.
			/// </summary>
			internal static void WriteRecord(DrawingContainer.ShapeImpl shape, BiffRecords.RecordReader writer)
			{
				if (DrawingContainer.ShapeImpl.ShapeSerializer.HasDefaultAnchor(shape))
				{
					// Computed once and tested three times: to open the GroupContainer, to write
					// GroupShape, and to write the children and close the container. The three
					// uses must stay paired, or Begin/EndContainer calls go out of balance.
					bool isGroup = (shape._flags & DrawingContainer.ShapeFlags.Group) != 0;
					if (isGroup)
					{
						writer.BeginContainer(BiffRecords.RecordId.GroupContainer, 0);
					}
					writer.BeginContainer(BiffRecords.RecordId.ShapeContainer, 0);
					if (isGroup)
					{
						// The GroupShape record carries the four End values of the group's own
						// _groupAnchor, in the order EndRow, EndColumn, EndRight, EndLeft.
						writer.BeginRecord(BiffRecords.RecordId.GroupShape, 1, 0);
						DrawingContainer.ShapeImpl.AnchorPair groupAnchor = shape._groupAnchor;
						writer.WriteInt32(groupAnchor.EndRow());
						writer.WriteInt32(groupAnchor.EndColumn());
						writer.WriteInt32(groupAnchor.EndRight());
						writer.WriteInt32(groupAnchor.EndLeft());
						writer.EndRecord();
					}
					// The kind goes into the record's instance field and the id and flags follow
					// as the record body. This matches exactly what ReadRecord reads back.
					writer.BeginRecord(BiffRecords.RecordId.Shape, 2, (int)shape._type);
					writer.WriteInt32(shape._id);
					writer.WriteUInt32((uint)shape._flags);
					writer.EndRecord();
					// Every shape except the patriarch has its property table prepared before it
					// is written; the patriarch's table is written as it stands.
					if (!shape.IsPatriarch)
					{
						shape._properties.Prepare(false);
					}
					GradientStopHelpers.PropertyTable.PropertyWriter.Write(shape._properties, writer);
					// At most one anchor record is written. If there is a client anchor, it writes
					// itself. Otherwise, when the HaveAnchor flag is set, a ChildAnchor record is
					// built from the Start values of _groupAnchor. With neither, no anchor record
					// is written.
					if (shape._clientAnchor != null)
					{
						shape._clientAnchor.WriteTo(writer);
					}
					else if ((shape._flags & DrawingContainer.ShapeFlags.HaveAnchor) != 0)
					{
						writer.BeginRecord(BiffRecords.RecordId.ChildAnchor, 0, 0);
						DrawingContainer.ShapeImpl.AnchorPair childAnchor = shape._groupAnchor;
						writer.WriteInt32(childAnchor.StartRow());
						writer.WriteInt32(childAnchor.StartColumn());
						writer.WriteInt32(childAnchor.StartRight());
						writer.WriteInt32(childAnchor.StartLeft());
						writer.EndRecord();
					}
					if (shape._clientData != null)
					{
						shape._clientData.WriteTo(writer);
					}
					// The object goes through the underlying writer as its own section. A chart,
					// when present, is written inside that section, after the object and before it
					// is finished with ObjectEnd.
					if (shape._obj != null)
					{
						writer.Writer().BeginObject();
						shape._obj.Write(writer.Writer());
						if (shape._chart != null)
						{
							shape._chart.Write(writer.Writer(), true);
						}
						writer.Writer().Finish(RecordWriterMode.ObjectEnd);
					}
					if (shape._text != null)
					{
						ITextBody.TextSerializer.Write(shape._text, writer);
					}
					// Closes the ShapeContainer. A group's children must come after this close and
					// before the closing of the GroupContainer.
					writer.EndContainer();
					if (isGroup)
					{
						// For a group, GetCount is called on _childShapes without a null check.
						int count = shape._childShapes.GetCount();
						for (int i = 0; i < count; i++)
						{
							DrawingContainer.ShapeImpl.ShapeSerializer.WriteRecord(shape._childShapes.GetAt(i), writer);
						}
						writer.EndContainer();
					}
				}
				else
				{
					// Nothing is written for this shape or any of its children. The underlying
					// writer only records that at least one shape was left out.
					writer.Writer().HasSkippedShapes = true;
				}
			}
		}

		internal partial class ShapeCollection : SpreadsheetGear.Shapes.IShapes, System.Collections.IEnumerable
		{
			/// <summary>
			/// Most public members below first call CommitChanges and then read the list returned
			/// by ShapeList(). When there is no list, each member handles it its own way: Count
			/// gives 0, enumeration is empty, name lookup gives null and the integer indexer
			/// throws.
			/// </summary>
			private int cachedCount;
			private int cachedIndex;
			private int cachedVersion;
			private DrawingContainer.ShapeImpl groupShape;
			private int cachedTotal;
			/// <summary>
			/// Returned unchanged by the Sheet property.
			/// </summary>
			private Worksheet2 sheet;
			public int Count
			{
				get
				{
					this.CommitChanges();
					DrawingContainer.ShapeImpl.ChildShapeList shapes = this.ShapeList();
					return (shapes != null) ? shapes.GetCount() : 0;
				}
			}

			/// <summary>
			/// Throws IndexOutOfRangeException when there is no list, when the index is negative,
			/// or when the index is at or past Count. For example, index 0 throws on a sheet with
			/// no shapes.
			/// </summary>
			public SpreadsheetGear.Shapes.IShape this[int index]
			{
				get
				{
					this.CommitChanges();
					DrawingContainer.ShapeImpl.ChildShapeList shapes = this.ShapeList();
					// The bound check calls Count again. That repeats CommitChanges, and the list is
					// fetched a second time.
					bool inRange = shapes != null && index >= 0 && index < this.Count;
					if (inRange)
					{
						return shapes.GetAt(index);
					}
					throw new System.IndexOutOfRangeException("Invalid shape index.");
				}
			}

			public SpreadsheetGear.ISheet Sheet
			{
				get
				{
					return this.sheet;
				}
			}

			/// <summary>
			/// The shapes are copied into a new List when this is called, and the returned
			/// enumerator walks that copy. Shapes added or removed afterwards are not seen by an
			/// enumeration already in progress.
			/// </summary>
			public System.Collections.IEnumerator GetEnumerator()
			{
				this.CommitChanges();
				global::System.Collections.Generic.List<DrawingContainer.ShapeImpl> list = new global::System.Collections.Generic.List<DrawingContainer.ShapeImpl>();
				DrawingContainer.ShapeImpl.ChildShapeList shapes = this.ShapeList();
				bool hasShapes = shapes != null;
				if (hasShapes)
				{
					shapes.CollectShapes(list);
				}
				return list.GetEnumerator();
			}

			/// <summary>
			/// Allocates room for filter.Count shapes and lets CollectMatching fill the array while
			/// advancing found. If fewer shapes match, the result is copied into an array of
			/// exactly found length. For example, a filter of 3 shapes with 2 matches returns a
			/// 2-element array. With no list, found stays 0 and an empty array comes back. Unlike
			/// the public members, this does not call CommitChanges.
			/// </summary>
			internal DrawingContainer.ShapeImpl[] GetShapesInRange(ShapeFilter filter)
			{
				DrawingContainer.ShapeImpl[] array = new DrawingContainer.ShapeImpl[filter.Count];
				int found = 0;
				DrawingContainer.ShapeImpl.ChildShapeList shapes = this.ShapeList();
				bool hasShapes = shapes != null;
				if (hasShapes)
				{
					shapes.CollectMatching(filter, array, ref found);
				}
				bool shorter = found < filter.Count;
				if (shorter)
				{
					DrawingContainer.ShapeImpl[] trimmed = new DrawingContainer.ShapeImpl[found];
					ArrayHelper.CopyArray(array, trimmed, found);
					array = trimmed;
				}
				return array;
			}

			public SpreadsheetGear.Shapes.IShape this[string index]
			{
				get
				{
					this.CommitChanges();
					DrawingContainer.ShapeImpl.ChildShapeList shapes = this.ShapeList();
					// A name lookup returns null when the sheet has no shape list. Count and the
					// indexer read the same list; none of them loads the shapes first.
					return (shapes != null) ? shapes.FindByName(index) : null;
				}
			}

			/// <summary>
			/// Wraps the given shapes in a ShapeFilter bound to this sheet. The array is handed on
			/// without any check here.
			/// </summary>
			public SpreadsheetGear.Shapes.IShapeRange GetShapeRange(SpreadsheetGear.Shapes.IShape[] shapes)
			{
				this.CommitChanges();
				return new ShapeFilter(this.SheetContext(), shapes);
			}

			/// <summary>
			/// CreateChartObject builds the chart shape without placing it. This public entry point
			/// is the one that adds the new shape to the layer.
			/// </summary>
			public SpreadsheetGear.Shapes.IShape AddChart(double left, double top, double width, double height)
			{
				this.CommitChanges();
				DrawingContainer.ShapeImpl shapeImpl = this.CreateChartObject(left, top, width, height);
				this.SheetContext().AddToLayer(shapeImpl, ShapeAction.Option3);
				return shapeImpl;
			}

			/// <summary>
			/// The order matters. _chart must exist before ApplyDefaultProperties(false) runs,
			/// because for a chart that call names the shape from its object id. For example, an
			/// object id of 3 gives the ShapeName "Chart 3".
			/// </summary>
			internal DrawingContainer.ShapeImpl CreateChartObject(double left, double top, double width, double height)
			{
				DrawingContainer.ShapeImpl shapeImpl = this.AddShape2(DrawingObject.ObjType.Chart, DrawingContainer.ShapeKind.HostControl, DrawingObject.ObjectOptionType.Locked | DrawingObject.ObjectOptionType.Print | DrawingObject.ObjectOptionType.AutoLine, left, top, width, height, true);
				shapeImpl._chart = new AxisSettings(this.SheetContext(), shapeImpl);
				shapeImpl._chart.ApplyStyle(AccessFlags.Value1);
				shapeImpl.ApplyDefaultProperties(false);
				return shapeImpl;
			}

			/// <summary>
			/// Builds a chart shape of zero size, fills its chart settings from the given records
			/// through Load, and applies defaults with loading set to true. In that mode ShapeName
			/// is not set. The shape is neither added to the layer nor returned here.
			/// </summary>
			internal void WriteChart(RecordWriter records)
			{
				DrawingContainer.ShapeImpl shapeImpl = this.AddShape2(DrawingObject.ObjType.Chart, DrawingContainer.ShapeKind.HostControl, DrawingObject.ObjectOptionType.Locked | DrawingObject.ObjectOptionType.Print | DrawingObject.ObjectOptionType.AutoLine, 0.0, 0.0, 0.0, 0.0, false);
				shapeImpl._chart = new AxisSettings(this.SheetContext(), shapeImpl);
				shapeImpl._chart.Load(records);
				shapeImpl.ApplyDefaultProperties(true);
			}

			/// <summary>
			/// The comment's cell is passed as row and column, while left, top, width and height
			/// size the shape. Placement is set to FreeFloating.
			/// </summary>
			internal SpreadsheetGear.IComment CreateCommentShape(string text, int row, int column, double left, double top, double width, double height)
			{
				DrawingContainer.ShapeImpl shapeImpl = this.AddShape2(DrawingObject.ObjType.Comment, DrawingContainer.ShapeKind.TextBox, DrawingObject.ObjectOptionType.Locked | DrawingObject.ObjectOptionType.Print | DrawingObject.ObjectOptionType.AutoLine, left, top, width, height, false);
				shapeImpl._clientAnchor.Placement(SpreadsheetGear.Shapes.Placement.FreeFloating);
				shapeImpl._text = new CommentText(shapeImpl, text, row, column, ITextBody.TextFlags.AlignLeft | ITextBody.TextFlags.AlignTop | ITextBody.TextFlags.LockText);
				// The table is cleared after AddShape2, so only the ten values that follow are
				// present when the shape is added to the layer. The method returns the comment
				// object taken from the new CommentText, not the shape.
				shapeImpl._properties.Clear();
				shapeImpl._properties.SetValue(GradientStopHelpers.PropertyId.TextDirection, 2u);
				shapeImpl._properties.SetValue(GradientStopHelpers.PropertyId.TextBooleans, 524296u);
				shapeImpl._properties.SetValue(GradientStopHelpers.PropertyId.ConnectionSiteType, 0u);
				shapeImpl._properties.SetValue(GradientStopHelpers.PropertyId.FillColor, 134217808u);
				shapeImpl._properties.SetValue(GradientStopHelpers.PropertyId.FillBackColor, 134217808u);
				shapeImpl._properties.SetValue(GradientStopHelpers.PropertyId.FillStyleBooleans, 1048592u);
				shapeImpl._properties.SetValue(GradientStopHelpers.PropertyId.LineColor, 134217792u);
				shapeImpl._properties.SetValue(GradientStopHelpers.PropertyId.ShadowColor, 0u);
				shapeImpl._properties.SetValue(GradientStopHelpers.PropertyId.ShadowStyleBooleans, 196611u);
				shapeImpl._properties.SetValue(GradientStopHelpers.PropertyId.GroupShapeBooleans, 131074u);
				this.SheetContext().AddToLayer(shapeImpl, ShapeAction.Option3);
				return shapeImpl._text.GetComment();
			}

			/// <summary>
			/// The whole file is read into memory, and the stream is closed by the using block
			/// before the picture shape is built. FileShare.Read lets other readers keep the file
			/// open meanwhile. If opening the file fails, the exception comes from the FileStream
			/// constructor before any shape is created.
			/// </summary>
			public SpreadsheetGear.Shapes.IShape AddPicture(string filename, double left, double top, double width, double height)
			{
				this.CommitChanges();
				global::System.IO.FileStream fileStream = new global::System.IO.FileStream(filename, global::System.IO.FileMode.Open, global::System.IO.FileAccess.Read, global::System.IO.FileShare.Read);
				byte[] data;
				SpreadsheetGear.Shapes.IShape result;
				using (fileStream)
				{
					int length = (int)fileStream.Length;
					data = new byte[length];
					fileStream.Read(data, 0, length);
				}
				result = this.AddPicture2(filename, data, left, top, width, height);
				this.SheetContext().AddToLayer((ISelectableShapeCollection)result, ShapeAction.Option3);
				return result;
			}

			/// <summary>
			/// Same path as the file overload, except that an empty string is passed in place of a
			/// file name.
			/// </summary>
			public SpreadsheetGear.Shapes.IShape AddPicture(byte[] pictureData, double left, double top, double width, double height)
			{
				this.CommitChanges();
				SpreadsheetGear.Shapes.IShape shape = this.AddPicture2("", pictureData, left, top, width, height);
				this.SheetContext().AddToLayer((ISelectableShapeCollection)shape, ShapeAction.Option3);
				return shape;
			}

			/// <summary>
			/// DrawingContainer maps the public auto-shape type both to an object type
			/// (ToObjectType) and to a shape kind (FindId). ApplyAutoShapeProperties then sets the
			/// defaults for that type before the shape is added to the layer.
			/// </summary>
			public SpreadsheetGear.Shapes.IShape AddShape(SpreadsheetGear.Shapes.AutoShapeType type, double left, double top, double width, double height)
			{
				this.CommitChanges();
				DrawingContainer.ShapeImpl shapeImpl = this.AddShape2(DrawingContainer.ToObjectType(type), DrawingContainer.FindId(type), DrawingObject.ObjectOptionType.Locked | DrawingObject.ObjectOptionType.Print | DrawingObject.ObjectOptionType.AutoFill | DrawingObject.ObjectOptionType.AutoLine, left, top, width, height, true);
				shapeImpl.ApplyAutoShapeProperties(type);
				this.SheetContext().AddToLayer(shapeImpl, ShapeAction.Option3);
				return shapeImpl;
			}

			/// <summary>
			/// Normalizes the two end points so that AddShape2 always receives a non-negative width
			/// and height. The direction is kept as flip flags instead. Example: begin (100, 50)
			/// and end (20, 80) swap on x, giving left 20, width 80 and FlipHorizontal. On y there
			/// is no flip, giving top 50 and height 30.
			/// </summary>
			public SpreadsheetGear.Shapes.IShape AddLine(double beginX, double beginY, double endX, double endY)
			{
				this.CommitChanges();
				DrawingContainer.ShapeFlags flags = 0;
				bool flipX = beginX > endX;
				if (flipX)
				{
					double swapX = beginX;
					beginX = endX;
					endX = swapX;
					flags |= DrawingContainer.ShapeFlags.FlipHorizontal;
				}
				bool flipY = beginY > endY;
				if (flipY)
				{
					double swapY = beginY;
					beginY = endY;
					endY = swapY;
					flags |= DrawingContainer.ShapeFlags.FlipVertical;
				}
				DrawingContainer.ShapeImpl shapeImpl = this.AddShape2(DrawingObject.ObjType.Line, DrawingContainer.ShapeKind.Line, DrawingObject.ObjectOptionType.Locked | DrawingObject.ObjectOptionType.Print | DrawingObject.ObjectOptionType.AutoFill | DrawingObject.ObjectOptionType.AutoLine, beginX, beginY, endX - beginX, endY - beginY, true);
				// The flip flags are ORed in after AddShape2, so they add to the flags the new
				// shape already has.
				shapeImpl._flags |= flags;
				shapeImpl.Properties.Clear();
				shapeImpl.Properties.SetValue(GradientStopHelpers.PropertyId.TextBooleans, 524296u);
				shapeImpl.Properties.SetValue(GradientStopHelpers.PropertyId.FillStyleBooleans, 1048576u);
				shapeImpl.Properties.SetValue(GradientStopHelpers.PropertyId.LineColor, 134217792u);
				this.SheetContext().AddToLayer(shapeImpl, ShapeAction.Option3);
				return shapeImpl;
			}

			/// <summary>
			/// Each supported control type goes through AddShape2 as a HostControl with its own
			/// option flags, placement and property values. An unsupported type throws
			/// InvalidOperationException before any shape is created. Only after the switch is the
			/// shape added to the layer.
			/// </summary>
			public SpreadsheetGear.Shapes.IShape AddFormControl(SpreadsheetGear.Shapes.FormControlType type, double left, double top, double width, double height)
			{
				this.CommitChanges();
				DrawingContainer.ShapeImpl shapeImpl;
				switch (type)
				{
				case SpreadsheetGear.Shapes.FormControlType.CheckBox:
					shapeImpl = this.AddShape2(DrawingContainer.ShapeImpl.GetObjType(type), DrawingContainer.ShapeKind.HostControl, DrawingObject.ObjectOptionType.Locked | DrawingObject.ObjectOptionType.Print, left, top, width, height, true);
					shapeImpl._clientAnchor.Placement(SpreadsheetGear.Shapes.Placement.Move);
					// The initial text is the shape's Name, so this line must come after AddShape2
					// has created the shape.
					shapeImpl._text = new ITextBody(shapeImpl, shapeImpl.Name);
					shapeImpl._text.SetVerticalAlignment(SpreadsheetGear.VAlign.Center);
					shapeImpl._properties.SetValue(GradientStopHelpers.PropertyId.ProtectionBooleans, 16777472u);
					shapeImpl._properties.SetValue(GradientStopHelpers.PropertyId.WrapText, 1u);
					shapeImpl._properties.SetValue(GradientStopHelpers.PropertyId.TextDirection, 2u);
					shapeImpl._properties.SetValue(GradientStopHelpers.PropertyId.TextBooleans, 1703944u);
					shapeImpl._properties.SetValue(GradientStopHelpers.PropertyId.GeometryBooleans, 2687017u);
					shapeImpl._properties.SetValue(GradientStopHelpers.PropertyId.FillColor, 134217792u);
					shapeImpl._properties.SetValue(GradientStopHelpers.PropertyId.FillBackColor, 134217793u);
					shapeImpl._properties.SetValue(GradientStopHelpers.PropertyId.FillStyleBooleans, 1048576u);
					shapeImpl._properties.SetValue(GradientStopHelpers.PropertyId.LineColor, 134217793u);
					shapeImpl._properties.SetValue(GradientStopHelpers.PropertyId.LineWidth, 1u);
					shapeImpl._properties.SetValue(GradientStopHelpers.PropertyId.LineStyleBooleans, 524288u);
					shapeImpl._properties.SetValue(GradientStopHelpers.PropertyId.ShadowStyleBooleans, 131072u);
					break;
				case SpreadsheetGear.Shapes.FormControlType.DropDown:
				case SpreadsheetGear.Shapes.FormControlType.ListBox:
					// DropDown and ListBox share this case and differ only in FillColor and
					// FillStyleBooleans, which are chosen by this flag.
					bool drop = type == SpreadsheetGear.Shapes.FormControlType.DropDown;
					shapeImpl = this.AddShape2(DrawingContainer.ShapeImpl.GetObjType(type), DrawingContainer.ShapeKind.HostControl, DrawingObject.ObjectOptionType.Locked | DrawingObject.ObjectOptionType.Print | DrawingObject.ObjectOptionType.AutoLine, left, top, width, height, true);
					shapeImpl._clientAnchor.Placement(SpreadsheetGear.Shapes.Placement.Move);
					shapeImpl._properties.SetValue(GradientStopHelpers.PropertyId.ProtectionBooleans, 17039620u);
					shapeImpl._properties.SetValue(GradientStopHelpers.PropertyId.TextBooleans, 524296u);
					shapeImpl._properties.SetValue(GradientStopHelpers.PropertyId.FillColor, drop ? 134217792u : 134217793u);
					shapeImpl._properties.SetValue(GradientStopHelpers.PropertyId.FillBackColor, 134217793u);
					shapeImpl._properties.SetValue(GradientStopHelpers.PropertyId.FillStyleBooleans, drop ? 1048576u : 1048592u);
					shapeImpl._properties.SetValue(GradientStopHelpers.PropertyId.LineColor, 134217792u);
					shapeImpl._properties.SetValue(GradientStopHelpers.PropertyId.LineStyleBooleans, 524296u);
					shapeImpl._properties.SetValue(GradientStopHelpers.PropertyId.ShadowStyleBooleans, 131072u);
					break;
				case SpreadsheetGear.Shapes.FormControlType.ButtonControl:
					// Unlike the other cases, the option flags here leave out Print, and no
					// placement is set.
					shapeImpl = this.AddShape2(DrawingContainer.ShapeImpl.GetObjType(type), DrawingContainer.ShapeKind.HostControl, DrawingObject.ObjectOptionType.Locked | DrawingObject.ObjectOptionType.AutoLine, left, top, width, height, true);
					shapeImpl._text = new ITextBody(shapeImpl, shapeImpl.Name);
					shapeImpl._text.SetHorizontalAlignment(SpreadsheetGear.HAlign.Center);
					shapeImpl._text.SetVerticalAlignment(SpreadsheetGear.VAlign.Center);
					shapeImpl._properties.SetValue(GradientStopHelpers.PropertyId.ProtectionBooleans, 16777472u);
					shapeImpl._properties.SetValue(GradientStopHelpers.PropertyId.WrapText, 1u);
					shapeImpl._properties.SetValue(GradientStopHelpers.PropertyId.TextDirection, 2u);
					shapeImpl._properties.SetValue(GradientStopHelpers.PropertyId.TextBooleans, 1703944u);
					shapeImpl._properties.SetValue(GradientStopHelpers.PropertyId.FillColor, 134217795u);
					shapeImpl._properties.SetValue(GradientStopHelpers.PropertyId.FillBackColor, 134217795u);
					shapeImpl._properties.SetValue(GradientStopHelpers.PropertyId.FillStyleBooleans, 1114129u);
					break;
				case SpreadsheetGear.Shapes.FormControlType.Label:
					shapeImpl = this.AddShape2(DrawingContainer.ShapeImpl.GetObjType(type), DrawingContainer.ShapeKind.HostControl, DrawingObject.ObjectOptionType.Locked | DrawingObject.ObjectOptionType.Print | DrawingObject.ObjectOptionType.AutoLine, left, top, width, height, true);
					shapeImpl._text = new ITextBody(shapeImpl, shapeImpl.Name);
					shapeImpl._properties.SetValue(GradientStopHelpers.PropertyId.ProtectionBooleans, 16777472u);
					shapeImpl._properties.SetValue(GradientStopHelpers.PropertyId.WrapText, 1u);
					shapeImpl._properties.SetValue(GradientStopHelpers.PropertyId.TextDirection, 2u);
					shapeImpl._properties.SetValue(GradientStopHelpers.PropertyId.TextBooleans, 1703944u);
					shapeImpl._properties.SetValue(GradientStopHelpers.PropertyId.FillColor, 134217792u);
					shapeImpl._properties.SetValue(GradientStopHelpers.PropertyId.FillBackColor, 134217793u);
					shapeImpl._properties.SetValue(GradientStopHelpers.PropertyId.FillStyleBooleans, 1048576u);
					shapeImpl._properties.SetValue(GradientStopHelpers.PropertyId.LineColor, 134217792u);
					shapeImpl._properties.SetValue(GradientStopHelpers.PropertyId.LineStyleBooleans, 524296u);
					shapeImpl._properties.SetValue(GradientStopHelpers.PropertyId.ShadowStyleBooleans, 131072u);
					break;
				case SpreadsheetGear.Shapes.FormControlType.ScrollBar:
				case SpreadsheetGear.Shapes.FormControlType.Spinner:
					shapeImpl = this.AddShape2(DrawingContainer.ShapeImpl.GetObjType(type), DrawingContainer.ShapeKind.HostControl, DrawingObject.ObjectOptionType.Locked | DrawingObject.ObjectOptionType.Print | DrawingObject.ObjectOptionType.AutoFill | DrawingObject.ObjectOptionType.AutoLine, left, top, width, height, true);
					// A ScrollBar is given Move placement. A Spinner keeps the placement that
					// AddShape2 gave it.
					if (type == SpreadsheetGear.Shapes.FormControlType.ScrollBar)
					{
						shapeImpl._clientAnchor.Placement(SpreadsheetGear.Shapes.Placement.Move);
					}
					shapeImpl._properties.SetValue(GradientStopHelpers.PropertyId.ProtectionBooleans, 17039620u);
					shapeImpl._properties.SetValue(GradientStopHelpers.PropertyId.TextBooleans, 524296u);
					break;
				default:
					throw new System.InvalidOperationException("Adding FormControlType." + type + " not supported.");
				}
				this.SheetContext().AddToLayer(shapeImpl, ShapeAction.Option3);
				return shapeImpl;
			}

			/// <summary>
			/// An internal one-unit combo box, built with false as the last argument to AddShape2.
			/// Its anchor is placed FreeFloating, and its object is marked as the AutoFilter kind
			/// of combo box.
			/// </summary>
			internal DrawingContainer.ShapeImpl CreateComboBox()
			{
				DrawingContainer.ShapeImpl shapeImpl = this.AddShape2(DrawingObject.ObjType.ComboBox, DrawingContainer.ShapeKind.HostControl, DrawingObject.ObjectOptionType.Locked | DrawingObject.ObjectOptionType.AutoFill, 1.0, 1.0, 1.0, 1.0, false);
				shapeImpl._clientAnchor.Placement(SpreadsheetGear.Shapes.Placement.FreeFloating);
				shapeImpl._properties.SetValue(GradientStopHelpers.PropertyId.ProtectionBooleans, 17039620u);
				shapeImpl._properties.SetValue(GradientStopHelpers.PropertyId.TextBooleans, 524296u);
				shapeImpl._properties.SetValue(GradientStopHelpers.PropertyId.LineStyleBooleans, 524288u);
				shapeImpl._properties.SetValue(GradientStopHelpers.PropertyId.GroupShapeBooleans, 131072u);
				shapeImpl._obj.SetComboBoxKind(DrawingObject.ComboBoxKind.AutoFilter);
				shapeImpl._properties.Clear();
				this.SheetContext().AddToLayer(shapeImpl, ShapeAction.Option3);
				return shapeImpl;
			}

			/// <summary>
			/// Built like CreateComboBox. The differences are that the anchor kind is set to
			/// Absolute instead of a placement, and the combo box kind is DataValidation.
			/// </summary>
			internal DrawingContainer.ShapeImpl CreateListComboBox()
			{
				DrawingContainer.ShapeImpl shapeImpl = this.AddShape2(DrawingObject.ObjType.ComboBox, DrawingContainer.ShapeKind.HostControl, DrawingObject.ObjectOptionType.Locked | DrawingObject.ObjectOptionType.AutoFill, 1.0, 1.0, 1.0, 1.0, false);
				shapeImpl._clientAnchor.Kind(DrawingContainer.ShapeImpl.AnchorKind.Absolute);
				shapeImpl._properties.SetValue(GradientStopHelpers.PropertyId.ProtectionBooleans, 17039620u);
				shapeImpl._properties.SetValue(GradientStopHelpers.PropertyId.TextBooleans, 524296u);
				shapeImpl._properties.SetValue(GradientStopHelpers.PropertyId.LineStyleBooleans, 524288u);
				shapeImpl._properties.SetValue(GradientStopHelpers.PropertyId.GroupShapeBooleans, 131072u);
				shapeImpl._obj.SetComboBoxKind(DrawingObject.ComboBoxKind.DataValidation);
				shapeImpl._properties.Clear();
				this.SheetContext().AddToLayer(shapeImpl, ShapeAction.Option3);
				return shapeImpl;
			}

			/// <summary>
			/// The delegate is created on the first call and stored in CallbackCache.Callback.
			/// Later calls reuse it. ForEachShape then runs it once for each shape.
			/// </summary>
			internal void RunDeferredActions()
			{
				this.ForEachShape(DrawingContainer.ShapeImpl.ShapeCollection.CallbackCache.Callback ?? (DrawingContainer.ShapeImpl.ShapeCollection.CallbackCache.Callback = new global::System.Action<DrawingContainer.ShapeImpl>(DrawingContainer.ShapeImpl.ShapeCollection.CallbackCache.Instance.Invoke)));
			}

			/// <summary>
			/// The text body starts with null text. The fill color is set as a theme color,
			/// Background1, through GetFill(false), not as a stored numeric value.
			/// </summary>
			public SpreadsheetGear.Shapes.IShape AddTextBox(double left, double top, double width, double height)
			{
				this.CommitChanges();
				DrawingContainer.ShapeImpl shapeImpl = this.AddShape2(DrawingObject.ObjType.Text, DrawingContainer.ShapeKind.TextBox, DrawingObject.ObjectOptionType.Locked | DrawingObject.ObjectOptionType.Print | DrawingObject.ObjectOptionType.AutoFill | DrawingObject.ObjectOptionType.AutoLine, left, top, width, height, true);
				shapeImpl._text = new ITextBody(shapeImpl, null);
				shapeImpl._properties.SetValue(GradientStopHelpers.PropertyId.WrapText, 1u);
				shapeImpl._properties.SetValue(GradientStopHelpers.PropertyId.TextDirection, 2u);
				shapeImpl._properties.SetValue(GradientStopHelpers.PropertyId.TextBooleans, 655368u);
				shapeImpl._properties.SetValue(GradientStopHelpers.PropertyId.LineColor, 134217792u);
				shapeImpl._properties.GetFill(false).SetColorValue(new ThemeColor2(SpreadsheetGear.Themes.ColorSchemeIndex.Background1));
				this.SheetContext().AddToLayer(shapeImpl, ShapeAction.Option3);
				return shapeImpl;
			}
		}

		/// <summary>
		/// Scales this child's rectangle from its parent group's coordinate space into the pixel
		/// bounds given for the group, then lays out this shape's own children inside the result.
		/// The parent's EndRow and EndColumn are the origin and EndBottom and EndTop the extent;
		/// this shape's Start accessors give its own rectangle. Example: a group with origin 0 and
		/// extent 1000, a child at 250 with extent 500, and bounds at 10 with width 200 give left
		/// (250-0)/1000*200+10 = 60 and width 100. The int casts truncate.
		/// </summary>
		internal void LayoutChildren(IShapeLayouter coords, TextMetrics metrics, ref CellBounds bounds)
		{
			// _parentGroup is dereferenced without a check, so this method applies only to shapes
			// inside a group.
			DrawingContainer.ShapeImpl.AnchorPair parentAnchor = this._parentGroup._groupAnchor;
			double groupLeft = parentAnchor.EndRow();
			double groupTop = parentAnchor.EndColumn();
			double groupWidth = parentAnchor.EndBottom();
			double groupHeight = parentAnchor.EndTop();
			double shapeLeft = _groupAnchor.StartRow();
			double shapeTop = _groupAnchor.StartColumn();
			double shapeWidth = _groupAnchor.StartBottom();
			double shapeHeight = _groupAnchor.StartTop();
			double boundsLeft = bounds.Left();
			double boundsTop = bounds.Top();
			double boundsWidth = bounds.Width();
			double boundsHeight = bounds.Height();
			// If any of the four extents is zero or negative, the division is avoided. Neither
			// this shape nor any of its descendants is laid out.
			bool hasArea = groupWidth > 0.0 && groupHeight > 0.0 && boundsWidth > 0.0 && boundsHeight > 0.0;
			if (hasArea)
			{
				int left = (int)((shapeLeft - groupLeft) / groupWidth * boundsWidth + boundsLeft);
				int top = (int)((shapeTop - groupTop) / groupHeight * boundsHeight + boundsTop);
				int width = (int)(shapeWidth / groupWidth * boundsWidth);
				int height = (int)(shapeHeight / groupHeight * boundsHeight);
				CellBounds childBounds = new CellBounds(left, top, width, height);
				coords.LayoutShape(metrics, this, childBounds, childBounds);
				bool hasChildren = this._childShapes != null;
				if (hasChildren)
				{
					this._childShapes.LayoutChildren(coords, metrics, ref childBounds);
				}
			}
		}

		/// <summary>
		/// Grows the given range to cover the cells of this shape's client anchor, but only when
		/// the shape prints. For a comment, that depends on the page setup's PrintComments being
		/// InPlace; for any other shape, on PrintObject. A shape without a client anchor adds
		/// nothing.
		/// </summary>
		internal void WriteClientAnchor(ref Range2 range)
		{
			bool printed = this.IsComment ? (this.Worksheet.GetPageSetup().PrintComments == SpreadsheetGear.PrintLocation.InPlace) : this.PrintObject;
			if (printed)
			{
				DrawingContainer.ShapeImpl.ClientAnchor anchor = this._clientAnchor;
				bool hasAnchor = anchor != null;
				if (hasAnchor)
				{
					// The anchor's from and to cells are computed before they are read, so that
					// the range uses current values.
					anchor.EnsureAllComputed();
					range.ExpandToRect(anchor.FromRow(), anchor.FromColumn(), anchor.ToRow(), anchor.ToColumn());
				}
			}
		}

		/// <summary>
		/// Widens the bounds so they include the cell of this shape's note. The four checks are
		/// independent. Example: rows 2..5 with a note on row 7 become rows 2..7 and leave the
		/// columns unchanged. A shape without a note changes nothing.
		/// </summary>
		internal void ExpandNoteBounds(ref int firstRow, ref int firstColumn, ref int lastRow, ref int lastColumn)
		{
			CommentText note = this.Note;
			bool hasNote = note != null;
			if (hasNote)
			{
				int row = note.Row();
				int column = note.Column();
				bool beforeFirstRow = row < firstRow;
				if (beforeFirstRow)
				{
					firstRow = row;
				}
				bool afterLastRow = row > lastRow;
				if (afterLastRow)
				{
					lastRow = row;
				}
				bool beforeFirstColumn = column < firstColumn;
				if (beforeFirstColumn)
				{
					firstColumn = column;
				}
				bool afterLastColumn = column > lastColumn;
				if (afterLastColumn)
				{
					lastColumn = column;
				}
			}
		}

		/// <summary>
		/// The object's shape id, or -1 when the shape has no object. WriteRecords passes this
		/// value when it saves a comment.
		/// </summary>
		internal int ObjID
		{
			get
			{
				bool hasObj = this._obj != null;
				int result;
				if (hasObj)
				{
					result = this._obj.ShapeId();
				}
				else
				{
					result = -1;
				}
				return result;
			}
		}

		/// <summary>
		/// Creates the text body on first use and caches it in _text, so later calls return the
		/// same instance. Comment shapes get a CommentText; every other type gets a plain
		/// ITextBody.
		/// </summary>
		internal ITextBody GetOrCreateText()
		{
			bool hasText = this._text != null;
			ITextBody result;
			if (hasText)
			{
				result = this._text;
			}
			else
			{
				result = (this._text = ((this.Type == SpreadsheetGear.Shapes.ShapeType.Comment) ? new CommentText(this, null) : new ITextBody(this, null)));
			}
			return result;
		}

		/// <summary>
		/// Removing the last child also removes the group. The child list is set to null first, and
		/// then this group deletes itself, passing notify on. _childShapes must be non-null when
		/// this is called.
		/// </summary>
		internal void RemoveChildShape(DrawingContainer.ShapeImpl child, bool notify)
		{
			this._childShapes.RemoveShape(child);
			bool isEmpty = this._childShapes.GetCount() == 0;
			if (isEmpty)
			{
				this._childShapes = null;
				this.Delete(notify);
			}
		}

		public void Commit()
		{
			this._unsupported = true;
		}

		/// <summary>
		/// SendToBack2 and Apply do the same thing: both select with Option2. Apply ignores its
		/// argument.
		/// </summary>
		public void SendToBack2()
		{
			this.Select2(ShapeAction.Option2);
		}

		public void Apply(ScopeKind obj)
		{
			this.Select2(ShapeAction.Option2);
		}

		/// <summary>
		/// Only comments are written here. The shape's own comment goes first, saved under ObjID,
		/// which is -1 when the shape has no object. Each child of a group then follows, in list
		/// order and recursively.
		/// </summary>
		internal void WriteRecords(RecordWriter writer)
		{
			bool isGroup = (this._flags & DrawingContainer.ShapeFlags.Group) != 0;
			bool hasComment = this._text != null && this._text.GetComment() != null;
			if (hasComment)
			{
				this._text.GetComment().Save(writer, this.ObjID);
			}
			if (isGroup)
			{
				int count = this._childShapes.GetCount();
				for (int i = 0; i < count; i++)
				{
					this._childShapes.GetAt(i).WriteRecords(writer);
				}
			}
		}

		/// <summary>
		/// Only AutoShape and Chart types are handled; for any other type this does nothing. A
		/// chart gets fixed values. When loading, ShapeName is not set, so any name already in the
		/// table is left in place.
		/// </summary>
		private void ApplyDefaultProperties(bool loading)
		{
			GradientStopHelpers.Item properties = this._properties;
			switch (this.Type)
			{
			case SpreadsheetGear.Shapes.ShapeType.AutoShape:
				this.ApplyAutoShapeProperties(this.AutoShapeType);
				break;
			case SpreadsheetGear.Shapes.ShapeType.Chart:
				properties.SetValue(GradientStopHelpers.PropertyId.ProtectionBooleans, 17039620u);
				properties.SetValue(GradientStopHelpers.PropertyId.TextBooleans, 524296u);
				properties.SetValue(GradientStopHelpers.PropertyId.FillColor, 134217806u);
				properties.SetValue(GradientStopHelpers.PropertyId.FillStyleBooleans, 1048592u);
				if (!loading)
				{
					properties.SetString(GradientStopHelpers.PropertyId.ShapeName, "Chart " + this.Obj.ShapeId());
				}
				properties.SetValue(GradientStopHelpers.PropertyId.GroupShapeBooleans, 131072u);
				break;
			}
		}

		/// <summary>
		/// Sets default property values for an auto-shape type. There is no Clear call, so any
		/// property not listed in a branch keeps whatever value it had.
		/// </summary>
		internal void ApplyAutoShapeProperties(SpreadsheetGear.Shapes.AutoShapeType type)
		{
			GradientStopHelpers.Item properties = this._properties;
			switch (type)
			{
			case SpreadsheetGear.Shapes.AutoShapeType.Arc:
			case SpreadsheetGear.Shapes.AutoShapeType.DoubleBracket:
			case SpreadsheetGear.Shapes.AutoShapeType.DoubleBrace:
			case SpreadsheetGear.Shapes.AutoShapeType.LeftBracket:
			case SpreadsheetGear.Shapes.AutoShapeType.RightBracket:
			case SpreadsheetGear.Shapes.AutoShapeType.LeftBrace:
			case SpreadsheetGear.Shapes.AutoShapeType.RightBrace:
				properties.SetValue(GradientStopHelpers.PropertyId.TextBooleans, 524296u);
				properties.SetValue(GradientStopHelpers.PropertyId.FillColor, 134217793u);
				properties.SetValue(GradientStopHelpers.PropertyId.FillStyleBooleans, 1048576u);
				properties.SetValue(GradientStopHelpers.PropertyId.LineColor, 134217792u);
				break;
			case SpreadsheetGear.Shapes.AutoShapeType.UpArrow:
			case SpreadsheetGear.Shapes.AutoShapeType.DownArrow:
			case SpreadsheetGear.Shapes.AutoShapeType.UpDownArrow:
			case SpreadsheetGear.Shapes.AutoShapeType.VerticalScroll:
				properties.SetValue(GradientStopHelpers.PropertyId.TextFlow, 5u);
				properties.SetValue(GradientStopHelpers.PropertyId.TextBooleans, 524296u);
				properties.SetValue(GradientStopHelpers.PropertyId.FillColor, 134217793u);
				properties.SetValue(GradientStopHelpers.PropertyId.LineColor, 134217792u);
				break;
			// The callout groups differ in how many adjust values they set. Callouts 1 and 2 set
			// Adjust2 and Adjust4. Callout 3 adds Adjust6. Callout 4 adds Adjust8 and uses a
			// different Adjust4.
			case SpreadsheetGear.Shapes.AutoShapeType.LineCallout1:
			case SpreadsheetGear.Shapes.AutoShapeType.LineCallout2:
			case SpreadsheetGear.Shapes.AutoShapeType.LineCallout1AccentBar:
			case SpreadsheetGear.Shapes.AutoShapeType.LineCallout2AccentBar:
			case SpreadsheetGear.Shapes.AutoShapeType.LineCallout1NoBorder:
			case SpreadsheetGear.Shapes.AutoShapeType.LineCallout2NoBorder:
			case SpreadsheetGear.Shapes.AutoShapeType.LineCallout1BorderandAccentBar:
			case SpreadsheetGear.Shapes.AutoShapeType.LineCallout2BorderandAccentBar:
				properties.SetValue(GradientStopHelpers.PropertyId.TextBooleans, 524296u);
				properties.SetValue(GradientStopHelpers.PropertyId.Adjust2Value, 36720u);
				properties.SetValue(GradientStopHelpers.PropertyId.Adjust4Value, 16200u);
				properties.SetValue(GradientStopHelpers.PropertyId.FillColor, 134217793u);
				properties.SetValue(GradientStopHelpers.PropertyId.LineColor, 134217792u);
				properties.SetValue(GradientStopHelpers.PropertyId.CalloutBooleans, 786436u);
				break;
			case SpreadsheetGear.Shapes.AutoShapeType.LineCallout3:
			case SpreadsheetGear.Shapes.AutoShapeType.LineCallout3AccentBar:
			case SpreadsheetGear.Shapes.AutoShapeType.LineCallout3NoBorder:
			case SpreadsheetGear.Shapes.AutoShapeType.LineCallout3BorderandAccentBar:
				properties.SetValue(GradientStopHelpers.PropertyId.TextBooleans, 524296u);
				properties.SetValue(GradientStopHelpers.PropertyId.Adjust2Value, 36720u);
				properties.SetValue(GradientStopHelpers.PropertyId.Adjust4Value, 16200u);
				properties.SetValue(GradientStopHelpers.PropertyId.Adjust6Value, 16200u);
				properties.SetValue(GradientStopHelpers.PropertyId.FillColor, 134217793u);
				properties.SetValue(GradientStopHelpers.PropertyId.LineColor, 134217792u);
				properties.SetValue(GradientStopHelpers.PropertyId.CalloutBooleans, 786436u);
				break;
			case SpreadsheetGear.Shapes.AutoShapeType.LineCallout4:
			case SpreadsheetGear.Shapes.AutoShapeType.LineCallout4AccentBar:
			case SpreadsheetGear.Shapes.AutoShapeType.LineCallout4NoBorder:
			case SpreadsheetGear.Shapes.AutoShapeType.LineCallout4BorderandAccentBar:
				properties.SetValue(GradientStopHelpers.PropertyId.TextBooleans, 524296u);
				properties.SetValue(GradientStopHelpers.PropertyId.Adjust2Value, 36720u);
				properties.SetValue(GradientStopHelpers.PropertyId.Adjust4Value, 33480u);
				properties.SetValue(GradientStopHelpers.PropertyId.Adjust6Value, 16200u);
				properties.SetValue(GradientStopHelpers.PropertyId.Adjust8Value, 16200u);
				properties.SetValue(GradientStopHelpers.PropertyId.FillColor, 134217793u);
				properties.SetValue(GradientStopHelpers.PropertyId.LineColor, 134217792u);
				properties.SetValue(GradientStopHelpers.PropertyId.CalloutBooleans, 786436u);
				break;
			// Only this branch touches _style. It replaces _style with a new ShapeStyle, resets it
			// to defaults, and applies it to the property table.
			default:
				properties.SetValue(GradientStopHelpers.PropertyId.ProtectionBooleans, 262144u);
				properties.SetValue(GradientStopHelpers.PropertyId.AnchorText, 1u);
				properties.SetValue(GradientStopHelpers.PropertyId.TextDirection, 2u);
				properties.SetValue(GradientStopHelpers.PropertyId.TextBooleans, 524296u);
				this._style = new ShapeStyle();
				this._style.SetDefaults();
				this._style.ApplyTo(properties);
				break;
			}
		}

		/// <summary>
		/// Calls _clientAnchor without a null check, so the shape must have a client anchor.
		/// </summary>
		internal void SetClientAnchorOffset(int row, int column)
		{
			this._clientAnchor.SetSingleCell(row, column);
		}

		/// <summary>
		/// Walks up through _parentGroup until it finds a shape that has a client anchor. Child
		/// shapes that have only a ChildAnchor take their cell position from their enclosing group
		/// this way.
		/// </summary>
		internal DrawingContainer.ShapeImpl.ClientAnchor GetClientAnchor()
		{
			bool hasAnchor = this._clientAnchor != null;
			DrawingContainer.ShapeImpl.ClientAnchor result;
			if (hasAnchor)
			{
				result = this._clientAnchor;
			}
			else
			{
				result = this._parentGroup.GetClientAnchor();
			}
			return result;
		}

		/// <summary>
		/// Creates an empty AnchorPair on first use and stores it. Later calls, as well as
		/// WriteRecord and LayoutChildren, then all see the same instance.
		/// </summary>
		internal DrawingContainer.ShapeImpl.AnchorPair GetOrCreateGroupAnchor()
		{
			bool missing = this._groupAnchor == null;
			if (missing)
			{
				this._groupAnchor = new DrawingContainer.ShapeImpl.AnchorPair();
			}
			return this._groupAnchor;
		}
	}
}
