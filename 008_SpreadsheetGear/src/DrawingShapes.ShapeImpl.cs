/*
 * Implements the per-shape object of a worksheet drawing layer: naming, geometry, visibility,
 * z-order, deletion, cloning, comment handling and layout, with most members walking a tree of
 * group and child shapes. Public members first call Reset, which runs the worksheet's shape access
 * check, and most setters then call SetShapeLayer or notify the worksheet with a LayerKind so the
 * change is picked up. A shape with a client anchor is placed against worksheet cells; a child
 * without one derives Top and Width from its parent group's size and group-anchor coordinates.
 * Tree operations recurse through _childShapes, and RemoveShape releases owned parts and then
 * clears the references.
 */
using System;
using System.Collections.Generic;
using SpreadsheetGear;
using SpreadsheetGear.Shapes;

internal partial class DrawingShapes : IHandlerRegistry
{
    internal partial class ShapeImpl : IShape, IShapeList, IShapeCollection, IHandlerRegistry, ITextBody.ITextHost, IShapeSet
    {
        public string Name
        {
            get
            {
                // Access check runs before reading properties, as in every public member here.
                Reset();
                string returnStr = null;
                int alternateName;
                // The out value is not used; only the stored name property matters here.
                PropertyBag property = _properties.Find(PropertyBag.PropertyId.wzName, out alternateName);
                if (property != null)
                    returnStr = property.GetString();
                // With no stored name (including the empty string the setter stores for null), a
                // default name is built from the shape's type plus its object id.
                if (returnStr == null || returnStr.Length == 0)
                {
                    string separator = " ";
                    string baseName;
                    // Return the type with the ObjID appended
                    if (_obj != null && DrawingShapes.ToShapeType(_obj.GetKind()) != ShapeType.AutoShape)
                        baseName = _obj.GetTypeName();
                    else if (_type == ShapeKind.None)
                        baseName = _childShapes != null ? "Group" : "Freeform";
                    else
                    {
                        AutoShapeType autoShapeType = DrawingShapes.ToAutoShapeType(_type);
                        switch (autoShapeType)
                        {
                            case AutoShapeType.Rectangle:
                            case AutoShapeType.Oval:
                            case AutoShapeType.Arc:
                                // These three enum names are already single words, so they need no
                                // renaming and no word splitting below.
                                baseName = autoShapeType.ToString();
                                break;
                            default:
                                // Compensate here for a few AutoShapeTypes with slightly weird
                                // names, so they read like the names in the Excel UI.
                                ShapeType firstLevelShapeType = DrawingShapes.ToShapeType(_type);
                                switch (firstLevelShapeType)
                                {
                                    case ShapeType.AutoShape:
                                    case ShapeType.Callout:
                                        switch (autoShapeType)
                                        {
                                            case AutoShapeType.NoSymbol: baseName = "\"No\" Symbol"; break;
                                            case AutoShapeType.LeftRightArrow: baseName = "Left-RightArrow"; break;
                                            case AutoShapeType.LeftUpArrow: baseName = "Left-UpArrow"; break;
                                            case AutoShapeType.UpDownArrow: baseName = "Up-DownArrow"; break;
                                            case AutoShapeType.LeftRightUpArrow: baseName = "Left-Right-UpArrow"; break;
                                            case AutoShapeType.BentUpArrow: baseName = "Bent-UpArrow"; break;
                                            case AutoShapeType.FlowchartOffpageConnector: baseName = "Flowchart: Off-pageConnector"; break;
                                            case AutoShapeType.FlowchartProcess:
                                            case AutoShapeType.FlowchartAlternateProcess:
                                            case AutoShapeType.FlowchartDecision:
                                            case AutoShapeType.FlowchartData:
                                            case AutoShapeType.FlowchartPredefinedProcess:
                                            case AutoShapeType.FlowchartInternalStorage:
                                            case AutoShapeType.FlowchartDocument:
                                            case AutoShapeType.FlowchartMultidocument:
                                            case AutoShapeType.FlowchartTerminator:
                                            case AutoShapeType.FlowchartPreparation:
                                            case AutoShapeType.FlowchartManualInput:
                                            case AutoShapeType.FlowchartManualOperation:
                                            case AutoShapeType.FlowchartConnector:
                                            case AutoShapeType.FlowchartCard:
                                            case AutoShapeType.FlowchartPunchedTape:
                                            case AutoShapeType.FlowchartSummingJunction:
                                            case AutoShapeType.FlowchartOr:
                                            case AutoShapeType.FlowchartCollate:
                                            case AutoShapeType.FlowchartSort:
                                            case AutoShapeType.FlowchartExtract:
                                            case AutoShapeType.FlowchartMerge:
                                            case AutoShapeType.FlowchartStoredData:
                                            case AutoShapeType.FlowchartDelay:
                                            case AutoShapeType.FlowchartSequentialAccessStorage:
                                            case AutoShapeType.FlowchartMagneticDisk:
                                            case AutoShapeType.FlowchartDirectAccessStorage:
                                            case AutoShapeType.FlowchartDisplay:
                                                // Flowchart names use ": " for the first word break
                                                // only, so FlowchartProcess becomes "Flowchart:
                                                // Process"; the loop below resets separator to a
                                                // space after the first use.
                                                separator = ": ";
                                                baseName = autoShapeType.ToString(); 
                                                break;
                                            case AutoShapeType.Star4Point: baseName = "4-PointStar"; break;
                                            case AutoShapeType.Star5Point: baseName = "5-PointStar"; break;
                                            case AutoShapeType.Star8Point: baseName = "8-PointStar"; break;
                                            case AutoShapeType.Star16Point: baseName = "16-PointStar"; break;
                                            case AutoShapeType.Star24Point: baseName = "24-PointStar"; break;
                                            case AutoShapeType.Star32Point: baseName = "32-PointStar"; break;
                                            case AutoShapeType.UTurnArrow: baseName = "U-TurnArrow"; break;
                                            case AutoShapeType.ActionButtonBackorPrevious: baseName = "Action Button: Back or Previous"; break;
                                            case AutoShapeType.ActionButtonBeginning: baseName = "Action Button: Beginning"; break;
                                            case AutoShapeType.ActionButtonCustom: baseName = "Action Button: Custom"; break;
                                            case AutoShapeType.ActionButtonDocument: baseName = "Action Button: Document"; break;
                                            case AutoShapeType.ActionButtonEnd: baseName = "Action Button: End"; break;
                                            case AutoShapeType.ActionButtonForwardorNext: baseName = "Action Button: Forward or Next"; break;
                                            case AutoShapeType.ActionButtonHelp: baseName = "Action Button: Help"; break;
                                            case AutoShapeType.ActionButtonHome: baseName = "Action Button: Home"; break;
                                            case AutoShapeType.ActionButtonInformation: baseName = "Action Button: Information"; break;
                                            case AutoShapeType.ActionButtonMovie: baseName = "Action Button: Movie"; break;
                                            case AutoShapeType.ActionButtonReturn: baseName = "Action Button: Return"; break;
                                            case AutoShapeType.ActionButtonSound: baseName = "Action Button: Sound"; break;
                                            // Other AutoShape and callout enum names are used as
                                            // they stand and are split into words by the loop
                                            // below, e.g. RoundedRectangle becomes "Rounded
                                            // Rectangle".
                                            default: baseName = autoShapeType.ToString(); break;
                                        }
                                        break;
                                    default:
                                        // Non-AutoShape kinds fall back to the first-level
                                        // ShapeType name, again split into words below.
                                        baseName = firstLevelShapeType.ToString();
                                        break;
                                }
                                break;
                        }
                    }
                    int objectId = ObjID;
                    // The worksheet's shared text buffer is reused for building the name, so it is
                    // cleared first and the result is copied out with ToString before returning.
                    BuildInfo info = Worksheet.NameInfo;
                    info.Text.Clear();
                    CodeMap charType = info.GetCodeMap();
                    // A separator goes before each uppercase letter that follows a lowercase one;
                    // "4-PointStar" gives "4-Point Star", and "Left-RightArrow" gives "Left-Right
                    // Arrow" because '-' is not lowercase.
                    for (int i = 0; i < baseName.Length; i++)
                    {
                        char ch = baseName[i];
                        if (i != 0 && charType.IsUpper(ch) &&
                            charType.IsLower(info.Text.CharAt(info.Text.Length() - 1)))
                        {
                            info.Text.Append(separator);
                            separator = " ";
                        }
                        info.Text.Append(ch);
                    }
                    info.Text.Append(' ');
                    // A positive object id is used; otherwise the low ten bits of _id (0 to 1023)
                    // are appended, so ObjID 3 on "Oval" yields "Oval 3".
                    info.Text.Append(objectId > 0 ? objectId : _id & 0x03ff);
                    returnStr = info.Text.ToString();
                }
                return returnStr;
            }
            set
            {
                Reset();
                // If caller explicitly sets a null string, try to make sure the objectId gets used.
                if (value == null)
                    value = "";
                _properties.SetString(PropertyBag.PropertyId.wzName, value);
                SetShapeLayer(LayerKind.Layer8);
            }
        }

