namespace SpreadsheetGear.Windows.Forms {
	///<summary>CalculateEventHandler.</summary>
	public delegate void CalculateEventHandler(object sender, CalculateEventArgs e);
}
