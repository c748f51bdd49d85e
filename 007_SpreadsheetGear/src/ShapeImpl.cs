/*
 * Keeps drawing shapes, and the child shapes inside groups, in ordered lists, and moves their
 * anchors and form-control settings in and out of those shapes. ClientAnchor writes a shape's
 * cell-relative position as one binary record and parses anchor elements by name.
 * ControlFormatImpl reads control settings from the first shape of a selection, applies changes to
 * every shape, then sends one notification. ChildShapeList is a doubly linked list with a cached
 * cursor and with counts that are pushed up to ancestor lists. Its cell-note methods find, clone
 * and copy notes inside cell rectangles.
 */
using System;
using System.Collections.Generic;

internal partial class DrawingContainer : IScopeApplier
{
	internal partial class ShapeImpl : SpreadsheetGear.Shapes.IShape, ISelectableShapeCollection, IShapeCollection, IScopeApplier, ITextBody.IShapeHost, IShapeSet
	{
		internal partial class ClientAnchor
		{
			internal void WriteTo(BiffRecords.RecordReader writer)
			{
				// The stored fields are brought up to date before the fields are written, so the
				// record never holds stale positions.
				EnsureAllComputed();
				// Starts the record. Every call after this adds one field in a fixed order, and
				// writer.ᜋ() closes the record, so adding, removing or reordering any write
				// changes the layout.
				writer.ipq(BiffRecords.RecordId.ᜏ, 0, 0);
				AnchorKind anchorKind = kind;
				// For an internal control whose object reports ComboBoxKind.ᜂ, the written kind is
				// forced to Bit0. The stored kind field is not changed.
				if (owner.IsInternalControl && owner._obj.jsh() == DrawingObject.ComboBoxKind.ᜂ)
				{
					anchorKind = AnchorKind.Bit0;
				}
				writer.ᜄ((int)(ushort)anchorKind);
				writer.ᜄ(fromCol);
				// The metrics are fetched once and used for both column conversions. Each offset
				// is converted against the size of its own column or row.
				TextMetrics metrics = GetWorksheet().ᜦ();
				// Column offsets pass 1024 as the last argument, while row offsets pass 256.
				writer.ᜄ(ConvertToUnits(fromColOffset, GetWorksheet().ᜂ(metrics, (int)fromCol), 1024));
				writer.ᜄ(fromRow);
				writer.ᜄ(ConvertToUnits(fromRowOffset, GetWorksheet().RowSize(fromRow), 256));
				writer.ᜄ(toCol);
				writer.ᜄ(ConvertToUnits(toColOffset, GetWorksheet().ᜂ(metrics, (int)toCol), 1024));
				writer.ᜄ(toRow);
				writer.ᜄ(ConvertToUnits(toRowOffset, GetWorksheet().RowSize(toRow), 256));
				writer.ᜋ();
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal Worksheet2 GetWorksheet()
			{
				return owner.Worksheet;
			}

			[System.Runtime.CompilerServices.SpecialName]
			private double GetFromRowOffset()
			{
				// All four offset getters scale the stored offset by the same fixed factor and do
				// not change it.
				return fromRowOffset * 7.874015748031496e-05;
			}

			[System.Runtime.CompilerServices.SpecialName]
			private double GetToRowOffset()
			{
				return toRowOffset * 7.874015748031496e-05;
			}

			[System.Runtime.CompilerServices.SpecialName]
			private double GetFromColOffset()
			{
				return fromColOffset * 7.874015748031496e-05;
			}

			[System.Runtime.CompilerServices.SpecialName]
			private double GetToColOffset()
			{
				return toColOffset * 7.874015748031496e-05;
			}

			/// <summary>
			/// Holds one anchor position as it is read element by element. Each ReadAnchor call
			/// fills at most one field, and fields that are never read keep their defaults (0).
			/// </summary>
			private sealed class AnchorParser
			{
				public IAnchorValue reader;
				public short column;
				public double columnOffset;
				public int row;
				public double rowOffset;

				public AnchorParser()
				{
				}

				internal void ReadAnchor()
				{
					// Dispatches on the current element name. Any other name goes to reader.ᜰ()
					// and leaves every field unchanged.
					switch (reader.bio())
					{
						case "col":
							// The bounds 0 and 16384 are passed to the int reader. The cast to
							// short cannot overflow for values in that range.
							this.column = (short)((XmlIntReader)reader).ᜀ(0, 16384);
							break;
						case "colOff":
							// A negative offset is replaced by 0, so a value of -3.5 is stored as
							// 0.
							this.columnOffset = Math.Max(reader.ᜑ(), 0d);
							break;
						case "row":
							// Rows use the bounds 0 and 1048576 and are stored as int.
							this.row = ((XmlIntReader)reader).ᜀ(0, 1048576);
							break;
						case "rowOff":
							this.rowOffset = Math.Max(reader.ᜑ(), 0d);
							break;
						default:
							reader.ᜰ();
							break;
					}
				}
			}
		}

		internal class ControlFormatImpl : SpreadsheetGear.Shapes.IControlFormat
		{
			/// <summary>
			/// Every getter reads from the shape at index 0 only. Every setter and item method
			/// changes all shapes in this collection.
			/// </summary>
			private ISelectableShapeCollection shapes;
			/// <summary>
			/// When this is true, PrepareItem does nothing, so no object gets its jsi() call before
			/// being read or changed.
			/// </summary>
			private bool skipRefresh;

			public int DropDownLines
			{
				get
				{
					// The collection is reset before the first shape is read.
					this.Refresh();
					DrawingObject pComboBoxEx = shapes.Item2(0)._obj;
					this.PrepareItem(pComboBoxEx);
					return pComboBoxEx.ᜁ();
				}

				set
				{
					this.Refresh();
					int count = shapes.Count;
					// Each shape is changed in turn. Select2(Option7) is called once after the
					// loop, even when the collection holds no shapes.
					for (int index = 0; index < count; ++index)
					{
						DrawingObject pComboBoxEx = shapes.Item2(index)._obj;
						this.PrepareItem(pComboBoxEx);
						pComboBoxEx.ᜀ(value);
					}
					shapes.Select2(ShapeAction.Option7);
				}
			}

