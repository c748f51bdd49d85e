/*
 * Packs a workbook set into one byte array or Base64 string, and rebuilds a set from one. The
 * stored form is a run of records, each a little-endian Int32 token, an Int32 byte count and then
 * that payload: one Flags record, then each workbook's saved file and its full name, then End.
 * SaveToMemory writes these records through the stream StreamWrapper.ᜀ returns. ReadFromMemory
 * reads them back from the stream LimitedDeflateStream.CreateDecompressor returns, opening each
 * workbook into _workbookSet.
 */
namespace SpreadsheetGear.ComponentModel
{
	using System;
	using System.Text;
	using System.IO;

	internal class WorkbookSetContainer : IDisposable
	{
		private enum Token
		{
			Flags = 0,
			Workbook = 1,
			WorkbookName = 2,
			End = 3
		}

		private enum Flags
		{
			None = 0
		}

		internal WorkbookSetContainer(IWorkbookSet workbookSet)
		{
			_workbookSet = workbookSet;
		}

		/// <summary>
		/// Workbooks read from data are opened into a set newly made by the factory, not into an
		/// existing one.
		/// </summary>
		internal WorkbookSetContainer(byte[] data)
		{
			_workbookSet = SpreadsheetGear.Factory.GetWorkbookSet();
			ReadFromMemory(data);
		}

		internal IWorkbookSet WorkbookSet
		{
			get { return _workbookSet; }
			// Replacing the set here does not dispose the set held before.
			set { _workbookSet = value; }
		}

		/// <summary>
		/// Disposes the owned set and clears the field, so a second Dispose does nothing.
		/// </summary>
		void IDisposable.Dispose()
		{
			if (_workbookSet != null)
			{
				_workbookSet.Dispose();
				_workbookSet = null;
			}
		}

		internal void ReadFromMemory(byte[] data)
		{
			MemoryStream stream = new MemoryStream(data);
			Stream deflateStream = LimitedDeflateStream.CreateDecompressor(stream, false, -1, data.Length);
			IWorkbook workbook = null;
			StringBuilder sb = new StringBuilder();
			Token token;
			// The loop stops as soon as it reads the End token, so the zero count that
			// SaveToMemory writes after End is never read.
			while ((token = (Token)ReadInt32(deflateStream)) != Token.End)
			{
				int count = ReadInt32(deflateStream);
				switch (token)
				{
					case Token.Flags:
					{
						// Flags carries one Int32, and its value is ignored; the count read before
						// it is not used here.
						ReadInt32(deflateStream);
						break;
					}
					case Token.Workbook:
					{
						// Each Workbook record opens a new workbook in the set, and that workbook
						// is the one named by the WorkbookName record that follows.
						workbook = _workbookSet.Workbooks.OpenFromMemory(ReadBytes(deflateStream, count));
						break;
					}
					case Token.WorkbookName:
					{
						// A name is stored as UTF-16 code units of two bytes each, so the count
						// must be even and non-negative; for example, a count of 10 gives 5 chars.
						if (count < 0 || (count % sizeof(char)) != 0)
							throw new InvalidDataException();
						EvaluationContext w = (EvaluationContext)workbook;
						sb.Length = 0;
						while (count != 0)
						{
							sb.Append(ReadChar(deflateStream));
							count -= sizeof(char);
						}
						w.GetCore().SetFullNameNoError(sb.ToString());
						break;
					}
					default:
					{
						// A record with an unknown token is skipped by its byte count.
						ReadBytes(deflateStream, count);
						break;
					}
				}
			}
		}

		internal void ReadFromBase64String(string base64)
		{
			ReadFromMemory(Convert.FromBase64String(base64));
		}

