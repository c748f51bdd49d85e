/*
 * Exposes the text frame settings of one or more shapes as single values. Getters read the first
 * shape, and setters write the value to every shape. Each ...Defined property reports whether the
 * shapes agree on that setting. Public members call Validate, which resets the shape set, and
 * EnsureReady before touching any shape. Property-bag settings go through ShapeList and
 * ShapeFillHelper. Alignment, lock and orientation go through the text body from GetShape and end
 * with one SetShapeLayer call. Character access needs exactly one shape.
 */
using System;

internal class ShapeTextFrame : SpreadsheetGear.Shapes.ITextFrame
{
	public bool AutoMargins
	{
		get
		{
			Validate();
			EnsureReady();
			// Only the first shape is read. AutoMarginsDefined tells whether the value holds for
			// the whole list.
			return ShapeList.Item2(0).Properties.GetBit(GradientStopHelpers.PropertyId.TextBooleanProperties, 8, 16);
		}
		set
		{
			Validate();
			EnsureReady();
			// Writes the flag into every shape's properties and applies each with
			// ScopeKind.Changed.
			ShapeFillHelper.ApplyToAll(ShapeList, GradientStopHelpers.PropertyId.TextBooleanProperties, 8, value, ScopeKind.Changed);
		}
	}

	public bool AutoMarginsDefined
	{
		get
		{
			Validate();
			EnsureReady();
			// Checks the same flag pair over the whole list instead of comparing values one by one
			// here.
			return ShapeFillHelper.AllMatchFlags(ShapeList, GradientStopHelpers.PropertyId.TextBooleanProperties, 8, 16);
		}
	}

	public bool AutoSize
	{
		get
		{
			Validate();
			EnsureReady();
			return ShapeList.Item2(0).Properties.GetAutoSize();
		}
		set
		{
			Validate();
			EnsureReady();
			ISelectableShapeCollection shapeList = ShapeList;
			// Unlike the margin setters, each shape is updated and applied one at a time in this
			// loop.
			for (int i = 0; i < shapeList.Count; i++)
			{
				DrawingContainer.ShapeImpl shapeImpl = shapeList.Item2(i);
				shapeImpl.Properties.SetAutoSize(value);
				shapeImpl.Apply(ScopeKind.Changed);
			}
		}
	}

	public bool AutoSizeDefined
	{
		get
		{
			Validate();
			EnsureReady();
			return ShapeFillHelper.AllMatchFlags(ShapeList, GradientStopHelpers.PropertyId.TextBooleanProperties, 2, 16);
		}
	}

	/// <summary>
	/// The set every member works on. ShapeList views it as ISelectableShapeCollection, and
	/// GetShape reads text bodies from it.
	/// </summary>
	private IShapeSet shapes;

	internal void Validate()
	{
		shapes.Reset();
	}

	private double GetMargin(GradientStopHelpers.PropertyId propertyId)
	{
		EnsureReady();
		// Raw stored values are turned into points, and SetMargin converts back with FromPoints,
		// so callers work in points throughout.
		return GradientStopHelpers.ToPoints(ShapeList.Item2(0).Properties.GetProperty(propertyId).RawValue());
	}

	private void SetMargin(GradientStopHelpers.PropertyId propertyId, double value)
	{
		EnsureReady();
		ShapeFillHelper.ApplyToAll(ShapeList, propertyId, GradientStopHelpers.FromPoints(value), ScopeKind.Changed);
	}

	private bool IsMarginDefined(GradientStopHelpers.PropertyId propertyId)
	{
		EnsureReady();
		// A margin counts as defined when the shapes share the property, as AllShareIndex decides.
		return ShapeFillHelper.AllShareIndex(ShapeList, propertyId);
	}

	public double MarginTop
	{
		get
		{
			Validate();
			return GetMargin(GradientStopHelpers.PropertyId.TextTop);
		}
		set
		{
			Validate();
			SetMargin(GradientStopHelpers.PropertyId.TextTop, value);
		}
	}

	public bool MarginTopDefined
	{
		get
		{
			Validate();
			return IsMarginDefined(GradientStopHelpers.PropertyId.TextTop);
		}
	}

	public double MarginLeft
	{
		get
		{
			Validate();
			return GetMargin(GradientStopHelpers.PropertyId.TextLeft);
		}
		set
		{
			Validate();
			SetMargin(GradientStopHelpers.PropertyId.TextLeft, value);
		}
	}

	public bool MarginLeftDefined
	{
		get
		{
			Validate();
			return IsMarginDefined(GradientStopHelpers.PropertyId.TextLeft);
		}
	}

	public double MarginBottom
	{
		get
		{
			Validate();
			return GetMargin(GradientStopHelpers.PropertyId.TextBottom);
		}
		set
		{
			Validate();
			SetMargin(GradientStopHelpers.PropertyId.TextBottom, value);
		}
	}

	public bool MarginBottomDefined
	{
		get
		{
			Validate();
			return IsMarginDefined(GradientStopHelpers.PropertyId.TextBottom);
		}
	}

	public double MarginRight
	{
		get
		{
			Validate();
			return GetMargin(GradientStopHelpers.PropertyId.TextRight);
		}
		set
		{
			Validate();
			SetMargin(GradientStopHelpers.PropertyId.TextRight, value);
		}
	}

