/*
 * Base class for commands that edit a worksheet range and can be undone. BeforeExecute saves the
 * state of ModifiedRange into a PendingChange, and UndoFlags chooses which parts are saved. Undo
 * replays that saved state once and then drops it. UndoSupport is Full only when a subclass
 * returns flags other than None. Around undo and redo the selection moves to ReselectRange, Range
 * or ModifiedRange. Delete and Insert make the saved state the calc engine's change listener while
 * they run. PasteSpecial saves state only when SaveRangeStateForPaste is called.
 */
using System;
using SpreadsheetGear.Commands;
using SpreadsheetGear.Advanced.Cells;

namespace SpreadsheetGear.Commands
{
	public abstract class CommandRange : Command
	{
		private IRange _range;

		/// <summary>
		/// Holds the undo state, and null means there is nothing to undo. It is internal so the
		/// nested commands and the paste path can hand it to the calc engine as change listener.
		/// </summary>
		internal Worksheet2.RangeImpl.PendingChange _rangeState;

		/// <summary>
		/// When set, this range is selected on both undo and redo, whatever Range and ModifiedRange
		/// are.
		/// </summary>
		private IRange _reselectRange;

		private bool _reselectOnUndoRedo;

		public IRange Range
		{
			get
			{
				return this._range;
			}
		}

		public override CommandUndoSupport UndoSupport
		{
			get
			{
				if (this.UndoFlags == CommandRangeUndoFlags.None)
				{
					return CommandUndoSupport.None;
				}
				return CommandUndoSupport.Full;
			}
		}

		protected virtual CommandRangeUndoFlags UndoFlags
		{
			get
			{
				return CommandRangeUndoFlags.None;
			}
		}

		/// <summary>
		/// Needs both a saved state and a range that it still resolves to.
		/// </summary>
		internal override bool HasValidUndoState
		{
			get
			{
				if (this._rangeState != null)
				{
					return this._rangeState.GetRange() != null;
				}
				return false;
			}
		}

		/// <summary>
		/// This is the range whose state is saved and which is selected after redo. Subclasses may
		/// return a different range than the one the command acts on.
		/// </summary>
		internal virtual IRange ModifiedRange
		{
			get
			{
				return this.Range;
			}
		}

		internal bool ReselectOnUndoRedo
		{
			get
			{
				return this._reselectOnUndoRedo;
			}
			set
			{
				this._reselectOnUndoRedo = value;
			}
		}

		internal IRange ReselectRange
		{
			get
			{
				return this._reselectRange;
			}
			set
			{
				this._reselectRange = value;
			}
		}

		/// <summary>
		/// A direct enum cast, so each undo flag bit is passed on as the ApplyOptions bit with the
		/// same numeric value.
		/// </summary>
		internal Worksheet2.RangeImpl.PendingChange.ApplyOptions UndoFlagsToRangeStateFlags
		{
			get
			{
				return (Worksheet2.RangeImpl.PendingChange.ApplyOptions)this.UndoFlags;
			}
		}

		public CommandRange(IRange range)
  : base(range.Worksheet.Workbook)
		{
			this._range = range;
			// Reselection is on unless a caller turns it off.
			this._reselectOnUndoRedo = true;
		}

		/// <summary>
		/// Releases the saved state before the base dispose and nulls it, so a second Dispose skips
		/// it.
		/// </summary>
		public override void Dispose()
		{
			if (this._rangeState != null)
			{
				this._rangeState.Dispose();
				this._rangeState = null;
			}
			base.Dispose();
		}

		/// <summary>
		/// The saved state is applied once and cleared. A redo goes through BeforeExecute, which
		/// saves new state before the command runs again.
		/// </summary>
		protected override bool Undo()
		{
			this._rangeState.ApplyAll();
			this._rangeState = null;
			return true;
		}

		/// <summary>
		/// State is saved before Execute runs, on the first run and on every redo. On redo the
		/// selection moves first to ReselectRange or ModifiedRange.
		/// </summary>
		internal override void BeforeExecute(bool redo)
		{
			base.BeforeExecute(redo);
			this.SaveRangeState();
			if (redo && this.ReselectOnUndoRedo)
			{
				this.GetUndoRedoSelectRange(true).Select();
			}
		}

		/// <summary>
		/// On undo the selection moves to ReselectRange or the original Range before the state is
		/// restored.
		/// </summary>
		internal override void BeforeUndo()
		{
			base.BeforeUndo();
			if (this.ReselectOnUndoRedo)
			{
				this.GetUndoRedoSelectRange(false).Select();
			}
		}

		internal void CheckSingleRange()
		{
			WorkbookHelpers.EnsureSingleArea(this.Range);
		}

