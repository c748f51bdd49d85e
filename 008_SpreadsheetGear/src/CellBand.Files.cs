using System;
using System.Text;

internal sealed partial class CellBand
{
	/// <summary>
	/// The sheet's hyperlinks in the files: HLINK and HLINKTOOLTIP records (xls) and the
	/// hyperlinks element of a sheet part with its external relationships (xlsx).
	/// </summary>
	internal sealed partial class FormatStore
	{
		private const string HyperlinkRelationship = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/hyperlink";
		private const string RelationshipNamespace = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";

		// The hyperlink object's flags (hlstmf...).
		private const int HasMoniker = 0x01;
		private const int IsAbsolute = 0x02;
		private const int SiteGaveDisplayName = 0x04;
		private const int HasLocation = 0x08;
		private const int HasDisplayName = 0x10;
		private const int HasFrameName = 0x80;
		private const int MonikerSavedAsString = 0x100;

		private static readonly Guid StdLink = new Guid("79EAC9D0-BAF9-11CE-8C82-00AA004BA90B");
		private static readonly Guid UrlMoniker = new Guid("79EAC9E0-BAF9-11CE-8C82-00AA004BA90B");
		private static readonly Guid FileMoniker = new Guid("00000303-0000-0000-C000-000000000046");

		#region xls
		/// <summary>
		/// Reads a HLINK record: the cells, then the hyperlink object (display name, target
		/// frame, moniker of the address, location). A link whose address is held by a moniker of
		/// another kind is not kept; false then, so the tooltip after it is not applied either.
		/// </summary>
		internal bool Read(RecordWriter reader)
		{
			int firstRow = reader.ReadUInt16();
			int lastRow = reader.ReadUInt16();
			int firstColumn = reader.ReadUInt16();
			int lastColumn = reader.ReadUInt16();
			reader.Skip(16 + 4);
			int flags = reader.ReadInt32();
			string display = null;
			string address = null;
			string subAddress = null;
			if ((flags & HasDisplayName) != 0)
				display = ReadLinkString(reader);
			if ((flags & HasFrameName) != 0)
				ReadLinkString(reader);
			if ((flags & HasMoniker) != 0)
			{
				address = (flags & MonikerSavedAsString) != 0 ? ReadLinkString(reader) : ReadMoniker(reader);
				if (address == null)
					return false;
			}
			if ((flags & HasLocation) != 0)
				subAddress = ReadLinkString(reader);
			if (!RangeUtil.IsValidRange(firstRow, firstColumn, lastRow, lastColumn) || firstRow > lastRow || firstColumn > lastColumn)
				reader.ThrowCorrupt();
			if (address == null && subAddress == null)
				return false;
			links.Add(new CellBand(this, new Range2(firstRow, firstColumn, lastRow, lastColumn), display, true, null, subAddress, address, EmailSubject(address)));
			return true;
		}

		/// <summary>
		/// Reads a HLINKTOOLTIP record (record type and cells again, then the text up to its
		/// terminating zero) into the link read last.
		/// </summary>
		internal void ReadTooltip(RecordWriter reader)
		{
			reader.Skip(2 + 8);
			StringBuilder text = new StringBuilder();
			while (reader.Remaining() >= 2)
			{
				char c = (char)reader.ReadUInt16();
				if (c == '\0')
					break;
				text.Append(c);
			}
			if (links.Count != 0)
				links[links.Count - 1].screenTip = text.ToString();
		}

