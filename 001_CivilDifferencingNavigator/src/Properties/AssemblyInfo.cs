using System.Reflection;

[assembly: AssemblyTitle("CivilDifferencingNavigator")]
[assembly: AssemblyProduct("CivilDifferencingNavigator")]
[assembly: AssemblyCompany("CivilDifferencingNavigator")]
[assembly: AssemblyCopyright("")]
[assembly: AssemblyVersion("1.0.0.0")]
[assembly: AssemblyFileVersion("1.0.0.0")]