		/// <summary>
		/// ReselectRange comes first if it is set. Otherwise undo selects Range and redo selects
		/// ModifiedRange.
		/// </summary>
		internal virtual IRange GetUndoRedoSelectRange(bool redo)
		{
			if (this.ReselectRange != null)
			{
				return this.ReselectRange;
			}
			if (!redo)
			{
				return this.Range;
			}
			return this.ModifiedRange;
		}

		/// <summary>
		/// Saves state only when the manager supports undo and UndoSupport is Full. Commands whose
		/// flags are None, or that report Ignore such as Copy, keep no state.
		/// </summary>
		internal virtual void SaveRangeState()
		{
			if (base.CommandManager.UndoSupported && this.UndoSupport == CommandUndoSupport.Full)
			{
				this._rangeState = new Worksheet2.RangeImpl.PendingChange(this.ModifiedRange, this.UndoFlagsToRangeStateFlags);
			}
		}
		/// <summary>
		/// Its flags cover every part that Range.Clear can remove, so undo puts the whole range
		/// back.
		/// </summary>
		public class Clear : CommandRange
		{
			public override string DisplayText
			{
				get
				{
					return "Clear";
				}
			}

			protected override CommandRangeUndoFlags UndoFlags
			{
				get
				{
					return CommandRangeUndoFlags.Formats | CommandRangeUndoFlags.Values | CommandRangeUndoFlags.Hyperlinks | CommandRangeUndoFlags.MergeState | CommandRangeUndoFlags.Comments | CommandRangeUndoFlags.Validation | CommandRangeUndoFlags.FormatConditions | CommandRangeUndoFlags.AutoFilters;
				}
			}

			public Clear(IRange range)
    : base(range)
			{
			}

			protected override bool Execute()
			{
				base.Range.Clear();
				return true;
			}
		}

		/// <summary>
		/// Only values, hyperlinks and autofilters are saved, because formats stay in place.
		/// </summary>
		public class ClearContents : CommandRange
		{
			public override string DisplayText
			{
				get
				{
					return "Clear";
				}
			}

			protected override CommandRangeUndoFlags UndoFlags
			{
				get
				{
					return CommandRangeUndoFlags.Values | CommandRangeUndoFlags.Hyperlinks | CommandRangeUndoFlags.AutoFilters;
				}
			}

			public ClearContents(IRange range)
    : base(range)
			{
			}

			protected override bool Execute()
			{
				base.Range.ClearContents();
				return true;
			}
		}

		public class ClearFormats : CommandRange
		{
			public override string DisplayText
			{
				get
				{
					return "Clear";
				}
			}

			protected override CommandRangeUndoFlags UndoFlags
			{
				get
				{
					return CommandRangeUndoFlags.Formats | CommandRangeUndoFlags.MergeState | CommandRangeUndoFlags.FormatConditions | CommandRangeUndoFlags.AutoFilters;
				}
			}

			public ClearFormats(IRange range)
    : base(range)
			{
			}

			protected override bool Execute()
			{
				base.Range.ClearFormats();
				return true;
			}
		}

		/// <summary>
		/// Copy changes no cells, so it reports Ignore and saves no state.
		/// </summary>
		public class Copy : CommandRange
		{
			public override string DisplayText
			{
				get
				{
					return "Copy";
				}
			}

			public override CommandUndoSupport UndoSupport
			{
				get
				{
					return CommandUndoSupport.Ignore;
				}
			}

			public Copy(IRange range)
    : base(range)
			{
			}

			protected override bool Execute()
			{
				// EnsureSingleArea runs on Range before the clipboard is touched.
				base.CheckSingleRange();
				ClipboardFormats.CopyRange(base.CommandManagerDelegate, base.Range);
				return true;
			}
		}

		/// <summary>
		/// Saves the same parts as Clear except AutoFilters.
		/// </summary>
		public class Cut : CommandRange
		{
			public override string DisplayText
			{
				get
				{
					return "Cut";
				}
			}

			protected override CommandRangeUndoFlags UndoFlags
			{
				get
				{
					return CommandRangeUndoFlags.Formats | CommandRangeUndoFlags.Values | CommandRangeUndoFlags.Hyperlinks | CommandRangeUndoFlags.MergeState | CommandRangeUndoFlags.Comments | CommandRangeUndoFlags.Validation | CommandRangeUndoFlags.FormatConditions;
				}
			}

			public Cut(IRange range)
    : base(range)
			{
			}

			protected override bool Execute()
			{
				base.CheckSingleRange();
				ClipboardFormats.CutRange(base.CommandManagerDelegate, base.Range);
				return true;
			}
		}

		public class Delete : CommandRange
		{
			private DeleteShiftDirection _shiftDirection;

			private bool _useShift;

