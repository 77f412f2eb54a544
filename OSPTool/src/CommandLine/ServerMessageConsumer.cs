/*
 * Turns a stream of server publish-message batches into a process exit code. Each batch is merged
 * into a running total and passed to the injected printer, and the loop stops on a "done" state,
 * accumulated licensing errors or an "error" state. The totals, not the current batch, decide the
 * exit code and the error text traced. The printer is flushed before each return inside the loop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.HubEdition.OSPTool.CommandLine.Printers;
using BridaNia.RuntimeCommon;
using BridaNia.RuntimeCommon.ObfuscationProperties;

namespace BridaNia.HubEdition.OSPTool.CommandLine
{
    [DoNotObfuscateType]
    internal class ServerMessageConsumer
    {
        readonly IPrinter printer;
        /// <summary>
        /// Running total across every batch consumed; nothing resets it, so a second Consume call
        /// on the same instance also counts earlier batches.
        /// </summary>
        Utils.PublishMessages allMessages = new Utils.PublishMessages(null);

        internal ServerMessageConsumer(IPrinter printer)
        {
            this.printer = printer;
        }

        /// <summary>
        /// Stops at the first batch whose state is "done", at any licensing error, or at an error
        /// state. Broken references win over licensing, and licensing wins over generic errors.
        /// </summary>
        internal ExitCode Consume(IEnumerable<Utils.PublishMessages> messages)
        {

            foreach (var msgs in messages)
            {
                allMessages.AddAll(msgs);
                // The printer receives only the new batch, and it may print at once or buffer
                // until Flush.
                printer.Print(msgs);

                if (msgs.State == "done")
                {
                    printer.Flush();
                    ExitCode exitCode;
                    // Counts cover every batch so far, not only the current one.
                    if (allMessages.BrokenReferenceCount > 0)
                    {
                        exitCode = ExitCode.PublishBrokenReferences;
                    }
                    else if (allMessages.ErrorCount > 0 && allMessages.LicenseErrorCount > 0)
                    {
                        // Example: ErrorCount 2 and LicenseErrorCount 1 with no broken references
                        // gives PublishLicensingError; with LicenseErrorCount 0 it falls to
                        // PublishGenericErrors.
                        exitCode = ExitCode.PublishLicensingError;
                    }
                    else if (allMessages.ErrorCount > 0 && allMessages.LicenseErrorCount == 0)
                    {
                        exitCode = ExitCode.PublishGenericErrors;
                    }
                    else
                    {
                        exitCode = ExitCode.Success;
                    }

                    if (exitCode != ExitCode.Success)
                    {
                        if (exitCode == ExitCode.PublishBrokenReferences)
                        {
                            // Broken references are the warnings whose ExtraInfo is
                            // "brokenreference", so they go to a warning trace rather than the
                            // error trace.
                            string brokenRefs = allMessages.Messages.Where((msg) => msg.Type == HEMessageType.Warning && msg.ExtraInfo == "brokenreference").ToHEMessageArrayList().ToString();

                            OSTrace.Warning("Publish ended with broken references '{0}': {1}", exitCode, brokenRefs);
                        }
                        // When there are broken references and errors together, both the warning
                        // and the error trace are written.
                        if (allMessages.ErrorCount > 0)
                            OSTrace.Error("Error '{0}': {1}", exitCode, allMessages.Messages.Filter(HEMessageType.Error).ToString());
                    }

                    return exitCode;
                }
                // Licensing errors end the run at once, before "done" arrives.
                if (allMessages.LicenseErrorCount > 0)
                {
                    // Checked after the "done" branch, so a batch that is both done and has
                    // licensing errors is classified by the done rules instead.
                    printer.Flush();
                    OSTrace.Error("Error '{0}': {1}", ExitCode.PublishLicensingError, allMessages.Messages.Filter(HEMessageType.Error).ToString());
                    return ExitCode.PublishLicensingError;
                }

                // An "error" state returns UnhandledGenericException even if no error messages
                // have arrived.
                if (msgs.State == "error")
                {
                    printer.Flush();
                    OSTrace.Error("Error '{0}': {1}", ExitCode.UnhandledGenericException, allMessages.Messages.Filter(HEMessageType.Error).ToArray().ToString());
                    return ExitCode.UnhandledGenericException;
                }

            }
            // Reached only when a finite sequence, such as a failed handshake, runs out.
            OSTrace.Error("Error '{0}': {1}", ExitCode.UnhandledGenericException, "Server messages ended without \"done\" message arriving");
            return ExitCode.UnhandledGenericException;

        }
    }

}
