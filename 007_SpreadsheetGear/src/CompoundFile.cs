using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

/// <summary>
/// A compound document (OLE2 structured storage): a file system of storages and streams in
/// sectors of one file, as the binary workbook is kept in. Read whole from a stream, or built and
/// then saved as version 3 (512-byte sectors; streams under 4096 bytes in 64-byte sectors of the
/// mini stream).
/// </summary>
internal class CompoundFile
{
	private const uint EndOfChain = 0xFFFFFFFE;

	private const uint FreeSector = 0xFFFFFFFF;

	private const uint FatSector = 0xFFFFFFFD;

	private const uint DifatSector = 0xFFFFFFFC;

	private const uint NoEntry = 0xFFFFFFFF;

	private const int MiniStreamCutoff = 4096;

	private const int MiniSectorSize = 64;

	private static readonly byte[] Signature = new byte[] { 0xD0, 0xCF, 0x11, 0xE0, 0xA1, 0xB1, 0x1A, 0xE1 };

	private CompoundStorage root;

	/// <summary>
	/// Every entry by its directory id, as read; the root is id 0.
	/// </summary>
	private List<StorageItem> entries;

	/// <summary>
	/// An empty compound document, to be filled through Root and saved.
	/// </summary>
	internal CompoundFile()
	{
		root = new CompoundStorage("Root Entry", StorageItem.ItemKind.Root);
		entries = new List<StorageItem>();
		entries.Add(root);
	}

	internal CompoundStorage Root()
	{
		return root;
	}

