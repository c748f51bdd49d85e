/*
 * Exposes the action chosen in the dialog, read-only, to the caller.
 */
namespace TalteVan.Forms {
    using System.Windows.Forms;


    public partial class AssemblyOptionsDialog : System.Windows.Forms.Form {
        public TalteVan.Forms.DialogEnums.AssemblyOptionsEnum SelectedOption { get { return _selectedOption;} }

        /// <summary>
        /// Set to None by the constructor; the OK handler replaces it with the checked radio
        /// button's option.
        /// </summary>
        private TalteVan.Forms.DialogEnums.AssemblyOptionsEnum _selectedOption;
    }
}
