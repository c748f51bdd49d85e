/*
 * Registers each instance with its workbook set's ShapeControlRegistry while holding that set's
 * lock, then answers FormatShape through the overridable CreateCustomControl, which returns null
 * by default.
 */
namespace SpreadsheetGear.Windows.Controls
{
	using System.Windows;
	using SpreadsheetGear.Shapes;

	public class UIManager : IShapeFormatter
	{
		ShapeControlRegistry _uiManager;

		protected UIManager(IWorkbookSet workbookSet)
		{
			_uiManager = ShapeControlRegistry.Get(workbookSet);
			workbookSet.GetLock();
			try
			{
				_uiManager.Register(this);
			}
			finally
			{
				workbookSet.ReleaseLock();
			}
		}

		object IShapeFormatter.FormatShape(IShape shape)
		{
			return CreateCustomControl(shape);
		}

		public virtual FrameworkElement CreateCustomControl(IShape shape)
		{
			return null;
		}
	}
}
