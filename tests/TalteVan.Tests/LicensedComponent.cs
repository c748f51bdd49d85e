using System.Reflection;
using System.Runtime.CompilerServices;

namespace TalteVan.Tests
{
    /// <summary>
    /// Test fixture: puts the component in the state its licence check leaves when the check
    /// verifies (the check itself stays as it is; only tests set this state).
    /// </summary>
    public class LicensedComponent
    {
        public LicensedComponent()
        {
            // The static constructor runs the check first, so the state set below is not
            // overwritten afterwards.
            RuntimeHelpers.RunClassConstructor(typeof(CalcEngine).TypeHandle);
            Set("assemblyVerified", true);
            Set("buildNumber", 100);
            Set("defaultCalcOptions", new CalcEngine.CellStyleInfo());
            CalcEngine.licenseExpired = true;
        }

        private static void Set(string field, object value)
        {
            typeof(CalcEngine).GetField(field, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, value);
        }
    }
}
