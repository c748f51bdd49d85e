using TalteVan.Forms;
using TalteVan.MacroSheet;

namespace TalteVan
{
    /// <summary>The commands whose forms use the spreadsheet component.</summary>
    public partial class TalteVanAddin
    {
        /// <summary>The admin form: edit the macro sheet and test it on the model.</summary>
        public void OnAdmin()
        {
            MacroSheetMain.GetInstance().ClickedAdminMode = true;
            MacroSheetMain.GetInstance().ShowAdminUi();
        }

        /// <summary>The user form: fill the input cells and refresh the model.</summary>
        public void OnUser()
        {
            MacroSheetMain.GetInstance().ClickedAdminMode = false;
            using (var form = new ExcelUser())
            {
                form.ShowDialog();
            }
        }
    }
}
