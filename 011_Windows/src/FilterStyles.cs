using System.Windows;
using System.Windows.Controls;

/// <summary>
/// Style, visual-state and focus helpers the WPF controls share.
/// </summary>
internal static class FilterStyles
{
	/// <summary>
	/// Enters the first of the states that the control's template defines; the later names are
	/// fallbacks. With none of them defined, the control stays in its current state.
	/// </summary>
	internal static void GoToState(Control control, bool useTransitions, string[] stateNames)
	{
		for (int i = 0; i < stateNames.Length; i++)
		{
			if (VisualStateManager.GoToState(control, stateNames[i], useTransitions))
				return;
		}
	}

	/// <summary>
	/// A null style clears the element's own style, so the default style of its type applies.
	/// </summary>
	internal static void ApplyStyle(FrameworkElement element, Style style)
	{
		if (style == null)
			element.ClearValue(FrameworkElement.StyleProperty);
		else if (element.Style != style)
			element.Style = style;
	}

	internal static bool HasFocus(System.Windows.UIElement element)
	{
		return element.IsKeyboardFocused;
	}

	internal static bool ContainsFocus(System.Windows.UIElement element)
	{
		return element.IsKeyboardFocusWithin;
	}

	internal static void Focus(System.Windows.UIElement element)
	{
		element.Focus();
	}
}
