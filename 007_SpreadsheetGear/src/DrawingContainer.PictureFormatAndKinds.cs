/*
 * Exposes a picture shape's crop, brightness, contrast and transparency-colour settings by reading
 * and writing entries in the owning shape's property store. It also defines small helper types and
 * enums used for shape matching, anchoring, image formats and shape flags. ShapeMatch either
 * deletes its target shape or moves it into the worksheet's shape collection at a saved position.
 * IndexPair pairs a settable index with a count that changes only through Increment.
 */
using System;
using System.Data;
using SpreadsheetGear.Drawing;
using SpreadsheetGear.Shapes;
internal partial class DrawingContainer : IScopeApplier
{
	internal partial class ShapeImpl : SpreadsheetGear.Shapes.IShape, ISelectableShapeCollection, IShapeCollection, IScopeApplier, ITextBody.IShapeHost, IShapeSet
	{
		internal partial class PictureFormatImpl : SpreadsheetGear.Shapes.IPictureFormat
		{
			/// <summary>
			/// The four crop values, Brightness and Contrast share one pattern: each calls
			/// VerifyShape, then the getter evaluates the stored property as a double and the
			/// setter stores the given value unchanged.
			/// </summary>
			public double CropLeft
			{
				get
				{
					VerifyShape();
					return shape._properties.EvaluateAsDoubleValue(GradientStopHelpers.PropertyId.CropLeft);
				}
				set
				{
					VerifyShape();
					shape._properties.SetValue(GradientStopHelpers.PropertyId.CropLeft, value);
				}
			}
			public double CropTop
			{
				get
				{
					VerifyShape();
					return shape._properties.EvaluateAsDoubleValue(GradientStopHelpers.PropertyId.CropTop);
				}
				set
				{
					VerifyShape();
					shape._properties.SetValue(GradientStopHelpers.PropertyId.CropTop, value);
				}
			}
			public double CropRight
			{
				get
				{
					VerifyShape();
					return shape._properties.EvaluateAsDoubleValue(GradientStopHelpers.PropertyId.CropRight);
				}
				set
				{
					VerifyShape();
					shape._properties.SetValue(GradientStopHelpers.PropertyId.CropRight, value);
				}
			}
			public double CropBottom
			{
				get
				{
					VerifyShape();
					return shape._properties.EvaluateAsDoubleValue(GradientStopHelpers.PropertyId.CropBottom);
				}
				set
				{
					VerifyShape();
					shape._properties.SetValue(GradientStopHelpers.PropertyId.CropBottom, value);
				}
			}
			public double Brightness
			{
				get
				{
					VerifyShape();
					return shape._properties.EvaluateAsDoubleValue(GradientStopHelpers.PropertyId.Brightness);
				}
				set
				{
					VerifyShape();
					shape._properties.SetValue(GradientStopHelpers.PropertyId.Brightness, value);
				}
			}
			public double Contrast
			{
				get
				{
					VerifyShape();
					return shape._properties.EvaluateAsDoubleValue(GradientStopHelpers.PropertyId.Contrast);
				}
				set
				{
					VerifyShape();
					shape._properties.SetValue(GradientStopHelpers.PropertyId.Contrast, value);
				}
			}
			public SpreadsheetGear.Shapes.PictureColorType ColorType
			{
				get
				{
					return SpreadsheetGear.Shapes.PictureColorType.Automatic;
				}
				set
				{
				}
			}
			/// <summary>
			/// Reading resolves the stored colour against the shape's palette, and writing first
			/// converts it with GradientStopHelpers.FromColor, so the stored form is not the public
			/// Color.
			/// </summary>
			public SpreadsheetGear.Color TransparencyColor
			{
				get
				{
					VerifyShape();
					return shape._properties.GetColor(shape._properties.Palette(), GradientStopHelpers.PropertyId.TransparentColor);
				}
				set
				{
					VerifyShape();
					shape._properties.SetValue(GradientStopHelpers.PropertyId.TransparentColor, GradientStopHelpers.FromColor(value));
				}
			}
			/// <summary>
			/// Returns null when the shape has no PictureData property, so callers must handle a
			/// missing image.
			/// </summary>
			internal DrawingContainer.CachedImage GetPictureData()
			{
				GradientStopHelpers by = shape._properties.Find(GradientStopHelpers.PropertyId.PictureData);
				if (by != null)
				{
					return by.GetImage();
				}
				return null;
			}
			/// <summary>
			/// Every accessor here except ColorType calls this first, so shape.Reset runs before
			/// any read or write of the property store.
			/// </summary>
			internal void VerifyShape()
			{
				shape.Reset();
			}
		}
		/// <summary>
		/// Pairs a source and a target shape with the child-list position where the target is to be
		/// inserted.
		/// </summary>
		internal class ShapeMatch
		{
			private DrawingContainer.ShapeImpl source;
			private DrawingContainer.ShapeImpl target;
			private int insertIndex;
			internal ShapeMatch(DrawingContainer.ShapeImpl A_0, DrawingContainer.ShapeImpl A_1, int A_2)
			{
				source = A_0;
				target = A_1;
				insertIndex = A_2;
			}
			internal void Refresh()
			{
				target.Delete(false);
			}
			/// <summary>
			/// The target's _shapes and _parentGroup are pointed at the worksheet's collection and
			/// its group root before InsertShape, so the target already refers to its new owner
			/// when it joins the child list.
			/// </summary>
			internal void MoveToGroup()
			{
				source.Delete();
				DrawingContainer.ShapeImpl.ShapeCollection by = target.Worksheet.GetShapeCollection();
				target._shapes = by;
				target._parentGroup = by.EnsureGroupRoot();
				by.AdjustNesting(1);
				by.GetChildList().InsertShape(target, insertIndex);
			}
		}
		/// <summary>
		/// Mask shows that only the two low bits are used. TwoCell is 0, OneCell is 2 and Absolute
		/// is 3, while the value 1 has no anchoring name.
		/// </summary>
		[Flags()]
		internal enum AnchorKind : short
		{
			None = 0,
			Bit0 = 1,
			Bit1 = 2,
			Bits01 = 3,
			Mask = 3,
			Bit1Alias = 2,
			Clear = 0,
			AllBits = 3,
			TwoCell = None,
			OneCell = Bit1,
			Absolute = Bits01
		}
		/// <summary>
		/// None and Hidden are both 0, so a comparison against either matches both.
		/// </summary>
		internal enum ChangeKind : int
		{
			Value0,
			Value1,
			Value2,
			None = Value0,
			Hidden = Value0,
			Shown = Value1,
			WithSameRowColumn = Value2
		}
	}
	/// <summary>
	/// Count changes only through Increment, which adds its argument. For example, IndexPair(5, 2)
	/// followed by Increment(3) has a count of 5, and a negative argument lowers the count.
	/// </summary>
	internal class IndexPair
	{
		private int index;
		private int count;
		internal int Index()
		{
			return index;
		}
		internal void Index(int A_0)
		{
			index = A_0;
		}
		internal int Count()
		{
			return count;
		}
		internal IndexPair(int A_0, int A_1)
		{
			index = A_0;
			count = A_1;
		}
		internal void Increment(int A_0)
		{
			count += A_0;
		}
	}
	internal enum ToggleState : byte
	{
		Value0,
		Value1
	}
	/// <summary>
	/// The first two values have no format name, and Emf through Dib take the values 2 to 7.
	/// </summary>
	internal enum ImageKind : byte
	{
		Value0 = 0,
		Value1,
		Value2,
		Value3,
		Value4,
		Value5,
		Value6,
		Value7,
		Emf = Value2,
		Wmf = Value3,
		Pict = Value4,
		Jpeg = Value5,
		Png = Value6,
		Dib = Value7
	}
	internal enum ShapeTypeCode
	{
		Value0 = 0,
		Value1,
		Value2,
		Value3,
		Value4,
		Value5,
		Value6,
		Value7,
		Value8,
		Value9
	}
	/// <summary>
	/// Option0 to Option9 alias Value0 to Value9, and Value10 has no Option alias.
	/// </summary>
	internal enum ShapeAction
	{
		Value0 = 0,
		Value1,
		Value2,
		Value3,
		Value4,
		Value5,
		Value6,
		Value7,
		Value8,
		Value9,
		Value10,
		Option0 = Value0,
		Option1 = Value1,
		Option2 = Value2,
		Option3 = Value3,
		Option4 = Value4,
		Option5 = Value5,
		Option6 = Value6,
		Option7 = Value7,
		Option8 = Value8,
		Option9 = Value9
	}
	internal enum FillMode
	{
		Value0 = 0,
		Value1,
		Value2,
		Value3
	}
	internal enum AlignmentMode
	{
		Value0 = 0,
		Value1,
		Value2,
		Value3,
		Value4
	}
	/// <summary>
	/// Named aliases cover only bits 1, 2, 4, 64, 128, 512 and 2048. The flags combine by bitwise
	/// OR, so Group | FlipVertical is 129.
	/// </summary>
	[Flags()]
	internal enum ShapeFlags
	{
		Value1 = 1,
		Value2 = 2,
		Value4 = 4,
		Value8 = 8,
		Value16 = 16,
		Value32 = 32,
		Value64 = 64,
		Value128 = 128,
		Value256 = 256,
		Value512 = 512,
		Value1024 = 1024,
		Value2048 = 2048,
		Group = Value1,
		Child = Value2,
		Patriarch = Value4,
		FlipHorizontal = Value64,
		FlipVertical = Value128,
		HaveAnchor = Value512,
		HaveShapeType = Value2048
	}
	internal enum ConnectorMode
	{
		Value0,
		Value1,
		Value2,
		Value3,
		Value4
	}
	/// <summary>
	/// Op0 to Op202 give 203 consecutive values. None, Line, PictureFrame, HostControl and TextBox
	/// alias 0, 20, 75, 201 and 202.
	/// </summary>
	internal enum ShapeKind
	{
		Op0,
		Op1,
		Op2,
		Op3,
		Op4,
		Op5,
		Op6,
		Op7,
		Op8,
		Op9,
		Op10,
		Op11,
		Op12,
		Op13,
		Op14,
		Op15,
		Op16,
		Op17,
		Op18,
		Op19,
		Op20,
		Op21,
		Op22,
		Op23,
		Op24,
		Op25,
		Op26,
		Op27,
		Op28,
		Op29,
		Op30,
		Op31,
		Op32,
		Op33,
		Op34,
		Op35,
		Op36,
		Op37,
		Op38,
		Op39,
		Op40,
		Op41,
		Op42,
		Op43,
		Op44,
		Op45,
		Op46,
		Op47,
		Op48,
		Op49,
		Op50,
		Op51,
		Op52,
		Op53,
		Op54,
		Op55,
		Op56,
		Op57,
		Op58,
		Op59,
		Op60,
		Op61,
		Op62,
		Op63,
		Op64,
		Op65,
		Op66,
		Op67,
		Op68,
		Op69,
		Op70,
		Op71,
		Op72,
		Op73,
		Op74,
		Op75,
		Op76,
		Op77,
		Op78,
		Op79,
		Op80,
		Op81,
		Op82,
		Op83,
		Op84,
		Op85,
		Op86,
		Op87,
		Op88,
		Op89,
		Op90,
		Op91,
		Op92,
		Op93,
		Op94,
		Op95,
		Op96,
		Op97,
		Op98,
		Op99,
		Op100,
		Op101,
		Op102,
		Op103,
		Op104,
		Op105,
		Op106,
		Op107,
		Op108,
		Op109,
		Op110,
		Op111,
		Op112,
		Op113,
		Op114,
		Op115,
		Op116,
		Op117,
		Op118,
		Op119,
		Op120,
		Op121,
		Op122,
		Op123,
		Op124,
		Op125,
		Op126,
		Op127,
		Op128,
		Op129,
		Op130,
		Op131,
		Op132,
		Op133,
		Op134,
		Op135,
		Op136,
		Op137,
		Op138,
		Op139,
		Op140,
		Op141,
		Op142,
		Op143,
		Op144,
		Op145,
		Op146,
		Op147,
		Op148,
		Op149,
		Op150,
		Op151,
		Op152,
		Op153,
		Op154,
		Op155,
		Op156,
		Op157,
		Op158,
		Op159,
		Op160,
		Op161,
		Op162,
		Op163,
		Op164,
		Op165,
		Op166,
		Op167,
		Op168,
		Op169,
		Op170,
		Op171,
		Op172,
		Op173,
		Op174,
		Op175,
		Op176,
		Op177,
		Op178,
		Op179,
		Op180,
		Op181,
		Op182,
		Op183,
		Op184,
		Op185,
		Op186,
		Op187,
		Op188,
		Op189,
		Op190,
		Op191,
		Op192,
		Op193,
		Op194,
		Op195,
		Op196,
		Op197,
		Op198,
		Op199,
		Op200,
		Op201,
		Op202,
		None = Op0,
		Line = Op20,
		PictureFrame = Op75,
		HostControl = Op201,
		TextBox = Op202
	}
}
