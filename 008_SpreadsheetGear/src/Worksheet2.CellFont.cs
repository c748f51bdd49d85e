using System;
using SpreadsheetGear;

internal partial class Worksheet2
{
	internal partial class RangeImpl
	{
		private sealed partial class CellFormat
		{
			/// <summary>
			/// The font of a range (IRange.Font) or of characters of a text cell
			/// (ICharacters.Font). A getter gives the value all cells (or all runs) share, with a
			/// Defined flag that is false when they differ; a setter rewrites every cell or run
			/// whose font differs, and raises one change notice.
			/// </summary>
			internal sealed class CellFontProxy : IFontWithColor
			{
				private enum Property
				{
					Bold,
					Italic,
					Strikethrough,
					Outline,
					Shadow,
					Superscript,
					Subscript,
					Name,
					Size,
					Underline,
					Color
				}

				private readonly EvaluationContext book;
				private readonly object parent;
				private FontSpec.FontFlags flags;
				private FontSpec.FontFlags flagsDefined;
				private string name;
				private bool nameDefined;
				private int sizeTwips;
				private bool sizeDefined;
				private UnderlineStyle underline;
				private bool underlineDefined;
				private ColorValue color;
				private bool colorDefined;

				internal CellFontProxy(EvaluationContext book, object parent)
				{
					this.book = book;
					this.parent = parent;
				}

				/// <summary>
				/// The CellFormat or CellCharacters the font belongs to.
				/// </summary>
				internal object Parent
				{
					get { return parent; }
				}

				/// <summary>
				/// Seeds every value from one font and marks each one defined; RefreshFrom then
				/// narrows them.
				/// </summary>
				internal void LoadFrom(FontSpec font)
				{
					flags = font.Flags();
					flagsDefined = (FontSpec.FontFlags)(-1);
					name = font.FontName();
					nameDefined = true;
					sizeTwips = font.FontSizeTwips();
					sizeDefined = true;
					underline = font.hsn();
					underlineDefined = true;
					color = font.hsh();
					colorDefined = true;
				}

				/// <summary>
				/// Each value that differs from font loses its Defined flag, so a flag stays true
				/// only when all fonts agree. Names compare without case.
				/// </summary>
				internal void RefreshFrom(FontSpec font)
				{
					flagsDefined &= ~(flags ^ font.Flags());
					if (string.Compare(name, font.FontName(), StringComparison.InvariantCultureIgnoreCase) != 0)
						nameDefined = false;
					if (sizeTwips != font.FontSizeTwips())
						sizeDefined = false;
					if (underline != font.hsn())
						underlineDefined = false;
					if (ColorValue.Differs(color, font.hsh()))
						colorDefined = false;
				}

				private void EnsureLoaded()
				{
					CellFormat format = parent as CellFormat;
					if (format != null)
					{
						format.EnsureLoaded();
						return;
					}
					CellCharacters characters = (CellCharacters)parent;
					characters.EnsureCurrent();
					CellCharacters.RunCursor runs = new CellCharacters.RunCursor(characters);
					if (runs.GetFormat() == null)
					{
						LoadFrom(characters.OwnerRange().sheet.GetCell(characters.OwnerRange().Row, characters.OwnerRange().Column).GetFormat());
						return;
					}
					LoadFrom(runs.GetFormat());
					for (runs.MoveNext(); runs.GetFormat() != null; runs.MoveNext())
						RefreshFrom(runs.GetFormat());
				}

				private bool GetFlag(FontSpec.FontFlags flag)
				{
					EnsureLoaded();
					return (flags & flag) != 0;
				}

				private bool FlagDefined(FontSpec.FontFlags flag)
				{
					EnsureLoaded();
					return (flagsDefined & flag) != 0;
				}

