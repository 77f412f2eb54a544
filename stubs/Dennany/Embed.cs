// Stand-in for the Dennany embedded-assembly loader (not served): Init() installs an AssemblyResolve
// hook that loads a dependency from a "<Name>.dll" manifest resource of the entry or calling assembly.
// When nothing is embedded (as in this build, where the dependencies sit beside the exe) it resolves nothing.
using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Dennany
{
    public static class Embed
    {
        private static readonly object Sync = new object();
        private static bool initialized;
        private static Assembly[] hosts = new Assembly[0];

        public static void Init()
        {
            lock (Sync)
            {
                hosts = new[] { Assembly.GetEntryAssembly(), Assembly.GetCallingAssembly() }
                    .Where(a => a != null && !hosts.Contains(a)).Concat(hosts).Distinct().ToArray();
                if (initialized)
                    return;
                initialized = true;
                AppDomain.CurrentDomain.AssemblyResolve += Resolve;
            }
        }

        private static Assembly Resolve(object sender, ResolveEventArgs args)
        {
            string fileName = new AssemblyName(args.Name).Name + ".dll";
            foreach (Assembly host in hosts)
            {
                string resource = host.GetManifestResourceNames()
                    .FirstOrDefault(r => r.Equals(fileName, StringComparison.OrdinalIgnoreCase)
                                         || r.EndsWith("." + fileName, StringComparison.OrdinalIgnoreCase));
                if (resource == null)
                    continue;
                using (Stream stream = host.GetManifestResourceStream(resource))
                using (var buffer = new MemoryStream())
                {
                    stream.CopyTo(buffer);
                    return Assembly.Load(buffer.ToArray());
                }
            }
            return null;
        }
    }
}
