/*
 * Defines commands that change workbook options, worksheet options and defined names for the
 * workbook panel, the worksheet panel, the standard width dialog and the workbook explorer. Each
 * command stores its target and new values when it is constructed. It applies them only when
 * Execute runs, and every Execute returns true. None of them records undo state. The Command base
 * always receives the workbook the change belongs to, which for the worksheet commands is the
 * sheet's own workbook.
 */
using SpreadsheetGear;
using SpreadsheetGear.Commands;

/// <summary>
/// Commands on a workbook's options that the workbook panel runs.
/// </summary>
internal static class WorkbookCommands
{
	/// <summary>
	/// Holds the flag from construction; Execute assigns it to the workbook. The current value is
	/// never read first, so running the command with the value already set still counts as a
	/// successful run.
	/// </summary>
	internal class SetPrecisionCommand : Command
	{
		private IWorkbook _workbook;
		private bool _precisionAsDisplayed;

		internal SetPrecisionCommand(IWorkbook workbook, bool precisionAsDisplayed)
			: base(workbook)
		{
			_workbook = workbook;
			_precisionAsDisplayed = precisionAsDisplayed;
		}

		public override string DisplayText { get { return "Precision As Displayed"; } }

		public override CommandUndoSupport UndoSupport { get { return CommandUndoSupport.None; } }

		protected override bool Execute()
		{
			_workbook.PrecisionAsDisplayed = _precisionAsDisplayed;
			return true;
		}
	}

	/// <summary>
	/// Execute sets structure protection first and window protection second, from the two flags
	/// given at construction. Both are always assigned, so clearing one while keeping the other
	/// means passing the current value of the other.
	/// </summary>
	internal class SetStructureProtectionCommand : Command
	{
		private IWorkbook _workbook;
		private bool _protectStructure;
		private bool _protectWindows;

		internal SetStructureProtectionCommand(IWorkbook workbook, bool protectStructure, bool protectWindows)
			: base(workbook)
		{
			_workbook = workbook;
			_protectStructure = protectStructure;
			_protectWindows = protectWindows;
		}

		public override string DisplayText { get { return "Protect Workbook"; } }

		public override CommandUndoSupport UndoSupport { get { return CommandUndoSupport.None; } }

		protected override bool Execute()
		{
			_workbook.ProtectStructure = _protectStructure;
			_workbook.ProtectWindows = _protectWindows;
			return true;
		}
	}
}

/// <summary>
/// Commands on a worksheet's options that the worksheet panel and the standard width dialog run.
/// </summary>
internal static class WorksheetCommands
{
	/// <summary>
	/// Sets or clears the sheet's contents protection. The Command base gets the sheet's workbook,
	/// so the command belongs to that workbook's command stream.
	/// </summary>
	internal class SetProtectContentsCommand : Command
	{
		private IWorksheet _worksheet;
		private bool _protectContents;

		internal SetProtectContentsCommand(IWorksheet worksheet, bool protectContents)
			: base(worksheet.Workbook)
		{
			_worksheet = worksheet;
			_protectContents = protectContents;
		}

		public override string DisplayText { get { return "Protect Sheet"; } }

		public override CommandUndoSupport UndoSupport { get { return CommandUndoSupport.None; } }

		protected override bool Execute()
		{
			_worksheet.ProtectContents = _protectContents;
			return true;
		}
	}

	/// <summary>
	/// The width of the columns whose width is not set (the standard width dialog).
	/// </summary>
	internal class SetStandardWidthCommand : Command
	{
		private IWorksheet _worksheet;
		private double _width;

		/// <summary>
		/// The width is handed unchanged to StandardWidth when the command runs; any range rule is
		/// whatever that property enforces.
		/// </summary>
		internal SetStandardWidthCommand(IWorksheet worksheet, double width)
			: base(worksheet.Workbook)
		{
			_worksheet = worksheet;
			_width = width;
		}

		public override string DisplayText { get { return "Standard Width"; } }

		public override CommandUndoSupport UndoSupport { get { return CommandUndoSupport.None; } }

		protected override bool Execute()
		{
			_worksheet.StandardWidth = _width;
			return true;
		}
	}
}

/// <summary>
/// Commands on defined names that the workbook explorer runs.
/// </summary>
internal static class WorksheetNameCommands
{
	/// <summary>
	/// Adds a name to the collection, workbook or worksheet scoped, that refers to the range; the
	/// name is the first of Name1, Name2, ... the collection does not hold yet.
	/// </summary>
	internal class AddNameCommand : Command
	{
		private INames _names;
		private IRange _range;
		private IName _name;

		internal AddNameCommand(IWorkbook workbook, INames names, IRange range)
			: base(workbook)
		{
			_names = names;
			_range = range;
		}

		public override string DisplayText { get { return "Add Name"; } }

		public override CommandUndoSupport UndoSupport { get { return CommandUndoSupport.None; } }

		internal IName GetName() { return _name; }

		protected override bool Execute()
		{
			// Counts up from 1 until the indexer finds no name. For example, with Name1 and Name2
			// taken, the new name is Name3, and a gap is reused: with only Name2 taken, Name1 is
			// chosen.
			int number = 1;
			while (_names["Name" + number] != null)
				number++;
			// A null range gives a name whose formula is #REF!. Otherwise the formula is the
			// range's absolute A1 address, with the external form requested by the fourth
			// argument.
			string refersTo = _range == null ? "=#REF!" : "=" + _range.GetAddress(true, true, ReferenceStyle.A1, true, null);
			// The added name is kept so that GetName returns it after the command has run; before
			// Execute it is null.
			_name = _names.Add("Name" + number, refersTo);
			return true;
		}
	}

	internal class DeleteNameCommand : Command
	{
		private IName _name;

		internal DeleteNameCommand(IWorkbook workbook, IName name)
			: base(workbook)
		{
			_name = name;
		}

		public override string DisplayText { get { return "Delete Name"; } }

		public override CommandUndoSupport UndoSupport { get { return CommandUndoSupport.None; } }

		protected override bool Execute()
		{
			// Deletes the name given at construction. Nothing is kept to restore it, in line with
			// the command's lack of undo support.
			_name.Delete();
			return true;
		}
	}

	internal class RenameNameCommand : Command
	{
		private IName _name;
		private string _newName;

		internal RenameNameCommand(IWorkbook workbook, IName name, string newName)
			: base(workbook)
		{
			_name = name;
			_newName = newName;
		}

		public override string DisplayText { get { return "Rename Name"; } }

		public override CommandUndoSupport UndoSupport { get { return CommandUndoSupport.None; } }

		protected override bool Execute()
		{
			// Renames by assigning Name, so whatever that setter does with an invalid or already
			// used name applies here too.
			_name.Name = _newName;
			return true;
		}
	}
}
