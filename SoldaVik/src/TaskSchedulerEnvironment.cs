/*
 * Manages the Windows Task Scheduler entries that run the updater, through the TaskScheduler
 * library. Registration points a task's action at the updater executable, passing major version,
 * channel and installer id as arguments. Unregistering and the installer-id correction find tasks
 * by comparing the first exec action's path with the current process location. Cleanup finds them
 * by checking whether that file still exists. Every public method catches all exceptions and logs
 * them through Logger.Instance, so failures never reach the caller.
 */
using SoldaVik.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Win32.TaskScheduler;
using Task = Microsoft.Win32.TaskScheduler.Task;

namespace SoldaVik
{

    /// <summary>
    ///     Concrete implementation of the ITaskSchedulerEnvironment interface.
    /// </summary>
    internal class TaskSchedulerEnvironment : ITaskSchedulerEnvironment
    {
        private readonly IProcessEnvironment processEnvironment;
        private readonly IFileSystemEnvironment fileSystemEnvironment;
        public TaskSchedulerEnvironment(IProcessEnvironment processEnvironment, IFileSystemEnvironment fileSystemEnvironment)
        {
            this.processEnvironment = processEnvironment;
            this.fileSystemEnvironment = fileSystemEnvironment;
        }

        /// <summary>
        /// Example: with channel beta, no TaskName and no override, the name ends "XPlatform beta"
        /// after the fixed prefix. A TaskName replaces the "XPlatform channel" part, and
        /// overrideTaskName replaces the whole name.
        /// </summary>
        private static string GetTaskName(UpdateParameters parameters, string? overrideTaskName = null) => overrideTaskName ?? "BridaNia Updater " + (parameters.TaskName ?? "XPlatform " + parameters.Channel);

        /// <summary>
        /// Only the first action counts, and only when it is an exec action. Anything else, or a
        /// null task, definition or action list, yields an empty string.
        /// </summary>
        private static string GetTaskActionPath(Task? task) => task?.Definition?.Actions?.FirstOrDefault() is ExecAction execAction
            ? execAction.Path ?? string.Empty
            : string.Empty;

        public void RegisterScheduledTask(UpdateParameters parameters, string? overrideInstallerId = null, string? overrideTaskName = null)
        {
            try
            {
                using TaskService taskService = new TaskService();

                // Create a new task definition and assign properties
                TaskDefinition taskDefinition = TaskService.Instance.NewTask();
                // This author value is the marker CleanupUnusedScheduledTasks uses to tell this
                // updater's tasks from other tasks.
                taskDefinition.RegistrationInfo.Author = TaskProperties.Author;
                taskDefinition.RegistrationInfo.Description = TaskProperties.Description;
                taskDefinition.Principal.UserId = TaskProperties.UserId;
                taskDefinition.Principal.RunLevel = TaskRunLevel.Highest;

                taskDefinition.Settings.AllowDemandStart = true;
                // Zero means no execution time limit, so a long download or install is not stopped
                // by the scheduler.
                taskDefinition.Settings.ExecutionTimeLimit = TimeSpan.Zero;
                taskDefinition.Settings.DisallowStartIfOnBatteries = false;
                // If a run is still going when a trigger fires, the new start is ignored rather
                // than running a second copy.
                taskDefinition.Settings.MultipleInstances = TaskInstancesPolicy.IgnoreNew;
                // A start missed while the machine was off runs as soon as possible afterwards.
                taskDefinition.Settings.StartWhenAvailable = true;
                taskDefinition.Settings.StopIfGoingOnBatteries = false;
                taskDefinition.Settings.WakeToRun = false;
                taskDefinition.Settings.RunOnlyIfIdle = false;
                taskDefinition.Settings.Enabled = true;
                taskDefinition.Settings.Hidden = false;

                // Create a daily trigger that starts at a random time between 8:00 and 10:00
                DailyTrigger dailyTrigger = taskDefinition.Triggers.Add(new DailyTrigger { DaysInterval = 1 });
                // Next excludes its upper bound, so the offset is 0 to 119 minutes. For example,
                // 37 puts the first start at 08:37 today.
                TimeSpan randomMinutes = TimeSpan.FromMinutes(new Random().Next(0, 120));
                dailyTrigger.StartBoundary = DateTime.Today + TimeSpan.FromHours(8) + randomMinutes;
                // After each daily start, the task repeats every 3 hours for one day, e.g. 08:37,
                // 11:37, 14:37 and so on.
                dailyTrigger.Repetition = new RepetitionPattern(TimeSpan.FromHours(3), TimeSpan.FromDays(1));

                //Create logon trigger
                taskDefinition.Triggers.Add(new LogonTrigger());

                // Create an action that will launch this application whenever the trigger gets fired
                taskDefinition.Actions.Add(
                new ExecAction(
                    parameters.OverrideAssemblyPath ?? processEnvironment.GetCurrentProcessLocation(),
                    $"{parameters.MajorVersion} {parameters.Channel} {(overrideInstallerId ?? parameters.InstallerId)}",
                    null)
            );

                // Register the task
                taskService.RootFolder.RegisterTaskDefinition(
                    GetTaskName(parameters, overrideTaskName),
                    taskDefinition,
                    TaskCreation.CreateOrUpdate,
                    TaskProperties.UserId,
                    null,
                    TaskLogonType.ServiceAccount,
                    null
                );
            }
            catch (Exception exception)
            {
                // A failed registration is only logged and the method returns normally, so the
                // caller cannot tell it failed.
                Logger.Instance.LogException(exception);
            }
        }

