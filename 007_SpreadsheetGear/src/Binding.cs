using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using SpreadsheetGear.IO.Packaging;

/// <summary>
/// An Open XML package (a zip of parts with content types and relationships) and the state its
/// parts are read or written with. Read: the package is opened from a stream, the workbook built
/// from it by the workbook's reader, and each part read through an XmlIntReader. Write: parts are
/// added as the writers of their parents ask for them (PartWriter.AddRelatedPart) and Save writes
/// the package.
/// </summary>
internal partial class Binding : IDisposable
{
	internal const string MainNamespace = "http://schemas.openxmlformats.org/spreadsheetml/2006/main";

	internal const string RelationshipNamespace = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";

	internal const string ChartNamespace = "http://schemas.openxmlformats.org/drawingml/2006/chart";

	internal const string PackageRelationshipNamespace = "http://schemas.openxmlformats.org/package/2006/relationships";

	internal const string ContentTypesNamespace = "http://schemas.openxmlformats.org/package/2006/content-types";

	internal const string OfficeDocumentType = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument";

	private readonly CalcEngine workbookSet;

	private readonly PackageZip zip;

	private readonly Dictionary<string, string> defaultTypes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

	private readonly Dictionary<string, PackagePart> parts = new Dictionary<string, PackagePart>(StringComparer.OrdinalIgnoreCase);

	private readonly List<PackagePart> partOrder = new List<PackagePart>();

	private readonly PackagePart package;

	private readonly List<int> sharedStrings = new List<int>();

	private readonly Dictionary<int, int> sharedStringIndex = new Dictionary<int, int>();

	private int drawingCount;

	private Dictionary<Uri, DrawingContainer.CachedImage> imageCache;

	/// <summary>
	/// The workbook being read or written.
	/// </summary>
	internal EvaluationContext Workbook;

	/// <summary>
	/// The tables of the workbook part that the other parts refer to by index while they are read.
	/// </summary>
	internal readonly Tables StyleSheet = new Tables();

	/// <summary>
	/// The external books of the package being read; a formula's [n] refers to entry n - 1.
	/// </summary>
	internal readonly RecordWriter.LinkTable ieb = new RecordWriter.LinkTable();

	/// <summary>
	/// Set by the workbook's writer when the sheets' code names are to be written.
	/// </summary>
	internal bool writeCodeNames;

	internal static string ᜡ
	{
		get { return MainNamespace; }
	}

	internal static string iei
	{
		get { return RelationshipNamespace; }
	}

	internal static string ied
	{
		get { return ChartNamespace; }
	}

	internal sealed class Tables
	{
		internal readonly RecordWriter.EntryList<CellRecord> CellFormats = new RecordWriter.EntryList<CellRecord>();

		internal readonly RecordWriter.EntryList<BondFunctions.DefinedName> ᜄ = new RecordWriter.EntryList<BondFunctions.DefinedName>();

		/// <summary>
		/// The differential formats (dxfs) of the styles part: read before the sheets, which
		/// refer to them by index; while writing, those the sheets used, in that order.
		/// </summary>
		internal readonly RecordWriter.EntryList<DifferentialFormat> DifferentialFormats = new RecordWriter.EntryList<DifferentialFormat>();
	}

	/// <summary>
	/// The index in the dxfs of the styles part being written of a format equal to format.
	/// </summary>
	internal int AddDifferentialFormat(DifferentialFormat format)
	{
		RecordWriter.EntryList<DifferentialFormat> formats = StyleSheet.DifferentialFormats;
		for (int i = 0; i < formats.Count; i++)
		{
			if (formats.ᜀ(i).SameAs(format))
			{
				return i;
			}
		}
		formats.ᜀ(format);
		return formats.Count - 1;
	}

