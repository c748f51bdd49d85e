using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SpreadsheetGear.Windows.Forms
{
	/// <summary>
	/// The bar above a WorkbookView: a name box that shows and jumps to references and defined
	/// names, and a text box that shows and edits the active cell's entry. Set it as the view's
	/// FormulaBar to connect the two.
	/// </summary>
	[ToolboxItem(true)]
	public partial class FormulaBar : UserControl, ILinkedEditor
	{
		public FormulaBar()
		{
			InitializeComponent();
			_textEditor = new TextEditorAdapter(textBox);
		}

		/// <summary>
		/// Whether the bar draws a border around itself.
		/// </summary>
		[DefaultValue(true)]
		public bool Border
		{
			get { return BorderStyle != BorderStyle.None; }
			set { BorderStyle = value ? BorderStyle.FixedSingle : BorderStyle.None; }
		}

		/// <summary>
		/// The view this bar serves, or null.
		/// </summary>
		[Browsable(false)]
		public WorkbookView WorkbookView
		{
			get { return _workbookView; }
		}

		#region Members the name box and the text box call

		internal bool HasUIManager
		{
			get { return _workbookView != null && _workbookView.ActiveUIManagerInternal != null; }
		}

		internal PanelContext UIManager
		{
			get { return _workbookView == null ? null : _workbookView.ActiveUIManagerInternal; }
		}

		internal bool IsEditing
		{
			get { return _workbookView != null && _workbookView.IsEditing; }
		}

		/// <summary>
		/// Keys of the name box: Enter jumps to the typed reference, Escape puts back the current
		/// one. Keys of the text box go to the view's edit manager while an edit is running.
		/// </summary>
		internal void HandleKeyDown(Control sender, ViewState key, bool fromNameBox)
		{
			if (_workbookView == null)
				return;
			if (fromNameBox)
			{
				switch (key.Key)
				{
					case Key.Enter:
					case Key.Tab:
						Goto(key, nameBox.Text);
						key.Handled(true);
						key.SuppressKeyPress(true);
						break;
					case Key.Escape:
						_workbookView.Focus();
						UpdateFromView();
						key.Handled(true);
						key.SuppressKeyPress(true);
						break;
				}
				return;
			}
			EditManager manager = GetEditManager();
			if (manager != null && manager.IsEditing)
			{
				manager.OnKeyDown(_textEditor, key);
				if (!manager.IsEditing)
					_workbookView.Focus();
			}
		}

		internal void HandleKeyUp(Control sender, ViewState key, bool fromNameBox)
		{
			EditManager manager = GetEditManager();
			if (!fromNameBox && manager != null && manager.IsEditing)
				manager.OnKeyUp(_textEditor, key);
		}

		internal void HandleKeyPress(FormulaBarTextBox sender, TextToken keyPress)
		{
			EditManager manager = GetEditManager();
			if (manager != null)
				manager.OnKeyPress(_textEditor, keyPress);
		}

		/// <summary>
		/// Typing in the text box starts an edit of the active cell and hands each change to it.
		/// </summary>
		internal void HandleTextChanged(FormulaBarTextBox sender)
		{
			if (_updating || _workbookView == null)
				return;
			EditManager manager = GetEditManager();
			if (manager == null)
				return;
			string text = sender.GetContent();
			int caret = sender.SelectionStart;
			if (!manager.IsEditing && !manager.BeginEdit(StatusArea.FormulaBar, EditMode.Edit, KeyFlags.Keyboard, text))
				return;
			// The in-cell editor takes the focus as the edit shows; the typing goes on here.
			if (!sender.Focused)
				sender.Focus();
			manager.OnTextEditorOperationCompleted(_textEditor, new EditState(text, true, caret));
		}

		internal void HandleMouseDown(FormulaBarTextBox sender, MouseState mouse)
		{
			EditManager manager = GetEditManager();
			if (manager != null)
				manager.OnEditorMouseDown(_textEditor, mouse);
		}

		internal void HandleGotFocus()
		{
			EditManager manager = GetEditManager();
			if (manager != null)
				manager.LinkedEditorHasFocus = true;
		}

		internal void HandleLostFocus()
		{
			EditManager manager = GetEditManager();
			if (manager != null)
				manager.LinkedEditorHasFocus = false;
		}

		/// <summary>
		/// Jumps the view to a reference or defined name; an empty or unknown one leaves the
		/// selection as it is.
		/// </summary>
		internal void Goto(ViewState key, string reference)
		{
			if (_workbookView == null)
				return;
			if (_workbookView.Goto(reference))
			{
				SpreadsheetUiHelpers.MoveTextToTopOfItems(nameBox, 16);
				_workbookView.Focus();
			}
			UpdateFromView();
		}

		#endregion

		#region Members the view calls

		/// <summary>
		/// Connects the bar to a view, or disconnects it with null.
		/// </summary>
		internal void Attach(WorkbookView workbookView)
		{
			if (_workbookView != null && _workbookView.Session != null)
				_workbookView.Session.GetEditManager().LinkedEditor = null;
			_workbookView = workbookView;
			if (_workbookView != null && _workbookView.Session != null)
				_workbookView.Session.GetEditManager().LinkedEditor = this;
			UpdateFromView();
		}

		/// <summary>
		/// Shows the address of the active cell and its formula, unless an edit is running.
		/// </summary>
		internal void UpdateFromView()
		{
			if (_workbookView == null || IsEditing)
				return;
			string reference = "";
			string entry = "";
			_workbookView.GetLock();
			try
			{
				IRange cell = _workbookView.ActiveCell;
				if (cell != null)
				{
					reference = _workbookView.DisplayReferenceName;
					entry = cell.Formula;
				}
			}
			finally
			{
				_workbookView.ReleaseLock();
			}
			_updating = true;
			try
			{
				if (!nameBox.Focused)
					nameBox.Text = reference;
				textBox.SetContent(entry);
			}
			finally
			{
				_updating = false;
			}
		}

		#endregion

		#region ILinkedEditor

		ITextEditor ILinkedEditor.TextEditor
		{
			get { return _textEditor; }
		}

		/// <summary>
		/// The cell editor changed the text: the box shows it without reporting it back.
		/// </summary>
		void ILinkedEditor.OnTextEditorOperationCompleted(EditState state)
		{
			_updating = true;
			try
			{
				((IFormulaBarEditor)textBox).ApplyTextBoxState(state);
			}
			finally
			{
				_updating = false;
			}
		}

		void ILinkedEditor.ᜅ()
		{
			UpdateFromView();
		}

		void ILinkedEditor.ᜆ()
		{
			EditManager manager = GetEditManager();
			if (manager != null && manager.IsEditing)
				((ILinkedEditor)this).OnTextEditorOperationCompleted(new EditState(manager.Text, false, -1));
		}

		#endregion

		private EditManager GetEditManager()
		{
			if (_workbookView == null || _workbookView.Session == null)
				return null;
			return _workbookView.Session.GetEditManager();
		}

		/// <summary>
		/// The text box as the edit manager's text editor.
		/// </summary>
		private class TextEditorAdapter : ITextEditor
		{
			private FormulaBarTextBox box;

			internal TextEditorAdapter(FormulaBarTextBox box)
			{
				this.box = box;
			}

			bool ITextEditor.HasSelection { get { return box.SelectionLength > 0; } }
			SpreadsheetGear.IFont ITextEditor.Font { get { return null; } }
			int ITextEditor.SelectionLength { get { return box.SelectionLength; } }
			int ITextEditor.SelectionStart { get { return box.SelectionStart; } }
			void ITextEditor.Undo() { box.Undo(); }
			void ITextEditor.Cut() { box.Cut(); }
			void ITextEditor.Copy() { box.Copy(); }
			void ITextEditor.Paste() { box.Paste(); }
			void ITextEditor.Delete() { box.SelectedText = ""; }
			void ITextEditor.Select(int start, int length) { box.Select(start, length); }
			void ITextEditor.Insert(CellValue value) { box.SelectedText = value.ᝍ(); }
			bool ITextEditor.ReadOnly { get { return box.ReadOnly; } }
			void ITextEditor.InsertNewLine() { box.SelectedText = "\r\n"; }
			void ITextEditor.SelectAll() { box.SelectAll(); }
			void ITextEditor.SetTextFromEditor(EditState state) { ((IFormulaBarEditor)box).ApplyTextBoxState(state); }
			bool IUiThreadTarget.IsThreadBound() { return false; }
			bool IUiThreadTarget.IsFocused { get { return box.Focused; } }
			bool IUiThreadTarget.InvokeRequired { get { return box.InvokeRequired; } }
			FloatVector2 IUiThreadTarget.GetDispatcher() { return new FloatVector2(); }
			void IUiThreadTarget.SetDispatcher(FloatVector2 dispatcher) { }
			void IUiThreadTarget.BeginInvoke(Delegate method, object[] args) { box.BeginInvoke(method, args); }
			void IUiThreadTarget.ReleaseDispatch() { }
		}

		private WorkbookView _workbookView;
		private TextEditorAdapter _textEditor;
		private bool _updating;
	}
}
