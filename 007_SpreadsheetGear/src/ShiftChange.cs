/*
 * Tracks a shift of a cell region along two axes. Each axis is a ShiftSpec that holds a start, a
 * current value, a limit, the limit it was created with, a speed, a per-step offset and a count of
 * remaining steps. LoadFromSource fills both axes from the CellLayout, and ResetAxes zeroes them;
 * both also clear the stored position. An axis counts as moving once its current value differs
 * from its start. AdvancePosition steps the stored position along one of the two axes, and
 * TryApplyRegion turns the axis values into bounds for a Range2.
 */
using System;

internal class ShiftChange
{
	private CellLayout layout;

	private CellBounds position;

	private ShiftChange.ShiftSpec horizontal = new ShiftChange.ShiftSpec();

	private ShiftChange.ShiftSpec vertical = new ShiftChange.ShiftSpec();

	internal ShiftChange(CellLayout layout)
	{
		this.layout = layout;
	}

	/// <summary>
	/// Only compiled into DEBUG builds; it calls each axis getter and, while a step is pending
	/// during a move, the per-axis moving checks, but it keeps none of their results.
	/// </summary>
	[System.Diagnostics.Conditional("DEBUG")]
	internal void VerifyState()
	{
		this.horizontal.Direction();
		this.vertical.Direction();
		this.horizontal.Offset();
		this.vertical.Offset();
		this.horizontal.Remaining();
		this.vertical.Remaining();
		bool pending = this.IsMoving() && this.HasPendingStep();
		if (pending)
		{
			this.IsHorizontalMoving();
			this.IsVerticalMoving();
		}
	}

	internal void ResetAxes()
	{
		this.position = CellBounds.Empty;
		this.horizontal.Initialize(0, 0, 0);
		this.vertical.Initialize(0, 0, 0);
	}

	internal void LoadFromSource()
	{
		this.position = CellBounds.Empty;
		this.horizontal.Initialize(this.layout.HorizontalStart(), this.layout.HorizontalLimit(), this.layout.HorizontalSpeed());
		this.vertical.Initialize(this.layout.VerticalStart(), this.layout.VerticalLimit(), this.layout.VerticalSpeed());
	}

	internal bool IsMoving()
	{
		return this.IsHorizontalMoving() || this.IsVerticalMoving();
	}

	internal bool IsHorizontalMoving()
	{
		return this.horizontal.HasDelta();
	}

	internal bool IsVerticalMoving()
	{
		return this.vertical.HasDelta();
	}

	internal ShiftChange.ShiftSpec HorizontalAxis()
	{
		return this.horizontal;
	}

	internal ShiftChange.ShiftSpec VerticalAxis()
	{
		return this.vertical;
	}

	internal bool HasPendingStep()
	{
		return this.horizontal.HasRemainingSteps() || this.vertical.HasRemainingSteps();
	}

	internal CellBounds Position()
	{
		return this.position;
	}

	internal void SetPosition(CellBounds position)
	{
		this.position = position;
	}

	/// <summary>
	/// The horizontal axis wins: the vertical offset is added to the row only when the horizontal
	/// axis is not moving. For example, column 10 with a horizontal offset of 3 gives column 13.
	/// </summary>
	internal CellBounds AdvancePosition()
	{
		CellBounds next = this.position;
		bool horizontalMoving = this.IsHorizontalMoving();
		if (horizontalMoving)
		{
			next.SetColumn(next.Column() + this.horizontal.Offset());
		}
		else
		{
			next.SetRow(next.Row() + this.vertical.Offset());
		}
		return next;
	}

	/// <summary>
	/// useStart picks the start values as the first bounds, with either the speeds or the original
	/// limits as the last bounds; otherwise the current values and limits are used. Each value is
	/// clamped at zero, so a start of -2 becomes 0. The range is written only if
	/// RangeUtil.IsValidRange accepts the four values, and the return value reports that.
	/// </summary>
	internal bool TryApplyRegion(ref Range2 range, bool useStart, bool useSpeed)
	{
		int horizontalFirst;
		int verticalFirst;
		int horizontalLast;
		int verticalLast;
		if (useStart)
		{
			horizontalFirst = this.horizontal.Start();
			verticalFirst = this.vertical.Start();
			if (useSpeed)
			{
				horizontalLast = this.horizontal.Speed();
				verticalLast = this.vertical.Speed();
			}
			else
			{
				horizontalLast = this.horizontal.LimitStart();
				verticalLast = this.vertical.LimitStart();
			}
		}
		else
		{
			horizontalFirst = this.horizontal.Current();
			verticalFirst = this.vertical.Current();
			horizontalLast = this.horizontal.Limit();
			verticalLast = this.vertical.Limit();
		}
		horizontalFirst = System.Math.Max(horizontalFirst, 0);
		verticalFirst = System.Math.Max(verticalFirst, 0);
		horizontalLast = System.Math.Max(horizontalLast, 0);
		verticalLast = System.Math.Max(verticalLast, 0);
		bool valid = RangeUtil.IsValidRange(horizontalFirst, verticalFirst, horizontalLast, verticalLast);
		if (valid)
		{
			range.SetBounds(horizontalFirst, verticalFirst, horizontalLast, verticalLast);
		}
		return valid;
	}

	internal class ShiftSpec
	{
		private int current;

		private int start;

		private int limit;

		/// <summary>
		/// Keeps the limit given to Initialize, while limit itself can later change through
		/// SetLimit.
		/// </summary>
		private int limitStart;

		private int speed;

		private int offset;

		private int remaining;

		internal void Initialize(int start, int limit, int speed)
		{
			// Offset and remaining are cleared, and current is set equal to start, so HasDelta is
			// false until SetCurrent moves current away from start.
			this.offset = (this.remaining = 0);
			this.current = (this.start = start);
			this.limit = (this.limitStart = limit);
			this.speed = speed;
		}

		internal bool HasRemainingSteps()
		{
			return this.Remaining() > 0;
		}

		internal bool HasDelta()
		{
			return this.Direction() > 0;
		}

		internal int Direction()
		{
			// This is the absolute distance, so movement below start also counts. For example,
			// current 3 with start 7 gives 4.
			return ArrayHelper.SafeAbs(this.current - this.start);
		}

		internal int Offset()
		{
			return this.offset;
		}

		internal void SetOffset(int offset)
		{
			this.offset = offset;
		}

		internal int Remaining()
		{
			return this.remaining;
		}

		internal void SetRemaining(int remaining)
		{
			this.remaining = remaining;
		}

		internal int Current()
		{
			return this.current;
		}

		internal void SetCurrent(int current)
		{
			this.current = current;
		}

		internal int Limit()
		{
			return this.limit;
		}

		internal void SetLimit(int limit)
		{
			this.limit = limit;
		}

		internal int Start()
		{
			return this.start;
		}

		internal int LimitStart()
		{
			return this.limitStart;
		}

		internal int Speed()
		{
			return this.speed;
		}
	}
}
