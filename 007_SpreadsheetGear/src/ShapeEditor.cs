/*
 * Hosts an in-place text editor for a drawing object's text in a WorkbookView, with the same
 * structure as the cell editor: an editor object, a panel and a multiline text box. Panel and text
 * box geometry and alignment come whole from the context's GetLayout rather than being computed
 * here. Text changes are reported to the manager and raised as a shape TextChanged action, but
 * only once ApplyFormat has loaded the text, as tracked by isLoaded. SetEditState ignores changes
 * that come from its own controls.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using SpreadsheetGear;
using SpreadsheetGear.Windows.Forms;

class ShapeEditor : ShapeEditorBase
{
	#region Implementation

	/// <summary>
	/// Created in the constructor and set to null by ReleaseResources.
	/// </summary>
	ShapeEditorControl editorControl;

	internal ShapeEditor(EditManager manager) : base(manager) 
	{
		editorControl = new ShapeEditorControl(this);
	}

	internal WorkbookView Workbook { get { return (WorkbookView)base.WorkbookView; } }

	/// <summary>
	/// Always the local text box; this editor has no linked-editor path.
	/// </summary>
	internal override ITextEditor TextEditor { get { return editorControl.TextBox; } }

	internal WorkbookView ParentView { get { return (WorkbookView)ParentControl; } }

	#endregion

	#region Overridden Overlay Methods

	internal override RepeatMode EditorKind
	{
		get { return RepeatMode.Value1; }
	}

	internal override void UpdateVisibility(bool updateTextEditor)
	{
		if (editorControl.Visible != ShouldBeVisible) 
		{
			editorControl.Visible = ShouldBeVisible;
		}
		if (updateTextEditor) 
			editorControl.UpdateLayout();
	}

	internal override void Attach(ElementBase.ElementContext context)
	{
		base.Attach(context);

		ParentView.Controls.Add(editorControl);
	}

	internal override void Detach()
	{
		// Removes the panel without sending focus back to the view.
		ParentView.Controls.Remove(editorControl);

		base.Detach();
	}

	internal override void ReleaseResources()
	{
		base.ReleaseResources();
		if (editorControl != null)
		{
			// Disposed without a workbook set lock.
			editorControl.Dispose();
			editorControl = null;
		}
	}

	internal override void ResetEditor()
	{
		// Only the control is reset, and base.ResetEditor is not called.
		editorControl.Reset();
	}

	internal void HandleMouseWheel3(MouseEventArgs e)
	{
		Workbook.HandleMouseWheel(e);
	}

	internal override void Show()
	{
		base.Show();
		editorControl.Show();
	}

	internal override void SetEditState(object sender, EditState state)
	{
		// Changes from its own controls are ignored, and other changes are stored in Context. The
		// text box is not rewritten here.
		if (OwnsSender(sender)) return;

		if (!Context.State.ᜃ(state))
		{
			Context.SetState(state);
		}
	}

	#endregion

	#region Nested Types

	internal class ShapeEditorControl : Control
	{
		#region Implementation

		private ShapeEditor owner;
		private ShapeEditorTextBox textBox;
		internal ShapeEditorControl(ShapeEditor owner)
		{
			this.owner = owner;

			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.ResizeRedraw, true);
			SuspendLayout();

			Cursor = Cursors.IBeam;
			DoubleBuffered = true;
			Margin = new Padding(0, 0, 0, 0);
			Padding = new Padding(0, 0, 0, 0);

			textBox = new ShapeEditorTextBox(this);
			textBox.BorderStyle = BorderStyle.None;
			textBox.Margin = new Padding(0, 0, 0, 0);
			textBox.Padding = new Padding(0, 0, 0, 0);
			textBox.Multiline = true;
			Controls.Add(textBox);

			ResumeLayout(false);

			Reset();
		}
	
		internal ShapeEditorTextBox TextBox { get { return textBox; } }

		protected override void Dispose(bool disposing)
		{
			if (disposing && textBox != null)
			{
				textBox.Dispose();
				textBox = null;
			}
			base.Dispose(disposing);
		}

		private ShapeEditor Owner { get { return owner; } }

		private ShapeEditorBase.ShapeEditorContext Context { get { return Owner.Context; } }
		#endregion

		#region Postition/Size/Visible

		internal void Reset()
		{
			Visible = false;
			SetBoundsToZero();

			textBox.Reset();
		}

		internal void UpdateLayout()
		{
			if (!Owner.IsFullyVisible)
				return;

			// The layout values are copied out before Release, and the layout object is not used
			// after that.
			EditState layout = Context.GetLayout(Visible, true);
			CellBounds bounds = layout.Bounds;
			CellBounds textBoxBounds = layout.TextBoxBounds;
			HAlign halign = layout.HorizontalAlignment;
			layout.Release();

			SetBounds(bounds.Left(), bounds.Top(), bounds.Width(), bounds.Height());
			textBox.SetBounds(textBoxBounds.Left(), textBoxBounds.Top(), textBoxBounds.Width(), textBoxBounds.Height());

			// Alignment is applied only while visible. An HAlign outside Left, Center and Right
			// leaves TextAlign unchanged.
			if (Visible)
			{
				switch (halign)
				{
					case HAlign.Left:
					{
						textBox.TextAlign = HorizontalAlignment.Left;
						break;
					}
					case HAlign.Center:
					{
						textBox.TextAlign = HorizontalAlignment.Center;
						break;
					}
					case HAlign.Right:
					{
						textBox.TextAlign = HorizontalAlignment.Right;
						break;
					}
				}
			}
		}

		private void SetBoundsToZero()
		{
			if (!Bounds.IsEmpty)
				SetBounds(0, 0, 0, 0);
		}
		#endregion
		#region OnXXX

		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);
			textBox.Focus();
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			Focus();
		}

		protected override void OnMouseWheel(MouseEventArgs e)
		{
			Owner.HandleMouseWheel3(e);
		}

		internal new void Show()
		{
			textBox.ApplyFormat();
			SetBoundsToZero();

			Visible = true;
			UpdateLayout();

			textBox.Focus();
		}
		#endregion

		#region Nested Types

		internal class ShapeEditorTextBox : TextBox, ITextEditor, IControlHost
		{
			internal ShapeEditorTextBox(ShapeEditorControl host)
			{
				this.host = host;
			}

			internal void Reset()
			{
				// isLoaded is cleared before Text is cleared, so clearing the text reports nothing
				// to the manager.
				isLoaded = false;
				Text = "";
				SetBoundsToZero();

				if (editFont != null)
				{
					// Reset back to default font, so we won't prevent the clean-up of windowsFont objects.
					Font = SystemFonts.DefaultFont;
					editFont.Dispose();
					editFont = null;
				}
			}

			protected override bool IsInputKey(Keys keyData)
			{
				switch (keyData)
				{
					// Only Tab is claimed as an input key, and Enter keeps the base handling.
					// There is no OnKeyPress override, so key presses are not forwarded.
					case Keys.Tab:
						return true;
				}
				return base.IsInputKey(keyData);
			}

			protected override void OnKeyDown(KeyEventArgs e)
			{
				ViewState keyPressEventArgs = SpreadsheetUiHelpers.ToKeyEventState(e);
				host.Owner.Manager.OnKeyDown(this, keyPressEventArgs);
				SpreadsheetUiHelpers.ApplyKeyEventState(e, keyPressEventArgs);
				if (!e.Handled)
					base.OnKeyDown(e);
			}

			protected override void OnKeyUp(KeyEventArgs e)
			{
				ViewState keyPressEventArgs = SpreadsheetUiHelpers.ToKeyEventState(e);
				host.Owner.Manager.OnKeyUp(this, keyPressEventArgs);
				SpreadsheetUiHelpers.ApplyKeyEventState(e, keyPressEventArgs);
				if (!e.Handled)
					base.OnKeyUp(e);
			}

			protected override void OnMouseWheel(MouseEventArgs e)
			{
				host.Owner.HandleMouseWheel3(e);
			}

			protected override void OnTextChanged(EventArgs e)
			{
				base.OnTextChanged(e);
				// Changes are reported only after ApplyFormat has loaded the text and while the
				// editor is fully visible. The manager is told first, then the shape action fires,
				// both within BeginUpdate/EndUpdate.
				if (isLoaded)
				{
					ShapeEditor editor = host.Owner;
					if (editor.IsFullyVisible)
					{
						editor.BeginUpdate();
						try
						{
							editor.Manager.OnTextEditorOperationCompleted(this, GetEditState());

							// Update the shape(s)...
							ShapeEditorBase.ShapeEditorContext context = host.Context;
							editor.ParentView.FireShapeAction(context.DrawingObject, ShapeActionType.TextChanged, this);
						}
						finally
						{
							editor.EndUpdate();
						}
					}
				}
			}

			internal void ApplyFormat()
			{
				SetBoundsToZero();

				// Update from the shape.
				ShapeEditorBase.ShapeEditorContext context = host.Context;
				BackColor = SpreadsheetGear.Drawing.Color.GetDrawingColor(context.InteriorColor);
				host.BackColor = BackColor;
				ForeColor = SpreadsheetGear.Drawing.Color.GetDrawingColor(context.TextColor);
				GdiPainter windowsShapeFont = context.CellFont as GdiPainter;
				string text;
				try
				{
					Font shapeFont = windowsShapeFont.GetFont(context.SkCellFont);
					editFont = (Font)shapeFont.Clone();
					Font = editFont;
				}
				finally
				{
					context.ReleaseCellFontInfo();
				}

				// The text comes from TextToEdit instead of the edit state, and the caret goes to
				// its end.
				text = context.TextToEdit;
				Text = text;
				Select(text.Length, 0);
				// Set last, so the Text assignment above does not report a change.
				isLoaded = true;
			}

			private EditState GetEditState()
			{
				return host.Context.State.WithText(this.Text, false);
			}

			private void SetBoundsToZero()
			{
				if (!this.Bounds.IsEmpty)
					this.SetBounds(0, 0, 0, 0);
			}
			#region ITextBoxControl Members

			bool IControlHost.ContainsFocus { get { return ContainsFocus; } }
			bool IControlHost.Focused { get { return Focused; } }
			bool IControlHost.InvokeRequired { get { return false; } }
			ControlRenderState IControlHost.UIThread { get { return ControlRenderState.Zero; } set { } }
			void IControlHost.BeginInvoke(Delegate method, object[] args) { }
			void IControlHost.Focus() { Focus(); }
			bool IControlHost.ShowsInputMessages() { return false; }
			bool IUiThreadTarget.IsThreadBound() { return false; }
			bool IUiThreadTarget.IsFocused { get { return Focused; } }
			FloatVector2 IUiThreadTarget.GetDispatcher() { return new FloatVector2(); }
			void IUiThreadTarget.SetDispatcher(FloatVector2 dispatcher) { }
			void IUiThreadTarget.BeginInvoke(Delegate method, object[] args) { }
			void IUiThreadTarget.ReleaseDispatch() { }
			bool ITextEditor.HasSelection { get { return SelectionLength > 0; } }
			void ITextEditor.Delete() { SelectedText = ""; }
			void ITextEditor.Insert(CellValue value) { SelectedText = value.ᝍ(); }
			bool ITextEditor.ReadOnly { get { return false; } }
			IFont ITextEditor.Font { get { return null; } }
			int ITextEditor.SelectionLength { get { return SelectionLength; } }
			int ITextEditor.SelectionStart { get { return SelectionStart; } }
			/// <summary>
			/// Does nothing, so no newline is inserted through this interface.
			/// </summary>
			void ITextEditor.InsertNewLine() { }
			void ITextEditor.Cut() { Cut(); }
			void ITextEditor.Copy() { Copy(); }
			void ITextEditor.Paste() { Paste(); }
			void ITextEditor.SelectAll() { SelectAll(); }
			void ITextEditor.Select(int start, int length) { Select(start, length); }
			/// <summary>
			/// Sets only the text, without moving the caret. Once loaded, this raises OnTextChanged
			/// and reports back to the manager.
			/// </summary>
			void ITextEditor.SetTextFromEditor(EditState state) { Text = state.Text; }
			#endregion

			private ShapeEditorControl host;
			private bool isLoaded;
			private Font editFont;
		}

		#endregion
	}

	#endregion
}
