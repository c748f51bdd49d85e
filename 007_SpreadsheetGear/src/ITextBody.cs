using System;
using System.Collections.Generic;

/// <summary>
/// The text of a shape: its characters, the fonts of their runs, the alignment and orientation.
/// In a binary file it is a text object record (TXO) with the characters and runs following in
/// continue records; in a package it is the shape's txBody.
/// </summary>
internal class ITextBody
{
	/// <summary>
	/// The option bits of a text object record: horizontal alignment in bits 1-3, vertical in bits
	/// 4-6, locked text in bit 9.
	/// </summary>
	[Flags]
	internal enum TextFlags
	{
		None = 0,
		AlignLeft = 0x2,
		AlignCenter = 0x4,
		AlignRight = 0x6,
		AlignJustify = 0x8,
		AlignDistributed = 0xE,
		HorizontalMask = 0xE,
		AlignTop = 0x10,
		AlignMiddle = 0x20,
		AlignBottom = 0x30,
		AlignVerticalJustify = 0x40,
		AlignVerticalDistributed = 0x70,
		VerticalMask = 0x70,
		LockText = 0x200
	}

	/// <summary>
	/// What the text asks of the shape holding it.
	/// </summary>
	internal interface IShapeHost
	{
		bool IsTextLocked { get; }

		bool CanEditText(bool editing);

		FontSpec GetDefaultFormat(bool forEditing);

		string GetLinkedText();

		void GetAutoSize(out double size, out bool autoSize, out bool wrap);

		void SetAutoSize(double size, bool autoSize);

		void OnTextChanged(FontSpec format);
	}

	private const int MaxCharsPerRecord = 4096;

	protected readonly DrawingContainer.ShapeImpl shape;
	private string text;
	private CharBuffer.NumberSection[] runs;
	private TextFlags flags;
	private SpreadsheetGear.Shapes.TextOrientation orientation;

	/// <summary>
	/// Text aligned left and top.
	/// </summary>
	internal ITextBody(DrawingContainer.ShapeImpl shape, string text) : this(shape, text, TextFlags.AlignLeft | TextFlags.AlignTop)
	{
	}

	protected ITextBody(DrawingContainer.ShapeImpl shape, string text, TextFlags flags)
	{
		this.shape = shape;
		this.text = text ?? "";
		this.runs = new CharBuffer.NumberSection[0];
		this.flags = flags;
		this.orientation = SpreadsheetGear.Shapes.TextOrientation.Horizontal;
	}

	internal DrawingContainer.ShapeImpl Shape()
	{
		return this.shape;
	}

	/// <summary>
	/// The comment the text belongs to, when it is a comment's text.
	/// </summary>
	internal virtual CommentText GetComment()
	{
		return null;
	}

	internal string Text()
	{
		return this.text;
	}

	/// <summary>
	/// The runs: where each starts and its font; characters before the first run use the shape's
	/// default font.
	/// </summary>
	internal CharBuffer.NumberSection[] Runs()
	{
		return this.runs;
	}

	/// <summary>
	/// The text with its runs, for drawing rich text.
	/// </summary>
	internal void ᜀ(out CharBuffer value, out CharBuffer.NumberSection[] textRuns)
	{
		value = new CharBuffer(this.text);
		textRuns = this.runs;
	}

	internal void SetText(string value, CharBuffer.NumberSection[] newRuns)
	{
		this.text = value ?? "";
		this.runs = newRuns ?? new CharBuffer.NumberSection[0];
	}

	/// <summary>
	/// The font of the character at the position.
	/// </summary>
	internal FontSpec FontAt(int position)
	{
		FontSpec font = null;
		for (int i = 0; i < this.runs.Length && this.runs[i].Position() <= position; i++)
		{
			font = this.runs[i].Font();
		}
		return font ?? ((IShapeHost)this.shape).GetDefaultFormat(false);
	}

	internal SpreadsheetGear.HAlign GetHorizontalAlignment()
	{
		switch (this.flags & TextFlags.HorizontalMask)
		{
		case TextFlags.AlignCenter:
			return SpreadsheetGear.HAlign.Center;
		case TextFlags.AlignRight:
			return SpreadsheetGear.HAlign.Right;
		case TextFlags.AlignJustify:
			return SpreadsheetGear.HAlign.Justify;
		case TextFlags.AlignDistributed:
			return SpreadsheetGear.HAlign.Distributed;
		default:
			return SpreadsheetGear.HAlign.Left;
		}
	}

