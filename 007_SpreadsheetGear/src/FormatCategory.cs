using SpreadsheetGear;
using SpreadsheetGear.Commands;

/// <summary>
/// The number format a number format panel shows and changes, read through the active validator
/// on each call so that it follows the selection.
/// </summary>
internal abstract class FormatCategory
{
	private PanelContext owner;

	internal FormatCategory(PanelContext owner)
	{
		this.owner = owner;
	}

	internal Validator Validator
	{
		get { return owner.GetCommandManager().ActiveValidator; }
	}

	/// <summary>
	/// True when the target may be changed now; the panel is disabled otherwise.
	/// </summary>
	internal abstract bool IsEnabled();

	/// <summary>
	/// True when there is a target to read and to write to.
	/// </summary>
	internal abstract bool IsCommandExecutable();

	/// <summary>
	/// The format code, whether the target takes its format from its source data, and whether one
	/// format holds for the whole target (false for a mixed selection).
	/// </summary>
	internal abstract void GetDisplayFormat(out string numberFormat, out bool linkedToSource, out bool defined);

	/// <summary>
	/// A command for the target and the options it applies when it runs.
	/// </summary>
	internal abstract void GetEditCommand(out Command command, out NumberFormatState.NumberFormatOptions options);

	/// <summary>
	/// True when the target has source data to take its format from.
	/// </summary>
	internal virtual bool HasExternalDependencies
	{
		get { return false; }
	}
}

/// <summary>
/// The number format of the selected cells.
/// </summary>
internal class NumberFormatModel : FormatCategory
{
	internal NumberFormatModel(PanelContext owner)
		: base(owner)
	{
	}

	internal override bool IsEnabled()
	{
		return Validator.CanFormatCells;
	}

	internal override bool IsCommandExecutable()
	{
		return Validator.HasRange;
	}

	internal override void GetDisplayFormat(out string numberFormat, out bool linkedToSource, out bool defined)
	{
		IRange range = Validator.GetSelectedArea();
		defined = range.NumberFormatDefined;
		numberFormat = defined ? range.NumberFormat : null;
		linkedToSource = false;
	}

	internal override void GetEditCommand(out Command command, out NumberFormatState.NumberFormatOptions options)
	{
		CellCommands.NumberFormatCommand formatCommand = new CellCommands.NumberFormatCommand(Validator.GetSelectedArea());
		command = formatCommand;
		options = formatCommand.GetNumberFormatState();
	}
}
