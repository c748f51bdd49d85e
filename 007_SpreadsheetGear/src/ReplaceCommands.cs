using System.Collections.Generic;
using SpreadsheetGear;
using SpreadsheetGear.Commands;

/// <summary>
/// Commands of the find and replace dialog and of the workbook explorer that change the workbook set
/// as a whole: replacing text across ranges and sheets, and adding or opening a workbook.
/// </summary>
internal abstract class ReplaceCommands
{
	/// <summary>
	/// Replaces text in each range (whole sheets for Replace All). Undo puts back the used cells of
	/// every range and the selection the command started from.
	/// </summary>
	internal class ReplaceCommand : Command
	{
		private readonly List<IRange> ranges;
		private readonly IRange selection;
		private readonly IRange activeCell;
		private readonly string what;
		private readonly string replacement;
		private readonly LookAt lookAt;
		private readonly SearchOrder searchOrder;
		private readonly bool matchCase;
		private List<Worksheet2.RangeImpl.PendingChange> undoStates;

		internal ReplaceCommand(List<IRange> ranges, IRange selection, IRange activeCell, string what, string replacement, LookAt lookAt, SearchOrder searchOrder, bool matchCase)
			: base(activeCell.Worksheet.Workbook)
		{
			this.ranges = ranges;
			this.selection = selection;
			this.activeCell = activeCell;
			this.what = what;
			this.replacement = replacement;
			this.lookAt = lookAt;
			this.searchOrder = searchOrder;
			this.matchCase = matchCase;
		}

		public override string DisplayText
		{
			get { return "Replace"; }
		}

		public override CommandUndoSupport UndoSupport
		{
			get { return CommandUndoSupport.Full; }
		}

		internal override bool HasValidUndoState
		{
			get { return undoStates != null; }
		}

		/// <summary>
		/// True when at least one cell changed.
		/// </summary>
		protected override bool Execute()
		{
			int count = 0;
			for (int i = 0; i < ranges.Count; i++)
				count += ranges[i].Replace(what, replacement, lookAt, searchOrder, matchCase);
			return count > 0;
		}

		internal override void BeforeExecute(bool redo)
		{
			base.BeforeExecute(redo);
			DisposeUndoStates();
			if (!CommandManager.UndoSupported)
				return;
			undoStates = new List<Worksheet2.RangeImpl.PendingChange>();
			for (int i = 0; i < ranges.Count; i++)
			{
				IRange used = ranges[i].Intersect(ranges[i].Worksheet.UsedRange);
				if (used != null)
					undoStates.Add(new Worksheet2.RangeImpl.PendingChange(used, (Worksheet2.RangeImpl.PendingChange.ApplyOptions)CommandRangeUndoFlags.Values));
			}
		}

		protected override bool Undo()
		{
			for (int i = 0; i < undoStates.Count; i++)
				undoStates[i].ApplyAll();
			DisposeUndoStates();
			selection.Worksheet.Select();
			selection.Select();
			activeCell.Activate();
			return true;
		}

		public override void Dispose()
		{
			DisposeUndoStates();
			base.Dispose();
		}

		private void DisposeUndoStates()
		{
			if (undoStates == null)
				return;
			for (int i = 0; i < undoStates.Count; i++)
				undoStates[i].Dispose();
			undoStates = null;
		}
	}

	/// <summary>
	/// Adds a new workbook to the set, or opens the named file into it. Opening a file cannot be
	/// undone; the workbook is closed like any other.
	/// </summary>
	internal class AddWorkbookCommand : Command
	{
		private readonly IWorkbookSet workbookSet;
		private readonly string filename;

		internal AddWorkbookCommand(IWorkbookSet workbookSet, string filename)
			: base(workbookSet)
		{
			this.workbookSet = workbookSet;
			this.filename = filename;
		}

		public override string DisplayText
		{
			get { return filename == null ? "New Workbook" : "Open"; }
		}

		internal string FileName
		{
			get { return filename; }
		}

		protected override bool Execute()
		{
			IWorkbook workbook = filename == null ? workbookSet.Workbooks.Add() : workbookSet.Workbooks.Open(filename);
			Init(workbook);
			return true;
		}
	}
}