	public bool MarginRightDefined
	{
		get
		{
			Validate();
			return IsMarginDefined(GradientStopHelpers.PropertyId.TextRight);
		}
	}

	public SpreadsheetGear.HAlign HorizontalAlignment
	{
		get
		{
			Validate();
			EnsureReady();
			return GetShape(0).GetHorizontalAlignment();
		}
		set
		{
			Validate();
			EnsureReady();
			// Every shape is set first, then SetShapeLayer runs once with Value2 for the whole
			// set.
			for (int i = 0; i < shapes.Count; i++)
			{
				GetShape(i).SetHorizontalAlignment(value);
			}
			shapes.SetShapeLayer(DrawingContainer.ShapeAction.Value2);
		}
	}

	internal ITextBody GetShape(int index)
	{
		return shapes.GetShapeEntry(index);
	}

	public bool HorizontalAlignmentDefined
	{
		get
		{
			Validate();
			EnsureReady();
			// Each shape is compared with the first. With a single shape the loop never runs and
			// the result is true.
			SpreadsheetGear.HAlign hAlign = GetShape(0).GetHorizontalAlignment();
			for (int i = 1; i < shapes.Count; i++)
			{
				if (hAlign != GetShape(i).GetHorizontalAlignment())
				{
					return false;
				}
			}
			return true;
		}
	}

	public bool LockText
	{
		get
		{
			Validate();
			EnsureReady();
			return GetShape(0).GetLockText();
		}
		set
		{
			Validate();
			EnsureReady();
			for (int i = 0; i < shapes.Count; i++)
			{
				GetShape(i).SetLockText(value);
			}
			// Lock changes finish with Value4, while the alignment and orientation setters use
			// Value2.
			shapes.SetShapeLayer(DrawingContainer.ShapeAction.Value4);
		}
	}

	public bool LockTextDefined
	{
		get
		{
			Validate();
			EnsureReady();
			bool flag = GetShape(0).GetLockText();
			for (int i = 1; i < shapes.Count; i++)
			{
				if (flag != GetShape(i).GetLockText())
				{
					return false;
				}
			}
			return true;
		}
	}

	public SpreadsheetGear.Shapes.TextOrientation Orientation
	{
		get
		{
			Validate();
			EnsureReady();
			return GetShape(0).GetOrientation();
		}
		set
		{
			Validate();
			EnsureReady();
			int count = shapes.Count;
			for (int i = 0; i < count; i++)
			{
				GetShape(i).SetOrientation(value);
			}
			shapes.SetShapeLayer(DrawingContainer.ShapeAction.Value2);
		}
	}

	public bool OrientationDefined
	{
		get
		{
			Validate();
			EnsureReady();
			// Agreement is judged on the TextFlow property rather than by comparing GetOrientation
			// results.
			return ShapeFillHelper.AllShareIndex(ShapeList, GradientStopHelpers.PropertyId.TextFlow);
		}
	}

	public SpreadsheetGear.VAlign VerticalAlignment
	{
		get
		{
			Validate();
			EnsureReady();
			return GetShape(0).GetVerticalAlignment();
		}
		set
		{
			Validate();
			EnsureReady();
			for (int i = 0; i < shapes.Count; i++)
			{
				GetShape(i).SetVerticalAlignment(value);
			}
			shapes.SetShapeLayer(DrawingContainer.ShapeAction.Value2);
		}
	}

	public bool VerticalAlignmentDefined
	{
		get
		{
			Validate();
			EnsureReady();
			SpreadsheetGear.VAlign vAlign = GetShape(0).GetVerticalAlignment();
			for (int i = 1; i < shapes.Count; i++)
			{
				if (vAlign != GetShape(i).GetVerticalAlignment())
				{
					return false;
				}
			}
			return true;
		}
	}

	public SpreadsheetGear.ICharacters Characters
	{
		get
		{
			Validate();
			EnsureReady();
			EnsureSingleShape();
			// Covers the text from start 0 with length 32767, on the only shape.
			return new TextCharacters(GetShape(0), 0, 32767);
		}
	}

	public SpreadsheetGear.ICharacters GetCharacters(int start, int length)
	{
		Validate();
		EnsureReady();
		EnsureSingleShape();
		// Start and length are passed to TextCharacters unchecked at this point.
		return new TextCharacters(GetShape(0), start, length);
	}

	internal ShapeTextFrame(IShapeSet shapes)
	{
		this.shapes = shapes;
	}

	private void EnsureSingleShape()
	{
		// Zero shapes fail here as well, since the count must be exactly one.
		if (shapes.Count != 1)
		{
			throw new InvalidOperationException("Invalid operation for IShapeRange with multiple shapes.");
		}
	}

	internal void EnsureReady()
	{
	}

	private ISelectableShapeCollection ShapeList
	{
		get
		{
			// The set must also be a selectable shape collection for Item2 and the ShapeFillHelper
			// calls. A null set ends in InvalidOperationException.
			ISelectableShapeCollection shapeList = (ISelectableShapeCollection)shapes;
			if (shapeList != null)
			{
				return shapeList;
			}
			throw new InvalidOperationException();
		}
	}
}
