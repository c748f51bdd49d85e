using System.Reflection;
using System.Runtime.InteropServices;

[assembly: AssemblyTitle("TalteVan")]
[assembly: AssemblyDescription("MacroSheet add-in: drives models from sheets")]
[assembly: AssemblyCompany("SOLROTIA Software")]
[assembly: AssemblyProduct("TalteVan")]
[assembly: AssemblyCopyright("Copyright © SOLROTIA Software")]
[assembly: AssemblyTrademark("")]
[assembly: ComVisible(false)]
[assembly: AssemblyVersion("1.0.*")]
[assembly: AssemblyFileVersion("1.0.0.0")]
