/*
 * Shows a modal macOS error alert by building an AppKit NSAlert through Objective-C runtime calls
 * made with P/Invoke. ShowErrorMessage makes sure the alert is built and run on the Avalonia UI
 * thread and blocks the caller until the user dismisses it. Title and message are passed as
 * CFStrings built from UTF-16 bytes.
 */
using Avalonia.Threading;
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace ServiceStudio.WebViewImplementation
{
    class OSXMessageWindowProvider : INativeMessageWindowProvider
    {
        private const string FoundationFramework = "/System/Library/Frameworks/Foundation.framework/Foundation";
        private const string AppKitFramework = "/System/Library/Frameworks/AppKit.framework/AppKit";

        [DllImport("/usr/lib/libobjc.dylib")]
        private static extern void objc_release(IntPtr handle);
        [DllImport(AppKitFramework)]
        private static extern IntPtr objc_getClass(string className);
        [DllImport(AppKitFramework)]
        private static extern IntPtr objc_msgSend(IntPtr receiver, IntPtr selector);
        /// <summary>
        /// Overload with one int argument, used for setAlertStyle.
        /// </summary>
        [DllImport(AppKitFramework)]
        private static extern IntPtr objc_msgSend(IntPtr receiver, IntPtr selector, int arg1);
        [DllImport(AppKitFramework)]
        private static extern IntPtr sel_registerName(string selectorName);

        [DllImport(FoundationFramework)]
        private static extern IntPtr CFStringCreateWithBytes(IntPtr allocator, IntPtr buffer, long bufferLength, CFStringEncoding encoding, bool isExternalRepresentation);
        /// <summary>
        /// The same objc_msgSend entry point, declared with one pointer argument for the text
        /// setters.
        /// </summary>
        [DllImport(FoundationFramework, EntryPoint = "objc_msgSend")]
        private static extern IntPtr objc_msgSend_retIntPtr_IntPtr(IntPtr target, IntPtr selector, IntPtr param);

        private enum CFStringEncoding : uint
        {
            /// <summary>
            /// The CoreFoundation constant for UTF-16 Unicode, which matches the bytes produced by
            /// Encoding.Unicode.
            /// </summary>
            UTF16 = 0x100
        }

        public void ShowErrorMessage(string title, string message)
        {
            if (Dispatcher.UIThread.CheckAccess())
            {
                RunAlertLogic(title, message);
            }
            else
            {
                // From any other thread, the alert is queued on the UI thread and the caller waits
                // for it. Because runModal blocks, the wait ends only when the alert is dismissed.
                Dispatcher.UIThread.InvokeAsync(() => RunAlertLogic(title, message)).Wait();
            }
        }

        private static void RunAlertLogic(string title, string message)
        {
            // Sends alloc and then init. The resulting owned instance is released once the modal
            // run returns.
            IntPtr alert = objc_msgSend(objc_msgSend(objc_getClass("NSAlert"), sel_registerName("alloc")), sel_registerName("init"));
            objc_msgSend_retIntPtr_IntPtr(alert, sel_registerName("setMessageText:"), CreateCFString(title));
            objc_msgSend_retIntPtr_IntPtr(alert, sel_registerName("setInformativeText:"), CreateCFString(message));
            // Style 2 is the AppKit critical alert style.
            objc_msgSend(alert, sel_registerName("setAlertStyle:"), 2);
            objc_msgSend(alert, sel_registerName("runModal"));
            objc_release(alert);
        }

        private static unsafe IntPtr CreateCFString(string aString)
        {
            // Encoding.Unicode yields UTF-16 little-endian bytes with no byte-order mark, two per
            // char, so "Error" becomes 10 bytes.
            byte[] stringBytes = Encoding.Unicode.GetBytes(aString);
            // The array is pinned only for the call, and CFStringCreateWithBytes copies the bytes
            // into the new string.
            fixed (byte* pBuffer = stringBytes)
            {
                return CFStringCreateWithBytes(IntPtr.Zero, (IntPtr)pBuffer, stringBytes.Length, CFStringEncoding.UTF16, false);
            }
        }
    }
}
