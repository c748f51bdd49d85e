/*
 * Exposes the gradient stops shared by a group of shapes, either their fills or their lines as
 * chosen by isLine. Reads come from the first shape's gradient, while edits go through
 * PropertyBag.Item.ForEach so every shape gets the same change. Each public member first calls
 * Validate, which resets the shape collection, and then EnsureAccessible, which throws unless all
 * shapes hold equal gradient stops. The nested enumerator repeats both checks on every step and
 * reads the stop count anew each time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SpreadsheetGear;
using SpreadsheetGear.Shapes;

internal class GradientStopCollection : IGradientStops, IEnumerable<IGradientStop>, IEnumerable
{
	private class GradientStopEnumerator : IEnumerator<IGradientStop>, IDisposable, IEnumerator
	{
		private readonly GradientStopCollection owner;

		/// <summary>
		/// Starts before the first stop, so reading Current before MoveNext asks for index -1 and
		/// ends in InvalidOperationException.
		/// </summary>
		private int position = -1;

		public IGradientStop Current
		{
			get
			{
				owner.Validate();
				owner.EnsureAccessible();
				try
				{
					return owner[position];
				}
				catch (IndexOutOfRangeException message)
				{
					// Maps an out-of-range position to the exception type enumerators use for an
					// invalid Current.
					throw new InvalidOperationException(message.Message, message);
				}
			}
		}

		object IEnumerator.Current => Current;

		internal GradientStopEnumerator(GradientStopCollection owner)
		{
			this.owner = owner;
		}

		public void Dispose()
		{
			owner.Validate();
		}

		public bool MoveNext()
		{
			owner.Validate();
			owner.EnsureAccessible();
			// With 3 stops, positions 0, 1 and 2 succeed and the fourth call returns false without
			// moving.
			if (position >= owner.Fill.GetStops().Count - 1)
			{
				return false;
			}
			position++;
			return true;
		}

		public void Reset()
		{
			owner.Validate();
			owner.EnsureAccessible();
			position = -1;
		}
	}

	private readonly IShapeCollection shapes;

	private readonly bool isLine;

	internal GradientStopCollection(IShapeCollection shapes, bool isLine)
	{
		this.shapes = shapes;
		this.isLine = isLine;
	}

	private FillStopList Fill
	{
		get
		{
			// Reads only the first shape; the accessibility check is what lets it stand for all
			// shapes.
			return shapes.GetShapeAt(0).GetGradient(isLine);
		}
	}

	private void ApplyToAll(Action<FillStopList> action)
	{
		PropertyBag.Item.ForEach(shapes, isLine, action);
	}

	private void Validate()
	{
		shapes.Reset();
	}

	public IEnumerator<IGradientStop> GetEnumerator()
	{
		Validate();
		EnsureAccessible();
		return new GradientStopEnumerator(this);
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}

	internal static bool CanAccessStops(IShapeCollection shapes, bool isLine)
	{
		// Takes the first shape's fill or line gradient according to isLine, then requires every
		// shape to be a gradient with stops equal to it.
		FillStopList fillData = shapes.GetShapeAt(0).GetGradient(isLine);
		if (fillData.GetFillType() == FillStopList.FillType.Gradient)
		{
			return PropertyBag.Item.TrueForAll(shapes, isLine, fill => fill.GetFillType() == FillStopList.FillType.Gradient && ArrayCopy.AreEqual<FillStopList.FillStopData>(fillData.GetStops(), fill.GetStops()));
		}
		return false;
	}

	internal static void RequireAccessible(IShapeCollection shapes, bool isLine)
	{
		if (!CanAccessStops(shapes, isLine))
		{
			throw GradientStopErrors.GradientStopsError();
		}
	}

	private void EnsureAccessible()
	{
		RequireAccessible(shapes, isLine);
	}

	public IGradientStop this[int index]
	{
		get
		{
			Validate();
			EnsureAccessible();
			List<FillStopList.FillStopData> list = Fill.GetStops();
			if (index < 0 || index >= list.Count)
			{
				throw new IndexOutOfRangeException();
			}
			// The returned stop carries shapes, isLine and index rather than a copy of the stop
			// data.
			return new GradientStop(shapes, isLine, index);
		}
	}

	public int Count
	{
		get
		{
			Validate();
			EnsureAccessible();
			return Fill.GetStops().Count;
		}
	}

	public void Delete(int index)
	{
		Validate();
		EnsureAccessible();
		// A gradient keeps at least two stops, so deleting when there are two or fewer throws
		// before any shape changes.
		if (Fill.GetStops().Count <= 2)
		{
			throw new IndexOutOfRangeException();
		}
		ApplyToAll(fill => fill.GetStops().RemoveAt(index));
	}

	public void Insert(Color rgb, double position)
	{
		InsertAt(-1, rgb, position);
	}

	public void Insert(Color rgb, double position, double transparency)
	{
		InsertAt(-1, rgb, position, transparency);
	}

	public void InsertAt(int index, Color rgb, double position)
	{
		InsertStop(index, new ColorData(rgb), position);
	}

	public void InsertAt(int index, Color rgb, double position, double transparency)
	{
		ColorData.ColorDataBuilder builder = new ColorData.ColorDataBuilder(rgb);
		builder.SetTransparency(transparency);
		InsertStop(index, builder.Build(), position);
	}

	private void InsertStop(int index, ColorData color, double position)
	{
		Validate();
		EnsureAccessible();
		// A negative index means append, so with 4 stops it becomes 4.
		if (index < 0)
		{
			index = Fill.GetStops().Count;
		}
		// Inserts at index 10 or beyond are skipped without error, so once there are 10 stops an
		// append does nothing.
		if (index < 10)
		{
			FillStopList.FillStopData stop = new FillStopList.FillStopData((float)position, color);
			// The stop is built once and inserted into every shape's list at the same index.
			ApplyToAll(fill => fill.GetStops().Insert(index, stop));
		}
	}
}
