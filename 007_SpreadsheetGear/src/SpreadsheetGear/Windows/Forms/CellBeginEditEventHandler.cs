namespace SpreadsheetGear.Windows.Forms {
	///<summary>CellBeginEditEventHandler.</summary>
	public delegate void CellBeginEditEventHandler(object sender, CellBeginEditEventArgs e);
}
