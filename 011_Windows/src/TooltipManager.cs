/*
 * Keeps one tooltip per view key, creating it on the first show and reusing it after that. Each
 * tooltip is placed to the left of the workbook view, with its horizontal offset widened by the
 * measured content width. A dispatcher timer hides it once the given duration has passed. One key
 * can be hidden, or all of them when the context is not focused. Release detaches every tooltip
 * and drops the dictionary and the owner.
 */
using SpreadsheetGear.Windows.Controls;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;

internal partial class TooltipManager : IWorkbookHandler
{
	private partial class DelayedTooltip : ToolTip
	{
		internal DelayedTooltip(TooltipManager owner)
		{
			this.owner = owner;
			timer = new DispatcherTimer();
			timer.Tick += OnTimerTick;
			base.Closed += OnClosed;
		}

		internal void Detach()
		{
			// Handlers are unhooked and the tooltip hidden only on the view's owning thread, but
			// the timer and owner references are dropped either way.
			if (IsOnOwnerThread())
			{
				base.Closed -= OnClosed;
				if (GetTimer() != null)
				{
					GetTimer().Tick -= OnTimerTick;
				}
				Hide();
			}
			timer = null;
			owner = null;
		}

		internal void Hide()
		{
			// Stopping the timer first keeps a pending tick from running after an explicit hide;
			// clearing the target releases the view reference.
			StopTimer();
			base.IsOpen = false;
			PlacementTarget = null;
		}

		internal void Show(string title, string text, UIElement target, int horizontalOffset, int verticalOffset, int duration)
		{
			Size size;
			base.Content = CreateContent(title, text, out size);
			PlacementTarget = target;
			base.Placement = PlacementMode.Left;
			// For example, content 80 wide with an offset of 4 gives a horizontal offset of 84.
			base.HorizontalOffset = size.Width + (double)horizontalOffset;
			base.VerticalOffset = verticalOffset;
			base.IsOpen = true;
			// The interval is in milliseconds and is set before the timer starts; for example, a
			// duration of 3000 hides the tooltip after three seconds.
			GetTimer().Interval = TimeSpan.FromMilliseconds(duration);
			StartTimer();
		}

		private bool HasTimer()
		{
			return GetTimer() != null;
		}

		private DispatcherTimer GetTimer()
		{
			return timer;
		}

		private TooltipManager GetOwner()
		{
			return owner;
		}

		private WorkbookView GetWorkbookView()
		{
			return GetOwner().GetWorkbookView();
		}

		private bool IsOnOwnerThread()
		{
			return GetWorkbookView().CheckAccessEx();
		}

		private UIElement CreateContent(string title, string text, out Size size)
		{
			// The margin is applied around the panel and added twice to each measured dimension: a
			// desired size of 100 by 30 becomes 104 by 34.
			int margin = 2;
			bool hasTitle = !string.IsNullOrEmpty(title);
			bool hasText = !string.IsNullOrEmpty(text);
			StackPanel stackPanel = new StackPanel();
			stackPanel.Margin = new Thickness(margin);
			if (hasTitle)
			{
				TextBlock textBlock = new TextBlock();
				textBlock.FontWeight = FontWeights.Bold;
				textBlock.Text = title;
				stackPanel.Children.Add(textBlock);
			}
			if (hasText)
			{
				TextBlock textBlock2 = new TextBlock();
				// When a bold title is present, the text starts with a newline, which leaves a gap
				// line below the title.
				textBlock2.Text = (hasTitle ? ("\n" + text) : text);
				stackPanel.Children.Add(textBlock2);
			}
			// Measuring with infinite bounds yields the panel's natural size without wrapping, and
			// that size feeds the offset used in Show.
			stackPanel.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
			Size desiredSize = stackPanel.DesiredSize;
			size = new Size(desiredSize.Width + (double)(margin * 2), desiredSize.Height + (double)(margin * 2));
			return stackPanel;
		}

		private void StartTimer()
		{
			if (HasTimer())
			{
				GetTimer().Start();
			}
		}

		private void StopTimer()
		{
			if (HasTimer())
			{
				GetTimer().Stop();
			}
		}

		private void OnTimerTick(object sender, EventArgs e)
		{
			Hide();
		}

		private void OnClosed(object sender, RoutedEventArgs e)
		{
			// Stops the timer when the tooltip closes by some other route, so a later tick does
			// not hide it a second time.
			StopTimer();
		}
	}

	internal TooltipManager(ToolbarContext context)
	{
		owner = context;
	}

	void IWorkbookHandler.Release()
	{
		if (HasTooltips())
		{
			foreach (ViewKey item in tooltips.Keys)
			{
				DelayedTooltip tooltip = FindTooltip(item);
				if (tooltip != null)
				{
					tooltip.Detach();
				}
			}
			// After this, FindTooltip returns null for every key.
			tooltips = null;
		}
		owner = null;
	}

	void IWorkbookHandler.HideTooltip(ViewKey key)
	{
		Hide(key);
	}

	void IWorkbookHandler.HideAllIfUnfocused()
	{
		// The context must implement IFocusable; tooltips are hidden only while it is unfocused.
		if (HasTooltips() && !((IFocusable)GetContext()).IsFocused)
		{
			foreach (ViewKey item in tooltips.Keys)
			{
				Hide(item);
			}
		}
	}

	void IWorkbookHandler.ShowTooltip(ViewKey key, TooltipKind kind, string title, string text, int horizontalOffset, int verticalOffset, int duration, bool immediate)
	{
		DelayedTooltip tooltip = FindTooltip(key);
		// Both the dictionary and the tooltip are created lazily, so the first show of each key
		// adds a new entry.
		if (tooltip == null)
		{
			tooltip = new DelayedTooltip(this);
			if (tooltips == null)
			{
				tooltips = new Dictionary<ViewKey, DelayedTooltip>();
			}
			tooltips.Add(key, tooltip);
		}
		tooltip.Show(title, text, GetWorkbookView(), horizontalOffset, verticalOffset, duration);
	}

	private bool HasTooltips()
	{
		if (tooltips != null)
		{
			return tooltips.Count > 0;
		}
		return false;
	}

	private ToolbarContext GetContext()
	{
		return owner;
	}

	private WorkbookView GetWorkbookView()
	{
		return (WorkbookView)GetContext();
	}

	private DelayedTooltip FindTooltip(ViewKey key)
	{
		// Returns null when no dictionary exists yet or the key was never shown.
		DelayedTooltip value;
		if (tooltips != null)
		{
			tooltips.TryGetValue(key, out value);
		}
		else
		{
			value = null;
		}
		return value;
	}

	private void Hide(ViewKey key)
	{
		DelayedTooltip tooltip = FindTooltip(key);
		if (tooltip != null)
		{
			tooltip.Hide();
		}
	}
}