        public string? UnregisterScheduledTasks(UpdateParameters parameters)
        {
            try
            {
                using TaskService taskService = new TaskService();
                // Matching must use the same path that registration used, including
                // OverrideAssemblyPath, or the registered tasks would not be found.
                var processLocation = parameters.OverrideAssemblyPath ?? processEnvironment.GetCurrentProcessLocation();
                // The matches are collected into a list first, so no task is deleted while the
                // folder's task collection is being enumerated.
                List<Task> tasks = taskService.RootFolder.Tasks
                    .Where(t => fileSystemEnvironment.AreSamePath(processLocation, GetTaskActionPath(t)))
                    .ToList();
                foreach (Task task in tasks)
                {
                    taskService.RootFolder.DeleteTask(task.Name, false);
                }
                // Returns the name of the first deleted task, or null when no task matched or an
                // error occurred.
                return tasks.FirstOrDefault()?.Name;
            }
            catch (Exception exception)
            {
                Logger.Instance.LogException(exception);
                return null;
            }
        }

        public void UpdateScheduledTaskInstallerId(UpdateParameters parameters, string newInstallerId)
        {
            try
            {
                using TaskService taskService = new TaskService();

                var processLocation = parameters.OverrideAssemblyPath ?? processEnvironment.GetCurrentProcessLocation();
                // Find tasks corresponding to this updater
                Task task = taskService.RootFolder.Tasks
                    .FirstOrDefault(t => fileSystemEnvironment.AreSamePath(processLocation, GetTaskActionPath(t)));

                // Task action (there should only be one)
                ExecAction? action = task?.Definition.Actions.OfType<ExecAction>().FirstOrDefault();
                // Nothing is rewritten when no task matches, the task has no exec action, or its
                // arguments are empty.
                if (null == action || string.IsNullOrEmpty(action.Arguments))
                {
                    return;
                }

                // Replace the last argument
                var arguments = action.Arguments.Split(' ');
                // Registration writes the arguments as "major channel installerId", so the last
                // space-separated token is the installer id. For example, "3 beta old" becomes "3
                // beta new".
                arguments[arguments.Length - 1] = newInstallerId;
                string newArguments = string.Join(" ", arguments);

                // No changes can be made (e.g. task arguments doesn't match expected format)
                if (newArguments == action.Arguments)
                {
                    // Identical text means the id is already current, so nothing is written back.
                    return;
                }

                // Update task
                action.Arguments = newArguments;
                // Editing the action only changes it in memory; RegisterChanges writes the edited
                // definition back to the scheduler.
                task.RegisterChanges();
            }
            catch (Exception exception)
            {
                Logger.Instance.LogException(exception);
            }
        }

        public void CleanupUnusedScheduledTasks()
        {
            try
            {
                using TaskService taskService = new TaskService();
                foreach (Task task in taskService.RootFolder.Tasks)
                {
                    // Only tasks carrying this updater's author are considered, so other tasks are
                    // left alone. A missing definition, registration info or author skips the
                    // task.
                    if (task.Definition?.RegistrationInfo?.Author?.Equals(TaskProperties.Author) ?? false)
                    {
                        string path = GetTaskActionPath(task);
                        // A task is deleted only when its action names a file that no longer
                        // exists, e.g. after the install folder was removed. Tasks with an empty
                        // action path are kept.
                        if (!string.IsNullOrEmpty(path) && !fileSystemEnvironment.FileExists(path))
                        {
                            taskService.RootFolder.DeleteTask(task.Name, false);
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                Logger.Instance.LogException(exception);
            }
        }
    }
}
