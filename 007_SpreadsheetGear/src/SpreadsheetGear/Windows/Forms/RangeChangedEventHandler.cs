namespace SpreadsheetGear.Windows.Forms {
	///<summary>RangeChangedEventHandler.</summary>
	public delegate void RangeChangedEventHandler(object sender, RangeChangedEventArgs e);
}
