/*
 * Keeps a snapshot of the hyperlink shown for the current cell selection, and writes a hyperlink
 * back to a range. UpdateFromContext rebuilds the snapshot from the active validator and reports
 * whether anything changed, so a caller can refresh only on change. CopyToRange replaces every
 * hyperlink overlapping a range with one built from the stored fields, while keeping the range's
 * cell formats.
 */
using System;
using SpreadsheetGear;

internal abstract class HyperlinkOperations
{
	
	internal class HyperlinkState
	{
		private HyperlinkKind kind;
		
		[System.Runtime.CompilerServices.SpecialName]
		internal string Address()
		{
			return address;
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal void SetAddress(string value)
		{
			address = value;
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal bool IsEnabled()
		{
			return enabled;
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal void SetEnabled(bool value)
		{
			enabled = value;
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal string SubAddress()
		{
			return subAddress;
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal void SetSubAddress(string value)
		{
			subAddress = value;
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal string ScreenTip()
		{
			return screenTip;
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal void SetScreenTip(string value)
		{
			screenTip = value;
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal string TextToDisplay()
		{
			return textToDisplay;
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal void SetTextToDisplay(string value)
		{
			textToDisplay = value;
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal HyperlinkKind Kind()
		{
			return kind;
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal void SetKind(HyperlinkKind value)
		{
			kind = value;
		}
		
		/// <summary>
		/// Enabled when the selection has no hyperlink, or exactly one whose range matches the
		/// selection cell for cell. Two or more links, or one link covering a different area, leave
		/// it disabled with empty fields. For example, selecting A1:B2 while a link covers only A1
		/// gives count 1 but no exact match, so enabled is false.
		/// </summary>
		internal bool UpdateFromContext(PanelContext context)
		{
			var newKind = HyperlinkKind.None;
			string newAddress = "";
			string newSubAddress = "";
			string newScreenTip = "";
			string newTextToDisplay = "";
			var newEnabled = false;
			var validator = context.GetCommandManager().ActiveValidator;
			if (validator.HasRange)
			{
				var range = validator.GetSelectedArea();
				var hyperlinks = range.Hyperlinks;
				var count = hyperlinks.Count;
				var hyperlink = count > 0? hyperlinks[0]: null;
				if (count == 0)
				{
					newEnabled = true;
				}
				else if (count == 1)
				{
					var cells = HyperlinkLookup.ToCellRange(range);
					newEnabled = HyperlinkLookup.ToCellRange(hyperlink.Range).MatchesExactly(cells);
				}
				if (newEnabled)
				{
					// Also runs with a null hyperlink when the selection has none; the address
					// fields then stay empty.
					newKind = context.GetLinkData().ᜀ(hyperlink);
					if (hyperlink != null)
					{
						newAddress = hyperlink.Address;
						newSubAddress = hyperlink.SubAddress;
						newScreenTip = hyperlink.ScreenTip;
						newTextToDisplay = hyperlink.TextToDisplay;
					}
				}
			}
			// Returns true only when some field differs, and then replaces all fields together.
			if (newEnabled != this.IsEnabled() || newKind != this.Kind() || newAddress != Address() || newSubAddress != this.SubAddress() || newScreenTip != this.ScreenTip() || newTextToDisplay != this.TextToDisplay())
			{
				SetEnabled(newEnabled);
				SetKind(newKind);
				SetAddress(newAddress);
				this.SetSubAddress(newSubAddress);
				this.SetScreenTip(newScreenTip);
				this.SetTextToDisplay(newTextToDisplay);
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Walks the hyperlinks from last to first, so deleting one does not shift the indices
		/// still to visit.
		/// </summary>
		internal void CopyToRange(IRange range)
		{
			var hyperlinks = range.Hyperlinks;
			var cells = HyperlinkLookup.ToCellRange(range);
			IRange formats = null;
			var index = hyperlinks.Count;
			while (index-- > 0)
			{
				var hyperlink = hyperlinks[index];
				var linkCells = HyperlinkLookup.ToCellRange(hyperlink.Range);
				if (cells.OverlapsRange(linkCells))
				{
					// Before the first deletion, the range's formats are copied once into the
					// first sheet of a new workbook with the range's culture. They are pasted back
					// after the loop, so the cells keep their formats across the deletions.
					if (formats == null)
					{
						formats = HyperlinkLookup.ToRange(Factory.GetWorkbook(range.WorkbookSet.Culture).Worksheets[0], cells);
						range.Copy(formats, PasteType.Formats, PasteOperation.None, false, false);
					}
					hyperlink.Delete();
				}
			}
			if (formats != null)
			{
				formats.Copy(range, PasteType.Formats, PasteOperation.None, false, false);
			}
			// Adds the new link over the whole range, using the fields set by the last update or
			// by the setters.
			range.Hyperlinks.Add(range, address, subAddress, screenTip, textToDisplay);
		}
		private string address;
		private string subAddress;
		private string screenTip;
		private string textToDisplay;
		private bool enabled;
	}
}
