/*
 * Parses a number format of up to four FormatSections and renders values with it. Parse splits the
 * text at ';' and counts the number-taking sections in conditionalCount; RenderValue sends numbers
 * through MatchesCondition on those sections and sends text to the last section when it is a text
 * section. NumberFormatTable keeps formats by id: ids below 164 are built-ins parsed on demand
 * from locale text, custom ids start at 164, and Add and Intern return an equivalent stored format
 * instead of a duplicate. WriteFormats, SaveBinary and Compact renumber custom formats, so a
 * format's Id() can change during them.
 */
using System;
using System.Diagnostics;

internal partial class NumberFormat2 : IRefreshable
{
	private bool isRegistered;

	/// <summary>
	/// Compared by IsEquivalentTo; a number that no section takes renders as success only while it
	/// is null.
	/// </summary>
	private string sourceText;

	/// <summary>
	/// Table slot of this format; SetId casts the value to 16 bits.
	/// </summary>
	private ushort id;

	private NumberFormatTable table;

	private const int NoId = -1;

	/// <summary>
	/// Result cached by NumberFormatTable.Intern, cleared by Refresh.
	/// </summary>
	private NumberFormat2 interned;

	/// <summary>
	/// Leading sections that take numbers; text sections and a General or empty fourth section are
	/// not counted.
	/// </summary>
	private byte conditionalCount;

	private byte sectionCount;

	/// <summary>
	/// Array of four created by Reset and reused after it.
	/// </summary>
	private FormatSection[] sections;

	internal NumberFormat2()
	{
	}

	internal new int GetHashCode()
	{
		return base.GetHashCode();
	}

	void IRefreshable.Refresh()
	{
		interned = null;
	}

	internal bool HasCondition()
	{
		for (int i = 0; i < sectionCount; i++)
		{
			if (sections[i].HasConditionFlag())
			{
				return true;
			}
		}
		return false;
	}

	internal int Id()
	{
		return id;
	}

	internal void SetId(int value)
	{
		id = (ushort)value;
	}

	internal bool IsRegistered()
	{
		return isRegistered;
	}

	internal bool FirstHasDigits()
	{
		return sectionCount != 0 && sections[0].HasDigitFlag();
	}

	internal bool FirstHasDigitOrText()
	{
		return sectionCount != 0 && (sections[0].HasDigitFlag() || sections[0].HasSuffixFlag());
	}

	internal bool IsSingleGeneral()
	{
		return sectionCount == 1 && sections[0].IsGeneralToken();
	}

	internal bool FirstHasFractionFlag()
	{
		return sectionCount != 0 && sections[0].HasFractionFlag();
	}

	/// <summary>
	/// Tests the Numeric bit of the first section.
	/// </summary>
	internal bool FirstHasSpacing()
	{
		return sectionCount != 0 && sections[0].HasDateFlag();
	}

	internal bool FirstHasPercent()
	{
		return sectionCount != 0 && sections[0].HasPercentFlag();
	}

	/// <summary>
	/// Reads sections[0] without checking sectionCount, so sections must exist.
	/// </summary>
	internal bool FirstIsText()
	{
		return sections[0].IsTextSection();
	}

	internal bool FirstHasSuffix()
	{
		return sectionCount != 0 && sections[0].HasSuffixFlag();
	}

	internal FormatFlags FirstFlags()
	{
		return sections[0].FlagsValue();
	}

	[Conditional("DEBUG")]
	internal void ValidateSections()
	{
	}

	/// <summary>
	/// Returns 1 when a second section exists and has a color, leaving that color in the cleared
	/// state; otherwise 0.
	/// </summary>
	internal int RenderSecondSection(ref RenderState state, EvaluationContext context)
	{
		if (sectionCount > 1)
		{
			state.Clear();
			sections[1].ApplyColor(ref state, context);
			if (!state.HasColor())
			{
				return 0;
			}
			return 1;
		}
		return 0;
	}

