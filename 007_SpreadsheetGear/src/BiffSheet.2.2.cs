/*
 * Tracks the font and fill formatting of a range of cells, both as merged values for reading and
 * as bulk writes. Reads follow a load-then-compare scheme: LoadFrom copies one cell's values and
 * marks each one defined, then CompareWith clears the defined flag of any value that another cell
 * disagrees with. A flag therefore stays set only when every compared cell agrees. Each
 * InteriorFormat setter calls NotifyChanging, prepares the owner's range and walks its cells with
 * a vy enumerator. It rewrites only the cells whose stored PatternInfo differs and raises one
 * NotifyChanged if anything was written.
 */
using System;

internal partial class BiffSheet
{
	internal partial class RangeTarget
	{
		private sealed partial class CellFormatSource
		{
			internal sealed partial class FontFormat
			{
				/// <summary>
				/// Clears the defined flag of each font value that the given font does not match
				/// and leaves the stored value as it was. Call it after LoadFrom so that the flags
				/// end up true only for values shared by every font compared. A true result from
				/// ColorValue.ᜀ counts as a mismatch here.
				/// </summary>
				internal void CompareWith( FontSpec font )
				{
					if( this.Bold != font.ᜍ() )
						this.BoldDefined = false;
					if( ColorValue.ᜀ( this.FontColor, font.hsh() ) )
						this.FontColorDefined = false;
					if( this.ᜄ != font.ᜐ() )
						this.ᜅ = false;
					if( this.ᜆ != font.ᜑ() )
						this.ᜇ = false;
					// Names are compared ignoring case under the invariant culture, so "Arial" and
					// "ARIAL" keep FontNameDefined set.
					if( string.Compare( this.FontName, font.hsf(), StringComparison.InvariantCultureIgnoreCase ) != 0 )
						this.FontNameDefined = false;
					if( this.ᜊ != font.hsg() )
						this.ᜋ = false;
					if( this.ᜌ != font.hsi() )
						this.ᜍ = false;
					if( this.ᜎ != font.hsj() )
						this.ᜏ = false;
					if( this.ᜐ != font.hsk() )
						this.ᜑ = false;
					if( this.fye != font.hsl() )
						this.fyf = false;
					if( this.Underline != font.hsn() )
						this.UnderlineDefined = false;
				}

				/// <summary>
				/// Starts a comparison run: copies every value from the font and marks each one
				/// defined, overwriting whatever an earlier run left.
				/// </summary>
				internal void LoadFrom( FontSpec font )
				{
					this.Bold = font.ᜍ();
					this.BoldDefined = true;
					this.FontColor = font.hsh();
					this.FontColorDefined = true;
					this.ᜄ = font.ᜐ();
					this.ᜅ = true;
					this.ᜆ = font.ᜑ();
					this.ᜇ = true;
					this.FontName = font.hsf();
					this.FontNameDefined = true;
					this.ᜊ = font.hsg();
					this.ᜋ = true;
					this.ᜌ = font.hsi();
					this.ᜍ = true;
					this.ᜎ = font.hsj();
					this.ᜏ = true;
					this.ᜐ = font.hsk();
					this.ᜑ = true;
					this.fye = font.hsl();
					this.fyf = true;
					this.Underline = font.hsn();
					this.UnderlineDefined = true;
				}

				/// <summary>
				/// The owner in fyi is either a CellFormatSource or a wd, and each gets its own
				/// call. The cast to wd throws InvalidCastException for any other type.
				/// </summary>
				private void ApplyToOwner()
				{
					CellFormatSource source = this.fyi as CellFormatSource;
					if( source != null )
					{
						source.ᜤ();
						return;
					}
					((wd)this.fyi).ᜄ();
				}

				private void NotifyFontChanged()
				{
					this.fyj.ᜋ();
				}

				/// <summary>
				/// Raises a PageState.Value2 change on the RangeTarget reached through the owner:
				/// source.fwt for a CellFormatSource, or ᜂ() for a wd.
				/// </summary>
				private void NotifyChanged()
				{
					CellFormatSource source = this.fyi as CellFormatSource;
					if( source != null )
					{
						source.fwt.ᜀ( PageState.Value2 );
						return;
					}
					((wd)this.fyi).ᜂ().ᜀ( PageState.Value2 );
				}

