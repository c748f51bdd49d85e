namespace SpreadsheetGear.Windows.Forms {
	///<summary>ActiveTabChangingEventHandler.</summary>
	public delegate void ActiveTabChangingEventHandler(object sender, ActiveTabChangingEventArgs e);
}
