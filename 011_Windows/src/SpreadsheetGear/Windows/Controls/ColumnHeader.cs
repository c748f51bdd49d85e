namespace SpreadsheetGear.Windows.Controls
{
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Controls.Primitives;
	using System.Windows.Input;

	/// <summary>
	/// A class for column header functionality.
	/// </summary>
	/// <suppress>Warning</suppress>
	[TemplateVisualState(GroupName = "CommonStates", Name = "Normal")]
	[TemplateVisualState(GroupName = "SelectionStates", Name = "Selected")]
	[TemplateVisualState(GroupName = "SelectionStates", Name = "Unselected")]
	[TemplateVisualState(GroupName = "CommonStates", Name = "MouseOver")]
	public partial class ColumnHeader : ContentControl, System.ComponentModel.INotifyPropertyChanged
	{
		/// <summary>
		/// Starts at 0 and changes only through SetColumnIndex, which raises PropertyChanged.
		/// </summary>
		int _index;

		/// <summary>
		/// Identifies the IsSelected dependency property.
		/// </summary>
		public static readonly DependencyProperty IsSelectedProperty =
			DependencyProperty.Register("IsSelected", typeof(bool), typeof(ColumnHeader), new PropertyMetadata(OnIsSelectedPropertyChanged));

		/// <summary>
		/// Constructor.
		/// </summary>
		public ColumnHeader()
		{
			DefaultStyleKey = typeof(ColumnHeader);
		}

		/// <summary>
		/// Gets a value indicating whether the specified column is selected.
		/// </summary>
		public bool IsSelected
		{
			get { return (bool)GetValue(IsSelectedProperty); }
			internal set { SetValue(IsSelectedProperty, value); }
		}

		/// <summary>
		/// Gets the column index relative to the left edge of the view control.
		/// </summary>
		public int ColumnIndex
		{
			get { return _index; }
		}

		/// <summary>
		/// Gets the associated WorkbookView.
		/// </summary>
		public WorkbookView WorkbookView
		{
			get { return _workbookView; }
		}

		/// <summary>
		/// Overridden.  Applies the control template.
		/// </summary>
		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();

			// On the first template application, states are set without transitions.
			ChangeStates(false);

			// A cursor set on the header is handed to the view's ColumnHeaderCursor and cleared
			// here, so the view holds it instead of this header.
			if (HasWorkbookView && Cursor != null)
			{
				WorkbookView.ColumnHeaderCursor = Cursor;
				Cursor = null;
			}
		}

		/// <summary>
		/// Overridden.  Prepares the control to handle the MouseEnter event.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnMouseEnter(MouseEventArgs e)
		{
			base.OnMouseEnter(e);
			// IsMouseOver has changed, so the states are re-evaluated with transitions;
			// OnMouseLeave does the same.
			ChangeStates(true);
		}

		/// <summary>
		/// Overridden.  Prepares the control to handle the MouseLeave event.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnMouseLeave(MouseEventArgs e)
		{
			base.OnMouseLeave(e);
			ChangeStates(true);
		}

		internal bool HasWorkbookView
		{
			get { return WorkbookView != null; }
		}

		internal TextBlock TextBlockContent
		{
			get { return Content as TextBlock; }
		}

		internal void EnsureStyle(Style previousStyle)
		{
			// A style that is set is kept unless it equals the view's ColumnHeaderStyle or
			// previousStyle. Otherwise the view's style is applied, or null when there is no view.
			if (Style != null
				&& (!HasWorkbookView || Style != WorkbookView.ColumnHeaderStyle)
				&& Style != previousStyle)
			{
				return;
			}
			FilterStyles.ApplyStyle(this, (HasWorkbookView)
				? WorkbookView.ColumnHeaderStyle
				: null);
		}

		internal void Init(WorkbookView workbookView)
		{
			// The view must be stored before EnsureStyle, which reads
			// WorkbookView.ColumnHeaderStyle.
			_workbookView = workbookView;
			EnsureStyle(null);
			Content = new TextBlock();
		}

		internal void SetColumnIndex(int index)
		{
			// PropertyChanged is raised only when the index actually changes.
			if (_index != index)
			{
				_index = index;
				if (PropertyChanged != null)
				{
					PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("ColumnIndex"));
				}
			}
		}

		void ChangeStates(bool useTransitions)
		{
			// CommonStates is set only while unselected, so a selected header keeps its last
			// common state; SelectionStates is set every time.
			if (!IsSelected)
			{
				if (IsMouseOver)
				{
					FilterStyles.GoToState(this, useTransitions, new string[] { "MouseOver", "Normal" });
				}
				else
				{
					FilterStyles.GoToState(this, useTransitions, new string[] { "Normal" });
				}
			}

			if (IsSelected)
			{
				FilterStyles.GoToState(this, useTransitions, new string[] { "Selected", "Unselected" });
			}
			else
			{
				FilterStyles.GoToState(this, useTransitions, new string[] { "Unselected" });
			}
		}

		static void OnIsSelectedPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			ColumnHeader columnHeader = d as ColumnHeader;
			if (columnHeader != null)
			{
				bool oldIsSelected = (bool)e.OldValue;
				bool newIsSelected = (bool)e.NewValue;
				// Ignores changes that do not flip the value.
				if (oldIsSelected != newIsSelected)
				{
					columnHeader.ChangeStates(true);
				}
			}
		}

		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
	}
}
