namespace RENNOTIA.Windows.Forms
{
	using SpreadsheetGear;

	/// <summary>
	/// The designer's About box: the product, version and licence state as the engine's licence
	/// check recorded them when the library was loaded.
	/// </summary>
	internal partial class AboutDialog : DialogFormBase
	{
		internal AboutDialog(IWorkbookSet workbookSet)
			: base(workbookSet)
		{
			InitializeComponent();
			Text = "About " + WorkbookHelpers.ProductName;
			labelProduct.Text = CalcEngine.licenseMessage.ToString();
		}
	}
}
