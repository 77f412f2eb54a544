/*
 * Loads assemblies into the default load context, either by assembly name or from a DLL in the
 * application base directory.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.Loader;

namespace ServiceStudio.Common
{
	public static class AssemblyLoader
	{
		public static Assembly Load(AssemblyName assemblyName)
		{
			return AssemblyLoadContext.Default.LoadFromAssemblyName(assemblyName);
		}

		public static Assembly Load(string assemblyPath)
		{
			// ".dll" is appended, so "Foo.Bar" is loaded from Foo.Bar.dll in the base directory.
			return AssemblyLoadContext.Default.LoadFromAssemblyPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, string.Format("{0}.dll", assemblyPath)));
		}
	}
}
