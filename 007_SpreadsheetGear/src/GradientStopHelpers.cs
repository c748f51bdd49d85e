using System;
using System.Collections.Generic;

/// <summary>
/// One property of a shape's property table (an OfficeArt FOPTE): its id and 32-bit value, or,
/// for a complex property, its bytes; a picture property refers to an entry of the workbook's
/// picture store. Item is the table itself, PropertyTable reads and writes it in the binary drawing
/// stream, StopPosition is the 16.16 fixed-point form the table keeps fractions in.
/// </summary>
internal sealed class GradientStopHelpers
{
	/// <summary>
	/// Property ids as the binary drawing format numbers them. Some have a second name the
	/// callers use for the same property.
	/// </summary>
	internal enum PropertyId : ushort
	{
		ProtectionBooleans = 0x007F,
		TextId = 0x0080,
		TextLeft = 0x0081,
		TextTop = 0x0082,
		TextRight = 0x0083,
		TextBottom = 0x0084,
		WrapText = 0x0085,
		AnchorText = 0x0087,
		TextFlow = 0x0088,
		FontRotation = 0x0089,
		TextDirection = 0x008B,
		TextBooleans = 0x00BF,
		TextBooleanProperties = 0x00BF,
		CropTop = 0x0100,
		CropBottom = 0x0101,
		CropLeft = 0x0102,
		CropRight = 0x0103,
		Pib = 0x0104,
		PictureData = 0x0104,
		PictureId = 0x0104,
		PibName = 0x0105,
		PibFlags = 0x0106,
		TransparentColor = 0x0107,
		Contrast = 0x0108,
		Brightness = 0x0109,
		BlipBooleans = 0x013F,
		Adjust1Value = 0x0147,
		Adjust2Value = 0x0148,
		Adjust3Value = 0x0149,
		Adjust4Value = 0x014A,
		Adjust5Value = 0x014B,
		Adjust6Value = 0x014C,
		Adjust7Value = 0x014D,
		Adjust8Value = 0x014E,
		ConnectionSiteType = 0x0158,
		GeometryBooleans = 0x017F,
		FillType = 0x0180,
		FillColor = 0x0181,
		FillOpacity = 0x0182,
		FillBackColor = 0x0183,
		FillBackOpacity = 0x0184,
		FillAngle = 0x018B,
		FillFocus = 0x018C,
		FillToLeft = 0x018D,
		FillToTop = 0x018E,
		FillToRight = 0x018F,
		FillToBottom = 0x0190,
		FillShadeColors = 0x0197,
		FillStyleBooleans = 0x01BF,
		LineColor = 0x01C0,
		LineOpacity = 0x01C1,
		LineBackColor = 0x01C2,
		LineType = 0x01C4,
		LineWidth = 0x01CB,
		LineStyle = 0x01CD,
		LineDashing = 0x01CE,
		LineStartArrowhead = 0x01D0,
		LineEndArrowhead = 0x01D1,
		LineStyleBooleans = 0x01FF,
		ShadowColor = 0x0201,
		ShadowStyleBooleans = 0x023F,
		CalloutBooleans = 0x037F,
		ShapeName = 0x0380,
		GroupShapeBooleans = 0x03BF
	}

	/// <summary>
	/// The colours of a fill, by the property that holds each.
	/// </summary>
	internal enum BiffColorRole
	{
		Fill = PropertyId.FillColor,
		FillBack = PropertyId.FillBackColor
	}

	/// <summary>
	/// Flags of the fill style booleans: the value bit; its "in use" bit is 16 places higher.
	/// </summary>
	internal enum BiffFlag : uint
	{
		RotateWithShape = 0x4,
		Filled = 0x10
	}

	/// <summary>
	/// The writer level a table's fill properties were last written for.
	/// </summary>
	internal enum BiffVersion
	{
		Version6 = 6
	}

	private const ushort BlipIdFlag = 0x4000;
	private const ushort ComplexFlag = 0x8000;
	private const ushort IdMask = 0x3FFF;
	/// <summary>
	/// A colour whose flag byte is 8 names a palette entry of the workbook in its low byte.
	/// </summary>
	private const uint PaletteIndexFlag = 0x08000000;

	private readonly PropertyId id;
	private readonly uint value;
	private readonly byte[] data;
	private DrawingContainer.CachedImage image;

