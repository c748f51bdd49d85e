/*
 * Provides float angle helpers and two nested value types for plane geometry. The static methods
 * convert between degrees and radians, wrap an angle into the range starting at -π, and classify
 * an angle by quarter turn. PolarVector holds an angle and a radius and converts to and from float
 * and integer Cartesian points. RightTriangle keeps the two most recently set quantities of a
 * right triangle and treats zero as unknown. Its getters derive a missing value from the known
 * ones and cache it in the field, and each setter clears everything but the previously set
 * element.
 */
using System;

internal static class Angles
{
	/// <summary>
	/// Float approximations of π/2, π and 2π; the methods below repeat the same literal values
	/// directly.
	/// </summary>
	internal const float HalfPi = 1.5707964f;
	internal const float Pi = 3.1415927f;
	internal const float TwoPi = 6.2831855f;

	#region Method 

	internal static float ToDegrees(float radians)
	{
		// For example, π gives 180 and π/2 gives 90.
		return radians * 180f / 3.1415927f;
	}

	internal static float ToRadians(float degrees)
	{
		return degrees * 3.1415927f / 180f;
	}

    internal static bool IsNormalized(float angle)
    {
		// Both bounds are inclusive, so -π and π both count as normalized, while Normalize returns
		// π as -π.
		return angle <= 3.1415927f && angle >= -3.1415927f;
    }

	internal static float Normalize(float angle)
	{
		// Shifting by π maps the range [-π, π) onto [0, 2π). C# % keeps the dividend's sign, so a
		// negative input leaves a negative remainder, which the next step lifts by 2π. For
		// example, 4 gives 7.1416 % 6.2832 = 0.8584, then -2.2832; -4 gives -0.8584, then 5.4248,
		// then 2.2832.
		float shifted = (angle + 3.1415927f) % 6.2831855f;
		if (shifted < 0f)
		{
			shifted += 6.2831855f;
		}
		return shifted - 3.1415927f;
	}

	internal static int GetSector(float angle)
	{
		// Adds a single turn, so angles in [-2π, 0) map into [0, 2π).
		if (angle < 0f)
		{
			angle += 6.2831855f;
		}
		// Sectors count from 1, one per quarter turn: 1.0 rad gives 0.6366 + 1 = 1.6366, which is
		// sector 1; 4.0 rad gives 3.5465, which is sector 3.
		float quarters = angle / 1.5707964f + 1f;
		int sector = (int)quarters;
		// An angle exactly on a quarter boundary gives a whole number and is reported as a
		// negative sector, e.g. 0 gives -1 and π/2 gives -2.
		if (sector != quarters)
		{
			return sector;
		}
		return -sector;
	}
	#endregion

    #region Nested Types

    /// <summary>
    /// Stores an angle in radians with a radius and converts between that form and Cartesian
    /// points.
    /// </summary>
    internal struct PolarVector
    {
        float angle;
        float radius;

        internal PolarVector(float angle, float radius)
        {
            this.angle = angle;
            this.radius = radius;
        }

        internal PolarVector(Offset point)
        {
            this.radius = (float)Math.Sqrt((double)(point.GetX() * point.GetX() + point.GetY() * point.GetY()));
            // Atan2 yields an angle in [-π, π] measured from the positive x axis.
            this.angle = (float)Math.Atan2((double)point.GetY(), (double)point.GetX());
        }