				/// <summary>
				/// Uses the same owner lookup as NotifyChanged, but runs the target's ᜣ() before
				/// the Value2 change is raised.
				/// </summary>
				private void RefreshAndNotifyChanged()
				{
					CellFormatSource source = this.fyi as CellFormatSource;
					RangeTarget target;
					if( source != null )
						target = source.fwt;
					else
						target = ((wd)this.fyi).ᜂ();

					target.ᜣ();
					target.ᜀ( PageState.Value2 );
				}
			}


			/// <summary>
			/// Fill format for the owner's range. The fields hold merged values filled by LoadFrom
			/// and CompareWith, and every getter goes through PrepareRead before reading them.
			/// </summary>
			internal sealed class InteriorFormat : InteriorBorderAccess, SpreadsheetGear.IInterior
			{
				internal ColorValue FillColorValue;
				internal bool FillColorDefined;
				internal SpreadsheetGear.Pattern FillPattern;
				internal bool FillPatternDefined;
				internal ColorValue PatternColorValue;
				internal bool PatternColorValueDefined;
				/// <summary>
				/// Supplies the range through its fwt field, which every setter walks and
				/// NotifyChanged reports on.
				/// </summary>
				internal readonly CellFormatSource Owner;
				/// <summary>
				/// Used for the change notice (ᜋ), for the workbook set, and for the store reached
				/// by ᜨ() that turns a PatternInfo into the value kept on a cell.
				/// </summary>
				private readonly ChangeEvent WorkbookContext;

				public SpreadsheetGear.IWorkbookSet GetWorkbookSet()
				{
					return this.WorkbookContext.WorkbookSet;
				}

				public SpreadsheetGear.Color Color
				{
					get
					{
						this.PrepareRead();
						// The second argument is true for any pattern other than Solid, so the
						// same stored color can resolve differently once the fill pattern changes.
						return this.FillColorValue.ᜀ( this.WorkbookContext, this.FillPattern != SpreadsheetGear.Pattern.Solid );
					}
					set
					{
						// Every setter starts with these two steps: NotifyChanging, then
						// fwt.ᜀ(false, false, false, true) to prepare the range before its cells
						// are enumerated.
						this.NotifyChanging();
						this.Owner.fwt.ᜀ( false, false, false, true );
						bool changed = false;

						// enumx.ᜊ() gives the current cell's data and returns null once the walk
						// ends. ᜏ() advances, and ᜍ() yields the CellState to write.
						vy enumx = new vy( this.Owner.fwt, false );

						while( enumx.ᜊ() != null )
						{
							SpreadsheetGear.Pattern tmpPatt = enumx.ᜊ().ᜋ().ᜂ();
							// The color is built for each cell from that cell's own pattern, so
							// one Color value may be stored differently on cells with different
							// patterns.
							ColorValue color = ColorValue.ᜀ( value, PatternInfo.ᜂ( tmpPatt ) );

							// A cell is rewritten when its fill color differs or when iob() is
							// false for it. Cells that already match are left untouched.
							if( ColorValue.ᜀ( enumx.ᜊ().ᜋ().ᜃ(), color )
								||
								!enumx.ᜊ().iob()
								)
							{
								CellState cell = enumx.ᜍ();
								// The stored PatternInfo is not edited in place. ᜨ().ᜂ gives a
								// format taken from the cell's current one, that format is
								// changed, and ᜨ().ᜄ returns the value the cell keeps.
								PatternInfo format = this.WorkbookContext.ᜨ().ᜂ( cell.ᜋ() );
								format.ᜂ( color );
								cell.ᜀ( this.WorkbookContext.ᜨ().ᜄ( format ) );
								cell.ᜋ( true );
								changed = true;
							}
							enumx.ᜏ();
						}
						// Listeners hear at most one change per call, and none if every cell
						// already matched.
						if( changed )
						{
							this.NotifyChanged();
						}
					}
				}

				public ColorValue GetFillColorValue()
				{
					this.PrepareRead();
					return this.FillColorValue;
				}

