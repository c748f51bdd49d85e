namespace SpreadsheetGear.Windows.Forms {
	///<summary>ShapeSelectionChangingEventHandler.</summary>
	public delegate void ShapeSelectionChangingEventHandler(object sender, ShapeSelectionChangingEventArgs e);
}
