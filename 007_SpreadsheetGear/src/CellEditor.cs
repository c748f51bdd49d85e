/*
 * Hosts an in-place text editor over the active cell of a WorkbookView. CellEditor adds a
 * borderless CellEditorControl panel, which holds a multiline CellEditorTextBox, to the parent
 * view's controls on Attach and removes it on Detach. Show copies the cell's colors, font and edit
 * state into the text box, makes the panel visible, sizes it over the cell's merge area and
 * focuses the text box. Key, mouse and text-change events from the text box go to the EditManager.
 * SetEditState pushes state the other way, into the local text box and any linked editor.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading;
using System.Security;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Serialization;
using SpreadsheetGear;
using SpreadsheetGear.Windows.Forms;

class CellEditor : CellEditorBase
{
	#region Implementation

	/// <summary>
	/// Created in the constructor and set to null by ReleaseResources; the other members use it
	/// without a null check, so they expect to run before release.
	/// </summary>
	CellEditorControl editorControl;

	internal CellEditor(EditManager manager) : base(manager) 
	{
		editorControl = new CellEditorControl(this);
	}

	internal WorkbookView Workbook { get { return (WorkbookView)base.WorkbookView; } }

	/// <summary>
	/// Resolves to the linked editor's text editor while UsesLinkedEditor is true, otherwise to the
	/// local text box.
	/// </summary>
	internal override ITextEditor TextEditor
	{
		get
		{
			if (UsesLinkedEditor)
			{
				return LinkedEditor.TextEditor;
			}
			return LocalTextEditor;
		}
	}

	internal WorkbookView ParentView { get { return (WorkbookView)ParentControl; } }

	ITextEditor LocalTextEditor { get { return editorControl.TextBox; } }

	#endregion

	#region Overridden Overlay Methods

	internal override RepeatMode EditorKind
	{
		get { return RepeatMode.Value1; }
	}

	internal override void UpdateVisibility(bool updateTextEditor)
	{
		// Visible is assigned only when it differs from ShouldBeVisible, so an unchanged state
		// causes no show or hide work.
		if (editorControl.Visible != ShouldBeVisible)
		{
			editorControl.Visible = ShouldBeVisible;
		}
		if (updateTextEditor)
		{
			// Passing false lets the layout shrink to the current cell rather than keep the
			// panel's previous extent.
			editorControl.UpdateLayout(false);
		}
	}

	internal override void Attach(ElementBase.ElementContext context)
	{
		base.Attach(context);

		// As a child of the view, the panel is positioned in the view's client coordinates, which
		// are the coordinates UpdateLayout computes.
		ParentView.Controls.Add(editorControl);
	}

	internal override void Detach()
	{
		// Keys go back to the view when the focused editor is removed.
		bool focused = editorControl.TextBox.Focused;
		// Focus is read before removal, because removing the control changes which control has
		// focus.
		ParentView.Controls.Remove(editorControl);
		if (focused)
			ParentView.Focus();

		base.Detach();
	}

	internal override void ReleaseResources()
	{
		// The workbook set is read before base.ReleaseResources runs, so the lock used below is
		// the one in effect before release.
		PanelContext lockable = Lockable;
		CalcEngine cLock = lockable == null ? null : (CalcEngine)lockable.GetWorkbookSet();
		base.ReleaseResources();
		if (editorControl != null)
		{
			if (cLock != null)
			{
				// When a workbook set exists, Dispose runs between EnterCheckID and LeaveCheckID,
				// and the finally block makes sure LeaveCheckID runs even if Dispose throws.
				cLock.EnterCheckID();
			}
			try
			{
				editorControl.Dispose();
			}
			finally
			{
				if (cLock != null)
				{
					cLock.LeaveCheckID();
				}
			}
			// Nulling the field makes a second ReleaseResources call skip disposal.
			editorControl = null;
		}
	}

	internal override void ResetEditor()
	{
		editorControl.Reset();
		base.ResetEditor();
	}

	/// <summary>
	/// Tab, newline and carriage return are marked IsSelected and returned without base processing.
	/// Every other character goes to base.PreProcessKey.
	/// </summary>
	internal override void PreProcessKey(object sender, TextToken keyPressEventArgs)
	{
		switch (keyPressEventArgs.SingleCharacter) 
		{
			case '\t':
			case '\n':
			case '\r':
				keyPressEventArgs.IsSelected = true;
				return;
		}
		base.PreProcessKey(sender, keyPressEventArgs);
	}

	internal void HandleMouseWheel2(MouseEventArgs e)
	{
		Workbook.HandleMouseWheel(e);
	}

	internal override void SetEditState(object sender, EditState state)
	{
		if (!Session.State.ᜃ(state))
		{
			Session.SetState(state);

			EditState ourState = Session.State;
			// The text is not written back into the local box when that box sent the change and
			// Session kept the same state object. This avoids resetting text and caret while the
			// user types. Any other case refreshes the box from the stored state.
			if (sender != (object)LocalTextEditor || !object.ReferenceEquals(ourState, state))
			{
				LocalTextEditor.SetTextFromEditor(ourState);
			}
			if (HasLinkedEditor)
			{
				// The same echo rule applies to the linked editor, using OwnsSender in place of
				// the local text box check.
				if (!this.OwnsSender(sender) || !object.ReferenceEquals(ourState, state))
				{
					LinkedEditor.OnTextEditorOperationCompleted(ourState);
				}
			}
		}
	}

	internal override void Show()
	{
		// The base runs first, then the panel is shown, and only then is the linked editor given
		// the current session state.
		base.Show();

		editorControl.Show();
		if (HasLinkedEditor)
		{
			LinkedEditor.OnTextEditorOperationCompleted(Session.State);
		}
	}

	#endregion

	#region Nested Types

	/// <summary>
	/// A panel whose bounds cover the visible part of the edited cells. The text box sits inside it
	/// at an offset that may be negative, so that text can extend past the cell.
	/// </summary>
	internal class CellEditorControl : Control
	{
		#region Implementation

		private CellEditor owner;
		private CellEditorTextBox textBox;
		internal CellEditorControl(CellEditor owner)
		{
			this.owner = owner;

			// User painting with double buffering and redraw on resize keeps repaints inside
			// WinForms' buffered paint path while the panel is resized during typing.
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.ResizeRedraw, true);
			SuspendLayout();

			Cursor = Cursors.IBeam;
			DoubleBuffered = true;
			Margin = new Padding(0, 0, 0, 0);
			Padding = new Padding(0, 0, 0, 0);

			textBox = new CellEditorTextBox(this);
			textBox.BorderStyle = BorderStyle.None;
			textBox.Margin = new Padding(0, 0, 0, 0);
			textBox.Padding = new Padding(0, 0, 0, 0);
			textBox.Multiline = true;
			Controls.Add(textBox);

			ResumeLayout(false);

			// Reset leaves a new control hidden, with zero bounds and empty text.
			Reset();
		}

		internal CellEditorTextBox TextBox { get { return textBox; } }

		protected override void Dispose(bool disposing)
		{
			if (disposing && textBox != null)
			{
				textBox.Dispose();
				textBox = null;
			}
			base.Dispose(disposing);
		}

		private CellEditor Owner { get { return owner; } }

		private CellEditorBase.CellEditorContext Context { get { return Owner.Context; } }

		#endregion

		#region Postition/Size/Visible

		/// <summary>
		/// Hides the panel, collapses it to zero size, and clears the text box text and font.
		/// </summary>
		internal void Reset()
		{
			Visible = false;
			SetBoundsToZero();

			textBox.ResetText();
		}

		/// <summary>
		/// Computes panel and text box geometry from the active cell's merge area, growing the
		/// covered range by whole rows and columns until the text fits, clipped to the visible
		/// pane. With ensureVisibility true and a non-empty size, the panel's current left, top and
		/// right edges are kept.
		/// </summary>
		internal void UpdateLayout(bool ensureVisibility)
		{
			// Does nothing unless the owner is fully visible. A hidden panel is collapsed instead
			// of being laid out.
			if (!Owner.IsFullyVisible)
				return;

			if (!Visible)
			{
				SetBoundsToZero();
				return;
			}

			// BeginUpdate and EndUpdate bracket the work in try/finally, so EndUpdate runs on
			// every return path, including the early returns.
			Owner.BeginUpdate();
			try 
			{
				CellEditorBase.CellEditorContext context = Context;
				ShapeOwner sheetOwner = context.SheetOwner;
				IRange range = context.ActiveCell.MergeArea;
				// The pane is found from the merge area's top-left cell, and maxRect, that pane's
				// visible range, limits all growth below.
				WorksheetPane pane = sheetOwner.GetLayoutPanes().FindPaneForKind(range.Row, range.Column, ListKind.Value2, true);
				CellLayout maxRect = pane.GetVisibleRange();
				Range2 rectInterior = HyperlinkLookup.ToCellRange(range);
				
				// The same row and column are passed as both corners, so only that one cell is
				// tested. If it is out of view, the editor is collapsed.
				if (!maxRect.Intersects(rectInterior.Row(), rectInterior.Column(), rectInterior.Row(), rectInterior.Column()))
				{
					SetBoundsToZero();
					return;
				}

				CellBounds bounds = maxRect.Intersect(rectInterior, true);

				int left = bounds.Left();
				int top = bounds.Top();
				int right = bounds.Right();
				int bottom = bounds.Bottom();

				// One-pixel insets are added to left and top at the end. The ensureVisibility
				// branch subtracts them again from the current location.
				const int extraH = 1;
				const int extraV = 1;
				if (ensureVisibility && !Size.IsEmpty) 
				{
					// Example: the panel is at X 101 and the new cell left is 110, so left becomes
					// min(110, 100) = 100. Bottom is never held this way.
					left = Math.Min(left, Location.X - extraH);
					top = Math.Min(top, Location.Y - extraV);
					right = Math.Max(right, Right);
				}

				HAlign halign; VAlign valign; bool wrapText;
				context.GetRangeAlignment(out halign, out valign, out wrapText);

				// Formula entry always lays out as left-aligned.
				if (Owner.Manager.IsFormulaType)
					halign = HAlign.Left;

				// Unwrapped text may use the pane's full visible width, while wrapped text stays
				// within the cell's columns. Right and bottom are further capped by the pane's
				// RangeHeaderColumns and RangeHeaderRows.
				int textBoxMinLeft = wrapText ? left : maxRect.MinLeft;
				int textBoxMinTop = maxRect.MinTop;
				int textBoxMaxRight = Math.Min(wrapText ? right : maxRect.MaxRight, pane.RangeHeaderColumns());
				int textBoxMaxBottom = Math.Min(maxRect.MaxBottom, pane.RangeHeaderRows());

				left = Math.Max(left, textBoxMinLeft);
				top = Math.Max(top, textBoxMinTop);
				right = Math.Min(right, textBoxMaxRight);
				bottom = Math.Min(bottom, textBoxMaxBottom);

				// The center is taken from the clamped cell edges before any growth, and centered
				// growth later stays symmetric around it.
				int centerX = (left + right) / 2;

				int textLeft;
				int textWidth;
				switch(halign) 
				{
					case HAlign.Center:
					{
						// The text box extends equally on both sides by the smaller spare margin.
						// Example: left 100, right 160, min left 20, max right 400 gives margins
						// 80 and 240, so overshoot 80, range 20..240, textLeft -80, textWidth 220.
						int leftAmount = left - textBoxMinLeft;
						int rightAmount = textBoxMaxRight - right;
						int minOvershoot = Math.Min(leftAmount, rightAmount);
						textBoxMinLeft = left - minOvershoot;
						textBoxMaxRight = right + minOvershoot;
						textLeft = textBoxMinLeft - left;
						textWidth = textBoxMaxRight - textBoxMinLeft;
						textBox.TextAlign = HorizontalAlignment.Center;
						break;
					}
					case HAlign.Right:
					{
						// The text box spans from the leftmost allowed edge up to the cell's right
						// edge, so textLeft is zero or negative.
						textLeft = textBoxMinLeft - left;
						textWidth = right - textBoxMinLeft;
						textBox.TextAlign = HorizontalAlignment.Right;
						break;
					}
					default:
					{
						// The text box starts at the panel's left edge and runs to the furthest
						// allowed right edge.
						textLeft = 0;
						textWidth = textBoxMaxRight - left - textLeft;
						textBox.TextAlign = HorizontalAlignment.Left;
						break;
					}
				}

				// This is one line's height, cached from PreferredHeight in ApplyFormat after the
				// cell font is applied.
				int lineHeight = textBox.CachedHeight;
				int textTop;
				switch (valign)
				{
					case VAlign.Center:
						textTop = (bottom - top - lineHeight) / 2;
						break;
					case VAlign.Bottom:
						textTop = bottom - top - lineHeight - 1;
						break;
					default:
						textTop = 0;
						break;
				}
				// The text box height runs to the pane's bottom limit, not to the cell bottom, so
				// added lines are not clipped before the panel grows.
				int textHeight = textBoxMaxBottom - top - textTop;

				textBox.Width = textWidth;
				textBox.Height = textHeight;

				// The line count is the line index of the last character plus one. For example, 3
				// lines at 16 pixels need 48.
				int lineCount = textBox.GetLineFromCharIndex(textBox.TextLength) + 1;
				int preferredWidth = textBox.PreferredSize.Width;
				int preferredHeight = lineCount * lineHeight;

				if (wrapText)
				{
					// Wrapped text that runs past the cell bottom is moved up by the overflow, but
					// never above the panel's top.
					int textBottom = top + textTop + preferredHeight;
					if (bottom < textBottom)
					{
						textTop -= textBottom - bottom;
					}
					textTop = Math.Max(textTop, 0);
				}
				else
				{
					int textTopInView = top + textTop;
					// Text starting above the cell, such as vertically centered text taller than
					// the cell, pulls the top row up to the row under that point. textTop shifts
					// by the rise so the text stays where it is on screen. Example: top 100,
					// textTop -4, new top 80 gives textTop 16.
					if (top > textTopInView)
					{
						Cell topKey = maxRect.HitTest(left, textTopInView);
						rectInterior.SetTopRow(topKey.Row());
						CellBounds newBounds = maxRect.Intersect(rectInterior, true);
						int shift = top - newBounds.Top();
						textTop += shift;
						top = newBounds.Top();
						bottom = newBounds.Bottom();
					}
				}

				int neededBottom = top + textTop + preferredHeight;
				// When the text still needs more height, the range grows down to the row
				// containing the needed bottom.
				if (bottom < neededBottom)
				{
					Cell bottomKey = maxRect.HitTest(left, neededBottom);
					rectInterior.SetBottomRow(bottomKey.Row());
					CellBounds newBounds = maxRect.Intersect(rectInterior, true);
					top = newBounds.Top();
					bottom = newBounds.Bottom();
				}

				if (!wrapText)
				{
					// Unwrapped text grows the range sideways by whole columns to cover its
					// preferred width, in the direction its alignment sends it.
					switch (halign)
					{
						case HAlign.Center:
						{
							int halfWidth = preferredWidth / 2;
							int textLeftInView = centerX - halfWidth;
							int textRightInView = centerX + halfWidth;
							if (left > textLeftInView || right < textRightInView)
							{
								Cell leftKey = maxRect.HitTest(textLeftInView, top);
								Cell rightKey = maxRect.HitTest(textRightInView, top);
								rectInterior.SetLeftColumn(leftKey.Column());
								rectInterior.SetRightColumn(rightKey.Column());
								CellBounds newBounds = maxRect.Intersect(rectInterior, true);
								int newLeft = Math.Max(newBounds.Left(), textBoxMinLeft);
								int newRight = Math.Min(newBounds.Right(), textBoxMaxRight);
								// The smaller distance from the center keeps the panel symmetric,
								// and textLeft is recomputed against the new left edge.
								int halfSpan = Math.Min(centerX - newLeft, newRight - centerX);
								left = centerX - halfSpan;
								right = centerX + halfSpan;
								textLeft = textBoxMinLeft - left;
							}
							break;
						}
						case HAlign.Right:
						{
							int textLeftInView = right - preferredWidth;
							if (left > textLeftInView)
							{
								rectInterior.SetLeftColumn(maxRect.HitTest(textLeftInView, top).Column());
								CellBounds newBounds = maxRect.Intersect(rectInterior, true);
								left = newBounds.Left();
								right = newBounds.Right();
								textLeft = textBoxMinLeft - left;
							}
							break;
						}
						default:
						{
							int textRightInView = left + preferredWidth;
							if (right < textRightInView)
							{
								Cell rightKey = maxRect.HitTest(textRightInView, top);
								rectInterior.SetRightColumn(rightKey.Column());
								CellBounds newBounds = maxRect.Intersect(rectInterior, true);
								left = newBounds.Left();
								right = newBounds.Right();
							}
							break;
						}
					}
				}

				// The location is relative to the panel, because the text box is the panel's
				// child.
				textBox.Location = new Point(textLeft, textTop);

				// Final clamp to the pane limits, with the one-pixel inset on left and top.
				left = Math.Max(left, textBoxMinLeft) + extraH;
				top = Math.Max(top, textBoxMinTop) + extraV;
				right = Math.Min(right, textBoxMaxRight);
				bottom = Math.Min(bottom, textBoxMaxBottom);

				SetBounds(left, top, right - left, bottom - top);
			} 
			finally 
			{
				Owner.EndUpdate();
			}
		}

		/// <summary>
		/// Skips SetBounds when already empty, so repeated collapses cause no layout work.
		/// </summary>
		private void SetBoundsToZero()
		{
			if (!Bounds.IsEmpty)
				SetBounds(0, 0, 0, 0);
		}

		#endregion

		#region OnXXX/Misc Internal

		/// <summary>
		/// Focus given to the panel is passed on to the text box.
		/// </summary>
		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);
			textBox.Focus();
		}

		/// <summary>
		/// A click on the panel outside the text box focuses the panel, and the panel then forwards
		/// focus to the text box.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			Focus();
		}

		/// <summary>
		/// Wheel input scrolls the workbook view instead of the editor.
		/// </summary>
		protected override void OnMouseWheel(MouseEventArgs e)
		{
			Owner.HandleMouseWheel2(e);
		}

		internal new void Show()
		{
			// ApplyFormat runs first because UpdateLayout depends on the font and CachedHeight.
			// Visible must be true before UpdateLayout, which collapses a hidden panel.
			textBox.ApplyFormat();
			SetBoundsToZero();

			Visible = true;
			UpdateLayout(false);

			textBox.Focus();
		}

		#endregion

		#region Nested Types

		internal class CellEditorTextBox : TextBox, ITextEditor, IControlHost
		{
			internal CellEditorTextBox(CellEditorControl host)
			{
				this.host = host;
			}
			
			internal int CachedHeight { get { return cachedHeight; } }

			/// <summary>
			/// Hides TextBox.ResetText through new, so only calls made through this type reach it.
			/// </summary>
			internal new void ResetText()
			{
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

			/// <summary>
			/// Tab and Enter are treated as input keys so they reach OnKeyDown instead of dialog
			/// navigation.
			/// </summary>
			protected override bool IsInputKey(Keys keyData)
			{
				switch (keyData)
				{
					case Keys.Tab:
					case Keys.Enter:
						return true;
				}
				return base.IsInputKey(keyData);
			}

			/// <summary>
			/// The empty override skips base.OnGotFocus, so the GotFocus event is not raised for
			/// the text box.
			/// </summary>
			protected override void OnGotFocus(EventArgs e)
			{
			}

			protected override void OnKeyDown(KeyEventArgs e)
			{
				// The key state goes to the manager, and its result is copied back. Base
				// processing runs only when the manager left the event unhandled.
				ViewState keyPressEventArgs = SpreadsheetUiHelpers.ToKeyEventState(e);
				Owner.Manager.OnKeyDown(this, keyPressEventArgs);
				SpreadsheetUiHelpers.ApplyKeyEventState(e, keyPressEventArgs);
				if (!e.Handled)
					base.OnKeyDown(e);
			}

			protected override void OnKeyPress(KeyPressEventArgs e)
			{
				TextToken keyPressEventArgs = SpreadsheetUiHelpers.ToKeyPressState(e);
				Owner.Manager.OnKeyPress(this, keyPressEventArgs);
				SpreadsheetUiHelpers.ApplyKeyPressState(e, keyPressEventArgs);
				if (!e.Handled)
					base.OnKeyPress(e);
			}

			protected override void OnKeyUp(KeyEventArgs e)
			{
				ViewState keyPressEventArgs = SpreadsheetUiHelpers.ToKeyEventState(e);
				Owner.Manager.OnKeyUp(this, keyPressEventArgs);
				SpreadsheetUiHelpers.ApplyKeyEventState(e, keyPressEventArgs);
				if (!e.Handled)
					base.OnKeyUp(e);
			}

			protected override void OnMouseDown(MouseEventArgs e)
			{
				base.OnMouseDown(e);

				Owner.OnMouseDown(this, SpreadsheetUiHelpers.ToMouseState(e));
			}

			protected override void OnMouseWheel(MouseEventArgs e)
			{
				Owner.HandleMouseWheel2(e);
			}

			protected override void OnTextChanged(EventArgs e)
			{
				base.OnTextChanged(e);
				// Only while the owner is fully visible, the layout is redone with
				// ensureVisibility true so the panel only grows, and then the new text is
				// reported. Assigning Text in SetTextFromEditor also comes through here.
				if (Owner.IsFullyVisible)
				{
					Host.UpdateLayout(true);
					Owner.Manager.OnTextEditorOperationCompleted(this, GetEditState());
				}
			}

			/// <summary>
			/// Copies colors and font from the cell context, then loads its text and caret.
			/// </summary>
			internal void ApplyFormat()
			{
				SetBoundsToZero();

				// Update from the cell.
				CellEditorBase.CellEditorContext context = Host.Context;
				BackColor = SpreadsheetGear.Drawing.Color.GetDrawingColor(context.InteriorColor);
				Host.BackColor = this.BackColor;
				ForeColor = SpreadsheetGear.Drawing.Color.GetDrawingColor(context.TextColor);
				GdiPainter windowsCellFont = context.CellFont as GdiPainter;
				try 
				{
					Font cellFont = windowsCellFont.GetFont(context.SkCellFont);
					// The clone belongs to the text box and is disposed in ResetText, apart from
					// the cell font info released in the finally block.
					editFont = (Font)cellFont.Clone();
					Font = editFont;
				}
				finally
				{
					context.ReleaseCellFontInfo();
				}
				// Read after Font is set, because PreferredHeight depends on the font.
				cachedHeight = PreferredHeight;
				SetTextFromEditor(context.State);
			}

			private CellEditor Owner { get { return Host.Owner; } }

			private CellEditorControl Host { get { return host; } }

			private EditState GetEditState()
			{
				// The context's current state with only its text replaced by the box's text.
				return Host.Context.State.WithText(this.Text, false);
			}

			private void SetBoundsToZero()
			{
				if (!this.Bounds.IsEmpty)
					this.SetBounds(0, 0, 0, 0);
			}

			private void SetTextFromEditor(EditState state)
			{
				string text = state.Text;
				Text = text;
				if (state.HasCaret)
				{
					// A caret of -1 means the end of the text; for example, "abc" puts the caret
					// at 3.
					int caret = state.CaretPosition;
					if (caret == -1)
					{
						caret = text.Length;
					}
					Select(caret, 0);
				}
			}

			#region ITextBoxControl Members

			bool IControlHost.ContainsFocus { get { return ContainsFocus; } }
			bool IControlHost.Focused { get { return Focused; } }
			/// <summary>
			/// Thread marshalling is not used: InvokeRequired is false and both BeginInvoke members
			/// do nothing.
			/// </summary>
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
			/// Inserts a CR LF pair in place of the current selection.
			/// </summary>
			void ITextEditor.InsertNewLine() { SelectedText = "\r\n"; }
			void ITextEditor.Cut() { Cut(); }
			void ITextEditor.Copy() { Copy(); }
			void ITextEditor.Paste() { Paste(); }
			/// <summary>
			/// Places the caret at the end with an empty selection instead of selecting the text.
			/// </summary>
			void ITextEditor.SelectAll() { Select(Text.Length, 0); }
			void ITextEditor.Select(int start, int length) { Select(start, length); }
			void ITextEditor.SetTextFromEditor(EditState state) 
			{
				SetTextFromEditor(state);
			}
			#endregion
			/// <summary>
			/// Set by ApplyFormat and read by UpdateLayout as the height of one line.
			/// </summary>
			private int cachedHeight;
			private CellEditorControl host;
			/// <summary>
			/// The cloned font owned by this box, or null when none is applied.
			/// </summary>
			private Font editFont;
		}

		#endregion
	}

	#endregion
}
