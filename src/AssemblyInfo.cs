using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

// General Information about an assembly is controlled through the following 
// set of attributes. Change these attribute values to modify the information
// associated with an assembly.

[assembly: AssemblyTitle("BELNONOR")]
[assembly: AssemblyCompany("SolvaRia")]
[assembly: AssemblyCopyright("Copyright © SolvaRia 2012")]

[assembly: ComVisible(false)]

// The following GUID is for the ID of the typelib if this project is exposed to COM
[assembly: Guid("d75f023a-6a43-48d9-992f-488e8a2f0e2f")]

[assembly: AssemblyVersion("6.0.0.0")]
