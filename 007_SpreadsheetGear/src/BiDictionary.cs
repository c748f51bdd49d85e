/*
 * Keeps a one-to-one mapping readable from either side by storing each pair in two dictionaries,
 * left-to-right and right-to-left. The constructor pairs lefts[i] with rights[i], so rights needs
 * at least as many elements as lefts.
 */
using System.Collections.Generic;

internal class BiDictionary<TLeft, TRight>
{
	internal BiDictionary(TLeft[] lefts, TRight[] rights)
	{
		int count = lefts.Length;
		this.leftToRight = new Dictionary<TLeft, TRight>(count);
		this.rightToLeft = new Dictionary<TRight, TLeft>(count);
		for (int i = 0; i < lefts.Length; i++)
		{
			this.Add(lefts[i], rights[i]);
		}
	}

	/// <summary>
	/// Dictionary.Add throws on a repeated key, so each value must be unique on its own side.
	/// </summary>
	internal void Add(TLeft left, TRight right)
	{
		this.leftToRight.Add(left, right);
		this.rightToLeft.Add(right, left);
	}

	internal bool ContainsLeft(TLeft left)
	{
		return this.leftToRight.ContainsKey(left);
	}

	internal bool ContainsRight(TRight right)
	{
		return this.rightToLeft.ContainsKey(right);
	}

	internal int Count
	{
		get
		{
			return this.leftToRight.Count;
		}
	}

	internal TLeft this[TRight right]
	{
		get
		{
			return this.rightToLeft[right];
		}
	}

	internal TRight this[TLeft left]
	{
		get
		{
			return this.leftToRight[left];
		}
	}

	private Dictionary<TLeft, TRight> leftToRight;

	private Dictionary<TRight, TLeft> rightToLeft;
}
