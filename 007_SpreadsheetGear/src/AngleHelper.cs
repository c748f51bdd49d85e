using System;

/// <summary>
/// Angles for rotated text and shapes: degrees to radians, an angle brought into one turn, and
/// where an angle lies (on an axis or in a quadrant). A point can be turned about the origin in
/// polar form.
/// </summary>
internal static class AngleHelper
{
	private const double Tolerance = 1e-6;

	/// <summary>
	/// Degrees to radians.
	/// </summary>
	internal static float ᜃ(float degrees)
	{
		return (float)(degrees * Math.PI / 180.0);
	}

	/// <summary>
	/// The same angle in radians within 0 (inclusive) to 2π (exclusive).
	/// </summary>
	internal static float ᜁ(float radians)
	{
		double turn = 2.0 * Math.PI;
		double angle = radians % turn;
		if (angle < 0)
			angle += turn;
		if (turn - angle < Tolerance)
			angle = 0;
		return (float)angle;
	}

	/// <summary>
	/// Where an angle of one turn (see ᜁ) lies: -1, -2, -3, -4 on the axis at 0, 90, 180 and
	/// 270 degrees; 1 to 4 inside the first to fourth quadrant.
	/// </summary>
	internal static int ᜀ(float radians)
	{
		double quarter = Math.PI / 2.0;
		double steps = radians / quarter;
		double nearest = Math.Round(steps);
		if (Math.Abs(steps - nearest) * quarter < Tolerance)
			return -((int)nearest % 4) - 1;
		return (int)Math.Floor(steps) % 4 + 1;
	}

	/// <summary>
	/// A point in polar form about the origin: its angle (radians, from the x axis towards the y
	/// axis) can be changed and the point read back.
	/// </summary>
	internal struct Rotation
	{
		private float radius;
		private float angle;

		internal Rotation(Offset point)
		{
			radius = (float)Math.Sqrt((double)point.GetX() * point.GetX() + (double)point.GetY() * point.GetY());
			angle = (float)Math.Atan2(point.GetY(), point.GetX());
		}

		internal float ᜀ()
		{
			return angle;
		}

		internal void ᜀ(float value)
		{
			angle = value;
		}

		internal Offset ᜂ()
		{
			return new Offset((float)(radius * Math.Cos(angle)), (float)(radius * Math.Sin(angle)));
		}
	}
}
