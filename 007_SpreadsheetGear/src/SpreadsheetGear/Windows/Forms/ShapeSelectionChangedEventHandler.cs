namespace SpreadsheetGear.Windows.Forms {
	///<summary>ShapeSelectionChangedEventHandler.</summary>
	public delegate void ShapeSelectionChangedEventHandler(object sender, ShapeSelectionChangedEventArgs e);
}
