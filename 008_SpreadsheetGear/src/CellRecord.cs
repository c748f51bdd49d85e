using System;
using System.Collections.Generic;
using SpreadsheetGear;

/// <summary>
/// A cell format (extended format): font, number format, fill, borders, alignment, protection and
/// the style it is based on, with the groups it sets itself marked as applied. Records in a
/// sheet come from the workbook's format table (CellReferenceKind) and are shared, so a change
/// is made on an editable copy that the table then interns. Several callers know the same member
/// under different names; each name forwards to the one field or method.
/// </summary>
internal sealed class CellRecord
{
	[Flags]
	private enum Applied
	{
		None = 0,
		NumberFormat = 1,
		Font = 2,
		Alignment = 4,
		Borders = 8,
		Fill = 16,
		Protection = 32,
		All = 63,
	}

	private readonly CellReferenceKind table;
	private FontSpec font;
	private NumberFormat2 numberFormat;
	private PatternInfo fill;
	private CellBorders borders;
	private StyleImpl style;
	private HAlign horizontal;
	private VAlign vertical;
	private bool wrapText;
	private bool shrinkToFit;
	private bool addIndent;
	private int indentLevel;
	private int orientation;
	private bool locked;
	private bool formulaHidden;
	private bool protectionInherited;
	private bool quotePrefix;
	private bool forcedText;
	private Applied applied;
	private object marker;
	private int references;
	private int pinned;
	private bool interned;
	private int index;

	internal CellRecord(CellReferenceKind table, FontSpec font, NumberFormat2 numberFormat)
	{
		this.table = table;
		this.font = font;
		this.numberFormat = numberFormat;
		fill = PatternInfo.None;
		borders = CellBorders.Empty;
		vertical = VAlign.Bottom;
		locked = true;
		protectionInherited = true;
		index = -1;
	}

	private CellRecord(CellRecord source)
	{
		table = source.table;
		CopyFrom(source);
		index = -1;
	}

	private void CopyFrom(CellRecord source)
	{
		font = source.font;
		numberFormat = source.numberFormat;
		fill = source.fill;
		borders = source.borders;
		style = source.style;
		horizontal = source.horizontal;
		vertical = source.vertical;
		wrapText = source.wrapText;
		shrinkToFit = source.shrinkToFit;
		addIndent = source.addIndent;
		indentLevel = source.indentLevel;
		orientation = source.orientation;
		locked = source.locked;
		formulaHidden = source.formulaHidden;
		protectionInherited = source.protectionInherited;
		quotePrefix = source.quotePrefix;
		forcedText = source.forcedText;
		applied = source.applied;
	}

	internal EvaluationContext Owner()
	{
		return table.Owner();
	}

	internal CellReferenceKind Table()
	{
		return table;
	}

	#region font
	internal FontSpec GetFormat()
	{
		return font;
	}

	internal FontSpec GetFontSpec()
	{
		return font;
	}

	internal FontSpec Font()
	{
		return font;
	}

	internal FontSpec ᜂ()
	{
		return font;
	}

	internal void Apply(FontSpec value)
	{
		font = value;
	}

	/// <summary>
	/// Marks the font as set on this format rather than taken from its style.
	/// </summary>
	internal void SetModified(bool value)
	{
		Set(Applied.Font, value);
	}
	#endregion

	#region number format
	internal NumberFormat2 GetNumberFormat()
	{
		return numberFormat;
	}

	internal NumberFormat2 NumberFormat()
	{
		return numberFormat;
	}

	internal NumberFormat2 Format()
	{
		return numberFormat;
	}

	/// <summary>
	/// Precision as displayed: a number kept in a cell of this format is rounded as the format
	/// shows it (see NumberFormat2.ᜀ(ref double)).
	/// </summary>
	internal void SetNumber(ref double value)
	{
		numberFormat.ᜀ(ref value);
	}

	/// <summary>The id of the number format (49 is the text format @).</summary>
	internal int ᜅ()
	{
		return numberFormat.Id();
	}

