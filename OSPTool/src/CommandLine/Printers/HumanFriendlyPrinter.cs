/*
 * Writes each batch's body messages to the console as "message : detail" and adds up their error
 * counts, reporting the total when flushed.
 */
using System;

namespace BridaNia.HubEdition.OSPTool.CommandLine.Printers
{
    internal class HumanFriendlyPrinter : IPrinter
    {
        int errorCount;

        public void Flush()
        {
            if (errorCount != 0)
                Console.WriteLine(((errorCount > 0) ? errorCount : 1) + " errors ocurred.");
        }

        public void Print(Utils.PublishMessages messages)
        {
            errorCount += messages.ErrorCount;
            // Messages skips the header at index 0, so only body entries are printed.
            foreach (var msg in messages.Messages)
            {
                Console.WriteLine(msg.Message + " : " + msg.Detail);
            }

        }

    }
}
