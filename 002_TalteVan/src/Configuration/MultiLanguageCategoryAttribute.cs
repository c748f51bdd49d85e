/*
 * Category attribute whose text is looked up in the assembly's Language resources, in the culture
 * named by LocalSettings.Language of the MacroSheetMain instance. CategoryAttribute caches the
 * result, and when a resource is missing it keeps the key itself.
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
    internal sealed class MultiLanguageCategoryAttribute : CategoryAttribute
    {
        public MultiLanguageCategoryAttribute(string category) : base(category)
        {
        }

        protected override string GetLocalizedString(string value)
        {
            var assembly = GetType().Assembly;
            var culture = new System.Globalization.CultureInfo(MacroSheetMain.GetInstance().Settings.LocalSettings.Language);
            var resourceManager = new ResourceManager(assembly.GetName().Name + ".Language", assembly);
            return resourceManager.GetString(value, culture);
        }
    }
}