			public override string DisplayText
			{
				get
				{
					return "Delete Cells";
				}
			}

			/// <summary>
			/// Row and column info is added only for whole rows or columns. For example, deleting
			/// C:D adds ColumnInfo so column widths can come back on undo.
			/// </summary>
			protected override CommandRangeUndoFlags UndoFlags
			{
				get
				{
					CommandRangeUndoFlags commandRangeUndoFlags = CommandRangeUndoFlags.Formats | CommandRangeUndoFlags.Values | CommandRangeUndoFlags.Hyperlinks | CommandRangeUndoFlags.MergeState | CommandRangeUndoFlags.Comments | CommandRangeUndoFlags.Validation | CommandRangeUndoFlags.FormatConditions | CommandRangeUndoFlags.AutoFilters;
					if (base.Range.IsEntireColumns)
					{
						commandRangeUndoFlags |= CommandRangeUndoFlags.ColumnInfo;
					}
					if (base.Range.IsEntireRows)
					{
						commandRangeUndoFlags |= CommandRangeUndoFlags.RowInfo;
					}
					return commandRangeUndoFlags;
				}
			}

			public Delete(IRange range)
    : base(range)
			{
				this._useShift = false;
			}

			public Delete(IRange range, DeleteShiftDirection shiftDirection)
    : base(range)
			{
				this._shiftDirection = shiftDirection;
				this._useShift = true;
			}

			protected override bool Execute()
			{
				// The saved state listens for engine changes only while cells are deleted. The
				// finally block clears the listener even when Delete throws.
				base.CheckSingleRange();
				(base.Range.WorkbookSet as CalcEngine).SetChangeListener(this._rangeState);
				try
				{
					if (this._useShift)
					{
						base.Range.Delete(this._shiftDirection);
					}
					else
					{
						base.Range.Delete();
					}
				}
				finally
				{
					(base.Range.WorkbookSet as CalcEngine).SetChangeListener(null);
				}
				return true;
			}

			/// <summary>
			/// ShiftCells runs with the same shift settings as the delete, before the base ApplyAll
			/// restores the saved parts.
			/// </summary>
			protected override bool Undo()
			{
				this._rangeState.ShiftCells(this._useShift, this._shiftDirection);
				return base.Undo();
			}
		}

		public class Insert : CommandRange
		{
			private InsertShiftDirection _shiftDirection;

			private bool _useShift;

			public override string DisplayText
			{
				get
				{
					return "Insert Cells";
				}
			}

			/// <summary>
			/// Only formula fixups are saved, because Undo removes the inserted cells itself by
			/// deleting them.
			/// </summary>
			protected override CommandRangeUndoFlags UndoFlags
			{
				get
				{
					return CommandRangeUndoFlags.FormulaFixups;
				}
			}

			public Insert(IRange range)
    : base(range)
			{
				this._useShift = false;
			}

			public Insert(IRange range, InsertShiftDirection shiftDirection)
    : base(range)
			{
				this._shiftDirection = shiftDirection;
				this._useShift = true;
			}

			protected override bool Execute()
			{
				base.CheckSingleRange();
				(base.Range.WorkbookSet as CalcEngine).SetChangeListener(this._rangeState);
				try
				{
					if (this._useShift)
					{
						base.Range.Insert(this._shiftDirection);
					}
					else
					{
						base.Range.Insert();
					}
				}
				finally
				{
					(base.Range.WorkbookSet as CalcEngine).SetChangeListener(null);
				}
				return true;
			}

			/// <summary>
			/// The inserted cells are deleted with the opposite shift. Right becomes Left and any
			/// other direction becomes Up, and no shift gives a plain Delete. The base Undo then
			/// applies the saved formula fixups.
			/// </summary>
			protected override bool Undo()
			{
				if (this._useShift)
				{
					base.Range.Delete((this._shiftDirection == InsertShiftDirection.Right) ? DeleteShiftDirection.Left : DeleteShiftDirection.Up);
				}
				else
				{
					base.Range.Delete();
				}
				return base.Undo();
			}
		}

		/// <summary>
		/// A PasteSpecial with type All, no operation, no skipping of blanks and no transpose.
		/// </summary>
		public class Paste : CommandRange.PasteSpecial
		{
			public override string DisplayText
			{
				get
				{
					return "Paste";
				}
			}

			public Paste(IRange range)
    : base(range, PasteType.All, PasteOperation.None, false, false)
			{
			}
		}

		public class PasteSpecial : CommandRange
		{
			private IRange _clipboardRange;

			private PasteType _pasteType;

			private PasteOperation _pasteOperation;

			private bool _skipBlanks;

			private bool _transpose;

			private IRange _cutRange;

			public override string DisplayText
			{
				get
				{
					return "Paste Special";
				}
			}

