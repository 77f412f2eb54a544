using System;
using System.Reflection;

namespace ServiceStudio.Common {
    /// <summary>
    /// The version of this IDE build: the assembly version of ServiceStudio.Common, which is built with the product.
    /// </summary>
    public static class Versioning {
        public static readonly Version Version = typeof(Versioning).Assembly.GetName().Version ?? new Version(0, 0, 0, 0);

        /// <summary>
        /// A build that the release build did not stamp with its build information (a developer's own build).
        /// </summary>
        public static bool IsLocalDevelopmentBuild =>
            typeof(Versioning).Assembly.GetCustomAttribute<AssemblyBuildInfoAttribute>() == null;
    }
}
