using System;
using System.Reflection;
using System.Runtime.InteropServices;

// General Information about an assembly is controlled through the following 
// set of attributes. Change these attribute values to modify the information
// associated with an assembly.
[assembly: AssemblyTitle("Registration_Utils")]
[assembly: AssemblyDescription("")]
[assembly: AssemblyCompany("Fenmetia")]
[assembly: AssemblyProduct("Registration_Utils")]
[assembly: AssemblyCopyright("Copyright © 2003 - 2006 Fenmetia")]
[assembly: AssemblyTrademark("")]
[assembly: AssemblyCulture("")]

// Version information for an assembly consists of the following four values:
//
//      Major Version
//      Minor Version 
//      Build Number
//      Revision
//

#if DEBUG
[assembly: AssemblyVersion("3.8.*")]
[assembly: AssemblyFileVersion("3.8.*")]
#else
[assembly: AssemblyVersion("4.0.0.0")]
[assembly: AssemblyFileVersion("4.0.0.0")]
#endif

// The following GUID is for the ID of the typelib if this project is exposed to COM
[assembly: Guid("F1EFF950-A6AB-4566-A192-0AFDE27375C0")]
