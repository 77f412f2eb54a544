/*
 * Scheduled-task operations keyed by UpdateParameters: register with an optional installer id and
 * task name, unregister, clean up unused tasks, and change the installer id.
 */
using System;
using Microsoft.Win32.TaskScheduler;
using static SoldaVik.Action;

#nullable disable

namespace SoldaVik
{
    internal interface ITaskSchedulerEnvironment
    {
        void RegisterScheduledTask(UpdateParameters parameters, string overrideInstallerId = null, string overrideTaskName = null);

        string UnregisterScheduledTasks(UpdateParameters parameters);

        void CleanupUnusedScheduledTasks();

        void UpdateScheduledTaskInstallerId(UpdateParameters parameters, string newInstallerId);
    }
}