			public string LinkedCell
			{
				get
				{
					this.Refresh();
					DrawingObject pComboBoxEx = shapes.Item2(0)._obj;
					this.PrepareItem(pComboBoxEx);
					return pComboBoxEx.jsa();
				}

				set
				{
					this.Refresh();
					int count = shapes.Count;
					for (int index = 0; index < count; ++index)
					{
						DrawingObject pComboBoxEx = shapes.Item2(index)._obj;
						this.PrepareItem(pComboBoxEx);
						pComboBoxEx.ᜁ(value);
					}
					shapes.Select2(ShapeAction.Option7);
				}
			}

			public string ListFillRange
			{
				get
				{
					this.Refresh();
					DrawingObject pComboBoxEx = shapes.Item2(0)._obj;
					this.PrepareItem(pComboBoxEx);
					return pComboBoxEx.jse();
				}

				set
				{
					this.Refresh();
					int count = shapes.Count;
					for (int index = 0; index < count; ++index)
					{
						DrawingObject pComboBoxEx = shapes.Item2(index)._obj;
						this.PrepareItem(pComboBoxEx);
						pComboBoxEx.ᜂ(value);
					}
					shapes.Select2(ShapeAction.Option7);
				}
			}

			/// <summary>
			/// Unlike the other getters, this one reads the first object without calling
			/// PrepareItem first.
			/// </summary>
			public string[] List
			{
				get
				{
					this.Refresh();
					return shapes.Item2(0)._obj.ᜂ();
				}
			}

			public int ListCount
			{
				get
				{
					this.Refresh();
					// The List getter calls Refresh again, so this property resets the collection
					// twice.
					return this.List.Length;
				}
			}

			public int ListIndex
			{
				get
				{
					this.Refresh();
					DrawingObject pComboBoxEx = shapes.Item2(0)._obj;
					this.PrepareItem(pComboBoxEx);
					return pComboBoxEx.ᜈ();
				}

				set
				{
					this.Refresh();
					int count = shapes.Count;
					for (int index = 0; index < count; ++index)
					{
						DrawingObject pComboBoxEx = shapes.Item2(index)._obj;
						this.PrepareItem(pComboBoxEx);
						pComboBoxEx.ᜁ(value);
					}
					shapes.Select2(ShapeAction.Option7);
				}
			}

			public double Min
			{
				get
				{
					this.Refresh();
					DrawingObject pScrollBarImpl = shapes.Item2(0)._obj;
					this.PrepareItem(pScrollBarImpl);
					return pScrollBarImpl.ᜄ();
				}

				set
				{
					this.Refresh();
					int count = shapes.Count;
					for (int index = 0; index < count; ++index)
					{
						DrawingObject pScrollBarImpl = shapes.Item2(index)._obj;
						this.PrepareItem(pScrollBarImpl);
						pScrollBarImpl.ᜁ(value);
					}
					shapes.Select2(ShapeAction.Option7);
				}
			}

			public double Max
			{
				get
				{
					this.Refresh();
					DrawingObject pScrollBarImpl = shapes.Item2(0)._obj;
					this.PrepareItem(pScrollBarImpl);
					return pScrollBarImpl.ᜃ();
				}

				set
				{
					this.Refresh();
					int count = shapes.Count;
					for (int index = 0; index < count; ++index)
					{
						DrawingObject pScrollBarImpl = shapes.Item2(index)._obj;
						this.PrepareItem(pScrollBarImpl);
						pScrollBarImpl.ᜀ(value);
					}
					shapes.Select2(ShapeAction.Option7);
				}
			}

			public double LargeChange
			{
				get
				{
					this.Refresh();
					DrawingObject pScrollBarImpl = shapes.Item2(0)._obj;
					this.PrepareItem(pScrollBarImpl);
					return pScrollBarImpl.ᜅ();
				}

				set
				{
					this.Refresh();
					int count = shapes.Count;
					for (int index = 0; index < count; ++index)
					{
						DrawingObject pScrollBarImpl = shapes.Item2(index)._obj;
						this.PrepareItem(pScrollBarImpl);
						pScrollBarImpl.ᜂ(value);
					}
					shapes.Select2(ShapeAction.Option7);
				}
			}

			public double SmallChange
			{
				get
				{
					this.Refresh();
					DrawingObject pScrollBarImpl = shapes.Item2(0)._obj;
					this.PrepareItem(pScrollBarImpl);
					return pScrollBarImpl.ᜆ();
				}

				set
				{
					this.Refresh();
					int count = shapes.Count;
					for (int index = 0; index < count; ++index)
					{
						DrawingObject pScrollBarImpl = shapes.Item2(index)._obj;
						this.PrepareItem(pScrollBarImpl);
						pScrollBarImpl.ᜃ(value);
					}
					shapes.Select2(ShapeAction.Option7);
				}
			}

			public double Value
			{
				get
				{
					this.Refresh();
					DrawingObject pScrollBarImpl = shapes.Item2(0)._obj;
					this.PrepareItem(pScrollBarImpl);
					// The getter and setter both pass true as an extra argument to the object's
					// value methods.
					return pScrollBarImpl.ᜀ(true);
				}

				set
				{
					this.Refresh();
					int count = shapes.Count;
					for (int index = 0; index < count; ++index)
					{
						DrawingObject pScrollBarImpl = shapes.Item2(index)._obj;
						this.PrepareItem(pScrollBarImpl);
						pScrollBarImpl.ᜀ(value, true);
					}
					shapes.Select2(ShapeAction.Option7);
				}
			}

			public void AddItem(string text)
			{
				this.Refresh();
				int count = shapes.Count;
				for (int index = 0; index < count; ++index)
				{
					DrawingObject pComboBoxEx = shapes.Item2(index)._obj;
					this.PrepareItem(pComboBoxEx);
					pComboBoxEx.ᜀ(text);
				}
				shapes.Select2(ShapeAction.Option7);
			}

