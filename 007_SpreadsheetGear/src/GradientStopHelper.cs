/// <summary>
/// Throws, never returns, an InvalidOperationException when gradient stops are used without
/// gradient fill.
/// </summary>
internal static class GradientStopHelper
{
    internal static System.Exception GradientStopError()
    {
        throw new System.InvalidOperationException("Gradient stops can only be accessed on shapes with gradient fill.");
    }
}
