namespace SpreadsheetGear.Charts
{
	/// <summary>
	/// Orientation values are angles in degrees, except the Automatic and Vertical markers.
	/// </summary>
	public class TickLabelOrientation
	{
		/// <summary>
		/// Use Automatic Tick Label Orientation.
		/// </summary>
		public const int Automatic = int.MinValue;

		/// <summary>
		/// -90 is Downward Tick Label Orientation.
		/// </summary>
		public const int Downward = -90;

		/// <summary>
		/// 0 is Horizontal Tick Label Orientation.
		/// </summary>
		public const int Horizontal = 0;

		/// <summary>
		/// +90 is Upward Tick Label Orientation.
		/// </summary>
		public const int Upward = +90;

		/// <summary>
		/// 255 is Vertical Tick Label Orientation.
		/// </summary>
		public const int Vertical = 255;
	}
}