	/// <summary>
	/// True when the first eight bytes of a file are the compound document signature.
	/// </summary>
	internal static bool ᜀ(byte[] signature)
	{
		if (signature == null || signature.Length < Signature.Length)
		{
			return false;
		}
		for (int i = 0; i < Signature.Length; i++)
		{
			if (signature[i] != Signature[i])
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Reads a whole compound document from the stream's current position.
	/// </summary>
	internal static CompoundFile ᜀ(Stream stream)
	{
		MemoryStream copy = new MemoryStream();
		byte[] buffer = new byte[65536];
		int count;
		while ((count = stream.Read(buffer, 0, buffer.Length)) > 0)
		{
			copy.Write(buffer, 0, count);
		}
		CompoundFile file = new CompoundFile();
		file.Read(copy.ToArray());
		return file;
	}

	/// <summary>
	/// The entry of that name in the storage of that directory id (0, the root), its stream read
	/// into memory or its storage copied; null when there is none.
	/// </summary>
	internal StorageEntry ᜁ(string name, int storage)
	{
		if (entries == null || storage < 0 || storage >= entries.Count)
		{
			return null;
		}
		CompoundStorage parent = entries[storage] as CompoundStorage;
		StorageItem item = parent != null ? parent.Find(name) : null;
		if (item == null)
		{
			return null;
		}
		if (item.GetKind() == StorageItem.ItemKind.Stream)
		{
			return new StorageEntry(item.GetName(), StorageItem.ItemKind.Stream, item.Data);
		}
		return new StorageEntry(item.GetName(), StorageItem.ItemKind.Storage, new StorageEntry.StorageDirectory((CompoundStorage)item));
	}

	/// <summary>
	/// Lets go of what was read.
	/// </summary>
	internal void ler()
	{
		root = null;
		entries = null;
	}

	/// <summary>
	/// The error for a compound document that holds no workbook.
	/// </summary>
	internal static void ᜐ()
	{
		throw new IOException("The compound document does not contain a workbook stream.");
	}

	private static void ThrowCorrupt()
	{
		throw new IOException("Corrupt compound document.");
	}

	#region reading

	private void Read(byte[] data)
	{
		if (data.Length < 512 || !ᜀ(data))
		{
			ThrowCorrupt();
		}
		int sectorShift = BitConverter.ToUInt16(data, 30);
		if (sectorShift != 9 && sectorShift != 12)
		{
			ThrowCorrupt();
		}
		int sectorSize = 1 << sectorShift;
		int fatCount = BitConverter.ToInt32(data, 44);
		uint firstDirectory = BitConverter.ToUInt32(data, 48);
		uint firstMiniFat = BitConverter.ToUInt32(data, 60);
		uint firstDifat = BitConverter.ToUInt32(data, 68);
		int sectorCount = (data.Length + sectorSize - 1) / sectorSize - 1;
		// The sectors of the FAT: 109 in the header, the others in the DIFAT chain.
		List<uint> fatSectors = new List<uint>();
		for (int i = 0; i < 109 && fatSectors.Count < fatCount; i++)
		{
			fatSectors.Add(BitConverter.ToUInt32(data, 76 + i * 4));
		}
		uint difat = firstDifat;
		int guard = 0;
		while (fatSectors.Count < fatCount && difat < (uint)sectorCount)
		{
			int offset = SectorOffset(difat, sectorShift);
			int perSector = sectorSize / 4 - 1;
			for (int i = 0; i < perSector && fatSectors.Count < fatCount; i++)
			{
				fatSectors.Add(BitConverter.ToUInt32(data, offset + i * 4));
			}
			difat = BitConverter.ToUInt32(data, offset + perSector * 4);
			if (++guard > sectorCount)
			{
				ThrowCorrupt();
			}
		}
		uint[] fat = new uint[fatSectors.Count * (sectorSize / 4)];
		for (int i = 0; i < fatSectors.Count; i++)
		{
			if (fatSectors[i] >= (uint)sectorCount)
			{
				ThrowCorrupt();
			}
			System.Buffer.BlockCopy(data, SectorOffset(fatSectors[i], sectorShift), fat, i * sectorSize, sectorSize);
		}
		byte[] directory = ReadChain(data, fat, firstDirectory, sectorShift, -1);
		byte[] miniFatBytes = firstMiniFat == EndOfChain ? new byte[0] : ReadChain(data, fat, firstMiniFat, sectorShift, -1);
		uint[] miniFat = new uint[miniFatBytes.Length / 4];
		System.Buffer.BlockCopy(miniFatBytes, 0, miniFat, 0, miniFat.Length * 4);
		int count = directory.Length / 128;
		if (count == 0 || directory[66] != (byte)StorageItem.ItemKind.Root)
		{
			ThrowCorrupt();
		}
		// The mini stream is the data of the root entry.
		byte[] miniStream = ReadChain(data, fat, BitConverter.ToUInt32(directory, 116), sectorShift, (int)BitConverter.ToUInt32(directory, 120));
		StorageItem[] items = new StorageItem[count];
		for (int id = 0; id < count; id++)
		{
			int offset = id * 128;
			StorageItem.ItemKind kind = (StorageItem.ItemKind)directory[offset + 66];
			int nameLength = BitConverter.ToUInt16(directory, offset + 64);
			string name = nameLength >= 2 ? Encoding.Unicode.GetString(directory, offset, Math.Min(nameLength, 64) - 2) : "";
			switch (kind)
			{
			case StorageItem.ItemKind.Root:
			case StorageItem.ItemKind.Storage:
				items[id] = id == 0 ? root : new CompoundStorage(name, kind);
				break;
			case StorageItem.ItemKind.Stream:
				StorageItem stream = new StorageItem(name, kind);
				uint start = BitConverter.ToUInt32(directory, offset + 116);
				int size = (int)BitConverter.ToUInt32(directory, offset + 120);
				stream.Data = size < MiniStreamCutoff ? ReadMiniChain(miniStream, miniFat, start, size) : ReadChain(data, fat, start, sectorShift, size);
				items[id] = stream;
				break;
			}
		}
		entries = new List<StorageItem>(items);
		AddChildren(directory, items, 0, new bool[count]);
	}

	private void AddChildren(byte[] directory, StorageItem[] items, int id, bool[] seen)
	{
		CompoundStorage storage = items[id] as CompoundStorage;
		if (storage == null)
		{
			return;
		}
		Stack<uint> pending = new Stack<uint>();
		pending.Push(BitConverter.ToUInt32(directory, id * 128 + 76));
		while (pending.Count != 0)
		{
			uint child = pending.Pop();
			if (child == NoEntry)
			{
				continue;
			}
			if (child >= (uint)items.Length || seen[child])
			{
				ThrowCorrupt();
			}
			seen[child] = true;
			int offset = (int)child * 128;
			pending.Push(BitConverter.ToUInt32(directory, offset + 68));
			pending.Push(BitConverter.ToUInt32(directory, offset + 72));
			if (items[child] != null)
			{
				storage.Add(items[child]);
				AddChildren(directory, items, (int)child, seen);
			}
		}
	}

	private static int SectorOffset(uint sector, int sectorShift)
	{
		return (int)(sector + 1) << sectorShift;
	}

	/// <summary>
	/// The bytes of a sector chain; size -1 takes every sector of it.
	/// </summary>
	private static byte[] ReadChain(byte[] data, uint[] fat, uint start, int sectorShift, int size)
	{
		int sectorSize = 1 << sectorShift;
		MemoryStream result = new MemoryStream();
		uint sector = start;
		int guard = 0;
		while (sector != EndOfChain && (size < 0 || result.Length < size))
		{
			int offset = SectorOffset(sector, sectorShift);
			if (sector >= (uint)fat.Length || offset >= data.Length || ++guard > fat.Length)
			{
				ThrowCorrupt();
			}
			result.Write(data, offset, Math.Min(sectorSize, data.Length - offset));
			sector = fat[sector];
		}
		if (size >= 0)
		{
			if (result.Length < size)
			{
				ThrowCorrupt();
			}
			result.SetLength(size);
		}
		return result.ToArray();
	}

	private static byte[] ReadMiniChain(byte[] miniStream, uint[] miniFat, uint start, int size)
	{
		byte[] result = new byte[size];
		uint sector = start;
		for (int done = 0; done < size; done += MiniSectorSize)
		{
			int offset = (int)sector * MiniSectorSize;
			if (sector >= (uint)miniFat.Length || offset >= miniStream.Length)
			{
				ThrowCorrupt();
			}
			System.Buffer.BlockCopy(miniStream, offset, result, done, Math.Min(MiniSectorSize, Math.Min(size - done, miniStream.Length - offset)));
			sector = miniFat[sector];
		}
		return result;
	}

	#endregion

	#region writing

	/// <summary>
	/// Writes the document as version 3 with 512-byte sectors.
	/// </summary>
	internal void Save(Stream stream)
	{
		// The directory, in the order the entries get their ids: the root first, then each
		// storage's children.
		List<StorageItem> items = new List<StorageItem>();
		items.Add(root);
		for (int i = 0; i < items.Count; i++)
		{
			CompoundStorage storage = items[i] as CompoundStorage;
			if (storage != null)
			{
				items.AddRange(storage.Sorted());
			}
		}
		// Small streams go in the mini stream, the others in sectors of their own.
		MemoryStream miniStream = new MemoryStream();
		List<uint> miniFat = new List<uint>();
		uint[] starts = new uint[items.Count];
		int[] sectorCounts = new int[items.Count];
		for (int i = 1; i < items.Count; i++)
		{
			StorageItem item = items[i];
			starts[i] = EndOfChain;
			if (item.GetKind() != StorageItem.ItemKind.Stream || item.Data.Length == 0)
			{
				continue;
			}
			if (item.Data.Length < MiniStreamCutoff)
			{
				int sectors = (item.Data.Length + MiniSectorSize - 1) / MiniSectorSize;
				starts[i] = (uint)miniFat.Count;
				for (int s = 0; s < sectors; s++)
				{
					miniFat.Add(s == sectors - 1 ? EndOfChain : (uint)(miniFat.Count + 1));
				}
				miniStream.Write(item.Data, 0, item.Data.Length);
				miniStream.SetLength(miniFat.Count * MiniSectorSize);
				miniStream.Position = miniStream.Length;
			}
			else
			{
				sectorCounts[i] = (item.Data.Length + 511) / 512;
			}
		}
		int directorySectors = (items.Count * 128 + 511) / 512;
		int miniFatSectors = (miniFat.Count * 4 + 511) / 512;
		int miniStreamSectors = (int)((miniStream.Length + 511) / 512);
		int dataSectors = directorySectors + miniFatSectors + miniStreamSectors;
		for (int i = 1; i < items.Count; i++)
		{
			dataSectors += sectorCounts[i];
		}
		// The FAT must also cover its own sectors and those of the DIFAT.
		int fatSectors = 0;
		int difatSectors = 0;
		while (true)
		{
			int needed = (dataSectors + fatSectors + difatSectors + 127) / 128;
			int neededDifat = needed > 109 ? (needed - 109 + 126) / 127 : 0;
			if (needed == fatSectors && neededDifat == difatSectors)
			{
				break;
			}
			fatSectors = needed;
			difatSectors = neededDifat;
		}
		int total = fatSectors + difatSectors + dataSectors;
		uint[] fat = new uint[fatSectors * 128];
		for (int i = 0; i < fat.Length; i++)
		{
			fat[i] = FreeSector;
		}
		int next = 0;
		for (int i = 0; i < fatSectors; i++)
		{
			fat[next++] = FatSector;
		}
		int firstDifat = difatSectors != 0 ? next : -1;
		for (int i = 0; i < difatSectors; i++)
		{
			fat[next++] = DifatSector;
		}
		int firstDirectory = Chain(fat, ref next, directorySectors);
		int firstMiniFat = Chain(fat, ref next, miniFatSectors);
		int firstMiniStream = Chain(fat, ref next, miniStreamSectors);
		for (int i = 1; i < items.Count; i++)
		{
			if (sectorCounts[i] != 0)
			{
				starts[i] = (uint)Chain(fat, ref next, sectorCounts[i]);
			}
		}
		starts[0] = (uint)firstMiniStream;
		byte[] file = new byte[(total + 1) * 512];
		// The header.
		System.Buffer.BlockCopy(Signature, 0, file, 0, 8);
		PutUInt16(file, 24, 0x003E);
		PutUInt16(file, 26, 3);
		PutUInt16(file, 28, 0xFFFE);
		PutUInt16(file, 30, 9);
		PutUInt16(file, 32, 6);
		PutUInt32(file, 44, (uint)fatSectors);
		PutUInt32(file, 48, (uint)firstDirectory);
		PutUInt32(file, 56, MiniStreamCutoff);
		PutUInt32(file, 60, (uint)firstMiniFat);
		PutUInt32(file, 64, (uint)miniFatSectors);
		PutUInt32(file, 68, firstDifat < 0 ? EndOfChain : (uint)firstDifat);
		PutUInt32(file, 72, (uint)difatSectors);
		for (int i = 0; i < 109; i++)
		{
			PutUInt32(file, 76 + i * 4, i < fatSectors ? (uint)i : FreeSector);
		}
		for (int d = 0; d < difatSectors; d++)
		{
			int offset = SectorOffset((uint)(firstDifat + d), 9);
			for (int i = 0; i < 127; i++)
			{
				int fatIndex = 109 + d * 127 + i;
				PutUInt32(file, offset + i * 4, fatIndex < fatSectors ? (uint)fatIndex : FreeSector);
			}
			PutUInt32(file, offset + 508, d == difatSectors - 1 ? EndOfChain : (uint)(firstDifat + d + 1));
		}
		System.Buffer.BlockCopy(fat, 0, file, 512, fat.Length * 4);
		WriteDirectory(file, SectorOffset((uint)firstDirectory, 9), items, starts, miniStream.Length);
		for (int i = 0; i < miniFatSectors * 128; i++)
		{
			PutUInt32(file, SectorOffset((uint)firstMiniFat, 9) + i * 4, i < miniFat.Count ? miniFat[i] : FreeSector);
		}
		if (miniStreamSectors != 0)
		{
			System.Buffer.BlockCopy(miniStream.GetBuffer(), 0, file, SectorOffset((uint)firstMiniStream, 9), (int)miniStream.Length);
		}
		for (int i = 1; i < items.Count; i++)
		{
			if (sectorCounts[i] != 0)
			{
				System.Buffer.BlockCopy(items[i].Data, 0, file, SectorOffset(starts[i], 9), items[i].Data.Length);
			}
		}
		stream.Write(file, 0, file.Length);
	}

	/// <summary>
	/// Allocates count consecutive sectors as one chain and returns its first sector, or the end
	/// of chain mark for none.
	/// </summary>
	private static int Chain(uint[] fat, ref int next, int count)
	{
		if (count == 0)
		{
			return unchecked((int)EndOfChain);
		}
		int first = next;
		for (int i = 0; i < count; i++, next++)
		{
			fat[next] = i == count - 1 ? EndOfChain : (uint)(next + 1);
		}
		return first;
	}

	private static void WriteDirectory(byte[] file, int start, List<StorageItem> items, uint[] starts, long miniStreamLength)
	{
		Dictionary<StorageItem, int> ids = new Dictionary<StorageItem, int>();
		for (int i = 0; i < items.Count; i++)
		{
			ids.Add(items[i], i);
		}
		int[] left = new int[items.Count];
		int[] right = new int[items.Count];
		int[] child = new int[items.Count];
		for (int i = 0; i < items.Count; i++)
		{
			left[i] = right[i] = child[i] = -1;
		}
		for (int i = 0; i < items.Count; i++)
		{
			CompoundStorage storage = items[i] as CompoundStorage;
			if (storage != null)
			{
				// The children as a balanced binary tree of the sorted names, all nodes black.
				child[i] = Tree(storage.Sorted(), 0, storage.Count - 1, ids, left, right);
			}
		}
		for (int i = 0; i < items.Count; i++)
		{
			int offset = start + i * 128;
			string name = items[i].GetName();
			if (name.Length > 31)
			{
				name = name.Substring(0, 31);
			}
			Encoding.Unicode.GetBytes(name, 0, name.Length, file, offset);
			PutUInt16(file, offset + 64, (name.Length + 1) * 2);
			file[offset + 66] = (byte)items[i].GetKind();
			file[offset + 67] = 1;
			PutUInt32(file, offset + 68, left[i] < 0 ? NoEntry : (uint)left[i]);
			PutUInt32(file, offset + 72, right[i] < 0 ? NoEntry : (uint)right[i]);
			PutUInt32(file, offset + 76, child[i] < 0 ? NoEntry : (uint)child[i]);
			long size = i == 0 ? miniStreamLength : (items[i].Data != null ? items[i].Data.Length : 0);
			PutUInt32(file, offset + 116, size == 0 && i != 0 ? EndOfChain : starts[i]);
			PutUInt32(file, offset + 120, (uint)size);
		}
		// Unused slots of the last directory sector are empty entries.
		for (int i = items.Count; (start + i * 128) % 512 != 0; i++)
		{
			int offset = start + i * 128;
			PutUInt32(file, offset + 68, NoEntry);
			PutUInt32(file, offset + 72, NoEntry);
			PutUInt32(file, offset + 76, NoEntry);
		}
	}

	private static int Tree(List<StorageItem> sorted, int first, int last, Dictionary<StorageItem, int> ids, int[] left, int[] right)
	{
		if (first > last)
		{
			return -1;
		}
		int middle = (first + last) / 2;
		int id = ids[sorted[middle]];
		left[id] = Tree(sorted, first, middle - 1, ids, left, right);
		right[id] = Tree(sorted, middle + 1, last, ids, left, right);
		return id;
	}

	private static void PutUInt16(byte[] bytes, int offset, int value)
	{
		bytes[offset] = (byte)value;
		bytes[offset + 1] = (byte)(value >> 8);
	}

	private static void PutUInt32(byte[] bytes, int offset, uint value)
	{
		PutUInt16(bytes, offset, (int)(value & 0xFFFF));
		PutUInt16(bytes, offset + 2, (int)(value >> 16));
	}

	#endregion
}

/// <summary>
/// One entry of a compound document: a storage, a stream (its bytes in Data) or the root.
/// </summary>
internal class StorageItem
{
	internal enum ItemKind : byte
	{
		Storage = 1,
		Stream = 2,
		Root = 5
	}

	private readonly string name;

	private readonly ItemKind kind;

	internal byte[] Data;

	internal StorageItem(string name, ItemKind kind)
	{
		this.name = name;
		this.kind = kind;
	}

	internal string GetName()
	{
		return name;
	}

	internal ItemKind GetKind()
	{
		return kind;
	}
}

/// <summary>
/// A storage of a compound document: named storages and streams.
/// </summary>
internal class CompoundStorage : StorageItem
{
	private readonly List<StorageItem> items = new List<StorageItem>();

	internal CompoundStorage(string name, ItemKind kind)
		: base(name, kind)
	{
	}

	internal int Count
	{
		get { return items.Count; }
	}

	internal IEnumerable GetItems()
	{
		return items;
	}

	internal StorageItem Find(string name)
	{
		for (int i = 0; i < items.Count; i++)
		{
			if (string.Equals(items[i].GetName(), name, StringComparison.OrdinalIgnoreCase))
			{
				return items[i];
			}
		}
		return null;
	}

	internal void Add(StorageItem item)
	{
		items.Add(item);
	}

	/// <summary>
	/// The items in the order of the directory tree: shorter names first, then by their upper
	/// case.
	/// </summary>
	internal List<StorageItem> Sorted()
	{
		List<StorageItem> sorted = new List<StorageItem>(items);
		sorted.Sort(delegate(StorageItem a, StorageItem b)
		{
			int byLength = a.GetName().Length.CompareTo(b.GetName().Length);
			return byLength != 0 ? byLength : string.CompareOrdinal(a.GetName().ToUpperInvariant(), b.GetName().ToUpperInvariant());
		});
		return sorted;
	}

	internal CompoundStorage OpenStorage(string name)
	{
		CompoundStorage storage = Find(name) as CompoundStorage;
		if (storage == null)
		{
			throw new IOException("No storage named " + name + ".");
		}
		return storage;
	}

	internal CompoundStream OpenStream(string name, int bufferSize)
	{
		StorageItem item = Find(name);
		if (item == null || item.GetKind() != ItemKind.Stream)
		{
			throw new IOException("No stream named " + name + ".");
		}
		return new CompoundStream(item, false, bufferSize);
	}

	/// <summary>
	/// A new storage in this one, replacing an entry of that name.
	/// </summary>
	internal CompoundStorage CreateStorage(string name)
	{
		Remove(name);
		CompoundStorage storage = new CompoundStorage(name, ItemKind.Storage);
		items.Add(storage);
		return storage;
	}

	/// <summary>
	/// A new stream in this storage, replacing an entry of that name; what is written is kept
	/// when the stream is closed.
	/// </summary>
	internal CompoundStream CreateStream(string name, int bufferSize)
	{
		Remove(name);
		StorageItem item = new StorageItem(name, ItemKind.Stream);
		item.Data = new byte[0];
		items.Add(item);
		return new CompoundStream(item, true, bufferSize);
	}

	private void Remove(string name)
	{
		StorageItem old = Find(name);
		if (old != null)
		{
			items.Remove(old);
		}
	}

	/// <summary>
	/// Ends the changes to this storage; its entries stay in the document.
	/// </summary>
	internal void Close()
	{
		items.TrimExcess();
	}
}

/// <summary>
/// A stream of a compound document, in memory while open.
/// </summary>
internal class CompoundStream : MemoryStream
{
	private readonly StorageItem item;

	private readonly bool writable;

	internal CompoundStream(StorageItem item, bool writable, int bufferSize)
		: base(writable ? bufferSize : 0)
	{
		this.item = item;
		this.writable = writable;
		if (!writable)
		{
			Write(item.Data, 0, item.Data.Length);
			Position = 0;
		}
	}

	protected override void Dispose(bool disposing)
	{
		if (writable && item != null)
		{
			item.Data = ToArray();
		}
		base.Dispose(disposing);
	}
}
