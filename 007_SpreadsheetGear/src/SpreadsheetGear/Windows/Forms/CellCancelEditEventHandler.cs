namespace SpreadsheetGear.Windows.Forms {
	///<summary>CellCancelEditEventHandler.</summary>
	public delegate void CellCancelEditEventHandler(object sender, CellCancelEditEventArgs e);
}
