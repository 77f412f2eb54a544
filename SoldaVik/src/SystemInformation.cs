/*
 * Detects the running operating system and CPU architectures through RuntimeInformation and maps
 * them onto the project's own OperatingSystem, Architecture and Platform enums. Only Windows and
 * macOS are recognized; any other system throws.
 */
using System;
using System.Runtime.InteropServices;
using SoldaVik.Exceptions;

namespace SoldaVik
{
    internal static class SystemInformation
    {
        internal static OperatingSystem GetRunningOperatingSystem()
        {
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                return OperatingSystem.Windows;
            }

            if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
            {
                return OperatingSystem.MacOS;
            }

            // Linux and every other platform end here, so anything that queries the operating
            // system, such as the UpdateParameters constructor, fails on them.
            throw new Exception("Unsupported operating system: " + RuntimeInformation.OSDescription);
        }

        private static Architecture ConvertArchitecture(System.Runtime.InteropServices.Architecture architecture)
        {
            // Only the four listed runtime values map across; any other value becomes Unknown.
            return architecture switch
            {
                System.Runtime.InteropServices.Architecture.X86 => Architecture.X86,
                System.Runtime.InteropServices.Architecture.X64 => Architecture.X64,
                System.Runtime.InteropServices.Architecture.Arm => Architecture.Arm,
                System.Runtime.InteropServices.Architecture.Arm64 => Architecture.Arm64,
                _ => Architecture.Unknown
            };
        }

        /// <summary>
        /// Reports the system's architecture, which the process architecture below need not match.
        /// </summary>
        internal static Architecture GetRunningOperatingSystemArchitecture()
        {
            return ConvertArchitecture(RuntimeInformation.OSArchitecture);
        }

        internal static Architecture GetRunningProcessArchitecture()
        {
            return ConvertArchitecture(RuntimeInformation.ProcessArchitecture);
        }

        internal static Platform GetRunningPlatform(OperatingSystem operatingSystem, Architecture osArchitecture)
        {
            // Windows maps to a single platform whatever the architecture; only macOS is split by
            // CPU.
            if (operatingSystem == OperatingSystem.Windows)
            {
                return Platform.Windows;
            }
            return osArchitecture
            switch
            {
                // 32- and 64-bit Intel both map to the x64 macOS platform and both Arm variants to
                // the Arm64 one; Unknown throws.
                Architecture.X86 => Platform.MacOSX64,
                Architecture.X64 => Platform.MacOSX64,
                Architecture.Arm => Platform.MacOSARM64,
                Architecture.Arm64 => Platform.MacOSARM64,
                Architecture.Unknown => throw new UnknownCpuArchitectureException(osArchitecture),
                _ => throw new UnknownCpuArchitectureException(osArchitecture)
            };
        }
    }
}
