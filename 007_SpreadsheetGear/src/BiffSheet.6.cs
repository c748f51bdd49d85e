/*
 * Captures worksheet state for the areas of a range, choosing what to gather by ApplyFlags, and
 * later releases or finalizes that state. The constructor walks each area in turn and fills
 * per-column format tables, row and column band lists, formula links, shape matches, and
 * deduplicated column-range and hyperlink entries. It then adds itself to the worksheet's fkj
 * list. Dispose calls each gathered item's closing method and removes itself from fkj. Row and
 * column positions are stored as offsets from the smallest ᜋ() and ᜃ() across all areas.
 */
using System;
using System.Collections.Generic;

internal partial class BiffSheet
{
	internal partial class RangeTarget
	{
		internal partial class RangeFormatter : IDisposable
		{
			private Calculation2[] cellLinks;
			private FormatTable[] blockCache;
			private int baseOffset;
			private CellRecordList rowBorderBands;
			private CellRecordList rowBorderBandsEnd;
			private FormatTable columnBorderBands;
			private ApplyFlags applyFlags;
			private List<CellRange> collectedRules;
			private List<StyleRunApplier> collectedBorders;
			private List<RowEntry> collectedValidations;
			private List<FormulaApplier> collectedShapes;
			private List<DeferredCellUpdate> collectedComments;
			private List<DrawingContainer.ShapeImpl.ShapeMatch> pendingValidations;
			private SharedFormula pendingRangeSource;
			private List<FormatSet.RangeFormat.ut> pendingHyperlinks;
			private List<ValidationRules.ValidationRule> pendingShapes;
			private RangeTarget range;
			private int rowOffset;
			private CellRecordList leftBorderBands;
			private CellRecordList rightBorderBands;
			private FormatTable columnBands;
			private BoundsState.SheetFlags borderStyleA;
			private BoundsState.SplitState borderStyleB;

