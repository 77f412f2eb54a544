/*
 * Console entry point: prints usage and exits with code 12 when arguments fail to parse or need a
 * GUI, otherwise hands them to the shared tool logic.
 */
using Dennany;

namespace BridaNia.HubEdition.OSPTool.Com
{
    class Tool
    {

        /// <summary>
        /// The static constructor runs before Main, so Embed.Init finishes before any argument
        /// parsing.
        /// </summary>
        static Tool()
        {
            Embed.Init();
        }

        [System.STAThreadAttribute()]
        private static void Main(string[] args)
        {
            Args a = Args.Parse(args);

            if (a == null || a.RequiresGUI) 
            {
                PrintUsage();
                // Exiting here means SharedMain never runs for these cases.
                System.Environment.Exit(12);
            }

            BridaNia.HubEdition.OSPTool.Tool.SharedMain(a);
        }


        private static void PrintUsage()
        {
            // The version shown comes from the executing assembly file's version resource.
            string version = System.Diagnostics.FileVersionInfo.GetVersionInfo(System.Reflection.Assembly.GetExecutingAssembly().Location).FileVersion;
            System.Console.WriteLine("\r\nOSPTool " + version + "\r\n\r\nUsage:\r\n        OSPTool /Publish OSP HOSTNAME USERNAME PASSWORD\r\n        \r\n            Publishes the osp/oap file OSP in HOSTNAME\r\n\r\n        OSPTool /PublishFactory HOSTNAME USERNAME PASSWORD\r\n            \r\n            Publishes all non-system modules in HOSTNAME\r\n");
        }
    }
}
