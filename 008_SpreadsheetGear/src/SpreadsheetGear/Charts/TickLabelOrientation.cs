using System;

namespace SpreadsheetGear.Charts
{
	/// <summary>TickLabelOrientation values</summary>
	public class TickLabelOrientation
	{
		/// <summary>Automatic</summary>
		public const int Automatic = System.Int32.MinValue;
		/// <summary>Downward</summary>
		public const int Downward = -90;
		/// <summary>Horizontal</summary>
		public const int Horizontal = 0;
		/// <summary>Upward</summary>
		public const int Upward = 90;
		/// <summary>Vertical</summary>
		public const int Vertical = 255;
	}
}
