using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using SpreadsheetGear;
using SpreadsheetGear.Windows.Forms;

/// <summary>
/// The context as the workbook designer and the explorers use it: the designer it reports to, the
/// files it opens, saves and closes, and the dialogs and explorers it shows.
/// </summary>
internal partial class PanelContext
{
	private IInternalWorkbookDesigner designer;
	private bool application;
	private int closingCount;
	private ContextMenuItems contextMenuItems;

	/// <summary>
	/// Whether the context serves a stand-alone application, which opens its start-up files and
	/// closes every workbook when it exits.
	/// </summary>
	internal void Init(bool application)
	{
		this.application = application;
	}

	/// <summary>
	/// The designer the context reports to; null detaches it.
	/// </summary>
	internal void Init(IInternalWorkbookDesigner designer)
	{
		this.designer = designer;
	}

	internal bool IsApplication
	{
		get { return application; }
	}

	/// <summary>
	/// True while workbooks are being closed, so that a second close request does not start over.
	/// </summary>
	internal bool IsExiting
	{
		get { return closingCount > 0; }
	}

	internal IWorkbookView ActiveWorkbookView
	{
		get { return designer != null ? designer.ActiveWorkbookView : activeWindow as IWorkbookView; }
	}

	internal ContextMenuItems ContextMenuItems
	{
		get
		{
			if (contextMenuItems == null)
				contextMenuItems = new ContextMenuItems(this);
			return contextMenuItems;
		}
	}

	/// <summary>
	/// The active view changed: it becomes the window the commands and panels act on, and the open
	/// dialogs are told.
	/// </summary>
	internal void FireStateChanged(IWorkbookView view, bool pending)
	{
		global::IWorkbookWindow window = view as global::IWorkbookWindow;
		if (window != null)
			activeWindow = window;
		dialogManager.OnStateChanged(view, new StateChangedEventArgs(null, pending ? ToggleState.Value0 : ToggleState.Value1));
	}

	private void FireDesignerEvent(EventInfo.Type type, IWorkbook workbook)
	{
		if (designer != null)
			designer.EventFired(this, new EventInfo(type, workbook));
	}

	private LinkData linkData;

	/// <summary>
	/// Reads and builds hyperlink addresses for the hyperlink panel and commands.
	/// </summary>
	internal LinkData GetLinkData()
	{
		if (linkData == null)
			linkData = new LinkData();
		return linkData;
	}

	/// <summary>
	/// How the set writes references, and so column labels: letters in A1 style, numbers in R1C1.
	/// </summary>
	internal ReferenceStyle GetNameFormat()
	{
		return workbookSet.ReferenceStyle;
	}

	#region workbooks

	/// <summary>
	/// Adds a blank workbook (no file name) or opens the file, through the command manager. A file
	/// opened in place of the untouched start-up workbook closes that one.
	/// </summary>
	internal ReplaceCommands.AddWorkbookCommand NewWorkbook(string filename, out bool executed)
	{
		ReplaceCommands.AddWorkbookCommand command = new ReplaceCommands.AddWorkbookCommand(workbookSet, filename);
		executed = GetCommandManager().Execute(command);
		if (executed)
		{
			if (filename != null && designer != null)
				designer.RemoveStartupWorkbook();
			FireDesignerEvent(EventInfo.Type.WorkbookLoaded, command.Workbook);
		}
		return command;
	}

	/// <summary>
	/// Closes the workbook, first offering to save its changes. False when the user cancels or the
	/// save does not happen.
	/// </summary>
	internal bool CloseWorkbook(IWorkbook workbook)
	{
		closingCount++;
		BeginUpdate();
		try
		{
			if (workbook.IsModified)
			{
				DialogChoice choice = SpreadsheetUiHelpers.ShowMessageBox("Do you want to save the changes you made to '" + workbook.Name + "'?", Application.ProductName, LookupOptions.YesNoCancel);
				if (choice == DialogChoice.Cancel)
					return false;
				if (choice == DialogChoice.Yes)
				{
					SaveWorkbook(workbook, false, false);
					if (workbook.IsModified)
						return false;
				}
			}
			FireDesignerEvent(EventInfo.Type.WorkbookSetClosing, workbook);
			workbook.Close();
			FireDesignerEvent(EventInfo.Type.WorkbookSetClose, null);
			return true;
		}
		finally
		{
			EndUpdate();
			closingCount--;
		}
	}