	internal NumberFormat2 ᜃ()
	{
		return numberFormat;
	}

	internal void SetNumberFormat(NumberFormat2 value)
	{
		numberFormat = value;
	}

	internal bool NumberFormatDefined()
	{
		return (applied & Applied.NumberFormat) != 0;
	}

	internal void SetNumberFormatDefined(bool value)
	{
		Set(Applied.NumberFormat, value);
	}
	#endregion

	#region fill and borders
	internal PatternInfo GetFill()
	{
		return fill;
	}

	internal void SetFill(PatternInfo value)
	{
		fill = value;
	}

	internal void SetFillChanged(bool value)
	{
		Set(Applied.Fill, value);
	}

	internal CellBorders Borders()
	{
		return borders;
	}

	internal CellBorders GetBorders()
	{
		return borders;
	}

	internal void SetEdge(BordersIndex index, BorderEdge edge)
	{
		borders = borders.With(CellBorders.SlotOf(index), edge);
	}

	internal void SetBordersChanged(bool value)
	{
		Set(Applied.Borders, value);
	}

	/// <summary>
	/// The interned format equal to this one with its left, right, top and bottom edges replaced.
	/// </summary>
	internal CellRecord WithBorders(BorderEdge[] edges)
	{
		CellRecord copy = table.CreateCopy(this);
		CellBorders result = borders;
		for (int side = 0; side < edges.Length && side < 4; side++)
			result = result.With(side, edges[side]);
		copy.borders = result;
		copy.Set(Applied.Borders, result.DefinedMask() != 0);
		return table.Intern(copy);
	}
	#endregion

	#region alignment
	internal HAlign HorizontalAlignment()
	{
		return horizontal;
	}

	internal void SetHorizontalAlignment(HAlign value)
	{
		horizontal = value;
	}

	internal VAlign VerticalAlignment()
	{
		return vertical;
	}

	internal void SetVerticalAlignment(VAlign value)
	{
		vertical = value;
	}

	internal bool WrapText()
	{
		return wrapText;
	}

	internal void SetWrapText(bool value)
	{
		wrapText = value;
	}

	internal bool ShrinkToFit()
	{
		return shrinkToFit;
	}

	internal void SetShrinkToFit(bool value)
	{
		shrinkToFit = value;
	}

	internal bool AddIndent()
	{
		return addIndent;
	}

	internal void SetAddIndent(bool value)
	{
		addIndent = value;
	}

	internal int IndentLevel()
	{
		return indentLevel;
	}

	internal void SetIndentLevel(int value)
	{
		indentLevel = value;
	}

	/// <summary>
	/// The text rotation in degrees (-90..90), or 255 for text stacked vertically.
	/// </summary>
	internal int Orientation()
	{
		return orientation;
	}

	internal int Rotation()
	{
		return orientation;
	}

	internal int GetRotation()
	{
		return orientation;
	}

	internal int ᜌ()
	{
		return orientation;
	}

	internal void SetOrientation(int value)
	{
		orientation = value;
	}

	internal bool IsVertical()
	{
		return orientation == 255;
	}

	/// <summary>
	/// Text that may take several lines: wrapped or stacked.
	/// </summary>
	internal bool IsMultiLine()
	{
		return wrapText || orientation == 255;
	}

	/// <summary>
	/// Text whose height depends on more than the font: rotated or shrunk to fit.
	/// </summary>
	internal bool NeedsMeasure()
	{
		return (orientation != 0 && orientation != 255) || shrinkToFit;
	}

	internal bool AlignmentDefined()
	{
		return (applied & Applied.Alignment) != 0;
	}

	internal void SetAlignmentDefined(bool value)
	{
		Set(Applied.Alignment, value);
	}
	#endregion

	#region protection and text entry
	internal bool Locked()
	{
		return locked;
	}

	internal bool IsLocked()
	{
		return locked;
	}

	internal bool IsProtected()
	{
		return locked;
	}

	internal void SetLocked(bool value)
	{
		locked = value;
	}

	internal bool FormulaHidden()
	{
		return formulaHidden;
	}