		/// <summary>
		/// Writes a HLINK record for each link, and a HLINKTOOLTIP record after it when the link has
		/// a tooltip. Addresses with a scheme (http://, mailto:) go as URL monikers, others as file
		/// monikers.
		/// </summary>
		internal void Write(RecordWriter writer)
		{
			for (int i = 0; i < links.Count; i++)
			{
				CellBand link = links[i];
				Range2 area = link.area;
				writer.BeginRecord(RecordWriterMode.Hyperlink);
				WriteArea(writer, area);
				writer.Write(StdLink.ToByteArray());
				writer.WriteInt32(2);
				bool url = IsUrl(link.address);
				int flags = 0;
				if (link.address != null)
					flags |= HasMoniker | (url || IsAbsolutePath(link.address) ? IsAbsolute : 0);
				if (link.subAddress != null)
					flags |= HasLocation;
				if (link.textToDisplay != null)
					flags |= HasDisplayName | SiteGaveDisplayName;
				writer.WriteInt32(flags);
				if (link.textToDisplay != null)
					WriteLinkString(writer, link.textToDisplay);
				if (link.address != null)
				{
					if (url)
						WriteUrlMoniker(writer, link.address);
					else
						WriteFileMoniker(writer, link.address);
				}
				if (link.subAddress != null)
					WriteLinkString(writer, link.subAddress);
				writer.EndRecord();
				if (link.screenTip != null)
				{
					writer.BeginRecord(RecordWriterMode.HyperlinkTooltip);
					writer.WriteUInt16((int)RecordWriterMode.HyperlinkTooltip);
					WriteArea(writer, area);
					for (int c = 0; c < link.screenTip.Length; c++)
						writer.WriteUInt16(link.screenTip[c]);
					writer.WriteUInt16(0);
					writer.EndRecord();
				}
			}
		}

		private static void WriteArea(RecordWriter writer, Range2 area)
		{
			writer.WriteUInt16(area.FirstRow());
			writer.WriteUInt16(area.LastRow());
			writer.WriteUInt16(area.FirstColumn());
			writer.WriteUInt16(area.LastColumn());
		}

		/// <summary>
		/// A string of the hyperlink object: its character count with the terminating zero, then
		/// the characters (two bytes each).
		/// </summary>
		private static string ReadLinkString(RecordWriter reader)
		{
			int count = reader.ReadInt32();
			if (count < 0 || count * 2 > reader.Remaining())
				reader.ThrowCorrupt();
			return ToText(reader.ReadBytes(count * 2), 0, count * 2);
		}

		private static void WriteLinkString(RecordWriter writer, string text)
		{
			writer.WriteInt32(text.Length + 1);
			for (int i = 0; i < text.Length; i++)
				writer.WriteUInt16(text[i]);
			writer.WriteUInt16(0);
		}

		/// <summary>
		/// Two-byte characters up to the first zero one or the end.
		/// </summary>
		private static string ToText(byte[] bytes, int start, int length)
		{
			int end = start;
			while (end + 1 < start + length && (bytes[end] != 0 || bytes[end + 1] != 0))
				end += 2;
			return Encoding.Unicode.GetString(bytes, start, end - start);
		}

		/// <summary>
		/// A URL moniker (byte count, then the address and what may follow it) or a file moniker
		/// (parent levels, the path in one-byte characters, and the path in two-byte characters when
		/// it has others); null for a moniker of any other kind.
		/// </summary>
		private static string ReadMoniker(RecordWriter reader)
		{
			Guid kind = new Guid(reader.ReadBytes(16));
			if (kind == UrlMoniker)
			{
				int length = reader.ReadInt32();
				if (length < 0 || length > reader.Remaining())
					reader.ThrowCorrupt();
				return ToText(reader.ReadBytes(length), 0, length);
			}
			if (kind != FileMoniker)
				return null;
			int parents = reader.ReadUInt16();
			int ansiLength = reader.ReadInt32();
			if (ansiLength < 0 || ansiLength > reader.Remaining())
				reader.ThrowCorrupt();
			byte[] ansi = reader.ReadBytes(ansiLength);
			int ansiEnd = Array.IndexOf(ansi, (byte)0);
			string path = Encoding.Default.GetString(ansi, 0, ansiEnd < 0 ? ansi.Length : ansiEnd);
			reader.Skip(2 + 2 + 16 + 4);
			int unicodeSize = reader.ReadInt32();
			if (unicodeSize > 0)
			{
				int unicodeLength = reader.ReadInt32();
				reader.Skip(2);
				if (unicodeLength < 0 || unicodeLength > reader.Remaining())
					reader.ThrowCorrupt();
				path = Encoding.Unicode.GetString(reader.ReadBytes(unicodeLength));
			}
			StringBuilder address = new StringBuilder();
			for (int i = 0; i < parents; i++)
				address.Append("..\\");
			return address.Append(path).ToString();
		}

		private static void WriteUrlMoniker(RecordWriter writer, string address)
		{
			writer.Write(UrlMoniker.ToByteArray());
			writer.WriteInt32((address.Length + 1) * 2);
			for (int i = 0; i < address.Length; i++)
				writer.WriteUInt16(address[i]);
			writer.WriteUInt16(0);
		}

