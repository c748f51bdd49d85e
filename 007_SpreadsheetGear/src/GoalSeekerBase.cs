using System;
using SpreadsheetGear;

/// <summary>
/// Goal seek: changes the variable cell until the target cell's formula gives the target value.
/// Each Next reads the target cell's value for the variable cell's last value and writes the next
/// trial value; the calculation between two steps is done by the caller (CalculateSynchronously)
/// or by the workbook set's background calculation, which calls Next after each pass while this
/// seeker is its recalcScheduler. The run ends when the value is within the set's MaxChange of the
/// target, when MaxIterations steps are used up, or on Stop.
/// </summary>
internal class GoalSeekerBase
{
	private readonly IRange targetCell;
	private readonly IRange variableCell;
	private readonly double targetValue;
	private readonly SeekIterator iterator;
	private readonly CalcEngine engine;
	private readonly double epsilon;
	private volatile int iterations;
	private volatile bool stopped;
	private bool epsilonReached;
	private double currentValue;

	internal GoalSeekerBase(IRange targetCell, double targetValue, IRange variableCell, SeekIterator iterator)
	{
		this.targetCell = targetCell;
		this.targetValue = targetValue;
		this.variableCell = variableCell;
		this.iterator = iterator;
		this.engine = (CalcEngine)targetCell.WorkbookSet;
		engine.GetLock();
		try
		{
			this.epsilon = engine.MaxChange;
			this.iterations = engine.MaxIterations;
			object value = variableCell.Value;
			iterator.Start(value is double ? (double)value : 0.0);
			this.currentValue = ReadTarget();
		}
		finally
		{
			engine.ReleaseLock();
		}
	}

	internal Worksheet2 Worksheet
	{
		get { return (Worksheet2)targetCell.Worksheet; }
	}

	internal CalcEngine Engine
	{
		get { return engine; }
	}

	/// <summary>The steps left before the run gives up.</summary>
	internal int Iterations
	{
		get { return iterations; }
	}

	/// <summary>The target cell's value after the last step.</summary>
	internal double CurrentValue
	{
		get { return currentValue; }
	}

	internal bool EpsilonReached
	{
		get { return epsilonReached; }
	}

	internal bool Stopped
	{
		get { return stopped; }
	}

	internal void Stop()
	{
		stopped = true;
		Detach();
	}

	/// <summary>
	/// Reads the target for the variable cell's current value and writes the next trial value.
	/// False when the run is over; the variable cell then still holds the last trial.
	/// </summary>
	internal virtual bool Next()
	{
		if (stopped)
			return Detach();
		double value = ReadTarget();
		if (!double.IsNaN(value))
			currentValue = value;
		double error = value - targetValue;
		if (Math.Abs(error) <= epsilon)
		{
			epsilonReached = true;
			return Detach();
		}
		if (iterations <= 0)
			return Detach();
		iterations--;
		double next = iterator.Step(error);
		if (double.IsNaN(next) || double.IsInfinity(next))
			return Detach();
		variableCell.Value = next;
		return true;
	}

	/// <summary>
	/// Runs the whole search on the calling thread, calculating after each step.
	/// </summary>
	internal void CalculateSynchronously()
	{
		engine.GetLock();
		try
		{
			while (Next())
				engine.RecalculateDirty();
		}
		finally
		{
			engine.ReleaseLock();
		}
	}

	/// <summary>
	/// Writes the first trial value; releasing the set's lock then starts the background pass that
	/// calls Next again.
	/// </summary>
	internal void ContinueCalculationThread()
	{
		if (!Next())
			return;
		engine.Calculate();
	}

	/// <summary>
	/// Leaves the variable cell on the best value tried (the closest to the target) and
	/// calculates, so that the sheet shows the result of the run.
	/// </summary>
	internal void Nudge()
	{
		Detach();
		engine.GetLock();
		try
		{
			object value = variableCell.Value;
			if (iterator.HasBest && !(value is double && (double)value == iterator.Best))
			{
				variableCell.Value = iterator.Best;
				engine.RecalculateDirty();
				double result = ReadTarget();
				if (!double.IsNaN(result))
					currentValue = result;
			}
		}
		finally
		{
			engine.ReleaseLock();
		}
	}

	private double ReadTarget()
	{
		object value = targetCell.Value;
		return value is double ? (double)value : double.NaN;
	}

	private bool Detach()
	{
		if (engine.recalcScheduler == this)
			engine.recalcScheduler = null;
		return false;
	}

	/// <summary>
	/// Chooses the trial values: a small first step, then secant steps; once two trials lie on
	/// both sides of the target it keeps that bracket and bisects when a secant step would leave
	/// it. A trial whose formula gives no number is stepped back toward the best one.
	/// </summary>
	internal class SeekIterator
	{
		private double x;
		private double previousX;
		private double previousError = double.NaN;
		private double low = double.NaN;
		private double lowError;
		private double high = double.NaN;
		private double highError;
		private double best;
		private double bestError = double.NaN;

		internal bool HasBest
		{
			get { return !double.IsNaN(bestError); }
		}

		internal double Best
		{
			get { return best; }
		}

		internal void Start(double value)
		{
			x = value;
			previousError = double.NaN;
			low = high = double.NaN;
			bestError = double.NaN;
		}

		/// <summary>
		/// Takes the error (result - target) at the current trial and returns the next trial.
		/// </summary>
		internal double Step(double error)
		{
			if (double.IsNaN(error))
			{
				if (!HasBest)
					return x = x == 0.0 ? 1.0 : x * 2.0;
				return x = (x + best) / 2.0;
			}
			if (!HasBest || Math.Abs(error) < Math.Abs(bestError))
			{
				best = x;
				bestError = error;
			}
			if (error < 0.0)
			{
				low = x;
				lowError = error;
			}
			else
			{
				high = x;
				highError = error;
			}
			double next;
			if (double.IsNaN(previousError) || error == previousError)
				next = x + (x == 0.0 ? 0.01 : Math.Abs(x) * 0.01) * (double.IsNaN(previousError) ? 1.0 : 10.0);
			else
				next = x - error * (x - previousX) / (error - previousError);
			if (!double.IsNaN(low) && !double.IsNaN(high))
			{
				double min = Math.Min(low, high);
				double max = Math.Max(low, high);
				if (!(next > min && next < max))
					next = low - lowError * (high - low) / (highError - lowError);
				if (!(next > min && next < max))
					next = (low + high) / 2.0;
			}
			previousX = x;
			previousError = error;
			return x = next;
		}
	}
}
