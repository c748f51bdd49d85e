/// <summary>
/// Forwards selection changes to a style target, resetting both ranges to CellRange.ᜂ when base.ᜁ()
/// fails or when the command is reset.
/// </summary>
internal class RangeStyleCommand : CommandBase
{
	internal RangeStyleCommand(CommandContext context, WorkbookContext workbookContext)
		: base(context, workbookContext)
	{
	}

	protected override void UpdateSelection(CellRange A_0, CellRange A_1)
	{
		if (base.ᜁ())
		{
			ApplySelection(A_0, A_1);
		}
		else
		{
			this.ResetSelection();
		}
	}

	internal override void OnReset()
	{
		base.OnReset();
		this.ResetSelection();
	}

	private void ResetSelection()
	{
		this.ApplySelection(CellRange.ᜂ, CellRange.ᜂ);
	}

	private void ApplySelection(CellRange A_0, CellRange A_1)
	{
		// A Format update flagged as Selection is raised only when ᜀ returns true for these
		// ranges.
		if (base.__n01485efd6a05ab365aec7ee8().__nb90eea43b1018d208bd0d121().ᜀ(A_0, A_1))
		{
			base.ᜀ(UpdateKind.Format, StyleFlags.Selection);
		}
	}
}
