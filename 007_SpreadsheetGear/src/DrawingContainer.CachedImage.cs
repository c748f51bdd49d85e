using System;
using System.IO;
using System.IO.Compression;

/// <summary>
/// The pictures of a workbook (the drawing format's blip store): each picture once, with the
/// entry header the binary format keeps for it.
/// </summary>
partial class DrawingContainer : IScopeApplier
{
	/// <summary>
	/// One picture of the store. Metafiles are kept deflated, the way the binary format holds
	/// them; GetImageBytes gives the picture's own bytes back.
	/// </summary>
	internal sealed class CachedImage : NodeCollection<DrawingContainer.CachedImage, DrawingContainer.CachedImage.DrawingWriter>, IEqualityKey<DrawingContainer.CachedImage>
	{
		private DrawingContainer.ImageKind kind;
		private DrawingContainer.ImageKind macKind;
		private DrawingContainer.ImageKind winKind;
		private byte[] digest;
		private ushort tag;
		private uint size;
		private byte delay;
		private byte nameLength;
		private byte unused2;
		private byte unused3;
		private byte unused1;
		private byte[] header;
		private byte[] data;
		private string mediaName;
		private bool invalid;
		private uint references;

		internal CachedImage(DrawingContainer.CachedImage.DrawingWriter owner) : base(owner)
		{
		}

		internal override DrawingContainer.CachedImage GetSelf()
		{
			return this;
		}

		internal DrawingContainer.ImageKind Kind()
		{
			return this.kind;
		}

		internal DrawingContainer.ImageKind ᜂ()
		{
			return this.kind;
		}

		/// <summary>
		/// The picture's bytes as stored (a metafile still deflated).
		/// </summary>
		internal byte[] ᜁ()
		{
			return this.data;
		}

		/// <summary>
		/// The stored header of a metafile picture; byte 56 is 0 when its data is deflated.
		/// </summary>
		internal byte[] ᜀ()
		{
			return this.header;
		}

		/// <summary>
		/// Arrays are shared, not copied.
		/// </summary>
		internal override void CopyFrom(DrawingContainer.CachedImage other)
		{
			this.kind = other.kind;
			this.macKind = other.macKind;
			this.winKind = other.winKind;
			this.digest = other.digest;
			this.tag = other.tag;
			this.size = other.size;
			this.delay = other.delay;
			this.nameLength = other.nameLength;
			this.unused1 = other.unused1;
			this.unused2 = other.unused2;
			this.unused3 = other.unused3;
			this.header = other.header;
			this.data = other.data;
		}

		internal override void Reset()
		{
			base.Reset();
			this.digest = null;
			this.header = null;
			this.data = null;
			this.references = 0;
		}

		/// <summary>
		/// Only the first 8 bytes of each array are hashed; equal pictures still hash alike.
		/// </summary>
		public override int GetHashCode()
		{
			int hash = HashUtil.CombineFour((int)this.kind, (int)this.macKind, (int)this.winKind, this.tag);
			hash = HashUtil.CombineFour(hash, (int)this.size, this.delay, this.nameLength);
			return HashUtil.CombineFour(hash, HashOf(this.digest, 7), HashOf(this.header, 13), HashOf(this.data, 17));
		}

		private static int HashOf(byte[] bytes, int seed)
		{
			if (bytes == null)
			{
				return seed;
			}
			int hash = bytes.Length;
			for (int i = 0; i < Math.Min(bytes.Length, 8); i++)
			{
				hash = hash * 31 + bytes[i];
			}
			return hash;
		}

		int IEqualityKey<DrawingContainer.CachedImage>.GetBaseHashCode()
		{
			return this.GetHashCode();
		}

		bool IEqualityKey<DrawingContainer.CachedImage>.KeyEquals(DrawingContainer.CachedImage other)
		{
			return this.kind == other.kind && this.macKind == other.macKind && this.winKind == other.winKind && this.tag == other.tag && this.size == other.size && this.delay == other.delay && this.nameLength == other.nameLength && this.unused2 == other.unused2 && this.unused3 == other.unused3 && SameBytes(this.digest, other.digest) && SameBytes(this.header, other.header) && SameBytes(this.data, other.data);
		}

