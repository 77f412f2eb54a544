/*
 * Buffers every batch it is given into one list and writes that list to the console as XML only
 * when flushed.
 */
using System;
using BridaNia.RuntimeCommon;

namespace BridaNia.HubEdition.OSPTool.CommandLine.Printers
{
    class XmlPrinter : IPrinter
    {
        readonly Utils.PublishMessages allMessages = new Utils.PublishMessages(null);

        public void Flush()
        {
            // Messages leaves out the element at index 0 of the buffer, so the first entry is not
            // serialized.
            Console.WriteLine(allMessages.Messages.SerializeToXML());
        }

        public void Print(Utils.PublishMessages messages)
        {
            allMessages.AddAll(messages);
        }
    }
}
