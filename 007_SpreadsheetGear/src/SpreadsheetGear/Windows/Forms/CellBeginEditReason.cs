namespace SpreadsheetGear.Windows.Forms {
	///<summary>Enum representing event types for cell edit.</summary>
	public enum CellBeginEditReason {
		///<summary>
		///<para>Cell edit initiated via WorkbookView API.</para>
		///</summary>
		API,
		///<summary>
		///<para>Cell edit initiated via the Formula Bar.</para>
		///</summary>
		FormulaBar,
		///<summary>
		///<para>Cell edit initiated via Keyboard events.</para>
		///</summary>
		KeyEvent,
		///<summary>
		///<para>Cell edit initiated via Mouse events.</para>
		///</summary>
		MouseEvent
	};	
}
