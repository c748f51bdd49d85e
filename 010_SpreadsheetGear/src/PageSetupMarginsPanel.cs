/*
 * Edits the page margins and centering options of an IPrintable and offers print and print-preview
 * buttons. InitializePrintable stores the printable and then calls RunWithBusyGuard.
 * RefreshContent reads the page setup, which stores points, and shows each margin in inches
 * through an AngleBinding. ApplyValue writes back only the setting whose control is the sender,
 * converting inches back to points. While no printable is set, the panel is disabled and
 * RefreshContent shows fixed defaults.
 */
using System;
using System.Windows.Forms;

using SpreadsheetGear;
using SpreadsheetGear.Drawing;
using SpreadsheetGear.Charts;

internal partial class PageSetupMarginsPanel : CommandHostControl
{
	#region Constructor

	public PageSetupMarginsPanel()
		: this((PanelHost)null)
	{
	}
	/// <summary>
	/// The spinners and checkboxes are created by InitializeComponent, which must run before the
	/// bindings are made.
	/// </summary>
	internal PageSetupMarginsPanel(PanelHost aHost)
		: base(aHost)
	{
        InitializeComponent();

		// Each binding wraps one margin spinner and keeps its latest value. RefreshContent pushes
		// text into the binding, and ApplyValue reads the binding's Value rather than the spinner
		// itself.
		iNumericUpDownTopMarginLatestValue = CreateRangeBinding(iNumericUpDownTopMargin, Bounds2.FromInches4DigitsMax, 0d, 0d);
		iNumericUpDownLeftMarginLatestValue = CreateRangeBinding(iNumericUpDownLeftMargin, Bounds2.FromInches4DigitsMax, 0d, 0d);
		iNumericUpDownHeaderMarginLatestValue = CreateRangeBinding(iNumericUpDownHeaderMargin, Bounds2.FromInches4DigitsMax, 0d, 0d);
		iNumericUpDownBottomMarginLatestValue = CreateRangeBinding(iNumericUpDownBottomMargin, Bounds2.FromInches4DigitsMax, 0d, 0d);
		iNumericUpDownRightMarginLatestValue = CreateRangeBinding(iNumericUpDownRightMargin, Bounds2.FromInches4DigitsMax, 0d, 0d);
		iNumericUpDownFooterMarginLatestValue = CreateRangeBinding(iNumericUpDownFooterMargin, Bounds2.FromInches4DigitsMax, 0d, 0d);
	}
	#endregion

	#region Overrides

	internal override void UpdateEnabledState()
	{
		base.UpdateEnabledState();
		// Whatever the base decided, the panel stays disabled until a printable is set.
		this.Enabled &= PrintableReady;
		// The centering checkboxes are disabled for charts, even when the rest of the panel is
		// enabled.
		iTableLayoutPanelCenterOnPage.Enabled = this.Enabled && !(iPrintable is IChart);
	}

	#endregion Overrides

	#region Internal Methods

	internal void InitializePrintable(IPrintable aPrintable)
	{
		iPrintable = aPrintable;
		RunWithBusyGuard();
	}

	#endregion Internal Methods

	#region Event Handlers

	/// <summary>
	/// Both centering checkboxes share this handler. The sender is passed on so that ApplyValue can
	/// tell which checkbox changed.
	/// </summary>
	void ControlUsedToSetPrint_CheckedChanged(object sender, EventArgs e)
	{
		RunOperation(sender);
	}

	void iButtonPreview_Click(object sender, EventArgs e)
	{
        // Preview and print call the same PrintItem with the two flags swapped.
        PrintItem(iPrintable, true, false);
	}

	private void iButtonPrint_Click(object sender, EventArgs e)
	{
        PrintItem(iPrintable, false, true);
	}

	#endregion Event Handlers

	#region RefreshContent