	/// <summary>
	/// Saves to the workbook's own file, or asks for a file when there is none or saveAs is set;
	/// with password set the file gets a password asked for after the file.
	/// </summary>
	internal void SaveWorkbook(IWorkbook workbook, bool saveAs, bool password)
	{
		try
		{
			if (!saveAs && Path.IsPathRooted(workbook.FullName))
			{
				BeginUpdate();
				try
				{
					workbook.Save();
				}
				finally
				{
					EndUpdate();
				}
				FireDesignerEvent(EventInfo.Type.WorkbookSaved, workbook);
				return;
			}
			SpreadsheetUiHelpers.ShowSaveFileDialog(new System.ComponentModel.CancelEventHandler(SaveFileOk), workbook.FullName, new SaveRequest(workbook, password));
		}
		catch (Exception e)
		{
			ReportError(e);
		}
	}

	/// <summary>
	/// The save file dialog's OK: the format follows the filter chosen (the order of the dialog's
	/// filter list). A failed save keeps the dialog open.
	/// </summary>
	private void SaveFileOk(object sender, CancelEventArgs e)
	{
		SaveFileDialog dialog = (SaveFileDialog)sender;
		SaveRequest request = (SaveRequest)dialog.Tag;
		FileFormat[] formats = new FileFormat[] { FileFormat.OpenXMLWorkbook, FileFormat.OpenXMLWorkbookMacroEnabled, FileFormat.Excel8, FileFormat.UnicodeText, FileFormat.CSV };
		FileFormat format = formats[Math.Max(0, Math.Min(formats.Length, dialog.FilterIndex) - 1)];
		string password = null;
		if (request.password)
		{
			using (PasswordDialog passwordDialog = new PasswordDialog())
			{
				passwordDialog.ᜁ("&Password to open:");
				if (passwordDialog.ShowDialog() != DialogResult.OK)
				{
					e.Cancel = true;
					return;
				}
				password = passwordDialog.ᜄ() ? passwordDialog.ᜆ() : null;
			}
		}
		BeginUpdate();
		try
		{
			if (password != null)
				request.workbook.SaveAs(dialog.FileName, format, password);
			else
				request.workbook.SaveAs(dialog.FileName, format);
		}
		catch (Exception ex)
		{
			ReportError(ex);
			e.Cancel = true;
			return;
		}
		finally
		{
			EndUpdate();
		}
		FireDesignerEvent(EventInfo.Type.WorkbookSaved, request.workbook);
	}

	private class SaveRequest
	{
		internal readonly IWorkbook workbook;
		internal readonly bool password;

		internal SaveRequest(IWorkbook workbook, bool password)
		{
			this.workbook = workbook;
			this.password = password;
		}
	}

	/// <summary>
	/// The defined names the name box lists for the active window's workbook: sheet names of its
	/// active sheet and workbook names, sorted; hidden names only when asked for.
	/// </summary>
	internal List<string> ᜄ(bool includeHidden)
	{
		List<string> names = new List<string>();
		IWorkbookWindow window = activeWindow;
		if (window == null || window.ActiveWorkbook == null)
			return names;
		BeginUpdate();
		try
		{
			AddNames(names, window.ActiveWorkbook.Names, includeHidden);
			IWorksheet worksheet = window.ActiveSheet as IWorksheet;
			if (worksheet != null)
				AddNames(names, worksheet.Names, includeHidden);
		}
		finally
		{
			EndUpdate();
		}
		names.Sort(StringComparer.CurrentCultureIgnoreCase);
		return names;
	}

	private static void AddNames(List<string> list, INames names, bool includeHidden)
	{
		foreach (IName name in names)
		{
			if ((includeHidden || name.Visible) && name.RefersToRange != null && !list.Contains(name.Name))
				list.Add(name.Name);
		}
	}