	internal void SetHorizontalAlignment(SpreadsheetGear.HAlign value)
	{
		TextFlags bits;
		switch (value)
		{
		case SpreadsheetGear.HAlign.Center:
		case SpreadsheetGear.HAlign.CenterAcrossSelection:
			bits = TextFlags.AlignCenter;
			break;
		case SpreadsheetGear.HAlign.Right:
			bits = TextFlags.AlignRight;
			break;
		case SpreadsheetGear.HAlign.Justify:
			bits = TextFlags.AlignJustify;
			break;
		case SpreadsheetGear.HAlign.Distributed:
			bits = TextFlags.AlignDistributed;
			break;
		default:
			bits = TextFlags.AlignLeft;
			break;
		}
		this.flags = (this.flags & ~TextFlags.HorizontalMask) | bits;
	}

	internal SpreadsheetGear.VAlign GetVerticalAlignment()
	{
		switch (this.flags & TextFlags.VerticalMask)
		{
		case TextFlags.AlignMiddle:
			return SpreadsheetGear.VAlign.Center;
		case TextFlags.AlignBottom:
			return SpreadsheetGear.VAlign.Bottom;
		case TextFlags.AlignVerticalJustify:
			return SpreadsheetGear.VAlign.Justify;
		case TextFlags.AlignVerticalDistributed:
			return SpreadsheetGear.VAlign.Distributed;
		default:
			return SpreadsheetGear.VAlign.Top;
		}
	}

	internal void SetVerticalAlignment(SpreadsheetGear.VAlign value)
	{
		TextFlags bits;
		switch (value)
		{
		case SpreadsheetGear.VAlign.Center:
			bits = TextFlags.AlignMiddle;
			break;
		case SpreadsheetGear.VAlign.Bottom:
			bits = TextFlags.AlignBottom;
			break;
		case SpreadsheetGear.VAlign.Justify:
			bits = TextFlags.AlignVerticalJustify;
			break;
		case SpreadsheetGear.VAlign.Distributed:
			bits = TextFlags.AlignVerticalDistributed;
			break;
		default:
			bits = TextFlags.AlignTop;
			break;
		}
		this.flags = (this.flags & ~TextFlags.VerticalMask) | bits;
	}

	internal bool GetLockText()
	{
		return (this.flags & TextFlags.LockText) != 0;
	}

	internal void SetLockText(bool value)
	{
		this.flags = value ? this.flags | TextFlags.LockText : this.flags & ~TextFlags.LockText;
	}

	internal SpreadsheetGear.Shapes.TextOrientation GetOrientation()
	{
		return this.orientation;
	}

	/// <summary>
	/// The orientations a text object record holds: horizontal, stacked, upward and downward.
	/// </summary>
	internal void SetOrientation(SpreadsheetGear.Shapes.TextOrientation value)
	{
		switch (value)
		{
		case SpreadsheetGear.Shapes.TextOrientation.Upward:
		case SpreadsheetGear.Shapes.TextOrientation.Downward:
		case SpreadsheetGear.Shapes.TextOrientation.VerticalFarEast:
			this.orientation = value;
			break;
		default:
			this.orientation = SpreadsheetGear.Shapes.TextOrientation.Horizontal;
			break;
		}
	}

	/// <summary>
	/// Plain text holds no cell references, so a move of cells leaves it as it is.
	/// </summary>
	internal virtual void Accept(BondFunctions.NodeVisitor binder, Worksheet2 sheet)
	{
	}

	internal virtual ITextBody Clone(DrawingContainer.ShapeImpl target)
	{
		ITextBody copy = new ITextBody(target, this.text, this.flags);
		this.CopyTo(copy);
		return copy;
	}

	protected void CopyTo(ITextBody copy)
	{
		copy.runs = (CharBuffer.NumberSection[])this.runs.Clone();
		copy.orientation = this.orientation;
	}

	internal virtual void Release()
	{
		this.runs = new CharBuffer.NumberSection[0];
	}

