/// <summary>
/// Holds a four-component double value with x, y, z and w parts, read and written through accessor
/// methods. Zero is the all-zero default, and IsZero tests for it exactly.
/// </summary>
internal struct Quaternion
{
    double x;
    double y;
    double z;
    double w;

    internal static readonly Quaternion Zero = default(Quaternion);

	internal Quaternion(double x, double y, double z, double w)
	{
		this.x = x;
		this.y = y;
		this.z = z;
		this.w = w;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal double W()
	{
		return this.w;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void W(double value)
	{
		this.w = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsZero()
	{
		// The comparison is exact, so a component as small as 1e-300 counts as nonzero.
		return this.x == 0.0 && this.y == 0.0 && this.z == 0.0 && this.w == 0.0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal double X()
	{
		return this.x;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetX(double value)
	{
		this.x = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal double Z()
	{
		return this.z;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void X(double value)
	{
		this.x = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal double Y()
	{
		return this.y;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void Z(double value)
	{
		this.z = value;
	}
}