        public IShape ParentGroup
        {
            get
            {
                // Read access doesn't require an access check.
                return _parentGroup;
            }
        }

        public IPictureFormat PictureFormat
        {
            // The wrapper is created on first read and then cached, so later reads return the same
            // instance.
            get
            {
                // Read access doesn't require an access check.
                if (_pictureFormatImpl == null)
                    _pictureFormatImpl = new PictureFormatImpl(this);
                return _pictureFormatImpl;
            }
        }

        internal DrawingObject Obj
        {
            get
            {
                // Read access doesn't require an access check.
                return _obj;
            }
        }

        internal bool HasText
        {
            get
            {
                // Read access doesn't require an access check.
                return _text != null;
            }
        }

        public Placement Placement
        {
            get
            {
                // A shape with no client anchor is reported as free floating, since its position
                // comes from its parent group.
                Reset();
                if (_clientAnchor == null)
                    return SpreadsheetGear.Shapes.Placement.FreeFloating;
                return _clientAnchor.GetPlacement();
            }
            set
            {
                Reset();
                // Child shapes inside a group have no client anchor, so setting placement on them
                // does nothing and sends no notification.
                if (_clientAnchor != null)
                {
                    _clientAnchor.SetPlacement(value);
                    Worksheet.NotifyShapeChanged(this, LayerKind.Layer0);
                }
            }
        }