	internal GradientStopHelpers(PropertyId id, uint value)
	{
		this.id = id;
		this.value = value;
	}

	/// <summary>
	/// A complex property: its value in the table is the length of the bytes.
	/// </summary>
	internal GradientStopHelpers(PropertyId id, byte[] data)
	{
		this.id = id;
		this.data = data;
		this.value = data == null ? 0u : (uint)data.Length;
	}

	/// <summary>
	/// A picture property. The caller has counted the property as a user of the picture
	/// (CachedImage.AddReference); Release gives that up.
	/// </summary>
	internal GradientStopHelpers(PropertyId id, DrawingContainer.CachedImage image)
	{
		this.id = id;
		this.image = image;
	}

	internal PropertyId Id()
	{
		return this.id;
	}

	internal bool IsComplex()
	{
		return this.data != null;
	}

	internal bool IsPicture()
	{
		return this.image != null;
	}

	internal uint RawValue()
	{
		return this.value;
	}

	internal int IntValue()
	{
		return (int)this.value;
	}

	/// <summary>
	/// The value read as 16.16 fixed point: 0x8000 is 0.5.
	/// </summary>
	internal double DoubleValue()
	{
		return (int)this.value / 65536.0;
	}

	internal byte[] Data()
	{
		return this.data;
	}

	internal bool HasData()
	{
		return this.data != null && this.data.Length > 0;
	}

	/// <summary>
	/// A string property: UTF-16 with a closing null, which is dropped.
	/// </summary>
	internal string GetString()
	{
		if (this.data == null)
		{
			return null;
		}
		int length = this.data.Length / 2;
		while (length > 0 && this.data[length * 2 - 2] == 0 && this.data[length * 2 - 1] == 0)
		{
			length--;
		}
		char[] chars = new char[length];
		for (int i = 0; i < length; i++)
		{
			chars[i] = (char)(this.data[i * 2] | (this.data[i * 2 + 1] << 8));
		}
		return new string(chars);
	}

	internal DrawingContainer.CachedImage GetImage()
	{
		return this.image;
	}

	internal GradientStopHelpers.BiffCursor GetCursor()
	{
		return new GradientStopHelpers.BiffCursor(this.data);
	}

	/// <summary>
	/// The picture loses this property as a user.
	/// </summary>
	internal void Release()
	{
		if (this.image != null)
		{
			this.image.RemoveReference();
			this.image = null;
		}
	}

	internal GradientStopHelpers Copy()
	{
		if (this.image != null)
		{
			this.image.AddReference();
			return new GradientStopHelpers(this.id, this.image);
		}
		if (this.data != null)
		{
			return new GradientStopHelpers(this.id, (byte[])this.data.Clone());
		}
		return new GradientStopHelpers(this.id, this.value);
	}

	/// <summary>
	/// 16.16 fixed point: 0.75 is 0xC000.
	/// </summary>
	internal static uint ToFixed(double value)
	{
		return (uint)(int)Math.Round(value * 65536.0);
	}

	/// <summary>
	/// Points to EMU: 1 point is 12700.
	/// </summary>
	internal static uint FromPoints(double points)
	{
		return (uint)(int)Math.Round(points * DrawingContainer.EmuPerPoint);
	}

	internal static double ToPoints(uint emu)
	{
		return (int)emu / (double)DrawingContainer.EmuPerPoint;
	}

	/// <summary>
	/// An RGB colour in the table's form: red in the low byte, then green and blue.
	/// </summary>
	internal static uint FromColor(SpreadsheetGear.Color color)
	{
		return (uint)(color.R | (color.G << 8) | (color.B << 16));
	}

	/// <summary>
	/// The colour a table value stands for. A palette entry resolves against the workbook: 64 is
	/// the window text colour, 65 the window colour, 80 the tooltip background comments use.
	/// </summary>
	internal static SpreadsheetGear.Color ToColor(uint value, EvaluationContext book, bool foreground)
	{
		if ((value & PaletteIndexFlag) != 0)
		{
			int index = (int)(value & 0xFF);
			if (index == 80)
			{
				return SpreadsheetGear.Color.FromArgb(255, 255, 225);
			}
			return ColorValue.FromIndex(index).ToColor(book, foreground);
		}
		return SpreadsheetGear.Color.FromArgb((int)(value & 0xFF), (int)((value >> 8) & 0xFF), (int)((value >> 16) & 0xFF));
	}

