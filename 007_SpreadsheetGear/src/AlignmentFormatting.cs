/*
 * Adapts three kinds of selection (a cell range, one chart element and the text frame of a shape
 * range) to one alignment model that a panel can read and turn into a command. Each model reaches
 * the live selection through its owner's command manager and that manager's active validator on
 * every property read, so values follow the current selection rather than a stored copy. The base
 * class supplies neutral defaults (centered, not wrapped, not merged, not supported), and
 * subclasses override only the settings their target has. CreateCommand returns a command together
 * with the AlignmentState taken from that same command, and that state's flags record which fields
 * hold a set value.
 */
using SpreadsheetGear;
using SpreadsheetGear.Shapes;

internal abstract class AlignmentFormatting
{
  protected AlignmentFormatting()
  {
  }

  /// <summary>
  /// Every member that reads the selection follows the chain Owner, then GetCommandManager, then
  /// ActiveValidator, and nothing along it is cached in the model.
  /// </summary>
  internal abstract class AlignmentModelBase
  {
    private PanelContext _owner;

    /// <summary>
    /// In the subclasses, CanApply asks whether a target of that kind is present. CanApplyAll asks
    /// the validator whether that kind may be formatted, either in addition to CanApply or in place
    /// of it.
    /// </summary>
    internal abstract bool CanApply { get; }
    internal abstract bool CanApplyAll { get; }
    /// <summary>
    /// For cells and charts the value comes straight from the target. The shape model converts its
    /// text frame orientation to a rotation angle first.
    /// </summary>
    internal abstract int Orientation { get; }
    internal abstract bool OrientationDefined { get; }

    /// <summary>
    /// Both outputs come from one command object: the state is read from the command just built, so
    /// the two describe the same target.
    /// </summary>
    internal abstract void CreateCommand(
      out SpreadsheetGear.Commands.Command command,
      out AlignmentState alignmentState);

    internal AlignmentModelBase(
      PanelContext owner)
    {
      _owner = owner;
    }

    /// <summary>
    /// False here. The cell and shape models override it to true, and the chart model keeps false.
    /// </summary>
    internal virtual bool HasCellLayout
    {
      get { return false; }
    }

    /// <summary>
    /// This is resolved again on each access, so a change of active validator between two reads is
    /// seen at once.
    /// </summary>
    internal Validator Validator
    {
      get { return CommandManager.ActiveValidator; }
    }

    internal SpreadsheetGear.Commands.CommandManager CommandManager
    {
      get { return Owner.GetCommandManager(); }
    }

    /// <summary>
    /// The base returns centered with HorizontalAlignmentDefined false, so a model that doesn't
    /// override these reports no known value.
    /// </summary>
    internal virtual HAlign HorizontalAlignment
    {
      get { return HAlign.Center; }
    }

    internal virtual bool HorizontalAlignmentDefined
    {
      get { return false; }
    }

    /// <summary>
    /// The base, chart and shape models offer ExplicitHorizontalAlignments. Only the cell model
    /// widens the list to AllHorizontalAlignments.
    /// </summary>
    internal virtual HAlign[] HorizontalAlignmentOptions
    {
      get { return WorkbookHelpers.ExplicitHorizontalAlignments; }
    }

    internal virtual bool MergeCells
    {
      get { return false; }
    }

    internal virtual bool MergeCellsDefined
    {
      get { return false; }
    }

    /// <summary>
    /// Only the cell model overrides this to true.
    /// </summary>
    internal virtual bool CanMergeCells
    {
      get { return false; }
    }

    internal virtual bool SupportsOrientation
    {
      get { return false; }
    }

    internal PanelContext Owner
    {
      get { return _owner; }
    }

    internal virtual VAlign VerticalAlignment
    {
      get { return VAlign.Center; }
    }

    internal virtual bool VerticalAlignmentDefined
    {
      get { return false; }
    }

