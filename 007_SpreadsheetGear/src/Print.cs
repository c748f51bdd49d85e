using System.Windows.Forms;

/// <summary>
/// The designer's Buy Now item, offered only once the evaluation has ended: the evaluation message
/// the engine holds, in a message box. It changes nothing.
/// </summary>
internal static class Print
{
	internal static void ShowBuyNowDialog()
	{
		MessageBox.Show(Form.ActiveForm, CalcEngine.evaluationExpiredMessage, CalcEngine.licenseMessage.ToString(), MessageBoxButtons.OK, MessageBoxIcon.Information);
	}
}