	/// <summary>
	/// A package read from the stream.
	/// </summary>
	private Binding(CalcEngine workbookSet, Stream stream)
	{
		this.workbookSet = workbookSet;
		this.package = new PackagePart(this, "/", null);
		this.zip = new PackageZip(stream);
		using (Stream types = zip.Open("[Content_Types].xml"))
		{
			if (types == null)
			{
				ThrowInvalidPackage();
			}
			ReadContentTypes(types);
		}
		foreach (string name in zip.Names())
		{
			if (!name.EndsWith(".rels", StringComparison.OrdinalIgnoreCase) && name != "[Content_Types].xml" && !name.EndsWith("/", StringComparison.Ordinal))
			{
				AddPart("/" + name, ContentTypeOf("/" + name));
			}
		}
		package.ReadRelationships();
		foreach (PackagePart part in partOrder)
		{
			part.ReadRelationships();
		}
	}

	/// <summary>
	/// An empty package to be written.
	/// </summary>
	internal Binding(CalcEngine workbookSet)
	{
		this.workbookSet = workbookSet;
		this.package = new PackagePart(this, "/", null);
		defaultTypes["rels"] = "application/vnd.openxmlformats-package.relationships+xml";
		defaultTypes["xml"] = "application/xml";
	}

	/// <summary>
	/// True when a file starts as a zip archive does.
	/// </summary>
	internal static bool ᜀ(byte[] signature)
	{
		return signature != null && signature.Length >= 4 && signature[0] == 0x50 && signature[1] == 0x4B && signature[2] == 3 && signature[3] == 4;
	}

	internal static Binding ᜀ(Stream stream, CalcEngine workbookSet)
	{
		return new Binding(workbookSet, stream);
	}

	/// <summary>
	/// The workbook read from this package.
	/// </summary>
	internal EvaluationContext ᜀ(CalcEngine workbookSet, string name, bool fromFile)
	{
		return new EvaluationContext(workbookSet, name, fromFile, this);
	}

	internal CalcEngine ᜈ()
	{
		return workbookSet;
	}

	internal CodeMap GetCodeMap()
	{
		return CodeMap.hzx;
	}

	public void Dispose()
	{
		if (zip != null)
		{
			zip.Dispose();
		}
	}

	internal static void ThrowInvalidPackage()
	{
		throw new IOException("Invalid Open XML package.");
	}

	#region parts

	internal IPackagePart Package()
	{
		return package;
	}

	internal IPackagePart GetPart(string partName)
	{
		PackagePart part;
		return parts.TryGetValue(NormalizeName(partName), out part) ? part : null;
	}

	internal IPackagePart GetPart(Uri partUri)
	{
		return GetPart(partUri.OriginalString);
	}

	/// <summary>
	/// The pictures read from image parts, by part, so a picture several shapes show is read once.
	/// </summary>
	internal Dictionary<Uri, DrawingContainer.CachedImage> ImageCache()
	{
		if (imageCache == null)
		{
			imageCache = new Dictionary<Uri, DrawingContainer.CachedImage>();
		}
		return imageCache;
	}

	/// <summary>
	/// The part that the package's officeDocument relationship points to: the workbook.
	/// </summary>
	internal string MainPartName()
	{
		IPackageRelationship relationship = package.GetRelationshipByType(OfficeDocumentType);
		return relationship != null ? relationship.TargetUri.OriginalString : null;
	}

	/// <summary>
	/// A reader of the part; null when the package has none of that name.
	/// </summary>
	internal XmlIntReader OpenPart(string partName)
	{
		IPackagePart part = GetPart(partName);
		if (part == null)
		{
			return null;
		}
		XmlReaderSettings settings = new XmlReaderSettings();
		settings.IgnoreComments = true;
		settings.IgnoreProcessingInstructions = true;
		settings.DtdProcessing = DtdProcessing.Prohibit;
		settings.CloseInput = true;
		return new XmlIntReader(this, part.Uri.OriginalString, XmlReader.Create(part.GetStreamReader(), settings));
	}

	/// <summary>
	/// The name of the part a relationship of a part points to; null when there is none.
	/// </summary>
	internal string RelatedPartName(string partName, string relationshipId)
	{
		IPackagePart part = partName == "/" ? package : GetPart(partName);
		IPackageRelationship relationship = part != null ? part.GetRelationship(relationshipId) : null;
		return relationship != null && relationship.TargetUri != null ? relationship.TargetUri.OriginalString : null;
	}

