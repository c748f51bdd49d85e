namespace TalteVan.MacroSheet.Enums
{
    /// <summary>
    /// Enumeration to declare whether or whether not the given MacroSheet exists.
    /// </summary>
    public enum MacroSheetLoadInfo
    {
        /// <summary>
        /// MacroSheet file doesn't exist.
        /// </summary>
        MacroSheetDoesntExist = 1,

        /// <summary>
        /// Active MacroSheet doesn't match the given name or the MacroSheetPath points to a directory.
        /// </summary>
        HasToCreateNewMacroSheet = 2,
        
        /// <summary>
        /// Can't find matching MacroSheet in directory structure.
        /// </summary>
        NoMatchingMacroSheetFound=3,

        /// <summary>
        /// There's no active swxModel document. Can't load MacroSheet.
        /// </summary>
        NoSwxFileOpen = 4,

        /// <summary>
        /// All right, the MacroSheet can be loaded.
        /// </summary>
        CanLoadMacroSheet = 5
    }

    /// <summary>
    /// Enumeration that declares the current loaded MacroSheet.
    /// </summary>
    public enum MacroSheetLoadState
    {
        /// <summary>
        /// Records which kind of sheet is currently loaded.
        /// </summary>
        NotLoaded=0,
        LoadedCentralMasterSheet=1,
        LoadedDerivedSheet=2,
        LoadedLocalMasterSheet=3
    }

    /// <summary>
    /// Enumeration that declares what actions can be executed in save in regards to the current loaded MacroSheet.
    /// </summary>
    public enum MacroSheetSaveInfo
    {
        /// <summary>
        /// Tells the save logic whether to save centrally, locally, as a new master, or not at all.
        /// </summary>
        SaveMacroSheetCentral=0,
        SaveMacroSheetLocal=1,
        HasToSaveAsNewMasterSheet=2,
        DontSaveBeforeClosing=3,
        DontSave=4,
        /// <summary>
        /// Marks that the loaded sheet was changed.
        /// </summary>
        MacroSheetWasModified=5,
    }

    /// <summary>
    /// The tables of a sheet, numbered from 0.
    /// </summary>
    public enum MacroSheetTables
    {
        Input=0,
        Variables=1,
        Calculation=2,
        List=3,
        Parameter=4
    }
}
