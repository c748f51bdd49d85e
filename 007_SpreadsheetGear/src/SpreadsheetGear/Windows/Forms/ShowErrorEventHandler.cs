namespace SpreadsheetGear.Windows.Forms {
	///<summary>ShowErrorEventHandler.</summary>
	public delegate void ShowErrorEventHandler(object sender, ShowErrorEventArgs e);
}
