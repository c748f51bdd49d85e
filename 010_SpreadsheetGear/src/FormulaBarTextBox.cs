/*
 * Plugs a plain WinForms TextBox into a FormulaBar as both editor and host. Focus, key, mouse and
 * text events are forwarded to the FormulaBar, which may mark key events as handled before the
 * TextBox's own processing runs. The formula bar drives the box back through the IFormulaBarEditor
 * members, above all ApplyTextBoxState for text and caret. The host members report that no
 * cross-thread invocation is ever needed.
 */
using System;
using System.Windows.Forms;
using SpreadsheetGear.Windows.Forms;

internal class FormulaBarTextBox : TextBox, IFormulaBarEditor, IFormulaBarHost
{
	private readonly FormulaBar _formulaBar;

	internal FormulaBarTextBox(FormulaBar formulaBar)
	{
        _formulaBar = formulaBar;
	}

    bool IFormulaBarEditor.IsRightToLeft()
    {
        return false;
    }

    SpreadsheetGear.IFont IFormulaBarEditor.GetFont()
    {
        return null;
    }

    bool IFormulaBarHost.ContainsFocus()
    {
        return this.ContainsFocus;
    }

    bool IFormulaBarHost.IsFocused
    {
        get
        {
            return this.Focused;
        }
    }

    /// <summary>
    /// Cross-thread invocation is never needed here, and thread access is always reported as
    /// Accessible.
    /// </summary>
    bool IFormulaBarHost.InvokeRequired
    {
        get
        {
            return false;
        }
    }

    AppThreadAccess IFormulaBarHost.GetAppThreadAccess()
    {
        return AppThreadAccess.Accessible;
    }

    void IFormulaBarHost.SetAppThreadAccess(AppThreadAccess A_0)
    {
    }

    void IFormulaBarHost.BeginInvoke(Delegate A_0, object[] A_1)
    {
    }

    void IFormulaBarHost.FocusAsynchronously()
    {
        this.Focus();
    }

	protected override bool IsInputKey(Keys keyData)
	{
		// Treating Tab as an input key keeps it from moving focus, so Tab reaches OnKeyDown and
		// the formula bar.
		if (keyData == Keys.Tab)
			return true;
		return base.IsInputKey(keyData);
	}

	protected override void OnGotFocus(System.EventArgs e)
	{
        this.GetFormulaBar().HandleGotFocus();
	}

	protected override void OnLostFocus(System.EventArgs e)
	{
		base.OnLostFocus(e);
		this.GetFormulaBar().HandleLostFocus();
	}

	protected override void OnKeyDown(KeyEventArgs e)
	{
		// The key is turned into a state object and passed to the formula bar, and the result is
		// written back to e. Base handling runs only if the formula bar left the key unhandled.
		// OnKeyPress and OnKeyUp follow the same pattern.
		ViewState key = SpreadsheetUiHelpers.ToKeyEventState(e);
		this.GetFormulaBar().HandleKeyDown(this, key, false);
		SpreadsheetUiHelpers.ApplyKeyEventState(e, key);
		if (!e.Handled)
			base.OnKeyDown(e);
	}

	protected override void OnKeyPress(KeyPressEventArgs e)
	{
		TextToken keyChar = SpreadsheetUiHelpers.ToKeyPressState(e);
		this.GetFormulaBar().HandleKeyPress(this, keyChar);
		SpreadsheetUiHelpers.ApplyKeyPressState(e, keyChar);
		if (!e.Handled)
			base.OnKeyPress(e);
	}

	protected override void OnKeyUp(KeyEventArgs e)
	{
		ViewState key = SpreadsheetUiHelpers.ToKeyEventState(e);
		this.GetFormulaBar().HandleKeyUp(this, key, false);
		SpreadsheetUiHelpers.ApplyKeyEventState(e, key);
		if (!e.Handled)
			base.OnKeyUp(e);
	}

	protected override void OnMouseDown(MouseEventArgs e)
	{
		base.OnMouseDown(e);
		this.GetFormulaBar().HandleMouseDown(this, SpreadsheetUiHelpers.ToMouseState(e));
	}

	protected override void OnTextChanged(System.EventArgs e)
	{
		base.OnTextChanged(e);
		this.GetFormulaBar().HandleTextChanged(this);
	}

	void IFormulaBarEditor.Cut()
	{
		this.Cut();
	}

	void IFormulaBarEditor.Copy()
	{
		this.Copy();
	}

	void IFormulaBarEditor.Paste()
	{
		this.Paste();
	}

	void IFormulaBarEditor.SelectAll()
	{
	}

	void IFormulaBarEditor.SelectToEnd()
	{
		// This puts the caret after the last character with nothing selected.
		this.Select(this.Text.Length, 0);
	}

	internal string GetContent()
	{
		return this.Text;
	}

	int IFormulaBarEditor.SelectionLength
	{
		get
		{
			return this.SelectionLength;
		}
	}

	int IFormulaBarEditor.SelectionStart
	{
		get
		{
			return this.SelectionStart;
		}
	}

	void IFormulaBarEditor.Select(int A_0, int A_1)
	{
		this.Select(A_0, A_1);
	}

	internal void SetContent(string A_0)
	{
		// Assigning Text and repainting are skipped when the content is unchanged. Update repaints
		// any invalidated area at once.
		if (!string.Equals(this.Text, A_0))
		{
			this.Text = A_0;
			this.Update();
		}
	}

	void IFormulaBarEditor.ApplyTextBoxState(EditState A_0)
	{
		this.ApplyTextBoxState(A_0);
	}

	private void ApplyTextBoxState(EditState A_0)
	{
		string text = A_0.Text;
		this.SetContent(text);
		if (A_0.HasCaret)
		{
			int num = A_0.CaretPosition;
			// A caret position of -1 means the end of the text: for "=A1" the caret goes to 3.
			if (num == -1)
				num = text.Length;
			this.Select(num, 0);
		}
	}

	private FormulaBar GetFormulaBar()
	{
		return this._formulaBar;
	}
}
