/*
 * Edits the conditional-format and data-validation settings of a worksheet range with a
 * copy-on-write pattern, and holds row entries for sorting. FormatEditor and ValidationEditor
 * capture the stored record when they are built. They hand out a working record only when a setter
 * finds the new value differs, and on Commit they replace the stored record if the working one is
 * a different object, then notify the range. ConditionalBorders reads and writes per-edge border
 * color, style and weight through its owning condition, while CreateFormula turns validation
 * formula text into decoder tokens for Add and Modify.
 */
using System;
using System.Collections.Generic;
using SpreadsheetGear;
using SpreadsheetGear.Advanced.Cells;

/// <summary><para>Internal class for IWorksheet implementation.</para></summary>
internal partial class BiffSheet : CellRef, IWorksheet, ISheet, IPrintable, IValues, ISheetLayout, ITab, IBaseHashable<BiffSheet>
{
  internal partial class RangeTarget : IRange, System.Collections.IEnumerable, IPrintable, IHyperlinks
  {
    internal partial class FormatCondition : IFormatCondition, InteriorBorderAccess, IInterior, IFontWithColor, IFont
    {
      /// <summary>
      /// A struct, so GetWorking changes this very instance. Callers keep it in one local variable;
      /// a copy made after GetWorking would not see the working record, and Commit on a stale copy
      /// would do nothing.
      /// </summary>
      private struct FormatEditor
      {
        /// <summary>
        /// The condition whose stored format record is being edited.
        /// </summary>
        private RangeTarget.FormatCondition owner;
        /// <summary>
        /// Snapshot read once at construction; setters compare new values against it to skip writes
        /// that change nothing.
        /// </summary>
        private BiffSheet.FormatSet.RangeFormat original;
        /// <summary>
        /// Stays null until a setter writes, so a setter pass that finds nothing to change leaves
        /// Commit with no work.
        /// </summary>
        private BiffSheet.FormatSet.RangeFormat working;

        internal FormatEditor(RangeTarget.FormatCondition condition)
        {
          this.owner = condition;
          this.original = condition.GetConditionData();
          this.working = (BiffSheet.FormatSet.RangeFormat)null;
        }

        internal BiffSheet.FormatSet.RangeFormat GetOriginal()
        {
          return this.original;
        }

        /// <summary>
        /// Creates the working record on first use and returns the same one on later calls in this
        /// editor. It starts as the original, and if the ᜃ() check against the owner's range fails,
        /// it is swapped for a new record built from the original and tagged with the owner's
        /// index. Otherwise fqn() is called on the original itself, so edits go to it in place.
        /// </summary>
        internal BiffSheet.FormatSet.RangeFormat GetWorking()
        {
          if (this.working == null)
          {
            this.working = this.original;
            if (!this.working.ᜃ().ᜃ(this.owner.Range()))
              this.working = this.working.ᜃ().ᜀ(false).ᜀ(this.owner.index);
            else
              this.working.fqn();
          }
          return this.working;
        }

        /// <summary>
        /// Commits with PageState.Value2; the border setters pass PageState.Value3 instead.
        /// </summary>
        internal void Commit()
        {
          this.Commit(PageState.Value2);
        }

        /// <summary>
        /// Does nothing when no setter asked for a working record. Otherwise fqo() pairs with the
        /// fqn() call from GetWorking.
        /// </summary>
        internal void Commit(PageState state)
        {
          if (this.working == null)
            return;
          RangeTarget range = this.owner.Range();
          this.working.fqo();
          // Reference comparison: only when GetWorking produced a separate record are the old
          // conditions deleted and the new record stored for the range. An in-place edit of the
          // original needs no re-adding.
          if ((object)this.working != (object)this.original)
          {
            this.owner.conditions.Delete();
            range.Worksheet.protection.ᜀ(this.working.ᜃ(), range);
          }
          // The range is notified on every commit that had a working record, whether or not it was
          // replaced.
          range.ᜀ(state);
        }
      }

      /// <summary>
      /// Border view of one conditional format. An instance is bound to one edge or a set of edges
      /// through the BorderEdge flags. Every read asks the owner for its current condition data, so
      /// the view never holds stale values.
      /// </summary>
      internal class ConditionalBorders : IBorders, IBorderWithColor, IBorder
      {
        private RangeTarget.FormatCondition owner;
        private RangeTarget.FormatCondition.ConditionalBorders.BorderEdge edge;

        /// <summary>
        /// Each access builds a new view for one edge. Diagonal, inside and other BordersIndex
        /// values throw IndexOutOfRangeException, so the combined-edge cases below can only be
        /// reached by building the view with such flags directly.
        /// </summary>
        IBorder IBorders.this[BordersIndex index]
        {
          get
          {
            switch (index)
            {
              case BordersIndex.EdgeTop:
                return (IBorder) new RangeTarget.FormatCondition.ConditionalBorders(this.owner, RangeTarget.FormatCondition.ConditionalBorders.BorderEdge.Top);
              case BordersIndex.EdgeLeft:
                return (IBorder) new RangeTarget.FormatCondition.ConditionalBorders(this.owner, RangeTarget.FormatCondition.ConditionalBorders.BorderEdge.Left);
              case BordersIndex.EdgeRight:
                return (IBorder) new RangeTarget.FormatCondition.ConditionalBorders(this.owner, RangeTarget.FormatCondition.ConditionalBorders.BorderEdge.Right);
              case BordersIndex.EdgeBottom:
                return (IBorder) new RangeTarget.FormatCondition.ConditionalBorders(this.owner, RangeTarget.FormatCondition.ConditionalBorders.BorderEdge.Bottom);
              default:
                throw new IndexOutOfRangeException("Invalid conditional format border: " + index);
            }
          }
        }

