using System;
using System.ComponentModel;
using System.Windows.Forms;

/// <summary>
/// Asks for a workbook password: once to unprotect, or twice, typed again to confirm, to set one. A
/// validation handler may reject the password typed, which keeps the dialog open.
/// </summary>
internal partial class PasswordDialog : Form
{
	private ValidationHandler validationHandler;

	internal PasswordDialog()
	{
		InitializeComponent();
	}

	/// <summary>
	/// Sets the prompt above the password box.
	/// </summary>
	internal void ᜁ(string prompt)
	{
		labelPassword.Text = prompt;
	}

	/// <summary>
	/// Whether the password must be typed a second time.
	/// </summary>
	internal void ᜀ(bool confirm)
	{
		labelConfirm.Visible = confirm;
		textBoxConfirm.Visible = confirm;
	}

	internal void ᜀ(ValidationHandler handler)
	{
		validationHandler = handler;
	}

	/// <summary>
	/// True when a password was typed.
	/// </summary>
	internal bool ᜄ()
	{
		return textBoxPassword.Text.Length > 0;
	}

	internal string ᜆ()
	{
		return textBoxPassword.Text;
	}

	internal void ᜇ()
	{
		Dispose();
	}

	private void OK_Click(object sender, EventArgs e)
	{
		errorProvider.Clear();
		if (textBoxConfirm.Visible && textBoxConfirm.Text != textBoxPassword.Text)
		{
			errorProvider.SetError(textBoxConfirm, "The passwords do not match.");
			textBoxConfirm.Focus();
			return;
		}
		if (validationHandler != null)
		{
			ValidatingEventArgs args = new ValidatingEventArgs(textBoxPassword.Text);
			validationHandler(this, args);
			if (args.Cancel)
			{
				errorProvider.SetError(textBoxPassword, "The password you supplied is not correct.");
				textBoxPassword.SelectAll();
				textBoxPassword.Focus();
				return;
			}
		}
		DialogResult = DialogResult.OK;
		Close();
	}
}

/// <summary>
/// Checks a password typed in the password dialog; setting Cancel rejects it.
/// </summary>
internal delegate void ValidationHandler(object sender, ValidatingEventArgs e);

internal class ValidatingEventArgs : CancelEventArgs
{
	private readonly string password;

	internal ValidatingEventArgs(string password)
	{
		this.password = password;
	}

	/// <summary>
	/// The password typed.
	/// </summary>
	internal string ᜀ()
	{
		return password;
	}
}
