/*
 * Maps either a selected cell range or a conditional format to a border model that a panel queries
 * and turns into a command. BorderState carries the chosen border settings. Like the alignment
 * models, each border model reaches the selection through its owner's command manager and active
 * validator on every read. BorderState collects color, line style and weight, with flags marking
 * which were set, plus an edge selection. ApplyBorders then writes those settings onto each
 * selected edge of an IBorders.
 */
using SpreadsheetGear;

internal abstract class BorderFormatting
{
  protected BorderFormatting()
  {
  }

  /// <summary>
  /// The base keeps only the owner. Colors, Validator and CommandManager are looked up again on
  /// each access, and the row and column options default to false.
  /// </summary>
  internal abstract class BorderOptions
  {
    private PanelContext _owner;

    internal abstract bool HasBorders { get; }
    internal abstract IBorders Borders { get; }
    internal abstract bool IsBorderSupported { get; }

    internal abstract void CreateCommand(
      out SpreadsheetGear.Commands.Command command,
      out BorderState borderState);

    internal BorderOptions(
      PanelContext owner)
    {
      _owner = owner;
    }

    internal Validator Validator
    {
      get { return CommandManager.ActiveValidator; }
    }

    internal IColors Colors
    {
      get { return Validator.GetColors(); }
    }

    internal SpreadsheetGear.Commands.CommandManager CommandManager
    {
      get { return Owner.GetCommandManager(); }
    }

    internal virtual bool CanApplyToRows
    {
      get { return false; }
    }

    internal virtual bool CanApplyToColumns
    {
      get { return false; }
    }

    internal PanelContext Owner
    {
      get { return _owner; }
    }

    internal class ConditionBorderTarget : BorderOptions
    {
      /// <summary>
      /// HasBorders checks only that a format condition was supplied. Borders reads that
      /// condition's own borders, and the command is built from both the selected range and the
      /// condition.
      /// </summary>
      private IFormatCondition _formatCondition;

      internal ConditionBorderTarget(PanelContext owner, IFormatCondition formatCondition) : base(owner)
      {
        _formatCondition = formatCondition;
      }

      internal override IBorders Borders
      {
        get { return _formatCondition.Borders; }
      }

      internal override bool HasBorders
      {
        get { return _formatCondition != null; }
      }

      internal override bool IsBorderSupported
      {
        get { return Validator.CanFormatCells; }
      }

      internal override void CreateCommand(
        out SpreadsheetGear.Commands.Command command,
        out BorderState borderState)
      {
        CellCommands.BorderFormatConditionCommand borderCommand = new CellCommands.BorderFormatConditionCommand(Range, _formatCondition);
        command = borderCommand;
        borderState = borderCommand.GetBorderState();
      }

      private IRange Range
      {
        get { return Validator.GetSelectedArea(); }
      }
    }

    internal class RangeBorderTarget : BorderOptions
    {
      internal RangeBorderTarget(PanelContext owner) : base(owner)
      {
      }

      internal override bool HasBorders
      {
        get { return HasRange; }
      }

      internal override IBorders Borders
      {
        get { return Range.Borders; }
      }

      internal override bool IsBorderSupported
      {
        get { return Validator.CanFormatCells; }
      }

      internal override bool CanApplyToRows
      {
        // The && reads Range only when a range exists. Example: a 3-row by 1-column selection
        // gives CanApplyToRows true and CanApplyToColumns false, and a single cell gives false for
        // both.
        get { return HasRange && Range.RowCount > 1; }
      }

      internal override bool CanApplyToColumns
      {
        get { return HasRange && Range.ColumnCount > 1; }
      }

      internal override void CreateCommand(
        out SpreadsheetGear.Commands.Command command,
        out BorderState borderState)
      {
        // The command is built on the current selected area, and its border state is returned
        // alongside it.
        CellCommands.BorderCommand borderCommand = new CellCommands.BorderCommand(Range);
        command = borderCommand;
        borderState = borderCommand.GetBorderState();
      }