				public void SetFillColorValue( ColorValue color )
				{
					this.NotifyChanging();
					// A color for which ᜉ() is true does not set a color; it clears the fill by
					// setting Pattern to None.
					if( !color.ᜉ() )
					{
						this.Owner.fwt.ᜀ( false, false, false, true );
						bool changed = false;

						vy enumx = new vy( this.Owner.fwt, false );

						while( enumx.ᜊ() != null )
						{
							SpreadsheetGear.Pattern tmpPatt = enumx.ᜊ().ᜋ().ᜂ();

							// Unlike the Color setter, this also rewrites cells whose pattern is
							// None, even when their color already matches.
							if( ColorValue.ᜀ( enumx.ᜊ().ᜋ().ᜃ(), color )
								||
								!enumx.ᜊ().iob()
								||
								tmpPatt == SpreadsheetGear.Pattern.None
								)
							{
								CellState cell = enumx.ᜍ();
								PatternInfo format = this.WorkbookContext.ᜨ().ᜂ( cell.ᜋ() );
								format.ᜂ( color );
								cell.ᜀ( this.WorkbookContext.ᜨ().ᜄ( format ) );
								cell.ᜋ( true );
								changed = true;
							}
							enumx.ᜏ();
						}
						if( changed )
						{
							this.NotifyChanged();
						}
					}
					else
					{
						this.Pattern = SpreadsheetGear.Pattern.None;
					}
				}

				public bool ColorDefined
				{
					get
					{
						this.PrepareRead();
						return this.FillColorDefined;
					}
				}

				public int ColorIndex
				{
					get
					{
						this.PrepareRead();
						return this.FillColorValue.ᜁ( this.WorkbookContext, this.FillPattern != SpreadsheetGear.Pattern.Solid );
					}
					set
					{
						this.NotifyChanging();
						// An index of -2 clears the fill through the Pattern setter instead of
						// storing a color.
						if( value != -2 )
						{
							this.Owner.fwt.ᜀ( false, false, false, true );
							bool changed = false;

							vy enumx = new vy( this.Owner.fwt, false );

							while( enumx.ᜊ() != null )
							{
								SpreadsheetGear.Pattern tmpPatt = enumx.ᜊ().ᜋ().ᜂ();

								// The ColorValue factory is chosen by PatternInfo.ᜂ for the cell's
								// pattern, so the same index may give a different value on each
								// cell.
								ColorValue color =
									PatternInfo.ᜂ( tmpPatt ) ?
									ColorValue.ᜁ( value ) :
									ColorValue.ᜀ( value )
									;

								if( ColorValue.ᜀ( enumx.ᜊ().ᜋ().ᜃ(), color )
									||
									!enumx.ᜊ().iob()
									||
									tmpPatt == SpreadsheetGear.Pattern.None
									)
								{
									CellState cell = enumx.ᜍ();
									PatternInfo format = this.WorkbookContext.ᜨ().ᜂ( cell.ᜋ() );
									format.ᜂ( color );
									cell.ᜀ( this.WorkbookContext.ᜨ().ᜄ( format ) );
									cell.ᜋ( true );
									changed = true;
								}
								enumx.ᜏ();
							}
							if( changed )
							{
								this.NotifyChanged();
							}
						}
						else
						{
							this.Pattern = SpreadsheetGear.Pattern.None;
						}
					}
				}

				public SpreadsheetGear.Pattern Pattern
				{
					get
					{
						this.PrepareRead();
						return this.FillPattern;
					}
					set
					{
						this.NotifyChanging();
						this.Owner.fwt.ᜀ( false, false, false, true );
						// Automatic is stored as Solid, so reading Pattern back after setting
						// Automatic gives Solid. RangeUtil.ᜀ receives the mapped value.
						if( value == SpreadsheetGear.Pattern.Automatic )
						{
							value = SpreadsheetGear.Pattern.Solid;
						}
						RangeUtil.ᜀ( value );
						bool changed = false;

						vy enumx = new vy( this.Owner.fwt, false );

						while( enumx.ᜊ() != null )
						{
							// Only the pattern is compared. Cells that already have this pattern
							// keep their colors and are skipped unless iob() is false.
							if( enumx.ᜊ().ᜋ().ᜂ() != value
								||
								!enumx.ᜊ().iob()
								)
							{
								CellState cell = enumx.ᜍ();
								PatternInfo format = this.WorkbookContext.ᜨ().ᜂ( cell.ᜋ() );
								format.ᜅ( value );
								cell.ᜀ( this.WorkbookContext.ᜨ().ᜄ( format ) );
								cell.ᜋ( true );
								changed = true;
							}
							enumx.ᜏ();
						}
						if( changed )
						{
							this.NotifyChanged();
						}
					}
				}