		private static void WriteFileMoniker(RecordWriter writer, string address)
		{
			int parents = 0;
			while (address.StartsWith("..\\", StringComparison.Ordinal))
			{
				address = address.Substring(3);
				parents++;
			}
			bool wide = false;
			writer.Write(FileMoniker.ToByteArray());
			writer.WriteUInt16(parents);
			writer.WriteInt32(address.Length + 1);
			for (int i = 0; i < address.Length; i++)
			{
				wide |= address[i] > 127;
				writer.WriteByte(address[i] > 127 ? '?' : address[i]);
			}
			writer.WriteByte(0);
			writer.WriteUInt16(0xFFFF);
			writer.WriteUInt16(0xDEAD);
			writer.WriteZeros(16 + 4);
			if (!wide)
			{
				writer.WriteInt32(0);
				return;
			}
			writer.WriteInt32(6 + address.Length * 2);
			writer.WriteInt32(address.Length * 2);
			writer.WriteUInt16(3);
			for (int i = 0; i < address.Length; i++)
				writer.WriteUInt16(address[i]);
		}

		private static bool IsUrl(string address)
		{
			return address != null && (address.IndexOf("://", StringComparison.Ordinal) > 0 || address.StartsWith("mailto:", StringComparison.OrdinalIgnoreCase));
		}

		private static bool IsAbsolutePath(string address)
		{
			return address.Length >= 2 && (address[1] == ':' || address.StartsWith("\\\\", StringComparison.Ordinal));
		}

		/// <summary>
		/// The subject of a mailto address, as Add takes it.
		/// </summary>
		private static string EmailSubject(string address)
		{
			if (address == null || !address.StartsWith("mailto:", StringComparison.OrdinalIgnoreCase))
				return null;
			int subject = address.IndexOf("?subject=", StringComparison.OrdinalIgnoreCase);
			return subject >= 0 ? address.Substring(subject + 9) : null;
		}
		#endregion

		#region xlsx
		/// <summary>
		/// Reads the hyperlinks element of a sheet part: each hyperlink's cells (ref), the address
		/// its relationship (r:id) points to, its location, tooltip and display text.
		/// </summary>
		internal void ᜀ(IAnchorValue reader)
		{
			reader.ReadChildren(delegate
			{
				if (reader.ElementName() != "hyperlink")
				{
					reader.UnknownElement();
					return;
				}
				bool hasArea = false;
				Range2 area = new Range2();
				string address = null;
				string location = null;
				string tooltip = null;
				string display = null;
				reader.ReadAttributes(delegate
				{
					switch (reader.AttributeName())
					{
					case "ref":
						reader.ReadRange(out area);
						hasArea = true;
						break;
					case "id":
						address = reader.ExternalTarget(reader.ReadString());
						break;
					case "location":
						location = reader.ReadString();
						break;
					case "tooltip":
						tooltip = reader.ReadString();
						break;
					case "display":
						display = reader.ReadString();
						break;
					default:
						reader.UnknownAttribute();
						break;
					}
				});
				reader.SkipElement();
				if (!hasArea || address == null && location == null)
				{
					reader.ReportInvalid();
					return;
				}
				links.Add(new CellBand(this, area, display, true, tooltip, location, address, EmailSubject(address)));
			});
		}

		/// <summary>
		/// Writes the hyperlinks element; an address goes in an external relationship of the part.
		/// </summary>
		internal void ᜀ(PartWriter writer)
		{
			if (links.Count == 0)
				return;
			writer.StartElement("hyperlinks");
			for (int i = 0; i < links.Count; i++)
			{
				CellBand link = links[i];
				writer.StartElement("hyperlink");
				writer.WriteRangeAttribute("ref", ref link.area);
				if (link.address != null)
				{
					string id = writer.NextRelationshipId();
					writer.CreateExternalRelationship(link.address, HyperlinkRelationship, id);
					writer.OutputWriter.WriteAttributeString("r", "id", RelationshipNamespace, id);
				}
				if (link.subAddress != null)
					writer.WriteStringAttribute("location", link.subAddress);
				if (link.screenTip != null)
					writer.WriteStringAttribute("tooltip", link.screenTip);
				if (link.textToDisplay != null)
					writer.WriteStringAttribute("display", link.textToDisplay);
				writer.EndElement();
			}
			writer.EndElement();
		}
		#endregion
	}
}
