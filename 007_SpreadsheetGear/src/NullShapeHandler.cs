/*
 * Shape handler that does nothing: Release and DrawContent are empty, and HitTest always returns
 * false.
 */
using SpreadsheetGear.Charts;
using SpreadsheetGear.Shapes;

internal class NullShapeHandler : ShapeBase {
    internal NullShapeHandler(ShapeCommand command)
        : base(command) {
    }

    internal override void Release() {
    }

    internal override bool HitTest(int x, int y) {
        return false;
    }

    internal override void DrawContent(ShapeRenderer renderer) {
    }
}
