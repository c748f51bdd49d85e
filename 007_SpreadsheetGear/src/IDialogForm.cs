/// <summary>
/// What the dialog manager and the form helpers need from an open dialog or explorer: its placement
/// and settings, its pending navigation request, and the changes it is told about.
/// </summary>
internal interface IDialogForm
{
	void GetPlacement(out int left, out int top, out int width, out int height, out int defaultWidth, out int defaultHeight, out bool scaleDpi);
	void SetPlacement(int left, int top, int width, int height);
	void ActivateDialog();
	void ApplyState(object state);
	EditCommandFactory GetFormSettings();
	void SetFormSettings(EditCommandFactory settings);
	string GetDialogName();
	void Close();
	void LoadSettings();
	void SaveSettings();
	void OnStateChanged(object sender, StateChangedEventArgs e);
	void OnWorkbookEvent(object sender, WorkbookEventArgs e);
	int Bottom { get; }
	int Height { get; set; }
	int Left { get; set; }
	int Right { get; }
	int Top { get; set; }
	int Width { get; set; }
	void Show();
}

/// <summary>
/// A request to show an item in a dialog or explorer: the item (a node, a value it shows, or the name
/// of a node), the control to focus, whether to expand and rename the node, whether the item wins
/// over the selection of a restored tree, and whether the dialog may open modally. A restored tree
/// state travels with the request.
/// </summary>
internal class EditCommandFactory
{
	private readonly object target;
	private readonly string focusControlName;
	private readonly bool expand;
	private readonly bool edit;
	private readonly bool keepTarget;
	private readonly bool modal;
	private object viewState;

	private EditCommandFactory(object target, string focusControlName, bool expand, bool edit, bool keepTarget, bool modal)
	{
		this.target = target;
		this.focusControlName = focusControlName;
		this.expand = expand;
		this.edit = edit;
		this.keepTarget = keepTarget;
		this.modal = modal;
	}

	internal static EditCommandFactory CreateNode(object target, string focusControlName, bool expand, bool edit, bool keepTarget, bool modal)
	{
		return new EditCommandFactory(target, focusControlName, expand, edit, keepTarget, modal);
	}

	internal object GetTarget()
	{
		return target;
	}

	/// <summary>
	/// The name of the control to focus in the panel or dialog, or null.
	/// </summary>
	internal string GetCodeMap()
	{
		return focusControlName;
	}

	internal bool GetExpand()
	{
		return expand;
	}

	internal bool GetEdit()
	{
		return edit;
	}

	/// <summary>
	/// True when the requested item is selected even if a restored tree state selects another node.
	/// </summary>
	internal bool IsResolved2()
	{
		return keepTarget;
	}

	internal bool CanShowModal()
	{
		return modal;
	}

	internal object GetViewState()
	{
		return viewState;
	}

	internal void SetViewState(object state)
	{
		viewState = state;
	}
}
