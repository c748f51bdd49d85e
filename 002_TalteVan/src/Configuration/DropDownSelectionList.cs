using System.ComponentModel;
using TalteVan.My.Resources.Languages;

namespace TalteVan.Configuration
{
	/// <summary>
	/// Limits a property to a drop-down of the language codes "de", "en" and "pl".
	/// </summary>
	public class DropDownSelectionList : TypeConverter
	{

		// Indicates whether the list box is controlling the structure of 
		// the options being selected

		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		// Indicates whether only the options in the list 
		// are valid

		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)

		{
			return true;
		}

		// Provides the contents of the list box, which represents
		// the drop-down list of options 

		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			// Only these three codes can be chosen; each one also gives a template name such as
			// "Template-de.msf".
			string[] arrayStr = new string[] { "de", "en", "pl" };
			return new StandardValuesCollection(arrayStr);
		}
	}
}
