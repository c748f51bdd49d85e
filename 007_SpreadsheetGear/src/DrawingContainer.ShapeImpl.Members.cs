using System;
using System.Collections.Generic;
using SpreadsheetGear.Shapes;

/// <summary>
/// The shape's state and its IShape members: the part of the shape that only the other copy of
/// the drawing layer held, brought in under the names this copy's callers use.
/// </summary>
partial class DrawingContainer : IScopeApplier
{
	internal partial class ShapeImpl : SpreadsheetGear.Shapes.IShape, ISelectableShapeCollection, IShapeCollection, IScopeApplier, ITextBody.IShapeHost, IShapeSet
	{
		private DrawingContainer.ShapeImpl _next;
		private DrawingContainer.ShapeImpl _prev;
		private AxisSettings _chart;
		private DrawingContainer.ShapeImpl.ChildShapeList _childShapes;
		private DrawingContainer.ShapeImpl.ClientAnchor _clientAnchor;
		private DrawingContainer.ShapeImpl.AnchorPair _groupAnchor;
		private BiffRecords.BlockRecord _clientData;
		private DrawingContainer.ShapeFlags _flags;
		private int _id;
		private DrawingObject _obj;
		private GradientStopHelpers.Item _properties;
		private ITextBody _text;
		private DrawingContainer.ShapeKind _type;
		private bool _unsupported;
		private ShapeStyle _style;
		private int _shapeID;
		private Worksheet2 _worksheet;
		private DrawingContainer.ShapeImpl _parentGroup;
		private DrawingContainer.ShapeImpl.ShapeCollection _shapes;
		private DrawingContainer.ShapeImpl.PictureFormatImpl _pictureFormatImpl;
		private DrawingContainer.ShapeImpl.ChangeKind _poppedUp;

		/// <summary>
		/// Every new shape adds one to its collection's count; Delete takes it off again.
		/// </summary>
		internal ShapeImpl(Worksheet2 ws, DrawingContainer.ShapeImpl.ShapeCollection s, DrawingContainer.ShapeImpl group)
		{
			this._worksheet = ws;
			this._shapes = s;
			this._parentGroup = group;
			this._properties = new GradientStopHelpers.Item(this);
			if (s != null)
			{
				s.AdjustNesting(1);
			}
		}

		EvaluationContext IShapeCollection.GetOwner()
		{
			return this.Workbook;
		}

		/// <summary>
		/// A single shape is a collection of one: any index gives its own property table.
		/// </summary>
		GradientStopHelpers.Item IShapeCollection.Item(int index)
		{
			return this._properties;
		}

		DrawingContainer.ShapeImpl ISelectableShapeCollection.Item2(int index)
		{
			return this;
		}

		ITextBody IShapeSet.GetShapeEntry(int index)
		{
			return this.GetOrCreateText();
		}

		void IShapeSet.SetShapeLayer(DrawingContainer.ShapeAction layer)
		{
			this.Select2(layer);
		}

		public int Count
		{
			get { return 1; }
		}

		internal GradientStopHelpers.Item Properties
		{
			get { return this._properties; }
		}

		public ShapeStyle Style
		{
			get { return this._style; }
		}

		public EvaluationContext Workbook
		{
			get { return this._worksheet.Context; }
		}

		public Worksheet2 Worksheet
		{
			get { return this._worksheet; }
		}

		/// <summary>
		/// Every public accessor calls this first so the worksheet can check shape access.
		/// </summary>
		public void Reset()
		{
			this.Worksheet.CheckShapeAccess();
		}

		/// <summary>
		/// Tells the worksheet which part of the shape changed, so the views redraw that layer.
		/// </summary>
		public void Select2(DrawingContainer.ShapeAction layer)
		{
			this.Worksheet.OnShapeChanged(this, layer);
		}

		bool ITextBody.IShapeHost.IsTextLocked
		{
			get { return false; }
		}

		bool ITextBody.IShapeHost.CanEditText(bool editing)
		{
			return false;
		}

		/// <summary>
		/// Comments take the comment font, buttons the shape font and other form controls the
		/// control font.
		/// </summary>
		FontSpec ITextBody.IShapeHost.GetDefaultFormat(bool forEditing)
		{
			EvaluationContext workbook = this.Workbook;
			switch (this.Type)
			{
			case SpreadsheetGear.Shapes.ShapeType.Comment:
				return workbook.GetCommentTextFormat();
			case SpreadsheetGear.Shapes.ShapeType.FormControl:
				if (this.Obj.ObjectType() == DrawingObject.ObjType.Button)
				{
					return workbook.GetShapeTextFormat();
				}
				return workbook.GetControlTextFormat();
			default:
				return workbook.GetShapeTextFormat();
			}
		}

		string ITextBody.IShapeHost.GetLinkedText()
		{
			return null;
		}

		void ITextBody.IShapeHost.GetAutoSize(out double size, out bool autoSize, out bool wrap)
		{
			size = 0;
			autoSize = false;
			wrap = true;
		}

		void ITextBody.IShapeHost.SetAutoSize(double size, bool autoSize)
		{
		}

		void ITextBody.IShapeHost.OnTextChanged(FontSpec format)
		{
		}

		public override string ToString()
		{
			return this.Name;
		}

		public SpreadsheetGear.Shapes.AutoShapeType AutoShapeType
		{
			// A shape with no primitive type reports NotPrimitive, or Mixed when it is a group.
			get
			{
				if (this._type == DrawingContainer.ShapeKind.None)
				{
					return this._childShapes == null ? SpreadsheetGear.Shapes.AutoShapeType.NotPrimitive : SpreadsheetGear.Shapes.AutoShapeType.Mixed;
				}
				return DrawingContainer.GetAutoShapeType(this._type);
			}
			set
			{
				this.Reset();
				this._type = DrawingContainer.FindId(value);
				this.Select2(DrawingContainer.ShapeAction.Value2);
			}
		}

		public SpreadsheetGear.IRange BottomRightCell
		{
			get
			{
				this.Reset();
				DrawingContainer.ShapeImpl.ClientAnchor anchor = this.GetClientAnchor();
				return this.Worksheet.Cells[anchor.ToRow(), anchor.ToColumn()];
			}
		}

