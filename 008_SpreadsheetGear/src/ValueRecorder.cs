using System;
using System.Collections.Generic;

/// <summary>
/// The text table of a workbook: its strings as Worksheet2.TextSegment entries over one byte heap,
/// each entry one or two bytes a character, with the formatting runs of rich text kept beside
/// them. Cells refer to an entry by its index. Plain strings are stored once and shared.
/// </summary>
internal class ValueRecorder
{
	private static readonly CharBuffer.NumberSection[] NoSections = new CharBuffer.NumberSection[0];

	private readonly CalcEngine workbookSet;

	private byte[] bytes = new byte[1024];

	private int byteCount;

	private readonly Dictionary<int, Stack<int>> freeBlocks = new Dictionary<int, Stack<int>>();

	private Worksheet2.TextSegment[] entries = new Worksheet2.TextSegment[64];

	private CharBuffer[] texts = new CharBuffer[64];

	private int entryCount;

	private readonly Stack<int> freeSlots = new Stack<int>();

	private readonly Dictionary<int, CharBuffer.NumberSection[]> sections = new Dictionary<int, CharBuffer.NumberSection[]>();

	private readonly Dictionary<string, int> plainIndex = new Dictionary<string, int>(StringComparer.Ordinal);

	internal ValueRecorder(CalcEngine workbookSet)
	{
		this.workbookSet = workbookSet;
	}

	internal CalcEngine GetWorkbook()
	{
		return workbookSet;
	}

	internal byte[] Bytes()
	{
		return bytes;
	}

	internal Worksheet2.TextSegment[] Entries()
	{
		return entries;
	}

	internal Worksheet2.TextSegment[] GetEntries()
	{
		return entries;
	}

	/// <summary>
	/// The text of each entry by index, as the calculation reads cells' text.
	/// </summary>
	internal CharBuffer[] Texts()
	{
		return texts;
	}

	internal int Count
	{
		get { return entryCount; }
	}

	/// <summary>
	/// The offset of count free bytes of the heap, reusing a freed block of that size.
	/// </summary>
	internal int AllocateBytes(int count)
	{
		Stack<int> free;
		if (freeBlocks.TryGetValue(count, out free) && free.Count != 0)
		{
			return free.Pop();
		}
		if (byteCount + count > bytes.Length)
		{
			byte[] grown = new byte[Math.Max(bytes.Length * 2, byteCount + count)];
			System.Buffer.BlockCopy(bytes, 0, grown, 0, byteCount);
			bytes = grown;
		}
		int offset = byteCount;
		byteCount += count;
		return offset;
	}

	internal void FreeBytes(int offset, int count)
	{
		if (count == 0)
		{
			return;
		}
		Stack<int> free;
		if (!freeBlocks.TryGetValue(count, out free))
		{
			free = new Stack<int>();
			freeBlocks.Add(count, free);
		}
		free.Push(offset);
	}

	internal CharBuffer.NumberSection[] GetSections(int index)
	{
		CharBuffer.NumberSection[] runs;
		return sections.TryGetValue(index, out runs) ? runs : NoSections;
	}

	internal void SetSections(int index, CharBuffer.NumberSection[] runs)
	{
		sections[index] = runs;
	}

	internal void ClearSections(int index)
	{
		sections.Remove(index);
	}

	/// <summary>
	/// Frees an entry whose text is no longer used; its index is given to the next string added.
	/// </summary>
	internal void FreeSlot(int index)
	{
		string text = entries[index].GetString(this);
		int shared;
		if (plainIndex.TryGetValue(text, out shared) && shared == index)
		{
			plainIndex.Remove(text);
		}
		sections.Remove(index);
		entries[index] = default(Worksheet2.TextSegment);
		texts[index] = default(CharBuffer);
		freeSlots.Push(index);
	}

	/// <summary>
	/// One more reference to an entry, from the cell at row of the column.
	/// </summary>
	internal void ᜀ(int index, Calculation2 cells, int row)
	{
		entries[index].AddRef(cells, row, index);
	}

	/// <summary>
	/// The index of an entry holding the text; a plain text already held is shared.
	/// </summary>
	internal int AddString(ref CharBuffer text)
	{
		string key = text.ToString();
		int index;
		if (!plainIndex.TryGetValue(key, out index))
		{
			index = AddNew(ref text, null);
			plainIndex.Add(key, index);
		}
		return index;
	}

	/// <summary>
	/// The index of an entry holding the text with its formatting runs; text without runs is
	/// shared as plain text.
	/// </summary>
	internal int AddString(ref CharBuffer text, CharBuffer.NumberSection[] runs)
	{
		return runs == null || runs.Length == 0 ? AddString(ref text) : AddNew(ref text, runs);
	}

	internal int ᜀ(ref CharBuffer text)
	{
		return AddString(ref text);
	}

	internal int ᜀ(ref CharBuffer text, CharBuffer.NumberSection[] runs)
	{
		return AddString(ref text, runs);
	}

	private int AddNew(ref CharBuffer text, CharBuffer.NumberSection[] runs)
	{
		int index = NewSlot();
		entries[index].Assign(this, index, ref text, text.IsCompressible(), runs, 0);
		texts[index] = new CharBuffer(ref text);
		return index;
	}

	private int NewSlot()
	{
		if (freeSlots.Count != 0)
		{
			return freeSlots.Pop();
		}
		if (entryCount == entries.Length)
		{
			Worksheet2.TextSegment[] grown = new Worksheet2.TextSegment[entries.Length * 2];
			Array.Copy(entries, grown, entryCount);
			entries = grown;
			Array.Resize(ref texts, grown.Length);
		}
		return entryCount++;
	}
}