	/// <summary>
	/// A gradient position in 16.16 fixed point, as the table stores it.
	/// </summary>
	internal struct StopPosition
	{
		private readonly int raw;

		private StopPosition(int raw)
		{
			this.raw = raw;
		}

		internal static StopPosition FromSingle(float value)
		{
			return new StopPosition((int)Math.Round(value * 65536.0));
		}

		internal static StopPosition FromRaw(uint raw)
		{
			return new StopPosition((int)raw);
		}

		internal static uint ToRaw(StopPosition position)
		{
			return (uint)position.raw;
		}

		internal static float ToSingle(StopPosition position)
		{
			return (float)(position.raw / 65536.0);
		}

		internal static StopPosition ᜀ(float value)
		{
			return FromSingle(value);
		}

		internal static float ᜁ(StopPosition position)
		{
			return ToSingle(position);
		}

		/// <summary>
		/// Positions are equal when they are the same in fixed point, so 0.13f and a value read
		/// back from a file compare equal.
		/// </summary>
		internal static bool ᜁ(StopPosition left, StopPosition right)
		{
			return left.raw == right.raw;
		}
	}

	/// <summary>
	/// What a shade colour list entry is made from: the stop's colour, the colour a placeholder in
	/// it stands for, and the scheme to resolve both against.
	/// </summary>
	internal sealed class BiffArgs
	{
		private readonly SpreadsheetGear.Themes.IColorScheme scheme;
		private readonly ThemeColor2 color;
		private readonly ThemeColor2 placeholder;

		internal BiffArgs(SpreadsheetGear.Themes.IColorScheme scheme, ThemeColor2 color, ThemeColor2 placeholder)
		{
			this.scheme = scheme;
			this.color = color;
			this.placeholder = placeholder;
		}

		internal uint ToValue()
		{
			return FromColor(this.color.ResolveColor(this.scheme, this.placeholder));
		}
	}

	/// <summary>
	/// A table colour as read from a shade colour list, turned into a colour when asked.
	/// </summary>
	internal struct BiffColor
	{
		private readonly uint value;

		internal BiffColor(uint value)
		{
			this.value = value;
		}

		internal ThemeColor2 Resolve(GradientStopHelpers.Item table, EvaluationContext palette)
		{
			return new ThemeColor2(ToColor(this.value, palette, false));
		}
	}

	/// <summary>
	/// One entry of a shade colour list: a colour and its position.
	/// </summary>
	internal sealed class BiffIterator
	{
		private uint color;
		private float position;

		internal BiffIterator Set(GradientStopHelpers.BiffArgs args, float position)
		{
			this.color = args.ToValue();
			this.position = position;
			return this;
		}

		internal void Set(uint color, float position)
		{
			this.color = color;
			this.position = position;
		}

		internal float Position()
		{
			return this.position;
		}

		internal uint Color()
		{
			return this.color;
		}

		internal GradientStopHelpers.BiffColor ColorValue()
		{
			return new GradientStopHelpers.BiffColor(this.color);
		}
	}

	/// <summary>
	/// A shade colour list being built: entries of 8 bytes (colour, 16.16 position) after the
	/// count, the allocated count and the entry size, all 16 bit.
	/// </summary>
	internal sealed class BiffList
	{
		private readonly List<uint> colors;
		private readonly List<float> positions;

		internal BiffList(int capacity)
		{
			this.colors = new List<uint>(capacity);
			this.positions = new List<float>(capacity);
		}

		internal void Add(GradientStopHelpers.BiffIterator item)
		{
			this.colors.Add(item.Color());
			this.positions.Add(item.Position());
		}

		internal byte[] ToData()
		{
			int count = this.colors.Count;
			byte[] bytes = new byte[6 + count * 8];
			WriteUInt16(bytes, 0, count);
			WriteUInt16(bytes, 2, count);
			WriteUInt16(bytes, 4, 8);
			for (int i = 0; i < count; i++)
			{
				WriteUInt32(bytes, 6 + i * 8, this.colors[i]);
				WriteUInt32(bytes, 10 + i * 8, StopPosition.ToRaw(StopPosition.FromSingle(this.positions[i])));
			}
			return bytes;
		}
	}