		public SpreadsheetGear.Charts.IChart Chart
		{
			get { return this._chart; }
		}

		public bool HasChart
		{
			get { return this._chart != null; }
		}

		internal SpreadsheetGear.IComment Comment
		{
			get
			{
				this.Reset();
				return this._text == null ? null : this._text.GetComment();
			}
		}

		internal CommentText Note
		{
			get
			{
				this.Reset();
				return this._text == null ? null : this._text.GetComment();
			}
		}

		internal bool IsComment
		{
			get { return this.Note != null; }
		}

		internal bool HasText
		{
			get { return this._text != null; }
		}

		/// <summary>
		/// Null unless the drawing object carries control records.
		/// </summary>
		public SpreadsheetGear.Shapes.IControlFormat ControlFormat
		{
			get
			{
				this.Reset();
				return this._obj != null && this._obj.IsSupportedControl() ? new DrawingContainer.ShapeImpl.ControlFormatImpl(this, false) : null;
			}
		}

		internal SpreadsheetGear.Shapes.IControlFormat InternalControlFormat
		{
			get
			{
				this.Reset();
				return this._obj != null && this._obj.IsSupportedControl() ? new DrawingContainer.ShapeImpl.ControlFormatImpl(this, true) : null;
			}
		}

		bool ISelectableShapeCollection.ᠱ()
		{
			return this.IsInternalControl;
		}

		public bool IsInternalControl
		{
			get
			{
				this.Reset();
				return this._obj != null && this._obj.IsInternal();
			}
		}

		public SpreadsheetGear.Shapes.IFillFormat Fill
		{
			get
			{
				this.Reset();
				return new FillFormat(this, false);
			}
		}

		public SpreadsheetGear.Shapes.ILineFormat Line
		{
			get { return new ShapeLineFormat(this); }
		}

		/// <summary>
		/// Only the listed form controls map; None and any other value throw.
		/// </summary>
		internal static DrawingObject.ObjType GetObjType(SpreadsheetGear.Shapes.FormControlType type)
		{
			switch (type)
			{
			case SpreadsheetGear.Shapes.FormControlType.ButtonControl:
				return DrawingObject.ObjType.Button;
			case SpreadsheetGear.Shapes.FormControlType.CheckBox:
				return DrawingObject.ObjType.CheckBox;
			case SpreadsheetGear.Shapes.FormControlType.DropDown:
				return DrawingObject.ObjType.ComboBox;
			case SpreadsheetGear.Shapes.FormControlType.EditBox:
				return DrawingObject.ObjType.EditBox;
			case SpreadsheetGear.Shapes.FormControlType.GroupBox:
				return DrawingObject.ObjType.GroupBox;
			case SpreadsheetGear.Shapes.FormControlType.Label:
				return DrawingObject.ObjType.Label;
			case SpreadsheetGear.Shapes.FormControlType.ListBox:
				return DrawingObject.ObjType.ListBox;
			case SpreadsheetGear.Shapes.FormControlType.OptionButton:
				return DrawingObject.ObjType.OptionButton;
			case SpreadsheetGear.Shapes.FormControlType.ScrollBar:
				return DrawingObject.ObjType.ScrollBar;
			case SpreadsheetGear.Shapes.FormControlType.Spinner:
				return DrawingObject.ObjType.Spinner;
			default:
				throw new ArgumentOutOfRangeException("Invalid FormControlType.");
			}
		}

		public SpreadsheetGear.Shapes.FormControlType FormControlType
		{
			get
			{
				this.Reset();
				if (this._obj != null)
				{
					switch (this._obj.ObjectType())
					{
					case DrawingObject.ObjType.Button:
						return SpreadsheetGear.Shapes.FormControlType.ButtonControl;
					case DrawingObject.ObjType.CheckBox:
						return SpreadsheetGear.Shapes.FormControlType.CheckBox;
					case DrawingObject.ObjType.ComboBox:
						return SpreadsheetGear.Shapes.FormControlType.DropDown;
					case DrawingObject.ObjType.EditBox:
						return SpreadsheetGear.Shapes.FormControlType.EditBox;
					case DrawingObject.ObjType.GroupBox:
						return SpreadsheetGear.Shapes.FormControlType.GroupBox;
					case DrawingObject.ObjType.Label:
						return SpreadsheetGear.Shapes.FormControlType.Label;
					case DrawingObject.ObjType.ListBox:
						return SpreadsheetGear.Shapes.FormControlType.ListBox;
					case DrawingObject.ObjType.OptionButton:
						return SpreadsheetGear.Shapes.FormControlType.OptionButton;
					case DrawingObject.ObjType.ScrollBar:
						return SpreadsheetGear.Shapes.FormControlType.ScrollBar;
					case DrawingObject.ObjType.Spinner:
						return SpreadsheetGear.Shapes.FormControlType.Spinner;
					}
				}
				return SpreadsheetGear.Shapes.FormControlType.None;
			}
		}

		public SpreadsheetGear.Shapes.IGroupShapes GroupItems
		{
			get
			{
				this.Reset();
				return this._childShapes == null ? null : new DrawingContainer.ShapeImpl.GroupShapesImpl(this._childShapes);
			}
		}

		/// <summary>
		/// A group child takes its share of the parent's group-anchor space, scaled to the parent's
		/// size in points: a child 200 units wide in an 800-unit group inside a 120-point parent is
		/// 30 points wide.
		/// </summary>
		public double Height
		{
			get
			{
				this.Reset();
				if (this._clientAnchor != null)
				{
					return this._clientAnchor.Height();
				}
				return (double)this._groupAnchor.StartTop() / (double)this._parentGroup._groupAnchor.EndTop() * this._parentGroup.Height;
			}
			set
			{
				this.Reset();
				if (this._clientAnchor != null)
				{
					// The width is scaled from the old height, so this must come before the new
					// height is stored.
					if (this.LockAspectRatio)
					{
						this._clientAnchor.Width(this._clientAnchor.Width() * (value / this._clientAnchor.Height()));
					}
					this._clientAnchor.Height(value);
					this.Select2(DrawingContainer.ShapeAction.Value0);
				}
			}
		}

