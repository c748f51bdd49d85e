namespace SpreadsheetGear.Windows.Forms {
	///<summary>ActiveTabChangedEventHandler.</summary>
	public delegate void ActiveTabChangedEventHandler(object sender, ActiveTabChangedEventArgs e);
}