	/// <summary>
	/// Walks a shade colour list; a list whose header is short or whose entries are not 8 bytes
	/// yields nothing.
	/// </summary>
	internal sealed class BiffCursor
	{
		private readonly byte[] data;
		private readonly int count;
		private int next;

		internal BiffCursor(byte[] data)
		{
			this.data = data;
			if (data != null && data.Length >= 6 && ReadUInt16(data, 4) == 8)
			{
				this.count = Math.Min(ReadUInt16(data, 0), (data.Length - 6) / 8);
			}
		}

		internal bool MoveNext(GradientStopHelpers.BiffIterator item)
		{
			if (this.next >= this.count)
			{
				return false;
			}
			int offset = 6 + this.next * 8;
			item.Set(ReadUInt32(this.data, offset), StopPosition.ToSingle(StopPosition.FromRaw(ReadUInt32(this.data, offset + 4))));
			this.next++;
			return true;
		}
	}

	private static void WriteUInt16(byte[] bytes, int offset, int value)
	{
		bytes[offset] = (byte)value;
		bytes[offset + 1] = (byte)(value >> 8);
	}

	private static void WriteUInt32(byte[] bytes, int offset, uint value)
	{
		bytes[offset] = (byte)value;
		bytes[offset + 1] = (byte)(value >> 8);
		bytes[offset + 2] = (byte)(value >> 16);
		bytes[offset + 3] = (byte)(value >> 24);
	}

	private static int ReadUInt16(byte[] bytes, int offset)
	{
		return bytes[offset] | (bytes[offset + 1] << 8);
	}

	private static uint ReadUInt32(byte[] bytes, int offset)
	{
		return (uint)(bytes[offset] | (bytes[offset + 1] << 8) | (bytes[offset + 2] << 16) | (bytes[offset + 3] << 24));
	}

	/// <summary>
	/// A shape's property table, kept sorted by id. A property that is not stored reads as its
	/// default. The fill of the table is also kept as a fill model while it is being edited, and
	/// written back into the properties by Prepare.
	/// </summary>
	internal sealed class Item
	{
		private readonly IScopeApplier owner;
		private readonly List<GradientStopHelpers> properties = new List<GradientStopHelpers>();
		private FillTypes fill;
		private FillTypes lineFill;
		private BiffVersion version;

		internal Item(IScopeApplier owner)
		{
			this.owner = owner;
		}

		internal int Count
		{
			get { return this.properties.Count; }
		}

		internal GradientStopHelpers GetAt(int index)
		{
			return this.properties[index];
		}

		internal bool HasProperties()
		{
			return this.properties.Count != 0;
		}

		private int IndexOf(PropertyId id)
		{
			int low = 0;
			int high = this.properties.Count - 1;
			while (low <= high)
			{
				int middle = (low + high) >> 1;
				PropertyId found = this.properties[middle].Id();
				if (found == id)
				{
					return middle;
				}
				if (found < id)
				{
					low = middle + 1;
				}
				else
				{
					high = middle - 1;
				}
			}
			return ~low;
		}

		/// <summary>
		/// Stores the property, replacing (and releasing) one with the same id.
		/// </summary>
		internal void Set(GradientStopHelpers property)
		{
			int index = this.IndexOf(property.Id());
			if (index >= 0)
			{
				this.properties[index].Release();
				this.properties[index] = property;
			}
			else
			{
				this.properties.Insert(~index, property);
			}
		}

		internal void SetValue(PropertyId id, uint value)
		{
			this.Set(new GradientStopHelpers(id, value));
		}

		/// <summary>
		/// Stores a fraction in 16.16 fixed point.
		/// </summary>
		internal void SetValue(PropertyId id, double value)
		{
			this.Set(new GradientStopHelpers(id, ToFixed(value)));
		}

		/// <summary>
		/// Stores a string as UTF-16 with a closing null.
		/// </summary>
		internal void SetString(PropertyId id, string text)
		{
			byte[] bytes = new byte[(text.Length + 1) * 2];
			for (int i = 0; i < text.Length; i++)
			{
				bytes[i * 2] = (byte)text[i];
				bytes[i * 2 + 1] = (byte)(text[i] >> 8);
			}
			this.Set(new GradientStopHelpers(id, bytes));
		}

		/// <summary>
		/// The stored property, or null.
		/// </summary>
		internal GradientStopHelpers Find(PropertyId id)
		{
			int index = this.IndexOf(id);
			return index >= 0 ? this.properties[index] : null;
		}