    /// <summary>
    /// This is not virtual, so every model offers the same vertical list.
    /// </summary>
    internal VAlign[] VerticalAlignmentOptions
    {
      get { return WorkbookHelpers.VerticalAlignments; }
    }

    internal virtual bool WrapText
    {
      get { return false; }
    }

    internal virtual bool WrapTextDefined
    {
      get { return false; }
    }

    /// <summary>
    /// Only the cell model turns this on. The shape model overrides the alignment values, but it
    /// keeps the base values for wrap, merge and SupportsOrientation.
    /// </summary>
    internal virtual bool SupportsWrapText
    {
      get { return false; }
    }

    /// <summary>
    /// Works on one chart element through a ChartFormatProvider and exposes only orientation. Every
    /// orientation read goes through TryGetOrientation.
    /// </summary>
    internal class ChartAlignmentTarget : AlignmentModelBase
    {
      private ChartFormatProvider _provider;

      internal ChartAlignmentTarget(PanelContext owner, ChartFormatProvider provider) : base(owner)
      {
        _provider = provider;
      }

      /// <summary>
      /// Builds the provider from the element, then uses the same path as the provider overload.
      /// </summary>
      internal ChartAlignmentTarget(PanelContext owner, ChartElementId element) : this(owner, ChartFormatProvider.Create(element))
      {
      }

      /// <summary>
      /// Applying is possible only when the provider reports an orientation for the current chart,
      /// so it is false whenever no chart is present.
      /// </summary>
      internal override bool CanApply
      {
        get { return HasOrientation; }
      }

      internal override bool CanApplyAll
      {
        get { return Validator.CanFormatCharts && CanApply; }
      }

      /// <summary>
      /// Orientation and OrientationDefined each call TryGetOrientation separately and keep only
      /// one of its outputs. With no chart they fall back to 0 and false.
      /// </summary>
      internal override int Orientation
      {
        get
        {
          int orientation;
          bool defined;
          TryGetOrientation(out orientation, out defined);
          return orientation;
        }
      }

      internal override bool OrientationDefined
      {
        get
        {
          int orientation;
          bool defined;
          TryGetOrientation(out orientation, out defined);
          return defined;
        }
      }

      internal override bool SupportsOrientation
      {
        get { return true; }
      }

      internal override void CreateCommand(
        out SpreadsheetGear.Commands.Command command,
        out AlignmentState alignmentState)
      {
        // The command receives the chart that the validator returns at the moment of this call,
        // along with the provider held since construction.
        ChartCommand.ChartAlignmentCommand alignmentCommand = new ChartCommand.ChartAlignmentCommand(Chart, _provider);
        command = alignmentCommand;
        alignmentState = alignmentCommand.GetAlignmentState();
      }

      private SpreadsheetGear.Charts.IChart Chart
      {
        get { return Validator.GetChart(); }
      }

      private bool HasChart
      {
        get { return Validator.HasChart; }
      }

      private bool HasOrientation
      {
        get
        {
          int orientation;
          bool defined;
          return TryGetOrientation(out orientation, out defined);
        }
      }

      /// <summary>
      /// Checks HasChart before touching Chart, so the provider is asked only about a chart that
      /// exists. On the no-chart path both outputs are zeroed because out parameters must be
      /// assigned. Example: with no chart selected it returns false, 0 and false, so CanApply is
      /// false and the panel sees orientation 0 as undefined.
      /// </summary>
      private bool TryGetOrientation(out int orientation, out bool defined)
      {
        if (HasChart)
          return _provider.TryGetOrientation(Chart, out orientation, out defined);

        orientation = 0;
        defined = false;
        return false;
      }
    }

    /// <summary>
    /// Cell-range model. Every value and its Defined flag come from the validator's selected area,
    /// fetched again on each read.
    /// </summary>
    internal class AlignmentModel : AlignmentModelBase
    {
      internal AlignmentModel(PanelContext owner) : base(owner)
      {
      }

      internal override bool HasCellLayout
      {
        get { return true; }
      }

