/*
 * Adapts the desktop WPF views to an embedded session where the user works through a browser.
 * Windows open borderless, fixed-size and without tabs. Shell launches and the download link are
 * sent to the remote client through the message service of the running EmbeddedRuntime, and folder
 * and save dialogs only show a not-available message. Opening a file becomes a drag-and-drop
 * dialog: a background thread polls a redirected client share for a file whose name starts with
 * the session's UID, waits until its size stops changing, renames it without the UID, stores the
 * path in a shared volatile field and closes the dialog through Win32. ShowOpenFileDialog then
 * returns that path, or null if the user closed the dialog first.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using ServiceStudio.Presenter;
using ServiceStudio.ServerCommunications;
using ServiceStudio.UserSettings;
using ServiceStudio.View;
using ServiceStudio.ViewImplementation;
using BridaNia.RuntimeCommon;
using ServiceStudio.Embedded.RDPServer;
using System.IO;
using System.Windows.Threading;

namespace ServiceStudio.Embedded
{
    public class EmbeddedWPFViewImplementationProvider : WPFViewImplementationProvider
    {
        #region Constructor and Properties

        public EmbeddedWPFViewImplementationProvider()
        {
            LoadResource("/ServiceStudio.Embedded;component/Styles/GlobalStyles.xaml");            
            // Calls the base Stop when the Windows session ends.
            Application.Current.SessionEnding += (sender, e) => { this.Stop(); };
        }

        #endregion

        protected override AggregatorWindow InnerCreateAggregatorWindow(UserSettings.WindowState windowState)
        {
            var window = base.InnerCreateAggregatorWindow(windowState);
            window.ExtendClientArea = false;
            window.ResizeMode = System.Windows.ResizeMode.NoResize;
            window.WindowStyle = System.Windows.WindowStyle.None;
            window.HideTabs = true;
            return window;
        }

        private IMessageService RDPMessageService
        {
            // Valid only while Runtime.Instance is an EmbeddedRuntime; the cast throws otherwise.
            get { return ((EmbeddedRuntime)Runtime.Instance).RDPMessageService; }
        }

        public override void ShellExecute(string path)
        {
            // The path or URL is not opened locally; it goes to the remote client as a message.
            RDPMessageService.SendMessage(path);
        }

        #region Folder Dialogs

        public override string ShowSelectFolderDialog(string title, string initialFolder, IAggregatorView aggregatorView)
        {
            ShowNotAvailableInBrowserMsg(aggregatorView);
            return null;
        }

        public override string ShowSaveFileDialog(string title, string initialFolder, string initialFilename, Pair<string, string[]>[] filters,
                                                  IAggregatorView aggregatorView)
        {
            ShowNotAvailableInBrowserMsg(aggregatorView);
            return null;
        }

        public void ShowNotAvailableInBrowserMsg(IAggregatorView aggregatorView)
        {
            // Only the secondary option sends the download page URL to the client; any other
            // answer just closes the message.
            if (ShowMessage(NotAvailableInBrowserMsg, aggregatorView, false) ==
                ShowMessageResult.Secondary_Option)
            {
                ShellExecute(downloadDevEnvURL);
            }
        }

        public override bool ShowHighlightOnMouseOver
        {
            get { return false; }
        }

        /// <summary>
        /// Shared between the UI thread and the watcher thread, hence volatile: the UI thread sets
        /// FinishFileWatch to stop polling, and the watcher writes NewFilePath.
        /// </summary>
        private volatile bool FinishFileWatch;
        private volatile string NewFilePath;

        public override string ShowOpenFileDialog(string title, string initialFolder, string initialFilename,
                                                  Pair<string, string[]>[] filters, IAggregatorView aggregatorView)
        {
            // Both are reset before DragDialog, because the tutorial case fills NewFilePath there
            // and the watcher starts polling at once.
            NewFilePath = null;
            FinishFileWatch = false;

            var dialog = DragDialog(initialFolder, filters);
            // The watcher is started before the modal dialog is shown, so it can close the dialog
            // by its caption once a file has arrived.
            WaitForDragFile_ThreadStart(dialog.Message, aggregatorView);
            ShowMessage(dialog, aggregatorView, false);
            // Tells the watcher to quit at its next loop check once the dialog has closed for any
            // reason.
            FinishFileWatch = true;
            
            // Null unless the watcher or the tutorial case set a path.
            return NewFilePath;
        }

        private MessageDefinition DragDialog(string initialFolder, Pair<string, string[]>[] filters)
        {
            // Joins the filter names; "CSV" and "Excel File" give "CSV or Excel File".
            var extensions = string.Join(" or ", filters.Select(filter => filter.First).ToArray());
            // The sample file is used only when the folder path contains TutorialResources and the
            // first filter is named "Excel File"; otherwise the user is asked to drag a file.
            if (initialFolder.IndexOf("TutorialResources") == -1 || filters.First().First != "Excel File")
            {
                if (extensions == "All Files")
                {
                    extensions = "a file";
                }
                else
                {                    
                    // Picks the article from the first letter: "Excel File" gives "an Excel File",
                    // and "CSV or Excel File" gives "a CSV or Excel File".
                    extensions = (extensions.ToUpper()[0].IsOneOf('A', 'E', 'I', 'O', 'U') ? "an " : "a ") + extensions;
                }
                return DragFileInBrowser("Drag " + extensions + " from your computer an drop it over this dialog.");
            }

            NewFilePath = initialFolder + "\\Contacts.xlsx"; //sample, supported excel file under TutorialResources 

            return TutorialExcelFileMsg();
        }

        private void WaitForDragFile_ThreadStart(string titleOfMessageMoxToClose, IAggregatorView aggregatorView)
        {
            // Any exception, including an empty directory listing making [0] fail, is swallowed
            // and the loop polls again at once with no delay.
            Thread threadWait = new Thread(delegate ()
            {
                while (true)
                {
                    if (FinishFileWatch)
                        return;
                    string now_usrToken, filePath;
                    try
                    {
                        now_usrToken = ((EmbeddedRuntime)Runtime.Instance).RDPMessageService.GetUID();
                        // Takes the first top-level file in the client share whose name begins
                        // with this session's UID.
                        filePath = Directory.GetFiles(linuxShare, now_usrToken + "*.*", SearchOption.TopDirectoryOnly)[0];
                        // Waits through DoSlowOperation for the upload to settle before the file
                        // is copied into storage.
                        DoSlowOperation(aggregatorView, () =>
                        {
                            return WaitForFileToFinishUploading(filePath);
                        });                        
                        filePath = global::Storage.NewStorageFromExistingFile(filePath).Path;
                        // Removes the UID from the storage path to get the final name.
                        string targetPath = filePath.Replace(now_usrToken, "");
                        File.Move(filePath, targetPath);
                        // Set only once the rename succeeded; a failed move is retried with a fresh storage name.
                        NewFilePath = targetPath;
                        // Closing the dialog lets ShowMessage in ShowOpenFileDialog return.
                        CloseMessageBox(titleOfMessageMoxToClose);
                        return;
                    }
                    catch (Exception)
                    {
                        continue;
                    }
                }
            });
            threadWait.Start();
        }  
        
        /// <summary>
        /// Reads the size, sleeps 500 ms and reads it again, repeating until two reads match; a
        /// file that keeps growing keeps it looping, and the null result carries nothing.
        /// </summary>
        private object WaitForFileToFinishUploading(string FilePath)
        {
            long lenght;
            do
            {
                lenght = new FileInfo(FilePath).Length;
                Thread.Sleep(500);
            }
            while (lenght != new FileInfo(FilePath).Length);
            return null;
        }
        #endregion

        #region MessageBox

        [DllImport("user32.dll", SetLastError = true)]
        private static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);

        const int WM_CLOSE = 0x0010;

        private void CloseMessageBox(string caption)
        {
            // Looks up a top-level window whose title equals the caption; nothing happens if none
            // is found.
            var messageBoxHandle = FindWindow(null, caption);

            if (messageBoxHandle != IntPtr.Zero)
            {
                SendMessage(messageBoxHandle, WM_CLOSE, IntPtr.Zero, IntPtr.Zero);
            }
        }

        /// <summary>
        /// Shared by every feature blocked in browser mode: the folder and save dialogs, the
        /// debugger and the integration tool.
        /// </summary>
        private static readonly MessageDefinition NotAvailableInBrowserMsg =
            new MessageDefinition(
                "NotAvailableInBrowser",
                MessageType.Information,
                "Not Available",
                MSG_FeatureNotAvailable,
                string.Empty,
                string.Empty,
                string.Empty,
                0, 
                false,
                MessageDefinition.ParseButtons("Ok[_DOWNLOAD NOW], Cancel[_REMIND ME LATER]"),
                MessageDefinition.ButtonType.Cancel,
                MessageDefinition.ButtonType.Cancel
            );

        public const string MSG_FeatureNotAvailable = "This feature is not available in the browser version.\nDownload the development environment to your computer to use it.";  

        private static MessageDefinition DragFileInBrowser(string message)
        {
            return new MessageDefinition(
               "DragFileInBrowser",
               MessageType.Information,
               "Drag File",
               message,
               string.Empty,
               string.Empty,
               string.Empty,
               0, 
               false,
               MessageDefinition.ParseButtons("Ok[_Cancel]"),
               MessageDefinition.ButtonType.Cancel,
               MessageDefinition.ButtonType.Cancel
           );
        }

        private static MessageDefinition TutorialExcelFileMsg()
        {
            return new MessageDefinition(
               "TutorialExcelFile",
               MessageType.Information,
               "Sample Excel File",
               "In this web tutorial a sample Excel will be automatically imported, but later you'll be able to upload your own files or manually create entities.",
               string.Empty,
               string.Empty,
               string.Empty,
               0, 
               false,
               MessageDefinition.ParseButtons("Ok"),
               MessageDefinition.ButtonType.Cancel,
               MessageDefinition.ButtonType.Cancel
           );
        }

        /// <summary>
        /// Remote desktop path of the client's redirected G drive, which the watcher polls.
        /// </summary>
        private static string linuxShare = "\\\\tsclient\\g\\";

        private static string downloadDevEnvURL = GeneralWebServices.BridaNiaUrl + "/home/downloads";

        #endregion
    }
}
