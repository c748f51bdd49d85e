namespace SpreadsheetGear.Windows.Forms {
	///<summary>ScrollPositionChangedEventHandler.</summary>
	public delegate void ScrollPositionChangedEventHandler(object sender, ScrollPositionChangedEventArgs e);
}