				/// <summary>
				/// The font with one value changed; the same font when the value is already set.
				/// </summary>
				private static FontSpec With(FontSpec font, Property property, object value)
				{
					FontSpec.FontFlags fontFlags = font.Flags();
					string fontName = font.FontName();
					int size = font.FontSizeTwips();
					UnderlineStyle fontUnderline = font.hsn();
					ColorValue fontColor = font.hsh();
					switch (property)
					{
						case Property.Name:
							fontName = (string)value;
							break;
						case Property.Size:
							size = (int)value;
							break;
						case Property.Underline:
							fontUnderline = (UnderlineStyle)value;
							break;
						case Property.Color:
							fontColor = (ColorValue)value;
							break;
						default:
							FontSpec.FontFlags flag = FlagOf(property);
							if ((bool)value)
							{
								fontFlags |= flag;
								// A font is either superscript or subscript.
								if (flag == FontSpec.FontFlags.Superscript)
									fontFlags &= ~FontSpec.FontFlags.Subscript;
								else if (flag == FontSpec.FontFlags.Subscript)
									fontFlags &= ~FontSpec.FontFlags.Superscript;
							}
							else
								fontFlags &= ~flag;
							break;
					}
					FontSpec changed = new FontSpec(fontName, size, fontFlags, fontUnderline, font.ᜎ(), fontColor);
					return changed.Equals(font) ? font : changed;
				}

				private static FontSpec.FontFlags FlagOf(Property property)
				{
					switch (property)
					{
						case Property.Bold:
							return FontSpec.FontFlags.Bold;
						case Property.Italic:
							return FontSpec.FontFlags.Italic;
						case Property.Strikethrough:
							return FontSpec.FontFlags.Strikeout;
						case Property.Outline:
							return FontSpec.FontFlags.Outline;
						case Property.Shadow:
							return FontSpec.FontFlags.Shadow;
						case Property.Superscript:
							return FontSpec.FontFlags.Superscript;
						default:
							return FontSpec.FontFlags.Subscript;
					}
				}

				/// <summary>
				/// Writes one value into the fonts of every cell of the range, or of every run of
				/// the characters.
				/// </summary>
				private void Set(Property property, object value)
				{
					CellFormat format = parent as CellFormat;
					FontTable fonts = book.FontTable();
					bool changed = false;
					RangeImpl range;
					if (format != null)
					{
						range = format.Owner();
						range.GetCellState(false, false, false, true);
						CellCursor cursor = new CellCursor(range, false);
						while (cursor.GetCurrentCell() != null)
						{
							FontSpec current = cursor.GetCurrentCell().GetFormat();
							FontSpec next = With(current, property, value);
							// A cell without a format of its own is given one even when its
							// font already matches, as with the fill.
							if ((object)next != (object)current || !cursor.GetCurrentCell().HasOwnFormat())
							{
								CellRecord record = cursor.CurrentArea();
								record.Apply(fonts.FontFor(next));
								record.SetModified(true);
								changed = true;
							}
							cursor.Flush();
						}
					}
					else
					{
						CellCharacters characters = (CellCharacters)parent;
						range = characters.OwnerRange();
						range.GetCellState(false, false, false, true);
						CellCharacters.RunCursor runs = new CellCharacters.RunCursor(characters);
						for (; runs.GetFormat() != null; runs.MoveNext())
						{
							FontSpec next = With(runs.GetFormat(), property, value);
							if ((object)next != (object)runs.GetFormat())
							{
								runs.SetFormat(fonts.FontFor(next));
								changed = true;
							}
						}
						if (changed)
							runs.Refresh();
					}
					if (changed)
						range.RaiseChange(PageState.Value2);
				}

				public IWorkbookSet WorkbookSet
				{
					get { return ((IWorkbook)book).WorkbookSet; }
				}

				public bool Bold
				{
					get { return GetFlag(FontSpec.FontFlags.Bold); }
					set { Set(Property.Bold, value); }
				}

				public bool BoldDefined
				{
					get { return FlagDefined(FontSpec.FontFlags.Bold); }
				}

				public bool Italic
				{
					get { return GetFlag(FontSpec.FontFlags.Italic); }
					set { Set(Property.Italic, value); }
				}

				public bool ItalicDefined
				{
					get { return FlagDefined(FontSpec.FontFlags.Italic); }
				}

				public bool Strikethrough
				{
					get { return GetFlag(FontSpec.FontFlags.Strikeout); }
					set { Set(Property.Strikethrough, value); }
				}

				public bool StrikethroughDefined
				{
					get { return FlagDefined(FontSpec.FontFlags.Strikeout); }
				}

				public bool OutlineFont
				{
					get { return GetFlag(FontSpec.FontFlags.Outline); }
					set { Set(Property.Outline, value); }
				}

