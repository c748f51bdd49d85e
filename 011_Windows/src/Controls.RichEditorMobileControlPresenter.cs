/*
 * A cell-kind text editor that reaches the CellEditor and its active editor view through the
 * workbook view's EditorPainter. HandleDocumentChange keeps the edit target and the editor view in
 * step when either changes the document. It skips changes coming from the source it is already
 * updating from, and content equal to what the target already has. RefreshDocument shows the
 * editor that matches the target's document before loading that document into it.
 */
using SpreadsheetGear.Windows.Controls;

internal class SheetCellEditor : TextEditorBase
{
	internal SheetCellEditor(EditManager editManager) : base(editManager)
	{
	}

	internal CellEditor GetCellEditor()
	{
		return GetEditorPainter().GetCellEditor();
	}

	internal EditorPainter GetEditorPainter()
	{
		return GetWorkbookView().EditorPainter;
	}

	internal override ITextEditor GetActiveTextEditor()
	{
		return GetEditorView();
	}

	internal WorkbookView GetWorkbookView()
	{
		return (WorkbookView)base.GetHost();
	}

	internal override EditorKind GetEditorKind()
	{
		return EditorKind.Cell;
	}

	internal override void SetReadOnly(bool readOnly)
	{
	}

	internal override RichTextDocument CreateDocument()
	{
		return base.GetTarget().BuildDocument(base.IsAttached(), false);
	}

	internal override void HandleDocumentChange(object sender, RichTextDocument document)
	{
		// Changes from the source currently being updated from are dropped, which avoids echoing
		// an update back.
		if (base.IsUpdatingFrom(sender))
			return;
		if (!((TextEditorCore.EditTarget)base.GetTarget()).GetDocument().ContentEquals(document))
		{
			((TextEditorCore.EditTarget)base.GetTarget()).SetDocument(document);
			// The editor view is written to only when it did not send the change, since otherwise
			// it already holds that document.
			if (!IsEditorView(sender))
				GetEditorView().SetDocument(document);
			// Layout is refreshed only while attached.
			if (base.IsAttached())
				GetEditorPainter().RefreshLayout();
		}
	}

	internal override void RefreshDocument()
	{
		base.RefreshDocument();
		RichTextDocument document = base.GetEditTarget().GetDocument();
		// ShowEditor runs first, so the following GetEditorView calls return the editor that
		// matches this document's mode.
		GetEditorPainter().GetCellEditor().ShowEditor(document);
		GetEditorView().SetDocument(document);
		GetEditorView().ResetSelection();
	}

	private ITextEditor GetEditorView()
	{
		return GetEditorPainter().GetEditorView();
	}

	private bool IsEditorView(object sender)
	{
		return sender == GetEditorView();
	}
}