	internal override void RefreshContent()
	{
		double topValue; double leftValue; double headerValue; double bottomValue;
		double rightValue; double footerValue; bool centerHor; bool centerVert;
		if (PrintableReady)
		{
			topValue = PageSetup.TopMargin;
			leftValue = PageSetup.LeftMargin;
			headerValue = PageSetup.HeaderMargin;
			bottomValue = PageSetup.BottomMargin;
			rightValue = PageSetup.RightMargin;
			footerValue = PageSetup.FooterMargin;
			centerHor = PageSetup.CenterHorizontally;
			centerVert = PageSetup.CenterVertically;
		}
		else
		{
			// These defaults are in points. At 72 points per inch, 54 shows as 0.75, 50.4 as 0.7,
			// and 21.6 as 0.3.
			topValue = bottomValue = 54;
			leftValue = rightValue = 50.4;
			headerValue = footerValue = 21.6;
			centerHor = centerVert = false;
		}
		iNumericUpDownTopMarginLatestValue.Update(SpreadsheetUiHelpers.PointsToInchesText(topValue));
		iNumericUpDownLeftMarginLatestValue.Update(SpreadsheetUiHelpers.PointsToInchesText(leftValue));
		iNumericUpDownHeaderMarginLatestValue.Update(SpreadsheetUiHelpers.PointsToInchesText(headerValue));
		iNumericUpDownBottomMarginLatestValue.Update(SpreadsheetUiHelpers.PointsToInchesText(bottomValue));
		iNumericUpDownRightMarginLatestValue.Update(SpreadsheetUiHelpers.PointsToInchesText(rightValue));
		iNumericUpDownFooterMarginLatestValue.Update(SpreadsheetUiHelpers.PointsToInchesText(footerValue));
		// Setting Checked can raise CheckedChanged, which routes back through RunOperation.
		iCheckBoxCenterHorizontal.Checked = centerHor;
		iCheckBoxCenterVertical.Checked = centerVert;
	}
	#endregion RefreshContent

	#region ApplyValue

	internal override void ApplyValue(object sender)
	{
		if (PrintableReady)
		{
			// Exactly one setting is written per call. A sender that matches no control changes
			// nothing.
			if (sender == iNumericUpDownTopMargin)
				PageSetup.TopMargin = SpreadsheetUiHelpers.InchesToPoints(iNumericUpDownTopMarginLatestValue.Value);
			else if (sender == iNumericUpDownLeftMargin)
				PageSetup.LeftMargin = SpreadsheetUiHelpers.InchesToPoints(iNumericUpDownLeftMarginLatestValue.Value);
			else if (sender == iNumericUpDownHeaderMargin)
				PageSetup.HeaderMargin = SpreadsheetUiHelpers.InchesToPoints(iNumericUpDownHeaderMarginLatestValue.Value);
			else if (sender == iNumericUpDownBottomMargin)
				PageSetup.BottomMargin = SpreadsheetUiHelpers.InchesToPoints(iNumericUpDownBottomMarginLatestValue.Value);
			else if (sender == iNumericUpDownRightMargin)
				PageSetup.RightMargin = SpreadsheetUiHelpers.InchesToPoints(iNumericUpDownRightMarginLatestValue.Value);
			else if (sender == iNumericUpDownFooterMargin)
				PageSetup.FooterMargin = SpreadsheetUiHelpers.InchesToPoints(iNumericUpDownFooterMarginLatestValue.Value);
			else if (sender == iCheckBoxCenterHorizontal)
				PageSetup.CenterHorizontally = iCheckBoxCenterHorizontal.Checked;
			else if (sender == iCheckBoxCenterVertical)
				PageSetup.CenterVertically = iCheckBoxCenterVertical.Checked;
		}
	}
	#endregion ApplyValue

	#region StatusText

	internal override string GetStatusText()
	{
		return "Select or enter page setup options";
	}
	#endregion StatusText

	#region Private Methods

	bool PrintableReady
	{
		get
		{
			// A null printable is the only "not ready" state. Every PageSetup access is guarded by
			// this check.
			return iPrintable != null;
		}
	}

	IPageSetup PageSetup
	{
		get
		{
			// The page setup is fetched afresh from the current printable on each access, so it is
			// never cached.
			return SpreadsheetUiHelpers.GetPageSetup(iPrintable);
		}
	}

	#endregion Private Methods
}