				public bool PatternDefined
				{
					get
					{
						this.PrepareRead();
						return this.FillPatternDefined;
					}
				}

				public SpreadsheetGear.Color PatternColor
				{
					get
					{
						this.PrepareRead();
						return this.PatternColorValue.ᜀ( this.WorkbookContext, false );
					}
					set
					{
						this.NotifyChanging();
						this.Owner.fwt.ᜀ( false, false, false, true );
						// WorkbookContext.ᜀ gets the color before any cell is touched, even if no
						// cell ends up being rewritten.
						this.WorkbookContext.ᜀ( value );
						bool changed = false;
						// Built once with false, so every cell gets the same pattern color
						// whatever its fill pattern.
						ColorValue color = ColorValue.ᜀ( value, false );

						vy enumx = new vy( this.Owner.fwt, false );

						while( enumx.ᜊ() != null )
						{
							// Cells with pattern None are always rewritten, as well as any cell
							// whose pattern color differs.
							if( ColorValue.ᜀ( enumx.ᜊ().ᜋ().ᜄ(), color )
								||
								enumx.ᜊ().ᜋ().ᜂ() == SpreadsheetGear.Pattern.None
								||
								!enumx.ᜊ().iob()
								)
							{
								CellState cell = enumx.ᜍ();
								PatternInfo format = this.WorkbookContext.ᜨ().ᜂ( cell.ᜋ() );
								format.ᜃ( color );
								cell.ᜀ( this.WorkbookContext.ᜨ().ᜄ( format ) );
								cell.ᜋ( true );
								changed = true;
							}
							enumx.ᜏ();
						}
						if( changed )
						{
							this.NotifyChanged();
						}
					}
				}

				public ColorValue GetPatternColorValue()
				{
					this.PrepareRead();
					return this.PatternColorValue;
				}

				public void SetPatternColorValue( ColorValue color )
				{
					this.NotifyChanging();
					if( !color.ᜉ() )
					{
						this.Owner.fwt.ᜀ( false, false, false, true );
						bool changed = false;

						vy enumx = new vy( this.Owner.fwt, false );

						while( enumx.ᜊ() != null )
						{
							if( ColorValue.ᜀ( enumx.ᜊ().ᜋ().ᜄ(), color )
								||
								!enumx.ᜊ().iob()
								)
							{
								CellState cell = enumx.ᜍ();
								PatternInfo format = this.WorkbookContext.ᜨ().ᜂ( cell.ᜋ() );
								format.ᜃ( color );
								cell.ᜀ( this.WorkbookContext.ᜨ().ᜄ( format ) );
								cell.ᜋ( true );
								changed = true;
							}
							enumx.ᜏ();
						}
						if( changed )
						{
							this.NotifyChanged();
						}
					}
					else
					{
						this.Pattern = SpreadsheetGear.Pattern.None;
					}
				}

				public bool PatternColorDefined
				{
					get
					{
						this.PrepareRead();
						return this.PatternColorValueDefined;
					}
				}

				public int PatternColorIndex
				{
					get
					{
						this.PrepareRead();
						return this.PatternColorValue.ᜁ( this.WorkbookContext, false );
					}
					set
					{
						this.NotifyChanging();
						// An index of -2 clears the fill by setting Pattern to None; no pattern
						// color is written.
						if( value != -2 )
						{
							this.Owner.fwt.ᜀ( false, false, false, true );
							bool changed = false;
							ColorValue color = ColorValue.ᜀ( value );

							vy enumx = new vy( this.Owner.fwt, false );

							while( enumx.ᜊ() != null )
							{
								if( ColorValue.ᜀ( enumx.ᜊ().ᜋ().ᜄ(), color )
									||
									!enumx.ᜊ().iob()
									)
								{
									CellState cell = enumx.ᜍ();
									PatternInfo format = this.WorkbookContext.ᜨ().ᜂ( cell.ᜋ() );
									format.ᜃ( color );
									cell.ᜀ( this.WorkbookContext.ᜨ().ᜄ( format ) );
									cell.ᜋ( true );
									changed = true;
								}
								enumx.ᜏ();
							}
							if( changed )
							{
								this.NotifyChanged();
							}
						}
						else
						{
							this.Pattern = SpreadsheetGear.Pattern.None;
						}
					}
				}