        public bool PrintObject
        {
            get
            {
                Reset();
                // Requires an attached drawing object; the printable flag lives on it, not on the
                // shape.
                return _obj.IsPrintable();
            }
            set
            {
                Reset();
                _obj.SetPrintable(value);
                SetShapeLayer(LayerKind.Layer6);
            }
        }

        public ISheet Sheet
        {
            // Read access doesn't require an access check.
            get { return Worksheet; }
        }

        public ITextFrame TextFrame
        {
            get
            {
                // A new wrapper is created on each read, so two reads give different objects over
                // the same shape.
                return new ShapeTextFrame(this);
            }
        }

        public double Top
        {
            get 
            {
                Reset();
                // Anchored shapes read their top directly from the client anchor in points.
                if (_clientAnchor != null)
                    return _clientAnchor.GetTop();
                // A child shape maps its group-anchor offset into the parent's point space: parent
                // Top 100, Height 50, group ToTop 0, ToHeight 1000 and child FromTop 200 give 100
                // + 0.2 * 50 = 110. It assumes a parent group exists whenever the client anchor is
                // null.
                double parentTop = _parentGroup.Top;
                double parentHeight = _parentGroup.Height;
                return parentTop + ((double)(_groupAnchor.FromTop() - _parentGroup._groupAnchor.ToTop()) /
                    (double)_parentGroup._groupAnchor.ToHeight()) * parentHeight;
           }
            set
            {
                Reset();
                // Only anchored shapes can be moved; setting Top on a group child is ignored.
                if (_clientAnchor != null)
                {
                    _clientAnchor.SetTop(value);
                    SetShapeLayer(LayerKind.Layer0);
                }
            }
        }

        public IRange TopLeftCell
        {
            get
            {
                Reset();
                // Uses GetClientAnchor rather than the field, and returns the cell at the anchor's
                // first row and column.
                ClientAnchor clientAnchor = GetClientAnchor();
                return Worksheet.Cells[clientAnchor.FirstRow(), clientAnchor.FirstColumn()];
            }
        }

        internal ShapeKind RawType
        {
            // Read-only internal access, so no setter and no access check.
            get
            {
                return _type;
            }
        }

        public ShapeType Type
        {
            get
            {
                Reset();
                // Return the type of Shape
                if (_type == ShapeKind.None)
                {
                    if (_childShapes == null)
                        return ShapeType.FreeForm;
                    return ShapeType.Group;
                }
                ShapeType type = DrawingShapes.ToShapeType(_type);
                // A callout kind counts as a callout only when the property bag says so; otherwise
                // it is reported as a plain AutoShape.
                if (type == ShapeType.Callout)
                {
                    if (!Properties.IsCallout())
                        return ShapeType.AutoShape;
                    return ShapeType.Callout;
                }
                // An attached drawing object's own kind overrides the shape kind, so pictures and
                // controls report their object type.
                if (_obj != null)
                    return DrawingShapes.ToShapeType(_obj.GetKind());
                return type;
            }
        }

        public bool VerticalFlip
        {
            get
            {
                // Read without the access check, unlike the setter.
                return (_flags & ShapeFlags.VerticalFlip) != 0;
            }
            set
            {
                Reset();
                if (value)
                    _flags |= ShapeFlags.VerticalFlip;
                else
                    _flags &= ~ShapeFlags.VerticalFlip;
                SetShapeLayer(LayerKind.Layer2);
            }
        }

        /// <summary>
        /// Internal twin of VerticalFlip that skips both the access check and the layer
        /// notification, for use while building or loading shapes.
        /// </summary>
        internal bool verticalFlip
        {
            // Read-only internal access, so no access check.
            get
            {
                return (_flags & ShapeFlags.VerticalFlip) != 0;
            }
            set
            {
                // internal set that avoids the access check
                if (value)
                    _flags |= ShapeFlags.VerticalFlip;
                else
                    _flags &= ~ShapeFlags.VerticalFlip;
            }
        }

        public bool Visible
        {
            get
            {
                Reset();
                // A note shape is invisible whenever its comment is hidden, whatever the shape's
                // own hidden state.
                CommentText commentImpl = Note;
                if (commentImpl != null && !commentImpl.Visible)
                    return false;
                return !Hidden;
            }
            set
            {
                Reset();
                // Since the getter otherwise returns !Hidden, Hidden equal to the requested value
                // means the state must change; when it already matches nothing is written or
                // notified.
                if (Hidden == value)
                {
                    SetHidden(value);
                    SetShapeLayer(LayerKind.Layer0);
                }
            }
        }

        internal PopupState PoppedUp
        {
            // Read-only internal access, so no access check.
            get
            {
                return _poppedUp;
            }
            set
            {
                // Only a real change updates the state and notifies, so repeated assignments of
                // the same state are free.
                if (PoppedUp != value)
                {
                    _poppedUp = value;
                    SetShapeLayer(LayerKind.Layer9);
                }
            }
        }

        internal bool Hidden
        {
            // Read-only internal access, so no access check.
            get { return Properties.GetBit(PropertyBag.PropertyId.GroupShapeBooleans, 2u, 33281u); }
        }

        internal void SetHidden(bool value)
        {
            // Writes the negation of its argument into the same group-shape boolean that Hidden
            // reads.
            Properties.SetBit(PropertyBag.PropertyId.GroupShapeBooleans, 2u, !value);
        }

