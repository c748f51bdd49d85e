using SpreadsheetGear;

namespace SpreadsheetGear.Windows.Forms
{
	/// <summary>
	/// The <b>SpreadsheetGear.Windows.Forms.UIManager</b> class connects a workbook set
	/// to the Windows Forms user interface and lets derived classes supply custom
	/// controls for shapes.
	/// </summary>
	public partial class UIManager : global::IUIManagerHost
	{
		/// <summary>
		/// Creates a new <b>UIManager</b> instance based off of the <i>workbookSet</i>
		/// argument. It is protected and can only be used in a derived class.
		/// </summary>
		/// <param name="workbookSet">
		/// A <see cref="SpreadsheetGear.IWorkbookSet"/> instance that will
		/// be associated with the new <b>UIManager</b> instance.
		/// </param>
		protected UIManager(IWorkbookSet workbookSet)
		{
			_uiManager = global::UIManagerCore.Create(workbookSet);
			workbookSet.GetLock();
			try
			{
				// Attach runs while the set's lock is held, so registering this host with the
				// engine cannot overlap other work on the same workbook set.
				_uiManager.Attach((global::IUIManagerHost)this);
			}
			finally
			{
				// Released in finally so an exception thrown by Attach still frees the set's lock;
				// otherwise every later GetLock on this set would wait forever.
				workbookSet.ReleaseLock();
			}
		}

		/// <summary>
		/// Explicit interface member: the engine asks the host for a shape's control through this
		/// path, which always defers to the virtual method so derived classes can override it.
		/// </summary>
		object global::IUIManagerHost.CreateControlForShape(SpreadsheetGear.Shapes.IShape shape)
		{
			return CreateCustomControl(shape);
		}

		/// <summary>
		/// The CreateCustomControl method is a virtual method that
		/// can be overridden in derived classes to provide 
		/// custom rendering of <see cref="SpreadsheetGear.Shapes.IShape" />
		/// instances as <see cref="System.Windows.Forms.Control" />
		/// instances. If this method returns null then the shape
		/// will be rendered with the normal rendering techniques.
		/// </summary>
		/// <param name="shape">
		/// The <see cref="SpreadsheetGear.Shapes.IShape" /> instance
		/// for which to create a Control instance.
		/// </param>
		/// <returns>
		/// A Control instance of an appropriate type, based off of
		/// information present in the given <b>Shape</b> instance,
		/// so that the Control may replace and render the Shape;
		/// or, null when the normal built-in Shape rendering
		/// techniques should be used instead.
		/// </returns>
		public virtual System.Windows.Forms.Control CreateCustomControl(SpreadsheetGear.Shapes.IShape shape)
		{
			// Null means no custom control, so the shape is drawn with the normal rendering.
			return null;
		}
	}
}
