/*
 * Transparent WPF canvas for a sheet header or tab part. Through getter/setter method pairs it
 * holds its host workbook view, an optional selection rectangle, a label and a highlight flag.
 * Configure sets these up for a given part kind.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using SpreadsheetGear.Windows.Controls;

internal partial class SheetHeaderCanvas : Canvas
{
	private Rectangle selectionRectangle;
	private TextBlock labelText;
	private bool isHighlighted;

	internal Rectangle SelectionRectangle()
	{
		return selectionRectangle;
	}
	internal void SelectionRectangle(Rectangle A_0)
	{
		selectionRectangle = A_0;
	}
	internal TextBlock LabelText()
	{
		return labelText;
	}
	internal void LabelText(TextBlock A_0)
	{
		labelText = A_0;
	}
	
	internal WorkbookView HostWorkbook()
	{
		return hostWorkbook;
	}
	internal void HostWorkbook(WorkbookView A_0)
	{
		hostWorkbook = A_0;
	}
	
	internal bool IsHighlighted()
	{
		return isHighlighted;
	}
	internal void IsHighlighted(bool A_0)
	{
		isHighlighted = A_0;
	}
	internal void Configure(WorkbookView workbookView, ArrowKind partType)
	{
		HostWorkbook(workbookView);
		// Make the backgroud transparent
		this.Background = null;
		// Aligned with upper left corner
		this.HorizontalAlignment = HorizontalAlignment.Left;
		this.VerticalAlignment = VerticalAlignment.Top;
		// Only these five part kinds get a selection rectangle. For any other kind,
		// SelectionRectangle() keeps its prior value, which is null on a new canvas.
		switch(partType)
		{
			case ArrowKind.Part18:
			case ArrowKind.Part19:
			case ArrowKind.Part20:
			case ArrowKind.Part22:
			case ArrowKind.Part23:
				SelectionRectangle(new Rectangle());
				SelectionRectangle().HorizontalAlignment = HorizontalAlignment.Left;
				SelectionRectangle().VerticalAlignment = VerticalAlignment.Top;
				Children.Add(SelectionRectangle());
				break;
		}
		// The label is added after the rectangle, so with equal ZIndex WPF draws it on top.
		LabelText(new TextBlock());
		Children.Add(LabelText());
	}

	#region Private Methods
	private bool HasHostWorkbook()
	{
		return this.HostWorkbook() != null;
	}
	#endregion
}
