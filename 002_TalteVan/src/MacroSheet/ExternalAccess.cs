using System;
using System.Collections.Generic;
using TalteVan.Forms;
using Microsoft.VisualBasic.CompilerServices;

namespace TalteVan.MacroSheet;

/// <summary>
/// class to access the SOLROTIA Macrosheet from the outside via a programmable interface (plugin)
/// </summary>
public class ExternalAccess
{
    /// <summary>
    /// writes the supplied data to the Macrosheet and updates the model
    /// </summary>
    /// <param name="cellsAndValues">dictionary of all values and the target cells</param>
    public void WriteValuesToSheet(Dictionary<string, string> cellsAndValues)
    {
        // A failure to construct or show the form reaches the caller from GetAdminUi.
        ExcelAdmin myUi1 = this.GetAdminUi;
        if (myUi1 != null)
        {
            // The workbook set is locked around the writes and the save so the view does not
            // interfere; cell keys are A1-style addresses on the first worksheet.
            try
            {
                myUi1.AdminWb.GetLock();
                try
                {
                    foreach (KeyValuePair<string, string> item in cellsAndValues)
                        myUi1.AdminWb.ActiveWorkbook.Worksheets[0].Range[item.Key].Value = (object)item.Value;
                    myUi1.AdminWb.ActiveWorkbook.Save();
                }
                finally
                {
                    myUi1.AdminWb.ReleaseLock();
                }
                // Clicking the test button pushes the saved sheet into the model; it must come after
                // the save and lock release.
                myUi1.tsbTest.PerformClick();
            }
            finally
            {
                myUi1.Close();
            }
        }
    }
    
    /// <summary>
    /// updates the Model without writing changes to the sheet
    /// </summary>
    public void RefreshModel()
    {
        ExcelAdmin myUi1 = this.GetAdminUi;
        if (myUi1 != null)
        {
          myUi1.tsbTest.PerformClick();
          myUi1.Close();
        }
    }
    
    /// <summary>
    /// creates a hidden UI instance
    /// </summary>
    private ExcelAdmin GetAdminUi
    {
      get
      {
        ExcelAdmin myUi1;
        try
        {
          // Show then Hide builds the form's controls and workbook without leaving a visible
          // window; ApiCall marks the instance as driven from code.
          myUi1 = new ExcelAdmin(false) { ApiCall = true };
          myUi1.Show();
          myUi1.Hide();
        }
        catch (Exception ex)
        {
          // A failure is passed on, so the caller does not take the values as written.
          ProjectData.SetProjectError(ex);
          throw;
        }
        return myUi1;
      }
    }
}