        public IWorkbookSet WorkbookSet
        {
          get
          {
            return this.owner.Styles().fco;
          }
        }

        /// <summary>
        /// The getter maps the edge's color index through the owner's styles. The setter first
        /// converts the Color to an index with the worksheet's flo, then writes it through
        /// SetColorIndex.
        /// </summary>
        public Color Color
        {
          get
          {
            return this.owner.Styles().ᜄ(this.GetColorIndex());
          }
          set
          {
            this.EnsureEditable();
            this.SetColorIndex(this.owner.Range().Worksheet.flo.ᜀ(value));
          }
        }

        /// <summary>
        /// For a single edge, returns that edge's own check. Any other flag value, such as All, is
        /// true only if all four edges pass their checks.
        /// </summary>
        private bool IsDefined()
        {
          BiffSheet.FormatSet.RangeFormat format = this.owner.GetConditionData();
          switch (this.edge)
          {
            case RangeTarget.FormatCondition.ConditionalBorders.BorderEdge.Top:
              return format.ᜎ();
            case RangeTarget.FormatCondition.ConditionalBorders.BorderEdge.Left:
              return format.ᜇ();
            case RangeTarget.FormatCondition.ConditionalBorders.BorderEdge.Bottom:
              return format.ᜑ();
            case RangeTarget.FormatCondition.ConditionalBorders.BorderEdge.Right:
              return format.ᜋ();
            default:
              return format.ᜎ() && format.ᜇ() && format.ᜑ() && format.ᜋ();
          }
        }

        public bool ColorDefined
        {
          get
          {
            return this.IsDefined();
          }
        }

        /// <summary>
        /// Converts through SymbolCodec in both directions, so the public index differs from the
        /// stored encoding.
        /// </summary>
        public int ColorIndex
        {
          get
          {
            return SymbolCodec.ToCodeIndex(this.GetColorIndex());
          }
          set
          {
            this.EnsureEditable();
            this.SetColorIndex(SymbolCodec.EncodeWithEscape64(value));
          }
        }

        /// <summary>
        /// Combined flag values (Top|Left = 3, All = 15, and so on) fall back to the top edge's
        /// color, so a multi-edge view reports the top color.
        /// </summary>
        private int GetColorIndex()
        {
          BiffSheet.FormatSet.RangeFormat format = this.owner.GetConditionData();
          switch (this.edge)
          {
            case RangeTarget.FormatCondition.ConditionalBorders.BorderEdge.Top:
              return format.ᜏ();
            case RangeTarget.FormatCondition.ConditionalBorders.BorderEdge.Left:
              return format.ᜉ();
            case RangeTarget.FormatCondition.ConditionalBorders.BorderEdge.Top | RangeTarget.FormatCondition.ConditionalBorders.BorderEdge.Left:
              return format.ᜏ();
            case RangeTarget.FormatCondition.ConditionalBorders.BorderEdge.Bottom:
              return format.fqe();
            case RangeTarget.FormatCondition.ConditionalBorders.BorderEdge.Right:
              return format.ᜌ();
            default:
              return format.ᜏ();
          }
        }

        /// <summary>
        /// Writes only the edges in this view's flags. Each edge is written only if the original's
        /// check for it fails or its stored color differs. For example, with edge = All and
        /// colorIndex 10: a top edge that passes its check and already holds 10 is skipped, while a
        /// left edge that fails its check triggers GetWorking and gets 10. If no edge needed a
        /// write, Commit(PageState.Value3) returns without touching the range.
        /// </summary>
        private void SetColorIndex(int colorIndex)
        {
          RangeTarget.FormatCondition.FormatEditor editor = new RangeTarget.FormatCondition.FormatEditor(this.owner);
          if (this.HasTop() && (!editor.GetOriginal().ᜎ() || editor.GetOriginal().ᜏ() != colorIndex))
            editor.GetWorking().ᜂ(colorIndex);
          if (this.HasLeft() && (!editor.GetOriginal().ᜇ() || editor.GetOriginal().ᜉ() != colorIndex))
            editor.GetWorking().ᜀ(colorIndex);
          if (this.HasBottom() && (!editor.GetOriginal().ᜑ() || editor.GetOriginal().fqe() != colorIndex))
            editor.GetWorking().ᜃ(colorIndex);
          if (this.HasRight() && (!editor.GetOriginal().ᜋ() || editor.GetOriginal().ᜌ() != colorIndex))
            editor.GetWorking().ᜁ(colorIndex);
          editor.Commit(PageState.Value3);
        }

        /// <summary>
        /// Always four, matching the four edge positions the indexer accepts.
        /// </summary>
        int IBorders.Count
        {
          get
          {
            return 4;
          }
        }

