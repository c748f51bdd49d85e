// SpreadsheetWpfConverter's visibility helpers, in their own part so that the message dialog and the
// menu separator build without the rest of the converter (left out: see the project file).
internal partial class SpreadsheetWpfConverter
{
	internal static bool IsVisible(System.Windows.UIElement uiElement)
	{
		return uiElement.Visibility == System.Windows.Visibility.Visible;
	}

	internal static void SetVisible(System.Windows.UIElement uiElement, bool visible)
	{
		// Hidden elements are collapsed, so they also take no layout space.
		SetVisibility(uiElement, visible ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed);
	}

	internal static void SetVisibility(System.Windows.UIElement uiElement, System.Windows.Visibility value)
	{
		if (uiElement.Visibility != value)
			uiElement.Visibility = value;
	}
}