			/// <summary>
			/// The item index is passed unchanged to every shape. The loop uses index1 so that the
			/// loop counter does not hide this parameter.
			/// </summary>
			public void AddItem(string text, int index)
			{
				this.Refresh();
				int count = shapes.Count;
				for (int index1 = 0; index1 < count; ++index1)
				{
					DrawingObject pComboBoxEx = shapes.Item2(index1)._obj;
					this.PrepareItem(pComboBoxEx);
					pComboBoxEx.ᜀ(text, index);
				}
				shapes.Select2(ShapeAction.Option7);
			}

			public void RemoveAllItems()
			{
				this.Refresh();
				int count = shapes.Count;
				for (int index = 0; index < count; ++index)
				{
					DrawingObject pComboBoxEx = shapes.Item2(index)._obj;
					this.PrepareItem(pComboBoxEx);
					pComboBoxEx.ᜇ();
				}
				shapes.Select2(ShapeAction.Option7);
			}

			/// <summary>
			/// The same start index and count are applied to each shape's list.
			/// </summary>
			public void RemoveItem(int index, int count)
			{
				this.Refresh();
				int count1 = shapes.Count;
				for (int index1 = 0; index1 < count1; ++index1)
				{
					DrawingObject pComboBoxEx = shapes.Item2(index1)._obj;
					this.PrepareItem(pComboBoxEx);
					pComboBoxEx.ᜀ(index, count);
				}
				shapes.Select2(ShapeAction.Option7);
			}

			/// <summary>
			/// pShapes is kept as the shared target for every property and method. skipRefresh is
			/// fixed for the life of this object.
			/// </summary>
			internal ControlFormatImpl(ISelectableShapeCollection pShapes, bool skipRefresh)
			{
				this.shapes = pShapes;
				this.skipRefresh = skipRefresh;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal DrawingContainer.ShapeImpl GetFirstShape()
			{
				return this.shapes.Item2(0);
			}

			/// <summary>
			/// The first shape's object fills in a worksheet, row and column through out
			/// parameters. When its method returns false, no cell exists and null is returned.
			/// </summary>
			internal SpreadsheetGear.IRange GetCellRange()
			{
				Worksheet2 pWorksheet;
				int row;
				int col;
				if (this.shapes.Item2(0)._obj.ᜀ(out pWorksheet, out row, out col))
				{
					return pWorksheet.Cells[row, col];
				}
				else
				{
					return null;
				}
			}

			/// <summary>
			/// Lets callers send their own notification flags, where the setters above always send
			/// Option7.
			/// </summary>
			internal void NotifyChange(ShapeAction flags)
			{
				this.shapes.Select2(flags);
			}

			internal void Refresh()
			{
				this.shapes.Reset();
			}

			private void PrepareItem(DrawingObject pImpl)
			{
				if (this.skipRefresh)
				{
					return;
				}
				pImpl.jsi();
			}
		}

		/// <summary>
		/// Holds two CellBounds values for the start and end of a shape. The twelve getters each
		/// read one component through CellBounds' own accessors.
		/// </summary>
		internal class AnchorPair
		{
			private CellBounds startAnchor;
			private CellBounds endAnchor;

