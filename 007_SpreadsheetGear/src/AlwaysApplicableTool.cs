/// <summary>
/// Base for sheet tools whose IsApplicable accepts every input event.
/// </summary>
internal abstract class AlwaysApplicableTool : SheetToolBase {
    internal AlwaysApplicableTool(WindowInteractionBase A_0) : base(A_0) {}

    internal override bool IsApplicable(InputEventArgs A_0) {
        return true;
    }
}
