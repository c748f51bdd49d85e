/*
 * Shows and hides balloon tips over a workbook view, keeping one reusable ToolTip per priority
 * level in a dictionary. Show creates the dictionary and a level's tip on first use, then sets
 * that tip's style and displays it at the given point for the given duration. The hide operations
 * look up tips through the same helpers and do nothing for levels that have no tip. Dispose hides
 * and disposes every tip, then drops both the dictionary and the view.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using SpreadsheetGear.Windows.Forms;

////////////////////////////////////////////////////////////////////////////////////////////////////
///////////////////////////// WorkbookToolTipManager : Balloon Tips ////////////////////////////////

internal class WorkbookToolTipManager : IToolTipHost {
	////////////////////////////////////////////////////////////////////////////////////////////////
	///////////////////////////////// Member Variables /////////////////////////////////////////////

	private WorkbookView view;
	/// <summary>
	/// Stays null until the first Show, so every reader checks for null first.
	/// </summary>
	private Dictionary<PriorityLevel, ToolTip> toolTips;


	////////////////////////////////////////////////////////////////////////////////////////////////
	/////////////////////////////////// Constructor ////////////////////////////////////////////////

	internal WorkbookToolTipManager(WorkbookView workbookView) { view = workbookView; }

	////////////////////////////////////////////////////////////////////////////////////////////////
	///////////////////////////////////// Disposal /////////////////////////////////////////////////

	void IToolTipHost.Dispose()
	{
		if (HasToolTips())
		{
			foreach(var level in toolTips.Keys)
			{
				var toolTip = GetToolTip(level);
				if (toolTip != null)
				{ toolTip.Hide(GetView()); toolTip.Dispose(); }
			}
			// After disposal, HasToolTips and GetToolTip see null, so later hide calls do nothing.
			toolTips = null;
		}

		view = null;
	}


	////////////////////////////////////////////////////////////////////////////////////////////////
	/////////////////////////////////// Balloon Tips ///////////////////////////////////////////////

	void IToolTipHost.Hide(PriorityLevel level) { HideToolTip(level); }


	void IToolTipHost.HideAllBalloons()
	{
		if (HasToolTips())
		{
			foreach(var level in toolTips.Keys)
			{
				// An exception on one level is swallowed so the remaining levels are still hidden.
				try { HideToolTip(level); }
				catch { }
			}
		}
	}


	void IToolTipHost.OnEscape()
	{
		// Tips are cleared on Escape only when the view holds focus.
		if (HasToolTips() && (GetView().ContainsFocus == true))
		{
			foreach(var level in toolTips.Keys) { HideToolTip(level); }
		}
	}


	void IToolTipHost.Show(PriorityLevel level, AnchorKind icon, string title, string text, int x, int y, int duration, bool useFading)
	{
		var toolTip = GetToolTip(level);
		// A level that already has a tip reuses it, so a new Show on that level replaces the tip's
		// title, icon and text.
		if (toolTip == null)
		{
			toolTip = new ToolTip();
			if (toolTips == null) toolTips = new Dictionary<PriorityLevel, ToolTip>();
			toolTips.Add(level, toolTip);
		}
		toolTip.UseFading = useFading;
		// A plain enum cast that passes the numeric value of the AnchorKind straight through as a
		// ToolTipIcon.
		toolTip.ToolTipIcon = (ToolTipIcon) icon;
		toolTip.ToolTipTitle = title;
		toolTip.Show(text, GetView(), x, y, duration);
	}


	////////////////////////////////////////////////////////////////////////////////////////////////
	/////////////////////////////////// Helper Methods /////////////////////////////////////////////

	private bool HasToolTips() { return (toolTips != null) && (toolTips.Count > 0); }


	private WorkbookView GetView() { return view; }


	/// <summary>
	/// TryGetValue sets result to null when the level has no entry.
	/// </summary>
	private ToolTip GetToolTip(PriorityLevel level) { ToolTip result; if (toolTips != null) toolTips.TryGetValue(level, out result); else result = null; return result; }
	private void HideToolTip(PriorityLevel level) {  ToolTip toolTip = GetToolTip(level);   if (toolTip != null) toolTip.Hide(GetView()); }
}
