/// <summary>
/// Shows and hides one WPF tooltip per cell reference over the workbook view, and each tooltip
/// closes itself after a timeout given with each display. The manager keeps a dictionary from cell
/// reference to tooltip, created on first use. The show entry point reuses or creates a cell's
/// tooltip and calls Display, which builds the content, places it against the view, opens it and
/// starts a DispatcherTimer whose tick dismisses it. Hiding one cell, hiding all while the host
/// view is unfocused, and teardown all work through that dictionary; teardown releases each tooltip
/// and drops the dictionary and host view.
/// </summary>
internal class CellTooltipManager
	: ITooltipManager
{
	private class CellTooltip
		: System.Windows.Controls.ToolTip
	{
		private CellTooltipManager owner;

		private System.Windows.Threading.DispatcherTimer timer;

		/// <summary>
		/// The tick and Closed handlers are attached here and detached only in Release.
		/// </summary>
		internal CellTooltip(CellTooltipManager A_0)
		{
			this.owner = A_0;
			this.timer = new System.Windows.Threading.DispatcherTimer();
			this.timer.Tick += new System.EventHandler(this.OnTimerTick);
			base.Closed += new System.Windows.RoutedEventHandler(this.OnClosed);
		}

		internal void Release()
		{
			// Unhooking and dismissal run only when CheckAccessEx on the workbook view returns
			// true, but the timer and owner are cleared either way.
			if (this.CheckAccess())
			{
				base.Closed -= new System.Windows.RoutedEventHandler(this.OnClosed);
				if (this.GetTimer() != null)
				{
					this.GetTimer().Tick -= new System.EventHandler(this.OnTimerTick);
				}
				this.Dismiss();
			}
			// Cleared after the check, because CheckAccess reaches the workbook view through the
			// owner.
			this.timer = null;
			this.owner = null;
		}

		internal void Dismiss()
		{
			this.StopTimer();
			base.IsOpen = false;
			base.PlacementTarget = null;
		}

		internal void Display(string A_0, string A_1, System.Windows.UIElement A_2, int A_3, int A_4, int A_5)
		{
			System.Windows.Size width;
			base.Content = this.CreateContent(A_0, A_1, out width);
			base.PlacementTarget = A_2;
			base.Placement = System.Windows.Controls.Primitives.PlacementMode.Left;
			// Left placement puts the popup beside the target's left edge, so adding the content's
			// own width shifts it back over the view; with content 120 wide and A_3 = 10 the
			// offset is 130.
			base.HorizontalOffset = width.Width + (double)A_3;
			base.VerticalOffset = (double)A_4;
			base.IsOpen = true;
			// Setting the interval and restarting on every display means a repeated show for the
			// same cell resets its countdown; A_5 = 3000 dismisses it after three seconds.
			this.GetTimer().Interval = System.TimeSpan.FromMilliseconds((double)A_5);
			this.StartTimer();
		}

		[System.Runtime.CompilerServices.SpecialName]
		private bool HasTimer()
		{
			return this.GetTimer() != null;
		}

		[System.Runtime.CompilerServices.SpecialName]
		private System.Windows.Threading.DispatcherTimer GetTimer()
		{
			return this.timer;
		}

		[System.Runtime.CompilerServices.SpecialName]
		private CellTooltipManager GetOwner()
		{
			return this.owner;
		}

		[System.Runtime.CompilerServices.SpecialName]
		private SpreadsheetGear.Windows.Controls.WorkbookView GetWorkbookView()
		{
			return this.GetOwner().GetWorkbookView();
		}

		private bool CheckAccess()
		{
			return this.GetWorkbookView().CheckAccessEx();
		}

		/// <summary>
		/// The title is bold and is added only if non-empty, and the body gets a leading newline
		/// when a title precedes it. The out size adds the 2-unit margin on each side, so a desired
		/// size of 100x30 gives 104x34, and two empty strings give 4x4.
		/// </summary>
		private System.Windows.UIElement CreateContent(string A_0, string A_1, out System.Windows.Size A_2)
		{
			int num = 2;
			bool flag = !string.IsNullOrEmpty(A_0);
			bool flag2 = !string.IsNullOrEmpty(A_1);
			System.Windows.Controls.StackPanel stackPanel = new System.Windows.Controls.StackPanel();
			stackPanel.Margin = new System.Windows.Thickness((double)num);
			if (flag)
			{
				System.Windows.Controls.TextBlock textBlock = new System.Windows.Controls.TextBlock();
				textBlock.FontWeight = System.Windows.FontWeights.Bold;
				textBlock.Text = A_0;
				stackPanel.Children.Add(textBlock);
			}
			if (flag2)
			{
				System.Windows.Controls.TextBlock textBlock2 = new System.Windows.Controls.TextBlock();
				textBlock2.Text = ((!flag) ? A_1 : ("\n" + A_1));
				stackPanel.Children.Add(textBlock2);
			}
			// Measuring with unbounded space yields the panel's natural size before it is ever
			// shown.
			stackPanel.Measure(new System.Windows.Size(double.PositiveInfinity, double.PositiveInfinity));
			System.Windows.Size desiredSize = stackPanel.DesiredSize;
			A_2 = new System.Windows.Size(desiredSize.Width + (double)(num * 2), desiredSize.Height + (double)(num * 2));
			return stackPanel;
		}

		private void StartTimer()
		{
			if (this.HasTimer())
			{
				this.GetTimer().Start();
			}
		}

		private void StopTimer()
		{
			if (this.HasTimer())
			{
				this.GetTimer().Stop();
			}
		}

		private void OnTimerTick(object A_0, System.EventArgs A_1)
		{
			this.Dismiss();
		}

		/// <summary>
		/// A close that does not come through Dismiss still stops the timer.
		/// </summary>
		private void OnClosed(object A_0, System.Windows.RoutedEventArgs A_1)
		{
			this.StopTimer();
		}
	}

	private IHostView hostView;

	/// <summary>
	/// Entries are removed only by teardown, which drops the whole dictionary; hiding leaves them
	/// in place.
	/// </summary>
	private System.Collections.Generic.Dictionary<CellReference, CellTooltip> tooltips;

	internal CellTooltipManager(IHostView A_0)
	{
		this.hostView = A_0;
	}

	void ITooltipManager.ᜀ()
	{
		if (this.HasTooltips())
		{
			foreach (CellReference key in this.tooltips.Keys)
			{
				CellTooltip tooltip = this.FindTooltip(key);
				if (tooltip != null)
				{
					tooltip.Release();
				}
			}
			this.tooltips = null;
		}
		this.hostView = null;
	}

	void ITooltipManager.ᜀ(CellReference A_0)
	{
		this.HideTooltip(A_0);
	}

	/// <summary>
	/// While the host view has focus, open tooltips stay visible.
	/// </summary>
	void ITooltipManager.ᜂ()
	{
		if (this.HasTooltips() && !((IDispatcherHost)this.GetHostView()).IsFocused)
		{
			foreach (CellReference key in this.tooltips.Keys)
			{
				this.HideTooltip(key);
			}
		}
	}

	/// <summary>
	/// Reusing the cell's existing tooltip means repeated calls replace its content instead of
	/// stacking popups.
	/// </summary>
	void ITooltipManager.ᜀ(CellReference A_0, CellContext A_1, string A_2, string A_3, int A_4, int A_5, int A_6, bool A_7)
	{
		CellTooltip tooltip = this.FindTooltip(A_0);
		if (tooltip == null)
		{
			tooltip = new CellTooltip(this);
			if (this.tooltips == null)
			{
				this.tooltips = new System.Collections.Generic.Dictionary<CellReference, CellTooltipManager.CellTooltip>();
			}
			this.tooltips.Add(A_0, tooltip);
		}
		tooltip.Display(A_2, A_3, this.GetWorkbookView(), A_4, A_5, A_6);
	}

	[System.Runtime.CompilerServices.SpecialName]
	private bool HasTooltips()
	{
		return this.tooltips != null && this.tooltips.Count > 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	private IHostView GetHostView()
	{
		return this.hostView;
	}

	[System.Runtime.CompilerServices.SpecialName]
	private SpreadsheetGear.Windows.Controls.WorkbookView GetWorkbookView()
	{
		// The view returned here is both the placement target and the object used for the
		// thread-access check.
		return (SpreadsheetGear.Windows.Controls.WorkbookView)this.GetHostView();
	}

	/// <summary>
	/// Returns null when no dictionary exists yet or the cell has no entry.
	/// </summary>
	private CellTooltip FindTooltip(CellReference A_0)
	{
		CellTooltip tooltip;
		if (this.tooltips != null)
		{
			this.tooltips.TryGetValue(A_0, out tooltip);
		}
		else
		{
			tooltip = null;
		}
		return tooltip;
	}

	private void HideTooltip(CellReference A_0)
	{
		CellTooltip tooltip = this.FindTooltip(A_0);
		if (tooltip != null)
		{
			tooltip.Dismiss();
		}
	}
}