		/// <summary>
		/// The stored property, or one holding the default value.
		/// </summary>
		internal GradientStopHelpers GetProperty(PropertyId id)
		{
			GradientStopHelpers property = this.Find(id);
			return property ?? new GradientStopHelpers(id, DefaultValue(id));
		}

		internal double EvaluateAsDoubleValue(PropertyId id)
		{
			return this.GetProperty(id).DoubleValue();
		}

		/// <summary>
		/// Defaults of the properties that are read without being set: opacities are 1, the fill is
		/// white, the line black and 0.75 point wide, text insets 0.1 inch across and 0.05 down.
		/// </summary>
		private static uint DefaultValue(PropertyId id)
		{
			switch (id)
			{
			case PropertyId.FillOpacity:
			case PropertyId.FillBackOpacity:
			case PropertyId.LineOpacity:
			case PropertyId.Contrast:
				return 0x10000;
			case PropertyId.FillColor:
			case PropertyId.FillBackColor:
			case PropertyId.LineBackColor:
				return 0xFFFFFF;
			case PropertyId.LineWidth:
				return 9525;
			case PropertyId.TextLeft:
			case PropertyId.TextRight:
				return 91440;
			case PropertyId.TextTop:
			case PropertyId.TextBottom:
				return 45720;
			case PropertyId.ShadowColor:
				return 0x808080;
			default:
				return 0;
			}
		}

		/// <summary>
		/// A boolean of a flag group: the stored bit when its "in use" bit (16 higher) is set,
		/// otherwise the bit in defaults.
		/// </summary>
		internal bool GetBit(PropertyId group, uint mask, uint defaults)
		{
			GradientStopHelpers property = this.Find(group);
			if (property != null && (property.RawValue() & (mask << 16)) != 0)
			{
				return (property.RawValue() & mask) != 0;
			}
			return (defaults & mask) != 0;
		}

		/// <summary>
		/// Sets or clears the bit and marks it in use.
		/// </summary>
		internal void SetBit(PropertyId group, uint mask, bool value)
		{
			GradientStopHelpers property = this.Find(group);
			uint bits = property != null ? property.RawValue() : 0u;
			bits |= mask << 16;
			if (value)
			{
				bits |= mask;
			}
			else
			{
				bits &= ~mask;
			}
			this.SetValue(group, bits);
		}

		internal PropertyId FlagGroup()
		{
			return PropertyId.FillStyleBooleans;
		}

		internal bool GetFlag(BiffFlag flag)
		{
			return this.GetFlag(flag, this.FlagGroup());
		}

		/// <summary>
		/// Fills are filled unless the flag says otherwise.
		/// </summary>
		internal bool GetFlag(BiffFlag flag, PropertyId group)
		{
			return this.GetBit(group, (uint)flag, (uint)BiffFlag.Filled);
		}

		internal void SetFlag(BiffFlag flag, bool value)
		{
			this.SetFlag(flag, value, this.FlagGroup());
		}

		internal void SetFlag(BiffFlag flag, bool value, PropertyId group)
		{
			this.SetBit(group, (uint)flag, value);
		}

		internal void SetVersion(BiffVersion value)
		{
			this.version = value;
		}

		/// <summary>
		/// The workbook the table's colours resolve against.
		/// </summary>
		internal EvaluationContext Palette()
		{
			return this.owner.Workbook;
		}

		internal SpreadsheetGear.Color GetColor(EvaluationContext palette, PropertyId id)
		{
			return ToColor(this.GetProperty(id).RawValue(), palette, id == PropertyId.LineColor);
		}

		internal ThemeColor2 GetColor(EvaluationContext palette, BiffColorRole role)
		{
			return new ThemeColor2(this.GetColor(palette, (PropertyId)role));
		}

		internal ThemeColor2.ThemeColorBuilder GetColorBuilder(EvaluationContext palette, BiffColorRole role)
		{
			return new ThemeColor2.ThemeColorBuilder(this.GetColor(palette, (PropertyId)role));
		}

