/*
 * Holds a color paired with a float offset as a mutable value type, with value equality defined by
 * comparing both fields through the static Equality and Inequality methods.
 */
using SpreadsheetGear;

internal struct ColorStop
{
    #region Instance Fields

    private Color color;
    private float offset;

    #endregion

    #region Constructor

    internal ColorStop( Color color, float offset )
    {
        this.color = color;
        this.offset = offset;
    }

    #endregion

    #region Instance Properties

    internal Color GetColor()
    {
        return color;
    }
    internal void SetColor( Color value )
    {
        color = value;
    }

    internal float GetOffset()
    {
        return offset;
    }
    internal void SetOffset( float value )
    {
        offset = value;
    }

    #endregion

    #region Methods

    public override bool Equals( object obj )
    {
        // A null or any object that is not a ColorStop gives false before the cast is tried.
        return obj is ColorStop && ColorStop.Equality( this, (ColorStop)obj );
    }

    public override int GetHashCode()
    {
        // XOR of both field hashes, so stops that Equality treats as equal hash alike.
        return GetColor().GetHashCode() ^ GetOffset().GetHashCode();
    }
    #endregion

    #region Operators
    public static bool Equality( ColorStop left,
        ColorStop right )
    {
        // Offsets must match exactly, so 0.5f and 0.50001f are different stops.
        return left.GetColor() == right.GetColor() && left.GetOffset() == right.GetOffset();
    }

    public static bool Inequality( ColorStop left,
        ColorStop right )
    {
        return !ColorStop.Equality( left,
            right );
    }
    #endregion
}