	/// <summary>
	/// Reads a text object record and the continue records after it: options, orientation, then
	/// the character and run counts; the characters (one-byte or two-byte, starting anew in each
	/// continue record) and the runs of 8 bytes (position, font number). Runs past the text are
	/// dropped, and so is the closing one.
	/// </summary>
	internal void ᜃ(RecordWriter reader)
	{
		int options = reader.ReadUInt16();
		int rotation = reader.ReadUInt16();
		reader.Skip(6);
		int length = reader.ReadUInt16();
		int runBytes = reader.ReadUInt16();
		reader.Skip(reader.Remaining());
		this.flags = (TextFlags)(options & (int)(TextFlags.HorizontalMask | TextFlags.VerticalMask | TextFlags.LockText));
		this.orientation = rotation == 1 ? SpreadsheetGear.Shapes.TextOrientation.VerticalFarEast : rotation == 2 ? SpreadsheetGear.Shapes.TextOrientation.Upward : rotation == 3 ? SpreadsheetGear.Shapes.TextOrientation.Downward : SpreadsheetGear.Shapes.TextOrientation.Horizontal;
		if (length == 0)
		{
			this.SetText("", null);
			return;
		}
		char[] chars = new char[length];
		int charOptions = 0;
		for (int i = 0; i < length; i++)
		{
			if (reader.Remaining() == 0)
			{
				reader.ReadRecord();
				charOptions = reader.ReadByte();
			}
			chars[i] = (charOptions & 1) != 0 ? (char)reader.ReadUInt16() : (char)reader.ReadByte();
		}
		List<CharBuffer.NumberSection> read = new List<CharBuffer.NumberSection>();
		List<FontSpec> fonts = reader.Context.Fonts;
		for (int i = 0; i < runBytes / 8; i++)
		{
			if (reader.Remaining() == 0)
			{
				reader.ReadRecord();
			}
			int first = reader.ReadUInt16();
			int font = reader.ReadUInt16();
			reader.Skip(4);
			// Font number 4 does not exist in the binary format, so later ones are one less.
			if (font > 4)
			{
				font--;
			}
			if (first < length && font < fonts.Count)
			{
				read.Add(new CharBuffer.NumberSection(first, fonts[font]));
			}
		}
		this.SetText(new string(chars), read.ToArray());
	}

	/// <summary>
	/// Writes the text object record, then the characters as two-byte text (4096 to a continue
	/// record) and the runs, closed by a run at the end of the text.
	/// </summary>
	internal void WriteTxo(RecordWriter writer)
	{
		int length = this.text.Length;
		writer.BeginRecord(RecordWriterMode.Txo);
		writer.WriteUInt16((int)this.flags);
		writer.WriteUInt16(this.orientation == SpreadsheetGear.Shapes.TextOrientation.VerticalFarEast ? 1 : this.orientation == SpreadsheetGear.Shapes.TextOrientation.Upward ? 2 : this.orientation == SpreadsheetGear.Shapes.TextOrientation.Downward ? 3 : 0);
		writer.WriteZeros(6);
		writer.WriteUInt16(length);
		writer.WriteUInt16(length == 0 ? 0 : (this.runs.Length + 1) * 8);
		writer.WriteZeros(6);
		if (length == 0)
		{
			return;
		}
		for (int start = 0; start < length; start += MaxCharsPerRecord)
		{
			writer.BeginRecord(RecordWriterMode.Continue);
			writer.WriteByte(1);
			int end = Math.Min(length, start + MaxCharsPerRecord);
			for (int i = start; i < end; i++)
			{
				writer.WriteUInt16(this.text[i]);
			}
		}
		writer.BeginRecord(RecordWriterMode.Continue);
		List<FontSpec> fonts = writer.Context.Fonts;
		for (int i = 0; i < this.runs.Length; i++)
		{
			int font = Math.Max(0, fonts.IndexOf(this.runs[i].Font()));
			writer.WriteUInt16(this.runs[i].Position());
			writer.WriteUInt16(font >= 4 ? font + 1 : font);
			writer.WriteZeros(4);
		}
		writer.WriteUInt16(length);
		writer.WriteUInt16(0);
		writer.WriteZeros(4);
	}