	/// <summary>
	/// Builds a short type code from the first section: 'G' for no sections, General, fractions and
	/// text, RenderGeneral's code for date and time, and WriteTypeCode otherwise. A colored
	/// non-text second section adds '-', and an escaped '(' in the first adds "()";
	/// "0.00;[Red]-0.00" yields 'F', 2 and '-'.
	/// </summary>
	internal bool RenderFormat(ref CharBuffer output, ref RenderState state, EvaluationContext context)
	{
		if (sectionCount == 0)
		{
			output.ᜃ('G');
		}
		else
		{
			FormatSection section = sections[0];
			if (section.IsNumberOnly() || section.HasFractionFlag() || section.IsTextSection())
			{
				output.ᜃ('G');
			}
			else if (section.HasDigitOrDecimalFlag())
			{
				if (!section.RenderGeneral(ref output))
				{
					return false;
				}
			}
			else
			{
				section.WriteTypeCode(ref output);
			}
			state.Clear();
			if (sectionCount > 1)
			{
				sections[1].ApplyColor(ref state, context);
				if (state.HasColor() && !sections[1].IsTextSection())
				{
					output.ᜃ('-');
				}
			}
			if (!sections[0].IsTextSection() && sections[0].HasOpenParen())
			{
				output.ᜄ("()");
			}
		}
		return true;
	}

	internal int ParenthesisFlag()
	{
		if (sectionCount <= 0 || !sections[0].HasOpenParen())
		{
			return 0;
		}
		return 1;
	}

	internal bool Render(EvaluationContext context, BondFunctions.NumericResult value, ref RenderState state, int padding, bool showZero)
	{
		return RenderValue(context, value, ref state, context.Date1904 ? RenderOptions.Date1904 : default(RenderOptions), padding, showZero);
	}

	/// <summary>
	/// Resets the output and dispatches on the kind of value. Numbers try the conditional sections
	/// in order; a format with sections but none that takes numbers, such as "@", shows the number
	/// in General form. Values in value.elt and those from value.ᜯ() go through the last section
	/// when it is a text section or a fourth section is empty or General, otherwise straight to
	/// Output2.
	/// </summary>
	internal bool RenderValue(EvaluationContext context, BondFunctions.NumericResult value, ref RenderState state, RenderOptions options, int padding, bool showZero)
	{
		CalcEngine info = context.czp;
		state.SetPadding(padding);
		state.Output2.ᜅ(0);
		if (value.ᜨ())
		{
			value.emg();
		}
		if (value.ᜪ())
		{
			int index = 0;
			bool first = true;
			while (true)
			{
				if (index == conditionalCount)
				{
					if (index == 0 && sectionCount != 0)
					{
						state.Output2.ᜁ(value.els, state.Padding(), info.GetLocale());
						state.SetJustified(true);
						return true;
					}
					return sourceText == null;
				}
				bool showSign;
				if (sections[index].MatchesCondition(ref value.els, index, conditionalCount, out showSign, ref first))
				{
					return sections[index].RenderNumeric(context, value.ᜰ(), ref state, options, showSign, index, showZero);
				}
				index++;
			}
		}
		if (value.ᜮ())
		{
			if (sectionCount != 0 && sections[sectionCount - 1].IsTextSection() || sectionCount == 4 && (sections[3].IsEmpty() || sections[3].IsNumberOnly()))
			{
				sections[sectionCount - 1].RenderLiteral(context, ref value.elt, ref state, options);
			}
			else
			{
				state.Output2.ᜅ(ref value.elt);
			}
		}
		else if (value.ᜫ())
		{
			if (sectionCount != 0 && sections[sectionCount - 1].IsTextSection() || sectionCount == 4 && (sections[3].IsEmpty() || sections[3].IsNumberOnly()))
			{
				state.Digits.ᜅ(info.GetLocale().ᜀ(value.ᜯ()));
				sections[sectionCount - 1].RenderLiteral(context, ref state.Digits, ref state, options);
			}
			else
			{
				state.Output2.ᜅ(info.GetLocale().ᜀ(value.ᜯ()));
			}
		}
		else if (value.ᜩ())
		{
			state.Output2.ᜅ(info.GetLocale().ᜀ(value.ᜦ()));
		}
		return true;
	}