		public double Width
		{
			get
			{
				this.Reset();
				if (this._clientAnchor != null)
				{
					return this._clientAnchor.Width();
				}
				return (double)this._groupAnchor.StartBottom() / (double)this._parentGroup._groupAnchor.EndBottom() * this._parentGroup.Width;
			}
			set
			{
				this.Reset();
				if (this._clientAnchor != null)
				{
					if (this.LockAspectRatio)
					{
						this._clientAnchor.Height(this._clientAnchor.Height() * (value / this._clientAnchor.Width()));
					}
					this._clientAnchor.Width(value);
					this.Select2(DrawingContainer.ShapeAction.Value0);
				}
			}
		}

		public double Left
		{
			get
			{
				this.Reset();
				if (this._clientAnchor != null)
				{
					return this._clientAnchor.Left();
				}
				DrawingContainer.ShapeImpl.AnchorPair parentAnchor = this._parentGroup._groupAnchor;
				return this._parentGroup.Left + (double)(this._groupAnchor.StartRow() - parentAnchor.EndRow()) / (double)parentAnchor.EndBottom() * this._parentGroup.Width;
			}
			set
			{
				this.Reset();
				// Only client-anchored shapes move; group children ignore the value.
				if (this._clientAnchor != null)
				{
					this._clientAnchor.Left(value);
					this.Select2(DrawingContainer.ShapeAction.Value0);
				}
			}
		}

		public double Top
		{
			get
			{
				this.Reset();
				if (this._clientAnchor != null)
				{
					return this._clientAnchor.Top();
				}
				DrawingContainer.ShapeImpl.AnchorPair parentAnchor = this._parentGroup._groupAnchor;
				return this._parentGroup.Top + (double)(this._groupAnchor.StartColumn() - parentAnchor.EndColumn()) / (double)parentAnchor.EndTop() * this._parentGroup.Height;
			}
			set
			{
				this.Reset();
				if (this._clientAnchor != null)
				{
					this._clientAnchor.Top(value);
					this.Select2(DrawingContainer.ShapeAction.Value0);
				}
			}
		}

		public bool HorizontalFlip
		{
			get { return (this._flags & DrawingContainer.ShapeFlags.FlipHorizontal) != 0; }
			set
			{
				this.Reset();
				if (value)
				{
					this._flags |= DrawingContainer.ShapeFlags.FlipHorizontal;
				}
				else
				{
					this._flags &= ~DrawingContainer.ShapeFlags.FlipHorizontal;
				}
				this.Select2(DrawingContainer.ShapeAction.Value2);
			}
		}

		public bool VerticalFlip
		{
			get { return (this._flags & DrawingContainer.ShapeFlags.FlipVertical) != 0; }
			set
			{
				this.Reset();
				if (value)
				{
					this._flags |= DrawingContainer.ShapeFlags.FlipVertical;
				}
				else
				{
					this._flags &= ~DrawingContainer.ShapeFlags.FlipVertical;
				}
				this.Select2(DrawingContainer.ShapeAction.Value2);
			}
		}

		int SpreadsheetGear.Shapes.IShape.ID
		{
			get { return this._shapeID; }
		}

		internal int MsoID
		{
			get { return this._id; }
		}

		/// <summary>
		/// Pictures keep their aspect ratio unless told otherwise; other shapes do not.
		/// </summary>
		public bool LockAspectRatio
		{
			get
			{
				this.Reset();
				uint defaultValue = this.Type == SpreadsheetGear.Shapes.ShapeType.Picture ? 8388736u : 0u;
				return this._properties.GetBit(GradientStopHelpers.PropertyId.ProtectionBooleans, 128u, defaultValue);
			}
			set
			{
				this.Reset();
				this._properties.SetBit(GradientStopHelpers.PropertyId.ProtectionBooleans, 128u, value);
				this.Select2(DrawingContainer.ShapeAction.Value4);
			}
		}

		/// <summary>
		/// Internal controls refuse both accessors; shapes without an object read false and ignore
		/// the setter.
		/// </summary>
		public bool Locked
		{
			get
			{
				this.Reset();
				if (this._obj != null)
				{
					this._obj.ThrowIfInternal();
					return this._obj.IsLocked();
				}
				return false;
			}
			set
			{
				this.Reset();
				if (this._obj != null)
				{
					this._obj.ThrowIfInternal();
					if (this._obj.IsLocked() != value)
					{
						this._obj.IsLocked(value);
						this.Select2(DrawingContainer.ShapeAction.Value4);
					}
				}
			}
		}

		/// <summary>
		/// With no stored name, the name is built from the kind of shape and its object id, split
		/// into words where a capital follows a small letter: "RoundedRectangle" with id 3 reads
		/// "Rounded Rectangle 3", flowcharts read "Flowchart: Process 4".
		/// </summary>
		public string Name
		{
			get
			{
				this.Reset();
				string result = null;
				GradientStopHelpers property = this._properties.Find(GradientStopHelpers.PropertyId.ShapeName);
				if (property != null)
				{
					result = property.GetString();
				}
				if (result == null || result.Length == 0)
				{
					string separator = " ";
					string baseName;
					if (this._obj != null && DrawingContainer.ToShapeType(this._obj.ObjectType()) != SpreadsheetGear.Shapes.ShapeType.AutoShape)
					{
						baseName = this._obj.DisplayName();
					}
					else if (this._type == DrawingContainer.ShapeKind.None)
					{
						baseName = this._childShapes != null ? "Group" : "Freeform";
					}
					else
					{
						baseName = DrawingContainer.GetDefaultName(this._type, ref separator);
					}
					int objectId = this.ObjID;
					System.Text.StringBuilder text = new System.Text.StringBuilder();
					for (int i = 0; i < baseName.Length; i++)
					{
						char ch = baseName[i];
						if (i != 0 && char.IsUpper(ch) && char.IsLower(text[text.Length - 1]))
						{
							text.Append(separator);
							separator = " ";
						}
						text.Append(ch);
					}
					text.Append(' ');
					// Without a positive object id, the low 10 bits of the shape id are used.
					text.Append(objectId > 0 ? objectId : this._id & 0x03ff);
					result = text.ToString();
				}
				return result;
			}
			set
			{
				this.Reset();
				this._properties.SetString(GradientStopHelpers.PropertyId.ShapeName, value == null ? "" : value);
				this.Select2(DrawingContainer.ShapeAction.Value8);
			}
		}

