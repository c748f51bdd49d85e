/*
 * Describes what a fill-formatting command acts on and the fill settings it writes. A
 * ShapeSelection subclass, one for a chart element and one for shapes, asks the host's active
 * validator whether there is a target and whether formatting is allowed. It also reads the current
 * fill with its automatic and defined state, and builds a command together with a CommandTarget
 * taken from that command. Whichever Set method was called last on the CommandTarget picks a mode
 * and the flags that gate optional fields, and Apply later writes those settings onto an
 * IFillFormat.
 */
using System.Collections.Generic;
using SpreadsheetGear;
using SpreadsheetGear.Commands;
using SpreadsheetGear.Shapes;
using SpreadsheetGear.Charts;

internal abstract class FillCommandContainer
{
  /// <summary>
  /// Base for the two kinds of fill target; it holds only the host and resolves everything else
  /// through it on each call.
  /// </summary>
  internal abstract class ShapeSelection
  {
    private PanelContext host;

    [System.Runtime.CompilerServices.SpecialName]
    internal abstract bool HasTarget();

    [System.Runtime.CompilerServices.SpecialName]
    internal abstract bool CanExecute();

    internal abstract void CreateCommand(out Command command, out FillCommandContainer.CommandTarget target);

    internal abstract void GetFillFormat(
      out IFillFormat fill,
      out bool isAutomatic,
      out bool isDefined);