			[System.Runtime.CompilerServices.SpecialName]
			internal int StartLeft()
			{
				return this.startAnchor.ᜇ();
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal int StartTop()
			{
				return this.startAnchor.ᜃ();
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal int StartRight()
			{
				return this.startAnchor.ᜅ();
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal int StartBottom()
			{
				return this.startAnchor.ᜂ();
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal int StartRow()
			{
				return this.startAnchor.ᜀ();
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal int StartColumn()
			{
				return this.startAnchor.ᜁ();
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal int EndLeft()
			{
				return this.endAnchor.ᜇ();
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal int EndTop()
			{
				return this.endAnchor.ᜃ();
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal int EndRight()
			{
				return this.endAnchor.ᜅ();
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal int EndBottom()
			{
				return this.endAnchor.ᜂ();
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal int EndRow()
			{
				return this.endAnchor.ᜀ();
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal int EndColumn()
			{
				return this.endAnchor.ᜁ();
			}

			/// <summary>
			/// Both fields are assigned from other, so this pair then holds what other holds.
			/// </summary>
			internal void CopyFrom(DrawingContainer.ShapeImpl.AnchorPair other)
			{
				this.startAnchor = other.startAnchor;
				this.endAnchor = other.endAnchor;
			}

			/// <summary>
			/// The pair read by value.ᜀ goes through the ᜀ/ᜁ setters, while LoadEndAnchor sends the
			/// ᜁ pair to ᜂ/ᜃ. intoEnd only picks which CellBounds receives the values.
			/// </summary>
			internal void LoadStartAnchor(IAnchorValue value, bool intoEnd)
			{
				double x;
				double y;
				value.ᜀ(out x, out y, true);
				if (intoEnd)
				{
					// The casts truncate toward zero, so 12.9 becomes 12 and -0.7 becomes 0.
					this.endAnchor.ᜀ((int)x);
					this.endAnchor.ᜁ((int)y);
					return;
				}
				this.startAnchor.ᜀ((int)x);
				this.startAnchor.ᜁ((int)y);
			}

			internal void LoadEndAnchor(IAnchorValue value, bool intoEnd)
			{
				double x;
				double y;
				value.ᜁ(out x, out y, true);
				if (intoEnd)
				{
					this.endAnchor.ᜂ((int)x);
					this.endAnchor.ᜃ((int)y);
					return;
				}
				this.startAnchor.ᜂ((int)x);
				this.startAnchor.ᜃ((int)y);
			}

			internal void InitStart(int first, int second, int third, int fourth)
			{
				this.startAnchor = new CellBounds(first, second, third, fourth);
			}

			internal void InitEnd(int first, int second, int third, int fourth)
			{
				this.endAnchor = new CellBounds(first, second, third, fourth);
			}
		}

		/// <summary>
		/// Presents a child list as a flat collection: groups are looked through, and only their
		/// leaves are counted and indexed.
		/// </summary>
		internal class GroupShapesImpl : SpreadsheetGear.Shapes.IGroupShapes
		{
			private readonly DrawingContainer.ShapeImpl.ChildShapeList collection;

			public int Count
			{
				get
				{
					// Each member runs the sheet's shape-access check before reading the list.
					this.EnsureValid();
					return this.collection.GetFlatCount();
				}
			}

			public SpreadsheetGear.Shapes.IShape this[int index]
			{
				get
				{
					this.EnsureValid();
					return this.collection.GetFlatShapeAt(index);
				}
			}

			public SpreadsheetGear.Shapes.IShape this[string index]
			{
				get
				{
					this.EnsureValid();
					// Names are searched depth first through nested groups, and only non-group
					// shapes are matched.
					return this.collection.FindDeepByName(index);
				}
			}

			internal GroupShapesImpl(DrawingContainer.ShapeImpl.ChildShapeList pChildren)
			{
				this.collection = pChildren;
			}

			internal void EnsureValid()
			{
				// Nothing is cleared. The call only reaches the worksheet's CheckShapeAccess
				// through ClearAll.
				this.collection.ClearAll();
			}
		}

		[System.Reflection.DefaultMember("Item")]
		internal class ChildShapeList
		{
			/// <summary>
			/// The number of direct entries. A group adds 1 here but adds its children's flat count
			/// to flatCount.
			/// </summary>
			private int count;
			/// <summary>
			/// The cursor index is -1 exactly when currentShape is null after MoveFirst or Unlink
			/// on an empty list.
			/// </summary>
			private int currentIndex;
			private DrawingContainer.ShapeImpl currentShape;
			private DrawingContainer.ShapeImpl firstShape;
			private int flatCount;
			/// <summary>
			/// Changed only through AdjustLeafCount, which pushes the same delta up the chain of
			/// parent lists.
			/// </summary>
			private int leafCount;
			private DrawingContainer.ShapeImpl lastShape;
			private DrawingContainer.ShapeImpl.ChildShapeList parentCollection;
			private Worksheet2 sheet;

			[System.Runtime.CompilerServices.SpecialName]
			internal int GetCount()
			{
				return this.count;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal int GetFlatCount()
			{
				return this.flatCount;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal int GetLeafCount()
			{
				return this.leafCount;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal DrawingContainer.ShapeImpl GetAt(int index)
			{
				// Checks the index against the direct count before the cursor moves, because
				// MoveToIndex assumes a valid position.
				if (index < 0 || index >= this.GetCount())
				{
					throw new IndexOutOfRangeException("Invalid shape index.");
				}
				this.MoveToIndex(index);
				return this.currentShape;
			}

			internal void CollectShapes(System.Collections.Generic.List<DrawingContainer.ShapeImpl> pList)
			{
				// Only direct entries are added, and groups are not expanded.
				for (DrawingContainer.ShapeImpl scan = this.firstShape; scan != null; scan = scan._next)
				{
					pList.Add(scan);
				}
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal DrawingContainer.ShapeImpl FindByName(string name)
			{
				// Uses the shared cursor, so after the search the cursor rests on the match or,
				// with no match, on the last shape.
				if (this.MoveFirst())
				{
					do
					{
						if (this.currentShape.ᜀ(name))
						{
							return this.currentShape;
						}
					} while (this.MoveNext());
				}
				return null;
			}

			/// <summary>
			/// The new list is stored through the ref parameter before any field is set, so the
			/// caller's variable points at it as soon as construction starts.
			/// </summary>
			internal ChildShapeList(Worksheet2 pWorksheet, DrawingContainer.ShapeImpl.ChildShapeList parentShapes, ref DrawingContainer.ShapeImpl.ChildShapeList pNewChildShapes)
			{
				pNewChildShapes = this;
				this.sheet = pWorksheet;
				this.parentCollection = parentShapes;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal Worksheet2 GetSheet()
			{
				return this.sheet;
			}

			internal void LoadNote(RecordWriter reader)
			{
				// The record is read as row, column, flags and object id, in that order.
				int row = reader.ᜠ();
				int col = reader.ᜠ();
				CommentText.NoteAlignment flags = (CommentText.NoteAlignment)reader.ᜠ();
				int id = reader.ᜠ();
				reader.textBuffer.ᜅ(0);
				string text = "";
				// The text is optional. When no bytes remain after the id, the note gets an empty
				// string.
				if (reader.Remaining() != 0)
				{
					int pStartChar = reader.ᜠ();
					int charCount = reader.ReadByte();
					reader.ᜀ(pStartChar, charCount, ref reader.textBuffer);
					text = reader.textBuffer.ToString();
				}
				DrawingContainer.ShapeImpl pShape = this.lastShape;
				// Searches backward from the tail for the most recent shape whose ObjID matches
				// and whose text is a CommentText. When no shape matches, the record changes
				// nothing.
				while (pShape != null && (pShape.ObjID != id || !((object)pShape._text is CommentText)))
				{
					pShape = pShape.Prev;
				}
				if (pShape != null)
				{
					CommentText pNote = (object)pShape._text as CommentText;
					// The position is checked with RangeUtil.ᜁ, and reader.ᣇ() is called when that
					// check fails.
					if (!RangeUtil.ᜁ(row, col) || pNote == null)
					{
						reader.ᣇ();
					}
					pNote.ᜀ(row, col, flags, text);
				}
			}

			/// <summary>
			/// Appending makes the new shape the cursor, so an IndexOf or GetAt call straight
			/// after it answers without walking the list.
			/// </summary>
			internal void AppendShape(DrawingContainer.ShapeImpl pShape)
			{
				if (this.firstShape != null)
				{
					this.lastShape._next = pShape;
					pShape._prev = this.lastShape;
					this.lastShape = pShape;
				}
				else
				{
					this.firstShape = this.lastShape = pShape;
				}
				// The cursor index is set from the old count before the increment, so for a list
				// that held 3 shapes the new shape is at index 3.
				this.currentIndex = this.count;
				this.currentShape = pShape;
				++this.count;
				// A plain shape adds 1 to the flat count, and a group adds its own flat count. The
				// delta also reaches every ancestor list.
				this.AdjustCount(pShape._childShapes == null ? 1 : pShape._childShapes.GetFlatCount());
			}

			internal void InsertShape(DrawingContainer.ShapeImpl pShape, int insertAt)
			{
				// Walks insertAt links from the head. When insertAt is 0 the shape goes first.
				// When insertAt is at or past the end, the walk reaches null and LinkBefore
				// appends, so in a 3-shape list insertAt 5 appends.
				DrawingContainer.ShapeImpl pShape1 = this.firstShape;
				for (; insertAt != 0 && pShape1 != null; --insertAt)
				{
					pShape1 = pShape1._next;
				}
				// count is raised before linking because LinkBefore sets the cursor to count - 1
				// on the tail.
				++this.count;
				this.AdjustCount(pShape._childShapes == null ? 1 : pShape._childShapes.GetFlatCount());
				this.LinkBefore(pShape, pShape1);
			}

			/// <summary>
			/// Moves the shape one place toward the tail. In A,B,C,D, moving B links it before D
			/// and gives A,C,B,D. A shape that is already last is left alone.
			/// </summary>
			internal void MoveToEnd(DrawingContainer.ShapeImpl pShape)
			{
				if (pShape._next == null)
				{
					return;
				}
				// _next._next is read before Unlink, which clears the shape's own links. When it
				// is null the shape is re-linked at the tail.
				DrawingContainer.ShapeImpl pShape1 = pShape._next._next;
				this.Unlink(pShape);
				this.LinkBefore(pShape, pShape1);
			}

			/// <summary>
			/// Unlinks the shape and re-links it at the tail, because LinkBefore with null appends.
			/// A shape that is already last returns at once.
			/// </summary>
			internal void MoveToStart(DrawingContainer.ShapeImpl pShape)
			{
				if (pShape._next == null)
				{
					return;
				}
				this.Unlink(pShape);
				this.LinkBefore(pShape, null);
			}

			internal void ClearAll()
			{
				this.GetSheet().CheckShapeAccess();
			}

			internal void CollectMatching(ShapeFilter check, DrawingContainer.ShapeImpl[] pArray, ref int idx)
			{
				// The caller must size pArray to hold every match. idx is advanced past each shape
				// written, so several lists can fill one array in turn.
				DrawingContainer.ShapeImpl pShape = this.firstShape;
				while (pShape != null)
				{
					if (check.ᜀ(pShape))
					{
						pArray[idx++] = pShape;
					}
					pShape = pShape._next;
				}
			}

			/// <summary>
			/// The cursor answers at once when it points at this shape. Otherwise the predecessors
			/// are counted, so for A,B,C, IndexOf(C) steps to B and then to A and returns 2.
			/// </summary>
			internal int IndexOf(DrawingContainer.ShapeImpl pShape)
			{
				if (object.ReferenceEquals(pShape, this.currentShape))
				{
					return this.currentIndex;
				}
				int count = 0;
				while ((pShape = pShape._prev) != null)
				{
					++count;
				}
				return count;
			}

			/// <summary>
			/// Moves the shape one place toward the head by re-linking it before its old
			/// predecessor. In A,B,C, moving C gives A,C,B.
			/// </summary>
			internal void MoveUp(DrawingContainer.ShapeImpl pShape)
			{
				if (pShape._prev == null)
				{
					return;
				}
				DrawingContainer.ShapeImpl pShape1 = pShape._prev;
				this.Unlink(pShape);
				this.LinkBefore(pShape, pShape1);
			}

			/// <summary>
			/// Moves the shape to the head by linking it before the current first shape. A shape
			/// that is already first is left alone.
			/// </summary>
			internal void MoveDown(DrawingContainer.ShapeImpl pShape)
			{
				if (pShape._prev == null)
				{
					return;
				}
				this.Unlink(pShape);
				this.LinkBefore(pShape, this.firstShape);
			}

			internal bool IsChildOf(DrawingContainer.ShapeImpl pShape)
			{
				// Compared by reference, so only a shape whose ParentShapes is this exact list
				// counts as a child.
				return object.ReferenceEquals(pShape.ParentShapes, this);
			}

			/// <summary>
			/// Builds a fresh list under pParentShapes and appends a copy of each shape in order,
			/// leaving out internal controls. The ref parameter already points at the new list
			/// before any copy is appended.
			/// </summary>
			internal DrawingContainer.ShapeImpl.ChildShapeList CloneInto(DrawingContainer.ShapeImpl.ShapeCollection context, DrawingContainer.ShapeImpl.ChildShapeList pParentShapes, DrawingContainer.ShapeImpl child, ref DrawingContainer.ShapeImpl.ChildShapeList pNewChildShapes)
			{
				new ChildShapeList(context.SheetContext(), pParentShapes, ref pNewChildShapes);
				for (DrawingContainer.ShapeImpl scan = firstShape; scan != null; scan = scan._next)
				{
					if (scan.IsInternalControl)
					{
						continue;
					}
					pNewChildShapes.AppendShape(scan.ᜀ(context.SheetContext(), context, child, false));
				}
				return pNewChildShapes;
			}

			internal void FindNotesInRange(int firstRow, int firstCol, int lastRow, int lastCol, ref System.Collections.Generic.List<DrawingContainer.ShapeImpl.ShapeMatch> pCommentShapes)
			{
				// i counts every entry, notes or not, so each match records its position in this
				// list.
				int i = 0;
				DrawingContainer.ShapeImpl pScanShape = this.firstShape;
				while (pScanShape != null)
				{
					CommentText pNote = pScanShape.Note;
					if (pNote != null)
					{
						int row = pNote.Row();
						int col = pNote.Column();
						// The range test is inclusive on all four edges.
						if (firstRow <= row && row <= lastRow && firstCol <= col && col <= lastCol)
						{
							// Each matching note shape is copied. The match keeps the original
							// shape, the copy and the original's index.
							DrawingContainer.ShapeImpl pSelectedShape = pScanShape.ᜀ(this.GetSheet(), null, null, false);
							CommentText pNoteSelected = pSelectedShape.Note;
							if (pCommentShapes == null)
							{
								// The result list is created only on the first match, so it stays
								// null when no note falls in range.
								pCommentShapes = new System.Collections.Generic.List<DrawingContainer.ShapeImpl.ShapeMatch>();
							}
							pCommentShapes.Add(new DrawingContainer.ShapeImpl.ShapeMatch(pScanShape, pSelectedShape, i));
						}
					}
					pScanShape = pScanShape._next;
					++i;
				}
			}

			/// <summary>
			/// Places copies of pFork in a grid. The outer loop steps leftAdjust by width up to
			/// dstLeftMax, and the inner loop steps topAdjust by height up to dstTopMax. Each
			/// copy's note is shifted by its distance from pNoteTarget's row and column.
			/// </summary>
			internal void FillGrid(DrawingContainer.ShapeImpl.ShapeCollection pContext, DrawingContainer.ShapeImpl pBranch, DrawingContainer.ShapeImpl pFork, CommentText pNoteTarget, int width, int height, int leftAdjust, int topAdjust, int dstLeftMin, int dstTopMin, int dstLeftMax, int dstTopMax)
			{
				int dstTop = topAdjust;
				DrawingContainer.ShapeImpl.ChildShapeList pChildShapes = pContext.GetChildList();
				while (leftAdjust <= dstLeftMax)
				{
					// dx is taken from the note's row. Each copy adds dx to its own note row.
					int dx = leftAdjust - pNoteTarget.Row();
					while (topAdjust <= dstTopMax)
					{
						DrawingContainer.ShapeImpl pNewShape = pFork.ᜀ(pContext.SheetContext(), pContext, pBranch, true);
						pNewShape.ᜅ(false);
						CommentText pNewNote = pNewShape.Note;
						pNewNote.Row(pNewNote.Row() + dx);
						int dy = topAdjust - pNoteTarget.Column();
						pNewNote.Column(pNewNote.Column() + dy);
						double dstLeftScreen;
						double dstTopScreen;
						double dstRightScreen;
						double dstBottomScreen;
						pNewShape.Worksheet.GetCommentBounds(pNewNote.Row(), pNewNote.Column(), out dstLeftScreen, out dstTopScreen, out dstRightScreen, out dstBottomScreen);
						// When the source shape has a client anchor, the last two bounds are
						// replaced by that anchor's Width() and Height() results before SetBounds
						// is called.
						if (pFork._clientAnchor != null)
						{
							dstRightScreen = pFork._clientAnchor.Width();
							dstBottomScreen = pFork._clientAnchor.Height();
						}
						pNewShape._clientAnchor.SetBounds(dstLeftScreen, dstTopScreen, dstRightScreen, dstBottomScreen);
						// The copy is appended to the context's child list and not to this list.
						pChildShapes.AppendShape(pNewShape);
						pNewShape.Select2(ShapeAction.Option3);
						topAdjust += height;
					}
					leftAdjust += width;
					// The inner loop's start value is put back for each new outer step, so every
					// row of the grid starts from the same column.
					topAdjust = dstTop;
				}
			}

			/// <summary>
			/// For each note inside the inclusive source rectangle, FillGrid is called with the
			/// rectangle's size as the step. For example, source rows 2 to 3 in column 5 with a
			/// note at row 3, leftAdjust 10, topAdjust 20, dstFirstRow 13 and dstFirstCol 20 give
			/// step 2 and start row 11, so copies are placed at rows 11 and 13 in column 20.
			/// </summary>
			internal void FillGridAll(DrawingContainer.ShapeImpl.ShapeCollection pContext, DrawingContainer.ShapeImpl pBranch, int firstRow, int firstCol, int lastRow, int lastCol, int leftAdjust, int topAdjust, int dstFirstRow, int dstFirstCol, bool transposeNote)
			{
				DrawingContainer.ShapeImpl pForkNote = this.firstShape;
				while (pForkNote != null)
				{
					CommentText pNote = pForkNote.Note;
					if (pNote != null)
					{
						int row = pNote.Row();
						int col = pNote.Column();
						if (firstRow <= row && row <= lastRow && firstCol <= col && col <= lastCol)
						{
							if (!transposeNote)
							{
								this.FillGrid(pContext, pBranch, pForkNote, pNote, lastRow - firstRow + 1, lastCol - firstCol + 1, leftAdjust + row - firstRow, topAdjust + col - firstCol, leftAdjust, topAdjust, dstFirstRow, dstFirstCol);
							}
							else
							{
								this.FillGrid(pContext, pBranch, pForkNote, pNote, lastCol - firstCol + 1, lastRow - firstRow + 1, leftAdjust + col - firstCol, topAdjust + row - firstRow, leftAdjust, topAdjust, dstFirstRow, dstFirstCol);
							}
						}
					}
					pForkNote = pForkNote._next;
				}
			}

			internal void DisposeAll()
			{
				DrawingContainer.ShapeImpl pShape = this.firstShape;
				while (pShape != null)
				{
					// _next is saved before ᜏ() runs, so the walk does not depend on the shape's
					// links after the call.
					DrawingContainer.ShapeImpl temp_0 = pShape._next;
					pShape.ᜏ();
					pShape = temp_0;
				}
			}

			/// <summary>
			/// Asks each direct entry to search itself and returns the first non-null result in
			/// list order, or null when none is found.
			/// </summary>
			internal DrawingContainer.ShapeImpl FindByLeafId(int id)
			{
				DrawingContainer.ShapeImpl pSearchResults;
				for (DrawingContainer.ShapeImpl scan = this.firstShape; scan != null; scan = scan._next)
				{
					pSearchResults = scan.ᜃ(id);
					if (pSearchResults != null)
					{
						return pSearchResults;
					}
				}
				return null;
			}

			internal DrawingContainer.ShapeImpl FindByFlatIndex(int objID)
			{
				DrawingContainer.ShapeImpl shape;
				for (DrawingContainer.ShapeImpl scan = this.firstShape; scan != null; scan = scan._next)
				{
					shape = scan.ᜄ(objID);
					if (shape != null)
					{
						return shape;
					}
				}
				return null;
			}

			internal void VisitAll(BondFunctions.NodeVisitor pSB)
			{
				for (DrawingContainer.ShapeImpl scan = this.firstShape; scan != null; scan = scan._next)
				{
					scan.ᜀ(pSB);
				}
			}

			internal void ForEachShape(System.Action<DrawingContainer.ShapeImpl> action)
			{
				for (DrawingContainer.ShapeImpl scan = this.firstShape; scan != null; scan = scan._next)
				{
					scan.ᜀ(action);
				}
			}

			internal SpreadsheetGear.IComment FindComment(int row, int col)
			{
				for (DrawingContainer.ShapeImpl scan = this.firstShape; scan != null; scan = scan._next)
				{
					SpreadsheetGear.IComment pComment = scan.ᜀ(row, col);
					if (pComment != null)
					{
						return pComment;
					}
				}
				return null;
			}

			internal bool HasShapeInRange(int row, int col, int colCount, int rowCount)
			{
				for (DrawingContainer.ShapeImpl scan = this.firstShape; scan != null; scan = scan._next)
				{
					if (scan.ᜀ(row, col, colCount, rowCount))
					{
						return true;
					}
				}
				return false;
			}

			internal void DeleteInRange(int row, int col, int colCount, int rowCount)
			{
				// As in DisposeAll, the next link is saved before each shape handles the range.
				DrawingContainer.ShapeImpl pShape = this.firstShape;
				while (pShape != null)
				{
					DrawingContainer.ShapeImpl temp_0 = pShape._next;
					pShape.ᜁ(row, col, colCount, rowCount);
					pShape = temp_0;
				}
			}

			internal void ApplyInRange(int row, int col, int colCount, int rowCount, bool insert)
			{
				for (DrawingContainer.ShapeImpl pShape = this.firstShape; pShape != null; pShape = pShape._next)
				{
					pShape.ᜀ(row, col, colCount, rowCount, insert);
				}
			}

			/// <summary>
			/// The two flags are passed by reference to every shape in turn, so any shape can set
			/// them for the caller.
			/// </summary>
			internal void DetectSizeChanges(int row, int col, int colCount, int rowCount, ref bool hasColWidths, ref bool hasRowHeights)
			{
				for (DrawingContainer.ShapeImpl scan = this.firstShape; scan != null; scan = scan._next)
				{
					scan.ᜀ(row, col, colCount, rowCount, ref hasColWidths, ref hasRowHeights);
				}
			}

			internal void ApplyStyles(ref Range2 sharedValue, ref System.Collections.Generic.Dictionary<Cell, CommentText> rangeReplaceDic, bool addShapesToCalcIDDic)
			{
				for (DrawingContainer.ShapeImpl scan = this.firstShape; scan != null; scan = scan._next)
				{
					scan.ᜀ(ref sharedValue, ref rangeReplaceDic, addShapesToCalcIDDic);
				}
			}

			internal void SetRange(IShapeLayouter pWriter, TextMetrics pKeyDict, bool bInUITransaction, ref Range2 cFormulaInfo, ref Range2 cCalcWasInterrupted)
			{
				for (DrawingContainer.ShapeImpl pShape = this.firstShape; pShape != null; pShape = pShape._next)
				{
					pShape.ᜀ(pWriter, pKeyDict, bInUITransaction, ref cFormulaInfo, ref cCalcWasInterrupted);
				}
			}

			internal void LayoutChildren(IShapeLayouter pWriter, TextMetrics pKeyDict, ref CellBounds OffsetSheet)
			{
				for (DrawingContainer.ShapeImpl scan = this.firstShape; scan != null; scan = scan._next)
				{
					scan.LayoutChildren(pWriter, pKeyDict, ref OffsetSheet);
				}
			}

			internal void WriteClientAnchor(ref Range2 scanAttribs)
			{
				for (DrawingContainer.ShapeImpl scan = this.firstShape; scan != null; scan = scan._next)
				{
					scan.WriteClientAnchor(ref scanAttribs);
				}
			}

			internal void ExpandNoteBounds(ref int minRow, ref int minCol, ref int maxRow, ref int maxCol)
			{
				for (DrawingContainer.ShapeImpl scan = this.firstShape; scan != null; scan = scan._next)
				{
					scan.ExpandNoteBounds(ref minRow, ref minCol, ref maxRow, ref maxCol);
				}
			}

			/// <summary>
			/// Stops at the first shape whose isf() is true. An empty list gives false.
			/// </summary>
			internal bool AnyFlagged()
			{
				for (DrawingContainer.ShapeImpl scan = this.firstShape; scan != null; scan = scan._next)
				{
					if (scan.isf())
					{
						return true;
					}
				}
				return false;
			}

			internal void UpdateFlags(int firstRow, int firstCol, int lastRow, int lastCol, bool cut, bool hasTargetRange, bool isMove)
			{
				for (DrawingContainer.ShapeImpl scan = this.firstShape; scan != null; scan = scan._next)
				{
					scan.ᜀ(firstRow, firstCol, lastRow, lastCol, cut, hasTargetRange, isMove);
				}
			}

			internal DrawingContainer.ShapeImpl GetFlatShapeAt(int index)
			{
				// The range check comes first and is what lets the loop below run without a null
				// test. flatCount is the sum of the entries' contributions, so the index always
				// lands within the list.
				if (index < 0 || index >= this.flatCount)
				{
					throw new System.ArgumentOutOfRangeException("Invalid group shape index.");
				}
				DrawingContainer.ShapeImpl pScanShape = this.firstShape;
				while (true)
				{
					// A plain shape takes up one flat slot and a group takes up its flatCount
					// slots. With entries A, G (flat 3) and B, index 4 skips A (3 left), skips G
					// (0 left) and returns B, while index 2 goes into G at flat index 1.
					if (pScanShape._childShapes == null)
					{
						if (index == 0)
						{
							return pScanShape;
						}
						--index;
					}
					else
					{
						if (index < pScanShape._childShapes.flatCount)
						{
							return pScanShape._childShapes.GetFlatShapeAt(index);
						}
						index -= pScanShape._childShapes.flatCount;
					}
					pScanShape = pScanShape._next;
				}
			}

			internal DrawingContainer.ShapeImpl FindDeepByName(string name)
			{
				DrawingContainer.ShapeImpl shape;
				for (DrawingContainer.ShapeImpl scan = this.firstShape; scan != null; scan = scan._next)
				{
					// Groups are descended into, but a group's own name is never compared.
					if (scan._childShapes == null)
					{
						if (scan.ᜀ(name))
						{
							return scan;
						}
						continue;
					}
					shape = scan._childShapes.FindDeepByName(name);
					if (shape != null)
					{
						return shape;
					}
				}
				return null;
			}

			private bool MoveFirst()
			{
				// On an empty list the cursor is set to -1 and null, which later MoveNext calls
				// rely on to stop.
				if (this.GetCount() != 0)
				{
					this.currentShape = this.firstShape;
					this.currentIndex = 0;
					return true;
				}
				else
				{
					this.currentShape = null;
					this.currentIndex = -1;
					return false;
				}
			}

			/// <summary>
			/// Adds the delta here and then in each ancestor, so appending a group with 3 leaves
			/// into a nested list raises flatCount by 3 at every level up to the root.
			/// </summary>
			internal void AdjustCount(int value)
			{
				this.flatCount += value;
				if (this.parentCollection != null)
				{
					this.parentCollection.AdjustCount(value);
				}
			}

			internal void AdjustLeafCount(int value)
			{
				this.leafCount += value;
				if (this.parentCollection != null)
				{
					this.parentCollection.AdjustLeafCount(value);
				}
			}

			private bool MoveNext()
			{
				// The bound comes from count, so the walk stops on the last entry without reading
				// past it.
				if (this.currentIndex + 1 < this.GetCount())
				{
					++this.currentIndex;
					this.currentShape = this.currentShape._next;
					return true;
				}
				return false;
			}

			/// <summary>
			/// Moves the cursor from its present position rather than from the head, so walks in
			/// order cost one step each. Jumps to the first or last index go straight to the stored
			/// end. The position must be in range and the cursor must be valid, which GetAt
			/// checks first.
			/// </summary>
			private DrawingContainer.ShapeImpl MoveToIndex(int position)
			{
				if (position > this.currentIndex)
				{
					// A jump to the last index takes lastShape directly. With 5 shapes and the
					// cursor at 1, position 4 costs no steps instead of 3.
					if (position + 1 != this.GetCount())
					{
						do
						{
							this.currentShape = this.currentShape._next;
						}
						while (++this.currentIndex != position);
					}
					else
					{
						this.currentIndex = position;
						this.currentShape = this.lastShape;
					}
				}
				else if (position < this.currentIndex)
				{
					// A jump to index 0 takes firstShape directly instead of walking back.
					if (position != 0)
					{
						do
						{
							this.currentShape = this.currentShape._prev;
						}
						while (--this.currentIndex != position);
					}
					else
					{
						this.currentIndex = 0;
						this.currentShape = this.firstShape;
					}
				}
				return this.currentShape;
			}

			internal void RemoveShape(DrawingContainer.ShapeImpl pShape)
			{
				// This must stay the reverse of AppendShape and InsertShape: one direct entry is
				// removed, and the same flat contribution is taken off here and in every ancestor.
				this.Unlink(pShape);
				--this.count;
				this.AdjustCount(pShape._childShapes == null ? -1 : -pShape._childShapes.GetFlatCount());
			}

			internal void Unlink(DrawingContainer.ShapeImpl pShape)
			{
				// Head and tail are handled apart from the middle, because at either end the
				// neighbor link is null and the list's own end field must change.
				if (object.ReferenceEquals(this.firstShape, pShape))
				{
					this.firstShape = pShape._next;
				}
				else
				{
					pShape._prev._next = pShape._next;
				}
				if (object.ReferenceEquals(this.lastShape, pShape))
				{
					this.lastShape = pShape._prev;
				}
				else
				{
					pShape._next._prev = pShape._prev;
				}
				DrawingContainer.ShapeImpl temp_0 = pShape;
				DrawingContainer.ShapeImpl temp_1 = pShape;
				DrawingContainer.ShapeImpl temp_2 = null;
				// The removed shape's links are cleared so that it holds no references into this
				// list.
				temp_1._next = null;
				temp_0._prev = temp_2;
				// The cursor goes back to the head, or to -1 on an empty list, because its old
				// index may now point at the wrong entry.
				this.currentIndex = 0;
				if ((this.currentShape = this.firstShape) == null)
				{
					this.currentIndex = -1;
				}
			}

			internal void LinkBefore(DrawingContainer.ShapeImpl pShape, DrawingContainer.ShapeImpl pInsertBefore)
			{
				// A null target appends at the tail and also sets the head when the list was
				// empty.
				if (pInsertBefore == null)
				{
					pShape._prev = this.lastShape;
					if (this.lastShape != null)
					{
						this.lastShape._next = pShape;
					}
					this.lastShape = pShape;
					if (this.firstShape == null)
					{
						this.firstShape = pShape;
					}
				}
				else
				{
					// Splices the shape in before the target. When the target was first, the shape
					// becomes the new head.
					pShape._prev = pInsertBefore._prev;
					pShape._next = pInsertBefore;
					pInsertBefore._prev = pShape;
					if (pShape._prev != null)
					{
						pShape._prev._next = pShape;
					}
					else
					{
						this.firstShape = pShape;
					}
				}
				// The cursor is always left on the tail at count - 1, so count must already be
				// correct here. InsertShape raises it before the call, and the reorder methods
				// leave it unchanged.
				this.currentIndex = this.count - 1;
				this.currentShape = this.lastShape;
			}
		}

		internal partial class PictureFormatImpl : SpreadsheetGear.Shapes.IPictureFormat
		{
			/// <summary>
			/// The shape these picture settings belong to, fixed when the object is built.
			/// </summary>
			private DrawingContainer.ShapeImpl shape;

			internal PictureFormatImpl(DrawingContainer.ShapeImpl pShape)
			{
				this.shape = pShape;
			}
		}
	}
}
