/// <summary>
/// Reads and writes a nested record stream in which each record's header word packs a 16-bit id, a
/// 12-bit instance and a 4-bit version, and is followed by a payload length. RecordReader drives
/// both directions through one byte counter. On reading, ReadBlockHeader loads a header, the typed
/// reads take bytes off the counter, and PushFrame, HasPendingFrame and PopFrame walk in and out of
/// containers. On writing, BeginBlock or BeginOpenBlock starts a record, the typed writes add to
/// the counter, and CloseBlock or EndOpenBlock go back and fill in the length. BlockRecord keeps
/// one record's raw payload so it can be written out again.
/// </summary>
internal class BiffRecords
{
	public BiffRecords()
	{
		
	}
	internal class RecordReader
	{
		private RecordWriter writer;

		/// <summary>
		/// Bytes left in the current record when reading, or bytes written into it so far when
		/// writing.
		/// </summary>
		private int remaining;

		/// <summary>
		/// Bytes left for the children of the innermost container. When writing, it is the running
		/// size of the records already emitted at this level.
		/// </summary>
		private int parentRemaining;

		private int instance;

		/// <summary>
		/// Saved reader state, one per container entered by PushFrame, indexed by depth.
		/// </summary>
		private BiffRecords.RecordReader.BlockFrame[] frames;

		/// <summary>
		/// blockStart and lengthPosition mark where CloseBlock patches the open record's length.
		/// </summary>
		private uint blockStart;

		private RecordWriter.StreamPosition lengthPosition;

		/// <summary>
		/// Shared by frames and patchFrames, so read nesting and write nesting use the same count.
		/// </summary>
		private int depth;

		private BiffRecords.RecordId recordId;

		private int version;

		/// <summary>
		/// Saved outer-block state, one per container opened by BeginOpenBlock.
		/// </summary>
		private BiffRecords.RecordReader.PatchFrame[] patchFrames;

		internal DrawingContainer.ShapeImpl rootShape;

		internal DrawingContainer.ShapeImpl currentShape;

		internal DrawingContainer.ShapeImpl lastShape;

		private DrawingContainer.ShapeImpl.ChildShapeList shapeList;

