using System;

/// <summary>
/// The formula bar's text box as the formula bar drives it.
/// </summary>
internal interface IFormulaBarEditor
{
	bool IsRightToLeft();
	SpreadsheetGear.IFont GetFont();
	void Cut();
	void Copy();
	void Paste();
	void SelectAll();
	void SelectToEnd();
	int SelectionLength { get; }
	int SelectionStart { get; }
	void Select(int start, int length);
	/// <summary>
	/// Shows the text of the state and, when it has one, its caret.
	/// </summary>
	void ApplyTextBoxState(EditState state);
}

/// <summary>
/// A control of the formula bar that may be focused and called back on its own thread.
/// </summary>
internal interface IFormulaBarHost
{
	bool ContainsFocus();
	bool IsFocused { get; }
	bool InvokeRequired { get; }
	AppThreadAccess GetAppThreadAccess();
	void SetAppThreadAccess(AppThreadAccess access);
	void BeginInvoke(Delegate method, object[] args);
	void FocusAsynchronously();
}

/// <summary>
/// Whether the application's thread may use a control directly.
/// </summary>
internal enum AppThreadAccess
{
	Accessible,
	Marshalled,
}
