using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using NLog;
using SW = SolidWorks.Interop.sldworks;
using swconst = SolidWorks.Interop.swconst;

namespace TalteVan.MacroSheet.IO;

/// <summary>
/// Class to transfer the SWX Macro-sheet files into OLE properties of the part-files
/// </summary>
public class ThirdPartyStorageHandler
{
    private const string StorageName = "DPSMSLocalMsfFile";

    private SW.ModelDoc2 _swModel;
    private System.Runtime.InteropServices.ComTypes.IStream _comStream;

    /// <summary>
    /// Reads the Macro-Sheet contents from the third-party-storage OLE of the part and writes them to a temporary file
    /// </summary>
    /// <param name="tempPathForLocalMacroSheet">receives the path of the file the contents were written to</param>
    internal bool LoadLocalMacroSheet(ref string tempPathForLocalMacroSheet)
    {
        // A zero pointer tells IStream.Read not to report the number of bytes read.
        nint loadBuffer = default;
        
        _swModel = MacroSheetMain.GetInstance().GetActiveModelDoc();
        _comStream = (System.Runtime.InteropServices.ComTypes.IStream)_swModel.IGet3rdPartyStorage(StorageName, false);
        if (_comStream == null)
        {
            return false;
        }

        System.Runtime.InteropServices.ComTypes.STATSTG state;


        // Flag 1 asks Stat to omit the stream name, so only the size is used.
        _comStream.Stat(out state, 1);

        // Sized to the full stream length; for a 100-byte stream this gives 100 bytes.
        byte[] buffer = new byte[(int)(state.cbSize - 1) + 1];

        _comStream.Read(buffer, (int)state.cbSize, loadBuffer);

        bool loadStatus = false;

        try
        {
            if (buffer != null) {
                var tempPathForLocalMacroSheetPath = Path.GetTempPath();
                // Every load writes to the same fixed file in the temp folder, replacing any
                // earlier copy.
                tempPathForLocalMacroSheet = Path.Combine(tempPathForLocalMacroSheetPath, @"TempLocalMacroSheet.msf");
                File.WriteAllBytes(tempPathForLocalMacroSheet, buffer);
                loadStatus = true;
            }
        }
        catch (Exception ex)
        {
            MacroSheetLog.WriteLogMessage("Error loading Local MacroSheet", LogLevel.Error, 0, ex);
        }
        finally
        {
            // The storage is released in every case after it was acquired, including when writing
            // the file fails.
            _swModel.IRelease3rdPartyStorage(StorageName);
        }

        return loadStatus;
    }

    /// <summary>
    /// Saves the contents of the Macro-Sheet file to the third-party-storage OLE of the part.
    /// </summary>
    /// <param name="msfFilePath">the path of the file where the contents will be saved from</param>
    internal bool SaveLocalMacroSheet(string msfFilePath)
    {
        nint savebuffer = default;

        bool saveStatus = false;

        if (!File.Exists(msfFilePath))
        {
            return saveStatus;
        }

        _swModel = MacroSheetMain.GetInstance().GetActiveModelDoc();
        // Passing true opens the storage for writing.
        _comStream = (System.Runtime.InteropServices.ComTypes.IStream)_swModel.IGet3rdPartyStorage(StorageName, true);
        try
        {
            byte[] buffer = File.ReadAllBytes(msfFilePath);
           
            _comStream.Write(buffer, buffer.Length, savebuffer);
            saveStatus = true;
        }
        catch (Exception ex)
        {
            MacroSheetLog.WriteLogMessage("Error Saving Local MacroSheet", LogLevel.Error, 0, ex);
        }
        finally
        {
            _swModel.IRelease3rdPartyStorage(StorageName);
        }

        return saveStatus;
    }
}