		internal RecordReader(RecordWriter writer)
		{
			this.writer = writer;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal RecordWriter Stream()
		{
			return this.writer;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal int Remaining()
		{
			return this.remaining;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal int Index()
		{
			return this.instance;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal bool HasPayload()
		{
			// Asks the underlying stream, not this record, so it can be true while Remaining is
			// zero.
			return this.writer.Remaining() != 0u;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal bool IsOpenEnded()
		{
			return this.version == 15;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal bool HasPendingFrame()
		{
			// True once the children read so far have used up the innermost container. For
			// example, a 24-byte container holding one child with a 16-byte payload reaches 0
			// after that child's header, since 16 + 8 = 24.
			return this.depth != 0 && this.parentRemaining == 0;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal BiffRecords.RecordId Kind()
		{
			return this.recordId;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal int Depth()
		{
			return this.depth;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal int Code()
		{
			return this.version;
		}

		[System.Diagnostics.Conditional("DEBUG")]
		internal void TraceDebugMessage(string message)
		{
		}

		[System.Diagnostics.Conditional("DEBUG")]
		internal void TraceMessage(string message)
		{
		}

		internal void PopFrame()
		{
			// Decrement first, because PushFrame stored the frame at the old depth before
			// incrementing.
			this.depth--;
			this.frames[this.depth].Restore(this);
		}

		internal void EndOpenBlock()
		{
			// The children's total becomes this container's own length before the outer state is
			// restored.
			this.remaining = this.parentRemaining;
			this.depth--;
			this.patchFrames[this.depth].Restore(this);
			this.CloseBlock();
		}

		internal void CloseBlock()
		{
			// A record with nothing written keeps the zero placeholder from BeginBlock and adds
			// nothing to its parent.
			if (this.remaining != 0)
			{
				// A finished record of 10 bytes grows the parent's total from, say, 8 (its header)
				// to 18.
				this.parentRemaining += this.remaining;
				this.Stream().ᜀ(ref this.lengthPosition, this.blockStart, (uint)this.remaining);
			}
		}

		internal void ExtendRemaining(int length)
		{
			if (length > this.remaining)
			{
				// Only raises the count when the low 16 bits agree. For example, remaining 0x10
				// with length 0x10010 becomes 65552, while length 0x20 leaves it unchanged.
				if ((length & 65535) == (this.remaining & 65535))
				{
					this.remaining = length;
				}
			}
		}

		internal byte[] ReadBytes(int count)
		{
			checked
			{
				byte[] result;
				// Every read checks the budget first. On shortfall it calls RaiseError and, if
				// that returns, yields null or 0 without moving the stream.
				if (this.remaining >= count)
				{
					this.remaining -= count;
					result = this.writer.ReadBytes(count);
				}
				else
				{
					this.RaiseError();
					result = null;
				}
				return result;
			}
		}

		internal byte ReadByte()
		{
			byte result;
			if (this.remaining >= 1)
			{
				this.remaining--;
				result = this.writer.ReadByte();
			}
			else
			{
				this.RaiseError();
				result = 0;
			}
			return result;
		}

		internal int ReadInt32()
		{
			checked
			{
				int result;
				if (this.remaining >= 4)
				{
					this.remaining -= 4;
					result = this.writer.gvl();
				}
				else
				{
					this.RaiseError();
					result = 0;
				}
				return result;
			}
		}

		internal void ReadBlockHeader()
		{
			// Example: a header word 0xF004000F gives id 0xF004, version 15 and instance 0.
			uint num = this.writer.ᜡ();
			int num2 = this.writer.gvl();
			// The parent is charged the payload plus 8 header bytes, matching the 8 that
			// BeginBlock adds when writing.
			this.parentRemaining -= num2 + 8;
			this.recordId = (BiffRecords.RecordId)((int)(num >> 16 & 65535u));
			this.version = ((int)num & 15);
			this.instance = (int)(num >> 4 & 4095u);
			this.remaining = num2;
		}

		internal ushort ReadUInt16()
		{
			checked
			{
				ushort result;
				if (this.remaining >= 2)
				{
					this.remaining -= 2;
					result = this.writer.ᜠ();
				}
				else
				{
					this.RaiseError();
					result = 0;
				}
				return result;
			}
		}

		internal uint ReadUInt32()
		{
			checked
			{
				uint result;
				if (this.remaining >= 4)
				{
					this.remaining -= 4;
					result = this.writer.ᜡ();
				}
				else
				{
					this.RaiseError();
					result = 0u;
				}
				return result;
			}
		}

		internal void WriteBytes(byte[] data)
		{
			((IFormulaReader)this.writer).ᜀ(data);
			checked
			{
				// Writes count bytes up instead of down; checked makes an overflow past
				// int.MaxValue throw.
				this.remaining += data.Length;
			}
		}

		internal void WriteByte(int value)
		{
			this.writer.WriteByte(value);
			this.remaining++;
		}

		internal void WriteInt32(int value)
		{
			this.writer.gvf(value);
			checked
			{
				this.remaining += 4;
			}
		}

		internal void WriteInt16(int value)
		{
			this.writer.WriteUInt16(value);
			checked
			{
				this.remaining += 2;
			}
		}

		internal void WriteUInt32(uint value)
		{
			((IFormulaReader)this.writer).ᜁ(value);
			checked
			{
				this.remaining += 4;
			}
		}

		internal void WritePadding(int count)
		{
			this.writer.WriteZeros(count);
			checked
			{
				this.remaining += count;
			}
		}

		internal void SkipBytes(int count)
		{
			// Skipping is held to the same budget as reading.
			if (this.remaining >= count)
			{
				this.remaining -= count;
				this.writer.Skip(count);
			}
			else
			{
				this.RaiseError();
			}
		}

		internal void PushFrame()
		{
			checked
			{
				if (this.frames == null || this.depth == this.frames.Length)
				{
					// Grows to twice the depth with at least 4 slots, copying only the slots in
					// use.
					BiffRecords.RecordReader.BlockFrame[] array = new BiffRecords.RecordReader.BlockFrame[System.Math.Max(4, this.depth * 2)];
					if (this.depth != 0)
					{
						ArrayHelper.CopyArray(this.frames, array, this.depth);
					}
					this.frames = array;
				}
				this.frames[this.depth++] = new BiffRecords.RecordReader.BlockFrame(this);
				// The container's payload becomes the budget its children's headers are charged
				// against.
				this.parentRemaining = this.remaining;
				this.remaining = 0;
			}
		}

		internal void BeginBlock(BiffRecords.RecordId id, int blockVersion, int blockInstance)
		{
			((IFormulaReader)this.writer).ᜁ((uint)(int)id << 16 | (uint)(blockInstance << 4) | (uint)blockVersion);
			this.writer.ᜀ(4);
			this.blockStart = this.Stream().ᜄ();
			// The length is written as 0 here and patched by CloseBlock once the payload size is
			// known.
			this.Stream().ᜀ(ref this.lengthPosition);
			this.Stream().gvf(0);
			checked
			{
				// The header counts toward the enclosing container before any payload is written.
				this.parentRemaining += 8;
				this.remaining = 0;
			}
		}

		internal void BeginOpenBlock(BiffRecords.RecordId id, int blockInstance)
		{
			checked
			{
				if (this.patchFrames == null || this.depth == this.patchFrames.Length)
				{
					BiffRecords.RecordReader.PatchFrame[] array = new BiffRecords.RecordReader.PatchFrame[System.Math.Max(4, this.depth * 2)];
					if (this.depth != 0)
					{
						ArrayHelper.CopyArray(this.patchFrames, array, this.depth);
					}
					this.patchFrames = array;
				}
				// Version 15 is what IsOpenEnded tests for. BeginBlock runs before the frame is
				// saved, so the saved parent total already includes this header.
				this.BeginBlock(id, 15, blockInstance);
				this.patchFrames[this.depth++] = new BiffRecords.RecordReader.PatchFrame(this);
				// Children sum into parentRemaining from zero. For two children of 10 and 6 bytes
				// it reaches (8 + 10) + (8 + 6) = 32, which EndOpenBlock then writes as the
				// length.
				this.parentRemaining = 0;
			}
		}

		internal void RaiseError()
		{
			this.writer.ᣇ();
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal DrawingContainer.ShapeImpl.ChildShapeList ShapeState()
		{
			return this.shapeList;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal void ShapeState(DrawingContainer.ShapeImpl.ChildShapeList value)
		{
			// A null list unwinds every frame before storing it. Because BlockFrame.Restore calls
			// this setter, popping a frame whose saved list was null also pops all frames beneath
			// it.
			if (value == null)
			{
				while (this.depth != 0)
				{
					this.PopFrame();
				}
			}
			this.shapeList = value;
		}

		// The drawing readers and writers call the members above under these names as well.

		/// <summary>
		/// The shape the property, anchor and text records being read apply to.
		/// </summary>
		internal DrawingContainer.ShapeImpl ipo
		{
			get { return this.lastShape; }
			set { this.lastShape = value; }
		}

		/// <summary>
		/// The shape of the container just opened, until its shape record takes it.
		/// </summary>
		internal DrawingContainer.ShapeImpl ipm
		{
			get { return this.rootShape; }
			set { this.rootShape = value; }
		}

		/// <summary>
		/// The group the shapes read next belong to; a closed container gives back its parent's.
		/// </summary>
		internal DrawingContainer.ShapeImpl ipn
		{
			get { return this.currentShape; }
			set { this.currentShape = value; }
		}

		internal DrawingContainer.ShapeImpl.ChildShapeList ips() { return this.ShapeState(); }

		internal void ipq(DrawingContainer.ShapeImpl.ChildShapeList value) { this.ShapeState(value); }

		internal RecordWriter ipq() { return this.writer; }

		internal RecordWriter Writer() { return this.writer; }

		/// <summary>
		/// Overloads of one name reach different members by parameter list. ipq with no arguments
		/// returns the writer, with a list sets shape state, and with two or three arguments begins
		/// an open or fixed-length block.
		/// </summary>
		internal void ipq(BiffRecords.RecordId id, int blockInstance) { this.BeginOpenBlock(id, blockInstance); }

		internal void ipq(BiffRecords.RecordId id, int blockVersion, int blockInstance) { this.BeginBlock(id, blockVersion, blockInstance); }

		internal void BeginContainer(BiffRecords.RecordId id, int blockInstance) { this.BeginOpenBlock(id, blockInstance); }

		internal void BeginRecord(BiffRecords.RecordId id, int blockVersion, int blockInstance) { this.BeginBlock(id, blockVersion, blockInstance); }

		internal void EndContainer() { this.EndOpenBlock(); }

		internal void ᜊ() { this.EndOpenBlock(); }

		internal void EndRecord() { this.CloseBlock(); }

		internal void ᜋ() { this.CloseBlock(); }

		internal bool ᜃ() { return this.HasPayload(); }

		internal void ᜃ(int value) { this.WriteInt32(value); }

		internal void ᜄ(int value) { this.WriteInt16(value); }

		internal void ᜎ() { this.ReadBlockHeader(); }

		internal BiffRecords.RecordId ᜆ() { return this.Kind(); }

		internal void ᜆ(int count) { this.SkipBytes(count); }

		internal void ᜑ() { this.PushFrame(); }

		internal int ᜂ() { return this.Index(); }

		internal int ReadInstance() { return this.Index(); }

		internal int ᜍ() { return this.ReadInt32(); }

		internal bool ᜅ() { return this.HasPendingFrame(); }

		internal void ᜉ() { this.PopFrame(); }

		internal int ᜁ() { return this.Remaining(); }

		/// <summary>
		/// Holds what PushFrame replaces and PopFrame puts back: the outer budget, the current
		/// group and the child list.
		/// </summary>
		private struct BlockFrame
		{
			private int parentRemaining;

			private DrawingContainer.ShapeImpl currentShape;

			private DrawingContainer.ShapeImpl.ChildShapeList shapeList;

			internal BlockFrame(BiffRecords.RecordReader reader)
			{
				this.parentRemaining = reader.parentRemaining;
				this.currentShape = reader.currentShape;
				this.shapeList = reader.ShapeState();
			}

			internal void Restore(BiffRecords.RecordReader reader)
			{
				reader.parentRemaining = this.parentRemaining;
				reader.currentShape = this.currentShape;
				reader.ShapeState(this.shapeList);
			}
		}

		/// <summary>
		/// Holds the outer block's length target and running total while an open block's children
		/// are written.
		/// </summary>
		private struct PatchFrame
		{
			private int parentRemaining;

			private uint blockStart;

			private RecordWriter.StreamPosition lengthPosition;

			internal PatchFrame(BiffRecords.RecordReader reader)
			{
				this.parentRemaining = reader.parentRemaining;
				this.blockStart = reader.blockStart;
				this.lengthPosition = reader.lengthPosition;
			}

			internal void Restore(BiffRecords.RecordReader reader)
			{
				reader.parentRemaining = this.parentRemaining;
				reader.blockStart = this.blockStart;
				reader.lengthPosition = this.lengthPosition;
			}
		}
	}

	internal class BlockRecord
	{
		private byte[] data;

		private int instance;

		private BiffRecords.RecordId recordId;

		private int version;

		internal BlockRecord(BiffRecords.RecordReader reader)
		{
			this.instance = reader.Index();
			this.recordId = reader.Kind();
			// Takes the whole payload left after ReadBlockHeader, so the header must already have
			// been read.
			this.data = reader.ReadBytes(reader.Remaining());
			this.version = reader.Code();
		}

		internal BlockRecord(int instance, BiffRecords.RecordId recordId, byte[] data, int version)
		{
			this.instance = instance;
			this.recordId = recordId;
			this.data = data;
			this.version = version;
		}

		internal void WriteTo(BiffRecords.RecordReader reader)
		{
			// Replays the record as a fixed-length block even if it was read with the open-ended
			// version 15.
			reader.BeginBlock(this.recordId, this.version, this.instance);
			// Null data writes a header-only record whose length stays 0.
			if (this.data != null)
			{
				reader.WriteBytes(this.data);
			}
			reader.CloseBlock();
		}
	}

	internal enum RecordId
	{
		/// <summary>
		/// Each value equals the hex in its name. Explicit values mark the gaps, and the members
		/// between them count up by one.
		/// </summary>
		CodeF000 = 61440,
		CodeF001,
		CodeF002,
		CodeF003,
		CodeF004,
		CodeF005,
		CodeF006,
		CodeF007,
		CodeF008,
		CodeF009,
		CodeF00A,
		CodeF00B,
		CodeF00D = 61453,
		CodeF00E,
		CodeF00F,
		CodeF010,
		CodeF011,
		CodeF012,
		CodeF014 = 61460,
		CodeF017 = 61463,
		CodeF01A = 61466,
		CodeF01B,
		CodeF01C,
		CodeF01D,
		CodeF01E,
		CodeF01F,
		CodeF020,
		CodeF0D8 = 61720,
		CodeF0D9,
		CodeF0DA,
		CodeF0DD = 61725,
		CodeF0DE,
		CodeF0E1 = 61729,
		CodeF0E2,
		// The names the shape writer uses.
		GroupContainer = CodeF003,
		ShapeContainer = CodeF004,
		GroupShape = CodeF009,
		Shape = CodeF00A,
		ChildAnchor = CodeF00F,
		ᜏ = CodeF010
	}
}
