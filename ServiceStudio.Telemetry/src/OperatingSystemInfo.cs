/*
 * Plain record of operating system details; only IsServer is a bool.
 */
using System;

namespace ServiceStudio.Telemetry
{
    public class OperatingSystemInfo
    {
        public string Name;
        public string Version;
        public string Build;
        public bool IsServer;
    }
}
