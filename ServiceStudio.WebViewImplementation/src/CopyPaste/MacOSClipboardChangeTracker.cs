/*
 * Reads the change count of the general NSPasteboard through the Objective-C runtime and returns
 * it as the change token. The class handle and both selectors are resolved lazily and cached in
 * static fields shared by every instance. The class lookup is retried on each call until it
 * succeeds. Each failing step maps to its own result, and the token is 0 whenever the result is
 * not Available. If the runtime library or an entry point is missing, a static flag stops all
 * further interop for the process.
 */
using System.Runtime.InteropServices;
using System;
using System.Runtime.Versioning;

namespace ServiceStudio.WebViewImplementation.CopyPaste;

[SupportedOSPlatform("macos")]
internal sealed class MacOSClipboardChangeTracker : IClipboardChangeTracker
{
    /// <summary>
    /// Path of the Objective-C runtime library that every import below binds to.
    /// </summary>
    private const string ObjCRuntimeLibraryPath = "/usr/lib/libobjc.A.dylib";

    private static IntPtr pasteboardClass;
    private static IntPtr generalPasteboardSelector;
    private static IntPtr changeCountSelector;
    private static bool interopUnavailable;

    [DllImport(ObjCRuntimeLibraryPath, EntryPoint = "objc_getClass")]
    private static extern IntPtr GetObjCClass(
        [MarshalAs(UnmanagedType.LPUTF8Str)] string name);

    [DllImport(ObjCRuntimeLibraryPath, EntryPoint = "sel_registerName")]
    private static extern IntPtr RegisterSelector(
        [MarshalAs(UnmanagedType.LPUTF8Str)] string name);

    /// <summary>
    /// objc_msgSend is imported twice with different return types: one for messages returning an
    /// object pointer, one for messages returning an integer.
    /// </summary>
    [DllImport(ObjCRuntimeLibraryPath, EntryPoint = "objc_msgSend")]
    private static extern IntPtr SendMessageReturningPointer(IntPtr receiver, IntPtr selector);

    [DllImport(ObjCRuntimeLibraryPath, EntryPoint = "objc_msgSend")]
    private static extern long SendMessageReturningInteger(IntPtr receiver, IntPtr selector);

    public ClipboardChangeTrackerResult GetChangeToken(out long token)
    {
        token = 0;

        if (interopUnavailable)
        {
            return ClipboardChangeTrackerResult.InteropUnavailable;
        }

        try
        {
            if (pasteboardClass == IntPtr.Zero)
            {
                pasteboardClass = GetObjCClass("NSPasteboard");
                // Nothing is cached on failure, so the next call looks the class up again.
                if (pasteboardClass == IntPtr.Zero)
                {
                    return ClipboardChangeTrackerResult.AppKitNotLoaded;
                }
            }

            // Both selectors are registered together, guarded only by the first one.
            if (generalPasteboardSelector == IntPtr.Zero)
            {
                generalPasteboardSelector = RegisterSelector("generalPasteboard");
                changeCountSelector = RegisterSelector("changeCount");
            }

            // Asks the class for its general pasteboard instance.
            var pasteboard = SendMessageReturningPointer(pasteboardClass, generalPasteboardSelector);
            if (pasteboard == IntPtr.Zero)
            {
                return ClipboardChangeTrackerResult.NoPasteboard;
            }

            var changeCount = SendMessageReturningInteger(pasteboard, changeCountSelector);
            // A zero or negative change count is treated as unusable rather than as a token.
            if (changeCount <= 0)
            {
                return ClipboardChangeTrackerResult.NonPositiveChangeCount;
            }

            token = changeCount;
            return ClipboardChangeTrackerResult.Available;
        }
        catch (Exception e) when (e is DllNotFoundException or EntryPointNotFoundException)
        {
            // Change tracking is unavailable, so callers should fetch directly from the system.
            interopUnavailable = true;
            return ClipboardChangeTrackerResult.InteropUnavailable;
        }
    }
}
