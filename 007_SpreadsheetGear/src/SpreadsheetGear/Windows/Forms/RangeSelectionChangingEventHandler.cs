namespace SpreadsheetGear.Windows.Forms {
	///<summary>RangeSelectionChangingEventHandler.</summary>
	public delegate void RangeSelectionChangingEventHandler(object sender, RangeSelectionChangingEventArgs e);
}
