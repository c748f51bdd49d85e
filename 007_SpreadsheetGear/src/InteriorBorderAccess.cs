/// <summary>
/// The colours of a cell interior (or of a format condition's interior) as colour values, which
/// keep a theme colour or a palette index where a plain colour would lose it. The fill colour is
/// the interior's Color, the pattern colour its PatternColor.
/// </summary>
internal interface InteriorBorderAccess
{
    ColorValue GetFillColorValue();
    void SetFillColorValue(ColorValue value);
    ColorValue GetPatternColorValue();
    void SetPatternColorValue(ColorValue value);
}
