namespace SpreadsheetGear.Windows.Xps
{
	using SpreadsheetGear.Windows.Printing;
	using System;
	using System.IO;
	using System.IO.Packaging;
	using System.Printing;
	using System.Security;
	using System.Windows.Xps;
	using System.Windows.Xps.Packaging;
	using System.Windows.Xps.Serialization;

	/// <summary>
	/// A WPF XPS Document created from a WorkbookPrintDocument.
	/// </summary>
	public class WorkbookXpsDocument
	{
		/// <summary>
		/// Initialize an WorkbookXpsDocument from the specified WorkbookPrintDocument.
		/// </summary>
		public WorkbookXpsDocument(WorkbookPrintDocument workbookPrintDocument)
		{
			// The print document is held by reference, and every save serializes it again, so each
			// save reflects its state at that time.
			_workbookPrintDocument = workbookPrintDocument;
		}

		/// <summary>
		/// Save the WorkbookXpsDocument to the specified file.
		/// </summary>
		/// <exception cref="ArgumentNullException">
		/// <para>Thrown if fileName is null.</para>
		/// </exception>
		/// <exception cref="ArgumentException">
		/// <para>Thrown if fileName is empty.</para>
		/// <para>Thrown if fileName contains invalid characters.</para> 
		/// </exception>
		/// <exception cref="NotSupportedException">
		/// <para>Thrown if fileName refers to a non-file-device such as "con:", "com1",
		/// "lpt1", etc in an NTFS environment.</para>
		/// </exception> 
		/// <exception cref="SecurityException">
		/// <para>Thrown if the caller does not have the required permissions.</para>
		/// </exception>
		/// <exception cref="FileNotFoundException">
		/// <para>Thrown if the file specified in fileName was not found.</para>
		/// </exception>
		/// <exception cref="DirectoryNotFoundException">
		/// <para>Thrown if the path specified in fileName is invalid,
		/// such as being on an unmapped drive.</para>
		/// </exception>
		/// <exception cref="PathTooLongException">
		/// <para>Thrown if the specified path, file name, or both exceed the
		/// system-defined maximum length.  For example, on Windows-based platforms,
		/// paths must be less than 248 characters, and file names must be less
		/// than 260 characters.</para>
		/// </exception>
		public void SaveToFile(string fileName)
		{
			// FileMode.Create overwrites an existing file, and the using block closes the file
			// even if serialization throws.
			using (FileStream fileStream = new FileStream(fileName, FileMode.Create))
			{
				SaveToStream(fileStream);
            }
		}

		/// <summary>
		/// Save the WorkbookXpsDocument to a memory stream.  The caller is responsible for Closing/Disposing the returned memory stream.
		/// </summary>
		public Stream SaveToStream()
		{
			return SaveToMemoryStream();
		}
		/// <summary>
		/// Save the WorkbookXpsDocument to the specified stream.
		/// </summary>
		/// <exception cref="ArgumentNullException">
		/// <para>Thrown if stream is null.</para>
		/// </exception>
		[SecuritySafeCritical]
		public void SaveToStream(Stream stream)
		{
			// Packaging to zip file.
			_workbookPrintDocument.ResetPageNumber();
			// The page number is reset first so every save starts from the same numbering state;
			// the document and package are disposed in reverse order.
			using (Package package = Package.Open(stream, FileMode.Create))
                using (XpsDocument xpsDocument = new XpsDocument(package, CompressionOption.Normal))
				{
					XpsSerializationManager xsm = new XpsSerializationManager(new XpsPackagingPolicy(xpsDocument), false);
					xsm.SaveAsXaml(_workbookPrintDocument);
					// Commit must follow SaveAsXaml, or the serialized pages are not finished in
					// the package before it closes.
					xsm.Commit();
				}
		}

		/// <summary>
		/// Save the WorkbookXpsDocument to a byte array in memory by calling SaveToStream.ToArray().
		/// </summary>
		public byte[] SaveToMemory()
		{
			// ToArray copies the whole buffer whatever the stream position.
			return SaveToMemoryStream().ToArray();
		}

		/// <summary>
		/// Registers an in-memory package in the process-wide PackageStore under packageUri; it
		/// stays registered after this returns.
		/// </summary>
		[SecuritySafeCritical]
		public XpsDocument CreateXpsDocument(Uri packageUri)
		{
			_workbookPrintDocument.ResetPageNumber();
			Package package = Package.Open(new MemoryStream(), FileMode.Create, FileAccess.ReadWrite);
			// AddPackage throws if the URI is already registered, so any earlier package under
			// that URI is removed first.
			if (PackageStore.GetPackage(packageUri) != null)
				PackageStore.RemovePackage(packageUri);
			PackageStore.AddPackage(packageUri, package);
			XpsDocument xpsDocument = new XpsDocument(package, CompressionOption.Normal, packageUri.ToString());
			XpsDocument.CreateXpsDocumentWriter(xpsDocument).Write(_workbookPrintDocument);
			return xpsDocument;
		}

		MemoryStream SaveToMemoryStream()
		{
			MemoryStream memoryStream = new MemoryStream();
			SaveToStream(memoryStream);
			return memoryStream;
		}
	}
}