		public SpreadsheetGear.Shapes.IShape ParentGroup
		{
			get { return this._parentGroup; }
		}

		public SpreadsheetGear.Shapes.IPictureFormat PictureFormat
		{
			get
			{
				if (this._pictureFormatImpl == null)
				{
					this._pictureFormatImpl = new DrawingContainer.ShapeImpl.PictureFormatImpl(this);
				}
				return this._pictureFormatImpl;
			}
		}

		internal DrawingObject Obj
		{
			get { return this._obj; }
		}

		public SpreadsheetGear.Shapes.Placement Placement
		{
			get
			{
				this.Reset();
				if (this._clientAnchor == null)
				{
					return SpreadsheetGear.Shapes.Placement.FreeFloating;
				}
				return this._clientAnchor.Placement();
			}
			set
			{
				this.Reset();
				if (this._clientAnchor != null)
				{
					this._clientAnchor.Placement(value);
					this.Select2(DrawingContainer.ShapeAction.Value0);
				}
			}
		}

		/// <summary>
		/// Bit 16 of the object options (the one DrawingObject reads through IsHidden) is the
		/// object's print flag.
		/// </summary>
		public bool PrintObject
		{
			get
			{
				this.Reset();
				return this._obj.IsHidden();
			}
			set
			{
				this.Reset();
				this._obj.IsHidden(value);
				this.Select2(DrawingContainer.ShapeAction.Value6);
			}
		}

		public SpreadsheetGear.ISheet Sheet
		{
			get { return this.Worksheet; }
		}

		public SpreadsheetGear.Shapes.ITextFrame TextFrame
		{
			get { return new ShapeTextFrame(this); }
		}

		public SpreadsheetGear.IRange TopLeftCell
		{
			get
			{
				this.Reset();
				DrawingContainer.ShapeImpl.ClientAnchor anchor = this.GetClientAnchor();
				return this.Worksheet.Cells[anchor.FromRow(), anchor.FromColumn()];
			}
		}

		public SpreadsheetGear.Shapes.ShapeType Type
		{
			get
			{
				this.Reset();
				if (this._type == DrawingContainer.ShapeKind.None)
				{
					return this._childShapes == null ? SpreadsheetGear.Shapes.ShapeType.FreeForm : SpreadsheetGear.Shapes.ShapeType.Group;
				}
				SpreadsheetGear.Shapes.ShapeType type = DrawingContainer.GetShapeType(this._type);
				if (type == SpreadsheetGear.Shapes.ShapeType.Callout)
				{
					return this._properties.IsCallout() ? SpreadsheetGear.Shapes.ShapeType.Callout : SpreadsheetGear.Shapes.ShapeType.AutoShape;
				}
				if (this._obj != null)
				{
					return DrawingContainer.ToShapeType(this._obj.ObjectType());
				}
				return type;
			}
		}

		/// <summary>
		/// A comment marked invisible reports false even when its shape bit is clear.
		/// </summary>
		public bool Visible
		{
			get
			{
				this.Reset();
				CommentText note = this.Note;
				if (note != null && !note.Visible)
				{
					return false;
				}
				return !this.Hidden;
			}
			set
			{
				this.Reset();
				// The hidden bit holds the opposite of visibility: equal values mean it must flip.
				if (this.Hidden == value)
				{
					this.ᜅ(value);
					this.Select2(DrawingContainer.ShapeAction.Value0);
				}
			}
		}

		internal bool Hidden
		{
			get { return this._properties.GetBit(GradientStopHelpers.PropertyId.GroupShapeBooleans, 2u, 33281u); }
		}

		/// <summary>
		/// Stores the hidden bit as the opposite of the given visibility.
		/// </summary>
		internal void ᜅ(bool visible)
		{
			this._properties.SetBit(GradientStopHelpers.PropertyId.GroupShapeBooleans, 2u, !visible);
		}

		internal DrawingContainer.ShapeImpl.ChangeKind PoppedUp
		{
			get { return this._poppedUp; }
			set
			{
				if (this._poppedUp != value)
				{
					this._poppedUp = value;
					this.Select2(DrawingContainer.ShapeAction.Value9);
				}
			}
		}

		public int ZOrderPosition
		{
			get
			{
				this.Reset();
				return this.ParentShapes.IndexOf(this);
			}
		}

		/// <summary>
		/// Later in the child list is nearer the front.
		/// </summary>
		public void BringForward()
		{
			this.Reset();
			this.ParentShapes.MoveToEnd(this);
			this.Select2(DrawingContainer.ShapeAction.Value5);
		}

		public void BringToFront()
		{
			this.Reset();
			this.ParentShapes.MoveToStart(this);
			this.Select2(DrawingContainer.ShapeAction.Value5);
		}

		public void SendBackward()
		{
			this.Reset();
			this.ParentShapes.MoveUp(this);
			this.Select2(DrawingContainer.ShapeAction.Value5);
		}

		public void SendToBack()
		{
			this.Reset();
			this.ParentShapes.MoveDown(this);
			this.Select2(DrawingContainer.ShapeAction.Value5);
		}

		public void Delete()
		{
			this.Reset();
			this.Delete(true);
		}

		/// <summary>
		/// Detaches the shape, releases what it holds and takes it out of its group; the last
		/// child to go takes the group with it. The references are cleared last, since the
		/// branches need the collection and the parent.
		/// </summary>
		internal void Delete(bool isUserDelete)
		{
			this.Worksheet.RemoveShapes(this, isUserDelete);
			if (isUserDelete)
			{
				this.Select2(DrawingContainer.ShapeAction.Value1);
			}
			if (this._text != null)
			{
				this._text.Release();
			}
			if (this._chart != null)
			{
				this._chart.Release();
			}
			if (this._obj != null)
			{
				this._obj.ReleaseRecords();
			}
			if (this._properties != null)
			{
				this._properties.Release();
			}
			DrawingContainer.ShapeImpl parentGroup = this._parentGroup;
			if (this._childShapes != null && this._childShapes.GetCount() != 0)
			{
				// Each child leaves the list itself; the list is dropped with the last one.
				while (this._childShapes != null)
				{
					this._childShapes.GetAt(0).Delete(isUserDelete);
				}
			}
			else if (parentGroup != null)
			{
				this._shapes.AdjustNesting(-1);
				parentGroup.RemoveChildShape(this, isUserDelete);
			}
			else if (this._shapes != null && this._shapes.GroupRoot() == this)
			{
				this._shapes.AdjustNesting(-1);
			}
			this._parentGroup = null;
			this._shapes = null;
			this._childShapes = null;
			this._properties = null;
			this._obj = null;
			this._chart = null;
			this._text = null;
		}

