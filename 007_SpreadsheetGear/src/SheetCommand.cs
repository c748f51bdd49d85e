/*
 * Defines sheet-level commands that each act on the single sheet passed to their constructor. The
 * base class keeps that sheet and hands its workbook to Command. Each nested class stores its
 * arguments, supplies a DisplayText label and an UndoSupport value, and does its work in Execute.
 * Execute returns true when the change was made and false when the user declines a confirmation.
 */
using SpreadsheetGear;
using SpreadsheetGear.Advanced.Cells;
using SpreadsheetGear.Commands;

abstract class SheetCommand : Command
{
	private ISheet _sheet;

	/// <summary>
	/// The base call reads sheet.Workbook, so a null sheet throws before _sheet is assigned.
	/// </summary>
	internal SheetCommand(ISheet sheet)
		: base(sheet.Workbook)
	{
		_sheet = sheet;
	}

	/// <summary>
	/// Gets the ISheet this command was initialized with.
	/// </summary>
	protected ISheet GetSheet() { return _sheet; }

	internal class CopySheetCommand : SheetCommand
	{
		private ISheet _destSheet;
		private ISheet _before;
		private bool _doBefore;

		/// <summary>
		/// _before is the anchor sheet, and doBefore chooses whether the copy is placed before or
		/// after it.
		/// </summary>
		internal CopySheetCommand(ISheet sheet, ISheet before, bool doBefore)
			: base(sheet)
		{
			_before = before;
			_doBefore = doBefore;
		}

		public override string DisplayText
		{
			get { return "Copy Sheet"; }
		}

		public override CommandUndoSupport UndoSupport
		{
			get { return CommandUndoSupport.Ignore; }
		}

		protected override bool Execute()
		{
			// The sheet returned by CopyBefore or CopyAfter is kept in _destSheet.
			_destSheet = _doBefore ? GetSheet().CopyBefore(_before) : GetSheet().CopyAfter(_before);
			return true;
		}
	}

	internal class DeleteSheetCommand : SheetCommand
	{
		internal DeleteSheetCommand(ISheet sheet)
			: base(sheet)
		{
		}

		public override string DisplayText
		{
			get { return "Delete Sheet"; }
		}

		public override CommandUndoSupport UndoSupport
		{
			get { return CommandUndoSupport.None; }
		}

		protected override bool Execute()
		{
			// The sheet is deleted only when the confirmation returns SheetState.Value1. Any other
			// answer leaves it in place and returns false.
			if(ShowConfirmationWithEvent("This sheet will be permanently deleted from the workbook.", ConfirmationEvent.Left) == SheetState.Value1)
			{
				GetSheet().Delete();
				return true;
			}
			return false;
		}
	}

	internal class SetTabColorCommand : SheetCommand
	{
		private ColorValue _color;

		internal SetTabColorCommand(ISheet sheet, ColorValue color)
			: base(sheet)
		{
			_color = color;
		}

		public override string DisplayText
		{
			get { return "Format Tab Color"; }
		}

		public override CommandUndoSupport UndoSupport
		{
			get { return CommandUndoSupport.Ignore; }
		}

		protected override bool Execute()
		{
			((ISheetLayout)GetSheet().Tab).SelectedTab(_color);
			return true;
		}
	}

	internal class MoveSheetCommand : SheetCommand
	{
		private ISheet _destSheet;
		private ISheet _before;
		private bool _doBefore;

		/// <summary>
		/// Takes the same arguments as CopySheetCommand: an anchor sheet and a flag that chooses
		/// MoveBefore or MoveAfter.
		/// </summary>
		internal MoveSheetCommand(ISheet sheet, ISheet before, bool doBefore)
			: base(sheet)
		{
			_before = before;
			_doBefore = doBefore;
		}

		public override string DisplayText
		{
			get { return "Move Sheet"; }
		}

		public override CommandUndoSupport UndoSupport
		{
			get { return CommandUndoSupport.None; }
		}

		protected override bool Execute()
		{
			_destSheet = _doBefore ? GetSheet().MoveBefore(_before) : GetSheet().MoveAfter(_before);
			return true;
		}
	}

	internal class RenameSheetCommand : SheetCommand
	{
		private string _name;

		internal RenameSheetCommand(ISheet sheet, string name)
			: base(sheet)
		{
			_name = name;
		}
		public override string DisplayText
		{
			get { return "Rename Sheet"; }
		}

		public override CommandUndoSupport UndoSupport
		{
			get { return CommandUndoSupport.Ignore; }
		}

		protected override bool Execute()
		{
			GetSheet().Name = _name;
			return true;
		}
	}

	internal class SetVisibilityCommand : SheetCommand
	{
		private SheetVisibility _visibility;

		internal SetVisibilityCommand(ISheet sheet, SheetVisibility visibility)
			: base(sheet)
		{
			_visibility = visibility;
		}

		public override string DisplayText
		{
			get
			{
				// A visibility value not listed here falls back to the "Sheet Visible" label.
				switch(_visibility)
				{
					case SheetVisibility.Visible: return "Sheet Visible";
					case SheetVisibility.Hidden: return "Sheet Hidden";
					case SheetVisibility.VeryHidden: return "Sheet Very Hidden";
				}
				return "Sheet Visible";
			}
		}

		public override CommandUndoSupport UndoSupport
		{
			get { return CommandUndoSupport.None; }
		}

		protected override bool Execute()
		{
			// The || short-circuits, so only VeryHidden shows a confirmation. Visible and Hidden
			// are applied at once, and a declined confirmation returns false without changing the
			// sheet.
			if(_visibility != SheetVisibility.VeryHidden || ShowConfirmationWithEvent("Making the sheet very hidden will make it inaccessible from the user interface.", ConfirmationEvent.Left) == SheetState.Value1)
			{
				GetSheet().Visible = _visibility;
				return true;
			}
			return false;
		}
	}
}