	internal void SetFormulaHidden(bool value)
	{
		formulaHidden = value;
	}

	internal bool ProtectionDefined()
	{
		return (applied & Applied.Protection) != 0;
	}

	internal void SetProtectionDefined(bool value)
	{
		Set(Applied.Protection, value);
	}

	internal void SetChanged(bool value)
	{
		Set(Applied.Protection, value);
	}

	/// <summary>
	/// False once the protection is set on the cell itself rather than taken from its style.
	/// </summary>
	internal void SetProtectionInherited(bool value)
	{
		protectionInherited = value;
		Set(Applied.Protection, !value);
	}

	internal bool ProtectionEquals(CellRecord other)
	{
		return locked == other.locked && formulaHidden == other.formulaHidden;
	}

	internal void CopyProtection(CellRecord other)
	{
		locked = other.locked;
		formulaHidden = other.formulaHidden;
	}

	/// <summary>
	/// The cell text starts with an apostrophe that is not part of its value.
	/// </summary>
	internal bool HasPrefixCharacter()
	{
		return quotePrefix;
	}

	internal bool HasPrefix()
	{
		return quotePrefix;
	}

	internal bool QuotePrefix()
	{
		return quotePrefix;
	}

	internal void SetPrefixCharacter(bool value)
	{
		quotePrefix = value;
	}

	internal void SetPrefix(bool value)
	{
		quotePrefix = value;
	}

	/// <summary>
	/// Entries are kept as text even when they read as numbers.
	/// </summary>
	internal bool IsForcedText()
	{
		return forcedText;
	}

	internal void SetForcedText(bool value)
	{
		forcedText = value;
	}
	#endregion

	#region style
	internal StyleImpl GetStyle()
	{
		return style;
	}

	internal StyleImpl Style()
	{
		return style;
	}

	internal void SetStyle(StyleImpl value)
	{
		style = value;
	}

	/// <summary>
	/// The position of this format among the cell formats a file is written with (its s index).
	/// </summary>
	internal int GetStyleId()
	{
		return GetXfId();
	}

	internal int ede()
	{
		return GetStyleId();
	}

	/// <summary>
	/// The position of this format in the workbook's format table; formats not interned yet
	/// report the default, 15.
	/// </summary>
	internal int XfIndex()
	{
		return index < 0 ? 15 : index;
	}

	internal int GetXfId()
	{
		return index < 0 ? 0 : index;
	}

	internal void SetIndex(int value)
	{
		index = value;
	}

	/// <summary>
	/// True when the format sets any group itself rather than taking all of them from its style.
	/// </summary>
	internal bool HasOwnFormat()
	{
		return applied != Applied.None;
	}

	internal bool ᜟ()
	{
		return applied != Applied.None;
	}

	/// <summary>
	/// True when the format sets no group of its own, so it looks exactly like its style.
	/// </summary>
	internal bool IsUniform()
	{
		return applied == Applied.None;
	}

	/// <summary>
	/// True for a format shared through the format table.
	/// </summary>
	internal bool IsShared()
	{
		return interned;
	}

	internal void MarkChanged(bool value)
	{
		Set(Applied.All, value);
	}

	private void Set(Applied group, bool value)
	{
		if (value)
			applied |= group;
		else
			applied &= ~group;
	}
	#endregion

	#region marker and references
	internal object Marker()
	{
		return marker;
	}

	internal void SetMarker(object value)
	{
		marker = value;
	}

	internal void AddRef()
	{
		references++;
	}

	internal void AddReference()
	{
		references++;
	}

	internal void Release()
	{
		if (references > 0)
			references--;
	}

	internal void ReleaseRef()
	{
		Release();
	}

	/// <summary>
	/// Pins the format while a sort holds it outside the sheet; ᝬ unpins it.
	/// </summary>
	internal void ᝧ()
	{
		pinned++;
	}

	internal void ᝬ()
	{
		if (pinned > 0)
			pinned--;
		else
			Release();
	}