		/// <summary>
		/// Drops unsupported shapes and comments whose cell is gone, without a user-delete notice;
		/// their children are not walked.
		/// </summary>
		internal void isc()
		{
			CommentText comment = this._text as CommentText;
			if (this._unsupported || (comment != null && !comment.IsValid()))
			{
				this.Delete(false);
				return;
			}
			// The next link is taken first: a child that drops itself leaves the list.
			DrawingContainer.ShapeImpl child = this._childShapes != null ? this._childShapes.GetAt(0) : null;
			while (child != null)
			{
				DrawingContainer.ShapeImpl next = child._next;
				child.isc();
				child = next;
			}
		}

		/// <summary>
		/// Positions are clamped at 0, so a shape never moves past the sheet's left or top edge.
		/// </summary>
		public void IncrementLeft(double increment)
		{
			this.Reset();
			this.Left = Math.Max(this.Left + increment, 0.0);
		}

		public void IncrementTop(double increment)
		{
			this.Reset();
			this.Top = Math.Max(this.Top + increment, 0.0);
		}

		/// <summary>
		/// The new size is never under half a point. With useOriginalSize a picture is scaled from
		/// its source size: 96 pixels at 96 dpi are 72 points before the factor.
		/// </summary>
		public void ScaleHeight(double factor, bool useOriginalSize, SpreadsheetGear.Shapes.ScaleFrom position)
		{
			this.Reset();
			double top = this.Top;
			double newTop = top;
			double oldHeight = this.Height;
			double newHeight = Math.Max(oldHeight * factor, 0.5);
			double newWidth = 0.0;
			if (useOriginalSize && this.Type == SpreadsheetGear.Shapes.ShapeType.Picture)
			{
				float width, height, horizontalResolution, verticalResolution;
				this.Worksheet.GetTextMetrics().GetPictureCrop(this.PictureFormat, out width, out height, out horizontalResolution, out verticalResolution);
				// A picture whose image can't be read has no resolution: it scales from its current size.
				if (verticalResolution > 0)
					newHeight = Math.Max(height * 72.0 / verticalResolution * factor, 0.5);
				if (this.LockAspectRatio && horizontalResolution > 0)
				{
					newWidth = Math.Max(width * 72.0 / horizontalResolution * factor, 0.5);
				}
			}
			switch (position)
			{
			case SpreadsheetGear.Shapes.ScaleFrom.TopLeft:
				break;
			case SpreadsheetGear.Shapes.ScaleFrom.Middle:
				newTop -= (newHeight - oldHeight) / 2;
				break;
			default:
				newTop -= newHeight - oldHeight;
				break;
			}
			if (top != newTop)
			{
				this.Top = newTop;
			}
			this.ApplyScaledSize(newWidth, newHeight, oldHeight != newHeight, false);
		}

		public void ScaleWidth(double factor, bool useOriginalSize, SpreadsheetGear.Shapes.ScaleFrom position)
		{
			this.Reset();
			double left = this.Left;
			double newLeft = left;
			double oldWidth = this.Width;
			double newWidth = Math.Max(oldWidth * factor, 0.5);
			double newHeight = 0.0;
			if (useOriginalSize && this.Type == SpreadsheetGear.Shapes.ShapeType.Picture)
			{
				float width, height, horizontalResolution, verticalResolution;
				this.Worksheet.GetTextMetrics().GetPictureCrop(this.PictureFormat, out width, out height, out horizontalResolution, out verticalResolution);
				// A picture whose image can't be read has no resolution: it scales from its current size.
				if (horizontalResolution > 0)
					newWidth = Math.Max(width * 72.0 / horizontalResolution * factor, 0.5);
				if (this.LockAspectRatio && verticalResolution > 0)
				{
					newHeight = Math.Max(height * 72.0 / verticalResolution * factor, 0.5);
				}
			}
			switch (position)
			{
			case SpreadsheetGear.Shapes.ScaleFrom.TopLeft:
				break;
			case SpreadsheetGear.Shapes.ScaleFrom.Middle:
				newLeft -= (newWidth - oldWidth) / 2;
				break;
			default:
				newLeft -= newWidth - oldWidth;
				break;
			}
			if (left != newLeft)
			{
				this.Left = newLeft;
			}
			this.ApplyScaledSize(newWidth, newHeight, oldWidth != newWidth, true);
		}

		/// <summary>
		/// When both sizes are known the aspect lock is lifted while they are set, so setting one
		/// does not rescale the other; otherwise only the scaled side is set, and only if it changed.
		/// </summary>
		private void ApplyScaledSize(double width, double height, bool changed, bool widthScaled)
		{
			if (widthScaled ? height != 0 : width != 0)
			{
				bool lockAspectRatio = this.LockAspectRatio;
				this.LockAspectRatio = false;
				this.Height = height;
				this.Width = width;
				this.LockAspectRatio = lockAspectRatio;
			}
			else if (changed)
			{
				if (widthScaled)
				{
					this.Width = width;
				}
				else
				{
					this.Height = height;
				}
			}
		}

		/// <summary>
		/// Selects the shape in the sheet's window, alone or added to the shapes already selected.
		/// </summary>
		public void Select(bool replace)
		{
			this.Reset();
			SpreadsheetGear.IWorksheetWindowInfo windowInfo = ((SpreadsheetGear.IWorksheet)this.Worksheet).WindowInfo;
			SpreadsheetGear.Shapes.IShapeRange current = replace ? null : windowInfo.ShapeSelection;
			int count = current == null ? 0 : current.Count;
			SpreadsheetGear.Shapes.IShape[] shapes = new SpreadsheetGear.Shapes.IShape[count + 1];
			for (int i = 0; i < count; i++)
			{
				shapes[i] = current[i];
			}
			shapes[count] = this;
			windowInfo.ShapeSelection = new ShapeFilter(this.Worksheet, shapes);
		}

