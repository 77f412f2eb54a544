/*
 * Reports facts about the host system and the current process, either as display strings or as a
 * ProcessInfo. Elevation checks go through a helper that is chosen once: on macOS it compares the
 * user id with the admin id, and elsewhere it reads the token elevation type through Win32 calls.
 * A null result means the elevation could not be determined. Pretty OS names come from mapping
 * version numbers to release names. Memory figures are byte counts converted to megabytes.
 */
using BridaNia.RuntimeCommon;
using System;
using System.Runtime.InteropServices;
using System.Diagnostics;

namespace ServiceStudio.Common
{
    public static class SystemInformation
    {
        private const string Sequoia = "Sequoia";
        private const string Sonoma = "Sonoma";
        private const string Ventura = "Ventura";
        private const string Monterey = "Monterey";
        private const string BigSur = "Big Sur";
        private const string Catalina = "Catalina";
        private const string Mojave = "Mojave";
        private const string HighSierra = "High Sierra";
        private const string Sierra = "Sierra";
        private const string ElCapitan = "El Capitan";
        private const string Yosemite = "Yosemite";
        private const string Mavericks = "Mavericks";

        /// <summary>
        /// Windows 11 still reports major version 10, so only a build number of 22000 or higher
        /// tells it apart from Windows 10.
        /// </summary>
        private const int Windows11BuildNumber = 22000;
        private const string Windows11 = "11";
        private const string Windows10 = "10";
        private const string WindowsVista = "Vista";
        private const string Windows7 = "7";
        private const string Windows8 = "8";
        private const string Windows8Plus = "8+";

        /// <summary>
        /// Both members may return null, which means unknown, and callers must handle that case.
        /// </summary>
        private interface IElevationHelper
        {
            bool? IsProcessRunningElevated();
            string GetElevationDescription();
        }

        private class WindowsElevationHelper : IElevationHelper
        {
            public bool? IsProcessRunningElevated()
            {
                // Full maps to true, and Default or Limited map to false; an unreadable token or
                // any other value gives null.
                var elevationType = InnerGetElevationType();
                if (elevationType.HasValue)
                {
                    switch (elevationType.GetValueOrDefault())
                    {
                        case Win32.TokenElevationType.Full:
                            return true;
                        case Win32.TokenElevationType.Default:
                        case Win32.TokenElevationType.Limited:
                            return false;
                    }
                }

                return null;
            }

            public string GetElevationDescription()
            {
                var elevationType = InnerGetElevationType();
                if (!elevationType.HasValue)
                {
                    return null;
                }
                // The raw token value is turned into text, and values outside the three known
                // cases give null.
                return GetTokenElevationType(elevationType.Value);
            }

            private static string GetTokenElevationType(Win32.TokenElevationType elevationType)
            {
                switch (elevationType)
                {
                    case Win32.TokenElevationType.Default:
                        return "Standard user and/or UAC disabled";
                    case Win32.TokenElevationType.Full:
                        return "UAC enabled and elevated";
                    case Win32.TokenElevationType.Limited:
                        return "UAC enabled and not elevated";
                }
                return null;
            }