				public SpreadsheetGear.Themes.ColorSchemeIndex PatternThemeColor
				{
					get
					{
						this.PrepareRead();
						return this.PatternColorValue.ᜀ( false );
					}
					set
					{
						this.NotifyChanging();
						this.Owner.fwt.ᜀ( false, false, false, true );
						bool changed = false;

						vy enumx = new vy( this.Owner.fwt, false );

						while( enumx.ᜊ() != null )
						{
							PatternInfo format = enumx.ᜊ().ᜋ();
							// The theme index is combined with the ᜃ() part of the cell's existing
							// pattern color, so each cell keeps its own part of the old color.
							ColorValue srcColor = ColorValue.ᜀ( value, format.ᜄ().ᜃ() );

							if( ColorValue.ᜀ( format.ᜄ(), srcColor )
								||
								!enumx.ᜊ().iob()
								||
								format.ᜂ() == SpreadsheetGear.Pattern.None
								)
							{
								CellState cell = enumx.ᜍ();
								format = this.WorkbookContext.ᜨ().ᜂ( format );
								format.ᜃ( srcColor );
								cell.ᜀ( this.WorkbookContext.ᜨ().ᜄ( format ) );
								cell.ᜋ( true );
								changed = true;
							}

							enumx.ᜏ();
						}
						if( changed )
						{
							this.NotifyChanged();
						}
					}
				}

				public double PatternTintAndShade
				{
					get
					{
						this.PrepareRead();
						return this.PatternColorValue.ᜂ();
					}
					set
					{
						this.NotifyChanging();
						this.Owner.fwt.ᜀ( false, false, false, true );

						bool changed = false;

						vy enumx = new vy( this.Owner.fwt, false );

						while( enumx.ᜊ() != null )
						{
							PatternInfo format = enumx.ᜊ().ᜋ();
							// Only cells whose pattern color reports ᜊ() equal to ColorValue.aje.ᜃ
							// are considered; all other cells are skipped without a write.
							if( format.ᜄ().ᜊ() == ColorValue.aje.ᜃ )
							{
								// The new color keeps the existing color's ᜀ(true) part and takes
								// the tint value through ColorValue.ᜀ, cast to int.
								ColorValue color = ColorValue.ᜀ( format.ᜄ().ᜀ( true ), (int)ColorValue.ᜀ( value ) );

								if( ColorValue.ᜀ( format.ᜄ(), color )
									||
									!enumx.ᜊ().iob()
									||
									format.ᜂ() == SpreadsheetGear.Pattern.None
									)
								{
									CellState cell = enumx.ᜍ();
									format = this.WorkbookContext.ᜨ().ᜂ( format );
									format.ᜁ( color );
									// A cell that had no pattern is given Solid in the same stored
									// format, so the change reaches the cell in a single write.
									if( format.ᜂ() == SpreadsheetGear.Pattern.None )
									{
										format.ᜄ( SpreadsheetGear.Pattern.Solid );
									}
									cell.ᜀ( this.WorkbookContext.ᜨ().ᜄ( format ) );
									cell.ᜋ( true );
									changed = true;
								}
							}
							enumx.ᜏ();
						}
						if( changed )
						{
							this.NotifyChanged();
						}
					}
				}

				public SpreadsheetGear.Themes.ColorSchemeIndex ThemeColor
				{
					get
					{
						this.PrepareRead();
						return this.FillColorValue.ᜀ( true );
					}
					set
					{
						this.NotifyChanging();
						this.Owner.fwt.ᜀ( false, false, false, true );

						bool changed = false;

						vy enumx = new vy( this.Owner.fwt, false );

						while( enumx.ᜊ() != null )
						{
							PatternInfo format = enumx.ᜊ().ᜋ();
							// Uses the same per-cell merge as PatternThemeColor, but against the
							// fill color ᜃ(), and writes the result with format.ᜂ.
							ColorValue srcColor = ColorValue.ᜀ( value, format.ᜃ().ᜃ() );

							if( ColorValue.ᜀ( format.ᜃ(), srcColor )
								||
								!enumx.ᜊ().iob()
								||
								format.ᜂ() == SpreadsheetGear.Pattern.None
								)
							{
								CellState cell = enumx.ᜍ();
								format = this.WorkbookContext.ᜨ().ᜂ( format );
								format.ᜂ( srcColor );
								cell.ᜀ( this.WorkbookContext.ᜨ().ᜄ( format ) );
								cell.ᜋ( true );
								changed = true;
							}

							enumx.ᜏ();
						}
						if( changed )
						{
							this.NotifyChanged();
						}
					}
				}