        /// <summary>
        /// Same fallback as GetColorIndex: combined flags read the top edge's stored style.
        /// </summary>
        private ThemeIndex GetLineStyle()
        {
          BiffSheet.FormatSet.RangeFormat format = this.owner.GetConditionData();
          switch (this.edge)
          {
            case RangeTarget.FormatCondition.ConditionalBorders.BorderEdge.Top:
              return format.ᜐ();
            case RangeTarget.FormatCondition.ConditionalBorders.BorderEdge.Left:
              return format.ᜊ();
            case RangeTarget.FormatCondition.ConditionalBorders.BorderEdge.Top | RangeTarget.FormatCondition.ConditionalBorders.BorderEdge.Left:
              return format.ᜐ();
            case RangeTarget.FormatCondition.ConditionalBorders.BorderEdge.Bottom:
              return format.fqf();
            case RangeTarget.FormatCondition.ConditionalBorders.BorderEdge.Right:
              return format.ᜍ();
            default:
              return format.ᜐ();
          }
        }

        /// <summary>
        /// The stored ThemeIndex packs both line style and weight. The getter pulls the LineStyle
        /// out with BorderStyleConverter.ᜁ, and the Weight getter pulls the BorderWeight out with
        /// ᜀ.
        /// </summary>
        public LineStyle LineStyle
        {
          get
          {
            return BorderStyleConverter.ᜁ(this.GetLineStyle());
          }
          // For each edge in the flags, the new line style is combined with that edge's current
          // weight, read from the original. Setting Dashed therefore keeps a Thick edge thick. The
          // combined value is written only when the check for that edge fails or the combined
          // value differs from what is stored.
          set
          {
            this.EnsureEditable();
            RangeTarget.FormatCondition.FormatEditor editor = new RangeTarget.FormatCondition.FormatEditor(this.owner);
            if (this.HasTop() && (!editor.GetOriginal().ᜎ() || editor.GetOriginal().ᜐ() != BorderStyleConverter.ᜀ(value, BorderStyleConverter.ᜀ(editor.GetOriginal().ᜐ()))))
              editor.GetWorking().ᜂ(BorderStyleConverter.ᜀ(value, BorderStyleConverter.ᜀ(editor.GetOriginal().ᜐ())));
            if (this.HasLeft() && (!editor.GetOriginal().ᜇ() || editor.GetOriginal().ᜊ() != BorderStyleConverter.ᜀ(value, BorderStyleConverter.ᜀ(editor.GetOriginal().ᜊ()))))
              editor.GetWorking().ᜀ(BorderStyleConverter.ᜀ(value, BorderStyleConverter.ᜀ(editor.GetOriginal().ᜊ())));
            if (this.HasBottom() && (!editor.GetOriginal().ᜑ() || editor.GetOriginal().fqf() != BorderStyleConverter.ᜀ(value, BorderStyleConverter.ᜀ(editor.GetOriginal().fqf()))))
              editor.GetWorking().ᜃ(BorderStyleConverter.ᜀ(value, BorderStyleConverter.ᜀ(editor.GetOriginal().fqf())));
            if (this.HasRight() && (!editor.GetOriginal().ᜋ() || editor.GetOriginal().ᜍ() != BorderStyleConverter.ᜀ(value, BorderStyleConverter.ᜀ(editor.GetOriginal().ᜍ()))))
              editor.GetWorking().ᜁ(BorderStyleConverter.ᜀ(value, BorderStyleConverter.ᜀ(editor.GetOriginal().ᜍ())));
            editor.Commit(PageState.Value3);
          }
        }

        public bool LineStyleDefined
        {
          get
          {
            return this.IsDefined();
          }
        }

        public BorderWeight Weight
        {
          get
          {
            return BorderStyleConverter.ᜀ(this.GetLineStyle());
          }
          // Mirror of the LineStyle setter: the new weight is combined with each edge's current
          // line style, read through BorderStyleConverter.ᜁ, so only the weight part changes.
          set
          {
            this.EnsureEditable();
            RangeTarget.FormatCondition.FormatEditor editor = new RangeTarget.FormatCondition.FormatEditor(this.owner);
            if (this.HasTop() && (!editor.GetOriginal().ᜎ() || editor.GetOriginal().ᜐ() != BorderStyleConverter.ᜀ(value, BorderStyleConverter.ᜁ(editor.GetOriginal().ᜐ()))))
              editor.GetWorking().ᜂ(BorderStyleConverter.ᜀ(value, BorderStyleConverter.ᜁ(editor.GetOriginal().ᜐ())));
            if (this.HasLeft() && (!editor.GetOriginal().ᜇ() || editor.GetOriginal().ᜊ() != BorderStyleConverter.ᜀ(value, BorderStyleConverter.ᜁ(editor.GetOriginal().ᜊ()))))
              editor.GetWorking().ᜀ(BorderStyleConverter.ᜀ(value, BorderStyleConverter.ᜁ(editor.GetOriginal().ᜊ())));
            if (this.HasBottom() && (!editor.GetOriginal().ᜑ() || editor.GetOriginal().fqf() != BorderStyleConverter.ᜀ(value, BorderStyleConverter.ᜁ(editor.GetOriginal().fqf()))))
              editor.GetWorking().ᜃ(BorderStyleConverter.ᜀ(value, BorderStyleConverter.ᜁ(editor.GetOriginal().fqf())));
            if (this.HasRight() && (!editor.GetOriginal().ᜋ() || editor.GetOriginal().ᜍ() != BorderStyleConverter.ᜀ(value, BorderStyleConverter.ᜁ(editor.GetOriginal().ᜍ()))))
              editor.GetWorking().ᜁ(BorderStyleConverter.ᜀ(value, BorderStyleConverter.ᜁ(editor.GetOriginal().ᜍ())));
            editor.Commit(PageState.Value3);
          }
        }

