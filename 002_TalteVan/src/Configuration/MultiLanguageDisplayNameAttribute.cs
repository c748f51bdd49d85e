/*
 * Display-name attribute resolved on every read against the assembly's Language resources, in the
 * culture set by LocalSettings.Language. A new ResourceManager is built each time, so a language
 * change shows on the next read.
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
    internal sealed class MultiLanguageDisplayNameAttribute : DisplayNameAttribute
    {
        public MultiLanguageDisplayNameAttribute(string displayName) : base(displayName)
        {
        }

        public override string DisplayName
        {
            get
            {
                var assembly = GetType().Assembly;
                var culture = new System.Globalization.CultureInfo(MacroSheetMain.GetInstance().Settings.LocalSettings.Language);
                var resourceManager = new ResourceManager(assembly.GetName().Name + ".Language", assembly);
                var displayText = resourceManager.GetString(base.DisplayName, culture);
                // A null or empty lookup returns the constructor key, so an untranslated name
                // still shows rather than a blank.
                if (string.IsNullOrEmpty(displayText))
                {
                    return base.DisplayName;
                }
                else
                {
                    return displayText;
                }
            }
        }
    }
}
