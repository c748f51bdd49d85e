/*
 * Keeps one WinForms ToolTip per key, shown over the workbook view. Show creates the dictionary
 * and each ToolTip on first use and reuses them afterwards. The Hide methods only hide, while
 * Dispose hides and disposes every ToolTip and then drops both the dictionary and the view.
 */
using System.Collections.Generic;
using System.Windows.Forms;

using SpreadsheetGear.Windows.Forms;

class ToolTipManager : IToolTipHost
{
    private WorkbookView workbookView;
    private Dictionary<ToolTipKey, ToolTip> toolTips;

    internal ToolTipManager(WorkbookView view)
    {
        this.workbookView = view;
    } // ctor

    void IToolTipHost.Dispose()
    {
        if (this.IsCreated)
        {
            foreach (ToolTipKey tti in this.toolTips.Keys)
            {
                ToolTip tt = this.GetToolTip(tti);
                if (tt != null)
                {
                    tt.Hide(this.WorkbookView);
                    tt.Dispose();
                }
            }

            this.toolTips = null;
        }

        this.workbookView = null;
    } // Dispose

    void IToolTipHost.Hide(ToolTipKey id)
    {
        this.DoHide(id);
    } // Hide

    void IToolTipHost.Hide()
    {
        if (this.IsCreated)
        {
            foreach (ToolTipKey tti in this.toolTips.Keys)
            {
                // Errors are swallowed per key so that one failing ToolTip does not stop the rest
                // from being hidden.
                try
                {
                    this.DoHide(tti);
                } catch { }
            }
        }
    }

    void IToolTipHost.HideIfUnfocused()
    {
        // Hides everything only when focus lies outside the view and its child controls.
        if (this.IsCreated && !(this.WorkbookView.ContainsFocus))
        {
            foreach (ToolTipKey tti in this.toolTips.Keys)
            {
                this.DoHide(tti);
            }
        }
    }

    void IToolTipHost.Show(ToolTipKey identifier, ToolTipIconKind icon, string title, string text, int x, int y, int duration, bool useFade)
    {
        ToolTip tt = this.GetToolTip(identifier);
        if (tt == null)
        {
            tt = new ToolTip();
            if (this.toolTips == null)
                this.toolTips = new Dictionary<ToolTipKey, ToolTip>();
            this.toolTips.Add(identifier, tt);
        }

        tt.UseFading = useFade;
        // The icon kind is converted by numeric value, so its values must line up with
        // ToolTipIcon's.
        tt.ToolTipIcon = (ToolTipIcon)icon;
        tt.ToolTipTitle = title;
        // x and y are relative to the workbook view, and duration is in milliseconds.
        tt.Show(text, this.WorkbookView, x, y, duration);
    } // Show

    #region ToolTipManager private members

    bool IsCreated
    {
        get
        {
            // False both before the first Show and when the dictionary is empty.
            return (this.toolTips != null && this.toolTips.Count > 0);
        }
    }

    WorkbookView WorkbookView
    {
        get
        {
            return this.workbookView;
        }
    }

    ToolTip GetToolTip(ToolTipKey identifier)
    {
        ToolTip tt;
        // TryGetValue leaves tt null for an unknown key, so an unknown key and an absent
        // dictionary both give null.
        if (this.toolTips != null)
            this.toolTips.TryGetValue(identifier, out tt);
        else
            tt = null;

        return tt;
    }

    void DoHide(ToolTipKey identifier)
    {
        ToolTip tt = this.GetToolTip(identifier);
        if (tt != null)
            tt.Hide(this.WorkbookView);
    }

    #endregion
} // ToolTipManager
