/// <summary>
/// Members the worksheet's file readers and writers call it by: the page setup, the formula
/// engine, the column stores and the formula of a cell.
/// </summary>
internal partial class Worksheet2
{
	internal PageSetupInternals GetPageSetup()
	{
		return EnsurePageSetup();
	}

	internal CalculationEngine GetCalculationEngine()
	{
		return Ranges();
	}

	internal CalculationEngine fly()
	{
		return Ranges();
	}

	internal CalcEngine flm
	{
		get { return Workbook; }
	}

	internal Calculation2[] Columns
	{
		get { return Columns2; }
	}

	/// <summary>
	/// Stores the formula of the cell in its column.
	/// </summary>
	internal void SetCellFormula(int row, int column, BondFunctions.Expression formula)
	{
		GetColumns(column)[column].SetValue(row, formula, true);
	}

	internal void SetFormula(int row, int column, BondFunctions.Expression formula)
	{
		SetCellFormula(row, column, formula);
	}
}
