// Stand-in for the maker's WebViewControl package: the address of a resource embedded in an assembly, in the form
// embedded://webview/<assembly name>[;<version>]/<folder>/.../<file>, and the lookup of such resources.
using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace WebViewControl
{
    public class ResourceUrl
    {
        public const string EmbeddedScheme = "embedded";
        private const string EmbeddedHost = "webview";

        private readonly string url;

        public ResourceUrl(Assembly assembly, params string[] path)
        {
            var segments = new[] { assembly.GetName().Name }.Concat(path.SelectMany(p => p.Split('/', StringSplitOptions.RemoveEmptyEntries)));
            url = $"{EmbeddedScheme}://{EmbeddedHost}/{string.Join("/", segments)}";
        }

        public override string ToString() => url;

        /// <summary>
        /// The first segment of the url's path names the assembly that holds the resource, optionally followed by
        /// ";" and a version: "/Some.Assembly;1.0/Images/a.png" gives ("Some.Assembly", "1.0").
        /// </summary>
        public static Tuple<string, string> GetEmbeddedResourceAssemblyNameAndVersion(Uri url)
        {
            var firstSegment = Uri.UnescapeDataString(url.AbsolutePath).Split('/', StringSplitOptions.RemoveEmptyEntries).FirstOrDefault() ?? string.Empty;
            var parts = firstSegment.Split(';', 2);
            return Tuple.Create(parts[0], parts.Length > 1 ? parts[1] : null);
        }
    }

    /// <summary>Reads the embedded resources that resource urls name.</summary>
    public static class ResourcesManager
    {
        /// <summary>
        /// The resource of the url's path, or null when its assembly or the resource is missing. The resource name is
        /// the path joined with dots: "/Some.Assembly/Images/a.png" is "Some.Assembly.Images.a.png" in Some.Assembly.
        /// </summary>
        public static Stream TryGetResource(Uri url)
        {
            var assemblyName = ResourceUrl.GetEmbeddedResourceAssemblyNameAndVersion(url).Item1;
            var assembly = FindAssembly(assemblyName);
            if (assembly == null)
            {
                return null;
            }

            var segments = Uri.UnescapeDataString(url.AbsolutePath).Split('/', StringSplitOptions.RemoveEmptyEntries).Skip(1);
            var resourceName = string.Join(".", new[] { assemblyName }.Concat(segments));
            var stream = assembly.GetManifestResourceStream(resourceName);
            if (stream != null)
            {
                return stream;
            }
            var match = assembly.GetManifestResourceNames().FirstOrDefault(n => string.Equals(n, resourceName, StringComparison.OrdinalIgnoreCase));
            return match == null ? null : assembly.GetManifestResourceStream(match);
        }

        private static Assembly FindAssembly(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            var loaded = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == name);
            if (loaded != null)
            {
                return loaded;
            }
            try
            {
                return Assembly.Load(new AssemblyName(name));
            }
            catch (Exception e) when (e is FileNotFoundException || e is FileLoadException || e is BadImageFormatException || e is ArgumentException)
            {
                return null;
            }
        }
    }
}