        public bool WeightDefined
        {
          get
          {
            return this.IsDefined();
          }
        }

        /// <summary>
        /// The edge value is kept as given. Nothing checks that it is a single flag, so any
        /// combination of the four flags is accepted.
        /// </summary>
        internal ConditionalBorders(RangeTarget.FormatCondition condition, RangeTarget.FormatCondition.ConditionalBorders.BorderEdge borderEdge)
        {
          this.owner = condition;
          this.edge = borderEdge;
        }

        /// <summary>
        /// Each HasX test checks one flag bit. A view built with All (15) answers true for all
        /// four, and a single-edge view answers true for exactly one.
        /// </summary>
        internal bool HasTop()
        {
          return (this.edge & RangeTarget.FormatCondition.ConditionalBorders.BorderEdge.Top) != 0;
        }

        internal bool HasLeft()
        {
          return (this.edge & RangeTarget.FormatCondition.ConditionalBorders.BorderEdge.Left) != 0;
        }

        internal bool HasBottom()
        {
          return (this.edge & RangeTarget.FormatCondition.ConditionalBorders.BorderEdge.Bottom) != 0;
        }

        internal bool HasRight()
        {
          return (this.edge & RangeTarget.FormatCondition.ConditionalBorders.BorderEdge.Right) != 0;
        }

        /// <summary>
        /// Defers to the owning condition so that every setter first makes the conditions
        /// collection ready.
        /// </summary>
        internal void EnsureEditable()
        {
          this.owner.EnsureEditable();
        }

        /// <summary>
        /// Builds a ColorValue from the same stored index used by GetColorIndex.
        /// </summary>
        public ColorValue Color3()
        {
          return ColorValue.ᜂ(this.GetColorIndex());
        }

        /// <summary>
        /// The ColorValue is converted to an index against the owner's styles, then written through
        /// the same per-edge difference checks as the other setters.
        /// </summary>
        public void Color2(ColorValue color)
        {
          this.EnsureEditable();
          this.SetColorIndex(color.ᜃ(this.owner.Styles(), true));
        }

        /// <summary>
        /// Bit flags, so edges combine; All = 1|2|4|8 = 15.
        /// </summary>
        [Flags]
        internal enum BorderEdge
        {
          Top = 1,
          Left = 2,
          Bottom = 4,
          Right = 8,
          All = Right | Bottom | Left | Top, // 0x0000000F
        }
      }

      /// <summary>
      /// Only None, Single and Double are accepted. Any other style throws
      /// InvalidOperationException after EnsureEditable has already run. A write happens only when
      /// the original's ᜨ() check fails or the stored underline differs.
      /// </summary>
      UnderlineStyle IFont.Underline
      {
        get
        {
          return this.GetConditionData().ᜧ();
        }
        set
        {
          this.EnsureEditable();
          switch (value)
          {
            case UnderlineStyle.None:
            case UnderlineStyle.Single:
            case UnderlineStyle.Double:
              RangeTarget.FormatCondition.FormatEditor editor = new RangeTarget.FormatCondition.FormatEditor(this);
              if (!editor.GetOriginal().ᜨ() || editor.GetOriginal().ᜧ() != value)
                editor.GetWorking().ᜀ(value);
              editor.Commit();
              break;
            default:
              this.ThrowUnsupported();
              break;
          }
        }
      }

      /// <summary>
      /// Called by every setter before it builds an editor, so the conditions collection is ready
      /// before the stored data is read and replaced.
      /// </summary>
      internal void EnsureEditable()
      {
        this.conditions.EnsureRangeReady();
      }

      private void ThrowUnsupported()
      {
        throw new InvalidOperationException("The operation is unsupported by conditional formats.");
      }

      bool IFont.UnderlineDefined
      {
        get
        {
          return this.GetConditionData().ᜨ();
        }
      }

      IWorkbookSet IFont.WorkbookSet
      {
        get
        {
          return this.Styles().WorkbookSet;
        }
      }

      ColorValue InteriorBorderAccess.GetFillColorValue()
      {
        return this.GetConditionData().ᜮ();
      }

      /// <summary>
      /// Edits only when the original's ᜰ() check is false or ColorValue.ᜀ returns true for the
      /// stored fill color and the new color. Otherwise no working record is made and Commit
      /// returns without changes.
      /// </summary>
      void InteriorBorderAccess.SetFillColorValue(ColorValue color)
      {
        this.EnsureEditable();
        RangeTarget.FormatCondition.FormatEditor editor = new RangeTarget.FormatCondition.FormatEditor(this);
        if (!editor.GetOriginal().ᜰ() || ColorValue.ᜀ(editor.GetOriginal().ᜮ(), color))
          editor.GetWorking().ᜂ(color);
        editor.Commit();
      }

      ColorValue InteriorBorderAccess.GetPatternColorValue()
      {
        return this.GetConditionData().ᜫ();
      }