	/// <summary>
	/// Writes the text as a DrawingML text body: body properties from the alignment and
	/// orientation, then one paragraph a line with a run a font change.
	/// </summary>
	internal void ᜀ(PartWriter writer, string prefix, string name)
	{
		writer.StartElement(prefix, name);
		writer.StartElement("a", "bodyPr");
		switch (this.orientation)
		{
		case SpreadsheetGear.Shapes.TextOrientation.Upward:
			writer.WriteAttribute("vert", "vert270");
			break;
		case SpreadsheetGear.Shapes.TextOrientation.Downward:
			writer.WriteAttribute("vert", "vert");
			break;
		case SpreadsheetGear.Shapes.TextOrientation.VerticalFarEast:
			writer.WriteAttribute("vert", "wordArtVert");
			break;
		}
		SpreadsheetGear.VAlign vertical = this.GetVerticalAlignment();
		writer.WriteAttribute("anchor", vertical == SpreadsheetGear.VAlign.Center ? "ctr" : vertical == SpreadsheetGear.VAlign.Bottom ? "b" : vertical == SpreadsheetGear.VAlign.Justify ? "just" : vertical == SpreadsheetGear.VAlign.Distributed ? "dist" : "t");
		writer.EndElement();
		writer.StartElement("a", "lstStyle");
		writer.EndElement();
		SpreadsheetGear.HAlign horizontal = this.GetHorizontalAlignment();
		string align = horizontal == SpreadsheetGear.HAlign.Center ? "ctr" : horizontal == SpreadsheetGear.HAlign.Right ? "r" : horizontal == SpreadsheetGear.HAlign.Justify ? "just" : horizontal == SpreadsheetGear.HAlign.Distributed ? "dist" : "l";
		int lineStart = 0;
		while (lineStart <= this.text.Length)
		{
			int lineEnd = this.text.IndexOf('\n', lineStart);
			if (lineEnd < 0)
			{
				lineEnd = this.text.Length;
			}
			writer.StartElement("a", "p");
			writer.StartElement("a", "pPr");
			writer.WriteAttribute("algn", align);
			writer.EndElement();
			int position = lineStart;
			while (position < lineEnd)
			{
				FontSpec font = this.FontAt(position);
				int runEnd = position + 1;
				while (runEnd < lineEnd && (object)this.FontAt(runEnd) == (object)font)
				{
					runEnd++;
				}
				writer.StartElement("a", "r");
				writer.StartElement("a", "rPr");
				writer.WriteAttribute("lang", "en-US");
				writer.WriteIntAttribute("sz", font.FontSizeTwips() * 5);
				writer.WriteIntAttribute("b", font.ᜍ() ? 1 : 0);
				writer.WriteIntAttribute("i", font.ᜑ() ? 1 : 0);
				writer.StartElement("a", "latin");
				writer.WriteAttribute("typeface", font.FontName());
				writer.EndElement();
				writer.EndElement();
				writer.WriteTextElement("a", "t", this.text.Substring(position, runEnd - position).TrimEnd('\r'));
				writer.EndElement();
				position = runEnd;
			}
			writer.EndElement();
			lineStart = lineEnd + 1;
		}
		writer.EndElement();
	}

	/// <summary>
	/// The text in the binary drawing stream: an empty client text box record marks the shape as
	/// holding text, and the text object record follows in the workbook stream.
	/// </summary>
	internal static class TextSerializer
	{
		internal static void Write(ITextBody text, BiffRecords.RecordReader writer)
		{
			writer.BeginRecord(BiffRecords.RecordId.CodeF00D, 0, 0);
			writer.EndRecord();
			RecordWriter records = writer.Writer();
			records.BeginObject();
			text.WriteTxo(records);
			records.Finish(RecordWriterMode.ObjectEnd);
		}

		/// <summary>
		/// The client text box record carries nothing of its own; the text comes with the text
		/// object record.
		/// </summary>
		internal static void Read(ITextBody text, BiffRecords.RecordReader reader)
		{
			reader.SkipBytes(reader.Remaining());
		}
	}
}

/// <summary>
/// A comment: the text of a comment shape, tied to its cell, with its author and whether it shows
/// all the time. In a binary file the cell, the options and the author are a note record.
/// </summary>
internal class CommentText : ITextBody, SpreadsheetGear.IComment
{
	/// <summary>
	/// The option bits of a note record.
	/// </summary>
	[Flags]
	internal enum NoteAlignment
	{
		None = 0,
		Show = 0x2,
		RowHidden = 0x80,
		ColumnHidden = 0x100
	}

	private int row = -1;
	private int column = -1;
	private string author = "";
	private bool visible;
	private bool placed;

	internal CommentText(DrawingContainer.ShapeImpl shape, string text) : base(shape, text, TextFlags.AlignLeft | TextFlags.AlignTop | TextFlags.LockText)
	{
	}

	internal CommentText(DrawingContainer.ShapeImpl shape, string text, int row, int column, TextFlags flags) : base(shape, text, flags)
	{
		this.row = row;
		this.column = column;
		this.placed = true;
	}

