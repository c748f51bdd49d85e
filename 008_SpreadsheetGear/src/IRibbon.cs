/*
 * Defines enums that name workbook actions, window and worksheet-window actions and view modes,
 * plus ResizeFlags, a [Flags] bit set for anchoring, centering and stretching.
 */
using System;
using SpreadsheetGear;
using SpreadsheetGear.Shapes;

#region internal enum WorkbookAction

/// <summary>
/// Members take implicit values from 0, so Save is 0 and Unprotect is 7.
/// </summary>
internal enum WorkbookAction
{
	Save,
	SaveAs,
	Close,
	Open,
	New,
	Print,
	Protect,
	Unprotect,
}

#endregion

//****************************************************************
#region internal enum WorkbookFlag

internal enum WorkbookFlag
{
	/// <summary>
	/// WorkbookFlag has a single member, Default, whose value is 0.
	/// </summary>
	Default,
}

#endregion

//****************************************************************
#region internal enum ViewMode

internal enum ViewMode
{
	Normal,
	Maximized,
	Minimized,
	Hidden,
}

#endregion

//****************************************************************
#region internal enum WorkbookWindowAction

internal enum WorkbookWindowAction
{
	Show,
	Hide,
	Minimize,
	Maximize,
	Restore,
	Activate,
}

#endregion

//****************************************************************
#region internal enum WorksheetWindowAction

internal enum WorksheetWindowAction
{
	Show,
	Hide,
	Freeze,
	Unfreeze,
	SplitHorizontal,
	SplitVertical,
	Zoom,
	ScrollTo,
	Select,
}
#endregion

//****************************************************************
#region internal enum ResizeFlags

[Flags]
internal enum ResizeFlags
{
	/// <summary>
	/// Standard is 7, the bits of Left, Top and Right combined. Horizontal is 6, the bits of Top
	/// and Right, so a test like (flags &amp; Horizontal) != 0 is also true for Standard.
	/// </summary>
	Standard = (1 << 0) | (1 << 1) | (1 << 2),
	Horizontal = (1 << 1) | (1 << 2),
	Left = (1 << 0),
	Top = (1 << 1),
	Right = (1 << 2),
	Bottom = (1 << 3),
	Center = (1 << 4),
	Middle = (1 << 5),
	Stretch = (1 << 6),
}

#endregion
