using System;
using SpreadsheetGear;

internal partial class Worksheet2
{
	internal partial class RangeImpl
	{
		private sealed partial class CellFormat
		{
			/// <summary>
			/// The fill colour, pattern and pattern colour of a range: the values of its first
			/// cell, each with a flag that stays set only while every cell agrees.
			/// </summary>
			internal sealed partial class CellInteriorProxy
			{
				private readonly EvaluationContext range;
				private readonly CellFormat host;
				internal ColorValue FillColorValue;
				internal bool FillColorDefined;
				internal Pattern FillPattern;
				internal bool FillPatternDefined;
				private ColorValue colorCache;
				private bool colorDefined;

				/// <summary>
				/// The fill colour, read for its theme colour and tint.
				/// </summary>
				private ColorValue themeColorCache
				{
					get { return FillColorValue; }
				}

				/// <summary>
				/// Rewrites every cell of the range for which differs holds, or which has no format
				/// of its own, with its fill changed by change; raises one change when any cell was
				/// rewritten.
				/// </summary>
				private void ApplyFill(Func<CellRecord, bool> differs, Action<PatternInfo> change)
				{
					this.EnsureWritable();
					this.host.Owner().GetCellState(false, false, false, true);
					bool changed = false;
					CellCursor cursor = new CellCursor(this.host.Owner(), false);
					while (cursor.GetCurrentCell() != null)
					{
						if (differs(cursor.GetCurrentCell()) || !cursor.GetCurrentCell().HasOwnFormat())
						{
							CellRecord record = cursor.CurrentArea();
							PatternInfo fill = this.range.ᜨ().CreateCopy(record.GetFill());
							change(fill);
							record.SetFill(this.range.ᜨ().Register(fill));
							record.SetFillChanged(true);
							changed = true;
						}
						cursor.Flush();
					}
					if (changed)
						this.CommitChanges();
				}

				/// <summary>
				/// A colour given for a fill reads automatic as the window colour when the fill is
				/// solid and as the window text colour under a pattern.
				/// </summary>
				private static bool IsForeground(Pattern pattern)
				{
					return pattern != Pattern.Solid;
				}

				public Color Color
				{
					get
					{
						this.EnsureLoaded();
						return this.FillColorValue.ToColor(this.range, IsForeground(this.FillPattern));
					}
					set
					{
						this.ApplyFill(
							delegate(CellRecord cell) { return ColorValue.Differs(cell.GetFill().ᜃ(), ColorValue.FromColor(value, IsForeground(cell.GetFill().ᜂ()))); },
							delegate(PatternInfo fill) { fill.ᜃ(ColorValue.FromColor(value, IsForeground(fill.ᜂ()))); });
					}
				}

				public bool ColorDefined
				{
					get
					{
						this.EnsureLoaded();
						return this.FillColorDefined;
					}
				}

				public int ColorIndex
				{
					get
					{
						this.EnsureLoaded();
						return this.FillColorValue.ToColorIndex(this.range, IsForeground(this.FillPattern));
					}
					set
					{
						// ColorIndexNone stores no colour: it clears the fill pattern instead.
						if (value == ColorIndexTable.None)
						{
							this.Pattern = Pattern.None;
							return;
						}
						this.ApplyFill(
							delegate(CellRecord cell) { return ColorValue.Differs(cell.GetFill().ᜃ(), ColorValue.FromColorIndex(value, IsForeground(cell.GetFill().ᜂ()))) || cell.GetFill().ᜂ() == Pattern.None; },
							delegate(PatternInfo fill) { fill.ᜃ(ColorValue.FromColorIndex(value, IsForeground(fill.ᜂ()))); });
					}
				}

				public Pattern Pattern
				{
					get
					{
						this.EnsureLoaded();
						return this.FillPattern;
					}
					set
					{
						// Automatic is stored as Solid.
						if (value == Pattern.Automatic)
							value = Pattern.Solid;
						RangeUtil.CheckPattern(value);
						this.ApplyFill(
							delegate(CellRecord cell) { return cell.GetFill().ᜂ() != value; },
							delegate(PatternInfo fill) { fill.ᜄ(value); });
					}
				}

				public bool PatternDefined
				{
					get
					{
						this.EnsureLoaded();
						return this.FillPatternDefined;
					}
				}

				public Color PatternColor
				{
					get
					{
						this.EnsureLoaded();
						return this.colorCache.ToColor(this.range, true);
					}
					set
					{
						ColorValue color = ColorValue.FromColor(value, false);
						this.ApplyFill(
							delegate(CellRecord cell) { return ColorValue.Differs(cell.GetFill().ᜄ(), color) || cell.GetFill().ᜂ() == Pattern.None; },
							delegate(PatternInfo fill) { fill.ᜁ(color); });
					}
				}

				public ColorValue GetFillColorValue()
				{
					this.EnsureLoaded();
					return this.FillColorValue;
				}

				/// <summary>
				/// An empty colour stores no colour: it clears the fill pattern instead.
				/// </summary>
				public void SetFillColorValue(ColorValue color)
				{
					if (color.IsEmpty())
					{
						this.Pattern = Pattern.None;
						return;
					}
					this.ApplyColor(color);
				}

				public ColorValue GetPatternColorValue()
				{
					this.EnsureLoaded();
					return this.colorCache;
				}

				public void SetPatternColorValue(ColorValue color)
				{
					if (color.IsEmpty())
					{
						this.Pattern = Pattern.None;
						return;
					}
					this.ApplyFill(
						delegate(CellRecord cell) { return ColorValue.Differs(cell.GetFill().ᜄ(), color) || cell.GetFill().ᜂ() == Pattern.None; },
						delegate(PatternInfo fill) { fill.ᜁ(color); });
				}
			}
		}

		internal partial class FormatCondition
		{
			internal partial class Borders2
			{
				/// <summary>
				/// The border colour as IBorderWithColor reads and writes it.
				/// </summary>
				public ColorValue Color3()
				{
					return this.Style;
				}

				public void Color2(ColorValue color)
				{
					this.Style = color;
				}
			}
		}
	}
}
