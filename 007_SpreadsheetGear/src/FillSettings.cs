/// <summary>
/// How a gradient brush is laid over the box it fills: ᜀ the angle in degrees, ᜁ whether the brush
/// is fitted to the box at all, ᜂ whether it is mirrored, ᜅ the tile insets. ᜆ fits nothing: the
/// brush already follows the shape's own outline.
/// </summary>
internal class FillSettings
{
    internal static readonly FillSettings ᜆ = new FillSettings(0f, false, false, new GradientRect());

    private readonly float angle;
    private readonly bool fitted;
    private readonly bool mirrored;
    private readonly GradientRect tile;

    internal FillSettings(float angle, bool fitted, bool mirrored, GradientRect tile)
    {
        this.angle = angle;
        this.fitted = fitted;
        this.mirrored = mirrored;
        this.tile = tile;
    }

    internal float ᜀ() { return angle; }

    internal bool ᜁ() { return fitted; }

    internal bool ᜂ() { return mirrored; }

    internal GradientRect ᜅ() { return tile; }

    public override bool Equals(object obj)
    {
        FillSettings other = obj as FillSettings;
        return other != null && other.angle == angle && other.fitted == fitted && other.mirrored == mirrored && GradientRect.AreEqual(other.tile, tile);
    }

    public override int GetHashCode()
    {
        return angle.GetHashCode() ^ (fitted ? 1 : 0) ^ (mirrored ? 2 : 0);
    }
}