			/// <summary>
			/// The IRange argument is cast to RangeTarget, so any other IRange implementation
			/// throws InvalidCastException. Reset runs on the passed range before any flag is read.
			/// </summary>
			internal RangeFormatter( SpreadsheetGear.IRange range, ApplyFlags flags )
			{
				this.range = (RangeTarget)range;

				Reset();

				// With Alignments set, every later step works on the range returned by ᜤ(), not on
				// the range passed in.
				if( (flags & ApplyFlags.Alignments) != 0 )
					this.range = this.range.ᜤ();

				this.applyFlags = flags;

				BiffSheet worksheet = this.range.Worksheet;
				CellRange area = this.range.Area;
				CellRange[] areas = this.range.GetAreas();

				// These offsets start from Area. The loop below lowers them to the minimum over
				// the remaining areas, which is why it starts at index 1.
				rowOffset = area.ᜋ();
				baseOffset = area.ᜃ();

				worksheet.sheetMetrics.GetFlagsAndSplit( out borderStyleA, out borderStyleB );

				if( areas != null )
				{
					for( int i = 1; i < areas.Length; i++ )
					{
						if( areas[ i ].ᜋ() < rowOffset )
							rowOffset = areas[ i ].ᜋ();
						if( areas[ i ].ᜃ() < baseOffset )
							baseOffset = areas[ i ].ᜃ();
					}
				}

				if( (flags & ApplyFlags.ConditionalFormats) != 0 && worksheet.sheetNotes != null )
				{
					pendingRangeSource = new SharedFormula( worksheet, worksheet.sheetNotes );
					ApplyRowBands( ref worksheet.cellFlags, ref leftBorderBands, pendingRangeSource.ᜃ(), pendingRangeSource.ᜄ(), 1048575 );
				}

				if( (flags & ApplyFlags.Validations) != 0 )
				{
					worksheet.protection.ᜀ( this.range, ref pendingHyperlinks );
				}

				if( (flags & ApplyFlags.Hyperlinks) != 0 )
				{
					worksheet.outline.ᜀ( this.range, ref pendingShapes );
				}

				int x = 0;
				while( true )
				{
					// These are offsets from the shared minimum. For example, with rowOffset 3 and
					// ᜋ() 7 on this area, rowFirstOff is 7 - 3 = 4.
					int rowFirstOff = area.ᜋ() - rowOffset;
					int rowEndOff = area.ᜌ() - rowOffset;

					if( (flags & ApplyFlags.Values) != 0 )
					{
						int count = blockCache == null ? 0 : blockCache.Length;

						// The start is clamped to fin.Length - 1 so that fin is never indexed past
						// its end. The loop runs downward, so the first column that needs growth
						// has the largest colOff. For example, with baseOffset 2 and columns 2 to
						// 5, column 5 grows blockCache to 4 entries and columns 4, 3 and 2 then
						// fit.
						for( int col = Math.Min( area.ᜄ(), worksheet.fin.Length - 1 ); col >= area.ᜃ(); col-- )
						{
							if( !worksheet.fin[ col ].ᜈ( area.ᜋ(), area.ᜌ() ) )
							{
								int colOff = col - baseOffset;
								if( colOff >= count )
								{
									// Existing entries are copied across. Each new slot is set up
									// in place with ᜀ before any column writes into it.
									FormatTable[] grown = new FormatTable[ colOff + 1 ];
									if( count != 0 )
										ArrayHelper.CopyArray( blockCache, grown, count );

									while( count < grown.Length )
										grown[ count++ ].ᜀ( worksheet.flo.ᜦ(), (CellState)null, 1048575 );

									blockCache = grown;
								}

								blockCache[ colOff ].ᜀ( ref worksheet.fin[ col ], area.ᜋ(), area.ᜌ(), rowFirstOff, rowEndOff );
							}
						}

						// These two calls fill columnBands and columnBorderBands. Dispose later
						// releases both with ᜉ().
						ApplyColumnBands( this.range.fum(), area.ᜊ(), ref worksheet.cellFormats, ref columnBands, area.ᜋ(), area.ᜌ(), 1048575 );
						ApplyColumnBands( this.range.fuk(), area.ᜉ(), ref worksheet.filterState, ref columnBorderBands, area.ᜃ(), area.ᜄ(), 16383 );
					}

					if( (flags & ApplyFlags.Shapes) != 0 && worksheet.drawingObjects != null )
					{
						worksheet.drawingObjects.ᜀ( area.ᜋ(), area.ᜃ(), area.ᜌ(), area.ᜄ(), ref pendingValidations );
					}

					if( (flags & ApplyFlags.Formulas) != 0 )
					{
						worksheet.ᜀ( area.ᜋ(), area.ᜃ(), ref cellLinks, area.ᜋ() - rowOffset, area.ᜃ() - baseOffset, area.ᜍ(), area.ᜅ() );
					}

					if( (flags & ApplyFlags.Borders2) != 0 )
					{
						// leftBorderBands can already hold data from the ConditionalFormats step
						// above, and this call adds to it.
						ApplyRowBands( ref worksheet.cellFlags, ref leftBorderBands, area.ᜋ(), area.ᜌ(), 1048575 );
						ApplyRowBands( ref worksheet.rowFlags, ref rightBorderBands, area.ᜋ(), area.ᜌ(), 1048575 );
					}

					if( (flags & ApplyFlags.Fonts) != 0 )
					{
						ApplyRowBands( ref worksheet.cellTable, ref rowBorderBands, area.ᜃ(), area.ᜄ(), 16383 );
						ApplyRowBands( ref worksheet.sheetIndex, ref rowBorderBandsEnd, area.ᜃ(), area.ᜄ(), 16383 );
					}

					if( (flags & ApplyFlags.Styles) != 0 )
					{
						for( int i = 0; i < worksheet.columnInfoCount; i++ )
						{
							if( worksheet.columnRanges[ i ].ᜃ( area ) )
							{
								if( collectedRules == null )
									collectedRules = new List<CellRange>();

								// The duplicate check is skipped for the first area, since a
								// single pass over columnRanges adds each entry once. A later area
								// can match an entry that is already collected, so it is checked
								// against the list with ᜃ first.
								if( x != 0 )
								{
									bool found = false;
									for( int j = 0; j < collectedRules.Count; j++ )
									{
										if( collectedRules[ j ].ᜃ( worksheet.columnRanges[ i ] ) )
										{
											found = true;
											break;
										}
									}
									if( found )
										continue;
								}

								collectedRules.Add( worksheet.columnRanges[ i ] );
							}
						}
					}

					if( (flags & ApplyFlags.Links) != 0 )
					{
						RowEntry.HyperlinkCollection links = worksheet.hyperlinks;
						for( int i = 0; i < links.ᜄ(); i++ )
						{
							RowEntry link = links.ᜁ( i );
							if( link.ᜀ( area.ᜋ(), area.ᜃ(), area.ᜌ(), area.ᜄ() ) )
							{
								if( collectedValidations == null )
									collectedValidations = new List<RowEntry>();

								// The same first-area rule applies here. The stored item is a new
								// RowEntry built from the collection, ᜂ() and the link, not the
								// link itself.
								if( x != 0 )
								{
									bool found = false;
									for( int j = 0; j < collectedValidations.Count; j++ )
									{
										if( collectedValidations[ j ].ᜀ( link.ᜂ() ) )
										{
											found = true;
											break;
										}
									}
									if( found )
										continue;
								}

								collectedValidations.Add( new RowEntry( links, link.ᜂ(), link ) );
							}
						}
					}

					// x counts the areas already processed. When GetAreas returned null, the loop
					// runs once, using only Area.
					x++;
					if( areas == null || x == areas.Length )
						break;

					area = areas[ x ];
				}

				// The list is created on first use. Dispose removes this instance from it.
				if( worksheet.fkj == null )
					worksheet.fkj = new LinkedList<RangeFormatter>();

				worksheet.fkj.AddLast( this );
			}

