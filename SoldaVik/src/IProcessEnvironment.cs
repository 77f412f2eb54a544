/*
 * Puts process handling behind an interface. It can launch processes or shell commands with or
 * without waiting, notify another process through a named server pipe, wait for processes to exit,
 * count matching processes in given locations, and report the current process id, name, location
 * and entry assembly. UpdaterFeatureToggles passes GetCurrentProcessLocation to GetParentDirectory
 * as its last fallback for the features override folder.
 */
using Microsoft.Win32;
using SoldaVik.Logging;
using System;
using System.IO.Pipes;
using System.Security.Cryptography;
using static System.Boolean;

#nullable disable

namespace SoldaVik
{
    internal interface IProcessEnvironment
    {
        bool LaunchProcess(string fileName, params string[] args);

        bool LaunchProcessAndAwait(string fileName, params string[] args);

        bool LaunchProcessAndAwait(string fileName, out string output, params string[] args);

        bool ExecuteShellCommand(string commandName, params string[] args);

        bool ExecuteShellCommandAndAwait(string commandName, params string[] args);

        void NotifyProcess(string serverPipeToNotify);

        bool WaitForProcessesExit(string processName, params string[] paths);

        bool WaitForProcessesExit(string processExecPath);

        int GetCurrentProcessId();

        int GetNumberOfProcessesRunningInLocation(string processName, params string[] pathsToLook);

        string GetCurrentProcessLocation();

        string GetCurrentProcessName();

        string GetEntryAssemblyLocation();
    }
}
