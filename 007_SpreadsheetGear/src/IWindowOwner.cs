using SpreadsheetGear;

/// <summary>
/// Something that takes over a worksheet view's selection while it is attached (a formula being
/// typed points at cells this way): the view hands it the areas it shows as selected and whether
/// its window is active.
/// </summary>
internal abstract class IWindowOwner
{
	internal abstract void SetInactive(bool inactive);
	internal abstract void SetHighlighted(bool highlighted);
	internal abstract void SetRowHeadersInactive(bool inactive);
	internal abstract void SetColumnHeadersInactive(bool inactive);
	internal abstract void SetSelection(CellSpanList areas);

	/// <summary>
	/// The worksheet view an owner attaches to.
	/// </summary>
	internal interface IWorksheetSink
	{
		IWorksheet Worksheet();
		void Detach();
		void Attach(IWindowOwner owner);
	}
}
