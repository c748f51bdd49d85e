/*
 * A WPF ContentControl that hosts a plain text editor and a rich text editor, one at a time, in an
 * overlay canvas on a root canvas that also holds a selection rectangle. ShowEditor picks the
 * active editor from the document's paragraphs. Loading, alignment, focus and mouse presses are
 * then routed to that editor's state object. The nested EditorInputHandler passes keyboard, text
 * and mouse events to the workbook view's EditManager, writes document paragraphs into the WPF
 * editor, and reads the edited content back as a document. Initialize must run before anything
 * else, since it creates the canvases and editors all other members use.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Shapes;
using SpreadsheetGear.Windows.Controls;

internal partial class CellEditor : ContentControl
{
	/// <summary>
	/// Construction does no setup; Initialize must be called before the control is used.
	/// </summary>
	public CellEditor()
	{
	}

	private Canvas rootCanvas;
	private Canvas overlayCanvas;
	private Rectangle selectionRectangle;
	private Control activeEditor;
	internal Canvas GetRootCanvas() {return rootCanvas;}
	internal void SetRootCanvas(Canvas value) {rootCanvas = value;}
	internal Canvas GetOverlayCanvas() {return overlayCanvas;}
	internal void SetOverlayCanvas(Canvas value) {overlayCanvas = value;}
	internal Rectangle GetSelectionRectangle() {return selectionRectangle;}
	internal void SetSelectionRectangle(Rectangle value) {selectionRectangle = value;}
	internal Control GetActiveEditor() {return activeEditor;}
	internal void SetActiveEditor(Control value) {activeEditor = value;}
	/// <summary>
	/// Mode is decided by identity, so any active editor other than the rich one counts as plain
	/// text. This includes null, which is the value after Initialize and before ShowEditor.
	/// </summary>
	internal bool IsRichTextMode() {return GetActiveEditor() == GetRichTextEditorField();}
	internal WorkbookView GetWorkbookView() {return workbookView;}
	internal void SetWorkbookView(WorkbookView value) {workbookView = value;}

	protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
	{
		base.OnGotKeyboardFocus(e);
		// Focus received by this control is passed on to the active editor's state.
		SetFocused(true);
	}

	protected override void OnMouseDown(MouseButtonEventArgs e)
	{
		base.OnMouseDown(e);
		// The press is turned into a MouseInput and routed by HandleMouseDown, and only then is
		// capture released and mouse up fired.
		MouseInput mouseInput = FilterStyles.GetMouseInputAndSetTabFocus(e, this);
		HandleMouseDown(e, mouseInput);
		FilterStyles.ReleaseMouseCaptureAndFireMouseUp(e, mouseInput);
	}

	private void HandleMouseDown(MouseButtonEventArgs e, MouseInput mouseInput)
	{
		// Only presses on this control's own surfaces (itself, the canvases or the selection
		// rectangle) are handled here; presses that originate inside the active editor are left to
		// that editor.
		if (IsEditorEvent(e) && e.OriginalSource != GetActiveEditor())
		{
			Point point = e.GetPosition(GetActiveEditor());
			// A point right of and below the editor's top-left corner puts the caret at the end; a
			// point at or beyond either edge puts it at the start. For example, (5, 3) moves to
			// the end and (-2, 10) to the start.
			bool insert = (point.X > 0 && point.Y > 0);
			if (IsRichTextMode())
			{
				if (insert)
					GetRichTextEditorField().MoveCaretToEnd();
				else
					GetRichTextEditorField().MoveCaretToStart();
				// After the caret moves, the press goes on to the active editor's state object.
				GetRichTextEditorField().GetState().OnMouseDown(mouseInput);
			}
			else
			{
				if (insert)
					GetPlainTextEditorField().MoveCaretToEnd();
				else
					GetPlainTextEditorField().MoveCaretToStart();
				GetPlainTextEditorField().GetState().OnMouseDown(mouseInput);
			}
		}
	}

	internal void LoadDocument(RenderContext context, RichTextDocument document, TextAlignment textAlignment)
	{
		// Loading and alignment go to whichever editor is currently active, so ShowEditor should
		// already have chosen the editor that matches the document.
		if (IsRichTextMode())
		{
			var richTextEditor = GetRichTextEditorField();
			richTextEditor.GetState().LoadDocument(context, document);
			richTextEditor.GetState().SetTextAlignment(document, textAlignment);
		}
		else
		{
			var plainTextEditor = GetPlainTextEditorField();
			plainTextEditor.GetState().LoadDocument(context, document);
			plainTextEditor.GetState().SetTextAlignment(document, textAlignment);
		}
	}

	internal Control ShowEditor(RichTextDocument document)
	{
		// Paragraphs that report rich text select the rich editor; anything else selects the plain
		// one.
		if (((DocumentSource)document).GetParagraphs().IsRichText())
			SetActiveEditor(GetRichTextEditorField());
		else
			SetActiveEditor(GetPlainTextEditorField());
		UIElementCollection children = GetOverlayCanvas().Children;
		// The overlay holds one editor. It is rebuilt only when it is empty or its first child is
		// not the active editor, so repeated calls in the same mode leave the visual tree
		// untouched.
		if (children.Count == 0 || children[0] != GetActiveEditor())
		{
			children.Clear();
			children.Add(GetActiveEditor());
		}
		return GetActiveEditor();
	}

	internal void Initialize(WorkbookView workbookView)
	{
		SetWorkbookView(workbookView);
		SetRootCanvas(new Canvas());
		SetOverlayCanvas(new Canvas());
		SetSelectionRectangle(new Rectangle());
		SetPlainTextEditorField(new PlainTextEditor(this));
		SetRichTextEditorField(new RichTextEditor(this));
		// Null backgrounds keep this control and its canvases transparent over the sheet beneath.
		this.Background = null;
		this.Cursor = Cursors.IBeam;
		this.Foreground = GetWorkbookView().WindowTextBrush;
		GetRootCanvas().Background = null;
		GetRootCanvas().HorizontalAlignment = HorizontalAlignment.Left;
		GetRootCanvas().VerticalAlignment = VerticalAlignment.Top;
		// The selection rectangle is added before the overlay canvas, so the editors in the
		// overlay draw above it.
		GetRootCanvas().Children.Add(GetSelectionRectangle());
		GetRootCanvas().Children.Add(GetOverlayCanvas());
		GetOverlayCanvas().Background = null;
		GetOverlayCanvas().HorizontalAlignment = HorizontalAlignment.Left;
		GetOverlayCanvas().VerticalAlignment = VerticalAlignment.Top;
		GetSelectionRectangle().HorizontalAlignment = HorizontalAlignment.Left;
		GetSelectionRectangle().VerticalAlignment = VerticalAlignment.Top;
		GetPlainTextEditorField().HorizontalAlignment = HorizontalAlignment.Left;
		GetPlainTextEditorField().VerticalAlignment = VerticalAlignment.Top;
		GetRichTextEditorField().HorizontalAlignment = HorizontalAlignment.Left;
		GetRichTextEditorField().VerticalAlignment = VerticalAlignment.Top;
		this.Content = GetRootCanvas();
		// Both editors are added for one Arrange at an empty rect and then removed again. Each
		// gets a layout pass, and ShowEditor later adds back only the active one.
		GetOverlayCanvas().Children.Add(GetPlainTextEditorField());
		GetOverlayCanvas().Children.Add(GetRichTextEditorField());
		this.Arrange(new Rect());
		GetOverlayCanvas().Children.Clear();
		this.UseLayoutRounding = false;
		this.SnapsToDevicePixels = false;
	}

	internal bool IsEditorEvent(RoutedEventArgs e)
	{
		object source = e.OriginalSource;
		// Returns false for any other source, which includes content inside the editors.
		return source == this || source == GetRootCanvas() || source == GetOverlayCanvas() || source == GetSelectionRectangle() || source == GetActiveEditor();
	}

	internal void SetFocused(bool isFocused)
	{
		if (IsRichTextMode())
			GetRichTextEditorField().GetState().SetFocused(isFocused);
		else
			GetPlainTextEditorField().GetState().SetFocused(isFocused);
	}

	private RichTextEditor GetRichTextEditorField() {return richTextEditorField;}
	private void SetRichTextEditorField(RichTextEditor value) {richTextEditorField = value;}
	private PlainTextEditor GetPlainTextEditorField() {return plainTextEditorField;}
	private void SetPlainTextEditorField(PlainTextEditor value) {plainTextEditorField = value;}

	private void LockWorkbook()
	{
		// The nested handler pairs this with UnlockWorkbook in try/finally, so the view's lock is
		// held only around workbook access.
		GetWorkbookView().GetLock();
	}

	private void UnlockWorkbook()
	{
		GetWorkbookView().ReleaseLock();
	}

	/// <summary>
	/// Links one WPF editor control (the host) to the workbook view's EditManager. It converts WPF
	/// event args to the edit manager's input types and copies the results back. It also caches the
	/// last loaded document so that identical loads skip rewriting the editor.
	/// </summary>
	internal class EditorInputHandler
	{
		private readonly CellEditor owner;
		private readonly Control host;
		private RichTextDocument document;
		private int textOffset;
		/// <summary>
		/// Set while LoadDocument writes paragraphs into the editor, so that OnTextChanged ignores
		/// the change events that write raises.
		/// </summary>
		private bool isHandlingEvent;

		internal EditorInputHandler(CellEditor owner, Control host)
		{
			this.owner = owner;
			this.host = host;
			this.document = new RichTextDocument();
			// Only a starting value: LoadDocument replaces it with the render context's offset
			// whenever the two differ, which forces a rewrite.
			SetTextOffset(100);
		}

		internal bool IsEditable()
		{
			return false;
		}

		internal EditManager GetEditManager()
		{
			// Returns null without a workbook view, so members that use the edit manager directly,
			// such as IsMultiline, need a workbook present.
			return !HasWorkbook() ? null : GetWorkbookView().EditManager;
		}

		internal CellEditor GetOwner() {return owner;}

		internal RichTextDocument GetDocument() {return document;}

		internal TextEditManager GetTextEditManager()
		{
			// Null when the current editor is not a TextEditManager.
			return GetEditManager().GetCurrentEditor() as TextEditManager;
		}

		internal bool HasWorkbook()
		{
			return GetWorkbookView() != null;
		}

		internal bool IsMultiline()
		{
			return GetEditManager().IsMultiline();
		}

		internal int GetTextOffset() {return textOffset;}
		internal void SetTextOffset(int value) {textOffset = value;}

		internal WorkbookView GetWorkbookView()
		{
			return GetOwner().GetWorkbookView();
		}

		internal void LoadDocument(RenderContext context, RichTextDocument document)
		{
			bool wrapText;
			// The editor is rewritten only when the content differs from the cached copy, or when
			// a supplied context has a different text offset; a null context never forces a
			// rewrite by itself. Wrapping and selection below are applied in every case.
			if (!GetDocument().ContentEquals(document) || (context != null && GetTextOffset() != context.GetTextOffset()))
			{
				// A null context is replaced by the sheet panel's active render context, which is
				// read under the workbook lock.
				context = ResolveRenderContext(context);
				TextFormatter formatter = context.GetTextFormatter();
				TextRunWriter.ParagraphList paragraphs = ((DocumentSource)document).GetParagraphs();
				TextFormat.TextFormatList formats = context.GetTextFormats(paragraphs);
				ChartItem.ItemCollection fills = context.GetFillFormats(paragraphs);
				SetTextOffset(context.GetTextOffset());
				SetHandlingEvent(true);
				if (IsRichText())
					SpreadsheetWpfConverter.WriteRichTextBoxParagraphs(formatter, paragraphs, formats, fills, false, GetRichEditor());
				else
					SpreadsheetWpfConverter.WriteTextBoxParagraphs(formatter, paragraphs, formats, fills, false, GetPlainTextEditor());
				// The cache is updated after the write, so a later call with equal content and
				// offset skips this block.
				GetDocument().CopyFrom(document);
				SetHandlingEvent(false);
			}
			wrapText = ((DocumentSource)document).IsWrapText();
			if (IsRichText())
				SpreadsheetWpfConverter.SetRichTextWrapping(GetRichEditor(), wrapText);
			else
				SpreadsheetWpfConverter.SetTextBoxWrapping(GetPlainTextEditor(), wrapText);
			ApplySelection(document);
		}

		internal void SetTextAlignment(RichTextDocument document, TextAlignment textAlignment)
		{
			// Does nothing without a workbook, or when the document is not editable.
			if (HasWorkbook() && document.IsEditable())
			{
				if (IsRichText())
				{
					var reb = GetRichEditor();
					SpreadsheetWpfConverter.SetRichTextAlignment(reb, textAlignment);
					// Return inserts new lines only in multiline editing. Rich text enables
					// kerning only for single-line editing, while the plain text box always
					// disables it.
					reb.AcceptsReturn = IsMultiline();
					reb.SetValue(Typography.KerningProperty, !IsMultiline());
				}
				else
				{
					var textBox = GetPlainTextEditor();
					SpreadsheetWpfConverter.SetTextBoxAlignment(textBox, textAlignment);
					textBox.AcceptsReturn = IsMultiline();
					textBox.SetValue(Typography.KerningProperty, false);
				}
				SetFocused(false);
				ApplySelection(document);
			}
		}

		internal void OnTextChanged(RoutedEventArgs args)
		{
			// Skips changes made without a workbook, made outside edit mode, or raised by
			// LoadDocument's own write.
			if (!HasWorkbook() || !CanEdit() || IsHandlingEvent())
				return;
			LockWorkbook();
			try
			{
				// The editor's current content is rebuilt as a document and handed to the edit
				// manager together with the host control.
				GetEditManager().OnTextChanged(GetHostControl(), GetRichTextEditor());
				if (IsMultiline())
				{
					// In multiline editing the edit target is treated as a shape target, and a
					// TextChanged shape action is fired under its shape name.
					var target = GetWorkbookEditEvents() as TextEditorBase.ShapeTarget;
					GetWorkbookView().FireShapeAction(target.GetShapeName(), ShapeActionType.TextChanged, GetHostControl());
				}
			}
			finally
			{
				UnlockWorkbook();
			}
		}

		internal void OnKeyDown(KeyEventArgs args)
		{
			if (HasWorkbook())
			{
				// Key events make a round trip: they are converted to KeyInput, passed to the edit
				// manager, and the KeyInput is then written back into the WPF args.
				KeyInput keyInput = FilterStyles.KeyInputFromEventArgs(args);
				GetEditManager().OnKeyDown(GetHostControl(), keyInput);
				FilterStyles.KeyInputToEventArgs(args, keyInput);
			}
		}

		internal void OnKeyUp(KeyEventArgs args)
		{
			if (HasWorkbook())
			{
				KeyInput keyInput = FilterStyles.KeyInputFromEventArgs(args);
				GetEditManager().OnKeyUp(GetHostControl(), keyInput);
				FilterStyles.KeyInputToEventArgs(args, keyInput);
			}
		}

		internal void OnMouseDown(MouseInput mouseInput)
		{
			if (HasWorkbook())
				GetEditManager().OnMouseDown(GetHostControl(), mouseInput);
			// Focus is requested and the input marked handled even when there is no workbook.
			SetFocused(true);
			mouseInput.SetHandled(true);
		}

		internal void OnMouseWheel(MouseWheelEventArgs args)
		{
			if (HasWorkbook())
				GetWorkbookView().HandleMouseWheel(args);
		}

		internal void OnGotKeyboardFocus(RoutedEventArgs args)
		{
			GetWorkbookView().FireUIEventChecked(UIEvent.EditorGotFocus);
		}

		internal void OnTextInput(TextCompositionEventArgs args)
		{
			if (HasWorkbook())
			{
				TextInput textInput = FilterStyles.TextInputFromEventArg(args);
				GetEditManager().OnTextInput(GetHostControl(), textInput);
				FilterStyles.TextInputToEventArg(args, textInput);
			}
		}

		internal void SetFocused(bool isFocused)
		{
			// Focus is taken whenever it is asked for, or otherwise whenever a workbook exists and
			// editing is not read-only. For example, SetFocused(false) in a writable workbook
			// still focuses the host.
			if (isFocused || HasWorkbook() && !IsReadOnlyMode())
				FilterStyles.Focus(GetHostControl());
		}

		private TextEditorCore.EditTarget GetWorkbookEditEvents()
		{
			return GetEditManager().GetEditTarget();
		}

		private bool IsHandlingEvent() {return isHandlingEvent;}
		private void SetHandlingEvent(bool value) {isHandlingEvent = value;}

		private bool CanEdit()
		{
			return HasWorkbook() && GetEditManager().IsInEditMode();
		}

		private bool IsReadOnlyMode()
		{
			return GetEditManager().IsReadOnly();
		}

		/// <summary>
		/// This handler is in rich mode when its host control is the owner's rich text editor.
		/// </summary>
		private bool IsRichText()
		{
			return GetHostControl() == GetOwner().GetRichTextEditorField();
		}

		private ITextEditor GetPlainTextBox()
		{
			return GetHostControl() as ITextEditor;
		}

		private Control GetHostControl() {return host;}

		private RichTextEditor GetRichEditor()
		{
			return GetOwner().GetRichTextEditorField();
		}

		private PlainTextEditor GetPlainTextEditor()
		{
			return GetOwner().GetPlainTextEditorField();
		}

		private RenderContext ResolveRenderContext(RenderContext context)
		{
			if (context == null)
			{
				LockWorkbook();
				try
				{
					context = GetWorkbookView().SheetPanel.GetActiveRenderContext() as RenderContext;
				}
				finally
				{
					UnlockWorkbook();
				}
			}
			return context;
		}

		/// <summary>
		/// Builds a document from the editor's current content. Rich mode formats a freshly reset
		/// document from the rich editor using the stored text offset, and plain mode asks the edit
		/// target's document to create one from the text box. In both modes the result also
		/// replaces the cached document that LoadDocument compares against.
		/// </summary>
		private RichTextDocument GetRichTextEditor()
		{
			if (IsRichText())
			{
				document = new RichTextDocument();
				((IDocumentController)document).Reset();
				SpreadsheetWpfConverter.FormatRichTextDocument((DocumentSource)document, GetRichEditor(), GetTextOffset());
			}
			else
			{
				document = GetWorkbookEditEvents().GetDocument().CreateFromText(GetPlainTextEditor().Text, false);
			}
			return document;
		}

		private void LockWorkbook()
		{
			GetOwner().LockWorkbook();
		}

		private void UnlockWorkbook()
		{
			GetOwner().UnlockWorkbook();
		}

		private void ApplySelection(RichTextDocument document)
		{
			// Nothing changes unless the document reports a selection. A start of -1 resets the
			// editor's selection; any other start places a collapsed caret there, so start 4
			// becomes Select(4, 0).
			if (document.HasSelection())
			{
				int selectionStart = document.GetSelectionStart();
				if (selectionStart != -1)
				{
					GetPlainTextBox().Select(selectionStart, 0);
					return;
				}
				GetPlainTextBox().ResetSelection();
			}
		}
	}
}
