/// <summary>
/// The workbook read from an Open XML package: the constructor the package hands its workbook
/// part to (Binding.ᜀ(CalcEngine, string, bool)).
/// </summary>
internal partial class EvaluationContext
{
    /// <summary>
    /// A workbook read from a package; it is saved again in the kind of package it came in.
    /// </summary>
    internal EvaluationContext(CalcEngine workbookSet, string name, bool fromFile, Binding package)
        : this(workbookSet, name, fromFile, false)
    {
        WorkbookFile.ReadOpenXml(this, package);
        string contentType = package.ContentTypeOf(package.MainPartName());
        actualSaveFormat = contentType == CalcStates.Xlsm.ContentType ? CalcStates.Xlsm : contentType == CalcStates.Xlam.ContentType ? CalcStates.Xlam : CalcStates.Xlsx;
        fileFormat = actualSaveFormat.Format;
        isDirty = false;
    }
}
