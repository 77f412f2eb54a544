/*
 * Snapshot of one process, holding its id, name, start time, CPU times, thread and handle counts,
 * and memory figures in megabytes, all set only at creation.
 */
using System;

namespace ServiceStudio.Common
{
    /// <summary>
    /// Class to hold the general information about a process
    /// </summary>
    public class ProcessInfo
    {
        public int Id{ get; init; }

        public string ProcessName { get; init; }

        public DateTime StartTime { get; init; }

        public TimeSpan TotalProcessorTime { get; init; }
        
        public TimeSpan UserProcessorTime { get; init; }
        
        public TimeSpan PrivilegedProcessorTime { get; init; }

        public int Threads { get; init; }

        public int Handles { get; init; }
        
        public double PrivateMemoryInMB { get; init; }

        public double VirtualMemoryInMB { get; init; }

        public double WorkingSetInMB { get; init; }
    }
}
