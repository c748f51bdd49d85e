using System.Windows.Forms;

public partial class TreeNavigationForm
{
	// The context of the workbook set and the pool of detail panels, made once in the constructor.
	private PanelContext workbookContext;
	private PanelRegistry nodeProvider;

	// A navigation request waiting for the tree to be ready, and the tree state saved with the
	// settings or captured from the tree.
	private EditCommandFactory pendingNavigation;
	private ez savedViewState;
	private bool viewStatePending;
	private string pendingFocusName;

	// Renaming by a click is allowed only on a node that was already selected.
	private bool allowLabelEdit;
	private ExplorerNode previousNode;

	// Drag and drop between nodes.
	private ExplorerNode dragSourceNode;
	private ExplorerNode dragTargetNode;

	// Set while the tree is being rebuilt; the detail panel is refreshed when it ends.
	private bool isUpdatingTree;
}