      /// <summary>
      /// Same pattern as the fill color, but using the pattern-color check ᜭ() and the
      /// pattern-color writer ᜁ.
      /// </summary>
      void InteriorBorderAccess.SetPatternColorValue(ColorValue color)
      {
        this.EnsureEditable();
        RangeTarget.FormatCondition.FormatEditor editor = new RangeTarget.FormatCondition.FormatEditor(this);
        if (!editor.GetOriginal().ᜭ() || ColorValue.ᜀ(editor.GetOriginal().ᜫ(), color))
          editor.GetWorking().ᜁ(color);
        editor.Commit();
      }
    }
    /// <summary>
    /// Data-validation view of a range. It reads the one rule covering the range, and it edits
    /// through ValidationEditor, which swaps the rule in the worksheet's outline store on commit.
    /// </summary>
    internal class RangeValidation : IValidation
    {
      /// <summary>
      /// A struct with the same copy-on-write rules as FormatEditor. Its constructor calls
      /// GetValidation, so building one throws if the range has no rule or mixed rules.
      /// </summary>
      private struct ValidationEditor
      {
        private RangeTarget.RangeValidation owner;
        private BiffSheet.ValidationRules.ValidationRule original;
        private BiffSheet.ValidationRules.ValidationRule working;

        internal ValidationEditor(RangeTarget.RangeValidation validation)
        {
          this.owner = validation;
          this.original = validation.GetValidation();
          this.working = (BiffSheet.ValidationRules.ValidationRule)null;
        }

        internal BiffSheet.ValidationRules.ValidationRule GetOriginal()
        {
          return this.original;
        }

        /// <summary>
        /// On first use, the working rule starts as the original. It is replaced by the result of
        /// ᜑ() when the ᜃ check against the range fails, and otherwise it is edited in place.
        /// </summary>
        internal BiffSheet.ValidationRules.ValidationRule GetWorking()
        {
          if (this.working == null)
          {
            this.working = this.original;
            if (!this.working.ᜃ(this.owner.range))
              this.working = this.working.ᜑ();
          }
          return this.working;
        }

        /// <summary>
        /// A null working rule means no setter found a difference, and nothing is done. A replaced
        /// rule is written after first deleting the range's current validation. The range is then
        /// notified either way.
        /// </summary>
        internal void Commit()
        {
          if (this.working == null)
            return;
          RangeTarget target = this.owner.range;
          if ((object)this.working != (object)this.original)
          {
            this.owner.Delete();
            target.Worksheet.outline.ᜀ(this.working, this.owner.range);
          }
          target.ᜨ();
        }
      }

      /// <summary>
      /// The range whose validation is read and written; every member goes through it.
      /// </summary>
      private RangeTarget range;

      /// <summary>
      /// GetValidation throws when the range has no rule or the rule is inconsistent across the
      /// range, so callers of these getters must be ready for InvalidOperationException.
      /// </summary>
      public ValidationAlertStyle AlertStyle
      {
        get
        {
          BiffSheet.ValidationRules.ValidationRule rule = this.GetValidation();
          if (rule != null)
            return rule.ᜀ();
          return ValidationAlertStyle.Warning;
        }
      }

      public string ErrorMessage
      {
        get
        {
          BiffSheet.ValidationRules.ValidationRule rule = this.GetValidation();
          if (rule != null)
            return rule.ᜂ();
          return "";
        }
        // The incoming text is first passed through RangeUtil.ᜀ, and the result is compared with
        // the stored message. Only a difference creates a working rule. The string setters below
        // follow the same steps.
        set
        {
          this.PrepareRange();
          value = RangeUtil.ᜀ(value);
          RangeTarget.RangeValidation.ValidationEditor editor = new RangeTarget.RangeValidation.ValidationEditor(this);
          if (!value.Equals(editor.GetOriginal().ᜂ()))
            editor.GetWorking().ᜀ(value);
          editor.Commit();
        }
      }

      public string ErrorTitle
      {
        get
        {
          BiffSheet.ValidationRules.ValidationRule rule = this.GetValidation();
          if (rule != null)
            return rule.ᜃ();
          return "";
        }
        set
        {
          this.PrepareRange();
          value = RangeUtil.ᜀ(value);
          RangeTarget.RangeValidation.ValidationEditor editor = new RangeTarget.RangeValidation.ValidationEditor(this);
          if (!value.Equals(editor.GetOriginal().ᜃ()))
            editor.GetWorking().ᜁ(value);
          editor.Commit();
        }
      }

      /// <summary>
      /// Formula text is rendered relative to the range's top-left row and column, so relative
      /// references read differently for different anchors.
      /// </summary>
      public string Formula1
      {
        get
        {
          BiffSheet.ValidationRules.ValidationRule rule = this.GetValidation();
          if (rule != null)
            return rule.ᜀ(this.GetRow(), this.GetColumn());
          return "";
        }
      }

      public string Formula2
      {
        get
        {
          BiffSheet.ValidationRules.ValidationRule rule = this.GetValidation();
          if (rule != null)
            return rule.ᜁ(this.GetRow(), this.GetColumn());
          return "";
        }
      }

      public bool IgnoreBlank
      {
        get
        {
          BiffSheet.ValidationRules.ValidationRule rule = this.GetValidation();
          if (rule != null)
            return rule.ᜄ();
          return true;
        }
        // Boolean setters compare directly with the stored flag and write only on change; Commit
        // is still called and does nothing when nothing changed.
        set
        {
          this.PrepareRange();
          RangeTarget.RangeValidation.ValidationEditor editor = new RangeTarget.RangeValidation.ValidationEditor(this);
          if (value != editor.GetOriginal().ᜄ())
            editor.GetWorking().ᜁ(value);
          editor.Commit();
        }
      }

