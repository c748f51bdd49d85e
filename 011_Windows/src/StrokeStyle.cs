/*
 * Holds pen settings for a stroke as mutable properties, which start as a flat-capped, mitered,
 * solid default. SetDashStyle rebuilds the dash list from the pattern for a dash style, and
 * Freeze2 freezes the brush and the dash list once setup is done.
 */
using System.Windows;
using System.Windows.Media;
using SpreadsheetGear.Shapes;
using LineDashStyle = SpreadsheetGear.Shapes.LineDashStyle;

internal class StrokeStyle
{
	private Brush brush;

	private DoubleCollection dashes;

	private PenLineCap dashCap;

	private double dashOffset;

	private LineDashStyle dashStyle;

	private PenLineCap startCap;

	private PenLineJoin lineJoin;

	private double miterLimit;

	private PenLineCap endCap;

	private double thickness;

	internal Brush Brush
	{
		get
		{
			return brush;
		}
		set
		{
			brush = value;
		}
	}

	internal DoubleCollection Dashes
	{
		get
		{
			return dashes;
		}
		set
		{
			dashes = value;
		}
	}

	internal PenLineCap DashCap
	{
		get
		{
			return dashCap;
		}
		set
		{
			dashCap = value;
		}
	}

	internal double DashOffset
	{
		get
		{
			return dashOffset;
		}
		set
		{
			dashOffset = value;
		}
	}

	internal LineDashStyle DashStyle
	{
		get
		{
			return dashStyle;
		}
		set
		{
			dashStyle = value;
		}
	}

	internal PenLineCap StartCap
	{
		get
		{
			return startCap;
		}
		set
		{
			startCap = value;
		}
	}

	internal PenLineJoin LineJoin
	{
		get
		{
			return lineJoin;
		}
		set
		{
			lineJoin = value;
		}
	}

	internal double MiterLimit
	{
		get
		{
			return miterLimit;
		}
		set
		{
			miterLimit = value;
		}
	}

	internal PenLineCap EndCap
	{
		get
		{
			return endCap;
		}
		set
		{
			endCap = value;
		}
	}

	internal double Thickness
	{
		get
		{
			return thickness;
		}
		set
		{
			thickness = value;
		}
	}

	internal StrokeStyle(System.Windows.Media.Brush brush, double thickness)
	{
		Dashes = new System.Windows.Media.DoubleCollection();
		DashCap = PenLineCap.Flat;
		DashOffset = 0;
		DashStyle = LineDashStyle.Solid;
		StartCap = PenLineCap.Flat;
		LineJoin = PenLineJoin.Miter;
		MiterLimit = 10;
		EndCap = PenLineCap.Flat;
		Brush = brush;
		Thickness = thickness;
	}

	internal void SetDashStyle(LineDashStyle style)
	{
		Dashes.Clear();
		DashCap = PenLineCap.Flat;
		DashOffset = 0;
		DashStyle = style;
		float[] array = ColorIndexes.GetDashPattern(style);
		// With a null pattern the dash list stays empty while DashStyle still records the style.
		if (array == null)
		{
			return;
		}
		// Round dashes follow the end cap, so EndCap must be set before this call for round dashes
		// to apply.
		if (EndCap == PenLineCap.Round)
		{
			DashCap = PenLineCap.Round;
		}
		for (int i = 0; i < array.Length; i++)
		{
			double num = array[i];
			// WPF dash lengths are in units of thickness, and round caps add half a thickness at
			// each end, so dashes at indices 0, 2 and 4 shrink by one and gaps grow by one. For
			// example, a pattern of 3,1 becomes 2,2.
			if (DashCap == PenLineCap.Round)
			{
				if (i == 0 || i == 2 || i == 4)
				{
					num--;
				}
				else
				{
					num++;
				}
			}
			Dashes.Add(num);
		}
	}

	/// <summary>
	/// Frozen objects are read-only, so a later SetDashStyle would throw on Clear or Add. Call this
	/// last.
	/// </summary>
	internal void Freeze2()
	{
		Brush.Freeze();
		Dashes.Freeze();
	}
}