	internal int References()
	{
		return references + pinned;
	}
	#endregion

	#region comparing and merging
	/// <summary>
	/// True when both formats look the same and set the same groups.
	/// </summary>
	internal bool SameAs(CellRecord other)
	{
		if ((object)other == (object)this)
			return true;
		if (other == null)
			return false;
		return (object)font == (object)other.font &&
			(object)numberFormat == (object)other.numberFormat &&
			fill.SameAs(other.fill) &&
			borders.SameAs(other.borders) &&
			(object)style == (object)other.style &&
			horizontal == other.horizontal &&
			vertical == other.vertical &&
			wrapText == other.wrapText &&
			shrinkToFit == other.shrinkToFit &&
			addIndent == other.addIndent &&
			indentLevel == other.indentLevel &&
			orientation == other.orientation &&
			locked == other.locked &&
			formulaHidden == other.formulaHidden &&
			quotePrefix == other.quotePrefix &&
			forcedText == other.forcedText &&
			applied == other.applied;
	}

	internal int ValueHash()
	{
		int hash = (int)applied ^ ((int)horizontal << 6) ^ ((int)vertical << 10) ^ (orientation << 14) ^ (indentLevel << 24);
		if (font != null)
			hash ^= font.GetHashCode();
		if (numberFormat != null)
			hash ^= numberFormat.GetHashCode() * 31;
		return hash ^ fill.ValueHash() * 17 ^ borders.ValueHash() * 7;
	}

	/// <summary>
	/// Takes every group source sets itself.
	/// </summary>
	internal void MergeFrom(CellRecord source)
	{
		if ((source.applied & Applied.Font) != 0)
			font = source.font;
		if ((source.applied & Applied.NumberFormat) != 0)
			numberFormat = source.numberFormat;
		if ((source.applied & Applied.Fill) != 0)
			fill = source.fill;
		if ((source.applied & Applied.Borders) != 0)
			borders = source.borders;
		if ((source.applied & Applied.Alignment) != 0)
		{
			horizontal = source.horizontal;
			vertical = source.vertical;
			wrapText = source.wrapText;
			shrinkToFit = source.shrinkToFit;
			addIndent = source.addIndent;
			indentLevel = source.indentLevel;
			orientation = source.orientation;
		}
		if ((source.applied & Applied.Protection) != 0)
			CopyProtection(source);
		applied |= source.applied;
	}

	/// <summary>
	/// The format a cell inserted between this one and next takes: this one, with the borders
	/// both share on the inserted side dropped when next has none there.
	/// </summary>
	internal CellRecord ᜃ(CellRecord next)
	{
		if (next == null || (object)next == (object)this || borders.DefinedMask() == 0)
			return this;
		CellBorders merged = borders.CommonWith(next.borders);
		if (merged.SameAs(borders))
			return this;
		CellRecord copy = table.CreateCopy(this);
		copy.borders = merged;
		return table.Intern(copy);
	}
	#endregion

	/// <summary>
	/// The workbook's table of cell formats: every format a sheet stores is interned here, so
	/// equal formats are one shared record and can be compared by reference.
	/// </summary>
	internal sealed class CellReferenceKind
	{
		private readonly EvaluationContext owner;
		private readonly List<CellRecord> records = new List<CellRecord>();
		private readonly Dictionary<int, List<CellRecord>> byHash = new Dictionary<int, List<CellRecord>>();
		private readonly List<PatternInfo> fills = new List<PatternInfo>();
		/// <summary>
		/// For a table that formats of another workbook are mapped into: the records already
		/// mapped, by source record.
		/// </summary>
		private Dictionary<CellRecord, CellRecord> imported;

		internal CellReferenceKind(EvaluationContext owner)
		{
			this.owner = owner;
			fills.Add(PatternInfo.None);
		}

		internal EvaluationContext Owner()
		{
			return owner;
		}

		internal int Count()
		{
			return records.Count;
		}

		internal CellRecord GetAt(int index)
		{
			return records[index];
		}