	/// <summary>
	/// The name of the part the first relationship of that type of a part points to; null when
	/// there is none.
	/// </summary>
	internal string RelatedPartNameByType(string partName, string relationshipType)
	{
		IPackagePart part = GetPart(partName);
		IPackageRelationship relationship = part != null ? part.GetRelationshipByType(relationshipType) : null;
		return relationship != null && relationship.TargetUri != null ? relationship.TargetUri.OriginalString : null;
	}

	internal IAnchorValue OpenRelatedPart(string partName, string relationshipId)
	{
		string target = RelatedPartName(partName, relationshipId);
		return target != null ? OpenPart(target) : null;
	}

	private void ReadContentTypes(Stream stream)
	{
		XmlDocument document = new XmlDocument();
		document.XmlResolver = null;
		document.Load(stream);
		foreach (XmlNode node in document.DocumentElement.ChildNodes)
		{
			XmlElement element = node as XmlElement;
			if (element == null)
			{
				continue;
			}
			if (element.LocalName == "Default")
			{
				defaultTypes[element.GetAttribute("Extension")] = element.GetAttribute("ContentType");
			}
			else if (element.LocalName == "Override")
			{
				AddPart(element.GetAttribute("PartName"), element.GetAttribute("ContentType"));
			}
		}
	}

	internal string ContentTypeOf(string partName)
	{
		PackagePart part;
		if (parts.TryGetValue(partName, out part))
		{
			return part.ContentType;
		}
		string type;
		int dot = partName.LastIndexOf('.');
		return dot >= 0 && defaultTypes.TryGetValue(partName.Substring(dot + 1), out type) ? type : "application/octet-stream";
	}

	private PackagePart AddPart(string partName, string contentType)
	{
		string name = NormalizeName(partName);
		PackagePart part;
		if (!parts.TryGetValue(name, out part))
		{
			part = new PackagePart(this, name, contentType);
			parts.Add(name, part);
			partOrder.Add(part);
		}
		return part;
	}

	private static string NormalizeName(string partName)
	{
		return partName.StartsWith("/", StringComparison.Ordinal) ? partName : "/" + partName;
	}