      internal override bool CanApply
      {
        // Reports whether the validator has a range. The value properties below read the selected
        // area without checking this themselves.
        get { return Validator.HasRange; }
      }

      internal override bool CanApplyAll
      {
        // Depends only on the validator's cell-formatting permission and not on HasRange, unlike
        // the chart model, which also requires CanApply.
        get { return Validator.CanFormatCells; }
      }

      internal override HAlign HorizontalAlignment
      {
        get { return Range.HorizontalAlignment; }
      }

      internal override bool HorizontalAlignmentDefined
      {
        get { return Range.HorizontalAlignmentDefined; }
      }

      internal override HAlign[] HorizontalAlignmentOptions
      {
        get { return WorkbookHelpers.AllHorizontalAlignments; }
      }

      internal override bool MergeCells
      {
        get { return Range.MergeCells; }
      }

      internal override bool MergeCellsDefined
      {
        get { return Range.MergeCellsDefined; }
      }

      internal override bool CanMergeCells
      {
        get { return true; }
      }

      internal override int Orientation
      {
        get { return Range.Orientation; }
      }

      internal override bool OrientationDefined
      {
        get { return Range.OrientationDefined; }
      }

      internal override bool SupportsOrientation
      {
        get { return true; }
      }

      internal override VAlign VerticalAlignment
      {
        get { return Range.VerticalAlignment; }
      }

      internal override bool VerticalAlignmentDefined
      {
        get { return Range.VerticalAlignmentDefined; }
      }

      internal override bool WrapText
      {
        get { return Range.WrapText; }
      }

      internal override bool WrapTextDefined
      {
        get { return Range.WrapTextDefined; }
      }

      internal override bool SupportsWrapText
      {
        get { return true; }
      }

      internal override void CreateCommand(
        out SpreadsheetGear.Commands.Command command,
        out AlignmentState alignmentState)
      {
        // The cell format command is built on the selected range, and its format state is returned
        // as the alignment state.
        CellCommands.CellFormatCommand2 formatCommand = new CellCommands.CellFormatCommand2(Range);
        command = formatCommand;
        alignmentState = formatCommand.GetFormatState();
      }

      /// <summary>
      /// Evaluated on each use, so two value reads can see different ranges if the selection
      /// changes between them.
      /// </summary>
      private IRange Range
      {
        get { return Validator.GetSelectedArea(); }
      }
    }

    /// <summary>
    /// Reads alignment through the TextFrame of the validator's shape range.
    /// </summary>
    internal class ShapeAlignmentTarget : AlignmentModelBase
    {
      internal ShapeAlignmentTarget(PanelContext owner) : base(owner)
      {
      }

      internal override bool HasCellLayout
      {
        get { return true; }
      }

      internal override bool CanApply
      {
        // Needs both shapes in the selection and Flag0 set in the shape flags. If either is
        // missing the result is false, and the && skips the flag read when there are no shapes.
        get { return Validator.HasShapes && (Validator.GetShapeFlags() & ReadFlags2.Flag0) != 0; }
      }

      internal override bool CanApplyAll
      {
        get { return Validator.CanFormatShapes; }
      }

      internal override HAlign HorizontalAlignment
      {
        get { return ShapeRange.TextFrame.HorizontalAlignment; }
      }

      internal override bool HorizontalAlignmentDefined
      {
        get { return ShapeRange.TextFrame.HorizontalAlignmentDefined; }
      }

      internal override int Orientation
      {
        // Converted with AutoShapeGeometry.ToRotationAngle, so this model reports an angle rather
        // than the text frame's own orientation value.
        get { return AutoShapeGeometry.ToRotationAngle(ShapeRange.TextFrame.Orientation); }
      }

      internal override bool OrientationDefined
      {
        get { return ShapeRange.TextFrame.OrientationDefined; }
      }

      internal override VAlign VerticalAlignment
      {
        get { return ShapeRange.TextFrame.VerticalAlignment; }
      }

