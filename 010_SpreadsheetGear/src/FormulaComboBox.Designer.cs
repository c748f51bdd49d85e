internal partial class FormulaComboBox
{
	/// <summary>
	/// The formula bar this name box belongs to.
	/// </summary>
	private SpreadsheetGear.Windows.Forms.FormulaBar xs;
}