		internal DrawingContainer.ShapeImpl.ChildShapeList ChildShapes
		{
			get { return this._childShapes; }
		}

		internal bool IsChild
		{
			get { return (this._flags & DrawingContainer.ShapeFlags.Child) != 0; }
		}

		internal bool IsGroup
		{
			get { return (this._flags & DrawingContainer.ShapeFlags.Group) != 0; }
		}

		internal bool IsPatriarch
		{
			get { return (this._flags & DrawingContainer.ShapeFlags.Patriarch) != 0; }
		}

		internal bool IsUnsupported
		{
			get { return this._unsupported; }
		}

		internal DrawingContainer.ShapeImpl.ChildShapeList ParentShapes
		{
			get { return this._parentGroup == null ? this._shapes.ShapeList() : this._parentGroup.ChildShapes; }
		}

		internal DrawingContainer.ShapeImpl Next
		{
			get { return this._next; }
		}

		internal DrawingContainer.ShapeImpl Prev
		{
			get { return this._prev; }
		}

		/// <summary>
		/// The outermost real group holding this shape (the patriarch does not count), or the
		/// shape itself.
		/// </summary>
		internal SpreadsheetGear.Shapes.IShape TopLevelShape
		{
			get
			{
				DrawingContainer.ShapeImpl shape = this;
				while (shape._parentGroup != null && !shape._parentGroup.IsPatriarch && shape._parentGroup.Type == SpreadsheetGear.Shapes.ShapeType.Group)
				{
					shape = shape._parentGroup;
				}
				return shape;
			}
		}

		internal bool HasStyle
		{
			get { return this._style != null; }
		}

		/// <summary>
		/// Copies the shape (and its children) for another collection. A copy placed in a
		/// collection gets a fresh shape id there; an object id is drawn anew only when asked.
		/// </summary>
		internal DrawingContainer.ShapeImpl ᜀ(Worksheet2 ws, DrawingContainer.ShapeImpl.ShapeCollection shapes, DrawingContainer.ShapeImpl group, bool reallocObjID)
		{
			int newObjID = 0;
			if (this._obj != null && reallocObjID)
			{
				newObjID = ws.NextObjectId();
			}
			int newShapeID = ws.NextShapeId();
			DrawingContainer.ShapeImpl newShape = new DrawingContainer.ShapeImpl(ws, shapes, group);
			newShape._shapeID = newShapeID;
			newShape._id = shapes != null ? shapes.AllocateShapeId() : this._id;
			if (this._chart != null)
			{
				newShape._chart = this._chart.Clone(ws, newShape);
			}
			if (this._childShapes != null)
			{
				this._childShapes.CloneInto(shapes, group != null ? group._childShapes : null, newShape, ref newShape._childShapes);
			}
			if (this._clientAnchor != null)
			{
				newShape._clientAnchor = this._clientAnchor.Clone(newShape);
			}
			if (this._groupAnchor != null)
			{
				newShape.GetOrCreateGroupAnchor().CopyFrom(this._groupAnchor);
			}
			if (this._obj != null)
			{
				newShape._obj = this._obj.Clone(newShape, newObjID);
			}
			newShape._clientData = this._clientData;
			newShape._flags = this._flags;
			if (this._text != null)
			{
				newShape._text = this._text.Clone(newShape);
			}
			// A fresh table, so the copy shares no property state with the source.
			newShape._properties = new GradientStopHelpers.Item(newShape);
			newShape._properties.CopyFrom(this._properties);
			if (this._style != null)
			{
				newShape._style = new ShapeStyle(this._style);
			}
			newShape._type = this._type;
			return newShape;
		}

		internal void ᜀ(DrawingContainer.ShapeImpl.ShapeCollection shapes, DrawingContainer.ShapeImpl group, int firstRow, int firstColumn, int lastRow, int lastColumn, int targetFirstRow, int targetFirstColumn, int targetLastRow, int targetLastColumn, bool transpose)
		{
			if (this._childShapes != null)
			{
				this._childShapes.FillGridAll(shapes, group, firstRow, firstColumn, lastRow, lastColumn, targetFirstRow, targetFirstColumn, targetLastRow, targetLastColumn, transpose);
			}
		}

		internal void ᜀ(int firstRow, int firstColumn, int lastRow, int lastColumn, ref List<DrawingContainer.ShapeImpl.ShapeMatch> matches)
		{
			if (this._childShapes != null)
			{
				this._childShapes.FindNotesInRange(firstRow, firstColumn, lastRow, lastColumn, ref matches);
			}
		}

		internal bool ᜀ(string name)
		{
			return string.Compare(this.Name, name, true, System.Globalization.CultureInfo.CurrentCulture) == 0;
		}

		internal DrawingContainer.ShapeImpl ᜃ(int objectID)
		{
			if (this.ObjID == objectID)
			{
				return this;
			}
			return this._childShapes != null ? this._childShapes.FindByLeafId(objectID) : null;
		}

		internal DrawingContainer.ShapeImpl ᜄ(int msoID)
		{
			if (this.MsoID == msoID)
			{
				return this;
			}
			return this._childShapes != null ? this._childShapes.FindByFlatIndex(msoID) : null;
		}

		internal void ᜀ(BondFunctions.NodeVisitor binder)
		{
			if (this._childShapes != null)
			{
				this._childShapes.VisitAll(binder);
			}
			if (this._obj != null)
			{
				this._obj.RebindRecords(binder);
			}
			if (this._chart != null)
			{
				this._chart.Accept(binder);
			}
			if (this._clientAnchor != null)
			{
				this._clientAnchor.ApplyAdjuster(binder);
			}
			if (this._text != null)
			{
				this._text.Accept(binder, this.Worksheet);
			}
		}

		/// <summary>
		/// Children are visited before their parent, so an action that detaches shapes can run on
		/// the parent after them.
		/// </summary>
		internal void ᜀ(Action<DrawingContainer.ShapeImpl> action)
		{
			if (this._childShapes != null)
			{
				this._childShapes.ForEachShape(action);
			}
			action(this);
		}