				public double TintAndShade
				{
					get
					{
						this.PrepareRead();
						return this.FillColorValue.ᜂ();
					}
					set
					{
						this.NotifyChanging();
						this.Owner.fwt.ᜀ( false, false, false, true );

						bool changed = false;

						vy enumx = new vy( this.Owner.fwt, false );

						while( enumx.ᜊ() != null )
						{
							PatternInfo format = enumx.ᜊ().ᜋ();
							// Mirrors PatternTintAndShade for the fill color, except that a None
							// pattern is not replaced with Solid.
							if( format.ᜃ().ᜊ() == ColorValue.aje.ᜃ )
							{
								ColorValue tmpColor = ColorValue.ᜀ( format.ᜃ().ᜀ( true ), (int)ColorValue.ᜀ( value ) );
								if( ColorValue.ᜀ( format.ᜃ(), tmpColor )
									|| !enumx.ᜊ().iob()
									|| format.ᜂ() == SpreadsheetGear.Pattern.None
									)
								{
									CellState cell = enumx.ᜍ();
									format = this.WorkbookContext.ᜨ().ᜂ( format );
									format.ᜂ( tmpColor );
									cell.ᜀ( this.WorkbookContext.ᜨ().ᜄ( format ) );
									cell.ᜋ( true );
									changed = true;
								}
							}
							enumx.ᜏ();
						}
						if( changed )
						{
							this.NotifyChanged();
						}
					}
				}

				internal InteriorFormat( ChangeEvent workbookContext, CellFormatSource owner )
				{
					this.WorkbookContext = workbookContext;
					this.Owner = owner;
				}

				/// <summary>
				/// Clears the defined flag for each fill value that this cell's PatternInfo does
				/// not match. It is meant to follow LoadFrom on another cell of the range.
				/// </summary>
				internal void CompareWith( CellState cell )
				{
					PatternInfo format = cell.ᜋ();
					if( ColorValue.ᜀ( this.FillColorValue, format.ᜃ() ) )
						this.FillColorDefined = false;
					if( this.FillPattern != format.ᜂ() )
						this.FillPatternDefined = false;
					if( ColorValue.ᜀ( this.PatternColorValue, format.ᜄ() ) )
						this.PatternColorValueDefined = false;
				}

				/// <summary>
				/// Reports only on the owner's range; unlike FontFormat, no wd owner is handled
				/// here.
				/// </summary>
				internal void NotifyChanged()
				{
					this.Owner.fwt.ᜀ( PageState.Value2 );
				}

				internal void LoadFrom( CellState cell )
				{
					PatternInfo format = cell.ᜋ();
					this.FillColorValue = format.ᜃ();
					this.FillColorDefined = true;
					this.FillPattern = format.ᜂ();
					this.FillPatternDefined = true;
					this.PatternColorValue = format.ᜄ();
					this.PatternColorValueDefined = true;
				}

				/// <summary>
				/// Runs the owner's ᜤ() first. If the merged pattern is then None, both merged
				/// colors are replaced with ColorValue.hha, so every color getter reports that
				/// value for unfilled cells. The Defined flags are not changed.
				/// </summary>
				private void PrepareRead()
				{
					this.Owner.ᜤ();
					if( this.FillPattern == SpreadsheetGear.Pattern.None )
					{
						this.FillColorValue = ColorValue.hha;
						this.PatternColorValue = ColorValue.hha;
					}
				}

				/// <summary>
				/// Called before the first write in each setter, even when no cell ends up
				/// rewritten.
				/// </summary>
				private void NotifyChanging()
				{
					this.WorkbookContext.ᜋ();
				}
			}
		}
	}
}