	/// <summary>
	/// The part name a relative target of a relationship of sourceName stands for.
	/// </summary>
	internal static string ResolveTarget(string sourceName, string target)
	{
		if (target.StartsWith("/", StringComparison.Ordinal))
		{
			return target;
		}
		string folder = sourceName.Substring(0, sourceName.LastIndexOf('/') + 1);
		List<string> segments = new List<string>(folder.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries));
		foreach (string segment in target.Split('/'))
		{
			if (segment == "..")
			{
				if (segments.Count != 0)
				{
					segments.RemoveAt(segments.Count - 1);
				}
			}
			else if (segment != "." && segment.Length != 0)
			{
				segments.Add(segment);
			}
		}
		return "/" + string.Join("/", segments.ToArray());
	}

	private static string RelationshipsName(string partName)
	{
		int slash = partName.LastIndexOf('/');
		return partName.Substring(0, slash + 1) + "_rels/" + partName.Substring(slash + 1) + ".rels";
	}

	#endregion

	#region shared strings

	/// <summary>
	/// Adds a string of the shared string part, kept at that text-table index, in file order.
	/// </summary>
	internal void AddSharedString(int textIndex)
	{
		sharedStrings.Add(textIndex);
	}

	internal int ResolveSharedString(int position)
	{
		if (position < 0 || position >= sharedStrings.Count)
		{
			ThrowInvalidPackage();
		}
		return sharedStrings[position];
	}

	/// <summary>
	/// The position in the shared string part being written of a text-table entry, added the
	/// first time.
	/// </summary>
	internal int SharedStringIndex(int textIndex)
	{
		int index;
		if (!sharedStringIndex.TryGetValue(textIndex, out index))
		{
			index = sharedStrings.Count;
			sharedStrings.Add(textIndex);
			sharedStringIndex.Add(textIndex, index);
		}
		return index;
	}

	internal List<int> SharedStrings()
	{
		return sharedStrings;
	}

	/// <summary>
	/// The text of a string item (si or is): its t element, or the t elements of its runs, each
	/// run with the font of its rPr (name and size). Phonetic runs are skipped.
	/// </summary>
	internal void ReadInlineString(IAnchorValue reader, ref CharBuffer text, out CharBuffer.NumberSection[] runs)
	{
		CharBuffer value = new CharBuffer(32);
		List<CharBuffer.NumberSection> sections = null;
		reader.ReadChildren(delegate
		{
			switch (reader.ElementName())
			{
				case "t":
					value.Append(reader.ReadElementText());
					break;
				case "r":
					FontSpec font = null;
					reader.ReadChildren(delegate
					{
						switch (reader.ElementName())
						{
							case "rPr":
								font = ReadRunFont(reader);
								break;
							case "t":
								if (font != null)
								{
									if (sections == null)
									{
										sections = new List<CharBuffer.NumberSection>();
									}
									sections.Add(new CharBuffer.NumberSection(value.Length(), font));
								}
								value.Append(reader.ReadElementText());
								break;
							default:
								reader.SkipElement();
								break;
						}
					});
					break;
				default:
					reader.SkipElement();
					break;
			}
		});
		text.Assign(value.ToString());
		runs = sections != null ? sections.ToArray() : null;
	}

	private FontSpec ReadRunFont(IAnchorValue reader)
	{
		FontSpec defaultFont = Workbook.FontTable().Default();
		string name = defaultFont.FontName();
		int height = defaultFont.FontSizeTwips();
		reader.ReadChildren(delegate
		{
			string val = reader.GetXmlReader().GetAttribute("val");
			if (val != null && reader.ElementName() == "rFont")
			{
				name = val;
			}
			else if (val != null && reader.ElementName() == "sz")
			{
				height = (int)Math.Round(double.Parse(val, System.Globalization.CultureInfo.InvariantCulture) * 20.0);
			}
		});
		return Workbook.FontTable().FontFor(new FontSpec(name, height));
	}

	#endregion

	#region writing

	internal bool WritesCodeNames()
	{
		return writeCodeNames;
	}

	/// <summary>
	/// The name of the next drawing part: /xl/drawings/drawing1.xml, drawing2.xml, ...
	/// </summary>
	internal string NextDrawingPath()
	{
		drawingCount++;
		return "/xl/drawings/drawing" + drawingCount + ".xml";
	}

	/// <summary>
	/// Adds a part related to parent and writes its XML.
	/// </summary>
	internal void ᜀ(IPackagePart parent, string partName, string contentType, string relationshipType, string relationshipId, Action<PartWriter> writePart)
	{
		IPackagePart part = AddRelated(parent, partName, contentType, relationshipType, relationshipId);
		Stream stream = part.CreateStream();
		XmlWriterSettings settings = new XmlWriterSettings();
		settings.Encoding = new UTF8Encoding(false);
		settings.CloseOutput = false;
		XmlWriter writer = XmlWriter.Create(stream, settings);
		writer.WriteStartDocument(true);
		using (PartWriter partWriter = new PartWriter(this, part, writer, stream, 1))
		{
			writePart(partWriter);
		}
		part.FinishCreatingStream();
	}

	/// <summary>
	/// Adds a part related to parent and writes its bytes.
	/// </summary>
	internal void ᜀ(IPackagePart parent, string partName, string contentType, string relationshipType, string relationshipId, Action<Stream> writePart)
	{
		IPackagePart part = AddRelated(parent, partName, contentType, relationshipType, relationshipId);
		writePart(part.CreateStream());
		part.FinishCreatingStream();
	}

	private IPackagePart AddRelated(IPackagePart parent, string partName, string contentType, string relationshipType, string relationshipId)
	{
		PackagePart part = AddPart(partName, contentType);
		(parent ?? package).CreateRelationship(new Uri(part.Uri.OriginalString, UriKind.Relative), relationshipType, relationshipId);
		return part;
	}

	/// <summary>
	/// Writes the package: the content types, the relationships and the parts.
	/// </summary>
	internal void Save(Stream stream)
	{
		using (ZipArchiveWriter archive = new ZipArchiveWriter(stream))
		{
			WriteEntry(archive, "[Content_Types].xml", ContentTypesXml());
			WriteEntry(archive, "_rels/.rels", package.RelationshipsXml());
			foreach (PackagePart part in partOrder)
			{
				WriteEntry(archive, part.Uri.OriginalString.Substring(1), part.Data);
				if (part.HasRelationships())
				{
					WriteEntry(archive, RelationshipsName(part.Uri.OriginalString).Substring(1), part.RelationshipsXml());
				}
			}
		}
	}

	private static void WriteEntry(ZipArchiveWriter archive, string name, byte[] data)
	{
		ZipContainer.ZipEntry entry = archive.CreateEntry(name);
		entry.GetWriteStream().Write(data, 0, data.Length);
		entry.FinishEntry();
	}

	private byte[] ContentTypesXml()
	{
		MemoryStream stream = new MemoryStream();
		XmlWriterSettings settings = new XmlWriterSettings();
		settings.Encoding = new UTF8Encoding(false);
		using (XmlWriter writer = XmlWriter.Create(stream, settings))
		{
			writer.WriteStartDocument(true);
			writer.WriteStartElement("Types", ContentTypesNamespace);
			foreach (KeyValuePair<string, string> type in defaultTypes)
			{
				writer.WriteStartElement("Default", ContentTypesNamespace);
				writer.WriteAttributeString("Extension", type.Key);
				writer.WriteAttributeString("ContentType", type.Value);
				writer.WriteEndElement();
			}
			foreach (PackagePart part in partOrder)
			{
				writer.WriteStartElement("Override", ContentTypesNamespace);
				writer.WriteAttributeString("PartName", part.Uri.OriginalString);
				writer.WriteAttributeString("ContentType", part.ContentType);
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}
		return stream.ToArray();
	}

	#endregion

	/// <summary>
	/// A part of the package, or the package itself (name "/") for the package relationships.
	/// </summary>
	private sealed class PackagePart : IPackagePart
	{
		private readonly Binding owner;

		private readonly Uri uri;

		private readonly string contentType;

		private readonly List<Relationship> relationships = new List<Relationship>();

		private MemoryStream writing;

		internal byte[] Data = new byte[0];

		internal PackagePart(Binding owner, string name, string contentType)
		{
			this.owner = owner;
			this.uri = new Uri(name, UriKind.Relative);
			this.contentType = contentType;
		}

		public string ContentType
		{
			get { return contentType; }
		}

		public Uri Uri
		{
			get { return uri; }
		}

		internal bool HasRelationships()
		{
			return relationships.Count != 0;
		}

		internal void ReadRelationships()
		{
			string name = uri.OriginalString == "/" ? "_rels/.rels" : RelationshipsName(uri.OriginalString).Substring(1);
			using (Stream stream = owner.zip.Open(name))
			{
				if (stream == null)
				{
					return;
				}
				XmlDocument document = new XmlDocument();
				document.XmlResolver = null;
				document.Load(stream);
				foreach (XmlNode node in document.DocumentElement.ChildNodes)
				{
					XmlElement element = node as XmlElement;
					if (element == null || element.LocalName != "Relationship")
					{
						continue;
					}
					string target = element.GetAttribute("Target");
					bool external = element.GetAttribute("TargetMode") == "External";
					relationships.Add(new Relationship(element.GetAttribute("Id"), element.GetAttribute("Type"), external ? target : ResolveTarget(uri.OriginalString, target), external));
				}
			}
		}

		internal byte[] RelationshipsXml()
		{
			MemoryStream stream = new MemoryStream();
			XmlWriterSettings settings = new XmlWriterSettings();
			settings.Encoding = new UTF8Encoding(false);
			using (XmlWriter writer = XmlWriter.Create(stream, settings))
			{
				writer.WriteStartDocument(true);
				writer.WriteStartElement("Relationships", PackageRelationshipNamespace);
				foreach (Relationship relationship in relationships)
				{
					writer.WriteStartElement("Relationship", PackageRelationshipNamespace);
					writer.WriteAttributeString("Id", relationship.Id);
					writer.WriteAttributeString("Type", relationship.RelationshipType);
					writer.WriteAttributeString("Target", relationship.Target);
					if (relationship.External)
					{
						writer.WriteAttributeString("TargetMode", "External");
					}
					writer.WriteEndElement();
				}
				writer.WriteEndElement();
			}
			return stream.ToArray();
		}

		public IPackagePart CreateRelatedPart(string path, string relationshipType, string ns, string rId)
		{
			PackagePart part = owner.AddPart(ResolveTarget(uri.OriginalString, path), ns);
			CreateRelationship(new Uri(part.uri.OriginalString, UriKind.Relative), relationshipType, rId);
			return part;
		}

		public void CreateRelationship(Uri targetUri, string relationshipType, string id)
		{
			relationships.Add(new Relationship(id, relationshipType, ResolveTarget(uri.OriginalString, targetUri.OriginalString), false));
		}

		public void CreateExternalRelationship(string targetPath, string relationshipType, string id)
		{
			relationships.Add(new Relationship(id, relationshipType, targetPath, true));
		}

		public string GetExternalTarget(string id)
		{
			IPackageRelationship relationship = GetRelationship(id);
			return relationship != null ? relationship.GetExternalTarget() : null;
		}

		public IPackageRelationship GetRelationship(string id)
		{
			foreach (Relationship relationship in relationships)
			{
				if (relationship.Id == id)
				{
					return relationship;
				}
			}
			return null;
		}

		public IPackageRelationship GetRelationshipByType(string type)
		{
			foreach (Relationship relationship in relationships)
			{
				if (relationship.RelationshipType == type)
				{
					return relationship;
				}
			}
			return null;
		}

		public Stream GetStreamReader()
		{
			return writing == null && owner.zip != null ? owner.zip.Open(uri.OriginalString.Substring(1)) : new MemoryStream(Data, false);
		}

		public Stream CreateStream()
		{
			writing = new MemoryStream();
			return writing;
		}

		public void FinishCreatingStream()
		{
			Data = writing.ToArray();
		}
	}

	private sealed class Relationship : IPackageRelationship
	{
		internal readonly string Id;

		internal readonly string Target;

		internal readonly bool External;

		private readonly string type;

		internal Relationship(string id, string type, string target, bool external)
		{
			this.Id = id;
			this.type = type;
			this.Target = target;
			this.External = external;
		}

		public Uri TargetUri
		{
			get { return External ? null : new Uri(Target, UriKind.Relative); }
		}

		public string RelationshipType
		{
			get { return type; }
		}

		public string GetExternalTarget()
		{
			return External ? Target : null;
		}
	}

	/// <summary>
	/// The zip archive of a package being read.
	/// </summary>
	private sealed class PackageZip : ZipContainer
	{
		private readonly Stream stream;

		internal PackageZip(Stream stream)
		{
			this.stream = stream;
			stream.Seek(FindEndOfCentralDirectory(stream), SeekOrigin.Begin);
			ZipContainer.CentralDirectoryHeader header;
			while ((header = ZipContainer.CentralDirectoryHeader.ReadFrom(stream)) != null)
			{
				CentralHeaders.Add(header);
			}
		}

		internal IEnumerable<string> Names()
		{
			foreach (ZipContainer.CentralDirectoryHeader header in CentralHeaders)
			{
				yield return header.FileName();
			}
		}

		/// <summary>
		/// The contents of the entry of that name, or null.
		/// </summary>
		internal Stream Open(string name)
		{
			foreach (ZipContainer.CentralDirectoryHeader header in CentralHeaders)
			{
				if (ComparePaths(header.FileName(), name))
				{
					ZipContainer.ZipEntry entry = ZipContainer.ZipEntry.OpenEntry(this, stream, header);
					MemoryStream copy = new MemoryStream();
					entry.GetReadStream().CopyTo(copy);
					copy.Position = 0;
					return copy;
				}
			}
			return null;
		}
	}
}