		internal byte[] SaveToMemory()
		{
			using (MemoryStream stream = new MemoryStream())
			{
				Stream deflateStream = StreamWrapper.ᜀ(stream, false);

				WriteInt32(deflateStream, (int)Token.Flags);
				WriteInt32(deflateStream, sizeof(int));
				WriteInt32(deflateStream, (int)Flags.None);

				for (int workbookIndex=0; workbookIndex<_workbookSet.Workbooks.Count; workbookIndex++)
				{
					EvaluationContext w = (EvaluationContext)_workbookSet.Workbooks[workbookIndex];
					using (MemoryStream ms = new MemoryStream())
					{
						// The save format and dirty flag are restored in finally, so saving leaves
						// them unchanged even if SaveToStream throws. A workbook with no format is
						// saved as CalcStates.Xlam.
						CalcStates oldFormat = w.ActualSaveFormat;
						bool oldDirty = w.IsDirty;
						if (oldFormat == null)
							w.ActualSaveFormat = CalcStates.Xlam;
						try
						{
							w.SaveToStream(ms, w.IssuedFileFormatConversion);
						}
						finally
						{
							w.SetActualSaveFormatAndDirty(oldFormat, oldDirty);
						}
						WriteInt32(deflateStream, (int)Token.Workbook);
						WriteInt32(deflateStream, (int)ms.Length);
						ms.WriteTo(deflateStream);
					}
					WriteInt32(deflateStream, (int)Token.WorkbookName);
					string name = w.FullName;
					// The byte count is two per char, which matches the even-count check in
					// ReadFromMemory.
					WriteInt32(deflateStream, name.Length * 2);
					for (int iChar=0; iChar<name.Length; iChar++)
						WriteChar(deflateStream, name[iChar]);
				}

				WriteInt32(deflateStream, (int)Token.End);
				WriteInt32(deflateStream, 0);

				// The wrapper is closed before ToArray so that everything it writes reaches
				// stream; ToArray still works on a closed MemoryStream.
				deflateStream.Close();

				return stream.ToArray();
			}
		}

		internal string SaveToBase64String()
		{
			return Convert.ToBase64String(SaveToMemory());
		}

		private static byte[] ReadBytes(Stream deflateStream, int count)
		{
			if (count < 0)
				throw new InvalidDataException();
			using (MemoryStream ms = new MemoryStream())
			{
				// Read may return fewer bytes than asked for, so this loops over chunks of at most
				// 81920 bytes. For example, a count of 200000 takes at least three reads: 81920,
				// 81920 and 36160. Running out early throws EndOfStreamException, and a count of 0
				// returns an empty array.
				byte[] chunk = new byte[Math.Min(count, 81920)];
				int remaining = count;
				while (remaining > 0)
				{
					int read = deflateStream.Read(chunk, 0, Math.Min(remaining, chunk.Length));
					if (read <= 0)
						throw new EndOfStreamException();
					ms.Write(chunk, 0, read);
					remaining -= read;
				}
				return ms.ToArray();
			}
		}

		private static char ReadChar(Stream stream)
		{
			int loByte = stream.ReadByte();
			int hiByte = stream.ReadByte();
			if (loByte < 0 || hiByte < 0)
				throw new EndOfStreamException();
			// Little-endian: bytes 0x41 then 0x00 give 'A'.
			int ch = loByte | (hiByte << 8);
			return (char)ch;
		}

		private static int ReadInt32(Stream stream)
		{
			int loByte = stream.ReadByte();
			int midLoByte = stream.ReadByte();
			int midHiByte = stream.ReadByte();
			int hiByte = stream.ReadByte();
			if (loByte < 0 || midLoByte < 0 || midHiByte < 0 || hiByte < 0)
				throw new EndOfStreamException();
			// Little-endian, so bytes 04 00 00 00 give 4. A last byte of 0x80 or more makes the
			// result negative, which ReadBytes and the name check reject as a count.
			return loByte | (midLoByte << 8) | (midHiByte << 16) | (hiByte << 24);
		}

		private static void WriteBytes(Stream stream, byte[] buffer)
		{
			stream.Write(buffer, 0, buffer.Length);
		}

		private static void WriteChar(Stream stream, char ch)
		{
			stream.WriteByte((byte)(ch & 0xff));
			stream.WriteByte((byte)((ch >> 8) & 0xff));
		}

		private static void WriteInt32(Stream stream, int i)
		{
			stream.WriteByte((byte)(i & 0xff));
			stream.WriteByte((byte)((i >> 8) & 0xff));
			stream.WriteByte((byte)((i >> 16) & 0xff));
			stream.WriteByte((byte)((i >> 24) & 0xff));
		}

		private IWorkbookSet _workbookSet;
	}
}
