/*
 * Creates the message window provider for the running OS on first access to Instance, either
 * Windows or macOS, and returns that same object on every later access.
 */
using System;
using System.Runtime.InteropServices;

namespace ServiceStudio.WebViewImplementation
{
    /// <summary>
    /// Factory that returns the correct native message window provider object
    /// for the running OS.
    /// </summary>
    internal class NativeMessageWindowProvider
    {
        private static INativeMessageWindowProvider instance = null;
        public static INativeMessageWindowProvider Instance
        {
            get
            {
                if (instance == null)
                {
                    if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                    {
                        instance = new WindowsMessageWindowProvider();
                    }
                    else if(RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
                    {
                        instance = new OSXMessageWindowProvider();
                    }
                    else
                    {
                        // Any other OS throws here, and it throws on every access because instance
                        // stays null.
                        throw new InvalidOperationException("Unsupported Operating System");
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// Private, so the static Instance property is the only way to get a provider.
        /// </summary>
        private NativeMessageWindowProvider()
        {
        }
    }
}