        public double Width
        {
            get 
            {
                Reset();
                // Anchored shapes read width straight from the client anchor.
                if (_clientAnchor != null)
                    return _clientAnchor.GetWidth();
                // A child's width is its share of the group's coordinate width scaled by the
                // parent's width: FromWidth 250 of ToWidth 1000 inside a 200-point parent gives
                // 50.
                double parentWidth = _parentGroup.Width;
                return ((double)_groupAnchor.FromWidth() /
                    (double)_parentGroup._groupAnchor.ToWidth()) * parentWidth;
            }
            set
            {
                Reset();
                if (_clientAnchor != null)
                {
                    // The height is scaled before the width changes because the ratio uses the old
                    // width: 100x50 set to width 200 becomes 200x100.
                    if (LockAspectRatio)
                        _clientAnchor.SetHeight(
                            _clientAnchor.GetHeight() * (value / _clientAnchor.GetWidth()));
                    _clientAnchor.SetWidth(value);
                    SetShapeLayer(LayerKind.Layer0);
                }
            }
        }

        public int ZOrderPosition
        {
            get
            {
                Reset();
                // The position is this shape's index in the collection's z-order list.
                return _shapes.GetZOrder().IndexOf(this);
            }
        }

        public void BringForward()
        {
            Reset();
            // Each z-order change sends the same Layer5 notification after reordering.
            _shapes.GetZOrder().BringForward(this);
            SetShapeLayer(LayerKind.Layer5);
        }

        public void BringToFront()
        {
            Reset();
            _shapes.GetZOrder().BringToFront(this);
            SetShapeLayer(LayerKind.Layer5);
        }

        public void Delete()
        {
            Reset();
            // True marks a user delete, which notifies the worksheet; internal clean-up passes
            // false.
            RemoveShape(true);
        }

        internal void RemoveShape(bool isUserDelete)
        {
            // Detached from the worksheet before releasing parts, and the notification is sent
            // only for user deletes.
            Worksheet.DetachShape(this, isUserDelete);
            if (isUserDelete)
                Worksheet.NotifyShapeChanged(this, LayerKind.Layer1);
            if (_text != null)
                _text.Release();
            if (_chart != null)
                _chart.Release();
            if (_obj != null)
                _obj.Release();
            if (_properties != null)
            {
                // Each property item in the bag is released individually before the bag reference
                // is dropped.
                for (int i = 0; i < _properties.Count; i++)
                    _properties.GetAt(i).Release();
            }
            // The parent is saved because removing children can reach back into this shape.
            ShapeImpl parentGroup = _parentGroup;
            if (_childShapes != null && _childShapes.GetCount() != 0)
            {
                // Children are always removed from index 0 and the loop ends only when
                // _childShapes becomes null, so it relies on removing the last child clearing that
                // list.
                while (_childShapes != null)
                    _childShapes.GetAt(0).RemoveShape(isUserDelete);
            }
            else if (parentGroup != null)
            {
                // A child shape lowers the collection count, matching the increment in the
                // constructor, and then unlinks itself from its parent.
                _shapes.AdjustCount(-1);
                parentGroup.RemoveChildShape(this, isUserDelete);
            }
            else if (_shapes != null && _shapes.GetRoot() == this)
                _shapes.AdjustCount(-1);
            // All references are cleared so the detached shape holds nothing the worksheet still
            // owns.
            _parentGroup = null;
            _shapes = null;
            _childShapes = null;
            _properties = null;
            _obj = null;
            _chart = null;
            _text = null;
        }

        internal void CleanUp()
        {
            CommentText comment = _text as CommentText;
            // Unsupported shapes and comments whose CommentText is no longer valid are removed
            // without a user-delete notification; otherwise clean-up recurses into children.
            if (_unsupported || comment != null && !comment.IsValid())
            {
                RemoveShape(false);
                return;
            }
            if (_childShapes != null)
                _childShapes.CleanUp();
        }

        public void IncrementLeft(double increment)
        {
            Reset();
            // The new position is clamped at 0, so a large negative increment stops at the sheet
            // edge rather than going negative.
            Left = Math.Max(Left + increment, 0.0);
        }

        public void IncrementTop(double increment)
        {
            Reset();
            Top = Math.Max(Top + increment, 0.0);
        }