	/// <summary>
	/// Parses sections until the input ends; a fourth number-taking section, or more input after a
	/// text section or after four sections, fails and resets everything. With "0;-0;;@" the first
	/// three sections are conditional and @ makes the fourth.
	/// </summary>
	internal bool Parse(CalcEngine info, ref FormatCursor cursor, ref CharBuffer buffer, bool invariant)
	{
		Reset();
		while (true)
		{
			if (!sections[sectionCount].ParseSection(info, ref cursor, ref buffer, sectionCount, invariant))
			{
				// The failed section is counted so that Reset clears it too.
				sectionCount++;
				break;
			}
			FormatFlags flags = sections[sectionCount++].FlagsValue();
			if ((flags != FormatFlags.General || sectionCount != 4) && flags != FormatFlags.Text && (flags != FormatFlags.None || sectionCount != 4))
			{
				if (sectionCount == 4)
				{
					break;
				}
				conditionalCount++;
			}
			if (cursor.ᜅ())
			{
				// One or two sections, all conditional, ending in a conditioned numeric or
				// unmarked section, get a General section appended for values no condition takes;
				// "[>100]0" becomes two sections.
				if (conditionalCount > 0 && conditionalCount < 3 && conditionalCount == sectionCount && sections[sectionCount - 1].NeedsSeparator())
				{
					sections[sectionCount].SetGeneral();
					sectionCount++;
					conditionalCount++;
				}
				return true;
			}
			if (conditionalCount < sectionCount || sectionCount == 4)
			{
				break;
			}
			cursor.ghn();
		}
		Reset();
		return false;
	}

	/// <summary>
	/// Rounds value as the section picked by MatchesCondition would show it; when none takes it,
	/// DoubleMath.ᜁ is applied.
	/// </summary>
	internal void NormalizeValue(ref double value)
	{
		int index = 0;
		bool first = true;
		while (true)
		{
			if (index == conditionalCount)
			{
				DoubleMath.ᜁ(ref value);
				return;
			}
			bool showSign;
			if (sections[index].MatchesCondition(ref value, index, conditionalCount, out showSign, ref first))
			{
				sections[index].ApplyRounding(table.Environment, ref value);
				return;
			}
			index++;
		}
	}

	/// <summary>
	/// Uses the Environment.glg buffer that other table methods also fill.
	/// </summary>
	internal string ToText(bool invariant)
	{
		table.Environment.glg.ᜅ(0);
		WriteSections(ref table.Environment.glg, invariant);
		return table.Environment.glg.ToString();
	}

	/// <summary>
	/// Sections are joined with ';', and nothing is written for an empty format.
	/// </summary>
	internal void WriteSections(ref CharBuffer buffer, bool invariant)
	{
		if (sectionCount != 0)
		{
			int index = 0;
			while (true)
			{
				sections[index].WriteFormatCode(table.Environment, ref buffer, invariant);
				if (++index == sectionCount)
				{
					break;
				}
				buffer.ᜃ(';');
			}
		}
	}

	/// <summary>
	/// Writes a format record with the id and the invariant text.
	/// </summary>
	internal void WriteXml(RecordWriter writer)
	{
		writer.ᜀ(RecordWriterMode.Format);
		writer.etl.ᜅ(0);
		WriteSections(ref writer.etl, true);
		writer.euq(Id());
		writer.ᜁ(ref writer.etl);
		writer.ᜊ();
	}

	private NumberFormat2(NumberFormatTable table, int id)
	{
		this.table = table;
		SetId(id);
	}