      public bool InCellDropdown
      {
        get
        {
          BiffSheet.ValidationRules.ValidationRule rule = this.GetValidation();
          if (rule != null)
            return rule.ᜁ();
          return true;
        }
        set
        {
          this.PrepareRange();
          RangeTarget.RangeValidation.ValidationEditor editor = new RangeTarget.RangeValidation.ValidationEditor(this);
          if (value != editor.GetOriginal().ᜁ())
            editor.GetWorking().ᜀ(value);
          editor.Commit();
        }
      }

      public string InputMessage
      {
        get
        {
          BiffSheet.ValidationRules.ValidationRule rule = this.GetValidation();
          if (rule != null)
            return rule.ᜅ();
          return "";
        }
        set
        {
          this.PrepareRange();
          value = RangeUtil.ᜀ(value);
          RangeTarget.RangeValidation.ValidationEditor editor = new RangeTarget.RangeValidation.ValidationEditor(this);
          if (!value.Equals(editor.GetOriginal().ᜅ()))
            editor.GetWorking().ᜂ(value);
          editor.Commit();
        }
      }

      public string InputTitle
      {
        get
        {
          BiffSheet.ValidationRules.ValidationRule rule = this.GetValidation();
          if (rule != null)
            return rule.ᜆ();
          return "";
        }
        set
        {
          this.PrepareRange();
          value = RangeUtil.ᜀ(value);
          RangeTarget.RangeValidation.ValidationEditor editor = new RangeTarget.RangeValidation.ValidationEditor(this);
          if (!value.Equals(editor.GetOriginal().ᜆ()))
            editor.GetWorking().ᜃ(value);
          editor.Commit();
        }
      }

      public ValidationOperator Operator
      {
        get
        {
          BiffSheet.ValidationRules.ValidationRule rule = this.GetValidation();
          if (rule != null)
            return rule.ᜇ();
          return ValidationOperator.Default;
        }
      }

      public bool ShowError
      {
        get
        {
          BiffSheet.ValidationRules.ValidationRule rule = this.GetValidation();
          if (rule != null)
            return rule.ᜉ();
          return true;
        }
        set
        {
          this.PrepareRange();
          RangeTarget.RangeValidation.ValidationEditor editor = new RangeTarget.RangeValidation.ValidationEditor(this);
          if (value != editor.GetOriginal().ᜉ())
            editor.GetWorking().ᜂ(value);
          editor.Commit();
        }
      }

      public bool ShowInputMessage
      {
        get
        {
          BiffSheet.ValidationRules.ValidationRule rule = this.GetValidation();
          if (rule != null)
            return rule.ᜊ();
          return true;
        }
        set
        {
          this.PrepareRange();
          RangeTarget.RangeValidation.ValidationEditor editor = new RangeTarget.RangeValidation.ValidationEditor(this);
          if (value != editor.GetOriginal().ᜊ())
            editor.GetWorking().ᜃ(value);
          editor.Commit();
        }
      }

      public ValidationType Type
      {
        get
        {
          BiffSheet.ValidationRules.ValidationRule rule = this.GetValidation();
          if (rule != null)
            return rule.ᜌ();
          return ValidationType.InputOnly;
        }
      }

      /// <summary>
      /// Asks the worksheet's outline store, through ᜁ, about the whole range after PrepareRange.
      /// </summary>
      public bool Value
      {
        get
        {
          this.PrepareRange();
          return this.range.Worksheet.outline.ᜁ(this.range);
        }
      }

      /// <summary>
      /// Fails if any rule is already found for the range, whether or not it is consistent. Both
      /// formulas are built against the range's top-left cell, the rule is stored for the range,
      /// and the range is notified. The finally block releases both descriptors back to the
      /// worksheet's fly() after success and after failure alike.
      /// </summary>
      public void Add(ValidationType type, ValidationAlertStyle alertStyle, ValidationOperator op, string formula1, string formula2)
      {
        this.PrepareRange();
        bool consistent;
        BiffSheet.ValidationRules.ValidationRule rule = this.range.Worksheet.outline.ᜀ(this.range, out consistent);
        if (rule != null)
          throw new InvalidOperationException("Data validation already exists.");
        BondFunctions.ArgumentDescriptor firstFormula = (BondFunctions.ArgumentDescriptor) null;
        BondFunctions.ArgumentDescriptor secondFormula = (BondFunctions.ArgumentDescriptor) null;
        BiffSheet worksheet = this.range.Worksheet;
        try
        {
          int row = this.range.Row;
          int column = this.range.Column;
          CharWeights weights = worksheet.ᜯ();
          firstFormula = RangeTarget.RangeValidation.CreateFormula(worksheet, row, column, type, op, formula1, 1, false, weights);
          secondFormula = RangeTarget.RangeValidation.CreateFormula(worksheet, row, column, type, op, formula2, 2, false, weights);
          rule = new BiffSheet.ValidationRules.ValidationRule(this.range.Worksheet, type, alertStyle, op, firstFormula, secondFormula);
          this.range.Worksheet.outline.ᜀ(rule, this.range);
          this.range.ᜨ();
        }
        finally
        {
          if (firstFormula != null)
            firstFormula.Release(worksheet.fly());
          if (secondFormula != null)
            secondFormula.Release(worksheet.fly());
        }
      }

