/*
 * Owns a RichTextDocument that wraps a lazily created CellEditor, and paints the in-cell editor
 * for one workbook view. HandleEdit reads the layout context's dirty flags before rendering. A
 * dirty format flag makes it resolve fill and line from the render surface, and a dirty text flag
 * makes it pull fresh content from the edit manager's text editor; each flag is cleared once used.
 * Outside edit mode, or while another view is active, it clears the surface and resets all dirty
 * flags. RefreshLayout marks text dirty and invalidates the editor layer, so the next HandleEdit
 * reloads content.
 */
using System.Windows;
using SpreadsheetGear.Windows.Controls;

internal partial class EditorPainter
{
	private RichTextDocument document;

	internal EditorPainter(WorkbookView workbookView)
	{
		this.workbookView = workbookView;
		this.document = new RichTextDocument();
		((IDocumentController)this.document).SetOwnsEditor(true);
	}

	internal CellEditor GetCellEditor()
	{
		// The CellEditor is created and initialized on first request, so this call always finds an
		// editor in the document.
		EnsureEditor();
		return ((IDocumentController)GetDocument()).GetEditor() as CellEditor;
	}

	internal ITextEditor GetEditorView()
	{
		return GetCellEditor().GetActiveEditor() as ITextEditor;
	}

	internal bool IsEditing()
	{
		return GetLayoutContext().IsEditing();
	}

	internal void RefreshLayout()
	{
		// Skipped when there is no sheet presenter or while the presenter is inside its arrange
		// override.
		if (GetWorkbookView().HasSheetPresenter && !GetWorkbookView().SheetPresenterElement.IsArrangeOverride)
		{
			GetLayoutContext().MarkDirty(LayoutChanges.Text);
			GetWorkbookView().InvalidateGUI(CellBounds.Full, InvalidateLayers.Editor, InvalidateOptions.None);
		}
	}

	internal bool IsEditorEvent(RoutedEventArgs e)
	{
		return GetCellEditor().IsEditorEvent(e);
	}

	internal void ReleaseDocument()
	{
		((IDocumentController)document).Release();
		// After release the view reference is null, so members that go through GetWorkbookView no
		// longer have a view.
		workbookView = null;
	}

	internal void SetEditState(CellBounds clip)
	{
		// Relayout happens only in edit mode and only when the clip actually changed, so repeated
		// identical clips cost nothing.
		if (CanEdit() && CellBounds.AreDifferent(editClip, clip))
		{
			editClip = clip;
			RefreshLayout();
		}
	}

	internal void HandleEdit(IRenderSurface surface)
	{
		if (CanEdit() && GetEditManager().GetActiveView() == GetWorkbookView())
		{
			ChartItem fill = null;
			LineFormat line = null;
			TextEditorCore textEditor = GetEditManager().GetTextEditor();
			TextEditorCore.EditTarget editTarget = GetEditManager().GetEditTarget();
			((IDocumentController)GetDocument()).Reset();
			GetDocument().SetTextEditor(textEditor);
			GetDocument().SetFormatted(false);
			if (GetLayoutContext().IsFormatDirty())
			{
				GetDocument().SetFormatted(true);
				// Fill and line stay null when formatting is clean, and are passed to Render
				// either way.
				fill = surface.ResolveFill(editTarget.GetFillKey());
				line = surface.ResolveLine(editTarget.GetLineKey());
				GetLayoutContext().ClearDirty(LayoutChanges.Format);
			}
			if (GetLayoutContext().IsTextDirty())
			{
				RichTextDocument content = textEditor.CreateDocument();
				GetDocument().SetContent(content);
				GetLayoutContext().ClearDirty(LayoutChanges.Text);
			}
			((IDocumentController)GetDocument()).Render(surface, fill, line);
			return;
		}
		((IDocumentController)GetDocument()).Clear(surface, ClearMode.All);
		GetLayoutContext().ClearDirty(LayoutChanges.All);
	}

	private EditManager GetEditManager()
	{
		return GetWorkbookView().EditManager;
	}

	private RichTextDocument GetDocument()
	{
		return document;
	}

	private bool CanEdit()
	{
		return GetEditManager().IsInEditMode();
	}

	private LayoutContext GetLayoutContext()
	{
		return GetWorkbookView().LayoutDetail;
	}

	private WorkbookView GetWorkbookView()
	{
		return workbookView;
	}

	private void EnsureEditor()
	{
		if (!((IDocumentController)GetDocument()).HasEditor())
		{
			// Initialize must follow construction, because the CellEditor constructor does no
			// setup.
			CellEditor editor = new CellEditor();
			editor.Initialize(GetWorkbookView());
			((IDocumentController)document).SetEditor(editor);
		}
	}
}