			/// <summary>
			/// Depends only on whether SaveRangeStateForPaste saved state, because SaveRangeState
			/// does nothing here.
			/// </summary>
			public override CommandUndoSupport UndoSupport
			{
				get
				{
					if (this._rangeState == null)
					{
						return CommandUndoSupport.None;
					}
					return CommandUndoSupport.Full;
				}
			}

			protected override CommandRangeUndoFlags UndoFlags
			{
				get
				{
					return this.PasteTypeToUndoFlags;
				}
			}

			public PasteSpecial(IRange range, PasteType pasteType, PasteOperation pasteOperation, bool skipBlanks, bool transpose)
    : base(range)
			{
				this._pasteType = pasteType;
				this._pasteOperation = pasteOperation;
				this._skipBlanks = skipBlanks;
				this._transpose = transpose;
			}

			/// <summary>
			/// This method does not set the change listener, but the finally block clears any
			/// listener left by SaveRangeStateForPaste during the paste.
			/// </summary>
			protected override bool Execute()
			{
				base.CheckSingleRange();
				try
				{
					ClipboardFormats.PasteRange(base.CommandManagerDelegate, base.Range, this._pasteType, this._pasteOperation, this._skipBlanks, this._transpose);
				}
				finally
				{
					(base.Range.WorkbookSet as CalcEngine).SetChangeListener(null);
				}
				return true;
			}

			/// <summary>
			/// The state is restored first. If the clipboard still holds the same range object as
			/// when this paste ran, the cut source is set again and undo succeeds. Otherwise all
			/// redos are cleared and false is returned.
			/// </summary>
			protected override bool Undo()
			{
				base.Undo();
				if (this._clipboardRange != null && object.ReferenceEquals(this._clipboardRange, ClipboardFormats.CopiedRange))
				{
					ClipboardFormats.CutSourceRange = this._cutRange;
					return true;
				}
				base.CommandManager.ClearCommandsRedos();
				return false;
			}

			/// <summary>
			/// Left empty so BeforeExecute saves nothing; the state of the actual paste range is
			/// saved later through SaveRangeStateForPaste.
			/// </summary>
			internal override void SaveRangeState()
			{
			}

			/// <summary>
			/// Pasting runs even when undo is not supported. The saved state covers pasteRange, not
			/// Range, and the clipboard and cut ranges are kept for Undo to compare.
			/// </summary>
			internal void SaveRangeStateForPaste(IRange pasteRange, IRange clipboardRange, IRange cutRange)
			{
				this.Pasting(pasteRange);
				if (base.CommandManager.UndoSupported)
				{
					this._rangeState = new Worksheet2.RangeImpl.PendingChange(pasteRange, this.UndoFlagsToRangeStateFlags);
					this._clipboardRange = clipboardRange;
					this._cutRange = cutRange;
					(base.Range.WorkbookSet as CalcEngine).SetChangeListener(this._rangeState);
				}
			}

			protected virtual void Pasting(IRange pasteRange)
			{
			}

			/// <summary>
			/// Each paste type saves only the parts it can change. For example, Values saves values
			/// and hyperlinks, and any type not listed gets the full set.
			/// </summary>
			private CommandRangeUndoFlags PasteTypeToUndoFlags
			{
				get
				{
					switch (this._pasteType)
					{
					case PasteType.ColumnWidths:
					{
						return CommandRangeUndoFlags.ColumnInfo;
					}
					case PasteType.Comments:
					{
						return CommandRangeUndoFlags.Comments;
					}
					case PasteType.Validation:
					{
						return CommandRangeUndoFlags.Validation;
					}
					case PasteType.Formulas:
					case PasteType.Values:
					{
						return CommandRangeUndoFlags.Values | CommandRangeUndoFlags.Hyperlinks;
					}
					case PasteType.FormulasAndNumberFormats:
					case PasteType.ValuesAndNumberFormats:
					{
						return CommandRangeUndoFlags.Formats | CommandRangeUndoFlags.Values | CommandRangeUndoFlags.Hyperlinks | CommandRangeUndoFlags.MergeState;
					}
					case PasteType.Formats:
					{
						return CommandRangeUndoFlags.Formats | CommandRangeUndoFlags.MergeState | CommandRangeUndoFlags.FormatConditions;
					}
					case PasteType.All:
					case PasteType.AllExceptBorders:
					default:
					{
						return CommandRangeUndoFlags.Formats | CommandRangeUndoFlags.Values | CommandRangeUndoFlags.Hyperlinks | CommandRangeUndoFlags.MergeState | CommandRangeUndoFlags.Comments | CommandRangeUndoFlags.Validation | CommandRangeUndoFlags.FormatConditions;
					}
					}
				}
			}
		}
	}
}
