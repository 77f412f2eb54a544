/*
 * Captures a snapshot of the host machine: each read of Instance builds a new object from
 * Environment values plus the free space on the install and system drives. The memory fields are
 * always set to zero here, and model, manufacturer, type and hardware acceleration are left unset
 * for callers to fill.
 */
using System;
using System.IO;

using BridaNia.Telemetry.Extensions;

using Newtonsoft.Json;

namespace BridaNia.Telemetry.Extensions
{
    public class TelemetryDevice : Extension
    {
        [JsonProperty("ver")] private const string Version = "0.1";

        [JsonProperty("model")]
        public string Model;

        [JsonProperty("manufacturer")]
        public string Manufacturer;

        [JsonProperty("type"), JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public DeviceType Type;

        [JsonProperty("machineName")]
        public string MachineName;

        [JsonProperty("totalPhyMem")]
        public ulong TotalPhysicalMemory;

        [JsonProperty("availPhyMem")]
        public ulong AvailablePhysicalMemory;

        [JsonProperty("totalVirtMem")]
        public ulong TotalVirtualMemory;

        [JsonProperty("availVirtMem")]
        public ulong AvailableVirtualMemory;

        [JsonProperty("diskSpaceFreeSystem")]
        public ulong DiskSpaceFreeSystem;

        [JsonProperty("diskSpaceFreeInstall")]
        public ulong DiskSpaceFreeInstall;

        [JsonProperty("coreCount")]
        public int CoreCount;

        [JsonProperty("cpuArch")]
        public string CPUArchitecture;

        [JsonProperty("hardAccel")]
        public int HardwareAcceleration;

        public TelemetryDevice() : base(ExtensionType.Device)
        {
        }

        public static TelemetryDevice Instance
        {
            get
            {
                // Where PROCESSOR_ARCHITECTURE is unset this is null, and the message's Serialize
                // then omits the key.
                TelemetryDevice dev = new TelemetryDevice
                {
                    CoreCount = Environment.ProcessorCount,
                    CPUArchitecture = Environment.GetEnvironmentVariable("PROCESSOR_ARCHITECTURE"),
                    TotalPhysicalMemory = 0,
                    AvailablePhysicalMemory = 0,
                    TotalVirtualMemory = 0,
                    AvailableVirtualMemory = 0,
                    MachineName = Environment.MachineName
                };

                ulong diskSpace;
                // A drive that is not ready or does not match leaves the field at zero, which
                // looks the same as a full disk.
                if (GetDiskSpace(AppDomain.CurrentDomain.BaseDirectory, out diskSpace))
                    dev.DiskSpaceFreeInstall = diskSpace;

                if (GetDiskSpace(Environment.SystemDirectory, out diskSpace))
                    dev.DiskSpaceFreeSystem = diskSpace;

                return dev;
            }
        }

        /// <summary>
        /// Picks the drive from the path's first character, which fits a drive-letter path such as
        /// "C:\app\"; the root check below rejects paths where that guess is wrong. An empty path
        /// uses the separator root instead.
        /// </summary>
        private static bool GetDiskSpace(string path, out ulong diskEspace)
        {
            DriveInfo driveInfo;
            if (string.IsNullOrEmpty(path))
            {
                // use the system partition
                path = Path.DirectorySeparatorChar.ToString();
                driveInfo = new DriveInfo(path);
            }
            else
            {
                driveInfo = new DriveInfo(path.Substring(0, 1));
            }

            // Requires the drive's root, for example "C:\", to equal the path's root, compared
            // ignoring case so "c:\" also matches.
            if (driveInfo.IsReady && driveInfo.RootDirectory.Name.Equals(Path.GetPathRoot(path), StringComparison.InvariantCultureIgnoreCase))
            {
                // Shifting right by 30 gives whole GiB with the remainder dropped, and multiplying
                // by 1024 turns that into MiB: about 6,120,000,000 bytes free (5.7 GiB) gives 5 *
                // 1024 = 5120.
                diskEspace = (ulong)(driveInfo.AvailableFreeSpace >> 30) * 1024;
                return true;
            }

            diskEspace = 0;
            return false;
        }
    }
}
