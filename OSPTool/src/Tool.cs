/*
 * Main parses the command line, exits with code 12 when parsing yields null, and hands the Args to
 * SharedMain. SharedMain stores the path in the static OSPPath. It then either runs a console
 * publish, printing the message stream as XML or readable text and using the result as the exit
 * code, or opens the Login window. Any exception escaping either path prints its message and exits
 * with -3. In window mode, RunUI hooks both unhandled-exception events, so a failure shows the
 * feedback dialog and then ends the application.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using Microsoft.Win32;
using BridaNia.HubEdition.OSPTool.WebServices;
using BridaNia.Communication;
using BridaNia.RuntimeCommon;
using IO = System.IO;
using BridaNia.HubEdition.OSPTool.CommandLine;
using Printers = BridaNia.HubEdition.OSPTool.CommandLine.Printers;

namespace BridaNia.HubEdition.OSPTool {
    [RuntimeCommon.ObfuscationProperties.DoNotObfuscate]
    public class Tool {
        public static readonly Version LastUpgradeVersion = new Version(11, 0, 0, 200);

        static Tool() {
            //Initialize the dll on first use - kind of a static main for the dependencies
            Dennany.Embed.Init();
        }

        public static string OSPPath { get; set; }

		[STAThread]
		public static int Main(string[] args) {
            Args arguments = Args.Parse(args);

            if (arguments == null) {
                OSTrace.Error("parse_arguments_error, {0}", String.Join(" ", args));
                Environment.Exit(12);
            }

            return SharedMain(arguments);
		}

        [RuntimeCommon.ObfuscationProperties.DoNotObfuscate]
        public static int SharedMain(Args arguments) {
            // Set before any other work. With this switch off, .NET doesn't throw for non-FIPS
            // cryptography algorithms when the system enforces FIPS policy.
            AppContext.SetSwitch("Switch.System.Security.Cryptography.UseLegacyFipsThrow", false);
            try {

                OSTrace.Debug("parsed_arguments, {0}", arguments);

                if (!arguments.RequiresGUI) {
                    OSPPath = arguments.OSPPath;
                    Printers.IPrinter printer;
                    if (arguments.XMLOuput)
                        printer = new Printers.XmlPrinter();
                    else
                        printer = new Printers.HumanFriendlyPrinter();
                    ServerMessageConsumer consumer = new ServerMessageConsumer(printer);

                    System.Collections.Generic.IEnumerable<Utils.PublishMessages> publish;
                    // A factory publish needs no path or mappings. The other publish also passes
                    // the path, the catalog mappings and the reuse value.
                    if (arguments.PublishFactory) {
                        publish = Command.PublishRunning(arguments.Login, arguments.CleanPublish);
                    } else {
                        publish = Command.Publish(arguments.Login, OSPPath, arguments.CleanPublish,
                            arguments.CatalogMappings, arguments.ReuseTablesOnMove);
                    }
                    // The process ends here with the consumer's result as its exit code, so the
                    // return below is reached only after the window closes.
                    Environment.Exit((int)consumer.Consume(publish));

                } else {
                    OSPPath = arguments.OSPPath;
                    Login mainWindow = new Login();
                    mainWindow.SetUp();
                    RunUI(mainWindow);
                }
            } catch (Exception ex) {
                Console.Error.WriteLine(ex.Message);
                OSTrace.Error("exiting_with_exception", ex);
                Environment.Exit(-3);
            }
            return 0;
        }

		private static void RunUI(Form startForm) {
			// Turns off the check that throws when a control is used from a thread other than the
			// one that created it.
			Control.CheckForIllegalCrossThreadCalls = false;

			// Both handlers are hooked before Application.Run, so exceptions on the UI thread and
			// on other threads both reach SubmitFeedback.
			Application.ThreadException +=
				new ThreadExceptionEventHandler(Application_ThreadException);
			AppDomain.CurrentDomain.UnhandledException +=
				new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);

			Application.EnableVisualStyles();
            Application.Run(startForm);
		}

		private static void Application_ThreadException(object sender, ThreadExceptionEventArgs e) {
			if (!(e.Exception is ThreadAbortException)) {
				SubmitFeedback(e.Exception);
			}
		}

		private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e) {
			if (!(e.ExceptionObject is ThreadAbortException)) {
				// ExceptionObject need not be an Exception; when it isn't, the as cast passes
				// null.
				SubmitFeedback(e.ExceptionObject as Exception);
			}
		}

		private static void SubmitFeedback(Exception unhandledException) {
			SubmitFeedback submitFeedback = new SubmitFeedback();
			submitFeedback.SetUp(true, String.Empty, unhandledException);
			submitFeedback.ShowDialog();
			Application.Exit();
		}

    }

}
