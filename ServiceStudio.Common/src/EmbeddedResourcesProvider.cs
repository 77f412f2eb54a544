/*
 * Finds which loaded assembly holds an embedded resource and opens it, after turning path-like
 * names into manifest names. GetResourceAssembly first looks the name up in a static map from
 * resource name to assembly. On a miss, it scans loaded assemblies it has not seen yet, adding
 * their resources to the map until the name appears. Both static collections are guarded by a lock
 * on the type, and each assembly is scanned at most once.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

using static BridaNia.RuntimeCommon.StreamUtils;

namespace ServiceStudio.Common
{
	public class EmbeddedResourcesProvider
	{
		static readonly HashSet<string> assembliesDiscovered = new();
		static readonly Dictionary<string, Assembly> resourcesAssemblies = new();

		static string FixResourceName(string resourceName)
		{
			string relativeName = resourceName.StartsWith("/")?resourceName.Substring(1):resourceName;
			int lastSeparator = relativeName.LastIndexOf("/");
			if(lastSeparator > 0 && lastSeparator + 1 < relativeName.Length)
			{
				relativeName = relativeName.Substring(0, lastSeparator).Replace("-", "_") + relativeName.Substring(lastSeparator);
			}
			return relativeName.Replace("/", ".").Replace("@", "_");
		}

		static bool IsBridaNiaAssembly(Assembly assembly)
		{
			var assemblyName = assembly.GetName().Name;
			return assemblyName.StartsWith("ServiceStudio") || assemblyName.StartsWith("BridaNia");
		}

		public static byte[] GetIconBinary(string filename)
		{
			return GetResourceStream(filename).ToArray();
		}

		public static Assembly GetResourceAssembly(string resourceName)
		{
			resourceName = FixResourceName(resourceName);
			Assembly cachedResourcesAssembly;
			lock (typeof (EmbeddedResourcesProvider)) {
				cachedResourcesAssembly = resourcesAssemblies.GetValueOrDefault(resourceName);
			}
			if (cachedResourcesAssembly != null)
				return cachedResourcesAssembly;

			// The text before the first dot is treated as an assembly name, so
			// "img.my_icons.a_b.png" also lets an assembly named "img" be scanned.
			var resourceAssemblyName = resourceName.IndexOf(".") > 0 ? resourceName.Substring(0, resourceName.IndexOf(".")) : resourceName;
			// When any loaded assembly's name ends with ".Private", a duplicate resource name is
			// tolerated and the first one registered wins; otherwise a duplicate throws.
			var currentAssemblyReachedExpectedOne = AppDomain.CurrentDomain.GetAssemblies().Any(a => a.GetName().Name.EndsWith(".Private"));

			// We need to be thread-safe, multiple threads (web requests) are in here, and we don't
			// want to repeat the work, nor we modify a collection being used by other thread!
			lock (typeof (EmbeddedResourcesProvider)) {
				foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies()
					.Where(a => !a.IsDynamic &&
						(IsBridaNiaAssembly(a) || a.GetName().Name == resourceAssemblyName) && 	// Only considering platform and self assemblies.
						!assembliesDiscovered.Contains(a.FullName)))								// Leverage that resources are unique, also avoid discovering assemblies more than once.
				{
					assembliesDiscovered.Add(assembly.FullName);
					// Add all resources that are not processed yet
					foreach (var item in assembly.GetManifestResourceNames()
						.Select(r => new KeyValuePair<string, Assembly>(r, assembly))
						.Where(r => !r.Key.StartsWith("!")))
					{
						if (resourcesAssemblies.ContainsKey(item.Key)) {
							if (!currentAssemblyReachedExpectedOne) {
								throw new InvalidOperationException($"'{item.Key}' from {assembly.FullName} is already present in loaded assemblies: "+BridaNia.RuntimeCommon.CollectionsExtensions.StrCat(assembliesDiscovered, ","));
							}
						} else {
							resourcesAssemblies.Add(item.Key, item.Value);
						}
					}

					// The scan stops as soon as the name is found, and assemblies not yet scanned
					// are left for later calls.
					if (resourcesAssemblies.ContainsKey(resourceName)) {
						return resourcesAssemblies.GetValueOrDefault(resourceName);
					}
					// else ... discover more assemblies
				}
			}

			// A miss returns null, but scanned assemblies stay marked, so a repeated miss only
			// scans assemblies loaded since the last call.
			return null;
		}

		public static Stream GetResourceStream(string resourceName)
		{
			resourceName = FixResourceName(resourceName);
			// The name is fixed again inside this call; a fixed name has no "/" or "@", so the
			// second pass leaves it unchanged.
			var resourceAssembly = GetResourceAssembly(resourceName);
			if (resourceAssembly != null)
			{
				return resourceAssembly.GetManifestResourceStream(resourceName);
			}

			return null;
		}
	}
}
