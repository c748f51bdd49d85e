namespace SpreadsheetGear.Windows.Forms {
	///<summary>RangeSelectionChangedEventHandler.</summary>
	public delegate void RangeSelectionChangedEventHandler(object sender, RangeSelectionChangedEventArgs e);
}
