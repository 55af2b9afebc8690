using System.Reflection;

[assembly: AssemblyTitle("Focus.Common")]
[assembly: AssemblyProduct("Focus BMS")]
[assembly: AssemblyVersion("1.0.0.0")]
[assembly: AssemblyFileVersion("1.0.0.0")]
