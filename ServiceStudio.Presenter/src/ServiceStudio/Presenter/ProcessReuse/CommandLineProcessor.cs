/*
 * Decides at startup whether this process's command line should be handed to another running
 * instance of the same program in the same session instead of being handled locally. Recycle keeps
 * the process when the first argument is the Subpath switch, when a debugger is attached, or when
 * the parsed command forbids recycling, and turns any exception into "keep running".
 * EnforceUniqueInstance pings every other instance's pipe in parallel; a thread whose ping is
 * answered Handled and that takes the lock sends a second PerformAction request, and a Handled
 * reply there stops the loop and tells the caller to exit.
 */
using ServiceStudio.Common;
using ServiceStudio.Presenter.Commands;
using System;
using System.Diagnostics;
using System.IO.Pipes;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace ServiceStudio.Presenter.ProcessReuse
{
    public class CommandLineProcessor
    {
        /// <summary>
        /// This method returns true if the args are processed and the current process should terminate
        /// </summary>
        public static bool Recycle(string[] args)
        {
            try
            {
                // && binds tighter than ||, so an attached debugger alone is enough to skip
                // forwarding.
                if (args.Length > 0 && CommandLineSwitchExtensions.TryParse(args[0], out CommandLineSwitch commandLine) && commandLine == CommandLineSwitch.Subpath || System.Diagnostics.Debugger.IsAttached)
                {
                    return false;
                }

                var command = Commands.CommandLineProcessor.GetCommand(args, false, out bool isAllowed);
                // A null command still goes on to forwarding; only a recognized command that
                // forbids recycling or is not allowed keeps this process.
                if (command != null && (!command.AllowProcessRecycle || !isAllowed))
                {
                    return false;
                }

                return EnforceUniqueInstance(args);
            }
            catch (Exception) { }
            return false;
        }

        private static bool EnforceUniqueInstance(string[] args)
        {
            string[] arguments = args;
            // Pipe names of the other processes with this process's name in the same session.
            string[] pipeNames = SingleInstanceManager.GetOtherProcesses().ToArray();

            bool forwarded = false;
            string requestJson = new PipeMessages.CommandRequest
            {
                Mode = ToggleState.Ping,
                IdeVersion = SystemInformation.GetIDEVersion(),
                Arguments = arguments
            }.Serialize();

            object lockObject = new object();
            Parallel.For(0, pipeNames.Length, (i, state) =>
            {
                // Any connect timeout, pipe failure or null response from a failed deserialize
                // lands in the empty catch, so that instance is skipped.
                try
                {
                    PipeMessages.CommandResponse response;
                    using (PipeClient pipe = new PipeClient(pipeNames[i], PipeDirection.InOut, SingleInstanceManager.CONNECT_TIMEOUT))
                        response = PipeMessages.MessageBase.Deserialize<PipeMessages.CommandResponse>(pipe.GetOrCreateAsync(requestJson, SingleInstanceManager.COMMUNICATION_TIMEOUT, SingleInstanceManager.COMMUNICATION_TIMEOUT).Result);

                    // A thread that cannot take the lock returns without sending PerformAction,
                    // which limits the action request to whichever thread holds the lock.
                    if (response.Status != ResolutionChoice.Handled || !Monitor.TryEnter(lockObject))
                    {
                        return;
                    }

                    string msg = new PipeMessages.CommandRequest
                    {
                        Mode = ToggleState.PerformAction,
                        Arguments = arguments
                    }.Serialize();

                    // The write timeout here is the communication timeout plus one second, 3 s
                    // with the 2 s constant.
                    using (PipeClient pipe = new PipeClient(pipeNames[i], PipeDirection.InOut, SingleInstanceManager.CONNECT_TIMEOUT))
                        response = PipeMessages.MessageBase.Deserialize<PipeMessages.CommandResponse>(pipe.GetOrCreateAsync(msg, SingleInstanceManager.COMMUNICATION_TIMEOUT + TimeSpan.FromSeconds(1), SingleInstanceManager.COMMUNICATION_TIMEOUT).Result);

                    if ((forwarded = response.Status == ResolutionChoice.Handled))
                    {
                        // Stop prevents further iterations from starting once one instance has
                        // handled the command.
                        state.Stop();
                    }
                }
                catch { }
            });

            return forwarded;
        }
    }
}
