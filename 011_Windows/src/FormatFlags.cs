/*
 * Records which font properties (family, size, style and weight) the style of a header or sheet
 * tab sets, looking at an element only once. Each nested subclass's Measure runs only while
 * Checked is false. It measures the element at zero size, scans the element's Style through Cache,
 * then sets Checked so later calls return at once. The sheet tab variant also keeps a section
 * brush and the foreground brush. The shown code only ever sets the flags to true, so they reflect
 * the first element measured.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using SpreadsheetGear.Windows.Controls;

internal class FormatFlags
{
	private bool fontFamilySet;
	private bool fontSizeSet;
	private bool fontStyleSet;
	private bool fontWeightSet;
	/// <summary>
	/// Nothing shown resets this, so each instance measures at most one element.
	/// </summary>
	private bool isChecked;

	internal bool IsFontFamilySet
	{
		get
		{
			return this.fontFamilySet;
		}

		set
		{
			this.fontFamilySet = value;
		}
	}

	internal bool IsFontSizeSet
	{
		get
		{
			return this.fontSizeSet;
		}

		set
		{
			this.fontSizeSet = value;
		}
	}

	internal bool IsFontStyleSet
	{
		get
		{
			return this.fontStyleSet;
		}

		set
		{
			this.fontStyleSet = value;
		}
	}

	internal bool IsFontWeightSet
	{
		get
		{
			return this.fontWeightSet;
		}

		set
		{
			this.fontWeightSet = value;
		}
	}

	/// <summary>
	/// Private, yet reachable from the nested subclasses, because nested types can use their outer
	/// type's private members.
	/// </summary>
	private bool Checked
	{
		get
		{
			return this.isChecked;
		}

		set
		{
			this.isChecked = value;
		}
	}

	/// <summary>
	/// A null style leaves every flag unchanged. Only the style's own Setters collection is read,
	/// and any entry that is not a Setter fails the as-cast and is skipped. A setter for some other
	/// property sets nothing.
	/// </summary>
	private void Cache(Style style)
	{
		if (style != null)
		{
			SetterBaseCollection setters = style.Setters;
			for (int i = 0; i < setters.Count; i++)
			{
				Setter setter = setters[i] as Setter;
				if (setter != null)
				{
					DependencyProperty property = setter.Property;
					if (property == Control.FontFamilyProperty)
					{
						this.IsFontFamilySet = true;
					}
					else if (property == Control.FontSizeProperty)
					{
						this.IsFontSizeSet = true;
					}
					else if (property == Control.FontStyleProperty)
					{
						this.IsFontStyleSet = true;
					}
					else if (property == Control.FontWeightProperty)
					{
						this.IsFontWeightSet = true;
					}
				}
			}
		}
	}

	internal class ColumnHeaderMeasure : FormatFlags
	{
		internal void Measure(ColumnHeader colHeader)
		{
			if (!this.Checked)
			{
				// The header is measured before its Style is read and cached.
				colHeader.Measure(new Size(0, 0));
				this.Cache(colHeader.Style);
				this.Checked = true;
			}
		}
	}

	internal class RowHeaderMeasure : FormatFlags
	{
		internal void Measure(RowHeader rowHeader)
		{
			if (!this.Checked)
			{
				rowHeader.Measure(new Size(0, 0));
				this.Cache(rowHeader.Style);
				this.Checked = true;
			}
		}
	}

	internal class SheetTabMeasure : FormatFlags
	{
		internal Brush SectionBrush
		{
			get
			{
				return this.sectionBrush;
			}
		}

		internal void SetSectionBrush(Brush value)
		{
			this.sectionBrush = value;
		}

		private Brush sectionBrush;

		internal Brush ForegroundBrush
		{
			get
			{
				return this.foregroundBrush;
			}
		}

		internal void SetForegroundBrush(Brush value)
		{
			this.foregroundBrush = value;
		}

		private Brush foregroundBrush;

		internal void Measure(SheetTab tab)
		{
			if (!base.Checked)
			{
				tab.Measure(new Size(0, 0));
				this.Cache(tab.Style);
				// The left section's Background wins over the right section's Fill. If neither
				// element exists, SectionBrush stays null.
				if (tab.HasLeftSectionElement)
				{
					this.SetSectionBrush(tab.LeftSectionElement.Background);
				}
				else if (tab.HasRightSectionElement)
				{
					this.SetSectionBrush(tab.RightSectionElement.Fill);
				}

				// Taken whether or not a section element exists.
				this.SetForegroundBrush(tab.Foreground);
				this.Checked = true;
			}
		}
	}
}
