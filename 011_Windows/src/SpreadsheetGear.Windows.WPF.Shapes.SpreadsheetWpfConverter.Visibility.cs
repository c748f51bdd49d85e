// SpreadsheetWpfConverter's visibility helpers, in their own part so that the message dialog builds
// before the rest of the converter (which needs the spreadsheet library's internal types).
internal partial class SpreadsheetWpfConverter
{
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