	/// <summary>
	/// Formats match when the source texts agree under CodeMap.ᜀ, both counts agree and every
	/// section IsSameAs its partner.
	/// </summary>
	internal bool IsEquivalentTo(NumberFormat2 other)
	{
		if (CodeMap.ᜀ(sourceText, other.sourceText) && conditionalCount == other.conditionalCount && sectionCount == other.sectionCount)
		{
			for (int i = 0; i < sectionCount; i++)
			{
				if (!sections[i].IsSameAs(ref other.sections[i]))
				{
					return false;
				}
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Shares the sections array instead of copying it, so both formats see later changes; id and
	/// table stay those of this format.
	/// </summary>
	private void CopyFrom(NumberFormat2 other)
	{
		isRegistered = other.isRegistered;
		sourceText = other.sourceText;
		conditionalCount = other.conditionalCount;
		sectionCount = other.sectionCount;
		sections = other.sections;
	}

	/// <summary>
	/// Used sections go back to default structs and the array is kept.
	/// </summary>
	private void Reset()
	{
		if (sections == null)
		{
			sections = new FormatSection[4];
		}
		else
		{
			while (sectionCount > 0)
			{
				sections[--sectionCount] = default(FormatSection);
			}
		}
		conditionalCount = 0;
	}

	private NumberFormat2 Interned()
	{
		return interned;
	}

	/// <summary>
	/// Caching happens only while Environment.gmz() is true, and this format is then passed to
	/// Environment.ᜀ.
	/// </summary>
	private void SetInterned(NumberFormat2 format)
	{
		if (table.Environment.gmz())
		{
			table.Environment.ᜀ(this);
			interned = format;
		}
	}

	internal partial class NumberFormatTable
	{
		/// <summary>
		/// Ids below this are built-ins whose text comes from the locale.
		/// </summary>
		private const int FirstCustomId = 164;

		/// <summary>
		/// Upper bound on ids, checked by EnsureCapacity and the readers.
		/// </summary>
		private const int MaxFormats = 4096;

		internal readonly CalcEngine Environment;

		private NumberFormat2[] formats;

		/// <summary>
		/// One past the highest id in use, not the number of stored formats.
		/// </summary>
		private int count;

		/// <summary>
		/// Built-in ids are parsed from locale text on first use, or again while unregistered; if a
		/// format already stored there differs from the parsed one, it moves to a new custom id and
		/// the slot takes the parsed format. Custom ids are read straight from the array.
		/// </summary>
		internal NumberFormat2 this[int id]
		{
			get
			{
				NumberFormat2 format = null;
				if (id < FirstCustomId)
				{
					if (id < formats.Length)
					{
						format = formats[id];
					}
					if (format == null || !format.IsRegistered())
					{
						CharBuffer text = CharBuffer.ggh;
						Environment.GetLocale().WriteFormatCode(ref text, id);
						if (text.ᜆ() == 0)
						{
							int fallback = 0;
							// Ids without locale text borrow another: 27 to 31, 36, 50 to 58, 71
							// and 72 use 14; 32 to 35 use 21; 59 to 68 use 1 to 10; 69 and 70 use
							// 12 and 13; 73 to 75 use 15 to 17; 76 and 77 use 20 and 21; 78 uses
							// 22; 79 to 81 use 45 to 47; others use 0.
							switch (id)
							{
							case 27:
							case 28:
							case 29:
							case 30:
							case 31:
							case 36:
							case 50:
							case 51:
							case 52:
							case 53:
							case 54:
							case 55:
							case 56:
							case 57:
							case 58:
							case 71:
							case 72:
								fallback = 14;
								break;
							case 32:
							case 33:
							case 34:
							case 35:
								fallback = 21;
								break;
							case 59:
							case 60:
							case 61:
							case 62:
							case 63:
							case 64:
							case 65:
							case 66:
							case 67:
							case 68:
								fallback = 1 + (id - 59);
								break;
							case 69:
							case 70:
								fallback = 12 + (id - 69);
								break;
							case 73:
							case 74:
							case 75:
								fallback = 15 + (id - 73);
								break;
							case 76:
							case 77:
								fallback = 20 + (id - 76);
								break;
							case 78:
								fallback = 22;
								break;
							case 79:
							case 80:
							case 81:
								fallback = 45 + (id - 79);
								break;
							}
							Environment.GetLocale().WriteFormatCode(ref text, fallback);
						}
						FormatCursor cursor = new FormatCursor(Environment.GetLocale(), text);
						NumberFormat2 parsed = new NumberFormat2(this, id);
						parsed.Parse(Environment, ref cursor, ref Environment.gli, false);
						if (format != null)
						{
							if (!format.IsEquivalentTo(parsed))
							{
								int slot = Math.Max(count, FirstCustomId);
								EnsureCapacity(slot + 1);
								formats[slot] = format;
								format.SetId(slot);
								count = slot + 1;
								formats[id] = format = parsed;
							}
						}
						else
						{
							formats[id] = format = parsed;
							if (id >= count)
							{
								count = id + 1;
							}
						}
						format.isRegistered = true;
					}
				}
				else
				{
					format = formats[id];
				}
				return format;
			}
		}

		/// <summary>
		/// Returns any stored format; otherwise a built-in id is loaded and an unknown custom id
		/// falls back to General at id 0.
		/// </summary>
		internal NumberFormat2 GetOrLoad(int id)
		{
			if (id < formats.Length)
			{
				NumberFormat2 format = formats[id];
				if (format != null)
				{
					return format;
				}
			}
			if (id >= FirstCustomId)
			{
				id = 0;
			}
			return this[id];
		}

		internal int CustomCount()
		{
			return count;
		}

		internal NumberFormat2 GeneralFormat()
		{
			return this[0];
		}

		internal NumberFormatTable(CalcEngine environment)
		{
			Environment = environment;
			formats = new NumberFormat2[180];
		}

		/// <summary>
		/// At the first empty custom slot, moves every later format down over the gaps, renumbering
		/// each, then lowers count and stops.
		/// </summary>
		internal void Compact()
		{
			for (int i = FirstCustomId; i < count; i++)
			{
				if (formats[i] == null)
				{
					int target = i;
					while (++i < count)
					{
						NumberFormat2 format = formats[i];
						if (format != null)
						{
							formats[i] = null;
							format.id = (ushort)target;
							formats[target++] = format;
						}
					}
					count = target;
					return;
				}
			}
		}

		internal NumberFormat2 ReadFormatRef(RecordWriter reader)
		{
			// Same lookup as GetOrLoad, with the id read from the record.
			ushort id = reader.ᜠ();
			if (id < CustomCount())
			{
				NumberFormat2 format = formats[id];
				if (format != null)
				{
					return format;
				}
			}
			if (id >= FirstCustomId)
			{
				id = 0;
			}
			return this[id];
		}

		internal NumberFormat2 GetRaw(int id)
		{
			return formats[id];
		}

		/// <summary>
		/// Custom ids always go to the indexer; built-ins only when the locale's Attach(id) is
		/// true, otherwise null.
		/// </summary>
		internal NumberFormat2 GetBuiltinOrLoad(int id)
		{
			NumberFormat2 format = null;
			if (id >= FirstCustomId || Environment.GetLocale().Attach(id))
			{
				format = this[id];
			}
			return format;
		}

		internal NumberFormat2 GetExisting(int id)
		{
			if (id >= formats.Length)
			{
				return null;
			}
			return formats[id];
		}

		/// <summary>
		/// Parses into a throwaway format to test the text; no slot is filled.
		/// </summary>
		internal bool TryParse(string text)
		{
			NumberFormat2 format = new NumberFormat2();
			Environment.glg.ᜅ(text);
			FormatCursor cursor = new FormatCursor(Environment.GetLocale(), Environment.glg);
			return format.Parse(Environment, ref cursor, ref Environment.gli, false);
		}

		/// <summary>
		/// Parses text into the next custom slot, reusing a format left there, then searches every
		/// id for an equivalent stored format. A match is returned and the new format is left
		/// beyond count; if loading built-ins during the search moved formats to ids after slot,
		/// those shift down one and the new format goes last before count drops. Null means the
		/// text did not parse.
		/// </summary>
		internal NumberFormat2 Add(CharBuffer text, bool invariant)
		{
			int slot = Math.Max(count, FirstCustomId);
			EnsureCapacity(slot + 1);
			NumberFormat2 format = formats[slot];
			if (format == null)
			{
				formats[slot] = format = new NumberFormat2(this, slot);
			}
			FormatCursor cursor = new FormatCursor(Environment.GetLocale(), text);
			if (!format.Parse(Environment, ref cursor, ref Environment.gli, invariant))
			{
				return null;
			}
			int previousCount = count;
			count = slot + 1;
			for (int i = 0; i < count; i++)
			{
				NumberFormat2 existing = this[i];
				// existing == GetExisting(i) keeps only formats actually stored at that id.
				if (existing != null && existing == GetExisting(i) && existing != format && existing.IsEquivalentTo(format))
				{
					if (count == slot + 1)
					{
						count = Math.Max(previousCount, i + 1);
					}
					else
					{
						while (slot + 1 < count)
						{
							NumberFormat2 next = formats[slot + 1];
							next.SetId(slot);
							formats[slot] = next;
							slot++;
						}
						format.SetId(slot);
						formats[slot] = format;
						count--;
					}
					return existing;
				}
			}
			return format;
		}

		/// <summary>
		/// Returns the cached result, else the first equivalent stored format, else a new slot at
		/// the end that shares the sections of format.
		/// </summary>
		internal NumberFormat2 Intern(NumberFormat2 format)
		{
			if (format.Interned() != null)
			{
				return format.Interned();
			}
			int limit = Math.Max(count, FirstCustomId);
			for (int i = 0; i < limit; i++)
			{
				NumberFormat2 existing = this[i];
				if (existing != null && existing == GetExisting(i) && existing.IsEquivalentTo(format))
				{
					format.SetInterned(existing);
					return existing;
				}
			}
			EnsureCapacity(limit + 1);
			NumberFormat2 added = formats[limit];
			if (added == null)
			{
				formats[limit] = added = new NumberFormat2(this, limit);
			}
			added.CopyFrom(format);
			count = limit + 1;
			format.SetInterned(added);
			return added;
		}

		/// <summary>
		/// Reserves room from the count attribute, rejects a negative count or one that passes 4096
		/// ids, then reads each numFmt child.
		/// </summary>
		internal void ReadFormats(IAnchorValue reader)
		{
			int formatCount;
			if (reader.ReadInt("count", out formatCount))
			{
				EnsureCapacity(FirstCustomId + formatCount);
			}
			if (formatCount < 0 || FirstCustomId + formatCount > MaxFormats)
			{
				reader.ThrowInvalid();
			}
			reader.ReadChildren(new ActionHandler(() =>
			{
				if (reader.ElementName() == "numFmt")
				{
					ReadNumFmt(reader);
					return;
				}
				reader.UnknownElement();
			}));
		}

		/// <summary>
		/// Sends every unregistered built-in through the indexer, which moves it to a custom id
		/// when it differs from the locale version; the writers call this first so such formats get
		/// written.
		/// </summary>
		private void EnsureBuiltinsLoaded()
		{
			int limit = Math.Min(formats.Length, FirstCustomId);
			for (int i = 0; i < limit; i++)
			{
				NumberFormat2 format = formats[i];
				if (format != null && !format.isRegistered)
				{
					NumberFormat2 loaded = this[i];
				}
			}
		}

		/// <summary>
		/// Writes the number of custom formats and then each one, renumbering them densely from 164
		/// and clearing the slots left over; custom formats at 164 and 170 with nothing between end
		/// up at 164 and 165.
		/// </summary>
		internal void WriteFormats(PartWriter writer)
		{
			writer.StartElement("numFmts");
			int next = FirstCustomId;
			int written = 0;
			EnsureBuiltinsLoaded();
			for (int i = FirstCustomId; i < count; i++)
			{
				if (formats[i] != null)
				{
					written++;
				}
			}
			writer.WriteIntAttribute("count", written);
			for (int i = FirstCustomId; i < count; i++)
			{
				NumberFormat2 format = formats[i];
				if (format != null)
				{
					format.SetId(next);
					formats[next++] = format;
					WriteNumFmt(writer, format);
				}
			}
			// Also clears a spare slot at count that Add can leave filled.
			if (count < formats.Length)
			{
				formats[count] = null;
			}
			while (count > next)
			{
				formats[--count] = null;
			}
			writer.EndElement();
		}

		/// <summary>
		/// A missing, out-of-range or already used numFmtId is invalid; the code is parsed in
		/// invariant mode, and one that fails leaves the slot null while still raising count.
		/// </summary>
		internal void ReadNumFmt(IAnchorValue reader)
		{
			string formatCode = "";
			int formatId = -1;
			reader.ReadAttributes(new ActionHandler(() =>
			{
				switch (reader.AttributeName())
				{
				case "formatCode":
					formatCode = reader.ifz();
					return;
				case "numFmtId":
					formatId = reader.ReadInt();
					return;
				default:
					reader.UnknownAttribute();
					return;
				}
			}));
			if (formatId < 0 || formatId >= MaxFormats)
			{
				reader.ThrowInvalid();
			}
			EnsureCapacity(formatId + 1);
			if (formats[formatId] != null)
			{
				reader.ThrowInvalid();
			}
			NumberFormat2 format = new NumberFormat2(this, formatId);
			Environment.glg.ᜅ(formatCode);
			FormatCursor cursor = new FormatCursor(Environment.GetLocale(), Environment.glg);
			if (!format.Parse(Environment, ref cursor, ref Environment.gli, true))
			{
				format = null;
			}
			formats[formatId] = format;
			if (formatId + 1 > count)
			{
				count = formatId + 1;
			}
		}

		internal void WriteNumFmt(PartWriter writer, NumberFormat2 format)
		{
			writer.StartElement("numFmt");
			Environment.glg.ᜅ(0);
			format.WriteSections(ref Environment.glg, true);
			writer.WriteIntAttribute("numFmtId", format.Id());
			writer.WriteBufferAttribute2("formatCode", ref Environment.glg);
			writer.EndElement();
		}

		/// <summary>
		/// An id already in use calls reader.euv(); text that fails to parse returns null and
		/// stores nothing.
		/// </summary>
		internal NumberFormat2 ReadFormatBinary(RecordWriter reader)
		{
			int formatId = reader.ᜠ();
			int length = reader.ᜠ();
			int options = reader.eup();
			reader.ᜀ(length, options, ref reader.etl);
			EnsureCapacity(formatId + 1);
			if (formats[formatId] != null)
			{
				reader.euv();
			}
			NumberFormat2 format = new NumberFormat2(this, formatId);
			FormatCursor cursor = new FormatCursor(Environment.GetLocale(), reader.etl);
			if (!format.Parse(Environment, ref cursor, ref Environment.gli, true))
			{
				return null;
			}
			formats[formatId] = format;
			if (formatId + 1 > count)
			{
				count = formatId + 1;
			}
			return format;
		}

		/// <summary>
		/// Writes built-ins 5 to 8, then 42, 41, 44 and 43 in that order, then the custom formats
		/// renumbered densely from 164 as WriteFormats does.
		/// </summary>
		internal void SaveBinary(RecordWriter writer)
		{
			EnsureBuiltinsLoaded();
			this[5].WriteXml(writer);
			this[6].WriteXml(writer);
			this[7].WriteXml(writer);
			this[8].WriteXml(writer);
			this[42].WriteXml(writer);
			this[41].WriteXml(writer);
			this[44].WriteXml(writer);
			this[43].WriteXml(writer);
			int next = FirstCustomId;
			for (int i = FirstCustomId; i < count; i++)
			{
				NumberFormat2 format = formats[i];
				if (format != null)
				{
					format.SetId(next);
					formats[next++] = format;
					format.WriteXml(writer);
				}
			}
			if (count < formats.Length)
			{
				formats[count] = null;
			}
			while (count > next)
			{
				formats[--count] = null;
			}
		}

		/// <summary>
		/// Throws above 4096; otherwise grows by half or to size, whichever is larger, so 180 slots
		/// become 270.
		/// </summary>
		private void EnsureCapacity(int size)
		{
			if (size > MaxFormats)
			{
				throw new InvalidOperationException("Too many formats");
			}
			if (size > formats.Length)
			{
				NumberFormat2[] grown = new NumberFormat2[Math.Max(formats.Length * 3 / 2, size)];
				ArrayCopy.ᜀ(formats, grown, formats.Length);
				formats = grown;
			}
		}
	}
}