	internal override CommentText GetComment()
	{
		return this;
	}

	internal int Row()
	{
		return this.row;
	}

	internal void Row(int value)
	{
		this.row = value;
	}

	internal int Column()
	{
		return this.column;
	}

	internal void Column(int value)
	{
		this.column = value;
	}

	public string Author
	{
		get { return this.author; }
		set { this.author = value ?? ""; }
	}

	public SpreadsheetGear.Shapes.IShape Shape
	{
		get { return this.shape; }
	}

	/// <summary>
	/// A comment that shows all the time; a hidden one shows only while its cell is pointed at.
	/// </summary>
	public bool Visible
	{
		get { return this.visible; }
		set
		{
			if (this.visible != value)
			{
				this.visible = value;
				this.shape.ᜅ(value);
				this.shape.Select2(DrawingContainer.ShapeAction.Value0);
			}
		}
	}

	/// <summary>
	/// Set when the comment's cell is known; a comment read without its note record is not.
	/// </summary>
	internal void ᜀ(bool value)
	{
		this.placed = value;
	}

	/// <summary>
	/// Takes the cell, the options and the author of the note record.
	/// </summary>
	internal void ᜀ(int noteRow, int noteColumn, NoteAlignment options, string noteAuthor)
	{
		this.row = noteRow;
		this.column = noteColumn;
		this.visible = (options & NoteAlignment.Show) != 0;
		this.author = noteAuthor ?? "";
		this.placed = true;
	}

	internal bool IsValid()
	{
		return this.placed && this.row >= 0 && this.column >= 0;
	}

	internal override ITextBody Clone(DrawingContainer.ShapeImpl target)
	{
		CommentText copy = new CommentText(target, this.Text(), this.row, this.column, TextFlags.None);
		copy.SetHorizontalAlignment(this.GetHorizontalAlignment());
		copy.SetVerticalAlignment(this.GetVerticalAlignment());
		copy.SetLockText(this.GetLockText());
		this.CopyTo(copy);
		copy.author = this.author;
		copy.visible = this.visible;
		copy.placed = this.placed;
		return copy;
	}

	/// <summary>
	/// Writes the note record: cell, options, the comment shape's object id and the author as
	/// two-byte text, padded to an even length.
	/// </summary>
	internal void Save(RecordWriter writer, int objectId)
	{
		writer.BeginRecord(RecordWriterMode.Note);
		writer.WriteUInt16(this.row);
		writer.WriteUInt16(this.column);
		writer.WriteUInt16(this.visible ? (int)NoteAlignment.Show : 0);
		writer.WriteUInt16(objectId);
		writer.WriteUInt16(this.author.Length);
		writer.WriteByte(1);
		for (int i = 0; i < this.author.Length; i++)
		{
			writer.WriteUInt16(this.author[i]);
		}
		writer.WriteByte(0);
		writer.EndRecord();
	}
}

/// <summary>
/// A range of a shape's text, with the font of its first character.
/// </summary>
internal sealed class TextCharacters : SpreadsheetGear.ICharacters
{
	private readonly ITextBody body;
	private readonly int start;
	private readonly int length;

	internal TextCharacters(ITextBody body, int start, int length)
	{
		this.body = body;
		this.start = start;
		this.length = length;
	}

	private int End()
	{
		return (int)Math.Min((long)this.start + this.length, this.body.Text().Length);
	}

	public int Count
	{
		get { return Math.Max(0, this.End() - this.start); }
	}

	internal FontSpec GetFontSpec()
	{
		return this.body.FontAt(this.start);
	}

	public SpreadsheetGear.IFont Font
	{
		get { return new TextFont(this.body, this.start, this.End()); }
	}

	public string Text
	{
		get { return this.Count == 0 ? "" : this.body.Text().Substring(this.start, this.Count); }
		set { this.Replace(value ?? ""); }
	}

	public SpreadsheetGear.IWorkbookSet WorkbookSet
	{
		get { return this.body.Shape().Workbook.WorkbookSet; }
	}

	public void Delete()
	{
		this.Replace("");
	}

	public void Insert(string value)
	{
		this.Replace(value ?? "");
	}

