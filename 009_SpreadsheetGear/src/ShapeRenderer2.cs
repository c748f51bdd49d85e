/*
 * Measures, lays out and draws the text of cell-like shapes through a GDI+ renderer wrapper.
 * MeasureCell sizes the text, stores the text size, rotated size, line count and character count
 * back on the cell, marks truncation, and clears the cell's needs-measure flag. RenderCellText
 * reads those stored values (text width and height, visible character count, truncation) to place,
 * rotate and shorten the string before drawing it. RenderCell fills the bounds, draws the text
 * inside an optional clip, then outlines the shape, so the outline is drawn over both fill and
 * text. Each clip and rotation transform pushed here is undone after the text is drawn.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using SpreadsheetGear;

internal class ShapeRenderer2 {
	internal ShapeRenderer2(GdiRenderer2 renderer) {
		this.renderer = renderer;
	}
	/// <summary>
	/// Draws in a fixed order: fill, clipped text, outline. The clip is one pixel inside the
	/// bounds; for example, left 10 and width 50 give a clip from x 11 with width 49, which still
	/// ends at 60.
	/// </summary>
	internal void RenderCell(ICellData cell, Fill fill, IPenHandle pen) {
		int left = ((IShapeBounds) cell).Left();
		int top = ((IShapeBounds) cell).Top();
		int width = ((IShapeBounds) cell).Width();
		int height = ((IShapeBounds) cell).Height();
		Renderer().FillRectAt(fill, left, top, width, height);
		if (cell.HasText()) {
			bool clip = cell.ClipsText();
			if (clip) {
				ClipRegion region = ClipRegion.Empty;
				region.SetX(left + 1);
				region.SetY(top + 1);
				region.SetWidth(width - 1);
				region.SetHeight(height - 1);
				Renderer().ClipRectangle(region);
			}
			RenderCellText(cell);
			// Restores only when a clip was pushed, so the clip state stays balanced.
			if (clip) {
				Renderer().RestoreClipState();
			}
		}
		Renderer().OutlineRectAt(pen, left, top, width, height);
	}
	/// <summary>
	/// Picks one of four paths: wrapped vertical, wrapped horizontal, unwrapped vertical or
	/// unwrapped horizontal. Each path yields a size plus line and character counts, which are then
	/// written to the cell.
	/// </summary>
	internal void MeasureCell(ICellData cell) {
		ObjectKind kind = ((IDrawable) cell).Kind();
		GdiRenderer textRenderer = BaseRenderer();
		FontMetrics metrics = Renderer().CreateFontForShape(cell);
		Font font = metrics.Font();
		double lineSpacing = metrics.LineSpacing();
		string text = cell.TextToMeasure();
		bool wrapped = cell.IsWrapped();
		bool autoSize = cell.IsAutoSize();
		bool rotated = cell.IsRotated();
		bool verticalText = cell.IsVertical();
		bool wordWrap = cell.WordWrap();
		float rotation = cell.Rotation();
		SizeFWrapper size = SizeFWrapper.Empty;
		int charCount;
		int lineCount;
		double maxWidth;
		double maxHeight;
		// Auto-sized cells get zero limits. In the vertical path a zero height means no line
		// limit.
		if (autoSize) {
			maxWidth = maxHeight = 0d;
		}
		else {
			maxWidth = cell.LayoutWidth();
			maxHeight = cell.LayoutHeight();
		}
		if (wrapped) {
			if (verticalText) {
				int length = text.Length;
				int minLines = 1;
				int maxLines;
				if (maxHeight > 0) {
					// Example: maxHeight 50 and lineSpacing 12 give 4 lines. A 10-character text
					// then gets 4 lines, a 2-character text gets 2, and an empty text is raised to
					// 1.
					maxLines = (int) (maxHeight / lineSpacing);
				}
				else {
					maxLines = length;
				}
				lineCount = Math.Min(maxLines, length);
				lineCount = Math.Max(lineCount, minLines);
				// Vertical text holds one character per line, so the character count equals the
				// line count.
				charCount = lineCount;
				size.SetWidth(textRenderer.MeasureMaxCharWidth(text, lineCount, font));
				size.SetHeight(lineSpacing * lineCount);
			}
			else {
				if (!autoSize) {
					if (rotated && !cell.KeepsUpright()) {
						DashPatternHelper.RotateBounds(rotation, ref maxWidth, ref maxHeight);
					}
					// Keeps the box at least one and a half lines tall; a lineSpacing of 12 gives
					// a minimum of 18.
					maxHeight = Math.Max(lineSpacing * 1.5, maxHeight);
				}
				StringFormat format = GdiRenderer.LineLimitFormat;
				size = textRenderer.MeasureTextBox(text, font, maxWidth, maxHeight, format, out charCount, out lineCount);
				// A zero count or a sub-pixel size is treated as nothing fitting. Clearing the
				// text also keeps the truncation check below from firing, because 0 is not less
				// than 0.
				if (lineCount == 0 || charCount == 0 || size.Width() < 1d || size.Height() < 1d) {
					text = "";
					lineCount = charCount = 0;
					size = SizeFWrapper.Empty;
				}
			}
			if (charCount < text.Length) {
				cell.SetTruncated(true);
				// Inside this branch overflow is on, so the last call turns it off. Before that,
				// single-line text becomes left-aligned and multi-line text stops wrapping.
				if (!verticalText && cell.CanOverflow()) {
					if (lineCount == 1) {
						cell.SetHorizontalAlignment(HAlign.Left);
					}
					else {
						cell.SetWrapText(false);
					}
					cell.SetCanOverflow(!cell.CanOverflow());
				}
			}
		}
		else if (verticalText) {
			lineCount = charCount = text.Length;
			size.SetWidth(textRenderer.MeasureMaxCharWidth(text, lineCount, font));
			size.SetHeight(lineSpacing * lineCount);
		}
		else {
			lineCount = 1;
			charCount = text.Length;
			// Word-wrapped cells copy the layout size and return early. They skip the rotated
			// size, the counts and the drop-down offset.
			if (wordWrap) {
				cell.SetTextWidth(cell.LayoutWidth());
				cell.SetTextHeight(cell.LayoutHeight());
				cell.SetNeedsMeasure(false);
				return;
			}
			size = textRenderer.MeasureTextFormatted(text, font, (int) maxWidth, GdiRenderer.NoWrapFormat);
			// The height is forced to exactly one line spacing, whatever height was measured.
			size.SetHeight(lineSpacing);
		}
		double textWidth;
		double textHeight;
		double rotatedWidth;
		double rotatedHeight;
		if (size.IsEmpty()) {
			textWidth = textHeight = rotatedWidth = rotatedHeight = 0d;
		}
		else {
			textWidth = rotatedWidth = size.Width();
			textHeight = rotatedHeight = size.Height();
			if (rotated) {
				textRenderer.RotateSize(rotation, ref rotatedWidth, ref rotatedHeight);
			}
		}
		cell.SetTextWidth(textWidth);
		cell.SetTextHeight(textHeight);
		cell.SetRotatedWidth(rotatedWidth);
		cell.SetRotatedHeight(rotatedHeight);
		// Only wrapped cells resize their bounds, rounding up, so 20.3 becomes 21.
		if (wrapped) {
			((IShapeBounds) cell).SetWidth((int) Math.Ceiling(rotatedWidth));
			((IShapeBounds) cell).SetHeight((int) Math.Ceiling(rotatedHeight));
		}
		// A line spacing of zero or less stores zero counts.
		if (lineSpacing > 0) {
			cell.SetCharCount(charCount);
			cell.SetLineCount(lineCount);
		}
		else {
			cell.SetLineCount(0);
			cell.SetCharCount(0);
		}
		if (kind == ObjectKind.DropDown) {
			cell.SetTextOffset(new ShadowOffset(0, 0, -10, 0));
		}
		cell.SetNeedsMeasure(false);
	}
	/// <summary>
	/// Builds bounds and a StringFormat by one of two paths: the cell's own bounds, or a layout box
	/// placed by alignment. It then rotates, picks a colour, shortens truncated text, and draws.
	/// </summary>
	internal void RenderCellText(ICellData cell) {
		GdiRenderer textRenderer = BaseRenderer();
		ObjectKind kind = ((IDrawable) cell).Kind();
		float left = ((IShapeBounds) cell).Left();
		float top = ((IShapeBounds) cell).Top();
		float width = ((IShapeBounds) cell).Width();
		float height = ((IShapeBounds) cell).Height();
		float right = ((IShapeBounds) cell).Right();
		float bottom = ((IShapeBounds) cell).Bottom();
		bool rotated = cell.IsRotated();
		bool verticalText = cell.IsVertical();
		bool singleLine = cell.IsSingleLine();
		float rotation = cell.Rotation();
		StringFormat format;
		BoundsF bounds = BoundsF.Empty;
		bool drawInRectangle;
		FontMetrics metrics;
		Font font;
		Fill textFill;
		string text;
		// The bounds are shifted by one pixel but keep the full width and height.
		if (cell.UsesCellBounds()) {
			bounds.SetX(left + 1);
			bounds.SetY(top + 1);
			bounds.SetWidth(width);
			bounds.SetHeight(height);
			StringAlignment horizontalAlignment = GetHorizontalAlignment(cell);
			StringAlignment verticalAlignment = GetVerticalAlignment(cell);
			if (verticalText) {
				horizontalAlignment = StringAlignment.Center;
			}
			else if (rotated && cell.RotatesAlignment()) {
				StringAlignment rotatedHorizontal = verticalAlignment;
				StringAlignment rotatedVertical = horizontalAlignment;
				if (rotation == 90) {
					if (horizontalAlignment == StringAlignment.Near) {
						rotatedVertical = StringAlignment.Far;
					}
					else if (horizontalAlignment == StringAlignment.Far) {
						rotatedVertical = StringAlignment.Near;
					}
				}
				else if (rotation == -90) {
					if (verticalAlignment == StringAlignment.Near) {
						rotatedHorizontal = StringAlignment.Far;
					}
					else if (verticalAlignment == StringAlignment.Far) {
						rotatedHorizontal = StringAlignment.Near;
					}
				}
				else {
					rotatedVertical = StringAlignment.Center;
					rotatedHorizontal = StringAlignment.Center;
				}
				horizontalAlignment = rotatedHorizontal;
				verticalAlignment = rotatedVertical;
			}
			StringFormatFlags flags = GetFormatFlags(cell);
			StringTrimming trimming = StringTrimming.None;
			format = Renderer().CreateStringFormat(horizontalAlignment, verticalAlignment, flags, trimming);
			drawInRectangle = true;
		}
		else {
			cell.PrepareLayout(Renderer());
			float layoutWidth = (float) cell.LayoutWidth();
			float layoutHeight = (float) cell.LayoutHeight();
			float x;
			switch (cell.HorizontalAlignment()) {
			case HAlign.Center:
			case HAlign.CenterAcrossSelection:
			case HAlign.Distributed:
				if (cell.HasCenterAnchor()) {
					// Example: CenterX 100 and layoutWidth 40 give x 81. Without an anchor, left
					// 10, width 60 and layoutWidth 40 give x 21.
					x = cell.CenterX() - layoutWidth / 2 + 1;
				}
				else {
					x = left + 1 + (width - layoutWidth) / 2;
				}
				break;
			case HAlign.Right:
				x = right - layoutWidth;
				break;
			default:
				x = left + 1;
				break;
			}
			float y;
			switch (cell.VerticalAlignment()) {
			case VAlign.Top:
			case VAlign.Justify:
				y = top;
				break;
			case VAlign.Center:
			case VAlign.Distributed:
				y = top + 1 + (height - layoutHeight) / 2;
				break;
			default:
				y = bottom - layoutHeight;
				break;
			}
			bounds.SetX(x);
			bounds.SetY(y);
			bounds.SetWidth(layoutWidth);
			bounds.SetHeight(layoutHeight);
			if (verticalText) {
				StringAlignment horizontalAlignment = StringAlignment.Center;
				StringAlignment verticalAlignment = GetVerticalAlignment(cell);
				StringFormatFlags flags = StringFormatFlags.NoClip;
				StringTrimming trimming = StringTrimming.None;
				format = Renderer().CreateStringFormat(horizontalAlignment, verticalAlignment, flags, trimming);
				drawInRectangle = true;
			}
			else {
				StringAlignment alignment = GetHorizontalAlignment(cell);
				// Left-aligned or single-line text is drawn at a point with no wrapping, unless it
				// is rotated.
				if ((alignment == StringAlignment.Near) | singleLine) {
					format = GdiRenderer.NoWrapFormat;
					drawInRectangle = rotated;
				}
				else {
					StringAlignment lineAlignment = StringAlignment.Near;
					StringFormatFlags flags = GetFormatFlags(cell) | StringFormatFlags.MeasureTrailingSpaces;
					StringTrimming trimming = StringTrimming.None;
					format = Renderer().CreateStringFormat(alignment, lineAlignment, flags, trimming);
					drawInRectangle = true;
				}
			}
		}
		// The rotation is built around the layout box. The box is then shrunk to the measured text
		// size and centred; for example, a 100x20 box at 0,0 with 40x10 text becomes 30,5.
		if (rotated) {
			cell.PrepareLayout(Renderer());
			ITransform transform = Renderer().CreateRotation(rotation, bounds);
			Renderer().ApplyTransform(transform);
			float boxX = bounds.X();
			float boxY = bounds.Y();
			float boxWidth = bounds.Width();
			float boxHeight = bounds.Height();
			float textWidth = (float) cell.TextWidth();
			float textHeight = (float) cell.TextHeight();
			bounds.SetX(boxX + (boxWidth - textWidth) / 2);
			bounds.SetY(boxY + (boxHeight - textHeight) / 2);
			bounds.SetWidth(textWidth);
			bounds.SetHeight(textHeight);
		}
		metrics = Renderer().CreateFontForShape(cell);
		font = metrics.Font();
		textFill = Renderer().CreateSolidFill(cell.TextColor());
		// Only buttons and labels get gray text when disabled, and only drop-downs get the dark
		// control colour. Other kinds keep the cell's colour.
		if (((IDrawable) cell).IsDisabled()) {
			switch (kind) {
			case ObjectKind.Button:
			case ObjectKind.Label:
				textFill = Renderer().GetPredefinedBrush(ColorRole.GrayText);
				break;
			case ObjectKind.DropDown:
				textFill = Renderer().GetPredefinedBrush(ColorRole.ControlDark);
				break;
			}
		}
		text = cell.TextToDraw();
		if (verticalText) {
			int length;
			if (cell.IsTruncated()) {
				length = cell.VisibleCharCount();
			}
			else {
				length = text.Length;
			}
			text = textRenderer.ToVerticalText(text, length, false);
		}
		// Keeps a prefix of the text, calls TrimEnd, and appends three dots. Overflowing cells
		// also widen the bounds by the ellipsis width. A negative length is clamped to 0, so a
		// visible count of 2 in the last case yields just the dots.
		if (cell.IsTruncated()) {
			int visibleLength;
			if (verticalText) {
				visibleLength = text.Length - 1;
			}
			else if (cell.CanOverflow()) {
				visibleLength = cell.VisibleCharCount();
				bounds.SetWidth(bounds.Width() + metrics.GetEllipsisWidth(Renderer()));
			}
			else {
				visibleLength = cell.VisibleCharCount() - 4;
			}
			visibleLength = Math.Max(0, visibleLength);
			int dotCount = 3;
			int capacity = visibleLength + dotCount;
			CappedStringBuilder builder = new CappedStringBuilder(capacity);
			builder.AppendSubstring(text, 0, visibleLength);
			builder.TrimEnd();
			builder.AppendRepeated('.', dotCount);
			text = builder.ToString();
		}
		if (drawInRectangle) {
			Renderer().DrawTextRect(text, font, textFill, GraphicsConverter.ToRectangleF(bounds), format);
		}
		else {
			Renderer().DrawTextAt(text, font, textFill, bounds.X(), bounds.Y(), format);
		}
		// Pops the transform pushed for rotated text above.
		if (rotated) {
			Renderer().PopTransform();
		}
	}
	private GdiRenderer2 Renderer() {
		return renderer;
	}
	private GdiRenderer BaseRenderer() {
		return Renderer().BaseRendererAccess();
	}
	/// <summary>
	/// Alignment values not listed here fall back to Near.
	/// </summary>
	private static StringAlignment GetHorizontalAlignment(ICellData cell) {
		switch (cell.HorizontalAlignment()) {
		case HAlign.Left:
		case HAlign.Fill:
		case HAlign.Justify:
			return StringAlignment.Near;
		case HAlign.Center:
		case HAlign.CenterAcrossSelection:
		case HAlign.Distributed:
			return StringAlignment.Center;
		case HAlign.Right:
			return StringAlignment.Far;
		}
		return StringAlignment.Near;
	}
	/// <summary>
	/// Every value other than top, justify, center or distributed maps to Far.
	/// </summary>
	private static StringAlignment GetVerticalAlignment(ICellData cell) {
		switch (cell.VerticalAlignment()) {
		case VAlign.Top:
		case VAlign.Justify:
			return StringAlignment.Near;
		case VAlign.Center:
		case VAlign.Distributed:
			return StringAlignment.Center;
		default:
			return StringAlignment.Far;
		}
	}
	private static StringFormatFlags GetFormatFlags(ICellData cell) {
		StringFormatFlags flags = StringFormatFlags.NoClip;
		// NoWrap replaces NoClip rather than being combined with it.
		if (!cell.WordWrap()) {
			flags = StringFormatFlags.NoWrap;
		}
		return flags;
	}
	private GdiRenderer2 renderer;
}