		/// <summary>
		/// Stores the colour as RGB, with a placeholder in it taking the given colour.
		/// </summary>
		internal void SetColor(EvaluationContext palette, BiffColorRole role, ThemeColor2 color, ThemeColor2 placeholder)
		{
			SpreadsheetGear.Themes.IColorScheme scheme = palette != null ? palette.ColorContext() : null;
			this.SetValue((PropertyId)role, FromColor(color.ResolveColor(scheme, placeholder)));
		}

		/// <summary>
		/// The shape is a callout when the table holds callout settings.
		/// </summary>
		internal bool IsCallout()
		{
			return this.Find(PropertyId.CalloutBooleans) != null;
		}

		/// <summary>
		/// The line width in points; no line counts as none.
		/// </summary>
		internal double GetLineWeight()
		{
			if (!this.GetBit(PropertyId.LineStyleBooleans, 0x8, 0x8))
			{
				return 0.0;
			}
			return ToPoints(this.GetProperty(PropertyId.LineWidth).RawValue());
		}

		/// <summary>
		/// Whether the shape grows to fit its text (the text booleans' fit-shape-to-text bit).
		/// </summary>
		internal bool GetAutoSize()
		{
			return this.GetBit(PropertyId.TextBooleans, 0x2, 0);
		}

		internal void SetAutoSize(bool value)
		{
			this.SetBit(PropertyId.TextBooleans, 0x2, value);
		}

		/// <summary>
		/// The fill being edited, read from the properties when first asked for; alternate gives
		/// the line's fill, which only solid colours and no-fill describe in this format.
		/// </summary>
		internal FillTypes GetFill(bool alternate)
		{
			if (alternate)
			{
				if (this.lineFill == null)
				{
					this.lineFill = new FillTypes();
					this.lineFill.ReadFillProperties(this.LineView());
				}
				return this.lineFill;
			}
			if (this.fill == null)
			{
				this.fill = new FillTypes();
				this.fill.ReadFillProperties(this);
			}
			return this.fill;
		}

		/// <summary>
		/// Writes the fills being edited back into the properties, ahead of the table being written.
		/// </summary>
		internal void Prepare(bool alternate)
		{
			if (this.fill != null)
			{
				this.fill.WriteFillProperties(this, null);
			}
			if (this.lineFill != null)
			{
				Item view = this.LineView();
				this.lineFill.WriteFillProperties(view, null);
				view.CopyLineInto(this);
			}
		}

		/// <summary>
		/// A table holding the line's colour properties under the fill ids, so the fill model can
		/// read and write them.
		/// </summary>
		private Item LineView()
		{
			Item view = new Item(this.owner);
			view.SetValue(PropertyId.FillColor, this.GetProperty(PropertyId.LineColor).RawValue());
			view.SetValue(PropertyId.FillOpacity, this.GetProperty(PropertyId.LineOpacity).RawValue());
			view.SetValue(PropertyId.FillBackColor, this.GetProperty(PropertyId.LineBackColor).RawValue());
			view.SetBit(PropertyId.FillStyleBooleans, (uint)BiffFlag.Filled, this.GetBit(PropertyId.LineStyleBooleans, 0x8, 0x8));
			return view;
		}

		private void CopyLineInto(Item target)
		{
			target.SetValue(PropertyId.LineColor, this.GetProperty(PropertyId.FillColor).RawValue());
			target.SetValue(PropertyId.LineOpacity, this.GetProperty(PropertyId.FillOpacity).RawValue());
			target.SetValue(PropertyId.LineBackColor, this.GetProperty(PropertyId.FillBackColor).RawValue());
			target.SetBit(PropertyId.LineStyleBooleans, 0x8, this.GetFlag(BiffFlag.Filled));
		}

		/// <summary>
		/// Tells the shape owning the table that it changed.
		/// </summary>
		internal void Notify(ScopeKind scope)
		{
			this.owner.Apply(scope);
		}

		/// <summary>
		/// Drops every property (and the fills being edited).
		/// </summary>
		internal void Clear()
		{
			for (int i = 0; i < this.properties.Count; i++)
			{
				this.properties[i].Release();
			}
			this.properties.Clear();
			this.fill = null;
			this.lineFill = null;
		}

		internal void CopyFrom(Item source)
		{
			this.Clear();
			source.Prepare(false);
			for (int i = 0; i < source.properties.Count; i++)
			{
				this.properties.Add(source.properties[i].Copy());
			}
			this.version = source.version;
		}