		internal void ᜏ()
		{
			if (this._obj != null)
			{
				this._obj.ReleaseHandles();
			}
			if (this._chart != null)
			{
				this._chart.ReleaseHandles();
			}
		}

		internal SpreadsheetGear.IComment ᜀ(int row, int column)
		{
			CommentText comment = this._text as CommentText;
			if (comment != null && comment.Row() == row && comment.Column() == column)
			{
				return comment;
			}
			return null;
		}

		internal bool ᜀ(int top, int left, int bottom, int right)
		{
			CommentText comment = this.Note;
			if (comment != null)
			{
				int row = comment.Row();
				int column = comment.Column();
				return row >= top && row <= bottom && column >= left && column <= right;
			}
			return false;
		}

		internal void ᜁ(int top, int left, int bottom, int right)
		{
			if (this.ᜀ(top, left, bottom, right))
			{
				this.Delete();
			}
		}

		internal void ᜀ(int top, int left, int bottom, int right, ref bool anyVisible, ref bool anyInvisible)
		{
			if (this.ᜀ(top, left, bottom, right))
			{
				if (this._text.GetComment().Visible)
				{
					anyVisible = true;
				}
				else
				{
					anyInvisible = true;
				}
			}
		}

		/// <summary>
		/// Gathers the comments of the range by cell (a second comment on one cell throws), and
		/// pins visible ones to their cells or frees them, as the office-comment mode asks.
		/// </summary>
		internal void ᜀ(ref Range2 range, ref Dictionary<Cell, CommentText> unseenComments, bool showOfficeComments)
		{
			if (this.ᜀ(range.FirstRow(), range.FirstColumn(), range.LastRow(), range.LastColumn()))
			{
				if (unseenComments == null)
				{
					unseenComments = new Dictionary<Cell, CommentText>();
				}
				CommentText comment = this._text.GetComment();
				unseenComments.Add(new Cell(comment.Row(), comment.Column()), comment);
				if (comment.Visible)
				{
					DrawingContainer.ShapeImpl.ClientAnchor anchor = ((DrawingContainer.ShapeImpl)comment.Shape)._clientAnchor;
					if (showOfficeComments)
					{
						anchor.SetRowsLocked(true);
						anchor.SetColumnsLocked(true);
					}
					else
					{
						anchor.ResetRows();
						anchor.ResetColumns();
					}
				}
			}
		}

		internal void ᜀ(int top, int left, int bottom, int right, bool visible)
		{
			if (this.ᜀ(top, left, bottom, right))
			{
				this._text.GetComment().Visible = visible;
			}
		}

		internal bool isf()
		{
			return (this._childShapes != null && this._childShapes.AnyFlagged()) || (this._clientAnchor != null && this._clientAnchor.IsWrapping());
		}

		internal void ᜀ(int top, int left, int bottom, int right, bool allowCopiedRowsHeightChange, bool allowCopiedColsWidthChange, bool isCopiedCells)
		{
			if (this._childShapes != null)
			{
				this._childShapes.UpdateFlags(top, left, bottom, right, allowCopiedRowsHeightChange, allowCopiedColsWidthChange, isCopiedCells);
			}
			if (this._clientAnchor != null)
			{
				this._clientAnchor.ShiftBounds(top, left, bottom, right, allowCopiedRowsHeightChange, allowCopiedColsWidthChange, isCopiedCells);
			}
		}

		internal AxisSettings ᜟ()
		{
			if (this._chart != null)
			{
				return this._chart;
			}
			return this._chart = new AxisSettings(this.Worksheet, this);
		}

		/// <summary>
		/// The list fills in _childShapes itself through its constructor's ref parameter.
		/// </summary>
		internal DrawingContainer.ShapeImpl.ChildShapeList ᜀ(DrawingContainer.ShapeImpl.ChildShapeList parentShapes)
		{
			if (this._childShapes != null)
			{
				return this._childShapes;
			}
			new DrawingContainer.ShapeImpl.ChildShapeList(this.Worksheet, parentShapes, ref this._childShapes);
			return this._childShapes;
		}

		/// <summary>
		/// Lays the shape out when it shows in the current area. A comment is laid out whenever
		/// its cell or its box is in view; a popped-up shape always. Half a line width is added on
		/// each side, plus one unit, so the redraw area covers the drawn line.
		/// </summary>
		internal void ᜀ(IShapeLayouter layouter, TextMetrics metrics, bool isLive, ref Range2 currentAreaMap, ref Range2 updateArea)
		{
			if (this._clientAnchor == null)
			{
				return;
			}
			this._clientAnchor.EnsureCellsResolved();
			this._clientAnchor.EnsureAllComputed();
			int shapeFirstRow = this._clientAnchor.FromRow();
			int shapeLastRow = this._clientAnchor.ToRow();
			int shapeFirstColumn = this._clientAnchor.FromColumn();
			int shapeLastColumn = this._clientAnchor.ToColumn();
			bool overlaps = false;
			CommentText comment = this.Note;
			Range2 noteRange = default(Range2);
			if (comment != null)
			{
				int row = comment.Row();
				int column = comment.Column();
				if (this.Worksheet.IsHiddenRow(row) || this.Worksheet.IsHiddenColumn(column))
				{
					return;
				}
				noteRange = new Range2(row, column);
				this.Worksheet.ExpandToMerged(ref noteRange);
				Range2 bounds = noteRange;
				bounds.ExpandToRect(shapeFirstRow, shapeFirstColumn, shapeLastRow, shapeLastColumn);
				if (currentAreaMap.OverlapsRange(bounds))
				{
					layouter.ApplyLayout(this, noteRange);
					overlaps = true;
				}
			}
			DrawingContainer.ShapeImpl.ChangeKind poppedUp = this.PoppedUp;
			bool isPoppedUp = poppedUp != DrawingContainer.ShapeImpl.ChangeKind.None;
			if (isPoppedUp || (isLive && !this.Hidden))
			{
				if (isPoppedUp || overlaps || currentAreaMap.OverlapsBox(shapeFirstRow, shapeFirstColumn, shapeLastRow, shapeLastColumn))
				{
					int actualLeft, actualTop, actualWidth, actualHeight, pageWidth, pageHeight;
					this._clientAnchor.GetClippedBounds(metrics, this.Worksheet, currentAreaMap.FirstRow(), currentAreaMap.FirstColumn(), out actualLeft, out actualTop, out actualWidth, out actualHeight, out pageWidth, out pageHeight);
					if (poppedUp == DrawingContainer.ShapeImpl.ChangeKind.WithSameRowColumn && comment != null)
					{
						// A popup tied to its cell shows only with its note in view: 9 points right
						// of the note's last column and 5 points above its row.
						if (!overlaps)
						{
							return;
						}
						actualLeft = metrics.GetHorizontalOffset(this.Worksheet, currentAreaMap.FirstColumn(), noteRange.LastColumn() + 1) + metrics.PointsToPixelsX(9.0);
						actualTop = metrics.GetVerticalOffset(this.Worksheet, currentAreaMap.FirstRow(), comment.Row()) + metrics.PointsToPixelsY(-5.0);
					}
					double lineWeight = this._properties.GetLineWeight();
					int strokeWidth = metrics.PointsToPixelsX(lineWeight) + 1;
					int strokeHeight = metrics.PointsToPixelsY(lineWeight) + 1;
					pageWidth += strokeWidth;
					pageHeight += strokeHeight;
					if ((pageWidth > 0 && pageHeight > 0) || overlaps)
					{
						CellBounds area = new CellBounds(actualLeft, actualTop, actualWidth, actualHeight);
						CellBounds exclusion = new CellBounds(actualLeft - strokeWidth / 2, actualTop - strokeHeight / 2, pageWidth, pageHeight);
						layouter.LayoutShape(metrics, this, area, exclusion);
						if (this._childShapes != null)
						{
							this._childShapes.LayoutChildren(layouter, metrics, ref area);
						}
					}
				}
			}
		}

