/*
 * Shows a modal message box in a WPF window and returns the user's choice. ShowMessage creates the
 * dialog and calls Initialize, which sets the owner, text and title, an optional 32-pixel icon,
 * which buttons are visible and which one gets focus. ShowDialog then blocks until the window
 * closes, and the stored choice is returned. Each button handler and the Escape key record a
 * choice before closing. OnClosing turns a close with no recorded choice into Cancel.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

internal partial class MessageDialog : Window
{
	private Button initialFocusButton;

	private DialogChoice result;

	/// <summary>
	/// Result is read only after ShowDialog returns, by which time OnClosing has replaced a None
	/// choice with Cancel.
	/// </summary>
	internal static DialogChoice ShowMessage(Window owner, string message, string title, LookupOptions buttons, MessageIcon icon, DefaultButton defaultButton)
	{
		MessageDialog w = new MessageDialog();
		w.Initialize(owner, message, title, buttons, icon, defaultButton);
		w.ShowDialog();
		return w.Result;
	}

	public MessageDialog()
	{
		this.InitializeComponent();
	}

	protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
	{
		base.OnClosing(e);
		// Closing by any route other than a button or Escape leaves Result at None, for example
		// the window's own close button. Mapping it to Cancel means callers never receive None.
		if (this.Result == DialogChoice.None)
		{
			this.Result = DialogChoice.Cancel;
		}
	}

	protected override void OnKeyDown(KeyEventArgs e)
	{
		base.OnKeyDown(e);
		System.Windows.Input.Key r = e.Key;
		if (r == System.Windows.Input.Key.Escape)
		{
			this.CloseWithCancel();
			e.Handled = true;
		}
	}

	private Button InitialFocusButton
	{
		get
		{
			return this.initialFocusButton;
		}
		set
		{
			this.initialFocusButton = value;
		}
	}

	private DialogChoice Result
	{
		get
		{
			return this.result;
		}
		set
		{
			this.result = value;
		}
	}

	private void Initialize(Window owner, string message, string title, LookupOptions buttons, MessageIcon icon, DefaultButton defaultButton)
	{
		base.Owner = owner;
		this.MessageText.Text = message;
		this.Title = title;
		Image image;
		switch (icon)
		{
		case MessageIcon.Error:
			image = IconLoader.LoadImage("alertStop_Image.png");
			break;
		case MessageIcon.Warning:
			image = IconLoader.LoadImage("alertWarn_Image.png");
			break;
		case MessageIcon.Information:
			image = IconLoader.LoadImage("alertInfo_Image.png");
			break;
		default:
			image = null;
			break;
		}
		// With no icon, IconHost gets null content and stays empty.
		if (image != null)
		{
			image.Width = 32.0;
			image.Height = 32.0;
		}
		this.IconHost.Content = image;
		// In order, the flags control visibility of OK, Retry, Yes, No and Cancel, and each starts
		// hidden.
		bool flag = false;
		bool flag2 = false;
		bool flag3 = false;
		bool flag4 = false;
		bool flag5 = false;
		switch (buttons)
		{
		case LookupOptions.OKCancel:
			flag = (flag5 = true);
			// Only Button1 picks the first button; any other DefaultButton value focuses Cancel.
			// For example, OKCancel with Button2 focuses Cancel.
			this.InitialFocusButton = (defaultButton == DefaultButton.Button1) ? this.OkButton : this.CancelButton;
			break;
		case LookupOptions.RetryCancel:
			flag2 = (flag5 = true);
			this.InitialFocusButton = (defaultButton == DefaultButton.Button1) ? this.RetryButton : this.CancelButton;
			break;
		case LookupOptions.YesNo:
			flag3 = (flag4 = true);
			this.InitialFocusButton = (defaultButton == DefaultButton.Button1) ? this.YesButton : this.NoButton;
			break;
		case LookupOptions.YesNoCancel:
			flag3 = (flag4 = (flag5 = true));
			// Button2 focuses No and Button3 focuses Cancel. Anything else, Button1 included,
			// focuses Yes.
			switch (defaultButton)
			{
			case DefaultButton.Button2:
				this.InitialFocusButton = this.NoButton;
				break;
			case DefaultButton.Button3:
				this.InitialFocusButton = this.CancelButton;
				break;
			default:
				this.InitialFocusButton = this.YesButton;
				break;
			}
			break;
		// Any other LookupOptions value shows OK alone and focuses it, ignoring defaultButton.
		default:
			flag = true;
			this.InitialFocusButton = this.OkButton;
			break;
		}
		SpreadsheetWpfConverter.SetVisible(this.OkButton, flag);
		SpreadsheetWpfConverter.SetVisible(this.RetryButton, flag2);
		SpreadsheetWpfConverter.SetVisible(this.YesButton, flag3);
		SpreadsheetWpfConverter.SetVisible(this.NoButton, flag4);
		SpreadsheetWpfConverter.SetVisible(this.CancelButton, flag5);
	}

	private void OnDialogLoaded(object sender, RoutedEventArgs e)
	{
		// This relies on Initialize having set InitialFocusButton before the window loads, as
		// ShowMessage guarantees.
		this.InitialFocusButton.Focus();
	}

	private void OkButton_Click(object sender, RoutedEventArgs e)
	{
		this.CloseWithOk();
	}

	private void RetryButton_Click(object sender, RoutedEventArgs e)
	{
		this.CloseWithRetry();
	}

	private void YesButton_Click(object sender, RoutedEventArgs e)
	{
		this.CloseWithYes();
	}

	private void NoButton_Click(object sender, RoutedEventArgs e)
	{
		this.CloseWithNo();
	}

	private void CancelButton_Click(object sender, RoutedEventArgs e)
	{
		this.CloseWithCancel();
	}

	private void CloseWithOk()
	{
		this.Result = DialogChoice.OK;
		base.Close();
	}

	private void CloseWithRetry()
	{
		this.Result = DialogChoice.Retry;
		base.Close();
	}

	private void CloseWithYes()
	{
		this.Result = DialogChoice.Yes;
		base.Close();
	}

	private void CloseWithNo()
	{
		this.Result = DialogChoice.No;
		base.Close();
	}

	private void CloseWithCancel()
	{
		this.Result = DialogChoice.Cancel;
		base.Close();
	}
}
