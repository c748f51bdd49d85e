namespace SpreadsheetGear.Windows.Forms {
	///<summary>ShapeActionEventHandler.</summary>
	public delegate void ShapeActionEventHandler(object sender, ShapeActionEventArgs e);
}