		/// <summary>
		/// A new format with the workbook's default font and General number format.
		/// </summary>
		internal CellRecord CreateDefault(FontSpec font, NumberFormat2 numberFormat)
		{
			return new CellRecord(this, font, numberFormat);
		}

		/// <summary>
		/// An editable copy; nothing else holds it until it is interned.
		/// </summary>
		internal CellRecord CreateCopy(CellRecord source)
		{
			CellRecord copy = new CellRecord(source);
			if ((object)source.table != (object)this)
				return new CellRecord(this, source.font, source.numberFormat).Assign(copy);
			return copy;
		}

		internal CellRecord Clone(CellRecord source)
		{
			return CreateCopy(source);
		}

		internal CellRecord CreateEditable(CellRecord source)
		{
			return CreateCopy(source);
		}

		internal CellRecord GetWritable(CellRecord source)
		{
			return CreateCopy(source);
		}

		/// <summary>
		/// The shared record equal to record: an existing one, or record itself, added.
		/// </summary>
		internal CellRecord Intern(CellRecord record)
		{
			if (record.interned && (object)record.table == (object)this)
				return record;
			int hash = record.ValueHash();
			List<CellRecord> bucket;
			if (byHash.TryGetValue(hash, out bucket))
			{
				foreach (CellRecord candidate in bucket)
				{
					if (candidate.SameAs(record))
						return candidate;
				}
			}
			else
				byHash.Add(hash, bucket = new List<CellRecord>());
			if ((object)record.table != (object)this)
				record = CreateCopy(record);
			record.interned = true;
			record.index = records.Count;
			records.Add(record);
			bucket.Add(record);
			return record;
		}

		internal CellRecord Commit(CellRecord record)
		{
			return Intern(record);
		}

		internal CellRecord Copy(CellRecord source)
		{
			return Intern(CreateCopy(source));
		}

		/// <summary>
		/// The format of this table equal to a format of another workbook's table.
		/// </summary>
		internal CellRecord Import(CellRecord source)
		{
			if (source == null || (object)source.table == (object)this)
				return source;
			if (imported == null)
				imported = new Dictionary<CellRecord, CellRecord>();
			CellRecord result;
			if (!imported.TryGetValue(source, out result))
			{
				result = Intern(CreateCopy(source));
				imported.Add(source, result);
			}
			return result;
		}

		internal CellRecord Map(CellRecord source)
		{
			return Import(source);
		}

		/// <summary>
		/// The unlocked equal of a format: pasting into a protected sheet keeps cells editable.
		/// </summary>
		internal CellRecord Convert(CellRecord source)
		{
			CellRecord copy = CreateCopy(source);
			copy.locked = false;
			copy.Set(Applied.Protection, true);
			return Intern(copy);
		}

		/// <summary>
		/// cell's format with style applied: the groups the cell sets itself stay, the others come
		/// from the style.
		/// </summary>
		internal CellRecord Combine(CellRecord cell, StyleImpl style)
		{
			CellRecord copy = CreateCopy(cell);
			if (style != null)
			{
				CellRecord styleFormat = style.GetFormat();
				Applied own = copy.applied;
				copy.CopyFrom(styleFormat);
				copy.applied = Applied.None;
				CellRecord mine = CreateCopy(cell);
				mine.applied = own;
				copy.MergeFrom(mine);
				copy.style = style;
			}
			return Intern(copy);
		}

		/// <summary>
		/// Gives a format back when a store holding it is dropped.
		/// </summary>
		internal void Release(CellRecord record)
		{
			record.Release();
		}

		internal PatternInfo CreateCopy(PatternInfo source)
		{
			return source.Copy();
		}

		/// <summary>
		/// The shared fill equal to fill.
		/// </summary>
		internal PatternInfo Register(PatternInfo fill)
		{
			foreach (PatternInfo candidate in fills)
			{
				if (candidate.SameAs(fill))
					return candidate;
			}
			fills.Add(fill);
			return fill;
		}
	}

	private CellRecord Assign(CellRecord source)
	{
		CopyFrom(source);
		return this;
	}
}