		private static bool SameBytes(byte[] left, byte[] right)
		{
			if (left == null || right == null)
			{
				return left == right;
			}
			if (left.Length != right.Length)
			{
				return false;
			}
			for (int i = 0; i < left.Length; i++)
			{
				if (left[i] != right[i])
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Fills the entry from a picture's bytes. A metafile is deflated behind a 58-byte header
		/// holding its bounds (from the sheet's image reader), its unpacked length and its size in
		/// EMU; a PNG or JPEG gets a 25-byte header. A metafile whose bounds cannot be read is kept
		/// as it is and marked invalid.
		/// </summary>
		internal void SetData(Worksheet2 sheet, byte[] bytes, DrawingContainer.ImageKind imageKind)
		{
			this.kind = this.macKind = this.winKind = imageKind;
			this.tag = 0xFF;
			this.unused2 = this.unused3 = 0;
			this.delay = 0;
			this.data = bytes;
			byte[] hash;
			using (System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create())
			{
				hash = md5.ComputeHash(bytes);
			}
			this.digest = new byte[16];
			Buffer.BlockCopy(hash, 0, this.digest, 0, Math.Min(16, hash.Length));
			switch (imageKind)
			{
			case DrawingContainer.ImageKind.Emf:
			case DrawingContainer.ImageKind.Wmf:
				this.macKind = DrawingContainer.ImageKind.Pict;
				this.header = new byte[58];
				this.header[0] = (byte)(imageKind == DrawingContainer.ImageKind.Emf ? 0x40 : 0x60);
				this.header[1] = (byte)(imageKind == DrawingContainer.ImageKind.Emf ? 0x3D : 0x21);
				this.header[2] = (byte)(imageKind == DrawingContainer.ImageKind.Emf ? 0x1A : 0x1B);
				this.header[3] = 0xF0;
				float left, top, width, height, horizontalResolution, verticalResolution;
				if (sheet.GetTextMetrics().TryReadImageBounds(bytes, out left, out top, out width, out height, out horizontalResolution, out verticalResolution))
				{
					int originalLength = bytes.Length;
					this.data = Deflate(bytes);
					WriteInt32(this.header, 4, this.header.Length + this.data.Length - 8);
					Buffer.BlockCopy(this.digest, 0, this.header, 8, 16);
					WriteInt32(this.header, 24, originalLength);
					WriteInt32(this.header, 28, (int)Math.Floor(left));
					WriteInt32(this.header, 32, (int)Math.Floor(top));
					WriteInt32(this.header, 36, (int)Math.Ceiling(left + width));
					WriteInt32(this.header, 40, (int)Math.Ceiling(top + height));
					WriteInt32(this.header, 44, (int)Math.Ceiling(width / horizontalResolution * EmuPerInch));
					WriteInt32(this.header, 48, (int)Math.Ceiling(height / verticalResolution * EmuPerInch));
					WriteInt32(this.header, 52, this.data.Length);
					// 0 marks the data as deflated; 0xFE is the "no filter" byte.
					this.header[56] = 0x00;
					this.header[57] = 0xFE;
				}
				else
				{
					this.invalid = true;
				}
				break;
			case DrawingContainer.ImageKind.Jpeg:
			case DrawingContainer.ImageKind.Png:
				this.header = new byte[25];
				this.header[0] = (byte)(imageKind == DrawingContainer.ImageKind.Jpeg ? 0xA0 : 0x00);
				this.header[1] = (byte)(imageKind == DrawingContainer.ImageKind.Jpeg ? 0x46 : 0x6E);
				this.header[2] = (byte)(imageKind == DrawingContainer.ImageKind.Jpeg ? 0x1D : 0x1E);
				this.header[3] = 0xF0;
				WriteInt32(this.header, 4, this.header.Length + this.data.Length - 8);
				Buffer.BlockCopy(this.digest, 0, this.header, 8, 16);
				this.header[24] = 0xFF;
				break;
			default:
				this.header = new byte[0];
				break;
			}
			// The entry's size covers its header and its data.
			this.size = (uint)(this.header.Length + this.data.Length);
		}

		/// <summary>
		/// zlib form: a two-byte header, the deflated bytes, then the Adler-32 sum of the input,
		/// most significant byte first.
		/// </summary>
		private static byte[] Deflate(byte[] bytes)
		{
			MemoryStream buffer = new MemoryStream();
			buffer.WriteByte(0x78);
			buffer.WriteByte(0x01);
			using (DeflateStream stream = new DeflateStream(buffer, CompressionMode.Compress, true))
			{
				stream.Write(bytes, 0, bytes.Length);
			}
			uint sum = Adler32(bytes);
			buffer.WriteByte((byte)(sum >> 24));
			buffer.WriteByte((byte)(sum >> 16));
			buffer.WriteByte((byte)(sum >> 8));
			buffer.WriteByte((byte)sum);
			return buffer.ToArray();
		}

		private static uint Adler32(byte[] bytes)
		{
			uint a = 1;
			uint b = 0;
			for (int i = 0; i < bytes.Length; i++)
			{
				a = (a + bytes[i]) % 65521;
				b = (b + a) % 65521;
			}
			return (b << 16) | a;
		}

		private static void WriteInt32(byte[] bytes, int offset, int value)
		{
			bytes[offset] = (byte)value;
			bytes[offset + 1] = (byte)(value >> 8);
			bytes[offset + 2] = (byte)(value >> 16);
			bytes[offset + 3] = (byte)(value >> 24);
		}

		private static int ReadInt32(byte[] bytes, int offset)
		{
			return bytes[offset] | (bytes[offset + 1] << 8) | (bytes[offset + 2] << 16) | (bytes[offset + 3] << 24);
		}

		/// <summary>
		/// The picture's own bytes: a deflated metafile is inflated and checked against its sum
		/// (null when it does not match or is cut short); everything else comes back as stored.
		/// </summary>
		internal byte[] GetImageBytes()
		{
			bool metafile = this.kind == DrawingContainer.ImageKind.Emf || this.kind == DrawingContainer.ImageKind.Wmf;
			if (!metafile || this.header == null || this.header.Length < 58 || this.header[56] != 0 || this.data == null || this.data.Length < 6)
			{
				return this.data;
			}
			int remaining = ReadInt32(this.header, 24);
			if (remaining < 0)
			{
				return null;
			}
			try
			{
				MemoryStream input = new MemoryStream(this.data, 2, this.data.Length - 6);
				MemoryStream output = new MemoryStream();
				using (DeflateStream stream = new DeflateStream(input, CompressionMode.Decompress))
				{
					byte[] chunk = new byte[81920];
					while (remaining > 0)
					{
						int read = stream.Read(chunk, 0, Math.Min(chunk.Length, remaining));
						if (read <= 0)
						{
							break;
						}
						output.Write(chunk, 0, read);
						remaining -= read;
					}
				}
				if (remaining != 0)
				{
					return null;
				}
				byte[] bytes = output.ToArray();
				int end = this.data.Length;
				uint stored = (uint)((this.data[end - 4] << 24) | (this.data[end - 3] << 16) | (this.data[end - 2] << 8) | this.data[end - 1]);
				return stored == Adler32(bytes) ? bytes : null;
			}
			catch (InvalidDataException)
			{
				return null;
			}
		}

		/// <summary>
		/// A metafile whose bounds could not be read: the shape holding it is not kept.
		/// </summary>
		internal bool NeedsCommit()
		{
			return this.invalid;
		}

		internal string MediaName()
		{
			return this.mediaName;
		}

		/// <summary>
		/// One more shape property uses the picture.
		/// </summary>
		internal void AddReference()
		{
			this.references++;
			this.Attach();
		}

		/// <summary>
		/// One user less; in a batch the picture stays until the batch ends, else it leaves the
		/// store with its last user.
		/// </summary>
		internal void RemoveReference()
		{
			if (this.references == 0)
			{
				return;
			}
			this.references--;
			if (this.Owner.InBatch())
			{
				this.Owner.Defer(this);
			}
			else
			{
				this.Detach();
			}
		}

		/// <summary>
		/// The picture with the given 1-based number in the order the file listed them, from the
		/// workbook's store; null for 0 or a number past the end.
		/// </summary>
		internal static DrawingContainer.CachedImage FromStore(EvaluationContext workbook, int number)
		{
			if (workbook == null || number <= 0)
			{
				return null;
			}
			DrawingContainer.CachedImage image = workbook.GetDrawingContainer(true).GetDrawing().ByNumber(number);
			if (image != null)
			{
				image.AddReference();
			}
			return image;
		}

		/// <summary>
		/// Reads a store entry (BSE record): the picture kind is the record's instance.
		/// </summary>
		internal void Read(BiffRecords.RecordReader reader)
		{
			this.kind = (DrawingContainer.ImageKind)(byte)reader.Index();
			this.winKind = (DrawingContainer.ImageKind)reader.ReadByte();
			this.macKind = (DrawingContainer.ImageKind)reader.ReadByte();
			this.digest = reader.ReadBytes(16);
			this.tag = reader.ReadUInt16();
			this.size = reader.ReadUInt32();
			// The use count and the stream offset are worked out again on write.
			reader.ReadUInt32();
			reader.ReadUInt32();
			this.delay = reader.ReadByte();
			this.nameLength = reader.ReadByte();
			this.unused2 = reader.ReadByte();
			this.unused3 = reader.ReadByte();
			switch (this.kind)
			{
			case DrawingContainer.ImageKind.Jpeg:
			case DrawingContainer.ImageKind.Png:
				this.header = reader.ReadBytes(25);
				this.data = reader.ReadBytes(Math.Min((int)this.size - 25, reader.Remaining()));
				break;
			case DrawingContainer.ImageKind.Emf:
			case DrawingContainer.ImageKind.Wmf:
				this.header = reader.ReadBytes(58);
				this.data = reader.ReadBytes(reader.Remaining());
				break;
			default:
				this.header = reader.ReadBytes(reader.Remaining());
				break;
			}
		}

		/// <summary>
		/// Writes the store entry in the order Read takes it, with the number of users.
		/// </summary>
		internal void Write(BiffRecords.RecordReader writer)
		{
			writer.BeginRecord(BiffRecords.RecordId.CodeF007, 2, (byte)this.kind);
			writer.WriteByte((byte)this.winKind);
			writer.WriteByte((byte)this.macKind);
			writer.WriteBytes(this.digest ?? new byte[16]);
			writer.WriteInt16(this.tag);
			writer.WriteUInt32(this.size);
			writer.WriteUInt32(this.references);
			writer.WriteInt32(0);
			writer.WriteByte(this.delay);
			writer.WriteByte(this.nameLength);
			writer.WriteByte(this.unused2);
			writer.WriteByte(this.unused3);
			writer.WriteBytes(this.header);
			if (this.data != null)
			{
				writer.WriteBytes(this.data);
			}
			writer.EndRecord();
		}

		/// <summary>
		/// The store: new pictures are made by CreateImage, filled, then kept once by Intern. It
		/// remembers the order pictures were read in, since shapes refer to them by number.
		/// </summary>
		internal sealed class DrawingWriter : NodeCollection<DrawingContainer.CachedImage, DrawingContainer.CachedImage.DrawingWriter>.NodeCollectionSlot
		{
			private readonly System.Collections.Generic.List<DrawingContainer.CachedImage> loaded = new System.Collections.Generic.List<DrawingContainer.CachedImage>();
			private readonly System.Collections.Generic.List<DrawingContainer.CachedImage> deferred = new System.Collections.Generic.List<DrawingContainer.CachedImage>();
			private int batch;
			private Binding package;

			internal DrawingWriter(EvaluationContext workbook, int initialSize) : base(workbook, initialSize)
			{
			}

			internal override DrawingContainer.CachedImage CreateCopy()
			{
				return new DrawingContainer.CachedImage(this);
			}

			internal DrawingContainer.CachedImage CreateImage()
			{
				return this.ᜐ();
			}

			internal DrawingContainer.CachedImage Intern(DrawingContainer.CachedImage image)
			{
				return this.ᜄ(image);
			}

			internal DrawingContainer.CachedImage ByNumber(int number)
			{
				return number > 0 && number <= this.loaded.Count ? this.loaded[number - 1] : null;
			}

			/// <summary>
			/// Reads a store entry, keeping an equal picture once, in file order.
			/// </summary>
			internal void Load(BiffRecords.RecordReader reader)
			{
				DrawingContainer.CachedImage image = this.CreateImage();
				image.Read(reader);
				this.loaded.Add(this.Intern(image));
			}

			/// <summary>
			/// Numbers the pictures from 0 and writes their entries in that order, which is the
			/// order shapes refer to them by (number + 1).
			/// </summary>
			internal void Save(BiffRecords.RecordReader writer)
			{
				int next = 0;
				this.ᜀ(delegate(DrawingContainer.CachedImage image)
				{
					image.ᜈ(next++);
					image.Write(writer);
				});
			}

			/// <summary>
			/// A layout pass runs inside Begin and Finish: pictures that lose their last user then
			/// stay until Finish, so a chart rebuilt in the pass finds its picture again.
			/// </summary>
			internal void Begin()
			{
				this.batch++;
			}

			internal void Finish()
			{
				if (this.batch > 0 && --this.batch == 0)
				{
					for (int i = 0; i < this.deferred.Count; i++)
					{
						DrawingContainer.CachedImage image = this.deferred[i];
						if (image.references == 0)
						{
							image.Detach();
						}
					}
					this.deferred.Clear();
				}
			}

			internal bool InBatch()
			{
				return this.batch > 0;
			}

			internal void Defer(DrawingContainer.CachedImage image)
			{
				this.deferred.Add(image);
			}

			/// <summary>
			/// While a workbook is saved to a package, each picture gets its media part name
			/// (/xl/media/image1.png and on), numbered in store order; Detach forgets them.
			/// </summary>
			internal void Attach(Binding target)
			{
				this.package = target;
				int number = 0;
				this.ᜀ(delegate(DrawingContainer.CachedImage image)
				{
					string extension = MediaExtension(image.kind);
					image.mediaName = extension == null ? null : "/xl/media/image" + (++number) + extension;
				});
			}

			internal void Detach()
			{
				this.package = null;
				this.ᜀ(delegate(DrawingContainer.CachedImage image)
				{
					image.mediaName = null;
				});
			}

			internal Binding Package()
			{
				return this.package;
			}

			private static string MediaExtension(DrawingContainer.ImageKind kind)
			{
				switch (kind)
				{
				case DrawingContainer.ImageKind.Png:
					return ".png";
				case DrawingContainer.ImageKind.Jpeg:
					return ".jpeg";
				case DrawingContainer.ImageKind.Emf:
					return ".emf";
				case DrawingContainer.ImageKind.Wmf:
					return ".wmf";
				default:
					return null;
				}
			}
		}
	}
}