        internal PolarVector(IntPoint point)
        {
            this.radius = (float)Math.Sqrt((double)(point.Horizontal() * point.Horizontal() + point.Vertical() * point.Vertical()));
            this.angle = (float)Math.Atan2(point.Vertical(), point.Horizontal());
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal float Angle()
        {
            return this.angle;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal void Angle(float value)
        {
            this.angle = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal float Radius()
        {
            return this.radius;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal void Radius(float value)
        {
            this.radius = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal Offset ToPointF()
        {
            return new Offset((float)(Math.Cos(this.angle) * (double)this.radius),
						 (float)(Math.Sin(this.angle) * (double)this.radius));
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal void FromPointF(Offset point)
        {
            // Replaces the whole struct value, recomputing both angle and radius from the point.
            this = new PolarVector(point);
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal IntPoint ToPoint()
        {
			// Adding 0.5 before the int cast, which truncates toward zero, rounds non-negative
			// coordinates to the nearest integer, e.g. 2.6 becomes 3.
			return new IntPoint((int)(Math.Cos(this.angle) * (double)this.radius + 0.5),
						 (int)(Math.Sin(this.angle) * (double)this.radius + 0.5));
        }

		[System.Runtime.CompilerServices.SpecialName]
		internal void FromPoint(IntPoint point)
		{
			this = new PolarVector(point);
		}
	}

	/// <summary>
	/// Describes a right triangle by one acute angle and its adjacent, opposite and hypotenuse
	/// sides, where a field value of zero means unknown; latest and previous name the two most
	/// recently set elements, whose values are kept.
	/// </summary>
	internal struct RightTriangle
	{
		TriangleElement latest;
		TriangleElement previous;
		double angle;
		double adjacent;
		double opposite;
		double hypotenuse;

		internal RightTriangle(TriangleElement firstElement, double firstValue, TriangleElement secondElement, double secondValue)
		{
			// All four quantities start unknown (zero) before the two given values are written.
			this.angle = (this.adjacent = (this.opposite = (this.hypotenuse = 0.0)));
			this.previous = firstElement;
			this.latest = secondElement;
			TriangleElement element = firstElement;
			double value = firstValue;
			// The loop runs twice, first with the first element and value and then with the
			// second; if both elements are the same, the second value wins.
			for (int i = 0; i < 2; i++)
			{
				switch (element)
				{
					case TriangleElement.Angle:
						this.angle = value;
						break;

					case TriangleElement.Adjacent:
						this.adjacent = value;
						break;

					case TriangleElement.Opposite:
						this.opposite = value;
						break;

					case TriangleElement.Hypotenuse:
						this.hypotenuse = value;
						break;
				}
				element = secondElement;
				value = secondValue;
			}
		}

		[System.Diagnostics.Conditional("DEBUG")]
		internal void CountDefined() 
		{
			int count = 0;
			if (this.angle > 0.0)
			{
				count++;
			}
			if (this.adjacent > 0.0)
			{
				count++;
			}
			if (this.opposite > 0.0)
			{
				count++;
			}
			if (this.hypotenuse > 0.0)
            {
                count++;
			}
		}

		void SetKnown(TriangleElement element)
		{
			// Setting the same element again leaves previous unchanged; otherwise the two-element
			// history shifts by one.
			if (element != this.latest)
			{
				this.previous = this.latest;
				this.latest = element;
			}
			// Clears every field except previous's, and the calling setter then writes the latest
			// element's field, so exactly two inputs remain. For example, with previous Angle and
			// latest Hypotenuse, setting Opposite makes previous Hypotenuse and clears angle,
			// adjacent and opposite; the caller then stores the new opposite.
			TriangleElement kept = this.previous;
			switch (kept)
			{
				// Reached only for values outside the four named elements, and then nothing is
				// cleared.
				default:
					return;

				case TriangleElement.Angle:
					this.adjacent = (this.opposite = (this.hypotenuse = 0.0));
					return;

				case TriangleElement.Adjacent:
					this.angle = (this.opposite = (this.hypotenuse = 0.0));
					return;

				case TriangleElement.Opposite:
					this.angle = (this.adjacent = (this.hypotenuse = 0.0));
					return;

				case TriangleElement.Hypotenuse:
					this.angle = (this.adjacent = (this.opposite = 0.0));
					return;
			}
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal double Angle()
		{
			if (this.angle == 0.0)
			{
				// Picks the formula by the known sides: adjacent with hypotenuse uses acos,
				// adjacent alone uses atan of opposite over adjacent, and otherwise asin of
				// opposite over hypotenuse. For example, adjacent 3 and hypotenuse 5 give
				// acos(0.6) ≈ 0.9273.
				this.angle = ((this.adjacent > 0.0) ? ((this.hypotenuse > 0.0) ? Math.Acos(this.adjacent / this.hypotenuse) : Math.Atan(this.opposite / this.adjacent)) : Math.Asin(this.opposite / this.hypotenuse));
			}
			return this.angle;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal void SetAngle(double value)
		{
			this.SetKnown(TriangleElement.Angle);
			this.angle = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal double Adjacent()
		{
			if (this.adjacent == 0.0)
			{
				// Opposite 4 and hypotenuse 5 give sqrt(25 - 16) = 3. With only opposite it uses
				// opposite / tan(angle), otherwise cos(angle) × hypotenuse. Because zero means
				// unknown, a stored zero is recomputed on every read.
				this.adjacent = ((this.opposite > 0.0) ? ((this.hypotenuse > 0.0) ? Math.Sqrt(this.hypotenuse * this.hypotenuse - this.opposite * this.opposite) : (this.opposite / Math.Tan(this.angle))) : (Math.Cos(this.angle) * this.hypotenuse));
			}
			return this.adjacent;
		}

		/// <summary>
		/// Marks the adjacent side as known and stores value in it.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		internal void Angle(double value)
		{
			this.SetKnown(TriangleElement.Adjacent);
			this.adjacent = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal double Opposite()
		{
			if (this.opposite == 0.0)
			{
				// Uses sqrt(hypotenuse² - adjacent²), tan(angle) × adjacent, or sin(angle) ×
				// hypotenuse; for example, adjacent 3 and hypotenuse 5 give 4.
				this.opposite = ((this.adjacent > 0.0) ? ((this.hypotenuse > 0.0) ? Math.Sqrt(this.hypotenuse * this.hypotenuse - this.adjacent * this.adjacent) : (Math.Tan(this.angle) * this.adjacent)) : (Math.Sin(this.angle) * this.hypotenuse));
			}
			return this.opposite;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal void Adjacent(double value)
		{
			this.SetKnown(TriangleElement.Opposite);
			this.opposite = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal double Hypotenuse()
		{
			if (this.hypotenuse == 0.0)
			{
				// Adjacent 3 and opposite 4 give 5; with only one side known, that side is divided
				// by cos or sin of the angle.
				this.hypotenuse = ((this.adjacent > 0.0) ? ((this.opposite > 0.0) ? Math.Sqrt(this.adjacent * this.adjacent + this.opposite * this.opposite) : (this.adjacent / Math.Cos(this.angle))) : (this.opposite / Math.Sin(this.angle)));
			}
			return this.hypotenuse;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal void Opposite(double value)
		{
			this.SetKnown(TriangleElement.Hypotenuse);
			this.hypotenuse = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal double Complement()
		{
			// Goes through Angle(), so it may derive and cache the angle first; an angle of 0.9273
			// gives 0.6435.
			return 1.5707963267948966 - this.Angle();
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal void Hypotenuse(double value)
		{
			this.SetAngle(1.5707963267948966 - value);
		}

		/// <summary>
		/// Mirrors the triangle across its other acute angle. For example, adjacent 3, opposite 4
		/// and angle 0.9273 become adjacent 4, opposite 3 and angle 0.6435.
		/// </summary>
		internal void Transpose()
		{
			double swap = this.adjacent;
			this.adjacent = this.opposite;
			this.opposite = swap;
			// An unknown angle stays zero instead of becoming π/2.
			if (this.angle != 0.0)
			{
				this.angle = 1.5707963267948966 - this.angle;
			}
			// The Adjacent and Opposite labels in previous and latest are swapped too, so a later
			// SetKnown keeps the fields that now hold the known values.
			this.previous = this.previous == TriangleElement.Adjacent ? TriangleElement.Opposite : (this.previous == TriangleElement.Opposite ? TriangleElement.Adjacent : this.previous);
			switch (this.latest)
			{
				case TriangleElement.Adjacent:
					this.latest = TriangleElement.Opposite;
					return;

				case TriangleElement.Opposite:
					this.latest = TriangleElement.Adjacent;
					return;

				default:
					return;
			}
		}

		internal enum TriangleElement
		{
			Angle,
			Adjacent,
			Opposite,
			Hypotenuse
		}
	}

	#endregion
}
