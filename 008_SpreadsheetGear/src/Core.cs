/*
 * Draws a centred status message in place of sheet content. Its window info is null and it never
 * reports itself active. The constructor sets up the message cell's font, then asks the subclass
 * for the layout and the overlay that later calls return. While painting, HandleActivate chooses a
 * background brush by whether a sheet exists, fills the cell from StatusMessage and draws it
 * across the window bounds. Events and state changes only invalidate the view.
 */
using System;
using FontStyle = System.Drawing.FontStyle;
internal abstract class SheetWindowBase : ItemInfo
{
      private CenterableCell messageStyle;
      private KeyHandlerBase layout;
      private SheetToolBase overlay;
      internal abstract KeyHandlerBase CreateLayout();
      internal abstract SheetToolBase CreateOverlay();
      /// <summary>
      /// The abstract factories are called from this constructor, so subclass overrides run before
      /// the subclass constructor body.
      /// </summary>
      internal SheetWindowBase(AxisSet axes) : base(axes)
      {
            this.messageStyle = new CenterableCell();
            this.messageStyle.SetFont("Tahoma", 10.0f, FontStyle.Regular, SpreadsheetGear.SystemColors.WindowText);
            this.layout = this.CreateLayout();
            this.overlay = this.CreateOverlay();
      }
      internal override SpreadsheetGear.IWorksheetWindowInfo WindowInfo()
      {
            return null;
      }
      internal override bool IsActive()
      {
            return false;
      }
      internal override void ProcessEvent(TargetState state)
      {
            this.InvalidateView();
      }
      internal override KeyHandlerBase CurrentLayout()
      {
            return this.layout;
      }
      /// <summary>
      /// A caller gets the one overlay only on a match and must handle null otherwise.
      /// </summary>
      internal override SheetToolBase FindOverlay(InputEventArgs position)
      {
            if (this.overlay.Matches(position))
            {
                  return this.overlay;
            }
            return null;
      }
      internal override void ApplyState(StyleFlags flags)
      {
            // The given flags are marked first, then the fixed redraw set from InvalidateView is
            // requested.
            this.View().MarkInvalid(flags);
            this.InvalidateView();
      }
      internal override void ResetState()
      {
            this.ApplyState(StyleFlags.Flag64);
      }
      internal override void ApplyChanges()
      {
            this.Workbook().Refresh();
      }
      internal override void OnIdle()
      {
      }
      internal override void HandleActivate(TargetState state)
      {
            LockState lockState = state.State();
            // Only the painting state draws; every other lock state does nothing.
            if (lockState == LockState.Painting)
            {
                  ShapeRenderer painter = state.Target();
                  // With no sheet the empty-background brush is used, and with any sheet the
                  // unsupported-background brush.
                  ChartItem background = this.Sheet() == null ? painter.GetRoleBrush(ElementKind.EmptyBackground) : painter.GetRoleBrush(ElementKind.UnsupportedBackground);
                  this.messageStyle.SetText(this.StatusMessage());
                  // Text and bounds are reset on each paint before Prepare, so the cell follows
                  // the current sheet and window size.
                  this.messageStyle.SetBounds(this.Left(), this.Top(), this.Right(), this.Bottom());
                  this.messageStyle.Prepare(painter);
                  this.messageStyle.Draw(painter, background, null);
            }
      }
      private string StatusMessage()
      {
            if (this.Sheet() != null)
            {
                  switch (this.Sheet().Type)
                  {
                        case SpreadsheetGear.SheetType.Excel4MacroSheet:
                              return "Macro Sheet Not Supported";
                        case SpreadsheetGear.SheetType.VisualBasicModule:
                              return "Visual Basic Module Sheet Not Supported";
                        case SpreadsheetGear.SheetType.Worksheet:
                              return "Dialog Sheet Not Supported";
                  }
            }
            // Reached when there is no sheet or its type matches none of the three cases.
            return "Invalid Workbook or Display Reference";
      }
      private void InvalidateView()
      {
            this.View().Invalidate(StyleFlags.Flag2 | StyleFlags.Flag16 | StyleFlags.Flag32);
      }
}
