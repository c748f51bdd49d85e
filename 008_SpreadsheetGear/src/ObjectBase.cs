/*
 * Keeps object's reference equality and hash codes, and adds a CheckID hook whose calls vanish
 * outside DEBUG builds.
 */
using System;
using System.Diagnostics;

internal class ObjectBase
{
	protected ObjectBase()
	{
	}

	public int GetBaseHashCode()
	{
		return base.GetHashCode();
	}

	public override bool Equals(object obj)
	{
		return base.Equals(obj);
	}

	public override int GetHashCode()
	{
		return base.GetHashCode();
	}

	[Conditional("DEBUG")]
	public virtual void CheckID(string who)
	{
	}
}