      private bool HasRange
      {
        get { return Validator.HasRange; }
      }

      private IRange Range
      {
        get { return Validator.GetSelectedArea(); }
      }
    }
  }

  internal class BorderState
  {
    private ColorValue _color;
    private LineStyle _lineStyle;
    private BorderWeight _borderWeight;
    private BorderSelection _edges;
    private BorderFlags _flags;

    internal BorderState()
    {
      _flags = BorderFlags.None;
    }

    internal string CommandName
    {
      get { return "Format Borders"; }
    }

    /// <summary>
    /// Walks the six edges in a fixed order and applies the same settings to each edge whose bit is
    /// set in the edge selection, so with no bits set nothing changes. Example: EdgeLeft |
    /// EdgeRight touches only borders[EdgeLeft] and borders[EdgeRight].
    /// </summary>
    internal void ApplyBorders(IBorders borders)
    {
      if ((_edges & BorderSelection.EdgeLeft) != 0)
        ApplyBorder(borders[BordersIndex.EdgeLeft]);

      if ((_edges & BorderSelection.EdgeTop) != 0)
        ApplyBorder(borders[BordersIndex.EdgeTop]);

      if ((_edges & BorderSelection.EdgeBottom) != 0)
        ApplyBorder(borders[BordersIndex.EdgeBottom]);

      if ((_edges & BorderSelection.EdgeRight) != 0)
        ApplyBorder(borders[BordersIndex.EdgeRight]);

      if ((_edges & BorderSelection.InsideVertical) != 0)
        ApplyBorder(borders[BordersIndex.InsideVertical]);

      if ((_edges & BorderSelection.InsideHorizontal) != 0)
        ApplyBorder(borders[BordersIndex.InsideHorizontal]);
    }

    internal void ApplyBorder(IBorder border)
    {
      // Each border passed in must also implement IBorderWithColor, or this cast throws.
      ApplyBorderFormat((IBorderWithColor)border);
    }

    /// <summary>
    /// Writes only fields whose flag is set, so unset ones keep the border's current value. A line
    /// style of None returns straight away and skips weight and color: a state holding None, a
    /// weight and a color changes only the line style.
    /// </summary>
    internal void ApplyBorderFormat(IBorderWithColor border)
    {
      if (LineStyleDefined)
      {
        border.LineStyle = _lineStyle;
        if (_lineStyle == LineStyle.None)
          return;
      }
      if (BorderWeightDefined)
        border.Weight = _borderWeight;
      if (ColorDefined)
        border.Color2(_color);
    }

    internal void SetColor(ColorValue value)
    {
      _color = value;
      _flags |= BorderFlags.Color;
    }

    internal void SetLineStyle(LineStyle value)
    {
      _lineStyle = value;
      _flags |= BorderFlags.LineStyle;
    }

    internal void SetWeight(BorderWeight value)
    {
      _borderWeight = value;
      _flags |= BorderFlags.Weight;
    }

    internal BorderSelection GetEdges()
    {
      return _edges;
    }

    /// <summary>
    /// Unlike the other setters this raises no flag. ApplyBorders uses the edges directly as their
    /// own bit mask.
    /// </summary>
    internal void SetEdges(BorderSelection value)
    {
      _edges = value;
    }

    private bool ColorDefined
    {
      get { return (_flags & BorderFlags.Color) != 0; }
    }

    private bool LineStyleDefined
    {
      get { return (_flags & BorderFlags.LineStyle) != 0; }
    }

    private bool BorderWeightDefined
    {
      get { return (_flags & BorderFlags.Weight) != 0; }
    }

    /// <summary>
    /// Example: SetColor followed by SetWeight leaves _flags at 1 | 4 = 5, so ApplyBorderFormat
    /// leaves the border's line style untouched.
    /// </summary>
    private enum BorderFlags
    {
      None = 0,
      Color = 1,
      LineStyle = 2,
      Weight = 4,
      All = 255,
    }
  }
}
