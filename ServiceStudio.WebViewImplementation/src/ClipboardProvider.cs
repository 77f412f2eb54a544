/*
 * Picks and builds the single process-wide clipboard object from a feature flag. The
 * system-tracked variant wraps an Avalonia clipboard accessor with a per-OS change tracker and
 * shared diagnostics, and is refreshed each time a window is activated. The legacy variant gets
 * only the diagnostics. Both static properties are set by initializers, so the flag is read when
 * the class is first used, and later changes to it are not seen by these properties.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Threading;
using BridaNia.RuntimeCommon;
using ServiceStudio.CopyPaste;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.WebViewImplementation.CopyPaste;

namespace ServiceStudio.WebViewImplementation
{
    static class ClipboardProvider
    {
        /// <summary>
        /// Declared before Instance on purpose: static initializers run in textual order, and
        /// Create reads Implementation when it builds the diagnostics.
        /// </summary>
        public static ServiceStudio.CopyPaste.ClipboardImplementation Implementation { get; } =
            FeaturesProvider.Values.UseNewSystemTrackedClipboard
            ? ServiceStudio.CopyPaste.ClipboardImplementation.SystemTracked
            : ServiceStudio.CopyPaste.ClipboardImplementation.Legacy;

        public static ServiceStudio.View.IClipboard Instance { get; } = Create();
        
        public static void Initialize()
        {
            // Reading Instance forces the static initializers to run, so an early call builds the
            // clipboard and registers the activation hook before the first copy or paste.
            Instance.MustBeSet();
        }
        
        private static ServiceStudio.View.IClipboard Create()
        {
            var diagnostics = ClipboardDiagnostics.Create(Implementation);

            if (FeaturesProvider.Values.UseNewSystemTrackedClipboard)
            {
                // The same diagnostics object goes both to the change-tracker wrapper and to the
                // clipboard, so their reports share one sink.
                var result = new CachedClipboardWithSystemChangeTracker(
                    new AvaloniaSystemClipboardAccessor(),
                    new DiagnosedClipboardChangeTracker(CreateChangeTracker(), diagnostics),
                    diagnostics);

                RefreshOnWindowActivation(result);

                return result;
            }
            
            return new LegacyClipboard(diagnostics);
        }

        private static void RefreshOnWindowActivation(CachedClipboardWithSystemChangeTracker clipboard)
        {
            // A class handler fires for each Window opened after this registration, so a window
            // that was already open when Create ran gets no hook.
            Window.WindowOpenedEvent.AddClassHandler(typeof(Window), (sender, args) =>
            {
                var window = (Window) sender;
                window.Activated -= Handler; // Make sure we don't have multiple connections
                window.Activated += Handler;
                return;

                // Handler captures only clipboard, so each run of the lambda builds an equal
                // delegate, and the removal above matches any earlier subscription on the same
                // window.
                void Handler(object sender, EventArgs e) => clipboard.OnWindowActivated();
            });
        }

        private static IClipboardChangeTracker CreateChangeTracker()
        {
            // Windows and macOS get native trackers; any other OS, such as Linux, falls through to
            // the unsupported tracker.
            if (OperatingSystem.IsWindows()) return new WindowsClipboardChangeTracker();
            if (OperatingSystem.IsMacOS()) return new MacOSClipboardChangeTracker();
            return new UnsupportedClipboardChangeTracker();
        }
    }
}