            private static Win32.TokenElevationType? InnerGetElevationType()
            {
                try
                {
                    // Token elevation exists only from NT 6 onward, so older systems and
                    // non-Windows platforms return null here before any Win32 call is made.
                    if (!IsWindowsVistaOrHigher)
                    {
                        return null;
                    }

                    var processHandle = Win32.GetCurrentProcess();
                    if (processHandle == IntPtr.Zero)
                    {
                        return null;
                    }

                    // The token is opened for query access only, and the finally block below
                    // always closes it once it has been opened.
                    if (!Win32.OpenProcessToken(processHandle, Win32.Token.QUERY, out var tokenHandle))
                    {
                        return null;
                    }

                    try
                    {
                        var elevationType = Win32.TokenElevationType.Default;
                        // Marshal.SizeOf of the boxed int is 4, so a 4-byte unmanaged buffer
                        // receives the value, and it is freed in the inner finally block.
                        var dwSize = (uint)Marshal.SizeOf((int)elevationType);
                        var intPtr = Marshal.AllocHGlobal((int)dwSize);
                        try
                        {
                            // A returned size that differs from the 4 requested bytes is treated
                            // as a failure rather than read as a partial value.
                            if (!Win32.GetTokenInformation(tokenHandle, Win32.TokenInformationClass.TokenElevationType, intPtr, dwSize, out var returnedSize) || (dwSize != returnedSize))
                            {
                                return null;
                            }

                            elevationType = (Win32.TokenElevationType)Marshal.ReadInt32(intPtr);
                        }
                        finally
                        {
                            // Cleanup
                            Marshal.FreeHGlobal(intPtr);
                        }
                        return elevationType;
                    }
                    finally
                    {
                        // Cleanup
                        Win32.CloseHandle(tokenHandle);
                    }
                }
                catch (Exception)
                {
                    // Any exception from the interop calls becomes null, so callers see "unknown"
                    // instead of a throw.
                    return null;
                }
            }

            private static bool IsWindowsVistaOrHigher
            {
                get
                {
                    var osInfo = Environment.OSVersion;

                    // Vista is NT 6.0, so major version 6 or above on Win32NT passes this check,
                    // for example 6.1 or 10.0.
                    return osInfo.Platform == PlatformID.Win32NT && osInfo.Version.Major >= 6;
                }
            }
        }

        private class MacOSElevationHelper : IElevationHelper
        {
            /// <summary>
            /// This comparison yields only true or false, so on macOS the elevation state is never
            /// null.
            /// </summary>
            public bool? IsProcessRunningElevated() => MacOS.GetUserId() == MacOS.TokenElevationType.AdminUid;
            public string GetElevationDescription()
            {
                var isRoot = IsProcessRunningElevated();
                // The same wording as the Windows descriptions is reused, so reports read alike on
                // both platforms.
                return isRoot.HasValue && isRoot.Value ? "UAC enabled and elevated" : "Standard user and/or UAC disabled";
            }
        }

        /// <summary>
        /// The platform is checked once, on first use. Every platform other than macOS, Linux
        /// included, gets the Windows helper, which returns null there.
        /// </summary>
        private static readonly Lazy<IElevationHelper> ElevationHelper = new(() =>
            RuntimeInformation.IsOSPlatform(OSPlatform.OSX) ? new MacOSElevationHelper() : new WindowsElevationHelper()
        );

        public static bool? IsProcessRunningElevated() => ElevationHelper.Value.IsProcessRunningElevated();
        public static string GetProcessElevationType() => ElevationHelper.Value.GetElevationDescription();

        /// <summary>
        /// Returns the operating system version.
        /// </summary>
        public static string GetOSVersion(bool prettyName = false)
        {
            string GetVersion() => $"{Environment.OSVersion.Version.Major}.{Environment.OSVersion.Version.Minor}.{Environment.OSVersion.Version.MajorRevision}.{Environment.OSVersion.Version.MinorRevision}";


            if (!prettyName)
            {
                return GetVersion();
            }

            // A pretty name is produced only for macOS and Windows; other platforms fall back to
            // the raw four-part version.
            if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
            {
                return GetMacOSVersion();
            }

            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                return GetWindowsOSVersion();
            }

            return GetVersion();
        }

        /// <summary>
        /// Returns the operating system build number.
        /// </summary>
        public static string GetOSBuild() => Environment.OSVersion.Version.Build.ToString();

        private static string GetMacOSVersion()
        {
            // Versions 10.x are told apart by their minor number, and 11 to 15 by their major
            // number alone. Any other pair, such as 16.0, gives null, so the output ends in "()".
            string MapMacOSVersionToName(int major, int minor) =>
                (major, minor) switch
                {
                    (10, 15) => Catalina,
                    (10, 14) => Mojave,
                    (10, 13) => HighSierra,
                    (10, 12) => Sierra,
                    (10, 11) => ElCapitan,
                    (10, 10) => Yosemite,
                    (10, 9) => Mavericks,
                    (11, _) => BigSur,
                    (12, _) => Monterey,
                    (13, _) => Ventura,
                    (14, _) => Sonoma,
                    (15, _) => Sequoia,
                    _ => null
                };

            // For example, version 14.5.0 gives "14.5.0 (Sonoma)".
            return $"{Environment.OSVersion.Version.Major}.{Environment.OSVersion.Version.Minor}.{Environment.OSVersion.Version.Build}"
                   + " (" + MapMacOSVersionToName(Environment.OSVersion.Version.Major, Environment.OSVersion.Version.Minor) + ")";
        }

