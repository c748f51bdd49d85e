/*
 * Description attribute that translates its key on every read. It uses the assembly's Language
 * resources and the culture set in LocalSettings.Language of the MacroSheetMain instance.
 */
using TalteVan.MacroSheet;
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Text;

namespace TalteVan.Configuration
{
    [AttributeUsage(AttributeTargets.All)]
    internal class MultiLanguageDescriptionAttribute : DescriptionAttribute
    {
        public MultiLanguageDescriptionAttribute(string description) : base(description)
        {
        }

        public override string Description
        {
            get
            {
                var assembly = GetType().Assembly;
                var culture = new System.Globalization.CultureInfo(MacroSheetMain.GetInstance().Settings.LocalSettings.Language);
                var resourceManager = new ResourceManager(assembly.GetName().Name + ".Language", assembly);
                // A missing or empty resource falls back to the key given to the constructor, e.g.
                // LocalSetting_Language_Desc is then shown as it stands.
                var descriptionText = resourceManager.GetString(base.Description, culture);
                if (string.IsNullOrEmpty(descriptionText))
                {
                    return base.Description;
                }
                return descriptionText;
            }
        }
    }
}
