using System;
using System.Reflection;

// Self-contained (no .NET 5+ API): the OSP tool (net48) compiles this file as well.
namespace BridaNia.FrameworkExtensions {

    public static class VersionUtils {

        /// <summary>
        /// The version of the running program (its entry assembly), or 0.0.0.0 when there is none.
        /// </summary>
        public static Version CurrentVersion {
            get {
                var assembly = Assembly.GetEntryAssembly();
                return assembly?.GetName().Version ?? new Version(0, 0, 0, 0);
            }
        }

        /// <summary>
        /// The version of the assembly that declares the type, as text ("1.2.3.4").
        /// </summary>
        public static string GetTypeAssemblyVersion(this Type type) {
            return type.Assembly.GetName().Version.ToString();
        }
    }
}
