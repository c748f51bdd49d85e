using System;
using System.Runtime.CompilerServices;
using SpreadsheetGear;

/// <summary>
/// The WPF side of one workbook set: the custom UIManager that supplies controls for its shapes.
/// There is one registry a workbook set; Get finds or makes it (the Windows Forms side keeps its
/// UIManager in PanelContext the same way).
/// </summary>
internal class ShapeControlRegistry
{
	private static readonly ConditionalWeakTable<IWorkbookSet, ShapeControlRegistry> registries = new ConditionalWeakTable<IWorkbookSet, ShapeControlRegistry>();

	private IShapeFormatter factory;

	private ShapeControlRegistry()
	{
	}

	/// <summary>
	/// The registry of the workbook set, made on first use and kept as long as the set lives.
	/// </summary>
	internal static ShapeControlRegistry Get(IWorkbookSet workbookSet)
	{
		if (workbookSet == null)
			throw new ArgumentNullException("workbookSet");
		lock (registries)
		{
			return registries.GetValue(workbookSet, set => new ShapeControlRegistry());
		}
	}

	/// <summary>
	/// A later UIManager of the same set replaces the earlier one.
	/// </summary>
	internal void Register(IShapeFormatter factory)
	{
		this.factory = factory;
	}
}