        public void ScaleHeight(double factor, bool useOriginalSize, ScaleFrom position)
        {
            Reset();
            // Top is read once and reused, and the later comparison is made against this same
            // value.
            double top = Top; // Save for rounding errors
            double newTop = top;
            double oldHeight = Height;
            // Heights are floored at 0.5 points, so a factor of 0 still leaves a tiny shape.
            double newHeight = Math.Max(oldHeight * factor, 0.5);
            double newWidth = 0.0;
            // For pictures, original size comes from the pixel crop and resolution: 300 pixels at
            // 96 dpi with factor 1 give 300 * 72 / 96 = 225 points.
            if (useOriginalSize && Type == ShapeType.Picture)
            {
                float height, width, horizontalResolution, verticalResolution;
                Worksheet.GetTextMetrics().GetPictureCrop(PictureFormat, out width, out height,
                    out horizontalResolution, out verticalResolution);
                newHeight = Math.Max(height * 72.0 / verticalResolution * factor, 0.5);
                // With aspect locked, the width is recomputed from the original pixels too, so
                // both sides are set explicitly below.
                if (LockAspectRatio)
                    newWidth = Math.Max(width * 72.0 / horizontalResolution * factor, 0.5);
            }
            // TopLeft keeps the top edge; Middle moves it up by half the growth (40 to 60 points
            // shifts it up 10); any other value keeps the bottom edge fixed.
            switch (position)
            {
                case ScaleFrom.TopLeft: break;
                case ScaleFrom.Middle: newTop -= ((newHeight - oldHeight) / 2); break;
                default: newTop -= (newHeight - oldHeight); break;
            }
            if (top != newTop)
                Top = newTop;
            // The aspect lock is turned off while both sides are set, because the Width setter
            // would otherwise rescale the height just computed; the previous lock state is then
            // restored.
            if (newWidth != 0)
            {
                bool lockAspectRatio = LockAspectRatio;
                LockAspectRatio = false;
                Height = newHeight;
                Width = newWidth;
                LockAspectRatio = lockAspectRatio;
            }
            else if (oldHeight != newHeight)
                Height = newHeight;
        }

        public void ScaleWidth(double factor, bool useOriginalSize, ScaleFrom position)
        {
            Reset();
            // Mirrors ScaleHeight on the horizontal axis, with the same 0.5-point floor and
            // ScaleFrom handling.
            double left = this.Left; // Save for rounding errors
            double newLeft = left;
            double oldWidth = this.Width;
            double newWidth = Math.Max(oldWidth * factor, 0.5);
            double newHeight = 0.0;
            // For pictures, the width is rebuilt from pixels as width * 72 / horizontal
            // resolution, and the height from the vertical resolution when aspect is locked.
            if (useOriginalSize && this.Type == ShapeType.Picture)
            {
                float height, width, horizontalResolution, verticalResolution;
                Worksheet.GetTextMetrics().GetPictureCrop(PictureFormat, out width, out height,
                    out horizontalResolution, out verticalResolution);
                newWidth = Math.Max(width * 72.0 / horizontalResolution * factor, 0.5);
                if (LockAspectRatio)
                    newHeight = Math.Max(height * 72.0 / verticalResolution * factor, 0.5);
            }
            switch (position)
            {
                case ScaleFrom.TopLeft: break;
                // Middle grows the shape equally left and right; any value other than TopLeft and
                // Middle keeps the right edge fixed.
                case ScaleFrom.Middle: newLeft -= ((newWidth - oldWidth) / 2); break;
                default: newLeft -= (newWidth - oldWidth); break;
            }
            if (left != newLeft)
                Left = newLeft;
            if (newHeight != 0)
            {
                // Both sides are written with the aspect lock off so neither setter overrides the
                // other's computed value.
                bool lockAspectRatio = LockAspectRatio;
                LockAspectRatio = false;
                Height = newHeight;
                Width = newWidth;
                LockAspectRatio = lockAspectRatio;
            }
            else if (oldWidth != newWidth)
                Width = newWidth;
        }

        public void Select(bool replace)
        {
            Reset();
            Worksheet2 worksheet = this.Worksheet;
            ((IWorksheetWindowInfo)worksheet.GetActiveWindow()).SetSelection(
                new ShapeRange(worksheet, this), replace);
        }

        public void SendBackward()
        {
            Reset();
            _shapes.GetZOrder().SendBackward(this);
            SetShapeLayer(LayerKind.Layer5);
        }

        public void SendToBack()
        {
            Reset();
            _shapes.GetZOrder().SendToBack(this);
            SetShapeLayer(LayerKind.Layer5);
        }

        internal ShapeImpl(Worksheet2 ws, ShapeCollection s, ShapeImpl group)
        {
            // The worksheet, owning collection and parent group are fixed at construction, and a
            // fresh property bag is bound to this shape.
            _worksheet = ws;
            _shapes = s;
            _parentGroup = group;
            _properties = new PropertyBag.Item(this);
            // Every shape built with a collection raises its count; RemoveShape lowers it again.
            if (s != null)
                s.AdjustCount(1);
        }

        internal ChildShapeList ChildShapes
        {
            // Read-only internal access, so no setter and no access check.
            get { return _childShapes; }
        }

        internal bool IsChild
        {
            // Read-only internal access, so no setter and no access check.
            get { return (_flags & ShapeFlags.IsChild) != 0; }
        }

        internal bool IsGroup
        {
            // Read-only internal access, so no setter and no access check.
            get { return (_flags & ShapeFlags.IsGroup) != 0; }
        }

        internal bool IsPatriarch
        {
            // Read-only internal access, so no setter and no access check.
            get { return (_flags & ShapeFlags.IsPatriarch) != 0; }
        }

        internal bool IsUnsupported
        {
            // Read-only internal access, so no setter and no access check.
            get { return _unsupported; }
        }

        internal ChildShapeList ParentShapes
        {
            // Read-only internal access, so no setter and no access check.
            get
            {
                // Top-level shapes use the collection's list as their sibling list; grouped shapes
                // use the parent's child list.
                if (_parentGroup == null)
                    return _shapes.GetChildShapes();
                return _parentGroup.ChildShapes;
            }
        }

        internal ShapeImpl Next
        {
            // Read-only internal access, so no setter and no access check.
            get { return _next; }
        }

