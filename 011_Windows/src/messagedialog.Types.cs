// The message box enums of the spreadsheet library (010 SpreadsheetUiHelpers.Types.cs: DialogChoice,
// LookupOptions, MessageIcon, DefaultButton), declared here with the same names and values while the
// library's internal types are not built; the project builds this file only without SpreadsheetPending,
// where the library's own copies stand.

/// <summary>
/// A dialog's answer; the values are those of System.Windows.Forms.DialogResult.
/// </summary>
internal enum DialogChoice
{
    None = 0,
    OK = 1,
    Cancel = 2,
    Abort = 3,
    Retry = 4,
    Ignore = 5,
    Yes = 6,
    No = 7,
}

/// <summary>
/// The buttons of a message box; the values are those of MessageBoxButtons.
/// </summary>
internal enum LookupOptions
{
    OK = 0,
    OKCancel = 1,
    AbortRetryIgnore = 2,
    YesNoCancel = 3,
    YesNo = 4,
    RetryCancel = 5,
}

/// <summary>
/// The icon of a message box; the values are those of MessageBoxIcon.
/// </summary>
internal enum MessageIcon
{
    None = 0,
    Error = 16,
    Question = 32,
    Warning = 48,
    Information = 64,
}

/// <summary>
/// The default button of a message box; the values are those of MessageBoxDefaultButton.
/// </summary>
internal enum DefaultButton
{
    Button1 = 0,
    Button2 = 256,
    Button3 = 512,
}
