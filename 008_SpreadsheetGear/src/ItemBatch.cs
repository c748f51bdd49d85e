/// <summary>
/// Reads or writes one property across every shape in a collection. The two checks take shape 0 as
/// the reference and return false at the first shape that differs; a single shape counts as
/// uniform. The two setters write each shape in order and notify it with the same args right after
/// its own write.
/// </summary>
internal class ItemBatch {
    internal static bool AllSameValue(IShapeCollection shapes, PropertyBag.PropertyId propertyId) {
        int count = shapes.Count;
        if (count == 1) {
            return true;
        }
        // Values are compared as Int32, so 5, 5, 7 returns false when index 2 is reached.
        int first = shapes.GetShapeAt(0).GetProperty(propertyId).ToInt32();
        for (int i = 1; i < count; i++) {
            if (shapes.GetShapeAt(i).GetProperty(propertyId).ToInt32() != first) {
                return false;
            }
        }
        return true;
    }
    internal static bool AllSameResult(IShapeCollection shapes, PropertyBag.PropertyId propertyId, uint mask, uint value) {
        int count = shapes.Count;
        if (count == 1) {
            return true;
        }
        // Only the TestBits outcomes are compared, so shapes whose raw values differ outside the
        // mask still count as the same.
        bool first = shapes.GetShapeAt(0).TestBits(propertyId, mask, value);
        for (int i = 1; i < count; i++) {
            if (shapes.GetShapeAt(i).TestBits(propertyId, mask, value) != first) {
                return false;
            }
        }
        return true;
    }
    internal static void SetFlagAndNotify(IShapeCollection shapes, PropertyBag.PropertyId propertyId, uint mask, bool value, IShapeEventArgs args) {
        for (int count = shapes.Count, i = 0; i < count; i++) {
            PropertyBag.Item item = shapes.GetShapeAt(i);
            item.SetFlag(propertyId, mask, value);
            // Each shape is notified right after its own write, so a handler sees earlier shapes
            // already changed and later shapes not yet changed.
            item.Notify(args);
        }
    }
    internal static void SetAndNotify(IShapeCollection shapes, PropertyBag.PropertyId propertyId, uint value, IShapeEventArgs args) {
        for (int count = shapes.Count, i = 0; i < count; i++) {
            PropertyBag.Item item = shapes.GetShapeAt(i);
            item.SetValue(propertyId, value);
            item.Notify(args);
        }
    }
    public ItemBatch() {
    }
}
