/// <summary>
/// Hit-test filter that accepts every shape except locked ones.
/// </summary>
internal abstract class ShapeFilter3 : ShapeBase {
    private bool isLocked;
    internal ShapeFilter3(ShapeBase.ShapeCommand command) : base(command) {
    }
    internal bool IsLocked() {
        return this.isLocked;
    }
    internal bool AcceptsAll() {
        return true;
    }
    internal override void Reset() {
    }
    internal override bool HitTest(int x, int y) {
        // A locked shape never registers a hit, wherever the point lies.
        if (!this.isLocked) {
            return this.Bounds.Contains(x, y);
        }
        return false;
    }
    internal override void AttachShape(SpreadsheetGear.Shapes.IShape shape) {
        base.AttachShape(shape);
        // The lock state is read once here, so changes made to the shape afterwards are not seen
        // until AttachShape runs again.
        this.isLocked = AutoShapeGeometry.IsLockedObject(shape);
    }
}