			internal void Reset()
			{
				this.range.ᜆ();
			}

			public void Dispose()
			{
				// range is set to null at the end, so a second Dispose does nothing.
				if( this.range != null )
				{
					Reset();

					if( blockCache != null )
					{
						for( int i = 0; i < blockCache.Length; i++ )
							blockCache[ i ].ᜉ();
						blockCache = null;
					}

					if( cellLinks != null )
					{
						for( int i = 0; i < cellLinks.Length; i++ )
						{
							Calculation2 link = cellLinks[ i ];
							// Each formula link gets ᜂ called with 0, its own ᜉ() and true before
							// the array is dropped.
							link.ᜂ( 0, link.ᜉ(), true );
						}
						cellLinks = null;
					}

					columnBorderBands.ᜉ();
					columnBands.ᜉ();

					collectedRules = null;
					collectedValidations = null;

					if( collectedBorders != null )
					{
						for( int i = 0; i < collectedBorders.Count; i++ )
							collectedBorders[ i ].Release();
						collectedBorders = null;
					}

					if( collectedShapes != null )
					{
						for( int i = 0; i < collectedShapes.Count; i++ )
							collectedShapes[ i ].Complete();
						collectedShapes = null;
					}

					if( collectedComments != null )
					{
						for( int i = 0; i < collectedComments.Count; i++ )
							collectedComments[ i ].Flush();
						collectedComments = null;
					}

					if( pendingValidations != null )
					{
						for( int i = 0; i < pendingValidations.Count; i++ )
							pendingValidations[ i ].Refresh();
						pendingValidations = null;
					}

					if( pendingRangeSource != null )
					{
						pendingRangeSource.ᜎ();
						pendingRangeSource = null;
					}

					if( pendingHyperlinks != null )
					{
						for( int i = 0; i < pendingHyperlinks.Count; i++ )
							pendingHyperlinks[ i ].ᜋ();
						pendingHyperlinks = null;
					}

					if( pendingShapes != null )
					{
						for( int i = 0; i < pendingShapes.Count; i++ )
							pendingShapes[ i ].frw();
						pendingShapes = null;
					}

					// Removal from fkj must come before range is cleared, because the worksheet is
					// reached through range.
					this.range.Worksheet.fkj.Remove( this );
					this.range = null;
				}
			}

			internal void DeleteCells( bool useDirection, SpreadsheetGear.DeleteShiftDirection direction )
			{
				// When ᜊ() holds, the delete is carried out as an insert on the worksheet range:
				// Left maps to Right, and any other direction maps to Down.
				if( this.range.ᜊ() )
				{
					if( useDirection )
					{
						GetWorksheetRange().Insert(
							(direction == SpreadsheetGear.DeleteShiftDirection.Left) ? SpreadsheetGear.InsertShiftDirection.Right : SpreadsheetGear.InsertShiftDirection.Down );
					}
					else
					{
						GetWorksheetRange().Insert();
					}
				}
				else
				{
					// leftBorderBands is passed by ref, so the call can change the bands that the
					// constructor gathered.
					this.range.ᜀ( ref leftBorderBands, useDirection, direction );
				}
			}
		}
	}
}
