/*
 * Brings a process's application to the front on macOS through the Objective-C runtime, and reads
 * the current user id from libc. The selectors and the class handle are looked up once, when the
 * type is first used. SetFrontmostProcess then sends runningApplicationWithProcessIdentifier: to
 * the NSRunningApplication class and activateWithOptions: to the result.
 */
using System;
using System.Runtime.InteropServices;

namespace ServiceStudio.Common
{
    public static class MacOS
    {
        /// <summary>
        /// These initializers call into libobjc during type initialization, so using any member
        /// where that library cannot be loaded fails with a type initialization error.
        /// </summary>
        private static readonly IntPtr RunApplicationWithPid = GetHandle("runningApplicationWithProcessIdentifier:");
        private static readonly IntPtr NSRunningApplicationClass = GetNsClass("NSRunningApplication");
        private static IntPtr ActivateWithOptions = GetHandle("activateWithOptions:");
        /// <summary>
        /// The NSApplicationActivationOptions flag value (1 << 1) sent to
        /// activateWithOptions.
        /// </summary>
        private static IntPtr NSApplicationActivateIgnoringOtherApps = new IntPtr(1 << 1);

        public enum TokenElevationType : int
        {
            /// <summary>
            /// getuid returns 0 for root, which is the only value this enum names.
            /// </summary>
            AdminUid = 0,
        }

        [DllImport("/usr/lib/libobjc.dylib", EntryPoint = "objc_getClass")]
        private static extern IntPtr GetNsClass(string name);

        [DllImport("/usr/lib/libobjc.dylib", EntryPoint = "sel_registerName")]
        private static extern IntPtr GetHandle(string name);
        /// <summary>
        /// The same objc_msgSend entry is bound twice with different argument types, one for each
        /// call shape used below.
        /// </summary>
        [DllImport("/usr/lib/libobjc.dylib", EntryPoint = "objc_msgSend")]
        private static extern IntPtr CallMethodWithIntArgument (IntPtr receiver, IntPtr selector, int arg1);
        [DllImport("/usr/lib/libobjc.dylib", EntryPoint = "objc_msgSend")]
        private static extern IntPtr CallMethodWithIntPtrArgument(IntPtr receiver, IntPtr selector, IntPtr arg1);


        [DllImport("libc", EntryPoint = "getuid", CharSet = CharSet.Unicode)]
        public static extern TokenElevationType GetUserId();


        public static void SetFrontmostProcess(int processId)
        {
            // When no application has that pid the result is nil, and a message sent to nil in
            // Objective-C does nothing.
            var nsApplication = CallMethodWithIntArgument(NSRunningApplicationClass, RunApplicationWithPid, processId);

            CallMethodWithIntPtrArgument(nsApplication, ActivateWithOptions, NSApplicationActivateIgnoringOtherApps);
        }


    }
}