      /// <summary>
      /// The editor constructor throws if no consistent rule exists. New formulas are built the
      /// same way as in Add. If the original's ᜀ comparison reports a difference, the working rule
      /// gets all five values. Descriptors are released in finally, as in Add.
      /// </summary>
      public void Modify(ValidationType type, ValidationAlertStyle alertStyle, ValidationOperator op, string formula1, string formula2)
      {
        this.PrepareRange();
        RangeTarget.RangeValidation.ValidationEditor editor = new RangeTarget.RangeValidation.ValidationEditor(this);
        this.GetValidation();
        BondFunctions.ArgumentDescriptor firstFormula = (BondFunctions.ArgumentDescriptor) null;
        BondFunctions.ArgumentDescriptor secondFormula = (BondFunctions.ArgumentDescriptor) null;
        BiffSheet worksheet = this.range.Worksheet;
        try
        {
          int row = this.range.Row;
          int column = this.range.Column;
          CharWeights weights = worksheet.ᜯ();
          firstFormula = RangeTarget.RangeValidation.CreateFormula(worksheet, row, column, type, op, formula1, 1, false, weights);
          secondFormula = RangeTarget.RangeValidation.CreateFormula(worksheet, row, column, type, op, formula2, 2, false, weights);
          if (!editor.GetOriginal().ᜀ(type, alertStyle, op, firstFormula, secondFormula))
            editor.GetWorking().ᜁ(type, alertStyle, op, firstFormula, secondFormula);
          editor.Commit();
        }
        finally
        {
          if (firstFormula != null)
            firstFormula.Release(worksheet.fly());
          if (secondFormula != null)
            secondFormula.Release(worksheet.fly());
        }
      }

      /// <summary>
      /// Returns null for null or empty text. Which formulas are allowed depends on the type.
      /// InputOnly allows none. List and Custom allow only the first; List also turns on list
      /// parsing. Every other type allows a second formula only when op is Default or NotBetween.
      /// With lenient false, a first formula for InputOnly, or a disallowed second formula, throws
      /// ArgumentException before any parsing.
      /// </summary>
      internal static BondFunctions.ArgumentDescriptor CreateFormula(BiffSheet sheet, int row, int column, ValidationType type, ValidationOperator op, string formula, int formulaNumber, bool lenient, CharWeights weights)
      {
        bool isList = false;
        bool acceptsFormula = true;
        bool acceptsSecondFormula = false;
        switch (type)
        {
          case ValidationType.InputOnly:
            acceptsFormula = false;
            break;
          case ValidationType.List:
            isList = true;
            break;
          case ValidationType.Custom:
            break;
          default:
            if (op == ValidationOperator.Default || op == ValidationOperator.NotBetween)
            {
              acceptsSecondFormula = true;
              break;
            }
            break;
        }
        if (formula != null && formula.Length != 0)
        {
          if (!lenient)
          {
            if (formulaNumber == 1)
            {
              if (!acceptsFormula)
                throw new ArgumentException("Data validation requires no formulas.");
            }
            else if (!acceptsSecondFormula)
              throw new ArgumentException("Data validation requires only one formula.");
          }
          CalcEngine engine = sheet.flm;
          FormulaDecoder decoder = engine.calcEngine;
          BondFunctions.ArgumentDescriptor ruleFormula = (BondFunctions.ArgumentDescriptor) null;
          // Runs at most once: each pass either returns or, when lenient, breaks. Text enters this
          // branch when it starts with '=' or when lenient is set. A lenient parse uses A1
          // references unless flo.ffx() is true.
          while (formula[0] == '=' | lenient)
          {
            ReferenceStyle referenceStyle;
            if (lenient && !sheet.flo.ffx())
              referenceStyle = ReferenceStyle.A1;
            else
              referenceStyle = engine.GetReferenceStyle();
            ruleFormula = decoder.ᜀ(weights, formula, sheet, row, column, isList ? ItemState.Option1 : ItemState.Option0, referenceStyle, (BiffSheet) null, FormulaDecoder.ParseState.ParseMode.Idle, true, false, false, false);
            // A failed parse in lenient mode falls through to the literal handling below. In
            // strict mode it throws, so "=SUM(" raises ArgumentException.
            if (ruleFormula == null)
            {
              if (lenient)
                break;
              throw new ArgumentException("Invalid data validation formula.");
            }
            else
            {
              ruleFormula.ᢓ();
              decoder.ᜎ();
              // For a list whose formula parses to a single CellReference, the reference's value
              // is copied into the shared refBuffer, the descriptor is released, and a new token
              // is built from the buffer in its place.
              if (isList)
              {
                BondFunctions.CellReference reference = ruleFormula as BondFunctions.CellReference;
                if (reference != null)
                {
                  engine.refBuffer.ᜀ(reference.Value());
                  ruleFormula.Release(decoder);
                  engine.refBuffer.ᜀ(weights.ᜃ(), char.MinValue);
                  ruleFormula = decoder.InternToken(decoder.ᜀ(ref sheet.flm.refBuffer, sheet.flo));
                  ruleFormula.ᢓ();
                }
              }
              return ruleFormula;
            }
          }
          // Text without a leading '=' (or a failed lenient parse) is handled as a literal loaded
          // into the engine's shared refBuffer.
          engine.refBuffer.ᜅ(formula);
          if (!isList)
          {
            // For non-list types, tries in order: a number, then a date read with the workbook's
            // Date1904 setting, then a boolean accepted only if key.igt() also holds. For example,
            // "12.5" for a decimal rule becomes a number token. Text matching none of these falls
            // through and becomes a token built from the buffer text.
            ComparisonKey key = new ComparisonKey(weights, engine.refBuffer);
            key.ign();
            key.ᜈ();
            double number = 0.0;
            int dateFlags = 0;
            bool boolValue;
            bool parsed = true;
            if (key.ᜀ(ref number, false, false) != ComparisonKey.amh.ᜌ)
              ruleFormula = decoder.InternToken(decoder.ᜀ(number));
            else if (key.ᜀ(ref number, ref dateFlags, sheet.flo.Date1904, -1, false))
              ruleFormula = decoder.InternToken(decoder.ᜀ(number));
            else if (key.ᜀ(out boolValue) && key.igt())
              ruleFormula = decoder.ᜂ(boolValue);
            else
              parsed = false;
            if (parsed)
            {
              ruleFormula.ᢓ();
              return ruleFormula;
            }
          }
          else
          {
            // List text longer than 255 characters throws. For example, "Yes,No" (6 characters)
            // passes and is stored as list text.
            if (engine.refBuffer.ᜆ() > (int) byte.MaxValue)
              throw new InvalidOperationException(string.Format("Data Validation lists are limited to {0} characters.", (object) (int) byte.MaxValue));
            engine.refBuffer.ᜀ(weights.ᜃ(), char.MinValue);
          }
          ruleFormula = decoder.InternToken(decoder.ᜀ(ref sheet.flm.refBuffer, sheet.flo));
          ruleFormula.ᢓ();
          return ruleFormula;
        }
        return (BondFunctions.ArgumentDescriptor) null;
      }