      internal override bool VerticalAlignmentDefined
      {
        get { return ShapeRange.TextFrame.VerticalAlignmentDefined; }
      }

      internal override void CreateCommand(
        out SpreadsheetGear.Commands.Command command,
        out AlignmentState alignmentState)
      {
        ShapeTextCommands.ShapeAlignmentCommand alignmentCommand = new ShapeTextCommands.ShapeAlignmentCommand(ShapeRange);
        command = alignmentCommand;
        alignmentState = alignmentCommand.GetAlignmentState();
      }

      private IShapeRange ShapeRange
      {
        get { return Validator.GetShapeRange(); }
      }
    }
  }

  /// <summary>
  /// Records a partial set of alignment settings. Each setter stores its value and raises its flag,
  /// and the matching Has method tests that flag, so a caller can tell an untouched field from one
  /// set to its default value. Flags are only ever added and nothing here clears them, so a field
  /// stays marked for the life of the object.
  /// </summary>
  internal class AlignmentState
  {
    private HAlign _horizontalAlignment;
    private VAlign _verticalAlignment;
    private bool _wrapText;
    private bool _mergeCells;
    private int _orientation;
    private AlignmentFlags _flags;

    internal AlignmentState()
    {
      // Starts with no flags, so every Has method returns false until its setter runs.
      _flags = AlignmentFlags.None;
    }

    internal string CommandName
    {
      get { return "Format Alignment"; }
    }

    /// <summary>
    /// Returns the stored value whether or not it was set. An unset field holds default(HAlign), so
    /// check HasHorizontalAlignment first; the other getters behave the same way.
    /// </summary>
    internal HAlign GetHorizontalAlignment()
    {
      return _horizontalAlignment;
    }

    internal void SetHorizontalAlignment(HAlign value)
    {
      _horizontalAlignment = value;
      _flags |= AlignmentFlags.HorizontalAlignment;
    }

    internal bool HasHorizontalAlignment()
    {
      return (_flags & AlignmentFlags.HorizontalAlignment) != 0;
    }

    internal VAlign GetVerticalAlignment()
    {
      return _verticalAlignment;
    }

    internal void SetVerticalAlignment(VAlign value)
    {
      _verticalAlignment = value;
      _flags |= AlignmentFlags.VerticalAlignment;
    }

    internal bool HasVerticalAlignment()
    {
      return (_flags & AlignmentFlags.VerticalAlignment) != 0;
    }

    internal bool GetMergeCells()
    {
      return _mergeCells;
    }

    internal void SetMergeCells(bool value)
    {
      _mergeCells = value;
      _flags |= AlignmentFlags.MergeCells;
    }

    internal bool HasMergeCells()
    {
      return (_flags & AlignmentFlags.MergeCells) != 0;
    }

    internal int GetOrientation()
    {
      return _orientation;
    }

    internal void SetOrientation(int value)
    {
      _orientation = value;
      _flags |= AlignmentFlags.Orientation;
    }

    internal bool HasOrientation()
    {
      return (_flags & AlignmentFlags.Orientation) != 0;
    }

    internal bool GetWrapText()
    {
      return _wrapText;
    }

    internal void SetWrapText(bool value)
    {
      _wrapText = value;
      _flags |= AlignmentFlags.WrapText;
    }

    internal bool HasWrapText()
    {
      return (_flags & AlignmentFlags.WrapText) != 0;
    }

    /// <summary>
    /// One bit per field, so the flags combine with |= without overlapping. Example: after
    /// SetWrapText and SetOrientation, _flags is 4 | 16 = 20, so HasWrapText and HasOrientation are
    /// true and the other Has methods return false.
    /// </summary>
    private enum AlignmentFlags
    {
      None = 0,
      HorizontalAlignment = 1,
      VerticalAlignment = 2,
      WrapText = 4,
      MergeCells = 8,
      Orientation = 16,
      All = 65535,
    }
  }
}