		internal partial class ClientAnchor
		{
			/// <summary>
			/// Pins the rows: they are worked out from the points once, and the points then follow
			/// the rows.
			/// </summary>
			internal void SetRowsLocked(bool locked)
			{
				if (locked)
				{
					EnsureToRowComputed(true);
					EnsureFromRowComputed(true);
					topValid = heightValid = false;
				}
			}

			internal void SetColumnsLocked(bool locked)
			{
				if (locked)
				{
					EnsureToColumnComputed();
					EnsureFromColumnComputed();
					leftValid = widthValid = false;
				}
			}

			/// <summary>
			/// Frees the rows: the points are made current and the rows are worked out again from
			/// them when next asked for.
			/// </summary>
			internal void ResetRows()
			{
				EnsureTopComputed(false);
				EnsureHeightComputed(false);
				fromRowValid = toRowValid = false;
			}

			internal void ResetColumns()
			{
				EnsureLeftComputed();
				EnsureWidthComputed();
				fromColumnValid = toColumnValid = false;
			}

			/// <summary>
			/// True when the anchor reaches past the 65536 rows or 256 columns a binary file holds.
			/// </summary>
			internal bool IsWrapping()
			{
				return !IsWithinLegacyLimits();
			}
		}
	}

	/// <summary>
	/// The display name of a shape kind: the auto shape type's name, with a few spelled as the
	/// user sees them; flowchart names take ": " as their first word break.
	/// </summary>
	static string GetDefaultName(DrawingContainer.ShapeKind kind, ref string separator)
	{
		AutoShapeType autoShapeType = GetAutoShapeType(kind);
		switch (autoShapeType)
		{
		case AutoShapeType.Rectangle:
		case AutoShapeType.Oval:
		case AutoShapeType.Arc:
			return autoShapeType.ToString();
		}
		ShapeType shapeType = GetShapeType(kind);
		if (shapeType != ShapeType.AutoShape && shapeType != ShapeType.Callout)
		{
			return shapeType.ToString();
		}
		switch (autoShapeType)
		{
		case AutoShapeType.NoSymbol: return "\"No\" Symbol";
		case AutoShapeType.LeftRightArrow: return "Left-RightArrow";
		case AutoShapeType.LeftUpArrow: return "Left-UpArrow";
		case AutoShapeType.UpDownArrow: return "Up-DownArrow";
		case AutoShapeType.LeftRightUpArrow: return "Left-Right-UpArrow";
		case AutoShapeType.BentUpArrow: return "Bent-UpArrow";
		case AutoShapeType.FlowchartOffpageConnector: return "Flowchart: Off-pageConnector";
		case AutoShapeType.Star4Point: return "4-PointStar";
		case AutoShapeType.Star5Point: return "5-PointStar";
		case AutoShapeType.Star8Point: return "8-PointStar";
		case AutoShapeType.Star16Point: return "16-PointStar";
		case AutoShapeType.Star24Point: return "24-PointStar";
		case AutoShapeType.Star32Point: return "32-PointStar";
		case AutoShapeType.UTurnArrow: return "U-TurnArrow";
		case AutoShapeType.ActionButtonBackorPrevious: return "Action Button: Back or Previous";
		case AutoShapeType.ActionButtonBeginning: return "Action Button: Beginning";
		case AutoShapeType.ActionButtonCustom: return "Action Button: Custom";
		case AutoShapeType.ActionButtonDocument: return "Action Button: Document";
		case AutoShapeType.ActionButtonEnd: return "Action Button: End";
		case AutoShapeType.ActionButtonForwardorNext: return "Action Button: Forward or Next";
		case AutoShapeType.ActionButtonHelp: return "Action Button: Help";
		case AutoShapeType.ActionButtonHome: return "Action Button: Home";
		case AutoShapeType.ActionButtonInformation: return "Action Button: Information";
		case AutoShapeType.ActionButtonMovie: return "Action Button: Movie";
		case AutoShapeType.ActionButtonReturn: return "Action Button: Return";
		case AutoShapeType.ActionButtonSound: return "Action Button: Sound";
		}
		string name = autoShapeType.ToString();
		if (name.StartsWith("Flowchart", StringComparison.Ordinal))
		{
			separator = ": ";
		}
		return name;
	}
}
