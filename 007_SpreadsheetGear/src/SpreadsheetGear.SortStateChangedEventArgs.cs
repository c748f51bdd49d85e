/*
 * Event data that pairs a cached range address with a ToggleState. IsPending reports whether that
 * state is Value0, and the state can be changed after construction.
 */
using System;

	internal class StateChangedEventArgs : EventArgs
	{
		#region Static fields
		/// <summary>
		/// Shared instance with no address whose state is Value1, so IsPending returns false for
		/// it.
		/// </summary>
		public static readonly StateChangedEventArgs Empty = new StateChangedEventArgs(null, ToggleState.Value1);
		#endregion

		#region Fields
		private string _cachedRangeAddress;
		private ToggleState _state;
		#endregion

		#region Declaration
		public StateChangedEventArgs( string cachedRangeAddress, ToggleState state)
		{
			_cachedRangeAddress = cachedRangeAddress;
			_state = state;
		}
		#endregion

		#region Public methods
		public bool IsPending()
		{
			return _state == ToggleState.Value0;
		}
		#endregion

		#region Properties
		public ToggleState GetState()
        {
			return _state;
        }

		public void SetState(ToggleState value)
        {
			_state = value;
        }

		public string GetName()
        {
			return _cachedRangeAddress;
		}
		#endregion
	}
