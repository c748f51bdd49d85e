namespace SpreadsheetGear.Windows.Forms {
	///<summary>CellEndEditEventHandler.</summary>
	public delegate void CellEndEditEventHandler(object sender, CellEndEditEventArgs e);
}
