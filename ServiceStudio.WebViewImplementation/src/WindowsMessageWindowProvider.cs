/*
 * Shows an error message box on Windows with the user32 MessageBox function.
 */
using System.Runtime.InteropServices;

namespace ServiceStudio.WebViewImplementation
{
    /// <summary>
    /// Native messagwe window that is compatible with Windows Platforms.
    /// </summary>
    internal class WindowsMessageWindowProvider : INativeMessageWindowProvider
    {
        /// <summary>
        /// The error (stop) icon flag. No button flag is added, so the box shows only OK.
        /// </summary>
        private const uint MB_ICONERROR = 0x10;

        [DllImport("user32.dll", SetLastError = true,CharSet = CharSet.Auto)]
        private static extern int MessageBox(int hWnd, string text, string caption, uint type);

        public void ShowErrorMessage(string title, string message)
        {
            // Owner handle 0 means no owner window. The call blocks until the box is dismissed,
            // and its return value is discarded.
            MessageBox(0, message, title, MB_ICONERROR);
        }
    }
}
