/// <summary>
/// A 2-D transform the text and shape layout reuses (the GDI+ form is ShapeDataAdapter): ᦆ resets
/// it, ᜀ turns it about the centre of a box, ᦊ maps points through it and ᦅ releases it.
/// </summary>
internal abstract class ShapeData
{
    internal abstract void ᦅ();

    internal abstract void ᦆ();

    internal abstract void RotateAt2(double angle, double x, double y);

    internal abstract void Translate2(double offsetX, double offsetY);

    internal abstract void ᦊ(Offset[] points);

    /// <summary>
    /// Appends a rotation by <paramref name="angle"/> degrees about the centre of
    /// <paramref name="bounds"/>.
    /// </summary>
    internal void ᜀ(double angle, RectFModel bounds)
    {
        this.RotateAt2(angle, bounds.ᜀ() + bounds.ᜂ() / 2.0, bounds.ᜁ() + bounds.ᜃ() / 2.0);
    }
}