        internal ShapeImpl Prev
        {
            // Read-only internal access, so no setter and no access check.
            get { return _prev; }
        }

        internal IShape TopLevelShape
        {
            // Read-only internal access, so no setter and no access check.
            get
            {
                ShapeImpl shape = this;
                // Climbs to the outermost group below the patriarch, so a shape nested two groups
                // deep yields the outer group, and a shape directly under the patriarch yields
                // itself.
                while (shape._parentGroup != null &&
                    !shape._parentGroup.IsPatriarch &&
                    shape._parentGroup.Type == ShapeType.Group)
                    shape = shape._parentGroup;
                return shape;
            }
        }

        internal ShapeKind _Type
        {
            // Read-only internal access, so no setter and no access check.
            get { return _type; }
        }

        public Worksheet2 Worksheet
        {
            // Read access doesn't require an access check.
            get { return _worksheet; }
        }

        public EvaluationContext Workbook
        {
            // Read access doesn't require an access check.
            get { return _worksheet.Context; }
        }

        public void Reset()
        {
            // Every public member calls this first; it runs the worksheet's shape access check.
            Worksheet.CheckShapeAccess();
        }

        internal bool HasStyle
        {
            get { return _style != null; }
        }

        internal ShapeImpl Clone(Worksheet2 ws, ShapeCollection shapes, ShapeImpl group, bool reallocObjID)
        {
            int newObjID = 0;
            // A new object id is drawn only when there is a drawing object and reallocation was
            // requested; otherwise 0 is passed to the object clone.
            if (_obj != null && reallocObjID)
                newObjID = ws.NextObjectId();
            int newShapeID = ws.NextShapeId();
            ShapeImpl newShape = new ShapeImpl(ws, shapes, group);
            newShape._shapeID = newShapeID;
            // Without a target collection the clone keeps the source's _id.
            newShape._id = (shapes != null) ? shapes.NextSpid() : _id;
            if (_chart != null)
                newShape._chart = _chart.Clone(ws, newShape);
            // Children are cloned into the new shape's own child list, linked to the target
            // group's child list when a target group is given.
            if (_childShapes != null)
                _childShapes.CloneInto(shapes, 
                    (group != null) ? group._childShapes : null, 
                    newShape, ref newShape._childShapes);
            if (_clientAnchor != null)
                newShape._clientAnchor = _clientAnchor.Clone(newShape);
            // The group anchor is created on the clone and its values copied, rather than shared.
            if (_groupAnchor != null)
                newShape.GetOrCreateGroupAnchor().CopyFrom(_groupAnchor);
            if (_obj != null)
                newShape._obj = _obj.Clone(newShape, newObjID);
            // Client data and flags are assigned directly, unlike the parts cloned through their
            // own Clone methods.
            newShape._clientData = _clientData;
            newShape._flags = _flags;
            if (_text != null)
                newShape._text = _text.Clone(newShape);
            // The bag made by the constructor is replaced with a fresh one and filled from the
            // source's properties.
            newShape._properties = new PropertyBag.Item(newShape);
            newShape._properties.CopyFrom(_properties);
            if (_style != null)
                newShape._style = new ShapeStyle(_style);

            newShape._type = _type;
            return newShape;
        }

        internal void ApplyToChildren(ShapeCollection s, ShapeImpl grp, int startRow, int startCol, int endRow, int endCol,
            int xDiff, int yDiffBetweenMasterAndOtherComment,
            int yDiffInRows, int yDiffInHeight, bool isLast)
        {
            // Only groups do work here; the row, column and offset arguments are forwarded
            // unchanged to the child list.
            if (_childShapes != null)
                _childShapes.ApplyToChildren(s, grp, startRow, startCol, endRow, endCol,
                    xDiff, yDiffBetweenMasterAndOtherComment,
                    yDiffInRows, yDiffInHeight, isLast);
        }

        internal void CollectChildAnchors(int xDiff, int yDiff, int xRatioTo4096,
            int yRatioTo4096, ref List<AnchorBounds> grpBounds)
        {
            // Gathers child anchor bounds into the caller's list, scaled by the given offsets and
            // ratios; shapes without children add nothing.
            if (_childShapes != null)
                _childShapes.CollectChildAnchors(xDiff, yDiff, xRatioTo4096, yRatioTo4096, ref grpBounds);
        }

        internal bool IsNamed(string objName)
        {
            // Compares against the effective name, so a shape with no stored name can still match
            // its generated default name such as "Oval 3".
            return Worksheet.GetNameComparer().NamesEqual(Name, objName);
        }

        internal ShapeImpl FindByObjId(int objectID)
        {
            // Depth-first: this shape is checked before its children, and null is returned when
            // nothing in the subtree matches.
            if (ObjID == objectID)
                return this;
            if (_childShapes != null)
                return _childShapes.FindByObjId(objectID);
            return null;
        }

        internal ShapeImpl FindByMsoId(int msoID)
        {
            // Same depth-first search as FindByObjId, keyed on MsoID.
            if (MsoID == msoID)
                return this;
            if (_childShapes != null)
                return _childShapes.FindByMsoId(msoID);
            return null;
        }