      /// <summary>
      /// Loops over the range's areas, from index 0 up to the count from ᡡ(), and calls the
      /// worksheet's ᜅ with four values taken from each area. The range is notified once after the
      /// loop, not per area.
      /// </summary>
      public void Delete()
      {
        this.PrepareRange();
        for (int index = 0; index < this.range.ᡡ(); ++index)
        {
          CellRange area = this.range.ᜂ(index);
          this.range.Worksheet.ᜅ(area.ᜋ(), area.ᜃ(), area.ᜌ(), area.ᜄ());
        }
        this.range.ᜨ();
      }

      internal RangeValidation(RangeTarget target)
      {
        this.range = target;
      }

      /// <summary>
      /// Called at the start of every public member before the range's validation data is read or
      /// changed.
      /// </summary>
      internal void PrepareRange()
      {
        this.range.ᜆ();
      }

      /// <summary>
      /// The consistent flag is set by the outline lookup. A range with no rule throws one message,
      /// and a range with mixed rules throws another, so each reader and editor works on exactly
      /// one rule.
      /// </summary>
      internal BiffSheet.ValidationRules.ValidationRule GetValidation()
      {
        RangeTarget target = this.range;
        target.ᜆ();
        bool consistent;
        BiffSheet.ValidationRules.ValidationRule rule = target.Worksheet.outline.ᜀ(target, out consistent);
        if (rule == null)
          throw new InvalidOperationException("Range does not contain data validation.");
        if (!consistent)
          throw new InvalidOperationException("Range does not contain consistent data validation.");
        return rule;
      }

      private int GetColumn()
      {
        return this.range.Column;
      }

      private int GetRow()
      {
        return this.range.Row;
      }
    }
    /// <summary>
    /// Bit flags: Primary and Secondary can be combined into 3.
    /// </summary>
    [Flags]
    internal enum RangeOptions
    {
      Primary = 1,
      Secondary = 2,
    }
  }
  internal partial struct SortEntry
  {
    /// <summary>
    /// Position of the row this entry stands for. SetRowIndex lets the entry be repointed while
    /// entries are reordered.
    /// </summary>
    private int rowIndex;

    /// <summary>
    /// The comparer argument is not stored; only the index is kept.
    /// </summary>
    internal SortEntry(int index, SortEntry.SortComparer comparer)
    {
      this.rowIndex = index;
    }

    internal int GetRowIndex()
    {
      return this.rowIndex;
    }

    internal void SetRowIndex(int index)
    {
      this.rowIndex = index;
    }
    internal partial class SortComparer : IComparer<SortEntry>
    {
      /// <summary>
      /// Sort state shared by comparisons and returned by GetState.
      /// </summary>
      private SortCellCache cache;
      private BiffSheet owner;
      private CellRange cell;
      /// <summary>
      /// Entries addressed by the indexer; an index outside the array throws
      /// IndexOutOfRangeException.
      /// </summary>
      private SortEntry[] entries;
      private SortOrientation orientation;
      /// <summary>
      /// Header flag and key list read together with orientation when rows are compared.
      /// </summary>
      private bool hasHeaders;
      private SortKey[] keys;

      /// <summary>
      /// Reads and replaces entries in place. SortEntry is a struct, so the getter returns a copy,
      /// and a changed entry must be assigned back through the setter.
      /// </summary>
      internal SortEntry this[int index]
      {
        get
        {
          return this.entries[index];
        }
        set
        {
          this.entries[index] = value;
        }
      }

      private SortCellCache GetState()
      {
        return this.cache;
      }
    }
  }
}
