/*
 * Picks a crash metadata service for the running operating system: Windows gets one built over a
 * new Windows events service, macOS gets its own, and every other platform throws.
 */
using ServiceStudio.Presenter.OperatingSystemServices;
using System;
using System.Runtime.InteropServices;

namespace ServiceStudio.Presenter.Crash
{
    public class CrashMetadataServiceFactory
    {
        public static ICrashMetadataService GetInstance()
        {
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                return new WindowsCrashMetadataService(new WindowsEventsServices());
            }
            else if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
            {
                return new MacOSCrashMetadataService();
            }
            else
            {
                // Callers on Linux or other platforms reach this exception, so they must be ready
                // for it.
                throw new NotImplementedException("The current platform is not supported for getting crash metadata");
            }

        }
    }
}
