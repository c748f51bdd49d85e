using System;
using System.Globalization;

namespace SpreadsheetGear
{
	/// <summary>
	/// Text orientation angles in degrees. Vertical is a separate code outside the -90 to 90 angle
	/// range.
	/// </summary>
	public class Orientation
	{
        public const int Downward = -90;
        public const int Horizontal = 0;
        public const int Upward = 90;
        public const int Vertical = 255;		
	}

    /// <summary>
    /// Represents a key used when sorting a range.
    /// </summary>
    public class SortKey
    {
        /// <summary>
        /// Constructs the SortKey.
        /// </summary>
        /// <param name="key">The cell or range of cells within the Range to sort by.</param>
        /// <param name="order">The sort order.</param>
        /// <param name="dataOption">Option for sorting text.</param>
        public SortKey(int key, SortOrder order, SortDataOption dataOption)
        {
            Key = key;
            Order = order;
            DataOption = dataOption;
        }
        /// <summary>
        /// Gets or sets key to sort on.
        /// </summary>
        public int Key
        {
            get { return _key; }
            set { _key = value; }
        }
        /// <summary>
        /// Gets or sets the order to sort in.
        /// </summary>
        public SortOrder Order
        {
            get { return _order; }
            // Any value other than Ascending, including an undefined enum value, gives a sign of
            // -1.
            set
            {
                _order = value;
                // KeySign is kept in step here so the sort can multiply a comparison result by it
                // instead of testing Order each time.
                _keySign = value == SortOrder.Ascending ? 1 : -1;
            }
        }
        /// <summary>
        /// Either 1 or -1 once Order has been set. It is assigned only through the Order setter.
        /// </summary>
        internal int KeySign
        { get { return _keySign; } }
        /// <summary>
        /// Gets or sets the option for sorting text.
        /// </summary>
        public SortDataOption DataOption
        {
            get { return _dataOption; }
            set { _dataOption = value; }
        }
        int _key;
        int _keySign;
        SortOrder _order;
        SortDataOption _dataOption;
    }

	/// <summary>
	/// Only the two shared instances below exist, because the constructor is private.
	/// </summary>
	public class EndCalculateEventArgs : EventArgs
	{
		/// <summary>
		/// Gets whether event was generated on background calculation thread.
		/// </summary>
		public bool BackgroundCalculation
		{ get { return _backgroundCalculation; } }
        private bool _backgroundCalculation;
        private EndCalculateEventArgs(bool backgroundCalculation)
        { _backgroundCalculation = backgroundCalculation; }
        /// <summary>
        /// The shared instances are reused for every event, which works because the only state is a
        /// read-only flag.
        /// </summary>
        internal readonly static EndCalculateEventArgs BackgroundThread = new EndCalculateEventArgs(true);
        internal readonly static EndCalculateEventArgs OtherThread = new EndCalculateEventArgs(false);
    }
}
