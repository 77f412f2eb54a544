/*
 * Declares an editor view that is disposable and has a read-only mode. It offers scroll positions
 * with a change event, zoom-in and zoom-out request events with a zoom value, and execution of a
 * shortcut-key edit command in the browser.
 */
using System;
using BridaNia.ServiceStudio.ShortcutKeys;

namespace ServiceStudio.View
{
    public interface IEditorView : IView, IDisposable
    {
        bool ReadOnlyMode { get; set; }

        event Action ScrollPositionChanged;
        double HorizontalScrollPosition { get; set; }
        double VerticalScrollPosition { get; set; }
        bool HasHorizontalScroll { get; }
        bool HasVerticalScroll { get; }

        event Action ZoomInRequested;
        event Action ZoomOutRequested;
        double ZoomValue { get; set; }

        void ExecuteEditionCommandInBrowser(ShortcutKey shortcutKey);
    }
}