		/// <summary>
		/// Lets go of the pictures the table refers to.
		/// </summary>
		internal void Release()
		{
			for (int i = 0; i < this.properties.Count; i++)
			{
				this.properties[i].Release();
			}
		}
	}

	/// <summary>
	/// The table in the binary drawing stream, and actions over the tables of several shapes.
	/// </summary>
	internal static class PropertyTable
	{
		internal static bool AllMatch(IShapeCollection shapes, Predicate<GradientStopHelpers.Item> query)
		{
			int count = shapes.Count;
			for (int i = 0; i < count; i++)
			{
				if (!query(shapes.Item(i)))
				{
					return false;
				}
			}
			return true;
		}

		internal static bool AllMatch(IShapeCollection shapes, bool alternate, Predicate<FillTypes> query)
		{
			int count = shapes.Count;
			for (int i = 0; i < count; i++)
			{
				if (!query(shapes.Item(i).GetFill(alternate)))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Applies the action to each shape's fill and tells the shape.
		/// </summary>
		internal static void ApplyToAll(IShapeCollection shapes, bool alternate, Action<FillTypes> action)
		{
			int count = shapes.Count;
			for (int i = 0; i < count; i++)
			{
				GradientStopHelpers.Item table = shapes.Item(i);
				action(table.GetFill(alternate));
				table.Notify(ScopeKind.Changed);
			}
		}

		internal static bool ᜀ(IShapeCollection shapes, bool alternate, Predicate<FillTypes> query)
		{
			return AllMatch(shapes, alternate, query);
		}

		internal static void ᜀ(IShapeCollection shapes, bool alternate, Action<FillTypes> action)
		{
			ApplyToAll(shapes, alternate, action);
		}

		internal static class PropertyWriter
		{
			/// <summary>
			/// Writes the table as an OPT record: the fixed part of every property in id order,
			/// then the bytes of the complex ones. A picture is written as its 1-based number in
			/// the picture store.
			/// </summary>
			internal static void Write(GradientStopHelpers.Item table, BiffRecords.RecordReader writer)
			{
				writer.BeginRecord(BiffRecords.RecordId.CodeF00B, 3, table.Count);
				for (int i = 0; i < table.Count; i++)
				{
					GradientStopHelpers property = table.GetAt(i);
					int opid = (int)property.Id();
					uint value = property.RawValue();
					if (property.IsPicture())
					{
						opid |= BlipIdFlag;
						value = (uint)(property.GetImage().GetIndex() + 1);
					}
					else if (property.IsComplex())
					{
						opid |= ComplexFlag;
					}
					writer.WriteInt16(opid);
					writer.WriteUInt32(value);
				}
				for (int i = 0; i < table.Count; i++)
				{
					GradientStopHelpers property = table.GetAt(i);
					if (property.IsComplex() && !property.IsPicture())
					{
						writer.WriteBytes(property.Data());
					}
				}
				writer.EndRecord();
			}

			/// <summary>
			/// Reads an OPT record into the table. A picture number is looked up in the picture
			/// store of the owner's workbook; a number the store lacks leaves the property out.
			/// With replace, the table is emptied first.
			/// </summary>
			internal static void ᜀ(GradientStopHelpers.Item table, BiffRecords.RecordReader reader, IScopeApplier owner, bool replace)
			{
				if (replace)
				{
					table.Clear();
				}
				int count = reader.Index();
				ushort[] ids = new ushort[count];
				uint[] values = new uint[count];
				for (int i = 0; i < count; i++)
				{
					ids[i] = reader.ReadUInt16();
					values[i] = reader.ReadUInt32();
				}
				for (int i = 0; i < count; i++)
				{
					PropertyId id = (PropertyId)(ids[i] & IdMask);
					if ((ids[i] & ComplexFlag) != 0)
					{
						int length = (int)Math.Min(values[i], (uint)Math.Max(reader.Remaining(), 0));
						table.Set(new GradientStopHelpers(id, reader.ReadBytes(length)));
					}
					else if ((ids[i] & BlipIdFlag) != 0)
					{
						DrawingContainer.CachedImage image = DrawingContainer.CachedImage.FromStore(owner.Workbook, (int)values[i]);
						if (image != null)
						{
							table.Set(new GradientStopHelpers(id, image));
						}
					}
					else
					{
						table.Set(new GradientStopHelpers(id, values[i]));
					}
				}
			}
		}
	}
}
