/// <summary>
/// Holds a float offset whose horizontal part is read and set as X and its vertical part as Y;
/// IsZero needs both to be exactly zero.
/// </summary>
internal struct Offset
{
	float H;
	float V;
	internal static readonly Offset Empty = new Offset(0.0f, 0.0f);

	internal Offset(float h, float v)
	{
		this.H = h;
		this.V = v;
	}

	internal float GetX() { return this.H; }
	internal void SetX(float value) { this.H = value; }
	internal float GetY() { return this.V; }
	internal void SetY(float value) { this.V = value; }

	internal bool IsZero()
	{
		return (this.H == 0.0f && this.V == 0.0f);
	}
}
