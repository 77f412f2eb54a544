/*
 * Adapts a multiple-editors script module to the IMultipleEditorsView contract. Events and refresh
 * calls pass straight through to Component, while the adapter itself tracks which editor view is
 * current. CreateEditorView makes child modules with sequential "canvas-N" names. AddEditorView
 * records the new editor, fires telemetry and user-event hide and show for the old and new
 * editors, then asks the module to redraw its inner view. Load wires GetInnerViewName so the
 * script side reads the name stored by the latest AddEditorView. The window name used for
 * telemetry is looked up on the UI thread while it is still empty and reused afterwards.
 */
using Avalonia.Threading;
using BridaNia.RuntimeCommon;
using ServiceStudio.View;
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation
{
    class MultipleEditorsViewAdapter : ViewAdapter<IMultipleEditorsViewModuleReact>, IMultipleEditorsView
    {
        /// <summary>
        /// Suffix for editor module names; the post-increment in CreateEditorView yields
        /// "canvas-0", then "canvas-1", and so on for this adapter.
        /// </summary>
        private long counter = 0;
        /// <summary>
        /// Name handed to the script through GetInnerViewName; it stays null until an editor is
        /// added, and becomes null again if a null editor is added.
        /// </summary>
        private string? currentEditorViewName;
        /// <summary>
        /// Last editor passed to HandleEditorViewChange, compared by reference so that adding the
        /// same editor again fires no hide/show pair.
        /// </summary>
        private IWebView? currentEditorView;
        /// <summary>
        /// Cached telemetry window name, filled on the UI thread the first time an editor change
        /// finds it empty.
        /// </summary>
        private string? windowName;
        
        public MultipleEditorsViewAdapter(MultipleEditorsView view) : base(view)
        {
        }
        
        public MultipleEditorsViewAdapter(IMultipleEditorsViewModuleReact module, string? viewName = null) : base(module, viewName)
        {
        }

        public IMultipleEditorsView View => this;
        
        /// <summary>
        /// These `new` members hide same-named base members and forward subscriptions to Component,
        /// so handlers end up stored on the module itself.
        /// </summary>
        public new event MultipleEditorsViewGetBreadcrumbItemsEventHandler GetBreadcrumbItems
        {
            add => Component.GetBreadcrumbItems += value;
            remove => Component.GetBreadcrumbItems -= value;
        }
        
        public new event MultipleEditorsViewGetActiveBreadcrumbItemIndexEventHandler GetActiveBreadcrumbItemIndex
        {
            add => Component.GetActiveBreadcrumbItemIndex += value;
            remove => Component.GetActiveBreadcrumbItemIndex -= value;
        }
        
        public new event MultipleEditorsViewBreadcrumbItemClickedEventHandler BreadcrumbItemClicked
        {
            add => Component.BreadcrumbItemClicked += value;
            remove => Component.BreadcrumbItemClicked -= value;
        }
        
        public new event MultipleEditorsViewGetInnerViewNameEventHandler GetInnerViewName
        {
            add => Component.GetInnerViewName += value;
            remove => Component.GetInnerViewName -= value;
        }
        
        public new void Refresh()
        {
            Component.Refresh();
        }

        public new void RefreshInnerView()
        {
            Component.RefreshInnerView();
        }

        public new IToolbarViewModule BreadcrumbToolbar => Component.BreadcrumbToolbar;
        
        T IMultipleEditorsView.CreateEditorView<T>()
        {
            // The counter is per adapter, so two adapters can each hand out "canvas-0".
            var name = "canvas-" + counter++;
            return ViewRegistry.NewModule<T>(Component, name);
        }
        
        void IMultipleEditorsView.AddEditorView<T>(T editorView)
        {
            HandleEditorViewChange(editorView);
            currentEditorViewName = editorView?.ViewName;
            // Runs after currentEditorViewName is set, so any GetInnerViewName call made during
            // the refresh already sees the new editor.
            Component.RefreshInnerView();
        }

        private void HandleEditorViewChange(IWebView? editorView)
        {
            // Also returns when both are null, which leaves the stored state and telemetry
            // untouched.
            if (editorView == currentEditorView) return;
            
            // Captured before the field is overwritten, so the deferred telemetry below hides the
            // editor that was current at this call.
            var previousEditorView = currentEditorView;
            currentEditorView = editorView;
            
            // With no cached name, the lookup needs Control on the UI thread, so hide/show
            // tracking runs later on that thread; otherwise it runs right away on the calling
            // thread.
            if (StringUtils.IsEmpty(windowName))
            {
                Dispatcher.UIThread.AsyncExecuteInUIThread(() =>
                {
                    windowName = TelemetryProperties.GetWindowName(Control);
                    InnerHandleEditorViewChange(previousEditorView, editorView, windowName);
                });
            }
            else
            {
                InnerHandleEditorViewChange(previousEditorView, editorView, windowName);
            }
        }

        protected override void Load()
        {
            base.Load();
            // The lambda reads the field on every call, so the script always gets the latest
            // editor name rather than the one stored at load time.
            Component.GetInnerViewName += () => currentEditorViewName;
        }

        private static void InnerHandleEditorViewChange(IWebView? previousEditorView, IWebView? currentEditorView, string? windowName)
        {
            if (previousEditorView != null)
            {
                TelemetryTracker.TriggerHide(windowName, GetEditorInteractionArea(previousEditorView));
                UserEventTracker.TriggerHide(windowName, GetEditorInteractionArea(previousEditorView));
            }

            if (currentEditorView == null) return;
            
            // The show events wait until the new editor reports ViewLoaded, while the hide for the
            // previous editor above fires immediately.
            currentEditorView.ViewLoaded += () =>
            {
                    TelemetryTracker.TriggerShow(windowName, GetEditorInteractionArea(currentEditorView),
                        null);
                    UserEventTracker.TriggerShow(windowName, GetEditorInteractionArea(currentEditorView));
            };
        }

        private static string? GetEditorInteractionArea(IWebView editorView)
        {
            // An editor with an empty TelemetryInteractionArea is reported by its class name, for
            // example "FlowEditorView" for a class of that name.
            return editorView.TelemetryInteractionArea.IsNullOrEmpty()
                ? editorView.GetType().Name
                : editorView.TelemetryInteractionArea;
        }

        /// <summary>
        /// Explicit IWebView implementation that exposes the base ViewName through the interface.
        /// </summary>
        string? IWebView.ViewName => ViewName;
    }
}
