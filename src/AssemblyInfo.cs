using System.Reflection;

[assembly: AssemblyVersion("5.0.1.0")]