        internal void Accept(BondFunctions.NodeVisitor ctx)
        {
            // Children are visited first, then the drawing object, chart, client anchor and text
            // body, skipping any that are absent.
            if (_childShapes != null)
                _childShapes.Accept(ctx);
            if (_obj != null)
                _obj.Accept(ctx);
            if (_chart != null)
                _chart.Accept(ctx);
            if (_clientAnchor != null)
                _clientAnchor.Accept(ctx);
            if (_text != null)
                _text.Accept(ctx, Worksheet);
        }

        internal void ForEachShape(Action<ShapeImpl> action)
        {
            // Post-order: the action runs on every descendant before this shape, so a group sees
            // its children already processed.
            if (_childShapes != null)
                _childShapes.ForEachShape(action);
            action(this);
        }

        internal void ReleaseHandles()
        {
            // Only the drawing object and chart hold handles; text and anchors are not touched
            // here.
            if (_obj != null)
                _obj.ReleaseHandles();
            if (_chart != null)
                _chart.ReleaseHandles();
        }

        internal IComment FindComment(int row, int column)
        {
            // Matches only when this shape's own text is a comment anchored at exactly the given
            // cell.
            CommentText comment = _text as CommentText;
            if (comment != null && comment.GetRow() == row && comment.GetColumn() == column)
                return comment;
            return null;
        }

        internal bool IsComment
        {
            get { return Note != null; }
        }

        internal bool IsNoteInRange(int top, int left, int bottom, int right)
        {
            CommentText comment = Note;
            if (comment != null)
            {
                int row = comment.GetRow();
                int column = comment.GetColumn();
                // Bounds are inclusive on all four sides: a note at row 5, column 2 matches top 5,
                // bottom 5, left 2, right 2.
                return (row >= top && row <= bottom && column >= left && column <= right);
            }
            return false;
        }

        internal void DeleteNotesInRange(int top, int left, int bottom, int right)
        {
            if (IsNoteInRange(top, left, bottom, right))
            {
                // Uses the public Delete, so the access check runs and the removal counts as a
                // user delete.
                Delete();
            }
        }

        internal void CheckNoteVisibility(int top, int left, int bottom, int right, 
            ref bool anyVisible, ref bool anyInvisible)
        {
            // The flags are only ever set to true, never cleared, so callers start both at false
            // and can fold many shapes into one answer.
            if (IsNoteInRange(top, left, bottom, right))
            {
                if (_text.GetComment().Visible)
                    anyVisible = true;
                else
                    anyInvisible = true;
            }
        }

        internal void CollectComments(ref Range2 range, 
            ref Dictionary<Cell, CommentText> unseenComments, bool showOfficeComments)
        {
            if (IsNoteInRange(range.FirstRow(), range.FirstColumn(), range.LastRow(), range.LastColumn()))
            {
                // The dictionary is created lazily, so it stays null when no comment falls in
                // range.
                if (unseenComments == null)
                    unseenComments = new Dictionary<Cell, CommentText>();
                CommentText commentImpl = _text.GetComment();
                // Dictionary.Add throws if two comments share the same cell.
                unseenComments.Add(new Cell(
                    commentImpl.GetRow(), commentImpl.GetColumn()), commentImpl);
                if (commentImpl.Visible)
                {
                    ClientAnchor shapeClientImpl = ((ShapeImpl)commentImpl.Shape)._clientAnchor;
                    // For visible comments, showOfficeComments locks the anchor's rows and
                    // columns; otherwise they are reset.
                    if (showOfficeComments)
                    {
                        shapeClientImpl.SetRowsLocked(true);
                        shapeClientImpl.SetColumnsLocked(true);
                    }
                    else
                    {
                        shapeClientImpl.ResetRows();
                        shapeClientImpl.ResetColumns();
                    }
                }
            }
        }

        internal void SetNoteVisible(int top, int left, int bottom, int right, bool visible)
        {
            if (IsNoteInRange(top, left, bottom, right))
            {
                _text.GetComment().Visible = visible;
            }
        }

        ITextBody IShapeSet.GetShapeEntry(int hint)
        {
            // The hint is ignored; the shape's single text body is returned, created on first use.
            return GetOrCreateText();
        }

        internal ITextBody GetOrCreateText()
        {
            if (_text != null)
                return _text;
            // The body is created with no text on first request and cached for later calls.
            return _text = new ITextBody(this, (string)null);
        }

        internal bool HasChildrenOrWrapping()
        {
            // True when any descendant reports children or wrapping, or when this shape's own
            // client anchor wraps.
            return (_childShapes != null && _childShapes.HasChildrenOrWrapping()) ||
                (_clientAnchor != null && _clientAnchor.IsWrapping());
        }

        internal void ApplyToAnchors(int top, int left, int bottom, int right,
            bool allowCopiedRowsHeightChange, bool allowCopiedColsWidthChange,
            bool isCopiedCells)
        {
            // Children are adjusted before this shape's own anchor, with the same range and flags.
            if (_childShapes != null)
                _childShapes.ApplyToAnchors(top, left, bottom, right,
                    allowCopiedRowsHeightChange, allowCopiedColsWidthChange,
                    isCopiedCells);
            if (_clientAnchor != null)
                _clientAnchor.ApplyToAnchors(top, left, bottom, right,
                    allowCopiedRowsHeightChange, allowCopiedColsWidthChange,
                    isCopiedCells);
        }

