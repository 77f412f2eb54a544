/*
 * Result shapes for a dump: a success flag with error text, the process's deadlock verdict and
 * flattened wait and lock lines, and per thread its id, locks, awaited ids and stack.
 */
using System.Collections.Generic;

namespace ProcessDump
{
    public class ProcessDumpResponse
    {
        public bool Success;
        public string ErrorMessage;
        public ProcessInfo Info;
    }

    public class ProcessInfo
    {
        public bool IsDeadlocked;
        public string[] WaitingFor;
        public string[] SyncBlockHeld;
        public ThreadInfo[] Threads;
    }

    public class ThreadInfo
    {
        public int Id;
        public string[] SyncBlockHeld;
        public int[] WaitingFor;
        public string[] Stack;
    }
}
