internal class ShapeFillHelper
{
	/// <summary>
	/// True when every shape reports the same value for the property. A single shape is always
	/// uniform.
	/// </summary>
	internal static bool AllShareIndex(IShapeCollection shapes, GradientStopHelpers.PropertyId propertyId)
	{
		int count = shapes.Count;
		// With one shape there is nothing to compare, so the loop and the lookup are skipped.
		if (count == 1)
		{
			return true;
		}
		int num = shapes.Item(0).GetProperty(propertyId).IntValue();
		for (int i = 1; i < count; i++)
		{
			if (shapes.Item(i).GetProperty(propertyId).IntValue() != num)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// True when the flag test gives the same result on every shape. Agreeing on false counts as a
	/// match too, so this checks uniformity, not that the flags are set.
	/// </summary>
	internal static bool AllMatchFlags(IShapeCollection shapes, GradientStopHelpers.PropertyId propertyId, uint mask, uint value)
	{
		int count = shapes.Count;
		if (count == 1)
		{
			return true;
		}
		bool flag = shapes.Item(0).GetBit(propertyId, mask, value);
		for (int i = 1; i < count; i++)
		{
			if (shapes.Item(i).GetBit(propertyId, mask, value) != flag)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Sets the masked flag on each shape, then notifies that same shape of the scope before
	/// moving on.
	/// </summary>
	internal static void ApplyToAll(IShapeCollection shapes, GradientStopHelpers.PropertyId propertyId, uint mask, bool value, ScopeKind scope)
	{
		int count = shapes.Count;
		for (int i = 0; i < count; i++)
		{
			GradientStopHelpers.Item are = shapes.Item(i);
			are.SetBit(propertyId, mask, value);
			are.Notify(scope);
		}
	}

	/// <summary>
	/// Same as the flag overload, but stores a whole value instead of masked bits.
	/// </summary>
	internal static void ApplyToAll(IShapeCollection shapes, GradientStopHelpers.PropertyId propertyId, uint value, ScopeKind scope)
	{
		int count = shapes.Count;
		for (int i = 0; i < count; i++)
		{
			GradientStopHelpers.Item are = shapes.Item(i);
			are.SetValue(propertyId, value);
			are.Notify(scope);
		}
	}
}