				public bool OutlineFontDefined
				{
					get { return FlagDefined(FontSpec.FontFlags.Outline); }
				}

				public bool Shadow
				{
					get { return GetFlag(FontSpec.FontFlags.Shadow); }
					set { Set(Property.Shadow, value); }
				}

				public bool ShadowDefined
				{
					get { return FlagDefined(FontSpec.FontFlags.Shadow); }
				}

				public bool Superscript
				{
					get { return GetFlag(FontSpec.FontFlags.Superscript); }
					set { Set(Property.Superscript, value); }
				}

				public bool SuperscriptDefined
				{
					get { return FlagDefined(FontSpec.FontFlags.Superscript); }
				}

				public bool Subscript
				{
					get { return GetFlag(FontSpec.FontFlags.Subscript); }
					set { Set(Property.Subscript, value); }
				}

				public bool SubscriptDefined
				{
					get { return FlagDefined(FontSpec.FontFlags.Subscript); }
				}

				public string Name
				{
					get
					{
						EnsureLoaded();
						return nameDefined ? name : null;
					}
					set
					{
						if (string.IsNullOrEmpty(value))
							throw new ArgumentException("A font name must not be empty.");
						Set(Property.Name, value);
					}
				}

				public bool NameDefined
				{
					get
					{
						EnsureLoaded();
						return nameDefined;
					}
				}

				/// <summary>
				/// In points; stored in twips, so 10.5 points is 210.
				/// </summary>
				public double Size
				{
					get
					{
						EnsureLoaded();
						return sizeDefined ? sizeTwips / 20d : 0d;
					}
					set
					{
						if (value < 1d || value > 409d)
							throw new ArgumentOutOfRangeException("value", "The font size must be from 1 to 409 points.");
						Set(Property.Size, (int)Math.Round(value * 20d));
					}
				}

				public bool SizeDefined
				{
					get
					{
						EnsureLoaded();
						return sizeDefined;
					}
				}

				public UnderlineStyle Underline
				{
					get
					{
						EnsureLoaded();
						return underline;
					}
					set { Set(Property.Underline, value); }
				}

				public bool UnderlineDefined
				{
					get
					{
						EnsureLoaded();
						return underlineDefined;
					}
				}

				public Color Color
				{
					get
					{
						EnsureLoaded();
						return color.ToColor(book, true);
					}
					set { Set(Property.Color, ColorValue.FromColor(value, true)); }
				}

				public bool ColorDefined
				{
					get
					{
						EnsureLoaded();
						return colorDefined;
					}
				}

				public int ColorIndex
				{
					get
					{
						EnsureLoaded();
						return color.ToColorIndex(book, true);
					}
					set { Set(Property.Color, ColorValue.FromColorIndex(value, true)); }
				}

				public SpreadsheetGear.Themes.ColorSchemeIndex ThemeColor
				{
					get
					{
						EnsureLoaded();
						return color.GetThemeColor(false);
					}
					set
					{
						EnsureLoaded();
						Set(Property.Color, ColorValue.FromTheme(value, color.GetTint()));
					}
				}

				public double TintAndShade
				{
					get
					{
						EnsureLoaded();
						return color.GetTintAndShade();
					}
					set
					{
						if (value < -1d || value > 1d)
							throw new ArgumentOutOfRangeException("value", "TintAndShade must be from -1 to 1.");
						EnsureLoaded();
						Set(Property.Color, ColorValue.FromTheme(color.GetThemeColor(false), value));
					}
				}

				/// <summary>
				/// The colour as stored, as the format dialogs read and set it.
				/// </summary>
				public ColorValue Color5()
				{
					EnsureLoaded();
					return color;
				}

				public void Color4(ColorValue value)
				{
					Set(Property.Color, value);
				}
			}

			internal sealed partial class CellCharacters
			{
				/// <summary>
				/// A cell changed since the characters were read is read again; the characters
				/// keep standing for the same span.
				/// </summary>
				internal void EnsureCurrent()
				{
					range.CheckValid();
					version = range.sheet.ChangeVersion();
				}

				/// <summary>
				/// The sheet of the characters was removed from its workbook.
				/// </summary>
				internal bool IsDetached()
				{
					return range.sheet.IsDisposed();
				}

