using System.Collections.Generic;
using SpreadsheetGear;

/// <summary>
/// One run of rich text in an entry: its characters and the font they are shown in, as an entry
/// command writes them back run by run.
/// </summary>
internal class FontRun
{
	private string text;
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

	/// <summary>
	/// A run shown in the cell's own font.
	/// </summary>
	internal FontRun(string text)
	{
		this.text = text;
	}

	private FontRun(FontRun other)
	{
		text = other.text;
		fontName = other.fontName;
		size = other.size;
		bold = other.bold;
		italic = other.italic;
		strikethrough = other.strikethrough;
		underline = other.underline;
		color = other.color;
	}

	internal FontRun Copy() { return new FontRun(this); }

	/// <summary>
	/// False for a run in the cell's own font, which an entry leaves as it is.
	/// </summary>
	internal bool HasFont() { return fontName != null; }

	internal string GetText() { return text; }
	internal string ᜊ() { return text; }
	internal void ᜁ(string value) { text = value; }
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

		/// <summary>
		/// Whether a run carries a font of its own, so an entry has formatting to apply.
		/// </summary>
		internal bool HasItems()
		{
			for (int i = 0; i < runs.Count; i++)
				if (runs[i].HasFont())
					return true;
			return false;
		}

		/// <summary>
		/// The last run, which text typed at the end extends; an empty run is added when there is
		/// none.
		/// </summary>
		internal FontRun ᜇ()
		{
			if (runs.Count == 0)
				runs.Add(new FontRun(""));
			return runs[runs.Count - 1];
		}

		internal string GetText()
		{
			System.Text.StringBuilder text = new System.Text.StringBuilder();
			for (int i = 0; i < runs.Count; i++)
				text.Append(runs[i].GetText());
			return text.ToString();
		}
		internal int GetCount() { return runs.Count; }
		internal FontRun GetItem(int index) { return runs[index]; }
	}
}