	/// <summary>
	/// Puts the text in place of the range; runs after it move with the change in length, and the
	/// new characters take the font of the range's first character.
	/// </summary>
	private void Replace(string value)
	{
		this.body.Shape().Reset();
		string text = this.body.Text();
		int first = Math.Min(this.start, text.Length);
		int end = Math.Max(first, this.End());
		int delta = value.Length - (end - first);
		FontSpec font = this.body.FontAt(first);
		List<CharBuffer.NumberSection> runs = new List<CharBuffer.NumberSection>();
		CharBuffer.NumberSection[] old = this.body.Runs();
		for (int i = 0; i < old.Length; i++)
		{
			int position = old[i].Position();
			if (position < first)
			{
				runs.Add(old[i]);
			}
			else if (position >= end)
			{
				runs.Add(new CharBuffer.NumberSection(position + delta, old[i].Font()));
			}
		}
		if (value.Length != 0)
		{
			int insertAt = 0;
			while (insertAt < runs.Count && runs[insertAt].Position() < first)
			{
				insertAt++;
			}
			runs.Insert(insertAt, new CharBuffer.NumberSection(first, font));
		}
		this.body.SetText(text.Substring(0, first) + value + text.Substring(end), runs.ToArray());
		this.body.Shape().Select2(DrawingContainer.ShapeAction.Value2);
	}

	/// <summary>
	/// The font of a text range: it reads the first character's font and sets a property on every
	/// run of the range, splitting runs at the range's ends.
	/// </summary>
	private sealed class TextFont : IFontWithColor
	{
		private readonly ITextBody body;
		private readonly int start;
		private readonly int end;

		internal TextFont(ITextBody body, int start, int end)
		{
			this.body = body;
			this.start = start;
			this.end = end;
		}

		private FontSpec First()
		{
			return this.body.FontAt(this.start);
		}

		/// <summary>
		/// True when every character of the range has the same value as the first.
		/// </summary>
		private bool Uniform(Func<FontSpec, object> property)
		{
			object first = property(this.First());
			for (int i = this.start + 1; i < this.end; i++)
			{
				if (!object.Equals(property(this.body.FontAt(i)), first))
				{
					return false;
				}
			}
			return true;
		}

		private void Change(Func<FontSpec, FontSpec> change)
		{
			this.body.Shape().Reset();
			CharBuffer.NumberSection[] old = this.body.Runs();
			List<CharBuffer.NumberSection> runs = new List<CharBuffer.NumberSection>();
			for (int i = 0; i < old.Length && old[i].Position() < this.start; i++)
			{
				runs.Add(old[i]);
			}
			int position = this.start;
			while (position < this.end)
			{
				FontSpec font = this.body.FontAt(position);
				runs.Add(new CharBuffer.NumberSection(position, change(font)));
				position++;
				while (position < this.end && (object)this.body.FontAt(position) == (object)font)
				{
					position++;
				}
			}
			if (this.end < this.body.Text().Length)
			{
				runs.Add(new CharBuffer.NumberSection(this.end, this.body.FontAt(this.end)));
			}
			for (int i = 0; i < old.Length; i++)
			{
				if (old[i].Position() > this.end)
				{
					runs.Add(old[i]);
				}
			}
			this.body.SetText(this.body.Text(), runs.ToArray());
			this.body.Shape().Select2(DrawingContainer.ShapeAction.Value2);
		}

		private void SetFlag(FontSpec.FontFlags flag, bool value)
		{
			this.Change(delegate(FontSpec font) { return font.With(value ? font.Flags() | flag : font.Flags() & ~flag); });
		}

		public bool Bold
		{
			get { return this.First().ᜍ(); }
			set { this.SetFlag(FontSpec.FontFlags.Bold, value); }
		}

		public bool BoldDefined
		{
			get { return this.Uniform(delegate(FontSpec font) { return font.ᜍ(); }); }
		}

		public bool Italic
		{
			get { return this.First().ᜑ(); }
			set { this.SetFlag(FontSpec.FontFlags.Italic, value); }
		}

		public bool ItalicDefined
		{
			get { return this.Uniform(delegate(FontSpec font) { return font.ᜑ(); }); }
		}

		public bool Strikethrough
		{
			get { return this.First().hsj(); }
			set { this.SetFlag(FontSpec.FontFlags.Strikeout, value); }
		}

		public bool StrikethroughDefined
		{
			get { return this.Uniform(delegate(FontSpec font) { return font.hsj(); }); }
		}

		public bool OutlineFont
		{
			get { return (this.First().Flags() & FontSpec.FontFlags.Outline) != 0; }
			set { this.SetFlag(FontSpec.FontFlags.Outline, value); }
		}