				/// <summary>
				/// Stores the cell's new text with its font runs (the first count of runs).
				/// </summary>
				private void StoreText(ref CharBuffer text, CharBuffer.NumberSection[] runs, int count)
				{
					range.sheet.SetFormulaArray(range.Row, range.Column, ref text, runs, count);
				}

				/// <summary>
				/// Walks the fonts of the characters' span, one run at a time: the font in effect
				/// at the span's start, then each run that begins inside the span. SetFormat
				/// changes the run's font; Refresh stores the changed runs into the cell.
				/// </summary>
				internal struct RunCursor
				{
					private readonly CellCharacters characters;
					private CharBuffer text;
					private FontSpec[] fonts;
					private int[] positions;
					private int count;
					private int index;

					internal RunCursor(CellCharacters characters)
					{
						this.characters = characters;
						text = CharBuffer.EmptyText;
						fonts = null;
						positions = null;
						count = 0;
						index = 0;
						int textIndex = characters.TextIndex();
						if (textIndex < 0)
							return;
						RangeImpl owner = characters.OwnerRange();
						ValueRecorder recorder = owner.sheet.Recorder;
						recorder.Entries()[textIndex].CopyTo(recorder, ref text);
						CharBuffer.NumberSection[] runs = recorder.Entries()[textIndex].GetSections(recorder, textIndex);
						int start = characters.StartIndex();
						int end = Math.Min(text.Length(), start + characters.length);
						if (start >= end)
							return;
						int runCount = runs != null ? runs.Length : 0;
						fonts = new FontSpec[runCount + 2];
						positions = new int[runCount + 2];
						// The font in effect at the start: the last run at or before it, else the
						// cell's own font.
						FontSpec atStart = owner.sheet.GetCell(owner.Row, owner.Column).GetFormat();
						for (int i = 0; i < runCount && runs[i].Position() <= start; i++)
							atStart = runs[i].Font();
						fonts[0] = atStart;
						positions[0] = start;
						count = 1;
						for (int i = 0; i < runCount; i++)
						{
							if (runs[i].Position() > start && runs[i].Position() < end)
							{
								fonts[count] = runs[i].Font();
								positions[count++] = runs[i].Position();
							}
						}
					}

					internal FontSpec GetFormat()
					{
						return index < count ? fonts[index] : null;
					}

					internal FontSpec PeekFormat()
					{
						return GetFormat();
					}

					internal void MoveNext()
					{
						if (index < count)
							index++;
					}

					internal void SetFormat(FontSpec font)
					{
						if (index < count)
							fonts[index] = font;
					}

					/// <summary>
					/// The cell's runs become those before the span, the span's runs, and those
					/// after it with the font that was in effect at the span's end.
					/// </summary>
					internal void Refresh()
					{
						if (count == 0)
							return;
						RangeImpl owner = characters.OwnerRange();
						ValueRecorder recorder = owner.sheet.Recorder;
						int textIndex = characters.TextIndex();
						CharBuffer.NumberSection[] runs = recorder.Entries()[textIndex].GetSections(recorder, textIndex);
						int runCount = runs != null ? runs.Length : 0;
						int start = positions[0];
						int end = Math.Min(text.Length(), start + characters.length);
						FontSpec afterEnd = owner.sheet.GetCell(owner.Row, owner.Column).GetFormat();
						bool runAtEnd = false;
						for (int i = 0; i < runCount && runs[i].Position() <= end; i++)
						{
							afterEnd = runs[i].Font();
							runAtEnd = runs[i].Position() == end;
						}
						CharBuffer.NumberSection[] result = new CharBuffer.NumberSection[runCount + count + 1];
						int n = 0;
						for (int i = 0; i < runCount && runs[i].Position() < start; i++)
							result[n++] = runs[i];
						for (int i = 0; i < count; i++)
							result[n++] = new CharBuffer.NumberSection(positions[i], fonts[i]);
						if (end < text.Length() && !runAtEnd)
							result[n++] = new CharBuffer.NumberSection(end, afterEnd);
						for (int i = 0; i < runCount; i++)
						{
							if (runs[i].Position() >= end)
								result[n++] = runs[i];
						}
						characters.StoreText(ref text, result, n);
					}
				}
			}
		}
	}
}
