/// <summary>
/// Reads from the first shape only but writes to every shape; IsVisible tells whether the first
/// shape's color is shared by all of them.
/// </summary>
internal class FirstValueBinding : IShapeFillColor {
    #region Private Fields
    private readonly IShapeCollection shapes;
    private readonly bool useAlternateFill;
    private readonly bool useDirectColor;
    #endregion

    #region Construction
    internal FirstValueBinding(IShapeCollection shapes, bool useAlternateFill, bool useDirectColor) {
        this.shapes = shapes;
        this.useAlternateFill = useAlternateFill;
        this.useDirectColor = useDirectColor;
    }
    #endregion

    #region Private Methods
    /// <summary>
    /// The alternate fill needs an extra step to reach its stop list; the primary fill is returned
    /// directly.
    /// </summary>
    private FillTypes GetFillStops(GradientStopHelpers.Item item) {
        if (!this.useAlternateFill) {
            return item.GetFill(false);
        }
        return item.GetFill(true);
    }

    private FillTypes GetFillStopsAt(int index) {
        var flag = this.shapes.Item(index);
        return this.GetFillStops(flag);
    }

    private bool TestAll(System.Predicate<FillTypes> predicate) {
        return GradientStopHelpers.PropertyTable.ᜀ(this.shapes, this.useAlternateFill, predicate);
    }

    private void ForEach(System.Action<FillTypes> action) {
        GradientStopHelpers.PropertyTable.ᜀ(this.shapes, this.useAlternateFill, action);
    }
    #endregion

    #region IShapeFillColor Interface Properties
    public ThemeColor2 BackColor {
        get {
            // Index 0 is read without a count check, so the collection must hold at least one
            // shape.
            return this.useDirectColor ? this.GetFillStopsAt(0).SecondaryColor() : this.GetFillStopsAt(0).PrimaryColor();
        }
        set {
            if (this.useDirectColor) {
                this.ForEach(stops => stops.SetSecondaryColorValue(value));
                return;
            }
            this.ForEach(stops => stops.SetPrimaryColorValue(value));
        }
    }

    public bool IsVisible {
        get {
            var flag = this.BackColor;
            // Compares against the same color slot the getter reads, so the answer matches what
            // BackColor reports.
            return !this.useDirectColor ? this.TestAll(stops => flag.Equals(stops.PrimaryColor())) : this.TestAll(stops => flag.Equals(stops.SecondaryColor()));
        }
    }
    #endregion
}
