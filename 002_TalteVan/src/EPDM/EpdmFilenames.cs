/*
 * Works out the directory and file name under which a SolidWorks component is put into the PDM
 * vault during a part exchange. SetNewNameByPriority reads the model's save-path and save-name
 * custom properties and the configured serial generator, and writes its result into the exchange
 * data. GetNewFilename instead builds a name from a custom property named in the global settings.
 * Both use GetNewFileInstanceName, which searches one vault folder and changes the name until no
 * file of that name is found there.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using TalteVan.MacroSheet;
using SolidWorks.Interop.sldworks;
using TalteVan.SwxCommon;

using EdmLib;

using Microsoft.VisualBasic.CompilerServices;


namespace TalteVan.EPDM
{
	class EpdmFilenames
	{

		private readonly EdmVault5 _epdmVault;

		// Konstruktor
		public EpdmFilenames()
		{
			// The vault is read once here; later changes to EpdmPartExchanger.EpdmVault are not
			// seen by this instance.
			_epdmVault = EpdmPartExchanger.EpdmVault;
		}


		private string _serialGeneratorName;

		public string SerialGeneratorName
		{
			get
			{
				return _serialGeneratorName;
			}
			private set
			{
				_serialGeneratorName = value;
			}
		}

		internal void SetNewNameByPriority(EpdmExchangeData exchangeData, ModelDoc2 activeChildModelDoc)
		{

			var fileInfo = new FileInfo(activeChildModelDoc.GetPathName());

			//Typ des Namensgenerators bestimmen und string SerialName zusammensetzen

			SerialGeneratorName = MacroSheetMain.GetInstance().Settings.GlobalSettings.EpdmSerialGenerator;

			string strFileName = SwxCustomProperties.GetPropertyValueFromModel(activeChildModelDoc, "DPSMS_SAVENAME");
			string strFilePath = SwxCustomProperties.GetPropertyValueFromModel(activeChildModelDoc, "DPSMS_SAVEPATH");

			if (strFilePath.Length > 0)
			{
				// The save path is joined to the vault root, e.g. "Parts\Steel" under root
				// "C:\Vault" gives "C:\Vault\Parts\Steel"; without a save path the model's own
				// directory is used.
				string strFilePath1 = System.IO.Path.Combine(_epdmVault.RootFolderPath, strFilePath);
				exchangeData.ExchangeComponentDirectory = strFilePath1;
			}
			else
			{
				exchangeData.ExchangeComponentDirectory = fileInfo.DirectoryName;
			}


			// A configured serial generator takes priority: the name becomes a "Generator<name>"
			// marker rather than a real file name.
			if (SerialGeneratorName.Length > 0)
			{
				try
				{
					exchangeData.ExchangeComponentName = "Generator<" + SerialGeneratorName + ">";
				}
				catch (COMException ex)
				{
					ProjectData.SetProjectError(ex);
					COMException idpmSerialNamerException = ex;
					exchangeData.ExchangeComponentName = strFileName + fileInfo.Extension;

					string newName = Path.Combine(exchangeData.ExchangeComponentDirectory, exchangeData.ExchangeComponentName);
					if (File.Exists(newName))
						exchangeData.ExchangeComponentName = GetNewFileInstanceName(exchangeData.ExchangeComponentDirectory, exchangeData.ExchangeComponentName);
					ProjectData.ClearProjectError();
				}

			}
			else
			{
				// With neither property set, the exchange name is left as it already was; with
				// only a save path set, the model's own file name is kept.
				if (strFileName.Length == 0 & strFilePath.Length == 0)
				{
				}
				else if (strFileName.Length > 0)
				{
					// The save name carries no extension, so the model's one is added; if that
					// file already exists in the target folder, a numbered name is used.
					exchangeData.ExchangeComponentName = strFileName + fileInfo.Extension;
					string newName = Path.Combine(exchangeData.ExchangeComponentDirectory, exchangeData.ExchangeComponentName);
					if (File.Exists(newName)) exchangeData.ExchangeComponentName = GetNewFileInstanceName(exchangeData.ExchangeComponentDirectory, exchangeData.ExchangeComponentName);
				}
				else
				{
					exchangeData.ExchangeComponentName = fileInfo.Name;
				}
			}

		}

		/// <summary>
		/// Returns filename unchanged when the first search finds no match; otherwise it changes
		/// the candidate and searches again until nothing is found.
		/// </summary>
		private string GetNewFileInstanceName(string pathname, string filename)
		{

			ushort i;
			string namePart = filename;

			IEdmSearch5 search = null;

			try
			{

				search = _epdmVault.CreateSearch();
				search.FindFiles = true;
				search.FindFolders = false;
				search.FileName = filename;
				search.Recursive = false;

				// If the path is not a vault folder, StartFolderID is left unset.
				if (_epdmVault.GetFolderFromPath(pathname) != null)
				{
					search.StartFolderID = _epdmVault.GetFolderFromPath(pathname).ID;
				}
			}
			catch (NullReferenceException ex)
			{
				ProjectData.SetProjectError(ex);
				NullReferenceException ex2 = ex;
				ProjectData.ClearProjectError();
			}

			IEdmSearchResult5 searchResult = search.GetFirstResult();

			i = 0;

			while ((searchResult != null))
			{
				// Only the first parentheses are counted on, and only when they hold a number (above
				// 65535 Convert throws); any other name gets " (0)", " (1)", ... appended.
				if (Regex.IsMatch(filename, @"^[^()]*\([0-9]+\)"))
				{
					// Example: for "Bracket (3).sldprt" start is 9, stop is 10 and the text is
					// "3", so the candidate becomes "Bracket (4).sldprt"; the next pass reads the
					// raised number from namePart.
					ushort startIndex = checked((ushort)(namePart.IndexOf("(", StringComparison.InvariantCulture) + 1));
					ushort stopIndex = checked((ushort)namePart.IndexOf(")", StringComparison.InvariantCulture));
					ushort length = checked((ushort)(stopIndex - startIndex));
					string actText = namePart.Substring(startIndex, length);
					ushort actNumber = Convert.ToUInt16(actText);

					namePart = namePart.Replace("(" + actText + ")", "(" + checked(actNumber + 1) + ")");

				}
				else
				{
					// Without such a number the counter starts at 0: "Bracket.sldprt" becomes
					// "Bracket (0).sldprt", then "Bracket (1).sldprt"; the base always comes from
					// the original filename, so numbers never nest.
					namePart = Path.GetFileNameWithoutExtension(filename) + " (" + i + ")" + Path.GetExtension(filename);
					i = checked((ushort)(i + 1));
				}

				search.FileName = namePart;
				searchResult = search.GetFirstResult();
			}

			return namePart;
		}

		internal string GetNewFilename(FileInfo childCompFileInfo, ModelDoc2 childModelDoc)
		{
			string functionReturnValue;
			string nameProp;

			nameProp = MacroSheetMain.GetInstance().Settings.GlobalSettings.FileNameProp;
			functionReturnValue = childCompFileInfo.Name;
			
			// The value of the configured property plus the component's extension becomes the base
			// name; if no property is configured or its value is empty, the current file name is
			// kept. In both cases the name is then made unique in the component's own directory.
			if (nameProp.Length > 0)
			{
				string actName;
				actName = SwxCustomProperties.GetPropertyValueFromModel(childModelDoc, nameProp);
				if (actName.Length > 0)
				{
					functionReturnValue = actName + childCompFileInfo.Extension;
				}
			}
			functionReturnValue = GetNewFileInstanceName(childCompFileInfo.DirectoryName, functionReturnValue);
			return functionReturnValue;
		}

	}
}
