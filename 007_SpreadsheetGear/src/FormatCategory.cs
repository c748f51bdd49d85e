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

/// <summary>
/// The number format of a chart element's labels (an axis, or the axis labels of a radar chart)
/// in the active chart; it may be linked to the source data's format.
/// </summary>
internal class ChartNumberFormatModel : FormatCategory
{
	private ChartFormatProvider element;

	internal ChartNumberFormatModel(PanelContext owner, ChartFormatProvider element)
		: base(owner)
	{
		this.element = element;
	}

	internal override bool IsEnabled()
	{
		return Validator.CanFormatCharts;
	}

	internal override bool IsCommandExecutable()
	{
		return Validator.HasChart;
	}

	internal override void GetDisplayFormat(out string numberFormat, out bool linkedToSource, out bool defined)
	{
		element.GetNumberFormat(Validator.GetChart(), out numberFormat, out linkedToSource, out defined);
	}

	internal override void GetEditCommand(out Command command, out NumberFormatState.NumberFormatOptions options)
	{
		ChartNumberFormatCommand formatCommand = new ChartNumberFormatCommand(Validator.GetChart(), element);
		command = formatCommand;
		options = formatCommand.Options;
	}

	internal override bool HasExternalDependencies
	{
		get { return true; }
	}

	/// <summary>
	/// Writes the number format set in its options to the element, or links the element to its
	/// source's format.
	/// </summary>
	private class ChartNumberFormatCommand : ChartCommand
	{
		private IChartObjectTarget target;
		private NumberFormatState.NumberFormatOptions options = new NumberFormatState.NumberFormatOptions();

		internal ChartNumberFormatCommand(SpreadsheetGear.Charts.IChart chart, IChartObjectTarget target)
			: base(chart)
		{
			this.target = target;
		}

		internal NumberFormatState.NumberFormatOptions Options
		{
			get { return options; }
		}

		public override string DisplayText
		{
			get { return options.CommandName(); }
		}

		public override CommandUndoSupport UndoSupport
		{
			get { return CommandUndoSupport.None; }
		}

		protected override bool Execute()
		{
			if (options.HasNumberFormat())
				target.SetNumberFormat(Chart, options.GetNumberFormat(), false);
			else if (options.HasLinkedCell())
				target.SetNumberFormat(Chart, null, options.GetLinkedCell());
			return true;
		}
	}
}
