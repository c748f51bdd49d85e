using System;
using SpreadsheetGear.Shapes;

/// <summary>
/// The line of a shape, read from and written to its property table: colour, dash, opacity,
/// whether it is drawn and its width.
/// </summary>
internal sealed class ShapeLineFormat : ILineFormat
{
	private readonly DrawingContainer.ShapeImpl shape;

	internal ShapeLineFormat(DrawingContainer.ShapeImpl shape)
	{
		this.shape = shape;
	}

	/// <summary>
	/// The line dashings of the table in LineDashStyle order.
	/// </summary>
	private static readonly uint[] Dashings = { 0, 2, 1, 3, 6, 8, 4, 7, 9, 10, 5, 2 };

	private GradientStopHelpers.Item Table()
	{
		this.shape.Reset();
		return this.shape.Properties;
	}

	private void Changed()
	{
		this.shape.Select2(DrawingContainer.ShapeAction.Value2);
	}

	public IColorFormat ForeColor
	{
		get { return new ShapeColorFormat(this.shape.Workbook, new LineColor(this, GradientStopHelpers.PropertyId.LineColor)); }
	}

	public IColorFormat BackColor
	{
		get { return new ShapeColorFormat(this.shape.Workbook, new LineColor(this, GradientStopHelpers.PropertyId.LineBackColor)); }
	}

	public LineDashStyle DashStyle
	{
		get
		{
			uint dashing = this.Table().GetProperty(GradientStopHelpers.PropertyId.LineDashing).RawValue();
			int index = Array.IndexOf(Dashings, dashing);
			return index < 0 ? LineDashStyle.Solid : (LineDashStyle)index;
		}
		set
		{
			this.Table().SetValue(GradientStopHelpers.PropertyId.LineDashing, Dashings[(int)value]);
			this.Changed();
		}
	}

	/// <summary>
	/// One minus the line's opacity: 0.25 is stored as opacity 0.75.
	/// </summary>
	public double Transparency
	{
		get { return 1.0 - this.Table().EvaluateAsDoubleValue(GradientStopHelpers.PropertyId.LineOpacity); }
		set
		{
			this.Table().SetValue(GradientStopHelpers.PropertyId.LineOpacity, 1.0 - value);
			this.Changed();
		}
	}

	public bool TransparencyDefined
	{
		get { return true; }
	}

	public bool Visible
	{
		get { return this.Table().GetBit(GradientStopHelpers.PropertyId.LineStyleBooleans, 0x8, 0x8); }
		set
		{
			this.Table().SetBit(GradientStopHelpers.PropertyId.LineStyleBooleans, 0x8, value);
			this.Changed();
		}
	}

	public bool VisibleDefined
	{
		get { return true; }
	}

	/// <summary>
	/// The width in points; the table holds it in EMU.
	/// </summary>
	public double Weight
	{
		get { return GradientStopHelpers.ToPoints(this.Table().GetProperty(GradientStopHelpers.PropertyId.LineWidth).RawValue()); }
		set
		{
			if (value < 0)
			{
				throw new ArgumentOutOfRangeException("Weight");
			}
			this.Table().SetValue(GradientStopHelpers.PropertyId.LineWidth, GradientStopHelpers.FromPoints(value));
			this.Changed();
		}
	}

	public bool WeightDefined
	{
		get { return true; }
	}

	/// <summary>
	/// One of the line's colours, as the colour format edits it.
	/// </summary>
	private sealed class LineColor : IShapeFillColor
	{
		private readonly ShapeLineFormat owner;
		private readonly GradientStopHelpers.PropertyId id;

		internal LineColor(ShapeLineFormat owner, GradientStopHelpers.PropertyId id)
		{
			this.owner = owner;
			this.id = id;
		}

		public ThemeColor2 BackColor
		{
			get
			{
				GradientStopHelpers.Item table = this.owner.Table();
				return new ThemeColor2(table.GetColor(table.Palette(), this.id));
			}
			set
			{
				GradientStopHelpers.Item table = this.owner.Table();
				EvaluationContext book = table.Palette();
				table.SetValue(this.id, GradientStopHelpers.FromColor(value.ToColor(book != null ? book.ColorContext() : null)));
				this.owner.Changed();
			}
		}

		public bool IsVisible
		{
			get { return this.owner.Visible; }
		}
	}
}