    internal ShapeSelection(PanelContext host)
    {
      this.host = host;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal Validator Validator()
    {
      // Re-read on every call, so results follow whichever validator is active at that moment
      // rather than one captured at construction.
      return this.CommandManager().ActiveValidator;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal virtual bool IsChartFill()
    {
      return false;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal CommandManager CommandManager()
    {
      return this.Host().GetCommandManager();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal PanelContext Host()
    {
      return this.host;
    }

    internal class ChartFillCommand : FillCommandContainer.ShapeSelection
    {
      private ChartFormatProvider formatProvider;

      internal ChartFillCommand(PanelContext host, ChartFormatProvider formatProvider)
        : base(host)
      {
        this.formatProvider = formatProvider;
      }

      /// <summary>
      /// Builds the format provider from the element id, then defers to the other constructor.
      /// </summary>
      internal ChartFillCommand(PanelContext host, ChartElementId element)
        : this(host, ChartFormatProvider.Create(element))
      {
      }

      [System.Runtime.CompilerServices.SpecialName]
      internal override bool IsChartFill()
      {
        return true;
      }

      [System.Runtime.CompilerServices.SpecialName]
      internal override bool HasTarget()
      {
        return this.HasChartFormat();
      }

      [System.Runtime.CompilerServices.SpecialName]
      internal override bool CanExecute()
      {
        // Needs both formatting permission and a chart format; the permission check runs first and
        // short-circuits.
        return this.Validator().CanFormatCharts && this.HasTarget();
      }

      internal override void CreateCommand(out Command command, out FillCommandContainer.CommandTarget target)
      {
        // The chart and its format are resolved now, and the target handed back comes from this
        // command's Options.
        ChartCommand.FillFormatCommand chartCommand = new ChartCommand.FillFormatCommand(this.GetChart(), this.GetChartFormat());
        command = chartCommand;
        target = chartCommand.Options;
      }

      internal override void GetFillFormat(out IFillFormat fill, out bool isAutomatic, out bool isDefined)
      {
        // Expects HasTarget to be true: with no chart the format is null and reading Fill throws.
        IChartFormat format = this.GetChartFormat();
        fill = format.Fill;
        bool fillDefined;

        // A wrapper reports its own automatic and fill-defined state.
        if (format is CellFormat2.ChartFormatWrapper)
        {
          CellFormat2.ChartFormatWrapper wrapper = (CellFormat2.ChartFormatWrapper)format;
          isAutomatic = wrapper.IsAutomatic();
          fillDefined = wrapper.IsFillDefined();
        }
        else
        {
          // Any other format must be a CellFormat2 or the cast throws; its fill is then counted as
          // defined.
          isAutomatic = ((CellFormat2)format).IsAutomatic();
          fillDefined = true;
        }

        // All three must hold; for example, a defined wrapper fill whose type is defined but whose
        // visibility is not gives false.
        isDefined = fillDefined && fill.TypeDefined && fill.VisibleDefined;
      }

      [System.Runtime.CompilerServices.SpecialName]
      private IChartFormat GetChartFormat()
      {
        // Returns null when the validator has no chart, which is what HasChartFormat tests.
        return !this.HasChart() ? (IChartFormat)null : this.formatProvider.GetFormat(this.GetChart());
      }

      [System.Runtime.CompilerServices.SpecialName]
      private IChart GetChart()
      {
        return this.Validator().GetChart();
      }

      [System.Runtime.CompilerServices.SpecialName]
      private bool HasChartFormat()
      {
        return this.GetChartFormat() != null;
      }

      [System.Runtime.CompilerServices.SpecialName]
      private bool HasChart()
      {
        return this.Validator().HasChart;
      }
    }

    internal class ShapeFillCommand : FillCommandContainer.ShapeSelection
    {
      internal ShapeFillCommand(PanelContext host)
        : base(host)
      {
      }

      [System.Runtime.CompilerServices.SpecialName]
      internal override bool HasTarget()
      {
        // Needs shapes in the selection and the Flag9 bit set in the shape flags; both are re-read
        // from the validator.
        return this.Validator().HasShapes && (this.Validator().GetShapeFlags() & ReadFlags2.Flag9) != 0;
      }

      [System.Runtime.CompilerServices.SpecialName]
      internal override bool CanExecute()
      {
        // Only permission is checked here; HasTarget is not consulted.
        return this.Validator().CanFormatShapes;
      }

      internal override void CreateCommand(out Command command, out FillCommandContainer.CommandTarget target)
      {
        ShapeTextCommands.ShapeRangeFillCommand fillCommand = new ShapeTextCommands.ShapeRangeFillCommand(this.GetShapeRange());
        command = fillCommand;
        target = fillCommand.GetTarget();
      }

      internal override void GetFillFormat(out IFillFormat fill, out bool isAutomatic, out bool isDefined)
      {
        fill = this.GetShapeRange().Fill;
        // Shape fills are never reported as automatic.
        isAutomatic = false;
        isDefined = fill.TypeDefined && fill.VisibleDefined;
      }

      [System.Runtime.CompilerServices.SpecialName]
      private IShapeRange GetShapeRange()
      {
        return this.Validator().GetShapeRange();
      }
    }
  }

  internal class CommandTarget
  {
    /// <summary>
    /// Selects which branch of Apply runs; the initial Value4 and the Value0 set by SetAutomatic
    /// both fall to the default branch, so Apply changes nothing for them.
    /// </summary>
    private SearchScope mode;
    /// <summary>
    /// Bit set gating which optional fields Apply writes; fields whose bit is clear keep whatever
    /// value an earlier Set call left.
    /// </summary>
    private FillUpdateFlags flags;
    private ThemeColor2 color;
    private double transparency;
    private ImageFormat2 gradientMode;
    private PresetGradientType presetGradient;
    private FillTypes.GradientStyle gradientStyle;
    private FillTypes.GradientVariant gradientVariant;
    private List<FillTypes.GradientStop> gradientStops;
    private int stopIndex;
    private double stopPosition;
    private double angle;

    internal CommandTarget()
    {
      this.mode = SearchScope.Value4;
      this.flags = FillUpdateFlags.None;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal string DisplayName()
    {
      return "Format Fill";
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsNoFill()
    {
      // True only when SetAutomatic was the last mode setter.
      return this.mode == SearchScope.Value0;
    }

    internal void Apply(IFillFormat fill)
    {
      // The cast runs before the mode is checked, so every fill passed in must implement
      // IGradientFillFormat, even for hide or solid updates.
      IGradientFillFormat gradient = (IGradientFillFormat)fill;

      switch (this.mode)
      {
        case SearchScope.Value1:
          fill.Visible = false;
          break;
        case SearchScope.Value2:
          ImageFormat2 currentGradientMode = this.gradientMode;
          switch (currentGradientMode)
          {
            // Partial edit: only the angle, variant and style whose flags are set are written.
            case ImageFormat2.Value0:
              if (this.HasAngle())
                gradient.Angle = this.angle;
              if (this.HasVariant())
                gradient.GradientVariant = this.gradientVariant;
              if (this.HasStyle())
              {
                gradient.GradientStyle2(this.gradientStyle);
                break;
              }
              else
                break;
            case ImageFormat2.Value1:
              gradient.SetSolid();
              break;
            case ImageFormat2.Value2:
              // Full configuration uses style, variant, angle and stops regardless of flags; the
              // stops list is the one given to SetGradientWithStops.
              gradient.ConfigureGradient(this.gradientStyle, this.gradientVariant, this.angle, this.gradientStops);
              break;
            case ImageFormat2.Value3:
              gradient.ApplyPresetGradient(this.presetGradient);
              break;
            case ImageFormat2.Value5:
              // Removes the stop at stopIndex; no other fields are used.
              fill.GradientStops.Delete(this.stopIndex);
              break;
            case ImageFormat2.Value4:
            case ImageFormat2.Value6:
              IGradientStops stops = fill.GradientStops;
              // Value4 first inserts a new stop at stopIndex with the window color, so the lookup
              // below finds that new stop; Value6 edits the stop already there. The position is
              // narrowed to float before being stored.
              if (this.gradientMode == ImageFormat2.Value4)
                stops.InsertAt(this.stopIndex, SystemColors.Window, (double)(float)this.stopPosition);
              IGradientStop stop = stops[this.stopIndex];
              if (this.HasPosition())
                stop.Position = (float)this.stopPosition;
              if (this.HasColor())
                ((IShapeColorFormat)stop.Color).ForeColor = this.color;
              if (this.HasTransparency())
              {
                stop.Transparency = (float)this.transparency;
                break;
              }
              else
                break;
            default:
              break;
          }
          break;
        case SearchScope.Value3:
          // Switches to a solid fill before setting color and transparency, each only when its
          // flag is set.
          fill.Solid();
          if (this.HasColor())
            ((IShapeColorFormat)fill.ForeColor).ForeColor = this.color;
          if (this.HasTransparency())
          {
            fill.Transparency = this.transparency;
            break;
          }
          else
            break;
        default:
          break;
      }
    }

    internal void SetAutomatic()
    {
      // Clearing flags keeps stale field values from reaching a later Apply.
      this.mode = SearchScope.Value0;
      this.flags = FillUpdateFlags.None;
    }

    internal void SetHidden()
    {
      this.mode = SearchScope.Value1;
      this.flags = FillUpdateFlags.None;
    }

    internal void SetPresetMode(ImageFormat2 gradientMode)
    {
      // Resets flags to None, so callers that need flags assign them after this call, never
      // before.
      this.mode = SearchScope.Value2;
      this.flags = FillUpdateFlags.None;
      this.gradientMode = gradientMode;
    }

    internal void SetPresetGradient(ImageFormat2 gradientMode, PresetGradientType presetGradient)
    {
      this.SetPresetMode(gradientMode);
      this.presetGradient = presetGradient;
    }

    internal void SetGradient(ImageFormat2 gradientMode, FillUpdateFlags flags, FillTypes.GradientStyle gradientStyle, FillTypes.GradientVariant gradientVariant, double angle)
    {
      // Must come before assigning flags, since SetPresetMode clears them.
      this.SetPresetMode(gradientMode);
      this.flags = flags;
      this.gradientStyle = gradientStyle;
      this.gradientVariant = gradientVariant;
      this.angle = angle;
    }

    internal void SetGradientWithStops(
      ImageFormat2 gradientMode,
      FillTypes.GradientStyle gradientStyle,
      FillTypes.GradientVariant gradientVariant,
      double angle,
      List<FillTypes.GradientStop> gradientStops)
    {
      // Passes no flags; the full-configuration branch ignores flags anyway.
      this.SetGradient(gradientMode, FillUpdateFlags.None, gradientStyle, gradientVariant, angle);
      this.gradientStops = gradientStops;
    }

    internal void SetGradientStop(ImageFormat2 gradientMode, FillUpdateFlags flags, int stopIndex, double stopPosition, ThemeColor2 color, double transparency)
    {
      // Used for stop insert, edit and delete modes; the flags decide which of position, color and
      // transparency Apply writes.
      this.SetPresetMode(gradientMode);
      this.flags = flags;
      this.stopIndex = stopIndex;
      this.stopPosition = stopPosition;
      this.color = color;
      this.transparency = transparency;
    }

    internal void SetSolid(FillUpdateFlags flags, ThemeColor2 color, double transparency)
    {
      // Sets the mode directly instead of through SetPresetMode, so the gradient fields are left
      // untouched.
      this.mode = SearchScope.Value3;
      this.flags = flags;
      this.color = color;
      this.transparency = transparency;
    }

    [System.Runtime.CompilerServices.SpecialName]
    private bool HasColor()
    {
      // Each of these helpers tests a single flag bit set by the last Set call.
      return (this.flags & FillUpdateFlags.Color) != 0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    private bool HasAngle()
    {
      return (this.flags & FillUpdateFlags.Angle) != 0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    private bool HasVariant()
    {
      return (this.flags & FillUpdateFlags.Variant) != 0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    private bool HasPosition()
    {
      return (this.flags & FillUpdateFlags.Position) != 0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    private bool HasStyle()
    {
      return (this.flags & FillUpdateFlags.Style) != 0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    private bool HasTransparency()
    {
      return (this.flags & FillUpdateFlags.Transparency) != 0;
    }
  }
}
