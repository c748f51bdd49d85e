/*
 * Keeps one shared instance of each set of equal Nodes in a chained hash table with reference
 * counts. Acquire returns the stored equal node or inserts the given one, and Release unlinks a
 * node when its count reaches zero. Initialize must run before any other call.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;

[DefaultMember("Item")]
internal struct NodeTable
{
	internal class Node
	{
		internal Node Next;

		internal int RefCount;
	}

	private int count;

	private Node[] buckets;

	private int mask;

	internal void Initialize()
	{
		// The bucket count stays a power of two, so hash & mask picks a bucket.
		this.buckets = new Node[64];
		this.mask = 63;
	}

	[SpecialName]
	internal Node Find(Node node)
	{
		for (Node current = this.buckets[node.GetHashCode() & this.mask]; current != null; current = current.Next)
		{
			if (current.Equals(node))
			{
				return current;
			}
		}
		return null;
	}

	internal Node Acquire(Node node)
	{
		// A nonzero count means this node is already stored.
		if (node.RefCount == 0)
		{
			int index = node.GetHashCode() & this.mask;
			Node current = this.buckets[index];
			while (true)
			{
				if (current == null)
				{
					node.Next = this.buckets[index];
					this.buckets[index] = node;
					this.count++;
					// Doubles the buckets when entries reach the bucket count, e.g. on the 64th
					// insert into 64 buckets.
					if (this.count != this.buckets.Length)
					{
						break;
					}
					this.Grow();
					break;
				}
				else
				{
					if (current.Equals(node))
					{
						// Callers get the stored equal node, so all of them share one instance.
						node = current;
						break;
					}
					current = current.Next;
				}
			}
		}
		node.RefCount++;
		return node;
	}

	internal void Release(Node node)
	{
		node.RefCount--;
		if (node.RefCount == 0)
		{
			this.count--;
			int index = node.GetHashCode() & this.mask;
			Node current = this.buckets[index];
			// The match here is by reference, not by Equals.
			if (current == node)
			{
				this.buckets[index] = node.Next;
				return;
			}
			while (true)
			{
				if (current.Next == node)
				{
					current.Next = node.Next;
					return;
				}
				current = current.Next;
			}
		}
	}

	private void Grow()
	{
		Node[] oldBuckets = this.buckets;
		Node[] newBuckets = (this.buckets = new Node[this.buckets.Length * 2]);
		// Adds one low bit, so 63 becomes 127 for 128 buckets.
		this.mask = (this.mask << 1 | 1);
		for (int num = 0; num < oldBuckets.Length; num++)
		{
			Node next;
			for (Node current = oldBuckets[num]; current != null; current = next)
			{
				next = current.Next;
				int num2 = current.GetHashCode() & this.mask;
				current.Next = newBuckets[num2];
				newBuckets[num2] = current;
			}
		}
	}
}
