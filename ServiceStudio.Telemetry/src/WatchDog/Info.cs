/*
 * Holds the data of a hang report: a success flag with error text, the process's deadlock state,
 * and each thread's id, wait list and stack lines, with thread JSON names set by Newtonsoft
 * attributes.
 */
namespace ServiceStudio.Telemetry.WatchDog
{
    using Newtonsoft.Json;
    using System;

    public class HangInfo
    {
        public bool Success;
        public string ErrorMessage;
        public ProcessInfo Info = new ProcessInfo();

        public HangInfo()
        {
            ErrorMessage = String.Empty;
        }
    }

    public class ProcessInfo
    {
        public bool IsDeadlocked;
        /// <summary>
        /// Starts empty rather than null, as do the other arrays here.
        /// </summary>
        public string[] WaitingFor = Array.Empty<string>();
        public ThreadInfo[] Threads = Array.Empty<ThreadInfo>();
    }

    public class ThreadInfo
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("waitingfor")]
        public int[] WaitingFor { get; set; } = Array.Empty<int>();

        [JsonProperty("stack")]
        public string[] Stack { get; set; } = Array.Empty<string>();
    }
}