		public bool OutlineFontDefined
		{
			get { return this.Uniform(delegate(FontSpec font) { return font.Flags() & FontSpec.FontFlags.Outline; }); }
		}

		public bool Shadow
		{
			get { return (this.First().Flags() & FontSpec.FontFlags.Shadow) != 0; }
			set { this.SetFlag(FontSpec.FontFlags.Shadow, value); }
		}

		public bool ShadowDefined
		{
			get { return this.Uniform(delegate(FontSpec font) { return font.Flags() & FontSpec.FontFlags.Shadow; }); }
		}

		public bool Superscript
		{
			get { return (this.First().Flags() & FontSpec.FontFlags.Superscript) != 0; }
			set { this.Change(delegate(FontSpec font) { return font.With((font.Flags() & ~(FontSpec.FontFlags.Superscript | FontSpec.FontFlags.Subscript)) | (value ? FontSpec.FontFlags.Superscript : FontSpec.FontFlags.None)); }); }
		}

		public bool SuperscriptDefined
		{
			get { return this.Uniform(delegate(FontSpec font) { return font.Flags() & FontSpec.FontFlags.Superscript; }); }
		}

		public bool Subscript
		{
			get { return (this.First().Flags() & FontSpec.FontFlags.Subscript) != 0; }
			set { this.Change(delegate(FontSpec font) { return font.With((font.Flags() & ~(FontSpec.FontFlags.Superscript | FontSpec.FontFlags.Subscript)) | (value ? FontSpec.FontFlags.Subscript : FontSpec.FontFlags.None)); }); }
		}

		public bool SubscriptDefined
		{
			get { return this.Uniform(delegate(FontSpec font) { return font.Flags() & FontSpec.FontFlags.Subscript; }); }
		}

		public string Name
		{
			get { return this.First().FontName(); }
			set { this.Change(delegate(FontSpec font) { return font.WithName(value); }); }
		}

		public bool NameDefined
		{
			get { return this.Uniform(delegate(FontSpec font) { return font.FontName(); }); }
		}

		/// <summary>
		/// In points; stored in twips.
		/// </summary>
		public double Size
		{
			get { return this.First().FontSizeTwips() / 20.0; }
			set { this.Change(delegate(FontSpec font) { return font.WithSize((int)Math.Round(value * 20.0)); }); }
		}

		public bool SizeDefined
		{
			get { return this.Uniform(delegate(FontSpec font) { return font.FontSizeTwips(); }); }
		}

		public SpreadsheetGear.UnderlineStyle Underline
		{
			get { return this.First().hsn(); }
			set { this.Change(delegate(FontSpec font) { return font.WithUnderline(value); }); }
		}

		public bool UnderlineDefined
		{
			get { return this.Uniform(delegate(FontSpec font) { return font.hsn(); }); }
		}

		public SpreadsheetGear.Color Color
		{
			get { return this.First().hsh().ToColor(this.body.Shape().Workbook, true); }
			set { this.Change(delegate(FontSpec font) { return font.WithColor(ColorValue.FromColor(value, true)); }); }
		}

		public bool ColorDefined
		{
			get { return this.Uniform(delegate(FontSpec font) { return font.hsh().ToArgb(null, true); }); }
		}

		public int ColorIndex
		{
			get { return this.First().hsh().ToColorIndex(this.body.Shape().Workbook, true); }
			set { this.Change(delegate(FontSpec font) { return font.WithColor(ColorValue.FromColorIndex(value)); }); }
		}

		public SpreadsheetGear.Themes.ColorSchemeIndex ThemeColor
		{
			get { return this.First().hsh().GetThemeColor(false); }
			set { this.Change(delegate(FontSpec font) { return font.WithColor(ColorValue.FromTheme(value, font.hsh().GetTint())); }); }
		}

		public SpreadsheetGear.IWorkbookSet WorkbookSet
		{
			get { return this.body.Shape().Workbook.WorkbookSet; }
		}

		public double TintAndShade
		{
			get { return this.First().hsh().GetTintAndShade(); }
			set { this.Change(delegate(FontSpec font) { return font.WithColor(ColorValue.FromTheme(font.hsh().GetThemeColor(false), value)); }); }
		}

		public ColorValue Color5()
		{
			return this.First().hsh();
		}

		public void Color4(ColorValue value)
		{
			this.Change(delegate(FontSpec font) { return font.WithColor(value); });
		}
	}
}
