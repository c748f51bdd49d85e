using System.Collections.Generic;
using SpreadsheetGear;

/// <summary>
/// One run of rich text in an entry: its characters and the font they are shown in, as an entry
/// command writes them back run by run.
/// </summary>
internal class FontRun
{
	private readonly string text;
	private readonly string fontName;
	private readonly double size;
	private readonly bool bold;
	private readonly bool italic;
	private readonly bool strikethrough;
	private readonly UnderlineStyle underline;
	private readonly Color color;

	/// <summary>
	/// A run of the text in the given font.
	/// </summary>
	internal FontRun(string text, IFont font)
	{
		this.text = text;
		fontName = font.Name;
		size = font.Size;
		bold = font.Bold;
		italic = font.Italic;
		strikethrough = font.Strikethrough;
		underline = font.Underline;
		color = font.Color;
	}

	internal string GetText() { return text; }
	internal string GetFontName() { return fontName; }
	internal double GetSize() { return size; }
	internal bool GetBold() { return bold; }
	internal bool GetItalic() { return italic; }
	internal bool GetStrikethrough() { return strikethrough; }
	internal UnderlineStyle GetUnderline() { return underline; }
	internal Color GetColor() { return color; }

	/// <summary>
	/// The runs of one entry, in text order.
	/// </summary>
	internal class RichTextCollection
	{
		private readonly List<FontRun> runs = new List<FontRun>();

		internal void Add(FontRun run) { runs.Add(run); }
		internal bool HasItems() { return runs.Count > 0; }
		internal int GetCount() { return runs.Count; }
		internal FontRun GetItem(int index) { return runs[index]; }
	}
}