	#endregion workbooks

	#region dialogs and explorers

	/// <summary>
	/// Shows the modeless dialog or explorer of the type, owned by owner: the one already open, or a
	/// new one made for the workbook set.
	/// </summary>
	internal IDialogManagerDialog ShowDialog(object owner, Type type)
	{
		return ShowForm(owner, type, null) as IDialogManagerDialog;
	}

	/// <summary>
	/// As ShowDialog(owner, type), for the dialog with that name (its class name).
	/// </summary>
	internal IDialogForm ShowDialog(object owner, string name)
	{
		return ShowDialog(owner, name, null);
	}

	/// <summary>
	/// As ShowDialog(owner, name), with the request the dialog reads its target from; modal when the
	/// request allows it.
	/// </summary>
	internal IDialogForm ShowDialog(object owner, string name, EditCommandFactory request)
	{
		Type type = FindDialogType(name);
		return type == null ? null : ShowForm(owner, type, request);
	}

	/// <summary>
	/// A dialog a command has shown before it goes on (a validation alert): modal over the active
	/// window; the dialog keeps the answer.
	/// </summary>
	internal SheetState ShowDialog(ᜍ dialog)
	{
		return dialog.Show(activeWindow as IWin32Window);
	}

	internal IDialogForm ShowWorkbookExplorer(object owner, object target, string focusControlName, bool expand, bool edit)
	{
		return ShowForm(owner, typeof(WorkbookExplorer), EditCommandFactory.CreateNode(target, focusControlName, expand, edit, true, false));
	}

	internal IDialogForm ShowRangeExplorer(object owner, object target, string focusControlName, bool expand, bool edit)
	{
		return ShowForm(owner, typeof(RangeExplorer), EditCommandFactory.CreateNode(target, focusControlName, expand, edit, true, false));
	}

	internal IDialogForm ShowShapeExplorer(object owner, object target, string focusControlName, bool expand, bool edit)
	{
		return ShowForm(owner, typeof(ShapeExplorer), EditCommandFactory.CreateNode(target, focusControlName, expand, edit, true, false));
	}

	private IDialogForm ShowForm(object owner, Type type, EditCommandFactory request)
	{
		IDialogForm dialog = dialogManager.Find(type);
		if (dialog == null)
			dialog = (IDialogForm)Activator.CreateInstance(type, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, new object[] { workbookSet }, null);
		if (request != null)
			dialog.SetFormSettings(request);
		Form form = (Form)dialog;
		if (form.Visible)
			dialog.ActivateDialog();
		else if (request != null && request.CanShowModal())
			form.ShowDialog(owner as IWin32Window);
		else
			form.Show(owner as IWin32Window);
		return dialog;
	}

	/// <summary>
	/// The form class of this library with the name, that shows itself for a workbook set.
	/// </summary>
	private static Type FindDialogType(string name)
	{
		foreach (Type type in typeof(PanelContext).Assembly.GetTypes())
			if (type.Name == name && typeof(Form).IsAssignableFrom(type) && typeof(IDialogForm).IsAssignableFrom(type) && !type.IsAbstract)
				return type;
		return null;
	}

	#endregion dialogs and explorers
}

internal partial class DialogManager
{
	internal IDialogForm Find(Type type)
	{
		foreach (IDialogForm dialog in dialogs)
			if (dialog.GetType() == type && !((Form)dialog).IsDisposed)
				return dialog;
		return null;
	}

	/// <summary>
	/// The names of the modeless dialogs open now, so the designer can open them again next time.
	/// </summary>
	internal string[] GetModelessDialogs()
	{
		List<string> names = new List<string>();
		foreach (IDialogForm dialog in dialogs)
		{
			Form form = dialog as Form;
			if (form != null && form.Visible && !form.Modal && !names.Contains(dialog.GetDialogName()))
				names.Add(dialog.GetDialogName());
		}
		return names.ToArray();
	}

	internal void SetModelessDialogs(object owner, string[] names)
	{
		if (names == null)
			return;
		for (int i = 0; i < names.Length; i++)
			context.ShowDialog(owner, names[i]);
	}
}
