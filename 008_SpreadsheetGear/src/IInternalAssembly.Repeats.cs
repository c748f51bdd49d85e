// IMenuItem repeats CheckableItem (007 ViewTypes.cs: the same nine members), the copy that is built.

//****************************************************************
#region internal interface IMenuItem

internal interface IMenuItem
{
	object Icon { get; set; }
	bool IsChecked { get; set; }
	bool IsEnabled { get; set; }
	/// <summary>
	/// IsVisible has no setter; visibility is changed through Hidden, whose argument is the
	/// opposite of the resulting IsVisible.
	/// </summary>
	bool IsVisible { get; }
	void Hidden(bool hidden);
	string Name { get; set; }
	object Tag { get; set; }
	string Text { get; set; }
	void AddSubItems(IMenuItem[] children);
}

#endregion

// IRunnable (Start = find, Stop = replace) repeats IDialogManagerFind (010 WorkbookDesigner.Types.cs:
// FindDialog, ReplaceDialog), the copy that is built; its name is taken by 007 Interfaces.cs IRunnable.

//****************************************************************
#region internal interface IRunnable

internal interface IRunnable
{
	void Start();
	void Stop();
}

#endregion
