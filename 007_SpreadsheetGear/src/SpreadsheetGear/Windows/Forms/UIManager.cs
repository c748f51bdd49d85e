/*
 * Lets a subclass supply a Windows Forms control for a shape. The constructor registers the
 * instance with the workbook set's PanelContext, and FormatShape forwards each shape to
 * CreateCustomControl, which returns null unless overridden.
 */
using SpreadsheetGear;
using SpreadsheetGear.Shapes;
using SpreadsheetGear.Drawing;
using System.Windows.Forms;

namespace SpreadsheetGear.Windows.Forms
{
    public class UIManager : IShapeFormatter
	{
		/// <exclude/>
		public virtual Control CreateCustomControl(SpreadsheetGear.Shapes.IShape shape)
		{
			return null;
		}

		#region Private Members
		#region Functions

		/// <exclude/>
		protected UIManager(IWorkbookSet workbookSet)
		{
			_uiManager = PanelContext.GetUIManager(workbookSet);
			// Registration runs under the workbook set's lock, and the finally block releases the
			// lock even if SetIUIManager throws.
			workbookSet.GetLock();
			try
			{
				_uiManager.SetIUIManager(this);
			}
			finally
			{
				workbookSet.ReleaseLock();
			}
		}

		object IShapeFormatter.FormatShape(SpreadsheetGear.Shapes.IShape shape)
		{			
			return this.CreateCustomControl(shape);
		}

		#endregion Functions

		#region Variables
		PanelContext _uiManager;
		#endregion
		#endregion Private Members
	}
}
