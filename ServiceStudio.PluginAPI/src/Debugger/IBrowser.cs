using static ServiceStudio.PluginAPI.Debugger.DebuggerAdapter;
using ServiceStudio.PluginAPI.Commands;
using System;
using System.Threading.Tasks;

namespace ServiceStudio.PluginAPI.Debugger
{
    /// <summary>
    /// A browser under debugger control. It can run scripts, navigate and raise pause, resume,
    /// navigation and connection-lost events, and those events may arrive while a debug operation
    /// is still in progress.
    /// </summary>
    public interface IBrowser : IScriptsExecutor, IProcessHandle
    {
        /// <summary>
        /// Tries to attach the browser with to the
        /// debugger protocol.
        /// </summary>
        public ConnectionStatus TryAttachToBrowser(Func<Uri, bool> validUrl, CustomEventArgs e);

        /// <summary>
        /// Enables debugging operations on the browser.
        /// </summary>
        public void EnableDebugger();

        /// <summary>
        /// Resumes paused script execution.
        /// </summary>
        public void Continue();

        /// <summary>
        /// Detachs the debugger from the browser.
        /// </summary>
        public void Disconnect();

        /// <summary>
        /// Determines if this browser source is still connected.
        /// </summary>
        public bool IsConnected { get; }

        /// <summary>
        /// Name of the browser.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Temporary directory created for the browser's session.
        /// </summary>
        public string TempDir { get; }

        /// <summary>
        /// Enables all device emulation related operations.
        /// </summary>
        public void EnableDeviceEmulation(bool isMobile, int width = 0, int height = 0, string userAgent = null);

        /// <summary>
        /// Emitted when a browser navigates to an URL.
        /// </summary>
        public event Action<Uri> Navigated;

        /// <summary>
        /// Emitted when the browser stops on an event/operation.
        /// </summary>
        public event Action Paused;

        /// <summary>
        /// Emitted when the browser resumes after being paused.
        /// </summary>
        public event Action Resumed;

        /// <summary>
        /// Emitted when the connection with the browser is dropped
        /// </summary>
        public event Action<ErrorMessage> ConnectionLost;

        /// <summary>
        /// Use the browser to navigate to an explicit URL.
        /// </summary>
        /// <param name="url">URL to navigate to.</param>
        /// <returns>A Task that completes when navigation is complete.</returns>
        public Task NavigateTo(Uri url);
    }
}
