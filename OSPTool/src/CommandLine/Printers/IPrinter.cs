/*
 * Output contract: Print receives each batch as it arrives and Flush completes the output.
 */
namespace BridaNia.HubEdition.OSPTool.CommandLine.Printers
{
    internal interface IPrinter
    {
        void Print(Utils.PublishMessages messages);
        void Flush();
    }
}
