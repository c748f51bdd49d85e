/// <summary>
/// Mutable pair of float coordinates with get and set methods; IsZero is true only when both are
/// exactly 0, which the default Zero value satisfies.
/// </summary>
internal struct FloatVector2
{
    float x;
    float y;

    internal static readonly FloatVector2 Zero = default(FloatVector2);

	internal FloatVector2(float x, float y)
	{
		this.x = x;
		this.y = y;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal float X()
	{
		return this.x;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void X(float value)
	{
		this.x = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal float Y()
	{
		return this.y;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void Y(float value)
	{
		this.y = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsZero()
	{
		return this.y == 0f && this.x == 0f;
	}
}