        internal ChartObject GetOrCreateChart()
        {
            if (_chart != null)
                return _chart;
            // The chart is created on first use and cached in _chart.
            return _chart = new ChartObject(Worksheet, this);
        }

        internal ChildShapeList EnsureChildShapes(ChildShapeList parentShapes)
        {
            if (_childShapes != null)
                return _childShapes;
            // The ChildShapeList constructor stores itself into _childShapes through the ref
            // argument; the value of the new expression is not used.
            new ChildShapeList(Worksheet, parentShapes, ref _childShapes);
            return _childShapes;
        }

        internal void UpdateLayout(IShapeLayouter layouter, TextMetricsBase metrics, 
            bool isLive, ref Range2 currentAreaMap, ref Range2 updateArea)
        {
            // Only anchored shapes are laid out here; group children are reached through their
            // parent's LayoutChildren call below.
            if (_clientAnchor == null)
                return;
            // Cells and bounds are refreshed first so the row and column extents read next are
            // current.
            _clientAnchor.UpdateCells();
            _clientAnchor.UpdateBounds();
            int shapeFirstRow = _clientAnchor.FirstRow();
            int shapeLastRow = _clientAnchor.LastRow();
            int shapeFirstColumn = _clientAnchor.FirstColumn();
            int shapeLastColumn = _clientAnchor.LastColumn();
            bool overlaps = false;
            CommentText commentImpl = this.Note;
            Range2 noteRange = default(Range2);
            if (commentImpl != null)
            {
                int row = commentImpl.GetRow();
                int column = commentImpl.GetColumn();
                // A note whose cell sits in a hidden row or column is skipped entirely.
                if (Worksheet.IsHiddenRow(row) || Worksheet.IsHiddenColumn(column))
                    return;
                noteRange = new Range2(row, column);
                // The note's cell is widened to its merged area, and the test rectangle also
                // covers the shape box, so a note is laid out when either its cell or its box is
                // in view.
                Worksheet.ExpandToMerged(ref noteRange);
                Range2 bnds = noteRange;
                bnds.ExpandToRect(shapeFirstRow, shapeFirstColumn, shapeLastRow, shapeLastColumn);
                if (currentAreaMap.OverlapsRange(bnds))
                {
                    layouter.ApplyLayout(this, noteRange);
                    overlaps = true;
                }
            }
            // A popped-up shape is drawn even when hidden or not live, and even when its box lies
            // outside the area.
            PopupState poppedUp = this.PoppedUp;
            bool isPoppedUp = poppedUp != PopupState.None;
            if (isPoppedUp || (isLive && !Hidden))
            {
                if (isPoppedUp || overlaps || currentAreaMap.OverlapsBox(shapeFirstRow, 
                    shapeFirstColumn, shapeLastRow, shapeLastColumn))
                {
                    int actualLeft, actualTop, actualWidth, actualHeight, recPageWidth, recPageHeight;
                    // Bounds are computed relative to the first row and column of the current
                    // area.
                    _clientAnchor.GetBounds(metrics, Worksheet, currentAreaMap.FirstRow(), 
                        currentAreaMap.FirstColumn(), out actualLeft, out actualTop, out actualWidth, 
                        out actualHeight, out recPageWidth, out recPageHeight);
                    // A comment popped up beside its cell is repositioned 9 points right of the
                    // note range's last column and 5 points above its row, and is skipped when its
                    // note did not overlap the area.
                    if (poppedUp == PopupState.WithSameRowColumn && commentImpl != null)
                    {
                        if (!overlaps)
                            return;
                        actualLeft = metrics.GetCellOffsetAlt(Worksheet, currentAreaMap.FirstColumn(), noteRange.LastColumn() + 1) + metrics.PointsToMarginUnits(9.0);
                        actualTop = metrics.GetCellOffset(Worksheet, currentAreaMap.FirstRow(), commentImpl.GetRow()) + metrics.PointsToColumnUnits(-5.0);
                    }
                    double lineStroke = _properties.GetLine().GetWeight();
                    // Stroke size is the line weight in layout units plus one; the outer rectangle
                    // is shifted up-left by half the stroke and grown by the full stroke, so
                    // weight 3 units gives a stroke of 4, a shift of 2 and 4 extra units.
                    int strokeWidth = metrics.PointsToMarginUnits(lineStroke) + 1;
                    int strokeHeight = metrics.PointsToColumnUnits(lineStroke) + 1;
                    int correctedLeft = actualLeft - strokeWidth / 2;
                    int correctedTop = actualTop - strokeHeight / 2;
                    recPageWidth += strokeWidth;
                    recPageHeight += strokeHeight;
                    // Empty outer rectangles are skipped unless the note overlaps, so a zero-size
                    // comment shape still gets laid out.
                    if ((recPageWidth > 0 && recPageHeight > 0) || overlaps)
                    {
                        BorderStyle area = new BorderStyle(actualLeft, actualTop, actualWidth, actualHeight);
                        BorderStyle exc = new BorderStyle(correctedLeft, correctedTop, recPageWidth, recPageHeight);
                        layouter.LayoutShape(metrics, this, area, exc);
                        // Children are laid out against the same inner area rectangle as their
                        // group.
                        if (_childShapes != null)
                            _childShapes.LayoutChildren(layouter, metrics, ref area);
                    }
                }
            }
        }
    }
}