        private static string GetWindowsOSVersion()
        {
            var os = Environment.OSVersion;
            var version = os.Version;

            // For example, 6.1 gives "7", 6.3 gives "8+", 10.0.22631 gives "11", 10.0.19045 gives
            // "10", and major version 5 gives "5".
            var osName = version.Major switch
            {
                6 => version.Minor switch
                {
                    0 => WindowsVista,
                    1 => Windows7,
                    2 => Windows8,
                    _ => Windows8Plus
                },
                10 => version.Build >= Windows11BuildNumber ? Windows11 : Windows10,
                _ => version.Major.ToString()
            };

            if (!StringUtils.IsEmpty(osName))
            {
                if (!StringUtils.IsEmpty(os.ServicePack))
                {
                    osName += " " + os.ServicePack;
                }

                // The service pack, when there is one, and the architecture are appended, for
                // example "11 (X64 architecture)".
                osName += $" ({RuntimeInformation.OSArchitecture.ToString()} architecture)";
            }

            // The full version is always appended in brackets, for example "11 (X64 architecture)
            // [10.0.22631.0]".
            return osName + " [" + version.ToString() + "]";
        }

        /// <summary>
        /// Returns the process memory information.
        /// </summary>
        public static string GetMemoryInformation()
        {
            // The int casts drop the fractional part, so 123.99 MB is shown as 123.
            return $"(Private Memory: {(int)GetPrivateMemoryInMB()} MB; WorkingSet: {(int)GetMemoryWorkingSetInMB()} MB; Virtual Memory: {(int)GetVirtualMemoryInMB()} MB)";
        }

        /// <summary>
        /// Returns the operating system name.
        /// </summary>
        public static string GetOSName() => SystemInformationHelper.GetOSName();

        /// <summary>
        /// Returns the IDE version.
        /// </summary>
        public static string GetIDEVersion() => ServiceStudio.Common.Versioning.Version.ToString();

        /// <summary>
        /// Returns the process info.
        /// </summary>
        public static ProcessInfo GetProcessInfo()
        {
            Process process = Process.GetCurrentProcess();
            // Each memory figure calls GetCurrentProcess again, so it is sampled a moment after
            // the other fields.
            return new ProcessInfo()
            {
                Id = process.Id,
                ProcessName = process.ProcessName,
                StartTime = process.StartTime,
                TotalProcessorTime = process.TotalProcessorTime,
                UserProcessorTime = process.UserProcessorTime,
                PrivilegedProcessorTime = process.PrivilegedProcessorTime,
                Threads = process.Threads.Count,
                Handles = process.HandleCount,
                PrivateMemoryInMB = GetPrivateMemoryInMB(),
                VirtualMemoryInMB = GetVirtualMemoryInMB(),
                WorkingSetInMB = GetMemoryWorkingSetInMB()
            };
        }

        /// <summary>
        /// Bytes are divided by 1024 twice and rounded to two places, for example 157286400 bytes
        /// gives 150.
        /// </summary>
        private static double GetPrivateMemoryInMB() => Math.Round(Process.GetCurrentProcess().PrivateMemorySize64 / 1024.0 / 1024.0, 2);

        private static double GetVirtualMemoryInMB() => Math.Round(Process.GetCurrentProcess().VirtualMemorySize64 / 1024.0 / 1024.0, 2);

        private static double GetMemoryWorkingSetInMB() => Math.Round(Process.GetCurrentProcess().WorkingSet64 / 1024.0 / 1024.0, 2);
    }
}
