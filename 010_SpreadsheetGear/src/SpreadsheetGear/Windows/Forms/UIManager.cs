using System.Windows.Forms;
using SpreadsheetGear;
using SpreadsheetGear.Commands;
using SpreadsheetGear.Shapes;

namespace SpreadsheetGear.Windows.Forms
{
	/// <summary>
	/// The UIManager class is used to plug custom UI into a workbook set.
	/// 
	/// It provides a mechanism to provide custom controls for shapes.
	/// 
	/// To use it, write a class that derives from UIManager and override CreateCustomControl.
	/// Then construct an instance of this class with the workbook set it should serve.
	/// </summary>
	public partial class UIManager : IUIManager
	{
		/// <summary>
		/// Creates a UIManager and registers it with the specified workbook set.
		/// </summary>
		protected UIManager(IWorkbookSet workbookSet)
		{
            _uiManager = new UIManagerWrapper(workbookSet);
            // Registration runs under the workbook set's lock so it cannot interleave with other
            // work on the set. The finally releases the lock even if SetWrapper throws.
            workbookSet.GetLock(); try { _uiManager.SetWrapper(this); } finally { workbookSet.ReleaseLock(); }
		}

		#region Instance Members implementing the interface.

		object IUIManager.GetCustomControl(IShape shape)
		{
			// Derived classes supply controls only by overriding CreateCustomControl. This
			// explicit interface member forwards to it.
			return CreateCustomControl(shape);
		}

		/// <summary>
		/// Provide a control to be associated with the passed in shape.
		/// 
		/// Override this method in an inherited version of UIManager to supply a Windows Forms control
		/// for a shape. The default implementation returns null.
		/// </summary>
		public virtual Control CreateCustomControl(IShape shape)
		{
			// No control is supplied unless a derived class overrides this.
			return null;
		}

		#endregion
	}
}
